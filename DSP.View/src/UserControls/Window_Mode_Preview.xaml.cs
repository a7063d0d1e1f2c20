/*
 * Draws a small outline of a window layout and gives it a name, based on two integer inputs. Mode
 * and WindowNum are dependency properties whose change callbacks call UpdateGeometry. That method
 * picks a path string and a name, parses the path into Data and writes ModeName. ModeName and Data
 * have no callbacks; they are outputs that UpdateGeometry overwrites. The constructor runs
 * UpdateGeometry once, so the defaults (WindowNum 2, Mode 0) are drawn before any binding changes
 * them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DSP.View.UserControls
{
    /// <summary>
    /// Interaction logic for Window_Mode_Preview.xaml
    /// </summary>
    public partial class WindowModePreview : UserControl
    {
        public static readonly DependencyProperty ModeProperty = DependencyProperty.Register("Mode", typeof(int), typeof(WindowModePreview), new PropertyMetadata(0, ModePropertyChanged));

        public static readonly DependencyProperty WindowNumProperty = DependencyProperty.Register("WindowNum", typeof(int), typeof(WindowModePreview), new PropertyMetadata(2, WindowNumPropertyChanged));

        /// <summary>
        /// The "PTZ Camera" default is replaced by the constructor's UpdateGeometry call, which
        /// adds the localized mode text in front of it.
        /// </summary>
        public static readonly DependencyProperty ModeNameProperty = DependencyProperty.Register("ModeName", typeof(string), typeof(WindowModePreview), new PropertyMetadata("PTZ Camera"));

        public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data", typeof(Geometry), typeof(WindowModePreview), new PropertyMetadata(null));

        //窗口模式
        public int Mode
        {
            get { return (int)GetValue(ModeProperty); }
            set { SetValue(ModeProperty, value); }
        }

        //窗口数
        public int WindowNum
        {
            get { return (int)GetValue(WindowNumProperty); }
            set { SetValue(WindowNumProperty, value); }
        }

        //窗口模式名
        public string ModeName
        {
            get { return (string)GetValue(ModeNameProperty); }
            set { SetValue(ModeNameProperty, value); }
        }

        //图形表示
        public Geometry Data
        {
            get { return (Geometry)GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        public WindowModePreview()
        {
            InitializeComponent();
            UpdateGeometry();
        }

        /// <summary>
        /// Runs on every Mode change. Setting Mode and then WindowNum redraws twice, and the first
        /// redraw still uses the old WindowNum.
        /// </summary>
        static void ModePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var userControl = (WindowModePreview)d;
            userControl.UpdateGeometry();
        }

        static void WindowNumPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var userControl = (WindowModePreview)d;
            userControl.UpdateGeometry();
        }

        void UpdateGeometry()
        {
            var geoData = string.Empty;
            // Looked up from application resources rather than this control's tree, so the prefix
            // comes from whichever dictionaries the application has when this runs.
            var mode = Application.Current.TryFindResource("SB_WindowMode").ToString();
            //窗口数为2
            if (WindowNum == 2)
            {
                // A Mode outside 0 to 5 matches no case, so ModeName keeps its previous value.
                switch (Mode)
                {
                    //画中画
                    case 0:
                        geoData = "M0,0 L92,0 92,49 0,49 z";
                        ModeName = mode + " PTZ Camera";
                        break;
                    //画中画
                    case 1:
                        geoData = "M0,0 L22,12 84,12 84,37 22,37 22,12 z";
                        ModeName = mode + " Jog Shuttle";
                        break;
                    // 对角画面
                    case 2:
                        geoData = "M0,0 L44,25 44,0 89,0 89,49 44,49 44,25 z";
                        ModeName = mode + " Diagonal";
                        break;
                    //翻页画面
                    case 3:
                        geoData = "M0,0 L44,25 89,0 89,49 0,49 44,25 z";
                        ModeName = mode + " Turning Page";
                        break;
                    // 双画面
                    case 4:
                        // Draws the top, right and bottom edges of a 43-wide rectangle. With no z
                        // the figure stays open, so the left edge is not drawn.
                        geoData = "M0,0 L43,0 43,49 0,49";
                        ModeName = mode + " Double";
                        break;
                    // Nway
                    case 5:
                        // An outer 92 by 49 rectangle plus a vertical line at x=45.5 and a
                        // horizontal line at y=24.5, which split it into four quadrants.
                        geoData = "M0,0 L92,0 92,49 0,49 M45.5,0 L45.5,49 M0,24.5 L92,24.5";
                        ModeName = mode + " Nway";
                        break;
                }
            }
            //窗口数为3
            else if (WindowNum == 3)
            {
                switch (Mode)
                {
                    //画中画
                    case 0:
                        geoData = "M0,0 L92,0 92,49 0,49z";
                        ModeName = mode + " PTZ Camera";
                        break;
                    //画中画
                    case 1:
                        geoData = "M0,0 L67,0 67,28 92,28 92,49 0,49 z";
                        ModeName = mode + " Jog Shuttle";
                        break;
                    // 双画面
                    case 2:
                        geoData = "M0,0 L43,0 43,49 0,49 M52,0 L92,0 92,49 52,49";
                        ModeName = mode + " Double";
                        break;
                }
            }
            //窗口数为1
            else
            {
                // Any WindowNum other than 2 or 3, including 0 or negative values, ends up here
                // and draws the full 92 by 49 rectangle.
                geoData = "M0,0 L92,0 92,49 0,49 z";
                ModeName = mode + " PTZ Camera";
            }
            // Path markup: M moves to a point, L draws lines through the points that follow it,
            // and z closes the figure.
            Data = Geometry.Parse(geoData);
            this.UpdateLayout();
        }

    }
}
