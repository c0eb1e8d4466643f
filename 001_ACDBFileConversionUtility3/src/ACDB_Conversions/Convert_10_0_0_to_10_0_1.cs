/*
 * Converts a set of ACDB files from version 10.0.0 to 10.0.1 by rebuilding one calibration entry
 * in files of the General device category, then stamping every file with the new version. The
 * constructor fills in the from and to versions before calling GenerateSummary. ConvertVers reads
 * the platform name, codec name and CplInfo from the first file manager and reuses them in one
 * version record for all files. UpdateANCData walks the primary and secondary indices stored under
 * the LSM_v2_7 module index. For each secondary index whose last value is CUSTOM_ANC_MODULE, it
 * removes that calibration and writes a legacy default payload under a copy of the index ending in
 * ANC_CONFIG_MODULE instead. UpdateANCData is public static and is also called by the 10.0.2 to
 * 10.0.3 converter.
 */
using System;
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using obviro.mm.avt.UtilityLib.Enums;
using ResourcesLibrary;
using System.IO;
using SystemDefaultDataUtilityInterOp;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    class Convert_10_0_0_to_10_0_1 : ACDBConverter
    {
        /// <summary>
        /// Both version pairs are assigned before GenerateSummary, which is the last call in the
        /// constructor.
        /// </summary>
        public Convert_10_0_0_to_10_0_1()
        {
            FromVersion.Major = 10;
            FromVersion.Minor = 0;
            FromVersion.Revision = 0;
            FromVersion.CplInfo = 0;

            ToVersion.Major = 10;
            ToVersion.Minor = 0;
            ToVersion.Revision = 1;
            ToVersion.CplInfo = 0;

            GenerateSummary();
        }
        /// <summary>
        /// Function to convert ACDB files of version 10.0.0 to 10.0.1 
        /// </summary>
        /// <param name="sessionManager">ACDB Session Manager</param>
        /// <returns>True if the conversion succeeds; false otherwise</returns>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool success = true;
            List<IACDBFileManager> iFileProcessorList = null;
            // The session manager fills the list through the out parameter; each entry is one
            // loaded ACDB file.
            sessionManager.GetACDBFileManagers(out iFileProcessorList);
            AcdbVersionInfo versionInfo = null;
            IACDBVersionInfo origVerInfo = null;

            // With no files, a message goes into the summary and the method returns false before
            // anything is changed.
            if (iFileProcessorList.Count > 0)
            {
                // Only the first file's version info is read, so its platform name, codec name and
                // CplInfo go to every file.
                origVerInfo = iFileProcessorList[0].FileInfo.VersionInfo;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. " + ConverterUtils.BREAKLINE;
                return false;
            }

            // Major, minor and revision come from ToVersion (10, 0, 1), but CplInfo is copied from
            // the original file rather than taken from ToVersion.CplInfo.
            versionInfo = new AcdbVersionInfo(origVerInfo.SWPName, this.ToVersion.Major, this.ToVersion.Minor, this.ToVersion.Revision, origVerInfo.CodecName, origVerInfo.CplInfo);
            // Every file is stamped with the new version even when its ANC update fails; a
            // failed update makes the conversion return false.
            foreach (IACDBFileManager acdbFilePro in iFileProcessorList)
            {
                // Reset for each file so that each file's detail text is appended once, after its
                // status message.
                string summary = "";
                // Files of any other device category skip the ANC rebuild and only get the version
                // stamp below.
                if (acdbFilePro.FileInfo.DeviceCategory == DeviceCategoryInfo.General)
                {
                    QSMResult updateResult = Convert_10_0_0_to_10_0_1.UpdateANCData(acdbFilePro, sessionManager, ref summary);

                    if (updateResult.Code != QSM_RESULT.SUCCESS)
                    {
                        ConversionSummary += "Unable to update ANC structure.";
                        success = false;
                    }
                    else
                    {
                        ConversionSummary += "Updated ANC structure successfully.";
                    }
                    ConversionSummary += summary;
                }
                acdbFilePro.SetSoftwareVersionInfo(versionInfo);                
            }
            return success;
        }

        /// <summary>
        /// Returns SUCCESS unless a remove or set fails; on failure it returns at once with that
        /// failing code, and entries already changed stay changed. Detail text is appended to the
        /// caller's summary through the ref parameter.
        /// </summary>
        public static QSMResult UpdateANCData(IACDBFileManager acdbFilePro, IQACTSessionManager sessionManager, ref string summary)
        {
            QSMResult result = new QSMResult();
            
            bool hasPrimaryIndices = true;

            ISystemDefaultDataRepository systemDefaultData = null;
            uint payloadSize = 0;
            // A repository is created on each call and used only to fetch the legacy default
            // payload.
            systemDefaultData = new SystemDefaultDataRepositoryClass();

            List<PrimaryIndices> primaryIndexList;
            acdbFilePro.GetPrimeIndicesList((uint)ModuleIndex.LSM_v2_7_Module_Index, out primaryIndexList);

            // A null or empty list skips the work.
            if (primaryIndexList == null || primaryIndexList.Count == 0)
            {
                hasPrimaryIndices = false;
            }

            List<SecondaryIndices> secondaryIndexList = null;
            if (hasPrimaryIndices)
            {
                foreach (PrimaryIndices primaryIndex in primaryIndexList)
                {
                    secondaryIndexList = new List<SecondaryIndices>();
                    acdbFilePro.GetSecondaryIndicesList((uint)ModuleIndex.LSM_v2_7_Module_Index, primaryIndex, out secondaryIndexList);

                    // A primary index with a null secondary list is passed over.
                    if (secondaryIndexList != null)
                    {
                        foreach (SecondaryIndices secondaryIndex in secondaryIndexList)
                        {
                            // Only the last value of the index is compared; for example, [a, b,
                            // CUSTOM_ANC_MODULE] matches and [a, CUSTOM_ANC_MODULE, b] does not.
                            if (secondaryIndex.IdxValueList[(secondaryIndex.IdxValueList.Count - 1)] == ModuleID.CUSTOM_ANC_MODULE)
                            {
                                // The old entry is removed before the replacement payload is
                                // fetched, so the replacement is looked up only for entries that
                                // were actually removed.
                                QSM_RESULT removeResult = acdbFilePro.RemoveCalData((uint)ModuleIndex.LSM_v2_7_Module_Index, primaryIndex, secondaryIndex);
                                // if Cal data is not removed properly 
                                if (removeResult != QSM_RESULT.SUCCESS)
                                {
                                    summary += "Unknown error ";
                                    result.Code = removeResult;
                                    return result;
                                }
                                else
                                {
                                    object object_payload = new object();
                                    // Fetches the default ANC_CONFIG_MODULE payload; its size
                                    // comes back through payloadSize.
                                    object_payload = systemDefaultData.get_legacy_system_default_data_payload(out payloadSize, ModuleID.ANC_CONFIG_MODULE, 0);

                                    // When the size is zero, nothing is written in place of the
                                    // removed entry and the loop moves on to the next secondary
                                    // index.
                                    if (payloadSize <= 0)
                                    {
                                        continue;
                                    }
                                    byte[] byteArray = (byte[])object_payload;

                                    // Copies the whole index and swaps only the last value, so [a,
                                    // b, CUSTOM_ANC_MODULE] becomes [a, b, ANC_CONFIG_MODULE]
                                    // under the same primary index.
                                    uint[] modIDArray = new uint[secondaryIndex.IdxValueList.Count];
                                    secondaryIndex.IdxValueList.CopyTo(modIDArray, 0);
                                    modIDArray[secondaryIndex.IdxValueList.Count - 1] = ModuleID.ANC_CONFIG_MODULE;
                                    SecondaryIndices id2 = new SecondaryIndices(modIDArray);
                                    result.Code = acdbFilePro.SetCalData((uint)ModuleIndex.LSM_v2_7_Module_Index, primaryIndex, id2, byteArray, true);

                                    if (result.Code != QSM_RESULT.SUCCESS)
                                    {
                                        summary += ("Unable to update data for ANC_CONFIG");
                                        return result;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // No remove or set failed.
            result.Code = QSM_RESULT.SUCCESS;
            // A line break is added only when the summary already holds text, so an empty summary
            // stays empty.
            if (summary != "")
            {
                summary += ConverterUtils.BREAKLINE;
            }
            return result;
        }
    }
}
