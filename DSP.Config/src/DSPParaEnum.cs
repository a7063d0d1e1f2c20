/*
 * Defines explicit integer identifiers for crossover, system-setting and sharing-mixer parameters,
 * so each named parameter maps to a fixed number.
 */
namespace DSP.Config
{
    public enum XOverPara
    {
        HighBypass = 1,
        HighFilterType = 2,
        HighLevel = 3,
        HighFreq = 4,
        HighGain = 5,
        /// <summary>
        /// Low-side values mirror the high-side ones offset by 16, so HighBypass 1 pairs with
        /// LowBypass 17.
        /// </summary>
        LowBypass = 17,
        LowFilterType = 18,
        LowLevel = 19,
        LowFreq = 20,
        LowGain = 21
    }

    public enum SystemSettingPara
    {
        Gain = 1,
        Mute = 2
    }

    public enum SharingMixerPara
    {
        Master_mute=1,
        Master_gain = 2,
        Master_slope=3,
        Master_response=4,
        Ch_automatic=5,
        Ch_mute=6,
        Ch_gain=7,
        Ch_priority=8,
        ByPass=9
    }
}
