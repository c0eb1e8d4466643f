using System;
using System.Collections.Generic;

using System.Windows.Controls;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.CodecPlugin;
using obviro.mm.avt.CodecPluginHost;
using System.Collections;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;


namespace obviro.mm.avt.CodecPluginHost
{
    /// <summary>
    /// Host services for WDSP tuning: devices, properties, calibration tables and module
    /// definitions.
    /// </summary>
    public interface ICPH_WDSPTuning
    {
        /// <summary>
        /// This function should be used by the Codec Plugin to retrieve the Calibration view to be displayed
        /// </summary>
        /// <param name="calibrationMode">CALIBRATION_MODE enum for .acdb file or acdb on target</param>
        /// <param name="indices">Dictionary of Index for CAL_TABLE_INDEX and their values.</param>
        /// <param name="moduleData">Structure holding the ModuleData</param>
        /// <param name="calViewControl">Output parameter with the Individual Calibration View </param>
        /// <returns>Returns FP_SUCCESS if the calibration view control for the Module Data is retrieved, FP_FAILED otherwise.</returns>
        FPResult GetCalibrationView( CALIBRATION_MODE calibrationMode, 
                                     Dictionary<CALTABLE_INDEX, UInt32> indices, 
                                     IModuleData moduleData, 
                                     out ICalViewControl calViewControl);


        /// <summary>
        /// The list holds device ids; it can only be relied on when the call returns true.
        /// </summary>
        bool GetWdspDevicesList(out List<UInt32> devicesList);

        /// <summary>
        /// Supported blocks or modules described by WDSPBlockInfo.
        /// </summary>
        bool GetSupportedModulesList(out List<CodecPlugin.WDSPBlockInfo> moduleInfoList);

        


        /// <summary>
        /// Global properties are keyed by property id only.
        /// </summary>
        bool GetCodecGlobalProperty(UInt32 prptyId, out obviro.mm.avt.CodecPlugin.PropertyData prptyData);

        /// <summary>
        /// Writes the global property identified by prptyId.
        /// </summary>
        bool SetCodecGlobalProperty(UInt32 prptyId, obviro.mm.avt.CodecPlugin.PropertyData prptyData);


        /// <summary>
        /// Device properties are keyed by both device id and property id.
        /// </summary>
        bool GetCodecDeviceProperties(UInt32 devId, UInt32 prptyId, out obviro.mm.avt.CodecPlugin.PropertyData prptyData);

        /// <summary>
        /// This method should be used to Add a New Device hierarchy.
        /// </summary>
        bool AddCodecDeviceProperties(UInt32 devId, UInt32 prptyId, obviro.mm.avt.CodecPlugin.PropertyData prptyData);

        /// <summary>
        /// Changes an existing device property; use AddCodecDeviceProperties to create one.
        /// </summary>
        bool SetCodecDeviceProperties(UInt32 devId, UInt32 prptyId, obviro.mm.avt.CodecPlugin.PropertyData prptyData);


        /// <summary>
        /// Primary indices are listed first; secondary ones are fetched per primary entry.
        /// </summary>
        bool GetCodecPrimaryIndicesList(UInt32 tblId, out List<PrimaryIndices> primaryIndices);
        /// <summary>
        /// Needs a primary entry obtained from GetCodecPrimaryIndicesList.
        /// </summary>
        bool GetCodecSecondaryIndicesList(UInt32 tblId, PrimaryIndices primaryIndices, out List<SecondaryIndices> secIdxList);

        /// <summary>
        /// This method is used to Get the CDSP codec calibration data
        /// </summary>
        /// <param name="tblId">Codec Calibration Table Index, e.g. TABLE_INDEX.CODEC_GAIN, TABLE_INDEX.CODEC_MODULE </param>
        /// <param name="ids"> An instance of Indices class containing the active indices for indentifying the payload bytes (Dev<->GainType<->GainIndex).</param>
        /// <param name="payload"> A byte array containing the Calibration Data.</param>
        /// <returns>True if the Calibration Data is retrirved successfully. </returns>
        bool GetCalData ( UInt32 tblId, Indices ids, out byte[] payload );


        /// <summary>
        /// This method is used to Set the CDSP codec calibration data.
        /// </summary>
        /// <param name="tblId">Codec Calibration Table Index, e.g. TABLE_INDEX.CODEC_GAIN, TABLE_INDEX.CODEC_MODULE</param>
        /// <param name="ids">An instance of Indices class containing the active indices for indentifying the payload bytes (Dev<->GainType<->GainIndex).</param>
        /// <param name="payload">A byte array containing the Calibration Data. </param>
        /// <returns>True if the Calibration Data is set successfully.</returns>
        bool SetCalData(UInt32 tblId, Indices ids, byte[] payload, bool CreateIfNotExists = false);


        /// <summary>
        /// Stores view state bytes next to the calibration entry with the same ids.
        /// </summary>
        bool SetCalViewUIPersistData( UInt32 tblId, Indices ids, byte[] uiPersistDataBytes );

        /// <summary>
        /// This method is used to Delete the CDSP codec calibration data.
        /// </summary>
        /// <param name="tblId">Codec Calibration Table Index, e.g. TABLE_INDEX.CODEC_GAIN, TABLE_INDEX.CODEC_MODULE</param>
        /// <param name="ids">An instance of Indices class containing the active indices for indentifying the payload bytes (Dev<->GainType<->GainIndex).</param>
        /// <returns>True if the Calibration Data is deleted successfully.</returns>
        bool DeleteCalData(UInt32 tblId, Indices ids);


        /// <summary>
        /// Turns an index value into its display name.
        /// </summary>
        bool GetCodecIndexName(TABLE_INDEX indexType, UInt32 IndexValue, out String indexName );

        /// <summary>
        /// The result maps an id to default payload bytes for the given module.
        /// </summary>
        bool GetSystemDefaultData( UInt32 moduleId, out Dictionary<uint, byte[]> midPayload);


        /// <summary>
        /// This method is used to get the Module defintions from the Session
        /// </summary>
        /// <returns>Returns True if the operation is  successful</returns>
        bool GetDefinitionsFromSession(DSP_TYPE dspType, out IList<IModuleDefinition> moduleList);


        /// <summary>
        /// This method is used to set the updated ModuleInfo to the Codec Plugin as well as to the Framework Session
        /// </summary>
        bool SetUpdatedModuleInfo(DSP_TYPE dspType, ACTION_TYPE actionType, IModuleDefinition moduleInfoList);


        /// <summary>
        /// This method is used to get Parameter List for the corresponding ModuleID.
        /// </summary>
        bool GetParamListForWDSPModule(UInt32 moduleId, out IList<UInt32> paramList);

    }
}
