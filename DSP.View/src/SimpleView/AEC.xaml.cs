/*
 * Shows and edits, for one echo canceller, which input channels feed its near-end and far-end
 * mixes. Each toggle button stands for one column of the AEC selector model's MixMatrix. Row
 * aecIndex*2 holds the near mix and row aecIndex*2+1 the far mix. ReLoadNearView and ReLoadFarView
 * rebuild the buttons from the device's input count, and ReLoadView then attaches the handlers
 * that write clicks back into the matrix. AEC_PropertyChanged pushes matrix changes back onto the
 * buttons, and a TopParamSetted event from the device rebuilds everything and refills the selector
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using System.Net;
using System.ComponentModel;
using System.Linq;

using DSP.Theme.Controls;
using DSP.ViewModels;
using DSP.Config;
using DSP.Protocol;
using DSP.Models;

namespace DSP.View.SimpleView
{
    /// <summary>
    /// AEC.xaml 的交互逻辑
    /// </summary>
    public partial class AEC : BaseView
    {
        /// <summary>
        /// The position of a button in these lists is the MixMatrix column it edits, because the
        /// click handlers find the column with IndexOf. Both lists are cleared and refilled on
        /// every reload.
        /// </summary>
        List<CornerToogleButton> onMix, farMix;

        /// <summary>
        /// Fixed buttons are created once in the constructor and re-added to the panels on each
        /// reload. Their handlers and language updates therefore carry over between rebuilds.
        /// </summary>
        CornerToogleButton btn_selected_teacher;
        CornerToogleButton btn_selected_mic4;
        CornerToogleButton btn_selected_mic3;
        CornerToogleButton btn_selected_mic2;
        CornerToogleButton btn_selected_mic1;
        CornerToogleButton btn_ans;

        Style buttonStyle;

        /// <summary>
        /// Selects which echo canceller this panel edits, and with it the MixMatrix rows aecIndex*2
        /// (near) and aecIndex*2+1 (far).
        /// </summary>
        int aecIndex = 0;

        int widthNearMixGrid = 24;
        /// <summary>
        /// This index fetches the shared AEC selector model. It is separate from DspIndex, which
        /// fetches this canceller's own AEC model.
        /// </summary>
        int aecSelectorDspIndex;

        EnumDeviceType deviceType;

        /// <summary>
        /// Fields are stored before the loaders run because every loader reads DevIP and the
        /// indexes. LoadResources must come before ReLoadView so the new buttons get the mix style.
        /// </summary>
        public AEC(IPAddress devIp, int dspIndex, int aecSelectorDspIndex, EnumDeviceType deviceType, int aecIndex)
        {
            onMix = new List<CornerToogleButton>();
            farMix = new List<CornerToogleButton>();


            btn_selected_teacher = new CornerToogleButton();
            btn_selected_mic4 = new CornerToogleButton();
            btn_selected_mic3 = new CornerToogleButton();
            btn_selected_mic2 = new CornerToogleButton();
            btn_selected_mic1 = new CornerToogleButton();
            btn_ans = new CornerToogleButton();


            this.DevIP = devIp;
            DspIndex = dspIndex;
            this.deviceType = deviceType;

            this.aecIndex = aecIndex;

            this.aecSelectorDspIndex = aecSelectorDspIndex;

            InitializeComponent();

            this.Loaded += AEC_Loaded;
            this.Unloaded += AEC_Unloaded;

            LoadResources();
            SetModel();
            SetBind();
            ReLoadView();

        }

        /// <summary>
        /// Undoes what AEC_Loaded and SetBind attached, so a panel taken out of the tree no longer
        /// reacts to language, matrix or top-parameter events.
        /// </summary>
        void AEC_Unloaded(object sender, RoutedEventArgs e)
        {
            CommonMsgManager.LanguageChanged -= new EventHandler<NetEventArgs>(CommonMsgManager_LanguageChanged);

            for (int i = 0; i < AECSelectorViewModel.AECSlectorModel(DevIP, aecSelectorDspIndex).CompileFiledList.Count; i++)
            {
                if (AECSelectorViewModel.AECSlectorModel(DevIP, aecSelectorDspIndex).CompileFiledList[i].FieldInfo.FieldName == "REFMIXERPARAAECINPUTCONFIG")
                {
                    AECSelectorViewModel.AECSlectorModel(DevIP, aecSelectorDspIndex).CompileFiledList[i].Value.PropertyChanged -= new PropertyChangedEventHandler(AEC_PropertyChanged);
                }
            }
            HelperCollection.DicMsgManager[DevIP].TopParamSetted -= new EventHandler<NetEventArgs>(For_TopParam_ChangeView);
        }

        /// <summary>
        /// SetBind is repeated here because Unloaded removed its handlers, so a panel shown again
        /// is subscribed once more.
        /// </summary>
        void AEC_Loaded(object sender, RoutedEventArgs e)
        {
            CommonMsgManager.LanguageChanged += new EventHandler<NetEventArgs>(CommonMsgManager_LanguageChanged);
            SetBind();
        }

        private void SetModel()
        {
            // Marks the shared AEC model as the echo-cancel processing type and makes it the XAML
            // binding source. It is called again after the top parameters change.
            DSP.Models.AEC aec = AECViewModel.AECModel(DevIP, DspIndex);
            aec.CurrentType = DSP.Models.eproc_type.PROC_AEC;

            this.DataContext = aec;

        }

        private void LoadResources()
        {

            // The result can be null when the key is not found. Every place that applies it checks
            // for null and otherwise keeps the default look.
            buttonStyle = (Style)this.TryFindResource("MixMaxtrixStyle");

        }

        private void SetBind()
        {


            // Only the REFMIXERPARAAECINPUTCONFIG fields of the selector model are watched,
            // because those values are the matrix cells the buttons show.
            for (int i = 0; i < AECSelectorViewModel.AECSlectorModel(DevIP, aecSelectorDspIndex).CompileFiledList.Count; i++)
            {
                if (AECSelectorViewModel.AECSlectorModel(DevIP, aecSelectorDspIndex).CompileFiledList[i].FieldInfo.FieldName == "REFMIXERPARAAECINPUTCONFIG")
                {
                    // Removing before adding keeps a single subscription, even though SetBind runs
                    // from the constructor, from Loaded and on every TopParamSetted event.
                    AECSelectorViewModel.AECSlectorModel(DevIP, aecSelectorDspIndex).CompileFiledList[i].Value.PropertyChanged -= new PropertyChangedEventHandler(AEC_PropertyChanged);
                    AECSelectorViewModel.AECSlectorModel(DevIP, aecSelectorDspIndex).CompileFiledList[i].Value.PropertyChanged += new PropertyChangedEventHandler(AEC_PropertyChanged);
                }
            }


            HelperCollection.DicMsgManager[DevIP].TopParamSetted -= new EventHandler<NetEventArgs>(For_TopParam_ChangeView);
            HelperCollection.DicMsgManager[DevIP].TopParamSetted += new EventHandler<NetEventArgs>(For_TopParam_ChangeView);

        }
        void CommonMsgManager_LanguageChanged(object sender, NetEventArgs e)
        {
            // Label changes are queued on the view's dispatcher, the thread that owns the buttons.
            // The near teacher button and the extra far button share one text, and each mic label
            // is the localized prefix followed by its number.
            this.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    //near mix
                    btn_selected_teacher.Content = this.TryFindResource("ExperienceString").ToString();
                    btn_selected_mic4.Content = this.TryFindResource("ExperienceString").ToString();

                    btn_selected_mic1.Content = this.TryFindResource("MicString") + (1).ToString();
                    btn_selected_mic2.Content = this.TryFindResource("MicString") + (2).ToString();
                    btn_selected_mic3.Content = this.TryFindResource("MicString") + (3).ToString();

                    btn_ans.Content = this.TryFindResource("ANS").ToString();

                }));

        }
        #region #// 事件

        /// <summary>
        /// Runs after the device's top parameters are set. The model, bindings and buttons are
        /// rebuilt first, and then the selector model is refilled from the parameter block that
        /// matches the device type.
        /// </summary>
        void For_TopParam_ChangeView(object sender, NetEventArgs e)
        {
            SetModel();
            SetBind();
            ReLoadView();

            // Mini3, NetMaxM and NetMaxL share the normal block, while MinE and Mini4 each have
            // their own. Device types not listed here are not refilled.
            switch (deviceType)
            {
                case EnumDeviceType.MinE:
                    AECSelectorViewModel.AECSlectorModel(DevIP, aecSelectorDspIndex).FillParams(
                        ParamManagerCollection.DicParamManager[DevIP].TagSetup_44DA.aec_selector);
                    break;
                case EnumDeviceType.Mini3:
                case EnumDeviceType.NetMaxM:
                case EnumDeviceType.NetMaxL:
                    AECSelectorViewModel.AECSlectorModel(DevIP, aecSelectorDspIndex).FillParams(
                        ParamManagerCollection.DicParamManager[DevIP].TagSetup_Normal.aec_selector);
                break;
            case EnumDeviceType.Mini4:
                AECSelectorViewModel.AECSlectorModel(DevIP, aecSelectorDspIndex).FillParams(
                    ParamManagerCollection.DicParamManager[DevIP].TagSetup_4Aec.aec_selector);
                    break;
            }

        }


        /// <summary>
        /// Handlers are attached only after both panels are rebuilt, so the IsChecked values set on
        /// the newly created buttons while loading do not write back into the matrix.
        /// Remove-then-add avoids doubled handlers on the reused fixed buttons.
        /// </summary>
        private void ReLoadView()
        {
            ReLoadNearView();
            ReLoadFarView();

            foreach (CornerToogleButton btn in onMix)
            {
                btn.Checked -= new RoutedEventHandler(
                    btn_near_Checked);
                btn.Checked += new RoutedEventHandler(
                    btn_near_Checked);

                btn.Unchecked -= new RoutedEventHandler(
                    btn_near_Unchecked);
                btn.Unchecked += new RoutedEventHandler(
                    btn_near_Unchecked);
            }

            foreach (CornerToogleButton btn in farMix)
            {
                btn.Checked -= new RoutedEventHandler(
                    btn_far_Checked);
                btn.Checked += new RoutedEventHandler(
                    btn_far_Checked);

                btn.Unchecked -= new RoutedEventHandler(btn_far_Unchecked);
                btn.Unchecked += new RoutedEventHandler(btn_far_Unchecked);

            }

        }

        /// <summary>
        /// Keeps the buttons in step with matrix values changed elsewhere. Only values found in
        /// NotifyValueDic that belong to one of this canceller's two rows are applied.
        /// </summary>
        void AEC_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            INotifyValue iValue = sender as INotifyValue;

            if (ParamManagerCollection.DicParamManager[DevIP].NotifyValueDic.ContainsKey(iValue))
            {
                int chanelnum = DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALINPUTNUM_MIXER;

                // The field's first item index runs flat across rows of TOTALINPUTNUM_MIXER
                // columns. With 10 columns, index 23 gives column 3 and row 2, which for aecIndex
                // 1 is the near row, so onMix[3] is set.
                int rest = ParamManagerCollection.DicParamManager[DevIP].NotifyValueDic[iValue].FieldInfo.ItemIndexs[0] % chanelnum;

                int groupIndex = (int)Math.Floor(ParamManagerCollection.DicParamManager[DevIP].NotifyValueDic[iValue].FieldInfo.ItemIndexs[0] /
                    (double)chanelnum);

                if (groupIndex == aecIndex * 2)
                {
                    // Columns beyond the last button in the list are skipped.
                    if (onMix.Count > rest)
                    {
                        onMix[rest].IsChecked = (bool)iValue.Value;
                    }
                }
                else if (groupIndex == aecIndex * 2 + 1)
                {
                    if (farMix.Count > rest)
                    {
                        farMix[rest].IsChecked = (bool)iValue.Value;
                    }
                }
            }

        }
        /// <summary>
        /// Unchecking a far button clears only its far cell and leaves the near cell of the same
        /// column as it is.
        /// </summary>
        void btn_far_Unchecked(object sender, RoutedEventArgs e)
        {
            CornerToogleButton btn = sender as CornerToogleButton;
            if (btn != null)
            {
                // The list position is the matrix column. A button not in the list (index -1) is
                // ignored.
                int i = farMix.IndexOf(btn);
                if (i >= 0)
                {
                    AECSelectorViewModel.AECSlectorModel(DevIP, aecSelectorDspIndex).MixMatrix[aecIndex * 2 + 1, i].Value = false;
                }
            }
        }
        void btn_near_Unchecked(object sender, RoutedEventArgs e)
        {
            CornerToogleButton btn = sender as CornerToogleButton;
            if (btn != null)
            {
                int i = onMix.IndexOf(btn);
                if (i >= 0)
                {
                    AECSelectorViewModel.AECSlectorModel(DevIP, aecSelectorDspIndex).MixMatrix[aecIndex * 2, i].Value = false;
                }
            }
        }

        /// <summary>
        /// Near and far are exclusive per column through these buttons: checking far sets the far
        /// cell and clears the near cell.
        /// </summary>
        void btn_far_Checked(object sender, RoutedEventArgs e)
        {
            CornerToogleButton btn = sender as CornerToogleButton;
            if (btn != null)
            {
                int i = farMix.IndexOf(btn);
                if (i >= 0)
                {
                    AECSelectorViewModel.AECSlectorModel(DevIP, aecSelectorDspIndex).MixMatrix[aecIndex * 2, i].Value = false;
                    AECSelectorViewModel.AECSlectorModel(DevIP, aecSelectorDspIndex).MixMatrix[aecIndex * 2 + 1, i].Value = true;
                }
            }
        }

        /// <summary>
        /// The reverse of btn_far_Checked: the near cell is set and the far cell of the same column
        /// is cleared.
        /// </summary>
        void btn_near_Checked(object sender, RoutedEventArgs e)
        {
            CornerToogleButton btn = sender as CornerToogleButton;
            if (btn != null)
            {
                int i = onMix.IndexOf(btn);
                if (i >= 0)
                {
                    AECSelectorViewModel.AECSlectorModel(DevIP, aecSelectorDspIndex).MixMatrix[aecIndex * 2, i].Value = true;
                    AECSelectorViewModel.AECSlectorModel(DevIP, aecSelectorDspIndex).MixMatrix[aecIndex * 2 + 1, i].Value = false;
                }
            }
        }

        #endregion

        #region #// 刷新

        /// <summary>
        /// Rebuilds the near row. There is one button per local input in columns 0 to
        /// TOTALINPUTNUM-1, then the teacher button, then for Mini4 some extra buttons.
        /// </summary>
        private void ReLoadNearView()
        {
            pannel_near.Children.Clear();
            onMix.Clear();

            //获取本地输入通道的数量
            int micNum = DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALINPUTNUM;

            for (int i = 0; i < micNum; i++)
            {
                CornerToogleButton btn = new CornerToogleButton();
                btn.Content = (i + 1).ToString();
                if (buttonStyle != null)
                {
                    btn.Style = buttonStyle;
                }

                //单路设备处理
                if (i == DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALINPUTNUM - 1)
                {
                    // The last input is labelled MIC plus its number, e.g. MIC8 for 8 inputs. When
                    // a demo device is set, it instead takes the name of that device's last input
                    // channel.
                    btn.Content = "MIC" + (i + 1).ToString();
                    if (DevManager.CurrentDemo.Device != null)
                    {
                        DSP.Models.InputSource currentDemoIS =
                             ParamManagerCollection.DicParamManager[
                             DevManager.CurrentDemo.Device.DemoIP].InputModel(DevManager.CurrentDemo.Device.DemoIP);

                        btn.Content = currentDemoIS.ChanInputList.Last<ChanInput>().ChanName;
                    }
                }

                pannel_near.Children.Add(btn);
                onMix.Add(btn);

                btn.IsChecked = AECSelectorViewModel.AECSlectorModel(DevIP, aecSelectorDspIndex).MixMatrix[aecIndex * 2, i].Value;
            }



            //near 教师机音量
            btn_selected_teacher.Content = this.TryFindResource("ExperienceString");

            if (buttonStyle != null)
            {
                btn_selected_teacher.Style = buttonStyle;
            }

            pannel_near.Children.Add(btn_selected_teacher);
            onMix.Add(btn_selected_teacher);
            // The teacher button sits in column micNum, one past the last local input.
            btn_selected_teacher.IsChecked = AECSelectorViewModel.AECSlectorModel(DevIP, aecSelectorDspIndex).MixMatrix[aecIndex * 2, micNum].Value;




            // Column layout for Mini4 with N inputs: N is the teacher button, N+1 an unused
            // column, N+2 ANS, and N+3 to N+5 are MIC1 to MIC3. MIC1 to MIC3 appear only when
            // aecIndex is at least 1, 2 or 3. Each micNum++ keeps the counter equal to the next
            // button's list position.
            if (deviceType == EnumDeviceType.Mini4)
            {
                CornerToogleButton temp = new CornerToogleButton()
                {
                    Visibility = Visibility.Collapsed
                };

                //填空
                micNum++;
                // The hidden placeholder goes into onMix but not into the panel. Without it, every
                // later button would sit one position short and IndexOf would return the wrong
                // column.
                onMix.Add(temp);
                micNum++;

                //ANS
                if (buttonStyle != null)
                {
                    btn_ans.Style = buttonStyle;
                }
                pannel_near.Children.Add(btn_ans);
                btn_ans.Content = this.TryFindResource("ANS").ToString();
                onMix.Add(btn_ans);
                btn_ans.IsChecked = AECSelectorViewModel.AECSlectorModel(DevIP, aecSelectorDspIndex).MixMatrix[aecIndex * 2, micNum].Value;


                //MIC1
                if (aecIndex >= 1)
                {
                    btn_selected_mic1.Content = this.TryFindResource("MicString") + (1).ToString();

                    if (buttonStyle != null)
                    {
                        btn_selected_mic1.Style = buttonStyle;
                    }

                    pannel_near.Children.Add(btn_selected_mic1);
                    onMix.Add(btn_selected_mic1);

                    //实际上对应的是 mic1, 需要加上教室机的1通道
                    micNum++;

                    btn_selected_mic1.IsChecked = AECSelectorViewModel.AECSlectorModel(DevIP, aecSelectorDspIndex).MixMatrix[aecIndex * 2, micNum].Value;

                }

                //MIC2
                if (aecIndex >= 2)
                {
                    btn_selected_mic2.Content = this.TryFindResource("MicString") + (2).ToString();

                    if (buttonStyle != null)
                    {
                        btn_selected_mic2.Style = buttonStyle;
                    }

                    pannel_near.Children.Add(btn_selected_mic2);
                    onMix.Add(btn_selected_mic2);

                    //实际上对应的是 mic2, 需要加上教室机的2通道
                    micNum++;

                    btn_selected_mic2.IsChecked = AECSelectorViewModel.AECSlectorModel(DevIP, aecSelectorDspIndex).MixMatrix[aecIndex * 2, micNum].Value;

                }

                //MIC3
                if (aecIndex >= 3)
                {
                    btn_selected_mic3.Content = this.TryFindResource("MicString") + (3).ToString();
                    btn_selected_mic3.Width = 80;

                    if (buttonStyle != null)
                    {
                        btn_selected_mic3.Style = buttonStyle;
                    }

                    pannel_near.Children.Add(btn_selected_mic3);
                    onMix.Add(btn_selected_mic3);

                    //实际上对应的是 mic3, 需要加上教室机的3通道
                    micNum++;

                    btn_selected_mic3.IsChecked = AECSelectorViewModel.AECSlectorModel(DevIP, aecSelectorDspIndex).MixMatrix[aecIndex * 2, micNum].Value;

                }
            }

        }



        /// <summary>
        /// Mirrors ReLoadNearView for the far row aecIndex*2+1. It holds the local inputs in
        /// columns 0 to TOTALINPUTNUM-1 and a collapsed button at column TOTALINPUTNUM. That button
        /// still loads its state and stays in farMix, so list positions keep matching matrix
        /// columns.
        /// </summary>
        private void ReLoadFarView()
        {
            pannel_far.Children.Clear();
            farMix.Clear();

            //获取本地输入通道的数量
            int micNum = DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALINPUTNUM;

            for (int i = 0; i < micNum; i++)
            {
                CornerToogleButton btn = new CornerToogleButton();
                btn.Content = (i + 1).ToString();
                if (buttonStyle != null)
                {
                    btn.Style = buttonStyle;
                }

                //单路设备处理
                if (i == DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALINPUTNUM - 1)
                {
                    btn.Content = "MIC" + (i + 1).ToString();
                    if (DevManager.CurrentDemo.Device != null)
                    {
                        DSP.Models.InputSource currentDemoIS =
                             ParamManagerCollection.DicParamManager[
                             DevManager.CurrentDemo.Device.DemoIP].InputModel(DevManager.CurrentDemo.Device.DemoIP);

                        btn.Content = currentDemoIS.ChanInputList.Last<ChanInput>().ChanName;
                    }
                }

                pannel_far.Children.Add(btn);
                farMix.Add(btn);

                btn.IsChecked = AECSelectorViewModel.AECSlectorModel(DevIP, aecSelectorDspIndex).MixMatrix[aecIndex * 2 + 1, i].Value;
            }


            //far 教师机音量
            btn_selected_mic4.Content = this.TryFindResource("ExperienceString");

            btn_selected_mic4.Visibility = Visibility.Collapsed;

            if (buttonStyle != null)
            {
                btn_selected_mic4.Style = buttonStyle;
            }

            pannel_far.Children.Add(btn_selected_mic4);
            farMix.Add(btn_selected_mic4);
            btn_selected_mic4.IsChecked = AECSelectorViewModel.AECSlectorModel(DevIP, aecSelectorDspIndex).MixMatrix[aecIndex * 2 + 1, micNum].Value;
        }

        #endregion
    }
}
