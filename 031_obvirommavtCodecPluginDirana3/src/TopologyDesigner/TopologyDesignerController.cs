/*
 * Serves the topology designer in two ways: it builds a MainView bound to a MainViewModel for one
 * codec block, and it serializes the definitions database back to a CodecOpenDSP XML string. All
 * views and exports read the one ICDSPDefinitionsDataBase given at construction. Reinitializing it
 * through the string overload of GetTopologyDesignerWindow therefore changes what later views and
 * exports see. The two export methods differ only in the flag passed to each Generate call.
 */
using System.Windows.Controls;

using obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.ViewModels;
using obviro.mm.avt.CodecPlugin.Dirana3.Models;
using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;
using obviro.mm.avt.CodecPlugin.Dirana3.Calibration.Models;
using System.Xml;

namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner
{
    class TopologyDesignerController : ICodecTopologyDesignerController
    {
        private ICDSPDefinitionsDataBase m_definitionsDataBase;
        private XmlNode m_gainTypesListNode;

        CodecBlocks m_currentCodecBlock;

        private CalibrationDataModel m_calibrationDataModel;

        /// <summary>
        /// The gain types node is read once here from a new CodecTablesDefinitionsDatabase and
        /// shared by every view this controller creates.
        /// </summary>
        public TopologyDesignerController (ICDSPDefinitionsDataBase definitionsDataBase, CalibrationDataModel calibrationDataModel)
        {
            CodecTablesDefinitionsDatabase codecTablesDefinitionsDB = new CodecTablesDefinitionsDatabase ();
            m_gainTypesListNode = codecTablesDefinitionsDB.GetGainTypesListNodeInXml ();
            m_definitionsDataBase = definitionsDataBase;
            m_calibrationDataModel = calibrationDataModel;
        }

        public void GetTopologyDesignerWindow(CodecBlocks codecBlockType, out UserControl ucTopologyDesigner)
        {
            ucTopologyDesigner = GetViewInstance(codecBlockType);
        }

        /// <summary>
        /// Reloads the shared definitions from the given XML before building the view, so the view
        /// is bound to the databases as they stand after that load.
        /// </summary>
        public void GetTopologyDesignerWindow(CodecBlocks codecBlockType, out UserControl ucTopologyDesigner, string xmlTopoDefinition)
        {
            m_definitionsDataBase.InitializeDefinitions(xmlTopoDefinition);
            ucTopologyDesigner = GetViewInstance (codecBlockType);
        }

        /// <summary>
        /// Builds a CodecOpenDSP root with MajorMinor 1_0 that holds, in order, the PID list, the
        /// topology list, the static topology list and the codec blocks, each generated with true.
        /// The parts are imported because they come from other documents. The root is never added
        /// to rootDoc, but OuterXml still serializes it.
        /// </summary>
        public void GetTopologyDefinition(out string xmlTopoDefinition)
        {
            CodecBlockDatabase newCodecBlockDB = m_definitionsDataBase.GetCodecBlockDataBase();
            ModuleDataBase moduleDB = m_definitionsDataBase.GetModuleDataBase();
            PIDDataBase newPIdDataBase = m_definitionsDataBase.GetPIDDataBase();

            XmlDocument rootDoc = new XmlDocument();
            XmlElement rootElement = rootDoc.CreateElement("CodecOpenDSP");
            rootElement.SetAttribute ("MajorMinor", "1_0");

            XmlNode tmpStaticTopologylistNodeInXml;
            XmlNode tmpTopologylistNodeInXml;
            moduleDB.Generate (true, out tmpStaticTopologylistNodeInXml, out tmpTopologylistNodeInXml);

            rootElement.AppendChild(rootDoc.ImportNode(newPIdDataBase.Generate (true), true));
            rootElement.AppendChild(rootDoc.ImportNode(tmpTopologylistNodeInXml, true));
            rootElement.AppendChild(rootDoc.ImportNode(tmpStaticTopologylistNodeInXml, true));

            rootElement.AppendChild(rootDoc.ImportNode(newCodecBlockDB.Generate(moduleDB, newPIdDataBase, true), true));

            xmlTopoDefinition = rootElement.OuterXml;
        }

        /// <summary>
        /// Uses the same layout as GetTopologyDefinition, but each Generate call gets false. Here
        /// the PID list is generated before the module lists, though the appended order is the
        /// same.
        /// </summary>
        public void GetOpenDSPTopologyDefinition(out string xmlTopoDefinition)
        {
            CodecBlockDatabase newCodecBlockDB = m_definitionsDataBase.GetCodecBlockDataBase ();
            ModuleDataBase moduleDB = m_definitionsDataBase.GetModuleDataBase();
            PIDDataBase newPIdDataBase = m_definitionsDataBase.GetPIDDataBase();

            XmlDocument rootDoc = new XmlDocument();
            XmlElement rootElement = rootDoc.CreateElement("CodecOpenDSP");
            rootElement.SetAttribute ("MajorMinor", "1_0");

            rootElement.AppendChild (rootDoc.ImportNode (newPIdDataBase.Generate (false), true));

            XmlNode tmpStaticTopologylistNodeInXml;
            XmlNode tmpTopologylistNodeInXml;
            moduleDB.Generate(false, out tmpStaticTopologylistNodeInXml, out tmpTopologylistNodeInXml);

            rootElement.AppendChild (rootDoc.ImportNode (tmpTopologylistNodeInXml, true));
            rootElement.AppendChild (rootDoc.ImportNode (tmpStaticTopologylistNodeInXml, true));

            rootElement.AppendChild (rootDoc.ImportNode (newCodecBlockDB.Generate (moduleDB, newPIdDataBase, false), true));

            xmlTopoDefinition = rootElement.OuterXml;
        }

        /// <summary>
        /// Looks up the block's definition and records the block type. It then passes that block's
        /// own area and topology databases, plus the shared module and PID databases, calibration
        /// model and gain types node, to the view model, which becomes the view's DataContext.
        /// </summary>
        private UserControl GetViewInstance(CodecBlocks codecBlockType)
        {
            CodecBlockDefinition tmpCodecBlockDef = m_definitionsDataBase.GetCodecBlockDataBase().GetCodecBlockbyType(codecBlockType);
            m_currentCodecBlock = codecBlockType;

            ModuleDataBase moduleDB = m_definitionsDataBase.GetModuleDataBase ();
            PIDDataBase phyIDDB = m_definitionsDataBase.GetPIDDataBase ();

            UserControl tmpMainView = new MainView();

            MainViewModel tmpMainViewModel = new MainViewModel(
                                              tmpCodecBlockDef.AreaDatabaseInstance, tmpCodecBlockDef.TopologyDatabaseInstance,
                                              moduleDB, phyIDDB, m_calibrationDataModel, m_gainTypesListNode);

            tmpMainView.DataContext = tmpMainViewModel;

            return tmpMainView;
        }
    }
}
