/*
 * Holds one equalizer band's settings for a data-bound view and converts them to and from device
 * protocol structs. Freq, Gain, Q, Bypass and EQType are facades over NotifyValue fields that keep
 * the stored numbers: Gain and Q in hundredths, and Bypass inverted. The constructor subscribes to
 * those values, so a write made directly on a NotifyValue is re-raised under the facade's name. Q
 * and OCT are two views of one bandwidth and update each other, with a pair of flags guarding
 * against endless recursion. FillAudioStruct and FillParams choose the struct layout by
 * DeviceType, and FillParams sets Bypass last because the Gain, Freq and Q handlers force Bypass
 * to true.
 */
using DSP.Common;
using DSP.Protocol;
using SimpleMvvmToolkit;
using System;
using System.Windows.Media;

namespace DSP.Models
{
    /// <summary>
    /// Pairs the model with the eq_attr protocol struct; the Compile attributes below give each
    /// stored value a StructFieldIndex and display names in three languages.
    /// </summary>
    [RelaType(typeof(DSP.Protocol.DataStructs.eq_attr))]
    public class EQSection : NotifyData, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Width, Band, ChnnIndex and Dir are plain state; of these, only Width raises a change
        /// notification.
        /// </summary>
        int width;
        public int Width
        {
            get { return width; }
            set
            {
                width = value;
                NotifyPropertyChanged("Width");
            }
        }
        public int Band;
        public int ChnnIndex;
        public int Dir;

        /// <summary>
        /// The stored flag is the inverse of Bypass: N_Bypass.Value true means Bypass false.
        /// </summary>
        [Compile(StructFieldIndex = 2, ObjectFileName_En = "Active", ObjectFileName = "开关", ObjectFileName_Tw = "開關")]
        public NotifyValue<bool> N_Bypass = new NotifyValue<bool>();
        /// <summary>
        /// Every write raises Bypass here, and N_Bypass_PropertyChanged may raise it a second time
        /// when the inner value notifies.
        /// </summary>
        public bool Bypass
        {
            get
            {
                return !N_Bypass.Value;
            }
            set
            {
                N_Bypass.Value = !value;
                this.NotifyPropertyChanged("Bypass");
            }
        }

        /// <summary>
        /// Frequency is held as a short, so the Freq setter truncates fractions: 1000.7 is stored
        /// as 1000.
        /// </summary>
        [Compile(StructFieldIndex = 3, ObjectFileName_En = "Frequency", ObjectFileName = "频率", ObjectFileName_Tw = "頻率")]
        public NotifyValue<short> N_Freq = new NotifyValue<short>();

        /// <summary>
        /// Gain is stored multiplied by 100: Gain = 3.5 stores 350, and FillAudioStruct sends that
        /// number cast to short.
        /// </summary>
        [Compile(StructFieldIndex = 4, ObjectFileName_En = "Gain", ObjectFileName = "增益", ObjectFileName_Tw = "增益", DisplayDecimalOffset = 100)]
        public NotifyValue<float> N_Gain = new NotifyValue<float>();
        public float Gain
        {
            get { return N_Gain.Value/100; }
            set
            {
                N_Gain.Value = value * 100;
                NotifyPropertyChanged("Gain");
            }
        }

        

        /// <summary>
        /// Q is stored multiplied by 100, so Q = 0.71 is held as 71; the PEQ limits of 2..5000
        /// therefore mean Q 0.02..50.
        /// </summary>
        [Compile(StructFieldIndex = 5, ObjectFileName_En = "Q", ObjectFileName = "Q值", ObjectFileName_Tw = "Q值", DisplayDecimalOffset = 100)]
        public NotifyValue<float> N_Q = new NotifyValue<float>();

        /// <summary>
        /// Starts Hidden. This setter and the other display setters up to CanChangeGain notify even
        /// when the value is unchanged, unlike QVisible and OCTVisible.
        /// </summary>
        System.Windows.Visibility currentVisible = System.Windows.Visibility.Hidden;
        public System.Windows.Visibility CurrentVisible
        {
            get
            {
                return currentVisible;
            }
            set
            {
                currentVisible = value;
                NotifyPropertyChanged("CurrentVisible");
            }
        }

        /// <summary>
        /// Has no initializer, so it starts as Visibility.Visible, the enum's zero value.
        /// </summary>
        System.Windows.Visibility eqTypeVisibility;
        public System.Windows.Visibility EQTypeVisibility
        {
            get { return eqTypeVisibility; }
            set
            {
                eqTypeVisibility = value;
                NotifyPropertyChanged("EQTypeVisibility");
            }
        }

        Color gainColor;
        public Color GainColor
        {
            get
            {
                return gainColor;
            }
            set
            {
                gainColor = value;
                NotifyPropertyChanged("GainColor");
            }
        }

        /// <summary>
        /// Starts true.
        /// </summary>
        bool canChangeGain = true;
        public bool CanChangeGain
        {
            get
            {
                return canChangeGain;
            }
            set
            {
                canChangeGain = value;
                NotifyPropertyChanged("CanChangeGain");
            }
        }

        /// <summary>
        /// The getter widens the stored short to double; the setter truncates toward zero through
        /// the short cast.
        /// </summary>
        public double Freq
        {
            get
            { return N_Freq.Value; }
            set
            {
                N_Freq.Value = (short)value;
                NotifyPropertyChanged("Freq");
            }
        }
        public float Q
        {
            get { return (float)N_Q.Value/100; }
            set
            {
                // The flag tells the OCT setter, reached below, not to write Q back, which would
                // otherwise recurse between the two setters.
                isQChanging = true;
                // Only the upper bound is clamped here. A negative value makes ushort.Parse throw,
                // because the rounded text then starts with a minus sign.
                if (value > 50)
                {
                    value = 50;
                }
                // Rounds to whole hundredths before storing: 1.234 becomes 123.4, which is stored
                // as 123.
                N_Q.Value = ushort.Parse(Math.Round(value * 100, 0).ToString());
                // This step is skipped when the OCT setter is the caller, so the octave value just
                // assigned is not replaced by a round trip through Q.
                if (!isOCTChanging)
                {
                    // Solves Q = g/(g² − 1) for g = 2^(N/2), so N = log2(g²) is the bandwidth in
                    // octaves. For Q = 0.71, g ≈ 1.927, g² ≈ 3.714 and OCT ≈ 1.89.
                    double g = (1 + Math.Sqrt(1 + 4 * value * value)) / (2 * value);
                    double tmp = Math.Log(Math.Round(Math.Pow(g, 2), 5), 2);
                    // Falls back to 0.029 when the logarithm is not positive. That is about what
                    // the clamped maximum Q = 50 yields: g² ≈ 1.0202, giving ≈ 0.0289.
                    OCT = tmp > 0 ? tmp : 0.029;
                }
                NotifyPropertyChanged("Q");
                isQChanging = false;
            }
        }
        bool isQChanging = false;

        bool isOCTChanging = false;
        double oct;
        public double OCT
        {
            get { return oct; }
            set
            {
                // Equal values are ignored, so reassigning the same OCT neither recomputes Q nor
                // notifies.
                if (oct != value)
                {
                    isOCTChanging = true;
                    oct= value;
                    // This step is skipped when the Q setter started the change, since Q already
                    // holds the source value.
                    if (!isQChanging)
                    {
                        // Inverse of the Q setter's formula, Q = 2^(N/2)/(2^N − 1). OCT = 1 gives
                        // 1.41421/1, stored as 141. OCT = 0 divides by zero, and the Q setter
                        // clamps the resulting infinity to 50.
                        Q = (float)(Math.Round(Math.Sqrt(Math.Pow(2, value)), 5) / Math.Round((Math.Pow(2, value) - 1), 5));
                    }
                    NotifyPropertyChanged("OCT");
                    isOCTChanging = false;
                }
            }
        }

        /// <summary>
        /// Starts as peaking. The EQType setter raises EQType only when the numeric value actually
        /// changes.
        /// </summary>
        [Compile(StructFieldIndex = 6, ObjectFileName_En = "Filter Type", ObjectFileName = "滤波器类型", ObjectFileName_Tw = "濾波器類型")]
        public NotifyValue<short> N_EQType = new NotifyValue<short>(((short)Enum_EQType.eq_peaking_eq));
        public Enum_EQType EQType
        {
            get { return (Enum_EQType)N_EQType.Value; }
            set
            {
                if (N_EQType.Value != (short)value)
                {
                    N_EQType.Value = (short)value;
                    NotifyPropertyChanged("EQType");
                }
            }
        }

        /// <summary>
        /// Forwards each stored value's notifications under its facade name. The Gain, Freq and Q
        /// handlers also set Bypass to true (N_Bypass.Value false), so any change to those values,
        /// whether made through a facade or directly on the NotifyValue, leaves the band with
        /// Bypass true.
        /// </summary>
        public EQSection()
        {
            N_Gain.PropertyChanged += N_Gain_PropertyChanged;
            N_Freq.PropertyChanged += N_Freq_PropertyChanged;
            this.N_Q.PropertyChanged += N_Q_PropertyChanged;
            this.N_Bypass.PropertyChanged += N_Bypass_PropertyChanged;
            this.N_EQType.PropertyChanged += N_EQType_PropertyChanged;
            
        }

        private void N_EQType_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("EQType");
        }

        private void N_Bypass_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Bypass");
        }

        private void N_Q_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Q");
            Bypass = true;
        }

        private void N_Freq_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.NotifyPropertyChanged("Freq");
            Bypass = true;
        }

        private void N_Gain_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Gain");
            Bypass = true;
        }

        /// <summary>
        /// 复位参数
        /// </summary>
        public override void ResetParam()
        {
            // Bypass is assigned last so that it ends false, even though the Gain and Q handlers
            // set it to true.
            Gain = 0;
            Q = 20;
            Bypass = false;
        }

        /// <summary>
        /// 把参数转换为协议结构体
        /// </summary>
        /// <returns></returns>
        public override object FillAudioStruct()
        {
            // Chooses the struct type by DeviceType. All four layouts receive the same values:
            // stored hundredths for gain and q, the raw frequency, the type as a short, and bypass
            // 0 when Bypass is true, otherwise 1.
            switch (DeviceType)
            {
                case Config.EnumDeviceType.COUGAR:
                case Config.EnumDeviceType.JAGUAR:
                case Config.EnumDeviceType.SMART:
                    return new Protocol.DataStructs.eq_attr
                    {
                        bypass = (short)(Bypass ? 0 : 1),
                        freq = N_Freq.Value,
                        gain = (short)N_Gain.Value,
                        q = (short)N_Q.Value,
                        qtype = (short)EQType,
                    };
                case Config.EnumDeviceType.HDPRO:
                    return new Protocol.DataStructs_4aec.eq_attr
                    {
                        bypass = (short)(Bypass ? 0 : 1),
                        freq = N_Freq.Value,
                        gain = (short)N_Gain.Value,
                        q = (short)N_Q.Value,
                        qtype = (short)EQType,
                    };
                case Config.EnumDeviceType.ESSENTIAL:
                    return new Protocol.DataStructs_44DA.eq_attr
                    {
                        bypass = (short)(Bypass ? 0 : 1),
                        freq = N_Freq.Value,
                        gain = (short)N_Gain.Value,
                        q = (short)N_Q.Value,
                        qtype = (short)EQType,
                    };
                case Config.EnumDeviceType.NEXUS:
                    return new Protocol.DataStructs_64D.eq_attr
                    {
                        bypass = (short)(Bypass ? 0 : 1),
                        freq = N_Freq.Value,
                        gain = (short)N_Gain.Value,
                        q = (short)N_Q.Value,
                        qtype = (short)EQType,
                    };

            }
            // Device types not listed above yield null.
            return null;
        }

        /// <summary>
        /// 从协议结构体解析参数到现场
        /// </summary>
        /// <param name="Aud_struct"></param>
        public override void FillParams(object Aud_struct)
        {
            // The struct must match DeviceType's layout or the cast throws InvalidCastException;
            // for unlisted device types the section is left unchanged.
            switch (DeviceType)
            {
                case Config.EnumDeviceType.COUGAR:
                case Config.EnumDeviceType.JAGUAR:
                case Config.EnumDeviceType.SMART:
                    Protocol.DataStructs.eq_attr eq = (Protocol.DataStructs.eq_attr)Aud_struct;

                    // Values arrive in hundredths and pass through the facades, so Q is clamped to
                    // 50 and OCT is recomputed. The Gain, Freq and Q writes set Bypass true
                    // through the handlers, which is why bypass is applied last.
                    Gain = (float)eq.gain / 100;
                    Freq = eq.freq;
                    Q = (float)eq.q / 100;
                    EQType = (Enum_EQType)eq.qtype;
                    // Only 1 means not bypassed; 0 or any other number gives Bypass true.
                    Bypass = (eq.bypass == 1 ? false : true);
                    break;
                case Config.EnumDeviceType.HDPRO:
                    Protocol.DataStructs_4aec.eq_attr eq4aec = (Protocol.DataStructs_4aec.eq_attr)Aud_struct;
                    Gain = (float)eq4aec.gain / 100;
                    Freq = eq4aec.freq;
                    Q = (float)eq4aec.q / 100;
                    EQType = (Enum_EQType)eq4aec.qtype;
                    Bypass = (eq4aec.bypass == 1 ? false : true);
                    break;
                case Config.EnumDeviceType.ESSENTIAL:
                    Protocol.DataStructs_44DA.eq_attr eq44da = (Protocol.DataStructs_44DA.eq_attr)Aud_struct;
                    Gain = (float)eq44da.gain / 100;
                    Freq = eq44da.freq;
                    Q = (float)eq44da.q / 100;
                    EQType = (Enum_EQType)eq44da.qtype;
                    Bypass = (eq44da.bypass == 1 ? false : true);
                    break;
                case Config.EnumDeviceType.NEXUS:
                    Protocol.DataStructs_64D.eq_attr eq64d = (Protocol.DataStructs_64D.eq_attr)Aud_struct;
                    Gain = (float)eq64d.gain / 100;
                    Freq = eq64d.freq;
                    Q = (float)eq64d.q / 100;
                    EQType = (Enum_EQType)eq64d.qtype;
                    Bypass = (eq64d.bypass == 1 ? false : true);
                    break;
            }
        }
        #region INotifyPropertyChanged 成员

        /// <summary>
        /// Raised by NotifyPropertyChanged, which every facade setter and forwarding handler in
        /// this class calls.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        #endregion
        /// <summary>
        /// Starts as Visible, the enum's zero value; PEQ.QType switches it opposite to OCTVisible.
        /// </summary>
        System.Windows.Visibility qVisible;
        public System.Windows.Visibility QVisible
        {
            get { return qVisible; }
            set
            {
                if (qVisible != value)
                {
                    qVisible = value;
                    NotifyPropertyChanged("QVisible");
                }
            }
        }
        /// <summary>
        /// Starts Hidden, so a new section has Q visible and OCT hidden until PEQ.QType selects
        /// OCT.
        /// </summary>
        System.Windows.Visibility octVisible = System.Windows.Visibility.Hidden;
        public System.Windows.Visibility OCTVisible
        {
            get { return octVisible; }
            set
            {
                if (octVisible != value)
                {
                    octVisible = value;
                    NotifyPropertyChanged("OCTVisible");
                }
            }
        }
    }
}
