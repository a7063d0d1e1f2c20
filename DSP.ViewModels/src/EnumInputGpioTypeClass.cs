/*
 * Builds two static maps from input GPIO control types to display text read from the running WPF
 * application's resources. The static constructor fills them on first use of the class. Calling
 * init again replaces both maps with freshly read strings, so references taken earlier keep the
 * old text. The second map is the first one without the ADCGAIN entry.
 */
using System.Collections.Generic;
using System.Windows;

namespace DSP.ViewModels
{
    public class EnumInputGpioTypeClass
    {
        private static Dictionary<EnumInputGpioControlType, string> stringInputDic;
        public static Dictionary<EnumInputGpioControlType, string> StringInputDic
        {
            get { return stringInputDic; }
            set { stringInputDic = value; }
        }
        /// <summary>
        /// Five entries: the same texts as StringInputDic, minus ADCGAIN.
        /// </summary>
        private static Dictionary<EnumInputGpioControlType, string> stringInputDic2;
        public static Dictionary<EnumInputGpioControlType, string> StringInputDic2
        {
            get { return stringInputDic2; }
            set { stringInputDic2 = value; }
        }

        static EnumInputGpioTypeClass()
        {
            init();
        }

        public static void init()
        {
            // Each resource key must exist. TryFindResource returns null for a missing key, and
            // ToString on null throws, which aborts init, or the type initializer when the static
            // constructor is the caller.
            StringInputDic = new Dictionary<EnumInputGpioControlType, string>
        {
            {EnumInputGpioControlType.SENCE,Application.Current.TryFindResource("main_preset").ToString()},
            {EnumInputGpioControlType.MIXER,Application.Current.TryFindResource("route").ToString()},
            {EnumInputGpioControlType.GAIN,Application.Current.TryFindResource("gain").ToString()},
            {EnumInputGpioControlType.MUTE,Application.Current.TryFindResource("gpio_muteUnmute").ToString()},
            {EnumInputGpioControlType.COMMAND,Application.Current.TryFindResource("gpio_commander").ToString()},
            {EnumInputGpioControlType.ADCGAIN,Application.Current.TryFindResource("gpio_Analogtodigitalgain").ToString()}
        };

            StringInputDic2 = new Dictionary<EnumInputGpioControlType, string>
        {
            {EnumInputGpioControlType.SENCE,Application.Current.TryFindResource("main_preset").ToString()},
            {EnumInputGpioControlType.MIXER,Application.Current.TryFindResource("route").ToString()},
            {EnumInputGpioControlType.GAIN,Application.Current.TryFindResource("gain").ToString()},
            {EnumInputGpioControlType.MUTE,Application.Current.TryFindResource("gpio_muteUnmute").ToString()},
            {EnumInputGpioControlType.COMMAND,Application.Current.TryFindResource("gpio_commander").ToString()},
        };
        }
    }
}
