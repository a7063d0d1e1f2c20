/*
 * Static state shared by the views: the device lists, Dante view models, the current Dante device,
 * the copy buffer and the designer configs. The helpers pick the current Dante device by name and
 * build a channel-name prefix for headers. They also save device addresses to a JSON file and
 * later query each saved address, so the replies can fill the device list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using DSP.Common;
using DSP.Config;
using DSP.Models;
using DSP.Protocol;
using DSP.Theme.Controls;
using DSP.ViewModels;

namespace DSP.View
{
    /// <summary>
    /// 各界面共用的数据
    /// </summary>
    public class CommonData
    {
        /// <summary>
        /// 设备列表（搜索到的及本地添加的设备）
        /// </summary>
        public static DeviceListViewModel _deviceListViewModel = new DeviceListViewModel();
        /// <summary>
        /// 用户界面设计中按地址段加入的离线设备
        /// </summary>
        public static DeviceListViewModel _userOffDeviceListViewModel = new DeviceListViewModel();
        public static DanteMainViewModel _danteMainViewModel = new DanteMainViewModel();
        public static PannelMainViewModel _pannelMainViewModel = new PannelMainViewModel();
        /// <summary>
        /// 当前查看的Dante设备
        /// </summary>
        public static DSP.Models.Dante CurrentDante;
        /// <summary>
        /// EQ的Q值是否按倍频程显示
        /// </summary>
        public static bool IsDisplayOCT;
        /// <summary>
        /// 本地保存的设计模板
        /// </summary>
        public static TemplateJson LocalTemplateJson = new TemplateJson();
        /// <summary>
        /// 用户界面设计中复制的元素
        /// </summary>
        public static List<DragBaseElement> _listCopyedEl = new List<DragBaseElement>();

        /// <summary>
        /// 界面设计器的全局配置、菜单配置与权限配置（随工程文件保存）
        /// </summary>
        public static UserGlobalConfig GlobalConfigData = new UserGlobalConfig();
        public static object MenuConfigData;
        public static RootConfig RootConfigData;

        /// <summary>
        /// Assigning GlobalConfigData does not raise this. Callers must call
        /// NotifyGlobalConfigDataChanged after changing it.
        /// </summary>
        public static event EventHandler GlobalConfigDataChanged;

        public static void NotifyGlobalConfigDataChanged()
        {
            // Raised with a null sender, so handlers cannot tell who made the change.
            GlobalConfigDataChanged?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// 按设备名选当前Dante设备：先找接收列表，没有再找发送列表
        /// </summary>
        public static void SetCurrentDevice(string devName)
        {
            // If a name is in both lists, the receive entry wins. If the name is in neither,
            // CurrentDante becomes null.
            CurrentDante = _danteMainViewModel.ListDanteRx.FirstOrDefault(c => c.DevName == devName)
                ?? _danteMainViewModel.ListDanteTx.FirstOrDefault(c => c.DevName == devName);
        }

        /// <summary>
        /// 参数页标题前的通道名：模块所在的通道，没有模块时为当前通道；不指定设备时为NMC麦克风的输入
        /// </summary>
        public static string GetHeaderPrefix(ChanType chanType, IPAddress devIP = null, BaseParam param = null)
        {
            // With no device address, chanType and param are ignored and the NMC microphone name
            // is returned.
            if (devIP == null)
            {
                return ((InputSource)ParamManager.NMCDspParamDic["INPUT"][0]).ChanInputList[0].MicName;
            }
            if (chanType == ChanType.OUTPUT)
            {
                // A given param's ChnnIndex overrides the current channel. For example, ChnnIndex
                // 2 returns ChanOutputList[2].ChanName whatever output is selected.
                return OutputViewModel.OutputModel(devIP).ChanOutputList[param != null ? param.ChnnIndex : ParamManagerCollection.DicParamManager[devIP].CurrentOutputChanIndex].ChanName;
            }
            return InputViewModel.InputModel(devIP).ChanInputList[param != null ? param.ChnnIndex : ParamManagerCollection.DicParamManager[devIP].CurrentInputChanIndex].ChanName;
        }

        /// <summary>
        /// 设备列表中各设备的地址
        /// </summary>
        private static string LocalDeviceListPath
        {
            // The path is built under ConfigHelper.ProgressPath in its Config folder.
            get { return Path.Combine(ConfigHelper.ProgressPath, @"Config\LocalDevices.json"); }
        }

        public static void SaveLocalDeviceList()
        {
            // Only the address strings are written, not names or versions, and each save replaces
            // the whole file.
            File.WriteAllText(LocalDeviceListPath, JsonHelper.GetJsonString(_deviceListViewModel.DeviceList.Select(d => d.IPAddr.ToString()).ToList()));
        }

        /// <summary>
        /// 向保存的各地址查询设备信息，回复与搜索到的设备一样加入设备列表（不同网段的设备搜索不到）
        /// </summary>
        public static void LoadLocalDeviceList()
        {
            // A missing file just means nothing is loaded. No error is raised.
            if (!File.Exists(LocalDeviceListPath))
            {
                return;
            }
            foreach (string ip in JsonHelper.JsonToObject<List<string>>(File.ReadAllText(LocalDeviceListPath)))
            {
                // IPAddress.Parse throws on a malformed entry. That ends the loop, so the
                // addresses after it are never queried.
                CmdManager.GetDeviceInfo(IPAddress.Parse(ip));
            }
        }
    }
}
