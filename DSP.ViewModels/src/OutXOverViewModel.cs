/*
 * Fetches the XOver parameters of one DSP module on one device from the shared per-device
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
    #region OutXOver
    /// <summary>
    /// 关于 OutXOverViewModel的说明
    /// </summary>
    public class OutXOverViewModel
    {

        public static XOver XOverModel(IPAddress DevIP, int dspIndex)
        {
            try
            {
                if (ParamManagerCollection.DicParamManager[DevIP].DspParamDic.ContainsKey(dspIndex))
                {
                    return (XOver)ParamManagerCollection.DicParamManager[DevIP].DspParamDic[dspIndex];
                }
            }
            catch (Exception)
            {
                // Any exception in the lookups or the cast yields null, while a missing dspIndex
                // yields a new, unstored XOver.
                return null;
            }
            return new XOver();
        }
    }
    #endregion
}
