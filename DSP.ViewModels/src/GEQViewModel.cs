/*
 * Fetches the GEQ parameter object a device stores for one DSP module index.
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
    public class GEQViewModel 
    {
        public static GEQ GEQModel(IPAddress DevIP, int dspIndex)
        {
            // Any exception during the lookup yields null. An entry of another type yields null
            // through as. A missing index yields a new GEQ that is not stored in the device's
            // parameters.
            try
            {
                if (ParamManagerCollection.DicParamManager[DevIP].DspParamDic.ContainsKey(dspIndex))
                {
                    return ParamManagerCollection.DicParamManager[DevIP].DspParamDic[dspIndex] as GEQ;
                }
            }
            catch (Exception)
            {
                return null;
            }

            return new GEQ();
        }
    }
}
