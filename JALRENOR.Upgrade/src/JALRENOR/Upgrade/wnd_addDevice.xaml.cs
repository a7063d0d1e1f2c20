/*
 * Dialog for adding a device by hand from an IP address and netmask. OK checks the IP and then the
 * mask, and on bad input shows an error with the mask overlay and returns focus to that field.
 * Valid input becomes a devInfo, which is wrapped in an UpgrageDevice whose message port depends
 * on the device type read from the upgrade file. A device whose IP is already listed is rejected;
 * otherwise it joins the shared device list and the dialog closes with a true result.
 */
using DSP.Common;
using DSP.Protocol;
using DSP.Upgrade;
using JALRENOR.Theme.Controls;
using JALRENOR.Theme.Controls.Dialogs;
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;

namespace JALRENOR.Upgrade
{
    /// <summary>
    /// wnd_addDevice.xaml 的交互逻辑
    /// </summary>
    public partial class wnd_addDevice : ChildWindow
    {
        public wnd_addDevice()
        {
            InitializeComponent();
        }

        


        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            if (!Lib.IsValidIP(tBox_ip.Text.Trim()))
            {
                // The overlay is shown only while the modal popup is open and is cleared right
                // after it closes.
                this.IsShowMask = true;

                PopupWindow pw = new PopupWindow();
                pw.Owner = this;
                string strTitle = this.TryFindResource("STR_INPUT_INCORRECT_FORMAT_IP").ToString();
                pw.ShowMessage(strTitle, EnumButtonStyle.OK, EnumMessageType.ERROR);

                this.IsShowMask = false;
                tBox_ip.Focus();
                tBox_ip.SelectAll();
                return;
            }

            // The mask must be both a well-formed address and a valid mask according to
            // Lib.IsValidMask.
            if (!Lib.IsValidIP(tBox_netmask.Text.Trim()) || !Lib.IsValidMask(tBox_netmask.Text.Trim()))
            {
                this.IsShowMask = true;

                PopupWindow pw = new PopupWindow();
                pw.Owner = this;
                string strTitle = this.TryFindResource("STR_INPUT_INCORRECT_FORMAT_MASK").ToString();
                pw.ShowMessage(strTitle, EnumButtonStyle.OK, EnumMessageType.ERROR);

                this.IsShowMask = false;
                tBox_netmask.Focus();
                tBox_netmask.SelectAll();
                return;
            }

            DataStructs.devInfo dev = new DataStructs.devInfo();
            dev.ipaddr = IPAddress.Parse(tBox_ip.Text.Trim()).GetAddressBytes();
            dev.netmask = IPAddress.Parse(tBox_netmask.Text.Trim()).GetAddressBytes();

            UpgrageDevice device = new UpgrageDevice(dev);

            // Relies on CommonData.UpgradeDeviceType, which is set when the upgrade file is
            // accepted. Type 2 gets the panel port; every other value gets the default port.
            switch (CommonData.UpgradeDeviceType)
            {
                case 2:  // 面板
                    device.MsgPort = UDPCollection.PannelPortDes;
                    break;
                default:  // 台标仪
                    device.MsgPort = UDPCollection.DefaultPortDes;
                    break;
            }

            // Duplicates are found by comparing IPAddr only. On a duplicate, the dialog stays open
            // so the user can change the address.
            UpgrageDevice tem = CommonData._deviceListViewModel.DeviceList.FirstOrDefault(c => c.IPAddr.Equals(device.IPAddr));
            if (tem != null)
            {
                PopupWindow pw = new PopupWindow();
                pw.Owner = this;
                string strTitle = this.TryFindResource("STR_DEVICE_ALREADY_ADDED").ToString();
                pw.ShowMessage(strTitle, EnumButtonStyle.OK, EnumMessageType.ERROR);
                return;
            }
            CommonData._deviceListViewModel.DeviceList.Add(device);

            // Setting DialogResult true closes the dialog and signals that a device was added;
            // Cancel sets it to false.
            this.DialogResult = true;
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }


    }
}
