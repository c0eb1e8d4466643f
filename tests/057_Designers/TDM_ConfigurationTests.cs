/*
 * Fills a TDMConfiguration's lookup lists, picks a group and a channel count in the
 * TDM_Configuration form by combo text, and calls the form's private GetTDMConfiguration to see
 * what it writes back into the same object. Each list maps an ID to its display text, and the form
 * stores the ID whose text was picked.
 */
using System.Reflection;
using System.Windows.Forms;
using QACT_v3.DeviceDesigners;
using Xunit;

namespace QACT.Tests.ObteRaTests
{
    public class TDM_ConfigurationTests
    {
        [Fact]
        public void BitWidthLeftOnThePlaceholderIsNotTakenFromTheChannelCount()
        {
            TDMConfiguration config = new TDMConfiguration();
            config.GroupIDsList.Add("0x00000001", "GROUP_1");
            config.noOFchannelsList.Add("0x0002", "2");
            config.bitwidthList.Add("0x0010", "16");
            config.DataAlignIDList.Add(0, "MSB");
            using (TDM_Configuration form = new TDM_Configuration(true, config, 1))
            {
                form.Show();
                TopologyDesignerFormTests.Find<ComboBox>(form, "grpDevIDListCmbBx").Text = "GROUP_1";
                TopologyDesignerFormTests.Find<ComboBox>(form, "tdm2Channelscmb").Text = "2";
                // The bit width combo stays on "-- Select One --", which OK lets through.
                object[] args = { config };
                // GetTDMConfiguration is non-public, so it is reached by reflection with the
                // Instance and NonPublic flags.
                typeof(TDM_Configuration).GetMethod("GetTDMConfiguration", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(form, args);

                Assert.Equal("0x00000001", config.GroupdevID);
                Assert.Equal("0x0002", config.numberofChannels);
                // With no bit width picked, bitwidth stays empty instead of being matched against
                // the "2" picked for the channels.
                Assert.Equal("", config.bitwidth);
            }
        }
    }
}
