// Stand-in for the plug-in's table of hidden strings, which is not part of this source. It holds
// no text and decodes nothing: every index gives an empty string.
namespace x3dRwWGtuZBP4mnLJo
{
    internal static class pbe2iIMGRf1rn7DPEe
    {
        internal static string vIXpMP7Rh(int index)
        {
            return string.Empty;
        }
    }
}
