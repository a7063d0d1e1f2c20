/*
 * Slider that snaps to steps of IntervalSensitivity counted from Minimum, so 5 on 0..100 allows 0,
 * 5, 10; reading it truncates TickFrequency.
 */
using System.Windows.Controls;

namespace DSP.Theme.Controls
{
    public class SensitivitySlider : Slider
    {
        /// <summary>
        /// 滑块按这个间隔跳动。
        /// </summary>
        public int IntervalSensitivity
        {
            get { return (int)TickFrequency; }
            set
            {
                TickFrequency = value;
                IsSnapToTickEnabled = true;
            }
        }
    }
}
