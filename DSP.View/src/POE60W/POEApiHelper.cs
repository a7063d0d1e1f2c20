using System;
using System.Runtime.InteropServices;

namespace DSP
{
    /// <summary>
    /// POE 设备（ConMon 通道）厂商库的 P/Invoke 封装：设备发现、MCU 固件升级和 POE60 的 EQ/高通/低通设置。
    /// 库文件名为 poeapi（Windows 上 poeapi.dll，Mono 下 libpoeapi.so），所有函数为 Cdecl，devName 为设备的 Dante 名称。
    /// </summary>
    public class POEApiHelper
    {
        private const string DllName = "poeapi";

        /// <summary>
        /// 设备列表更新，参数与 NMCApiHelper.C_DanteDeviceUpdateCbFuncType 相同（nmc_devInfo 指针和设备数）
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ResponseDevice(IntPtr devInfo, int count);

        /// <summary>
        /// 升级应答：packIndex 为设备已收到的包序号（0 为开始升级的应答，65535 为校验失败），errCode 为 0 表示成功
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public delegate void ResponseUpgrade(string devName, int packIndex, int errCode);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int conmon_tt_process_open(ResponseDevice callback);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int set_mcu_fw_upgrade_ack_cb(ResponseUpgrade callback);

        /// <summary>
        /// packCount 为 254 字节一包的包数，checkSum 为整个固件的字节和
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int send_starting_fw_upgrade(string devName, int packCount, int checkSum);

        /// <summary>
        /// 包序号从 1 开始
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int send_fw_pack(string devName, int packIndex, byte[] pack, int len);

        /// <summary>
        /// attr 为 poeEq_attr 的字节
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int send_setting_eq_band_request(string devName, int chn, int band, byte[] attr);

        /// <summary>
        /// attr 为 tapspass 的字节
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int send_setting_hpf_request(string devName, int chn, byte[] attr);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int send_setting_lpf_request(string devName, int chn, byte[] attr);
    }
}
