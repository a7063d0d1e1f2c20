/*
 * Fetches the Gate parameter object stored for a device IP and DSP module index. A lookup
 * exception gives null, an entry of another type gives null, and a missing index gives a new Gate
 * that is not stored anywhere here.
 */
using DSP.Models;
using DSP.Protocol;
using SimpleMvvmToolkit;
using System;
using System.Linq.Expressions;
using System.Net;
using System.Windows;

namespace DSP.ViewModels
{
    public class GateViewModel
    {
        public static Gate GateModel(IPAddress devIp, int dspIndex)
        {
            try
            {
                if (ParamManagerCollection.DicParamManager[devIp].DspParamDic.ContainsKey(dspIndex))
                {
                    return ParamManagerCollection.DicParamManager[devIp].DspParamDic[dspIndex] as Gate;
                }
            }
            catch (Exception)
            {
                return null;
            }

            return new Gate();
        }
    }
}
