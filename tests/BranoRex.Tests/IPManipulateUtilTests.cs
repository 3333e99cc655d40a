/*
 * Checks IPManipulateUtil's strict dotted-quad test and its conversions between address strings
 * and unsigned 32-bit numbers.
 */
using DalneTec.Utils;
using Xunit;

namespace DalneTec.Tests
{
    public class IPManipulateUtilTests
    {
        /// <summary>
        /// A trailing space, a missing part, letters and the empty string all fail, so callers have
        /// to trim before calling isip.
        /// </summary>
        [Theory]
        [InlineData("10.0.0.1", true)]
        [InlineData("255.255.255.255", true)]
        [InlineData("256.1.1.1", false)]
        [InlineData("10.0.0", false)]
        [InlineData("10.0.0.1 ", false)]
        [InlineData("a.b.c.d", false)]
        [InlineData("", false)]
        public void IsIpAcceptsOnlyDottedQuadsUpTo255(string ip, bool expected)
        {
            Assert.Equal(expected, IPManipulateUtil.isip(ip));
        }

        [Fact]
        public void AddressConvertsToNumberAndBack()
        {
            // The number is big-endian: 192·2^24 + 168·2^16 + 1·2^8 + 0 = 3232235776. atoip agrees
            // on valid input and returns 0 when an octet is above 255.
            Assert.Equal(3232235776u, IPManipulateUtil.GetUIntFromIP("192.168.1.0"));
            Assert.Equal(3232235776u, IPManipulateUtil.atoip("192.168.1.0"));
            Assert.Equal(0u, IPManipulateUtil.atoip("300.1.1.1"));
            Assert.Equal("192.168.1.0", IPManipulateUtil.GetIPStrFromUint(3232235776u));
            // The round trip keeps 255 and an inner zero, so neither direction drops or reorders
            // octets.
            Assert.Equal("10.255.0.7", IPManipulateUtil.GetIPStrFromUint(IPManipulateUtil.GetUIntFromIP("10.255.0.7")));
        }
    }
}
