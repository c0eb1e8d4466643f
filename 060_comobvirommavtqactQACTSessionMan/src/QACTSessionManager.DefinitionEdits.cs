/*
 * Forwards codec DSP, WMDB, definition-editing and property operations from the session manager's
 * interfaces to two collaborators: m_qwspFileManager handles workspace, calibration and per-file
 * ACDB data, and m_definitionsManager handles module, topology, parameter and area definitions.
 * Most definition methods wrap the manager's QSM_RESULT in a fresh QSMResult, while file
 * operations pass the file manager's result through. Bulk reads walk a table's primary indices,
 * then each primary's secondary indices, and merge every pair into a full Indices through the
 * table definition before fetching its payload. Property edits loop over ACDBFileManagerMap,
 * filter by file category and apply the change to each device or file. Replacing or removing a
 * module also patches the custom topology XML kept in the audio sequence info.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using System.ComponentModel.Composition;
using System.Linq;

using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.WorkspaceFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.CodecDataProcessor;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    internal partial class QACTSessionManager : IACDBDataValidator,
                                 IModuleDiscoveryDataProcessor,
                                 IQACTSessionManager,
                                 IACDBDataProcessor,
                                 IAMDBDataProcessor,
                                 IBatchcopyDataProcessor,
                                 ICodecDataProcessor,
                                 IConversionWizardDataProcessor,
                                 IDefinitionsProvider,
                                 IDeviceDesignerDataProcessor,
                                 System.IDisposable,
                                 IWHSDeviceDesignerDataProcessor,
                                 IDiffMergeDataProcessor,
                                 IMetaInfoDataProcessor,
                                 IOpenDSPDataProcessor,
                                 ISystemDefaultDataProcessor,
                                 IWHSDataProcessor
    {
        #region ICodecDataProcessor implemenation

        /// <summary>
        /// Deletes the codec DSP data for the provided codec Profile.
        /// </summary>
        /// <returns>Result code indicating the success or format of failure.</returns>
        #region ICodecDataProcessor Member

        public QSM_RESULT DeleteCodecData(CodecProfile codecProfile)
        {
            // Deleting a codec profile requires a current table definition, because the profile's
            // indices are interpreted against it; without one nothing is touched and ERROR_UNKNOWN
            // is returned.
            if (this.CurrentTableDefinition != null)
            {
                // Splits the profile's full indices into primary and secondary parts for the
                // current table. The PrimaryIndices and SecondaryIndices read below come from
                // codecProfile.Indices after this call, so it must run first.
                QSM_RESULT result = codecProfile.Indices.SplitIndicesToPrimaryAndSecondary(
                    this.CurrentTableDefinition);

                // A split failure is returned unchanged, before any codec info or calibration data
                // is removed.
                if (result != QSM_RESULT.SUCCESS)
                {
                    return result;
                }
                // IF the secondardy indices list has only one index count , then delete CodecInfo
                List<SecondaryIndices> secondaryIndicesList;
                // Codec info for the profile is deleted only when this profile's secondary indices
                // are the sole entry under its primary indices. Example: if primary P has
                // secondaries [S1] and the profile holds S1, the codec info goes; with [S1, S2] it
                // stays. If the lookup fails, this step is skipped.
                if (GetSecondaryIndicesList(CurrentTableDefinition.TableID, codecProfile.Indices.PrimaryIndices, out secondaryIndicesList).Code == QSM_RESULT.SUCCESS &&
                    secondaryIndicesList != null
                    && secondaryIndicesList.Count == 1
                    && secondaryIndicesList[0].Equals(codecProfile.Indices.SecondaryIndices) )
                {
                        // If codec info removal fails, the method stops before removing
                        // calibration data and reports ERROR_UNKNOWN instead of the file manager's
                        // own code.
                        if (m_qwspFileManager.DeleteCodecInfo(codecProfile.ProfilePID).Code != QSM_RESULT.SUCCESS)
                    {
                        return QSM_RESULT.ERROR_UNKNOWN ; 
                }

                }

                // The refresh runs whether or not codec info was deleted, and it runs before the
                // calibration entry is removed.
                m_qwspFileManager.RefreshCodecPathPropertiesNameDB();
                // Removes the calibration entry for the profile's full indices. The code of this
                // removal is the method's result.
                QSMResult retResult = this.m_qwspFileManager.RemoveCalData(this.CurrentTableDefinition.TableID,
                        codecProfile.Indices);
                return retResult.Code;

            }
            else
            {
                return QSM_RESULT.ERROR_UNKNOWN;
            }
        }

        /// <summary>
        /// Callers get uint.MaxValue as a sentinel when no current table definition exists, so they
        /// should compare against it before using the ID.
        /// </summary>
        public uint GetCodecProfileTableId()
        {
            if (this.CurrentTableDefinition != null)
            {
                return this.CurrentTableDefinition.TableID;
            }
            // uint.MaxValue is returned only when CurrentTableDefinition is null.
            return uint.MaxValue;
        }

        /// <summary>
        /// Reads the global propery based on the property ID.
        /// </summary>
        public QSM_RESULT GetGlobalPropertyData(uint propertyId, out byte[] globalPropertyData)
        {
            // Only the result code is surfaced. The rest of the file manager's QSMResult is
            // dropped, as it also is in the setter below.
            return m_qwspFileManager.GetGlobalPropertyData( propertyId, out globalPropertyData ).Code ;
        }

        /// <summary>
        /// Modifiled the global property base on the property ID.
        /// </summary>
        public QSM_RESULT SetGlobalPropertyData(uint propertyId, byte[] globalPropertyData)
        {
            return m_qwspFileManager.SetGlobalPropertyData(propertyId, globalPropertyData).Code ;
        }

        /// <summary>
        /// Get All the CDSP Data
        /// </summary>
        /// <param name="tableId"></param>
        /// <param name="cDSPDataEnumerator"></param>
        /// <returns></returns>
        public QSM_RESULT GetAllIndicesData(uint tableId,out IEnumerator<CDSPData> cDSPDataEnumerator)
        {
            // Collects logged errors while pairs are read, but only its code after the primary
            // lookup decides an early return.
            QSMResult result = new QSMResult();
            cDSPDataEnumerator = null;

            List<CDSPData> dspList = new List<CDSPData>();
            // Passing result by ref lets the file manager report a failed primary-index lookup
            // through result.Code.
            List<PrimaryIndices> listOfPrimaryIndices = this.m_qwspFileManager.GetPrimaryIndicesList(tableId, ref result );
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                result.LogError(result.Code, "Unable to get the Indice Information from Table ID = " + ConverterUtils.ConvertIDUInt32ToStr(tableId));
                return result.Code;
            }

            // An empty primary list yields ERROR_INDICES_NOT_FOUND instead of SUCCESS with an
            // empty enumerator.
            if (listOfPrimaryIndices.Count > 0)
            {

                foreach (PrimaryIndices primaryIndice in listOfPrimaryIndices)
                {
                    List<SecondaryIndices> listOfSecondaryIndices;
                    // A primary whose secondary lookup fails is skipped without logging, and the
                    // loop moves on to the next primary.
                    if (GetSecondaryIndicesList(tableId, primaryIndice, out listOfSecondaryIndices).Code == QSM_RESULT.SUCCESS)
                    {
                        foreach (SecondaryIndices secondaryIndice in listOfSecondaryIndices)
                        {


                            byte[] data;

                            TableDefinition tableDef = null;
                            // The table definition is fetched again for every pair, always with
                            // the same tableId, and is used only to merge the pair.
                            QSM_RESULT tableResult = this.m_definitionsManager.GetTableDefinition(tableId, out tableDef);

                            if (tableResult == QSM_RESULT.SUCCESS && tableDef != null)
                            {

                                Indices indicesPair;
                                // Builds the full Indices for one primary/secondary pair. That
                                // full key is what calibration reads and CDSPData entries use.
                                tableResult = tableDef.MergePrimaryAndSecondaryToIndices(primaryIndice, secondaryIndice, out indicesPair);

                                if (tableResult == QSM_RESULT.SUCCESS)
                                {

                                    // A failed read drops the pair without logging, so the
                                    // enumerator can hold fewer entries than there are pairs.
                                    QSMResult qresult = this.m_qwspFileManager.GetCalData(tableId, indicesPair, out data);

                                    if (qresult.Code == QSM_RESULT.SUCCESS)
                                    {
                                        dspList.Add(new CDSPData(indicesPair, data));
                                    }
                                }
                                else
                                {
                                    // The pair is logged and skipped, and iteration continues.
                                    result.LogError(tableResult, "Unable to understand the indices as per table definition. Table ID: " + tableId);
                                }
                            }
                            else
                            {
                                // A missing table definition is logged for this pair, and the loop
                                // still continues with the remaining pairs.
                                result.LogError(tableResult, "Could not get Table Definition for Table ID: " + tableId);
                            }

                        }
                    }
                }
                // Returns SUCCESS once at least one primary existed, even if every pair was
                // skipped. The enumerator then runs over whatever was collected.
                cDSPDataEnumerator = dspList.GetEnumerator();
                return QSM_RESULT.SUCCESS;
            }
            return QSM_RESULT.ERROR_INDICES_NOT_FOUND;
        }

        /// <summary>
        /// Add the CDSP Data
        /// </summary>
        /// <param name="tableId"></param>
        /// <param name="codecDspData"></param>
        /// <returns></returns>
        public QSM_RESULT AddCodecDSPData(uint tableId, CDSPData codecDspData)
        {
            // The data's indices must include a DEVICE entry, since that ID chooses the ACDB file
            // that receives the data.
            uint deviceId = codecDspData.Indices.IndicesList[TABLE_INDEX.DEVICE];
            List<DeviceProperties> lstdeviceProp;
            // The return code is not checked. The list is searched directly.
            GetAllDeviceInfo(out lstdeviceProp);

            // Find returns the first device with a matching ID, or null when the ID is unknown.
            DeviceProperties dev = lstdeviceProp.Find(delegate(DeviceProperties device) { return device.DeviceId == deviceId; });

            if (dev == null)
            {
                // An unknown device ID yields ERROR_UNKNOWN, and nothing is written.
                return QSM_RESULT.ERROR_UNKNOWN;
            }


            IACDBFileManager iacdbFileManager;
            // Resolves the ACDB file manager that owns this device. Adding writes into that
            // device's file, while SetCodecDSPData below writes through the workspace file
            // manager.
            QSM_RESULT result = this.GetACDBFileManger(dev, out iacdbFileManager);
            if (result != QSM_RESULT.SUCCESS)
            {
                return result;
            }

            // The add path passes true as the last argument, where the set path passes false.
            // AddWMDBData and SetWMDBData follow the same pattern.
            return iacdbFileManager.SetCalData(tableId,
                                                    codecDspData.Indices,
                                                    codecDspData.Payload,
                                                    true);

        }

        public QSM_RESULT SetCodecDSPData(uint tableId, CDSPData codecDspData)
        {
            // The set path goes through the workspace file manager with false as the last
            // argument.
            return this.m_qwspFileManager.SetCalData(tableId,
                                                        codecDspData.Indices,
                                                        codecDspData.Payload,
                                                        false).Code;
        }

        /// <summary>
        /// Deletes a DSP data for given indices and table IDs
        /// </summary>
        /// <param name="tableId"></param>
        /// <param name="indices"></param>
        /// <returns></returns>
        public QSM_RESULT DeleteCodecDSPData(uint tableId, Indices indices)
        {
            // Removes the entry for the full indices through the workspace file manager and
            // returns only the result code.
            return this.m_qwspFileManager.RemoveCalData(tableId, indices).Code;
        }

        /// <summary>
        /// Appends any new indices that need to be appended to the def file
        /// </summary>
        /// <param name="indexListXmlNode">XmlNode array containing the child indexList nodes</param>
        /// <returns></returns>
        public QSM_RESULT AppendCodecIndexDefitions(XmlNode indexListXmlNode)
        {
            // Hands the index list node to the definitions manager, which decides which indices
            // are appended.
            return m_definitionsManager.AppendCDSPIndexDefintions(indexListXmlNode);
        }
        #endregion // ICodecDataProcessor Members

        #endregion // ICodecDataProcessor Member


        #region IModuleDiscoveryDataProcessor Implementation
        public IModuleDiscoveryDataProcessor ModuleDiscoveryDataProcessorHandle
        {
            // Returns this same session manager, so discovery calls reach the methods implemented
            // on this class.
            get { return this; }
        }
        #endregion



        #region IWMDBSupport Implementation
        /// <summary>
        /// Support is defined as a readable table definition for WDSP_DYNAMIC_MODULEINFO_TABLE_ID.
        /// isSupported stays false on any failure, and the lookup result is returned as-is so
        /// callers can see why.
        /// </summary>
        public QSMResult IsWMDBSupported(out bool isSupported)
        {
            isSupported = false;
            TableDefinition tableDefinition;
           QSMResult result = GetTableDefinition(WDSP_DYNAMIC_MODULEINFO_TABLE_ID, out tableDefinition);

            if (result.Code == QSM_RESULT.SUCCESS && tableDefinition != null)
            {
                isSupported = true;
            }

            return result;
        }

        public QSMResult GetAllWMDBData(out Dictionary<Indices, byte[]> indicesToPayloadMap)
        {
            QSMResult result = new QSMResult();

            // Every read and write in the WMDB methods targets this one table.
            uint tableId = WDSP_DYNAMIC_MODULEINFO_TABLE_ID;
            TableDefinition tableDefinition;
            result = GetTableDefinition(tableId, out tableDefinition);

            if (result.Code == QSM_RESULT.SUCCESS)
            {
                // The same result object is passed by ref, so a failed primary lookup overwrites
                // the success from the table definition lookup.
                List<PrimaryIndices> listOfPrimIndices = m_qwspFileManager.GetPrimaryIndicesList(tableId, ref result);

                if (result.Code != QSM_RESULT.SUCCESS)
                {
                    result.LogError(result.Code, "Unable to get the Primary Indice Information from Table with ID = " + ConverterUtils.ConvertIDUInt32ToStr(WDSP_DYNAMIC_MODULEINFO_TABLE_ID));
                    // On either early failure the out map is null, not empty.
                    indicesToPayloadMap = null;
                    return result;
                }

                // The map is created only after both lookups succeed. Without primary indices the
                // method returns an empty map and the lookup's result.
                indicesToPayloadMap = new Dictionary<Indices, byte[]>();

                if (listOfPrimIndices.Count > 0)
                {
                    foreach (PrimaryIndices primIndex in listOfPrimIndices)
                    {
                        List<SecondaryIndices> listOfSecIndices;
                        // A primary whose secondary lookup fails contributes nothing, and no error
                        // is logged.
                        if (GetSecondaryIndicesList(tableId, primIndex, out listOfSecIndices).Code == QSM_RESULT.SUCCESS)
                        {
                            foreach (SecondaryIndices secIndex in listOfSecIndices)
                            {
                                byte[] payload;

                                // Unlike GetAllIndicesData, one failed read aborts the whole
                                // method. The caller then gets the failing result and a partially
                                // filled map.
                                result = GetData(tableId, primIndex, secIndex, out payload);
                                if (result.Code != QSM_RESULT.SUCCESS)
                                {
                                    result.LogError(result.Code, "Unable to Queqy the Data for Primary Indices = " + primIndex.ToString());
                                    return result;
                                }

                                Indices indices;
                                // Merges the pair into the full key for the map, using the
                                // definition already fetched for this table.
                                tableDefinition.MergePrimaryAndSecondaryToIndices(primIndex, secIndex, out indices);

                                // If two pairs merge to Indices that compare equal, Dictionary.Add
                                // throws ArgumentException rather than overwriting.
                                indicesToPayloadMap.Add(indices, payload);
                            }
                        }
                    }
                }

                // result holds the last successful read, or the primary lookup's result when no
                // pair was read.
                return result;
            }
            else
            {
                indicesToPayloadMap = null;
                return result;
            }
        }
        public QSMResult AddWMDBData(Indices indices, byte[] payload)
        {
            // Add variant: flag true, the same as AddCodecDSPData.
            return m_qwspFileManager.SetCalData(WDSP_DYNAMIC_MODULEINFO_TABLE_ID, indices, payload, true);
        }

        public QSMResult SetWMDBData(Indices indices, byte[] payload)
        {
            // Set variant: flag false on the same table.
            return m_qwspFileManager.SetCalData(WDSP_DYNAMIC_MODULEINFO_TABLE_ID, indices, payload, false);
        }

		public QSMResult DeleteWMDBData(Indices indices)
        {
            // Deletes the entry with these full indices from the WMDB table.
            return m_qwspFileManager.RemoveCalData(WDSP_DYNAMIC_MODULEINFO_TABLE_ID, indices);
        }

        #endregion



		/// <summary>
		/// The result code comes only from the definitions manager. The custom topology updates
		/// below do not change the returned code.
		/// </summary>
		public QSMResult RemoveUnsupportedModules(DSP_TYPE dspType ,List<uint> unsupportedModuleList)
		{
            QSMResult result = new QSMResult();
			result.Code = m_definitionsManager.RemoveUnsupportedModules(dspType, unsupportedModuleList);

            // Every listed module is stripped from the custom topologies, even if removing it from
            // the definitions failed. Passing null selects removal instead of replacement.
            foreach(uint unsupportedModuleID in unsupportedModuleList) {
                this.UpdateCustomTopDefInGlobalPropertyForModule (unsupportedModuleID, null); 
            }			

			return result;
		}

		/// <summary>
		/// Replaces the module in the definitions first, then swaps its block in each custom
		/// topology for newModXmlDef. Only the first step's code is returned.
		/// </summary>
		public QSMResult ReplaceModule(DSP_TYPE dspType, uint oldMID, XmlNode newModXmlDef)
		{
            QSMResult result = new QSMResult();
            result.Code = m_definitionsManager.ReplaceModule(dspType, oldMID, newModXmlDef);
            this.UpdateCustomTopDefInGlobalPropertyForModule(oldMID, newModXmlDef);

			return result;
		}

		public QSMResult CreateCodecAcdbFileInstance()
		{


			// Creation and removal of the codec ACDB file instance are handled entirely by the
			// workspace file manager, and its result is passed through.
			return m_qwspFileManager.CreateCodecAcdbFileInstance();
		}
		public QSMResult RemoveCodecAcdbFileInstance()
		{


			return m_qwspFileManager.RemoveCodecAcdbFileInstance();
		}

		public QSMResult AddTable(ACDBFileManagerNS.FILE_CATEGORY fileCategory, uint tblID)
		{

			// Tables are added per file category. The file manager decides which files of that
			// category are affected.
			return m_qwspFileManager.AddTable(fileCategory, tblID);
		}

		public QSMResult RemoveTable(ACDBFileManagerNS.FILE_CATEGORY fileCategory, uint tblID)
		{

			// Mirrors AddTable, removing the table ID from files of the given category.
			return m_qwspFileManager.RemoveTable(fileCategory, tblID);
		}
		public QSMResult AddModule(DSP_TYPE dspType, XmlNode newModXmlDef) 
		{ 

			QSMResult result = new QSMResult();
			// Calls the same definitions-manager overload as AddModuleDefinition below, so the two
			// methods behave the same.
			result.Code = m_definitionsManager.AddModule(dspType, newModXmlDef); 
			return result;
		}

		public QSMResult AddChunk(ACDBFileManagerNS.FILE_CATEGORY fileCategory, ulong chunkId)
		{
			// Chunk IDs are 64-bit here, unlike the 32-bit table IDs.
			return m_qwspFileManager.AddChunk(fileCategory, chunkId);
		}

		public QSMResult AddModuleDefinition(DSP_TYPE dspType, XmlNode newModXmlDef)
		{
			QSMResult result = new QSMResult();
			// Same call as AddModule with an XmlNode.
			result.Code = m_definitionsManager.AddModule(dspType, newModXmlDef);
			return result;
		}

		public QSMResult UpdateTopologyVersion(Dictionary<uint, uint> topID_version_map)
		{
			QSMResult result = new QSMResult();
			// The map pairs each topology ID with the version to set.
			result.Code = m_definitionsManager.UpdateTopologyVersion(topID_version_map);
			return result;
		}



		public QSMResult AddNewTopology(XmlNode newModXmlDef,AREA areaType)
		{
			QSMResult result = new QSMResult();
			// The area type is handed to the definitions manager with the topology XML.
			result.Code = m_definitionsManager.AddNewTopology(newModXmlDef,areaType);
			return result;
		}

        public QSMResult RemoveWdspInfoFromWorkspace()
		{
		  // Delegates to the workspace file manager and passes its result through.
		  return	m_qwspFileManager.RemoveWdspInfoFromWorkspace();
		}

		public QSMResult RemoveTopology(Dictionary<uint, uint> topID_version_map)
		{
			QSMResult result = new QSMResult();
			// Takes the same topology ID to version map shape as UpdateTopologyVersion.
			result.Code = m_definitionsManager.RemoveTopology(topID_version_map);
			return result;
		}
		public QSMResult RemoveABViewIDInTopologies()
		{
			QSMResult result = new QSMResult();
			// Operates on all topologies. No identifiers are passed in.
			result.Code = m_definitionsManager.RemoveABViewIDInTopologies();
			return result;
		}
		public QSMResult AddAreaDefinition(XmlNode newareaXmlDef)
		{
			QSMResult result = new QSMResult();
			// Wraps the definitions manager's code in a new QSMResult.
			result.Code = m_definitionsManager.AddAreaDefinition(newareaXmlDef);
			return result;
		}
		public QSMResult AddParamDefinition(DSP_TYPE dspType, XmlNode newParamXmlDef)
		{
			QSMResult result = new QSMResult();
			// The XML describes a parameter definition and is added under the given DSP type.
			result.Code = m_definitionsManager.AddParameterDefinition(dspType, newParamXmlDef);
			return result;
		}
		public QSMResult ReplaceParamDefinition(DSP_TYPE dspType, XmlNode newParamXmlDef)
		{
			QSMResult result = new QSMResult();
			// Replacing uses the same XML shape as adding.
			result.Code = m_definitionsManager.ReplaceParameterDefinition(dspType, newParamXmlDef);
			return result;
		}
		public QSMResult RemoveParamDefinition(DSP_TYPE dspType, uint interfaceID)
		{
			QSMResult result = new QSMResult();
			// Parameters are removed by interface ID, not by XML.
			result.Code = m_definitionsManager.RemoveParameterDefinition(dspType, interfaceID);
			return result;
		}

        #region IAMDBDataProcessor Implementation

        /// <summary>
        /// Adds the property to every device in every AUDIOVOICE file. result.Code holds the last
        /// device's outcome, and earlier failures are only logged. Example: with three devices
        /// where the second fails and the third succeeds, the code is SUCCESS and one error is
        /// logged.
        /// </summary>
        public QSMResult AddANewDevicePropertyADSP(uint devPrptPID, byte[] payload)
        {
            QSMResult result = new QSMResult();
            List<qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.DeviceProperties> lstdeviceProp;

            foreach (IACDBFileManager iacdbFileManager in m_qwspFileManager.ACDBFileManagerMap.Values)
            {
                if (iacdbFileManager.FileInfo.FileType == qact.QACTSessionManagerNS.ACDBFileManagerNS.FILE_CATEGORY.AUDIOVOICE)
                {
                    // Reset for each file, so a file that leaves the out list unset is skipped
                    // instead of reusing the previous file's devices.
                    lstdeviceProp = null;
                    iacdbFileManager.GetAllDeviceInfo(out lstdeviceProp);
                    if (lstdeviceProp != null)
                    {
                        foreach (qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.DeviceProperties devProperties in lstdeviceProp)
                        {
                            uint devId = devProperties.DeviceId;
                            result.Code = iacdbFileManager.AddDeviceProperty(devId, devPrptPID, payload);
                            if (result.Code != QSM_RESULT.SUCCESS)
                            {
                                result.LogError(result.Code, "Failed to add wdsp device property for PID: " + devPrptPID.ToString("X8"));
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same traversal as the add method. The final code reflects only the last device
        /// attempted.
        /// </summary>
        public QSMResult RemoveDevicePropertyADSP(uint devPrptPID)
        {
            QSMResult result = new QSMResult();
            List<qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.DeviceProperties> lstdeviceProp;

            foreach (IACDBFileManager iacdbFileManager in m_qwspFileManager.ACDBFileManagerMap.Values)
            {
                if (iacdbFileManager.FileInfo.FileType == qact.QACTSessionManagerNS.ACDBFileManagerNS.FILE_CATEGORY.AUDIOVOICE)
                {
                    lstdeviceProp = null;
                    iacdbFileManager.GetAllDeviceInfo(out lstdeviceProp);
                    if (lstdeviceProp != null)
                    {
                        foreach (qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.DeviceProperties devProperties in lstdeviceProp)
                        {
                            uint devId = devProperties.DeviceId;
                            result.Code = iacdbFileManager.RemoveDeviceProperty(devId, devPrptPID);
                            if (result.Code != QSM_RESULT.SUCCESS)
                            {
                                result.LogError(result.Code, "Failed to remove wdsp device property for PID: " + devPrptPID.ToString("X8"));
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Copy the New Global Property and add to CodecFile
        /// This will be called when adding a global property for WDSP
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>
        public QSMResult AddANewGlobalPropertyWDSP(uint pID, byte[] payload)
        {
            // If no CODEC file is present, the default-constructed result is returned.
            QSMResult result = new QSMResult();

            foreach (IACDBFileManager iacdbFileManager in m_qwspFileManager.ACDBFileManagerMap.Values)
            {
                // Only CODEC-category files receive global properties, whereas the device property
                // methods target AUDIOVOICE files.
                if (iacdbFileManager.FileInfo.FileType == qact.QACTSessionManagerNS.ACDBFileManagerNS.FILE_CATEGORY.CODEC )
                    {
                        // Each CODEC file overwrites result.Code, so a later success masks an
                        // earlier failure that was only logged.
                        result.Code = iacdbFileManager.AddWDSPGlobalProperty(pID, payload);
                        if (result.Code != QSM_RESULT.SUCCESS)
                        {
                            result.LogError(result.Code, "Failed to add wdsp global property for PID: " + pID.ToString("X8"));
                        }
                    }
                }
            return result;
        }

        public void SetDevPropertiesDefWDSP(XmlNode defNode)
        {
            // Only forwards the definition node. No result is reported.
            m_qwspFileManager.SetDevicePropertiesDefWDSP( defNode );
        }

        public void SetGlobalPropertiesDefWDSP(XmlNode defNode)
        {
            // Same as the device variant: the node is forwarded and nothing is returned.
            m_qwspFileManager.SetGlobalPropertiesDefWDSP(defNode);
        }

#endregion


        #region IDefinitionsProvider Implementation

        public QSMResult UpdateModuleVersion(DSP_TYPE dSP_TYPE, uint oldMID, XmlNode newModXmlDef,bool updateTopDef)
        {
            QSMResult result = new QSMResult(); 
            // updateTopDef is passed through, so the definitions manager decides whether topology
            // definitions are updated along with the module.
            result.Code = this.m_definitionsManager.UpdateModuleVersion(dSP_TYPE , oldMID , newModXmlDef , updateTopDef );
            return result;
        }



        public QSMResult UpdateModuleName(DSP_TYPE dSP_TYPE, uint mID, string moduleName)
        {
             QSMResult result = new QSMResult();
            // Renames the module with the given ID within the DSP type's definitions.
            result.Code = this.m_definitionsManager.UpdateModuleName(dSP_TYPE, mID, moduleName);
            return result;
        }

        public QSMResult AddModule(DSP_TYPE dspType, IModuleDefinition newModuleDef)
        {
            QSMResult result = new QSMResult();
            // This overload takes a parsed IModuleDefinition instead of XML.
            result.Code = this.m_definitionsManager.AddModule(dspType, newModuleDef);
            return result;
        }

        

        public QSMResult DeprecateTopology(DSP_TYPE dspType, uint topologyID)
        {
            QSMResult result = new QSMResult();
            // Deprecates the topology in the definitions without removing it.
            result.Code = this.m_definitionsManager.DeprecateTopology(dspType, topologyID);
            return result;
        }

        public QSMResult DeprecateModule(DSP_TYPE dspType, uint moduleID)
        {
            QSMResult result = new QSMResult();
            // Marks the module deprecated for the DSP type.
            result.Code = this.m_definitionsManager.DeprecateModule(dspType, moduleID);
            return result;
        }

        public QSMResult DeprecateParameter(DSP_TYPE dspType, uint interfaceID, Dictionary<uint, List<uint>> pidVersionDeprecationMap = null)
        {
            QSMResult result = new QSMResult();
            // pidVersionDeprecationMap is optional. Null is forwarded as-is to the definitions
            // manager.
            result.Code = this.m_definitionsManager.DeprecateParameter(dspType, interfaceID, pidVersionDeprecationMap);
            return result;
        }

        public QSMResult GetAnyTableDefinition(AcdbVersionInfo versionInfo, out TableDefinitions tDefList)
        {
            QSMResult result = new QSMResult();
            // Fills tDefList from the definitions manager for the given version info.
            m_definitionsManager.GetAnyTableDefinitions(versionInfo, out tDefList);
            return result;
        }

        public QSMResult AddInstanceIDtoAreaDefinitions()
        {
            QSMResult result = new QSMResult();
            // Acts on all area definitions. No arguments are needed.
            result.Code = this.m_definitionsManager.AddInstanceIDtoAreaDefinitions();
            return result;
        }

        #endregion
        
        public QSMResult GetParamDefinitionObject(DSP_TYPE dspType, uint pid, out IParamDefinition paramDef)
        {
            QSMResult result = new QSMResult();

            // The definitions manager's QSMResult replaces the one created above.
            result = m_definitionsManager.GetInterfaceDefObject(dspType, pid, out paramDef);

            return result;
        }

        /// <summary>
        /// Returns false only when the audio sequence info cannot be read, and true otherwise, even
        /// when no custom topology contained the module. A non-null newModXmlDef replaces the
        /// block, and null removes it.
        /// </summary>
        private bool UpdateCustomTopDefInGlobalPropertyForModule(uint mID, XmlNode newModXmlDef)
        {

            XmlNode customTopDefNode = null;
            QSMResult retResult = GetAudioSequenceInfo(out customTopDefNode);
            if (retResult.Code != QSM_RESULT.SUCCESS)
            {
                return false;
            }
            bool customTopDefUpdated = false;

            // Block IDs are matched as strings, so this conversion must produce the same text form
            // as the ID attributes in the custom topology XML.
            string mIDAsString = ConverterUtils.ConvertIDUInt32ToStr(mID);

            // Each child of the sequence info's first child is treated as one custom topology.
            foreach (XmlNode customTopDef in customTopDefNode.FirstChild)
            {// one custom top
			
                // A non-null match means this custom topology contains the module, so it needs a
                // replace or a remove.
                XmlNode targetModInIIDFields = customTopDef.SelectSingleNode(ConverterUtils.GetXmlPath("Block", "ID", mIDAsString));

                if (targetModInIIDFields != null)
                {
                    if (newModXmlDef != null)
                    {
                            int ind = 0;
                            foreach (XmlNode oNode in customTopDef)
                            {
						// Walks the topology's children to find the node whose ID attribute
						// matches, so it can be replaced in place.
						if (mIDAsString.Equals(oNode.Attributes["ID"].Value))
						{
					{
                        // ImportNode makes a deep copy in the topology's owner document, because
                        // XmlDocument refuses nodes from another document. Inserting after the old
                        // node before removing it keeps the block's position.
                        customTopDef.InsertAfter(customTopDef.OwnerDocument.ImportNode(newModXmlDef, true), oNode);
                        customTopDef.RemoveChild(oNode);
                        customTopDefUpdated = true;
						}
						// Stops after the first child with a matching ID, so at most one block per
						// topology is replaced.
						break;
                        }
                        ++ind;
                        }
						
                    }
                    else
                    {
                        // A null definition removes the block matched by the XPath query.
                        customTopDef.RemoveChild(targetModInIIDFields);
                        customTopDefUpdated = true;
                    }

                }
            }

            // The sequence info is written back only when at least one topology changed, which
            // avoids a needless write.
            if (customTopDefUpdated)
            {
                SetAudioSequenceInfo(customTopDefNode);
            }
            return true;


        }

		   public QSMResult AppendModuleToTopologyDefinition(uint topologyId, IModuleDefinition addedModDef, UInt16? instanceId)
		   {
			   QSMResult result = new QSMResult();

			   // instanceId is nullable and is forwarded unchanged, so null reaches the
			   // definitions manager as-is.
			   result = m_definitionsManager.AddModuleToAreaAndTopologyList(topologyId, addedModDef, instanceId);

			   return result;
		   }

		   public QSMResult ReplaceTopologyIdInAreaTopologyList(uint existingTopId, uint newTopId)
		   {
			QSMResult result = new QSMResult();

			   // Replaces references to existingTopId with newTopId in the area topology lists.
			   result = m_definitionsManager.ReplaceTopIdInAreaTopologyList(existingTopId, newTopId);

			   return result;
			   
			
		   }

		   public QSMResult AppendModuleToBlockList(DSP_TYPE dspType, ACTION_TYPE actionType, IModuleDefinition moduleInfoList)
		   {
			   QSMResult result = new QSMResult();

			   // actionType is passed through, so the same call can serve different block-list
			   // edits.
			   result = m_definitionsManager.UpdateModuleDefinition (dspType ,actionType ,moduleInfoList);
       
			   return result;
		   }
		   public QSMResult AppendNewTopologyInAreaTopoList(uint referenceTopId, uint newTopId, IModuleDefinition newModuleDef, uint existingModId)
		   {
			   QSMResult result = new QSMResult();

			   // The new topology is added with reference to referenceTopId, together with the new
			   // module definition and an existing module ID.
			   result = m_definitionsManager.AppendNewTopologyInAreaTopoList(referenceTopId, newTopId, newModuleDef, existingModId);

			   return result;
		   }

		   public QSMResult ReplaceTopologyNameInAreaTopologyList(uint TopologyId, string newTopologyName)
		   {
			   QSMResult result = new QSMResult();

			   // Only the name changes. The topology ID stays the same.
			   result = m_definitionsManager.ReplaceTopNameInAreaTopologyList(TopologyId, newTopologyName);

			   return result;
		   }

		   ///<summary>
		   /// Checks if a property is set that affects the device that is currently set. 
		   ///If so, change it to None device.
		   ///</summary>
		   public bool TryResetCodecProfileInDevInfo(DeviceProperties devProperties)
		   {
			   // Reads a uint at byte offset 4 of DEVICE_CMN_INFO and, for the two listed values,
			   // zeroes bytes 4 to 7 of DEVICE_SPEC_INFO. Example: common payload bytes 4 to 7 of
			   // 50 2A 01 00 read as 0x12A50 on a little-endian machine, so spec bytes 4 to 7
			   // become 00 00 00 00. Both payloads need at least 8 bytes, or BitConverter and
			   // BlockCopy throw ArgumentException.
			   bool isCodecProfileReset = false;
			   uint encoderId = 0;
			   byte[] EcnSetupIndPayload = null;
			   PropertyData ecnSetupInd = devProperties.GetPropertyData(ResourcesLibrary.ACDBV3DevicePropertyPIDS.DEVICE_CMN_INFO);
			   EcnSetupIndPayload = ecnSetupInd.GeneratePayload();
			   if (EcnSetupIndPayload != null)
			   {
				   encoderId = System.BitConverter.ToUInt32(EcnSetupIndPayload, 4);
			   }

			   int destAddress = -1;
			   // Only these two values set an offset. Any other value, including the default 0
			   // when the payload is null, leaves the device unchanged.
			   switch (encoderId)
			   {
				   case 0x12A50:
				   case 0x12A52:
					   destAddress = 4;
					   break;
				   default:
					   break;
			   }

			   if (destAddress != -1)
			   {
				   byte[] EcnSetupOrigPayload = null;
				   PropertyData ecnSetupOrig = devProperties.GetPropertyData(ResourcesLibrary.ACDBV3DevicePropertyPIDS.DEVICE_SPEC_INFO);
				   EcnSetupOrigPayload = ecnSetupOrig.GeneratePayload();
				   if (EcnSetupOrigPayload != null)
				   {
					   uint zeroArray = 0;
					   // BitConverter.GetBytes of a uint gives 4 bytes, so exactly 4 bytes are
					   // overwritten at destAddress.
					   byte[] copyPayload = System.BitConverter.GetBytes(zeroArray);
					   System.Buffer.BlockCopy(copyPayload, 0, EcnSetupOrigPayload, destAddress, copyPayload.Length);
					   // Stores the modified bytes back on devProperties as a new
					   // GenericPropertyData. The return value reports whether this happened.
					   devProperties.SetPropertyData(ResourcesLibrary.ACDBV3DevicePropertyPIDS.DEVICE_SPEC_INFO, new GenericPropertyData(EcnSetupOrigPayload));
					   isCodecProfileReset = true;
				   }
			   }
			   return isCodecProfileReset;
		   }

		   /// <summary>
		   /// Applies the per-device reset to every device in each AUDIOVOICE file. Per-device
		   /// outcomes are ignored, and success is always logged.
		   /// </summary>
		   public QSMResult TryResetCodecProfileInDevInfo()
		   {
			   QSMResult result = new QSMResult();
			   List<qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.DeviceProperties> lstdeviceProp;
			   foreach (IACDBFileManager iacdbFileManager in m_qwspFileManager.ACDBFileManagerMap.Values)
			   {
				   if (iacdbFileManager.FileInfo.FileType == qact.QACTSessionManagerNS.ACDBFileManagerNS.FILE_CATEGORY.AUDIOVOICE)
				   {
					   // Reset for each file, so a file that leaves the list unset is skipped.
					   lstdeviceProp = null;
					   iacdbFileManager.GetAllDeviceInfo(out lstdeviceProp);
					   if (lstdeviceProp != null)
					   {
						   foreach (qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.DeviceProperties devProperties in lstdeviceProp)
						   {
							   TryResetCodecProfileInDevInfo(devProperties);

						   }
					   }
				   }
			   }
			   result.LogSuccess();
			   return result;
		   }


		   public QSMResult AddNewProcID(uint procID, string procName)
		   {
			   // Returns the definitions manager's QSMResult directly rather than wrapping a code.
			   return m_definitionsManager.AddNewProcID(procID, procName);
		   }

        /// <summary>
        /// Builds a skeleton definition for one DSP type. Example for a type named X: &lt;X
        /// MajorRevision="1" MinorRevision="0"&gt;&lt;BLOCK_LIST /&gt;&lt;INTERFACE_LIST
        /// /&gt;&lt;/X&gt;, imported as that type's definitions.
        /// </summary>
        public QSMResult InitializeEmptyDefinitions(DSP_TYPE dspType)
        {
            System.Xml.Linq.XElement tempNode = new XElement(dspType.ToString());
            tempNode.Add(new XAttribute("MajorRevision", 1));
            tempNode.Add(new XAttribute("MinorRevision", 0));

            tempNode.Add(new XElement("BLOCK_LIST"));
            tempNode.Add(new XElement("INTERFACE_LIST"));

            XmlDocument xmlDoc = new XmlDocument();
            // Round-trips the LINQ element through an XmlDocument because ImportxDSPInfo takes an
            // XmlNode.
            xmlDoc.LoadXml(tempNode.ToString());
            // XElement.ToString emits no XML declaration, so FirstChild is the root element built
            // above.
            XmlNode xDSPInfo = xmlDoc.FirstChild;

            QSMResult retResult = new QSMResult();
            if (this.m_definitionsManager.ImportxDSPInfo(dspType, xDSPInfo) == QSM_RESULT.SUCCESS)
            {
                retResult.LogSuccess();
            }
            else
            {
                // Any import failure is reported as ERROR_UNKNOWN, and the definitions manager's
                // own code is lost.
                retResult.LogError(QSM_RESULT.ERROR_UNKNOWN, "Unable to Import the Defintions");
            }

            return retResult;
        }

		   public QSMResult SetAreaDefinitionXml(XmlNode areaXmlNode)
		   {
			QSMResult result = new QSMResult();
			// Sets the area definition from the given XML through the definitions manager.
			result.Code = m_definitionsManager.SetAreaDefinitionXml(areaXmlNode);
			return result;

		   }

		   public QSMResult RemoveAreaDefinition(string areaName)
		   {
			QSMResult result = new QSMResult();
			// Areas are removed by name, not by ID.
			result.Code = m_definitionsManager.RemoveAreaDefinition(areaName);
			return result;
		   }

        public QSMResult IsADSP_MDW_Supported()
        {
            // Support is decided by the workspace file manager, and its result is passed through.
            return m_qwspFileManager.IsADSP_MDW_Supported();
        }
    }
}
