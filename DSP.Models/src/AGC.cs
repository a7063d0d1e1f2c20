/*
 * Holds automatic gain control settings on top of those inherited from DynamicsParam, and converts
 * them to and from the tag_agc device struct. FillAudioStruct and FillParams map the same six
 * fields in both directions, so a field added to one mapping and not the other is lost on a round
 * trip. ResetParam reuses FillParams with a default struct.
 */
using static DSP.Protocol.DataStructs;

namespace DSP.Models
{
    /// <summary>
    /// 自动增益控制，对应设备结构体 tag_agc
    /// </summary>
    [RelaType(typeof(tag_agc))]
    public class AGC : DynamicsParam
    {
        [Compile(StructFieldIndex = 3, ObjectFileName_En = "Target Threshold", ObjectFileName = "目标阈值", ObjectFileName_Tw = "目標閾值", DisplayDecimalOffset = 100)]
        public NotifyValue<short> N_TarThreshold = new NotifyValue<short>(0, 0);
        [Compile(StructFieldIndex = 4, ObjectFileName_En = "Ratio", ObjectFileName = "比率", ObjectFileName_Tw = "比率", DisplayDecimalOffset = 100)]
        public NotifyValue<ushort> N_Ratio = new NotifyValue<ushort>(0, 0, 100);
        [Compile(StructFieldIndex = 5, ObjectFileName_En = "Attack", ObjectFileName = "启动时间", ObjectFileName_Tw = "啟動時間")]
        public NotifyValue<ushort> N_AttackTime = new NotifyValue<ushort>(0, 0);
        [Compile(StructFieldIndex = 6, ObjectFileName_En = "Release", ObjectFileName = "释放时间", ObjectFileName_Tw = "釋放時間")]
        public NotifyValue<ushort> N_ReleaseTime = new NotifyValue<ushort>(0, 0);

        /// <summary>
        /// 目标门限与比率在设备中以百分之一为单位
        /// </summary>
        public double TarThreshold
        {
            get { return N_TarThreshold.Value / 100.0; }
            // Stored in hundredths with truncation toward zero, so -12.5 becomes -1250.
            set { N_TarThreshold.Value = (short)(value * 100); }
        }

        public double Ratio
        {
            get { return N_Ratio.Value / 100.0; }
            // Uses the same hundredths scaling as TarThreshold, so a ratio of 2.0 is stored as
            // 200.
            set { N_Ratio.Value = (ushort)(value * 100); }
        }

        /// <summary>
        /// Starts at -72. Neither FillAudioStruct nor FillParams reads or writes it.
        /// </summary>
        private float outLevel = -72;
        /// <summary>
        /// 电平表：输出电平（dB），不在结构体中
        /// </summary>
        public float OutLevel
        {
            get { return outLevel; }
            set { outLevel = value; NotifyPropertyChanged("OutLevel"); }
        }

        public AGC()
        {
            RelayNotify(N_TarThreshold, "TarThreshold");
            RelayNotify(N_Ratio, "Ratio");
        }

        public override void ResetParam()
        {
            // A bypass of 1 makes Bypass false, which means active, and a ratio of 100 gives Ratio
            // 1.0. Fields not named keep the struct's default values.
            FillParams(new tag_agc { bypass = 1, ratio = 100 });
        }

        public override object FillAudioStruct()
        {
            // The bypass field is written as 0 when bypassed and 1 when active, matching the check
            // in FillParams.
            return new tag_agc
            {
                bypass = (ushort)(Bypass ? 0 : 1),
                threshold = N_Threshold.Value,
                tar_threshold = N_TarThreshold.Value,
                ratio = N_Ratio.Value,
                attacktime = N_AttackTime.Value,
                releasetime = N_ReleaseTime.Value
            };
        }

        public override void FillParams(object Aud_struct)
        {
            tag_agc agc = (tag_agc)Aud_struct;
            // A struct bypass of 0 means bypassed, the reverse sense of the device field that
            // FillAudioStruct writes.
            Bypass = agc.bypass == 0;
            N_Threshold.Value = agc.threshold;
            N_TarThreshold.Value = agc.tar_threshold;
            N_Ratio.Value = agc.ratio;
            N_AttackTime.Value = agc.attacktime;
            N_ReleaseTime.Value = agc.releasetime;
        }
    }
}
