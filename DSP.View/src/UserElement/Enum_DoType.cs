/*
 * Defines two action kinds, UNDO and REDO; UNDO is the zero value.
 */
#region using


#endregion

namespace DSP.View.UserElement
{
    public enum Enum_DoType
    {
        UNDO,
        REDO,
    }
}
