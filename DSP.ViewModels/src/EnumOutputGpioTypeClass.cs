/*
 * Maps the three output GPIO control types SENCE, METER and MUTE to localized text from the WPF
 * application's resources. The static constructor builds the map, and each init call rebuilds it.
 */
using System.Collections.Generic;
using System.Windows;

namespace DSP.ViewModels
{
    public class EnumOutputGpioTypeClass
    {
        public static Dictionary<EnumOutputGpioControlType, string> StringOutputDic { get; private set; }
        static EnumOutputGpioTypeClass()
        {
            init();
        }

        public static void init()
        {
            StringOutputDic = new Dictionary<EnumOutputGpioControlType, string>
        {
            {EnumOutputGpioControlType.SENCE,Application.Current.TryFindResource("main_preset").ToString()},
            {EnumOutputGpioControlType.METER,Application.Current.TryFindResource("level").ToString()},
            {EnumOutputGpioControlType.MUTE,Application.Current.TryFindResource("main_mute").ToString()}
        };
        }
    }
}
