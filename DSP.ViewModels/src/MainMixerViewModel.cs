/*
 * Returns the MainMixer parameters stored for one device and DSP index in the shared parameter
 * store.
 */
using System.Linq.Expressions;
using DSP.Config;
using DSP.Models;
using SimpleMvvmToolkit;
using System.Net;

namespace DSP.ViewModels
{
    /// <summary>
    /// 关于 MainMixerViewModel的说明
    /// </summary>
    public class MainMixerViewModel : ViewModelBase<MainMixerViewModel>
    {
        public static MainMixer MixerModel(IPAddress DevIP, int dspIndex)
        {

            // There is no try block, so a failed lookup or cast reaches the caller.
            MainMixer mm = (MainMixer)ParamManagerCollection.DicParamManager[DevIP].DspParamDic[dspIndex];
            return mm;
            

        }
    }
}
