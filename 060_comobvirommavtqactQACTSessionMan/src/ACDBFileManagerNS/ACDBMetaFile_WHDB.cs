using System;
using System.Collections.Generic;
using System.Xml;

using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.ACDBV3FileNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using System.Linq;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    /// <summary>
    /// Handler for the WHDB calibration file: holds its device property list and global property
    /// section, and exposes them through the device and global property accessor interfaces.
    /// </summary>
    internal class ACDBMetaFile_WHDB : ACDBMetaFile,
        IDevicePropertiesAccessor, IGlobalPropertyDataAccessor
    {
        #region PRIVATE_FIELDS
        /// <summary>
        /// Never assigned in the code shown, so CategoryID keeps its default of 0 when passed to
        /// InitDeviceProperties.
        /// </summary>
        uint m_categoryID;
        DevicePropertyList m_deviceProperties = null;
        GlobalPropertyInfo m_globalProperties = null;

        public uint CategoryID
        {
            get { return m_categoryID; }
        }
        #endregion PRIVATE_FIELDS

        #region CONSTRUCTORS
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="v3File"></param>
        /// <param name="defManager"></param>
        public ACDBMetaFile_WHDB(ACDBV3File v3File, DefinitionsManager defManager)
            : base(ACDBFileTypes.WHDB, v3File, defManager)
        {
            m_deviceProperties = new DevicePropertyList();
            // Device properties pull their definitions lazily through this callback, so the
            // definition manager must be usable before the list is first parsed.
            m_deviceProperties.GetPropertyDefinitions += new GetPropertyDefinitionsDelegate(m_deviceProperties_GetPropertyDefinitions);
            // Both property sections resolve data pool chunks through the base class handler, so
            // chunk lookups share the file's data pool.
            m_deviceProperties.GetDataPoolChunk += new GetDataPoolChunkDelegate(GetDataPoolChunkEventHandler);

            m_globalProperties = new GlobalPropertyInfo();
            m_globalProperties.GetDataPoolChunk += new GetDataPoolChunkDelegate(GetDataPoolChunkEventHandler);

        }//constructor

        /// <summary>
        /// Returns null as the definition when the definition manager leaves the out value unset.
        /// </summary>
        XmlNode m_deviceProperties_GetPropertyDefinitions()
        {// callback to get device properties definition

            XmlNode definition = null;

            // Using m_deviceProperties_GetPropertyDefinitions() callback
            // to get the device properties definition
            m_definitionManager.GetDevicePropertiesDefinition(out definition);

            return definition;
        }//m_deviceProperties_GetPropertyDefinitions
        #endregion CONSTRUCTORS

        #region ABSTRACT_METHODS_IMPLEMENTATION
        /// <summary>
        /// Parses the device and global properties section of WHDB.acdb file
        /// <see>obviro.mm.avt.qact.ACDBManager.ACDBMetaFile</see>
        /// </summary>
        public override QSM_RESULT InitializeProperties()
        {
            // Device properties are parsed first; a failure returns at once, so the global
            // properties are then left in their constructed, empty state.
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;

            //Parse the device properties and initialize the device property list
            result = m_acdbFileV3.InitDeviceProperties(CategoryID,
            m_dataOffsetData, ref m_deviceProperties);

            if (result != QSM_RESULT.SUCCESS)
            {
                return result;
            }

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
            // Checks that every module id referenced by the table indices is defined among the WHS
            // module definitions; the first undefined id ends the scan with
            // WARNING_REQUIRE_QWSP_FILE.
            List<TableDefinition> tableDefinitions = null;

            //Get all table definition(s) from Definition Manager
            QSM_RESULT result = m_definitionManager.GetAllTableDefinitions(out tableDefinitions);

            // If either definition lookup fails, the method returns the table lookup result, which
            // is SUCCESS when only the module lookup failed.
            if (result == QSM_RESULT.SUCCESS)
            {
                IList<IModuleDefinition> modules;

                QSMResult retVal = m_definitionManager.GetAllWHSModuleDefinitions(out modules);

                if (retVal.Code == QSM_RESULT.SUCCESS)
                {
                    foreach (TableDefinition table in tableDefinitions)
                    {
                        bool isModuleIndex; int index;

                        // index is used to pick the module id out of either the primary or the
                        // secondary index values, so it must be valid for whichever list is read.
                        table.GetIndexSequence(TABLE_INDEX.MODULE, out isModuleIndex, out index);

                        List<PrimaryIndices> primaryIndList = null;

                        GetPrimaryIndicesList(table.TableID, out primaryIndList);

                        // A table with no primary indices is skipped and counts as valid.
                        if (primaryIndList != null)
                        {
                            foreach (PrimaryIndices indices in primaryIndList)
                            {
                                uint moduleId = 0;

                                // When the module id is part of the primary index it is checked
                                // directly; otherwise every secondary index under this primary
                                // index is checked instead.
                                if (isModuleIndex)
                                {
                                    moduleId = indices.IdxValueList[index];
                                    // go and check the module is defined in the module definitions
                                    // if not found return with error
                                    bool isModuleDefinedInSls = false;

                                    foreach (IModuleDefinition module in modules)
                                    {
                                        if (module.ModuleId == moduleId)
                                        {
                                            isModuleDefinedInSls = true;
                                            break;
                                        }
                                    }

                                    if (isModuleDefinedInSls)
                                    {
                                        // Moves on to the next primary index; only an undefined
                                        // module stops the whole validation.
                                        continue;
                                    }
                                    else
                                    {
                                        return QSM_RESULT.WARNING_REQUIRE_QWSP_FILE;
                                    }
                                }
                                else
                                {
                                    List<SecondaryIndices> secondaryIndicesList;
                                    GetSecondaryIndicesList(table.TableID, indices, out secondaryIndicesList);

                                    // A null secondary list means nothing to check for this
                                    // primary index.
                                    if (secondaryIndicesList != null)
                                    {
                                        foreach (SecondaryIndices secondaryIndices in secondaryIndicesList)
                                        {
                                            moduleId = secondaryIndices.IdxValueList[index];
                                            // go and check the module is defined in the module definitions
                                            // if not found return with error
                                            bool isModuleDefinedInSls = false;

                                            foreach (IModuleDefinition module in modules)
                                            {
                                                if (module.ModuleId == moduleId)
                                                {
                                                    isModuleDefinedInSls = true;
                                                    break;
                                                }
                                            }
                                            if (!isModuleDefinedInSls)
                                            {
                                                return QSM_RESULT.WARNING_REQUIRE_QWSP_FILE;
                                            }//module check
                                        }//seconday indices list
                                    }//seconday indices list != null
                                }// module/secondary index else part
                            }//indices
                        }//primary indices list!=null
                    }//table
                }//GetAllWHSModuleDefinitions
            }//GetAllTableDefinitions
            return result;
        }//ValidateProperties

        /// <summary>
        /// a callback function to the ACDBManager component to write back in to 
        /// acdb file
        /// </summary>
        /// <param name="chunkData"></param>
        /// <returns>QSM_RESULT.SUCCESS on success, else error code</returns>
        public override QSM_RESULT SaveProperties(ref Dictionary<ulong, byte[]> chunkData)
        {
            // Device properties are saved before global properties, and both update
            // m_dataOffsetData, so the order decides where each section's offsets land.
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;

            //Save the device property list and update the Offset Data Value
            result = m_acdbFileV3.SaveDeviceProperties(m_deviceProperties,
            ref m_dataOffsetData, ref chunkData);

            // Modified flags are cleared only after a successful device save, so a failed save
            // keeps the changes reported as unsaved.
            if (result == QSM_RESULT.SUCCESS)
            {
                //Reset these flags after BigBlob is created
                foreach (DeviceProperties device in m_deviceProperties.AllDeviceProperties)
                {
                    device.IsModified = false;
                }
                m_deviceProperties.IsModified = false;
            }
            else
            {
                return result;
            }

            result = m_acdbFileV3.SaveGlobalProperties(
            m_globalProperties, ref m_dataOffsetData, ref chunkData);

            // The global flag is cleared only when the global save succeeds, so a failed save is
            // still reported by IsFileModified.
            if (result == QSM_RESULT.SUCCESS)
            {
                m_globalProperties.IsModified = false;
            }

            return result;
        }//SaveProperties

        /// <summary>
        /// Reports true on the first unsaved change in the list, any device or the global section;
        /// only if none is found does the base class decide.
        /// </summary>
        internal override QSM_RESULT IsFileModified(out bool isModified)
        {
            if (m_deviceProperties.IsModified)
            {
                isModified = true;
                return QSM_RESULT.SUCCESS;
            }

            foreach (DeviceProperties device in m_deviceProperties.GetAllDeviceProperties())
            {
                if (device.IsModified)
                {
                    isModified = true;
                    return QSM_RESULT.SUCCESS;
                }
            }

            if (m_globalProperties.IsModified)
            {
                isModified = true;
                return QSM_RESULT.SUCCESS;
            }

            return base.IsFileModified(out isModified);
        }
        /// <summary>
        /// Releases the resources held by the File Handler object
        /// </summary>
        public override void Dispose()
        {
            // The base is disposed before the property sections; both sections are still
            // referenced here, so Dispose must not run before the constructor completes.
            base.Dispose();
            m_deviceProperties.Dispose();
            m_globalProperties.Dispose();
        }
        #endregion ABSTRACT_METHODS_IMPLEMENTATION

        #region IDEVICE_PROPERTIES_ACCESSOR_IMPLEMENTATION
        /// <summary>
        /// Gets the device Information on a given deviceId
        /// <see>obviro.mm.avt.qact.ACDBManager.IDevicePropertiesAccessor</see>
        /// </summary>
        /// <param name="devId">Device Id of the device information</param>
        /// <param name="devProperty">DeviceProperties instance</param>
        public void GetDeviceInfo(uint devId, ref DeviceProperties devProperty)
        {
            // devProperty receives whatever FindDevice returns for an unknown id; the ref value
            // passed in is always overwritten.
            devProperty = m_deviceProperties.FindDevice(devId);
        }//GetDeviceInfo

        /// <summary>
        /// Update the Device Info entry as per the input data provided
        /// <see>obviro.mm.avt.qact.ACDBManager.IDevicePropertiesAccessor</see>
        /// </summary>
        /// <param name="oldDeviceID">The device id to be changed</param>
        /// <param name="newDeviceID">The new device id</param>
        /// <returns>QSM_RESULT</returns>
        public QSM_RESULT EditDeviceID(uint oldDeviceID, uint newDeviceID)
        {
            try
            {
                // A false result means the old id was not changed and is reported as
                // ERROR_DATA_NOT_FOUND; any exception is logged and turned into ERROR_UNKNOWN.
                bool status = m_deviceProperties.EditDeviceID(oldDeviceID, newDeviceID);
                if (status)
                {
                    return QSM_RESULT.SUCCESS;
                }
                else
                {
                    return QSM_RESULT.ERROR_DATA_NOT_FOUND;
                }
            }
            catch (Exception ex)
            {
                QSMResult.LogException("Exeption while updating device info\r\n" + ex.Message, ex.StackTrace, QSM_RESULT.ERROR_UNKNOWN);

                return QSM_RESULT.ERROR_UNKNOWN;
            }
        }//EditDeviceID

        /// <summary>
        /// Set the PropertyData of the given PID for specified device
        /// <see>obviro.mm.avt.qact.QSM_Interfaces.IDevicePropertiesAccessor</see>
        /// </summary>
        /// <param name="devID">Device Id</param>
        /// <param name="propertyId">Property Id</param>
        /// <param name="devicePropertyData">PropertyData</param>
        /// <returns>QSMResult</returns>
        public QSMResult SetDevicePropertyData(uint devID, uint propertyId, byte[] devicePropertyData)
        {
            // A fresh QSMResult is returned unchanged when the device is missing or the set is
            // refused, so the caller sees its default state rather than an explicit error.
            QSMResult result = new QSMResult();

            DeviceProperties devProp = m_deviceProperties.FindDevice(devID);
            // The payload is wrapped in GenericPropertyData; the device's SetPropertyData decides
            // whether the property id is accepted.
            if (devProp != null &&
                devProp.SetPropertyData(propertyId, new GenericPropertyData(devicePropertyData)))
            {
                result.LogSuccess(); return result;
            }
            return result;
        }

        public QSMResult AddDevicePropertyData(uint devID, uint propertyId, byte[] devicePropertyData)
        {
            QSMResult result = new QSMResult();

            DeviceProperties devProp = m_deviceProperties.FindDevice(devID);
            // Same pattern as set: an unknown device or a refused add leaves the result unlogged.
            if (devProp != null &&
                devProp.AddPropertyData(propertyId, new GenericPropertyData(devicePropertyData)))
            {
                result.LogSuccess(); return result;
            }
            return result;
        }

        public QSMResult RemoveDevicePropertyData(uint devID, uint propertyId)
        {
            QSMResult result = new QSMResult();
            DeviceProperties devProp = m_deviceProperties.FindDevice(devID);
            // Removing a property that the device does not hold leaves the result unlogged.
            if (devProp != null && devProp.DeletePropertyData(propertyId))
            {
                result.LogSuccess(); return result;
            }
            return result;
        }//RemoveDevicePropertyData


        /// <summary>
        /// Get all devices information available in the file
        /// <see>obviro.mm.avt.qact.ACDBManager.IDevicePropertiesAccessor</see>
        /// </summary>
        /// <param name="devInfoList">List of DeviceProperties</param>
        public void GetAllDeviceInfo(out List<DeviceProperties> devInfoList)
        {
            devInfoList = m_deviceProperties.GetAllDeviceProperties();
        }//GetAllDeviceInfo

        /// <summary>
        /// Add the given device info into the Device Properties list
        /// </summary>
        /// <param name="devInfo">DeviceProperties</param>
        /// <returns>SUCCESS</returns>
        public QSM_RESULT AddDeviceProperties(DeviceProperties devInfo)
        {
            // Always reports SUCCESS; duplicates or rejects are left to
            // DevicePropertyList.AddDevice.
            m_deviceProperties.AddDevice(devInfo);

            return QSM_RESULT.SUCCESS;
        }//AddDeviceProperties

        public QSM_RESULT RemoveAllDeviceProperties(uint devId)
        {
            // Removes the whole device entry, not only its properties; an unknown id gives
            // ERROR_UNKNOWN.
            if (m_deviceProperties.RemoveDevice(devId))
            {
                return QSM_RESULT.SUCCESS;
            }
            return QSM_RESULT.ERROR_UNKNOWN;
        }//RemoveAllDeviceProperties
        #endregion IDEVICE_PROPERTIES_ACCESSOR_IMPLEMENTATION

        #region IGLOBAL_PROPERTY_DATA_ACCESSOR_IMPLEMENTATION
        /// <summary>
        /// Always reports success; any handling of an existing id is left to GlobalPropertyInfo.
        /// </summary>
        public QSMResult AddGlobalProperty(uint pID, PropertyData payload)
        {
            QSMResult result = new QSMResult();
            m_globalProperties.AddGlobalProperty(pID, payload);
            result.LogSuccess();
            return result;
        }

        /// <summary>
        /// GetPropertyData
        /// </summary>
        /// <param name="propertyId"></param>
        /// <param name="globalPropertyData"></param>
        /// <returns></returns>
        /// <see>ACDBManager.IGlobalPropertyDataAccessor</see>
        public QSMResult GetGlobalPropertyData(uint propertyId, out byte[] globalPropertyData)
        {
            QSMResult result = new QSMResult();

            // Reports success even when no data exists for the id, so callers must test the
            // returned array themselves.
            globalPropertyData = m_globalProperties.GetPropertyForPID(propertyId);

            result.LogSuccess(); return result;
        }

        /// <summary>
        /// SetPropertyData
        /// </summary>
        /// <param name="propertyId"></param>
        /// <param name="globalPropertyData"></param>
        /// <returns></returns>
        /// <see>ACDBManager.IGlobalPropertyDataAccessor</see>
        public QSMResult SetGenericGlobalPropertyData(uint propertyId, byte[] globalPropertyData)
        {
            QSMResult result = new QSMResult();

            if (m_globalProperties.SetPropertyData(propertyId, new GenericPropertyData(globalPropertyData)))
            {
                result.LogSuccess(); return result;
            }

            // Any refusal by the global property section is reported as ERROR_ACCESS_DENIED,
            // whatever the cause.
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
            // A missing AVCS topology section gives ERROR_INDEX_ID_NOT_FOUND with a null payload.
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

        public void GetAllGlobalProperties(out GlobalPropertyInfo globalProperties)
        {
            // Hands out the live instance, so changes made by the caller act on this file's data.
            globalProperties = m_globalProperties;
        } //GetAllGlobalProperties


        /// <summary>
        /// used to get the Payload info of instance id supported
        /// </summary>
        /// <param name="payload">output byte array to which the payload will be copied</param>
        /// <returns>QSMResult object to specify success/failure</returns>
        public QSMResult GetInstanceIdSupportedInfo(out byte[] payload)
        {
            QSMResult result = new QSMResult();
            // A missing property gives ERROR_CHUNK_NOT_FOUND with a null payload, unlike the
            // generic getter, which always succeeds.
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
        } //GetInstanceIdSupportedInfo

        /// <summary>
        /// used to get the Payload info of proc id supported
        /// </summary>
        /// <param name="payload">output byte array to which the payload will be copied</param>
        /// <returns>QSMResult object to specify success/failure</returns>
        public QSMResult GetProcIdSupportedInfo(out byte[] payload)
        {
            QSMResult result = new QSMResult();
            // Read as a raw global property here, while the Global file builds the same
            // information from its AVCS topology data.
            payload = m_globalProperties.GetPropertyForPID(78508u);

            if (payload == null)
            {
                result.LogError(QSM_RESULT.ERROR_CHUNK_NOT_FOUND);
            }
            else
            {
                result.LogSuccess();
            }
            return result;
        }//GetProcIdSupportedInfo

        #endregion IGLOBAL_PROPERTY_DATA_ACCESSOR_IMPLEMENTATION 
    }//class ACDBMetaFile_WHDB
}//namespace
