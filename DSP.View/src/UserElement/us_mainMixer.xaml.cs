/*
 * Builds and maintains a WPF mixer matrix for the current device. Input channels run across as
 * grid columns, output channels run down as grid rows, and a toggle button at each crossing
 * mirrors the model's MixMatrix flag and InputGain value. The per-device configuration, parameter
 * and message managers are looked up by the current device's IP on every access. The constructor
 * hooks model and manager events before building the grid through ResetRCNUM and InitMixSpace.
 * Parameter notifications decode a flat item index into input and output positions and update the
 * matching button, while top-parameter events reshape the grid and recompute output pages, which
 * are published through MsgManager and shown as page buttons that scroll the view. Checkboxes
 * beside each header record selected input and output indices into an optional RouteData.
 */
using DSP.Config;
using DSP.Models;
using DSP.Protocol;
using DSP.Theme.Controls;
using DSP.User.Models;
using DSP.View.UserControls;
using DSP.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DSP.View.UserElement
{
    /// <summary>
    /// us_mainMixer.xaml 的交互逻辑
    /// </summary>
    public partial class us_mainMixer : UserControl
    {
        /// <summary>
        /// 当前设备（DevManager.CurrentDemo）的通道配置、参数管理与消息管理
        /// </summary>
        private static DSPParamConfig DSPParamConfig => DSPParamConfigCollection.DicDSPParamConfig[DevManager.CurrentDemo.DemoIP];
        private static ParamManager ParamManager => ParamManagerCollection.DicParamManager[DevManager.CurrentDemo.DemoIP];
        private static MsgManager MsgManager => HelperCollection.DicMsgManager[DevManager.CurrentDemo.DemoIP];

        /// <summary>
        /// These start from the initial mixer sizes, but ResetRCNUM replaces both with the current
        /// totals before the grid is first built, so these starting values are never used for
        /// layout.
        /// </summary>
        private int ROW = DSPParamConfig.INITTOTALINPUTNUM_MIXER;
        private int COLUMN = DSPParamConfig.INITTOTALOUTPUTNUM_MIXER;
        /// <summary>
        /// The headers of the special trailing columns are kept in fields so UpdateLangauge can
        /// retitle them after a language change; ordinary input headers are bound to channel names
        /// instead.
        /// </summary>
        private us_translabel _translabelGainReducation = new us_translabel();
        private us_translabel _translabelMuteAll = new us_translabel();
        private us_translabel _translabelSolo = new us_translabel();

        public MixerViewModel _mixerViewModel = new MixerViewModel();
        /// <summary>
        /// Indexed [input, output]: the first index is the grid column and the second the grid row,
        /// which is the transpose of the model matrices indexed [output, input]. Its size is fixed
        /// by the first InitMixSpace call; later calls only show or hide cells.
        /// </summary>
        private CornerToogleButton[,] _muteButtons;
        /// <summary>
        /// The button whose active state is cleared when a mouse press lands outside the gain
        /// editor.
        /// </summary>
        private CornerToogleButton _lastButton;
        /// <summary>
        /// Optional target for the direct-input and direct-output checkbox selections; while it is
        /// null, ticking boxes changes nothing outside the view.
        /// </summary>
        private RouteData routeData = null;
        /// <summary>
        /// Filled in column order by the first InitMixSpace build, so a list position equals the
        /// input index stored in that checkbox's Tag and the values kept in RouteData.VInputs.
        /// </summary>
        private List<CheckBox> ctl_direct_in = new List<CheckBox>();
        /// <summary>
        /// Filled in row order by the first build, so a list position equals the output index in
        /// the checkbox's Tag and in RouteData.VOutputs.
        /// </summary>
        private List<CheckBox> ctl_direct_out = new List<CheckBox>();

        /// <summary>
        /// Becomes true after the first slider size change, so the image brush viewport is set only
        /// once.
        /// </summary>
        private bool _flag = false;

        /// <summary>
        /// DevManager.CurrentDemo must already be set, because the field initializers and every
        /// manager lookup key on its DemoIP.
        /// </summary>
        public us_mainMixer()
        {
            InitializeComponent();
            MixChanged();
            ResetRCNUM();
        }

        /// <summary>
        /// Called on construction and on every top-parameter change. It reloads the active input
        /// and output counts, then InitMixSpace either builds the grid on the first call or shows
        /// and hides the existing cells to match the new counts.
        /// </summary>
        private void ResetRCNUM()
        {
            ROW = DSPParamConfig.TOTALINPUTNUM_MIXER;
            COLUMN = DSPParamConfig.TOTALOUTPUTNUM_MIXER;
            InitMixSpace();
        }

        /// <summary>
        /// Assigning routeData before ticking the boxes matters. Each IsChecked change raises
        /// directIn_Checked or directOut_Checked, which finds the index already present and skips
        /// adding it, so the list is not modified during enumeration and gains no duplicates. Boxes
        /// for indices absent from the lists are left as they are, and every index must be below
        /// the number of checkboxes built.
        /// </summary>
        public void SetRouteData(RouteData routeData)
        {
            this.routeData = routeData;
            if (routeData != null)
            {
                foreach (int index in this.routeData.VInputs)
                {
                    ctl_direct_in[index].IsChecked = true;
                }
                foreach (int index in this.routeData.VOutputs)
                {
                    ctl_direct_out[index].IsChecked = true;
                }
            }
        }

        #region Event
        /// <summary>
        /// Hooks MixMatrix values to the mute-state handler and InputGain values to the gain
        /// handler by comparing each compiled field's name; fields with any other name are ignored.
        /// MsgManager is resolved once here, so these subscriptions stay with the device that was
        /// current when the control was created.
        /// </summary>
        private void MixChanged()
        {
            for (int i = 0; i < _mixerViewModel.MixerModel.CompileFiledList.Count; i++)
            {
                if (_mixerViewModel.MixerModel.CompileFiledList[i].FieldInfo.FieldName == "MixMatrix")
                {
                    _mixerViewModel.MixerModel.CompileFiledList[i].Value.PropertyChanged += us_mainMixer_PropertyChanged;
                }
                else if (_mixerViewModel.MixerModel.CompileFiledList[i].FieldInfo.FieldName == "InputGain")
                {
                    _mixerViewModel.MixerModel.CompileFiledList[i].Value.PropertyChanged += us_mainMixer_PropertyChanged1;
                }
            }
            MsgManager.TopParamSetted += us_mainMixer_TopParamSetted;
            foreach (var item in AutoMixerViewModel.AutoMixerModel.ChanAutoMixerList)
            {
                item.PropertyChanged += item_PropertyChanged;
            }

            CommonMsgManager.LanguageChanged += MsgManager_LanguageChanged;
            MsgManager.MainMixerPageDataSetted += MsgManager_MainMixerPageDataSetted;
        }

        private void MsgManager_LanguageChanged(object sender, NetEventArgs e)
        {
            // The title update is queued onto the control's dispatcher, so it runs on the UI
            // thread whichever thread raised the event.
            this.Dispatcher.BeginInvoke(new Action(UpdateLangauge), new object[] { });
        }

        /// <summary>
        /// Only the cached special headers need retitling, because input headers follow bound
        /// channel names and the Master header is a literal. Each resource key must exist, since
        /// ToString on a null lookup result would throw.
        /// </summary>
        private void UpdateLangauge()
        {
            _translabelGainReducation.Title = TryFindResource("str_GainReduction_mix").ToString();
            _translabelMuteAll.Title = TryFindResource("str_mute_mix").ToString();
            _translabelSolo.Title = TryFindResource("str_auto_mix").ToString();
        }

        /// <summary>
        /// Reacts only to the MixState property of an auto-mixer channel.
        /// </summary>
        void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MixState")
            {
                UpdateAutoMixer();
            }
        }

        /// <summary>
        /// Handles changes of InputGain values by updating the per-output gain list and then, on
        /// the UI thread, the text of the matching button. Senders not registered in NotifyValueDic
        /// are ignored.
        /// </summary>
        void us_mainMixer_PropertyChanged1(object sender, PropertyChangedEventArgs e)
        {
            INotifyValue notifyValue = sender as INotifyValue;
            if (ParamManager.NotifyValueDic.ContainsKey(notifyValue))
            {
                // The flat item index uses INITTOTALINPUTNUM_MIXER as its stride: output = index /
                // stride, input = index % stride. For example, with a stride of 16, item 35
                // decodes to output 2, input 3.
                int outputIndex = ParamManager.NotifyValueDic[notifyValue].FieldInfo.ItemIndexs[0] / DSPParamConfig.INITTOTALINPUTNUM_MIXER;
                int inputIndex = (int)Math.Floor((double)ParamManager.NotifyValueDic[notifyValue].FieldInfo.ItemIndexs[0] % DSPParamConfig.INITTOTALINPUTNUM_MIXER);

                if (_mixerViewModel.MixerModel.DicListGain.ContainsKey(outputIndex))
                {
                    // The boxed value must be a short for this unboxing cast to succeed. Gains are
                    // stored in hundredths, so 350 becomes 3.5. Outputs without a DicListGain
                    // entry are skipped here, but the button text below is still refreshed.
                    _mixerViewModel.MixerModel.DicListGain[outputIndex][inputIndex].Gain = (short)notifyValue.Value / 100f;
                }

                // The gain is re-read from InputGain rather than taken from the event, rounded to
                // one decimal, and a zero gain leaves the button blank. The button array is
                // indexed [input, output], the reverse of the model.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    double g = Math.Round((double)(_mixerViewModel.MixerModel.InputGain[outputIndex, inputIndex].Value / 100f), 1);
                    CornerToogleButton button = this._muteButtons[inputIndex, outputIndex];
                    if (g != 0)
                    {
                        button.Content = g.ToString();
                    }
                    else
                    {
                        button.Content = string.Empty;
                    }
                }));
            }
        }
        #region
        void UpdateAutoMixer()
        {
        }
        #endregion
        #region
        /// <summary>
        /// Handles changes of MixMatrix values by decoding the flat index with the same
        /// INITTOTALINPUTNUM_MIXER stride and copying the boolean into the button's IsChecked, so
        /// buttons reflect the model state. The boxed value must be a bool.
        /// </summary>
        void us_mainMixer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            INotifyValue notifyValue = sender as INotifyValue;
            if (ParamManager.NotifyValueDic.ContainsKey(notifyValue))
            {
                int inputIndex = ParamManager.NotifyValueDic[notifyValue].FieldInfo.ItemIndexs[0] % DSPParamConfig.INITTOTALINPUTNUM_MIXER;
                // For non-negative indices, the floor of this double division equals integer
                // division; item 35 with a stride of 16 gives output 2.
                int outputIndex = (int)Math.Floor((double)ParamManager.NotifyValueDic[notifyValue].FieldInfo.ItemIndexs[0] / DSPParamConfig.INITTOTALINPUTNUM_MIXER);
                _muteButtons[inputIndex, outputIndex].IsChecked = (bool)notifyValue.Value;
            }
        }
        #endregion

        /// <summary>
        /// Whenever top-level parameters are set, this reloads the counts, reshapes the grid and
        /// recomputes pagination; any exception is passed back to the code that raised the event.
        /// </summary>
        private void us_mainMixer_TopParamSetted(object sender, NetEventArgs e)
        {
            try
            {
                ResetRCNUM();
                NotifyMixerPageData();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region 混音区域
        /// <summary>
        /// On the first call it creates ROW star columns and COLUMN rows, the header strip in
        /// gridTop, the output label strip in gridLeft and one button per input/output pair. Later
        /// calls keep all these elements and only switch column widths and row heights between a
        /// star share and zero, so the matrix never grows beyond its first size.
        /// </summary>
        private void InitMixSpace()
        {
            // This is integer division, so 100 / 30 gives 3. Since every share is equal, it only
            // serves to make equal columns and rows. ROW or COLUMN of zero would throw
            // DivideByZeroException.
            double widthPercent = 100 / ROW;
            double heightPercent = 100 / COLUMN;
            if (_muteButtons == null)
            {
                _muteButtons = new CornerToogleButton[ROW, COLUMN];
                for (int i = 0; i < ROW; i++)
                {
                    this.gridMain.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(widthPercent, GridUnitType.Star) });
                    this.gridTop.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(widthPercent, GridUnitType.Star) });
                }
                for (int i = 0; i < COLUMN; i++)
                {
                    RowDefinition rd = new RowDefinition();
                    this.gridMain.RowDefinitions.Add(rd);

                    RowDefinition rd1 = new RowDefinition();
                    this.gridLeft.RowDefinitions.Add(rd1);
                }
                for (int j = 0; j < ROW; j++)
                {
                    us_translabel translabel = new us_translabel();
                    // The last four columns are not input channels: ROW-4 is gain reduction, ROW-3
                    // is Master, ROW-2 is mute and ROW-1 is auto mix. With ROW = 20, columns 16 to
                    // 19 take these headers and columns 0 to 15 bind to input channel names.
                    if (j == ROW - 4)
                    {
                        translabel = _translabelGainReducation;
                        translabel.Title = TryFindResource("str_GainReduction_mix").ToString();
                    }
                    else if (j == ROW - 3)
                    {
                        translabel.Title = "Master";
                    }
                    else if (j == ROW - 2)
                    {
                        translabel = _translabelMuteAll;
                        translabel.Title = TryFindResource("str_mute_mix").ToString();
                        translabel.Name = "translabelMuteAll";
                    }
                    else if (j == ROW - 1)
                    {
                        translabel = _translabelSolo;
                        translabel.Title = TryFindResource("str_auto_mix").ToString();
                    }
                    else
                    {
                        // Ordinary columns bind their title one-way to the input channel's Name,
                        // so renames appear automatically; ChanInputList needs an entry for each
                        // such column.
                        Binding binding = new Binding();
                        binding.Source = InputViewModel.InputModel(DevManager.CurrentDemo.DemoIP).ChanInputList[j];
                        binding.Path = new PropertyPath("Name");
                        binding.Mode = BindingMode.OneWay;
                        binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

                        BindingOperations.SetBinding(translabel, us_translabel.TitleProperty, binding);
                        translabel.HorizontalAlignment = HorizontalAlignment.Center;
                    }
                    // Every header, including the reused special ones, ends up named
                    // us_translabel_j, which overrides the name set earlier for the mute header.
                    // The refresh branch finds headers by this name.
                    translabel.Name = "us_translabel_" + j.ToString();
                    DockPanel translabelPanel = new DockPanel();

                    CheckBox checkbox = new CheckBox();
                    checkbox.HorizontalAlignment = HorizontalAlignment.Center;
                    translabelPanel.Children.Add(checkbox);
                    // Added in column order, which keeps the list position equal to the Tag index.
                    ctl_direct_in.Add(checkbox);
                    checkbox.Tag = j;
                    checkbox.Checked += new RoutedEventHandler(directIn_Checked);
                    checkbox.Unchecked += new RoutedEventHandler(directIn_Unchecked);
                    checkbox.SetValue(DockPanel.DockProperty, Dock.Top);

                    translabelPanel.Children.Add(translabel);
                    translabelPanel.LastChildFill = true;
                    gridTop.Children.Add(translabelPanel);
                    Grid.SetRow(translabelPanel, 0);
                    Grid.SetColumn(translabelPanel, j);
                }
                for (int i = 0; i < COLUMN; i++)
                {
                    Label label = new Label();
                    label.HorizontalAlignment = HorizontalAlignment.Center;
                    label.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                    label.Name = "OutputPortName_" + i.ToString();
                    label.Padding = new Thickness(0);
                    DockPanel checkboxPanel = new DockPanel();
                    CheckBox checkbox = new CheckBox();
                    Binding binding;
                    ctl_direct_out.Add(checkbox);
                    checkbox.Checked += new RoutedEventHandler(directOut_Checked);
                    checkbox.Unchecked += new RoutedEventHandler(directOut_Unchecked);
                    checkbox.Tag = i;
                    checkbox.SetValue(DockPanel.DockProperty, Dock.Left);
                    checkboxPanel.Children.Add(checkbox);
                    checkboxPanel.LastChildFill = true;
                    checkboxPanel.Children.Add(label);
                    gridLeft.Children.Add(checkboxPanel);
                    Grid.SetRow(checkboxPanel, i);
                    Grid.SetColumn(checkboxPanel, 0);
                    // The last output row is the Master row and gets a literal label; all other
                    // rows bind to output channel names.
                    if (i == COLUMN - 1)
                    {
                        label.Content = "Master";
                    }
                    else
                    {
                        binding = new Binding();
                        binding.Source = OutputViewModel.OutputModel(DevManager.CurrentDemo.DemoIP).ChanOutputList[i];
                        binding.Path = new PropertyPath("Name");
                        binding.Mode = BindingMode.OneWay;
                        binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                        label.SetBinding(Label.ContentProperty, binding);
                        label.HorizontalAlignment = HorizontalAlignment.Center;
                    }
                }
                for (int i = 0; i < ROW; i++)
                {
                    for (int j = 0; j < COLUMN; j++)
                    {
                        CornerToogleButton mextbtn = new CornerToogleButton();
                        // Tag holds {input, output}, so hover and click handlers can recover the
                        // crossing without searching the array.
                        mextbtn.Tag = new int[] { i, j };
                        mextbtn.MouseEnter += new MouseEventHandler(CornerToogleButton_MouseEnter);
                        mextbtn.MouseLeave += new MouseEventHandler(CornerToogleButton_MouseLeave);
                        mextbtn.PreviewMouseDown += mextbtn_PreviewMouseDown;
                        mextbtn.PreviewMouseUp += mextbtn_PreviewMouseUp;
                        mextbtn.Foreground = new SolidColorBrush(Colors.Gray);
                        mextbtn.CheckedForeground = new SolidColorBrush(Colors.Black);
                        Style style = (Style)TryFindResource("MixerButton");
                        if (style != null)
                        {
                            mextbtn.Style = style;
                        }
                        mextbtn.Margin = new Thickness(0);
                        gridMain.Children.Add(mextbtn);
                        Grid.SetRow(mextbtn, j);
                        Grid.SetColumn(mextbtn, i);
                        this._muteButtons[i, j] = mextbtn;
                        // The model is indexed [output, input], the transpose of the button array,
                        // hence [j, i].
                        mextbtn.IsChecked = _mixerViewModel.MixerModel.MixMatrix[j, i].Value;

                        // Gains are stored in hundredths. A nonzero gain is shown through the
                        // str_adjust_mix format string, and zero leaves the button blank.
                        double g = _mixerViewModel.MixerModel.InputGain[j, i].Value / 100f;
                        mextbtn.Padding = new Thickness(0);
                        if (g != 0)
                        {
                            mextbtn.Content = string.Format(TryFindResource("str_adjust_mix").ToString(), g.ToString());
                        }
                        else
                        {
                            mextbtn.Content = string.Empty;
                        }
                    }
                }
            }
            else
            {
                // Iterates over the array's original bounds. A header column stays visible when it
                // is one of the first TOTALINPUTNUM inputs or one of the last DISCOUNT_MIXER_INPUT
                // columns, so the special trailing headers stay visible while middle inputs
                // collapse. For example, with 20 columns, TOTALINPUTNUM 8 and DISCOUNT_MIXER_INPUT
                // 4, headers 0 to 7 and 16 to 19 show and 8 to 15 hide.
                for (int i = 0; i < this._muteButtons.GetLength(0); i++)
                {
                    if (i < DSPParamConfig.TOTALINPUTNUM || i >= (this._muteButtons.GetLength(0) - DSPParamConfig.DISCOUNT_MIXER_INPUT))
                    {
                        gridTop.ColumnDefinitions[i].Width = new GridLength(widthPercent, GridUnitType.Star);
                        TreeHelper.FindChild<UIElement>(gridTop, "us_translabel_" + i.ToString()).Visibility = Visibility.Visible;
                    }
                    else
                    {
                        gridTop.ColumnDefinitions[i].Width = new GridLength(0, GridUnitType.Pixel);
                        TreeHelper.FindChild<UIElement>(gridTop, "us_translabel_" + i.ToString()).Visibility = Visibility.Hidden;
                    }

                    // The button area follows a different rule from the header: only columns below
                    // the current ROW keep a share, so a header and its button column can differ
                    // in visibility.
                    if (i < ROW)
                    {
                        gridMain.ColumnDefinitions[i].Width = new GridLength(widthPercent, GridUnitType.Star);
                    }
                    else
                    {
                        gridMain.ColumnDefinitions[i].Width = new GridLength(0, GridUnitType.Pixel);
                    }
                }
                // Output rows below COLUMN keep a share and have their label rebound to the
                // current device's output names. Rows beyond COLUMN collapse to zero height and
                // keep their old labels.
                for (int i = 0; i < this._muteButtons.GetLength(1); i++)
                {
                    if (i < COLUMN)
                    {
                        gridMain.RowDefinitions[i].Height = new GridLength(heightPercent, GridUnitType.Star);
                        gridLeft.RowDefinitions[i].Height = new GridLength(heightPercent, GridUnitType.Star);
                        Label label = TreeHelper.FindChild<Label>(gridLeft, "OutputPortName_" + i.ToString());
                        Binding binding = new Binding();
                        binding.Source = OutputViewModel.OutputModel(DevManager.CurrentDemo.DemoIP).ChanOutputList[i];
                        binding.Path = new PropertyPath("Name");
                        binding.Mode = BindingMode.OneWay;
                        binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                        label.SetBinding(Label.ContentProperty, binding);
                        label.HorizontalAlignment = HorizontalAlignment.Center;
                    }
                    else
                    {
                        gridMain.RowDefinitions[i].Height = new GridLength(0, GridUnitType.Pixel);
                        gridLeft.RowDefinitions[i].Height = new GridLength(0, GridUnitType.Pixel);
                    }

                    // Assigning Content directly removes the one-way binding just set for this
                    // row, making the current last row read Master.
                    if (i == COLUMN - 1)
                    {
                        Label label = TreeHelper.FindChild<Label>(gridLeft, "OutputPortName_" + i.ToString());
                        label.Content = "Master";
                    }
                }
            }
        }

        /// <summary>
        /// Removes the first occurrence of the box's index from VInputs; with routeData null, only
        /// the view changes.
        /// </summary>
        void directIn_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox cbx = sender as CheckBox;
            if (cbx != null && routeData != null)
            {
                int index = (int)cbx.Tag;
                routeData.VInputs.Remove(index);
            }
        }

        void directOut_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox cbx = sender as CheckBox;
            if (cbx != null && routeData != null)
            {
                int index = (int)cbx.Tag;
                routeData.VOutputs.Remove(index);
            }
        }

        /// <summary>
        /// Adds the index only when absent, which keeps VOutputs free of duplicates and lets
        /// SetRouteData tick boxes while enumerating the list.
        /// </summary>
        void directOut_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox cbx = sender as CheckBox;
            if (cbx != null && routeData != null)
            {
                int index = (int)cbx.Tag;
                if (!routeData.VOutputs.Exists(c => { return c == index; }))
                {
                    routeData.VOutputs.Add(index);
                }
            }
        }

        /// <summary>
        /// Same duplicate guard for VInputs as for outputs.
        /// </summary>
        void directIn_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox cbx = sender as CheckBox;
            if (cbx != null && routeData != null)
            {
                int index = (int)cbx.Tag;
                if (!routeData.VInputs.Exists(c => { return c == index; }))
                {
                    routeData.VInputs.Add(index);
                }
            }
        }

        void mextbtn_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Marking the tunnelling press as handled keeps it from reaching the button's own click
        /// handling, so button states come from MixMatrix changes rather than direct mouse
        /// toggling.
        /// </summary>
        void mextbtn_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Writes a state to MixMatrix at [output, input] using the button's Tag; a null Tag or one
        /// without exactly two elements leaves the model unchanged.
        /// </summary>
        private void MouseClickHandler(CornerToogleButton btn, bool bChecked)
        {
            if (btn != null)
            {
                int[] val = (int[])btn.Tag;
                if (val != null && val.Length == 2)
                {
                    int row = val[0];
                    int column = val[1];
                    _mixerViewModel.MixerModel.MixMatrix[column, row].Value = bChecked;
                }
            }
        }

        void CornerToogleButton_MouseLeave(object sender, MouseEventArgs e)
        {
            CornerToogleButton btn = sender as CornerToogleButton;
            if (btn != null)
            {
                HighlightedLine(btn, false);
            }
        }

        void CornerToogleButton_MouseEnter(object sender, MouseEventArgs e)
        {
            CornerToogleButton btn = sender as CornerToogleButton;
            if (btn != null)
            {
                HighlightedLine(btn, true);
            }
        }

        /// <summary>
        /// Sets IsHighlight on every button sharing the hovered button's output (its grid row) and
        /// its input (its grid column), forming a crosshair; the hovered button itself is set
        /// twice. The local named row holds the input index, which is the grid column.
        /// </summary>
        private void HighlightedLine(CornerToogleButton btn, bool bHighlight)
        {
            if (btn != null)
            {
                int[] val = (int[])btn.Tag;
                if (val != null && val.Length == 2)
                {
                    int row = val[0];
                    int column = val[1];
                    for (int i = 0; i < _muteButtons.GetLength(0); i++)
                    {
                        _muteButtons[i, column].IsHighlight = bHighlight;
                    }
                    for (int i = 0; i < _muteButtons.GetLength(1); i++)
                    {
                        _muteButtons[row, i].IsHighlight = bHighlight;
                    }
                }
            }
        }
        #endregion

        #region 隐藏滑动条
        private void Theme_Loaded(object sender, RoutedEventArgs e)
        {
            this.metroSlider.DividedPoints = new double[] { -72, 12 };
        }

        private void Theme_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                FrameworkElement itemClicked = e.Source as FrameworkElement;
            }
        }

        /// <summary>
        /// Any mouse press outside the gain panel, its slider and its text box hides the panel and
        /// its mask and clears the last button's active state. e.Source must be a FrameworkElement,
        /// since its Name is read without a null check.
        /// </summary>
        private void Theme_MouseDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement itemClicked = e.Source as FrameworkElement;
            if (itemClicked.Name == "gdt_mixerGain" || itemClicked.Name == "gainSlider" || itemClicked.Name == "tbox_gain")
            {

            }
            else
            {
                border_mixerGain.Visibility = Visibility.Hidden;
                grid_mask.Visibility = Visibility.Hidden;
                if (_lastButton != null)
                {
                    _lastButton.IsActived = false;
                }
            }
        }
        #endregion

        /// <summary>
        /// The viewport is sized from the slider height minus 70, and only on the first resize.
        /// Pagination is recomputed on every resize.
        /// </summary>
        private void metroSlider_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!_flag)
            {
                this.imgBru.Viewport = new Rect(16, 23, 7, this.metroSlider.ActualHeight - 70);  
            }
            _flag = true;
            NotifyMixerPageData();
        }

        /// <summary>
        /// The page rebuild is queued to the dispatcher, so the panel is changed on the UI thread.
        /// </summary>
        private void MsgManager_MainMixerPageDataSetted(object sender, NetEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(UpdateMixer_Pagination), new object[] { });
        }

        /// <summary>
        /// Replaces all page buttons with one per entry in ListMainMixerPageData, so an empty list
        /// leaves the panel empty. Each button shows its 1-based start and end output numbers and
        /// keeps the 0-based StartIndex in its Tag for btn_page_Click.
        /// </summary>
        private void UpdateMixer_Pagination()
        {
            pannel_outputPage.Children.Clear();
            pannel_outputPage.HorizontalAlignment = HorizontalAlignment.Center;
            foreach (PageData pageData in ParamManager.ListMainMixerPageData)
            {
                CornerButton btn = new CornerButton();
                string text = string.Empty;
                if (pageData.StartIndex + 1 < 10)
                {
                    text = "";
                }
                text += (pageData.StartIndex + 1).ToString();
                text += "";
                if (pageData.EndIndex + 1 < 10)
                {
                    text += "";
                }
                text += (pageData.EndIndex + 1).ToString();
                TextBlock textBlock = new TextBlock();
                textBlock.Text = text;
                textBlock.FontSize = 11;
                btn.Content = textBlock;
                btn.Height = 50;
                btn.Width = 20;
                btn.MCornerRadius = new CornerRadius(3);
                btn.Style = (Style)TryFindResource("");
                btn.Padding = new Thickness(0);
                btn.Margin = new Thickness(0, 10, 0, 0);
                btn.Tag = pageData.StartIndex;
                btn.Click += new RoutedEventHandler(btn_page_Click);
                pannel_outputPage.Children.Add(btn);
            }
        }

        /// <summary>
        /// Scrolls to the page's first output row using the same 21-pixel row step as
        /// NotifyMixerPageData; StartIndex 10 gives an offset of 210.
        /// </summary>
        private void btn_page_Click(object sender, RoutedEventArgs e)
        {
            CornerButton btn = sender as CornerButton;
            if (btn != null)
            {
                int pageIndex = (int)btn.Tag;
                scrollViewer.ScrollToVerticalOffset(pageIndex * 21);
            }
        }

        /// <summary>
        /// Splits the output rows into pages that fit the scroll viewer at 21 pixels per row, and
        /// always ends by raising MainMixerPageDataSetted so the page buttons are rebuilt. Pages
        /// are produced only when there are at least 16 inputs and more than one page; otherwise
        /// the shared list stays empty.
        /// </summary>
        private void NotifyMixerPageData()
        {
            ParamManager.ListMainMixerPageData.Clear();
            if (DSPParamConfig.TOTALINPUTNUM >= 16)
            {
                // Before layout, ActualHeight is below 21, which gives zero rows per page. In that
                // case listeners are notified with the empty list and the division below is
                // skipped.
                if ((int)Math.Floor(this.scrollViewer.ActualHeight / 21) == 0)
                {
                    MsgManager.Notify_MainMixerPageDataSetted();
                    return;
                }
                // With ActualHeight 210 there are 10 rows per page, and 24 outputs give ceiling(24
                // / 10) = 3 pages. The remainder of 4 makes the last page 20 to 23, and the others
                // are 0 to 9 and 10 to 19. With 20 outputs the remainder is 0, and the last page
                // is a full 10 to 19.
                int pageCount = (int)Math.Ceiling(((DSPParamConfig.TOTALOUTPUTNUM_MIXER) / ((int)Math.Floor(this.scrollViewer.ActualHeight / 21) * 1d)));
                if (pageCount > 1)
                {
                    int remainOutputCount = DSPParamConfig.TOTALOUTPUTNUM_MIXER % ((int)Math.Floor(this.scrollViewer.ActualHeight / 21));
                    for (int i = 0; i < pageCount; i++)
                    {
                        PageData pageData = new PageData();
                        pageData.StartIndex = i * (int)Math.Floor(this.scrollViewer.ActualHeight / 21);
                        if (i == pageCount - 1 && remainOutputCount > 0)
                        {
                            pageData.EndIndex = DSPParamConfig.TOTALOUTPUTNUM_MIXER % ((int)Math.Floor(this.scrollViewer.ActualHeight / 21)) + pageData.StartIndex - 1;
                        }
                        else
                        {
                            pageData.EndIndex = pageData.StartIndex + ((int)Math.Floor(this.scrollViewer.ActualHeight / 21)) - 1;
                        }
                        ParamManager.ListMainMixerPageData.Add(pageData);
                    }
                }

            }
            MsgManager.Notify_MainMixerPageDataSetted();

        }

        private void chk_global_input_Checked(object sender, RoutedEventArgs e)
        {
            SelectAllDirectIn(true);
        }

        /// <summary>
        /// Setting every box raises its own Checked or Unchecked handler, so RouteData is updated
        /// one index at a time.
        /// </summary>
        void SelectAllDirectIn(bool bFlag)
        {
            foreach (CheckBox cbx in ctl_direct_in)
            {
                cbx.IsChecked = bFlag;
            }
        }

        private void chk_global_input_Unchecked(object sender, RoutedEventArgs e)
        {
            SelectAllDirectIn(false);
        }

        void SelectAllDirectOut(bool bFlag)
        {
            foreach (CheckBox cbx in ctl_direct_out)
            {
                cbx.IsChecked = bFlag;
            }
        }

        private void chk_global_output_Checked(object sender, RoutedEventArgs e)
        {
            SelectAllDirectOut(true);
        }

        private void chk_global_output_Unchecked(object sender, RoutedEventArgs e)
        {
            SelectAllDirectOut(false);
        }
    }
}
