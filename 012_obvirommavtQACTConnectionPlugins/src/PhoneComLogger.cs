/*
 * Writes command buffers and log packets to a binary file on a background thread. LogCommand and
 * LogLogPkt put timestamped items on a shared queue and signal an event. A worker thread started
 * by the private constructor creates a file named after the current time, writes a header, and
 * then empties the queue each time it is woken, writing each item as a signature, a timestamp and
 * length-prefixed bytes. StopLogging wakes the worker to write a closing signature and clears the
 * shared instance, so the next Instance access starts a new logger and a new file.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Collections.Concurrent;

using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin
{
    internal class PhoneComLogger
    {
        /// <summary>
        /// Each signature is eight ASCII bytes. They mark the file start, each record type and the
        /// file end, so a reader can tell the records apart.
        /// </summary>
        public const string FILE_START_SIG = "PHCOMLOG";
        public const string FILE_END_SIG = "ENDOFLOG";
        public const string CMD_BUF_SIG = "CMDBUF01";
        public const string RTM_LOG_PKT_SIG = "RTMLOG01";

        private static PhoneComLogger m_Instance;

        /// <summary>
        /// Auto-reset, so several enqueues before the worker wakes cause only one wake-up. That is
        /// why the worker empties the whole queue on each wake-up.
        /// </summary>
        AutoResetEvent m_DataQueuedEvent;
        AutoResetEvent m_StopLoggingEvent;


        /// <summary>
        /// Written by caller threads and read by the worker thread; ConcurrentQueue lets both do
        /// this without a lock.
        /// </summary>
        ConcurrentQueue<BaseCMDBufs> m_TBLDataQueue;
        /// <summary>
        /// Set by the worker only after the header is written, so it stays null if the file could
        /// not be created.
        /// </summary>
        string m_strLogFile;

        class BaseCMDBufs
        {
            public long TimeStamp { get; protected set; }
        }

        class ACPHCMDBufs : BaseCMDBufs
        {
            public byte[] ReqBuf { get; private set; }
            public byte[] ResBuf { get; private set; }

            public ACPHCMDBufs(byte[] reqBuf, byte[] respBuf)
            {
                this.ReqBuf = reqBuf;
                this.ResBuf = respBuf;
                // The time is taken when the record is built, not when the worker writes it.
                this.TimeStamp = DateTime.Now.ToBinary();
            }
        }

        class RTMLogPkt : BaseCMDBufs
        {
            public byte[] LogPacket { get; private set; }
            public short LogCode { get; private set; }

            public RTMLogPkt(short logCode, byte[] logPkt)
            {
                this.LogPacket = logPkt;
                this.LogCode = logCode;
                this.TimeStamp = DateTime.Now.ToBinary();
            }
        }

        private PhoneComLogger()
        {
            this.m_TBLDataQueue = new ConcurrentQueue<BaseCMDBufs>();
            m_DataQueuedEvent = new AutoResetEvent(false);
            m_StopLoggingEvent = new AutoResetEvent(false);

            Thread th = new Thread(new ThreadStart(this.QueueMonitorThreadFunc));
            // A background thread does not keep the process alive. If the process exits before
            // StopLogging, the end signature is never written.
            th.IsBackground = true;
            th.Start();
        }

        public static PhoneComLogger Instance
        {
            get
            {
                // Each new instance starts its own worker thread and its own log file.
                if (m_Instance == null)
                {
                    m_Instance = new PhoneComLogger();
                }
                return m_Instance;
            }
        }

        private void QueueMonitorThreadFunc()
        {
            // Header layout is an 8-byte signature, a ushort version, a ushort reserved field and
            // the 8-byte creation time, 20 bytes in all.
            ushort version = 0x0001;
            ushort reserved = 0x0000;
            BinaryWriter bw;
            DateTime dt;
            string strLogFileName;
            byte[] currentTime;
            try
            {
                dt = DateTime.Now;
                strLogFileName = string.Format(@"PhoneCom_{0}.bin",
                    dt.ToString("MMddyyyy_HHmmss"));
                // The relative name puts the file in the current directory. CreateNew throws
                // IOException if the name already exists, for example when two loggers start in
                // the same second, and the worker then logs the error and exits.
                bw = new BinaryWriter(new FileStream(strLogFileName,
                    FileMode.CreateNew, FileAccess.Write, FileShare.Read));

                bw.Write(Encoding.ASCII.GetBytes(FILE_START_SIG));
                bw.Write(version);
                bw.Write(reserved);
                bw.Write(dt.ToBinary());

                m_strLogFile = strLogFileName;
            }
            catch (UnauthorizedAccessException e)
            {
                Logger.Instance.LogEx(LogMsgTypes.Error, "PHCOM",
                    "Failed to Create file.", e.Message, Logger.Instance.MainLogControlId);
                return;
            }
            catch (IOException e)
            {
                Logger.Instance.LogEx(LogMsgTypes.Error, "PHCOM",
                    "Failed to Create file.", e.Message, Logger.Instance.MainLogControlId);
                return;
            }

            int index;
            BaseCMDBufs currentItem;
            ACPHCMDBufs cmdItem;
            RTMLogPkt rtmItem;

            do
            {
                // Index 0 means data was queued and 1 means stop. The queue is emptied after
                // either signal, so items queued before StopLogging are still written.
                index = WaitHandle.WaitAny(new WaitHandle[] { m_DataQueuedEvent, m_StopLoggingEvent });
                while (m_TBLDataQueue.TryDequeue(out currentItem))
                {
                    // Each buffer is written as an int length and then its bytes; a null buffer
                    // writes length 0 and no bytes. Example: a 3-byte request with a null response
                    // takes 8+8+4+3+4 = 27 bytes.
                    if (currentItem is ACPHCMDBufs)
                    {
                        cmdItem = (ACPHCMDBufs)currentItem;
                        bw.Write(Encoding.ASCII.GetBytes(CMD_BUF_SIG));
                        bw.Write(cmdItem.TimeStamp);
                        if (cmdItem.ReqBuf == null)
                        {
                            bw.Write(0);
                        }
                        else
                        {
                            bw.Write(cmdItem.ReqBuf.Length);
                            bw.Write(cmdItem.ReqBuf);
                        }

                        if (cmdItem.ResBuf == null)
                        {
                            bw.Write(0);
                        }
                        else
                        {
                            bw.Write(cmdItem.ResBuf.Length);
                            bw.Write(cmdItem.ResBuf);
                        }
                        // Flushing after every record keeps the file on disk current, so
                        // CopyToFile can copy it while logging goes on.
                        bw.Flush();
                    }
                    else if (currentItem is RTMLogPkt)
                    {
                        rtmItem = (RTMLogPkt)currentItem;
                        bw.Write(Encoding.ASCII.GetBytes(RTM_LOG_PKT_SIG));
                        bw.Write(rtmItem.TimeStamp);
                        // The log code is written as 2 bytes, between the timestamp and the packet
                        // length.
                        bw.Write(rtmItem.LogCode);
                        if (rtmItem.LogPacket == null)
                        {
                            bw.Write(0);
                        }
                        else
                        {
                            bw.Write(rtmItem.LogPacket.Length);
                            bw.Write(rtmItem.LogPacket);
                        }
                        bw.Flush();
                    }
                }
            } while (index != 1);

            currentTime = Encoding.ASCII.GetBytes(FILE_END_SIG);
            bw.Write(currentTime);
            bw.Close();
        }

        public void LogCommand(byte[] requestBufer, byte[] responseBuffer)
        {
            ACPHCMDBufs item = new ACPHCMDBufs(requestBufer, responseBuffer);
            this.m_TBLDataQueue.Enqueue(item);
            // Set only after Enqueue, so the item is already in the queue when the worker wakes.
            m_DataQueuedEvent.Set();
        }

        internal void LogLogPkt(short logCode, byte[] logPacket)
        {
            RTMLogPkt item = new RTMLogPkt(logCode, logPacket);
            this.m_TBLDataQueue.Enqueue(item);
            m_DataQueuedEvent.Set();
        }

        public void StopLogging()
        {
            m_StopLoggingEvent.Set();
            // The worker of this instance still finishes on its own; the next Instance call builds
            // a new logger.
            m_Instance = null;  //forcefully destroy the object.
        }

        public void CopyToFile(string fileName)
        {
            // Overwrites fileName if it exists; it fails when the log file was never created,
            // because m_strLogFile is then null. FileShare.ReadWrite lets the copy read the file
            // while the worker thread still holds it open for writing.
            using (FileStream src = new FileStream(m_strLogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (FileStream dst = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                src.CopyTo(dst);
            }
        }
    }
}
