/*
 * Converts a raw unsigned baud-rate index into an Enum_BaudRate for binding, and ConvertBack turns
 * the enum back into an unsigned integer.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using DSP.Models;

namespace DSP.View.UserControls
{
    public class BaudRateEnumValue2ByteValue : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Enum_BaudRate ss = Enum_BaudRate.BAUDRATE_2400;
            // The (uint) cast unboxes, so value must be a boxed uint; any index above 13 keeps the
            // BAUDRATE_2400 default.
            if ((uint)value > 13)
            {
            }
            else
            {
                ss = (Enum_BaudRate)value;
            }
            return ss;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DSP.Models.Enum_BaudRate ss = (DSP.Models.Enum_BaudRate)value;
            return (uint)ss;
        }
    }
}
