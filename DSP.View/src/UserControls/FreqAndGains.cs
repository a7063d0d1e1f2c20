/*
 * Carries two public double arrays, freqs and gains, without checking their lengths match.
 */
namespace DSP.View.UserControls
{
    public class FreqAndGains
    {
        public double[] freqs;
        public double[] gains;
    }
}
