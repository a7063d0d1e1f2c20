/*
 * Shows and edits one device's SPL model at one DspIndex. It builds 33 toggle buttons that read
 * and write the model's MixMatrix booleans, and draws the model in a diagram. It listens to the
 * device's message manager for input-channel changes and top-level parameter updates, and it also
 * watches the model's EnDynamic field values. On each of these it re-syncs the button states, the
 * diagram's channel index and the header prefix. Construction order matters: the buttons must
 * exist and DevIP must be set before DspIndex is assigned, because the DspIndex setter immediately
 * refreshes from both. Copy and paste go through the shared ParamManagerCollection.ClipboardList.
 */
using DSP.Common;
using DSP.Models;
using DSP.Protocol;
using DSP.Theme.Controls;
using DSP.ViewModels;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using CheckBox = System.Windows.Controls.CheckBox;
using DSP.View.UserControls;


namespace DSP.View.SimpleView
{
    public partial class SPL : BaseView
    {
        /// <summary>
        /// Setting DspIndex re-binds the view to the model at the new index by reloading the button
        /// states, the diagram model and the DataContext; that refresh reads DevIP and
        /// cornerButtons, so both must be ready before any assignment.
        /// </summary>
        public override int DspIndex
        {
            get
            {
                return base.DspIndex;
            }
            set
            {
                base.DspIndex = value;
                HandleInputChanChanged();
            }
        }

        /// <summary>
        /// A button's position in this list is the MixMatrix index it mirrors, so the order in
        /// which Init adds buttons defines the mapping.
        /// </summary>
        private List<CornerToogleButton> cornerButtons = new List<CornerToogleButton>();
        /// <summary>
        /// Lets the Loaded handler run the full refresh only on the first load.
        /// </summary>
        bool isInited = false;
        public SPL(System.Net.IPAddress devIP, int dspIndex)
        {
            InitializeComponent();
            Init();
            DevIP = devIP;
            // Assigned after DevIP because the setter's refresh looks up the parameter manager and
            // model by DevIP.
            DspIndex = dspIndex;
            Register();
            this.HeaderPrefix = CommonData.GetHeaderPrefix(ChanType.INPUT, this.DevIP);
        }
        private void Init()
        {
            // The slider ranges are skipped in the designer and applied only at run time.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                this.slider_maxgain.DividedPoints = new double[] { -0, 20 };
                this.slider_mingain.DividedPoints = new double[] { -20, 0 };
                this.slider_senseRatio.DividedPoints = new double[] { 0.5, 1.5 };
                this.slider_speed.DividedPoints = new double[] { 1, 60000 }; ;
                this.slider_trim.DividedPoints = new double[] { -10, 10 };
                this.slider_distance.DividedPoints = new double[] { -0, 15 };
                this.slider_noise_thr.DividedPoints = new double[] { -60, -24 };
            }
            // Creates buttons labelled 1 to 33; for example, i = 0 gets content "1" and controls
            // MixMatrix[0]. The handlers are attached here, so later code that sets IsChecked also
            // raises them and writes the same value back into the model.
            for (int i = 0; i < 33; i++)
            {
                CornerToogleButton cornerButton = new CornerToogleButton();
                cornerButton.Style = (Style)this.TryFindResource("CornerButton");
                cornerButton.Height = 36;
                cornerButton.Width = 61.8;
                cornerButton.Content = (i + 1).ToString();
                pannel_mask.Children.Add(cornerButton);
                cornerButtons.Add(cornerButton);
                cornerButton.Checked += CornerButton_Checked;
                cornerButton.Unchecked += CornerButton_Unchecked;
            }
        }
        /// <summary>
        /// mixmatrix对象的值改变
        /// </summary>
        void CornerButton_Unchecked(object sender, RoutedEventArgs e)
        {
            // Finds the sender's MixMatrix slot from its position in cornerButtons; a sender not
            // in the list gives index -1 and is ignored.
            CornerToogleButton checkbox = sender as CornerToogleButton;
            if (checkbox != null)
            {
                int index = cornerButtons.IndexOf(checkbox);
                if (index >= 0)
                {
                    SPLViewModel.SPLModel(DevIP, DspIndex).MixMatrix[index].Value = false;
                }
            }
        }
        void CornerButton_Checked(object sender, RoutedEventArgs e)
        {
            CornerToogleButton checkbox = sender as CornerToogleButton;
            if (checkbox != null)
            {
                int index = cornerButtons.IndexOf(checkbox);
                if (index >= 0)
                {
                    SPLViewModel.SPLModel(DevIP, DspIndex).MixMatrix[index].Value = true;
                }
            }
        }
        /// <summary>
        /// Each handler is removed before it is added, so calling Register again does not subscribe
        /// it twice.
        /// </summary>
        private void Register()
        {
            HelperCollection.DicMsgManager[DevIP].CurrentInputChanChanged -= Instance_CurrentInputChanChanged;
            HelperCollection.DicMsgManager[DevIP].CurrentInputChanChanged += Instance_CurrentInputChanChanged;

            HelperCollection.DicMsgManager[DevIP].TopParamSetted -= Instance_TopParamSetted;
            HelperCollection.DicMsgManager[DevIP].TopParamSetted += Instance_TopParamSetted;

            this.MenuShowed -= Echo_View_MenuShowed;
            this.Pasted -= Echos_View_Pasted;
            this.Copyed -= Echos_View_Copyed;

            this.MenuShowed += Echo_View_MenuShowed;
            this.Pasted += Echos_View_Pasted;
            this.Copyed += Echos_View_Copyed;


            this.IsVisibleChanged += SPL_IsVisibleChanged;

            var model = SPLViewModel.SPLModel(DevIP, DspIndex);

            if (model != null)
            {
                // Only entries whose field is named EnDynamic are watched, so SPL_PropertyChanged
                // receives changes to those values alone.
                for (int i = 0; i < model.CompileFiledList.Count; i++)
                {
                    if (model.CompileFiledList[i].FieldInfo.FieldName == "EnDynamic")
                    {
                        model.CompileFiledList[i].Value.PropertyChanged -= SPL_PropertyChanged;
                        model.CompileFiledList[i].Value.PropertyChanged += SPL_PropertyChanged;
                    }
                }
            }
        }

        void SPL_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Refreshes the header prefix, this time passing the model, when the view is visible;
            // if there is no model, the prefix is left as it is.
            if (this.Visibility == Visibility.Visible)
            {
                DSP.Models.SPL splModel = SPLViewModel.SPLModel(DevIP, DspIndex);
                if (splModel == null)
                {
                    return;
                }
                this.HeaderPrefix = CommonData.GetHeaderPrefix(ChanType.INPUT, this.DevIP, splModel);
            }
        }

        void Instance_TopParamSetted(object sender, NetEventArgs e)
        {
            DSP.Models.SPL splModel = SPLViewModel.SPLModel(DevIP, DspIndex);
            if (splModel == null)
            {
                return;
            }
            // Copies all 33 MixMatrix values into the buttons after a top-level parameter set;
            // each assignment raises the button handlers, which write the same value back.
            for (int i = 0; i < 33; i++)
            {
                cornerButtons[i].IsChecked = splModel.MixMatrix[i].Value;
            }
        }

        void SPL_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Finds the parameter that owns the changed value; a value not registered in
            // NotifyValueDic is ignored.
            INotifyValue inotifyValue = sender as INotifyValue;
            if (ParamManagerCollection.DicParamManager[DevIP].NotifyValueDic.ContainsKey(inotifyValue))
            {
                DSP.Models.SPL splModel = ParamManagerCollection.DicParamManager[DevIP].NotifyValueDic[inotifyValue].Param as DSP.Models.SPL;
                // Changes that belong to any channel other than the current input channel do not
                // touch the buttons.
                if (splModel.ChanIndex != ParamManagerCollection.DicParamManager[DevIP].CurrentInputChanIndex)
                    return;
                // The field's first item index modulo 33 picks the button; for example, item index
                // 35 maps to button 2, the one labelled "3".
                int index = ParamManagerCollection.DicParamManager[DevIP].NotifyValueDic[inotifyValue].FieldInfo.ItemIndexs[0] % 33;
                // The cast requires the EnDynamic value to be a boxed bool.
                cornerButtons[index].IsChecked = (bool)inotifyValue.Value;
            }
        }

        void Echos_View_Copyed(object sender, RoutedEventArgs e)
        {
            // Copy replaces the whole clipboard with a single copy of the current model.
            ParamManagerCollection.ClipboardList.Clear();
            ParamManagerCollection.ClipboardList.Add(SPLViewModel.SPLModel(DevIP, DspIndex).Copy());
        }

        void Echos_View_Pasted(object sender, RoutedEventArgs e)
        {
            // Before pasting, this checks again that the first clipboard entry is an SPL, so a
            // clipboard filled from a different model type does nothing here.
            this.IsCanPaste = ParamManagerCollection.ClipboardList.Count > 0 && (ParamManagerCollection.ClipboardList[0] as DSP.Models.SPL != null);
            if (this.IsCanPaste)
            {
                SPLViewModel.SPLModel(DevIP, DspIndex).Paste(ParamManagerCollection.ClipboardList[0]);
            }
        }

        void Echo_View_MenuShowed(object sender, RoutedEventArgs e)
        {
            // Opening the menu enables paste only when the first clipboard entry is an SPL model.
            this.IsCanPaste = ParamManagerCollection.ClipboardList.Count > 0 && (ParamManagerCollection.ClipboardList[0] as DSP.Models.SPL != null);
        }

        void Instance_CurrentInputChanChanged(object sender, System.EventArgs e)
        {
            // Only a visible view reacts; hidden views are not updated by this handler.
            if (this.Visibility == Visibility.Visible)
            {
                DSP.Models.SPL splModel = SPLViewModel.SPLModel(DevIP, DspIndex);
                if (splModel == null)
                {
                    return;
                }
                int index = ParamManagerCollection.DicParamManager[DevIP].CurrentInputChanIndex;
                splDiagram.ChanIndex = index;
                for (int i = 0; i < 33; i++)
                {
                    cornerButtons[i].IsChecked = splModel.MixMatrix[i].Value;
                    // The button for the current input channel is disabled and all others are
                    // enabled; for example, channel index 4 disables the button labelled "5".
                    if (i == index)
                    {
                        cornerButtons[i].IsEnabled = false;
                    }
                    else
                    {
                        cornerButtons[i].IsEnabled = true;
                    }
                }
                this.HeaderPrefix = CommonData.GetHeaderPrefix(ChanType.INPUT, this.DevIP, splModel);
            }
        }

        private void SPL_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once, because WPF raises it again each time the control
            // re-enters the visual tree; the flag limits this refresh to the first time.
            if (!isInited)
                HandleInputChanChanged();
            isInited = true;
        }

        /// <summary>
        /// Unlike the channel-change event handler, this runs whether or not the view is visible.
        /// Besides the buttons, it rebinds the diagram and the DataContext and re-attaches the
        /// EnDynamic listeners for the model at the current DspIndex.
        /// </summary>
        private void HandleInputChanChanged()
        {
            int channelIndex = ParamManagerCollection.DicParamManager[DevIP].CurrentInputChanIndex;
            splDiagram.ChanIndex = channelIndex;
            for (int i = 0; i < 33; i++)
            {
                cornerButtons[i].IsChecked = SPLViewModel.SPLModel(DevIP, DspIndex).MixMatrix[i].Value;
                if (i == channelIndex)
                {
                    cornerButtons[i].IsEnabled = false;
                }
                else
                {
                    cornerButtons[i].IsEnabled = true;
                }
            }
            splDiagram.SPLModel = SPLViewModel.SPLModel(DevIP, DspIndex);
            this.DataContext = SPLViewModel.SPLModel(DevIP, DspIndex);

            var model = SPLViewModel.SPLModel(DevIP, DspIndex);

            if (model != null)
            {
                for (int i = 0; i < model.CompileFiledList.Count; i++)
                {
                    if (model.CompileFiledList[i].FieldInfo.FieldName == "EnDynamic")
                    {
                        // Removing the handler before adding it keeps one subscription per value,
                        // even though Register attaches the same handler.
                        model.CompileFiledList[i].Value.PropertyChanged -= SPL_PropertyChanged;
                        model.CompileFiledList[i].Value.PropertyChanged += SPL_PropertyChanged;
                    }
                }
            }
        }


        private void SPL_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the diagram square: its width follows its actual height, and the third grid
            // column is sized to that same height.
            splDiagram.Width = splDiagram.ActualHeight;
            mainGrid.ColumnDefinitions[2].Width = new GridLength(splDiagram.ActualHeight);
        }
    }
}
