// Stands in for SharpOnvifClient.PTZ (the library is not served here): the ONVIF pan/tilt/zoom
// service client used by the camera screen. See OnvifClient.cs for how calls fail.
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;

namespace SharpOnvifClient.PTZ
{
    public class PTZClient : OnvifClientBase
    {
        public PTZClient(Binding binding, EndpointAddress endpoint) : base(binding, endpoint)
        {
        }

        public Task<GetPresetsResponse> GetPresetsAsync(string profileToken)
        {
            return CallAsync<GetPresetsResponse>();
        }

        public Task SetPresetAsync(SetPresetRequest request)
        {
            return CallAsync<object>();
        }

        public Task RemovePresetAsync(string profileToken, string presetToken)
        {
            return CallAsync<object>();
        }

        public Task GotoPresetAsync(string profileToken, string presetToken, PTZSpeed speed)
        {
            return CallAsync<object>();
        }

        /// <summary>
        /// Moves at the given speed until stopped or until the timeout (an xs:duration such as "PT1M0S") runs out.
        /// </summary>
        public Task ContinuousMoveAsync(string profileToken, PTZSpeed velocity, string timeout)
        {
            return CallAsync<object>();
        }

        public Task StopAsync(string profileToken, bool panTilt, bool zoom)
        {
            return CallAsync<object>();
        }
    }

    public class GetPresetsResponse
    {
        public PTZPreset[] Preset { get; set; }
    }

    public class PTZPreset
    {
        public string token { get; set; }
        public string Name { get; set; }
    }

    public class SetPresetRequest
    {
        public string ProfileToken { get; set; }
        public string PresetName { get; set; }
        public string PresetToken { get; set; }
    }

    public class PTZSpeed
    {
        public Vector2D PanTilt { get; set; }
        public Vector1D Zoom { get; set; }
    }

    public class Vector2D
    {
        public float x { get; set; }
        public float y { get; set; }
    }

    public class Vector1D
    {
        public float x { get; set; }
    }
}
