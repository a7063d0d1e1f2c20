/*
 * Two static tables of preset names, keyed by zero-based preset index with one-based labels: 16
 * entries for the general table and 8 for the 64D table. Each static constructor fills its table
 * through init, and each init call replaces the dictionary with a fresh instance.
 */
using System.Collections.Generic;

namespace DSP.ViewModels
{
    public class EnumPresetClass
    {
        static EnumPresetClass()
        {
            StringMainPresetDic = new Dictionary<int, string>();
            init();
        }

        public static void init()
        {
            StringMainPresetDic = new Dictionary<int, string>();
            for (int i = 0; i < 16; i++)
            {
                // Index 0 maps to "preset1" and index 15 to "preset16".
                StringMainPresetDic.Add(i, "preset" + (i + 1).ToString());
            }
        }
        public static Dictionary<int, string> StringMainPresetDic { get; private set; }
    }

    public class EnumPresetClass64D
    {
        static EnumPresetClass64D()
        {
            StringMainPresetDic64D = new Dictionary<int, string>();
            init();
        }

        public static void init()
        {
            StringMainPresetDic64D = new Dictionary<int, string>();
            for (int i = 0; i < 8; i++)
            {
                StringMainPresetDic64D.Add(i, "preset" + (i + 1).ToString());
            }
        }
        public static Dictionary<int, string> StringMainPresetDic64D { get; private set; }
    }
}
