/*
 * Turns a MeetingControlType binding value into a KeyValuePair of the enum and its text from
 * EnumMeetingCtronlTypeClass.MeetingControlDic. ConvertBack returns the Key, so a selector showing
 * the pairs writes the plain enum back to its source.
 */
using DSP.Models;
using DSP.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows.Data;

namespace DSP.View
{
    public class KeyValuePairToEnumControlConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //得到key
            MeetingControlType inKey = (MeetingControlType)value;
            //得到key对应的value值
            //返回key和value给前台使用
            string txt;
            // TryGetValue does not throw on an unknown key; txt stays null and the pair is still
            // returned.
            EnumMeetingCtronlTypeClass.MeetingControlDic.TryGetValue(inKey, out txt);
            KeyValuePair<MeetingControlType, string> keyValue = new KeyValuePair<MeetingControlType, string>(inKey, txt);
            return keyValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //这里要先取得KeyValuePair里的Key，因为它是枚举类型的。
            return ((KeyValuePair<MeetingControlType, string>)value).Key;
        }
    }
}
