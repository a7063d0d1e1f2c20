/*
 * Turns a CodingType binding value into a KeyValuePair holding the enum and its display text from
 * EnumMicCodingTypeClass.CodingTypeDic. ConvertBack unwraps the Key, so the bound property only
 * ever sees the enum.
 */
using DSP.Models;
using DSP.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows.Data;

namespace DSP.View
{
    public class KeyValuePairToEnumCodingConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //得到key
            CodingType inKey = (CodingType)value;
            //得到key对应的value值
            //返回key和value给前台使用
            string txt;
            // A key missing from the dictionary leaves txt null, so the pair still carries the
            // enum, just with no text.
            EnumMicCodingTypeClass.CodingTypeDic.TryGetValue(inKey, out txt);
            KeyValuePair<CodingType, string> keyValue = new KeyValuePair<CodingType, string>(inKey, txt);
            return keyValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //这里要先取得KeyValuePair里的Key，因为它是枚举类型的。
            return ((KeyValuePair<CodingType, string>)value).Key;
        }
    }
}
