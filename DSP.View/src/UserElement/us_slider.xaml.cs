/*
 * Draggable slider element that sets the inner slider's division points and starting value after
 * loading the XAML, and fits a drawing viewport to the slider's height whenever the size changes.
 */
using DSP.Theme.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.ComponentModel;

namespace DSP.View.UserElement
{
    public partial class us_slider : DragBaseElement
    {
        public us_slider()
        {
            InitializeComponent();
            init();
        }
        void init()
        {
            // Skipped in the designer, so the design surface does not run this setup.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                this.metroSlider.DividedPoints = new double[] { -72, -60, -48, -36, -24, -12, -6, -3, 0, 3, 6, 12 };
                this.metroSlider.RealValue = 0;

            }
        }
        void us_slider_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The viewport height is the slider height minus 48, so a height of 148 gives 100; at
            // 48 or less the viewport is left unchanged, which keeps its height positive.
            if (metroSlider.ActualHeight > 48)
                vG_101.Viewport = new Rect(15, 21, 7, metroSlider.ActualHeight - 48);
        }
    }
}
