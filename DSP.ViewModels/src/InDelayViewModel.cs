/*
 * Looks up the InDelay parameters for the current input channel on every read, using channel 0
 * whenever that channel index is negative.
 */
using DSP.Models;
using static DSP.Protocol.DataStructs;

namespace DSP.ViewModels
{
    using SimpleMvvmToolkit;
    public class InDelayViewModel
    {
        public static InDelay DelayModel
        {
            get { return (InDelay)ParamManager.NMCDspParamDic["InDelay"][ParamManagerCollection.CurrentParamManager.CurrentInputChanIndex>=0?ParamManagerCollection.CurrentParamManager.CurrentInputChanIndex:0]; }
        }
        public InDelayViewModel()
        {      
        }
    }
}
