/*
 * Drives the POE60 parametric EQ page, where band edits in the diagram, the high- and low-pass
 * panel and copy and paste all end in sends through POE60Method. While a band is dragged, a 300 ms
 * timer resends it on every tick. When the drag completes, the band is sent at once and the timer
 * winds down after two more ticks. The diagram, the five band rows and the page share
 * InEQViewModel.POE60EQModel, which SetParamDetail binds.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DSP.Models;
using DSP.ViewModels;
using DSP.Protocol;
using static DSP.Protocol.DataStructs;
using DSP.Common;
using DSP.Theme.Controls;

namespace DSP.View.POE60W
{
    /// <summary>
    /// PoEPEQ.xaml 的交互逻辑
    /// </summary>
    public partial class PoEPEQ : BaseView
    {
        /// <summary>
        /// Elapsed runs on a thread-pool thread, so the handler posts to the dispatcher before it
        /// touches controls or sends.
        /// </summary>
        System.Timers.Timer timer = new System.Timers.Timer();

        public PoEPEQ()
        {
            InitializeComponent();
            Init();
            InitXOver();

            this.timer.Interval = 300;
            this.timer.Elapsed += new System.Timers.ElapsedEventHandler(timer_Elapsed);
        }

        void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(PoEPEQ_IsParamChange));
        }

        /// <summary>
        /// IsStarted is set when a drag completes, and DispatchCount then counts the ticks to skip
        /// before the timer stops.
        /// </summary>
        bool IsStarted = false;
        int DispatchCount = 1;

        /// <summary>
        /// Example: after completion, with DispatchCount at 1, the first tick lowers it to 0 and
        /// sends nothing. The second tick stops the timer, resets both fields and falls through to
        /// send the band one last time. While IsStarted is false, every tick simply sends.
        /// </summary>
        private void PoEPEQ_IsParamChange()
        {
            if (IsStarted)
            {
                if (DispatchCount > 0)
                {
                    DispatchCount--;
                    return;
                }
                else
                {
                    timer.Stop();
                    IsStarted = false;
                    DispatchCount = 1;
                }
            }
            // CurrentMoveParam.index selects the section being moved; nothing is sent without a
            // device and a selected band.
            if(POEDevManager.CurrentDevice != null && eqDiagram.CurrentMoveParam!=null)
            {
                var item = InEQViewModel.POE60EQModel.EQSections[eqDiagram.CurrentMoveParam.index];
                POE60Method.SendPOE60EQ(item);
            }
        }

        private void eqDiagram_IsParamCompleted(object sender, RoutedEventArgs e)
        {
            // Sends the final values at once and sets IsStarted so that the running timer stops
            // after its wind-down ticks.
            if (POEDevManager.CurrentDevice != null&& eqDiagram.CurrentMoveParam != null)
            {
                IsStarted = true;
                var item = InEQViewModel.POE60EQModel.EQSections[eqDiagram.CurrentMoveParam.index];
                POE60Method.SendPOE60EQ(item);
            }
        }

        private void eqDiagram_IsParamChanged(object sender, RoutedEventArgs e)
        {
            // The start is posted through the dispatcher and happens only when the sender is a
            // POEPEQDiagram and a device is connected.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                var diagram=sender as DSP.View.UserControls.POEPEQDiagram;
                if (diagram != null)
                {
                    if (POEDevManager.CurrentDevice != null)
                    {
                        this.timer.Start();
                    }
                }
            }));
        }

        /// <summary>
        /// 高通、低通面板绑定麦克风的XOver模型；高通或低通的参数改变时发给当前POE设备
        /// </summary>
        private void InitXOver()
        {
            // Takes the first entry of the XOVER list; the cast throws if that entry is not an
            // XOver.
            XOver xOver = (XOver)ParamManager.NMCDspParamDic["XOVER"][0];
            HighLowPassGrid.DataContext = xOver;
            xOver.PropertyChanged += (s, e) =>
            {
                if (POEDevManager.CurrentDevice == null) return;
                // Names starting with High send the high-pass settings and names starting with Low
                // send the low-pass ones; any other property change sends nothing.
                if (e.PropertyName.StartsWith("High")) POE60Method.SendPOE60Hpf(xOver);
                else if (e.PropertyName.StartsWith("Low")) POE60Method.SendPOE60Lpf(xOver);
            };
        }

        private void Init()
        {
            eqDiagram.IsParamChanged += new RoutedEventHandler(eqDiagram_IsParamChanged);
            eqDiagram.IsParamCompleted += new RoutedEventHandler(eqDiagram_IsParamCompleted);
            MenuShowed += new RoutedEventHandler(PoEPEQ_MenuShowed);
            Copyed += PoEPEQ_Copyed;
            Pasted += PoEPEQ_Pasted;
        }

        void PoEPEQ_Pasted(object sender, RoutedEventArgs e)
        {
            // Paste checks the clipboard again and uses only its first item, which must be a
            // PoE60EQ or an AFC.
            IsCanPaste = ParamManagerCollection.ClipboardList.Count > 0 &&
                (ParamManagerCollection.ClipboardList[0] is PoE60EQ || ParamManagerCollection.ClipboardList[0] is AFC);
            if (IsCanPaste)
            {
                InEQViewModel.POE60EQModel.Paste(ParamManagerCollection.ClipboardList[0]);
                SetParamDetail();
            }
        }

        void PoEPEQ_Copyed(object sender, RoutedEventArgs e)
        {
            // Clearing first keeps the shared clipboard to the single entry that Paste and
            // MenuShowed inspect.
            ParamManagerCollection.ClipboardList.Clear();
            ParamManagerCollection.ClipboardList.Add(InEQViewModel.POE60EQModel.Copy());
        }

        void PoEPEQ_MenuShowed(object sender, RoutedEventArgs e)
        {
            IsCanPaste = ParamManagerCollection.ClipboardList.Count > 0 &&
                (ParamManagerCollection.ClipboardList[0] is PoE60EQ || ParamManagerCollection.ClipboardList[0] is AFC);
        }


        void ParamManager_CurrentInputChanChanged(object sender, EventArgs e)
        {
            // SwitchOutput is queued, so it runs after SetParamDetail and the header update below.
            Dispatcher.BeginInvoke(new Action(SwitchOutput));
            SetParamDetail();
            HeaderPrefix = CommonData.GetHeaderPrefix(ChanType.INPUT);
        }

        void ParamManager_OutputNameChanged(object sender, EventArgs e)
        {
            HeaderPrefix = CommonData.GetHeaderPrefix(ChanType.INPUT);
        }

        bool isLoaded = false;

        private void View_Loaded(object sender, RoutedEventArgs e)
        {
            // Binding runs only on the first Loaded event.
            if (!isLoaded)
            {
                Dispatcher.BeginInvoke(new Action(JyqEQ_OutputNameChanged));
                SetParamDetail();
            }
            isLoaded = true;
        }

        private void SwitchOutput()
        {
            eqDiagram.EQModel = InEQViewModel.POE60EQModel;
            // Clearing CurrentMoveParam stops the tick and completion handlers from sending a band
            // until a new one is moved.
            eqDiagram.CurrentMoveParam = null;
        }

        private void JyqEQ_OutputNameChanged()
        {
            eqDiagram.EQModel = InEQViewModel.POE60EQModel;
            eqDiagram.CurrentMoveParam = null;
        }

        private void SetParamDetail()
        {
            try
            {
                // The five rows use indexes 0 to 4, so the model needs at least five sections. Any
                // exception here is caught and ignored, and the assignments made before it stay in
                // place.
                this.DataContext = InEQViewModel.POE60EQModel;
                eqDiagram.EQModel = InEQViewModel.POE60EQModel;
                item0.DataContext = InEQViewModel.POE60EQModel.EQSections[0];
                item1.DataContext = InEQViewModel.POE60EQModel.EQSections[1];
                item2.DataContext = InEQViewModel.POE60EQModel.EQSections[2];
                item3.DataContext = InEQViewModel.POE60EQModel.EQSections[3];
                item4.DataContext = InEQViewModel.POE60EQModel.EQSections[4];
                for (int i = 0; i < InEQViewModel.POE60EQModel.EQSections.Count; i++)
                {
                    // Each section's colour is its diagram point's colour at alpha 40 of 255, a
                    // faint tint, so GainPointColor needs a solid brush for every section.
                    var color = (eqDiagram.GainPointColor[i] as SolidColorBrush).Color;
                    InEQViewModel.POE60EQModel.EQSections[i].GainColor = Color.FromArgb(40, color.R, color.G, color.B);
                    InEQViewModel.POE60EQModel.EQSections[i].CurrentVisible = Visibility.Hidden;
                }
            }
            catch (Exception)
            {

            }
        }

        private void eqDiagram_Unloaded(object sender, RoutedEventArgs e)
        {
            eqDiagram.CurrentMoveParam = null;
        }

        private void combobox_highLevelType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void btn_q_Checked(object sender, RoutedEventArgs e)
        {
            // The Q and OCT buttons work as a pair: checking one sets the model's QType and sets
            // the two pressed flags the opposite way.
            InEQViewModel.POE60EQModel.QType = EnumQType.Q;
            btn_oct.IsPrePressed = true;
            btn_q.IsNextPressed = false;

        }

        private void btn_oct_Checked(object sender, RoutedEventArgs e)
        {
            InEQViewModel.POE60EQModel.QType = EnumQType.OCT;
            btn_oct.IsPrePressed = false;
            btn_q.IsNextPressed = true;
        }

        bool IsLowTypeChanged = false;
        private void combobox_lowFilterType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.combobox_lowLevelType != null)
            {
                // The flag is set only when the drop-down opens, so a user's choice resets the
                // level type to its first entry and a change made from code does not. The null
                // check covers events raised while the XAML is still loading.
                if (IsLowTypeChanged)
                {
                    combobox_lowLevelType.SelectedIndex = 0;
                    IsLowTypeChanged = false;
                }
            }
        }

        private void combobox_lowFilterType_DropDownOpened(object sender, EventArgs e)
        {
            IsLowTypeChanged = true;
        }

        #region combox

        private void combox_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marking the wheel event handled stops it from going further up the element tree.
            e.Handled = true;
        }

        private void combox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Handling the tunnelling key event keeps key presses from reaching the combo box.
            e.Handled = true;
        }

        #endregion

        bool IsHighTypeChanged = false;
        private void combobox_highFilterType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.combobox_highLevelType != null)
            {
                // Works like the low-pass type: a choice made after the drop-down opened resets
                // the high-pass level type to index 0.
                if (IsHighTypeChanged)
                {
                    combobox_highLevelType.SelectedIndex = 0;
                    IsHighTypeChanged = false;
                }
            }
        }

        private void combobox_highFilterType_DropDownOpened(object sender, EventArgs e)
        {
            IsHighTypeChanged = true;
        }
    }
}
