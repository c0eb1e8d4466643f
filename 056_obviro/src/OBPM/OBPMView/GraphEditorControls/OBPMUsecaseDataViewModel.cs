using obviro.mm.avt.GraphEditorPlugin.ViewModels.Controls;
using obviro.mm.avt.GraphEditor.Interfaces;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using System.Collections.Generic;

namespace OBPM.OBPMView.GraphEditorControls
{
    /// <summary>
    /// This is the OBPM implementation of the UsecaseDataViewModel class.
    /// The view model can be found in the framework as GraphEditorPlugin.ViewModels.Controls.UsecaseDataViewModel
    /// </summary>
    public class OBPMUsecaseDataViewModel : UsecaseDataViewModel
    {
        #region Constructor
        /// <summary>
        /// The device id, stream direction and supported modules go to the base, which keeps them
        /// for the sub-graph view models made during initialization.
        /// </summary>
        public OBPMUsecaseDataViewModel(uint deviceId, IUseCaseGraphData usecaseGraphData, STREAM_DIRECTION streamDirection, IList<IModuleInfo> supportedModuleInfoList)
            : base(deviceId, usecaseGraphData, streamDirection, supportedModuleInfoList)
        {
        }
        #endregion

        /// <summary>
        /// This method helps to Initialize the ViewModel
        /// </summary>
        /// <remarks>
        /// This method genenerates the SubGraph Connections for the super class.
        /// Subgraph connections are connections that span across sub-graphs.
        /// </remarks>
        /// <param name="usecaseGraphData">The GraphData used for loading the GraphEditor, this is actually
        /// provided by the application and the Editor depends on this data for drawing modules and establishing
        /// connections between the modules
        /// </param>
        protected override void InitializeViewModel(IUseCaseGraphData usecaseGraphData)
        {
            // The name and id are read from UsecaseInfo, so the graph data must carry one.
            _usecaseName = usecaseGraphData.UsecaseInfo.UsecaseName;
            _usecaseId = usecaseGraphData.UsecaseInfo.UsecaseId;

            // A new list is made on every call, so sub-graphs from an earlier call are not kept.
            _subGraphDataViewModelsList = new List<SubGraphDataViewModel>();
            OBPMSubGraphDataViewModel objSubGraphDataViewModel = null;
            foreach (ISubGraphData objSubgraphData in usecaseGraphData.SubGraphsList)
            {
                // Each sub-graph gets this use case as its parent and shares its stream direction
                // and supported module list.
                objSubGraphDataViewModel = new OBPMSubGraphDataViewModel(objSubgraphData,
                            _streamDirection, _supportedModuleInfoList, this);

                // Attach the event handlers of this class to the event handlers of the SubGraphDataViewModel
                objSubGraphDataViewModel.OnModuleCalViewRequested += this.subGraphDataViewModel_OnModuleCalViewRequested;

                // --- Lets now add the Subgraph to the Subgraphs list
                _subGraphDataViewModelsList.Add(objSubGraphDataViewModel);
            }

            // ---- Initialize the Module Connection View Models from the GraphDataGroup ----
            foreach (ISubGraphConnectionInfo objConnectionInfo in usecaseGraphData.SubGraphConnectionList)
            {
                // Connections across sub-graphs are added only after every sub-graph exists, since
                // they join ports in different sub-graphs; unlike in a sub-graph, none are left
                // out here and the list is not cleared first.
                base.ConnectionViewModelsList.Add(
                    new SubGraphConnectionViewModel(objConnectionInfo, this));
            }
        }
    }
}
