/*
 * IGraphEditorPlugin is the plugin side of the graph editor. It builds a graph control for one
 * device and calibration mode, and reports that device's use case graphs keyed by uint. Its add
 * and update methods match the host's signatures exactly.
 */
using System.Collections.Generic;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using System.Windows;


namespace obviro.mm.avt.GraphEditor.Interfaces
{
    public interface IGraphEditorPlugin
    {
        /// <summary>
        /// The control comes back through the out parameter, and the GEResult says whether it is
        /// valid.
        /// </summary>
        GEResult GetGraphControl(uint deviceId, CALIBRATION_MODE calibrationMode, out IGraphControl graphControl);

        GEResult GetGraphData(uint deviceId, out Dictionary<uint, IUseCaseGraphData> usecaseGraphData);

        GEResult AddUsecaseData(uint deviceId, IUseCaseGraphData usecase, Dictionary<uint, Dictionary<ushort, Dictionary<uint, byte[]>>> payloadMapping);

        GEResult UpdateUsecaseData(uint deviceId, IUseCaseGraphData refUsecase, IUseCaseGraphData targetUsecase, Dictionary<uint, Dictionary<ushort, Dictionary<uint, byte[]>>> payloadMapping);
    }
}
