/*
 * Queries a two-part version number from the target. It sends no payload, using the base default,
 * and decodes an 8-byte response as two 32-bit unsigned values. For any other size the
 * constructor's defaults of 1 and 0 remain, and PrintResponseBuffer reports them as the fallback
 * when the command fails.
 */
using System.IO;
using System.Text; 
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
	public class CMDGetADIERTCVersion : BaseACPHCommand
	{
		public uint Major { get; private set; }

		public uint Minor { get; private set; }

		public CMDGetADIERTCVersion()
			: base(TargetCommands.CMD_GET_ADIE_RTC_VERSION)
		{
			Major = 1;
			Minor = 0;
		}

		protected override bool ParseResponsePayload()
		{
			if (this.ResponsePayload == null)
			{
				return false;
			}
			// This check runs even when CommandResult is false, because ParseResponseBuffer calls
			// the parser without checking it.
			if(m_respPayload.Length == 8)
			{
				MemoryStream ARStream = new MemoryStream(m_respPayload);
				BinaryReader ARReader = new BinaryReader(ARStream);

				this.Major = ARReader.ReadUInt32();
				this.Minor = ARReader.ReadUInt32();

				ARReader.Close();
				ARStream.Close();

				return true;
			}
			else
			{
				// A failed response whose error code equals INVALID_COMMAND is accepted. For
				// example, result flag 0, error code 2 and length 5 leave an empty payload, and
				// returning true keeps Major at 1 and Minor at 0.
				if (Constants.INVALID_COMMAND == ResultCode)
				{
					string message = string.Format("INVALID COMMAND: COMMAND NOT SUPPORTED");
						Logger.Instance.Log(LogLevels.Debug, LogMsgTypes.Warning, message,
						Constants.ADIERTC_LOG_TAG, Constants.LOGCONTROLID);

					
					return true;
				}
				else
				{
					string message = string.Format("Error: Unexpected response buffer size received. Expected: 0x8. Received: 0x{0:X} .", m_respPayload.Length);
				
					Logger.Instance.Log(LogLevels.Debug, LogMsgTypes.Warning, message, Constants.ADIERTC_LOG_TAG,
						Constants.LOGCONTROLID);
					return false;
				}
			}
		}

		public override string PrintResponseBuffer()
		{
			StringBuilder logBuilder = new StringBuilder();

			if (this.CommandResult)
			{
				logBuilder.AppendFormat("ADIERTC Version Info received. [Major: {0}] [Minor: {1}]",
					this.Major, this.Minor);
				logBuilder.AppendLine();
			}
			else
			{
				logBuilder.AppendFormat("Command failed with error code: 0x{0:X}. Defaulting to: Major: {1} Minor: {2}",
					this.ResultCode, this.Major, this.Minor);
				logBuilder.AppendLine();
			}

			return logBuilder.ToString();
		}

	}
}
