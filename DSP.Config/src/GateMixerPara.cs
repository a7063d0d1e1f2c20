namespace DSP.Config
{
    /// <summary>
    /// Ch_ members are per-channel settings and the others apply to the whole module; values run
    /// from 1 to 15.
    /// </summary>
    public enum GateMixerPara
    {

        /// <summary>
        /// ByPass Data mark
        /// </summary>
        Bypass = 1,
        /// <summary>
        /// Mute mark
        /// </summary>
        Mute,
        /// <summary>
        /// Gain；-96—+10dB
        /// </summary>
        Gain,
        /// <summary>
        /// Last ON mark
        /// </summary>
        LastOn,
        /// <summary>
        /// Hold Time ; 10 - 10000ms
        /// </summary>
        Hold,
        /// <summary>
        /// Off gain ; -96—0dB
        /// </summary>
        OffGain,
        /// <summary>
        /// Trigger Sensitivity 
        /// </summary>
        Sensitivity,
        /// <summary>
        /// Attenuation ;0—-6dB
        /// </summary>
        NomAtten,
        /// <summary>
        /// Channel mask
        /// </summary>
        NomNum,
        /// <summary>
        /// Channel Auto mark
        /// </summary>
        Ch_Auto,
        /// <summary>
        /// Channel Mute mark
        /// </summary>
        Ch_Mute,
        /// <summary>
        /// Channel individual gain value; -96—+10dB
        /// </summary>
        Ch_Gain,
        /// <summary>
        /// Automatic priority mode
        /// </summary>
        Ch_Priority,
        /// <summary>
        /// Default channel mark
        /// </summary>
        Ch_Default,
        /// <summary>
        /// Takes code 15, after Ch_Default.
        /// </summary>
        NoiseThreshold
    }
}
