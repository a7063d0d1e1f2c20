/*
 * Stacks one AEC panel per listed module in a scroll viewer. Each panel edits its own AEC model
 * and its own rows of the module found by GetDspModule for EnumDspType.AEC.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using System.Net;

using DSP.Config;
using DSP.Protocol;
using DSP.Models;
using DSP.Theme.Controls;

using DSP.ViewModels;

namespace DSP.View.SimpleView
{
    /// <summary>
    /// AECView.xaml 的交互逻辑
    /// </summary>
    public partial class AECView : BaseView
    {
        public AECView(IPAddress ipaddr, List<DspModule> listModule, EnumDeviceType deviceType)
        {
            InitializeComponent();
            this.DevIP = ipaddr;

            AddAEC(listModule, deviceType);

        }

        private void AddAEC(List<DspModule> listModule, EnumDeviceType deviceType)
        {
            // Nothing is added when the list is empty or no such module is found.
            if (listModule != null && listModule.Count > 0)
            {
                DspModule aecModule = DSPParamConfigCollection.GetDspModule(DevIP, EnumDspType.AEC);

                if (aecModule != null)
                {

                    for (int i = 0; i < listModule.Count; i++)
                    {
                        // The loop position becomes aecIndex, so module i edits rows 2i and 2i+1.
                        // Titles such as AEC1 are shown only for two or more modules.
                        AEC aec = new AEC(DevIP, listModule[i].DspIndex, aecModule.DspIndex, deviceType, i);
                        pannel_main.Children.Add(aec);

                        if (listModule.Count >= 2)
                        {
                            aec.title.Visibility = Visibility.Visible;
                            aec.title.Content = "AEC" + (i + 1).ToString();
                        }
                    }
                }
            }
        }



        /// <summary>
        /// The wheel scrolls sideways: wheel down moves one line left and wheel up moves one line
        /// right.
        /// </summary>
        private void scroll_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Delta < 0)
            {
                scroll.LineLeft();
            }
            else
            {
                scroll.LineRight();
            }
        }
    }
}
