namespace DSP.Config
{
    /// <summary>
    /// Release is pinned to 5, leaving codes 3 and 4 unused, so it matches the compressor's Release
    /// code.
    /// </summary>
    public enum LimterPara
    {
        /// <summary>
        /// Bypass
        /// </summary>
        Bypass = 1,

        /// <summary>
        /// Threshold
        /// </summary>
        Threshold,

        /// <summary>
        /// Release
        /// </summary>
        Release = 5
    }
}
