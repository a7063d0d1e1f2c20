/*
 * Graphic equalizer with 31, 15 or 10 fixed-frequency bands, each adjusting only gain. Setting
 * Nsection, or constructing the object, rebuilds every band and computes its frequency from its
 * index. Each band's change is reported as an EQSections change on the owner. FillAudioStruct and
 * FillParams convert to and from tag_geq, and Copy and Paste round-trip through that struct.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using static DSP.Protocol.DataStructs;

namespace DSP.Models
{
    /// <summary>
    /// 图示均衡：10、15或31段固定频点，对应设备结构体 tag_geq
    /// </summary>
    [RelaType(typeof(tag_geq))]
    public class GEQ : BaseParam
    {
        [Compile(StructFieldIndex = 1, ObjectFileName_En = "Active All", ObjectFileName = "总开关", ObjectFileName_Tw = "總開關")]
        public NotifyValue<bool> N_BypassAll = new NotifyValue<bool>();
        [Compile(StructFieldIndex = 2, ObjectFileName_En = "Q", ObjectFileName = "Q值", ObjectFileName_Tw = "Q值")]
        public NotifyValue<short> N_Q = new NotifyValue<short>(0, 0, 20);
        [Compile]
        public ObservableCollection<GEQSection> EQSections = new ObservableCollection<GEQSection>();

        /// <summary>
        /// N_BypassAll 为开关，Bypass 为其反值
        /// </summary>
        public bool Bypass
        {
            get { return !N_BypassAll.Value; }
            set { N_BypassAll.Value = !value; NotifyPropertyChanged("Bypass"); }
        }

        private short nsection = 31;
        /// <summary>
        /// 段数，改变时按1/3倍频程重建各段
        /// </summary>
        public short Nsection
        {
            get { return nsection; }
            // Any assignment rebuilds the bands, even when the count is unchanged, so earlier band
            // gains are discarded.
            set { nsection = value; InitParam(); }
        }

        public GEQ()
        {
            InitParam();
        }

        /// <summary>
        /// 31段为1/3倍频程（20Hz-20kHz），15段取其2/3倍频程点（25Hz-16kHz），10段取倍频程点（31.5Hz-16kHz）
        /// </summary>
        public override void InitParam()
        {
            // 31 bands step one third-octave at a time and 15 bands step two. Any other count,
            // including 10, steps three.
            int step = nsection == 31 ? 1 : (nsection == 15 ? 2 : 3);
            EQSections.Clear();
            for (int i = 0; i < nsection; i++)
            {
                GEQSection section = new GEQSection();
                // The exponent puts index 17 of the 31-band set at 1000 Hz. With 31 bands, i=0
                // gives 1000·2^(−17/3) ≈ 19.7, which rounds to 20. With 15 bands, i=0 gives
                // 2^(−16/3)·1000 ≈ 24.8, which rounds to 25, and i=14 gives 16000. With 10 bands,
                // i=0 gives 31.25, which rounds to 31, and i=9 gives 16000.
                section.Freq = Math.Round(1000 * Math.Pow(2, (i * step + step - 1 - 17) / 3.0));
                // Subscribing here lets a gain change in any band notify bindings on EQSections.
                section.PropertyChanged += Section_PropertyChanged;
                EQSections.Add(section);
            }
            NotifyPropertyChanged("EQSections");
        }

        private void Section_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("EQSections");
        }

        public override void ResetParam()
        {
            Bypass = false;
            foreach (GEQSection section in EQSections)
            {
                section.ResetParam();
            }
        }

        public override object FillAudioStruct()
        {
            tag_geq geq = new tag_geq(0);
            // Active is written as 1 and bypassed as 0.
            geq.bypassall = (short)(Bypass ? 0 : 1);
            geq.q = N_Q.Value;
            geq.nsection = nsection;
            for (int i = 0; i < EQSections.Count; i++)
            {
                geq.eqAttr[i] = (geq_attr)EQSections[i].FillAudioStruct();
            }
            return geq;
        }

        public override void FillParams(object Aud_struct)
        {
            tag_geq geq = (tag_geq)Aud_struct;
            // Only 0 reads as bypassed; any other value reads as active.
            Bypass = geq.bypassall == 0;
            N_Q.Value = geq.q;
            // Only as many entries as there are current bands are read, and the struct's nsection
            // is ignored, so the band count stays as it is.
            for (int i = 0; i < EQSections.Count; i++)
            {
                EQSections[i].FillParams(geq.eqAttr[i]);
            }
        }

        public override BaseParam Copy()
        {
            // Nsection is set before Paste because Paste copies nothing when the band counts
            // differ.
            GEQ geq = new GEQ { Nsection = Nsection };
            geq.Paste(this);
            return geq;
        }

        /// <summary>
        /// 段数相同时才复制
        /// </summary>
        public override void Paste(BaseParam param)
        {
            GEQ geq = param as GEQ;
            if (geq != null && geq.Nsection == Nsection)
            {
                // Copying through the struct uses the same path as loading from the device.
                FillParams(geq.FillAudioStruct());
            }
        }
    }

    /// <summary>
    /// 图示均衡的一段：频点固定，只调增益
    /// </summary>
    [RelaType(typeof(geq_attr))]
    public class GEQSection : NotifyData, INotifyPropertyChanged
    {
        [Compile(StructFieldIndex = 3, ObjectFileName_En = "Gain", ObjectFileName = "增益", ObjectFileName_Tw = "增益", DisplayDecimalOffset = 100)]
        public NotifyValue<short> N_Gain = new NotifyValue<short>(-1500, 1500);

        private double freq;
        public double Freq
        {
            get { return freq; }
            set { freq = value; NotifyPropertyChanged("Freq"); }
        }

        /// <summary>
        /// 设备中以百分之一dB为单位
        /// </summary>
        public float Gain
        {
            get { return N_Gain.Value / 100f; }
            // Rounding comes before the cast, so −3.456 dB is stored as −346.
            set { N_Gain.Value = (short)Math.Round(value * 100); NotifyPropertyChanged("Gain"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public override void ResetParam()
        {
            Gain = 0;
        }

        public override object FillAudioStruct()
        {
            return new geq_attr { gain = N_Gain.Value };
        }

        public override void FillParams(object Aud_struct)
        {
            // Loading goes through the Gain setter, which divides by 100, rounds back, and raises
            // a Gain notice.
            Gain = ((geq_attr)Aud_struct).gain / 100f;
        }
    }
}
