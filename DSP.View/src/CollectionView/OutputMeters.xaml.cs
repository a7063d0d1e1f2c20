/*
 * Fills the output meter panel from the device's output channel list. BindData pairs each
 * OutputMeterView child with the channel at the same position, and UnBindData clears those
 * pairings. MetersCollection calls them when it is shown or hidden.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Net;
using DSP.ViewModels;
using DSP.View.SimpleView;

namespace DSP.View.CollectionView
{
    /// <summary>
    /// OutputMeters.xaml 的交互逻辑
    /// </summary>
    public partial class OutputMeters : UserControl
    {
        public OutputMeters()
        {
            InitializeComponent();
        }

        public void BindData(IPAddress devIP)
        {
            int index = 0;
            foreach(OutputMeterView meter in pannel_meter.Children)
            {
                // Children past the end of the channel list are collapsed. For example, with 8
                // meters and 4 channels, meters 4 to 7 are hidden, and channels beyond the child
                // count get no meter.
                if(index < OutputViewModel.OutputModel(devIP).ChanOutputList.Count)
                {
                    meter.DataContext = OutputViewModel.OutputModel(devIP).ChanOutputList[index];
                    meter.Visibility = Visibility.Visible;
                }else
                {
                    meter.Visibility = Visibility.Collapsed;
                }

                index++;
            }
        }

        public void UnBindData()
        {
            int index = 0;
            foreach(OutputMeterView meter in pannel_meter.Children)
            {
                meter.DataContext = null;
                index++;
            }
        }
    }
}
