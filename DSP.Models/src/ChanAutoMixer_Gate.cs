/*
 * Holds one channel's auto-mixer gate settings for a bindable view and converts them to and from
 * the protocol struct chanels_gate. Each device parameter sits in a NotifyValue wrapper, and the
 * constructor links each wrapper's change event to PropertyChanged under the matching view
 * property name. FillParams loads a received struct through the public properties, and
 * FillAudioStruct packs the wrapper values back into a new struct. Gain is stored scaled by 100,
 * and the meter levels take values scaled by 100 and clamp them to -72..0. ResetParam returns
 * everything to fixed defaults.
 */
using System;
using System.ComponentModel;
using DSP.Config;
using DSP.Protocol;
using System.Windows;
using DSP.Common;
using static DSP.Protocol.DataStructs;

namespace DSP.Models
{
    [RelaType(typeof(chanels))]
    public class ChanAutoMixer_Gate : NotifyData, INotifyPropertyChanged
    {
        #region 字段

        private Visibility visible = Visibility.Visible;
        private Visibility danteVisibility = Visibility.Collapsed;

        /// <summary>
        /// Unlike the parameters below, the name has no Compile attribute and is not written to or
        /// read from the protocol struct.
        /// </summary>
        public NotifyValue<string> N_ChanName = new NotifyValue<string>();

        /// <summary>
        /// The Compile attributes give each wrapper a struct field index, a Chinese and an English
        /// display name and, for gain, a display decimal offset of 100 that matches the scaling
        /// done in Gain.
        /// </summary>
        [Compile(StructFieldIndex = 10, ObjectFileName_En = "Active", ObjectFileName = "开关")]
        public NotifyValue<bool> N_Automatic = new NotifyValue<bool>();
        [Compile(StructFieldIndex = 11, ObjectFileName_En = "Mute", ObjectFileName = "静音")]
        public NotifyValue<bool> N_Mute = new NotifyValue<bool>();
        [Compile(StructFieldIndex = 12, ObjectFileName_En = "Gain", ObjectFileName = "增益", DisplayDecimalOffset = 100)]
        public NotifyValue<float> N_Gain = new NotifyValue<float>();
        [Compile(StructFieldIndex = 13, ObjectFileName_En = "Priority", ObjectFileName = "优先级")]
        public NotifyValue<short> N_Priority = new NotifyValue<short>();
        [Compile(StructFieldIndex = 14, ObjectFileName_En = "Default", ObjectFileName = "默认")]
        public NotifyValue<bool> N_Default = new NotifyValue<bool>();
        private bool isLevelReverse;
        private float inLevel;
        private float gainLevel;
        /// <summary>
        /// Passed as the sender when NDefaultPropertyChanged fires, so handlers can tell which
        /// channel became the default.
        /// </summary>
        public int ChanIndex;
        #endregion

        #region 函数

        /// <summary>
        /// Both meters start at the -72 floor directly, since the constructor sets the fields and
        /// skips the setters that divide by 100.
        /// </summary>
        public ChanAutoMixer_Gate()
        {
            inLevel = -72f;
            gainLevel = -72f;
            this.N_Gain.PropertyChanged += new PropertyChangedEventHandler(N_Gain_PropertyChanged);
            this.N_Automatic.PropertyChanged += new PropertyChangedEventHandler(N_Automatic_PropertyChanged);
            this.N_ChanName.PropertyChanged += new PropertyChangedEventHandler(N_ChanName_PropertyChanged);
            this.N_Mute.PropertyChanged += new PropertyChangedEventHandler(N_Mute_PropertyChanged);
            this.N_Priority.PropertyChanged += N_Priority_PropertyChanged;
            this.N_Default.PropertyChanged += N_Default_PropertyChanged;
        }

        private void N_Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("NDefault");
        }


        private void N_Priority_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Priority");
        }

        private void N_Mute_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Mute");
        }


        private void N_ChanName_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("ChanName");
        }

        /// <summary>
        /// One flag backs both Automatic and InverseAutomatic, so a change must notify both names
        /// for either binding to refresh.
        /// </summary>
        private void N_Automatic_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Automatic");
            NotifyPropertyChanged("InverseAutomatic");
        }

        private void N_Gain_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Gain");
        }
        #endregion

        #region 属性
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
        /// <summary>
        /// Visible and DanteVisibility notify only when the value actually changes, while Width
        /// notifies on every assignment.
        /// </summary>
        public Visibility Visible
        {
            get
            {
                return this.visible;
            }
            set
            {
                if (this.visible != value)
                {
                    this.visible = value;
                    this.NotifyPropertyChanged("Visible");
                }
            }
        }

        public Visibility DanteVisibility
        {
            get
            {
                return this.danteVisibility;
            }
            set
            {
                if (this.danteVisibility != value)
                {
                    this.danteVisibility = value;
                    this.NotifyPropertyChanged("DanteVisibility");
                }
            }
        }
        public string ChanName
        {
            get
            {
                return N_ChanName.Value;
            }
            set
            {
                N_ChanName.Value = value;
                this.NotifyPropertyChanged("ChanName");
            }
        }
        private int width;


        private string channelIndexName;

        public string ChannelIndexName
        {
            get { return channelIndexName; }
            set
            {
                channelIndexName = value;
                this.NotifyPropertyChanged("ChannelIndexName");
            }
        }

        public bool IsLevelReverse
        {
            get
            {
                return this.isLevelReverse;
            }
            set
            {
                this.isLevelReverse = value;
                this.NotifyPropertyChanged("IsLevelReverse");
            }
        }

        /// <summary>
        /// N_Gain holds the value multiplied by 100, the form the struct uses. Setting Gain to 2.5
        /// stores 250, and reading divides it back to 2.5.
        /// </summary>
        public float Gain
        {
            get
            {
                return N_Gain.Value / 100;
            }
            set
            {
                N_Gain.Value = value * 100;
                this.NotifyPropertyChanged("Gain");
            }
        }

        public bool Automatic
        {
            get
            {
                return N_Automatic.Value;
            }
            set
            {
                N_Automatic.Value = value;
                this.NotifyPropertyChanged("Automatic");
            }
        }

        /// <summary>
        /// Lets a view bind to the opposite of Automatic. Setting it true stores false in
        /// N_Automatic.
        /// </summary>
        public bool InverseAutomatic
        {
            get
            {
                return !N_Automatic.Value;
            }
            set
            {
                N_Automatic.Value = !value;
                this.NotifyPropertyChanged("InverseAutomatic");
            }
        }

        public bool Mute
        {
            get
            {
                return N_Mute.Value;
            }
            set
            {
                N_Mute.Value = value;
                this.NotifyPropertyChanged("Mute");
            }
        }

        /// <summary>
        /// 默认
        /// </summary>
        public bool NDefault
        {
            get
            {
                return N_Default.Value;
            }
            // The event fires only on a change from false to true, and it fires before N_Default
            // is updated, so a handler that reads NDefault still gets false. Setting true again,
            // or setting false, does not raise it.
            set
            {
                if (N_Default.Value != value)
                {
                    if (value == true)
                    {
                        if (this.NDefaultPropertyChanged != null)
                        {
                            NDefaultPropertyChanged(ChanIndex, null);
                        }
                    }
                }
                N_Default.Value = value;
                NotifyPropertyChanged("NDfault");
            }
        }

        public event EventHandler<NetEventArgs> NDefaultPropertyChanged;

        /// <summary>
        /// 优先级
        /// </summary>
        public short Priority
        {
            get
            {
                return N_Priority.Value;
            }
            set
            {
                N_Priority.Value = value;
                NotifyPropertyChanged("Priority");
            }
        }

        /// <summary>
        /// The incoming value is divided by 100 and clamped to -72..0. Passing -1234 stores -12.34,
        /// -7200 stores -72, -9000 is clamped to -72 and 150 (1.5) is clamped to 0.
        /// </summary>
        public float InLevel
        {
            get
            {
                return this.inLevel;
            }
            set
            {
                this.inLevel = (float)value / 100;
                if (this.inLevel < -72f)
                {
                    this.inLevel = -72f;
                }
                else if (this.inLevel > 0f)
                {
                    this.inLevel = 0f;
                }
                this.NotifyPropertyChanged("InLevel");
            }
        }

        /// <summary>
        /// Uses the same divide-by-100 and -72..0 clamp as InLevel, so -7200 stores -72.
        /// </summary>
        public float GainLevel
        {
            get
            {
                return this.gainLevel;
            }
            set
            {
                this.gainLevel = (float)value / 100;
                if (this.gainLevel < -72f)
                {
                    this.gainLevel = -72f;
                }
                else if (this.gainLevel > 0f)
                {
                    this.gainLevel = 0f;
                }
                this.NotifyPropertyChanged("GainLevel");
            }
        }
        #endregion

        #region 事件

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        /// <summary>
        /// Gain 0, priority 5, automatic, mute and default all off. The levels are passed as -7200
        /// because their setters divide by 100, which puts them at the -72 floor.
        /// </summary>
        public override void ResetParam()
        {
            this.Gain = 0;
            this.Priority = 5;
            this.Automatic = false;
            this.Mute = false;
            this.InLevel = -7200;
            this.GainLevel = -7200;
            NDefault = false;
        }

        /// <summary>
        /// Booleans become 1 or 0. The scaled gain is cast to short, which drops any fractional
        /// part, so a gain of 2.505 (250.5 stored) is sent as 250.
        /// </summary>
        public override object FillAudioStruct()
        {
            Protocol.DataStructs.chanels_gate Auto_Mixer_Gate = new Protocol.DataStructs.chanels_gate();
            Auto_Mixer_Gate.automatic = (short)(this.N_Automatic.Value ? 1 : 0);
            Auto_Mixer_Gate.gain = (short)this.N_Gain.Value;
            Auto_Mixer_Gate.mute = (short)(this.N_Mute.Value ? 1 : 0);
            Auto_Mixer_Gate.ndefault = (short)(this.N_Default.Value ? 1 : 0);
            Auto_Mixer_Gate.priority = this.N_Priority.Value;
            return Auto_Mixer_Gate;
        }




        /// <summary>
        /// The cast throws if Aud_struct is not a chanels_gate. The struct gain is divided by 100
        /// here and multiplied by 100 again in the Gain setter, so a struct value of -350 ends up
        /// as N_Gain -350 and Gain -3.5.
        /// </summary>
        public override void FillParams(object Aud_struct)
        {
            DSP.Protocol.DataStructs.chanels_gate Auto_Mixer_Gate = (DSP.Protocol.DataStructs.chanels_gate)Aud_struct;
            this.Gain = Auto_Mixer_Gate.gain / 100f;
            this.Priority = Auto_Mixer_Gate.priority;
            // Only a stored 1 reads as true. Any other value, including 2 or -1, reads as false.
            this.Automatic = Auto_Mixer_Gate.automatic == 1;
            this.Mute = Auto_Mixer_Gate.mute == 1;
            this.NDefault = Auto_Mixer_Gate.ndefault == 1;
            // The struct carries no meter levels, so both meters are reset to the -72 floor after
            // each load.
            this.InLevel = -7200;
            this.GainLevel = -7200;
        }
    }
}
