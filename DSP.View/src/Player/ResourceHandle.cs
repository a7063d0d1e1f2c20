/*
 * Names the playlist window's language keys, each mapped to itself.
 */
using System.Collections.Generic;
using System.Linq;

namespace DSP.View.Player
{
    /// <summary>
    /// 播放列表窗口用到的语言键（词典 i18n/Strings.*.xaml 以同名为键）
    /// </summary>
    public static class ResourceHandle
    {
        /// <summary>
        /// ToDictionary throws during type initialisation if a key is listed twice.
        /// </summary>
        public static readonly Dictionary<string, string> LanguageKeys = new[] { "songList", "fileTypeError", "plsSelectRightFile", "removeSongs" }.ToDictionary(k => k);
    }
}
