using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using obviro.mm.avt.GraphEditorPlugin.ViewModels.Controls;
using obviro.mm.avt.GraphEditor.Interfaces;

namespace OBPM.OBPMView.GraphEditorControls
{
    /// <summary>
    /// This is the OBPM implementation of the SubGraphDataViewModel class.
    /// The view model can be found in the GraphEditorPlugin.Ex.
    /// </summary>
    public class OBPMSubGraphDataViewModel : SubGraphDataViewModel
    {
        #region Constructor
        /// <summary>
        /// The use case view model is passed to the base so each sub-graph stays tied to the use
        /// case that built it.
        /// </summary>
        public OBPMSubGraphDataViewModel
            (
            ISubGraphData subGraphData,
            STREAM_DIRECTION streamDirection,
            IList<IModuleInfo> supportedModuleInfoList,
            OBPMUsecaseDataViewModel usecaseViewModel
            )
            : base(subGraphData, streamDirection, supportedModuleInfoList, usecaseViewModel)
        {
        }
        #endregion

        /// <summary>
        /// This methods overrides the base implementation
        /// so that the modules can be generated using the OBPM classes.
        /// </summary>
        /// <param name="subGraphData"></param>
        protected override void InitializeViewModel(ISubGraphData subGraphData)
        {
            this.SubGraphName = subGraphData.SubGraphName;
            this.SubGraphId = subGraphData.SubGraphId;

            // ---- Initilize the Module View Models from the GraphData ----
            this.ModuleViewModelsList.Clear();
            // One module view model is built for each module in the sub-graph data, in list order,
            // after the list is cleared so a repeated call does not duplicate modules.
            OBPMModuleViewModel objModuleViewModel;
            foreach (ICapabilityData objModuleData in subGraphData.ModuleList)
            {
                objModuleViewModel = new OBPMModuleViewModel(objModuleData, this);

                // --- Attach the event handlers, to be raised when the module GUI events are raised ---
                objModuleViewModel.OnModuleCalViewRequested += this.moduleViewModel_OnModuleCalViewRequested;
                // These handlers forward module GUI events through this sub-graph, so a module
                // added without them would not reach the editor.
                objModuleViewModel.OnShowModuleInstancesRequested += this.moduleViewModel_OnShowModuleInstancesRequested;
                objModuleViewModel.OnInstanceIdModified += this.moduleViewModel_OnInstanceIdModified;
                objModuleViewModel.OnMetaDataModified += this.moduleViewModel_OnMetaDataModified;

                this.ModuleViewModelsList.Add(objModuleViewModel);
            }

            // ---- Initilize the Module Connection View Models from the GraphData ----
            this.ConnectionViewModelsList.Clear();
            ModuleConnectionViewModel objModuleConnectionViewModel;
            foreach (IModuleConnectionInfo objConnectionInfo in subGraphData.ModuleConnectionList)
            {
                // The connection view model is given this sub-graph so that it can look up its
                // ports among the modules built above; the module list must therefore be filled
                // first.
                objModuleConnectionViewModel = new ModuleConnectionViewModel(objConnectionInfo, this);
                // Check if the source port and the remote port of the connection
                // are anywhere available in the list of modules in the Subgraph
                if (null != objModuleConnectionViewModel.SourcePort && null != objModuleConnectionViewModel.RemotePort)
                {
                    // A connection whose source or remote port was not found is dropped without an
                    // error, so the editor shows only connections it can draw.
                    this.ConnectionViewModelsList.Add(objModuleConnectionViewModel);
                }
            }

            // Arranging runs last, once all modules and kept connections are in place.
            this.ArrangeTheModules();
        }
    }
}
