/*
 * Two attributes read by reflection. Compile marks a model field or property as a device
 * parameter, with its struct field index, display names and display options. RelaType ties a model
 * class to its device struct type.
 */
using System;

namespace DSP.Models
{
    /// <summary>
    /// 编绎参数项：标记模型中要下发到设备的字段，NotifyData.InitCompileDic 据此生成 StructFieldInfo
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class CompileAttribute : Attribute
    {
        /// <summary>
        /// 字段在设备结构体中的序号
        /// </summary>
        public uint StructFieldIndex { get; set; }

        public string ObjectFileName { get; set; }
        public string ObjectFileName_En { get; set; }
        public string ObjectFileName_Tw { get; set; }

        /// <summary>
        /// 值的类别，例如 "gain"、"mute"
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// 顯示為小數的時候 變化的偏移量
        /// </summary>
        public int DisplayDecimalOffset { get; set; } = -1;

        /// <summary>
        /// 是否要發送到設備.false:發送 true:不發送
        /// </summary>
        public bool NotSendToDevice { get; set; }
    }

    /// <summary>
    /// 模型对应的设备结构体
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class RelaTypeAttribute : Attribute
    {
        /// <summary>
        /// Set only through the constructor. Because Inherited is true, a subclass without its own
        /// attribute reports its base class's struct.
        /// </summary>
        public Type RelativeStruct { get; private set; }

        public RelaTypeAttribute(Type relativeStruct)
        {
            RelativeStruct = relativeStruct;
        }
    }
}
