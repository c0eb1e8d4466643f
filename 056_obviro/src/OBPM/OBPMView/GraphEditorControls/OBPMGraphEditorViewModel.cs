/*
 * Extends the base graph editor view model for an OBPM host. When a use case is selected, it
 * fetches that use case's graph data from the host, wraps it in a view model and a UI element
 * shown as the current content, and routes the module events back to the base graph-modified
 * handler. Module selection changes and calibration window closes become event args passed to that
 * handler. When the host reports a connection change, the use case list is reloaded, the first use
 * case is selected, modules are rearranged and the module named by the event is selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GraphEditor;
using obviro.mm.avt.GraphEditor.Interfaces;
using obviro.mm.avt.GraphEditorPlugin.View.Controls;
using obviro.mm.avt.GraphEditorPlugin.ViewModels.Controls;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;

namespace OBPM.OBPMView.GraphEditorControls
{
    public class OBPMGraphEditorViewModel : GraphEditorViewModel
    {
        #region Constructor

        public OBPMGraphEditorViewModel(uint deviceId, CALIBRATION_MODE calMode, IGraphEditorHost graphEditorHost)
            : base(deviceId, calMode, graphEditorHost)
        {
            // The host must be an OBPMGraphEditorHost, because the next line dereferences the
            // result of this cast to subscribe to connection changes.
            OBPMGraphEditorHost m_objHost = _graphEditorHost as OBPMGraphEditorHost;
            m_objHost.OnOnlineGraphEditorConnChanged += GraphEditorHost_Connectionchanged;
        }

        #endregion

        #region GraphEditorViewModel event handlers

        protected override void SelectedUsecaseChanged(IUsecaseInfo oldUsecaseInfo, IUsecaseInfo newUsecaseInfo)
        {
            IUseCaseGraphData initialUcGraphData;
            // If the lookup does not succeed, a message box is shown and the current content is
            // left unchanged.
            var geResult = _graphEditorHost.GetUseCaseGraphData(_deviceId, newUsecaseInfo.UsecaseId,
                out initialUcGraphData);

            if (geResult.Code == GEResult.ERROR_CODE.SUCCESS)
            {
                var usecaseViewModel = new OBPMUsecaseDataViewModel(_deviceId, initialUcGraphData,
                    STREAM_DIRECTION.LEFT_TO_RIGHT,_supportedModuleInfoList);

                var usecaseElement = new UIUsecaseElement(usecaseViewModel);
                usecaseViewModel.OnModuleCalViewRequested += usecaseViewModel_OnModuleCalViewRequested;
                usecaseViewModel.OnShowModuleInstancesRequested += usecaseDataViewModel_OnShowModuleInstancesRequested;
                // The element and its view model are replaced together, so SelectBlock and the
                // connection handler read the view model behind the displayed element.
                CurrentContent = usecaseElement;
                CurrentContentViewModel = usecaseViewModel;

                // Module additions are reported through the same graph-modified handler as
                // selections and calibration window closes.
                usecaseViewModel.OnModuleAdded += usecaseDataViewModel_GraphModified;

                // For the property change of SelectedModule we need the sender
                usecaseViewModel.PropertyChanged += usecaseDataViewModel_PropertyChanged;
            }
            else
            {
                MessageBox.Show("Unable to get the Usecase Graph Data from the Host", "Graph Editor",
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        protected void usecaseDataViewModel_CalViewClosed(object sender, EventArgs e)
        {
            // The sender must be the calibration window, and the handler unsubscribes itself so
            // each window reports its close only once.
            OBPMCalibrationViewWindow calWindow = (OBPMCalibrationViewWindow)sender;
            calWindow.Closed -= usecaseDataViewModel_CalViewClosed;

            CalWindowClosedEventArgs args = new CalWindowClosedEventArgs();
            args.InstanceID = calWindow.InstanceID;

            // This calls the base handler directly, skipping any override in this class.
            base.usecaseDataViewModel_GraphModified(sender, args);
        }

        protected void usecaseDataViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property names are ignored, and clearing the selection to null raises nothing.
            if (e.PropertyName == "SelectedModule")
            {
                ModuleSelectedEventArgs args = new ModuleSelectedEventArgs();
                ModuleViewModel selectedModule = ((UsecaseDataViewModel)sender).SelectedModule;
                if (selectedModule != null)
                {
                    args.ModuleId = selectedModule.ModuleId;
                    args.InstanceId = selectedModule.InstanceId;

                    usecaseDataViewModel_GraphModified(sender, args);
                }
            }
        }

        #endregion

        /// <summary>
        /// The override is empty, so calibration view requests from modules have no effect in this
        /// view model.
        /// </summary>
        protected override void usecaseViewModel_OnModuleCalViewRequested(uint moduleId, uint instanceId)
        {
        }


        #region Defect Fixes
        private void GraphEditorHost_Connectionchanged(UInt32 moduelID, UInt32 OPID)
        {
            IList<IUsecaseInfo> usecaseList;
            GEResult geResult = _graphEditorHost.GetUseCaseList(_deviceId, out usecaseList);

            if (geResult.Code == GEResult.ERROR_CODE.SUCCESS)
            {
                // The cached list is replaced by a fresh copy of the host's list, not merged with
                // the old one.
                _usecaseInfoList = new List<IUsecaseInfo>(usecaseList);

                if (_usecaseInfoList.Count > 0)
                {
                    //first deselecet all
                    ((UIUsecaseElement)CurrentContent).DeselectAll();
                    // pick the first one
                     SelectedUsecaseInfo = _usecaseInfoList[0];

                     // CurrentContent is read again after the use case assignment above.
                     UIUsecaseElement objCurrentContent = CurrentContent as UIUsecaseElement;
                     Thread.Sleep(100);
                     objCurrentContent.ArrangeModules();
                     // The module is looked up by the event's module id and OPID, and if none
                     // matches, nothing stays selected.
                     ModuleViewModel module = CurrentContentViewModel.FindModule(moduelID, OPID);
                     if (module != null)
                         module.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// With OPID left at 0 and no module matching, for example SelectBlock(5), the old
        /// selection is still cleared and nothing is selected. The method does nothing while the
        /// cached use case list is empty.
        /// </summary>
        public void SelectBlock(uint ModuleID, uint OPID =0)
        {
            if (_usecaseInfoList.Count > 0)
            {
                ModuleViewModel objSelectedModule = CurrentContentViewModel.SelectedModule;
                if (objSelectedModule != null)
                    objSelectedModule.IsSelected = false;
                ModuleViewModel module = CurrentContentViewModel.FindModule(ModuleID, OPID);
                if (module != null)
                    module.IsSelected = true;
            }
        }
        #endregion
    }
}
