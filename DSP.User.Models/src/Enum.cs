/*
 * Declares two enums: EnumInputType numbers from 1, EnumCMDType from 0.
 */
namespace DSP.User.Models
{
    public enum EnumInputType
    {
        SYSTEM = 1,
        INPUT = 2,
        OUTPUT = 3,
        MATRIX = 4
    }

    public enum EnumCMDType 
    {
        MUTE,
        PHANT,
        PHASE,
    }
}
