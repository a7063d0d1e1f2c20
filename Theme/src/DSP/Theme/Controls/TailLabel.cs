/*
 * Adds no members to Label, so only its type differs.
 */
using System.Windows.Controls;

namespace DSP.Theme.Controls
{
    public class TailLabel : Label
    {
    }
}
