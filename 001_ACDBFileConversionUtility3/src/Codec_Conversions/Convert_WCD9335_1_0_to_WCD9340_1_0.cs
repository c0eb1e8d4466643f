/*
 * Upgrades an open workspace from the WCD9335.1.0 codec to WCD9340.1.0 through the session
 * manager. ConvertVers drives the run in a fixed order: it finds or creates the codec ACDB file,
 * adds five codec tables, then registers WDSP parameter, module, device-property and
 * global-property definitions. Next it adds the two property chunks and finally gives every ACDB
 * file a version carrying the new codec name. Each step's messages are appended to
 * ConversionSummary with \par separators, and the run returns false at the first failed step
 * without undoing earlier changes. The static helpers keep no state of their own and work only
 * through the session manager passed in.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using obviro.mm.avt.UtilityLib.Enums;
using com.obviro.mm.avt.qact;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ACDBFileConversionUtility3.Codec_Conversions
{
    /// <summary>
    /// Converter for one codec version pair; the base CodecConverter supplies FromVersion,
    /// ToVersion, ConversionSummary and GenerateSummary, and ConvertVers is its entry point.
    /// </summary>
    class Convert_WCD9335_1_0_to_WCD9340_1_0 : CodecConverter
    {
        /// <summary>
        /// Sets both codec names before calling GenerateSummary, so anything it reads from
        /// FromVersion or ToVersion already holds these values.
        /// </summary>
        public Convert_WCD9335_1_0_to_WCD9340_1_0()
            : base()
        {
            this.FromVersion.CodecName = "WCD9335.1.0";
            this.ToVersion.CodecName = "WCD9340.1.0";
            GenerateSummary();
        }

        /// <summary>
        /// Returns true only if every step succeeds; on false, ConversionSummary holds the messages
        /// gathered up to the failing step, and tables or definitions added before it remain in the
        /// session.
        /// </summary>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            // This list is captured once here and is reused at the end as the source of the
            // existing version info, so any codec file created below is not in it.
            List<IACDBFileManager> acdbFileManagers = null;
            sessionManager.GetACDBFileManagers(out acdbFileManagers);

            IACDBFileManager codecFileManager = null;
            // Takes the first manager whose file type is CODEC and ignores any later ones; if none
            // match, codecFileManager stays null and a new codec file is created.
            foreach (IACDBFileManager fileManager in acdbFileManagers)
            {
                if (fileManager.FileInfo.FileType == FILE_CATEGORY.CODEC)
                {
                    codecFileManager = fileManager;
                    break;
                }
            }

            string strMsg = "";
            // Without a codec file, one is created; with one, its codec profiles are reset
            // instead, so exactly one of the two paths runs before the tables are added.
            if (codecFileManager == null)
            {
                if (CreateACodecAcdbFile(sessionManager, this.ToVersion, ref strMsg))
                {
                    this.ConversionSummary += "Created a new Codec acdb file. \\par ";
                    this.ConversionSummary += strMsg;
                    this.ConversionSummary += "\\par ";
                }
                else
                {
                    this.ConversionSummary += "Failed to create a new Codec acdb file. \\par ";
                    this.ConversionSummary += strMsg;
                    this.ConversionSummary += "\\par ";
                    return false;
                }
            }
            else
            {
                // The reset's message is appended whether or not it succeeded, so the summary
                // explains a failure before the method returns false.
                bool bResetOk = ConversionUtils.ResetCodecProfiles(sessionManager, ref strMsg);
                this.ConversionSummary += strMsg;
                if (!bResetOk)
                {
                    return false;
                }
            }

            strMsg = "";
            // Tables are added only after a codec file is known to exist, since AddTable targets
            // the CODEC category.
            if (AddNewWCD9340Tables(sessionManager, this.ToVersion, ref strMsg))
            {
                this.ConversionSummary += "Added all new WDSP tables in Codec acdb file. \\par ";
                this.ConversionSummary += strMsg;
                this.ConversionSummary += "\\par ";
            }
            else
            {
                this.ConversionSummary += "Failed to add new WDSP tables in Codec acdb file. \\par ";
                this.ConversionSummary += strMsg;
                this.ConversionSummary += "\\par ";
                return false;
            }

            //need to call updateWSPVersionID when WDSP related workspace is added
            sessionManager.UpdateWSPVersionID("5");

            strMsg = "";
            // Parameter and module definitions come before the property chunks, which are added to
            // the codec file in the next two steps.
            bool bDefinitionsOk = AddWDSPDefinitionsInQWSPFile(sessionManager, ref strMsg);
            this.ConversionSummary += strMsg;
            if (!bDefinitionsOk)
            {
                return false;
            }

            strMsg = "";
            // Each helper appends to a freshly emptied strMsg, and that text goes into the summary
            // before the result is checked, so failure messages are kept too.
            bool bDevicePropertiesOk = AddWDSPDeviceProperties(sessionManager, ref strMsg);
            this.ConversionSummary += strMsg;
            if (!bDevicePropertiesOk)
            {
                return false;
            }

            strMsg = "";
            bool bGlobalPropertiesOk = AddWDSPGlobalProperties(sessionManager, ref strMsg);
            this.ConversionSummary += strMsg;
            if (!bGlobalPropertiesOk)
            {
                return false;
            }

            // Uses the first manager from the initial list, whatever its file type; if the session
            // had no ACDB files at the start, this ends with false even though a codec file may
            // have been created above.
            IACDBVersionInfo existingVer = null;
            if (acdbFileManagers.Count > 0)
            {
                existingVer = acdbFileManagers[0].FileInfo.VersionInfo;
            }
            else
            {
                this.ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }

            // Copies SWP name, major, minor, revision and CplInfo from the existing version and
            // replaces only the codec name with WCD9340.1.0.
            AcdbVersionInfo m_ver = new AcdbVersionInfo(existingVer.SWPName, existingVer.Major, existingVer.Minor, existingVer.Revision, this.ToVersion.CodecName, existingVer.CplInfo);
            acdbFileManagers = null;
            //these workspace files should have the same software version.
            sessionManager.GetACDBFileManagers(out acdbFileManagers);
            // The list is fetched again just before this loop, so it reflects the current managers
            // rather than the list taken at the start; each one gets the same version object.
            foreach (IACDBFileManager fileManager in acdbFileManagers)
            {
                fileManager.SetSoftwareVersionInfo(m_ver);
            }

            //need to call updateWSPVersionID when WDSP related workspace is added
            sessionManager.UpdateWSPVersionID("5");

            return true;
        }

        /// <summary>
        /// msg is overwritten, not appended to, and only on failure; on success it is left
        /// unchanged and the caller adds its own success line.
        /// </summary>
        public static bool CreateACodecAcdbFile(IQACTSessionManager sessionManager, IACDBVersionInfo toVersion, ref string msg)
        {
            //Create new workspace file
            QSMResult result = sessionManager.CreateCodecAcdbFileInstance();
            // Any result code other than SUCCESS counts as failure, and the session manager's log
            // text becomes the message.
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                msg = result.LogMessage;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds codec tables 33u to 37u in that order, appending one line per table to msg; the
        /// first failure stops the sequence, so later tables are not attempted and earlier ones
        /// stay added.
        /// </summary>
        public static bool AddNewWCD9340Tables(IQACTSessionManager sessionManager, IACDBVersionInfo toVersion, ref string msg)
        {
            //for WDSP_Module_Calibration
            QSMResult result = sessionManager.AddTable(FILE_CATEGORY.CODEC, 33u);
            if (result.Code == QSM_RESULT.SUCCESS)
            {
                msg += "Added a new table: " + "WDSP_Module_Calibration" + " in Codec.acdb file. \\par ";
            }
            else
            {
                msg += "Failed to add a new table: " + "WDSP_Module_Calibration" + " in Codec.acdb file. \\par ";
                msg += result.LogMessage + "\\par";
                return false;
            }

            //for WDSP_Module_Connection
            result = sessionManager.AddTable(FILE_CATEGORY.CODEC, 34u);
            if (result.Code == QSM_RESULT.SUCCESS)
            {
                msg += "Added a new table: " + "WDSP_Module_Connectionn" + " in Codec.acdb file. \\par ";
            }
            else
            {
                msg += "Failed to add a new table: " + "WDSP_Module_Connection" + " in Codec.acdb file. \\par ";
                msg += result.LogMessage + "\\par";
                return false;
            }

            //for WDSP_SubGraph_Connection
            result = sessionManager.AddTable(FILE_CATEGORY.CODEC, 35u);
            if (result.Code == QSM_RESULT.SUCCESS)
            {
                msg += "Added a new table: " + "WDSP_SubGraph_Connection" + " in Codec.acdb file. \\par ";
            }
            else
            {
                msg += "Failed to add a new table: " + "WDSP_SubGraph_Connection" + " in Codec.acdb file. \\par ";
                msg += result.LogMessage + "\\par";
                return false;
            }

            //for WDSP_Dynamic_Module_Info
            result = sessionManager.AddTable(FILE_CATEGORY.CODEC, 36u);
            if (result.Code == QSM_RESULT.SUCCESS)
            {
                msg += "Added a new table: " + "WDSP_Dynamic_Module_Info" + " in Codec.acdb file. \\par ";
            }
            else
            {
                msg += "Failed to add a new table: " + "WDSP_Dynamic_Module_Info" + " in Codec.acdb file. \\par ";
                msg += result.LogMessage + "\\par";
                return false;
            }

            //for WDSP_Module_Info_Data
            result = sessionManager.AddTable(FILE_CATEGORY.CODEC, 37u);
            if (result.Code == QSM_RESULT.SUCCESS)
            {
                msg += "Added a new table: " + "WDSP_Module_Info_Data" + " in Codec.acdb file. \\par ";
            }
            else
            {
                msg += "Failed to add a new table: " + "WDSP_Module_Info_Data" + " in Codec.acdb file. \\par ";
                msg += result.LogMessage + "\\par";
                return false;
            }

            // Reached only when all five AddTable calls returned SUCCESS.
            return true;
        }

        /// <summary>
        /// Registers parameter definitions first and module definitions second; every INTERFACE
        /// I_id listed in a module's DATA_VIEW is one defined in the parameter list. Then it builds
        /// and stores the device and global property definition nodes.
        /// </summary>
        public static bool AddWDSPDefinitionsInQWSPFile(IQACTSessionManager sessionManager, ref string msg)
        {
            if (!AddWDSPParameterDefinitionsInQWSPFile(sessionManager, ref msg))
            {
                return false;
            }

            if (!AddWDSPModuleDefinitionsInQWSPFile(sessionManager, ref msg))
            {
                return false;
            }

            // The three IDs are turned into strings by ConverterUtils and placed in the paramID
            // attributes of the device properties definition below.
            string strID_Device = ConverterUtils.ConvertIDUInt32ToStr(78399u);
            string strID_UseCase = ConverterUtils.ConvertIDUInt32ToStr(78400u);
            string strID_SGT = ConverterUtils.ConvertIDUInt32ToStr(78404u);

            // Builds the XML by concatenation; the converted ID strings are inserted into paramID
            // attributes as they are, so they must not contain quote characters.
            string strDevicePropertiesDef = @"<WDSP_DEVICE_PROPERTIES version=""1""><DEVICE_NAME paramID=""" + strID_Device + @""" /><USECASE_SGT_INFO paramID=""" + strID_UseCase + @""" /><SGT_COMBINATIONS paramID=""" + strID_SGT + @""" /></WDSP_DEVICE_PROPERTIES>";

            XmlDocument tempDevDoc = new XmlDocument();
            // LoadXml throws XmlException if the assembled string is not well-formed, and nothing
            // here catches it.
            tempDevDoc.LoadXml(strDevicePropertiesDef);
            // FirstChild is the WDSP_DEVICE_PROPERTIES root element only because the string has no
            // XML declaration; adding one would make FirstChild the declaration node.
            sessionManager.SetDevPropertiesDefWDSP(tempDevDoc.FirstChild);

            // 78401u and 78403u are the same IDs that AddWDSPGlobalProperties later gives values
            // to, so the definition and its stored data refer to the same parameters.
            string strID_FWK = ConverterUtils.ConvertIDUInt32ToStr(78401u);
            string strID_Module_Instance = ConverterUtils.ConvertIDUInt32ToStr(78403u);

            // Same pattern as the device definition: two child elements, each carrying a converted
            // paramID.
            string strGlobalPropertiesDef = @"<WDSP_GLOBAL_PROPERTIES version=""1""><FWK_IDS paramID=""" + strID_FWK + @""" /><MODULE_INSTANCE_COMBINATIONS paramID=""" + strID_Module_Instance + @""" /></WDSP_GLOBAL_PROPERTIES>";

            XmlDocument tempGlobalDoc = new XmlDocument();
            tempGlobalDoc.LoadXml(strGlobalPropertiesDef);
            sessionManager.SetGlobalPropertiesDefWDSP(tempGlobalDoc.FirstChild);

            return true;
        }

        /// <summary>
        /// Adds four module blocks (VOICE_WAKEUP, WCD_PING_PONG_SRC, BRIDGE_BUFFERING, NRT_SINK)
        /// under DSP_TYPE.CDSP, one AddModuleDefinition call per block.
        /// </summary>
        public static bool AddWDSPModuleDefinitionsInQWSPFile(IQACTSessionManager sessionManager, ref string msg)
        {
            XmlDocument tempDoc = new XmlDocument();
            // Each Block lists its interfaces and a static pin layout; for example,
            // WCD_PING_PONG_SRC declares Input_Pins Max 0 and one output pin, and NRT_SINK
            // declares one input pin and Output_Pins Max 0.
            tempDoc.LoadXml(@"<BLOCK_LIST><Block name=""VOICE_WAKEUP"" ID=""0x00012C0D"" NewAdded=""true""> <DATA_VIEW><INTERFACE I_id=""0x00012C01"" name=""ENDPOINT_DETECT_THRESHOLD"" /><INTERFACE I_id=""0x00012C03"" name=""VOICE_WAKEUP_GAIN"" /><INTERFACE I_id=""0x00012C18"" name=""SWMAD_CFG"" /><INTERFACE I_id=""0x00012C1A"" name=""SWMAD_ENABLE"" /><INTERFACE I_id=""0x00012C23"" name=""BUFFER_MODULE_INFO"" /><INTERFACE I_id=""0x00012C19"" name=""SWMAD_MODEL"" /></DATA_VIEW><ModuleInfo PID_fwk=""0x00020002""><MetaData></MetaData><Pin_Info Type=""Static""><Input_Pins Max=""1"" PinIDSize=""2""><Pin ID=""0"" Name=""In0"" /></Input_Pins><Output_Pins Max=""1"" PinIDSize=""2""><Pin ID=""0"" Name=""Out0"" /></Output_Pins></Pin_Info></ModuleInfo></Block><Block name=""WCD_PING_PONG_SRC"" ID=""0x00012C24"" NewAdded=""true""><DATA_VIEW><INTERFACE I_id=""0x00012C25"" name=""WCD_PING_PONG_DEVICE_CONFIG"" /></DATA_VIEW><ModuleInfo PID_fwk=""0x00020002""><MetaData></MetaData><Pin_Info Type=""Static""><Input_Pins Max=""0"" PinIDSize=""2""></Input_Pins><Output_Pins Max=""1"" PinIDSize=""2""><Pin ID=""0"" Name=""Out0"" /></Output_Pins></Pin_Info></ModuleInfo></Block><Block name=""BRIDGE_BUFFERING"" ID=""0x00020010"" NewAdded=""true""><DATA_VIEW><INTERFACE I_id=""0x00020011"" name=""BRIDGE_BUFFERING_CONFIG"" /></DATA_VIEW><ModuleInfo PID_fwk=""0x00020002""><MetaData></MetaData><Pin_Info Type=""Static""><Input_Pins Max=""1"" PinIDSize=""2""><Pin ID=""0"" Name=""In0"" /></Input_Pins><Output_Pins Max=""1"" PinIDSize=""2""><Pin ID=""0"" Name=""Out0"" /></Output_Pins></Pin_Info></ModuleInfo></Block><Block name=""NRT_SINK"" ID=""0x00020013"" NewAdded=""true""><DATA_VIEW><INTERFACE I_id=""0x00020014"" name=""NRT_SINK_CONFIG"" /></DATA_VIEW><ModuleInfo PID_fwk=""0x00020002""><MetaData></MetaData><Pin_Info Type=""Static""><Input_Pins Max=""1"" PinIDSize=""2""><Pin ID=""0"" Name=""In0"" /></Input_Pins><Output_Pins Max=""0"" PinIDSize=""2""></Output_Pins></Pin_Info></ModuleInfo></Block></BLOCK_LIST>");

            QSMResult currentRes = new QSMResult();
            // Iterating the root element visits its child nodes, here the four Block elements, in
            // document order.
            foreach (XmlNode curNode in tempDoc.FirstChild)
            {
                // Stops at the first block that fails; blocks added before it remain, and the
                // failure text plus the session manager's log go into msg.
                currentRes = sessionManager.AddModuleDefinition(DSP_TYPE.CDSP, curNode);
                if (currentRes.Code != QSM_RESULT.SUCCESS)
                {
                    msg += "Failed to add module definitions in Workspace file. \\par";
                    msg += currentRes.LogMessage + "\\par";
                    return false;
                }
            }

            msg += "Added WDSP module definitions. \\par ";
            return true;
        }

        /// <summary>
        /// Adds nine parameter interface definitions under DSP_TYPE.CDSP, one AddParamDefinition
        /// call per INTERFACE element; these must exist before the module blocks that refer to
        /// them.
        /// </summary>
        public static bool AddWDSPParameterDefinitionsInQWSPFile(IQACTSessionManager sessionManager, ref string msg)
        {
            XmlDocument tempDoc = new XmlDocument();
            // For the fixed-layout interfaces, maxSize equals the byte sum of their
            // CONFIG_ELEMENTs and the length of hexStr. For example, ENDPOINT_DETECT_THRESHOLD has
            // uint32 + int32 + int32 = 12 bytes, and its hexStr has 24 hex digits.
            // WCD_PING_PONG_DEVICE_CONFIG uses versionBytesLength 1 because its version field is
            // uint8. SWMAD_MODEL is marked rawData with a single rawData element.
            tempDoc.LoadXml(@"<INTERFACE_LIST><INTERFACE I_id=""0x00012C01"" name=""ENDPOINT_DETECT_THRESHOLD"" version=""1"" maxSize=""12"" versionBytesStart=""0"" versionBytesLength=""4"" hexStr=""0100000000007102B7629BFA"" NewAdded=""true""><CONFIG_ELEMENT name=""version"" type=""uint32"" min=""1"" max=""65535"" readonly=""true"" /><CONFIG_ELEMENT name=""nEpdBeginThresholdL32Q20"" type=""int32"" min=""-2147483648"" max=""2147483647"" /><CONFIG_ELEMENT name=""nEpdEndThresholdL32Q20"" type=""int32"" min=""-2147483648"" max=""2147483647"" /></INTERFACE><INTERFACE I_id=""0x00012C03"" name=""VOICE_WAKEUP_GAIN"" version=""1"" maxSize=""8"" versionBytesStart=""0"" versionBytesLength=""4"" hexStr=""0100000000010000"" NewAdded=""true""><CONFIG_ELEMENT name=""version"" type=""uint32"" min=""1"" max=""65535"" readonly=""true"" /><CONFIG_ELEMENT name=""gain"" type=""uint16"" min=""0"" max=""65535"" /><CONFIG_ELEMENT name=""reserved"" type=""uint16"" min=""0"" max=""65535"" /></INTERFACE><INTERFACE I_id=""0x00012C19"" name=""SWMAD_MODEL"" maxSize=""880"" rawData=""true"" NewAdded=""true"" hexStr=""14000000000000008DF6AB0200000000E102DF02AC029902B702B802F6020A033F036803B70305040000000000000000BAF6D4FA05F99CF924FA3CFA59FC48FDCDFD8CFD53FECDFD000000000000000000100000000000005500CD0026004A00BEFFB7FF7AFF40FF51FFBEFFE0FFA4FF000000000000000000100000000000007A00C1FE83FF31FF57FF59FF8900390131009DFF0EFF29000000000000000000EC0600000000000034FD6F01FCFFF7FF5601C5FFD700680024004200FFFF680000000000000000000010000000000000D30000FFCAFED4FE0C007E0040FFF9FFB800F000DCFFD6FE00000000000000000010000000000000DEFFC5007500D100A9009E005F005C00460054002C004C000000000000000000AB09000000000000510058FFE301DCFF11FE11FF15FF9F00D8FE46FF1401FCFF00000000000000006B0E0000000000009DFD02004601A7FF6700A4005C00840069001C004E00570000000000000000000010000000000000FC0022FF83FFFFFF8EFFA3FE1CFEC2001001F9FF15006A00000000000000000000100000000000001501E3FFC1FE07FE59FFFE003200BDFF84FF1700D000700000000000000000003B0C0000000000001A001D007A01BAFEA0FE57FF52005FFFF3FE30013FFF6D000000000000000000ABFB000000000000C0FE0100A4FFD5FF0C00A5FFE9FF59FFCFFF9CFF0300C2FF0000000000000000ADF00000000000004D00C1FF1C0025004E006300B2001501E00075000700180000000000000000009FF50000000000005E0072006400D100A300A80058000600C2FF6FFF4EFF9CFF000000000000000000F000000000000085009A007E007D00C8FFD4FF93FF9AFFC9FF24005D003500000000000000000000F000000000000099FFD2008200F400BF00C4007C005700690076006E007400000000000000000000F000000000000027007FFF7CFF4BFF49FF22FFA7FFCCFF24003E00A1009800000000000000000000F00000000000001E0039FF51FF78FFD6FFA8FF42002300160077FF1CFF62FF000000000000000035F00000000000003A00E4FFAEFFDFFFA4FF5DFF5EFFFFFE2DFF13FF69FF81FF000000000000000097F2000000000000D9FF2BFF99FFE2FF640095009200CCFF35FF84FFA700FF00000000000000000000F000000000000036006BFF72FFB9FFD8FFF1FF80FFA8FFD4002B010800F3FE0000000000000000""><CONFIG_ELEMENT name=""inBand_model_data"" type=""rawData""/></INTERFACE><INTERFACE I_id=""0x00012C18"" name=""SWMAD_CFG"" version=""1"" maxSize=""12"" versionBytesStart=""0"" versionBytesLength=""4"" hexStr=""010000000000000000000000"" NewAdded=""true""><CONFIG_ELEMENT name=""version"" type=""uint32"" min=""1"" max=""255"" readonly=""true"" /><CONFIG_ELEMENT name=""sw_mad_threshQ23"" type=""int32"" min=""-256"" max=""255"" /><CONFIG_ELEMENT name=""sw_mad_gainQ8"" type=""int16"" min=""-128"" max=""127"" /><CONFIG_ELEMENT name=""reserved"" type=""int16"" min=""-32768"" max=""32767"" /></INTERFACE><INTERFACE I_id=""0x00012C1A"" name=""SWMAD_ENABLE"" version=""1"" maxSize=""8"" versionBytesStart=""0"" versionBytesLength=""4"" hexStr=""0100000000000000"" NewAdded=""true""><CONFIG_ELEMENT name=""version"" type=""uint32"" min=""1"" max=""255"" readonly=""true"" /><CONFIG_ELEMENT name=""enable"" type=""uint32"" min=""0"" max=""1"" /></INTERFACE><INTERFACE I_id=""0x00012C23"" name=""BUFFER_MODULE_INFO"" version=""1"" maxSize=""12"" versionBytesStart=""0"" versionBytesLength=""4"" hexStr=""010000000000000000000000"" NewAdded=""true""><CONFIG_ELEMENT name=""version"" type=""uint32"" min=""1"" max=""255"" readonly=""true"" /><CONFIG_ELEMENT name=""module_id"" type=""uint32"" min=""0"" max=""4294967295"" /><CONFIG_ELEMENT name=""instance_id"" type=""uint16"" min=""0"" max=""65535"" /><CONFIG_ELEMENT name=""reserved"" type=""uint16"" min=""0"" max=""65535"" /></INTERFACE><INTERFACE I_id=""0x00012C25"" name=""WCD_PING_PONG_DEVICE_CONFIG"" version=""1"" maxSize=""16"" versionBytesStart=""0"" versionBytesLength=""1"" hexStr=""01011000803E000000000000A0000000"" NewAdded=""true""><CONFIG_ELEMENT name=""version"" type=""uint8"" min=""1"" max=""255"" readonly=""true"" /><CONFIG_ELEMENT name=""num_channels"" type=""uint8"" min=""0"" max=""255"" /><CONFIG_ELEMENT name=""bit_width"" type=""uint8"" min=""0"" max=""255"" /><CONFIG_ELEMENT name=""data_format"" type=""uint8"" min=""0"" max=""255"" /><CONFIG_ELEMENT name=""sample_rate"" type=""uint32"" min=""0"" max=""4294967295"" /><CONFIG_ELEMENT name=""interface"" type=""uint32"" min=""0"" max=""4294967295"" /><CONFIG_ELEMENT name=""samples_per_frame"" type=""uint32"" min=""0"" max=""4294967295"" /></INTERFACE><INTERFACE I_id=""0x00020011"" name=""BRIDGE_BUFFERING_CONFIG"" version=""1"" maxSize=""8"" versionBytesStart=""0"" versionBytesLength=""4"" hexStr=""0100000080250000"" NewAdded=""true""><CONFIG_ELEMENT name=""version"" type=""uint32"" min=""1"" max=""255"" readonly=""true"" /><CONFIG_ELEMENT name=""buf_size_in_bytes"" type=""uint32"" min=""0"" max=""4294967295"" /></INTERFACE><INTERFACE I_id=""0x00020014"" name=""NRT_SINK_CONFIG"" version=""1"" maxSize=""8"" versionBytesStart=""0"" versionBytesLength=""4"" hexStr=""0100000000100000"" NewAdded=""true""><CONFIG_ELEMENT name=""version"" type=""uint32"" min=""1"" max=""255"" readonly=""true"" /><CONFIG_ELEMENT name=""buf_size_in_bytes"" type=""uint32"" min=""0"" max=""4294967295"" /></INTERFACE></INTERFACE_LIST>");

            QSMResult currentRes = new QSMResult();
            // Same loop shape as the module definitions: each INTERFACE child is added in order,
            // and the first failure returns false.
            foreach (XmlNode curNode in tempDoc.FirstChild)
            {
                currentRes = sessionManager.AddParamDefinition(DSP_TYPE.CDSP, curNode);
                if (currentRes.Code != QSM_RESULT.SUCCESS)
                {
                    msg += "Failed to add parameter definitions in Workspace file. \\par";
                    msg += currentRes.LogMessage + "\\par";
                    return false;
                }
            }

            msg += "Added WDSP parameter definitions. \\par ";
            return true;
        }

        /// <summary>
        /// Adds one chunk to the codec file under an ID built from an 8-character ASCII tag; the
        /// message names the chunk on both success and failure.
        /// </summary>
        public static bool AddWDSPDeviceProperties(IQACTSessionManager sessionManager, ref string msg)
        {
            QSMResult currentRes = new QSMResult();
            // The 8 ASCII characters give exactly 8 bytes, which ToUInt64 reads from index 0; the
            // byte order follows BitConverter.IsLittleEndian, so on a little-endian machine the
            // first character becomes the lowest byte.
            UInt64 chunkID = BitConverter.ToUInt64(Encoding.ASCII.GetBytes("WDPRPLUT"), 0);
            // The chunk is only created here; no property data is written to it in this method.
            currentRes = sessionManager.AddChunk(FILE_CATEGORY.CODEC, chunkID);
            if (currentRes.Code != QSM_RESULT.SUCCESS)
            {
                msg += "Failed to add device properties chunk in codec.acdb. \\par";
                msg += currentRes.LogMessage + "\\par";
                return false;
            }

            msg += "Added device properties chunk in Codec.acdb file. \\par ";
            return true;
        }

        /// <summary>
        /// Adds the global properties chunk, then stores values for the two global parameter IDs
        /// declared in the global properties definition.
        /// </summary>
        public static bool AddWDSPGlobalProperties(IQACTSessionManager sessionManager, ref string msg)
        {
            QSMResult currentRes = new QSMResult();
            // Built the same way as the device properties chunk ID, from a different 8-character
            // tag.
            UInt64 chunkID = BitConverter.ToUInt64(Encoding.ASCII.GetBytes("WGPRPLUT"), 0);
            currentRes = sessionManager.AddChunk(FILE_CATEGORY.CODEC, chunkID);
            if (currentRes.Code != QSM_RESULT.SUCCESS)
            {
                msg += "Failed to add global properties chunk in codec.acdb. \\par";
                msg += currentRes.LogMessage + "\\par";
                return false;
            }

            msg += "Added global properties chunk in Codec.acdb file. \\par ";
            // Six 32-bit values that are packed in this order into the payload for parameter
            // 78401u.
            UInt32 dGCCFWK = 0x00000;
            UInt32 dGCCModuleID = 0x20001;
            UInt32 dGCCInstanceIDBase = 0x0;
            UInt32 dLSMModuleID = 0x20002;
            UInt32 dModuleID3 = 0x20003;
            UInt32 dModuleID4 = 0x20004;

            // 24 bytes, six 4-byte slots at offsets 0, 4, 8, 12, 16 and 20.
            byte[] fwkModuleIdPayload = new byte[24];
            // Each GetBytes call returns 4 bytes in machine byte order; on a little-endian
            // machine, 0x20001 at offset 4 becomes bytes 01 00 02 00.
            Buffer.BlockCopy(BitConverter.GetBytes(dGCCFWK), 0, fwkModuleIdPayload, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(dGCCModuleID), 0, fwkModuleIdPayload, 4, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(dGCCInstanceIDBase), 0, fwkModuleIdPayload, 8, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(dLSMModuleID), 0, fwkModuleIdPayload, 12, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(dModuleID3), 0, fwkModuleIdPayload, 16, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(dModuleID4), 0, fwkModuleIdPayload, 20, 4);

            // Stores the packed payload under 78401u, the FWK_IDS paramID in the global properties
            // definition.
            currentRes = sessionManager.AddANewGlobalPropertyWDSP(78401u, fwkModuleIdPayload);
            // Four zero bytes are stored under 78403u, the MODULE_INSTANCE_COMBINATIONS paramID.
            byte[] dataInt = new byte[4];
            currentRes = sessionManager.AddANewGlobalPropertyWDSP(78403u, dataInt);
            return true;
        }
    }
}
