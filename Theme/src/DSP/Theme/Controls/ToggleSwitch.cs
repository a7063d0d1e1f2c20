/*
 * Adds no members to ToggleButton, so only its type differs.
 */
using System.Windows.Controls.Primitives;

namespace DSP.Theme.Controls
{
    public class ToggleSwitch : ToggleButton
    {
    }
}
