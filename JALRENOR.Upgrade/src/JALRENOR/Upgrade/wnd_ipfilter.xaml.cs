/*
 * Builds every address between the two typed addresses, ends included, and hands the array to
 * CommonMsgManager.DealDeviceIpFilter as the obj of a NetEventArgs. The OK handler parses both
 * boxes, GetAllAddress returns null when both ends are the same, and GetAddressArray turns each
 * four-byte address into an integer, counts through the range and turns each value back into an
 * address.
 */
using JALRENOR.Common;
using DSP.Protocol;
using JALRENOR.Theme.Controls;
using JALRENOR.Theme.Controls.Dialogs;
using System;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;

namespace JALRENOR.Upgrade
{
    /// <summary>
    /// wnd_ipfilter.xaml 的交互逻辑
    /// </summary>
    public partial class wnd_ipfilter : ChildWindow
    {
        public wnd_ipfilter()
        {
            InitializeComponent();
        }




        /// <summary>
        /// Nothing happens unless both boxes parse as addresses; the dialog stays open in every
        /// case.
        /// </summary>
        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            IPAddress startIP;
            IPAddress endIP;
            if (IPAddress.TryParse(this.tBox_startip.Text, out startIP)
                && IPAddress.TryParse(this.tBox_endip.Text, out endIP))
            {
                IPAddress[] ips = GetAllAddress(startIP, endIP);

                // When both addresses are equal, ips is null here.
                CommonMsgManager.DealDeviceIpFilter(new NetEventArgs { obj = ips });
            }
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }


        private IPAddress[] GetAllAddress(IPAddress start_ip, IPAddress end_ip)
        {
            IPAddress startIP = start_ip;
            IPAddress endIP = end_ip;
            // Equal start and end addresses give null rather than a one-element array.
            if (startIP.Equals(endIP)) return null;

            IPAddress[] ips = GetAddressArray(startIP, endIP);

            return ips;
        }

        private IPAddress[] GetAddressArray(IPAddress thisip, IPAddress outip)
        {
            byte[] netmaskTerm = thisip.GetAddressBytes();
            byte[] netmaskHost = outip.GetAddressBytes();
            long aa = BitConverter.ToInt32(netmaskTerm.Reverse().ToArray(), 0);
            long bb = BitConverter.ToInt32(netmaskHost.Reverse().ToArray(), 0);
            // The swap means the end box may hold the lower address.
            if (aa > bb) { long t = aa; aa = bb; bb = t; }
            IPAddress[] ips = Enumerable.Range((int)aa, (int)(bb - aa) + 1).Select(i => new IPAddress(BitConverter.GetBytes(i).Reverse().ToArray())).ToArray();
            return ips;
        }
    }
}
