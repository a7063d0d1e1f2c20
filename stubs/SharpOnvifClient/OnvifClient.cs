// Stands in for the SharpOnvifClient ONVIF camera client (the library is not served here). Written
// from the callers (DSP.Models/src/IPC/*, DSP.View Camera.xaml.cs and IpcDialogs/*). The camera
// is a device: discovery finds nothing on this machine, and each camera call first connects to the
// endpoint's host:port, so an unreachable camera fails as a network call would. This stand-in speaks
// no ONVIF, so a reachable endpoint fails too instead of getting invented answers.
using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Threading.Tasks;
using SharpOnvifClient.Security;

namespace SharpOnvifClient
{
    public class OnvifDiscoveryResult
    {
        public string[] Addresses { get; set; }
        public string[] Scopes { get; set; }
    }

    public static class OnvifDiscoveryClient
    {
        /// <summary>
        /// Waits the timeout as a real probe would; no camera answers on this machine.
        /// </summary>
        public static async Task<OnvifDiscoveryResult[]> DiscoverAsync(string localAddress, int timeout, int port, string deviceType)
        {
            await Task.Delay(timeout);
            return new OnvifDiscoveryResult[0];
        }
    }

    public static class OnvifBindingFactory
    {
        /// <summary>
        /// SOAP 1.2 over HTTP; OpenTimeout is how long a call waits for the camera to accept the connection.
        /// </summary>
        public static Binding CreateBinding()
        {
            return new CustomBinding(new TextMessageEncodingBindingElement(MessageVersion.Soap12WSAddressing10, Encoding.UTF8),
                new HttpTransportBindingElement()) { OpenTimeout = TimeSpan.FromSeconds(3) };
        }
    }

    public enum OnvifAuthentication
    {
        WsUsernameToken
    }

    public abstract class OnvifClientBase
    {
        private readonly Binding binding;
        private readonly EndpointAddress endpoint;

        protected OnvifClientBase(Binding binding, EndpointAddress endpoint)
        {
            this.binding = binding;
            this.endpoint = endpoint;
        }

        /// <summary>
        /// No message is ever sent, so the credentials are not used.
        /// </summary>
        public void SetOnvifAuthentication(OnvifAuthentication authentication, NetworkCredential credential, WsUsernameTokenBehavior tokenBehavior)
        {
        }

        protected async Task<T> CallAsync<T>()
        {
            Uri uri = endpoint.Uri;
            using (var client = new TcpClient())
            {
                Task connect = client.ConnectAsync(uri.Host, uri.Port);
                if (await Task.WhenAny(connect, Task.Delay(binding.OpenTimeout)) != connect)
                    throw new TimeoutException("The camera at " + uri.Authority + " did not answer within " + binding.OpenTimeout + ".");
                try
                {
                    await connect;
                }
                catch (SocketException ex)
                {
                    throw new EndpointNotFoundException("No camera listens at " + uri + ".", ex);
                }
            }
            throw new CommunicationException("The camera at " + uri.Authority + " is reachable, but this build has no ONVIF client.");
        }
    }
}
