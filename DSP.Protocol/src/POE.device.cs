namespace DSP.Protocol
{
    /// <summary>
    /// Values are explicit; POE60W is 0, so it is also the default.
    /// </summary>
    public enum POEDeviceType
    {
        /// <summary>
        /// BAT-POE-60W
        /// </summary>
        POE60W = 0,
        /// <summary>
        /// BAT-POE-120P
        /// </summary>
        POE120P = 1,
        /// <summary>
        /// 未识别的设备
        /// </summary>
        Unknown = -1,
    }
}
