/*
 * Shows a Dante device's receive channels as a collapsible list and keeps it in step with the
 * other Dante panels through static MsgManager events. Hovering a channel broadcasts its index and
 * the device name in slot 1 of two-element arrays. Every subscribed panel hears the broadcast, and
 * a receive panel whose DevName matches that slot shades the row at that index. The expander
 * button broadcasts its state by device name, and the matching panel sets list visibility and the
 * button. While it does so, _b is held false so that setting IsChecked does not broadcast again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DSP.ViewModels;
using DSP.Models;
using DSP.View.Dialogs;
using DSP.Protocol;
using System.Windows.Media.Animation;
using System.Windows.Media;
namespace DSP.View.UserControls.Dante
{
    /// <summary>
    /// Interaction logic for us_rx.xaml
    /// </summary>
    public partial class us_rx
    {
        /// <summary>
        /// Dante model read from DataContext, refreshed on each DataContextChanged; it is null when
        /// the context is not a Dante.
        /// </summary>
        DSP.Models.Dante vm_dante;
        /// <summary>
        /// While false, the Checked/Unchecked handlers skip broadcasting. Message handlers clear it
        /// before setting IsChecked and restore it after, so a received state is not sent back out.
        /// </summary>
        bool _b = true;
        public us_rx()
        {
            InitializeComponent();
            Initialize();
            // The list starts collapsed until the button or an expander message opens it.
            _inioff();
        }

        private void Initialize()
        {
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(OnDataContextChanged);
            // Static events hold this control, so the handlers are detached while the panel is
            // unloaded and attached again when it is loaded.
            SubscribeMsg();
            // Loaded can follow the subscription made in the constructor, so the handlers are
            // removed first. Removing a delegate that is not attached does nothing, which keeps
            // each handler attached once.
            this.Loaded += delegate { UnsubscribeMsg(); SubscribeMsg(); };
            this.Unloaded += delegate { UnsubscribeMsg(); };
        }

        private void SubscribeMsg()
        {
            MsgManager.DanteRouteMouseMoved += new EventHandler<NetEventArgs>(OnDanteRouteMouseMoved);
            MsgManager.DanteExpanderButtonCheckChanged += new EventHandler<NetEventArgs>(OnDanteExpanderButtonCheckChanged);
            MsgManager.DanteExpanderAll += new EventHandler<NetEventArgs>(MsgManager_DanteExpanderAll);
        }

        private void UnsubscribeMsg()
        {
            MsgManager.DanteRouteMouseMoved -= new EventHandler<NetEventArgs>(OnDanteRouteMouseMoved);
            MsgManager.DanteExpanderButtonCheckChanged -= new EventHandler<NetEventArgs>(OnDanteExpanderButtonCheckChanged);
            MsgManager.DanteExpanderAll -= new EventHandler<NetEventArgs>(MsgManager_DanteExpanderAll);
        }

        void MsgManager_DanteExpanderAll(object sender, NetEventArgs e)
        {
            // There is no device-name check here, so one DanteExpanderAll message opens or closes
            // the list of every subscribed panel.
            _b = false;
            list.Visibility = ((Boolean)e.obj) ? Visibility.Visible : Visibility.Collapsed;
            btn_expander.IsChecked = (Boolean)e.obj;
            _b = true;
        }

        private void _inioff()
        {
            list.Visibility = System.Windows.Visibility.Collapsed;
        }

        void OnDanteRouteMouseMoved(object sender, NetEventArgs e)
        {
            // Slot 1 of pos and name is the receive side; us_tx reads slot 0.
            int[] pos = (int[]) e.tag;
            string[] name = (string[])e.tag2;
            bool flag = (Boolean)e.obj;
            if (vm_dante != null)
            {
                // A locked device swaps the clickcolor resource for red at alpha 100 of 255. This
                // runs on any hover message, whatever device it names.
                if (vm_dante.IsLocked)
                {
                    Brush b = new SolidColorBrush(Color.FromArgb(100, 255, 0, 0));
                    Resources["clickcolor"] = b;
                }
                if (vm_dante.DevName == name[1])
                {
                    // ContainerFromIndex gives null when the index is out of range or its row has
                    // no generated container, and those cases are skipped.
                    ListBoxItem container = list.ItemContainerGenerator.ContainerFromIndex(pos[1]) as ListBoxItem;
                    if (container != null)
                    {
                        if (flag)
                        {
                            // Gray at alpha 51 of 255, about 20% opacity, marks the hovered row; a
                            // leave message resets it to transparent.
                            container.Background = new SolidColorBrush(Color.FromArgb(51, 184, 184, 184));
                        }
                        else
                        {
                            container.Background = new SolidColorBrush(Colors.Transparent);
                        }
                    }
                }
            }
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            vm_dante = DataContext as DSP.Models.Dante;
        }

        private void us_hChannel_MouseEnter(object sender, MouseEventArgs e)
        {
            var item = ((sender as us_hChannel).DataContext as DanteChan);
            if (item != null)
            {
                // Receive channels fill slot 1 and leave slot 0 as 0 and empty. For example, index
                // 3 on device X gives pos {0, 3} and name {"", X}.
                int[] pos = new int[] { 0, item.Index };
                string[] name = new string[] { string.Empty, vm_dante.DevName };
                MsgManager.NotifyMsg_DanteRouteMouseMoved(pos, name, true);
            }
        }

        private void us_hChannel_MouseLeave(object sender, MouseEventArgs e)
        {
            var item = ((sender as us_hChannel).DataContext as DanteChan);
            if (item != null)
            {
                int[] pos = new int[] { 0, item.Index };
                string[] name = new string[] { string.Empty, vm_dante.DevName };
                MsgManager.NotifyMsg_DanteRouteMouseMoved(pos, name, false);
            }
        }
        private void btn_expander_Checked(object sender, RoutedEventArgs e)
        {
            // Skipped while _b is false, that is, when the state was set from a message rather
            // than a click.
            if (_b)
            {
                MsgManager.NotifyDanteExpanderButtonCheckChanged(string.Empty, vm_dante.DevName, true);
            }
        }

        private void btn_expander_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_b)
            {
                MsgManager.NotifyDanteExpanderButtonCheckChanged(string.Empty,vm_dante.DevName, false);
            }
        }

        private void OnDanteExpanderButtonCheckChanged(object sender, NetEventArgs e)
        {
            // BeginInvoke queues the update on this control's UI thread, so the message may arrive
            // from another thread. The change takes effect after this handler returns.
            Dispatcher.BeginInvoke((Action)delegate
            {
                // Only a panel whose DevName equals e.tag2 reacts; the notify calls in this file
                // pass the name as the second argument.
                if (vm_dante != null && e.tag2.ToString() == vm_dante.DevName)
                {
                    _b = false;
                    list.Visibility = ((Boolean)e.obj) ? Visibility.Visible : Visibility.Collapsed;
                    btn_expander.IsChecked = (Boolean)e.obj;
                    _b = true;
                }
            });
        }

        private void us_hChannel_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // Records this device as current, then opens a non-modal, topmost info window
                // centered on screen; each left click opens another window.
                CommonData.SetCurrentDevice(vm_dante.DevName);
                var win = new wnd_danteInfo();
                win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                win.Topmost = true;
                win.Show();
            }
        }
    }
}
