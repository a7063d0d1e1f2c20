/*
 * Noise gate built on the shared switch and threshold. It adds depth in hundredths of a dB plus
 * hold, attack and release times. FillAudioStruct and FillParams map each field one to one onto
 * tag_gate, with the active flag inverted into the struct's bypass field. ResetParam reuses
 * FillParams, so a reset follows the same path as loading from the device.
 */
using static DSP.Protocol.DataStructs;

namespace DSP.Models
{
    /// <summary>
    /// 噪声门，对应设备结构体 tag_gate
    /// </summary>
    [RelaType(typeof(tag_gate))]
    public class Gate : DynamicsParam
    {
        [Compile(StructFieldIndex = 3, ObjectFileName_En = "Depth", ObjectFileName = "深度", ObjectFileName_Tw = "深度", DisplayDecimalOffset = 100)]
        public NotifyValue<short> N_Depth = new NotifyValue<short>(0, 0);
        [Compile(StructFieldIndex = 4, ObjectFileName_En = "Hold", ObjectFileName = "保持时间", ObjectFileName_Tw = "保持時間")]
        public NotifyValue<ushort> N_HoldTime = new NotifyValue<ushort>(0, 0);
        [Compile(StructFieldIndex = 5, ObjectFileName_En = "Attack", ObjectFileName = "启动时间", ObjectFileName_Tw = "啟動時間")]
        public NotifyValue<ushort> N_AttackTime = new NotifyValue<ushort>(0, 0);
        [Compile(StructFieldIndex = 6, ObjectFileName_En = "Release", ObjectFileName = "释放时间", ObjectFileName_Tw = "釋放時間")]
        public NotifyValue<ushort> N_ReleaseTime = new NotifyValue<ushort>(0, 0);

        /// <summary>
        /// 深度在设备中以百分之一dB为单位
        /// </summary>
        public double Depth
        {
            get { return N_Depth.Value / 100.0; }
            // The cast truncates toward zero, so a depth of −40.127 dB is stored as −4012.
            set { N_Depth.Value = (short)(value * 100); }
        }

        public Gate()
        {
            // Linking N_Depth to the name Depth makes bindings on Depth refresh when the stored
            // field changes.
            RelayNotify(N_Depth, "Depth");
        }

        public override void ResetParam()
        {
            // bypass = 1 reads as active, so a reset gate is active with threshold, depth and all
            // times at 0.
            FillParams(new tag_gate { bypass = 1 });
        }

        public override object FillAudioStruct()
        {
            return new tag_gate
            {
                bypass = (ushort)(Bypass ? 0 : 1),
                threshold = N_Threshold.Value,
                depth = N_Depth.Value,
                holdtime = N_HoldTime.Value,
                attacktime = N_AttackTime.Value,
                releasetime = N_ReleaseTime.Value
            };
        }

        public override void FillParams(object Aud_struct)
        {
            tag_gate gate = (tag_gate)Aud_struct;
            // Only 0 reads as bypassed; any other value reads as active.
            Bypass = gate.bypass == 0;
            N_Threshold.Value = gate.threshold;
            N_Depth.Value = gate.depth;
            N_HoldTime.Value = gate.holdtime;
            N_AttackTime.Value = gate.attacktime;
            N_ReleaseTime.Value = gate.releasetime;
        }
    }
}
