/*
 * Builds and runs the main panel for one DSP device, keyed by its IP address. The constructor
 * creates or reuses the per-IP message manager and UDP helper, builds the view model, the menu
 * list, the input and output strips, and the player and recorder strips; the work-area pages are
 * built later, once, through the dispatcher. Checking a menu radio button, or clicking a preview
 * parameter, queues a page switch on the UI thread that collapses every work-area child except
 * one. Device and network events reach the panel through the per-IP message manager and the global
 * CommonMsgManager and DevManager: they are subscribed on Loaded, removed on Unloaded and in
 * Dispose, and mostly marshalled to the dispatcher. Module editing runs from the edit toggle
 * through a confirm dialog, CheckDsp and the compile step in doUploadPPAsync to the upload in
 * SetPPClosure, or through a one-second timer into SetClosure. Dispose stops the manager and
 * removes every registry entry stored under the IP.
 */
using DSP.Models;
namespace DSP.View
{
    using DSP.Common;
    using DSP.Config;
    using DSP.Protocol;
    using static DSP.Protocol.DataStructs;
    using DSP.Theme.Controls;
    using DSP.Theme.Controls.Dialogs;

    using DSP.View.Dialogs;
    using DSP.View.Pages;
    using DSP.View.SimpleView;

    using DSP.View.UserControls;
    using DSP.ViewModels;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Net;
    using System.Threading.Tasks;

    using System.Windows;

    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;
    using View.CollectionView;
    using View.Player;

    /// <summary>
    /// us_main.xaml 的交互逻辑
    /// </summary>
    public partial class us_main : UserControl
    {
        /// <summary>
        /// IP that keys every shared registry this panel touches: HelperCollection.DicMsgManager,
        /// UDPCollection.DicUDPHelper, ParamManagerCollection, DSPParamConfigCollection, the player
        /// and recorder dictionaries and DevManager.Demos. It is set once in the constructor,
        /// before any of them is read.
        /// </summary>
        public System.Net.IPAddress _demoip;

        /// <summary>
        /// View model built in InitData. It becomes this control's DataContext in BindViewModel and
        /// is handed to the preview page. It carries the loading and uploading indicator flags and
        /// builds the per-type setup structs that doUploadPPAsync compiles.
        /// </summary>
        public MainViewModels _mainViewModels;

        public UsericeViewModel _usericeViewModel;

        /// <summary>
        /// Stays null until InitPreviewPage runs through the dispatcher after the first load.
        /// deviceInfoGetted checks it for null before calling MenuDeod.
        /// </summary>
        private page_preview previewPage;  //预览界面

        /// <summary>
        /// Built on first use, either in GetPreviewParam or in DoNavigate, then kept for the life
        /// of the panel. The Ctrl+C and Ctrl+V shortcuts go to it while it is visible.
        /// </summary>
        private InputDetailView inputDetailView; //输入页面

        /// <summary>
        /// Built in InitPreviewPage only when a MATRIX_MIX module exists for this IP, and disposed
        /// in Dispose.
        /// </summary>
        private MainMixer matrixView; //矩阵界面
        /// <summary>
        /// Built in InitPreviewPage with PROC_AUTOMIXER as its type, or later in GetPreviewParam
        /// with the AMType read from the parameter manager. Its DspIndex is also passed to both
        /// matrix views as the automixer index.
        /// </summary>
        private SimpleView.AutoMixer automixerView;//混音器
        /// <summary>
        /// Built for every device type except 64D, even when the AEC module list is empty.
        /// BindAecSwitch is given the same list.
        /// </summary>
        private AECView aecView;//aec降噪界面

        /// <summary>
        /// Built only when both the ANS and the FSAFC modules exist. The ANS menu title is switched
        /// by gcChanged.
        /// </summary>
        private ANS ansView;//抗啸叫界面

        /// <summary>
        /// Input and output GEQ windows use separate instances, so each keeps its own band count
        /// and DSP index between clicks.
        /// </summary>
        private GEQ outputGeq;
        private GEQ inputGeq;

        private SPL inputSPL;//增益控制
        private Delay delayInput;//延迟

        private Delay delayOutput; //延迟

        private Ducker ducker;//混音Ducker

        /// <summary>
        /// This control and the option controls below it, down to the output limiter, are created
        /// by ShowChannelOptions the first time their module type is clicked. They are then reused,
        /// and each later click updates only the DSP index, and the band count where one applies.
        /// </summary>
        private InputSource inputSource; //输入
        private InExpander expander; //输入扩展器
        private InCompress inCompress; //输入压限器
        private InPEQ iNPeq; //输入PEQ
        private InAGC iNAgc; //输入自动增益
        private AFC iNaFc;//输入反馈消除

        private Gate iNGate;//输入门限器

        private OutXOver oUTXOver;//输出分频器
        private OutEQ oUTEq; //输出EQ
        private OutputSetting OUTsetting; //输出设置

        private OutLimiter oUTLimiter;//输出限幅器

        /// <summary>
        /// The input options window shown last. Each right-click on an input parameter closes it
        /// and puts a new window in its place.
        /// </summary>
        private ChildWindow current_inputoptions = null;

        /// <summary>
        /// Same role as current_inputoptions, for output parameters.
        /// </summary>
        private ChildWindow current_outputoptions=null;

        private Camera cameraView;//摄像头界面

        /// <summary>
        /// Created once in InitControls and added to multSpeakPannel on each Loaded. Its IsShow,
        /// isHiden and currentMode decide the MaxHeight of row 2 of Content_main. It also listens
        /// to FollowModelChanged from camFollowView.
        /// </summary>
        private MultSpeakerCollectionView mult_SpeakerCollectionView;//多麦克风跟随下方

        /// <summary>
        /// Page shown by the auto-follow menu button. InitPreviewPage wires its FollowModelChanged
        /// event to the multi-speaker view.
        /// </summary>
        private CamFollowCollection camFollowView;//video跟随界面


        private OutputDetailView output_detailView;//输出页面

        private MetersCollection metersView; //仪表界面

        /// <summary>
        /// Menu buttons in display order. The constructor creates an empty list, and InitData
        /// replaces it with the real one. The index of each button decides which neighbours
        /// RadioButton_PressedHandler marks, and the loops in RegisterEvents and EventCancelBind
        /// attach and detach the handlers of exactly these buttons.
        /// </summary>
        private List<MyRadioButton> RadioButtonList;

        /// <summary>
        /// The WeiXinMain default is replaced in the constructor before anything reads it.
        /// </summary>
        public DSP.Config.EnumDeviceType _deviceType = EnumDeviceType.WeiXinMain;

        /// <summary>
        /// Static, so every panel shares it. It holds the device type of the panel constructed
        /// last.
        /// </summary>
        public static DSP.Config.EnumDeviceType settingType;

        /// <summary>
        /// One-shot delay for the module-edit path: DoRemainButtonShow starts it, and its Elapsed
        /// handler stops it and queues SetClosure. InitData sets the interval and the handler, and
        /// Dispose stops and disposes the timer.
        /// </summary>
        private System.Timers.Timer PageDataWatcher = new System.Timers.Timer();

        /// <summary>
        /// The same Player instance feeds the us_play strip and every playlist window opened from
        /// it.
        /// </summary>
        private DSP.Models.Player usbPlayer;

        private InputCollectionView inputCollectionView;

        private OutputCollectionView outputCollectionView;

        /// <summary>
        /// Gate read by Reversal. When it is 0, a refresh response triggers a parameter fetch; any
        /// other value is reset to 0 and that response is skipped. The manual upload button also
        /// resets it to 0.
        /// </summary>
        private int Reset_Times = 0;

        /// <summary>
        /// Set when the first-load handler runs, so the preview page and the work-area pages are
        /// built only once per panel.
        /// </summary>
        private bool isPreviewInited = false;


        /// <summary>
        /// Read-only view of the device type passed to the constructor.
        /// </summary>
        public DSP.Config.EnumDeviceType DeviceType
        {
            get { return _deviceType; }
        }


      
        /// <summary>
        /// The order of steps matters. InitializeComponent must create the named elements before
        /// InitData and InitControls use them. InitData must create the message manager and the
        /// view model before BindViewModel and EventBind read them. The device type must be stored
        /// before InitData branches on it.
        /// </summary>
        public us_main(System.Net.IPAddress devIp, DSP.Config.EnumDeviceType deviceType)
        {
            this.RadioButtonList = new List<MyRadioButton>();
            _demoip = devIp;      

            this.InitializeComponent();

            this._deviceType = deviceType;
            // Copied into the static field as well, so code that only sees the type can read the
            // type of the latest panel.
            settingType = deviceType;

            // Creates or reuses the per-IP message manager and UDP helper, builds the view model
            // and fills RadioButtonList.
            InitData();

            // Builds the strips and applies the per-type visibility rules. This needs the named
            // controls, so it runs after InitializeComponent.
            InitControls();

            // Loaded and Unloaded can fire many times while the panel moves in and out of the
            // visual tree. Subscriptions are therefore made in Loaded and removed in Unloaded, not
            // in the constructor.
            this.Loaded += Us_main_Loaded;
            this.Unloaded += new RoutedEventHandler(Us_main_Unloaded);
            BindViewModel();
            // Starts the per-IP message manager on this dispatcher. The manager must already
            // exist, which InitData guarantees.
            EventBind();

            // Camera discovery starts once per constructed panel.
            DSP.Models.IPC.IPCManager.SearchIpCameras();
        }
       
       

        /// <summary>
        /// Removes the event subscriptions through EventCancelBind when the panel leaves the visual
        /// tree. Loaded adds them back through RegisterEvents.
        /// </summary>
        void Us_main_Unloaded(object sender, RoutedEventArgs e)
        {
            EventCancelBind();
        }       
               

        /// <summary>
        /// Adds the subscriptions in RegisterEvents, then puts the shared multi-speaker view back
        /// into its panel if it is missing.
        /// </summary>
        void Us_main_Loaded(object sender, RoutedEventArgs e)
        {
            RegisterEvents();

           // This runs on every Loaded, while the collection view itself is created only once in
           // InitControls.
           if (!multSpeakPannel.Children.Contains(this.mult_SpeakerCollectionView))
           {
               multSpeakPannel.Children.Add(this.mult_SpeakerCollectionView);
           }
        }

        /// <summary>
        /// First-load handler. It checks the flag, queues the preview build on the dispatcher, then
        /// sets the flag.
        /// </summary>
        private void us_main_FirstLoaded(object sender, RoutedEventArgs e)
        {
            if (!this.isPreviewInited)
            {
                // Building the preview page is deferred through the dispatcher and DoEvents so the
                // control is laid out first. The flag stops a second build when Loaded fires again
                // on re-entering the visual tree.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    DispatcherHelper.DoEvents();
                    this.InitPreviewPage();
                }));
            }
            // The flag is set at once, before the queued build runs, so a Loaded event that
            // arrives before that build still finds it set and queues nothing more.
            this.isPreviewInited = true;
        }

        /// <summary>
        /// The view model becomes the DataContext for the whole panel. The mute-all button gets its
        /// own DataContext in setMuteViewModel, which overrides the inherited one.
        /// </summary>
        private void BindViewModel()
        {
            this.DataContext = this._mainViewModels;
            setMuteViewModel();
        }   

       

        /// <summary>
        /// Runs only from the constructor, unlike RegisterEvents, which runs on every Loaded.
        /// </summary>
        private void EventBind()
        {
            // The message manager for this IP is started on this control's dispatcher.
            HelperCollection.DicMsgManager[_demoip].Start(this.Dispatcher);
        }


        /// <summary>
        /// Builds the fixed parts of the panel: the input and output collection strips, the USB
        /// player, the recorders for each device type, and the visibility of the edit, upload,
        /// reset and CPU and memory controls.
        /// </summary>
        private void InitControls()
        {          

            // Each collection view gets the device IP and presumably looks up its own per-IP data,
            // so InitData must already have run.
            this.inputCollectionView = new InputCollectionView(_demoip);
            this.outputCollectionView = new OutputCollectionView(_demoip);
            this.mult_SpeakerCollectionView = new MultSpeakerCollectionView(_demoip);

            this.dockpannel_inputCollection.Children.Add(this.inputCollectionView);
            this.dockpannel_outputCollection.Children.Add(this.outputCollectionView);

            // The player model is created here and shared between the strip control and the
            // playlist window opened by player_PlaylistClicked.
            this.usbPlayer = new DSP.Models.Player(this._demoip);
           
            UserControls.us_play player = new UserControls.us_play(this.usbPlayer, _demoip);
            // A playlist click opens a new wnd_player window on the same Player instance.
            player.PlaylistClicked += new EventHandler<EventArgs>(player_PlaylistClicked);
            this.grid_usbPlayer.Children.Add(player);



            // Device types not named in this switch get no recorder control, and no entry in
            // RecorderViewModel.DicRecorders is added for them.
            switch (_deviceType)
            {
                case EnumDeviceType._64D:
                case EnumDeviceType._6078_PLUS:
                case EnumDeviceType._4AEC:
                case EnumDeviceType._6078_PLUS_AEC:
                case EnumDeviceType.WeiXinMain:
                    // Recorder settings come from a JSON file next to the executable. The recorder
                    // array is registered only if this IP has none yet.
                    Recorder recorder_0 = this.ParseDataForm(Path.Combine("Images\\Temp", "record001.bin"));
                    // The ContainsKey check stops Add from throwing on a duplicate key when a
                    // second panel is built for the same IP.
                    if (!ViewModels.RecorderViewModel.DicRecorders.ContainsKey(_demoip))
                    {
                        ViewModels.RecorderViewModel.DicRecorders.Add(_demoip, new Recorder[] { recorder_0 });
                    }
                    UserControls.us_record us_record = new UserControls.us_record(_demoip, recorder_0);
                    this.grid_usbRecorder.Children.Add(us_record);
                    break;
                case EnumDeviceType._44DA:
                    // c1 and c3 keep the default star width and so share the free width equally.
                    // c2 is pinned to 1 px and holds the divider border.
                    ColumnDefinition c1 = new ColumnDefinition();
                    ColumnDefinition c2 = new ColumnDefinition();
                    c2.Width = new GridLength(1, GridUnitType.Pixel);
                    ColumnDefinition c3 = new ColumnDefinition();

                    this.grid_usbRecorder.ColumnDefinitions.Add(c1);
                    this.grid_usbRecorder.ColumnDefinitions.Add(c2);
                    this.grid_usbRecorder.ColumnDefinitions.Add(c3);


                    // 44DA has two recorders shown side by side, with a 1 px black divider in the
                    // middle column.
                    Recorder recorder_1 = this.ParseDataForm(Path.Combine("Images\\Temp", "record001.bin"));
                    Recorder recorder_2 = this.ParseDataForm(Path.Combine("Images\\Temp", "record002.bin"));

                    // The two recorders are stored under this IP as a two-element array, in the
                    // same order as they appear on screen.
                    if (!ViewModels.RecorderViewModel.DicRecorders.ContainsKey(_demoip))
                    {
                        ViewModels.RecorderViewModel.DicRecorders.Add(_demoip, new Recorder[] { recorder_1, recorder_2 });
                    }
                    UserControls.us_record us_record_1 = new UserControls.us_record(_demoip, recorder_1);
                    UserControls.us_record us_record_2 = new UserControls.us_record(_demoip, recorder_2);

                    // Each recorder sits in a Viewbox, so it scales to the width of its column.
                    Viewbox viewbox_2 = new Viewbox();
                    viewbox_2.Child = us_record_1;

                    Viewbox viewbox_3 = new Viewbox();
                    viewbox_3.Child = us_record_2;

                    Border border_3 = new Border();
                    border_3.BorderBrush = new SolidColorBrush(Colors.Black);
                    // Only the left edge is 1 px thick, so the border draws a single vertical line
                    // in its 1 px column.
                    border_3.BorderThickness = new Thickness(1, 0, 0, 0);

                    this.grid_usbRecorder.Children.Add(viewbox_2);
                    this.grid_usbRecorder.Children.Add(border_3);
                    this.grid_usbRecorder.Children.Add(viewbox_3);

                    Grid.SetColumn(viewbox_2, 0);
                    Grid.SetColumn(border_3, 1);
                    Grid.SetColumn(viewbox_3, 2);

                    break;
            }

            // Second pass over the device type, for chrome only: the edit toggle, the CPU and
            // memory panel, the module upload button and the width of the centre column of
            // grid_inouts.
            switch (_deviceType)
            {
                // 64D also hides both reset buttons, so btn_ResetToDefaults_Click and
                // btn_FacotrySetting_Click cannot be reached on this type.
                case EnumDeviceType._64D:
                    this.btn_edit.Visibility = Visibility.Collapsed;
                    this.panel_cpuAndmemory.Visibility = Visibility.Collapsed;
                    this.btn_upload_module.Visibility = Visibility.Collapsed;
                    this.btn_ResetToDefaults.Visibility = Visibility.Collapsed;
                    this.btn_FactorySettings.Visibility = Visibility.Collapsed;
                    break;
                case EnumDeviceType._44DA:
                    this.btn_edit.Visibility = Visibility.Collapsed;
                    this.panel_cpuAndmemory.Visibility = Visibility.Collapsed;
                    this.btn_upload_module.Visibility = Visibility.Collapsed;
                    break;
                case EnumDeviceType._4AEC:
                    this.btn_edit.Visibility = Visibility.Collapsed;
                    this.panel_cpuAndmemory.Visibility = Visibility.Visible;
                    this.btn_upload_module.Visibility = Visibility.Collapsed;
                    // The centre column is fixed at 200 px here. GetPreviewParam sets it again on
                    // every navigation, to 298 px on 44DA.
                    this.grid_inouts.ColumnDefinitions[1].Width = new GridLength(200, GridUnitType.Pixel);

                    // The button must leave Children before it can be inserted again, because an
                    // element has only one parent. The index of btn_aec is read after the removal,
                    // so the insert lands directly in front of it.
                    this.menuPanel.Children.Remove(this.btn_ans);
                    // On 4AEC, the ANS button is moved to sit directly before AEC in the menu.
                    this.menuPanel.Children.Insert(this.menuPanel.Children.IndexOf(btn_aec), this.btn_ans);

                    break;
                case EnumDeviceType._6078_PLUS_AEC:
                    this.btn_edit.Visibility = Visibility.Collapsed;
                    this.panel_cpuAndmemory.Visibility = Visibility.Visible;
                    this.btn_upload_module.Visibility = Visibility.Collapsed;
                    this.grid_inouts.ColumnDefinitions[1].Width = new GridLength(200, GridUnitType.Pixel);
                    // 6078_PLUS_AEC titles the ANS page with a different resource, and gcChanged
                    // keeps that title.
                    this.btn_ans.Content = this.TryFindResource("R_menuItem_anti_discord").ToString();
                    break;
                // Every other type, 6078_PLUS and WeiXinMain among them, shows the edit toggle,
                // the CPU panel and the upload button. RadioButton_Checked then hides the edit
                // toggle again on those two types whenever a page other than main is selected.
                default:
                    this.btn_edit.Visibility = Visibility.Visible;
                    this.panel_cpuAndmemory.Visibility = Visibility.Visible;
                    this.btn_upload_module.Visibility = Visibility.Visible;
                    this.grid_inouts.ColumnDefinitions[1].Width = new GridLength(200, GridUnitType.Pixel);
                    break;
            }
        }

        /// <summary>
        /// Reads a recorder definition relative to the executable folder. Any read or parse failure
        /// yields a default Recorder instead of throwing.
        /// </summary>
        private Recorder ParseDataForm(string path)
        {
            try
            {

                // The path is resolved against the executable's folder, not the working directory,
                // so the file is found whatever folder the process was started from.
                string mainModule = Process.GetCurrentProcess().MainModule.FileName;
                string dir = System.IO.Path.GetDirectoryName(mainModule);


                var p = System.IO.Path.Combine(dir, path);
                var str = File.ReadAllText(p);

               
                // JsonHelper turns the file text into a Recorder. A null result is passed on as it
                // is; only exceptions fall back to a default Recorder.
                Recorder recordtop = JsonHelper.JsonToObject<Recorder>(str);
                return recordtop;



            }
            catch (Exception)
            {
                return new Recorder();
            }
        }

        /// <summary>
        /// Fills the shared registries for this IP, builds the view model, orders the menu buttons
        /// and prepares the upload timer. It runs once, from the constructor.
        /// </summary>
        private void InitData()
        {

            // Per-IP managers are shared and created only when missing, so a second panel for the
            // same IP reuses them. Dispose removes them.
            if (!HelperCollection.DicMsgManager.ContainsKey(this._demoip))
            {
                // The new manager records the device type and IP before it is shared, so every
                // later reader of the registry sees them set.
                MsgManager ms = new MsgManager();
                ms.DeviceType = this._deviceType;
                ms.DemoIP = this._demoip;
                HelperCollection.DicMsgManager.Add(this._demoip,ms);
            }

            if (!UDPCollection.DicUDPHelper.ContainsKey(this._demoip))
            {
                // The UDP helper is created for this IP and registered. Dispose ends it and
                // removes the entry.
                UDPSingle ux = new UDPSingle(this._demoip);
                UDPCollection.DicUDPHelper.Add(this._demoip,ux);
            }

            // The backup UDP helper is global and built once, for the first device IP seen.
            if (UDPCollection.BackUpUDP == null)
            {
                UDPCollection.BackUpUDP = new UDPSingle(this._demoip);
            }

            // A new view model is created for each panel, even when the message manager and UDP
            // helper are reused from an earlier panel for the same IP.
            this._mainViewModels = new ViewModels.MainViewModels(this._demoip, this._deviceType);//界面的所有数据

            // Menu order in this list drives the neighbour highlighting. Buttons hidden for a
            // device type are left out so they get no page handlers.
            this.RadioButtonList = new List<MyRadioButton>();
            // btn_main always has index 0 and btn_inputs index 1, whatever the device type.
            this.RadioButtonList.Add(this.btn_main);
            this.RadioButtonList.Add(this.btn_inputs);

            // 64D only hides its automixer, AEC, ANS and camera buttons here; its AEC and ANS
            // pages are also never built in InitPreviewPage.
            switch (this._deviceType)
            {
                case EnumDeviceType._64D:
                    this.btn_automixer.Visibility = Visibility.Collapsed;
                    this.btn_aec.Visibility = Visibility.Collapsed;
                    this.btn_ans.Visibility = Visibility.Collapsed;                    
                    this.btn_camera.Visibility = Visibility.Collapsed;
                    break;
                case EnumDeviceType._44DA:
                    this.btn_camera.Visibility = Visibility.Collapsed;
                    this.RadioButtonList.AddRange(new MyRadioButton[] {this.btn_automixer,this.btn_aec,this.btn_ans});
                    break;
                default:
                    this.RadioButtonList.AddRange(new MyRadioButton[] { this.btn_automixer, this.btn_aec, this.btn_ans});
                    break;
            }
     

            // After this call the default list holds ten buttons: main, inputs, automixer, aec,
            // ans, matrix, outputs, meters, camera and camAutoFollow. On 64D it holds seven,
            // because the automixer, AEC and ANS buttons were never added.
            this.RadioButtonList.AddRange(new MyRadioButton[]{this.btn_matrix, this.btn_outputs, this.btn_meters,this.btn_camera,this.btn_camAutoFollow});

            // Interval 1000 ms is the delay between confirming a central-control change and the
            // automatic upload in SetClosure.
            this.PageDataWatcher.Interval = 1000;
            this.PageDataWatcher.Elapsed += new System.Timers.ElapsedEventHandler(this.PageDataWatcher_Elapsed);
        }

        /// <summary>
        /// Attaches this panel's handlers to the per-IP manager, to the global CommonMsgManager and
        /// DevManager events, and to every menu button. It runs on each Loaded.
        /// </summary>
        private void RegisterEvents()
        {
            // These subscriptions are added on each Loaded and removed on Unloaded by
            // EventCancelBind.
            HelperCollection.DicMsgManager[_demoip].PreviewParamClicked += this.ks_previewClicked;
            HelperCollection.DicMsgManager[_demoip].PreviewParamRightClicked += this.Big_previewClicked;
            HelperCollection.DicMsgManager[_demoip].InputChannelChecked += this.inputItem_Checked;
            HelperCollection.DicMsgManager[_demoip].OutputChannelChecked += this.outputItem_Checked;
            HelperCollection.DicMsgManager[_demoip].GetSenceTimeout += this.getSceneTimeOut;
            HelperCollection.DicMsgManager[_demoip].SenceSaved += this.senceSaved;
            HelperCollection.DicMsgManager[_demoip].MsgNotifyed += this._mainViewModels_MsgNotifyed;
            HelperCollection.DicMsgManager[_demoip].UploadTimeOut += this.uploadTimeOut;
            HelperCollection.DicMsgManager[_demoip].TopParamSetted += this.topParamSetted;
            HelperCollection.DicMsgManager[_demoip].InputPageDataSetted += this.inputPageSetted;
            HelperCollection.DicMsgManager[_demoip].OutputPageDataSetted += this.outputPageDataSetted;
            HelperCollection.DicMsgManager[_demoip].ConfirmUpgradeEvent += this.confirmDevUpgradeEvent;
            HelperCollection.DicMsgManager[_demoip].UploadDevUpgradeFileTimeOut += this.devUpgradeFileTimeOut;
            HelperCollection.DicMsgManager[_demoip].CPU1Changed += this.CPU1Changed;
            HelperCollection.DicMsgManager[_demoip].CPU2Changed += this.CPU2Changed;
            HelperCollection.DicMsgManager[_demoip].CurrentANSTypeChanged += this.gcChanged;
            HelperCollection.DicMsgManager[_demoip].DevLogined += this.devLogined;
            HelperCollection.DicMsgManager[_demoip].VerDismatched += this.verDismatched;
            HelperCollection.DicMsgManager[_demoip].UsericesGetted += this.usericesGetted;
            HelperCollection.DicMsgManager[_demoip].DevAdmined += this.DevAdmined;
            // TipLogin, DeviceOfflined and DevicesGetted are global events, so every live panel
            // receives them. Each handler filters by IP or by the current device where that
            // matters.
            CommonMsgManager.TipLogin += this.doLinkLogin;
            DevManager.DeviceOfflined += this.OfflineDevs;
            HelperCollection.DicMsgManager[_demoip].Reversal += this.Reversal;
            CommonMsgManager.DevicesGetted += this.deviceInfoGetted;
            HelperCollection.DicMsgManager[_demoip].DeviceInfoSetted += this.do_deviceInfoGetted;
            HelperCollection.DicMsgManager[_demoip].DspSourceInfoGetted += this.DspSource_infoGetted;

            // Each menu button gets Checked, PreviewMouseDown and Unchecked handlers. Together
            // they drive page switching, the lock during module editing and the neighbour
            // highlighting.
            foreach (var btn in this.RadioButtonList)
            {
                btn.Checked += this.RadioButton_Checked;
                btn.PreviewMouseDown += this.RadioButton_PreviewMouseDown;
                btn.Unchecked += this.RadioButton_UnChecked;
            }
        }

        /// <summary>
        /// Global handlers are removed first, because the per-IP manager may already be gone, which
        /// ends the method early.
        /// </summary>
        private void EventCancelBind()
        {
            DevManager.DeviceOfflined -= this.OfflineDevs;
            CommonMsgManager.TipLogin -= this.doLinkLogin;
            CommonMsgManager.DevicesGetted -= this.deviceInfoGetted;

            // Returns early when Dispose or another panel for the same IP has already removed the
            // manager, because indexing a missing key would throw.
            if (HelperCollection.DicMsgManager == null || !HelperCollection.DicMsgManager.ContainsKey(_demoip))
            {
                return;
            }

            HelperCollection.DicMsgManager[_demoip].PreviewParamClicked -= this.ks_previewClicked;
            HelperCollection.DicMsgManager[_demoip].PreviewParamRightClicked -= this.Big_previewClicked;
            HelperCollection.DicMsgManager[_demoip].InputChannelChecked -= this.inputItem_Checked;
            HelperCollection.DicMsgManager[_demoip].OutputChannelChecked -= this.outputItem_Checked;
            HelperCollection.DicMsgManager[_demoip].GetSenceTimeout -= this.getSceneTimeOut;
            HelperCollection.DicMsgManager[_demoip].SenceSaved -= this.senceSaved;
            // Removal with a new delegate instance still works, because delegates compare equal
            // when their target and method match.
            HelperCollection.DicMsgManager[_demoip].MsgNotifyed -= new EventHandler<MessageEventArgs>(_mainViewModels_MsgNotifyed);

            HelperCollection.DicMsgManager[_demoip].VerDismatched -= this.verDismatched;            

            HelperCollection.DicMsgManager[_demoip].UploadTimeOut -= this.uploadTimeOut;

            HelperCollection.DicMsgManager[_demoip].InputPageDataSetted -= this.inputPageSetted;
            HelperCollection.DicMsgManager[_demoip].OutputPageDataSetted -= this.outputPageDataSetted;
            HelperCollection.DicMsgManager[_demoip].ConfirmUpgradeEvent -= this.confirmDevUpgradeEvent;
            HelperCollection.DicMsgManager[_demoip].UploadDevUpgradeFileTimeOut -= this.devUpgradeFileTimeOut;


            HelperCollection.DicMsgManager[_demoip].CPU1Changed -= this.CPU1Changed;
            HelperCollection.DicMsgManager[_demoip].CPU2Changed -= this.CPU2Changed;

            HelperCollection.DicMsgManager[_demoip].UsericesGetted -= this.usericesGetted;

            HelperCollection.DicMsgManager[_demoip].DevAdmined -= this.DevAdmined;

            HelperCollection.DicMsgManager[_demoip].Reversal -= this.Reversal;

            HelperCollection.DicMsgManager[_demoip].DeviceInfoSetted -= this.do_deviceInfoGetted;

            HelperCollection.DicMsgManager[_demoip].DspSourceInfoGetted -= this.DspSource_infoGetted;

            // Detaches the Checked and Unchecked handlers from the same list whose buttons
            // RegisterEvents attached them to.
            foreach (var btn in this.RadioButtonList)
            {
                btn.Checked -= this.RadioButton_Checked;
                btn.Unchecked -= this.RadioButton_UnChecked;
            }
        }

        /// <summary>
        /// Handles the result of an administration request. The OK or error notice goes out through
        /// CommonMsgManager rather than this panel's popup helper.
        /// </summary>
        void DevAdmined(object sender, NetEventArgs e)
        {
            // The same args object serves both branches. On success the queued lambda captures it
            // and fills it only when it runs on the UI thread.
            MessageEventArgs args = new MessageEventArgs();
            // On success the login refresh and OK notice run on the UI thread. The error notice is
            // sent directly from the calling thread.
            if (e.result == strCode.Complete)// 返回正确
            {

                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Asks the device for its user list again, so the list reflects the
                    // administration change.
                    this.doLinkLogin_OnCurrent();

                    args.msg = Application.Current.TryFindResource("OK").ToString();
                    args.messageType = EnumMessageType.OK;
                    CommonMsgManager.MsgNotify(args);
                }));

            }
            else
            {
                args.msg = Application.Current.TryFindResource("error").ToString();
                args.messageType = EnumMessageType.ERROR;
                CommonMsgManager.MsgNotify(args);
            }

        }

        /// <summary>
        /// Rebuilds the cached user list of this device from a tag_role_group payload. It does
        /// nothing when the device entry, the device or the payload is missing.
        /// </summary>
        void usericesGetted(object sender, NetEventArgs e)
        {
            if (DevManager.Demos.ContainsKey(_demoip) && DevManager.Demos[_demoip].Device != null)
            {

                // Nothing is cleared when no role data arrives. Otherwise the user list is rebuilt
                // from scratch.
                if (e.obj == null) return;
              
                // The list is cleared only after the payload has been checked, so an empty event
                // keeps the previous users.
                DevManager.Demos[_demoip].Device.ListUsers.Clear();

                var t = (tag_role_group)e.obj;
                foreach (var user in t.users)
                {
                    // Entries with an empty name are skipped.
                    if (string.IsNullOrEmpty(user.username))
                    {
                        continue;
                    }
                    // Each kept entry is copied into a UserClass with its name, password and id.
                    // The order of the payload is preserved.
                    UserClass userjs = new UserClass();
                    userjs.UserName = user.username;
                    userjs.UserPwd = user.passwd;
                    userjs.UserId = user.user_id;

                    // These two fixed user names are never added to the visible list.
                    if (userjs.UserName == "MCujAOYfoQ6eyRI4KX8=" || userjs.UserName == "l3TF1P9h6/U=")
                    {
                        continue;
                    }
                    DevManager.Demos[_demoip].Device.ListUsers.Add(userjs);
                }
            }
        }

        /// <summary>
        /// Toggles the screen lock when the device has DevLock set. The lock_on and lock_off
        /// rectangles hold the current state; nothing else is stored.
        /// </summary>
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            var mViewModels = this.DataContext as MainViewModels;
            var device = DevManager.Demos[_demoip].Device.Clone();
            // Lock toggling works only on devices with DevLock set. The green/red rectangles hold
            // the state: green means unlocked.
            if (device.DevLock)
            {

                // Locking shows the full-window overlay and notifies other views.
                if (this.lock_on.Visibility == Visibility.Visible)
                {
                    // RowLock is the overlay row that covers the panel while it is locked.
                    this.RowLock.Visibility = Visibility.Visible;
                    this.lock_off.Visibility = Visibility.Visible;
                    this.lock_on.Visibility = Visibility.Hidden;
                    CommonMsgManager.NotifyLockScreened(true);
                }
                else if (this.lock_off.Visibility == Visibility.Visible)
                {                
                    // The login dialog is opened with true here. doLinkLogin opens the same dialog
                    // with false.
                    wnd_LinkLogin w = new wnd_LinkLogin(_demoip, device.IPAddr, true);
                    w.WindowStartupLocation = WindowStartupLocation.CenterScreen;

                    // Unlocking requires a successful login in the dialog; a cancelled dialog
                    // keeps the screen locked.
                    if (w.ShowDialog().Value)
                    {
                        this.lock_on.Visibility = Visibility.Visible;
                        this.lock_off.Visibility = Visibility.Hidden;
                        this.RowLock.Visibility = Visibility.Hidden;

                        CommonMsgManager.NotifyLockScreened(false);
                    }
                }
            }
        }

        /// <summary>
        /// Sends ObtainUserDev to this device's address, with the panel's IP as the first argument
        /// and an empty final string.
        /// </summary>
        void doLinkLogin_OnCurrent()
        {
            var d = DevManager.Demos[_demoip].Device.Clone();
            CmdManager.ObtainUserDev(_demoip, d.IPAddr, null, "");
        }

        /// <summary>
        /// Handles the global TipLogin prompt. Only the panel whose IP matches
        /// DevManager.CurrentDemo opens the login dialog, and a confirmed login reveals the lock
        /// button.
        /// </summary>
        private void doLinkLogin(object sender, NetEventArgs e)
        {
            
            // Only the panel of the current device answers the global login prompt, so the dialog
            // appears once.
            if (this._demoip == DevManager.CurrentDemo.DemoIP)
            {

                wnd_LinkLogin w = new wnd_LinkLogin(_demoip,e.IP, false);
                w.WindowStartupLocation = WindowStartupLocation.CenterScreen;

                if (w.ShowDialog().Value)
                {
                    this.btn_lock_module.Visibility = Visibility.Visible;
                }
            }
        }


        /// <summary>
        /// Marks a searched device online after a successful login, then refreshes the master and
        /// slave button on WeiXinMain. The second part runs even when the device was not in
        /// SearchedDevices.
        /// </summary>
        private void devLogined(object sender, NetEventArgs e)
        {
            if (DevManager.SearchedDevices.ContainsKey(e.IP))
            {
                var device = DevManager.SearchedDevices[e.IP].Clone();
                // A device already marked online is left unchanged.
                if (device.IsOnline == Visibility.Visible)
                {             
                    return;
                }
                if (e.result == strCode.Complete)//返回正确
                {
                    // HostDemo ties the cloned device to this panel's IP before
                    // DevManager.OnlineDevice registers it under its own demo IP.
                    device.HostDemo(this._demoip);

                    DevManager.OnlineDevice(device.DemoIP, device);
                }
            }

            // On WeiXinMain, a master shows the master button and sync flag. A slave shows it only
            // when its master address is known.
            if (this._deviceType == EnumDeviceType.WeiXinMain && DevManager.Demos[_demoip].Device != null)
            {
                if (DevManager.Demos[_demoip].Device.dev_master)
                {
                    this.btn_master.Visibility = Visibility.Visible;
                    // MainViewModels.weixin is static, so the master or slave flag set here
                    // applies to every view model at once. True means master and false means
                    // slave.
                    MainViewModels.weixin = true;
                    MainViewModels.IsSyncBackup = DevManager.Demos[_demoip].Device.HBSync;
                    this.btn_master.Content = this.TryFindResource("MasterSet").ToString();
                }
                else
                {
                    if (DevManager.Demos[_demoip].Device.DmIpaddr != null)
                    {
                        this.btn_master.Visibility = Visibility.Visible;
                        MainViewModels.weixin = false;
                        this.btn_master.Content = this.TryFindResource("SlaveSet").ToString();

                    }
                }
            }

       
        }

        /// <summary>
        /// Renames the ANS menu button when the device reports its current noise processor. Any
        /// other processor type leaves the title as it is.
        /// </summary>
        private void gcChanged(object sender, NetEventArgs e)
        {
            // The processor type arrives as the sender; only ANS and FSAFC change the menu title.
            eproc_type ty = (eproc_type)sender;
            switch (ty)
            {
                case eproc_type.PROC_ANS:
                    if (this._deviceType == EnumDeviceType._6078_PLUS_AEC)
                    {
                        this.btn_ans.Content = this.TryFindResource("R_menuItem_anti_discord").ToString();
                    }
                    else
                    {
                        this.btn_ans.Content = this.TryFindResource("R_ANSTITLE").ToString();
                    }
                    break;
                case eproc_type.PROC_FSAFC:
                    this.btn_ans.Content = this.TryFindResource("R_menuItem_FSAFC").ToString();
                    break;
            }

          
        }

        /// <summary>
        /// The top-level parameters may have changed, so the mute-all button is bound again to the
        /// system-setting module, if that module now exists.
        /// </summary>
        private void topParamSetted(object sender, NetEventArgs e)
        {
            setMuteViewModel();
        }

        /// <summary>
        /// Handles ROLE reversal responses on WeiXinMain. A refresh response, gated by Reset_Times,
        /// ends the multi-packet transfer, fetches the parameters again and refreshes the master
        /// and slave button.
        /// </summary>
        private void Reversal(object sender, NetEventArgs e)
        {
            // Refresh handling applies only to WeiXinMain devices.
            if (_deviceType != EnumDeviceType.WeiXinMain) return;

            if ((SubType)sender == SubType.ROLE_REFRESH_PARAM_RES)
            {
                // Only when Reset_Times is 0 does a refresh response stop the ROLE transfer, lock
                // scene changes and request parameters again. Otherwise the counter is cleared and
                // this one response is skipped.
                if (Reset_Times == 0)
                {
                    // The multi-packet ROLE reversal process is stopped before the new parameter
                    // request is sent.
                    HelperCollection.DicMsgManager[_demoip].StopMultiPackProcess(MsgType.MSG_ROLE_REVERSAL_REQ);
                    this._mainViewModels.IsCanChangeSence = false;
                    // Scene changes stay disabled until the parameter fetch finishes or times out;
                    // getSceneOutTimeClosure re-enables them.
                    CmdManager.GetParam(_demoip, DevManager.Demos[_demoip].Device.IPAddr, "");

                    if (DevManager.Demos[_demoip].Device.dev_master)
                    {
                        btn_master.Visibility = Visibility.Visible;
                        MainViewModels.weixin = true;
                        MainViewModels.IsSyncBackup = DevManager.Demos[_demoip].Device.HBSync;
                        this.btn_master.Content = this.TryFindResource("MasterSet").ToString();
                    }
                    else
                    {
                        if (DevManager.Demos[_demoip].Device.DmIpaddr != null)
                        {
                            btn_master.Visibility = Visibility.Visible;
                            MainViewModels.weixin = false;
                            this.btn_master.Content = this.TryFindResource("SlaveSet").ToString();
                        }
                    }
                }
                else
                {
                    Reset_Times = 0;
                }
            }
        }

        /// <summary>
        /// When the device reports that its info was set, fresh device info is requested from its
        /// address.
        /// </summary>
        private void do_deviceInfoGetted(object sender, NetEventArgs e)
        {
            CmdManager.GetDeviceInfo(DevManager.Demos[_demoip].Device.IPAddr);
        }

        /// <summary>
        /// Handles device info from the global DevicesGetted event. The IP comparison keeps only
        /// the reply that belongs to this panel's device; the preview menu is refreshed and the
        /// master and slave button updated.
        /// </summary>
        private void deviceInfoGetted(object sender, NetEventArgs e)
        {
            if (DevManager.Demos[_demoip].Device != null)
            {
                // The addresses are compared as strings, so two IPAddress objects for the same
                // address match.
                if (DevManager.Demos[_demoip].Device.IPAddr.ToString() == e.IP.ToString())
                {
                    devInfo info = (devInfo)e.obj;

                    // A Device is built from the reply only to carry the logged-in user. The
                    // cached device keeps its other fields.
                    Device device = new Device(info);
                    if (DevManager.Demos[_demoip].Device != null)
                    {
                        device.LoginedUser = DevManager.Demos[_demoip].Device.LoginedUser;
                    }

                    DevManager.Demos[_demoip].Device.LoginedUser = device.LoginedUser;

                    if (previewPage != null)
                    {
                        previewPage.MenuDeod();
                    }


                    if (this._deviceType == EnumDeviceType.WeiXinMain)
                    {

                        if (DevManager.Demos[_demoip].Device.dev_master)
                        {
                            btn_master.Visibility = Visibility.Visible;
                            MainViewModels.weixin = true;
                            MainViewModels.IsSyncBackup = DevManager.Demos[_demoip].Device.HBSync;
                            this.btn_master.Content = this.TryFindResource("MasterSet").ToString();
                        }
                        else
                        {
                            // Unlike devLogined and Reversal, this slave branch shows the button
                            // without changing MainViewModels.weixin.
                            if (DevManager.Demos[_demoip].Device.DmIpaddr != null)
                            {
                                btn_master.Visibility = Visibility.Visible;

                                this.btn_master.Content = this.TryFindResource("SlaveSet").ToString();
                            }
                        }
                    }
                }
            }
        }




        /// <summary>
        /// 设置记忆总控界面
        /// </summary>
        private void setMuteViewModel()
        {

            // Looks up the SYSTEM_SET module of this device. Its DspIndex selects the matching
            // system-setting model.
            var mp = DSPParamConfigCollection.GetDspModule(_demoip, EnumDspType.SYSTEM_SET);
            if (mp != null)
            {
                // The mute-all button binds to the system-setting module. It is left unbound when
                // that module is missing.
                this.btn_muteAll.DataContext = SystemSettingViewModel.Model(_demoip, mp.DspIndex);
            }
           
        }

        /// <summary>
        /// An unchecked menu button clears the neighbour flags it had set when it was checked.
        /// </summary>
        private void RadioButton_UnChecked(object sender, RoutedEventArgs e)
        {
            MyRadioButton rBtn = sender as MyRadioButton;
            RadioButton_PressedHandler(rBtn, false);
        }

        /// <summary>
        /// The check runs before the button changes state, so handling the event here stops the
        /// page switch before it starts.
        /// </summary>
        private void RadioButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // While modules are being edited, only the main page can be selected; marking the
            // event handled stops the button from checking.
            if (DSPParamConfigCollection.DicDSPParamConfig[this._demoip].IsModuleEditting)
            {
                MyRadioButton rBtn = sender as MyRadioButton;
                if (rBtn.Name != "btn_main")
                {
                    e.Handled = true;
                }        
            }
        }

        /// <summary>
        /// Runs when a menu button is checked. It adjusts the edit toggle, marks the neighbours,
        /// then queues the page switch in GetPreviewParam.
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            MyRadioButton rBtn = sender as MyRadioButton;
            switch (this._deviceType)
            {
                case EnumDeviceType._6078_PLUS:
                case EnumDeviceType.WeiXinMain:
                    // On 6078_PLUS and WeiXinMain the edit toggle is offered only on the main
                    // page.
                    if (rBtn.Name == "btn_main")
                    {
                        this.btn_edit.Visibility = Visibility.Visible;                         
                    }
                    else
                    {
                        this.btn_edit.Visibility = Visibility.Collapsed;
                    }
                    break;
                default:
                    break;
            }

            RadioButton_PressedHandler(rBtn, true);

            GetPreviewParam(rBtn);
        }


        /// <summary>
        /// Task.Factory.StartNew only hops to a pool thread, which queues the real work back on the
        /// dispatcher. The page switch therefore runs after the current Checked handler has
        /// returned.
        /// </summary>
        async void GetPreviewParam(MyRadioButton btn)
        {
            await Task.Factory.StartNew(() =>
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Column widths and page-data panels are restored on every navigation
                        // before a page narrows them. This keeps the inputs and outputs pages from
                        // leaving columns at zero.
                        this.grid_inouts.ColumnDefinitions[0].Width = new GridLength(0.5, GridUnitType.Star);

                        // Width in pixels of the centre column, which holds the USB player and
                        // recorder.
                        double size = 0;
                        switch (this._deviceType)
                        {
                            // 44DA needs a wider middle column (298 px instead of 200) for its two
                            // recorders side by side.
                            case EnumDeviceType._44DA:
                                size = 298;
                                break;
                            default:
                                size = 200;
                                break;

                        }
                        this.grid_inouts.ColumnDefinitions[1].Width = new GridLength(size, GridUnitType.Pixel);

                        this.grid_inouts.ColumnDefinitions[2].Width = new GridLength(0.5, GridUnitType.Star);

                        this.pannel_pageData_input.Visibility = Visibility.Visible;
                        this.pannel_pageData_output.Visibility = Visibility.Visible;

                        switch (btn.Name)
                        {
                            #region
                            // The main page also hides the multi-speaker view and resets row 2 of
                            // Content_main to 360.
                            case "btn_main":
                                this.SetInOutsSplitter();
                                this.DoNavigate(enum_pageType.PREVIEW);
                                this.HiddenMultSpeakerCollectionView();
                                break;
                            case "btn_inputs":
                                this.SetInOutsSplitter();
                                // Same lazy creation as in DoNavigate. Whichever runs first adds
                                // the view to the work area, and the later check finds it already
                                // set.
                                if (this.inputDetailView == null)
                                {
                                    this.inputDetailView = new InputDetailView(_demoip);
                                    this.grid_workcenter.Children.Add(this.inputDetailView);
                                }
                                this.DoNavigate(enum_pageType.INPUTS);
                                // The input channel strip is put into select mode, and output
                                // selection is cancelled, so only one strip holds a selection.
                                HelperCollection.DicMsgManager[_demoip].SelectInputChannel();
                                HelperCollection.DicMsgManager[_demoip].CancelSelectOutputChannel();
                                // The inputs page hides the USB and output columns and the output
                                // paging, leaving only the input strip.
                                this.grid_inouts.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Pixel);
                                this.grid_inouts.ColumnDefinitions[2].Width = new GridLength(0, GridUnitType.Pixel);
                                this.pannel_pageData_output.Visibility = Visibility.Collapsed;
                                this.HiddenMultSpeakerCollectionView();
                                break;
                            case "btn_automixer":
                                this.SetInOutsSplitter();
                                // Built here only when InitPreviewPage did not build it. When no
                                // AUTO_MIX module exists, or the parameter is not an AutoMixer,
                                // the field stays null.
                                if (this.automixerView == null)
                                {
                                    DspModule dspModule = DSPParamConfigCollection.GetDspModule(this._demoip, EnumDspType.AUTO_MIX);
                                    if (dspModule != null)
                                    {
                                        // The "as" cast gives null when the parameter at that
                                        // index is not an AutoMixer, and the null check below then
                                        // skips creation.
                                        DSP.Models.AutoMixer am = ParamManagerCollection.DicParamManager[this._demoip].DspParamDic[dspModule.DspIndex] as DSP.Models.AutoMixer;
                                        if (am != null)
                                        {
                                            this.automixerView = new SimpleView.AutoMixer(_demoip, dspModule.DspIndex, am.AMType);                                           
                                            this.grid_workcenter.Children.Add(this.automixerView);                                        
                                        }
                                    }
                                }

                                this.DoNavigate(enum_pageType.AUTOMIXER);
                                this.HiddenMultSpeakerCollectionView();
                                break;
                            case "btn_aec":
                                this.SetInOutsSplitter();
                                this.DoNavigate(enum_pageType.AEC);
                                this.HiddenMultSpeakerCollectionView();
                                break;
                            case "btn_ans":
                                this.SetInOutsSplitter();
                                this.DoNavigate(enum_pageType.ANS);
                                this.HiddenMultSpeakerCollectionView();
                                break;
                            case "btn_matrix":
                                this.SetInOutsSplitter();
                                this.DoNavigate(enum_pageType.MATRIX);
                                this.HiddenMultSpeakerCollectionView();
                                break;
                            case "btn_outputs":
                                this.SetInOutsSplitter();
                                if (output_detailView == null)
                                {
                                    output_detailView = new OutputDetailView(_demoip);
                                    grid_workcenter.Children.Add(output_detailView);
                                }
                                this.DoNavigate(enum_pageType.OUTPUTS);
                                // Output channels are selected and input selection is cancelled,
                                // the mirror of the inputs case.
                                HelperCollection.DicMsgManager[_demoip].SelectOutputChannel();
                                HelperCollection.DicMsgManager[_demoip].CancelSelectInputChanel();
                                // The outputs page is the mirror case: it hides the USB and input
                                // columns and the input paging.
                                this.grid_inouts.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Pixel);
                                this.grid_inouts.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Pixel);
                                this.pannel_pageData_input.Visibility = Visibility.Collapsed;
                                this.HiddenMultSpeakerCollectionView();
                                break;
                            case "btn_meters":
                                this.SetInOutsSplitter();
                                this.DoNavigate(enum_pageType.METERS);
                                this.HiddenMultSpeakerCollectionView();
                                break;
                            case "btn_camera":
                                this.SetInOutsSplitter();
                                this.DoNavigate(enum_pageType.CAMERA);
                                this.HiddenMultSpeakerCollectionView();
                                break;
                            // Auto-follow replaces the in/out strip with the multi-speaker panel,
                            // so it skips SetInOutsSplitter.
                            case "btn_camAutoFollow":
                                this.DoNavigate(enum_pageType.AUTOMIXER_CAMERA);
                                this.multSpeakPannel.Visibility = Visibility.Visible;
                                this.output.Visibility = Visibility.Collapsed;
                                this.grid_usb.Visibility = Visibility.Collapsed;
                                this.dockpannel_inputCollection.Visibility = Visibility.Collapsed;
                                // Shows the multi-speaker view and sets the height of row 2 from
                                // its current state.
                                DoEqualizeHiddenMultSpeakerCollectionView();
                                break;
                            default:
                                break;

                            #endregion
                        }
                    }));
            });

        }

        /// <summary>
        /// Hides the multi-speaker view and sets the height limit of row 2 back to 360.
        /// </summary>
        void HiddenMultSpeakerCollectionView()
        {
            this.mult_SpeakerCollectionView.IsShow = false;
            if (mult_SpeakerCollectionView.isHiden)
            {
                // Both branches restore the default limit of 360 set in the XAML.
                Content_main.RowDefinitions[2].MaxHeight = 360;
            }
            else
            {
                Content_main.RowDefinitions[2].MaxHeight = 360;
            }
        }

        /// <summary>
        /// Shows the multi-speaker view for the auto-follow page and sets the MaxHeight of row 2
        /// from its fold state and mode.
        /// </summary>
        void DoEqualizeHiddenMultSpeakerCollectionView()
        {
            this.mult_SpeakerCollectionView.IsShow = true;
            if (mult_SpeakerCollectionView.isHiden)
            {
                // Row 2 height depends on the follow view. It is 20 when the panel is folded, 100
                // for meeting mode and 360 for automixer follow; any other mode leaves the limit
                // unchanged.
                Content_main.RowDefinitions[2].MaxHeight = 20;
            }
            else
            {
                // MeetingSystemModel and AutoMixerCamFollowModel are the two modes told apart
                // here.
                if (this.mult_SpeakerCollectionView.currentMode is MeetingSystemModel)
                {
                    Content_main.RowDefinitions[2].MaxHeight = 100;
                }
                else if (this.mult_SpeakerCollectionView.currentMode is AutoMixerCamFollowModel)
                {
                    Content_main.RowDefinitions[2].MaxHeight = 360;
                }

            }
        }


        /// <summary>
        /// Undoes the layout of the auto-follow page: it collapses the multi-speaker panel and
        /// shows the output strip, the USB area and the input strip again. Each change is made only
        /// when the element is in the opposite state.
        /// </summary>
        private void SetInOutsSplitter()
        {
            if (this.multSpeakPannel != null)
            {
                if (multSpeakPannel.Visibility != Visibility.Collapsed)
                {
                    multSpeakPannel.Visibility = Visibility.Collapsed;
                }               
            }

            

            if (output.Visibility == Visibility.Collapsed)
            {
                output.Visibility = Visibility.Visible;
            }

            if (grid_usb.Visibility == Visibility.Collapsed)
            {
                grid_usb.Visibility = Visibility.Visible;
            }

            if (dockpannel_inputCollection.Visibility == Visibility.Collapsed)
            {
                dockpannel_inputCollection.Visibility = Visibility.Visible;
            }
        }

        private void RadioButton_PressedHandler(MyRadioButton a, Boolean isPressed)
        {
            // With the ten-button default list, checking btn_aec at index 3 sets IsNextPressed on
            // btn_automixer at index 2 and IsPrePressed on btn_ans at index 4. Unchecking the same
            // button later sets both flags back to false. A null sender, from a failed cast, is
            // ignored.
            if (a != null)
            {
                // A button not in RadioButtonList gets index -1 and is ignored. On 64D, for
                // example, the automixer, AEC and ANS buttons are never added.
                int i = this.RadioButtonList.IndexOf(a);
                // A button that is not in RadioButtonList has index -1. It returns here before any
                // neighbour index is computed.
                if (i == -1)
                {
                    return;
                }
                // The first button sets its own and the next button's IsPrePressed. The last sets
                // its own and the previous one's IsNextPressed. Any other button marks both
                // neighbours. The list needs at least two entries for this to stay in range.
                if (i == 0)
                {
                    (this.RadioButtonList[i] as MyRadioButton).IsPrePressed = isPressed;
                    (this.RadioButtonList[i + 1] as MyRadioButton).IsPrePressed = isPressed;
                }
                else if (i == this.RadioButtonList.Count - 1)
                {
                    (this.RadioButtonList[i] as MyRadioButton).IsNextPressed = isPressed;
                    (this.RadioButtonList[i - 1] as MyRadioButton).IsNextPressed = isPressed;
                }
                else
                {
                    (this.RadioButtonList[i - 1] as MyRadioButton).IsNextPressed = isPressed;
                    (this.RadioButtonList[i + 1] as MyRadioButton).IsPrePressed = isPressed;
                }
            }
        }

        #region 页面导航
        /// <summary>
        /// Shows one page of the work area. It relies on the page field for that type being set;
        /// only the inputs and outputs views are created here when missing.
        /// </summary>
        private void DoNavigate(enum_pageType pageType)
        {
            // Every page in the work area is collapsed first, so only the requested one is visible
            // afterwards.
            foreach (UIElement element in this.grid_workcenter.Children)
            {
                element.Visibility = Visibility.Collapsed;
            }

            switch (pageType)
            {
                case enum_pageType.PREVIEW:
                    this.previewPage.Visibility = Visibility.Visible;
                    break;
                case enum_pageType.INPUTS:
                    // Input and output detail views are created on first use, here or in
                    // GetPreviewParam, and then reused.
                    if (this.inputDetailView == null)
                    {
                        this.inputDetailView = new InputDetailView(_demoip);
                        this.grid_workcenter.Children.Add(this.inputDetailView);
                    }
                    this.inputDetailView.Visibility = Visibility.Visible;
                    break;
                case enum_pageType.AUTOMIXER:
                    this.automixerView.Visibility = Visibility.Visible;
                    break;
                case enum_pageType.AEC:
                    this.aecView.Visibility = Visibility.Visible;
                    break;
                case enum_pageType.ANS:
                    this.ansView.Visibility = Visibility.Visible;
                    break;
                case enum_pageType.MATRIX:
                    this.matrixView.Visibility = Visibility.Visible;
                    break;
                case enum_pageType.OUTPUTS:
                    if (this.output_detailView == null)
                    {
                        this.output_detailView = new OutputDetailView(_demoip);
                        this.grid_workcenter.Children.Add(this.output_detailView);
                    }
                    this.output_detailView.Visibility = Visibility.Visible;
                    break;
                case enum_pageType.METERS:
                    this.metersView.Visibility = Visibility.Visible;
                    break;
                case enum_pageType.CAMERA:
                    this.cameraView.Visibility = Visibility.Visible;
                    break;
                case enum_pageType.AUTOMIXER_CAMERA:
                    this.camFollowView.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// Builds the work-area pages once: it clears the area, adds the preview page first, builds
        /// the per-type DSP pages from the modules found, then adds the meters, camera and
        /// camera-follow pages in a fixed order.
        /// </summary>
        private void InitPreviewPage()
        {
            this.previewPage = new page_preview(_demoip, _deviceType);
            // The preview page shares this panel's view model rather than building its own.
            this.previewPage._mainViewModels = this._mainViewModels;
            // The work area is cleared, so the preview page is always the first child and all
            // other pages are added after it.
            this.grid_workcenter.Children.Clear();
            this.grid_workcenter.Children.Add(this.previewPage);
            // Checking btn_main raises Checked. When RegisterEvents has attached its handler, the
            // resulting navigation is queued to the dispatcher and runs after this method has
            // added the remaining pages.
            this.btn_main.IsChecked = true;

            if (_deviceType != EnumDeviceType._64D)
            {
                DspModule autoMixModule = DSPParamConfigCollection.GetDspModule(_demoip, EnumDspType.AUTO_MIX);
                if (autoMixModule != null)
                {
                    // PROC_AUTOMIXER is used as the type here. GetPreviewParam, when it builds the
                    // view instead, uses the AMType stored in the parameter manager.
                    this.automixerView = new SimpleView.AutoMixer(_demoip, autoMixModule.DspIndex, eproc_type.PROC_AUTOMIXER);
                }

                List<DspModule> aecModules = DSPParamConfigCollection.GetListDspModule(_demoip, EnumDspType.AEC);
                this.aecView = new AECView(_demoip, aecModules, _deviceType);
                // The AEC menu button is bound to the switch state of the AEC models; see
                // BindAecSwitch.
                BindAecSwitch(aecModules);

                DspModule ansModule = DSPParamConfigCollection.GetDspModule(_demoip, EnumDspType.ANS);
                DspModule fsafcModule = DSPParamConfigCollection.GetDspModule(_demoip, EnumDspType.FSAFC);
                // The ANS page is created only when both the ANS and FSAFC modules exist.
                if (ansModule != null && fsafcModule != null)
                {
                    this.ansView = new ANS(_demoip, ansModule.DspIndex, fsafcModule.DspIndex, _deviceType);
                }
            }

            DspModule matrixModule = DSPParamConfigCollection.GetDspModule(_demoip, EnumDspType.MATRIX_MIX);
            if (matrixModule != null)
            {
                // Without an automixer module, index 0 is passed to the mixer views.
                int automixIndex = this.automixerView == null ? 0 : this.automixerView.DspIndex;
                this.matrixView = new MainMixer(_demoip, matrixModule.DspIndex, automixIndex, _deviceType);
            }

            if (matrixModule != null)
            {
                int previewAutomixIndex = this.automixerView == null ? 0 : this.automixerView.DspIndex;
                // This preview mixer is a separate control from matrixView. It goes into the
                // preview page's matrix grid, not into the work area.
                Preview_MainMixer previewMixer = new Preview_MainMixer(_demoip, matrixModule.DspIndex, previewAutomixIndex, _deviceType);
                this.previewPage.mMatrixGrid.Children.Add(previewMixer);
            }

            // The meters page is built for every device type.
            this.metersView = new MetersCollection(_demoip);

            // 64D devices get no automixer, AEC or ANS pages, matching the menu buttons hidden in
            // InitData.
            if (_deviceType != EnumDeviceType._64D)
            {
                if (this.automixerView != null)
                {
                    this.grid_workcenter.Children.Add(this.automixerView);
                }
                this.grid_workcenter.Children.Add(this.aecView);
                if (this.ansView != null)
                {
                    this.grid_workcenter.Children.Add(this.ansView);
                }
            }
            if (this.matrixView != null)
            {
                this.grid_workcenter.Children.Add(this.matrixView);
            }
            this.grid_workcenter.Children.Add(this.metersView);

            // The camera and camera-follow pages are also added for every type. On 64D only the
            // camera button is hidden in InitData.
            this.cameraView = new Camera(_demoip, _deviceType);
            this.grid_workcenter.Children.Add(this.cameraView);

            this.camFollowView = new CamFollowCollection(_demoip, _deviceType);
            // Removing before adding keeps exactly one subscription if this method runs more than
            // once.
            this.camFollowView.FollowModelChanged -= this.mult_SpeakerCollectionView.OnFollowModelChanged;
            this.camFollowView.FollowModelChanged += this.mult_SpeakerCollectionView.OnFollowModelChanged;
            this.grid_workcenter.Children.Add(this.camFollowView);
        }

        /// <summary>
        /// Binds the switch state shown on the AEC menu button to an AEC model. This is done only
        /// when AEC modules exist and an AEC_CONTROL module is present.
        /// </summary>
        private void BindAecSwitch(List<DspModule> aecModules)
        {
            if (aecModules != null && aecModules.Count > 0)
            {
                DspModule aecControl = DSPParamConfigCollection.GetDspModule(_demoip, EnumDspType.AEC_CONTROL);
                if (aecControl != null)
                {
                    // btn_aec ends up bound to the last AEC module in the list, because each pass
                    // replaces the DataContext.
                    for (int i = 0; i < aecModules.Count; i++)
                    {
                        DSP.Models.AEC aecModel = AECViewModel.AECModel(_demoip, aecModules[i].DspIndex);
                        this.btn_aec.DataContext = aecModel;
                        // The binding is TwoWay, so toggling the switch on the menu button writes
                        // IsSwitchOn back into the AEC model, and model changes update the button.
                        BindingOperations.SetBinding(this.btn_aec, MyRadioButton.IsSwitchOnProperty, new Binding("IsSwitchOn") { Mode = BindingMode.TwoWay });
                    }
                }
            }
        }
        #endregion

        #region 预览参数点击
        /// <summary>
        /// Handles PreviewParamClicked: navigates to the page that owns the clicked parameter. The
        /// sender must be a PreviewParam; anything else is ignored.
        /// </summary>
        async void ks_previewClicked(object sender, EventArgs e)
        {
            PreviewParam previewParam = sender as PreviewParam;
            if (previewParam == null)
            {
                return;
            }

            await Task.Factory.StartNew(() =>
            {
                this.Dispatcher.BeginInvoke(new Action(() => this.NavigateToPreviewParam(previewParam)));
            });
        }

        /// <summary>
        /// Moves to the page that holds the parameter and checks its menu button. When the button
        /// was not already checked, that check raises Checked, which queues GetPreviewParam and
        /// repeats the navigation with the column and selection updates.
        /// </summary>
        private void NavigateToPreviewParam(PreviewParam previewParam)
        {
            switch (previewParam.chanType)
            {
                case ChanType.INPUT:
                    // The channel index is set before navigating so the detail view opens on the
                    // clicked channel.
                    ParamManagerCollection.DicParamManager[_demoip].CurrentInputChanIndex = previewParam.chanIndex;
                    this.DoNavigate(enum_pageType.INPUTS);
                    // The detail view scrolls to the module section of the clicked parameter,
                    // which lies inside the channel chosen above.
                    this.inputDetailView.ScrollInto(previewParam.dspType);
                    this.btn_inputs.IsChecked = true;
                    break;
                case ChanType.OUTPUT:
                    ParamManagerCollection.DicParamManager[_demoip].CurrentOutputChanIndex = previewParam.chanIndex;
                    this.DoNavigate(enum_pageType.OUTPUTS);
                    this.output_detailView.ScrollInto(previewParam.dspType);
                    this.btn_outputs.IsChecked = true;
                    break;
                // Module parameters without a channel jump to the matching page. AEC_EXT shares
                // the AEC page.
                case ChanType.NONE:
                    // Module types not listed here, under a parameter without a channel, cause no
                    // navigation.
                    switch (previewParam.dspType)
                    {
                        case EnumDspType.MATRIX_MIX:
                            this.DoNavigate(enum_pageType.MATRIX);
                            this.btn_matrix.IsChecked = true;
                            break;
                        case EnumDspType.AUTO_MIX:
                            this.DoNavigate(enum_pageType.AUTOMIXER);
                            this.btn_automixer.IsChecked = true;
                            break;
                        case EnumDspType.AEC:
                        case EnumDspType.AEC_EXT:
                            this.DoNavigate(enum_pageType.AEC);
                            this.btn_aec.IsChecked = true;
                            break;
                        case EnumDspType.ANS:
                            this.DoNavigate(enum_pageType.ANS);
                            this.btn_ans.IsChecked = true;
                            break;
                        case EnumDspType.PREVIEW:
                            this.DoNavigate(enum_pageType.PREVIEW);
                            this.btn_main.IsChecked = true;
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Handles PreviewParamRightClicked: opens a floating options window for the clicked module
        /// instead of switching pages.
        /// </summary>
        async void Big_previewClicked(object sender, EventArgs e)
        {
            PreviewParam previewParam = sender as PreviewParam;
            if (previewParam == null)
            {
                return;
            }

            await Task.Factory.StartNew(() =>
            {
                this.Dispatcher.BeginInvoke(new Action(() => this.ShowChannelOptions(previewParam)));
            });
        }

        /// <summary>
        /// Builds a floating options window for one module of one channel and shows it without
        /// blocking. Module types not listed leave the window without content, yet it is still
        /// shown.
        /// </summary>
        private void ShowChannelOptions(PreviewParam previewParam)
        {
            switch (previewParam.chanType)
            {
                case ChanType.INPUT:
                    if (this.current_inputoptions != null)
                    {
                        this.current_inputoptions.Close();
                    }
                    // Only one input options window is open at a time; the previous one is closed
                    // before a new one is built.
                    this.current_inputoptions = new ChildWindow();
                    // SizeToContent.Width fits the window width to the hosted control, while the
                    // height stays as the window sets it.
                    this.current_inputoptions.SizeToContent = SizeToContent.Width;
                    // The current channel is set before the control is shown so it edits the
                    // clicked channel.
                    ParamManagerCollection.DicParamManager[_demoip].CurrentInputChanIndex = previewParam.chanIndex;

                    // Defaults are 8 PEQ bands, 31 GEQ bands and 8 AFC sections, used unless the
                    // module type below names another count.
                    int peqSection = 8;
                    int geqSection = 31;
                    int afcSection = 8;
                    switch (previewParam.dspType)
                    {
                        case EnumDspType.INPUTSOURCE:
                            // InputSource takes only the IP, so on reuse it gets no index update;
                            // the channel comes from CurrentInputChanIndex set above.
                            if (this.inputSource == null)
                            {
                                this.inputSource = new InputSource(_demoip);
                            }
                            this.current_inputoptions.Content = this.inputSource;
                            break;
                        case EnumDspType.EXPANDER:
                            if (this.expander == null)
                            {
                                this.expander = new InExpander(_demoip, previewParam.dspIndex);
                            }
                            else
                            {
                                // Option controls are created once per kind and reused; a later
                                // channel only updates the DSP index, and band count where one
                                // applies.
                                this.expander.DspIndex = previewParam.dspIndex;
                            }
                            this.current_inputoptions.Content = this.expander;
                            break;
                        case EnumDspType.COMPRESS:
                            if (this.inCompress == null)
                            {
                                this.inCompress = new InCompress(_demoip, previewParam.dspIndex);
                            }
                            else
                            {
                                this.inCompress.DspIndex = previewParam.dspIndex;
                            }
                            this.current_inputoptions.Content = this.inCompress;
                            break;
                        case EnumDspType.PEQ_5:
                        case EnumDspType.PEQ_8:
                        case EnumDspType.PEQ_12:
                            // The PEQ type sets the band count: PEQ_5 gives 5, PEQ_8 gives 8 and
                            // PEQ_12 gives 12. The same reused InPEQ control then switches between
                            // these counts.
                            if (previewParam.dspType == EnumDspType.PEQ_5)
                            {
                                peqSection = 5;
                            }
                            else if (previewParam.dspType == EnumDspType.PEQ_8)
                            {
                                peqSection = 8;
                            }
                            else if (previewParam.dspType == EnumDspType.PEQ_12)
                            {
                                peqSection = 12;
                            }
                            if (this.iNPeq == null)
                            {
                                this.iNPeq = new InPEQ(_demoip, previewParam.dspIndex, peqSection);
                            }
                            else
                            {
                                this.iNPeq.NSection = peqSection;
                                this.iNPeq.DspIndex = previewParam.dspIndex;
                            }
                            this.current_inputoptions.Content = this.iNPeq;
                            break;
                        case EnumDspType.AGC:
                            if (this.iNAgc == null)
                            {
                                this.iNAgc = new InAGC(_demoip, previewParam.dspIndex);
                            }
                            else
                            {
                                this.iNAgc.DspIndex = previewParam.dspIndex;
                            }
                            this.current_inputoptions.Content = this.iNAgc;
                            break;
                        case EnumDspType.AFC_8:
                        case EnumDspType.AFC_12:
                        case EnumDspType.AFC_16:
                            // AFC_8, AFC_12 and AFC_16 give 8, 12 and 16 sections, in the same way
                            // as the PEQ band counts.
                            switch (previewParam.dspType)
                            {
                                case EnumDspType.AFC_8:
                                    afcSection = 8;
                                    break;
                                case EnumDspType.AFC_12:
                                    afcSection = 12;
                                    break;
                                case EnumDspType.AFC_16:
                                    afcSection = 16;
                                    break;
                            }
                            if (this.iNaFc == null)
                            {
                                this.iNaFc = new AFC(_demoip, previewParam.dspIndex, afcSection);
                            }
                            else
                            {
                                this.iNaFc.NSection = afcSection;
                                this.iNaFc.DspIndex = previewParam.dspIndex;
                            }
                            this.current_inputoptions.Content = this.iNaFc;
                            break;
                        case EnumDspType.DUCKER:
                            if (this.ducker == null)
                            {
                                this.ducker = new Ducker(_demoip, previewParam.dspIndex);
                            }
                            else
                            {
                                this.ducker.DspIndex = previewParam.dspIndex;
                            }
                            this.current_inputoptions.Content = this.ducker;
                            break;
                        case EnumDspType.SPL:
                            if (this.inputSPL == null)
                            {
                                this.inputSPL = new SPL(_demoip, previewParam.dspIndex);
                            }
                            else
                            {
                                this.inputSPL.DspIndex = previewParam.dspIndex;
                            }
                            this.current_inputoptions.Content = this.inputSPL;
                            break;
                        case EnumDspType.GATE:
                            if (this.iNGate == null)
                            {
                                this.iNGate = new Gate(_demoip, previewParam.dspIndex);
                            }
                            else
                            {
                                this.iNGate.DspIndex = previewParam.dspIndex;
                            }
                            this.current_inputoptions.Content = this.iNGate;
                            break;
                        case EnumDspType.GEQ_10:
                        case EnumDspType.GEQ_15:
                        case EnumDspType.GEQ_31:
                            // GEQ_10, GEQ_15 and GEQ_31 give 10, 15 and 31 bands. The instance
                            // passes ChanType.INPUT, which keeps it apart from the output GEQ.
                            if (previewParam.dspType == EnumDspType.GEQ_10)
                            {
                                geqSection = 10;
                            }
                            else if (previewParam.dspType == EnumDspType.GEQ_15)
                            {
                                geqSection = 15;
                            }
                            else if (previewParam.dspType == EnumDspType.GEQ_31)
                            {
                                geqSection = 31;
                            }
                            if (this.inputGeq == null)
                            {
                                this.inputGeq = new GEQ(_demoip, previewParam.dspIndex, geqSection, ChanType.INPUT);
                            }
                            else
                            {
                                this.inputGeq.NSection = geqSection;
                                this.inputGeq.DspIndex = previewParam.dspIndex;
                            }
                            this.current_inputoptions.Content = this.inputGeq;
                            break;
                        case EnumDspType.DELAY:
                            if (this.delayInput == null)
                            {
                                // Input delay uses its own Delay instance, created with
                                // ChanType.INPUT. The output case uses delayOutput.
                                this.delayInput = new Delay(_demoip, previewParam.dspIndex, ChanType.INPUT);
                            }
                            else
                            {
                                this.delayInput.DspIndex = previewParam.dspIndex;
                            }
                            this.current_inputoptions.Content = this.delayInput;
                            break;
                    }
                    // The window is centred, kept topmost and shown without blocking, so the main
                    // panel stays usable while it is open.
                    this.current_inputoptions.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    this.current_inputoptions.Topmost = true;
                    this.current_inputoptions.Background = (Brush)this.TryFindResource("ChildWindowBackground");
                    this.current_inputoptions.Show();
                    break;
                // Output options support OUTPUT_SETTING, PEQ, XOVER, DELAY, GEQ and LIMITER. Other
                // module types leave the window empty.
                case ChanType.OUTPUT:
                    if (this.current_outputoptions != null)
                    {
                        this.current_outputoptions.Close();
                    }
                    // Output options follow the same rule: one window, reused controls, index
                    // updated per click.
                    this.current_outputoptions = new ChildWindow();
                    this.current_outputoptions.SizeToContent = SizeToContent.Width;
                    ParamManagerCollection.DicParamManager[_demoip].CurrentOutputChanIndex = previewParam.chanIndex;

                    // Output defaults are 8 EQ bands and 31 GEQ bands, replaced below by the count
                    // that the module type names.
                    int eqSection = 8;
                    int outGeqSection = 31;
                    switch (previewParam.dspType)
                    {
                        case EnumDspType.OUTPUT_SETTING:
                            if (this.OUTsetting == null)
                            {
                                this.OUTsetting = new OutputSetting(_demoip);
                            }
                            this.current_outputoptions.Content = this.OUTsetting;
                            break;
                        case EnumDspType.PEQ_5:
                        case EnumDspType.PEQ_8:
                        case EnumDspType.PEQ_12:
                            // PEQ_5, PEQ_8 and PEQ_12 give the output EQ 5, 8 or 12 bands, the
                            // same mapping as the input PEQ.
                            if (previewParam.dspType == EnumDspType.PEQ_5)
                            {
                                eqSection = 5;
                            }
                            else if (previewParam.dspType == EnumDspType.PEQ_8)
                            {
                                eqSection = 8;
                            }
                            else if (previewParam.dspType == EnumDspType.PEQ_12)
                            {
                                eqSection = 12;
                            }
                            if (this.oUTEq == null)
                            {
                                this.oUTEq = new OutEQ(_demoip, previewParam.dspIndex, eqSection);
                            }
                            else
                            {
                                this.oUTEq.NSection = eqSection;
                                this.oUTEq.DspIndex = previewParam.dspIndex;
                            }
                            this.current_outputoptions.Content = this.oUTEq;
                            break;
                        case EnumDspType.XOVER:
                            if (this.oUTXOver == null)
                            {
                                this.oUTXOver = new OutXOver(_demoip, previewParam.dspIndex);
                            }
                            else
                            {
                                this.oUTXOver.DspIndex = previewParam.dspIndex;
                            }
                            this.current_outputoptions.Content = this.oUTXOver;
                            break;
                        case EnumDspType.DELAY:
                            if (this.delayOutput == null)
                            {
                                this.delayOutput = new Delay(_demoip, previewParam.dspIndex, ChanType.OUTPUT);
                            }
                            else
                            {
                                this.delayOutput.DspIndex = previewParam.dspIndex;
                            }
                            this.current_outputoptions.Content = this.delayOutput;
                            break;
                        case EnumDspType.GEQ_10:
                        case EnumDspType.GEQ_15:
                        case EnumDspType.GEQ_31:
                            if (previewParam.dspType == EnumDspType.GEQ_10)
                            {
                                outGeqSection = 10;
                            }
                            else if (previewParam.dspType == EnumDspType.GEQ_15)
                            {
                                outGeqSection = 15;
                            }
                            else if (previewParam.dspType == EnumDspType.GEQ_31)
                            {
                                outGeqSection = 31;
                            }
                            if (this.outputGeq == null)
                            {
                                // The output GEQ is created with ChanType.OUTPUT and kept apart
                                // from inputGeq.
                                this.outputGeq = new GEQ(_demoip, previewParam.dspIndex, outGeqSection, ChanType.OUTPUT);
                            }
                            else
                            {
                                this.outputGeq.NSection = outGeqSection;
                                this.outputGeq.DspIndex = previewParam.dspIndex;
                            }
                            this.current_outputoptions.Content = this.outputGeq;
                            break;
                        case EnumDspType.LIMITER:
                            if (this.oUTLimiter == null)
                            {
                                this.oUTLimiter = new OutLimiter(_demoip, previewParam.dspIndex);
                            }
                            else
                            {
                                this.oUTLimiter.DspIndex = previewParam.dspIndex;
                            }
                            this.current_outputoptions.Content = this.oUTLimiter;
                            break;
                    }
                    this.current_outputoptions.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    this.current_outputoptions.Topmost = true;
                    this.current_outputoptions.Background = (Brush)this.TryFindResource("ChildWindowBackground");
                    this.current_outputoptions.Show();
                    break;
            }
        }

        /// <summary>
        /// Runs when an input channel is selected in the strip. It clears the output selection on
        /// the UI thread and moves from the outputs page to the inputs page.
        /// </summary>
        async void inputItem_Checked(object sender, EventArgs e)
        {
            await Task.Factory.StartNew(() =>
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    HelperCollection.DicMsgManager[_demoip].CancelSelectOutputChannel();
                    // Selecting an input channel switches to the inputs page only when the outputs
                    // page is showing.
                    if (this.btn_outputs.IsChecked.Value)
                    {
                        this.btn_inputs.IsChecked = true;
                    }
                }));
            });
        }

        /// <summary>
        /// Runs when an output channel is selected. It clears the input selection and moves from
        /// the inputs page to the outputs page.
        /// </summary>
        async void outputItem_Checked(object sender, EventArgs e)
        {
            await Task.Factory.StartNew(() =>
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    HelperCollection.DicMsgManager[_demoip].CancelSelectInputChanel();
                    // Mirror rule for output channels.
                    if (this.btn_inputs.IsChecked.Value)
                    {
                        this.btn_outputs.IsChecked = true;
                    }
                }));
            });
        }
        #endregion

        #region HeartBeatPack
        /// <summary>
        /// Shows the version error through msgTheme, which queues the popup on the dispatcher, then
        /// takes the device offline. The sender must be the device's IPAddress.
        /// </summary>
        private void verDismatched(object sender, NetEventArgs e)
        {
            string msg = this.TryFindResource("R_Dialog_VERSION_DISMATCHED").ToString();
            msgTheme(msg, EnumButtonStyle.OK, EnumMessageType.ERROR, false, 0);
            // On version mismatch the device named by the sender is taken offline after the error
            // is shown.
            DevManager.OfflineDevice((System.Net.IPAddress)sender);
        }

        /// <summary>
        /// Handles the global DeviceOfflined event. The loading flag is set on the raising thread;
        /// the button and mute changes are queued to the UI thread.
        /// </summary>
        void OfflineDevs(object sender2, NetEventArgs e)
        {
            // A loading indicator is hidden for any offline device. Lock and master buttons are
            // hidden only when it is this panel's device.
            this._mainViewModels.ProcParamLoadingVisibility = Visibility.Hidden;
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (e.IP.Equals(this._demoip))
                {
                    this.btn_lock_module.Visibility = Visibility.Collapsed;
                    btn_master.Visibility = Visibility.Collapsed;
                }

                // The mute-all toggle and its indicator return to the unmuted state.
                this.btn_muteAll.IsChecked = false;
                this.rect_off.Visibility = Visibility.Hidden;
                this.rect_on.Visibility = Visibility.Visible;

            }));
           
        }

    

        void _mainViewModels_MsgNotifyed(object sender, MessageEventArgs e)
        {
            // Passes every field of the message, including the auto-close settings, on to the
            // popup helper.
            msgTheme(e.msg, e.buttonStyle, e.messageType, e.isAutoClose, e.autoCloseTime);
        }

        /// <summary>
        /// Builds and shows the popup on the UI thread, so network callbacks can call this from any
        /// thread.
        /// </summary>
        void msgTheme(string msg,EnumButtonStyle buttonStyle,EnumMessageType msgType,bool isAutoClose, int autoCloseTime)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    PopupWindow w = new PopupWindow();
                    w.IsAutoClose = isAutoClose;
                    w.AutoCloseTime = autoCloseTime;
                    w.ShowMessage(msg, buttonStyle, msgType);
                }));
        }

      

        #endregion End

        #region 上传数据超时
        /// <summary>
        /// The upload-timeout event may arrive off the UI thread, so the dialog is queued on the
        /// dispatcher.
        /// </summary>
        void uploadTimeOut(object sender, NetEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(uploadOutTimeClosure));
        }

        void uploadOutTimeClosure()
        {
            PopupWindow w = new PopupWindow();
            string msg = this.TryFindResource("R_Dialog_UPLOAD_TIMEOUT").ToString();
            w.ShowMessage(msg, EnumButtonStyle.OK, EnumMessageType.WARNING);
            // An upload timeout clears the uploading indicator so the UI is not left busy.
            this._mainViewModels.ProcParamUploadingVisibility = Visibility.Hidden;
        }
        #endregion

        #region Input PageData
        /// <summary>
        /// Rebuilds the input page buttons on the UI thread whenever the parameter manager reports
        /// new input page data.
        /// </summary>
        void inputPageSetted(object sender, NetEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(inputPageDataClosure));
        }

        /// <summary>
        /// Each PageData in ListInputPageDta becomes one styled radio button, in list order.
        /// </summary>
        void inputPageDataClosure()
        {
            // The buttons are rebuilt from scratch each time page data arrives, so the old click
            // handlers go with the old buttons.
            this.pannel_pageData_input.Children.Clear();
            foreach (PageData pageData in ParamManagerCollection.DicParamManager[_demoip].ListInputPageDta)
            {
                MyRadioButton rBtn = new MyRadioButton();
                // Page labels are shown 1-based while the Tag keeps the 0-based start. StartIndex
                // 0 and EndIndex 7 show " 1-8 " and send 0 when clicked.
                string text = (pageData.StartIndex + 1).ToString();
                text += "-";
                text += (pageData.EndIndex + 1).ToString();
                rBtn.Content = " " + text + " ";
                rBtn.Style = (Style)this.TryFindResource("PageDataRadioButtonStyle");
                rBtn.Tag = pageData.StartIndex;
                rBtn.Click += new RoutedEventHandler(inputPageItem_Click);
                this.pannel_pageData_input.Children.Add(rBtn);
            }
        }

        /// <summary>
        /// The Tag holds the 0-based start index as a boxed int, so the cast back to int is exact.
        /// </summary>
        private void inputPageItem_Click(object sender, RoutedEventArgs e)
        {
            RadioButton rBtn = sender as RadioButton;
            if (rBtn != null)
            {
                HelperCollection.DicMsgManager[_demoip].NotifyInputPageClicked((int)rBtn.Tag);
            }
        }
        #endregion

        #region Output PageData
        /// <summary>
        /// Mirror of inputPageSetted, for the output page buttons.
        /// </summary>
        void outputPageDataSetted(object sender, NetEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(outputPageDataClosure));
        }

        void outputPageDataClosure()
        {
            this.pannel_pageData_output.Children.Clear();
            foreach (PageData pageData in ParamManagerCollection.DicParamManager[_demoip].ListOutputPageData)
            {
                // Same labelling as the input pages: a range of 8-15 shows " 9-16 " and the Tag
                // holds 8.
                MyRadioButton rBtn = new MyRadioButton();
                string text = (pageData.StartIndex + 1).ToString();
                text += "-";
                text += (pageData.EndIndex + 1).ToString();
                rBtn.Content = " " + text + " ";
                rBtn.Style = (Style)this.TryFindResource("PageDataRadioButtonStyle");
                rBtn.Tag = pageData.StartIndex;
                rBtn.Click += new RoutedEventHandler(outputPageItem_Click);
                this.pannel_pageData_output.Children.Add(rBtn);
            }
        }

        private void outputPageItem_Click(object sender, RoutedEventArgs e)
        {
            RadioButton rBtn = sender as RadioButton;
            if (rBtn != null)
            {
                HelperCollection.DicMsgManager[_demoip].NotifyOutputPageClicked((int)rBtn.Tag);
            }
        }
        #endregion

        #region 固件升級確認
        /// <summary>
        /// Upgrade confirmation shows the text carried in the event and starts the upgrade only on
        /// Yes.
        /// </summary>
        void confirmDevUpgradeEvent(object sender, NetEventArgs e)
        {
            // The prompt text comes from e.obj through ToString, so the payload must not be null.
            PopupWindow w = new PopupWindow();
            string msg = e.obj.ToString();
            // Only YES starts the upgrade through the view model; any other result dismisses the
            // prompt.
            if (w.ShowMessage(msg, EnumButtonStyle.YESORNO, EnumMessageType.QUESTION) == EnumDialogResult.YES)
            {
                this._mainViewModels.NotifyDevUpgrade();               
            }
        }

        /// <summary>
        /// Shows the upgrade-file timeout warning. It builds the popup directly, without queuing it
        /// on the dispatcher.
        /// </summary>
        void devUpgradeFileTimeOut(object sender, NetEventArgs e)
        {
            PopupWindow w = new PopupWindow();
            string msg = this.TryFindResource("R_Dialog_UPGRADE_TIMEOUT").ToString();
            w.ShowMessage(msg, EnumButtonStyle.OK, EnumMessageType.WARNING);
        }
        #endregion
        #region 场景文件超时
        /// <summary>
        /// A timeout while fetching scene data is reported on the UI thread.
        /// </summary>
        void getSceneTimeOut(object sender, NetEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(getSceneOutTimeClosure));
        }

        void getSceneOutTimeClosure()
        {
            PopupWindow w = new PopupWindow();
            string msg = this.TryFindResource("R_Dialog_GETSCENE_TIMEOUT").ToString();
            w.ShowMessage(msg, EnumButtonStyle.OK, EnumMessageType.WARNING);
            this._mainViewModels.ProcParamLoadingVisibility = Visibility.Hidden;
            // After a scene timeout the loading indicator is cleared and scene changes are allowed
            // again.
            this._mainViewModels.IsCanChangeSence = true;
        }
        #endregion
        #region 场景文件保存成功
        /// <summary>
        /// Scene-saved notice, queued to the UI thread.
        /// </summary>
        void senceSaved(object sender, NetEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(senceFileSavedClosure));
        }

        void senceFileSavedClosure()
        {
            PopupWindow w = new PopupWindow();
            // The scene-saved notice closes itself after 2000 ms.
            w.AutoCloseTime = 2000;
            w.IsAutoClose = true;
            string msg = this.TryFindResource("R_Dialog_SCENE_SAVED").ToString();
            w.ShowMessage(msg, EnumButtonStyle.NONE, EnumMessageType.OK);
        }
        #endregion

        /// <summary>
        /// Opens a new playlist window on the shared Player, centred and topmost, each time the
        /// strip raises PlaylistClicked.
        /// </summary>
        private void player_PlaylistClicked(object sender, EventArgs e)
        {
            wnd_player w = new wnd_player(this.usbPlayer, _demoip);
            w.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            w.Topmost = true;
            w.Show();
        }

        private void PageDataWatcher_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // The timer fires once per Start. It is stopped on its first tick, one second after
            // DoRemainButtonShow. Elapsed runs on a worker thread, so the UI work is sent to the
            // dispatcher.
            this.Dispatcher.BeginInvoke(new Action(SetClosure));
            this.PageDataWatcher.Stop();
        }

        #region CPU和Mem值改变

        /// <summary>
        /// Both CPU events recompute both CPU labels and both memory labels from the edit-time
        /// config.
        /// </summary>
        private void CPU2Changed(object sender, NetEventArgs e)
        {
            Closure_1();
            Closure_2();
        }

        private void CPU1Changed(object sender, NetEventArgs e)
        {
            Closure_1();
            Closure_2();
        }

        /// <summary>
        /// 显示模块编辑后算出的CPU占用
        /// </summary>
        private void Closure_1()
        {
            // These CPU figures come from the per-IP config computed for the current module
            // layout, not from the device report that DspSource_infoGetted shows.
            UpdateCPUAndMemInfo(DSPParamConfigCollection.DicDSPParamConfig[_demoip].CPU1, DSPParamConfigCollection.DicDSPParamConfig[_demoip].CPU2);
        }

        /// <summary>
        /// 显示模块编辑后算出的内存占用（与CheckDsp相同：按46000折算成百分比，加3的余量）
        /// </summary>
        private void Closure_2()
        {
            // Worked case: MEM1 = 0 shows 3%, and MEM1 = 41400 shows 41400 / 46000 × 100 + 3 =
            // 93%, coloured yellow.
            UpdatePrograssforClm(DSPParamConfigCollection.DicDSPParamConfig[_demoip].MEM1 / 46000f * 100f + 3, DSPParamConfigCollection.DicDSPParamConfig[_demoip].MEM2 / 46000f * 100f + 3);
        }

        #endregion

        /// <summary>
        /// Runs on the UI thread once the timer has elapsed. It ends edit mode, compiles and
        /// analyses the setup through doUploadPPAsync, then removes the busy mask that
        /// DoRemainButtonShow put up.
        /// </summary>
        void SetClosure()
        {
            // The edit flags are cleared and listeners notified before the upload, so pages leave
            // edit mode before the compiled data is built.
            DSPParamConfigCollection.DicDSPParamConfig[_demoip].ModuleBeEditted = false;
            DSPParamConfigCollection.DicDSPParamConfig[_demoip].IsModuleEditting = false;
            HelperCollection.DicMsgManager[_demoip].MsgNotifyModuleUnEditted();
            // Calls doUploadPPAsync directly, not through SetPPClosure. This path therefore has no
            // UploadData call and no MyConvert.Module toggling.
            this.doUploadPPAsync();
            this.gridMask.Visibility = Visibility.Hidden;
            this.progressRing.IsIndeterminate = false;
        }       

        /// <summary>
        /// Entering edit mode locks the other pages through RadioButton_PreviewMouseDown, shows the
        /// figures computed for the current layout, and tells listeners that editing has started.
        /// </summary>
        private void btn_ModuleEdit_Checked(object sender, RoutedEventArgs e)
        {
            DSPParamConfigCollection.DicDSPParamConfig[_demoip].IsModuleEditting = true;
            this.panel_cpuAndmemory.Visibility = Visibility.Visible;

            Closure_1();
            Closure_2();


            HelperCollection.DicMsgManager[_demoip].MsgNotifyModuleEditted();
 
        }

        /// <summary>
        /// Leaving edit mode clears both edit flags and tells listeners, the same steps SetClosure
        /// performs.
        /// </summary>
        private void btn_ModuleEdit_Unchecked(object sender, RoutedEventArgs e)
        {
            DSPParamConfigCollection.DicDSPParamConfig[_demoip].ModuleBeEditted = false;
            DSPParamConfigCollection.DicDSPParamConfig[_demoip].IsModuleEditting = false;            
            HelperCollection.DicMsgManager[_demoip].MsgNotifyModuleUnEditted();
           
        }

        /// <summary>
        /// Returns false and shows an overload error when the current CPU or memory figures would
        /// not fit. Both the edit-confirm path and the upload path check this first.
        /// </summary>
        private bool CheckDsp()
        {
            // The same 3-point memory margin as in Closure_2, so the check and the displayed
            // memory figure agree.
            double offset = 3;
            double cpu1 = DSPParamConfigCollection.DicDSPParamConfig[_demoip].CPU1;
            double cpu2 = DSPParamConfigCollection.DicDSPParamConfig[_demoip].CPU2;
            int mem1 = DSPParamConfigCollection.DicDSPParamConfig[_demoip].MEM1;
            int mem2 = DSPParamConfigCollection.DicDSPParamConfig[_demoip].MEM2;
            // Memory use is a percentage of 46000 units plus a fixed 3-point margin. For example,
            // mem1 = 23000 gives 23000 / 46000 × 100 + 3 = 53%.
            double memRate1 = mem1 / 46000f * 100f + offset;
            double memRate2 = mem2 / 46000f * 100f + offset;

            // With no known device this defaults to two separate DSPs. The device counts as
            // separate only when its dspType is 1.
            bool separateDsp = true;
            if (DevManager.Demos.ContainsKey(_demoip) && DevManager.Demos[_demoip].Device != null)
            {
                // With dspType 2, for example, the two DSPs count as one shared budget and the
                // summed test below applies.
                separateDsp = DevManager.Demos[_demoip].Device.dspType == 1;
            }

            bool overloaded;
            // Separate DSPs fail if any single figure reaches 100. A shared DSP fails on the sums:
            // cpu1 = 60 and cpu2 = 45 gives 105 and is refused, though each alone would pass.
            if (separateDsp)
            {
                overloaded = cpu1 >= 100 || cpu2 >= 100 || memRate1 >= 100 || memRate2 >= 100;
            }
            else
            {
                overloaded = cpu1 + cpu2 >= 100 || memRate1 + memRate2 >= 100;
            }

            if (overloaded)
            {
                PopupWindow w = new PopupWindow();
                w.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                string msg = this.TryFindResource("R_Dialog_DSP_OVERLOAD").ToString();
                w.ShowMessage(msg, EnumButtonStyle.OK, EnumMessageType.ERROR);
                return false;
            }
            return true;
        }

        private void btn_ModuleEdit_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // PreviewMouseDown runs before the toggle changes. A checked state here means the user
            // is leaving edit mode, and that exit must be confirmed in the dialog.
            if (this.btn_edit.IsChecked.Value)
            {
                // The dialog receives the online state of the device; Result then selects the path
                // taken below.
                wnd_tipEdit w = new wnd_tipEdit(this._mainViewModels.IsDeviceOnline, _demoip);
                w.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                if (w.ShowDialog().Value)
                {
                    if (!this.CheckDsp())
                    {
                        return;
                    }  

                    // Result 1 shows the busy mask and takes the device offline. The delayed
                    // upload in SetClosure then finishes the change.
                    if (w.Result == 1)//更改集控 
                    {
                        this.DoRemainButtonShow();

                        if (DevManager.Demos.ContainsKey(_demoip))
                        {
                            if (DevManager.Demos[_demoip].Device != null)
                            {
                                DevManager.OfflineDevice(DevManager.Demos[_demoip].Device.IPAddr);
                            }
                        }                        
                    }
                    else if (w.Result == 2)
                    {
                        // Result 2 uploads immediately without the mask or offline step.
                        this.SetPPClosure();                 
                    }        
                }
                else
                {
                    // On cancel, the click is swallowed and edit mode is turned off without
                    // uploading; listeners are told the edit was cancelled.
                    e.Handled = true;
                    this.btn_edit.IsChecked = false;
                    HelperCollection.DicMsgManager[_demoip].NotifyModuleEditCancled();
                }
            }
        }

        /// <summary>
        /// Shows the busy mask with a spinning ring, then starts the one-second timer that leads to
        /// SetClosure.
        /// </summary>
        void DoRemainButtonShow()
        {
            this.gridMask.Visibility = Visibility.Visible;
            progressRing.IsIndeterminate = true;
            this.PageDataWatcher.Start();
        }

        /// <summary>
        /// Manual upload of the current module layout. It checks the DSP load first and returns
        /// silently after the overload popup.
        /// </summary>
        private void btn_upload_module_Click(object sender, RoutedEventArgs e)
        {
            // A manual upload clears Reset_Times so the next refresh response triggers a full
            // parameter fetch in Reversal.
            this.Reset_Times = 0;            
            if (!this.CheckDsp())
            {
                return;
            }
            this.SetPPClosure();                
        }

        /// <summary>
        /// Compiles the module layout and stores the per-type setup struct in the parameter
        /// manager, then analyses the top-level setup. It does not send anything; SetPPClosure does
        /// the sending.
        /// </summary>
        private void doUploadPPAsync()
        {
            
            // CompileData must run before the per-type setup struct is taken from the view model,
            // since both feed the packet sent below.
            ParamManagerCollection.DicParamManager[_demoip].CompileData(_demoip, _deviceType);

            switch (_deviceType)
            {
                case EnumDeviceType._6078_PLUS:
                case EnumDeviceType._6078_PLUS_AEC:
                case EnumDeviceType.WeiXinMain:
                    ParamManagerCollection.DicParamManager[_demoip].TagSetup_Normal = this._mainViewModels.compileData();

                    // On these three types the camera-follow data is compiled into the meeting
                    // part of the setup that includes the meeting section.
                    ParamManagerCollection.DicParamManager[_demoip].tag_Setup_IncludMeeting.meetingPart = this._mainViewModels.compileCameraFollowData();
                    break;
                case EnumDeviceType._4AEC:
                    ParamManagerCollection.DicParamManager[_demoip].TagSetup_4Aec = this._mainViewModels.compileData_4aec();
                    break;
                case EnumDeviceType._44DA:
                    ParamManagerCollection.DicParamManager[_demoip].TagSetup_44DA = this._mainViewModels.compileData_44d();
                    break;
            }

            IPAddress current_demoip = null;
            // Guards against a missing or null entry. In that case the analysis below receives a
            // null IP.
            if (DevManager.Demos.ContainsKey(_demoip) && DevManager.Demos[_demoip] != null)
            {
                current_demoip = DevManager.Demos[_demoip].DemoIP;
            }

            // The top-level analysis always uses TagSetup_Normal and the device's demo IP. The IP
            // stays null when this IP has no entry in DevManager.Demos.
            ParamManagerCollection.DicParamManager[_demoip].AnalysisTop(current_demoip, ParamManagerCollection.DicParamManager[_demoip].TagSetup_Normal, _deviceType);

            // Unchecking the edit toggle is queued after the current work, so the unchecked
            // handler runs once the upload has been built.
            this.Dispatcher.BeginInvoke(new Action(SetPPClosure_1));
        }

        /// <summary>
        /// Compile-and-send path: compiles the layout, then sends the per-type setup bytes with the
        /// current scene number through the view model.
        /// </summary>
        void SetPPClosure()
        {
            try
            {
                // Module stays true only for the duration of this upload. It is reset after the
                // try, so it is cleared even when compiling or sending throws.
                MyConvert.Module = true;

                doUploadPPAsync();

              

                // The setup struct sent depends on the device type and must match the branch used
                // in doUploadPPAsync. Types not listed, such as 64D, send nothing.
                switch (_deviceType)
                {
                    case EnumDeviceType._44DA:
                        // The scene number comes from DevManager.CurrentDemo, while the setup
                        // struct comes from this panel's parameter manager.
                        this._mainViewModels.UploadData(DataPack.ToBytes(ParamManagerCollection.DicParamManager[_demoip].TagSetup_44DA), DevManager.CurrentDemo.Device.Scene);
                        break;
                    case EnumDeviceType._6078_PLUS:
                    case EnumDeviceType._6078_PLUS_AEC:
                    case EnumDeviceType.WeiXinMain:
                        this._mainViewModels.UploadData(DataPack.ToBytes(ParamManagerCollection.DicParamManager[_demoip].TagSetup_Normal), DevManager.CurrentDemo.Device.Scene);
                        break;
                    case EnumDeviceType._4AEC:
                        this._mainViewModels.UploadData(DataPack.ToBytes(ParamManagerCollection.DicParamManager[_demoip].TagSetup_4Aec), DevManager.CurrentDemo.Device.Scene);
                        break;

                }
            }
            catch (Exception)
            {
            }

            MyConvert.Module = false;
        }

        /// <summary>
        /// Queued from doUploadPPAsync. Unchecking the toggle raises btn_ModuleEdit_Unchecked,
        /// which clears the edit flags.
        /// </summary>
        void SetPPClosure_1()
        {
            this.btn_edit.IsChecked = false;
        }

        /// <summary>
        /// Muted state: the off rectangle is shown and the on rectangle hidden. OfflineDevs
        /// restores the unmuted pair.
        /// </summary>
        private void btn_muteAll_Checked(object sender, RoutedEventArgs e)
        {
            this.rect_off.Visibility = Visibility.Visible;
            this.rect_on.Visibility = Visibility.Hidden;
        }

        private void btn_muteAll_Unchecked(object sender, RoutedEventArgs e)
        {
            this.rect_off.Visibility = Visibility.Hidden;
            this.rect_on.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Asks for confirmation, then sends the reset command to the address of this device.
        /// </summary>
        private void btn_FacotrySetting_Click(object sender, RoutedEventArgs e)
        {
            PopupWindow w = new PopupWindow();
            string msg = Application.Current.TryFindResource("FactorySet").ToString();               
            if (w.ShowMessage(msg, EnumButtonStyle.YESORNO, EnumMessageType.QUESTION) == EnumDialogResult.YES)
            {
                System.Net.IPAddress targlocalIP = DevManager.Demos[_demoip].Device.IPAddr;
                // On confirmation, a reset command with code 0x04 is sent to the device address.
                CmdManager.ResetToDefaults(_demoip, targlocalIP, new byte[] { 0x04 }, "");
            }
        }

        /// <summary>
        /// Asks for confirmation, then sends the reset command, clears the camera settings and
        /// hides the lock button.
        /// </summary>
        private void Btn_resetToDefaults_Click(object sender, RoutedEventArgs e)
        {
            PopupWindow w = new PopupWindow();
            string msg = Application.Current.TryFindResource("ResetDev").ToString();
           

            if (w.ShowMessage(msg, EnumButtonStyle.YESORNO, EnumMessageType.QUESTION) == EnumDialogResult.YES)//回复出厂设置 ＂是＂
            {
                System.Net.IPAddress targlocalIP = DevManager.Demos[_demoip].Device.IPAddr;
                // This reset sends code 0x02, resets the camera settings of the current parameter
                // manager and hides the lock button.
                CmdManager.ResetToDefaults(_demoip, targlocalIP, new byte[] { 0x02 }, "");
                // The camera settings are reset on the parameter manager named by
                // CurrentParamManager, which is not looked up by this panel's IP.
                ParamManagerCollection.DicParamManager[ParamManagerCollection.CurrentParamManager._demoip].CameraSetting.Reset();
                this.btn_lock_module.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Turns vertical wheel motion into horizontal scrolling for the menu: a positive delta
        /// moves left and a negative delta moves right.
        /// </summary>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer sv = sender as ScrollViewer;
            if (e.Delta > 0)
            {
                // Each wheel notch scrolls the menu two lines sideways; handling the event keeps
                // outer scrollers still.
                sv.LineLeft();sv.LineLeft();                 
            }
            else
            {
                sv.LineRight();sv.LineRight();
            }

            e.Handled = true;      


        }

        private void grid_workcenter_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Left clicks on empty work area stop here and do not reach parent handlers.
            e.Handled = true;
        }

        /// <summary>
        /// Ctrl+C and Ctrl+V copy and paste through the input or output detail view, whichever is
        /// visible. Other keys, and keys pressed without Ctrl, are ignored.
        /// </summary>
        private void us_main_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Ctrl shortcuts are handled. Copy and paste go to the visible detail view,
            // checked with inputs first.
            if ((Keyboard.Modifiers & ModifierKeys.Control) != ModifierKeys.Control)
            {
                return;
            }

            switch (e.Key)
            {
                case Key.C:
                    if (this.inputDetailView != null && this.inputDetailView.Visibility == Visibility.Visible)
                    {
                        this.inputDetailView.OnCopy();
                    }
                    else if (this.output_detailView != null && this.output_detailView.Visibility == Visibility.Visible)
                    {
                        this.output_detailView.OnCopy();
                    }
                    break;
                case Key.V:
                    if (this.inputDetailView != null && this.inputDetailView.Visibility == Visibility.Visible)
                    {
                        this.inputDetailView.OnPaste();
                    }
                    else if (this.output_detailView != null && this.output_detailView.Visibility == Visibility.Visible)
                    {
                        this.output_detailView.OnPaste();
                    }
                    break;
            }
        }
 

        /// <summary>
        /// Shows the CPU and memory load that the device reports, decoded from a raw byte payload
        /// into tag_cpuAndMemoryInfo.
        /// </summary>
        void DspSource_infoGetted(object sender, NetEventArgs e)
        {
            // While module editing is on, device-reported load is ignored so the labels keep the
            // figures computed for the edited layout.
            if (this.btn_edit.IsChecked.Value)
            {
                return;

            }

            // e.obj must be the raw byte array; DataPack.ToStruct maps it onto the struct layout.
            tag_cpuAndMemoryInfo info = (tag_cpuAndMemoryInfo)DataPack.ToStruct((byte[])e.obj, typeof(tag_cpuAndMemoryInfo));

            UpdateCPUAndMemInfo( info.dsp1_cpu, info.dsp2_cpu);
            // Raw DSP memory values are in hundredths of a percent, so 4550 is shown as 45.5%.
            UpdatePrograssforClm(info.dsp1_mem / 100f, info.dsp2_mem / 100f);
        }

        

        /// <summary>
        /// Writes both CPU percentages with default number formatting and colours each one by its
        /// own threshold.
        /// </summary>
        private void UpdateCPUAndMemInfo(double cpu_1,double cpu_2)
        {
            // Default double formatting is used, so a value of 45.5 shows as "45.5%" with no
            // rounding.
            this.label_cpu1.Content = string.Format("{0}%", cpu_1.ToString());
            this.label_cpu2.Content = string.Format("{0}%", cpu_2.ToString());
            // Colours: below 90 green, 90 to below 100 orange, 100 or more red.
            if (cpu_1 < 90)
            {
                this.label_cpu1.Foreground = new SolidColorBrush(Colors.Green);
            }
            else if (cpu_1 >= 90 && cpu_1 < 100)
            {
                this.label_cpu1.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ff9228"));
            }
            else
            {
                this.label_cpu1.Foreground = new SolidColorBrush(Colors.Red);
            }

            if (cpu_2 < 90)
            {
                this.label_cpu2.Foreground = new SolidColorBrush(Colors.Green);
            }
            else if (cpu_2 >= 90 && cpu_2 < 100)
            {
                this.label_cpu2.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ff9228"));
            }
            else
            {
                this.label_cpu2.Foreground = new SolidColorBrush(Colors.Red);
            }

        }

        /// <summary>
        /// Memory counterpart of UpdateCPUAndMemInfo. It takes percentages already scaled by the
        /// caller, from the edit-time estimate or from the device report.
        /// </summary>
        private void UpdatePrograssforClm(double v1,double v2)
        {
            this.label_memory1.Content = string.Format("{0}%", v1.ToString());
            this.label_memory2.Content = string.Format("{0}%", v2.ToString());
            // Same thresholds for memory, with yellow as the middle colour.
            if (v1 < 90)
            {
                this.label_memory1.Foreground = new SolidColorBrush(Colors.Green);
            }
            else if (v1 >= 90 && v1 < 100)
            {
                this.label_memory1.Foreground = new SolidColorBrush(Colors.Yellow);
            }
            else
            {
                this.label_memory1.Foreground = new SolidColorBrush(Colors.Red);
            }

            if (v2 < 90)
            {
                this.label_memory2.Foreground = new SolidColorBrush(Colors.Green);
            }
            else if (v2 >= 90 && v2 < 100)
            {
                this.label_memory2.Foreground = new SolidColorBrush(Colors.Yellow);
            }
            else
            {
                this.label_memory2.Foreground = new SolidColorBrush(Colors.Red);
            }
        }

       

       

        /// <summary>
        /// After confirmation, reloads the device's current scene so the panel and the device agree
        /// again.
        /// </summary>
        private void ReLoadConfig_Click(object sender, RoutedEventArgs e)
        {
            PopupWindow w = new PopupWindow();
            string msg = Application.Current.TryFindResource("msg_reLoad").ToString();
            if (w.ShowMessage(msg, EnumButtonStyle.YESORNO, EnumMessageType.QUESTION) == EnumDialogResult.YES)
            {
                System.Net.IPAddress targlocalIP = DevManager.Demos[_demoip].Device.IPAddr;
                int sence = DevManager.Demos[_demoip].Device.Scene;
                // Level notifications are stopped before the current scene is reloaded on the
                // device.
                CmdManager.CloseLevelNotify(_demoip, DevManager.Demos[_demoip].Device.IPAddr, "");
                CmdManager.LoadSence(_demoip, targlocalIP, sence, "");               
            }
        }

        /// <summary>
        /// Events are dropped first, then the child views. All per-IP registry entries are then
        /// removed, so a new panel for this IP rebuilds them in InitData.
        /// </summary>
        public void Dispose()
        {
            // Events are detached while the per-IP manager still exists, so the per-IP handlers
            // can be removed as well.
            EventCancelBind();
            this._mainViewModels.Dispose();
            if (this.inputDetailView != null)
            {
                this.inputDetailView.Dispose();
            }
            if (this.previewPage != null)
            {
                this.previewPage.Dispose();
            }
            if (this.matrixView != null)
            {
                this.matrixView.Dispose();
            }
            if (this.inputCollectionView != null)
            {
                this.inputCollectionView.Dispose();
            }
            if (this.outputCollectionView != null)
            {
                this.outputCollectionView.Dispose();
            }
            if (this.iNaFc != null)
            {
                this.iNaFc.Dispose();
                this.iNaFc = null;
            }
            // Clearing DataContext detaches the bindings from the view model that was just
            // disposed.
            this.DataContext = null;

            if (HelperCollection.DicMsgManager.ContainsKey(_demoip))
            {
                // The manager is stopped before it is removed, so no further messages reach it.
                HelperCollection.DicMsgManager[_demoip].Stop();
                HelperCollection.DicMsgManager.Remove(_demoip);
            }
            if (UDPCollection.DicUDPHelper.ContainsKey(_demoip))
            {
                UDPCollection.DicUDPHelper[_demoip].UdpEnd();
                UDPCollection.DicUDPHelper.Remove(_demoip);
            }
            if (PlayerViewModel.DicPlayers.ContainsKey(_demoip))
            {
                PlayerViewModel.DicPlayers.Remove(_demoip);
            }
            if (RecorderViewModel.DicRecorders.ContainsKey(_demoip))
            {
                RecorderViewModel.DicRecorders.Remove(_demoip);
            }

            // Value-change handlers are unloaded before the parameter manager is removed from the
            // collection.
            ParamManagerCollection.DicParamManager[_demoip].UnloadValueChanged();
            ParamManagerCollection.DicParamManager.Remove(_demoip);
            DSPParamConfigCollection.DicDSPParamConfig.Remove(_demoip);
            DSPParamConfigCollection.DicModuleConfig.Remove(_demoip);

            if (DevManager.Demos.ContainsKey(_demoip))
            {
                if (DevManager.Demos[_demoip].Device != null)
                {
                    // The device is taken offline before its entry is removed from
                    // DevManager.Demos.
                    DevManager.OfflineDevice(DevManager.Demos[_demoip].Device.IPAddr);
                }
                // The demo entry is removed even when its device is null; OfflineDevice is then
                // skipped.
                DevManager.Demos.Remove(_demoip);
            }

            // The timer is stopped so a pending upload cannot fire after disposal.
            this.PageDataWatcher.Stop();
            this.PageDataWatcher.Dispose();
        }
    }
}
