/*
 * Groups string constants used by the UI: a composite format for record file names, language keys
 * whose value equals their own name, and font family names and captions for a diagram.
 */
namespace DSP.View.Localization
{
    /// <summary>
    /// 界面用到的字符串：录音界面的语言键（词典 i18n/Strings.*.xaml 以同名为键）与录音文件名格式，曲线图的字体与文字
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// 录音文件名：{0} 为本地化的“录音”，{1} 为开始时间
        /// </summary>
        public const string file_record_default = "{0}_{1:yyyyMMdd_HHmmss}.wav";
        /// <summary>
        /// Keys are looked up by their string value, so changing a value needs a dictionary entry
        /// with the same new key.
        /// </summary>
        public const string update_record_28 = "update_record_28";
        public const string popup_error_title = "popup_error_title";

        /// <summary>
        /// 曲线图（PEQDiagram）的字体与提示文字
        /// </summary>
        public const string Microsoft_YaHei = "Microsoft YaHei";
        public const string PingFang_SC = "PingFang SC";
        public const string Frequency = "Frequency";
        public const string Gain = "Gain";
    }
}
