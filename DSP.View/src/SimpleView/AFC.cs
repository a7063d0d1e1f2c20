/*
 * Code-behind for a per-channel AFC view. It binds the AFC model of one DSP channel, looked up by
 * device IP and DSP index, to an EQ diagram and to up to sixteen filter-row controls. The
 * constructor collects the row controls, sets the IP, section count and index, subscribes to
 * device, menu and diagram events, and loads the model. LoadModel runs again whenever DspIndex or
 * NSection changes, rebinding the rows and choosing panels by device type. Dragging a diagram
 * point writes gain and frequency back into the model, and copy/paste moves whole AFC models
 * through a shared clipboard list.
 */
namespace DSP.View.SimpleView
{
    using DSP.Config;
    using DSP.Models;
    using DSP.Protocol;
    using DSP.Theme.Controls;
    using DSP.View.UserControls;
    using DSP.ViewModels;
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public partial class AFC
    : DSP.Theme.Controls.BaseView
    {
        public AFC(System.Net.IPAddress devIP, int dspIndex, int filterNum)
        {
            this.filterItems = new System.Collections.Generic.List<DSP.View.UserControls.AFCFilterItem>();
            this.nsection = 8;
            this.InitializeComponent();
            // The sixteen row controls are added in index order, because LoadModel binds row i to
            // ChanAFCList[i], so this order must match the model's list order. The list is filled
            // before DspIndex is assigned because that setter runs LoadModel, which walks
            // filterItems.
            this.filterItems.AddRange(new DSP.View.UserControls.AFCFilterItem[] {
                    this.item0,
                    this.item1,
                    this.item2,
                    this.item3,
                    this.item4,
                    this.item5,
                    this.item6,
                    this.item7,
                    this.item8,
                    this.item9,
                    this.item10,
                    this.item11,
                    this.item12,
                    this.item13,
                    this.item14,
                    this.item15});
            // DevIP must be set before DspIndex, because the DspIndex setter runs LoadModel, which
            // looks up the model by DevIP.
            base.DevIP = devIP;
            // The field is written instead of NSection so that no LoadModel runs before DspIndex
            // is set. For example, a filterNum of 12 later shows rows 0 to 11 and collapses rows
            // 12 to 15.
            this.nsection = filterNum;
            this.eqDiagram.FilterNum = filterNum;
            // Assigning DspIndex runs LoadModel through the overridden setter, and the explicit
            // LoadModel below runs it again after the events are registered.
            this.DspIndex = dspIndex;
            this.RegisterEvents();
            this.LoadModel();
            // This prefix is computed without the model; OnIsVisibleChanged and
            // OnCurrentInputChanChanged recompute it and pass in the channel's AFC model.
            base.HeaderPrefix = CommonData.GetHeaderPrefix(DSP.Protocol.ChanType.INPUT, DevIP);
            this.Loaded += this.AFC_Loaded;
            this.Unloaded += this.AFC_Unloaded;
        }

        
        /// <summary>
        /// The language subscription is tied to the loaded lifetime: it is added in AFC_Loaded and
        /// removed here, so an unloaded view is not refreshed on language changes.
        /// </summary>
        private void AFC_Unloaded(object a, RoutedEventArgs c)
        {
            CommonMsgManager.LanguageChanged -= new System.EventHandler<DSP.Protocol.NetEventArgs>(this.OnLanguageChanged);
        }

        
        private void AFC_Loaded(object a, RoutedEventArgs c)
        {
            CommonMsgManager.LanguageChanged += new System.EventHandler<DSP.Protocol.NetEventArgs>(OnLanguageChanged);
        }

        /// <summary>
        /// Device events come from the message manager for this view's IP, so DevIP must already be
        /// a key in DicMsgManager when this runs, or the dictionary indexer throws.
        /// </summary>
        private void RegisterEvents()
        {
            HelperCollection.DicMsgManager[base.DevIP].ProcParamGetted += new System.EventHandler<DSP.Protocol.NetEventArgs>(this.OnProcParamGetted);
            HelperCollection.DicMsgManager[base.DevIP].CurrentInputChanChanged += new System.EventHandler<EventArgs>(this.OnCurrentInputChanChanged);
            MenuShowed += new RoutedEventHandler(this.OnMenuShowed);
            Copyed += new RoutedEventHandler(this.OnCopied);
            Pasted += new RoutedEventHandler(this.OnPasted);
            this.eqDiagram.PointPressed += new System.EventHandler<EventArgs>(this.EqDiagram_PointPressed);
            this.eqDiagram.PointReleased += new System.EventHandler<EventArgs>(this.EqDiagram_PointReleased);
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(this.OnIsVisibleChanged);
        }


        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.Visibility == this.Visibility)
            {
                var _afc = AFCViewModel.AFCModel(base.DevIP, base.DspIndex);
                // A null model, meaning no entry for this IP and index, leaves the current header
                // prefix unchanged.
                if (_afc == null) return;
                base.HeaderPrefix = CommonData.GetHeaderPrefix(DSP.Protocol.ChanType.INPUT, DevIP, _afc);
            }
        }

        private void EqDiagram_PointReleased(object sender, EventArgs e)
        {
            // The diagram passes the filter index as the sender, boxed as an int. For example,
            // dragging point 3 clears the lock on ChanAFCList[3] here.
            int _index = (int)sender;
            DSP.ViewModels.AFCViewModel.AFCModel(base.DevIP, base.DspIndex).ChanAFCList[_index].IsLocking = false;
        }

        private void EqDiagram_PointPressed(object sender, EventArgs e)
        {
            int _index = (int)sender;
            // The filter stays locked while its point is held, and PointReleased clears the flag.
            DSP.ViewModels.AFCViewModel.AFCModel(base.DevIP, base.DspIndex).ChanAFCList[_index].IsLocking = true;
        }

        private void UnregisterEvents()
        {
            HelperCollection.DicMsgManager[base.DevIP].ProcParamGetted -= new System.EventHandler<DSP.Protocol.NetEventArgs>(this.OnProcParamGetted);
            HelperCollection.DicMsgManager[base.DevIP].CurrentInputChanChanged -= new System.EventHandler<EventArgs>(this.OnCurrentInputChanChanged);
            CommonMsgManager.LanguageChanged -= new System.EventHandler<DSP.Protocol.NetEventArgs>(this.OnLanguageChanged);
            MenuShowed -= new RoutedEventHandler(this.OnMenuShowed);
            Copyed -= new RoutedEventHandler(this.OnCopied);
            Pasted -= new RoutedEventHandler(this.OnPasted);
        }

        private void OnLanguageChanged(object a, NetEventArgs b)
        {
            this.RefreshView();
        }

        private void RefreshView()
        {
            // The mode list is rebuilt and reassigned so the combo box shows the current entries
            // after a language change.
            EnumAFCModeClass.init();
            this.cbox_modelist.ItemsSource = EnumAFCModeClass.ModeList;
            // Clearing DataContext first makes WPF re-evaluate every binding, since assigning the
            // same object again raises no change.
            this.DataContext = null;
            this.DataContext = AFCViewModel.AFCModel(base.DevIP, base.DspIndex);
        }

        private void OnMenuShowed(object a, RoutedEventArgs b)
        {
            // Paste is allowed only when the first clipboard entry is an AFC model whose FilterNum
            // equals this channel's. For example, an 8-section copy cannot be pasted onto a
            // 12-section channel.
            if (ParamManagerCollection.ClipboardList.Count == 0 || ParamManagerCollection.ClipboardList[0] == null)
            {
                base.IsCanPaste = false;
            }
            else if (ParamManagerCollection.ClipboardList[0] is DSP.Models.AFC)
            {
                DSP.Models.AFC scr_copy = ParamManagerCollection.ClipboardList[0] as DSP.Models.AFC;
                if (scr_copy.FilterNum == AFCViewModel.AFCModel(base.DevIP, base.DspIndex).FilterNum)
                    base.IsCanPaste = true;
                else
                    base.IsCanPaste = false;
            }
            else
            {
                base.IsCanPaste = false;
            }
        }

        private void OnPasted(object a, RoutedEventArgs b)
        {
            // IsCanPaste holds the result computed when the menu was shown, so the clipboard check
            // is not repeated here.
            if (base.IsCanPaste)
            {
                AFCViewModel.AFCModel(base.DevIP, base.DspIndex).Paste(ParamManagerCollection.ClipboardList[0]);
            }
        }

        private void OnCopied(object a, RoutedEventArgs b)
        {
            // Clearing first keeps the clipboard to a single entry, which is what OnMenuShowed and
            // OnPasted read at index 0.
            ParamManagerCollection.ClipboardList.Clear();
            ParamManagerCollection.ClipboardList.Add(AFCViewModel.AFCModel(base.DevIP, base.DspIndex).Copy());
        }

        private void OnProcParamGetted(object a, DSP.Protocol.NetEventArgs b)
        {
            // Removing before adding keeps exactly one subscription however often parameters
            // arrive, so each diagram move is written once.
            this.eqDiagram.IsParamChanged -= new RoutedEventHandler(this.EqDiagram_IsParamChanged);
            this.eqDiagram.IsParamChanged += new RoutedEventHandler(this.EqDiagram_IsParamChanged);
        }

        private void OnCurrentInputChanChanged(object sender, EventArgs e)
        {
            if (this.Visibility == this.Visibility)
            {
                var _afc = AFCViewModel.AFCModel(base.DevIP, base.DspIndex);
                if (_afc == null) return;
                base.HeaderPrefix = CommonData.GetHeaderPrefix(DSP.Protocol.ChanType.INPUT, DevIP, _afc);
            }
        }

        private void EqDiagram_IsParamChanged(object a, RoutedEventArgs b)
        {
            EQDiagramBase _data1 = a as EQDiagramBase;
            if (_data1 != null)
            {
                // IsFilterChanging is raised on the diagram while the model is written and cleared
                // after.
                _data1.IsFilterChanging = true;
                // The lock is taken on the channel's AFC model instance.
                lock (AFCViewModel.AFCModel(base.DevIP, base.DspIndex))
                {
                    // NoNotify is set around the two property writes and reset afterwards. Gain
                    // and frequency from the moving point are narrowed to float and stored in the
                    // filter at CurrentMoveParam.index.
                    AFCViewModel.AFCModel(base.DevIP, base.DspIndex).NoNotify = true;
                    AFCViewModel.AFCModel(base.DevIP, base.DspIndex).ChanAFCList[_data1.CurrentMoveParam.index].Gain = (float)_data1.CurrentMoveParam.gain;
                    AFCViewModel.AFCModel(base.DevIP, base.DspIndex).ChanAFCList[_data1.CurrentMoveParam.index].FC = (float)_data1.CurrentMoveParam.freq;
                    AFCViewModel.AFCModel(base.DevIP, base.DspIndex).NoNotify = false;
                }
                _data1.IsFilterChanging = false;
            }
        }

        private void View_Loaded(object a, RoutedEventArgs b)
        {
            RefreshView();
        }

        private void ComboBox_PreviewMouseWheel(object a, MouseWheelEventArgs b)
        {
            // Marking the preview wheel event as handled keeps it from reaching the combo box, so
            // scrolling over it does not change the selected mode.
            b.Handled = true;
        }

        private void LoadModel()
        {
            try
            {
                var _afc = AFCViewModel.AFCModel(base.DevIP, base.DspIndex);
                if (_afc == null) return;
                // The view's section count is pushed into both the model and the diagram so that
                // they agree on how many filters exist.
                _afc.FilterNum = this.NSection;
                this.eqDiagram.FilterNum = this.NSection;
                this.DataContext = null;
                this.DataContext = _afc;

                //检测界面布局
                this.eqDiagram.AFCModel = _afc;
                // Four device types show the step panel and hide presets, DEV_REDPANDA does the
                // reverse, and any other type leaves both panels as they were.
                switch (_afc.DeviceType)
                {
                    case EnumDeviceType.DEV_PRODONTEDGE:
                    case EnumDeviceType.DEV_STONEPATH:
                    case EnumDeviceType.DEV_BLUEPUMA:
                    case EnumDeviceType.DEV_BLACKSHARK:
                        this.panel_preset.Visibility = Visibility.Collapsed;
                        this.panel_step.Visibility = Visibility.Visible;
                        break;
                    case EnumDeviceType.DEV_REDPANDA:
                        this.panel_preset.Visibility = Visibility.Visible;
                        this.panel_step.Visibility = Visibility.Collapsed;
                        break;
                }

                if (this.DataContext == null) return;
                // The loop bound is the number of row controls, not NSection, so rows past
                // NSection are collapsed, and a count above sixteen shows only the sixteen rows.
                for (int i = 0; i < filterItems.Count; i++)
                {
                    if (i < this.NSection)
                    {
                        filterItems[i].DataContext = AFCViewModel.AFCModel(base.DevIP, base.DspIndex).ChanAFCList[i];
                        filterItems[i].Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        filterItems[i].Visibility = System.Windows.Visibility.Collapsed;
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        private void btn_bw1_Checked(object a, RoutedEventArgs b)
        {
            this.btn_bw2.IsPrePressed = true;
            this.btn_bw1.IsNextPressed = false;
        }

        private void btn_bw1_Unchecked(object a, RoutedEventArgs b)
        {
            this.btn_bw2.IsPrePressed = false;
        }

        private void btn_bw2_Unchecked(object a, RoutedEventArgs b)
        {
            this.btn_bw2.IsPrePressed = false;
        }

        private void btn_bw2_Checked(object a, RoutedEventArgs b)
        {
            this.btn_bw2.IsPrePressed = false;
            this.btn_bw1.IsNextPressed = true;
        }

        public void Dispose()
        {
            this.UnregisterEvents();
        }

        private void ScrollViewer_PreviewMouseWheel(object a, MouseWheelEventArgs b)
        {
            ScrollViewer sv = a as ScrollViewer;
            // Vertical wheel input becomes horizontal scrolling: a Delta of +120 moves the offset
            // 120 units left, and -120 moves it right.
            sv.ScrollToHorizontalOffset(sv.HorizontalOffset - b.Delta);
        }

        public int nsection;
        private System.Collections.Generic.List<AFCFilterItem> filterItems;
        
        /// <summary>
        /// Changing the index rebinds the view to another channel's model by rerunning LoadModel.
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
                this.LoadModel();
            }
        }
        
        /// <summary>
        /// Setting this reruns LoadModel, which rewrites the FilterNum of both the model and the
        /// diagram and shows the matching number of rows.
        /// </summary>
        public int NSection
        {
            get
            {
                return this.nsection;
            }
            set
            {
                this.nsection = value;
                this.LoadModel();
            }
        }
    }
}
