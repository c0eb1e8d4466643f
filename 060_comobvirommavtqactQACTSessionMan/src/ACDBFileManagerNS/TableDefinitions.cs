using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    /// <summary>
    /// Collection of table Definitions
    /// </summary>
    public class TableDefinitions : IEnumerable<TableDefinition>
    {
        List<TableDefinition> m_TableDefs;
        /// <summary>
        /// Creates an empty list of Table Definitions
        /// </summary>
        public TableDefinitions()
        {
            m_TableDefs = new List<TableDefinition>();
        }


        /// <summary>
        /// Builds a list (collection) of Table Definitions from a node
        /// of XML Content
        /// </summary>
        /// <param name="XMLTableDefs">THe node from a XML file containing tables</param>
        public TableDefinitions(XmlNode XMLTableDefs)
        {
            m_TableDefs = new List<TableDefinition>();
            foreach (XmlNode list in XMLTableDefs.ChildNodes)
            {
                // Only children named exactly "TABLE" become definitions; comments, whitespace and
                // other elements are skipped. Duplicate IDs are not checked here.
                if (list.Name == "TABLE")
                {
                    m_TableDefs.Add(new TableDefinition(list));
                }
            }
        }
        public void Clear()
        {
            m_TableDefs.Clear();
        }

        #region Static Functions

        /// <summary>
        /// Provides conversions from strings to the subsystem enum
        /// </summary>
        public static SUBSYSTEM_CATEGORY GetSubsystemCategory(string subsytem)
        {
            SUBSYSTEM_CATEGORY cat = SUBSYSTEM_CATEGORY.UNKNOWN;

            switch (subsytem)
            {
                case "Audio":
                    {
                        cat = SUBSYSTEM_CATEGORY.AUDIO;
                        break;
                    }
                case "Voice":
                    {
                        cat = SUBSYSTEM_CATEGORY.VOICE;
                        break;
                    }
                case "Afe":
                    {
                        cat = SUBSYSTEM_CATEGORY.AFE;
                        break;
                    }
                case "Codec":
                    {
                        cat = SUBSYSTEM_CATEGORY.CODEC;
                        break;
                    }
                case "Global":
                    {
                        cat = SUBSYSTEM_CATEGORY.GLOBAL;
                        break;
                    }
                default:
                    {
                        cat = SUBSYSTEM_CATEGORY.UNKNOWN;
                        break;
                    }

            }
            return cat;
        }

        public static FILE_CATEGORY GetTableCategory(string tableCategory)
        {
            FILE_CATEGORY cat = FILE_CATEGORY.UNKNOWN;
            switch (tableCategory)
            {
                case "AudioVoice":
                    {
                        cat = FILE_CATEGORY.AUDIOVOICE;
                        break;
                    }
                case "Global":
                    {
                        cat = FILE_CATEGORY.GLOBAL;
                        break;
                    }
                case "Codec":
                    {
                        cat = FILE_CATEGORY.CODEC;
                        break;
                    }
                case "AMDB":
                    {
                        cat = FILE_CATEGORY.AMDB;
                        break;
                    }
                case "WHDB":
                    {
                        cat = FILE_CATEGORY.WHDB;
                        break;
                    }
                default:
                    {
                        cat = FILE_CATEGORY.UNKNOWN;
                        break;
                    }
            }

            return cat;
        }
        #endregion Static Functions

        #region IEnumerable<TableDefinition> Members

        /// <summary>
        /// Gets the IEnumerator
        /// </summary>
        /// <returns>An enumerator for processing tables</returns>
        public IEnumerator<TableDefinition> GetEnumerator()
        {
            return m_TableDefs.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return m_TableDefs.GetEnumerator();
        }

        #endregion


        /// <summary>
        /// Matches by table ID only, consistent with TableDefinition.Equals.
        /// </summary>
        internal bool Contains(TableDefinition tblDefinition)
        {
            TableDefinition result = m_TableDefs.Find(x => x.TableID == tblDefinition.TableID);
            if (result == null)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Add a table definition. Returns QSM_RESULT ERROR_TABLE_DEFINITION_EXISTS
        /// if the table is already present in the list.
        /// </summary>
        /// <param name="tblDefinition">Table definition to be added</param>
        internal QSM_RESULT AddTableDefinition(TableDefinition tblDefinition)
        {
            //Check whether the table already exists
            TableDefinition result = m_TableDefs.Find(x => x.TableID == tblDefinition.TableID);
            // Table IDs stay unique in this collection only through this method; the XML
            // constructor adds without this check.
            if (result == null)
            {
                m_TableDefs.Add(tblDefinition);
                return QSM_RESULT.SUCCESS;
            }
            else
                return QSM_RESULT.ERROR_TABLE_DEFINITION_EXISTS;

        }

        /// <summary>
        /// Remove a table from the list.
        /// Returns QSM_RESULT as ERROR_TABLE_DEFINITION_NOT_FOUND
        ///  if the definition doesnt exist in the list.
        /// </summary>
        internal QSM_RESULT RemoveTableDefinition(uint tblID)
        {
            //Check whether the table actually exists
            TableDefinition result = m_TableDefs.Find(x => x.TableID == tblID);
            if (result != null)
            {
                m_TableDefs.Remove(result);
                return QSM_RESULT.SUCCESS;
            }
            else
                return QSM_RESULT.ERROR_TABLE_DEFINITION_NOT_FOUND;

        }

        /// <summary>
        /// Get the table definition for a table with a given tableID.
        /// Returns QSM_RESULT as ERROR_TABLE_DEFINITION_NOT_FOUND if a definition
        /// with the given ID doesnt exist. 
        /// It is the caller's responsibility to ensure that the return value 
        /// of the function is not null
        /// </summary>
        internal QSM_RESULT GetTableDefinition(uint tblID, out TableDefinition tblDefinition)
        {
            QSM_RESULT retVal = QSM_RESULT.ERROR_TABLE_DEFINITION_NOT_FOUND;
            tblDefinition = null;
            // The loop does not stop at a match, so if duplicate IDs came in through the XML
            // constructor, the last one wins.
            foreach (TableDefinition tbl in m_TableDefs)
            {
                if (tbl.TableID == tblID)
                {
                    tblDefinition = tbl;
                    retVal = QSM_RESULT.SUCCESS;
                }
            }
            return retVal;

        }


        /// <summary>
        /// Import CDSP Tables. Tables are imported as 
        /// Audio Voice category
        /// </summary>
        internal QSM_RESULT ImportCDSPTableDefinitions(TableDefinitions cdspTables)
        {
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;

            foreach (TableDefinition tbl in cdspTables)
            {
                // Category and subsystem are overwritten before adding, whatever the XML said. The
                // tables are modified even when adding fails.
                tbl.Category = FILE_CATEGORY.AUDIOVOICE;
                tbl.SubSystem = SUBSYSTEM_CATEGORY.CODEC;
                result = this.AddTableDefinition(tbl);

                // Stops at the first duplicate, leaving earlier tables added; an empty input
                // returns ERROR_UNKNOWN since result is never reassigned.
                if (result != QSM_RESULT.SUCCESS)
                    break;
            }

            return result;
        }

    }
}
