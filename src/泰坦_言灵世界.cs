/*
 * Converts text for a request layer: GetEncode turns a string into Base64 of its UTF-8 bytes, and
 * PostEncode turns it into raw-deflate-compressed UTF-8 bytes. Decode inflates a byte array, reads
 * it as UTF-8 and appends the string that HiddenStrings.Get returns for index 0. Each step goes
 * through a small static helper that takes and returns object, so every call site casts the result
 * back. Compression is delegated to DeflateCodec, which wraps DeflateStream and GZipStream over
 * MemoryStream buffers; the encoder calls only DeflateCompress and InflateFromBytes. The encoding
 * is fixed to UTF-8 in the constructor and is not changed afterwards.
 */
namespace DataEncoder
{
    using System;
    using System.Text;
    using webRequest;

    /// <summary>
    /// 此为解码算法实现范例
    /// </summary>
    [DataEncoderAttribute("Demo(base64+deflate) -by author", "示例作者", "")]
    public class 泰坦_言灵世界 : IDataEncoder
    {
        /// <summary>
        /// Set once by the constructor and used by all three public methods for both the
        /// string-to-bytes and bytes-to-string steps, so encoding and decoding agree on the byte
        /// form.
        /// </summary>
        public Encoding TextEncoding { get; private set; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public 泰坦_言灵世界()
        {
            TextEncoding = (Encoding)GetDefaultEncoding();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetDefaultEncoding()
        {
            return Encoding.UTF8;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object EncodeText(object encoding, object text) => ((Encoding)encoding).GetBytes((string)text);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ToBase64(object bytes)
        {
            return Convert.ToBase64String((byte[])bytes);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object CompressBytes(object bytes)
        {
            return Compression2.DeflateCodec.DeflateCompress(bytes);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object DecompressBytes(object bytes)
        {
            return Compression2.DeflateCodec.InflateFromBytes(bytes);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object DecodeText(object encoding, object bytes) => ((Encoding)encoding).GetString((byte[])bytes);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetHiddenString(int index)
        {
            return HiddenStrings.Get(index);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ConcatStrings(object first, object second)
        {
            return string.Concat((string)first, (string)second);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetEncode(string data)
        {
            // Unlike PostEncode, no compression is applied here. For example, "hi" becomes bytes
            // 0x68 0x69 and then "aGk=", and an empty string yields an empty string.
            return (string)ToBase64(EncodeText(TextEncoding, data));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] PostEncode(string data)
        {
            // The result is raw deflate data with no GZip header, which is the form
            // InflateFromBytes reads back.
            return (byte[])CompressBytes(EncodeText(TextEncoding, data));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string Decode(byte[] value)
        {
            // Reverses PostEncode and then appends the hidden string, so Decode(PostEncode(s)) is
            // s followed by that string. Bytes that are not valid raw deflate make the inflate
            // step throw instead of returning text.
            return (string)ConcatStrings(DecodeText(TextEncoding, DecompressBytes(value)), GetHiddenString(0));
        }
    }
}

namespace Compression2
{
    using System;
    using System.IO;
    using System.IO.Compression;
    using System.Text;
    
    /// <summary>
    /// Static helpers for GZip and raw deflate over in-memory buffers. Streams and arrays travel as
    /// object and are cast inside the one-line wrappers at the bottom, so a wrong argument type
    /// surfaces as InvalidCastException there.
    /// </summary>
    internal static class DeflateCodec
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] GZipCompress(object text)
        {
            byte[] bytes = (byte[])GetEncodedBytes(GetUtf8Encoding(), text);
            using (MemoryStream output = new MemoryStream())
            {
                // leaveOpen is true, so disposing the GZipStream flushes the final compressed
                // block into output without closing it, and ToByteArray can still read output
                // afterwards.
                using (GZipStream gzip = new GZipStream(output, CompressionMode.Compress, true))
                {
                    WriteBytes(gzip, bytes, 0, bytes.Length);
                }
                ResetPosition(output, 0L);
                return (byte[])ToByteArray(output);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GZipDecompress(object data)
        {
            using (MemoryStream output = new MemoryStream())
            {
                using (MemoryStream input = new MemoryStream((byte[])data))
                {
                    using (GZipStream gzip = new GZipStream(input, CompressionMode.Decompress, true))
                    {
                        // Copies in 1024-byte chunks until Read returns 0, which marks the end of
                        // the decompressed data.
                        byte[] buffer = new byte[1024];
                        int read;
                        while ((read = ReadBytes(gzip, buffer, 0, buffer.Length)) > 0)
                        {
                            WriteBytes(output, buffer, 0, read);
                        }
                    }
                }

                ResetPosition(output, 0L);
                // Decodes the result as UTF-8, matching the encoding GZipCompress uses on the way
                // in.
                return (string)GetStringFromBytes(GetUtf8Encoding(), ToByteArray(output));
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] DeflateCompress(object data)
        {
            using (MemoryStream output = new MemoryStream())
            {
                using (DeflateStream deflate = new DeflateStream(output, CompressionMode.Compress, true))
                {
                    // data must be a byte[]: its length is read through Array, but WriteBytes
                    // casts it to byte[].
                    WriteBytes(deflate, data, 0, ((Array)data).Length);
                }
                ResetPosition(output, 0L);
                return (byte[])ToByteArray(output);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] DeflateDecompress(object stream)
        {
            using (MemoryStream output = new MemoryStream())
            {
                // leaveOpen keeps the caller's stream open, and InflateFromBytes disposes its own
                // MemoryStream once this returns. Decompression starts at the stream's current
                // position.
                using (DeflateStream deflate = new DeflateStream((Stream)stream, CompressionMode.Decompress, true))
                {
                    byte[] buffer = new byte[1024];
                    int read;
                    while ((read = ReadBytes(deflate, buffer, 0, buffer.Length)) > 0)
                    {
                        WriteBytes(output, buffer, 0, read);
                    }
                    // output is not tied to the DeflateStream, so its contents remain valid when
                    // the DeflateStream is disposed on return.
                    return (byte[])ToByteArray(output);
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] InflateFromBytes(object data)
        {
            // Wraps the compressed array in a read-only view, which is disposed after inflating.
            using (MemoryStream input = new MemoryStream((byte[])data))
            {
                return (byte[])InflateStream(input);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string DecompressString(object text, object sourceEncoding, object targetEncoding)
        {
            // Text becomes bytes under sourceEncoding, those bytes are inflated, and the result is
            // read under targetEncoding. sourceEncoding must reproduce the compressed bytes
            // exactly, or inflating fails or yields different data.
            return (string)GetStringFromBytes(targetEncoding, InflateBytes(GetEncodedBytes(sourceEncoding, text)));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetUtf8Encoding()
        {
            return System.Text.Encoding.UTF8;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetEncodedBytes(object encoding, object text) => ((Encoding)encoding).GetBytes((string)text);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void WriteBytes(object stream, object buffer, int offset, int count) => ((Stream)stream).Write((byte[])buffer, offset, count);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void ResetPosition(object stream, long position) => ((Stream)stream).Position = position;

        /// <summary>
        /// ToArray copies the whole written contents no matter where Position stands.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ToByteArray(object stream) => ((MemoryStream)stream).ToArray();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int ReadBytes(object stream, object buffer, int offset, int count) => ((Stream)stream).Read((byte[])buffer, offset, count);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetStringFromBytes(object encoding, object bytes) => ((Encoding)encoding).GetString((byte[])bytes);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object InflateStream(object stream)
        {
            // Forwards to DeflateDecompress, so the caller's stream is left open.
            return DeflateDecompress(stream);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object InflateBytes(object data)
        {
            // Forwards to InflateFromBytes, which owns and disposes the temporary input stream.
            return InflateFromBytes(data);
        }
    }
}
