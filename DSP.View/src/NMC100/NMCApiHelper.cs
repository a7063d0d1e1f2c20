/*
 * Binds the native NMC100 library's functions for use from C#. One call creates the instance and
 * two register callbacks. Most of the others take a device's Dante name and send it a command:
 * connecting, setting one parameter, or saving, loading or renaming presets. Every function except
 * Nmc100Init returns a plain int, and none returns device data, so device lists and replies reach
 * managed code only through the two delegate types. Delegates passed to the listener functions
 * become native function pointers, so the caller must keep the delegate objects referenced while
 * the library may still call them.
 */
using System;
using System.Runtime.InteropServices;

namespace DSP.View.NMC100
{
    /// <summary>
    /// NMC100 (Dante) 麦克风厂商库的 P/Invoke 封装。库文件名为 nmc100api（Windows 上 nmc100api.dll，
    /// Mono 下 libnmc100api.so）。所有函数为 Cdecl，字符串按 ANSI 传入；pInstance 为 Nmc100Init 的返回值，
    /// pDevName 为设备的 Dante 名称。设备的回复经 SetDanteMsgListener 注册的回调送回。
    /// </summary>
    public class NMCApiHelper
    {
        /// <summary>
        /// Every DllImport below uses this constant, so renaming the library needs only this value;
        /// leaving out the prefix and extension lets the loader add the platform's own.
        /// </summary>
        private const string DllName = "nmc100api";

        /// <summary>
        /// 设备列表更新：devInfo 指向 nmc_devInfo，count 为其中的设备数；devInfo 为空表示列表失效，需重新搜索。
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void C_DanteDeviceUpdateCbFuncType(IntPtr devInfo, int count);

        /// <summary>
        /// 设备消息：dataType 为 NMCDataType，data 的布局由 dataType 决定，仅在回调期间有效。
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public delegate void C_DanteMsgCbFuncType(string devName, int dataType, IntPtr data, int size);

        /// <summary>
        /// Returns an opaque native pointer that managed code never reads and only passes back as
        /// pInstance.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr Nmc100Init();

        /// <summary>
        /// This listener is the only declared way a device list reaches managed code; no function
        /// here returns one.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetDanteDeviceUpdateListener(IntPtr pInstance, C_DanteDeviceUpdateCbFuncType callback);

        /// <summary>
        /// devName is converted from an ANSI char pointer for each call; anything needed from data
        /// must be copied out, for example with Marshal.Copy, before the callback returns.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetDanteMsgListener(IntPtr pInstance, C_DanteMsgCbFuncType callback);

        /// <summary>
        /// networkCardName is passed in the system ANSI code page, so characters outside it may not
        /// reach the library unchanged.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetCmmInterfaces(IntPtr pInstance, string networkCardName);

        /// <summary>
        /// Only an int comes back here; any devices that are found can arrive only through the
        /// update listener.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int RefreshDanteDevices(IntPtr pInstance);

        /// <summary>
        /// Like every function that takes pDevName, this one addresses the device by its name
        /// string, not by an index or a handle.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int ConnectDev(IntPtr pInstance, string pDevName);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int DisconnectDev(IntPtr pInstance, string pDevName);

        /// <summary>
        /// Takes only the instance and name; no payload is sent with the call.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int BeatDev(IntPtr pInstance, string pDevName);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int PingDev(IntPtr pInstance, string pDevName);

        /// <summary>
        /// tagSetUp 指向按 tag_setup 布局的整块参数
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetConfig(IntPtr pInstance, string pDevName, IntPtr tagSetUp);

        /// <summary>
        /// presetId is passed as it is given; this wrapper does not check its range.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SaveConfig(IntPtr pInstance, string pDevName, int presetId);

        /// <summary>
        /// Only an int comes back; the preset's content is not returned by this call.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int GetConfig(IntPtr pInstance, string pDevName, int presetId);

        /// <summary>
        /// 只设置一个模块（model 为 ConfigEnum），data 为该模块结构体的字节
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetPresetModel(IntPtr pInstance, string pDevName, int model, byte[] data, int len);

        /// <summary>
        /// Both the current and the new name are passed as ANSI strings.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetDanteDevName(IntPtr pInstance, string pDevName, string pNewName);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetDevChanName(IntPtr pInstance, string pDevName, string pNewName);

        /// <summary>
        /// Gain values are plain 32-bit ints; the wrapper sets no unit or scale.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetGain(IntPtr pInstance, string pDevName, int Gain);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetMaxGain(IntPtr pInstance, string pDevName, int Gain);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetMinGain(IntPtr pInstance, string pDevName, int Gain);

        /// <summary>
        /// On/off states are passed as int, not bool, so the library gets a 32-bit value.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetPhantomPowerReq(IntPtr pInstance, string pDevName, int Status);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetMicAdcGain(IntPtr pInstance, string pDevName, int Val);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetIfRevertPhaseReq(IntPtr pInstance, string pDevName, int Status);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetMuteStatus(IntPtr pInstance, string pDevName, int Status);

        /// <summary>
        /// Filter picks which crossover filter is addressed; every crossover setter takes it before
        /// its value.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetCrossoverIfBypass(IntPtr pInstance, string pDevName, int Filter, int Status);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetCrossoverGain(IntPtr pInstance, string pDevName, int Filter, int Gain);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetCrossoverFreq(IntPtr pInstance, string pDevName, int Filter, int Freq);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetCrossoverType(IntPtr pInstance, string pDevName, int Filter, int Type);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetCrossoverOrder(IntPtr pInstance, string pDevName, int Filter, int Order);

        /// <summary>
        /// Sets bypass for the equaliser as a whole, while SetEqIfBypass below takes an Index and
        /// affects a single band.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetEqAllIfBypass(IntPtr pInstance, string pDevName, int Status);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetEqIfBypass(IntPtr pInstance, string pDevName, int Index, int Status);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetEqType(IntPtr pInstance, string pDevName, int Index, int Type);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetEqFreq(IntPtr pInstance, string pDevName, int Index, int Freq);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetEqGain(IntPtr pInstance, string pDevName, int Index, int Gain);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetEqQ(IntPtr pInstance, string pDevName, int Index, int Q);

        /// <summary>
        /// Compressor bypass and split frequency take no Index; gain, knee, threshold, ratio,
        /// attack and release each take an Index.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetCompressorIfBypass(IntPtr pInstance, string pDevName, int Status);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetCompressorSplitFreq(IntPtr pInstance, string pDevName, int Freq);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetCompressorGain(IntPtr pInstance, string pDevName, int Index, int Gain);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetCompressorKnee(IntPtr pInstance, string pDevName, int Index, int Knee);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetCompressorThreshold(IntPtr pInstance, string pDevName, int Index, int Threshold);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetCompressorRatio(IntPtr pInstance, string pDevName, int Index, int Ratio);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetCompressorAttack(IntPtr pInstance, string pDevName, int Index, int AttackTime);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetCompressorRelease(IntPtr pInstance, string pDevName, int Index, int ReleaseTime);

        /// <summary>
        /// Feedback bypass, panic, depth, threshold, Q and step take no Index; only the filter
        /// frequency, gain and mode take one.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetFeedbackIfBypass(IntPtr pInstance, string pDevName, int Status);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetFeedbackFilterFreq(IntPtr pInstance, string pDevName, int Index, int Freq);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetFeedbackFilterGain(IntPtr pInstance, string pDevName, int Index, int Gain);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetFeedbackFilterMode(IntPtr pInstance, string pDevName, int Index, int Mode);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetFeedbackPanic(IntPtr pInstance, string pDevName, int Val);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetFeedbackFilterDepth(IntPtr pInstance, string pDevName, int Depth);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetFeedbackThreshold(IntPtr pInstance, string pDevName, int Threshold);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetFeedbackQ(IntPtr pInstance, string pDevName, int Val);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetFeedbackStep(IntPtr pInstance, string pDevName, int Val);

        /// <summary>
        /// Takes only the instance and name; no values are sent.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int ClearFeedbackArgs(IntPtr pInstance, string pDevName);

        /// <summary>
        /// Returns only an int; the names themselves come back through the message listener.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int GetPresetName(IntPtr pInstance, string pDevName);

        /// <summary>
        /// presetNames 为 15 个 16 字节的预设名（Big5），回复经 UPDATE_PRESET_NAME 消息送回
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int SetPresetName(IntPtr pInstance, string pDevName, string presetNames);

        /// <summary>
        /// Takes only the instance and name; which preset is affected is not chosen by the caller.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int Preset_reset(IntPtr pInstance, string pDevName);
    }
}
