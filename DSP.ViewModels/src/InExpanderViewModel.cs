/*
 * Fetches the Expander parameters of one DSP module on one device from the shared per-device
 * parameter store.
 */
using System;
using System.Net;
using System.Linq.Expressions;
using DSP.Config;
using DSP.Models;
using SimpleMvvmToolkit;

namespace DSP.ViewModels
{
    /// <summary>
    /// 关于 InExpanderViewModel的说明
    /// </summary>
    public class InExpanderViewModel
    {

        public static Expander ExpanderModel(IPAddress DevIP, int dspIndex)
        {
            try
            {
                if (ParamManagerCollection.DicParamManager[DevIP].DspParamDic.ContainsKey(dspIndex))
                {
                    return (Expander)ParamManagerCollection.DicParamManager[DevIP].DspParamDic[dspIndex];
                }
            }
            catch (Exception)
            {
                // An exception in either lookup or the cast yields null, while a missing dspIndex
                // gives a new Expander below.
                return null;
            }
            return new Expander();
        }
    }
}
