namespace DSP.Models
{
    /// <summary>
    /// Same names and numbers, 1 to 3, as EnumButtonType.
    /// </summary>
    public enum EnumChannelType
    {
        /// <summary>
        /// 系统设置面板模型。
        /// </summary>
        SYSTEM = 1,

        /// <summary>
        /// 输入处理设置面板模型。
        /// </summary>
        INPUT = 2,

        /// <summary>
        /// 输出处理设置面板模型
        /// </summary>
        OUTPUT = 3
    }
}
