using System;
using System.Collections.ObjectModel;
using DSP.Models.BlueToothPannel;
using DSP.Protocol.BlueTooth;
using DSP.Protocol;

namespace DSP.Models
{
    public class BtDevManager
    {
        /// <summary>
        /// Shared by all callers; adding or removing panels raises CollectionChanged, which WPF
        /// list bindings follow.
        /// </summary>
        public static ObservableCollection<BlueToothPannel.BlueToothPannel> BtPannels = new ObservableCollection<BlueToothPannel.BlueToothPannel>();

        /// <summary>
        /// Raised when notify message.
        /// </summary>
        public static event EventHandler<BtMsgEventArgs> ReportMsgEvent;

        /// <summary>
        /// The current int ptr.
        /// </summary>
        public static IntPtr CurrentIntPtr { get; set; }

        /// <summary>
        /// Sets the blue tooth config.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="config">Config.</param>
        public static void SetBlueToothConfig(string name, IntPtr config)
        {
            // Acts on whatever handle CurrentIntPtr holds at call time, so assign it before
            // configuring.
            BlueToothApiHelper.Bt_Set_Config(CurrentIntPtr, name, config);
        }

        /// <summary>
        /// Upgrades the blue tooth dev.
        /// </summary>
        /// <returns>The blue tooth dev.</returns>
        /// <param name="fileName">File name.</param>
        /// <param name="devName">Dev name.</param>
        /// <param name="devNum">Dev number.</param>
        public static int UpgradeBlueToothDev(string fileName, IntPtr devName, int devNum)
        {
            // Fixed value passed on every upgrade; the helper's result is returned unchanged.
            int upgradeParam = 29245;
            return BlueToothApiHelper.Bt22_AppUpgrade(CurrentIntPtr, fileName, devName, devNum, upgradeParam);
        }

        /// <summary>
        /// Raises the notify message event.
        /// </summary>
        /// <param name="args">Arguments.</param>
        public static void RaiseNotifyMsgEvent(BtMsgEventArgs args)
        {
            if (ReportMsgEvent != null)
            {
                // Sender is null because the event is static; with no subscribers the message is
                // dropped.
                ReportMsgEvent(null, args);
            }
        }
    }

    /// <summary>
    /// Report event arguments.
    /// </summary>
    public class BtMsgEventArgs : EventArgs
    {
        public BtMsgType MsgType;
        public string Msg;
        public bool IsAutoClose;
        public int AutoCloseTime;
    }
}
