/*
 * Models one DSP input channel for WPF binding and for exchange with the device. Raw values live
 * in NotifyValue fields in device units, with gain and test level in hundredths of a dB, and
 * wrapper properties convert them to display units and raise PropertyChanged under the names views
 * bind to. The constructor wires each raw field's own change event back to those names, so direct
 * writes to raw fields also refresh the view. FillParams reads a device-specific input_attr struct
 * into the wrappers and FillAudioStruct writes one back, with DeviceType choosing the struct. Gain
 * and mute edits raise GroupDataChanged, and the copy and paste commands move a channel's settings
 * through per-device clipboard lists in ParamManagerCollection.
 */
namespace DSP.Models
{
    using DSP.Common;
    using DSP.Config;
    using DSP.Models;
    using DSP.Protocol;
    using static DSP.Protocol.DataStructs;
    using static DSP.Protocol.DataStructs_4aec;
    using static DSP.Protocol.DataStructs_44DA;
    using static DSP.Protocol.DataStructs_64D;
    using SimpleMvvmToolkit;
    using System;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.ComponentModel;

    /// <summary>
    /// 输入通道
    /// </summary>
    [Serializable]
    [RelaType(typeof(DSP.Protocol.DataStructs.input_attr))]
    public class ChanInput : NotifyData, INotifyPropertyChanged, IChanViewData, IDataErrorInfo
    {
        #region 成员变量

        /// <summary>
        /// 自动混音跟随AEC模式
        /// </summary>
        AutoMixerCamFollowModel followModel;

        /// <summary>
        /// 会议系统
        /// </summary>
        MeetingSystemModel meetingSystem;

        /// <summary>
        /// 输入通道的输入通道方程的宽度
        /// </summary>
        private double width = 0.0;
        /// <summary>
        /// Backing value for DisHeight; its setter stores the value without raising any change
        /// notification.
        /// </summary>
        int disHeight;

        /// <summary>
        /// 分组索引，小于0表示不属于任何分组
        /// </summary>
        public int GroupIndex = -1;

        /// <summary>
        /// The N_Gain [增益].
        /// </summary>
        [Compile(StructFieldIndex = 1, ObjectFileName_En = "Gain", ObjectFileName = "增益", ObjectFileName_Tw = "增益", DisplayDecimalOffset = 100, type = "gain")]
        public NotifyValue<float> N_Gain = new NotifyValue<float>();

        /// <summary>
        /// The N_Min Gain [最小增益].
        /// </summary>
        [Compile(StructFieldIndex = 13, ObjectFileName_En = "Min Gain", ObjectFileName = "最小值", ObjectFileName_Tw = "最小值", DisplayDecimalOffset = 100)]
        public NotifyValue<float> N_MinGain = new NotifyValue<float>();
        /// <summary>
        /// The N_Max Gain [最大增益].
        /// </summary>
        [Compile(StructFieldIndex = 14, ObjectFileName_En = "Max Gain", ObjectFileName = "最大值", ObjectFileName_Tw = "最大值", DisplayDecimalOffset = 100)]
        public NotifyValue<float> N_MaxGain = new NotifyValue<float>();
        /// <summary>
        /// The N_Mute [静音].
        /// </summary>
        [Compile(StructFieldIndex = 2, ObjectFileName_En = "Mute", ObjectFileName = "静音", ObjectFileName_Tw = "靜音", type = "mute")]
        public NotifyValue<bool> N_Mute = new NotifyValue<bool>();
        /// <summary>
        /// The N_Phant [幻像供电].
        /// </summary>
        [Compile(StructFieldIndex = 4, ObjectFileName_En = "Phantom", ObjectFileName = "幻像供电", ObjectFileName_Tw = "幻像供電")]
        public NotifyValue<bool> N_Phant = new NotifyValue<bool>();
        /// <summary>
        /// The N_Phase [相位].
        /// </summary>
        [Compile(StructFieldIndex = 9, ObjectFileName_En = "Phase", ObjectFileName = "反相", ObjectFileName_Tw = "反相")]
        public NotifyValue<bool> N_Phase = new NotifyValue<bool>();
        /// <summary>
        /// The N_Sensitivity [灵敏度].
        /// </summary>
        [Compile(StructFieldIndex = 3, ObjectFileName_En = "Sensitivity", ObjectFileName = "灵敏度", ObjectFileName_Tw = "靈敏度")]
        public NotifyValue<short> N_Sensitivity = new NotifyValue<short>();
        /// <summary>
        /// The N_Name [名称].
        /// </summary>
        [Compile(StructFieldIndex = 8, ObjectFileName = "NONE", ObjectFileName_Tw = "NONE")]
        public NotifyValue<string> N_Name = new NotifyValue<string>();
        /// <summary>
        /// The N_Type [类型].
        /// </summary>
        [Compile(StructFieldIndex = 5, ObjectFileName_En = "Signal Type", ObjectFileName = "信号类型", ObjectFileName_Tw = "信號類型")]
        public NotifyValue<short> N_Type = new NotifyValue<short>();
        /// <summary>
        /// The N_Freq [频率].
        /// </summary>
        [Compile(StructFieldIndex = 6, ObjectFileName_En = "Frequency", ObjectFileName = "频率", ObjectFileName_Tw = "頻率")]
        public NotifyValue<short> N_Freq = new NotifyValue<short>();
        /// <summary>
        /// The N_Level [电平].测试信号用
        /// </summary>
        [Compile(StructFieldIndex = 7, ObjectFileName_En = "Level", ObjectFileName = "电平", ObjectFileName_Tw = "準位", DisplayDecimalOffset = 100)]
        public NotifyValue<short> N_Level = new NotifyValue<short>((short)-7200);   //dB*100
        /// <summary>
        /// The N_Level [浮点数电平].示波器电平
        /// </summary>
        public NotifyValue<float> N_FLevel = new NotifyValue<float>(-72);
        /// <summary>
        /// The N_Link[联动].
        /// </summary>
        [Compile(StructFieldIndex = 11, ObjectFileName_En = "Link", ObjectFileName = "联动", ObjectFileName_Tw = "聯動")]
        public NotifyValue<short> N_Link = new NotifyValue<short>((short)0);
        /// <summary>
        /// The N_Step [步长].
        /// </summary>
        [Compile(StructFieldIndex = 10, ObjectFileName_En = "Step", ObjectFileName = "步长", ObjectFileName_Tw = "步長", DisplayDecimalOffset = 100)]
        public NotifyValue<float> N_Step = new NotifyValue<float>(0);


        /// <summary>
        /// 联动通道，用于加载后解析与计算
        /// </summary>
        public NotifyValue<short> N_LinkedCh = new NotifyValue<short>();
        #endregion

        /// <summary>
        /// Raised by the ChanName setter after an accepted name has been stored and passed to the
        /// follow model, carrying this channel's ChanIndex and the new name; a name rejected for
        /// exceeding 15 UTF-8 bytes never raises it.
        /// </summary>
        public event EventHandler<InputChanNameChangedEventArgs> ChanNameChanged;

        #region 构造方法

        /// <summary>
        /// 初始化输入通道，设置取值范围并监听参数变化
        /// </summary>
        public ChanInput()
        {
            // Limits are given in the stored units: gain -7200 to 1200 is -72 dB to +12 dB, and
            // the test level spans -72 dB to 0 dB. The min and max gain fields get no limits of
            // their own here.
            N_Gain.Max = 1200;
            N_Gain.Min = -7200;
            N_Level.Min = -7200;
            N_Level.Max = 0;
            // Frequency bounds are in hertz, 20 Hz to 20 kHz.
            N_Freq.Min = 20;
            N_Freq.Max = 20000;
            // Each raw field's change event is forwarded to the wrapper name bound by views, so a
            // value written straight into an N_ field still refreshes the UI. N_Step, N_FLevel and
            // N_LinkedCh are not wired and raise nothing through this class.
            N_Gain.PropertyChanged += N_Gain_PropertyChanged;
            N_MinGain.PropertyChanged += N_MinGain_PropertyChanged;
            N_MaxGain.PropertyChanged += N_MaxGain_PropertyChanged;
            N_Freq.PropertyChanged += N_Freq_PropertyChanged;
            N_Level.PropertyChanged += N_Level_PropertyChanged;
            N_Mute.PropertyChanged += N_Mute_PropertyChanged;
            N_Name.PropertyChanged += N_Name_PropertyChanged;
            N_Phant.PropertyChanged += N_Phant_PropertyChanged;
            N_Sensitivity.PropertyChanged += N_Sensitivity_PropertyChanged;
            N_Type.PropertyChanged += N_Type_PropertyChanged;
            N_Link.PropertyChanged += N_Link_PropertyChanged;
            N_Phase.PropertyChanged += N_Phase_PropertyChanged;
        }

        /// <summary>
        /// Each handler below re-raises a raw field's change under the wrapper property name that
        /// views bind to.
        /// </summary>
        private void N_Phase_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Phase");
        }

        private void N_MaxGain_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("MaxGain");
        }

        private void N_MinGain_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("MinGain");
        }

        private void N_Link_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Link");
        }

        /// <summary>
        /// A type change can flip any of the seven mutually exclusive type flags, so all of them
        /// are re-announced together.
        /// </summary>
        private void N_Type_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("SinWave");
            NotifyPropertyChanged("WhiteNoise");
            NotifyPropertyChanged("PinkNoise");
            NotifyPropertyChanged("LineInput");
            NotifyPropertyChanged("AnalogInput");
            NotifyPropertyChanged("NetChannelA");
            NotifyPropertyChanged("NetChannelB");
        }

        /// <summary>
        /// Every SenN flag is derived from the single sensitivity value, so all seventeen are
        /// refreshed along with Sensitivity.
        /// </summary>
        private void N_Sensitivity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Sensitivity");
            NotifyPropertyChanged("Sen0");
            NotifyPropertyChanged("Sen1");
            NotifyPropertyChanged("Sen2");
            NotifyPropertyChanged("Sen3");
            NotifyPropertyChanged("Sen4");
            NotifyPropertyChanged("Sen5");
            NotifyPropertyChanged("Sen6");
            NotifyPropertyChanged("Sen7");
            NotifyPropertyChanged("Sen8");
            NotifyPropertyChanged("Sen9");
            NotifyPropertyChanged("Sen10");
            NotifyPropertyChanged("Sen11");
            NotifyPropertyChanged("Sen12");
            NotifyPropertyChanged("Sen13");
            NotifyPropertyChanged("Sen14");
            NotifyPropertyChanged("Sen15");
            NotifyPropertyChanged("Sen16");
        }

        private void N_Phant_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Phant");
        }

        /// <summary>
        /// Maps the raw name to the ChanName binding; CheckChanName is refreshed only by the
        /// ChanName setter, not here.
        /// </summary>
        private void N_Name_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("ChanName");
        }

        private void N_Mute_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Mute");
        }

        private void N_Level_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("TestLevel");
        }

        private void N_Freq_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Freq");
        }

        /// <summary>
        /// 增益变化时限制在最小值与最大值之间
        /// </summary>
        private void N_Gain_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Clamps the raw gain into the raw min and max limits, all in hundredths of a dB.
            // Example: min -7200, max 1200 and a gain set to 1500 ends at 1200. If min exceeds
            // max, the min branch wins because it is tested first. The write back to N_Gain.Value
            // may raise this handler again, but then the value is already in range and only the
            // notification runs.
            if (N_Gain.Value < N_MinGain.Value)
            {
                N_Gain.Value = N_MinGain.Value;
            }
            else if (N_Gain.Value > N_MaxGain.Value)
            {
                N_Gain.Value = N_MaxGain.Value;
            }
            NotifyPropertyChanged("Gain");
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises this class's own PropertyChanged event; the wrapper setters and the raw-field
        /// handlers all report their changes through this method.
        /// </summary>
        protected virtual void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region 属性方程

        /// <summary>
        /// 获取或设置通道方程的宽度
        /// </summary>
        public double Width
        {
            get { return this.width; }
            set
            {
                // Setting the same width again raises nothing; only a real change is announced.
                if (this.width != value)
                {
                    this.width = value;
                    NotifyPropertyChanged("Width");
                }
            }
        }

        public int DisHeight
        {
            get
            {
                return disHeight;
            }
            set { disHeight = value; }
        }
        /// <summary>
        /// 通道显示
        /// </summary>
        private Visibility visible = Visibility.Visible;
        /// <summary>
        /// 获取或设置通道显示或不显示
        /// </summary>
        public Visibility Visible
        {
            get { return this.visible; }
            set
            {
                if (this.visible != value)
                {
                    this.visible = value;
                    NotifyPropertyChanged("Visible");
                }
            }
        }

        /// <summary>
        /// Dante 可见性
        /// </summary>
        private Visibility danteVisibility = Visibility.Hidden;
        /// <summary>
        /// 获取或设置Dante可见性
        /// </summary>
        public Visibility DanteVisibility
        {
            get { return danteVisibility; }
            set
            {
                if (danteVisibility != value)
                {
                    danteVisibility = value;
                    // ReverseDanteVisibility is kept as the opposite: Visible maps to Collapsed,
                    // while Hidden or Collapsed maps to Visible. It is updated before
                    // DanteVisibility itself is announced.
                    ReverseDanteVisibility = value == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
                    NotifyPropertyChanged("DanteVisibility");
                }
            }
        }

        /// <summary>
        /// 反转Dante可见性
        /// </summary>
        private Visibility reverseDanteVisibility = Visibility.Visible;
        /// <summary>
        /// 获取或设置Dante可见性
        /// </summary>
        public Visibility ReverseDanteVisibility
        {
            get { return reverseDanteVisibility; }
            set
            {
                if (reverseDanteVisibility != value)
                {
                    reverseDanteVisibility = value;
                    NotifyPropertyChanged("ReverseDanteVisibility");
                }
            }
        }


        /// <summary>
        /// 联动按钮显示
        /// </summary>
        private Visibility linkVisible;
        /// <summary>
        /// 获取或设置联动按钮显示或不显示
        /// </summary>
        public Visibility LinkVisible
        {
            get { return linkVisible; }
            set
            {
                // Unlike Width or Visible, this setter notifies even when the value is unchanged.
                linkVisible = value;
                this.NotifyPropertyChanged("LinkVisible");
            }
        }

        /// <summary>
        /// 获取或设置联动
        /// </summary>
        public bool Link
        {
            // Only a raw value of exactly 1 counts as linked; any other short reads as false.
            get { return N_Link.Value == 1 ? true : false; }
            set
            {
                // Writes 1 or 0; the N_Link handler also raises Link, so a bound view may receive
                // the Link notification twice.
                N_Link.Value = value ? (short)1 : (short)0;
                NotifyPropertyChanged("Link");
            }
        }

        /// <summary>
        /// 设置反相
        /// </summary>
        public bool Phase
        {
            get { return N_Phase.Value; }
            set
            {
                this.N_Phase.Value = value;
                this.NotifyPropertyChanged("Phase");
            }
        }

        /// <summary>
        /// 输入通道的序号。即编号的通道方程的在屏幕上。
        /// </summary>
        private int chanIndex;
        /// <summary>
        /// 获取或设置输入通道
        /// </summary>
        public int ChanIndex
        {
            get { return this.chanIndex; }
            set
            {
                // The stored index is zero-based and the displayed number is one higher, e.g.
                // index 0 shows as channel 1. ChanIndex notifies on every set, while ChanIndexDis
                // notifies only when its value actually changes.
                this.chanIndex = value;
                this.ChanIndexDis = value + 1;
                this.NotifyPropertyChanged("ChanIndex");
            }
        }
        /// <summary>
        /// 输入通道的索引号。即实际显示的通道号。
        /// </summary>
        private int chanIndexDis;
        /// <summary>
        /// 获取或设置输入通道的编号。即显示的通道号。
        /// </summary>
        public int ChanIndexDis
        {
            get { return this.chanIndexDis; }
            set
            {
                if (this.chanIndexDis != value)
                {
                    this.chanIndexDis = value;
                    this.NotifyPropertyChanged("ChanIndexDis");
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the Channel.
        /// </summary>
        /// <value>The name of the chan.</value>
        public string ChanName
        {
            get
            {
                return N_Name.Value;
            }
            set
            {
                /*
                 * 教学机修改中英文输入通道显示的字符问题。原来的中文是5个字，现在修改成15个字符，不管是中文还是英文或数字都是15个字符
                 **/
                if (value != null && Encoding.UTF8.GetByteCount(value) > 15) return;

                // Names over 15 UTF-8 bytes were already refused just above, with no change and no
                // notification; a CJK character takes 3 bytes, so five fit and a sixth is refused.
                // Null and empty both become an empty string here.
                if (string.IsNullOrEmpty(value))
                {
                    value = "";
                }
                // The accepted name is mirrored into checkChanName so the IDataErrorInfo check
                // sees the same text.
                N_Name.Value = value;
                checkChanName = value;

                // The follow model and meeting system are looked up lazily from the shared
                // parameter manager keyed by DevIP and then cached, so a manager entry for DevIP
                // must exist before the first name is set.
                if (this.followModel == null)
                {
                    this.followModel = ParamManagerCollection.DicParamManager[this.DevIP].automixerFollowModel;
                }

                if (this.meetingSystem == null)
                {
                    this.meetingSystem = ParamManagerCollection.DicParamManager[this.DevIP].meetingSystemFollowModel;
                }

                // Pushes the new name to the follow model under the zero-based channel index.
                followModel.SetChannelName(this.chanIndex, value, false);

                if (ChanNameChanged != null)
                {
                    InputChanNameChangedEventArgs arg = new InputChanNameChangedEventArgs();
                    arg.ChanIndex = ChanIndex;
                    arg.ChanName = value;
                    ChanNameChanged(this, arg);
                }

                // Both names are announced because checkChanName was written through its field
                // rather than its own setter.
                NotifyPropertyChanged("ChanName");
                NotifyPropertyChanged("CheckChanName");
            }
        }

        /// <summary>
        /// 检查ChanName的合法性。
        /// </summary>
        private string checkChanName = string.Empty;
        /// <summary>
        /// Gets the check name of the chan.
        /// </summary>
        public string CheckChanName
        {
            get { return this.checkChanName; }
            set
            {
                // Writing CheckChanName directly skips the 15-byte rejection in ChanName, so this
                // is the path by which an over-long entry can exist and be reported by the indexer
                // below.
                this.checkChanName = value;
                this.NotifyPropertyChanged("CheckChanName");
            }
        }
        /// <summary>
        /// Gets an error message indicating what is wrong with this object.
        /// </summary>
        /// <value></value>
        /// <returns>An error message indicating what is wrong with this object. The default is an empty string ("").</returns>
        public string Error
        {
            // No object-level error is ever reported; validation happens per property through the
            // indexer.
            get { return string.Empty; }
        }
        /// <summary>
        /// Gets the error message for the property with the given name.
        /// </summary>
        /// <param name="columnName"></param>
        /// <value></value>
        /// <returns>The error message for the property. The default is an empty string ("").</returns>
        public string this[string columnName]
        {
            get
            {
                string result = string.Empty;
                // Only CheckChanName is validated; every other column returns an empty string. The
                // message states the 15-character limit with each Chinese character counting as 3,
                // which matches the UTF-8 byte count test.
                if (columnName == "CheckChanName")
                {
                    if (Encoding.UTF8.GetByteCount(this.CheckChanName) > 15)
                    {
                        result = "长度不能超过15个字符,每个汉字占3个字符";
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets or sets the 增益. [增益]
        /// </summary>
        /// <value>The 增益.</value>
        public float Gain
        {
            get
            {
                // The raw gain is rounded to a whole number of hundredths by Convert.ToInt32,
                // which rounds half to even, before dividing; a raw 350.6 reads back as 3.51 dB.
                return Convert.ToInt32(N_Gain.Value) / 100f;
            }
            set
            {
                // The comparison is done in raw units, so setting 3.5 when the raw value is
                // already 350 does nothing: no write, no notification and no GroupDataChanged.
                if (N_Gain.Value != value * 100)
                {
                    //增益值改变让GroupIndex不等于-1的相应设定改变 不然会出现问题
                    if (this.GroupIndex >= 0)
                    {
                        ParamManagerCollection.DicParamManager[DevIP].IsGroupValueChanged = true;
                        // Writing N_Gain triggers the clamp handler, so the stored value may end
                        // at the min or max limit rather than at value times 100.
                        N_Gain.Value = value * 100;
                        ParamManagerCollection.DicParamManager[DevIP].IsGroupValueChanged = false;
                    }
                    else
                    {
                        N_Gain.Value = value * 100;
                    }
                    NotifyPropertyChanged("Gain");
                    // GroupDataChanged carries "gain" to say which parameter moved, and it fires
                    // for ungrouped channels as well.
                    if (this.GroupDataChanged != null)
                    {
                        NetEventArgs arg = new NetEventArgs();
                        arg.obj = "gain";
                        GroupDataChanged(this, arg);
                    }
                }
            }
        }
        /// <summary>
        /// Raised by Gain and Mute with NetEventArgs.obj set to "gain" or "mute".
        /// </summary>
        public event EventHandler<NetEventArgs> GroupDataChanged;
        /// <summary>
        /// Gets or sets the 最小值. [最小值]
        /// </summary>
        /// <value>The min gain.</value>
        public float MinGain
        {
            // This is float division, so a raw -7250 reads as -72.5 dB.
            get { return N_MinGain.Value / 100; }
            set
            {
                // The gain is lifted to the new minimum before the minimum itself is stored, so
                // the clamp in the N_Gain handler still checks against the old limits. Example:
                // limits -72 to 12 and gain 0, then MinGain = 5 sets Gain to 5 (raw 500, inside
                // the old range) and afterwards stores the minimum as 500.
                if (Gain < value)
                {
                    Gain = value;
                }
                N_MinGain.Value = value * 100;
                NotifyPropertyChanged("MinGain");
                NotifyPropertyChanged("GainLimitStr");
            }
        }
        /// <summary>
        /// Gets or sets the 最大值. [最大值]
        /// </summary>
        /// <value>The max gain.</value>
        public float MaxGain
        {
            get { return N_MaxGain.Value / 100; }
            set
            {
                // Here the maximum is stored first, so when the gain is lowered afterwards the
                // clamp already uses the new limit. Example: max 12 and gain 10, then MaxGain = 6
                // stores 600 and sets Gain to 6.
                N_MaxGain.Value = value * 100;
                if (Gain > value)
                {
                    Gain = value;
                }
                NotifyPropertyChanged("MaxGain");
                NotifyPropertyChanged("GainLimitStr");
            }
        }
        /// <summary>
        /// Gets the gain limit string.
        /// </summary>
        /// <value>The gain limit string.</value>
        public string GainLimitStr
        {
            get
            {
                // The labels come from the application resources max_gain and min_gain.
                // TryFindResource returns null for a missing key, so both keys must exist. Values
                // use one decimal and invariant culture, e.g. min -72 and max 12 give the min
                // label, ":-72.0 ", the max label and ":12.0".
                string max = Application.Current.TryFindResource("max_gain").ToString();
                string min = Application.Current.TryFindResource("min_gain").ToString();
                return min + ":" + MinGain.ToString("F1", System.Globalization.CultureInfo.InvariantCulture) + " " + max + ":" + MaxGain.ToString("F1", System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Gets or sets the step.
        /// 百分号的长度，0.1表示调节时增益每次增减10%。
        /// </summary>
        /// <value>The step.</value>
        public float Step
        {
            get
            {
                // Stored times 100 and read back divided by 100, so a step of 0.1 is kept as 10.
                return N_Step.Value / 100;
            }
            set
            {
                N_Step.Value = value * 100;
                NotifyPropertyChanged("Step");
            }
        }

        /// <summary>
        /// Gets or sets the 静音. [静音]
        /// </summary>
        /// <value>The mute.</value>
        public bool Mute
        {
            get { return N_Mute.Value; }
            set
            {
                // Uses the same grouped-write flag handling as Gain, but with no unchanged-value
                // check: every set notifies and raises GroupDataChanged with "mute".
                if (this.GroupIndex >= 0)
                {
                    ParamManagerCollection.DicParamManager[DevIP].IsGroupValueChanged = true;
                    N_Mute.Value = value;
                    ParamManagerCollection.DicParamManager[DevIP].IsGroupValueChanged = false;
                }
                else
                {
                    N_Mute.Value = value;
                }
                NotifyPropertyChanged("Mute");
                if (this.GroupDataChanged != null)
                {
                    NetEventArgs arg = new NetEventArgs();
                    arg.obj = "mute";
                    GroupDataChanged(this, arg);
                }
            }
        }
        /// <summary>
        /// Gets or sets the 幻像供电. [幻像供电]
        /// </summary>
        /// <value>The phant.</value>
        public bool Phant
        {
            get { return N_Phant.Value; }
            set
            {
                N_Phant.Value = value;
                NotifyPropertyChanged("Phant");
            }
        }

        /// <summary>
        /// 麦克风程序（DSP.Main）所连接设备的名称
        /// </summary>
        public string MicName { get; set; }

        /// <summary>
        /// Gets or sets the 灵敏度. [灵敏度]
        /// </summary>
        /// <value>The sensitivity.</value>
        public short Sensitivity
        {
            get { return N_Sensitivity.Value; }
            set
            {
                // Any short is stored. Only 0 to 16 select a SenN flag, and that flag writes the
                // same value again; an out-of-range value leaves every SenN false.
                N_Sensitivity.Value = value;
                switch (value)
                {
                    case 0: Sen0 = true; break;
                    case 1: Sen1 = true; break;
                    case 2: Sen2 = true; break;
                    case 3: Sen3 = true; break;
                    case 4: Sen4 = true; break;
                    case 5: Sen5 = true; break;
                    case 6: Sen6 = true; break;
                    case 7: Sen7 = true; break;
                    case 8: Sen8 = true; break;
                    case 9: Sen9 = true; break;
                    case 10: Sen10 = true; break;
                    case 11: Sen11 = true; break;
                    case 12: Sen12 = true; break;
                    case 13: Sen13 = true; break;
                    case 14: Sen14 = true; break;
                    case 15: Sen15 = true; break;
                    case 16: Sen16 = true; break;
                }
                // All seventeen flags are re-announced because selecting one clears whichever was
                // selected before.
                NotifyPropertyChanged("Sensitivity");
                NotifyPropertyChanged("Sen0");
                NotifyPropertyChanged("Sen1");
                NotifyPropertyChanged("Sen2");
                NotifyPropertyChanged("Sen3");
                NotifyPropertyChanged("Sen4");
                NotifyPropertyChanged("Sen5");
                NotifyPropertyChanged("Sen6");
                NotifyPropertyChanged("Sen7");
                NotifyPropertyChanged("Sen8");
                NotifyPropertyChanged("Sen9");
                NotifyPropertyChanged("Sen10");
                NotifyPropertyChanged("Sen11");
                NotifyPropertyChanged("Sen12");
                NotifyPropertyChanged("Sen13");
                NotifyPropertyChanged("Sen14");
                NotifyPropertyChanged("Sen15");
                NotifyPropertyChanged("Sen16");
            }
        }
        public bool Sen0
        {
            // Radio-style flag: it reads true only for sensitivity 0.
            get { return N_Sensitivity.Value == 0; }
            set
            {
                // Assigning true selects sensitivity 0. Assigning false leaves the value untouched
                // and only notifies. Sen1 to Sen16 follow the same pattern with their own index.
                if (value) N_Sensitivity.Value = 0;
                NotifyPropertyChanged("Sen0");
            }
        }
        public bool Sen1
        {
            get { return N_Sensitivity.Value == 1; }
            set
            {
                if (value) N_Sensitivity.Value = 1;
                NotifyPropertyChanged("Sen1");
            }
        }
        public bool Sen2
        {
            get { return N_Sensitivity.Value == 2; }
            set
            {
                if (value) this.N_Sensitivity.Value = 2;
                this.NotifyPropertyChanged("Sen2");
            }
        }
        public bool Sen3
        {
            get { return N_Sensitivity.Value == 3; }
            set
            {
                if (value) this.N_Sensitivity.Value = 3;
                this.NotifyPropertyChanged("Sen3");
            }
        }
        public bool Sen4
        {
            get { return N_Sensitivity.Value == 4; }
            set
            {
                if (value) this.N_Sensitivity.Value = 4;
                this.NotifyPropertyChanged("Sen4");
            }
        }
        public bool Sen5
        {
            get { return N_Sensitivity.Value == 5; }
            set
            {
                if (value) this.N_Sensitivity.Value = 5;
                this.NotifyPropertyChanged("Sen5");
            }
        }
        public bool Sen6
        {
            get { return N_Sensitivity.Value == 6; }
            set
            {
                if (value) this.N_Sensitivity.Value = 6;
                this.NotifyPropertyChanged("Sen6");
            }
        }
        public bool Sen7
        {
            get { return N_Sensitivity.Value == 7; }
            set
            {
                if (value) this.N_Sensitivity.Value = 7;
                this.NotifyPropertyChanged("Sen7");
            }
        }
        public bool Sen8
        {
            get { return N_Sensitivity.Value == 8; }
            set
            {
                if (value) this.N_Sensitivity.Value = 8;
                this.NotifyPropertyChanged("Sen8");
            }
        }
        public bool Sen9
        {
            get { return N_Sensitivity.Value == 9; }
            set
            {
                if (value) this.N_Sensitivity.Value = 9;
                this.NotifyPropertyChanged("Sen9");
            }
        }
        public bool Sen10
        {
            get { return N_Sensitivity.Value == 10; }
            set
            {
                if (value) this.N_Sensitivity.Value = 10;
                this.NotifyPropertyChanged("Sen10");
            }
        }
        public bool Sen11
        {
            get { return N_Sensitivity.Value == 11; }
            set
            {
                if (value) this.N_Sensitivity.Value = 11;
                this.NotifyPropertyChanged("Sen11");
            }
        }
        public bool Sen12
        {
            get { return N_Sensitivity.Value == 12; }
            set
            {
                if (value) this.N_Sensitivity.Value = 12;
                this.NotifyPropertyChanged("Sen12");
            }
        }
        public bool Sen13
        {
            get { return N_Sensitivity.Value == 13; }
            set
            {
                if (value) this.N_Sensitivity.Value = 13;
                this.NotifyPropertyChanged("Sen13");
            }
        }
        public bool Sen14
        {
            get { return N_Sensitivity.Value == 14; }
            set
            {
                if (value) this.N_Sensitivity.Value = 14;
                this.NotifyPropertyChanged("Sen14");
            }
        }
        public bool Sen15
        {
            get { return N_Sensitivity.Value == 15; }
            set
            {
                if (value) this.N_Sensitivity.Value = 15;
                this.NotifyPropertyChanged("Sen15");
            }
        }
        public bool Sen16
        {
            get { return N_Sensitivity.Value == 16; }
            set
            {
                if (value) this.N_Sensitivity.Value = 16;
                this.NotifyPropertyChanged("Sen16");
            }
        }

        /// <summary>
        /// 获取或设置示波器通道的电平，范围-72dB～0dB，调节步宽0.1
        /// </summary>
        private float level = -72.0f;
        /// <summary>
        /// Gets or sets the level.
        /// </summary>
        /// <value>The level.</value>
        public float Level
        {
            // Reads return N_FLevel in dB, but the setter takes hundredths, so Level = -7200
            // stores -72.
            get { return this.N_FLevel.Value; }
            set
            {
                // Values above 0 after the division are capped, e.g. 500 becomes 5 and then 0.
                this.N_FLevel.Value = (float)(value / 100);
                if (N_FLevel.Value > 0)
                {
                    N_FLevel.Value = 0;
                }
                this.NotifyPropertyChanged("Level");
            }
        }
        /// <summary>
        /// Gets or sets the 电平. [电平]
        /// </summary>
        /// <value>The level.</value>
        public float TestLevel
        {
            get
            {
                // Raw N_Level holds hundredths of a dB, so the getter divides by 100f; a raw -1250
                // reads as -12.5.
                return N_Level.Value / 100f;
            }
            set
            {
                // The cast truncates toward zero, so -12.345 becomes -1234 and reads back as
                // -12.34.
                N_Level.Value = (short)(value * 100);
                NotifyPropertyChanged("TestLevel");
            }
        }
        public bool LineInput
        {
            // True for types 1 to 3, the three generator types. Setting true picks 1 (sine), and
            // setting false changes nothing and only notifies.
            get { return N_Type.Value > 0 && N_Type.Value < 4; }
            set
            {
                if (value) N_Type.Value = 1;
                NotifyPropertyChanged("SinWave");
                NotifyPropertyChanged("WhiteNoise");
                NotifyPropertyChanged("PinkNoise");
                NotifyPropertyChanged("LineInput");
            }
        }
        public bool AnalogInput
        {
            // Type 0; like the other type flags, only an assignment of true writes the stored
            // value.
            get { return N_Type.Value == 0; }
            set
            {
                if (value) N_Type.Value = 0;
                NotifyPropertyChanged("AnalogInput");
            }
        }
        public bool SinWave
        {
            get { return N_Type.Value == 1; }
            set
            {
                if (value) N_Type.Value = 1;
                NotifyPropertyChanged("SinWave");
            }
        }
        public bool WhiteNoise
        {
            get { return N_Type.Value == 2; }
            set
            {
                if (value) N_Type.Value = 2;
                NotifyPropertyChanged("WhiteNoise");
            }
        }
        public bool PinkNoise
        {
            get { return N_Type.Value == 3; }
            set
            {
                if (value) N_Type.Value = 3;
                NotifyPropertyChanged("PinkNoise");
            }
        }
        /// <summary>
        /// The N_Type NetCHA[类型].
        /// </summary>
        public bool NetChannelA
        {
            // Type 4; FillParams maps a raw 4 to this flag only for the standard and 4AEC device
            // families.
            get { return N_Type.Value == 4; }
            set
            {
                if (value) N_Type.Value = 4;
                NotifyPropertyChanged("NetChannelA");
            }
        }
        /// <summary>
        /// The N_Type NetCHB[类型].
        /// </summary>
        public bool NetChannelB
        {
            // Type 5; decoded by FillParams for the same device families as NetChannelA.
            get { return N_Type.Value == 5; }
            set
            {
                if (value) N_Type.Value = 5;
                NotifyPropertyChanged("NetChannelB");
            }
        }
        /// <summary>
        /// Gets or sets the 频率. [频率]
        /// </summary>
        /// <value>The freq.</value>
        public short Freq
        {
            get { return N_Freq.Value; }
            set
            {
                // Stored in hertz, inside the 20 to 20000 bounds set by the constructor.
                N_Freq.Value = value;
                NotifyPropertyChanged("Freq");
            }
        }
        /// <summary>
        /// 获取或设置通道是否能粘贴
        /// </summary>
        private bool isCanPaste;
        /// <summary>
        /// 获取或设置通道是否能粘贴
        /// </summary>
        public bool IsCanPaste
        {
            get
            {
                // Recomputed on every read from the device's AllChanDataClipboardList, so a value
                // written through the setter lasts only until the next read.
                isCanPaste = ParamManagerCollection.DicParamManager[this.DevIP].AllChanDataClipboardList.Count > 0;
                return isCanPaste;
            }
            set
            {
                isCanPaste = value;
                NotifyPropertyChanged("IsCanPaste");
            }
        }

        /// <summary>
        /// For disabling controls
        /// </summary>
        private bool isEnableA = true;
        /// <summary>
        /// For disabling controls(Part A for unique considered, example Volume Button)
        /// </summary>
        public bool IsEnableA
        {
            get
            {
                return isEnableA;
            }
            set
            {
                isEnableA = value;
                NotifyPropertyChanged("IsEnableA");
            }
        }

        /// <summary>
        /// For disabling controls
        /// </summary>
        private bool isEnableB = true;
        /// <summary>
        /// For disabling controls(Part B for unique considered, example Link Button)
        /// </summary>
        public bool IsEnableB
        {
            get
            {
                return isEnableB;
            }
            set
            {
                isEnableB = value;
                NotifyPropertyChanged("IsEnableB");
            }
        }


        /// <summary>
        /// 变量的复制通道
        /// </summary>
        [NonSerialized]
        DelegateCommand copyChanelCmd;

        /// <summary>
        /// 变量的粘贴通道
        /// </summary>
        [NonSerialized]
        DelegateCommand pasteChanelCmd;

        /// <summary>
        /// Gets or sets the copy chanel CMD.
        /// </summary>
        /// <value>The copy chanel CMD.</value>
        public DelegateCommand CopyChanelCmd
        {
            // Commands are created on first access and then reused. The fields are NonSerialized,
            // so after deserialization they are null and get rebuilt on the next access.
            get { return this.copyChanelCmd ?? (this.copyChanelCmd = new DelegateCommand(this.CopyChanel)); }
            private set { copyChanelCmd = value; }
        }
        /// <summary>
        /// Gets or sets the paste chanel CMD.
        /// </summary>
        /// <value>The paste chanel CMD.</value>
        public DelegateCommand PasteChanelCmd
        {
            get { return this.pasteChanelCmd ?? (this.pasteChanelCmd = new DelegateCommand(this.PasteChanel)); }
            private set { pasteChanelCmd = value; }
        }
        /// <summary>
        /// 复制通道
        /// </summary>
        private void CopyChanel()
        {
            // The basic settings go in as a separate snapshot from Copy(), replacing any previous
            // clipboard entry.
            ParamManagerCollection.DicParamManager[DevIP].ClipboardChanList.Clear();
            ParamManagerCollection.DicParamManager[DevIP].ClipboardChanList.Add(this.Copy());

            ParamManagerCollection.DicParamManager[DevIP].AllChanDataClipboardList.Clear();
            // Collects up to five DSP parameter blocks for this channel.
            for (int i = 0; i < 5; i++)
            {
                // Keys are spaced by INITTOTALINPUTNUM and offset by one; e.g. chanIndex 2 with 8
                // inputs gives keys 3, 11, 19, 27 and 35. Keys not present in DspParamDic are
                // skipped.
                int tmp = chanIndex + DSPParamConfigCollection.DicDSPParamConfig[DevIP].INITTOTALINPUTNUM * i + 1;
                if (ParamManagerCollection.DicParamManager[DevIP].DspParamDic.ContainsKey(tmp))
                {
                    ParamManagerCollection.DicParamManager[DevIP].AllChanDataClipboardList.Add(ParamManagerCollection.DicParamManager[DevIP].DspParamDic[tmp]);
                }
            }
        }

        /// <summary>
        /// 粘贴通道
        /// </summary>
        private void PasteChanel()
        {
            // IsCanPaste checks only AllChanDataClipboardList, while ClipboardChanList[0] is also
            // read below; CopyChanel fills both lists together.
            if (this.IsCanPaste)
            {
                // IsSendToDevice is held false while the parameters are overwritten and set back
                // to true at the end of the paste.
                ParamManagerCollection.DicParamManager[DevIP].IsSendToDevice = false;
                for (int i = 0; i < 5; i++)
                {
                    // The same five keys as in CopyChanel are rebuilt from this channel's own
                    // index.
                    int tmp = chanIndex + DSPParamConfigCollection.DicDSPParamConfig[DevIP].INITTOTALINPUTNUM * i + 1;
                    if (ParamManagerCollection.DicParamManager[DevIP].DspParamDic.ContainsKey(tmp))
                    {
                        BaseParam desParam = ParamManagerCollection.DicParamManager[DevIP].DspParamDic[tmp];
                        // Each destination block is matched to the first clipboard block with the
                        // same DspType rather than by position; srcParam is null when the
                        // clipboard holds none of that type.
                        BaseParam srcParam = ParamManagerCollection.DicParamManager[DevIP].AllChanDataClipboardList.FirstOrDefault(c => c.DspType == desParam.DspType);
                        desParam.Paste(srcParam);
                    }
                }
                //基本参数设置
                var cpy = ParamManagerCollection.DicParamManager[DevIP].ClipboardChanList[0] as ChanInput;
                // The basic settings then come from the clipboard snapshot through Paste.
                this.Paste(ParamManagerCollection.DicParamManager[DevIP].ClipboardChanList[0]);
                // The paste command is sent only when a demo entry for DevIP exists and has a
                // device; it passes the clipboard channel's ChanIndex as the source and this
                // channel's ChanIndex as the target.
                if (DevManager.Demos.ContainsKey(DevIP) && DevManager.Demos[DevIP].Device != null)
                {
                    CmdManager.PasteChannelData(DevIP, DevManager.Demos[DevIP].Device.IPAddr, 0, cpy.ChanIndex, ChanIndex, string.Empty);
                }

                ParamManagerCollection.DicParamManager[DevIP].IsSendToDevice = true;
            }
        }
        #endregion

        #region 参数处理

        /// <summary>
        /// 恢复默认参数
        /// </summary>
        public override void ResetParam()
        {
            // Defaults go through the wrappers, so clamping and notifications apply: Gain 0 is
            // still limited by MinGain and MaxGain, and Mute raises GroupDataChanged.
            Gain = 0f;
            Mute = false;
            Phant = false;
            Sensitivity = 0;
            // Level takes hundredths, so -7200 gives -72 dB, while TestLevel below takes dB, so
            // -72 is stored as -7200.
            Level = -7200f;
            // Assigning false to LineInput only raises notifications; the stored signal type keeps
            // its current value.
            LineInput = false;
            TestLevel = -72f;
            // 20 Hz is the lowest frequency allowed by the constructor's limits.
            Freq = 20;
            Phase = false;
        }

        /// <summary>
        /// 根据设备类型将参数填充到对应的结构体
        /// </summary>
        public override object FillAudioStruct()
        {
            // The three standard variants share one struct. Every case fills the same fields from
            // the raw values, and any other device type returns null.
            switch (DeviceType)
            {
                case EnumDeviceType.DEVICE_STANDARD:
                case EnumDeviceType.DEVICE_STANDARD_EX:
                case EnumDeviceType.DEVICE_STANDARD_NET:
                    {
                        DSP.Protocol.DataStructs.input_attr attr = new DSP.Protocol.DataStructs.input_attr(0);
                        attr.freq = N_Freq.Value;
                        // Min, max and gain are already in hundredths of a dB and are truncated to
                        // short, e.g. 3.5 dB stored as 350 is sent as 350.
                        attr.mingain = (short)N_MinGain.Value;
                        attr.maxgain = (short)N_MaxGain.Value;
                        attr.gain = (short)N_Gain.Value;
                        attr.mute = (short)(N_Mute.Value ? 1 : 0);
                        // The UTF-8 name is copied up to the length of the struct's name array; a
                        // longer name is cut at that length, which can fall inside a multi-byte
                        // character.
                        byte[] nameBytes = Encoding.UTF8.GetBytes(ChanName);
                        Array.ConstrainedCopy(nameBytes, 0, attr.name, 0, nameBytes.Length > attr.name.Length ? attr.name.Length : nameBytes.Length);
                        attr.phant = (short)(N_Phant.Value ? 1 : 0);
                        attr.sensitivity = N_Sensitivity.Value;
                        attr.type = N_Type.Value;
                        // The test level is rebuilt from TestLevel rather than read from N_Level,
                        // so it passes through the float conversion and truncation again.
                        attr.level = (short)(TestLevel * 100);
                        attr.link = N_Link.Value;
                        attr.phase = (short)(N_Phase.Value ? 1 : 0);
                        return attr;
                    }
                case EnumDeviceType.DEVICE_4AEC:
                    {
                        // Same field mapping as the standard case, using the 4AEC struct.
                        DSP.Protocol.DataStructs_4aec.input_attr attr = new DSP.Protocol.DataStructs_4aec.input_attr(0);
                        attr.freq = N_Freq.Value;
                        attr.mingain = (short)N_MinGain.Value;
                        attr.maxgain = (short)N_MaxGain.Value;
                        attr.gain = (short)N_Gain.Value;
                        attr.mute = (short)(N_Mute.Value ? 1 : 0);
                        byte[] nameBytes = Encoding.UTF8.GetBytes(ChanName);
                        Array.ConstrainedCopy(nameBytes, 0, attr.name, 0, nameBytes.Length > attr.name.Length ? attr.name.Length : nameBytes.Length);
                        attr.phant = (short)(N_Phant.Value ? 1 : 0);
                        attr.sensitivity = N_Sensitivity.Value;
                        attr.type = N_Type.Value;
                        attr.level = (short)(TestLevel * 100);
                        attr.link = N_Link.Value;
                        attr.phase = (short)(N_Phase.Value ? 1 : 0);
                        return attr;
                    }
                case EnumDeviceType.DEVICE_44DA:
                    {
                        // Same field mapping again, using the 44DA struct.
                        DSP.Protocol.DataStructs_44DA.input_attr attr = new DSP.Protocol.DataStructs_44DA.input_attr(0);
                        attr.freq = N_Freq.Value;
                        attr.mingain = (short)N_MinGain.Value;
                        attr.maxgain = (short)N_MaxGain.Value;
                        attr.gain = (short)N_Gain.Value;
                        attr.mute = (short)(N_Mute.Value ? 1 : 0);
                        byte[] nameBytes = Encoding.UTF8.GetBytes(ChanName);
                        Array.ConstrainedCopy(nameBytes, 0, attr.name, 0, nameBytes.Length > attr.name.Length ? attr.name.Length : nameBytes.Length);
                        attr.phant = (short)(N_Phant.Value ? 1 : 0);
                        attr.sensitivity = N_Sensitivity.Value;
                        attr.type = N_Type.Value;
                        attr.level = (short)(TestLevel * 100);
                        attr.link = N_Link.Value;
                        attr.phase = (short)(N_Phase.Value ? 1 : 0);
                        return attr;
                    }
                case EnumDeviceType.DEVICE_64D:
                    {
                        // Same field mapping again, using the 64D struct.
                        DSP.Protocol.DataStructs_64D.input_attr attr = new DSP.Protocol.DataStructs_64D.input_attr(0);
                        attr.freq = N_Freq.Value;
                        attr.mingain = (short)N_MinGain.Value;
                        attr.maxgain = (short)N_MaxGain.Value;
                        attr.gain = (short)N_Gain.Value;
                        attr.mute = (short)(N_Mute.Value ? 1 : 0);
                        byte[] nameBytes = Encoding.UTF8.GetBytes(ChanName);
                        Array.ConstrainedCopy(nameBytes, 0, attr.name, 0, nameBytes.Length > attr.name.Length ? attr.name.Length : nameBytes.Length);
                        attr.phant = (short)(N_Phant.Value ? 1 : 0);
                        attr.sensitivity = N_Sensitivity.Value;
                        attr.type = N_Type.Value;
                        attr.level = (short)(TestLevel * 100);
                        attr.link = N_Link.Value;
                        attr.phase = (short)(N_Phase.Value ? 1 : 0);
                        return attr;
                    }
            }
            return null;
        }

        /// <summary>
        /// 根据设备类型从结构体读取参数
        /// </summary>
        public override void FillParams(object Aud_struct)
        {
            // Aud_struct is unboxed to the struct that matches DeviceType, so a struct of another
            // type throws InvalidCastException; device types not listed do nothing.
            switch (DeviceType)
            {
                case EnumDeviceType.DEVICE_STANDARD:
                case EnumDeviceType.DEVICE_STANDARD_EX:
                case EnumDeviceType.DEVICE_STANDARD_NET:
                    {
                        DSP.Protocol.DataStructs.input_attr attr = (DSP.Protocol.DataStructs.input_attr)Aud_struct;
                        // The limits are set before the gain, so the gain is clamped against the
                        // new range. Example: mingain -7200, maxgain 1200 and gain 350 become -72,
                        // 12 and 3.5 dB.
                        MinGain = attr.mingain / 100f;
                        MaxGain = attr.maxgain / 100f;
                        Gain = attr.gain / 100f;
                        if (attr.mingain > attr.maxgain)
                        {
                            attr.mingain = attr.maxgain;
                        }
                        Mute = attr.mute == 1;
                        Phant = attr.phant == 1;
                        Phase = attr.phase == 1;
                        // TestLevel takes dB, so the raw level is divided by 100 here, while Level
                        // is reset to -72 dB by passing hundredths.
                        TestLevel = attr.level / 100f;
                        Level = -7200f;
                        Freq = attr.freq;
                        Sensitivity = attr.sensitivity;
                        // The decoded name still goes through the ChanName setter, so a name over
                        // 15 UTF-8 bytes is dropped and the previous name kept, and an accepted
                        // name also updates the follow model.
                        ChanName = DataConvert.BytesToUTF8(attr.name);
                        Link = attr.link == 1;
                        // Raw types 0 to 5 each select their flag; any other value leaves the
                        // current type in place.
                        switch (attr.type)
                        {
                            case 0: AnalogInput = true; break;
                            case 1: SinWave = true; break;
                            case 2: WhiteNoise = true; break;
                            case 3: PinkNoise = true; break;
                            case 4: NetChannelA = true; break;
                            case 5: NetChannelB = true; break;
                        }
                        break;
                    }
                case EnumDeviceType.DEVICE_4AEC:
                    {
                        DSP.Protocol.DataStructs_4aec.input_attr attr = (DSP.Protocol.DataStructs_4aec.input_attr)Aud_struct;
                        MinGain = attr.mingain / 100f;
                        MaxGain = attr.maxgain / 100f;
                        Gain = attr.gain / 100f;
                        if (attr.mingain > attr.maxgain)
                        {
                            attr.mingain = attr.maxgain;
                        }
                        Mute = attr.mute == 1;
                        Phant = attr.phant == 1;
                        Phase = attr.phase == 1;
                        TestLevel = attr.level / 100f;
                        Level = -7200f;
                        Freq = attr.freq;
                        Sensitivity = attr.sensitivity;
                        ChanName = DataConvert.BytesToUTF8(attr.name);
                        Link = attr.link == 1;
                        switch (attr.type)
                        {
                            case 0: AnalogInput = true; break;
                            case 1: SinWave = true; break;
                            case 2: WhiteNoise = true; break;
                            case 3: PinkNoise = true; break;
                            case 4: NetChannelA = true; break;
                            case 5: NetChannelB = true; break;
                        }
                        break;
                    }
                case EnumDeviceType.DEVICE_64D:
                    {
                        DSP.Protocol.DataStructs_64D.input_attr attr = (DSP.Protocol.DataStructs_64D.input_attr)Aud_struct;
                        MinGain = attr.mingain / 100f;
                        MaxGain = attr.maxgain / 100f;
                        Gain = attr.gain / 100f;
                        if (attr.mingain > attr.maxgain)
                        {
                            attr.mingain = attr.maxgain;
                        }
                        Mute = attr.mute == 1;
                        Phant = attr.phant == 1;
                        Phase = attr.phase == 1;
                        TestLevel = attr.level / 100f;
                        Level = -7200f;
                        Freq = attr.freq;
                        Sensitivity = attr.sensitivity;
                        ChanName = DataConvert.BytesToUTF8(attr.name);
                        Link = attr.link == 1;
                        // The 64D case maps only types 0 to 3, so a raw 4 or 5 leaves the current
                        // type unchanged.
                        switch (attr.type)
                        {
                            case 0: AnalogInput = true; break;
                            case 1: SinWave = true; break;
                            case 2: WhiteNoise = true; break;
                            case 3: PinkNoise = true; break;
                        }
                        break;
                    }
                case EnumDeviceType.DEVICE_44DA:
                    {
                        DSP.Protocol.DataStructs_44DA.input_attr attr = (DSP.Protocol.DataStructs_44DA.input_attr)Aud_struct;
                        MinGain = attr.mingain / 100f;
                        MaxGain = attr.maxgain / 100f;
                        Gain = attr.gain / 100f;
                        if (attr.mingain > attr.maxgain)
                        {
                            attr.mingain = attr.maxgain;
                        }
                        Mute = attr.mute == 1;
                        Phant = attr.phant == 1;
                        Phase = attr.phase == 1;
                        TestLevel = attr.level / 100f;
                        Level = -7200f;
                        Freq = attr.freq;
                        Sensitivity = attr.sensitivity;
                        ChanName = DataConvert.BytesToUTF8(attr.name);
                        Link = attr.link == 1;
                        // The 44DA case likewise maps only types 0 to 3.
                        switch (attr.type)
                        {
                            case 0: AnalogInput = true; break;
                            case 1: SinWave = true; break;
                            case 2: WhiteNoise = true; break;
                            case 3: PinkNoise = true; break;
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// 复制通道的基本参数
        /// </summary>
        public IChanViewData Copy()
        {
            // The snapshot has GroupIndex -1, so its Mute setter never touches the parameter
            // manager. Gain, the gain limits, the name and the link are not copied.
            ChanInput chan = new ChanInput();
            chan.Freq = Freq;
            // Type flags only write on true, and the specific generator flags come after
            // LineInput, so the copy ends with the source's type for 0 to 3. Example: source type
            // 2 sets LineInput to 1, then WhiteNoise sets 2. For types 4 and 5 no flag is true and
            // the copy keeps its default type.
            chan.AnalogInput = AnalogInput;
            chan.LineInput = LineInput;
            chan.Mute = Mute;
            chan.Phant = Phant;
            chan.PinkNoise = PinkNoise;
            chan.Sensitivity = Sensitivity;
            chan.SinWave = SinWave;
            chan.TestLevel = TestLevel;
            chan.WhiteNoise = WhiteNoise;
            chan.Phase = Phase;
            return chan;
        }

        /// <summary>
        /// 粘贴通道的基本参数
        /// </summary>
        public void Paste(IChanViewData viewData)
        {
            // Nothing happens unless viewData is a ChanInput.
            ChanInput chan = viewData as ChanInput;
            if (chan != null)
            {
                Freq = chan.Freq;
                // Mute goes through this channel's group handling and raises GroupDataChanged.
                Mute = chan.Mute;
                Phant = chan.Phant;
                // Only the sine, white and pink flags are applied, so a source type of 0, 4 or 5
                // leaves this channel's type unchanged.
                PinkNoise = chan.PinkNoise;
                Sensitivity = chan.Sensitivity;
                SinWave = chan.SinWave;
                TestLevel = chan.TestLevel;
                WhiteNoise = chan.WhiteNoise;
                Phase = chan.Phase;
            }
        }

        #endregion
    }
}
