/*
 * Pairs a SpeakerLevel binding value with its text from EnumSpeakerLevelClass.SpeakerLevelDic,
 * producing a KeyValuePair for display. ConvertBack takes only the Key, so the source property
 * stays a SpeakerLevel.
 */
using DSP.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows.Data;

namespace DSP.View
{
    public class KeyValuePairToEnumSpeakLevelConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //得到key
            DSP.Models.SpeakerLevel inKey = (DSP.Models.SpeakerLevel)value;
            //得到key对应的value值
            //返回key和value给前台使用
            string txt;
            // An unknown level leaves txt null rather than throwing, so the binding still yields a
            // pair whose Key is the level.
            EnumSpeakerLevelClass.SpeakerLevelDic.TryGetValue(inKey, out txt);
            KeyValuePair<DSP.Models.SpeakerLevel, string> keyValue = new KeyValuePair<DSP.Models.SpeakerLevel, string>(inKey, txt);
            return keyValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //这里要先取得KeyValuePair里的Key，因为它是枚举类型的。
            return ((KeyValuePair<DSP.Models.SpeakerLevel, string>)value).Key;
        }
    }
}
