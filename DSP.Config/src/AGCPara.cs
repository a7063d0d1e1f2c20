namespace DSP.Config
{
    /// <summary>
    /// Sequential from 1: Bypass 1 through Release 6.
    /// </summary>
    public enum AGCPara
    {
        /// <summary>
        /// ByPass
        /// </summary>
        Bypass = 1,
        /// <summary>
        /// Threshold 
        /// </summary>
        Threshold,
        /// <summary>
        /// Target Threshold
        /// </summary>
        TarThreshold,
        /// <summary>
        /// Ratio
        /// </summary>
        Ratio,
        /// <summary>
        /// Attack
        /// </summary>
        Attack,
        /// <summary>
        /// Release
        /// </summary>
        Release
    }
}
