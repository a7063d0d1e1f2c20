/*
 * Holds constant string keys, each equal to its own name, used to look up localized confirmation
 * prompts.
 */
namespace DSP.View.UserControls
{
    /// <summary>
    /// 语言键（词典 i18n/Strings.*.xaml 以同名为键）
    /// </summary>
    public static class LanguageItems
    {
        /// <summary>
        /// Each value must match its dictionary key exactly, so renaming the string breaks that
        /// lookup.
        /// </summary>
        public const string CONFIRM_DELETE_ALL_MODULES = "CONFIRM_DELETE_ALL_MODULES";
        public const string CONFIRM_DELETE_INPUT_MODULES = "CONFIRM_DELETE_INPUT_MODULES";
    }
}
