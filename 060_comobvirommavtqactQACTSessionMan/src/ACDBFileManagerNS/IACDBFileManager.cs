using System;
using System.Collections.Generic;
using System.IO;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.IO.MemoryMappedFiles;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using System.Collections.ObjectModel;
using System.Linq;
using ResourcesLibrary;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    /// <summary>
    /// Entry point for one opened ACDB file. The file path must be set first and only once; the
    /// data queries answer for that opened file.
    /// </summary>
    public interface IACDBFileManager
    {
        /// <summary>
        /// Returns an instance of IACDBFileInfo which can be used by upper layer in order to get some
        /// loaded file information
        /// <para>
        ///     <see cref="IACDBFileInfo"/>
        /// </para>
        /// </summary> 
        IACDBFileInfo FileInfo { get; }

        /// <summary>
        /// Determines whether local copy of the acdb file should be saved to the output directory selected by the user.
        /// This property will always return a proper answer even if no file has yet been opened. This is to provide
        /// flexibility to set the property before even a file is opened.
        /// </summary>
        bool ShouldSaveFile { get; set; }

        /// <summary>
        /// This will return the status of the existence of codec data in the opened ACDB file
        /// <para>
        /// Availibility of this information will be immediate after loading the acdb file
        /// </para>
        /// </summary>
        bool HasCodecDataAccess { get; }

        /// <summary>
        /// This will return the status of the existence of WDSPDynamic data in the opened ACDB file
        /// <para>
        /// Availibility of this information will be immediate after loading the acdb file
        /// </para>
        /// </summary>
        bool HasWDSPDataAccess { get; }

        /// <summary>
        /// This will return the status of the existence of global data in the opened ACDB file
        /// <para>
        /// Availibility of this information will be immediate after loading the acdb file
        /// </para>
        /// </summary>
        bool HasGlobalDataAccess { get; }

        /// <summary>
        /// Gets the device category id stored in the opened ACDB file
        /// </summary>
        /// <param name="categoryId">The device category id is returned here</param>
        QSM_RESULT GetDeviceCategoryId(ref uint categoryId);

        /// <summary>
        /// One time parsing of Calibration Data Pool. This should be used if user wishes not to trust that
        /// just-in-time parsing and ensure that all the parsing will be done first, so that any failures could
        /// be detected immediately at the time of file open. A parsing error returned by this function will 
        /// essentially mean that either the table name or calibration data pool is corrupt. 
        /// </summary>
        /// <param name="result"> The result of the operation is stored here</param>
        /// <param name="tblDefList">The table definition that the application layer wants to parse and check</param>
        /// <param name="mode">The mode such as parse at once or just-in-time</param>
        void ParseCalTables(ref QSMResult result, TableDefinitions tblDefList, PARSE_MODE mode = PARSE_MODE.JIT);

        /// <summary>
        /// This will create a local file that is a copy of the selected opened ACDB file.
        /// This is just a plain copying operation. Typically, the opened file will be auto
        /// saved to a different path/name, which is selected by the user in the file
        /// creation dialog.
        /// </summary>
        /// <param name="isWordAligned">specify that the file to be saved is with
        /// word aligned data or byte aligned</param>
        /// <returns>Whether the file copy operation was successful</returns>
        QSM_RESULT SaveACDBFile(bool isWordAligned);

        /// <summary>
        /// This should be the first application call in order for this class to function in the session
        /// manager layer. Should be called only once from the session manager layer. This data manager
        /// itself will be handling the ACDB archive file
        /// </summary>
        /// <param name="strFilePath">Path of any acdb file with just the [User.][Subsystem.][Edition.][Instance.]acdb extension</param>
        /// <returns>Whether the ACDB file set was successful</returns>
        QSM_RESULT SetFilePath(string strFilePath);

        /// <summary>
        /// This will get the prime indices list present in the given table by parsing the ACDB file from
        /// scratch
        /// <para>
        /// This call will result in parsing of an entire ACDB file from scratch, so it is a costly call
        /// </para>
        /// </summary>
        /// <param name="tblID">The table id of table in whose data pool, indices list is to be obtained</param>
        /// <param name="primeIdxList">The Prime IDX list to be returned <see cref="PrimaryIndices" />
        /// </param>
        void GetPrimeIndicesList(uint tblID, out List<PrimaryIndices> primeIdxList);

        /// <summary>
        /// Tells whether the given table is among the calibration tables of this ACDB file
        /// </summary>
        /// <param name="tblID">The table id of the table to look for</param>
        /// <returns>true when the file holds the table</returns>
        bool CaltableExists(uint tblID);

        /// <summary>
        /// This will get the secondary indices list present in the given table of given prime index by parsing the 
        /// ACDB file from scratch
        /// <para>
        /// This call will result in parsing of an entire ACDB file from scratch, so it is a costly call
        /// </para>
        /// </summary>
        /// <param name="tblID">The table id of table in whose data pool, indices list is to be obtained</param>
        /// <param name="secIdxList">The Prime IDX list to be returned <see cref="SecondaryIndices" />
        /// </param>
        void GetSecondaryIndicesList(uint tblID, PrimaryIndices primaryIdx,
                                     out List<SecondaryIndices> secIdxList);

        /// <summary>
        /// This will get the USECASE related Device Properties
        /// </summary>
        /// <param name="devID">media_id or Media ID of the device</param>
        /// <param name="devProperties">The DeviceProperties structure with basic information</param>
        void GetDeviceInfo(uint devID, ref DeviceProperties devProperties);

        /// <summary>
        /// Gets the calibration data of the given table for the given indices
        /// </summary>
        QSM_RESULT GetCalData(uint tblID, Indices tblIndices, out byte[] payload);

        /// <summary>
        /// Sets the calibration data of the given table for the given indices
        /// </summary>
        QSM_RESULT SetCalData(uint tbleID, Indices tblIndices, byte[] payload, bool CreateIfNotExists = false);

        /// <summary>
        /// Removes the calibration data of the given table for the given indices
        /// </summary>
        QSM_RESULT RemoveCalData(uint tbleID, Indices tblIndices);

        /// <summary>
        /// Gets all the codec properties present in the opened file
        /// </summary>
        void GetAllCodecInfo(out ReadOnlyCollection<CodecProperties> codecInfoList);

        /// <summary>
        /// Gets the properties of the given codec
        /// </summary>
        QSM_RESULT GetCodecInfo(uint codecId, out CodecProperties codecProperties);

        /// <summary>
        /// This will set all the module and param ids for a particular codec type.
        /// </summary>
        /// <param name="codecInfo">A class containing codec properties, such as calibration data,
        /// microphone module and param id, optional speaker module and param id <see cref="CodecProperties" /></param>
        /// <returns>Whether the addition was successful or not.
        /// <para>
        /// Possible return value may include ::ERROR_CODEC_PROPERTY_ALREADY_PRESENT, ::SUCCESS
        /// </para>
        /// </returns>
        QSM_RESULT AddCodecProperties(CodecProperties codecInfo);

        /// <summary>
        /// This will remove a particular codec definition from the database
        /// </summary>
        /// <param name="codecId">The codec whose properties are to be deleted</param>
        /// <returns>Whether the deletion was successful or not</returns>
        QSM_RESULT DeleteCodecProperties(uint codecId);

        /// <summary>
        /// This will add a device property entry to this file
        /// </summary>
        /// <param name="devInfo">A DeviceProperties structure containing the device property info</param>
        /// <returns>Whether the addition was successful or not
        /// <para>
        /// Possible return value may include ERROR_DEVICEPROPERTY_ALREADY_PRESENT, SUCCESS
        /// </para>
        /// </returns>
        QSM_RESULT AddDeviceProperties(DeviceProperties devInfo);

        /// <summary>
        /// This will set a device property
        /// </summary>
        /// <param name="devId">media_id or Media ID of the device</param>
        /// <param name="pid">Property ID or original DSP idx</param>
        /// <param name="payload">Payload read from ACDB file</param>
        /// <returns>Whether the addition was successful or not
        /// <para>
        /// Possible return value may include ERROR_DEVICEPROPERTY_ALREADY_PRESENT, SUCCESS
        /// </para>
        /// </returns>
        QSM_RESULT AddDeviceProperty(uint devId, uint pid, byte[] payload);

        /// <summary>
        /// This will đelete a media ID device property entry along with all the corresponding calibration tables
        /// that are associated with that device.
        /// </summary>
        /// <param name="devId">Media_id of the device</param>
        QSM_RESULT RemoveAllDeviceProperties(uint devId);

        /// <summary>
        /// Removes the calibration data of the given table for the given prime indices
        /// </summary>
        QSM_RESULT RemoveCalData(uint p, PrimaryIndices primeIdx);

        /// <summary>
        /// Gets the data of the given global property
        /// </summary>
        QSMResult GetGlobalPropertyData(uint propertyId, out byte[] globalPropertyData);

        /// <summary>
        /// Sets the data of the given global property
        /// </summary>
        QSMResult SetGlobalPropertyData(uint propertyId, PropertyData globalPropertyData);

        /// <summary>
        /// This will set a wDsp global property
        /// </summary>
        /// <param name="pid">Property ID or original DSP idx</param>
        /// <param name="payload">Payload read from ACDB file</param>
        /// <returns>Whether the addition was successful or not
        /// <para>
        /// Possible return value may include ERROR_GLOBALPROPERTY_ALREADY_PRESENT, SUCCESS
        /// </para>
        /// </returns>
        QSM_RESULT AddWDSPGlobalProperty(uint pid, byte[] payload);

        /// <summary>
        /// This will set the software version information to a particular value. Do not use this function when not needed
        /// </summary>
        /// <param name="toVersion">The new version information to which to make the file updated</param>
        /// <returns>Whether the version information was successfully set or not</returns>
        bool SetSoftwareVersionInfo(IACDBVersionInfo toVersion);

        /// <summary>
        /// This will read all device properties from the loaded acdb file. No temporary changes
        /// are applied on the returned data here
        /// </summary>
        /// <param name="devInfoList">List of device properties parsed according to the loaded software version and returned here</param>
        void GetAllDeviceInfo(out List<DeviceProperties> devInfoList);

        /// <summary>
        /// This will set a global property
        /// </summary>
        /// <param name="pID">Property ID or original DSP idx</param>
        /// <param name="payload">Payload read from ACDB file</param>
        /// <returns>Whether the addition was successful or not
        /// <para>
        /// Possible return value may include ERROR_GLOBALPROPERTY_ALREADY_PRESENT, SUCCESS
        /// </para>
        /// </returns>
        QSM_RESULT AddGlobalProperty(uint pID, PropertyData payload);

        /// <summary>
        /// Sets the calibration data of the given table for the given prime and secondary indices
        /// </summary>
        QSM_RESULT SetCalData(uint tblID, PrimaryIndices primaryIdx, SecondaryIndices secIdx, byte[] payload, bool createIfNotExists = false);

        /// <summary>
        /// Removes the calibration data of the given table for the given prime and secondary indices
        /// </summary>
        QSM_RESULT RemoveCalData(uint tbleID, PrimaryIndices primaryIdx, SecondaryIndices secIdx);

        /// <summary>
        /// Checks whether calibration data exists in the given table for the given prime indices
        /// </summary>
        QSM_RESULT DoesCalDataExist(uint tblID, PrimaryIndices primaryIdx);

        /// <summary>
        /// Overloaded function for Getting AggregateCal Data in the opened ACDB file using primary and
        /// secondary indices.
        /// </summary>
        /// <param name="tblID">The table id from which calibration data is to be obtained</param>
        /// <param name="primeIndices">An object of described type <see cref="Indices"/> specifying prime id indices and related information</param>
        /// <param name="secondaryIndices">An object of described type <see cref="Indices"/> specifying secondary indices and related information</param>
        /// <param name="payload">This will be returned containing calibration data for the requested
        /// indices
        /// </param>
        /// <returns>Whether the data retrieval was successful or not</returns>
        QSM_RESULT GetCalData(uint tblID, PrimaryIndices primeIndices, SecondaryIndices secondaryIndices,
                              out byte[] payload);

        /// <summary>
        /// Sets the data of the given device property
        /// </summary>
        QSMResult SetDevicePropertyData(uint devID, uint propertyId, byte[] devicePropertyData);

        /// <summary>
        /// Gets the AVCS topology information
        /// </summary>
        QSMResult GetAVCSTopInfo(out byte[] avcsTopInfo);

        /// <summary>
        /// Gets the instance id support information
        /// </summary>
        QSMResult GetInstanceIdSupportedInfo(out byte[] payload);

        /// <summary>
        /// Removes a single property of the given device
        /// </summary>
        QSM_RESULT RemoveDeviceProperty(uint devId, uint pid);

        /// <summary>
        /// Releases the resources of the opened file. Call it when the session closes the file, and
        /// make no further calls after it.
        /// </summary>
        void Dispose();

        /// <summary>
        /// Validates the properties present in the opened file
        /// </summary>
        void ValidateProperties(ref QSMResult result);

        /// <summary>
        /// Tells whether the opened file has been modified
        /// </summary>
        QSM_RESULT IsFileModified(out bool isModified);

        /// <summary>
        /// This call will get all the global properties out from the acdb image file
        /// </summary>
        /// <param name="globalProperties"> all the global properties is returned here
        /// <para>
        /// ie GlobalPropertyInfo is a interface which has 
        /// GlobalPropPatchCoefficient - which will have bootstrap, runtime patch coeffs as members
        /// GlobalPropertyCLIC - which will have CLIC and MBDRC configurations as members
        /// </para>
        /// </param>
        void GetAllGlobalProperties(out GlobalPropertyInfo globalProperties);

        /// <summary>
        /// This will edit the device id in bothh device property and cal data tables
        /// </summary>
        /// <param name="oldDeviceID"></param>
        /// <param name="newDeviceID"></param>
        /// <returns></returns>
        QSM_RESULT EditDeviceID(uint oldDeviceID, uint newDeviceID);

        /// <summary>
        /// This will get the corresponing vocoder module list and module direction(UL/DL)for given prime index
        /// </summary>
        /// <param name="primaryIdx">The prime index of Vocoder calibration data</param>
        /// <param name="moduleType">Returned directionality of module.. Each module can have various types. For example,
        /// vocoder COP module has 1 direction and Vocoder PP module has 2 directions in the DL, 2 directions in the UL </param>
        QSM_RESULT GetVocoderModuleMap(PrimaryIndices primaryIdx, ref Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> moduleType);

        /// <summary>
        /// This will set the corresponing vocoder module list and module direction(UL/DL)for given prime index
        /// </summary>
        /// <param name="primaryIdx">The prime index of Vocoder calibration data</param>
        /// <param name="vocoderModuleMap">Directionality of module.. Each module can have various types. For example,
        /// vocoder COP module has 1 direction and Vocoder PP module has 2 directions in the DL, 2 directions in the UL </param>
        QSM_RESULT SetVocoderModuleMap(PrimaryIndices primaryIdx, Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> vocoderModuleMap);

        /// <summary>
        /// Exports the calibration data of the opened file
        /// </summary>
        QSM_RESULT ExportCalData(out ExportFileData calDataFile);

        /// <summary>
        /// Reads the AMDB chunk into a buffer passed by reference, so the method may replace the
        /// caller's array.
        /// </summary>
        QSM_RESULT GetQCAMDBData(ref byte[] chunkdata);
        /// <summary>
        /// Same as the call above, but reads the custom AMDB chunk.
        /// </summary>
        QSM_RESULT GetCustomAMDBData(ref byte[] chunkdata);
        /// <summary>
        /// Writes the given bytes as the AMDB chunk of the opened file.
        /// </summary>
        QSM_RESULT SetQCAMDBData(byte[] chunkdata);
        /// <summary>
        /// Writes the given bytes as the custom AMDB chunk of the opened file.
        /// </summary>
        QSM_RESULT SetCustomAMDBData(byte[] chunkdata);

        /// <summary>
        /// Adds an empty calibration table with the given id to the opened file.
        /// </summary>
        QSM_RESULT AddTable(uint tblID);
        /// <summary>
        /// Removes the calibration table with the given id from the opened file.
        /// </summary>
        QSM_RESULT RemoveTable(uint tblID);
        /// <summary>
        /// Adds a chunk. The id is 64 bits wide, unlike the 32-bit table ids.
        /// </summary>
        QSM_RESULT AddChunk(ulong chunId);

        #region wDsp ACDB Apis

        /// <summary>
        /// Remove Device
        /// </summary>
        /// <param name="devId"></param>
        QSM_RESULT RemoveWDSPDeviceProperties(uint devId);

        /// <summary>
        /// This will add a new device to the wdsp properties
        /// </summary>
        /// <param name="devInfo"></param>
        /// <returns></returns>
        QSM_RESULT AddWDSDeviceProperties(WDSPDeviceProperties devInfo);

        #endregion wDsp ACDB Apis

        /// <summary>
        /// Reads a codec property of a device into the buffer passed by reference.
        /// </summary>
        void GetCodecDeviceProperty(uint devId, uint prptyId, ref PropertyData codecProperty);
        /// <summary>
        /// Sets a codec property that applies to every device.
        /// </summary>
        void SetCodecGlobalProperty(uint prptyId, PropertyData codecProperty);
        /// <summary>
        /// Adds a codec property to one device.
        /// </summary>
        void AddCodecDeviceProperty(uint devId, uint prptyId, PropertyData codecProperty);
        /// <summary>
        /// Changes an existing codec property of one device.
        /// </summary>
        void SetCodecDeviceProperty(uint devId, uint prptyId, PropertyData codecProperty);
        /// <summary>
        /// Reads a global codec property into the buffer passed by reference.
        /// </summary>
        void GetCodecGlobalProperty(uint prptyId, ref PropertyData codecProperty);

        /// <summary>
        /// Gets the calibration data of the given table per module for the given indices
        /// </summary>
        QSM_RESULT GetModuleCalData(uint tblID, Indices tblIndices, out Dictionary<uint, byte[]> payloadMap);

        /// <summary>
        /// Overloaded function for retrieving calibration data present in the opened ACDB file.
        /// </summary>
        /// <param name="dataOffset"></param>
        /// <param name="payloadGuid"></param>
        /// <returns></returns>
        QSM_RESULT GetCalDataGuid(uint dataOffset, out Guid payloadGuid); //For MDW

        /// <summary>
        /// Get All WDSP Device Info
        /// </summary>
        /// <param name="devInfoList"></param>
        void GetAllWdspDeviceInfo(out List<WDSPDeviceProperties> devInfoList);

        /// <summary>
        /// Gets the processor id support information
        /// </summary>
        QSMResult GetProcIdSupportedInfo(out byte[] payload);
    }
    #region Important supporting definitions

    /// <summary>
    /// Tier definition containing its id to name mapping
    /// </summary>
    public struct TierDefinition
    {
        /// <summary>
        /// ID of this tier
        /// </summary>
        public uint TierID;
        /// <summary>
        /// Name of this tier
        /// </summary>
        public uint TierName;
    };

    /// <summary>
    /// Describes the file division depending on how the file is created and stored
    /// </summary>
    public enum FILE_CATEGORY
    {
        /// <summary>
        /// The order of these values gives each one its numeric value, starting at zero, so append
        /// new values at the end rather than inserting them.
        /// </summary>
        UNKNOWN,                     /// Not known as yet
        AUDIOVOICE,                  /// Normal ACDB
        GLOBAL,                      /// Global ACDB containing only CLIC data
        CODEC,
        AMDB,                        /// AMDB file containing afe calibration data
        WHDB,
        ACDB_TARGET,                 /// File that stays on the target
        UNIFIED_QDSP,                /// Unified QDSP file
        CUSTOM,                      /// Custom file holding its own tables
        DB_DELTA_SOFTWARE_BASE,      /// Delta file of the software base
        ACDB_COHO_FILE,              /// ACDB file of the COHO processor
        ACDB_SOC_COMBINED            /// ACDB file combining the SoC's processors
    };

    /// <summary>
    /// Pairs a memory-mapped view accessor with the length of data that is valid within it.
    /// </summary>
    public struct AccessorInfo
    {
        /// <summary>
        /// The view this entry reads from. The struct does not dispose it; disposal is up to its
        /// owner.
        /// </summary>
        public MemoryMappedViewAccessor MemoryMapViewAccessor;
        /// <summary>
        /// Number of valid bytes in the view. It is kept separately because the length of the
        /// mapped view can differ from the data it holds.
        /// </summary>
        public uint Length;
    }

    #endregion
}
