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
        /// Filled once before first use; any Enum_EQType value left out here makes an indexer
        /// lookup throw KeyNotFoundException.
        /// </summary>
        static EnumEQTypeClass()
        {
            StringEQTypeDic = new Dictionary<Enum_EQType, string>()
                {
                {Enum_EQType.Param, "Parametric"},
                {Enum_EQType.LowShelf, "Lowshelf"},
                {Enum_EQType.HighShelf, "Highshelf"},
                {Enum_EQType.LowPass, "Low pass"},
                {Enum_EQType.HighPass, "High pass"}
                };
        }
       
        /// <summary>
        /// 滤波器 类型－－ 字符串 枚举类型
        /// </summary>
        public static Dictionary<Enum_EQType, string> StringEQTypeDic { get; private set; }
    }
}
