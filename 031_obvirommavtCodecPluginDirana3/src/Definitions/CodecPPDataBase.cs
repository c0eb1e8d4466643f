namespace obviro.mm.avt.CodecPlugin.Dirana3.Definitions
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using obviro.mm.avt.Diagnostics.Logging;
  using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions;
  using obviro.mm.avt.CodecPluginHost;

  /// <summary>
  /// Holds the list of CodecPPData of a calibration table
  /// </summary>
  public class CodecPPDataBase
  {
    // holds the tag used for logging
    private const string LOGTAG = "CP_Dirana3";
    // holds the list of CodecPPData
    private List<CodecPPData> m_PPDataList;
    // holds the read only view of the CodecPPData list
    private ReadOnlyCollection<CodecPPData> m_readOnlyPPDataList;

    /// <summary>
    /// Gets the read only list of CodecPPData
    /// </summary>
    public ReadOnlyCollection<CodecPPData> CodecPPDataList
    {
      get
      {
        return this.m_readOnlyPPDataList;
      }
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public CodecPPDataBase()
    {
      this.m_PPDataList = new List<CodecPPData>();
      // The view wraps m_PPDataList rather than copying it, so every add, remove or sort below
      // shows through CodecPPDataList without rebuilding it.
      this.m_readOnlyPPDataList = new ReadOnlyCollection<CodecPPData>(this.m_PPDataList);
    }

    /// <summary>
    /// Adds the CodecPP Data if no data with the same indices exists
    /// </summary>
    /// <param name="ppdata">The CodecPP Data</param>
    /// <returns>true/false on the success or failure of operation</returns>
    public bool Add(CodecPPData ppdata)
    {
      // Keeps the rule that at most one entry exists per set of indices, where equal means
      // Indices.CompareTo returns 0. A null ppdata throws here before anything is added.
      if (Get(ppdata.Indices) == null)
      {
        this.m_PPDataList.Add(ppdata);
        return true;
      }
      Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, "Unable to Add CodecData as similar Data exist already");
      return false;
    }

    /// <summary>
    /// Gets the CodecPPData matching the given indices
    /// </summary>
    /// <param name="inpIndices">The provided indices</param>
    /// <returns>The CodecPPData if found or else null</returns>
    public CodecPPData Get(Indices inpIndices)
    {
      // Linear scan that returns the first match, or null when no entry has equal indices.
      return this.m_PPDataList.Find(codecPPData => codecPPData.Indices.CompareTo(inpIndices) == 0);
    }

    /// <summary>
    /// Gets the CodecPPData list which matches the given Table Index to Value Map
    /// </summary>
    /// <param name="tableIndexToValueMap">The provided Table Index to Value Map</param>
    /// <returns>The CodecPPData list if found</returns>
    public List<CodecPPData> GetDataMatchingIndiceValues(Dictionary<TABLE_INDEX, uint> tableIndexToValueMap)
    {
      // Always returns a new list, which is empty when nothing matches. An empty map matches every
      // entry, so it returns a copy of the whole table.
      return this.m_PPDataList.FindAll(codecPPData => MatchesIndiceValues(codecPPData, tableIndexToValueMap));
    }

    /// <summary>
    /// Copies the payload of the given CodecPPData into the stored data with the same indices
    /// </summary>
    /// <param name="inpCodecPPData">The CodecPPData holding the new payload</param>
    /// <returns>Bool indicating the success of the operation</returns>
    public bool Set(CodecPPData inpCodecPPData)
    {
      CodecPPData existingData = Get(inpCodecPPData.Indices);
      // The payload is only overwritten in place, never resized. A missing entry or a length
      // mismatch returns false without logging. The existing array object is kept, so holders of
      // it see the new bytes.
      if (existingData != null && existingData.PayLoad.Length == inpCodecPPData.PayLoad.Length)
      {
        Array.Copy(inpCodecPPData.PayLoad, existingData.PayLoad, inpCodecPPData.PayLoad.Length);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Removes the given CodecPPData
    /// </summary>
    /// <param name="codecPPData">The CodecPPData to be removed</param>
    /// <returns>True if the operation is successful else false</returns>
    public bool Remove(CodecPPData codecPPData)
    {
      return Remove(codecPPData.Indices);
    }

    /// <summary>
    /// Removes the CodecPPData matching the given indices
    /// </summary>
    /// <param name="inpIndices">The provided indices</param>
    /// <returns>True if the operation is successful else false</returns>
    public bool Remove(Indices inpIndices)
    {
      CodecPPData existingData = Get(inpIndices);
      if (existingData != null)
      {
        // Removes the stored instance found by indices, which need not be the object the caller
        // passed in.
        return this.m_PPDataList.Remove(existingData);
      }
      Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, "Unable to Delete CodecData as Data does not exist");
      return false;
    }

    /// <summary>
    /// Deletes the CodecPPData whose given table index holds the given value, here and on the host side
    /// </summary>
    /// <param name="tableIndex">The provided Table Index</param>
    /// <param name="indiceValueToBeDeleted">The indice Value to be deleted for the given table Index</param>
    /// <param name="tableId">The ID of the table</param>
    /// <param name="topologyDataHostHandle">The host handle used to delete the data on the host side</param>
    /// <returns>True if all matching data was deleted on the host side else false</returns>
    public bool DeleteDataMatchingIndiceValues(TABLE_INDEX tableIndex, uint indiceValueToBeDeleted, uint tableId, ICPH_CDSPTopologyData topologyDataHostHandle)
    {
      bool anyDataUndeletedOnHostSide = false;
      // The host delete runs inside the predicate, once per matching entry. An entry stays in the
      // list only if its host delete fails, so local data never drops what the host still holds.
      this.m_PPDataList.RemoveAll(codecPPData =>
      {
        uint indiceValue;
        if (codecPPData.Indices.IdxIDValMap.TryGetValue(tableIndex, out indiceValue) && indiceValue == indiceValueToBeDeleted)
        {
          if (!topologyDataHostHandle.DeleteCodecPPData(tableId, codecPPData.Indices))
          {
            Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, "Unable to Delete Data on Host Side with Indices: " + codecPPData.Indices);
            anyDataUndeletedOnHostSide = true;
            return false;
          }
          return true;
        }
        return false;
      });
      // Also true when no entry matched at all.
      return !anyDataUndeletedOnHostSide;
    }

    /// <summary>
    /// Deletes the CodecPPData matching the given Table Index to Value Map, here and on the host side
    /// </summary>
    /// <param name="tableIndexToValueMap">The provided Table Index to Value Map</param>
    /// <param name="tableId">The ID of the table</param>
    /// <param name="topologyDataHostHandle">The host handle used to delete the data on the host side</param>
    /// <returns>True if all matching data was deleted on the host side else false</returns>
    public bool DeleteDataMatchingIndiceValues(Dictionary<TABLE_INDEX, uint> tableIndexToValueMap, uint tableId, ICPH_CDSPTopologyData topologyDataHostHandle)
    {
      bool anyDataUndeletedOnHostSide = false;
      this.m_PPDataList.RemoveAll(codecPPData =>
      {
        if (MatchesIndiceValues(codecPPData, tableIndexToValueMap))
        {
          if (!topologyDataHostHandle.DeleteCodecPPData(tableId, codecPPData.Indices))
          {
            Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, "Unable to Delete Data on Host Side with Indices: " + codecPPData.Indices);
            anyDataUndeletedOnHostSide = true;
            return false;
          }
          return true;
        }
        return false;
      });
      return !anyDataUndeletedOnHostSide;
    }

    /// <summary>
    /// Clears all the CodecPPData
    /// </summary>
    public void ClearAllData()
    {
      this.m_PPDataList.Clear();
    }

    /// <summary>
    /// Updates the Device ID of all CodecPPData holding a Device ID index
    /// </summary>
    /// <param name="newDeviceID">The new Device ID</param>
    public void UpdateDeviceID(uint newDeviceID)
    {
      foreach (CodecPPData codecPPData in this.m_PPDataList)
      {
        // Only entries that already carry a DEVICE_ID index are changed. The index is never added
        // to entries without one.
        if (codecPPData.Indices.IdxIDValMap.ContainsKey(TABLE_INDEX.DEVICE))
        {
          codecPPData.Indices.SetIndexValue(TABLE_INDEX.DEVICE, newDeviceID);
        }
      }
    }

    /// <summary>
    /// Sorts the CodecPPData based on indices
    /// </summary>
    public void Sort()
    {
      // Orders entries by CodecPPData's own comparison. List.Sort is not stable, so entries that
      // compare equal may swap places.
      this.m_PPDataList.Sort();
    }

    /// <summary>
    /// Checks whether the indices of the CodecPPData hold all values of the given map
    /// </summary>
    /// <param name="codecPPData">The CodecPPData to be checked</param>
    /// <param name="tableIndexToValueMap">The provided Table Index to Value Map</param>
    /// <returns>True if all values match else false</returns>
    private static bool MatchesIndiceValues(CodecPPData codecPPData, Dictionary<TABLE_INDEX, uint> tableIndexToValueMap)
    {
      // Every key in the map must exist in the entry with the same value. Keys the entry has but
      // the map lacks are ignored. For example, the map {DEVICE_ID: 2} matches an entry holding
      // DEVICE_ID 2 plus other indices, but not one holding DEVICE_ID 3 or no DEVICE_ID.
      foreach (TABLE_INDEX tableIndex in tableIndexToValueMap.Keys)
      {
        uint expectedValue = tableIndexToValueMap[tableIndex];
        uint actualValue;
        if (!codecPPData.Indices.IdxIDValMap.TryGetValue(tableIndex, out actualValue) || actualValue != expectedValue)
        {
          return false;
        }
      }
      return true;
    }
  }
}
