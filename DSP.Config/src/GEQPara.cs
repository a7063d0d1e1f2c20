namespace DSP.Config
{
    /// <summary>
    /// Bypass 1, Q 2, Gain 3, Reset 4.
    /// </summary>
    public enum GEQPara
    {
        /// <summary>
        /// ByPass
        /// </summary>
        Bypass = 1,

        /// <summary>
        /// Q 
        /// </summary>
        Q,

        /// <summary>
        /// Gain
        /// </summary>
        Gain,

        Reset
    }
}
