/*
 * Builds and decodes the payloads for reading and writing ADIE sidetone parameters. Both classes
 * write through a BinaryWriter over a MemoryStream, so every integer goes out little-endian, and
 * the finished bytes are stored in CommandPayload. The get command sends only the ID list. It
 * reads back a MID, a PID, a 16-bit size, two reserved bytes and the parameter bytes. The set
 * command sends the ID list followed by the size, a zero reserved word and the data.
 * PrintResponseBuffer returns an empty string on success and the hex result code otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    public class CMDGetADIESidetone : BaseACPHCommand
    {
        /// <summary>
        /// MID (Module ID) and its PIDs (Parameter IDs)
        /// </summary>
        public List<uint> IDList { get; internal set; }

        public uint MID { get; internal set; }
        public uint PID { get; internal set; }
        public byte[] Payload { get; internal set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="IDs">First item is MID, the rest are PIDs</param>
        public CMDGetADIESidetone(List<uint> IDs)
            : base(TargetCommands.CMD_GET_DATA_ADIE_SIDETONE_RT)
        {
            // The IDs are copied into a new list, so later changes to the caller's list do not
            // alter the request; a null argument throws ArgumentNullException.
            IDList = new List<uint>(IDs);
        }

        protected override bool ConstructCommandPayload()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);

            //ID List
            foreach (uint id in IDList)
            {
                // Each ID takes four bytes, so a MID with two PIDs gives a 12-byte request.
                bw.Write(id);
            }

            bw.Flush();
            ms.Flush();

            CommandPayload = ms.ToArray();
            return true;
        }

        protected override bool ParseResponsePayload()
        {
            // Nothing is read when the command failed or no response arrived, so MID, PID and
            // Payload keep whatever values they had before.
            if (!CommandResult || m_respPayload == null)
            {
                return false;
            }

            // The header is 12 bytes: a 4-byte MID, a 4-byte PID, a 16-bit size read as signed and
            // widened to int, then two reserved bytes. The next size bytes become Payload, so a
            // size of 8 yields an 8-byte array.
            MemoryStream ms = new MemoryStream(m_respPayload);
            BinaryReader br = new BinaryReader(ms);

            //MID
            MID = br.ReadUInt32();
            //PID
            PID = br.ReadUInt32();
            //Parameter Size
            int payloadLen = br.ReadInt16();
            //reserved(2 bytes)
            br.ReadUInt16();

            //Parameter Data
            Payload = br.ReadBytes(payloadLen);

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
    public class CMDSetADIESidetone : BaseACPHCommand
    {
        /// <summary>
        /// MID (Module ID) and its PIDs (Parameter IDs)
        /// </summary>
        public List<uint> IDList { get; internal set; }

        public uint MID { get; internal set; }
        public uint PID { get; internal set; }
        public byte[] Payload { get; internal set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="IDs">First item is MID, the rest are PIDs</param>
        public CMDSetADIESidetone(List<uint> IDs, byte[] payload)
            : base(TargetCommands.CMD_SET_DATA_ADIE_SIDETONE_RT)
        {
            IDList = new List<uint>(IDs);
            Payload = payload;
        }

        protected override bool ConstructCommandPayload()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);

            //ID List
            foreach (uint id in IDList)
            {
                bw.Write(id);
            }

            //Param Size and reserved
            short param_len = (short)Payload.Length;
            // The length goes out as 16 bits followed by a zero reserved word, the same header
            // shape the get command parses. With IDs {MID, PID} and a 6-byte payload the request
            // is 8 + 2 + 2 + 6 = 18 bytes.
            bw.Write(param_len);
            short reserved = 0;
            bw.Write(reserved);

            //Parameter Data
            bw.Write(Payload);

            bw.Flush();
            ms.Flush();

            CommandPayload = ms.ToArray();
            return true;
        }
        public override string PrintResponseBuffer()
        {
            return CommandResult
                ? ""
                : String.Format("Command failed with error code: 0x{0:X}.", this.ResultCode);
        }
    }
}
