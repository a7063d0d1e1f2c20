/*
 * Shows a dialog that edits input and output grouping for one device, found by its IP address,
 * through two us_group editors placed in tabs. On OK the edited groups are copied into that
 * device's parameter set in ParamManagerCollection for the given device type. When the DevManager
 * entry has no live Device, the copy is only announced through NotifyMsg_GroupSetted and the
 * dialog closes. Otherwise a SetGroup command is sent, a busy mask is shown, and the dialog waits
 * for the GroupSetRes event from the device's message manager, with a timer bounding the wait. The
 * event handler is attached while the window is loaded and detached on unload.
 */
using DSP.Models;
using DSP.Protocol;
using DSP.Theme.Controls.Dialogs;
using DSP.View.UserControls;
using System;
using System.Net;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using DSP.Config;

namespace DSP.View.Dialogs
{
    public partial class GroupSetting : ChildWindow
    {
        /// <summary>
        /// Bounds the wait for a GroupSetRes reply after a SetGroup command; started only on the
        /// live-device path of OK and stopped by either the reply or its own elapse.
        /// </summary>
        private Timer timer_WaitMsg;
        /// <summary>
        /// Editors for the input and output tabs, both bound to the same device address and type;
        /// OK reads their group data back by device type.
        /// </summary>
        private us_group us_groupInput;
        private us_group us_groupOutput;
        private IPAddress devIpAddress;
        private EnumDeviceType deviceType;

        /// <summary>
        /// The editors are built before InitializeComponent, and initControl runs after it, because
        /// initControl needs both the editors and the scroll viewers defined in XAML.
        /// </summary>
        public GroupSetting(IPAddress devIp, EnumDeviceType deviceType)
        {
            this.timer_WaitMsg = new Timer();
            this.devIpAddress = devIp;
            this.deviceType = deviceType;
            this.us_groupInput = new us_group(us_group.TabIndex_Input, this.devIpAddress, deviceType);
            this.us_groupOutput = new us_group(us_group.TabIndex_Output, this.devIpAddress, deviceType);
            InitializeComponent();
            this.initControl();
            this.init();
            this.Register();
            this.Loaded += (s, e) => this.Register();
            this.Unloaded += (s, e) => this.Unregister();
        }

        /// <summary>
        /// Detaches first, so repeated calls (the constructor and then Loaded) leave exactly one
        /// GroupSetResHandle subscription; a freshly created delegate for the same target and
        /// method matches the one already attached.
        /// </summary>
        private void Register()
        {
            this.Unregister();
            HelperCollection.DicMsgManager[this.devIpAddress].GroupSetRes += new EventHandler<NetEventArgs>(this.GroupSetResHandle);
        }

        private void Unregister()
        {
            HelperCollection.DicMsgManager[this.devIpAddress].GroupSetRes -= new EventHandler<NetEventArgs>(this.GroupSetResHandle);
        }

        private void initControl()
        {
            this.scroll_input.Content = this.us_groupInput;
            this.scroll_output.Content = this.us_groupOutput;
        }

        private void init()
        {
            // Interval is in milliseconds, so the reply timeout is 50 seconds.
            this.timer_WaitMsg.Interval = 50000.0;
            this.timer_WaitMsg.Elapsed += new ElapsedEventHandler(this.Timer_WaitMsg_Elapsed);
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the UI reset is
        /// marshalled onto the window's Dispatcher.
        /// </summary>
        private void Timer_WaitMsg_Elapsed(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(this.OnSetGroupTimeout_Boost));
        }

        /// <summary>
        /// Clears only the editor of the visible tab: the input editor when its tab is selected,
        /// the output editor in every other case.
        /// </summary>
        private void btn_clear_Click(object sender, RoutedEventArgs e)
        {
            if (this.tabitem_input.IsSelected)
            {
                this.us_groupInput.Clear();
            }
            else
            {
                this.us_groupOutput.Clear();
            }
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// A device address with no DevManager entry makes OK do nothing and leaves the dialog
        /// open.
        /// </summary>
        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            if (!DevManager.Demos.ContainsKey(this.devIpAddress))
            {
                return;
            }
            // An existing entry without a Device is handled locally: groups are copied into the
            // stored parameters, listeners are notified, and the dialog closes without sending
            // anything or waiting for a reply.
            if (DevManager.Demos[this.devIpAddress] != null && DevManager.Demos[this.devIpAddress].Device == null)
            {
                // Each device type keeps its groups in its own setup (Normal, 4Aec, 44DA, 64D) and
                // reads the matching field of the editors; types not listed copy nothing but still
                // notify and close.
                switch (this.deviceType)
                {
                    case EnumDeviceType.DGP160:
                    case EnumDeviceType.DTP400:
                    case EnumDeviceType.C2000:
                        ParamManagerCollection.DicParamManager[this.devIpAddress].TagSetup_Normal.group.input_group = us_groupInput._group_normal.input_group;
                        ParamManagerCollection.DicParamManager[this.devIpAddress].TagSetup_Normal.group.output_group = us_groupOutput._group_normal.output_group;
                        break;

                    case EnumDeviceType.DSA108A4:
                        ParamManagerCollection.DicParamManager[this.devIpAddress].TagSetup_4Aec.group.input_group = us_groupInput._group_normal_4aec.input_group;
                        ParamManagerCollection.DicParamManager[this.devIpAddress].TagSetup_4Aec.group.output_group = us_groupOutput._group_normal_4aec.output_group;
                        break;

                    case EnumDeviceType.DSP100:
                        ParamManagerCollection.DicParamManager[this.devIpAddress].TagSetup_44DA.group.input_group = us_groupInput._group_44da.input_group;
                        ParamManagerCollection.DicParamManager[this.devIpAddress].TagSetup_44DA.group.output_group = us_groupOutput._group_44da.output_group;
                        break;

                    case EnumDeviceType.DSP150:
                        ParamManagerCollection.DicParamManager[this.devIpAddress].TagSetup_64D.group.input_group = us_groupInput._group_64d.input_group;
                        ParamManagerCollection.DicParamManager[this.devIpAddress].TagSetup_64D.group.output_group = us_groupOutput._group_64d.output_group;
                        break;
                }
                HelperCollection.DicMsgManager[this.devIpAddress].NotifyMsg_GroupSetted();
                this.Close();
            }
            else
            {
                // The mask and indeterminate progress bar stay visible until GroupSetResHandle or
                // the timeout hides them.
                this.gridMask.Visibility = Visibility.Visible;
                this.IsIndeterminatePB.IsIndeterminate = true;
                Device device = DevManager.Demos[this.devIpAddress].Device;
                if (device != null)
                {
                    switch (this.deviceType)
                    {
                        case EnumDeviceType.DGP160:
                        case EnumDeviceType.DTP400:
                        case EnumDeviceType.C2000:
                            ParamManagerCollection.DicParamManager[this.devIpAddress].TagSetup_Normal.group.input_group = us_groupInput._group_normal.input_group;
                            ParamManagerCollection.DicParamManager[this.devIpAddress].TagSetup_Normal.group.output_group = us_groupOutput._group_normal.output_group;
                            // The stored group is updated before it is sent, so the local
                            // parameters already hold the new values whatever the device answers.
                            CmdManager.SetGroup(this.devIpAddress, device.IPAddr, ParamManagerCollection.DicParamManager[this.devIpAddress].TagSetup_Normal.group, string.Empty);
                            break;

                        case EnumDeviceType.DSA108A4:
                            ParamManagerCollection.DicParamManager[this.devIpAddress].TagSetup_4Aec.group.input_group = us_groupInput._group_normal_4aec.input_group;
                            ParamManagerCollection.DicParamManager[this.devIpAddress].TagSetup_4Aec.group.output_group = us_groupOutput._group_normal_4aec.output_group;
                            CmdManager.SetGroup(this.devIpAddress, device.IPAddr, ParamManagerCollection.DicParamManager[this.devIpAddress].TagSetup_4Aec.group, string.Empty);
                            break;

                        case EnumDeviceType.DSP100:
                            ParamManagerCollection.DicParamManager[this.devIpAddress].TagSetup_44DA.group.input_group = us_groupInput._group_44da.input_group;
                            ParamManagerCollection.DicParamManager[this.devIpAddress].TagSetup_44DA.group.output_group = us_groupOutput._group_44da.output_group;
                            CmdManager.SetGroup(this.devIpAddress, device.IPAddr, ParamManagerCollection.DicParamManager[this.devIpAddress].TagSetup_44DA.group, string.Empty);
                            break;

                        case EnumDeviceType.DSP150:
                            ParamManagerCollection.DicParamManager[this.devIpAddress].TagSetup_64D.group.input_group = us_groupInput._group_64d.input_group;
                            ParamManagerCollection.DicParamManager[this.devIpAddress].TagSetup_64D.group.output_group = us_groupOutput._group_64d.output_group;
                            CmdManager.SetGroup(this.devIpAddress, device.IPAddr, ParamManagerCollection.DicParamManager[this.devIpAddress].TagSetup_64D.group, string.Empty);
                            break;
                    }
                    // The timer starts only after a command path has run, so the 50 second limit
                    // counts from the send.
                    this.timer_WaitMsg.Start();
                }
            }
        }

        /// <summary>
        /// Any reply ends the wait: Complete shows the Setting_OK message and every other result
        /// shows Err_OpDevice, both as popups owned by this window.
        /// </summary>
        private void GroupSetResHandle(object sender, NetEventArgs e)
        {
            try
            {
                PopupWindow childWindow = new PopupWindow();
                childWindow.Owner = this;
                switch (e.result)
                {
                    case strCode.Complete:
                        childWindow.ShowMessage(this.TryFindResource("Setting_OK").ToString(), EnumButtonStyle.OK, EnumMessageType.OK);
                        break;
                    default:
                        childWindow.ShowMessage(this.TryFindResource("Err_OpDevice").ToString(), EnumButtonStyle.OK, EnumMessageType.ERROR);
                        break;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs even if building the message throws, which the empty catch swallows, so the
                // timer is stopped, the mask is hidden and the dialog closes on every reply.
                this.timer_WaitMsg.Stop();
                this.gridMask.Visibility = Visibility.Collapsed;
                this.IsIndeterminatePB.IsIndeterminate = false;
                this.Close();
            }
        }

        /// <summary>
        /// On timeout only the busy state is reset and the timer stopped; the dialog stays open
        /// with no message, so OK can be pressed again.
        /// </summary>
        private void OnSetGroupTimeout_Boost()
        {
            this.gridMask.Visibility = Visibility.Collapsed;
            this.IsIndeterminatePB.IsIndeterminate = false;
            this.timer_WaitMsg.Stop();
        }
    }
}
