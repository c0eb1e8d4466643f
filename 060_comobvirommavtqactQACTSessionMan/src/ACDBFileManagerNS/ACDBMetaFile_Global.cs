using System;
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.ACDBV3FileNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    /// <summary>
    /// This class will handle the Globals.acdb file session operations
    /// </summary>
    internal class ACDBMetaFile_Global : ACDBMetaFile, IGlobalPropertyDataAccessor
    {
        #region PRIVATE_FIELDS
        /// <summary>
        /// Handler for the global calibration file: holds the DSP version string and the global
        /// property section.
        /// </summary>
        GlobalPropertyInfo m_globalProperties = null;
        private string m_dspVersion = "";
        #endregion PRIVATE_FIELDS

        #region CONSTRUCTORS
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="v3File"></param>
        /// <param name="defManager"></param>
        public ACDBMetaFile_Global(ACDBV3File v3File, DefinitionsManager defManager)
            : base(ACDBFileTypes.GLOBAL, v3File, defManager)
        {
            m_globalProperties = new GlobalPropertyInfo();
            m_globalProperties.GetDataPoolChunk += new GetDataPoolChunkDelegate(GetDataPoolChunkEventHandler);
        }//constructor
        #endregion CONSTRUCTORS

        #region ABSTRACT_METHODS_IMPLEMENTATION
        /// <summary>
        /// Parses the DSP version and global properties section of .acdb file
        /// <see>obviro.mm.avt.qact.ACDBManager.ACDBMetaFile</see>
        /// </summary>
        public override QSM_RESULT InitializeProperties()
        {
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;

            // The DSP version result is overwritten by the global property parse, so a failed
            // version read does not stop initialisation.
            result = m_acdbFileV3.InitDspVersionInfo(ref m_dspVersion);

            //Parse the global properties and initialize the GlobalProperty list
            result = m_acdbFileV3.InitGlobalProperties(
            m_dataOffsetData, ref m_globalProperties);

            return result;
        }//InitializeProperties

        /// <summary>
        /// performs validations at respective level and checks whether
        /// all dependent assets requried are available in datapool files or not
        /// </summary>
        /// <returns>QSM_RESULT</returns>
        public override QSM_RESULT ValidateProperties()
        {
            // Validation is left entirely to the global property section, checked against the
            // definition manager.
            QSM_RESULT result = m_globalProperties.ValidateProperties(m_definitionManager);

            return result;
        }//ValidateProperties

        /// <summary>
        /// a callback function to the ACDBManager component to write back in to 
        /// acdb file
        /// </summary>
        /// <param name="chunkData"></param>
        /// <returns>QSM_RESULT.SUCCESS on success, else error code</returns>
        public override QSM_RESULT SaveProperties(ref Dictionary<UInt64, byte[]> chunkData)
        {
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;

            // The DSP version is written only when it is not null; its result is then overwritten
            // by the global save.
            if (m_dspVersion != null)
            {
                result = m_acdbFileV3.SaveDspVersionInfo(m_dspVersion, ref chunkData);
            }

            result = m_acdbFileV3.SaveGlobalProperties(m_globalProperties,
            ref m_dataOffsetData, ref chunkData);

            // The flag is cleared only when the save succeeds, so a failed save is still reported
            // as unsaved.
            if (result == QSM_RESULT.SUCCESS)
            {
                m_globalProperties.IsModified = false;
            }

            return result;
        }//SaveProperties

        internal override QSM_RESULT IsFileModified(out bool isModified)
        {
            if (m_globalProperties.IsModified)
            {
                isModified = true; return QSM_RESULT.SUCCESS;
            }

            return base.IsFileModified(out isModified);
        }//IsFileModified
        #endregion ABSTRACT_METHODS_IMPLEMENTATION

        #region IGLOBAL_PROPERTY_DATA_ACCESSOR_IMPLEMENTATION
        /// <summary>
        /// GetPropertyData
        /// </summary>
        /// <param name="propertyId"></param>
        /// <param name="globalPropertyData"></param>
        /// <returns></returns>
        /// <see>obviro.mm.avt.qact.ACDBManager.IGlobalPropertyDataAccessor</see>
        public QSMResult GetGlobalPropertyData(uint propertyId, out byte[] globalPropertyData)
        {
            QSMResult result = new QSMResult();

            // Success is reported even when no data exists for the id; callers must test for a
            // null array.
            globalPropertyData = m_globalProperties.GetPropertyForPID(propertyId);

            result.LogSuccess(); return result;
        }

        /// <summary>
        /// SetPropertyData
        /// </summary>
        /// <param name="propertyId"></param>
        /// <param name="globalPropertyData"></param>
        /// <returns></returns>
        /// <see>obviro.mm.avt.qact.ACDBManager.IGlobalPropertyDataAccessor</see>
        public QSMResult SetGenericGlobalPropertyData(uint propertyId, byte[] globalPropertyData)
        {
            QSMResult result = new QSMResult();

            if (m_globalProperties.SetPropertyData(propertyId, new GenericPropertyData(globalPropertyData)))
            {
                result.LogSuccess(); return result;
            }

            // Any refusal is reported as ERROR_ACCESS_DENIED.
            result.LogError(QSM_RESULT.ERROR_ACCESS_DENIED, "Unable to Set Global Property Data");

            return result;
        }//SetGenericGlobalPropertyData

        public QSMResult SetGlobalPropertyData(uint propertyId, PropertyData globalPropertyData)
        {
            QSMResult result = new QSMResult();

            if (m_globalProperties.SetPropertyData(propertyId, globalPropertyData))
            {
                result.LogSuccess(); return result;
            }

            result.LogError(QSM_RESULT.ERROR_ACCESS_DENIED, "Unable to Set Global Property Data");

            return result;
        }//SetGlobalPropertyData

        /// <summary>
        /// used to get the paylod information for AVCS Topo Info
        /// </summary>
        /// <param name="avcsTopInfo">OUT param </param>
        /// <returns>QSMResult</returns>

        public QSMResult GetAVCSTopInfo(out byte[] avcsTopInfo)
        {
            AVCSTopologySeqInfo info = m_globalProperties.GetAVCSTopInfo();
            QSMResult result = new QSMResult();
            if (info == null)
            {
                avcsTopInfo = null;
                result.LogError(QSM_RESULT.ERROR_INDEX_ID_NOT_FOUND);
                return result;
            }

            avcsTopInfo = info.GeneratePayload();
            result.LogSuccess();
            return result;
        }//GetAVCSTopInfo

        public QSMResult GetProcIdSupportedInfo(out byte[] payload)
        {
            // Unlike the WHDB handler, this builds the payload from topology data that carries the
            // proc id, not from a raw property.
            AVCSTopoSeqWithProcIDInfo info = m_globalProperties.GetAVCSTopInfoWithProcID();
            QSMResult result = new QSMResult();
            if (info == null)
            {
                payload = null;
                result.LogError(QSM_RESULT.ERROR_INDEX_ID_NOT_FOUND);
                return result;
            }

            payload = info.GeneratePayload();
            result.LogSuccess();
            return result;
        }//GetProcIdSupportedInfo

        /// <summary>
        /// Releases the resources held by the File Handler object
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            m_globalProperties.Dispose();
        }

        /// <summary>
        /// used to add a new Global property into the map
        /// </summary>
        /// <param name="pID">the property id of the property to be added</param>
        /// <param name="payload">the data containing the property</param>
        /// <returns>QSMResult</returns>
        public QSMResult AddGlobalProperty(uint pID, PropertyData payload)
        {
            QSMResult result = new QSMResult();
            // Always reports success; handling of an existing id is left to GlobalPropertyInfo.
            m_globalProperties.AddGlobalProperty(pID, payload);
            result.LogSuccess();
            return result;
        }

        public void GetAllGlobalProperties(out GlobalPropertyInfo globalProperties)
        {
            // Returns the live instance, so changes made by the caller act directly on this file.
            globalProperties = m_globalProperties;
        }

        public QSMResult GetInstanceIdSupportedInfo(out byte[] payload)
        {
            QSMResult result = new QSMResult();
            // A missing property gives ERROR_CHUNK_NOT_FOUND with a null payload.
            payload = m_globalProperties.GetPropertyForPID(78463u);

            if (payload == null)
            {
                result.LogError(QSM_RESULT.ERROR_CHUNK_NOT_FOUND);
            }
            else
            {
                result.LogSuccess();
            }
            return result;
        }
        #endregion IGLOBAL_PROPERTY_DATA_ACCESSOR_IMPLEMENTATION
    }//class ACDBMetaFile_Global
}//namespace
