/*
 * Tests for the property classes of an ACDB file. The classes are built directly from bytes or
 * definition XML. Each test checks a payload generated from a class, a property's removal, or the
 * result of validation against an empty DefinitionsManager.
 */
using System;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using ResourcesLibrary;
using Xunit;

namespace QACT.Tests.SessionManager
{
    // The property objects of an ACDB file: their payloads, their removal and their validation.
    public class ACDBPropertyDataTests
    {
        [Fact]
        public void ADevicePropertyNotReadYetIsRemoved()
        {
            DeviceProperties device = new DeviceProperties(1, 1);
            device.SetProperty(0x13261, 0);

            // Delete must succeed for a property that was set but never read, and the key must
            // then be gone from PropertiesMap.
            Assert.True(device.DeletePropertyData(0x13261));
            Assert.False(device.PropertiesMap.ContainsKey(0x13261));
        }

        [Fact]
        public void TheDeviceChannelCountIsKeptInThePayload()
        {
            // The payload is exactly the four bytes of the unsigned count 2.
            Assert.Equal(BitConverter.GetBytes(2u), new DeviceChannelsInfo(2).GeneratePayload());
        }

        [Fact]
        public void ADeviceCommonInfoValueEditedAfterParsingIsWritten()
        {
            // Header version 1, device type 2, a 2-byte and a 1-byte field.
            DeviceCommonInfo info = new DeviceCommonInfo(new byte[] { 1, 0, 0, 0, 2, 0, 0, 0, 7, 0, 9 });
            XmlDocument doc = new XmlDocument();
            // The field sizes 4, 4, 2 and 1 add up to the 11 bytes of the payload, so each byte
            // belongs to one named field.
            doc.LoadXml("<COMMON_DEVINFO><DEV_INFO name=\"HeaderVersion\" size=\"4\"/><DEV_INFO name=\"DeviceType\" size=\"4\"/>"
                + "<DEV_INFO name=\"A\" size=\"2\"/><DEV_INFO name=\"B\" size=\"1\"/></COMMON_DEVINFO>");
            info.ParsePayload(doc.DocumentElement);
            ((XmlElement)info.PayloadXml.ChildNodes[2]).SetAttribute("value", "0x0005");

            // Only the 2-byte field changes, from 7, 0 to 5, 0; the edited value 0x0005 is written
            // low byte first, and the other fields keep their parsed bytes.
            Assert.Equal(new byte[] { 1, 0, 0, 0, 2, 0, 0, 0, 5, 0, 9 }, info.GeneratePayload());
        }

        [Fact]
        public void ACustomTopologyIsKeptWhenMergedAndWithoutADirection()
        {
            // One topology (ID 5) with no type attribute; merged as the session manager does it:
            // an entry with its ID is removed, then the source entry is added.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<TOPOLOGY name=\"T\" ID=\"0x5\"><Block ID=\"0x7\"/></TOPOLOGY>");
            CustomizedTopologyMetaDataStruct source = new CustomizedTopologyMetaDataStruct(null);
            source.AddATopology(doc.DocumentElement, "AFE_RX");
            // Adding the topology under "AFE_RX" gives it type 1, even though its XML has no type
            // attribute.
            Assert.Equal(1, source.TopList[0].Type);

            // dest is parsed from source's payload, so it already holds topology 5 before the
            // remove and add.
            CustomizedTopologyMetaDataStruct dest = new CustomizedTopologyMetaDataStruct(source.GeneratePayload());
            dest.RemoveTopologyById(5);
            dest.ADD(source.TopList[0]);
            CustomizedTopologyMetaDataStruct reread = new CustomizedTopologyMetaDataStruct(dest.GeneratePayload());

            // Removing before adding leaves one entry, not two, and the ID survives the round trip
            // through the payload.
            Assert.Equal(1, reread.TopList.Count);
            Assert.Equal(5u, reread.TopList[0].TopID);
        }

        [Fact]
        public void ValidationPassesWithoutAnAreaToSearchOrAnInstanceSequence()
        {
            // A low-power device with an AFE topology.
            DeviceProperties device = new DeviceProperties(1, 1);
            device.AddPropertyData(0x113B0, new VoiceTopology(5));
            device.AddPropertyData(0x13260, new DeviceDirectionInfo(4));
            // The device check returns false here, with a definitions manager that has nothing
            // loaded.
            Assert.False(device.ValidateProperties(new DefinitionsManager()));

            // Instance IDs supported, the plain topology sequence stored, no instance sequence.
            GlobalPropertyInfo global = new GlobalPropertyInfo();
            global.AddPropertyData(ACDBV3GlobalPropertyPIDS.AVCS_TOPOLOGY_INFO_GLOBAL_PROPERTY, new AVCSTopologySeqInfo());
            // A stored value of 1 is the entry for instance ID support.
            global.AddPropertyData(ACDBV3GlobalPropertyPIDS.INSTANCE_ID_GLOBAL_PROPERTY_INFO, new GenericPropertyData(BitConverter.GetBytes(1u)));
            // The global check must return SUCCESS even though no instance sequence property is
            // stored.
            Assert.Equal(com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS, global.ValidateProperties(new DefinitionsManager()));
        }
    }
}
