using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Windows;
using System.Windows.Forms;

using Microsoft.Win32;

using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.Diagnostics.Profiler;

using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ConfigManager;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;

using obviro.mm.avt.QACT.Model;
using obviro.mm.avt.QACT.Controller.PluginManager;
using obviro.mm.avt.QACT.ConnectionManager;


using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using QACT_v3.CodecPluginHost;
using obviro.mm.avt.CodecPlugin;
using obviro.mm.avt.CodecPlugin.PluginBaseClasses;
using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions;



using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.OpenDSPDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.MetaInfoDataProcessor;

using Indices = com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.Indices;
using TABLE_INDEX = com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.TABLE_INDEX;
using VOLUME_MODULE_TYPE = obviro.mm.avt.FeaturePluginHost.VOLUME_MODULE_TYPE;
using PrimaryIndices = com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.PrimaryIndices;
using SecondaryIndices = com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.SecondaryIndices;
using DSP_TYPE = obviro.mm.avt.UtilityLib.Enums.DSP_TYPE;
using PropertyData = obviro.mm.avt.CodecPlugin.PropertyData;
using WDSPBlockInfo = obviro.mm.avt.CodecPlugin.WDSPBlockInfo;



namespace obviro.mm.avt.QACT.Controller
{
    /// <summary>
    /// Base for the offline, online and real-time controllers. Nearly every member passes straight
    /// through to the QACTModel picked in the constructor, so what a call does depends on the
    /// calibration mode and connection type the controller was built with.
    /// </summary>
    public abstract class BaseController : QACT_v3.CodecPluginHost.ICodecPluginDataProcessor, IBaseController, ISessionInfo, IFileAccess, IDataViewAccess, IAMDBManager
    {
        /// <summary>
        /// The codec plugin data-processor members up to the end of the region forward directly to
        /// the model. They have no try/catch, so model exceptions reach the plugin. Their bool
        /// results come from the model unchanged.
        /// </summary>
        public bool AddCodecData(CodecProfile codecProfile)
        {
            return m_qactModel.AddCodecData(codecProfile);
        }

        public bool DeleteCodecData(CodecProfile codecProfile)
        {
            return m_qactModel.DeleteCodecData(codecProfile);
        }

        public bool GetAllCodecInfo(out System.Collections.Generic.IEnumerator<CodecProfile> codecProfileEnumerator)
        {
            return m_qactModel.GetAllCodecInfo(out codecProfileEnumerator);
        }

        public byte[] GetCodecData(CodecProfile codecProfile)
        {
            return m_qactModel.GetCodecData(codecProfile);
        }

        public bool SetCodecData(CodecProfile codecProfile)
        {
            return m_qactModel.SetCodecData(codecProfile);
        }

        public bool GetGlobalPropertyData(uint globalPropertyId, out byte[] globalPropertyData)
        {
            return m_qactModel.GetGlobalPropertyData(globalPropertyId, out globalPropertyData);
        }

        public bool SetGlobalPropertyData(uint globalPropertyId, byte[] globalPropertyData)
        {
            return m_qactModel.SetGlobalPropertyData(globalPropertyId, globalPropertyData);
        }
        /// <summary>
        /// Enables an ICodecPluginDataProcessor derived object to retrieve DeviceDefinitions for all the existing devices.
        /// </summary>
        /// <param name="devicePropertiesEnumerator">a collection of DeviceDefinition objects for all the devices that are encountered in ACDB file.
        /// If none can be found return null.</param>
        /// <returns>True if succesful.
        /// False on failure and its recommended to pass an empty list of type DeviceDefinition as out parameter
        /// in case of Failure.</returns>
        public bool GetAllExistingDevicesInfo(out System.Collections.Generic.IEnumerator<DeviceDefinition> devicePropertiesEnumerator)
        {
            return m_qactModel.GetAllExistingDevicesInfo(out devicePropertiesEnumerator);
        }

        /// <summary>
        /// Enables an ICodecPluginDataProcessor derived object to retrieve CodecPPData for all the existing devices.
        /// </summary>
        /// <param name="tableId">the table ID of existing codec pp data.</param>
        /// <param name="codecPPDataEnumerator">a collection of CodecPPData objects for all the devices that are encountered in ACDB file.
        /// If none can be found return null.</param>
        /// <returns>True if succesful.
        /// False on failure and its recommended to pass an empty list of type CodecPPData as out parameter
        /// in case of Failure.</returns>
        public bool GetAllExistingDataInTable(uint tableId, out System.Collections.Generic.IEnumerator<CodecPPData> codecPPDataEnumerator)
        {
            return m_qactModel.GetAllExistingDataInTable(tableId, out codecPPDataEnumerator);
        }

        /// <summary>
        /// Enables an ICodecPluginDataProcessor derived object to add CodecPPData of a particular codec
        /// with all its relevant TABLE_INDEX included in the CodecPPData for all the devices into ACDB file.
        /// </summary>
        /// <param name="tableId">the table ID of existing codec pp data.</param>
        /// <param name="codecPPData">the codec pp data to be updated into ACDB file. The object of type CodecPPData has
        /// the relevant TABLE_INDEXes that are to be appended for the codec pp data.</param>
        /// <returns>True if succesful.
        /// False on failure.</returns>
        public bool AddCodecPPData(uint tableId, CodecPPData codecPPData)
        {
            return m_qactModel.AddCodecPPData(tableId, codecPPData);
        }

        /// <summary>
        /// Enables an ICodecPluginDataProcessor derived object to retrieve CodecPPData of a particular codec
        /// with the relevant TABLE_INDEXes given as argument for all the devices encountered in ACDB file.
        /// </summary>
        /// <param name="tableId">the table ID of existing codec pp data.</param>
        /// /// <param name="indices">the set of TABLE_INDEXes required to identify the codecPPData uniquely.</param>
        /// <returns>the desired CodecPPData if succesful.
        /// </returns>
        public byte[] GetCodecPPData(uint tableId, obviro.mm.avt.CodecPlugin.Indices indices)
        {
            return m_qactModel.GetCodecPPData(tableId, indices);
        }

        /// <summary>
        /// Enables an ICodecPluginDataProcessor derived object to modify the CodecPPData of
        /// a particular codec with all its relevant TABLE_INDEX included in the CodecPPData for
        /// atleast one device in ACDB file.
        /// </summary>
        /// <param name="tableId">the table ID of existing codec pp data.</param>
        /// <param name="codecPPData">the codec pp data to be updated into ACDB file. The object of type CodecPPData has
        /// the relevant TABLE_INDEXes that are to be modified in the codec pp data.</param>
        /// <returns>True if succesful. 
        /// False on failure.</returns>
        public bool SetCodecPPData(uint tableId, CodecPPData codecPPData)
        {
            return m_qactModel.SetCodecPPData(tableId, codecPPData);
        }

        /// <summary>
        /// Enables an ICodecPluginDataProcessor derived object to delete the CodecPPData of a particular codec
        /// with all its relevant TABLE_INDEXes required to uniquely identify the CodecPPData we wish to delete.
        /// </summary>
        /// <param name="tableId">the table ID of existing codec pp data.</param>
        /// <param name="indices">the Indices required to identify CodecPPData that are to be deleted in the codec 
        /// pp data.</param>
        /// <returns>True if succesful.
        /// False on failure.</returns>
        public bool DeleteCodecPPData(uint tableId, obviro.mm.avt.CodecPlugin.Indices indices)
        {
            return m_qactModel.DeleteCodecPPData(tableId, indices);
        }

        /// <summary>
        /// Enables an ICodecPluginDataProcessor derived object to retrieve WDSP Devices which has been supported 
        /// by the codec based on the OpenWDSP data.
        /// </summary>
        /// <param name="devicesList">The list of all the device indexes associated with OpenWDSP data, if otherwise returns null</param>
        /// <returns>True if succesful.
        /// False on failure and its recommended to pass an empty list of type uint as out parameter
        /// in case of Failure.</returns>
        public bool GetWdspDevicesList(out List<uint> devicesList)
        {
            return m_qactModel.GetWdspDevicesList(out devicesList);
        }

        /// <summary>
        /// Enables an ICodecPluginDataProcessor derived object to retrieve WDSP Modules which has been supported 
        /// by the codec. Also it uses internal global and writable OpenWDSP data.
        /// </summary>
        /// <param name="moduleInfoList">The list of all Modules for each use case or CKV associated with this wdsp aware codec, if otherwise returns null</param>
        /// <returns>True if succesful.
        /// False on failure and its recommended to pass an empty list of type IList<WDSPModuleStruct> as out parameter
        /// in case of Failure.</returns>
        public bool GetSupportedModulesList(out List<WDSPBlockInfo> moduleInfoList)
        {
            return m_qactModel.GetSupportedModulesList(out moduleInfoList);
        }
        /// <summary>
        /// Enables an ICodecPluginDataProcessor derived object to retrieve device properties in
        /// the form of PropertyData against an existing device ID pnd Property ID. Encryption
        /// of PropertyData will be provided by QACT; resource level encryption to be handled
        /// by codec along with subsystem level encryption in particular non-SMMU targets.
        /// </summary>
        /// <param name="devId">The Device ID, uint type.</param>
        /// <param name="prptyId">The device property ID, uint type.</param>
        /// <param name="prptyData">The requested device property data to be returned as a
        /// reference; the object is of type PropertyData which contains device property data as
        /// byte stream, only the relevant bytes have to be written.</param>
        /// <returns>True if successful.
        /// False on failure and its recommended to pass null for the PropertyData in case of
        /// Failure.</returns>
        public bool GetCodecDeviceProperties(uint devId, uint prptyId, out PropertyData prptyData)
        {
            return m_qactModel.GetCodecDeviceProperties(devId, prptyId, out prptyData);
        }
        /// <summary>
        /// Enables an ICodecPluginDataProcessor derived object to add device properties in
        /// the form of PropertyData against an existing device ID and Property ID. Encryption
        /// of PropertyData will be provided by QACT; resource level encryption to be handled
        /// by codec along with subsystem level encryption in particular non-SMMU targets.
        /// </summary>
        /// <param name="devId">The Device ID, object of type uint.</param>
        /// <param name="prptyId">The device property ID, object of type uint.</param>
        /// <param name="prptyData">The device property data to be saved, the object is of type
        /// PropertyData which contains device property data as byte stream for length size field.</param>
        /// <returns>True if successful.
        /// False on failure and its recommended to pass null for the PropertyData in case of
        /// Failure.</returns>
        public bool AddCodecDeviceProperties(uint devId, uint prptyId, PropertyData prptyData)
        {
            return m_qactModel.AddCodecDeviceProperties(devId, prptyId, prptyData);
        }
        /// <summary>
        /// Enables an ICodecPluginDataProcessor derived object to modify device properties in
        /// the form of PropertyData against an existing device ID and Property ID. Encryption
        /// of PropertyData will be provided by QACT; resource level encryption to be handled
        /// by codec along with subsystem level encryption in particular non-SMMU targets.
        /// </summary>
        /// <param name="devId">The Device ID, object of type uint.</param>
        /// <param name="prptyId">The device property ID, object of type uint.</param>
        /// <param name="prptyData">The device property data to be modified, the object is of type
        /// PropertyData which contains device property data as byte stream for only length size field.</param>
        /// <returns>True if successful.
        /// False on failure and its recommended to pass null for the PropertyData in case of
        /// Failure.</returns>
        public bool SetCodecDeviceProperties(uint devId, uint prptyId, PropertyData prptyData)
        {
            return m_qactModel.SetCodecDeviceProperties(devId, prptyId, prptyData);
        }

        /// <summary>
        /// Enables an ICodecPluginDataProcessor derived object to retrieve global property as an
        /// instance of PropertyData. Encryption of PropertyData will be provided by QACT;
        /// resource level encryption to be handled by codec along with subsystem level encryption
        /// in particular non-SMMU targets.
        /// </summary>
        /// <param name="prptyId">The global property ID, uint type.</param>
        /// <param name="prptyData">The requested device property data to be returned as a
        /// reference; the object is of type PropertyData which contains device property data as
        /// byte stream, only the relevant bytes have to be written.</param>
        /// <returns>True if successful.
        /// False on failure and its recommended to pass null for the PropertyData in case of
        /// Failure.</returns>
        public bool GetCodecGlobalProperty(uint prptyId, out PropertyData prptyData)
        {
            return m_qactModel.GetCodecGlobalProperty(prptyId, out prptyData);
        }

        /// <summary>
        /// Enables an ICodecPluginDataProcessor derived object to modify global property as an
        /// instance of PropertyData. Encryption of PropertyData will be provided by QACT;
        /// resource level encryption to be handled by codec along with subsystem level encryption
        /// in particular non-SMMU targets.
        /// </summary>
        /// <param name="prptyId">The global property ID, object of type uint.</param>
        /// <param name="prptyData">The device property data to be saved, the object is of type
        /// PropertyData which contains device property data as byte stream for length size field.</param>
        /// <returns>True if successful.
        /// False on failure and its recommended to pass null for the PropertyData in case of
        /// Failure.</returns>
        public bool SetCodecGlobalProperty(uint prptyId, PropertyData prptyData)
        {
            return m_qactModel.SetCodecGlobalProperty(prptyId, prptyData);
        }

        /// <summary>
        /// Enables an ICodecPluginDataProcessor derived object to retrieve all the WHS indices of 
        /// table identified by the passed tableId.
        /// </summary>
        /// <param name="tableId">The WHS Table Id, uint type.</param>
        /// <param name="indicesList">List of WHS Indices, of type IList<IIndices>, which the function will update.</param>
        /// <returns>True if succesful.</returns>
        public bool GetAllWHSDataIndices(uint tableId, out IList<obviro.mm.avt.CodecPlugin.Indices> indicesList)
        {
            return m_qactModel.GetAllWHSDataIndices(tableId, out indicesList);
        }

        /// <summary>
        /// Enables an ICodecPluginDataProcessor derived object to get primary indices list on a given table ID 
        /// </summary>
        /// <param name="tblId">table Id, uint type. </param>
        /// <param name="primaryIndicesList">Primary Indices list, List<PrimaryIndices> </param>
        /// <returns>True if successful, false otherwise. </returns>
        public bool GetCodecPrimaryIndicesList(uint tblId, out List<obviro.mm.avt.CodecPlugin.PrimaryIndices> primaryIndicesList)
        {
            return m_qactModel.GetCodecPrimaryIndicesList(tblId, out primaryIndicesList);
        }

        /// <summary>
        /// Enables an ICodecPluginDataProcessor derived object to get secondary indices list for a give PrimaryIndices 
        /// in a table. 
        /// </summary>
        /// <param name="tblId">table Id, uint type. </param>
        /// <param name="primaryIndices">PrimaryIndices object, PrimaryIndices type. </param>
        /// <param name="secIdxList">Secondary Indices List, List<SecondaryIndices>. </param>
        /// <returns>True if successful, false otherwise. </returns>
        public bool GetCodecSecondaryIndicesList(uint tblId, obviro.mm.avt.CodecPlugin.PrimaryIndices primaryIndices, out List<obviro.mm.avt.CodecPlugin.SecondaryIndices> secIdxList)
        {
            return m_qactModel.GetCodecSecondaryIndicesList(tblId, primaryIndices, out secIdxList);
        }

        /// <summary>
        /// Gets the Calibration data (bytes stream) from Session for a given tbl and Indices.
        /// </summary>
        /// <param name="tblId">Table Id</param>
        /// <param name="ids">Indices required to identify the calibrtion data in a tbl</param>
        /// <param name="payload">Out - Calibration data (byte stream)</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool GetCalData(uint tblId, obviro.mm.avt.CodecPlugin.Indices ids, out byte[] payload)
        {
            return m_qactModel.GetCalData(tblId, ids, out payload);
        }

        /// <summary>
        /// Sets the calibration data (the bytes that codec recevived as payload from its GUI) 
        /// into current session.
        /// </summary>
        /// <param name="tblId">Table Id</param>
        /// <param name="ids">Indices required to identify the calibration data in a tbl</param>
        /// <param name="payload">calibration data, comes as byte array from the codec</param>
        /// <param name="CreateIfNotExists">Whether you want to create this data if it does not already exist</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool SetCalData(uint tblId, obviro.mm.avt.CodecPlugin.Indices ids, byte[] payload, bool CreateIfNotExists)
        {
            return m_qactModel.SetCalData(tblId, ids, payload, CreateIfNotExists);
        }

        /// <summary>
        /// Enables an ICodecPluginDataProcessor derived object to set the UI Persistence data in
        /// the form of byte buffer for WDSP Modules
        /// </summary>
        /// <param name="tblId">table Id uint type</param>
        /// <param name="ids"> indices, of type Indices, the obeject should have Indices Values for WHS
        /// Service , WDSP Device, Use Case, Tx/Rx (for Rx- use case),  KV, MOdule ID and Entry ID and their type TABLE_INDEX
        /// this is required to Set the Target buffer in Session</param>
        /// <param name="uiPersistDataBytes">byte stream to be set .</param>
        /// <returns>returns true if successfule false otherwise </returns>
        public bool SetCalViewUIPersistDataWDSP(uint tblId, obviro.mm.avt.CodecPlugin.Indices ids, byte[] uiPersistDataBytes)
        {
            return m_qactModel.SetCalViewUIPersistDataWDSP(tblId, ids, uiPersistDataBytes);
        }

        /// <summary>
        /// This function deletes a particular calibration data from Session for a given table, index pair.
        /// calibration data could be AFE data, WHS data or ADSP data
        /// </summary>
        /// <param name="tblId">Table Id. Pass 0 if you want to specify dspType (e.g. WDSP). If you do not pass 0 here
        /// then dspType will not get considered. So pass 0 here if you want to specify dspType.</param>
        /// <param name="ids">Indices required to identify the calibration data.</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool DeleteCalData(uint tblId, obviro.mm.avt.CodecPlugin.Indices ids)
        {
            return m_qactModel.DeleteCalData(tblId, ids);
        }

        /// <summary>
        /// Enables an ICodecPluginDataProcessor derived object to retrieve the index name corresponding
        /// to an index value
        /// </summary>
        /// <param name="indexType">Index type</param>
        /// <param name="IndexValue">Index value</param>
        /// <param name="indexName">the name corresponding to the index value</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool GetCodecIndexName(obviro.mm.avt.CodecPlugin.TABLE_INDEX indexType, uint IndexValue, out string indexName)
        {
            return m_qactModel.GetCodecIndexName(indexType, IndexValue, out indexName);
        }

        /// <summary>
        /// Enables an ICodecPluginDataProcessor derived object to retrieve system default data 
        /// for a particular module ID
        /// </summary>
        /// <param name="moduleId">moduleId for which to get the system default data</param>
        /// <param name="midPayload">system default data as key value pairs of mid and its payload</param>
        /// <returns>returns true if successful, false otherwise</returns>
        public bool GetCodecSystemDefaultData(uint moduleId, out Dictionary<uint, byte[]> midPayload)
        {
            return m_qactModel.GetCodecSystemDefaultData(moduleId, out midPayload);
        }

        /// <summary>
        /// Only WDSP and WHS views can be requested through the codec plugin path. Any other DSP
        /// type gets a FAILED result with INVALID_INPUT_DATA and a null control, so callers must
        /// check the result before using calViewControl.
        /// </summary>
        public FPResult GetCalibrationView(DSP_TYPE dspType, ICalViewDataContext calViewDataContext, Dictionary<CALTABLE_INDEX, uint> indices, IModuleData moduleData, out ICalViewControl calViewControl)
        {
            if (dspType == DSP_TYPE.WDSP)
            {
                return m_PMView.GetWDSPCalibrationView(calViewDataContext, indices, moduleData, out calViewControl);
            }
            else if (dspType == DSP_TYPE.WHS)
            {
                return m_PMView.GetWHSCalibrationView(calViewDataContext, indices, moduleData, out calViewControl);
            }

            // The out parameter must be assigned on every path, so it is set to null before the
            // failure result is returned.
            calViewControl = null;
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "CodecPlugin is not supposed to query any other DSP Type Calibration Views");
        }

        #region ICodecPluginDataProcessor Members

        /// <summary>
        /// Exposes the latest module and parameter definitions from Session. The definitions 
        /// should be as per the DSP Type.
        /// </summary>
        /// <param name="dspType">WDSP or WHS</param>
        /// <param name="moduleList">Module list</param>
        /// <returns>True if successful, false otherwise</returns>
        bool QACT_v3.CodecPluginHost.ICodecPluginDataProcessor.GetDefinitionsFromSession(DSP_TYPE dspType, out IList<IModuleDefinition> moduleList)
        {
            return m_qactModel.GetDefinitionsFromSession(dspType, out moduleList);
        }

        /// <summary>
        /// For syncing with codec. Lets codec know of any new addition of modules or parameter
        /// definitions or any updations in the exisitng ones in QACT.
        /// </summary>
        /// <param name="dspType">WDSP or WHS</param>
        /// <param name="actionType">Add/Update/Delete</param>
        /// <param name="moduleInfo">Module definition</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool SetUpdatedModuleInfo(DSP_TYPE dspType, ACTION_TYPE actionType, IModuleDefinition moduleInfo)
        {
            return m_qactModel.SetUpdatedModuleInfo(dspType, actionType, moduleInfo);
        }

        /// <summary>
        /// Exposes all the modules from Session for WHS
        /// </summary>
        /// <param name="moduleDefinitionsList">WHS Module list</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool GetAllWHSModulesList(out IList<IModuleDefinition> moduleDefinitionsList)
        {
            // WHS is a fixed DSP type here. This is the same model call as
            // GetDefinitionsFromSession(DSP_TYPE.WHS, ...).
            return m_qactModel.GetDefinitionsFromSession(DSP_TYPE.WHS, out moduleDefinitionsList);
        }

        /// <summary>
        /// Similar to API - SetUpdatedModuleInfo for WDSP but for WHS DSP
        /// For syncing with codec. Lets codec know of any new addition of modules or parameter
        /// definitions or any updations in the exisitng ones in QACT.
        /// </summary>
        /// <param name="actionType">Add/Update/Delete</param>
        /// <param name="moduleDefinition">Module definition</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool SetUpdatedWHSModuleInfo(ACTION_TYPE actionType, IModuleDefinition moduleDefinition)
        {
            return m_qactModel.SetUpdatedModuleInfo(DSP_TYPE.WHS, actionType, moduleDefinition);
        }

        /// <summary>
        /// Exposes a WHS module definition from Session
        /// </summary>
        /// <param name="moduleId">Module ID</param>
        /// <param name="moduleDefinition">Module definition</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool GetWHSModuleDefinition(uint moduleId, out IModuleDefinition moduleDefinition)
        {
            return m_qactModel.GetWHSModuleDefinition(moduleId, out moduleDefinition);
        }

        /// <summary>
        /// Get WHS index name from Session
        /// for a given index value
        /// </summary>
        /// <param name="indexId">Index</param>
        /// <param name="indexType"> TABLE_INDEX </param>
        /// <param name="indexName">Out - Index name</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool GetWHSIndexName(uint indexId, obviro.mm.avt.CodecPlugin.TABLE_INDEX indexType, out string indexName)
        {
            return m_qactModel.GetWHSIndexName(indexId, indexType, out indexName);
        }

        /// <summary>
        /// Enables CodecPlugin to tell QACT to refresh all its calInteraction objects pertaining to
        /// the affected modules, topology, and area.
        /// </summary>
        /// <param name="dspType">DSP Type (WDSP or WHS)</param>
        /// <param name="moduleId">Module ID on which to refresh Parent CalInteractions</param>
        public void RefreshCalibrationViews(DSP_TYPE dspType, uint moduleId)
        {
            // This goes through the plugin view manager, not the model, so refreshing views does
            // not change session data.
            CalibrationViewManager.UpdateAllCalibrationViews(dspType, moduleId);
        }

        /// <summary>
        /// Enables CodecPlugin to tell QACT to update the WHS DATA immediately into codec side from QACT
        /// </summary>
        public bool UpdateWHSDataOnline()
        {
            return m_qactModel.UpdateWHSDataOnline();
        }

        public bool GetParamListForWDSPModule(uint moduleId, out IList<uint> paramList)
        {
            return m_qactModel.GetParamListForWDSPModule(moduleId, out paramList);
        }

        #endregion

        protected const string CHECKLOGSINFO = "\r\nPlease check logs for more information.";

        protected string LOGTAG = "Controller";
        protected QACTConfigManager m_qactConfig = null;

        private CALMODE m_mode;
        private PluginViewManager m_PMView;
        protected LicenseManager m_LicMgr = null;

        protected STATUS m_status;  // Keep track of the status

        protected QACTModel m_qactModel = null;

        private CONNECTION_TYPE m_connectionType;

        public CONNECTION_TYPE ConnectionType
        {
            get
            {
                return m_connectionType;
            }
        }


        public LicenseManager LicMgrHandle
        {
            get { return m_LicMgr; }
        }

        public event QSMDelegateBatchCopyIndicesGenerationProgress BatchCopyIndicesGenerationProgressEvent;

        public event QSMDelegateBatchCopyProgress BatchCopyOnlineProgressEvent;

        public event QSMDelegateBatchCopyProgress BatchCopyProgressEvent;

        /// <summary>
        /// The order matters. The logger is set up first so that later steps can log. The plugin
        /// manager is initialized before its event is subscribed. The model is created last and
        /// depends on both the mode and the connection type.
        /// </summary>
        public BaseController(CALMODE mode, CONNECTION_TYPE connectType)
        {
            InitializeLogger();

            m_mode = mode;
            m_connectionType = connectType;

            // The controller passes itself in, so the plugin view manager can call back into this
            // instance, for example through the UI persistence event below.
            m_PMView = new PluginViewManager(mode,this); 
            m_PMView.InitializePluginManager();

            m_PMView.GetWDSPUIPersistDataEvent
                += m_PMView_GetWDSPUIPersistDataEvent;

            m_LicMgr = LicenseManager.Instance;

            // Offline and RTC-only modes ignore connectType. Only the remaining modes look at it
            // to choose the online model.
            if (mode == CALMODE.CM_OFFLINE)
            {
                m_qactModel = new OfflineModel(this);
            }
            else if (mode == CALMODE.CM_RTCONLY)
            {
                m_qactModel = new RTCModel();
            }
            else
            {
                // init m_qactModel base on connection type
                try
                {
                    Boolean mock = m_qactConfig.getBoolValue(new string[] { "private", "onlineSim", "enable" });
                    Boolean record = m_qactConfig.getBoolValue(new string[] { "private", "onlineSim", "record_phonecom" });
                }
                catch
                {
                }

                // A WHS device gets the WHS online model, while an MSM target over diag gets
                // OnlineModel. Any other connection type leaves m_qactModel null.
                switch (connectType)
                {
                    case CONNECTION_TYPE.CT_DIAG_MSM:
                        m_qactModel = new OnlineModel(this);
                        break;
                    case CONNECTION_TYPE.CT_HID_WHS:
                        m_qactModel = new OnlineModel_WHS(this);
                        break;
                    default:
                        break;
                }
            }
        }

        private void InitializeLogger()
        {
            // Find out version number
            Version verInfo = Assembly.GetExecutingAssembly().GetName().Version;
            string verString = string.Format("QACT_v{0}.{1}.{2}.{3}", verInfo.Major, verInfo.Minor, verInfo.Build, verInfo.MinorRevision);

            LogLevels logLevel = default(LogLevels);

            // A missing config key, or a name that is not a LogLevels member, makes Enum.Parse or
            // the lookup throw. In either case the level falls back to the enum default.
            try
            {
                string logLevelNameStr = ConfigManager.getStrValue(new string[] { "public", "Diagnostics", "LogLevel" });
                logLevel = (LogLevels)Enum.Parse(typeof(LogLevels), logLevelNameStr);
            }
            catch
            {
                logLevel = default(LogLevels);
            }

            string logFileLocation = "QACTLogs";

            // If the config lookup throws, the relative folder "QACTLogs" is used. A relative path
            // resolves against the process's current directory.
            try
            {
                //Get Log Folder path, defined by the user
                logFileLocation = ConfigManager.getStrValue(new string[] { "public", "Diagnostics", "LogFolder" });
            }
            catch 
            {
                logFileLocation = "QACTLogs";
            }

            Logger.Instance.InitializeLogger(logFileLocation, verString, logLevel, System.Diagnostics.SourceLevels.All);
        }

        /// <summary>
        /// The three forwarders re-raise model progress events as this controller's own events. The
        /// null check skips raising when nobody has subscribed.
        /// </summary>
        void m_qactModel_BatchCopyIndicesGenerationProgressEvent(BatchCopyProgressEventArgs eventArgs)
        {
            if (BatchCopyIndicesGenerationProgressEvent != null)
            {
                BatchCopyIndicesGenerationProgressEvent(eventArgs);
            }
        }

        void QACTController_BatchCopyOnlineProgressEvent(BatchCopyProgressEventArgs eventArgs)
        {
            if (BatchCopyOnlineProgressEvent != null)
            {
                BatchCopyOnlineProgressEvent(eventArgs);
            }
        }

        void m_qactModel_BatchCopyProgressEvent(BatchCopyProgressEventArgs eventArgs)
        {
            if (BatchCopyProgressEvent != null)
            {
                BatchCopyProgressEvent(eventArgs);
            }
        }

        /// <summary>
        /// Handles the plugin manager's request for WDSP UI persistence data. The dictionary is
        /// wrapped in the session-manager Indices type. moduleData is only updated when data comes
        /// back, so a missing entry leaves the module's existing persistence data untouched. The
        /// QACTRESULT is not inspected here.
        /// </summary>
        void m_PMView_GetWDSPUIPersistDataEvent(uint tblID, Dictionary<TABLE_INDEX, uint> indices, ref IModuleData moduleData)
        {
            byte[] uiPersistData = null;
            Indices ind = new Indices(indices);
            this.GetCalViewUIPersistData(tblID, ind, out uiPersistData);

            if (uiPersistData != null)
            {
                moduleData.SetCalViewUIPersistData(uiPersistData);
            }            
        }

        #region IBaseController Members

        /// <summary>
        /// Returns this instance only when it is an OfflineController. Callers must handle null in
        /// any other mode.
        /// </summary>
        public IOfflineController OfflineControllerHandle
        {
            get
            {
                if (this is OfflineController)
                {
                    return this as IOfflineController;
                }

                return null;
            }
        }

        /// <summary>
        /// Returns this instance only when it is an OnlineController. Callers must handle null
        /// otherwise.
        /// </summary>
        public IOnlineController OnlineControllerHandle
        {
            get
            {
                if (this is OnlineController)
                {
                    return this as IOnlineController;
                }

                return null;
            }
        }

        /// <summary>
        /// The session wrappers from here on share one pattern. Model exceptions are caught and
        /// turned into a FAILURE QACTRESULT with ERROR_CODE.UNKOWN. Most of them also log the stack
        /// trace, so callers see a result rather than an exception.
        /// </summary>
        public QACTRESULT ImportWorkspaceFile(string filePath)
        {
            QACTRESULT res = new QACTRESULT();

            try
            {
                //Perform Import WorkSpace
                res = m_qactModel.ImportWorkspace(filePath);
            }
            catch (Exception ex)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, ex.Message + "Error importing workspace file." + CHECKLOGSINFO);

                Logger.Instance.LogEx(LogMsgTypes.Error, this.LOGTAG, "Error Importing workspace file.", ex.Message + "\r\n" + ex.StackTrace);
            }
            return res;
        }

        /// <summary>
        /// Both out flags are forced to false on an exception. A failed check therefore reads as
        /// "not modified", and callers must look at the result before trusting the flags.
        /// </summary>
        public QACTRESULT IsSessionModified(out bool fileIsModified, out bool doesHeapDataExists)
        {
            QACTRESULT res = new QACTRESULT();

            try
            {
                res = m_qactModel.IsSessionModified(out fileIsModified, out doesHeapDataExists);
            }
            catch (Exception e)
            {
                fileIsModified = false;
                doesHeapDataExists = false;

                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, e.Message + "Error detecting file modified status." + CHECKLOGSINFO);

                Logger.Instance.LogEx(LogMsgTypes.Error, this.LOGTAG, "Error detecting file modified status.", e.Message + "\r\n" + e.StackTrace);
            }
            return res;
        }

        /// <summary>
        /// The list is pre-set to null so it stays null if the model throws before assigning it.
        /// </summary>
        public QACTRESULT GetACDBFilesInfo(out List<IACDBFileInfo> acdbFileInfoList)
        {
            acdbFileInfoList = null;
            QACTRESULT res = new QACTRESULT();

            try
            {
                res = m_qactModel.GetACDBFilesInfo(out acdbFileInfoList);
            }
            catch (Exception e)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, e.Message + "Error gathering ACDB Files info." + CHECKLOGSINFO);

                Logger.Instance.LogEx(LogMsgTypes.Error, this.LOGTAG, "Error gathering ACDB Files info.", e.Message + "\r\n" + e.StackTrace);
            }

            return res;
        }


        public QACTRESULT GetCodecName(out string codecName)
        {
            codecName = null;
            QACTRESULT res = new QACTRESULT();

            try
            {
                res = m_qactModel.GetCodecName(out codecName);
            }
            catch (Exception e)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, e.Message + "Error obtaining codec name." + CHECKLOGSINFO);

                Logger.Instance.LogEx(LogMsgTypes.Error, this.LOGTAG, "Error obtaining codec name.", e.Message + "\r\n" + e.StackTrace);
            }

            return res;
        }


        public QACTRESULT GetOpenedFilesList(out List<QSMFileTypeInfo> acdbFileInfoList)
        {
            acdbFileInfoList = null;
            QACTRESULT res = new QACTRESULT();

            try
            {
                res = m_qactModel.GetOpenedFilesList(out acdbFileInfoList);
            }
            catch (Exception e)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, e.Message + "Error in obtaining  files list." + CHECKLOGSINFO);

                Logger.Instance.LogEx(LogMsgTypes.Error, this.LOGTAG, "Error in obtaining  files list.", e.Message + "\r\n" + e.StackTrace);
            }

            return res;
        }

        public QACTRESULT GetSessionFileList(out List<QSMFileTypeInfo> acdbFileInfoList)
        {
            acdbFileInfoList = null;
            QACTRESULT res = new QACTRESULT();

            try
            {
                res = m_qactModel.GetSessionFileList(out acdbFileInfoList);
            }
            catch (Exception e)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, e.Message + "Error in obtaining  files list." + CHECKLOGSINFO);

                Logger.Instance.LogEx(LogMsgTypes.Error, this.LOGTAG, "Error in obtaining  files list.", e.Message + "\r\n" + e.StackTrace);
            }

            return res;
        }

        /// <summary>
        /// Start and Stop use the same ACTION key, and the exception is caught inside. That means
        /// Stop is always reached and the profiler entry is always closed.
        /// </summary>
        public QACTRESULT SaveFile()
        {
            PerformanceProfiler.Instance.Start(ACTION.SaveFile);

            QACTRESULT res = new QACTRESULT();
            try
            {
                //Perform Save
                res = m_qactModel.SaveFile();
            }
            catch (Exception e)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, e.Message + "Error saving files." + CHECKLOGSINFO);

                Logger.Instance.LogEx(LogMsgTypes.Error, this.LOGTAG, "Error saving files.", e.Message + "\r\n" + e.StackTrace);
            }

            PerformanceProfiler.Instance.Stop(ACTION.SaveFile);
            return res;
        }

        /// <summary>
        /// Virtual so derived controllers can wrap save-as. The profiler pairing is the same as in
        /// SaveFile.
        /// </summary>
        public virtual QACTRESULT SaveFileAs(List<QSMFileTypeInfo> fileList, bool saveAsAligned, List<QSMFileTypeInfo> deletedFileList)
        {
            PerformanceProfiler.Instance.Start(ACTION.SaveFile);

            QACTRESULT res = new QACTRESULT();
            try
            {
                //Perform Save
                res = m_qactModel.SaveFileAs(fileList, saveAsAligned, deletedFileList);
            }
            catch (Exception e)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, e.Message + "Error saving files." + CHECKLOGSINFO);

                Logger.Instance.LogEx(LogMsgTypes.Error, this.LOGTAG, "Error saving files.", e.Message + "\r\n" + e.StackTrace);
            }

            PerformanceProfiler.Instance.Stop(ACTION.SaveFile);
            return res;
        }


        /// <summary>
        /// The plugin view manager is disposed before the model closes, so plugin views are torn
        /// down while session data is still available. The null check lets Close run even if
        /// construction did not finish.
        /// </summary>
        public virtual QACTRESULT Close()
        {
            if (m_PMView != null)
            {
                m_PMView.Dispose();
            }

            QACTRESULT res = this.m_qactModel.Close();
            return res;
        }

        public QACTRESULT ImportCalibrationData(string fileName)
        {
            return m_qactModel.ImportXMLCalData(fileName);
        }

        /// <summary>
        /// Any dataType other than DEVICE_DATA exports audio tuning data.
        /// </summary>
        public QACTRESULT ExportCalibrationData( EXPORTCALIBRATIONDATA dataType, string fileName)
        {
            if (dataType == EXPORTCALIBRATIONDATA.DEVICE_DATA)
                return m_qactModel.ExportXMLDeviceConfigurationData(fileName);
            else
                return m_qactModel.ExportXMLAudioTuningData(fileName);
        }

        public QACTRESULT IsOnlyAMDBFileLoaded(out bool res)
        {
            return m_qactModel.IsOnlyAMDBFileLoaded(out res);
        }

        public QACTRESULT GenerateRtcBinFile(string logFileName, string binFileName)
        {
            return m_qactModel.GenerateRtcBinFile(logFileName, binFileName);
        }
        
        /// <summary>
        /// Each delta file is read and then applied in list order. The returned result is that of
        /// the last file processed, so an earlier failure can be hidden by a later success. An
        /// empty list returns a new default QACTRESULT. mergedAcdbDeltaFiles holds file names
        /// without directories, only for files that were both read and applied.
        /// </summary>
        public QACTRESULT ParseAcdbDeltaFiles(List<string> acdbDeltaFilesList, out List<string> mergedAcdbDeltaFiles)
        {
            QACTRESULT result = new QACTRESULT();
            mergedAcdbDeltaFiles = new List<string>();

            List<FileData_1_0> deltaFileData;
            foreach (string acdbDeltaFile in acdbDeltaFilesList)
            {
                deltaFileData = null;
                result = GetAcdbDeltaFileData(acdbDeltaFile, out deltaFileData);
                // A successful read that yields null data is skipped silently and is not counted
                // as merged.
                if (result.Result == RESULT.SUCCESS && deltaFileData != null)
                {
                    result = SetAcdbDeltaFileData(deltaFileData);
                    if (result.Result == RESULT.SUCCESS)
                        mergedAcdbDeltaFiles.Add(Path.GetFileName(acdbDeltaFile));
                }
            }

            return result;
        }

        private QACTRESULT GetAcdbDeltaFileData(string acdbDeltaFile, out List<FileData_1_0> fileData)
        {
            QACTRESULT result = new QACTRESULT();
            result = m_qactModel.GetAcdbDeltaFileData(acdbDeltaFile, out fileData);
            return result;
        }

        private QACTRESULT SetAcdbDeltaFileData(List<FileData_1_0> fileData)
        {
            QACTRESULT result = new QACTRESULT();
            result = m_qactModel.SetAcdbDeltaFileData(fileData);
            return result; 
        }

        #region Calbration View Manager

        public IPM_CalibrationView CalibrationViewManager
        {
            get { return m_PMView; }
        }

        #endregion

        #region PluginManager

        public IPM_TuningTool TuningToolManager
        {
            get { return m_PMView; }
        }

        public IPM_DiffMerge DiffMergeManager
        {
            get { return m_PMView; }
        }

        #endregion

        /// <summary>
        /// Returns false both when no AVDB or global ACDB file is open and when the file info
        /// cannot be read at all.
        /// </summary>
        public bool ContainsAVDBOrGlobalFiles()
        {
            List<IACDBFileInfo> openFileList;

            if (GetACDBFilesInfo(out openFileList).Result == RESULT.SUCCESS)
            {
                if (openFileList.Find(item => (item.FileType == FILE_CATEGORY.AUDIOVOICE) || (item.FileType == FILE_CATEGORY.GLOBAL)) == null)
                {
                    return false;
                }

                return true;
            }

            return false;
        }



        public QACTRESULT GetTableList(out List<CalDataTable> tblList)
        {
            QACTRESULT res = new QACTRESULT();
            tblList = null;
            try
            {
                // Tables are only listed once a file is open or a target is connected. In any
                // other status the model is not called and a failure message is returned instead.
                if ((m_status == STATUS.FILE_OPENED) || (m_status == STATUS.TARGET_CONNECT))
                {
                    res = m_qactModel.GetTableList(out tblList);
                }
                else
                {
                    res.SetResult(RESULT.FAILURE, "Please open a file or connect to a target!");
                }
            }
            catch (Exception e)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Error obtaining table list!" + CHECKLOGSINFO);

                Logger.Instance.LogEx(LogMsgTypes.Error, this.LOGTAG, "Error obtaining table list!", e.Message + "\r\n" + e.StackTrace);
            }
            
            return res;
        }

        public QACTRESULT GetSecondaryIndices(uint tblID, PrimaryIndices primeIdx, ref List<SecondaryIndices> secIdxList)
        {
            QACTRESULT res = new QACTRESULT();            
            try
            {
                res = m_qactModel.GetSecondaryIndicesList(tblID, primeIdx, out secIdxList);
            }
            catch (Exception e)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Error obtaining secondary indices!" + CHECKLOGSINFO);

                Logger.Instance.LogEx(LogMsgTypes.Error, this.LOGTAG, "Error obtaining secondary indices for tableID:" + tblID, e.Message + "\r\n" + e.StackTrace);
            }

            return res;
        }

        public QACTRESULT GetData(uint tblID, Indices allIndices, out byte[] payload)
        {
            payload = null;
            QACTRESULT res = new QACTRESULT();

            try
            {
                //Get payload du/x mutant.
                res = m_qactModel.GetData(tblID, allIndices, out payload, true);
            }
            catch (Exception e)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Error obtaining payload!" + CHECKLOGSINFO);
                Logger.Instance.LogEx(LogMsgTypes.Error, this.LOGTAG, "Error obtaining payload for tableID:" + tblID + ", Indices: " + allIndices.ToString(), e.Message + "\r\n" + e.StackTrace);
            }
            return res;
        }

        public QACTRESULT GetModuleData(uint tblID, Indices indicesWithoutPid, out Dictionary<uint, byte[]> payloadMap)
        {
            payloadMap = null;
            QACTRESULT res = new QACTRESULT();

            try
            {
                // call model function
                res = m_qactModel.GetModuleData(tblID, indicesWithoutPid, out payloadMap);
            }
            catch (Exception e)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Error obtaining module payload!" + CHECKLOGSINFO);
                Logger.Instance.LogEx(LogMsgTypes.Error, this.LOGTAG, "Error obtaining module payload for tableID:" + tblID + ", Indices: " + indicesWithoutPid.ToString(), e.Message + "\r\n" + e.StackTrace);
            }

            return res;
        }

        public QACTRESULT SetData(uint tblID, Indices allIndices, byte[] payload)
        {
            QACTRESULT res = new QACTRESULT();
            try
            {
                // For CT_HID_WHS the write goes through the codec plugin path. The keys are
                // re-created in the codec plugin's Indices type, and createIfNotExists is false,
                // so only existing entries can be updated. The model's bool result is mapped to a
                // FAILURE QACTRESULT.
                if (this.m_connectionType == CONNECTION_TYPE.CT_HID_WHS)
                {
                    obviro.mm.avt.CodecPlugin.Indices newIds = CodecPluginHostUtility.GetCodecPluginIndices(allIndices);
                    if (!m_qactModel.SetCalData(tblID, newIds, payload,false))
                    {
                        res.SetResult(RESULT.FAILURE, "Failed to set data");
                    }
                }
                else
                {
                    //Get payload du/x mutant.
                    res = m_qactModel.SetData(tblID, allIndices, payload,true);
                }
            }
            catch (Exception e)
            {
                // Unlike most wrappers, this one reports the exception message and stack trace in
                // the result instead of writing to the log.
                res.SetResult(RESULT.FAILURE, e.Message + Environment.NewLine + e.StackTrace);
            }
            return res;
        }

        /// <summary>
        /// On an exception the out map is set to null and a new failure result is built, because
        /// res has no value before the try block.
        /// </summary>
        public QACTRESULT GetAllDynamicModuleInfo(out Dictionary<Indices, byte[]> indicesToPayloadMap)
        {
            QACTRESULT res;
            try
            {
                res = m_qactModel.GetAllDynamicModuleInfo(out indicesToPayloadMap);
            }
            catch (Exception e)
            {
                indicesToPayloadMap = null;
                res = new QACTRESULT();
                res.SetResult(RESULT.FAILURE, "Encountered Exception = " + e.Message + Environment.NewLine + e.StackTrace);
            }

            return res;
        }

        public QACTRESULT AddDynamicModuleInfo(Indices indices, byte[] payload)
        {
            QACTRESULT res;
            try
            {
                res = m_qactModel.AddDynamicModuleInfo(indices, payload);
            }
            catch (Exception e)
            {
                res = new QACTRESULT();
                res.SetResult(RESULT.FAILURE, "Encountered Exception = " + e.Message + Environment.NewLine + e.StackTrace);
            }

            return res;
        }

        public QACTRESULT SetDynamicModuleInfo(Indices indices, byte[] payload)
        {
            QACTRESULT res;
            try
            {
                res = m_qactModel.SetDynamicModuleInfo(indices, payload);
            }
            catch (Exception e)
            {
                res = new QACTRESULT();
                res.SetResult(RESULT.FAILURE, "Encountered Exception = " + e.Message + Environment.NewLine + e.StackTrace);
            }

            return res;
        }

        public QACTRESULT DeleteDynamicModuleInfo(Indices indices)
        {
            QACTRESULT res;
            try
            {
                res = m_qactModel.DeleteDynamicModuleInfo(indices);
            }
            catch (Exception e)
            {
                res = new QACTRESULT();
                res.SetResult(RESULT.FAILURE, "Encountered Exception = " + e.Message + Environment.NewLine + e.StackTrace);
            }

            return res;
        }


        /// <summary>
        /// The progress handler is attached only for the duration of the index generation. Removing
        /// it with a new delegate works because delegates with the same target and method compare
        /// equal. A sourceTableID restricts the search to that table, and null searches without a
        /// table.
        /// </summary>
        public QACTRESULT GetBatchcopyIndices(uint sourceID, uint? sourceTableID, bool includeSimilarModules, ref List<BatchCopyIndices> possibleTargetIndices)
        {
            QACTRESULT res = new QACTRESULT();
            try
            {
                m_qactModel.BatchCopyIndicesGenerationProgressEvent += new QSMDelegateBatchCopyIndicesGenerationProgress(m_qactModel_BatchCopyIndicesGenerationProgressEvent);

                if (sourceTableID.HasValue)
                {
                    res = m_qactModel.GetBatchcopyIndices(sourceID, sourceTableID.Value, includeSimilarModules, ref possibleTargetIndices);
                }
                else
                {
                    res = m_qactModel.GetBatchcopyIndices(sourceID, includeSimilarModules, ref possibleTargetIndices);
                }

                m_qactModel.BatchCopyIndicesGenerationProgressEvent -= new QSMDelegateBatchCopyIndicesGenerationProgress(m_qactModel_BatchCopyIndicesGenerationProgressEvent);
            }
            catch (Exception e)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Error obtaining batch copy indices!" + CHECKLOGSINFO);

                Logger.Instance.LogEx(LogMsgTypes.Error, this.LOGTAG, "Error obtaining batch copy indices for mID:" + sourceID, e.Message + "\r\n" + e.StackTrace);
            }

            return res;
        }


        /// <summary>
        /// OnlineModel raises its own online progress event, and other models raise the base event.
        /// The same branch is used to subscribe and to unsubscribe, and the finally block
        /// guarantees the handler is removed even when BatchSet throws.
        /// </summary>
        public QACTRESULT BatchSet(CopyModuleDataDelegate fpCopyModuleData, QACT_v3.BatchCopy.BatchCopyHeader bcHeader, BatchCopySourcePayload srcPayload, List<BatchCopyIndices> targetIndices)
        {
            QACTRESULT res = new QACTRESULT();

            try
            {
                if (m_qactModel is OnlineModel )
                {
                    ((OnlineModel)m_qactModel).BatchCopyOnlineProgressEvent += new QSMDelegateBatchCopyProgress(QACTController_BatchCopyOnlineProgressEvent);
                }
                else
                {
                    m_qactModel.BatchCopyProgressEvent += new QSMDelegateBatchCopyProgress(m_qactModel_BatchCopyProgressEvent);
                }

                res = m_qactModel.BatchSet(fpCopyModuleData, bcHeader, srcPayload, targetIndices);

            }
            catch (Exception e)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Error with BatchSet!" + CHECKLOGSINFO);

                Logger.Instance.LogEx(LogMsgTypes.Error, this.LOGTAG, "Error with BatchSet!", e.Message + "\r\n" + e.StackTrace);

            }
            finally
            {
                if (m_qactModel is OnlineModel)
                {
                    ((OnlineModel)m_qactModel).BatchCopyOnlineProgressEvent -= new QSMDelegateBatchCopyProgress(QACTController_BatchCopyOnlineProgressEvent);
                }
                else
                {
                    m_qactModel.BatchCopyProgressEvent -= new QSMDelegateBatchCopyProgress(m_qactModel_BatchCopyProgressEvent);
                }
            }

            return res;
        }


        /// <summary>
        /// Log entries here are tagged with the runtime type name rather than LOGTAG, so they show
        /// the concrete controller class.
        /// </summary>
        public QACTRESULT GetADSPModuleDefinition(uint moduleId, out string moduleDefXmlStr)
        {
            QACTRESULT res = new QACTRESULT();
            moduleDefXmlStr = null;

            try
            {
                res = m_qactModel.GetADSPModuleDefinition(moduleId, out moduleDefXmlStr);
            }
            catch (Exception e)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Error getting Module Definition!" + CHECKLOGSINFO);

                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, "Error getting Module Definition!", e.Message + "\r\n" + e.StackTrace);

            }
            return res;
        }


        /// <summary>
        /// GetModuleDefinition to get the Module signature from WDSP or WHS DSP based on dsp specifier
        /// 
        /// </summary>
        /// <param name="dspType"> DSP_TYPE </param>
        /// <param name="moduleId"> required module id to get the module definition </param>
        /// <param name="wDspModuleDefinition"> Module signature for given module Id</param>
        /// <returns>QACTRESULT to cover error codes and messages</returns>
        public QACTRESULT GetModuleDefinition(DSP_TYPE dspType, uint moduleId, out IModuleDefinition wDspModuleDefinition)
        {
            QACTRESULT res = new QACTRESULT();
            wDspModuleDefinition = null;
            try
            {
                res = m_qactModel.GetModuleDefinition(dspType, moduleId, out  wDspModuleDefinition);
            }
            catch (Exception e)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Error getting Module Definition!" + CHECKLOGSINFO);

                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, "Error getting Module Definition!", e.Message + "\r\n" + e.StackTrace);

            }
            return res;
        }

        /// <summary>
        /// overloaded Get Module Definition to get the module definition of 
        /// particular entity in the topology area i.e Audio or Voice or Record
        /// 
        /// </summary>
        /// <param name="topologyId"> 'Audio Topology' or 'Voice Topology' or 'Record Topology'</param>
        /// <param name="moduleId"> Audio Module ID or Voice Module ID or Record Module ID that need to be added to the topology</param>
        /// <param name="instanceId"> Module instance ID</param>
        /// <param name="moduleDefinition"> module signature</param>
        /// <returns>QACTRESULT to cover error codes and messages</returns>
        public QACTRESULT GetModuleDefinition(uint topologyId, uint moduleId, uint instanceId, out IModuleDefinition moduleDefinition)
        {
            QACTRESULT res = new QACTRESULT();
            moduleDefinition = null;

            try
            {
                res = m_qactModel.GetModuleDefinition(topologyId, moduleId, instanceId, out moduleDefinition);
            }
            catch (Exception e)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_GET_MODULES_FOR_TOPOLOGY, "Error getting module definition!" + CHECKLOGSINFO);

                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, "Error getting module definition from indices!", e.Message + "\r\n" + e.StackTrace);

            }
            return res;
        }

        public QACTRESULT GetAllAreaDefinitions(out AreaDefinitions areaDefinitions)
        {
            QACTRESULT res = new QACTRESULT();
            areaDefinitions = null;

            try
            {
                res = m_qactModel.GetAllAreaDefinitions(out areaDefinitions);
            }
            catch (Exception e)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Error getting Area Definitions!" + CHECKLOGSINFO);

                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, "Error getting Area Definitions!", e.Message + "\r\n" + e.StackTrace);

            }

            return res;
        }


        public QACTRESULT IsTopologyInUse(AREA areaType, uint topologyId, out bool isInUse)
        {
            QACTRESULT res = new QACTRESULT();
            isInUse = false;

            try
            {
                res = m_qactModel.IsTopologyInUse(areaType, topologyId, out isInUse);
            }
            catch (Exception e)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Error getting topology in use!" + CHECKLOGSINFO);

                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, "Error getting topology in use!", e.Message + "\r\n" + e.StackTrace);

            }

            return res;
        }

        public QACTRESULT GetAllTopologyDefinitions(out IList<ITopologyDefinition> topoDefinitions)
        {
            QACTRESULT res = new QACTRESULT();
            topoDefinitions = null;

            try
            {
                res = m_qactModel.GetAllTopologyDefinitions(out topoDefinitions);
            }
            catch (Exception e)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Error getting Topology Definitions!" + CHECKLOGSINFO);

                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, "Error getting Topology Definitions!", e.Message + "\r\n" + e.StackTrace);

            }

            return res;
        }

        public QACTRESULT GetAllTopologyUIInfo(out Dictionary<uint, ITopologyUIInfo> topologyUIInfoMap)
        {
            QACTRESULT res = new QACTRESULT();
            topologyUIInfoMap = null;

            try
            {
                res = m_qactModel.GetAllTopologyUIInfo(out topologyUIInfoMap);
            }
            catch (Exception e)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Error getting Topology UI info!" + CHECKLOGSINFO);

                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, "Error getting Topology UI info!", e.Message + "\r\n" + e.StackTrace);

            }

            return res;
        }

        public QACTRESULT GetModuleDescriptionFromXml(uint moduleId, out IModuleDescription moduleDesc)
        {
            QACTRESULT res = new QACTRESULT();
            moduleDesc = null;

            try
            {
                res = m_qactModel.GetModuleDescriptionFromXml(moduleId, out moduleDesc);
            }
            catch (Exception e)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Error getting Module Description!" + CHECKLOGSINFO);

                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, "Error getting Module Description!", e.Message + "\r\n" + e.StackTrace);

            }

            return res;
        }

        public QACTRESULT GetInterfaceDefinition(uint interfaceId, out string interfaceDefXmlStr)
        {
            QACTRESULT res = new QACTRESULT();
            interfaceDefXmlStr = null;
            try
            {
                res = m_qactModel.GetInterfaceDefinition(interfaceId, out interfaceDefXmlStr);
            }
            catch (Exception e)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Error obtaining Interface Definition!" + CHECKLOGSINFO);

                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, "Error obtaining Interface Definition!", e.Message + "\r\n" + e.StackTrace);
            }

            return res;
        }

        /// <summary>
        /// The out value is only assigned by the model or by the catch block, where it becomes 0.
        /// </summary>
        public QACTRESULT GetTopologyDesignerVersion(out uint topologyDesignerVersion)
        {
            QACTRESULT res = new QACTRESULT();
            
            try
            {
                res = m_qactModel.GetTopologyDesignerVersion(out topologyDesignerVersion);
            }
            catch (Exception e)
            {
                topologyDesignerVersion = 0;
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Error obtaining Topology Designer Version!" + CHECKLOGSINFO);

                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, "Error obtaining Topology Designer Version!", e.Message + "\r\n" + e.StackTrace);
            }

            return res;
        }

        public QACTRESULT GetDeviceDesignerInfo(out XmlNode devInfo)
        {
            QACTRESULT _res = new QACTRESULT();
            devInfo = null;
            try
            {
                _res = m_qactModel.GetDeviceDesignerInfo(out devInfo);
            }
            catch (Exception e)
            {
                _res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, e.Message + Environment.NewLine + e.StackTrace);
            }

            return _res;
        }

        public QACTRESULT GetWHSDeviceDesignerDataProcessorHandle(out com.obviro.mm.avt.qact.QACTSessionManagerNS.IWHSDeviceDesignerDataProcessor deviceDesignerDataProcessor)
        {
            QACTRESULT _res = new QACTRESULT();
            deviceDesignerDataProcessor = null;

            try
            {
                _res = m_qactModel.GetWHSDeviceDesignerDataProcessorHandle(out deviceDesignerDataProcessor);
            }
            catch (Exception e)
            {
                _res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, e.Message + Environment.NewLine + e.StackTrace);
            }

            return _res;
        }

        public QACTRESULT GetAllDeviceInfo(out List<DeviceProperties> devInfoList)
        {
            QACTRESULT _res = new QACTRESULT();
            devInfoList = null;

            try
            {
                _res = m_qactModel.GetAllDeviceInfo(out devInfoList);
            }
            catch (Exception e)
            {
                _res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, e.Message + Environment.NewLine + e.StackTrace);
            }

            return _res;
        }

        public QACTRESULT GetAllGlobalProperties(out GlobalPropertyInfo glbInfoList)
        {
            QACTRESULT _res = new QACTRESULT();
            glbInfoList = null;

            try
            {
                _res = m_qactModel.GetAllGlbalProperties(out glbInfoList);
            }
            catch (Exception e)
            {
                _res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, e.Message + Environment.NewLine + e.StackTrace);
            }

            return _res;
        }

        /// <summary>
        /// This reads the model's plugin host property instead of calling a model method. The
        /// result is only a failure if reading the property throws.
        /// </summary>
        public QACTRESULT GetCodecPluginHost(out obviro.mm.avt.CodecPluginHost.QACTCodecPluginHost host)
        {
            QACTRESULT _res = new QACTRESULT();
            host = null;

            try
            {
                host = m_qactModel.CodecPluginHost;
            }
            catch (Exception e)
            {
                _res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, e.Message + Environment.NewLine + e.StackTrace);
            }

            return _res;
        }

        public QACTRESULT GetLatestXMLDefinitions(out IOpenDSPXmlDefinitions openDspXmlDef)
        {
            QACTRESULT _res = new QACTRESULT();
            openDspXmlDef = null;

            try
            {
                _res = m_qactModel.GetLatestXMLDefinitions(out openDspXmlDef);
            }
            catch (Exception e)
            {
                _res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, e.Message + Environment.NewLine + e.StackTrace);
            }

            return _res;
        }

        public QACTRESULT GetTopologySequenceInfoXml(out XmlNode topologySeqInfoXml)
        {
            QACTRESULT _res = new QACTRESULT();
            topologySeqInfoXml = null;

            try
            {
                _res = m_qactModel.GetTopologySequenceInfoXml(out topologySeqInfoXml);
            }
            catch (Exception e)
            {
                _res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, e.Message + Environment.NewLine + e.StackTrace);
            }

            return _res;
        }

        /// <summary>
        /// The list is created before the call because the model fills it by ref. If the model
        /// throws, the caller still gets an empty list rather than null.
        /// </summary>
        public QACTRESULT GetModuleUsageInfo(uint moduleID, out List<string> moduleUsageinfo)
        {
            QACTRESULT _res = new QACTRESULT();
            moduleUsageinfo = new List<string>();

            try
            {
                _res = m_qactModel.GetModuleUsageInfo(moduleID,ref moduleUsageinfo);
            }
            catch (Exception e)
            {
                _res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, e.Message + Environment.NewLine + e.StackTrace);
            }

            return _res;
        }

        public QACTRESULT GetModuleUsageInfo(uint moduleID, uint procID,out List<string> moduleUsageinfo)
        {
            QACTRESULT _res = new QACTRESULT();
            moduleUsageinfo = new List<string>();

            try
            {
                _res = m_qactModel.GetModuleUsageInfo(moduleID, procID, ref moduleUsageinfo);
            }
            catch (Exception e)
            {
                _res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, e.Message + Environment.NewLine + e.StackTrace);
            }

            return _res;
        }

        /// <summary>
        /// isSupported stays false when the model throws, so a failed query reads as "not
        /// supported".
        /// </summary>
        public QACTRESULT IsAMDBSupport(out bool isSupported)
        {
            isSupported = false;
            QACTRESULT q = new QACTRESULT();

            try
            {
                q = m_qactModel.IsAMDBSupport(out isSupported);
            }
            catch (Exception E)
            {
                q.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, E.Message + Environment.NewLine + E.StackTrace);
            }
            return q;
        }
        public QACTRESULT IsWMDBSupport(out bool isSupported)
        {
            isSupported = false;
            QACTRESULT q = new QACTRESULT();

            try
            {
                q = m_qactModel.IsWMDBSupport(out isSupported);
            }
            catch (Exception E)
            {
                q.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, E.Message + Environment.NewLine + E.StackTrace);
            }
            return q;
        }
        /// <summary>
        /// The model is queried only when AMDB is supported. Otherwise the list stays null and the
        /// result is still the default, so a null list with a non-failure result means AMDB is
        /// unsupported.
        /// </summary>
        public QACTRESULT GetDisabledModuleContent(out List<UInt32> list)
        {
            QACTRESULT _res = new QACTRESULT();
            list = null;
            bool isSupported;
            try
            {
                IsAMDBSupport(out isSupported);
                if (isSupported)
                {
                    list = new List<UInt32>();
                    _res = m_qactModel.GetDisabledModuleContent(out list);
                }
            }
            catch (Exception e)
            {
                _res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, e.Message + Environment.NewLine + e.StackTrace);
            }

            return _res;
        }

        public QACTRESULT GetAmdbObviroModuleContent(out byte[] data)
        {
            QACTRESULT _res = new QACTRESULT();
            data = null;

            try
            {
                _res = m_qactModel.GetAMDB_QCModuleContent(ref data);
            }
            catch (Exception e)
            {
                _res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, e.Message + Environment.NewLine + e.StackTrace);
            }

            return _res;
        }

        public QACTRESULT GetAmdbCustomModuleContent(out byte[] data)
        {
            QACTRESULT _res = new QACTRESULT();
            data = null;

            try
            {
                _res = m_qactModel.GetAMDB_CustomModuleContent(ref data);
            }
            catch (Exception e)
            {
                _res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, e.Message + Environment.NewLine + e.StackTrace);
            }

            return _res;
        }
        public QACTRESULT GetAmdbCustomModuleContent(string filePath, out byte[] data)
        {
            QACTRESULT _res = new QACTRESULT();
            data = null;

            try
            {
                _res = m_qactModel.GetAMDB_CustomModuleContent(filePath, ref data);
            }
            catch (Exception e)
            {
                _res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, e.Message + Environment.NewLine + e.StackTrace);
            }

            return _res;
        }
        public QACTRESULT SetAmdbObviroModuleContent( byte[] data)
        {
            QACTRESULT res = new QACTRESULT();
            try
            {
                res = m_qactModel.SetAMDB_QCModuleContent(data);
            }
            catch (Exception e)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, e.Message + "Error to Set QC module content!" + CHECKLOGSINFO);

                Logger.Instance.LogEx(LogMsgTypes.Error, this.LOGTAG, "Error to Set QC module content!", e.Message + "\r\n" + e.StackTrace);
            }
            return res;
        }
        public QACTRESULT SetAmdbCustomModuleContent(byte[] data)
        {
            QACTRESULT res = new QACTRESULT();
            try
            {
                res = m_qactModel.SetAMDB_CustomModuleContent(data);
            }
            catch (Exception e)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, e.Message + "Error to Set custom module content!" + CHECKLOGSINFO);

                Logger.Instance.LogEx(LogMsgTypes.Error, this.LOGTAG, "Error to Set custom module content!", e.Message + "\r\n" + e.StackTrace);
            }
            return res;
        }

        public QACTRESULT GetDSPModuleDesignerInfo(IACDBFileInfo acdbFileInfo, out XmlNode dspDesignerVersionInfoNode, out XmlNode dspDesignerInfoNode)
        {
            QACTRESULT _res = new QACTRESULT();
            dspDesignerVersionInfoNode = null;
            dspDesignerInfoNode = null;
            try
            {
                _res = m_qactModel.GetDSPModuleDesignerInfo(acdbFileInfo, out dspDesignerVersionInfoNode, out dspDesignerInfoNode);
            }
            catch (Exception e)
            {
                _res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, e.Message + "Error in getting DSPModuleDesignerInfo!" + CHECKLOGSINFO);

                Logger.Instance.LogEx(LogMsgTypes.Error, this.LOGTAG, "Failed to get DSPModuleDesignerInfo!", e.Message + "\r\n" + e.StackTrace);
            }

            return _res;
        }

        public QACTRESULT GetAllMetaInfo(out IEnumerator<MetaInfo> metaInfoEnumerator)
        {
            QACTRESULT _res = new QACTRESULT();
            metaInfoEnumerator = null;

            try
            {
                _res = m_qactModel.GetAllMetaInfo(out metaInfoEnumerator);
            }
            catch (Exception e)
            {
                _res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, e.Message + Environment.NewLine + e.StackTrace);
            }

            return _res;
        }

        public QACTRESULT SetAllMetaInfo(IEnumerator<MetaInfo> metaInfoEnumerator)
        {
            QACTRESULT _res = new QACTRESULT();

            try
            {
                _res = m_qactModel.SetAllMetaInfo(metaInfoEnumerator);
            }
            catch (Exception e)
            {
                _res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, e.Message + Environment.NewLine + e.StackTrace);
            }

            return _res;
        }

        /// <summary>
        /// This and the three wrappers after it have no try/catch, so model exceptions reach the
        /// caller directly.
        /// </summary>
        public QACTRESULT GetADSPTopologiesInfo(uint moduleId, out Dictionary<uint, string> topNameMap)
        {
            QACTRESULT _res = new QACTRESULT();
            _res = m_qactModel.GetADSPTopologiesInfo(moduleId, out topNameMap);
            return _res;
        }

        public QACTRESULT GetModuleDefinitions(DSP_TYPE dspType, out IList<IModuleDefinition> moduleDefinitions)
        {
            QACTRESULT _res = new QACTRESULT();
            _res = m_qactModel.GetModuleDefinitionFromSession(dspType, out moduleDefinitions);
            return _res;
        }

        public QACTRESULT SetModuleList(DSP_TYPE dspType, Dictionary<ACTION_TYPE, IList<IModuleDefinition>> actionTypeToModuleListMap, Dictionary<uint, uint> replaceModuleIdMap, List<uint> overWriteModuleList, Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>> diffModuleParamMap, out Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> resultSummary)
        {
            QACTRESULT _res = new QACTRESULT();
            _res = m_qactModel.SetModuleList(dspType, actionTypeToModuleListMap, replaceModuleIdMap, overWriteModuleList, diffModuleParamMap, out resultSummary);
            return _res;
        }

        public QACTRESULT IsDSPTypeSupported(DSP_TYPE dspType, out bool isSupported)
        {
            QACTRESULT _res = new QACTRESULT();
            _res = m_qactModel.IsDSPTypeSupported(dspType, out isSupported);
            return _res;
        }

        /// <summary>
        /// QSMResult is converted to QACTRESULT. Only QSM_RESULT.SUCCESS counts as success, and any
        /// other code becomes a FAILURE carrying the model's log message.
        /// </summary>
        public QACTRESULT GetDeviceName(List<uint> deviceIDList, ref Dictionary<uint, string> devIDNameMap)
        {
            QACTRESULT res = new QACTRESULT();


            try
            {
                QSMResult qsmRes = m_qactModel.GetDeviceName(deviceIDList, ref devIDNameMap);
                if (qsmRes.Code != QSM_RESULT.SUCCESS)
                {
                    res.SetResult(RESULT.FAILURE, qsmRes.LogMessage);
                }

            }
            catch (Exception e)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Error in obtaining device name!" + CHECKLOGSINFO);

                Logger.Instance.LogEx(LogMsgTypes.Error, this.LOGTAG, "Error in obtaining device name!", e.Message + "\r\n" + e.StackTrace);
            }

            return res;
        }

        public QACTRESULT GetIndexNameList(TABLE_INDEX indexType, ref Dictionary<uint, string> idxValueNameMap)
        {
            QACTRESULT res = new QACTRESULT();

            try
            {
                QSMResult qsmRes = m_qactModel.GetIndexNameList(indexType, ref idxValueNameMap);
                if (qsmRes.Code != QSM_RESULT.SUCCESS)
                {
                    res.SetResult(RESULT.FAILURE, qsmRes.LogMessage);
                }

            }
            catch (Exception e)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Error obtaining index name!" + CHECKLOGSINFO);

                Logger.Instance.LogEx(LogMsgTypes.Error, this.LOGTAG, "Error obtaining index name!", e.Message + "\r\n" + e.StackTrace);
            }

            return res;
        }

        public QACTRESULT GetVolumeModuleType(uint MID, uint TableID,ref VOLUME_MODULE_TYPE volumeModuleType)
        {
            QACTRESULT res = new QACTRESULT();
            

            try
            {
                QSMResult qsmRes = m_qactModel.GetVolumeModuleType(MID, TableID,ref volumeModuleType);
                if (qsmRes.Code != QSM_RESULT.SUCCESS)
                {
                    res.SetResult(RESULT.FAILURE, qsmRes.LogMessage);
                }

            }
            catch (Exception e)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, e.Message + "Error obtaining volume module type for module ID:" +
                    ConverterUtils.ConvertIDUInt32ToStr(MID) + CHECKLOGSINFO);

                Logger.Instance.LogEx(LogMsgTypes.Error, this.LOGTAG, "Error obtaining volume module type for :" + ConverterUtils.ConvertIDUInt32ToStr(MID),
                    e.Message + "\r\n" + e.StackTrace);
            }

            return res;
        }

        /// <summary>
        /// indexName starts as an empty string, not null, so callers get "" if the model throws.
        /// </summary>
        public QACTRESULT GetIndexName(TABLE_INDEX indexType, uint IndexValue, out string indexName)
        {
            indexName = "";
            QACTRESULT res = new QACTRESULT();

            try
            {
                //Get Index name du/x.
                //It will setup indexName (byRef) to return name.
                res = m_qactModel.GetIndexName(indexType, IndexValue, out indexName);
            }
            catch (Exception e)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, e.Message + "Error obtaining index Name for type: " + 
                    indexType + " value: " + ConverterUtils.ConvertIDUInt32ToStr(IndexValue) + CHECKLOGSINFO);

                Logger.Instance.LogEx(LogMsgTypes.Error, this.LOGTAG, "Error obtaining index Name for type: " + 
                    indexType + " value: " + ConverterUtils.ConvertIDUInt32ToStr(IndexValue) , e.Message + "\r\n" + e.StackTrace);
            }

            return res;
        }

        public QACTRESULT GetModuleName(uint tblID, Indices idx, out string modName)
        {
            modName = "";
            QACTRESULT res = new QACTRESULT();

            try
            {
                res = m_qactModel.GetModuleName(tblID, idx, out modName);
            }
            catch (Exception e)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, e.Message + "Error getting Module Name from table " + tblID + " and indices");
            }

            return res;
        }

        public QACTRESULT GetTopologyDefinition(uint DeviceID, AREA area, uint topologyID, out XmlNode xmlTopologyDef)
        {            
            xmlTopologyDef = null;
            QACTRESULT res = new QACTRESULT();

            try
            {
                res = m_qactModel.GetTopologyDefinition(DeviceID, area, topologyID, out xmlTopologyDef);
            }
            catch (Exception e)
            {                
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, e.Message + "Error obtaining topology definition for area: " + 
                    area.ToString()  + " topology ID: " + ConverterUtils.ConvertIDUInt32ToStr(topologyID) + CHECKLOGSINFO);

                Logger.Instance.LogEx(LogMsgTypes.Error, this.LOGTAG, "Error obtaining topology definition for area: " +
                    area.ToString() + " topology ID: " + ConverterUtils.ConvertIDUInt32ToStr(topologyID), e.Message + "\r\n" + e.StackTrace);
            }

            return res;
        }

        public QACTRESULT GetTopologyDefinition(AREA area, uint topologyID, out ITopologyDefinition topologyDef)
        {
            topologyDef = null;
            QACTRESULT res = new QACTRESULT();

            try
            {
                res = m_qactModel.GetTopologyDefinition(area, topologyID, out topologyDef);
            }
            catch (Exception e)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, e.Message + "Error obtaining topology definition for area: " +
                    area.ToString() + " topology ID: " + ConverterUtils.ConvertIDUInt32ToStr(topologyID) + CHECKLOGSINFO);

                Logger.Instance.LogEx(LogMsgTypes.Error, this.LOGTAG, "Error obtaining topology definition for area: " +
                    area.ToString() + " topology ID: " + ConverterUtils.ConvertIDUInt32ToStr(topologyID), e.Message + "\r\n" + e.StackTrace);
            }

            return res;
        }

        public QACTRESULT IsWarningMessagePresent(ResourcesLibrary.WarningType warningType, out string warningStr)
        {
            QACTRESULT res = new QACTRESULT();
            warningStr = "";
            try
            {
                res = m_qactModel.IsWarningMessagePresent(warningType, ref warningStr);
            }
            catch (Exception e)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, e.Message + "Error obtaining warning message!" + CHECKLOGSINFO);

                Logger.Instance.LogEx(LogMsgTypes.Error, this.LOGTAG, "Error obtaining warning message! ", e.Message + "\r\n" + e.StackTrace);
            }
            return res;
        }

        public QACTRESULT GetWdspPropertiesInfo(out Dictionary<uint, string> wdspDev_ID_name,
                                                    out Dictionary<uint, byte[]> wdspDev_ID_ucSgtInfo,
                                                    out Dictionary<uint, string> wdspUsecase_ID_Name,
                                                    out Dictionary<uint, string> wdspSgt_ID_Name)
        {
            QACTRESULT _res = new QACTRESULT();
            wdspDev_ID_name = null;
            wdspDev_ID_ucSgtInfo = null;
            wdspUsecase_ID_Name = null;
            wdspSgt_ID_Name = null;
            try
            {
                _res = m_qactModel.GetWdspPropertiesInfo(out wdspDev_ID_name, out  wdspDev_ID_ucSgtInfo, out  wdspUsecase_ID_Name, out  wdspSgt_ID_Name);
            }
            catch (Exception e)
            {
                _res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, e.Message + Environment.NewLine + e.StackTrace);
            }
            return _res;
        }

        public QACTRESULT SetWdspPropertiesInfo(Dictionary<uint, string> wdspDev_ID_name,
                                        Dictionary<uint, byte[]> wdspDev_ID_ucSgtInfo,
                                        Dictionary<uint, string> wdspUsecase_ID_Name,
                                        Dictionary<uint, string> wdspSgt_ID_Name,
                                        Dictionary<uint, uint> wdspDev_ID_changed)
        {
            QACTRESULT _res = new QACTRESULT();
            try
            {
                _res = m_qactModel.SetWdspPropertiesInfo(wdspDev_ID_name, wdspDev_ID_ucSgtInfo, wdspUsecase_ID_Name, wdspSgt_ID_Name, wdspDev_ID_changed);
            }
            catch (Exception e)
            {
                _res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, e.Message + Environment.NewLine + e.StackTrace);
            }

            return _res;
        }

        public QACTRESULT GetCalViewUIPersistData(uint tblID, Indices allIndices, out byte[] payload)
        {
            payload = null;
            QACTRESULT res = new QACTRESULT();

            try
            {
                //Get payload.
                res = m_qactModel.GetCalViewUIPersistData(tblID, allIndices, out payload,true);
            }
            catch (Exception e)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Error obtaining Calibration View UI Persistence data!" + CHECKLOGSINFO);
                Logger.Instance.LogEx(LogMsgTypes.Error, this.LOGTAG, "Error obtaining Calibration View UI Persistence data for tableID:" + tblID + ", Indices: " + allIndices.ToString(), e.Message + "\r\n" + e.StackTrace);
            }
            return res;
        }

        public QACTRESULT SetCalViewUIPersistData(uint tblID, Indices allIndices, byte[] payload)
        {
            QACTRESULT res = new QACTRESULT();
            try
            {
                //Set payload.
                res = m_qactModel.SetCalViewUIPersistData(tblID, allIndices, payload,true);
            }
            catch (Exception e)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Error setting Calibration View UI Persistence data!" + CHECKLOGSINFO);
                Logger.Instance.LogEx(LogMsgTypes.Error, this.LOGTAG, "Error setting Calibration View UI Persistence data for tableID:" + tblID + ", Indices: " + allIndices.ToString(), e.Message + "\r\n" + e.StackTrace);
            }

            return res;
        }

        /// <summary>
        /// The model's return value is ignored, so the result is success unless the call throws. On
        /// an exception channelMapping is null.
        /// </summary>
        QACTRESULT IDataViewAccess.GetSupportedChannelTypes(out Dictionary<uint, string> channelMapping)
        {
            QACTRESULT res = new QACTRESULT();
            try
            {
                m_qactModel.GetSupportedChannelTypes(out channelMapping);
            }
            catch (Exception e)
            {
                channelMapping = null;
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Unable to get supported Channel mappings");
                Logger.Instance.LogEx(LogMsgTypes.Error, this.LOGTAG, "Unable to get supported Channel mappings", e.Message + "\r\n" + e.StackTrace);
            }
            return res;
        }

        public QACTRESULT GetIsCustomCVDEnableData(out bool isCustomCVDEnabled)
        {
            return m_qactModel.GetIsCustomCVDEnableData(out isCustomCVDEnabled);
        }

        public QACTRESULT GetIsInstanceIdsSupported(out bool isSupported)
        {
            return m_qactModel.GetIsInstanceIdsSupported(out isSupported);
        }

        public QACTRESULT IsSWPNameCodecConfigurable(out bool isSWPConfig, out bool isCodecConfig)
        {
            return m_qactModel.IsSWPNameCodecConfigurable(out isSWPConfig, out isCodecConfig);
        }

        /// <summary>
        /// Both module contents are pushed into the model before the save, whatever the outcome of
        /// the file list lookup. Every open AMDB entry has its FilePath changed in place to
        /// filepath. If no AMDB file is open, or the list cannot be read, nothing is saved and the
        /// default result is returned.
        /// </summary>
        public QACTRESULT SaveAMDBFile(List<byte> QCcontent, List<byte> CustomContent, string filepath)
        {
            QACTRESULT res = new QACTRESULT();

            try
            {
                List<QSMFileTypeInfo> openFileList = null;
                List<QSMFileTypeInfo> saveList = new List<QSMFileTypeInfo>();
                m_qactModel.SetAMDB_QCModuleContent(QCcontent.ToArray());
                m_qactModel.SetAMDB_CustomModuleContent(CustomContent.ToArray());

                QACTRESULT res1 = GetOpenedFilesList(out openFileList);
                if (res1.Result == RESULT.SUCCESS)
                {
                    foreach (QSMFileTypeInfo item in openFileList)
                    {
                        if (item.FileType == FILE_CATEGORY.AMDB)
                        {
                            item.FilePath = filepath;
                            saveList.Add(item);
                        }

                    }
                    if (saveList.Count > 0)
                    {
                        res = m_qactModel.SaveAMDBFile(QCcontent, CustomContent, saveList);
                    }

                }
            }
            catch (Exception e)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, e.Message + Environment.NewLine + e.StackTrace);
            }

            return res;
        }
        /// <summary>
        /// check ProcID DisplayProc is supported
        /// </summary>
        /// <param name="isSupported">A bool type data stores supported or not </param>
        /// <returns>A QACTRESULT in which result has stored if successfull get it;otherwise will return error type/number in Error Code and error message</returns>
        public QACTRESULT ProcIDSupported(out bool isSupported)
        {
            return m_qactModel.ProcIDSupported(out isSupported);
        }


        public QACTRESULT GetProcIDList(out Dictionary<uint, string> map)
        {
            return m_qactModel.GetProcIDList(out map);
        }

        public QACTRESULT GetUnavailableToolList(out XmlNode unavalibleToolsListNode)
        {
            return m_qactModel.GetUnavailableToolList(out unavalibleToolsListNode);
        }
        public QACTRESULT GetTopologyIDfromTableandIndices(uint tableId, Indices indices, out uint topologyId)
        {
            return m_qactModel.GetTopologyIDfromTableandIndices(tableId, indices, out topologyId);
        }

        public QACTRESULT SetVolumeMetaData(bool isAudioAscending, double audioInterval,
                                     bool isVoiceAscending, double voiceInterval)
        {
            QACTRESULT _res = new QACTRESULT();

            _res = m_qactModel.SetVolumeMetaData(isAudioAscending, audioInterval,
                                         isVoiceAscending, voiceInterval);
            return _res;
        }

        public QACTRESULT GetVolumeMetaData(out bool isAudioAscending, out double audioInterval,
                                     out bool isVoiceAscending, out double voiceInterval)
        {
            QACTRESULT _res = new QACTRESULT();

            _res = m_qactModel.GetVolumeMetaData(out isAudioAscending, out audioInterval,
                                         out isVoiceAscending, out voiceInterval);
            return _res;
        }
        #endregion 

        #region Properity

        public CALMODE CalibrationMode
        {
            get
            {
                return m_mode;
            }

            // The setter is protected so that only derived controllers can switch the mode after
            // construction.
            protected set
            {
                m_mode = value;
            }
        }

        /// <summary>
        /// The base class has no session name and returns an empty string. Derived controllers
        /// override it.
        /// </summary>
        public virtual string SessionName
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// The config manager is loaded lazily on first access, from qact.cfg next to the
        /// executable rather than the current directory. Until this getter runs, m_qactConfig is
        /// null.
        /// </summary>
        public QACTConfigManager ConfigManager
        {
            get
            {
                string PATH_CONFIG_FILE = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "qact.cfg");

                if (m_qactConfig == null)
                {
                    m_qactConfig = QACTConfigManager.GetInstance();
                    m_qactConfig.RefreshConfig(PATH_CONFIG_FILE);
                }

                return m_qactConfig;
            }
        }

        #endregion


    }
}
