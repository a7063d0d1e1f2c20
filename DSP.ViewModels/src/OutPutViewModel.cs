/*
 * Finds the device's Output module through the DSP configuration and returns its OutputSource
 * parameters from the shared store.
 */
using System;
using DSP.Models;
using DSP.Config;
using System.Net;

namespace DSP.ViewModels
{
    /// <summary>
    /// 关于 OutputViewModel的说明
    /// </summary>
    public class OutputViewModel
    {       
        public static OutputSource OutputModel(IPAddress DevIP)
        {

            try
            {
                
                DspModule dspModule = DSPParamConfigCollection.GetDspModule(DevIP, EnumDspType.Output);

                if (dspModule != null)
                {
                    return (OutputSource)ParamManagerCollection.DicParamManager[DevIP].DspParamDic[dspModule.DspIndex];
                }
            }
            catch (Exception)
            {
                // An exception gives a fresh default OutputSource, while a device with no Output
                // module gives null below.
                return new OutputSource();
            }
            return null;
        }
    }
}
