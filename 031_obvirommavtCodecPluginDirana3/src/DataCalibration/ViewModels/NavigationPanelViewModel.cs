/*
 * Drives the navigation panel for data calibration. It builds the tree of table, device and module
 * nodes from the calibration model and rebuilds it whenever the model reports a change. When a
 * module node is selected, it passes the ID path from the root down to the module to the data
 * calibration view model.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows;
using obviro.mm.avt.GenericControls.PanelView.ViewModels;
using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions;
using obviro.mm.avt.CodecPlugin.Dirana3.Models;
using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;
using obviro.mm.avt.CodecPlugin.Dirana3.Calibration.Models;
using obviro.mm.avt.CodecPlugin.Dirana3.MVVMUtility.ViewModel;

namespace obviro.mm.avt.CodecPlugin.Dirana3.DataCalibration.ViewModels
{
    public class NavigationPanelViewModel : BaseNavigationPanelViewModel,IModelDependentViewModel
    {
        #region Private members.
        private DataCalibrationViewModel m_dataCalibrationViewModel;
        private CalibrationDataModel m_calibrationDataModel;
        private ICDSPDefinitionsDataBase m_definitionsDataBase;
        private XmlNode m_tableDefintionsListNode;
        private TableViewModelDataBase m_tableViewModelDataBase;
        #endregion Private members.

        #region Conscturctors
        public NavigationPanelViewModel(CalibrationDataModel calibrationDataModel,
                                        ICDSPDefinitionsDataBase definitionsDataBase,
                                        DataCalibrationViewModel dataCalibrationViewModel,
                                        XmlNode tableDefinitionsListNode)
        {
            // The devices are sorted before parsing, so tables and devices are added to the tree
            // in the sorted device order.
            m_calibrationDataModel = calibrationDataModel;
            m_calibrationDataModel.SortCalibrationDevices();
            m_definitionsDataBase = definitionsDataBase;
            m_tableViewModelDataBase = TableViewModelDataBase.Parse(m_calibrationDataModel, m_definitionsDataBase.GetModuleDataBase());
            m_dataCalibrationViewModel = dataCalibrationViewModel;
            m_tableDefintionsListNode = tableDefinitionsListNode;
            // Registers this object with the model so that OnModelChangedRefresh runs when the
            // calibration data changes.
            m_calibrationDataModel.SubscribeToChnages(this);
            base.Initialize(m_tableViewModelDataBase.TableViewModelsList);
        }
        #endregion ContructorsEnd

        #region IModelDependentVoewMode members.
        public void OnModelChangedRefresh()
        {
            m_calibrationDataModel.SortCalibrationDevices();
            // The tree is about to be replaced, so the controls for the old module selection are
            // hidden until a module in the new tree is selected.
            m_dataCalibrationViewModel.ControlsVisibility = System.Windows.Visibility.Hidden;
            m_tableViewModelDataBase = TableViewModelDataBase.Parse(m_calibrationDataModel, m_definitionsDataBase.GetModuleDataBase());
            // The whole node list is swapped for the new database's list, and the previous table
            // nodes are dropped.
            this.NavigationNodes = m_tableViewModelDataBase.TableViewModelsList;
        }
        #endregion IModelDependentVoewMode members.

        #region Overridden NavigationpanelviewModel members.

        public override void SelectedNodeChanged(INavigationNodeViewModel previousSelectedNode, INavigationNodeViewModel presentSelectedNode)
        {
            List<uint> modulesTreeToReport = new List<uint>();
            // Only nodes whose exact type is ModuleDefinitionViewModel trigger a report. Selecting
            // a table or device node does nothing.
            if (presentSelectedNode.GetType() == typeof(ModuleDefinitionViewModel))
            {
                // Walks up from the module to the table node, whose parent is null. For example,
                // module 0x10 under device 3 under table 7 gives the list [0x10, 3, 7].
                for (INavigationNodeViewModel currentNode = presentSelectedNode; currentNode != null; currentNode = currentNode.Parent)
                {
                    modulesTreeToReport.Add(currentNode.ID);
                }
                // Reversing puts the list in root-first order, so the example becomes [7, 3,
                // 0x10].
                modulesTreeToReport.Reverse();
                m_dataCalibrationViewModel.ControlsVisibility = System.Windows.Visibility.Visible;
                m_dataCalibrationViewModel.OnSelectedModuleChanged(modulesTreeToReport);
            }
            return;
        }
        #endregion

    }
}
