/*
 * Applies a workspace upgrade from version 9.1.0 to 9.1.1 through the session manager. ConvertVers
 * stamps every loaded ACDB file with the new version and strips Timewarp calibration data from
 * global files using removeTimewrapModule. It then adds three voice topologies, raises four
 * topologies to version 2, removes the Timewarp module definition and adds six audio module
 * definitions. Each step appends a line to the shared ConversionSummary text. The return value is
 * false only if removing the module definition or adding a module definition fails.
 */
using System.Collections.Generic;
using System.Xml;
using obviro.mm.avt.UtilityLib;
using QACTSessionManagerNS = com.obviro.mm.avt.qact.QACTSessionManagerNS;
using Enums = obviro.mm.avt.UtilityLib.Enums;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    internal class Convert_9_1_0_to_9_1_1 : ACDBConverter 
    {
        #region Added Data Files
        /// <summary>
        /// Module ID used in two places: matched against the first primary index value of
        /// TID_MODULE_LSM_LIST rows, and passed in the removal list to RemoveUnsupportedModules.
        /// </summary>
        private const int VOICE_MODULE_TIMEWARP = 69387;

        #endregion

        /// <summary>
        /// Table ID that removeTimewrapModule passes to every index lookup and to RemoveCalData.
        /// </summary>
        private const uint TID_MODULE_LSM_LIST = 25;

        /// <summary>
        /// The from and to versions are filled in before GenerateSummary runs, so that call sees
        /// both versions set.
        /// </summary>
        public Convert_9_1_0_to_9_1_1()
            : base()
        {
            this.FromVersion.Major = 9;
            this.FromVersion.Minor = 1;
            this.FromVersion.Revision = 0;
            this.FromVersion.CplInfo = 0;

            this.ToVersion.Major = 9;
            this.ToVersion.Minor = 1;
            this.ToVersion.Revision = 1;
            this.ToVersion.CplInfo = 0;

            this.GenerateSummary();
        }

        /// Method to convert the loaded SWP to another version.
        public override bool ConvertVers(QACTSessionManagerNS.IQACTSessionManager sessionManager)
        {
            bool result = true;

            List<QACTSessionManagerNS.ACDBFileManagerNS.IACDBFileManager> csfileManagerList;

            sessionManager.GetACDBFileManagers(out csfileManagerList);

            string swpName = "";
            QACTSessionManagerNS.ACDBFileManagerNS.IACDBVersionInfo acdbVerInfo = null;
            // The SWP name and codec name are read from the first file manager only and reused for
            // every file's new version info.
            if (csfileManagerList.Count > 0)
            {
                acdbVerInfo = csfileManagerList[0].FileInfo.VersionInfo;
                swpName = acdbVerInfo.SWPName;
            }

            List<uint> removeList = new List<uint>() { VOICE_MODULE_TIMEWARP };
            // Keeps the existing SWP and codec names but takes major, minor, revision and CplInfo
            // from ToVersion, so each file reports 9.1.1.
            QACTSessionManagerNS.ACDBFileManagerNS.AcdbVersionInfo versionInfo = new QACTSessionManagerNS.ACDBFileManagerNS.AcdbVersionInfo(
                                            swpName,
                                            ToVersion.Major,
                                            ToVersion.Minor,
                                            ToVersion.Revision,
                                            acdbVerInfo.CodecName,
                                            ToVersion.CplInfo);
            foreach (QACTSessionManagerNS.ACDBFileManagerNS.IACDBFileManager fileMgr in csfileManagerList)
            {
                // Only GLOBAL files have Timewarp rows removed, but every file gets the new
                // version info below; the text returned by removeTimewrapModule is appended as is.
                if (fileMgr.FileInfo.FileType == QACTSessionManagerNS.ACDBFileManagerNS.FILE_CATEGORY.GLOBAL)
                {
                    this.ConversionSummary += removeTimewrapModule(fileMgr);
                }

                fileMgr.SetSoftwareVersionInfo(versionInfo);
                // Reset on each pass, so nothing in this loop can make the method return false.
                result = true;
            }

            // Add Voice topologies
            string summary = "";
            QACTSessionManagerNS.IConversionWizardDataProcessor dataProcessor =
                sessionManager;
            {
                QACTSessionManagerNS.QSMResult QSMResult = new QACTSessionManagerNS.QSMResult();
                XmlDocument xmlDoc = new XmlDocument();

                // With no XML declaration in the string, FirstChild is the TOPOLOGY element
                // itself, which is what AddNewTopology receives.
                xmlDoc.LoadXml(
                    @"<TOPOLOGY name=""VOICE_RX_Default_V2"" ID=""0x00010F8A"" type=""RX"" version=""2""><Block name=""RX_GAIN"" ID=""0x00010F20"" /><Block name=""RX_VOICE_FNS"" ID=""0x00010EEB"" dynamicModule=""true"" /><Block name=""RX_VOICE_WV_V2"" ID=""0x00010F1A"" /><Block name=""RX_VOICE_WV"" ID=""0x00010EE2"" /><Block name=""RX_VOICE_AIG"" ID=""0x00010EFF"" gain_dependant=""Yes"" inBasicView=""true"" /><Block name=""RX_VOICE_DRC"" ID=""0x00010EF2"" gain_dependant=""Yes"" inBasicView=""true"" /><Block name=""RX_VOICE_FIR"" ID=""0x00010EEA"" gain_dependant=""Yes"" /><Block name=""RX_VOICE_IIR"" ID=""0x00010EE8"" gain_dependant=""Yes"" inBasicView=""true"" /><Block name=""RX_VOICE_VOL"" ID=""0x00010EF5"" gain_dependant=""Yes"" inBasicView=""true"" />         <Block name=""RX_VOICE_AVC_RVE"" ID=""0x00010EE4"" />         <Block name=""RX_VOICE_DEC_GAIN"" ID=""0x00010EFA"" inBasicView=""true"" /><Block name=""RX_VOICE_PBE"" ID=""0x00010EE5"" /><Block name=""RX_VOICE_HPF"" ID=""0x00010F12"" /><Block name=""RX_VOICE_MBDRC_V2"" ID=""0x00010F23"" dynamicModule=""true"" /><Block name=""RX_VOICE_SPKR_GAIN"" ID=""0x00010EF9"" inBasicView=""true"" /></TOPOLOGY>");
                QSMResult = dataProcessor.AddNewTopology(xmlDoc.FirstChild, Enums.AREA.VOICE_COPP_RX);
                // A failed topology addition adds no summary line and does not change the result.
                if (QSMResult.Code == QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                {
                    summary = "Added support for VOICE_RX_Default_V2.";
                    this.AddToConversionSummary(summary);
                }

                // Clears the previous topology so the document holds only the next one after
                // LoadXml.
                xmlDoc.RemoveAll();
                xmlDoc.LoadXml(
                    @"<TOPOLOGY name=""VOICE_TX_SM_ECNS_V2"" ID=""0x00010F89"" type=""TX"" version=""2""><Block name=""TX_VOICE_IIR"" ID=""0x00010EE7"" dynamicModule=""true"" /><Block name=""TX_VOICE_FIR"" ID=""0x00010EE9"" dynamicModule=""true"" /><Block name=""TX_VOICE_AIG"" ID=""0x00010F00"" /><Block name=""TX_VOICE_DRC"" ID=""0x00010EF3"" dynamicModule=""true"" inBasicView=""true"" /><Block name=""TX_VOICE_VOL"" ID=""0x00010EF4"" inBasicView=""true"" /><Block name=""TX_VOICE_SMECNS_V2"" ID=""0x00010F1F"" version=""3"" type=""TX"" /><Block name=""TX_VOICE_IIR_MIC1"" ID=""0x00010EF0"" inBasicView=""true"" /><Block name=""TX_VOICE_MIC_GAIN"" ID=""0x00010EF7"" inBasicView=""true"" /><Block name=""TX_VOICE_HPF"" ID=""0x00010F11"" /></TOPOLOGY>");
                QSMResult = dataProcessor.AddNewTopology(xmlDoc.FirstChild, Enums.AREA.VOICE_COPP_TX);
                QSMResult = dataProcessor.AddNewTopology(xmlDoc.FirstChild, Enums.AREA.VOICE_COPP_TX);
                if (QSMResult.Code == QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                {
                    summary = "Added support for VOICE_TX_SM_ECNS_V2.";
                    this.AddToConversionSummary(summary);
                }

                xmlDoc.RemoveAll();
                xmlDoc.LoadXml(
                    @"<TOPOLOGY name=""VOICE_TX_QuadMicFluence"" ID=""0x00010F75"" type=""TX"" version=""3""><Block name=""TX_VOICE_IIR"" ID=""0x00010EE7"" dynamicModule=""true"" /><Block name=""TX_VOICE_FIR"" ID=""0x00010EE9"" dynamicModule=""true"" /><Block name=""TX_VOICE_AIG"" ID=""0x00010F00"" /><Block name=""TX_VOICE_DRC"" ID=""0x00010EF3"" dynamicModule=""true"" inBasicView=""true"" /><Block name=""TX_VOICE_VOL"" ID=""0x00010EF4"" inBasicView=""true"" /><Block name=""TX_VOICE_IIR_MIC1"" ID=""0x00010EF0"" inBasicView=""true"" /><Block name=""TX_VOICE_IIR_MIC2"" ID=""0x00010EF1"" inBasicView=""true"" /><Block name=""TX_VOICE_MIC_GAIN"" ID=""0x00010EF7"" inBasicView=""true"" /><Block name=""TX_VOICE_HPF"" ID=""0x00010F11"" /><Block name=""TX_VOICE_FLUENCE_PROV2"" ID=""0x00010F17"" version=""6"" type=""TX"" /><Block name=""TX_VOICE_IIR_MIC3"" ID=""0x00010F03"" /><Block name=""TX_VOICE_IIR_MIC4"" ID=""0x00010F04"" /></TOPOLOGY>");
                QSMResult = dataProcessor.AddNewTopology(xmlDoc.FirstChild, Enums.AREA.VOICE_COPP_TX);
                QSMResult = dataProcessor.AddNewTopology(xmlDoc.FirstChild, Enums.AREA.VOICE_COPP_TX);

                if (QSMResult.Code == QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                {
                    summary = "Added support for VOICE_TX_QuadMicFluence.";
                    this.AddToConversionSummary(summary);
                }

                // Update the versions of these topologies to version 2
                {
                    // Maps topology ID to its new version number; Dictionary.Add throws if an ID
                    // is added twice.
                    Dictionary<uint, uint> topologiesToUpdate = new Dictionary<uint, uint>();

                    topologiesToUpdate.Add(69008, 2);
                    topologiesToUpdate.Add(67360, 2);
                    topologiesToUpdate.Add(66363, 2);
                    topologiesToUpdate.Add(67435, 2);

                    // The outcome of the version update is not checked and never reaches the
                    // summary or the result.
                    dataProcessor.UpdateTopologyVersion(topologiesToUpdate);

                    // Remove Timewarp
                    QSMResult = dataProcessor.RemoveUnsupportedModules(Enums.DSP_TYPE.ADSP, removeList);
                    // Unlike the topology additions, a failure here is reported in the summary and
                    // makes the method return false.
                    if (QSMResult.Code == QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                    {
                        summary = "Removed support for RX_VOICE_TIMEWARP.";
                        this.AddToConversionSummary(summary);
                    }
                    else
                    {
                        this.ConversionSummary += @"Failed to remove RX_VOICE_TIMEWARP definitions. \par";
                        result = false;
                    }

                    // Add module definitions
                    xmlDoc.RemoveAll();
                    // A fresh document is created for the BLOCK_LIST before the module definitions
                    // are loaded.
                    xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml(
                        @"<BLOCK_LIST><Block name=""AUDIO_COMPRESSED_LATENCY"" ID=""0x0001076E"" version=""0"" type=""RX"" /><Block name=""AUDIO_DELAY"" ID=""0x00010772"" version=""0"" type=""RX"" /><Block name=""AUDIO_DTS_HPX_POSTMIX"" ID=""0x0001077B"" version=""0"" type=""RX"" /><Block name=""AUDIO_DTS_HPX_PREMIX"" ID=""0x0001077C"" version=""0"" type=""RX"" /><Block name=""AUDIO_MFC"" ID=""0x00010912"" version=""0"" type=""BOTH"" /><Block name=""VBAT_MONITOR"" ID=""0x000131D1"" version=""0"" type=""BOTH"" /></BLOCK_LIST>");
                    // A failure on any AddModuleDefinition is remembered and reported by the
                    // check below.
                    bool moduleAddFailed = false;
                    // Iterates over the Block children of BLOCK_LIST and passes each node to
                    // AddModuleDefinition.
                    foreach (XmlNode moduleNode in xmlDoc.FirstChild)
                    {
                        xmlDoc.RemoveAll();
                        QSMResult = dataProcessor.AddModuleDefinition(Enums.DSP_TYPE.ADSP, moduleNode);
                        if (QSMResult.Code != QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                        {
                            // The flag records whether any earlier addition failed, since
                            // QSMResult holds only the last call's outcome.
                            moduleAddFailed = true;
                        }
                    }

                    // The success line is written only if no addition failed; otherwise a failure
                    // line is written and the result becomes false.
                    if (!moduleAddFailed && QSMResult.Code == QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                    {
                        summary = "Added support for AUDIO_COMPRESSED_LATENCY/MUTE, AUDIO_DELAY, DTS POSTMIX/PREMIX, AUDIO_MFC and VBAT.";
                        this.AddToConversionSummary(summary);
                    }
                    else
                    {
                        this.ConversionSummary += @"Failed to add modules in Workspace file. \par";
                        result = false;
                    }

                    return result;
                }
            }
        }

        /// <summary>
        /// Wraps one summary entry as the fixed "Input: Workspace file" prefix, the given text and
        /// a trailing \par paragraph marker, matching the markers used for the other summary lines.
        /// </summary>
        private void AddToConversionSummary(string summary)
        {
            this.ConversionSummary += @"Input: Workspace file \par ";
            this.ConversionSummary += summary;
            this.ConversionSummary += @"\par ";
        }

        /// <summary>
        /// Looks up all primary indices of TID_MODULE_LSM_LIST. For each one whose first index
        /// value is VOICE_MODULE_TIMEWARP, it fetches that row's secondary indices and removes the
        /// calibration data for each pair. It returns summary text: an error line for each failed
        /// removal, plus a removal line if the last removal attempt succeeded.
        /// </summary>
        public static string removeTimewrapModule(QACTSessionManagerNS.ACDBFileManagerNS.IACDBFileManager acdbFilePro)
        {
            string result = "";
            // Holds the outcome of the most recent RemoveCalData call: true after a success and
            // false after a failure. A later matching primary index can set it back to true.
            bool flg = false; // track whether any parameter was removed or induced an Error
            string strerr = "";

            bool bPerformOperation = true;

            List<QACTSessionManagerNS.ACDBFileManagerNS.PrimaryIndices> pipl;
            acdbFilePro.GetPrimeIndicesList(TID_MODULE_LSM_LIST, out pipl);

            // An empty primary index list means the table has nothing to scan, so the removal pass
            // is skipped and an empty string is returned.
            if (pipl != null && pipl.Count == 0)
            {
                bPerformOperation = false;
            }

            List<QACTSessionManagerNS.ACDBFileManagerNS.SecondaryIndices> sipl = null;
            if (bPerformOperation)
            {
                QACTSessionManagerNS.QSM_RESULT qsmResult = QACTSessionManagerNS.QSM_RESULT.SUCCESS;
                foreach (QACTSessionManagerNS.ACDBFileManagerNS.PrimaryIndices pi in pipl)
                {
                    // if its Voice module Timewarp
                    if (pi.IdxValueList[0] == VOICE_MODULE_TIMEWARP)
                    {
                        sipl = new List<QACTSessionManagerNS.ACDBFileManagerNS.SecondaryIndices>();
                        acdbFilePro.GetSecondaryIndicesList(TID_MODULE_LSM_LIST, pi, out sipl);
                        // A null secondary list skips this primary index without adding any text.
                        if (sipl != null)
                        {
                            foreach (QACTSessionManagerNS.ACDBFileManagerNS.SecondaryIndices si in sipl)
                            {
                                qsmResult = acdbFilePro.RemoveCalData(TID_MODULE_LSM_LIST, pi, si);

                                if (qsmResult != QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                                {
                                    result += @"Error: " + strerr + @"\par ";
                                    flg = false;
                                    // The first failure stops removal for this primary index only;
                                    // the outer loop still checks the remaining primary indices.
                                    break;
                                }
                                else
                                {
                                    flg = true;
                                }
                            }
                        }
                    }
                }
            }

            // Adds the removal line only if the last RemoveCalData call succeeded, so an early
            // error followed by a later success yields both lines.
            if (flg)
            {
                result += @"--> Removed TimeWrap module from VocStreamStatic table " + @"\par ";
            }

            return result;
        }

    }
}
