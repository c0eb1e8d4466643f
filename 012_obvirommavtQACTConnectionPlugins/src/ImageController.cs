/*
 * Commands that query, read, write and erase an image region on the target, addressed by a start
 * address and byte size. The info command reports the image's address and size. The read, write
 * and erase commands each send an address and size; the write adds the data bytes and the erase
 * adds a block size. Only the info and read commands decode replies. The write and erase commands
 * use the base parser, which accepts any reply.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin
{
    /// <summary>
    /// Command to query Image info
    /// </summary>
    public class CMDGetImageFileInfo : BaseACPHCommand
    {
        /// <summary>
        /// Zero until a successful reply sets it.
        /// </summary>
        public UInt32 ImgFileAddress;

        public UInt32 ImgFileSize;


        #region IACPHCommand Methods
        public CMDGetImageFileInfo()
            : base(TargetCommands.CMD_GET_IMAGE_INFO)
        {
            this.m_expectRespPayloadSize = 8; //2 unint32
        }



        protected override Boolean ParseResponsePayload()
        {
            if (!CommandResult || m_respPayload == null)
            {
                return false;
            }

            // Only an 8-byte reply is decoded, as address then size. Other lengths are logged and
            // return false.
            if (m_respPayload.Length == 8)
            {
                MemoryStream stream = new MemoryStream(m_respPayload);
                BinaryReader reader = new BinaryReader(stream);

                this.ImgFileAddress = reader.ReadUInt32();
                this.ImgFileSize = reader.ReadUInt32();

                reader.Close();
                stream.Close();

                return true;
            }
            else
            {
                string msg = string.Format("Error: Unexpected response buffer size received. Expected: 0x8. Received: 0x{0:X} .",
                                           m_respPayload.Length);
                Logger.Instance.Log(LogMsgTypes.Error, BaseACPHCommand.TCLogTag, msg);
            }
            return false;
        }

        public override string PrintResponseBuffer()
        {
            StringBuilder strBlr = new StringBuilder();

            // On failure, the stored address and size are not printed.
            if (this.CommandResult == true)
            {
                strBlr.AppendFormat("Image File Info received. Address: 0x{0:X} Size: {1}",
                                    this.ImgFileAddress,
                                    this.ImgFileSize);

                strBlr.AppendLine();
            }
            else
            {
                strBlr.AppendFormat("CMDGetImageFileInfo command failed.");

                strBlr.AppendLine();
            }


            return strBlr.ToString();
        }
        #endregion
    }

    /// <summary>
    /// Command for reading image data from the headset.
    /// </summary>
    public class CMDGetImageData : BaseACPHCommand
    {
        //Buffer Length
        private UInt32 m_size = 0;
        /// <summary>
        /// Setting Size also sets the expected reply size, truncated to 16 bits. For example, a
        /// Size of 70000 gives 70000 − 65536 = 4464.
        /// </summary>
        public UInt32 Size
        {
            get
            {
                return m_size;
            }
            internal set
            {
                m_size = value;
                m_expectRespPayloadSize = (ushort)m_size;
            }
        }

        public UInt32 Address { get; internal set; }

        public Byte[] Data  { get; internal set; }

        #region IACPHCommand Methods
        public CMDGetImageData(UInt32 address, UInt32 size)
            : base(TargetCommands.CMD_GET_DATA)
        {
            this.Address = address;
            this.Size = size;

            this.m_expectRespPayloadSize = (ushort)size;
        }

        protected override Boolean ConstructCommandPayload()
        {
            MemoryStream stream = new MemoryStream();

            BinaryWriter writer = new BinaryWriter(stream);
            // The payload is 8 bytes: address, then size, both as little-endian UInt32 values.
            writer.Write(this.Address);
            writer.Write(this.Size);   //size


            writer.Flush();
            stream.Flush();

            this.CommandPayload = stream.ToArray();

            return true;
        }

        protected override Boolean ParseResponsePayload()
        {
            if (!CommandResult || m_respPayload == null)
            {
                return false;
            }

            // Data gets its own copy of the reply, so it stays intact if ResponsePayload is later
            // replaced. Its length is whatever the target returned, which is not compared with
            // Size.
            this.Data = new byte[m_respPayload.Length];

            //copy the raw data to client.
            Array.Copy(m_respPayload, this.Data, m_respPayload.Length); 


            return true;
        }

        public override string PrintCommandBuffer()
        {
            StringBuilder strBlr = new StringBuilder();

            strBlr.AppendFormat("Address: 0x{0:X}, Size: {1}",
                                this.Address, Size);
            strBlr.AppendLine();

            return strBlr.ToString();
        }

        public override string PrintResponseBuffer()
        {
            StringBuilder strBlr = new StringBuilder();

            strBlr.AppendFormat("Address: 0x{0:X}, Size: {1}",
                                this.Address, Size);


            if (m_respPayload != null)
            {
                // The raw reply bytes are logged as ASCII text.
                string parseValueStr = System.Text.Encoding.ASCII.GetString(m_respPayload);
                strBlr.AppendLine("Data: " + parseValueStr);
            }
            else
            {
                strBlr.AppendLine("[Data: -null- ]");
            }

            return strBlr.ToString();
        }
        #endregion
    }

    /// <summary>
    /// Command for writing image data to the headset.
    /// </summary>
    public class CMDSetImageData : BaseACPHCommand
    {
        public UInt32 Address;
        //Buffer Length
        public UInt32 Size;
        public Byte[] Data { get; internal set; }


        #region IACPHCommand Methods
        public CMDSetImageData(UInt32 address, UInt32 size, Byte[] data)
            : base(TargetCommands.CMD_SET_DATA)
        {
            this.Address = address;
            this.Size = size;

            // data must not be null. Its bytes are copied, so later changes to the caller's array
            // do not alter what is sent. Size is stored as given and is not compared with
            // data.Length.
            this.Data = new Byte[data.Length];
            Array.Copy(data, this.Data, data.Length);

        }


        protected override Boolean ConstructCommandPayload()
        {
            MemoryStream stream = new MemoryStream();
            
            //Only the raw binary buffer.
            BinaryWriter writer = new BinaryWriter(stream);
            
            // The payload is address, size, then the raw bytes. Write(byte[]) adds no length
            // prefix, so Size is the only length the payload carries. For 3 data bytes, the
            // payload is 4 + 4 + 3 = 11 bytes.
            writer.Write(this.Address);
            writer.Write(this.Size);
            writer.Write(this.Data);

            writer.Flush();
            stream.Flush();

            this.CommandPayload = stream.ToArray();

            return true;
        }
        #endregion
    }

    /// <summary>
    /// Command to erase image data
    /// </summary>
    public class CMDEraseImageData : BaseACPHCommand
    {
        /// <summary>
        /// Starting erase address
        /// </summary>
        public UInt32 Address { get; internal set; }

        /// <summary>
        /// Erase size
        /// </summary>
        public UInt32 Size { get; internal set; }

        /// <summary>
        /// BlockSize
        /// </summary>
        public UInt32 BlockSize { get; protected set; }



        #region IACPHCommand Methods
        public CMDEraseImageData(UInt32 address, UInt32 size, UInt32 blockSize)
            : base(TargetCommands.CMD_ERASE_DATA)
        {
            this.Address = address;
            this.Size = size;
            this.BlockSize = blockSize;
        }


        protected override Boolean ConstructCommandPayload()
        {
            MemoryStream stream = new MemoryStream();

            //Only the raw binary buffer.
            BinaryWriter writer = new BinaryWriter(stream);

            // The payload is 12 bytes: start address, erase size and block size as UInt32 values.
            // No expected reply size is set, and the base parser accepts any reply.
            writer.Write(this.Address);
            writer.Write(this.Size);
            writer.Write(this.BlockSize);

            writer.Flush();
            stream.Flush();

            this.CommandPayload = stream.ToArray();

            return true;
        }
        #endregion
    }
}
