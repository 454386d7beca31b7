using System.Runtime.InteropServices;
using WpfApp.NetData;
using Xunit;

// Mono loads assemblies unreliably from tests running in parallel: run them one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WpfApp.Tests
{
    public class ProtocalTests
    {
        [Fact]
        public void DataPacketIsOneSixtyFourByteFrame()
        {
            Assert.Equal(64, Marshal.SizeOf(typeof(Protocal.data_packet)));
            Assert.Equal(5, (int)Marshal.OffsetOf(typeof(Protocal.data_packet), "payload"));
            Assert.Equal(62, (int)Marshal.OffsetOf(typeof(Protocal.data_packet), "crc16"));
        }
    }
}
