/*
 * Shows the command setting dialog bound to the view model it is given, and supplies three
 * converters for its bindings. The first maps a command type number to a visibility, and the
 * second maps the same number to 4 or 2. The third maps command type values to their protocol
 * names and back. Only the name converter supports binding back.
 */
using DSP.Models;
using DSP.ViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DSP.View.Dialogs
{
    /// <summary>
    /// MixerChanCommandSetting.xaml 的交互逻辑
    /// </summary>
    public partial class MixerChanCommandSetting 
    {
        public MixerChanCommandSetting(ChanCmdSettingViewModel cmdSettingViewModel)
        {
            InitializeComponent();
            // All bindings in the dialog's XAML resolve against this view model.
            this.DataContext = cmdSettingViewModel;
        }
    }


    public class CmdTypeToVisibility : System.Windows.Data.IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxes the value as an int, so a null or non-int value throws; 2 and above give
            // Visible, while 0 and 1 give Collapsed.
            int valueObj = (int)value;
            if (valueObj>1)
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding back is not supported, so any binding that uses this converter must be
            // one-way.
            throw new NotSupportedException();
        }

    }


    public class CmdTypeToGridLevel : System.Windows.Data.IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Uses the same threshold as CmdTypeToVisibility: 2 gives 4 and 1 gives 2, returned as
            // a boxed int.
            int valueObj = (int)value;
            if (valueObj > 1)
            {
                return 4;
            }
            else
            {
                return 2;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }

    public class StrToCmdType : System.Windows.Data.IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            // Each of the four named types maps to its own name, and any other value gives null.
            Enum_CAMgate_CmdType typeObj=(Enum_CAMgate_CmdType)value;
            if (typeObj == Enum_CAMgate_CmdType.RS232)
            {
                return "RS232";
            }
            if (typeObj == Enum_CAMgate_CmdType.RS485)
            {
                return "RS485";
            }
            if (typeObj == Enum_CAMgate_CmdType.UDP)
            {
                return "UDP";
            }
            if (typeObj == Enum_CAMgate_CmdType.TCP)
            {
                return "TCP";
            }
            return null;

        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // The value bound back is a key/text pair, and only its text decides the result; the
            // key is ignored, and unknown text gives null.
            KeyValuePair<Enum_CAMgate_CmdType, string> type = (KeyValuePair<Enum_CAMgate_CmdType, string>)value;
            if (type.Value == "RS232")
            {
                return Enum_CAMgate_CmdType.RS232;
            }
            if (type.Value == "RS485")
            {
                return Enum_CAMgate_CmdType.RS485;
            }
            if (type.Value == "UDP")
            {
                return Enum_CAMgate_CmdType.UDP;
            }
            if (type.Value == "TCP")
            {
                return Enum_CAMgate_CmdType.TCP;
            }
            return null;
        }

    }

}
