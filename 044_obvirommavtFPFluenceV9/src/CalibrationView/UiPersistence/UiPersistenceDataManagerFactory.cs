using System;
using System.Linq;
using System.IO;

namespace obviro.mm.avt.FP_FluenceV9.CalibrationView.UiPersistence
{
    /// <summary>
    /// Factory for all I/O to UiPersistent Data
    /// Very first four bytes of UiPersist Data holds the version information
    /// 
    /// This file implements factory to create right instance of UiDataManager
    /// so that File IO operation is abstracted out from File Specview
    /// </summary>
    class UiPersistenceDataManagerFactory
    {
        /// <summary>
        /// Should be used to Create UiPDataManager Instance from raw Ui persistent bytes
        /// </summary>
        /// <param name="uiPersistencePayload"></param>
        /// <returns></returns>
        public static IUiPersistenceDataManager GetUiPersistenceDataManagerInstance(byte[] uiPersistencePayload, out String error)
        {
            error = string.Empty;
            // Callers always get a non-null manager. A null payload gives an empty V2 with no
            // error.
            if (uiPersistencePayload == null)
            {
                 return new UiPersistenceDataManagerV2();
            }

            // Fewer than four bytes cannot hold the version, so the data is dropped and reported
            // as CorruptData.
            if (uiPersistencePayload.Length < 4)
            {
                error = "CorruptData";
                return new UiPersistenceDataManagerV2();
            }
            // The version is read in machine byte order; for example, on little-endian hardware
            // the leading bytes 01 00 00 00 give 1.
            uint version = GetVersionInformation(uiPersistencePayload);

            UiPersistenceDataManagerV2 v2 = new UiPersistenceDataManagerV2();

            // Version 1 data is read with the V1 reader and copied into V2, so callers only ever
            // handle V2.
            if (version == 1)
            {
                IUiPersistenceDataManager v1 = UiPersistenceDataManagerV1.GetUiPersistenceDataManagerInstance(uiPersistencePayload);
                if (v1 == null)
                {
                    error = "CorruptData";
                    return v2;
                }
                v2.CurrentPresetSelection = v1.CurrentPresetSelection;
                v2.Distances = v1.Distances;
                v2.ParamIdToPayloadMap = v1.ParamIdToPayloadMap;
                return v2;
                
            }
            else if (v2.SetData(uiPersistencePayload) == true)
            {
                return v2;
            }
            error = "CorruptData";
            return new UiPersistenceDataManagerV2();
        }

        /// <summary>
        /// The caller has already checked that the payload is at least four bytes long.
        /// </summary>
        private static uint GetVersionInformation(byte[] uiPeristencePayload)
        {
            byte[] temp = new Byte[4];
            Buffer.BlockCopy(uiPeristencePayload, 0, temp, 0, 4);
            return BitConverter.ToUInt32(temp, 0);
       }
    }
}
