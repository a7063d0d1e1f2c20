/*
 * Keeps process-wide registries keyed by device IP address, holding one DSPParamConfig and one
 * DspModuleConfig per device. Both lookup methods search the flat ListDspModel of the device's
 * DspModuleConfig by EnumDspType and return null when the address has no entry. IPAddress keys
 * compare by address value, so a new instance for the same address finds the entry.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using DSP.Common;

namespace DSP.Config
{
    /// <summary>
    /// 参数模块及参数集合
    /// </summary>
    public class DSPParamConfigCollection
    {
        /// <summary>
        /// 设备模块管理集合
        /// </summary>
        public static Dictionary<IPAddress, DSPParamConfig> DicDSPParamConfig = new Dictionary<IPAddress, DSPParamConfig>();
        /// <summary>
        /// 设备类型模块管理集合
        /// </summary>
        public static Dictionary<IPAddress, DspModuleConfig> DicModuleConfig = new Dictionary<IPAddress, DspModuleConfig>();

        #region 获取指定模块
        /// <summary>
        /// 获取指定模块
        /// </summary>
        /// <param name="devIp">设备IP</param>
        /// <param name="dspType">指定模块ID</param>
        /// <returns></returns>
        public static DspModule GetDspModule(IPAddress devIp, EnumDspType dspType)
        {
            // Returns null if the address is missing or mapped to null; otherwise it returns the
            // first module of that type, or null when none matches.
            if (DicModuleConfig.ContainsKey(devIp) && DicModuleConfig[devIp] != null)
            {
                var item = DicModuleConfig[devIp].ListDspModel.FirstOrDefault(c => c.DspType == dspType);
                return item;
            }
            return null;
        }
        /// <summary>
        /// 获取指定类型的模块列表
        /// </summary>
        /// <param name="devIp">设备IP</param>
        public static List<DspModule> GetListDspModule(IPAddress devIp, EnumDspType dspType)
        {
            if (DicModuleConfig.ContainsKey(devIp))
            {
                // AEC1 stands for the AEC pair, so the list holds both AEC1 and AEC2 modules in
                // list order; asking for AEC2 returns only AEC2 modules.
                if (dspType == EnumDspType.AEC1)
                {
                    var item = DicModuleConfig[devIp].ListDspModel.Where(c => c.DspType == EnumDspType.AEC1 || c.DspType == EnumDspType.AEC2).ToList();

                    return item;
                }
                else
                {
                    var item = DicModuleConfig[devIp].ListDspModel.Where(c => c.DspType == dspType).ToList();
                    return item;
                }

            }
            return null;
        }
        #endregion
    }

}
