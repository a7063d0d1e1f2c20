/*
 * Enumerates ten page kinds, PREVIEW through AUTOMIXER_CAMERA, numbered zero to nine.
 */
namespace DSP {
    public enum enum_pageType {
        PREVIEW,
        INPUTS,
        AUTOMIXER,
        AEC,
        ANS,
        MATRIX,
        OUTPUTS,
        METERS,
        CAMERA,
        AUTOMIXER_CAMERA,
    }
}
