/*
 * Runs the main window of a device control tool: it chooses a network card, initialises the native
 * NMC and PoE libraries and a CommUDP channel, keeps a list of Dante, Digisyn and virtual devices,
 * connects one of them as NMCDevManager.CurrentDevice, and applies that device's parameter
 * messages to ParamManager.TagSetup and the view models in NMCDspParamDic. Native callbacks,
 * MsgManager events and System.Timers.Timer ticks arrive on worker threads and are moved to the UI
 * thread through the Dispatcher before they touch controls. Connecting a device switches the
 * window from list mode to device mode, and the home button switches back after disconnecting.
 * Firmware upgrade loads a .fw file, and a background thread sends it in 254-byte packs to each
 * chosen device in turn. It advances when acknowledgement handlers update the shared nextToUpgrade
 * and isErrorOccur fields, and resends after a second of silence.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using DSP.Common;
using DSP.Config;
using DSP.Models;
using DSP.Protocol;
using DSP.Protocol.AES67;
using static DSP.Protocol.DataStructs;
using tag_setup = DSP.Protocol.DataStructs_NMC.tag_setup;
using PreviewParamType = DSP.Protocol.PreviewParamType;
using DSP.ViewModels;
using DSP.View.AES67;
using DSP.View.AES67.Models;
using DSP.View.CollectionView;
using DSP.View.Dialogs;
using DSP.View.NMC100;
using DSP.Theme.Controls;
using DSP.Theme.Controls.Dialogs;
using Task = System.Threading.Tasks.Task;
using Timer = System.Timers.Timer;

namespace DSP
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class Main : MetroWindow
    {
        #region declaration
        /// <summary>
        /// The single view model, set as DataContext in DataContextInitial. Its ObsNmcDevices
        /// collection drives the shown device list, and its ProcParamUpgrade properties drive the
        /// firmware progress bar.
        /// </summary>
        private readonly MainViewModels viewModel = new MainViewModels();
        /// <summary>
        /// Static handle to the window, assigned in the constructor so other code can reach the
        /// instance; it refers to the last Main constructed.
        /// </summary>
        public static Main main;

        //输入分量
        private InputDetailView inputView;

        //modle选择器
        private List<MyRadioButton> MyRadioButtonList = new List<MyRadioButton>();

        //nmc设备列表
        private readonly List<NMCDevice> NMCDeviceList = new List<NMCDevice>();

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so each handler below hands
        /// its UI work to the Dispatcher. This one fires every 2 s while a rename is being
        /// confirmed and runs CheckRenameResult.
        /// </summary>
        private Timer timer;
        /// <summary>
        /// Fires every 4 s once started by a refresh or the first load; its first tick hides the
        /// busy mask through EndRefresh, which also stops it.
        /// </summary>
        private Timer timer_refreashSetting;
        /// <summary>
        /// One-second link-status timer, started by ConnectDevice and stopped whenever the current
        /// device is dropped.
        /// </summary>
        private Timer timer_device;
        /// <summary>
        /// Two-second retry timer for connecting a searched device; each tick uses up one of
        /// dante_searchtimes.
        /// </summary>
        private Timer timer_Mac;

        /// <summary>
        /// Shared with the upgrade thread. Acknowledgement handlers and the resend rule in
        /// UpgradeProc set it to ask the loop to send pack nextToUpgrade, and the loop clears it
        /// once that pack has been sent.
        /// </summary>
        private bool isErrorOccur = false;
        /// <summary>
        /// UpgradeProc loops while this is false; ResetVariables is what sets it back to true and
        /// so ends the loop.
        /// </summary>
        private bool DevCoreUpgradeSendOk = true;
        /// <summary>
        /// Index of the next firmware pack to send, one past the last acknowledged pack. -1 means
        /// no pack has been acknowledged for the current device yet, so a silent second reissues
        /// the start command instead of a pack.
        /// </summary>
        private int nextToUpgrade = -1;
        /// <summary>
        /// Raised just before a preset save is requested, so only a save the user asked for shows
        /// the success dialog; ShowSaveSucceed clears it.
        /// </summary>
        private bool isSaveSet = false;
        /// <summary>
        /// Name typed in the rename dialog; CheckRenameResult looks for a listed device with this
        /// name to know the rename has taken effect.
        /// </summary>
        private string NewName;
        /// <summary>
        /// Remaining rename checks. It is set to 5 before each rename, giving at most five 2-second
        /// checks plus one final tick that gives up.
        /// </summary>
        private int removeReNameCounter = 5;
        /// <summary>
        /// Connect retries left for a searched device. It starts at 4 and is put back to 4 when
        /// retries end, either by running out or by a finished parameter analysis.
        /// </summary>
        private int dante_searchtimes = 4;
        /// <summary>
        /// True while a rename is awaiting confirmation; RenameButton_Click ignores clicks until
        /// CheckRenameResult clears it.
        /// </summary>
        private bool removeDevOption = false;
        /// <summary>
        /// Guards Window_Loaded so that card selection and native initialisation run only the first
        /// time, since WPF can raise Loaded more than once.
        /// </summary>
        private bool isWindowLoaded = false;

        /// <summary>
        /// The callback delegates are held in static fields so they stay reachable for as long as
        /// the native libraries may call them. A delegate passed to native code with no managed
        /// reference left can be garbage-collected while it is still registered.
        /// </summary>
        private static NMCApiHelper.C_DanteMsgCbFuncType NmcDanteMsgCbFuncTypeFun = NmcDanteMsgCbFunc;
        private static NMCApiHelper.C_DanteDeviceUpdateCbFuncType c_DanteDeviceUpdateCbFuncTypeFun = C_DanteDeviceUpdateCbFunc;
        private static POEApiHelper.ResponseDevice _responseDevice = ResponseDeviceCb;
        private static POEApiHelper.ResponseUpgrade _responseUpgrade = ResponseUpgradeCb;
        /// <summary>
        /// UDP channel bound to the chosen card's address. ChangeNetWorkCard replaces it when the
        /// card changes, and it carries the Digisyn upgrade commands and packs.
        /// </summary>
        private CommUDP commUDP;

        /// <summary>
        /// Devices chosen for the current firmware run, upgraded in list order;
        /// currentDeviceToBeUpgraded indexes into it.
        /// </summary>
        private List<NMCDevice> _devInfoList = new List<NMCDevice>();
        private int currentDeviceToBeUpgraded = 0;
        /// <summary>
        /// The whole firmware file in memory; it is null when no upgrade is running, and
        /// SendUpgradePack then does nothing.
        /// </summary>
        private Byte[] fwBufValue = null;
        /// <summary>
        /// Suffix for the next virtual test device name. It is only ever incremented, so names stay
        /// distinct within a session.
        /// </summary>
        private int vir_devSelect = 1;

        [DllImport("user32.dll", EntryPoint = "ReleaseCapture")]
        public static extern bool ReleaseCapture();

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern bool SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);
        #endregion

        #region constructor
        /// <summary>
        /// Order matters here: the radio-button list must exist before RegisterMsg hooks each
        /// button's Checked event. viewModel is built by its field initializer, so the Ctrl+S
        /// binding can use SaveFileCmd before DataContext is assigned. The timers are only created
        /// here and are started later by the actions they watch.
        /// </summary>
        public Main()
        {
            this.InitializeComponent();
            this.MyRadioButtonInitial();

            main = this;
            this.LanguageInitial();
            this.RegisterMsg();

            this.InputBindingForUserConfig();
            this.DataContextInitial();

            #region Nmc 相关初始化程序
            timer = new Timer();
            timer.Interval = 2000;
            timer.Elapsed += this.timer_Elapsed;

            timer_refreashSetting = new Timer();
            timer_refreashSetting.Interval = 4000;
            timer_refreashSetting.Elapsed += this.timer_refreashSetting_Elapsed;
            timer_device = new Timer();
            timer_device.Interval = 1000;
            timer_device.Elapsed += timer_device_Elapsed;
            timer_Mac = new Timer();
            timer_Mac.Interval = 2000;
            timer_Mac.Elapsed += timer_Mac_Elapsed;
            // Runs BackgroudMonitorNetWorkAinfo on a pool thread; its loop does not return unless
            // an exception ends it.
            Task.Factory.StartNew(() => NetWorkCardNotifyTask());
            #endregion

            // The setting must be present and parse as a bool, or the constructor throws. True
            // shows the menu; false leaves it collapsed.
            string stringSetting = ConfigurationManager.AppSettings["isShowConfigMenu"];
            bool isShowConfigItem = bool.Parse(stringSetting);
            menuitem_userUiconfig.Visibility = isShowConfigItem ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion

        /// <summary>
        /// Fixes the set of mode buttons. RegisterMsg and ConnectDevice attach and detach the
        /// Checked handlers through this list, so a button left out of it would never switch
        /// modules.
        /// </summary>
        private void MyRadioButtonInitial()
        {
            MyRadioButtonList = new List<MyRadioButton>() { btn_main, btn_xOver, btn_eq, btn_compress, btn_afc };
        }

        /// <summary>
        /// Loads package and version data and picks the UI language from the package default: EN
        /// gives English and any other value gives Chinese. With no package data no dictionary is
        /// moved, so whichever string dictionary is already last stays in force; an exception is
        /// swallowed with the same result.
        /// </summary>
        private void LanguageInitial()
        {
            try
            {
                ConfigHelper.ReadPackageInfoData();
                CommData.VerInfo = ConfigHelper.ReadVerInfoData();
                if (ConfigHelper.PackageInfoData == null)
                {
                    return;
                }

                if (ConfigHelper.PackageInfoData.defaultLanguage == Enum_Language.EN)
                {
                    SetLanguage(enum_laguageType.ENGLISH);
                }
                else
                {
                    SetLanguage(enum_laguageType.CHINESE);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Switches language by moving the matching string dictionary to the end of the
        /// application's merged dictionaries. WPF resolves a key from the last merged dictionary
        /// that defines it, so the re-added file overrides the other language.
        /// CommData.CurrentLanguage becomes 0 for Chinese and 1 for English, and unknown values
        /// fall back to Chinese.
        /// </summary>
        private void SetLanguage(enum_laguageType languageType)
        {
            List<ResourceDictionary> dictionaryList = new List<ResourceDictionary>();
            foreach (ResourceDictionary dictionary in System.Windows.Application.Current.Resources.MergedDictionaries)
            {
                dictionaryList.Add(dictionary);
            }

            string requestedCulture = string.Empty;
            switch (languageType)
            {
                case enum_laguageType.CHINESE:
                    requestedCulture = "/DSP.View;component/i18n/Strings.zh-CN.xaml";
                    CommData.CurrentLanguage = 0;
                    break;
                case enum_laguageType.ENGLISH:
                    requestedCulture = "/DSP.View;component/i18n/Strings.en-US.xaml";
                    CommData.CurrentLanguage = 1;
                    break;
                default:
                    requestedCulture = "/DSP.View;component/i18n/Strings.zh-CN.xaml";
                    CommData.CurrentLanguage = 0;
                    break;
            }

            ResourceDictionary resourceDictionary = dictionaryList.FirstOrDefault(d => d.Source.OriginalString.Equals(requestedCulture));
            System.Windows.Application.Current.Resources.MergedDictionaries.Remove(resourceDictionary);
            System.Windows.Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);
        }

        /// <summary>
        /// Also gives the view model an empty device collection before any discovery callback can
        /// add to it.
        /// </summary>
        private void DataContextInitial()
        {
            this.DataContext = this.viewModel;
            this.viewModel.ObsNmcDevices = new ObservableCollection<NMCDevice>();
        }

        /// <summary>
        /// Subscribes the window to every message source it reacts to. AnalysisTopFinishedEvent
        /// gets two handlers, OnTopParamSetted and OnAnalysisTopFinished, which run in subscription
        /// order. NotifyDeviceDisConnect is a single static delegate, so assigning it replaces any
        /// earlier handler.
        /// </summary>
        private void RegisterMsg()
        {
            MsgManager.NMCSaveSetted += OnNMCSaveSetted;
            CommonMsgManager.MsgNotifyed += OnMsgNotifyed;
            MsgManager.ModuleChanged += OnModuleChanged;
            MsgManager.UpgradeTimeOut += OnUpgradeTimeOut;
            MsgManager.DeviceListChanged += OnDeviceListChanged;
            MsgManager.NMCUpgradeSendMsg += OnNMCUpgradeSendMsg;
            MsgManager.NMCMicAdcGainSetted += OnNMCMicAdcGainSetted;
            MsgManager.NMCDeviceSetted += OnNMCDeviceSetted;
            MsgManager.NMCPowerSetted += OnNMCPowerSetted;
            MsgManager.UpgradeDeviceSetted += OnUpgradeDeviceSetted;
            MsgManager.Aes67UpgradeDeviceSetted += OnAes67UpgradeDeviceSetted;
            MsgManager.Aes67DeviceSearch += OnAes67DeviceSearch;
            MsgManager.NMCDeviceCrcCheckFailed += OnNMCDeviceCrcCheckFailed;
            MsgManager.NetWorkCardChanged += OnNetWorkCardChanged;
            MainViewModels.NotifyDeviceDisConnect = OnDeviceDisConnect;
            MsgManager.DanteParaCallback += OnDanteParaCallback;
            this.viewModel.AnalysisTopFinishedEvent += OnTopParamSetted;
            MsgManager.DevicePresetReloadCallback += OnDevicePresetReloadCallback;
            this.viewModel.AnalysisTopFinishedEvent += OnAnalysisTopFinished;

            foreach (MyRadioButton item in this.MyRadioButtonList)
            {
                item.Checked += this.MyRadioButton_Checked;
            }
        }

        /// <summary>
        /// Ctrl+S anywhere in the window runs the view model's SaveFileCmd.
        /// </summary>
        private void InputBindingForUserConfig()
        {
            KeyBinding kb = new KeyBinding(this.viewModel.SaveFileCmd, Key.S, ModifierKeys.Control);
            this.InputBindings.Add(kb);
        }

        #region timers
        /// <summary>
        /// These timer handlers only queue the real work onto the UI thread with BeginInvoke, so
        /// the pool thread returns at once and the queued methods run on the UI thread one at a
        /// time.
        /// </summary>
        private void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(CheckRenameResult), new object[0]);
        }

        private void timer_refreashSetting_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(EndRefresh), new object[0]);
        }

        private void timer_device_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(UpdateConnectStatus), new object[0]);
        }

        /// <summary>
        /// Unlike the other handlers, this one decrements the retry count and calls ConnectDev on
        /// the pool thread itself. Starting from 4, ticks one to three reconnect with counts 3, 2
        /// and 1. The fourth tick reaches 0, stops the timer, restores 4 and queues the failure
        /// dialog, about 8 s after the timer started.
        /// </summary>
        private void timer_Mac_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            dante_searchtimes--;
            if (dante_searchtimes <= 0)
            {
                timer_Mac.Stop();
                dante_searchtimes = 4;
                this.Dispatcher.BeginInvoke(new Action(ShowConnectFailed), new object[0]);
            }
            else
            {
                MicrophoneTrans.ConnectDev(NMCDevManager.CurrentIntPtr, NMCDevManager.CurrentDevice.Name, NMCDevManager.CurrentDevice.DeviceCoreType);
            }
        }

        /// <summary>
        /// Connecting has given up. This shows the error and checks the home button; if that button
        /// was not already checked, its Checked handler drops the current device and returns to the
        /// list.
        /// </summary>
        private void ShowConnectFailed()
        {
            PopupWindow dialog = new PopupWindow() { WindowStartupLocation = WindowStartupLocation.CenterScreen };
            string msg = System.Windows.Application.Current.TryFindResource("LocConnectDeviceFailed").ToString();
            dialog.ShowMessage(msg, EnumButtonStyle.OK, EnumMessageType.ERROR);
            this.gridMask.Visibility = Visibility.Hidden;
            this.progressRing.IsIndeterminate = false;
            this.btn_main.IsChecked = true;
        }

        /// <summary>
        /// Runs once a second. The LED goes off, and the device no longer counts as active, if no
        /// level message has arrived within the last second; otherwise both are on. The level
        /// packets counted in that second are compared with an expected 10 to give a loss
        /// percentage, and then the counter is cleared.
        /// </summary>
        private void UpdateConnectStatus()
        {
            try
            {
                // Math.Abs makes the test symmetric, so a LastLevelTime more than a second in the
                // future also counts as stale.
                if (Math.Abs(MainViewModels.LastLevelTime.Subtract(DateTime.Now).TotalMilliseconds) > 1000)
                {
                    connectStatus_led.Status = 0;
                    NMCDevManager.CurrentDeviceIsActive = false;
                }
                else
                {
                    connectStatus_led.Status = 1;
                    NMCDevManager.CurrentDeviceIsActive = true;
                }

                // Example: 7 level packets in the second give (10 − 7) / 10 × 100 = 30 %. 12
                // packets give −20 %, because the count is not capped at the expected value.
                this.viewModel.Probability = Math.Round(CalculatePacketLossRate(10, MainViewModels.LevelCount), 2);
                MainViewModels.LevelCount = 0;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Percentage of expectedPackets that were not received, unrounded. It returns 0 when
        /// expectedPackets is 0 so there is no division by zero. Example: expected 10 and received
        /// 4 gives 60.
        /// </summary>
        public static double CalculatePacketLossRate(int expectedPackets, int receivedPackets)
        {
            if (expectedPackets == 0)
            {
                return 0;
            }
            return (double)(expectedPackets - receivedPackets) / expectedPackets * 100;
        }

        /// <summary>
        /// Single tick of timer_refreashSetting. The mask raised by a refresh or the first load
        /// stays up for 4 s whenever device callbacks arrive; this then hides it and re-enables
        /// Refresh.
        /// </summary>
        private void EndRefresh()
        {
            timer_refreashSetting.Stop();
            this.gridMask.Visibility = Visibility.Hidden;
            this.progressRing.IsIndeterminate = false;
            this.button_refresh.IsEnabled = true;
        }

        /// <summary>
        /// Confirms a rename, one call per 2 s tick. Each of the first five ticks spends one count
        /// and searches NMCDeviceList for NewName, and a match stops the timer and hides the mask.
        /// When the count is already 0 the timer stops without a match, so the wait lasts at most
        /// six ticks, about 12 s. An exception hides the mask but leaves the timer and
        /// removeDevOption unchanged.
        /// </summary>
        private void CheckRenameResult()
        {
            try
            {
                // Set on every tick, so renames stay blocked until one of the branches below
                // clears it.
                removeDevOption = true;
                if (removeReNameCounter > 0)
                {
                    removeReNameCounter--;
                    NMCDevice device = NMCDeviceList.FirstOrDefault(x => x.Name.Equals(NewName));
                    if (device != null)
                    {
                        this.timer.Stop();
                        removeDevOption = false;
                        this.gridMask.Visibility = Visibility.Hidden;
                        this.progressRing.IsIndeterminate = false;
                    }
                }
                else
                {
                    this.timer.Stop();
                    removeDevOption = false;
                    this.gridMask.Visibility = Visibility.Hidden;
                    this.progressRing.IsIndeterminate = false;
                }
            }
            catch (Exception)
            {
                this.gridMask.Visibility = Visibility.Hidden;
                this.progressRing.IsIndeterminate = false;
            }
        }
        #endregion

        /// <summary>
        /// 选定网卡并初始化NMC
        /// </summary>
        private void SelectNetWorkCard()
        {
            try
            {
                // With no card the method returns before any native initialisation, leaving
                // CurrentIntPtr and commUDP unset. A single card is used directly; with several,
                // the selection dialog opens and cancelling it ends the process.
                List<NetWorkCard> networkInfo = CommUDP.GetNetworkCardsInfo();

                IPAddress selectedAddress = IPAddress.None;
                switch (networkInfo.Count)
                {
                    case 0:
                        return;
                    case 1:
                        selectedAddress = networkInfo[0].Ipaddress;
                        break;
                    default:
                        {
                            wnd_interfaceSelect wnd = new wnd_interfaceSelect(commUDP?.IPAddress);
                            wnd.Owner = this;
                            if (!wnd.ShowDialog().Value)
                            {
                                // Environment.Exit ends the whole application here, not just this
                                // method.
                                Environment.Exit(0);
                            }
                            selectedAddress = wnd.SelectedIpaddress;
                            if (wnd.SelectedIpaddress == null)
                            {
                                return;
                            }
                        }
                        break;
                }

                var foundCard = networkInfo.Find(x => x.Ipaddress.Equals(selectedAddress));

                LogHelper.WriteLog($"current NetWorkCard IP: {foundCard.NetWorkCardName ?? ""};{selectedAddress} ");

                // The NMC handle is created once, here, and stored in NMCDevManager.CurrentIntPtr;
                // every later MicrophoneTrans call passes that handle. The listeners are
                // registered right after the handle exists, so later list refreshes and device
                // messages reach the static handlers below.
                IntPtr nmcIntPtr = NMCApiHelper.Nmc100Init();
                MicrophoneTrans.SetCmmInterfaces(nmcIntPtr, foundCard.NetWorkCardName, DeviceCoreType.Dante);
                NMCDevManager.CurrentIntPtr = nmcIntPtr;
                NMCApiHelper.SetDanteDeviceUpdateListener(nmcIntPtr, c_DanteDeviceUpdateCbFuncTypeFun);
                NMCApiHelper.SetDanteMsgListener(nmcIntPtr, NmcDanteMsgCbFuncTypeFun);
                // Opens the PoE process with a device-list callback and sets the upgrade
                // acknowledgement callback; both feed the same MsgManager paths as the Dante
                // callbacks.
                POEApiHelper.conmon_tt_process_open(_responseDevice);
                POEApiHelper.set_mcu_fw_upgrade_ack_cb(_responseUpgrade);

                commUDP = new CommUDP(selectedAddress);
                commUDP.Start();
            }
            catch (Exception ex)
            {
                // A failure is reported through the common message path rather than thrown, so the
                // window keeps loading.
                CommonMsgManager.MsgNotify(new MessageEventArgs() { messageType = EnumMessageType.ERROR, autoCloseTime = 1, buttonStyle = EnumButtonStyle.OK, msg = "SelectNetWorkCard：" + ex.Message });
            }
        }

        private void NetWorkCardNotifyTask()
        {
            BackgroudMonitorNetWorkAinfo(true);
        }

        /// <summary>
        /// Polls the card list every 100 ms and compares the count about once a second, after ten
        /// sleeps. Only a change in the number of cards is reported, via
        /// NotifyNetWorkCardChanged(false), which leads to automatic reselection in
        /// ChangeNetWorkCard. Swapping one card for another keeps the count the same and raises
        /// nothing, and an exception ends the monitoring for the rest of the session.
        /// </summary>
        private void BackgroudMonitorNetWorkAinfo(bool isCycle)
        {
            try
            {
                int currentCount = CommUDP.GetNetworkCardsInfo().Count;
                int num = 0;
                while (true)
                {
                    if (num > 9)
                    {
                        List<NetWorkCard> netWorkCardsInfo = CommUDP.GetNetworkCardsInfo();
                        if (currentCount != netWorkCardsInfo.Count)
                        {
                            Console.WriteLine("NetWorkCard Chanaged!");
                            MsgManager.NotifyNetWorkCardChanged(false);
                        }
                        currentCount = netWorkCardsInfo.Count;
                        num = 0;
                    }
                    num++;
                    Thread.Sleep(100);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("检测网卡数量时抛出异常:" + ex.StackTrace);
            }
        }

        #region aes67 协议相关

        /// <summary>
        /// Adds the input detail view to the work area, checks the home button and applies the
        /// default parameters. It is queued from Window_Loaded so it runs after pending UI work.
        /// </summary>
        private void ShowMainView()
        {
            inputView = new InputDetailView();
            this.grid_workcenter.Children.Add(inputView);
            this.btn_main.IsChecked = true;

            //加载默认的参数
            this.LoadDefaultParamters();
        }

        /// <summary>
        /// Restores parameters from the embedded default tag. The bytes are unpacked into a fresh
        /// tag_setup, input 0 is set to phase 1, and AnalysisTop pushes the struct into the view
        /// models with no device address. Without default data nothing happens, and any failure is
        /// shown in a message box.
        /// </summary>
        private void LoadDefaultParamters()
        {
            if (ConfigBase.DefaultData != null)
            {
                try
                {
                    //直接反序列化Defaulty.tag文件并将当前的三个Proc的数据恢复默认值。
                    ParamManager.TagSetup = (tag_setup)DataPack.ToStruct(ConfigBase.DefaultData, typeof(tag_setup));

                    //默认设备为正相
                    ParamManager.TagSetup.input.inputAttr[0].phase = 1;
                    ParamManager.AnalysisTop(IPAddress.None, ParamManager.TagSetup);
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// SelectNetWorkCard runs synchronously inside this handler, so its dialog appears before
        /// the queued ShowMainView runs. The one-time part also shows the busy mask and starts the
        /// 4 s timer whose tick hides it.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(
               () =>
               {
                   DispatcherHelper.DoEvents();
                   this.ShowMainView();
               }
               ));

            if (!isWindowLoaded)
            {
                SelectNetWorkCard();
                isWindowLoaded = true;
                this.button_refresh.IsEnabled = false;
                this.gridMask.Visibility = Visibility.Visible;
                this.progressRing.IsIndeterminate = true;
                this.timer_refreashSetting.Start();
            }
        }

        /// <summary>
        /// Disconnects the current device, if there is one, and stops its link timer so no further
        /// status ticks refer to it.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            if (NMCDevManager.CurrentDevice == null) return;
            MicrophoneTrans.DisconnectDev(NMCDevManager.CurrentIntPtr, NMCDevManager.CurrentDevice.Name, NMCDevManager.CurrentDevice.DeviceCoreType);
            timer_device.Stop();
            NMCDevManager.CurrentDevice.IsConnected = false;
            NMCDevManager.CurrentDevice = null;
        }

        /// <summary>
        /// Called when a parameter analysis finishes, possibly off the UI thread. Stopping
        /// timer_Mac here is what ends the connect retries for a searched device; the mask is then
        /// removed and parameter loading is marked as done.
        /// </summary>
        private void OnAnalysisTopFinished(object c, EventArgs d)
        {
            this.timer_Mac.Stop();
            this.dante_searchtimes = 4;
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.CloseProgress();
            }), new object[0]);
        }

        /// <summary>
        /// Resets the busy indicators whatever their state, and clears IsDeviceParamLoading, which
        /// ConnectDevice set.
        /// </summary>
        private void CloseProgress()
        {
            if (this.progressRing.IsIndeterminate)
            {
                this.progressRing.IsIndeterminate = false;
            }
            if (this.gridMask.Visibility == Visibility.Visible)
            {
                this.gridMask.Visibility = Visibility.Hidden;
            }
            NMCDevManager.IsDeviceParamLoading = false;
        }

        /// <summary>
        /// Can be called from any thread: the dialog is built and shown later on the UI thread,
        /// owned by this window.
        /// </summary>
        public void ShowMessage(string msg, EnumButtonStyle buttonStyle, EnumMessageType msgType, bool isAutoClose, int autoCloseTime)
        {
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                var dialog = new PopupWindow();
                dialog.Owner = this;
                dialog.IsAutoClose = isAutoClose;
                dialog.AutoCloseTime = autoCloseTime;
                dialog.ShowMessage(msg, buttonStyle, msgType);
            }
             ));
        }

        /// <summary>
        /// Closing is always cancelled and the application is shut down instead, after
        /// ComHelper.CloseAllCom, so this window never finishes its own close.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;

            //直接通过shutdown(如果有独立线程,会出现exception)
            ComHelper.CloseAllCom();
            System.Windows.Application.Current.Shutdown();
        }
        #endregion

        #region router msg from viewsmodels

        /// <summary>
        /// Routes common notifications into ShowMessage, keeping the sender's auto-close settings.
        /// </summary>
        private void OnMsgNotifyed(object sender, MessageEventArgs e)
        {
            ShowMessage(e.msg, e.buttonStyle, e.messageType, e.isAutoClose, e.autoCloseTime);
        }

        /// <summary>
        /// Called when the upgrade thread fails. It hides and zeroes the progress bar and shows the
        /// text of e.obj as the error.
        /// </summary>
        private void OnNMCUpgradeSendMsg(object sender, NetEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.viewModel.ProcParamUpgradeVisibility = Visibility.Hidden;
                this.viewModel.ProcParamUpgradeProgress = 0;
                PopupWindow dialog = new PopupWindow() { WindowStartupLocation = WindowStartupLocation.CenterScreen };
                string msg = e.obj.ToString();
                dialog.ShowMessage(msg, EnumButtonStyle.OK, EnumMessageType.ERROR);
            }), new object[0]);
        }

        private void OnNMCMicAdcGainSetted(object sender, NetEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() => ApplyMicAdcGain(e)), new object[0]);
        }

        /// <summary>
        /// 麦克风ADC增益（录音增益，一个字节）即输入通道的灵敏度
        /// </summary>
        private void ApplyMicAdcGain(NetEventArgs e)
        {
            byte[] value = e.obj as byte[];
            // Only the first byte is used; an empty payload or one that is not a byte array is
            // ignored.
            if (value == null || value.Length < 1) return;
            // Written both to the raw TagSetup and to input channel 0's view model, the same pair
            // that every parameter handler in this file keeps in step.
            ParamManager.TagSetup.input.inputAttr[0].sensitivity = value[0];
            ((InputSource)ParamManager.NMCDspParamDic["INPUT"][0]).ChanInputList[0].Sensitivity = value[0];
        }

        /// <summary>
        /// Handles a phantom-power report. For Dante, e.obj points to a native nmcPower struct and
        /// e.tag2 is the device name; for Digisyn, e.obj is a byte array whose first byte is phant
        /// and e.tag2 is an IPAddress. A phant of 0 sets SwitchStatus true, the mapping
        /// Cabtn_Click_1 follows in reverse. Dispatcher.Invoke blocks the caller until the list is
        /// updated, and errors are swallowed.
        /// </summary>
        private void OnNMCPowerSetted(object sender, NetEventArgs e)
        {
            try
            {
                nmcPower power = default(nmcPower);
                if (e.tag is DeviceCoreType)
                {
                    switch ((DeviceCoreType)e.tag)
                    {
                        case DeviceCoreType.Dante:
                            power = (nmcPower)Marshal.PtrToStructure((IntPtr)e.obj, typeof(nmcPower));
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                foreach (NMCDevice device in this.viewModel.ObsNmcDevices)
                                {
                                    if (device.Name.Equals(e.tag2.ToString()))
                                    {
                                        device.SwitchStatus = power.phant == 0;
                                    }
                                }
                            }), new object[0]);
                            break;
                        case DeviceCoreType.Digisyn:
                            byte[] bytes = e.obj as byte[];
                            if (bytes != null)
                            {
                                power.phant = bytes[0];
                            }
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                foreach (NMCDevice device in this.viewModel.ObsNmcDevices)
                                {
                                    IPAddress ipAddress = (IPAddress)e.tag2;
                                    if (device.IPAddr.Equals(ipAddress))
                                    {
                                        device.SwitchStatus = power.phant == 0;
                                    }
                                }
                            }), new object[0]);
                            break;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs on the raising thread. Preset names are requested only while the list is empty, so
        /// repeated device messages request them once until ClearPresetNames empties the list
        /// again.
        /// </summary>
        private void OnNMCDeviceSetted(object sender, NetEventArgs e)
        {
            if (NMCDevManager.CurrentDevice != null && NMCDevManager.CurrentDevice.IPAddr != null)
            {
                if (this.viewModel.PresetNames.Count < 1)
                {
                    MicrophoneTrans.GetPresetName(NMCDevManager.CurrentIntPtr, NMCDevManager.CurrentDevice.Name, NMCDevManager.CurrentDevice.DeviceCoreType);
                }
            }
        }

        /// <summary>
        /// Queues an empty action with Dispatcher.Invoke, so the raising thread waits until the UI
        /// thread has run it; it changes nothing itself.
        /// </summary>
        private void OnTopParamSetted(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() => { }), new object[0]);
        }

        /// <summary>
        /// A preset reload from the device re-runs the connect sequence for the current device on
        /// the UI thread, which reloads its parameters.
        /// </summary>
        private void OnDevicePresetReloadCallback(object sender, NetEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(ReloadCurrentDevice), new object[0]);
        }

        /// <summary>
        /// Both real core types reconnect the same way; a Virtual current device is left alone.
        /// </summary>
        private void ReloadCurrentDevice()
        {
            if (NMCDevManager.CurrentDevice != null && NMCDevManager.CurrentDevice.IPAddr != null)
            {
                switch (NMCDevManager.CurrentDevice.DeviceCoreType)
                {
                    case DeviceCoreType.Dante:
                        if (NMCDevManager.CurrentDevice != null)
                        {
                            ConnectDevice(NMCDevManager.CurrentDevice);
                        }
                        break;
                    case DeviceCoreType.Digisyn:
                        if (NMCDevManager.CurrentDevice != null)
                        {
                            ConnectDevice(NMCDevManager.CurrentDevice);
                        }
                        break;
                }
            }
        }

        private void OnNetWorkCardChanged(object sender, NetEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() => ChangeNetWorkCard(e)), new object[0]);
        }

        /// <summary>
        /// Closes the UDP channel first if its card no longer exists. e.obj true, from the menu,
        /// always asks the user; false, from the monitor, takes the only card, asks when there are
        /// several and stops when there is none. Cancelling changes nothing beyond that early
        /// close. A card found for the chosen address becomes the NMC interface on the existing
        /// handle, and a new CommUDP starts when the old one is bound elsewhere or has no client.
        /// </summary>
        private void ChangeNetWorkCard(NetEventArgs e)
        {
            Console.WriteLine("NetWorkCard Changed");
            List<NetWorkCard> networkInfo = CommUDP.GetNetworkCardsInfo();
            NetWorkCard currentCard = networkInfo.Find(x => x.Ipaddress.Equals(commUDP?.IPAddress));
            if (currentCard == null)
            {
                commUDP?.Close();
            }

            IPAddress selectedAddress = IPAddress.None;
            if (e.obj is bool)
            {
                if ((bool)e.obj)
                {
                    wnd_interfaceSelect wnd = new wnd_interfaceSelect(commUDP?.IPAddress) { Owner = this };
                    if (!wnd.ShowDialog().Value) return;
                    if (wnd.SelectedIpaddress == null)
                    {
                        return;
                    }
                    selectedAddress = wnd.SelectedIpaddress;
                }
                else
                {
                    switch (networkInfo.Count)
                    {
                        case 0:
                            return;
                        case 1:
                            selectedAddress = networkInfo[0].Ipaddress;
                            break;
                        default:
                            wnd_interfaceSelect wnd = new wnd_interfaceSelect(commUDP?.IPAddress) { Owner = this };
                            if (!wnd.ShowDialog().Value) return;
                            if (wnd.SelectedIpaddress == null)
                            {
                                return;
                            }
                            selectedAddress = wnd.SelectedIpaddress;
                            break;
                    }
                }
            }

            if (commUDP?.udpClient != null && !commUDP.IPAddress.Equals(selectedAddress))
            {
                commUDP?.Close();
            }

            NetWorkCard foundCard = networkInfo.Find(x => x.Ipaddress.Equals(selectedAddress));
            if (foundCard != null)
            {
                LogHelper.WriteLog(string.Format("NetWorkCard changed: {0};{1}", foundCard.NetWorkCardName, foundCard.Ipaddress));
                MicrophoneTrans.SetCmmInterfaces(NMCDevManager.CurrentIntPtr, foundCard.NetWorkCardName, DeviceCoreType.Dante);
                if (commUDP?.udpClient != null && !commUDP.IPAddress.Equals(selectedAddress))
                {
                    commUDP = new CommUDP(selectedAddress);
                    commUDP.Start();
                }
                else if (commUDP?.udpClient == null)
                {
                    commUDP = new CommUDP(selectedAddress);
                    commUDP.Start();
                }
            }
        }

        /// <summary>
        /// Installed as MainViewModels.NotifyDeviceDisConnect. It tells the native side to drop the
        /// device and empties the preset names, so OnNMCDeviceSetted fetches them again for the
        /// next device.
        /// </summary>
        private void OnDeviceDisConnect(string devName, DeviceCoreType deviceCoreType)
        {
            MicrophoneTrans.DisconnectDev(NMCDevManager.CurrentIntPtr, devName, deviceCoreType);
            ClearPresetNames();
        }

        private void ClearPresetNames()
        {
            if (this.viewModel != null)
            {
                this.viewModel.PresetNames.Clear();
            }
        }

        private void OnNMCDeviceCrcCheckFailed(object sender, NetEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(ShowCrcCheckFailed), new object[0]);
        }

        /// <summary>
        /// Aborts the whole upgrade run: the index goes back to the first device, the firmware
        /// buffer is released, and ResetVariables sets DevCoreUpgradeSendOk so UpgradeProc's loop
        /// exits. It is raised from both ResponseUpgradeCb and OnAes67UpgradeDeviceSetted.
        /// </summary>
        private void ShowCrcCheckFailed()
        {
            currentDeviceToBeUpgraded = 0;
            fwBufValue = null;
            ResetVariables();
            this.viewModel.ProcParamUpgradeVisibility = Visibility.Hidden;
            this.viewModel.ProcParamUpgradeProgress = 0;
            PopupWindow dialog = new PopupWindow();
            string msg = this.TryFindResource("LocUpgradeCrcCheckFailed").ToString();
            dialog.ShowMessage(msg, EnumButtonStyle.OK, EnumMessageType.ERROR);
        }

        /// <summary>
        /// Handles Digisyn upgrade replies over UDP. A reply starting 204, 221 carries a 16-bit
        /// pack index in bytes 2 and 3, high byte first; the bytes are swapped because
        /// BitConverter.ToInt16 reads little-endian on a little-endian machine. Example: 0x00, 0x05
        /// gives index 5, so pack 6 is sent next. A reply of 238, 255, 255, 255 raises the
        /// CRC-failure event. Replies shorter than 4 bytes, or with no IP, are ignored.
        /// </summary>
        private void OnAes67UpgradeDeviceSetted(object sender, NetEventArgs e)
        {
            if (e.IP == null) return;
            byte[] ack = e.obj as byte[];
            if (ack == null) return;

            if (ack.Length >= 4 && ack[0] == 204 && ack[1] == 221)
            {
                byte[] indexBytes = new byte[2];
                indexBytes[0] = ack[3];
                indexBytes[1] = ack[2];
                int packIndex = BitConverter.ToInt16(indexBytes, 0);
                nextToUpgrade = packIndex + 1;
                isErrorOccur = true;
            }
            else if (ack.Length >= 4 && ack[0] == 238 && ack[1] == 255 && ack[2] == 255 && ack[3] == 255)
            {
                MsgManager.RaiseNMCDeviceCrcCheckFailed();
            }
        }

        /// <summary>
        /// Dante acknowledgement from ResponseUpgradeCb: e.obj is the acknowledged pack index and
        /// the next pack is one higher. Setting isErrorOccur wakes the upgrade loop to send it.
        /// </summary>
        private void OnUpgradeDeviceSetted(object sender, NetEventArgs e)
        {
            int packIndex = (int)e.obj;
            nextToUpgrade = packIndex + 1;
            isErrorOccur = true;
        }

        /// <summary>
        /// Runs synchronously on the UI thread, so the device lists are changed there rather than
        /// on the search thread.
        /// </summary>
        private void OnAes67DeviceSearch(object sender, AESDeviceListEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                switch (e.CommonOperate)
                {
                    case CommonOperate.New:
                        AddAesDevice(e);
                        break;
                    case CommonOperate.Delete:
                        RemoveAesDevice(e);
                        break;
                    case CommonOperate.Update:
                        UpdateAesDevice(e);
                        break;
                }
            }), new object[0]);
        }

        /// <summary>
        /// Rebuilds the entry for this IP from AesDataCenter's name while keeping the old versions.
        /// A non-empty e.Version replaces Version and is stored back. The old entry is removed by
        /// IP and the new one is appended, so an update moves the device to the end of the list.
        /// Nothing changes when either lookup fails.
        /// </summary>
        private void UpdateAesDevice(AESDeviceListEventArgs e)
        {
            DeviceInfo deviceInfo = AesDataCenter.GetAESDeviceInfo(e.Ipaddress.ToString());
            NMCDevice oldDevice = AesDataCenter.GetNmcDevice(e.Ipaddress);
            if (deviceInfo == null || oldDevice == null) return;

            NMCDevice newDevice = new NMCDevice()
            {
                Name = deviceInfo.name,
                IPAddr = e.Ipaddress,
                Version = oldDevice.Version,
                Version1 = oldDevice.Version1,
                DeviceCoreType = DeviceCoreType.Digisyn
            };
            if (!string.IsNullOrEmpty(e.Version))
            {
                newDevice.Version = e.Version;
                AesDataCenter.SetNmcDevice(newDevice);
            }
            RemoveDeviceByIp(newDevice.IPAddr);
            UpdateDeviceInfo(newDevice, newDevice.IPAddr, DeviceCoreType.Digisyn);
            NMCDeviceList.Add(newDevice);
            this.viewModel.ObsNmcDevices.Add(newDevice);
        }

        /// <summary>
        /// Copies the name, Version1 and, when it is non-empty, Version into every listed device
        /// with the same IP. It uses Dispatcher.Invoke, so a worker-thread caller waits while the
        /// update runs on the UI thread.
        /// </summary>
        private void UpdateDeviceInfo(NMCDevice newNmcDev, IPAddress ipAddress, DeviceCoreType deviceCoreType = DeviceCoreType.Digisyn)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                foreach (NMCDevice device in this.viewModel.ObsNmcDevices)
                {
                    if (device.IPAddr.Equals(newNmcDev.IPAddr))
                    {
                        device.Name = newNmcDev.Name;
                        if (!string.IsNullOrEmpty(newNmcDev.Version))
                        {
                            device.Version = newNmcDev.Version;
                        }
                        device.Version1 = newNmcDev.Version1;
                    }
                }
            }), new object[0]);
        }

        /// <summary>
        /// Adds a discovered Digisyn device. Any entry with the same IP is removed first, so a
        /// repeated announcement replaces the entry instead of duplicating it. The device is also
        /// registered in AesDataCenter for later updates.
        /// </summary>
        private void AddAesDevice(AESDeviceListEventArgs e)
        {
            DeviceInfo deviceInfo = AesDataCenter.GetAESDeviceInfo(e.Ipaddress.ToString());
            if (deviceInfo == null) return;

            NMCDevice device = new NMCDevice()
            {
                Name = deviceInfo.name,
                IPAddr = e.Ipaddress,
                Version = e.Version,
                Version1 = e.Alias,
                SwitchStatus = e.SwitchStatus,
                DeviceCoreType = DeviceCoreType.Digisyn
            };
            RemoveDeviceByIp(device.IPAddr);
            NMCDeviceList.Add(device);
            this.viewModel.ObsNmcDevices.Add(device);
            AesDataCenter.SetNmcDevice(device);
        }

        /// <summary>
        /// Removes the device from both lists and from AesDataCenter.
        /// </summary>
        private void RemoveAesDevice(AESDeviceListEventArgs e)
        {
            RemoveDeviceByIp(e.Ipaddress);
            AesDataCenter.DeleteNmcDevice(e.Ipaddress);
        }

        /// <summary>
        /// Removes the first matching entry from NMCDeviceList but every match from ObsNmcDevices.
        /// The backward loop keeps the indexes of unvisited items valid while RemoveAt shifts later
        /// ones.
        /// </summary>
        private void RemoveDeviceByIp(IPAddress ipAddress)
        {
            NMCDevice device = NMCDeviceList.Find(x => x.IPAddr.Equals(ipAddress));
            if (device != null)
            {
                NMCDeviceList.Remove(device);
            }

            for (int i = this.viewModel.ObsNmcDevices.Count - 1; i >= 0; i--)
            {
                if (this.viewModel.ObsNmcDevices[i].IPAddr.Equals(ipAddress))
                {
                    this.viewModel.ObsNmcDevices.RemoveAt(i);
                }
            }
        }

        private void OnDeviceListChanged(object sender, NMCEQEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() => RefreshDeviceList(e)), new object[0]);
        }

        /// <summary>
        /// Rebuilds the Dante part of the device list. A zero pointer means no list was delivered,
        /// so a refresh is requested and the answer comes back through this same path. Otherwise
        /// the native nmc_devInfo is copied, every Dante entry is removed from both lists, and
        /// e.index entries are added from eqAttr, leaving Digisyn and virtual devices in place.
        /// Exceptions are swallowed.
        /// </summary>
        private void RefreshDeviceList(NMCEQEventArgs e)
        {
            try
            {
                int count = e.index;
                if (e.intPtr == IntPtr.Zero)
                {
                    MicrophoneTrans.RefreshDanteDevices(NMCDevManager.CurrentIntPtr, DeviceCoreType.Dante);
                    return;
                }

                nmc_devInfo devInfo = (nmc_devInfo)Marshal.PtrToStructure(e.intPtr, typeof(nmc_devInfo));
                NMCDeviceList.RemoveAll(x => x.DeviceCoreType == DeviceCoreType.Dante);
                for (int i = this.viewModel.ObsNmcDevices.Count - 1; i >= 0; i--)
                {
                    if (this.viewModel.ObsNmcDevices[i].DeviceCoreType == DeviceCoreType.Dante)
                    {
                        this.viewModel.ObsNmcDevices.RemoveAt(i);
                    }
                }

                for (int i = 0; i < count; i++)
                {
                    NMCDevice device = new NMCDevice()
                    {
                        Name = devInfo.eqAttr[i].name,
                        IPAddr = new IPAddress(devInfo.eqAttr[i].ipaddr),
                        Version = devInfo.eqAttr[i].version,
                        SwitchStatus = devInfo.eqAttr[i].type == 0,
                        Version1 = devInfo.eqAttr[i].version1,
                        DeviceCoreType = DeviceCoreType.Dante,
                        IsSearchedDev = true
                    };
                    NMCDeviceList.Add(device);
                    this.viewModel.ObsNmcDevices.Add(device);
                }

                // The current device is kept, and marked connected, if a new entry has its name;
                // otherwise CurrentDevice is cleared.
                if (NMCDevManager.CurrentDevice != null && NMCDeviceList.Any(who => who.Name.Equals(NMCDevManager.CurrentDevice.Name)))
                {
                    // Swapped for the new object with the same name, because the old instance is
                    // no longer in either list.
                    NMCDevice currentDevice = NMCDeviceList.FirstOrDefault(who => who.Name.Equals(NMCDevManager.CurrentDevice.Name));
                    currentDevice.IsConnected = true;
                    NMCDevManager.CurrentDevice = currentDevice;
                }
                else
                {
                    NMCDevManager.CurrentDevice = null;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows the save confirmation only for the current device's IP (an event without an IP
        /// passes the test) and only after a save requested from the menu. ShowSaveSucceed clears
        /// isSaveSet, so one request gives one dialog.
        /// </summary>
        private void OnNMCSaveSetted(object sender, NetEventArgs e)
        {
            if (e.IP != null && NMCDevManager.CurrentDevice != null && !NMCDevManager.CurrentDevice.IPAddr.Equals(e.IP))
            {
                return;
            }
            if (!isSaveSet)
            {
                return;
            }
            this.Dispatcher.BeginInvoke(new Action(ShowSaveSucceed), new object[0]);
        }

        private void ShowSaveSucceed()
        {
            isSaveSet = false;
            PopupWindow dialog = new PopupWindow();
            string msg = this.TryFindResource("LocSavePresetSucceed").ToString();
            dialog.ShowMessage(msg, EnumButtonStyle.OK, EnumMessageType.OK);
        }

        private void OnUpgradeTimeOut(object sender, NetEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(ShowUpgradeTimeOut), new object[0]);
        }

        /// <summary>
        /// Called when UpgradeProc gives up waiting. ResetVariables clears the loop state and the
        /// bar is hidden; currentDeviceToBeUpgraded is left as is, and OpenUpgradeAll sets it to 0
        /// before the next run.
        /// </summary>
        private void ShowUpgradeTimeOut()
        {
            PopupWindow dialog = new PopupWindow();
            ResetVariables();
            string msg = this.TryFindResource("LocUpgradeTimeOut").ToString();
            dialog.ShowMessage(msg, EnumButtonStyle.OK, EnumMessageType.WARNING);
            this.viewModel.ProcParamUpgradeVisibility = Visibility.Hidden;
            this.viewModel.ProcParamUpgradeProgress = 0;
        }

        /// <summary>
        /// Maps a module request to a mode button. Setting IsChecked raises Checked, which runs
        /// SwitchModule, unless that button is already checked. Unknown types fall back to the
        /// crossover button.
        /// </summary>
        private void OnModuleChanged(object sender, NetEventArgs e)
        {
            switch ((PreviewParamType)e.obj)
            {
                case PreviewParamType.XOVER:
                    this.btn_xOver.IsChecked = true;
                    break;
                case PreviewParamType.EQ:
                    this.btn_eq.IsChecked = true;
                    break;
                case PreviewParamType.COMPRESS:
                    this.btn_compress.IsChecked = true;
                    break;
                case PreviewParamType.AFC:
                    this.btn_afc.IsChecked = true;
                    break;
                default:
                    this.btn_xOver.IsChecked = true;
                    break;
            }
        }

        private void MyRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            MyRadioButton btn = sender as MyRadioButton;
            SwitchModule(btn);
        }

        /// <summary>
        /// The task only queues the switch back onto the UI thread, so the Checked handler returns
        /// first. The home button drops the current device: it clears queued UDP output, sends the
        /// native disconnect, empties the preset names, pauses 20 ms on the UI thread and stops the
        /// link timer. The other buttons publish module codes 2, 3, 4 and 7 on ModuleChanged.
        /// </summary>
        private async void SwitchModule(MyRadioButton btn)
        {
            await Task.Factory.StartNew(() =>
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (btn == this.btn_main)
                    {
                        this.listbox_device.Visibility = Visibility.Visible;
                        this.grid_device.Visibility = Visibility.Visible;
                        this.gridMode.Visibility = Visibility.Collapsed;
                        this.viewModel.IsNotHome = false;
                        this.corner_upgradeAll.IsEnabled = true;
                        if (NMCDevManager.CurrentDevice != null)
                        {
                            CommUDP.ClearQueue();
                            MicrophoneTrans.DisconnectDev(NMCDevManager.CurrentIntPtr, NMCDevManager.CurrentDevice.Name, NMCDevManager.CurrentDevice.DeviceCoreType);
                            this.ClearPresetNames();
                            Thread.Sleep(20);
                            this.timer_device.Stop();
                            NMCDevManager.CurrentDevice.IsConnected = false;
                            NMCDevManager.CurrentDevice = null;
                        }
                    }
                    else if (btn == this.btn_xOver)
                    {
                        MsgManager.NotifyModuleChanged(2);
                    }
                    else if (btn == this.btn_eq)
                    {
                        MsgManager.NotifyModuleChanged(3);
                    }
                    else if (btn == this.btn_compress)
                    {
                        MsgManager.NotifyModuleChanged(4);
                    }
                    else if (btn == this.btn_afc)
                    {
                        MsgManager.NotifyModuleChanged(7);
                    }
                }), new object[0]);
            });
        }

        /// <summary>
        /// Native list callbacks only forward the pointer and count to DeviceListChanged, which
        /// RefreshDeviceList handles on the UI thread.
        /// </summary>
        private static void C_DanteDeviceUpdateCbFunc(IntPtr a, int b)
        {
            MsgManager.NotifyDeviceListChanged(a, b);
        }

        private static void ResponseDeviceCb(IntPtr a, int b)
        {
            MsgManager.NotifyDeviceListChanged(a, b);
        }

        /// <summary>
        /// Dante message callback. Before any device is selected, data types 36866 and 36865 are
        /// forwarded as power and device messages so the list can show them. Everything else is
        /// ignored until a device is current, and after that only messages naming that device are
        /// handled. Exceptions are shown in a message box from this callback thread.
        /// </summary>
        private static void NmcDanteMsgCbFunc(string devName, int dataType, IntPtr data, int size)
        {
            if (dataType == 36866 && NMCDevManager.CurrentDevice == null)
            {
                MsgManager.NotifyNMCPowerSetted(data, devName, DeviceCoreType.Dante);
            }
            else if (dataType == 36865 && NMCDevManager.CurrentDevice == null)
            {
                MsgManager.NotifyNMCDeviceSetted(devName, IPAddress.None, data, DeviceCoreType.Dante);
            }
            if (NMCDevManager.CurrentDevice == null) return;
            if (!NMCDevManager.CurrentDevice.Name.Equals(devName)) return;
            try
            {
                switch ((NMCDataType)dataType)
                {
                    case NMCDataType.LEVEL:
                        {
                            MsgManager.NotifyNMCLevelSetted(data, devName, DeviceCoreType.Dante);
                            break;
                        }
                    case NMCDataType.PRESET:
                        {
                            MsgManager.NotifyNMCDeviceSetted(devName, IPAddress.None, data, DeviceCoreType.Dante);
                            break;
                        }
                    case NMCDataType.Power:
                        {
                            MsgManager.NotifyNMCPowerSetted(data, devName, DeviceCoreType.Dante);
                            break;
                        }
                    case NMCDataType.PRESET_SAVE_OK:
                        {
                            MsgManager.RaiseNMCSaveSetted(null);
                            break;
                        }
                    case NMCDataType.MSG_SYNC:
                        {
                            // size counts 16-bit elements: Marshal.Copy reads size shorts, which
                            // is 2 × size bytes, from data.
                            short[] _receivedata = new short[size];
                            System.Runtime.InteropServices.Marshal.Copy(data, _receivedata, 0, size);
                            MsgManager.NotifyDanteParaCallback(_receivedata, IPAddress.None, DeviceCoreType.Dante);
                            break;
                        }
                    case NMCDataType.UPDATE_PRESET_NAME:
                        {
                            presetNames pnames = (presetNames)System.Runtime.InteropServices.Marshal.PtrToStructure(data, typeof(presetNames));
                            MsgManager.NotifyPresetNameCallback(pnames, IPAddress.None, DeviceCoreType.Dante);
                            break;
                        }

                    case NMCDataType.PRESET_RELOAD:
                        {
                            //*NMCDataType_PRESET_RELOAD notify need be processed as below after card power off/on.
                            //(1) reload the current parameters, eg: stream volume setting ;
                            //(2) reload the current preset name.
                            Console.WriteLine(devName + "CALLBACK OBJECT TYPE:");
                            MsgManager.RaiseNMCDevicePresetReloadCallback(devName, IPAddress.None, DeviceCoreType.Dante);
                        }
                        break;
                    default:
                        {
                            Console.WriteLine("CALLBACK ERROR TYPE:" + dataType.ToString());
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Callback Error:" + ex.Message);
            }
        }

        /// <summary>
        /// Pack index 65535 goes to the CRC-failure handler. Otherwise only errCode 0 counts as an
        /// acknowledgement, and other codes are dropped, which leaves UpgradeProc's one-second rule
        /// to resend.
        /// </summary>
        private static void ResponseUpgradeCb(string devName, int packIndex, int errCode)
        {
            if (packIndex == 65535)
            {
                MsgManager.RaiseNMCDeviceCrcCheckFailed();
            }
            else if (errCode == 0)
            {
                MsgManager.NotifyUpgradeDeviceSetted(packIndex);
            }
        }
        #endregion

        #region  SelectedChanged
        /// <summary>
        /// SelectedValue is the device name, because the combo's SelectedValuePath is set to Name
        /// when device mode is entered. The previous device is disconnected first, with the same
        /// steps as the home button, and then the chosen one is connected.
        /// </summary>
        private void comSwitch_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var t = this.com_deviceList.SelectedValue;
            string devName = t as string;
            if (devName != null)
            {
                var currentDev = this.viewModel.ObsNmcDevices.FirstOrDefault(x => x.Name.Equals(devName));
                if (currentDev != null)
                {
                    if (NMCDevManager.CurrentDevice != null)
                    { //如果前一个设备不为空。
                        CommUDP.ClearQueue();
                        MicrophoneTrans.DisconnectDev(NMCDevManager.CurrentIntPtr, NMCDevManager.CurrentDevice.Name, NMCDevManager.CurrentDevice.DeviceCoreType);
                        this.ClearPresetNames();
                        Thread.Sleep(20);
                        timer_device.Stop();
                        NMCDevManager.CurrentDevice.IsConnected = false;
                        NMCDevManager.CurrentDevice = null;
                    }

                    this.ConnectDevice(currentDev);
                    if (currentDev.IsSearchedDev)
                    {
                        this.timer_Mac.Start();
                        this.gridMask.Visibility = Visibility.Visible;
                        this.progressRing.IsIndeterminate = true;
                    }
                }
            }
        }

        /// <summary>
        /// Makes c the current device. Input channel 0 is pointed at its address and name,
        /// IsDeviceParamLoading stays true until CloseProgress clears it, the native connect is
        /// sent and the 1 s link timer starts. Disabling corner_upgradeAll switches the window into
        /// device mode through corner_upgradeAll_IsEnabledChanged. Checking the crossover button
        /// runs SwitchModule with module 2, because the handlers are still attached at that point.
        /// A virtual device has no hardware, so its defaults are loaded with the handlers detached.
        /// </summary>
        private void ConnectDevice(NMCDevice c)
        {
            c.IsConnected = true;
            ((InputSource)ParamManager.NMCDspParamDic["INPUT"][0]).ChanInputList[0].DevIP = c.IPAddr;
            ((InputSource)ParamManager.NMCDspParamDic["INPUT"][0]).ChanInputList[0].MicName = c.Name;

            NMCDevManager.CurrentDevice = c;

            //增加正在删除或重命名的保护机制。
            NMCDevManager.IsDeviceParamLoading = true;
            MicrophoneTrans.ConnectDev(NMCDevManager.CurrentIntPtr, c.Name, c.DeviceCoreType);
            this.coreVersion.Text = Enum.GetName(typeof(DeviceCoreType), c.DeviceCoreType);
            this.timer_device.Start();
            this.listbox_device.Visibility = Visibility.Collapsed;
            this.grid_device.Visibility = Visibility.Collapsed;

            //如果连接的当前设备是经过搜索来的，则打开鼠标蒙版
            if (c.IsSearchedDev)
            {
                this.timer_Mac.Start();
                this.gridMask.Visibility = Visibility.Visible;
                this.progressRing.IsIndeterminate = true;
            }

            this.gridMode.Visibility = Visibility.Visible;

            //用来触发切换到xover界面，规避设备参数不对的问题
            this.btn_xOver.IsChecked = true;

            this.viewModel.IsNotHome = true;
            this.corner_upgradeAll.IsEnabled = false;
            this.txt_devName.Text = c.Name;

            //避免执行toogle的时候，重新加载参数；
            foreach (MyRadioButton item in this.MyRadioButtonList)
            {
                item.Checked -= this.MyRadioButton_Checked;
            }

            if (c.DeviceCoreType == DeviceCoreType.Virtual)
            {
                this.LoadDefaultParamters();
                ParamManager.NMCDspParamDic["FEEDBACKSUPPRESSOR"][0].ResetParam();
            }

            //重新挂上事件触发器。
            foreach (MyRadioButton item in this.MyRadioButtonList)
            {
                item.Checked += this.MyRadioButton_Checked;
            }
        }

        /// <summary>
        /// Shows the mask for the 4 s refresh timer and asks the Dante layer for its device list;
        /// the results arrive through C_DanteDeviceUpdateCbFunc and RefreshDeviceList.
        /// </summary>
        private void button_refresh_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.button_refresh.IsEnabled = false;
                this.gridMask.Visibility = Visibility.Visible;
                this.progressRing.IsIndeterminate = true;
                this.timer_refreashSetting.Start();
                this.RefreshDanteDevice();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("刷新设备时发生:" + ex.Message);
            }
        }

        private void RefreshDanteDevice()
        {
            MicrophoneTrans.RefreshDanteDevices(NMCDevManager.CurrentIntPtr, DeviceCoreType.Dante);
        }

        /// <summary>
        /// The button's DataContext is the device row it sits in.
        /// </summary>
        private void PingButton_Click(object sender, RoutedEventArgs e)
        {
            CornerButton pingBtn = sender as CornerButton;
            NMCDevice selectedDevice = pingBtn.DataContext as NMCDevice;

            MicrophoneTrans.PingDev(NMCDevManager.CurrentIntPtr, selectedDevice.Name, selectedDevice.IPAddr, selectedDevice.DeviceCoreType);
        }

        /// <summary>
        /// Blocked while an earlier rename is still being confirmed. Virtual devices are renamed
        /// locally. Other devices get the alias through SetDevChanName and, only when the name
        /// differs, a network rename through SetDanteDevName. The 2 s timer then waits for a listed
        /// device named NewName, and the mask stays up until CheckRenameResult ends the wait.
        /// </summary>
        private void RenameButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (removeDevOption) return;
                this.gridMask_main.Visibility = Visibility.Visible;
                CornerButton submitNameCbtn = sender as CornerButton;
                NMCDevice currenDevice = submitNameCbtn.DataContext as NMCDevice;

                var wnd_SetDevName = new wnd_SetDevName(currenDevice);

                wnd_SetDevName.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                if (wnd_SetDevName.ShowDialog().GetValueOrDefault())
                {
                    // 拷贝出新名称，用于后面的定位确认。
                    NewName = wnd_SetDevName.MNewName;

                    if (currenDevice.DeviceCoreType == DeviceCoreType.Virtual)
                    {
                        currenDevice.Version1 = wnd_SetDevName.Alias;
                        currenDevice.Name = wnd_SetDevName.MNewName;
                    }
                    else
                    {
                        //修改物理属性设备名
                        MicrophoneTrans.SetDevChanName(NMCDevManager.CurrentIntPtr, currenDevice.Name, wnd_SetDevName.Alias, currenDevice.IPAddr, currenDevice.DeviceCoreType);

                        //修改网络名称
                        if (!currenDevice.Name.Equals(wnd_SetDevName.MNewName))
                            MicrophoneTrans.SetDanteDevName(NMCDevManager.CurrentIntPtr, currenDevice.Name, wnd_SetDevName.MNewName, currenDevice.IPAddr, currenDevice.DeviceCoreType);
                    }

                    removeReNameCounter = 5;
                    this.timer.Start();
                    this.gridMask.Visibility = Visibility.Visible;
                    this.progressRing.IsIndeterminate = true;

                }
                this.gridMask_main.Visibility = Visibility.Hidden;
            }
            catch (Exception)
            {
                this.gridMask_main.Visibility = Visibility.Hidden;
                this.gridMask.Visibility = Visibility.Hidden;
                this.progressRing.IsIndeterminate = false;
            }
        }

        /// <summary>
        /// Queued on the dispatcher so the file dialog opens after the click has finished
        /// processing.
        /// </summary>
        private void corner_upgradeAll_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(OpenUpgradeFile), new object[0]);
        }

        private void OpenUpgradeFile()
        {
            try
            {
                DispatcherHelper.DoEvents();
                OpenFileDialog dlgOpen = new OpenFileDialog();
                dlgOpen.Filter = "Firmware(*.fw)|*.fw";
                dlgOpen.Title = this.TryFindResource("LocSelectFirmwareFile").ToString();
                if (dlgOpen.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    OpenUpgradeAll(dlgOpen.FileName);
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Upgrade Error:" + ex.Message);
            }
        }

        /// <summary>
        /// Reads the whole .fw file into fwBufValue and rejects it unless its first seven bytes are
        /// the ASCII text "version". A file shorter than seven bytes throws and reaches the catch,
        /// which reports the error and hides the progress bar. The picker lists every non-virtual
        /// device, and OK with at least one device chosen fills _devInfoList and starts
        /// UpgradeProc.
        /// </summary>
        private void OpenUpgradeAll(string file)
        {
            try
            {
                _devInfoList = new List<NMCDevice>();
                currentDeviceToBeUpgraded = 0;
                UpgradeAll upgradeAll;
                using (FileStream myFs = new FileStream(file, FileMode.Open, FileAccess.Read))
                {
                    fwBufValue = new byte[myFs.Length];
                    myFs.Read(fwBufValue, 0, fwBufValue.Length);
                }

                if (!Encoding.ASCII.GetString(fwBufValue, 0, 7).Equals("version"))
                {
                    MessageEventArgs e = new MessageEventArgs();
                    e.msg = System.Windows.Application.Current.TryFindResource("ToOtaErrorMessage").ToString();
                    e.buttonStyle = EnumButtonStyle.OK;
                    e.messageType = EnumMessageType.ERROR;
                    CommonMsgManager.MsgNotify(e);

                    return;
                }

                upgradeAll = new UpgradeAll(this.viewModel.ObsNmcDevices.ToList().FindAll(x => x.DeviceCoreType != DeviceCoreType.Virtual), Visibility.Visible);
                this.gridMask_main.Visibility = Visibility.Visible;
                upgradeAll.Owner = this;
                upgradeAll.Topmost = true;
                upgradeAll.ShowDialog();

                //当前窗口的返回值必须是ok
                if (upgradeAll.DialogResult.GetValueOrDefault() && upgradeAll.UpgradeDeviceList.Count > 0)
                {
                    _devInfoList.AddRange(upgradeAll.UpgradeDeviceList);
                    StartUpgradeThread();
                }
                this.gridMask_main.Visibility = Visibility.Hidden;
            }
            catch (Exception ex)
            {
                MessageEventArgs msge = new MessageEventArgs() { msg = ex.Message, buttonStyle = EnumButtonStyle.OK, messageType = EnumMessageType.ERROR };
                CommonMsgManager.MsgNotify(msge);
                this.gridMask_main.Visibility = Visibility.Hidden;
                this.viewModel.ProcParamUpgradeVisibility = Visibility.Hidden;
                this.viewModel.ProcParamUpgradeProgress = 0;
            }
        }

        /// <summary>
        /// Runs as a background thread, so an upgrade still in progress does not keep the process
        /// alive at shutdown.
        /// </summary>
        private void StartUpgradeThread()
        {
            Thread t = new Thread(new ThreadStart(UpgradeProc));
            t.IsBackground = true;
            t.Start();
        }

        /// <summary>
        /// Drives the upgrade of _devInfoList from currentDeviceToBeUpgraded onward. It sends the
        /// start command and then polls every 10 ms; whenever isErrorOccur is set, by an
        /// acknowledgement or by the resend rule, it sends pack nextToUpgrade. SendUpgradePack
        /// moves on to the next device after the last pack, and after the final device
        /// ResetVariables ends the loop. Exceptions reset the state and are reported through
        /// NMCUpgradeSendMsg.
        /// </summary>
        private void UpgradeProc()
        {
            try
            {
                isErrorOccur = false;
                DevCoreUpgradeSendOk = false;

                // Virtual devices are filtered out when the list is built, so only the two real
                // core types reach this switch.
                switch (_devInfoList[currentDeviceToBeUpgraded].DeviceCoreType)
                {
                    case DeviceCoreType.Dante:
                        StartDanteUpgrade();
                        break;
                    case DeviceCoreType.Digisyn:
                        StartDigisynUpgrade();
                        break;
                }

                int waitCount = 0;
                int resendTimes = 0;
                int nextToUpgradeTemp = -1;
                while (!DevCoreUpgradeSendOk)
                {
                    waitCount++;
                    //收到设备回复，发送下一包
                    if (isErrorOccur)
                    {
                        SendUpgradePack(nextToUpgrade);
                        isErrorOccur = false;
                        waitCount = 0;
                    }

                    // A new pack index means progress was made, so the resend budget starts over.
                    if (nextToUpgrade != nextToUpgradeTemp)
                    {
                        resendTimes = 0;
                        nextToUpgradeTemp = nextToUpgrade;
                    }

                    //超过1秒没有回复则重传
                    if (waitCount * 10 > 1000 && resendTimes < 4)
                    {
                        if (nextToUpgrade >= 0)
                        {
                            isErrorOccur = true;
                            resendTimes++;
                            nextToUpgradeTemp = nextToUpgrade;
                        }
                        else
                        {
                            switch (_devInfoList[currentDeviceToBeUpgraded].DeviceCoreType)
                            {
                                case DeviceCoreType.Dante:
                                    StartDanteUpgrade();
                                    break;
                                case DeviceCoreType.Digisyn:
                                    StartDigisynUpgrade();
                                    break;
                            }
                            resendTimes++;
                        }
                        waitCount = 0;
                    }

                    if (resendTimes > 3)
                    {
                        MsgManager.RaiseUpgradeTimeOut();
                        break;
                    }

                    Thread.Sleep(10);
                }
            }
            catch (Exception ex)
            {
                ResetVariables();
                Console.WriteLine("NMcUpgraderError: " + ex.StackTrace);
                MsgManager.NotifyNMCUpgradeSendMsg(ex.Message);
            }

        }

        /// <summary>
        /// Sends 1-based pack packIndex of fwBufValue in 254-byte slices. Example with a 600-byte
        /// file: 3 packs, the last of 92 bytes; pack 1 is bytes 0–253, pack 2 is bytes 254–507, and
        /// pack 3 is 92 bytes from 508. A length that divides evenly, such as 508, gives 2 full
        /// packs. An index above the count (4 here) means the device is done: the next device
        /// starts with nextToUpgrade back at −1, or after the last device the state is reset.
        /// </summary>
        private void SendUpgradePack(int packIndex)
        {
            if (fwBufValue == null) return;
            int mtu = 254; // 254 为Firmware 的mtu大小
            int packageCount = (int)Math.Ceiling(fwBufValue.Length / (mtu * 1.0));
            int lastPackSize = fwBufValue.Length % mtu;

            if (packIndex > packageCount)
            {
                if (currentDeviceToBeUpgraded < _devInfoList.Count - 1)
                {
                    currentDeviceToBeUpgraded++;
                    nextToUpgrade = -1;
                    if (_devInfoList[currentDeviceToBeUpgraded].DeviceCoreType == DeviceCoreType.Dante)
                    {
                        StartDanteUpgrade();
                    }
                    else
                    {
                        StartDigisynUpgrade();
                    }
                }
                else
                {
                    ResetVariables();
                    this.viewModel.ProcParamUpgradeVisibility = Visibility.Hidden;
                }
            }
            else
            {
                byte[] pack = null;
                if (lastPackSize > 0 && packIndex == packageCount)
                {
                    pack = new byte[lastPackSize];
                    Array.ConstrainedCopy(fwBufValue, (packIndex - 1) * mtu, pack, 0, lastPackSize);
                }
                else
                {
                    pack = new byte[mtu];
                    Array.ConstrainedCopy(fwBufValue, (packIndex - 1) * mtu, pack, 0, mtu);
                }

                if (_devInfoList[currentDeviceToBeUpgraded].DeviceCoreType == DeviceCoreType.Dante)
                {
                    POEApiHelper.send_fw_pack(_devInfoList[currentDeviceToBeUpgraded].Name, packIndex, pack, pack.Length);
                }
                else
                {
                    commUDP.SendDevUpgradePack(_devInfoList[currentDeviceToBeUpgraded].IPAddr, (ushort)packIndex, pack, pack.Length);
                }

                // Dispatcher.Invoke is used because this runs on the upgrade thread and
                // txt_deviceIp is a UI control.
                this.Dispatcher.Invoke(new Action(ShowUpgradingDeviceIp), new object[0]);
                // Progress is packIndex / packageCount, so pack 2 of 3 gives 66. The final pack
                // gives 100, which hides the bar and zeroes it for the next device. Negative
                // results are clamped to 0.
                this.viewModel.ProcParamUpgradeProgress = (int)((double)packIndex / packageCount * 100);
                if (this.viewModel.ProcParamUpgradeProgress < 0)
                {
                    this.viewModel.ProcParamUpgradeProgress = 0;
                }
                if (this.viewModel.ProcParamUpgradeProgress == 100)
                {
                    this.viewModel.ProcParamUpgradeVisibility = Visibility.Hidden;
                    this.viewModel.ProcParamUpgradeProgress = 0;
                }
            }
        }

        private void ShowUpgradingDeviceIp()
        {
            this.txt_deviceIp.Text = _devInfoList[currentDeviceToBeUpgraded].IPAddr.ToString();
        }

        /// <summary>
        /// Ends an upgrade run: it clears the acknowledgement state and the firmware buffer, and
        /// setting DevCoreUpgradeSendOk is what makes UpgradeProc's loop exit.
        /// </summary>
        private void ResetVariables()
        {
            nextToUpgrade = -1;
            isErrorOccur = false;
            DevCoreUpgradeSendOk = true;
            fwBufValue = null;
        }

        /// <summary>
        /// Tells the Dante device the pack count, ceil(length / 254), and the byte sum of the whole
        /// file; for 600 bytes that is 3 packs.
        /// </summary>
        private void StartDanteUpgrade()
        {
            this.viewModel.ProcParamUpgradeVisibility = Visibility.Visible;
            POEApiHelper.send_starting_fw_upgrade(_devInfoList[currentDeviceToBeUpgraded].Name, (int)Math.Ceiling(fwBufValue.Length / 254d), SumBytes(fwBufValue));
        }

        /// <summary>
        /// The same start request over UDP, but both values are cast to ushort, so the sum keeps
        /// only its low 16 bits: a sum of 70000 is sent as 4464.
        /// </summary>
        private void StartDigisynUpgrade()
        {
            this.viewModel.ProcParamUpgradeVisibility = Visibility.Visible;
            commUDP.StartDevUpgrade(_devInfoList[currentDeviceToBeUpgraded].IPAddr, (ushort)Math.Ceiling(fwBufValue.Length / 254d), (ushort)SumBytes(fwBufValue));
        }

        /// <summary>
        /// Plain sum of all bytes. With default unchecked arithmetic it wraps only past
        /// int.MaxValue, which takes more than about 8.4 million bytes of 0xFF.
        /// </summary>
        private int SumBytes(Byte[] bytes)
        {
            int total = 0;
            for (int i = 0; i < bytes.Length; i++)
            {
                total += bytes[i];
            }
            return total;
        }

        /// <summary>
        /// Switches the toolbar between list mode (enabled) and device mode (disabled, set by
        /// ConnectDevice). Entering device mode fills the device combo with a copy of
        /// ObsNmcDevices, so devices added later do not appear until device mode is entered again.
        /// SelectedValuePath Name makes a selection hand back the device name.
        /// </summary>
        private void corner_upgradeAll_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == false)
            {
                corner_upgradeAll.Visibility = Visibility.Hidden;
                button_addTestDevice.Visibility = Visibility.Hidden;
                button_refresh.Visibility = Visibility.Hidden;
                btn_FactorySettings.Visibility = Visibility.Visible;
                grid_connect.Visibility = Visibility.Visible;
                toggleDevice.Visibility = Visibility.Visible;
                com_deviceList.ItemsSource = new List<NMCDevice>(this.viewModel.ObsNmcDevices);
                com_deviceList.DisplayMemberPath = "Name";
                com_deviceList.SelectedValuePath = "Name";
            }
            else
            {
                corner_upgradeAll.Visibility = Visibility.Visible;
                button_addTestDevice.Visibility = Visibility.Visible;
                button_refresh.Visibility = Visibility.Visible;
                btn_FactorySettings.Visibility = Visibility.Collapsed;
                grid_connect.Visibility = Visibility.Hidden;
                toggleDevice.Visibility = Visibility.Hidden;
            }
        }
        #endregion

        #region 根据返回回来的Tag值来设定界面的所有参数
        /// <summary>
        /// Dante parameter messages arrive as short[], and each element is cast to byte, keeping
        /// its low 8 bits (0x0123 becomes 0x23). Digisyn payloads are already byte[]. Parsing then
        /// runs synchronously on the UI thread through Dispatcher.Invoke.
        /// </summary>
        private void OnDanteParaCallback(object sender, NetEventArgs e)
        {
            if (!(e.tag is DeviceCoreType)) return;
            DeviceCoreType deviceCoreType = (DeviceCoreType)e.tag;

            if (deviceCoreType == DeviceCoreType.Dante)
            {
                short[] values = e.obj as short[];
                if (values == null)
                {
                    return;
                }
                byte[] bytes = new byte[values.Length];
                for (int i = 0; i < values.Length; i++)
                {
                    bytes[i] = (byte)values[i];
                }
                this.Dispatcher.Invoke(new Action(() => ProcessTagMsg(bytes)), new object[0]);
            }
            else
            {
                this.Dispatcher.Invoke(new Action(() => ProcessTagMsg(e.obj as byte[])), new object[0]);
            }
        }

        /// <summary>
        /// 根据返回回来的msg来设定tag结构体
        /// </summary>
        private void ProcessTagMsg(byte[] buffer)
        {
            // CheckTypeMsg parses the frame; no payload, or a type of 0, means there is nothing to
            // apply. The category byte selects the module and cmd selects the parameter within it.
            Aes67NetComm.TypeMsg typeMsg = Aes67NetComm.CheckTypeMsg(buffer);
            if (typeMsg.m_CMsg == null || typeMsg.m_cType == 0)
            {
                return;
            }
            byte[] value = typeMsg.m_CMsg;
            byte msgCategory = Aes67NetComm.GetMsgCategoryTypeMsg(typeMsg);
            byte cmd = Aes67NetComm.GetMsgCmd(typeMsg);

            switch ((ConfigEnum)msgCategory)
            {
                case ConfigEnum.RECORD_CONFIG_GAIN:
                    MsgManager.NotifyInputSourceCallback(msgCategory, cmd, value);
                    break;
                case ConfigEnum.INPUT_CONFIG:
                    {
                        switch ((InputEnum)cmd)
                        {
                            case InputEnum.INPUT_GAIN:
                                if (value.Length < 2) break;
                                // Gain is a big-endian signed 16-bit value in hundredths: bytes
                                // 0xFF, 0x38 give −200, shown as −2.00.
                                short gain = (short)((value[0] << 8) | value[1]);
                                ParamManager.TagSetup.input.inputAttr[0].gain = gain;
                                ((InputSource)ParamManager.NMCDspParamDic["INPUT"][0]).ChanInputList[0].Gain = gain / 100f;
                                break;
                            case InputEnum.INPUT_MUTE:
                            case InputEnum.INPUT_SENS:
                            case InputEnum.INPUT_PHANT:
                            case InputEnum.INPUT_POL:
                                // These four commands go to the input view listeners and also into
                                // the stored tag; other input commands are not applied here.
                                MsgManager.NotifyInputSourceCallback(msgCategory, cmd, value);

                                ProcInputTag(cmd, value);
                                break;
                        }
                    }
                    break;
                case ConfigEnum.CROSSOVER_CONFIG:
                    ProcOverTag(cmd, value);
                    break;
                case ConfigEnum.EQ_CONFIG:
                    ProcEqTag(cmd, value);
                    break;
                case ConfigEnum.SPLIT_COMPRESSOR_CONFIG:
                    ProcCompTag(cmd, value);
                    break;
                case ConfigEnum.FEEDBACK_CONFIG:
                    ProcAfcTag(cmd, value);
                    break;
            }
        }

        /// <summary>
        /// Feedback-suppressor update: each case writes the raw value into TagSetup.feedback and
        /// the scaled value into the AFC view model. Bypass is inverted, so 0 makes the view's
        /// Bypass true. Per-filter commands carry the filter index in value[0], checked against
        /// both arrays, followed by a big-endian 16-bit value; gains are in hundredths. An unknown
        /// cmd throws ArgumentOutOfRangeException, which Dispatcher.Invoke carries back to the
        /// thread that raised DanteParaCallback.
        /// </summary>
        private static void ProcAfcTag(byte cmd, byte[] value)
        {
            AFC afc = (AFC)ParamManager.NMCDspParamDic["FEEDBACKSUPPRESSOR"][0];
            short valueTmp;
            switch ((FeedbackEnum)cmd)
            {
                case FeedbackEnum.FB_BYPASS:
                    if (value.Length < 1) break;
                    ParamManager.TagSetup.feedback.bypass = value[0];
                    afc.Bypass = (value[0] == 0);
                    break;
                case FeedbackEnum.FB_FLT_FREQ:
                    if (value.Length < 3 || !IsAfcFilterIndex(afc, value[0])) break;
                    valueTmp = (short)((value[1] << 8) | value[2]);
                    ParamManager.TagSetup.feedback.fltGroup[value[0]].fc = valueTmp;
                    Console.WriteLine((int)valueTmp);
                    afc.ChanAFCList[value[0]].FC = valueTmp;

                    break;
                case FeedbackEnum.FB_FLT_GAIN:
                    if (value.Length < 3 || !IsAfcFilterIndex(afc, value[0])) break;
                    valueTmp = (short)((value[1] << 8) | value[2]);
                    ParamManager.TagSetup.feedback.fltGroup[value[0]].gain = valueTmp;
                    afc.ChanAFCList[value[0]].Gain = valueTmp / 100f;
                    break;
                case FeedbackEnum.FB_FLT_TYPE:
                    if (value.Length < 2 || !IsAfcFilterIndex(afc, value[0])) break;
                    ParamManager.TagSetup.feedback.fltGroup[value[0]].type = value[1];
                    afc.ChanAFCList[value[0]].NType = value[1];
                    break;
                case FeedbackEnum.FB_FLT_Q:
                case FeedbackEnum.FB_STEP:
                case FeedbackEnum.FB_PANIC:
                case FeedbackEnum.FB_FLT_DEPTH:
                case FeedbackEnum.FB_THRS:
                    if (value.Length < 2) break;
                    valueTmp = (short)((value[0] << 8) | value[1]);
                    // In this shared case the raw cmd number picks the field: 6 step, 4 bw, 8
                    // panic threshold, 9 filter depth, 10 feedback threshold. bw is stored
                    // unscaled, and the others are divided by 100 for the view.
                    if (cmd == 6)
                    {
                        ParamManager.TagSetup.feedback.step = valueTmp;
                        afc.Step = valueTmp / 100f;

                    }
                    else if (cmd == 4)
                    {
                        ParamManager.TagSetup.feedback.bw = valueTmp;
                        afc.Bw = valueTmp;
                    }
                    else if (cmd == 8)
                    {
                        ParamManager.TagSetup.feedback.panic_threshold = valueTmp;
                        afc.PanicThreshold = valueTmp / 100f;
                    }
                    else if (cmd == 9)
                    {
                        ParamManager.TagSetup.feedback.flt_depth = (ushort)valueTmp;
                        afc.FltDepth = valueTmp / 100f;
                    }
                    else if (cmd == 10)
                    {
                        ParamManager.TagSetup.feedback.fb_threshold = valueTmp;
                        afc.FbThreshold = valueTmp / 100f;
                    }

                    break;
                case FeedbackEnum.FB_CLEAR:
                    // Resets up to eight filters to fc 20, gain 0 and type 0, stopping at the
                    // first index either array lacks.
                    for (var i = 0; i < 8; i++)
                    {
                        if (!IsAfcFilterIndex(afc, i)) break;
                        ParamManager.TagSetup.feedback.fltGroup[i].fc = 20;
                        ParamManager.TagSetup.feedback.fltGroup[i].gain = 0;
                        ParamManager.TagSetup.feedback.fltGroup[i].type = 0;

                        afc.ChanAFCList[i].FC = 20;
                        afc.ChanAFCList[i].Gain = 0;
                        afc.ChanAFCList[i].NType = 0;
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException("cmd", cmd, null);
            }
        }

        /// <summary>
        /// True only when index is valid for both the tag's filter array and the view's filter
        /// list, so both of the writes that follow stay in range.
        /// </summary>
        private static bool IsAfcFilterIndex(AFC afc, int index)
        {
            return index >= 0
                && index < ParamManager.TagSetup.feedback.fltGroup.Length
                && index < afc.ChanAFCList.Count();
        }

        /// <summary>
        /// Compressor update: the raw value goes into TagSetup.comp and the scaled value into
        /// InCompress. Bypass is inverted as elsewhere. In the per-band group, value[0] of 0 means
        /// the low band and any other value the high band, followed by a big-endian short.
        /// Threshold, ratio and gain are in hundredths; attack and release are unscaled. Example
        /// threshold 0, 0xF8, 0x30 gives −2000, shown as −20.00. An unknown cmd throws.
        /// </summary>
        private static void ProcCompTag(byte cmd, byte[] value)
        {
            InCompress inCompress = (InCompress)ParamManager.NMCDspParamDic["COMPRESS"][0];

            short valueTmp = 0;

            switch ((EqCOMPAREEnum)cmd)
            {
                case EqCOMPAREEnum.CMPR_BYPASS:
                    if (value.Length < 1) break;
                    ParamManager.TagSetup.comp.bypass = value[0];
                    inCompress.Bypass = (value[0] == 0);
                    break;
                case EqCOMPAREEnum.CMPR_SPLIT_FREQ:
                    if (value.Length < 2) break;
                    valueTmp = (short)((value[0] << 8) | value[1]);
                    ParamManager.TagSetup.comp.splitFreq = valueTmp;
                    inCompress.SplitFreq = valueTmp;
                    break;
                case EqCOMPAREEnum.CMPR_KNEE_TYPE:
                    if (value.Length < 2) break;
                    // value[0] picks the band, value[1] is the knee.
                    valueTmp = value[1];
                    // Here the value 1 selects the low band, unlike the per-band group below,
                    // where 0 does.
                    if (value[0] == 1)
                    {
                        ParamManager.TagSetup.comp.lowComp.soft = valueTmp;
                        inCompress.LowSoft = valueTmp;
                    }
                    else
                    {
                        ParamManager.TagSetup.comp.highComp.soft = valueTmp;
                        inCompress.HighSoft = valueTmp;
                    }
                    break;
                case EqCOMPAREEnum.CMPR_THRESHOLD:
                case EqCOMPAREEnum.CMPR_RATIO:
                case EqCOMPAREEnum.CMPR_ATTACKTIME:
                case EqCOMPAREEnum.CMPR_RELEASETIME:
                case EqCOMPAREEnum.CMPR_GAIN:
                    if (value.Length < 3) break;
                    valueTmp = (short)((value[1] << 8) | value[2]);
                    if (value[0] == 0)
                    {
                        switch ((EqCOMPAREEnum)cmd)
                        {
                            case EqCOMPAREEnum.CMPR_THRESHOLD:
                                ParamManager.TagSetup.comp.lowComp.threshold = valueTmp;
                                inCompress.LowThreshold = valueTmp / 100f;
                                break;
                            case EqCOMPAREEnum.CMPR_RATIO:
                                ParamManager.TagSetup.comp.lowComp.ratio = valueTmp;
                                inCompress.LowRatio = valueTmp / 100f;
                                break;
                            case EqCOMPAREEnum.CMPR_ATTACKTIME:
                                ParamManager.TagSetup.comp.lowComp.attack = valueTmp;
                                inCompress.LowAttack = valueTmp;
                                break;
                            case EqCOMPAREEnum.CMPR_RELEASETIME:
                                ParamManager.TagSetup.comp.lowComp.release = valueTmp;
                                inCompress.LowRelease = valueTmp;
                                break;
                            case EqCOMPAREEnum.CMPR_GAIN:
                                ParamManager.TagSetup.comp.lowComp.gain = valueTmp;
                                inCompress.LowGain = valueTmp / 100f;
                                break;
                        }
                    }
                    else
                    {
                        switch ((EqCOMPAREEnum)cmd)
                        {
                            case EqCOMPAREEnum.CMPR_THRESHOLD:
                                ParamManager.TagSetup.comp.highComp.threshold = valueTmp;
                                inCompress.HighThreshold = valueTmp / 100f;
                                break;
                            case EqCOMPAREEnum.CMPR_RATIO:
                                ParamManager.TagSetup.comp.highComp.ratio = valueTmp;
                                inCompress.HighRatio = valueTmp / 100f;
                                break;
                            case EqCOMPAREEnum.CMPR_ATTACKTIME:
                                ParamManager.TagSetup.comp.highComp.attack = valueTmp;
                                inCompress.HighAttack = valueTmp;
                                break;
                            case EqCOMPAREEnum.CMPR_RELEASETIME:
                                ParamManager.TagSetup.comp.highComp.release = valueTmp;
                                inCompress.HighRelease = valueTmp;
                                break;
                            case EqCOMPAREEnum.CMPR_GAIN:
                                ParamManager.TagSetup.comp.highComp.gain = valueTmp;
                                inCompress.HighGain = valueTmp / 100f;
                                break;
                        }
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException("cmd", cmd, null);
            }
        }

        /// <summary>
        /// EQ messages are only forwarded; the listeners on the EQ callback apply them.
        /// </summary>
        private static void ProcEqTag(byte cmd, byte[] value)
        {
            MsgManager.NotifyPoE60EqCallback(cmd, value);
        }

        /// <summary>
        /// Crossover update for the high-pass and low-pass sections: single-byte bypass, type and
        /// order, then a big-endian frequency (unscaled) and gain (hundredths). Bypass 0 shows as
        /// Bypass true. High-pass order, low-pass type and low-pass order are also forwarded to
        /// NotifyOutXOverCallback with index 0. An unknown cmd throws.
        /// </summary>
        private static void ProcOverTag(byte cmd, byte[] value)
        {
            XOver xOver = (XOver)ParamManager.NMCDspParamDic["XOVER"][0];
            short valueTmp = 0;

            switch ((CrossoverEnum)cmd)
            {
                case CrossoverEnum.XOVER_HIGHPASS_BYPASS:
                    if (value.Length < 1) break;
                    ParamManager.TagSetup.xOver.highpass.bypass = value[0];
                    xOver.HighBypass = value[0] == 0;
                    break;
                case CrossoverEnum.XOVER_HIGHPASS_TYPE:
                    if (value.Length < 1) break;
                    ParamManager.TagSetup.xOver.highpass.type = value[0];
                    xOver.HighFilterType = value[0];
                    break;
                case CrossoverEnum.XOVER_HIGHPASS_ORDER:
                    if (value.Length < 1) break;
                    ParamManager.TagSetup.xOver.highpass.taps = value[0];
                    xOver.HighLevel = value[0];
                    MsgManager.NotifyOutXOverCallback(0, cmd, value);
                    break;
                case CrossoverEnum.XOVER_HIGHPASS_FREQ:
                    if (value.Length < 2) break;
                    valueTmp = (short)((value[0] << 8) | value[1]);
                    ParamManager.TagSetup.xOver.highpass.freq = valueTmp;
                    xOver.HighFreq = valueTmp;
                    break;
                case CrossoverEnum.XOVER_HIGHPASS_GAIN:
                    if (value.Length < 2) break;
                    valueTmp = (short)((value[0] << 8) | value[1]);
                    ParamManager.TagSetup.xOver.highpass.gain = valueTmp;
                    xOver.HighGain = valueTmp / 100f;
                    break;
                case CrossoverEnum.XOVER_LOWPASS_BYPASS:
                    if (value.Length < 1) break;
                    ParamManager.TagSetup.xOver.lowpass.bypass = value[0];
                    xOver.LowBypass = value[0] == 0;
                    break;
                case CrossoverEnum.XOVER_LOWPASS_TYPE:
                    if (value.Length < 1) break;
                    ParamManager.TagSetup.xOver.lowpass.type = value[0];
                    xOver.LowFilterType = value[0];
                    MsgManager.NotifyOutXOverCallback(0, cmd, value);
                    break;
                case CrossoverEnum.XOVER_LOWPASS_ORDER:
                    if (value.Length < 1) break;
                    ParamManager.TagSetup.xOver.lowpass.taps = value[0];
                    xOver.LowLevel = value[0];
                    MsgManager.NotifyOutXOverCallback(0, cmd, value);
                    break;
                case CrossoverEnum.XOVER_LOWPASS_FREQ:
                    if (value.Length < 2) break;
                    valueTmp = (short)((value[0] << 8) | value[1]);
                    ParamManager.TagSetup.xOver.lowpass.freq = valueTmp;
                    xOver.LowFreq = valueTmp;
                    break;
                case CrossoverEnum.XOVER_LOWPASS_GAIN:
                    if (value.Length < 2) break;
                    valueTmp = (short)((value[0] << 8) | value[1]);
                    ParamManager.TagSetup.xOver.lowpass.gain = valueTmp;
                    xOver.LowGain = valueTmp / 100f;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("cmd", cmd, null);
            }
        }

        /// <summary>
        /// Applies input commands to channel 0. Mute and phantom power show as on when the byte is
        /// 1; polarity is stored raw but shown as Phase true when the byte is 0. The other listed
        /// commands are accepted with no effect, and an unlisted one throws.
        /// </summary>
        private static void ProcInputTag(byte cmd, byte[] value)
        {
            switch ((InputEnum)cmd)
            {
                case InputEnum.INPUT_MUTE:
                    if (value.Length < 1) break;
                    ParamManager.TagSetup.input.inputAttr[0].mute = value[0];
                    ((InputSource)ParamManager.NMCDspParamDic["INPUT"][0]).ChanInputList[0].Mute = value[0] == 1;
                    break;
                case InputEnum.INPUT_SENS:
                    break;
                case InputEnum.INPUT_PHANT:
                    if (value.Length < 1) break;
                    ParamManager.TagSetup.input.inputAttr[0].phant = value[0];
                    ((InputSource)ParamManager.NMCDspParamDic["INPUT"][0]).ChanInputList[0].Phant = value[0] == 1;
                    break;
                case InputEnum.INPUT_TYPE:
                    break;
                case InputEnum.INPUT_FREQ:
                    break;
                case InputEnum.INPUT_LEVEL:
                    break;
                case InputEnum.INPUT_NAME:
                    break;
                case InputEnum.INPUT_POL:
                    if (value.Length < 1) break;
                    ParamManager.TagSetup.input.inputAttr[0].phase = value[0];
                    ((InputSource)ParamManager.NMCDspParamDic["INPUT"][0]).ChanInputList[0].Phase = value[0] == 0;
                    break;
                case InputEnum.INPUT_STEP:
                    break;
                case InputEnum.INPUT_LINK:
                    break;
                case InputEnum.INPUT_CHANNEL_LEVEL:
                    break;
                case InputEnum.INPUT_MIN:
                    break;
                case InputEnum.INPUT_MAX:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("cmd", cmd, null);
            }
        }
        #endregion

        #region new edition and Reshap
        /// <summary>
        /// Delete on a list item removes a virtual device, meaning every entry with its name, from
        /// the shown list; real devices cannot be deleted this way. The shortcuts need an active
        /// device (a level message within the last second) and Ctrl held: O opens a tag file, U the
        /// user config file, Y toggles the two private panels when they are Hidden or Visible, and
        /// P opens preset settings.
        /// </summary>
        private void Window_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            ListBoxItem listBoxItem;
            if (e.Key == Key.Delete)
            {
                listBoxItem = e.OriginalSource as ListBoxItem;
                if (listBoxItem != null)
                {
                    NMCDevice tmp_dev = listBoxItem.DataContext as NMCDevice;
                    if (tmp_dev != null)
                    {
                        if (tmp_dev.DeviceCoreType == DeviceCoreType.Virtual)
                        {
                            for (var i = this.viewModel.ObsNmcDevices.Count - 1; i >= 0; i--)
                            {
                                if (this.viewModel.ObsNmcDevices[i].Name == tmp_dev.Name)
                                {
                                    this.viewModel.ObsNmcDevices.RemoveAt(i);
                                }
                            }
                        }
                    }
                }
            }

            if (!NMCDevManager.CurrentDeviceIsActive) return;
            var modfier = System.Windows.Input.Keyboard.Modifiers;

            if ((modfier & ModifierKeys.Control) != ModifierKeys.Control) return;

            switch (e.Key)
            {
                case Key.O:
                    OpenFile_Click(null, null);
                    break;
                case Key.U:
                    this.menuItem_userTing();
                    break;
                case Key.Y:
                    switch (private_pannel.Visibility)
                    {
                        case Visibility.Hidden:
                            private_pannel.Visibility = Visibility.Visible;
                            private_Corepannel.Visibility = Visibility.Visible;
                            break;
                        case Visibility.Visible:
                            private_pannel.Visibility = Visibility.Hidden;
                            private_Corepannel.Visibility = Visibility.Hidden;
                            break;
                    }
                    break;
                case Key.P:
                    presetSettingbtn_Click(null, null);
                    break;
            }
        }

        /// <summary>
        /// 用新的读写参数作为接口
        /// </summary>
        private void OpenFile_Click(object sender, RoutedEventArgs e)
        {
            // Needs a current device. The .tag file is unpacked into TagSetup and AnalysisTop
            // refreshes the views. The same struct is then copied into unmanaged memory and sent
            // with SetConfig; the buffer is freed in finally even when sending fails, and
            // SetConfig errors are swallowed. Read or parse errors show OpenFileFail.
            if (NMCDevManager.CurrentDevice == null) return;
            try
            {
                OpenFileDialog dlgOpen = new OpenFileDialog();
                dlgOpen.Filter = "参数文件(*.tag)|*.tag";
                if (dlgOpen.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {

                    using (FileStream myFs = new FileStream(dlgOpen.FileName, FileMode.Open, FileAccess.Read))
                    {
                        //初始化buffer对象
                        byte[] buffer = new byte[myFs.Length];
                        myFs.Read(buffer, 0, buffer.Length);
                        ParamManager.TagSetup = (tag_setup)DataPack.ToStruct(buffer, typeof(tag_setup));
                        ParamManager.AnalysisTop(null, ParamManager.TagSetup);
                    }
                    if (NMCDevManager.CurrentDevice != null)
                    {
                        int size = Marshal.SizeOf(ParamManager.TagSetup);
                        IntPtr buffer = Marshal.AllocHGlobal(size);
                        try
                        {
                            // fDeleteOld is false because the buffer was just allocated and holds
                            // no earlier structure to free.
                            Marshal.StructureToPtr(ParamManager.TagSetup, buffer, false);
                            MicrophoneTrans.SetConfig(NMCDevManager.CurrentIntPtr, NMCDevManager.CurrentDevice.Name, buffer, NMCDevManager.CurrentDevice.DeviceCoreType);
                        }
                        catch (Exception)
                        {
                        }
                        finally
                        {
                            Marshal.FreeHGlobal(buffer);
                        }
                    }
                }
            }
            catch (Exception)
            {
                MessageEventArgs e1 = new MessageEventArgs();
                e1.msg = System.Windows.Application.Current.TryFindResource("OpenFileFail").ToString();
                e1.buttonStyle = EnumButtonStyle.OK;
                e1.messageType = EnumMessageType.ERROR;
                CommonMsgManager.MsgNotify(e1);
            }
        }

        /// <summary>
        /// Menu presets are numbered from 1 and device slots from 0, so preset 1 is saved to slot
        /// 0. isSaveSet is raised first so that the save acknowledgement shows the success dialog.
        /// </summary>
        private void MenuItem_saveScene_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.MenuItem menuItem = e.OriginalSource as System.Windows.Controls.MenuItem;
            if (menuItem != null)
            {
                MenuItemPreset tagHeader = menuItem.DataContext as MenuItemPreset;
                if (tagHeader != null)
                {
                    //新的接口，用整形数代替枚举，可以直接用到索引值
                    isSaveSet = true;
                    MicrophoneTrans.SaveConfig(NMCDevManager.CurrentIntPtr,
                        NMCDevManager.CurrentDevice.Name, tagHeader.PresetIndex - 1,
                        NMCDevManager.CurrentDevice.DeviceCoreType);
                }
            }
        }

        /// <summary>
        /// Sends the current parameters to several devices. The picker lists NMCDeviceList, and the
        /// current device is added by name if it was not chosen. One compiled buffer is sent to
        /// each device and freed after the loop, and send errors are swallowed.
        /// </summary>
        private void menuItem_saveAllScene_Click(object sender, RoutedEventArgs e)
        {
            if (NMCDevManager.CurrentDevice == null) return;
            var upgradeAll = new UpgradeAll(NMCDeviceList, Visibility.Hidden);

            this.gridMask_main.Visibility = Visibility.Visible;
            upgradeAll.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            upgradeAll.Topmost = true;
            upgradeAll.ShowDialog();

            if (upgradeAll.DialogResult.GetValueOrDefault())
            {
                ParamManager.CompileTop();

                int size = Marshal.SizeOf(ParamManager.TagSetup);
                IntPtr buffer = Marshal.AllocHGlobal(size);
                try
                {
                    Marshal.StructureToPtr(ParamManager.TagSetup, buffer, false);

                    if (!upgradeAll.UpgradeDeviceList.Any(who => who.Name.Equals(NMCDevManager.CurrentDevice.Name)))
                    {
                        upgradeAll.UpgradeDeviceList.Add(NMCDevManager.CurrentDevice);
                    }

                    foreach (var item in upgradeAll.UpgradeDeviceList)
                    {
                        MicrophoneTrans.SetConfig(NMCDevManager.CurrentIntPtr, item.Name, buffer, item.DeviceCoreType);
                    }
                }
                catch (Exception)
                {

                }
                finally
                {
                    Marshal.FreeHGlobal(buffer);
                }
            }
            this.gridMask_main.Visibility = Visibility.Hidden;
        }

        #endregion

        #region  歌曲设置

        /// <summary>
        /// Asks the current device to load preset PresetIndex − 1, since menu numbering starts at
        /// 1.
        /// </summary>
        private void MenuItem_UseScene_Click(object sender, RoutedEventArgs d)
        {
            System.Windows.Controls.MenuItem menuItem = d.OriginalSource as System.Windows.Controls.MenuItem;
            if (menuItem != null)
            {
                MenuItemPreset tagHeader = menuItem.DataContext as MenuItemPreset;
                if (tagHeader != null)
                {
                    MicrophoneTrans.GetConfig(NMCDevManager.CurrentIntPtr, NMCDevManager.CurrentDevice.Name, tagHeader.PresetIndex - 1, NMCDevManager.CurrentDevice.DeviceCoreType);
                }
            }
        }
        #endregion

        /// <summary>
        /// The combo's SelectionChanged handler is detached while SelectedIndex is set, so updating
        /// the combo does not disconnect and reconnect the device that was just connected. Clicks
        /// that land directly on a ContentPresenter are ignored. If no combo item has the device's
        /// name, an index of −1 clears the selection.
        /// </summary>
        private void listBox_device_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.com_deviceList.SelectionChanged -= this.comSwitch_SelectionChanged;
                ListBoxItem listBoxItem = sender as ListBoxItem;
                var currentDevice = listBoxItem.DataContext as NMCDevice;
                if (currentDevice != null && Mouse.DirectlyOver is UIElement && Mouse.DirectlyOver.GetType().Name != "ContentPresenter")
                {
                    ConnectDevice(currentDevice);


                    int hh = -1;

                    for (int i = 0; i < this.com_deviceList.Items.Count; i++)
                    {
                        NMCDevice dev = this.com_deviceList.Items[i] as NMCDevice;
                        if (dev != null && dev.Name == currentDevice.Name)
                        {
                            hh = i;
                            break;
                        }
                    }

                    this.com_deviceList.SelectedIndex = hh;
                    this.com_deviceList.SelectionChanged += this.comSwitch_SelectionChanged;
                }

            }
            catch (Exception)
            {
            }
        }

        private void menuItem_setting_Click(object sender, RoutedEventArgs e)
        {

        }

        private void menuItem_aboutus_Click(object sender, RoutedEventArgs e)
        {
            AboutUs aboutUs = new AboutUs();
            aboutUs.Owner = this;
            aboutUs.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            aboutUs.ShowDialog();
        }

        private void menuitem_userUiconfig_Click(object sender, RoutedEventArgs e)
        {
            menuItem_userTing();
        }

        /// <summary>
        /// Opens the user edit file with its associated program if the file exists; only
        /// ArgumentException is caught.
        /// </summary>
        public void menuItem_userTing()
        {
            try
            {
                string userEditPath = ConfigHelper.UserEditPath;
                if (File.Exists(userEditPath))
                {
                    Process.Start(userEditPath);
                }
            }
            catch (ArgumentException ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        private void button_addTestDevice_Click(object sender, RoutedEventArgs e)
        {
            if (this.viewModel.ObsNmcDevices == null) return;

            this.viewModel.ObsNmcDevices.Add(new NMCDevice
            {
                Name = $"virtualDiv{vir_devSelect}",
                IPAddr = IPAddress.Parse("0.0.0.0"),
                Version = "0.0.0.0",
                Version1 = $"virtualDiv{vir_devSelect}",
                DeviceCoreType = DeviceCoreType.Virtual,
                SwitchVisibility = Visibility.Collapsed
            });
            vir_devSelect++;
        }

        /// <summary>
        /// Edits the view model's preset-name list in a modal dialog.
        /// </summary>
        private void presetSettingbtn_Click(object sender, RoutedEventArgs e)
        {
            wnd_presetSettings wnd = new wnd_presetSettings(this.viewModel.PresetNames);
            wnd.ShowDialog();
        }

        // ForFactory_Settings
        private void btn_FactorySettings_Click(object sender, RoutedEventArgs e)
        {
            // Resets the current device's presets only after the user answers Yes.
            PopupWindow tempDlg = new PopupWindow();
            string resetPresets = System.Windows.Application.Current.TryFindResource("LocFactorySettingsAreYouSure").ToString();
            var result = tempDlg.ShowMessage(resetPresets, EnumButtonStyle.YESORNO, EnumMessageType.QUESTION);
            if (result == EnumDialogResult.YES)
            {
                MicrophoneTrans.Preset_reset(NMCDevManager.CurrentIntPtr, NMCDevManager.CurrentDevice.Name, NMCDevManager.CurrentDevice.DeviceCoreType);
            }
        }

        /// <summary>
        /// Passing true forces the card dialog in ChangeNetWorkCard even when only one card exists.
        /// </summary>
        private void menuItem_networkCard_Click(object sender, RoutedEventArgs e)
        {
            MsgManager.NotifyNetWorkCardChanged(true);
        }

        #region 线控
        /// <summary>
        /// Phantom-power toggle in a device row: checked sends 0 and unchecked sends 1, the reverse
        /// of SwitchStatus = phant == 0. Virtual devices have nothing to switch, so the request is
        /// skipped for them.
        /// </summary>
        private void Cabtn_Click_1(object sender, RoutedEventArgs e)
        {
            CornerToogleButton button = sender as CornerToogleButton;
            if (button != null)
            {
                NMCDevice device = button.DataContext as NMCDevice;
                if (device.DeviceCoreType != DeviceCoreType.Virtual)
                {
                    MicrophoneTrans.SetPhantomPowerReq(NMCDevManager.CurrentIntPtr, device.Name,
                        button.IsChecked.Value ? 0 : 1, device.DeviceCoreType);
                }
            }
        }
        #endregion
    }//end of class;
}//end of namepsace;
