using obviro.mm.avt.CVC_VOLUME_FeaturePlugin.Model;
using Xunit;

namespace QACT.Tests.CVCVolume
{
    public class AuxRouteChannelTests
    {
        [Fact]
        public void AChannelPacksBoostNdvcAndFiveBitsPerPrioritySlot()
        {
            Channel channel = new Channel(0);
            channel.EnableBoostClipper = true;
            channel.PriorityList[0].EnablAuxPriority = true;
            channel.PriorityList[0].Channel = 2;
            channel.PriorityList[1].MuteAuxPriority = true;
            channel.PriorityList[1].Channel = 5;

            Assert.Equal(0x2001B2u, channel.GetChannelValue());
        }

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
        }
    }
}
