/*
 * Converts ACDB data from 9.0.9 to 9.0.10. ConvertVers builds one new version from the first
 * file's SWP, codec and CPL details and stamps it on every file. Before stamping, it patches voice
 * wake-up v2 data in AUDIOVOICE files whose SWP name matches SWP_MSM8998_WP. Afterwards it adds
 * RAS FIR definitions to the workspace through a static helper of another converter.
 * correctVoiceWakeUp_v2Data first rewrites a device property payload for devices on a target
 * topology, then re-keys table 14 calibration entries, and returns a summary message.
 */
using System;
using System.Collections.Generic;
using System.Text;

using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.IO;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;


namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    class Convert_9_0_9_to_9_0_10 : ACDBConverter
    {

        /// <summary>
        /// Compared with string.Equals, an exact case-sensitive match, to decide which AUDIOVOICE
        /// files get the wake-up patch.
        /// </summary>
        const string SWP_MSM8998_WP = "MSM8998.WP.1.0";

        /// <summary>
        /// class constructor to set version nos.
        /// </summary>
        public Convert_9_0_9_to_9_0_10()
            : base()
        {
            // FromVersion and ToVersion are set before GenerateSummary is called.
            FromVersion.Major = 9;
            FromVersion.Minor = 0;
            FromVersion.Revision = 9;

            ToVersion.Major = 9;
            ToVersion.Minor = 0;
            ToVersion.Revision = 10;
            GenerateSummary();
        }

        /// <summary>
        /// Converts ACDB files of qact 9.0.9 version to qact 9.0.10 version.
        /// </summary>
        /// <param name="sessionManager"></param>
        /// <returns></returns>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool success = true;
            List<IACDBFileManager> acdbManagers = null;

            // get acdb managers
            sessionManager.GetACDBFileManagers(out acdbManagers);
            AcdbVersionInfo newVersion = null;
            IACDBVersionInfo version = null;

            // get the version info
            if (acdbManagers.Count > 0)
            {
                // With no managers the conversion stops with a message before any file is changed.
                version = acdbManagers[0].FileInfo.VersionInfo;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }             
            // The same version object goes to every file, so all files get the first file's SWP,
            // codec and CPL values.
            newVersion = new AcdbVersionInfo(version.SWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, version.CodecName, version.CplInfo);           
            foreach (IACDBFileManager acdbManager in acdbManagers)
            {
                if (acdbManager.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                {
                    // The match uses each file's own SWP name. The patch runs before that file's
                    // version info is replaced.
                    if (acdbManager.FileInfo.VersionInfo.SWPName.Equals(SWP_MSM8998_WP))
                        {                            
                            // A \par is appended even when the returned message is empty.
                            ConversionSummary += correctVoiceWakeUp_v2Data(acdbManager) + "\\par ";
                        }
                }
                acdbManager.SetSoftwareVersionInfo(newVersion);
            }

            string RAS_Summary = "";
            // This runs after every file has been stamped with the new version, so a false return
            // leaves those version changes in place.
            bool flag = Convert_10_0_10_to_10_0_11.Add_RAS_FIR_DefinitionsToQWSPFile(sessionManager, ref RAS_Summary);
            ConversionSummary += RAS_Summary;
            ConversionSummary += "\\par ";
            if (!flag)
            {
                return false;
            }

            return success;
        }


        /// <summary>
        /// This function in charge of updating the channel count to 2 and channel mapping.
        /// </summary>
        /// <param name="acdbFilePro"> acdb file professional</param>
        public static string correctVoiceWakeUp_v2Data(IACDBFileManager acdbFilePro)
        {
            // The message stays empty unless at least one table 14 entry is re-keyed successfully.
            string mesg = "";

            bool CalGetSuccess = true;
            bool isUpdated = false;

            List<uint> AudioTopologyIdList = new List<uint>();
            AudioTopologyIdList.Add(0x12C00);

            // Set channel count to 2 in device properties
            uint targetCount = 0x12C0B;                     // Target topology id
            uint chnlCntVal = 2;
            byte[] chnlCntData = BitConverter.GetBytes(chnlCntVal);
            List<DeviceProperties> deviceProperties = new List<DeviceProperties>();
            acdbFilePro.GetAllDeviceInfo(out deviceProperties);

            foreach (DeviceProperties devProps in deviceProperties)
            {
                byte[] payLoad = null;
                // Only devices with an LSM v2 topology list that returns an entry at position 2
                // are examined.
                AudioTopologyList ATopoList = devProps.GetLSMTopology_V2();
                if (ATopoList != null)
                {
                    AudioTopology AudioTop = ATopoList.GetAudioTopology(2);
                    if (AudioTop != null)
                    {
                        int iOffset = 0;
                        // For a device whose position 2 topology equals targetCount, property
                        // 0x130E0's payload begins with a 4-byte count. A count of 1 becomes 2;
                        // any other count is kept.
                        if (AudioTop.TopologyId == targetCount)
                        {
                            PropertyData pData = devProps.GetPropertyData(0x130E0);
                            payLoad = pData.GeneratePayload();

                            uint tempValue = BitConverter.ToUInt32(payLoad, iOffset);

                            if (tempValue == 1)
                            {
                                Array.Copy(chnlCntData, 0, payLoad, iOffset, 4);
                                // The topology ID lands at offset 4 whether or not the count was
                                // rewritten.
                            }

                            // update topology
                            byte[] tptlgy = BitConverter.GetBytes(targetCount);
                            iOffset += 4;
                            Array.Copy(tptlgy, 0, payLoad, iOffset, tptlgy.Length);
                        }
                        // This runs only for devices whose index 2 topology matches the target.
                        // payLoad stays null otherwise.
                        if (payLoad != null)
                            acdbFilePro.SetDevicePropertyData(devProps.DeviceId, 0x130E0, payLoad);

                    }
                }
            }//END deviceProperties FOR loop              

            // move the calibration entries of table 14 to the updated topology
            List<PrimaryIndices> pIndicesList_TableId;
            // Second pass: table 14 entries are re-keyed for the whole file, independent of which
            // devices matched in the first pass.
            acdbFilePro.GetPrimeIndicesList(14, out pIndicesList_TableId);
            // With no primary indices the re-keying is skipped and the returned message stays
            // empty.
            if (pIndicesList_TableId == null || pIndicesList_TableId.Count == 0)
            {
                CalGetSuccess = false;
            }

            List<SecondaryIndices> sIndicesList = null;
            if (CalGetSuccess)
            {
                QSM_RESULT res = QSM_RESULT.SUCCESS;
                foreach (PrimaryIndices primeIndices_TableId in pIndicesList_TableId)
                {
                    sIndicesList = new List<SecondaryIndices>();
                    acdbFilePro.GetSecondaryIndicesList(14, primeIndices_TableId, out sIndicesList);
                    if (sIndicesList != null)
                    {
                        foreach (SecondaryIndices secIndices in sIndicesList)
                        {
                            // Only secondary entries whose first index value is 1 are moved.
                            if (secIndices.IdxValueList[0] == 1)
                            {
                                byte[] calData;
                                // The data is read, the old entry removed, and the same bytes
                                // written under the new key, so the entry is moved rather than
                                // copied.
                                acdbFilePro.GetCalData(14, primeIndices_TableId, secIndices, out calData);

                                //now delete this calibration
                                acdbFilePro.RemoveCalData(14, primeIndices_TableId, secIndices);

                                uint[] tempModuleIndexList = new uint[secIndices.IdxValueList.Count];

                                //copy because we don't know how to create empty secondary index
                                secIndices.IdxValueList.CopyTo(tempModuleIndexList, 0);

                                // For example, secondary values [1, a, b, c] become [2, a,
                                // 0x12C0D, c]: the first value and the second-to-last value
                                // change, and the rest are kept.
                                tempModuleIndexList[0] = 2;
                                tempModuleIndexList[secIndices.IdxValueList.Count - 2] = 0x12C0D;
                                SecondaryIndices modulePIdx = new SecondaryIndices(tempModuleIndexList);

                                // isUpdated turns true on the first successful write and stays
                                // true even if later writes fail.
                                res = acdbFilePro.SetCalData(14, primeIndices_TableId, modulePIdx, calData, true);
                                if (res == QSM_RESULT.SUCCESS)
                                    isUpdated = true;
                            }
                        }
                    }
                }
            }
            if (isUpdated == true)
            {
                mesg += ("Data for LSM_VOICE_WAKEUP_V2 updated successfully.\n");
            }
            return mesg;
        }
    }
}
