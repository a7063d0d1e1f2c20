/*
 * Returns true only when the value is the TCP or UDP MeetingControlType, and false for null or any
 * other type; ConvertBack throws, so it suits one-way bindings only.
 */
using DSP.Models;
using System;
using System.Windows.Data;

namespace DSP.View.UserControls
{
    public class EnableConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                // A non-null value must be a boxed MeetingControlType, or this unboxing cast
                // throws.
                MeetingControlType ctct = (MeetingControlType)value;

                if (ctct == MeetingControlType.TCP || ctct == MeetingControlType.UDP)
                {
                    return true;
                }
                else
                { return false; }
            }
            else
                return false;
            
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
