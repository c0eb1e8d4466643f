/*
 * Reads several registers in one command. ConstructCommandPayload writes the list count as a
 * 32-bit int, followed by each entry's ID and Mask. ParseResponsePayload expects one 32-bit value
 * per entry and assigns them to the same RegisterInfo objects in list order, so the caller's list
 * is updated in place. RegisterInfoList must be non-null and must keep its count between building
 * the command and parsing the response.
 */
using System.IO;
using System.Text;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.QACT.ConnectionManager;
using System.Collections.Generic;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
	public class CMDGetADIERegisterMultipleV1 : BaseACPHCommand
	{
		public List<RegisterInfo> RegisterInfoList
		{
			get;
			set;
		}

		public CMDGetADIERegisterMultipleV1(List<RegisterInfo> regInfoList)
			: base(TargetCommands.CMD_GET_MULT_ADIE)
		{
			RegisterInfoList = regInfoList;
		}

		protected override bool ConstructCommandPayload()
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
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

			// The size must match exactly: 3 registers require a 12-byte payload, and 8 or 16
			// bytes are rejected without changing any Value.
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

			// Values map to entries by position: the first 4 bytes go to the first entry, the next
			// 4 to the second, and so on.
			foreach (RegisterInfo regInfo in RegisterInfoList)
			{
				regInfo.Value = ARReader.ReadInt32();
			}
			return true;
		}

		public override string PrintResponseBuffer()
		{
			StringBuilder logBuilder = new StringBuilder();

			// On success the printed values are the ones just read back into the list.
			if (CommandResult)
			{
				logBuilder.AppendFormat("GetMultipleRegister is Success.");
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
