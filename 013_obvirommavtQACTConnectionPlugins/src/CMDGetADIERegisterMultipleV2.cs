/*
 * Reads several registers of the codec identified by Handle in one command. The payload is the
 * 32-bit handle, the 32-bit entry count, then each entry's ID and Mask. The response must hold
 * exactly one 32-bit value per entry, and each value is written into the matching RegisterInfo
 * object so the caller sees it in place. The list must be non-null and must keep its count between
 * building and parsing.
 */
using System.IO;
using System.Text;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.QACT.ConnectionManager;
using System.Collections.Generic;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
	public class CMDGetADIERegisterMultipleV2 : BaseACPHCommand
	{
		public List<RegisterInfo> RegisterInfoList
		{
			get;
			set;
		}

		public uint Handle
		{
			get;
			set;
		}

		public CMDGetADIERegisterMultipleV2(uint handle, List<RegisterInfo> regInfoList)
			: base(TargetCommands.CMD_GET_MULT_ADIE_V2)
		{
			RegisterInfoList = regInfoList;
			Handle = handle;
		}

		protected override bool ConstructCommandPayload()
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			// Unlike the V1 command, the handle comes before the count.
			writer.Write(Handle);
			writer.Write(RegisterInfoList.Count);

			foreach (RegisterInfo regInfo in RegisterInfoList)
			{
				writer.Write(regInfo.ID);
				writer.Write(regInfo.Mask);
			}

			writer.Flush();
			stream.Flush();
			m_cmdPayload = stream.ToArray();
			return true;
		}

		protected override bool ParseResponsePayload()
		{
			if ((!CommandResult) || (m_respPayload == null))
			{
				return false;
			}

			// For example, 2 entries need an 8-byte payload; any other length is logged and
			// rejected.
			if (m_respPayload.Length != RegisterInfoList.Count * 4)
			{
				string message = string.Format("Unexpected response buffer size received. Received: 0x{0:X}. Expected: 0x{1:X}",
					m_respPayload.Length, RegisterInfoList.Count * 4);
                Logger.Instance.Log(LogLevels.Debug, LogMsgTypes.Error, message,
					Constants.ADIERTC_LOG_TAG);
				return false;
			}

			MemoryStream ARStream = new MemoryStream(m_respPayload);
			BinaryReader ARReader = new BinaryReader(ARStream);

			// Entry i receives the signed 32-bit value stored at byte offset 4 * i.
			foreach (RegisterInfo regInfo in RegisterInfoList)
			{
				regInfo.Value = ARReader.ReadInt32();
			}
			return true;
		}

		public override string PrintResponseBuffer()
		{
			StringBuilder logBuilder = new StringBuilder();

			if (CommandResult)
			{
				// The handle is printed once in hex, before the register entries.
				logBuilder.AppendFormat("GetRegister is Success.[Codec Handle: 0x{0:X}]", Handle);
				foreach (RegisterInfo regInfo in RegisterInfoList)
				{
					logBuilder.AppendFormat("[ID: 0x{0:X}] [Mask:0x{1:X}] [Value:0x{2:X}]",
                        regInfo.ID, regInfo.Mask, regInfo.Value);
					logBuilder.AppendLine();
				}
			}
			else
			{
				logBuilder.AppendFormat("Failed to query multiple Register values with ErrorCode: 0x{0:X}", ResultCode);
			}
			logBuilder.AppendLine();

			return logBuilder.ToString();
		}
	}
}
