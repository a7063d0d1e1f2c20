/*
 * A dialog that edits a camera's IPv4 settings. The constructor fills the DHCP toggle and the
 * address boxes from the camera, then creates empty configuration and gateway objects. On OK the
 * DHCP flag is always copied into the configuration. With DHCP off, the address, gateway and mask
 * are checked in that order, and the first invalid one shows an error popup and leaves the dialog
 * open. Only when all three pass are the address, prefix length and gateway written into the
 * public fields, for the caller to read once DialogResult is true.
 */
namespace DSP.View.IpcDialogs
{
    using DSP.Common;
    using DSP.Models.IPC;
    using DSP.Protocol;
    using DSP.Theme.Controls;
    using DSP.Theme.Controls.Dialogs;
    using SharpOnvifClient.DeviceMgmt;
    using System.Windows;

    /// <summary>
    /// IpcNetworkInterfaceSetting.xaml 的交互逻辑
    /// </summary>
    public partial class IpcNetworkInterfaceSetting : ChildWindow
    {
        /// <summary>
        /// The camera whose current values seed the form; this dialog only reads it.
        /// </summary>
        private IpCamera _ipcCamera = null;

        /// <summary>
        /// Public results read by the opener after the dialog closes; the constructor creates both,
        /// so the OK handler uses them without null checks.
        /// </summary>
        public NetworkInterfaceSetConfiguration NetworkInterfaceConfiguration = null;
        public NetworkGateway NetworkGateway = null;

        public IpcNetworkInterfaceSetting(IpCamera camera)
        {
            InitializeComponent();
            this._ipcCamera = camera;
            // Must follow InitializeComponent, because the named controls exist only after it
            // runs.
            this.InitComponents();
            NetworkInterfaceConfiguration = new NetworkInterfaceSetConfiguration();
            NetworkGateway = new NetworkGateway();
        }

        private void InitComponents()
        {
            this.dhcpToggle.IsChecked = this._ipcCamera.IsDhcp;
            this.ipAddressBox.Text = this._ipcCamera.IP;
            this.subnetMaskBox.Text = this._ipcCamera.NetMask;
            this.gatewayBox.Text = this._ipcCamera.Gateway;
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // The result is set to true only once the settings are accepted.
            if (NetworkInterfaceConfiguration.IPv4 == null)
            {
                // Created only when absent, so pressing OK again after a failed check reuses the
                // same object.
                NetworkInterfaceConfiguration.IPv4 = new IPv4NetworkInterfaceSetConfiguration();
            }
            NetworkInterfaceConfiguration.IPv4.DHCP = this.dhcpToggle.IsChecked.GetValueOrDefault();
            if (this.dhcpToggle.IsChecked.GetValueOrDefault() == false)
            {
                if (!Lib.IsValidIP(ipAddressBox.Text.Trim()))
                {
                    PopupWindow popupWindow = new PopupWindow();
                    string title = this.TryFindResource("Prompt_IpError").ToString();
                    popupWindow.ShowMessage(title, EnumButtonStyle.OK, EnumMessageType.ERROR);
                }
                else if (DSP.Common.Lib.IsValidIP(gatewayBox.Text.Trim()) == false)
                {
                    // IsShowMask is raised only while the error popup is shown and cleared once
                    // ShowMessage returns.
                    IsShowMask = true;
                    PopupWindow popupWindow = new PopupWindow();
                    string title = this.TryFindResource("Prompt_NetMaskError").ToString();
                    popupWindow.ShowMessage(title, EnumButtonStyle.OK, EnumMessageType.ERROR);
                    IsShowMask = false;
                }
                else if (DSP.Common.Lib.IsValidIP(subnetMaskBox.Text.Trim()) == false || DSP.Common.Lib.IsValidMask(subnetMaskBox.Text.Trim()) == false)
                {
                    IsShowMask = true;
                    PopupWindow popupWindow = new PopupWindow();
                    string title = this.TryFindResource("Prompt_MaskError").ToString();
                    popupWindow.ShowMessage(title, EnumButtonStyle.OK, EnumMessageType.ERROR);
                    IsShowMask = false;
                }
                else
                {
                    if (NetworkInterfaceConfiguration.IPv4.Manual == null)
                    {
                        // A one-element array; only index 0 is filled, so a later OK press
                        // overwrites that same entry.
                        NetworkInterfaceConfiguration.IPv4.Manual = new PrefixedIPv4Address[] { new PrefixedIPv4Address() };
                    }
                    NetworkInterfaceConfiguration.IPv4.Manual[0].Address = ipAddressBox.Text;
                    // The prefix length is derived by MyConvert from the mask text the user typed.
                    NetworkInterfaceConfiguration.IPv4.Manual[0].PrefixLength = MyConvert.SubnetMaskToPrefixLength(subnetMaskBox.Text);
                    NetworkGateway.IPv4Address = new string[] { gatewayBox.Text.Trim() };
                    DialogResult = true;
                }
            }
            else
            {
                // With DHCP on, nothing is validated, and the manual address and gateway fields
                // keep whatever they held.
                DialogResult = true;
            }
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Cancel reports false so the caller ignores the public fields.
            this.DialogResult = false;
            this.Close();
        }
    }
}
