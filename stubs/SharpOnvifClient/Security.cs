// Stands in for SharpOnvifClient.Security (the library is not served here): the WS-UsernameToken
// behaviour that the callers build from the camera's user name and password.
using System.Net;

namespace SharpOnvifClient.Security
{
    public class WsUsernameTokenBehavior
    {
        public WsUsernameTokenBehavior(NetworkCredential credential)
        {
        }
    }
}
