namespace DSP.Config
{
    /// <summary>
    /// Order differs from the ducker: here Hold precedes Attack.
    /// </summary>
    public enum GatePara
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
        /// Depth
        /// </summary>
        Depth,

        /// <summary>
        /// Hold
        /// </summary>
        Hold,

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
