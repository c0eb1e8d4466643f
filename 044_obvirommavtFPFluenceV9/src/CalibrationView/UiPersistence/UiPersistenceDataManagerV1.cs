using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace obviro.mm.avt.FP_FluenceV9.CalibrationView.UiPersistence
{
    /// <summary>
    /// Implements IUiPersistenceDataManager and provides I/O functions to UiPersistentData
    /// V1 comprises 
    /// 4 bytes version number
    /// 4 bytes Length of Dictionary
    /// Step4 through 6 till length of data
    /// 4 bytes Length of presetselection say L
    /// variable length of presetselction information having L bytes
    /// 4 bytes length of distance array say N
    /// variable length of distance information having N bytes
    /// </summary>
    class UiPersistenceDataManagerV1 : IUiPersistenceDataManager
    {
        /// <summary>
        /// Holds the Paramid/Payload information incase FlunceSpecView
        /// is unable to handle it
        /// </summary>
        public Dictionary<uint, byte[]> ParamIdToPayloadMap
        {
            // Besides the constructor, only V2's SetData and the factory's copy of V1 data into a
            // V2 assign this map, always a non-null one, so it is never null after construction.
            get;
            internal set;
        }

        /// <summary>
        /// Current Selected Preset Name
        /// </summary>
        public string CurrentPresetSelection
        {
            get;
            set;
        }
        /// <summary>
        /// Distance Array
        /// </summary>
        public Double[] Distances
        {
            get;
            set;
        }

        /// <summary>
        /// Custom System Calibration Data. One per each Mic.
        /// Each of them consists of Coord, Orientation and Label
        /// </summary>
        public MicCoordinates[] CustomPresetData
        {
            get;
            set;
        }

        /// <summary>
        /// Add data corresponding to ParamId to Ui persistence to facilitate
        /// later persistence.
        /// </summary>
        /// <param name="paramId"></param>
        /// <param name="payload"></param>
        /// <returns></returns>
        public bool AddUIPersistenceData(uint paramId, byte[] payload)
        {
            // Duplicate IDs are refused. Deserialization relies on this to reject a payload that
            // repeats an ID.
            if (ParamIdToPayloadMap.ContainsKey(paramId) == true)
            {
                //Param Id already added to persistence data. Try to update
                return false;
            }

            ParamIdToPayloadMap.Add(paramId, payload);
            return true;
        }

        /// <summary>
        /// Update data corresponding to ParamId to Ui persistence to facilitate
        /// later persistence.
        /// </summary>
        /// <param name="paramId"></param>
        /// <param name="payload"></param>
        /// <returns></returns>
        public bool UpdateUIPersistenceData(uint paramId, byte[] payload)
        {
            if (ParamIdToPayloadMap.ContainsKey(paramId) == false)
            {
                //Param Id not added to the data. Hence update not possible
                return false;
            }

            // The array reference is stored, not copied, so later changes the caller makes to it
            // are persisted.
            ParamIdToPayloadMap[paramId] = payload;
            return true;
        }

        /// <summary>
        /// Returns persistent data corresponding to ParamId if any
        /// </summary>
        /// <param name="paramId"></param>
        /// <param name="payload"></param>
        /// <returns></returns>
        public bool GetUIPersistenceData(uint paramId, out byte[] payload)
        {
            if (ParamIdToPayloadMap.ContainsKey(paramId) == false)
            {
                payload = null;
                return false;
            }
            payload = ParamIdToPayloadMap[paramId];
            return true;
        }

        /// <summary>
        /// Removed Ui Persistenct data corresponding to ParamId 
        /// instance if any
        /// </summary>
        /// <param name="paramId"></param>
        /// <returns></returns>
        public bool RemoveUIPersistenceData(uint paramId)
        {
            if (ParamIdToPayloadMap.ContainsKey(paramId) == false)
            {
                return false;
            }

            ParamIdToPayloadMap.Remove(paramId);
            return true;
        }

        /// <summary>
        /// UiPersitenceDataManager instance construction
        /// </summary>
        public UiPersistenceDataManagerV1()
        {
            this.ParamIdToPayloadMap = new Dictionary<uint, byte[]>();
        }

        /// <summary>
        /// Serializes the data stored in UiPersistenceDataManager instance into
        /// a byte aray
        /// </summary>
        /// <param name="completePaylaod"></param>
        /// <returns></returns>
        public virtual bool GeneratePayload(out byte[] completePaylaod)
        {
            // Integers are written in machine byte order. Each map entry is a 4-byte ID, a 4-byte
            // length, then the bytes. For example, one 3-byte entry, preset "AB" and two distances
            // give 8 + 11 + 6 + 20 = 45 bytes.
            List<byte> paload = new List<byte>();
            paload.AddRange(BitConverter.GetBytes(1));// version Number is always 1
            paload.AddRange(BitConverter.GetBytes(this.ParamIdToPayloadMap.Keys.Count));
            foreach (uint uParamId in this.ParamIdToPayloadMap.Keys)
            {
                paload.AddRange(BitConverter.GetBytes(uParamId));
                paload.AddRange(BitConverter.GetBytes(this.ParamIdToPayloadMap[uParamId].Length));
                paload.AddRange(this.ParamIdToPayloadMap[uParamId]);
            }
            // CurrentPresetSelection must be non-null here, because Encoding.ASCII.GetBytes throws
            // on null. Non-ASCII characters are written as '?'.
            byte[] transfomredStringBytes = Encoding.ASCII.GetBytes(this.CurrentPresetSelection);
            paload.AddRange(BitConverter.GetBytes(transfomredStringBytes.Length));
            paload.AddRange(transfomredStringBytes);
            // When Distances is null, even its count is omitted. The reader then finds the end of
            // the stream and leaves Distances null, so null round-trips.
            if (this.Distances != null)
            {
                paload.AddRange(BitConverter.GetBytes(Distances.Length));
                foreach (double value in Distances)
                {
                    double d = (double)value;
                    paload.AddRange(BitConverter.GetBytes((double)d));
                }
            }

            completePaylaod = paload.ToArray();
            return true;
        }

        /// <summary>
        /// Clears all Data
        /// </summary>
        public void ClearAllData()
        {
            // Only the map is cleared; the preset name and distances are kept.
            this.ParamIdToPayloadMap.Clear();
        }

        /// <summary>
        /// Deserialize the given byte array to yield a UiPersistenceDataManager v1 instance. 
        /// Consumers of UiPersistenceDataManager should typecast the instance to
        /// IUiPersistenceDataManager industance for uniform access to data
        /// </summary>
        /// <param name="uiPersistencePayload"></param>
        /// <returns></returns>
        public static IUiPersistenceDataManager GetUiPersistenceDataManagerInstance(byte[] uiPersistencePayload)
        {
            MemoryStream stream = new MemoryStream(uiPersistencePayload);
            BinaryReader reader = new BinaryReader(stream);

            try
            {
                uint uVersion = reader.ReadUInt32();
                // Any version other than 1 yields null, which the factory reports as CorruptData.
                if (uVersion != 1)
                {
                    return null;
                }

                IUiPersistenceDataManager instance = new UiPersistenceDataManagerV1();
                //Read and Load the param to payload map
                int length = reader.ReadInt32();
                for (int iLength = 0; iLength < length; iLength++)
                {
                    uint paramId = reader.ReadUInt32();
                    int payloadLength = reader.ReadInt32();
                    // If the stream ends early, ReadBytes returns a shorter array without
                    // throwing. A negative length throws and yields null.
                    byte[] payload = reader.ReadBytes(payloadLength);
                    if (instance.AddUIPersistenceData(paramId, payload) == false)
                    {
                        return null;
                    }
                }

                //PresetSelectionAndDistance array
                if (reader.BaseStream.Position != reader.BaseStream.Length)
                {
                    int presetSelectionLength = reader.ReadInt32();
                    byte[] payload = reader.ReadBytes(presetSelectionLength);
                    instance.SetCurrentSelectedPreset(Encoding.ASCII.GetString(payload));
                }
                if (reader.BaseStream.Position != reader.BaseStream.Length)
                {
                    int distanceArrayLength = reader.ReadInt32();
                    // A negative count throws here, and the catch turns it into null.
                    Double[] distanceArray = new Double[distanceArrayLength];
                    for (int iIndex = 0; iIndex < distanceArrayLength; iIndex++)
                    {
                        distanceArray[iIndex] = reader.ReadDouble();
                    }
                    instance.SetDistanceArray(distanceArray);
                }
                return instance;
            }
            catch
            {
                // Any read error, such as reading past the end of the stream, yields null instead
                // of a partly filled instance.
                return null;
            }
            finally
            {
                // Both the reader and the stream are closed on every path, including the early
                // null returns.
                reader.Close();
                stream.Close();
            }

        }

        /// <summary>
        /// Sets Selected Preset name in instance. This should also be set in RTM Data before
        /// setting the data in RTM
        /// </summary>
        /// <param name="preset"></param>
        /// <returns></returns>
        public bool SetCurrentSelectedPreset(string preset)
        {
            // The name is stored as given, including null, which GeneratePayload cannot encode.
            this.CurrentPresetSelection = preset;
            return true;
        }

        /// <summary>
        /// Gets CurrentSelectedPreset stored in instance
        /// </summary>
        /// <returns></returns>
        public string GetCurrentSelectedPreset()
        {
            return CurrentPresetSelection;
        }

        /// <summary>
        /// Sets Distance Array
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public bool SetDistanceArray(Double[] d)
        {
            // The array reference is kept without copying, so later changes the caller makes to it
            // are serialized.
            Distances = d;
            return true;
        }

        /// <summary>
        /// Gets Distance Array from data stored in instance
        /// </summary>
        /// <returns></returns>
        public Double[] GetDistanceArray()
        {
            return Distances;
        }




        
    }
}
