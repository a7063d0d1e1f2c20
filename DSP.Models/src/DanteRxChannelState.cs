namespace DSP.Models
{
    public enum DanteRxChannelState
    {
        /// <summary>
        /// None is value 0, the default for an unassigned field of this type.
        /// </summary>
        None,
        /// <summary>
        /// 待获取
        /// </summary>
        Warning,
        /// <summary>
        /// 已连接
        /// </summary>
        Success,
        /// <summary>
        /// 未连接
        /// </summary>
        Error
    }
}
