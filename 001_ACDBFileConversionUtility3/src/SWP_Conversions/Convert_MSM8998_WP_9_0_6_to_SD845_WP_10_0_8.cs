using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using System.Collections.Generic;
using System.Xml;
using System.Windows;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using ACDBFileConversionUtility3.ACDB_Conversions;
using System.Windows.Controls;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ACDBFileConversionUtility3.SWP_Conversions
{
    /// <summary>
    /// Converts MSM8998.WP.1.0 version 9.0.6 to SD845.WP.1.0 version 10.0.8, changing the platform
    /// name as well as the version.
    /// </summary>
    class Convert_MSM8998_WP_9_0_6_to_SD845_WP_10_0_8 : SWPConverter
    {
        private const uint DS1AP_MODULE = 0x00010775; // 67445
        private const uint VERSION_0 = 0x00000000;

        public Convert_MSM8998_WP_9_0_6_to_SD845_WP_10_0_8() : base()
        {
            FromVersion.SWPName = "MSM8998.WP.1.0";
            FromVersion.Major = 9;
            FromVersion.Minor = 0;
            FromVersion.Revision = 6;
            ToVersion.SWPName = "SD845.WP.1.0";
            ToVersion.Major = 10;
            ToVersion.Minor = 0;
            ToVersion.Revision = 8;
            ToVersion.CplInfo = 0;

            GenerateSummary();
        }

        /*
         * - Added new "Device Properties" structure in .acdb file to support SiP-16 subsystem. See updated 80-NV032-8 for details.
         * - Added SWP version 10.0 to support SWP association.
         * - Update the data related to ANC structure ACDB file for MSM and QCS
         * - Updated Modules present in .qwsp file
         */
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool bRet = true;

            List<IACDBFileManager> acdbFileManagers;
            sessionManager.GetACDBFileManagers(out acdbFileManagers);

            AcdbVersionInfo toVersion = null;
            IACDBVersionInfo currentVersion = null;

            // proceed only if necessary conditions are confirmed.
            if (acdbFileManagers.Count > 0)
            {
                currentVersion = acdbFileManagers[0].FileInfo.VersionInfo;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }

            // (1) Update all acdb file(s) to support WDSP entries in device properties. 
            string summary = "";
            bRet = Convert_9_0_2_to_10_0_0.AddSupportWDSPDevicePropterty(sessionManager, ref summary);
            ConversionSummary += summary;
            if (bRet == false)
            {
                return false;
            }
            // (2) Update Parameter Definitions in workspace file.
            bRet = ACDB_Conversions.Convert_10_0_6_to_10_0_7.UpdteWDSPParameterDefinitionsInQWSPFile(sessionManager, ref summary);
            ConversionSummary += summary;
            if (bRet == false)
            {
                return false;
            }
            // (3) Update the data related to ANC structure
            QSMResult qsmRet = new QSMResult();
            XmlDocument xmlDoc = new XmlDocument();
            uint? ds1ap_module_version;
            qsmRet = sessionManager.GetModuleVersion(DS1AP_MODULE, out ds1ap_module_version);
            if (qsmRet.Code != QSM_RESULT.SUCCESS)
            {
                ConversionSummary += "--> Unable to get version for DS1AP module!";
                return false;
            }
            List<uint> mods = Convert_9_0_6_to_9_0_7.GetTopologyListContainingModule(sessionManager, DS1AP_MODULE);
            foreach (IACDBFileManager mgr in acdbFileManagers)
            {
                // DS1AP data is rewritten only in runtime files, and only while the workspace
                // still reports module version 0.
                if ((mgr.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE) && (ds1ap_module_version.Value == VERSION_0))
                {
                    ConversionSummary += Convert_9_0_6_to_9_0_7.DS1AP_Updates(mgr, mods);
                }
            }
            // This test uses the version read before the loop, and the workspace is changed only
            // after every file has been updated.
            if (ds1ap_module_version.Value == VERSION_0)
            {
                xmlDoc.LoadXml(@"<BLOCK_LIST><Block name=""AUDIO_DS1AP"" ID=""0x00010775"" version=""2"" type=""RX"" /></BLOCK_LIST>");

                // Only the last block's result is kept in qsmRet; with this one-block list that is
                // the single update.
                foreach (XmlNode blockNode in xmlDoc.FirstChild)
                {
                    qsmRet = sessionManager.UpdateModuleVersion(DSP_TYPE.ADSP,
                        ConverterUtils.ConvertIDStrToUInt32(blockNode.Attributes["ID"].Value), blockNode, false);
                }
                // When the update fails, the summary records it and the conversion stops.
                if (qsmRet.Code == QSM_RESULT.SUCCESS)
                {
                    string qwspSummary = "--> Updated DS1AP module version. \\par ";
                    ConversionSummary += "Input: Workspace file \\par ";
                    ConversionSummary += qwspSummary;
                    ConversionSummary += "\\par ";
                }
                else
                {
                    ConversionSummary += "--> Unable to update version for DS1AP module!";
                    return false;
                }
            }
            // Unlike the other steps, the platform name comes from ToVersion here, because this
            // conversion moves the files to a new platform.
            toVersion = new AcdbVersionInfo(ToVersion.SWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision,
                currentVersion.CodecName, ToVersion.CplInfo);
            foreach (IACDBFileManager mgr in acdbFileManagers)
            {
                string summaryMsg = "";
                // ANC data is refreshed only for General-category files; a failure is written to
                // the summary and makes the conversion return false, but does not stop the stamping.
                if (mgr.FileInfo.DeviceCategory == ResourcesLibrary.DeviceCategoryInfo.General)
                {
                    qsmRet = Convert_10_0_0_to_10_0_1.UpdateANCData(mgr, sessionManager, ref summaryMsg);
                    if (qsmRet.Code != QSM_RESULT.SUCCESS) { ConversionSummary += "Unable to update ANC structure."; bRet = false; }
                    else { ConversionSummary += "Updated ANC structure successfully."; }
                    ConversionSummary += summaryMsg;
                }
                // A failed stamping on any file is kept in bRet.
                bRet = mgr.SetSoftwareVersionInfo(toVersion) && bRet;
            }
            return bRet;
        }
    }
}
