/*
 * Computes the magnitude response of one filter at a set of frequencies, for drawing curves. EQ
 * types go through a biquad designed by IIRHelper and evaluated on the unit circle. The three
 * crossover types use closed-form analog responses after prewarping, with q read as the order.
 */
using System;
using System.Numerics;

namespace DSP.Common
{
    /// <summary>
    /// 滤波器频率响应（EQ、分频曲线绘制用）
    /// </summary>
    public static class Filters2
    {
        /// <summary>
        /// 0~2为分频器类型（与XOver的HighFilterType/LowFilterType取值相同），其余为EQ类型
        /// </summary>
        public enum FilterType
        {
            bessel = 0,
            butterworth = 1,
            linkwitz_riley = 2,
            eq_peaking,
            eq_lowshelf,
            eq_highshelf,
            eq_lpf,
            eq_hpf,
        }

        /// <summary>
        /// 分频器通带类型
        /// </summary>
        public enum TBQType
        {
            bqLowPass,
            bqHighPass,
        }

        public struct filter_t
        {
            /// <summary>
            /// EQ类型为Q值；分频器类型为阶数（斜率/6）
            /// </summary>
            public double q;
            public double freq;
            public double fs;
            public double gain;
            public FilterType filter_type;
            public TBQType bandType;
            /// <summary>
            /// 大于0时由filters_freqz生成smpl个频点（0 ~ fs/2）
            /// </summary>
            public int smpl;
        }

        /// <summary>
        /// 计算频率响应：freqs为频点（Hz），resp得到对应的幅度（isDb为true时为dB）
        /// </summary>
        public static void filters_freqz(ref filter_t filter, double[] freqs, double[] resp, bool isDb)
        {
            // Types after linkwitz_riley are the EQ kinds; a null biquad here selects the
            // crossover path below.
            BiQuad bq = filter.filter_type > FilterType.linkwitz_riley
                ? IIRHelper.Design(filter.filter_type, filter.freq, filter.gain, filter.q, filter.fs) : null;
            for (int i = 0; i < resp.Length; i++)
            {
                if (filter.smpl > 0)
                {
                    // When smpl is set, the frequencies are overwritten in even steps from 0
                    // upward. With fs 48000 and smpl 4, four points give 0, 6000, 12000 and 18000.
                    freqs[i] = filter.fs / 2 * i / filter.smpl;
                }
                double db = bq != null ? IIRHelper.GetFrequencyResponse(bq, freqs[i], filter.fs)
                    : XOverResponse(filter, freqs[i]) + filter.gain;
                // Converts to linear magnitude: 20 dB gives 10, and -6 dB gives about 0.5.
                resp[i] = isDb ? db : Math.Pow(10, db / 20);
            }
        }

        /// <summary>
        /// 分频器（n阶）幅度响应dB，双线性变换预畸变后按模拟原型计算
        /// </summary>
        private static double XOverResponse(filter_t filter, double f)
        {
            int n = (int)filter.q;
            // This is the ratio of prewarped frequencies, so x is 1 at the cutoff. There the
            // Butterworth curve is -3 dB and Linkwitz-Riley is -6 dB.
            double x = Math.Tan(Math.PI * f / filter.fs) / Math.Tan(Math.PI * filter.freq / filter.fs);
            if (filter.bandType == TBQType.bqHighPass)
            {
                // Inverting x mirrors the low-pass shape into a high-pass one.
                x = 1 / x;
            }
            switch (filter.filter_type)
            {
                case FilterType.butterworth:
                    return -10 * Math.Log10(1 + Math.Pow(x, 2 * n));
                case FilterType.linkwitz_riley:
                    return -20 * Math.Log10(1 + Math.Pow(x, n));
                default:
                    // 贝塞尔多项式 θn(s) = Σ ak·s^k，ak = (2n-k)! / (2^(n-k)·k!·(n-k)!)，从an=1往下推
                    Complex s = new Complex(0, x), sum = Complex.Zero;
                    double a = 1;
                    for (int k = n; k > 0; k--)
                    {
                        sum += a * Complex.Pow(s, k);
                        a = a * (2 * n - k + 1) * k / (2.0 * (n - k + 1));
                    }
                    // After the loop, a holds a0, so dividing a0 by |θn| gives 0 dB at DC. For n =
                    // 2 the loop builds s²+3s+3.
                    return 20 * Math.Log10(a / (sum + a).Magnitude);
            }
        }
    }
}
