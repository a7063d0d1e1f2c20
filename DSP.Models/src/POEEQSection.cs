/*
 * Models one band of a parametric EQ for binding and for exchange with the poeEq_attr device
 * struct. The protocol values live in the NotifyValue fields, with gain and Q stored as hundredths
 * and the active flag stored as the inverse of Bypass; the public properties convert these to
 * display units. Changes reported by the gain, frequency and Q values are re-raised as property
 * notifications and set Bypass to true. Q and OCT are kept in step by converting between quality
 * factor and bandwidth in octaves, and two flags stop their setters from calling each other
 * without end.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows;
using static DSP.Protocol.DataStructs;
using DSP.Protocol;

namespace DSP.Models
{
    /// <summary>
    /// Names the struct type that FillAudioStruct builds and FillParams reads.
    /// </summary>
    [RelaType(typeof(poeEq_attr))]
    public class POEEQSection : NotifyData, INotifyPropertyChanged
    {
        #region properties
        private int width;
        [Compile(StructFieldIndex = 2, ObjectFileName_En = "Active", ObjectFileName = "开关")]
        public NotifyValue<bool> N_Bypass = new NotifyValue<bool>();
        [Compile(StructFieldIndex = 3, ObjectFileName_En = "Frequency", ObjectFileName = "频率")]
        public NotifyValue<short> N_Freq = new NotifyValue<short>();
        /// <summary>
        /// The DisplayDecimalOffset of 100 matches the factor that Gain and Q divide by.
        /// </summary>
        [Compile(StructFieldIndex = 4, ObjectFileName_En = "Gain", ObjectFileName = "增益", DisplayDecimalOffset = 100)]
        public NotifyValue<float> N_Gain = new NotifyValue<float>();
        [Compile(StructFieldIndex = 5, ObjectFileName_En = "Q", ObjectFileName = "Q值", DisplayDecimalOffset = 100)]
        public NotifyValue<float> N_Q = new NotifyValue<float>();
        [Compile(StructFieldIndex = 6, ObjectFileName_En = "Filter Type", ObjectFileName = "滤波器类型")]
        public NotifyValue<short> N_EQType = new NotifyValue<short>(6);

        public int Width
        {
            get
            {

                return this.width;
            }
            set
            {

                this.width = value;
                this.NotifyPropertyChanged("Width");
            }
        }
        public int Band;
        public int ChnnIndex;
        public int Dir;

        private Visibility currentVisible = Visibility.Hidden;
        private Visibility eqTypeVisibility;
        private Color gainColor;
        private bool canChangeGain = true;
        private double oct;
        private bool isQChanging = false;
        private bool isOCTChanging = false;        
        private Visibility qVisible;
        private Visibility octVisible = Visibility.Hidden;   
        #endregion


        #region param methods
        /// <summary>
        /// Inverted view of N_Bypass, which holds the active flag: setting Bypass to true stores
        /// false, so a bypassed band is an inactive one.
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
            }
        }

        /// <summary>
        /// The display gain is the stored value divided by 100: setting 3.5 stores 350, and a
        /// stored 350 reads back as 3.5.
        /// </summary>
        public float Gain
        {
            get
            {
                return this.N_Gain.Value / 100.0f;
            }
            set
            {

                this.N_Gain.Value = value * 100;
                this.NotifyPropertyChanged("Gain");
            }
        }

        public Visibility CurrentVisible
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
        public Visibility EQTypeVisibility
        {
            get
            {
                return eqTypeVisibility;
            }
            set
            {
                eqTypeVisibility = value;
                NotifyPropertyChanged("EQTypeVisibility");
            }
        }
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

        public double Freq
        {
            get { return this.N_Freq.Value; }
            // Casting to short truncates toward zero, so 1000.7 is stored as 1000.
            set
            {
                this.N_Freq.Value = (short)value;
                this.NotifyPropertyChanged("Freq");
            }
        }
        public float Q
        {
            get { return this.N_Q.Value / 100.0f; }
            // Clamps to at most 50 and stores Q times 100, rounded, so 1.414 becomes 141. Unless
            // the change came from OCT, it also derives the bandwidth in octaves. For Q = 1, b =
            // (1 + √5) / 2 ≈ 1.618, b² ≈ 2.618, and log2 of that gives OCT ≈ 1.389. The 0.029
            // fallback covers a result that is not positive. isQChanging stays set while OCT is
            // assigned, so the OCT setter does not write Q back.
            set
            {
                isQChanging = true;
                if (value > 50)
                {
                    value = 50;
                }
                N_Q.Value = short.Parse(Math.Round(value * 100, 0).ToString());
                if (!isOCTChanging)
                {
                    double b = (1 + (Math.Sqrt(1 + 4 * value * value))) / (2 * value);
                    double z = Math.Log(Math.Round(Math.Pow(b, 2), 5), 2);
                    OCT = z > 0 ? z : 0.029;
                }
                this.NotifyPropertyChanged("Q");
                isQChanging = false;
            }
        }

        public double OCT
        {
            get
            {
                return oct;
            }
            // Acts only on a changed value. Unless the change came from Q, it converts back with Q
            // = √(2^N) / (2^N − 1): for N ≈ 1.389, 2^N ≈ 2.618, so Q ≈ 1.618 / 1.618 = 1, the
            // inverse of the Q example. isOCTChanging stops Q from recomputing OCT during that
            // call.
            set
            {
                if (oct != value)
                {
                    isOCTChanging = true;

                    oct = value;
                    if (!isQChanging)
                        Q = (float)(Math.Round(Math.Sqrt(Math.Pow(2, value)), 5) / Math.Round(Math.Pow(2, value) - 1, 5));

                    this.NotifyPropertyChanged("OCT");
                    isOCTChanging = false;
                }
            }
        }

        public Enum_EQType EQType
        {
            get { return (Enum_EQType)N_EQType.Value; }
            set
            {
                // Compares the stored short with the enum's integer value, so assigning the
                // current type raises no notification.
                if (N_EQType.Value != (int)value)
                {
                    N_EQType.Value = (short)value;
                    this.NotifyPropertyChanged("EQType");
                }
            }
        }

        public Visibility QVisible
        {
            get
            {
                return qVisible;
            }
            set
            {
                if (qVisible != value)
                {
                    qVisible = value;
                    NotifyPropertyChanged("QVisible");
                }
            }
        }
        public Visibility OCTVisible
        {
            get
            {
                return octVisible;
            }
            set
            {
                if (octVisible != value)
                {
                    octVisible = value;
                    NotifyPropertyChanged("OCTVisible");
                }
            }
        }
        #endregion

        #region INotifyPropertyChanged members

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        /// <summary>
        /// Subscribes to each protocol value, so changes written straight to the NotifyValue fields
        /// reach bindings under the public property names.
        /// </summary>
        public POEEQSection()
            : base()
        {
            this.N_Gain.PropertyChanged += new PropertyChangedEventHandler(N_Gain_PropertyChanged);
            this.N_Freq.PropertyChanged += new PropertyChangedEventHandler(N_Freq_PropertyChanged);
            this.N_Q.PropertyChanged += new PropertyChangedEventHandler(N_Q_PropertyChanged);
            this.N_Bypass.PropertyChanged += new PropertyChangedEventHandler(N_Bypass_PropertyChanged);
            this.N_EQType.PropertyChanged += new PropertyChangedEventHandler(N_EQType_PropertyChanged);
        }

        void N_EQType_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.NotifyPropertyChanged("EQType");
        }

        void N_Bypass_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.NotifyPropertyChanged("Bypass");
        }

        /// <summary>
        /// Any reported change to Q, and likewise to frequency or gain in the handlers below, sets
        /// Bypass to true, which writes false to N_Bypass.
        /// </summary>
        void N_Q_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.NotifyPropertyChanged("Q");
            this.Bypass = true;
        }

        void N_Freq_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.NotifyPropertyChanged("Freq");
            this.Bypass = true;
        }

        void N_Gain_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.NotifyPropertyChanged("Gain");
            this.Bypass = true;
        }

        /// <summary>
        /// Bypass is assigned last because setting Gain and Q can force Bypass to true through the
        /// change handlers. Q resets to 20, and the Q setter derives a matching OCT from it.
        /// </summary>
        public override void ResetParam()
        {
            this.Gain = 0;
            this.Q = 20;
            this.Bypass = true;
        }

        /// <summary>
        /// Builds the wire struct from the raw stored values. bypass is 1 for an active band and 0
        /// for a bypassed one, gain and q stay in hundredths, and qtype is the enum value.
        /// </summary>
        public override object FillAudioStruct()
        {
            poeEq_attr a_struct = new poeEq_attr()
            {
                bypass = Bypass ? (short)0 : (short)1,
                freq = this.N_Freq.Value,
                gain = (short)this.N_Gain.Value,
                q = (short)this.N_Q.Value,
                qtype = (short)EQType,
            };

            return a_struct;
        }

        /// <summary>
        /// Inverse of FillAudioStruct. Gain and Q are divided by 100 because their setters multiply
        /// by 100 again, so a raw gain of 350 is stored back as 350. Bypass is assigned last so the
        /// struct's value wins over the Bypass = true the change handlers may set while gain,
        /// frequency and Q are written.
        /// </summary>
        public override void FillParams(object Aud_struct)
        {
            poeEq_attr a_struct = (poeEq_attr)Aud_struct;
            this.Gain = a_struct.gain / 100.0f;
            this.EQType = (Enum_EQType)a_struct.qtype;
            this.Freq = (double)a_struct.freq;
            this.Q = (float)a_struct.q / 100.0f;
            this.Bypass = a_struct.bypass == 0 ? true : false;
        }
    }
}
