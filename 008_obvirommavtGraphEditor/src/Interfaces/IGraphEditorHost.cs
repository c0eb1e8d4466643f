/*
 * IGraphEditorHost lists the services that the host offers the graph editor: names, use case lists
 * and graph data, calibration views, module payloads, instance ids and persist bytes.
 * CalibrationViewWindow uses GetData, SetData and SetCalViewUIPersistData. Each method reports
 * through a GEResult and returns data through out parameters, except GetCalibrationView, which
 * returns an FPResult.
 */
using System.Collections.Generic;

using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using IModuleInfo = obviro.mm.avt.UtilityLib.GraphDefinitionNS.IModuleInfo;

namespace obviro.mm.avt.GraphEditor.Interfaces
{
    public interface IGraphEditorHost
    {
        GEResult GetDeviceName(uint deviceId, out string deviceName);

        GEResult GetModuleName(uint moduleId, out string moduleName);

        GEResult GetUseCaseList(uint deviceId, out IList<IUsecaseInfo> usecasesList);

        GEResult GetUseCaseGraphData(uint deviceId, uint usecaseId, out IUseCaseGraphData usecaseGraphData);

        FPResult GetCalibrationView(CALIBRATION_MODE calibrationMode, uint moduleId, uint instaceId, out ICalViewControl calibrationView);

        /// <summary>
        /// The returned map has the same uint-to-byte-array shape that ModuleData copies and
        /// SetData accepts.
        /// </summary>
        GEResult GetData(uint moduleId, uint instanceId, out Dictionary<uint, byte[]> PID_DataMap);

        GEResult GetDefaults(uint moduleId, uint instanceId, out Dictionary<uint, byte[]> PID_DataMap);

        /// <summary>
        /// Unless a caller passes true, CreateIfNotExists is false.
        /// </summary>
        GEResult SetData(uint moduleId, uint instanceId, Dictionary<uint, byte[]> PID_DataMap, bool CreateIfNotExists = false);

        GEResult GetSupportedModuleList(out IList<IModuleInfo> moduleInfo);

        GEResult GetDeviceCombinationsForMid(uint moduleId, uint instanceId, out List<IDeviceUsecaseSgtInfo> deviceUsecaseSgtList);

        GEResult GetInstanceIdsInUse(uint moduleId, out List<uint> instanceIdList);
            
        GEResult SetCalViewUIPersistData(uint moduleId, uint instanceId, byte[] calViewUiPersistDataBytes);

        /// <summary>
        /// The innermost Dictionary&lt;uint, byte[]&gt; in payloadMapping has the same shape as the
        /// maps that GetData and SetData use, nested under uint and then ushort keys.
        /// </summary>
        GEResult AddUsecaseData(uint deviceId, IUseCaseGraphData usecase, Dictionary<uint, Dictionary<ushort, Dictionary<uint, byte[]>>> payloadMapping);

        GEResult UpdateUsecaseData(uint deviceId, IUseCaseGraphData refUsecase, IUseCaseGraphData targetUsecase, Dictionary<uint, Dictionary<ushort, Dictionary<uint, byte[]>>> payloadMapping);
    }
}
