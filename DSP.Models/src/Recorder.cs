/*
 * Holds the bindable state of one recording channel: capture device, gain, pan mode, storage
 * folder and playback display values. Each setter raises PropertyChanged, usually only when the
 * value changes. The device link uses NAudio. RecordID picks an active Windows capture endpoint,
 * and SelectedDevice reads that endpoint's master volume into Gain, while setting Gain writes the
 * volume back. The three pan flags are kept mutually exclusive through TrackType. Clone and
 * SetData copy settings between recorders, and ScriptIgnore keeps device and display members out
 * of JavaScriptSerializer output.
 */
using NAudio.CoreAudioApi;
using NAudio.Wave;
using DSP.Common;
using DSP.Config;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Web.Script.Serialization;
using System.Windows.Forms;

namespace DSP.Models
{   /// <summary>
    /// 录音控制类
    /// </summary>
    public class Recorder : INotifyPropertyChanged
    {
        #region 属性
        private int chanIndex;
        /// <summary>
        /// 录音通道
        /// </summary>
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

        /// <summary>
        /// 录音标题：记录音频文件名、总时间、当前时间
        /// </summary>
        private string title;
        [ScriptIgnore]
        public string Title
        {
            get
            { return title; }
            set
            {
                if (title != value)
                {
                    title = value;
                    NotifyPropertyChanged("Title");
                }
            }
        }
        /// <summary>
        /// 录音模块高度
        /// </summary>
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

        private float gain;
        /// <summary>
        /// 增益值
        /// </summary>
        public float Gain
        {
            get { return gain; }
            set
            {
                // Gain is a percentage of the endpoint's master volume scalar: setting 50 writes
                // 0.5 to the selected device. With no device selected, only the stored value
                // changes.
                if (gain != value)
                {
                    gain = value;
                    if (SelectedDevice != null)
                    {
                        SelectedDevice.AudioEndpointVolume.MasterVolumeLevelScalar = value / 100;
                    }
                    NotifyPropertyChanged("Gain");
                }
            }
        }

        private string recordpath;

        /// <summary>
        /// 录音存储路径
        /// </summary>
        public string RecordPath
        {
            get
            {
                // A null or empty path is replaced by a RecordFiles folder beside the running
                // executable. This assignment raises no PropertyChanged, and the folder is not
                // created here.
                if (string.IsNullOrEmpty(recordpath))
                {
                    string tExePath = Process.GetCurrentProcess().MainModule.FileName;
                    string tExeDir = System.IO.Path.GetDirectoryName(tExePath);
                    recordpath = System.IO.Path.Combine(tExeDir, "RecordFiles");
                }
                return recordpath;
            }
            set
            {
                if (recordpath != value)
                {
                    recordpath = value;
                    NotifyPropertyChanged("RecordPath");
                }
            }
        }

        [ScriptIgnore]
        public IEnumerable<MMDevice> CaptureDevices
        {
            // Every read builds a new enumerator and returns a snapshot array of the active
            // capture endpoints, so two reads can return different lists.
            get
            {
                var enumerator = new MMDeviceEnumerator();
                return enumerator.EnumerateAudioEndPoints(DataFlow.Capture, DeviceState.Active).ToArray();
            }
        }
        private string recordId;
        public string RecordID
        {
            get { return recordId; }
            set
            {
                if (recordId != value)
                {
                    recordId = value;
                    // An ID that matches no active capture device sets SelectedDevice to null,
                    // while the stored ID is kept.
                    SelectedDevice = CaptureDevices.FirstOrDefault(c => c.ID.Equals(value));
                    NotifyPropertyChanged("RecordID");
                }
            }
        }
        private MMDevice selectedDevice;
        [ScriptIgnore]
        public MMDevice SelectedDevice
        {
            get { return selectedDevice; }
            set
            {
                if (selectedDevice != value)
                {
                    selectedDevice = value;
                    NotifyPropertyChanged("SelectedDevice");
                    if (selectedDevice != null)
                    {
                        recordId = selectedDevice.ID;
                        // Both fields are written directly. Reading the device volume therefore
                        // does not write it back, and RecordID raises no notification here. Gain
                        // is notified even when the device is null and the gain is unchanged.
                        gain = SelectedDevice.AudioEndpointVolume.MasterVolumeLevelScalar * 100;
                    }
                    NotifyPropertyChanged("Gain");
                }
            }
        }
        private bool leftPan;

        /// <summary>
        /// Only setting true does more than store the flag: it changes TrackType, which clears the
        /// other two flags. Setting false leaves TrackType and the other flags as they are.
        /// RightPan and StereoPan work the same way.
        /// </summary>
        public bool LeftPan
        {
            get { return leftPan; }
            set
            {
                if (leftPan != value)
                {
                    leftPan = value;
                    if (value)
                    {
                        TrackType = Enum_TrackType.MONOLFET;
                    }
                    NotifyPropertyChanged("LeftPan");
                }
            }
        }

        private bool rightPan;

        public bool RightPan
        {
            get { return rightPan; }
            set
            {
                if (rightPan != value)
                {
                    rightPan = value;
                    if (value)
                    {
                        TrackType = Enum_TrackType.MONORIGHT;

                    }
                    NotifyPropertyChanged("RightPan");
                }
            }
        }
        public bool IsDVS = false;
        private bool stereoPan;

        public bool StereoPan
        {
            get { return stereoPan; }
            set
            {
                if (stereoPan != value)
                {
                    stereoPan = value;
                    if (value)
                    {
                        TrackType = Enum_TrackType.STEREO_NORMAL;
                    }
                    NotifyPropertyChanged("StereoPan");
                }
            }
        }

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
        private Guid mediaGuid;


        /// <summary>
        /// Both events pass the new value as the sender and null event arguments.
        /// </summary>
        public event EventHandler<EventArgs> TackTypeChanged;
        public event EventHandler<EventArgs> MediaGuidChanged;
        /// <summary>
        /// 工程文件Guid
        /// </summary>
        public Guid MediaGuid
        {
            get { return mediaGuid; }
            set
            {
                if (mediaGuid != value)
                {
                    mediaGuid = value;
                    NotifyPropertyChanged("MediaGuid");
                    if (MediaGuidChanged != null)
                    {
                        MediaGuidChanged(value, null);
                    }
                }
            }
        }


        private Guid guid;
        /// <summary>
        /// 工程文件Guid
        /// </summary>
        public Guid _Guid
        {
            get { return guid; }
            set
            {
                guid = value;
                NotifyPropertyChanged("Guid");
            }
        }


        private Enum_TrackType trackType;

        public RecordList _RecordList = new RecordList();

        public Enum_TrackType TrackType
        {
            get { return trackType; }
            set
            {
                if (trackType != value)
                {
                    trackType = value;
                    // The pan flags are written through their fields, so here only TrackType
                    // raises PropertyChanged. Any other enum value leaves the flags untouched.
                    // Example: LeftPan = true stores leftPan, then this switch sets rightPan and
                    // stereoPan to false.
                    switch (value)
                    {
                        case Enum_TrackType.MONOLFET:
                            leftPan = true;
                            rightPan = false;
                            stereoPan = false;
                            break;
                        case Enum_TrackType.MONORIGHT:
                            rightPan = true;
                            leftPan = false;
                            stereoPan = false;
                            break;
                        case Enum_TrackType.STEREO_NORMAL:
                            stereoPan = true;
                            rightPan = false;
                            leftPan = false;
                            break;
                        default:
                            break;
                    }
                    // TackTypeChanged fires before the PropertyChanged for TrackType.
                    if (TackTypeChanged != null)
                    {
                        TackTypeChanged(value, null);
                    }
                    NotifyPropertyChanged("TrackType");

                }
            }
        }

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

        private bool isAutoPlay;

        public bool IsAutoPlay
        {
            get { return isAutoPlay; }
            set
            {
                isAutoPlay = value;
                NotifyPropertyChanged("IsAutoPlay");
            }
        }


        #endregion


        #region 构造函数

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        /// <summary>
        /// Clears the meters, progress, times and title. CurrentTime and TotalTime always notify,
        /// while the others notify only when their value differs.
        /// </summary>
        public void InitData()
        {
            LevelLeft = 0;
            LevelRight = 0;
            PlayProgress = 00;
            CurrentTime = "00:00";
            TotalTime = "00:00";
            Title = string.Empty;
        }
        public Recorder()
        {
            // Makes a new recorder stereo through TrackType. Gain 100 is only stored, because no
            // device is selected yet.
            StereoPan = true;
            Gain = 100;
        }

        /// <summary>
        /// Order matters. Gain is set before RecordID, so when the ID matches an active endpoint,
        /// selecting it replaces the copy's gain with the device's current volume. TrackType is set
        /// after the pan flags and restores them, so LeftPan need not be copied. RecordPath is read
        /// through its getter, so the copy always gets a non-empty path. ChanName, RealHeight, the
        /// meter levels and _RecordList are not copied.
        /// </summary>
        public Recorder Clone()
        {
            var tRecorder = new Recorder();
            tRecorder.ChanIndex = ChanIndex;
            tRecorder.CurrentTime = CurrentTime;
            tRecorder.Gain = Gain;
            tRecorder.MediaGuid = MediaGuid;
            tRecorder.RecordID = RecordID;
            tRecorder.PlayProgress = PlayProgress;
            tRecorder.RightPan = RightPan;
            tRecorder.StereoPan = StereoPan;
            tRecorder.Title = Title;
            tRecorder.TotalTime = TotalTime;
            tRecorder.TrackType = TrackType;
            tRecorder._Guid = _Guid;
            tRecorder.IsAutoPlay = IsAutoPlay;
            tRecorder.IsDVS = IsDVS;
            tRecorder.RecordPath = RecordPath;
            return tRecorder;
        }

        /// <summary>
        /// Copies the same members in the same order as Clone, so the same gain and pan ordering
        /// applies. MediaGuid and TrackType raise their change events only when the incoming value
        /// differs.
        /// </summary>
        public void SetData(Recorder recoder)
        {
            ChanIndex = recoder.ChanIndex;
            CurrentTime = recoder.CurrentTime;
            Gain = recoder.Gain;
            MediaGuid = recoder.MediaGuid;
            RecordID = recoder.RecordID;
            PlayProgress = recoder.PlayProgress;
            RightPan = recoder.RightPan;
            StereoPan = recoder.StereoPan;
            Title = recoder.Title;
            TotalTime = recoder.TotalTime;
            TrackType = recoder.TrackType;
            _Guid = recoder._Guid;
            IsAutoPlay = recoder.IsAutoPlay;
            IsDVS = recoder.IsDVS;
            RecordPath = recoder.RecordPath;
        }
        /// <summary>
        /// 浏览文件夹指令
        /// </summary>
        SimpleMvvmToolkit.DelegateCommand pathBrowserCmd;
        [ScriptIgnore]
        public SimpleMvvmToolkit.DelegateCommand PathBrowserCmd
        {
            get
            {
                // The command is created on the first read and reused afterwards.
                return pathBrowserCmd
                ?? (pathBrowserCmd = new SimpleMvvmToolkit.DelegateCommand(pathBrowser));
            }
            private set { pathBrowserCmd = value; }
        }
        void pathBrowser()
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            // Only OK changes RecordPath; cancelling the dialog keeps the current path.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                RecordPath = dialog.SelectedPath;
            }
        }
    }
}
