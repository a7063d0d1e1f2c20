/*
 * Holds compile-time constants for the POE60 EQ editor. The model name "MYEQ" is the key used to
 * find the model in ParamManager.NMCDspParamDic. The frequency tick values run from 20 Hz to 20
 * kHz in a 2-5-10 pattern per decade. The Q tick values go from 0.1 up to 10. Being const, every
 * value is fixed when the code is compiled.
 */
namespace DSP.View.UserControls
{
    /// <summary>
    /// POE60 EQ 的参数常量
    /// </summary>
    public static class ParamConstant
    {
        /// <summary>
        /// POE60 EQ 模型在 ParamManager.NMCDspParamDic 中的名称
        /// </summary>
        public const string POE60_DSP_NAME = "MYEQ";

        /// <summary>
        /// 频率滑块的标准刻度（Hz）
        /// </summary>
        public const double POE60_STD_EQ_FREQ_20HZ = 20;
        /// <summary>
        /// The ladder repeats 20, 50, 100 within each decade. For example, 2000 and 5000 fall
        /// between 1 kHz and 10 kHz.
        /// </summary>
        public const double POE60_STD_EQ_FREQ_50HZ = 50;
        public const double POE60_STD_EQ_FREQ_100HZ = 100;
        public const double POE60_STD_EQ_FREQ_200HZ = 200;
        public const double POE60_STD_EQ_FREQ_500HZ = 500;
        public const double POE60_STD_EQ_FREQ_1KHZ = 1000;
        public const double POE60_STD_EQ_FREQ_2KHZ = 2000;
        public const double POE60_STD_EQ_FREQ_5KHZ = 5000;
        public const double POE60_STD_EQ_FREQ_10KHZ = 10000;
        public const double POE60_STD_EQ_FREQ_20KHZ = 20000;

        /// <summary>
        /// Q值滑块的标准刻度
        /// </summary>
        public const double POE60_STD_EQ_Q_0FPOINT1 = 0.1;
        /// <summary>
        /// The Q ticks step by a factor of five, then two: 0.1, 0.5, 1, 5, 10.
        /// </summary>
        public const double POE60_STD_EQ_Q_0FPOINT5 = 0.5;
        public const double POE60_STD_EQ_Q_1F = 1;
        public const double POE60_STD_EQ_Q_5F = 5;
        public const double POE60_STD_EQ_Q_10F = 10;
    }
}
