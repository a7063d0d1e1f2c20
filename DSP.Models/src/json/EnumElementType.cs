/*
 * Lists the kinds of UI element, from LABEL (0) through RECORDER (12).
 */
using System.Windows;

namespace DSP.Models.json
{
    public enum EnumElementType
    {
        LABEL,
        BUTTON,
        CHECKBUTTON,
        IMAGE,
        CHAN,
        PRESET,
        MATRIX,
        LEVEL,
        BORDER,
        SLIDER,
        GAININPUT,
        PLAYER,
        RECORDER
    }
}
