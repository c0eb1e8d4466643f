/*
 * Builds the designer's three page view models once, in the constructor, and exposes them through
 * read-only properties for binding. The topology designer gets the area, topology, module and PID
 * databases. The module designer shares the same module and PID databases. The gain range editor
 * works on the calibration data model together with the gain types XML node.
 */
using System.Xml;
using obviro.mm.avt.CodecPlugin.Dirana3.Models;
using obviro.mm.avt.CodecPlugin.Dirana3.Calibration.Models;

namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.ViewModels
{
    /// <summary>
    /// Provides ViewModel functionality to MainView: one view model for each designer page of a
    /// codec block (topologies, modules, gain ranges).
    /// </summary>
    public class MainViewModel
    {
        private TopologyDesignerViewModel m_topologyDesignerViewModel;
        private ModuleDesignerViewModel m_moduleDesignerViewModel;
        private GainRangeEditorViewModel m_gainRangeEditorViewModel;

        public TopologyDesignerViewModel TopologyDesignerViewModel
        {
            get { return m_topologyDesignerViewModel; }
        }

        public ModuleDesignerViewModel ModuleDesignerViewModel
        {
            get { return m_moduleDesignerViewModel; }
        }

        public GainRangeEditorViewModel GainRangeEditorViewModel
        {
            get { return m_gainRangeEditorViewModel; }
        }

        /// <summary>
        /// Internal, so only code in this assembly creates the view model and passes it the shared
        /// databases.
        /// </summary>
        internal MainViewModel(AreaDataBase areaDataBase, TopologyDataBase topologyDataBase, ModuleDataBase moduleDataBase,
                               PIDDataBase pIdDataBase, CalibrationDataModel calibrationDataModel, XmlNode gainTypesListNode)
        {
            m_topologyDesignerViewModel = new TopologyDesignerViewModel(areaDataBase, topologyDataBase, moduleDataBase, pIdDataBase);
            m_moduleDesignerViewModel = new ModuleDesignerViewModel(moduleDataBase, pIdDataBase);
            m_gainRangeEditorViewModel = new GainRangeEditorViewModel(calibrationDataModel, gainTypesListNode);
        }
    }
}
