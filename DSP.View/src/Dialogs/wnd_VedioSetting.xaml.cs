/*
 * Lets the user pick a main-stream video resolution for one device and sends it as part of the
 * device info. On open, the radio button whose DpiType matches the device's stored VideoDpi is
 * checked, and a handler is subscribed to that device's DeviceInfoSetted event. OK copies the
 * chosen type into the device's devInfo, sends it, shows a busy mask and starts a 5-second timer.
 * The reply handler updates the stored resolution only on success, reports the outcome, clears the
 * mask and closes; if no reply comes, the timer only clears the mask and leaves the dialog open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Threading;
using DSP.Protocol;
using static DSP.Protocol.DataStructs;
using DSP.Common;
using System.Timers;
using System.Net;
using DSP.Models;
using DSP.Theme.Controls;
using DSP.Theme.Controls.Dialogs;
using VideoResolutionRadioButton = JALRENOR.Theme.Controls.VideoResolutionRadioButton;

namespace DSP.View.Dialogs
{
    public partial class wnd_VedioSetting : ChildWindow
    {
        /// <summary>
        /// Without a synchronizing object this timer fires on a thread-pool thread, which is why
        /// its handler marshals the UI changes through the Dispatcher.
        /// </summary>
        System.Timers.Timer _Timer = new System.Timers.Timer();

        /// <summary>
        /// 逻辑设备
        /// </summary>
        Device _Device = null;

        IPAddress _DevIP = null;

        /// <summary>
        /// 主码流分辨率集合
        /// </summary>
        List<VideoResolutionRadioButton> _VideoDpis;

        /// <summary>
        /// 设置的分辨率类型
        /// </summary>
        Enum_VideoDpi _current_dpi;

        public wnd_VedioSetting(IPAddress devIp)
        {
            InitializeComponent();
            this._DevIP = devIp;
            InitPage();
            InitControl();
            this.Closed += (s, e) => unregistEvent();
        }

        private void unregistEvent()
        {
            // Removal matches by method and target, so a fresh delegate detaches the one added in
            // InitControl. Closed calls this again after the reply handler already did, and
            // removing an absent handler does nothing.
            HelperCollection.DicMsgManager[this._DevIP].DeviceInfoSetted -= new EventHandler<NetEventArgs>(CallBackSetVideoInfoCommand);
        }
         
        #region 私有事件Event----------------
        /// <summary>
        /// 初始化页面
        /// </summary>
        private void InitPage()
        {
            // The device is cached once here, and it is this object the reply handler updates on
            // success.
            this._Device = DevManager.Demos[this._DevIP].Device;

            // The twelve buttons from the XAML; their DpiType values map selections to resolution
            // types in both directions.
            this._VideoDpis = new List<VideoResolutionRadioButton>() 
            {
                video1,video2,video3,video4,video5,video6,
                video7,video8,video9,video10,video11,video12,
            };

            VideoResolutionRadioButton videoDpiradio =
                   this._VideoDpis.FirstOrDefault(x => x.DpiType == this._Device.VideoDpi);
            // If no button matches the stored type, nothing is checked, and OK then sends nothing
            // until the user picks one.
            if (videoDpiradio != null)
                videoDpiradio.IsChecked = true;

            _Timer.Elapsed += new ElapsedEventHandler(_Timer_Elapsed);
            _Timer.Interval = 5000;
        }

        private void InitControl()
        {
            // Removing before adding keeps this instance subscribed at most once.
            HelperCollection.DicMsgManager[this._DevIP].DeviceInfoSetted -= new EventHandler<NetEventArgs>(CallBackSetVideoInfoCommand);
            HelperCollection.DicMsgManager[this._DevIP].DeviceInfoSetted += new EventHandler<NetEventArgs>(CallBackSetVideoInfoCommand);
        }

        void _Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(delegate
            {
                this.gridMask.Visibility = Visibility.Hidden;
                this.IsIndeterminatePB.IsIndeterminate = false;
                // Stopping here makes the timeout fire once; the handler stays subscribed, so a
                // late reply still updates the device and closes the dialog.
                _Timer.Stop();
            }));
        }

        //回调
        private void CallBackSetVideoInfoCommand(object sender, NetEventArgs des)
        {
            PopupWindow messageDlg = new PopupWindow();
            messageDlg.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            // Any result other than Complete is treated as a failure.
            switch (des.result)
            {
                case strCode.Complete:
                    // The stored resolution changes only on Complete, using the type saved when
                    // the command was sent, so a failure keeps the old value.
                    this._Device.VideoDpi = this._current_dpi;
                    string okInfoMsg = this.TryFindResource("set_ok").ToString();
                    messageDlg.ShowMessage(okInfoMsg, EnumButtonStyle.OK, EnumMessageType.OK);

                    if (DevManager.Demos[this._DevIP].Device != null)
                        DevManager.Demos[this._DevIP].Device.IsOnline = System.Windows.Visibility.Visible;
                    break;
                default:
                    string failInfoMsg = this.TryFindResource("set_fail").ToString();
                    messageDlg.ShowMessage(failInfoMsg, EnumButtonStyle.OK, EnumMessageType.ERROR);
                    break;
            }

            _Timer.Stop();
            this.gridMask.Visibility = Visibility.Hidden;
            this.IsIndeterminatePB.IsIndeterminate = false;
            unregistEvent();
            this.Close();
        }
        #endregion---------------------------

        //确定按钮
        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            if (DevManager.Demos[this._DevIP].Device == null) return; 
            //获取选择的分辨率
            VideoResolutionRadioButton videoDpiradio = 
                this._VideoDpis.FirstOrDefault(x => x.IsChecked.GetValueOrDefault());

            if (videoDpiradio != null)
            {
                this.gridMask.Visibility = Visibility.Visible;
                this.IsIndeterminatePB.IsIndeterminate = true;

                // The info starts from the device's current values, so video_dpi is the only field
                // this dialog sets before packing.
                devInfo systemInfo = DevManager.Demos[this._DevIP].Device.DevInfo; 
                systemInfo.video_dpi = (byte)videoDpiradio.DpiType;

                // Saved for the reply handler, which applies it to the device only if the set
                // succeeds.
                this._current_dpi = videoDpiradio.DpiType;

                // The outcome arrives later through DeviceInfoSetted rather than as a return
                // value.
                CmdManager.SetDeviceInfo
                    (this._DevIP
                    ,DevManager.Demos[this._DevIP].Device.IPAddr
                    , DataPack.ToBytes(systemInfo), string.Empty);

                this._Timer.Start();
            }
        }
    }
}
