/*
 * Migrates a workspace's ACDB files from 12.0.2 to 12.0.3 through the session manager. In
 * audio-voice files, ConvertVers replaces each device's TDM slot property with a longer V2
 * payload. For each such file it also calls UpdateMultiChannelModuleData, which moves module
 * 0x13250 calibration under module 0x13333 and deletes module 0x111D3 calibration. Every file then
 * gets the new version stamp. After the file loop, an embedded module-definition resource is
 * parsed, module 0x13333 is appended to the ADSP block list and module 0x13250 is removed from
 * ADSP, so the calibration move has already run by then.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;

using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.Parsers;

using System.IO;
using System.Xml;     
using System.Xml.Linq;
using ResourcesLibrary;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    class Convert_12_0_2_to_12_0_3 : ACDBConverter
    {
        /// <summary>
        /// Module IDs to take from the parsed resource; AddModuleToBlockList reads only the first
        /// entry.
        /// </summary>
        List<uint> m_appendModuleIds = new List<uint>() { 0x13333, };

        /// <summary>
        /// Sets the 12.0.2 → 12.0.3 version pair before the base GenerateSummary call.
        /// </summary>
        public Convert_12_0_2_to_12_0_3()
        {
            FromVersion.Major = 12;
            FromVersion.Minor = 0;
            FromVersion.Revision = 2;
            FromVersion.CplInfo = 0;

            ToVersion.Major = 12;
            ToVersion.Minor = 0;
            ToVersion.Revision = 3;
            ToVersion.CplInfo = 0;

            GenerateSummary();
        }

        /// <summary>
        /// Returns false only when the session has no ACDB files, after noting that in
        /// ConversionSummary. Every later path returns true, including a failed or throwing
        /// resource parse.
        /// </summary>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool ReturnValue = true;

            List<IACDBFileManager> ACDBFiles = null;

            sessionManager.GetACDBFileManagers(out ACDBFiles);

            AcdbVersionInfo NewSWPVersion = null;

            IACDBVersionInfo OldSWPVersion = null;
            if (ACDBFiles.Count > 0)
            {
                // The first file supplies the SWP name, codec name and CplInfo that every file is
                // stamped with; only major, minor and revision come from ToVersion.
                OldSWPVersion = ACDBFiles[0].FileInfo.VersionInfo;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }

            string retVal = "";
            
            ConversionSummary += retVal;

            NewSWPVersion = new AcdbVersionInfo(OldSWPVersion.SWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, OldSWPVersion.CodecName, OldSWPVersion.CplInfo);

            foreach (IACDBFileManager currFile in ACDBFiles)
            {
                // Only for ACDB_DATA files, need to add the new module.
                // need to update the EXT_POPP_CFG to the EXT_POPP_DTS_CFG.
                if (currFile.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE) 
                {
                    List<DeviceProperties> DevlevelPropertyList;
                    // A null device list skips the property migration, but
                    // UpdateMultiChannelModuleData still runs for this file.
                    currFile.GetAllDeviceInfo(out DevlevelPropertyList);
                    
                    if (DevlevelPropertyList != null)
                    {
                        foreach (DeviceProperties devProperty in DevlevelPropertyList)
                        {    
                            PropertyData oldPropData = devProperty.GetPropertyData(ACDBV3DevicePropertyPIDS.TDM_SLOT_CONFIG_PID);
                            if (oldPropData == null)
                                continue;
                            
                            byte[] oldMBPayload = oldPropData.GeneratePayload();
                            // The V2 payload is the old payload plus 48 bytes. Example: a 10-byte
                            // payload starting with 1 becomes 58 bytes, with byte 0 set to 2,
                            // bytes 1–9 copied and bytes 10–57 set to 0xFF.
                            byte[] newMBPayload = new byte[oldMBPayload.Length + 48];
                            // Field bitmasks is no need to changed.2 -> 2 Keep Same
                            // 1 spkr count -> 2 the lfe should be enabled by default.
                            if (oldMBPayload[0] == 1)
                                oldMBPayload[0] = 2;

                            // The first byte is changed in the old array before the copy, so the
                            // new payload carries the 2; any other first value is copied as is.
                            Array.Copy(oldMBPayload, 0, newMBPayload, 0, oldMBPayload.Length);
                            for (int i = oldMBPayload.Length; i < newMBPayload.Length; i++)
                            {
                                newMBPayload[i] = 0xFF;
                            }

                            // Add the new one.
                            currFile.SetDevicePropertyData(devProperty.DeviceId, ACDBV3DevicePropertyPIDS.TDM_SLOT_CONFIG_V2_PID, newMBPayload);

                            // remove the old one.
                            currFile.RemoveDeviceProperty(devProperty.DeviceId, ACDBV3DevicePropertyPIDS.TDM_SLOT_CONFIG_PID);
                        }
                    }

                    // Update Module Data
                    UpdateMultiChannelModuleData(sessionManager);
                }

                currFile.SetSoftwareVersionInfo(NewSWPVersion);
            }

            // Parse New audio_vol_multichan.xml with default parser
            Assembly asm = Assembly.GetExecutingAssembly();
            // Only the first resource name ending in audio_vol_multichan_new.xml is used, matched
            // ignoring case under the current culture. If none matches, the block list and module
            // 0x13250 are left untouched.
            foreach (string name in asm.GetManifestResourceNames())
            {
                if (name.EndsWith("audio_vol_multichan_new.xml", StringComparison.CurrentCultureIgnoreCase))
                {
                    Stream ResourceStreamData = asm.GetManifestResourceStream(name);
                    XmlReader reader = XmlReader.Create(ResourceStreamData);
                    XDocument ResourceFileDocument = null;

                    try
                    {
                        // An exception from loading or parsing is caught without a summary entry.
                        ResourceFileDocument = XDocument.Load(reader);

                        DSP_TYPE processorId = DSP_TYPE.ADSP;
                        List<IModuleDefinition> ModuleDefinitions = null;

                        ParseResult parseResult = AvsFileParser.ParseFile(ResourceFileDocument, out processorId, out ModuleDefinitions);
                        // A failed parse only adds an error line; no block-list or module-removal
                        // change follows.
                        if (parseResult.Code != ParseResult.ERROR_CODE.SUCCESS)
                        {
                            ConversionSummary += "ERROR: Parsing AVS file: " + name + " \\par ";
                        }
                        else
                        {
                            AddModuleToBlockList(sessionManager, ModuleDefinitions);

                            //This will remove the dummy Multichan Module.
                            sessionManager.RemoveUnsupportedModules(DSP_TYPE.ADSP, new List<uint>() { 0x13250 });
                        }
                    }
                    catch (Exception)
                    {
                    }

                    break;
                }
            }

            return ReturnValue;
        }

        /// <summary>
        /// Finds the definition whose ModuleId equals m_appendModuleIds[0] and appends it to the
        /// ADSP block list with ACTION_TYPE.ADD; List.Find gives null when nothing matches. For a
        /// null list the default QSMResult is checked instead. A non-success code logs an error on
        /// the result, and the same object is returned either way; ConvertVers ignores it.
        /// </summary>
        private QSMResult AddModuleToBlockList(IQACTSessionManager sessionManager, List<IModuleDefinition> newModuleDefList)
        {
            QSMResult ReturnValue = new QSMResult();

            if (newModuleDefList != null)
            {
                IModuleDefinition newDef = newModuleDefList.Find(x => x.ModuleId == m_appendModuleIds[0]);
                ReturnValue = sessionManager.AppendModuleToBlockList(DSP_TYPE.ADSP, ACTION_TYPE.ADD, newDef);
            }

            if (ReturnValue.Code != QSM_RESULT.SUCCESS)
            {
                ReturnValue.LogError(QSM_RESULT.ERROR_UNKNOWN, "Adding new module definitions to Block List is failed");

                return ReturnValue;
            }

            return ReturnValue;
        }

        /// <summary>
        /// Scans all ACDB files, not only the caller's file, so each audio-voice file in
        /// ConvertVers triggers a full pass. The returned QSMResult is never changed from its
        /// default.
        /// </summary>
        private QSMResult UpdateMultiChannelModuleData(IQACTSessionManager sessionManager)
        {
            QSMResult ReturnValue = new QSMResult();

            //Get Table Definitions
            List<TableDefinition> TableDefinitions = null;
            sessionManager.GetTableDefinitions(out TableDefinitions);

            // Get ACDB File Managers
            List<IACDBFileManager> ACDBFiles = null;
            sessionManager.GetACDBFileManagers(out ACDBFiles);

            foreach (TableDefinition currTable in TableDefinitions)
            {
                bool found = false;
                int sequence = 0;

                // Only tables for which GetIndexSequence sets found to false are scanned; the
                // merged key is still tested for a MODULE entry below.
                currTable.GetIndexSequence(TABLE_INDEX.MODULE, out found, out sequence);

                if (found == false)
                {
                    foreach (IACDBFileManager currFile in ACDBFiles)
                    {
                        //GET PRIMARY INDICES FOR TABLE
                        List<PrimaryIndices> PrimaryIndicesList = null;
                        currFile.GetPrimeIndicesList(currTable.TableID, out PrimaryIndicesList);

                        foreach (PrimaryIndices currPrimary in PrimaryIndicesList)
                        {
                            List<SecondaryIndices> SecondaryIndicesList = null;
                            currFile.GetSecondaryIndicesList(currTable.TableID, currPrimary, out SecondaryIndicesList);

                            foreach (SecondaryIndices currSecondary in SecondaryIndicesList)
                            {
                                Indices CalKeyIndices;
                                // The full key built from the primary and secondary indices is
                                // what both the module test and RemoveCalData use.
                                currTable.MergePrimaryAndSecondaryToIndices(currPrimary, currSecondary, out CalKeyIndices);

                                if (CalKeyIndices.IndicesList.ContainsKey(TABLE_INDEX.MODULE) && CalKeyIndices.IndicesList[TABLE_INDEX.MODULE] == 0x00013250)
                                {
                                    byte[] CalData;

                                    currFile.GetCalData(currTable.TableID, currPrimary, currSecondary, out CalData);

                                    // The key is copied so CalKeyIndices stays intact for removing
                                    // the old entry after the new one is written. All other index
                                    // values carry over unchanged.
                                    Dictionary<TABLE_INDEX, uint> CalKeyIndices_Dictionary = new Dictionary<TABLE_INDEX, uint>(CalKeyIndices.IndicesList);
                                    CalKeyIndices_Dictionary[TABLE_INDEX.MODULE] = 0x00013333;
                                    CalKeyIndices_Dictionary[TABLE_INDEX.INSTANCE] = 0x00013334;

                                    Indices newCalKeyIndices = new Indices(CalKeyIndices_Dictionary);

                                    // The first four bytes are read as an element count in machine
                                    // byte order, and only 4 + 8·count bytes are kept. Example: a
                                    // count of 3 keeps 28 bytes, and anything after them is
                                    // dropped.
                                    uint count = BitConverter.ToUInt32(CalData, 0);
                                    uint sizeOfElement = 4 + (count * 8); //This calculates the size of the structure for count of SV

                                    byte[] newCalData = new byte[sizeOfElement];
                                    Array.Copy(CalData, 0, newCalData, 0, sizeOfElement);

                                    currFile.SetCalData(currTable.TableID, newCalKeyIndices, newCalData, true);

                                    currFile.RemoveCalData(currTable.TableID, CalKeyIndices);

                                }
                                else if (CalKeyIndices.IndicesList.ContainsKey(TABLE_INDEX.MODULE) && CalKeyIndices.IndicesList[TABLE_INDEX.MODULE] == 0x000111D3)
                                {
                                    // Module 0x111D3 calibration is deleted with no replacement.
                                    currFile.RemoveCalData(currTable.TableID, CalKeyIndices);
                                }
                            }
                        }
                    }
                }
            }

            return ReturnValue;
        }
    }
}
