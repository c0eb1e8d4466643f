/*
 * Reads one register of the codec identified by Handle. The payload is the 32-bit handle, then the
 * register's ID and Mask. When a successful response has at least 4 bytes, the first 4 are stored
 * as a signed value in RegisterInfo.Value. PrintResponseBuffer then reports the handle, ID, mask
 * and value.
 */
using System.IO;
using System.Text;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.QACT.ConnectionManager;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
	public class CMDGetADIERegisterV2 : BaseACPHCommand
	{
		public RegisterInfo RegisterInfo
		{
            get; set;
		}

		public uint Handle
		{
			get;
			set;
		}

		public CMDGetADIERegisterV2(uint handle, RegisterInfo regInfo)
			: base(TargetCommands.CMD_GET_ADIE_V2)
		{
			RegisterInfo = regInfo;
			Handle = handle;
		}

		protected override bool ConstructCommandPayload()
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			// The handle leads the payload, ahead of ID and Mask.
			writer.Write(Handle);
			writer.Write(RegisterInfo.ID);
			writer.Write(RegisterInfo.Mask);
			writer.Flush();
			stream.Flush();
			CommandPayload = stream.ToArray();
			return true;
		}

		protected override bool ParseResponsePayload()
		{
			bool result = false;
			// Nothing is read for a failed command, so Value keeps whatever it held before.
			if ((!CommandResult) || (m_respPayload == null))
			{
				return result;
			}
			// The length is a minimum, not an exact match: bytes after the first 4 are ignored,
			// and a 2-byte payload is logged and rejected.
			if (m_respPayload.Length >= 4)
			{
				MemoryStream ARStream = new MemoryStream(m_respPayload);
				BinaryReader ARReader = new BinaryReader(ARStream);

				RegisterInfo.Value = ARReader.ReadInt32();

				ARReader.Close();
				ARStream.Close();

				result = true;
			}
			else
			{
				result = false;
				
				string message = string.Format("Error: Unexpected response buffer size received. Expected: 0x4. Received: 0x{0:X} .", m_respPayload.Length);
                Logger.Instance.Log(LogLevels.Debug, LogMsgTypes.Error, message, Constants.ADIERTC_LOG_TAG,
					Constants.LOGCONTROLID);
			}
			return result;
		}

		public override string PrintResponseBuffer()
		{
			StringBuilder logBuilder = new StringBuilder();

			if (CommandResult)
			{
				logBuilder.AppendFormat(
					"GetRegister is Success. [CodecHandle:0x{0:X}] [ID: 0x{1:X}] [Mask:0x{2:X}] [Value:0x{3:X}]",
					Handle, RegisterInfo.ID, RegisterInfo.Mask, RegisterInfo.Value);
			}
			else
			{
				logBuilder.AppendFormat("Failed to Get Register value with ErrorCode: 0x{0:X}", ResultCode);
			}
			logBuilder.AppendLine();

			return logBuilder.ToString();
		}
	}
}
