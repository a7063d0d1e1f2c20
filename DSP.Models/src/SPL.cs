/*
 * Models the SPL block as NotifyValue fields that mirror tag_spl one to one. FillParams reads a
 * struct into the fields and FillAudioStruct builds a new struct from them. Gain, threshold and
 * ratio are stored in hundredths, and the double properties convert them. Bypass is the inverse of
 * N_Bypass, and the struct's bypass field is nonzero exactly when N_Bypass is true. The
 * detection-channel flags in EnDynamic are converted to and from the struct's mask by Ducker.
 */
using static DSP.Protocol.DataStructs;

namespace DSP.Models
{
    /// <summary>
    /// 环境噪声补偿（SPL），对应设备结构体 tag_spl；EnDynamic 为检测通道，对应 mask 的各位
    /// </summary>
    [RelaType(typeof(tag_spl))]
    public class SPL : BaseParam
    {
        [Compile(StructFieldIndex = 1, ObjectFileName_En = "Active", ObjectFileName = "开关", ObjectFileName_Tw = "開關")]
        public NotifyValue<bool> N_Bypass = new NotifyValue<bool>();
        [Compile(StructFieldIndex = 2, ObjectFileName_En = "Max Gain", ObjectFileName = "最大增益", ObjectFileName_Tw = "最大增益", DisplayDecimalOffset = 100)]
        public NotifyValue<short> N_MaxGain = new NotifyValue<short>(0, 0);
        [Compile(StructFieldIndex = 3, ObjectFileName_En = "Min Gain", ObjectFileName = "最小增益", ObjectFileName_Tw = "最小增益", DisplayDecimalOffset = 100)]
        public NotifyValue<short> N_MinGain = new NotifyValue<short>(0, 0);
        [Compile(StructFieldIndex = 4, ObjectFileName_En = "Sense Ratio", ObjectFileName = "灵敏度比率", ObjectFileName_Tw = "靈敏度比率", DisplayDecimalOffset = 100)]
        public NotifyValue<ushort> N_SenseRatio = new NotifyValue<ushort>(0, 0, 100);
        [Compile(StructFieldIndex = 5, ObjectFileName_En = "Speed", ObjectFileName = "跟随速度", ObjectFileName_Tw = "跟隨速度")]
        public NotifyValue<ushort> N_Speed = new NotifyValue<ushort>(0, 0);
        [Compile(StructFieldIndex = 6, ObjectFileName_En = "Trim", ObjectFileName = "补偿范围", ObjectFileName_Tw = "補償範圍", DisplayDecimalOffset = 100)]
        public NotifyValue<short> N_Trim = new NotifyValue<short>(0, 0);
        [Compile(StructFieldIndex = 7, ObjectFileName_En = "Noise Threshold", ObjectFileName = "噪声门限", ObjectFileName_Tw = "噪音門限", DisplayDecimalOffset = 100)]
        public NotifyValue<short> N_NoiseThr = new NotifyValue<short>(0, 0);
        [Compile(StructFieldIndex = 8, ObjectFileName_En = "Distance", ObjectFileName = "调整距离", ObjectFileName_Tw = "調整距離")]
        public NotifyValue<short> N_Distance = new NotifyValue<short>(0, 0);
        [Compile(StructFieldIndex = 9, ObjectFileName_En = "Sense Channel", ObjectFileName = "检测通道", ObjectFileName_Tw = "檢測通道")]
        public NotifyValue<bool>[] EnDynamic = Ducker.NewMatrix();

        /// <summary>
        /// Returns the same array instance as EnDynamic, so writes through MixMatrix change
        /// EnDynamic.
        /// </summary>
        public NotifyValue<bool>[] MixMatrix
        {
            get { return EnDynamic; }
        }

        /// <summary>
        /// 所在输入通道
        /// </summary>
        public int ChanIndex { get; set; }

        public bool Bypass
        {
            get { return !N_Bypass.Value; }
            // Setting Bypass true stores false in N_Bypass. FillAudioStruct then writes bypass =
            // 0.
            set { N_Bypass.Value = !value; }
        }

        /// <summary>
        /// 增益、门限与比率在设备中以百分之一为单位
        /// </summary>
        public double MaxGain
        {
            get { return N_MaxGain.Value / 100.0; }
            // The cast truncates toward zero. Example: 3.456 becomes 345, so reading it back gives
            // 3.45; -2.5 becomes -250.
            set { N_MaxGain.Value = (short)(value * 100); }
        }

        public double MinGain
        {
            get { return N_MinGain.Value / 100.0; }
            set { N_MinGain.Value = (short)(value * 100); }
        }

        public double NoiseThr
        {
            get { return N_NoiseThr.Value / 100.0; }
            set { N_NoiseThr.Value = (short)(value * 100); }
        }

        public double SenseRatio
        {
            get { return N_SenseRatio.Value / 100.0; }
            // Stored unsigned. Example: a ratio of 1.0 is 100, the value ResetParam uses.
            set { N_SenseRatio.Value = (ushort)(value * 100); }
        }

        private double cLevel;
        /// <summary>
        /// 电平表：检测电平与补偿后电平（dB），不在结构体中
        /// </summary>
        public double CLevel
        {
            get { return cLevel; }
            // Raises the notification on every set, even when the value is unchanged.
            set { cLevel = value; NotifyPropertyChanged("CLevel"); }
        }

        private double cLevel2;
        public double CLevel2
        {
            get { return cLevel2; }
            set { cLevel2 = value; NotifyPropertyChanged("CLevel2"); }
        }

        /// <summary>
        /// Only the five fields that have a scaled or inverted property are paired with that
        /// property's name. N_Speed, N_Trim, N_Distance and EnDynamic are not paired.
        /// </summary>
        public SPL()
        {
            RelayNotify(N_Bypass, "Bypass");
            RelayNotify(N_MaxGain, "MaxGain");
            RelayNotify(N_MinGain, "MinGain");
            RelayNotify(N_NoiseThr, "NoiseThr");
            RelayNotify(N_SenseRatio, "SenseRatio");
        }

        public override void ResetParam()
        {
            // Starts from tag_spl(0) with bypass 1 and sense_ratio 100. Through FillParams this
            // gives N_Bypass true, Bypass false and SenseRatio 1.0.
            FillParams(new tag_spl(0) { bypass = 1, sense_ratio = 100 });
        }

        public override object FillAudioStruct()
        {
            // Values are written in the struct's raw units. Any nonzero bypass read earlier comes
            // back as 1.
            return new tag_spl
            {
                bypass = (ushort)(Bypass ? 0 : 1),
                maggain = N_MaxGain.Value,
                mingain = N_MinGain.Value,
                sense_ratio = N_SenseRatio.Value,
                speed = N_Speed.Value,
                trim = N_Trim.Value,
                noise_thr = N_NoiseThr.Value,
                distance = N_Distance.Value,
                mask = Ducker.WriteMask(EnDynamic)
            };
        }

        public override void FillParams(object Aud_struct)
        {
            tag_spl spl = (tag_spl)Aud_struct;
            // Goes through the Bypass setter, so N_Bypass ends up equal to spl.bypass != 0.
            Bypass = spl.bypass == 0;
            N_MaxGain.Value = spl.maggain;
            N_MinGain.Value = spl.mingain;
            N_SenseRatio.Value = spl.sense_ratio;
            N_Speed.Value = spl.speed;
            N_Trim.Value = spl.trim;
            N_NoiseThr.Value = spl.noise_thr;
            N_Distance.Value = spl.distance;
            // Updates the existing EnDynamic flags in place from the mask bits.
            Ducker.ReadMask(EnDynamic, spl.mask);
        }

        /// <summary>
        /// 按输入通道读取
        /// </summary>
        public override void FillParams(object Aud_struct, int chanIndex)
        {
            // ChanIndex is set before the fill, so it is already current when the fields change.
            ChanIndex = chanIndex;
            FillParams(Aud_struct);
        }
    }
}
