/*
 * Groups each calibration table's indices into two display lists: one for a navigation view and
 * one for an indices view. DatabaseViewLayoutInfo walks the given tables and stores one
 * IndicesLayoutInfo per table ID. Each IndicesLayoutInfo reads the table definition's primary and
 * then secondary indices. For each one it builds an IndexLayoutInfo with its display name and
 * sequence. All the work happens in constructors, so the layout is fixed once the object exists.
 */
using System;
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;


namespace QACT.QACTView
{
    class DatabaseViewLayoutInfo
    {
        /// <summary>
        /// Keyed by the table definition's TableID; filled once in the constructor and never
        /// changed afterwards.
        /// </summary>
        Dictionary<uint, IndicesLayoutInfo> m_tbl_indicesInfo_dic;
        public Dictionary<uint, IndicesLayoutInfo> Tbl_IndicesInfo
        {
            get { return m_tbl_indicesInfo_dic; }
        }
        public DatabaseViewLayoutInfo(List<CalDataTable> curCalDataTblList)
        {
            m_tbl_indicesInfo_dic = new Dictionary<uint, IndicesLayoutInfo>();

            uint n_tableId;
            IndicesLayoutInfo curIndicesLayoutInfo;
            // An empty list gives an empty dictionary; a null list throws on the foreach.
            foreach(CalDataTable curCalDataTbl in curCalDataTblList)
            {
                n_tableId = curCalDataTbl.TableDefinition.TableID;
                curIndicesLayoutInfo = new IndicesLayoutInfo(curCalDataTbl);

                // Dictionary.Add throws ArgumentException if two tables share a TableID, so table
                // IDs must be unique.
                m_tbl_indicesInfo_dic.Add(n_tableId,curIndicesLayoutInfo);
            }
        }
    }

    /// <summary>
    /// Immutable record of one index: all fields are set only by the constructor and exposed
    /// read-only.
    /// </summary>
    class IndexLayoutInfo
    {
        TABLE_INDEX m_type;
        string m_name;
        uint m_seq;
        bool m_isPrimary;
        
        public TABLE_INDEX Type
            { get { return m_type; } }

        public string Name
            { get { return m_name; } }

        public uint Seq
            { get { return m_seq; } }

        public bool IsPrimary
            { get { return m_isPrimary; } }
        public IndexLayoutInfo(TABLE_INDEX type, string typeName, uint seq, bool isPrimary)
        {
            m_type = type;
            m_name = typeName;
            m_seq = seq;
            m_isPrimary = isPrimary;
        }
    }
    
    /// <summary>
    /// Order within each list follows the table definition's enumeration order. In the nav list,
    /// primaries come before secondaries.
    /// </summary>
    class IndicesLayoutInfo
    {
        List<IndexLayoutInfo> m_navViewIndicesInfoList;
        List<IndexLayoutInfo> m_indicesViewIndicesInfoList;
        public IndicesLayoutInfo(CalDataTable calDataTbl)
        {
            #region Form m_navViewIndicesInfoList and m_indicesViewIndicesInfoList
            m_navViewIndicesInfoList = new List<IndexLayoutInfo>();
            m_indicesViewIndicesInfoList = new List<IndexLayoutInfo>();
            int n_sequence;
            bool b_isConfig;
            String str_indexName;
            IndexLayoutInfo indexLayoutInfo;
            bool b_isNavViewIndex;
            
            //Primary Indices
            foreach(TABLE_INDEX_INFO tblIndex in calDataTbl.TableDefinition.PrimaryIndicesType)
            {
                n_sequence = 0;
                b_isConfig = true;
                // The out parameters overwrite the values assigned just above, so those
                // assignments do not affect the result.
                calDataTbl.TableDefinition.GetIndexSequence(tblIndex.TableIndex,out b_isConfig,out n_sequence);
                str_indexName = TableDefinition.GetDisplayNameForTableIndex(tblIndex.TableIndex);
                // The int sequence is cast to uint unchecked, so a negative sequence such as -1
                // becomes 4294967295.
                indexLayoutInfo = new IndexLayoutInfo(tblIndex.TableIndex,str_indexName,(uint)n_sequence,true);

                // This flag is fixed to true, so every primary index goes to the nav view list.
                b_isNavViewIndex = true;
                if(b_isNavViewIndex)
                {
                    //Primary Index will be displayed in Nav View
                    m_navViewIndicesInfoList.Add(indexLayoutInfo);
                }
                else
                {
                    m_indicesViewIndicesInfoList.Add(indexLayoutInfo);
                }
            }
            int m = calDataTbl.TableDefinition.PrimaryIndicesType.Count;
            //Secondary Indices
            foreach (TABLE_INDEX_INFO tableIndex in calDataTbl.TableDefinition.SecondaryIndicesType)
            {
                // The bt_id index is left out of both lists.
                if(tableIndex.TableIndex == TABLE_INDEX.TABLE_INDEX_BT_ID)//" All BT - bt_id ")
                {
                    //do not consider BT table Index.
                    continue;
                }

                n_sequence = 0;
                b_isConfig = false;
                calDataTbl.TableDefinition.GetIndexSequence(tableIndex.TableIndex,out b_isConfig,out n_sequence);
                str_indexName = TableDefinition.GetDisplayNameForTableIndex(tableIndex.TableIndex);
                indexLayoutInfo = new IndexLayoutInfo(tableIndex.TableIndex,str_indexName,(uint)n_sequence,false);

                // An index with IsIndexView true goes to the indices view list; otherwise it goes
                // to the nav view.
                b_isNavViewIndex = !tableIndex.IsIndexView;
                if(b_isNavViewIndex)
                {
                    //Secondary Index will be displayed in Nav View
                    m_navViewIndicesInfoList.Add(indexLayoutInfo);
                }
                else
                {
                    //Secondary Index will be displayed in Indices View
                    m_indicesViewIndicesInfoList.Add(indexLayoutInfo);
                }
            }
            #endregion
        }
        /// <summary>
        /// Returns the stored list itself, so changes made by a caller alter this layout.
        /// </summary>
        public List<IndexLayoutInfo> NavViewIndicesInfoList
        {
            get { return m_navViewIndicesInfoList; }
        }
        public List<IndexLayoutInfo> IndicesViewIndicesInfoList
        {
            get {  return m_indicesViewIndicesInfoList; }
        }
    }
}
