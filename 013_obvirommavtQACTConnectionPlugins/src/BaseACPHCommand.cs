/*
 * Builds and parses the binary request and response frames for commands sent to a target, with a
 * subclass for each command. A caller creates a command object and passes it to GenerateCmdBuffer,
 * which calls the subclass's ConstructCommandPayload. It then puts a 16-bit command ID and a
 * 32-bit length in front of that payload, using BinaryWriter's little-endian layout. After the
 * exchange, ParseResponseBuffer reads the response header into CommandResult, ResultCode and
 * ResponsePayload, then calls the subclass's ParseResponsePayload to decode the rest. The print
 * methods and GetResultDescription turn that same state into log text, so their output depends on
 * parsing having run.
 */
using System;
using System.Text;
using System.IO;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
	public class BaseACPHCommand : IACPHCommand
	{
		protected const int CMD_RESULT_SUCCESS = 1;
		protected const int CMD_RESULT_FAILURE = 0;
		protected static string TCLogTag = "TargetCommunicator";

		/// <summary>
		/// Holds the error code read from a failed response; ParseResponseBuffer sets it to 0 on
		/// success.
		/// </summary>
		public int ResultCode
		{
            get; protected set;
		}

		public bool CommandResult
		{
            get; protected set;
		}

		public short CommandID
		{
            get; protected set;
		}

		/// <summary>
		/// Receives the command ID from the response header in ParseResponseBuffer.
		/// </summary>
		protected short m_rspCMDID;
		/// <summary>
		/// Subclasses reach these fields either directly or through the virtual properties below;
		/// both routes use the same storage.
		/// </summary>
		protected byte[] m_cmdPayload;
		protected byte[] m_respPayload;
		
		internal BaseACPHCommand(TargetCommands CMD_ID)
		{
			CommandID = (short)CMD_ID;
		}

		public virtual byte[] CommandPayload
		{
			get { return this.m_cmdPayload; }
			set { this.m_cmdPayload = value; }
		}

		public virtual byte[] ResponsePayload
		{
			get { return this.m_respPayload; }
			set { this.m_respPayload = value; }
		}

        public virtual bool PrintBufferAlways
		{
			get
			{
                // Returns true only for IDs 251 through 850 inclusive: 250 and 851 give false,
                // while 251 and 850 give true.
                if (CommandID < 251 || CommandID > 850)
				{
					return false;
				}
				return true;
			}
		}
		
		public virtual string PrintCommandBuffer()
		{
			StringBuilder logBuilder = new StringBuilder();
			string cmdDesc = GetCMDIDString(CommandID);

			logBuilder.AppendFormat("{0}[0x{1:X}]: ", cmdDesc, CommandID);
			if (m_cmdPayload != null)
			{
				// BitConverter gives text such as "0A-1B"; removing the dashes logs it as "0A1B".
				string cmdPayload = BitConverter.ToString(m_cmdPayload);
				cmdPayload = cmdPayload.Replace("-", "");
				logBuilder.AppendFormat("CMD Length: 0x{0:X} Payload: {1}", m_cmdPayload.Length, cmdPayload);
			}
			else
			{
				logBuilder.AppendFormat("CMD Length: 0 Payload: [- null -]");
			}
			logBuilder.AppendLine();

			return logBuilder.ToString();
		}

		public virtual string PrintResponseBuffer()
		{
			StringBuilder logBuilder = new StringBuilder();
			string successString = (CommandResult) ? ("Success") : ("Failure");
			string cmdDesc = GetCMDIDString(CommandID);
			
			logBuilder.AppendFormat("{0}[0x{1:X}]: CommandResult: {2} ", cmdDesc, CommandID, 
				successString);
			// The error code is shown only for a failed response, because ParseResponseBuffer sets
			// it to 0 on success.
			if (!CommandResult)
			{
				logBuilder.AppendFormat("ErrorCode:0x{0:X} ", ResultCode);
			}
			logBuilder.AppendLine();

			if (m_respPayload != null)
			{
				string respPayload = BitConverter.ToString(m_respPayload);
				respPayload = respPayload.Replace("-", "");
				logBuilder.AppendFormat("[Response Length: 0x{0:X}] [Payload: {1}] ", m_respPayload.Length, respPayload);
			}
			else
			{
				logBuilder.AppendFormat("[Response Length: 0] [- null -]");
			}
			logBuilder.AppendLine();
			
			return logBuilder.ToString();
		}

		/// <summary>
		/// Overridden method. Responsible for creating the Command Payload.
		/// </summary>
		protected virtual bool ConstructCommandPayload()
		{
			// An empty array rather than null, so GenerateCmdBuffer writes a length of 0 and no
			// payload bytes.
			m_cmdPayload = new byte[0];
			return true;
		}

		/// <summary>
		/// Overridden method. Processes the Response Buffer
		/// </summary>
		protected virtual bool ParseResponsePayload()
		{
			// The default accepts any payload, including null or an empty array.
			return true;
		}

		/// <summary>
		/// Generates the Command Buffer for the command passed.
		/// </summary>
		public static bool GenerateCmdBuffer(BaseACPHCommand cmdObj, out byte[] cmdBuffer)
		{
			cmdBuffer = null;
			if (cmdObj == null)
				return false;
			//Construct Command Payload
			if (cmdObj.ConstructCommandPayload())
			{
				uint lenPayload = (uint)(cmdObj.CommandPayload == null ? 0 : cmdObj.CommandPayload.Length);

				// Frame layout: a 2-byte command ID, a 4-byte payload length, then the payload.
				// With the default empty payload the frame is 6 bytes, the ID followed by four
				// zero bytes.
				MemoryStream stream = new MemoryStream();
				BinaryWriter writer = new BinaryWriter(stream);
				//Write Command ID
				writer.Write(cmdObj.CommandID);
				//Write Payload length
				writer.Write(lenPayload);
				if (cmdObj.CommandPayload.Length > 0)
				{
					//Write Payload buffer
					writer.Write(cmdObj.CommandPayload);
				}
				writer.Flush();
				stream.Flush();
				// ToArray returns only the bytes written, so the buffer is 6 bytes plus the
				// payload length.
				cmdBuffer = stream.ToArray();
				writer.Close();
				stream.Close();

				return true;
			}
			else
			{
				
				return false;
			}
		}

		/// <summary>
		/// Parses the given response buffer and updates the cmdObj with the result.
		/// </summary>
		public static bool ParseResponseBuffer(byte[] respBuff, ref BaseACPHCommand cmdObj)
		{
			// A null buffer marks the command as failed, stores fixed marker values as the
			// response ID and result code, and leaves no payload.
			if (respBuff == null)
			{
				cmdObj.CommandResult = false;
				cmdObj.m_rspCMDID = 0xBAD;
				cmdObj.ResponsePayload = null;
                cmdObj.ResultCode = 0xDEADBAD;

				return false;
			}
			// Header: a 2-byte response ID, then a 4-byte length that counts the result byte and
			// everything after it, then a 1-byte result flag. A zero flag is followed by a 4-byte
			// error code. A buffer too short for these fields makes the reader throw, and nothing
			// here catches it.
			MemoryStream inStream = new MemoryStream(respBuff);
			BinaryReader reader = new BinaryReader(inStream);
			cmdObj.m_rspCMDID = reader.ReadInt16();
			uint respPayloadLen = reader.ReadUInt32();
			byte respResult = reader.ReadByte();
			// Example: a failure with length 9 leaves 9 - 1 - 4 = 4 payload bytes. A success with
			// length 1 leaves 0, which gives an empty payload that is still passed to the subclass
			// parser.
			int bytesRead = (int)respPayloadLen - 1; // reduce this to the payload bytes remaining to be read.
			if (respResult == 0)
			{
				cmdObj.ResultCode = reader.ReadInt32();
				cmdObj.CommandResult = false;
				bytesRead -= 4;
			}
			else
			{
				cmdObj.ResultCode = 0;
				cmdObj.CommandResult = true;
			}
			cmdObj.ResponsePayload = null;
			// When the length is too small for the fields already read, bytesRead is negative.
			// ResponsePayload then stays null, subclass parsing is skipped, and the method still
			// returns true, so CommandResult is what carries the command's outcome. ReadBytes
			// returns fewer bytes if the buffer ends early.
			if (bytesRead >= 0)
			{
				cmdObj.ResponsePayload = reader.ReadBytes(bytesRead);
				reader.Close();
				inStream.Close();
			}

			if (bytesRead >= 0)
			{
				// Exceptions from a subclass parser, such as reading past the end of a short
				// payload, come back as a false return instead of propagating.
				try
				{
                    if (false == cmdObj.ParseResponsePayload())
						return false;
				}
				catch (Exception)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Provides the Target Command ID Enum name as string.
		/// </summary>
		internal static string GetCMDIDString(short CommandID)
		{
			string cmdDesc;
			try
			{
				// Enum.ToObject accepts a value with no named member; ToString then yields the
				// number as digits, such as "300".
				TargetCommands e = (TargetCommands)Enum.ToObject(typeof(TargetCommands), CommandID);
				cmdDesc = e.ToString();
			}
			catch (Exception)
			{
				cmdDesc = string.Format("CMDID: 0x{0}", CommandID);
			}
			return cmdDesc;
		}

		/// <summary>
		/// Derived Class should override this method. Give the appropriate description for the command parsed result.
		/// </summary>
		internal virtual string GetResultDescription()
		{
			// Default wording built from the command name and, on failure, the hex error code.
			string result = string.Format("[{0}] Executed command successfully", GetCMDIDString(this.CommandID));
			if (!this.CommandResult)
			{
				result = string.Format("[{0}] Command failed. ErrorCode: 0x{1:X}",
					GetCMDIDString(this.CommandID), this.ResultCode);
			}
			return result;
		}
	}
}
