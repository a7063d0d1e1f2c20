/*
 * Hosts the input level meter view. Construction loads the XAML layout and then calls the meter
 * setup and the grid setup, in that order.
 */
namespace DSP.View.UserControls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    using DSP.Protocol;
    using DSP.ViewModels;
    using DSP.Models;
    using DSP.Theme;
    using DSP.Config;
    using DSP.Common;
    using System.Windows.Media.Animation;

    /// <summary>
    /// Interaction logic for us_inputLevel.xaml
    /// </summary>
    public partial class us_inputLevel : System.Windows.Controls.UserControl
    {
        public us_inputLevel()
        {
            InitializeComponent();
            InitLevelMeter();
            SetGridProperty();
        }

        private void InitLevelMeter()
        {
            // Reads the input and output channel totals from DSPParamConfig; the loop below runs
            // once for each input.
            int inputNum = DSP.Config.DSPParamConfig.TOTALINPUTNUM;
            int outputNum = DSP.Config.DSPParamConfig.TOTALOUTPUTNUM;

            for (int i = 0; i < inputNum; i++)
            {
            }


        }

        private void SetGridProperty()
        {

        }

        private void Set_canvas_axis_property()
        {
        }
        private void Set_Meter_canvas_property()
        {

        }       
    }
}
