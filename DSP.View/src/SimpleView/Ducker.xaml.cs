/*
 * Runs the editor view for the ducker block of one device and DSP index, and keeps 33 toggle
 * buttons in step with the model's MixMatrix flags in both directions. Clicks write the button's
 * list position into MixMatrix of the model that DuckerViewModel.DuckerModel(DevIP, DspIndex)
 * currently returns. Model changes come back through PropertyChanged on the MixMatrix fields,
 * through TopParamSetted and through input-channel changes, which resync every button. Setting
 * DspIndex moves the handlers from the old model to the new one and refreshes the view. Copy and
 * paste share the single-slot ClipboardList with other views.
 */
using System;
using DSP.Protocol;
using static DSP.Protocol.HelperCollection;
using static DSP.Models.ParamManagerCollection;
using DSP.Theme.Controls;
using DSP.View.UserControls;
using DSP.ViewModels;
using System.Collections.Generic;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using DSP.Models;

namespace DSP.View.SimpleView
{
    /// <summary>
    /// Ducker.xaml 的交互逻辑
    /// </summary>
    public partial class Ducker : BaseView
    {
        /// <summary>
        /// Button list whose positions 0..32 match MixMatrix indices; button content is position +
        /// 1, so the button showing "5" sits at index 4.
        /// </summary>
        private List<CornerToogleButton> mixMaxtrix;
        /// <summary>
        /// Only gates RefreshState to the first Loaded event; once true it stays true.
        /// </summary>
        private bool canSetThreshold;
        private bool isInited;
        public Ducker(IPAddress devIP, int dspIndex)
        {
            // The list is filled in InitializeLoaded before DspIndex is assigned, because the
            // DspIndex setter calls RefreshState, which indexes buttons 0..32 and would throw on
            // an empty list.
            mixMaxtrix = new List<CornerToogleButton>();
            this.canSetThreshold = false;
            this.isInited = false;
            // DevIP must be set before InitializeLoaded and DspIndex, since the header prefix and
            // every model lookup are keyed by it.
            this.DevIP = devIP;
            this.InitializeComponent();
            this.InitializeLoaded();
            this.DspIndex = dspIndex;
        }

        public override int DspIndex
        {
            get
            {
                return base.DspIndex;
            }
            set
            {
                // RemoveEvent runs before base.DspIndex changes, so it unhooks the MixMatrix
                // handlers from the previous model. On the constructor's first call the old
                // index may hold no Ducker, and nothing is hooked yet.
                if (DuckerViewModel.DuckerModel(this.DevIP, base.DspIndex) != null)
                {
                    RemoveEvent();
                }
                base.DspIndex = value;
                RefreshState();
                AddEvent();
            }
        }

        private void InitializeLoaded()
        {
            // 为了设计器时能看到效果
            if (DesignerProperties.GetIsInDesignMode(this))
            {
            }
            else
            {
                // Slider DividedPoints are assigned only at run time; in design mode the sliders
                // keep their defaults.
                this.slider_gain.DividedPoints = new double[] { -72, 12 };
                this.slider_attack.DividedPoints = new double[] { 10, 500 };
                this.slider_release.DividedPoints = new double[] { 10, 30000 };
                this.slider_depth.DividedPoints = new double[] { -72, 0 };
                this.slider_threshold.DividedPoints = new double[] { -60, 0 };
                this.slider_hold.DividedPoints = new double[] { 10, 10000 };
            }

            // The count 33 must match the fixed 33 in the resync loops and the modulo in
            // DuckerEditor_PropertyChanged.
            for (var i = 0; i < 33; i++)
            {
                // 创建ToggleButton
                var toggleButton = new CornerToogleButton();
                toggleButton.Style = (Style)this.TryFindResource("ducker_toogle_button_style"); ;
                toggleButton.Height = 36;
                toggleButton.Width = 61.8;
                toggleButton.Content = (i + 1).ToString();
                // 添加Panel中
                this.pannel_mask.Children.Add(toggleButton);
                // 加入集合中
                this.mixMaxtrix.Add(toggleButton);
                // Setting IsChecked from code also raises these events, so each resync writes the
                // value it just read back into the model.
                toggleButton.Checked += ToggleButton_Checked;
                toggleButton.Unchecked += ToggleButton_Unchecked;
            }

            this.HeaderPrefix = CommonData.GetHeaderPrefix(ChanType.INPUT, this.DevIP);
        }

        private void ToggleButton_Unchecked(object sender, RoutedEventArgs e)
        {
            var button = sender as CornerToogleButton;
            if (button != null)
            {
                // IndexOf turns the sender into its matrix position; a button not in the list
                // gives -1 and is ignored.
                int index = this.mixMaxtrix.IndexOf(button);
                if (index < 0)
                    return;
                // The model is looked up on every click, so the write always goes to the block at
                // the current DspIndex.
                DuckerViewModel.DuckerModel(this.DevIP, this.DspIndex).MixMatrix[index].Value = false;
            }
        }

        private void ToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            var button = sender as CornerToogleButton;
            if (button != null)
            {
                int index = this.mixMaxtrix.IndexOf(button);
                if (index < 0)
                    return;
                DuckerViewModel.DuckerModel(this.DevIP, this.DspIndex).MixMatrix[index].Value = true;
            }
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent()
        {
           
            DicMsgManager[this.DevIP].CurrentInputChanChanged += this.DevEditor_CurrentInputChanChanged; ;
            DicMsgManager[this.DevIP].TopParamSetted += this.DevEditor_TopParamSetted; ;
            Copyed += Ducker_Copyed;
            MenuShowed += Ducker_MenuShowed;
            Pasted += Ducker_Pasted;
            this.IsVisibleChanged += Ducker_IsVisibleChanged;
            // Each CompileFiledList entry named "MixMatrix" is hooked, so a change to any matrix
            // element reaches DuckerEditor_PropertyChanged.
            for (var i = 0; i < DuckerViewModel.DuckerModel(this.DevIP, this.DspIndex).CompileFiledList.Count; i++)
            {
                if (DuckerViewModel.DuckerModel(this.DevIP, this.DspIndex).CompileFiledList[i].FieldInfo.FieldName == "MixMatrix")
                {
                    DuckerViewModel.DuckerModel(this.DevIP, this.DspIndex).CompileFiledList[i].Value.PropertyChanged += DuckerEditor_PropertyChanged;;
                }
            }
            
        }

        private void Ducker_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // Checks this.Visibility rather than the event's new value before rebuilding the
            // header from the ducker model.
            if (this.Visibility == Visibility.Visible)
            {
                var ducker = DuckerViewModel.DuckerModel(this.DevIP, this.DspIndex);
                if (ducker == null)
                    return;
                this.HeaderPrefix = CommonData.GetHeaderPrefix(ChanType.INPUT, this.DevIP, ducker);
            }
        }

        private void DevEditor_TopParamSetted(object sender, NetEventArgs e)
        {
            var ducker = DuckerViewModel.DuckerModel(this.DevIP, this.DspIndex);
            if (ducker == null)
                return;
            // After top-level parameters are set, all 33 buttons are reloaded from the model.
            for (int i = 0; i < 33; i++)
            {
                this.mixMaxtrix[i].IsChecked = ducker.MixMatrix[i].Value;
            }
        }

        /// <summary>
        /// 删除事件
        /// </summary>
        private void RemoveEvent()
        {
           
            DicMsgManager[this.DevIP].CurrentInputChanChanged -= this.DevEditor_CurrentInputChanChanged;
            Copyed -= Ducker_Copyed;
            MenuShowed -= Ducker_MenuShowed;
            Pasted -= Ducker_Pasted;
            for (var i = 0; i < DuckerViewModel.DuckerModel(this.DevIP, this.DspIndex).CompileFiledList.Count; i++)
            {
                if (DuckerViewModel.DuckerModel(this.DevIP, this.DspIndex).CompileFiledList[i].FieldInfo.FieldName == "MixMatrix")
                {
                    DuckerViewModel.DuckerModel(this.DevIP, this.DspIndex).CompileFiledList[i].Value.PropertyChanged -= DuckerEditor_PropertyChanged;
                }
            }
        }

        private void DuckerEditor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // 不是当前的绘制图
            var value = sender as INotifyValue;
            // Values not registered for this device in NotifyValueDic are ignored.
            if (!DicParamManager[this.DevIP].NotifyValueDic.ContainsKey(value))
                return;

            var smr = DicParamManager[this.DevIP].NotifyValueDic[value].Param as DSP.Models.Ducker;
            // Changes that belong to a Ducker on another input channel are ignored, so only the
            // shown channel moves the buttons.
            if (smr.ChnnIndex!= DicParamManager[this.DevIP].CurrentInputChanIndex)
                return;

            // The field's first item index is folded into 0..32; for example item index 40 gives
            // 40 % 33 = 7, the button showing "8".
            var index = DicParamManager[this.DevIP].NotifyValueDic[value].FieldInfo.ItemIndexs[0] % 33;
            this.mixMaxtrix[index].IsChecked = (bool)value.Value;
        }

        private void DevEditor_CurrentInputChanChanged(object sender, EventArgs e)
        {
            if (this.Visibility == Visibility.Visible)
            {
                var ducker = DuckerViewModel.DuckerModel(this.DevIP, this.DspIndex);
                if (ducker == null)
                    return;

                this.duckerDiagram.ChanIndex = DicParamManager[this.DevIP].CurrentInputChanIndex;
                for (int i = 0; i < 33; i++)
                {
                    this.mixMaxtrix[i].IsChecked = ducker.MixMatrix[i].Value;
                    // The button at the current channel's own position is disabled; channel 2
                    // disables the button showing "3".
                    if (i == this.duckerDiagram.ChanIndex)
                    {
                        this.mixMaxtrix[i].IsEnabled = false;
                    }
                    else
                    {
                        this.mixMaxtrix[i].IsEnabled = true;
                    }
                }

                this.HeaderPrefix = CommonData.GetHeaderPrefix(ChanType.INPUT, this.DevIP, ducker);
            }
        }
        #region base  event

        private void Ducker_Pasted(object sender, RoutedEventArgs e)
        {
            // Pasting needs the first clipboard entry to be a Ducker; IsCanPaste is updated here
            // as well as when the menu opens.
            this.IsCanPaste = ParamManagerCollection.ClipboardList.Count > 0 && ParamManagerCollection.ClipboardList[0] is DSP.Models.Ducker;
            if (this.IsCanPaste)
            {
                DuckerViewModel.DuckerModel(this.DevIP, this.DspIndex).Paste(ParamManagerCollection.ClipboardList[0]);
            }
        }

        private void Ducker_MenuShowed(object sender, RoutedEventArgs e)
        {
            this.IsCanPaste = ParamManagerCollection.ClipboardList.Count > 0 && ParamManagerCollection.ClipboardList[0] is DSP.Models.Ducker;
        }

        private void Ducker_Copyed(object sender, RoutedEventArgs e)
        {
            // The clipboard holds one entry, so copying replaces whatever was there.
            ParamManagerCollection.ClipboardList.Clear();
            ParamManagerCollection.ClipboardList.Add(DuckerViewModel.DuckerModel(this.DevIP, this.DspIndex).Copy());
        }
        #endregion
        /// <summary>
        /// 画布发生改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void diagram_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.isInited = true;
            // Keeps the diagram square by setting its width and the first grid column to its
            // actual height.
            this.duckerDiagram.Width = this.duckerDiagram.ActualHeight;
            this.diagramGrid.ColumnDefinitions[0].Width = new GridLength(this.duckerDiagram.ActualHeight);
        }

        private void BaseView_Loaded(object sender, RoutedEventArgs e)
        {
            // RefreshState runs on the first Loaded only; later loads rely on the event handlers.
            if (!this.canSetThreshold)
            {
                RefreshState();
            }
            this.canSetThreshold = true;
        }

        private void RefreshState()
        {
            // ChanIndex is set before the loop because the loop compares each position with it to
            // pick the disabled button.
            this.duckerDiagram.ChanIndex = DicParamManager[this.DevIP].CurrentInputChanIndex;
            for (int i = 0; i < 33; i++)
            {
                this.mixMaxtrix[i].IsChecked = DuckerViewModel.DuckerModel(this.DevIP, this.DspIndex).MixMatrix[i].Value;
                if (i == this.duckerDiagram.ChanIndex)
                {
                    this.mixMaxtrix[i].IsEnabled = false;
                }
                else
                {
                    this.mixMaxtrix[i].IsEnabled = true;
                }
            }
            // The diagram and the XAML bindings both point at the same model of the current
            // DspIndex.
            this.duckerDiagram.DuckerModel = DuckerViewModel.DuckerModel(this.DevIP, this.DspIndex);
            this.DataContext = DuckerViewModel.DuckerModel(this.DevIP, this.DspIndex);
        }
    }
}
