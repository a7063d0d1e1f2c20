namespace DSP.Config
{
    /// <summary>
    /// Switch 1, Gain 2, Delay 3.
    /// </summary>
    public enum MixerPara
    {
        /// <summary>
        /// Switch
        /// </summary>
        Switch = 1,
        /// <summary>
        /// Gain
        /// </summary>
        Gain,
        /// <summary>
        /// Delay
        /// </summary>
        Delay
    }
}
