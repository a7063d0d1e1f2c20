/*
 * Shows one device's main mixer as a grid of toggle buttons, with inputs as columns and outputs as
 * rows, and keeps the grid in step with the mixer model. The device is picked by its IP address
 * and the mixer by a DSP index. The constructor reads the channel counts, builds the grid through
 * dispatcher callbacks, and hooks the model fields and the device's message manager. After that,
 * model changes update button state and gain text, and toggling a button writes the new routing
 * back into the model. Buttons are stored as [input, output], while the model arrays MixMatrix and
 * InputGain are indexed [output, input]. Dispose detaches every hook.
 */
using DSP.Config;
using DSP.Models;
using DSP.Protocol;
using DSP.Theme.Controls;
using DSP.View.UserControls;
using DSP.ViewModels;
using System;
using System.ComponentModel;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace DSP.View.SimpleView {
    /// <summary>
    /// Preview_MainMixer.xaml 的交互逻辑
    /// </summary>
    public partial class Preview_MainMixer : UserControl {

        // 输入/输出通道数
        int totalInput;
        int totalOutput;

        /// <summary>
        /// Selects which main mixer model of the device this view reads and writes through
        /// MainMixerViewModel.MixerModel.
        /// </summary>
        public int DspIndex { get; set; }

        // 下拉菜单控件
        us_translabel MicDeviceMenu = new us_translabel();
        /// <summary>
        /// These instances are kept as fields, rather than created per label, so that
        /// LanguageChanged and CurrentANSTypeChanged can retitle them after CreateInputLabel has
        /// put them in the grid.
        /// </summary>
        us_translabel LineDeviceMenu = new us_translabel();
        us_translabel UsbInDeviceMenu = new us_translabel();
        us_translabel UsbOutDeviceMenu = new us_translabel();
        us_translabel RemoteDeviceMenu = new us_translabel();

        // 切换按钮数组
        private CornerToogleButton[,] btnMixMatrix;

        // 当前选中的按钮
        private CornerToogleButton activedButton;

        /// <summary>
        /// Both styles may be null when the resource is not found; CreateMixButton and the
        /// page-data handler only apply them when they are non-null.
        /// </summary>
        private Style radioStyle;
        private Style ledRadioStyle;

        /// <summary>
        /// Key into every per-device dictionary used here: the parameter config, the parameter
        /// manager and the message manager.
        /// </summary>
        private System.Net.IPAddress devIp;
        private SolidColorBrush le_mixer_txt_highcolor;
        private SolidColorBrush le_mixer_txt_Normalcolor;
        /// <summary>
        /// Index of the auto mixer whose channel state changes AddEvents subscribes to; it is
        /// separate from DspIndex.
        /// </summary>
        private int autoMixerDspIndex;

        /// <summary>
        /// Builds the full grid before the control is loaded, so the config and mixer model for
        /// devIp and dspIndex must already exist in the shared dictionaries.
        /// </summary>
        public Preview_MainMixer(System.Net.IPAddress devIp, int dspIndex, int autoMixerDspIndex, EnumDeviceType deviceType) {
            this.devIp = devIp;
            this.DspIndex = dspIndex;
            this.autoMixerDspIndex = autoMixerDspIndex;
            this.deviceType = deviceType;

            // These initial counts are replaced by TOTALINPUTNUM_MIXER and TOTALOUTPUTNUM_MIXER in
            // InitMainMixPage before the grid is sized.
            totalInput            = DSPParamConfigCollection.DicDSPParamConfig[this.devIp].INITTOTALINPUTNUM_MIXER;
            totalOutput           = DSPParamConfigCollection.DicDSPParamConfig[this.devIp].INITTOTALOUTPUTNUM_MIXER;

            // The styles and brushes are looked up after InitializeComponent so that resources
            // declared in the XAML are visible to TryFindResource.
            InitializeComponent();

            ledRadioStyle = (Style)TryFindResource("ledRadio_Style");
            radioStyle = (Style)TryFindResource("radio_style");

            le_mixer_txt_highcolor = (SolidColorBrush)TryFindResource("le_mixer_txt_highcolor");
            le_mixer_txt_Normalcolor = (SolidColorBrush)TryFindResource("le_mixer_txt_Normalcolor");

            le_mixer_txt_highcolor.Freeze();
            le_mixer_txt_Normalcolor.Freeze();

            InitMainMixPage();

            // The language handler is attached on Loaded and detached on Unloaded, so a control
            // that is unloaded and reloaded holds exactly one subscription.
            this.Loaded += Preview_MainMixer_Loaded;
            this.Unloaded += Preview_MainMixer_Unloaded;

        }

        private void Preview_MainMixer_Unloaded(object sender, RoutedEventArgs e) {

            CommonMsgManager.LanguageChanged -= LanguageChanged;

        }

        private void Preview_MainMixer_Loaded(object sender, RoutedEventArgs e) {

            CommonMsgManager.LanguageChanged += LanguageChanged;

        }

        /// <summary>
        /// The field initializer runs before the constructor body, so the deviceType argument
        /// passed to the constructor replaces this default.
        /// </summary>
        DSP.Config.EnumDeviceType deviceType = DSP.Config.EnumDeviceType.DSP6060;

        /// <summary>
        /// Also called again on every TopParamSetted. The events are attached first, then the
        /// counts are refreshed, so the grid builder sizes or resizes with the current totals.
        /// </summary>
        private void InitMainMixPage() {

            AddEvents();
            totalInput = DSPParamConfigCollection.DicDSPParamConfig[devIp].TOTALINPUTNUM_MIXER;
            totalOutput = DSPParamConfigCollection.DicDSPParamConfig[devIp].TOTALOUTPUTNUM_MIXER;
            Current_Gird_UIElement_Gains();
        }
        /// <summary>
        /// Every subscription removes the handler before adding it. Repeated calls therefore leave
        /// one subscription each, because delegates built from the same method and target compare
        /// equal. Any exception, such as a missing dictionary key, is swallowed and leaves the
        /// remaining hooks unattached.
        /// </summary>
        void AddEvents() {

            try {
                PropertyChangedEventHandler handle = new PropertyChangedEventHandler(Handle_MixMatrix);
                PropertyChangedEventHandler handleMixerGain = new PropertyChangedEventHandler(Handle_Mixer_Gain_byChan);

                for (int i = 0; i < MainMixerViewModel.MixerModel(devIp, DspIndex).CompileFiledList.Count; i++) {


                    // Only the matrix routing field and the input gain field of the compiled field
                    // list get handlers; all other fields are ignored.
                    if (MainMixerViewModel.MixerModel(devIp, DspIndex).CompileFiledList[i].FieldInfo.FieldName == "MIXERMSG_OBJ_MIXMATRIX") {
                        MainMixerViewModel.MixerModel(devIp, DspIndex).CompileFiledList[i].Value.PropertyChanged -= handle;

                        MainMixerViewModel.MixerModel(devIp, DspIndex).CompileFiledList[i].Value.PropertyChanged += handle;
                    }
                    else if (MainMixerViewModel.MixerModel(devIp, DspIndex).CompileFiledList[i].FieldInfo.FieldName == "MIXERMSG_OBJ_INPUTGAIN") {
                        MainMixerViewModel.MixerModel(devIp, DspIndex).CompileFiledList[i].Value.PropertyChanged -= handleMixerGain;

                        MainMixerViewModel.MixerModel(devIp, DspIndex).CompileFiledList[i].Value.PropertyChanged += handleMixerGain;
                    }


                }

                HelperCollection.DicMsgManager[devIp].TopParamSetted -= Preview_MainMixer_TopParamSetted;
                HelperCollection.DicMsgManager[devIp].TopParamSetted += Preview_MainMixer_TopParamSetted;

                DSP.Models.AutoMixer autoMixer = AutoMixerViewModel.MixerModel(devIp, autoMixerDspIndex);

                // Only a sharing auto mixer has its per-channel items watched. Gating and other
                // types attach nothing.
                if (autoMixer != null) {
                    switch (autoMixer.AMType) {
                        case eproc_type.PROC_AUTOMIXER:
                            DSP.Models.SharingMixer sa = autoMixer.AmData as DSP.Models.SharingMixer;

                            if (sa != null) {
                                foreach (DSP.Models.ChanAutoMixer item in sa.ChanAutoMixerList) {
                                    item.PropertyChanged -= item_PropertyChanged;
                                    item.PropertyChanged += item_PropertyChanged;
                                }
                            }
                            break;

                        case eproc_type.PROC_GATING_AUTOMIXER:
                            break;

                        default:
                            break;
                    }
                }


                HelperCollection.DicMsgManager[devIp].MainMixerPageDataSetted -= Preview_MainMixer_MainMixerPageDataSetted;
                HelperCollection.DicMsgManager[devIp].MainMixerPageDataSetted += Preview_MainMixer_MainMixerPageDataSetted;

                HelperCollection.DicMsgManager[devIp].CurrentANSTypeChanged -= Preview_MainMixer_CurrentANSTypeChanged;
                HelperCollection.DicMsgManager[devIp].CurrentANSTypeChanged += Preview_MainMixer_CurrentANSTypeChanged;


                HelperCollection.DicMsgManager[devIp].MainMixered -= Preview_MainMixer_MainMixered;
                HelperCollection.DicMsgManager[devIp].MainMixered += Preview_MainMixer_MainMixered;

            }
            catch (Exception) { }
        }

        /// <summary>
        /// Reacts only to a completed mix message, and clears onDemand on the UI thread so that
        /// button Checked and Unchecked events write to the model again.
        /// </summary>
        void Preview_MainMixer_MainMixered(object sender, NetEventArgs e) {
            if (e.result != strCode.Complete)
                return;

            this.Dispatcher.BeginInvoke(new Action(() => {
                onDemand = false;
            }));
        }

        /// <summary>
        /// The sender carries the new processing type as an eproc_type. Types other than ANS and
        /// FSAFC leave the remote column title unchanged.
        /// </summary>
        void Preview_MainMixer_CurrentANSTypeChanged(object sender, NetEventArgs e) {
            eproc_type procType = (eproc_type)sender;

            switch (procType) {
                case eproc_type.PROC_ANS:

                    RemoteDeviceMenu.Title = TryFindResource("AcousticEcho_Cancellation").ToString();

                    break;
                case eproc_type.PROC_FSAFC:
                    RemoteDeviceMenu.Title = TryFindResource("fsafc_title").ToString();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Mirrors AddEvents by removing every handler it adds, plus the language handler.
        /// Exceptions are swallowed, so a failure part way through leaves the later hooks attached.
        /// </summary>
        private void UninstallBinding() {
            try {
                PropertyChangedEventHandler handle = new PropertyChangedEventHandler(Handle_MixMatrix);
                PropertyChangedEventHandler handleMixerGain = new PropertyChangedEventHandler(Handle_Mixer_Gain_byChan);

                for (int i = 0; i < MainMixerViewModel.MixerModel(devIp, DspIndex).CompileFiledList.Count; i++) {

                    if (MainMixerViewModel.MixerModel(devIp, DspIndex).CompileFiledList[i].FieldInfo.FieldName == "MIXERMSG_OBJ_MIXMATRIX") {

                        MainMixerViewModel.MixerModel(devIp, DspIndex).CompileFiledList[i].Value.PropertyChanged -= handle;

                    }
                    else if (MainMixerViewModel.MixerModel(devIp, DspIndex).CompileFiledList[i].FieldInfo.FieldName == "MIXERMSG_OBJ_INPUTGAIN") {
                        MainMixerViewModel.MixerModel(devIp, DspIndex).CompileFiledList[i].Value.PropertyChanged -= handleMixerGain;

                    }
                }

                HelperCollection.DicMsgManager[devIp].TopParamSetted -= Preview_MainMixer_TopParamSetted;

                DSP.Models.AutoMixer autoMixer = AutoMixerViewModel.MixerModel(devIp, autoMixerDspIndex);

                if (autoMixer != null) {
                    switch (autoMixer.AMType) {
                        case eproc_type.PROC_AUTOMIXER:
                            DSP.Models.SharingMixer sa = autoMixer.AmData as DSP.Models.SharingMixer;
                            if (sa != null)
                                foreach (DSP.Models.ChanAutoMixer item in sa.ChanAutoMixerList) {
                                    item.PropertyChanged -= item_PropertyChanged;
                                }

                            break;

                        case eproc_type.PROC_GATING_AUTOMIXER:
                            break;

                        default:
                            break;
                    }
                }

                CommonMsgManager.LanguageChanged -= LanguageChanged;
                HelperCollection.DicMsgManager[devIp].MainMixerPageDataSetted -= Preview_MainMixer_MainMixerPageDataSetted;
                HelperCollection.DicMsgManager[devIp].CurrentANSTypeChanged -= Preview_MainMixer_CurrentANSTypeChanged;
                HelperCollection.DicMsgManager[devIp].MainMixered -= Preview_MainMixer_MainMixered;

            }
            catch (Exception) { }
        }

        /// <summary>
        /// Callers must invoke this when the view is discarded. The per-device message manager and
        /// model fields hold delegates to this control and would keep it reachable otherwise.
        /// </summary>
        public void Dispose() {
            UninstallBinding();
        }

        /// <summary>
        /// Runs on the UI thread. The remote column title follows the AEC model's current type only
        /// when the device has an ANS module; without one it keeps its previous text.
        /// </summary>
        void LanguageChanged(object sender, NetEventArgs e) {

            this.Dispatcher.BeginInvoke(new Action(() => {
                MicDeviceMenu.Title = this.TryFindResource("MicDevice").ToString();
                LineDeviceMenu.Title = this.TryFindResource("LineDevice").ToString();
                UsbInDeviceMenu.Title = this.TryFindResource("LineDevice").ToString() + "-USB-In";
                UsbOutDeviceMenu.Title = this.TryFindResource("LineDevice").ToString() + "-USB-Out";

                DspModule ansModule = DSPParamConfigCollection.GetDspModule(this.devIp, EnumDspType.ANS);
                if (ansModule != null) {
                    DSP.Models.AEC aec = ANSViewModel.ANSModel(this.devIp, ansModule.DspIndex);
                    RemoteDeviceMenu.Title = aec.CurrentType == eproc_type.PROC_FSAFC ? this.TryFindResource("fsafc_title").ToString() : this.TryFindResource("AcousticEcho_Cancellation").ToString();
                }

            }));


        }

        /// <summary>
        /// The field's first item index is a flat index laid out as output * inputs + input. With 8
        /// inputs and index 19, x = 19 % 8 = 3 (input) and y = 2 (output), so button [3, 2] is
        /// updated.
        /// </summary>
        void Handle_MixMatrix(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            try {
                INotifyValue notifyValue = sender as INotifyValue;

                if (ParamManagerCollection.DicParamManager[devIp].NotifyValueDic.ContainsKey(notifyValue)) {
                    int x = ParamManagerCollection.DicParamManager[devIp].NotifyValueDic[notifyValue].FieldInfo.ItemIndexs[0] % DSPParamConfigCollection.DicDSPParamConfig[devIp].TOTALINPUTNUM_MIXER;
                    int y = (int)Math.Floor((double)ParamManagerCollection.DicParamManager[devIp].NotifyValueDic[notifyValue].FieldInfo.ItemIndexs[0] / DSPParamConfigCollection.DicDSPParamConfig[devIp].TOTALINPUTNUM_MIXER);

                    // Buttons are created by queued dispatcher callbacks, so a notification can
                    // arrive before its cell exists; those updates are dropped.
                    if (btnMixMatrix[x, y] == null)
                        return;

                    // Out-of-range indexes and non-bool values throw and are swallowed by the
                    // catch below.
                    btnMixMatrix[x, y].IsChecked = (bool)notifyValue.Value;
                }
            }
            catch (Exception) {

            }
        }

        void item_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {

            // Only the channel mixer state property triggers a refresh; other property changes on
            // the auto mixer channel are ignored.
            if (e.PropertyName == "ChanMixerState_REG_CHxxMIXERSTATE") {
                SetAutoMixMatrix();
            }

        }

        /// <summary>
        /// Here the flat index is split the other way round: x is the output row and y the input
        /// column. With 8 inputs and index 19, x = 2 and y = 3, and the text goes to button [3, 2].
        /// </summary>
        private void Handle_Mixer_Gain_byChan(object sender, System.ComponentModel.PropertyChangedEventArgs e) {

            try {
                INotifyValue notifyValue = sender as INotifyValue;

                if (ParamManagerCollection.DicParamManager[devIp].NotifyValueDic.ContainsKey(notifyValue)) {
                    DSP.Models.MainMixer mixModel = MainMixerViewModel.MixerModel(devIp, DspIndex);


                    int x = (ParamManagerCollection.DicParamManager[devIp].NotifyValueDic[notifyValue].FieldInfo.ItemIndexs[0]) / DSPParamConfigCollection.DicDSPParamConfig[devIp].TOTALINPUTNUM_MIXER;
                    int y = (int)Math.Floor((double)(ParamManagerCollection.DicParamManager[devIp].NotifyValueDic[notifyValue].FieldInfo.ItemIndexs[0]) % DSPParamConfigCollection.DicDSPParamConfig[devIp].TOTALINPUTNUM_MIXER);

                    if (mixModel.DicListGain.ContainsKey(x)) {
                        // The raw value is a boxed Int16 in hundredths. For example, 350 becomes a
                        // gain of 3.5.
                        mixModel.DicListGain[x][y].Gain = (Int16)notifyValue.Value / 100.0f;
                    }

                    if (mixModel.InputGain.GetLength(0) > x && mixModel.InputGain.GetLength(1) > y) {
                        // The displayed text is taken from the InputGain model entry rounded to
                        // one decimal, not from the raw notification. A rounded gain of zero
                        // clears the button text.
                        double gain = Math.Round(MainMixerViewModel.MixerModel(devIp, DspIndex).InputGain[x, y].Value / 100.0f, 1);
                        CornerToogleButton button = btnMixMatrix[y, x];
                        if (gain != 0.0) {
                            button.Content = gain.ToString();
                        }
                        else {
                            button.Content = string.Empty;
                        }
                    }
                }
            }
            catch (Exception) {

            }

        }

        void SetAutoMixMatrix() {
        }

        /// <summary>
        /// Clears and republishes the page data, re-runs the page setup (rehooking handlers and
        /// refreshing the grid), and then reloads the mixer model from the setup structure that
        /// matches the device type. Device types with no case here reload nothing.
        /// </summary>
        void Preview_MainMixer_TopParamSetted(object sender, NetEventArgs e) {
            ReArrangeChanels();
            InitMainMixPage();

            switch (deviceType) {
                case EnumDeviceType.DSP3636:
                case EnumDeviceType.DSP1616:
                case EnumDeviceType.DSP6060:
                    DSP.Protocol.DataStructs.tag_setup setupNormal = ParamManagerCollection.DicParamManager[devIp].TagSetup_Normal;
                    MainMixerViewModel.MixerModel(devIp, DspIndex).FillParams(setupNormal.mainmixer);
                    break;
                case EnumDeviceType.DSP4AEC:
                    DSP.Protocol.DataStructs_4aec.tag_setup setup4Aec = ParamManagerCollection.DicParamManager[devIp].TagSetup_4Aec;
                    MainMixerViewModel.MixerModel(devIp, DspIndex).FillParams(setup4Aec.mainmixer);
                    break;
                case EnumDeviceType.DSP64D:
                    DSP.Protocol.DataStructs_64D.tag_setup setup64D = ParamManagerCollection.DicParamManager[devIp].TagSetup_64D;
                    MainMixerViewModel.MixerModel(devIp, DspIndex).FillParams(setup64D.mainmixer);
                    break;
                case EnumDeviceType.DSP44DA:
                    DSP.Protocol.DataStructs_44DA.tag_setup setup44DA = ParamManagerCollection.DicParamManager[devIp].TagSetup_44DA;
                    MainMixerViewModel.MixerModel(devIp, DspIndex).FillParams(setup44DA.mainmixer);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// On the first call this builds the grid; on later calls it reuses the button array at its
        /// first size and only refreshes content and cell sizes. Any active button is deactivated
        /// first.
        /// </summary>
        void Current_Gird_UIElement_Gains() {
            if (activedButton != null) {
                activedButton.IsActived = false;
            }

            // Each used column gets an equal star share. For example, 8 inputs give 12.5* per
            // column.
            float preWidth = 100f / totalInput;
            float preHeight = 100f / totalOutput;

            // Each Parallel.For returns only after all its iterations have posted their work, so
            // all column definitions are queued before the rows, the rows before the labels, and
            // the labels before the buttons. The order within one group is not fixed, which is
            // harmless because each callback targets its own index.
            if (btnMixMatrix == null) {
                btnMixMatrix = new CornerToogleButton[totalInput, totalOutput];

                Parallel.For(0, totalInput, i => {
                    this.Dispatcher.BeginInvoke(new Action(() => {
                        gridMain.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(preWidth, GridUnitType.Star) });
                    }));
                });
                Parallel.For(0, totalOutput, i => {
                    this.Dispatcher.BeginInvoke(new Action(() => {
                        gridMain.RowDefinitions.Add(new RowDefinition());
                    }));
                });
                Parallel.For(0, totalInput, i => {
                    this.Dispatcher.BeginInvoke(new Action(() => CreateInputLabel(i)));
                });
                Parallel.For(0, totalOutput, i => {
                    this.Dispatcher.BeginInvoke(new Action(() => CreateOutputLabel(i)));
                });
                Parallel.For(0, totalInput, i => {
                    Parallel.For(0, totalOutput, j => {
                        this.Dispatcher.BeginInvoke(new Action(() => CreateMixButton(i, j)));
                    });
                });
            }
            else {
                try {
                    DSP.Models.MainMixer mixModel = MainMixerViewModel.MixerModel(devIp, DspIndex);
                    // The outer loop walks inputs and the inner loop walks outputs, reading
                    // InputGain[output, input] for button [input, output]. A null button ends the
                    // inner loop for that column, because buttons may not have been created yet.
                    for (int i = 0; i < mixModel.InputGain.GetLength(1); i++) {
                        for (int j = 0; j < mixModel.InputGain.GetLength(0); j++) {
                            if (btnMixMatrix[i, j] == null) {
                                break;
                            }
                            btnMixMatrix[i, j].IsChecked = false;
                            // The gain here is not rounded, unlike in Handle_Mixer_Gain_byChan. A
                            // raw value of 1234 shows as 12.34.
                            double gain = MainMixerViewModel.MixerModel(devIp, DspIndex).InputGain[j, i].Value / 100f;
                            if (gain != 0) {
                                btnMixMatrix[i, j].Content = string.Format("{0}", gain.ToString());
                            }
                            else {
                                btnMixMatrix[i, j].Content = string.Empty;
                            }
                        }
                    }

                    // The button array keeps its first size, so columns beyond the current input
                    // count are collapsed to zero pixels instead of removed. This assumes gridMain
                    // has as many column definitions as the array's first dimension.
                    for (int col = 0; col < btnMixMatrix.GetLength(0); col++) {
                        if (col < totalInput) {
                            gridMain.ColumnDefinitions[col].Width = new GridLength(preWidth, GridUnitType.Star);
                        }
                        else {
                            gridMain.ColumnDefinitions[col].Width = new GridLength(0, GridUnitType.Pixel);
                        }
                    }

                    // Rows get the same treatment as columns, using the current output count.
                    for (int row = 0; row < btnMixMatrix.GetLength(1); row++) {
                        if (row < totalOutput) {
                            gridMain.RowDefinitions[row].Height = new GridLength(preHeight, GridUnitType.Star);
                        }
                        else {
                            gridMain.RowDefinitions[row].Height = new GridLength(0, GridUnitType.Pixel);
                        }
                    }
                }
                catch (Exception) {
                }
            }
        }

        /// <summary>
        /// Labels follow the channel model's ChanName one way, so a renamed channel updates its
        /// header without code here.
        /// </summary>
        Binding CreateNameBinding(object source) {
            return new Binding() {
                Source = source,
                Path = new PropertyPath("ChanName"),
                Mode = BindingMode.OneWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
        }

        /// <summary>
        /// Places the header for input column i in row 0. The last few columns are fixed, named
        /// slots that depend on the device type, and the others bind to channel names. For DSP44DA
        /// with 10 inputs, columns 0 to 3 bind names, 4 is the mic menu, 5 and 6 are Input-A and
        /// Input-B, 7 and 8 are the USB menus, and 9 is the remote menu.
        /// </summary>
        void CreateInputLabel(int i) {
            us_translabel label = new us_translabel();

            // Device types not listed here get an untitled label.
            switch (deviceType) {
                case EnumDeviceType.DSP44DA:
                    if (i == totalInput - 6) {
                        // The shared menu instance replaces the fresh label, so later title
                        // updates reach the label that is actually in the grid.
                        label = MicDeviceMenu;
                        label.Title = TryFindResource("MicDevice").ToString();
                    }
                    else if (i == totalInput - 5) {
                        label.Title = "Input-A";
                    }
                    else if (i == totalInput - 4) {
                        label.Title = "Input-B";
                    }
                    else if (i == totalInput - 3) {
                        label = UsbInDeviceMenu;
                        label.Title = TryFindResource("LineDevice").ToString() + "-USB-In";
                        label.Name = "lb_usb_in";
                    }
                    else if (i == totalInput - 2) {
                        label = UsbOutDeviceMenu;
                        label.Title = TryFindResource("LineDevice").ToString() + "-USB-Out";
                        label.Name = "lb_usb_out";
                    }
                    else if (i == totalInput - 1) {
                        label = RemoteDeviceMenu;
                        label.Title = TryFindResource("AcousticEcho_Cancellation").ToString();
                    }
                    else {
                        BindingOperations.SetBinding(label, us_translabel.TitleProperty, CreateNameBinding(InputViewModel.InputModel(devIp).ChanInputList[i]));
                    }
                    break;
                case EnumDeviceType.DSP3636:
                case EnumDeviceType.DSP6060:
                    if (i == totalInput - 4) {
                        label = MicDeviceMenu;
                        label.Title = TryFindResource("MicDevice").ToString();
                    }
                    else if (i == totalInput - 3) {
                        label.Title = "Reference";
                    }
                    else if (i == totalInput - 2) {
                        label = LineDeviceMenu;
                        label.Title = TryFindResource("LineDevice").ToString();
                        label.Name = "lb_line";
                    }
                    else if (i == totalInput - 1) {
                        label = RemoteDeviceMenu;
                        label.Title = TryFindResource("AcousticEcho_Cancellation").ToString();
                    }
                    else {
                        BindingOperations.SetBinding(label, us_translabel.TitleProperty, CreateNameBinding(InputViewModel.InputModel(devIp).ChanInputList[i]));
                    }
                    break;
                case EnumDeviceType.DSP64D:
                    BindingOperations.SetBinding(label, us_translabel.TitleProperty, CreateNameBinding(InputViewModel.InputModel(devIp).ChanInputList[i]));
                    break;
                default:
                    break;
            }

            // This runs for every label, so any name set in the switch above ends as lb_input_
            // followed by the index.
            label.Name = "lb_input_" + i.ToString();
            Grid.SetRow(label, 0);
            Grid.SetColumn(label, i);
            gridMain.Children.Add(label);
        }

        /// <summary>
        /// Places the header for output row i in column 0. It is added to the grid before its
        /// content is decided.
        /// </summary>
        void CreateOutputLabel(int i) {
            Label label = new Label();
            label.HorizontalAlignment = HorizontalAlignment.Center;
            label.VerticalAlignment = VerticalAlignment.Center;
            label.Name = "lb_output_" + i.ToString();
            label.Padding = new Thickness(0);
            Grid.SetRow(label, i);
            Grid.SetColumn(label, 0);
            gridMain.Children.Add(label);

            switch (deviceType) {
                case EnumDeviceType.DSP44DA:
                    // On DSP44DA the last row is Output-A and the one before it is Output-B.
                    if (i == totalOutput - 1) {
                        label.Content = "Output-A";
                    }
                    else if (i == totalOutput - 2) {
                        label.Content = "Output-B";
                    }
                    else {
                        BindingOperations.SetBinding(label, ContentControl.ContentProperty, CreateNameBinding(OutputViewModel.OutputModel(devIp).ChanOutputList[i]));
                        label.HorizontalAlignment = HorizontalAlignment.Center;
                    }
                    break;
                case EnumDeviceType.DSP3636:
                case EnumDeviceType.DSP6060:
                    // On DSP3636 and DSP6060 only the last output row is fixed, as Reference; the
                    // other rows bind to channel names.
                    if (i == totalOutput - 1) {
                        label.Content = "Reference";
                    }
                    else {
                        BindingOperations.SetBinding(label, ContentControl.ContentProperty, CreateNameBinding(OutputViewModel.OutputModel(devIp).ChanOutputList[i]));
                        label.HorizontalAlignment = HorizontalAlignment.Center;
                    }
                    break;
                case EnumDeviceType.DSP64D:
                    BindingOperations.SetBinding(label, ContentControl.ContentProperty, CreateNameBinding(OutputViewModel.OutputModel(devIp).ChanOutputList[i]));
                    label.HorizontalAlignment = HorizontalAlignment.Center;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Creates the button for input i and output j at column i and row j, and records it in
        /// btnMixMatrix so the model handlers can find it. The Tag holds { input, output } for the
        /// mouse and check handlers.
        /// </summary>
        void CreateMixButton(int i, int j) {
            CornerToogleButton button = new CornerToogleButton();
            button.Tag = new int[] { i, j };
            button.MouseEnter += MixButton_MouseEnter;
            button.MouseLeave += MixButton_MouseLeave;
            button.Checked += MixButton_Checked;
            button.Unchecked += MixButton_Unchecked;
            button.PreviewMouseUp += MixButton_PreviewMouseUp;
            button.CheckedForeground = new SolidColorBrush(Colors.Black);

            if (radioStyle != null) {
                button.Style = radioStyle;
            }

            button.Margin = new Thickness(0);
            gridMain.Children.Add(button);
            Grid.SetRow(button, j);
            Grid.SetColumn(button, i);
            btnMixMatrix[i, j] = button;

            // The model arrays are read as [output, input], which is the transpose of the button
            // index.
            button.IsChecked = MainMixerViewModel.MixerModel(devIp, DspIndex).MixMatrix[j, i].Value;
            // Gain is stored in hundredths. For example, 250 is shown as 2.5, and a zero gain
            // leaves the button blank.
            double gain = MainMixerViewModel.MixerModel(devIp, DspIndex).InputGain[j, i].Value / 100f;
            button.Padding = new Thickness(0);

            if (gain != 0) {
                button.Content = string.Format("{0}", gain.ToString());
            }
            else {
                button.Content = string.Empty;
            }
        }

        /// <summary>
        /// A right-click marks the button as active and deactivates the previous one, so at most
        /// one button stays active. Right-clicking the button that is already active leaves it
        /// inactive, because the reset of the previous button runs after the set.
        /// </summary>
        private void MixButton_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            if (e.ChangedButton == MouseButton.Right) {
                CornerToogleButton button = sender as CornerToogleButton;
                if (button != null) {
                    int[] index = (int[])button.Tag;
                    if (index != null && index.Length == 2) {
                        button.IsActived = true;
                        if (activedButton != null) {
                            activedButton.IsActived = false;
                        }
                        activedButton = button;
                    }
                }
            }
        }

        /// <summary>
        /// While onDemand is set, check changes update only the button and are not written to the
        /// model.
        /// </summary>
        private void MixButton_Unchecked(object sender, RoutedEventArgs e) {
            if (onDemand)
                return;
            CornerToogleButton button = sender as CornerToogleButton;
            SetMixMatrixValue(button, false);
        }

        private void MixButton_Checked(object sender, RoutedEventArgs e) {
            if (onDemand)
                return;
            CornerToogleButton button = sender as CornerToogleButton;
            SetMixMatrixValue(button, true);
        }

        /// <summary>
        /// Writes to MixMatrix[output, input] only when the model exists and both indexes are
        /// inside its bounds; otherwise the click changes only the button.
        /// </summary>
        private void SetMixMatrixValue(CornerToogleButton button, bool value) {
            if (button != null) {
                int[] index = (int[])button.Tag;
                if (index != null && index.Length == 2) {
                    int input = index[0];
                    int output = index[1];
                    DSP.Models.MainMixer mixModel = MainMixerViewModel.MixerModel(devIp, DspIndex);
                    if (mixModel != null && mixModel.MixMatrix.GetLength(0) > output && mixModel.MixMatrix.GetLength(1) > input) {
                        MainMixerViewModel.MixerModel(devIp, DspIndex).MixMatrix[output, input].Value = value;
                    }
                }
            }
        }

        private void MixButton_MouseLeave(object sender, MouseEventArgs e) {
            CornerToogleButton button = sender as CornerToogleButton;
            if (button != null) {
                SetCrossHighlight(button, false);
            }
        }

        private void MixButton_MouseEnter(object sender, MouseEventArgs e) {
            CornerToogleButton button = sender as CornerToogleButton;
            if (button != null) {
                SetCrossHighlight(button, true);
            }
        }

        /// <summary>
        /// Highlights every button in the hovered button's row (the same output) and in its column
        /// (the same input), giving a cross centred on the button.
        /// </summary>
        private void SetCrossHighlight(CornerToogleButton button, bool isHighlight) {
            if (button != null) {
                int[] index = (int[])button.Tag;
                if (index != null && index.Length == 2) {
                    int input = index[0];
                    int output = index[1];
                    for (int i = 0; i < btnMixMatrix.GetLength(0); i++) {
                        btnMixMatrix[i, output].IsHighlight = isHighlight;
                    }
                    for (int j = 0; j < btnMixMatrix.GetLength(1); j++) {
                        btnMixMatrix[input, j].IsHighlight = isHighlight;
                    }
                }
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
        }

        private void Preview_MainMixer_PreviewMouseDown(object sender, MouseButtonEventArgs e) {
        }

        /// <summary>
        /// A mouse-down anywhere except the named gain-editing elements deactivates the active
        /// button.
        /// </summary>
        private void Preview_MainMixer_MouseDown(object sender, MouseButtonEventArgs e) {
            FrameworkElement element = e.Source as FrameworkElement;
            if (element.Name != "gainPopup" && element.Name != "gainSlider" && element.Name != "gainText" && element.Name != "gainPanel") {
                if (activedButton != null) {
                    activedButton.IsActived = false;
                }
            }
        }

        private void twoRadioBtns_Checked(object sender, RoutedEventArgs e) {


        }


        /// <summary>
        /// Isloading is only set by the size handler here. onDemand gates whether button check
        /// events reach the model.
        /// </summary>
        bool Isloading = false;
        bool onDemand = false;
        /// <summary>
        /// Every size change clears and republishes the device's main mixer page data.
        /// </summary>
        private void Preview_MainMixer_SizeChanged(object sender, SizeChangedEventArgs e) {
            Isloading = true;

            ReArrangeChanels();
        }

        /// <summary>
        /// The page-data list is shared per device. Clearing it and raising the notification
        /// re-runs the page-data handler of this view and of any other view subscribed to the same
        /// device.
        /// </summary>
        void ReArrangeChanels() {
            ParamManagerCollection.DicParamManager[devIp].ListMainMixerPageData.Clear();
            HelperCollection.DicMsgManager[devIp].Notify_MainMixerPageDataSetted();
        }

        /// <summary>
        /// The list is read inside a dispatcher callback, so it is walked on the UI thread after
        /// this handler returns, and reflects the list's contents at that moment.
        /// </summary>
        void Preview_MainMixer_MainMixerPageDataSetted(object sender, NetEventArgs e) {


            try {
                this.Dispatcher.BeginInvoke(new Action(() => {
                    foreach (PageData data in ParamManagerCollection.DicParamManager[devIp].ListMainMixerPageData) {
                        MyRadioButton radioButton = new MyRadioButton();

                        string str = string.Empty;
                        // The range is shown 1-based and padded to two digits. For example,
                        // StartIndex 0 and EndIndex 7 give "01 - 08", and 10 to 15 give "11 - 16".
                        if (data.StartIndex + 1 < 10)
                            str = "0";
                        str += (data.StartIndex + 1).ToString();
                        str += " - ";
                        if (data.EndIndex + 1 < 10)
                            str += "0";
                        str += (data.EndIndex + 1).ToString();

                        TextBlock tb = new TextBlock();
                        tb.Text = str;
                        tb.FontSize = 11;

                        radioButton.Content = tb;

                        radioButton.Height = 50;

                        radioButton.Width = 20;

                        //=================LED setting==================
                        if (ledRadioStyle != null) {
                            radioButton.Style = ledRadioStyle;
                        }
                        //==============================================

                        radioButton.Margin = new Thickness(0, 10, 0, 0);
                        // The Tag keeps the zero-based start index of the page for the click
                        // handler.
                        radioButton.Tag = data.StartIndex;

                        radioButton.Click += twoRadioBtns_Checked;
                    }
                }));
            }
            catch (Exception) {
            }
        }
    }
}
