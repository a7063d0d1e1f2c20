/*
 * Fetches the Limiter parameters of one DSP module on one device from the shared per-device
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
    /// <summary>
    /// 关于 OutLimiterViewModel的说明
    /// </summary>
    public class OutLimiterViewModel
    {

        public static Limiter LimiterModel(IPAddress DevIP, int dspIndex)
        {
            try
            {
                if (ParamManagerCollection.DicParamManager[DevIP].DspParamDic.ContainsKey(dspIndex))
                {
                    return(Limiter)ParamManagerCollection.DicParamManager[DevIP].DspParamDic[dspIndex];
                }
            }
            catch (Exception)
            {
                // Exceptions from the lookups or the cast yield null, and callers must also accept
                // the unstored default Limiter returned below.
                return null;
            }
            return new Limiter();
        }
    }
}
