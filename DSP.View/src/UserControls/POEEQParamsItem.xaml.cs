/*
 * Edits one EQ band bound as a POEEQSection DataContext and pushes its frequency, gain, Q, type
 * and bypass changes to the current device through MicrophoneTrans. The three slider groups each
 * work the same way: starting a drag or pressing Up/Down starts a 300 ms timer whose ticks are
 * marshalled to the UI thread and resend the current value. Releasing the thumb, releasing
 * Enter/Up/Down or leaving the text box sends the value once more. The release path also sets a
 * per-group flag that makes the timer skip one tick and then stop itself. Every value send is
 * preceded by a resend of the band's bypass state, and nothing is sent without a current device;
 * most handlers swallow their exceptions.
 */
using System;
using System.ComponentModel;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using DSP.Theme.Controls;
using DSP.Models;
using DSP.Protocol;
using DSP.View.NMC100;

namespace DSP.View.UserControls
{
    /// <summary>
    /// POEEQParamsItem.xaml 的交互逻辑
    /// </summary>
    public partial class POEEQParamsItem : UserControl
    {
        /// <summary>
        /// Each System.Timers.Timer drives the periodic resend of one parameter group (frequency,
        /// gain, Q/octave) while a drag or arrow key is held; Elapsed fires on a thread-pool thread
        /// and, with the default AutoReset, keeps repeating until Stop is called.
        /// </summary>
        Timer timer_freq = new Timer();
        Timer timer_gain = new Timer();
        Timer timer_qs = new Timer();

        /// <summary>
        /// 第一次计数时跳开变化事件响应
        /// 只对第一次变化有效
        /// </summary>
        bool isfirst_freq;

        /// <summary>
        /// 第一次计数时跳过滑动条计数
        /// 第一次计数后一定会有
        /// 滑块滑动引发的值变化
        /// 如果不跳过会导致多余的启动计数
        /// </summary>
        int count_afterfirst_freq = 1;

        /// <summary>
        /// Same skip-one-tick scheme as the frequency pair above, consumed by gaininterfere_ui for
        /// the gain slider.
        /// </summary>
        bool isfirst_gain;
        int count_afterfirst_gain = 1;

        /// <summary>
        /// Same scheme for Q; slider_q and slider_oct both feed it because they share the Q key
        /// handlers.
        /// </summary>
        bool isfirst_qs;
        int count_afterfirst_qs = 1;

        /// <summary>
        /// InitializeComponent must run first because the later steps read the named sliders; the
        /// timers are only configured here and are started by the drag and key handlers.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public POEEQParamsItem()
        {
            InitializeComponent();
            // The type combo lists the EQ types; its SelectedItem is bound to the band's EQType.
            cbox_type.ItemsSource = Enum.GetValues(typeof(Enum_EQType));
            FreqSliderDivideSetting();
            InitialDataContextEvenHandler();

            // All three groups tick every 300 ms, so a held drag reaches the device roughly three
            // times a second per parameter.
            timer_freq.Interval = 300d;
            timer_freq.Elapsed += new ElapsedEventHandler(freqinterfere);
            timer_gain.Interval = 300d;
            timer_gain.Elapsed += new ElapsedEventHandler(gaininterfere);
            timer_qs.Interval = 300d;
            timer_qs.Elapsed += new ElapsedEventHandler(qsinterfere);
        }

        /// <summary>
        /// Runs on a thread-pool thread, so it only queues freqinterfere_ui on the dispatcher
        /// without waiting; the DataContext and controls are then read on the UI thread.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void freqinterfere(Object c, ElapsedEventArgs d)
        {
            this.Dispatcher.BeginInvoke(new Action(freqinterfere_ui));
        }

        /// <summary>
        /// Same hand-off for gain ticks.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void gaininterfere(Object c, ElapsedEventArgs d)
        {
            this.Dispatcher.BeginInvoke(new Action(gaininterfere_ui));
        }

        /// <summary>
        /// Same hand-off for Q and octave ticks.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void qsinterfere(Object c, ElapsedEventArgs d)
        {
            this.Dispatcher.BeginInvoke(new Action(qsinterfere_ui));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void InitialDataContextEvenHandler()
        {
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(POEEQParamsItem_DataContextChanged);

            // The third argument (handledEventsToo) makes these handlers run even when the slider
            // or one of its parts has already marked the key event handled.
            slider_freq.AddHandler(Slider.PreviewKeyUpEvent,
                                   new KeyEventHandler(SliderFirst_PreviewKeyUp),
                                   true);
            slider_freq.AddHandler(Slider.PreviewKeyDownEvent,
                                   new KeyEventHandler(Slider_PreviewKeyDown),
                                   true);
            slider_gain.AddHandler(Slider.PreviewKeyUpEvent,
                                   new KeyEventHandler(SliderSecond_PreviewKeyUp),
                                   true);
            slider_gain.AddHandler(Slider.PreviewKeyDownEvent,
                                   new KeyEventHandler(SliderSecond_PreviewKeyDown),
                                   true);
            slider_q.AddHandler(Slider.PreviewKeyUpEvent,
                                new KeyEventHandler(SliderThird_PreviewKeyUp),
                                true);
            slider_q.AddHandler(Slider.PreviewKeyDownEvent,
                                new KeyEventHandler(SliderThird_PreviewKeyDown),
                                true);
            // slider_oct shares the Q handlers, so an octave change is also sent through
            // SetParameter3 as N_Q.
            slider_oct.AddHandler(Slider.PreviewKeyUpEvent,
                                  new KeyEventHandler(SliderThird_PreviewKeyUp),
                                  true);
            slider_oct.AddHandler(Slider.PreviewKeyDownEvent,
                                  new KeyEventHandler(SliderThird_PreviewKeyDown),
                                  true);
        }

        /// <summary>
        /// Subscribed above but empty, so switching the control to another band sends nothing by
        /// itself; values reach the device only from user actions and CToggle_Loaded.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void POEEQParamsItem_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void FreqSliderDivideSetting()
        {
            // Runs only at run time; in the designer this step is skipped and ParamConstant is
            // never read.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // Ten fixed frequency marks from the 20 Hz to the 20 kHz constant, taken from
                // ParamConstant.
                slider_freq.DividedPoints =
                    new double[]{ParamConstant.POE60_STD_EQ_FREQ_20HZ,
                                   ParamConstant.POE60_STD_EQ_FREQ_50HZ,
                                   ParamConstant.POE60_STD_EQ_FREQ_100HZ,
                                   ParamConstant.POE60_STD_EQ_FREQ_200HZ,
                                   ParamConstant.POE60_STD_EQ_FREQ_500HZ,
                                   ParamConstant.POE60_STD_EQ_FREQ_1KHZ,
                                   ParamConstant.POE60_STD_EQ_FREQ_2KHZ,
                                   ParamConstant.POE60_STD_EQ_FREQ_5KHZ,
                                   ParamConstant.POE60_STD_EQ_FREQ_10KHZ,
                                   ParamConstant.POE60_STD_EQ_FREQ_20KHZ};
                // Gain gets only its two ends, -24 and 18.
                slider_gain.DividedPoints =
                    new double[] { -24d,
                                   18d };
                // Q marks run from 0.01 up to 16, with the standard Q constants between them.
                slider_q.DividedPoints =
                    new double[]{0.01,ParamConstant.POE60_STD_EQ_Q_0FPOINT1,
                                   ParamConstant.POE60_STD_EQ_Q_0FPOINT5,ParamConstant.POE60_STD_EQ_Q_1F,
                                    ParamConstant.POE60_STD_EQ_Q_5F,ParamConstant.POE60_STD_EQ_Q_10F,
                                     16d};
            }
        }

        #region EventHandler declaration
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void CBBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marks the wheel event handled so the combo box never acts on it, and so the wheel
            // cannot change the EQ type.
            e.Handled = true;
        }

        /// <summary>
        /// When the toggle loads, pushes the band's stored bypass state to the device; Bypass true
        /// is sent as 0 and false as 1, the same mapping SetParameter uses.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void CToggle_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (NMCDevManager.CurrentDevice != null)
                {
                    CornerToogleButton c = sender as CornerToogleButton;
                    POEEQSection d = c.DataContext as POEEQSection;
                    MicrophoneTrans.SetEqIfBypass(NMCDevManager.CurrentIntPtr, NMCDevManager.CurrentDevice.Name,
                                                  d.Band, d.Bypass ? 0 : 1, NMCDevManager.CurrentDevice.DeviceCoreType);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Releasing Enter, Up or Down sends the final frequency once and sets isfirst_freq so a
        /// running timer winds down; Enter never starts the timer, so for Enter only the send
        /// matters.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void SliderFirst_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (NMCDevManager.CurrentDevice == null) return;
                if (e.Key == Key.Enter || e.Key == Key.Up || e.Key == Key.Down)
                {
                    isfirst_freq = true;
                    POEEQSection c = base.DataContext as POEEQSection;
                    SetParameter(c);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Key repeat while Up or Down is held calls Start again; on a running timer that only
        /// keeps it running, so one held key gives one ticking timer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void Slider_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (NMCDevManager.CurrentDevice == null) return;
                if (e.Key == Key.Up || e.Key == Key.Down)
                {
                    timer_freq.Start();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Ticks start with the drag, so a long drag sends intermediate frequencies without waiting
        /// for release.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void SliderFirst_DragStarted(object sender, DragStartedEventArgs e)
        {
            try
            {
                if (NMCDevManager.CurrentDevice != null)
                {
                    timer_freq.Start();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The band is read from the dragged thumb's DataContext; if that is not a POEEQSection,
        /// SetParameter throws and the empty catch ends the handler.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void SliderFirst_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            try
            {
                if (NMCDevManager.CurrentDevice != null)
                {
                    isfirst_freq = true;
                    var objectsource = e.OriginalSource as Thumb;
                    POEEQSection c = objectsource.DataContext as POEEQSection;
                    SetParameter(c);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Leaving the frequency box sends the bound value once; it does not touch isfirst_freq or
        /// the timer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void FreqTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (NMCDevManager.CurrentDevice != null)
                {
                    MyTextBox myTextBox = sender as MyTextBox;
                    POEEQSection c = myTextBox.DataContext as POEEQSection;
                    SetParameter(c);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Gain counterpart of SliderFirst_PreviewKeyUp: sends once and flags the gain timer to
        /// wind down.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void SliderSecond_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (NMCDevManager.CurrentDevice == null) return;
                if (e.Key == Key.Enter || e.Key == Key.Up || e.Key == Key.Down)
                {
                    isfirst_gain = true;
                    POEEQSection c = base.DataContext as POEEQSection;
                    SetParameter2(c);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Starts the gain timer for held Up/Down, as for frequency.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void SliderSecond_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (NMCDevManager.CurrentDevice == null) return;
                if (e.Key == Key.Up || e.Key == Key.Down)
                {
                    timer_gain.Start();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Gain ticks begin with the drag.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void SliderSecond_DragStarted(object sender, DragStartedEventArgs e)
        {
            try
            {
                if (NMCDevManager.CurrentDevice != null)
                {
                    timer_gain.Start();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Final gain send on release, plus the flag that lets the gain timer stop after two more
        /// ticks.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void SliderSecond_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            try
            {
                if (NMCDevManager.CurrentDevice != null)
                {
                    isfirst_gain = true;
                    var objectsource = e.OriginalSource as Thumb;
                    POEEQSection c = objectsource.DataContext as POEEQSection;
                    SetParameter2(c);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// One-off gain send when the gain box loses focus; the timer is untouched.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void GainTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (NMCDevManager.CurrentDevice != null)
                {
                    MyTextBox myTextBox = sender as MyTextBox;
                    POEEQSection c = myTextBox.DataContext as POEEQSection;
                    SetParameter2(c);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shared by slider_q and slider_oct: sends N_Q once and flags timer_qs to wind down.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void SliderThird_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (NMCDevManager.CurrentDevice == null) return;
                if (e.Key == Key.Enter || e.Key == Key.Up || e.Key == Key.Down)
                {
                    isfirst_qs = true;
                    POEEQSection c = base.DataContext as POEEQSection;
                    SetParameter3(c);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Held Up/Down on either the Q or the octave slider starts the one shared Q timer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void SliderThird_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (NMCDevManager.CurrentDevice == null) return;
                if (e.Key == Key.Up || e.Key == Key.Down)
                {
                    timer_qs.Start();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Q ticks begin with the drag.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void SliderThird_DragStarted(object sender, DragStartedEventArgs e)
        {
            try
            {
                if (NMCDevManager.CurrentDevice != null)
                {
                    timer_qs.Start();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Final Q send on release, with the same two-tick wind-down as the other groups.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void SliderThird_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            try
            {
                if (NMCDevManager.CurrentDevice != null)
                {
                    isfirst_qs = true;
                    var objectsource = e.OriginalSource as Thumb;
                    POEEQSection c = objectsource.DataContext as POEEQSection;
                    SetParameter3(c);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// One-off Q send when the Q box loses focus.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void ThirdTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (NMCDevManager.CurrentDevice != null)
                {
                    MyTextBox myTextBox = sender as MyTextBox;
                    POEEQSection c = myTextBox.DataContext as POEEQSection;
                    SetParameter3(c);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        /// <summary>
        /// On a virtual device, POE60EQSwitch is set to the band's Bypass, so checked means
        /// bypassed; then the bypass flag and the frequency are sent, in that order. Every caller
        /// checks for a current device before calling.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void SetParameter(POEEQSection c)
        {
            if (NMCDevManager.CurrentDevice.DeviceCoreType == DeviceCoreType.Virtual)
            {
                POE60EQSwitch.IsChecked = c.Bypass;
            }
            MicrophoneTrans.SetEqIfBypass(NMCDevManager.CurrentIntPtr, NMCDevManager.CurrentDevice.Name,
                                          c.Band, c.Bypass ? 0 : 1, NMCDevManager.CurrentDevice.DeviceCoreType);
            // N_Freq.Value is passed as it is, without the int cast used for gain and Q.
            MicrophoneTrans.SetEqFreq(NMCDevManager.CurrentIntPtr, NMCDevManager.CurrentDevice.Name,
                                      c.Band, c.N_Freq.Value, NMCDevManager.CurrentDevice.DeviceCoreType);
        }

        /// <summary>
        /// Gain counterpart of SetParameter: same switch and bypass handling, then the gain.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void SetParameter2(POEEQSection c)
        {
            if (NMCDevManager.CurrentDevice.DeviceCoreType == DeviceCoreType.Virtual)
            {
                POE60EQSwitch.IsChecked = c.Bypass;
            }
            MicrophoneTrans.SetEqIfBypass(NMCDevManager.CurrentIntPtr, NMCDevManager.CurrentDevice.Name,
                                          c.Band, c.Bypass ? 0 : 1, NMCDevManager.CurrentDevice.DeviceCoreType);
            // N_Gain holds the gain in hundredths, so -3.7 is sent as -370; the cast drops any
            // fraction of a hundredth.
            MicrophoneTrans.SetEqGain(NMCDevManager.CurrentIntPtr, NMCDevManager.CurrentDevice.Name,
                                      c.Band, (int)c.N_Gain.Value, NMCDevManager.CurrentDevice.DeviceCoreType);
        }

        /// <summary>
        /// Q counterpart of SetParameter, also reached from the octave slider.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void SetParameter3(POEEQSection c)
        {
            if (NMCDevManager.CurrentDevice.DeviceCoreType == DeviceCoreType.Virtual)
            {
                POE60EQSwitch.IsChecked = c.Bypass;
            }
            MicrophoneTrans.SetEqIfBypass(NMCDevManager.CurrentIntPtr, NMCDevManager.CurrentDevice.Name,
                                          c.Band, c.Bypass ? 0 : 1, NMCDevManager.CurrentDevice.DeviceCoreType);
            // N_Q holds Q in hundredths, already rounded by the Q setter, so 0.5 is sent as 50.
            MicrophoneTrans.SetEqQ(NMCDevManager.CurrentIntPtr, NMCDevManager.CurrentDevice.Name,
                                   c.Band, (int)c.N_Q.Value, NMCDevManager.CurrentDevice.DeviceCoreType);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void TypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (NMCDevManager.CurrentDevice != null)
                {
                    POEEQSection c = base.DataContext as POEEQSection;
                    // Selection changes made while device parameters are loading are not sent, so
                    // only user choices reach the device.
                    if (NMCDevManager.IsDeviceParamLoading)
                    {
                        return;
                    }
                    MicrophoneTrans.SetEqType(NMCDevManager.CurrentIntPtr, NMCDevManager.CurrentDevice.Name,
                                              c.Band, c.N_EQType.Value, NMCDevManager.CurrentDevice.DeviceCoreType);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Each text composition passes only if it parses as an int, so digits get through while a
        /// lone minus sign, decimal point or letter is blocked.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void Number_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int result;
            if (!int.TryParse(e.Text, out result) || e.Text == " ")//数字和空格
            {
                e.Handled = true;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void CToggle_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            //杜绝右键触发
            //Loaded触发的原因是Loaded加载的激发，但当用户点择激发时，
            //或引发设备恢复(设备中的设定只有在设备打开后才能灌入)，
            //或引发log记录(多次数据请求是该动作不停的反复记录信息)，
            //都不受欢迎，因此选择PreviewMouseDown事件
            if (e.ChangedButton == MouseButton.Left)
            {
                try
                {
                    // PreviewMouseDown runs before the toggle flips, so IsChecked still holds the
                    // old state and !IsChecked is the state after the click; for example,
                    // unchecked before the click writes Bypass = true, which SetParameter shows as
                    // checked.
                    if (NMCDevManager.CurrentDevice.DeviceCoreType == DeviceCoreType.Virtual)
                    {
                        CornerToogleButton c = sender as CornerToogleButton;
                        // On a virtual device nothing is sent; Bypass is written into the first
                        // PoE60EQ stored under the POE60 DSP name, at the section indexed by Band.
                        PoE60EQ ap = ParamManager.NMCDspParamDic[ParamConstant.POE60_DSP_NAME][0] as PoE60EQ;
                        POEEQSection pOEEQSection = base.DataContext as POEEQSection;
                        ap.EQSections[pOEEQSection.Band].Bypass = !c.IsChecked.Value;
                        return;
                    }
                    else if (!NMCDevManager.CurrentDeviceIsActive)
                    {
                        return;
                    }
                    else
                    {
                        // The handler already runs on the UI thread, so Invoke runs the lambda at
                        // once, before the handler returns.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            CornerToogleButton c = sender as CornerToogleButton;
                            POEEQSection d = c.DataContext as POEEQSection;
                            // Same pre-click reading: unchecked before the click sends 0 (bypass),
                            // checked sends 1.
                            MicrophoneTrans.SetEqIfBypass(NMCDevManager.CurrentIntPtr, NMCDevManager.CurrentDevice.Name,
                                                          d.Band, !c.IsChecked.Value ? 0 : 1, NMCDevManager.CurrentDevice.DeviceCoreType);
                            // Only this path marks the press handled; the virtual path returns
                            // with the event unhandled.
                            e.Handled = true;
                        }));
                    }
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Worked trace for a drag: ticks at 300 and 600 ms each send the frequency; the release
        /// sets isfirst_freq and sends; the next tick only drops count_afterfirst_freq from 1 to 0;
        /// the tick after stops the timer, resets both fields and still falls through to send the
        /// value one last time.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void freqinterfere_ui()
        {
            // The flag stays set until a tick consumes it, so if a key-up set it while the timer
            // was idle, the next drag's timer skips its first tick and stops on the second.
            if (isfirst_freq)
            {
                if (count_afterfirst_freq > 0)
                {
                    count_afterfirst_freq--;
                    return;
                }
                else
                {
                    timer_freq.Stop();
                    isfirst_freq = false;
                    count_afterfirst_freq = 1;
                }
            }
            // With no current device the timer is stopped and both fields reset, so ticks do not
            // go on with nothing to send to.
            if (NMCDevManager.CurrentDevice == null)
            {
                timer_freq.Stop();
                isfirst_freq = false;
                count_afterfirst_freq = 1;
                return;
            }
            // Ticks already queued on the dispatcher can still run after Stop; with the flag
            // cleared they go straight to this send.
            POEEQSection c = base.DataContext as POEEQSection;
            SetParameter(c);
        }

        /// <summary>
        /// Same two-tick wind-down as freqinterfere_ui, driven by isfirst_gain and
        /// count_afterfirst_gain.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void gaininterfere_ui()
        {
            if (isfirst_gain)
            {
                if (count_afterfirst_gain > 0)
                {
                    count_afterfirst_gain--;
                    return;
                }
                else
                {
                    timer_gain.Stop();
                    isfirst_gain = false;
                    count_afterfirst_gain = 1;
                }
            }
            // Without a device the gain timer is stopped and its fields reset.
            if (NMCDevManager.CurrentDevice == null)
            {
                timer_gain.Stop();
                isfirst_gain = false;
                count_afterfirst_gain = 1;
                return;
            }
            POEEQSection c = base.DataContext as POEEQSection;
            SetParameter2(c);
        }

        /// <summary>
        /// Same two-tick wind-down for the Q group, which serves both the Q and the octave sliders.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void qsinterfere_ui()
        {
            if (isfirst_qs)
            {
                if (count_afterfirst_qs > 0)
                {
                    count_afterfirst_qs--;
                    return;
                }
                else
                {
                    timer_qs.Stop();
                    isfirst_qs = false;
                    count_afterfirst_qs = 1;
                }
            }
            // Without a device the Q timer is stopped and its fields reset.
            if (NMCDevManager.CurrentDevice == null)
            {
                timer_qs.Stop();
                isfirst_qs = false;
                count_afterfirst_qs = 1;
                return;
            }
            POEEQSection c = base.DataContext as POEEQSection;
            SetParameter3(c);
        }
    }
}
