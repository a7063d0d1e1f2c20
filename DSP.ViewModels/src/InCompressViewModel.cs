/*
 * Fetches the Compress parameters of one DSP module on one device from the shared per-device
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
    /// 关于 InCompressViewModel的说明
    /// </summary>
    public class InCompressViewModel
    {

        public static Compress CompressModel(IPAddress devIp, int dspIndex)
        {
            try
            {
                if (ParamManagerCollection.DicParamManager[devIp].DspParamDic.ContainsKey(dspIndex))
                {
                    return (Compress)ParamManagerCollection.DicParamManager[devIp].DspParamDic[dspIndex];
                }
            }
            catch (Exception)
            {
                // An exception from either lookup or from the cast, such as a module of another
                // type at that index, yields null.
                return null;
            }
            return new Compress();
        }
    }
}
