/*
 * Declares the disposable contract for a workspace that holds several ACDB file managers and gives
 * access to their data by table ID and indices. Callers parse or import files, then read, write
 * and remove payloads through index-based calls, and save one file, all files or a chosen set.
 * Most members report their outcome through a QSMResult, either returned or passed by ref. A few
 * return QSM_RESULT or nothing. Two events let subscribers react to CDSP table definition requests
 * and to batch-copy index progress.
 */
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using ResourcesLibrary;
using System;
using System.Collections.Generic;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel.Composition.Hosting;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.WorkspaceFileManagerNS
{
    internal interface IWorkspaceFileManager : IDisposable
    {
        string FilePath { get; set; }

        /// <summary>
        /// Keyed by a UInt32. The same file-info type is also handed out as a plain list by
        /// GetACDBFilesInfo.
        /// </summary>
        Dictionary<UInt32, IACDBFileInfo> ACDBFileInfoList { get; }
        string WorkspaceVersionIDStr { get; }
        List<IACDBFileManager> ACDBFileManagerList { get; }
        Dictionary<UInt32, IACDBFileManager> ACDBFileManagerMap { get;}
        bool IsWorkspaceFile { get; }
        bool IsWorkspaceFileRequired { get;}
        bool IsAMDBFile { get; }
        #region Fileoperations
        event QSMDelegateOpenFileCDSPDefRequired OnCDSPTableDefRequired;
        event QSMDelegateBatchCopyIndicesGenerationProgress BatchCopyIndicesGenerationProgressEvent;
        void SetModifiedFlag(bool value);
        /// <summary>
        /// Failure comes back through the ref result, not a return value, so C# requires the caller
        /// to assign result before the call. parseMode falls back to PARSE_MODE.JIT when omitted.
        /// </summary>
        void ParseFile(DefinitionsManager definitionManager, ref QSMResult result, PARSE_MODE parseMode = PARSE_MODE.JIT);
        void ImportWorkspaceFile(string strQWSPFilePath, ref QSMResult resultQWMdl);
        QSMResult SaveFile();
        QSMResult SaveAllFiles();
        /// <summary>
        /// One call takes the files to write, a separate list of files to delete, and a
        /// word-alignment flag.
        /// </summary>
        QSMResult SaveFileAs(List<QSMFileTypeInfo> FileTypeList, bool isWordAligned, List<QSMFileTypeInfo> deletedFileList);
        QSMResult GetFileList(out List<QSMFileTypeInfo> FileTypeList);
        QSMResult GetOpenedFilesList(out List<QSMFileTypeInfo> FileTypeList);
        #endregion
                
        #region Index_Accessors
        /// <summary>
        /// Three overloads differ in scope: no file argument, an explicit QSMFileTypeInfo, or the
        /// global file. Each reports status through result by ref.
        /// </summary>
        List<PrimaryIndices> GetPrimaryIndicesList(UInt32 tblID, ref QSMResult result);
        List<PrimaryIndices> GetPrimaryIndicesList(QSMFileTypeInfo fileInfo, UInt32 tblID, ref QSMResult result);
        List<PrimaryIndices> GetPrimaryIndicesListGlobalFile(UInt32 tblID, ref QSMResult result);
        /// <summary>
        /// Secondary indices are requested per primary index, so the caller needs a PrimaryIndices
        /// value, such as one from GetPrimaryIndicesList, before calling.
        /// </summary>
        List<SecondaryIndices> GetSecondaryIndicesList(UInt32 tblID, PrimaryIndices primeIdx, ref QSMResult result);
        QSMResult GetCalData(UInt32 tbleID, Indices tblIndices, out byte[] payload);
        /// <summary>
        /// CreateIfNotExists is false when omitted. SetCalDataGlobalFile has the same default.
        /// </summary>
        QSMResult SetCalData(UInt32 tbleID, Indices tblIndices, byte[] payload, bool CreateIfNotExists = false); 
        QSMResult RemoveCalData(UInt32 tbleID, Indices tblIndices);
        #endregion


        #region Device_Codec_Specific_Accessors
        string OpenADSPWorkspaceInfo { get; set;}
        string OpenCDSPWorkspaceInfo { get; set; }
        QSMResult GetAllDeviceInfo(out List<DeviceProperties> devInfoList);
        QSMResult GetAllDeviceInfo(QSMFileTypeInfo fileInfo, out List<DeviceProperties> devInfoList);
        QSMResult GetDeviceInfo(UInt32 DeviceID, out DeviceProperties devInfo);
        QSMResult GetGlobalInfo(out GlobalPropertyInfo globalInfo);
        QSMResult SetGlobalInfo(GlobalPropertyInfo globalInfo);
        QSMResult GetGlobalPropertyData(UInt32 propertyId, out byte[] globalPropertyData);
        QSMResult SetGlobalPropertyData(UInt32 propertyId, byte[] globalPropertyData);
        QSMResult GetAllCodecInfo(out List<CodecProperties> codecInfoList);
        QSMResult AddCodecInfo(CodecProperties codecInfo);
        QSMResult DeleteCodecInfo(UInt32 codecId);
        QSMResult GetCodecInfo(UInt32 codecId, out CodecProperties codecProperties);
        QSMResult DeleteDeviceInfo(UInt32 deviceId);
        QSMResult CreateCodecAcdbFileInstance();
        QSMResult RemoveCodecAcdbFileInstance();
        QSMResult IsADSP_MDW_Supported();
        QSMResult RemoveWdspInfoFromWorkspace();
        #endregion

        #region EditFunctions
        /// <summary>
        /// Gives back payloads in a map keyed by uint, where GetCalData gives one byte array.
        /// </summary>
        QSMResult GetModuleCalData(UInt32 tbleID, Indices tblIndices, out Dictionary<uint,byte[]> payloadMap);
        /// <summary>
        /// The chunk buffers pass by ref, so the method can replace the caller's array reference
        /// rather than only fill it.
        /// </summary>
        QSMResult GetQCAMDBData(ref byte[] chunkdata);
        QSMResult GetCustomAMDBData(ref byte[] chunkdata);
        QSMResult GetCustomAMDBData(string filePath, ref byte[] chunkdata);
        QSMResult SetQCAMDBData(byte[] chunkdata);
        QSMResult SetCustomAMDBData(byte[] chunkdata);
        QSMResult GetACDBFileVersionForGlobalFile(out IACDBVersionInfo verInfo);
        QSMResult GetCalDataGlobalFile(UInt32 tbleID, Indices tblIndices, out byte[] payload);
        QSMResult SetCalDataGlobalFile(UInt32 tbleID, Indices tblIndices, byte[] payload, bool CreateIfNotExists = false);
        QSMResult GetACDBFilesInfo(out List<IACDBFileInfo> ACDBFileInfoList);
        QSMResult GetLatestACDBFileVersion(out IACDBVersionInfo verInfo);
        QSMResult GetACDBFileVersionForDeviceID(UInt32 deviceID, out IACDBVersionInfo verInfo);
        /// <summary>
        /// Unlike most members, this returns QSM_RESULT. It yields the version as three ref uints,
        /// which the caller must assign first.
        /// </summary>
        QSM_RESULT GetMinQACTVersion(string filePath, ref uint major, ref uint minor, ref uint revision);
        QSMResult AddTable(FILE_CATEGORY fileCategory, UInt32 tblID);
        QSMResult RemoveTable(FILE_CATEGORY fileCategory, UInt32 tblID);
        QSMResult EditDeviceIDInAllFiles(uint oldDeviceID, uint newDeviceID);
        QSMResult AddChunk(FILE_CATEGORY fileCategory, UInt64 chunkId);
        QSMResult GetAllWdspDeviceInfo(out List<WDSPDeviceProperties> wdspDevInfoList);
        QSMResult GetCodecGlobalProperty(uint prptyId, out PropertyData prptyData);
        QSMResult SetCodecGlobalProperty(uint prptyId, PropertyData prptyData);
        QSMResult GetCodecDeviceProperty(uint devId, uint prptyId, out PropertyData prptyData);
        QSMResult AddCodecDeviceProperty(uint devId, uint prptyId, PropertyData prptyData);
        QSMResult SetCodecDeviceProperty(uint devId, uint prptyId, PropertyData prptyData);
        /// <summary>
        /// Both overloads return their matches in a list passed by ref, so the caller supplies an
        /// assigned list variable. This overload also takes a source table ID.
        /// </summary>
        QSMResult GetPossibleTargetIndicesFromTableData(uint sourceID,uint sourceTableID, bool includeSimilarModules, ref List<BatchCopyIndices> possibleTargetIndices);
        QSMResult GetPossibleTargetIndicesFromTableData(uint sourceID, bool includeSimilarModules, ref List<BatchCopyIndices> tmpPossibleTargetIndices);
        void UpdateWSPVersionID(string versionID);
        QSMResult DeleteADeviceCalDataFromOneTable(uint deviceId, uint tblID);
        QSMResult RemoveACDBFilesInfo(IACDBFileManager acdbFM);
        void SetDevicePropertiesDefWDSP(XmlNode defNode);
        void SetGlobalPropertiesDefWDSP(XmlNode defNode);
        QSMResult GetVocoderModuleTypeForPrimaryIndices(PrimaryIndices primaryIdx, out Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> moduleType);
        QSMResult GetCalDataGuid(QSMFileTypeInfo fileInfo, uint dataOffset, out Guid payloadGuid);
        #endregion
        QSMResult IsFileModified(out bool isModified);
        QSMResult RefreshDevicePropertiesNameDB();
        QSMResult RefreshCodecPathPropertiesNameDB();
        QSMResult RefreshGlobalPropertiesNameDB();
        Dictionary<uint, uint> GetPidVersions(QSMFileTypeInfo fileInfo, ref QSMResult result);
        QSM_RESULT DeleteAllDeviceProperties(uint devId);
        QSMResult ExportCalData(out List<ExportFileData> calDataFileList);
        /// <summary>
        /// Returns void, so neither UI persist call reports failure through a result value.
        /// </summary>
        void GetUIPersistData(uint tblID, Indices indices, out byte[] binData);
        void SetUIPersistData(uint tblID, Indices indices, byte[] binData);
        QSMResult GetGlobalACDBFileManager(out IACDBFileManager acdbFileManager);
        QSMResult GetVocoderLibrary(out VocoderLib vocLibrary);
        QSMResult IsInstanceIdsSupported(out bool isSupported);
        QSMResult ProcIDSupported(out bool isSupported);

        /// <summary>
        /// Returns QSM_RESULT, like GetMinQACTVersion and DeleteAllDeviceProperties, rather than
        /// QSMResult.
        /// </summary>
        QSM_RESULT GetWholeACDBBinaryData(out byte[] binData);
        /// <summary>
        /// A delta file can be written in one call here, or in two steps. In the two-step path,
        /// SetAcdbDeltaFileData fills an ACDBDeltaFileManager passed by ref, and
        /// SaveAcdbDeltaFileData writes it. Both save paths report the written names through
        /// acdbDeltaFileNames.
        /// </summary>
        QSMResult SaveAcdbDeltaFile(QSMFileTypeInfo fileInfo, List<ParamTableInfo> comparisonData, string acdbDeltaFilePath, out string acdbDeltaFileNames);
        QSMResult SetAcdbDeltaFileData(QSMFileTypeInfo fileInfo, DeltaParamTableInfo comparisonData, ref ACDBDeltaFileManager acdbDeltaFileManager);
        QSMResult SaveAcdbDeltaFileData(QSMFileTypeInfo fileInfo, string acdbDeltaFilePath, ACDBDeltaFileManager acdbDeltaFileManager, out string acdbDeltaFileNames);
        /// <summary>
        /// Gives two independent flags through out parameters: one for the SWP name and one for
        /// codec configurability.
        /// </summary>
        QSMResult IsSWPNameCodecConfigurable(out bool isSWPConfig, out bool isCodecConfig);
        QSMResult UpdateSWPName(string swpName);
        bool IsWhsNodePresent();
        QSMResult GetAcdbDeltaFileData(string acdbDeltaFile, out List<FileData_1_0> fileData);
        /// <summary>
        /// Takes FileData_1_0 entries of the type GetAcdbDeltaFileData gives out. The other
        /// SetAcdbDeltaFileData overload takes a DeltaParamTableInfo and a file manager instead.
        /// </summary>
        QSMResult SetAcdbDeltaFileData(List<FileData_1_0> fileData);
        /// <summary>
        /// Takes a single device ID and name pair, so renaming several devices needs one call for
        /// each.
        /// </summary>
        void UpdateDeviceNameInNameDb(KeyValuePair<uint, string> devIDNameMap);
    }
}
