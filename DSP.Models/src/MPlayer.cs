namespace DSP.Models
{
    /// <summary>
    /// 播放器元素：与录音元素的布局相同（背景色、标题、设备），以 eType 区分
    /// </summary>
    public class MPlayer : MRecorder
    {
    }
}
