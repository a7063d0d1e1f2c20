/*
 * Drives cameras in two ways from one WPF view. ONVIF cameras found on the network are controlled
 * directly through their PTZ and device clients. A camera behind the DSP device at DevIP is
 * controlled by packing tag_camctrl structs that CmdManager sends to that device. CameraMode,
 * switched by two radio buttons, gates the btn_ipc_* handlers and picks the branch of each preset
 * button. For ONVIF, the IpCamera selected in ipc_List is looked up in
 * IPCManager.IpCameraContextsDic and cached in onvifContex until the selection changes or
 * discovery reruns. Voice-tracking settings are serialized and uploaded in 1008-byte packets: each
 * device acknowledgement sends the next packet, and a timer resends the pending one up to four
 * times before reporting a timeout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DSP.Common;
using DSP.Config;
using DSP.Models;
using DSP.Theme.Controls;
using DSP.Protocol;
using System.ServiceModel;
using System.Windows.Data;
using DSP.Models.IPC;
using DSP.ViewModels;
using SharpOnvifClient.PTZ;
using DSP.Theme.Controls.Dialogs;
using System.Windows.Documents;
using tag_camctrl = DSP.Protocol.DataStructs_VoiceTrack.tag_camctrl;
using tag_camtrack = DSP.Protocol.DataStructs_VoiceTrack.tag_camtrack;
using tag_cameracmd = DSP.Protocol.DataStructs_VoiceTrack.tag_cameracmd;
namespace DSP.View.SimpleView
{
    /// <summary>
    /// Camera.xaml 的交互逻辑
    /// </summary>
    public partial class Camera : BaseView
    {
        /// <summary>
        /// camera执行动作时间超过设置值后会触发弹出提示框
        /// </summary>
        private System.Timers.Timer myTimer = new System.Timers.Timer();
        /// <summary>
        /// 当前选择的ipc
        /// </summary>
        private IpCamera selectedIpc = null;
        /// <summary>
        /// ONVIF context of selectedIpc, filled lazily by the PTZ and preset handlers on first use.
        /// It is set back to null when the list selection changes and when discovery reruns, so a
        /// handler never keeps the context of a camera that is no longer selected.
        /// </summary>
        private OnvifCameraContext? onvifContex = null;
        /// <summary>
        /// 语音跟踪相关功能视图模型
        /// </summary>
        private VoiceTrackViewModel viewModel;
        /// <summary>
        /// 摄像机操作按钮合集
        /// </summary>
        private List<Button> listBtn = new List<Button>();

        /// <summary>
        /// Gates the ONVIF handlers of the btn_ipc_* buttons, which return at once in
        /// SerialOrNetwork, and chooses the branch of the preset call, save and clear buttons. Only
        /// the two radio button handlers change it.
        /// </summary>
        private CameraMode CameraMode = CameraMode.SerialOrNetwork;
        #region 参数上传相关参数
        /// <summary>
        /// 数据总长度
        /// </summary>
        private long ProcParamDataLength = 0;

        /// <summary>
        /// 参数上传进度
        /// </summary>
        private int ProcParamUploadingProgress = 0;
        /// <summary>
        /// 参数上传次数
        /// </summary>
        private int uploadRestoryPlanCount = 4;
        /// <summary>
        /// 是否在上传数据
        /// </summary>
        private bool IsUploading = false;
        /// <summary>
        /// 上下发数据前最后一个序列号
        /// </summary>
        private int prevSubContolSerial = 0;
        /// <summary>
        /// 上下发数据当前包中序列号
        /// </summary>
        private int subContolSerial = 0;
        /// <summary>
        /// 语音跟踪下发数据
        /// </summary>
        private byte[] uploadData;
        /// <summary>
        /// Last text read from the IP address box. It is written to the model only when it differs
        /// from the model's value.
        /// </summary>
        private string _ipAddress;
        #endregion

        /// <summary>
        /// Uppercase hex digits. txt_cmd_PreviewTextInput upper-cases typed text before looking it
        /// up here, so lowercase hex is accepted too.
        /// </summary>
        private const string AllowedInputChars = "0123456789ABCDEF";


        /// <summary>
        /// InitializeComponent runs first because every later step touches named controls. The view
        /// model must exist before its CameraSettingModel is published to the parameter manager and
        /// before InitBinding uses it as a DataContext.
        /// </summary>
        public Camera(IPAddress ipaddr, EnumDeviceType deviceType = EnumDeviceType.DESKTOP)
        {
            InitializeComponent();
            DevIP = ipaddr;
            viewModel = new VoiceTrackViewModel(ipaddr, deviceType);
            // The entry is keyed by CurrentParamManager._demoip rather than by DevIP, so it goes
            // to whichever parameter manager is current when the view is built.
            ParamManagerCollection.DicParamManager[ParamManagerCollection.CurrentParamManager._demoip].CameraSetting = viewModel.CameraSettingModel;
            InitializeTimer();
            regEvents();
            BindData();
            InitBinding();
        }
        /// <summary>
        /// Sets the upload timeout interval and wires the ten ONVIF PTZ buttons to the shared press
        /// and release handlers. Each handler tells the buttons apart by name.
        /// </summary>
        private void InitializeTimer()
        {
            // System.Timers.Timer repeats by default, so while an upload waits for an
            // acknowledgement this fires every 50 s and each tick may resend a packet.
            myTimer.Interval = 50000;//command上传超时，单位毫秒
            listBtn = new List<Button>()
            {
                btn_ipc_left,
                btn_ipc_right,
                btn_ipc_up,
                btn_ipc_down,
                btn_ipc_left_up,
                btn_ipc_left_down,
                btn_ipc_right_up,
                btn_ipc_right_down,
                btn_ipc_zoom_in,
                btn_ipc_zoom_out
        };
            // Removing each handler before adding it keeps one subscription per button even if
            // this method runs more than once.
            foreach (var btn in listBtn)
            {
                btn.PreviewMouseLeftButtonDown -= Btn_PreviewMouseLeftButtonDown;
                btn.PreviewMouseLeftButtonUp -= Btn_PreviewMouseLeftButtonUp;
                btn.PreviewMouseLeftButtonDown += Btn_PreviewMouseLeftButtonDown;
                btn.PreviewMouseLeftButtonUp += Btn_PreviewMouseLeftButtonUp;
            }
        }
        /// <summary>
        /// Starts continuous ONVIF pan, tilt or zoom while a btn_ipc_* button is held;
        /// Btn_PreviewMouseLeftButtonUp stops it. It does nothing in SerialOrNetwork mode or with
        /// no camera selected, and shows an auto-closing error when the selected camera is offline.
        /// </summary>
        private void Btn_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.CameraMode == CameraMode.SerialOrNetwork)
            {
                return;
            }
            if (sender is not Button btn)
            {
                return;
            }
            PopupWindow pop = new PopupWindow();
            if (this.selectedIpc is null)
            {
                return;
            }
            if (this.selectedIpc.IsOnline == false)
            {
                pop.IsAutoClose = true;
                var msg = Application.Current.TryFindResource("CannotFindCameraInfo")!.ToString();
                pop.ShowMessage(msg!, EnumButtonStyle.OK, EnumMessageType.ERROR);
                return;
            }
            // Looked up directly here rather than through onvifContex, so pressing does not fill
            // the cache; the release handler fills it.
            var cameraContext =
              IPCManager.IpCameraContextsDic[IPAddress.Parse(this.selectedIpc.IP)];
            // Speeds are stored as percentages and scaled to the ONVIF range: a HorizontalSpeed of
            // 50 gives 0.5.
            float xspeed = this.selectedIpc.HorizontalSpeed / 100f;
            float yspeed = this.selectedIpc.VerticalSpeed / 100f;
            float zoomspeed = 0f;
            // The button name sets the sign of each axis and zeroes the unused one. For example,
            // btn_ipc_left_down with both speeds at 50 gives x = -0.5 and y = -0.5. A name
            // matching no case keeps both positive speeds and zero zoom.
            switch (btn.Name)
            {
                case "btn_ipc_left":
                    xspeed = xspeed * -1;
                    yspeed = yspeed * 0;
                    break;
                case "btn_ipc_right":
                    xspeed = xspeed * 1;
                    yspeed = yspeed * 0;
                    break;
                case "btn_ipc_up":
                    yspeed = yspeed * 1;
                    xspeed = xspeed * 0;
                    break;
                case "btn_ipc_down":
                    yspeed = yspeed * -1;
                    xspeed = xspeed * 0;
                    break;
                case "btn_ipc_left_up":
                    xspeed = xspeed * -1;
                    yspeed = yspeed * 1;
                    break;
                case "btn_ipc_left_down":
                    xspeed = xspeed * -1;
                    yspeed = yspeed * -1;
                    break;
                case "btn_ipc_right_up":
                    xspeed = xspeed * 1;
                    yspeed = yspeed * 1;
                    break;
                case "btn_ipc_right_down":
                    xspeed = xspeed * 1;
                    yspeed = yspeed * -1;
                    break;
                // Zoom buttons move at a fixed ±0.5 whatever the stored speeds, with pan and tilt
                // zeroed.
                case "btn_ipc_zoom_out":
                    xspeed = 0;
                    yspeed = 0;
                    zoomspeed = -0.5f;
                    break;
                case "btn_ipc_zoom_in":
                    zoomspeed = 0.5f;
                    xspeed = 0;
                    yspeed = 0;
                    break;
            }
            // The request is built on a worker task so the UI thread does not wait on the camera.
            // When zoomspeed is non-zero, only a zoom vector is sent and PanTilt is left null.
            Task.Factory.StartNew(() =>
          {
              try
              {
                  var ptzClient = cameraContext.PTZClient;
                  //Z轴变倍运动
                  if (zoomspeed != 0)
                  {
                      // "PT1M0S" is an ISO 8601 duration of one minute, passed as the move's
                      // timeout.
                      ptzClient.ContinuousMoveAsync(
                      cameraContext.ProfileToken,
                      new SharpOnvifClient.PTZ.PTZSpeed()
                      {
                          PanTilt = null,
                          Zoom = new Vector1D() { x = zoomspeed }
                      }, "PT1M0S");
                  }
                  else//X轴Y轴平移运动
                      ptzClient.ContinuousMoveAsync(
                      cameraContext.ProfileToken,
                      new SharpOnvifClient.PTZ.PTZSpeed()
                      {
                          PanTilt = new Vector2D() { x = xspeed, y = yspeed },
                          Zoom = new Vector1D() { x = zoomspeed }
                      }, "PT1M0S");
              }
              catch
              {
              }
          });
        }

        /// <summary>
        /// Halts ONVIF motion when any btn_ipc_* button is released. Any exception, including a
        /// missing dictionary key for the selected camera, is swallowed.
        /// </summary>
        private void Btn_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (this.CameraMode == CameraMode.SerialOrNetwork)
                {
                    return;
                }
                // Fills the context cache from the selected camera the first time a release
                // happens after a selection.
                if (this.onvifContex is null)
                {
                    if (this.selectedIpc is not null)
                    {
                        this.onvifContex = IPCManager.IpCameraContextsDic[IPAddress.Parse(this.selectedIpc.IP)];
                    }
                }
                if (this.onvifContex is null)
                {
                    return;
                }
                if (this.onvifContex.PTZClient is null)
                {
                    return;
                }
                var ptzClient = this.onvifContex.PTZClient;
                // The profile token is read from the dictionary again rather than from
                // onvifContex, so it comes from the currently selected camera's entry.
                var profileToken = IPCManager.IpCameraContextsDic[IPAddress.Parse(this.selectedIpc!.IP)].ProfileToken;
                //停止z轴平移
                ptzClient.StopAsync(profileToken, true, true);
                //停止x y轴平移
                ptzClient.StopAsync(profileToken, false, true);
            }
            catch { }
        }
        private void BindData()
        {
            System.Collections.Generic.Dictionary<int, string> dictionary = new System.Collections.Generic.Dictionary<int, string>();
            int num = 0;
            while (num <= DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALINPUTNUM)
            {
                dictionary.Add(num, (num + 1).ToString());
                num++;
            }
        }
        /// <summary>
        /// Subscribes to the device message manager for DevIP: VoiceTrackGetted fills the
        /// voice-tracking model and VoiceTrackSetRES drives the paged upload. It also attaches the
        /// timer tick and the device-path PTZ buttons, whose presses send a start command and whose
        /// releases send a matching stop.
        /// </summary>
        private void regEvents()
        {
            //注册语音跟踪模块命令下发回调
            HelperCollection.DicMsgManager[DevIP].VoiceTrackGetted += LT_VoiceTrackGet;
            HelperCollection.DicMsgManager[DevIP].VoiceTrackSetRES += Camera_VoiceTrackSetRES;
            //注册摄像机上下发物理超时定时器
            myTimer.Elapsed += MyTimer_Elapsed;
            btn_left.PreviewMouseLeftButtonDown += btn_left_PreviewMouseLeftButtonDown;
            btn_right.PreviewMouseLeftButtonDown += btn_right_PreviewMouseLeftButtonDown;
            btn_up.PreviewMouseLeftButtonDown += btn_up_PreviewMouseLeftButtonDown;
            btn_down.PreviewMouseLeftButtonDown += btn_down_PreviewMouseLeftButtonDown;
            btn_left_up.PreviewMouseLeftButtonDown += btn_left_up_PreviewMouseLeftButtonDown;
            btn_left_down.PreviewMouseLeftButtonDown += btn_left_down_PreviewMouseLeftButtonDown;
            btn_right_up.PreviewMouseLeftButtonDown += btn_right_up_PreviewMouseLeftButtonDown;
            btn_right_down.PreviewMouseLeftButtonDown += btn_right_down_PreviewMouseLeftButtonDown;

            // All eight direction buttons share one release handler that sends a single direction
            // stop.
            btn_left.PreviewMouseLeftButtonUp += btn_direction_PreviewMouseLeftButtonUp;
            btn_right.PreviewMouseLeftButtonUp += btn_direction_PreviewMouseLeftButtonUp;
            btn_up.PreviewMouseLeftButtonUp += btn_direction_PreviewMouseLeftButtonUp;
            btn_down.PreviewMouseLeftButtonUp += btn_direction_PreviewMouseLeftButtonUp;
            btn_left_up.PreviewMouseLeftButtonUp += btn_direction_PreviewMouseLeftButtonUp;
            btn_left_down.PreviewMouseLeftButtonUp += btn_direction_PreviewMouseLeftButtonUp;
            btn_right_up.PreviewMouseLeftButtonUp += btn_direction_PreviewMouseLeftButtonUp;
            btn_right_down.PreviewMouseLeftButtonUp += btn_direction_PreviewMouseLeftButtonUp;

            btn_zoom_in.PreviewMouseLeftButtonDown += Btn_zoom_in_PreviewMouseLeftButtonDown;
            btn_zoom_out.PreviewMouseLeftButtonDown += Btn_zoom_out_PreviewMouseLeftButtonDown;
            btn_apear_big.PreviewMouseLeftButtonDown += Btn_apear_big_PreviewMouseLeftButtonDown;
            btn_apear_small.PreviewMouseLeftButtonDown += Btn_apear_small_PreviewMouseLeftButtonDown;
            btn_focus_far.PreviewMouseLeftButtonDown += btn_focus_far_PreviewMouseLeftButtonDown;
            btn_focus_near.PreviewMouseLeftButtonDown += btn_focus_near_PreviewMouseLeftButtonDown;
            // Zoom in and zoom out share this release handler, so both send PTZ_STOP_ZOOM.
            btn_zoom_in.PreviewMouseLeftButtonUp += Btn_zoom_in_PreviewMouseLeftButtonUp;//放大UP
            btn_zoom_out.PreviewMouseLeftButtonUp += Btn_zoom_in_PreviewMouseLeftButtonUp;
            // Focus far and near share one release handler, so both send PTZ_STOP_FOCUS.
            btn_focus_far.PreviewMouseLeftButtonUp += btn_focus_far_PreviewMouseLeftButtonUp;
            btn_focus_near.PreviewMouseLeftButtonUp += btn_focus_far_PreviewMouseLeftButtonUp;


            // Both iris buttons release into PTZ_STOP_ACTION, which under VISCA sends nothing (see
            // exPTZProcess).
            btn_apear_big.PreviewMouseLeftButtonUp += btn_apear_PreviewMouseLeftButtonUp;
            btn_apear_small.PreviewMouseLeftButtonUp += btn_apear_PreviewMouseLeftButtonUp;

        }

        /// <summary>
        /// Iris release; the stop sent depends on the PTZ protocol chosen in exPTZProcess.
        /// </summary>
        private void btn_apear_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            exPTZProcess(
                Enum_PTZCMDType.PTZ_STOP_ACTION);
        }

        /// <summary>
        /// Focus release for both focus buttons.
        /// </summary>
        private void btn_focus_far_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            exPTZProcess(
               Enum_PTZCMDType.PTZ_STOP_FOCUS);
        }

        /// <summary>
        /// Zoom release for both zoom buttons.
        /// </summary>
        private void Btn_zoom_in_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            exPTZProcess(
               Enum_PTZCMDType.PTZ_STOP_ZOOM);
        }

        /// <summary>
        /// Each device-path press handler sends the start command for one motion type through
        /// setIpcCameraPtzAction.
        /// </summary>
        private void btn_focus_near_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            setIpcCameraPtzAction(
              Enum_PTZCMDType.PTZ_FOCUS_NEAR);
        }

        private void btn_focus_far_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            setIpcCameraPtzAction(
               Enum_PTZCMDType.PTZ_FOCUS_FAR);
        }

        private void Btn_apear_small_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            setIpcCameraPtzAction(
                 Enum_PTZCMDType.PTZ_APER_SMALL);
        }
        private void Btn_apear_big_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            setIpcCameraPtzAction(
                 Enum_PTZCMDType.PTZ_APER_BIG);
        }

        private void Btn_zoom_out_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            setIpcCameraPtzAction(
                Enum_PTZCMDType.PTZ_ZOOM_OUT);
        }

        private void Btn_zoom_in_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            setIpcCameraPtzAction(
               Enum_PTZCMDType.PTZ_ZOOM_IN);
        }

        /// <summary>
        /// Direction release; stopPtzDir picks the stop type from the protocol.
        /// </summary>
        private void btn_direction_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            stopPtzDir();
        }

        private void btn_left_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            setIpcCameraPtzAction(
             Enum_PTZCMDType.PTZ_DIR_LEFT);
        }

        private void btn_right_down_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            setIpcCameraPtzAction(
               Enum_PTZCMDType.PTZ_DIR_DOWN_RIGHT);
        }

        private void btn_right_up_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            setIpcCameraPtzAction(
               Enum_PTZCMDType.PTZ_DIR_UP_RIGHT);
        }

        private void btn_left_down_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            setIpcCameraPtzAction(
              Enum_PTZCMDType.PTZ_DIR_DOWN_LEFT);
        }

        private void btn_left_up_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// Returns the token of the first media profile the camera reports. Any failure, including
        /// an empty profile list making First throw, gives null.
        /// </summary>
        private async Task<string?> GetProfileTokenAsync(SharpOnvifClient.Media.MediaClient mediaClient)
        {
            try
            {
                var getProfilesResponse = await mediaClient.GetProfilesAsync();
                var profile = getProfilesResponse.Profiles.First();
                var profileToken = profile.token;
                return profileToken;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        private void btn_down_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            setIpcCameraPtzAction(
                Enum_PTZCMDType.PTZ_DIR_DOWN);
        }
        private void btn_up_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            setIpcCameraPtzAction(
             Enum_PTZCMDType.PTZ_DIR_UP);
        }
        private void btn_right_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            setIpcCameraPtzAction(
                Enum_PTZCMDType.PTZ_DIR_RIGHT);
        }


        /// <summary>
        /// 摄像机控制方法
        /// </summary>
        private void setIpcCameraPtzAction(Enum_PTZCMDType type)
        {
            // FillAudioStruct builds the control struct for this command type from the camera
            // settings. CtlPTZ sends it to the address DevManager gives for DevIP. Failures are
            // ignored, so a press that fails to send shows nothing.
            try
            {
                tag_camctrl content = (tag_camctrl)viewModel.CameraSettingModel.FillAudioStruct(type);
                CmdManager.CtlPTZ(DevIP, DevManager.GetDevIP(DevIP), type, content);
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Sends the stop for a direction release. VISCA uses its own PTZ_STOP_DIR type; every
        /// other protocol value sends the generic PTZ_STOP_ACTION.
        /// </summary>
        private void stopPtzDir()
        {
            switch (viewModel.CameraSettingModel.PtzProtocolType)
            {
                case Enum_PtzProtocolType.VISCA:
                    {
                        tag_camctrl contentPTZCMD = (tag_camctrl)viewModel.CameraSettingModel.FillAudioStruct(Enum_PTZCMDType.PTZ_STOP_DIR);
                        CmdManager.StopCtlPTZ(DevIP, DevManager.GetDevIP(DevIP), Enum_PTZCMDType.PTZ_STOP_DIR, contentPTZCMD);
                    }
                    break;
                default:
                    {
                        tag_camctrl contentPTZCMD = (tag_camctrl)viewModel.CameraSettingModel.FillAudioStruct(Enum_PTZCMDType.PTZ_STOP_ACTION);
                        CmdManager.StopCtlPTZ(DevIP, DevManager.GetDevIP(DevIP), Enum_PTZCMDType.PTZ_STOP_ACTION, contentPTZCMD);
                    }
                    break;
            }
        }

        /// <summary>
        /// Sends the stop for a zoom, focus or iris release; type names which release it is.
        /// </summary>
        private void exPTZProcess(Enum_PTZCMDType type)
        {
            // Pelco-P, Pelco-D and CUSTOM use this generic stop for every release. Under VISCA only
            // focus and zoom releases send anything: their own type replaces opttype. An iris
            // release therefore sends no stop under VISCA.
            tag_camctrl content = (tag_camctrl)viewModel.CameraSettingModel.FillAudioStruct(Enum_PTZCMDType.PTZ_STOP_ACTION);

            // A protocol value matching none of these cases sends nothing.
            switch (viewModel.CameraSettingModel.PtzProtocolType)
            {
                case Enum_PtzProtocolType.CUSTOM:
                case Enum_PtzProtocolType.PELCO_P:
                case Enum_PtzProtocolType.PELCO_D:
                    CmdManager.StopCtlPTZ(DevIP, DevManager.GetDevIP(DevIP), Enum_PTZCMDType.PTZ_STOP_ACTION, content);
                    break;
                case Enum_PtzProtocolType.VISCA:
                    switch (type)
                    {
                        case Enum_PTZCMDType.PTZ_STOP_FOCUS:
                        case Enum_PTZCMDType.PTZ_STOP_ZOOM:
                            {
                                content.opttype = (byte)type;
                                CmdManager.StopCtlPTZ(DevIP, DevManager.GetDevIP(DevIP), type, content);
                            }
                            break;
                    }
                    break;
            }
        }


        #region 摄像机控制方法
        /// <summary>
        /// Loads parameters the device reports into the voice-tracking model; parse errors in
        /// FillParam are ignored and the model keeps what it had.
        /// </summary>
        private void LT_VoiceTrackGet(object sender, NetEventArgs e)
        {
            try
            {
                this.viewModel.VoiceTrackModel.FillParam(e.obj);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Despite its name, this hides gridMask and stops the upload timer. It goes through the
        /// dispatcher because it is also called from the timer tick, which runs off the UI thread.
        /// </summary>
        private void ShowBusyIndicator()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                gridMask.Visibility = Visibility.Collapsed;
                myTimer.Stop();
            }));
        }

        /// <summary>
        /// Binds the settings grid to the camera settings model and the list to the shared
        /// IPCManager.IpCameras collection. Clearing that collection during discovery therefore
        /// empties the list on screen.
        /// </summary>
        private void InitBinding()
        {
            grid_camera_setting.DataContext = viewModel.CameraSettingModel;
            ipc_List.ItemsSource = IPCManager.IpCameras;
        }

        private void txt_cmd_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
        }

        /// <summary>
        /// Swallows the space key so spaces never reach the command box; every other character goes
        /// through the hex filter in PreviewTextInput.
        /// </summary>
        private void txt_cmd_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        private void txt_cmd_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // IndexOf on an empty string returns 0, so empty text needs its own test.
            // Multi-character text passes only as a contiguous run of the hex string: "AB" is
            // found at index 10 and accepted, "AC" is not found and rejected.
            if (AllowedInputChars.IndexOf(e.Text.ToUpper()) < 0 || string.IsNullOrEmpty(e.Text))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Serializes the current voice-tracking model into a tag_camtrack byte image and starts
        /// the paged upload with it.
        /// </summary>
        private void btn_VoiceTrackSave_Click(object sender, RoutedEventArgs e)
        {
            tag_camtrack content = (tag_camtrack)viewModel.VoiceTrackModel.FillAudioStruct();
            UploadData(DataPack.ToBytes(content));
        }

        private void cbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void btn_SendCameraCmd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                tag_cameracmd cmd = new tag_cameracmd(0);
                cmd.nserial = 0;
                byte[] data = new byte[0];
                // The command is capped at 32 bytes before copying into cmd.cmd; with the empty
                // array here, cmdLength is 0 and nothing is copied.
                int length = data.Length < 32 ? data.Length : 32;
                cmd.cmdLength = (byte)length;
                Array.ConstrainedCopy(data, 0, cmd.cmd, 0, length);
                CmdManager.SendCameraCmd(DevIP, DevManager.GetDevIP(DevIP), cmd);
            }
            catch (Exception ex)
            {
                // A send failure is reported through the device message manager rather than
                // through a popup.
                MessageEventArgs msg = new MessageEventArgs
                {
                    msg = ex.Message,
                    buttonStyle = EnumButtonStyle.OK,
                    messageType = EnumMessageType.ERROR
                };
                HelperCollection.DicMsgManager[DevIP].MsgNotify(msg);
            }
        }

        /// <summary>  
        /// 延迟计时器事件。  
        /// </summary>  
        /// <param name="sender">事件源。</param>  
        /// <param name="e">包含事件数据的 ElapsedEventArgs 对象。</param>  
        private void MyTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The tick does nothing when the packet last sent differs from the one the device
            // asked for next. That happens when UploadVoiceTrackData returned before sending and
            // so before updating subContolSerial.
            if (prevSubContolSerial != subContolSerial)
            {
                return;
            }
            // Resends the packet still waiting for an acknowledgement. With the count at 4, ticks
            // one to four resend and the fifth gives up, about 250 s after the last
            // acknowledgement.
            if (uploadRestoryPlanCount > 0)
            {
                UploadVoiceTrackData(prevSubContolSerial);
                uploadRestoryPlanCount--;
            }
            else
            {
                // On giving up, the count is reset for the next upload, the mask is hidden and the
                // device message manager raises its upload timeout.
                myTimer.Stop();
                uploadRestoryPlanCount = 4;
                ShowBusyIndicator();
                HelperCollection.DicMsgManager[DevIP].RaiseUploadTimeOut();
            }
        }

        /// <summary>
        /// 语音跟踪校准保存回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Camera_VoiceTrackSetRES(object sender, NetEventArgs e)
        {
            try
            {
                // Every acknowledgement restores the full number of resends for the next packet.
                uploadRestoryPlanCount = 4;
                // e.obj holds the serial the device acknowledged; an acknowledgement of "0" sends
                // packet 1. Text that does not parse as an int shows the calibration save error,
                // and no further packet is sent.
                int res = int.Parse(e.obj.ToString());
                prevSubContolSerial = res + 1;
                UploadVoiceTrackData(prevSubContolSerial);
            }
            catch (Exception ex)
            {
                MessageEventArgs msg = new MessageEventArgs
                {
                    msg = "校准保存失败!",
                    buttonStyle = EnumButtonStyle.OK,
                    messageType = EnumMessageType.ERROR
                };
                HelperCollection.DicMsgManager[DevIP].MsgNotify(msg);
            }
        }

        /// <summary>
        /// 上传摄像机数据,分包调用发送函数
        /// </summary>
        private void UploadVoiceTrackData(int serialNum)
        {
            // Packets are 1008 bytes. For 2500 bytes, pageCount = ceil(2500 / 1008) = 3 and tail =
            // 484, so packets 0 and 1 carry 1008 bytes and packet 2 carries 484. For 2016 bytes,
            // tail is 0 and the last packet is full.
            int count = 1008;
            int pageCount = (int)Math.Ceiling((uploadData.Length / (count * 1.0)));
            int tail = (uploadData.Length % count);

            // Serials at or past the last packet send nothing and leave subContolSerial unchanged.
            // With empty data pageCount is 0, so even packet 0 returns here.
            if (serialNum >= pageCount)
            {
                return;
            }
            byte[] buf = null;
            // Only the final packet of a length that is not a multiple of 1008 is shorter.
            if (tail > 0 && serialNum == pageCount - 1)
            {
                buf = new byte[tail]; Array.ConstrainedCopy(uploadData, serialNum * count, buf, 0, tail);
            }
            else
            {
                buf = new byte[count];
                Array.ConstrainedCopy(uploadData, serialNum * count, buf, 0, count);
            }
            // Without a device address the upload is abandoned the same way as a timeout: resend
            // count reset, timer stopped, timeout raised, mask hidden.
            if (DevManager.GetDevIP(DevIP) == null)
            {
                uploadRestoryPlanCount = 4;
                myTimer.Stop();
                HelperCollection.DicMsgManager[DevIP].RaiseUploadTimeOut();
                ShowBusyIndicator();
                return;
            }
            CmdManager.UploadVoiceTarckData(DevIP, DevManager.GetDevIP(DevIP), serialNum, buf, pageCount);
            // Progress is the share of packets sent, counted from zero. With 3 packets, serials 0,
            // 1 and 2 give 0, 50 and 100. A single packet gives 100 at once.
            ProcParamUploadingProgress = pageCount > 1 ? (int)(((double)serialNum / ((double)pageCount - 1) * 100)) : 100;
            // Records which packet is outstanding, so the timer tick compares it with the serial
            // the device asked for.
            subContolSerial = serialNum;
            // Reaching 100 after sending the last packet ends the upload without waiting for its
            // acknowledgement; the timer stops and the mask is hidden on the UI thread.
            if (ProcParamUploadingProgress == 100)
            {
                IsUploading = false;
                myTimer.Stop();
                Dispatcher.BeginInvoke(new Action(() => gridMask.Visibility = Visibility.Collapsed));
                ProcParamUploadingProgress = 0;
            }
        }


        /// <summary>
        /// 上传摄像机数据入口
        /// </summary>
        /// <param name="data"></param>
        public void UploadData(byte[] data)
        {
            // The data is copied into uploadData, so later changes to the caller's array do not
            // alter resent packets. A null array fails here and shows "数据错误!" without starting an
            // upload.
            try
            {
                uploadData = new byte[data.Length];
                Array.ConstrainedCopy(data, 0, uploadData, 0, data.Length);
            }
            catch (Exception e)
            {
                MessageEventArgs msg = new MessageEventArgs
                {
                    msg = "数据错误!",
                    buttonStyle = EnumButtonStyle.OK,
                    messageType = EnumMessageType.ERROR
                };
                HelperCollection.DicMsgManager[DevIP].MsgNotify(msg);
                return;
            }
            // The mask stays up until the last packet is sent, the upload times out or no device
            // address is found.
            gridMask.Visibility = Visibility.Visible;
            // Resets the expected serial so the first tick compares against packet 0.
            prevSubContolSerial = 0;
            IsUploading = true;
            // The timer is started before the first send, so a single-packet upload that ends
            // at once leaves it stopped. It covers the wait for each acknowledgement.
            myTimer.Start();
            UploadVoiceTrackData(0);
        }


        #endregion

        private void cbox_preset_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void txt_ipaddress_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            this._ipAddress = ((sender as System.Windows.Controls.TextBox)!).Text;
            // Writing only when the text differs keeps the bound property from being assigned the
            // same value again.
            if (viewModel.CameraSettingModel.Ipaddre != _ipAddress)
            {
                viewModel.CameraSettingModel.Ipaddre = _ipAddress;
            }
        }

        private void txt_port_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            ushort port;
            // The text must parse as a 16-bit unsigned port: "8080" is stored, while "", "abc" or
            // "70000" fail and the model keeps its previous port.
            bool bt = ushort.TryParse(((sender as System.Windows.Controls.TextBox)!).Text, out port);
            if (bt)
            {
                if (viewModel.CameraSettingModel.Port != port)
                {
                    viewModel.CameraSettingModel.Port = port;
                }
            }
        }

        /// <summary>
        /// The button sits in a camera row, so its DataContext is that row's IpCamera. An online
        /// camera gets a warning and no dialog. Otherwise a modal login runs, and on success the
        /// button text and colours change to the logged-in style.
        /// </summary>
        private void btn_Login_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            if (btn!.DataContext is not IpCamera ipc)
            {
                return;
            }
            if (ipc.IsOnline)
            {
                PopupWindow popup = new PopupWindow();
                var msg = Application.Current.TryFindResource("IpcLoginWarning")!.ToString();
                popup.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                popup.ShowMessage(msg, DSP.Protocol.EnumButtonStyle.OK, DSP.Protocol.EnumMessageType.WARNING);
            }
            else
            {
                DSP.View.IpcDialogs.wnd_ipcLogin wnd_login
                    = new DSP.View.IpcDialogs.wnd_ipcLogin(ipc);
                wnd_login.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                wnd_login.ShowDialog();
                if (wnd_login.DialogResult == true)
                {
                    btn.Content = Application.Current.TryFindResource("IpcLoggedIn")!.ToString();
                    btn.Foreground = new SolidColorBrush(Colors.White);
                    btn.Background = new SolidColorBrush(Color.FromRgb(6, 190, 250));
                }
            }
        }

        private void btn_SetNetwork_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button btn)
            {
                if (btn.DataContext is not IpCamera ipc)
                {
                    return;
                }
                if (ipc.IsOnline)
                {
                    // async void: the click returns while the dialog and the network request run;
                    // errors are handled inside SetNetworkAsync.
                    SetNetworkAsync(ipc);
                }
                else
                {
                    PopupWindow popup = new PopupWindow();
                    popup.IsAutoClose = true;
                    var msg = Application.Current.TryFindResource("CannotFindCameraInfo")!.ToString();
                    popup.ShowMessage(msg, DSP.Protocol.EnumButtonStyle.OK, DSP.Protocol.EnumMessageType.ERROR);
                    return;
                }
            }
        }

        /// <summary>
        /// 配置IPC网络的方法
        /// </summary>
        /// <param name="ipcCamera"></param>
        public async void SetNetworkAsync(IpCamera ipcCamera)
        {
            try
            {
                // The context of ipcCamera itself is used, whichever camera was fetched last.
                var ipcContext = IPCManager.IpCameraContextsDic[IPAddress.Parse(ipcCamera.IP)];
                DSP.View.IpcDialogs.IpcNetworkInterfaceSetting wnd_networkSetting
                    = new DSP.View.IpcDialogs.IpcNetworkInterfaceSetting(ipcCamera);
                wnd_networkSetting.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                wnd_networkSetting.ShowDialog();
                if (wnd_networkSetting.DialogResult == true)
                {
                    // The dialog supplies the configuration; the flags below are forced on before
                    // sending it.
                    var networkInterfaceSetConfiguration = wnd_networkSetting.NetworkInterfaceConfiguration;
                    var deviceClient = ipcContext.DeviceClient;
                    // The ...Specified flags tell the XML serializer to include the matching
                    // optional elements, so Enabled and the IPv4 Enabled and DHCP values are
                    // written into the request.
                    networkInterfaceSetConfiguration.Enabled = true;
                    networkInterfaceSetConfiguration.EnabledSpecified = true;
                    networkInterfaceSetConfiguration.IPv4.DHCPSpecified = true;
                    networkInterfaceSetConfiguration.IPv4.EnabledSpecified = true;
                    var isSaved
                        = await deviceClient.SetNetworkInterfacesAsync(
                            ipcContext.InterFaceToken,
                            networkInterfaceSetConfiguration);

                    // After the change, every camera is rediscovered and the lists rebuilt rather
                    // than this camera being updated in place.
                    RefreshCameraInfoAsync();
                }
            }
            catch (Exception ex)
            {
                // A timeout also triggers rediscovery; any other exception is ignored without a
                // message.
                if (ex is TimeoutException)
                {
                    RefreshCameraInfoAsync();
                }
            }
        }

        /// <summary>
        /// Shows the search mask and an indeterminate spinner before discovery starts;
        /// RefreshCameraInfoAsync hides both when it ends.
        /// </summary>
        private void btn_SearchCamera_Click(object sender, RoutedEventArgs e)
        {
            this.searchGridMask.Visibility = Visibility.Visible;
            this.progressRing.IsIndeterminate = true;
            RefreshCameraInfoAsync();
        }

        /// <summary>
        /// 刷新摄像机信息
        /// </summary>
        public async void RefreshCameraInfoAsync()
        {
            try
            {
                // Both shared collections are emptied before discovery, and the selection and
                // cached context are dropped with them, so no handler keeps using an entry that no
                // longer exists.
                IPCManager.IpCameras.Clear();
                IPCManager.IpCameraContextsDic.Clear();
                this.selectedIpc = null;
                this.onvifContex = null;
                // Awaited from the UI thread, so the code after it also runs on the UI thread and
                // may touch the controls.
                await IPCManager.DiscoverOnvifDevices();
                // The search mask is hidden once discovery completes or throws.
                this.progressRing.IsIndeterminate = false;
                this.searchGridMask.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                this.progressRing.IsIndeterminate = false;
                this.searchGridMask.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Selecting a camera makes it the DataContext of the whole view and of IPCameraSetting,
        /// which the ONVIF preset binding relies on. A cleared selection is ignored, so selectedIpc
        /// keeps the last camera.
        /// </summary>
        private void ipc_List_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var lb = sender as ListBox;
            if (lb!.SelectedItem is not null)
            {
                if (lb.SelectedItem is IpCamera ipc)
                {
                    this.selectedIpc = ipc;
                    DataContext = ipc;
                    IPCameraSetting.DataContext = ipc;
                    // Drops the cached context so the next handler looks up the newly selected
                    // camera.
                    this.onvifContex = null;
                }
            }
        }

        /// <summary>
        /// Switches to ONVIF mode: shows the camera list, unchecks the other radio button and swaps
        /// in the IP camera settings panel. Each control is null-checked, so the handler also works
        /// if it runs before every named element exists.
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            this.CameraMode = CameraMode.Onvif;

            if (this.IPC_listGrid is not null)
                this.IPC_listGrid.Visibility = Visibility.Visible;
            if (this.IpAddressCheckBtn is not null)
            {
                this.IpAddressCheckBtn.IsChecked = false;
            }
            if (this.DeviceCameraSetting is not null)
            {
                this.DeviceCameraSetting.Visibility = Visibility.Collapsed;
            }
            if (this.IPCameraSetting is not null)
            {
                this.IPCameraSetting.Visibility = Visibility.Visible;
            }
            if (this.cbox_preset is not null)
            {
                // No Source is set, so "PtzPresets" resolves against the combo box's inherited
                // DataContext, the IpCamera set in ipc_List_SelectionChanged, and items show their
                // Name.
                Binding binding = new Binding();
                binding.Path = new PropertyPath("PtzPresets");
                binding.Mode = BindingMode.OneWay;
                cbox_preset.SetBinding(ItemsControl.ItemsSourceProperty, binding);
                this.cbox_preset.DisplayMemberPath = "Name";
            }
        }

        /// <summary>
        /// Switches to device-relayed mode and undoes the ONVIF layout. Clearing the list selection
        /// raises SelectionChanged with no item, which leaves selectedIpc unchanged.
        /// </summary>
        private void RadioButton_Checked_1(object sender, RoutedEventArgs e)
        {
            this.CameraMode = CameraMode.SerialOrNetwork;

            if (this.IPC_listGrid is not null)
            {
                this.ipc_List.SelectedIndex = -1;
                this.IPC_listGrid.Visibility = Visibility.Hidden;
            }

            if (this.onvifCheckBtn is not null)
            {
                this.onvifCheckBtn.IsChecked = false;
            }
            if (this.DeviceCameraSetting is not null)
            {
                this.DeviceCameraSetting.Visibility = Visibility.Visible;
            }
            if (this.IPCameraSetting is not null)
            {
                this.IPCameraSetting.Visibility = Visibility.Collapsed;
            }
            if (this.cbox_preset is not null)
            {

                // Presets here come from a fixed EnumCameraPresetClass list rather than from a
                // camera. Items show Value, and SelectedValue yields Key, which SetPreset casts to
                // int.
                Binding binding = new Binding();
                binding.Path = new PropertyPath("ComProtocalPresetLsit");
                binding.Source = new EnumCameraPresetClass();
                binding.Mode = BindingMode.OneWay;
                cbox_preset.SetBinding(ItemsControl.ItemsSourceProperty, binding);
                this.cbox_preset.DisplayMemberPath = "Value";
                this.cbox_preset.SelectedValuePath = "Key";
            }
        }

        /// <summary>
        /// Recalls the preset picked in cbox_preset. In ONVIF mode it goes to the preset's token on
        /// the camera. In device mode it sends PTZ_PRESET_LOAD with the selected key.
        /// </summary>
        private void btn_preset_call_Click(object sender, RoutedEventArgs e)
        {
            switch (this.CameraMode)
            {
                case CameraMode.Onvif:
                    // Only this preset handler reports an offline camera; the save and clear
                    // handlers return silently or skip the check.
                    if (this.onvifContex is null)
                    {
                        if (this.selectedIpc is not null)
                        {
                            if (!this.selectedIpc.IsOnline)
                            {
                                PopupWindow popup = new PopupWindow();
                                var msg = Application.Current.TryFindResource("CannotFindCameraInfo")!.ToString();
                                popup.IsAutoClose = true;
                                popup.ShowMessage(msg!, DSP.Protocol.EnumButtonStyle.OK, DSP.Protocol.EnumMessageType.ERROR);
                                return;
                            }
                            this.onvifContex = IPCManager.IpCameraContextsDic[IPAddress.Parse(this.selectedIpc.IP)];
                        }
                    }
                    if (this.onvifContex is null)
                    {
                        return;
                    }
                    var ptzClient = this.onvifContex.PTZClient;
                    if (ptzClient is null)
                    {
                        return;
                    }
                    // In ONVIF mode the items are PtzPresetNode objects from the camera binding;
                    // any other item type is treated as no selection.
                    var presetNode = this.cbox_preset.SelectedItem as PtzPresetNode;
                    if (presetNode is null)
                    {
                        return;
                    }
                    GotoPresetAsync(ptzClient, this.onvifContex.ProfileToken, presetNode.Token);
                    break;
                case CameraMode.SerialOrNetwork:
                    this.SetPreset(Enum_PTZCMDType.PTZ_PRESET_LOAD);
                    break;
            }
        }

        /// <summary>
        /// 去到摄像机的预置位
        /// </summary>
        private async void GotoPresetAsync(PTZClient ptzClient, string profileToken, string presetToken)
        {
            // Moves at the camera's default speed because PTZSpeed is empty. The profile token is
            // read from onvifContex, not from the profileToken argument, and any failure is
            // ignored.
            try
            {
                await ptzClient.GotoPresetAsync(this.onvifContex!.ProfileToken, presetToken, new PTZSpeed());
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Stores the camera's current position under the node's name and token, then re-reads the
        /// camera's presets. A failed store is ignored and the re-read still runs.
        /// </summary>
        public async Task SetPresetAsync(PTZClient ptzClient, string token, PtzPresetNode node)
        {
            try
            {
                await ptzClient.SetPresetAsync(new SetPresetRequest()
                {
                    ProfileToken = token,
                    PresetName = node.Name,
                    PresetToken = node.Token
                });
            }
            catch (Exception ex)
            {
            }
            // The merge with the camera's list is posted to the dispatcher because the
            // continuation may run off the UI thread while PtzPresets feeds a binding.
            _ = await ptzClient.GetPresetsAsync(this.onvifContex!.ProfileToken).ContinueWith(async t =>
            {
                var presets = await t;
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    foreach (var preset in presets.Preset)
                    {
                        // With at most 16 reported presets, each one updates the entry with the
                        // same token, or is appended when none matches. For example, a camera
                        // reporting tokens "1", "2", "3" against a list holding "1" and "2"
                        // renames those two in place and appends "3" with Index 2. Entries the
                        // camera no longer reports are not removed.
                        if (presets.Preset.Count() <= 16)
                        {
                            bool finded = false;
                            for (int i = 0; i < this.selectedIpc!.PtzPresets.Count; i++)
                            {
                                if (this.selectedIpc.PtzPresets[i].Token == preset.token)
                                {
                                    this.selectedIpc.PtzPresets[i].Name = preset.Name;
                                    this.selectedIpc.PtzPresets[i].Token = preset.token;
                                    this.selectedIpc.PtzPresets[i].Index = i;
                                    finded = true;
                                    break;
                                }
                            }
                            if (!finded)
                            {
                                this.selectedIpc.PtzPresets.Add(new PtzPresetNode()
                                {
                                    Name = preset.Name,
                                    Token = preset.token,
                                    Index = this.selectedIpc.PtzPresets.Count()
                                });
                            }
                        }
                        else
                        {
                            //超出16个则不再增加
                            for (int i = 0; i < presets.Preset.Count(); i++)
                            {
                                // With more than 16 presets, entries are overwritten by position
                                // rather than matched by token.
                                this.selectedIpc!.PtzPresets[i].Name = presets.Preset[i].Name;
                                this.selectedIpc.PtzPresets[i].Token = presets.Preset[i].token;
                                this.selectedIpc.PtzPresets[i].Index = i;
                            }
                        }
                    }
                }));
            });
        }


        /// <summary>
        /// Saves the current position to the preset chosen in cbox_preset: an ONVIF SetPreset in
        /// ONVIF mode, PTZ_PRESET_CONF through the device otherwise. SetPresetAsync is not awaited,
        /// so the click returns before the camera answers.
        /// </summary>
        private async void btn_preset_save_Click(object sender, RoutedEventArgs e)
        {
            switch (this.CameraMode)
            {
                case CameraMode.Onvif:
                    if (this.onvifContex is null)
                    {
                        if (this.selectedIpc is not null)
                        {
                            if (!this.selectedIpc.IsOnline)
                            {
                                return;
                            }
                            this.onvifContex = IPCManager.IpCameraContextsDic[IPAddress.Parse(this.selectedIpc.IP)];
                        }

                    }
                    if (this.onvifContex is null)
                    {
                        return;
                    }
                    var ptzClient = this.onvifContex.PTZClient;
                    if (ptzClient is null)
                    {
                        return;
                    }
                    var profileToken = this.onvifContex.ProfileToken;
                    var presetToken = this.cbox_preset.SelectedItem as PtzPresetNode;
                    if (presetToken is null)
                    {
                        return;
                    }
                    SetPresetAsync(ptzClient, profileToken, presetToken);
                    break;
                case CameraMode.SerialOrNetwork:
                    this.SetPreset(Enum_PTZCMDType.PTZ_PRESET_CONF);
                    break;
            }
        }

        /// <summary>
        /// 获取摄像机的预置位
        /// </summary>
        /// <param name="token"></param>
        public async void GetPresetAsync(PTZClient ptzClient, string token)
        {
            // Resolves the cached context the same way as the button handlers; an offline camera
            // ends the call. The query itself uses the ptzClient and token passed in.
            if (this.onvifContex is null && this.selectedIpc is not null)
            {
                if (!this.selectedIpc.IsOnline)
                {
                    return;
                }
                this.onvifContex = IPCManager.IpCameraContextsDic[IPAddress.Parse(this.selectedIpc.IP)];
            }
            if (this.onvifContex is null)
            {
                return;
            }
            var presets = await ptzClient.GetPresetsAsync(token);
            {
                // A camera reporting no presets gets eight placeholder nodes named "preset0" to
                // "preset7" with tokens "1" to "8". Otherwise the list is rebuilt from the
                // reported presets in order, each Index equal to its position.
                if (presets.Preset is null)
                {
                    //避免camera端无预置点位信息，这里硬编码为8个
                    this.selectedIpc.PtzPresets.Clear();
                    for (int i = 0; i < 8; i++)
                    {
                        PtzPresetNode node = new PtzPresetNode() { Name = "preset" + i };
                        node.Index = i;
                        node.Token = (i + 1).ToString();
                        this.selectedIpc.PtzPresets.Add(node);
                    }
                }
                else
                {
                    this.selectedIpc.PtzPresets.Clear();
                    foreach (var ptzPreset in presets.Preset)
                    {
                        PtzPresetNode node = new PtzPresetNode()
                        {
                            Name = ptzPreset.Name,
                            Index = this.selectedIpc.PtzPresets.Count(),
                            Token = ptzPreset.token
                        };
                        this.selectedIpc.PtzPresets.Add(node);
                    }
                }
            }
        }

        public async Task<GetPresetsResponse> GotoPresetsAsync(string token)
        {
            var presets = await this.onvifContex!.PTZClient.GetPresetsAsync(token);
            await this.onvifContex.PTZClient.GotoPresetAsync(token, presets.Preset[1].token, new PTZSpeed());
            return null;
        }

        /// <summary>
        /// Clears the preset chosen in cbox_preset: in ONVIF mode the local node is reset and the
        /// preset is removed on the camera; otherwise PTZ_PRESET_REMOVE is sent through the device.
        /// Unlike call and save, the ONVIF branch does not check whether the camera is online.
        /// </summary>
        private void btn_preset_clear_Click(object sender, RoutedEventArgs e)
        {
            switch (this.CameraMode)
            {
                case CameraMode.Onvif:
                    try
                    {
                        if (this.onvifContex is null)
                        {
                            if (this.selectedIpc is not null)
                            {
                                this.onvifContex = IPCManager.IpCameraContextsDic[IPAddress.Parse(this.selectedIpc.IP)];
                            }
                        }
                        if (this.onvifContex is null)
                        {
                            return;
                        }
                        var ptzClient = this.onvifContex.PTZClient;
                        if (ptzClient is null)
                        {
                            return;
                        }
                        var profileToken = this.onvifContex.ProfileToken;
                        var presetNode = this.cbox_preset.SelectedItem as PtzPresetNode;
                        if (presetNode is null)
                        {
                            return;
                        }
                        presetNode.Reset();
                        Presets(ptzClient, profileToken, presetNode);
                    }
                    catch
                    {

                    }
                    break;
                case CameraMode.SerialOrNetwork:
                    this.SetPreset(Enum_PTZCMDType.PTZ_PRESET_REMOVE);
                    break;
            }
        }

        /// <summary>
        /// Removes one preset on the camera, then re-reads the list and merges it on the UI thread
        /// with the same token-matching rules as SetPresetAsync. A failed removal is ignored and
        /// the re-read still runs. The merge only updates and appends, so a removed preset stays in
        /// the local list.
        /// </summary>
        private async void Presets(PTZClient ptzClient, string token, PtzPresetNode presetNode)
        {
            if (presetNode is null)
            {
                return;
            }
            try
            {
                await ptzClient.RemovePresetAsync(token, presetNode.Token);
            }
            catch { }
            try
            {
                await ptzClient.GetPresetsAsync(this.onvifContex!.ProfileToken).ContinueWith(async t =>
                {
                    var presets = await t;
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        foreach (var preset in presets.Preset)
                        {
                            if (presets.Preset.Count() <= 16)
                            {
                                bool finded = false;
                                for (int i = 0; i < this.selectedIpc!.PtzPresets.Count; i++)
                                {
                                    if (this.selectedIpc.PtzPresets[i].Token == preset.token)
                                    {
                                        this.selectedIpc.PtzPresets[i].Name = preset.Name;
                                        this.selectedIpc.PtzPresets[i].Token = preset.token;
                                        this.selectedIpc.PtzPresets[i].Index = i;
                                        finded = true;
                                        break;
                                    }
                                }
                                if (!finded)
                                {
                                    this.selectedIpc.PtzPresets.Add(new PtzPresetNode()
                                    {
                                        Name = preset.Name,
                                        Token = preset.token,
                                        Index = this.selectedIpc.PtzPresets.Count()
                                    });
                                }
                            }
                            else
                            {
                                //超出16个则不再增加
                                for (int i = 0; i < presets.Preset.Count(); i++)
                                {
                                    this.selectedIpc!.PtzPresets[i].Name = presets.Preset[i].Name;
                                    this.selectedIpc.PtzPresets[i].Token = presets.Preset[i].token;
                                    this.selectedIpc.PtzPresets[i].Index = i;
                                }
                            }
                        }
                    }));
                });
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// 设置预制位
        /// </summary>
        /// <param name="type"></param>
        private void SetPreset(Enum_PTZCMDType type)
        {
            try
            {
                // Builds the device-path preset command from the camera settings. The preset
                // number is SelectedValue unboxed as int, so an empty selection throws and shows
                // the configuration error popup.
                tag_camctrl bytes = new tag_camctrl(0)
                {
                    nserial = (byte)viewModel.CameraSettingModel.ComType,
                    ptztype = (byte)viewModel.CameraSettingModel.PtzProtocolType,
                    preset = (byte)(int)this.cbox_preset.SelectedValue,
                    opttype = (byte)type,
                    ptzaddr = (byte)viewModel.CameraSettingModel.CameraAddress,
                    speed = (byte)viewModel.CameraSettingModel.CameraSpeed,
                    port = viewModel.CameraSettingModel.Port
                };
                if (bytes.nserial == 4 || bytes.nserial == 5)
                {
                    var str1 = viewModel.CameraSettingModel!.Ipaddre!.Split('.');
                    int i = 0;
                    foreach (string strchild in str1)
                    {
                        bytes.ipaddr[i] = (byte.Parse(strchild));
                        i++;
                    }
                    var ip = IPAddress.Parse(viewModel.CameraSettingModel!.Ipaddre!);
                }

                // The command type (load, save or remove) is sent both as opttype inside the
                // struct and as the separate type argument.
                CmdManager.SendPresetCmd(DevIP, DevManager.GetDevIP(DevIP), type, bytes);
            }
            catch (Exception e)
            {
                // Any failure while building or sending shows the localized IPCConfigFailed
                // message centred on screen with a Cancel button.
                string error = Application.Current.TryFindResource("IPCConfigFailed")!.ToString();
                PopupWindow popup = new PopupWindow();
                popup.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                popup.ShowMessage(error, EnumButtonStyle.CANCEL, EnumMessageType.ERROR);
            }
        }
    }
}
