/*
 * Looks up the parameter object a device keeps for one DSP module index and returns it as the AEC
 * model, or null when that index has no entry.
 */
using DSP.Models;
using DSP.Protocol;
using SimpleMvvmToolkit;
using System.Linq.Expressions;
using System.Net;
using System.Windows;

namespace DSP.ViewModels
{
    public class AECViewModel 
    {
        public static Models.AEC AECModel(IPAddress DevIP, int dspIndex)
        {
            if (ParamManagerCollection.DicParamManager[DevIP].DspParamDic.ContainsKey(dspIndex))
            {
                // The direct cast throws InvalidCastException if the stored object is not an AEC.
                return (Models.AEC)ParamManagerCollection.DicParamManager[DevIP].DspParamDic[dspIndex];
            }
            return null;
        }
    }
}
