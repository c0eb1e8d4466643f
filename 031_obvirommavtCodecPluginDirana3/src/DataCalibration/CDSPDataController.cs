/*
 * Connects the calibration data model to the shared definition databases and builds the data
 * calibration panels. Device operations are passed through to CalibrationDataModel, which returns
 * their result. GenerateDataViewControls creates a new view and view model pair for the data panel
 * and for the navigation panel. Both pairs share the same model and table definitions, and the
 * navigation view model is given the data view model.
 */
using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;
using obviro.mm.avt.CodecPlugin.Dirana3.Models;
using obviro.mm.avt.CodecPlugin.Dirana3.Properties;
using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions;
using obviro.mm.avt.CodecPluginHost;
using obviro.mm.avt.CodecPlugin.Dirana3.Calibration.Models;
using obviro.mm.avt.CodecPlugin.Dirana3.DataCalibration.ViewModels;
using obviro.mm.avt.CodecPlugin.Dirana3.DataCalibration.Views;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using System.Collections.Generic;
using obviro.mm.avt.GenericControls.PanelView.Views;
using System.Windows.Controls;
using System.Xml;
using obviro.mm.avt.GenericControls.Utility;
using System.Xml.XPath;

namespace obviro.mm.avt.CodecPlugin.Dirana3.DataCalibration
{
    /// <summary>
    /// Top level file for all table functions               
    /// </summary>
    public class CDSPDataController : ICDSPDataController
    {
        private ICDSPDefinitionsDataBase m_definitionsDataBase;
        private CalibrationDataModel m_Model;
        /// <summary>
        /// Supplies the TABLE_LIST and INDEX_LIST nodes passed to the view models.
        /// </summary>
        private CodecTablesDefinitionsDatabase m_codecTablesDefinitionsDatabase;
                
        /// <summary>
        /// Constructor to get the all configuration dynamically from the other file treat it as a base configuration
        /// should be updated when  a new file is loaded
        /// </summary>                                               
        public CDSPDataController(ICPH_CDSPTopologyData topologyDataHostHandle, ICDSPDefinitionsDataBase definitionsDataBase)
        {
            // This reads the same TableDefinitions resource that the model receives as text below.
            this.m_codecTablesDefinitionsDatabase = new CodecTablesDefinitionsDatabase();
            m_definitionsDataBase = definitionsDataBase;
            m_Model = new CalibrationDataModel(topologyDataHostHandle, m_definitionsDataBase, Resources.TableDefinitions);
        }
                
        public bool CreateDevice(DeviceDefinition deviceDefinition)
        {
            // The stored definitions database is passed along so the model can resolve the new
            // device's definition.
            return m_Model.CreateDevice(this.m_definitionsDataBase, deviceDefinition);           
        }       
        
        public bool UpdateDeviceProperties(DeviceDefinition deviceDefinition, IList<DEVICE_PROPERTY> updateDeviceProperties)
        {
            return m_Model.UpdateDeviceProperties(deviceDefinition, updateDeviceProperties);
        }

        public bool EditDeviceId(uint oldDeviceId, uint newDeviceId)
        {
            return m_Model.EditDeviceId(oldDeviceId, newDeviceId);
        }

        public bool DeleteDevice(uint deviceId)
        {
            return m_Model.DeleteDevice(deviceId);
        }

        public bool GenerateDataViewControls(out UserControl navigationPanel, out UserControl dataViewPanel)
        {
            // Built with null, so it carries only the static definitions and the default codec
            // block list, not any topology loaded through InitializeDefinitions.
            CodecXmlDefinitionDatabase definitionDatabase = new CodecXmlDefinitionDatabase(null);
            XmlNode tableDefnList = this.m_codecTablesDefinitionsDatabase.GetTableDefinitionsListNodeInXml();
            XmlNode indexDefnList = this.m_codecTablesDefinitionsDatabase.GetIndiceDefinitionsListNodeInXml();
            dataViewPanel = new DataCalibrationView();
            DataCalibrationViewModel dataCalibVM = new DataCalibrationViewModel(this.m_Model, this.m_definitionsDataBase, tableDefnList, indexDefnList, definitionDatabase);
            dataViewPanel.DataContext = dataCalibVM;

            // Receiving dataCalibVM links the navigation panel to the data panel created above.
            NavigationPanelViewModel navigationpanelViewModel = new NavigationPanelViewModel(this.m_Model, this.m_definitionsDataBase, dataCalibVM, tableDefnList);
            navigationPanel = new NavigationPanelView();
            navigationPanel.DataContext = navigationpanelViewModel;

            // Both out parameters are set before this point, so callers can use both panels.
            return true;
        }

        /// <summary>
        /// Gets calibration data model
        /// </summary>
        /// <returns>reference calibration model</returns>
        public CalibrationDataModel GetCalibrationDataModel()
        {
            // Returns the same instance the view models use, so changes made through it are
            // visible to them.
            return m_Model;
        }
    }
}
