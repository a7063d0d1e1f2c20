/*
 * Button carrying two plain state properties that raise no change notification.
 */
using System.Windows.Controls;

namespace DSP.Theme.Controls
{
    public class StatusButton : Button
    {
        public int ButtonStatus { get; set; }

        public bool IsHighlight { get; set; }
    }
}
