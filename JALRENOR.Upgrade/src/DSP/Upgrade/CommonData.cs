/*
 * Holds the static state shared across one upgrade run: the selected device type, the firmware
 * image path and bytes, a version value, and the single device list view model that the screen
 * binds to.
 */
using SimpleMvvmToolkit;

namespace DSP.Upgrade
{
    ///要升级设备的数据类型
    public class CommonData
    {
        /// <summary>
        /// 要升级设备的市场型号
        /// </summary>
        public static int UpgradeDeviceType;

        /// <summary>
        /// 固件数据镜像的绝对路径
        /// </summary>
        public static string UpgradeDataFilePath;

        /// <summary>
        /// 固件数据镜像字节数组
        /// </summary>
        public static byte[] UpgradeData;



        public static int FirmwareVer=int.MinValue;



       

        /// <summary>
        /// This instance is created on first use of CommonData, and its constructor subscribes to
        /// the message events.
        /// </summary>
        public static DeviceListViewModel _deviceListViewModel = new DeviceListViewModel();

    }



}
