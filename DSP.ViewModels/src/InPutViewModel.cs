/*
 * Finds the device's Input module through the DSP configuration and returns its InputSource
 * parameters from the shared store.
 */
using System;
using DSP.Models;
using DSP.Config;
using System.Net;

namespace DSP.ViewModels
{
    /// <summary>
    /// 关于 InputViewModel的说明
    /// </summary>
    public class InputViewModel
    {   
    
        public static InputSource InputModel(IPAddress DevIP)
        {
            try
            {
                DspModule dspModule = DSPParamConfigCollection.GetDspModule(DevIP, EnumDspType.Input);

                if (dspModule != null)
                {
                    return (InputSource)ParamManagerCollection.DicParamManager[DevIP].DspParamDic[dspModule.DspIndex];
                }
            }
            catch (Exception)
            {
                // The outcomes are reversed from the per-index lookups: an exception gives a fresh
                // InputSource, and no Input module gives null.
                return new InputSource();
            }
            return null;
        }
    }
}
