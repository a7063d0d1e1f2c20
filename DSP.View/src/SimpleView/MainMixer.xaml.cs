/*
 * Shows one device's main mixer as a grid of toggle buttons, with one column per mixer input and
 * one row per output; a check routes that input to that output, and the button text shows the
 * crosspoint gain. The constructor loads counts and styles. Init then registers model and
 * device-message handlers, and InitMix either builds the grid through dispatcher actions or, once
 * the buttons exist, refreshes their states, sizes and labels. Clicks write into the mixer model
 * through SetCheck, and model change events flow back into the buttons. A full parameter message
 * reruns Init and refills the model, and resizing recomputes the page buttons that jump between
 * output ranges.
 */
using DSP.Config;
using DSP.Models;
using DSP.Protocol;
using DSP.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace DSP.View.SimpleView
{
    /// <summary>
    /// MainMixer.xaml 的交互逻辑
    /// </summary>
    public partial class MainMixer : UserControl
    {
        /// <summary>
        /// Number of mixer input columns. The constructor reads it from the INIT value in the
        /// device config, and Init replaces it with TOTALINPUTNUM_MIXER before InitMix uses it for
        /// column sizing and header indices.
        /// </summary>
        int inputCount;
        /// <summary>
        /// Number of mixer output rows. Like inputCount, Init reloads it from TOTALOUTPUTNUM_MIXER
        /// before InitMix sizes rows with it.
        /// </summary>
        int outputCount;

        /// <summary>
        /// These header labels are fixed instances that InitMix places at the special input
        /// columns. MainMixerInit and OnCurrentANSTypeChanged can then change their titles later
        /// without searching the grid.
        /// </summary>
        UserControls.us_translabel dtdLabel = new UserControls.us_translabel();

        UserControls.us_translabel dspLabel = new UserControls.us_translabel();

        UserControls.us_translabel dsp8Label = new UserControls.us_translabel();

        UserControls.us_translabel dsp9Label = new UserControls.us_translabel();

        UserControls.us_translabel dsp10Label = new UserControls.us_translabel();

        UserControls.us_translabel dsp11Label = new UserControls.us_translabel();

        /// <summary>
        /// Header for the echo or noise-processing column. Its title switches between the ANS, AEC
        /// and FSAEC resource texts depending on the device type and the current processing type.
        /// </summary>
        UserControls.us_translabel ansLabel = new UserControls.us_translabel();

        /// <summary>
        /// Matrix buttons indexed [input, output], matching each button's Tag of {input, output}.
        /// Entries stay null until the dispatcher runs the creation actions queued by InitMix. The
        /// array keeps its first size for the life of the control.
        /// </summary>
        Theme.Controls.CornerToogleButton[,] itemButton;
        /// <summary>
        /// Button whose gain popup is open. It keeps IsActived until the popup is closed by a click
        /// elsewhere, by a visibility change or by a grid refresh.
        /// </summary>
        Theme.Controls.CornerToogleButton ButtonSelected;

        /// <summary>
        /// Matrix button style, looked up once in the constructor. TryFindResource gives null when
        /// the resource is missing, so InitMix applies the style only if it was found.
        /// </summary>
        Style styleBtn;

        /// <summary>
        /// Style for the page buttons built in OnMainMixerPageDataSetted; it is applied only when
        /// the lookup found it.
        /// </summary>
        Style styleRightBtn;

        /// <summary>
        /// Device address, used as the key into every per-device dictionary and view-model lookup
        /// in this control.
        /// </summary>
        System.Net.IPAddress devIp;

        /// <summary>
        /// Default header and output label foreground. It is frozen in the constructor so one brush
        /// can be assigned to many labels on every hover.
        /// </summary>
        SolidColorBrush sBlack;

        /// <summary>
        /// Foreground for the header and output label that match the hovered button.
        /// </summary>
        SolidColorBrush sBlue;

        /// <summary>
        /// Index passed with devIp to MainMixerViewModel.MixerModel to select which mixer model
        /// this grid reads and writes.
        /// </summary>
        int m_DspIndex;
        public int DspIndex
        {
            get
            {
                return m_DspIndex;
            }
            set
            {
                m_DspIndex = value;
            }
        }

        /// <summary>
        /// Index of the auto mixer whose channel events RegisterNotify subscribes to.
        /// </summary>
        int autoMixerIndex;

        /// <summary>
        /// Device type. It selects the special header and output label layout in InitMix and the
        /// setup structure that OnTopParamSetted copies into the model.
        /// </summary>
        EnumDeviceType curDeviceType = EnumDeviceType.MIXEREC;

        bool initS = false;

        /// <summary>
        /// While true, Checked and Unchecked events are ignored, so check changes made in code
        /// don't write back to the mixer model. OnMainMixered sets it back to false after a
        /// successful mixer reply.
        /// </summary>
        bool initing = false;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="devIp"></param>
        public MainMixer(IPAddress devIp, int dspIndex, int autoMixerDspIndex, EnumDeviceType deviceType)
        {
            this.devIp = devIp;
            DspIndex = dspIndex;
            autoMixerIndex = autoMixerDspIndex;
            curDeviceType = deviceType;
            inputCount = DSPParamConfigCollection.DicDSPParamConfig[this.devIp].INITTOTALINPUTNUM_MIXER;
            outputCount = DSPParamConfigCollection.DicDSPParamConfig[this.devIp].INITTOTALOUTPUTNUM_MIXER;
            // InitializeComponent must run before the resource lookups and Init, because those use
            // named elements such as gridMain and border_mixerGain and resources from the loaded
            // XAML.
            InitializeComponent();
            styleBtn = (Style)this.TryFindResource("MatrixBtnStyle");
            styleRightBtn = (Style)this.TryFindResource("SliderThumb_RightStyle");
            sBlack = (SolidColorBrush)this.TryFindResource("SimpleView_LabelForeground");
            sBlue = (SolidColorBrush)this.TryFindResource("Matrix_SelectedLabelForeground");
            // Freezing makes both brushes immutable, so they can be shared by every label that
            // takes them during hover.
            sBlack.Freeze();
            sBlue.Freeze();
            Init();
            // LanguageChanged is tied to Loaded and Unloaded, so titles refresh only while the
            // control is in the visual tree. The device message handlers are registered separately
            // by Init.
            this.Loaded += OnLoaded;
            this.Unloaded += OnUnloaded;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            CommonMsgManager.LanguageChanged -= OnLanguageChanged;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            CommonMsgManager.LanguageChanged += OnLanguageChanged;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            // RegisterNotify runs on every Init. It removes each handler before adding it, so
            // repeated calls from OnTopParamSetted keep a single subscription.
            RegisterNotify();
            // Counts are reloaded here because a new parameter set can change them, and InitMix
            // sizes columns and rows from these values.
            inputCount = DSPParamConfigCollection.DicDSPParamConfig[devIp].TOTALINPUTNUM_MIXER;
            outputCount = DSPParamConfigCollection.DicDSPParamConfig[devIp].TOTALOUTPUTNUM_MIXER;
            InitMix();
        }
        /// <summary>
        /// 初始化界面
        /// </summary>
        private void InitMix()
        {
            MainMixer m = this;

            ObservableCollection<ChanOutput> outPutChanList = OutputViewModel.OutputModel(devIp).ChanOutputList;

            // Any rebuild or refresh first closes an open gain popup and clears the selected
            // button's active mark.
            border_mixerGain.Visibility = Visibility.Hidden;
            grid_mask.Visibility = Visibility.Hidden;
            if (ButtonSelected != null)
            {
                ButtonSelected.IsActived = false;
            }
            // These are star sizes, so only the ratio matters. With 20 inputs each column gets 5*,
            // and all visible columns share the width equally. The same width is reused in the
            // refresh branch when columns are shown again.
            float width = (float)100 / inputCount;

            float height = (float)100 / outputCount;
            // The first call builds the whole grid. Later calls take the else branch and only
            // refresh the existing buttons, sizes and labels.
            if (itemButton == null)
            {
                itemButton = new Theme.Controls.CornerToogleButton[inputCount, outputCount];

                // Each iteration only queues work on the UI thread with BeginInvoke, since grid
                // elements may be touched only there. The queued actions run later on the
                // dispatcher, in no fixed order between iterations. Adding identical column
                // definitions makes that order irrelevant here.
                Parallel.For(0, inputCount, i =>
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        gridMain.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(width, GridUnitType.Star) });
                        gridTop.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(width, GridUnitType.Star) });
                    }));
                });
                // One row per output is added to both the matrix grid and the left label grid, so
                // row j lines up across the two.
                Parallel.For(0, outputCount, i =>
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RowDefinition rowDefinition = new RowDefinition();
                        gridMain.RowDefinitions.Add(rowDefinition);

                        RowDefinition rowDefinitionLeft = new RowDefinition();
                        gridLeft.RowDefinitions.Add(rowDefinitionLeft);
                    }));
                });
                // Every input gets a header label. The device type decides which columns show
                // fixed DTD, OP, DSP or AEC/ANS texts instead of binding to the input channel's
                // Name.
                Parallel.For(0, inputCount, i =>
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        UserControls.us_translabel label = new UserControls.us_translabel();

                        switch (curDeviceType)
                        {
                            // TELENFONE example with 16 inputs: column 12 shows DTD, 8 shows OP,
                            // 13 and 14 show DSP8 and DSP9, and 15 shows AEC; the rest bind to
                            // channel names. The DTD test runs first, so it wins whenever
                            // inputCount minus 4 equals 8.
                            case EnumDeviceType.TELENFONE:

                                if (i == (inputCount - 4))
                                {
                                    label = m.dtdLabel;
                                    label.Title = m.TryFindResource("MatrixBtnDTD").ToString();
                                }
                                else if (i == 8)
                                {
                                    label.Title = "OP";
                                }
                                else if (i == (inputCount - 3))
                                {
                                    label = m.dsp8Label;
                                    label.Title = m.TryFindResource("MatrixBtnDSP").ToString() + 8;
                                    label.Name = "NS1";
                                }
                                else if (i == (inputCount - 2))
                                {
                                    label = m.dsp9Label;
                                    label.Title = m.TryFindResource("MatrixBtnDSP").ToString() + 9;
                                    label.Name = "NS2";
                                }
                                else if (i == (inputCount - 1))
                                {
                                    label = m.ansLabel;
                                    label.Title = m.TryFindResource("MatrixBtnAEC").ToString();
                                }
                                else
                                {
                                    // A OneWay binding keeps the header in step with later renames
                                    // of the input channel.
                                    Binding b = new Binding()
                                    {
                                        Source = InputViewModel.InputModel(devIp).ChanInputList[i],
                                        Path = new PropertyPath("Name"),
                                        Mode = BindingMode.OneWay,
                                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                    };
                                    BindingOperations.SetBinding(label, UserControls.us_translabel.TitleProperty, b);
                                }

                                break;
                            // Example with inputCount 12 and TOTALINPUTNUM 8: column 9 is DTD,
                            // column 7 reads OP8, column 10 is DSP, and column 11 is ANS on NADIA
                            // or AEC otherwise. Every other column binds to its channel name.
                            case EnumDeviceType.MIXEREC:
                            case EnumDeviceType.NADIA:
                            case EnumDeviceType.MIXECVB:
                                if (i == (inputCount - 3))
                                {
                                    label = m.dtdLabel;
                                    label.Title = m.TryFindResource("MatrixBtnDTD").ToString();
                                }
                                else if (i == (DSPParamConfigCollection.DicDSPParamConfig[devIp].TOTALINPUTNUM - 1))
                                {
                                    label.Title = "OP" + (i + 1);
                                }
                                else if (i == (inputCount - 2))
                                {
                                    label = m.dspLabel;
                                    label.Title = m.TryFindResource("MatrixBtnDSP").ToString();
                                    label.Name = "DSP1";
                                }
                                else if (i == (inputCount - 1))
                                {
                                    label = m.ansLabel;
                                    label.Title = curDeviceType == EnumDeviceType.NADIA ? m.TryFindResource("MatrixBtnANS").ToString() : m.TryFindResource("MatrixBtnAEC").ToString();
                                }
                                else
                                {
                                    Binding b = new Binding()
                                    {
                                        Source = InputViewModel.InputModel(devIp).ChanInputList[i],
                                        Path = new PropertyPath("Name"),
                                        Mode = BindingMode.OneWay,
                                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                    };
                                    BindingOperations.SetBinding(label, UserControls.us_translabel.TitleProperty, b);
                                    label.HorizontalAlignment = HorizontalAlignment.Center;
                                }
                                break;
                            // EC reserves the last seven columns. With 20 inputs, column 13 is
                            // DTD, 14 is OP, 15 is AEC, and 16 to 19 are DSP8 to DSP11.
                            case EnumDeviceType.EC:
                                if (i == (inputCount - 7))
                                {
                                    label = m.dtdLabel;
                                    label.Title = m.TryFindResource("MatrixBtnDTD").ToString();
                                }
                                else if (i == (inputCount - 6))
                                {
                                    label.Title = "OP";

                                }
                                else if (i == (inputCount - 5))
                                {
                                    label = m.ansLabel;
                                    label.Title = m.TryFindResource("MatrixBtnAEC").ToString();
                                }
                                else if (i == (inputCount - 4))
                                {
                                    label = m.dsp8Label;
                                    label.Title = m.TryFindResource("MatrixBtnDSP").ToString() + 8;
                                    label.Name = "NS1";
                                }
                                else if (i == (inputCount - 3))
                                {
                                    label = m.dsp9Label;
                                    label.Title = m.TryFindResource("MatrixBtnDSP").ToString() + 9;
                                    label.Name = "NS2";
                                }
                                else if (i == (inputCount - 2))
                                {
                                    label = m.dsp10Label;
                                    label.Title = m.TryFindResource("MatrixBtnDSP").ToString() + 10;
                                    label.Name = "NS3";
                                }
                                else if (i == (inputCount - 1))
                                {
                                    label = m.dsp11Label;
                                    label.Title = m.TryFindResource("MatrixBtnDSP").ToString() + 11;
                                    label.Name = "NS4";
                                }
                                else
                                {
                                    Binding b = new Binding()
                                    {
                                        Source = InputViewModel.InputModel(devIp).ChanInputList[i],
                                        Path = new PropertyPath("Name"),
                                        Mode = BindingMode.OneWay,
                                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                    };
                                    BindingOperations.SetBinding(label, UserControls.us_translabel.TitleProperty, b);
                                }
                                break;
                            // DCP64AT has no fixed columns, so every header binds to its channel
                            // name. A device type with no case here leaves the label without a
                            // title.
                            case EnumDeviceType.DCP64AT:
                                {
                                    Binding b = new Binding()
                                    {
                                        Source = InputViewModel.InputModel(devIp).ChanInputList[i],
                                        Path = new PropertyPath("Name"),
                                        Mode = BindingMode.OneWay,
                                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                    };
                                    BindingOperations.SetBinding(label, UserControls.us_translabel.TitleProperty, b);
                                }
                                break;
                        }
                        // The final Name is Input plus the index, which replaces any name set in
                        // the switch above. The refresh branch finds headers by this pattern
                        // through FindChild.
                        label.Name = "Input" + i;

                        // Row and column are set explicitly, so the label lands in column i no
                        // matter when its queued action runs.
                        gridTop.Children.Add(label);
                        Grid.SetRow(label, 0);
                        Grid.SetColumn(label, i);
                    }));
                });

                // Output labels go into gridLeft and are named LocalOutput plus the row index,
                // which is how the refresh branch finds them again.
                Parallel.For(0, outputCount, i =>
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        System.Windows.Controls.Label outLabel = new System.Windows.Controls.Label();
                        outLabel.HorizontalAlignment = HorizontalAlignment.Center;
                        outLabel.VerticalAlignment = VerticalAlignment.Center;
                        outLabel.Name = "LocalOutput" + i;
                        outLabel.Foreground = (SolidColorBrush)this.TryFindResource("SimpleView_OutputTextForeground");
                        outLabel.FontSize = 12;
                        outLabel.Padding = new Thickness(0);
                        gridLeft.Children.Add(outLabel);
                        Grid.SetRow(outLabel, i);
                        Grid.SetColumn(outLabel, 0);
                        switch (curDeviceType)
                        {
                            // For TELENFONE, the row at LOCALOUTPUTNUM minus 1 shows a fixed AUX
                            // text, and every other row binds to the output channel's Name.
                            case EnumDeviceType.TELENFONE:
                                {
                                    if (i == (DSPParamConfigCollection.DicDSPParamConfig[devIp].LOCALOUTPUTNUM - 1))
                                    {
                                        outLabel.Content = "AUX";
                                    }
                                    else
                                    {
                                        Binding b = new Binding()
                                        {
                                            Source = OutputViewModel.OutputModel(devIp).ChanOutputList[i],
                                            Path = new PropertyPath("Name"),
                                            Mode = BindingMode.OneWay,
                                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                        };
                                        BindingOperations.SetBinding(outLabel, System.Windows.Controls.ContentControl.ContentProperty, b);
                                        outLabel.HorizontalAlignment = HorizontalAlignment.Center;
                                    }
                                }
                                break;
                            // The row whose index equals TOTALINPUTNUM minus 1 shows AUX with its
                            // 1-based number; index 7 gives AUX8. Other rows bind to output names.
                            case EnumDeviceType.MIXEREC:
                            case EnumDeviceType.MIXECVB:
                            case EnumDeviceType.EC:
                            case EnumDeviceType.NADIA:
                                {
                                    if (i == (DSPParamConfigCollection.DicDSPParamConfig[devIp].TOTALINPUTNUM - 1))
                                    {
                                        outLabel.Content = "AUX" + (i + 1);
                                    }
                                    else
                                    {
                                        Binding b = new Binding()
                                        {
                                            Source = OutputViewModel.OutputModel(devIp).ChanOutputList[i],
                                            Path = new PropertyPath("Name"),
                                            Mode = BindingMode.OneWay,
                                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                        };
                                        BindingOperations.SetBinding(outLabel, System.Windows.Controls.ContentControl.ContentProperty, b);
                                        outLabel.HorizontalAlignment = HorizontalAlignment.Center;
                                    }
                                }
                                break;
                            case EnumDeviceType.DCP64AT:
                                {
                                    Binding b = new Binding()
                                    {
                                        Source = OutputViewModel.OutputModel(devIp).ChanOutputList[i],
                                        Path = new PropertyPath("Name"),
                                        Mode = BindingMode.OneWay,
                                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                    };
                                    BindingOperations.SetBinding(outLabel, System.Windows.Controls.ContentControl.ContentProperty, b);
                                    outLabel.HorizontalAlignment = HorizontalAlignment.Center;
                                }
                                break;
                        }
                    }));
                });

                // One queued action per input creates that input's whole column of buttons, one
                // for each output.
                Parallel.For(0, inputCount, i =>
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        for (int j = 0; j < outputCount; j++)
                        {
                            Theme.Controls.CornerToogleButton toogleButton = new Theme.Controls.CornerToogleButton();
                            // The {input, output} Tag is how every mouse and check handler maps a
                            // button back to its crosspoint.
                            toogleButton.Tag = new int[] { i, j };
                            // With more than 33 inputs, the gain text is drawn at size 8.
                            if (m.inputCount > 33)
                            {
                                toogleButton.FontSize = 8;
                            }
                            // Handlers are attached before IsChecked is set below. A checked
                            // initial value therefore raises Checked, and SetCheck writes the same
                            // value back to the model unless initing is set.
                            toogleButton.MouseEnter += m.OnMatrixButtonMouseEnter;
                            toogleButton.MouseLeave += m.OnMatrixButtonMouseLeave;
                            toogleButton.Checked += m.OnMatrixButtonChecked;
                            toogleButton.Unchecked += m.OnMatrixButtonUnchecked;
                            toogleButton.PreviewMouseUp += m.OnMatrixButtonMouseUp;
                            toogleButton.CheckedForeground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                            if (m.styleBtn != null)
                            {
                                toogleButton.Style = m.styleBtn;
                            }
                            toogleButton.Margin = new Thickness(0);
                            gridMain.Children.Add(toogleButton);
                            Grid.SetRow(toogleButton, j);
                            Grid.SetColumn(toogleButton, i);
                            m.itemButton[i, j] = toogleButton;
                            // The model arrays are indexed [output, input], the reverse of
                            // itemButton, so MixMatrix[j, i] belongs to the button at [i, j].
                            toogleButton.IsChecked = MainMixerViewModel.MixerModel(m.devIp, DspIndex).MixMatrix[j, i].Value;
                            // Gains are stored in hundredths of a dB. A stored -600 shows as -6dB,
                            // and 0 leaves the button blank.
                            double gain = MainMixerViewModel.MixerModel(m.devIp, DspIndex).InputGain[j, i].Value / 100f;
                            toogleButton.Padding = new Thickness(0);
                            if (gain != 0)
                            {
                                toogleButton.Content = string.Format("{0}dB", gain.ToString());
                            }
                            else
                            {
                                toogleButton.Content = string.Empty;
                            }
                        }
                    }));
                });

            }
            else //更新矩阵
            {
                // In the refresh path the buttons already exist, so only check states, gain texts,
                // column and row sizes, visibility and label bindings are updated.
                try
                {
                    DSP.Models.MainMixer mixerModel = MainMixerViewModel.MixerModel(devIp, DspIndex);
                    // Here i walks the input dimension of InputGain and j the output dimension.
                    // The inner loop stops at the first null button, whose creation action has not
                    // run yet.
                    for (int i = 0; i < mixerModel.InputGain.GetLength(1); i++)
                    {
                        for (int j = 0; j < mixerModel.InputGain.GetLength(0); j++)
                        {
                            if (itemButton[i, j] == null)
                            {
                                break;
                            }
                            // Check states are cleared here. In OnTopParamSetted this runs before
                            // FillParams loads the new mixer values.
                            itemButton[i, j].IsChecked = false;
                            double gain = MainMixerViewModel.MixerModel(devIp, DspIndex).InputGain[j, i].Value / 100f;
                            if (gain != 0)
                            {
                                itemButton[i, j].Content = string.Format("{0}dB", gain.ToString());
                            }
                            else
                            {
                                itemButton[i, j].Content = string.Empty;
                            }
                        }
                    }

                    DSP.Models.InputSource inputModel = InputViewModel.InputModel(devIp);
                    // The loop covers the column count the buttons were built with, which can
                    // exceed the current inputCount after a parameter change.
                    for (int i = 0; i < itemButton.GetLength(0); i++)
                    {
                        //处理隐藏输入
                        if (DSPParamConfigCollection.DicDSPParamConfig[devIp].DISCOUNT_MIXER_INPUT == 2)
                        {
                            // When DISCOUNT_MIXER_INPUT is 2, only header column 33 is hidden.
                            // Hiding sets the column width to 0 pixels and hides the label; the
                            // matching gridMain column is sized separately below.
                            if (i == 33)
                            {
                                gridTop.ColumnDefinitions[i].Width = new GridLength(0, GridUnitType.Pixel);
                                Theme.Controls.TreeHelper.FindChild<UIElement>(gridTop, "Input" + i).Visibility = Visibility.Hidden;
                            }
                            else
                            {
                                gridTop.ColumnDefinitions[i].Width = new GridLength(width, GridUnitType.Star);
                                Theme.Controls.TreeHelper.FindChild<UIElement>(gridTop, "Input" + i).Visibility = Visibility.Visible;
                            }
                        }
                        else
                        {
                            // Otherwise a header stays visible for real inputs and for the last
                            // DISCOUNT_MIXER_INPUT columns. With 40 columns, TOTALINPUTNUM 32 and
                            // a discount of 4, columns 0 to 31 and 36 to 39 show, and 32 to 35 are
                            // hidden.
                            if (i < DSPParamConfigCollection.DicDSPParamConfig[devIp].TOTALINPUTNUM || i >= (itemButton.GetLength(0) - DSPParamConfigCollection.DicDSPParamConfig[devIp].DISCOUNT_MIXER_INPUT))
                            {
                                gridTop.ColumnDefinitions[i].Width = new GridLength(width, GridUnitType.Star);
                                Theme.Controls.TreeHelper.FindChild<UIElement>(gridTop, "Input" + i).Visibility = Visibility.Visible;
                            }
                            else
                            {
                                gridTop.ColumnDefinitions[i].Width = new GridLength(0, GridUnitType.Pixel);
                                Theme.Controls.TreeHelper.FindChild<UIElement>(gridTop, "Input" + i).Visibility = Visibility.Hidden;
                            }
                        }

                        //处理隐藏输入
                        if (i < inputCount)
                        {
                            // Matrix columns inside the current inputCount get the shared star
                            // width. For every index covered by the channel list, the header's
                            // title is bound to that channel's Name again, which replaces any
                            // fixed text there.
                            gridMain.ColumnDefinitions[i].Width = new GridLength(width, GridUnitType.Star);

                            if (i < inputModel.ChanInputList.Count)
                            {
                                UserControls.us_translabel outLabel = Theme.Controls.TreeHelper.FindChild<UserControls.us_translabel>(gridTop, "Input" + i);
                                Binding b = new Binding()
                                {
                                    Source = inputModel.ChanInputList[i],
                                    Path = new PropertyPath("Name"),
                                    Mode = BindingMode.OneWay,
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                };
                                BindingOperations.SetBinding(outLabel, UserControls.us_translabel.TitleProperty, b);
                            }
                        }
                        else
                        {
                            // Columns past the current inputCount collapse to 0 pixels, so their
                            // buttons take no space.
                            gridMain.ColumnDefinitions[i].Width = new GridLength(0, GridUnitType.Pixel);
                        }
                    }

                    OutputSource outputModel = OutputViewModel.OutputModel(devIp);
                    // Rows are handled the same way over the output dimension the buttons were
                    // built with.
                    for (int i = 0; i < itemButton.GetLength(1); i++)
                    {
                        //处理本地输出
                        if (i < outputCount)
                        {
                            // Both grids get the same height, and rows past outputCount collapse
                            // to 0 pixels in both, so matrix rows and output labels stay aligned.
                            gridMain.RowDefinitions[i].Height = new GridLength(height, GridUnitType.Star);
                            gridLeft.RowDefinitions[i].Height = new GridLength(height, GridUnitType.Star);

                            if (i < outputModel.ChanOutputList.Count)
                            {
                                System.Windows.Controls.Label outLabel = Theme.Controls.TreeHelper.FindChild<System.Windows.Controls.Label>(gridLeft, "LocalOutput" + i);
                                Binding b = new Binding()
                                {
                                    Source = OutputViewModel.OutputModel(devIp).ChanOutputList[i],
                                    Path = new PropertyPath("Name"),
                                    Mode = BindingMode.OneWay,
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                };
                                BindingOperations.SetBinding(outLabel, System.Windows.Controls.ContentControl.ContentProperty, b);
                                outLabel.HorizontalAlignment = HorizontalAlignment.Center;
                            }
                        }
                        else
                        {
                            gridMain.RowDefinitions[i].Height = new GridLength(0, GridUnitType.Pixel);
                            gridLeft.RowDefinitions[i].Height = new GridLength(0, GridUnitType.Pixel);
                        }

                        // When outputs are discounted, the last rows get fixed texts after the
                        // binding above, and setting Content locally replaces that OneWay binding.
                        // TELENFONE names the last row SD and the one before it Rec; other types
                        // name the last row OP.
                        switch (curDeviceType)
                        {
                            case EnumDeviceType.TELENFONE:
                                {
                                    if (DSPParamConfigCollection.DicDSPParamConfig[devIp].DISCOUNT_MIXER_OUTPUT > 0 && i == outputCount - 1)
                                    {
                                        System.Windows.Controls.Label label = Theme.Controls.TreeHelper.FindChild<System.Windows.Controls.Label>(gridLeft, "LocalOutput" + i);
                                        label.Content = "SD";
                                    }
                                    if (DSPParamConfigCollection.DicDSPParamConfig[devIp].DISCOUNT_MIXER_OUTPUT > 0 && i == outputCount - 2)
                                    {
                                        System.Windows.Controls.Label label = Theme.Controls.TreeHelper.FindChild<System.Windows.Controls.Label>(gridLeft, "LocalOutput" + i);
                                        label.Content = "Rec";
                                    }
                                }
                                break;
                            default:
                                {
                                    if (DSPParamConfigCollection.DicDSPParamConfig[devIp].DISCOUNT_MIXER_OUTPUT > 0 && i == outputCount - 1)
                                    {
                                        System.Windows.Controls.Label label = Theme.Controls.TreeHelper.FindChild<System.Windows.Controls.Label>(gridLeft, "LocalOutput" + i);
                                        label.Content = "OP";
                                    }
                                }
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                }
            }
        }
        /// <summary>
        /// 矩阵按钮鼠标右键事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMatrixButtonMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Only a right-click acts here. It opens the gain popup next to the clicked button and
            // binds the popup to that crosspoint.
            if (e.ChangedButton == MouseButton.Right)
            {
                Theme.Controls.CornerToogleButton preButton = sender as Theme.Controls.CornerToogleButton;
                if (preButton != null)
                {
                    int[] tag = preButton.Tag as int[];
                    if (tag != null && tag.Length == 2)
                    {
                        int x = tag[0];
                        int y = tag[1];
                        Point wPoint = Mouse.GetPosition(preButton);
                        Point tPoint = Mouse.GetPosition(this);
                        // Subtracting the mouse position inside the button from the mouse position
                        // inside this control gives the button's top-left corner here. Adding the
                        // button's height places the popup just below it.
                        double left = tPoint.X - wPoint.X;
                        double top = tPoint.Y - wPoint.Y + preButton.ActualHeight;

                        // If the popup would pass the bottom edge, it moves above the button.
                        // Example: button top 300, height 20, popup 120, control 400. Then top is
                        // 320, which is too low, so top becomes 320 minus 140, which is 180, and
                        // the popup ends at the button's top.
                        if ((top + border_mixerGain.ActualHeight) > this.ActualHeight)
                        {
                            top -= border_mixerGain.ActualHeight + preButton.ActualHeight;
                        }
                        // If the popup would pass the right edge, it shifts 40 pixels left; no
                        // further clamping is done.
                        if ((left + border_mixerGain.ActualWidth) > this.ActualWidth)
                        {
                            left -= 40;
                        }
                        border_mixerGain.Margin = new Thickness(left, top, 0, 0);
                        border_mixerGain.Visibility = Visibility.Visible;
                        // The mask is shown together with the popup and is hidden with it in
                        // OnMouseDown, OnIsVisibleChanged and InitMix.
                        grid_mask.Visibility = Visibility.Visible;
                        // BindMixerGain receives the input and output in the order stored in the
                        // Tag.
                        border_mixerGain.DataContext = MainMixerViewModel.MixerModel(devIp, DspIndex).BindMixerGain(x, y);
                        // The new button is marked, the mark on the previously selected button is
                        // cleared, and the new button is remembered as selected.
                        preButton.IsActived = true;
                        if (ButtonSelected != null)
                        {
                            ButtonSelected.IsActived = false;
                        }
                        ButtonSelected = preButton;
                    }
                }
            }
        }


        /// <summary>
        /// 矩阵按钮设置事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMatrixButtonUnchecked(object sender, RoutedEventArgs e)
        {
            // Both check handlers go through SetCheck, which writes the button's new state into
            // the model.
            if (initing) return;
            var sen = sender as Theme.Controls.CornerToogleButton;
            SetCheck(sen, false);
        }

        private void OnMatrixButtonChecked(object sender, RoutedEventArgs e)
        {
            if (initing) return;
            var sen = sender as Theme.Controls.CornerToogleButton;
            SetCheck(sen, true);
        }

        /// <summary>
        /// Writes the state to MixMatrix[output, input] after checking both dimensions. A Tag
        /// outside the model's current size is ignored, and so is a null model.
        /// </summary>
        private void SetCheck(Theme.Controls.CornerToogleButton button, bool isChecked)
        {
            if (button != null)
            {
                int[] tag = button.Tag as int[];
                if (tag != null && tag.Length == 2)
                {
                    int x = tag[0];
                    int y = tag[1];

                    DSP.Models.MainMixer curMixer = MainMixerViewModel.MixerModel(devIp, DspIndex);

                    if (curMixer != null && curMixer.MixMatrix.GetLength(0) > y && curMixer.MixMatrix.GetLength(1) > x)
                    {
                        MainMixerViewModel.MixerModel(devIp, DspIndex).MixMatrix[y, x].Value = isChecked;
                    }

                }
            }
        }

        /// <summary>
        /// 矩阵按钮鼠标移出事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMatrixButtonMouseLeave(object sender, MouseEventArgs e)
        {
            var preButton = sender as Theme.Controls.CornerToogleButton;

            if (preButton != null)
            {
                Menu_MouseLeftButton(preButton, false);
            }
        }
        /// <summary>
        /// 矩阵按钮鼠标进入事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMatrixButtonMouseEnter(object sender, MouseEventArgs e)
        {
            var preButton = sender as Theme.Controls.CornerToogleButton;

            if (preButton != null)
            {
                Menu_MouseLeftButton(preButton, true);
            }
        }

        /// <summary>
        /// Called with true on mouse enter and false on leave. It sets IsHighlight along the
        /// hovered button's output row and input column and resets the label colours. On enter, it
        /// turns the matching header and output label blue.
        /// </summary>
        private void Menu_MouseLeftButton(Theme.Controls.CornerToogleButton preButton, bool isChecked)
        {
            if (preButton != null)
            {
                int[] tag = preButton.Tag as int[];
                if (tag != null && tag.Length == 2)
                {
                    int x = tag[0];
                    int y = tag[1];

                    // This loop covers every input's button in output row y, which is the hovered
                    // row. Header labels are reset by their child position in gridTop.
                    for (int i = 0; i < itemButton.GetLength(0); i++)
                    {
                        itemButton[i, y].IsHighlight = isChecked;
                        (gridTop.Children[i] as UserControls.us_translabel).label_main.Foreground = sBlack;
                    }

                    // This loop covers every output's button in input column x. Output labels are
                    // reset by their child position in gridLeft.
                    for (int i = 0; i < itemButton.GetLength(1); i++)
                    {
                        itemButton[x, i].IsHighlight = isChecked;
                        (gridLeft.Children[i] as System.Windows.Controls.Label).Foreground = sBlack;
                    }

                    if (isChecked)
                    {
                        // hideCount counts hidden headers, and that count shifts the header column
                        // for inputs at or above TOTALINPUTNUM. With TOTALINPUTNUM 32 and four
                        // hidden headers, a button at input 32 lights the header in column 36;
                        // below 32 the column equals x.
                        int hideCount = 0;
                        foreach (UserControls.us_translabel item in gridTop.Children)
                        {
                            if (item.Visibility == Visibility.Hidden)
                            {
                                hideCount++;
                            }
                        }

                        foreach (UserControls.us_translabel item in gridTop.Children)
                        {

                            if (Grid.GetColumn(item) == (x >= DSPParamConfigCollection.DicDSPParamConfig[devIp].TOTALINPUTNUM ? x + hideCount : x))
                            {
                                item.label_main.Foreground = sBlue;
                            }
                        }
                        // The output label in row y turns blue.
                        foreach (System.Windows.Controls.Label item in gridLeft.Children)
                        {
                            if (Grid.GetRow(item) == y)
                            {
                                item.Foreground = sBlue;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 增益初始化设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoadedInitSlider(object sender, RoutedEventArgs e)
        {
            // Sets the marked points on the gain slider scale, in dB from -72 to 12.
            metroSlider.DividedPoints = new double[]
            {
                -72,-60,-48,-36,-24,-12,-6,-3,0,3,6,12
            };
        }

        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                FrameworkElement src = e.Source as FrameworkElement;
            }
        }

        /// <summary>
        /// A mouse-down whose source is anything other than the popup, its slider, its text box or
        /// its close button closes the popup and mask and clears the active mark.
        /// </summary>
        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement src = e.Source as FrameworkElement;
            if (src.Name != "border_mixerGain" && src.Name != "metroSlider" && src.Name != "tbox_gain" && src.Name != "Button_close")
            {
                border_mixerGain.Visibility = Visibility.Hidden;
                grid_mask.Visibility = Visibility.Hidden;
                if (ButtonSelected != null)
                {
                    ButtonSelected.IsActived = false;
                }

            }
        }

        /// <summary>
        /// 界面大小改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SizeChangedHandler(object sender, SizeChangedEventArgs e)
        {
            // Page ranges depend on the scroll viewer's height, so every resize recomputes them.
            initS = true;
            RefreshPageData();
        }

        /// <summary>
        /// 刷新对应的回令
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMainMixerPageDataSetted(object sender, NetEventArgs e)
        {
            // The buttons are rebuilt on the dispatcher because this creates and adds controls.
            // The old page buttons are cleared first, so an empty list leaves no buttons.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                pannel_outputPage.Children.Clear();
                pannel_outputPage.HorizontalAlignment = HorizontalAlignment.Center;
                foreach (PageData item in DSP.Models.ParamManagerCollection.DicParamManager[devIp].ListMainMixerPageData)
                {
                    // Each button shows its 1-based output range padded to two digits. StartIndex
                    // 0 and EndIndex 13 give 01-14; 28 and 39 give 29-40.
                    Theme.Controls.MyRadioButton button = new Theme.Controls.MyRadioButton();
                    String num = String.Empty;
                    if (item.StartIndex + 1 < 10)
                    {
                        num = "0";
                    }

                    num += (item.StartIndex + 1).ToString();
                    num += "-";
                    if (item.EndIndex + 1 < 10)
                    {
                        num += "0";
                    }

                    num += (item.EndIndex + 1).ToString();

                    TextBlock txt = new TextBlock();
                    txt.Text = num;
                    txt.FontSize = 11;
                    button.Content = txt;
                    button.Height = 50;
                    button.Width = 20;
                    if (styleRightBtn != null)
                    {
                        button.Style = styleRightBtn;
                    }

                    button.Margin = new Thickness(0, 10, 0, 0);
                    // The Tag keeps the page's first row index for OnPageButtonClick.
                    button.Tag = item.StartIndex;
                    button.Click += OnPageButtonClick;
                    pannel_outputPage.Children.Add(button);

                }
            }));

        }

        private void OnPageButtonClick(object sender, RoutedEventArgs e)
        {
            var btn = sender as Theme.Controls.MyRadioButton;
            if (btn != null)
            {
                // Scrolls by 21 pixels per row, the same step RefreshPageData uses, so a page
                // starting at row 14 scrolls to offset 294.
                scrollViewer.ScrollToVerticalOffset(((int)(btn.Tag ?? 0)) * 21);
            }
        }

        /// <summary>
        /// Recomputes the output page ranges into the shared ListMainMixerPageData. Every path
        /// raises MainMixerPageDataSetted, so OnMainMixerPageDataSetted rebuilds the buttons even
        /// when the list stays empty.
        /// </summary>
        private void RefreshPageData()
        {
            DSP.Models.ParamManagerCollection.DicParamManager[devIp].ListMainMixerPageData.Clear();
            // Paging applies only when TOTALINPUTNUM is at least 16; otherwise the cleared list
            // stays empty.
            if (DSPParamConfigCollection.DicDSPParamConfig[devIp].TOTALINPUTNUM >= 16)
            {
                // Rows per page at 21 pixels a row: a 300-pixel viewer holds 14. Zero means the
                // viewer has no usable height yet, so no pages are made.
                int pageNum = (int)Math.Floor(scrollViewer.ActualHeight / 21);
                if (pageNum == 0)
                {
                    DSP.Protocol.HelperCollection.DicMsgManager[devIp].Notify_MainMixerPageDataSetted();
                    return;
                }
                // Example with 40 outputs and 14 rows a page: 40 / 14 is 2.86, which rounds up to
                // 3 pages. A single page needs no buttons, so that case also returns with an empty
                // list.
                int pageCount = (int)Math.Ceiling(DSPParamConfigCollection.DicDSPParamConfig[devIp].TOTALOUTPUTNUM_MIXER / (pageNum * 1.0));
                if (pageCount <= 1)
                {
                    DSP.Protocol.HelperCollection.DicMsgManager[devIp].Notify_MainMixerPageDataSetted();
                    return;
                }
                // A remainder of 12 makes the last page 28 to 39, since 12 plus 28 minus 1 is 39,
                // and the earlier pages are 0 to 13 and 14 to 27. With no remainder, every page is
                // full.
                int remainder = DSPParamConfigCollection.DicDSPParamConfig[devIp].TOTALOUTPUTNUM_MIXER % pageNum;
                for (int i = 0; i < pageCount; i++)
                {
                    PageData pageData = new PageData();
                    pageData.StartIndex = i * pageNum;
                    if (i == (pageCount - 1) && remainder > 0)
                    {
                        pageData.EndIndex = DSPParamConfigCollection.DicDSPParamConfig[devIp].TOTALOUTPUTNUM_MIXER % pageNum + pageData.StartIndex - 1;
                    }
                    else
                    {
                        pageData.EndIndex = pageData.StartIndex + pageNum - 1;
                    }

                    DSP.Models.ParamManagerCollection.DicParamManager[devIp].ListMainMixerPageData.Add(pageData);
                }
            }
            DSP.Protocol.HelperCollection.DicMsgManager[devIp].Notify_MainMixerPageDataSetted();
        }
        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Removes the model and message subscriptions made by RegisterNotify, along with the
            // LanguageChanged subscription made on load.
            unRegisterNotify();
        }

        /// <summary>
        /// 可见性改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Whenever visibility changes, the gain popup, its mask and the active mark are
            // cleared.
            border_mixerGain.Visibility = Visibility.Hidden;
            grid_mask.Visibility = Visibility.Hidden;
            if (ButtonSelected != null)
            {
                ButtonSelected.IsActived = false;
            }
        }
        #region [消息回调相关接口实现区]
        /// <summary>
        ///     <para><paramref name="sender"/> 消息发送者 </para>
        ///     <para><paramref name="e"/> 消息内容 </para>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTopParamSetted(object sender, DSP.Protocol.NetEventArgs e)
        {
            // Handles a full parameter set. Page ranges are recomputed, and Init re-registers
            // handlers, reloads the counts and refreshes the grid. The device-type switch then
            // fills the mixer model from the matching setup structure.
            RefreshPageData();
            Init();

            DSP.Protocol.DataStructs.tag_setup tagSetup_Normal;
            DSP.Protocol.DataStructs_4aec.tag_setup tagSetup_4Aec;
            DSP.Protocol.DataStructs_64D.tag_setup tagSetup_64D;
            DSP.Protocol.DataStructs_44DA.tag_setup tagSetup_44DA;

            // MIXECVB, NADIA and MIXEREC share the normal setup layout, while each of the other
            // three types has its own. A type with no case leaves the model as it was.
            switch (curDeviceType)
            {
                case EnumDeviceType.MIXECVB:
                case EnumDeviceType.NADIA:
                case EnumDeviceType.MIXEREC:
                    tagSetup_Normal = DSP.Models.ParamManagerCollection.DicParamManager[devIp].TagSetup_Normal;
                    MainMixerViewModel.MixerModel(devIp, DspIndex).FillParams(tagSetup_Normal.mainmixer);
                    break;
                case EnumDeviceType.EC:
                    tagSetup_4Aec = DSP.Models.ParamManagerCollection.DicParamManager[devIp].TagSetup_4Aec;
                    MainMixerViewModel.MixerModel(devIp, DspIndex).FillParams(tagSetup_4Aec.mainmixer);
                    break;
                case EnumDeviceType.DCP64AT:
                    tagSetup_64D = DSP.Models.ParamManagerCollection.DicParamManager[devIp].TagSetup_64D;
                    MainMixerViewModel.MixerModel(devIp, DspIndex).FillParams(tagSetup_64D.mainmixer);
                    break;
                case EnumDeviceType.TELENFONE:
                    tagSetup_44DA = DSP.Models.ParamManagerCollection.DicParamManager[devIp].TagSetup_44DA;
                    MainMixerViewModel.MixerModel(devIp, DspIndex).FillParams(tagSetup_44DA.mainmixer);
                    break;
            }
        }

        /// <summary>
        /// Resets the shared header label titles from the current resources after a language
        /// change. Headers bound to channel names are not touched.
        /// </summary>
        private void MainMixerInit()
        {
            dtdLabel.Title = this.TryFindResource("MatrixBtnDTD").ToString();
            dspLabel.Title = this.TryFindResource("MatrixBtnDSP").ToString();
            dsp8Label.Title = this.TryFindResource("MatrixBtnDSP").ToString() + 8;

            dsp9Label.Title = this.TryFindResource("MatrixBtnDSP").ToString() + 9;
            dsp10Label.Title = this.TryFindResource("MatrixBtnDSP").ToString() + 10;
            dsp11Label.Title = this.TryFindResource("MatrixBtnDSP").ToString() + 11;

            // The ANS/AEC header text depends on the current processing type of the SOFT DSP
            // module. PROC_FSAFC gives the FSAEC text; otherwise NADIA shows ANS and other types
            // show AEC. Without such a module, the title is left unchanged.
            DspModule ec = DSPParamConfigCollection.GetDspModule(devIp, EnumDspType.SOFT);
            if (ec != null)
            {
                DSP.Models.AEC ans = ANSViewModel.ANSModel(devIp, ec.DspIndex);
                ansLabel.Title = ans.CurrentType == eproc_type.PROC_FSAFC ? this.TryFindResource("NoiseReductionTypes_FSAEC").ToString() : (curDeviceType == EnumDeviceType.NADIA ? this.TryFindResource("MatrixBtnANS").ToString() : this.TryFindResource("MatrixBtnAEC").ToString());
            }
        }

        private void OnLanguageChanged(object sender, DSP.Protocol.NetEventArgs e)
        {
            // Marshalled to the dispatcher because MainMixerInit sets control properties.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                MainMixerInit();
            }));
        }

        /// <summary>
        /// 网络回令 混音逻辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMainMixered(object sender, NetEventArgs e)
        {
            // Only a zero result counts as success; any other reply leaves initing unchanged.
            if ((int)e.result != 0)
            {
                return;
            }
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                initing = false;
            }));
        }

        /// <summary>
        /// 注册消息
        /// </summary>
        private void RegisterNotify()
        {
            // Each handler is removed before it is added, so calling this again on every Init
            // keeps a single subscription per event.
            try
            {
                // Subscribes to change events of the MixMatrix and InputGain entries in the mixer
                // model's CompileFiledList. These route back into OnMixerMatrixEnableChanged and
                // OnMixerGainChanged.
                foreach (var field in MainMixerViewModel.MixerModel(devIp, DspIndex).CompileFiledList)
                {
                    if (field.FieldInfo.FieldName == nameof(DSP.Models.MainMixer.MixMatrix))
                    {
                        field.Value.PropertyChanged -= OnMixerMatrixEnableChanged;
                        field.Value.PropertyChanged += OnMixerMatrixEnableChanged;
                    }
                    else if (field.FieldInfo.FieldName == nameof(DSP.Models.MainMixer.InputGain))
                    {
                        field.Value.PropertyChanged -= OnMixerGainChanged;
                        field.Value.PropertyChanged += OnMixerGainChanged;
                    }
                }

                HelperCollection.DicMsgManager[devIp].TopParamSetted -= OnTopParamSetted;
                HelperCollection.DicMsgManager[devIp].TopParamSetted += OnTopParamSetted;
                // Channel events are subscribed only for a PROC_AUTOMIXER whose data is a
                // SharingMixer. A gating auto mixer, or no auto mixer at all, subscribes nothing.
                DSP.Models.AutoMixer aMixer = AutoMixerViewModel.MixerModel(devIp, autoMixerIndex);
                if (aMixer != null)
                {
                    switch (aMixer.AMType)
                    {
                        case eproc_type.PROC_AUTOMIXER:
                            {
                                DSP.Models.SharingMixer sharingMixer = aMixer.AmData as DSP.Models.SharingMixer;
                                if (sharingMixer != null)
                                {
                                    foreach (ChanAutoMixer item in sharingMixer.ChanAutoMixerList)
                                    {
                                        item.PropertyChanged -= OnChanAutoMixerPropertyChanged;
                                        item.PropertyChanged += OnChanAutoMixerPropertyChanged;
                                    }
                                }
                            }
                            break;
                        case eproc_type.PROC_GATING_AUTOMIXER:
                            break;
                    }
                }

                HelperCollection.DicMsgManager[devIp].MainMixerPageDataSetted -= OnMainMixerPageDataSetted;
                HelperCollection.DicMsgManager[devIp].MainMixerPageDataSetted += OnMainMixerPageDataSetted;

                HelperCollection.DicMsgManager[devIp].CurrentANSTypeChanged -= OnCurrentANSTypeChanged;
                HelperCollection.DicMsgManager[devIp].CurrentANSTypeChanged += OnCurrentANSTypeChanged;

                HelperCollection.DicMsgManager[devIp].MainMixered -= OnMainMixered;
                HelperCollection.DicMsgManager[devIp].MainMixered += OnMainMixered;
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// The processing type arrives as the sender, and the shared ansLabel title follows it. Any
        /// type other than PROC_ANS and PROC_FSAFC leaves the title unchanged.
        /// </summary>
        private void OnCurrentANSTypeChanged(object sender, NetEventArgs e)
        {
            eproc_type procType = (eproc_type)sender;
            switch (procType)
            {
                case eproc_type.PROC_ANS:
                    if (curDeviceType == EnumDeviceType.NADIA)
                    {
                        ansLabel.Title = this.TryFindResource("MatrixBtnANS").ToString();
                    }
                    else
                    {
                        ansLabel.Title = this.TryFindResource("MatrixBtnAEC").ToString();
                    }
                    break;
                case eproc_type.PROC_FSAFC:
                    ansLabel.Title = this.TryFindResource("NoiseReductionTypes_FSAEC").ToString();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Undoes the subscriptions RegisterNotify makes and also removes LanguageChanged.
        /// </summary>
        private void unRegisterNotify()
        {
            try
            {
                foreach (var field in MainMixerViewModel.MixerModel(devIp, DspIndex).CompileFiledList)
                {
                    if (field.FieldInfo.FieldName == nameof(DSP.Models.MainMixer.MixMatrix))
                    {
                        field.Value.PropertyChanged -= OnMixerMatrixEnableChanged;
                    }
                    else if (field.FieldInfo.FieldName == nameof(DSP.Models.MainMixer.InputGain))
                    {
                        field.Value.PropertyChanged -= OnMixerGainChanged;
                    }
                }
                HelperCollection.DicMsgManager[devIp].TopParamSetted -= OnTopParamSetted;
                DSP.Models.AutoMixer aMixer = AutoMixerViewModel.MixerModel(devIp, autoMixerIndex);
                if (aMixer != null)
                {
                    switch (aMixer.AMType)
                    {
                        case eproc_type.PROC_AUTOMIXER:
                            {
                                DSP.Models.SharingMixer sharingMixer = aMixer.AmData as DSP.Models.SharingMixer;
                                if (sharingMixer != null)
                                {
                                    foreach (ChanAutoMixer item in sharingMixer.ChanAutoMixerList)
                                    {
                                        item.PropertyChanged -= OnChanAutoMixerPropertyChanged;
                                    }
                                }
                            }
                            break;
                        case eproc_type.PROC_GATING_AUTOMIXER:
                            break;
                    }
                }

                CommonMsgManager.LanguageChanged -= OnLanguageChanged;
                HelperCollection.DicMsgManager[devIp].MainMixerPageDataSetted -= OnMainMixerPageDataSetted;
                HelperCollection.DicMsgManager[devIp].CurrentANSTypeChanged -= OnCurrentANSTypeChanged;

                HelperCollection.DicMsgManager[devIp].MainMixered -= OnMainMixered;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 自动混音通道属性改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnChanAutoMixerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Enable")
            {
            }
        }

        /// <summary>
        /// 界面混音矩阵基础内容值改变，刷新相应的UI
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMixerMatrixEnableChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                INotifyValue inf = sender as INotifyValue;
                // The sender's field info gives a flat matrix index in which inputs vary fastest.
                // With 12 mixer inputs, index 27 is input 3 (27 % 12) and output 2 (27 / 12), so
                // itemButton[3, 2] takes the new value. Senders missing from NotifyValueDic are
                // ignored.
                if (DSP.Models.ParamManagerCollection.DicParamManager[devIp].NotifyValueDic.ContainsKey(inf))
                {
                    int columnIndex = DSP.Models.ParamManagerCollection.DicParamManager[devIp].NotifyValueDic[inf].FieldInfo.ItemIndexs[0] % DSPParamConfigCollection.DicDSPParamConfig[devIp].TOTALINPUTNUM_MIXER;
                    int rowIndex = (int)Math.Floor((double)DSP.Models.ParamManagerCollection.DicParamManager[devIp].NotifyValueDic[inf].FieldInfo.ItemIndexs[0] / DSPParamConfigCollection.DicDSPParamConfig[devIp].TOTALINPUTNUM_MIXER);
                    // The button is still null while its creation action is queued.
                    if (itemButton[columnIndex, rowIndex] != null)
                    {
                        itemButton[columnIndex, rowIndex].IsChecked = (bool?)inf.Value;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 界面增益值改变，刷新对应的UI
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMixerGainChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                INotifyValue inf = sender as INotifyValue;
                if (DSP.Models.ParamManagerCollection.DicParamManager[devIp].NotifyValueDic.ContainsKey(inf))
                {
                    DSP.Models.MainMixer mixerModel = MainMixerViewModel.MixerModel(devIp, DspIndex);
                    // Here columnIndex is the output and rowIndex is the input. With 12 inputs,
                    // index 27 gives output 2 and input 3.
                    int columnIndex = DSP.Models.ParamManagerCollection.DicParamManager[devIp].NotifyValueDic[inf].FieldInfo.ItemIndexs[0] / DSPParamConfigCollection.DicDSPParamConfig[devIp].TOTALINPUTNUM_MIXER;
                    int rowIndex = (int)Math.Floor((double)DSP.Models.ParamManagerCollection.DicParamManager[devIp].NotifyValueDic[inf].FieldInfo.ItemIndexs[0] % DSPParamConfigCollection.DicDSPParamConfig[devIp].TOTALINPUTNUM_MIXER);
                    // DicListGain is keyed by output and holds per-input entries in dB, so a
                    // stored -350 becomes -3.5.
                    if (mixerModel.DicListGain.ContainsKey(columnIndex))
                    {
                        mixerModel.DicListGain[columnIndex][rowIndex].Gain = (short)inf.Value / 100.00f;

                    }
                    //界面显示值的变化
                    if (mixerModel.InputGain.GetLength(0) > columnIndex && mixerModel.InputGain.GetLength(1) > rowIndex)
                    {
                        // After the bounds check on InputGain[output, input], the button at
                        // [input, output] shows the gain rounded to one decimal as a bare number,
                        // such as -3.5. A zero gain clears the text.
                        double gain = Math.Round(mixerModel.InputGain[columnIndex, rowIndex].Value / 100.00f, 1);
                        var itemBtn = itemButton[rowIndex, columnIndex];
                        if (gain != 0)
                        {
                            itemBtn.Content = gain.ToString();
                        }
                        else
                        {
                            itemBtn.Content = string.Empty;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        #endregion


    }
}
