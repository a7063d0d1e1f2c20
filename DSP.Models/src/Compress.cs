/*
 * Single-band compressor model. Threshold and Bypass come from DynamicsParam, with the threshold
 * range narrowed here. FillAudioStruct and FillParams copy the seven values to and from
 * tag_compress, and the Ratio property shows the stored hundredths as a plain number.
 */
using static DSP.Protocol.DataStructs;

namespace DSP.Models
{
    /// <summary>
    /// 压缩器（单频段），对应设备结构体 tag_compress 的前七项；编绎序号与 Limiter 相同（1 开关、2 门限、3 比率、4 启动、5 释放）
    /// </summary>
    [RelaType(typeof(tag_compress))]
    public class Compress : DynamicsParam
    {
        [Compile(StructFieldIndex = 3, ObjectFileName_En = "Ratio", ObjectFileName = "比率", ObjectFileName_Tw = "比率", DisplayDecimalOffset = 100)]
        public NotifyValue<short> N_Ratio = new NotifyValue<short>(100, 2000, 100);
        [Compile(StructFieldIndex = 4, ObjectFileName_En = "Attack", ObjectFileName = "启动时间", ObjectFileName_Tw = "啟動時間")]
        public NotifyValue<short> N_Attack = new NotifyValue<short>(1, 500, 1);
        [Compile(StructFieldIndex = 5, ObjectFileName_En = "Release", ObjectFileName = "释放时间", ObjectFileName_Tw = "釋放時間")]
        public NotifyValue<short> N_Release = new NotifyValue<short>(1, 10000, 500);
        [Compile(StructFieldIndex = 6, ObjectFileName_En = "Gain", ObjectFileName = "增益", ObjectFileName_Tw = "增益", DisplayDecimalOffset = 100)]
        public NotifyValue<short> N_Gain = new NotifyValue<short>(-7200, 600);
        [Compile(StructFieldIndex = 7, ObjectFileName_En = "Knee", ObjectFileName = "拐点", ObjectFileName_Tw = "拐點")]
        public NotifyValue<short> N_Soft = new NotifyValue<short>(0, 2);

        /// <summary>
        /// 比率在设备中以百分之一为单位，例如比率 4 存为 400
        /// </summary>
        public double Ratio
        {
            get { return N_Ratio.Value / 100.0; }
            // The cast truncates toward zero, so 4.567 is stored as 456 and reads back as 4.56.
            set { N_Ratio.Value = (short)(value * 100); }
        }

        /// <summary>
        /// Not part of tag_compress, so the struct round trip in Copy and Paste does not carry it,
        /// and ResetParam leaves it as it is.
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

        public Compress()
        {
            N_Threshold.Min = -4800;
            N_Threshold.Max = 0;
            // A view bound to Ratio updates whenever N_Ratio changes, including values set by
            // FillParams.
            RelayNotify(N_Ratio, "Ratio");
        }

        public override void ResetParam()
        {
            // Struct bypass 1 maps to Bypass false. Gain is not set, so it resets to 0, and ratio
            // 100 reads as 1.0.
            FillParams(new tag_compress { bypass = 1, threshold = 0, ratio = 100, attack = 1, release = 500, soft = 2 });
        }

        public override object FillAudioStruct()
        {
            return new tag_compress
            {
                bypass = (short)(Bypass ? 0 : 1),
                soft = N_Soft.Value,
                gain = N_Gain.Value,
                threshold = N_Threshold.Value,
                ratio = N_Ratio.Value,
                attack = N_Attack.Value,
                release = N_Release.Value
            };
        }

        public override void FillParams(object Aud_struct)
        {
            tag_compress compress = (tag_compress)Aud_struct;
            // The device flag is inverted: struct bypass 0 means Bypass true, and any other value
            // means false.
            Bypass = compress.bypass == 0;
            N_Soft.Value = compress.soft;
            N_Gain.Value = compress.gain;
            N_Threshold.Value = compress.threshold;
            N_Ratio.Value = compress.ratio;
            N_Attack.Value = compress.attack;
            N_Release.Value = compress.release;
        }
    }
}
