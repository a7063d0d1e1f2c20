/*
 * A static map from device IP address to Player, empty at start and shared by all users of the
 * class.
 */
using DSP.Common;
using DSP.Models;
using DSP.Protocol;
using System.Collections.Generic;
using System.Net;

namespace DSP.ViewModels
{
    public class PlayerViewModel
    {
        public static Dictionary<IPAddress, Player> DicPlayers = new Dictionary<IPAddress, Player>();
    }
}
