namespace DSP.Models
{
    /// <summary>
    /// 菜单类型枚举
    /// </summary>
    public enum EnumMenuType
    {
        /// <summary>
        /// 增益类型
        /// </summary>
        GAIN = 1,

        /// <summary>
        /// 静音类型
        /// </summary>
        MUTE = 2,

        /// <summary>
        /// 预设类型
        /// </summary>
        PRESET = 3
    }
}
