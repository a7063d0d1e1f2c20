/*
 * Diagram control for a ducker model that shows a background image and a vertical and horizontal
 * marker line. The constructor runs resourceUpdate, which loads the background image and gives
 * both lines a white stroke with an alpha from SettingModel. Assigning DuckerModel then recolors
 * only the horizontal line black. Each render moves the lines so they cross at a point offset from
 * borderLine's start. Mouse down sets isDragged and captures the mouse, and mouse up clears the
 * flag and releases capture.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Color = System.Windows.Media.Color;
using Point = System.Windows.Point;

namespace DSP.View.UserControls
{
    /// <summary>
    /// DuckerDiagram.xaml の相互作用ロジック
    /// </summary>
    public partial class DuckerDiagram : DSP.Theme.Controls.DiagramBase
    {
        #region DependencyProperty

        public DSP.Models.Ducker DuckerModel
        {
            get { return (DSP.Models.Ducker)GetValue(DuckerModelProperty); }
            set { SetValue(DuckerModelProperty, value); }
        }
        /// <summary>
        /// The callback only swaps hLine's stroke to black at DuckerErrorAlpha, replacing the white
        /// brush set() gave it; vLine keeps its white stroke.
        /// </summary>
        public static readonly DependencyProperty DuckerModelProperty =
            DependencyProperty.Register("DuckerModel", typeof(DSP.Models.Ducker), typeof(DuckerDiagram), new PropertyMetadata(null, new PropertyChangedCallback((o, e) => {
                {
                    ((DuckerDiagram)o).hLine.Stroke = new SolidColorBrush(Color.FromArgb(SettingModel.DuckerErrorAlpha, 0, 0, 0));
                }
            })));

        #endregion


        public class PointParam
        {
            public double Param0;

            public double Param1;

            public Point Point;
        }

        bool isDragged;

        public DuckerDiagram()
        {
            InitializeComponent();

            resourceUpdate();
        }


        void DuckerDiagram_Loaded(object sender, RoutedEventArgs e)
        {
        }

        void DuckerDiagram_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            
        }
        void resourceUpdate()
        {
            set();

        }

        void model_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only BackgroundResource and ShowEquipmentName lead to a refresh; any other property
            // name returns before the dispatcher call.
            switch (e.PropertyName)
            {
                case nameof(SettingModel.BackgroundResource):
                case nameof(SettingModel.ShowEquipmentName):
                    {
                        break;
                    }
                default:
                    return;
            }

            // Dispatcher.Invoke runs resourceUpdate on the thread that owns the control, where its
            // image and brush can be changed.
            Dispatcher.Invoke((System.Action)(() => { resourceUpdate(); }));
        }
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // For example, borderLine starting at (0,0) puts the crossing at (10,10).
            line(drawingContext, new PointParam() { Point = new Point(borderLine.X1 + 10, borderLine.Y1 + 10) });
        }
        /// <summary>
        /// Gives vLine the point's X and hLine the point's Y, so the two lines cross at
        /// param.Point.
        /// </summary>
        void line(DrawingContext dc, PointParam param)
        {
            var v = param.Point;
            vLine.X1 = v.X;
            vLine.X2 = v.X;
            hLine.Y1 = v.Y;
            hLine.Y2 = v.Y;
        }
        void set()
        {
            backgroundImage();
            // Both lines are assigned the same brush instance.
            vLine.Stroke = hLine.Stroke = new SolidColorBrush(Color.FromArgb(
                SettingModel.DuckerErrorAlpha, 255, 255, 255));
        }
        void backgroundImage()
        {
            BackImage.Source = ConfigurationService.Current.Resources.ResourceImage(ResourceImage.DuckerBackground);
        }

        void MouseDragged(object sender, MouseEventArgs e)
        {
        }

        void MouseDown(object sender, MouseButtonEventArgs e)
        {
            isDragged = true;
            // Capture keeps mouse events coming to this control while the button is held, even
            // outside its bounds, until MouseUp releases it.
            CaptureMouse();
        }

        void MouseUp(object sender, MouseButtonEventArgs e)
        {
            isDragged = false;
            ReleaseMouseCapture();
        }
    }
}
