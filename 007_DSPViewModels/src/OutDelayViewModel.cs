using DSP.Models;
using DSP.Protocol.DataStructs;

namespace DSP.ViewModels
{
    using SimpleMvvmToolkit;
    public class OutDelayViewModel
    {
        public static OutDelay DelayModel
        {
            // Read each time the property is accessed, so it follows the current output channel. A
            // negative index falls back to channel 0.
            get { return (OutDelay)ParamManager.DspParamDic["OutDelay"][ParamManager.CurrentOutputChanIndex>=0?ParamManager.CurrentOutputChanIndex:0]; }
        }
        public OutDelayViewModel()
        {      
        }
    }
}
