/*
 * Pairs a VoiceTrack model with a CameraSetting that the constructor creates for the given device
 * IP address.
 */
using DSP.Models;
using System.Net;
using DSP.Config;

namespace DSP.ViewModels
{
    public class VoiceTrackViewModel
    {
        public VoiceTrack VoiceTrackModel = new VoiceTrack();
        public CameraSetting CameraSettingModel;
        public VoiceTrackViewModel(IPAddress ipaddr, EnumDeviceType deviceType) 
        {
            CameraSettingModel = new CameraSetting(ipaddr);
        }
    }
}
