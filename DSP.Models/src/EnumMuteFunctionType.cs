/*
 * Static lookup tables that map stored Int16 codes to display text for crossover filters. Filter
 * type codes run from 0 to 2. Slope codes equal their dB-per-octave value, in steps of 6 from 6 to
 * 48. Each table is built once in a static constructor and exposed through a StringDic property
 * with a private setter.
 */
using System.Collections.Generic;

namespace DSP.Models
{
    public class EnumFilterTypeClass
    {
        static EnumFilterTypeClass()
        {
            StringDic = new Dictionary<short, string>()
            {
                { 0,  "Bessel" },
                { 1 ,"Butterworth"},
                { 2 , "Linkwitz-riley"}
            };
        }
        public static Dictionary<short, string> StringDic { get; private set; }
    }

    public class EnumLevelTypeClass
    {
        static EnumLevelTypeClass()
        {
            StringDic = new Dictionary<short, string>()
            {
                { 6,  "6 dB/Oct" },
                { 12,  "12 dB/Oct" },
                { 18,  "18 dB/Oct" },
                { 24,  "24 dB/Oct" },
                { 30,  "30 dB/Oct" },
                { 36,  "36 dB/Oct" },
                { 42,  "42 dB/Oct" },
                { 48,  "48 dB/Oct" }
            };
        }
        public static Dictionary<short, string> StringDic { get; private set; }
    }
    public class EnumLevelTypeLinkWitzClass
    {
        static EnumLevelTypeLinkWitzClass()
        {
            // Keys 12, 24, 36 and 48 are a subset of the EnumLevelTypeClass keys, so a slope code
            // chosen from this table is also valid there.
            StringDic = new Dictionary<short, string>()
            {
                { 12,  "12 dB/Oct" },
                { 24,  "24 dB/Oct" },
                { 36,  "36 dB/Oct" },
                { 48,  "48 dB/Oct" }
            };
        }
        public static Dictionary<short, string> StringDic { get; private set; }
    }
}
