namespace obviro.mm.avt.CodecPlugin.Dirana3.Definitions
{
  using obviro.mm.avt.CodecPlugin.Dirana3.Models;
  using System;
  using System.ComponentModel;
  using System.Xml;

  /// <summary>
  /// Provides the Instantiation for each CodecBlock
  /// </summary>
  public class CodecBlockDefinition : INotifyPropertyChanged
  {
    // Holds the name of the Codec Block Type
    private string m_name;
    // Holds the Codec Block Type
    private CodecBlocks m_CodecBlockType;
    // Holds the Instance of the AreaDataBase sub class
    private AreaDataBase m_AreaDatabaseInstance;
    // Holds the Instance of the TopologyDataBase sub class
    private TopologyDataBase m_TopologyDatabaseInstance;

    /// <summary>
    /// Gets the Codec Block Type
    /// </summary>
    public CodecBlocks CodecBlockType
    {
      get { return this.m_CodecBlockType; }
    }

    /// <summary>
    /// Gets the instance of AreaDataBase class
    /// </summary>
    public AreaDataBase AreaDatabaseInstance
    {
      get { return this.m_AreaDatabaseInstance; }
    }

    /// <summary>
    /// Gets the instance of TopologyDataBase class
    /// </summary>
    public TopologyDataBase TopologyDatabaseInstance
    {
      get { return this.m_TopologyDatabaseInstance; }
    }

    /// <summary>
    /// PropertyChanged event of INotifyPropertyChanged interface
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// RaisePropertyChanged function
    /// </summary>
    /// <param name="propertyName">Holds the name of the property which needs to be changed</param>
    protected virtual void RaisePropertyChanged(string propertyName)
    {
      if (this.PropertyChanged != null)
      {
        this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    /// <summary>
    /// Initializes a new instance of the CodecBlockDefinition class.
    /// </summary>
    /// <param name="codecBlockType">Holds the Codec Block Type</param>
    private CodecBlockDefinition(CodecBlocks codecBlockType)
    {
      this.m_CodecBlockType = codecBlockType;
    }

    /// <summary>
    /// Parses the Xml and instantiates the CodecBlock at run time
    /// </summary>
    /// <param name="staticCodecBlockDefinitionInXml">Holds the static code block definition xml, i.e CommonCodecBlockDefinition.xml</param>
    /// <param name="codecBlockDefinitionInXml">Holds the CodecBlockdefinition xml of specific Codec Block, ie StubCodecBlockDefinition.xml</param>
    /// <param name="definitionsDataBase">Holds the Codec Block definitions in xml format which is used to parse custom properties</param>
    /// <returns>Returns the newly created CodecBlockDefinition class.</returns>
    public static CodecBlockDefinition Parse(XmlNode staticCodecBlockDefinitionInXml, XmlNode codecBlockDefinitionInXml, ICDSPDefinitionsDataBase definitionsDataBase)
    {
      // The ID attribute must name a CodecBlocks member. Enum.Parse is case-sensitive here and
      // throws ArgumentException otherwise. A missing ID or name attribute throws
      // NullReferenceException.
      CodecBlocks codecBlockId = (CodecBlocks)Enum.Parse(typeof(CodecBlocks), codecBlockDefinitionInXml.Attributes["ID"].Value);
      CodecBlockDefinition codecBlock = new CodecBlockDefinition(codecBlockId);
      codecBlock.m_name = codecBlockDefinitionInXml.Attributes["name"].Value;

      // parse the Area list
      XmlNodeList staticCodecBlockDefinitionAreaNodeList = staticCodecBlockDefinitionInXml.SelectNodes("AREA_LIST/AREA");
      // The same relative paths are queried on the common definition and on the block-specific
      // one, and both lists are handed to the parser together.
      XmlNodeList codecBlockDefinitionAreaNodeList = codecBlockDefinitionInXml.SelectNodes("AREA_LIST/AREA");
      // parse the Topology list
      XmlNodeList staticCodecBlockDefinitionTopologyNodeList = staticCodecBlockDefinitionInXml.SelectNodes("TOPOLOGY_LIST/TOPOLOGY");
      XmlNodeList codecBlockDefinitionTopologyNodeList = codecBlockDefinitionInXml.SelectNodes("TOPOLOGY_LIST/TOPOLOGY");

      codecBlock.m_AreaDatabaseInstance = AreaDataBase.Parse(staticCodecBlockDefinitionAreaNodeList, codecBlockDefinitionAreaNodeList);
      // Topology parsing also receives the definitions database, which area parsing does not get.
      codecBlock.m_TopologyDatabaseInstance = TopologyDataBase.Parse(staticCodecBlockDefinitionTopologyNodeList, codecBlockDefinitionTopologyNodeList, definitionsDataBase);
      return codecBlock;
    }

    /// <summary>
    /// Generates the Xml for the current instance of the CodecBlock
    /// </summary>
    /// <returns>Returns the xml format of the CodecBlock</returns>
    internal XmlNode Generate(ModuleDataBase moduleDatabase,
        PIDDataBase pIdDatabase, bool generateAll)
    {
      // Each call builds a new document. The child nodes come from other documents, so they must
      // go through ImportNode before AppendChild, or AppendChild throws.
      XmlDocument doc = new XmlDocument();
      XmlElement rootNode = doc.CreateElement("CODEC_BLOCK");

      rootNode.SetAttribute("name", this.m_name);
      // Written as the enum name, which is the form Parse reads back with Enum.Parse.
      rootNode.SetAttribute("ID", this.m_CodecBlockType.ToString());

      // Areas are written before topologies. Area generation is given the topology database as
      // well.
      rootNode.AppendChild(doc.ImportNode
          (this.m_AreaDatabaseInstance.Generate(m_TopologyDatabaseInstance,
              moduleDatabase, pIdDatabase, generateAll), true));
      rootNode.AppendChild(doc.ImportNode
          (this.m_TopologyDatabaseInstance.Generate(moduleDatabase, pIdDatabase, generateAll), true));
      // The element belongs to a document made only for this call, so callers must import it into
      // their own document.
      return rootNode;
    }

    /// <summary>
    /// Checks to see if the Topology is in use.
    /// </summary>
    /// <param name="topologyId">Holds the topology Id to be checked</param>
    /// <returns>Returns the boolean to indicate if the topology Id is in use</returns>
    public bool IsTopologyInUse(uint topologyId)
    {
      // Only areas are checked for topology use.
      if (this.AreaDatabaseInstance.IsTopologyInUse(topologyId))
          return true;
      return false;
    }

    /// <summary>
    /// Checks to see if the Module is in use.
    /// </summary>
    /// <param name="moduleId">Holds the module Id to be checked</param>
    /// <returns>Returns the boolean to indicate if the module Id is in use</returns>
    public bool IsModuleInUse(uint moduleId)
    {
      // Only topologies are checked for module use.
      if (this.TopologyDatabaseInstance.IsModuleInUse(moduleId))
          return true;

      return false;
    }
  }
}
