using System;

namespace DSP.Config
{
    /// <summary>
    /// Code 12 is skipped: Ch_Min is pinned to 13 and Ch_Max is 14.
    /// </summary>
    public enum InputPara
    {
        /// <summary>
        /// 通道增益
        /// </summary>
        Ch_gain = 1,

        /// <summary>
        /// 通道静音
        /// </summary>
        Ch_mute,

        /// <summary>
        /// 灵敏度
        /// </summary>
        Ch_sensitivity,

        /// <summary>
        /// 48V
        /// </summary>
        Ch_phant,//48V

        /// <summary>
        /// Input Type
        /// </summary>
        Ch_InputType, //新增

        /// <summary>
        /// 频率
        /// </summary>
        Ch_Freq,

        /// <summary>
        /// 电平
        /// </summary>
        Ch_Level,

        /// <summary>
        /// 通道名
        /// </summary>
        Ch_Name,

        /// <summary>
        /// 输入极性
        /// </summary>
        Ch_POL,

        /// <summary>
        /// Step
        /// </summary>
        Ch_Step,

        /// <summary>
        /// Link
        /// </summary>
        Ch_Link,

        /// <summary>
        /// 最小值
        /// </summary>
        Ch_Min = 13,

        /// <summary>
        /// 最大值
        /// </summary>
        Ch_Max
    }
}
