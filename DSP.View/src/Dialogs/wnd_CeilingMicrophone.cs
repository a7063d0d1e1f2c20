/*
 * Edits a ceiling microphone's IP address and USB mute setting for one device, working on a cloned
 * copy of that device. The constructor subscribes to the device's DeviceInfoSetted event, shows a
 * mask, and after a three-second background wait fills the fields from the clone on the UI thread.
 * OK writes the edited values into the clone's device info and sends it. The reply either copies
 * the clone into the shared device or shows an error, and then the dialog closes and unsubscribes.
 */
using DSP.Common;
using DSP.Config;
using DSP.Models;
using DSP.Protocol;
using static DSP.Protocol.DataStructs;
using DSP.Theme.Controls.Dialogs;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Net;
using System.Threading;


namespace DSP.View.Dialogs
{
    public partial class wnd_CeilingMicrophone
    {
        private IPAddress _devIp;
        private EnumDeviceType _deviceType;
        /// <summary>
        /// Working copy cloned in Validate3U; edited by btn_ok_Click and copied back into the
        /// shared device only on a Complete reply.
        /// </summary>
        private Device device;
        

        public wnd_CeilingMicrophone(IPAddress devIp, EnumDeviceType deviceType)
        {
            InitializeComponent();
            _devIp = devIp;
            _deviceType = deviceType;
            addMsgManagerEvent();

            mask.Visibility = Visibility.Visible;

            Task.Factory.StartNew(validate);
        }

        private void addMsgManagerEvent()
        {
            // Removing before adding keeps the handler attached at most once for this IP address.
            HelperCollection.DicMsgManager[_devIp].DeviceInfoSetted -= dcs_InterfaceInfoSetted;
            HelperCollection.DicMsgManager[_devIp].DeviceInfoSetted += dcs_InterfaceInfoSetted;
        }
        

        /// <summary>
        /// A Complete reply replaces the shared device with a clone of the edited copy and raises
        /// NotifySenceNameChanged. Any other result shows the save error. Both paths mark the
        /// device online and close the dialog.
        /// </summary>
        void dcs_InterfaceInfoSetted(object sender, NetEventArgs e)
        {
            PopupWindow pop = new PopupWindow();
            pop.Owner = this;
            switch (e.result)
            {
                case strCode.Complete:
                    byte[] index = new byte[4];
                    Array.ConstrainedCopy((byte[])e.obj, 0, index, 0, 4);
                    DevManager.Demos[_devIp].Device = device.Clone();
                    HelperCollection.DicMsgManager[_devIp].NotifySenceNameChanged();
                    string msg = TryFindResource(StringId.STR_WND_SHEIGHT_MIC_STATUS_WFZXYQ).ToString();
                    pop.ShowMessage(msg, EnumButtonStyle.OK, EnumMessageType.OK);
                    DevManager.Demos[_devIp].Device.IsOnline = Visibility.Visible;
                    break;
                default:
                    string msgError = TryFindResource(StringId.STR_WND_SAV_ERROR).ToString();
                    pop.ShowMessage(msgError, EnumButtonStyle.OK, EnumMessageType.ERROR);
                    DevManager.Demos[_devIp].Device.IsOnline = Visibility.Visible;
                   break;
            }
            Close();
        }

        protected override void OnClosed(EventArgs e)
        {
            // Detaching here stops a closed dialog from handling later replies for this IP
            // address.
            HelperCollection.DicMsgManager[_devIp].DeviceInfoSetted -= dcs_InterfaceInfoSetted;

            base.OnClosed(e);
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            if (DevManager.Demos[_devIp] != null)
            {
                if (!Common.Lib.IsValidIP(txtIpaddr.Text.Trim()))
                {
                    var msgBox = new PopupWindow();
                    msgBox.Owner = this;
                    string title = TryFindResource(StringId.STR_TEST_IP_ERROR).ToString();
                    msgBox.ShowMessage(title, EnumButtonStyle.OK, EnumMessageType.ERROR);
                    return;
                }
                // The text is validated above, so IPAddress.Parse gets a valid address here.
                device.DevInfo.mc10_ip = DataConvert.LongToBytes(IPAddress.Parse(txtIpaddr.Text.Trim()).Address);
         
                // pad2[0] carries the USB mute flag: 1 when the switch is on, 0 when it is off.
                device.DevInfo.pad2[0] = switch_usb_mute.IsChecked.Value ? (byte)1 : (byte)0; // usb静音

                devInfo dev = device.DevInfo;

                // The device's answer comes back through DeviceInfoSetted to
                // dcs_InterfaceInfoSetted.
                CmdManager.SetDeviceInfo(_devIp, device.IPAddr, DataPack.ToBytes(dev), string.Empty);
            }
            else
            {
                PopupWindow msgBox = new PopupWindow();
                msgBox.Owner = this;
            }
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        void validate()
        {
            // The wait runs off the UI thread, and Dispatcher.Invoke moves Validate3U onto it
            // because Validate3U changes controls.
            Thread.Sleep(3000);
            this.Dispatcher.Invoke(new Action(Validate3U));
        }

        void Validate3U()
        {
            mask.Visibility = Visibility.Collapsed;

            if (DevManager.Demos[_devIp] != null)
            {
                // Editing a clone leaves the shared device unchanged until the device confirms the
                // save.
                device = DevManager.Demos[_devIp].Device.Clone();
                if (device != null)
                {
                    if (device.mc10_ip != null)
                    {
                        txtIpaddr.Text = device.mc10_ip.ToString();
                        switch_usb_mute.IsChecked = device.USBLinkMute;
                    }
                }
            }
           
        }

    }
}
