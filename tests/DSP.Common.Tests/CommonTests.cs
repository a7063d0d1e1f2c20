using JALRENOR.Common;
using Xunit;

namespace DSP.Common.Tests
{
    public class CommonTests
    {
        [Fact]
        public void StringEx_accepts_an_IPv4_address_and_a_contiguous_mask_only()
        {
            Assert.True("192.168.1.20".IsValidIPAddress());
            Assert.False("::1".IsValidIPAddress());
            Assert.False("192.168.1.300".IsValidIPAddress());
            Assert.True("255.255.255.0".IsValidSubnetMask());
            Assert.False("255.0.255.0".IsValidSubnetMask());
        }
    }
}
