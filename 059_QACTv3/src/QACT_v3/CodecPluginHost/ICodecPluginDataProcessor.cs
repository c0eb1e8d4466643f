/*
 * Declares the calls a codec plugin host uses to read and write codec data, grouped into codec
 * profiles, global properties, devices, per-table CodecPP records, WDSP device, calibration and
 * index data, OpenDsp module definitions, calibration views and WHS modules. Most members return a
 * bool and pass their results back through out parameters. Table-based calls name a record by a
 * uint table id plus an Indices value. No shared state or call order is declared here, so
 * implementations define both.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Collections;
using obviro.mm.avt.CodecPlugin;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions;

namespace QACT_v3.CodecPluginHost
{
    public interface ICodecPluginDataProcessor
    {
        #region Codec
        bool AddCodecData(CodecProfile codecProfile);
        bool DeleteCodecData(CodecProfile codecProfile);
        /// <summary>
        /// Returns an enumerator rather than a collection, and an enumerator starts before the
        /// first element, so the caller must call MoveNext before reading Current.
        /// </summary>
        bool GetAllCodecInfo(out IEnumerator<CodecProfile> codecProfileEnumerator);
        /// <summary>
        /// Unlike its neighbours, this returns the payload itself instead of a bool with an out
        /// value, so it has no separate success flag.
        /// </summary>
        byte[] GetCodecData(CodecProfile codecProfile);
        bool SetCodecData(CodecProfile codecProfile);
        #endregion

        #region Global Properties
        bool GetGlobalPropertyData(uint globalPropertyId, out byte[] globalPropertyData);
        bool SetGlobalPropertyData(uint globalPropertyId, byte[] globalPropertyData);
        #endregion

        #region Device
        bool GetAllExistingDevicesInfo(out IEnumerator<DeviceDefinition> devicePropertiesEnumerator);
        #endregion

        #region CodecPPData
        /// <summary>
        /// Enumerates every CodecPP record in one table. Get and Delete below name a record by
        /// Indices alone, while Add and Set pass a whole CodecPPData.
        /// </summary>
        bool GetAllExistingDataInTable(uint tableId, out IEnumerator<CodecPPData> codecPPDataEnumerator);
        bool AddCodecPPData(uint tableId, CodecPPData codecPPData);
        byte[] GetCodecPPData(uint tableId, Indices indices);
        bool SetCodecPPData(uint tableId, CodecPPData codecPPData);
        bool DeleteCodecPPData(uint tableId, Indices indices);
        #endregion

        #region WDSP
        
        bool GetWdspDevicesList(out List<uint> devicesList);
        bool GetSupportedModulesList(out List<WDSPBlockInfo> moduleInfoList);

        /// <summary>
        /// Device properties are keyed by a device id plus a property id and are carried as
        /// PropertyData. The global-property calls earlier use raw byte arrays instead.
        /// </summary>
        bool GetCodecDeviceProperties(uint devId, uint prptyId, out PropertyData prptyData);
        bool AddCodecDeviceProperties(uint devId, uint prptyId, PropertyData prptyData);
        bool SetCodecDeviceProperties(uint devId, uint prptyId, PropertyData prptyData);

        /// <summary>
        /// Works like GetGlobalPropertyData/SetGlobalPropertyData, but carries the value as
        /// PropertyData instead of a byte array.
        /// </summary>
        bool GetCodecGlobalProperty(uint prptyId, out PropertyData prptyData);
        bool SetCodecGlobalProperty(uint prptyId, PropertyData prptyData);

        bool GetCodecPrimaryIndicesList(uint tblId, out List<PrimaryIndices> primaryIndicesList);
        /// <summary>
        /// Secondary indices are listed under one primary index of a table. A caller can take each
        /// entry from GetCodecPrimaryIndicesList and pass it here.
        /// </summary>
        bool GetCodecSecondaryIndicesList(uint tblId, PrimaryIndices primaryIndices, out List<SecondaryIndices> secIdxList);

        bool GetCalData(uint tblId, Indices ids, out byte[] payload);
        /// <summary>
        /// Only this write takes CreateIfNotExists. SetCalViewUIPersistDataWDSP uses the same
        /// tblId/Indices key but has no such flag.
        /// </summary>
        bool SetCalData(uint tblId, Indices ids, byte[] payload, bool CreateIfNotExists);
        bool SetCalViewUIPersistDataWDSP(uint tblId, Indices ids, byte[] payload);
        bool DeleteCalData(uint tblId, Indices ids);

        /// <summary>
        /// Takes the index type first and the value second. GetWHSIndexName takes its id before its
        /// type.
        /// </summary>
        bool GetCodecIndexName(TABLE_INDEX indexType, uint IndexValue, out string indexName);
       
        /// <summary>
        /// Returns one module's default data as a map from uint keys to byte payloads.
        /// </summary>
        bool GetCodecSystemDefaultData(uint moduleId, out Dictionary<uint, byte[]> midPayload);

        #endregion

        #region OpenDsp

        /// <summary>
        /// Get definitions available in session
        /// </summary>
        bool GetDefinitionsFromSession(DSP_TYPE dspType, out IList<IModuleDefinition> moduleList);

        /// <summary>
        /// Set Updated Module Info File 
        /// </summary>
        bool SetUpdatedModuleInfo(DSP_TYPE dspType, ACTION_TYPE actionType, IModuleDefinition moduleInfoList);

        #endregion

        /// <summary>
        /// Returns an FPResult instead of a bool and hands the built control back through
        /// calViewControl. The indices are keyed by CALTABLE_INDEX.
        /// </summary>
        obviro.mm.avt.FeaturePlugin.FPResult GetCalibrationView(DSP_TYPE dspType,
                            obviro.mm.avt.FeaturePluginHost.ICalViewDataContext calViewDataContext,
                            Dictionary<obviro.mm.avt.FeaturePluginHost.CALTABLE_INDEX, uint> indices,
                            obviro.mm.avt.FeaturePlugin.IModuleData moduleData,
                            out obviro.mm.avt.FeaturePlugin.ICalViewControl calViewControl);

        /// <summary>
        /// Returns nothing, so callers get no result from the refresh.
        /// </summary>
        void RefreshCalibrationViews(DSP_TYPE dspType, uint moduleId);
        bool GetParamListForWDSPModule(uint moduleId, out IList<uint> paramList);
        bool GetAllWHSDataIndices(uint tableId, out IList<Indices> indicesList);
        /// <summary>
        /// Get list of ModuleDefinitions available in WHS
        /// </summary>
        bool GetAllWHSModulesList(out IList<IModuleDefinition> moduleDefinitionsList);

        /// <summary>
        /// Set Updated WHS Module Info File 
        /// </summary>
        bool SetUpdatedWHSModuleInfo(ACTION_TYPE actionType, IModuleDefinition moduleDefinition);


        /// <summary>
        /// Get module definition from modulelist
        /// </summary>
        bool GetWHSModuleDefinition(uint moduleId, out IModuleDefinition moduleDefinition);

        bool GetWHSIndexName(uint indexId, TABLE_INDEX indexType, out string indexName);

        /// <summary>
        /// Takes no arguments and reports its outcome only through the returned bool.
        /// </summary>
        bool UpdateWHSDataOnline();

    }//END of ICodecPluginDataProcessor
}//END of namespace QACT_v3.CodecPluginHost
