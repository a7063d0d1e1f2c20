/*
 * Shared base for the dynamics processors. It keeps the active flag and the threshold as compiled
 * fields 1 and 2, and exposes them as an inverted Bypass and a Threshold in dB. CLevel is a meter
 * value outside the struct that only raises its own change notice.
 */
namespace DSP.Models
{
    /// <summary>
    /// 动态处理器（压缩、AGC、噪声门、闪避）共有的开关与门限；编绎序号 1 为开关，2 为门限
    /// </summary>
    public abstract class DynamicsParam : BaseParam
    {
        /// <summary>
        /// 开关：true 为工作，Bypass 为其反值
        /// </summary>
        [Compile(StructFieldIndex = 1, ObjectFileName_En = "Active", ObjectFileName = "开关", ObjectFileName_Tw = "開關")]
        public NotifyValue<bool> N_Bypass = new NotifyValue<bool>();
        [Compile(StructFieldIndex = 2, ObjectFileName_En = "Threshold", ObjectFileName = "阈值", ObjectFileName_Tw = "閾值", DisplayDecimalOffset = 100)]
        public NotifyValue<short> N_Threshold = new NotifyValue<short>(0, 0);

        public bool Bypass
        {
            get { return !N_Bypass.Value; }
            // Writing Bypass true stores false in N_Bypass, so the stored flag always means
            // active.
            set { N_Bypass.Value = !value; }
        }

        /// <summary>
        /// 门限在设备中以百分之一dB为单位
        /// </summary>
        public double Threshold
        {
            get { return N_Threshold.Value / 100.0; }
            // The cast truncates toward zero, so 12.345 dB is stored as 1234, not 1235.
            set { N_Threshold.Value = (short)(value * 100); }
        }

        private float cLevel;
        /// <summary>
        /// 电平表：当前电平（dB），不在结构体中
        /// </summary>
        public float CLevel
        {
            get { return cLevel; }
            set { cLevel = value; NotifyPropertyChanged("CLevel"); }
        }

        protected DynamicsParam()
        {
            // Each stored field is linked to the name of its wrapper property so that bindings on
            // Bypass and Threshold refresh.
            RelayNotify(N_Bypass, "Bypass");
            RelayNotify(N_Threshold, "Threshold");
        }
    }
}
