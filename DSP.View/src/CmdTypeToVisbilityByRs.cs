/*
 * Maps a MeetingControlType binding value to a Visibility. RS232 gives Visible, and any other type
 * or a null value gives Hidden; the conversion works one way only.
 */
using DSP.ViewModels;
using System;
using System.Windows;
using System.Windows.Data;

namespace DSP.View
{
    public class CmdTypeToVisbilityByRs : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                // This unboxing cast throws if the bound value is not the enum type.
                var type = (DSP.Models.MeetingControlType)value;
                if (type == Models.MeetingControlType.RS232)
                {
                    return Visibility.Visible;
                }
                else
                {
                    // Hidden, not Collapsed, so the element still keeps its layout space.
                    return Visibility.Hidden;
                }
            }
            else
                return Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A Visibility can't be mapped back to one control type.
            throw new NotSupportedException();
        }
    }
}
