using DSP.Protocol;

namespace DSP.Models
{
    /// <summary>
    /// 预监参数类
    /// 用于触发加载预监效果配置。
    /// </summary>
    public class PreviewParam
    {
        /// <summary>
        /// 预监对象类型
        /// </summary>
        public PreviewParamType paramType;

        /// <summary>
        /// 通道号
        /// </summary>
        public int chanIndex;

        /// <summary>
        /// 通道类型（当通道内对象无输入输出属性时，用以区分输入输出）
        /// </summary>
        public ChanType chanType;
    }
    /// <summary>
    /// 预监对象类型
    /// </summary>
    public enum PreviewParamType
    {
        /// <summary>
        /// Members take the values 0 to 14 in declaration order, so inserting or reordering members
        /// changes the number of every later one.
        /// </summary>
        MAIN,
        INPUTSOURCE,
        XOVER,
        EQ,
        COMPRESS,
        EXPANDER,
        LIMITER,
        AFC,
        AGC,
        AUTOMIXER,
        AEC,
        ANS,
        MATRIX,
        DELAY,
        OUTPUTSETTING
    }
}
