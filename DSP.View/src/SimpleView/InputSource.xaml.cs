/*
 * Drives an input-channel settings view for one device, keyed by its IP address. Device events for
 * a channel change or a top-level parameter update call RefreshView. RefreshView relabels the
 * analog button and binds the current input channel model as DataContext, using channel 0 when the
 * stored index is zero or negative. Copy and paste share the device's clipboard list: copy
 * replaces its content with the current channel, and paste applies its first entry to the current
 * channel. Two button groups update their neighbours' pressed flags through Handle_Checked.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Net;
using DSP.Theme.Controls;
using DSP.Models;
using DSP.ViewModels;
using DSP.Protocol;
using DSP.Common;
using DSP.Config;
using static DSP.Protocol.HelperCollection;
using static DSP.Models.ParamManagerCollection;
using static DSP.Config.DSPParamConfigCollection;

namespace DSP.View.SimpleView
{
    /// <summary>
    /// InputSource.xaml 的交互逻辑
    /// </summary>
    public partial class InputSource : BaseView
    {
        /// <summary>
        /// List order matters: Handle_Checked uses each button's position to find its left and
        /// right neighbours.
        /// </summary>
        List<CornerToogleButton> _mCornerButtons;
        List<MyRadioButton> _mCornerRadioButtons;
        /// <summary>
        /// Set to true after the first Loaded event, so repeat Loaded events do not reset the
        /// DataContext.
        /// </summary>
        private bool IsFirstLoad = false;
        public InputSource(IPAddress devIP)
        {
            DevIP = devIP;
            InitializeComponent();

            _mCornerButtons = new List<CornerToogleButton> { btn_sinwave, btn_whiteNoise, btn_pinkNoise };

            _mCornerRadioButtons = new List<MyRadioButton> { btn_analog, btn_lineinput };

            // This runs before the Checked handlers below are attached, so this first check does
            // not pass through Handle_Checked.
            btn_analog.IsChecked = true;
            HeaderPrefix = CommonData.GetHeaderPrefix(ChanType.INPUT, DevIP);

            //输入
            DicMsgManager[DevIP].CurrentInputChanChanged += (s, o) => { RefreshView(); };

            DicMsgManager[DevIP].TopParamSetted += (s, e) =>
            {   
                RefreshView();
            };

            this.MenuShowed += (s, e) =>
            {
                // True only when the clipboard holds a first entry and it is not null; it is
                // worked out again each time the menu opens.
                IsCanPaste = DicParamManager[DevIP].ClipboardChanList.Count > 0 && DicParamManager[DevIP].ClipboardChanList[0] != null;
            };

            Copyed += (s, e) =>
            {
                DicParamManager[DevIP].ClipboardChanList.Clear();
                // Clear followed by Add leaves exactly one entry, the current channel's model, at
                // index 0 of the clipboard list.
                DicParamManager[DevIP].ClipboardChanList.Add(InputViewModel.InputModel(DevIP).ChanInputList[DicParamManager[DevIP].CurrentInputChanIndex > 0 ? DicParamManager[DevIP].CurrentInputChanIndex : 0]);
            };

            Pasted += (s, e) =>
            {
                // Checked again at paste time, because the clipboard may have changed after the
                // menu was shown.
                IsCanPaste = DicParamManager[DevIP].ClipboardChanList.Count > 0 && DicParamManager[DevIP].ClipboardChanList[0] != null;
                if (IsCanPaste)
                {
                    InputViewModel.InputModel(DevIP).ChanInputList[DicParamManager[DevIP].CurrentInputChanIndex > 0 ? DicParamManager[DevIP].CurrentInputChanIndex : 0]
                                 .Paste(DicParamManager[DevIP].ClipboardChanList[0]);
                }
            };

            {
                foreach (var b in _mCornerButtons)
                {
                    b.Checked += (a, c) =>
                    {
                        CornerToogleButton btn = a as CornerToogleButton;
                        Handle_Checked(btn, true, _mCornerButtons);
                    };
                    b.Unchecked += (a, c) =>
                    {
                        CornerToogleButton btn = a as CornerToogleButton;
                        Handle_Checked(btn, false, _mCornerButtons);
                    };
                }
            }
            {
                foreach (var b in _mCornerRadioButtons)
                {
                    b.Checked += (a, c) =>
                    {
                        MyRadioButton btn = a as MyRadioButton;
                        Handle_Checked(btn, true, _mCornerRadioButtons);
                    };
                    b.Unchecked += (a, c) =>
                    {
                        MyRadioButton btn = a as MyRadioButton;
                        Handle_Checked(btn, false, _mCornerRadioButtons);
                    };
                }
            }

            // Skipped in the designer, where the slider keeps its default divided points.
            if (!DesignerProperties.GetIsInDesignMode(this))
                slider_testLevel.DividedPoints = new double[] { -72, 0 };

        }

        /// <summary>
        /// Flags the checked button's neighbours. With three buttons, checking index 1
        /// (btn_whiteNoise) sets btn_sinwave.IsNextPressed and btn_pinkNoise.IsPrePressed. Index 0
        /// sets only the next button's IsPrePressed, and the last index sets only the previous
        /// button's IsNextPressed. A null sender, or a button not in the list, changes nothing.
        /// </summary>
        void Handle_Checked(CornerToogleButton button, bool bIsChecked, List<CornerToogleButton> buttons)
        {
            if (button != null)
            {
                int index = buttons.IndexOf(button);
                if (index == -1)
                {
                    return;
                }
                else if (index == 0)
                {
                    buttons[index + 1].IsPrePressed = bIsChecked;
                }
                else if (index == buttons.Count - 1)
                {
                    buttons[index - 1].IsNextPressed = bIsChecked;
                }
                else
                {
                    buttons[index - 1].IsNextPressed = bIsChecked;
                    buttons[index + 1].IsPrePressed = bIsChecked;
                }
            }
        }
        /// <summary>
        /// Same neighbour logic for the radio group. With two buttons, index 0 sets
        /// btn_lineinput.IsPrePressed and index 1 sets btn_analog.IsNextPressed, so the middle
        /// branch is never reached.
        /// </summary>
        void Handle_Checked(MyRadioButton button, bool bIsChecked, List<MyRadioButton> buttons)
        {
            if (button != null)
            {
                int index = buttons.IndexOf(button);
                if (index == -1)
                {
                    return;
                }
                else if (index == 0)
                {
                    buttons[index + 1].IsPrePressed = bIsChecked;
                }
                else if (index == buttons.Count - 1)
                {
                    buttons[index - 1].IsNextPressed = bIsChecked;
                }
                else
                {
                    buttons[index - 1].IsNextPressed = bIsChecked;
                    buttons[index + 1].IsPrePressed = bIsChecked;
                }
            }
        }
        void RefreshView()
        {
            // Runs before the DataContext swap; it applies the same fallback to channel 0.
            RefreshTriangleButton();

            this.DataContext = InputViewModel.InputModel(DevIP).ChanInputList[DicParamManager[DevIP].CurrentInputChanIndex > 0 ? DicParamManager[DevIP].CurrentInputChanIndex : 0];
            HeaderPrefix = CommonData.GetHeaderPrefix(ChanType.INPUT, DevIP);
        }
        private void RefreshTriangleButton()
        {
            // Channels whose ChanIndex is at or above the device's LOCALINPUTNUM get the
            // ANALOGINPUT label, and lower ones get INPUTMIC. For example, with LOCALINPUTNUM 4,
            // ChanIndex 4 shows ANALOGINPUT and ChanIndex 3 shows INPUTMIC.
            if (InputViewModel.InputModel(DevIP).ChanInputList[DicParamManager[DevIP].CurrentInputChanIndex > 0 ? DicParamManager[DevIP].CurrentInputChanIndex : 0].ChanIndex >= DicDSPParamConfig[DevIP].LOCALINPUTNUM)
            {
                btn_analog.Content = this.TryFindResource("ANALOGINPUT").ToString();
            }
            else
            {
                if (DevManager.Demos[DevIP].DeviceType == EnumDeviceType.MIC)
                {
                    // Only MIC devices on a local channel set this to 6. Nothing in this view sets
                    // it back when the view moves to another channel.
                    sensitivity.IntervalSensitivity = 6;
                }
                btn_analog.Content =this.TryFindResource("INPUTMIC").ToString();
            }
        }

        private void BaseView_Loaded(object sender, RoutedEventArgs e)
        {
            if (!IsFirstLoad)
            {
                this.DataContext = InputViewModel.InputModel(DevIP).ChanInputList[DicParamManager[DevIP].CurrentInputChanIndex > 0 ? DicParamManager[DevIP].CurrentInputChanIndex : 0];
                RefreshTriangleButton();
            }
            IsFirstLoad = true;
        }

        private void BaseView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        /// <summary>
        /// Marking every key as handled in the preview stage keeps keyboard input from reaching the
        /// slider, so keys cannot change its value.
        /// </summary>
        private void SensitivitySlider_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }
    }
}
