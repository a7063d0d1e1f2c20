// Stand-in for an obfuscator's string table that gear.cs and CompressDiagram.cs call by number.
// The table itself is not in the source; this returns no text for any number and decodes nothing.
namespace DSP.View.UserControls
{
    internal static class StringTable
    {
        internal static string Get(int id)
        {
            return string.Empty;
        }
    }
}
