/*
 * Contracts for payload holders keyed by PID, with calibration-mode filtering and stored UI-state
 * bytes.
 */
using System;
using System.Collections.Generic;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

namespace obviro.mm.avt.FeaturePlugin
{
    public interface IModuleData
    {
        void FilterModuleDataBasedOnCalMode(CALIBRATION_MODE calMode, IModuleDefinition moduleDef);

        void GetAllPIDData(out Dictionary<UInt32, byte[]> PID_PayloadMap);

        void GetCalViewUIPersistData(out byte[] uiPersistDataBytes);

        void SetCalViewUIPersistData(byte[] uiPersistDataBytes);
    }

    /// <summary>
    /// Adds per-gain-step data: the outer key is the gain step, the inner map is PID to payload.
    /// </summary>
    public interface IVolumeModuleData : IModuleData
    {
        void GetAllPIDData(out Dictionary<UInt32, Dictionary<UInt32, byte[]>> gainStep_PIDPayloadMap);
    }

}
