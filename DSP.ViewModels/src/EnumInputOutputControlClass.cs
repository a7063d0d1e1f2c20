/*
 * Enumerations for GPIO settings: what an input or output pin controls, which edge or level change
 * triggers an input, which level an output drives, and which direction a pin works in.
 */
namespace DSP.ViewModels
{
    #region GPIO
    public enum EnumInputGpioControlType
    {
        SENCE,
        MIXER,
        GAIN,
        MUTE,
        COMMAND,
        ADCGAIN
    }

    public enum EnumOutputGpioControlType
    {
        SENCE,
        METER,
        MUTE
    }

    public enum EnumInputTiggerType
    {
        RAISEON,
        FALLON,
        RAISEON_FALLOFF,
        FALLON_RAISEOFF
    }

    public enum EnumOutputTiggerType
    {
        OUTPUTHIGHT,
        OUTPUTLOW
    }

    public enum EnumInputOutputDirType
    {
        IN,
        OUT,
        ALL
    }
    #endregion
}
