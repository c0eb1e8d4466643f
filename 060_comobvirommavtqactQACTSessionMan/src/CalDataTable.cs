/*
 * Pairs one table definition with a list of primary indices and keeps both as the references it
 * was given, so callers share them; the definition can be swapped through its setter, while the
 * index list can only be read back, though its contents can still be changed.
 */
using System.Collections.Generic;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    public class CalDataTable
    {
        #region Private Members
        private ACDBFileManagerNS.ITableDefinition m_tblDefinition;
        private List<ACDBFileManagerNS.PrimaryIndices> m_primaryIndicesList;
        #endregion Private Members

        #region Constructors
        public CalDataTable(ACDBFileManagerNS.ITableDefinition tblDef, List<ACDBFileManagerNS.PrimaryIndices> primaryIdxList)
        {
            m_tblDefinition = tblDef;
            m_primaryIndicesList = primaryIdxList;
        }
        #endregion Constructors

        #region Accessors
        public ACDBFileManagerNS.ITableDefinition TableDefinition
        {
            get { return m_tblDefinition; }
            set { m_tblDefinition = value; }
        }

        public List<ACDBFileManagerNS.PrimaryIndices> PrimaryIndicesList
        {
            get { return m_primaryIndicesList; }
        }
        #endregion Accessors
    }
}
