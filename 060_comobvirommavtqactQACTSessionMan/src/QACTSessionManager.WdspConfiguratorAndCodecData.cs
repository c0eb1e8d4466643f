/*
 * Applies edits from a WDSP hardware device configurator to the codec calibration file, and lists,
 * adds and updates codec profiles. SetAllWdspConfiguratorData works on the first codec-category
 * file. It compares each stored device's use case/subgraph info with newly supplied byte arrays.
 * Devices that are absent from the new set lose their table 34/35 data and their properties.
 * Existing devices get new use case/subgraph info, after
 * RemoveConnectionDataForDeletedUcSgtCombinations drops rows for pairs that are gone. New devices
 * get fresh properties. Use case and subgraph definitions are refreshed last. The codec profile
 * methods read and write through m_qwspFileManager under CurrentTableDefinition. They return an
 * error without touching data when no table definition is current.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.CodecDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.DeviceDesignerDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.MetaInfoDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.WorkspaceFileManagerNS;
using System.ComponentModel.Composition;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.OpenDSPDataProcessor;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
  //This class implements the QACTSessionManager
  partial class QACTSessionManager : IQACTSessionManager
  {
    #region "QSMIWDSPConfigurator methods"

    /// <summary>
    /// Gives ERROR_CODEC_FILE_NOT_FOUND when there is no codec file, or the device-info query's own
    /// code if that query fails. Any early return skips the definition refresh at the end.
    /// wdspDevID_changed maps an old device ID to its new ID and may be null. Device properties for
    /// a changed ID are carried from the old entry to the new device.
    /// </summary>
    public QSM_RESULT SetAllWdspConfiguratorData(
      Dictionary<uint, string> wdspDev_ID_name,
      Dictionary<uint, byte[]> wdspDev_ID_ucSgtInfo,
      Dictionary<uint, string> wdspUsecase_ID_Name,
      Dictionary<uint, string> wdspSgt_ID_Name,
      Dictionary<uint, uint> wdspDevID_changed)
    {
      IACDBFileManager l_fileManager = null;
      // Only the first file whose category is CODEC is used; any later codec files in the list are
      // never touched by this method.
      foreach (IACDBFileManager fileManager in m_qwspFileManager.ACDBFileManagerList)
      {
        if (fileManager.FileInfo.FileType == FILE_CATEGORY.CODEC)
        {
          l_fileManager = fileManager;
          break;
        }
      }

      if (l_fileManager == null)
      {
        return QSM_RESULT.ERROR_CODEC_FILE_NOT_FOUND;
      }
      QSM_RESULT l_sessionManagerReturnStatus = QSM_RESULT.SUCCESS;

      List<WDSPDeviceProperties> l_devList;
      QSMResult l_acdbRetValue = m_qwspFileManager.GetAllWdspDeviceInfo(out l_devList);
      if (l_acdbRetValue.Code != QSM_RESULT.SUCCESS)
      {
        return l_acdbRetValue.Code;
      }

      // Snapshot of the stored use case/subgraph info per device, taken before anything is
      // changed. Dictionary.Add throws if the stored list holds two devices with the same
      // DeviceId.
      Dictionary<uint, UseCaseSgtInfo> l_oldDevList_ucSgtInfo = new Dictionary<uint, UseCaseSgtInfo>();
      foreach (WDSPDeviceProperties l_dev in l_devList)
      {
        UseCaseSgtInfo l_ucSgtInfo = l_dev.GetDeviceUseCaseSGTInfo();
        l_oldDevList_ucSgtInfo.Add(l_dev.DeviceId, l_ucSgtInfo);
      }

      // Convert wdspDev_ID_ucSgtInfo byte[] parameter into UseCaseSgtInfo object mapped by device ID.
      Dictionary<uint, UseCaseSgtInfo> l_newDevList_ucSgtInfo = new Dictionary<uint, UseCaseSgtInfo>();
      foreach (uint l_devID in wdspDev_ID_ucSgtInfo.Keys)
      {
        byte[] l_ucSgtValue = null;
        if (wdspDev_ID_ucSgtInfo.TryGetValue(l_devID, out l_ucSgtValue))
        {
          UseCaseSgtInfo l_newUcSgtInfo = new UseCaseSgtInfo(l_ucSgtValue);
          l_newDevList_ucSgtInfo.Add(l_devID, l_newUcSgtInfo);
        }
      }

      // Keyed by the new device ID from wdspDevID_changed, so the second loop can hand a device's
      // subgraph combinations to the device that replaces it.
      Dictionary<uint, DeviceSgtCombinationsInfo> l_newDevSGTCombinationInfo = new Dictionary<uint, DeviceSgtCombinationsInfo>();

      // Runs before additions. For example, with change map {5 → 7}, device 5's combinations are
      // saved under 7 here, before device 5's properties may be removed below. Later, new device 7
      // picks them up.
      foreach (uint l_devID in l_oldDevList_ucSgtInfo.Keys)
      {
        if (wdspDevID_changed != null && wdspDevID_changed.ContainsKey(l_devID))
        {
          WDSPDeviceProperties l_wdspDevProp = l_devList.Find(x => x.DeviceId == l_devID);
          uint l_newDeviveID = wdspDevID_changed[l_devID];
          // Dictionary.Add throws if two old IDs in the change map point to the same new ID.
          l_newDevSGTCombinationInfo.Add(l_newDeviveID, l_wdspDevProp.GetDeviceSgtCombinationsInfo());
        }

        if (l_newDevList_ucSgtInfo.Keys.Contains(l_devID) == false)
        {
          // All device Subgraphs and usecase combination were removed. 
          // 1. remove the subgraph connections for each of the subgraph and usecase combination in this device.
          // 2. remove the subgraph properties for each of the subgraph and usecase combination in this device.
          // 3. remove the device properties for this device. this will automatically delete usecase and sgt properties
          // which are HW specific.

          uint[] l_deviceIdArray = new uint[1] { l_devID };
          PrimaryIndices l_devPrimaryIndice = new PrimaryIndices(l_deviceIdArray);

          // Any result other than ERROR_DATA_NOT_FOUND, including other errors, leads to a removal
          // attempt. Only a failed removal ends the method. Table 35 is handled the same way next.
          // Both are cleared before the device properties go.
          l_sessionManagerReturnStatus = l_fileManager.DoesCalDataExist(34u, l_devPrimaryIndice);
          if (l_sessionManagerReturnStatus != QSM_RESULT.ERROR_DATA_NOT_FOUND)
          {
            l_sessionManagerReturnStatus = l_fileManager.RemoveCalData(34u, l_devPrimaryIndice);
            if (l_sessionManagerReturnStatus != QSM_RESULT.SUCCESS)
            {
              return l_sessionManagerReturnStatus;
            }
          }

          l_sessionManagerReturnStatus = l_fileManager.DoesCalDataExist(35u, l_devPrimaryIndice);
          if (l_sessionManagerReturnStatus != QSM_RESULT.ERROR_DATA_NOT_FOUND)
          {
            l_sessionManagerReturnStatus = l_fileManager.RemoveCalData(35u, l_devPrimaryIndice);
            if (l_sessionManagerReturnStatus != QSM_RESULT.SUCCESS)
            {
              return l_sessionManagerReturnStatus;
            }
          }

          // Device properties are removed only after both tables are cleared for this device, so
          // the tables keep no rows for a device that no longer exists.
          l_sessionManagerReturnStatus = l_fileManager.RemoveWDSPDeviceProperties(l_devID);
          if (l_sessionManagerReturnStatus != QSM_RESULT.SUCCESS)
          {
            return l_sessionManagerReturnStatus;
          }
        }
      }

      // Every device in the new set is either updated in place or created. Entries in
      // wdspDev_ID_name for devices not in wdspDev_ID_ucSgtInfo are not read.
      foreach (uint l_devID in l_newDevList_ucSgtInfo.Keys)
      {
        if (l_oldDevList_ucSgtInfo.Keys.Contains(l_devID))
        {
          // Update only the Use case and SGT properties.
          // Since for an existing device Id in WDSP device configurator (HW device configurator)
          // We need not overwrite the Device Id specific properties.
          foreach (WDSPDeviceProperties l_dev in l_devList)
          {
            if (l_dev.DeviceId == l_devID)
            {
              UseCaseSgtInfo l_newUcSgtInfo = l_newDevList_ucSgtInfo[l_devID];
              // Must run before SetPropertyData below. It compares the old info from the snapshot
              // with the new info to find the use case/subgraph pairs whose connection rows must
              // go.
              RemoveConnectionDataForDeletedUcSgtCombinations(l_devID, l_oldDevList_ucSgtInfo[l_devID], l_newUcSgtInfo);
              l_dev.SetPropertyData(ResourcesLibrary.WDSPDevicePropertyPIDs.USECASE_SGT_INFO, l_newUcSgtInfo);
              break;
            }
          }
        }
        else
        {
          // This means that new 'Device' has been added. Add all the device specific properties.
          string l_deviceName = wdspDev_ID_name[l_devID];
          WDSPDeviceProperties l_wdspDevProp = new WDSPDeviceProperties(l_devID);

          DeviceName l_devName = new DeviceName(l_deviceName);
          if (!l_wdspDevProp.AddPropertyData(ResourcesLibrary.WDSPDevicePropertyPIDs.DEVICE_NAME, l_devName))
          {
            return QSM_RESULT.ERROR_UNKNOWN;
          }

          if (!l_wdspDevProp.AddPropertyData(ResourcesLibrary.WDSPDevicePropertyPIDs.USECASE_SGT_INFO, l_newDevList_ucSgtInfo[l_devID]))
          {
            return QSM_RESULT.ERROR_UNKNOWN;
          }

          DeviceSgtCombinationsInfo l_newDevSgtCombInfo = null;

          // A device counts as the replacement of another only if its ID appears as a value in the
          // change map. It then reuses the combinations captured in the first loop under that ID.
          if (wdspDevID_changed != null && wdspDevID_changed.ContainsValue(l_devID))
          {
            l_newDevSgtCombInfo = l_newDevSGTCombinationInfo[l_devID];
          }

          // A plain new device starts with an empty combinations map rather than no property at
          // all.
          if (l_newDevSgtCombInfo == null)
          {
            l_newDevSgtCombInfo = new DeviceSgtCombinationsInfo(new Dictionary<uint, List<KeyValuePair<uint, uint>>>());
          }

          if (!l_wdspDevProp.AddPropertyData(ResourcesLibrary.WDSPDevicePropertyPIDs.DEVICE_SGT_COMBINATIONS_INFO, l_newDevSgtCombInfo))
          {
            return QSM_RESULT.ERROR_UNKNOWN;
          }

          l_fileManager.AddWDSDeviceProperties(l_wdspDevProp);
        }
      }

      // Definitions are refreshed only once every device has been processed without an early
      // return.
      m_definitionsManager.RefreshUsecaseDefinitions(wdspUsecase_ID_Name);
      m_definitionsManager.RefreshSubgraphDefinitions(wdspSgt_ID_Name);

      // Reaches here only as SUCCESS, because every non-success assignment above is followed by a
      // return.
      return l_sessionManagerReturnStatus;
    }

    /// <summary>
    /// Finds every use case/subgraph pair that is in the old info but not in the new. It then
    /// deletes the matching rows for this device from table 34 (the subgraph property table) and
    /// table 35 (the subgraph port table). It returns nothing, and does nothing when no pair was
    /// dropped or the framework ID property is missing.
    /// </summary>
    private void RemoveConnectionDataForDeletedUcSgtCombinations(uint devID, UseCaseSgtInfo oldUcSgtInfo, UseCaseSgtInfo newUcSgtInfo)
    {
      // Whether Use case is deleted or Sub-Graph is deleted, either way all its connection properties needs to be removed.
      List<List<uint>> l_ucSgtCombToRemove = new List<List<uint>>();
      // Example: old {uc1: {s1, s2}, uc2: {s3}} and new {uc1: {s1}} give the pairs [uc1, s2] and
      // [uc2, s3]. A use case missing from the new info contributes all of its subgraphs.
      foreach (KeyValuePair<uint, Dictionary<uint, List<KeyValuePair<uint, uint>>>> l_oldUcSgtInfoKeyValuePair in oldUcSgtInfo.Data)
      {
        uint l_oldUcID = l_oldUcSgtInfoKeyValuePair.Key;

        // l_oldUcSgtInfoKeyValuePair.Value contains the subgraphs mapped for this usecase.
        Dictionary<uint, List<KeyValuePair<uint, uint>>> l_oldSgtPortInfo = l_oldUcSgtInfoKeyValuePair.Value;
        if (newUcSgtInfo.Data.ContainsKey(l_oldUcID) == false)
        {
          // This whole use case ID was deleted from the new device Info. So put all SGT combinations into the
          // combination to remove list.
          foreach (uint l_sgtId in l_oldSgtPortInfo.Keys)
          {
            List<uint> l_ucSgtPair = new List<uint>();
            l_ucSgtPair.Add(l_oldUcID);
            l_ucSgtPair.Add(l_sgtId);
            l_ucSgtCombToRemove.Add(l_ucSgtPair);
          }
        }
        else
        {
          Dictionary<uint, List<KeyValuePair<uint, uint>>> l_newSgtPortInfo;
          if (newUcSgtInfo.Data.TryGetValue(l_oldUcID, out l_newSgtPortInfo))
          {
            // Go through each of the subgraph Id. For each subgraph Id check whether that subgraphID exists in the
            // new subgraph - port info mapping. If not then add it to the combination to remove list.
            foreach (uint l_oldSgtID in l_oldSgtPortInfo.Keys)
            {
              if (l_newSgtPortInfo.ContainsKey(l_oldSgtID) == false)
              {
                // Subgraph ID got deleted
                List<uint> l_ucSgtPair = new List<uint>();
                l_ucSgtPair.Add(l_oldUcID);
                l_ucSgtPair.Add(l_oldSgtID);
                l_ucSgtCombToRemove.Add(l_ucSgtPair);
              }
            }
          }
        }
      }

      // The framework IDs read next supply the module, instance and parameter indices of every row
      // removed below.
      if (l_ucSgtCombToRemove.Count > 0)
      {
        PropertyData l_frameworkPropData;
        GetCodecGlobalProperty(ResourcesLibrary.WDSPGlobalPropertyPIDs.SUPPORTED_FWK_IDS, out l_frameworkPropData);
        if (l_frameworkPropData != null)
        {
          uint l_moduleMid = ((WDSPFrameworkIDs)(l_frameworkPropData)).MID_FWK;
          uint l_modeuleInstanceIid = ((WDSPFrameworkIDs)(l_frameworkPropData)).IID_FWK;
          uint l_modulePidCon = ((WDSPFrameworkIDs)(l_frameworkPropData)).PID_FWK_Con;

          // First get the HW DeviceID's primary indice
          uint[] l_deviceIdArray = new uint[1] { devID };
          PrimaryIndices l_devPrimaryIndice = new PrimaryIndices(l_deviceIdArray);
          List<TableDefinition> l_TableDefinitionList = null;
          // The table list is fetched without checking the result. First() further down throws if
          // no definition has the wanted table ID.
          GetTableDefinitions(out l_TableDefinitionList);

          // We know that subgraph connection table will have secondary indices only of 
          // device = X and Use case = uc1 and subgraph = sgt1
          // First get the list of all secondary indice for device = Muteped device . THis will contain entire data.
          // In this list get only those Secondary indice whose Use case id = uc1 and Subgraph id = sgt1
          TableDefinition l_SgtPropTableDef = null;
          Func<TableDefinition, bool> getUCSGTPropTable = null;
          List<SecondaryIndices> l_sgtPropSecondaryIndiceList = null;
          uint l_subGrphPropTableID = 34u;
          // Only secondary indices under this device's primary index are scanned. If the lookup
          // fails, table 34 is skipped and table 35 is still processed.
          QSMResult l_retVal = GetSecondaryIndicesList(l_subGrphPropTableID, l_devPrimaryIndice, out l_sgtPropSecondaryIndiceList);
          if (l_retVal.Code == QSM_RESULT.SUCCESS)
          {
            l_SgtPropTableDef = l_TableDefinitionList.Where(getUCSGTPropTable = X => X.TableID == l_subGrphPropTableID).First();
            bool l_IncludeInfoInIndices;
            int l_ucIndex;
            // Positions of the use case and subgraph values inside each secondary index list come
            // from the table definition, not from fixed offsets.
            l_SgtPropTableDef.GetIndexSequence(TABLE_INDEX.USECASE, out l_IncludeInfoInIndices, out l_ucIndex);
            int l_sgtIndex;
            l_SgtPropTableDef.GetIndexSequence(TABLE_INDEX.SUBGRAPH, out l_IncludeInfoInIndices, out l_sgtIndex);
            foreach (List<uint> l_ucSgtToDelete in l_ucSgtCombToRemove)
            {
              uint l_ucIDToDelete = l_ucSgtToDelete[0];
              uint l_sgtIDToDelete = l_ucSgtToDelete[1];

              foreach (SecondaryIndices l_secIndice in l_sgtPropSecondaryIndiceList)
              {
                // A row matches only when both its use case and its subgraph equal the pair being
                // deleted. One pair can match several rows, and each match is removed on its own.
                if (l_secIndice.IdxValueList[l_ucIndex] == l_ucIDToDelete &&
                    l_secIndice.IdxValueList[l_sgtIndex] == l_sgtIDToDelete)
                {
                  Dictionary<TABLE_INDEX, uint> l_indicesList = new Dictionary<TABLE_INDEX, uint>();
                  l_indicesList.Add(TABLE_INDEX.DEVICE, devID);
                  l_indicesList.Add(TABLE_INDEX.USECASE, l_ucIDToDelete);
                  l_indicesList.Add(TABLE_INDEX.SUBGRAPH, l_sgtIDToDelete);
                  l_indicesList.Add(TABLE_INDEX.MODULE, l_moduleMid);
                  l_indicesList.Add(TABLE_INDEX.INSTANCE, l_modeuleInstanceIid);
                  l_indicesList.Add(TABLE_INDEX.PARAM, l_modulePidCon);
                  Indices l_sgtPropIndices = new Indices(l_indicesList);
                  // Removal goes through the workspace manager with fully built indices: device,
                  // use case, subgraph and the framework module/instance/param.
                  m_qwspFileManager.RemoveCalData(l_subGrphPropTableID, l_sgtPropIndices);
                }
              }
            }

          }

          // Now for subgraph port connections
          TableDefinition l_SgtPortPropTableDef = null;
          Func<TableDefinition, bool> getUCSGTPortPropTable = null;
          List<SecondaryIndices> l_sgtPortPropSecondaryIndiceList = null;
          uint l_subGrphPortPropTableID = 35u;
          // Port connections join a source subgraph to a destination subgraph. A row is removed
          // when either end is a deleted subgraph under the same use case.
          l_retVal = GetSecondaryIndicesList(l_subGrphPortPropTableID, l_devPrimaryIndice, out l_sgtPortPropSecondaryIndiceList);
          if (l_retVal.Code == QSM_RESULT.SUCCESS)
          {
            l_SgtPortPropTableDef = l_TableDefinitionList.Where(getUCSGTPortPropTable = X => X.TableID == l_subGrphPortPropTableID).First();
            bool l_IncludeInfoInIndices;
            int l_ucIndex;
            l_SgtPortPropTableDef.GetIndexSequence(TABLE_INDEX.USECASE, out l_IncludeInfoInIndices, out l_ucIndex);

            int l_sgtSrcIndex;
            l_SgtPortPropTableDef.GetIndexSequence(TABLE_INDEX.SUBGRAPH_SRC, out l_IncludeInfoInIndices, out l_sgtSrcIndex);

            int l_sgtDestIndex;
            l_SgtPortPropTableDef.GetIndexSequence(TABLE_INDEX.SUBGRAPH_DEST, out l_IncludeInfoInIndices, out l_sgtDestIndex);

            foreach (List<uint> l_ucSgtToDelete in l_ucSgtCombToRemove)
            {
              uint l_ucIDToDelete = l_ucSgtToDelete[0];
              uint l_sgtIDToDelete = l_ucSgtToDelete[1];

              foreach (SecondaryIndices l_secIndice in l_sgtPortPropSecondaryIndiceList)
              {
                uint l_matchedSgtValue = 0;
                uint l_unMatchedSgtValue = 0;
                bool l_setDataToRemove = false;
                // If the deleted subgraph is the source, the destination value is read from fixed
                // position 2 of the index list. The else-if below handles the deleted subgraph as
                // destination, with the source read from position 1. A row whose source and
                // destination are both the deleted subgraph takes the first branch.
                if (l_secIndice.IdxValueList[l_ucIndex] == l_ucIDToDelete &&
                    l_secIndice.IdxValueList[l_sgtSrcIndex] == l_sgtIDToDelete)
                {
                  l_matchedSgtValue = l_sgtIDToDelete;
                  l_unMatchedSgtValue = l_secIndice.IdxValueList[2];
                  l_setDataToRemove = true;
                }
                else if (l_secIndice.IdxValueList[l_ucIndex] == l_ucIDToDelete &&
                    l_secIndice.IdxValueList[l_sgtDestIndex] == l_sgtIDToDelete)
                {
                  l_matchedSgtValue = l_secIndice.IdxValueList[1];
                  l_unMatchedSgtValue = l_sgtIDToDelete;
                  l_setDataToRemove = true;
                }
                if (l_setDataToRemove)
                {
                  Dictionary<TABLE_INDEX, uint> l_indicesList = new Dictionary<TABLE_INDEX, uint>();
                  l_indicesList.Add(TABLE_INDEX.DEVICE, devID);
                  l_indicesList.Add(TABLE_INDEX.USECASE, l_ucIDToDelete);
                  // Whatever the branch, the matched source/destination values are written into
                  // the SUBGRAPH_SRC and SUBGRAPH_DEST slots of the index map that is removed.
                  l_indicesList.Add(TABLE_INDEX.SUBGRAPH_SRC, l_matchedSgtValue);
                  l_indicesList.Add(TABLE_INDEX.SUBGRAPH_DEST, l_unMatchedSgtValue);
                  l_indicesList.Add(TABLE_INDEX.MODULE, l_moduleMid);
                  l_indicesList.Add(TABLE_INDEX.INSTANCE, l_modeuleInstanceIid);
                  l_indicesList.Add(TABLE_INDEX.PARAM, l_modulePidCon);
                  Indices l_srcSgtPortPairIndices = new Indices(l_indicesList);
                  m_qwspFileManager.RemoveCalData(l_subGrphPortPropTableID, l_srcSgtPortPairIndices);
                }
              }
            }

          }
        }

      }
    }

    /// <summary>
    /// Builds one CodecProfile per (primary, secondary) index pair of the current table. Each
    /// profile carries the codec name, the merged indices and the raw data. The enumerator is null
    /// on every error return.
    /// </summary>
    public QSM_RESULT GetAllCodecInfo(out IEnumerator<CodecProfile> codecProfileEnumerator)
    {
      if (CurrentTableDefinition != null)
      {
        codecProfileEnumerator = null;

        Dictionary<uint, string> l_codecIdNameMap = new Dictionary<uint, string>();
        List<CodecProfile> l_codecProfileList = new List<CodecProfile>();

        List<CodecProperties> l_codecPropList;
        QSMResult l_retVal = m_qwspFileManager.GetAllCodecInfo(out l_codecPropList);
        if (l_retVal.Code != QSM_RESULT.SUCCESS)
        {
          l_retVal.LogError(l_retVal.Code, "Failed to return all device info");
          return l_retVal.Code;
        }

        foreach (CodecProperties l_codecProp in l_codecPropList)
        {
          // Maps codec ID to name so each table row can be labelled. Add throws if two codec
          // entries share an ID.
          l_codecIdNameMap.Add(l_codecProp.CodecId, l_codecProp.GetCodecName());
        }

        List<PrimaryIndices> l_primaryIndicesLst = m_qwspFileManager.GetPrimaryIndicesList(CurrentTableDefinition.TableID, ref l_retVal);

        if (l_retVal.Code != QSM_RESULT.SUCCESS)
        {
          l_retVal.LogError(l_retVal.Code, "Unable to get the Indice Information from Table");
          return l_retVal.Code;
        }

        if (l_primaryIndicesLst.Count > 0)
        {
          List<SecondaryIndices> l_secondaryIndicesLst;

          foreach (PrimaryIndices l_primaryIndice in l_primaryIndicesLst)
          {
            // A primary index whose secondary lookup fails is skipped silently. A failed GetData,
            // by contrast, aborts the whole listing.
            if (GetSecondaryIndicesList(CurrentTableDefinition.TableID, l_primaryIndice, out l_secondaryIndicesLst).Code == QSM_RESULT.SUCCESS)
            {
              foreach (SecondaryIndices l_secundaryIndice in l_secondaryIndicesLst)
              {
                byte[] l_codecData;
                l_retVal = GetData(CurrentTableDefinition.TableID, l_primaryIndice, l_secundaryIndice, out l_codecData);

                if (l_retVal.Code != QSM_RESULT.SUCCESS)
                {
                  l_retVal.LogError(l_retVal.Code, "Unable to Queqy the Data for Primary Indices = " + l_primaryIndice.ToString());
                  return l_retVal.Code;
                }

                Indices l_cmbIdc;
                // Primary and secondary indices are merged so the codec ID can be read by index
                // kind rather than by position.
                CurrentTableDefinition.MergePrimaryAndSecondaryToIndices(
                    l_primaryIndice, l_secundaryIndice,
                    out l_cmbIdc);

                uint l_codecID = l_cmbIdc.IndicesList[TABLE_INDEX.CODEC_PATH];
                // The indexer throws if a table row refers to a codec ID with no codec entry, so
                // every codec ID in the table needs a name.
                string l_codecName = l_codecIdNameMap[l_codecID];
                CodecProfile l_codecProfile = new CodecProfile(l_codecName, l_cmbIdc, l_codecData);
                l_codecProfileList.Add(l_codecProfile);
              }
            }
          }
        }
        if (l_codecPropList == null && l_primaryIndicesLst.Count == 0)
        {
          return QSM_RESULT.ERROR_INDICES_NOT_FOUND;
        }
        // The enumerator walks a freshly built list, so later changes to the file do not change
        // what it yields.
        codecProfileEnumerator = l_codecProfileList.GetEnumerator();
        return QSM_RESULT.SUCCESS;
      }
      codecProfileEnumerator = null;
      return QSM_RESULT.ERROR_INDICES_NOT_FOUND;
    }

    /// <summary>
    /// Writes a new codec profile. It registers the codec's name only when no secondary indices
    /// exist yet under the profile's primary index, treating such a profile as a new codec. It
    /// returns ERROR_UNKNOWN when no table definition is current.
    /// </summary>
    public QSM_RESULT AddCodecData(CodecProfile codecProfile)
    {
      if (CurrentTableDefinition != null)
      {
        // Splitting must come first: it fills codecProfile.Indices.PrimaryIndices, which the
        // lookup below uses.
        QSM_RESULT result = codecProfile.Indices.SplitIndicesToPrimaryAndSecondary(CurrentTableDefinition);

        if (result != QSM_RESULT.SUCCESS)
        {
          return result;
        }
        List<SecondaryIndices> temp;
        if (GetSecondaryIndicesList(CurrentTableDefinition.TableID, codecProfile.Indices.PrimaryIndices, out temp).Code == QSM_RESULT.SUCCESS)
        {
          // If the lookup itself fails, no codec properties are created, but the data is still
          // written below.
          if (temp == null || temp.Count == 0)
          {
            CodecProperties properties = new CodecProperties(codecProfile.ProfilePID);
            properties.AddCodecName(codecProfile.Name);
            m_qwspFileManager.AddCodecInfo(properties);

            // The name database is refreshed right after the codec entry is added, so the new name
            // is known before the data write.
            m_qwspFileManager.RefreshCodecPathPropertiesNameDB();
          }
        }
        // Same write as in SetCodecData, except this passes true as the last argument where
        // SetCodecData passes false.
        QSMResult result2 = m_qwspFileManager.SetCalData(CurrentTableDefinition.TableID, codecProfile.Indices, codecProfile.ProfilePayload, true);

        return result2.Code;
      }
      return QSM_RESULT.ERROR_UNKNOWN;

    }

    /// <summary>
    /// Updates an existing codec profile. The codec entry for ProfilePID must already exist, and
    /// its name is replaced with the profile's name. A missing entry or a failed rename gives
    /// ERROR_UNKNOWN without writing any data. Unlike AddCodecData, this does not split the
    /// profile's indices first.
    /// </summary>
    public QSM_RESULT SetCodecData(CodecProfile codecProfile)
    {
      if (CurrentTableDefinition != null)
      {
        CodecProperties properties;
        if (m_qwspFileManager.GetCodecInfo(codecProfile.ProfilePID, out properties).Code == QSM_RESULT.SUCCESS)
        {
          if (!properties.SetCodecName(codecProfile.Name))
          {
            return QSM_RESULT.ERROR_UNKNOWN;
          }
        }
        else
        {
          return QSM_RESULT.ERROR_UNKNOWN;
        }

        // Refreshed after the rename and before the write, matching the order in AddCodecData.
        m_qwspFileManager.RefreshCodecPathPropertiesNameDB();
        QSMResult result = m_qwspFileManager.SetCalData(CurrentTableDefinition.TableID, codecProfile.Indices, codecProfile.ProfilePayload, false);

        return result.Code;
      }
      return QSM_RESULT.ERROR_UNKNOWN;
    }

    #endregion "QSMIWDSPConfigurator methods"
  }
}
