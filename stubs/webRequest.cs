// Stand-in for the plug-in contract of the host program that loads encoder DLLs. The host can't be
// had here; this holds only the members the plug-in and its example host use.
namespace webRequest
{
    using System;

    /// <summary>
    /// What the host calls on an encoder: text for a GET request, bytes for a POST body, and the
    /// response's bytes back to text.
    /// </summary>
    public interface IDataEncoder
    {
        string GetEncode(string data);

        byte[] PostEncode(string data);

        string Decode(byte[] value);
    }

    /// <summary>
    /// Marks the encoder class that the host looks for in a loaded DLL.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class DataEncoderAttribute : Attribute
    {
        public DataEncoderAttribute(string name, string author, string description)
        {
            Name = name;
            Author = author;
        }

        public string Name { get; }

        public string Author { get; }
    }
}
