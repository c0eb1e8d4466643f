/*
 * Converts a set of ACDB workspace files from one software version to the next by editing them
 * through the session manager. ConvertVers needs at least one file manager, and the first file
 * supplies the codec name for the new version record. It strips timewarp calibration data from
 * audio-voice files and adds three topologies. It bumps four topology versions, removes the
 * timewarp module definition, adds module definitions and a WDSP device property, and folds three
 * sub-areas into AFE_TX and AFE_RX before deleting them. Last it adds more modules and stamps the
 * new version on every file. Each step appends to ConversionSummary, and the bool result reports
 * failure.
 */
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace ACDBFileConversionUtility3.SWP_Conversions
{
    /// <summary>
    /// Converter between the two version records filled in by the constructor; ConvertVers does the
    /// work and calls the two static helpers below.
    /// </summary>
    class Convert_MSM8905_LF_9_1_0_to_MSM8905_LF_10_2_0:SWPConverter
    {
        /// <summary>
        /// Used twice: matched against the first primary index value of the VOC stream static
        /// table, and passed as the only entry of removeList to RemoveUnsupportedModules.
        /// </summary>
        const int VOICE_MODULE_TIMEWARP = 0x00010F0B;
        /// <summary>
        /// Table ID passed to every index lookup and RemoveCalData call in removeTimewrapModule.
        /// </summary>
        const uint VOC_STREAM_STATIC_TABLE = 25;
        /// <summary>
        /// Opaque property ID handed to AddANewDevicePropertyADSP.
        /// </summary>
        const uint CAPI_WDSP = 0x0001323E;

        /// <summary>
        /// GenerateSummary is called only after both the From and To version records are filled in.
        /// </summary>
        public Convert_MSM8905_LF_9_1_0_to_MSM8905_LF_10_2_0() : base()
        {
            FromVersion.SWPName = "MSM8905.LF.1.3";
            FromVersion.Major = 9;
            FromVersion.Minor = 1;
            FromVersion.Revision = 0;
            FromVersion.CplInfo = 0;

            ToVersion.SWPName = "MSM8905.LF.1.4.1";
            ToVersion.Major = 10;
            ToVersion.Minor = 2;
            ToVersion.Revision = 0;
            ToVersion.CplInfo = 0;

            GenerateSummary();
        }

        /// <summary>
        /// Returns false when there is no input file or the WDSP property cannot be added.
        /// Otherwise it returns overall, which only the timewarp definition removal and the module
        /// definition step clear. Failures of other steps only leave out their summary line.
        /// </summary>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool overall = true; // Overall Status

            List<IACDBFileManager> fileMgrList;
            // The list comes back through an out parameter and is used without a null check.
            sessionManager.GetACDBFileManagers(out fileMgrList);

            AcdbVersionInfo toVersionInfo = null;
            IACDBVersionInfo initialVersionInfo = null;

            // If user has selected an initial workspace file
            if (fileMgrList.Count > 0)
            {
                // Only the first file's version info is kept; its CodecName goes into the version
                // record stamped on all files at the end.
                initialVersionInfo = fileMgrList[0].FileInfo.VersionInfo;
            }
            else
            {
                // Returns before any file or definition is touched.
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }

            // Remove before beginning conversion of internal data structures
            List<uint> removeList = new List<uint> { VOICE_MODULE_TIMEWARP };

            // Process all the ACDB files.
            foreach (IACDBFileManager fileMgr in fileMgrList)
            {
                // Only AUDIOVOICE files are scanned for timewarp calibration data; the helper
                // returns an empty string when it removes nothing, so the summary is unchanged.
                if (fileMgr.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                {
                    ConversionSummary += removeTimewrapModule(fileMgr);
                }
            }

            string result = "";

            QSMResult ret = new QSMResult();

            // One document is reused for the three topology fragments, cleared with RemoveAll
            // between loads.
            XmlDocument xml = new XmlDocument();

            // The string has no XML declaration, so xml.FirstChild is the TOPOLOGY element that
            // AddNewTopology receives.
            xml.LoadXml("<TOPOLOGY name=\"VOICE_RX_Default_V2\" ID=\"0x00010F8A\" type=\"RX\" version=\"2\">" +
                        "<Block name=\"RX_GAIN\" ID=\"0x00010F20\" />" +
                        "<Block name=\"RX_VOICE_FNS\" ID=\"0x00010EEB\" dynamicModule=\"true\" />" +
                        "<Block name=\"RX_VOICE_WV_V2\" ID=\"0x00010F1A\" />" +
                        "<Block name=\"RX_VOICE_WV\" ID=\"0x00010EE2\" />" +
                        "<Block name=\"RX_VOICE_AIG\" ID=\"0x00010EFF\" gain_dependant=\"Yes\" inBasicView=\"true\" />" +
                        "<Block name=\"RX_VOICE_DRC\" ID=\"0x00010EF2\" gain_dependant=\"Yes\" inBasicView=\"true\" />" +
                        "<Block name=\"RX_VOICE_FIR\" ID=\"0x00010EEA\" gain_dependant=\"Yes\" />" +
                        "<Block name=\"RX_VOICE_IIR\" ID=\"0x00010EE8\" gain_dependant=\"Yes\" inBasicView=\"true\" />" +
                        "<Block name=\"RX_VOICE_VOL\" ID=\"0x00010EF5\" gain_dependant=\"Yes\" inBasicView=\"true\" />" +
                        "<Block name=\"RX_VOICE_AVC_RVE\" ID=\"0x00010EE4\" />" +
                        "<Block name=\"RX_VOICE_DEC_GAIN\" ID=\"0x00010EFA\" inBasicView=\"true\" />" +
                        "<Block name=\"RX_VOICE_PBE\" ID=\"0x00010EE5\" />" +
                        "<Block name=\"RX_VOICE_HPF\" ID=\"0x00010F12\" />" +
                        "<Block name=\"RX_VOICE_MBDRC_V2\" ID=\"0x00010F23\" dynamicModule=\"true\" />" +
                        "<Block name=\"RX_VOICE_SPKR_GAIN\" ID=\"0x00010EF9\" inBasicView=\"true\" />" +
                        "</TOPOLOGY>");

            // A failed add writes no summary line and leaves overall unchanged.
            ret = sessionManager.AddNewTopology(xml.FirstChild, AREA.VOICE_COPP_RX);
            if (ret.Code == QSM_RESULT.SUCCESS)
            {
                result = "Added support for VOICE_RX_Default_V2.";
                ConversionSummary += "Input: Workspace file \\par ";
                ConversionSummary += result + "\\par ";
            }

            xml.RemoveAll();

            xml.LoadXml("<TOPOLOGY name=\"VOICE_TX_SM_ECNS_V2\" ID=\"0x00010F89\" type=\"TX\" version=\"2\">" +
                        "<Block name=\"TX_VOICE_IIR\" ID=\"0x00010EE7\" dynamicModule=\"true\" />" +
                        "<Block name=\"TX_VOICE_FIR\" ID=\"0x00010EE9\" dynamicModule=\"true\" />" +
                        "<Block name=\"TX_VOICE_AIG\" ID=\"0x00010F00\" />" +
                        "<Block name=\"TX_VOICE_DRC\" ID=\"0x00010EF3\" dynamicModule=\"true\" inBasicView=\"true\" />" +
                        "<Block name=\"TX_VOICE_VOL\" ID=\"0x00010EF4\" inBasicView=\"true\" />" +
                        "<Block name=\"TX_VOICE_SMECNS_V2\" ID=\"0x00010F1F\" version=\"3\" type=\"TX\" />" +
                        "<Block name=\"TX_VOICE_IIR_MIC1\" ID=\"0x00010EF0\" inBasicView=\"true\" />" +
                        "<Block name=\"TX_VOICE_MIC_GAIN\" ID=\"0x00010EF7\" inBasicView=\"true\" />" +
                        "<Block name=\"TX_VOICE_HPF\" ID=\"0x00010F11\" />" +
                        "</TOPOLOGY>");

            // Only the result left in ret by the second call decides whether the summary line
            // below is written.
            ret = sessionManager.AddNewTopology(xml.FirstChild, AREA.AFE_TX);
            ret = sessionManager.AddNewTopology(xml.FirstChild, AREA.AFE_TX);

            if (ret.Code == QSM_RESULT.SUCCESS)
            {
                result = "Added support for VOICE_TX_SM_ECNS_V2.";
                ConversionSummary += "Input: Workspace file \\par ";
                ConversionSummary += result + "\\par ";
            }

            xml.RemoveAll();

            xml.LoadXml("<TOPOLOGY name=\"VOICE_TX_QuadMicFluence\" ID=\"0x00010F75\" type=\"TX\" version=\"3\">" +
                        "<Block name=\"TX_VOICE_IIR\" ID=\"0x00010EE7\" dynamicModule=\"true\" />" +
                        "<Block name=\"TX_VOICE_FIR\" ID=\"0x00010EE9\" dynamicModule=\"true\" />" +
                        "<Block name=\"TX_VOICE_AIG\" ID=\"0x00010F00\" />" +
                        "<Block name=\"TX_VOICE_DRC\" ID=\"0x00010EF3\" dynamicModule=\"true\" inBasicView=\"true\" />" +
                        "<Block name=\"TX_VOICE_VOL\" ID=\"0x00010EF4\" inBasicView=\"true\" />" +
                        "<Block name=\"TX_VOICE_IIR_MIC1\" ID=\"0x00010EF0\" inBasicView=\"true\" />" +
                        "<Block name=\"TX_VOICE_IIR_MIC2\" ID=\"0x00010EF1\" inBasicView=\"true\" />" +
                        "<Block name=\"TX_VOICE_MIC_GAIN\" ID=\"0x00010EF7\" inBasicView=\"true\" />" +
                        "<Block name=\"TX_VOICE_HPF\" ID=\"0x00010F11\" />" +
                        "<Block name=\"TX_VOICE_FLUENCE_PROV2\" ID=\"0x00010F17\" version=\"6\" type=\"TX\" />" +
                        "<Block name=\"TX_VOICE_IIR_MIC3\" ID=\"0x00010F03\" />" +
                        "<Block name=\"TX_VOICE_IIR_MIC4\" ID=\"0x00010F04\" />" +
                        "</TOPOLOGY>");
            // As above, the summary line depends only on the second call's result.
            ret = sessionManager.AddNewTopology(xml.FirstChild, AREA.AFE_TX);
            ret = sessionManager.AddNewTopology(xml.FirstChild, AREA.AFE_TX);

            if (ret.Code == QSM_RESULT.SUCCESS)
            {
                result = "Added support for VOICE_TX_QuadMicFluence.";
                ConversionSummary += "Input: Workspace file \\par ";
                ConversionSummary += result + "\\par ";
            }

            // Maps topology IDs to the version they are set to, here 2 for all four;
            // Dictionary.Add would throw if an ID were repeated.
            Dictionary<uint, uint> top2Ver = new Dictionary<uint, uint>();
            top2Ver.Add(0x00010D90, 2);
            top2Ver.Add(0x00010720, 2);
            top2Ver.Add(0x0001033B, 2);
            top2Ver.Add(0x0001076B, 2);

            // The result of the version update is not checked.
            sessionManager.UpdateTopologyVersion(top2Ver);

            // Deletes the ADSP module definitions whose IDs are in removeList; on failure overall
            // is cleared but conversion carries on.
            ret = sessionManager.RemoveUnsupportedModules(DSP_TYPE.ADSP, removeList);
            if (ret.Code == QSM_RESULT.SUCCESS)
            {
                result = "Removed support for RX_VOICE_TIMEWARP.";
                ConversionSummary += "Input: Workspace file \\par ";
                ConversionSummary += result + "\\par ";
            }
            else
            {
                ConversionSummary += "Failed to remove RX_VOICE_TIMEWARP definitions. \\par";
                overall = false;
            }

            xml.RemoveAll();

            // A fresh document holds the block list so nothing from the topology fragments
            // remains.
            xml = new XmlDocument();

            // Each Block child of BLOCK_LIST is one module definition to add for the ADSP.
            xml.LoadXml("<BLOCK_LIST>"+
                            "<Block name=\"AUDIO_COMPRESSED_LATENCY\" ID=\"0x0001076E\" version=\"0\" type=\"RX\" />"+
                            "<Block name=\"AUDIO_DELAY\" ID=\"0x00010772\" version=\"0\" type=\"RX\" />" +
                            "<Block name=\"AUDIO_DTS_HPX_POSTMIX\" ID=\"0x0001077B\" version=\"0\" type=\"RX\" />" +
                            "<Block name=\"AUDIO_DTS_HPX_PREMIX\" ID=\"0x0001077C\" version=\"0\" type=\"RX\" />" +
                            "<Block name=\"AUDIO_MFC\" ID=\"0x00010912\" version=\"0\" type=\"BOTH\" />" +
                            "<Block name=\"VBAT_MONITOR\" ID=\"0x000131D1\" version=\"0\" type=\"BOTH\" />"+
                        "</BLOCK_LIST>");

            // Each node is passed to AddModuleDefinition while it still belongs to xml, and
            // RemoveAll runs first on every pass. A failure on any definition is reported below.
            bool allAdded = true;
            foreach (XmlNode module in xml.FirstChild)
            {
                xml.RemoveAll();
                ret = sessionManager.AddModuleDefinition(DSP_TYPE.ADSP, module);
                // The AND keeps allAdded true only while every call so far succeeded: results
                // SUCCESS, failure, SUCCESS leave it false. With no children it stays true.
                allAdded &= ret.Code == QSM_RESULT.SUCCESS;
            }
            if (allAdded)
            {
                result = "Added support for AUDIO_COMPRESSED_LATENCY/MUTE, AUDIO_DELAY, DTS POSTMIX/PREMIX, AUDIO_MFC and VBAT.";
                ConversionSummary += "Input: Workspace file \\par ";
                ConversionSummary += result + "\\par ";
            }
            else
            {
                // Clears overall but does not stop the remaining steps.
                ConversionSummary += "Failed to add modules in Workspace file. \\par";
                overall = false;
            }

            // Cleared so the helper's message is the only text appended next.
            result = "";

            // msg receives either the success text or the session manager's log message and is
            // appended in both cases. On failure the method returns false at once, skipping the
            // area merge, module adds and version stamping, and overall is dropped.
            bool ok = AddSupportWDSPDevicePropterty(sessionManager, ref result);
            ConversionSummary += result;
            if (!ok)
                return false;

            XmlNode areaDefs = null;
            sessionManager.GetAllAreaDefinitions(out areaDefs);

            // Without area definitions, the area merge, the module adds and the version stamping
            // are all skipped and overall is returned as it stands.
            if (areaDefs == null)
            {
                return overall;
            }

            // Relative XPath: selects the child AREA element of areaDefs whose name attribute is
            // AFE_TX.
            XmlNode afe_tx = areaDefs.SelectSingleNode("AREA[@name='AFE_TX']");
            if (afe_tx != null)
            {
                // Add AFE_TX_MAD_LOW
                XmlNode h1_mad = areaDefs.SelectSingleNode("AREA[@name='AFE_TX_MAD_LOW']");
                if (h1_mad != null)
                {
                    // Each child is expected to be an element with an ID attribute; without one,
                    // reading .Value throws NullReferenceException. Example: if the sub-area holds
                    // IDs A and B and AFE_TX already has B, only a copy of A is appended.
                    foreach (XmlNode t in h1_mad)
                    {
                        var id = t.Attributes["ID"].Value;
                        // The ID is placed inside single quotes in the XPath so only an exact
                        // TOPOLOGY ID match counts as already present.
                        var existChild = afe_tx.SelectSingleNode("TOPOLOGY[@ID='" + id + "']");
                        if (existChild == null)
                        {
                            // Clone makes a deep copy in the same document, so the sub-area keeps
                            // its own node and the copy can be appended to afe_tx.
                            var child = t.Clone();
                            afe_tx.AppendChild(child);
                        }
                    }
                }
                // Add AFE_TX_FB
                XmlNode tx_feedback = areaDefs.SelectSingleNode("AREA[@name='AFE_TX_FB']");
                if (tx_feedback != null)
                {
                    foreach (XmlNode t in tx_feedback)
                    {
                        var id = t.Attributes["ID"].Value;
                        var existChild = afe_tx.SelectSingleNode("TOPOLOGY[@ID='" + id + "']");
                        if (existChild == null)
                        {
                            var child = t.Clone();
                            afe_tx.AppendChild(child);
                        }
                    }
                }
                // AFE_TX is serialized and reloaded into a standalone document after both
                // sub-areas have been merged into it. DocumentElement.OwnerDocument is tempDoc
                // itself, so that whole document is what SetAreaDefinitionXml receives.
                XmlDocument tempDoc = new XmlDocument();
                tempDoc.LoadXml(afe_tx.OuterXml);
                sessionManager.SetAreaDefinitionXml(tempDoc.DocumentElement.OwnerDocument);
            }
            // Add AFE_RX_FB
            XmlNode afe_rx = areaDefs.SelectSingleNode("AREA[@name='AFE_RX']");
            if (afe_rx != null)
            {
                XmlNode rx_feedback = areaDefs.SelectSingleNode("AREA[@name='AFE_RX_FB']");
                if (rx_feedback != null)
                {
                    foreach (XmlNode t in rx_feedback)
                    {
                        var id = t.Attributes["ID"].Value;
                        var existChild = afe_rx.SelectSingleNode("TOPOLOGY[@ID='" + id + "']");
                        if (existChild == null)
                        {
                            var child = t.Clone();
                            afe_rx.AppendChild(child);
                        }
                    }
                }
                XmlDocument tempDoc = new XmlDocument();
                tempDoc.LoadXml(afe_rx.OuterXml);
                sessionManager.SetAreaDefinitionXml(tempDoc.DocumentElement.OwnerDocument);
            }

            // Remove AFE_TX_MAD_LOW, AFE_TX_FB, AFE_RX_FB sub areas
            List<string> removeAreas = new List<string> { "AFE_TX_MAD_LOW", "AFE_TX_FB", "AFE_RX_FB" };
            // Runs even when AFE_TX or AFE_RX was absent, in which case the sub-area's topologies
            // are removed without being copied anywhere; return values are not checked.
            foreach (string area in removeAreas)
            {
                sessionManager.RemoveAreaDefinition(area);
            }

            xml.RemoveAll();
            xml = new XmlDocument();

            // Module blocks for the ADSP, added with AddModule rather than AddModuleDefinition.
            xml.LoadXml("<BLOCK_LIST><Block name=\"LSM_VOICE_WAKEUP_V3\" ID=\"0x00012C1C\" version=\"0\" type=\"TX\" />" +
                        "<Block name=\"AFE_HW_MAD\" ID=\"0x00010230\" version=\"1\" type=\"TX\" />" +
                        "<Block name=\"AFE_FB_SPKR_PROT_RX\" ID=\"0x0001021C\" version=\"1\" type=\"RX\" />" +
                        "<Block name=\"AFE_FB_SPKR_PROT_VI_PROC\" ID=\"0x00010226\" version=\"1\" type=\"TX\" />" +
                        "<Block name=\"AFE_FB_SPKR_PROT_V2_TH_VI_PROC\" ID=\"0x0001026A\" version=\"0\" type=\"TX\" />" +
                        "<Block name=\"AFE_FB_SPKR_PROT_V2_EX_VI_PROC\" ID=\"0x0001026F\" version=\"0\" type=\"TX\" />" +
                        "</BLOCK_LIST>");

            // Iterates the BLOCK_LIST children directly, without clearing the document, and
            // ignores each call's result.
            foreach (XmlNode module in xml.FirstChild.ChildNodes)
            {
                sessionManager.AddModule(DSP_TYPE.ADSP, module);
            }

            // Combines the target version fields with the codec name read from the first input
            // file.
            toVersionInfo = new AcdbVersionInfo(this.ToVersion.SWPName, this.ToVersion.Major,
                                             this.ToVersion.Minor, this.ToVersion.Revision,
                                            initialVersionInfo.CodecName, this.ToVersion.CplInfo);

            // Finally update the version number in all the acdb files.
            foreach (IACDBFileManager fileMgr in fileMgrList)
            {
                // Every file manager gets the new version, not only the AUDIOVOICE ones that were
                // scanned.
                fileMgr.SetSoftwareVersionInfo(toVersionInfo);
            }

            return overall;
        }
        /// <summary>
        /// Reads the primary indices of the VOC stream static table. For each index whose first
        /// value equals the timewarp ID, it reads that index's secondary indices and removes the
        /// calibration data for every primary and secondary pair. Returns summary text: an error
        /// line per failed removal and a success line when the last recorded state is a removal.
        /// </summary>
        public static string removeTimewrapModule(IACDBFileManager acdbFilePro)
        {
            string result = "";

            bool removedTimewrapModule = false;
            string msg = "";

            bool isKeyExist = true;
            List<PrimaryIndices> primaryIndices;

            acdbFilePro.GetPrimeIndicesList(VOC_STREAM_STATIC_TABLE, out primaryIndices);
            // A null or empty list clears isKeyExist and skips the scan below.
            if ((primaryIndices == null) || (primaryIndices.Count == 0))
            {
                // Leaving isKeyExist false means the result stays empty and nothing is removed.
                isKeyExist = false;
            }

            List<SecondaryIndices> secondaryIndices = null;

            if (isKeyExist)
            {
                // Remove TIMEWARP_V2_MODULE from VOCSTRM index based on required parameters
                QSM_RESULT qsmResult = QSM_RESULT.SUCCESS;
                foreach (PrimaryIndices pIndex in primaryIndices)
                {
                    // Reads IdxValueList[0], so each primary index is expected to carry at least
                    // one value.
                    if (pIndex.IdxValueList[0] == VOICE_MODULE_TIMEWARP)
                    {
                        // The new list is replaced by the out argument of the next call.
                        secondaryIndices = new List<SecondaryIndices>();
                        acdbFilePro.GetSecondaryIndicesList(VOC_STREAM_STATIC_TABLE, pIndex,
                                                                            out secondaryIndices);
                        if (secondaryIndices != null)
                        {
                            foreach (SecondaryIndices sIndex in secondaryIndices)
                            {
                                qsmResult = acdbFilePro.RemoveCalData(
                                                                    VOC_STREAM_STATIC_TABLE,
                                                                    pIndex,
                                                                    sIndex
                                                                    );

                                // A failed removal writes an error line and ends only this index's
                                // secondary loop; the outer loop goes on, and a later success sets
                                // the flag true again.
                                if (qsmResult != QSM_RESULT.SUCCESS)
                                {
                                    result = result + "Error: " + msg + "\\par ";
                                    removedTimewrapModule = false;
                                    break;
                                }

                                // Set after each successful removal, so it reflects the most
                                // recent outcome.
                                removedTimewrapModule = true;
                            }
                        }
                    }

                }
            }

            // With no matching primary index, or no secondary indices for it, the flag stays false
            // and the returned text is empty.
            if (removedTimewrapModule)
            {
                result += "--> Removed TimeWrap module from VocStreamStatic table \\par ";
            }

            return result;
        }
        /// <summary>
        /// Registers an ADSP device property under CAPI_WDSP whose payload is the four bytes
        /// BitConverter.GetBytes gives for a uint of 0. Returns true on success and false
        /// otherwise, writing the outcome text to msg.
        /// </summary>
        public static bool AddSupportWDSPDevicePropterty(IQACTSessionManager sessionManager,
                                                        ref string msg)
        {
            uint dummyPayload = 0;

            QSMResult qsmResult = sessionManager.AddANewDevicePropertyADSP(CAPI_WDSP,   // For opaquePropertyID
                                                                            BitConverter.GetBytes(dummyPayload)    // For Property Payload
                                                                          );
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                // The session manager's log message replaces msg, and the caller appends it to the
                // summary before returning false.
                msg = qsmResult.LogMessage;
                return false;
            }

            msg = "Added WDSP Device Support.";

            return true;
        }
    }
}
