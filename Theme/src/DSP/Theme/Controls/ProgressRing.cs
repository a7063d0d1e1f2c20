/*
 * Progress bar whose IsActive just forwards to IsIndeterminate and, as a plain property, cannot be
 * a binding target.
 */
using System.Windows.Controls;

namespace DSP.Theme.Controls
{
    /// <summary>
    /// 忙碌指示：IsActive 即不定进度的滚动。
    /// </summary>
    public class ProgressRing : ProgressBar
    {
        public bool IsActive
        {
            get { return IsIndeterminate; }
            set { IsIndeterminate = value; }
        }
    }
}
