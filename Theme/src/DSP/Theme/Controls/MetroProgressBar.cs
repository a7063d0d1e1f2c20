/*
 * Declares a ProgressBar subtype that adds no members or behaviour.
 */
using System.Windows.Controls;

namespace DSP.Theme.Controls
{
    public class MetroProgressBar : ProgressBar
    {
    }
}
