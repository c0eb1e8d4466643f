using System;
using System.Collections.Generic;
using System.Windows.Controls;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.Windows;

namespace QACT.QACTView.DnDTopologyViewControls
{
    /// <summary>
    /// A class to pass comboBox data:
    /// content to show on the comboBox
    /// and tag value that helps identify the object when pressed
    /// </summary>
    class ComboBoxItemVal
    {
        /// <summary>
        /// The field that holds the string to show on the combo box
        /// </summary>
        private string m_str;
        /// <summary>
        /// The holder for info that helps identify the button when hit
        /// </summary>
        private Object m_tag;
        /// <summary>
        /// The tag is returned as the same object passed in, so the caller casts it back to
        /// whatever type it supplied.
        /// </summary>
        public Object Tag { get { return m_tag; } }

        /// <summary>
        /// Constructor to initialize member vars
        /// </summary>
        /// <param name="value">The string value to be displayed on the combo box</param>
        /// <param name="data">The object info to associate with the created button</param>
        public ComboBoxItemVal(string value, Object data)
        {
            // Both fields are set only here, so the label and tag of an item never change after it
            // is created.
            m_str = value;
            m_tag = data;
        }

        /// <summary>
        /// Passes (string) value to be shown on the drop down menu items
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The combo box shows this string for the item, so the value given at construction is
            // the visible label. A null value shows as an empty entry.
            return m_str;
        }
    }

    /// <summary>
    /// Class that does the following:
    /// Treats each table to be a cal data block, and gets all the index block
    /// details through this class. This class aggregates all indices blocks
    /// associated with a table indicated buy a view define
    /// </summary>
    class ViewLayoutInfo
    {
        /// <summary>
        /// A dictionary to store Table TableID, and the object that such object
        /// table contains all indice block info.
        /// </summary>
        private Dictionary<UInt32, IndicesLayoutInfo> m_tbl_indicesInfo_dic;

        /// <summary>
        /// This is a read only property that returns the created list of
        /// table LayoutInfo objects
        /// </summary>
        public Dictionary<UInt32, IndicesLayoutInfo> Tbl_IndicesInfo { get { return m_tbl_indicesInfo_dic; } }

        /// <summary>
        /// This is the constructor with input a list of caldata table, to create
        /// all indices blocks for current page.
        /// </summary>
        /// <param name="curCalDataTblList">A list of indices blocks for current view.</param>
        public ViewLayoutInfo(List<CalDataTable> curCalDataTblList)
        {
            // Initialize 
            m_tbl_indicesInfo_dic = new Dictionary<uint, IndicesLayoutInfo>();

            foreach (CalDataTable calDataTbl in curCalDataTblList)
            {
                UInt32 tableID = calDataTbl.TableDefinition.TableID;
                // Each table's index layout is built eagerly here, so any failure reading a table
                // definition surfaces from this constructor.
                IndicesLayoutInfo indicesInfo = new IndicesLayoutInfo(calDataTbl);
                // Dictionary.Add throws ArgumentException if two tables in the list share a
                // TableID, so the input must hold one table per ID. An empty list leaves the
                // dictionary empty.
                m_tbl_indicesInfo_dic.Add(tableID, indicesInfo);
            }
        }
    }

    /// <summary>
    /// A class to store single index block info, including its type, sequence, and
    /// its status.
    /// </summary>
    class IndexLayoutInfo
    {
        /// <summary>
        /// The member variable to store Table TABLE_INDEX
        /// </summary>
        private com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.TABLE_INDEX m_type;
        /// <summary>
        /// Type, Name, Seq and IsPrimary are fixed at construction and have no setters.
        /// </summary>
        public com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.TABLE_INDEX Type { get { return m_type; } }

        /// <summary>
        /// A name used to describe the index membmer, e.g. MEDIUM
        /// </summary>
        private string m_name;
        public string Name { get { return m_name; } }

        /// <summary>
        /// A member to store index block sequence detail, e.g.1
        /// </summary>
        private uint m_seq;
        public uint Seq { get { return m_seq; } }

        /// <summary>
        /// A member to store whether an index block is a primary index block. Primary index blocks will always be
        /// converted to codec setting for different usecases. 
        /// </summary>
        private bool m_isPrimary;
        public bool IsPrimary { get { return m_isPrimary; } }

        /// <summary>
        /// This is the constructor for IndexLayoutInfo class. It should initialize all member vars.
        /// </summary>
        /// <param name="type">Type of the indice, e.g. MEDIUM</param>
        /// <param name="typeName">Display name of the indice type</param>
        /// <param name="seq">The index sequence, e.g 5 for MEDIUM in current page.</param>
        /// <param name="isPrimary">To determine whether such index block is primary</param>
        public IndexLayoutInfo(com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.TABLE_INDEX type, string typeName, uint seq, bool isPrimary)
        {
            m_type = type;
            m_name = typeName;
            m_seq = seq;
            m_isPrimary = isPrimary;
        }
    }

    /// <summary>
    /// A class to store all index blocks in one row(that usecase) or one column(primary index block, or it
    /// will be one row if not multiply instantiated table).
    /// </summary>
    class IndicesLayoutInfo
    {
        /// <summary>
        /// A List to store all secondary indices blocks that should appear on current view for such table.
        /// </summary>
        private List<IndexLayoutInfo> m_indicesViewIndicesInfoList;
        /// <summary>
        /// The returned lists are the live internal instances, so callers that modify them change
        /// this layout's state.
        /// </summary>
        public List<IndexLayoutInfo> IndicesViewIndicesInfoList { get { return m_indicesViewIndicesInfoList; } }

        /// <summary>
        /// A List to store all indices blocks that should appear on current view for such table, excluding
        /// primary indices block, i.e. only included those dependent indices blocks.
        /// </summary>
        private List<IndexLayoutInfo> m_indicesViewDependentIndicesInfoList;
        public List<IndexLayoutInfo> IndicesViewDependentIndicesInfoList { get { return m_indicesViewDependentIndicesInfoList; } }

        /// <summary>
        /// A list of indices TableIndex in actual sequence, we need to the this to find mapping between indices type and
        /// actual indices block.
        /// </summary>
        private List<TABLE_INDEX> m_indicesInSeq;
        public List<TABLE_INDEX> IndicesInSeq { get { return m_indicesInSeq; } }

        /// <summary>
        /// This is the constructor for IndicesLayoutInfo class. It should initialize all member vars, and called to 
        /// create each of instances. This instance should include all indices blocks associated with current view define.
        /// </summary>
        /// <param name="calDataTbl">The passed in calDataTable, based on which currview should be created.</param>
        public IndicesLayoutInfo(com.obviro.mm.avt.qact.QACTSessionManagerNS.CalDataTable calDataTbl)
        {
            // Initialize
            m_indicesViewIndicesInfoList = new List<IndexLayoutInfo>();
            m_indicesViewDependentIndicesInfoList = new List<IndexLayoutInfo>();
            // All three lists start empty, so a table with no indices or no secondary types yields
            // empty lists rather than null.
            m_indicesInSeq = new List<TABLE_INDEX>();
            bool isPrimary;
            com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.TABLE_INDEX type;
            // Get Table Indices in sequence by finding index block one by one from 0 to calDataTable.TableDefinition.NumberOfIndices 
            for (uint i = 0; i < calDataTbl.TableDefinition.NumberOfIndices; i++)
            {
                // Only the type is kept from each slot, so position i in m_indicesInSeq matches
                // index block i of the table. The primary flag returned here is overwritten on the
                // next iteration and not used.
                calDataTbl.TableDefinition.GetIndexInfo(i, out isPrimary, out type);
                m_indicesInSeq.Add(type);
            }

            // Get the Number of primary index blocks, and the dependent index sequences.
            int primaryIndicesTypeCount = calDataTbl.TableDefinition.PrimaryIndicesType.Count;
            List<UInt32> dependentIndicesSeq = calDataTbl.TableDefinition.DependentIndicesSequence;
            // go through all sub info, and collect info for secondary indexBlocks
            foreach (com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.TABLE_INDEX_INFO type_info in calDataTbl.TableDefinition.SecondaryIndicesType)
            {
                // Skip for Entire indicesType enum
                if (type_info.TableIndex != TABLE_INDEX.ENTIRE_TABLE)
                {
                    // Both outputs are seeded so they hold defined values before the out call.
                    // Only indiceSeq is used afterward, cast to uint, so a negative sequence would
                    // wrap to a large value.
                    int indiceSeq = 0;
                    bool isPrim = false;
                    calDataTbl.TableDefinition.GetIndexSequence(type_info.TableIndex, out isPrim, out indiceSeq);
                    // The display name is resolved per secondary type and becomes the Name shown
                    // for the block.
                    string indiceType = com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.TableDefinition.GetDisplayNameForTableIndex(type_info.TableIndex);
                    // Every entry built here is marked non-primary regardless of the isPrim value
                    // returned above, so IsPrimary is always false for the blocks this loop
                    // collects.
                    IndexLayoutInfo indexLayoutInfo = new IndexLayoutInfo(type_info.TableIndex, indiceType, (uint)indiceSeq, false);
                    m_indicesViewIndicesInfoList.Add(indexLayoutInfo);
                     // check if the sequence offset by the primary indices count is a dependent index sequence
                     if (dependentIndicesSeq.Contains((uint)(indiceSeq + primaryIndicesTypeCount)))
                    {
                        // The same object goes into both lists, so a dependent block is always
                        // also present in IndicesViewIndicesInfoList.
                        m_indicesViewDependentIndicesInfoList.Add(indexLayoutInfo);
                    }
                }
            }
        }
    }
}
