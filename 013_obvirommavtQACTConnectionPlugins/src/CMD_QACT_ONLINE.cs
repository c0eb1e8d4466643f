/*
 * Holds commands for writing and reading calibration data on the target, listing and fetching its
 * files, reading heap entries, and querying persistence support and the DSP RTC version. Each
 * command keeps its inputs from construction, builds a little-endian payload in
 * ConstructCommandPayload, and fills result properties from m_respPayload in ParseResponsePayload.
 * CMDGetFileInfo creates FileInfo objects, and CMDGetFilePart uses their raw name bytes and length
 * to request one chunk of a file. CMDBatchSet shares m_IndicesCount between its two steps, so its
 * payload must be built before its response is parsed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml.Linq;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    public class CMDBatchSet : BaseACPHCommand
    {
        /// <summary>
        /// Number of entries per index row, taken from the first row when the payload is built.
        /// ParseResponsePayload divides by it to turn a flat failed-index count into rows, so a
        /// zero here would throw DivideByZeroException.
        /// </summary>
        private int m_IndicesCount;

        public uint TableID
        {
            get;
            internal set;
        }

        public byte[] SourcePayload
        {
            get;
            internal set;
        }

        /// <summary>
        /// A jagged array with one row per parameter; every row is sent flattened in row order.
        /// </summary>
        public uint[][] TargetIndicesList
        {
            get;
            internal set;
        }

        /// <summary>
        /// This stays null unless a failure response with code -1 or -2 carries a non-zero count of
        /// failed indices.
        /// </summary>
        public uint[][] FailedIndicesList
        {
            get;
            internal set;
        }

        public CMDBatchSet(uint tblID, byte[] payload, uint[][] indicesList) : base(TargetCommands.CMD_BATCH_SET)
        {
            TableID = tblID;
            SourcePayload = payload;
            TargetIndicesList = indicesList;
            FailedIndicesList = null;  
        }

        /// <summary>
        /// A null or empty indices list or payload is rejected with a logged error and false.
        /// Otherwise this writes TableID, the payload's byte count, the payload, an element count,
        /// and every index as four bytes. For 3 rows of 2 indices and a 10-byte payload, the count
        /// is 6 and the total is 4 + 4 + 10 + 4 + 24 = 46 bytes.
        /// </summary>
        protected override bool ConstructCommandPayload()
        {
            if ((TargetIndicesList == null) || (TargetIndicesList.Length == 0))
            {
                Logger.Instance.Log(LogMsgTypes.Error, TCLogTag, "[BatchSetCommand]Received NULL or zero size indices list");
                return false;
            }

            if ((SourcePayload == null) || (SourcePayload.Length == 0))
            {
                Logger.Instance.Log(LogMsgTypes.Error, TCLogTag, "[BatchSetCommand]Received NULL or zero size source payload");
                return false;
            }

            // assuming all dimensions for indices are equal
            m_IndicesCount = TargetIndicesList[0].Length;

            MemoryStream CmdBufferStream = new MemoryStream();
            BinaryWriter CmdBuffer = new BinaryWriter(CmdBufferStream);

            // The count is the number of rows times the first row's length, while the loop below
            // writes each row's own length. The two agree only when every row has as many entries
            // as the first.
            uint NoOfElements = (uint)(TargetIndicesList.Length * TargetIndicesList[0].Length);

            CmdBuffer.Write(TableID);
            CmdBuffer.Write(SourcePayload.Length);
            CmdBuffer.Write(SourcePayload);
            CmdBuffer.Write(NoOfElements);

            for (int i = 0; i < TargetIndicesList.Length; i++)
            {
                for (int j = 0; j < TargetIndicesList[i].Length; j++)
                {
                    CmdBuffer.Write(TargetIndicesList[i][j]);
                }
            }

            CmdBuffer.Flush();
            CmdBufferStream.Flush();

            CommandPayload = CmdBufferStream.ToArray();
            return true;
        }

        /// <summary>
        /// Nothing is read on success, and the method returns true. On failure only result codes -1
        /// and -2 are parsed; any other failure code also returns true, with FailedIndicesList left
        /// null.
        /// </summary>
        protected override bool ParseResponsePayload()
        {
            bool retVal = true;
            if (CommandResult == false)
            {
                if ((ResultCode == -2) || (ResultCode == -1))
                {
                    //ReadIndices
                    if ((m_respPayload != null) && (m_respPayload.Length >= 4))
                    {
                        int remainingBufferLength = m_respPayload.Length;
                        MemoryStream RespBufferStream = new MemoryStream(m_respPayload);
                        BinaryReader RespBuffer = new BinaryReader(RespBufferStream);

                        // This length counts uint values, not rows. With m_IndicesCount 2, a value
                        // of 6 gives 3 rows, while 5 gives 2 rows and leaves the fifth value
                        // unread, because integer division drops the remainder.
                        uint FailedIndicesLen = RespBuffer.ReadUInt32();
                        remainingBufferLength -= sizeof(uint);

                        if (FailedIndicesLen > 0)
                        {
                            // array is 2D as of now [Row corresponds to one param][ Column corresponds to one set ]
                            int NoOfFailedParams = (int)FailedIndicesLen / m_IndicesCount;

                            FailedIndicesList = new uint[NoOfFailedParams][];

                            for (int i = 0; i < NoOfFailedParams; i++)
                            {
                                FailedIndicesList[i] = new uint[m_IndicesCount];
                                for (int j = 0; j < m_IndicesCount; j++)
                                {
                                    // Each read is checked against the bytes left. Running short
                                    // logs an error and returns false at once, leaving the current
                                    // row partly filled and any later rows of FailedIndicesList
                                    // null.
                                    if (remainingBufferLength >= 4)
                                    {
                                        FailedIndicesList[i][j] = RespBuffer.ReadUInt32();
                                        remainingBufferLength -= sizeof(uint);
                                    }
                                    else
                                    {
                                        retVal = false;
                                        string errMsg = string.Format("Unexpected end of response buffer in BatchSet Command.");
                                        Logger.Instance.Log(LogMsgTypes.Error, TCLogTag, errMsg);
                                        return retVal;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A zero count on a -1 or -2 failure is logged as unexpected and makes
                            // the parse return false.
                            retVal = false;
                            Logger.Instance.Log(LogMsgTypes.Error, TCLogTag, "Unexpected response received in BatchSet Command. Failed indices length received as 0.");
                        }

                        RespBuffer.Close();
                        RespBufferStream.Close();
                    }
                    else
                    {
                        // A missing payload, or one shorter than the 4-byte count field, also
                        // returns false.
                        retVal = false;
                        string errMsg = string.Format("No response buffer received in BatchSet Command. Expecting response buffer with list of failed indices");
                        Logger.Instance.Log(LogMsgTypes.Error, TCLogTag, errMsg);
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Both branches start with ResultCode and TableID in hex. Then the first branch prints
        /// each failed row on its own line as eight-digit hex values, and the second prints a note
        /// that no failed indices arrived.
        /// </summary>
        public override string PrintResponseBuffer()
        {
            StringBuilder sBuilder = new StringBuilder();
            if ((FailedIndicesList != null) && (FailedIndicesList.Length > 0))
            {
                sBuilder.AppendFormat("BatchSet command error code from phone: 0x{0:X} for Table ID: 0x{1:X} ", ResultCode, TableID);
                sBuilder.AppendLine();
                sBuilder.AppendFormat("Failed indices list in BatchSet command for table Id: 0x{0:X}", TableID);
                sBuilder.AppendLine();

                for (int i = 0; i < FailedIndicesList.Length; i++)
                {
                    for (int j = 0; j < FailedIndicesList[i].Length; j++)
                    {
                        sBuilder.AppendFormat("[0x{0:X8}] ", FailedIndicesList[i][j]);
                    }

                    sBuilder.AppendLine();
                }
            }
            else
            {
                sBuilder.AppendFormat("BatchSet command error code from phone: 0x{0:X} for Table ID: 0x{1:X} ", ResultCode, TableID);
                sBuilder.AppendLine();
                sBuilder.AppendLine("No failed indices information received.");
            }

            

            return sBuilder.ToString();

        }

    }

    public class CMDGetFileInfo : BaseACPHCommand
    {
        public List<IFileInfo> FileInfoList
        {
            get;
            private set;
        }

        public CMDGetFileInfo() : base(TargetCommands.CMD_GET_FILES_INFO)
        {

        }

        /// <summary>
        /// Response layout: a 4-byte file count, then for each file a 4-byte length, a 4-byte name
        /// length and that many name bytes. One file of 1000 bytes with a 6-byte name gives a
        /// payload of 4 + 4 + 4 + 6 = 18 bytes. A short payload makes ReadUInt32 throw
        /// EndOfStreamException, while ReadBytes just returns what remains.
        /// </summary>
        protected override bool ParseResponsePayload()
        {
            if ((CommandResult == false) || (m_respPayload == null))
            {
                return false;
            }

            MemoryStream RespBufferStream = new MemoryStream(m_respPayload);
            BinaryReader RespBuffer = new BinaryReader(RespBufferStream);

            uint nFiles = RespBuffer.ReadUInt32();

            // The list is replaced on each successful parse and stays null until then, which
            // PrintResponseBuffer checks for. A count of zero leaves the list empty, so nothing is
            // printed.
            FileInfoList = new List<IFileInfo>();

            for (uint i = 0; i < nFiles; ++i)
            {
                //File Length
                uint fileLength = RespBuffer.ReadUInt32();

                //File Name Length
                uint fileNameLength = RespBuffer.ReadUInt32();

                //File Name - dynamic length
                byte[] fileNameArray = RespBuffer.ReadBytes((int)fileNameLength);

                FileInfoList.Add(new FileInfo(fileNameArray, fileLength));
            }

            RespBuffer.Close();
            RespBufferStream.Close();

            return true;
        }

        public override string PrintResponseBuffer()
        {
            StringBuilder sBuilder = new StringBuilder();

            if (FileInfoList != null)
            {
                foreach (IFileInfo file in FileInfoList)
                {
                    sBuilder.AppendFormat("File Name: {0} FileLen: {1}", file.ReadableFileName, file.FileLength);
                    sBuilder.AppendLine();
                }
            }
            else
            {
                sBuilder.AppendLine("No file information found");
            }

            return sBuilder.ToString();
        }
    }

    public class CMDGetFilePart : BaseACPHCommand
    {
        /// <summary>
        /// Together these describe one chunk: which file, where the chunk starts, and the largest
        /// size allowed per response.
        /// </summary>
        private IFileInfo m_FileInfo;
        private uint m_FilePartOffset;
        private uint m_MaxBufferSize;

        public byte[] FilePart
        {
            get;
            private set;
        }

        public CMDGetFilePart(IFileInfo fileInfo, uint FilePartOffset, uint MaxBufferSize) : base(TargetCommands.CMD_GET_FILE_DATA)
        {
            m_FileInfo = fileInfo;
            m_FilePartOffset = FilePartOffset;
            m_MaxBufferSize = MaxBufferSize;
        }

        protected override bool ConstructCommandPayload()
        {
            //File Seek Position: 4Bytes
            //File Read Length: 4Bytes
            //File name Length: 4Bytes
            //File Name buffer: nByes

            uint fileReadLength = m_FileInfo.FileLength - m_FilePartOffset;
            // Requests the rest of the file, but no more than m_MaxBufferSize: FileLength 10000,
            // offset 8192 and max 4096 give 1808. An offset past FileLength wraps the unsigned
            // subtraction to a large value, so the cap then yields m_MaxBufferSize.
            fileReadLength = (fileReadLength > m_MaxBufferSize) ? m_MaxBufferSize : fileReadLength;

            MemoryStream CmdBufferStream = new MemoryStream();
            BinaryWriter CmdBuffer = new BinaryWriter(CmdBufferStream);

            CmdBuffer.Write(m_FilePartOffset);
            CmdBuffer.Write(fileReadLength);
            // For a FileInfo, the raw name bytes received from CMDGetFileInfo are sent back
            // unchanged, prefixed by their array length. The decoded PhoneFilePath is not what is
            // sent.
            CmdBuffer.Write(m_FileInfo.FileName.Length);
            CmdBuffer.Write(m_FileInfo.FileName);

            CmdBuffer.Flush();
            CmdBufferStream.Flush();

            CommandPayload = CmdBufferStream.ToArray();
            return true;
        }

        protected override bool ParseResponsePayload()
        {
            if ((CommandResult == false) || (m_respPayload == null))
            {
                return false;
            }

            // FilePart is the response array itself, not a copy. On failure it keeps its previous
            // value.
            FilePart = m_respPayload;
            return true;
        }
    }

    /// <summary>
    /// Turns raw name bytes from a file-list response into a path and a display name, and keeps the
    /// raw bytes for later requests.
    /// </summary>
    internal class FileInfo : IFileInfo
    {
        public FileInfo(byte[] FileNameArray, uint fileLen)
        {
            FileName = FileNameArray;
            FileLength = fileLen;
            // ASCII decoding is tried first, and NULs are stripped after each decode. UTF-16 names
            // made only of ASCII characters also pass here, because each second byte decodes to a
            // NUL that the Replace removes.
            string tempFileName = Encoding.ASCII.GetString(FileNameArray);
            tempFileName = tempFileName.Replace("\0", string.Empty);
            if (!tempFileName.EndsWith(".acdb", StringComparison.OrdinalIgnoreCase)
                && !tempFileName.EndsWith(".qwsp", StringComparison.OrdinalIgnoreCase))
            {
                //Check if this is a unicode string
                tempFileName = Encoding.Unicode.GetString(FileNameArray);
                tempFileName = tempFileName.Replace("\0", string.Empty);
                if (!tempFileName.EndsWith(".acdb", StringComparison.OrdinalIgnoreCase)
                    && !tempFileName.EndsWith(".qwsp", StringComparison.OrdinalIgnoreCase))
                {
                    Logger.Instance.Log(LogMsgTypes.Warning, "TC_Online", "Unrecognized file extention found!!");
                }

            }

            PhoneFilePath = tempFileName;
            // ReadableFileName is the last path segment of PhoneFilePath, and it is the name that
            // CMDGetFileInfo.PrintResponseBuffer shows.
            ReadableFileName = Path.GetFileName(PhoneFilePath);
            if (ReadableFileName.EndsWith("\0"))
            {
                ReadableFileName = ReadableFileName.Remove(ReadableFileName.IndexOf("\0"));
            }
        }
        public byte[] FileName
        {
            get;
            private set;
        }

        public string ReadableFileName
        {
            get;
            private set;
        }

        public uint FileLength
        {
            get;
            private set;
        }

        public string TempFilePath
        {
            get;
            set;
        }

        public string PhoneFilePath
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// Gets a single element calibration data. Only valid for ONLINE tables
    /// </summary>
    public class CMDGetACDBDataOnline : BaseACPHCommand
    {
        public uint TableID
        {
            get;
            internal set;
        }
     
        public uint[] RawIDs
        {
            get;
            internal set;
        }

        public byte[] PIDData
        {
            get;
            internal set;
        }

        /// <summary>
        /// Constructs the GetCalDataOnline Command
        /// </summary>
        public CMDGetACDBDataOnline(uint tableID, uint[] rawIDs) : base(TargetCommands.CMD_GET_ONLINE_DATA)
        {
            TableID = tableID;
            // The ID array is copied, so later changes to the caller's array do not alter the
            // request. A null array throws NullReferenceException.
            RawIDs = new uint[rawIDs.Length];
            Array.Copy(rawIDs, RawIDs, rawIDs.Length);
        }

        /// <summary>
        /// The payload is TableID followed by each raw ID, four bytes each, with no count field, so
        /// two IDs give 12 bytes.
        /// </summary>
        protected override bool ConstructCommandPayload()
        {
            MemoryStream CmdBufferStream = new MemoryStream();
            BinaryWriter CmdBuffer = new BinaryWriter(CmdBufferStream);

            CmdBuffer.Write(TableID);

            foreach (uint rid in RawIDs)
            {
                CmdBuffer.Write(rid);
            }

            CmdBuffer.Flush();
            CmdBufferStream.Flush();

            CommandPayload = CmdBufferStream.ToArray();
            return true;
        }

        protected override bool ParseResponsePayload()
        {
            if ((CommandResult == false) || (m_respPayload == null))
            {
                return false;
            }

            // The response is copied, so PIDData does not share its array with m_respPayload.
            PIDData = new byte[m_respPayload.Length];
            Array.Copy(m_respPayload, PIDData, m_respPayload.Length);
            return true;
        }

        public override string PrintResponseBuffer()
        {
            StringBuilder strBuf = new StringBuilder();

            strBuf.AppendFormat("[Table ID: 0x{0:X}] [", TableID);
            foreach (uint RawID in RawIDs)
            {
                strBuf.AppendFormat(" 0x{0:X},", RawID);
            }
            strBuf.AppendLine("]");

            // The response bytes are shown as ASCII text, so any byte above 0x7F appears as '?'.
            if (m_respPayload != null)
            {
                string responsePID = ASCIIEncoding.ASCII.GetString(m_respPayload);
                strBuf.AppendLine("[PID data: " + responsePID + " ]");
            }
            else
            {
                strBuf.AppendLine("[PID data: -null- ]");
            }

            return (strBuf.ToString());
        }
    }

    /// <summary>
    /// Sets a single element calibration data. Only valid for ONLINE tables
    /// </summary>
    public class CMDSetACDBDataOnline : BaseACPHCommand
    {
        public uint TableID
        {
            get;
            internal set;
        }

        public uint[] RawIDs
        {
            get;
            internal set;
        }

        public byte[] PIDData
        {
            get;
            internal set;
        }

        /// <summary>
        /// Constructs the SetCalDataOnline Command
        /// </summary>
        public CMDSetACDBDataOnline(uint tableID, uint[] rawIDs, byte[] PIDdata) : base(TargetCommands.CMD_SET_ONLINE_DATA)
        {
            TableID = tableID;

            // Both arrays are copied, so a null for either one throws, and later changes by the
            // caller have no effect.
            RawIDs = new uint[rawIDs.Length];
            Array.Copy(rawIDs, RawIDs, rawIDs.Length);

            PIDData = new byte[PIDdata.Length];
            Array.Copy(PIDdata, PIDData, PIDdata.Length);
        }

        protected override bool ConstructCommandPayload()
        {
            MemoryStream CmdBufferStream = new MemoryStream();
            BinaryWriter CmdBuffer = new BinaryWriter(CmdBufferStream);

            CmdBuffer.Write(TableID);

            foreach (uint rid in RawIDs)
            {
                CmdBuffer.Write(rid);
            }

            // PID data follows the IDs with no length field, so 2 IDs and 6 data bytes give 4 + 8
            // + 6 = 18 bytes.
            CmdBuffer.Write(PIDData);

            CmdBuffer.Flush();
            CmdBufferStream.Flush();

            CommandPayload = CmdBufferStream.ToArray();
            return true;
        }

        /// <summary>
        /// No response parser is overridden in this class, so this prints whatever m_respPayload
        /// holds, decoded as ASCII.
        /// </summary>
        public override string PrintResponseBuffer()
        {
            StringBuilder strBuf = new StringBuilder();

            strBuf.AppendFormat("[Table ID: 0x{0:X}] [", TableID);
            foreach (uint RawID in RawIDs)
            {
                strBuf.AppendFormat(" 0x{0:X},", RawID);
            }
            strBuf.AppendLine("]");

            if (m_respPayload != null)
            {
                string responsePID = ASCIIEncoding.ASCII.GetString(m_respPayload);
                strBuf.AppendLine("[PID data: " + responsePID + " ]");
            }
            else
            {
                strBuf.AppendLine("[PID data: -null- ]");
            }

            return (strBuf.ToString());
        }
    }

    /// <summary>
    /// Get count of calibration data entries in Heap (used to store RTC data)
    /// </summary>
    public class CMDGetTableHeapEntriesCount : BaseACPHCommand
    {
        public uint TableHeapEntriesCount
        {
            get;
            internal set;
        }

        public uint TableID
        {
            get;
            set;
        }

        public CMDGetTableHeapEntriesCount(uint tableID) : base(TargetCommands.CMD_GET_NO_OF_TBL_ENTRIES_ON_HEAP)
        {
            TableID = tableID;
        }

        /// <summary>
        /// The payload is the 4-byte TableID; the parser takes the response's first four bytes as
        /// TableHeapEntriesCount.
        /// </summary>
        protected override bool ConstructCommandPayload()
        {
            MemoryStream CmdBufferStream = new MemoryStream();
            BinaryWriter CmdBuffer = new BinaryWriter(CmdBufferStream);

            CmdBuffer.Write(TableID);

            CmdBuffer.Flush();
            CmdBufferStream.Flush();

            CommandPayload = CmdBufferStream.ToArray();
            return true;
        }

        protected override bool ParseResponsePayload()
        {
            if ((CommandResult == false) || (m_respPayload == null))
            {
                return false;
            }

            MemoryStream RespBufferStream = new MemoryStream(m_respPayload);
            BinaryReader RespBuffer = new BinaryReader(RespBufferStream);

            TableHeapEntriesCount = RespBuffer.ReadUInt32();

            RespBuffer.Close();
            RespBufferStream.Close();
            return true;
        }
    }

    /// <summary>
    /// Gets the calibration data entries present in Heap
    /// </summary>
    public class CMDGetTableHeapEntries : BaseACPHCommand
    {
        public uint ReceivedHeapEntriesCount
        {
            get;
            internal set;
        }

        public uint HeapEntriesStartPosition
        {
            get;
            internal set;
        }

        public List<uint> HeapEntriesReceived
        {
            get;
            internal set;
        }

        public uint TableID
        {
            get;
            set;
        }


        /// <summary>
        /// The entries list is created once, here, so every parse on this instance appends to it
        /// rather than replacing it.
        /// </summary>
        public CMDGetTableHeapEntries(uint tableID, uint entiriesStartPos) : base(TargetCommands.CMD_GET_TBL_ENTRIES_ON_HEAP)
        {
            TableID = tableID;
            HeapEntriesStartPosition = entiriesStartPos;
            HeapEntriesReceived = new List<uint>();
        }

        /// <summary>
        /// Sends TableID then the start position, 8 bytes in total.
        /// </summary>
        protected override bool ConstructCommandPayload()
        {
            MemoryStream CmdBufferStream = new MemoryStream();
            BinaryWriter CmdBuffer = new BinaryWriter(CmdBufferStream);

            CmdBuffer.Write(TableID);
            CmdBuffer.Write(HeapEntriesStartPosition);

            CmdBuffer.Flush();
            CmdBufferStream.Flush();

            CommandPayload = CmdBufferStream.ToArray();
            return true;
        }

       

        protected override bool ParseResponsePayload()
        {
            if ((CommandResult == false) || (m_respPayload == null))
            {
                return false;
            }

            MemoryStream RespBufferStream = new MemoryStream(m_respPayload);
            BinaryReader RespBuffer = new BinaryReader(RespBufferStream);

            // The leading count is stored as received and is never checked against how many values
            // follow. The loop reads every remaining 4-byte value into HeapEntriesReceived.
            ReceivedHeapEntriesCount = RespBuffer.ReadUInt32();

            while (RespBuffer.BaseStream.Position < RespBuffer.BaseStream.Length)
            {
                try
                {
                    HeapEntriesReceived.Add(RespBuffer.ReadUInt32());
                }
                catch (EndOfStreamException)
                {
                    // A trailing fragment shorter than four bytes raises this exception. It is
                    // caught and logged here instead of ending the parse with an error.
                    string errMsg = string.Format("[CMD: 0x{0:X}] Unexpected end of response buffer", this.CommandID);
                    Logger.Instance.Log(LogMsgTypes.Error, TCLogTag, errMsg);
                }
            }

            RespBuffer.Close();
            RespBufferStream.Close();
            return true;
        }   
    }

    /// <summary>
    /// Checks whether persistence is supported on the target
    /// </summary>
    public class CMDPersistenceSupport : BaseACPHCommand
    {
        public bool IsSupported
        {
            get;
            internal set;
        }
        public CMDPersistenceSupport() : base(TargetCommands.CMD_IS_PERSISTENCE_SUPPORTED)
        {
            IsSupported = false;
        }

        protected override bool ParseResponsePayload()
        {
            if ((CommandResult == false) || (m_respPayload == null))
            {
                return false;
            }

            MemoryStream RespBufferStream = new MemoryStream(m_respPayload);
            BinaryReader RespBuffer = new BinaryReader(RespBufferStream);

            uint Supported = RespBuffer.ReadUInt32();
            // Only exactly 1 counts as supported; 0, 2 or any other value gives false. A failed or
            // empty response also leaves the constructor's false.
            IsSupported = (Supported == 0x01) ? true : false;

            RespBuffer.Close();
            RespBufferStream.Close();
            return true;
        }
    }

    // deletes all delta files
    public class CMDDeleteDeltaFiles : BaseACPHCommand
    {
        /// <summary>
        /// Sends only the command ID, since no payload or response parsing is overridden.
        /// </summary>
        public CMDDeleteDeltaFiles() : base(TargetCommands.CMD_DELETE_DELTA_ACDB_FILES)
        {
        }
    }



    /// <summary>
    /// Gets the DSP RTC Version Services using this command
    /// </summary>
    public class CMDDSPRTCVersion : BaseACPHCommand
    {
        public uint Major
        {
            get;
            private set;
        }

        public uint Minor
        {
            get;
            private set;
        }

        /// <summary>
        /// Constructs the DSP RTC Version command
        /// </summary>
        public CMDDSPRTCVersion() : base(TargetCommands.CMD_GET_DSP_RTC_VERSION)
        {
            // These 1.0 defaults remain when the response fails or is not exactly 8 bytes long,
            // and PrintResponseBuffer reports them as the fallback.
            Major = 0x01;
            Minor = 0x00;
        }

        protected override bool ParseResponsePayload()
        {
            if ((CommandResult == false) || (ResponsePayload == null))
            {
                return false;
            }

            if (m_respPayload.Length == 0x8)
            {
                //uint * uint;  ==> 2 * 4 = 8 bytes
                MemoryStream RespBufferStream = new MemoryStream(m_respPayload);
                BinaryReader RespBuffer = new BinaryReader(RespBufferStream);

                Major = RespBuffer.ReadUInt32();
                Minor = RespBuffer.ReadUInt32();

                RespBuffer.Close();
                RespBufferStream.Close();
                return true; ;
            }

            string errMsg = string.Format("Error: Unexpected response buffer size received. Expected: 0x8. Received: 0x{0:X} .", m_respPayload.Length);
            // Unlike the other commands here, this logs with its own tag and an explicit log level
            // rather than with TCLogTag.
            Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, "ADIERTC", errMsg);
            return false;
        }

        /// <summary>
        /// Prepares a string for the received response buffer that could be printed to the console
        /// </summary>
        /// <returns>string to be printed</returns>
        public override string PrintResponseBuffer()
        {
            StringBuilder sBuilder = new StringBuilder();
            if (CommandResult == true)
            {
                sBuilder.AppendFormat("DSP RTC Version Info received. [Major: {0}] [Minor: {1}]", Major, Minor);
                sBuilder.AppendLine();
            }
            else
            {
                sBuilder.AppendFormat("Command failed with error code: 0x{0:X}. Defaulting to: Major: {1} Minor: {2}", ResultCode, Major, Minor);
                sBuilder.AppendLine();
            }

            return sBuilder.ToString();
        }
    }
}
