/*
 * Builds and decodes real-time AFE parameter reads, addressed either by module and parameter ID or
 * by module, instance and parameter ID. Each request is the ID list written little-endian. The
 * instance variant narrows the second-to-last ID to 16 bits and pads it with two zero bytes. Each
 * response starts with a header echoing the IDs and the data size, followed by the parameter
 * bytes, which are stored in Payload. PrintResponseBuffer is empty on success and shows the hex
 * result code on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    public class CMDGetDataFromAFE : BaseACPHCommand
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
        public CMDGetDataFromAFE(List<uint> IDs)
            : base(TargetCommands.CMD_GET_DATA_AFE_RT)
        {
            IDList = new List<uint>(IDs);
        }

        protected override bool ConstructCommandPayload()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);

            //ID List
            foreach (uint id in IDList)
            {
                // The request is four bytes per ID, with no length prefix.
                bw.Write(id);
            }

            bw.Flush();
            ms.Flush();

            CommandPayload = ms.ToArray();
            return true;
        }

        protected override bool ParseResponsePayload()
        {
            // On failure or with no response, nothing is parsed and the properties keep their
            // previous values.
            if (!CommandResult || m_respPayload == null)
            {
                return false;
            }

            // The header is MID (4 bytes), PID (4), an unsigned 16-bit size and two reserved
            // bytes. A size of 0x20 therefore reads 32 bytes of data after the 12-byte header.
            MemoryStream ms = new MemoryStream(m_respPayload);
            BinaryReader br = new BinaryReader(ms);

            //MID
            MID = br.ReadUInt32();
            //PID
            PID = br.ReadUInt32();
            //Parameter Size
            int payloadLen = br.ReadUInt16();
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

    public class CMDGetInstanceDataFromAFE : BaseACPHCommand
    {
        //List of MID (Module ID) and its IIDs (Instance IDs) and its PIDs (Parameter IDs)
        public List<uint> IDList { get; private set; }

        public uint MID { get; private set; }
        public uint IID { get; private set; }
        public uint PID { get; private set; }
        public byte[] Payload { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public CMDGetInstanceDataFromAFE(List<uint> IDs)
            : base(TargetCommands.CMD_GET_INSTANCE_DATA_AFE_RT)
        {
            // The expected order is MID, IID, PID, matching the response layout parsed below.
            IDList = new List<uint>(IDs);
        }

        protected override bool ConstructCommandPayload()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);

            //ID List
            for (int i = 0; i < IDList.Count; i++)
            {
                //override 2 reserved bytes to 0
                if (i == IDList.Count - 2)
                {
                    // Only the low 16 bits are kept, so an ID of 0x00010002 goes out as 0x0002
                    // followed by 0x0000. With IDs {MID, IID, PID} the request is 4 + 2 + 2 + 4 =
                    // 12 bytes; with fewer than two IDs, no element is narrowed.
                    bw.Write((ushort)IDList[i]);
                    bw.Write((ushort)0);
                }
                else
                {
                    bw.Write(IDList[i]);
                }
            }

            bw.Flush();
            ms.Flush();

            CommandPayload = ms.ToArray();
            return true;
        }

        protected override bool ParseResponsePayload()
        {
            if (!CommandResult || m_respPayload == null)
            {
                return false;
            }

            // The header is MID (4 bytes), IID (2), reserved (2), PID (4), then a signed 32-bit
            // size, so the parameter data begins at byte 16.
            MemoryStream ms = new MemoryStream(m_respPayload);
            BinaryReader br = new BinaryReader(ms);

            //MID
            MID = br.ReadUInt32();
            //IID
            IID = br.ReadUInt16();
            //reserved(2 bytes)
            br.ReadUInt16();
            //PID
            PID = br.ReadUInt32();
            //Parameter Size
            int payloadLen = br.ReadInt32();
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
}
