namespace DSP.Protocol
{
    /// <summary>
    /// 协议类型
    /// </summary>
    public enum EnumNCPSubType
    {
        /// <summary>
        /// 设备局配
        /// </summary>
        NCP_DEVICE_CONFIG_SET_REQ = 0x14, // request to set the device configuration
    }
}
