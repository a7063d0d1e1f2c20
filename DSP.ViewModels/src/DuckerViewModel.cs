/*
 * Fetches a device's Ducker parameters by IP and DSP index: null if the lookup or cast throws, and
 * a new Ducker that is not added to the store if the index is absent.
 */
using DSP.Common;
using DSP.Models;
using System;
using System.Net;

namespace DSP.ViewModels
{
    public class DuckerViewModel
    {
        public static Ducker DuckerModel(IPAddress devIp, int dspIndex)
        {
            try
            {
                if (ParamManagerCollection.DicParamManager[devIp].DspParamDic.ContainsKey(dspIndex))
                {
                    return (Ducker)ParamManagerCollection.DicParamManager[devIp].DspParamDic[dspIndex];
                }
            }
            catch (Exception)
            {
                return null;
            }
            return new Ducker();
        }
    }
}
