/*
 * Models a pair of shelving filters, each with an on flag, a gain, a Q and a frequency, and
 * converts them to and from the device structs. Each value lives in a NotifyValue field whose
 * Compile attribute gives its struct field index and display names. The double and bool properties
 * wrap those fields, scaling gain and Q by 100 and inverting the on flag. The constructor forwards
 * each field's change event under the wrapper name, so a change made either way reaches bindings.
 * FillAudioStruct and FillParams pick the struct type from DeviceType.
 */
using DSP.Common;
using DSP.Config;
using DSP.Protocol;
using static DSP.Protocol.DataStructs;
using SimpleMvvmToolkit;
using System.Net;

namespace DSP.Models
{
    [RelaType(typeof(tag_crossover))]
    public class InXOver : BaseParam
    {
        /// <summary>
        /// 低通开关
        /// </summary>
        public bool HighBypass
        {
            get 
            { 
                // HighBypass is the inverse of N_HighBypass: it reads true when the N_HighBypass
                // flag is false.
                return !N_HighBypass.Value; 
            }
            set
            {
                // N_HighBypass equals value exactly when the new HighBypass differs from the
                // current one. So this branch runs only on a real change, and setting the same
                // value twice does nothing and raises no event.
                if (N_HighBypass.Value == value)
                {
                    N_HighBypass.Value = !value;
                    if (value)
                    {
                        // Turning a bypass on stores true in byPassAll. The BypassAll getter
                        // recomputes from both flags, so that stored value only lasts until the
                        // next read.
                        BypassAll = true;
                    }
                    NotifyPropertyChanged("HighBypass");
                    NotifyPropertyChanged("ByPassAll");
                }
            }
        }
        /// <summary>
        /// 低通增益
        /// </summary>
        public double HighGain 
        {
            get
            {
                // Gain is held as a short in hundredths: a stored -450 reads as -4.5.
                return N_HighGain.Value *1.0f / 100;
            }
            set
            {
                // Converting a float to decimal keeps at most seven significant digits, so 2.35
                // becomes exactly 2.35m and then 235. The decimal-to-short cast truncates toward
                // zero and throws OverflowException outside -32768 to 32767, e.g. for a gain of
                // 400.
                N_HighGain.Value = (short)((decimal)(float)value * 100);
                NotifyPropertyChanged("HighGain");
            }
        }
        /// <summary>
        /// 低通Q值
        /// </summary>
        public double HighQ 
        {
            get
            {
                // Q uses the same hundredths scale: a stored 70 reads as 0.7.
                return N_HighQ.Value * 1.0f/ 100;
            }
            set
            {
                N_HighQ.Value = (short)((decimal)(float)value * 100);
                NotifyPropertyChanged("HighQ");
            }
        }
        /// <summary>
        /// 低通频率
        /// </summary>
        public short HighFreq
        {
            get
            {
                // Frequency passes through unscaled as the raw short, and ResetParam limits it to
                // 20 to 20000.
                return (N_HighFreq.Value);
            }
            set
            {
                N_HighFreq.Value = value;
                NotifyPropertyChanged("HighFreq");
            }
        }
        /// <summary>
        /// 高通开关
        /// </summary>
        public bool LowBypass
        {
            get
            {
                // Same inversion as HighBypass, applied to N_LowBypass.
                return !N_LowBypass.Value;
            }
            set
            {
                // Like HighBypass, this acts only when the new value differs from the current one.
                if (N_LowBypass.Value == value)
                {
                    N_LowBypass.Value = !value;
                    if (value)
                    {
                        BypassAll = true;
                    }
                    NotifyPropertyChanged("LowBypass");
                    NotifyPropertyChanged("ByPassAll");
                }
            }
        }
        private bool byPassAll = false;
        /// <summary>
        /// 全部Bypass
        /// </summary>
        public bool BypassAll
        {
            get
            {
                // Always derived from the two bypass properties on read, so it is true whenever
                // either of them is true.
                byPassAll = HighBypass || LowBypass;
                return byPassAll;
            }
            set
            {
                // Stores the value and notifies, but the next get overwrites it from HighBypass
                // and LowBypass.
                byPassAll = value;
                NotifyPropertyChanged("ByPassAll");
            }
        }
        /// <summary>
        /// 高通增益
        /// </summary>
        public double LowGain
        {
            get
            {
                // Same hundredths scale as HighGain.
                return N_LowGain.Value * 1.0f / 100;
            }
            set
            {
                N_LowGain.Value = (short)((decimal)(float)value * 100);
                NotifyPropertyChanged("LowGain");
            }
        }
        /// <summary>
        /// 高通Q值
        /// </summary>
        public double LowQ 
        {
            get
            {
                return N_LowQ.Value * 1.0f / 100;
            }
            set
            {
                N_LowQ.Value = (short)((decimal)(float)value * 100);
                NotifyPropertyChanged("LowQ");
            }
        }
        /// <summary>
        /// 高通频率
        /// </summary>
        public short LowFreq
        {
            get
            {
                return N_LowFreq.Value;
            }
            set
            {
                N_LowFreq.Value = value;
                NotifyPropertyChanged("LowFreq");
            }
        }
        /// <summary>
        /// The High* fields carry struct field indexes 17 to 20 and the Low* fields 1 to 4.
        /// DisplayDecimalOffset 100 matches the hundredths scaling that the wrapper properties
        /// apply to gain and Q.
        /// </summary>
        [Compile(StructFieldIndex = 17, ObjectFileName_En = "Active Lowpass", ObjectFileName = "低通开关", ObjectFileName_Tw = "低通開關")]
        public NotifyValue<bool> N_HighBypass = new NotifyValue<bool>();

        [Compile(StructFieldIndex = 20, ObjectFileName_En = "Lowpass Gain", ObjectFileName = "低通增益", ObjectFileName_Tw = "低通增益", DisplayDecimalOffset = 100)]
        public NotifyValue<short> N_HighGain = new NotifyValue<short>();

        [Compile(StructFieldIndex = 19, ObjectFileName_En = "Lowpass Q", ObjectFileName = "低架Q值", ObjectFileName_Tw = "低架Q值", DisplayDecimalOffset = 100)]
        public NotifyValue<short> N_HighQ = new NotifyValue<short>();

        [Compile(StructFieldIndex = 18, ObjectFileName_En = "Lowpass Frequency", ObjectFileName = "低架频率", ObjectFileName_Tw = "低架頻率")]
        public NotifyValue<short> N_HighFreq = new NotifyValue<short>();

        [Compile(StructFieldIndex = 1, ObjectFileName_En = "Active Highpass", ObjectFileName = "高通开关", ObjectFileName_Tw = "高通開關")]
        public NotifyValue<bool> N_LowBypass = new NotifyValue<bool>();

        [Compile(StructFieldIndex = 4, ObjectFileName_En = "Highpass Gain", ObjectFileName = "高通增益", ObjectFileName_Tw = "高通增益", DisplayDecimalOffset = 100)]
        public NotifyValue<short> N_LowGain = new NotifyValue<short>();

        [Compile(StructFieldIndex = 3, ObjectFileName_En = "Highpass Q", ObjectFileName = "高通Q值", ObjectFileName_Tw = "高通Q值", DisplayDecimalOffset = 100)]
        public NotifyValue<short> N_LowQ = new NotifyValue<short>();

        [Compile(StructFieldIndex = 2, ObjectFileName_En = "Highpass Frequency", ObjectFileName = "高通频率", ObjectFileName_Tw = "高通頻率")]
        public NotifyValue<short> N_LowFreq = new NotifyValue<short>();

        public InXOver()
        {
            // Each NotifyValue change is re-raised under the wrapper property name, so a value
            // written straight to a field still refreshes bindings on the wrapper.
            N_HighBypass.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_HighBypass_PropertyChanged);
            N_HighGain.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_HighGain_PropertyChanged);
            N_HighFreq.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_HighFreq_PropertyChanged);
            N_HighQ.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_HighQ_PropertyChanged);
            N_LowBypass.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_LowBypass_PropertyChanged);
            N_LowGain.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_LowGain_PropertyChanged);
            N_LowFreq.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_LowFreq_PropertyChanged);
            N_LowQ.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_LowQ_PropertyChanged);
        }

        void N_LowQ_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.NotifyPropertyChanged("LowQ");
        }

        void N_LowGain_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.NotifyPropertyChanged("LowGain");
        }

        void N_HighQ_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.NotifyPropertyChanged("HighQ");
        }

        void N_HighGain_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.NotifyPropertyChanged("HighGain");
        }

        void N_LowFreq_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.NotifyPropertyChanged("LowFreq");
        }

        void N_LowBypass_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Bypass changes also raise BypassAll, because its getter depends on both flags.
            this.NotifyPropertyChanged("LowBypass");
            NotifyPropertyChanged("BypassAll");
        }

        void N_HighFreq_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.NotifyPropertyChanged("HighFreq");
        }
        void N_HighBypass_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.NotifyPropertyChanged("HighBypass");
            NotifyPropertyChanged("BypassAll");
        }

        public override void ResetParam()
        {
            // Both shelves default to a frequency of 741. Gain limits are in hundredths, so -4500
            // to 1500 means -45 to +15. Q limits of 2 to 5000 mean 0.02 to 50, and frequency is
            // limited to 20 to 20000.
            HighFreq = 741;
            N_HighGain.Max = (int)(15.0f * 100);
            N_HighGain.Min = (int)(-45.0f * 100);


            N_HighFreq.Min = 20;
            N_HighFreq.Max = 20000;

            N_HighQ.Max = 5000;
            N_HighQ.Min = 2;

            LowFreq = 741;
            N_LowGain.Max = (int)(15.0f * 100);
            N_LowGain.Min = (int)(-45.0f * 100);

            N_LowFreq.Min = 20;
            N_LowFreq.Max = 20000;

            N_LowQ.Max = 5000;
            N_LowQ.Min = 2;
        }
        public override void InitParam(object param, object devIp)
        {
            // devIp is cast to IPAddress, so any other type throws InvalidCastException. The
            // remaining steps repeat ResetParam's defaults and limits.
            DevIP = (IPAddress)devIp;
            HighFreq = 741;
            N_HighGain.Max = (int)(15.0f*100);
            N_HighGain.Min = (int)(-45.0f*100);


            N_HighFreq.Min = 20;
            N_HighFreq.Max = 20000;

            N_HighQ.Max = 5000;
            N_HighQ.Min = 2;

            LowFreq = 741;
            N_LowGain.Max = (int)(15.0f * 100);
            N_LowGain.Min = (int)(-45.0f * 100);

            N_LowFreq.Min = 20;
            N_LowFreq.Max = 20000;

            N_LowQ.Max = 5000;
            N_LowQ.Min = 2;
        }
        public override object FillAudioStruct()
        {
            // Each device family has its own tag_highlowshelf type with the same fields. Any
            // DeviceType not listed here gets null.
            switch (DeviceType)
            {
                case EnumDeviceType.DSP1124Z:
                case EnumDeviceType.network:
                case EnumDeviceType.DSP1124PLUS:
                    DataStructs.tag_highlowshelf shelf = new DataStructs.tag_highlowshelf();
                    // The High* values go into lowshelf and the Low* values into highshelf. bypass
                    // is written as 0 when HighBypass is true and as 1 otherwise, which is the
                    // N_HighBypass flag as a number. Gain, Q and frequency are copied as the raw
                    // stored shorts, with no rescaling.
                    shelf.lowshelf.bypass = (short)(HighBypass ? 0 : 1);
                    shelf.lowshelf.freq = N_HighFreq.Value;
                    shelf.lowshelf.gain = N_HighGain.Value;
                    shelf.lowshelf.q = N_HighQ.Value;
                    shelf.highshelf.bypass = (short)(LowBypass ? 0 : 1);
                    shelf.highshelf.freq = N_LowFreq.Value;
                    shelf.highshelf.gain = N_LowGain.Value;
                    shelf.highshelf.q = N_LowQ.Value;
                    return shelf;
                case EnumDeviceType.DSP4AEC:
                    DataStructs_4aec.tag_highlowshelf shelf4Aec = new DataStructs_4aec.tag_highlowshelf();
                    shelf4Aec.lowshelf.bypass = (short)(HighBypass ? 0 : 1);
                    shelf4Aec.lowshelf.freq = N_HighFreq.Value;
                    shelf4Aec.lowshelf.gain = N_HighGain.Value;
                    shelf4Aec.lowshelf.q = N_HighQ.Value;
                    shelf4Aec.highshelf.bypass = (short)(LowBypass ? 0 : 1);
                    shelf4Aec.highshelf.freq = N_LowFreq.Value;
                    shelf4Aec.highshelf.gain = N_LowGain.Value;
                    shelf4Aec.highshelf.q = N_LowQ.Value;
                    return shelf4Aec;
                case EnumDeviceType.DSP6x6:
                    DataStructs_44DA.tag_highlowshelf shelf44DA = new DataStructs_44DA.tag_highlowshelf();
                    shelf44DA.lowshelf.bypass = (short)(HighBypass ? 0 : 1);
                    shelf44DA.lowshelf.freq = N_HighFreq.Value;
                    shelf44DA.lowshelf.gain = N_HighGain.Value;
                    shelf44DA.lowshelf.q = N_HighQ.Value;
                    shelf44DA.highshelf.bypass = (short)(LowBypass ? 0 : 1);
                    shelf44DA.highshelf.freq = N_LowFreq.Value;
                    shelf44DA.highshelf.gain = N_LowGain.Value;
                    shelf44DA.highshelf.q = N_LowQ.Value;
                    return shelf44DA;
                case EnumDeviceType.DSP8x8:
                    DataStructs_64D.tag_highlowshelf shelf64D = new DataStructs_64D.tag_highlowshelf();
                    shelf64D.lowshelf.bypass = (short)(HighBypass ? 0 : 1);
                    shelf64D.lowshelf.freq = N_HighFreq.Value;
                    shelf64D.lowshelf.gain = N_HighGain.Value;
                    shelf64D.lowshelf.q = N_HighQ.Value;
                    shelf64D.highshelf.bypass = (short)(LowBypass ? 0 : 1);
                    shelf64D.highshelf.freq = N_LowFreq.Value;
                    shelf64D.highshelf.gain = N_LowGain.Value;
                    shelf64D.highshelf.q = N_LowQ.Value;
                    return shelf64D;
            }
            return null;
        }
        public override void FillParams(object Aud_struct)
        {
            switch (DeviceType)
            {
                case EnumDeviceType.DSP1124Z:
                case EnumDeviceType.network:
                case EnumDeviceType.DSP1124PLUS:
                    // Aud_struct must be the struct type that matches DeviceType, otherwise the
                    // unboxing cast throws InvalidCastException. Any device type not listed here
                    // leaves all values unchanged.
                    DataStructs.tag_highlowshelf shelf = (DataStructs.tag_highlowshelf)Aud_struct;
                    // A bypass of 0 maps to HighBypass true and any other value to false,
                    // mirroring FillAudioStruct.
                    HighBypass = shelf.lowshelf.bypass == 0 ? true : false;
                    // Dividing by 100 and letting the setter multiply back round-trips the raw
                    // value, e.g. a gain of -450 becomes -4.5 and is stored again as -450.
                    this.HighGain = shelf.lowshelf.gain / 100.0f;
                    this.HighQ = shelf.lowshelf.q / 100.0f;
                    this.HighFreq = shelf.lowshelf.freq;

                    LowBypass = shelf.highshelf.bypass == 0 ? true : false;
                    this.LowGain = shelf.highshelf.gain / 100.0f;
                    this.LowQ = shelf.highshelf.q / 100.0f;
                    this.LowFreq = shelf.highshelf.freq;
                    break;
                case EnumDeviceType.DSP4AEC:
                    DataStructs_4aec.tag_highlowshelf shelf4Aec = (DataStructs_4aec.tag_highlowshelf)Aud_struct;
                    HighBypass = shelf4Aec.lowshelf.bypass == 0 ? true : false;
                    this.HighGain = shelf4Aec.lowshelf.gain / 100.0f;
                    this.HighQ = shelf4Aec.lowshelf.q / 100.0f;
                    this.HighFreq = shelf4Aec.lowshelf.freq;

                    LowBypass = shelf4Aec.highshelf.bypass == 0 ? true : false;
                    this.LowGain = shelf4Aec.highshelf.gain / 100.0f;
                    this.LowQ = shelf4Aec.highshelf.q / 100.0f;
                    this.LowFreq = shelf4Aec.highshelf.freq;
                    break;
                case EnumDeviceType.DSP8x8:
                    DataStructs_64D.tag_highlowshelf shelf64D = (DataStructs_64D.tag_highlowshelf)Aud_struct;
                    HighBypass = shelf64D.lowshelf.bypass == 0 ? true : false;
                    this.HighGain = shelf64D.lowshelf.gain / 100.0f;
                    this.HighQ = shelf64D.lowshelf.q / 100.0f;
                    this.HighFreq = shelf64D.lowshelf.freq;

                    LowBypass = shelf64D.highshelf.bypass == 0 ? true : false;
                    this.LowGain = shelf64D.highshelf.gain / 100.0f;
                    this.LowQ = shelf64D.highshelf.q / 100.0f;
                    this.LowFreq = shelf64D.highshelf.freq;
                    break;
                case EnumDeviceType.DSP6x6:
                    DataStructs_44DA.tag_highlowshelf shelf44DA = (DataStructs_44DA.tag_highlowshelf)Aud_struct;
                    HighBypass = shelf44DA.lowshelf.bypass == 0 ? true : false;
                    this.HighGain = shelf44DA.lowshelf.gain / 100.0f;
                    this.HighQ = shelf44DA.lowshelf.q / 100.0f;
                    this.HighFreq = shelf44DA.lowshelf.freq;

                    LowBypass = shelf44DA.highshelf.bypass == 0 ? true : false;
                    this.LowGain = shelf44DA.highshelf.gain / 100.0f;
                    this.LowQ = shelf44DA.highshelf.q / 100.0f;
                    this.LowFreq = shelf44DA.highshelf.freq;
                    break;

            }

        }
        public override BaseParam Copy()
        {
            // The new instance gets its own event wiring from the constructor. Only the eight
            // filter values are copied, not the limits or DevIP.
            var inXOver = new InXOver();
            inXOver.LowBypass = LowBypass;

            inXOver.LowFreq = LowFreq;
            inXOver.LowQ = LowQ;
            inXOver.LowGain = LowGain;
            inXOver.HighBypass = HighBypass;

            inXOver.HighGain = HighGain;
            inXOver.HighQ = HighQ;
            inXOver.HighFreq = HighFreq;
            return inXOver;
        }
        public override void Paste(BaseParam param)
        {
            // Anything that is not an InXOver, including null, is ignored.
            var inXOver = param as InXOver;
            if (inXOver != null)
            {
                // Bypass flags are pasted before the values, and each bypass setter raises its
                // events only if its flag actually changes.
                this.HighBypass = inXOver.HighBypass;
                this.LowBypass = inXOver.LowBypass;

                this.LowFreq = inXOver.LowFreq;
                this.LowGain = inXOver.LowGain;
                this.LowQ = inXOver.LowQ;

                this.HighGain = inXOver.HighGain;
                this.HighFreq = inXOver.HighFreq;
                this.HighQ = inXOver.HighQ;
            }
        }
    }
}
