using System.Net;
using DSP.View.AES67;
using Xunit;

namespace DSP.View.Tests
{
    /// <summary>
    /// Choosing the network card: Main.SelectNetWorkCard / ChangeNetWorkCard open the vendor
    /// library on the card (Mic does so for 127.0.0.1) and CommUDP on card:9996, where the devices answer.
    /// </summary>
    public class NetworkCardTests
    {
        [Fact]
        public void The_devices_answer_to_the_listener_of_a_newly_chosen_card()
        {
            // wnd_interfaceSelect offers the cards that are up, without the loopback.
            Assert.DoesNotContain(CommUDP.GetNetworkCardsInfo(), c => IPAddress.IsLoopback(c.Ipaddress));

            // ChangeNetWorkCard: the listener on the new card; devices answering there are found.
            IPAddress card = IPAddress.Parse("127.0.0.7");
            CommUDP commUdp = new CommUDP(card);
            commUdp.Start();
            try
            {
                using (var device = new Aes67Device.Device(IPAddress.Parse("127.0.0.34"), "AES-CARD", "V1.0.3", new IPEndPoint(card, 9996), Mic.Group))
                {
                    Assert.Equal("V1.0.3", Mic.Detect(device).Version);
                }
            }
            finally
            {
                commUdp.Close();
            }
            Assert.Null(commUdp.udpClient);
        }
    }
}
