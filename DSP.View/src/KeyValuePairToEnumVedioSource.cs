/*
 * Pairs a VedioSources binding value with the VedioSourceItem stored for it in
 * EnumVedioSourcesClass.VedioSourcesDic. ConvertBack returns only the enum Key. Unlike the string
 * converters, the pair's value here is a whole item object.
 */
using DSP.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows.Data;

namespace DSP.View
{
    public class KeyValuePairToEnumVedioSource : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //得到key
            DSP.Models.VedioSources inKey = (DSP.Models.VedioSources)value;
            //得到key对应的value值
            //返回key和value给前台使用
            VedioSourceItem txt;
            // For a source missing from the dictionary, txt is left at the default value of
            // VedioSourceItem and no exception is raised.
            EnumVedioSourcesClass.VedioSourcesDic.TryGetValue(inKey, out txt);
            KeyValuePair<DSP.Models.VedioSources, VedioSourceItem> keyValue = new KeyValuePair<Models.VedioSources, VedioSourceItem>(inKey, txt);
            return keyValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //这里要先取得KeyValuePair里的Key，因为它是枚举类型的。
            return ((KeyValuePair<DSP.Models.VedioSources, VedioSourceItem>)value).Key;
        }
    }
}
