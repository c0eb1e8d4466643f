/*
 * Replays a recorded session from binary capture files so that a simulated connection can answer
 * requests and stream log packets. The manager scans a directory tree for .bin files whose first
 * eight bytes read "PHCOMLOG". It hands the first matching file that parses to
 * RTCBinFile.ParseFile and forwards that file's log packets through its own event. RTCBinFile
 * loads command records into a map from the MD5 hash of each request to the distinct responses
 * recorded for it, and loads log records into per-log-code lists that carry the gap between
 * packets. Requests are answered by hashing the request bytes. Log replay runs one thread per log
 * code, and each thread is stopped through its AutoResetEvent, kept in a map that is locked on
 * every access.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using obviro.mm.avt.Diagnostics.Logging;
using System.Text;
using System.Threading;

namespace obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin.Simulation
{
    /// <summary>
    /// InitRTCSimulation must succeed before GetResponseBuffer answers anything. The start, stop
    /// and close methods call straight into the parsed file.
    /// </summary>
    public class RTCSimulationFileManger
    {
        /// <summary>
        /// Raised from the replay threads with each recorded log packet as its time comes.
        /// </summary>
        public event EventHandler<RTCBinFile.RTMLogPacket> OnLogpacketReceived;

        /// <summary>
        /// Root directory that InitRTCSimulation searches recursively for capture files; it is set
        /// only in the constructor.
        /// </summary>
        private string m_strConnectedSimDLLPath;
        /// <summary>
        /// Paths whose signature matched during the last InitRTCSimulation; each call clears the
        /// list first.
        /// </summary>
        private List<string> m_lstSimDLLPaths;
        /// <summary>
        /// The one parsed file used for responses and log replay; it stays null until some file
        /// parses.
        /// </summary>
        private RTCBinFile m_RTCBinFile;

        public RTCSimulationFileManger(string strConnectedSimDLLDirPath)
        {
            m_strConnectedSimDLLPath = strConnectedSimDLLDirPath;
        }

        /// <summary>
        /// Works in two passes: the first checks each file's eight-byte signature, and the second
        /// parses the matching files in order until one yields an instance. Returns false when no
        /// file matches, or when opening or reading any .bin file in the first pass throws, which
        /// ends the scan at that file.
        /// </summary>
        public bool InitRTCSimulation()
        {
            if (m_lstSimDLLPaths == null)
                m_lstSimDLLPaths = new List<string>();

            m_lstSimDLLPaths.Clear();

            // A missing directory throws from this call, which sits outside the try block below,
            // so the exception reaches the caller.
            string[] binFilePaths = Directory.GetFiles(m_strConnectedSimDLLPath, "*.bin", SearchOption.AllDirectories);
            foreach (var binFile in binFilePaths)
            {
                try
                {
                    BinaryReader BStreamReader = new BinaryReader(new FileStream(binFile, FileMode.Open,
                        FileAccess.Read, FileShare.Read));
                    // For a file shorter than eight bytes, ReadBytes returns fewer bytes, so the
                    // comparison fails and the file is only logged.
                    byte[] fileSig = BStreamReader.ReadBytes(8);
                    string sigStr = Encoding.ASCII.GetString(fileSig);
                    if (sigStr == "PHCOMLOG")
                    {
                        m_lstSimDLLPaths.Add(binFile);
                    }
                    else
                    {
                        Logger.Instance.Log(LogMsgTypes.Information, "TargetSimulator",
                            "Invalid RTC Simulation file found: " + binFile);
                    }
                    BStreamReader.Close();
                }
                catch (Exception ex)
                {
                    Logger.Instance.LogEx(LogMsgTypes.Information, "TargetSimulator",
                        "Exception while accessing RTC simulation file " + binFile, ex.Message + "\r\n" + ex.StackTrace);
                    return false;
                }
            }

            if (m_lstSimDLLPaths.Count() > 0)
            {
                foreach (var binFilePath in m_lstSimDLLPaths)
                {
                    var parsedRTCBin = RTCBinFile.ParseFile(binFilePath);
                    if (parsedRTCBin != null)
                    {
                        m_RTCBinFile = parsedRTCBin;
                        // Relays packets raised on the parsed file's replay threads, with the
                        // manager as sender, so that callers subscribe only to the manager.
                        m_RTCBinFile.OnLogPacket += (sender, logPkt) =>
                        {
                            if (OnLogpacketReceived != null)
                                OnLogpacketReceived(this, logPkt);
                        };
                        // Only the first file that parses is used; any later matching files are
                        // not loaded.
                        break;
                    }
                }
                return true; // As we have atleast identified valid bin files, return true..
            }
            return false;
        }

        /// <summary>
        /// Returns null when no file was parsed or when the request was never recorded. Callers
        /// treat null as meaning there is no recorded answer.
        /// </summary>
        public byte[] GetResponseBuffer(byte[] reqBuffer)
        {
            if (m_RTCBinFile != null)
            {
                return m_RTCBinFile.GetResponse(reqBuffer);
            }
            return null;
        }

        /// <summary>
        /// Returns false when the parsed file holds no packets for this log code. A code that is
        /// already being replayed counts as started.
        /// </summary>
        public bool StartRTMSimulation(Int16 logCodeEx)
        {
            if (!m_RTCBinFile.StartRTMSimulation(logCodeEx))
                return false;
            return true;
        }

        /// <summary>
        /// Returns true whether or not a replay was running for the code.
        /// </summary>
        public bool StopRTMSimulation(Int16 logCodeEx)
        {
            m_RTCBinFile.StopRTMSimulation(logCodeEx);
            return true;
        }

        public void CloseAllSimulationThreads()
        {
            m_RTCBinFile.CloseAllSimulationThreads();
        }
    }

    /// <summary>
    /// In-memory form of one capture file. Recorded command exchanges are looked up by request
    /// hash, and recorded log packets are replayed on timed threads per log code.
    /// </summary>
    public class RTCBinFile
    {
        public string FilePath { get; internal set; }
        public DateTime CreationDate { get; internal set; }
        public UInt16 MajorVersion { get; internal set; }
        public UInt16 MinorVersion { get; internal set; }

        /// <summary>
        /// Each key is the MD5 of the full request buffer, taken as a Guid. Each value collects the
        /// distinct responses seen for that request.
        /// </summary>
        private Dictionary<Guid, ACPHRespBufList> m_ACPHCMDBufMap;
        /// <summary>
        /// Packets grouped by log code in file order, each carrying its wait after the previous
        /// packet with the same code.
        /// </summary>
        private Dictionary<Int16, RTMLogPktList> m_RTMLogCodePktMap;
        /// <summary>
        /// Holds one stop event per running replay thread. The map also serves as the lock for
        /// starting, stopping and thread lookup.
        /// </summary>
        Dictionary<Int16, AutoResetEvent> m_RTMSimThreadStopEventMap;

        /// <summary>
        /// Raised by the replay thread of a log code with each packet it replays.
        /// </summary>
        public event EventHandler<RTMLogPacket> OnLogPacket;

        public List<RTMLogPktList> LogPacketsList()
        {
            if (m_RTMLogCodePktMap == null)
            {
                return new List<RTMLogPktList>();
            }
            return m_RTMLogCodePktMap.Values.ToList();
        }

        public List<ACPHRespBufList> ACPHCommandBufferList()
        {
            if (m_ACPHCMDBufMap == null)
            {
                return new List<ACPHRespBufList>();
            }
            return m_ACPHCMDBufMap.Values.ToList();
        }

        /// <summary>
        /// Private, so instances come only from ParseFile.
        /// </summary>
        private RTCBinFile()
        {
            m_ACPHCMDBufMap = new Dictionary<Guid, ACPHRespBufList>();
            m_RTMLogCodePktMap = new Dictionary<Int16, RTMLogPktList>();
            m_RTMSimThreadStopEventMap = new Dictionary<Int16, AutoResetEvent>();
        }

        /// <summary>
        /// Returns null when the signature does not match. For any version other than 1.0 it
        /// returns an instance with no records, on which GetResponse returns null and
        /// StartRTMSimulation returns false. Exceptions from opening the file reach the caller.
        /// </summary>
        public static RTCBinFile ParseFile(string strRTCBinFilePath)
        {
            RTCBinFile retRTCBinInstance = null;
            BinaryReader BStreamReader = new BinaryReader(new FileStream(strRTCBinFilePath, FileMode.Open, FileAccess.Read, FileShare.Read));

            byte[] fileSig = BStreamReader.ReadBytes(8);
            string sigStr = Encoding.ASCII.GetString(fileSig);
            if (sigStr == "PHCOMLOG")
            {
                retRTCBinInstance = new RTCBinFile();
                retRTCBinInstance.FilePath = strRTCBinFilePath;

                // Header: an eight-byte signature, then a UInt16 major and a UInt16 minor version,
                // both read little-endian by BinaryReader.
                retRTCBinInstance.MajorVersion = BStreamReader.ReadUInt16();
                retRTCBinInstance.MinorVersion = BStreamReader.ReadUInt16();
                if ((retRTCBinInstance.MajorVersion == 1) && (retRTCBinInstance.MinorVersion == 0))
                {
                    RTCBinFile.ParseVersion0100(ref retRTCBinInstance, ref BStreamReader);
                }
            }
            else
            {
                Logger.Instance.Log(LogMsgTypes.Information,
                    "RTCSimulator", "Invalid RTC Simulation file found: " + strRTCBinFilePath);
            }
            BStreamReader.Close();
            return retRTCBinInstance;
        }

        /// <summary>
        /// Reads records until the end of the stream, an ENDOFLOG record or a read error, and
        /// closes the reader on each of these exits. Each record begins with an eight-byte ASCII
        /// signature.
        /// </summary>
        private static void ParseVersion0100(ref RTCBinFile rtcBin, ref BinaryReader br)
        {
            #region Logic
            // The creation time is stored in DateTime.ToBinary form and decoded here with
            // FromBinary.
            Int64 creationDateBin = br.ReadInt64();
            rtcBin.CreationDate = DateTime.FromBinary(creationDateBin);

            while (br.BaseStream.Position != br.BaseStream.Length)
            {
                try
                {
                    byte[] recordSig = br.ReadBytes(8);
                    string recordSigStr = Encoding.ASCII.GetString(recordSig);
                    // CMDBUF01 layout: an Int64 timestamp, an Int32 request length, the request
                    // bytes, an Int32 response length, then the response bytes.
                    if (recordSigStr == "CMDBUF01")
                    {
                        Int64 cmdBufTimeStampBin = br.ReadInt64();

                        Int32 reqBufLen = br.ReadInt32();
                        // A command record whose request length is zero or negative is not added.
                        if (reqBufLen > 0)
                        {
                            byte[] resBuf = br.ReadBytes(reqBufLen);

                            Int32 resBufLen = br.ReadInt32();
                            byte[] resBuff = null;
                            if (reqBufLen > 0)
                            {
                                resBuff = br.ReadBytes(resBufLen);
                            }
                            ACPHCMDBufs cmdRespBuf = new ACPHCMDBufs(resBuf, resBuff, cmdBufTimeStampBin);
                            rtcBin.AddACPHCMDBuf(cmdRespBuf);
                        }
                    }
                    else if (recordSigStr == "RTMLOG01")
                    {
                        // RTMLOG01 layout: an Int64 timestamp, an Int16 log code, an Int32 payload
                        // length, then the payload bytes. A zero length leaves the payload null,
                        // but the packet is still kept.
                        Int64 logPktTimeStampBin = br.ReadInt64();

                        Int16 logCode = br.ReadInt16();

                        Int32 logPayloadLen = br.ReadInt32();
                        byte[] logBuf = null;
                        if (logPayloadLen > 0)
                        {

                            logBuf = br.ReadBytes(logPayloadLen);
                        }
                        RTCBinFile.RTMLogPacket logPktObj = new RTCBinFile.RTMLogPacket(logCode, logBuf, logPktTimeStampBin);
                        rtcBin.AddRTMLogPacket(logPktObj);
                    }
                    else if (recordSigStr == "ENDOFLOG")
                    {
                        Logger.Instance.Log(LogMsgTypes.Information, "RTCSimulator", "Completed parsing file.");
                        break;
                    }
                    else
                    {
                        // An unknown signature is only logged, and the loop goes on to read the
                        // next eight bytes as a signature.
                        Logger.Instance.Log(LogMsgTypes.Information,
                            "RTCSimulator", "Uknown signature found: " + recordSigStr);
                    }
                }
                catch (Exception ex)
                {
                    // A truncated record makes ReadInt64, ReadInt16 or ReadInt32 throw, as does an
                    // ACPHCMDBufs constructor given a short request. Records added before the
                    // failure stay in the instance.
                    Logger.Instance.LogEx(LogMsgTypes.Error,
                        "RTCSimulator", "Error while parsing bin file: " + rtcBin.FilePath, ex.Message + "\r\n" + ex.StackTrace);
                    br.Close();
                    break;
                }
            }
            br.Close();
            #endregion logic
        }

        /// <summary>
        /// Groups each record under its request hash. AddRespBuf drops a response identical to one
        /// already stored, so repeated identical exchanges keep a single entry.
        /// </summary>
        private void AddACPHCMDBuf(ACPHCMDBufs cmdBufRec)
        {
            #region Logic

            ACPHRespBufList respBufList;
            if (!m_ACPHCMDBufMap.TryGetValue(cmdBufRec.ReqBufHash, out respBufList))
            {
                respBufList = new ACPHRespBufList();
                respBufList.AddRespBuf(cmdBufRec);
                m_ACPHCMDBufMap.Add(cmdBufRec.ReqBufHash, respBufList);
            }
            else
            {
                respBufList.AddRespBuf(cmdBufRec);
            }
            #endregion Logic
        }

        /// <summary>
        /// Appending through AddRTMLogPkt is what sets each packet's WaitTime, so packets must be
        /// added in file order.
        /// </summary>
        private void AddRTMLogPacket(RTMLogPacket rtmLogPkt)
        {
            #region Logic
            RTMLogPktList logPktList;
            if (!m_RTMLogCodePktMap.TryGetValue(rtmLogPkt.LogCode, out logPktList))
            {
                logPktList = new RTMLogPktList();
                logPktList.AddRTMLogPkt(rtmLogPkt);

                m_RTMLogCodePktMap.Add(rtmLogPkt.LogCode, logPktList);
            }
            else
            {
                logPktList.AddRTMLogPkt(rtmLogPkt);
            }
            #endregion Logic
        }


        public byte[] GetResponse(byte[] reqBuf)
        {
            // Uses the same shared MD5 instance as ACPHCMDBufs, so a match needs a byte-for-byte
            // identical request, including the command ID and length prefix. Repeated calls cycle
            // through the recorded responses.
            var reqBufHash = new Guid(ACPHCMDBufs.Md5CryptoServiceObj.ComputeHash(reqBuf));
            ACPHRespBufList respBufs;
            if (m_ACPHCMDBufMap.TryGetValue(reqBufHash, out respBufs))
            {
                return respBufs.GetRespBuf();
            }
            return null;
        }

        public bool StartRTMSimulation(Int16 logCodeEx)
        {
            if (!m_RTMLogCodePktMap.ContainsKey(logCodeEx))
                return false;

            // The stop event is registered under the lock before the thread starts, because the
            // thread looks it up and returns at once if the entry is missing.
            AutoResetEvent rtmSimStopEvent = new AutoResetEvent(false);
            lock (m_RTMSimThreadStopEventMap)
            {
                if (m_RTMSimThreadStopEventMap.ContainsKey(logCodeEx))
                    return true; // Done. don't add multiple thread for RTM sim for same log code...
                else
                    m_RTMSimThreadStopEventMap.Add(logCodeEx, rtmSimStopEvent);
            }

            var rtmThread = new Thread(new ParameterizedThreadStart(RTMSimulationThreadFunc));
            // The log code is passed boxed as an Int16, which the thread function checks before
            // unboxing.
            rtmThread.Start(logCodeEx);

            return true;
        }

        /// <summary>
        /// Waits each packet's gap from the one before it and loops back to the first packet at the
        /// end, until the stop event is set. Each packet is handed on through OnLogPacket.
        /// </summary>
        void RTMSimulationThreadFunc(object shortLogCode)
        {
            if (shortLogCode is Int16)
            {
                Int16 logCodeEx = (Int16)shortLogCode;
                AutoResetEvent stopEvent;
                lock (m_RTMSimThreadStopEventMap)
                {
                    if (!m_RTMSimThreadStopEventMap.TryGetValue(logCodeEx, out stopEvent))
                        return;
                }
                // The packet list is read without the lock. It is filled only while ParseFile
                // runs.
                var rtmPktList = m_RTMLogCodePktMap[logCodeEx];
                var rtmPkts = rtmPktList.GetRTMPacketList();
                var rtmPktsEnum = rtmPkts.GetEnumerator();
                bool bCanGetNext = rtmPktsEnum.MoveNext();
                while (bCanGetNext)
                {
                    // WaitOne returns true when StopRTMSimulation or CloseAllSimulationThreads
                    // sets the event before the wait elapses. The thread then ends without raising
                    // the pending packet.
                    if (stopEvent.WaitOne(rtmPktsEnum.Current.WaitTime))
                        break;
                    if (OnLogPacket != null)
                        OnLogPacket(this, rtmPktsEnum.Current);
                    bCanGetNext = rtmPktsEnum.MoveNext();
                    if (!bCanGetNext)
                    {
                        // Reset restarts the list enumerator at the first packet. Since the first
                        // packet's wait is zero, the next pass begins right after the last packet.
                        rtmPktsEnum.Reset();
                        bCanGetNext = rtmPktsEnum.MoveNext();
                    }
                }
            }
        }

        /// <summary>
        /// Signals the thread and removes its entry; a thread that finds no entry ends at once.
        /// </summary>
        public bool StopRTMSimulation(Int16 logCodeEx)
        {
            lock (m_RTMSimThreadStopEventMap)
            {
                if (m_RTMSimThreadStopEventMap.ContainsKey(logCodeEx))
                {
                    m_RTMSimThreadStopEventMap[logCodeEx].Set();
                    m_RTMSimThreadStopEventMap.Remove(logCodeEx);
                }
            }
            return true;
        }

        /// <summary>
        /// Sets every registered stop event under the lock; each running thread ends at its next
        /// wait.
        /// </summary>
        public void CloseAllSimulationThreads()
        {
            lock (m_RTMSimThreadStopEventMap)
            {
                foreach (var item in m_RTMSimThreadStopEventMap)
                {
                    item.Value.Set();
                }
            }
        }

        public class RTMLogPktList
        {
            /// <summary>
            /// Timestamp of the most recently added packet, used to compute the gap for the next
            /// one.
            /// </summary>
            DateTime prePktTimeStamp = DateTime.Now;
            private List<RTMLogPacket> m_RTMLogPktList;

            public RTMLogPktList()
            {
                m_RTMLogPktList = new List<RTMLogPacket>();
            }

            public void AddRTMLogPkt(RTMLogPacket logPkt)
            {
                if (m_RTMLogPktList.Count == 0)
                {
                    // Example: packets stamped 10.0 s, 10.5 s and 12.0 s get waits of 0, 0.5 and
                    // 1.5 s, and the replay thread raises them at those offsets.
                    logPkt.WaitTime = new TimeSpan(0);
                    prePktTimeStamp = logPkt.TimeStamp;
                }
                else
                {
                    logPkt.WaitTime = logPkt.TimeStamp - prePktTimeStamp;
                    prePktTimeStamp = logPkt.TimeStamp;
                }
                m_RTMLogPktList.Add(logPkt);
            }

            public IEnumerable<RTMLogPacket> GetRTMPacketList()
            {
                return m_RTMLogPktList;
            }
        }

        /// <summary>
        /// Distinct responses recorded for one request, handed out in rotation.
        /// </summary>
        public class ACPHRespBufList
        {
            /// <summary>
            /// Index of the next response to hand out; it wraps to zero after the last entry.
            /// </summary>
            private Int32 currentPos = 0;
            private Dictionary<Guid, ACPHCMDBufs> m_RespHashCMDBufsMap;

            public List<ACPHCMDBufs> ACPHCommandBufferList()
            {
                if (m_RespHashCMDBufsMap == null)
                {
                    return new List<ACPHCMDBufs>();
                }
                return m_RespHashCMDBufsMap.Values.ToList();
            }

            public ACPHRespBufList()
            {
                m_RespHashCMDBufsMap = new Dictionary<Guid, ACPHCMDBufs>();
            }

            public byte[] GetRespBuf()
            {
                byte[] respBuf = null;
                if (m_RespHashCMDBufsMap.Count > 0)
                {
                    // Example: with three stored responses, successive calls return entries 0, 1,
                    // 2, 0, and so on, in the dictionary's enumeration order. With a single
                    // response, that response is returned every time.
                    respBuf = m_RespHashCMDBufsMap.ElementAt(currentPos).Value.ResBuf;
                    currentPos++;
                    if (currentPos >= m_RespHashCMDBufsMap.Count)
                        currentPos = 0;
                }
                return respBuf;
            }

            public void AddRespBuf(ACPHCMDBufs cmdBufRec)
            {
                // Keyed by response hash, so an identical response is dropped, with a note on the
                // console rather than in the logger.
                if (!m_RespHashCMDBufsMap.ContainsKey(cmdBufRec.ResBufHash))
                {
                    m_RespHashCMDBufsMap.Add(cmdBufRec.ResBufHash, cmdBufRec);
                }
                else
                {
                    Console.WriteLine("Ignoring repeated req-resp buf ");
                }
            }
        }

        /// <summary>
        /// One recorded request/response exchange, holding both hashes and the request split into a
        /// command ID and a payload.
        /// </summary>
        public class ACPHCMDBufs
        {
            public DateTime TimeStamp { get; private set; }

            public byte[] ReqBuf { get; private set; }

            public byte[] ResBuf { get; private set; }

            public Guid ReqBufHash { get; private set; }

            public Guid ResBufHash { get; private set; }

            public Int16 ACPHCMD { get; private set; }

            public byte[] ReqPayload { get; private set; }

            public Int32 ErrorCode { get; private set; }

            public byte[] RespPayload { get; private set; }

            public string CommandID
            {
                get
                {
                    // Formats the ID as hexadecimal; for example, 258 gives "0x102".
                    return string.Format("0x{0:X}", ACPHCMD);
                }
            }

            public string CommandName
            {
                get
                {
                    try
                    {
                        TargetCommands command = (TargetCommands)ACPHCMD;
                        return command.ToString();
                    }
                    catch (Exception)
                    {
                        return string.Format("0x{0:X}", ACPHCMD);
                    }
                }
            }

            public string CommandResult
            {
                get
                {
                    if (ErrorCode == 0)
                        return "Success";
                    // Any non-zero code is shown in hexadecimal; for example, 5 gives "Fail
                    // (0x5)".
                    return string.Format("Fail (0x{0:X})", ErrorCode);
                }
            }

            /// <summary>
            /// The request is parsed as an Int16 command ID, then a UInt32 payload length, then the
            /// payload. This is the same layout that the simulated transporter's GetData writes,
            /// which is why the request hashes can match.
            /// </summary>
            public ACPHCMDBufs(byte[] reqBuf, byte[] respBuf, Int64 timeStamp)
            {
                ReqBuf = reqBuf;
                ResBuf = respBuf;
                TimeStamp = DateTime.FromBinary(timeStamp);
                if (reqBuf != null)
                {
                    // The Guid(byte[]) constructor needs exactly 16 bytes, which is the size of an
                    // MD5 hash.
                    ReqBufHash = new Guid(Md5CryptoServiceObj.ComputeHash(reqBuf));
                    var reqMs = new MemoryStream(ReqBuf);
                    BinaryReader reqMsBr = new BinaryReader(reqMs);
                    ACPHCMD = reqMsBr.ReadInt16();
                    Int32 payloadLen = (Int32)reqMsBr.ReadUInt32();
                    if (payloadLen > 0)
                    {
                        ReqPayload = reqMsBr.ReadBytes(payloadLen);
                    }
                    reqMsBr.Close();
                    reqMs.Close();
                }
                if (respBuf != null)
                {
                    ResBufHash = new Guid(Md5CryptoServiceObj.ComputeHash(respBuf));
                    RespPayload = respBuf;
                    // Not planning to parse response right now... Most of time it is BinaryWriter's payload...
                }
            }

            public override string ToString()
            {
                StringBuilder strBldr = new StringBuilder();

                strBldr.AppendFormat(TimeStamp.ToString("[MMddyy HH:mm:ss]"));
                strBldr.AppendLine();
                if (ReqBuf == null)
                    strBldr.AppendFormat("[Request Buffer][- null -]");
                else
                    strBldr.AppendFormat("[Request Buffer][{0}]", BitConverter.ToString(ReqBuf));
                strBldr.AppendLine();
                if (ResBuf == null)
                    strBldr.AppendFormat("[Response Buffer][- null -]");
                else
                    strBldr.AppendFormat("[Response Buffer][{0}]", BitConverter.ToString(ResBuf));
                strBldr.AppendLine();
                strBldr.AppendLine();
                return strBldr.ToString();
            }

            /// <summary>
            /// A single instance is shared by record loading and by GetResponse, so recorded and
            /// live requests are hashed the same way.
            /// </summary>
            public static System.Security.Cryptography.MD5 Md5CryptoServiceObj = new System.Security.Cryptography.MD5CryptoServiceProvider();
        }

        /// <summary>
        /// One recorded log packet with its log code, payload and decoded timestamp.
        /// </summary>
        public class RTMLogPacket
        {
            public DateTime TimeStamp { get; private set; }

            /// <summary>
            /// Publicly settable because RTMLogPktList fills it in when the packet is appended.
            /// </summary>
            public TimeSpan WaitTime { get; set; }

            public byte[] LogPktBuf { get; private set; }

            public Int16 LogCode { get; private set; }

            public RTMLogPacket(Int16 logCode, byte[] logPktBuf, Int64 timeStamp)
            {
                LogCode = logCode;
                LogPktBuf = logPktBuf;
                TimeStamp = DateTime.FromBinary(timeStamp);
            }

            public override string ToString()
            {
                StringBuilder strBldr = new StringBuilder();

                strBldr.AppendFormat(TimeStamp.ToString("[MMddyy HH:mm:ss]"));
                strBldr.AppendLine();
                if (LogPktBuf == null)
                    strBldr.AppendFormat("[LogPktBuf: 0x{0:X}][- null -]", LogCode);
                else
                    strBldr.AppendFormat("[LogPktBuf:0x{0:X}][{1}]", LogCode, BitConverter.ToString(LogPktBuf));
                strBldr.AppendLine();
                return strBldr.ToString();
            }
        }
    }
}
