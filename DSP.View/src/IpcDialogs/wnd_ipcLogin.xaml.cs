/*
 * A login dialog for an ONVIF camera. OK, or Enter in an input box, builds a device client that
 * authenticates with a WS-UsernameToken from the typed credentials and the camera URL. It then
 * fetches the device information and the service list. On success the camera receives the device
 * info, service addresses, credentials and online flag, and a context for it is registered in
 * IPCManager under its parsed IP; the dialog then closes with a true result. Any failure shows the
 * exception message, but only a device-information failure closes the dialog with false.
 */
namespace DSP.View.IpcDialogs
{
    using DSP.Models.IPC;
    using DSP.Protocol;
    using DSP.Theme.Controls.Dialogs;

    using SharpOnvifClient;
    using SharpOnvifClient.DeviceMgmt;
    using SharpOnvifClient.Security;
    using System;
    using System.Linq;
    using System.Net;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// wnd_ipcLogin.xaml 的交互逻辑
    /// </summary>
    public partial class wnd_ipcLogin : ChildWindow
    {
        public wnd_ipcLogin(IpCamera ipcCamera)
        {
            InitializeComponent();
            this._ipcCamera = ipcCamera;
            // The title is the localized login header, a dash, and the camera name.
            this.Title = Application.Current.TryFindResource("Header_IpcLogin").ToString() + "-" + _ipcCamera.Name;
        }

        private IpCamera _ipcCamera = null;

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                PopupWindow popupWindow = new PopupWindow();
                var title = string.Empty;
                // Only a null value is rejected here; an empty box passes on to the connection
                // attempt.
                if (txt_username.Text == null)
                {
                    title = Application.Current.TryFindResource("Prompt_InputNull").ToString();
                    popupWindow.ShowMessage(title, EnumButtonStyle.OK, EnumMessageType.ERROR);
                    return;
                }
                if (txt_password.Password == null)
                {
                    title = Application.Current.TryFindResource("Prompt_InputNull").ToString();
                    popupWindow.ShowMessage(title, EnumButtonStyle.OK, EnumMessageType.ERROR);
                    return;
                }
                // The same credential feeds both the token behavior and SetOnvifAuthentication on
                // the client.
                var credential = new NetworkCredential(txt_username.Text, txt_password.Password);
                WsUsernameTokenBehavior sharedTokenBehavior = new WsUsernameTokenBehavior(credential);
                var endpoint = new EndpointAddress(this._ipcCamera.Url);
                var binding = OnvifBindingFactory.CreateBinding();
                var deviceClient = new DeviceClient(binding, endpoint);
                deviceClient.SetOnvifAuthentication(OnvifAuthentication.WsUsernameToken, credential, sharedTokenBehavior);
                // The returned task is not awaited, so this handler returns before the network
                // calls finish. Errors raised after the first await are handled inside
                // GetDeviceInformation, not by the catch below.
                GetDeviceInformation(deviceClient);
            }
            catch (System.Exception)
            {
                MessageBox.Show("IP連接失敗！");
            }
        }

        private async Task<GetDeviceInformationResponse> GetDeviceInformation(DeviceClient deviceClient)
        {
            try
            {
                var getDeviceInformationResponse = await deviceClient.GetDeviceInformationAsync(new GetDeviceInformationRequest());

                // The service list is fetched before the camera is updated; if this call fails it
                // returns null and the login still continues.
                var urls = await GetServices(deviceClient);


                this._ipcCamera.FillDeviceInfo(getDeviceInformationResponse);
                var ipcCameraContext = new OnvifCameraContext(_ipcCamera);
                // IPAddress.Parse throws on a malformed IP, which lands in the catch below. TryAdd
                // keeps any context already stored for that address.
                IPCManager.IpCameraContextsDic.TryAdd(IPAddress.Parse(_ipcCamera.IP), ipcCameraContext);

                _ipcCamera.Username = txt_username.Text;
                _ipcCamera.Password = txt_password.Password;

                // DialogResult is set before GetIpcInfo and Close run, so the caller sees success
                // even while the follow-up query is still in progress.
                _ipcCamera.IsOnline = true;
                this.DialogResult = true;
                IPCManager.GetIpcInfo(_ipcCamera);
                this.Close();
                return getDeviceInformationResponse;
            }
            catch (Exception ex)
            {
                MessageBox.Show((ex.InnerException ?? ex).Message);
                this.DialogResult = false;
                this.Close();
                return null;
            }
        }

        private async Task<string[]> GetServices(DeviceClient deviceClient)
        {
            try
            {
                var result = await deviceClient.GetServicesAsync(true);
                // Each service's XAddr is kept on the camera, in the order the device returned
                // them.
                _ipcCamera.Services = result.Service.Select(s => s.XAddr).ToArray();

                return result.Service.Select(s => s.XAddr).ToArray();
            }
            catch (Exception ex)
            {
                MessageBox.Show((ex.InnerException ?? ex).Message);
                return null;
            }
        }

        private void InputKeyEnter(object sender, KeyEventArgs e)
        {
            // Enter reuses the OK path with null sender and event args, which that handler never
            // reads.
            if (e.Key == Key.Enter)
            {
                okButton_Click(null, null);
            }
        }

    }
}
