/*
 * Lets the user rename the current Dante device's receive channels from a data grid. When a cell
 * edit ends, an empty name is replaced by the row's 1-based number padded to two digits. A name
 * longer than 15 UTF-8 bytes after trailing whitespace is removed is ignored. Otherwise the
 * trimmed name is placed in a dante_channel_name with tx 0 and packed by DataPack.ToBytes.
 */
using DSP.Protocol;
using static DSP.Protocol.DataStructs;
using DSP.Common;
using DSP.Models;
using DSP.Theme.Controls.Dialogs;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media.Animation;

namespace DSP.View.UserControls.Dante
{
    /// <summary>
    /// us_revChannels.xaml 的交互逻辑
    /// </summary>
    public partial class us_revChannels : UserControl
    {

        public us_revChannels()
        {
            InitializeComponent();
            ListenEvent();
            InitializeComponentProperty();
        }
        void ListenEvent()
        {
            this.datagrid_rxChan.CellEditEnding += new EventHandler<DataGridCellEditEndingEventArgs>(datagrid_rxChan_CellEditEnding);
        }

        void RemoveListener()
        {
            this.datagrid_rxChan.CellEditEnding -= new EventHandler<DataGridCellEditEndingEventArgs>(datagrid_rxChan_CellEditEnding);
        }

        void InitializeComponentProperty()
        {
            this.DataContext = CommonData.CurrentDante;
        }

        private void datagrid_rxChan_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // The row index is zero-based and channel numbers are 1-based. Row 0 defaults to "01"
            // and row 9 to "10".
            int channel = e.Row.GetIndex();
            DanteChan chan = (e.EditingElement as ContentPresenter).Content as DanteChan;
            if (chan != null)
            {
                if (String.IsNullOrEmpty(chan.Name))
                {
                    if (channel < 9)
                    {
                        chan.Name = "0" + (channel + 1) + "";
                    }
                    else
                    {
                        chan.Name = (channel + 1).ToString();
                    }
                }
                else
                {
                    // This counts bytes, not characters, so a six-character Chinese name (18
                    // bytes) is rejected. Returning sends nothing but leaves the edited text in
                    // the grid.
                    if (System.Text.Encoding.UTF8.GetByteCount(chan.Name.TrimEnd()) > 15)
                    { //长度超过15个字符
                        return;
                    }

                }
                // Trim also strips leading spaces, so the encoded name is never longer than the
                // byte count checked above.
                setRx_ChannelName(channel + 1, chan.Name.Trim());
            }
        }

        private void setRx_ChannelName(int channel, string name)
        {
            dante_channel_name dc = new dante_channel_name(0);
            dc.channel = (byte)channel; //通道
            byte[] NB = System.Text.Encoding.UTF8.GetBytes(name);
            // Copies exactly NB.Length bytes. The rest of channel_name keeps whatever the
            // dante_channel_name(0) constructor set.
            Array.ConstrainedCopy(NB, 0, dc.channel_name, 0, NB.Length);
            dc.device_name = CommonData.CurrentDante.DevName;
            // tx = 0 is the only field that differs from the transmit-channel control's version.
            dc.tx = 0;
            byte[] data = DataPack.ToBytes(dc);
        }

        /// <summary>
        /// Detaches the CellEditEnding handler that ListenEvent attached.
        /// </summary>
        public void Dispose()
        {
            RemoveListener();
        }
    }
}
