namespace DSP.Config
{
    /// <summary>
    /// Codes start at 1 and follow in order; the numbers are what goes out, so reordering changes
    /// the protocol.
    /// </summary>
    public enum AECPara
    {

        /// <summary>
        /// ByPass
        /// </summary>
        Bypass = 1,

        /// <summary>
        /// Mode 
        /// </summary>
        Mode,

        /// <summary>
        /// Gain
        /// </summary>
        Gain

    }
}
