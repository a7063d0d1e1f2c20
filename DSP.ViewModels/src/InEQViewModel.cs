/*
 * Gives EQ parameters, either per device and DSP index from the shared parameter store or as the
 * single NMC EQ from a fixed entry.
 */
using System;
using System.Net;
using System.Linq.Expressions;
using DSP.Config;
using DSP.Models;
using SimpleMvvmToolkit;

namespace DSP.ViewModels
{
    #region InEQ
    /// <summary>
    /// 关于 InEQViewModel的说明
    /// </summary>
    public class InEQViewModel
    {

        public static PEQ EQModel(IPAddress DevIP, int dspIndex)
        {
            try
            {
                if (ParamManagerCollection.DicParamManager[DevIP].DspParamDic.ContainsKey(dspIndex))
                {
                    return (PEQ)ParamManagerCollection.DicParamManager[DevIP].DspParamDic[dspIndex];
                }
            }
            catch (Exception)
            {
                // Exceptions yield null, while a missing dspIndex falls through to a new, unstored
                // PEQ.
                return null;
            }
            return new PEQ();
        }

        /// <summary>
        /// NMC设备的EQ（ParamManager.AnalysisTop建立的MYEQ）
        /// </summary>
        public static PoE60EQ POE60EQModel
        {
            // There is no catch here, so a failed lookup or cast on any access reaches the caller.
            get { return (PoE60EQ)ParamManager.NMCDspParamDic["MYEQ"][0]; }
        }
    }
    #endregion
}
