/*
 * Returns the parameter object stored for a device IP and DSP module index, cast to AECSelector,
 * or null when that module index has no entry.
 */
using DSP.Models;
using DSP.Protocol;
using SimpleMvvmToolkit;
using System.Linq.Expressions;
using System.Net;
using System.Windows;

namespace DSP.ViewModels
{
    public class ANSSelectorViewModel
    {
        /// <summary>
        /// ANS 业务实体
        /// </summary>
        /// <param name="DevIP">device IP</param>
        /// <param name="dspIndex">module index</param>
        /// <returns></returns>
        public static Models.AECSelector ANSSlectorModel(IPAddress DevIP, int dspIndex)
        {
            if (ParamManagerCollection.DicParamManager[DevIP].DspParamDic.ContainsKey(dspIndex))
            {
                // The direct cast throws InvalidCastException if the stored entry is another model
                // type.
                return (Models.AECSelector)ParamManagerCollection.DicParamManager[DevIP].DspParamDic[dspIndex];
            }
            return null;
        }

    }
}
