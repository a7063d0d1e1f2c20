/*
 * Keeps a grid of route cells in step with Dante messages. Each receiving device gets a WrapPanel
 * row in stackpannel_route, tagged with its name, and each row holds one us_route cell per
 * transmitting device, tagged "rx->tx". Channel messages add devices to the view model's receive
 * and transmit lists and then create any missing row or cells; route and flow messages update the
 * matching receive model, and offline messages remove the device, its row and its cells. The two
 * header ListBoxes show those same lists, and their inner ScrollViewers, found once the control
 * has loaded, are kept in step with the route ScrollViewer in both directions. Message handlers
 * are attached in the constructor and detached by Dispose.
 */
#pragma warning disable 1591

namespace DSP.View.UserControls {
    using System.Collections.Generic;
    using System.CodeDom.Compiler;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;
    using DSP.View.UserControls.Dante;
    using DSP.Models;
    using DSP.ViewModels;
    using DSP.Protocol;
    using static DSP.Protocol.DataStructs;

    /// <summary>
    /// dante_routing.xaml 的交互逻辑
    /// </summary>
    public partial class Dante_routing : UserControl {
        System.Collections.Generic.List<MatrixButton[,]> _matrixButtons;

        Thickness _routeMargin;

        /// <summary>
        /// Inner ScrollViewers of list_rx and list_tx. They stay null until UserControl_Loaded
        /// finds them, so every scroll and wheel handler checks for null before using them.
        /// </summary>
        ScrollViewer _rxScrollViewer, _txScrollViewer;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Dante_routing() {
            _matrixButtons = new System.Collections.Generic.List<MatrixButton[,]>();
            _routeMargin = new Thickness(220.0, 220.0, 0.0, 0.0);
            // InitializeComponent must run first, because RegisterEvents and BindLists use list_rx
            // and list_tx, which it creates.
            InitializeComponent();
            RegisterEvents();
            BindLists();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitData() {
            // Only the route rows are removed and the device lists stay as they are. A later
            // channel message for a device rebuilds its row, because FindRowPanel no longer finds
            // the old one.
            stackpannel_route.Children.Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void BindLists() {
            // The headers show the same collection objects that the message handlers add to and
            // remove from. AddRxRow uses the order of ListDanteRx to place rows.
            list_rx.ItemsSource = CommonData._danteMainViewModel.ListDanteRx;
            list_tx.ItemsSource = CommonData._danteMainViewModel.ListDanteTx;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void RegisterEvents() {
            MsgManager.DanteRoutingSetted += OnDanteRoutingSetted;
            MsgManager.DanteNameSetted += OnDanteNameSetted;
            MsgManager.DanteChNameSetted += OnDanteChNameSetted;
            MsgManager.DanteInfoGetted += OnDanteInfoGetted;
            MsgManager.DanteRenameRes += OnDanteRenameRes;
            MsgManager.DanteRouteInfoGetted += OnDanteRouteInfoGetted;
            MsgManager.DanteChannelInfoGetted += OnDanteChannelInfoGetted;
            MsgManager.DanteMulFlowInfoGetted += OnDanteMulFlowInfoGetted;
            MsgManager.DanteOffline += OnDanteOffline;
            // Passing true makes these handlers run even after the ListBox's own ScrollViewer has
            // marked the wheel event handled.
            list_rx.AddHandler(ListBox.MouseWheelEvent, new MouseWheelEventHandler(ListRx_MouseWheel), true);
            list_tx.AddHandler(ListBox.MouseWheelEvent, new MouseWheelEventHandler(ListTx_MouseWheel), true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnDanteOffline(object sender, NetEventArgs e) {
            try {
                dante_offline offline = (dante_offline)e.obj;
                // Nothing happens unless the device is in the receive list. Any exception raised
                // during the removal is caught and discarded.
                DSP.Models.Dante dante = CommonData._danteMainViewModel.ListDanteRx.FirstOrDefault(c => c.DevName == offline.device_name);
                if (dante != null) {
                    // The row panel and the cells are found by their tags, because a device with
                    // no receive channels has no row, so grid positions can differ from the lists.
                    CommonData._danteMainViewModel.ListDanteRx.Remove(dante);
                    WrapPanel rxRow = FindRowPanel(dante.DevName);
                    if (rxRow != null) {
                        stackpannel_route.Children.Remove(rxRow);
                    }
                    DSP.Models.Dante danteTx = CommonData._danteMainViewModel.ListDanteTx.FirstOrDefault(c => c.DevName == dante.DevName);
                    if (danteTx != null) {
                        CommonData._danteMainViewModel.ListDanteTx.Remove(danteTx);
                    }
                    // Each remaining row's tag is its receive device name, so the key row.Tag +
                    // "->" + name picks out this device's cell as a transmitter. For example, with
                    // rows "A" and "B" left and "C" going offline, the cells "A->C" and "B->C" are
                    // removed.
                    foreach (WrapPanel row in stackpannel_route.Children) {
                        us_route route = FindRoute(row.Tag + "->" + dante.DevName, row);
                        if (route != null) {
                            row.Children.Remove(route);
                        }
                    }
                }
            } catch (Exception) {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnDanteMulFlowInfoGetted(object sender, NetEventArgs e) {
            try {
                dante_device_mul_flow_t flow = (dante_device_mul_flow_t)e.obj;
                // A flow message only updates a receive device already created by a channel
                // message, and an unknown name is ignored. The catch rethrows, so a failing cast
                // or SetFlow reaches whoever raised the event.
                DSP.Models.Dante dante = CommonData._danteMainViewModel.ListDanteRx.FirstOrDefault(c => c.DevName == flow.device_name);
                if (dante != null) {
                    dante.SetFlow(flow);
                }
            } catch (Exception ex) {
                throw ex;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnDanteChannelInfoGetted(object sender, NetEventArgs e) {
            try {
                dante_device_txchannel_name_t channel = (dante_device_txchannel_name_t)e.obj;
                // rtType picks the list: 0 files the message under the receive list and 1 under
                // the transmit list. Any other value is ignored.
                switch (channel.rtType) {
                    case 0:
                        // Locking on the list object makes concurrent channel messages for the
                        // same list run this lookup-and-add one at a time, so a name is added to
                        // the list only once.
                        lock (CommonData._danteMainViewModel.ListDanteRx) {
                            DSP.Models.Dante danteRx = CommonData._danteMainViewModel.ListDanteRx.FirstOrDefault(c => c.DevName == channel.device_name);
                            if (danteRx == null) {
                                // In both branches a device is created only when the message
                                // reports ntx above zero. Otherwise a message for an unknown name
                                // ends the case with nothing changed: the break leaves the switch
                                // and releases the lock.
                                if (channel.ntx > 0) {
                                    danteRx = new DSP.Models.Dante(channel.device_name);
                                    if (!CommonData._danteMainViewModel.ListDanteRx.Any(c => c.DevName == danteRx.DevName)) {
                                        CommonData._danteMainViewModel.ListDanteRx.Add(danteRx);
                                    }
                                }
                            }
                            if (danteRx == null) {
                                break;
                            }
                            danteRx.SetChannel(channel);
                            DSP.Models.Dante danteTx = CommonData._danteMainViewModel.ListDanteTx.FirstOrDefault(c => c.DevName == channel.device_name);
                            if (danteTx != null) {
                                danteTx.SetChannel(channel);
                                // When a transmit entry with the same name exists, it takes this
                                // message too, and the receive entry is then given that entry's
                                // ListChanTx value.
                                danteRx.ListChanTx = danteTx.ListChanTx;
                            }
                            // A row is built only for a device that has receive channels, so a
                            // device that only transmits gets no row. AddRxRow is passed the
                            // device's index in ListDanteRx.
                            if (danteRx.ListChanRx.Count > 0) {
                                AddRxRow(CommonData._danteMainViewModel.ListDanteRx.IndexOf(danteRx));
                            }
                        }
                        break;
                    case 1:
                        lock (CommonData._danteMainViewModel.ListDanteTx) {
                            DSP.Models.Dante danteTx = CommonData._danteMainViewModel.ListDanteTx.FirstOrDefault(c => c.DevName == channel.device_name);
                            if (danteTx == null) {
                                if (channel.ntx > 0) {
                                    danteTx = new DSP.Models.Dante(channel.device_name);
                                    if (!CommonData._danteMainViewModel.ListDanteTx.Any(c => c.DevName == danteTx.DevName)) {
                                        CommonData._danteMainViewModel.ListDanteTx.Add(danteTx);
                                    }
                                }

                            }
                            if (danteTx == null) {
                                break;
                            }
                            danteTx.SetChannel(channel);
                            DSP.Models.Dante danteRx = CommonData._danteMainViewModel.ListDanteRx.FirstOrDefault(c => c.DevName == channel.device_name);
                            if (danteRx != null) {
                                // The same message is applied to a receive entry of the same name,
                                // but only the column of cells is built here.
                                danteRx.SetChannel(channel);
                            }
                            // A column is added only when the device has transmit channels.
                            // Receive devices without a row get no cell here; AddTxColumn skips
                            // them.
                            if (danteTx.ListChanTx.Count > 0) {
                                AddTxColumn(CommonData._danteMainViewModel.ListDanteTx.IndexOf(danteTx));
                            }
                        }
                        break;
                    default:
                        break;
                }
            } catch (Exception ex) {
                throw ex;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnDanteRouteInfoGetted(object sender, NetEventArgs e) {
            try {
                dante_device_rxsub_t rxsub = (dante_device_rxsub_t)e.obj;
                // A route message for a name that is not in the receive list is dropped.
                // Exceptions, including a wrong payload type in the cast, go back to the caller.
                DSP.Models.Dante dante = CommonData._danteMainViewModel.ListDanteRx.FirstOrDefault(c => c.DevName == rxsub.device_name);
                if (dante != null) {
                    dante.SetRoute(rxsub);
                }
            } catch (Exception ex) {
                throw ex;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnDanteRenameRes(object sender, NetEventArgs e) {
            try {
            } catch (Exception) {
            } finally {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnDanteInfoGetted(object sender, NetEventArgs e) {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void AddRxRow(int rxIndex) {
            // rxIndex must be a valid index into ListDanteRx. An existing row with this name is
            // reused, so a repeat call only adds the cells that are missing.
            string rxName = CommonData._danteMainViewModel.ListDanteRx[rxIndex].DevName;
            WrapPanel row = FindRowPanel(rxName);
            if (row == null) {
                row = new WrapPanel();
                row.Tag = rxName;
                // A new row goes after every earlier device in ListDanteRx that already has a row,
                // which keeps rows in list order while devices without rows are skipped. For
                // example, with the list [A, B, C] and rows for A and C, adding B counts only A,
                // so position 1 places B between A and C.
                int position = 0;
                for (int i = 0; i < rxIndex; i++) {
                    if (FindRowPanel(CommonData._danteMainViewModel.ListDanteRx[i].DevName) != null) {
                        position++;
                    }
                }
                stackpannel_route.Children.Insert(position, row);
            }
            for (int txIndex = 0; txIndex < CommonData._danteMainViewModel.ListDanteTx.Count; txIndex++) {
                // Each key pairs the receive name with one transmit name, for example "A->X". An
                // existing cell with that key is kept, so repeated calls never create it twice.
                string key = CommonData._danteMainViewModel.ListDanteRx[rxIndex].DevName + "->" + CommonData._danteMainViewModel.ListDanteTx[txIndex].DevName;
                us_route route = FindRoute(key, row);
                if (route == null) {
                    route = new us_route(CommonData._danteMainViewModel.ListDanteRx[rxIndex], CommonData._danteMainViewModel.ListDanteTx[txIndex]);
                    route.Tag = key;
                    // Cells are appended at the end of the row, so a row's cell order is the order
                    // in which its cells were created.
                    row.Children.Add(route);
                    route.HorizontalAlignment = HorizontalAlignment.Left;
                    route.VerticalAlignment = VerticalAlignment.Top;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void AddTxColumn(int txIndex) {
            // Every receive device is visited, but a cell is added only in rows that already
            // exist. A device whose row is built later gets this cell from AddRxRow, which walks
            // all transmit devices.
            for (int i = 0; i < CommonData._danteMainViewModel.ListDanteRx.Count; i++) {
                string key = CommonData._danteMainViewModel.ListDanteRx[i].DevName + "->" + CommonData._danteMainViewModel.ListDanteTx[txIndex].DevName;
                WrapPanel row = FindRowPanel(CommonData._danteMainViewModel.ListDanteRx[i].DevName);
                if (row == null) {
                    continue;
                }
                us_route route = FindRoute(key, row);
                if (route == null) {
                    route = new us_route(CommonData._danteMainViewModel.ListDanteRx[i], CommonData._danteMainViewModel.ListDanteTx[txIndex]);
                    route.Tag = key;
                    row.Children.Add(route);
                    route.HorizontalAlignment = HorizontalAlignment.Left;
                    route.VerticalAlignment = VerticalAlignment.Top;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        WrapPanel FindRowPanel(string name) {
            // A linear scan compares each tag's text with name and returns the first match, or
            // null if none matches. The foreach casts every child to WrapPanel, so
            // stackpannel_route must hold only WrapPanels.
            foreach (WrapPanel panel in stackpannel_route.Children) {
                if (panel.Tag != null && panel.Tag.ToString() == name) {
                    return panel;
                }
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        us_route FindRoute(string key, WrapPanel row) {
            // Works the same way within one row. Every child of the row must be a us_route for the
            // cast to succeed, and keys must match exactly, case included.
            foreach (us_route route in row.Children) {
                if (route.Tag != null && route.Tag.ToString() == key) {
                    return route;
                }
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void UnregisterEvents() {
            MsgManager.DanteRoutingSetted -= OnDanteRoutingSetted;
            MsgManager.DanteNameSetted -= OnDanteNameSetted;
            MsgManager.DanteChNameSetted -= OnDanteChNameSetted;
            MsgManager.DanteInfoGetted -= OnDanteInfoGetted;
            MsgManager.DanteRenameRes -= OnDanteRenameRes;
            MsgManager.DanteRouteInfoGetted -= OnDanteRouteInfoGetted;
            MsgManager.DanteChannelInfoGetted -= OnDanteChannelInfoGetted;
            MsgManager.DanteMulFlowInfoGetted -= OnDanteMulFlowInfoGetted;
            MsgManager.DanteOffline -= OnDanteOffline;
            // RemoveHandler is given new delegate instances, which still match the ones that were
            // added, because delegates compare equal by target and method.
            list_rx.RemoveHandler(ListBox.MouseWheelEvent, new MouseWheelEventHandler(ListRx_MouseWheel));
            list_tx.RemoveHandler(ListBox.MouseWheelEvent, new MouseWheelEventHandler(ListTx_MouseWheel));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnDanteChNameSetted(object sender, NetEventArgs e) {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnDanteNameSetted(object sender, NetEventArgs e) {
            // A null payload is ignored. Otherwise the payload's text becomes the name of
            // DevManager.CurrentDante.
            if (e.obj != null) {
                DevManager.CurrentDante.DevName = e.obj.ToString();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnDanteRoutingSetted(object sender, NetEventArgs e) {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void UserControl_Loaded(object sender, RoutedEventArgs e) {
            // Each lookup runs only while its field is still null. A ListBox that has no
            // ScrollViewer in its visual tree yet is tried again on the next Loaded, and
            // ScrollChanged is never attached twice.
            if (_rxScrollViewer == null) {
                _rxScrollViewer = FindVisualChild<ScrollViewer>(list_rx);
                if (_rxScrollViewer != null) {
                    _rxScrollViewer.ScrollChanged += RxScrollViewer_ScrollChanged;
                }
            }
            if (_txScrollViewer == null) {
                _txScrollViewer = FindVisualChild<ScrollViewer>(list_tx);
                if (_txScrollViewer != null) {
                    _txScrollViewer.ScrollChanged += TxScrollViewer_ScrollChanged;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void TxScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e) {
            // Each header list drives only its own axis of the route grid. The header list's other
            // axis is pinned so it stays lined up with the grid.
            if (!sender.Equals(scrollViewer_route)) {
                scrollViewer_route.ScrollToHorizontalOffset(e.HorizontalOffset);
                _txScrollViewer.ScrollToTop();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void RxScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e) {
            if (!sender.Equals(scrollViewer_route)) {
                scrollViewer_route.ScrollToVerticalOffset(e.VerticalOffset);
                _rxScrollViewer.ScrollToLeftEnd();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void UserControl_MouseDown(object sender, MouseButtonEventArgs e) {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void UserControl_MouseUp(object sender, MouseButtonEventArgs e) {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void UserControl_MouseMove(object sender, MouseEventArgs e) {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ScrollViewerRoute_ScrollChanged(object sender, ScrollChangedEventArgs e) {
            // Offsets flow from the route grid to the headers: its vertical offset goes to the
            // receive header and its horizontal offset to the transmit header. A header that has
            // not been found yet is skipped.
            if (_rxScrollViewer != null) {
                _rxScrollViewer.ScrollToVerticalOffset(e.VerticalOffset);
            }
            if (_txScrollViewer != null) {
                _txScrollViewer.ScrollToHorizontalOffset(e.HorizontalOffset);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T FindVisualChild<T>(DependencyObject obj) where T : DependencyObject {
            if (obj != null) {
                // The search is depth-first in child order. Each child is tested before its own
                // children are searched, so the first match found on that path is returned. A null
                // obj, or no match anywhere, returns null.
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++) {
                    DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                    if (child != null && child is T) {
                        return (T)child;
                    } else {
                        T childItem = FindVisualChild<T>(child);
                        if (childItem != null) return childItem;
                    }
                }
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void UserControl_Unloaded(object sender, RoutedEventArgs e) {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ScrollViewerRoute_ContextMenuOpening(object sender, ContextMenuEventArgs e) {
            // Marking the event handled stops a context menu from opening over the route grid.
            e.Handled = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ListRx_MouseWheel(object sender, MouseWheelEventArgs e) {
            ItemsControl sender_new = (ItemsControl)sender;
            if (_rxScrollViewer != null) {
                int delta = e.Delta;
                // Each wheel event moves the receive header one line: up for a positive delta,
                // down for a negative one, and not at all for zero. The horizontal offset is then
                // reset to the left end.
                if (delta > 0) {
                    _rxScrollViewer.LineUp();
                }
                if (delta < 0) {
                    _rxScrollViewer.LineDown();
                }
                _rxScrollViewer.ScrollToLeftEnd();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ListTx_MouseWheel(object sender, MouseWheelEventArgs e) {
            ItemsControl sender_new = (ItemsControl)sender;
            if (_txScrollViewer != null) {
                int delta = e.Delta;
                // The transmit header turns the wheel into horizontal movement: one line left for
                // a positive delta and one line right for a negative one. Its vertical offset then
                // goes back to the top.
                if (delta > 0) {
                    _txScrollViewer.LineLeft();
                }
                if (delta < 0) {
                    _txScrollViewer.LineRight();
                }
                _txScrollViewer.ScrollToTop();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose() {
            // Detaches the message and wheel handlers added in the constructor. The ScrollChanged
            // handlers attached in UserControl_Loaded stay attached.
            UnregisterEvents();
        }
    }
}

#pragma warning restore 1591
