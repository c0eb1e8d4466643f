using obviro.mm.avt.CVC_VOLUME_FeaturePlugin.Model;
using Xunit;

namespace QACT.Tests.CVCVolume
{
    public class AuxRouteChannelTests
    {
        [Fact]
        public void ParsingAChannelValueReadsEachSlotAndOpensASlotOnlyAfterAValidOne()
        {
            Channel channel = new Channel(0);
            channel.ParseChannelValue(0x1001B2u);

            Assert.True(channel.EnableNDVC);
            Assert.False(channel.EnableBoostClipper);
            Assert.True(channel.PriorityList[0].EnablAuxPriority);
            Assert.Equal(2u, channel.PriorityList[0].Channel);
            Assert.True(channel.PriorityList[1].MuteAuxPriority);
            Assert.False(channel.PriorityList[1].EnablAuxPriority);
            Assert.Equal(5u, channel.PriorityList[1].Channel);
            // Slot 1 is always editable, slot 2 follows the valid slot 1, slot 3 follows the
            // invalid slot 2.
            Assert.True(channel.PriorityList[0].EnableEnablePriority);
            Assert.True(channel.PriorityList[1].EnableEnablePriority);
            Assert.False(channel.PriorityList[2].EnableEnablePriority);
            Assert.Equal(0x1001B2u, channel.GetChannelValue());

            // The same slots with boost on and NDVC off: five bits per slot, and the boost bit.
            channel.EnableNDVC = false;
            channel.EnableBoostClipper = true;
            Assert.Equal(0x2001B2u, channel.GetChannelValue());
        }
    }
}
