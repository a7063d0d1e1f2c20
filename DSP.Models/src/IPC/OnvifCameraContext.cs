/*
 * Holds one camera's ONVIF client objects and profile data, which IPCManager.GetIpcInfo fills in
 * step by step. A property it did not reach stays null, for example PTZClient when no PTZ service
 * was found.
 */
using SharpOnvifClient.DeviceMgmt;
using SharpOnvifClient.Media;
using SharpOnvifClient.PTZ;
using DSP.Models.IPC;

namespace DSP.Models.IPC
{
    public class OnvifCameraContext
    {
        public IpCamera Camera { get; set; }

        public SharpOnvifClient.DeviceMgmt.DeviceClient DeviceClient { get; set; }

        public MediaClient MediaClient { get; set; }

        public PTZClient PTZClient { get; set; }

        public string ProfileToken { get; set; }

        public string InterFaceToken { get; set; }

        public GetNetworkInterfacesResponse NetworkInterfaces { get; set; }

        public OnvifCameraContext(IpCamera camera)
        {
            Camera = camera;
        }
    }
}
