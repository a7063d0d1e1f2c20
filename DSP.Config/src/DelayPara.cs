namespace DSP.Config
{
    /// <summary>
    /// Codes 1 to 3; DelayTime keeps code 2 even though DelayTime_us is the field in use.
    /// </summary>
    public enum DelayPara
    {
        /// <summary>
        /// ByPass
        /// </summary>
        Bypass = 1,

        /// <summary>
        /// DelayTime(预留)
        /// </summary>
        DelayTime,

        /// <summary>
        /// Delay Time(us)
        /// </summary>
        DelayTime_us
    }
}
