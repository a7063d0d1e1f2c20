/*
 * Provides the interactive editor for a 12-band parametric EQ: a draggable curve diagram plus one
 * panel per band, all bound to the shared InEQViewModel.POE60EQModel. Edits flow from the
 * diagram's change events to a 300 ms timer that repeatedly pushes the band being moved to the
 * current device through MicrophoneTrans, with a final push shortly after the drag completes.
 * Device callbacks flow the other way, decoding bypass, frequency, gain, Q and filter-type
 * messages into the "MYEQ" model and the tag setup. Copy and paste go through a one-item shared
 * clipboard, and a paste also sends the whole EQ preset to the device.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DSP.View.NMC100
{
    using DSP.Models;
    using DSP.Protocol;
    using DSP.Protocol.AES67;
    using DSP.Theme.Controls;
    using DSP.View.UserControls;
    using DSP.ViewModels;

    /// <summary>
    ///     POEPEQ.xaml 的交互逻辑
    /// </summary>
    public partial class PoEPEQ
    {
        #region Variables

        /// <summary>
        /// Band panels item0..item11 in order, so an array index equals the band index used by the
        /// model and by device messages; filled by InitEvent before any handler can use it.
        /// </summary>
        private POEEQParamsItem[] paramsItems;

        /// <summary>
        /// Created before InitializeComponent; its Elapsed event fires off the UI thread, which is
        /// why EqDiagram_Tick marshals its work through the Dispatcher.
        /// </summary>
        private System.Timers.Timer timer;

        #endregion
        #region Property

        /// <summary>
        ///     截面個數
        /// </summary>

        public int NSection
        {
            get => nsection;
            set
            {
                // Assigning through the property rebuilds the panel grid at once, while writing
                // the public field directly changes the count without relayout.
                nsection = value;
                UpdateNSectionView();
            }
        }

        #endregion

        public int nsection;

        /// <summary>
        /// Set by OnEQCompleted so the timer knows the drag has ended and should wind down after a
        /// short grace period.
        /// </summary>
        private bool EQFastMove;

        /// <summary>
        /// Number of extra ticks to skip after a drag completes; reset to 1 each time the timer
        /// stops.
        /// </summary>
        private int FastMoveCount;

        /// <summary>
        /// Ensures only the first Loaded event builds the view, since WPF can raise Loaded again
        /// when the control is re-parented.
        /// </summary>
        private bool HasLoaded;

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="PoEPEQ"/> class.
        /// </summary>
        public PoEPEQ()
        {
            this.timer = new System.Timers.Timer();

            this.nsection = 12;
            this.EQFastMove = false;
            this.FastMoveCount = 1;
            this.HasLoaded = false;
            this.InitializeComponent();
            // One point colour per band; UpdateNSectionView tints each band's panel with it.
            this.eqDiagram.GainPointColor = new List<Brush>
            {
                Brushes.Red, Brushes.Orange, Brushes.Gold, Brushes.YellowGreen, Brushes.LimeGreen, Brushes.MediumSeaGreen,
                Brushes.Turquoise, Brushes.DeepSkyBlue, Brushes.RoyalBlue, Brushes.MediumPurple, Brushes.Orchid, Brushes.HotPink
            };
            this.InitEvent();
            this.BindingEvent();
            this.timer.Interval = 300;
            this.timer.Elapsed += this.EqDiagram_Tick;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs every 300 ms while started, resending the band under the pointer so the device
        /// follows a drag without a message per mouse move. After completion, with FastMoveCount at
        /// 1, the first tick only decrements it to 0 and the second stops the timer, resets the
        /// state and sends once more, so the last value reaches the device about 600 ms after
        /// release.
        /// </summary>
        private void EqDiagram_Tick(object sender, System.Timers.ElapsedEventArgs e)
        {
            // 需要将此代码同步发送给 UI 对象，如果不发送线程同步调用
            Action a = new Action(() =>
            {
                if (this.EQFastMove)
                {
                    if (this.FastMoveCount > 0)
                    {
                        this.FastMoveCount--;
                        return;
                    }

                    this.timer.Stop();
                    this.EQFastMove = false;
                    this.FastMoveCount = 1;
                }

                // Nothing is sent when OnClearMoveParam or SwitchParam has cleared the moved
                // point.
                if (this.eqDiagram.CurrentMoveParam != null)
                {
                    var poeEqSection
                        = InEQViewModel.POE60EQModel.EQSections[this.eqDiagram.CurrentMoveParam.index];
                    this.SendEqChange(poeEqSection);
                }
            }); this.Dispatcher.BeginInvoke(a, null);
        }

        /// <summary>
        /// Raised by the diagram on each change during a drag; starting an already running timer
        /// has no further effect, so repeated changes keep one 300 ms cadence.
        /// </summary>
        private void OnEQChanged(object sender, RoutedEventArgs e)
        {
            Action a = new Action(() =>
            {
                var diagram = sender as POEPEQDiagram;
                if (diagram != null && NMCDevManager.CurrentDevice != null)
                {
                    this.timer.Start();
                }

                // A virtual device gets no callback, so the band's bypass switch is mirrored from
                // the model here instead.
                if (NMCDevManager.CurrentDevice != null
                    && NMCDevManager.CurrentDevice.DeviceCoreType == DeviceCoreType.Virtual)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        var poeEqSection
                            = InEQViewModel.POE60EQModel.EQSections[diagram.CurrentMoveParam.index];
                        this.paramsItems[diagram.CurrentMoveParam.index].POE60EQSwitch.IsChecked
                            = poeEqSection.Bypass;
                    }));
                }
            });
            this.Dispatcher.BeginInvoke(a, null);
        }

        private void OnEQCompleted(object sender, RoutedEventArgs e)
        {
            if (NMCDevManager.CurrentDevice != null && this.eqDiagram.CurrentMoveParam != null)
            {
                // Sends immediately, then lets the running timer stop itself after its grace ticks
                // (see EqDiagram_Tick).
                this.EQFastMove = true;
                var poeEqSection
                    = InEQViewModel.POE60EQModel.EQSections[this.eqDiagram.CurrentMoveParam.index];
                this.SendEqChange(poeEqSection);
            }
        }

        /// <summary>
        /// Pushes all four parameters of one band. Bypass is inverted for the device: Bypass true
        /// sends 0 and false sends 1, matching the decoding in OnPoe60EqCallBack. Gain and Q are
        /// truncated by the int casts, so a value of 3.7 is sent as 3.
        /// </summary>
        private void SendEqChange(POEEQSection section)
        {
            MicrophoneTrans.SetEqIfBypass(NMCDevManager.CurrentIntPtr, NMCDevManager.CurrentDevice.Name, section.Band,
                                          section.Bypass ? 0 : 1, NMCDevManager.CurrentDevice.DeviceCoreType);
            MicrophoneTrans.SetEqFreq(NMCDevManager.CurrentIntPtr, NMCDevManager.CurrentDevice.Name, section.Band,
                                      section.N_Freq.Value, NMCDevManager.CurrentDevice.DeviceCoreType);
            MicrophoneTrans.SetEqGain(NMCDevManager.CurrentIntPtr, NMCDevManager.CurrentDevice.Name, section.Band,
                                      (int) section.N_Gain.Value, NMCDevManager.CurrentDevice.DeviceCoreType);
            MicrophoneTrans.SetEqQ(NMCDevManager.CurrentIntPtr, NMCDevManager.CurrentDevice.Name, section.Band,
                                   (int) section.N_Q.Value, NMCDevManager.CurrentDevice.DeviceCoreType);
        }

        /// <summary>
        /// IsCanPaste was computed by OnMenuShowed, so this relies on the context menu having been
        /// shown first.
        /// </summary>
        private void OnEQPaste(object sender, RoutedEventArgs e)
        {
            if (this.IsCanPaste)
            {
                InEQViewModel.POE60EQModel.Paste(ParamManagerCollection.ClipboardList[0]);
                // Refreshes panels and colours so the pasted sections become the new data
                // contexts.
                this.UpdateNSectionView();

                if ((object) ParamManagerCollection.ClipboardList[0] is PoE60EQ poe60EQ)
                {
                    // The pasted preset is sent as a whole EQ_CONFIG block instead of band by
                    // band; any failure is ignored and the local model keeps the pasted values.
                    var paramValue = poe60EQ.FillAudioStruct();
                    try
                    {
                        MicrophoneTrans.SetPresetModel(NMCDevManager.CurrentIntPtr, NMCDevManager.CurrentDevice.Name,
                                                       paramValue, ConfigEnum.EQ_CONFIG,
                                                       NMCDevManager.CurrentDevice.DeviceCoreType);
                    }
                    catch(Exception)
                    {
                    }
                }
            }
        }

        private void OnEQCopy(object sender, RoutedEventArgs e)
        {
            // The clipboard holds exactly one copy at a time, which is why paste reads only
            // element 0.
            ParamManagerCollection.ClipboardList.Clear();
            ParamManagerCollection.ClipboardList.Add(InEQViewModel.POE60EQModel.Copy());
        }

        private void OnMenuShowed(object sender, RoutedEventArgs e)
        {
            // Paste is enabled only when the clipboard's first item is an EQ of this same type.
            this.IsCanPaste = ParamManagerCollection.ClipboardList.Count > 0
                              && (object) ParamManagerCollection.ClipboardList[0] is PoE60EQ;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Lays out the first nsection panels in two rows, with the first half (rounded up) on row
        /// 0 and the rest on row 1. For nsection = 12: six columns, bands 0..5 at row 0 columns
        /// 0..5, bands 6..11 at row 1 columns 0..5. For nsection = 5: three columns, n = 3, bands
        /// 0..2 on row 0 and bands 3..4 at row 1 columns 0..1. Any exception, such as nsection
        /// above 12 panels or 12 colours, is swallowed, leaving a partial layout.
        /// </summary>
        private void UpdateNSectionView()
        {
            try
            {
                this.pannel_items.ColumnDefinitions.Clear();

                var model = InEQViewModel.POE60EQModel;
                this.DataContext = model;

                // 断言
                if (this.DataContext == null)
                {
                    // A null model stops the rebuild after the columns are cleared, leaving no
                    // panel laid out.
                    return;
                }

                this.eqDiagram.EQModel = InEQViewModel.POE60EQModel;

                //还原可视层，并设置可视
                foreach (UserControl control in this.pannel_items.Children)
                {
                    // Every panel is hidden first so panels beyond nsection stay collapsed.
                    control.Visibility = Visibility.Collapsed;
                }

                for (var i = 0; i < this.nsection; i++)
                {
                    if (i % 2 == 0)
                    {
                        // One column per pair of bands, giving ceil(nsection / 2) columns.
                        this.pannel_items.ColumnDefinitions.Add(new ColumnDefinition());
                    }

                    var poe_item = (UserControl) this.pannel_items.Children[i];

                    poe_item.DataContext = this.eqDiagram.EQModel.EQSections[i];
                    poe_item.Visibility = Visibility.Visible;

                    var gainColor
                        = ((SolidColorBrush) this.eqDiagram.GainPointColor[i]).Color;
                    
                    // Panel background uses the band's point colour at alpha 40 of 255, so panel
                    // and curve point share a hue.
                    this.eqDiagram.EQModel.EQSections[i].GainColor
                        = System.Windows.Media.Color.FromArgb(40, gainColor.R, gainColor.G, gainColor.B);
                    // The per-band highlight starts hidden; item_PreviewMouseLeftButtonDown later
                    // reveals it for one band.
                    this.eqDiagram.EQModel.EQSections[i].CurrentVisible
                        = Visibility.Hidden;

                    var n = Math.Ceiling(this.nsection / 2f);
                    if (i >= n)
                    {
                        Grid.SetRow(poe_item, 1);
                        Grid.SetColumn(poe_item, i - (int) n);
                    }

                    else
                    {
                        Grid.SetRow(poe_item, 0);
                        Grid.SetColumn(poe_item, i);
                    }
                }
            }
            catch(Exception)
            {
            }
        }

        /// <summary>
        /// Clearing the moved point stops the timer ticks and OnEQCompleted from sending anything.
        /// </summary>
        private void OnClearMoveParam(object sender, RoutedEventArgs e)
        {
            this.eqDiagram.CurrentMoveParam = null;
        }

        private void OnBypassAllClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (NMCDevManager.CurrentDevice == null)
                {
                    return;
                }

                var model
                    = InEQViewModel.POE60EQModel;
                // Uses the same inversion as single bands: BypassAll true sends 0.
                MicrophoneTrans.SetEqAllIfBypass(NMCDevManager.CurrentIntPtr, NMCDevManager.CurrentDevice.Name,
                                                 model.BypassAll ? 0 : 1, NMCDevManager.CurrentDevice.DeviceCoreType);
            }
            catch(Exception)
            {
            }
        }

        /// <summary>
        /// Handles the press before the toggle changes, so the intended new state is the negation
        /// of the current IsChecked. Right and middle clicks are ignored.
        /// </summary>
        private void OnBypassAllDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            try
            {
                // A null CurrentDevice throws here and is swallowed by the catch, so the click
                // then does nothing.
                if (NMCDevManager.CurrentDevice.DeviceCoreType == DeviceCoreType.Virtual)
                {
                    var b = sender as CornerToogleButton;
                    var model
                        = (PoE60EQ) ParamManager.NMCDspParamDic["MYEQ"][0];
                    // A virtual device is updated only locally, and the change notification
                    // refreshes bindings to BypassAll.
                    model.BypassAll = !b.IsChecked.Value;
                    model.NotifyPropertyChanged("BypassAll");
                }
                else if (NMCDevManager.CurrentDeviceIsActive)
                {
                    this.Dispatcher.Invoke(
                        new Action(
                            () =>
                            {
                                var b = sender as CornerToogleButton;
                                // An unchecked button is about to become checked, meaning
                                // bypassed, so 0 is sent; the device's EQ_BYPASS_ALL callback then
                                // updates the model.
                                MicrophoneTrans.SetEqAllIfBypass(NMCDevManager.CurrentIntPtr,
                                                                 NMCDevManager.CurrentDevice.Name,
                                                                 !b.IsChecked.Value ? 0 : 1,
                                                                 NMCDevManager.CurrentDevice.DeviceCoreType);
                                // Marked handled only on this path; the virtual-device path lets
                                // the event continue.
                                e.Handled = true;
                            }));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Subscriptions are never removed here, so the static MsgManager events keep this control
        /// referenced.
        /// </summary>
        private void BindingEvent()
        {
            MsgManager.NMCDeviceSetted += this.OnTopParamSetted;

            this.eqDiagram.IsParamChanged += this.OnEQChanged;
            this.eqDiagram.IsParamCompleted += this.OnEQCompleted;

            this.MenuShowed += this.OnMenuShowed;
            this.Copyed += this.OnEQCopy;
            this.Pasted += this.OnEQPaste;
            MsgManager.PoE60EQCallback+=OnPoe60EqCallBack;
        }

        /// <summary>
        /// Resyncs every bypass switch from the "MYEQ" model when device parameters arrive; the
        /// model must expose at least as many sections as there are 12 panels. Invoke blocks the
        /// raising thread until the UI has been updated.
        /// </summary>
        private void OnTopParamSetted(object sender, NetEventArgs e)
        {
            var poeModel
                = (PoE60EQ) ParamManager.NMCDspParamDic["MYEQ"][0];

            // 需要将此代码同步发送给 UI 对象，如果不发送线程同步调用
            Action syncUpdateBypass = () =>
            {
                this.poe_bypassAll.IsChecked = poeModel.BypassAll;

                for (var i = 0; i < this.paramsItems.Length; i++)
                {
                    this.paramsItems[i].POE60EQSwitch.IsChecked = poeModel.EQSections[i].Bypass;
                }
            };
            this.Dispatcher.Invoke(syncUpdateBypass, null);
        }

        /// <summary>
        /// Decodes one device message whose first byte is the band index for every per-band
        /// command, writing the raw value to TagSetup and the scaled value to the model. Any
        /// unlisted command throws ArgumentOutOfRangeException to the raiser.
        /// </summary>
        private void OnPoe60EqCallBack(object sender,CallbackEventArgs e)
        {
            var cmd = e.Cmd;
            var userData = e.MsgVec;

            var model = (PoE60EQ) ParamManager.NMCDspParamDic["MYEQ"][0];
            switch ((EqEnum) cmd)
                {
                    case EqEnum.EQ_BYPASS_ALL:
                        ParamManager.TagSetup.eq.bypassall = userData[0];
                        // Device value 0 means bypassed, mirroring SendEqChange.
                        model.BypassAll =  userData[0] == 0;
                        // The toggle is written here without Dispatcher marshalling.
                        this.poe_bypassAll.IsChecked = model.BypassAll;
                        break;

                    case EqEnum.EQ_BYPASS:
                        if (!this.IsBandIndex(userData[0], model))
                        {
                            break;
                        }

                        ParamManager.TagSetup.eq.eqAttr[userData[0]].bypass = userData[1];
                        model.EQSections[userData[0]].Bypass = userData[1] == 0;
                        // Collapsed panels beyond nsection keep their old switch state;
                        // OnTopParamSetted resyncs all of them later.
                        if (this.paramsItems[userData[0]].Visibility == Visibility.Visible)
                        {
                            this.paramsItems[userData[0]].POE60EQSwitch.IsChecked
                                = model.EQSections[userData[0]].Bypass;
                        }
                        break;

                    case EqEnum.EQ_FREQ:
                    case EqEnum.EQ_GAIN:
                    case EqEnum.EQ_QVALUE:
                        if (!this.IsBandIndex(userData[0], model))
                        {
                            break;
                        }

                        // Two bytes form a signed big-endian 16-bit value: bytes 0x04, 0xB0 give
                        // 1200, stored as gain 12.00; bytes 0xFF, 0x38 give -200, stored as -2.00.
                        var dat = (Int16) (userData[1] << 8 | userData[2]);
                        if (cmd == (int) EqEnum.EQ_FREQ)
                        {
                            ParamManager.TagSetup.eq.eqAttr[userData[0]].freq = dat;
                            // Frequency is stored unscaled, while gain and Q are in hundredths.
                            model.EQSections[userData[0]].Freq = dat;
                        }
                        else if (cmd == (int) EqEnum.EQ_GAIN)
                        {
                            ParamManager.TagSetup.eq.eqAttr[userData[0]].gain = dat;
                            model.EQSections[userData[0]].Gain = dat / 100.0f;
                        }
                        else if (cmd == (int) EqEnum.EQ_QVALUE)
                        {
                            ParamManager.TagSetup.eq.eqAttr[userData[0]].q = dat;
                            model.EQSections[userData[0]].Q = dat / 100.0f;
                        }

                        break;

                    case EqEnum.EQ_TYPE:
                        if (!this.IsBandIndex(userData[0], model))
                        {
                            break;
                        }

                        ParamManager.TagSetup.eq.eqAttr[userData[0]].qtype = userData[1];
                        model.EQSections[userData[0]].EQType = (Enum_EQType) userData[1];
                        Console.WriteLine("qtype:"+userData[1]);
                        break;

                    default:
                        throw new ArgumentOutOfRangeException("cmd", cmd, null);
                }
        }

        /// <summary>
        /// Requires the band to exist both in the model and among the 12 panels, so a malformed
        /// message cannot index past either array.
        /// </summary>
        private bool IsBandIndex(int band, PoE60EQ model)
        {
            return band >= 0 && band < model.EQSections.Count && band < this.paramsItems.Length;
        }

        private void InitEvent()
        {
            this.paramsItems = new[]
                               {
                                   this.item0, this.item1, this.item2, this.item3, this.item4, this.item5,
                                   this.item6, this.item7, this.item8, this.item9, this.item10, this.item11
                               };
        }

        /// <summary>
        /// SwitchParam is queued with BeginInvoke, so it runs after the synchronous
        /// UpdateNSectionView below, clearing any stale moved point once the view is built.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (!this.HasLoaded)
            {
                // 需要将此代码同步发送给 UI 对象，如果不发送线程同步调用
                Action syncUpdateView = this.SwitchParam;
                this.Dispatcher.BeginInvoke(syncUpdateView, null);
                this.UpdateNSectionView();
            }

            this.HasLoaded = true;
        }

        /// <summary>
        /// Same refresh as the first load, but repeated on every channel change so the diagram and
        /// panels rebind to the current model.
        /// </summary>
        private void OnCurrentInputChanChanged(object sender, EventArgs e)
        {
            // 需要将此代码同步发送给 UI 对象，如果不发送线程同步调用
            Action syncUpdateView = this.SwitchParam;
            this.Dispatcher.BeginInvoke(syncUpdateView, null);

            this.UpdateNSectionView();
        }

        private void OnOutputNameChanged(object sender, EventArgs e)
        {
        }

        private void SwitchParam()
        {
            this.eqDiagram.EQModel = InEQViewModel.POE60EQModel;
            this.eqDiagram.CurrentMoveParam = null;
        }

        /// <summary>
        /// Maps a clicked panel's grid cell back to its band and shows only that band's highlight.
        /// For nsection = 12, row 1 column 2 gives 2 + 6 = band 8, the inverse of the layout in
        /// UpdateNSectionView.
        /// </summary>
        private void item_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var rowIndex = Grid.GetRow(sender as UIElement);
            var colIndex = Grid.GetColumn(sender as UIElement);

            var model
                = InEQViewModel.POE60EQModel;
            for (var i = 0; i < model.EQSections.Count; i++)
            {
                model.EQSections[i].CurrentVisible = Visibility.Collapsed;
            }

            if (rowIndex > 0)
            {
                model.EQSections[colIndex + this.nsection / 2].CurrentVisible = Visibility.Visible;
            }
            else
            {
                model.EQSections[colIndex].CurrentVisible = Visibility.Visible;
            }
        }

        #endregion
    }
}
