/*
 * Upgrades a loaded ACDB session from 12.0.6 to 12.0.7 by adding two TDM group entries to the TDM
 * group global property and registering the matching IDs in the definitions. ConvertVers walks
 * every file manager the session returns. Global files that hold the property get their payload
 * rebuilt, with its leading count raised by two and two configuration records appended. Every file
 * is then stamped with one version object built from the first file's info. After the loop, and
 * only if some file held the property, three definition lists are extended and written back in
 * turn. A missing list ends the call early with false, while a failed stamp or write only clears
 * the returned status.
 */
using System;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using obviro.mm.avt.UtilityLib.ConverterUtility;


namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    // This class performs the following conversions.
    // 1. Add TDM global properties for quinary interface.
    // 2. Add group device IDs and port IDs for quinary interface to the definitions.
    internal class Convert_12_0_6_to_12_0_7 : ACDBConverter
    {
        public Convert_12_0_6_to_12_0_7()
        {
            // These values mark this step as 12.0.6 to 12.0.7. The version later written into the
            // files takes only Major, Minor and Revision from ToVersion.
            FromVersion.Major = 12;
            FromVersion.Minor = 0;
            FromVersion.Revision = 6;
            FromVersion.CplInfo = 0;

            // ToVersion.CplInfo is set to 0 here, but the AcdbVersionInfo written to the files
            // carries CplInfo over from the first loaded file instead.
            ToVersion.Major = 12;
            ToVersion.Minor = 0;
            ToVersion.Revision = 7;
            ToVersion.CplInfo = 0;

            GenerateSummary();  // Need to make sure we generate the summary when the Conversion info is complete
        }

         /// <summary>
         /// This is set once any global file in the loop holds the TDM group property, so the
         /// definition lists below are updated whenever a payload was rewritten.
         /// </summary>
         bool _foundTdmGroupProprty = false;
         /// <summary>
         /// This is the global property whose payload is read and rewritten. The 12.0.7 to 12.0.8
         /// converter in this document reads the same ID (0x000131EA) as its source, so both steps
         /// must keep the same layout.
         /// </summary>
         public static uint TDM_GROUP_ID = 0x131EA;

        /// <summary>
        /// Appends two TDM group entries to each global file's group property and stamps every
        /// loaded file with the new version. If that property was found, it then extends three
        /// shared definition lists. It returns false when no file is loaded, a definition list is
        /// missing, or a write fails.
        /// </summary>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            // This starts true and is only ever cleared, by a failed stamp, a failed definition
            // write or a missing definition list.
            bool status = true;

            // Obtain the list of ACDB file managers that were loaded in the QACT session
            List<IACDBFileManager> acdbFileManagers;
            // Every loaded file manager is converted, not only global files. Other files get
            // only the version stamp.
            sessionManager.GetACDBFileManagers(out acdbFileManagers);

            // Grab the version info from one of the loaded ACDB Files
            AcdbVersionInfo newVerInfo = null;
            IACDBVersionInfo verInfo = null;
            // The version template comes only from the first manager in the list. Its SWPName,
            // CodecName and CplInfo are copied onto every file, including files whose own values
            // differ.
            if (acdbFileManagers.Count > 0)
            {
                verInfo = acdbFileManagers[0].FileInfo.VersionInfo;
            }

            // This should never happen, but if it does , bail
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                // An empty session returns before any file or definition is touched.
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

            // This buffer is shared across loop iterations. It can't carry a stale value from the
            // previous file, because GetGlobalPropertyData takes it as an out argument and must
            // assign it on every call.
            byte[] payload = null;

            foreach (IACDBFileManager ifm in acdbFileManagers)
            {
                // Only global files can hold the TDM group property. All other categories skip
                // straight to the version stamp below.
                if (ifm.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                {
                    // A null payload means this global file has no TDM group property. In that case
                    // the file is only re-versioned.
                    ifm.GetGlobalPropertyData(TDM_GROUP_ID, out payload);
                    if (payload != null)
                    {
                        // The flag is an instance field and is never cleared in this method, so
                        // once it is set it stays true for any later call on the same converter.
                        _foundTdmGroupProprty = true;
                        int offset = 0;
                        // The first four bytes are read as the entry count. The payload must be at
                        // least four bytes long, or BitConverter throws. The 12.0.7 to 12.0.8
                        // converter reads the same word as the number of entries and walks that
                        // many records, so this count must match the records appended below.
                        uint operationMode = BitConverter.ToUInt32(payload, offset);
                        // The count grows by exactly two because exactly two records (ConFig1 and
                        // ConFig2) are appended. For example, a payload starting with 3 is
                        // rewritten to start with 5, and the new entries become the fourth and
                        // fifth.
                        operationMode += 2;
                        List<byte> TDMpayload = new List<byte>(payload);
                        // Removing the first four bytes and inserting the new count in their place
                        // swaps only the header. Every existing entry byte is kept in its original
                        // order after it.
                        TDMpayload.RemoveRange(0, 4);
                        // BitConverter.GetBytes uses the same byte order as ToUInt32 above, so the
                        // count is written back in the layout it was read in.
                        TDMpayload.InsertRange(0, BitConverter.GetBytes(operationMode));
                        // Q-TDM configiuration for Rx port under Group 37184
                        Automotive_GroupTDMConfiguration ConFig1 = new Automotive_GroupTDMConfiguration(
                            1,
                            0x9140, // port 37184
                            unchecked((UInt16)0xFFFF),
                            unchecked((UInt16)0xFFFF),
                            unchecked((UInt16)0xFFFF),
                            unchecked((UInt16)0xFFFF),
                            unchecked((UInt16)0xFFFF),
                            unchecked((UInt16)0xFFFF),
                            unchecked((UInt16)0xFFFF),
                            unchecked((UInt16)0xFFFF),
                            8000,
                            0x0001,
                            0x0010,
                            unchecked((UInt32)0xFFFFFFFF),
                            1,
                            16);
                        // Q-TDM Configuration for Tx port under Group 37184
                        Automotive_GroupTDMConfiguration ConFig2 = new Automotive_GroupTDMConfiguration(
                            1,
                            0x9141, // port 37185
                            unchecked((UInt16)0xFFFF),
                            unchecked((UInt16)0xFFFF),
                            unchecked((UInt16)0xFFFF),
                            unchecked((UInt16)0xFFFF),
                            unchecked((UInt16)0xFFFF),
                            unchecked((UInt16)0xFFFF),
                            unchecked((UInt16)0xFFFF),
                            unchecked((UInt16)0xFFFF),
                            8000,
                            0x0001,
                            0x0010,
                            unchecked((UInt32)0xFFFFFFFF),
                            1,
                            16);
                        // The Rx record is appended before the Tx record, both after all existing
                        // entries. Any change to the number of AddRange calls here must also
                        // change the increment applied to the count above.
                        TDMpayload.AddRange(ConFig1.GeneratePayLoad());
                        TDMpayload.AddRange(ConFig2.GeneratePayLoad());
                        // The full rebuilt array, meaning the new count, the old entries and two
                        // new records, replaces the property's previous payload.
                        TDMPropertyData TDMPropData = new TDMPropertyData(TDMpayload.ToArray());
                        ifm.SetGlobalPropertyData(TDM_GROUP_ID, TDMPropData);
                    }
                }
                // A failure on any file is kept in status.
                status = ifm.SetSoftwareVersionInfo(newVerInfo) && status;
            }
            // The definition edits run once per call, after every file is processed, however many
            // global files held the property. If no file held it, only the version stamps change.
            if (_foundTdmGroupProprty)
            {
                // Update the group device ID definitions
                string id1 = "GROUP_DEV_CONFIG_ID_LIST";
                // Each of the three lists below follows the same pattern: fetch the node, append
                // elements, then write the node back under the same ID.
                XmlNode definitionGroupDevConfigIDListNode;
                //  Find the occurance of the definition node
                sessionManager.GetDefinitionsNodeListXml(id1, out definitionGroupDevConfigIDListNode);
                // A missing list returns false at once. Files already rewritten and stamped in the
                // loop above stay changed, and the later lists are not touched.
                if (definitionGroupDevConfigIDListNode != null)
                {
                    // Iterating the list node visits each of its child nodes, and each child gets
                    // its own two new entries. Appending to the child rather than to the list node
                    // leaves the collection being enumerated unchanged.
                    foreach (XmlNode groupDevConfigIDNode in definitionGroupDevConfigIDListNode)
                    {
                        // Add two more element to the end of the GROUP_DEV_ID_LIST
                        XmlDocument doc = groupDevConfigIDNode.OwnerDocument;

                        // New elements must be created by the child's OwnerDocument, because
                        // AppendChild rejects a node that belongs to a different XmlDocument. No
                        // check for an existing entry is made, so running the step twice appends
                        // duplicates.
                        XmlElement sd_QuinaryTDMRxGroupDeviceID = doc.CreateElement("GROUP_DEV_ID");
                        sd_QuinaryTDMRxGroupDeviceID.SetAttribute("name", "AFE_GROUP_DEVICE_ID_QUINARY_TDM_RX");
                        // The two group device IDs, 0x9140 and 0x9141, match the port values
                        // passed to ConFig1 and ConFig2, which ties these definitions to the new
                        // property records.
                        sd_QuinaryTDMRxGroupDeviceID.SetAttribute("ID", ConverterUtils.ConvertIDUInt16ToStr(0x9140));
                        groupDevConfigIDNode.AppendChild(sd_QuinaryTDMRxGroupDeviceID);

                        XmlElement sd_QuinaryTDMTxGroupDeviceID = doc.CreateElement("GROUP_DEV_ID");
                        sd_QuinaryTDMTxGroupDeviceID.SetAttribute("name", "AFE_GROUP_DEVICE_ID_QUINARY_TDM_TX");
                        sd_QuinaryTDMTxGroupDeviceID.SetAttribute("ID", ConverterUtils.ConvertIDUInt16ToStr(0x9141));
                        groupDevConfigIDNode.AppendChild(sd_QuinaryTDMTxGroupDeviceID);
                    }
                }
                else
                {
                    status = false;
                    return status;
                }

                // Finally update the contents of the definition node
                QSMResult writeStatus = sessionManager.SetDefinitionsNodeListXml(id1, definitionGroupDevConfigIDListNode);

                // A failed write only clears status. Unlike a missing list, it does not stop the
                // later lists from being updated.
                if (writeStatus.Code != QSM_RESULT.SUCCESS)
                {
                    status = false;
                }

                // Every child of the port ID list receives the same 16 entries: eight Rx IDs on
                // even values from 0x9040 to 0x904E and eight Tx IDs on odd values from 0x9041 to
                // 0x904F.
                string id2 = "GROUP_DEV_CONFIG_PORT_ID_LIST";
                XmlNode definitionGroupDevConfigPortIDListNode;
                sessionManager.GetDefinitionsNodeListXml(id2, out definitionGroupDevConfigPortIDListNode);
                if (definitionGroupDevConfigPortIDListNode != null)
                {
                    foreach (XmlNode groupDevConfigPortIDNode in definitionGroupDevConfigPortIDListNode)
                    {
                        // This uses the same owner-document rule as the group device list, and
                        // these entries are likewise appended without a check for existing ones.
                        XmlDocument doc = groupDevConfigPortIDNode.OwnerDocument;
                        // AFE_PORT_ID_QUINARY_TDM_RX
                        XmlElement QuinaryTDMRxPortID_1 = doc.CreateElement("PORT_ID");
                        // Rx IDs step by 2 from 0x9040: RX is 0x9040, RX_1 is 0x9042, and so on up
                        // to RX_7 at 0x904E.
                        QuinaryTDMRxPortID_1.SetAttribute("name", "AFE_PORT_ID_QUINARY_TDM_RX");
                        QuinaryTDMRxPortID_1.SetAttribute("ID", ConverterUtils.ConvertIDUInt16ToStr(0x9040));
                        groupDevConfigPortIDNode.AppendChild(QuinaryTDMRxPortID_1);

                        // AFE_PORT_ID_QUINARY_TDM_RX_1
                        XmlElement QuinaryTDMRx1PortID_1 = doc.CreateElement("PORT_ID");
                        QuinaryTDMRx1PortID_1.SetAttribute("name", "AFE_PORT_ID_QUINARY_TDM_RX_1");
                        QuinaryTDMRx1PortID_1.SetAttribute("ID", ConverterUtils.ConvertIDUInt16ToStr(0x9042));
                        groupDevConfigPortIDNode.AppendChild(QuinaryTDMRx1PortID_1);

                        // AFE_PORT_ID_QUINARY_TDM_RX_2
                        XmlElement QuinaryTDMRx2PortID_1 = doc.CreateElement("PORT_ID");
                        QuinaryTDMRx2PortID_1.SetAttribute("name", "AFE_PORT_ID_QUINARY_TDM_RX_2");
                        QuinaryTDMRx2PortID_1.SetAttribute("ID", ConverterUtils.ConvertIDUInt16ToStr(0x9044));
                        groupDevConfigPortIDNode.AppendChild(QuinaryTDMRx2PortID_1);

                        // AFE_PORT_ID_QUINARY_TDM_RX_3
                        XmlElement QuinaryTDMRx3PortID_1 = doc.CreateElement("PORT_ID");
                        QuinaryTDMRx3PortID_1.SetAttribute("name", "AFE_PORT_ID_QUINARY_TDM_RX_3");
                        QuinaryTDMRx3PortID_1.SetAttribute("ID", ConverterUtils.ConvertIDUInt16ToStr(0x9046));
                        groupDevConfigPortIDNode.AppendChild(QuinaryTDMRx3PortID_1);

                        // AFE_PORT_ID_QUINARY_TDM_RX_4
                        XmlElement QuinaryTDMRx4PortID_1 = doc.CreateElement("PORT_ID");
                        QuinaryTDMRx4PortID_1.SetAttribute("name", "AFE_PORT_ID_QUINARY_TDM_RX_4");
                        QuinaryTDMRx4PortID_1.SetAttribute("ID", ConverterUtils.ConvertIDUInt16ToStr(0x9048));
                        groupDevConfigPortIDNode.AppendChild(QuinaryTDMRx4PortID_1);

                        // AFE_PORT_ID_QUINARY_TDM_RX_5
                        XmlElement QuinaryTDMRx5PortID_1 = doc.CreateElement("PORT_ID");
                        QuinaryTDMRx5PortID_1.SetAttribute("name", "AFE_PORT_ID_QUINARY_TDM_RX_5");
                        QuinaryTDMRx5PortID_1.SetAttribute("ID", ConverterUtils.ConvertIDUInt16ToStr(0x904A));
                        groupDevConfigPortIDNode.AppendChild(QuinaryTDMRx5PortID_1);

                        // AFE_PORT_ID_QUINARY_TDM_RX_6
                        XmlElement QuinaryTDMRx6PortID_1 = doc.CreateElement("PORT_ID");
                        QuinaryTDMRx6PortID_1.SetAttribute("name", "AFE_PORT_ID_QUINARY_TDM_RX_6");
                        QuinaryTDMRx6PortID_1.SetAttribute("ID", ConverterUtils.ConvertIDUInt16ToStr(0x904C));
                        groupDevConfigPortIDNode.AppendChild(QuinaryTDMRx6PortID_1);

                        // AFE_PORT_ID_QUINARY_TDM_RX_7
                        XmlElement QuinaryTDMRx7PortID_1 = doc.CreateElement("PORT_ID");
                        QuinaryTDMRx7PortID_1.SetAttribute("name", "AFE_PORT_ID_QUINARY_TDM_RX_7");
                        QuinaryTDMRx7PortID_1.SetAttribute("ID", ConverterUtils.ConvertIDUInt16ToStr(0x904E));
                        groupDevConfigPortIDNode.AppendChild(QuinaryTDMRx7PortID_1);

                        // AFE_PORT_ID_QUINARY_TDM_TX
                        XmlElement QuinaryTDMTxPortID_1 = doc.CreateElement("PORT_ID");
                        // Tx IDs sit one above their Rx partners: TX is 0x9041, TX_1 is 0x9043,
                        // and so on up to TX_7 at 0x904F.
                        QuinaryTDMTxPortID_1.SetAttribute("name", "AFE_PORT_ID_QUINARY_TDM_TX");
                        QuinaryTDMTxPortID_1.SetAttribute("ID", ConverterUtils.ConvertIDUInt16ToStr(0x9041));
                        groupDevConfigPortIDNode.AppendChild(QuinaryTDMTxPortID_1);

                        // AFE_PORT_ID_QUINARY_TDM_TX_1
                        XmlElement QuinaryTDMTx1PortID_1 = doc.CreateElement("PORT_ID");
                        QuinaryTDMTx1PortID_1.SetAttribute("name", "AFE_PORT_ID_QUINARY_TDM_TX_1");
                        QuinaryTDMTx1PortID_1.SetAttribute("ID", ConverterUtils.ConvertIDUInt16ToStr(0x9043));
                        groupDevConfigPortIDNode.AppendChild(QuinaryTDMTx1PortID_1);

                        // AFE_PORT_ID_QUINARY_TDM_TX_2
                        XmlElement QuinaryTDMTx2PortID_1 = doc.CreateElement("PORT_ID");
                        QuinaryTDMTx2PortID_1.SetAttribute("name", "AFE_PORT_ID_QUINARY_TDM_TX_2");
                        QuinaryTDMTx2PortID_1.SetAttribute("ID", ConverterUtils.ConvertIDUInt16ToStr(0x9045));
                        groupDevConfigPortIDNode.AppendChild(QuinaryTDMTx2PortID_1);

                        // AFE_PORT_ID_QUINARY_TDM_TX_3
                        XmlElement QuinaryTDMTx3PortID_1 = doc.CreateElement("PORT_ID");
                        QuinaryTDMTx3PortID_1.SetAttribute("name", "AFE_PORT_ID_QUINARY_TDM_TX_3");
                        QuinaryTDMTx3PortID_1.SetAttribute("ID", ConverterUtils.ConvertIDUInt16ToStr(0x9047));
                        groupDevConfigPortIDNode.AppendChild(QuinaryTDMTx3PortID_1);

                        // AFE_PORT_ID_QUINARY_TDM_TX_4
                        XmlElement QuinaryTDMTx4PortID_1 = doc.CreateElement("PORT_ID");
                        QuinaryTDMTx4PortID_1.SetAttribute("name", "AFE_PORT_ID_QUINARY_TDM_TX_4");
                        QuinaryTDMTx4PortID_1.SetAttribute("ID", ConverterUtils.ConvertIDUInt16ToStr(0x9049));
                        groupDevConfigPortIDNode.AppendChild(QuinaryTDMTx4PortID_1);

                        // AFE_PORT_ID_QUINARY_TDM_TX_5
                        XmlElement QuinaryTDMTx5PortID_1 = doc.CreateElement("PORT_ID");
                        QuinaryTDMTx5PortID_1.SetAttribute("name", "AFE_PORT_ID_QUINARY_TDM_TX_5");
                        QuinaryTDMTx5PortID_1.SetAttribute("ID", ConverterUtils.ConvertIDUInt16ToStr(0x904B));
                        groupDevConfigPortIDNode.AppendChild(QuinaryTDMTx5PortID_1);

                        // AFE_PORT_ID_QUINARY_TDM_TX_6
                        XmlElement QuinaryTDMTx6PortID_1 = doc.CreateElement("PORT_ID");
                        QuinaryTDMTx6PortID_1.SetAttribute("name", "AFE_PORT_ID_QUINARY_TDM_TX_6");
                        QuinaryTDMTx6PortID_1.SetAttribute("ID", ConverterUtils.ConvertIDUInt16ToStr(0x904D));
                        groupDevConfigPortIDNode.AppendChild(QuinaryTDMTx6PortID_1);

                        // AFE_PORT_ID_QUINARY_TDM_TX_7
                        XmlElement QuinaryTDMTx7PortID_1 = doc.CreateElement("PORT_ID");
                        QuinaryTDMTx7PortID_1.SetAttribute("name", "AFE_PORT_ID_QUINARY_TDM_TX_7");
                        QuinaryTDMTx7PortID_1.SetAttribute("ID", ConverterUtils.ConvertIDUInt16ToStr(0x904F));
                        groupDevConfigPortIDNode.AppendChild(QuinaryTDMTx7PortID_1);
                    }
                }
                else
                {
                    // This returns the same way as the first list. Group device IDs may already
                    // have been written by this point, while the AFE port list is left unchanged.
                    status = false;
                    return status;
                }

                // Finally update the contents of the definition node
                writeStatus = sessionManager.SetDefinitionsNodeListXml(id2, definitionGroupDevConfigPortIDListNode);

                // A failed write only clears status, and the AFE port list is still processed.
                if (writeStatus.Code != QSM_RESULT.SUCCESS)
                {
                    status = false;
                }

                // Unlike the two group lists, AFEPORT elements are appended straight to the list
                // node itself, so exactly one set of 16 is added per call.
                string id = "AFEPORT_LIST";
                XmlNode AFEPortListNode;
                sessionManager.GetDefinitionsNodeListXml(id, out AFEPortListNode);
                if (AFEPortListNode != null)
                {

                    // The same 16 names and numeric IDs as in the port ID list are used here, but
                    // they are formatted through ConvertIDUInt32ToStr instead of the 16-bit
                    // helper.
                    XmlDocument doc = AFEPortListNode.OwnerDocument;
                    XmlElement afeportIDQuinaryTDMRX = doc.CreateElement("AFEPORT");
                    afeportIDQuinaryTDMRX.SetAttribute("name", "AFE_PORT_ID_QUINARY_TDM_RX");
                    afeportIDQuinaryTDMRX.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(0x9040));
                    AFEPortListNode.AppendChild(afeportIDQuinaryTDMRX);// AFE_PORT_ID_QUINARY_TDM_RX

                    XmlElement QuinaryTDMRx1 = doc.CreateElement("AFEPORT");
                    QuinaryTDMRx1.SetAttribute("name", "AFE_PORT_ID_QUINARY_TDM_RX_1");
                    QuinaryTDMRx1.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(0x9042));
                    AFEPortListNode.AppendChild(QuinaryTDMRx1);// AFE_PORT_ID_QUINARY_TDM_RX_1

                    XmlElement QuinaryTDMRx2 = doc.CreateElement("AFEPORT");
                    QuinaryTDMRx2.SetAttribute("name", "AFE_PORT_ID_QUINARY_TDM_RX_2");
                    QuinaryTDMRx2.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(0x9044));
                    AFEPortListNode.AppendChild(QuinaryTDMRx2);

                    XmlElement QuinaryTDMRx3 = doc.CreateElement("AFEPORT");
                    QuinaryTDMRx3.SetAttribute("name", "AFE_PORT_ID_QUINARY_TDM_RX_3");
                    QuinaryTDMRx3.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(0x9046));
                    AFEPortListNode.AppendChild(QuinaryTDMRx3);

                    XmlElement QuinaryTDMRx4 = doc.CreateElement("AFEPORT");
                    QuinaryTDMRx4.SetAttribute("name", "AFE_PORT_ID_QUINARY_TDM_RX_4");
                    QuinaryTDMRx4.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(0x9048));
                    AFEPortListNode.AppendChild(QuinaryTDMRx4);

                    XmlElement QuinaryTDMRx5 = doc.CreateElement("AFEPORT");
                    QuinaryTDMRx5.SetAttribute("name", "AFE_PORT_ID_QUINARY_TDM_RX_5");
                    QuinaryTDMRx5.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(0x904A));
                    AFEPortListNode.AppendChild(QuinaryTDMRx5);

                    XmlElement QuinaryTDMRx6 = doc.CreateElement("AFEPORT");
                    QuinaryTDMRx6.SetAttribute("name", "AFE_PORT_ID_QUINARY_TDM_RX_6");
                    QuinaryTDMRx6.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(0x904C));
                    AFEPortListNode.AppendChild(QuinaryTDMRx6);

                    XmlElement QuinaryTDMRx7 = doc.CreateElement("AFEPORT");
                    QuinaryTDMRx7.SetAttribute("name", "AFE_PORT_ID_QUINARY_TDM_RX_7");
                    QuinaryTDMRx7.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(0x904E));
                    AFEPortListNode.AppendChild(QuinaryTDMRx7);

                    XmlElement QuinaryTDMTx = doc.CreateElement("AFEPORT");
                    QuinaryTDMTx.SetAttribute("name", "AFE_PORT_ID_QUINARY_TDM_TX");
                    QuinaryTDMTx.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(0x9041));
                    AFEPortListNode.AppendChild(QuinaryTDMTx);

                    XmlElement QuinaryTDMTx1 = doc.CreateElement("AFEPORT");
                    QuinaryTDMTx1.SetAttribute("name", "AFE_PORT_ID_QUINARY_TDM_TX_1");
                    QuinaryTDMTx1.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(0x9043));
                    AFEPortListNode.AppendChild(QuinaryTDMTx1);

                    XmlElement QuinaryTDMTx2 = doc.CreateElement("AFEPORT");
                    QuinaryTDMTx2.SetAttribute("name", "AFE_PORT_ID_QUINARY_TDM_TX_2");
                    QuinaryTDMTx2.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(0x9045));
                    AFEPortListNode.AppendChild(QuinaryTDMTx2);

                    XmlElement QuinaryTDMTx3 = doc.CreateElement("AFEPORT");
                    QuinaryTDMTx3.SetAttribute("name", "AFE_PORT_ID_QUINARY_TDM_TX_3");
                    QuinaryTDMTx3.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(0x9047));
                    AFEPortListNode.AppendChild(QuinaryTDMTx3);

                    XmlElement QuinaryTDMTx4 = doc.CreateElement("AFEPORT");
                    QuinaryTDMTx4.SetAttribute("name", "AFE_PORT_ID_QUINARY_TDM_TX_4");
                    QuinaryTDMTx4.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(0x9049));
                    AFEPortListNode.AppendChild(QuinaryTDMTx4);

                    XmlElement QuinaryTDMTx5 = doc.CreateElement("AFEPORT");
                    QuinaryTDMTx5.SetAttribute("name", "AFE_PORT_ID_QUINARY_TDM_TX_5");
                    QuinaryTDMTx5.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(0x904B));
                    AFEPortListNode.AppendChild(QuinaryTDMTx5);

                    XmlElement QuinaryTDMTx6 = doc.CreateElement("AFEPORT");
                    QuinaryTDMTx6.SetAttribute("name", "AFE_PORT_ID_QUINARY_TDM_TX_6");
                    QuinaryTDMTx6.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(0x904D));
                    AFEPortListNode.AppendChild(QuinaryTDMTx6);

                    XmlElement QuinaryTDMTx7 = doc.CreateElement("AFEPORT");
                    QuinaryTDMTx7.SetAttribute("name", "AFE_PORT_ID_QUINARY_TDM_TX_7");
                    QuinaryTDMTx7.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(0x904F));
                    AFEPortListNode.AppendChild(QuinaryTDMTx7);

                }
                else
                {
                    // The earlier two lists have already been written back by this point, so only
                    // the AFE port list is left unchanged.
                    status = false;
                    return status;
                }

                // Finally update the contents of the definition node
                writeStatus = sessionManager.SetDefinitionsNodeListXml(id, AFEPortListNode);

                // This is the last definition write. Its failure clears status, and that result
                // then flows into the final return along with any earlier failures.
                if (writeStatus.Code != QSM_RESULT.SUCCESS)
                {
                    status = false;
                }
            }
            // The result combines every file's stamp status with any failed definition write.
            return status;
        }
    }
}
