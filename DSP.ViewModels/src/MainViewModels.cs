/*
 * Binds one DSP device, keyed by its IP address, to the UI. It exposes progress and visibility
 * properties for loading, exporting, uploading, importing and log writing, along with online
 * flags, master mute and the current scene. The constructor prepares the per-IP ParamManager,
 * configures the timers and subscribes handlers to that device's message manager. A scene change
 * reaches the Sence setter either from the user, which sends load commands to the device, or from
 * MsgManager_NotifyGetSence, which sets _isLoadingParam so the setter does not echo a command back
 * before it requests the parameters. Log files are fetched one index at a time: GetLogInformation
 * starts the chain and GetLogDataFinished advances it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SimpleMvvmToolkit;
using System.Timers;
using DSP.Protocol;
using DSP.Common;
using DSP.Models;
using System.Configuration;
using System.IO;
using DSP.User;
using static DSP.Protocol.DataStructs;
using DSP.Config;
using System.Windows.Threading;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Forms;
using System.Net;

namespace DSP.ViewModels
{
    public partial class MainViewModels : ViewModelBase<MainViewModels>
    {
        #region 参数定义
        /// <summary>
        /// Key into every shared dictionary used here (ParamManagerCollection, HelperCollection,
        /// DevManager.Demos, DSPParamConfigCollection); assigned once, in the constructor.
        /// </summary>
        private IPAddress _demoip;
        const int MUTE = 85;  //Left & Right Mute
        const int NOTMUTE = 170;  //Not Mute

        /// <summary>
        /// Progress setters raise PropertyChanged on every assignment, even an unchanged value, so
        /// repeated reports still refresh the binding; the Visibility setters below compare first
        /// and stay silent on repeats.
        /// </summary>
        public int ProcParamLoadingProgress
        {
            get { return procParamLoadingProgress; }
            set
            {
                procParamLoadingProgress = value;
                NotifyPropertyChanged(m => m.ProcParamLoadingProgress );
            }
        }

        public int ProcParamExportingProgress
        {
            get { return procParamExportingProgress; }
            set
            {
                procParamExportingProgress = value;
                NotifyPropertyChanged(m => m.ProcParamExportingProgress );
            }
        }

        public string ProductType
        {
            get { return productType; }
            set { productType = value; NotifyPropertyChanged(m => m.ProductType); }
        }

        public Visibility HasDante
        {
            get { return hasDante; }
            set { hasDante = value; NotifyPropertyChanged(m => m.HasDante); }
        }

        /// <summary>
        /// Shown by MsgManager_NotifyGetSence, with progress reset to 0, when a parameter fetch for
        /// a new scene begins.
        /// </summary>
        public Visibility ProcParamLoadingVisibility
        {
            get { return procParamLoadingVisibility; }
            set
            {
                if (procParamLoadingVisibility != value)
                {
                    procParamLoadingVisibility = value;
                    NotifyPropertyChanged(m => m.ProcParamLoadingVisibility);
                }
            }
        }

        public Visibility ProcParamExportingVisibility
        {
            get { return procParamExportingVisibility; }
            set
            {
                if (procParamExportingVisibility != value)
                {
                    procParamExportingVisibility = value;
                    NotifyPropertyChanged(m => m.ProcParamExportingVisibility);
                }
            }
        }
        //上传进度

        public int ProcParamUploadingProgress
        {
            get { return procParamUploadingProgress; }
            set
            {
                procParamUploadingProgress = value;
                NotifyPropertyChanged(m => m.ProcParamUploadingProgress );
            }
        }

        public Visibility ProcParamUploadingVisibility
        {
            get { return procParamUploadingVisibility; }
            set
            {
                if (procParamUploadingVisibility != value)
                {
                    procParamUploadingVisibility = value;
                    NotifyPropertyChanged(m => m.ProcParamUploadingVisibility);
                }
            }
        }
        //Log写入进度
        public int LogWritingProgress
        {
            get { return logWritingProgress; }
            set
            {
                logWritingProgress = value;
                NotifyPropertyChanged(m => m.LogWritingProgress );
            }
        }

        /// <summary>
        /// Shows the name of the log file currently being requested.
        /// </summary>
        public string LogWritingMsg
        {
            get { return logWritingMsg; }
            set
            {
                logWritingMsg = value;
                NotifyPropertyChanged(m => m.LogWritingMsg );
            }
        }

        /// <summary>
        /// Made visible when a non-empty log listing arrives; hidden after the last file or on any
        /// exception in the log handlers.
        /// </summary>
        public Visibility LogWritingVisibility
        {
            get { return logWritingVisibility; }
            set
            {
                if (logWritingVisibility != value)
                {
                    logWritingVisibility = value;
                    NotifyPropertyChanged(m => m.LogWritingVisibility);
                }
            }
        }
        //导入进度

        public int ProcParamImportingProgress
        {
            get { return procParamImportingProgress; }
            set
            {
                procParamImportingProgress = value;
                NotifyPropertyChanged(m => m.ProcParamImportingProgress );
            }
        }

        public Visibility ProcParamImportingVisibility
        {
            get { return procParamImportingVisibility; }
            set
            {
                if (procParamImportingVisibility != value)
                {
                    procParamImportingVisibility = value;
                    NotifyPropertyChanged(m => m.ProcParamImportingVisibility);
                }
            }
        }
        //CPU MEM
        public float CPU1
        {
            get { return cpu1; }
            set { cpu1 = value; NotifyPropertyChanged(m => m.CPU1); }
        }

        public float CPU2
        {
            get { return cpu2; }
            set { cpu2 = value; NotifyPropertyChanged(m => m.CPU2); }
        }

        public float MEM1
        {
            get { return mem1; }
            set { mem1 = value; NotifyPropertyChanged(m => m.MEM1); }
        }

        public float MEM2
        {
            get { return mem2; }
            set { mem2 = value; NotifyPropertyChanged(m => m.MEM2); }
        }

        //双核CPU标识
        public bool DoubleDSP
        {
            get { return doubleDsp; }
            set { doubleDsp = value; }
        }

        /// <summary>
        /// Driven by both IsAdminOnline and IsDeviceOnline, so whichever of the two changed last
        /// decides the LED.
        /// </summary>
        public Visibility LedVisibility
        {
            get { return ledVisibility; }
            set
            {
                if (ledVisibility != value)
                {
                    ledVisibility = value;
                    NotifyPropertyChanged(vm => vm.LedVisibility);
                }
            }
        }
        //设备是否在线
        public bool IsAdminOnline
        {
            get { return isAdminOnline; }
            set
            {
                if (isAdminOnline != value)
                {
                    isAdminOnline = value;
                    if (!value)
                    {
                        // Same lock and flag toggle as in IsDeviceOnline, so the two resets cannot
                        // interleave their true/false writes.
                        lock (_changedBySelfLock)
                        {
                            _isChangedBySelf = true;
                            Sence = 0;
                            _isChangedBySelf = false;
                        }
                    }
                    LedVisibility = value ? Visibility.Visible : Visibility.Hidden;
                    NotifyPropertyChanged(vm => vm.IsAdminOnline);
                    NotifyPropertyChanged(m => m.InverseAdminOnline);
                }
            }
        }

        /// <summary>
        /// Derived from isAdminOnline; the setter ignores the value and only re-raises the
        /// notification.
        /// </summary>
        public bool InverseAdminOnline
        {
            get { return !isAdminOnline; }
            set { NotifyPropertyChanged(m => m.InverseAdminOnline); }
        }

        /// <summary>
        /// Mirrors IsAdminOnline: a drop to offline resets the scene to 0 without sending device
        /// commands, and the LED follows.
        /// </summary>
        public bool IsDeviceOnline
        {
            get { return isDeviceOnline; }
            set
            {
                if (isDeviceOnline != value)
                {
                    isDeviceOnline = value;
                    if (!value)
                    {
                        lock (_changedBySelfLock)
                        {
                            _isChangedBySelf = true;
                            Sence = 0;
                            _isChangedBySelf = false;
                        }
                    }
                    LedVisibility = value ? Visibility.Visible : Visibility.Hidden;
                    NotifyPropertyChanged(vm => vm.IsDeviceOnline);
                    NotifyPropertyChanged(m => m.InverseDeviceOnline);
                }
            }
        }

        /// <summary>
        /// Cleared by MsgManager_NotifyGetSence while the parameters of a newly reported scene are
        /// being fetched.
        /// </summary>
        public bool IsCanChangeSence
        {
            get { return isCanChangeSence; }
            set
            {
                isCanChangeSence = value;
                NotifyPropertyChanged(vm => vm.IsCanChangeSence);
            }
        }

        public bool InverseDeviceOnline
        {
            get { return !isDeviceOnline; }
            set { NotifyPropertyChanged(m => m.InverseDeviceOnline); }
        }
        //静音
        public bool MuteAll
        {
            // Reads the live flag from the device's Mute module model instead of the muteAll
            // field; false when the IP has no module config or the config lists no Mute module.
            get 
            {
                if(DSPParamConfigCollection.DicModuleConfig.ContainsKey(_demoip))
                {
                    DspModuleConfig module = DSPParamConfigCollection.DicModuleConfig[_demoip];
                    DspModule mute = module.ListDspModel.FirstOrDefault(c => c.DspType == EnumDspType.Mute);
                    if (mute != null)
                    {
                        return SystemSettingViewModel.Model(_demoip, mute.DspIndex).Mute;
                    }
                }
                return false;
            }
            // Stores the value, forwards it to the first Mute module's model when one exists, and
            // notifies either way.
            set 
            { 
                muteAll = value;
                if (DSPParamConfigCollection.DicModuleConfig.ContainsKey(_demoip))
                {
                    DspModuleConfig module = DSPParamConfigCollection.DicModuleConfig[_demoip];
                    DspModule mute = module.ListDspModel.FirstOrDefault(c => c.DspType == EnumDspType.Mute);
                    if (mute != null)
                    {
                        SystemSettingViewModel.Model(_demoip, mute.DspIndex).Mute = value;
                    }
                }
                NotifyPropertyChanged(m => m.MuteAll);
            }
        }

        /// <summary>
        /// Prefers the scene stored on the registered device object and falls back to the cached
        /// sence when no device is known for this IP.
        /// </summary>
        public int Sence
        {
            get 
            {
                if (DevManager.Demos.ContainsKey(_demoip) && DevManager.Demos[_demoip] != null && DevManager.Demos[_demoip].Device!=null)
                {
                    return DevManager.Demos[_demoip].Device.Scene;
                }
                return sence;
            }
            // Writes the scene to the device object, sends load commands only for user-initiated
            // changes, and then publishes the generated command text. The vetoed path returns
            // early and skips everything after the command block.
            set
            {
                if (DevManager.Demos.ContainsKey(_demoip) && DevManager.Demos[_demoip].Device != null)
                {
                    DSP.Protocol.NetEventArgs args = new NetEventArgs();
                    DevManager.Demos[_demoip].Device.Scene = value;
                    // Both flags are boxed bools. Either one being true means the change came from
                    // the device or from an offline reset, so nothing is sent back.
                    if (!(bool)_isLoadingParam && !(bool)_isChangedBySelf)
                    {
                        // Reads the "customized" app setting from the executable's config on every
                        // user change; "0" lets other components approve or reject the change
                        // first.
                        System.Configuration.Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                        string isCustomized = config.AppSettings.Settings["customized"].Value;
                        if (isCustomized == "0")
                        {
                            // Subscribers of NotifySceneChanged receive the requested scene in
                            // tag2 and must leave a bool in tag. True approves; otherwise tag2
                            // holds the scene to restore.
                            args.tag2 = value;
                            CommonMsgManager.NotifySceneChanged(args);
                            if ((bool)args.tag)
                            {
                                // Level notifications are closed before the scene load command
                                // goes out.
                                CmdManager.CloseLevelNotify(_demoip, DevManager.Demos[_demoip].Device.IPAddr, string.Empty);
                                CmdManager.LoadSence(_demoip, DevManager.Demos[_demoip].Device.IPAddr, value, string.Empty);
                            }
                            else
                            {
                                // Rejected: the device object is reset to the scene returned in
                                // tag2, and the setter returns without updating sence, publishing
                                // command text or raising PropertyChanged.
                                DevManager.Demos[_demoip].Device.Scene = (int)args.tag2;
                                value = (int)args.tag2;
                                return;
                            }
                        }
                        else
                        {
                            // Non-customized builds skip the approval step and send the
                            // close-levels and load commands directly.
                            CmdManager.CloseLevelNotify(_demoip, DevManager.Demos[_demoip].Device.IPAddr, string.Empty);
                            CmdManager.LoadSence(_demoip, DevManager.Demos[_demoip].Device.IPAddr, value, string.Empty);
                        }
                    }
                }
                // Builds the MSG_LOADSENCE frame for display. The scene is shown 1-based, so value
                // 0 appears as "1" next to the localized "loadPreset" text and the hex bytes.
                MsgData msgData = new MsgData();
                msgData.messageType = MsgType.MSG_LOADSENCE;
                msgData.data = DataConvert.IntToBytes(value);
                byte[] buffer = msgData.ToCmdBytes();
                string[] strTemp = { System.Windows.Application.Current.TryFindResource("loadPreset").ToString(), (value + 1).ToString(), DataConvert.BytesToHex(buffer) };
                CommonMsgManager.NotifyCmdGenerated(strTemp);
                // Keeps the cached value in step so the getter's fallback matches the last scene
                // set.
                sence = value;
                NotifyPropertyChanged(m => m.Sence);
            }
        }
        #endregion

        #region "全局变量"
        /// <summary>
        /// All timers are configured in the constructor but not started there; 1000 ms here.
        /// </summary>
        System.Timers.Timer _uploadTimer = new System.Timers.Timer();  //定时重发上传
        System.Timers.Timer backupsdSenceTimer = new System.Timers.Timer();
        private string productType = "UMA 88D";
        private Visibility hasDante = Visibility.Visible;
        private Visibility procParamLoadingVisibility = Visibility.Hidden;
        private Visibility procParamExportingVisibility = Visibility.Hidden;
        private Visibility procParamUploadingVisibility = Visibility.Hidden;
        private Visibility logWritingVisibility = Visibility.Hidden;
        private Visibility procParamImportingVisibility = Visibility.Hidden;
        private bool doubleDsp = true;
        private Visibility ledVisibility = Visibility.Hidden;
        private bool isAdminOnline = false;
        private bool isDeviceOnline = false;
        private bool isCanChangeSence = true;
        private bool muteAll = false;
        /// <summary>
        /// Public boxed bool, read with a (bool) cast; written under _changedBySelfLock by the
        /// online setters.
        /// </summary>
        public object _isChangedBySelf = false;
        private readonly object _changedBySelfLock = new object();
        //Log写入
        int mLogFileNum = 0;
        List<string> mLogFileName;
        /// <summary>
        /// Root log folder from ConfigHelper; mIPFilePath becomes its per-IP subfolder.
        /// </summary>
        string mLogFilePath = ConfigHelper.LogInfoFileName;
        string mIPFilePath = string.Empty;
        public object _isLogWritingParam = false;

        /// <summary>
        /// Boxed bool written under _loadingParamLock by MsgManager_NotifyGetSence; read by the
        /// Sence setter to suppress outgoing commands.
        /// </summary>
        public object _isLoadingParam = false;
        private readonly object _loadingParamLock = new object();

        Int64 _tickCount = 0;
        int _tickUploadCount = 4;
        int _resendUpload = 0;
        bool _isUploading = false;
        int _currentSendPacketIndex = 0;
        int _currentRevPacketIndex = 0;
        public int backupsdSence = 0;
        public byte[] TotalLevelData;
        string fileName = string.Empty; 
        int _resendIndex = 0;
        List<byte[]> dataList = null;
        int _resendCRC = 0;
        int _uploadingSenceIndex = -1;
        byte[] _bRead;
        //升级设备固件
        private Visibility devUpgradeVisibility = Visibility.Hidden;
        private int devUpgradeProgress = 0;
        byte[] _bRead_devUpgrade;
        int _tickUploadCount_devUpgrade = 4;
        int _currentSendPacketIndex_devUpgrade = 0;
        int _currentRevPacketIndex_devUpagrade = 0;
        int packNum = 0;
        System.Timers.Timer _uploadDevUpgradeTimer = new System.Timers.Timer();
        int procParamLoadingProgress;
        int procParamExportingProgress;

        public static bool weixin;
        DelegateCommand saveSenceCmd;
        DelegateCommand upgradeDevCmd;
        DelegateCommand saveFileCmd;
        DelegateCommand openFileCmd;
        DelegateCommand leadingOutCmd;
        object _normalList;
        public List<Device> deviceList;
        int deviceIndex = 0;
        EnumDeviceType _deviceType;
        private int procParamUploadingProgress;
        private int logWritingProgress;
        private string logWritingMsg;
        private int procParamImportingProgress;
        private float cpu1;
        private float cpu2;
        private float mem1;
        private float mem2;
        private int sence;
        /// <summary>
        /// Intervals: the other-device and other-scene upload timers tick every 2000 ms, the export
        /// timer every 1000 ms.
        /// </summary>
        System.Timers.Timer _uploadOtherDeviceTimer = new System.Timers.Timer();
        System.Timers.Timer _uploadOtherSenceTimer = new System.Timers.Timer();
        System.Timers.Timer _exportOtherSenceTimer = new System.Timers.Timer();
        public object deviceConfig;
        /// <summary>
        /// Records the scene most recently reported by the device in MsgManager_NotifyGetSence.
        /// </summary>
        private int _lastSence = 0;

        #endregion

        /// <summary>
        /// Order matters here. The ParamManager must exist before InitParam and InitNotifyValue
        /// run, and registEvent indexes HelperCollection.DicMsgManager[_demoip], which throws
        /// KeyNotFoundException unless that entry was added beforehand. InitNetInfo runs on its own
        /// thread, so construction does not wait for it.
        /// </summary>
        public MainViewModels(IPAddress devIP, EnumDeviceType deviceType)
        {
            this._deviceType = deviceType;
            _demoip = devIP;
            if (!ParamManagerCollection.DicParamManager.ContainsKey(_demoip))
            {
                ParamManager paramManager = new ParamManager();
                ParamManagerCollection.DicParamManager.Add(_demoip, paramManager);
            }
            ParamManagerCollection.DicParamManager[_demoip].InitParam(_demoip, deviceType);
            ParamManagerCollection.DicParamManager[_demoip].InitNotifyValue();
            _uploadTimer.Interval = 1000;
            _uploadTimer.Elapsed += new ElapsedEventHandler(_uploadTimer_Elapsed);
            backupsdSenceTimer.Interval = 1000;
            backupsdSenceTimer.Elapsed += new ElapsedEventHandler(BackupsdSenceTimer_Elapsed);
            _uploadDevUpgradeTimer.Interval = 1000;
            _uploadDevUpgradeTimer.Elapsed += new ElapsedEventHandler(_uploadDevUpgradeTimer_Elapsed);
            _uploadOtherDeviceTimer.Interval = 2000;
            _uploadOtherDeviceTimer.Elapsed += new ElapsedEventHandler(_uploadOtherDeviceTimer_Elapsed);
            _uploadOtherSenceTimer.Interval = 2000;
            _uploadOtherSenceTimer.Elapsed += new ElapsedEventHandler(_uploadOtherSenceTimer_Elapsed);
            _exportOtherSenceTimer.Interval = 1000;
            _exportOtherSenceTimer.Elapsed += new ElapsedEventHandler(_exportOtherSenceTimer_Elapsed);
            Thread initNetInfoThread = new Thread(ParamManagerCollection.InitNetInfo);
            initNetInfoThread.Start();
            registEvent();
        }

        #region 事件注册
        /// <summary>
        /// Subscribes to the per-IP message manager and to two static events,
        /// DevManager.DeviceOfflined and CommonMsgManager.LanguageChanged. The static subscriptions
        /// keep this instance reachable until unregistEvent runs.
        /// </summary>
        private void registEvent()
        {
            //Msg_GetParam
            HelperCollection.DicMsgManager[_demoip].ProcParamLoading += new EventHandler<NetEventArgs>(MsgManager_ProcParamLoading);
            HelperCollection.DicMsgManager[_demoip].ProcParamExporting += new EventHandler<NetEventArgs>(MsgManager_ProcParamExporting);
            HelperCollection.DicMsgManager[_demoip].ProcParamGetted += new EventHandler<NetEventArgs>(MsgManager_ProcParamGetted);
            HelperCollection.DicMsgManager[_demoip].LevelReported += new EventHandler<NetEventArgs>(MsgManager_LevelReported);
            HelperCollection.DicMsgManager[_demoip].ProcParamSetted += new EventHandler<NetEventArgs>(MsgManager_ProcParamSetted);

            DevManager.DeviceOfflined += new EventHandler<NetEventArgs>(DevManager_CurrentDeviceOfflined);
            //Scene Changed
            HelperCollection.DicMsgManager[_demoip].NotifyGetSence += new EventHandler<NetEventArgs>(MsgManager_NotifyGetSence);
            HelperCollection.DicMsgManager[_demoip].SenceReupload += new EventHandler<NetEventArgs>(MsgManager_SenceReupload);
            HelperCollection.DicMsgManager[_demoip].GetAllSenceUpload += new EventHandler<NetEventArgs>(MsgManager_GetAllSenceUpload);
            HelperCollection.DicMsgManager[_demoip].LeadingInSence += new EventHandler<NetEventArgs>(MsgManager_LeadingInSence);
            HelperCollection.DicMsgManager[_demoip].GroupSetRes += new EventHandler<NetEventArgs>(MsgManager_GroupSetRes);
            CommonMsgManager.LanguageChanged += new EventHandler<NetEventArgs>(MsgManager_LanguageChanged);
            HelperCollection.DicMsgManager[_demoip].DevUpgradeFileReupload += new EventHandler<NetEventArgs>(MsgManager_DevUpgradeFileReupload);
            HelperCollection.DicMsgManager[_demoip].DisconnectSetted += new EventHandler<NetEventArgs>(MsgManager_DisconnectSetted);
            HelperCollection.DicMsgManager[_demoip].GetLogInformation += new EventHandler<NetEventArgs>(MsgManager_GetLogInformation);
            HelperCollection.DicMsgManager[_demoip].GetLogDataFinished += new EventHandler<NetEventArgs>(MsgManager_GetLogDataFinished);
            HelperCollection.DicMsgManager[_demoip].GetLogDataLoading += new EventHandler<NetEventArgs>(MsgManager_GetLogDataLoading);
        }

        /// <summary>
        /// Mirror of registEvent. Removing a freshly created delegate works because delegate
        /// equality compares target and method.
        /// </summary>
        private void unregistEvent()
        {
            //Msg_GetParam
            HelperCollection.DicMsgManager[_demoip].ProcParamLoading -= new EventHandler<NetEventArgs>(MsgManager_ProcParamLoading);
            HelperCollection.DicMsgManager[_demoip].ProcParamExporting -= new EventHandler<NetEventArgs>(MsgManager_ProcParamExporting);
            HelperCollection.DicMsgManager[_demoip].ProcParamGetted -= new EventHandler<NetEventArgs>(MsgManager_ProcParamGetted);
            HelperCollection.DicMsgManager[_demoip].LevelReported -= new EventHandler<NetEventArgs>(MsgManager_LevelReported);
            HelperCollection.DicMsgManager[_demoip].ProcParamSetted -= new EventHandler<NetEventArgs>(MsgManager_ProcParamSetted);
            DevManager.DeviceOfflined -= new EventHandler<NetEventArgs>(DevManager_CurrentDeviceOfflined);
            //Scene Changed
            HelperCollection.DicMsgManager[_demoip].NotifyGetSence -= new EventHandler<NetEventArgs>(MsgManager_NotifyGetSence);
            HelperCollection.DicMsgManager[_demoip].SenceReupload -= new EventHandler<NetEventArgs>(MsgManager_SenceReupload);
            HelperCollection.DicMsgManager[_demoip].GetAllSenceUpload -= new EventHandler<NetEventArgs>(MsgManager_GetAllSenceUpload);
            HelperCollection.DicMsgManager[_demoip].LeadingInSence -= new EventHandler<NetEventArgs>(MsgManager_LeadingInSence);
            HelperCollection.DicMsgManager[_demoip].GroupSetRes -= new EventHandler<NetEventArgs>(MsgManager_GroupSetRes);
            CommonMsgManager.LanguageChanged -= new EventHandler<NetEventArgs>(MsgManager_LanguageChanged);

            HelperCollection.DicMsgManager[_demoip].DevUpgradeFileReupload -= new EventHandler<NetEventArgs>(MsgManager_DevUpgradeFileReupload);
            HelperCollection.DicMsgManager[_demoip].DisconnectSetted -= new EventHandler<NetEventArgs>(MsgManager_DisconnectSetted);

            HelperCollection.DicMsgManager[_demoip].GetLogInformation -= new EventHandler<NetEventArgs>(MsgManager_GetLogInformation);
            HelperCollection.DicMsgManager[_demoip].GetLogDataFinished -= new EventHandler<NetEventArgs>(MsgManager_GetLogDataFinished);
            HelperCollection.DicMsgManager[_demoip].GetLogDataLoading -= new EventHandler<NetEventArgs>(MsgManager_GetLogDataLoading);
        }
        #endregion

        #region"Log写入实现"
        /// <summary>
        /// Handles the device's log file listing. It prepares a folder named after the sender's IP,
        /// emptied of old files, then requests file 0. A listing with zero files clears the folder
        /// and requests nothing. Any exception, such as e.obj not being a tag_logfileinfo, hides
        /// the progress UI.
        /// </summary>
        private void MsgManager_GetLogInformation(object sender, NetEventArgs e)
        {
            try
            {
                var fileInfo = (DataStructs.tag_logfileinfo)e.obj;
                mIPFilePath =  Path.Combine(mLogFilePath, e.IP.ToString());
                // Empties the existing folder or creates it. The following CreateDirectory is a
                // no-op when the folder already exists.
                ExistsDirectory(mIPFilePath);
                if (fileInfo.files != 0)
                {
                    //如果日志目录不存在，则创建
                    Directory.CreateDirectory(mIPFilePath);
                    mLogFileNum = 0;
                    mLogFileName = new List<string>();
                    LogWritingProgress = 0;
                    LogWritingVisibility = Visibility.Visible;
                    // Only the first fileInfo.files entries of filelist are read, and each name is
                    // decoded from GB2312 bytes.
                    for (int i = 0; i < fileInfo.files; i++)
                    {
                        mLogFileName.Add(DataConvert.BytesToGB2312(fileInfo.filelist[i].name));
                    }
                    LogWritingMsg = "Get LogData:" + mLogFileName[mLogFileNum];
                    // The reply arrives as GetLogDataFinished, which carries the chain to the next
                    // index.
                    CmdManager.GetLogData(_demoip, e.IP, mLogFileNum);
                }

            }
            catch (Exception)
            {
                LogWritingProgress = 0;
                LogWritingVisibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Only files directly inside the folder are deleted; subfolders stay.
        /// </summary>
        private void ExistsDirectory(string filePath)
        {
            if (Directory.Exists(filePath))
            {
                DeleteDirectoryInFolder(filePath);
            }
            else
            {
                Directory.CreateDirectory(filePath);
            }
        }

        /// <summary>
        /// Appends the received text to the current file, advances the index and requests the next
        /// file until every listed file is done. With 3 files, finishing 0 requests 1, finishing 1
        /// requests 2, and finishing 2 makes the index 3, which equals Count, so the UI hides.
        /// </summary>
        private void MsgManager_GetLogDataFinished(object sender, NetEventArgs e)
        {
            try
            {
                string str = (string)e.obj;
                string logFile = Path.Combine(mIPFilePath, mLogFileName[Convert.ToInt32(mLogFileNum)]);
                // File names come from the device. A name that resolves outside the per-IP folder,
                // such as one containing "..", is not written, but the sequence still advances.
                if (IsInsideFolder(mIPFilePath, logFile))
                {
                    // Appending is safe across runs because GetLogInformation emptied the folder
                    // before the first request.
                    FileHelper.AppendText(logFile, str);
                }
                mLogFileNum++;
                LogWritingProgress = 0;
                if (mLogFileNum < mLogFileName.Count)
                {
                    LogWritingMsg = "Get LogData:" + mLogFileName[mLogFileNum];
                    CmdManager.GetLogData(_demoip, e.IP, mLogFileNum);
                }
                else
                {
                    LogWritingVisibility = Visibility.Hidden;
                }
            }
            catch (Exception)
            {
                LogWritingProgress = 0;
                LogWritingVisibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// e.obj must be a boxed int. Any other type makes the cast throw, and the exception is
        /// swallowed, so progress simply stays put.
        /// </summary>
        private void MsgManager_GetLogDataLoading(object sender, NetEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    LogWritingProgress = (int)e.obj;
                }

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Both paths are normalized with GetFullPath, and the base gets exactly one trailing
        /// separator so a sibling such as "C:\Log\dev2" does not match "C:\Log\dev". For example,
        /// with base "C:\Log\dev" a file "C:\Log\dev\..\x.txt" resolves to "C:\Log\x.txt" and
        /// returns false. The comparison ignores case.
        /// </summary>
        private static bool IsInsideFolder(string folderPath, string filePath)
        {
            string baseFull = Path.GetFullPath(folderPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fileFull = Path.GetFullPath(filePath);
            return fileFull.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Deletes top-level files only. Directory.GetFiles throws if the folder does not exist.
        /// </summary>
        public static void DeleteDirectoryInFolder(string folderPath)
        {
            string[] filePath = Directory.GetFiles(folderPath);
            foreach (string path in filePath)
            {
                File.Delete(path);
            }

        }
        #endregion

        #region //语言变化指令

        /// <summary>
        /// Subscribed and unsubscribed with the other events but does nothing on a language change.
        /// </summary>
        private void MsgManager_LanguageChanged(object sender, NetEventArgs e)
        {
        }

        #endregion

        /// <summary>
        /// On a Complete result, parses the returned group table into the setup struct that matches
        /// the device type. SDSP8, MS1 and unlisted types leave the tables untouched.
        /// </summary>
        private void MsgManager_GroupSetRes(object sender, NetEventArgs e)
        {
            try
            {
                //修改Group之后，重新读取设备的Group表，通知界面重新加载Group
                if (e.result == strCode.Complete)
                {
                    switch (_deviceType)
                    {
                        case EnumDeviceType.UMP8:
                        case EnumDeviceType.DAP:
                        case EnumDeviceType.UMA8:
                            {
                                // DataPack.ToStruct lays the raw bytes out as the given struct
                                // type. The three device types in this case share one layout.
                                ParamManagerCollection.DicParamManager[_demoip].TagSetup_Normal.group = (DataStructs.tag_group)DataPack.ToStruct((byte[])e.obj, typeof(DataStructs.tag_group));
                            }
                            break;
                        case EnumDeviceType.AEC_48I_64o:
                            {
                                ParamManagerCollection.DicParamManager[_demoip].TagSetup_4Aec.group = (DataStructs_4aec.tag_group)DataPack.ToStruct((byte[])e.obj, typeof(DataStructs_4aec.tag_group));
                            }
                            break;
                        case EnumDeviceType.DSP_64D:
                            {
                                ParamManagerCollection.DicParamManager[_demoip].TagSetup_64D.group = (DataStructs_64D.tag_group)DataPack.ToStruct((byte[])e.obj, typeof(DataStructs_64D.tag_group));
                            }
                            break;
                        case EnumDeviceType.DSP_AEC_44I_16o:
                            {
                                ParamManagerCollection.DicParamManager[_demoip].TagSetup_44DA.group = (DataStructs_44DA.tag_group)DataPack.ToStruct((byte[])e.obj, typeof(DataStructs_44DA.tag_group));
                            }
                            break;
                        case EnumDeviceType.SDSP8:
                            break;
                        case EnumDeviceType.MS1:
                            break;
                    }

                }
            }
            catch (Exception)
            {

            }
            finally
            {
                // Runs on success, failure and exceptions alike, so the UI is always told to
                // reload its groups.
                HelperCollection.DicMsgManager[_demoip].NotifyMsg_GroupSetted();
            }

        }

        #region 场景改变的处理
        /// <summary>
        /// Runs when the device reports its current scene. Under _loadingParamLock it raises
        /// _isLoadingParam so the Sence setter records the scene without sending it back. It then
        /// halts any earlier parameter fetch, blocks further scene changes, requests the new
        /// parameters, arms the timeout timer and shows the loading progress.
        /// </summary>
        private void MsgManager_NotifyGetSence(object sender, NetEventArgs e)
        {
                lock (_loadingParamLock)
                {
                    _isLoadingParam = true;
                    // The scene arrives as any object whose ToString text parses as an int.
                    Sence = int.Parse(e.obj.ToString());
                    
                        if (DevManager.Demos[_demoip].Device != null)
                        {
                            // Reading Sence here goes through the getter, which now returns the
                            // scene just written to the device object.
                            _lastSence = Sence;
                            DevManager.Demos[_demoip].Device.Scene = Sence;
                            // The earlier multi-packet MSG_GET_DEVPARAM transfer is stopped before
                            // a new request starts, so packets from two fetches do not mix.
                            HelperCollection.DicMsgManager[_demoip].StopMultiPackProcess(MsgType.MSG_GET_DEVPARAM);
                            IsCanChangeSence = false;
                            CmdManager.GetParam(_demoip, DevManager.Demos[_demoip].Device.IPAddr, string.Empty);
                            HelperCollection.DicMsgManager[_demoip].StartParamTimeoutTimer(_demoip, DevManager.Demos[_demoip].Device.IPAddr, MsgType.MSG_GET_DEVPARAM);
                            ProcParamLoadingProgress = 0;
                            ProcParamLoadingVisibility = Visibility.Visible;
                        }
                    // Lowered while still holding the lock, so later user scene changes again send
                    // commands to the device.
                    _isLoadingParam = false;
                }
        }


        #endregion
    }
}
