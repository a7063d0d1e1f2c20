/*
 * Holds one output channel's editable settings for a DSP device as a bindable view-model, and
 * converts them to and from the per-device output_attr structs. Gain, its limits and step are kept
 * in NotifyValue fields scaled by 100, while the float properties divide by 100 for the UI.
 * FillParams loads a device struct into the properties and FillAudioStruct builds one back,
 * choosing the struct layout from DeviceType. Shared per-device state is reached through
 * ParamManagerCollection and DSPParamConfigCollection keyed by DevIP; the group flag, send flag
 * and clipboards there are set and read around gain, mute, copy and paste. The constructor
 * forwards changes on the NotifyValue fields into PropertyChanged for the matching properties.
 */
using DSP.Common;
using DSP.Config;
using DSP.Protocol;
using SimpleMvvmToolkit;
using System;
using System.Net.Sockets;
using System.Text;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using static DSP.Protocol.DataStructs;
using static DSP.Protocol.DataStructs_4aec;
using System.Net.NetworkInformation;
using NAudio;
using static DSP.Protocol.DataStructs_64D;
using System.ComponentModel;
using static DSP.Protocol.DataStructs_44DA;

namespace DSP.Models
{
    /// <summary>
    /// 输出通道模型
    /// 相较输入通道，多了属性Gian
    /// </summary>
    [RelaType(typeof(DSP.Protocol.DataStructs.output_attr))]
    public class ChanOutput : NotifyData, INotifyPropertyChanged, IChanViewData,IDataErrorInfo
    {
        /// <summary>
        /// 此通道的宽度
        /// </summary>
        private double width;
        /// <summary>
        /// Raises a change notice only when the width actually differs, so re-assigning the same
        /// value causes no rebinding.
        /// </summary>
        public double Width
        {
            get { return width; }
            set
            {
                if (width != value)
                {
                    width = value;
                    NotifyPropertyChanged("Width");
                }

            }
        }


        /// <summary>
        /// 此通道的可见性
        /// </summary>
        private Visibility visible = Visibility.Visible;
        /// <summary>
        /// Like Width, notifies only on a real change.
        /// </summary>
        public Visibility Visible
        {
            get { return visible; }
            set
            {
                if (visible != value)
                {
                    visible = value;
                    NotifyPropertyChanged("Visible");
                }

            }
        }

        private bool isEnableA = true;
        /// <summary>
        /// Unlike Width and Visible, this always notifies, even when the value is unchanged.
        /// </summary>
        public bool IsEnableA
        {
            get { return isEnableA; }
            set
            {
                isEnableA = value;
                NotifyPropertyChanged("IsEnableA");
            }
        }

        private bool isEnableB = true;
        public bool IsEnableB
        {
            get { return isEnableB; }
            set
            {
                isEnableB = value;
                NotifyPropertyChanged("IsEnableB");
            }
        }

        /// <summary>
        /// 此通道的可见性
        /// </summary>
        private Visibility danteVisibility = Visibility.Hidden;
        /// <summary>
        /// Setting this also drives ReverseDanteVisibility, so bindings can show one set of
        /// controls when the other is hidden.
        /// </summary>
        public Visibility DanteVisibility
        {
            get { return danteVisibility; }
            set
            {
                if (danteVisibility != value)
                {
                    danteVisibility = value;
                    // Visibility.Visible is enum value 0, so Visible gives Collapsed for the
                    // reverse and Hidden or Collapsed gives Visible.
                    ReverseDanteVisibility = (byte)value == 0 ? Visibility.Collapsed : Visibility.Visible;
                    NotifyPropertyChanged("DanteVisibility");
                }


            }
        }

        private Visibility reverseDanteVisibility = Visibility.Visible;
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


        #region 暴露属性
        /// <summary>
        /// 链接控件的可见性
        /// </summary>
        private Visibility linkVisible;
        /// <summary>
        /// Always notifies, with no equality check.
        /// </summary>
        public Visibility LinkVisible
        {
            get { return linkVisible; }
            set
            {
                linkVisible = value;
                NotifyPropertyChanged("LinkVisible");
            }
        }

        /// <summary>
        /// 设置当前通道是否和上一个通道相链接,在232-AEC中用于声道系统矩阵中
        /// 只有一个控件和此属性绑定，所以此属性变化时，只需要通知绑定此属性的控件刷新，其他控件不需要刷新
        /// <remarks>
        /// 因为此属性在声道系统矩阵中需要和路由矩阵中关联（linked，响应关联）
        /// NotifyPropertyChanged未必会刷新此控件，但是尽量加入此句，因为有时候单元格会重绘，重绘时若
        /// 值已变化，则会刷新到最新值
        /// </remarks>
        /// </summary>
        public bool Link
        {
            // Only a stored value of 1 counts as linked; 0 or any other short reads as false.
            get { return N_Link.Value == 1 ? true : false; }
            set
            {
                // Stores the flag as a short 0 or 1 in N_Link, which is what FillAudioStruct
                // writes out to the device.
                N_Link.Value = value ? (short)1 : (short)0;
                NotifyPropertyChanged("Link");
            }
        }
        /// <summary>
        /// 设置当前输出通道是否反相（相位转换）
        /// </summary>
        public bool Phase
        {
            get { return N_Phase.Value; }
            set
            {
                N_Phase.Value = value;
                NotifyPropertyChanged("Phase");
            }
        }


        /// <summary>
        /// 0-based index
        /// </summary>
        int chanIndex;
        /// <summary>
        /// Holds the 0-based position and keeps the 1-based ChanIndexDis in step with it.
        /// </summary>
        public int ChanIndex
        {
            get { return chanIndex; }
            set
            {
                chanIndex = value;
                // For example ChanIndex 0 shows as channel 1.
                ChanIndexDis = value + 1;
                NotifyPropertyChanged("ChanIndex");
            }
        }




        /// <summary>
        /// 用于数据库存取的通道名
        /// </summary>
        public string ChanName
        {
            // Reads and writes N_Name, and also copies the accepted value into CheckChanName so
            // the validation text box matches.
            get { return N_Name.Value; }
            set
            {
                // Names over 15 UTF-8 bytes are dropped without any change or notice; five Chinese
                // characters (15 bytes) pass, six (18 bytes) are rejected.
                if (System.Text.Encoding.UTF8.GetByteCount(value) > 15) return;
                if(string.IsNullOrEmpty(value))
                {
                    value = "";
                }
                N_Name.Value = value;
                // Writes the backing field directly so that CheckChanName's setter is not run,
                // then raises both notices below.
                checkChanName = value;
                NotifyPropertyChanged("ChanName");
                NotifyPropertyChanged("CheckChanName");
            }
        }

        /// <summary>
        /// 通道名显示
        /// </summary>
        int chanIndexDis;
        public int ChanIndexDis
        {
            get { return chanIndexDis; }
            set
            {
                if (chanIndexDis != value)
                {
                    chanIndexDis = value;
                    NotifyPropertyChanged("ChanIndexDis");
                }
            }
        }

        private string checkChanName = string.Empty;
        /// <summary>
        /// Bound to the editing box; unlike ChanName it accepts any length, so the indexer below
        /// can flag over-long input while ChanName keeps its last valid value.
        /// </summary>
        public string CheckChanName
        {
            get { return checkChanName; }
            set
            {
                checkChanName = value;
                NotifyPropertyChanged("CheckChanName");
            }
        }

        public string Error
        {
            get
            {
                // No object-level error; validation is done per property by the indexer.
                return string.Empty;
            }
        }

        /// <summary>
        /// IDataErrorInfo lookup used by WPF validation; only CheckChanName is checked and every
        /// other column returns an empty string.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = string.Empty;
               
                // UTF-8 byte count is used instead of character count because the device name
                // field is byte-limited.
                if (columnName == "CheckChanName")
                {
                    //汉字占三个字节
                    if (Encoding.UTF8.GetByteCount(CheckChanName) > 15)
                    {
                        result = "长度不能超过15个字符,每个汉字占3个字符";
                    }
                }
                return result;
            }
        }
        #region 控件交互的所有属性，界面必须绑定这些属性 
        /// <summary>
        /// 输出增益
        /// </summary>
        [Compile(StructFieldIndex = 1, ObjectFileName_En = "Gain", ObjectFileName = "增益", ObjectFileName_Tw = "增益", DisplayDecimalOffset = 100, type = "gain")]
        public NotifyValue<float> N_Gain = new NotifyValue<float>();
        /// <summary>
        /// 输出增益
        /// </summary>
        public float Gain
        {
            // N_Gain holds hundredths, so a stored 350 reads as 3.5.
            get { return N_Gain.Value / 100; }
            set
            {
                // Compares in the scaled unit and skips all work, including GroupDataChanged, when
                // the value would not change.
                if (N_Gain.Value != value * 100)
                {
                    // A GroupIndex of 0 or more means the channel is in a group; the flag on the
                    // device's parameter manager is held true only for the assignment and cleared
                    // afterwards.
                    if (GroupIndex >= 0)
                    {
                        //执行关联操作时，禁止再次给设备发送更新关联命令
                        ParamManagerCollection.DicParamManager[this.DevIP].IsGroupValueChanged = true;
                        this.N_Gain.Value = value * 100;
                        ParamManagerCollection.DicParamManager[this.DevIP].IsGroupValueChanged = false;
                    }
                    else
                    {
                        this.N_Gain.Value = value * 100;
                    }
                    NotifyPropertyChanged("Gain");
                    // Listeners get "gain" in NetEventArgs.obj so they can tell which setting
                    // changed.
                    if (GroupDataChanged != null)
                    {
                        NetEventArgs arg = new NetEventArgs();
                        arg.obj = "gain";
                        GroupDataChanged(this, arg);
                    }
                }
            }
        }
        /// <summary>
        /// Raised by the Gain and Mute setters with "gain" or "mute" as the payload.
        /// </summary>
        public event EventHandler<NetEventArgs> GroupDataChanged;

        /// <summary>
        /// 可调最小输出增益
        /// </summary>
        [Compile(StructFieldIndex = 9, ObjectFileName_En = "Min Gain", ObjectFileName = "最小值", ObjectFileName_Tw = "最小值", DisplayDecimalOffset = 100)]
        public NotifyValue<float> N_MinGain = new NotifyValue<float>();
        /// <summary>
        /// 设置可调最小输出增益
        /// </summary>
        public float MinGain
        {
            // Stored ×100 like N_Gain; -7200 reads as -72.
            get { return N_MinGain.Value / 100; }
            set
            {
                // The current gain is raised to the new minimum first, while the old limits are
                // still stored, so the clamp in N_Gain_PropertyChanged checks it against the old
                // range.
                if (Gain < value)
                {
                    Gain = value;
                }
                // GainLimitStr is also notified because its text includes this value.
                N_MinGain.Value = value * 100;
                NotifyPropertyChanged("MinGain");
                NotifyPropertyChanged("GainLimitStr");
            }

        }
        /// <summary>
        /// 可调最大输出增益
        /// </summary>
        [Compile(StructFieldIndex = 10, ObjectFileName_En = "Max Gain", ObjectFileName = "最大值", ObjectFileName_Tw = "最大值", DisplayDecimalOffset = 100)]
        public NotifyValue<float> N_MaxGain = new NotifyValue<float>();
        /// <summary>
        /// 设置可调最大输出增益
        /// </summary>
        public float MaxGain
        {
            // Stored ×100; 1200 reads as 12.
            get { return N_MaxGain.Value / 100; }
            set
            {
                // Mirrors MinGain: lowers the gain to the new maximum before the maximum itself is
                // stored.
                if (Gain > value)
                {
                    Gain = value;
                }
                N_MaxGain.Value = value * 100;
                NotifyPropertyChanged("MaxGain");
                NotifyPropertyChanged("GainLimitStr");
            }
        }

        /// <summary>
        /// 同时获取最大最小值的显示文本
        /// </summary>
        public string GainLimitStr
        {

            // Builds text from two localized resources plus both limits with one decimal in
            // invariant culture, for example min -72 and max 12 give "<min_gain>:-72.0
            // <max_gain>:12.0".
            get
            {
                string maxStr = Application.Current.TryFindResource("max_gain").ToString();
                string minStr = Application.Current.TryFindResource("min_gain").ToString();
                return minStr + ":" + MinGain.ToString("F1", CultureInfo.InvariantCulture) + " " + maxStr + ":" + MaxGain.ToString("F1", CultureInfo.InvariantCulture);
            }

        }

        /// <summary>
        /// 步长
        /// </summary>
        [Compile(StructFieldIndex = 6, ObjectFileName_En = "Step", ObjectFileName = "步长", ObjectFileName_Tw = "步長", DisplayDecimalOffset = 100)]
        public NotifyValue<float> N_Step = new NotifyValue<float>(0);

        /// <summary>
        /// 设置步长
        /// </summary>
        public float Step
        {
            // Scaled by 100 like the gain fields, so a step of 0.5 is stored as 50.
            get { return N_Step.Value / 100; }
            set
            {
                N_Step.Value = value * 100;
                NotifyPropertyChanged("Step");
            }
        }

        /// <summary>
        /// 静音
        /// </summary>
        [Compile(StructFieldIndex = 2, ObjectFileName_En = "Mute", ObjectFileName = "静音", ObjectFileName_Tw = "靜音", type = "mute")]
        public NotifyValue<bool> N_Mute = new NotifyValue<bool>();
        /// <summary>
        /// 设置输出通道静音
        /// </summary>
        public bool Mute
        {
            // Unlike Gain there is no equality check, so every assignment notifies and raises
            // GroupDataChanged.
            get { return N_Mute.Value; }
            set
            {
                // Same group bracket as in Gain: the manager flag is true only while N_Mute is
                // written.
                if(GroupIndex>=0)
                {
                    //执行关联操作时，禁止再次给设备发送更新关联命令
                    ParamManagerCollection.DicParamManager[this.DevIP].IsGroupValueChanged = true;
                    this.N_Mute.Value = value;
                    ParamManagerCollection.DicParamManager[this.DevIP].IsGroupValueChanged = false;
                }
                else
                {
                    this.N_Mute.Value = value;
                }
                NotifyPropertyChanged("Mute");
                // Listeners see "mute" as the payload.
                if (GroupDataChanged != null)
                {
                    NetEventArgs arg = new NetEventArgs();
                    arg.obj = "mute";
                    GroupDataChanged(this, arg);
                }
            }
        }

        /// <summary>
        /// 通道名
        /// </summary>
        [Compile(StructFieldIndex = 3, ObjectFileName = "NONE", ObjectFileName_Tw = "NONE")]
        public NotifyValue<string> N_Name = new NotifyValue<string>();

        /// <summary>
        /// 噪音自动门开关使能参数，该参数只保存，不使用
        /// 噪音自动门灵敏度为0时
        /// </summary>
        public bool Sen0
        {
            // Sen0 and Sen1 act as a radio pair over N_Sensitivity; each reads true only for its
            // own value.
            get { return N_Sensitivity.Value == 0 ? true : false; }
            set
            {
                // Setting false does nothing, so only the button being checked writes a value.
                if (value) this.N_Sensitivity.Value = 0;
                NotifyPropertyChanged("Sen0");
            }
        }
        /// <summary>
        /// 噪音自动门开关使能参数，该参数只保存，不使用
        /// 噪音自动门灵敏度为1时
        /// </summary>
        public bool Sen1
        {
            get { return N_Sensitivity.Value == 1 ? true : false; }
            set
            {
                if (value) this.N_Sensitivity.Value = 1;
                NotifyPropertyChanged("Sen1");
            }
        }
        /// <summary>
        /// 噪音自动门开关使能参数，该参数只保存，不使用
        /// </summary>
        [Compile(StructFieldIndex = 5, ObjectFileName_En = "Sensitivity", ObjectFileName = "灵敏度", ObjectFileName_Tw = "靈敏度")]
        public NotifyValue<Int16> N_Sensitivity = new NotifyValue<short>();
        /// <summary>
        /// 噪音自动门开关使能参数，该参数只保存，不使用
        /// 设置 噪音自动门开关使能
        /// 将触发属性Sen0和Sen1的状态转换
        /// </summary>
        public Int16 Sensitivity
        {
            // Writes N_Sensitivity and then sets Sen0 or Sen1 for 0 or 1; values other than 0 and
            // 1 are stored but select neither.
            get { return N_Sensitivity.Value; }
            set
            {
                this.N_Sensitivity.Value = value;
                // The Sen0 and Sen1 setters write the same value again and notify, which keeps
                // both radio buttons refreshed.
                switch (value)
                {
                    case 0:
                        this.Sen0 = true;
                        break;
                    case 1:
                        this.Sen1 = true;
                        break;
                    default:
                        break;
                }
                NotifyPropertyChanged("Sensitivity");
                NotifyPropertyChanged("Sen0");
                NotifyPropertyChanged("Sen1");
            }
        }
        /// <summary>
        /// 反相
        /// </summary>
        [Compile(StructFieldIndex = 4, ObjectFileName_En = "Phase", ObjectFileName = "反相", ObjectFileName_Tw = "反相")]
        public NotifyValue<bool> N_Phase = new NotifyValue<bool>();

        /// <summary>
        /// 设置或者获取左右声道是否链接
        /// </summary>
        [Compile(StructFieldIndex = 7, ObjectFileName_En = "Link", ObjectFileName = "link", ObjectFileName_Tw = "link")]
        public NotifyValue<Int16> N_Link = new NotifyValue<Int16>(0);

        /// <summary>
        /// 声道输出等级
        /// 范围-72 --0
        /// 默认为-72
        /// </summary>
        public NotifyValue<float> N_FLevel = new NotifyValue<float>(-72);

        /// <summary>
        /// The getter returns the stored value as is, while the setter expects hundredths.
        /// </summary>
        public float Level
        {
            get { return N_FLevel.Value; }
            set
            {
                // Divides by 100 so callers pass hundredths: -7200 becomes -72.
                N_FLevel.Value = value / 100;
                // Levels above 0 are capped, for example 500 becomes 5 and then 0.
                if (N_FLevel.Value > 0)
                {
                    N_FLevel.Value = 0;
                }

                NotifyPropertyChanged("Level");
            }
        }


        #endregion 
        #endregion


        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Every property on this class, and each forwarder in the constructor, reports through
        /// this method.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        bool isCanPaste;
        /// <summary>
        /// The getter recomputes from the device's AllChanDataClipboardList on every read, so a
        /// value set here only lasts until the next read.
        /// </summary>
        public bool IsCanPaste
        {
            get
            {
                //防止通道数量动态切换时执行错误
                isCanPaste = ParamManagerCollection.DicParamManager[this.DevIP].AllChanDataClipboardList.Count > 0;
                // Rechecking the count on each read keeps the paste command valid after the
                // channel count changes.
                return isCanPaste;

            }
            set
            {
                isCanPaste = value;
                NotifyPropertyChanged("IsCanPaste");
            }
        }

        /// <summary>
        /// 输出类型
        /// </summary>
        [Compile(StructFieldIndex = 11, ObjectFileName_En = "OutputType", ObjectFileName = "输出类型", ObjectFileName_Tw = "輸出類型")]
        public NotifyValue<Single> N_OutputType = new NotifyValue<Single>(0);
        /// <summary>
        /// NormalOutput, NetChannelA and NetChannelB are a radio group over N_OutputType values 0,
        /// 1 and 2.
        /// </summary>
        public bool NormalOutput
        {
            get { return N_OutputType.Value == 0 ; }
            set{
                // As with Sen0, setting false leaves the type unchanged.
                if (value) N_OutputType.Value = 0;
                NotifyPropertyChanged("NormalOutput");
            }
        }

        public bool NetChannelA
        {
            get { return N_OutputType.Value == 1; }
            set
            {
                if (value) N_OutputType.Value = 1;
                NotifyPropertyChanged("NetChannelA");
            }
        }

        public bool NetChannelB
        {
            get { return N_OutputType.Value == 2; }
            set
            {
                if (value) N_OutputType.Value = 2;
                NotifyPropertyChanged("NetChannelB");
            }
        }


        private DelegateCommand copyChanelCmd;
        public DelegateCommand CopyChanelCmd
        {
            // Created on first use and cached.
            get { return copyChanelCmd ?? (copyChanelCmd = new DelegateCommand(CopyChanel)); }
            private set { copyChanelCmd = value; }
        }

        private DelegateCommand pasteChanelCmd;
        public DelegateCommand PasteChanelCmd
        {
            get { return pasteChanelCmd ?? (pasteChanelCmd = new DelegateCommand(PasteChanel)); }
            private set { pasteChanelCmd = value; }

        }
        /// <summary>
        /// Fills two per-device clipboards: ClipboardChanList gets a detached copy of this
        /// channel's settings, and AllChanDataClipboardList gets the related parameter blocks for
        /// the same channel.
        /// </summary>
        private void CopyChanel()
        {

            ParamManagerCollection.DicParamManager[this.DevIP].ClipboardChanList.Clear();
            ParamManagerCollection.DicParamManager[this.DevIP].ClipboardChanList.Add(Copy());
            //参数区拷贝
            ParamManagerCollection.DicParamManager[this.DevIP].AllChanDataClipboardList.Clear();
            // Looks at four slots spaced INITTOTALINPUTNUM apart; with chanIndex 2 and
            // INITTOTALINPUTNUM 8 the keys are 3, 11, 19 and 27, and missing keys are skipped.
            for (int i = 0; i < 4; i++)
            {
                //this.INITTOTALINPUTNUM 是每组（输入区，输出区）的通道数,只有两组区域
                int index = chanIndex + DSPParamConfigCollection.DicDSPParamConfig[this.DevIP].INITTOTALINPUTNUM * i + 1;

                // Only blocks already in DspParamDic are added, so the list can hold fewer than
                // four entries.
                if (ParamManagerCollection.DicParamManager[this.DevIP].DspParamDic.ContainsKey(index))
                {
                    ParamManagerCollection.DicParamManager[this.DevIP].AllChanDataClipboardList.Add(ParamManagerCollection.DicParamManager[this.DevIP].DspParamDic[index]);
                }
            }
        }
        /// <summary>
        /// Does nothing unless IsCanPaste reports parameter blocks on the clipboard.
        /// </summary>
        private void PasteChanel()
        {

            if (IsCanPaste)
            {

                // Sending to the device is turned off while the local paste runs, and the single
                // PasteChannelData command below carries the change instead.
                ParamManagerCollection.DicParamManager[this.DevIP].IsSendToDevice = false;
                //教育设备特殊处理
                ChanOutput tempOutputData = ParamManagerCollection.DicParamManager[this.DevIP].ClipboardChanList[0] as ChanOutput;
                // Applies the copied settings locally through Paste, which uses the normal
                // property setters.
                Paste(ParamManagerCollection.DicParamManager[this.DevIP].ClipboardChanList[0]);
                // The paste command is sent only when a device entry exists for this DevIP and its
                // Device is not null.
                if (DevManager.Demos.ContainsKey(this.DevIP) && DevManager.Demos[this.DevIP].Device != null)
                {
                    CmdManager.PasteChannelData(DevIP, DevManager.Demos[this.DevIP].Device.IPAddr, 1, tempOutputData.ChanIndex, this.ChanIndex, string.Empty);
                }

                // Turned back on after the paste so later edits are sent again.
                ParamManagerCollection.DicParamManager[this.DevIP].IsSendToDevice = true;
            }
        }

        #region FillAudioStruct,填充音频结构体
        /// <summary>
        /// 重写虚方法，根据设备类型填充输出通道的可以发送给设备的参数
        /// </summary>
        public override object FillAudioStruct()
        {
            // Each supported device family has its own output_attr layout, so the struct is chosen
            // by DeviceType.
            switch (DeviceType)
            {
                case EnumDeviceType.QUANENOR_225_AEC:
                case EnumDeviceType.QUANENOR_DANTE_225_AEC:
                case EnumDeviceType.QUANENOR_232_AEC:
                    {
                        // The 225, Dante 225 and 232 AEC models share the DataStructs layout.
                        DSP.Protocol.DataStructs.output_attr dstc = new DSP.Protocol.DataStructs.output_attr(0);
                        // The ×100 float fields are cast straight to short, so a gain of 3.5
                        // (stored 350) goes out as 350.
                        dstc.maxgain = (short)N_MaxGain.Value;
                        dstc.mingain = (short)N_MinGain.Value;
                        dstc.gain = (short)N_Gain.Value;
                        dstc.mute = (short)(N_Mute.Value ? 1 : 0);
                        dstc.sensitivity = this.Sensitivity;
                        dstc.phase = (short)(this.Phase ? 1 : 0);
                        dstc.type = (Int16)N_OutputType.Value;

                        //输出通道名修改不能超过15个字字节
                        byte[] buff = Encoding.UTF8.GetBytes(ChanName);
                        // Copies at most the length of the struct's name array, so a longer UTF-8
                        // name is cut short in bytes.
                        Array.ConstrainedCopy(buff, 0, dstc.name, 0, buff.Length > dstc.name.Length ? dstc.name.Length : buff.Length);


                        dstc.link = (short)(this.Link ? 1 : 0);
                        return dstc;
                    }
                // Same field mapping, using the DataStructs_4aec layout.
                case EnumDeviceType.QUANENOR_AEC:
                    {
                        DSP.Protocol.DataStructs_4aec.output_attr dstc = new DSP.Protocol.DataStructs_4aec.output_attr(0);

                        dstc.maxgain = (short)N_MaxGain.Value;
                        dstc.mingain = (short)N_MinGain.Value;
                        dstc.gain = (short)N_Gain.Value;
                        dstc.mute = (short)(N_Mute.Value ? 1 : 0);
                        dstc.sensitivity = this.Sensitivity;
                        dstc.phase = (short)(this.Phase ? 1 : 0);
                        dstc.type = (Int16)N_OutputType.Value;

                        //输出通道名修改不能超过15个字字节
                        byte[] buff = Encoding.UTF8.GetBytes(ChanName);
                        Array.ConstrainedCopy(buff, 0, dstc.name, 0, buff.Length > dstc.name.Length ? dstc.name.Length : buff.Length);


                        dstc.link = (short)(this.Link ? 1 : 0);
                        return dstc;
                    }
                // This layout branch does not set the type field.
                case EnumDeviceType.QUANENOR_44DA_AEC:
                    {
                        DSP.Protocol.DataStructs_44DA.output_attr dstc = new DSP.Protocol.DataStructs_44DA.output_attr(0);
                        dstc.maxgain = (short)N_MaxGain.Value;
                        dstc.mingain = (short)N_MinGain.Value;
                        dstc.gain = (short)N_Gain.Value;
                        dstc.mute = (short)(N_Mute.Value ? 1 : 0);
                        dstc.sensitivity = this.Sensitivity;
                        dstc.phase = (short)(this.Phase ? 1 : 0);

                        //输出通道名修改不能超过15个字字节
                        byte[] buff = Encoding.UTF8.GetBytes(ChanName);
                        Array.ConstrainedCopy(buff, 0, dstc.name, 0, buff.Length > dstc.name.Length ? dstc.name.Length : buff.Length);


                        dstc.link = (short)(this.Link ? 1 : 0);
                        return dstc;
                    }
                // Like the 44DA branch, no type field is written.
                case EnumDeviceType.QUANENOR_64D_AEC:
                    {
                        DSP.Protocol.DataStructs_64D.output_attr dstc = new DSP.Protocol.DataStructs_64D.output_attr(0);
                        dstc.maxgain = (short)N_MaxGain.Value;
                        dstc.mingain = (short)N_MinGain.Value;
                        dstc.gain = (short)N_Gain.Value;
                        dstc.mute = (short)(N_Mute.Value ? 1 : 0);
                        dstc.sensitivity = this.Sensitivity;
                        dstc.phase = (short)(this.Phase ? 1 : 0);

                        //输出通道名修改不能超过15个字字节
                        byte[] buff = Encoding.UTF8.GetBytes(ChanName);
                        Array.ConstrainedCopy(buff, 0, dstc.name, 0, buff.Length > dstc.name.Length ? dstc.name.Length : buff.Length);


                        dstc.link = (short)(this.Link ? 1 : 0);
                        return dstc;
                    }

            }

            // Any DeviceType not listed above yields null.
            return null;
        }
        #endregion FillAudioStruct

        #region FillParams，由业务层设备传输模块调用，传参Aud_struct

        /// <summary>
        /// Reverse of FillAudioStruct: casts the object to the layout for DeviceType and sets the
        /// properties, so the same notices and gain clamping run as for a UI edit.
        /// </summary>
        public override void FillParams(object Aud_struct)
        {
            switch (DeviceType)
            {
                case EnumDeviceType.QUANENOR_225_AEC:
                case EnumDeviceType.QUANENOR_DANTE_225_AEC:
                case EnumDeviceType.QUANENOR_232_AEC:
                    {
                        DSP.Protocol.DataStructs.output_attr stc = (DSP.Protocol.DataStructs.output_attr)Aud_struct;


                        // Maximum, then minimum, then gain: each limit setter may move the current
                        // gain, and the gain is set last so it is clamped against the new range.
                        this.MaxGain = stc.maxgain / 100f;
                        this.MinGain = stc.mingain / 100f;
                        this.Gain = stc.gain / 100f;

                        this.Mute = stc.mute == 1 ? true : false;
                        this.Link = stc.link == 1 ? true : false;
                        this.Phase = stc.phase == 1 ? true : false;
                        this.Sensitivity = stc.sensitivity;
                        // Passed in hundredths, so the level resets to -72.
                        this.Level = -7200;
                        // Goes through the ChanName setter, so a decoded name over 15 UTF-8 bytes
                        // is ignored and the previous name stays.
                        this.ChanName = DataConvert.BytesToUTF8(stc.name);
                        // Written directly to the field, so the NormalOutput, NetChannelA and
                        // NetChannelB notices are not raised here.
                        this.N_OutputType.Value = stc.type;

                        
                        break;
                    }

                case EnumDeviceType.QUANENOR_AEC:
                    {
                        DSP.Protocol.DataStructs_4aec.output_attr stc = (DSP.Protocol.DataStructs_4aec.output_attr)Aud_struct;


                        this.MaxGain = stc.maxgain / 100f;
                        this.MinGain = stc.mingain / 100f;
                        this.Gain = stc.gain / 100f;

                        this.Mute = stc.mute == 1 ? true : false;
                        this.Link = stc.link == 1 ? true : false;
                        this.Phase = stc.phase == 1 ? true : false;
                        this.Sensitivity = stc.sensitivity;
                        this.Level = -7200;
                        this.ChanName = DataConvert.BytesToUTF8(stc.name);
                        this.N_OutputType.Value = stc.type;

                        break;
                    }

                // The 64D and 44DA branches do not read an output type.
                case EnumDeviceType.QUANENOR_64D_AEC:
                    {
                        DSP.Protocol.DataStructs_64D.output_attr d64 = (DSP.Protocol.DataStructs_64D.output_attr)Aud_struct;
                        this.MaxGain = d64.maxgain / 100f;
                        this.MinGain = d64.mingain / 100f;
                        this.Gain = d64.gain / 100f;
                        this.Mute = d64.mute == 1 ? true : false;
                        this.Link = d64.link == 1 ? true : false;
                        this.Phase = d64.phase == 1 ? true : false;
                        this.Sensitivity = d64.sensitivity;
                        this.Level = -7200;
                        this.ChanName = DataConvert.BytesToUTF8(d64.name);
                        break;
                    }

                case EnumDeviceType.QUANENOR_44DA_AEC:
                    {
                        DSP.Protocol.DataStructs_44DA.output_attr d64 = (DSP.Protocol.DataStructs_44DA.output_attr)Aud_struct;
                        this.MaxGain = d64.maxgain / 100f;
                        this.MinGain = d64.mingain / 100f;
                        this.Gain = d64.gain / 100f;
                        this.Mute = d64.mute == 1 ? true : false;
                        this.Link = d64.link == 1 ? true : false;
                        this.Phase = d64.phase == 1 ? true : false;
                        this.Sensitivity = d64.sensitivity;
                        this.Level = -7200;
                        this.ChanName = DataConvert.BytesToUTF8(d64.name);
                        break;
                    }

            }
        }
        #endregion FillParams

        #region ResetParam,由业务层场景模式载入调用，不管任何设备，都将将此区域通道初始化为default值
        /// <summary>
        /// Resets only gain, mute, level and link; limits, name, phase and sensitivity keep their
        /// values.
        /// </summary>
        public override void ResetParam()
        {
            this.Gain = 0;
            this.Mute = false;
            this.Level = -7200;
            this.Link = false;
            
        }
        #endregion ResetParam

        /// <summary>
        /// -1 means the channel is in no group; the Gain and Mute setters check for 0 or more.
        /// </summary>
        public int GroupIndex = -1;

        /// <summary>
        /// Subscribes to the NotifyValue fields so changes written straight to them, not only
        /// through the properties, still reach bound controls.
        /// </summary>
        public ChanOutput()
        {
            N_Gain.PropertyChanged += N_Gain_PropertyChanged;
            N_Mute.PropertyChanged += N_Mute_PropertyChanged;
            N_Name.PropertyChanged += N_Name_PropertyChanged;
            N_Link.PropertyChanged += N_Link_PropertyChanged;
            N_MinGain.PropertyChanged += N_MinGain_PropertyChanged;
            N_MaxGain.PropertyChanged += N_MaxGain_PropertyChanged;
            N_Sensitivity.PropertyChanged += N_Sensitivity_PropertyChanged;
            N_Phase.PropertyChanged += N_Phase_PropertyChanged;
        }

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
        /// Sensitivity changes are reported as changes to the Sen0 and Sen1 radio pair.
        /// </summary>
        private void N_Sensitivity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Sen0");
            NotifyPropertyChanged("Sen1");
        }

        private void N_Name_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("ChanName");
        }

        private void N_Mute_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Mute");
        }

        /// <summary>
        /// 增益超出最小最大值范围时限定到范围内
        /// </summary>
        private void N_Gain_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // If the limits are inverted, for example min 12 above max -72, no clamping is done.
            if (N_MinGain.Value > N_MaxGain.Value) return;
            // For example with limits -7200 and 1200 in hundredths, a stored gain of 1500 is set
            // back to 1200 and -8000 is raised to -7200.
            if (N_Gain.Value < N_MinGain.Value)
            {
                N_Gain.Value = N_MinGain.Value;
            }
            else if (N_Gain.Value > N_MaxGain.Value)
            {
                N_Gain.Value = N_MaxGain.Value;
            }
            // Notified even when no clamping happened, so the Gain binding refreshes after any
            // N_Gain change.
            NotifyPropertyChanged("Gain");
        }



        #region Copy,Paste,接口IChanViewData 的方法
        /// <summary>
        /// Builds a new detached ChanOutput with GroupIndex -1, so the group flag is not touched;
        /// name and link are not copied.
        /// </summary>
        public IChanViewData Copy()
        {
            ChanOutput chanInput = new ChanOutput();
            chanInput.ChanIndex = this.ChanIndex;
            chanInput.Mute = this.Mute;
            chanInput.Sensitivity = this.Sensitivity;
            chanInput.MaxGain = this.MaxGain;
            chanInput.MinGain = this.MinGain;
            chanInput.Gain = this.Gain;
            // Of the three output-type setters only the one given true writes, so the copy ends up
            // with the source's type.
            chanInput.NetChannelA = NetChannelA;
            chanInput.NetChannelB = NetChannelB;
            chanInput.NormalOutput = NormalOutput;
            chanInput.Phase = Phase;
            return chanInput;
        }
        /// <summary>
        /// Copies settings from another ChanOutput through the setters; other IChanViewData types
        /// are ignored.
        /// </summary>
        public void Paste(IChanViewData viewData)
        {
            ChanOutput chanInput = viewData as ChanOutput;
            if (chanInput != null)
            {
                this.Mute = chanInput.Mute;
                this.Sensitivity = chanInput.Sensitivity;
                // Limits are set before the gain so the pasted gain is clamped against the pasted
                // range.
                this.MaxGain = chanInput.MaxGain;
                this.MinGain = chanInput.MinGain;
                this.Gain = chanInput.Gain;
                this.Phase = chanInput.Phase;

                this.NormalOutput = chanInput.NormalOutput;
                this.NetChannelA = chanInput.NetChannelA;
                this.NetChannelB = chanInput.NetChannelB;
            }

        }
        #endregion
    }

}
