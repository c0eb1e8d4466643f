using System;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;


namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    // This class performs the following conversions.
    // 1. Add a TDM lane configuration global property for each configured TDM group.
    // 2. Add the TDM lane configuration definition to the global properties.
    internal class Convert_12_0_7_to_12_0_8 : ACDBConverter
    {
        /// <summary>
        /// Declares the single version step this converter handles: files at 12.0.7 become 12.0.8.
        /// </summary>
        public Convert_12_0_7_to_12_0_8()
        {
            FromVersion.Major = 12;
            FromVersion.Minor = 0;
            FromVersion.Revision = 7;
            FromVersion.CplInfo = 0;

            ToVersion.Major = 12;
            ToVersion.Minor = 0;
            ToVersion.Revision = 8;
            ToVersion.CplInfo = 0;

            // The summary is built from FromVersion and ToVersion, so this call stays after both
            // are set.
            GenerateSummary();  // Need to make sure we generate the summary when the Conversion info is complete
        }

        /// <summary>
        /// This is set once any global file holds the TDM group property, so the definition below
        /// is added whenever lane data was written.
        /// </summary>
        bool _foundTdmGroupProprty = false;
        
        /// <summary>
        /// Builds a lane configuration list with one entry per TDM group and stores it under
        /// property 78692. It then stamps every file and adds that property's definition.
        /// </summary>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool status = true;

            // Obtain the list of ACDB file managers that were loaded in the QACT session
            List<IACDBFileManager> acdbFileManagers;
            sessionManager.GetACDBFileManagers(out acdbFileManagers);

            // Grab the version info from one of the loaded ACDB Files
            AcdbVersionInfo newVerInfo = null;
            IACDBVersionInfo verInfo = null;
            if (acdbFileManagers.Count > 0)
            {
                verInfo = acdbFileManagers[0].FileInfo.VersionInfo;
            }

            // This should never happen, but if it does , bail
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }

            string description = "";
            ConversionSummary += description;

            // Generate tot he new version info object
            newVerInfo = new AcdbVersionInfo(verInfo.SWPName,
                                 ToVersion.Major,
                                 ToVersion.Minor,
                                 ToVersion.Revision,
                                 verInfo.CodecName,
                                 verInfo.CplInfo);

            byte[] payload = null;
            // This is the same TDM group property ID that the 12.0.6 to 12.0.7 converter extends.
            uint globalIDInConfigFile = 0x000131EA;
            List<byte> totalPayload = null;
            foreach (IACDBFileManager ifm in acdbFileManagers)
            {
                // The buffer is rebuilt for each file so that one file's lane data never carries
                // into the next.
                totalPayload = new List<byte>();
                if (ifm.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                {
                    ifm.GetGlobalPropertyData(globalIDInConfigFile, out payload);
                    if (payload != null)
                    {
                        _foundTdmGroupProprty = true;
                        int offset = 0;
                        // The lane list keeps the same 4-byte count as the group list, giving one
                        // lane entry per group.
                        uint numberOfConfigs = System.BitConverter.ToUInt32(payload, offset);
                        totalPayload.AddRange(BitConverter.GetBytes(numberOfConfigs));
                        offset += 4;
                        // Each group entry is 44 bytes long: 4 leading bytes, then 2, 2, 16, 4, 4,
                        // 4, 2, 2 and 4. The group ID of entry i therefore sits at 8 + 44*(i-1),
                        // so entry 2 reads it at byte 52. A payload shorter than this makes the
                        // read throw.
                        for (int i = 1; i <= numberOfConfigs; i++)
                        {
                            offset += 4;
                            ushort groupID = BitConverter.ToUInt16(payload, offset);
                            // Every new lane entry starts with enable 0 and lane mask 0.
                            GroupTDMLaneConfig groupTDMLaneConfigData = new GroupTDMLaneConfig(groupID, 0, 0);
                            totalPayload.AddRange(groupTDMLaneConfigData.GenerateTDMLanePayload());
                            offset += 2; // Move over groupID.
                            offset += 2; // Move over enbale/disbale.
                            // Keep these skips in step with the group entry layout, or later group
                            // IDs will be read from the wrong bytes.
                            offset += 16; // Move over 4 ints.
                            offset += 4; // Move over offset_channel_0_lane.
                            offset += 4; // Move over offset_channel_1_lane.
                            offset += 4; // Move over super_block_offset.
                            offset += 2; // Move over num_blocks_per_period.
                            offset += 2; // Move over num_blocks_to_drop_per_period.
                            offset += 4; // Move over quad_mode.
                        }
                        TDMLanePropertyData TDMLanePropertyData = new TDMLanePropertyData(totalPayload.ToArray());
                        // 78692 is 0x13364, the paramID declared in the definition added below.
                        // The two values must match.
                        QSMResult QSMResult = ifm.SetGlobalPropertyData(78692, TDMLanePropertyData);
                        // Returning here skips the version stamp for this file and all later ones.
                        if (QSMResult.Code != QSM_RESULT.SUCCESS)
                            return false;
                    }
                }

                // A failure on any file is kept in status.
                status = ifm.SetSoftwareVersionInfo(newVerInfo) && status;
            }

            if (_foundTdmGroupProprty)
            {
                // Update the definition of global properties
                string id1 = "GLOBAL_PROPERTIES";
                XmlNode definitionGlobalPropertiesNode;
                sessionManager.GetDefinitionsNodeListXml(id1, out definitionGlobalPropertiesNode);
                if (definitionGlobalPropertiesNode != null)
                {
                    XmlDocument doc = definitionGlobalPropertiesNode.OwnerDocument;
                    // Each lane entry is three 2-byte fields (group_ID, enable, lane_mask). This
                    // matches the order written into the payload above.
                    XmlElement configAFETdmLane = doc.CreateElement("GROUP_TDM_LANE_CONFIG_LIST");
                    configAFETdmLane.SetAttribute("paramID", "0x00013364");
                    configAFETdmLane.SetAttribute("optional", "true");
                    definitionGlobalPropertiesNode.AppendChild(configAFETdmLane);

                    XmlElement group = doc.CreateElement("GROUP_TDM_LANE_CONFIG");
                    configAFETdmLane.AppendChild(group);

                    XmlElement groupId = doc.CreateElement("CONFIG_ITEM");
                    groupId.SetAttribute("name", "group_ID");
                    groupId.SetAttribute("size", "2");
                    group.AppendChild(groupId);

                    XmlElement enable = doc.CreateElement("CONFIG_ITEM");
                    enable.SetAttribute("name", "enable");
                    enable.SetAttribute("size", "2");
                    group.AppendChild(enable);

                    XmlElement laneMask = doc.CreateElement("CONFIG_ITEM");
                    laneMask.SetAttribute("name", "lane_mask");
                    laneMask.SetAttribute("size", "2");
                    group.AppendChild(laneMask);
                }
                else
                {
                    status = false;
                    return status;
                }

                // Finally update the contents of the definition node
                QSMResult  writeStatus = sessionManager.SetDefinitionsNodeListXml(id1, definitionGlobalPropertiesNode);

                if (writeStatus.Code != QSM_RESULT.SUCCESS)
                {
                    status = false;
                }
            }
            return status;
        }
    }
}
