/*
 * Records phone command traffic and log packets to a binary file on a background thread.
 * LogCommand and LogLogPkt only time-stamp an entry, enqueue it and signal m_DataQueuedEvent.
 * QueueMonitorThreadFunc, started by the private constructor, creates a file named from the start
 * time, writes a header, drains the queue in order after each wake-up until StopLogging signals
 * it, then writes a footer. The first use of Instance creates the logger and its file, and
 * StopLogging clears the instance so the next use starts a new file.
 */
using System;
using System.IO;
using System.Threading;
using System.Collections.Concurrent;
using obviro.mm.avt.Diagnostics.Logging;
using System.Text;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    class PhoneComLogger
    {
        /// <summary>
        /// Each signature is 8 ASCII bytes, so a reader can take fixed 8-byte tags to tell header,
        /// command record, log packet record and footer apart.
        /// </summary>
        public const string FILE_START_SIG = "PHCOMLOG";
        public const string FILE_END_SIG = "ENDOFLOG";
        public const string CMD_BUF_SIG = "CMDBUF01";
        public const string RTM_LOG_PKT_SIG = "RTMLOG01";

        static PhoneComLogger m_Instance;

        /// <summary>
        /// Auto-reset, so several enqueues before the thread wakes give one wake-up; the drain loop
        /// then writes all of them.
        /// </summary>
        AutoResetEvent m_DataQueuedEvent;
        AutoResetEvent m_StopLoggingEvent;
        /// <summary>
        /// Shared between callers and the writer thread; ConcurrentQueue lets them enqueue and
        /// dequeue from different threads without a lock.
        /// </summary>
        ConcurrentQueue<BaseCMDBufs> m_TBLDataQueue;
        /// <summary>
        /// Assigned only after the header is written, so it stays null if the file could not be
        /// created.
        /// </summary>
        string m_strLogFile;

        class BaseCMDBufs
        {
            public Int64 TimeStamp
            {
                get;
                protected set;
            }
        }

        class ACPHCMDBufs : BaseCMDBufs
        {
            public Byte[] ReqBuf
            {
                get;
                private set;
            }
            public Byte[] ResBuf
            {
                get;
                private set;
            }

            public ACPHCMDBufs(Byte[] reqBuf, Byte[] respBuf)
            {
                this.ReqBuf = reqBuf;
                this.ResBuf = respBuf;
                // Time is taken when the entry is queued, not when it is written, as the 64-bit
                // value from DateTime.ToBinary.
                this.TimeStamp = DateTime.Now.ToBinary();
            }
        }
        class RTMLogPkt : BaseCMDBufs
        {
            public Byte[] LogPacket
            {
                get;
                private set;
            }
            public short LogCode
            {
                get;
                private set;
            }
            public RTMLogPkt(short logCode, Byte[] logPkt)
            {
                this.LogPacket = logPkt;
                this.LogCode = logCode;
                this.TimeStamp = DateTime.Now.ToBinary();
            }
        }
        private PhoneComLogger() 
        {
            m_TBLDataQueue = new ConcurrentQueue<BaseCMDBufs>();
            m_DataQueuedEvent = new AutoResetEvent(false);
            m_StopLoggingEvent = new AutoResetEvent(false);

            // The writer thread is a background thread, so it does not keep the process alive
            // when StopLogging is never called.
            Thread queueMonitoringThread = new Thread(QueueMonitorThreadFunc);
            queueMonitoringThread.IsBackground = true;
            queueMonitoringThread.Start();
        }

        public static PhoneComLogger Instance
        {
            get
            {
                // Creating the instance also starts the writer thread, which creates the log file.
                if (m_Instance == null)
                {
                    m_Instance = new PhoneComLogger();
                }
                return m_Instance;
            }
        }

        private void QueueMonitorThreadFunc()
        {
            UInt16 verMajor = 1;
            UInt16 verMinor = 0;

            BinaryWriter binWriter;
            DateTime logStartTime;
            string logFileName;
            try
            {
                logStartTime = DateTime.Now;
                // The name has one-second resolution and is relative to the current directory;
                // CreateNew fails if that file exists, and the catch then logs and ends the
                // thread, so queued entries are never written.
                logFileName = "PhoneCom_" + logStartTime.ToString("MMddyyyy_HHmmss") + ".bin";
                binWriter = new BinaryWriter(new FileStream(logFileName, FileMode.CreateNew, FileAccess.Write, FileShare.Read));
                
                byte[] headerSig = Encoding.ASCII.GetBytes(PhoneComLogger.FILE_START_SIG);
                // Header layout: 8 signature bytes, UInt16 major 1, UInt16 minor 0, then the Int64
                // start time, 20 bytes in all, little-endian as BinaryWriter writes them.
                binWriter.Write(headerSig);
                binWriter.Write(verMajor);
                binWriter.Write(verMinor);
                binWriter.Write(logStartTime.ToBinary());

                m_strLogFile = logFileName;
            }
            catch (Exception fEx)
            {
                Logger.Instance.LogEx(
                    LogMsgTypes.Error,
                    "PHCOM",
                    "Failed to Create file.",
                    fEx.Message,
                    Logger.Instance.MainLogControlId
                    );
                return;
            }

            int waitRetVal;
            BaseCMDBufs buf;
            do
            {
                // WaitAny returns 0 for new data and 1 for stop; the queue is drained after
                // either, so entries queued before StopLogging are still written before the
                // footer.
                waitRetVal = WaitHandle.WaitAny(new WaitHandle[] { m_DataQueuedEvent, m_StopLoggingEvent });

                ////Write all the queued entries
                while (m_TBLDataQueue.TryDequeue(out buf))
                {
                    if (buf is ACPHCMDBufs)
                    {
                        ACPHCMDBufs cmdBuf = (ACPHCMDBufs)buf;

                        byte[] cmdBufSig = Encoding.ASCII.GetBytes(PhoneComLogger.CMD_BUF_SIG);
                        // Command record: signature, Int64 time, then an Int32 length and bytes
                        // for the request and again for the response; a 3-byte request with a null
                        // response takes 8+8+4+3+4 = 27 bytes.
                        binWriter.Write(cmdBufSig);
                        binWriter.Write(cmdBuf.TimeStamp);

                        // A null buffer is written as length 0 with no bytes, the same as an empty
                        // array; the literal 0 is an int, so it takes 4 bytes like a real length.
                        if (cmdBuf.ReqBuf == null)
                        {
                            ///No Data
                            binWriter.Write(0);
                        }
                        else
                        {
                            binWriter.Write(cmdBuf.ReqBuf.Length);
                            binWriter.Write(cmdBuf.ReqBuf);
                        }

                        if (cmdBuf.ResBuf == null)
                        {
                            ///No Data
                            binWriter.Write(0);
                        }
                        else
                        {
                            binWriter.Write(cmdBuf.ResBuf.Length);
                            binWriter.Write(cmdBuf.ResBuf);
                        }
                        // Flushed after each record so a reader of the shared file, such as
                        // CopyToFile, sees every finished record.
                        binWriter.Flush();
                    }
                    else if (buf is RTMLogPkt)
                    {
                        RTMLogPkt rtmBuf = (RTMLogPkt)buf;
                        byte[] rtmLogPktSig = Encoding.ASCII.GetBytes(PhoneComLogger.RTM_LOG_PKT_SIG);
                        binWriter.Write(rtmLogPktSig);

                        binWriter.Write(rtmBuf.TimeStamp);
                        // A log packet record puts the Int16 log code after the time and before
                        // the length-prefixed packet.
                        binWriter.Write(rtmBuf.LogCode);

                        if (rtmBuf.LogPacket == null)
                        {
                            ///No Data
                            binWriter.Write(0);
                        }
                        else
                        {
                            binWriter.Write(rtmBuf.LogPacket.Length);
                            binWriter.Write(rtmBuf.LogPacket);
                        }
                        binWriter.Flush();
                    }
                }//while
            } while (waitRetVal != 1);


            // The footer is written only after a stop signal ends the loop.
            byte[] footerSig = Encoding.ASCII.GetBytes(PhoneComLogger.FILE_END_SIG);
            binWriter.Write(footerSig);
            binWriter.Close();
        }

        public void LogCommand(Byte[] requestBufer, Byte[] responseBuffer)
        {
            ACPHCMDBufs buf = new ACPHCMDBufs(requestBufer, responseBuffer);

            m_TBLDataQueue.Enqueue(buf);
            m_DataQueuedEvent.Set();
        }
        internal void LogLogPkt(short logCode, Byte[] logPacket)
        {
            RTMLogPkt buf = new RTMLogPkt(logCode, logPacket);

            m_TBLDataQueue.Enqueue(buf);
            m_DataQueuedEvent.Set();
        }

        public void StopLogging()
        {
            // Only signals the writer thread; this returns before the footer is written and the
            // file is closed.
            m_StopLoggingEvent.Set();
            // Clearing the singleton makes the next Instance access build a new logger with its
            // own thread and file, while this one finishes independently.
            m_Instance = null;
        }

        public void CopyToFile(string fileName)
        {
            // Copies the file while it may still be open for writing; FileShare.ReadWrite allows this,
            // but the copy can lack the footer.
            using (FileStream src = new FileStream(m_strLogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (FileStream dst = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                src.CopyTo(dst);
            }
        }
    }
}
