/*
 * Code-behind for the channel element. It sets the gain slider's divided points to -72 and 12, and
 * it resizes the thumb image brush whenever the slider changes size.
 */
using DSP.Models;
using DSP.ViewModels;
using SimpleMvvmToolkit;
using System.Windows;
using System.Windows.Controls;

namespace DSP.View.UserElement
{
    /// <summary>
    /// us_channel.xaml 的交互逻辑
    /// </summary>
    public partial class us_channel
    {
        public us_channel()
        {
            InitializeComponent();

            Init();
        }

        private void Init()
        {
            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                this.metroSlider.DividedPoints = new double[] { -72, 12 };
            }
        }

        /// <summary>
        /// SizeChanged事件处理，调整相应的Viewport
        /// </summary>
        private void slider_gain_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The viewport is a 7-wide strip at (15, 21) whose height is the slider height minus
            // 48; a height of 300 gives 252.
            this.imgBrush_graph_thumb.Viewport = new Rect(15, 21, 7, this.metroSlider.ActualHeight - 48);
        }
    }
}
