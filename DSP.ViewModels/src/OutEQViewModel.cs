/*
 * Fetches the PEQ parameters of one output DSP module on one device from the shared per-device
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
    #region OutEQ
    /// <summary>
    /// 关于 OutEQViewModel的说明
    /// </summary>
    public class OutEQViewModel
    {

        public static PEQ EQModel(IPAddress DevIP, int dspIndex)
        {
            try
            {
                if (ParamManagerCollection.DicParamManager[DevIP].DspParamDic.ContainsKey(dspIndex))
                {
                    return (PEQ)ParamManagerCollection.DicParamManager[DevIP].DspParamDic[dspIndex];
                }
            }
            catch (Exception)
            {
                // An exception in the lookups or the cast yields null, unlike a missing dspIndex,
                // which yields a new PEQ.
                return null;
            }
            return new PEQ();
        }
    }
    #endregion
}
