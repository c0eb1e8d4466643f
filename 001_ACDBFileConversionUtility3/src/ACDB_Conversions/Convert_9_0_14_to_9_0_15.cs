/*
 * Upgrades the session's ACDB files from 9.0.14 to 9.0.15. Every file gets the target version.
 * When the platform name is exactly SDM660.LA.1.0, each audio/voice file also has its DS1AP-keyed
 * calibration entries removed from the AUDPROC and VOCPROC tables by removeDolbyDS1ModuleData.
 * After the file loop, RemoveUnsupportedModules removes the DS1AP module itself from the
 * workspace. A failure of that workspace removal is the only failure after the start that makes
 * the method return false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.Enums;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using ACDBFileConversionUtility3.ACDB_Conversions;
using ResourcesLibrary;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    class Convert_9_0_14_to_9_0_15 : ACDBConverter
    {
        const string SWP_SDM660_LA = "SDM660.LA.1.0";

        public Convert_9_0_14_to_9_0_15()
        {
            FromVersion.Major = 9;
            FromVersion.Minor = 0;
            FromVersion.Revision = 14;
            ToVersion.Major = 9;
            ToVersion.Minor = 0;
            ToVersion.Revision = 15;
            GenerateSummary();
        }

        /// <summary>
        /// The file data is cleaned before the module is removed from the workspace.
        /// </summary>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool retVal = true;
            List<IACDBFileManager> acdbFileMgrs = null;

            sessionManager.GetACDBFileManagers(out acdbFileMgrs);
            IACDBVersionInfo inVersion = null;
            AcdbVersionInfo versionInfo = null;
            string inputSWPName = "";

            if (acdbFileMgrs.Count > 0)
            {
                inVersion = acdbFileMgrs[0].FileInfo.VersionInfo;
                inputSWPName = inVersion.SWPName;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }

            versionInfo = new AcdbVersionInfo(inVersion.SWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, inVersion.CodecName, inVersion.CplInfo);

            foreach (IACDBFileManager acdbMgr in acdbFileMgrs)
            {
                // The version is set before the table cleanup, so it stays set even if the cleanup
                // reports errors.
                acdbMgr.SetSoftwareVersionInfo(versionInfo);

                if ((inputSWPName.Equals(SWP_SDM660_LA)) && (acdbMgr.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE))
                {
                    List<uint> listOFTables = new List<uint>();
                    listOFTables.Add(ACDBCalTableIds.AUDPROC_TBL_ID);
                    listOFTables.Add(ACDBCalTableIds.VOCPROC_TBL_ID);

                    foreach (uint tblID in listOFTables)
                    {
                        // Each table is handled on its own, and the text it returns, including any
                        // error text, goes into the summary.
                        ConversionSummary += removeDolbyDS1ModuleData(acdbMgr, tblID);
                    }
                }
            }

            if ((inputSWPName.Equals(SWP_SDM660_LA)))
            {
                // Same ID as DS1AP_MODULE in the 9.0.10→9.0.11 converter and as the literal used
                // in removeDolbyDS1ModuleData.
                List<uint> legacyModuleList = new List<uint>() { 0x00010775 };
                QSMResult result = sessionManager.RemoveUnsupportedModules(DSP_TYPE.ADSP, legacyModuleList);

                if (result.Code == QSM_RESULT.SUCCESS)
                {
                    ConversionSummary += "Input: Removed DOLBY module from Workspace file \\par ";
                    ConversionSummary += "\\par ";
                }
                else
                {
                    ConversionSummary += "Failed to remove DOLBY modules in Workspace file. \\par";
                    retVal = false;
                }
            }

            return retVal;
        }
        /// <summary>
        /// Removes from one table every entry whose second-to-last index value is the DS1AP ID, and
        /// returns summary text. An empty primary index list, or an exception while reading it,
        /// skips the table and returns an empty string.
        /// </summary>
        public static string removeDolbyDS1ModuleData(IACDBFileManager acdbFilePro, uint tblID)
        {
            string retVal = "";
            bool bIsRemoved = true;
            bool bIsBlockFound = false;
            string erroString = "";
            List<PrimaryIndices> primIdxList = new List<PrimaryIndices>();
            List<SecondaryIndices> secIdxList = null;

            try
            {
                acdbFilePro.GetPrimeIndicesList(tblID, out primIdxList);

                // bIsRemoved acts here as a flag that means "the table has entries to scan".
                if ((primIdxList != null) && (primIdxList.Count == 0))
                {
                    bIsRemoved = false;
                }
            }
            catch
            {
                bIsRemoved = false;
            }

            if (bIsRemoved)
            {
                try
                {
                    foreach (PrimaryIndices primIdx in primIdxList)
                    {
                        secIdxList = new List<SecondaryIndices>();
                        acdbFilePro.GetSecondaryIndicesList(tblID, primIdx, out secIdxList);

                        if (secIdxList != null
                            && secIdxList.Count > 0)
                        {
                            foreach (SecondaryIndices secIdx in secIdxList)
                            {
                                // Needs more than two index values. For example, [a, b,
                                // 0x00010775, p] matches, while a two-value list is skipped even
                                // if its first value is the ID.
                                if (secIdx.IdxValueList.Count > 2 && secIdx.IdxValueList[secIdx.IdxValueList.Count - 2] == 0x00010775)
                                {
                                    if (acdbFilePro.RemoveCalData(tblID, primIdx, secIdx)
                                            != QSM_RESULT.SUCCESS)
                                    {
                                      // The break leaves only the loop over the current primary
                                      // index's secondary entries; scanning goes on with the next
                                      // primary index. Resetting bIsBlockFound drops the success
                                      // line unless a later removal succeeds.
                                      retVal = retVal + "Error: " + erroString + "\\par ";
                                        bIsBlockFound = false;
                                        break;
                                    }
                                    bIsBlockFound = true;
                                }
                            }
                        }
                    }
                }
                catch (Exception ec)
                {
                    // Entries already removed before the exception stay removed; the exception
                    // message is appended without a trailing \par.
                    retVal = retVal + "Error while removing the data." + ec.Message;
                }
            }

            if (bIsBlockFound)
            {
                retVal += "--> Removed DOLBY Module from Audproc/vocproc tables \\par ";
            }
            return retVal;
        }
    }
}
