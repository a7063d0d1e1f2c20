/*
 * Display language choices; PackageInfo.defaultLanguage holds one, and EN is zero.
 */
namespace DSP.Config
{
    public enum Enum_Language
    {
        EN,
        CN,
        TW
    }
}
