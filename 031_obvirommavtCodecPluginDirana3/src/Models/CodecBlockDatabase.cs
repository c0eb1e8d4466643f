/*
 * Builds and holds one codec block definition per value of the CodecBlocks enumeration, merging a
 * static XML description with an editable one, and writes them back out as a CODEC_BLOCK_LIST
 * element. Parse walks the enumeration, asks CodecBlockDefinition.Parse to combine the matching
 * nodes from both sources, and stores each result through AddCodecBlockDefinition, which keeps
 * block types unique. Lookups scan the list linearly by block type. Generation hands each block's
 * XML to that block's own Generate, passing in the module and PID databases.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Xml;
using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;

namespace obviro.mm.avt.CodecPlugin.Dirana3.Models
{
    public class CodecBlockDatabase
    {
        #region Fields

        /// <summary>
        /// Live list of blocks, with at most one entry per CodecBlocks value; GetAreaList hands
        /// this same instance to callers.
        /// </summary>
        ObservableCollection<CodecBlockDefinition> m_CodecBlockList;

        #endregion Fields

        #region Constructor
        private CodecBlockDatabase()
        {
            m_CodecBlockList = new ObservableCollection<CodecBlockDefinition>();
        }
        #endregion Constructor

        #region Static Parse
        public static CodecBlockDatabase Parse(XmlNode staticCodecBlocksNode, XmlNode codecBlocksNode, ICDSPDefinitionsDataBase definitionsDataBase)
        {
            CodecBlockDatabase codecBlockDataBase = new CodecBlockDatabase();
            Enum.GetValues(typeof(CodecBlocks));
            // Blocks are visited in the order Enum.GetValues returns, sorted by underlying value,
            // and that order becomes the order of the list and of the generated XML.
            foreach (CodecBlocks codecBlock in Enum.GetValues(typeof(CodecBlocks)))
            {
                // The XPath picks the CODEC_BLOCK child whose ID attribute equals the enum member
                // name; either lookup yields null when that source has no such block, and the null
                // is passed on to CodecBlockDefinition.Parse.
                CodecBlockDefinition codecBlockDefn = CodecBlockDefinition.Parse(staticCodecBlocksNode.SelectSingleNode("CODEC_BLOCK[@ID='" + codecBlock.ToString() + "']"),
                                                                            codecBlocksNode.SelectSingleNode("CODEC_BLOCK[@ID='" + codecBlock.ToString() + "']"),
                                                                            definitionsDataBase);
                // A null result is only logged, so that block type is absent from the database and
                // GetCodecBlockbyType returns null for it.
                if (codecBlockDefn != null)
                {
                    if (!codecBlockDataBase.AddCodecBlockDefinition(codecBlockDefn))
                    {
                        Console.WriteLine("AreaDataBase: Unable to add a AreaDefinition to AreaDataBase");
                    }
                }
                else
                {
                    Console.WriteLine("Unable to Parse the AreaDefinition Properly");
                }
            }
            return codecBlockDataBase;
        }
        #endregion Static Parse

        #region Generation

        public XmlNode Generate(ModuleDataBase moduleDatabase, PIDDataBase pIdDatabase, bool generateAll)
        {
            XmlDocument doc = new XmlDocument();
            // Each child is created in another document by the block's Generate, so it must be
            // deep-imported before AppendChild; the returned element belongs to this new
            // XmlDocument, so callers must import it too.
            XmlElement codecBlockListElement = doc.CreateElement("CODEC_BLOCK_LIST");

            foreach (CodecBlockDefinition codecBlockDefn in m_CodecBlockList)
            {
                codecBlockListElement.AppendChild(doc.ImportNode(codecBlockDefn.Generate(moduleDatabase, pIdDatabase, generateAll), true));
            }
            return codecBlockListElement;
        }

        #endregion Generation

        #region PublicFunctions

        /// <summary>
        /// Uniqueness is by CodecBlockType through Equals; a second definition of the same type
        /// returns false and leaves the list unchanged.
        /// </summary>
        public bool AddCodecBlockDefinition(CodecBlockDefinition inpCodecBlockDefinition)
        {
            foreach (CodecBlockDefinition existing in m_CodecBlockList)
            {
                if (existing.CodecBlockType.Equals(inpCodecBlockDefinition.CodecBlockType))
                {
                    Console.WriteLine("A CodecBlock Definition with the same ID = " + existing.CodecBlockType.ToString() + " Already Exists");
                    return false;
                }
            }
            m_CodecBlockList.Add(  inpCodecBlockDefinition );
            return true;
        }

        public bool UpdateCodecBlockDefinition(CodecBlockDefinition inpCodecBlockDefinition)
        {
            CodecBlockDefinition existingCodecBlockDefn = GetCodecBlockbyType(inpCodecBlockDefinition.CodecBlockType);
            if (existingCodecBlockDefn != null)
            {
                return true;
            }
            Console.WriteLine("Unable to find a CodecBlockDefinition in the Database with ID = "
                + inpCodecBlockDefinition.CodecBlockType + ". So, Cannot Update it");
            return false;
        }

        /// <summary>
        /// Returns the first match; when nothing matches it logs a line and returns null instead of
        /// throwing.
        /// </summary>
        public CodecBlockDefinition GetCodecBlockbyType(CodecBlocks codecBlockType)
        {
            foreach (CodecBlockDefinition codecBlockDefn in m_CodecBlockList)
            {
                if (codecBlockDefn.CodecBlockType.Equals(codecBlockType))
                {
                    return codecBlockDefn;
                }
            }
            Console.WriteLine("Unable to find a CodecBlockDefinitio in the Database with ID = " + codecBlockType);
            return null;
        }

        /// <summary>
        /// The result has one entry per requested type, in the same order, with null where a type
        /// is missing and a repeated block where a type is listed twice.
        /// </summary>
        public ObservableCollection<CodecBlockDefinition> GetCodecBlockbyType(List<CodecBlocks> codecBlocksTypeList)
        {
            ObservableCollection<CodecBlockDefinition> codecBlockObjList = new ObservableCollection<CodecBlockDefinition>();

            foreach (CodecBlocks codecBlockType in codecBlocksTypeList)
            {
                codecBlockObjList.Add(GetCodecBlockbyType(codecBlockType));
            }
            return codecBlockObjList;
        }

        /// <summary>
        /// Returns the internal collection itself, so additions made through it skip the duplicate
        /// check in AddCodecBlockDefinition.
        /// </summary>
        public ObservableCollection<CodecBlockDefinition> GetAreaList()
        {
            return m_CodecBlockList;
        }

        /// <summary>
        /// True as soon as any block reports the topology id in use; false when the list is empty.
        /// </summary>
        public bool IsTopologyInUse( UInt32 topologyId )
        {
            foreach (CodecBlockDefinition codecBlockDefn in m_CodecBlockList)
            {
                if (codecBlockDefn.IsTopologyInUse(topologyId))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion Public Functions
    }
}
