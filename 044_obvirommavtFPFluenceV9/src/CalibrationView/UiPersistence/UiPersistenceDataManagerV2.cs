using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace obviro.mm.avt.FP_FluenceV9.CalibrationView.UiPersistence
{
    /// <summary>
    /// Extends UiPersistenceDataManagerV1, whose map, preset, distance and custom mic members it
    /// shares, with its own payload format; the factory hands out only this version (V1 data is
    /// copied into it). V2 comprises
    /// 4 bytes version number (2)
    /// 4 bytes count of param id/payload entries, each 4 bytes param id, 4 bytes length L and L bytes
    /// 4 bytes length L of the preset selection (-1 for none) and L ASCII bytes
    /// 4 bytes count N of distances (-1 for none) and N doubles
    /// 4 bytes count M of custom mic coordinates (-1 for none), each x, y and z as doubles, then
    /// 4 bytes length L of the mic name (-1 for none) and L ASCII bytes
    /// </summary>
    class UiPersistenceDataManagerV2 : UiPersistenceDataManagerV1
    {
        private const uint Version = 2;

        /// <summary>
        /// Serializes the data stored in this instance into a byte array
        /// </summary>
        public override bool GeneratePayload(out byte[] completePaylaod)
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(Version);
                writer.Write(ParamIdToPayloadMap.Count);
                foreach (KeyValuePair<uint, byte[]> entry in ParamIdToPayloadMap)
                {
                    writer.Write(entry.Key);
                    writer.Write(entry.Value.Length);
                    writer.Write(entry.Value);
                }
                WriteString(writer, CurrentPresetSelection);
                writer.Write(Distances == null ? -1 : Distances.Length);
                if (Distances != null)
                {
                    foreach (double distance in Distances)
                    {
                        writer.Write(distance);
                    }
                }
                writer.Write(CustomPresetData == null ? -1 : CustomPresetData.Length);
                if (CustomPresetData != null)
                {
                    foreach (MicCoordinates mic in CustomPresetData)
                    {
                        writer.Write(mic.X);
                        writer.Write(mic.Y);
                        writer.Write(mic.Z);
                        WriteString(writer, mic.MicName);
                    }
                }
                writer.Flush();
                completePaylaod = stream.ToArray();
            }
            return true;
        }

        /// <summary>
        /// Loads this instance from V2 data. Returns false, leaving the instance unchanged, when the
        /// data is of another version or cut short.
        /// </summary>
        public bool SetData(byte[] uiPersistencePayload)
        {
            try
            {
                using (BinaryReader reader = new BinaryReader(new MemoryStream(uiPersistencePayload)))
                {
                    if (reader.ReadUInt32() != Version)
                    {
                        return false;
                    }
                    Dictionary<uint, byte[]> map = new Dictionary<uint, byte[]>();
                    int count = reader.ReadInt32();
                    for (int i = 0; i < count; i++)
                    {
                        uint paramId = reader.ReadUInt32();
                        map.Add(paramId, ReadBytes(reader, reader.ReadInt32()));
                    }
                    string preset = ReadString(reader);
                    double[] distances = null;
                    count = reader.ReadInt32();
                    if (count >= 0)
                    {
                        distances = new double[count];
                        for (int i = 0; i < count; i++)
                        {
                            distances[i] = reader.ReadDouble();
                        }
                    }
                    MicCoordinates[] mics = null;
                    count = reader.ReadInt32();
                    if (count >= 0)
                    {
                        mics = new MicCoordinates[count];
                        for (int i = 0; i < count; i++)
                        {
                            double x = reader.ReadDouble();
                            double y = reader.ReadDouble();
                            double z = reader.ReadDouble();
                            mics[i] = new MicCoordinates(x, y, z, ReadString(reader));
                        }
                    }
                    ParamIdToPayloadMap = map;
                    CurrentPresetSelection = preset;
                    Distances = distances;
                    CustomPresetData = mics;
                    return true;
                }
            }
            catch (Exception)
            {
                // A short stream, a negative length or a repeated param id marks corrupt data.
                return false;
            }
        }

        private static void WriteString(BinaryWriter writer, string value)
        {
            if (value == null)
            {
                writer.Write(-1);
                return;
            }
            byte[] bytes = Encoding.ASCII.GetBytes(value);
            writer.Write(bytes.Length);
            writer.Write(bytes);
        }

        private static string ReadString(BinaryReader reader)
        {
            int length = reader.ReadInt32();
            return length < 0 ? null : Encoding.ASCII.GetString(ReadBytes(reader, length));
        }

        private static byte[] ReadBytes(BinaryReader reader, int length)
        {
            byte[] bytes = reader.ReadBytes(length);
            if (bytes.Length != length)
            {
                throw new EndOfStreamException();
            }
            return bytes;
        }
    }
}
