/*
 * Moves an ACDB calibration set from software version 12.0.1 to 12.1.0 through the session
 * manager's file managers. ConvertVers stamps every file with the new version. In each global file
 * it moves TDM slot configuration data to the V2 property ID, and it calls
 * UpdateMultiChannelModuleData, which moves calibration from module 0x13250 to 0x13333 and drops
 * entries for 0x111D3. It then loads a module definition from an embedded XML resource and appends
 * it to the ADSP block list through AddModuleToBlockList. Last, it removes 0x13250 from the
 * supported modules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using obviro.mm.avt.UtilityLib;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using obviro.mm.avt.UtilityLib.Parsers;
using System.Xml.Linq;
using System.IO;
using System.Xml;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using ResourcesLibrary;

namespace ACDBFileConversionUtility3.SWP_Conversions
{
    class Convert_APQ8096AU_HGH_12_0_1_to_APQ8096AU_HGH_12_1_0 : SWPConverter
    {
        /// <summary>
        /// Module IDs whose definitions are taken from the embedded XML resource.
        /// AddModuleToBlockList reads only the first entry.
        /// </summary>
        List<uint> m_appendModuleIds = new List<uint>() {0x13333, };
        // ---------------------------------------------------------------------------
        // FUNCTION: constructor
        //
        public Convert_APQ8096AU_HGH_12_0_1_to_APQ8096AU_HGH_12_1_0()
        {
            // The source and target keep the same SWP name and CplInfo. Only Minor and Revision
            // change, from 12.0.1 to 12.1.0.
            FromVersion.SWPName = "APQ8096AU.HGH.1.0";
            FromVersion.Major = 12;
            FromVersion.Minor = 0;
            FromVersion.Revision = 1;
            FromVersion.CplInfo = 0;

            ToVersion.SWPName = "APQ8096AU.HGH.1.0";
            ToVersion.Major = 12;
            ToVersion.Minor = 1;
            ToVersion.Revision = 0;
            ToVersion.CplInfo = 0;

            // Runs after both version records have been filled in.
            GenerateSummary();
        }

        // ---------------------------------------------------------------------------
        // FUNCTION: ConvertVers
        //
        /// <summary>
        /// 1. Updates all instances of property data 0x1319F to 0x13337
        /// 2. Removes all instances of property 0x1319F
        /// 3. Updates all instances of Spkr_Prot_Modes to 2
        /// 4. updates version information
        /// </summary>
        /// <returns>False if no input acdb file is found</returns>
        /// 

        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool bSuccess = true;
            List<IACDBFileManager> fileManagers = null;
            // The session manager fills the list, and each entry is one loaded ACDB file.
            sessionManager.GetACDBFileManagers(out fileManagers);

            AcdbVersionInfo versionInfo = null;
            IACDBVersionInfo oldVersionInfo = null;
            // The first file manager's version info is the source for the fields that carry over
            // unchanged to the new version.
            if (fileManagers.Count > 0)
                oldVersionInfo = fileManagers[0].FileInfo.VersionInfo;
            else
            {
                // An empty file list ends the conversion early, and no file is changed.
                ConversionSummary += @"No input acdb file is found. \par ";
                return false;
            }

            string finalSummary = "";
            ConversionSummary += finalSummary;

            // Keeps the SWP name, codec name and CplInfo of the first file, and takes only Major,
            // Minor and Revision from ToVersion. For example, a 12.0.1 file becomes 12.1.0 with
            // its codec unchanged.
            versionInfo = new AcdbVersionInfo(oldVersionInfo.SWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, oldVersionInfo.CodecName, oldVersionInfo.CplInfo);

            foreach (IACDBFileManager manager in fileManagers)
            {
                // Only global files get the TDM property rewrite and the multichannel migration.
                // Every file still gets the new version at the end of the loop.
                if (manager.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                {
                    List<DeviceProperties> devicePropList = null;

                    manager.GetAllDeviceInfo(out devicePropList);

                    if (devicePropList != null)
                    {
                        foreach (DeviceProperties device in devicePropList)
                        {
                            PropertyData oldPropData = device.GetPropertyData(ACDBV3DevicePropertyPIDS.TDM_SLOT_CONFIG_PID);

                            if (oldPropData != null)
                            {
                                byte[] oldPropPayload = oldPropData.GeneratePayload();
                                // The new payload is the old one plus 48 trailing bytes. For
                                // example, a 20-byte payload becomes 68 bytes, and bytes 20 to 67
                                // are filled with 0xFF below.
                                byte[] newPropPayload = new byte[oldPropPayload.Length + 48];

                                // A leading byte of 0x01 is changed to 0x02 before the copy, so
                                // the new payload carries it. Any other leading value is copied as
                                // it is.
                                if (oldPropPayload[0] == 0x01)
                                {
                                    oldPropPayload[0] = 0x02;
                                }

                                Array.Copy(oldPropPayload, 0, newPropPayload, 0, oldPropPayload.Length);

                                for (int i = oldPropPayload.Length; i < newPropPayload.Length; i++)
                                {
                                    newPropPayload[i] = 0xff;
                                }

                                // The V2 property is written before the old one is removed, so the
                                // data is never under neither ID.
                                manager.SetDevicePropertyData(device.DeviceId, ACDBV3DevicePropertyPIDS.TDM_SLOT_CONFIG_V2_PID, newPropPayload);
                                manager.RemoveDeviceProperty(device.DeviceId, ACDBV3DevicePropertyPIDS.TDM_SLOT_CONFIG_PID);
                            }
                        }
                    }


                    // This call walks every file manager of the session, not only the current one.
                    UpdateMultiChannelModuleData(sessionManager);
                }
                // Applied to every file, whatever its category.
                manager.SetSoftwareVersionInfo(versionInfo);
            }

            /// Software 12.1.0 introduces new audio_vol_multichan module required for multichannel functionality to work properly on a few targets
            /// Its definition is read from the embedded audio_vol_multichan_new.xml resource and added to the block list.
            /// 
            Assembly assembly = Assembly.GetExecutingAssembly();
            // Finds the resource by a case-insensitive suffix match on its name. The break below
            // stops the search after the first match.
            foreach (string resourceName in assembly.GetManifestResourceNames())
            {
                if (resourceName.EndsWith("audio_vol_multichan_new.xml", StringComparison.CurrentCultureIgnoreCase))
                {
                    Stream resourceStream = assembly.GetManifestResourceStream(resourceName);
                    XmlReader reader = XmlReader.Create(resourceStream);
                    XDocument file = null;
                    try
                    {
                        // Any exception from loading or parsing is caught below and discarded. The
                        // loop still stops after this resource.
                        file = XDocument.Load(reader);

                        /// Parse module definitions from the XML document.
                        obviro.mm.avt.UtilityLib.Enums.DSP_TYPE dspType = obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.ADSP;
                        List<IModuleDefinition> moduleDefList = null;
                        // ParseFile overwrites both outputs, so the ADSP value set on dspType
                        // beforehand is not kept.
                        ParseResult result = AvsFileParser.ParseFile(file, out dspType, out moduleDefList);
                        if (result.Code != ParseResult.ERROR_CODE.SUCCESS)
                        {
                            // A parse failure is recorded only in the summary, and the method
                            // still returns true.
                            ConversionSummary += @"ERROR: Parsing AVS file: " + resourceName + @" \par ";
                        }
                        else
                        {
                            // Appends the new module definition first, then removes the old module
                            // 0x13250. Its calibration has already been moved to 0x13333 by
                            // UpdateMultiChannelModuleData.
                            AddModuleToBlockList(sessionManager, moduleDefList);
                            sessionManager.RemoveUnsupportedModules(obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.ADSP, new List<uint>() { 0x13250 });
                        }
                    }
                    catch (Exception) { }
                    break;
                }
            }

            // Stays true whenever at least one file was found. Resource or parse problems show up
            // only in ConversionSummary.
            return bSuccess;
        }

        // ---------------------------------------------------------------------------
        // FUNCTION: AddModuleToBlockList
        //
        private QSMResult AddModuleToBlockList(IQACTSessionManager sessionManager, List<IModuleDefinition> newModuleDefList)
        {
            QSMResult retVal = new QSMResult();

            if (newModuleDefList != null)
            {
                // Find returns null when the parsed list has no definition with this ID, and that
                // null is passed on as it is.
                IModuleDefinition md = newModuleDefList.Find(x => x.ModuleId == m_appendModuleIds[0]);
                // The definition is appended under the ADSP DSP type with ACTION_TYPE.DELETE.
                retVal = sessionManager.AppendModuleToBlockList(obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.ADSP, obviro.mm.avt.UtilityLib.Enums.ACTION_TYPE.DELETE, md);
            }

            // On failure, the error is logged as ERROR_UNKNOWN on the same result object before it
            // is returned.
            if (retVal.Code != QSM_RESULT.SUCCESS)
            {
                retVal.LogError(QSM_RESULT.ERROR_UNKNOWN, "Adding new module definitions to Block List is failed");
                return retVal;
            }

            return retVal;
        }

        // ---------------------------------------------------------------------------
        // FUNCTION: UpdateMultiChannelModuleData
        //
        //DESCRIPTION:
        // Update multichannel module data for hardware platforms which support 4-channels on speaker path
        //
        // Need to migrate multichannel cal to new module id
        private QSMResult UpdateMultiChannelModuleData(IQACTSessionManager sessionManager)
        {
            QSMResult retVal = new QSMResult();
            List<TableDefinition> tableDefinitions = null;
            sessionManager.GetTableDefinitions(out tableDefinitions);

            List<IACDBFileManager> fileManagers = null;
            sessionManager.GetACDBFileManagers(out fileManagers);

            foreach (TableDefinition table in tableDefinitions)
            {
                bool result = false;
                int index = 0;
                // Tables for which this reports true are skipped. Only the remaining tables are
                // searched for module indices.
                table.GetIndexSequence(TABLE_INDEX.MODULE, out result, out index);

                if (result)
                    continue;

                foreach (IACDBFileManager fileManager in fileManagers)
                {
                    List<PrimaryIndices> primaryIndicesList = null;
                    fileManager.GetPrimeIndicesList(table.TableID, out primaryIndicesList);

                    // Each primary index with each of its secondary indices names one calibration
                    // entry. They are merged below into a single index dictionary.
                    foreach (PrimaryIndices primaryIndices in primaryIndicesList)
                    {
                        List<SecondaryIndices> secondaryIndicesList = null;
                        fileManager.GetSecondaryIndicesList(table.TableID, primaryIndices, out secondaryIndicesList);

                        foreach (SecondaryIndices secondaryIndices in secondaryIndicesList)
                        {
                            com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.Indices indices;
                            table.MergePrimaryAndSecondaryToIndices(primaryIndices, secondaryIndices, out indices);

                            // Check whether the module ID needs to be migrated
                            if (indices.IndicesList.ContainsKey(TABLE_INDEX.MODULE) &&
                               indices.IndicesList[TABLE_INDEX.MODULE] == 0x13250)
                            {
                                // Get the calibration data
                                byte[] calData = null;
                                fileManager.GetCalData(table.TableID, primaryIndices, secondaryIndices, out calData);

                                // Now update the calibration data with new module id
                                Dictionary<TABLE_INDEX, uint> newIndices = new Dictionary<TABLE_INDEX, uint>(indices.IndicesList);

                                // Update the new calibration data with new indices
                                newIndices[TABLE_INDEX.MODULE] = 0x13333;
                                // The parameter index is set to 0x13334 whether or not the
                                // original entry had one.
                                newIndices[TABLE_INDEX.PARAM] = 0x13334;


                                com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.Indices newIndex = new com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.Indices(newIndices);

                                // The first 4 bytes of calibration data is the number of parameters. Each param adds to 8 bytes.

                                uint numParameters = BitConverter.ToUInt32(calData, 0);

                                // The size counts a 4-byte parameter count plus 8 bytes per
                                // parameter. For example, 3 parameters give 4 + 24 = 28 bytes, and
                                // any bytes after that in calData are not copied.
                                uint calSize = 4 + (numParameters * 8);
                                byte[] newCalData = new byte[calSize];

                                Array.Copy(calData, 0, newCalData, 0, calSize);

                                // The entry is written under the new module and parameter indices
                                // before the old entry is deleted.
                                fileManager.SetCalData(table.TableID, newIndex, newCalData, true);

                                fileManager.RemoveCalData(table.TableID, indices);
                            }
                            /// Remove the calibration data of the obsolete module
                            else if (indices.IndicesList.ContainsKey(TABLE_INDEX.MODULE) &&
                               indices.IndicesList[TABLE_INDEX.MODULE] == 0x111D3)
                            {
                                // Calibration for module 0x111D3 is deleted outright, with nothing
                                // moved to a new ID.
                                fileManager.RemoveCalData(table.TableID, indices);
                            }
                        }
                    }
                }
            }

            // The result is returned as it was created.
            return retVal;
        }
    }
}
