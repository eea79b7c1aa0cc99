using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using webRequest;
using Xunit;

public class EncoderTests
{
    /// <summary>
    /// Mixes CJK, a full-width comma and an accented letter so multi-byte UTF-8 is exercised; an
    /// ASCII-only string would also pass with an ASCII or Latin-1 encoding.
    /// </summary>
    const string Text = "你好，世界 héllo";

    // Reaches the encoder as a host does: by the attribute and the interface, not by its name.
    static Type FindEncoderType() =>
        Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "DataEncoder.dll")).GetTypes()
            .Single(t => typeof(IDataEncoder).IsAssignableFrom(t) && t.GetCustomAttribute<DataEncoderAttribute>() != null);

    /// <summary>
    /// Needs a public parameterless constructor.
    /// </summary>
    static IDataEncoder CreateEncoder() => (IDataEncoder)Activator.CreateInstance(FindEncoderType())!;

    [Fact]
    public void Discovery_finds_one_encoder_with_its_name_and_author()
    {
        DataEncoderAttribute info = FindEncoderType().GetCustomAttribute<DataEncoderAttribute>()!;

        Assert.Equal("Demo(base64+deflate) -by author", info.Name);
        Assert.Equal("示例作者", info.Author);
    }

    [Fact]
    public void GetEncode_gives_base64_of_the_utf8_bytes()
    {
        IDataEncoder encoder = CreateEncoder();

        // Five bytes encode to eight characters with one padding '='.
        Assert.Equal("aGVsbG8=", encoder.GetEncode("hello"));
        Assert.Equal(Convert.ToBase64String(Encoding.UTF8.GetBytes(Text)), encoder.GetEncode(Text));
    }

    [Fact]
    public void PostEncode_gives_raw_deflate_of_the_utf8_bytes()
    {
        byte[] posted = CreateEncoder().PostEncode(Text);

        using var inflated = new MemoryStream();
        // DeflateStream reads raw deflate with no zlib or gzip header, so wrapped output fails
        // here.
        using (var deflate = new DeflateStream(new MemoryStream(posted), CompressionMode.Decompress))
        {
            deflate.CopyTo(inflated);
        }
        Assert.Equal(Encoding.UTF8.GetBytes(Text), inflated.ToArray());
    }

    [Fact]
    public void Decode_gives_back_exactly_the_deflated_text()
    {
        using var compressed = new MemoryStream();
        // The block must close before ToArray so the final deflate block is written; leaveOpen
        // keeps compressed alive.
        using (var deflate = new DeflateStream(compressed, CompressionMode.Compress, true))
        {
            deflate.Write(Encoding.UTF8.GetBytes(Text));
        }

        Assert.Equal(Text, CreateEncoder().Decode(compressed.ToArray()));
    }

    [Fact]
    public void Null_input_throws_ArgumentNullException()
    {
        IDataEncoder encoder = CreateEncoder();

        Assert.Throws<ArgumentNullException>(() => encoder.GetEncode(null!));
        Assert.Throws<ArgumentNullException>(() => encoder.Decode(null!));
    }

    [Fact]
    public void Decode_throws_on_bytes_that_are_not_deflate_data()
    {
        Assert.Throws<InvalidDataException>(() => CreateEncoder().Decode(new byte[] { 0xFF, 0xFF }));
    }
}
