/*
 * Holds the first entry of the shared "Mixer" parameter list, fetched once when the view model is
 * constructed.
 */
using DSP.Models;
using static DSP.Protocol.DataStructs;

namespace DSP.ViewModels
{
    using SimpleMvvmToolkit;
    public class MixerViewModel : ViewModelBase<MixerViewModel>
    {
        public MainMixer MixerModel = (MainMixer)ParamManager.NMCDspParamDic["Mixer"][0];
    }
}
