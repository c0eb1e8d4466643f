using System;
using System.Collections.Generic;

using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.CodecPlugin;
using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions;


namespace obviro.mm.avt.CodecPluginHost
{
    /// <summary>
    /// Host services for WHS calibration data and module definitions.
    /// </summary>
    public interface ICPH_WHSCalibrationData
    {
        /// <summary>
        /// Same call shape as the WDSP calibration view, returning FPResult.
        /// </summary>
        FPResult GetCalibrationView(CALIBRATION_MODE calibrationMode, Dictionary<CALTABLE_INDEX, UInt32> indices, IModuleData moduleData, out ICalViewControl calViewControl);

        /// <summary>
        /// This method is used to get module definition for the corresponding Id.
        /// </summary>
        bool GetModuleDefinition(UInt32 moduleId, out IModuleDefinition moduleDefinition);

        /// <summary>
        /// This method is used to get list of all modules definitions
        /// </summary>
        bool GetAllModuleDefinitionsList(out IList<IModuleDefinition> moduleDefinitionsList);


        /// <summary>
        /// The argument order is id then type, the reverse of GetCodecIndexName.
        /// </summary>
        bool GetIndexName(UInt32 indexId, TABLE_INDEX indexType, out String indexName);


        /// <summary>
        /// The enumerator is valid only when the call returns true.
        /// </summary>
        bool GetAllExistingDataInTable(uint tableId, out IEnumerator<CodecPPData> codecPPDataEnumerator);
        
        /// <summary>
        /// Reports failure through the returned array rather than a bool.
        /// </summary>
        byte[] GetCalibrationData(uint tableId, Indices indices);

        /// <summary>
        /// Writes a full calibration row for the table.
        /// </summary>
        bool SetCalibrationData(uint tableId, CodecPPData codecPPData);
    }


}
