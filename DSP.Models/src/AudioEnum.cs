/*
 * Provides fixed lookup tables from short mode codes to display strings. Each table is built once
 * in a static constructor and exposed through a property whose setter is private. In every table
 * the keys run from 0 without gaps, so a code can be used directly as a key.
 */
using System.Collections.Generic;
using DSP.Common;
using DSP.Config;
using System.Windows;
using static DSP.Protocol.DataStructs;


namespace DSP.Models
{
    public class EnumNLPClass
    {
        public static Dictionary<short, string> StringNLPDic { get; private set; }
        static EnumNLPClass()
        {
            // Three levels, with codes 0 to 2.
            StringNLPDic = new Dictionary<short, string>()
            {
                { 0, "Conservative"},
                { 1, "Moderate" },
                { 2, "Aggressive"}
            };
        }
    }

    public class EnumFCModeClass
    {
        public static Dictionary<short, string> StringFCModeDic { get; private set; }
        static EnumFCModeClass()
        {
            // Uses the same codes 0 to 3 as StringANSModeDic, plus code 4, which maps to "Off".
            StringFCModeDic = new Dictionary<short, string>()
            {
                { 0, "6dB"},
                { 1, "10dB" },
                { 2, "15dB"},
                { 3, "18dB" },
                { 4, "Off" }
            };
        }
    }
    public class EnumANSModeClass
    {
        public static Dictionary<short, string> StringANSModeDic { get; private set; }
        public static Dictionary<short, string> AIStringANSModeDic { get; private set; }
        static EnumANSModeClass()
        {
            StringANSModeDic = new Dictionary<short, string>()
            {
                { 0, "6dB"},
                { 1, "10dB" },
                { 2, "15dB"},
                { 3, "18dB" }
            };
            // Each value is its key plus one, for codes 0 to 8.
            AIStringANSModeDic = new Dictionary<short, string>()
            {
                { 0, "1"},
                { 1, "2" },
                { 2, "3"},
                { 3, "4" },
                { 4, "5" },
                { 5, "6"},
                { 6, "7" },
                { 7, "8"},
                { 8, "9" }
            };
        }
    }
}
