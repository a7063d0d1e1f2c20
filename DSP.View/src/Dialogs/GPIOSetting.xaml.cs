/*
 * Dialog that reads, edits and writes the GPIO configuration of one networked DSP device,
 * identified by the IP address given to the constructor. On load it requests the current settings.
 * The reply, a tag_gpio packet, is unpacked by FillInfo into one input or output view model per
 * pin and shown by FillUI, while the isBusy flag mutes the selection handlers. Radio buttons pick
 * the pin whose panel is shown, and the direction and control-type combo boxes swap the pin's view
 * model and the visible sub-panel. OK packs the view models back into a tag_gpio with QueryInfo
 * and sends it, then shows a mask that the device's set reply or a 5-second timer removes; the
 * same packing and unpacking back Save and Open for .gpio files. The message-manager and offline
 * subscriptions made in the constructor are removed again in OnClosing.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Net;
using DSP.Theme.Controls;
using DSP.Theme.Controls.Dialogs;
using DSP.ViewModels;
using DSP.Protocol;
using static DSP.Protocol.DataStructs;
using System.Windows.Forms;
using DSP.Models;
using System.IO;
using DSP.Common;
using System.Text.RegularExpressions;


namespace DSP.View.Dialogs
{
    /// <summary>
    /// gpioSetting.xaml 的交互逻辑
    /// </summary>
    public partial class GpioSetting : ChildWindow
    {

        /// <summary>
        /// Holds the per-pin entries (direction plus an input or output view model) and the packet
        /// tag. FillInfo fills it and QueryInfo reads it back, indexed by the same pin number as
        /// the radio-button tags.
        /// </summary>
        private GPIOViewModel gpioViewModel = null;

        /// <summary>
        /// Timeout for a set request: it is started after SetGpio and, after 5000 ms, hides the
        /// busy mask if no GpioSetted reply has arrived.
        /// </summary>
        private System.Timers.Timer timer = new System.Timers.Timer();

        /// <summary>
        /// Radio buttons from pannel_btns in child order; setCtr uses a button's position in this
        /// list to find its neighbours.
        /// </summary>
        private List<MyRadioButton> controlList = null;

        /// <summary>
        /// Key into HelperCollection.DicMsgManager and DevManager.Demos, used for the requests this
        /// dialog sends and for the per-device event subscriptions.
        /// </summary>
        private IPAddress ipAddress = System.Net.IPAddress.None;

        /// <summary>
        /// Boxed bool used both as a lock object and as a flag. While it holds true, the
        /// selection-changed handlers return without touching the view models, so filling the UI
        /// from a packet doesn't feed back into them.
        /// </summary>
        private object isBusy = false;

        /// <summary>
        /// Index of the pin shown in the input/output panels; set by radBtn_Checked and read by the
        /// direction, control-type and fill methods.
        /// </summary>
        private int gpioIndex = 0;

        public GpioSetting(IPAddress devIP)
        {
            // InitializeComponent must come first because init walks the named controls it
            // creates, such as pannel_btns.
            InitializeComponent();


            ipAddress = devIP;
            // The view model must exist before init, because init runs the direction handler,
            // which writes the current pin's direction into it.
            gpioViewModel = new GPIOViewModel( ipAddress);
            init();

            // These subscriptions are tied to this address and are removed in UninitDate, called
            // from OnClosing.
            initShowUI();
        }

        void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so hiding the mask is
            // queued on the UI thread through the dispatcher.
            Dispatcher.BeginInvoke(new Action(closePopUp));

        }

        /// <summary>
        /// 初始化网络事件消息
        /// </summary>
        private void initShowUI()
        {
            // Replies for this device arrive through its message manager: GpioGetted carries the
            // current tag_gpio, and GpioSetted carries the result of a set request.
            HelperCollection.DicMsgManager[ipAddress].GpioGetted += GpioSetting_GpioGetted;
            HelperCollection.DicMsgManager[ipAddress].GpioSetted += GpioSetting_GpioSetted;
            // When a device goes offline, OnfflineDev disables the OK button.
            DevManager.DeviceOfflined += new EventHandler<NetEventArgs>(DevManager_DeviceOfflined);
        }

        /// <summary>
        /// 释放网络事件绑定
        /// </summary>
        private void UninitDate()
        {
            HelperCollection.DicMsgManager[ipAddress].GpioGetted -= GpioSetting_GpioGetted;
            HelperCollection.DicMsgManager[ipAddress].GpioSetted -= GpioSetting_GpioSetted;
            // Removing a new delegate instance works because delegates with the same target and
            // method compare equal.
            DevManager.DeviceOfflined -= new EventHandler<NetEventArgs>(DevManager_DeviceOfflined);
        }

        void DevManager_DeviceOfflined(object sender, DSP.Protocol.NetEventArgs e)
        {
            // The button change is queued on the dispatcher, so this handler does not have to be
            // raised on the UI thread.
            Dispatcher.BeginInvoke(new Action(this.OnfflineDev));
        }

        void GpioSetting_GpioSetted(object sender, NetEventArgs e)
        {
            PopupWindow window = new PopupWindow();
            window.Owner = this;
            string text;
            // Only strCode.Complete counts as success; any other result code shows the failure
            // text as an error.
            switch(e.result)
            {
                case strCode.Complete:
                    {
                        text = TryFindResource("Txt_Set_Success").ToString();
                        window.ShowMessage(text, EnumButtonStyle.OK, EnumMessageType.OK);
                        break;
                    }
                default:
                    {
                        text = TryFindResource("Txt_Set_Fail").ToString();
                        window.ShowMessage(text, EnumButtonStyle.OK, EnumMessageType.ERROR);
                        break;
                    }
            }
            

            // Stopping the timer keeps the timeout from firing after a reply. The dialog then
            // closes whether the set succeeded or failed.
            timer.Stop();
            gridMask.Visibility = Visibility.Hidden;
            IsIndeterminatePB.IsIndeterminate = false;

            this.Close();
        }

        /// <summary>
        /// 初始化控件UI
        /// </summary>
        private void init()
        {
            // The timer keeps its default AutoReset, so each path that ends a request stops it
            // explicitly through closePopUp, this reply handler or OnClosing.
            timer.Elapsed +=new System.Timers.ElapsedEventHandler(timer_Elapsed);
            timer.Interval = 5000;

            controlList = new List<MyRadioButton>();
            // Every child of pannel_btns is cast to MyRadioButton, so the panel must hold only
            // those.
            foreach(var item in pannel_btns.Children)
            {
                MyRadioButton radBtn = (MyRadioButton)item;
                controlList.Add(radBtn);
                radBtn.Checked += new RoutedEventHandler(radBtn_Checked);
                radBtn.Unchecked += new RoutedEventHandler(radBtn_UnChecked);
            }
            // Both handlers run once at construction. The control-type handler returns early while
            // its combo box has no selected item, and the combo boxes get their sources only when
            // initComboBox runs on Loaded.
            cbox_dir_SelectionChanged(null, null);
            ControlTypeInput_SelectionChanged(null, null);
        }

        /// <summary>
        /// 初始化ComboBox数据
        /// </summary>
        private void initComboBox()
        {
            // Each enum helper's init runs before its dictionary is bound. Several combo boxes
            // share one dictionary instance.
            DSP.ViewModels.EnumInputOutputDirClass.init();
            this.cbox_dir.ItemsSource = DSP.ViewModels.EnumInputOutputDirClass.StringInputOutputDirDic;

            this.combobox_dir2.ItemsSource = DSP.ViewModels.EnumInputOutputDirClass.StringInputOutputDirDic;
            this.combobox_dir3.ItemsSource = DSP.ViewModels.EnumInputOutputDirClass.StringInputOutputDirDic;

            DSP.ViewModels.EnumInputGpioTypeClass.init();
            // ControlTypeInput_SelectionChanged later swaps cbox_inputTriggerType between two
            // trigger dictionaries, depending on the control type.
            this.ControlTypeInput.ItemsSource = DSP.ViewModels.EnumInputGpioTypeClass.StringInputDic;

            DSP.ViewModels.EnumGpioInputTriggerClass.init();
            this.cbox_inputTriggerType.ItemsSource = DSP.ViewModels.EnumGpioInputTriggerClass.StringGpioInputTriggerDic;

            DSP.ViewModels.EnumGpioPresetClass.init();
            this.cbox_presetInput.ItemsSource = DSP.ViewModels.EnumGpioPresetClass.StringGpioPresetDic;
            this.cbox_presetoutput.ItemsSource = DSP.ViewModels.EnumGpioPresetClass.StringGpioPresetDic;


            DSP.ViewModels.EnumOutputGpioTypeClass.init();
            this.ControlTypeOutput.ItemsSource = DSP.ViewModels.EnumOutputGpioTypeClass.StringOutputDic;

            DSP.ViewModels.EnumGpioIntputChanClass.InitData();
            // The channel combo boxes start with the input channel list. The dir handlers further
            // down switch them to output channels when direction index 1 is chosen.
            this.cbox_inputchan.ItemsSource = DSP.ViewModels.EnumGpioIntputChanClass.StringGpioInputChanDic;
            this.combobox_channel1.ItemsSource = DSP.ViewModels.EnumGpioIntputChanClass.StringGpioInputChanDic;
            this.combobox_channelAll1.ItemsSource = DSP.ViewModels.EnumGpioIntputChanClass.StringGpioInputChanDic;
            this.combobox_channelAll2.ItemsSource = DSP.ViewModels.EnumGpioIntputChanClass.StringGpioInputChanDic;

            this.combobox_channel2.ItemsSource = DSP.ViewModels.EnumGpioIntputChanClass.StringGpioInputChanDic;
            this.combobox_channel3.ItemsSource = DSP.ViewModels.EnumGpioIntputChanClass.StringGpioInputChanDic;


            DSP.ViewModels.EnumGpioOutputTriggerClass.init();
            this.cbox_triggertype.ItemsSource = DSP.ViewModels.EnumGpioOutputTriggerClass.StringGpioOutputTriggerDic;

            DSP.ViewModels.EnumGpioOutputChanClass.InitData();
            this.cbox_outputchan.ItemsSource = DSP.ViewModels.EnumGpioOutputChanClass.StringGpioOutputChanDic;


            DSP.ViewModels.EnumInputOutputAllDirClass.init();
            // These three use the "all" direction list, while combobox_dir2 and combobox_dir3
            // above use the plain direction list.
            this.combobox_dir1.ItemsSource = DSP.ViewModels.EnumInputOutputAllDirClass.StringInputOutputAllDirDic;
            this.combobox_dirAll1.ItemsSource = DSP.ViewModels.EnumInputOutputAllDirClass.StringInputOutputAllDirDic;
            this.combobox_dirAll2.ItemsSource = DSP.ViewModels.EnumInputOutputAllDirClass.StringInputOutputAllDirDic;
        }

        /// <summary>
        /// RadioButton未被选中
        /// </summary>
        void radBtn_UnChecked(object sender, RoutedEventArgs e)
        {
            // setCtr ignores a sender that is not a MyRadioButton, because the as-cast gives null.
            MyRadioButton radBtn = sender as MyRadioButton;
            setCtr(radBtn, false);
        }

        /// <summary>
        /// RadioButton被选中
        /// </summary>
        void radBtn_Checked(object sender, RoutedEventArgs e)
        {
            // show ViewModel, filter by tag
            MyRadioButton radBtn = sender as MyRadioButton;
            setCtr(radBtn, true);

            // The Tag must be an integer string giving the pin's index in ListViewModels.
            // gpioIndex is set before the direction is touched, so ChangeGpioDirUI works on the
            // newly chosen pin.
            int index = int.Parse(radBtn.Tag.ToString());
            gpioIndex = index;
            // 设置当前的IO方向
            if (cbox_dir.SelectedIndex == (int)gpioViewModel.ListViewModels[index].dirType)
            {
                ChangeGpioDirUI();
            }
            else
            {
                cbox_dir.SelectedIndex = (int)gpioViewModel.ListViewModels[index].dirType;
            }
        }

        /// <summary>
        /// radiobutton控件向下显示控件的transform
        /// </summary>
        /// <param name="radBtn"></param>
        /// <param name="isChecked"></param>
        private void setCtr(MyRadioButton radBtn, bool isChecked)
        {
            // Flags the neighbours of the button so their look can follow its checked state: the
            // previous button gets IsNextPressed and the next button gets IsPrePressed. With four
            // buttons, checking index 2 sets controlList[1].IsNextPressed and
            // controlList[3].IsPrePressed. Index 0 only touches controlList[1], and the last index
            // only touches its predecessor.
            if (radBtn != null)
            {
                int index = this.controlList.IndexOf(radBtn);
                if (index == -1)
                {
                    return;
                }

                if (index == 0)
                {
                    this.controlList[index + 1].IsPrePressed = isChecked;
                }
                else if (index == this.controlList.Count - 1)
                {
                    this.controlList[index - 1].IsNextPressed = isChecked;

                }
                else
                {
                    this.controlList[index - 1].IsNextPressed = isChecked;
                    this.controlList[index + 1].IsPrePressed = isChecked;
                }
            }           
        }

        /// <summary>
        /// IO方向选择改变
        /// </summary>
        private void cbox_dir_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skipped while a device packet is loading: FillUI sets cbox_dir itself and shows the
            // panel without replacing the pin's view model.
            if ((bool)isBusy == false) // 如果是关闭状态
            {
                ChangeGpioDirUI();
            }
            
        }

        /// <summary>
        /// 改变IO方向UI
        /// </summary>
        private void ChangeGpioDirUI()
        {
            // The combo box index is cast straight to EnumInputOutputDirType, so the order of
            // StringInputOutputDirDic must match the enum values. Only IN and OUT change the
            // panels; any other value leaves them as they are.
            gpioViewModel.ListViewModels[gpioIndex].dirType = (EnumInputOutputDirType)cbox_dir.SelectedIndex;
            switch (gpioViewModel.ListViewModels[gpioIndex].dirType)
            {
                case EnumInputOutputDirType.IN:
                    setInputUI(gpioIndex);
                    break;
                case EnumInputOutputDirType.OUT:
                    setOutputUI(gpioIndex);
                    break;
            }
        }

        /// <summary>
        /// Input IO控制类型选择更改
        /// </summary>
        private void ControlTypeInput_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Returns before the sub-grids exist or before the combo box has a selection, which is
            // the case during construction.
            if (grid_sence == null || ControlTypeInput.SelectedItem == null) // 有unloaded情况,窗口未起来,则返回
            {
                return;
            }

            // SelectedItem is a KeyValuePair from the bound dictionary, so its key is the control
            // type itself.
            EnumInputGpioControlType controlType = ((KeyValuePair<EnumInputGpioControlType, string>)ControlTypeInput.SelectedItem).Key;

            // All input sub-grids are hidden and the trigger selector is re-enabled first, so each
            // case only shows its own grid. Only ADCGAIN disables the trigger again.
            setInputShow(Visibility.Hidden);
            border_trigger.IsEnabled = true;
            switch (controlType)
            {
                case EnumInputGpioControlType.SENCE:
                    grid_sence.Visibility = Visibility.Visible;
                    cbox_inputTriggerType.ItemsSource = DSP.ViewModels.EnumGpioInputTriggerClass.StringGpioInputTriggerDic;
                    break;
                // MIXER and MUTE use the second trigger dictionary; the other control types use
                // the first.
                case EnumInputGpioControlType.MIXER:
                    grid_mixer.Visibility = Visibility.Visible;
                    cbox_inputTriggerType.ItemsSource = DSP.ViewModels.EnumGpioInputTriggerClass.StringGpioInputTriggerDic2;
                    break;
                case EnumInputGpioControlType.GAIN:
                    grid_gain.Visibility = Visibility.Visible;
                    cbox_inputTriggerType.ItemsSource = DSP.ViewModels.EnumGpioInputTriggerClass.StringGpioInputTriggerDic;
                    break;
                case EnumInputGpioControlType.MUTE:
                    grid_mute.Visibility = Visibility.Visible;
                    cbox_inputTriggerType.ItemsSource = DSP.ViewModels.EnumGpioInputTriggerClass.StringGpioInputTriggerDic2;
                    break;
                case EnumInputGpioControlType.COMMAND:
                    grid_cmd.Visibility = Visibility.Visible;
                    cbox_inputTriggerType.ItemsSource = DSP.ViewModels.EnumGpioInputTriggerClass.StringGpioInputTriggerDic;
                    break;
                case EnumInputGpioControlType.ADCGAIN:
                    grid_adcgain.Visibility = Visibility.Visible;
                    cbox_inputTriggerType.ItemsSource = DSP.ViewModels.EnumGpioInputTriggerClass.StringGpioInputTriggerDic;
                    // ADCGAIN fixes the trigger: the selector is disabled and the current pin's
                    // trigger is forced to RAISEON. The cast below assumes the pin holds an input
                    // view model, which setInputUI ensures before it calls this handler.
                    border_trigger.IsEnabled = false;

                    ((GPIOInputViewModels)gpioViewModel.ListViewModels[gpioIndex].ViewModel).TriggerType = EnumInputTiggerType.RAISEON;
                    break;
            }
        }

        /// <summary>
        /// OutPut IO 控制类型选择更改
        /// </summary>
        private void ControlTypeOutput_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Unlike the input handler, this one is also muted while isBusy holds true.
            if ((bool)isBusy == true)
            {
                    return;
            }
            
            if (grid_outputSence == null || ControlTypeOutput.SelectedItem == null) // 有unloaded情况,窗口未起来,则返回
            {
                return;
            }

            EnumOutputGpioControlType controlType = ((KeyValuePair<EnumOutputGpioControlType, string>)ControlTypeOutput.SelectedItem).Key;
            // All output grids are hidden first, so a control type outside the switch leaves every
            // output grid hidden.
            setOutputShow(Visibility.Hidden);
            switch (controlType)
            {
                case EnumOutputGpioControlType.SENCE:
                    this.grid_outputSence.Visibility = Visibility.Visible;
                    break;
                case EnumOutputGpioControlType.METER:
                    this.grid_outputMeter.Visibility = Visibility.Visible;
                    break;
                case EnumOutputGpioControlType.MUTE:
                    this.grid_outputMute.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// 隐藏input IO界面
        /// </summary>
        private void setInputShow(Visibility state)
        {
            // Sets all six input sub-grids to the same visibility; the control-type handler passes
            // Hidden before showing one of them.
            grid_cmd.Visibility = state;
            grid_gain.Visibility = state;
            grid_mixer.Visibility = state;
            grid_mute.Visibility = state;
            grid_sence.Visibility = state;
            grid_adcgain.Visibility = state;
            
           
        }

        /// <summary>
        /// 隐藏output IO界面
        /// </summary>
        private void setOutputShow(Visibility state)
        {
            this.grid_outputSence.Visibility = state;
            this.grid_outputMeter.Visibility = state;
            this.grid_outputMute.Visibility = state;
            
        }

        /// <summary>
        /// 获取信息完成
        /// </summary>
        void GpioSetting_GpioGetted(object sender, NetEventArgs e)
        {
            // The packet is loaded with isBusy set to true, so the selection changes caused by
            // FillUI don't run ChangeGpioDirUI or the channel-list handlers. The flag is reset
            // afterwards.
            lock (isBusy)
            {
                isBusy = true;        
                // e.obj is expected to be a tag_gpio; the cast throws for any other type.
                tag_gpio model = (tag_gpio)e.obj;
                FillInfo(model);      // 填充界面数据
                FillUI();
                isBusy = false;         // 解除设置IO方向为禁用事件
            }
        }

        private void FillUI()
        {
            // Setting SelectedIndex raises cbox_dir_SelectionChanged, which returns while isBusy
            // is true. For that reason the panel and DataContext are set directly below. When
            // called from btn_open_Click, the flag stays false and the handler also runs.
            this.cbox_dir.SelectedIndex = (int)gpioViewModel.ListViewModels[gpioIndex].dirType;
            // Any direction other than IN shows the output panel.
            if (gpioViewModel.ListViewModels[gpioIndex].dirType == EnumInputOutputDirType.IN)
            {
                this.grid_input.Visibility = Visibility.Visible;
                this.grid_output.Visibility = Visibility.Hidden;
                this.grid_input.DataContext = gpioViewModel.ListViewModels[gpioIndex].ViewModel;
            }
            else
            {
                this.grid_input.Visibility = Visibility.Hidden;
                this.grid_output.Visibility = Visibility.Visible;
                grid_output.DataContext = gpioViewModel.ListViewModels[gpioIndex].ViewModel;
            }
        }

        /// <summary>
        /// 填充界面数据
        /// </summary>
        private void FillInfo(tag_gpio tagGpio)
        {
            // The tag is kept so QueryInfo can send it back unchanged.
            gpioViewModel.Tag = tagGpio.tag;
            // Walks every module in the packet, so ListViewModels needs at least as many entries
            // as tagGpio.gpio. Each IN or OUT pin gets a new view model, which replaces any
            // earlier edits. A pin with another direction value keeps its previous view model.
            for (int i = 0; i < tagGpio.gpio.Length; i++)
            {
                // 获取IO方向
                gpioViewModel.ListViewModels[i].dirType = (EnumInputOutputDirType)(tagGpio.gpio[i].dir);
                // 填充控件数据
                switch ((EnumInputOutputDirType)(tagGpio.gpio[i].dir))
                {
                    case EnumInputOutputDirType.IN:
                        GPIOInputViewModels gpioInputViewModel = new GPIOInputViewModels();
                        // Any nonzero onoff byte maps to Bypass being true.
                        gpioInputViewModel.Bypass = ((tagGpio.gpio[i].onoff == 0) ? false : true);
                        gpioInputViewModel.ControlType = (EnumInputGpioControlType)(tagGpio.gpio[i].ctrl_type);
                        gpioInputViewModel.TriggerType = (EnumInputTiggerType)(tagGpio.gpio[i].triger_type);
                        switch (gpioInputViewModel.ControlType)
                        {
                            case EnumInputGpioControlType.COMMAND:
                                // COMMAND stores the raw data bytes as hex text. If the Cmd setter
                                // throws, the mask and spinner are hidden and a parse-error
                                // message is raised, and the rest of the packet still loads.
                                String cmd = DataConvert.BytesToHex(tagGpio.gpio[i].data);
                                try
                                {
                                    gpioInputViewModel.Cmd = cmd;
                                }
                                catch(Exception ex)
                                {
                                    gridMask.Visibility = Visibility.Hidden;
                                    IsIndeterminatePB.IsIndeterminate = false;
                                    HelperCollection.DicMsgManager[ipAddress].MsgNotify(new MessageEventArgs()
                                    {
                                        buttonStyle = EnumButtonStyle.OK,
                                        messageType = EnumMessageType.ERROR,
                                        msg = "Txt_ParseCmdError_"
                                    });
                                }
                                break;
                            case EnumInputGpioControlType.GAIN:
                                // GAIN layout: data[0] is the direction, data[1] the channel, and
                                // data[2..3] a 16-bit gain in hundredths.
                                gpioInputViewModel.GainDir = (EnumInputOutputDirType)tagGpio.gpio[i].data[0];
                                gpioInputViewModel.GainCh = (int)tagGpio.gpio[i].data[1];
                                int gain = DataConvert.BytesToInt(tagGpio.gpio[i].data, 2, 2);
                                // Values above 32767 are read as negative 16-bit two's complement.
                                // For example, 65336 becomes 65336 - 65536 = -200, so GainStep is
                                // -2.00; a raw 150 gives 1.50.
                                if(gain > 32767)
                                {
                                    gpioInputViewModel.GainStep = (float)((gain - 65536)) / 100;
                                }
                                else
                                {
                                    gpioInputViewModel.GainStep = (float)gain / 100;
                                }
                                break;
                            case EnumInputGpioControlType.MIXER:
                                gpioInputViewModel.MixerIn = (int)tagGpio.gpio[i].data[0];
                                gpioInputViewModel.MixerOut = (int)tagGpio.gpio[i].data[1];
                                break;
                            case EnumInputGpioControlType.MUTE:
                                gpioInputViewModel.MuteDir = (EnumInputOutputDirType)tagGpio.gpio[i].data[0];
                                gpioInputViewModel.MuteCh = (int)tagGpio.gpio[i].data[1];
                                break;
                            case EnumInputGpioControlType.SENCE:
                                gpioInputViewModel.Sence = (int)tagGpio.gpio[i].data[0];
                                break;
                            case EnumInputGpioControlType.ADCGAIN:
                                gpioInputViewModel.AdcGainDir = (EnumInputOutputDirType)tagGpio.gpio[i].data[0];
                                gpioInputViewModel.AdcGainCh = (int)tagGpio.gpio[i].data[1];
                                break;
                        }
                        // The pin's view model is replaced only after all its fields are set, so
                        // the UI binds to a complete model.
                        gpioViewModel.ListViewModels[i].ViewModel = gpioInputViewModel;
                        break;
                    case EnumInputOutputDirType.OUT:
                        GPIOOutputViewModels gpioOutputViewModel = new GPIOOutputViewModels();
                        gpioOutputViewModel.Bypass = ((tagGpio.gpio[i].onoff == 0) ? false : true);
                        gpioOutputViewModel.ControlType = (EnumOutputGpioControlType)tagGpio.gpio[i].ctrl_type;
                        gpioOutputViewModel.TriggerType = (EnumOutputTiggerType)tagGpio.gpio[i].triger_type;
                        switch (gpioOutputViewModel.ControlType)
                        {
                            // METER uses the same layout as input GAIN: direction, channel, then a
                            // 16-bit gain in hundredths.
                            case EnumOutputGpioControlType.METER:
                                gpioOutputViewModel.MeterDir = (EnumInputOutputDirType)tagGpio.gpio[i].data[0];
                                gpioOutputViewModel.MeterCh = (int)tagGpio.gpio[i].data[1];
                                // The (short) cast applies to the BytesToInt result before the
                                // division, which sign-extends the 16-bit value. A raw 65336
                                // becomes -200, giving a MeterGain of -2.0.
                                gpioOutputViewModel.MeterGain = (short)DataConvert.BytesToInt(tagGpio.gpio[i].data, 2, 2) / 100.0f;
                                break;
                            case EnumOutputGpioControlType.MUTE:
                                gpioOutputViewModel.MuteDir = (EnumInputOutputDirType)tagGpio.gpio[i].data[0];
                                gpioOutputViewModel.MuteCh = (int)tagGpio.gpio[i].data[1];
                                break;
                            case EnumOutputGpioControlType.SENCE:
                                gpioOutputViewModel.Sence = (int)tagGpio.gpio[i].data[0];
                                break;
                        }
                        gpioViewModel.ListViewModels[i].ViewModel = gpioOutputViewModel;
                        break;
                }
            }
        }

        /// <summary>
        /// 界面数据显示完成
        /// </summary>
        private void gpioSetting_Loaded(object sender, RoutedEventArgs e)
        {
            // The request is only sent here; its reply arrives later through
            // GpioSetting_GpioGetted. The combo boxes are filled next, and checking the first
            // button runs radBtn_Checked for pin 0.
            this.getGpioInfo();  // 从设备获取gpio信息,完成后
            initComboBox();
            controlList[0].IsChecked = true;
        }

        /// <summary>
        /// 从设备获取gpio信息
        /// </summary>
        public void getGpioInfo()
        {
            // Requires a known device with a Device object; otherwise nothing is sent and OK keeps
            // its current state. Passing the check re-enables OK, which OnfflineDev disables.
            if (DevManager.Demos[ipAddress] != null && DevManager.Demos[ipAddress].Device != null)
            {
                btn_ok.IsEnabled = true;
                CmdManager.GetGpio(ipAddress, DevManager.Demos[ipAddress].Device.IPAddr, string.Empty);
            }
        }

        /// <summary>
        /// 确认对话框
        /// </summary>
        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            // Without a known device, the click does nothing and no mask is shown.
            if (DevManager.Demos[ipAddress] == null || DevManager.Demos[ipAddress].Device == null)
            {
                return;
            }

            // The mask and spinner stay up until GpioSetting_GpioSetted, the 5-second timer, or a
            // failed QueryInfo (through closePopUp) hides them.
            gridMask.Visibility = Visibility.Visible;
            IsIndeterminatePB.IsIndeterminate = true;
            bool result = false;
            tag_gpio pack = QueryInfo(out result);
            if (result == true)
            {
                // The packet is serialized with DataPack.ToBytes and sent to the device's own
                // IPAddr. The timeout starts only after the send.
                CmdManager.SetGpio(ipAddress, DevManager.Demos[ipAddress].Device.IPAddr, DataPack.ToBytes(pack), string.Empty);
                timer.Start();
            }
            else
            {
                closePopUp();
            }
        }

        /// <summary>
        /// 验证界面数据
        /// </summary>
        /// <param name="isTrue">输出验证结果</param>
        /// <returns>gpio设置信息</returns>
        private tag_gpio QueryInfo(out bool isTrue)
        {
            // Builds a tag_gpio from the view models, the reverse of FillInfo, and sets isTrue to
            // true once every pin has been packed. It returns early with isTrue false when a
            // COMMAND pin's text is not hex.
            isTrue = false;
            tag_gpio pack = new tag_gpio(0);

            // The tag is echoed from the last loaded packet.
            pack.tag = gpioViewModel.Tag;
            // 先遍历ListViewModels对象
            for (int i = 0; i < gpioViewModel.ListViewModels.Count; i++)
            {
                // Each module is rebuilt from a new tag_gpio_module, so nothing from an earlier
                // packet carries over. pack.gpio must be at least as long as ListViewModels.
                pack.gpio[i] = new tag_gpio_module(0);        
                pack.gpio[i].dir = (byte)gpioViewModel.ListViewModels[i].dirType;
                int len = 0;
                // 填充到协议数据中
                switch (gpioViewModel.ListViewModels[i].dirType)
                {
                    case EnumInputOutputDirType.IN:
                        // The as-cast relies on the pin's view model matching dirType. FillInfo,
                        // setInputUI and setOutputUI keep the two in step.
                        GPIOInputViewModels gpioInputViewModel = gpioViewModel.ListViewModels[i].ViewModel as GPIOInputViewModels;
                        pack.gpio[i].onoff = (byte)(gpioInputViewModel.Bypass ? 1 : 0);
                        pack.gpio[i].ctrl_type = (byte)gpioInputViewModel.ControlType;
                        pack.gpio[i].triger_type = (byte)gpioInputViewModel.TriggerType;
                        switch (gpioInputViewModel.ControlType)
                        {
                            case EnumInputGpioControlType.SENCE:
                                pack.gpio[i].data[0] = (byte)gpioInputViewModel.Sence;
                                break;
                            case EnumInputGpioControlType.COMMAND:
                                try
                                {
                                    byte[] buffer = new byte[32];
                                    // Spaces and tabs added by the text box's grouping are
                                    // stripped first. The regex then requires at least one
                                    // character and only hex digits, so empty text fails too.
                                    string hexStrTruth = gpioInputViewModel.Cmd.Replace((string)" ", "");
                                    hexStrTruth = hexStrTruth.Replace((string)"\t", "");
                                    if (Regex.IsMatch(hexStrTruth, "^[0-9a-fA-F]+$")== false)
                                    {
                                        HelperCollection.DicMsgManager[ipAddress].MsgNotify(new MessageEventArgs() 
                                        { 
                                            isShowMask = true,
                                            buttonStyle = EnumButtonStyle.OK,
                                            messageType = EnumMessageType.ERROR,
                                            msg = "Txt_ParseCmdError_"
                                        });
                                        isTrue = false;
                                        return pack;
                                    }
                                   
                                    // The command is copied into a new zero-filled 32-byte buffer
                                    // that replaces the module's data. It has to fit in 32 bytes,
                                    // which is the 64 hex digits the text box allows.
                                    byte[] cmd = DataConvert.StrToHexByte(hexStrTruth);
                                    Array.ConstrainedCopy(cmd, 0, buffer, 0, cmd.Length);
                                    pack.gpio[i].data = buffer;
                                }
                                catch (Exception ex)
                                {
                                    isTrue = false;
                                }
                                break;
                            case EnumInputGpioControlType.GAIN:
                                #region Gain
                                // GAIN writes the direction and channel, then the gain in
                                // hundredths from offset 2: a GainStep of -2.5 becomes -250 before
                                // IntToBytes.
                                len = 0;
                                pack.gpio[i].data[len] = (byte)gpioInputViewModel.GainDir;
                                len++;
                                pack.gpio[i].data[len] = (byte)gpioInputViewModel.GainCh;
                                len++;
                                byte[] buffer1 = DataConvert.IntToBytes((int)(gpioInputViewModel.GainStep * 100));
                                Array.ConstrainedCopy(buffer1, 0, pack.gpio[i].data, len, buffer1.Length);
                                #endregion
                                break;
                            case EnumInputGpioControlType.MIXER:
                                pack.gpio[i].data[0] = (byte)gpioInputViewModel.MixerIn;
                                pack.gpio[i].data[1] = (byte)gpioInputViewModel.MixerOut;
                                break;
                            case EnumInputGpioControlType.MUTE:
                                pack.gpio[i].data[0] = (byte)gpioInputViewModel.MuteDir;
                                pack.gpio[i].data[1] = (byte)gpioInputViewModel.MuteCh;
                                break;
                            case EnumInputGpioControlType.ADCGAIN:
                                pack.gpio[i].data[0] = (byte)gpioInputViewModel.AdcGainDir;
                                pack.gpio[i].data[1] = (byte)gpioInputViewModel.AdcGainCh;
                                break;
                        }
                        break;
                    case EnumInputOutputDirType.OUT:
                        GPIOOutputViewModels gpioOutputViewModel = gpioViewModel.ListViewModels[i].ViewModel as GPIOOutputViewModels;
                        pack.gpio[i].onoff = (byte)(gpioOutputViewModel.Bypass ? 1 : 0);
                        pack.gpio[i].ctrl_type = (byte)gpioOutputViewModel.ControlType;
                        pack.gpio[i].triger_type = (byte)gpioOutputViewModel.TriggerType;
                        switch (gpioOutputViewModel.ControlType)
                        {
                            case EnumOutputGpioControlType.SENCE:
                                pack.gpio[i].data[0] = (byte)gpioOutputViewModel.Sence;
                                break;
                            case EnumOutputGpioControlType.METER:
                                #region Gain
                                len = 0;
                                pack.gpio[i].data[len] = (byte)gpioOutputViewModel.MeterDir;
                                len++;
                                pack.gpio[i].data[len] = (byte)gpioOutputViewModel.MeterCh;
                                len++;
                                // MeterGain is scaled to hundredths and cut to 16 bits by the
                                // short cast, then widened back to int: 1.5 becomes 150.
                                byte[] buffer1 = DataConvert.IntToBytes((int)(short)(gpioOutputViewModel.MeterGain * 100));
                                Array.ConstrainedCopy(buffer1, 0, pack.gpio[i].data, len, buffer1.Length);
                                #endregion
                                break;
                            case EnumOutputGpioControlType.MUTE:
                                pack.gpio[i].data[0] = (byte)gpioOutputViewModel.MuteDir;
                                pack.gpio[i].data[1] = (byte)gpioOutputViewModel.MuteCh;
                                break;
                        }
                        break;
                }
            }

            isTrue = true;
            return pack;
        }

        /// <summary>
        /// 设置输入IO方向UI
        /// </summary>
        private void setInputUI(int index)
        {
            // Returns while grid_output is not yet assigned, so the method does nothing before the
            // controls exist.
            if (grid_output == null)
            {
                return;
            }
            grid_output.Visibility = Visibility.Hidden;
            this.grid_input.Visibility = Visibility.Visible;
            // Switching a pin from output to input replaces its view model with a fresh input
            // model, so the pin's earlier output settings are dropped; an existing input model is
            // kept. Re-running the control-type handler then updates the visible sub-grid and the
            // trigger list.
            if (gpioViewModel.ListViewModels[index].ViewModel is GPIOOutputViewModels)
            {
                gpioViewModel.ListViewModels[index].ViewModel = new GPIOInputViewModels();
            }
            grid_input.DataContext = gpioViewModel.ListViewModels[index].ViewModel;   
            ControlTypeInput_SelectionChanged(null, null);
        }

        /// <summary>
        /// 设置输出IO方向UI
        /// </summary>
        private void setOutputUI(int index)
        {
            grid_input.Visibility = Visibility.Hidden;
            grid_output.Visibility = Visibility.Visible;
            if (gpioViewModel.ListViewModels[index].ViewModel is GPIOInputViewModels)
            {
                // Mirror of setInputUI: an input model is replaced by a fresh output model before
                // binding, and the output control-type handler then updates the visible grid.
                gpioViewModel.ListViewModels[index].ViewModel = new GPIOOutputViewModels();
            }
            grid_output.DataContext = gpioViewModel.ListViewModels[index].ViewModel;
            ControlTypeOutput_SelectionChanged(null, null);
        }

        /// <summary>
        /// 文本改变
        /// </summary>
        private void txt_test_TextChanged(object sender, TextChangedEventArgs e)
        {
           
        }

        /// <summary>        
        /// 验证输入数据
        /// </summary>        
        private void textBox_cmd_PreivewTextInput(object sender, TextCompositionEventArgs e)
        {
           
        }

        /// <summary>
        /// TextBox预览文本输入
        /// </summary>
        private void myTextBox_cmd_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            {

                // Rejects any text that is not in DataConvert.VALID_HEX_CODE after upper-casing.
                // The empty-string check is needed because IndexOf of an empty string returns 0.
                if (DataConvert.VALID_HEX_CODE.IndexOf(e.Text.ToUpper()) < 0 || String.IsNullOrEmpty(e.Text))
                {
                    e.Handled = true;
                }
                else
                {
                    string testStr = myTextBox_cmd.Text.Replace((string)" ", "").Replace((string)"\t", "");
                    // The limit counts hex digits only: 64 digits make 32 bytes, the buffer size
                    // QueryInfo copies into.
                    if (testStr.Length >= 64)
                    {
                        e.Handled = true;
                    }
                    else if (testStr.Length > 0 && testStr.Length % 2 == 0)
                    {
                        myTextBox_cmd.Text = (myTextBox_cmd.Text).Trim();
                        if (testStr.Length % 16 == 0)
                        {
                            myTextBox_cmd.Text += "\t";
                        }
                        else
                        {
                            myTextBox_cmd.Text += " ";
                        }
                        myTextBox_cmd.SelectionStart = myTextBox_cmd.Text.Length;
                    }                   
                }
            }
        }

        /// <summary>
        /// TextBox预览键按下
        /// </summary>
        private void myTextBox_cmd_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Spaces are blocked because the text-input handler inserts the separators itself.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        #region 窗体关闭
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Subscriptions are removed and the timer is stopped before the window closes, so
            // later replies or a pending timeout don't reach the closed dialog.
            this.UninitDate();
            timer.Stop();
            base.OnClosing(e);
        }

        #endregion

        #region 上下切换IO

        /// <summary>
        /// 全向输入下拉框改变
        /// </summary>
        private void combobox_dir1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Muted while a packet loads. Index 0 shows the input channel list and index 1 the
            // output list; any other index leaves the channel list unchanged.
            if ((bool)isBusy == true)
            {
                return;
            }
            
            if (combobox_channel1 == null)
            {
                return;
            }
            switch (combobox_dir1.SelectedIndex)
            {
                case 0:
                    combobox_channel1.ItemsSource = DSP.ViewModels.EnumGpioIntputChanClass.StringGpioInputChanDic;
                    break;
                case 1:
                    combobox_channel1.ItemsSource = DSP.ViewModels.EnumGpioOutputChanClass.StringGpioOutputChanDic;
                    break;
            }
        }

        /// <summary>
        /// 圈向输入下拉框改变
        /// </summary>
        private void combobox_dir2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same rule as combobox_dir1, applied to combobox_channel2.
            if ((bool)isBusy == true)
            {
                return;
            }
            
            if (combobox_channel2 == null)
            {
                return;
            }
            switch (combobox_dir2.SelectedIndex)
            {
                case 0:
                    combobox_channel2.ItemsSource = DSP.ViewModels.EnumGpioIntputChanClass.StringGpioInputChanDic;
                    break;
                case 1:
                    combobox_channel2.ItemsSource = DSP.ViewModels.EnumGpioOutputChanClass.StringGpioOutputChanDic;
                    break;
            }
        }

        /// <summary>
        /// 路向输入下拉框改变
        /// </summary>
        private void combobox_dir3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same rule as combobox_dir1, applied to combobox_channel3.
            if ((bool)isBusy == true)
            {
                return;
            }
           
            if (combobox_channel3 == null)
            {
                return;
            }
            switch (combobox_dir3.SelectedIndex)
            {
                case 0:
                    combobox_channel3.ItemsSource = DSP.ViewModels.EnumGpioIntputChanClass.StringGpioInputChanDic;
                    break;
                case 1:
                    combobox_channel3.ItemsSource = DSP.ViewModels.EnumGpioOutputChanClass.StringGpioOutputChanDic;
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Same rule as combobox_dir1, applied to combobox_channelAll1.
        /// </summary>
        private void combobox_dirAll1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if((bool)isBusy == true)
            {
                return;
            }
            
            if (combobox_channelAll1 == null)
            {
                return;
            }
            switch (combobox_dirAll1.SelectedIndex)
            {
                case 0:
                    combobox_channelAll1.ItemsSource = DSP.ViewModels.EnumGpioIntputChanClass.StringGpioInputChanDic;
                    break;
                case 1:
                    combobox_channelAll1.ItemsSource = DSP.ViewModels.EnumGpioOutputChanClass.StringGpioOutputChanDic;
                    break;
            }
        }

        /// <summary>
        /// Same rule as combobox_dir1, applied to combobox_channelAll2.
        /// </summary>
        private void combobox_dirAll2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ((bool)isBusy == true)
            {
                return;
            }

            if (combobox_channelAll2 == null)
            {
                return;
            }
            switch (combobox_dirAll2.SelectedIndex)
            {
                case 0:
                    combobox_channelAll2.ItemsSource = DSP.ViewModels.EnumGpioIntputChanClass.StringGpioInputChanDic;
                    break;
                case 1:
                    combobox_channelAll2.ItemsSource = DSP.ViewModels.EnumGpioOutputChanClass.StringGpioOutputChanDic;
                    break;
            }
        }

        private void btn_save_Click(object sender, RoutedEventArgs e)
        {
            // Saves the same DataPack.ToBytes packet that OK would send, so btn_open_Click can
            // read it back with DataPack.ToStruct.
            SaveFileDialog sfd = new SaveFileDialog();
            
            sfd.Filter = TryFindResource("Txt_File_Filter_IO").ToString();
            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {

                // The extension must be exactly ".gpio"; the string comparison is case-sensitive.
                if (System.IO.Path.GetExtension(sfd.FileName) != ".gpio")
                {
                    HelperCollection.DicMsgManager[ipAddress].MsgNotify(new MessageEventArgs() 
                    { 
                        messageType = EnumMessageType.ERROR,
                        buttonStyle = EnumButtonStyle.OK,
                        msg = "Txt_Save_IO_ *.gpio"
                    });
                    return;
                }

                try
                {
                    // FileMode.Create truncates an existing file. Any exception in this block is
                    // shown using its own message.
                    using (FileStream fs = new FileStream(sfd.FileName, FileMode.Create))
                    {
                        bool isState = false;
                        tag_gpio pack = QueryInfo(out isState);
                        // Nothing is written when QueryInfo reports failure.
                        if (isState == true)
                        {
                            byte[] buffer = DataPack.ToBytes(pack);

                            fs.Write(buffer, 0, buffer.Length);
                        }
                    }
                }
                catch (Exception ex)
                {
                    HelperCollection.DicMsgManager[ipAddress].MsgNotify(new MessageEventArgs() 
                    { 
                        messageType = EnumMessageType.ERROR,
                        buttonStyle = EnumButtonStyle.OK,
                        msg = ex.Message
                    });
                }
            }
        }

        private void btn_open_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog ofd = new OpenFileDialog();
                ofd.Filter = TryFindResource("Txt_File_Filter_IO").ToString();

                if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    using (FileStream fs = new FileStream(ofd.FileName, FileMode.Open, FileAccess.Read))
                    {
                        // The whole file is read and turned back into a tag_gpio by
                        // DataPack.ToStruct, then loaded the same way as a device reply.
                        byte[] buffer = new byte[fs.Length];
                        fs.Read(buffer, 0, buffer.Length);
                        // Unlike GpioSetting_GpioGetted, isBusy is not set to true here, so the
                        // selection handlers raised by FillUI run as usual.
                        lock (isBusy)
                        {
                            tag_gpio pack = (tag_gpio)DataPack.ToStruct(buffer, typeof(tag_gpio));
                            FillInfo(pack);
                            FillUI();

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, whether from the dialog, the read or the conversion, is reported
                // as wrong file content.
                MessageEventArgs msg = new MessageEventArgs();
                msg.msg = TryFindResource("Txt_File_Content_Error_Please_Use_Right_File").ToString();
                msg.buttonStyle = EnumButtonStyle.OK;
                msg.messageType = EnumMessageType.ERROR;
                HelperCollection.DicMsgManager[ipAddress].MsgNotify(msg);
            }
        }

        private void btn_all_Click(object sender, RoutedEventArgs e)
        {

        }
        #region 是否设置成功
        /// <summary>
        /// 关闭弹出窗口
        /// </summary>
        private void closePopUp()
        {
            // Shared by the timeout and by a failed QueryInfo in btn_ok_Click; unlike the set
            // reply, it leaves the dialog open.
            gridMask.Visibility = Visibility.Hidden;
            IsIndeterminatePB.IsIndeterminate = false;
            timer.Stop();
        }

        /// <summary>
        /// 设备断线,隐藏相关按钮
        /// </summary>
        private void OnfflineDev()
        {
            // Only OK is disabled; getGpioInfo enables it again when the device is found.
            btn_ok.IsEnabled = false;
        }
        #endregion
    }
}
