/*
 * Checks which table IDs, directions and device IDs DefaultDataManager.GetDefaultCalData accepts.
 * Device builds a handset mic definition with a chosen ID and direction, and Indices builds the
 * index map of param 0x132D0, a device ID and gain step 0.
 */
using System;
using System.Collections.Generic;
using obviro.mm.avt.CodecPlugin;
using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions;
using obviro.mm.avt.CP_Framework.Utilities;
using Xunit;

namespace QACT.Tests.CodecPlugin
{
    public class DefaultDataManagerTests
    {
        private static DeviceDefinition Device(uint id, uint direction)
        {
            return new DeviceDefinition(DEVICE_CATEGORY_INFO.Handset, "HANDSET_MIC", id, 0x1000, new List<uint> { 48000 },
                1, direction, new Dictionary<uint, uint>(), 0x2000, new uint[] { 1 });
        }

        private static Dictionary<TABLE_INDEX, uint> Indices(uint device)
        {
            return new Dictionary<TABLE_INDEX, uint> { { TABLE_INDEX.PARAM, 0x132D0 }, { TABLE_INDEX.DEVICE, device }, { TABLE_INDEX.CDSP_GAIN_STEP, 0 } };
        }

        [Fact]
        public void OnlyTheCodecTablesOfAKnownDeviceAndDirectionAreLookedUp()
        {
            // A table ID outside the codec tables gives null without an error.
            Assert.Null(DefaultDataManager.GetDefaultCalData(5, Indices(7), 0, Device(7, 1)));
            // The common codec table with direction 2 also gives null.
            Assert.Null(DefaultDataManager.GetDefaultCalData(DefaultDataManager.TBL_ID_CODECCOMMON_INT, Indices(7), 0, Device(7, 2)));

            // Direction 3 on the volume table throws, and the message names the direction.
            Exception direction = Assert.ThrowsAny<Exception>(() => DefaultDataManager.GetDefaultCalData(DefaultDataManager.TBL_ID_CODECVOLUME_INT, Indices(7), 0, Device(7, 3)));
            Assert.Contains("direction", direction.Message);
            // The index names device 8 while the definition carries 7, so the lookup throws the
            // unknown-device message.
            Exception device = Assert.ThrowsAny<Exception>(() => DefaultDataManager.GetDefaultCalData(DefaultDataManager.TBL_ID_CODECVOLUME_INT, Indices(8), 0, Device(7, 1)));
            Assert.Contains("Dev ID does not exist", device.Message);
        }
    }
}
