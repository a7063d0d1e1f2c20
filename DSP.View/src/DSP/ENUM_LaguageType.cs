/*
 * Defines two language choices, CHINESE and ENGLISH, numbered from zero.
 */
namespace DSP {
    public enum enum_laguageType {
        CHINESE,
        ENGLISH,
    }
}
