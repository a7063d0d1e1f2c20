/*
 * Returns the SystemSetting parameters stored for one device and DSP index, or null when that
 * index is absent.
 */
using DSP.Config;
using DSP.Models;
using System.Net;

namespace DSP.ViewModels
{
    /// <summary>
    /// 关于 SystemSettingViewModel的说明
    /// </summary>
    public class SystemSettingViewModel
    {
        public SystemSettingViewModel()
        {
        }

        public static SystemSetting Model(IPAddress DevIP, int dspIndex)
        {
            // There is no try block, so a failed device lookup or cast reaches the caller.
            if (ParamManagerCollection.DicParamManager[DevIP].DspParamDic.ContainsKey(dspIndex))
            {
                return (SystemSetting)ParamManagerCollection.DicParamManager[DevIP].DspParamDic[dspIndex];

            }
            return null;
        }
    }
}
