using System.Xml;
using obviro.mm.avt.CodecPluginHost;
using obviro.mm.avt.CodecPlugin.Dirana3.DataCalibration;
using obviro.mm.avt.CodecPlugin.Dirana3.PathDesigner;
using obviro.mm.avt.CodecPlugin.Dirana3.Properties;
using obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner;
using obviro.mm.avt.CodecPlugin.Dirana3.Models;

namespace obviro.mm.avt.CodecPlugin.Dirana3
{
    /// <summary>
    /// Codec plugin implementation for Dirana3
    /// </summary>
    public class Dirana3CodecPlugin : BaseCodecPlugin
    {
        /// <summary>
        /// CDSP Definitions database
        /// </summary>
        private ICDSPDefinitionsDataBase m_definitionsDataBase;

        /// <summary>
        /// Dirana3 codec plugin constructor
        /// </summary>
        public Dirana3CodecPlugin()
        {
            // Initialize the version information including revision number for the plugin 
            m_CodecVerInfo = new VersionInfo("DIRANA3", 1, 0, 0);

            // Set the name of the codec supported by the plugin
            m_CodecName = "DIRANA3";

            // Set explicitly to false for this plugin.
            m_IsQCInternalMode = false;
        }

        /// <summary>
        /// This function initializes the plugin and updates the plugin host instance with its
        /// topology and path designer handles for its GUI elements
        /// </summary>
        /// <param name="iCPHost">
        /// Codec plugin host instance with which the plugin will create its topology and path
        /// designer GUI elements
        /// </param>
        public override void InitializePlugin(ICodecPluginHost iCPHost)
        {
            // Must run first, because the path designer below reads m_iCPH and m_targetConnected,
            // which this method does not assign.
            base.InitializePlugin(iCPHost);

            //Initialize Dirana3 CDSP Definitions from Database
            m_definitionsDataBase = new CDSPDefinitionsDataBase();

            //Initialize Dirana3 Control

            CDSPDataController cdspDataController =
                new CDSPDataController(iCPHost.cphCDSPTopologyDataHandle, m_definitionsDataBase);

            // The data controller and the topology designer share one definitions database
            // instance, and the topology designer uses this controller's calibration model.
            m_CDSPDataController = cdspDataController;

            // Initialize the topology designer module
            m_topologyDesignerController = new TopologyDesignerController(m_definitionsDataBase,
                                                                          cdspDataController.
                                                                              GetCalibrationDataModel());

            // Initialize the path designer controller and updates 
            m_pathDesignerController = new PathDesignerController(m_iCPH.cphCodecPathDesignerHandle, m_targetConnected);
        }

        /// <summary>
        /// Returns the static definitions for the topology database,module database and Pid database
        /// </summary>
        /// <returns>
        /// Returns the static calibration XML document containing the static definitions
        /// </returns>
        public override XmlNode GetStaticDefinitions()
        {
            // Builds its own database from a null argument, independent of m_definitionsDataBase,
            // so this call does not depend on InitializePlugin.
            CodecXmlDefinitionDatabase definitionDatabase = new CodecXmlDefinitionDatabase(null);
            return definitionDatabase.GetStaticDefinitionsInXml();
        }

        /// <summary>
        /// Function to get the codec table definitions.
        /// </summary>
        /// <returns>The table definitions for codec.</returns>
        public override XmlNode GetCodecTableDefinitions()
        {
            // Load and returns the calibration data for the codec table definitions
            XmlDocument tableDefinitionsXmlDoc = new XmlDocument();
            // LoadXml throws XmlException on malformed resource text. SelectSingleNode returns
            // null when no DEFINITIONS root is present.
            tableDefinitionsXmlDoc.LoadXml(Resources.TableDefinitions);

            return tableDefinitionsXmlDoc.SelectSingleNode("DEFINITIONS");
        }


        /// <summary>
        /// DIRANA3 dynamically supported features.
        /// </summary>
        /// <returns></returns>
        public override XmlNode GetCodecSupportedFeatures()
        {
            XmlDocument supportedFeaturesXmlDoc = new XmlDocument();
            supportedFeaturesXmlDoc.LoadXml(Resources.Supported_Codec_Features);

            return supportedFeaturesXmlDoc.SelectSingleNode("SUPPORTED_CODEC_FEATURES");
        }

        /// <summary>
        /// Gets the codec CDSP topology designer interface handle implementation.
        /// </summary>
        public override ICDSPTopologyDesigner CDSPTopologyDesignerHandle
        {
            // The plugin implements these interfaces itself, so all three handles return this same
            // object.
            get { return this; }
        }

        /// <summary>
        /// Gets the codec path designer interface handle implementation.
        /// </summary>
        public override ICodecPathDesigner CodecPathDesignerHandle
        {
            get { return this; }
        }

        /// <summary>
        /// Gets the CDSP topology data interface handle implementation.
        /// </summary>
        public override ICDSPTopologyData CDSPTopologyDataHandle
        {
            get { return this; }
        }

        /// <summary>
        /// InitializePlugin must have run first, otherwise m_definitionsDataBase is null and this
        /// call throws.
        /// </summary>
        public override void UpdateCustomTopologyDefinitions(string customTopologyXmlDefinitions)
        {
            //Initialize Dirana3 CDSP Definitions from Database
            m_definitionsDataBase.InitializeDefinitions(customTopologyXmlDefinitions);
        }
    }
}
