/*
 * Models a multi-band parametric equalizer as an ordered collection of EQSection objects, plus a
 * shared bypass-all flag and a reset trigger. InitParam sets the device type and address, and then
 * InitSections builds Nsection bands with default frequencies and value limits. Each band's stored
 * values are subscribed to FilterPropertyChanged, which rebuilds the FilterStr summary.
 * FillAudioStruct and FillParams map the whole bank to and from the device-specific tag_eq struct,
 * delegating each band to EQSection. Copy, Paste and ResetParam rewrite band values through the
 * EQSection facade properties; ResetParam also toggles IsSendToDevice on this device's
 * DicParamManager entry.
 */
using DSP.Protocol;
using SimpleMvvmToolkit;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace DSP.Models
{
    /// <summary>
    /// 多段EQ的数据处理模型
    /// </summary>
    [RelaType(typeof(DSP.Protocol.DataStructs.tag_eq))]
    public class PEQ : BaseParam
    {
        /// <summary>
        /// Defaults to 8 bands; only counts of 5, 8 and 12 have default frequency tables.
        /// </summary>
        int nsection = 8;
        /// <summary>
        /// EQ段数
        /// </summary>
        public int Nsection
        {
            get { return nsection; }
            set
            {
                // A changed count rebuilds all sections from defaults, so existing band settings
                // are lost; assigning the same count does nothing.
                if (nsection != value)
                {
                    nsection = value;
                    InitSections();
                }
            }
        }

        /// <summary>
        /// 滤波器组所有节的集合
        /// </summary>
        [Compile()]
        public ObservableCollection<EQSection> EQSections
        {
            // Replacing the collection neither attaches FilterPropertyChanged nor sets value
            // limits; InitSections does both, but only for the sections it creates.
            get { return eqSections; }
            set
            {
                eqSections = value;
            }
        }
        /// <summary>
        /// While true, FilterPropertyChanged neither rebuilds FilterStr nor touches BypassAll.
        /// </summary>
        public bool NoNotify = false;
        /// <summary>
        /// Inverted like EQSection.Bypass: N_BypassAll.Value true means BypassAll false.
        /// </summary>
        [Compile(StructFieldIndex = 1, ObjectFileName_En = "Active All", ObjectFileName = "总开关", ObjectFileName_Tw = "總開關")]
        public NotifyValue<bool> N_BypassAll = new NotifyValue<bool>();
        public bool BypassAll
        {
            get
            {
                return !N_BypassAll.Value;
            }
            set
            {
                this.N_BypassAll.Value = !value;
                this.NotifyPropertyChanged("BypassAll");
            }
        }

        /// <summary>
        /// Semicolon-separated summary of every band, rebuilt by FilterPropertyChanged.
        /// </summary>
        string filterStr;
        public string FilterStr
        {
            get { return filterStr; }
            set
            {
                filterStr = value;
                NotifyPropertyChanged("FilterStr");
            }
        }

        EnumQType qType;
        public EnumQType QType
        {
            get { return qType; }
            set
            {
                // Visibility is updated only when the mode changes. Q shows the Q editor and hides
                // OCT on every current section, OCT does the reverse, and other modes change
                // nothing.
                if (qType != value)
                {
                    qType = value;
                    switch (value)
                    {
                        case EnumQType.Q:
                            foreach (var item in this.EQSections)
                            {
                                item.QVisible = System.Windows.Visibility.Visible;
                                item.OCTVisible = System.Windows.Visibility.Hidden;
                            }
                            break;
                        case EnumQType.OCT:
                            foreach (var item in this.EQSections)
                            {
                                item.QVisible = System.Windows.Visibility.Hidden;
                                item.OCTVisible = System.Windows.Visibility.Visible;
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Toggled by ResetCmd; a notification from this value runs ResetParam through
        /// N_Reset_PropertyChanged.
        /// </summary>
        [Compile(StructFieldIndex = 7, ObjectFileName_En = "Reset", ObjectFileName = "复位", ObjectFileName_Tw = "恢復出廠預設")]
        public NotifyValue<bool> N_Reset = new NotifyValue<bool>();
        public bool Reset
        {
            get { return N_Reset.Value; }
            set
            {
                N_Reset.Value = value;
                NotifyPropertyChanged("Reset");
            }
        }

        DelegateCommand resetCmd;
        public DelegateCommand ResetCmd
        {
            get
            {
                // Created on first access and reused afterwards.
                return resetCmd ?? (resetCmd = new SimpleMvvmToolkit.DelegateCommand(resetParam));
            }
            private set
            {
                resetCmd = value;
            }
        }

        private void resetParam()
        {
            // Flips the flag rather than setting it, so every invocation changes N_Reset
            // regardless of its current value.
            Reset = !Reset;
        }

        /// <summary>
        /// 设置模型的参数
        /// </summary>
        /// <param name="param"></param>
        public override void InitParam(object param, object devIp)
        {
            // param must be an EnumDeviceType and devIp an IPAddress, or the casts throw.
            // DeviceType is set before InitSections because each new section copies it.
            DeviceType = (Config.EnumDeviceType)param;
            DevIP = (System.Net.IPAddress)devIp;
            InitSections();
        }

        /// <summary>
        /// Rebuilds FilterStr from every section as freq,gain,q,flag,type, with bands joined by
        /// ';'. The flag is "1" when Bypass is false. Two default 8-band sections give
        /// "60,0,0.71,1,T;125,0,0.71,1,T", where T is the peaking type's number.
        /// </summary>
        private void FilterPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (!NoNotify)
            {
                StringBuilder sb = new StringBuilder();
                foreach (var item in eqSections)
                {
                    sb.Append(item.Freq.ToString());
                    sb.Append(",");
                    sb.Append(item.Gain.ToString());
                    sb.Append(",");
                    sb.Append(item.Q.ToString());
                    sb.Append(",");
                    sb.Append(item.Bypass ? "0" : "1");
                    sb.Append(",");
                    sb.Append(((short)item.EQType).ToString());
                    sb.Append(";");
                }
                // Drops the trailing ';'; with no sections the string stays empty.
                if (sb.Length > 0)
                {
                    sb.Remove(sb.Length - 1, 1);
                }
                FilterStr = sb.ToString();
                // Only a band's N_Bypass is a bool among the subscribed values. When its new value
                // is true while BypassAll is true, BypassAll is reassigned, which rewrites
                // N_BypassAll and raises BypassAll again.
                if (sender is NotifyValue<bool> notify)
                {
                    if (notify.newValue && BypassAll)
                    {
                        BypassAll = true;
                    }
                }
            }
        }

        private void InitSections()
        {
            // Clears the collection and creates Nsection fresh sections, so DeviceType must
            // already be set when this runs.
            this.EQSections.Clear();
            // Counts other than 5, 8 or 12 keep this all-zero array, so each band is given
            // frequency 0.
            double[] freqs = new double[Nsection];
            switch (Nsection)
            {
                case 5:
                    freqs = new double[] { 20, 100, 500, 2000, 20000 };
                    break;
                case 8:
                    freqs = new double[] { 60, 125, 500, 1000, 2000, 4000, 8000, 16000 };
                    break;
                case 12:
                    freqs = new double[] { 20, 31, 63, 128, 200, 400, 800, 1600, 2500, 5000, 10000, 20000 };
                    break;

            }

            for (int i = 0; i < this.Nsection; i++)
            {
                EQSection eq = new EQSection() { };
                // Every stored value feeds FilterPropertyChanged, so any band edit refreshes
                // FilterStr.
                eq.N_Gain.PropertyChanged += FilterPropertyChanged;
                eq.N_Freq.PropertyChanged += FilterPropertyChanged;
                eq.N_Q.PropertyChanged += FilterPropertyChanged;
                eq.N_Bypass.PropertyChanged += FilterPropertyChanged;
                eq.N_EQType.PropertyChanged += FilterPropertyChanged;
                // Limits are in stored units: gain −2400..1800 is −24..18 in Gain, and Q 2..5000
                // is 0.02..50, matching the Q setter's clamp. They are set before the default
                // values are assigned.
                eq.N_Gain.Max = 1800;
                eq.N_Gain.Min = -2400;
                eq.N_Freq.Min = 20;
                eq.N_Freq.Max = 20000;
                eq.Freq = freqs[i];
                eq.N_Q.Min = 2;
                eq.N_Q.Max = 5000;
                // Also sets OCT as a side effect, to about 1.89 octaves for 0.71.
                eq.Q = 0.71f;
                // Writes N_EQType directly, skipping the EQType setter's equality check.
                eq.N_EQType.Value = (short)Enum_EQType.eq_peaking_eq;
                eq.DeviceType = DeviceType;
                // Bypass comes last because EQSection's Gain, Freq and Q handlers set it to true.
                eq.Bypass = false;
                EQSections.Add(eq);
            }
            // Removing each handler before adding it keeps a single subscription when InitSections
            // runs again after a count change.
            N_BypassAll.PropertyChanged -= N_BypassAll_PropertyChanged;
            N_BypassAll.PropertyChanged += N_BypassAll_PropertyChanged;
            N_Reset.PropertyChanged -= N_Reset_PropertyChanged;
            N_Reset.PropertyChanged += N_Reset_PropertyChanged;
            // Each rebuild leaves BypassAll false, which means N_BypassAll.Value is true.
            BypassAll = false;
        }

        private void N_Reset_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Runs on any reset-flag notification, whichever way the flag flipped.
            this.NotifyPropertyChanged("N_Reset");
            ResetParam();
        }

        private ObservableCollection<EQSection> eqSections = new ObservableCollection<EQSection>();

        private void N_BypassAll_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("BypassAll");
        }
        /// <summary>
        /// 复位参数
        /// </summary>
        public override void ResetParam()
        {
            // IsSendToDevice on this device's DevIP entry is held false while the bands are
            // rewritten, and it is set back to true only after BypassAll.
            ParamManagerCollection.DicParamManager[DevIP].IsSendToDevice = false;
            // Uses the same default table as InitSections; other counts reset every frequency to
            // 0.
            double[] freqs = new double[Nsection];
            switch (Nsection)
            {
                case 5:
                    freqs = new double[] { 20, 100, 500, 2000, 20000 };
                    break;
                case 8:
                    freqs = new double[] { 60, 125, 500, 1000, 2000, 4000, 8000, 16000 };
                    break;
                case 12:
                    freqs = new double[] { 20, 31, 63, 128, 200, 400, 800, 1600, 2500, 5000, 10000, 20000 };
                    break;

            }
            // Relies on EQSections holding Nsection items, as InitSections ensures. Bypass is set
            // last so the value handlers do not leave it true.
            for (int i = 0; i < this.Nsection; i++)
            {
                var eq = EQSections[i];

                eq.Freq = freqs[i];
                eq.Gain = 0;
                eq.Q = 0.71f;
                eq.N_EQType.Value = (short)Enum_EQType.eq_peaking_eq;
                eq.DeviceType = DeviceType;
                eq.Bypass = false;
            }
            BypassAll = false;
            ParamManagerCollection.DicParamManager[DevIP].IsSendToDevice = true;
        }

        /// <summary>
        /// 填充EQ数据对象结构体
        /// </summary>
        /// <returns></returns>
        public override object FillAudioStruct()
        {
            // bypassall is 0 when BypassAll is true, and nsection is the live section count. Each
            // band's struct comes from EQSection.FillAudioStruct, whose layout matches because
            // InitSections gave every section this DeviceType.
            switch (DeviceType)
            {
                case Config.EnumDeviceType.COUGAR:
                case Config.EnumDeviceType.JAGUAR:
                case Config.EnumDeviceType.SMART:
                    Protocol.DataStructs.tag_eq tag_eq = new Protocol.DataStructs.tag_eq(0);
                    tag_eq.bypassall = (short)(BypassAll ? 0 : 1);
                    tag_eq.nsection = (short)EQSections.Count();
                    for (int i = 0; i < EQSections.Count; i++)
                    {
                        tag_eq.eqAttr[i] = (Protocol.DataStructs.eq_attr)eqSections[i].FillAudioStruct();
                    }
                    return tag_eq;
                case Config.EnumDeviceType.HDPRO:
                    Protocol.DataStructs_4aec.tag_eq tag_eq4aec = new Protocol.DataStructs_4aec.tag_eq(0);
                    tag_eq4aec.bypassall = (short)(BypassAll ? 0 : 1);
                    tag_eq4aec.nsection = (short)EQSections.Count();
                    for (int i = 0; i < EQSections.Count; i++)
                    {
                        tag_eq4aec.eqAttr[i] = (Protocol.DataStructs_4aec.eq_attr)eqSections[i].FillAudioStruct();
                    }
                    return tag_eq4aec;
                case Config.EnumDeviceType.ESSENTIAL:
                    Protocol.DataStructs_44DA.tag_eq tag_eq44da = new Protocol.DataStructs_44DA.tag_eq(0);
                    tag_eq44da.bypassall = (short)(BypassAll ? 0 : 1);
                    tag_eq44da.nsection = (short)EQSections.Count();
                    for (int i = 0; i < EQSections.Count; i++)
                    {
                        tag_eq44da.eqAttr[i] = (Protocol.DataStructs_44DA.eq_attr)eqSections[i].FillAudioStruct();
                    }
                    return tag_eq44da;
                case Config.EnumDeviceType.NEXUS:
                    Protocol.DataStructs_64D.tag_eq tag_eq64d = new Protocol.DataStructs_64D.tag_eq(0);
                    tag_eq64d.bypassall = (short)(BypassAll ? 0 : 1);
                    tag_eq64d.nsection = (short)EQSections.Count();
                    for (int i = 0; i < EQSections.Count; i++)
                    {
                        tag_eq64d.eqAttr[i] = (Protocol.DataStructs_64D.eq_attr)eqSections[i].FillAudioStruct();
                    }
                    return tag_eq64d;
            }
            // Unlisted device types yield null.
            return null;

        }

        /// <summary>
        /// 从协议结构体解析参数到现场
        /// </summary>
        /// <param name="Aud_struct"></param>
        public override void FillParams(object Aud_struct)
        {
            switch (DeviceType)
            {
                case Config.EnumDeviceType.COUGAR:
                case Config.EnumDeviceType.JAGUAR:
                case Config.EnumDeviceType.SMART:
                    Protocol.DataStructs.tag_eq tag_eq = (Protocol.DataStructs.tag_eq)Aud_struct;

                    // The incoming nsection is overwritten with Nsection rather than read, so this
                    // method never changes the band count. Sections are filled in collection order
                    // from eqAttr[0] upward.
                    tag_eq.nsection = (short)this.Nsection;
                    //参数初始化
                    int index = 0;
                    foreach (var item in eqSections)
                    {
                        item.FillParams(tag_eq.eqAttr[index]);
                        index++;
                    }
                    // A bypassall of 0 gives BypassAll true; any other value gives false.
                    BypassAll = tag_eq.bypassall == 0 ? true : false;
                    break;
                case Config.EnumDeviceType.HDPRO:
                    Protocol.DataStructs_4aec.tag_eq tag_eq4aec = (Protocol.DataStructs_4aec.tag_eq)Aud_struct;

                    tag_eq4aec.nsection = (short)this.Nsection;
                    //参数初始化
                    index = 0;
                    foreach (var item in eqSections)
                    {
                        item.FillParams(tag_eq4aec.eqAttr[index]);
                        index++;
                    }
                    BypassAll = tag_eq4aec.bypassall == 0 ? true : false;
                    break;
                case Config.EnumDeviceType.ESSENTIAL:
                    Protocol.DataStructs_44DA.tag_eq tag_eq44da = (Protocol.DataStructs_44DA.tag_eq)Aud_struct;

                    tag_eq44da.nsection = (short)this.Nsection;
                    //参数初始化
                    index = 0;
                    foreach (var item in eqSections)
                    {
                        item.FillParams(tag_eq44da.eqAttr[index]);
                        index++;
                    }
                    BypassAll = tag_eq44da.bypassall == 0 ? true : false;
                    break;
                case Config.EnumDeviceType.NEXUS:
                    Protocol.DataStructs_64D.tag_eq tag_eq64d = (Protocol.DataStructs_64D.tag_eq)Aud_struct;

                    tag_eq64d.nsection = (short)this.Nsection;
                    //参数初始化
                    index = 0;
                    foreach (var item in eqSections)
                    {
                        item.FillParams(tag_eq64d.eqAttr[index]);
                        index++;
                    }
                    BypassAll = tag_eq64d.bypassall == 0 ? true : false;
                    break;
            }
        }

        /// <summary>
        /// 复制参数
        /// </summary>
        /// <returns></returns>
        public override BaseParam Copy()
        {
            PEQ p = new PEQ();
            // Writes the field rather than Nsection, so no sections are built before InitParam
            // supplies DeviceType; InitParam then builds them once.
            p.nsection = Nsection;
            p.InitParam(DeviceType, DevIP);
            int i = 0;
            foreach (var item in EQSections)
            {
                // Values go through the facades with Bypass last, because the Freq, Gain and Q
                // handlers set it to true.
                p.EQSections[i].Freq = item.Freq;
                p.EQSections[i].Gain = item.Gain;
                p.EQSections[i].Q = item.Q;
                p.EQSections[i].EQType = item.EQType;
                p.EQSections[i].Bypass = item.Bypass;
                i++;
            }
            p.BypassAll = this.BypassAll;
            return p;
        }

        public override void Paste(BaseParam param)
        {

            if (param is PEQ)
            {
                var eq = param as PEQ;
                if (eq != null)
                {
                    // The source's band count is adopted first, which rebuilds the sections when
                    // it differs, so the index loop below stays in range.
                    Nsection = eq.Nsection;
                    int i = 0;
                    foreach (var item in eq.EQSections)
                    {
                        EQSections[i].Freq = item.Freq;
                        EQSections[i].Gain = item.Gain;
                        EQSections[i].Q = item.Q;
                        eqSections[i].EQType = item.EQType;
                        EQSections[i].Bypass = item.Bypass;
                        i++;
                    }
                    BypassAll = eq.BypassAll;
                }
            }
            else if (param is AFC)
            {
                // Each channel with a non-zero Gain becomes a peaking band at the same index, so
                // zero-gain channels leave their band as it was. Channels beyond the section count
                // are ignored, and Bypass is not touched.
                var eq = param as AFC;
                if (eq != null)
                {
                    int index = 0;
                    foreach (var item in eq.ChanAFCList)
                    {
                        if (item.Gain != 0)
                        {
                            if (index < EQSections.Count)
                            {
                                EQSections[index].EQType = Enum_EQType.eq_peaking_eq;
                                EQSections[index].Freq = item.FC;
                                EQSections[index].Gain = item.Gain;
                                // Bw is divided by 100: Bw 100 gives OCT 1, which the OCT setter
                                // turns into Q ≈ 1.41. If OCT already equals that value, Q is not
                                // recomputed.
                                EQSections[index].OCT = eq.Bw / 100f;
                            }
                        }
                        index++;
                    }
                }
            }
        }
    }
}
