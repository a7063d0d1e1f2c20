/*
 * Fetches the Delay parameters of one DSP module on one device from the shared per-device
 * parameter store.
 */
using System;
using System.Linq.Expressions;
using DSP.Config;
using DSP.Models;
using SimpleMvvmToolkit;
using System.Net;

namespace DSP.ViewModels
{
    #region Delay
    /// <summary>
    /// 关于 DelayViewModel的说明
    /// </summary>
    public class DelayViewModel
    {

        public static Delay DelayModel(IPAddress DevIP, int dspIndex)
        {
            try
            {
                if (ParamManagerCollection.DicParamManager[DevIP].DspParamDic.ContainsKey(dspIndex))
                {
                    return (Delay)ParamManagerCollection.DicParamManager[DevIP].DspParamDic[dspIndex];
                }
            }
            catch (Exception)
            {
                // Any exception from the lookups or the cast yields null.
                return null;
            }
            // A missing dspIndex gives a new default Delay that is not added to the store.
            return new Delay();
        }
    }
    #endregion
}
