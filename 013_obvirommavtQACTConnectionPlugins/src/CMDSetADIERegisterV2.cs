/*
 * Writes one register of the codec identified by Handle. The payload is the 32-bit handle, then
 * ID, Mask and Value, and the response is judged only by the base result flag and error code. The
 * print methods show these fields instead of raw bytes.
 */
using System.IO;
using System.Text;
using obviro.mm.avt.QACT.ConnectionManager;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
	public class CMDSetADIERegisterV2 : BaseACPHCommand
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

		public CMDSetADIERegisterV2(uint handle, RegisterInfo regInfo)
			: base(TargetCommands.CMD_SET_ADIE_V2)
		{
			RegisterInfo = regInfo;
			Handle = handle;
		}

		protected override bool ConstructCommandPayload()
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			// The handle goes first in the payload, even though the log text prints it last.
			writer.Write(Handle);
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

			// The command ID prints in decimal, the register fields as eight hex digits, and the
			// handle in unpadded hex.
			logBuilder.AppendFormat("[{0}] Register ID:0x{1:X8} Mask:0x{2:X8} Value:0x{3:X8} Handle:0x{4:X}",
				CommandID, RegisterInfo.ID, RegisterInfo.Mask, RegisterInfo.Value, Handle);
			logBuilder.AppendLine();

			return logBuilder.ToString();
		}

		public override string PrintResponseBuffer()
		{
			StringBuilder logBuilder = new StringBuilder();

			if (CommandResult)
			{
				logBuilder.AppendFormat(
					"SetRegister is Success. [CodecHandle:0x{0:X}] [ID: 0x{1:X}] [Mask:0x{2:X}] [Value:0x{3:X}]",
					Handle, RegisterInfo.ID, RegisterInfo.Mask, RegisterInfo.Value);
			}
			else
			{
				logBuilder.AppendFormat("Failed to Set Register value with ErrorCode: 0x{0:X}", ResultCode);
			}
			logBuilder.AppendLine();

			return logBuilder.ToString();
		}
	}
}
