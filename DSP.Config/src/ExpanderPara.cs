namespace DSP.Config
{
    /// <summary>
    /// Sequential from 1; same layout as the first five compressor codes.
    /// </summary>
    public enum ExpanderPara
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
