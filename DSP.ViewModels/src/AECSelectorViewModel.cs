/*
 * Looks up the AEC selector parameters stored for a device IP and DSP index, giving null when that
 * index has no entry.
 */
using DSP.Common;
using DSP.Models;
using DSP.User.Models;
using System.Net;

namespace DSP.ViewModels
{
    public class AECSelectorViewModel
    {
        public static AECSelector AECSlectorModel(IPAddress DevIP, int dspIndex)
        {
            if (ParamManagerCollection.DicParamManager[DevIP].DspParamDic.ContainsKey(dspIndex))
            {
                return (AECSelector)ParamManagerCollection.DicParamManager[DevIP].DspParamDic[dspIndex];
            }
            return null;
        }
    }
}
