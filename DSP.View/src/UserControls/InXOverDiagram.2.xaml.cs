/*
 * Sets up a crossover diagram on the EQBase drawing surface, with a frequency range on the X axis
 * and a 0 to 30 range on the Y axis. Each render first draws the axis ticks and tick labels, then
 * the diagram itself, and finally writes the "Hz" and "dB" captions beside the axis labels. The
 * caption text settings are changed on child just before the captions are drawn.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DSP.Theme.Controls;
using DSP.Theme.Controls.Painters;
using DSP.Models;

namespace DSP.View.UserControls
{
    /// <summary>
    /// Interaction logic for InXOverDiagram.xaml
    /// </summary>
    public partial class InXOverDiagram : EQBase
    {

        public class XOverPointParam
        {
            public XOverPointParam()
            {

            }
        }

        

        public InXOver XOverModel
        {
            get;
            set;
        }

        void XOverModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }

        public InXOverDiagram()
        {
            


            // X bounds are stored as frequency divided by 48000, so 20 becomes about 0.000417 and
            // 20000 becomes about 0.4167.
            minX = 20.0 / 48000;
            maxX = 20000.0 / 48000;
            
            // Y bounds run from 0 to 30, the span shown under the "dB" caption.
            minY = 0;
            maxY = 30;

        }


        

        

        

       

        protected override void OnRender(DrawingContext drawingContext)
        {
            int width = (int)ActualWidth;
            int height = (int)ActualHeight;
            // A zero-sized control has nothing to draw, so returning here skips all tick, diagram
            // and caption drawing.
            if (width == 0 || height == 0) return;



            // Drawing Guides
            DrawTicksX(drawingContext);
            DrawTicksY(drawingContext);
            DrawTicksLabelX(drawingContext);
            DrawTicksLabelY(drawingContext);



            // Draw Diagram
            this.DrawDiagram(drawingContext);


            // Text size and color are set on child before both captions, so both DrawText calls
            // below use them.
            child.TextSize = 7;
            child.TextColor = child.AxisColor;

            string label;
            //  Draw Axis Caption-X

            label = "Hz";

            // The Hz caption sits 4 pixels right of the X axis label, and one font size less 2
            // pixels below the Y axis label's vertical position.
            child.DrawText(child.XAxisLabel.PixelX + 4 ,
                            child.YAxisLabel.PixelY - 2 + child.XAxisLabel.FontSize,
                            label);

            // Draw Axis Caption-Y

            label = "dB";
            // The dB caption moves left by its character count times the font size, which is twice
            // the size for "dB", then 4 pixels back right, and sits 5 pixels above the Y axis
            // label.
            child.DrawText(child.YAxisLabel.PixelX - label.Length * child.YAxisLabel.FontSize +4,
                            child.YAxisLabel.PixelY - 5,
                            label);
        }



        void DrawDiagram(DrawingContext d)
        {
            



        }



        private void XOverDiagram_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void XOverDiagram_MouseMove(object sender, MouseEventArgs e)
        {
        }

        


        private void XOverDiagram_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void XOverDiagram_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        private void DrawingCanvas_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
