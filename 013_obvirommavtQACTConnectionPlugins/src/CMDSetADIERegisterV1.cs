/*
 * Writes one register. The payload is its ID, Mask and Value in that order, and the response is
 * judged only by the base result flag and error code. Both print methods are overridden to show
 * the register fields instead of raw bytes.
 */
using System.IO;
using System.Text;
using obviro.mm.avt.QACT.ConnectionManager;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
	public class CMDSetADIERegisterV1 : BaseACPHCommand
	{
		public RegisterInfo RegisterInfo
		{
            get; set;
		}

		public CMDSetADIERegisterV1(RegisterInfo regInfo)
			: base(TargetCommands.CMD_SET_ADIE)
		{
			RegisterInfo = regInfo;
		}

		protected override bool ConstructCommandPayload()
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write(RegisterInfo.ID);
			writer.Write(RegisterInfo.Mask);
			writer.Write(RegisterInfo.Value);
			writer.Flush();
			stream.Flush();
			CommandPayload = stream.ToArray();
			return true;
		}

		public override string PrintCommandBuffer()
		{
			StringBuilder logBuilder = new StringBuilder();

			// The command ID prints in decimal, while the register fields are zero-padded to eight
			// hex digits, so 0x1F appears as 0x0000001F.
			logBuilder.AppendFormat("[{0}] Register ID:0x{1:X8} Mask:0x{2:X8} Value:0x{3:X8}",
				CommandID, RegisterInfo.ID, RegisterInfo.Mask, RegisterInfo.Value);
			logBuilder.AppendLine();

			return logBuilder.ToString();
		}

		public override string PrintResponseBuffer()
		{
			StringBuilder logBuilder = new StringBuilder();

			if (CommandResult)
			{
				logBuilder.AppendFormat(
					"SetRegister is Success. [ID: 0x{0:X}] [Mask:0x{1:X}] [Value:0x{2:X}]",
                    RegisterInfo.ID, RegisterInfo.Mask, RegisterInfo.Value);
			}
			else
			{
				// On failure only the error code is logged, not the register fields.
				logBuilder.AppendFormat("Failed to set Register value with ErrorCode: 0x{0:X}", ResultCode);
			}
			logBuilder.AppendLine();

			return logBuilder.ToString();
		}
	}
}
