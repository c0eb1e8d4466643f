/*
 * Wraps one module's loading type, loading meta info and library path as a bindable row, and
 * converts them to and from a byte payload. Setters push each change into the IWDSPModuleDataBase
 * given at construction. The loading type is stored only if the database accepts it, while meta
 * info and path are stored first and then the whole payload is written back. The payload is a
 * 4-byte meta info value, a 4-byte path length and the ASCII path. ParseFromRawPayload reverses
 * that layout and returns null for a short or mismatched buffer, and GetWDSPDynamicModuleInfo
 * pairs the payload with the loading type and module id as table keys.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows;


namespace obviro.mm.avt.ObteRa.WDSP_ModuleManager
{
    internal class ModuleLoadingMetaInfoViewModel : INotifyPropertyChanged
    {
        #region Constants

        /// <summary> Log TAG used for this class </summary>
        private const string LOG_TAG = "WDSP Module Manager";

        #endregion

        #region Variables

        /// <summary>
        /// Called from every setter, so it must be non-null before any property is assigned.
        /// </summary>
        private IWDSPModuleDataBase _moduleManagerDatabase;

        /// <summary>
        /// Has no setter; together with the loading type it forms the keys of the record sent to
        /// the database.
        /// </summary>
        private uint _moduleId;
        /// <summary> Module Loading Type Of the module </summary>
        private MODULE_LOADING_TYPE _moduleLoadingType;
        /// <summary> Loading Meta Info of the module </summary>
        private LOADING_METAINFO _loadingMetaInfo;
        /// <summary> Library File Path of the module </summary>
        private string _libraryFilePath;

        #endregion

        #region Properties

        public uint ModuleId
        {
            get
            {
                return _moduleId;
            }
        }

        public MODULE_LOADING_TYPE ModuleLoadingType
        {
            get
            {
                return _moduleLoadingType;
            }
            set
            {
                // The database gets this object while _moduleLoadingType still holds the old
                // value, so it can compare old with new and build the old record for deletion from
                // it.
                if (_moduleManagerDatabase.ModifyModuleLoadingType(this, value))
                {
                    _moduleLoadingType = value;
                }

                // Raised even when the change is rejected, so a bound control reads the stored
                // value again and shows the unchanged type.
                RaisePropertyChanged("ModuleLoadingType");
            }
        }

        public LOADING_METAINFO LoadingMetaInfo
        {
            get
            {
                return _loadingMetaInfo;
            }
            set
            {
                // Stored before ModifyPayload because the database rebuilds the payload by reading
                // this object back.
                _loadingMetaInfo = value;
                _moduleManagerDatabase.ModifyPayload(this);

                RaisePropertyChanged("LoadingMetaInfo");
            }
        }

        public string LibraryFilePath
        {
            get
            {
                return _libraryFilePath;
            }
            set
            {
                _libraryFilePath = value;
                _moduleManagerDatabase.ModifyPayload(this);

                RaisePropertyChanged("LibraryFilePath");
            }
        }

        #endregion

        #region Events
        
        /// <summary> Implementation for the PropertyChangedEvent </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Constructor

        public ModuleLoadingMetaInfoViewModel(IWDSPModuleDataBase moduleManagerDatabase, uint moduleId, MODULE_LOADING_TYPE moduleLoadingType,
                                              LOADING_METAINFO loadingMetaInfo, string libraryFilePath)
        {
            _moduleManagerDatabase = moduleManagerDatabase;
            _moduleId = moduleId;
            _moduleLoadingType = moduleLoadingType;
            _loadingMetaInfo = loadingMetaInfo;
            _libraryFilePath = libraryFilePath;
        }

        #endregion


        #region Methods

        public byte[] GetRawPayload()
        {
            // Builds the payload from the values currently held by this row.
            return GetRawPayload(_loadingMetaInfo, _libraryFilePath);
        }

        /// <summary>
        /// Uses machine byte order from BitConverter. For meta info 1 and path "a.dll" it yields 4
        /// bytes for 1, 4 bytes for 5, then the 5 path bytes, 13 in all. The length field counts
        /// characters, which equals the byte count for ASCII text. A null path throws when its
        /// Length is read.
        /// </summary>
        public static byte[] GetRawPayload(LOADING_METAINFO loadingMetaInfo, string libraryFilePath)
        {
            List<byte> payLoadInfoBytesList = new List<byte>();

            //loadingMetaInfo
            payLoadInfoBytesList.AddRange(BitConverter.GetBytes((int)loadingMetaInfo));

            //library string len
            payLoadInfoBytesList.AddRange(BitConverter.GetBytes(libraryFilePath.Length));

            //library string
            payLoadInfoBytesList.AddRange(Encoding.ASCII.GetBytes(libraryFilePath));

            return payLoadInfoBytesList.ToArray();
        }

        public static ModuleLoadingMetaInfoViewModel ParseFromRawPayload(IWDSPModuleDataBase moduleManagerDatabase, MODULE_LOADING_TYPE moduleLoadingType,
                                                        uint moduleId, byte[] rawPayload)
        {
            // Both 4-byte header fields are needed, so anything under 8 bytes gives null.
            if (rawPayload.Length < sizeof(UInt32) + sizeof(UInt32))
            {
                return null;
            }

            int startIndex = 0;

            uint[] loadingMetaInfoArray= new uint[1];
            // BlockCopy moves raw bytes into the uint array, so the value is read in machine byte
            // order, matching how GetRawPayload wrote it on the same machine.
            Buffer.BlockCopy(rawPayload, startIndex, loadingMetaInfoArray, 0, sizeof(UInt32));
            startIndex += sizeof(UInt32);

            uint[] libraryFileNameLengthArray = new uint[1];
            Buffer.BlockCopy(rawPayload, startIndex, libraryFileNameLengthArray, 0, sizeof(UInt32));
            startIndex += sizeof(UInt32);

            // The declared length must equal the remaining bytes exactly. The 13-byte example
            // leaves 13 - 8 = 5, which matches; trailing extra bytes or a cut-off path give null.
            // An 8-byte payload declaring length 0 yields an empty path.
            if (rawPayload.Length - startIndex != libraryFileNameLengthArray[0])
            {
                return null;
            }

            byte[] stringBytes = new byte[rawPayload.Length - startIndex];
            Buffer.BlockCopy(rawPayload, startIndex, stringBytes, 0, rawPayload.Length - startIndex);
            string libraryFilePath = Encoding.ASCII.GetString(stringBytes);

            // The parsed meta info is cast to the enum without a range check.
            return new ModuleLoadingMetaInfoViewModel(moduleManagerDatabase, moduleId, moduleLoadingType, (LOADING_METAINFO)loadingMetaInfoArray[0], libraryFilePath);
        }

        /// <summary>
        /// Rebuilds the controller record from the stored fields. During a loading-type change this
        /// still carries the old type, which is what lets the old record be found and deleted.
        /// </summary>
        public IWDSPDynamicModuleInfo GetWDSPDynamicModuleInfo()
        {
            Dictionary<TABLE_INDEX, uint> tableIndexToIdValueMap = new Dictionary<TABLE_INDEX, uint>()
            {
                { TABLE_INDEX.MODULE_TYPE, (uint)_moduleLoadingType },
                { TABLE_INDEX.MODULE, _moduleId}
            };

            //Payload is Loading Meta Info + LibreayFilePath Length + LibrayFile Path
            byte[] rawPayload = GetRawPayload();

            return new WDSPDynamicModuleInfo(tableIndexToIdValueMap, rawPayload);
        }
        #endregion
    }
}
