namespace obviro.mm.avt.CodecPlugin.Dirana3.Definitions
{
  using System;
  using System.Collections.Generic;
  using obviro.mm.avt.Diagnostics.Logging;
  using obviro.mm.avt.Diagnostics;
  using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions;
  using obviro.mm.avt.CodecPluginHost;
  using obviro.mm.avt.CodecPlugin.Dirana3.Models;
  
  /// <summary>
  /// Represents the CalibrationTable instance
  /// </summary>
  public class CalibrationTable
  {
    // holds the pointer to TableDefinition instance
    private TableDefinition m_tableDef;
    // holds the pointer to the CodecPPDataBase instance
    private CodecPPDataBase m_PPData;
    
    /// <summary>
    /// Gets the Codec Pre-processing data
    /// </summary>
    public CodecPPDataBase PPData
    {
      get 
      {
        return this.m_PPData;
      }
    }

    /// <summary>
    /// Gets the TableDefinition instance
    /// </summary>
    public TableDefinition TableDef
    {
      get 
      {
        return this.m_tableDef;
      }
    }
    
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="tableDefinition">The TableDefinition instance</param>
    public CalibrationTable(TableDefinition tableDefinition)
    {
      this.m_tableDef = tableDefinition;
      // Each table gets its own empty store, so data is never shared between tables built from the
      // same definition.
      this.m_PPData = new CodecPPDataBase();
    }

    /// <summary>
    /// Adds the CodecPP Data
    /// </summary>
    /// <param name="CPData">The CodecPP Data</param>
    /// <returns>true/false on the success or failure of operation</returns>
    public bool AddCodecPPdata(CodecPPData CPData)
    {
      // Fails and logs when an entry with equal indices is already stored. It never replaces that
      // entry.
      return this.m_PPData.Add(CPData);
    }

    /// <summary>
    /// Gets the CodecPPData matching the given indices
    /// </summary>
    /// <param name="indices">The provided indices</param>
    /// <returns>The CodecPPData if found or else null</returns>
    public CodecPPData GetCodecPPdata(Indices indices)
    {
      return this.m_PPData.Get(indices);
    }

    /// <summary>
    /// Gets the CodecPPData list which matches the given Table Indice to Value Map
    /// </summary>
    /// <param name="tableIndexToValueMap">The provided Table Index to Value Map</param>
    /// <returns>The CodecPPData list if found</returns>
    public List<CodecPPData> GetDataMatchingIndiceValues(Dictionary<TABLE_INDEX,uint> tableIndexToValueMap)
    {
      return m_PPData.GetDataMatchingIndiceValues(tableIndexToValueMap);
    }
    
    /// <summary>
    /// Sets the CodecPP data
    /// </summary>
    /// <param name="ppdata">The CodecPPData holding the indices and the new payload</param>
    /// <returns>Bool indicating the success of the operation</returns>
    public bool SetCodecPPdata(CodecPPData ppdata)
    {
      // Only overwrites the payload of an existing entry of the same length. It never adds a new
      // entry, so unknown indices return false.
      return this.m_PPData.Set(ppdata);
    }

    /// <summary>
    /// Clears all the Calibration Data
    /// </summary>
    public void ClearCalibrationData()
    {
      m_PPData.ClearAllData();
    }

    /// <summary>
    /// Updates the Device ID in the calibration tables
    /// </summary>
    /// <param name="newDeviceID">The new Device ID</param>
    public void UpdateDeviceID(uint newDeviceID)
    {
      m_PPData.UpdateDeviceID(newDeviceID);
    }

    /// <summary>
    /// Deletes the CodecPPData matching the given indices value
    /// </summary>
    /// <param name="tableIndex">The provided Table Index</param>
    /// <param name="indiceValue">The indice Value to be deleted for the given table Index</param>
    /// <param name="topologyDataHostHandle">The host handle used to delete the data on the host side</param>
    /// <returns>True if the operation is successful else false</returns>
    public bool DeleteDataMatchingIndiceValues(TABLE_INDEX tableIndex,uint indiceValue, ICPH_CDSPTopologyData topologyDataHostHandle)
    {
      // The table ID from the definition tells the host which table to delete from. Entries whose
      // host delete failed stay here, and the result is false.
      return m_PPData.DeleteDataMatchingIndiceValues(tableIndex, indiceValue, TableDef.TableID, topologyDataHostHandle);
    }

    /// <summary>
    /// Deletes the CodecPPData matching the given Table Index to Value Map
    /// </summary>
    /// <param name="tableIndexToValueMap">The provided Table Index to Value Map</param>
    /// <param name="topologyDataHostHandle">The host handle used to delete the data on the host side</param>
    /// <returns>True if the operation is successful else false</returns>
    public bool DeleteDataMatchingIndiceValues(Dictionary<TABLE_INDEX,uint> tableIndexToValueMap, ICPH_CDSPTopologyData topologyDataHostHandle)
    {
      // An empty map matches every entry, so this asks the host to delete the whole table.
      return m_PPData.DeleteDataMatchingIndiceValues(tableIndexToValueMap, TableDef.TableID, topologyDataHostHandle);
    }
    
    /// <summary>
    /// Sorts the calibration tables based on indices
    /// </summary>
    public void SortCodecPPData()
    {
      // Sorts in place. PPData.CodecPPDataList shows the new order at once.
      m_PPData.Sort();
    }
  }
}
