/*
 * Shows a Dante device's transmit channels as a collapsible list, mirroring the receive panel but
 * using slot 0 of the shared position and name arrays. Hovering a channel sends its index and
 * device name through MsgManager. The panel whose DevName equals name[0] shades the row at pos[0].
 * Expander clicks broadcast the open state keyed by device name in the first argument. Incoming
 * expander messages set visibility and IsChecked with _b cleared, which stops the
 * Checked/Unchecked handlers from echoing the state.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DSP.Models;
using DSP.View.Dialogs;
using DSP.Protocol;
using System.Windows.Media;

namespace DSP.View.UserControls.Dante
{
    /// <summary>
    /// Interaction logic for us_tx.xaml
    /// </summary>
    public partial class us_tx
    {
        /// <summary>
        /// Set from DataContext on every change; null if the bound object is not a Dante.
        /// </summary>
        DSP.Models.Dante vm_dante;
        /// <summary>
        /// Guards the expander handlers: false while a message, not the user, is changing
        /// IsChecked.
        /// </summary>
        bool _b = true;
        public us_tx()
        {
            InitializeComponent();
            Initialize();
            // Collapsed at start; opening comes only from the button or expander messages.
            _inioff();
        }

        private void Initialize()
        {
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(OnDataContextChanged);
            // Static events hold this control, so the handlers are detached while the panel is
            // unloaded and attached again when it is loaded.
            SubscribeMsg();
            // Detaching before attaching on Loaded avoids a second copy of each handler after the
            // constructor's SubscribeMsg, since removing an absent delegate is a no-op.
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
            // Applies to all subscribed panels without matching the device, so one message expands
            // or collapses every list.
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
            // Transmit panels read slot 0 of each array; slot 1 belongs to us_rx.
            int[] pos = (int[])e.tag;
            string[] name = (string[])e.tag2;
            bool flag = (Boolean)e.obj;
            if (vm_dante != null)
            {
                // A hover on a receive channel carries an empty name[0] and so never matches here.
                if (vm_dante.DevName == name[0])
                {
                    // Null when pos[0] is out of range or its row has no container yet; no shading
                    // is applied then.
                    ListBoxItem container = list.ItemContainerGenerator.ContainerFromIndex(pos[0]) as ListBoxItem;
                    if (container != null)
                    {
                        if (flag)
                        {
                            // Gray at alpha 51 of 255, roughly 20% opacity, shows the hover;
                            // leaving sets it back to transparent.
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
            vm_dante = DataContext as Models.Dante;
        }

        private void us_vChannel_MouseEnter(object sender, MouseEventArgs e)
        {
            var item = ((sender as us_vChannel).DataContext as DanteChan);
            if (item != null)
            {
                // Transmit channels use slot 0; for example, index 2 on device Y sends pos {2, 0}
                // and name {Y, ""}.
                int[] pos = new int[] { item.Index, 0 };
                string[] name = new string[] { vm_dante.DevName, string.Empty };
                MsgManager.NotifyMsg_DanteRouteMouseMoved(pos, name, true);
            }
        }

        private void us_vChannel_MouseLeave(object sender, MouseEventArgs e)
        {
            var item = ((sender as us_vChannel).DataContext as DanteChan);
            if (item != null)
            {
                int[] pos = new int[] { item.Index, 0 };
                string[] name = new string[] { vm_dante.DevName, string.Empty };
                MsgManager.NotifyMsg_DanteRouteMouseMoved(pos, name, false);
            }
        }

        private void btn_expander_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            // No broadcast while _b is false, so state applied from a message does not loop back.
            if (_b)
            {
                MsgManager.NotifyDanteExpanderButtonCheckChanged(vm_dante.DevName,string.Empty, true);
            }
        }

        private void btn_expander_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (_b)
            {
                MsgManager.NotifyDanteExpanderButtonCheckChanged(vm_dante.DevName,string.Empty, false);
            }
        }

        private void OnDanteExpanderButtonCheckChanged(object sender, NetEventArgs e)
        {
            // The update is posted to the UI thread and runs later, so this handler can be raised
            // from any thread.
            Dispatcher.BeginInvoke((Action)delegate
            {
                // Matches on e.tag, the first notify argument, where this file places the device
                // name.
                if (vm_dante != null && e.tag.ToString() == vm_dante.DevName)
                {
                    _b = false;
                    list.Visibility = ((Boolean)e.obj) ? Visibility.Visible : Visibility.Collapsed;
                    btn_expander.IsChecked = (Boolean)e.obj;
                    _b = true;
                }
            });
        }

        private void label_devName_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // Sets this device as current before opening a centered, topmost, non-modal info
                // window; repeated left clicks open further windows.
                CommonData.SetCurrentDevice(vm_dante.DevName);
                var win = new wnd_danteInfo();
                win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                win.Topmost = true;
                win.Show();
            }
        }
    }
}
