namespace DSP.Config
{
    /// <summary>
    /// The low shelf starts at 17, leaving a gap after the high-shelf codes 1 to 4; the low codes
    /// run from 17 to 20.
    /// </summary>
    public enum HighLowShelfPara
    {
        /// <summary>
        /// ByPass
        /// </summary>
        HighBypass = 1,

        /// <summary>
        /// Freq
        /// </summary>
        HighFreq,

        /// <summary>
        /// Q
        /// </summary>
        HighQ,

        /// <summary>
        /// Gain
        /// </summary>
        HighGain,

        /// <summary>
        /// ByPass
        /// </summary>
        LowBypass = 17,

        /// <summary>
        /// Freq
        /// </summary>
        LowFreq,

        /// <summary>
        /// Q
        /// </summary>
        LowQ,

        /// <summary>
        /// Gain
        /// </summary>
        LowGain
    }
}
