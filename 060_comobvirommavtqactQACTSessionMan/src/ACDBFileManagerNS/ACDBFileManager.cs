/*
 * Keeps one ACDB or AMDB calibration file open as a metafile object and exposes its calibration
 * tables, indices, device, codec, WDSP, global-property and AMDB chunk data through one manager.
 * Each object is built by a static factory. CreateAMDBInstance and CreateCodecInstance also create
 * the metafile through ACDBMetaFileFactory. CreateInstance only reads version info, so ParseHeader
 * must run before any method that calls m_acdbMeta directly, followed by ValidateProperties or
 * ParseCalTables. Most methods forward straight to m_acdbMeta. Optional features are found by
 * casting m_acdbMeta to an accessor interface; when the cast fails the method returns null, an
 * error code or does nothing. Outcomes come back either as a QSM_RESULT code or logged into a
 * caller's QSMResult.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using ResourcesLibrary;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.ACDBV3FileNS;
using uint_t = System.UInt32;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    /// <summary>
    /// Owns the metafile and its file info; instances come only from the static factories because
    /// the constructor is private.
    /// </summary>
    internal class ACDBFileManager : IACDBFileManager, IDisposable
    {
        /// <summary>
        /// Path and version of the file; passed by ref to the metafile factory, which may replace
        /// it. Stays null when CreateInstance finds no file or cannot read its version.
        /// </summary>
        private ACDBFileInfo m_acdbFileInfo;
        /// <summary>
        /// Parsed file contents; null until a factory method or ParseHeader assigns it, and
        /// released by Dispose.
        /// </summary>
        private ACDBMetaFile m_acdbMeta;

        #region public properties

        public bool ShouldSaveFile { get; set; }

        /// <summary>
        /// Because the "is" test is false for null, this and the two checks below report false
        /// before any metafile exists.
        /// </summary>
        public bool HasCodecDataAccess
        {
            get { return(this.m_acdbMeta is ICodecDataAccessor ); }
        }

        public bool HasWDSPDataAccess
        {
            get { return (this.m_acdbMeta is IWDSPDataAccessor); }
        }

        public bool HasGlobalDataAccess
        {            
            get { return (this.m_acdbMeta is IGlobalPropertyDataAccessor);}

        }

        #endregion public properties

        #region Internal Properties
        /// <summary>
        /// Same object as FileInfo, but typed as the concrete class for use inside the assembly.
        /// </summary>
        internal ACDBFileInfo AcdbFileInfo
        {
            get { return (this.m_acdbFileInfo); }
        }
        #endregion Internal Properties

        #region Constructors
        private ACDBFileManager()
        {
        }

        /// <summary>
        /// Builds a manager for an AMDB file with fixed version info and creates its metafile, but
        /// does not parse calibration tables as CreateCodecInstance does. A new QSMResult replaces
        /// whatever the caller passed. The object is returned even on failure, so callers must
        /// check result before using it.
        /// </summary>
        public static ACDBFileManager CreateAMDBInstance(string acdbFilePath,
            DefinitionsManager defMgr, ref QSMResult result)
        {
            result = new QSMResult();
            ACDBFileManager FileManagerObj = new ACDBFileManager();
            // The version is set here rather than read from the file; for example the file info
            // always reports "AMDB" 1.0.0.
            AcdbVersionInfo versionInfo = new AcdbVersionInfo("AMDB",1,0,0);
            FileManagerObj.m_acdbFileInfo = new ACDBFileInfo(acdbFilePath, versionInfo);
            // Both fields go by ref so the factory can fill m_acdbMeta and adjust the file info in
            // place.
            QSM_RESULT retVal = ACDBMetaFileFactory.CreateAMBDInstance(ref FileManagerObj.m_acdbMeta,ref FileManagerObj.m_acdbFileInfo, defMgr);
            if (retVal == QSM_RESULT.SUCCESS)
            {
                result.LogSuccess("Created AMDB File Manager object");
            }else
            {
                result.LogError(retVal, "Failed to create AMDB Metafile object"); 
            }
            return FileManagerObj;
        }

        /// <summary>
        /// Builds a codec-category manager in two stages: the metafile is created with the caller's
        /// version info, then every calibration table is parsed at once in JIT mode. Either stage
        /// can fail and logs its own error into a fresh QSMResult, and the object is returned in
        /// both cases.
        /// </summary>
        public static ACDBFileManager CreateCodecInstance(string acdbFilePath, AcdbVersionInfo versionInfo,
            DefinitionsManager defMgr,  ref QSMResult result)
        {
            result = new QSMResult();
            ACDBFileManager FileManagerObj = new ACDBFileManager();
            FileManagerObj.m_acdbFileInfo = new ACDBFileInfo(acdbFilePath,versionInfo);
            QSM_RESULT retVal = ACDBMetaFileFactory.CreateInstance(ref FileManagerObj.m_acdbMeta, ref FileManagerObj.m_acdbFileInfo,
            defMgr, FILE_CATEGORY.CODEC);
            if (retVal == QSM_RESULT.SUCCESS)
            {
                TableDefinitions TblDefMap;                
                // Table definitions come from the same definitions manager that was given to the
                // factory, so creation and parsing see one set of definitions.
                defMgr.GetTableDefinitions(out TblDefMap);
                QSM_RESULT parseRetVal = FileManagerObj.m_acdbMeta.InitializeCalData(TblDefMap, PARSE_MODE.JIT);
                if (parseRetVal == QSM_RESULT.SUCCESS)
                {
                    result.LogSuccess("Created Codec File object");
                }
                else
                {
                    result.LogError(parseRetVal, "Could not parse caltables successfully for file: " + acdbFilePath);
                }
            }else
            {
                result.LogError(retVal, "Failed to create Codec file object"); 
            }
            return FileManagerObj;
        }

        /// <summary>
        /// Only checks that the file exists and reads its version into the file info; the metafile
        /// is left null for ParseHeader to create. Unlike the other two factories, this one does
        /// not create a QSMResult, so the caller must pass an existing one.
        /// </summary>
        public static ACDBFileManager CreateInstance(string acdbFilePath, ref QSMResult result)
        {
            ACDBFileManager FileManagerObj = new ACDBFileManager();
            // On a missing file or a failed version read the object is still returned, with
            // m_acdbFileInfo left null.
            if (File.Exists(acdbFilePath))
            {
                AcdbVersionInfo versionInfo = null;
                QSM_RESULT retVal = ACDBMetaFile.GetACDBVersionInfo(acdbFilePath, ref versionInfo );
                if (retVal == QSM_RESULT.SUCCESS)
                {
                    FileManagerObj.m_acdbFileInfo = new ACDBFileInfo(acdbFilePath, versionInfo);                   
                    result.LogSuccess();
                }else
                {
                    result.LogError(retVal, "Unable to get ACDB file version info for file: " + acdbFilePath);
                }
            }else
            {
                result.LogError(QSM_RESULT.ERROR_INVALID_FILE_PATH, "ACDB File does not exists: " + acdbFilePath);
            }
            return FileManagerObj;
        }

        /// <summary>
        /// Updates the version on the file info and on the metafile; the returned bool is only the
        /// metafile's answer.
        /// </summary>
        public bool SetSoftwareVersionInfo(IACDBVersionInfo toVersion)
        {
            bool retVal;
            m_acdbFileInfo.SetSoftwareVersionInfo(toVersion);
            retVal = this.m_acdbMeta.SetSoftwareVersionInfo(toVersion);
            return retVal;
        }
        #endregion Constructors

        public IACDBFileInfo FileInfo
        {
            get { return (m_acdbFileInfo); }
        }

        /// <summary>
        /// Api for getting device core category
        /// </summary>
        /// <returns></returns>
        public QSM_RESULT GetDeviceCategoryId(ref UInt32 categoryId)
        {
            // The category enum is cast to its numeric value; this method never reports a failure.
            categoryId = (UInt32)this.m_acdbFileInfo.DeviceCategory;
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Creates the metafile for a file opened with CreateInstance and sorts the factory's code
        /// into success, warning or error on the caller's result. A FileTypeNotFoundException from
        /// the factory becomes ERROR_FILE_TYPE_NOT_FOUND carrying the exception message. Other
        /// exceptions propagate.
        /// </summary>
        public void ParseHeader(DefinitionsManager defManager, ref QSMResult result)
        {   
            QSM_RESULT retVal = QSM_RESULT.ERROR_UNKNOWN;
            try
            {
                // Do not update the request header, in logging conditions. Passing File Category as UNKNOWN
                retVal = ACDBMetaFileFactory.CreateInstance(ref m_acdbMeta, ref m_acdbFileInfo, defManager, FILE_CATEGORY.UNKNOWN);
                // This warning is logged as a warning rather than an error, so the caller can go
                // on even though the factory did not return SUCCESS.
                if (retVal == QSM_RESULT.WARNING_REQUIRE_CDSP_TABLE_DEF)
                {
                    result.LogWarning(retVal);
                }else if(retVal == QSM_RESULT.SUCCESS)
                {
                    result.LogSuccess();
                }else
                {
                    result.LogError(retVal, "Failed to parse header for file: " + m_acdbFileInfo.FilePath);
                }
            } catch (FileTypeNotFoundException fe) 
            {
                retVal = QSM_RESULT.ERROR_FILE_TYPE_NOT_FOUND;
                result.LogError(retVal, fe.Message);
            }
        }

        /// <summary>
        /// Asks the metafile to validate its properties. WARNING_REQUIRE_QWSP_FILE is passed on as
        /// a warning. Any other non-success code is logged as an error that names the file path.
        /// Requires m_acdbMeta to be set.
        /// </summary>
        public void ValidateProperties(ref QSMResult result)
        {
            QSM_RESULT retVal = m_acdbMeta.ValidateProperties();
            if(retVal == QSM_RESULT.SUCCESS)
            {
                result.LogSuccess();
            }
            else if (retVal == QSM_RESULT.WARNING_REQUIRE_QWSP_FILE)
            {
                result.LogWarning(QSM_RESULT.WARNING_REQUIRE_QWSP_FILE, "Require workspace file information");
            } else
            {
                result.LogError(retVal, "Could not parse caltables successfully for file: " + m_acdbFileInfo.FilePath);
            }
        }

        /// <summary>
        /// Parse metafile caltable.
        /// </summary>
        /// <param name="result">output result</param>
        /// <param name="tblDefList">table definitions</param>
        /// <param name="mode">JIT or DELAYED mode</param>
        public void ParseCalTables(ref QSMResult result, TableDefinitions tblDefList, PARSE_MODE mode)
        {    
            // Parsing uses whatever definitions and mode the caller supplies, so a file opened
            // with CreateInstance and ParseHeader is parsed here rather than at creation.
            QSM_RESULT enRetVal = m_acdbMeta.InitializeCalData(tblDefList, mode);
            if (enRetVal == QSM_RESULT.SUCCESS)
            {
                result.LogSuccess();
            }
            else
            {
                result.LogError(enRetVal, "Could not parse caltables successfully for file: " + m_acdbFileInfo.FilePath);
            }
        }

        /// <summary>
        /// Save the ACDB file at  the location it was loaded from
        /// </summary>
        /// <param name="isWordAligned">Is ACDB file required to be word aligned or not</param>
        public QSM_RESULT SaveACDBFile(bool isWordAligned)
        {
            // Only the parent directory is checked; it is not created. For example
            // "C:\\cal\\a.acdb" needs "C:\\cal" to exist. A bare "a.acdb" gives an empty directory
            // name, for which Directory.Exists is false, so ERROR_INVALID_FILE_PATH is returned.
            String strParentDir = Path.GetDirectoryName(this.m_acdbFileInfo.FilePath);
            if (Directory.Exists(strParentDir))
            {
                return this.m_acdbMeta.SaveFile(this.m_acdbFileInfo.FilePath, isWordAligned);
            }
            else
            {
                return QSM_RESULT.ERROR_INVALID_FILE_PATH;
            }
        }

        public QSM_RESULT IsFileModified(out bool isModified)
        {
            QSM_RESULT rc;
            // Whether the file is modified is decided entirely by the metafile; this layer keeps
            // no dirty flag of its own.
            rc = this.m_acdbMeta.IsFileModified(out isModified);
            return ( rc );
        }
        /// <summary>
        /// Get all the Primary Indices List
        /// </summary>
        /// <param name="tblID">table Id</param>
        /// <param name="primaryIdxList">the outputted Primary Index List</param>
        public void GetPrimeIndicesList(UInt32 tblID, out List<PrimaryIndices> primaryIdxList)
        {
            // Pass-through; the list is produced by the metafile for the given table.
            this.m_acdbMeta.GetPrimaryIndicesList( tblID, out primaryIdxList);
        } // GetPrimeIndicesList ()

        /// <summary>
        /// Tells whether the table is among the tables of the ACDB file
        /// </summary>
        /// <param name="tblID">table Id</param>
        /// <returns>true when the file holds the table</returns>
        public bool CaltableExists(UInt32 tblID)
        {
            // Lookup is by table ID only; no indices are involved.
            return this.m_acdbMeta.ContainsTable(tblID);
        } // CaltableExists ()

        /// <summary>
        /// Get all the Secondary Indices List
        /// </summary>
        /// <param name="tblID">table Id</param>
        /// <param name="primaryIdx">the primary indices for whose secondary indices we are looking for</param>
        /// <param name="secIdxList">the outputted Secondary Index List</param>
        /// <returns></returns>
        public void GetSecondaryIndicesList(UInt32 tblID, PrimaryIndices primaryIdx, out List<SecondaryIndices> secIdxList)
        {
            // Secondary indices are scoped to a single primary index within the table.
            this.m_acdbMeta.GetSecondaryIndicesList(tblID, primaryIdx ,out secIdxList);
        } // GetSecondaryIndicesList ()

        #region Device 
        /// <summary>
        /// API to retrieve Device Info from an Acdb File
        /// </summary>
        /// <param name="devId">Device ID</param>        
        /// <param name="devProperties">Returned Property list</param>
        /// <returns></returns>
        public void GetDeviceInfo(uint_t devId, ref DeviceProperties devProperties)
        {
            // When the metafile has no device accessor the call does nothing, and devProperties
            // keeps whatever the caller passed in.
            IDevicePropertiesAccessor DevicePropertiesAccessorObj = this.m_acdbMeta  as IDevicePropertiesAccessor;
            if (DevicePropertiesAccessorObj != null)
            {
                DevicePropertiesAccessorObj.GetDeviceInfo(devId, ref devProperties);
            }
        } // GetDeviceInfo ()

        /// <summary>
        /// API to retrieve Codec data from the Acdb file
        /// </summary>
        /// <param name="prptyId">PID</param>
        /// <param name="codecProperty">PID Payload</param>
        /// <returns></returns>
        public void GetCodecGlobalProperty(uint_t prptyId, ref PropertyData codecProperty)
        {
            // Codec global properties go through the WDSP accessor, not ICodecDataAccessor, so
            // HasWDSPDataAccess is the check that matters. Without it codecProperty is left
            // unchanged and no error is raised.
            IWDSPDataAccessor IWDSPDataAccessorObj = this.m_acdbMeta as IWDSPDataAccessor;
            if (IWDSPDataAccessorObj != null)
            {
                IWDSPDataAccessorObj.GetCodecGlobalProperty(prptyId, ref codecProperty);
            }
        }

        public void SetCodecGlobalProperty(uint_t prptyId,
           PropertyData codecProperty)
        {
            // Does nothing when the metafile has no WDSP accessor; the caller gets no sign that
            // the value was not stored.
            IWDSPDataAccessor IWDSPDataAccessorObj = this.m_acdbMeta as IWDSPDataAccessor;
            if (IWDSPDataAccessorObj != null)
            {
                IWDSPDataAccessorObj.SetCodecGlobalProperty(prptyId, codecProperty);
            }
        }

        /// <summary>
        /// API to retrieve Codec data from the Acdb file
        /// </summary>
        /// <param name="prptyId">PID</param>
        /// <param name="codecProperty">PID Payload</param>
        /// <returns></returns>
        public void GetCodecDeviceProperty(uint_t devId,uint_t prptyId, ref PropertyData codecProperty)
        {
            // Same WDSP-only routing as the global variant; without the accessor codecProperty is
            // not touched.
            IWDSPDataAccessor IWDSPDataAccessorObj = this.m_acdbMeta as IWDSPDataAccessor;
            if (IWDSPDataAccessorObj != null)
            {
                IWDSPDataAccessorObj.GetCodecDeviceProperty(devId, prptyId, ref codecProperty);
            }
        }

        public void AddCodecDeviceProperty(uint_t devId, uint_t prptyId,
            PropertyData codecProperty)
        {
            // Does nothing when the metafile has no WDSP accessor; no result is returned to report
            // the outcome.
            IWDSPDataAccessor IWDSPDataAccessorObj = this.m_acdbMeta as IWDSPDataAccessor;
            if (IWDSPDataAccessorObj != null)
            {
                IWDSPDataAccessorObj.AddCodecDeviceProperty(devId, prptyId, codecProperty);
            }
        }


        public void SetCodecDeviceProperty(uint_t devId, uint_t prptyId,
            PropertyData codecProperty)
        {
            // Does nothing when the metafile has no WDSP accessor; no result is returned to report
            // the outcome.
            IWDSPDataAccessor IWDSPDataAccessorObj = this.m_acdbMeta as IWDSPDataAccessor;
            if (IWDSPDataAccessorObj != null)
            {
                IWDSPDataAccessorObj.SetCodecDeviceProperty(devId, prptyId, codecProperty);
            }
        }


        #endregion Device 

        /// <summary>
        /// API to retrieve all device Id info from an Acdb file
        /// </summary>
        /// <param name="devInfoList">list of device info to return</param>
        /// <returns></returns>
        public void GetAllDeviceInfo(out List<DeviceProperties> devInfoList)
        {
            // The out list is null, not empty, when the metafile has no device accessor, so
            // callers must check for null before iterating.
            IDevicePropertiesAccessor devPropAccObj = this.m_acdbMeta  as IDevicePropertiesAccessor;
            if (devPropAccObj != null)
            {
                devPropAccObj.GetAllDeviceInfo(out devInfoList);
                return;
            }
            devInfoList = null;
        } // GetAllDeviceInfo ()

        /// <summary>
        /// API to retrieve all codec info from an Acdb file
        /// </summary>
        /// <param name="codecInfoList">list of codec info to return</param>
        /// <returns></returns>
        public void GetAllCodecInfo(out ReadOnlyCollection<CodecProperties> codecInfoList)
        {
            // Null rather than an empty collection when the metafile has no codec accessor.
            ICodecDataAccessor codecPropAccObj = this.m_acdbMeta  as ICodecDataAccessor;
            if (codecPropAccObj != null)
            {
                codecPropAccObj.GetAllCodecInfo(out codecInfoList);
                return;
            }
            codecInfoList = null;
        } // GetAllCodecInfo ()

        /// <summary>
        /// ERROR_DATA_NOT_FOUND here means either the metafile has no codec accessor or the
        /// accessor's own answer; codecProperties is null in the first case.
        /// </summary>
        public QSM_RESULT GetCodecInfo(uint_t codecId, out CodecProperties codecProperties)
        {
            ICodecDataAccessor codecPropAccObj = this.m_acdbMeta as ICodecDataAccessor;
            if (codecPropAccObj != null)
            {
                return codecPropAccObj.GetCodecInfo(codecId, out codecProperties);
            }
            codecProperties = null;
            return QSM_RESULT.ERROR_DATA_NOT_FOUND;
        }

        #region Global Properties API
        public void GetAllGlobalProperties(out GlobalPropertyInfo globalProperties)
        {
            // The out value is null when the metafile has no global-property accessor.
            IGlobalPropertyDataAccessor globalPropertyDataAccessObj = this.m_acdbMeta as IGlobalPropertyDataAccessor;
            if (globalPropertyDataAccessObj != null)
            {
                globalPropertyDataAccessObj.GetAllGlobalProperties(out globalProperties);
                return;
            }
            globalProperties = null;
        }

        public QSMResult GetGlobalPropertyData(uint_t propertyId, out byte[] globalPropertyData)
        {
            // Without a global-property accessor a new QSMResult carrying
            // ERROR_GLOBAL_PROPERTY_NOT_FOUND is returned and the data is null. This is the same
            // code a caller would see for an unknown property ID.
            IGlobalPropertyDataAccessor globalPropertyDataAccessObj = this.m_acdbMeta as IGlobalPropertyDataAccessor;
            if (globalPropertyDataAccessObj != null)
            {
                return globalPropertyDataAccessObj.GetGlobalPropertyData(propertyId, out globalPropertyData);
            }
            globalPropertyData = null;
            QSMResult result = new QSMResult();
            result.LogError( QSM_RESULT.ERROR_GLOBAL_PROPERTY_NOT_FOUND );
            return result ;
        }

        public QSMResult SetGlobalPropertyData(uint_t propertyId, PropertyData globalPropertyData)
        {
            // Without a global-property accessor nothing is stored, and
            // ERROR_GLOBAL_PROPERTY_NOT_FOUND is returned in a new QSMResult.
            IGlobalPropertyDataAccessor globalPropertyDataAccessObj = this.m_acdbMeta as IGlobalPropertyDataAccessor;
            if (globalPropertyDataAccessObj != null)
            {
                return globalPropertyDataAccessObj.SetGlobalPropertyData(propertyId, globalPropertyData);
            }
            globalPropertyData = null;
            QSMResult result = new QSMResult();
            result.LogError(QSM_RESULT.ERROR_GLOBAL_PROPERTY_NOT_FOUND);
            return result;
        }

        public QSMResult GetAVCSTopInfo(out byte[] avcsTopInfo)
        {
            {
                // Follows the same fallback as the other global-property reads: a null payload and
                // ERROR_GLOBAL_PROPERTY_NOT_FOUND.
                IGlobalPropertyDataAccessor globalPropertyDataAccessObj = this.m_acdbMeta as IGlobalPropertyDataAccessor;
                if (globalPropertyDataAccessObj != null)
                {
                    return globalPropertyDataAccessObj.GetAVCSTopInfo( out avcsTopInfo ); 
                }
                avcsTopInfo = null;
                QSMResult result = new QSMResult();
                result.LogError(QSM_RESULT.ERROR_GLOBAL_PROPERTY_NOT_FOUND);
                return result;
            }
        }

        public QSMResult GetProcIdSupportedInfo(out byte[] payload)
        {
            {
                // The same pattern applies: a null payload and ERROR_GLOBAL_PROPERTY_NOT_FOUND
                // when there is no global-property accessor.
                IGlobalPropertyDataAccessor globalPropertyDataAccessObj = this.m_acdbMeta as IGlobalPropertyDataAccessor;
                if (globalPropertyDataAccessObj != null)
                {
                    return globalPropertyDataAccessObj.GetProcIdSupportedInfo(out payload); 
                }
                payload = null;
                QSMResult result = new QSMResult();
                result.LogError(QSM_RESULT.ERROR_GLOBAL_PROPERTY_NOT_FOUND);
                return result;
            }
        }

        public QSMResult GetInstanceIdSupportedInfo(out byte[] payload)
        {
            {
                // The same pattern applies: a null payload and ERROR_GLOBAL_PROPERTY_NOT_FOUND
                // when there is no global-property accessor.
                IGlobalPropertyDataAccessor globalPropertyDataAccessObj = this.m_acdbMeta as IGlobalPropertyDataAccessor;
                if (globalPropertyDataAccessObj != null)
                {
                    return globalPropertyDataAccessObj.GetInstanceIdSupportedInfo( out payload ); 
                }
                payload = null;
                QSMResult result = new QSMResult();
                result.LogError(QSM_RESULT.ERROR_GLOBAL_PROPERTY_NOT_FOUND);
                return result;
            }
        }
        #endregion Global Properties API

        #region DeviceProperties API
        public QSMResult SetDevicePropertyData(uint_t devID, uint_t propertyId, byte[] devicePropertyData)
        {   
            // Without a device accessor nothing is written and a QSMResult with
            // ERROR_DEVICE_PROPERTY_NOT_FOUND is returned.
            IDevicePropertiesAccessor devicePropertyDataAccessObj= this.m_acdbMeta as IDevicePropertiesAccessor;
            if (devicePropertyDataAccessObj != null)
            {
                return devicePropertyDataAccessObj.SetDevicePropertyData(devID, propertyId,devicePropertyData);
            }
            devicePropertyData = null;
            QSMResult result = new QSMResult();
            result.LogError(QSM_RESULT.ERROR_DEVICE_PROPERTY_NOT_FOUND);
            return result;
        }
        #endregion DeviceProperties API

        public QSM_RESULT GetVocoderModuleMap(
            PrimaryIndices primaryIdx,
            ref Dictionary<uint_t, VOCODER_MODULE_TYPE_DIRECTION> moduleType)
        {
            // The dictionary goes by ref, so the metafile may fill the caller's instance or
            // replace it.
            QSM_RESULT enRetVal = this.m_acdbMeta.GetVocoderModuleMap(primaryIdx, ref moduleType);
            return (enRetVal);
        }

        //----------------------------------------------------------------------------
        // Function used to check if cal data exist for the given table, and primary
        // index or primary index list.
        //----------------------------------------------------------------------------
        /// <summary>
        /// Check if caldata already exist for the given tblid, indices
        /// </summary>
        /// <param name="tblID">tbl Id</param>
        /// <param name="primaryIdx">primary indices we are testing for cal data existence</param>
        /// <returns></returns>
        public QSM_RESULT DoesCalDataExist(uint_t tblID, PrimaryIndices primaryIdx)
        {
            // The answer comes back as a result code rather than a bool; the meaning of each code
            // is set by the metafile.
            QSM_RESULT retVal = this.m_acdbMeta.DoesCalDataExist(tblID, primaryIdx);
            return (retVal);
        } // DoesCalDataExist ()

        //----------------------------------------------------------------------------
        // Used to retrieve the cal data for the given data set.
        //----------------------------------------------------------------------------
        /// <summary>
        /// API to retrieve Cal data from single column list table
        /// </summary>
        /// <param name="tblID">Table ID</param>
        /// <param name="tblIndices">primary indices- usually device ID or asic ID to get the cadata with</param>
        /// <param name="payload">Returned Payload</param>
        /// <returns></returns>
        public QSM_RESULT GetCalData(uint_t tblID, Indices tblIndices, out byte[] payload)
        {
            // Single-key lookup: one Indices value selects the payload.
            QSM_RESULT returnVal = this.m_acdbMeta.GetCalData(tblID, tblIndices, out payload);
            return returnVal;
        }

        /// <summary>
        /// API to retrieve Cal data from dual column list table
        /// </summary>
        /// <param name="tblID">table ID</param>
        /// <param name="primeIndices">primary indices- usually device ID or asic ID to get the cadata with</param>
        /// <param name="secondaryIndices">secondary indices- usually sample rate or channel Id or data Id to further narrow down cadata with</param>
        /// <param name="payload">Returned Payload</param>
        /// <returns></returns>
        public QSM_RESULT GetCalData(uint_t tblID, PrimaryIndices primeIndices, SecondaryIndices secondaryIndices, 
            out byte[] payload)
        {
            // Two-key lookup: the primary indices select the entry, then the secondary indices
            // pick one payload within it.
            QSM_RESULT returnVal = this.m_acdbMeta.GetCalData(tblID, primeIndices, secondaryIndices, out payload);   
            return returnVal;
        }

        public QSM_RESULT GetModuleCalData(uint_t tblID, Indices tblIndices, out Dictionary<uint_t, byte[]> payloadMap)
        {
            // Returns several payloads at once, as a map keyed by uint_t, for one Indices value.
            QSM_RESULT returnVal = this.m_acdbMeta.GetModuleCalData(tblID, tblIndices, out payloadMap);
            return returnVal;
        }

        /// <summary>
        /// Get Cal Data Guid from dataOffset
        /// </summary>
        /// <param name="dataOffset">offset to cal data</param>
        /// <param name="payloadGuid">output cal data guid</param>
        /// <returns></returns>
        public QSM_RESULT GetCalDataGuid(uint_t dataOffset, out Guid payloadGuid)
        {
            // Resolves a data offset to the Guid of the payload stored there.
            QSM_RESULT returnVal = this.m_acdbMeta.GetCalDataGuid(dataOffset, out payloadGuid);
            return returnVal;
        }

        //----------------------------------------------------------------------------
        // Used to set the cal data for the give data set parameters
        //----------------------------------------------------------------------------
        /// <summary>
        /// API to set Cal data in a single column key table
        /// </summary>
        /// <param name="tbleID">Table ID</param>
        /// <param name="tblIndices">primary indices- usually device ID or Asic ID to set the cal data with</param>
        /// <param name="payload">payload to set to</param>
        /// <param name="CreateIfNotExists">Create the cadata if it doesn't already exist in the ACDB File?</param>
        /// <returns></returns>
        public QSM_RESULT SetCalData(uint_t tbleID, Indices tblIndices, byte[] payload, bool CreateIfNotExists = false)
        {
            // CreateIfNotExists defaults to false, so a caller that omits it asks the metafile not
            // to add a missing entry.
            QSM_RESULT returnVal = this.m_acdbMeta.SetCalData(tbleID, tblIndices, payload ,CreateIfNotExists );
            return ( returnVal);
        }

        /// <summary>
        /// API to set Cal data in a dual column key table
        /// </summary>
        /// <param name="tblID">Table ID</param>
        /// <param name="primaryIdx">Primary indices- usually device ID or Asic ID to set the cal data with</param>
        /// <param name="secIdx">Secondary indices- usuall sample rate or channel ID or data ID to further narrow down the cadata with</param>
        /// <param name="payload">payload to set to</param>
        /// <returns></returns>
        public QSM_RESULT SetCalData(uint_t tblID, PrimaryIndices primaryIdx, SecondaryIndices secIdx, byte[] payload, bool createIfNotExists = false)
        {
            // Same create-on-demand flag as the single-key overload, passed through for the
            // primary and secondary key pair.
            QSM_RESULT retVal = this.m_acdbMeta.SetCalData(tblID, primaryIdx, secIdx, payload, createIfNotExists);

            return ( retVal );
        }

        #region WDSP List Table interfaces
        #region Codec List Table 
        public QSM_RESULT AddCodecProperties(CodecProperties codecInfo )
        {
            
            // ERROR_UNKNOWN is returned when the metafile has no codec accessor, unlike
            // GetCodecInfo, which returns ERROR_DATA_NOT_FOUND.
            ICodecDataAccessor codecPropAccObj = this.m_acdbMeta as ICodecDataAccessor;
            if (codecPropAccObj != null)
            {
                return codecPropAccObj.AddCodecProperties(codecInfo );
            }
            return QSM_RESULT.ERROR_UNKNOWN;
        }

        public QSM_RESULT DeleteCodecProperties(uint_t codecId)
        {
            // Returns ERROR_UNKNOWN when the metafile has no codec accessor; otherwise returns the
            // accessor's own code.
            ICodecDataAccessor codecPropAccObj = this.m_acdbMeta as ICodecDataAccessor;
            if (codecPropAccObj != null)
            {
                return codecPropAccObj.DeleteCodecProperties(codecId );
            }
            return QSM_RESULT.ERROR_UNKNOWN;
        }
        #endregion

        #region Device Properties
        public QSM_RESULT AddDeviceProperties(DeviceProperties devInfo)
        {
            // Returns ERROR_UNKNOWN when the metafile has no device accessor.
            IDevicePropertiesAccessor devPropAccObj = this.m_acdbMeta as IDevicePropertiesAccessor;
            if (devPropAccObj != null)
            {
                return devPropAccObj.AddDeviceProperties(devInfo);
            }
            return QSM_RESULT.ERROR_UNKNOWN;
        }
        #endregion Device Properties

        #region Vocoder Module map
        /// <summary>
        /// Sets a given vocoder module map to a device
        /// </summary>
        /// <param name="primaryIdx">Primary indices</param>
        /// <param name="vocoderModuleMap">Module map</param>
        /// <returns>QSM_RESULT</returns>
        public QSM_RESULT SetVocoderModuleMap(
            PrimaryIndices primaryIdx,            
            Dictionary<uint_t, VOCODER_MODULE_TYPE_DIRECTION> vocoderModuleMap)
        {
            QSM_RESULT retVal;

            // Pass-through; unlike the accessor-based methods this needs no capability check, only
            // a non-null metafile.
            retVal = this.m_acdbMeta.SetVocoderModuleMap (primaryIdx, vocoderModuleMap);
            return (retVal);
        } // SetVocoderModuleMap ()

        #endregion Vocoder Module map

        #endregion WDSP List Table interfaces

        #region AMDB List Table Interfaces
        public QSM_RESULT AddDeviceProperty(uint_t devId,uint_t pid, byte[] payload)
        {
            // Reports SUCCESS whenever the metafile is a device accessor; nothing from
            // AddDevicePropertyData is examined.
            IDevicePropertiesAccessor devPropAccObj = this.m_acdbMeta as IDevicePropertiesAccessor;
            if (devPropAccObj != null)
            {
                devPropAccObj.AddDevicePropertyData(devId, pid , payload);
                return QSM_RESULT.SUCCESS;
            }
            return QSM_RESULT.ERROR_UNKNOWN;
        }

        public QSM_RESULT RemoveDeviceProperty(uint_t devId,uint_t pid)
        {
            // As with AddDeviceProperty, SUCCESS only means the accessor exists; the removal
            // itself reports nothing back here.
            IDevicePropertiesAccessor devPropAccObj = this.m_acdbMeta as IDevicePropertiesAccessor;
            if (devPropAccObj != null)
            {
                devPropAccObj.RemoveDevicePropertyData(devId, pid);
                return QSM_RESULT.SUCCESS;
            }
            return QSM_RESULT.ERROR_UNKNOWN;
        }

        /// <summary>
        /// Removes all the device specific properties. This is needed while cleaning
        /// the devicecfg file, which holds device specific module information.
        /// </summary>
        /// <param name="devId"></param>
        /// <returns></returns>
        public QSM_RESULT RemoveAllDeviceProperties(uint_t devId)
        {
            // Unlike the single-property removal, this returns the accessor's own code, so a
            // failed removal is visible.
            IDevicePropertiesAccessor devPropAccObj = this.m_acdbMeta as IDevicePropertiesAccessor;
            if (devPropAccObj != null)
            {
                return devPropAccObj.RemoveAllDeviceProperties(devId);
            }
            return QSM_RESULT.ERROR_UNKNOWN;
        } 

        #endregion AMDB List Table Interfaces

        #region Cal data table interfaces

        /// <summary>
        /// API to Remove Cal data from the given table id and primary and secondary indices
        /// </summary>
        /// <param name="tbleID">Table ID</param>
        /// <param name="primaryIdx">Primary indices- usually device ID or ASic ID to remove the cal data with</param>
        /// <param name="secIdx">Secondary indices- usuall sample rate or channel ID or data ID to further narrow down the cadata with</param>
        /// <returns></returns>
        public QSM_RESULT RemoveCalData(uint_t tbleID, PrimaryIndices primaryIdx, SecondaryIndices secIdx)
        {
            // Most specific removal: one secondary entry under one primary index.
            QSM_RESULT retVal = this.m_acdbMeta.RemoveCalData(tbleID, primaryIdx, secIdx);
            return (retVal);
        }

        /// <summary>
        /// API to remove a given column list cal data from a file
        /// </summary>
        /// <param name="tbleID">Table ID</param>
        /// <param name="tblIndices">Primary Index</param>        
        /// <returns></returns>
        public QSM_RESULT RemoveCalData(uint_t tbleID, Indices tblIndices)
        {
            // Removes by a single Indices key, for single-column tables.
            QSM_RESULT retVal = this.m_acdbMeta.RemoveCalData(tbleID, tblIndices);
            return (retVal);
        }

        /// <summary>
        /// Only changes where SaveACDBFile will write; nothing is moved or saved here. The new
        /// path's parent directory must already exist, under the same rule as SaveACDBFile.
        /// Requires m_acdbFileInfo to be set.
        /// </summary>
        public QSM_RESULT SetFilePath(string strFilePath)
        {
            String strParentDir = Path.GetDirectoryName(strFilePath);
            if (Directory.Exists(strParentDir))
            {
                m_acdbFileInfo.FilePath = strFilePath;
                return QSM_RESULT.SUCCESS;
            }
            return QSM_RESULT.ERROR_INVALID_FILE_PATH;
        }

        /// <summary>
        /// Releases the metafile; does nothing when none was created. The file info is left as it
        /// is.
        /// </summary>
        public void Dispose()
        {
            if (this.m_acdbMeta != null)
            {
                this.m_acdbMeta.Dispose();
            }
        }
        /// <summary>
        /// Removes by primary index alone, without naming a secondary index.
        /// </summary>
        public QSM_RESULT RemoveCalData(uint_t tbleID, PrimaryIndices primeIdx)
        {
            return (this.m_acdbMeta.RemoveCalData(tbleID, primeIdx));
        }

        #endregion Cal data table interfaces

        public QSM_RESULT EditDeviceID(uint_t oldDeviceID, uint_t newDeviceID)
        {
            // Returns ERROR_DATA_NOT_FOUND when the metafile has no device accessor; otherwise the
            // accessor performs the rename.
            if (this.m_acdbMeta is IDevicePropertiesAccessor)
            {
                return (this.m_acdbMeta as IDevicePropertiesAccessor).EditDeviceID(oldDeviceID, newDeviceID);
            }
            return QSM_RESULT.ERROR_DATA_NOT_FOUND;
        }

        public QSM_RESULT ExportCalData(out ExportFileData calDataFile)
        {
            // A fresh container is built on each call and tagged with this file's info before the
            // metafile fills its tables and payloads.
            calDataFile = new ExportFileData();
            calDataFile.fileInfo = this.m_acdbFileInfo;
            return (this.m_acdbMeta.GetAllCalDataToExport(ref calDataFile));
        }

        public QSM_RESULT SetQCAMDBData(byte[] chunkdata)
        {
            // Writes the built-in AMDB chunk. A missing AMDB accessor and a false return from
            // SetAMDBData both map to ERROR_DATA_NOT_FOUND.
            IAMDBDataAccessor t_IAMDBDataAccessor = this.m_acdbMeta as IAMDBDataAccessor;

            if (t_IAMDBDataAccessor  != null )
            {
                bool bRetVal = t_IAMDBDataAccessor.SetAMDBData(ACDBChunkIds.AMDBBUILTINCHUNKID, chunkdata );
                if (bRetVal == true)
                {
                    return QSM_RESULT.SUCCESS;
                }
            }
            return QSM_RESULT.ERROR_DATA_NOT_FOUND;
        }

        public QSM_RESULT SetCustomAMDBData(byte[] chunkdata)
        {
            // Same as SetQCAMDBData but targets the custom chunk ID.
            IAMDBDataAccessor t_IAMDBDataAccessor = this.m_acdbMeta as IAMDBDataAccessor;

            if (t_IAMDBDataAccessor != null)
            {
                bool bRetVal = t_IAMDBDataAccessor.SetAMDBData(ACDBChunkIds.AMDBCUSTOMCHUNKID, chunkdata);
                if (bRetVal == true)
                {
                    return QSM_RESULT.SUCCESS;
                }
            }
            return QSM_RESULT.ERROR_DATA_NOT_FOUND;
        } 

        public QSM_RESULT GetQCAMDBData(ref byte[] chunkdata)
        {
            // Reads the built-in chunk into the caller's array by ref; on failure the array may be
            // left as passed in.
            IAMDBDataAccessor t_IAMDBDataAccessor = this.m_acdbMeta as IAMDBDataAccessor;

            if (t_IAMDBDataAccessor != null)
            {
                bool bRetVal = t_IAMDBDataAccessor.GetAMDBData(ACDBChunkIds.AMDBBUILTINCHUNKID, ref chunkdata);
                if (bRetVal == true)
                {
                    return QSM_RESULT.SUCCESS;
                }
            }
            return QSM_RESULT.ERROR_DATA_NOT_FOUND;
        }

        public QSM_RESULT GetCustomAMDBData(ref byte[] chunkdata)
        {
            // Reads the custom chunk; failure mapping matches the other three chunk methods.
            IAMDBDataAccessor t_IAMDBDataAccessor = this.m_acdbMeta as IAMDBDataAccessor;

            if (t_IAMDBDataAccessor != null)
            {
                bool bRetVal = t_IAMDBDataAccessor.GetAMDBData(ACDBChunkIds.AMDBCUSTOMCHUNKID, ref chunkdata);
                if (bRetVal == true)
                {
                    return QSM_RESULT.SUCCESS;
                }
            }
            return QSM_RESULT.ERROR_DATA_NOT_FOUND;
        }

        public QSM_RESULT RemoveTable(uint_t tblID)
        {
            // Table add and remove are forwarded by ID with the metafile's own result.
            return (this.m_acdbMeta.RemoveTable(tblID));
        }

        public QSM_RESULT AddTable(uint_t tblID)
        {
            return (this.m_acdbMeta.AddTable(tblID));
        }



        /// <summary>
        /// Adds a chunk by its 64-bit ID; the metafile decides what an unknown or duplicate ID
        /// means.
        /// </summary>
        public QSM_RESULT AddChunk(ulong chunId)
        {
            return (this.m_acdbMeta.AddChunk(chunId));
        }
        #region WDSP List Table interfaces
        #region Codec List Table 
        public QSM_RESULT AddWDSPDeviceProperty(uint_t devId, uint_t pid, byte[] payload)
        {
            // Reports SUCCESS whenever the WDSP accessor exists; the add itself returns nothing
            // that is checked here.
            IWDSPDataAccessor wdspAccObj = this.m_acdbMeta as IWDSPDataAccessor;
            if (wdspAccObj != null)
            {
                wdspAccObj.AddWDSPDevicePropertyData(devId, pid, payload);
                return QSM_RESULT.SUCCESS;
            }
            return QSM_RESULT.ERROR_UNKNOWN;
        }

        public QSM_RESULT AddWDSPGlobalProperty(uint_t pid, byte[] payload)
        {

            // Unlike the device variant, the accessor's QSMResult is reduced to its Code, so a
            // failed add is visible.
            IWDSPDataAccessor wdspAccObj = this.m_acdbMeta as IWDSPDataAccessor;
            if (wdspAccObj != null)
            {
                QSMResult result = wdspAccObj.AddWDSPGlobalPropertyData(pid, payload);
                return result.Code;
            }
            return QSM_RESULT.ERROR_UNKNOWN;
        }

        public QSM_RESULT RemoveWDSPDeviceProperties(uint_t devId)
        {

            // Returns the accessor's code, or ERROR_UNKNOWN when the metafile has no WDSP
            // accessor.
            IWDSPDataAccessor wdspAccObj = this.m_acdbMeta as IWDSPDataAccessor;
            if (wdspAccObj != null)
            {
                QSMResult result = wdspAccObj.RemoveWDSPDeviceProperties(devId);
                return result.Code;
            }
            return QSM_RESULT.ERROR_UNKNOWN;
        }

        public void GetAllWdspDeviceInfo(out List<WDSPDeviceProperties> devInfoList)
        {
            // The out list is null when the metafile has no WDSP accessor.
            IWDSPDataAccessor wdspAccessObj = this.m_acdbMeta as IWDSPDataAccessor;
            if (wdspAccessObj != null)
            {
                wdspAccessObj.GetAllWDSPDeviceProperties(out devInfoList);
                return;
            }
            devInfoList = null;
            }
        public QSM_RESULT AddWDSDeviceProperties(WDSPDeviceProperties devInfo)
        {
            // Returns the accessor's code, or ERROR_UNKNOWN when the metafile has no WDSP
            // accessor.
            IWDSPDataAccessor wdspAccessObj = this.m_acdbMeta as IWDSPDataAccessor;
            if (wdspAccessObj != null)
            {
                return wdspAccessObj.AddWDSPDevice(devInfo);
            }
            return QSM_RESULT.ERROR_UNKNOWN;
        }
        #endregion

        public QSM_RESULT AddGlobalProperty(uint_t pID, PropertyData payload)
        {
            // Any non-success code from the accessor collapses to ERROR_UNKNOWN, the same code
            // returned when there is no accessor, so callers cannot tell the two cases apart.
            IGlobalPropertyDataAccessor globalPropAccObj = this.m_acdbMeta as IGlobalPropertyDataAccessor;
            if (globalPropAccObj != null)
            {
                QSMResult retVal = globalPropAccObj.AddGlobalProperty(pID, payload);
                if (retVal.Code == QSM_RESULT.SUCCESS)
                {
                    return QSM_RESULT.SUCCESS;
                }
            }
            return QSM_RESULT.ERROR_UNKNOWN;
        }
         #endregion WDSP List Table interfaces
    }
}
