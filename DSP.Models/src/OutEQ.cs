/*
 * Models an output equalizer as a list of EQSection bands plus a global active flag. InitSections
 * builds the bands with default ranges and frequencies and subscribes to each band's raw values.
 * Any band edit then rebuilds FilterStr, a text summary of all bands, and may set BypassAll.
 * Nsection controls how many bands exist, and changing it rebuilds them. FillAudioStruct and
 * FillParams map the bands by position to and from the eqAttr array of a tag_eq, and Copy and
 * Paste transfer band values between instances.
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

    [RelaType(typeof(tag_eq))]
    public class OutEQ : BaseParam
    {
        private ObservableCollection<EQSection> eqSections = new ObservableCollection<EQSection>();

        private string filterStr;
        /// <summary>
        /// Default band count of 5; InitSections can build at most 10 bands because its frequency
        /// table has 10 entries.
        /// </summary>
        private short nsection = 5;
        private EnumQType qType;

        public XOver XOverParam;
        /// <summary>
        /// When true, band changes neither rebuild FilterStr nor touch BypassAll, which lets a
        /// caller apply many band values at once.
        /// </summary>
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
                // Rebuilding clears the current bands, so their values are lost; a count above 10
                // throws IndexOutOfRangeException in InitSections.
                this.nsection = value;
                this.InitSections();
            }
        }

        [Compile]
        public ObservableCollection<EQSection> EQSections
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
                // Inverted view of N_BypassAll: FillAudioStruct writes a bypassall of 0 when this
                // reads true.
                return !this.N_BypassAll.Value;
            }
            set
            {
                this.N_BypassAll.Value = !value;
                base.NotifyPropertyChanged("BypassAll");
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

        public EnumQType QType
        {
            get
            {
                return this.qType;
            }
            set
            {
                // Only a real change is applied; it then switches the Q or OCT controls on every
                // band currently in EQSections.
                if (this.qType != value)
                {
                    this.qType = value;
                    switch (value)
                    {
                        case EnumQType.Q:
                            foreach (EQSection section in this.EQSections)
                            {
                                section.QVisible = Visibility.Visible;
                                section.OCTVisible = Visibility.Hidden;
                            }
                            break;

                        case EnumQType.OCT:
                            foreach (EQSection section2 in this.EQSections)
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
            this.InitSections();
            this.XOverParam = new XOver();
            // The crossover takes this EQ's channel index before its own InitParam runs.
            this.XOverParam.ChnnIndex = this.ChnnIndex;
            this.XOverParam.InitParam();
            this.BypassAll = true;
        }

        private void FilterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!this.NoNotify)
            {
                // Builds one Freq&Gain&Q&flag group per band, where flag is 0 when the band's
                // Bypass reads true. Groups are separated by semicolons, so two bands give the
                // shape F&G&Q&0;F&G&Q&1 once the trailing separator is removed.
                StringBuilder builder = new StringBuilder();
                foreach (EQSection section in this.eqSections)
                {
                    builder.Append(section.Freq.ToString());
                    builder.Append("&");
                    builder.Append(section.Gain.ToString());
                    builder.Append("&");
                    builder.Append(section.Q.ToString());
                    builder.Append("&");
                    builder.Append(section.Bypass ? "0" : "1");
                    builder.Append(";");
                }
                if (builder.Length > 0)
                {
                    builder.Remove(builder.Length - 1, 1);
                }
                this.FilterStr = builder.ToString();
                // BypassAll is set to true for any non-bool sender, such as gain, frequency, Q or
                // type, and for a bool sender whose newValue is false; only a bool change to true
                // leaves it as it is.
                NotifyValue<bool> boolSender = sender as NotifyValue<bool>;
                if ((boolSender != null) && !boolSender.newValue)
                {
                    this.BypassAll = true;
                }
                else if (boolSender == null)
                {
                    this.BypassAll = true;
                }
            }
        }

        private void InitSections()
        {
            // Bands take the first Nsection entries of this table in order, so the default 5 bands
            // get 60, 125, 500, 1000 and 2000.
            this.EQSections.Clear();
            double[] numArray = new double[] { 60.0, 125.0, 500.0, 1000.0, 2000.0, 4000.0, 8000.0, 10000.0, 16000.0, 20000.0 };
            for (int i = 0; i < this.Nsection; i++)
            {
                EQSection item = new EQSection();
                // Every raw value of the band feeds FilterPropertyChanged, so any single edit
                // refreshes the whole summary.
                item.N_Gain.PropertyChanged += new PropertyChangedEventHandler(this.FilterPropertyChanged);
                item.N_Freq.PropertyChanged += new PropertyChangedEventHandler(this.FilterPropertyChanged);
                item.N_Q.PropertyChanged += new PropertyChangedEventHandler(this.FilterPropertyChanged);
                item.N_Bypass.PropertyChanged += new PropertyChangedEventHandler(this.FilterPropertyChanged);
                item.N_EQType.PropertyChanged += new PropertyChangedEventHandler(this.FilterPropertyChanged);
                // Raw limits are gain -2400 to 1800, frequency 20 to 20000 and Q 2 to 5000, with a
                // starting raw Q of 71.
                item.N_Gain.Max = 0x708;
                item.N_Gain.Min = -2400;
                item.N_Freq.Min = 0x14;
                item.N_Freq.Max = 0x4e20;
                item.Freq = numArray[i];
                item.N_Q.Min = 2;
                item.N_Q.Max = 0x1388;
                item.N_Q.Value = 0x47;
                this.EQSections.Add(item);
            }
            this.N_BypassAll.PropertyChanged += new PropertyChangedEventHandler(this.N_BypassAll_PropertyChanged);
        }

        private void N_BypassAll_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.NotifyPropertyChanged("BypassAll");
        }

        public override void ResetParam()
        {
            this.BypassAll = true;
            this.ResetSectionParam();
        }

        private void ResetSectionParam()
        {
            // Indexes up to Nsection, so EQSections must hold at least that many bands.
            for (int i = 0; i < this.Nsection; i++)
            {
                this.EQSections[i].ResetParam();
            }
        }

        public override object FillAudioStruct()
        {
            tag_eq eq = new tag_eq(0);
            eq.bypassall = (short)(this.BypassAll ? 0 : 1);
            // nsection is taken from the actual band count rather than from Nsection, and band i
            // fills eqAttr[i].
            eq.nsection = (short)this.EQSections.Count<EQSection>();
            for (int i = 0; i < this.EQSections.Count; i++)
            {
                eq.eqAttr[i] = (eq_attr)this.eqSections[i].FillAudioStruct();
            }
            return eq;
        }

        public override void FillParams(object Aud_struct)
        {
            tag_eq eq = (tag_eq)Aud_struct;
            int num = 0;
            // Reads eqAttr in band order, so the struct must carry at least as many entries as
            // there are bands.
            foreach (EQSection section in this.eqSections)
            {
                section.FillParams(eq.eqAttr[num]);
                num++;
            }
            this.BypassAll = eq.bypassall == 0;
        }

        public override BaseParam Copy()
        {
            OutEQ copy = new OutEQ();
            // Assigning Nsection runs InitSections on the copy, which creates the bands that the
            // loop then writes into by index.
            copy.Nsection = this.Nsection;
            int num = 0;
            foreach (EQSection section in this.EQSections)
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
            OutEQ source = param as OutEQ;
            if (source != null)
            {
                int num = 0;
                // Copies by position: a source with more bands than this instance throws
                // ArgumentOutOfRangeException from the collection indexer, and a param that is not
                // an OutEQ is ignored.
                foreach (EQSection section in source.EQSections)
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
    }
}
