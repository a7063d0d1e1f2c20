/*
 * Looks up the parameter object a device keeps for one DSP module index and returns it as the AEC
 * model, so ANS modules are read through that type; a missing index yields null.
 */
using DSP.Models;
using DSP.Protocol;
using SimpleMvvmToolkit;
using System.Linq.Expressions;
using System.Net;
using System.Windows;

namespace DSP.ViewModels
{
    public class ANSViewModel
    {
        /// <summary>
        /// ANS 业务实体
        /// </summary>
        /// <param name="DevIP">device IP</param>
        /// <param name="dspIndex">module index</param>
        /// <returns></returns>
        public static Models.AEC ANSModel(IPAddress DevIP,int dspIndex)
        {
            if (ParamManagerCollection.DicParamManager[DevIP].DspParamDic.ContainsKey(dspIndex))
            {
                return (Models.AEC)ParamManagerCollection.DicParamManager[DevIP].DspParamDic[dspIndex];
            }
            return null;
        }

    }
}
