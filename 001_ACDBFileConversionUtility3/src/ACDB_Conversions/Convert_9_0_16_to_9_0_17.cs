/*
 * Upgrades a loaded ACDB session from 9.0.16 to 9.0.17. ConvertVers first stamps every file
 * manager with the new version, copying SWP name, codec and CplInfo from the first file. It then
 * loads the VOICE_COPP_RX topology definition for the default voice RX topology ID as XML and
 * scans its module sequence for two module IDs. Only when the first module is absent does it set a
 * new topology version, chosen by whether the second module is present. The outcome of that update
 * is written to ConversionSummary. A missing topology, or the first module being present, ends the
 * conversion successfully with no topology change.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    class Convert_9_0_16_to_9_0_17 : ACDBConverter
    {
        /// <summary>
        /// Topology ID looked up under AREA.VOICE_COPP_RX and used as the dictionary key when its
        /// version is updated.
        /// </summary>
        const uint VOICE_RX_Default_TOP_ID = 0x10F77;

        public Convert_9_0_16_to_9_0_17()
        {
            this.FromVersion.Major = 9;
            this.FromVersion.Minor = 0;
            this.FromVersion.Revision = 16;
            // CplInfo is zero on both versions here, yet ConvertVers copies CplInfo from the
            // loaded file rather than using ToVersion.CplInfo.
            this.FromVersion.CplInfo = 0;
            this.ToVersion.Major = 9;
            this.ToVersion.Minor = 0;
            this.ToVersion.Revision = 17;
            this.ToVersion.CplInfo = 0;
            this.GenerateSummary();
        }

        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool statusSuccess = true;

            List<IACDBFileManager> fileManagers = null;
            sessionManager.GetACDBFileManagers(out fileManagers);
            AcdbVersionInfo newVersionData = null;
            com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.IACDBVersionInfo oldVersionData = null;
            if (fileManagers.Count > 0)
            {
                oldVersionData = fileManagers[0].FileInfo.VersionInfo;
                string SWPName = oldVersionData.SWPName;
            }
            else
            {
                // Returning here skips both the version stamp and the topology update.
                this.ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }
            newVersionData = new AcdbVersionInfo(oldVersionData.SWPName, this.ToVersion.Major, this.ToVersion.Minor, this.ToVersion.Revision, oldVersionData.CodecName, oldVersionData.CplInfo);
            foreach (IACDBFileManager acdbFileMgr in fileManagers)
            {
                acdbFileMgr.SetSoftwareVersionInfo(newVersionData);
            }


            // Update the VOICE_RX_Default version
            String VoiceRxPreTopologyDefinition;
            // Get voice rx pre topology definition
            sessionManager.GetTopologyDefinition(AREA.VOICE_COPP_RX, VOICE_RX_Default_TOP_ID, out VoiceRxPreTopologyDefinition);

            // A null definition leaves nothing to update, so the version stamp alone counts as
            // success.
            if (VoiceRxPreTopologyDefinition == null)
            {
                return true;
            }

            XmlDocument topologyDefinition = new XmlDocument();
            // Malformed XML makes LoadXml throw, and the exception leaves ConvertVers after the
            // file versions above have already been stamped.
            topologyDefinition.LoadXml(VoiceRxPreTopologyDefinition);
            XmlNode topologyDef = topologyDefinition.DocumentElement;
            TopologyDefinition voiceRxTopology = new TopologyDefinition(topologyDef);

            Dictionary<uint, uint> modifiedTopologyVersions = new Dictionary<uint, uint>();

            // Check whether the CVP and EF modules are present.
            bool isCvpPresent = false;
            bool isEfnsvPresent = false;

            // Both flags are set independently, so a single pass finds either module regardless of
            // order or repeats.
            foreach (ModuleSequenceInfo moduleInf in voiceRxTopology.ModuleSequenceList)
            {
                if (moduleInf.ModuleId == 0x10EED)
                {
                    isCvpPresent = true;
                }
                if (moduleInf.ModuleId == 0x10F20)
                {
                    isEfnsvPresent = true;
                }

            }

            // Outcomes: 0x10EED present means no change and a true return; 0x10EED absent with
            // 0x10F20 present gives version 6; both absent gives version 7.
            if (!isCvpPresent)
            {
                if (isEfnsvPresent)
                {
                    modifiedTopologyVersions.Add(VOICE_RX_Default_TOP_ID, 0x00006);
                }
                else
                {
                    modifiedTopologyVersions.Add(VOICE_RX_Default_TOP_ID, 0x00007);
                }
            }
            else
            {
                // statusSuccess is still true here, since nothing before this point clears it.
                return statusSuccess; 
            }

            // The dictionary holds exactly one entry here, mapping the topology ID to its new
            // version.
            QSMResult updateRes = sessionManager.UpdateTopologyVersion(modifiedTopologyVersions);
            string updateSummary;

            if (updateRes.Code == QSM_RESULT.SUCCESS)
            {
                updateSummary = "Updated the topology version VOICE_RX_Default";

                this.ConversionSummary += "Input: Workspace file \\par ";
                this.ConversionSummary += updateSummary;
                this.ConversionSummary += "\\par ";
            }
            else
            {
                // The file versions stay stamped as 9.0.17 even though false is returned.
                this.ConversionSummary += "Failed to update VOICE_RX_Default version \\par";
                statusSuccess = false;
            }

            return(statusSuccess);
        }
    }
}
