/*
 * Models a parametric EQ made of sections, each with a frequency, gain, Q, bypass flag and filter
 * type, plus a master enable and a reset flag. InitSections builds the sections with fixed
 * defaults and wires their value changes to FilterPropertyChanged, which keeps FilterStr as a text
 * summary of all sections. FillAudioStruct and FillParams convert to and from DataStructs.tag_eq
 * by position. Copy and Paste exchange section values with a PEQ.
 */
using DSP.Config;
using DSP.Models;
using DSP.Protocol;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace DSP.Models
{
    public class PoEEQ : BaseParam
    {
        /// <summary>
        /// Setting this rebuilds every section with defaults and discards the current values. It
        /// must not exceed 8, the length of the default frequency table in InitSections.
        /// </summary>
        public short Nsection
        {
            get => nsection; set
            {
                nsection = value;
                InitSections();
            }
        }
        [Compile]
        /// <summary>
        /// EQ所有段
        /// </summary>
        public ObservableCollection<EQSection> EQSections { get => eqSections; set => eqSections = value; }
        [Compile(StructFieldIndex = 1, ObjectFileName_En = "Active All", ObjectFileName = "总开关", ObjectFileName_Tw = "總開關")]
        public NotifyValue<Boolean> N_BypassAll = new NotifyValue<bool>();
        /// <summary>
        /// EQ允许
        /// </summary>
        public Boolean BypassAll { get => !N_BypassAll.Value; set { N_BypassAll.Value = !value; NotifyPropertyChanged("BypassAll"); } }

        [Compile(StructFieldIndex = 7, ObjectFileName_En = "Reset", ObjectFileName = "复位", ObjectFileName_Tw = "恢復出廠預設")]
        public NotifyValue<Boolean> N_Reset = new NotifyValue<bool>();
        public Boolean Reset
        {
            get
            {
                return N_Reset.Value;
            }
            set
            {
                N_Reset.Value = value;
                NotifyPropertyChanged("Reset");
            }
        }
        private string filterStr;

        public string FilterStr { get => filterStr; set { filterStr = value; NotifyPropertyChanged("FilterStr"); } }
        /// <summary>
        /// While this is true, section changes leave FilterStr unchanged.
        /// </summary>
        public bool NoNotify = false;

        /// <summary>
        /// Sections are joined by ';' and their fields by ','. The final ';' is removed, so two
        /// sections give "a;b", and no sections give an empty string. The bypass field is inverted:
        /// "1" marks an active section and "0" a bypassed one.
        /// </summary>
        private void FilterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!NoNotify)
            {
                StringBuilder tBuilder = new StringBuilder();
                foreach (var tEQSection in eqSections)
                {
                    tBuilder.Append(tEQSection.Freq.ToString());
                    tBuilder.Append(",");
                    tBuilder.Append(tEQSection.Gain.ToString());
                    tBuilder.Append(",");
                    tBuilder.Append(tEQSection.Q.ToString());
                    tBuilder.Append(",");
                    tBuilder.Append(tEQSection.Bypass ? "0" : "1");
                    tBuilder.Append(",");
                    tBuilder.Append(((short)tEQSection.EQType).ToString());
                    tBuilder.Append(",");
                    tBuilder.Append(tEQSection.CanChangeGain.ToString());
                    tBuilder.Append(";");
                }
                if (tBuilder.Length > 0)
                {
                    tBuilder.Remove(tBuilder.Length - 1, 1);
                }
                FilterStr = tBuilder.ToString();
            }
        }
        /// <summary>
        /// EQ段数
        /// </summary>
        private short nsection = 7;
        private ObservableCollection<EQSection> eqSections = new ObservableCollection<EQSection>();

        /// <summary>
        /// Passes the base class's current DeviceType and DevIP into InitParam, so the default
        /// sections exist as soon as the object is built.
        /// </summary>
        public PoEEQ() : base()
        {
            InitParam(DeviceType, DevIP);
            BypassAll = false;
        }

        public override void InitParam(object param, object devIp)
        {
            DeviceType = (EnumDeviceType)param;
            DevIP = (System.Net.IPAddress)devIp;
            InitSections();
            BypassAll = false;
        }

        private void InitSections()
        {
            EQSections.Clear();
            // Section i starts at tfreqs[i]. Only the first nsection entries are used, so with the
            // default of 7 the 16000 entry is never reached.
            double[] tfreqs = new double[] { 60, 125, 500, 1000,2000, 4000, 8000, 16000 };
            for (int i = 0; i < nsection; i++)
            {
                EQSection tSection = new EQSection();
                // CanChangeGain has no handler, so changing only that value does not refresh
                // FilterStr.
                tSection.N_Gain.PropertyChanged += FilterPropertyChanged;
                tSection.N_Freq.PropertyChanged += FilterPropertyChanged;
                tSection.N_Q.PropertyChanged += FilterPropertyChanged;
                tSection.N_Bypass.PropertyChanged += FilterPropertyChanged;
                tSection.N_EQType.PropertyChanged += FilterPropertyChanged;
                tSection.N_Gain.Max = 1200;
                tSection.N_Gain.Min = -2400;
                tSection.N_Freq.Min = 20;
                tSection.N_Freq.Max = 20000;
                tSection.Freq = tfreqs[i];
                tSection.N_Q.Min = 2;
                tSection.N_Q.Max = 5000;
                tSection.N_Q.Value = 71f;
                tSection.N_EQType.Value = (short)Enum_EQType.eq_peaking_eq;

                EQSections.Add(tSection);
            }
            // This direct call builds FilterStr for the new sections. The handler does not read
            // its sender or event arguments.
            FilterPropertyChanged(this, null);
            //****** 手动添加事件 ******//
            N_BypassAll.PropertyChanged += N_BypassAll_PropertyChanged;
            N_Reset.PropertyChanged += N_Reset_PropertyChanged;
        }

        private void N_Reset_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Reset");
        }

        private void N_BypassAll_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("BypassAll");
        }

        public override void ResetParam()
        {
            BypassAll = false;
            ResetSectionParam();
        }

        private void ResetSectionParam()
        {
            // Resets the first nsection sections, so the collection must hold at least that many.
            for (int i = 0; i < nsection; i++)
            {
                EQSections[i].ResetParam();
            }
        }
        public override object FillAudioStruct()
        {
            //****** 十进制组装成组 ******//
            DataStructs.tag_eq tAudStruct = new DataStructs.tag_eq(0);
            // bypassall is 0 when BypassAll is true and 1 otherwise. FillParams applies the
            // inverse mapping, so a round trip keeps the value.
            tAudStruct.bypassall = (short)(BypassAll ? 0 : 1);
            // The count comes from the live collection, not from the nsection field.
            tAudStruct.nsection = (short)EQSections.Count();
            for (int i = 0; i < EQSections.Count; i++)
            {
                tAudStruct.eqAttr[i] = (DataStructs.eq_attr)eqSections[i].FillAudioStruct();
            }
            return tAudStruct;
        }

        /// <summary>
        /// Sections are filled by position from eqAttr. The struct's nsection is not read, so the
        /// local section count decides how many entries are used.
        /// </summary>
        public override void FillParams(object Aud_struct)
        {
            DataStructs.tag_eq tAudStruct = (DataStructs.tag_eq)Aud_struct;
            int i = 0;
            foreach (EQSection tEQsection in eqSections)
            {
                tEQsection.FillParams(tAudStruct.eqAttr[i]);
                i++;
            }
            BypassAll = (tAudStruct.bypassall == 0 ? true : false);
        }

        /// <summary>
        /// Returns a new PEQ carrying each section's Freq, Gain, Q and Bypass plus BypassAll;
        /// filter type and reset are not copied. The new PEQ must have at least as many sections as
        /// this object.
        /// </summary>
        public override BaseParam Copy()
        {
            PEQ tParam = new PEQ();
            int i = 0;
            foreach (var tEQSection in EQSections)
            {
                tParam.EQSections[i].Freq = tEQSection.Freq;
                tParam.EQSections[i].Gain = tEQSection.Gain;
                tParam.EQSections[i].Q = tEQSection.Q;
                tParam.EQSections[i].Bypass = tEQSection.Bypass;
                i++;
            }
            tParam.BypassAll = BypassAll;
            return tParam;
        }

        public override void Paste(BaseParam param)
        {
            // A parameter that is not a PEQ is ignored. Values are copied by index, so this object
            // needs at least as many sections as the source.
            PEQ tParam = param as PEQ;
            if (tParam != null)
            {
                int i = 0;
                foreach (var tEQSection in tParam.EQSections)
                {
                    EQSections[i].Freq = tEQSection.Freq;
                    EQSections[i].Gain = tEQSection.Gain;
                    EQSections[i].Q = tEQSection.Q;
                    EQSections[i].Bypass = tEQSection.Bypass;
                    i++;
                }
                BypassAll = tParam.BypassAll;
            }
        }
    }
}
