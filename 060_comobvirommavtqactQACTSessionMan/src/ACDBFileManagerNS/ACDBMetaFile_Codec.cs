using System;
using System.Collections.Generic;

using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.ACDBV3FileNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using System.Collections.ObjectModel;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    /// <summary>
    /// Handler for the codec calibration file: holds the codec property section and the WDSP device
    /// and global sections.
    /// </summary>
    internal class ACDBMetaFile_Codec : ACDBMetaFile,
    IWDSPDataAccessor, ICodecDataAccessor
    {
        #region PRIVATE_FIELDS
        CodecPropertyInfo m_codecProperties = null;

        WDSPDevicePropertyList m_wdspDeviceProperties = null;

        WDSPGlobalPropertyInfo m_wdspGlobalProperties = null;

        #endregion PRIVATE_FIELDS

        #region CONSTRUCTORS
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="v3File"></param>
        /// <param name="defManager"></param>
        public ACDBMetaFile_Codec(ACDBV3File v3File, DefinitionsManager defManager)
            : base(ACDBFileTypes.CODEC, v3File, defManager)
        {
            m_codecProperties = new CodecPropertyInfo();
            m_wdspDeviceProperties = new WDSPDevicePropertyList();
            m_wdspGlobalProperties = new WDSPGlobalPropertyInfo();

            m_codecProperties.GetDataPoolChunk += new GetDataPoolChunkDelegate(GetDataPoolChunkEventHandler);

            m_wdspDeviceProperties.GetDataPoolChunk += new GetDataPoolChunkDelegate(GetDataPoolChunkEventHandler);

            m_wdspGlobalProperties.GetDataPoolChunk += new GetDataPoolChunkDelegate(GetDataPoolChunkEventHandler);
        }//constructor
        #endregion CONSTRUCTORS

        #region ABSTRACT_METHODS_IMPLEMENTATION
        /// <summary>
        /// Parses the WDSP device, WDSP global and codec properties sections of the codec acdb file
        /// <see>obviro.mm.avt.qact.ACDBManager.ACDBMetaFile</see>
        /// </summary>
        public override QSM_RESULT InitializeProperties()
        {
            // The first failed parse is returned at once; otherwise the codec properties outcome is returned.
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;

            //Parse the WSPD Device properties and init WDSPDeviceProperties list
            result = m_acdbFileV3.InitWDSPDeviceProperties(m_dataOffsetData, ref m_wdspDeviceProperties);
            if (result != QSM_RESULT.SUCCESS) return result;

            //Parse the WSPD Global properties and init WDSPGlobalProperty list
            result = m_acdbFileV3.InitWDSPGlobalProperties(m_dataOffsetData, ref m_wdspGlobalProperties);
            if (result != QSM_RESULT.SUCCESS) return result;

            //Parse the codec properties
            result = m_acdbFileV3.InitCodecProperties(m_dataOffsetData, ref m_codecProperties);

            return result;
        }//InitializeProperties

        /// <summary>
        /// a callback function to the ACDBManager component to write back in to 
        /// acdb file
        /// </summary>
        /// <param name="chunkData"></param>
        /// <returns>QSM_RESULT.SUCCESS on success, else error code</returns>
        public override QSM_RESULT SaveProperties(ref Dictionary<UInt64, byte[]> chunkData)
        {
            // A failed save is returned at once and leaves its modified flags set.
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;

            // Codec, WDSP device, then WDSP global save in this order, each updating
            // m_dataOffsetData for the next.
            result = m_acdbFileV3.SaveCodecProperties(m_codecProperties,
            ref m_dataOffsetData, ref chunkData);
            if (result != QSM_RESULT.SUCCESS) return result;

            //Reset these flags after BigBlob is created
            foreach (CodecProperties info in m_codecProperties.AllCodecInfoList)
            {
                info.IsModified = false;
            }
            m_codecProperties.IsModified = false;

            result = m_acdbFileV3.SaveWDSPDeviceProperties(m_wdspDeviceProperties,
            ref m_dataOffsetData, ref chunkData);
            if (result != QSM_RESULT.SUCCESS) return result;

            foreach (WDSPDeviceProperties device in m_wdspDeviceProperties.AllWDSPDeviceProperties)
            {
                device.IsModified = false;
            }
            m_wdspDeviceProperties.IsModified = false;

            result = m_acdbFileV3.SaveWDSPGlobalProperties(m_wdspGlobalProperties,
            ref m_dataOffsetData, ref chunkData);
            if (result != QSM_RESULT.SUCCESS) return result;

            m_wdspGlobalProperties.IsModified = false;
            
            return result;
        }//SaveProperties

        internal override QSM_RESULT IsFileModified(out bool isModified)
        {
            // The section-level flags, the codec entries and the per-device WDSP flags are inspected.
            if (m_codecProperties.IsModified ||
                m_wdspDeviceProperties.IsModified ||
                m_wdspGlobalProperties.IsModified)
            {
                isModified = true;
                return QSM_RESULT.SUCCESS;
            }

            foreach (CodecProperties info in m_codecProperties.AllCodecInfoList)
            {
                if (info.IsModified)
                {
                    isModified = true;
                    return QSM_RESULT.SUCCESS;
                }
            }

            foreach (WDSPDeviceProperties device in m_wdspDeviceProperties.AllWDSPDeviceProperties)
            {
                if (device.IsModified)
                {
                    isModified = true;
                    return QSM_RESULT.SUCCESS;
                }
            }

            return base.IsFileModified(out isModified);
        }
        /// <summary>
        /// Releases the resources held by the File Handler object
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            // Only the codec section is disposed here; the WDSP sections are left as they are.
            if (m_codecProperties != null)
            {
                m_codecProperties.Dispose();
            }
        }
        #endregion ABSTRACT_METHODS_IMPLEMENTATION

        #region IWDSP_DATA_ACCESSOR_IMPLEMENTATION
        /// <summary>
        /// Method to add WDSP device to the device list
        /// </summary>
        /// <param name="devInfo">Structure that defines WDSPDeviceProperties</param>
        /// <returns>QSM_RESULT.SUCCESS</returns>
        public QSM_RESULT AddWDSPDevice(WDSPDeviceProperties devInfo)
        {
            // Always reports SUCCESS; the list itself handles duplicate ids.
            m_wdspDeviceProperties.AddWDSPDevice(devInfo);

            return QSM_RESULT.SUCCESS;
        }//AddWDSPDevice

        /// <summary>
        /// Get all WDSP devices information available in the file
        /// </summary>
        /// <returns>QSM_RESULT.SUCCESS</returns>
        public QSM_RESULT GetAllWDSPDeviceProperties(out List<WDSPDeviceProperties> devInfoList)
        {
            devInfoList = m_wdspDeviceProperties.GetAllWDSPDeviceProperties();

            return QSM_RESULT.SUCCESS;
        }//GetAllWDSPDeviceProperties

        /// <summary>
        /// Gets the codec global property
        /// </summary>
        /// <param name="prptyId">Property id whose information needs to be fetched</param>
        /// <param name="codecProperty">PropertyData of the given property id</param>
        public void GetCodecGlobalProperty(uint prptyId, ref PropertyData codecProperty)
        {
            // codecProperty receives whatever the WDSP global section returns for an unknown id.
            codecProperty = m_wdspGlobalProperties.GetPropertyData(prptyId);
        }//GetCodecGlobalProperty

        public void SetCodecGlobalProperty(uint prptyId, PropertyData codecProperty)
        {
            // The outcome of the set is not passed back to the caller.
            m_wdspGlobalProperties.SetPropertyData(prptyId, codecProperty);
        }

        /// <summary>
        /// Gets the codec device property for the given device id
        /// </summary>
        /// <param name="devId">Device id whose information needs to be fetched</param>
        /// <param name="prptyId">Property id whose information needs to be fetched</param>
        /// <param name="codecProperty">PropertyData, null if the device is not found</param>
        public void GetCodecDeviceProperty(uint devId, uint prptyId, ref PropertyData codecProperty)
        {
            // An unknown device yields null rather than an error.
            WDSPDeviceProperties devProp = m_wdspDeviceProperties.FindDevice(devId);
            if (devProp != null)
            {
                codecProperty = devProp.GetPropertyData(prptyId);
            }
            else
            {
                codecProperty = null;
            }
        }

        public void AddCodecDeviceProperty(uint devId, uint prptyId, PropertyData codecProperty)
        {
            // Unknown devices are ignored, with no result to the caller.
            WDSPDeviceProperties devProp = m_wdspDeviceProperties.FindDevice(devId);
            if (devProp != null)
            {
                devProp.AddPropertyData(prptyId, codecProperty);
            }
        }

        public void SetCodecDeviceProperty(uint devId, uint prptyId, PropertyData codecProperty)
        {
            WDSPDeviceProperties devProp = m_wdspDeviceProperties.FindDevice(devId);
            if (devProp != null)
            {
                devProp.SetPropertyData(prptyId, codecProperty);
            }
        }

        /// <summary>
        /// Method to add WDSP device property Data to a specified PID
        /// </summary>
        /// <param name="devID">Device Id to be queried</param>
        /// <param name="propertyId">Property Id</param>
        /// <param name="devicePropertyData">payload data</param>
        /// <returns></returns>
        public QSMResult AddWDSPDevicePropertyData(uint devID, uint propertyId, byte[] devicePropertyData)
        {
            QSMResult result = new QSMResult();

            WDSPDeviceProperties devProp = m_wdspDeviceProperties.FindDevice(devID);
            if (devProp != null &&
                devProp.AddPropertyData(propertyId, new GenericPropertyData(devicePropertyData)))
            {
                // The list-level flag is raised explicitly as well.
                m_wdspDeviceProperties.IsModified = true;
                result.LogSuccess(); return result;
            }
            return result;
        }

        public QSMResult AddWDSPGlobalPropertyData(uint propertyId, byte[] wdspGlbPropertyData)
        {
            QSMResult result = new QSMResult();

            if (m_wdspGlobalProperties.AddPropertyData(propertyId,
                new GenericPropertyData(wdspGlbPropertyData)))
            {
                // Raised here so the added global data is reported as an unsaved change.
                m_wdspGlobalProperties.IsModified = true;
                result.LogSuccess(); return result;
            }
            return result;
        }

        /// <summary>
        /// Method to remove WDSP device with the given device ID
        /// </summary>
        /// <param name="devID">Device Id</param>
        /// <returns>QSMResult</returns>
        public QSMResult RemoveWDSPDeviceProperties(uint devID)
        {
            QSMResult result = new QSMResult();

            // An unknown id leaves the result unlogged and the modified flag untouched.
            if (m_wdspDeviceProperties.RemoveWDSPDevice(devID))
            {
                m_wdspDeviceProperties.IsModified = true;
                result.LogSuccess(); return result;
            }
            return result;
        }
        #endregion IWDSP_DATA_ACCESSOR_IMPLEMENTATION

        #region ICODEC_DATA_ACCESSOR_IMPLEMENTATION
        /// <summary>
        /// Get all codec information available in the file
        /// </summary>
        /// <param name="codecInfoList">All codec Information</param>
        public void GetAllCodecInfo(out ReadOnlyCollection<CodecProperties> codecInfoList)
        {
            // A read-only view of the current codec list, so callers cannot add or remove entries
            // through it.
            codecInfoList = m_codecProperties.AllCodecInfoList;
        }

        public QSM_RESULT GetCodecInfo(uint codecId, out CodecProperties codecProperties)
        {
            // Always SUCCESS; the caller must test codecProperties for an unknown id.
            codecProperties = m_codecProperties.GetCodecInfo(codecId);
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Method to add coded information
        /// </summary>
        /// <param name="codecInfo">Structure that defines codec Information</param>
        /// <returns>QSM_RESULT.SUCCESS</returns>
        public QSM_RESULT AddCodecProperties(CodecProperties codecInfo)
        {
            // A refused add, for example an id the section does not accept, gives ERROR_UNKNOWN.
            if (m_codecProperties.AddCodecProperties(codecInfo))
            {
                return QSM_RESULT.SUCCESS;
            }

            return QSM_RESULT.ERROR_UNKNOWN;
        }
        public QSM_RESULT DeleteCodecProperties(uint codecId)
        {
            if (m_codecProperties.DeleteCodecProperties(codecId))
            {
                return QSM_RESULT.SUCCESS;
            }

            return QSM_RESULT.ERROR_UNKNOWN;
        }
        #endregion ICODEC_DATA_ACCESSOR_IMPLEMENTATION
    }//class ACDBMetaFile_Codec
}// namespace
