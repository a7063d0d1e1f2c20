/*
 * Handles the microphone side of the main view model, one device at a time. The constructor
 * subscribes to static message and device-manager events. A setup notification is turned into a
 * tag_setup, stored in the static ParamManager.TagSetup, parsed into the models by AnalysisTop,
 * and then announced through AnalysisTopFinishedEvent. Level packets only update a static
 * timestamp and counter, and preset names are rebuilt on the UI dispatcher. Saving compiles the
 * models back into TagSetup and writes its bytes to a file.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using SimpleMvvmToolkit;
using DSP.Common;
using DSP.Models;
using DSP.Protocol;
using static DSP.Protocol.DataStructs;

namespace DSP.ViewModels
{
    /// <summary>
    /// DSP.Main（Dante/Digisyn麦克风）用的部分：一次连接一台设备，参数在静态的ParamManager.TagSetup中
    /// </summary>
    public partial class MainViewModels : ViewModelBase<MainViewModels>
    {
        /// <summary>
        /// 界面断开设备（设备名，设备类型）
        /// </summary>
        public static Action<string, DeviceCoreType> NotifyDeviceDisConnect;
        /// <summary>
        /// 最后收到电平的时间
        /// </summary>
        public static DateTime LastLevelTime;
        /// <summary>
        /// 收到的电平包数（界面每秒清零，用来算丢包率）
        /// </summary>
        public static int LevelCount;
        /// <summary>
        /// 设备的热备同步（Device.HBSync）
        /// </summary>
        public static bool IsSyncBackup;

        /// <summary>
        /// 设备参数读入各模型之后
        /// </summary>
        public event EventHandler AnalysisTopFinishedEvent;

        private ObservableCollection<NMCDevice> obsNmcDevices;
        private bool isNotHome;
        private double probability;

        /// <summary>
        /// 不建矩阵设备的ParamManager和消息管理，只收麦克风的静态消息
        /// </summary>
        public MainViewModels()
        {
            // Once subscribed, the static events hold a reference to this instance, so every
            // constructed instance stays reachable and receives each notification.
            MsgManager.NMCDeviceSetted += MsgManager_NMCDeviceSetted;
            MsgManager.NMCLevelSetted += MsgManager_NMCLevelSetted;
            MsgManager.PresetNameCallback += MsgManager_PresetNameCallback;
            NMCDevManager.CurrentDeviceOfflined += NMCDevManager_CurrentDeviceOfflined;
        }

        public ObservableCollection<NMCDevice> ObsNmcDevices
        {
            get { return obsNmcDevices; }
            set
            {
                obsNmcDevices = value;
                NotifyPropertyChanged(m => m.ObsNmcDevices);
            }
        }

        /// <summary>
        /// 设备的预设名称，序号从1起（菜单"保存情景"、"调用情景"）
        /// </summary>
        public ObservableCollection<MenuItemPreset> PresetNames { get; } = new ObservableCollection<MenuItemPreset>();

        public bool IsNotHome
        {
            get { return isNotHome; }
            set { isNotHome = value; NotifyPropertyChanged(m => m.IsNotHome); }
        }

        /// <summary>
        /// 丢包率
        /// </summary>
        public double Probability
        {
            get { return probability; }
            set { probability = value; NotifyPropertyChanged(m => m.Probability); }
        }

        /// <summary>
        /// 摄像跟踪（会议部分）的参数
        /// </summary>
        public tag_AtsModel compileCameraFollowData()
        {
            // FillAudioStruct returns an object that is cast to tag_AtsModel, so the cast throws
            // if the follow model fills a different struct.
            return (tag_AtsModel)ParamManagerCollection.DicParamManager[_demoip].automixerFollowModel.FillAudioStruct();
        }

        /// <summary>
        /// 当前设备的参数：Dante为指针，Digisyn为结构体
        /// </summary>
        private void MsgManager_NMCDeviceSetted(object sender, NetEventArgs e)
        {
            // Without a current device, the incoming setup is dropped and TagSetup keeps its
            // previous value.
            if (NMCDevManager.CurrentDevice == null)
                return;
            // A boxed IntPtr means the struct is in unmanaged memory and is copied out with
            // PtrToStructure. Any other payload must already be a boxed tag_setup, or the cast
            // throws.
            ParamManager.TagSetup = e.obj is IntPtr
                ? (DataStructs_NMC.tag_setup)Marshal.PtrToStructure((IntPtr)e.obj, typeof(DataStructs_NMC.tag_setup))
                : (DataStructs_NMC.tag_setup)e.obj;
            // TagSetup is assigned before AnalysisTop, so the models are parsed from the new
            // setup. The event is raised only after parsing, so listeners see filled models.
            ParamManager.AnalysisTop(e.IP, ParamManager.TagSetup);
            AnalysisTopFinishedEvent?.Invoke(this, EventArgs.Empty);
        }

        private void MsgManager_NMCLevelSetted(object sender, NetEventArgs e)
        {
            // Only the arrival time and a count are kept; the level values in e are not read here.
            LastLevelTime = DateTime.Now;
            LevelCount++;
        }

        /// <summary>
        /// 15个预设名称，每个16字节
        /// </summary>
        private void MsgManager_PresetNameCallback(object sender, NetEventArgs e)
        {
            presetNames names = (presetNames)e.obj;
            // BeginInvoke queues the rebuild on the UI thread without waiting, and the closure
            // captures the names struct received here.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                PresetNames.Clear();
                for (int i = 0; i < names.names.Length; i++)
                {
                    // names[i] becomes PresetIndex i + 1, so the first 16-byte entry is preset 1.
                    PresetNames.Add(new MenuItemPreset { PresetIndex = i + 1, PresetName = DataConvert.BytesToUTF8(names.names[i].name) });
                }
            }));
        }

        /// <summary>
        /// 当前设备已不在设备列表中（事件时CurrentDevice还是原设备）
        /// </summary>
        private void NMCDevManager_CurrentDeviceOfflined(object sender, NetEventArgs e)
        {
            // At this point CurrentDevice still holds the device that went offline, so its core
            // type describes that device. The payload is passed on as a string through ToString.
            NotifyDeviceDisConnect?.Invoke(e.obj.ToString(), NMCDevManager.CurrentDevice.DeviceCoreType);
        }

        /// <summary>
        /// 保存参数文件：与打开参数文件读取的格式相同（tag_setup的字节）
        /// </summary>
        private void saveTagFile()
        {
            var dlg = new System.Windows.Forms.SaveFileDialog() { Filter = "参数文件(*.tag)|*.tag" };
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    // CompileTop runs first so that TagSetup reflects the current model values
                    // before it is serialized.
                    ParamManager.CompileTop();
                    File.WriteAllBytes(dlg.FileName, DataPack.ToBytes(ParamManager.TagSetup));
                }
                catch (Exception err)
                {
                    // Failures while compiling or writing are shown through the common message
                    // manager instead of propagating to the command.
                    CommonMsgManager.MsgNotify(new MessageEventArgs() { messageType = EnumMessageType.ERROR, buttonStyle = EnumButtonStyle.OK, msg = err.Message });
                }
            }
        }
    }
}
