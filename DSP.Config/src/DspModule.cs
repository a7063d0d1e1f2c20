using System;
using System.Collections.Generic;

namespace DSP.Config
{
    /// <summary>
    /// DSP模块信息
    /// </summary>
    [Serializable]
    public class DspModule
    {
        /// <summary>
        /// DSP模块位置和名称
        /// </summary>
        public string DspName { get; set; }

        /// <summary>
        /// DSP模块编号
        /// </summary>
        public EnumDspType DspType { get; set; }

        /// <summary>
        /// DSP模块索引
        /// </summary>
        public int DspIndex { get; set; }

        /// <summary>
        /// Tag标签
        /// </summary>
        public string Tag { get; set; }

        /// <summary>
        /// English and TW variants of Tag; they line up with Enum_Language.
        /// </summary>
        public string TagEn { get; set; }
        public string TagTw { get; set; }

        /// <summary>
        /// 输入类型标签
        /// </summary>
        public string InputType { get; set; }

        /// <summary>
        /// English and TW variants of InputType.
        /// </summary>
        public string InputTypeEn { get; set; }
        public string InputTypeTw { get; set; }

        /// <summary>
        /// 私有参数（不同类型模块有不同类型）
        /// </summary>
        public object Params { get; set; }
    }

    /// <summary>
    /// 所有DSP模块信息配置
    /// </summary>
    [Serializable]
    public class DspModuleConfig
    {
        /// <summary>
        /// 所有DSP模块信息配置 List
        /// </summary>
        public List<DspModule> ListDspModel;

        /// <summary>
        /// 输入通道DSP模块信息配置
        /// </summary>
        public List<List<DspModule>> ListInputDspModel;

        /// <summary>
        /// 输出通道DSP模块信息配置
        /// </summary>
        public List<List<DspModule>> ListOutputDspModel;
    }
}
