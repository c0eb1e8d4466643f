/*
 * Builds the payloads for opening, writing and closing a file on the target, and reads back the
 * handle that the open returns. The FileHandle parsed by CMD_FTS_OpenFile is the value a caller
 * passes to CMD_FTS_WriteFileData and CMD_FTS_CloseFile. An open must therefore succeed before the
 * other two commands have a handle to name.
 */
using System.IO;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    public class CMD_FTS_OpenFile : BaseACPHCommand
    {
        public string FileNameOnPhone
        {
            get;
            internal set;
        }

        public uint FileHandle
        {
            get;
            internal set;
        }

        public CMD_FTS_OpenFile(string fileNameOnPhone) : base(TargetCommands.CMD_FTS_OPEN_FILE)
        {
            FileNameOnPhone = fileNameOnPhone;
        }
        /// <summary>
        /// Sends a 4-byte length that counts the UTF-8 bytes plus the trailing zero, then the name,
        /// then that zero. BinaryWriter encodes chars as UTF-8 by default, so the count matches the
        /// bytes written: "a.wav" gives length 6 and a 10-byte payload. A null name throws in
        /// GetByteCount.
        /// </summary>
        protected override bool ConstructCommandPayload()
        {
            MemoryStream CmdBufferStream = new MemoryStream();
            BinaryWriter CmdBuffer = new BinaryWriter(CmdBufferStream);

            CmdBuffer.Write(System.Text.Encoding.UTF8.GetByteCount(FileNameOnPhone) + 1);
            CmdBuffer.Write(FileNameOnPhone.ToCharArray());
            CmdBuffer.Write((byte)(0));

            CmdBuffer.Flush();
            CmdBufferStream.Flush();

            CommandPayload = CmdBufferStream.ToArray();
            return true;
        }

        /// <summary>
        /// Only the first four bytes are read as the handle, and any extra bytes are ignored. Fewer
        /// than four bytes make ReadUInt32 throw EndOfStreamException. On a failed result
        /// FileHandle keeps its previous value.
        /// </summary>
        protected override bool ParseResponsePayload()
        {
            if ((CommandResult == false) || (m_respPayload == null))
            {
                return false;
            }

            MemoryStream RespBufferStream = new MemoryStream(m_respPayload);
            BinaryReader RespBuffer = new BinaryReader(RespBufferStream);

            FileHandle = RespBuffer.ReadUInt32();

            RespBuffer.Close();
            RespBufferStream.Close();
            return true;
        }
    }
    public class CMD_FTS_WriteFileData : BaseACPHCommand
    {
        public uint FileHandle
        {
            get;
            internal set;
        }

        public byte[] FileData
        {
            get;
            internal set;
        }

        public CMD_FTS_WriteFileData(uint fileHandle, byte[] fileData) : 
                                                                     base(TargetCommands.CMD_FTS_WRITE_FILE_DATA)
        {
            FileHandle = fileHandle;
            FileData = fileData;
        }
        /// <summary>
        /// The layout is the handle, a 4-byte byte count, then the raw data, so 3 data bytes make
        /// an 11-byte payload. FileData must be non-null.
        /// </summary>
        protected override bool ConstructCommandPayload()
        {
            MemoryStream CmdBufferStream = new MemoryStream();
            BinaryWriter CmdBuffer = new BinaryWriter(CmdBufferStream);

            CmdBuffer.Write(FileHandle);
            CmdBuffer.Write(FileData.Length);
            CmdBuffer.Write(FileData);

            CmdBuffer.Flush();
            CmdBufferStream.Flush();

            CommandPayload = CmdBufferStream.ToArray();
            return true;
        }
    }


    public class CMD_FTS_CloseFile : BaseACPHCommand
    {
        public uint FileHandle
        {
            get;
            internal set;
        }

        public CMD_FTS_CloseFile(uint fileHandle) : base(TargetCommands.CMD_FTS_CLOSE_FILE)
        {
            FileHandle = fileHandle;
        }
        /// <summary>
        /// The payload is only the 4-byte handle from the open response.
        /// </summary>
        protected override bool ConstructCommandPayload()
        {
            MemoryStream CmdBufferStream = new MemoryStream();
            BinaryWriter CmdBuffer = new BinaryWriter(CmdBufferStream);

            CmdBuffer.Write(FileHandle);

            CmdBuffer.Flush();
            CmdBufferStream.Flush();

            CommandPayload = CmdBufferStream.ToArray();
            return true;
        }
    }
}
