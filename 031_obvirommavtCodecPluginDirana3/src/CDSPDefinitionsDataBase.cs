/*
 * Holds the parsed codec definition databases (codec blocks, modules, PIDs and struct elements),
 * all built from one CodecXmlDefinitionDatabase, and answers lookups and delete checks against
 * them. The constructor builds them from the embedded static definitions plus a default topology
 * document. InitializeDefinitions rebuilds every one of them from supplied topology XML in the
 * same order. The block, module and PID parsers are handed this object. Area and topology lookups
 * go through the codec block of the requested type, while the delete checks ask the module
 * database or the CDSP block whether an ID is still referenced.
 */
using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;
using obviro.mm.avt.CodecPlugin.Dirana3.Models;

namespace obviro.mm.avt.CodecPlugin.Dirana3
{
    public class CDSPDefinitionsDataBase : ICDSPDefinitionsDataBase
    {
        /// <summary>
        /// These four fields are replaced together by InitializeDefinitions, so a reference
        /// obtained from a getter before that call keeps pointing at the earlier data.
        /// </summary>
        CodecBlockDatabase m_codecBlockDatabase;
        ModuleDataBase m_moduleDatabase;
        PIDDataBase m_pIdDatabase;
        StructElementDatabase m_structElementDatabase;

        /// <summary>
        /// The XML source the databases above were parsed from; it is replaced along with them.
        /// </summary>
        CodecXmlDefinitionDatabase m_codecXmlDefinitionDatabase;


        public CDSPDefinitionsDataBase()
        {
            // Passing null makes the topology document a copy of the static CODEC_BLOCK_LIST under
            // a CodecOpenDSP root, so the topology-side module and PID lists come back empty and
            // only static entries are parsed.
            m_codecXmlDefinitionDatabase = new CodecXmlDefinitionDatabase(null);
            // Each Parse gets the static list and the matching topology-side list. Struct elements
            // on the last line come from the static XML only.
            m_codecBlockDatabase = CodecBlockDatabase.Parse(m_codecXmlDefinitionDatabase.GetStaticCodecBlocksListNodeInXml(), m_codecXmlDefinitionDatabase.GetCodecBlocksListNodeInXml(), this);
            m_moduleDatabase = ModuleDataBase.Parse(m_codecXmlDefinitionDatabase.GetStaticBlocksListInXml(), m_codecXmlDefinitionDatabase.GetStaticABViewListInXml(), m_codecXmlDefinitionDatabase.GetBlocksListInXml(), m_codecXmlDefinitionDatabase.GetABViewListInXml(), this);
            m_pIdDatabase = PIDDataBase.Parse(m_codecXmlDefinitionDatabase.GetStaticInterfacesListInXml(), m_codecXmlDefinitionDatabase.GetInterfacesListInXml(), m_codecXmlDefinitionDatabase.GetUIParamsConfigListInXml(), this);
            m_structElementDatabase = StructElementDatabase.Parse(m_codecXmlDefinitionDatabase.GetStaticStructElementsListInXml());
        }

        public void InitializeDefinitions(string xmlTopoDefinition)
        {
            // If the supplied XML cannot be loaded, this constructor throws before any field is
            // replaced, so the previous definitions stay in place.
            m_codecXmlDefinitionDatabase = new CodecXmlDefinitionDatabase(xmlTopoDefinition);
            m_codecBlockDatabase = CodecBlockDatabase.Parse(m_codecXmlDefinitionDatabase.GetStaticCodecBlocksListNodeInXml(), m_codecXmlDefinitionDatabase.GetCodecBlocksListNodeInXml(), this);
            m_moduleDatabase = ModuleDataBase.Parse(m_codecXmlDefinitionDatabase.GetStaticBlocksListInXml(), m_codecXmlDefinitionDatabase.GetStaticABViewListInXml(), m_codecXmlDefinitionDatabase.GetBlocksListInXml(), m_codecXmlDefinitionDatabase.GetABViewListInXml(), this);
            m_pIdDatabase = PIDDataBase.Parse(m_codecXmlDefinitionDatabase.GetStaticInterfacesListInXml(), m_codecXmlDefinitionDatabase.GetInterfacesListInXml(), m_codecXmlDefinitionDatabase.GetUIParamsConfigListInXml(), this);
            m_structElementDatabase = StructElementDatabase.Parse(m_codecXmlDefinitionDatabase.GetStaticStructElementsListInXml());
        }

        public CodecBlockDatabase GetCodecBlockDataBase()
        {
            return m_codecBlockDatabase;
        }

        public AreaDataBase GetAreaDataBase(CodecBlocks codecBlock)
        {
            // Areas are kept per codec block, so the lookup goes through the block definition of
            // the given type.
            return m_codecBlockDatabase.GetCodecBlockbyType(codecBlock).AreaDatabaseInstance;
        }

        public TopologyDataBase GetTopologyDataBase(CodecBlocks codecBlock)
        {
            return m_codecBlockDatabase.GetCodecBlockbyType(codecBlock).TopologyDatabaseInstance;
        }

        public ModuleDataBase GetModuleDataBase()
        {
            return m_moduleDatabase;
        }

        public PIDDataBase GetPIDDataBase()
        {
            return m_pIdDatabase;
        }

        /// <summary>
        /// A PID counts as deletable unless the module database reports it as used by some module.
        /// </summary>
        public bool CanDeletePIDDefinition(uint pIdId)
        {
            if (m_moduleDatabase.IsPIDInUse(pIdId))
            {                
                return false;
            }
            return true;
        }

        public bool CanDeleteModuleDefinition(uint moduleId)
        {
            // Only the CDSP block is checked, so use in any other block does not stop a
            // delete.
            CodecBlockDefinition codecBlock = m_codecBlockDatabase.GetCodecBlockbyType(CodecBlocks.CB_CDSP);
            if (codecBlock.IsModuleInUse(moduleId))
            {
                return false;
            }

            return true;
        }

        public bool CanDeleteTopologyDefinition(uint topologyId)
        {
            // As with modules, topology use is checked in the CDSP block only.
            CodecBlockDefinition codecBlock = m_codecBlockDatabase.GetCodecBlockbyType(CodecBlocks.CB_CDSP);
            if (codecBlock.IsTopologyInUse(topologyId))
            {
                return false;
            }

            return true;
        }
    }
}
