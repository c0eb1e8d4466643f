/*
 * Writes several registers in one command. The payload is the 32-bit entry count followed by ID,
 * Mask and Value for each entry. No response parser is overridden, so any payload the target
 * returns is accepted.
 */
using System.IO;
using System.Text;
using obviro.mm.avt.QACT.ConnectionManager;
using System.Collections.Generic;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
	public class CMDSetADIERegisterMultipleV1 : BaseACPHCommand
	{
		public List<RegisterInfo> RegisterInfoList
		{
            get; set;
		}

		public CMDSetADIERegisterMultipleV1(List<RegisterInfo> regInfoList)
			: base(TargetCommands.CMD_SET_MULT_ADIE)
		{
			RegisterInfoList = regInfoList;
		}

		protected override bool ConstructCommandPayload()
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			// An empty list gives a 4-byte payload holding only a count of zero.
			writer.Write(RegisterInfoList.Count);

			foreach (RegisterInfo regInfo in RegisterInfoList)
			{
				writer.Write(regInfo.ID);
				writer.Write(regInfo.Mask);
				writer.Write(regInfo.Value);
			}

			writer.Flush();
			stream.Flush();
			m_cmdPayload = stream.ToArray();
			return true;
		}

		public override string PrintResponseBuffer()
		{
			StringBuilder logBuilder = new StringBuilder();

			if (CommandResult)
			{
				// On success the printed values are the ones that were sent; nothing is read back
				// from the target.
				logBuilder.AppendFormat("SetMultipleRegister is Success.");
				foreach (RegisterInfo regInfo in RegisterInfoList)
				{
					logBuilder.AppendFormat(
						"[ID: 0x{0:X}] [Mask:0x{1:X}] [Value:0x{2:X}]",
                        regInfo.ID, regInfo.Mask, regInfo.Value);
					logBuilder.AppendLine();
				}
			}
			else
			{
				logBuilder.AppendFormat("Failed to set multiple Register values with ErrorCode: 0x{0:X}",
					ResultCode);
			}
			logBuilder.AppendLine();

			return logBuilder.ToString();
		}
	}
}
