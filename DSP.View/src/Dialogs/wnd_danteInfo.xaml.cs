/*
 * Shows a dialog of Dante device information. A PoE tab appears only when the current Dante device
 * reports PoE. When the dialog closes, it disposes of four embedded user controls before letting
 * the base window finish closing.
 */
using DSP.Protocol;
using static DSP.Protocol.DataStructs;
using DSP.Theme.Controls;
using DSP.Theme.Controls.Dialogs;
using DSP.View.UserControls;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using DSP.Models;
using DSP.View.UserControls.Dante;


namespace DSP.View.Dialogs
{
    /// <summary>
    /// wnd_danteInfo.xaml 的交互逻辑
    /// </summary>
    public partial class wnd_danteInfo : ChildWindow
    {
        public wnd_danteInfo()
        {
            InitializeComponent();
            InitinComponent();
        }
        private void InitinComponent() 
        {
            // The tab's visibility is only ever raised here, so for a device without PoE it keeps
            // whatever visibility the XAML gives it.
            if (CommonData.CurrentDante.IsPoE) 
            {
                tabItem_poe.Visibility = Visibility.Visible;
            }
        }


        /// <summary>
        /// The receive-channel, info-setting, multicast and network controls are disposed before
        /// base.OnClosing runs.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {

            usRecChannels.Dispose();
            usInfoSetting.Dispose();
            usMulticast.Dispose();
            usNetwork.Dispose();

            base.OnClosing(e);
        }
    }
}
