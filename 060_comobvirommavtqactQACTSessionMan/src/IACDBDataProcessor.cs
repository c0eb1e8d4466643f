using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    /// <summary>
    /// Core file and session access for calibration databases. Most calls report their outcome
    /// through a QSMResult and give data back in out parameters.
    /// </summary>
    public interface IACDBDataProcessor
    {
        /// <summary>
        /// To open File
        /// </summary>
        /// <param name="strFilePath"></param>
        /// <param name="ignoreAcdbVersion">If ignoreAcdbVersion is true then it ignores the acdb version if any issues, else 
        /// it throws exception if acdb version is not supported</param>
        /// <returns>returns QSMResult</returns>
        /// <exception cref="PathTooLongException">throws PathTooLongException if it is long</exception>
        /// <exception cref="DirectoryNotFoundException">throws DirectoryNotFoundException if directory not found</exception>
        /// <exception cref="IOException">throws IOException if there is IO error</exception>
        /// <exception cref="UnauthorizedAccessException">throws UnauthorizedAccessException if there is unauthorised access</exception>
        /// <exception cref="ArgumentException">throws ArgumentException if invalid path</exception>
        /// <exception cref="ArgumentNullException">throws ArgumentNullException if filepath is null</exception>
        /// <exception cref="NotSupportedException">throws NotSupportedException if given path is not supported</exception>
        /// <exception cref="FileNotFoundException">throws FileNotFoundException if file doesn't exist</exception>
        QSMResult OpenFile(string strFilePath, bool ignoreAcdbVersion = true);

        /// <summary>
        /// To open File
        /// </summary>
        /// <param name="strFilePath"></param>
        /// <param name="ignoreAcdbVersion">If ignoreAcdbVersion is true then it ignores the acdb version if any issues, else 
        /// it throws exception if acdb version is not supported</param>
        /// <param name="openFileResult">openFileResult will store additional information like if concurrency issue</param>
        /// <returns>returns QSMResult</returns>
        /// <exception cref="PathTooLongException">throws PathTooLongException if it is long</exception>
        /// <exception cref="DirectoryNotFoundException">throws DirectoryNotFoundException if directory not found</exception>
        /// <exception cref="IOException">throws IOException if there is IO error</exception>
        /// <exception cref="UnauthorizedAccessException">throws UnauthorizedAccessException if there is unauthorised access</exception>
        /// <exception cref="ArgumentException">throws ArgumentException if invalid path</exception>
        /// <exception cref="ArgumentNullException">throws ArgumentNullException if filepath is null</exception>
        /// <exception cref="NotSupportedException">throws NotSupportedException if given path is not supported</exception>
        /// <exception cref="FileNotFoundException">throws FileNotFoundException if file doesn't exist</exception>
        QSMResult OpenFile(string strFilePath, bool ignoreAcdbVersion, out OpenFileResult openFileResult);


        /// <summary>
        /// To import workspace
        /// </summary>
        /// <param name="strQWSPFilePath"></param>
        /// <returns>returns QSMResult</returns>
        QSMResult ImportWorkspace(string strQWSPFilePath);

        /// <summary>
        /// To generate default workspace file for ACDB File/s
        /// </summary>
        /// <param name="dirPath"></param>
        /// <param name="acdbFileNameList"></param>
        /// <param name="defaultWspFilePath"></param>
        /// <returns></returns>
        QSMResult GenerateDefaultWspFileForOnlineMode(string dirPath, List<string> acdbFileNameList, ref string defaultWspFilePath);

        /// <summary>
        /// To check if the file is modified
        /// </summary>
        /// <param name="isModified"></param>
        /// <returns></returns>
        QSMResult IsFileModified(out bool isModified);

        /// <summary>
        /// To save the opened file
        /// </summary>
        /// <returns>returns QSMResult</returns>
        QSMResult SaveFile();


        /// <summary>
        /// Save the Ace file As
        /// </summary>
        /// <param name="FileTypeList"></param>
        /// <param name="isWordAligned"></param>
        /// <param name="deletedFileList"></param>  // used to support deleted files recovery
        /// <returns></returns>
        QSMResult SaveFileAs(List<QSMFileTypeInfo> FileTypeList, bool isWordAligned = false, List<QSMFileTypeInfo> deletedFileList = null);

        /// <summary>
        /// Saves every file in the session, unlike SaveFile, which saves only the opened file.
        /// </summary>
        QSMResult SaveAllFiles();

        /// <summary>
        /// To close the opened file
        /// </summary>
        /// <param name="ignoreIfUnsaved"></param>
        /// <returns>returns QSMResult</returns>
        QSMResult CloseFile(bool ignoreIfUnsaved = false);

        /// <summary>
        /// To get the list of tables
        /// </summary>
        /// <param name="lstCalDataTables"> caldatatables will have the list of caldatatable</param>
        /// <returns>returns QSMResult</returns>
        QSMResult GetTableList(out List<CalDataTable> lstCalDataTables);


        /// <summary>
        /// To get primary indices list
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="tblID"></param>
        /// <param name="primaryIndicesList">primaryIndicesList will have the primaryIndices list</param>
        /// <returns>returns QSMResult</returns>
        QSMResult GetPrimaryIndicesList(QSMFileTypeInfo fileInfo, uint tblID, out List<PrimaryIndices> primaryIndicesList);

        /// <summary>
        /// To get secondary list
        /// </summary>
        /// <param name="tableID"></param>
        /// <param name="primaryIdx"></param>
        /// <param name="lstSecondaryIndices">lstSecondaryIndices will have the secondaryIndices list for the selected primaryIndices</param>
        /// <returns>returns QSMResult</returns>
        QSMResult GetSecondaryIndicesList(uint tableID, PrimaryIndices primaryIdx, 
            out List<SecondaryIndices> lstSecondaryIndices);
        /// <summary>
        /// To get the calibration data
        /// </summary>
        /// <param name="tableID"></param>
        /// <param name="primaryIndices"></param>
        /// <param name="secondaryIndices"></param>
        /// <param name="baCalData"> baCalData will have byte array of the calibration data </param>
        /// <returns>returns QSMResult</returns>
        QSMResult GetData(uint tableID, PrimaryIndices primaryIndices, SecondaryIndices secondaryIndices, out byte[] baCalData );

        /// <summary>
        /// To get the calibration data for indices list
        /// </summary>
        /// <param name="tableID"></param>
        /// <param name="indicesList"></param>
        /// <param name="baCalData"> baCalData will have byte array of the calibration data </param>
        /// <returns>returns QSMResult</returns>
        QSMResult GetData(uint tableID, Indices indicesList, out byte[] baCalData);

        /// <summary>
        /// To get module data for loggings
        /// </summary>
        /// <param name="tableID"></param>
        /// <param name="indicesList"></param>
        /// <param name="baCalDataMap"></param>
        /// <returns></returns>
        QSMResult GetModuleData(uint tableID, Indices indicesList, out Dictionary<uint, byte[]> baCalDataMap);
        /// <summary>
        /// This API is used to get the GUID for the data which is available in the ChunkData DataId
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="dataOffset"></param>
        /// <param name="calDataGuid"></param>
        /// <returns></returns>
        QSMResult GetDataGuid(QSMFileTypeInfo fileInfo, uint dataOffset, out Guid calDataGuid);
        /// <summary>
        /// This API is used to set the data for particular primary indices and secondary indices list
        /// </summary>
        /// <param name="tableID"></param> required to identify the table
        /// <param name="primaryIndices"></param> to identify a module in the v1 acdb files
        /// <param name="secondaryIndices"></param> to identify the device pair
        /// <param name="baCalData"></param> calibration data
        /// <returns></returns>
        QSMResult SetData(uint tableID, PrimaryIndices primaryIndices, SecondaryIndices secondaryIndices, byte[] baCalData);

        /// <summary>
        /// This API is used to set the data for particular indices list. 
        /// For V1 files this API will behave differently based on the second filed CreateIfNotExists
        /// For V2 files this API will always create a record if not available for given indices list
        /// </summary>
        /// <param name="tableID"></param> required to identify the table
        /// <param name="indicesList"></param> Indices containing primary and secondary indices
        /// <param name="baCalData"></param> calibration data
        /// <param name="CreateIfNotExists">For V1 files this is optional. For V2 files there is no need to pass this. </param>
        /// Default behavior of the API will be for V1 : not to create records if indices not present for create it has to be passed explicitly
        /// Default behavior of the API will be for V2 : create records if indices not exists
        /// <returns></returns>
        QSMResult SetData(uint tableID, Indices indicesList, byte[] baCalData, bool CreateIfNotExists = false);
        /// <summary>
        /// This API is used to delete the data for given table id for particular indices list
        /// </summary>
        /// <param name="tableId"></param> to identify the table containing the data
        /// <param name="indicesList"></param> indices list required to delete individual record(s)
        /// <returns></returns>
        QSMResult DeleteData(UInt32 tableId, Indices indicesList);

        /// <summary>
        /// To get AcdbFileInfo
        /// </summary>
        /// <param name="ACDBFileInfoList"></param>
        /// <returns></returns>
        QSMResult GetACDBFilesInfo(out List<IACDBFileInfo> ACDBFileInfoList);
        /// <summary>
        /// To get openedfile List
        /// </summary>
        /// <param name="FileTypeList"></param>
        /// <returns></returns>
        QSMResult GetOpenedFilesList(out List<QSMFileTypeInfo> FileTypeList);

        /// <summary>
        /// To get file list
        /// </summary>
        /// <param name="FileTypeList"></param>
        /// <returns></returns>
        QSMResult GetSessionFileList(out List<QSMFileTypeInfo> FileTypeList);

        /// <summary>
        /// To export the tuning data to xml
        /// </summary>
        /// <param name="strXMLFileName"></param>
        /// <returns></returns>
        QSMResult ExportTuningDataToXML(string strXMLFileName);

        /// <summary>
        /// To Import the tuning data from xml
        /// </summary>
        /// <param name="strXMLFileName"></param>
        /// <returns></returns>
        QSMResult ImportTuningDataFromXML(string strXMLFileName);

        /// <summary>
        /// To check whether if the file that has loaded is amdb only file or not
        /// amdb only file -> files extension with .awp
        /// </summary>
        /// <param name="isSupported"></param>
        /// <returns></returns>
        QSMResult IsOnlyAMDBFileLoaded(out bool isSupported);

        /// <summary>
        /// to get the calViewUIPersistData
        /// </summary>
        /// <param name="tableID"></param>
        /// <param name="indicesList"></param>
        /// <param name="binData"></param>
        /// <returns></returns>
        QSMResult GetCalViewUIPersistData(uint tableID, Indices indicesList, out byte[] binData);

        /// <summary>
        /// To set CalViewUIPersistData
        /// </summary>
        /// <param name="tableID"></param>
        /// <param name="indicesList"></param>
        /// <param name="binData"></param>
        /// <returns></returns>
        QSMResult SetCalViewUIPersistData(uint tableID, Indices indicesList, byte[] binData);

        /// <summary>
        /// Raised while a file is being opened and a CDSP table definition is needed, so the
        /// handler has to be attached before OpenFile is called.
        /// </summary>
        event QSMDelegateOpenFileCDSPDefRequired OnCDSPTableDefRequired;

        /// <summary>
        /// To check if the loaded file supports instance Ids in areas
        /// </summary>
        /// <param name="isSupported"></param>
        /// <returns></returns>
        QSMResult IsInstanceIdsSupported(out bool isSupported);
        
        /// <summary>
        /// To Check whether file has ProcID support 
        /// </summary>
        /// <param name="isSupported"></param>
        /// <returns></returns>
        QSMResult ProcIDSupported(out bool isSupported);

        /// <summary>
        /// To check whether toe file contains softwareName and CodecName info
        /// </summary>
        /// <param name="isSWPConfig"></param>
        /// <param name="isCodecConfig"></param>
        /// <returns></returns>
        QSMResult IsSWPNameCodecConfigurable(out bool isSWPConfig, out bool isCodecConfig);

        /// <summary>
        /// To Update the software version 
        /// </summary>
        /// <param name="swpName"></param>
        /// <returns></returns>
        QSMResult UpdateSWPName(string swpName);

        /// <summary>
        /// To retrieve acdb delta file data, this is supported only for files above version v2.1
        /// </summary>
        /// <param name="acdbDeltaFile"></param>
        /// <param name="fileData"></param>
        /// <returns></returns>
        QSMResult GetAcdbDeltaFileData(string acdbDeltaFile, out List<FileData_1_0> fileData);

        /// <summary>
        /// To set acdb delta file data, this is supported only for files above version v2.1
        /// </summary>
        /// <param name="fileData"></param>
        /// <returns></returns>
        QSMResult SetAcdbDeltaFileData(List<FileData_1_0> fileData);
    }
}
