/*
 * Pairs a TransType binding value with its text from EnumTransportTypeClass.TransportDic for
 * display. ConvertBack hands only the enum Key back to the source.
 */
using DSP.Models;
using DSP.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows.Data;

namespace DSP.View
{
    public class KeyValuePairToEnumTransTypetrolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //得到key
            TransType inKey = (TransType)value;
            //得到key对应的value值
            //返回key和value给前台使用
            string txt;
            // An unlisted TransType yields a null text but still a valid pair, because TryGetValue
            // doesn't throw.
            EnumTransportTypeClass.TransportDic.TryGetValue(inKey, out txt);
            KeyValuePair<TransType, string> keyValue = new KeyValuePair<TransType, string>(inKey, txt);
            return keyValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //这里要先取得KeyValuePair里的Key，因为它是枚举类型的。
            return ((KeyValuePair<TransType, string>)value).Key;
        }
    }
}
