/*
 * Lists the codecs on the target. It sends no payload. The response is a 32-bit count followed by
 * four 32-bit values per codec, stored in one flat CodecIDs list and printed as handle, codec ID,
 * major revision and minor revision.
 */
using System.IO;
using System.Text; 
using System.Collections.Generic;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
	public class CMDGetCodecInfo : BaseACPHCommand
	{
		public uint NumOfCodecs { get; private set; }

		public List<uint> CodecIDs { get; private set; }

		public CMDGetCodecInfo()
			: base(TargetCommands.CMD_GET_CODEC_INFO)
		{
			CodecIDs = new List<uint>();
		}

		protected override bool ParseResponsePayload()
		{
			bool result = false;
			if ((!this.CommandResult) || (m_respPayload == null))
			{
				return result;
			}
			MemoryStream ARStream = new MemoryStream(m_respPayload);
			BinaryReader ARReader = new BinaryReader(ARStream);

			// NumOfCodecs is set before the size check, so it holds the reported count even when
			// the check fails.
			NumOfCodecs = ARReader.ReadUInt32();
			// Integer division tolerates trailing bytes: a 36-byte and a 40-byte payload both
			// match a count of 2. A payload under 4 bytes makes ReadUInt32 throw, and
			// ParseResponseBuffer turns that into false.
			if ((NumOfCodecs) == ((m_respPayload.Length - 4) / 16))
			{
				for (int cnt = 0; cnt < NumOfCodecs; cnt++)
				{
					for (int cnt1 = 0; cnt1 < 4; cnt1++)
					{
						// The list is not cleared first, so each parse on the same object appends
						// to it.
						CodecIDs.Add(ARReader.ReadUInt32());
					}
				}
				result = true;
			}
			else
			{
				string message = string.Format("Unexpected response buffer size received. Received: 0x{0:X} .", m_respPayload.Length);
			    Logger.Instance.Log(LogLevels.Debug, LogMsgTypes.Warning, message, Constants.ADIERTC_LOG_TAG,
				    Constants.LOGCONTROLID);
				result = false;
			}

			ARReader.Close();
			ARStream.Close();

			return result;
		}

		public override string PrintResponseBuffer()
		{
			StringBuilder logBuilder = new StringBuilder();
			if (this.CommandResult)
			{
				logBuilder.AppendFormat("[Codec ID Count: {0}] ", NumOfCodecs);
				logBuilder.AppendLine();
				// The second bound stops indexing past CodecIDs when it holds fewer entries than
				// the count implies; after a failed size check, only the count line prints.
				for (int index = 0; index < NumOfCodecs && (4 * index) + 3 < CodecIDs.Count; index++)
				{
					logBuilder.AppendFormat(
						"[codecHandle: 0x{0:X}] [codecId:0x{1:X}] [codecMajorRevision: {2}] [codecMinorRevision: {3}]",
						CodecIDs[4 * index], CodecIDs[(4 * index) + 1], CodecIDs[(4 * index) + 2], CodecIDs[(4 * index) + 3]);
					logBuilder.AppendLine();
				}
			}
			else
			{
				logBuilder.AppendFormat("Failed to query CodecInfo with error code 0x{0:X}", this.ResultCode);
				logBuilder.AppendLine();
			}
			
			return logBuilder.ToString();
		}
	}
}
