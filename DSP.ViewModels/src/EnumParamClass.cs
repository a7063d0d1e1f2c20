/*
 * Holds static lookup tables that turn GPIO preset numbers, input/output directions, trigger types
 * and channel numbers into display text read from the WPF application's resources. Each class
 * fills its table in a static constructor, and each has a public method that rebuilds it by
 * replacing the dictionary instance. The two channel classes go further: their getters rebuild the
 * table on every read, so the text follows the current resources. All lookups use TryFindResource
 * followed by ToString, so every key must be present or building the table throws.
 */
using System.Collections.Generic;
using System.Windows;

namespace DSP.ViewModels
{
    /// <summary>
    /// Sixteen entries: zero-based keys 0 to 15 map to resources preset1 to preset16, e.g. key 3
    /// gives the preset4 text.
    /// </summary>
    public class EnumGpioPresetClass
    {
        public static Dictionary<int, string> StringGpioPresetDic { get; private set; }
        static EnumGpioPresetClass()
        {
          init();
        }

        public static void init()
        {
            StringGpioPresetDic = new Dictionary<int, string>
        {
            {0,Application.Current.TryFindResource("preset1").ToString()},
            {1,Application.Current.TryFindResource("preset2").ToString()},
            {2,Application.Current.TryFindResource("preset3").ToString()},
            {3,Application.Current.TryFindResource("preset4").ToString()},
            {4,Application.Current.TryFindResource("preset5").ToString()},
            {5,Application.Current.TryFindResource("preset6").ToString()},
            {6,Application.Current.TryFindResource("preset7").ToString()},
            {7,Application.Current.TryFindResource("preset8").ToString()},
            {8,Application.Current.TryFindResource("preset9").ToString()},
            {9,Application.Current.TryFindResource("preset10").ToString()},
            {10,Application.Current.TryFindResource("preset11").ToString()},
            {11,Application.Current.TryFindResource("preset12").ToString()},
            {12,Application.Current.TryFindResource("preset13").ToString()},
            {13,Application.Current.TryFindResource("preset14").ToString()},
            {14,Application.Current.TryFindResource("preset15").ToString()},
            {15,Application.Current.TryFindResource("preset16").ToString()}
        };
        }
    }

    /// <summary>
    /// Two entries, IN and OUT; unlike EnumInputOutputAllDirClass it has no ALL entry.
    /// </summary>
    public class EnumInputOutputDirClass
    {
        public static Dictionary<EnumInputOutputDirType, string> StringInputOutputDirDic { get; private set; }

        static EnumInputOutputDirClass()
        {
          init();
        }

        public static void init()
        {
            StringInputOutputDirDic = new Dictionary<EnumInputOutputDirType, string>
        {
            {EnumInputOutputDirType.IN,Application.Current.TryFindResource("main_inputs").ToString()},
            {EnumInputOutputDirType.OUT,Application.Current.TryFindResource("main_outputs").ToString()}
        };
        }
    }

    /// <summary>
    /// Adds ALL, shown with the system text, to the IN and OUT entries.
    /// </summary>
    public class EnumInputOutputAllDirClass
    {
        public static Dictionary<EnumInputOutputDirType, string> StringInputOutputAllDirDic { get; private set; }
        static EnumInputOutputAllDirClass()
        {
         init();
        }
        public static void init()
        {
            StringInputOutputAllDirDic = new Dictionary<EnumInputOutputDirType, string>
        {
            {EnumInputOutputDirType.IN,Application.Current.TryFindResource("main_inputs").ToString()},
            {EnumInputOutputDirType.OUT,Application.Current.TryFindResource("main_outputs").ToString()},
            {EnumInputOutputDirType.ALL,Application.Current.TryFindResource("system").ToString()}
        };
        }
    }

    /// <summary>
    /// StringGpioInputTriggerDic holds the two level triggers; StringGpioInputTriggerDic2 repeats
    /// them and adds RAISEON_FALLOFF and FALLON_RAISEOFF, four entries in all.
    /// </summary>
    public class EnumGpioInputTriggerClass
    {
        public static Dictionary<EnumInputTiggerType, string> StringGpioInputTriggerDic { get; private set; }
        public static Dictionary<EnumInputTiggerType, string> StringGpioInputTriggerDic2 { get; private set; }
        static EnumGpioInputTriggerClass()
        {
          init();
        }

        public static void init()
        {
            StringGpioInputTriggerDic = new Dictionary<EnumInputTiggerType, string>
        {
            {EnumInputTiggerType.RAISEON,Application.Current.TryFindResource("gpio_Lowleveltrigger").ToString()},
            {EnumInputTiggerType.FALLON,Application.Current.TryFindResource("gpio_Highleveltrigger").ToString()},
        };

            StringGpioInputTriggerDic2 = new Dictionary<EnumInputTiggerType, string>
        {
            {EnumInputTiggerType.RAISEON,Application.Current.TryFindResource("gpio_Lowleveltrigger").ToString()},
            {EnumInputTiggerType.FALLON,Application.Current.TryFindResource("gpio_Highleveltrigger").ToString()},
            {EnumInputTiggerType.RAISEON_FALLOFF,Application.Current.TryFindResource("gpio_LowleveltriggerCancel").ToString()},
            {EnumInputTiggerType.FALLON_RAISEOFF,Application.Current.TryFindResource("gpio_HighleveltriggerCancel").ToString()},
        };
        }
    }

    /// <summary>
    /// Two entries, one per output level type.
    /// </summary>
    public class EnumGpioOutputTriggerClass
    {
        public static Dictionary<EnumOutputTiggerType, string> StringGpioOutputTriggerDic { get; private set; }
        static EnumGpioOutputTriggerClass()
        {
            init();
        }

        public static void init()
        {
            StringGpioOutputTriggerDic = new Dictionary<EnumOutputTiggerType, string>
        {
            {EnumOutputTiggerType.OUTPUTHIGHT,Application.Current.TryFindResource("gpio_outputLowlevel").ToString()},
            {EnumOutputTiggerType.OUTPUTLOW,Application.Current.TryFindResource("gpio_outputHighLevel").ToString()}
        };
        }
    }

    /// <summary>
    /// Unlike the other classes here, this class and the output channel class have no init; the
    /// public InitData plays that role.
    /// </summary>
    public class EnumGpioIntputChanClass
    {
        private static Dictionary<int, string> stringGpioInputChanDic;
        public static Dictionary<int, string> StringGpioInputChanDic
        {
            get
            {
                // Rebuilds the table on each read, so every access allocates a new dictionary and
                // picks up the current channel text; a dictionary obtained earlier is not updated.
                InitData();
                return stringGpioInputChanDic;
            }
            private set { stringGpioInputChanDic = value; }
        }


        static EnumGpioIntputChanClass()
        {
            
            InitData();
        }

        public static void InitData()
        {
            stringGpioInputChanDic = new Dictionary<int, string>();
            // 34 entries, keys 0 to 33. The label uses the one-based number, so key 0 becomes the
            // channel text followed by 1 and key 33 ends in 34.
            for (int i = 0; i < 34; i++)
            {
                stringGpioInputChanDic.Add(i, Application.Current.TryFindResource("channel").ToString() + (i + 1).ToString());
            }
        }

    }

    public class EnumGpioOutputChanClass
    {
        private static Dictionary<int, string> stringGpioOuputChanDic;
        public static Dictionary<int, string> StringGpioOutputChanDic
        {
            get
            {
                // Same rebuild-on-read rule as the input channel table.
                InitData();
                return stringGpioOuputChanDic;
            }
            private set { stringGpioOuputChanDic = value; }
        }

        static EnumGpioOutputChanClass()
        {
            // This empty dictionary is replaced at once by InitData, which allocates its own.
            stringGpioOuputChanDic = new Dictionary<int, string>();
            InitData();
        }

        public static void InitData()
        {
            stringGpioOuputChanDic = new Dictionary<int, string>();
            for (int i = 0; i < 34; i++)
            {
                // Concatenating the int (i + 1) gives the same one-based suffix as the input
                // table, e.g. key 5 ends in 6.
                stringGpioOuputChanDic.Add(i, Application.Current.TryFindResource("channel").ToString() + (i + 1) );
            }
        }
    }
}
