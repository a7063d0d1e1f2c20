/*
 * Sets up an EQ editor with seven sections for the current Dante device and draws them on an
 * eqDiagram. Section 0 is set as a high-pass filter and section 6 as a low-pass filter, each with
 * Q 0.71 and no gain control. Sections 1 to 5 are bound to item1 through item5 as gain bands with
 * Q 1.41, tinted from the diagram's point colours. The constructor runs InitializeComponent, then
 * sets the slider scales, then the sections, and subscribes to property changes only after that.
 * As a result, the setup values raise nothing in section_PropertyChanged.
 */
using DSP.Config;
using DSP.Models;
using DSP.Protocol;
using DSP.Theme;
using DSP.User;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ScaleTransform = System.Windows.Media.ScaleTransform;
using TranslateTransform = System.Windows.Media.TranslateTransform;
using Color = System.Windows.Media.Color;

namespace DSP.View.UserControls.Dante
{
    /// <summary>
    /// us_poe.xaml 的交互逻辑
    /// </summary>
    public partial class us_poe : UserControl
    {
        /// <summary>
        /// Holds the EQ sections that both the controls and eqDiagram read, so a change in one
        /// appears in the other.
        /// </summary>
        private PoEEQ ViewModel;

        public us_poe()
        {
            ViewModel = new PoEEQ();
            InitializeComponent();
            InitialSlider();
            InitView();
            InitCommand();
        }

        private void InitView()
        {
            // The control as a whole binds to the current Dante device, while the band and filter
            // panels get their own sections below.
            this.DataContext = CommonData.CurrentDante;

            this.item1.DataContext = this.ViewModel.EQSections[1];
            this.item2.DataContext = this.ViewModel.EQSections[2];
            this.item3.DataContext = this.ViewModel.EQSections[3];
            this.item4.DataContext = this.ViewModel.EQSections[4];
            this.item5.DataContext = this.ViewModel.EQSections[5];

            ViewModel.EQSections[0].Bypass = true;
            ViewModel.EQSections[0].EQType = DSP.Protocol.Enum_EQType.eq_hpf;
            ViewModel.EQSections[0].Q = 0.71f;
            ViewModel.EQSections[0].CanChangeGain = false;

            ViewModel.EQSections[6].Bypass = true;
            ViewModel.EQSections[6].EQType = DSP.Protocol.Enum_EQType.eq_lpf;
            ViewModel.EQSections[6].Q = 0.71f;
            ViewModel.EQSections[6].CanChangeGain = false;

            this.grid_hpf.DataContext = this.ViewModel.EQSections[0];
            this.grid_lpf.DataContext = this.ViewModel.EQSections[6];

            // The loop stops one short of Count, so the first and last sections keep the filter
            // settings made above.
            for (int i = 1; i < ViewModel.EQSections.Count - 1; i++)
            {
                SolidColorBrush brush = (SolidColorBrush)eqDiagram.GainPointColor[i];
                Color color = brush.Color;

                // Alpha 40 makes the band's fill a faint version of its point colour on the
                // diagram.
                ViewModel.EQSections[i].GainColor = Color.FromArgb(40, color.R, color.G, color.B);
                ViewModel.EQSections[i].CurrentVisible = Visibility.Hidden;
                ViewModel.EQSections[i].EQTypeVisibility = Visibility.Collapsed;

                ViewModel.EQSections[i].Q = 1.41f;
                ViewModel.EQSections[i].CanChangeGain = true;
            }
            // The diagram gets the model only after every section is set, so it starts from the
            // final values.
            eqDiagram.EQModel = ViewModel;
        }

        #region InitialSlider

        private void InitialSlider()
        {
            // The designer has no runtime sliders to scale, so these divisions are set only while
            // the program runs.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                this.metroSlider.DividedPoints = new double[2] { -80, 0 };

                this.slider_threshold.DividedPoints = new double[2] { -25, 0 };

                this.slider_rthreshold.DividedPoints = new double[2] { -25, 0 };

                // The frequency marks run in 1-2-5 steps per decade, from 20 Hz to 20 kHz.
                this.hpf_freq.DividedPoints = new double[10] {20,50,100,200,500,1000,2000,5000,10000,20000};

                this.lpf_freq.DividedPoints = new double[10] { 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000 };
            }           
        }

        #endregion

        void InitCommand()
        {
            // When no Dante device is current, no device events are observed.
            if (CommonData.CurrentDante != null)
            {
                CommonData.CurrentDante.PropertyChanged += CurrentDante_PropertyChanged;
            }
            foreach (EQSection item in ViewModel.EQSections)
            {
                item.PropertyChanged += section_PropertyChanged;
            }
        }

        void section_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        void CurrentDante_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

        }

        private void SizeChangedHandle(object sender, SizeChangedEventArgs e)
        {
            // The tick brush tile follows the slider's height less 48. The slider must be at least
            // 48 tall, because a Rect with a negative height throws.
            scaleBrush.Viewport = new System.Windows.Rect(15, 21, 7, this.metroSlider.ActualHeight - 48);
        }

        private void btn_save_Click(object sender, RoutedEventArgs e)
        {
            
        }


    }
}
