namespace DSP.Config
{
    /// <summary>
    /// Sequential from 1 with no gaps; appending keeps existing codes.
    /// </summary>
    public enum SPLPara
    {
        /// <summary>
        /// ByPass
        /// </summary>
        Bypass = 1,

        /// <summary>
        /// MaxGain
        /// </summary>
        MaxGain,
        /// <summary>
        /// MinGain
        /// </summary>
        MinGain,
        /// <summary>
        /// SenseRatio
        /// </summary>
        SenseRatio,
        /// <summary>
        /// Speed
        /// </summary>
        Speed,
        /// <summary>
        /// Trim
        /// </summary>
        Trim,
        /// <summary>
        /// NoiseThreshold
        /// </summary>
        NoiseThreshold,
        /// <summary>
        /// Distance is 8 and Mixer is 9.
        /// </summary>
        Distance,
        Mixer
    }
}
