/*
 * Holds the editable settings of one filter band: writes to gain and freq are clamped, while q,
 * bandwidth, the flags and rectPoint are plain fields. The constructor builds a peaking band at 20
 * with gain limits of -24 and 18.
 */
namespace DSP.Theme.Controls
{
    public class POE_BiquadParam
    {
        private double _gain;
        private double _freq = 20;
        public double gain
        {
            get { return _gain; }
            // Clamps against the limits held at write time; changing them later leaves a stored
            // gain alone, so gain 18 followed by maxGain 12 still reads 18.
            set {
                if (value > maxGain){
                    value = maxGain;
                }
                else if(value < minGain){
                    value = minGain;
                }
                _gain = value;
            }
        }
        public double maxGain;
        public double minGain;

        public double q;
        public double freq
        {
            get { return _freq; }
            set
            {
                // Out-of-range values are pulled in, not rejected: 5 becomes 20 and 25000 becomes
                // 20000.
                if (value < 20)
                {
                    value = 20;
                }
                else if (value > 20000)
                {
                    value = 20000;
                }
                _freq = value;
            }
        }
        public double bandwidth;

        public bool canChangeGain;
        public bool canChangeQ;
        public bool canChangeFreq;
        public bool bypass;
        public System.Windows.Rect rectPoint;
        public int index;
        public QParam[] qParam;
        public EQType eqType;
        public POE_BiquadParam()
        : base()
        {
            gain = 0;
            q = 2;
            freq = 20;
            // Copies q's value of 2 only here; later changes to q leave bandwidth unchanged.
            bandwidth = q;
            maxGain = 18;
            minGain = -24;
            eqType = EQType.eq_peaking_eq;
            canChangeGain = true;
            canChangeFreq = true;
            rectPoint = new System.Windows.Rect();
            qParam = new QParam[] { new QParam() { isLeft = true}, new QParam() };
        }
    }



}
