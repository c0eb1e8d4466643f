using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.QACT.Controller;

namespace QACT.QACTView
{
    /// <summary>
    /// Name of an index value, as shown in the navigation and indices panels.
    /// </summary>
    public delegate string GETINDEXNAME(TABLE_INDEX indexType, uint indexValue);

    /// <summary>
    /// Name of the module that a table entry holds, or an empty string.
    /// </summary>
    public delegate string GetModuleName(uint tblID, Indices idx);

    /// <summary>
    /// Fills secIdxList with the secondary indices of a table entry; false on failure.
    /// </summary>
    public delegate bool GETSECONDAYINDICES(uint tblID, PrimaryIndices primeIdx, ref List<SecondaryIndices> secIdxList);

    /// <summary>
    /// Fills advancedOnlyModuleList with the modules of a table that are shown in advanced mode
    /// only.
    /// </summary>
    public delegate void GETADVANCEDONLYMODULES(uint tblID, Dictionary<TABLE_INDEX, uint> selectedNavIndices, ref List<uint> advancedOnlyModuleList);

    /// <summary>
    /// A table entry was chosen in the navigation tree.
    /// </summary>
    public delegate void NavigationNodeSelected(uint tableID, PrimaryIndices selectedPrmryIndices, Dictionary<TABLE_INDEX, uint> selectedPrmryIndicesDic, Dictionary<TABLE_INDEX, uint> selectedSndryIndicesDic);

    /// <summary>
    /// Writes the pending edits of the calibration view; false when the user chose to stay and
    /// fix invalid data.
    /// </summary>
    public delegate bool SetDataToACDBDelegate(bool settingData);

    /// <summary>
    /// The secondary indices chosen in an indices panel changed.
    /// </summary>
    public delegate void IndicesViewItemChanged(Dictionary<TABLE_INDEX, uint> selectedSndryIndicesDic);

    /// <summary>
    /// A topology block was double-clicked: its calibration view is to be opened.
    /// </summary>
    internal delegate void OnNodeDoubleClickedDelegate(CalViewDataContext curContext);

    /// <summary>
    /// Position of an index type in the primary or secondary indices of a table, or -1.
    /// </summary>
    public delegate void GetIDIndexSequenceBasedOnIndexTypeDelegate(uint tableID, TABLE_INDEX indexType, bool isPrimary, out int index);

    /// <summary>
    /// Reads the parameter payloads of a module from the calibration data.
    /// </summary>
    public delegate void GetDataForSelectedModuleDelegate(uint tableId, Dictionary<TABLE_INDEX, uint> selectedIndicesWithoutPid, List<uint> pidList, out Dictionary<uint, byte[]> pid_payload);

    /// <summary>
    /// Reads the parameter payloads of a module from the connected target.
    /// </summary>
    public delegate void GetDataRtcForSelectedModuleDelegate(RTC_MODULE_TYPE moduleType, Dictionary<TABLE_INDEX, uint> selectedIndicesWithoutPid, List<uint> pidList, out Dictionary<uint, byte[]> pid_payload);
}
