/*
 * Maps a MeetingControlType binding value to a Visibility. UDP or TCP gives Visible, and any other
 * type or a null value gives Hidden; two-way binding is rejected.
 */
using DSP.ViewModels;
using System;
using System.Windows;
using System.Windows.Data;

namespace DSP.View
{
    public class CmdTypeToVisibility : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                var type = (DSP.Models.MeetingControlType)value;
                // Both network types share one visible state, so a control bound here shows for
                // either.
                if (type == Models.MeetingControlType.UDP || type == Models.MeetingControlType.TCP)
                {
                    return Visibility.Visible;
                }
                else
                {
                    // Hidden keeps the element's layout space, so the surrounding layout doesn't
                    // shift when the type changes.
                    return Visibility.Hidden;
                }
            }
            else
                return Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
