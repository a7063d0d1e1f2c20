/*
 * Holds a fixed map from the five filter types to the text shown for them, built once by the
 * static constructor.
 */
using System.Collections.Generic;
using DSP.Protocol;

namespace DSP.ViewModels 
{
    /// <summary>
    /// 关于 EnumEQTypeClass的说明
    /// </summary>
    public class EnumEQTypeClass
    {
        /// <summary>
        /// Runs once, before the first read of StringEQTypeDic, so the map is always filled when it
        /// is read.
        /// </summary>
        static EnumEQTypeClass()
        {
            StringEQTypeDic = new Dictionary<Enum_EQType, string>()
                {
                {Enum_EQType.eq_peaking_eq, "Parametric"},
                {Enum_EQType.eq_lowshelf, "Lowshelf"},
                {Enum_EQType.eq_highshelf, "Highshelf"},
                {Enum_EQType.eq_lpf, "Low pass"},
                {Enum_EQType.eq_hpf, "High pass"}
                };
        }
       
        /// <summary>
        /// 滤波器 类型－－ 字符串 枚举类型
        /// </summary>
        public static Dictionary<Enum_EQType, string> StringEQTypeDic { get; private set; }
    }
}
