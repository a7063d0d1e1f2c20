/*
 * Models for a device control UI: Player holds per-channel playback state for data binding and
 * keeps its three pan flags consistent through TrackType, PlayList renumbers its PlayItem entries
 * whenever the collection changes, RecordFile and RecordList hold recordings, and SystemSetting
 * converts a system gain and mute between user units and the device-specific protocol structs. The
 * classes report changes through INotifyPropertyChanged, and members marked ScriptIgnore are left
 * out when a JavaScriptSerializer turns these objects into JSON.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Net;
using System.Web.Script.Serialization;
using System.Windows;
using NAudio.Wave;
using DSP.Config;
using DSP.Protocol;

namespace DSP.Models
{
    /// <summary>
    /// Playback state of one channel. The LeftPan, RightPan and StereoPan flags and TrackType are
    /// tied together: setting a pan flag to true sets TrackType, and setting TrackType rewrites all
    /// three flags so that at most one stays true.
    /// </summary>
    public class Player : INotifyPropertyChanged
    {

        /// <summary>
        /// Raised from the TrackType setter only when the value changes. The new Enum_TrackType
        /// value is passed as the sender, with null arguments.
        /// </summary>
        public event EventHandler<EventArgs> TackTypeChanged;

        #region 每条通道的UI绑定与模型数据
        /// <summary>播放通道索引</summary>
        private int chanIndex;
        public int ChanIndex
        {
            get { return chanIndex; }
            set
            {
                if (chanIndex != value)
                {
                    chanIndex = value;
                    NotifyPropertyChanged("ChanIndex");
                }
            }
        }

        /// <summary>播放通道名</summary>
        private string chanName;
        public string ChanName
        {
            get { return chanName; }
            set
            {
                if (chanName != value)
                {
                    chanName = value;
                    NotifyPropertyChanged("ChanName");
                }
            }
        }

        public void ChangeLanguage()
        {
        }

        /// <summary>标题</summary>
        private string title;
        [ScriptIgnore]
        public string Title
        {
            get { return title; }
            set
            {
                if (title != value)
                {
                    title = value;
                    NotifyPropertyChanged("Title");
                }
            }
        }

        /// <summary>显示高度</summary>
        private double realHeight;
        public double RealHeight
        {
            get { return realHeight; }
            set
            {
                if (realHeight != value)
                {
                    realHeight = value;
                    NotifyPropertyChanged("RealHeight");
                }
            }
        }

        /// <summary>回放增益</summary>
        private float gain;
        public float Gain
        {
            get { return gain; }
            set
            {
                if (gain != value)
                {
                    gain = value;
                    NotifyPropertyChanged("Gain");
                }
            }
        }

        /// <summary>左声道轨</summary>
        private bool leftPan;
        public bool LeftPan
        {
            get { return leftPan; }
            set
            {
                if (leftPan != value)
                {
                    leftPan = value;
                    // Only a change to true selects a track type. Clearing the flag leaves
                    // TrackType and the other flags as they are. Example: LeftPan = true sets
                    // TrackType to MONORIGHT, whose switch case sets leftPan, clears rightPan and
                    // stereoPan, and raises TackTypeChanged and "TrackType" before "LeftPan" is
                    // raised here.
                    if (value == true)
                    {
                        TrackType = Enum_TrackType.MONORIGHT;
                    }
                    NotifyPropertyChanged("LeftPan");
                }
            }
        }

        /// <summary>右声道轨</summary>
        private bool rightPan;
        public bool RightPan
        {
            get { return rightPan; }
            set
            {
                if (rightPan != value)
                {
                    rightPan = value;
                    // Maps to MONOLFET, the same value the TrackType setter turns back into
                    // rightPan = true.
                    if (value == true)
                    {
                        TrackType = Enum_TrackType.MONOLFET;
                    }
                    NotifyPropertyChanged("RightPan");
                }
            }
        }

        /// <summary>立体声轨</summary>
        private bool stereoPan;
        public bool StereoPan
        {
            get { return stereoPan; }
            set
            {
                if (stereoPan != value)
                {
                    stereoPan = value;
                    // Maps to STEREO_NORMAL, the value that the constructor with a device IP
                    // selects.
                    if (value == true)
                    {
                        TrackType = Enum_TrackType.STEREO_NORMAL;
                    }
                    NotifyPropertyChanged("StereoPan");
                }
            }
        }

        /// <summary>左声道电平</summary>
        private double levelLeft;
        [ScriptIgnore]
        public double LevelLeft
        {
            get { return levelLeft; }
            set
            {
                if (levelLeft != value)
                {
                    levelLeft = value;
                    NotifyPropertyChanged("LevelLeft");
                }
            }
        }

        /// <summary>右声道电平</summary>
        private double levelRight;
        [ScriptIgnore]
        public double LevelRight
        {
            get { return levelRight; }
            set
            {
                if (levelRight != value)
                {
                    levelRight = value;
                    NotifyPropertyChanged("LevelRight");
                }
            }
        }

        /// <summary>自动播放</summary>
        private bool isAutoPlay;
        public bool IsAutoPlay
        {
            get { return isAutoPlay; }
            set
            {
                // Unlike most setters here, this one raises the notification even when the value
                // is unchanged.
                isAutoPlay = value;
                NotifyPropertyChanged("IsAutoPlay");
            }
        }

        /// <summary>绑定回放的媒体GUID</summary>
        private Guid mediaGuid;
        public Guid MediaGuid
        {
            get { return mediaGuid; }
            set
            {
                if (mediaGuid != value)
                {
                    mediaGuid = value;
                    NotifyPropertyChanged("MediaGuid");
                    // The new Guid is passed as the sender, with null arguments, after the
                    // "MediaGuid" notification.
                    if (MediaGuidChanged != null)
                    {
                        MediaGuidChanged(value, null);
                    }
                }
            }
        }
        public event EventHandler<EventArgs> MediaGuidChanged;
        /// <summary>玩家的标识</summary>
        private Guid guid;
        public Guid _Guid
        {
            get { return guid; }
            set
            {
                guid = value;
                // The notification name is "Guid", not "_Guid", so bindings must use the property
                // name that is announced.
                NotifyPropertyChanged("Guid");
            }
        }

        /// <summary>播放的轨道类型</summary>
        private Enum_TrackType trackType;
        public Enum_TrackType TrackType
        {
            get { return trackType; }
            set
            {
                if (trackType != value)
                {
                    trackType = value;
                    // The backing fields are written directly, so no LeftPan, RightPan or
                    // StereoPan notifications are raised from here, only TackTypeChanged and
                    // "TrackType". Values outside the three cases leave the flags unchanged.
                    switch (value)
                    {
                        case Enum_TrackType.MONORIGHT:
                            leftPan = true;
                            rightPan = false;
                            stereoPan = false;
                            break;
                        case Enum_TrackType.MONOLFET:
                            rightPan = true;
                            leftPan = false;
                            stereoPan = false;
                            break;
                        case Enum_TrackType.STEREO_NORMAL:
                            stereoPan = true;
                            rightPan = false;
                            leftPan = false;
                            break;
                    }
                    if (TackTypeChanged != null)
                    {
                        TackTypeChanged(value, null);
                    }
                    NotifyPropertyChanged("TrackType");
                }
            }
        }

        /// <summary>
        /// Display strings in "mm:ss" form. InitData resets them to "00:00".
        /// </summary>
        private string totalTime = "00:00";
        [ScriptIgnore]
        public string TotalTime
        {
            get { return totalTime; }
            set
            {
                totalTime = value;
                NotifyPropertyChanged("TotalTime");
            }
        }

        private string currentTime = "00:00";
        [ScriptIgnore]
        public string CurrentTime
        {
            get { return currentTime; }
            set
            {
                currentTime = value;
                NotifyPropertyChanged("CurrentTime");
            }
        }

        /// <summary>在线存储回放的百分比 </summary>
        private float playProgress;
        [ScriptIgnore]
        public float PlayProgress
        {
            get { return playProgress; }
            set
            {
                if (playProgress != value)
                {
                    playProgress = value;
                    NotifyPropertyChanged("PlayProgress");
                }
            }
        }

        #endregion
        #region 收藏播放是否是DVS

        /// <summary>
        /// Plain field with no change notification. Clone copies it, but SetData does not.
        /// </summary>
        public bool IsDVS = false;
        #endregion

        /// <summary>
        /// Each Player starts with its own empty list. Neither Clone nor SetData copies it.
        /// </summary>
        public PlayList _PlayList = new PlayList();

        /// <summary>设备的IP</summary>
        [ScriptIgnore]
        private IPAddress DevIP;

        /// <summary>构造一个播放单元</summary>
        /// <param name="devIp">绑定的设备IP</param>
        public Player(IPAddress devIp)
        {
            // StereoPan = true runs the TrackType setter, so a new player starts as STEREO_NORMAL
            // with gain 50.
            DevIP = devIp;
            StereoPan = true;
            Gain = 50f;
        }

        /// <summary>
        /// Parameterless form, as a JavaScriptSerializer needs to deserialize. It leaves DevIP
        /// null, the pan flags false and Gain 0.
        /// </summary>
        public Player() { }

        /// <summary>
        /// Builds a new player bound to devIP and copies most settings. ChanName, RealHeight,
        /// LeftPan, the levels and _PlayList are not copied. TrackType is assigned after RightPan
        /// and StereoPan, so it decides the final flags. Example: for a MONORIGHT source, StereoPan
        /// = false first clears the constructor's stereo flag, then TrackType = MONORIGHT sets
        /// leftPan.
        /// </summary>
        public Player Clone(IPAddress devIP)
        {
            Player p = new Player(devIP);
            p.ChanIndex = ChanIndex;
            p.CurrentTime = CurrentTime;
            p.Gain = Gain;
            p.MediaGuid = MediaGuid;
            p.PlayProgress = PlayProgress;
            p.RightPan = RightPan;
            p.StereoPan = StereoPan;
            p.Title = Title;
            p.TotalTime = TotalTime;
            p.TrackType = TrackType;
            p._Guid = _Guid;
            p.IsAutoPlay = IsAutoPlay;
            p.IsDVS = IsDVS;
            return p;
        }

        /// <summary>
        /// Copies the playback settings of another player into this one, keeping this player's
        /// index, identity, list and handlers. Subscribers to MediaGuidChanged and TackTypeChanged
        /// are raised if those values differ. TrackType is assigned last, so a change of type
        /// rewrites the pan flags set just before it.
        /// </summary>
        public void SetData(Player player)
        {
            this.Gain = player.Gain;
            this.MediaGuid = player.MediaGuid;
            this.RightPan = player.RightPan;
            this.LeftPan = player.LeftPan;
            this.StereoPan = player.StereoPan;
            this.Title = player.Title;
            this.TotalTime = player.TotalTime;
            this.TrackType = player.TrackType;
        }


        /// <summary>
        /// The attribute targets the event's backing field, which keeps subscribed handlers out of
        /// binary serialization.
        /// </summary>
        [field: NonSerialized]
        /// <summary>属性变化</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        /// <summary>
        /// Clears only the values shown while a track plays. Gain, MediaGuid, TrackType and the pan
        /// flags keep their values.
        /// </summary>
        public void InitData()
        {
            LevelLeft = 0;
            LevelRight = 0;
            PlayProgress = 0;
            CurrentTime = "00:00";
            TotalTime = "00:00";
            Title = string.Empty;
        }
    }

    /// <summary>播放列表项</summary>
    public class PlayItem : INotifyPropertyChanged
    {
        /// <summary>
        /// A WPF Visibility rather than a bool, so a view can bind it directly. It starts Hidden.
        /// </summary>
        private Visibility isPlaying = Visibility.Hidden;

        [ScriptIgnore]
        public Visibility IsPlaying
        {
            get { return isPlaying; }
            set
            {
                isPlaying = value;
                NotifyPropertyChanged("IsPlaying");
            }
        }

        [ScriptIgnore]
        public IPAddress DevIP;
        private string fileName;
        /// <summary>文件名</summary>
        public string FileName
        {
            get { return fileName; }
            set
            {
                fileName = value;
                NotifyPropertyChanged("FileName");
            }
        }

        private int index;
        /// <summary>序列号</summary>
        public int Index
        {
            get { return index; }
            set
            {
                // IndexDis is kept one higher than Index for one-based display. Example: Index 0
                // shows as 1.
                index = value;
                IndexDis = value + 1;
                NotifyPropertyChanged("Index");
            }
        }

        private int indexDis;
        /// <summary>序列号</summary>
        public int IndexDis
        {
            get { return indexDis; }
            set
            {
                indexDis = value;
                NotifyPropertyChanged("IndexDis");
            }
        }

        private string filePath;
        /// <summary>文件路径</summary>
        public string FilePath
        {
            get { return filePath; }
            set
            {
                filePath = value;
                NotifyPropertyChanged("FilePath");
            }
        }

        private int totalTime;
        /// <summary>总时间-秒计时</summary>
        public int TotalTime
        {
            get { return totalTime; }
            set
            {
                totalTime = value;
                NotifyPropertyChanged("TotalTime");
            }
        }
        /// <summary>总时间</summary>
        private string totalTimeStr;
        [ScriptIgnore]
        public string TotalTimeStr
        {
            get
            {
                // TotalTime is read as seconds. Days and hours are added only when non-zero.
                // Example: 3725 gives 1 h 2 min 5 s, which becomes "01:02:05", while 125 gives
                // "02:05". The value is computed on each read and raises no notification of its
                // own.
                TimeSpan ts = new TimeSpan(0, 0, TotalTime);
                string totalTimeS = string.Empty;
                if (ts.Days > 0)
                {
                    totalTimeS += ts.Days.ToString("00");
                    totalTimeS += ":";
                }
                if (ts.Hours > 0)
                {
                    totalTimeS += ts.Hours.ToString("00");
                    totalTimeS += ":";
                }
                totalTimeS += ts.Minutes.ToString("00");
                totalTimeS += ":";
                totalTimeS += ts.Seconds.ToString("00"); 
                return totalTimeS;
            }
        }

        #region INotifyPropertyChanged 成员
        public event PropertyChangedEventHandler PropertyChanged;

        //修改通知器
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }

    /// <summary>
    /// Playlist of PlayItem entries plus scheduling fields. The collection handler keeps every
    /// item's Index equal to its position.
    /// </summary>
    public class PlayList : INotifyPropertyChanged
    {
        private ObservableCollection<PlayItem> listItem = new ObservableCollection<PlayItem>();
        public ObservableCollection<PlayItem> ListItem
        {
            get { return listItem; }
            set
            {
                // Replacing the collection does not move the CollectionChanged handler to it.
                // RegistEvent must be called again for the new collection to be renumbered.
                listItem = value;
                NotifyPropertyChanged("ListItem");
            }
        }

        public EnumPlayMode PlayMode;
        /// <summary>自动播放</summary>
        public bool AutoPlay;
        /// <summary>开始时间</summary>
        public int StartTime;
        /// <summary>结束时间</summary>
        public int EndTime;

        /// <summary>播放的日期</summary>
        public string PlayDay;
        public PlayList()
        {
            // Hooks renumbering to the collection created by the field initializer.
            RegistEvent();
        }
        public void RegistEvent()
        {
            // Removing the handler before adding it means repeated calls leave exactly one
            // subscription.
            ListItem.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(ListItem_CollectionChanged);
            ListItem.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(ListItem_CollectionChanged);
        }
        /// <summary>
        /// Renumbers all items from 0 on any kind of change (add, remove, move, replace or reset).
        /// Example: removing the second of three items leaves Index 0 and 1, displayed as 1 and 2.
        /// Each assignment raises that item's Index and IndexDis notifications.
        /// </summary>
        void ListItem_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            int idx = 0;
            foreach (PlayItem p in ListItem)
            {
                p.Index = idx;
                idx++;
            }
        }

        #region INotifyPropertyChanged 成员
        public event PropertyChangedEventHandler PropertyChanged;

        //修改通知器
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }

    /// <summary>
    /// A recorded file entry that can detach itself from its owning recorder's list.
    /// </summary>
    public class RecordFile : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged成员
        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        private string fileName;
        /// <summary>文件名</summary>
        public string FileName
        {
            get { return fileName; }
            set
            {
                if (fileName != value)
                {
                    fileName = value;
                    NotifyPropertyChanged("FileName");
                }
            }
        }

        private string totalTime;
        /// <summary>总时间</summary>
        public string TotalTime
        {
            get { return totalTime; }
            set
            {
                if (totalTime != value)
                {
                    totalTime = value;
                    NotifyPropertyChanged("TotalTime");
                }
            }
        }

        private string filePath;
        /// <summary>文件路径</summary>
        public string FilePath
        {
            get { return filePath; }
            set
            {
                if (filePath != value)
                {
                    filePath = value;
                    NotifyPropertyChanged("FilePath");
                }
            }
        }

        /// <summary>
        /// Plain field with no change notification.
        /// </summary>
        public Guid palyerId;

        public Recorder Parent;

        /// <summary>
        /// Does nothing when Parent is null. Otherwise the entry is removed from the parent's
        /// record list by reference, and nothing happens if it is not in the list.
        /// </summary>
        public void Remove()
        {
            if (Parent != null)
            {
                Parent._RecordList.ListItem.Remove(this);
            }
        }
    }

    /// <summary>
    /// Holds the recording entries. PropertyChanged is raised only when the whole collection is
    /// replaced, not when items are added or removed.
    /// </summary>
    public class RecordList
    {
        #region INotifyPropertyChanged成员
        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        private ObservableCollection<RecordFile> listItem = new ObservableCollection<RecordFile>();
        public ObservableCollection<RecordFile> ListItem
        {
            get { return listItem; }
            set
            {
                listItem = value;
                NotifyPropertyChanged("ListItem");
            }
        }
    }

    /// <summary>
    /// System gain and mute. Gain is held as a scaled value in N_Gain (user value × 100) and is
    /// sent to or read from one of four protocol struct layouts chosen by DeviceType.
    /// </summary>
    [RelaType(typeof(DSP.Protocol.DataStructs.tag_systemSetting))]
    public class SystemSetting : BaseParam
    {
        /// <summary>
        /// Gain 0 becomes an N_Gain value of 0 through the Gain setter.
        /// </summary>
        public override void ResetParam()
        {
            Gain = 0;
            Mute = false;
        }

        [Compile(StructFieldIndex = 1, ObjectFileName_En = "System Gain", ObjectFileName = "系统增益", ObjectFileName_Tw = "系統增益", DisplayDecimalOffset = 100)]
        public NotifyValue<float> N_Gain = new NotifyValue<float>();
        [Compile(StructFieldIndex = 2, ObjectFileName_En = "System Mute", ObjectFileName = "系统静音", ObjectFileName_Tw = "系統靜音", type = "mute")]
        public NotifyValue<bool> N_Mute = new NotifyValue<bool>();

        public SystemSetting()
        {
            // Forwards changes made directly on the NotifyValue objects as "Gain" and "Mute"
            // notifications on this object.
            N_Gain.PropertyChanged += N_Gain_PropertyChanged;
            N_Mute.PropertyChanged += N_Mute_PropertyChanged;
        }

        void N_Mute_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Mute");
        }

        void N_Gain_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Gain");
        }

        public float Gain
        {
            // Converts the stored value back to user units. Example: a stored value of -650 reads
            // as -6.5.
            get { return N_Gain.Value / 100f; }
            set
            {
                // Values below -72 are replaced by -120 before scaling. Example: -80 is stored as
                // -12000, -72 stays -7200, and -6.5 becomes -650.
                if (value < -72f)
                {
                    value = -120;
                }
                N_Gain.Value = value * 100;
                NotifyPropertyChanged("Gain");
            }
        }

        public bool Mute
        {
            get { return N_Mute.Value; }
            set
            {
                N_Mute.Value = value;
                NotifyPropertyChanged("Mute");
            }
        }

        /// <summary>
        /// Builds the protocol struct for the current DeviceType and returns it boxed. Device types
        /// not listed give null.
        /// </summary>
        public override object FillAudioStruct()
        {
            switch (DeviceType)
            {
                case EnumDeviceType.ALL88_8416:
                case EnumDeviceType.CommAux:
                case EnumDeviceType.ALL88_AUX:
                    DSP.Protocol.DataStructs.tag_systemSetting systemSetting = default(DSP.Protocol.DataStructs.tag_systemSetting);
                    // The float is cast to short, which drops any fraction toward zero. Example: a
                    // gain of -6.555 is stored as -655.5 and sent as -655. The lowest gain, -120,
                    // is -12000, which is within the short range.
                    systemSetting.gain = (short)N_Gain.Value;
                    // Mute is sent as 1 for true and 0 for false.
                    systemSetting.mute = (short)(N_Mute.Value ? 1 : 0);
                    return systemSetting;
                case EnumDeviceType.QDSP_4AEC:
                    DSP.Protocol.DataStructs_4aec.tag_systemSetting systemSetting_new = default(DSP.Protocol.DataStructs_4aec.tag_systemSetting);
                    systemSetting_new.gain = (short)N_Gain.Value;
                    systemSetting_new.mute = (short)(N_Mute.Value ? 1 : 0);
                    return systemSetting_new;
                case EnumDeviceType.ALL88_45DA:
                    DSP.Protocol.DataStructs_44DA.tag_systemSetting systemSetting_45DA = default(DSP.Protocol.DataStructs_44DA.tag_systemSetting);
                    systemSetting_45DA.gain = (short)N_Gain.Value;
                    systemSetting_45DA.mute = (short)(N_Mute.Value ? 1 : 0);
                    return systemSetting_45DA;
                case EnumDeviceType.ALL88_DT:
                    DSP.Protocol.DataStructs_64D.tag_systemSetting systemSetting_64D = default(DSP.Protocol.DataStructs_64D.tag_systemSetting);
                    systemSetting_64D.gain = (short)N_Gain.Value;
                    systemSetting_64D.mute = (short)(N_Mute.Value ? 1 : 0);
                    return systemSetting_64D;
            }
            return null;
        }

        /// <summary>
        /// Reads a struct of the layout that matches DeviceType. A boxed struct of any other type
        /// makes the cast throw InvalidCastException. Device types not listed leave the values
        /// unchanged.
        /// </summary>
        public override void FillParams(object Aud_struct)
        {
            switch (DeviceType)
            {
                case EnumDeviceType.ALL88_8416:
                case EnumDeviceType.CommAux:
                case EnumDeviceType.ALL88_AUX:
                    DSP.Protocol.DataStructs.tag_systemSetting systemSetting = (DSP.Protocol.DataStructs.tag_systemSetting)Aud_struct;
                    // Goes through the Gain setter, so the -72 rule still applies. Example: a
                    // struct gain of -9000 becomes -90, which is stored as -12000.
                    Gain = systemSetting.gain / 100f;
                    // Only exactly 1 counts as muted. Any other value reads as unmuted.
                    Mute = systemSetting.mute == 1 ? true : false;
                    break;
                case EnumDeviceType.QDSP_4AEC:
                    DSP.Protocol.DataStructs_4aec.tag_systemSetting systemSetting_new = (DSP.Protocol.DataStructs_4aec.tag_systemSetting)Aud_struct;
                    Gain = systemSetting_new.gain / 100f;
                    Mute = systemSetting_new.mute == 1 ? true : false;
                    break;

                case EnumDeviceType.ALL88_DT:
                    DSP.Protocol.DataStructs_64D.tag_systemSetting systemSetting_64D = (DSP.Protocol.DataStructs_64D.tag_systemSetting)Aud_struct;
                    Gain = systemSetting_64D.gain / 100f;
                    Mute = systemSetting_64D.mute == 1 ? true : false;
                    break;
                case EnumDeviceType.ALL88_45DA:
                    DSP.Protocol.DataStructs_44DA.tag_systemSetting systemSetting_45DA = (DSP.Protocol.DataStructs_44DA.tag_systemSetting)Aud_struct;
                    Gain = systemSetting_45DA.gain / 100f;
                    Mute = systemSetting_45DA.mute == 1 ? true : false;
                    break;
            }
        }
    }
}
