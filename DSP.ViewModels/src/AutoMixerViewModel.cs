/*
 * Looks up auto-mixer parameter objects for binding: one per device IP and DSP index from that
 * device's parameter manager, and one shared mixer read from the first "AutoMixer" entry of a
 * single static parameter dictionary.
 */
using DSP.Models;
using DSP.Protocol;
using DSP.Theme;
using SimpleMvvmToolkit;
using System.Net;
using System.Windows;

namespace DSP.ViewModels
{
    public class AutoMixerViewModel : ViewModelBase<AutoMixerViewModel>
    {
        /// <summary>
        /// 自动混合器模型（用于绑定）
        /// </summary>
        public static AutoMixer MixerModel(IPAddress DevIP,int dspIndex)
        {
            // Returns null when the device has no block at this DSP index; an explicit cast of a
            // block that is not an AutoMixer throws InvalidCastException.
            if(ParamManagerCollection.DicParamManager[DevIP].DspParamDic.ContainsKey(dspIndex))
            {
                return (AutoMixer)ParamManagerCollection.DicParamManager[DevIP].DspParamDic[dspIndex];
            }
            else
                return null;
        }

        /// <summary>
        /// 共享自动混音的各通道（与MixerViewModel一样取单台设备的静态参数）
        /// </summary>
        public static SharingMixer AutoMixerModel
        {
            get { return (SharingMixer)((AutoMixer)ParamManager.NMCDspParamDic["AutoMixer"][0]).AmData; }
        }
    }
}
