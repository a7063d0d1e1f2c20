namespace DSP.Theme.Controls
{
    /// <summary>
    /// 曲线图上的一段滤波器（点）。rectPoint 是点的命中框，qParam 是它左右两个 Q 值拖动柄。
    /// </summary>
    public class BiquadParam
    {
        public double gain;
        public double q = 2;
        public double freq = 20;
        public int index;
        public bool bypass;
        public bool canChangeGain = true;
        public EQType eqType = EQType.eq_peaking_eq;
        public System.Windows.Rect rectPoint;
        public QParam[] qParam = { new QParam { isLeft = true }, new QParam() };
    }
}
