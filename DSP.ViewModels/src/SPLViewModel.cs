/*
 * Fetches the SPL parameter object for a device IP and DSP module index. An exception gives null,
 * a non-SPL entry gives null, and a missing index gives a fresh unstored SPL.
 */
using DSP.Models;
using DSP.Protocol;
using System;
using System.Net;
using System.Windows;

namespace DSP.ViewModels
{
    public class SPLViewModel
    {
        public static SPL SPLModel(IPAddress devIp, int dspIndex)
        {
            try
            {
                if (ParamManagerCollection.DicParamManager[devIp].DspParamDic.ContainsKey(dspIndex))
                {
                    return ParamManagerCollection.DicParamManager[devIp].DspParamDic[dspIndex] as SPL;
                }
            }
            catch (Exception)
            {
                return null;
            }

            return new SPL();
        }

    }
}
