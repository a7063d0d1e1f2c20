using System;

namespace DSP.Config
{
    /// <summary>
    /// enum of all dsp module type
    /// </summary>
    public enum DSPType
    {
        /// <summary>
        /// NONE
        /// </summary>
        NONE = 0,
        /// <summary>
        /// INPUT
        /// </summary>
        INPUT = 150,
        /// <summary>
        /// IN_DELAY
        /// </summary>
        IN_DELAY = 1,
        /// <summary>
        /// IN_XOVER
        /// </summary>
        IN_XOVER = 17,
        /// <summary>
        /// IN_COMPRESS
        /// </summary>
        IN_COMPRESS = 33,
        /// <summary>
        /// IN_EQ
        /// </summary>
        IN_EQ = 49,
        /// <summary>
        /// EXPANDER
        /// </summary>
        EXPANDER = 65,
        /// <summary>
        /// MIXER
        /// </summary>
        MIXER = 81,
        /// <summary>
        /// MAINMIXER
        /// </summary>
        MAINMIXER = 82,
        /// <summary>
        /// OUT_XOVER
        /// </summary>
        OUT_XOVER = 83,
        /// <summary>
        /// OUT_EQ
        /// </summary>
        OUT_EQ = 99,
        /// <summary>
        /// OUT_DELAY
        /// </summary>
        OUT_DELAY = 115,
        /// <summary>
        /// LIMITER
        /// </summary>
        LIMITER = 131,
        /// <summary>
        /// OUTPUT
        /// </summary>
        OUTPUT = 147,
        /// <summary>
        /// FeedBack
        /// </summary>
        FEEDBACK = 148,
        /// <summary>
        /// AutoMixer
        /// </summary>
        AUTOMIXER = 149,
        /// <summary>
        /// AEC
        /// </summary>
        AEC = 167
    }

    /// <summary>
    /// Enum of AUTOMIXER parameter
    /// </summary>
    public enum AutoMixerPara
    {
        /// <summary>
        /// Master_mute
        /// </summary>
        Master_mute = 1,
        /// <summary>
        /// Master_gain
        /// </summary>
        Master_gain = 2,
        /// <summary>
        /// Master_slope
        /// </summary>
        Master_slope = 3,
        /// <summary>
        /// Master_response
        /// </summary>
        Master_response = 4,
        /// <summary>
        /// Ch_automatic
        /// </summary>
        Ch_automatic = 5,
        /// <summary>
        /// Ch_mute
        /// </summary>
        Ch_mute = 6,
        /// <summary>
        /// Ch_gain
        /// </summary>
        Ch_gain = 7,
        /// <summary>
        /// Ch_priority
        /// </summary>
        Ch_priority = 8,
        /// <summary>
        /// ByPass
        /// </summary>
        ByPass = 9
    }
}
