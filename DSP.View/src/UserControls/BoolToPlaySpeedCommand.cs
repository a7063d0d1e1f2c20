/*
 * Three binding converters map a Video_out_t value to UI state. The first two turn it into a bool
 * that is true for Single_Frame or for Multi_Frame respectively. Their ConvertBack methods map
 * true to that converter's own mode and false to the other mode. The third yields a Visibility and
 * can only be bound one way.
 */
using System;

namespace DSP.View.UserControls
{
    public class SingleVideoOutTypeToBoolConerter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DSP.Models.Video_out_t val = (DSP.Models.Video_out_t)value;
            if (val == Models.Video_out_t.Single_Frame)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Unchecking yields Multi_Frame rather than leaving the value unchanged, because only two
        /// modes are handled.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The cast unboxes, so a null value, such as one from a three-state toggle, cannot be
            // converted.
            Boolean val = (Boolean)value;
            if (val)
            {
                return DSP.Models.Video_out_t.Single_Frame;
            }
            else
            {
                return DSP.Models.Video_out_t.Multi_Frame;
            }
        }
    }

    public class MultiVideoOutTypeToBoolConerter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DSP.Models.Video_out_t val = (DSP.Models.Video_out_t)value;
            if (val == Models.Video_out_t.Multi_Frame)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// This mirrors the single-frame converter: false maps back to Single_Frame.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Boolean val = (Boolean)value;
            if (val)
            {
                return DSP.Models.Video_out_t.Multi_Frame;
            }
            else
            {
                return DSP.Models.Video_out_t.Single_Frame;
            }
        }
    }

    /// <summary>
    /// Single_Frame hides the target but keeps its layout space, since Hidden is used rather than
    /// Collapsed; every other Video_out_t value shows it.
    /// </summary>
    public class VideoOutTypeToVisibilityConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DSP.Models.Video_out_t val = (DSP.Models.Video_out_t)value;
            if (val == Models.Video_out_t.Single_Frame)
            {
                return System.Windows.Visibility.Hidden;
            }
            else
            {
                return System.Windows.Visibility.Visible;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Because ConvertBack throws, a binding that writes back to the source would fail
            // here.
            throw new NotImplementedException();
        }
    }
}
