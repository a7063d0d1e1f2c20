/*
 * Designs second-order RBJ cookbook filters and evaluates their magnitude in dB. Design maps a
 * type, centre frequency, gain in dB, Q and sample rate to coefficients normalized by a0.
 * GetFrequencyResponse then evaluates that transfer function at e^{jw} for a single frequency.
 */
using System;

namespace DSP.Common
{
    /// <summary>
    /// 2阶IIR滤波器系数（已按a0归一化）
    /// </summary>
    public class BiQuad
    {
        /// <summary>
        /// a0 is not stored because Design divides every coefficient by it, which leaves an implied
        /// 1.
        /// </summary>
        public double b0, b1, b2, a1, a2;
    }

    /// <summary>
    /// 2阶IIR（RBJ Audio EQ Cookbook）滤波器设计与频率响应
    /// </summary>
    public class IIRHelper
    {
        /// <summary>
        /// 峰值均衡滤波器
        /// </summary>
        public static BiQuad CallPeakingEq2(double freq, double gain, double q, double fs)
        {
            return Design(Filters2.FilterType.eq_peaking, freq, gain, q, fs);
        }

        /// <summary>
        /// 滤波器在频率f处的幅度响应（dB）
        /// </summary>
        public static double GetFrequencyResponse(BiQuad bq, double f, double fs)
        {
            // This is the normalized angular frequency in radians per sample; f equal to fs/2
            // gives π.
            double w = 2 * Math.PI * f / fs;
            double nr = bq.b0 + bq.b1 * Math.Cos(w) + bq.b2 * Math.Cos(2 * w);
            double ni = -(bq.b1 * Math.Sin(w) + bq.b2 * Math.Sin(2 * w));
            double dr = 1 + bq.a1 * Math.Cos(w) + bq.a2 * Math.Cos(2 * w);
            double di = -(bq.a1 * Math.Sin(w) + bq.a2 * Math.Sin(2 * w));
            // Taking 10·log10 of the ratio of squared magnitudes equals 20·log10 of the magnitude.
            return 10 * Math.Log10((nr * nr + ni * ni) / (dr * dr + di * di));
        }

        /// <summary>
        /// 按类型计算系数：低/高搁架、低/高通，其余为峰值
        /// </summary>
        internal static BiQuad Design(Filters2.FilterType type, double freq, double gain, double q, double fs)
        {
            // A is the square root of the linear gain, so 6 dB gives about 1.41.
            double A = Math.Pow(10, gain / 40);
            double w0 = 2 * Math.PI * freq / fs;
            double cs = Math.Cos(w0);
            // A larger Q gives a smaller alpha and therefore a narrower band.
            double alpha = Math.Sin(w0) / (2 * q);
            // Only the shelving cases use this term.
            double sa = 2 * Math.Sqrt(A) * alpha;
            double b0, b1, b2, a0, a1, a2;
            switch (type)
            {
                case Filters2.FilterType.eq_lowshelf:
                    b0 = A * ((A + 1) - (A - 1) * cs + sa);
                    b1 = 2 * A * ((A - 1) - (A + 1) * cs);
                    b2 = A * ((A + 1) - (A - 1) * cs - sa);
                    a0 = (A + 1) + (A - 1) * cs + sa;
                    a1 = -2 * ((A - 1) + (A + 1) * cs);
                    a2 = (A + 1) + (A - 1) * cs - sa;
                    break;
                case Filters2.FilterType.eq_highshelf:
                    b0 = A * ((A + 1) + (A - 1) * cs + sa);
                    b1 = -2 * A * ((A - 1) + (A + 1) * cs);
                    b2 = A * ((A + 1) + (A - 1) * cs - sa);
                    a0 = (A + 1) - (A - 1) * cs + sa;
                    a1 = 2 * ((A - 1) - (A + 1) * cs);
                    a2 = (A + 1) - (A - 1) * cs - sa;
                    break;
                case Filters2.FilterType.eq_lpf:
                    // Low-pass and high-pass ignore gain. At the cutoff their magnitude equals Q,
                    // so Q 0.7071 gives -3 dB.
                    b0 = b2 = (1 - cs) / 2;
                    b1 = 1 - cs;
                    a0 = 1 + alpha;
                    a1 = -2 * cs;
                    a2 = 1 - alpha;
                    break;
                case Filters2.FilterType.eq_hpf:
                    b0 = b2 = (1 + cs) / 2;
                    b1 = -(1 + cs);
                    a0 = 1 + alpha;
                    a1 = -2 * cs;
                    a2 = 1 - alpha;
                    break;
                // eq_peaking and any other type land here. At the centre frequency the magnitude
                // reaches A² linear, which is the requested dB value.
                default:
                    b0 = 1 + alpha * A;
                    b1 = -2 * cs;
                    b2 = 1 - alpha * A;
                    a0 = 1 + alpha / A;
                    a1 = -2 * cs;
                    a2 = 1 - alpha / A;
                    break;
            }
            // Normalizing by a0 lets GetFrequencyResponse use 1 as the leading denominator term.
            return new BiQuad { b0 = b0 / a0, b1 = b1 / a0, b2 = b2 / a0, a1 = a1 / a0, a2 = a2 / a0 };
        }
    }
}
