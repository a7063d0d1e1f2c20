/*
 * A view that shows one toggle button per mix-matrix column for the ANS selector of a given device
 * and DSP module, and keeps the buttons and row 0 of that matrix in step both ways. Clicking a
 * button writes true or false into MixMatrix[0, column]. A change to a "cur_in2out_val" field
 * value sets the matching button. When the device manager raises TopParamSetted, the view reloads
 * its model, rebuilds the buttons and refills the selector parameters from the tag setup for the
 * device type. CurrentANSTypeChanged switches the view between ANS and FSAFC layouts. The order of
 * _mBlist is the column order that all of these paths share.
 */
using DSP.ViewModels;
using DSP.Models;
using System;
using System.Windows;
using System.Windows.Controls;
using DSP.Theme;
using DSP.Theme.Controls;
using System.Collections.Generic;
using DSP.Protocol;
using System.Linq;
using DSP.Config;
using System.ComponentModel;


namespace DSP.View.SimpleView
{
    /// <summary>
    /// ANS.xaml 的交互逻辑
    /// </summary>
    public partial class ANS : BaseView
    {
        /// <summary>
        /// The position of a button in this list is its matrix column. Inputs take columns 0 to
        /// TOTALINPUTNUM-1, then come the master, the input mix and, for TDV2208M_ASFC, the call
        /// mix. Panel_output rebuilds the list.
        /// </summary>
        private List<CornerToogleButton> _mBlist = new List<CornerToogleButton>();
        /// <summary>
        /// These three buttons are created once and reused across rebuilds, so LanguageChanged
        /// relabels the same instances that sit in the panel.
        /// </summary>
        private CornerToogleButton _mBlChMaster = new CornerToogleButton();
        private CornerToogleButton _mBlmikemix = new CornerToogleButton();
        private CornerToogleButton _mBlcallmix = new CornerToogleButton();
        /// <summary>
        /// Stays null if the style resource is not found, and every use checks for that.
        /// </summary>
        private Style _mPtBt;

        int _mSlectorDspModule;  //基于标签下的选择器的DSP模块

        EnumDeviceType _mType;

        private DSP.Models.AEC _mAEC;

        /// <summary>
        /// The style must be loaded before Binding_clock builds the buttons, because Panel_output
        /// applies it. Read_Message sets the DataContext last.
        /// </summary>
        public ANS(System.Net.IPAddress devIp, int dspIndex, int ansSelectorDspModule, DSP.Config.EnumDeviceType deviceType)
        {
            DevIP = devIp;
            DspIndex = dspIndex;
            _mType = deviceType;

            _mSlectorDspModule = ansSelectorDspModule;

            // Loaded runs Initial_Binding again, so the subscriptions that Unloaded removes return
            // when the view is shown again.
            Loaded += ANS_Loaded;
            Unloaded += ANS_Unloaded;

            InitializeComponent();

            Initial_Style();
            Initial_Binding();
            Binding_clock();
            Read_Message();

        }
        private void ANS_Unloaded(object sender, RoutedEventArgs e)
        {
            CommonMsgManager.LanguageChanged -= CommonMsgManager_LanguageChanged;

            for (int i = 0; i < ANSSelectorViewModel.ANSSlectorModel(DevIP, _mSlectorDspModule).CompileFiledList.Count; i++)
            {
                if (ANSSelectorViewModel.ANSSlectorModel(DevIP, _mSlectorDspModule).CompileFiledList[i].FieldInfo.FieldName == "cur_in2out_val")
                {
                    // Removing a new delegate works because delegates compare equal by target and
                    // method.
                    ANSSelectorViewModel.ANSSlectorModel(DevIP, _mSlectorDspModule).CompileFiledList[i].Value.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(singleBtchanged);
                }
            }
            HelperCollection.DicMsgManager[DevIP].TopParamSetted -= new EventHandler<NetEventArgs>(CppInterface_TopParamSetted);
            HelperCollection.DicMsgManager[DevIP].CurrentANSTypeChanged -= Canes_CurrentANSTypeChanged;
        }

        private void ANS_Loaded(object sender, RoutedEventArgs e)
        {
            // Subscribing on Loaded and unsubscribing on Unloaded ties the static event and the
            // per-device handlers to the view's visible lifetime.
            CommonMsgManager.LanguageChanged += CommonMsgManager_LanguageChanged;
            Initial_Binding();
        }

        /// <summary>
        /// Fetches the AEC model for this device and DSP index and makes it the DataContext. It
        /// runs again on TopParamSetted to pick up the current model.
        /// </summary>
        private void Read_Message()
        {
            _mAEC = ANSViewModel.ANSModel(DevIP, DspIndex);
            // A model with no processing type is shown as ANS by default.
            if (_mAEC.CurrentType == eproc_type.PROC_NULL)
            {
                _mAEC.CurrentType = eproc_type.PROC_ANS;
            }
            DataContext = _mAEC;
        }

        private void Initial_Style()
        {
            _mPtBt = (Style)TryFindResource("CornerToggleBottonPatchstyle");
        }

        /// <summary>
        /// Each subscription is removed before it is added, so repeated calls from the constructor,
        /// Loaded and TopParamSetted leave exactly one handler per event.
        /// </summary>
        private void Initial_Binding()
        {
            for (int i = 0; i < ANSSelectorViewModel.ANSSlectorModel(DevIP, _mSlectorDspModule).CompileFiledList.Count; i++)
            {
                if (ANSSelectorViewModel.ANSSlectorModel(DevIP, _mSlectorDspModule).CompileFiledList[i].FieldInfo.FieldName == "cur_in2out_val")
                {
                    ANSSelectorViewModel.ANSSlectorModel(DevIP, _mSlectorDspModule).CompileFiledList[i].Value.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(singleBtchanged);
                    ANSSelectorViewModel.ANSSlectorModel(DevIP, _mSlectorDspModule).CompileFiledList[i].Value.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(singleBtchanged);
                }
            }

            HelperCollection.DicMsgManager[DevIP].TopParamSetted -= new EventHandler<NetEventArgs>(CppInterface_TopParamSetted);
            HelperCollection.DicMsgManager[DevIP].TopParamSetted += new EventHandler<NetEventArgs>(CppInterface_TopParamSetted);

            HelperCollection.DicMsgManager[DevIP].CurrentANSTypeChanged -= Canes_CurrentANSTypeChanged;
            HelperCollection.DicMsgManager[DevIP].CurrentANSTypeChanged += Canes_CurrentANSTypeChanged;

        }

        /// <summary>
        /// ANS和FSAFC切换
        /// </summary>
        private void Canes_CurrentANSTypeChanged(object sender, NetEventArgs e)
        {
            // The new type arrives as the sender, boxed as eproc_type. It is not the raising
            // object.
            eproc_type tempType = (eproc_type)sender;

            _mAEC.CurrentType = tempType;


            // ANS shows the level panel and FSAFC hides it. Any other type leaves the visibility
            // as it was.
            switch (tempType)
            {
                case eproc_type.PROC_ANS:
                    {
                        pannel_level.Visibility = System.Windows.Visibility.Visible;
                    }
                    break;
                case eproc_type.PROC_FSAFC:
                    {
                        pannel_level.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    break;
            }

        }

        private void CommonMsgManager_LanguageChanged(object sender, NetEventArgs e)
        {
            // Queues the relabelling on the view's dispatcher, so it runs on the UI thread
            // whatever thread raises the event.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                _mBlChMaster.Content = TryFindResource("DSP_C42_Audio_DSP_Auto_Mixer");
                _mBlmikemix.Content = TryFindResource("DSP_C42_Conferencing_Input_Mix");

                // The suffix is added to the freshly looked-up text, so it appears once and does
                // not build up.
                if (_mType == EnumDeviceType.TDV2208M_ASFC)
                {
                    _mBlmikemix.Content = _mBlmikemix.Content?.ToString() + "(ANS)";
                }

                // The call mix label is refreshed for every device type, even though only
                // TDV2208M_ASFC puts that button in the panel.
                _mBlcallmix.Content = TryFindResource("DSP_C42_Conferencing_Input_Mix").ToString() + "(FSAFC+ANS)";
            }));
        }


        /// <summary>
        /// The order is: reload the model and DataContext, resubscribe, rebuild the buttons from
        /// the current matrix values, then refill the selector parameters.
        /// </summary>
        private void CppInterface_TopParamSetted(object sender, NetEventArgs e)
        {
            Read_Message();
            Initial_Binding();
            Binding_clock();

            // ATS22, TDV2200M and TDV2100M read TagSetup_Normal, TDV2208M_ASFC reads TagSetup_44DA
            // and TDV2100M_4AEC reads TagSetup_4Aec. Other types skip the refill.
            switch (_mType)
            {
                case EnumDeviceType.ATS22:
                case EnumDeviceType.TDV2200M:
                    {
                        ANSSelectorViewModel.ANSSlectorModel(DevIP, _mSlectorDspModule).FillParams(ParamManagerCollection.DicParamManager[DevIP].TagSetup_Normal.ans_selector);
                    }
                    break;
                case EnumDeviceType.TDV2208M_ASFC:
                    {
                        ANSSelectorViewModel.ANSSlectorModel(DevIP, _mSlectorDspModule).FillParams(ParamManagerCollection.DicParamManager[DevIP].TagSetup_44DA.ans_selector);
                    }
                    break;
                case EnumDeviceType.TDV2100M:
                    {

                        ANSSelectorViewModel.ANSSlectorModel(DevIP, _mSlectorDspModule).FillParams(ParamManagerCollection.DicParamManager[DevIP].TagSetup_Normal.ans_selector);
                    }
                    break;
                case EnumDeviceType.TDV2100M_4AEC:
                    {
                        ANSSelectorViewModel.ANSSlectorModel(DevIP, _mSlectorDspModule).FillParams(ParamManagerCollection.DicParamManager[DevIP].TagSetup_4Aec.ans_selector);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The buttons are rebuilt first, then handlers are attached. The -=/+= pair keeps the
        /// reused master and mix buttons from collecting duplicate handlers across rebuilds.
        /// </summary>
        private void Binding_clock()
        {
            Panel_output();
            foreach (CornerToogleButton _bt in _mBlist)
            {
                _bt.Checked -= new RoutedEventHandler(_mBt_Checked);
                _bt.Checked += new RoutedEventHandler(_mBt_Checked);
                _bt.Unchecked -= new RoutedEventHandler(_mBt_Unchecked);
                _bt.Unchecked += new RoutedEventHandler(_mBt_Unchecked);
            }

            // TDV2100M swaps the standard level panel for the AI one. Other types keep the
            // visibility they already have.
            if (_mType == EnumDeviceType.TDV2100M)
            {
                LevelPanel.Visibility = System.Windows.Visibility.Collapsed;
                AILevelPannel.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Ignores any sender that is not registered in the device's NotifyValueDic.
        /// </summary>
        private void singleBtchanged(object sender, PropertyChangedEventArgs e)
        {
            INotifyValue _mExpression = sender as INotifyValue;

            if (DSP.Models.ParamManagerCollection.DicParamManager[DevIP].NotifyValueDic.ContainsKey(_mExpression))
            {
                // ItemIndexs[0] is a flat index with 36 entries per row, where m is the column and
                // n is the row. For example, 5 gives row 0, column 5, which sets button 5, and 40
                // gives row 1, column 4, which is ignored.
                int m = (int)(DSP.Models.ParamManagerCollection.DicParamManager[DevIP].NotifyValueDic[_mExpression].FieldInfo.ItemIndexs[0] % 36);
                int n = (int)Math.Floor((Double)DSP.Models.ParamManagerCollection.DicParamManager[DevIP].NotifyValueDic[_mExpression].FieldInfo.ItemIndexs[0] / (Double)36);

                //ANS掩码
                if (n == 0 && m < _mBlist.Count)
                {

                    // Setting IsChecked raises Checked or Unchecked, which writes the same value
                    // back into MixMatrix[0, m]. Columns past the buttons shown are skipped.
                    _mBlist[m].IsChecked = (Boolean)_mExpression.Value;

                }
            }
        }

        /// <summary>
        /// IndexOf returns -1 for a button not in the list, and such a button writes nothing.
        /// </summary>
        private void _mBt_Checked(object sender, RoutedEventArgs e)
        {
            CornerToogleButton bt = sender as CornerToogleButton;
            int index = 0;
            if (bt != null)
            {
                index = _mBlist.IndexOf(bt);
                if (index >= 0)
                {
                    ANSSelectorViewModel.ANSSlectorModel(DevIP, _mSlectorDspModule).MixMatrix[0, index].Value = true;
                }
            }
        }
        /// <summary>
        /// Mirrors _mBt_Checked and clears the button's column in row 0.
        /// </summary>
        private void _mBt_Unchecked(object sender, RoutedEventArgs e)
        {
            CornerToogleButton bt = sender as CornerToogleButton;
            int index = 0;
            if (bt != null)
            {
                index = _mBlist.IndexOf(bt);
                if (index >= 0)
                {
                    ANSSelectorViewModel.ANSSlectorModel(DevIP, _mSlectorDspModule).MixMatrix[0, index].Value = false;
                }
            }
        }

        /// <summary>
        /// Clears the panel and the list together, so list positions and columns start again from
        /// 0.
        /// </summary>
        private void Panel_output()
        {
            pannel_ans.Children.Clear();
            _mBlist.Clear();

            //** TOTALINPUTNUM：表示100系列T/R通道数。
            int totalInputNum = DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALINPUTNUM;

            // With TOTALINPUTNUM 8, input buttons take columns 0 to 7, the master takes 8, the
            // input mix 9 and the call mix 10.
            for (int i = 0; i < totalInputNum; i++)
            {
                CornerToogleButton _mBt = new CornerToogleButton();
                _mBt.Content = (i + 1).ToString();
                if (_mPtBt != null)
                {
                    _mBt.Style = _mPtBt;
                }

                // The last input gets a placeholder label. When a demo device is set, the label
                // becomes the name of the last channel in that device's input list, looked up by
                // the demo IP and not by DevIP.
                if (i == DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALINPUTNUM - 1)//最后一路用户输入
                {
                    _mBt.Content = "STR_INPUT" + (i + 1).ToString();
                    if (DevManager.CurrentDemo.Device != null)
                    {
                        DSP.Models.InputSource cur = (DSP.Models.InputSource)ParamManagerCollection.DicParamManager[DevManager.CurrentDemo.Device.DemoIP].InputModel(DevManager.CurrentDemo.Device.DemoIP);
                        _mBt.Content = cur.ChanInputList.Last().ChanName;
                    }
                }

                pannel_ans.Children.Add(_mBt);
                _mBlist.Add(_mBt);

                // New input buttons have no Checked handler yet, because Binding_clock attaches
                // handlers after this. So this sets the initial state without writing back to the
                // matrix.
                _mBt.IsChecked = ANSSelectorViewModel.ANSSlectorModel(DevIP, _mSlectorDspModule).MixMatrix[0, i].Value;
            }

            _mBlChMaster.Content = TryFindResource("DSP_C42_Audio_DSP_Auto_Mixer"); //自动混音
            if (_mPtBt != null)
            {
                _mBlChMaster.Style = _mPtBt;
            }

            pannel_ans.Children.Add(_mBlChMaster);
            _mBlist.Add(_mBlChMaster);

            // The master reads the column just after the last input. As a reused button it may
            // already have handlers, so this can echo the same value back into the matrix.
            _mBlChMaster.IsChecked = ANSSelectorViewModel.ANSSlectorModel(DevIP, _mSlectorDspModule).MixMatrix[0, totalInputNum].Value;

            // TDV2100M_4AEC has no input mix button, which leaves the call mix, if present, as the
            // column after the master.
            if (_mType != EnumDeviceType.TDV2100M_4AEC)
            {
                _mBlmikemix.Content = TryFindResource("DSP_C42_Conferencing_Input_Mix");
                if (_mPtBt != null)
                {
                    _mBlmikemix.Style = _mPtBt;
                }
                pannel_ans.Children.Add(_mBlmikemix);
                _mBlist.Add(_mBlmikemix);
            }

            //追加第二个混音通道按钮
            if (_mType == EnumDeviceType.TDV2208M_ASFC)
            {
                // The label is reset at 301 before this suffix is added, so rebuilding does not
                // repeat "(ANS)". The suffix tells this button apart from the call mix.
                _mBlmikemix.Content = _mBlmikemix.Content?.ToString() + "(ANS)";
                _mBlcallmix.Content = TryFindResource("DSP_C42_Conferencing_Input_Mix") + "(FSAFC+ANS)";
                if (_mPtBt != null)
                {
                    _mBlcallmix.Style = _mPtBt;
                }

                pannel_ans.Children.Add(_mBlcallmix);
                _mBlist.Add(_mBlcallmix);

            }


        }
    }
}
