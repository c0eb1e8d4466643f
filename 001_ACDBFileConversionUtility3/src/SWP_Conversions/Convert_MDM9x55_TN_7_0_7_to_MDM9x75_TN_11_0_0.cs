/*
 * Converts an audio calibration database session from one software-platform version to another. It
 * adds new tables, definitions, chunks and property data, then stamps every loaded file with the
 * target version. The constructor fills the inherited FromVersion and ToVersion records.
 * ConvertVers then runs a fixed sequence against the IQACTSessionManager: an optional codec
 * profile reset, five new codec tables, parameter then module definitions plus two control-data
 * layouts in the workspace, a device properties chunk, and a global properties chunk with its
 * initial values. Each step appends text to the inherited ConversionSummary, the first failure
 * ends the sequence with false, and only a full run updates the version info and the workspace
 * version ID.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Text;
using System;

using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ACDBFileConversionUtility3.SWP_Conversions
{
	/// <summary>
	/// The only state this converter keeps between the constructor and ConvertVers is the inherited
	/// FromVersion, ToVersion and ConversionSummary members.
	/// </summary>
	class Convert_MDM9x55_TN_7_0_7_to_MDM9x75_TN_11_0_0 : SWPConverter
	{
		/// <summary>
		/// Fills the version records that say which files this converter accepts and what they
		/// become. The SWP and codec names differ between the two records, and CplInfo is set only
		/// on the target.
		/// </summary>
		public Convert_MDM9x55_TN_7_0_7_to_MDM9x75_TN_11_0_0()
		{
			FromVersion.SWPName = "MDM9x55.TN.1.0";
			FromVersion.Major = 7;
			FromVersion.Minor = 0;
			FromVersion.Revision = 0;
			FromVersion.CodecName = "WCD9335.1.0";
			
			ToVersion.SWPName = "MDM9x75.TN.1.0";
			ToVersion.Major = 11;
			ToVersion.Minor = 0;
			ToVersion.Revision = 0;
			ToVersion.CplInfo = 0;
			ToVersion.CodecName = "WCD9340.1.0";

			// Runs after both version records are filled in, so the summary is built from their
			// final values.
			GenerateSummary();
		}

		/// <summary>
		/// Returns true only when every step succeeds. Steps run in a fixed order and none is
		/// undone here when a later one fails. A false result can therefore leave the session
		/// partly converted but still carrying its old version info, because the version stamp is
		/// the last step.
		/// </summary>
		public override bool ConvertVers(IQACTSessionManager sessionManager)
		{
			bool bRet = true;
			List<IACDBFileManager> lstFM;
			// The list is used twice: first to find the codec file, then at the end to stamp every
			// file with the new version.
			sessionManager.GetACDBFileManagers(out lstFM);
			AcdbVersionInfo newVer = null;
			IACDBFileManager codecFM = null;
			// Only the first file manager of CODEC type is kept. If there is none, the profile
			// reset below is skipped and conversion continues with the table step.
			foreach (IACDBFileManager fm in lstFM)
			{
				if (fm.FileInfo.FileType == FILE_CATEGORY.CODEC)
				{
					codecFM = fm;
					break;
				}
			}

			if (codecFM != null)
			{
				// The reset runs only when the codec file's SWP name contains either substring;
				// for example, any name containing MDM qualifies. Its message is added to the
				// summary before the result is checked, so it appears even on failure.
				if (codecFM.FileInfo.VersionInfo.SWPName.Contains("WP") ||
					codecFM.FileInfo.VersionInfo.SWPName.Contains("MDM"))
				{
					string codecMsg = "";
					bRet = Codec_Conversions.ConversionUtils.ResetCodecProfiles(sessionManager, ref codecMsg);
					ConversionSummary += codecMsg;
					if (bRet == false)
						return false;
				}
			}

			string strMsg = "";
			// Unlike the later steps, table creation writes its own success or failure header line
			// before the detailed message from the helper.
			if (AddNewWCD9340Tables(sessionManager, ToVersion, ref strMsg))
			{
				ConversionSummary += "Added all new WDSP tables in Codec acdb file. \\par ";
				ConversionSummary += strMsg;
				ConversionSummary += "\\par ";
			}
			else
			{
				ConversionSummary += "Failed to add new WDSP tables in Codec acdb file. \\par ";
				ConversionSummary += strMsg;
				ConversionSummary += "\\par ";
				return false;
			}

			strMsg = "";
			// Parameter and module definitions go into the workspace rather than the acdb files,
			// and they must succeed before any chunk is added to the codec file.
			bRet = AddWDSPDefinitionsInQWSPFile(sessionManager, ref strMsg);
			ConversionSummary += strMsg;
			if (!bRet)
				return false;

			strMsg = "";
			bRet = AddWDSPDeviceProperties(sessionManager, ref strMsg);
			ConversionSummary += strMsg;
			if (!bRet)
				return false;

			strMsg = "";
			bRet = AddWDSPGlobalProperties(sessionManager, ref strMsg);
			ConversionSummary += strMsg;
			if (!bRet)
				return false;

			// Built only after all steps succeed. The same object is passed to every file manager,
			// codec or not.
			newVer = new AcdbVersionInfo(ToVersion.SWPName, ToVersion.Major, ToVersion.Minor,
				ToVersion.Revision, ToVersion.CodecName, ToVersion.CplInfo);

			foreach (IACDBFileManager fm in lstFM)
			{
				fm.SetSoftwareVersionInfo(newVer);
			}
			// The workspace version ID is a fixed string literal rather than a value derived from
			// ToVersion.
			sessionManager.UpdateWSPVersionID("5");
			
			return bRet;
		}
		/// <summary>
		/// Adds five codec tables by numeric ID in ascending order and stops at the first failure.
		/// Tables added before the failure are not removed here, and msg then ends with the failing
		/// table's name and the session manager's log message.
		/// </summary>
		private bool AddNewWCD9340Tables(IQACTSessionManager sessionManager, IACDBVersionInfo toVersion, ref string msg)
		{
			QSMResult qr = sessionManager.AddTable(FILE_CATEGORY.CODEC, 33u);
			if (qr.Code == QSM_RESULT.SUCCESS)
				msg += "Added a new table: WDSP_Module_Calibration in Codec.acdb file. \\par ";
			else
			{
				msg += "Failed to add a new table: WDSP_Module_Calibration in Codec.acdb file. \\par ";
				msg += qr.LogMessage + "\\par";
				return false;
			}
			qr = sessionManager.AddTable(FILE_CATEGORY.CODEC, 34u);
			if (qr.Code == QSM_RESULT.SUCCESS)
				msg += "Added a new table: WDSP_Module_Connectionn in Codec.acdb file. \\par ";
			else
			{
				msg += "Failed to add a new table: WDSP_Module_Connection in Codec.acdb file. \\par ";
				msg += qr.LogMessage + "\\par";
				return false;
			}
			qr = sessionManager.AddTable(FILE_CATEGORY.CODEC, 35u);
			if (qr.Code == QSM_RESULT.SUCCESS)
				msg += "Added a new table: WDSP_SubGraph_Connection in Codec.acdb file. \\par ";
			else
			{
				msg += "Failed to add a new table: WDSP_SubGraph_Connection in Codec.acdb file. \\par ";
				msg += qr.LogMessage + "\\par";
				return false;
			}
			qr = sessionManager.AddTable(FILE_CATEGORY.CODEC, 36u);
			if (qr.Code == QSM_RESULT.SUCCESS)
				msg += "Added a new table: WDSP_Dynamic_Module_Info in Codec.acdb file. \\par ";
			else
			{
				msg += "Failed to add a new table: WDSP_Dynamic_Module_Info in Codec.acdb file. \\par ";
				msg += qr.LogMessage + "\\par";
				return false;
			}
			qr = sessionManager.AddTable(FILE_CATEGORY.CODEC, 37u);
			if (qr.Code == QSM_RESULT.SUCCESS)
				msg += "Added a new table: WDSP_Module_Info_Data in Codec.acdb file. \\par ";
			else
			{
				msg += "Failed to add a new table: WDSP_Module_Info_Data in Codec.acdb file. \\par ";
				msg += qr.LogMessage + "\\par";
				return false;
			}

			return true;
		}

		/// <summary>
		/// Registers the WDSP parameter and module definitions, then the XML layouts that map each
		/// device and global property field to a parameter ID. Returns false only if one of the two
		/// definition steps fails.
		/// </summary>
		private bool AddWDSPDefinitionsInQWSPFile(IQACTSessionManager sessionManager, ref string msg)
		{
			if (!AddWDSPParameterDefinitionsInQWSPFile(sessionManager, ref msg))
				return false;
			if (!AddWDSPModuleDefinitionsInQWSPFile(sessionManager, ref msg))
				return false;

			// Each numeric ID is converted by ConverterUtils into the string form placed in the
			// paramID attributes below.
			string devicePropertyParamIDStr = ConverterUtils.ConvertIDUInt32ToStr(78404u);
			string globalPropertyParamIDStr = ConverterUtils.ConvertIDUInt32ToStr(78400u);
			string devicePropertyUsecaseParamIDStr = ConverterUtils.ConvertIDUInt32ToStr(78399u);

			XmlDocument cntrlDataSetupDevProperties = new XmlDocument();
			cntrlDataSetupDevProperties.LoadXml("<WDSP_DEVICE_PROPERTIES version=\"1\">" +
				"<DEVICE_NAME paramID=\"" + devicePropertyUsecaseParamIDStr + "\" />" +
				"<USECASE_SGT_INFO paramID=\"" + globalPropertyParamIDStr + "\" />" +
				"<SGT_COMBINATIONS paramID=\"" + devicePropertyParamIDStr + "\" />" +
				"</WDSP_DEVICE_PROPERTIES>");
			// The markup has no XML declaration, so FirstChild is the root WDSP_DEVICE_PROPERTIES
			// element itself, and that element is what is handed over.
			sessionManager.SetDevPropertiesDefWDSP(cntrlDataSetupDevProperties.FirstChild);

			// The global layout uses 78401 and 78403, the same IDs that AddWDSPGlobalProperties
			// later fills with data.
			string chunkIDGlobalProperties = ConverterUtils.ConvertIDUInt32ToStr(78401u);
			string moduleInstanceCombinationParamIDStr = ConverterUtils.ConvertIDUInt32ToStr(78403u);

			XmlDocument cntrlDataSetupGlobalProperties = new XmlDocument();
			cntrlDataSetupGlobalProperties.LoadXml("<WDSP_GLOBAL_PROPERTIES version=\"1\">" +
			"<FWK_IDS paramID=\"" + chunkIDGlobalProperties + "\" />" +
			"<MODULE_INSTANCE_COMBINATIONS paramID=\"" + moduleInstanceCombinationParamIDStr + "\" />" +
			"</WDSP_GLOBAL_PROPERTIES>");
			sessionManager.SetGlobalPropertiesDefWDSP(cntrlDataSetupGlobalProperties.FirstChild);
			

			return true;
		}

		/// <summary>
		/// Registers four ADSP module blocks, each flagged NewAdded, whose DATA_VIEW lists
		/// interface IDs defined by AddWDSPParameterDefinitionsInQWSPFile. The pin counts give two
		/// pass-through blocks with one input and one output, one block with no inputs and one with
		/// no outputs.
		/// </summary>
		private bool AddWDSPModuleDefinitionsInQWSPFile(IQACTSessionManager sessionManager, ref string msg)
		{
			XmlDocument moduleDef = new XmlDocument();
			moduleDef.LoadXml(
				"<BLOCK_LIST>" +
				"<Block name=\"VOICE_WAKEUP\" ID=\"0x00012C0D\" NewAdded=\"true\">" +
				"	<DATA_VIEW>" +
				"		<INTERFACE I_id=\"0x00012C01\" name=\"ENDPOINT_DETECT_THRESHOLD\" />" +
				"		<INTERFACE I_id=\"0x00012C03\" name=\"VOICE_WAKEUP_GAIN\" />" +
				"		<INTERFACE I_id=\"0x00012C18\" name=\"SWMAD_CFG\" />" +
				"		<INTERFACE I_id=\"0x00012C1A\" name=\"SWMAD_ENABLE\" />" +
				"		<INTERFACE I_id=\"0x00012C23\" name=\"BUFFER_MODULE_INFO\" />" +
				"		<INTERFACE I_id=\"0x00012C19\" name=\"SWMAD_MODEL\" />" +
				"	</DATA_VIEW>" +
				"	<ModuleInfo PID_fwk=\"0x00020002\">" +
				"       <MetaData></MetaData>" +
				"		<Pin_Info Type=\"Static\">" +
				"			<Input_Pins Max=\"1\" PinIDSize=\"2\">" +
				"				<Pin ID=\"0\" Name=\"In0\" />" +
				"			</Input_Pins>" +
				"			<Output_Pins Max=\"1\" PinIDSize=\"2\">" +
				"				<Pin ID=\"0\" Name=\"Out0\" />" +
				"			</Output_Pins>" +
				"		</Pin_Info>" +
				"	</ModuleInfo>" +
				"</Block>" +
				
				"<Block name=\"WCD_PING_PONG_SRC\" ID=\"0x00012C24\" NewAdded=\"true\">" +
				"	<DATA_VIEW>" +
				"		<INTERFACE I_id=\"0x00012C25\" name=\"WCD_PING_PONG_DEVICE_CONFIG\" />" +
				"	</DATA_VIEW>" +
				"	<ModuleInfo PID_fwk=\"0x00020002\">" +
				"       <MetaData></MetaData>" +
				"		<Pin_Info Type=\"Static\">" +
				"			<Input_Pins Max=\"0\" PinIDSize=\"2\"></Input_Pins>" +
				"			<Output_Pins Max=\"1\" PinIDSize=\"2\">" +
				"				<Pin ID=\"0\" Name=\"Out0\" />" +
				"			</Output_Pins>" +
				"		</Pin_Info>" +
				"	</ModuleInfo>" +
				"</Block>" +

				"<Block name=\"BRIDGE_BUFFERING\" ID=\"0x00020010\" NewAdded=\"true\">" +
				"	<DATA_VIEW>" +
				"		<INTERFACE I_id=\"0x00020011\" name=\"BRIDGE_BUFFERING_CONFIG\" />" +
				"	</DATA_VIEW>" +
				"	<ModuleInfo PID_fwk=\"0x00020002\">" +
				"       <MetaData></MetaData>" +
				"		<Pin_Info Type=\"Static\">" +
				"			<Input_Pins Max=\"1\" PinIDSize=\"2\">" +
				"				<Pin ID=\"0\" Name=\"In0\" />" +
				"			</Input_Pins>" +
				"			<Output_Pins Max=\"1\" PinIDSize=\"2\">" +
				"				<Pin ID=\"0\" Name=\"Out0\" />" +
				"			</Output_Pins>" +
				"		</Pin_Info>" +
				"	</ModuleInfo>" +
				"</Block>" +

				"<Block name=\"NRT_SINK\" ID=\"0x00020013\" NewAdded=\"true\">" +
				"	<DATA_VIEW>" +
				"		<INTERFACE I_id=\"0x00020014\" name=\"NRT_SINK_CONFIG\" />" +
				"	</DATA_VIEW>" +
				"	<ModuleInfo PID_fwk=\"0x00020002\">" +
				"       <MetaData></MetaData>" +
				"		<Pin_Info Type=\"Static\">" +
				"			<Input_Pins Max=\"1\" PinIDSize=\"2\">" +
				"				<Pin ID=\"0\" Name=\"In0\" />" +
				"			</Input_Pins>" +
				"			<Output_Pins Max=\"0\" PinIDSize=\"2\"></Output_Pins>" +
				"		</Pin_Info>" +
				"	</ModuleInfo>" +
				"</Block>" +

				"</BLOCK_LIST>"
				);

			QSMResult qr = new QSMResult();
			// XmlDocument drops whitespace-only nodes by default, and the blocks are concatenated
			// with nothing between them, so the loop sees exactly the four Block elements. A
			// failure stops the loop without removing blocks that were already added.
			foreach (XmlNode blockEle in moduleDef.FirstChild)
			{
				qr = sessionManager.AddModuleDefinition(obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.ADSP, blockEle);
				if (qr.Code != QSM_RESULT.SUCCESS)
				{
					msg += "Failed to add module definitions in Workspace file. \\par";
					msg += qr.LogMessage + "\\par";
					return false;
				}
			}
			msg += "Added WDSP module definitions. \\par ";
			return true;
		}

		/// <summary>
		/// Registers nine ADSP parameter interfaces. Each carries its default bytes in hexStr, and
		/// every versioned interface has a maxSize equal to the summed widths of its CONFIG_ELEMENT
		/// fields.
		/// </summary>
		private bool AddWDSPParameterDefinitionsInQWSPFile(IQACTSessionManager sessionManager, ref string msg)
		{
			XmlDocument moduleDef = new XmlDocument();
			// ENDPOINT_DETECT_THRESHOLD is 4+4+4 = 12 bytes. WCD_PING_PONG_DEVICE_CONFIG is
			// 1+1+1+1+4+4+4 = 16 bytes, and because its version field is uint8 its
			// versionBytesLength is 1 instead of 4. SWMAD_MODEL is marked rawData and has no
			// version attributes, only one raw element.
			moduleDef.LoadXml(
                "<INTERFACE_LIST>" +
				"<INTERFACE I_id=\"0x00012C01\" name=\"ENDPOINT_DETECT_THRESHOLD\" version=\"1\" maxSize=\"12\" versionBytesStart=\"0\" versionBytesLength=\"4\" hexStr=\"0100000000007102B7629BFA\">" + 
				 "<CONFIG_ELEMENT name=\"version\" type=\"uint32\" min=\"1\" max=\"65535\" readonly=\"true\" />" +
				 "<CONFIG_ELEMENT name=\"nEpdBeginThresholdL32Q20\" type=\"int32\" min=\"-2147483648\" max=\"2147483647\" />" +
				 "<CONFIG_ELEMENT name=\"nEpdEndThresholdL32Q20\" type=\"int32\" min=\"-2147483648\" max=\"2147483647\" />" +
				"</INTERFACE>" +
				"<INTERFACE I_id=\"0x00012C03\" name=\"VOICE_WAKEUP_GAIN\" version=\"1\" maxSize=\"8\" versionBytesStart=\"0\" versionBytesLength=\"4\" hexStr=\"0100000000010000\">" + 
				 "<CONFIG_ELEMENT name=\"version\" type=\"uint32\" min=\"1\" max=\"65535\" readonly=\"true\" />" +
				 "<CONFIG_ELEMENT name=\"gain\" type=\"uint16\" min=\"0\" max=\"65535\" />" +
				 "<CONFIG_ELEMENT name=\"reserved\" type=\"uint16\" min=\"0\" max=\"65535\" />" +
				"</INTERFACE>" +
				"<INTERFACE I_id=\"0x00012C19\" name=\"SWMAD_MODEL\" maxSize=\"880\" rawData=\"true\" hexStr=\"14000000000000008DF6AB0200000000E102DF02AC029902B702B802F6020A033F036803B70305040000000000000000BAF6D4FA05F99CF924FA3CFA59FC48FDCDFD8CFD53FECDFD000000000000000000100000000000005500CD0026004A00BEFFB7FF7AFF40FF51FFBEFFE0FFA4FF000000000000000000100000000000007A00C1FE83FF31FF57FF59FF8900390131009DFF0EFF29000000000000000000EC0600000000000034FD6F01FCFFF7FF5601C5FFD700680024004200FFFF680000000000000000000010000000000000D30000FFCAFED4FE0C007E0040FFF9FFB800F000DCFFD6FE00000000000000000010000000000000DEFFC5007500D100A9009E005F005C00460054002C004C000000000000000000AB09000000000000510058FFE301DCFF11FE11FF15FF9F00D8FE46FF1401FCFF00000000000000006B0E0000000000009DFD02004601A7FF6700A4005C00840069001C004E00570000000000000000000010000000000000FC0022FF83FFFFFF8EFFA3FE1CFEC2001001F9FF15006A00000000000000000000100000000000001501E3FFC1FE07FE59FFFE003200BDFF84FF1700D000700000000000000000003B0C0000000000001A001D007A01BAFEA0FE57FF52005FFFF3FE30013FFF6D000000000000000000ABFB000000000000C0FE0100A4FFD5FF0C00A5FFE9FF59FFCFFF9CFF0300C2FF0000000000000000ADF00000000000004D00C1FF1C0025004E006300B2001501E00075000700180000000000000000009FF50000000000005E0072006400D100A300A80058000600C2FF6FFF4EFF9CFF000000000000000000F000000000000085009A007E007D00C8FFD4FF93FF9AFFC9FF24005D003500000000000000000000F000000000000099FFD2008200F400BF00C4007C005700690076006E007400000000000000000000F000000000000027007FFF7CFF4BFF49FF22FFA7FFCCFF24003E00A1009800000000000000000000F00000000000001E0039FF51FF78FFD6FFA8FF42002300160077FF1CFF62FF000000000000000035F00000000000003A00E4FFAEFFDFFFA4FF5DFF5EFFFFFE2DFF13FF69FF81FF000000000000000097F2000000000000D9FF2BFF99FFE2FF640095009200CCFF35FF84FFA700FF00000000000000000000F000000000000036006BFF72FFB9FFD8FFF1FF80FFA8FFD4002B010800F3FE0000000000000000\">" +
				 "<CONFIG_ELEMENT name=\"inBand_model_data\" type=\"rawData\"/>" +
				"</INTERFACE>" +
				"<INTERFACE I_id=\"0x00012C18\" name=\"SWMAD_CFG\" version=\"1\" maxSize=\"12\" versionBytesStart=\"0\" versionBytesLength=\"4\" hexStr=\"01000000AB31F8FF00010000\">" + 
				 "<CONFIG_ELEMENT name=\"version\" type=\"uint32\" min=\"1\" max=\"255\" readonly=\"true\" />" +
				 "<CONFIG_ELEMENT name=\"sw_mad_threshQ23\" type=\"int32\" min=\"-2147483648\" max=\"2139095040\" />" +
				 "<CONFIG_ELEMENT name=\"sw_mad_gainQ8\" type=\"int16\" min=\"-32768\" max=\"32767\" />" +
				 "<CONFIG_ELEMENT name=\"reserved\" type=\"int16\" min=\"-32768\" max=\"32767\" />" +
				"</INTERFACE>" +
				"<INTERFACE I_id=\"0x00012C1A\" name=\"SWMAD_ENABLE\" version=\"1\" maxSize=\"8\" versionBytesStart=\"0\" versionBytesLength=\"4\" hexStr=\"0100000001000000\">" + 
				 "<CONFIG_ELEMENT name=\"version\" type=\"uint32\" min=\"1\" max=\"255\" readonly=\"true\" />" +
				 "<CONFIG_ELEMENT name=\"enable\" type=\"uint32\" min=\"0\" max=\"1\" />" +
				"</INTERFACE>" +
				"<INTERFACE I_id=\"0x00012C23\" name=\"BUFFER_MODULE_INFO\" version=\"1\" maxSize=\"12\" versionBytesStart=\"0\" versionBytesLength=\"4\" hexStr=\"010000000000000000000000\">" + 
				 "<CONFIG_ELEMENT name=\"version\" type=\"uint32\" min=\"1\" max=\"255\" readonly=\"true\" />" +
				 "<CONFIG_ELEMENT name=\"module_id\" type=\"uint32\" min=\"0\" max=\"4294967295\" />" +
				 "<CONFIG_ELEMENT name=\"instance_id\" type=\"uint16\" min=\"0\" max=\"65535\" />" +
				 "<CONFIG_ELEMENT name=\"reserved\" type=\"uint16\" min=\"0\" max=\"65535\" />" +
				"</INTERFACE>" +
				"<INTERFACE I_id=\"0x00012C25\" name=\"WCD_PING_PONG_DEVICE_CONFIG\" version=\"1\" maxSize=\"16\" versionBytesStart=\"0\" versionBytesLength=\"1\" hexStr=\"01011000803E000000000000A0000000\">" + 
				 "<CONFIG_ELEMENT name=\"version\" type=\"uint8\" min=\"1\" max=\"255\" readonly=\"true\" />" +
				 "<CONFIG_ELEMENT name=\"num_channels\" type=\"uint8\" min=\"0\" max=\"255\" />" +
				 "<CONFIG_ELEMENT name=\"bit_width\" type=\"uint8\" min=\"0\" max=\"255\" />" +
				 "<CONFIG_ELEMENT name=\"data_format\" type=\"uint8\" min=\"0\" max=\"255\" />" +
				 "<CONFIG_ELEMENT name=\"sample_rate\" type=\"uint32\" min=\"0\" max=\"4294967295\" />" +
				 "<CONFIG_ELEMENT name=\"interface\" type=\"uint32\" min=\"0\" max=\"4294967295\" />" +
				 "<CONFIG_ELEMENT name=\"samples_per_frame\" type=\"uint32\" min=\"0\" max=\"4294967295\" />" +
				"</INTERFACE>" +
				"<INTERFACE I_id=\"0x00020011\" name=\"BRIDGE_BUFFERING_CONFIG\" version=\"1\" maxSize=\"8\" versionBytesStart=\"0\" versionBytesLength=\"4\" hexStr=\"0100000080250000\">" + 
				 "<CONFIG_ELEMENT name=\"version\" type=\"uint32\" min=\"1\" max=\"255\" readonly=\"true\" />" +
				 "<CONFIG_ELEMENT name=\"buf_size_in_bytes\" type=\"uint32\" min=\"0\" max=\"4294967295\" />" +
				"</INTERFACE>" +
				"<INTERFACE I_id=\"0x00020014\" name=\"NRT_SINK_CONFIG\" version=\"1\" maxSize=\"8\" versionBytesStart=\"0\" versionBytesLength=\"4\" hexStr=\"0100000000100000\">" + 
				 "<CONFIG_ELEMENT name=\"version\" type=\"uint32\" min=\"1\" max=\"255\" readonly=\"true\" />" +
				 "<CONFIG_ELEMENT name=\"buf_size_in_bytes\" type=\"uint32\" min=\"0\" max=\"4294967295\" />" +
				"</INTERFACE>" +
				"</INTERFACE_LIST>");

			QSMResult qr = new QSMResult();
			// Interfaces are added in document order, so the first one rejected ends the loop and
			// the ones before it stay as they are.
			foreach (XmlNode blockEle in moduleDef.FirstChild)
			{
				qr = sessionManager.AddParamDefinition(obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.ADSP, blockEle);
				if (qr.Code != QSM_RESULT.SUCCESS)
				{
					msg += "Failed to add parameter definitions in Workspace file. \\par";
					msg += qr.LogMessage + "\\par";
					return false;
				}
			}
			msg += "Added WDSP parameter definitions. \\par ";
			return true;
		}

		/// <summary>
		/// Adds the device-properties chunk to the codec file and writes no data into it here,
		/// unlike the global variant.
		/// </summary>
		private bool AddWDSPDeviceProperties(IQACTSessionManager sessionManager, ref string msg)
		{
			QSMResult qr = new QSMResult();
			// The chunk ID is the eight ASCII bytes of the tag read as a UInt64. BitConverter uses
			// machine byte order in both directions, so converting back to bytes and again to
			// UInt64 yields the same value. The tag must supply at least eight bytes, or ToUInt64
			// throws.
			byte[] ch_id_tag = BitConverter.GetBytes(BitConverter.ToUInt64(Encoding.ASCII.GetBytes("WDPRPLUT"), 0));
			qr = sessionManager.AddChunk(FILE_CATEGORY.CODEC, BitConverter.ToUInt64(ch_id_tag, 0));
			if (qr.Code != QSM_RESULT.SUCCESS)
			{
				msg += "Failed to add device properties chunk in codec.acdb. \\par";
				msg += qr.LogMessage + "\\par";
				return false;
			}
			else
				msg += "Added device properties chunk in Codec.acdb file. \\par ";
			return true;
		}

		/// <summary>
		/// Adds the global-properties chunk, then stores two initial values in it. Returns false
		/// only if the chunk itself cannot be added.
		/// </summary>
		private bool AddWDSPGlobalProperties(IQACTSessionManager sessionManager, ref string msg)
		{
			QSMResult qr = new QSMResult();
			byte[] ch_id_tag = BitConverter.GetBytes(BitConverter.ToUInt64(Encoding.ASCII.GetBytes("WGPRPLUT"), 0));
			qr = sessionManager.AddChunk(FILE_CATEGORY.CODEC, BitConverter.ToUInt64(ch_id_tag, 0));
			if (qr.Code != QSM_RESULT.SUCCESS)
			{
				msg += "Failed to add global properties chunk in codec.acdb. \\par";
				msg += qr.LogMessage + "\\par";
				return false;
			}
			else
				msg += "Added global properties chunk in Codec.acdb file. \\par ";
			// The six values are written into fixed slots in an order that differs from this
			// declaration order: notUse goes before txAfeIn and devProp.
			uint fwkID = 0u;
			uint inm = 131073u;
			uint srcDev = 0u;
			uint devProp = 131076u;
			uint txAfeIn = 131075u;
			uint notUse = 131074u;

            // Each uint fills four bytes at offsets 0, 4, 8, 12, 16 and 20 in machine byte order.
            // For example, on a little-endian machine inm = 131073 lands as 01 00 02 00 at offsets
            // 4 to 7.
            byte[] bt = new byte[24];
			Buffer.BlockCopy(BitConverter.GetBytes(fwkID), 0, bt, 0, 4);
			Buffer.BlockCopy(BitConverter.GetBytes(inm), 0, bt, 4, 4);
			Buffer.BlockCopy(BitConverter.GetBytes(srcDev), 0, bt, 8, 4);
			Buffer.BlockCopy(BitConverter.GetBytes(notUse), 0, bt, 12, 4);
			Buffer.BlockCopy(BitConverter.GetBytes(txAfeIn), 0, bt, 16, 4);
			Buffer.BlockCopy(BitConverter.GetBytes(devProp), 0, bt, 20, 4);
			// Stored under 78401, the same ID that AddWDSPDefinitionsInQWSPFile placed in the
			// FWK_IDS attribute of the global layout.
			qr = sessionManager.AddANewGlobalPropertyWDSP(78401, bt);

			// Four zero bytes form the initial value stored under 78403, the ID given to
			// MODULE_INSTANCE_COMBINATIONS in that layout.
			byte[] glbalPropertyCombo = { 0, 0, 0, 0 };
			qr = sessionManager.AddANewGlobalPropertyWDSP(78403, glbalPropertyCombo);

			// The results of the two property additions are not inspected, so true is returned
			// whenever the chunk was added.
			return true;
		}
	}
}
