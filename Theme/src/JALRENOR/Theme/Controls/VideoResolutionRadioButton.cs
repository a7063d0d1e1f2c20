/*
 * Extends a radio button with three bindable dependency properties: a video resolution value from
 * Enum_VideoDpi, a title and a detail string. Each is stored through the WPF property system so
 * styles, templates and bindings can read and set it.
 */
using DSP.Models;
using System.Windows;

namespace JALRENOR.Theme.Controls
{
    public class VideoResolutionRadioButton : MyRadioButton
    {
        /// <summary>
        /// An instance whose DpiType is never set reports Enum_VideoDpi.None, so code that reads
        /// DpiType must handle that value.
        /// </summary>
        public static readonly DependencyProperty DpiTypeProperty = DependencyProperty.Register("DpiType", typeof(Enum_VideoDpi), typeof(VideoResolutionRadioButton), new PropertyMetadata(Enum_VideoDpi.None));
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(VideoResolutionRadioButton), new PropertyMetadata("title"));
        public static readonly DependencyProperty DetailInfoProperty = DependencyProperty.Register("DetailInfo", typeof(string), typeof(VideoResolutionRadioButton), new PropertyMetadata("detaileinfo"));
        /// <summary>
        /// These wrappers only forward to GetValue and SetValue. Bindings and styles set the values
        /// without calling them, so logic added here would not run on those updates.
        /// </summary>
        public string Title
        {
            get
            {
                return (string)GetValue(TitleProperty);
            }

            set
            {
                SetValue(TitleProperty, value);
            }
        }

        public string DetailInfo
        {
            get
            {
                return (string)GetValue(DetailInfoProperty);
            }

            set
            {
                SetValue(DetailInfoProperty, value);
            }
        }

        public Enum_VideoDpi DpiType {
            get
            {
                return (Enum_VideoDpi)GetValue(DpiTypeProperty);
            }

            set
            {
                SetValue(DpiTypeProperty, value);
            }
        }

    }
}
