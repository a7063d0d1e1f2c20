/*
 * Lists element kinds as an int-backed enum whose eighteen members carry explicit consecutive
 * codes from 0 to 17.
 */
using System.Runtime.Remoting;
using DSP.Common;

namespace DSP.Config
{
    /// <summary>
    /// Each name keeps its explicit number, so any integer already stored stays tied to that name.
    /// </summary>
    public enum Enum_ElementType : int
    {
        PANNEL = 0,
        DEVICE = 1,
        LABEL = 2,
        BUTTON = 3,
        CHECKBUTTON = 4,
        LEVEL = 5,
        GAIN = 6,
        CHAN = 7,
        PRESET = 8,
        IMAGE = 9,
        ROUTE = 10,
        TEXTBOX = 11,
        SLIDER = 12,
        BUTTON_MUTE = 13,
        BORDER = 14,
        GROUP = 15,
        PLAYER = 16,
        RECORDER = 17,
    }
}
