namespace DSP.View.Player
{
    /// <summary>
    /// 播放列表可添加的音频文件类型（NAudio 的 AudioFileReader 能读取的扩展名）
    /// </summary>
    public static class AudioHelper
    {
        public static readonly string[] AudioExtensions = { ".mp3", ".wav", ".aiff", ".wma" };
    }
}
