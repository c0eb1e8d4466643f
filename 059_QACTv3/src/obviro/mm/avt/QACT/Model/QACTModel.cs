/*
 * Connects the codec plugin host's data requests to the QACT session manager. Each method converts
 * plugin-side values (profiles, indices, property data, device definitions) into session-manager
 * types through CodecPluginHostUtility, calls the matching session-manager operation, converts any
 * result back, and reduces the status code to a bool. Codec profile and codec PP payload reads and
 * writes go through the model's own GetData and SetData. Every other operation calls
 * m_qactSessionManager directly, so that field must be assigned before any of these methods runs.
 * Enumeration results are rebuilt into fresh lists before they are handed out. The virtual members
 * return fixed defaults that derived models may override: failure for custom CVD edits, false for
 * online WHS updates, and an error for calibration views.
 */
using System.Collections.Generic;
using obviro.mm.avt.QACT.Controller;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using System;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.Enums;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.CodecDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.SystemDefaultDataManagerNS;
using obviro.mm.avt.UtilityLib;
using CPI = obviro.mm.avt.CodecPlugin;
using QSM_Interfaces = com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;
using ACDBFileManagerNS = com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;



namespace obviro.mm.avt.QACT.Model
{
    public abstract partial class QACTModel:QACT_v3.CodecPluginHost.ICodecPluginDataProcessor
    {
        #region MemberVariables
        protected const string ModelLogTag = "QACTModel";
        private XmlNode m_codecDataTypesXmlNode;
        private XmlNode m_codecInterfaceListXmlNode;
        private XmlNode m_codecBlockListXmlNode;
        /// <summary>
        /// Session manager behind every bridge method and behind the SessionManager property.
        /// Nearly every member dereferences it without a null check.
        /// </summary>
        protected IQACTSessionManager m_qactSessionManager;
        protected obviro.mm.avt.CodecPluginHost.QACTCodecPluginHost m_codecPluginHost;
        protected MODELMODE m_mode;

        protected PluginBatchCopyManager m_pluginBatchCopyManager;
        #endregion

        /// <summary>
        /// Adding and removing CVD combinations is left to the derived model that edits them (the
        /// offline model); the others report a failure. newlyAddedModule tells the implementation
        /// whether the combination came from a module just added.
        /// </summary>
        internal virtual QACTRESULT AddDataForNewCVDCombination(QSM_Interfaces.ACDBDataProcessor.CustomCVDCombination newCombination, bool newlyAddedModule)
        {
            // All three CVD members return the same failure built by CustomCVDNotSupported. An
            // override replaces the whole behaviour, not just the message.
            return CustomCVDNotSupported();
        }
        internal virtual QACTRESULT RemoveDataForCVDCombination(QSM_Interfaces.ACDBDataProcessor.CustomCVDCombination newCombination)
        {
            return CustomCVDNotSupported();
        }
        internal virtual QACTRESULT SetCustomCVDData(QSM_Interfaces.ACDBDataProcessor.CustomCVDCombinationsList newCombinationList)
        {
            return CustomCVDNotSupported();
        }
        private static QACTRESULT CustomCVDNotSupported()
        {
            // A new QACTRESULT is built on each call, so callers never share or mutate one result
            // object.
            QACTRESULT result = new QACTRESULT();
            result.SetResult(RESULT.FAILURE, "Custom CVD data can be edited offline only.");
            return result;
        }

        #region Qact_V3 Ported interfaces

        #region Codec
        public virtual bool AddCodecData(obviro.mm.avt.CodecPlugin.CodecProfile codecProfile)
        {
            
            // Only QSM_RESULT.SUCCESS maps to true. Every other status code becomes false and its
            // detail is dropped.
            QSM_RESULT qsmResult = m_qactSessionManager.AddCodecData(CodecPluginHostUtility.GetQSMCodecProfile(codecProfile));
            if (qsmResult == QSM_RESULT.SUCCESS)
                return true;
            return false;
        }
        public virtual bool DeleteCodecData(obviro.mm.avt.CodecPlugin.CodecProfile codecProfile)
        {
            QSM_RESULT qsmResult = m_qactSessionManager.DeleteCodecData(CodecPluginHostUtility.GetQSMCodecProfile(codecProfile));
            if (qsmResult == QSM_RESULT.SUCCESS)
                return true;
            return false;
        }

        public virtual bool GetAllCodecInfo(out System.Collections.Generic.IEnumerator<obviro.mm.avt.CodecPlugin.CodecProfile> codecProfileEnumerator)
        {
            // The session manager yields its own CodecProfile objects. Each one is rebuilt as a
            // plugin profile together with its payload.
            System.Collections.Generic.IEnumerator<CodecProfile> codecProfileIEnumerator = null;
            if (m_qactSessionManager.GetAllCodecInfo(out codecProfileIEnumerator) == QSM_RESULT.SUCCESS)
            {
                List<obviro.mm.avt.CodecPlugin.CodecProfile> codecDataList = new List<obviro.mm.avt.CodecPlugin.CodecProfile>();
                while (codecProfileIEnumerator.MoveNext())
                {
                    CodecProfile codec = codecProfileIEnumerator.Current;
                    byte[] payload;
                    // The payload is read per profile from the table whose id the session manager
                    // reports for codec profiles, keyed by that profile's indices.
                    GetData(m_qactSessionManager.GetCodecProfileTableId(), codec.Indices, out payload, true);
                    // The plugin profile keeps the session profile's name, converts its indices to
                    // plugin indices, and carries the payload just read.
                    obviro.mm.avt.CodecPlugin.CodecProfile codecPluginProfile = new obviro.mm.avt.CodecPlugin.CodecProfile(codec.Name, CodecPluginHostUtility.GetCodecPluginIndices(codec.Indices), payload);
                    codecDataList.Add(codecPluginProfile);
                }
                // The returned enumerator walks the new list, not the session manager's
                // enumerator. On failure the out value is null, so callers must test the bool
                // before using it.
                codecProfileEnumerator = codecDataList.GetEnumerator();
                return true;
            }
            codecProfileEnumerator = null;
            return false;
        }
        public virtual byte[] GetCodecData(obviro.mm.avt.CodecPlugin.CodecProfile codecProfile)
        {
            // A null profile returns null without touching the session manager.
            if (codecProfile != null)
            {
                byte[] payload;
                GetData(m_qactSessionManager.GetCodecProfileTableId(), CodecPluginHostUtility.GetQSMIndices(codecProfile.Indices), out payload, true);
                return payload;
            }
            return null;
        }
        public virtual bool SetCodecData(obviro.mm.avt.CodecPlugin.CodecProfile codecProfile)
        {
            // Writes ProfilePayload at the profile's indices in the codec profile table. Success
            // is judged from QACTRESULT.Result rather than a QSM_RESULT.
            QACTRESULT qactResult = SetData(m_qactSessionManager.GetCodecProfileTableId(), CodecPluginHostUtility.GetQSMIndices(codecProfile.Indices), codecProfile.ProfilePayload, true);
            if (qactResult.Result == RESULT.SUCCESS)
                return true;
            return false;
        }
        #endregion

        #region GlobalProperty
        public bool GetGlobalPropertyData(uint globalPropertyId, out byte[] globalPropertyData)
        {
            // The out array is passed straight through, so on failure it holds whatever the
            // session manager left in it.
            QSM_RESULT qsmResult = m_qactSessionManager.GetGlobalPropertyData(globalPropertyId, out globalPropertyData);
            if (qsmResult == QSM_RESULT.SUCCESS)
                return true;
            return false;
        }
        public bool SetGlobalPropertyData(uint globalPropertyId, byte[] globalPropertyData)
        {
            QSM_RESULT qsmResult = m_qactSessionManager.SetGlobalPropertyData(globalPropertyId, globalPropertyData);
            if (qsmResult == QSM_RESULT.SUCCESS)
                return true;
            return false;
        }
        #endregion

        public bool GetAllExistingDevicesInfo(out IEnumerator<CPI.PluginBaseClasses.Definitions.DeviceDefinition> devicePropertiesEnumerator)
        {
            List<QSM_Interfaces.ACDBDataProcessor.DeviceProperties> devicePropertiesList;
            // This call returns a QSMResult object, so success is read from its Code property
            // rather than compared directly.
            QSMResult qsmResult = m_qactSessionManager.GetAllDeviceInfo(out devicePropertiesList);
            if (qsmResult.Code == QSM_RESULT.SUCCESS)
            {
                List<CPI.PluginBaseClasses.Definitions.DeviceDefinition> deviceDefinitionList = new List<CPI.PluginBaseClasses.Definitions.DeviceDefinition>();
                foreach (QSM_Interfaces.ACDBDataProcessor.DeviceProperties deviceProperty in devicePropertiesList)
                {
                    // Each DeviceProperties entry becomes one DeviceDefinition, in the session
                    // manager's order.
                    deviceDefinitionList.Add(CodecPluginHostUtility.GetDeviceDefinition(deviceProperty));
                }
                devicePropertiesEnumerator = deviceDefinitionList.GetEnumerator();
                return true;
            }
            devicePropertiesEnumerator = null;
            return false;
        }


        public bool GetAllExistingDataInTable(uint tableId, out IEnumerator<CPI.PluginBaseClasses.Definitions.CodecPPData> codecPPDataEnumerator)
        {
            // Fetches every indices/payload record stored in the given table, wrapped as CDSPData.
            System.Collections.Generic.IEnumerator<CDSPData> codecDspDataEnumerator = null;
            if (m_qactSessionManager.GetAllIndicesData(tableId, out codecDspDataEnumerator) == QSM_RESULT.SUCCESS)
            {
                List<CPI.PluginBaseClasses.Definitions.CodecPPData> ppDataList = new List<CPI.PluginBaseClasses.Definitions.CodecPPData>();
                while (codecDspDataEnumerator.MoveNext())
                {
                    CDSPData codecdspData = codecDspDataEnumerator.Current;
                    CPI.Indices idx = CodecPluginHostUtility.GetCodecPluginIndices(codecdspData.Indices);
                    CPI.PluginBaseClasses.Definitions.CodecPPData datablockData = new CPI.PluginBaseClasses.Definitions.CodecPPData(idx);
                    // The payload is copied into a new array of the same length (a 12-byte payload
                    // gives a new 12-byte array). Later changes to PayLoad therefore do not alter
                    // the session manager's buffer.
                    datablockData.PayLoad = new byte[codecdspData.Payload.Length];
                    Array.Copy(codecdspData.Payload, datablockData.PayLoad, datablockData.PayLoad.Length);
                    ppDataList.Add(datablockData);
                }
                codecPPDataEnumerator = ppDataList.GetEnumerator();
                return true;
            }
            codecPPDataEnumerator = null;
            return false;
        }
        public bool AddCodecPPData(uint tableId, CPI.PluginBaseClasses.Definitions.CodecPPData codecPPData)
        {
            // Adds a new record through AddCodecDSPData, whereas SetCodecPPData rewrites data
            // through the model's SetData.
            QSM_RESULT qsmResult = m_qactSessionManager.AddCodecDSPData(tableId, new CDSPData(CodecPluginHostUtility.GetQSMIndices(codecPPData.Indices),codecPPData.PayLoad));
            if (qsmResult == QSM_RESULT.SUCCESS)
                return true;
            return false;
        }
        public byte[] GetCodecPPData(uint tableId, CPI.Indices indices)
        {
            byte[] payload;
            // Returns null whenever GetData does not report SUCCESS, so null is the caller's
            // failure signal.
            QACTRESULT qactResult = GetData(tableId, CodecPluginHostUtility.GetQSMIndices(indices), out payload,true);
            if (qactResult.Result == RESULT.SUCCESS)
                return payload;
            return null;
        }
        public bool SetCodecPPData(uint tableId, CPI.PluginBaseClasses.Definitions.CodecPPData codecPPData)
        {
            QACTRESULT qactResult = SetData(tableId, CodecPluginHostUtility.GetQSMIndices(codecPPData.Indices), codecPPData.PayLoad,true);
            if (qactResult.Result == RESULT.SUCCESS)
                return true;
            return false;
        }
        public bool DeleteCodecPPData(uint tableId, CPI.Indices indices)
        {
            // Removes the record at the converted indices in the given table.
            QSM_RESULT qsmResult = m_qactSessionManager.DeleteCodecDSPData(tableId, CodecPluginHostUtility.GetQSMIndices(indices));
            if (qsmResult == QSM_RESULT.SUCCESS)
                return true;
            return false;
        }


        public bool GetCodecGlobalProperty(uint prptyId, out CPI.PropertyData prptyData)
        {
            QSM_Interfaces.ACDBDataProcessor.PropertyData g_Data;
            QSMResult qsmResult = m_qactSessionManager.GetCodecGlobalProperty(prptyId, out g_Data);

            // prptyData is converted only on success. On failure it is null.
            if (qsmResult.Code == QSM_RESULT.SUCCESS)
            {
                prptyData = CodecPluginHostUtility.GetCodecPluginPropertyData(g_Data);
                return true;
            }
            else
            {
                prptyData = null;
                return false;
            }
        }

        public bool GetWdspDevicesList(out List<uint> devicesList)
        {
            // The device id list comes straight from the session manager's out value, with no
            // conversion.
            QSMResult qsmResult = m_qactSessionManager.GetWdspDevicesList(out devicesList);
            if (qsmResult.Code == QSM_RESULT.SUCCESS)
            {
                return true;
            }
            return false;
        }
        public bool GetSupportedModulesList(out List<obviro.mm.avt.CodecPlugin.WDSPBlockInfo> moduleInfoList)
        {
            List<WDSPBlockInfo> blockList;
            QSMResult qsmResult = m_qactSessionManager.GetSupportedWDSPModulesList(out blockList);
            if (qsmResult.Code == QSM_RESULT.SUCCESS)
            {
                moduleInfoList = CodecPluginHostUtility.GetCodecPluginBlockInfo(blockList);
                return true;
            }
            else
            {
                // On failure this returns an empty list rather than null, so callers can iterate
                // it without checking.
                moduleInfoList = new List<CPI.WDSPBlockInfo>();
                return false;
            }
        }
        public bool SetCodecGlobalProperty(uint prptyId, CPI.PropertyData prptyData)
        {
            // The plugin property data is converted to the session manager's form before the
            // write.
            QSMResult result = m_qactSessionManager.SetCodecGlobalProperty(prptyId, CodecPluginHostUtility.GetQSMPropertyData(prptyData));
            if (result.Code == QSM_RESULT.SUCCESS)
            {
                return true;
            }
            return false;
        }


        #region Device Properties
        public bool GetCodecDeviceProperties(uint devId, uint prptyId, out CPI.PropertyData prptyData)
        {
            QSM_Interfaces.ACDBDataProcessor.PropertyData d_Data;
            // Reads one property, identified by property id, of one device, identified by device
            // id.
            QSMResult qsmResult = m_qactSessionManager.GetCodecDeviceProperty(devId, prptyId, out d_Data);

            if (qsmResult.Code == QSM_RESULT.SUCCESS)
            {
                prptyData = CodecPluginHostUtility.GetCodecPluginPropertyData(d_Data);
                return true;
            }
            else
            {
                prptyData = null;
                return false;
            }

        }

        public bool AddCodecDeviceProperties(uint devId, uint prptyId, CPI.PropertyData prptyData)
        {
            QSM_Interfaces.ACDBDataProcessor.PropertyData d_Data = CodecPluginHostUtility.GetQSMPropertyData(prptyData);
            // Add and Set below differ only in which session-manager call they make:
            // AddCodecDeviceProperty or SetCodecDeviceProperty.
            QSMResult qsmResult = m_qactSessionManager.AddCodecDeviceProperty(devId, prptyId, d_Data);

            if (qsmResult.Code == QSM_RESULT.SUCCESS)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool SetCodecDeviceProperties(uint devId, uint prptyId, CPI.PropertyData prptyData)
        {
            QSM_Interfaces.ACDBDataProcessor.PropertyData d_Data = CodecPluginHostUtility.GetQSMPropertyData(prptyData);
            QSMResult qsmResult = m_qactSessionManager.SetCodecDeviceProperty(devId, prptyId, d_Data);

            if (qsmResult.Code == QSM_RESULT.SUCCESS)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion
        #endregion

        #region Calibration
        /// <summary>
        /// Enumerates through the DSP tree and gets all the required Indices 
        /// </summary>
        /// <param name="tableId">Table to get the indices from</param>
        /// <param name="indicesList">filled list of all requested table indices for the end-device(no duplicates)</param>
        /// <returns>True on success, false on failure</returns>
        public bool GetAllWHSDataIndices(uint tableId, out IList<CPI.Indices> indicesList)
        {
            //Assumption: We assume that this will always be called for a standard custom WDSP table. 
            //Currently for this to work, the tree and indices must match one-to-one. 
            //If the tree knows 5 indices(Architecture,Major,Minor,Feature,Module)
            //Then the indices list must also return 5 indices(Architecture,Major,Minor,Feature,Module).
            //Ideally, these two should be independent, However this is how many plugins currently are written.

            TableDefinition tableDefinition;
            // The table definition is needed later to merge primary and secondary indices. If it
            // cannot be read, the out list is null and the method returns false.
            if (m_qactSessionManager.GetTableDefinition(tableId, out tableDefinition).Code == QSM_RESULT.SUCCESS)
            {
                indicesList = new List<obviro.mm.avt.CodecPlugin.Indices>();
                List<QSMFileTypeInfo> acdbFileTypeInfoList;
                // The session's file list decides which file's primary indices are scanned.
                m_qactSessionManager.GetSessionFileList(out acdbFileTypeInfoList);

                foreach (QSMFileTypeInfo info in acdbFileTypeInfoList)
                {
                    // Only the first CUSTOM file is searched, and the break below stops after it.
                    // With no CUSTOM file the method still returns true, with an empty list.
                    if (info.FileType == FILE_CATEGORY.CUSTOM)
                    {
                        List<PrimaryIndices> primaryIndicesList;
                        m_qactSessionManager.GetPrimaryIndicesList(info, tableId, out primaryIndicesList);
                        foreach (PrimaryIndices primaryIndices in primaryIndicesList)
                        {
                            List<SecondaryIndices> secondaryIndicesList;
                            // Each primary index set is expanded into its secondary index sets for
                            // the same table.
                            m_qactSessionManager.GetSecondaryIndicesList(tableId, primaryIndices, out secondaryIndicesList);
                            foreach (SecondaryIndices secondaryIndices in secondaryIndicesList)
                            {
                                Indices indices;
                                // Each primary/secondary pair that merges successfully adds one
                                // entry, so a primary with three secondaries adds up to three.
                                // Pairs whose merge fails are skipped without affecting the return
                                // value.
                                if (tableDefinition.MergePrimaryAndSecondaryToIndices(primaryIndices, secondaryIndices, out indices) == QSM_RESULT.SUCCESS)
                                    indicesList.Add(CodecPluginHostUtility.GetCodecPluginIndices(indices));
                            }
                        }
                        break;
                    }
                }
                return true;

            }
            indicesList = null;
            return false;
        }

        public bool GetCodecPrimaryIndicesList(uint tblId,out List<CPI.PrimaryIndices> primaryIndices)
        {
            List<PrimaryIndices> qsmPrimaryIndicesList = null;
            // The out list is created before the search, so the caller always gets a list even
            // when nothing is found.
            primaryIndices = new List<CPI.PrimaryIndices>();
            List<QSMFileTypeInfo> acdbFileTypeInfoList;
            m_qactSessionManager.GetSessionFileList(out acdbFileTypeInfoList);
            foreach (QSMFileTypeInfo info in acdbFileTypeInfoList)
            {
                // Only the first AUDIOVOICE file is used. If none exists, qsmPrimaryIndicesList
                // stays null and the method returns an empty list.
                if (info.FileType == FILE_CATEGORY.AUDIOVOICE)
                {
                    m_qactSessionManager.GetPrimaryIndicesList(info, tblId, out qsmPrimaryIndicesList);
                    break;
                }
            }

            if (qsmPrimaryIndicesList != null)
            {
                foreach (PrimaryIndices primaryIndex in qsmPrimaryIndicesList)
                {
                    primaryIndices.Add(CodecPluginHostUtility.GetCodecPluginPrimaryIndices(primaryIndex));
                }
            }
            // Returns true whether or not any file or indices were found.
            return true;
        }

        public bool GetCodecSecondaryIndicesList(uint tblId,  CPI.PrimaryIndices primaryIndices,out List<CPI.SecondaryIndices> secIdxList)
        {
            secIdxList = new List<CPI.SecondaryIndices>();

            List<ACDBFileManagerNS.SecondaryIndices> qsmSecIdxList;
            // Converts the plugin primary indices back to the session manager's form before the
            // secondary lookup.
            m_qactSessionManager.GetSecondaryIndicesList(tblId,CodecPluginHostUtility.GetQSMPrimaryIndices(primaryIndices), out qsmSecIdxList);

            foreach (ACDBFileManagerNS.SecondaryIndices idx in qsmSecIdxList)
            {
                secIdxList.Add(CodecPluginHostUtility.GetCodecPluginSecondaryIndices(idx));
            }
            // Returns true regardless of what the session manager reported.
            return true;
        }
    
        public bool GetCalData(uint tblId, CPI.Indices ids, out byte[] payload)
        {
            // Unlike GetCodecPPData, this reads through the session manager's GetData directly
            // rather than the model's GetData. The payload is passed through as the out value.
            QSMResult qsmResult = m_qactSessionManager.GetData(tblId, CodecPluginHostUtility.GetQSMIndices(ids), out payload);
            if (qsmResult.Code == QSM_RESULT.SUCCESS)
                return true;
            return false;
        }

        public virtual bool SetCalData(uint tblId, CPI.Indices ids, byte[] payload, bool CreateIfNotExists)
        {
            // CreateIfNotExists is forwarded unchanged to the session manager's SetData.
            QSMResult qsmResult = m_qactSessionManager.SetData(tblId, CodecPluginHostUtility.GetQSMIndices(ids), payload,CreateIfNotExists);
            if (qsmResult.Code == QSM_RESULT.SUCCESS)
                return true;
            return false;
        }

        public bool SetCalViewUIPersistDataWDSP(uint tblId, CPI.Indices ids, byte[] payload)
        {
            // Same write as SetCalData, but with false passed where SetCalData forwards
            // CreateIfNotExists.
            QSMResult qsmResult = m_qactSessionManager.SetData(tblId, CodecPluginHostUtility.GetQSMIndices(ids), payload, false);
            if (qsmResult.Code == QSM_RESULT.SUCCESS)
                return true;
            return false;
        }

        public bool DeleteCalData(uint tblId, CPI.Indices ids)
        {
            QSMResult qsmResult = m_qactSessionManager.DeleteData(tblId, CodecPluginHostUtility.GetQSMIndices(ids));
            if (qsmResult.Code == QSM_RESULT.SUCCESS)
                return true;
            return false;
        }
        #endregion

        public bool GetCodecIndexName(obviro.mm.avt.CodecPlugin.TABLE_INDEX indexType, uint IndexValue, out string indexName)
        {
            // Converts the plugin TABLE_INDEX kind to the session manager's table index kind
            // before looking up the name for IndexValue.
            QSMResult qsmResult = m_qactSessionManager.GetCodecIndexName(CodecPluginHostUtility.GetQSMTableIdex(indexType), IndexValue,out indexName);
            if (qsmResult.Code == QSM_RESULT.SUCCESS)
                return true;
            return false;
        }

        /// <summary>
        /// For the Given Module Id , provides the system default payload for each parameter id supported by the module
        /// </summary>
        /// <param name="moduleId">Module Id</param>
        /// <param name="midPayload">System Default payload for parameter Ids</param>
        /// <returns></returns>
        public bool GetCodecSystemDefaultData(uint moduleId, out Dictionary<uint, byte[]> midPayload)
        {
            // Builds a map from parameter id to default payload for one module.
            midPayload = new Dictionary<uint, byte[]>();
            IList<uint> numParamList;
            // The module's parameter list is obtained through GetParamListForWDSPModule in this
            // class.
            this.GetParamListForWDSPModule( moduleId, out numParamList);

            foreach (uint nParamId in numParamList)
            {
                byte[] payload;
                AcdbTableDefaultDataInfo acdbInfo = new AcdbTableDefaultDataInfo();
                // Each request is keyed by two indices, MODULE set to moduleId and PARAM set to
                // the parameter. A module with parameters 5 and 9 makes two requests and yields
                // two entries.
                var midValues = new Dictionary<TABLE_INDEX, UInt32>();
                midValues.Add(TABLE_INDEX.MODULE,moduleId);
                midValues.Add(TABLE_INDEX.PARAM, nParamId);
                acdbInfo.IndicesInfo = new Indices(midValues);
                acdbInfo.TableID = 33;

                // The payload is stored as the session manager returns it, one entry per parameter
                // id. A parameter id repeated in the list would make Dictionary.Add throw.
                m_qactSessionManager.GetCodecSystemDefaultData(acdbInfo, out payload);
                midPayload.Add(nParamId, payload);
            }

            // Returns true once the loop finishes. Results of the individual lookups are not
            // checked.
            return true;
        }

        #region Module Discovery Ported Interfaces

        /// <summary>
        /// Gets all the module info from current session
        /// </summary>
        /// <param name="dspType">dspType for which module definitions are needed</param>
        /// <param name="moduleList"> list of module Definitions</param>
        /// <returns></returns>
        public bool GetDefinitionsFromSession(DSP_TYPE dspType, out IList<IModuleDefinition> moduleList)
        {
            
          // The module list comes straight from the session manager's out value for the requested
          // DSP type.
          QSMResult result =  m_qactSessionManager.GetDefinitionsFromSession(dspType, out moduleList);
            if (result.Code == QSM_RESULT.SUCCESS)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets updated module information in the session
        /// </summary>
        /// <param name="dspType">dspType for wich module definitions are to be updated</param>
        /// <param name="actionType">actionType to be undertaken for module,UPDATE or DELETE</param>
        /// <param name="moduleInfo">Module Definition to be set to the session</param>
        /// <returns></returns>
        public bool SetUpdatedModuleInfo(DSP_TYPE dspType, ACTION_TYPE actionType, IModuleDefinition moduleInfo)
        {
           // Updates go through the module discovery data processor, while reads use
           // GetDefinitionsFromSession.
           QSMResult result =  m_qactSessionManager.ModuleDiscoveryDataProcessorHandle.UpdateModuleDefinition(dspType,actionType,moduleInfo);
            if (result.Code == QSM_RESULT.SUCCESS)
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Gets all modules defined in WHS DSPType
        /// </summary>
        /// <returns></returns>
        public bool GetAllWHSModulesList(out IList<IModuleDefinition> moduleDefinitionsList)
        {
            // Same lookup as GetDefinitionsFromSession, with the DSP type fixed to WHS.
            QSMResult result = m_qactSessionManager.GetDefinitionsFromSession(DSP_TYPE.WHS, out moduleDefinitionsList);
            if (result.Code == QSM_RESULT.SUCCESS)
            {
                return true;
            }
            return false; ;
        }

        /// <summary>
        /// Sets the updated WHS module Information
        /// </summary>
        /// <param name="actionType"></param>
        /// <param name="moduleDefinition"></param>
        /// <returns></returns>
        public bool SetUpdatedWHSModuleInfo(ACTION_TYPE actionType, IModuleDefinition moduleDefinition)
        {
            // Same update as SetUpdatedModuleInfo, with the DSP type fixed to WHS. actionType
            // selects between updating and deleting the definition.
            QSMResult result =  m_qactSessionManager.ModuleDiscoveryDataProcessorHandle.UpdateModuleDefinition(DSP_TYPE.WHS, actionType, moduleDefinition);
            if (result.Code == QSM_RESULT.SUCCESS)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets WHS module Definition for the given module Id
        /// </summary>
        /// <param name="moduleId"></param>
        /// <param name="moduleDefinition"></param>
        /// <returns></returns>
        public bool GetWHSModuleDefinition(uint moduleId, out IModuleDefinition moduleDefinition)
        {
            // WHS lookups go through the WHS data processor, whose calls return a QSM_RESULT
            // directly rather than a QSMResult.
            if (m_qactSessionManager.WHSDataProcessorHandle.GetModuleDefinition(moduleId, out moduleDefinition) == QSM_RESULT.SUCCESS)
            {
                return true;
            }
            return false;
        }

        public bool GetWHSIndexName(uint indexId, obviro.mm.avt.CodecPlugin.TABLE_INDEX indexType, out string indexName)
        {
           // The index kind is converted to the session manager's form, as in GetCodecIndexName.
           if (m_qactSessionManager.WHSDataProcessorHandle.GetIndexName(indexId, CodecPluginHostUtility.GetQSMTableIdex(indexType), out indexName) == QSM_RESULT.SUCCESS)
           {
               return true;
           }
           return false;
        }

        /// <summary>
        /// Pushes the WHS calibration data to the connected device. Only the online WHS model has
        /// a device to push to; the others report false.
        /// </summary>
        public virtual bool UpdateWHSDataOnline()
        {
            // Returns false, meaning no push took place.
            return false;
        }

        /// <summary>
        /// Calibration views come from the controller's plugin view manager; a model that serves
        /// the codec plugin host by itself has none.
        /// </summary>
        public virtual obviro.mm.avt.FeaturePlugin.FPResult GetCalibrationView(DSP_TYPE dspType,
                            obviro.mm.avt.FeaturePluginHost.ICalViewDataContext calViewDataContext,
                            Dictionary<obviro.mm.avt.FeaturePluginHost.CALTABLE_INDEX, uint> indices,
                            obviro.mm.avt.FeaturePlugin.IModuleData moduleData,
                            out obviro.mm.avt.FeaturePlugin.ICalViewControl calViewControl)
        {
            // The out control is set to null before the error result is returned, so callers never
            // receive a stale control.
            calViewControl = null;
            return new obviro.mm.avt.FeaturePlugin.FPResult(obviro.mm.avt.FeaturePlugin.FPResult.RESULT_TYPE.ERROR,
                obviro.mm.avt.FeaturePlugin.FPResult.ERROR_CODE.UNSUPPORTED_SERVICES,
                "Calibration views are provided by the controller.");
        }

        /// <summary>
        /// The model shows no calibration views, so there is none to refresh.
        /// </summary>
        public virtual void RefreshCalibrationViews(DSP_TYPE dspType, uint moduleId)
        {
        }

        #region Acdb file management ported interfaces

        public bool GetWHSAcdbFileBinaryData(out byte[] binData)
        {
            // Binary contents of the WHS ACDB file, passed through from the WHS data processor.
            if (m_qactSessionManager.WHSDataProcessorHandle.GetWHSFileBinaryData(out binData) == QSM_RESULT.SUCCESS)
            {
                return true;
            }
            return false;
        }
        #endregion
        #endregion

        #region Old QACT ADSP elements

        public bool GetParamListForWDSPModule(uint moduleId, out IList<uint> paramList)
        {
            // Goes through the SessionManager property, which returns the same object as
            // m_qactSessionManager.
            QSMResult result = SessionManager.GetParamListForWDSPModule(moduleId, out paramList);
            if (result.Code == QSM_RESULT.SUCCESS)
            {
                return true;
            }
            return false;
        }
        #endregion


        /// <summary>
        /// Exposes the session manager so callers can reach operations that no bridge method wraps.
        /// </summary>
        public IQACTSessionManager SessionManager
        {
            get { return m_qactSessionManager; }
        }

 

        /// <summary>
        /// Progress callback fields for batch copy operations. They are declared without an access
        /// modifier, so they are private to QACTModel.
        /// </summary>
        QSMDelegateBatchCopyIndicesGenerationProgress BatchCopyIndicesGenerationProgress;
        QSMDelegateBatchCopyProgress BatchCopyProgress;
    }
}
