/*
 * Writes trace events to a log file, stamping each with the time of day and moving any detailed
 * text after Logger's delimiter onto its own line.
 */
using System;
using System.Diagnostics;

namespace obviro.mm.avt.Diagnostics.Logging.Listeners
{
    internal class DataTimeTextWriterTraceListener : TextWriterTraceListener
    {
        #region Constructor

        public DataTimeTextWriterTraceListener(string fileName) : base(fileName)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The incoming text is ignored: when TraceEvent writes its header through Write, this puts
        /// a "[HH:mm:ss]" stamp and a tab in its place.
        /// </summary>
        public override void Write(string message)
        {
            try
            {
                base.Write(DateTime.Now.ToString("[HH:mm:ss]\t"));
            }
            catch
            {
            }
        }

        public override void WriteLine(string message)
        {
            try
            {
                string shortMessage;
                string detailedMessage;
                Logger.GetMessageDivided(message, out shortMessage, out detailedMessage);

                // A message without the delimiter yields an empty detailed part, so an empty line
                // follows it.
                base.WriteLine(shortMessage + "\r\n" + detailedMessage);
            }
            catch
            {
            }
        }

        #endregion
    }
}
