/*
 * Fetches the current input channel's crossover parameters once, at construction; later channel
 * switches leave this field unchanged.
 */
using DSP.Models;
using static DSP.Protocol.DataStructs;

namespace DSP.ViewModels
{
    using SimpleMvvmToolkit;
    public class InXOverViewModel
    {
        public InXOver XOverModel = (InXOver)ParamManager.NMCDspParamDic["InXOver"][ParamManagerCollection.CurrentParamManager.CurrentInputChanIndex];       
    }
}
