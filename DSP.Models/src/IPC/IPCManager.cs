/*
 * Finds ONVIF cameras on the network and builds, per camera IP, a set of authenticated device,
 * media and PTZ clients. DiscoverOnvifDevices searches for NetworkVideoTransmitter devices and
 * adds each not-yet-known IP to the static IpCameras collection. GetIpcInfo then takes one online
 * camera, creates its clients with WS-UsernameToken credentials, and stores them in
 * IpCameraContextsDic keyed by the parsed IP. It also reads the first media profile token, merges
 * the camera's PTZ presets into the camera's list and copies its network settings. Discovery has
 * to fill IpCameras before GetIpcInfo has cameras to work on.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Net;
using System.Net.NetworkInformation;
using SharpOnvifClient;
using SharpOnvifClient.DeviceMgmt;
using SharpOnvifClient.Security;
using SharpOnvifClient.Media;
using System.ServiceModel.Channels;
using SharpOnvifClient.PTZ;

namespace DSP.Models.IPC
{
    public class IPCManager
    {
        /// <summary> 发现的摄像机列表 </summary>
        public static ObservableCollection<IpCamera> IpCameras = new ObservableCollection<IpCamera>();
 
        /// <summary>
        /// GetIpcInfo creates an entry the first time it sees an IP and replaces the entry's
        /// clients on later calls, so each camera has one context.
        /// </summary>
        public static ConcurrentDictionary<IPAddress, OnvifCameraContext> IpCameraContextsDic = new ConcurrentDictionary<IPAddress, OnvifCameraContext>();

        /// <summary>
        /// 搜索IP摄像机设备 
        /// </summary>
        public static void SearchIpCameras()
        {
           var results =  DiscoverOnvifDevices();
        }

        /// <summary>
        /// 搜索IP摄像机 
        /// </summary>
        public static async Task<OnvifDiscoveryResult[]> DiscoverOnvifDevices()
        {
            try
            {
                // The third argument is where DiscoverOnvifDevice passes its port; this search
                // passes 0 there.
                var discoveryResults = await OnvifDiscoveryClient.DiscoverAsync(null, 4000, 0, "NetworkVideoTransmitter");

                OnvifDiscoveryResult[] result = discoveryResults.ToArray();
                foreach (var clientInfo in result)
                {
                    string ip = clientInfo.Addresses[0].Split('/')[2].Split(':').First();
                    // Cameras are matched by IP string, so a camera found again keeps its existing
                    // IpCamera object and is not refreshed.
                    if (IpCameras.FirstOrDefault(ipc => ipc.IP.Equals(ip)) == null)
                    {
                        IpCamera ipc = new IpCamera(clientInfo);
                        IpCameras.Add(ipc);
                    }
                }
                return result;
            }
            catch (Exception)
            {
                // Any failure returns null instead of an array, including an empty Addresses list
                // on a result, so callers must check for null.
                return null;
            }
        }

        /// <summary>
        /// 搜索指定端口的IP摄像机 
        /// </summary>
        public static async Task<OnvifDiscoveryResult[]> DiscoverOnvifDevice(ushort port)
        {
            // Unlike DiscoverOnvifDevices, this performs no deduplication into IpCameras and lets
            // exceptions reach the caller.
            var discoveryResults = await OnvifDiscoveryClient.DiscoverAsync(null, 4000, port, "NetworkVideoTransmitter");
            OnvifDiscoveryResult[] result = discoveryResults.ToArray();
            return result;
        }

        /// <summary>
        /// 获取IP摄像机信息
        /// </summary>
        public static async void GetIpcInfo(IpCamera camera)
        {
            try
            {
            // An offline camera returns here before any context is created or updated.
            if (!camera.IsOnline) return;
            var credential = new NetworkCredential(camera.Username, camera.Password);//认证账户密码
            var tokenBehavior = new WsUsernameTokenBehavior(credential);//认证服务
            var binding = OnvifBindingFactory.CreateBinding();
            var endpointAddress = new EndpointAddress(camera.Url);
            var devClient = new DeviceClient(binding, endpointAddress);
            devClient.SetOnvifAuthentication(OnvifAuthentication.WsUsernameToken, credential, tokenBehavior); //设置认证模式

            // The first call for an IP creates the context; later calls only swap in the new
            // device client and keep the other fields until they are overwritten below.
            if (!IpCameraContextsDic.ContainsKey(IPAddress.Parse(camera.IP)))
            {
                OnvifCameraContext cameraContext = new OnvifCameraContext(camera);
                cameraContext.DeviceClient = devClient;
                IpCameraContextsDic.TryAdd(IPAddress.Parse(camera.IP), cameraContext);
            }
            else
            {
                IpCameraContextsDic[IPAddress.Parse(camera.IP)].DeviceClient = devClient;
            }

            var cameraNets = await devClient.GetNetworkInterfacesAsync();

            // The media service is the first advertised service URL containing "media". If there
            // is none, the method returns and the context holds only a device client.
            string mediaUrl = camera.Services.FirstOrDefault(server => server.Contains("media"));
            if (mediaUrl == null)
            {
                string msg = "设备未发现媒体服务，请检查设备是否正常！";
                return;
            }

            var mediaClient = new MediaClient(OnvifBindingFactory.CreateBinding(), new EndpointAddress(mediaUrl));
            mediaClient.SetOnvifAuthentication(OnvifAuthentication.WsUsernameToken, credential, tokenBehavior); //设置认证模式
            IpCameraContextsDic[IPAddress.Parse(camera.IP)].MediaClient = mediaClient;
            // GetProfilesAsync yields null on failure; that null is still stored and passed to
            // GetPresetsAsync below.
            var token = await GetProfilesAsync(mediaClient);
            IpCameraContextsDic[IPAddress.Parse(camera.IP)].ProfileToken = token;

            var ptzUri = camera.Services.FirstOrDefault(s => s.Contains("ptz"));
            if (ptzUri == null)
            {
                string msg = "设备未发现PTZ服务，请检查设备是否正常！";
                return;
            }
            var ptzClient = new PTZClient(OnvifBindingFactory.CreateBinding(), new EndpointAddress(ptzUri));
            ptzClient.SetOnvifAuthentication(OnvifAuthentication.WsUsernameToken, credential, tokenBehavior); //设置认证模式
            IpCameraContextsDic[IPAddress.Parse(camera.IP)].PTZClient = ptzClient;

            // Preset failures are swallowed here so that the network settings below are still
            // read.
            try
            {
                var presetsResp = await ptzClient.GetPresetsAsync(token);
                // The camera reports no presets, so the list is padded to sixteen placeholders
                // "preset0".."preset15". Index and Token advance together, so Token equals Index as text.
                if (presetsResp.Preset == null)
                {
                    for (int i = camera.PtzPresets.Count; i < 16; i++)
                    {
                        PtzPresetNode ptzPreset = new PtzPresetNode()
                        {
                            Name = "preset" + i.ToString(),
                            Token = i.ToString(),
                            Index = i
                        };
                        camera.PtzPresets.Add(ptzPreset);
                    }

                }
                else
                {
                    // Placeholders are filled up to 16 before merging. A camera preset with token
                    // "3" then renames the placeholder at Index 3. A preset with an unmatched
                    // token such as "abc" is appended with Index equal to the current count, for
                    // example 16.
                    if (camera.PtzPresets.Count < 16)
                    {
                        for (int i = camera.PtzPresets.Count; i < 16; i++)
                        {
                            PtzPresetNode ptzPreset = new PtzPresetNode()
                            {
                                Name = "preset" + i.ToString(),
                                Index = i,
                                Token = i.ToString()
                            };
                            camera.PtzPresets.Add(ptzPreset);
                        }
                    }

                    foreach (var preset in presetsResp.Preset)
                    {
                        if (camera.PtzPresets.FirstOrDefault(item => item.Token == preset.token) != null)
                        {
                            var ptzNode = camera.PtzPresets.FirstOrDefault(item => item.Token == preset.token);
                            ptzNode.Name = preset.Name;
                        }
                        else
                        {
                            PtzPresetNode ptzPreset = new PtzPresetNode()
                            {
                                Name = preset.Name,
                                Index = camera.PtzPresets.Count(),
                                Token = preset.token
                            };
                            camera.PtzPresets.Add(ptzPreset);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // The interfaces are read again here and stored in the context; the first interface's
            // IPv4 settings are then copied onto the camera.
            var networkInterfaceConfig = await devClient.GetNetworkInterfacesAsync();
            IpCameraContextsDic[IPAddress.Parse(camera.IP)].NetworkInterfaces = networkInterfaceConfig;
            var gateway = await devClient.GetNetworkDefaultGatewayAsync();
            // Joins the reported IPv4 gateway entries with '.'; a single entry comes through
            // unchanged.
            camera.Gateway = string.Join(".", gateway.IPv4Address);
            camera.SetNetworkConfig(networkInterfaceConfig.NetworkInterfaces[0].IPv4);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the token of the first media profile, or null on any failure, including an empty
        /// profile list, where First throws.
        /// </summary>
        private static async Task<string> GetProfilesAsync(MediaClient mediaClient)
        {
            try
            {
                var profileResp = await mediaClient.GetProfilesAsync();
                var mProfile = profileResp.Profiles.First();
                var profileToken = mProfile.token;
                return profileToken;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
