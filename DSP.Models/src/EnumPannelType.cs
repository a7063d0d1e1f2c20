namespace DSP.Models
{
    /// <summary>
    /// 效果面板类型枚举。定义了效果面板所属功能类别。
    /// </summary>
    public enum EnumPannelType
    {
        /// <summary>
        /// 3段参量均衡面板类型
        /// </summary>
        NCP_3 = 2,

        /// <summary>
        /// 1段参量均衡面板类型
        /// </summary>
        NCP_1 = 3
    }
}
