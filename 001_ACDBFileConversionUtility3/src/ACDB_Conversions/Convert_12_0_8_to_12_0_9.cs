/*
 * Upgrades a set of ACDB files and the session manager's definition lists from version 12.0.8 to
 * 12.0.9. ConvertVers builds the new version from the first file's version info and stamps it on
 * every file. It then edits three definition lists that the session manager holds, in order:
 * device properties, AFE ports, then TDM data formats. For each one it fetches the node, changes
 * it in place and hands it back through SetDefinitionsNodeListXml or AppendNewDefinitionNodeXml.
 * CreateDMAAfePortIdListElements supplies the port entries for both the existing-list and new-list
 * paths. A failed write clears the result but later steps still run; a missing device-properties
 * node ends the method early.
 */
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    /// <summary>
    /// This class contains update for the following changes:
    /// 
    /// 1) Add AFE_PORT 45056, 45057, 45058, 45059, 45061, 45089, 45091, 45093, 
    ///    45104, 45105, 45106, 45107, 45108, 45109, 45110, 45111, 45112, 45113, 45114, 45115, 45116, 45118
    /// 2) Add DMA_DEVICE_TYPE to device property
    /// </summary>
    class Convert_12_0_8_to_12_0_9 : ACDBConverter
    {
        #region Ctor
        /// <summary>
        /// Sets the source range to 12.0.8 and the target to 12.0.9, both with CplInfo 0;
        /// GenerateSummary is called only after both versions are filled in.
        /// </summary>
        public Convert_12_0_8_to_12_0_9()
        {
            this.FromVersion.Major = 12;
            this.FromVersion.Minor = 0;
            this.FromVersion.Revision = 8;
            this.FromVersion.CplInfo = 0;

            this.ToVersion.Major = 12;
            this.ToVersion.Minor = 0;
            this.ToVersion.Revision = 9;
            this.ToVersion.CplInfo = 0;

            GenerateSummary();
        }
        #endregion

        #region ACDBConverter Members
        /// <summary>
        /// Implements abstract method in base class
        /// </summary>
        /// <param name="sessionManager"></param>
        /// <returns></returns>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            // res starts true and is only ever cleared, so one failed step makes the whole
            // conversion report false even though later steps still run.
            bool res = true;
            List<IACDBFileManager> acdbFileManagers = null;

            sessionManager.GetACDBFileManagers(out acdbFileManagers);
            AcdbVersionInfo newVersion = null;
            IACDBVersionInfo curver = null;

            // With no file managers, a message is added to the summary and the method fails before
            // any file or definition is touched.
            if (acdbFileManagers.Count > 0)
            {
                // Only the first file's version info is read, and its SWPName, CodecName and
                // CplInfo are reused for every file.
                curver = acdbFileManagers[0].FileInfo.VersionInfo;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }

            string changes = "";

            // Add AFE_PORT 45056, 45057, 45058, 45059, 45061, 45089, 45091, 45093, 
            //              45104, 45105, 45106, 45107, 45108, 45109, 45110, 45111, 45112, 45113, 45114, 45115, 45116, 45118            
            // 
            // And add DMA_DEVICE_TYPE DevInfoType to Device Properties

            ConversionSummary += changes;

            // For example, a first file at 12.0.8 gets 12.0.9 here with its own SWP name, codec
            // name and CplInfo; the CplInfo comes from the file, not from ToVersion.CplInfo.
            newVersion = new AcdbVersionInfo(curver.SWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, curver.CodecName, curver.CplInfo);

            // Writing the call before "&& res" makes it run for every file, because C#
            // short-circuits && and would skip the call once res was false.
            foreach (IACDBFileManager fileMan in acdbFileManagers)
            {
                // A failure on any file is kept in res.
                res = fileMan.SetSoftwareVersionInfo(newVersion) && res;
            }

            // This node is edited in place and written back under the same key after the
            // device-type block is added.
            string specificDevinfoTypeListKey = "DEVICE_PROPERTIES";
            XmlNode specificDevinfoTypeListDefinitionsXml;
            sessionManager.GetDefinitionsNodeListXml(specificDevinfoTypeListKey, out specificDevinfoTypeListDefinitionsXml);
            if (specificDevinfoTypeListDefinitionsXml != null)
            {
                // SelectSingleNode with a bare name returns only the first direct child named
                // SPECIFIC_DEVINFO, not deeper matches.
                XmlNode specificDevinfoListDefinitionsXml = specificDevinfoTypeListDefinitionsXml.SelectSingleNode("SPECIFIC_DEVINFO");
                if (specificDevinfoListDefinitionsXml != null)
                {
                    // New elements have to come from the same XmlDocument as the node they join;
                    // AppendChild throws for a node created by a different document.
                    XmlDocument xDoc = specificDevinfoListDefinitionsXml.OwnerDocument;

                    // Builds DEVICEINFOTYPE, with one VERSION child that holds seven DEV_INFO
                    // fields. The type is attached first, and the children added below still
                    // appear under it because the same element object is being filled.
                    XmlElement DmaDevInfoType = xDoc.CreateElement("DEVICEINFOTYPE");
                    DmaDevInfoType.SetAttribute("name", "DMA_DEVICE_TYPE");
                    DmaDevInfoType.SetAttribute("ID", "0x0001337A");
                    specificDevinfoListDefinitionsXml.AppendChild(DmaDevInfoType);


                    // Only one VERSION entry is created, so all seven fields belong to this one
                    // MajorMinor value.
                    XmlElement DmaDevInfoTypeVersion = xDoc.CreateElement("VERSION");
                    DmaDevInfoTypeVersion.SetAttribute("MajorMinor", "0x00010000");
                    DmaDevInfoType.AppendChild(DmaDevInfoTypeVersion);

                    // Each DEV_INFO has size "4", and the fields appear in document order exactly
                    // as appended: CodecPathId, AfeBitsPerSampleMask, ChannelConfig,
                    // SampleRateMask, DirectionMask, AfePortId, AfeDataFormat.
                    XmlElement DmaDevInfo1 = xDoc.CreateElement("DEV_INFO");
                    DmaDevInfo1.SetAttribute("name", "CodecPathId");
                    DmaDevInfo1.SetAttribute("size", "4");
                    DmaDevInfoTypeVersion.AppendChild(DmaDevInfo1);

                    XmlElement DmaDevInfo2 = xDoc.CreateElement("DEV_INFO");
                    DmaDevInfo2.SetAttribute("name", "AfeBitsPerSampleMask");
                    DmaDevInfo2.SetAttribute("size", "4");
                    DmaDevInfoTypeVersion.AppendChild(DmaDevInfo2);

                    XmlElement DmaDevInfo3 = xDoc.CreateElement("DEV_INFO");
                    DmaDevInfo3.SetAttribute("name", "ChannelConfig");
                    DmaDevInfo3.SetAttribute("size", "4");
                    DmaDevInfoTypeVersion.AppendChild(DmaDevInfo3);

                    XmlElement DmaDevInfo4 = xDoc.CreateElement("DEV_INFO");
                    DmaDevInfo4.SetAttribute("name", "SampleRateMask");
                    DmaDevInfo4.SetAttribute("size", "4");
                    DmaDevInfoTypeVersion.AppendChild(DmaDevInfo4);

                    XmlElement DmaDevInfo5 = xDoc.CreateElement("DEV_INFO");
                    DmaDevInfo5.SetAttribute("name", "DirectionMask");
                    DmaDevInfo5.SetAttribute("size", "4");
                    DmaDevInfoTypeVersion.AppendChild(DmaDevInfo5);

                    XmlElement DmaDevInfo6 = xDoc.CreateElement("DEV_INFO");
                    DmaDevInfo6.SetAttribute("name", "AfePortId");
                    DmaDevInfo6.SetAttribute("size", "4");
                    DmaDevInfoTypeVersion.AppendChild(DmaDevInfo6);

                    XmlElement DmaDevInfo7 = xDoc.CreateElement("DEV_INFO");
                    DmaDevInfo7.SetAttribute("name", "AfeDataFormat");
                    DmaDevInfo7.SetAttribute("size", "4");
                    DmaDevInfoTypeVersion.AppendChild(DmaDevInfo7);
                    
                }
                else
                {
                    // Returning here leaves the new version already set on every file, and the AFE
                    // port and data-format lists are not touched.
                    res = false;
                    return res;
                }
            }
            else
            {
                // With no DEVICE_PROPERTIES list, the method returns the same way: the files keep
                // the new version and no definition list is changed.
                res = false;
                return res;
            }       

            //Update the definitions in sessionManager
            QSMResult result;
            // A failed write-back clears res, but the port and data-format steps still run.
            result = sessionManager.SetDefinitionsNodeListXml(specificDevinfoTypeListKey, specificDevinfoTypeListDefinitionsXml);
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                res = false;
            }        

            // AFE port IDs live under this key, and both branches below fill the list with
            // CreateDMAAfePortIdListElements.
            string portIdListKey = "AFEPORT_LIST";
            XmlNode afePortIdListDefinitionsXml;
            sessionManager.GetDefinitionsNodeListXml(portIdListKey, out afePortIdListDefinitionsXml);
            // An existing list receives the 22 new ports after its current entries and is then
            // stored back under the same key.
            if (afePortIdListDefinitionsXml != null)
            {
                XmlDocument xDoc = afePortIdListDefinitionsXml.OwnerDocument;
                CreateDMAAfePortIdListElements(afePortIdListDefinitionsXml, xDoc);
                result = sessionManager.SetDefinitionsNodeListXml(portIdListKey, afePortIdListDefinitionsXml);
                if (result.Code != QSM_RESULT.SUCCESS)
                {
                    res = false;
                }
            }
            else
            {
                // When no list exists, a new document is made whose root is named by the key. The
                // root is filled with the ports and registered as a new definition through
                // AppendNewDefinitionNodeXml instead of being set.
                XmlDocument xDoc = new XmlDocument();
                afePortIdListDefinitionsXml = xDoc.CreateElement(portIdListKey);
                xDoc.AppendChild(afePortIdListDefinitionsXml);
                CreateDMAAfePortIdListElements(afePortIdListDefinitionsXml, xDoc);
                result = sessionManager.AppendNewDefinitionNodeXml(afePortIdListDefinitionsXml);
                if (result.Code != QSM_RESULT.SUCCESS)
                {
                    res = false;
                }
            }
            
            //Update the definitions in sessionManager
            string dataFormatListKey = "AFETDMDATAFORMAT_LIST";
            // Unlike the other two lists, this one is only created when it is missing; an existing
            // data-format list is left as it is.
            XmlNode dataFormatListDefinitionsXml;
            sessionManager.GetDefinitionsNodeListXml(dataFormatListKey, out dataFormatListDefinitionsXml);
            if (dataFormatListDefinitionsXml == null)
            {
                XmlDocument xdoc = new XmlDocument();
                // The string has a single root and no XML declaration, so xdoc.FirstChild is the
                // AFETDMDATAFORMAT_LIST element with its two TDMDATAFORMAT entries.
                xdoc.LoadXml("<AFETDMDATAFORMAT_LIST><TDMDATAFORMAT name=\"AFE_LINEAR_PCM_DATA\" ID=\"0x00000000\" /><TDMDATAFORMAT name=\"AFE_NON_LINEAR_DATA\" ID=\"0x00000001\" /></AFETDMDATAFORMAT_LIST>");
                result = sessionManager.AppendNewDefinitionNodeXml(xdoc.FirstChild);
                if (result.Code != QSM_RESULT.SUCCESS)
                {
                    res = false;
                }
            }
            // true only if every version stamp and every definition write above succeeded.
            return res;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Appends 22 AFEPORT elements, each with a name and an ID string from
        /// ConverterUtils.ConvertIDUInt32ToStr, in a fixed order. It does not read the list's
        /// current children, and xDoc must be the document that owns the target node.
        /// </summary>
        private static void CreateDMAAfePortIdListElements(XmlNode afePortIdListDefinitionsXml, XmlDocument xDoc)
        {
            // WSA ports: RX_0 45056, TX_0 45057, RX_1 45058, TX_1 45059, then TX_2 at 45061 with
            // no RX_2 entry.
            XmlElement DMA_WSA_RX_0 = xDoc.CreateElement("AFEPORT");
            DMA_WSA_RX_0.SetAttribute("name", "AFE_PORT_ID_WSA_CODEC_DMA_RX_0");
            DMA_WSA_RX_0.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(45056));
            afePortIdListDefinitionsXml.AppendChild(DMA_WSA_RX_0);

            XmlElement DMA_WSA_TX_0 = xDoc.CreateElement("AFEPORT");
            DMA_WSA_TX_0.SetAttribute("name", "AFE_PORT_ID_WSA_CODEC_DMA_TX_0");
            DMA_WSA_TX_0.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(45057));
            afePortIdListDefinitionsXml.AppendChild(DMA_WSA_TX_0);

            XmlElement DMA_WSA_RX_1 = xDoc.CreateElement("AFEPORT");
            DMA_WSA_RX_1.SetAttribute("name", "AFE_PORT_ID_WSA_CODEC_DMA_RX_1");
            DMA_WSA_RX_1.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(45058));
            afePortIdListDefinitionsXml.AppendChild(DMA_WSA_RX_1);

            XmlElement DMA_WSA_TX_1 = xDoc.CreateElement("AFEPORT");
            DMA_WSA_TX_1.SetAttribute("name", "AFE_PORT_ID_WSA_CODEC_DMA_TX_1");
            DMA_WSA_TX_1.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(45059));
            afePortIdListDefinitionsXml.AppendChild(DMA_WSA_TX_1);

            XmlElement DMA_WSA_TX_2 = xDoc.CreateElement("AFEPORT");
            DMA_WSA_TX_2.SetAttribute("name", "AFE_PORT_ID_WSA_CODEC_DMA_TX_2");
            DMA_WSA_TX_2.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(45061));
            afePortIdListDefinitionsXml.AppendChild(DMA_WSA_TX_2);

            // VA ports are transmit only: TX_0 45089, TX_1 45091, TX_2 45093, stepping by two.
            XmlElement DMA_VA_TX_0 = xDoc.CreateElement("AFEPORT");
            DMA_VA_TX_0.SetAttribute("name", "AFE_PORT_ID_VA_CODEC_DMA_TX_0");
            DMA_VA_TX_0.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(45089));
            afePortIdListDefinitionsXml.AppendChild(DMA_VA_TX_0);

            XmlElement DMA_VA_TX_1 = xDoc.CreateElement("AFEPORT");
            DMA_VA_TX_1.SetAttribute("name", "AFE_PORT_ID_VA_CODEC_DMA_TX_1");
            DMA_VA_TX_1.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(45091));
            afePortIdListDefinitionsXml.AppendChild(DMA_VA_TX_1);

            XmlElement DMA_VA_TX_2 = xDoc.CreateElement("AFEPORT");
            DMA_VA_TX_2.SetAttribute("name", "AFE_PORT_ID_VA_CODEC_DMA_TX_2");
            DMA_VA_TX_2.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(45093));
            afePortIdListDefinitionsXml.AppendChild(DMA_VA_TX_2);

            // RXTX pairs follow RX_n = 45104 + 2n and TX_n = 45105 + 2n for n from 0 to 5; for
            // example, n = 3 gives RX 45110 and TX 45111.
            XmlElement DMA_RX_TX_0_RX = xDoc.CreateElement("AFEPORT");
            DMA_RX_TX_0_RX.SetAttribute("name", "AFE_PORT_ID_RXTX_CODEC_DMA_RX_0");
            DMA_RX_TX_0_RX.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(45104));
            afePortIdListDefinitionsXml.AppendChild(DMA_RX_TX_0_RX);

            XmlElement DMA_RX_TX_0_TX = xDoc.CreateElement("AFEPORT");
            DMA_RX_TX_0_TX.SetAttribute("name", "AFE_PORT_ID_RXTX_CODEC_DMA_TX_0");
            DMA_RX_TX_0_TX.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(45105));
            afePortIdListDefinitionsXml.AppendChild(DMA_RX_TX_0_TX);

            XmlElement DMA_RX_TX_1_RX = xDoc.CreateElement("AFEPORT");
            DMA_RX_TX_1_RX.SetAttribute("name", "AFE_PORT_ID_RXTX_CODEC_DMA_RX_1");
            DMA_RX_TX_1_RX.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(45106));
            afePortIdListDefinitionsXml.AppendChild(DMA_RX_TX_1_RX);

            XmlElement DMA_RX_TX_1_TX = xDoc.CreateElement("AFEPORT");
            DMA_RX_TX_1_TX.SetAttribute("name", "AFE_PORT_ID_RXTX_CODEC_DMA_TX_1");
            DMA_RX_TX_1_TX.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(45107));
            afePortIdListDefinitionsXml.AppendChild(DMA_RX_TX_1_TX);

            XmlElement DMA_RX_TX_2_RX = xDoc.CreateElement("AFEPORT");
            DMA_RX_TX_2_RX.SetAttribute("name", "AFE_PORT_ID_RXTX_CODEC_DMA_RX_2");
            DMA_RX_TX_2_RX.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(45108));
            afePortIdListDefinitionsXml.AppendChild(DMA_RX_TX_2_RX);

            XmlElement DMA_RX_TX_2_TX = xDoc.CreateElement("AFEPORT");
            DMA_RX_TX_2_TX.SetAttribute("name", "AFE_PORT_ID_RXTX_CODEC_DMA_TX_2");
            DMA_RX_TX_2_TX.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(45109));
            afePortIdListDefinitionsXml.AppendChild(DMA_RX_TX_2_TX);

            XmlElement DMA_RX_TX_3_RX = xDoc.CreateElement("AFEPORT");
            DMA_RX_TX_3_RX.SetAttribute("name", "AFE_PORT_ID_RXTX_CODEC_DMA_RX_3");
            DMA_RX_TX_3_RX.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(45110));
            afePortIdListDefinitionsXml.AppendChild(DMA_RX_TX_3_RX);

            XmlElement DMA_RX_TX_3_TX = xDoc.CreateElement("AFEPORT");
            DMA_RX_TX_3_TX.SetAttribute("name", "AFE_PORT_ID_RXTX_CODEC_DMA_TX_3");
            DMA_RX_TX_3_TX.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(45111));
            afePortIdListDefinitionsXml.AppendChild(DMA_RX_TX_3_TX);

            XmlElement DMA_RX_TX_4_RX = xDoc.CreateElement("AFEPORT");
            DMA_RX_TX_4_RX.SetAttribute("name", "AFE_PORT_ID_RXTX_CODEC_DMA_RX_4");
            DMA_RX_TX_4_RX.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(45112));
            afePortIdListDefinitionsXml.AppendChild(DMA_RX_TX_4_RX);

            XmlElement DMA_RX_TX_4_TX = xDoc.CreateElement("AFEPORT");
            DMA_RX_TX_4_TX.SetAttribute("name", "AFE_PORT_ID_RXTX_CODEC_DMA_TX_4");
            DMA_RX_TX_4_TX.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(45113));
            afePortIdListDefinitionsXml.AppendChild(DMA_RX_TX_4_TX);

            XmlElement DMA_RX_TX_5_RX = xDoc.CreateElement("AFEPORT");
            DMA_RX_TX_5_RX.SetAttribute("name", "AFE_PORT_ID_RXTX_CODEC_DMA_RX_5");
            DMA_RX_TX_5_RX.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(45114));
            afePortIdListDefinitionsXml.AppendChild(DMA_RX_TX_5_RX);

            XmlElement DMA_RX_TX_5_TX = xDoc.CreateElement("AFEPORT");
            DMA_RX_TX_5_TX.SetAttribute("name", "AFE_PORT_ID_RXTX_CODEC_DMA_TX_5");
            DMA_RX_TX_5_TX.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(45115));
            afePortIdListDefinitionsXml.AppendChild(DMA_RX_TX_5_TX);

            // RX_6 and RX_7 continue the RX_n = 45104 + 2n pattern, giving 45116 and 45118, with
            // no TX partner.
            XmlElement DMA_RX_TX_6_RX = xDoc.CreateElement("AFEPORT");
            DMA_RX_TX_6_RX.SetAttribute("name", "AFE_PORT_ID_RXTX_CODEC_DMA_RX_6");
            DMA_RX_TX_6_RX.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(45116));
            afePortIdListDefinitionsXml.AppendChild(DMA_RX_TX_6_RX);

            XmlElement DMA_RX_TX_7_RX = xDoc.CreateElement("AFEPORT");
            DMA_RX_TX_7_RX.SetAttribute("name", "AFE_PORT_ID_RXTX_CODEC_DMA_RX_7");
            DMA_RX_TX_7_RX.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(45118));
            afePortIdListDefinitionsXml.AppendChild(DMA_RX_TX_7_RX);
        }
    #endregion
    }
}
