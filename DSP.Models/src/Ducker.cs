/*
 * Ducker model mapped to tag_ducker. Threshold and Bypass come from DynamicsParam, and the other
 * NotifyValue fields are copied one to one. The exceptions are Depth, shown in dB over stored
 * hundredths, and the 48 trigger flags in MixMatrix, packed into three 16-bit mask words.
 * NewMatrix, ReadMask and WriteMask are internal static helpers, so other code in the assembly can
 * reuse the same flag layout.
 */
using DSP.Common;
using static DSP.Protocol.DataStructs;

namespace DSP.Models
{
    /// <summary>
    /// 闪避器，对应设备结构体 tag_ducker；MixMatrix 为触发通道，对应 mask 的各位
    /// </summary>
    [RelaType(typeof(tag_ducker))]
    public class Ducker : DynamicsParam
    {
        [Compile(StructFieldIndex = 3, ObjectFileName_En = "Depth", ObjectFileName = "深度", ObjectFileName_Tw = "深度", DisplayDecimalOffset = 100)]
        public NotifyValue<short> N_Depth = new NotifyValue<short>(0, 0);
        [Compile(StructFieldIndex = 4, ObjectFileName_En = "Attack", ObjectFileName = "启动时间", ObjectFileName_Tw = "啟動時間")]
        public NotifyValue<ushort> N_AttackTime = new NotifyValue<ushort>(0, 0);
        [Compile(StructFieldIndex = 5, ObjectFileName_En = "Hold", ObjectFileName = "保持时间", ObjectFileName_Tw = "保持時間")]
        public NotifyValue<ushort> N_HoldTime = new NotifyValue<ushort>(0, 0);
        [Compile(StructFieldIndex = 6, ObjectFileName_En = "Release", ObjectFileName = "释放时间", ObjectFileName_Tw = "釋放時間")]
        public NotifyValue<ushort> N_ReleaseTime = new NotifyValue<ushort>(0, 0);
        [Compile(StructFieldIndex = 7, ObjectFileName_En = "Side Gain", ObjectFileName = "侧链增益", ObjectFileName_Tw = "側鏈增益", DisplayDecimalOffset = 100)]
        public NotifyValue<short> N_SideGain = new NotifyValue<short>(0, 0);
        [Compile(StructFieldIndex = 8, ObjectFileName_En = "Mute", ObjectFileName = "静音", ObjectFileName_Tw = "靜音")]
        public NotifyValue<bool> N_Mute = new NotifyValue<bool>();
        [Compile(StructFieldIndex = 9, ObjectFileName_En = "Trigger", ObjectFileName = "触发通道", ObjectFileName_Tw = "觸發通道")]
        public NotifyValue<bool>[] MixMatrix = NewMatrix();

        /// <summary>
        /// 深度在设备中以百分之一dB为单位
        /// </summary>
        public double Depth
        {
            get { return N_Depth.Value / 100.0; }
            // The cast truncates, so -20.5 dB is stored as -2050.
            set { N_Depth.Value = (short)(value * 100); }
        }

        public Ducker()
        {
            RelayNotify(N_Depth, "Depth");
        }

        /// <summary>
        /// 每个通道一位，共 3 × 16 位
        /// </summary>
        internal static NotifyValue<bool>[] NewMatrix()
        {
            // 48 flags fill exactly three 16-bit words.
            NotifyValue<bool>[] matrix = new NotifyValue<bool>[48];
            for (int i = 0; i < matrix.Length; i++)
            {
                matrix[i] = new NotifyValue<bool>();
            }
            return matrix;
        }

        internal static void ReadMask(NotifyValue<bool>[] matrix, ushort[] mask)
        {
            for (int i = 0; i < matrix.Length; i++)
            {
                // Flag i reads word i / 16 at bit i % 16, so flag 20 is bit 4 of mask[1]. The mask
                // needs at least three words or the indexing throws. Only the existing flag
                // objects receive new values, so bindings to them stay valid.
                matrix[i].Value = MyConvert.UintGetBitValue(mask[i / 16], i % 16);
            }
        }

        internal static ushort[] WriteMask(NotifyValue<bool>[] matrix)
        {
            // Starts from zero, so cleared flags leave their bits at 0. For example, flags 0 and
            // 17 set give {0x0001, 0x0002, 0x0000}.
            ushort[] mask = new ushort[3];
            for (int i = 0; i < matrix.Length; i++)
            {
                if (matrix[i].Value)
                {
                    mask[i / 16] |= (ushort)(1 << (i % 16));
                }
            }
            return mask;
        }

        public override void ResetParam()
        {
            // Struct bypass 1 maps to Bypass false; every other value comes from what
            // tag_ducker(0) sets.
            FillParams(new tag_ducker(0) { bypass = 1 });
        }

        public override object FillAudioStruct()
        {
            return new tag_ducker
            {
                bypass = (ushort)(Bypass ? 0 : 1),
                threshold = N_Threshold.Value,
                depth = N_Depth.Value,
                attacktime = N_AttackTime.Value,
                holdtime = N_HoldTime.Value,
                releasetime = N_ReleaseTime.Value,
                side_gain = N_SideGain.Value,
                mute = (ushort)(N_Mute.Value ? 1 : 0),
                mask = WriteMask(MixMatrix)
            };
        }

        public override void FillParams(object Aud_struct)
        {
            tag_ducker ducker = (tag_ducker)Aud_struct;
            // As in Compress, struct bypass 0 means Bypass true.
            Bypass = ducker.bypass == 0;
            N_Threshold.Value = ducker.threshold;
            N_Depth.Value = ducker.depth;
            N_AttackTime.Value = ducker.attacktime;
            N_HoldTime.Value = ducker.holdtime;
            N_ReleaseTime.Value = ducker.releasetime;
            N_SideGain.Value = ducker.side_gain;
            // Only the value 1 counts as muted.
            N_Mute.Value = ducker.mute == 1;
            ReadMask(MixMatrix, ducker.mask);
        }
    }
}
