/*
 * Converts a loaded set of ACDB calibration files and the workspace from the 8996 7.1.0 software
 * version to the 8998 9.0.0 one. ConvertVers first edits each file through its file manager.
 * Global files go through static helpers of another converter class and through
 * DeprecateFPROV2EnchancedSpacialFilterSupport, and codec files go through the AVCS structure
 * update. It then makes workspace-wide changes through the session manager and finally stamps
 * every file with the new version. Each step appends RTF-formatted text to the inherited
 * ConversionSummary, and an exception skips only the remaining workspace steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.Xml;
using System.IO;
using obviro.mm.avt.UtilityLib.Enums;

namespace ACDBFileConversionUtility3.SWP_Conversions
{
    /// <summary>
    /// Pairs a fixed source and target version with the steps that carry data between them;
    /// FromVersion, ToVersion, ConversionSummary and GenerateSummary come from the base class.
    /// </summary>
    class Convert_8996_7_1_0_to_8998_9_0_0 : SWPConverter
    {
        /// <summary>
        /// Module ID that ConvertVers replaces in the workspace with the block described by the XML
        /// loaded there.
        /// </summary>
        public static uint TX_VOICE_FPECNS_QM = 0x10F08;
        /// <summary>
        /// Module ID of the replacement block; the same ID appears in that XML block element, and
        /// it is also passed as a module to replace.
        /// </summary>
        public static uint TX_VOICE_FLUENCE_PROV2 = 0x10F17;
        /// <summary>
        /// Matched against the last value of a secondary index to pick calibration entries for
        /// removal in DeprecateFPROV2EnchancedSpacialFilterSupport.
        /// </summary>
        public static uint TX_VOICE_PARAM_FSTV = 0x10EA9;

        /// <summary>
        /// Topology ID that ConvertVers maps to version 3 when updating topology versions.
        /// </summary>
        public static uint VOICE_TX_QuadMicFluence = 0x10F75;
        /// <summary>
        /// Topology ID that ConvertVers maps to version 2 in the same update.
        /// </summary>
        public static uint VOICE_TX_QM_FLUENCE_PROV2 = 0x10F87;

        /// <summary>
        /// Both versions are filled in before GenerateSummary runs, so they are already set when it
        /// is called.
        /// </summary>
        public Convert_8996_7_1_0_to_8998_9_0_0()
        {
            FromVersion.SWPName = "MSM8996.LA.1.0";
            FromVersion.Major = 7;
            FromVersion.Minor = 1;
            FromVersion.Revision = 0;

            ToVersion.SWPName = "MSM8998.LA.1.0";
            ToVersion.Major = 9;
            ToVersion.Minor = 0;
            ToVersion.Revision = 0;

            GenerateSummary();
        }



        /// <summary>
        /// Returns true only when removing and replacing workspace modules both succeed and no
        /// exception is thrown; the per-file helpers only add summary text and never clear the
        /// flag.
        /// </summary>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool hasNoError = true;
            List<IACDBFileManager> acdbFilePros = null;
            sessionManager.GetACDBFileManagers(out acdbFilePros);
            string fromSWP = "";
            string toSWP = "";
            AcdbVersionInfo toVersion = null;
            IACDBVersionInfo fromVersiondInfo = null;

            if (acdbFilePros.Count > 0)
            {
                // The first file manager's version info stands for the whole set, and its codec
                // name and CPL info seed the target version for all files; for example,
                // "MSM8996.LA.1.0" becomes "MSM8998.LA.1.0".
                fromVersiondInfo = acdbFilePros[0].FileInfo.VersionInfo;
                fromSWP = fromVersiondInfo.SWPName;
                if (fromSWP.Contains("8996"))
                {
                    toSWP = fromSWP.Replace("8996", "8998");
                }
            }
            // If no file managers exist, fromVersiondInfo is still null here and toVersion is left null;
            // if the source name lacks "8996", toSWP stays empty.
            if (fromVersiondInfo != null)
            {
                toVersion = new AcdbVersionInfo(toSWP, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, fromVersiondInfo.CodecName, fromVersiondInfo.CplInfo);
            }

            // Module IDs dropped from both files and workspace; the same list feeds the
            // global-file removal, the codec AVCS update and the session manager call.
            List<uint> deprecatedModuleList = new List<uint>() { 0x10EED, 0x10EFD, 0x10EFE, 0x10EF8 };

            foreach (IACDBFileManager acdbFilePro in acdbFilePros)
            {
                // Files of other categories are not edited here but still receive the new version
                // at the end.
                if (acdbFilePro.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                {
                    ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.removeUnsupportedModules(acdbFilePro, deprecatedModuleList);
                    ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.updateFluenceProV1module_with_V2(acdbFilePro);
                    ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.updateFluenceProV1topo_with_V2(acdbFilePro);
                    ConversionSummary += DeprecateFPROV2EnchancedSpacialFilterSupport(acdbFilePro);
                }
                else if (acdbFilePro.FileInfo.FileType == FILE_CATEGORY.CODEC)
                {
                    ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.updateAVCSstructure(acdbFilePro, deprecatedModuleList);
                }
            }

            QSMResult res;

            try
            {
                string convertSUmmary = "";
                res = sessionManager.RemoveUnsupportedModules(DSP_TYPE.ADSP, deprecatedModuleList);
                if (res.Code == QSM_RESULT.SUCCESS)
                {
                    ConversionSummary += "Input: Workspace file \\par ";
                    ConversionSummary += convertSUmmary;
                    ConversionSummary += "\\par ";
                }
                else
                {
                    ConversionSummary += "Failed to remove deprecated modules in Workspace file. \\par";
                    hasNoError = false;
                }

                XmlDocument xmlDocument = new XmlDocument();
                // The document's FirstChild is the single Block element, used as the replacement
                // definition in both ReplaceModule calls.
                xmlDocument.LoadXml("<Block name=\"TX_VOICE_FLUENCE_PROV2\" ID=\"0x00010F17\" type=\"TX\" version=\"4\"/>");
                res = sessionManager.ReplaceModule(DSP_TYPE.ADSP, TX_VOICE_FPECNS_QM, xmlDocument.FirstChild);
                // res is reassigned here, so only this second call's result decides the summary
                // text and the flag.
                res = sessionManager.ReplaceModule(DSP_TYPE.ADSP, TX_VOICE_FLUENCE_PROV2, xmlDocument.FirstChild);
                if (res.Code == QSM_RESULT.SUCCESS)
                {
                    ConversionSummary += "Input: Workspace file \\par ";
                    ConversionSummary += convertSUmmary;
                    ConversionSummary += "\\par ";
                }
                else
                {
                    ConversionSummary += "Failed to replace modules in Workspace file. \\par";
                    hasNoError = false;
                }

                //Update Topology SWP numbers
                Dictionary<uint, uint> topoList = new Dictionary<uint, uint>();
                topoList.Add(0x10F77, 6);
                topoList.Add(0x10F8A, 2);
                topoList.Add(0x10F8B, 2);
                topoList.Add(0x10F71, 2);
                topoList.Add(0x10F72, 2);
                topoList.Add(0x10F73, 5);
                topoList.Add(0x10F74, 3);
                topoList.Add(VOICE_TX_QuadMicFluence, 3);
                topoList.Add(0x10F89, 2);
                topoList.Add(VOICE_TX_QM_FLUENCE_PROV2, 2);
                topoList.Add(0x10F88, 2);
                topoList.Add(0x10F86, 2);
                sessionManager.UpdateTopologyVersion(topoList);

                sessionManager.UpdateWSPVersionID("4");

                //remove AB view ids in topologies
                sessionManager.RemoveABViewIDInTopologies();
            }
            catch (Exception defaultException)
            {
                // Adds an RTF colour table whose second entry is red; \cf2 switches the error text
                // to red and \cf1 switches back.
                ConversionSummary += @"{\colortbl;\red0\green0\blue0;\red255\green0\blue0;}";
                ConversionSummary += @"\cf2 ";
                // Only the stack trace is recorded, not the exception message.
                ConversionSummary += "Failed updating workspace file! \\par Error: " + (defaultException).StackTrace;
                ConversionSummary += @"\cf1 \par \par ";
                hasNoError = false;
            }

            // Runs even after a failure or exception, so files are stamped whatever hasNoError
            // holds; with no file managers, toVersion is null but this loop has no iterations.
            foreach (var file in acdbFilePros)
            {
                file.SetSoftwareVersionInfo(toVersion);
            }
            return hasNoError;
        }

        /// <summary>
        /// Removes each calibration entry whose secondary index ends with TX_VOICE_PARAM_FSTV from
        /// a fixed set of table IDs, skipping tables that give back no primary index list. The
        /// result holds one error line per failed removal, plus a single success line if at least
        /// one removal worked.
        /// </summary>
        public static String DeprecateFPROV2EnchancedSpacialFilterSupport(IACDBFileManager acdbFilePro)
        {
            string summaryReport = "";
            bool hasDataToReprocessd = false;
            QSM_RESULT result;

            uint[] calTableIds = { 6, 1, 6, 2, 14, 18, 23, 24 };

            foreach (uint calTableId in calTableIds)
            {
                List<PrimaryIndices> primaryIndicesList;
                acdbFilePro.GetPrimeIndicesList(calTableId, out primaryIndicesList);

                if (primaryIndicesList != null)
                {
                    List<SecondaryIndices> secondaryIndicesList;
                    foreach (PrimaryIndices primaryIndices in primaryIndicesList)
                    {
                        acdbFilePro.GetSecondaryIndicesList(calTableId, primaryIndices, out secondaryIndicesList);

                        foreach (SecondaryIndices secondaryIndices in secondaryIndicesList)
                        {
                            // The last index value is taken as the parameter ID; an empty
                            // IdxValueList would index at -1 and throw.
                            if (secondaryIndices.IdxValueList[secondaryIndices.IdxValueList.Count - 1] == TX_VOICE_PARAM_FSTV)
                            {
                                result = acdbFilePro.RemoveCalData(calTableId, primaryIndices, secondaryIndices);
                                if (result != QSM_RESULT.SUCCESS)
                                {
                                    summaryReport += "Unable to remove cal data. \\par";
                                }
                                else
                                {
                                    hasDataToReprocessd = true;
                                }
                            }
                        }
                    }
                }
            }

            if (hasDataToReprocessd)
            {
                summaryReport += "--> Downgraded to FV 6.1 successfully. \\par";
            }
            return summaryReport;
        }
    }
}
