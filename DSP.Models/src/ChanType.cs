using NAudio;

namespace DSP.Models
{
    /// <summary>
    /// 声道类型（输入或输出类型）。
    /// </summary>
    public enum ChanType
    {
        /// <summary>
        /// 输入通道
        /// </summary>
        INPUT,

        /// <summary>
        /// 输出通道
        /// </summary>
        OUTPUT,

        /// <summary>
        /// 无
        /// </summary>
        NONE
    }
}
