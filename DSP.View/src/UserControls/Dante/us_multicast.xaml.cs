/*
 * Shows the current Dante device's transmit channels and lets the user create or delete flows for
 * it. Checkboxes set IsSelected on entries of CommonData.CurrentDante.ListChanTx. The create and
 * delete buttons read that state or the selected grid row, build dante_flow structures, show the
 * gridMask overlay and start a 5-second timer. The overlay is hidden and the timer stopped by
 * whichever comes first: a response on the static MsgManager.DanteFlowRes event, or the timer
 * elapsing. Both paths reach the UI through Dispatcher.BeginInvoke. Dispose must be called to
 * detach the static event and release the timer.
 */
using DSP.Protocol;
using static DSP.Protocol.DataStructs;
using DSP.Models;
using DSP.Theme.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using DSP.Common;
using System.Timers;

namespace DSP.View.UserControls.Dante
{
    /// <summary>
    /// us_multicast.xaml 的交互逻辑
    /// </summary>
    public partial class us_multicast : UserControl
    {
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, so its handler may not
        /// touch UI elements directly. The create and delete buttons start it, and both callbacks
        /// stop it.
        /// </summary>
        Timer timerRecord = new Timer();
        public us_multicast()
        {
            InitializeComponent();
            ListenEvent();
            InitTimer();
        }

        private void InitTimer()
        {
            timerRecord.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            // 5000 ms is the longest the overlay stays visible when no flow response arrives.
            timerRecord.Interval = 5000;
        }
        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            // Queues the overlay reset onto the UI dispatcher, because this runs off the UI
            // thread.
            Dispatcher.BeginInvoke(new Action(OnTimerProcRecordError));
        }
        void ListenEvent()
        {
            this.Loaded += new RoutedEventHandler(us_Dante_Loaded);
            // The event is static, so this subscription keeps the control reachable until
            // RemoveListener runs from Dispose.
            MsgManager.DanteFlowRes += MsgManager_DanteFlowRes;
        }

        void RemoveListener()
        {
            this.Loaded -= new RoutedEventHandler(us_Dante_Loaded);
            MsgManager.DanteFlowRes -= MsgManager_DanteFlowRes;
        }

        /// <summary>
        /// Every response clears the overlay, whatever its opt value (the buttons here send 1 for
        /// create and 3 for delete). A failed cast of e.obj is swallowed, and the finally block
        /// still runs.
        /// </summary>
        void MsgManager_DanteFlowRes(object sender, NetEventArgs e)
        {
            try
            {
                dante_flow res = (dante_flow)e.obj;
                switch (res.opt)
                {
                    case 1:
                        break;
                    case 2:
                        break;
                    case 3:
                        break;
                }

            }
            catch (Exception)
            {
            }
            finally
            {
                // BeginInvoke lets the reset run on the UI thread whichever thread raised the
                // event.
                Dispatcher.BeginInvoke(new Action(OnTimerProcRecordErrorE));
            }
        }

        void us_Dante_Loaded(object sender, RoutedEventArgs e)
        {
            // Binding at Loaded picks up whichever device is current when the control is shown.
            this.DataContext = CommonData.CurrentDante;
        }

        private void CreateFlow_Click(object sender, RoutedEventArgs e)
        { //创建流。。。。
            // Returns before the overlay is shown, so nothing is left masked.
            if (CommonData.CurrentDante == null)
            { //无设备列表
                return;
            }
            gridMask.Visibility = Visibility.Visible;
            byte[] txs = new byte[20];
            int index = 0;
            int chanIndex = 1;
            List<byte> chanList = new List<byte>();
            // chanIndex is the 1-based position of every channel, selected or not, so channel
            // numbers are kept. For example, selecting the first and third channels gives [1, 3].
            foreach (DanteChan chan in CommonData.CurrentDante.ListChanTx)
            {
                if (chan.IsSelected == true)
                {
                    chanList.Add(Convert.ToByte(chanIndex));
                    index++;
                }
                chanIndex++;
            }
            // index always equals chanList.Count at this point.
            if (index == 0)
            {
                PopupWindow msgBox = new PopupWindow();
                msgBox.ShowMessage("请选择相应的通道", EnumButtonStyle.OK, EnumMessageType.WARNING);
                gridMask.Visibility = Visibility.Collapsed;
                return;
            }
            else
            {
                int maxSlot = 8; //每个流最多8个通道
                // For example, 19 selected channels give slotCount = ceil(19/8) = 3 and a
                // remainder of 3, so the flows hold 8, 8 and 3 slots. With 16 channels the
                // remainder is 0, so the last flow also takes 8.
                int slotCount = (int)Math.Ceiling(chanList.Count / (maxSlot * 1.0));
                int slotRemainder = chanList.Count % maxSlot;
                for (int i = 0; i < slotCount; i++)
                {
                    dante_flow sCreate = new dante_flow(0);
                    sCreate.opt = 1;
                    sCreate.device_name = CommonData.CurrentDante.DevName;
                    if (i == slotCount - 1 && slotRemainder > 0)
                    {
                        sCreate.slot_num = (byte)slotRemainder;
                    }
                    else
                    {
                        sCreate.slot_num = (byte)maxSlot;
                    }
                    // Copies the next slot_num channel numbers, starting at offset i*8, into this
                    // flow's slots.
                    Array.ConstrainedCopy(chanList.ToArray(), i * maxSlot, sCreate.slots, 0, sCreate.slot_num);
                }
                // The timer clears the overlay after 5 s if no response comes back.
                timerRecord.Start();
            }
        }

        private void delFlow_Click(object sender, RoutedEventArgs e)
        { //删除流。。。。
            // Deletion works on the row selected in datagrid_flow; with no selection only a
            // warning is shown.
            Flow flow = datagrid_flow.SelectedItem as Flow;
            if (flow != null)
            {
                if (CommonData.CurrentDante == null)
                { //无设备列表
                    return;
                }
                gridMask.Visibility = Visibility.Visible;
                dante_flow sCreate = new dante_flow(0);
                sCreate.device_name = CommonData.CurrentDante.DevName;
                // The byte cast keeps only the low 8 bits of the ID.
                sCreate.flow_id = (byte)flow.ID;
                sCreate.opt = 3;
                timerRecord.Start();
            }
            else
            {
                PopupWindow msgBox = new PopupWindow();
                msgBox.ShowMessage("请选择流", EnumButtonStyle.OK, EnumMessageType.WARNING);
            }
        }

        /// <summary>
        /// Tag holds a zero-based index into ListChanTx. Unchecking clears that channel's
        /// selection, and int.Parse throws if the tag is not numeric.
        /// </summary>
        private void AddRevChan_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            if (cb != null)
            {
                CommonData.CurrentDante.ListChanTx[int.Parse(cb.Tag.ToString())].IsSelected = false;
            }
        }
        private void AddTxChan_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            if (cb != null)
            {
                CommonData.CurrentDante.ListChanTx[int.Parse(cb.Tag.ToString())].IsSelected = true;
            }
        }

        private void datagrid_flow_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
        }

        /// <summary>
        /// This is not reached through IDisposable, so the owner has to call it, or the static
        /// event subscription stays in place.
        /// </summary>
        public void Dispose()
        {
            RemoveListener();
            timerRecord.Stop();
            timerRecord.Dispose();
        }

        /// <summary>
        /// Timer path: hides the overlay and stops the timer so it does not fire again every 5 s.
        /// </summary>
        private void OnTimerProcRecordError()
        {
            gridMask.Visibility = Visibility.Collapsed;
            timerRecord.Stop();
        }

        /// <summary>
        /// Response path: does the same reset as the timer path.
        /// </summary>
        private void OnTimerProcRecordErrorE()
        {
            gridMask.Visibility = Visibility.Collapsed;
            timerRecord.Stop();
        }
    }
}
