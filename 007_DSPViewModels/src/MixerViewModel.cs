using DSP.Models;
using DSP.Protocol.DataStructs;

namespace DSP.ViewModels
{
    using SimpleMvvmToolkit;
    public class MixerViewModel : ViewModelBase<MixerViewModel>
    {
        /// <summary>
        /// Always uses the first mixer entry. It is captured once, when the view model is built.
        /// </summary>
        public Mixer MixerModel = (Mixer)ParamManager.DspParamDic["Mixer"][0];
    }
}
