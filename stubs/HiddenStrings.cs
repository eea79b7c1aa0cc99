// Stand-in for the plug-in's table of hidden strings, which is not part of this source. It holds
// no text and decodes nothing: every index gives an empty string.
namespace DataEncoder
{
    internal static class HiddenStrings
    {
        internal static string Get(int index)
        {
            return string.Empty;
        }
    }
}
