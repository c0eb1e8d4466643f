/*
 * Collects struct definitions parsed from XML, keeping at most one definition per StructName.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml;
using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;

namespace obviro.mm.avt.CodecPlugin.Dirana3.Models
{
    public class StructElementDatabase
    {
        #region Fields

        private ObservableCollection<StructDefinition> m_StructDefinitionsList;

        #endregion

        #region Constructor

        private StructElementDatabase()
        {
            m_StructDefinitionsList = new ObservableCollection<StructDefinition>();
        }

        #endregion

        #region PrivateMethods

        /// <summary>
        /// Returns false and leaves the list unchanged when a definition with an equal StructName
        /// is already stored.
        /// </summary>
        private bool AddStructDefinition(StructDefinition inpStructDefinition)
        {
            foreach (StructDefinition existing in m_StructDefinitionsList)
            {
                if (existing.StructName.Equals(inpStructDefinition.StructName))
                {
                    return false;
                }
            }
            m_StructDefinitionsList.Add(inpStructDefinition);
            return true;
        }

        #endregion

        #region StaticParse
        /// <summary>
        /// Nodes are parsed and added in document order; a later struct whose name is already
        /// present is dropped without notice, because the false from AddStructDefinition is not
        /// checked.
        /// </summary>
        public static StructElementDatabase Parse(XmlNodeList structNodesList)
        {
            StructElementDatabase structElementDataBase = new StructElementDatabase();

            foreach (XmlNode structElementNode in structNodesList)
            {
                structElementDataBase.AddStructDefinition(StructDefinition.Parse(structElementNode));
            }
            return structElementDataBase;
        }

        #endregion
    }
}
