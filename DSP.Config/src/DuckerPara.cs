namespace DSP.Config
{
    /// <summary>
    /// Threshold is pinned to 2 explicitly; the rest follow from it, so Switch is 9.
    /// </summary>
    public enum DuckerPara
    {
        /// <summary>
        /// ByPass mark.
        /// </summary>
        Bypass = 1,

        /// <summary>
        /// Threshold value
        /// </summary>
        Threshold = 2,

        /// <summary>
        /// Attack depth
        /// </summary>
        Depth,

        /// <summary>
        /// Attack rate
        /// </summary>
        Attack,

        /// <summary>
        /// Release maintenance
        /// </summary>
        Hold,

        /// <summary>
        /// Release speed
        /// </summary>
        Release,

        /// <summary>
        /// Gain; -96—+20dB
        /// </summary>
        Gain,

        /// <summary>
        ///(预留)Mute mark
        /// </summary>
        Mute,

        /// <summary>
        /// Switch mark
        /// </summary>
        Switch,
    }
}
