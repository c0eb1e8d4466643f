/*
 * Builds and decodes the payloads for reading one port's AFE sidetone gain and for setting that
 * gain on a TX and RX port pair. Requests are written little-endian by BinaryWriter into
 * CommandPayload. The get request is just the 4-byte port ID. The set request is the TX port, the
 * RX port and the gain, each four bytes. The get response is read as a single unsigned 32-bit
 * gain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    public class CMDGetAFESidetone : BaseACPHCommand
    {
        /// <summary>
        /// PortID and its AFE Sidetone Gain
        /// </summary>
        public uint PortID { get; internal set; }

        public uint AFESideTone { get; internal set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="portID">Port ID</param>
        public CMDGetAFESidetone(uint portID)
            : base(TargetCommands.CMD_GET_DATA_AFE_SIDETONE_GAIN_RT)
        {
            PortID = portID;
        }

        protected override bool ConstructCommandPayload()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);

            // This one 4-byte value is the whole request.
            bw.Write(PortID);
            bw.Flush();
            ms.Flush();

            CommandPayload = ms.ToArray();
            return true;
        }

        protected override bool ParseResponsePayload()
        {
            // Parsing is skipped on failure or when there is no response, so AFESideTone keeps its
            // previous value.
            if (!CommandResult || m_respPayload == null)
            {
                return false;
            }

            // Only the first four bytes of the response are read and any extra bytes are ignored.
            // With fewer than four bytes, ReadUInt32 throws EndOfStreamException.
            MemoryStream ms = new MemoryStream(m_respPayload);
            BinaryReader br = new BinaryReader(ms);

           
            //Parameter Data
            AFESideTone = br.ReadUInt32();

            br.Close();
            ms.Close();

            return true;
        }

        public override string PrintResponseBuffer()
        {
            return CommandResult
                ? ""
                : String.Format("Command failed with error code: 0x{0:X}.", this.ResultCode);
        }
    }
    public class CMDSetAFESidetone : BaseACPHCommand
    {
        /// <summary>
        /// TX and RX Port IDs and the AFE Sidetone Gain
        /// </summary>
        public uint TXPortID { get; internal set; }
        public uint RXPortID { get; internal set; }
        public uint AFESideTone { get; internal set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public CMDSetAFESidetone(uint txPortID, uint rxPortID, uint afeSideTone)
            : base(TargetCommands.CMD_SET_DATA_AFE_SIDETONE_GAIN_RT)
        {
            TXPortID = txPortID;
            RXPortID = rxPortID;
            AFESideTone = afeSideTone;
        }

        protected override bool ConstructCommandPayload()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
        
            //ID List
            bw.Write(TXPortID);
            // The order is fixed as TX port, RX port, then gain, giving a 12-byte payload.
            bw.Write(RXPortID);
            bw.Write(AFESideTone);
            
            bw.Flush();
            ms.Flush();

            CommandPayload = ms.ToArray();
            return true;
        }
        public override string PrintResponseBuffer()
        {
            // On failure the result code is shown in hex, so a code of 31 prints as 0x1F.
            return CommandResult
                ? ""
                : String.Format("Command failed with error code: 0x{0:X}.", this.ResultCode);
        }
    }
}
