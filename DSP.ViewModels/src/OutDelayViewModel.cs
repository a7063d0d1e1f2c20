/*
 * Looks up the OutDelay parameters for the current output channel on every read, using channel 0
 * whenever that channel index is negative.
 */
using DSP.Models;
using static DSP.Protocol.DataStructs;

namespace DSP.ViewModels
{
    using SimpleMvvmToolkit;
    public class OutDelayViewModel
    {
        public static OutDelay DelayModel
        {
            get { return (OutDelay)ParamManager.NMCDspParamDic["OutDelay"][ParamManagerCollection.CurrentParamManager.CurrentOutputChanIndex>=0?ParamManagerCollection.CurrentParamManager.CurrentOutputChanIndex:0]; }
        }
        public OutDelayViewModel()
        {      
        }
    }
}
