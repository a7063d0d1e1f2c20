/*
 * Models a multi-band equalizer of POEEQSection bands (12 by default) with a global active flag
 * and a channel index shared by every band. It also offers a choice between Q and octave-width
 * controls. InitSections builds the bands with default frequencies, ranges and type, and wires
 * each band's raw values to FilterPropertyChanged, which rebuilds FilterStr as a five-field text
 * summary of all bands. FillAudioStruct and FillParams map bands by position to and from the
 * eqAttr array of a tag_poeeq; FillParams does this on the UI dispatcher. Paste accepts another
 * PoE60EQ or an AFC, whose non-zero-gain channels become peaking bands at the same positions.
 */
namespace DSP.Models
{
    using DSP.Protocol;
    using static DSP.Protocol.DataStructs;
    using SimpleMvvmToolkit;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Text;
    using System.Windows;

    [RelaType(typeof(tag_poeeq))]
    public class PoE60EQ : BaseParam
    {
        private int chnnIndex;
        private ObservableCollection<POEEQSection> eqSections = new ObservableCollection<POEEQSection>();

        private string filterStr;
        private bool isShowOCT = false;
        private bool isShowQ = true;
        /// <summary>
        /// Twelve bands by default, which is also the length of the frequency table in
        /// InitSections, so a larger count throws IndexOutOfRangeException there.
        /// </summary>
        private short nsection = 0x0c;
        private EnumQType qType;

        public XOver XOverParam;
        public bool NoNotify = false;

        [Compile(StructFieldIndex=1, ObjectFileName="总开关", ObjectFileName_En="Active All")]
        public NotifyValue<bool> N_BypassAll = new NotifyValue<bool>();

        public short Nsection
        {
            get
            {
                return this.nsection;
            }
            set
            {
                this.nsection = value;
                this.InitSections();
            }
        }

        public override int ChnnIndex
        {
            get
            {
                return this.chnnIndex;
            }
            set
            {
                // Setting the channel index pushes it to every existing band; bands created later
                // receive it in InitSections.
                this.chnnIndex = value;
                foreach (POEEQSection section in this.EQSections)
                {
                    section.ChnnIndex = this.chnnIndex;
                }
            }
        }

        [Compile]
        public ObservableCollection<POEEQSection> EQSections
        {
            get
            {
                return this.eqSections;
            }
            set
            {
                this.eqSections = value;
            }
        }

        public bool BypassAll
        {
            get
            {
                return !this.N_BypassAll.Value;
            }
            set
            {
                // No notification is raised here; the change is announced by
                // N_BypassAll_PropertyChanged once InitSections has subscribed it.
                this.N_BypassAll.Value = !value;
            }
        }

        public string FilterStr
        {
            get
            {
                return this.filterStr;
            }
            set
            {
                this.filterStr = value;
                base.NotifyPropertyChanged("FilterStr");
            }
        }

        public bool IsShowOCT
        {
            get
            {
                return this.isShowOCT;
            }
            set
            {
                this.isShowOCT = value;
                // Setting true selects octave display; setting false only stores the flag and
                // leaves QType as it is.
                if (this.isShowOCT)
                {
                    this.QType = EnumQType.OCT;
                }
                base.NotifyPropertyChanged("IsShowOCT");
            }
        }

        public bool IsShowQ
        {
            get
            {
                return this.isShowQ;
            }
            set
            {
                this.isShowQ = value;
                // Setting true selects Q display; setting false leaves QType unchanged, so this
                // code does not keep IsShowQ and IsShowOCT opposite.
                if (this.isShowQ)
                {
                    this.QType = EnumQType.Q;
                }
                base.NotifyPropertyChanged("IsShowQ");
            }
        }

        public EnumQType QType
        {
            get
            {
                return this.qType;
            }
            set
            {
                // Applies only on a change, setting Q and OCT visibility on each band currently in
                // EQSections.
                if (this.qType != value)
                {
                    this.qType = value;
                    switch (value)
                    {
                        case EnumQType.Q:
                            foreach (POEEQSection section in this.EQSections)
                            {
                                section.QVisible = Visibility.Visible;
                                section.OCTVisible = Visibility.Hidden;
                            }
                            break;

                        case EnumQType.OCT:
                            foreach (POEEQSection section2 in this.EQSections)
                            {
                                section2.QVisible = Visibility.Hidden;
                                section2.OCTVisible = Visibility.Visible;
                            }
                            break;
                    }
                }
            }
        }

        public override void InitParam()
        {
            // InitSections ends with BypassAll false, and this method then sets it to true.
            this.InitSections();
            this.XOverParam = new XOver();
            this.BypassAll = true;
        }

        private void FilterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!this.NoNotify)
            {
                // Each band contributes Freq&Gain&Q&flag&type, where flag is 0 when the band's
                // Bypass reads true and type is the numeric EQType; groups are joined by
                // semicolons after the trailing one is removed.
                StringBuilder builder = new StringBuilder();
                foreach (POEEQSection section in this.eqSections)
                {
                    builder.Append(section.Freq.ToString());
                    builder.Append("&");
                    builder.Append(section.Gain.ToString());
                    builder.Append("&");
                    builder.Append(section.Q.ToString());
                    builder.Append("&");
                    builder.Append(section.Bypass ? "0" : "1");
                    builder.Append("&");
                    builder.Append(((short)section.EQType).ToString());
                    builder.Append(";");
                }
                if (builder.Length > 0)
                {
                    builder.Remove(builder.Length - 1, 1);
                }
                // Unlike OutEQ, a band edit here never changes BypassAll.
                this.FilterStr = builder.ToString();
            }
        }

        private void InitSections()
        {
            this.EQSections.Clear();
            // Band i takes numArray[i], so the default twelve bands run from 20 to 20000.
            double[] numArray = new double[] { 20.0, 31.0, 63.0, 128.0, 200.0, 400.0, 800.0, 1600.0, 2500.0, 5000.0, 10000.0, 20000.0 };
            for (int i = 0; i < this.Nsection; i++)
            {
                POEEQSection item = new POEEQSection();
                item.N_Gain.PropertyChanged += new PropertyChangedEventHandler(this.FilterPropertyChanged);
                item.N_Freq.PropertyChanged += new PropertyChangedEventHandler(this.FilterPropertyChanged);
                item.N_Q.PropertyChanged += new PropertyChangedEventHandler(this.FilterPropertyChanged);
                item.N_Bypass.PropertyChanged += new PropertyChangedEventHandler(this.FilterPropertyChanged);
                item.N_EQType.PropertyChanged += new PropertyChangedEventHandler(this.FilterPropertyChanged);
                item.N_Gain.Max = 0x708;
                item.N_Gain.Min = -2400;
                item.N_Freq.Min = 0x14;
                item.N_Freq.Max = 0x4e20;
                // Each band records its position as Band and receives the current channel index
                // when it is created.
                item.Dir = 1;
                item.Band = i;
                item.ChnnIndex = this.ChnnIndex;
                item.Freq = numArray[i];
                // Q limits are raw 1 to 1600. The raw Q is set to 141 and then Q to 1.41 through
                // the property; the raw EQType is 6 and Bypass is false.
                item.N_Q.Min = 1;
                item.N_Q.Max = 0x640;
                item.N_Q.Value = 0x8d;
                item.Q = 1.41f;
                item.N_EQType.Value = 6;
                item.Bypass = false;
                this.EQSections.Add(item);
            }
            // Removing the handler before adding it keeps a single subscription even when
            // InitSections runs again after a Nsection change.
            this.N_BypassAll.PropertyChanged -= new PropertyChangedEventHandler(this.N_BypassAll_PropertyChanged);
            this.N_BypassAll.PropertyChanged += new PropertyChangedEventHandler(this.N_BypassAll_PropertyChanged);
            // The new bands start with BypassAll false, meaning N_BypassAll is true.
            this.BypassAll = false;
        }

        private void N_BypassAll_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.NotifyPropertyChanged("BypassAll");
        }

        public override void ResetParam()
        {
            // Picks a frequency table for 5, 8 or 12 bands; with 8 bands, band 7 gets 16000. Any
            // other count keeps this zero-filled array, so every band is reset to frequency 0.
            double[] numArray = new double[this.Nsection];
            switch (this.Nsection)
            {
                case 5:
                    numArray = new double[] { 20.0, 100.0, 500.0, 2000.0, 20000.0 };
                    break;

                case 8:
                    numArray = new double[] { 60.0, 125.0, 500.0, 1000.0, 2000.0, 4000.0, 8000.0, 16000.0 };
                    break;

                case 12:
                    numArray = new double[] { 20.0, 31.0, 63.0, 128.0, 200.0, 400.0, 800.0, 1600.0, 2500.0, 5000.0, 10000.0, 20000.0 };
                    break;
            }
            // EQSections must hold at least Nsection bands. Each one returns to gain 0, Q 1.41,
            // raw type 6 and Bypass false, matching InitSections.
            for (int i = 0; i < this.Nsection; i++)
            {
                POEEQSection section = this.EQSections[i];
                section.Freq = numArray[i];
                section.Gain = 0f;
                section.Q = 1.41f;
                section.N_EQType.Value = 6;
                section.Bypass = false;
            }
            this.BypassAll = false;
        }

        private void ResetSectionParam()
        {
            for (int i = 0; i < this.Nsection; i++)
            {
                this.EQSections[i].ResetParam();
            }
        }

        public override object FillAudioStruct()
        {
            tag_poeeq poeEq = new tag_poeeq(0);
            poeEq.bypassall = (short)(this.BypassAll ? 0 : 1);
            // Band i fills eqAttr[i], so the array in tag_poeeq(0) must have room for every band.
            for (int i = 0; i < this.EQSections.Count; i++)
            {
                poeEq.eqAttr[i] = (poeEq_attr)this.eqSections[i].FillAudioStruct();
            }
            return poeEq;
        }

        public override void FillParams(object Aud_struct)
        {
            // Applies the struct asynchronously on the application's UI dispatcher, so the bound
            // band values change on the UI thread. The method returns before they are set, and
            // Application.Current must exist. The struct is captured by the closure.
            Application.Current.Dispatcher.BeginInvoke((Action)delegate ()
            {
                tag_poeeq poeEq = (tag_poeeq)Aud_struct;
                int num = 0;
                foreach (POEEQSection section in this.eqSections)
                {
                    // Reads eqAttr in band order.
                    section.FillParams(poeEq.eqAttr[num]);
                    num++;
                }
                this.BypassAll = poeEq.bypassall == 0;
            }, new object[0]);
        }

        public void XOverFillParams(object Aud_struct)
        {
        }

        public override BaseParam Copy()
        {
            PoE60EQ copy = new PoE60EQ();
            int num = 0;
            foreach (POEEQSection section in this.EQSections)
            {
                copy.EQSections[num].Freq = section.Freq;
                copy.EQSections[num].Gain = section.Gain;
                copy.EQSections[num].Q = section.Q;
                copy.EQSections[num].EQType = section.EQType;
                copy.EQSections[num].Bypass = section.Bypass;
                num++;
            }
            copy.BypassAll = this.BypassAll;
            return copy;
        }

        public override void Paste(BaseParam param)
        {
            int num;
            if (param is PoE60EQ)
            {
                PoE60EQ source = param as PoE60EQ;
                if (source != null)
                {
                    num = 0;
                    // Copies band values by position from another PoE60EQ; a source with more
                    // bands than this one throws ArgumentOutOfRangeException.
                    foreach (POEEQSection section in source.EQSections)
                    {
                        this.EQSections[num].Freq = section.Freq;
                        this.EQSections[num].Gain = section.Gain;
                        this.EQSections[num].Q = section.Q;
                        this.EQSections[num].EQType = section.EQType;
                        this.EQSections[num].Bypass = section.Bypass;
                        num++;
                    }
                    this.BypassAll = source.BypassAll;
                }
            }
            else if (param is AFC)
            {
                AFC afc = param as AFC;
                if (afc != null)
                {
                    num = 0;
                    foreach (ChanAFC chanAfc in afc.ChanAFCList)
                    {
                        // Channels with zero gain are skipped but still advance num, so AFC
                        // channel k always maps to band k; a non-zero channel beyond the band
                        // count throws.
                        if (chanAfc.Gain != 0f)
                        {
                            this.EQSections[num].Freq = chanAfc.FC;
                            this.EQSections[num].Gain = chanAfc.Gain;
                            // The AFC bandwidth is divided by 100, so a Bw of 33 gives an OCT of
                            // 0.33.
                            this.EQSections[num].OCT = afc.Bw / 100f;
                            this.EQSections[num].EQType = Enum_EQType.eq_peaking_eq;
                        }
                        num++;
                    }
                }
            }
        }
    }
}
