/*
 * Shows the preview page for one DSP device, identified by its IP address. The page holds input
 * and output preview controls, buttons that open the matrix, automixer, dynamic gain and ANS
 * modules, and a scene combobox with save and upload menus. The constructor stores the device IP
 * and type, then subscribes to the device's MsgManager events and the shared
 * CommonMsgManager.SceneChanged event. It then builds the sub-views, fills default scene names and
 * sizes the grid for the device type. Scene-change events ask the user for confirmation and return
 * the answer in the event args' tag fields, while name-change events rebuild PresetList and both
 * context menus. The owner must call Dispose to detach the handlers and must set _mainViewModels
 * before any scene save, upload or refresh handler runs.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Net;
using DSP.View.UserControls;
using DSP.Config;
using DSP.ViewModels;
using DSP.Protocol;
using DSP.Theme.Controls.Dialogs;
using DSP.View.Dialogs;
using System.ComponentModel;
using DSP.Common;
using DSP.Models;

using SimpleMvvmToolkit;
using PreviewParam = DSP.Protocol.PreviewParam;

namespace DSP.View.SimpleView
{
    /// <summary>
    /// page_preview.xaml 的互動邏輯
    /// </summary>
    public partial class page_preview : UserControl
    {
        #region 數據成員

        /// <summary>
        /// Key for every per-device lookup on this page: HelperCollection.DicMsgManager,
        /// DSPParamConfigCollection, ParamManagerCollection and DevManager.Demos.
        /// </summary>
        private IPAddress mSelfDevIp;
        /// <summary>
        /// Selects the grid layout in the constructor and the number of default scenes: 8 for
        /// PBM1616_FAMILY and 16 for all other types.
        /// </summary>
        private EnumDeviceType mSelfDevType;

        /// <summary>
        /// Never assigned in this class, but MenuDeod, EditSenceName, the scene menu handlers and
        /// the combobox reselect path all dereference it.
        /// </summary>
        public MainViewModels _mainViewModels; //讀取model_AMX 狀態

        /// <summary>
        /// Index of the scene the page treats as current. sence_changed compares it with the
        /// combobox selection and restores it when the user declines a switch. Only EditSenceName
        /// updates it, copying the combobox selection after selecting _mainViewModels.Sence.
        /// </summary>
        private int _sence = 0;
        /// <summary>
        /// Created in InitSubView and disposed in Dispose.
        /// </summary>
        private UserControls.InputPreviewParam input_preview_param;
        private UserControls.OutputPreviewParam output_preview_param;
        /// <summary>
        /// 場景名稱集合
        /// </summary>
        public Dictionary<int, string> PresetList = new Dictionary<int, string>();
        /// <summary>
        /// 場景沒改變
        /// </summary>
        private Boolean isNoChangeSence = true;

        #endregion 數據成員

        #region 事件及代理

        #endregion 事件及代理

        #region 構造函數

        /// <summary>
        /// 預覽頁面初始化構造函數
        /// </summary>
        /// <param name="devIp">設備Ip地址</param>
        /// <param name="deviceType">設備類型</param>
        public page_preview(IPAddress devIp, EnumDeviceType deviceType)
        {
            // Both fields must be set before InitEvent and InitSubView, because those methods read
            // them.
            mSelfDevIp = devIp;
            mSelfDevType = deviceType;
            InitializeComponent();            

            // Subscribes before the sub-views exist, so the mask and scene handlers are attached
            // as early as possible.
            InitEvent();


            // 初始化子控件
            InitSubView();

            // Runs only once, because it calls PresetList.Add with keys starting at 0 and
            // Dictionary.Add throws on a duplicate key.
            InitClassicPreview();
            // DDM1616_FAMILY widens the second main column to 300 px. PBM1616_FAMILY leaves the
            // columns alone and collapses the first two rows of grid_module to zero height. Every
            // other type sets the second column to 200 px.
            switch (deviceType)
            {
                case EnumDeviceType.DDM1616_FAMILY:
                    grid_main.ColumnDefinitions[1].Width = new GridLength(300, GridUnitType.Pixel);
                    break;
                case EnumDeviceType.PBM1616_FAMILY:
                    grid_module.RowDefinitions[0].Height = new GridLength(0, GridUnitType.Pixel);
                    grid_module.RowDefinitions[1].Height = new GridLength(0, GridUnitType.Pixel);
                    break;
                default:
                    grid_main.ColumnDefinitions[1].Width = new GridLength(200, GridUnitType.Pixel);
                    break;
            }
            
        }

        #endregion 構造函數

        #region 方法

        /// <summary>
        /// 增加訂閱
        /// </summary>
        private void InitEvent()
        {
            // sence_changed is attached twice: once to this device's NotifyScene and once to
            // CommonMsgManager.SceneChanged, which is not looked up by mSelfDevIp.
            MsgManager tMsgManager = HelperCollection.DicMsgManager[mSelfDevIp];
            tMsgManager.TopParamSetted += new EventHandler<NetEventArgs>(TopParamResetedHandler);
            tMsgManager.ModuleEditted += new EventHandler<NetEventArgs>(ModuleChanged);
            tMsgManager.ModuleUnEditted += new EventHandler<NetEventArgs>(ModuleUnChanged);
            tMsgManager.NotifyScene += new EventHandler<NetEventArgs>(sence_changed);
            CommonMsgManager.SceneChanged += new EventHandler<NetEventArgs>(sence_changed);
            tMsgManager.SenceNameChanged += new EventHandler<NetEventArgs>(tMsgManager_SenceNameChanged);
            
            
        }
        /// <summary>
        /// Mirrors InitEvent one for one. A new delegate instance still removes the earlier one
        /// because delegates compare equal by target and method. A handler missing here would keep
        /// this page referenced by the publisher and receiving events.
        /// </summary>
        private void Unsubscribe()
        {
            MsgManager tMsgManager = HelperCollection.DicMsgManager[mSelfDevIp];
            tMsgManager.TopParamSetted -= new EventHandler<NetEventArgs>(TopParamResetedHandler);
            tMsgManager.ModuleEditted -= new EventHandler<NetEventArgs>(ModuleChanged);
            tMsgManager.ModuleUnEditted -= new EventHandler<NetEventArgs>(ModuleUnChanged);
            tMsgManager.NotifyScene -= new EventHandler<NetEventArgs>(sence_changed);
            CommonMsgManager.SceneChanged -= new EventHandler<NetEventArgs>(sence_changed);

            tMsgManager.SenceNameChanged -= new EventHandler<NetEventArgs>(tMsgManager_SenceNameChanged);
        }
        private void ModuleUnChanged(object obj, NetEventArgs e)
        {
            // Hides the mask shown by ModuleChanged once the module edit ends.
            grid_mask.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// 当有一个模块编辑了，显示遮罩
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        private void ModuleChanged(object obj, NetEventArgs e)
        {
            // The mask covers the page while a module is being edited.
            grid_mask.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Runs after the device's top parameters are set, and rebinds the automixer button to
        /// whichever automixer the configuration now holds.
        /// </summary>
        private void TopParamResetedHandler(object obj, NetEventArgs e)
        {
            #region 更新 automixer 按键状态
            // Uses AUTOMIXER_2 only when no AUTOMIXER_1 module exists. If neither exists, the
            // button keeps its previous binding and text.
            DspModule automixerModule = DSPParamConfigCollection.GetDspModule(mSelfDevIp, Config.EnumDspType.PROC_CPU1_AUTOMIXER_1);
            if (automixerModule == null)
            {
                automixerModule = DSPParamConfigCollection.GetDspModule(mSelfDevIp, Config.EnumDspType.PROC_CPU1_AUTOMIXER_2);
            }

            if (automixerModule != null)
            {
                DSP.Models.AutoMixer mixer = AutoMixerViewModel.MixerModel(mSelfDevIp, automixerModule.DspIndex);
                if (mixer != null)
                {
                    // Sharing mixers bind SharingMixer data and show the "Automixer" text, and
                    // gating mixers bind GateMixer data and show "Gating". The `as` cast yields a
                    // null DataContext if AmData is not that type. Any other AMType leaves the
                    // button unchanged.
                    switch (mixer.AMType)
                    {
                        case eproc_type.PROC_AUTOMIXER:
                            btn_automixer.DataContext = mixer.AmData as DSP.Models.SharingMixer;
                            btn_automixer.Content = this.TryFindResource("Automixer").ToString();
                            break;

                        case eproc_type.PROC_GATING_AUTOMIXER:
                            btn_automixer.DataContext = mixer.AmData as DSP.Models.GateMixer;
                            btn_automixer.Content = this.TryFindResource("Gating").ToString();
                            break;
                    }

                }

            }

            #region 更新 ANS1、 ANS2 按键状态
            DspModule ansModule1 = DSPParamConfigCollection.GetDspModule(mSelfDevIp, Config.EnumDspType.PREFIX_PROC_CPU1_ANS_1);
            DspModule ansModule2 = DSPParamConfigCollection.GetDspModule(mSelfDevIp, Config.EnumDspType.PREFIX_PROC_CPU1_ANS_2);
            DspModule dprimModule = DSPParamConfigCollection.GetDspModule(mSelfDevIp, Config.EnumDspType.PROC_CPU2_DYNAMIC_GAIN);

            #endregion

            #endregion
        }

        private void InitSubView()
        {
            // Both sub-controls receive the same IP and type as the page, and Dispose releases
            // them.
            input_preview_param = new UserControls.InputPreviewParam(mSelfDevIp, mSelfDevType);
            output_preview_param = new UserControls.OutputPreviewParam(mSelfDevIp, mSelfDevType);
            grid_input.Children.Add(input_preview_param);
            grid_output.Children.Add(output_preview_param);

        }

        /// <summary>
        /// 設置初始參數
        /// </summary>
        private void InitClassicPreview()
        {
            #region 更新 automixer 按键状态
            // Unlike TopParamResetedHandler, only AUTOMIXER_1 is checked, and the button text is
            // left as defined in XAML.
            DspModule automixerModule = DSPParamConfigCollection.GetDspModule(mSelfDevIp, Config.EnumDspType.PROC_CPU1_AUTOMIXER_1);

            if (automixerModule != null)
            {
                DSP.Models.AutoMixer mixer = AutoMixerViewModel.MixerModel(mSelfDevIp, automixerModule.DspIndex);
                if (mixer != null)
                {
                    switch (mixer.AMType)
                    {
                        case eproc_type.PROC_AUTOMIXER:
                            btn_automixer.DataContext = mixer.AmData as DSP.Models.SharingMixer;

                            break;

                        case eproc_type.PROC_GATING_AUTOMIXER:
                            btn_automixer.DataContext = mixer.AmData as DSP.Models.GateMixer;

                            break;
                    }

                }

            }

            #region 更新 ANS1、 ANS2 按键状态
            DspModule ansModule1 = DSPParamConfigCollection.GetDspModule(mSelfDevIp, Config.EnumDspType.PREFIX_PROC_CPU1_ANS_1);
            DspModule ansModule2 = DSPParamConfigCollection.GetDspModule(mSelfDevIp, Config.EnumDspType.PREFIX_PROC_CPU1_ANS_2);
            DspModule dprimModule = DSPParamConfigCollection.GetDspModule(mSelfDevIp, Config.EnumDspType.PROC_CPU2_DYNAMIC_GAIN);
            
            #endregion

            #endregion
            #region 更新場景按鍵
            // Builds 8 or 16 default scene names with 0-based keys and 1-based labels. For
            // example, key 0 gets the "scenario" resource text followed by "1", and key 15 gets
            // that text followed by "16".
            for (int i = 0; i < (mSelfDevType != EnumDeviceType.PBM1616_FAMILY ? 16 : 8); i++)
            {
                PresetList.Add(i, this.TryFindResource("scenario").ToString() + (i + 1));

            }

            // Binds the dictionary directly. The combobox items are therefore KeyValuePair<int,
            // string>, which the reselect handler casts back from a TextBlock's DataContext.
            combobox_sence.ItemsSource = PresetList;
            #endregion
        }

        #region matrix-effect
        /// <summary>
        /// matrix點擊
        /// </summary>
        private void Border2_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // While any module of this device is being edited, the click does nothing. Otherwise
            // it asks the MsgManager to open the matrix mixer module, with no channel type.
            if (DSPParamConfigCollection.DicDSPParamConfig[mSelfDevIp].IsModuleEditting)
            {

            }
            else
            {
                PreviewParam param = new PreviewParam();
                param.chanType = ChanType.NONE;
                param.dspType = Config.EnumDspType.PROC_MATRIXMIXER;
                HelperCollection.DicMsgManager[mSelfDevIp].PreviewParamOnClick(param);
            }
        }
        /// <summary>
        /// automixer點擊
        /// </summary>
        private void btn_automixer_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Always opens AUTOMIXER_1, even when TopParamResetedHandler bound the button to
            // AUTOMIXER_2.
            if (DSPParamConfigCollection.DicDSPParamConfig[mSelfDevIp].IsModuleEditting)
            {

            }
            else
            {
                PreviewParam param = new PreviewParam();
                param.chanType = ChanType.NONE;
                param.dspType = Config.EnumDspType.PROC_CPU1_AUTOMIXER_1;
                HelperCollection.DicMsgManager[mSelfDevIp].PreviewParamOnClick(param);
            }

        }
        /// <summary>
        /// dprime點擊
        /// </summary>
        private void button_DrPrim_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Same gate as the other module buttons, opening the CPU2 dynamic gain module.
            if (DSPParamConfigCollection.DicDSPParamConfig[mSelfDevIp].IsModuleEditting)
            {

            }
            else
            {
                PreviewParam param = new PreviewParam();
                param.chanType = ChanType.NONE;
                param.dspType = Config.EnumDspType.PROC_CPU2_DYNAMIC_GAIN;
                HelperCollection.DicMsgManager[mSelfDevIp].PreviewParamOnClick(param);
            }

        }

        /// <summary>
        /// eq點擊
        /// </summary>
        private void button_speq_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Opens the PREFIX_PROC_CPU1_ANS_1 module, unless a module edit is in progress.
            if (DSPParamConfigCollection.DicDSPParamConfig[mSelfDevIp].IsModuleEditting)
            {

            }
            else
            {
                PreviewParam param = new PreviewParam();
                param.chanType = ChanType.NONE;
                param.dspType = Config.EnumDspType.PREFIX_PROC_CPU1_ANS_1;
                HelperCollection.DicMsgManager[mSelfDevIp].PreviewParamOnClick(param);

            }
        }
        #endregion

        /// <summary>
        /// automixer 切換到普通型
        /// </summary>
        private void MenuSharingMixer_Click(object sender, RoutedEventArgs e)
        {
            // The label changes immediately. TopAutoMixerTypeHandler then records the new type and
            // marks the configuration as edited.
            btn_automixer.Content = this.TryFindResource("Automixer").ToString();
            TopAutoMixerTypeHandler(eproc_type.PROC_AUTOMIXER);
        }
        /// <summary>
        /// automixer 切換到門控型
        /// </summary>
        private void MenuGateMixer_Click(object sender, RoutedEventArgs e)
        {
            btn_automixer.Content = this.TryFindResource("Gating").ToString();
            TopAutoMixerTypeHandler(eproc_type.PROC_GATING_AUTOMIXER);
        }

        /// <summary>
        /// Stores the chosen type in the parameter manager. IsSharingAm is set true for
        /// PROC_AUTOMIXER and false for PROC_GATING_AUTOMIXER, and either case calls
        /// NotifyCPU1Changed. ModuleBeEditted is set for any aType, including a type that matches
        /// neither case.
        /// </summary>
        private void TopAutoMixerTypeHandler(eproc_type aType)
        {
            ParamManagerCollection.DicParamManager[mSelfDevIp].CurrentAutoMixerType = aType;
            switch (aType)
            {
                case eproc_type.PROC_AUTOMIXER:
                    DSPParamConfigCollection.DicDSPParamConfig[mSelfDevIp].IsSharingAm = true;
                    HelperCollection.DicMsgManager[mSelfDevIp].NotifyCPU1Changed();
                    break;
                case eproc_type.PROC_GATING_AUTOMIXER:
                    DSPParamConfigCollection.DicDSPParamConfig[mSelfDevIp].IsSharingAm = false;
                    HelperCollection.DicMsgManager[mSelfDevIp].NotifyCPU1Changed();
                    break;
            }
            DSPParamConfigCollection.DicDSPParamConfig[mSelfDevIp].ModuleBeEditted = true;
        }
        /// <summary>
        /// 進入編輯，顯示遮罩
        /// </summary>
        private void ContextMenu_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // The edit mask is active only while the context menu is open, and the closing handler
            // clears it.
            edit_mask.IsActived = true;
        }

        /// <summary>
        /// 退出編輯，關閉遮罩
        /// </summary>
        private void ContextMenu_ContextMenuClosing(object sender, ContextMenuEventArgs e)
        {
            edit_mask.IsActived = false;

        }
        /// <summary>
        /// eq 切換到 ans
        /// </summary>
        private void ANS_Click(object sender, RoutedEventArgs e)
        {
            // Only records the ANS type in the parameter manager. Nothing is sent or notified from
            // here.
            ParamManagerCollection.DicParamManager[mSelfDevIp].CurrentANSType = eproc_type.PROC_ANS;
        }
        /// <summary>
        /// eq 切換到 fsafc
        /// </summary>
        private void NormariTypeEqHandler(object sender, RoutedEventArgs e)
        {
            // Same as ANS_Click, but records PROC_FSAFC.
            ParamManagerCollection.DicParamManager[mSelfDevIp].CurrentANSType = eproc_type.PROC_FSAFC;
        }

        private void ContextMenu_ContextMenuOpeningB(object sender, ContextMenuEventArgs e)
        {
        }

        private void ContextMenu_ContextMenuClosingB(object sender, ContextMenuEventArgs e)
        {
        }
        #endregion 方法

        #region 屬性

        #endregion 屬性

        #region IDisposable 成員
        /// <summary>
        /// Disposes the sub-controls before detaching this page's own handlers. Without a call to
        /// Dispose, the MsgManager events keep invoking this page.
        /// </summary>
        public void Dispose()
        {
            if (input_preview_param != null)
                input_preview_param.Dispose();
            if (output_preview_param != null)
                output_preview_param.Dispose();
            Unsubscribe();
        }

        #endregion


        /// <summary>
        /// Reports its answer through the event args: tag carries whether the switch is accepted,
        /// and tag2 carries the target scene index.
        /// </summary>
        private void sence_changed(object sender, NetEventArgs e)
        {
            // If the combobox still shows _sence, the switch is refused without asking.
            if ((int)combobox_sence.SelectedValue == _sence)
            {
                e.tag = false;
                return;
            }

            PopupWindow _popWindow = new PopupWindow();

            // tag2 must hold a boxed int. If it is not a key in PresetList, FirstOrDefault returns
            // a default pair, so the message shows no name.
            string presetName = PresetList.FirstOrDefault(q => q.Key == (int)e.tag2).Value;

            // The message is the "change_sence" text, the preset name, then the
            // "UnSavedChangesWillBeLost" text, all read from application resources.
            string changeMessage = Application.Current.TryFindResource("change_sence").ToString() + presetName + Application.Current.TryFindResource("UnSavedChangesWillBeLost").ToString();
            if (_popWindow.ShowMessage(changeMessage, EnumButtonStyle.YESORNO, EnumMessageType.QUESTION) == EnumDialogResult.YES)
            {
                // Accepting makes the device's IsOnline visible again and clears the declined
                // state, so combobox_sence_SelectionChanged stops reverting.
                DevManager.Demos[mSelfDevIp].Device.IsOnline = Visibility.Visible;
                isNoChangeSence = true;
                e.tag = true;
            }
            else
            {
                e.tag = false;
                // Declining sets isNoChangeSence false, which makes
                // combobox_sence_SelectionChanged snap the selection back. Resetting tag2 to
                // _sence reports the current scene back to the raiser.
                isNoChangeSence = false;
                e.tag2 = _sence;
            }

        }
        /// <summary>
        /// combox 按下
        /// </summary>
        private void btn_combox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Reads the "ReadOnly" app setting from the executable's configuration file on every
            // click.
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            String onlyReadState = config.AppSettings.Settings["ReadOnly"].Value;
            // Only the exact string "false" hides the device's IsOnline. Any exception from the
            // device lookup is swallowed, so the click never fails here.
            if (onlyReadState == "false")
            {
                try
                {
                    DevManager.Demos[mSelfDevIp].Device.IsOnline = Visibility.Hidden;
                }
                catch (Exception)
                {

                }
            }




        }
        /// <summary>
        /// A click whose Y position lies below the combobox's own height landed in the open
        /// drop-down list. A TextBlock there carries the clicked KeyValuePair item as its
        /// DataContext.
        /// </summary>
        private void combobox_sence_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            //判断点击按钮是否为下拉菜单下拉按钮 
            if (e.GetPosition(combobox_sence).Y > combobox_sence.ActualHeight && e.OriginalSource is TextBlock)
            {
                //确认点击的是选项而不是下拉按钮
                KeyValuePair<int, string> item = (KeyValuePair<int, string>)((TextBlock)e.OriginalSource).DataContext;
                int index = item.Key;
                // Acts only when the clicked item is the one already selected, because keys match
                // list positions. For example, picking scene 3 again (key 2, index 2) re-reads the
                // device parameters, while picking a different scene goes through the normal
                // selection change.
                if (combobox_sence.SelectedIndex == item.Key)
                {
                    if (DevManager.Demos.ContainsKey(mSelfDevIp) && DevManager.Demos[mSelfDevIp] != null && DevManager.Demos[mSelfDevIp].Device != null)
                    {

                        // Stops any pending multi-packet GET_DEVPARAM transfer before issuing a
                        // new request. It also blocks scene changes in the view model, then
                        // requests all parameters from the device's IP address.
                        HelperCollection.DicMsgManager[mSelfDevIp].StopMultiPackProcess(MsgType.MSG_GET_DEVPARAM);
                        _mainViewModels.IsCanChangeSence = false;
                        CmdManager.GetParam(mSelfDevIp, DevManager.Demos[mSelfDevIp].Device.IPAddr, string.Empty);
                        DevManager.Demos[mSelfDevIp].Device.IsOnline = Visibility.Visible;
                    }
                }
            }
        }
        private void combobox_sence_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // After a declined switch, every selection change is pushed back to the text and value
            // of _sence. This lasts until an accepted switch sets isNoChangeSence true again.
            if (!isNoChangeSence)
            {
                combobox_sence.Text = PresetList.FirstOrDefault(q => q.Key == _sence).Value;
                combobox_sence.SelectedValue = _sence;
            }
        }

        /// <summary>
        /// 菜单初始化
        /// </summary>
        public void MenuDeod()
        {

            //    菜单项索引

            int i = 0;

            //    初始化

            contextMenu_save.Items.Clear();
            // Both menus and PresetList are rebuilt from the device's preset names, so they are
            // cleared first.
            contextMenu_upload.Items.Clear();

            // A Dictionary raises no change notifications. ItemsSource is therefore detached here
            // and reassigned once the list is rebuilt, which makes the combobox re-read it.
            combobox_sence.ItemsSource = null;
            Style s = this.TryFindResource("ListMenuItem") as Style;
            //    菜单赋值
            DevManager.Demos[mSelfDevIp].Device.IsOnline = Visibility.Visible;
            PresetList.Clear();
            // Each preset name gets a 0-based key i. A save item and an upload item share that
            // name as header and i as Tag, and the click handlers parse the Tag back into the
            // scene index.
            foreach (var strPreset in DevManager.Demos[mSelfDevIp].Device.ListPresetName)
            {
                PresetList[i] = strPreset;


                MenuItem Item_save = new MenuItem();
                Item_save.Style = s;
                Item_save.Header = strPreset;
                Item_save.Tag = i;
                Item_save.Click += new RoutedEventHandler(MenuItem_Click);
                contextMenu_save.Items.Add(Item_save);
                MenuItem Item_open = new MenuItem();
                Item_open.Style = s;
                Item_open.Header = strPreset;
                Item_open.Tag = i;
                Item_open.Click += new RoutedEventHandler(MenuItemU_Click);
                contextMenu_upload.Items.Add(Item_open);
                i++;
            }
            combobox_sence.ItemsSource = PresetList;
            // _isChangedBySelf is true only while SelectedValue is being assigned. This method
            // reselects _sence and, unlike EditSenceName, does not update _sence.
            lock (_mainViewModels._isChangedBySelf)
            {
                _mainViewModels._isChangedBySelf = true;
                combobox_sence.SelectedValue = _sence;
                _mainViewModels._isChangedBySelf = false;
            }


        }
        private void button_save_Click(object sender, RoutedEventArgs e)
        {
            // Opens the save menu above btn_save. Its items are the ones built by MenuDeod or
            // EditSenceName.
            contextMenu_save.PlacementTarget = btn_save;
            contextMenu_save.Placement = System.Windows.Controls.Primitives.PlacementMode.Top;
            contextMenu_save.IsOpen = true;

        }
        /// <summary>
        /// 菜单事件触发
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Tag holds the scene index as an int, so Tag.ToString() followed by int.Parse returns
            // it. For example, the third item gives 2.
            MenuItem menu = sender as MenuItem;
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            String onlyReadState = config.AppSettings.Settings["ReadOnly"].Value;
            // When ReadOnly is "false", a PresetDialogBox pre-filled with the item's header must
            // be confirmed before saving. Any other setting saves straight away.
            if (onlyReadState == "false")
            {
                //    转换成菜单

                if (menu != null)
                {
                    // The dialog is opened for DevManager.CurrentDemo, not for mSelfDevIp.
                    IPAddress demoIp = DevManager.CurrentDemo.DemoIP;
                    string presetDefaultName = menu.Header.ToString(); ;
                    // 初始化窗体

                    PresetDialogBox presetDialogBox = new PresetDialogBox(demoIp, presetDefaultName, false);
                    presetDialogBox.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    // 显示窗口

                    if (presetDialogBox.ShowDialog().Value == true)
                    {
                        _mainViewModels.SaveSence(int.Parse(menu.Tag.ToString()));
                    }

                }
            }
            else

            {
                //    转换成菜单

                if (menu != null)
                {
                    _mainViewModels.SaveSence(int.Parse(menu.Tag.ToString()));
                }
            }

        }
        /// <summary>
        /// 菜单事件触发
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>

        private void MenuItemU_Click(object sender, RoutedEventArgs e)
        {
            // Uploads the scene whose index is stored in the clicked item's Tag.
            MenuItem menu = sender as MenuItem;
            if (menu != null)
            {
                _mainViewModels.UploadSence(int.Parse(menu.Tag.ToString()));
            }
        }
        private void button_open_Click(object sender, RoutedEventArgs e)
        {
            // Opens the upload menu above btn_upload.
            contextMenu_upload.PlacementTarget = btn_upload;
            contextMenu_upload.Placement = System.Windows.Controls.Primitives.PlacementMode.Top;
            contextMenu_upload.IsOpen = true;



        }

        private void tMsgManager_SenceNameChanged(object sender, NetEventArgs e)
        {
            // Each name change rebuilds the whole list and both menus, not just the renamed entry.
            EditSenceName();
            
        }
        /// <summary>
        /// Same rebuild as MenuDeod, but uses PresetList.Add (safe after Clear) and selects
        /// _mainViewModels.Sence instead of _sence. If Device is null, the list and menus are left
        /// empty.
        /// </summary>
        private void EditSenceName()
        {
            PresetList.Clear();
            contextMenu_save.Items.Clear();
            contextMenu_upload.Items.Clear();
            int i = 0;
            Style s = this.TryFindResource("ListMenuItem") as Style;
            if (DevManager.Demos[mSelfDevIp].Device != null)
            {
                foreach (var strPreset in DevManager.Demos[mSelfDevIp].Device.ListPresetName)
                {
                    PresetList.Add(i, strPreset);
                    MenuItem Item_save = new MenuItem();
                    Item_save.Style = s;
                    Item_save.Header = strPreset;
                    Item_save.Tag = i;
                    Item_save.Click += new RoutedEventHandler(MenuItem_Click);
                    contextMenu_save.Items.Add(Item_save);
                    MenuItem Item_open = new MenuItem();
                    Item_open.Style = s;
                    Item_open.Header = strPreset;
                    Item_open.Tag = i;
                    Item_open.Click += new RoutedEventHandler(MenuItemU_Click);
                    contextMenu_upload.Items.Add(Item_open);
                    i++;
                }
            }
            // ItemsSource is reset to null before being assigned again, so the combobox reloads
            // the dictionary it already had.
            combobox_sence.ItemsSource = null;
            combobox_sence.ItemsSource = PresetList;
            lock (_mainViewModels._isChangedBySelf)
            {
                _mainViewModels._isChangedBySelf = true;
                // Selects the view model's scene and then copies the resulting selection into
                // _sence. For example, with presets "A" and "B" and Sence equal to 1, the combobox
                // shows "B" and _sence becomes 1.
                combobox_sence.SelectedValue = _mainViewModels.Sence;
                _mainViewModels._isChangedBySelf = false;
                _sence = (int)combobox_sence.SelectedValue;
            }
        }
        #region 滾動條亂跳問題修復
        /// <summary>
        /// Swallows the mouse wheel while the drop-down is closed, so scrolling over the page
        /// cannot change the scene. While the list is open, the wheel scrolls it normally.
        /// </summary>
        private void combobox_sence_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!combobox_sence.IsDropDownOpen)
                e.Handled = true;
        }

        #endregion 
    }
}
