/*
 * Converts the in-memory ACDB files from version 10.0.6 to 10.0.7. The constructor sets the from
 * and to versions. ConvertVers reads the version info of the first file manager. Only when that
 * file's codec name matches one fixed string does it call UpdteWDSPParameterDefinitionsInQWSPFile,
 * which replaces nine WDSP interface definitions in the workspace through the session manager. The
 * new version is written to every file manager only after that step succeeds. Each step adds its
 * messages to ConversionSummary, and both failure paths return false before any file's version is
 * changed.
 */
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using Enums = obviro.mm.avt.UtilityLib.Enums;
using System.Collections.Generic;
using System.Xml;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    class Convert_10_0_6_to_10_0_7 : ACDBConverter
    {
        /// <summary>
        /// FromVersion and ToVersion are both filled in before GenerateSummary is called, so that
        /// call sees this step's 10.0.6 and 10.0.7 values. CplInfo is 0 on both sides.
        /// </summary>
        public Convert_10_0_6_to_10_0_7()
        {
            // Update version information for the ACDB File Conversion.
            this.FromVersion.Major = 10;
            this.FromVersion.Minor = 0;
            this.FromVersion.Revision = 6;
            this.FromVersion.CplInfo = 0;

            this.ToVersion.Major = 10;
            this.ToVersion.Minor = 0;
            this.ToVersion.Revision = 7;
            this.ToVersion.CplInfo = 0;
            // Generate Summary.
            this.GenerateSummary();
        }

        // Performs version conversions.
        public override bool ConvertVers(com.obviro.mm.avt.qact.QACTSessionManagerNS.IQACTSessionManager sessionManager)
        {
            bool rVal = true;

            // Retrieve the SWPName, CodecName and CPL Major 
            List<IACDBFileManager> theFileManagers = null;
            // The out list is read straight away. When it is empty, the method ends in the else
            // branch below without touching the workspace.
            sessionManager.GetACDBFileManagers(out theFileManagers);
            string strSWPName = "";
            AcdbVersionInfo theTargetVersion = null;
            IACDBVersionInfo theCurrentVersion = null;
            // Only the first manager's version info is read. It later supplies SWPName, CodecName
            // and CplInfo for every file.
            if (theFileManagers.Count > 0)
            {
                theCurrentVersion = theFileManagers[0].FileInfo.VersionInfo;
                // strSWPName holds the codec name here, not the SWP name, and the check below
                // compares against it.
                strSWPName = theCurrentVersion.CodecName;
            }
            else
            {
                // Nothing has been modified yet, so the summary line is the only effect of this
                // early return.
                this.ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }

            // Replace WDSP parameter definitions for WCD 9340.
            if (strSWPName.Equals("WCD9340.1.0"))
            {
                // Update parameter definitions.
                string msg = "";
                bool bValue = UpdteWDSPParameterDefinitionsInQWSPFile(sessionManager, ref msg);
                // msg is added whether or not the replacement worked. On failure, the summary
                // therefore carries the failure text and the session manager's log message.
                this.ConversionSummary += msg;
                if (!bValue)//If fix fails.
                {
                    // Returning here leaves every file at its old version, so a failed replacement
                    // never ends up under the new version number.
                    return false;
                }
            }

            // Update version.
            theTargetVersion = new AcdbVersionInfo(theCurrentVersion.SWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, theCurrentVersion.CodecName, theCurrentVersion.CplInfo);
            // Update in-memory ACDB Files.
            foreach (IACDBFileManager fileManager in theFileManagers)
            {
                // The same AcdbVersionInfo instance is passed to each file manager.
                fileManager.SetSoftwareVersionInfo(theTargetVersion);
            }

            // rVal is never set to false in this method, because each failure returns early.
            return rVal;
        }
        #region UpdteWDSPParameterDefinitionsInQWSPFile
        /// <summary>
        /// Replaces WDSP parameter definitions in the workspace from a fixed XML list and returns
        /// true only when every replacement succeeds. Text is added to msg and never reset, so
        /// anything the caller already put in it is kept.
        /// </summary>
        public static bool UpdteWDSPParameterDefinitionsInQWSPFile(com.obviro.mm.avt.qact.QACTSessionManagerNS.IQACTSessionManager sessionManager, ref string msg)
        {
            XmlDocument pspdModuleParamDefintions = new XmlDocument();
            // The list holds nine INTERFACE elements, each with an I_id, a maxSize and
            // CONFIG_ELEMENT children that give each field's type and range. For example,
            // WCD_PING_PONG_DEVICE_CONFIG has four uint8 and three uint32 fields, 4 + 12 = 16
            // bytes, matching its maxSize and the 32 hex digits of its hexStr. Its
            // versionBytesLength is 1 because its version field is uint8. SWMAD_MODEL is raw data
            // with no version attributes.
            pspdModuleParamDefintions.LoadXml("<INTERFACE_LIST><INTERFACE I_id=\"0x00012C01\" name=\"ENDPOINT_DETECT_THRESHOLD\" version=\"1\" maxSize=\"12\" versionBytesStart=\"0\" versionBytesLength=\"4\" hexStr=\"0100000000007102B7629BFA\"><CONFIG_ELEMENT name=\"version\" type=\"uint32\" min=\"1\" max=\"65535\" readonly=\"true\" /><CONFIG_ELEMENT name=\"nEpdBeginThresholdL32Q20\" type=\"int32\" min=\"-2147483648\" max=\"2147483647\" /><CONFIG_ELEMENT name=\"nEpdEndThresholdL32Q20\" type=\"int32\" min=\"-2147483648\" max=\"2147483647\" /></INTERFACE><INTERFACE I_id=\"0x00012C03\" name=\"VOICE_WAKEUP_GAIN\" version=\"1\" maxSize=\"8\" versionBytesStart=\"0\" versionBytesLength=\"4\" hexStr=\"0100000000010000\"><CONFIG_ELEMENT name=\"version\" type=\"uint32\" min=\"1\" max=\"65535\" readonly=\"true\" /><CONFIG_ELEMENT name=\"gain\" type=\"uint16\" min=\"0\" max=\"65535\" /><CONFIG_ELEMENT name=\"reserved\" type=\"uint16\" min=\"0\" max=\"65535\" /></INTERFACE><INTERFACE I_id=\"0x00012C19\" name=\"SWMAD_MODEL\" maxSize=\"880\" rawData=\"true\" hexStr=\"14000000000000008DF6AB0200000000E102DF02AC029902B702B802F6020A033F036803B70305040000000000000000BAF6D4FA05F99CF924FA3CFA59FC48FDCDFD8CFD53FECDFD000000000000000000100000000000005500CD0026004A00BEFFB7FF7AFF40FF51FFBEFFE0FFA4FF000000000000000000100000000000007A00C1FE83FF31FF57FF59FF8900390131009DFF0EFF29000000000000000000EC0600000000000034FD6F01FCFFF7FF5601C5FFD700680024004200FFFF680000000000000000000010000000000000D30000FFCAFED4FE0C007E0040FFF9FFB800F000DCFFD6FE00000000000000000010000000000000DEFFC5007500D100A9009E005F005C00460054002C004C000000000000000000AB09000000000000510058FFE301DCFF11FE11FF15FF9F00D8FE46FF1401FCFF00000000000000006B0E0000000000009DFD02004601A7FF6700A4005C00840069001C004E00570000000000000000000010000000000000FC0022FF83FFFFFF8EFFA3FE1CFEC2001001F9FF15006A00000000000000000000100000000000001501E3FFC1FE07FE59FFFE003200BDFF84FF1700D000700000000000000000003B0C0000000000001A001D007A01BAFEA0FE57FF52005FFFF3FE30013FFF6D000000000000000000ABFB000000000000C0FE0100A4FFD5FF0C00A5FFE9FF59FFCFFF9CFF0300C2FF0000000000000000ADF00000000000004D00C1FF1C0025004E006300B2001501E00075000700180000000000000000009FF50000000000005E0072006400D100A300A80058000600C2FF6FFF4EFF9CFF000000000000000000F000000000000085009A007E007D00C8FFD4FF93FF9AFFC9FF24005D003500000000000000000000F000000000000099FFD2008200F400BF00C4007C005700690076006E007400000000000000000000F000000000000027007FFF7CFF4BFF49FF22FFA7FFCCFF24003E00A1009800000000000000000000F00000000000001E0039FF51FF78FFD6FFA8FF42002300160077FF1CFF62FF000000000000000035F00000000000003A00E4FFAEFFDFFFA4FF5DFF5EFFFFFE2DFF13FF69FF81FF000000000000000097F2000000000000D9FF2BFF99FFE2FF640095009200CCFF35FF84FFA700FF00000000000000000000F000000000000036006BFF72FFB9FFD8FFF1FF80FFA8FFD4002B010800F3FE0000000000000000\"><CONFIG_ELEMENT name=\"inBand_model_data\" type=\"rawData\"/></INTERFACE><INTERFACE I_id=\"0x00012C18\" name=\"SWMAD_CFG\" version=\"1\" maxSize=\"12\" versionBytesStart=\"0\" versionBytesLength=\"4\" hexStr=\"01000000AB31F8FF00010000\"><CONFIG_ELEMENT name=\"version\" type=\"uint32\" min=\"1\" max=\"255\" readonly=\"true\" /><CONFIG_ELEMENT name=\"sw_mad_threshQ23\" type=\"int32\" min=\"-2147483648\" max=\"2139095040\" /><CONFIG_ELEMENT name=\"sw_mad_gainQ8\" type=\"int16\" min=\"-32768\" max=\"32767\" /><CONFIG_ELEMENT name=\"reserved\" type=\"int16\" min=\"-32768\" max=\"32767\" /></INTERFACE><INTERFACE I_id=\"0x00012C1A\" name=\"SWMAD_ENABLE\" version=\"1\" maxSize=\"8\" versionBytesStart=\"0\" versionBytesLength=\"4\" hexStr=\"0100000001000000\"><CONFIG_ELEMENT name=\"version\" type=\"uint32\" min=\"1\" max=\"255\" readonly=\"true\" /><CONFIG_ELEMENT name=\"enable\" type=\"uint32\" min=\"0\" max=\"1\" /></INTERFACE><INTERFACE I_id=\"0x00012C23\" name=\"BUFFER_MODULE_INFO\" version=\"1\" maxSize=\"12\" versionBytesStart=\"0\" versionBytesLength=\"4\" hexStr=\"010000000000000000000000\"><CONFIG_ELEMENT name=\"version\" type=\"uint32\" min=\"1\" max=\"255\" readonly=\"true\" /><CONFIG_ELEMENT name=\"module_id\" type=\"uint32\" min=\"0\" max=\"4294967295\" /><CONFIG_ELEMENT name=\"instance_id\" type=\"uint16\" min=\"0\" max=\"65535\" /><CONFIG_ELEMENT name=\"reserved\" type=\"uint16\" min=\"0\" max=\"65535\" /></INTERFACE><INTERFACE I_id=\"0x00012C25\" name=\"WCD_PING_PONG_DEVICE_CONFIG\" version=\"1\" maxSize=\"16\" versionBytesStart=\"0\" versionBytesLength=\"1\" hexStr=\"01011000803E000000000000A0000000\"><CONFIG_ELEMENT name=\"version\" type=\"uint8\" min=\"1\" max=\"255\" readonly=\"true\" /><CONFIG_ELEMENT name=\"num_channels\" type=\"uint8\" min=\"0\" max=\"255\" /><CONFIG_ELEMENT name=\"bit_width\" type=\"uint8\" min=\"0\" max=\"255\" /><CONFIG_ELEMENT name=\"data_format\" type=\"uint8\" min=\"0\" max=\"255\" /><CONFIG_ELEMENT name=\"sample_rate\" type=\"uint32\" min=\"0\" max=\"4294967295\" /><CONFIG_ELEMENT name=\"interface\" type=\"uint32\" min=\"0\" max=\"4294967295\" /><CONFIG_ELEMENT name=\"samples_per_frame\" type=\"uint32\" min=\"0\" max=\"4294967295\" /></INTERFACE><INTERFACE I_id=\"0x00020011\" name=\"BRIDGE_BUFFERING_CONFIG\" version=\"1\" maxSize=\"8\" versionBytesStart=\"0\" versionBytesLength=\"4\" hexStr=\"0100000080250000\"><CONFIG_ELEMENT name=\"version\" type=\"uint32\" min=\"1\" max=\"255\" readonly=\"true\" /><CONFIG_ELEMENT name=\"buf_size_in_bytes\" type=\"uint32\" min=\"0\" max=\"4294967295\" /></INTERFACE><INTERFACE I_id=\"0x00020014\" name=\"NRT_SINK_CONFIG\" version=\"1\" maxSize=\"8\" versionBytesStart=\"0\" versionBytesLength=\"4\" hexStr=\"0100000000100000\"><CONFIG_ELEMENT name=\"version\" type=\"uint32\" min=\"1\" max=\"255\" readonly=\"true\" /><CONFIG_ELEMENT name=\"buf_size_in_bytes\" type=\"uint32\" min=\"0\" max=\"4294967295\" /></INTERFACE></INTERFACE_LIST>");
            QSMResult loadReplaceParamDefResult = new QSMResult();
            // The string has no XML declaration, so FirstChild is the INTERFACE_LIST root, and the
            // loop visits its INTERFACE children in document order.
            foreach (XmlNode node in pspdModuleParamDefintions.FirstChild)
            {
                // Each INTERFACE node is passed whole for the WDSP processor type, and each call's
                // result replaces the previous one.
                loadReplaceParamDefResult = sessionManager.ReplaceParamDefinition(Enums.DSP_TYPE.WDSP, node);
                if (loadReplaceParamDefResult.Code != QSM_RESULT.SUCCESS)
                {
                    msg += "Failed to fix WDSP parameter definitions in Workspace file. \\par";
                    msg += loadReplaceParamDefResult.LogMessage + "\\par";
                    // The loop stops at the first failure, and definitions replaced earlier in the
                    // loop are not undone here.
                    return false;
                }
            }
            // This line is reached only after all nine replacements return SUCCESS.
            msg += "Fixed WDSP parameter definitions for SWMAD_CFG[0x00012C18] and SWMAD_ENABLE[0x00012C1A]. \\par ";
            return true;
        }
        #endregion UpdteWDSPParameterDefinitionsInQWSPFile
    }
}
