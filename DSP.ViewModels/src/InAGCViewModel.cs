/*
 * Fetches a device's AGC parameters by IP and DSP index: null if the lookup or cast throws, and a
 * new AGC that is not added to the parameter store if the index is absent.
 */
using DSP.Common;
using DSP.Models;
using System;
using System.Net;

namespace DSP.ViewModels
{
    public class InAGCViewModel
    {
        public static AGC AGCModel(IPAddress DevIP, int dspIndex)
        {
            try
            {
                if (ParamManagerCollection.DicParamManager[DevIP].DspParamDic.ContainsKey(dspIndex))
                {
                    return (AGC)ParamManagerCollection.DicParamManager[DevIP].DspParamDic[dspIndex];
                }
            }
            catch (Exception)
            {
                return null;
            }

            return new AGC();
        }
    }
}
