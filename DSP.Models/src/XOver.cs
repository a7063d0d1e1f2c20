/*
 * Models a crossover with one highpass and one lowpass filter, each having a type, slope,
 * frequency, gain and on/off flag, and converts it to and from device structs. Each setting lives
 * in an N_ NotifyValue field with a wrapper property that converts units or inverts the flag. The
 * constructor forwards each N_ change to the wrapper's name. InitParam sets DeviceType, which
 * FillAudioStruct and FillParams use to pick one of four struct layouts. ResetParam restores
 * defaults and keeps DeviceType and DevIP.
 */
using System;
using SimpleMvvmToolkit;
using static DSP.Protocol.DataStructs;
using System.ComponentModel;
using System.Windows.Controls;

namespace DSP.Models
{
    [RelaType(typeof(tag_crossover))]
    public class XOver : BaseParam
    {
        /// <summary>
        /// The Compile attribute ties each N_ field to a field index in the crossover struct and to
        /// localized labels; highpass settings use indexes 1 to 5 and lowpass settings use 17 to
        /// 21. This flag is true when the highpass is active, so HighBypass below reads its
        /// negation.
        /// </summary>
        [Compile(StructFieldIndex = 1, ObjectFileName_En = "Active Highpass", ObjectFileName = "高通开关", ObjectFileName_Tw = "高通開關")]
        public NotifyValue<bool> N_HighBypass = new NotifyValue<bool>();
        public bool HighBypass
        {
            get { return !N_HighBypass.Value; }
            // Writes only when the requested bypass state differs from the current one. With
            // N_HighBypass true, setting HighBypass to true finds the values equal and stores
            // false. Setting it to false finds them unequal and does nothing, because it already
            // reads false.
            set
            {
                if (N_HighBypass.Value == value)
                {
                    N_HighBypass.Value = !value;
                    NotifyPropertyChanged("HighBypass");
                    NotifyPropertyChanged("ByPassAll");
                }
            }
        }

        /// <summary>
        /// Filter type code, bounded 0 to 2 by ResetParam and InitParam, matching the keys of
        /// EnumFilterTypeClass.
        /// </summary>
        [Compile(StructFieldIndex = 2, ObjectFileName_En = "Highpass Filter Type", ObjectFileName = "高通滤波器类型", ObjectFileName_Tw = "高通濾波器類型")]
        public NotifyValue<Int16> N_HighFilterType = new NotifyValue<Int16>();
        public Int16 HighFilterType
        {
            get { return N_HighFilterType.Value; }
            set { N_HighFilterType.Value = value; NotifyPropertyChanged("HighFilterType"); }
        }
        /// <summary>
        /// Slope in dB per octave, bounded 6 to 48; FillAudioStruct sends it as the struct's taps
        /// field.
        /// </summary>
        [Compile(StructFieldIndex = 3, ObjectFileName_En = "Highpass Filter Slope", ObjectFileName = "高通滤波器斜率", ObjectFileName_Tw = "高通濾波器斜率")]
        public NotifyValue<Int16> N_HighLevel = new NotifyValue<Int16>();
        public Int16 HighLevel
        {
            get { return N_HighLevel.Value; }
            set { N_HighLevel.Value = value; NotifyPropertyChanged("HighLevel"); }
        }
        /// <summary>
        /// Frequency as a whole Int16 value, bounded 20 to 20000 by ResetParam and InitParam.
        /// </summary>
        [Compile(StructFieldIndex = 4, ObjectFileName_En = "Highpass Frequency", ObjectFileName = "高通频率", ObjectFileName_Tw = "高通頻率")]
        public NotifyValue<Int16> N_HighFreq = new NotifyValue<Int16>();
        public Int16 HighFreq
        {
            get { return N_HighFreq.Value; }
            set { N_HighFreq.Value = value; NotifyPropertyChanged("HighFreq"); }
        }
        /// <summary>
        /// Gain in hundredths of a dB. DisplayDecimalOffset 100 and the HighGain wrapper both scale
        /// by 100, so a stored 150 reads as 1.5, and the bounds of plus or minus 1500 mean plus or
        /// minus 15 dB.
        /// </summary>
        [Compile(StructFieldIndex = 5, ObjectFileName_En = "Highpass Gain", ObjectFileName = "高通增益", ObjectFileName_Tw = "高通增益", DisplayDecimalOffset = 100)]
        public NotifyValue<Int16> N_HighGain = new NotifyValue<Int16>();

        [Compile(StructFieldIndex = 17, ObjectFileName_En = "Active Lowpass", ObjectFileName = "低通开关", ObjectFileName_Tw = "低通開關")]
        public NotifyValue<bool> N_LowBypass = new NotifyValue<bool>();
        /// <summary>
        /// Uses the same inverted, change-only logic as HighBypass, applied to the lowpass flag.
        /// </summary>
        public bool LowBypass
        {
            get { return !N_LowBypass.Value; }
            set 
            { 
                if (N_LowBypass.Value == value)
                {
                    N_LowBypass.Value = !value;
                    NotifyPropertyChanged("LowBypass");
                    NotifyPropertyChanged("ByPassAll"); 
                } 
            }
        }

        private bool byPassAll = false;
        /// <summary>
        /// Every read recomputes the cached field as HighBypass || LowBypass, so it is true when
        /// either filter is bypassed. Assigning it stores the value and raises a notification, but
        /// the next read replaces that value.
        /// </summary>
        public bool BypassAll
        {
            get
            {
                byPassAll = HighBypass || LowBypass;
                return byPassAll;
            }
            set { byPassAll = value; NotifyPropertyChanged("ByPassAll"); }
        }
        [Compile(StructFieldIndex = 18, ObjectFileName_En = "Lowpass Filter Type", ObjectFileName = "低通滤波器类型", ObjectFileName_Tw = "低通濾波器類型")]
        public NotifyValue<Int16> N_LowFilterType = new NotifyValue<Int16>();
        public Int16 LowFilterType
        {
            get { return N_LowFilterType.Value; }
            set { N_LowFilterType.Value = value; NotifyPropertyChanged("LowFilterType"); }
        }
        [Compile(StructFieldIndex = 19, ObjectFileName_En = "Lowpass Filter Slope", ObjectFileName = "低通滤波器斜率", ObjectFileName_Tw = "低通濾波器斜率")]
        public NotifyValue<Int16> N_LowLevel = new NotifyValue<Int16>();
        public Int16 LowLevel
        {
            get { return N_LowLevel.Value; }
            set { N_LowLevel.Value = value; NotifyPropertyChanged("LowLevel"); }
        }
        [Compile(StructFieldIndex = 20, ObjectFileName_En = "Lowpass Frequency", ObjectFileName = "低通频率", ObjectFileName_Tw = "低通頻率")]
        public NotifyValue<Int16> N_LowFreq = new NotifyValue<Int16>();
        public Int16 LowFreq
        {
            get { return N_LowFreq.Value; }
            set { N_LowFreq.Value = value; NotifyPropertyChanged("LowFreq"); }
        }
        [Compile(StructFieldIndex = 21, ObjectFileName_En = "Lowpass Gain", ObjectFileName = "低通增益", ObjectFileName_Tw = "低通增益", DisplayDecimalOffset = 100)]
        public NotifyValue<Int16> N_LowGain = new NotifyValue<Int16>();
        /// <summary>
        /// Converts between dB and stored hundredths. The value is rounded to the nearest
        /// hundredth, e.g. 1.239 becomes 124.
        /// </summary>
        public double LowGain
        {
            // The division is done in float and then widened to double, so 124 reads as the float
            // nearest 1.24; the setter's rounding turns that back into 124.
            get { return N_LowGain.Value / 100.0f; }
            set
            {
                N_LowGain.Value = (Int16)Math.Round(value * 100);
                NotifyPropertyChanged("LowGain");
            }
        }
        public double HighGain
        {
            // Highpass counterpart of LowGain, with the same float division on read and rounding
            // to the nearest hundredth on write; for example, 2.5 is stored as 250.
            get { return N_HighGain.Value / 100.0f; }
            set
            {
                N_HighGain.Value = (Int16)Math.Round(value * 100);
                NotifyPropertyChanged("HighGain");
            }
        }
        /// <summary>
        /// Subscribes to every N_ field so that a change made directly on the field, not through
        /// its wrapper, still raises the wrapper's property name. The subscriptions are never
        /// removed in this class.
        /// </summary>
        public XOver()
        {
            N_HighBypass.PropertyChanged += N_HighBypass_PropertyChanged;
            N_HighFilterType.PropertyChanged += N_HighFilterType_PropertyChanged;
            N_HighFreq.PropertyChanged += N_HighFreq_PropertyChanged;
            N_HighLevel.PropertyChanged += N_HighLevel_PropertyChanged;
            N_LowBypass.PropertyChanged += N_LowBypass_PropertyChanged;
            N_LowFilterType.PropertyChanged += N_LowFilterType_PropertyChanged;
            N_LowFreq.PropertyChanged += N_LowFreq_PropertyChanged;
            N_LowLevel.PropertyChanged += N_LowLevel_PropertyChanged;
            N_HighGain.PropertyChanged += N_HighGain_PropertyChanged;
            N_LowGain.PropertyChanged += N_LowGain_PropertyChanged;
        }

        /// <summary>
        /// Each handler below forwards one N_ field's change to the name of the property that wraps
        /// it.
        /// </summary>
        private void N_LowGain_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("LowGain");
        }

        private void N_HighGain_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("HighGain");
        }

        private void N_LowLevel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("LowLevel");
        }

        private void N_HighLevel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("HighLevel");
        }

        private void N_LowFreq_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("LowFreq");
        }

        private void N_LowFilterType_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("LowFilterType");
        }

        /// <summary>
        /// Bypass changes also raise BypassAll, because that property is derived from both flags.
        /// </summary>
        private void N_LowBypass_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("LowBypass");
            NotifyPropertyChanged("BypassAll");
        }

        private void N_HighFreq_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("HighFreq");
        }

        private void N_HighFilterType_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("HighFilterType");
        }

        private void N_HighBypass_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("HighBypass");
            NotifyPropertyChanged("BypassAll");
        }

        /// <summary>
        /// Sets the ranges, then the defaults: both filters get type 0, slope 18, frequency 500 and
        /// gain 0, and both end up active. DeviceType and DevIP are kept, so FillAudioStruct still
        /// picks the same layout after a reset.
        /// </summary>
        public override void ResetParam()
        {
            // The ranges match the lookup tables: types 0 to 2 are the keys of
            // EnumFilterTypeClass, and slopes 6 to 48 span the keys of EnumLevelTypeClass.
            N_HighFilterType.Min = 0;
            N_HighFilterType.Max = 2;
            N_HighFreq.Min = 20;
            N_HighFreq.Max = 20000;
            N_HighLevel.Min = 6;
            N_HighLevel.Max = 48;
            N_LowGain.Max = 1500;
            N_LowGain.Min = -1500;
            N_HighGain.Max = 1500;
            N_HighGain.Min = -1500;
            LowGain = 0;
            HighGain = 0;
            N_LowFilterType.Min = 0;
            N_LowFilterType.Max = 2;
            N_LowFreq.Min = 20;
            N_LowFreq.Max = 20000;
            N_LowLevel.Min = 6;
            N_LowLevel.Max = 48;
            BypassAll = false;
            HighFilterType = 0;
            HighLevel = 18;
            HighFreq = 500;
            // Setting HighBypass to false always ends with N_HighBypass true: if it was false, the
            // setter flips it; if it was true, nothing changes.
            HighBypass = false;
            LowFilterType = 0;
            LowLevel = 18;
            LowFreq = 500;
            LowBypass = false;
        }

        /// <summary>
        /// Stores the device type and IP, then applies the same ranges and defaults as ResetParam.
        /// param must be a boxed Config.EnumDeviceType, and devIp must be an IPAddress or null; any
        /// other type makes the cast throw.
        /// </summary>
        public override void InitParam(object param, object devIp)
        {
            DeviceType = (Config.EnumDeviceType)param;
            DevIP = (System.Net.IPAddress)devIp;
            N_HighFilterType.Min = 0;
            N_HighFilterType.Max = 2;
            N_HighFreq.Min = 20;
            N_HighFreq.Max = 20000;
            N_HighLevel.Min = 6;
            N_HighLevel.Max = 48;
            N_LowGain.Max = 1500;
            N_LowGain.Min = -1500;
            N_HighGain.Max = 1500;
            N_HighGain.Min = -1500;
            LowGain = 0;
            HighGain = 0;
            N_LowFilterType.Min = 0;
            N_LowFilterType.Max = 2;
            N_LowFreq.Min = 20;
            N_LowFreq.Max = 20000;
            N_LowLevel.Min = 6;
            N_LowLevel.Max = 48;
            BypassAll = false;
            HighFilterType = 0;
            HighLevel = 18;
            HighFreq = 500;
            HighBypass = false;
            LowFilterType = 0;
            LowLevel = 18;
            LowFreq = 500;
            LowBypass = false;
        }

        /// <summary>
        /// Builds the crossover struct for the current DeviceType. The four branches fill
        /// identically named fields of struct types from four different DataStructs namespaces.
        /// Values are sent raw: frequency, slope as taps, type code and gain in hundredths. Any
        /// other device type returns null.
        /// </summary>
        public override object FillAudioStruct()
        {
            switch (DeviceType)
            {
                case Config.EnumDeviceType.AmpTwo_4ch:
                case Config.EnumDeviceType.AmpTwo_8ch:
                case Config.EnumDeviceType.AmpTwo_2ch:
                case Config.EnumDeviceType.TYPE_nmc:
                    {
                        tag_crossover param = new tag_crossover();
                        // The struct's bypass field is written as 1 when the filter is active and
                        // 0 when it is bypassed, the reverse of the HighBypass property; for
                        // example, HighBypass false gives 1.
                        param.highpass.bypass = (Int16)(HighBypass ? 0 : 1);
                        param.highpass.freq = N_HighFreq.Value;
                        param.highpass.taps = N_HighLevel.Value;
                        param.highpass.type = N_HighFilterType.Value;
                        param.lowpass.bypass = (Int16)(LowBypass ? 0 : 1);
                        param.lowpass.freq = N_LowFreq.Value;
                        param.lowpass.taps = N_LowLevel.Value;
                        param.lowpass.type = N_LowFilterType.Value;
                        param.highpass.gain = N_HighGain.Value;
                        param.lowpass.gain = N_LowGain.Value;
                        return param;
                    }
                case Config.EnumDeviceType.Mixer4aec_4CH:
                    {
                        DSP.Protocol.DataStructs_4aec.tag_crossover param = new DSP.Protocol.DataStructs_4aec.tag_crossover();
                        param.highpass.bypass = (Int16)(HighBypass ? 0 : 1);
                        param.highpass.freq = N_HighFreq.Value;
                        param.highpass.taps = N_HighLevel.Value;
                        param.highpass.type = N_HighFilterType.Value;
                        param.lowpass.bypass = (Int16)(LowBypass ? 0 : 1);
                        param.lowpass.freq = N_LowFreq.Value;
                        param.lowpass.taps = N_LowLevel.Value;
                        param.lowpass.type = N_LowFilterType.Value;
                        param.highpass.gain = N_HighGain.Value;
                        param.lowpass.gain = N_LowGain.Value;
                        return param;
                    }
                case Config.EnumDeviceType.Amp_2out_4In:
                    {
                        DSP.Protocol.DataStructs_64D.tag_crossover param = new DSP.Protocol.DataStructs_64D.tag_crossover();
                        param.highpass.bypass = (Int16)(HighBypass ? 0 : 1);
                        param.highpass.freq = N_HighFreq.Value;
                        param.highpass.taps = N_HighLevel.Value;
                        param.highpass.type = N_HighFilterType.Value;
                        param.lowpass.bypass = (Int16)(LowBypass ? 0 : 1);
                        param.lowpass.freq = N_LowFreq.Value;
                        param.lowpass.taps = N_LowLevel.Value;
                        param.lowpass.type = N_LowFilterType.Value;
                        param.highpass.gain = N_HighGain.Value;
                        param.lowpass.gain = N_LowGain.Value;
                        return param;
                    }
                case Config.EnumDeviceType.Amp_4out_4In:
                    {
                        DSP.Protocol.DataStructs_44DA.tag_crossover param = new DSP.Protocol.DataStructs_44DA.tag_crossover();
                        param.highpass.bypass = (Int16)(HighBypass ? 0 : 1);
                        param.highpass.freq = N_HighFreq.Value;
                        param.highpass.taps = N_HighLevel.Value;
                        param.highpass.type = N_HighFilterType.Value;
                        param.lowpass.bypass = (Int16)(LowBypass ? 0 : 1);
                        param.lowpass.freq = N_LowFreq.Value;
                        param.lowpass.taps = N_LowLevel.Value;
                        param.lowpass.type = N_LowFilterType.Value;
                        param.highpass.gain = N_HighGain.Value;
                        param.lowpass.gain = N_LowGain.Value;
                        return param;
                    }
            }
            return null;
        }

        /// <summary>
        /// Reverse of FillAudioStruct. It casts Aud_struct to the struct type for DeviceType, so a
        /// struct of another layout makes the cast throw. It then copies each field through the
        /// wrapper properties so notifications fire. For device types outside the four cases
        /// nothing changes.
        /// </summary>
        public override void FillParams(object Aud_struct)
        {
            switch (DeviceType)
            {
                case Config.EnumDeviceType.AmpTwo_4ch:
                case Config.EnumDeviceType.AmpTwo_8ch:
                case Config.EnumDeviceType.AmpTwo_2ch:
                case Config.EnumDeviceType.TYPE_nmc:
                    {
                        tag_crossover param = (tag_crossover)Aud_struct;
                        HighFilterType = param.highpass.type;
                        HighLevel = param.highpass.taps;
                        HighFreq = param.highpass.freq;
                        // Gains arrive in hundredths and are divided here before the setter
                        // multiplies and rounds again, so a stored 250 becomes 2.5 and goes back
                        // to 250.
                        HighGain = param.highpass.gain / 100.0f;
                        LowFilterType = param.lowpass.type;
                        LowLevel = param.lowpass.taps;
                        LowFreq = param.lowpass.freq;
                        LowGain = param.lowpass.gain / 100.0f;
                        // A bypass field of 0 means bypassed: HighBypass is set true, which leaves
                        // false in N_HighBypass. A value of 1 leaves the filter active.
                        HighBypass = param.highpass.bypass == 0 ? true : false;
                        LowBypass = param.lowpass.bypass == 0 ? true : false;
                    }
                    break;
                case Config.EnumDeviceType.Mixer4aec_4CH:
                    {
                        DSP.Protocol.DataStructs_4aec.tag_crossover param = (DSP.Protocol.DataStructs_4aec.tag_crossover)Aud_struct;
                        HighFilterType = param.highpass.type;
                        HighLevel = param.highpass.taps;
                        HighFreq = param.highpass.freq;
                        HighGain = param.highpass.gain / 100.0f;
                        LowFilterType = param.lowpass.type;
                        LowLevel = param.lowpass.taps;
                        LowFreq = param.lowpass.freq;
                        LowGain = param.lowpass.gain / 100.0f;
                        HighBypass = param.highpass.bypass == 0 ? true : false;
                        LowBypass = param.lowpass.bypass == 0 ? true : false;
                    }
                    break;
                case Config.EnumDeviceType.Amp_2out_4In:
                    {
                        DSP.Protocol.DataStructs_64D.tag_crossover param = (DSP.Protocol.DataStructs_64D.tag_crossover)Aud_struct;
                        HighFilterType = param.highpass.type;
                        HighLevel = param.highpass.taps;
                        HighFreq = param.highpass.freq;
                        HighGain = param.highpass.gain / 100.0f;
                        LowFilterType = param.lowpass.type;
                        LowLevel = param.lowpass.taps;
                        LowFreq = param.lowpass.freq;
                        LowGain = param.lowpass.gain / 100.0f;
                        HighBypass = param.highpass.bypass == 0 ? true : false;
                        LowBypass = param.lowpass.bypass == 0 ? true : false;
                    }
                    break;
                case Config.EnumDeviceType.Amp_4out_4In:
                    {
                        DSP.Protocol.DataStructs_44DA.tag_crossover param = (DSP.Protocol.DataStructs_44DA.tag_crossover)Aud_struct;
                        HighFilterType = param.highpass.type;
                        HighLevel = param.highpass.taps;
                        HighFreq = param.highpass.freq;
                        HighGain = param.highpass.gain / 100.0f;
                        LowFilterType = param.lowpass.type;
                        LowLevel = param.lowpass.taps;
                        LowFreq = param.lowpass.freq;
                        LowGain = param.lowpass.gain / 100.0f;
                        HighBypass = param.highpass.bypass == 0 ? true : false;
                        LowBypass = param.lowpass.bypass == 0 ? true : false;
                    }
                    break;
            }
        }


        /// <summary>
        /// Makes a new instance with the same DeviceType and DevIP through InitParam, so the ranges
        /// are set before values are copied through the wrapper properties. Gains pass through the
        /// double wrappers and round back to the same hundredths.
        /// </summary>
        public override BaseParam Copy()
        {
            XOver newNode = new XOver();
            newNode.InitParam(DeviceType, this.DevIP);
            newNode.LowFreq = this.LowFreq;
            newNode.LowFilterType = this.LowFilterType;
            newNode.LowLevel = this.LowLevel;

            newNode.HighFilterType = this.HighFilterType;
            newNode.HighFreq = this.HighFreq;
            newNode.HighLevel = this.HighLevel;
            newNode.HighGain = this.HighGain;
            newNode.LowGain = this.LowGain;
            newNode.HighBypass = this.HighBypass;
            newNode.LowBypass = this.LowBypass;
            return newNode;
        }

        /// <summary>
        /// Copies settings from another XOver through the wrapper properties; anything that is not
        /// an XOver, including null, is ignored. This instance keeps its own DeviceType and DevIP.
        /// </summary>
        public override void Paste(BaseParam param)
        {
            XOver node = param as XOver;
            if (node != null)
            {
                LowFreq = node.LowFreq;
                LowFilterType = node.LowFilterType;
                LowLevel = node.LowLevel;

                HighFilterType = node.HighFilterType;
                HighFreq = node.HighFreq;
                HighLevel = node.HighLevel;
                HighGain = node.HighGain;
                LowGain = node.LowGain;
                HighBypass = node.HighBypass;
                LowBypass = node.LowBypass;
            }
        }
    }
}
