/*
 * Reads one register. The payload is the entry's ID followed by its Mask. On a successful response
 * the first 4 bytes are read as a signed 32-bit value into RegisterInfo.Value, which is the same
 * object the caller passed in.
 */
using System.IO;
using System.Text;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.QACT.ConnectionManager;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
	public class CMDGetADIERegisterV1 : BaseACPHCommand
	{
		public RegisterInfo RegisterInfo
		{
            get; set;
		}

		public CMDGetADIERegisterV1(RegisterInfo regInfo)
			: base(TargetCommands.CMD_GET_ADIE)
		{
			RegisterInfo = regInfo;
		}

		protected override bool ConstructCommandPayload()
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write(RegisterInfo.ID);
			writer.Write(RegisterInfo.Mask);
			writer.Flush();
			stream.Flush();
			// Assigning through the property stores into the same field that GenerateCmdBuffer
			// reads.
			CommandPayload = stream.ToArray();
			return true;
		}

		protected override bool ParseResponsePayload()
		{
			bool result = false;
			// For a failed command nothing is read, Value is left untouched, and parsing reports
			// failure.
			if ((!this.CommandResult) || (m_respPayload == null))
			{
				return result;
			}
			// Extra bytes are allowed and ignored: a 6-byte payload still yields its first 4 bytes
			// as the value, while 3 bytes are logged and rejected.
			if (m_respPayload.Length >= 4)
			{
				MemoryStream ARStream = new MemoryStream(m_respPayload);
				BinaryReader ARReader = new BinaryReader(ARStream);

				this.RegisterInfo.Value = ARReader.ReadInt32();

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
					"GetRegister is success [ID: 0x{0:X}] [Mask:0x{1:X}] [Value:0x{2:X}]",
                    RegisterInfo.ID, RegisterInfo.Mask, RegisterInfo.Value);
			}
			else
			{
				logBuilder.AppendFormat("Failed to query Register value with ErrorCode: 0x{0:X}", ResultCode);
			}
			logBuilder.AppendLine();

			return logBuilder.ToString();
		}
	}
}
