/*
 * Models an input equalizer as a list of bands that mirrors the tag_eq audio structure. Setting
 * Nsection rebuilds the bands with default frequencies, value ranges and change handlers. Any
 * later change to a band's gain, frequency, Q, bypass or type rebuilds FilterStr, a text summary
 * of all bands. BypassAll is kept inverted in N_BypassAll, the field marked for compilation.
 * FillAudioStruct and FillParams convert between this model and tag_eq, and Copy and Paste move
 * band values between instances, with Paste also taking AFC entries.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using DSP.Protocol;
using static DSP.Protocol.DataStructs;
using SimpleMvvmToolkit;
using DSP.Config;
using DSP.Common;

namespace DSP.Models
{
    [RelaType(typeof(tag_eq))]
    public class InEQ : BaseParam
    {
        #region Fields
        /// <summary>
        /// When true, FilterPropertyChanged does nothing, so FilterStr is not rebuilt and BypassAll
        /// is not forced on.
        /// </summary>
        public bool NoNotify = false;
        /// <summary>
        /// InitSections takes each band's start frequency from a 16-entry table, so this count must
        /// stay between 0 and 16.
        /// </summary>
        private short nsection = 5;
        private string filterStr;
        private ObservableCollection<EQSection> eqSections = new ObservableCollection<EQSection>();
        private EnumQType qType;
        public XOver XOverParam;
        /// <summary>
        /// Holds the inverse of BypassAll: BypassAll true is stored here as false.
        /// </summary>
        [Compile(StructFieldIndex = 1, ObjectFileName_En = "Active All", ObjectFileName = "总开关")]
        public NotifyValue<bool> N_BypassAll = new NotifyValue<bool>();
        #endregion
        #region Properties

        #region Properties Short
        /// <summary>
        /// The setter rebuilds every band even when the value is unchanged, so all current band
        /// values are lost.
        /// </summary>
        public Int16 Nsection
        {
            get { return nsection; }
            set 
            { 
                nsection = value;
                InitSections();
            }
        }
        #endregion

        #region Properties Lists

        [Compile]
        public ObservableCollection<EQSection> EQSections
        {
            get { return eqSections; }
            // Bands assigned here are not wired to FilterPropertyChanged; only InitSections
            // attaches that handler.
            set { eqSections = value; }
        }
        #endregion

        #region Properties bool
        public bool BypassAll
        {
            get { return !N_BypassAll.Value; }
            set
            {
                N_BypassAll.Value = !value;
                NotifyPropertyChanged("BypassAll");
            }
        }
        #endregion
        public string FilterStr
        {
            get { return filterStr; }
            set
            {
                filterStr = value;
                this.NotifyPropertyChanged("FilterStr");
            }
        }
        public EnumQType QType
        {
            get { return qType; }
            set
            {
                // Only bands already in EQSections are updated; bands built later by InitSections
                // are not touched by this setter.
                if (qType != value)
                {
                    qType = value;
                    switch (value)
                    {
                        case EnumQType.OCT:
                            foreach (var section in EQSections)
                            {
                                section.QVisible = System.Windows.Visibility.Hidden;
                                section.OCTVisible = System.Windows.Visibility.Visible;
                            }
                            break;
                        case EnumQType.Q:
                            foreach (var section in EQSections)
                            {
                                section.QVisible = System.Windows.Visibility.Visible;
                                section.OCTVisible = System.Windows.Visibility.Hidden;
                            }
                            break;
                    }
                }
            }
        }

        #endregion
        #region Methods
        /// <summary>
        /// BypassAll = true stores false in N_BypassAll, so after this call FillAudioStruct writes
        /// bypassall as 0.
        /// </summary>
        public override void InitParam()
        {
            InitSections();
            XOverParam = new XOver();
            BypassAll = true;
        }
        /// <summary>
        /// Writes each band as Freq&amp;Gain&amp;Q&amp;active&amp;type and joins bands with ";".
        /// For example, two default bands give
        /// "50&amp;0&amp;2&amp;1&amp;t;62.953&amp;0&amp;2&amp;1&amp;t", where t is the numeric EQ
        /// type and active is 1 when the band is not bypassed.
        /// </summary>
        void FilterPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (!NoNotify)
            {
                StringBuilder filterStrBuilder = new StringBuilder();
                foreach (var esq in eqSections)
                {
                    filterStrBuilder.Append(esq.Freq);
                    filterStrBuilder.Append("&");
                    filterStrBuilder.Append(esq.Gain);
                    filterStrBuilder.Append("&");
                    filterStrBuilder.Append(esq.Q);
                    filterStrBuilder.Append("&");
                    filterStrBuilder.Append(!esq.Bypass ? 1 : 0);
                    filterStrBuilder.Append("&");
                    filterStrBuilder.Append(((Int16)esq.EQType).ToString());
                    filterStrBuilder.Append(";");
                }

                // Drops the trailing ";" so that no separator follows the last band; with no bands
                // the string stays empty.
                if (filterStrBuilder.Length > 0)
                {
                    filterStrBuilder.Remove(filterStrBuilder.Length - 1, 1);
                }
                FilterStr = filterStrBuilder.ToString();
                // BypassAll is left unchanged only when the sender is a bool value whose newValue
                // is true. Every other change, including all gain, frequency, Q and type changes,
                // sets it to true.
                NotifyValue<bool> actionStatus = sender as NotifyValue<bool>;
                if (actionStatus != null && !actionStatus.newValue)
                    BypassAll = true;
                else if (actionStatus == null) BypassAll = true;
            }
        }
        #region 初始化EQSections
        void InitSections()
        {
            // Old bands are dropped but keep their handlers; only the new bands feed FilterStr.
            EQSections.Clear();
            double[] freqs = new double[] { 50, 62.953, 79.261, 99.794, 125.65, 158.2, 199.18, 250.77, 315.74, 397.53, 500.52, 630.18, 793.43, 998.97, 1257.8, 1583.6 };
            for (int i = 0; i < Nsection; i++)
            {
                EQSection eq = new EQSection();
                eq.N_Gain.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(FilterPropertyChanged);
                eq.N_Freq.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(FilterPropertyChanged);
                eq.N_Q.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(FilterPropertyChanged);
                eq.N_Bypass.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(FilterPropertyChanged);
                eq.N_EQType.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(FilterPropertyChanged);
                eq.N_Gain.Max = 1500;
                eq.N_Gain.Min = -1500;
                eq.N_Freq.Min = 20;
                eq.N_Freq.Max = 20000;
                eq.Dir = 1;
                eq.Band = i;
                // ChnnIndex is copied when the band is built, so it must be set before Nsection
                // for the bands to carry it.
                eq.ChnnIndex = ChnnIndex;
                // The table steps by about a third of an octave from 50 Hz: 50 × 1.259 ≈ 62.95,
                // 62.95 × 1.259 ≈ 79.26.
                eq.Freq = freqs[i];
                eq.N_Q.Min = 2;
                eq.N_Q.Max = 5000;
                eq.N_Q.Value = 2;
                eq.N_EQType.Value = (Int32)Enum_EQType.eq_peaking_eq;
                EQSections.Add(eq);
            }
            // A new subscription is added on each rebuild, so after n rebuilds one change of
            // N_BypassAll raises the BypassAll notification n times.
            N_BypassAll.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_BypassAll_PropertyChanged);
        }

        void N_BypassAll_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.NotifyPropertyChanged("BypassAll");
        }
        #endregion

        public override void ResetParam()
        {
            BypassAll = true;
            ResetSectionParam();
        }
        void ResetSectionParam()
        {
            // This indexes up to Nsection, so it relies on EQSections still holding exactly that
            // many bands.
            for (int i = 0; i < Nsection; i++)
            {
                EQSections[i].ResetParam();
            }
        }
        #region 初始化音频结构体
        public override object FillAudioStruct()
        {
            tag_eq Aud_struct = new tag_eq(0);
            // This inverts BypassAll: true is sent as 0 and false as 1. FillParams applies the
            // reverse mapping.
            Aud_struct.bypassall = (Int16)(BypassAll ? 0 : 1);
            // The count comes from the live list, not from Nsection.
            Aud_struct.nsection = (Int16)EQSections.Count(); ;
            for (int i = 0; i < EQSections.Count; i++)
            {
                Aud_struct.eqAttr[i] = (eq_attr)eqSections[i].FillAudioStruct();
            }
            return Aud_struct;
        }
        /// <summary>
        /// Walks this model's own bands, so eq.eqAttr must hold at least that many entries. The
        /// struct's nsection value is not read.
        /// </summary>
        public override void FillParams(object Aud_struct)
        {
            tag_eq eq = (tag_eq)Aud_struct;
            int i = 0;
            foreach (var eqSection in eqSections)
            {
                eqSection.FillParams(eq.eqAttr[i]);
                i++;
            }
            // The mapping is the reverse of FillAudioStruct: 0 gives true, and any other value
            // gives false.
            BypassAll = (eq.bypassall == 0) ? true : false;
        }
        public void XOverFillParams(object Aud_struct)
        {
        }
        public override BaseParam Copy()
        {
            // Writes by index into the new instance's bands, so the new instance is first given
            // this one's section count.
            InEQ tmp = new InEQ();
            tmp.Nsection = this.Nsection;
            int i = 0;
            foreach (var s in EQSections)
            {
                tmp.EQSections[i].Freq = s.Freq;
                tmp.EQSections[i].Gain = s.Gain;
                tmp.EQSections[i].Q = s.Q;
                tmp.EQSections[i].EQType = s.EQType;
                tmp.EQSections[i].Bypass = s.Bypass;
                i++;
            }
            // Assigned after the bands because each band setter can fire FilterPropertyChanged and
            // force BypassAll to true. Setting it last keeps the source's value.
            tmp.BypassAll = this.BypassAll;
            return tmp;
        }
        /// <summary>
        /// Band values are copied by position, so this instance needs at least as many bands as the
        /// source.
        /// </summary>
        public override void Paste(BaseParam param)
        {
            if (param is InEQ)
            {
                InEQ pInEQ = param as InEQ;
                if (pInEQ != null)
                {
                    int i = 0;
                    foreach (var s in pInEQ.EQSections)
                    {
                        this.EQSections[i].Freq = s.Freq;
                        this.EQSections[i].Gain = s.Gain;
                        this.EQSections[i].Q = s.Q;
                        this.eqSections[i].EQType = s.EQType;
                        this.EQSections[i].Bypass = s.Bypass;
                        i++;
                    }
                    // Set last for the same reason as in Copy: the band assignments above may have
                    // forced BypassAll to true.
                    this.BypassAll = pInEQ.BypassAll;
                }
            }
            else if (param is AFC)
            {
                AFC pAFC = param as AFC;
                if (pAFC != null)
                {
                    Int32 index = 0;
                    foreach (var s in pAFC.ChanAFCList)
                    {
                        // Entries with zero gain are skipped but still advance index, so AFC entry
                        // k always maps to band k. For example, Bw 50 gives OCT 0.5.
                        if (s.Gain != 0)
                        {
                            EQSections[index].EQType = Enum_EQType.eq_peaking_eq;
                            EQSections[index].Freq = s.FC;
                            EQSections[index].Gain = s.Gain;
                            EQSections[index].OCT = pAFC.Bw / 100.0f;
                        }
                        index++;
                    }
                }
            }
        } 
        #endregion
        #endregion
    }
}
