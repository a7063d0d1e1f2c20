/*
 * Keeps the DSP parameter models for devices and converts them to and from the device setup
 * structs. ParamManagerCollection holds one ParamManager per IP, plus a clipboard shared by all of
 * them. The NMC section is static: AnalysisTop builds the five NMC module models on its first call
 * and then fills them from a tag_setup. CompileTop copies the models back into TagSetup, so it has
 * no effect until AnalysisTop has run. The instance members save parameters into the module config
 * and add up CPU use from the modules placed on each input or output channel.
 */
using DSP.Common;
using DSP.Config;
using DSP.Models;
using DSP.Protocol;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace DSP.Models
{
    /// <summary>
    /// One recorded change: the object changed, the kind of operation, and the values before and
    /// after.
    /// </summary>
    [Serializable]
    /// <summary>
    /// 记录操作的参数及新旧值
    /// </summary>
    public class OperateCmd
    {
        /// <summary>
        /// 顶层Element，通常是ViewModel或EditObj
        /// </summary>
        public object ParentObj;
        public object OperateObj;
        public Enum_OperateType OperateType;
        public Object OldValue;
        public Object NewValue;

        /// <summary>
        /// Swaps OldValue and NewValue so the same record can be applied in the opposite direction.
        /// Calling it twice restores the original order.
        /// </summary>
        public void DoEvents()
        {
            var tmpValue = OldValue;
            OldValue = NewValue;
            NewValue = tmpValue;
        }
    }
    public class ParamManagerCollection
    {
        /// <summary>
        /// Keyed by device IP; static, so every part of the program sees the same managers.
        /// </summary>
        public static Dictionary<IPAddress, ParamManager> DicParamManager = new Dictionary<IPAddress, ParamManager>();
        /// <summary>
        /// Static and shared across all managers, unlike the per-manager ClipboardChanList and
        /// AllChanDataClipboardList.
        /// </summary>
        public static List<BaseParam> ClipboardList = new List<BaseParam>();
        public static void InitNetInfo()
        {
            // IPList is passed by ref, so the detection call can replace the list field itself,
            // not only its contents.
            UDPCollection.DectectNetInterface(ref UDPCollection.IPList);
        }
        public static ParamManager CurrentParamManager
        {
            get
            {
                // The current manager is the one keyed by the loopback address. The getter throws
                // KeyNotFoundException if none is registered under it.
                return DicParamManager[System.Net.IPAddress.Parse("127.0.0.1")];
            }
        }
    }

    /// <summary>
    /// 参数管理：一台设备的DSP参数模型及其与设备结构体的转换
    /// </summary>
    public partial class ParamManager
    {
        #region NMC设备（Dante/AES67麦克风，一次连接一台）
        /// <summary>
        /// 当前NMC设备的参数结构体
        /// </summary>
        public static DataStructs_NMC.tag_setup TagSetup;

        /// <summary>
        /// NMC设备的DSP参数模型，按模块名称（INPUT、XOVER、MYEQ、COMPRESS、FEEDBACKSUPPRESSOR），每项一个模型
        /// </summary>
        public static Dictionary<string, List<BaseParam>> NMCDspParamDic = new Dictionary<string, List<BaseParam>>();

        /// <summary>
        /// 参数改变是否发送到NMC设备：解析参数时为false
        /// </summary>
        public static bool IsSendToNMCDevice = true;

        /// <summary>
        /// 把NMC设备的参数结构体读入各模型，模型在第一次读入时建立
        /// </summary>
        public static void AnalysisTop(IPAddress ip, DataStructs_NMC.tag_setup tagParams)
        {
            // Parsing runs with sending turned off, so values that FillParams writes are marked as
            // coming from the device.
            IsSendToNMCDevice = false;
            // The finally block sets the flag back to true even if a FillParams call throws; it
            // always ends true, not at whatever value it had before.
            try
            {
                // Models are built only on the first call. Later calls reuse them, so a different
                // ip passed later does not change the DevIP of the existing models.
                if (NMCDspParamDic.Count == 0)
                {
                    // INPUT gets one ChanInput added by hand instead of going through InitParam
                    // like the other four modules.
                    InputSource input = new InputSource { Name = "INPUT", DeviceType = EnumDeviceType.TYPE_nmc, DevIP = ip };
                    input.ChanInputList.Add(new ChanInput { DeviceType = EnumDeviceType.TYPE_nmc, DevIP = ip });
                    NMCDspParamDic.Add(input.Name, new List<BaseParam> { input });
                    // Each module is stored as a one-item list under its name, which is why every
                    // lookup below uses index [0].
                    foreach (BaseParam param in new BaseParam[] { new XOver { Name = "XOVER" }, new PoE60EQ { Name = "MYEQ" }, new InCompress { Name = "COMPRESS" }, new AFC { Name = "FEEDBACKSUPPRESSOR" } })
                    {
                        param.InitParam(EnumDeviceType.TYPE_nmc, ip);
                        NMCDspParamDic.Add(param.Name, new List<BaseParam> { param });
                    }
                }
                // Each FillParams receives the matching sub-struct of tag_setup; a missing key
                // here would throw KeyNotFoundException.
                NMCDspParamDic["INPUT"][0].FillParams(tagParams.input);
                NMCDspParamDic["XOVER"][0].FillParams(tagParams.xOver);
                NMCDspParamDic["MYEQ"][0].FillParams(tagParams.eq);
                NMCDspParamDic["COMPRESS"][0].FillParams(tagParams.comp);
                NMCDspParamDic["FEEDBACKSUPPRESSOR"][0].FillParams(tagParams.feedback);
            }
            finally
            {
                IsSendToNMCDevice = true;
            }
        }

        /// <summary>
        /// 把各模型的当前值收回NMC设备的参数结构体（保存参数文件、保存到设备）；
        /// 模型尚未建立（AnalysisTop 未运行）时结构体保持原样（启动时载入的默认参数）
        /// </summary>
        public static void CompileTop()
        {
            if (NMCDspParamDic.Count == 0)
            {
                return;
            }
            // Each cast must match the struct type the model's FillAudioStruct returns, otherwise
            // InvalidCastException is thrown partway and the earlier fields are already written.
            TagSetup.input = (DataStructs.tag_input)NMCDspParamDic["INPUT"][0].FillAudioStruct();
            TagSetup.xOver = (DataStructs.tag_crossover)NMCDspParamDic["XOVER"][0].FillAudioStruct();
            TagSetup.eq = (DataStructs.tag_poeeq)NMCDspParamDic["MYEQ"][0].FillAudioStruct();
            TagSetup.comp = (DataStructs.tag_compress)NMCDspParamDic["COMPRESS"][0].FillAudioStruct();
            TagSetup.feedback = (DataStructs.tag_feedback)NMCDspParamDic["FEEDBACKSUPPRESSOR"][0].FillAudioStruct();
        }
        #endregion

        /// <summary>
        /// 参数改变是否同步到设备
        /// </summary>
        private bool isSendToDevice;
        private eproc_type currentAutoMixerType;
        private eproc_type currentANSType;

        /// <summary>
        /// 参数是否由本软件修改（解析设备数据及联动时为false，不再回发设备）
        /// </summary>
        public bool IsChangeBySelf = true;
        /// <summary>
        /// 是否正在修改编组的值（此时不做联动）
        /// </summary>
        public bool IsGroupValueChanged;
        /// <summary>
        /// 是否显示生成的命令
        /// </summary>
        public bool IsShowCmd;
        /// <summary>
        /// 电平数据中各块的位置
        /// </summary>
        public List<MeterTypeData> ListLevelData = new List<MeterTypeData>();
        /// <summary>
        /// 复制的通道
        /// </summary>
        public List<IChanViewData> ClipboardChanList = new List<IChanViewData>();
        /// <summary>
        /// 复制的通道上的全部DSP模块
        /// </summary>
        public List<BaseParam> AllChanDataClipboardList = new List<BaseParam>();
        /// <summary>
        /// 输入、输出、混音、自动混音各页显示的通道范围
        /// </summary>
        public List<PageData> ListInputPageDta = new List<PageData>();
        public List<PageData> ListOutputPageData = new List<PageData>();
        public List<PageData> ListMainMixerPageData = new List<PageData>();
        public List<PageData> ListAutoMixerPageData = new List<PageData>();

        /// <summary>
        /// 把当前参数存入模块配置，之后InitParam重建模型时沿用这些参数
        /// </summary>
        public void CompileData(IPAddress ip, EnumDeviceType deviceType)
        {
            // With no module config for this IP, nothing is saved.
            if (!DSPParamConfigCollection.DicModuleConfig.ContainsKey(ip))
            {
                return;
            }
            DspModuleConfig moduleConfig = DSPParamConfigCollection.DicModuleConfig[ip];
            // Builds one sequence: the device-level modules, then every module on every input
            // channel, then every module on every output channel.
            IEnumerable<DspModule> modules = moduleConfig.ListDspModel
                .Concat(moduleConfig.ListInputDspModel.SelectMany(c => c))
                .Concat(moduleConfig.ListOutputDspModel.SelectMany(c => c));
            foreach (DspModule module in modules)
            {
                // A module whose DspIndex has no entry in DspParamDic keeps the Params it already
                // had.
                if (DspParamDic.ContainsKey(module.DspIndex))
                {
                    module.Params = DspParamDic[module.DspIndex];
                }
            }
        }

        /// <summary>
        /// 44DA与64D的参数解析不在本工程中：只保存参数并按模块配置重建默认模型
        /// </summary>
        public void AnalysisVertex_44da(DataStructs_44DA.tag_setup tagParams, IPAddress _demoip, EnumDeviceType deviceType)
        {
            // Only the struct is kept. The models are rebuilt by InitParam from the module config,
            // not from tagParams.
            TagSetup_44DA = tagParams;
            InitParam(_demoip, deviceType);
        }

        public void AnalysisVertex_64d(DataStructs_64D.tag_setup tagParams, IPAddress _demoip, EnumDeviceType deviceType)
        {
            TagSetup_64D = tagParams;
            InitParam(_demoip, deviceType);
        }

        /// <summary>
        /// 按输入通道上的模块重算输入部分的CPU占用（DSPParamConfig.CPU_Input）
        /// </summary>
        public void CaculateCPUInput()
        {
            // Throws KeyNotFoundException if _demoip is missing from either dictionary.
            DSPParamConfigCollection.DicDSPParamConfig[_demoip].CPU_Input = caculateCPU(DSPParamConfigCollection.DicModuleConfig[_demoip].ListInputDspModel);
        }

        /// <summary>
        /// 按输出通道上的模块重算输出部分的CPU占用（DSPParamConfig.CPU_Output）
        /// </summary>
        public void CaculateCPUOutput()
        {
            DSPParamConfigCollection.DicDSPParamConfig[_demoip].CPU_Output = caculateCPU(DSPParamConfigCollection.DicModuleConfig[_demoip].ListOutputDspModel);
        }

        /// <summary>
        /// 各通道模块的CPU比例（ConfigHelper.DicDspCPU）之和，表中没有的模块（NONE等）不计
        /// </summary>
        private static double caculateCPU(List<List<DspModule>> listChanModule)
        {
            // Flattens all channels and sums the table value of each module type found in
            // DicDspCPU. Example: modules with table values 2.5 and 1.0, plus one type absent from
            // the table, give 3.5. An empty list gives 0.
            return listChanModule.SelectMany(c => c).Where(c => ConfigHelper.DicDspCPU.ContainsKey(c.DspType)).Sum(c => ConfigHelper.DicDspCPU[c.DspType]);
        }
    }
}
