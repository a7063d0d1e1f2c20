// Stands in for SharpOnvifClient.Media (the library is not served here): the ONVIF media service
// client, used for the first profile's token. See OnvifClient.cs for how calls fail.
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;

namespace SharpOnvifClient.Media
{
    public class MediaClient : OnvifClientBase
    {
        public MediaClient(Binding binding, EndpointAddress endpoint) : base(binding, endpoint)
        {
        }

        public Task<GetProfilesResponse> GetProfilesAsync()
        {
            return CallAsync<GetProfilesResponse>();
        }
    }

    public class GetProfilesResponse
    {
        public Profile[] Profiles { get; set; }
    }

    public class Profile
    {
        public string token { get; set; }
    }
}
