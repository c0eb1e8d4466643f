/*
 * Holds exported calibration data as a tree of tables, each with primary index entries, each
 * holding secondary index entries that carry a Guid, plus m_uniqueData mapping Guids to payload
 * bytes.
 */
using System;
using System.Collections.Generic;
using uint_t = System.UInt32;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    public class ExportSecondaryIndices
    {
        public SecondaryIndices m_secIndices;
        public Guid m_dataHash;
    }

    public class ExportPrimaryIndices
    {
        public PrimaryIndices m_primeIDX;
        public List<ExportSecondaryIndices> m_secIDXList;

        public ExportPrimaryIndices()
        {
            this.m_secIDXList = new List<ExportSecondaryIndices>();
        }
    }

    public class ExportTableData
    {
        public uint_t m_tblID;
        public List<ExportPrimaryIndices> m_primeIDXList;

        public ExportTableData()
        {
            this.m_primeIDXList = new List<ExportPrimaryIndices>();
        }

    }

    public class ExportFileData
    {
        public IACDBFileInfo fileInfo;

        public List<ExportTableData> m_tblDataList;

        public Dictionary<Guid, byte[]> m_uniqueData;

        public ExportFileData()
        {
            this.m_tblDataList = new List<ExportTableData>();
            this.m_uniqueData = new Dictionary<Guid, byte[]>();
        }

        /// <summary>
        /// Merges by table ID: a new ID is appended, and an existing one has the new primary
        /// entries appended, duplicates included.
        /// </summary>
        public  void  AddTableData(ExportTableData  newTblData)
        {
            int idx = this.m_tblDataList.FindIndex(p => p.m_tblID == newTblData.m_tblID);
            if (idx == -1)
            {
                this.m_tblDataList.Add(newTblData);
            }else
            {
                this.m_tblDataList[idx].m_primeIDXList.AddRange(newTblData.m_primeIDXList);
            }
        }

        public void SetUniqueData(Dictionary<Guid, byte[]> uniqueData)
        {
            // Replaces the dictionary reference instead of merging, so earlier unique data is
            // dropped.
            this.m_uniqueData = uniqueData;
        }
    }
}
