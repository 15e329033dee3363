using System.Linq;
using TORBEBEX.Core.Helpers;
using Xunit;

namespace TORBEBEX.Tests.Core
{
    public class LocalIpHelperTests
    {
        [Theory]
        [InlineData("10.0.0.7", "10.0.0.7", true)]
        [InlineData(" 10.0.0.1", "10.0.1.0 ", true)]
        [InlineData("10.0.0.9", "10.0.0.1", false)]
        [InlineData("10.0.0.256", "10.0.0.1", false)]
        [InlineData(null, "10.0.0.1", false)]
        public void IsIpAddressRangeValid_NeedsTwoAddresses_TheFirstNotAboveTheLast(string first, string last, bool valid)
        {
            Assert.Equal(valid, LocalIpHelper.IsIpAddressRangeValid(first, last));
        }

        [Fact]
        public void IpList_GivesEveryAddressOfARange_OrTheOneAddress_OrNone()
        {
            // The list crosses the octet boundary: .255 is followed by 10.0.1.0.
            Assert.Equal(new[] { "10.0.0.254", "10.0.0.255", "10.0.1.0", "10.0.1.1" }, LocalIpHelper.IpList("10.0.0.254-10.0.1.1"));
            Assert.Equal(new[] { "172.16.0.3" }, LocalIpHelper.IpList("172.16.0.3"));
            // Both ends are included: 1 to 255 makes 255 addresses.
            Assert.Equal(255, LocalIpHelper.IpList("192.168.1.1-192.168.1.255").Count());
            // A reversed range gives none rather than counting down.
            Assert.Empty(LocalIpHelper.IpList("10.0.0.9-10.0.0.1"));
            // A target that is not an address, such as a domain name, gives none.
            Assert.Empty(LocalIpHelper.IpList("CORP"));
            Assert.Empty(LocalIpHelper.IpList(null));
        }

        [Fact]
        public void ReplaceIpLastOctet_GivesTheWizardsRangeEnds()
        {
            var helper = new LocalIpHelper();

            // Only the last of the four octets is replaced.
            Assert.Equal("192.168.7.1", helper.ReplaceIpLastOctet("192.168.7.42", "1"));
            Assert.Equal("192.168.7.255", helper.ReplaceIpLastOctet("192.168.7.42", "255"));
        }
    }
}
