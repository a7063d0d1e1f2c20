/*
 * Holds the feedback suppressor's global settings and its list of notch filter channels, and
 * converts them to and from the tag_feedback device struct. The constructor builds the channel
 * list through InitParam. FillAudioStruct packs the global values and each channel's flt_group in
 * list order, and FillParams unpacks a received struct the same way. Copy and Paste move the
 * global values and each shared channel's frequency, gain and type from one instance to another.
 */
using System.Collections.ObjectModel;
using static DSP.Protocol.DataStructs;

namespace DSP.Models
{
    /// <summary>
    /// 反馈抑制：总参数及各陷波滤波器（ChanAFC），对应设备结构体 tag_feedback。
    /// 编绎序号与 AFCPara 一致（FB_BYPASS=1 ... FB_THRS=11）
    /// </summary>
    [RelaType(typeof(tag_feedback))]
    public class AFC : BaseParam
    {
        /// <summary>
        /// 开关：true 为工作，Bypass 为其反值
        /// </summary>
        [Compile(StructFieldIndex = 1, ObjectFileName_En = "Active", ObjectFileName = "开关", ObjectFileName_Tw = "開關")]
        public NotifyValue<bool> N_Bypass = new NotifyValue<bool>();
        [Compile(StructFieldIndex = 4, ObjectFileName_En = "Bandwidth", ObjectFileName = "带宽", ObjectFileName_Tw = "帶寬")]
        public NotifyValue<short> N_Bw = new NotifyValue<short>(0, 0);
        [Compile(StructFieldIndex = 6, ObjectFileName_En = "Step", ObjectFileName = "步长", ObjectFileName_Tw = "步長", DisplayDecimalOffset = 100)]
        public NotifyValue<short> N_Step = new NotifyValue<short>(0, 0);
        [Compile(StructFieldIndex = 8, ObjectFileName_En = "Panic Threshold", ObjectFileName = "门限", ObjectFileName_Tw = "門限", DisplayDecimalOffset = 100)]
        public NotifyValue<short> N_PanicThreshold = new NotifyValue<short>(0, 0);
        [Compile(StructFieldIndex = 9, ObjectFileName_En = "Depth", ObjectFileName = "陷波深度", ObjectFileName_Tw = "陷波深度", DisplayDecimalOffset = 100)]
        public NotifyValue<short> N_FltDepth = new NotifyValue<short>(0, 0);
        [Compile(StructFieldIndex = 11, ObjectFileName_En = "Threshold", ObjectFileName = "等级变化门限", ObjectFileName_Tw = "等級變化門限", DisplayDecimalOffset = 100)]
        public NotifyValue<short> N_FbThreshold = new NotifyValue<short>(0, 0);

        [Compile]
        public ObservableCollection<ChanAFC> ChanAFCList = new ObservableCollection<ChanAFC>();

        /// <summary>
        /// 界面批量修改滤波器时置位
        /// </summary>
        public object NoNotify = false;

        /// <summary>
        /// Stays 8 until FillParams loads nsection from the device. It is sent as nsection but does
        /// not change how many channels ChanAFCList holds.
        /// </summary>
        private int filterNum = 8;
        /// <summary>
        /// 使用的滤波器数量（8、12、16）
        /// </summary>
        public int FilterNum
        {
            get { return filterNum; }
            set { filterNum = value; NotifyPropertyChanged("FilterNum"); }
        }

        public bool Bypass
        {
            get { return !N_Bypass.Value; }
            set { N_Bypass.Value = !value; NotifyPropertyChanged("Bypass"); }
        }

        public short Bw
        {
            get { return N_Bw.Value; }
            set { N_Bw.Value = value; NotifyPropertyChanged("Bw"); }
        }

        /// <summary>
        /// 以下各值在设备中以百分之一为单位
        /// </summary>
        public float Step
        {
            get { return N_Step.Value / 100f; }
            // The cast truncates toward zero, so 1.5 is stored as 150 and 0.157 as 15, not 16.
            set { N_Step.Value = (short)(value * 100); NotifyPropertyChanged("Step"); }
        }

        public float PanicThreshold
        {
            get { return N_PanicThreshold.Value / 100f; }
            set { N_PanicThreshold.Value = (short)(value * 100); NotifyPropertyChanged("PanicThreshold"); }
        }

        public float FltDepth
        {
            get { return N_FltDepth.Value / 100f; }
            set { N_FltDepth.Value = (short)(value * 100); NotifyPropertyChanged("FltDepth"); }
        }

        public float FbThreshold
        {
            get { return N_FbThreshold.Value / 100f; }
            set { N_FbThreshold.Value = (short)(value * 100); NotifyPropertyChanged("FbThreshold"); }
        }

        public AFC()
        {
            // The channels receive the DeviceType and DevIP this instance holds at the moment
            // InitParam runs.
            InitParam();
        }

        /// <summary>
        /// 建立全部陷波滤波器，设备类型与本模块相同
        /// </summary>
        public override void InitParam()
        {
            // Clearing first makes a repeated call rebuild the list instead of appending a second
            // set.
            ChanAFCList.Clear();
            for (int i = 0; i < FEEDBACK_FILTERS_NUM; i++)
            {
                ChanAFC chan = new ChanAFC { DeviceType = DeviceType, DevIP = DevIP, ChanName = (i + 1).ToString() };
                // 频率20Hz-20kHz，增益与PEQ的段相同（-24dB到+18dB），以便粘贴到PEQ
                chan.N_FC.Min = chan.N_FCSend.Min = 20;
                chan.N_FC.Max = chan.N_FCSend.Max = 20000;
                chan.N_Gain.Min = chan.N_GainSend.Min = -2400;
                chan.N_Gain.Max = chan.N_GainSend.Max = 1800;
                chan.ResetParam();
                ChanAFCList.Add(chan);
            }
        }

        /// <summary>
        /// 清除全部陷波滤波器
        /// </summary>
        public override void ResetParam()
        {
            foreach (ChanAFC chan in ChanAFCList)
            {
                chan.ResetParam();
            }
        }

        public override object FillAudioStruct()
        {
            tag_feedback feedback = new tag_feedback(0);
            // The device field is 1 when active and 0 when bypassed, the opposite of the Bypass
            // property. FillParams reads it back with the same mapping.
            feedback.bypass = (ushort)(Bypass ? 0 : 1);
            feedback.bw = N_Bw.Value;
            feedback.step = N_Step.Value;
            feedback.panic_threshold = N_PanicThreshold.Value;
            // A negative depth wraps in the unsigned cast, so -1 becomes 65535, and the short cast
            // in FillParams turns it back into -1.
            feedback.flt_depth = (ushort)N_FltDepth.Value;
            feedback.fb_threshold = N_FbThreshold.Value;
            feedback.nsection = (short)FilterNum;
            // The loop stops at the shorter of the two collections. Extra channels are not sent,
            // and extra struct slots keep the values that tag_feedback(0) gave them.
            for (int i = 0; i < ChanAFCList.Count && i < feedback.fltGroup.Length; i++)
            {
                // The cast throws InvalidCastException if a channel returns anything other than a
                // flt_group.
                feedback.fltGroup[i] = (flt_group)ChanAFCList[i].FillAudioStruct();
            }
            return feedback;
        }

        public override void FillParams(object Aud_struct)
        {
            // A struct of another type throws InvalidCastException here, before any field changes.
            tag_feedback feedback = (tag_feedback)Aud_struct;
            Bypass = feedback.bypass == 0;
            Bw = feedback.bw;
            // These four values are written through their NotifyValue fields rather than the float
            // setters, so the calls below raise the changes for the scaled properties.
            N_Step.Value = feedback.step;
            N_PanicThreshold.Value = feedback.panic_threshold;
            N_FltDepth.Value = (short)feedback.flt_depth;
            N_FbThreshold.Value = feedback.fb_threshold;
            NotifyPropertyChanged("Step");
            NotifyPropertyChanged("PanicThreshold");
            NotifyPropertyChanged("FltDepth");
            NotifyPropertyChanged("FbThreshold");
            FilterNum = feedback.nsection;
            for (int i = 0; i < ChanAFCList.Count && i < feedback.fltGroup.Length; i++)
            {
                ChanAFCList[i].FillParams(feedback.fltGroup[i]);
            }
        }

        public override BaseParam Copy()
        {
            // The constructor gives the copy a full channel list, which Paste then fills.
            // FilterNum, DeviceType and DevIP keep the new instance's values.
            AFC afc = new AFC();
            afc.Paste(this);
            return afc;
        }

        /// <summary>
        /// 复制总参数及各滤波器，滤波器数量不同时只复制共有的部分
        /// </summary>
        public override void Paste(BaseParam param)
        {
            AFC afc = param as AFC;
            // A null or non-AFC argument leaves this instance unchanged.
            if (afc != null)
            {
                Bypass = afc.Bypass;
                Bw = afc.Bw;
                N_Step.Value = afc.N_Step.Value;
                N_PanicThreshold.Value = afc.N_PanicThreshold.Value;
                N_FltDepth.Value = afc.N_FltDepth.Value;
                N_FbThreshold.Value = afc.N_FbThreshold.Value;
                for (int i = 0; i < ChanAFCList.Count && i < afc.ChanAFCList.Count; i++)
                {
                    // Each shared channel takes only FC, Gain and NType from the source.
                    ChanAFCList[i].FC = afc.ChanAFCList[i].FC;
                    ChanAFCList[i].Gain = afc.ChanAFCList[i].Gain;
                    ChanAFCList[i].NType = afc.ChanAFCList[i].NType;
                }
            }
        }
    }
}
