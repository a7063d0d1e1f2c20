// Stands in for SharpOnvifClient.DeviceMgmt (the library is not served here): the ONVIF device
// service client and the messages the callers read and fill. See OnvifClient.cs for how calls fail.
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;

namespace SharpOnvifClient.DeviceMgmt
{
    /// <summary>
    /// This stub's calls ignore their arguments (the request, includeCapability, the interface
    /// token and configuration), whereas the library's ONVIF client sends them to the camera in its
    /// SOAP request.
    /// </summary>
    public class DeviceClient : OnvifClientBase
    {
        public DeviceClient(Binding binding, EndpointAddress endpoint) : base(binding, endpoint)
        {
        }

        public Task<GetDeviceInformationResponse> GetDeviceInformationAsync(GetDeviceInformationRequest request)
        {
            return CallAsync<GetDeviceInformationResponse>();
        }

        public Task<GetServicesResponse> GetServicesAsync(bool includeCapability)
        {
            return CallAsync<GetServicesResponse>();
        }

        public Task<GetNetworkInterfacesResponse> GetNetworkInterfacesAsync()
        {
            return CallAsync<GetNetworkInterfacesResponse>();
        }

        public Task<NetworkGateway> GetNetworkDefaultGatewayAsync()
        {
            return CallAsync<NetworkGateway>();
        }

        /// <summary>
        /// The answer tells whether the camera must reboot.
        /// </summary>
        public Task<bool> SetNetworkInterfacesAsync(string interfaceToken, NetworkInterfaceSetConfiguration networkInterface)
        {
            return CallAsync<bool>();
        }
    }

    public class GetDeviceInformationRequest
    {
    }

    public class GetDeviceInformationResponse
    {
        public string Manufacturer { get; set; }
        public string Model { get; set; }
        public string FirmwareVersion { get; set; }
        public string SerialNumber { get; set; }
        public string HardwareId { get; set; }
    }

    public class GetServicesResponse
    {
        public Service[] Service { get; set; }
    }

    public class Service
    {
        public string XAddr { get; set; }
    }

    public class GetNetworkInterfacesResponse
    {
        public NetworkInterface[] NetworkInterfaces { get; set; }
    }

    public class NetworkInterface
    {
        public IPv4NetworkInterface IPv4 { get; set; }
    }

    public class IPv4NetworkInterface
    {
        public IPv4Configuration Config { get; set; }
    }

    public class IPv4Configuration
    {
        public bool DHCP { get; set; }
        public PrefixedIPv4Address FromDHCP { get; set; }
        public PrefixedIPv4Address[] Manual { get; set; }
    }

    public class PrefixedIPv4Address
    {
        public string Address { get; set; }
        public int PrefixLength { get; set; }
    }

    public class NetworkGateway
    {
        public string[] IPv4Address { get; set; }
    }

    public class NetworkInterfaceSetConfiguration
    {
        public bool Enabled { get; set; }
        public bool EnabledSpecified { get; set; }
        public IPv4NetworkInterfaceSetConfiguration IPv4 { get; set; }
    }

    public class IPv4NetworkInterfaceSetConfiguration
    {
        public bool EnabledSpecified { get; set; }
        public bool DHCP { get; set; }
        public bool DHCPSpecified { get; set; }
        public PrefixedIPv4Address[] Manual { get; set; }
    }
}
