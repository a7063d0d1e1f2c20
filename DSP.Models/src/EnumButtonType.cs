namespace DSP.Models
{
    /// <summary>
    /// Values start at 1 and match EnumChannelType name for name.
    /// </summary>
    public enum EnumButtonType
    {
        /// <summary>
        /// 系统设置按钮。
        /// </summary>
        SYSTEM = 1,

        /// <summary>
        /// 输入处理设置按钮。
        /// </summary>
        INPUT = 2,

        /// <summary>
        /// 输出处理设置按钮
        /// </summary>
        OUTPUT = 3
    }
}
