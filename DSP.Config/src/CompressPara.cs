namespace DSP.Config
{
    /// <summary>
    /// Sequential from 1; Gain is 6. Appending keeps existing codes.
    /// </summary>
    public enum CompressPara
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
        Release,

        /// <summary>
        /// Makeup gain.
        /// </summary>
        Gain
    }
}
