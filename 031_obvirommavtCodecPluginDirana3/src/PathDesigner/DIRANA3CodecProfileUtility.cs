/*
 * Converts a codec profile between a flat byte payload and its separate fields, laid out as a
 * sequence of 32-bit words. GeneratePayload writes a nine-word header, then the input
 * configuration words, then a connection-type word and a byte count, then the output configuration
 * words. ParsePayload reads the same order back. The two methods share no state, so either can be
 * called on its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace obviro.mm.avt.CodecPlugin.Dirana3.PathDesigner
{
    class DIRANA3CodecProfileUtility
    {
        /// <summary>
        /// Results come back through the ref parameters. Each array keeps its passed-in value when
        /// its byte count is zero or not a multiple of 4, and in that case no data words are read
        /// for it.
        /// </summary>
        public static void ParsePayload(byte[] payload, ref uint profileId, ref uint gatewayValue,
            ref uint inputConnectionType, ref uint outputConnectionType, 
            ref uint[] inputCfgData, ref uint[] outputCfgData) 
        {
            MemoryStream ms = new MemoryStream(payload);
            BinaryReader br = new BinaryReader(ms);

            List<byte> list = new List<byte>();

            uint paramSize = br.ReadUInt32();
            uint profileVersion = br.ReadUInt32();
            profileId = br.ReadUInt32();
            uint reserved = br.ReadUInt32();
            gatewayValue = br.ReadUInt32();
            inputConnectionType = br.ReadUInt32();
            outputConnectionType = br.ReadUInt32();
            uint configInputConnectionType = br.ReadUInt32();
            uint inputCfgDataSize = br.ReadUInt32();
            
            int i = 0;

            if (inputCfgDataSize > 0 && (inputCfgDataSize % 4 == 0)) // must be divided by sizeof(uint32)
            {
                // A byte count of 12, for example, gives 3 words.
                inputCfgData = new uint[(int)(inputCfgDataSize / 4)];
                for (i = 0; i < inputCfgData.Length; i++)
                {
                    inputCfgData[i] = br.ReadUInt32();
                }
            }

            // The word after the input data is read into the same local, replacing the header
            // value read earlier.
            configInputConnectionType = br.ReadUInt32();
            uint outputCfgDataSize = br.ReadUInt32();

            if (outputCfgDataSize > 0 && (outputCfgDataSize % 4 == 0)) // must be divided by sizeof(uint32)
            {
                outputCfgData = new uint[(int)(outputCfgDataSize / 4)];
                for (i = 0; i < outputCfgData.Length; i++)
                {
                    outputCfgData[i] = br.ReadUInt32();
                }
            }

            br.Close();
            ms.Close();
        }

        /// <summary>
        /// Each array adds its length times 4 bytes, so the result is 44 + 4 × (input words +
        /// output words) bytes long. A null array writes a size of 0 and no data words.
        /// </summary>
        public static byte[] GeneratePayload(uint profileId, uint gatewayValue, 
            uint inputConnectionType, uint outputConnectionType,
            uint[] inputCfgData, uint[] outputCfgData)
        {
            List<byte> list = new List<byte>();

            // Integer literals pass as int, which still yields 4 bytes each, matching the uint
            // reads in ParsePayload.
            list.AddRange(BitConverter.GetBytes(28));
            list.AddRange(BitConverter.GetBytes(1));
            list.AddRange(BitConverter.GetBytes(profileId));
            list.AddRange(BitConverter.GetBytes(0));
            list.AddRange(BitConverter.GetBytes(gatewayValue));
            list.AddRange(BitConverter.GetBytes(inputConnectionType));
            list.AddRange(BitConverter.GetBytes(outputConnectionType));
            // The input connection type is written a second time here, as the word that leads the
            // input configuration block.
            list.AddRange(BitConverter.GetBytes(inputConnectionType));
            list.AddRange(BitConverter.GetBytes(inputCfgData != null ? inputCfgData.Length * 4 : 0)); // CodecCfg_DataSizeInBytes 

            if (inputCfgData != null)
            {
                for (int i = 0; i < inputCfgData.Length; i++)
                {
                    list.AddRange(BitConverter.GetBytes(inputCfgData[i]));
                }
            }

            // The output block starts the same way, with the output connection type repeated
            // before its byte count.
            list.AddRange(BitConverter.GetBytes(outputConnectionType));
            list.AddRange(BitConverter.GetBytes(outputCfgData != null ? outputCfgData.Length * 4 : 0));  // CodecCfg_DataSizeInBytes 

            if (outputCfgData != null)
            {
                for (int i = 0; i < outputCfgData.Length; i++)
                {
                    list.AddRange(BitConverter.GetBytes(outputCfgData[i]));
                }
            }

            return list.ToArray();
        }
    }
}
