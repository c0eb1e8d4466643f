/*
 * Adds module children to the RTC handle XML for codec, audio and voice use cases, and carries RTC
 * data reads and writes, log-code subscriptions and ADIE and codec queries between the model and
 * m_TargetCommunicator. GetRTCInfoFromTCXml parses the handle XML and walks it. It sends each
 * audio or voice node to the POPP, COPP, AFE or codec appender, and these add module elements in
 * place to the same document. GetDataRTC and SetDataRTC first flatten an ID dictionary into an
 * ordered list with ConvertIndicesMapToList. They then pick a communicator call by module type and
 * by whether an instance ID is present, and map failure codes with
 * TranslateErrorCodeCPResultToQACTResult. The OnLogpacketReceived subscriber list is the only
 * field declared here, and m_TargetCommunicator_OnLogpacketReceived re-raises packets through it;
 * the remaining methods pass straight through to the communicator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Diagnostics;

using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.Diagnostics;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.QACT.Controller;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using System.Collections;
using obviro.mm.avt.QACT.Model;

namespace obviro.mm.avt.QACT.Model
{
    public partial class OnlineModel : QACTModel, IOnlineModel
    {
        /// <summary>
        /// Append Modules xml for Codec usecases
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="xmlNode"></param>
        /// <returns></returns>
        private void AppendModulesXmlForCodec(String nodeName, ref System.Xml.XmlNode xmlNode)
        {
            // This string is converted to a UInt32 at the GetTopologyDefinition call below, so
            // every codec node, whatever its ID, is filled from this one topology definition.
            String TOPOLOGY_ID_OFFSET = "0xAD1E0000";
            String CODEC_TOPOLOGY = "";
            String CODEC_TXRX = "";
            String codecName = "";


            CODEC_TOPOLOGY = TOPOLOGY_ID_OFFSET;
            // CODEC_TXRX is only a name prefix; the codec ID or IDs are appended to it to build
            // the node's new name attribute.
            CODEC_TXRX = "CODEC_";

            // This is read outside the try block below, so a node without an ID attribute throws
            // out of this method to its caller instead of being logged here.
            String codecId = xmlNode.Attributes["ID"].Value;
            // In some platforms, tx-only/rx-only/txrx codecs modules are attached under
            // the same RTCModule of type codec type "txrx" ("codecid1&codecid2")
            List<String> codecIdList = new List<String>();
            if (codecId.Contains("&"))
            {
                // An ID such as "5&7" becomes "CODEC_TX_5&CODEC_RX_7": the first part gets the TX
                // prefix and the second gets the RX prefix. Empty parts are dropped before counting.
                string[] codecIdStrs = codecId.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
                // Any other part count, such as "5&7&9", adds no IDs, so the loop below does
                // nothing and the name keeps its initial value.
                if (codecIdStrs.Length == 2)
                {
                    string codecIdTx = codecIdStrs[0];
                    string codecIdRx = codecIdStrs[1];
                    codecIdList.Add(codecIdTx);
                    codecIdList.Add(codecIdRx);
                }

                foreach (string codecIdStr in codecIdList)
                {
                    if (codecName == "")
                        codecName = CODEC_TXRX + "TX_" + codecIdStr;
                    else
                        codecName = codecName + "&" + CODEC_TXRX + "RX_" + codecIdStr;
                }
            }
            else
            {
                // A plain ID such as "5" gives the name "CODEC_5", with no TX or RX part.
                codecIdList.Add(codecId);
                codecName = CODEC_TXRX + codecId;
            }
            ((XmlElement)xmlNode).SetAttribute("name", codecName);

            {
                //-----Modules Info-----
                {
                    // A failure while reading the topology or any module definition is logged and
                    // swallowed. Modules appended before the failure stay under xmlNode, and the
                    // method returns normally.
                    try
                    {
                        //Get Codec topology definations from XML file
                        XmlNode codecTopologyChildren = null;
                        // A null result leaves the node with its new name and no module children.
                        this.GetTopologyDefinition(ConverterUtils.ConvertStringToUI32(CODEC_TOPOLOGY), out codecTopologyChildren);
                        if (codecTopologyChildren != null)
                        {
                            // New elements are created by the document that owns xmlNode so that
                            // they can be appended to it.
                            XmlDocument xDoc = xmlNode.OwnerDocument;
                            // Each child of the topology definition becomes one module element
                            // with the same element name and copies of its ID and name attributes.
                            // A child that lacks either attribute throws, which ends the loop
                            // through the catch below.
                            foreach (System.Xml.XmlNode rtcDefine in codecTopologyChildren)
                            {
                                //Create "MODULES" node
                                XmlElement xModule = xDoc.CreateElement(rtcDefine.Name);
                                xModule.SetAttribute("ID", rtcDefine.Attributes["ID"].Value);
                                xModule.SetAttribute("name", rtcDefine.Attributes["name"].Value);

                                {
                                    String algorithm_Id_Str = rtcDefine.Attributes["ID"].Value;
                                    ResourcesLibrary.DIRECTION direction;
                                    IList<UInt32> subBlocks;

                                    // The module's ID string is converted with
                                    // ConvertIDStrToUInt32 to look up its algorithm block
                                    // definition, whose sub-block IDs become the interfaces below.
                                    this.GetAlgorithmBlockDefinitionRTC(ConverterUtils.ConvertIDStrToUInt32(algorithm_Id_Str),
                                        out direction, out subBlocks);

                                    if (subBlocks != null)
                                    {
                                        // The shape built is module, then AB_VIEW, then DATA_VIEW,
                                        // then one Interface per sub-block in list order. A null
                                        // list adds no AB_VIEW, while an empty list adds an
                                        // AB_VIEW holding an empty DATA_VIEW.
                                        XmlElement xAB_VIEW = xDoc.CreateElement("AB_VIEW");
                                        XmlElement xDATA_VIEW = xDoc.CreateElement("DATA_VIEW");
                                        xAB_VIEW.AppendChild(xDATA_VIEW);
                                        foreach (UInt32 sBlock_id in subBlocks)
                                        {
                                            XmlElement newInterface = xDoc.CreateElement("Interface");
                                            // Each sub-block ID is turned back into its string
                                            // form with ConvertIDUInt32ToStr before it is stored
                                            // as I_id.
                                            newInterface.SetAttribute("I_id", ConverterUtils.ConvertIDUInt32ToStr(sBlock_id));
                                            xDATA_VIEW.AppendChild(newInterface);
                                        }
                                        xModule.AppendChild(xDoc.ImportNode(xAB_VIEW, true));
                                    }
                                    // The module is marked when its own definition carries
                                    // inBasicView, whatever that attribute's value. It is also
                                    // marked when the topology node itself carries NewAdded, and
                                    // then every module of this topology is marked. The value
                                    // written is always "true".
                                    if (rtcDefine.Attributes["inBasicView"] != null || codecTopologyChildren.Attributes["NewAdded"] != null)
                                    {
                                        xModule.SetAttribute("inBasicView", "true");
                                    }

                                }
                                // Modules go after any children xmlNode already holds, in the
                                // order of the topology definition.
                                xmlNode.AppendChild(xModule);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.LogEx(LogMsgTypes.Error, ModelLogTag, "Failed to get RTC topology for:" + CODEC_TOPOLOGY, ex.Message + "\r\n" + ex.StackTrace);
                    }
                }
            }
        }

        /// <summary>
        /// Get RTC Info From TC Xml
        /// </summary>
        /// <param name="DSPRTCVersion"></param>
        /// <param name="strRTCHandlesXml"></param>
        /// <returns></returns>
        private QACTRESULT GetRTCInfoFromTCXml(
            TCVersionInfo DSPRTCVersion,
            string strRTCHandlesXml,
            ref XmlNode rtcHandlesXml)
        {
            // The result starts as a newly constructed value. Each COPP append on the audio path
            // replaces it, so the value returned reflects the last COPP node processed unless the
            // catch below sets a failure.
            QACTRESULT qactResult = new QACTRESULT();

            try
            {
                // The root is handed back through rtcHandlesXml before the walk, so the caller
                // receives it even if a later step throws. A parse failure leaves the caller's
                // reference unchanged.
                XmlDocument xmlDocHandles = new XmlDocument();
                xmlDocHandles.LoadXml(strRTCHandlesXml);
                rtcHandlesXml = xmlDocHandles.DocumentElement;

                // Only a top-level child named AUDIO_RTC takes the audio branch; a child with any
                // other name is handled as a voice path.
                foreach (XmlNode fe_topology in rtcHandlesXml)
                {
                    Boolean is_AudioPath = (fe_topology.Name == "AUDIO_RTC");
                    // Each child of a topology is one device group. Audio reads the group's
                    // children directly, while voice visits only its COPP_HANDLE children and then
                    // passes the whole group to the POPP appender.
                    foreach (XmlNode rtm_device_id_rtm in fe_topology)
                    {
                        if (is_AudioPath)//Audio Path
                        {
                            {
                                foreach (XmlNode rtm_device_id in rtm_device_id_rtm)
                                {
                                    // The appenders take the node by ref, and a foreach variable
                                    // cannot be passed that way, so it is copied into a local
                                    // first.
                                    XmlNode rtm_rx_tx_device = rtm_device_id;
                                    //Device
                                    //write as per the format the ACDB expects
                                    if (rtm_rx_tx_device.Name == "POPP_HANDLE")
                                    {
                                        // Versions 1.0 through 1.2 use the shared audio-or-voice
                                        // POPP appender. Version 1.3, 2.0 or any other major
                                        // version uses the _V1 variant.
                                        if (DSPRTCVersion.Major == 1 && DSPRTCVersion.Minor <=2)
                                            AppendPOPPModulesXmlForAudioOrVoice(is_AudioPath,
                                                ref rtm_rx_tx_device);
                                        else
                                            AppendPOPPModulesXmlForAudio_V1(ref rtm_rx_tx_device);
                                    }
                                    else if (rtm_device_id.Name == "AFE_PORTID")
                                    {
                                        // AFE_PORTID nodes go to the AFE appender with the audio
                                        // flag true, and any other device child name falls to the
                                        // COPP appender.
                                        AppendModulesXmlForAfe(is_AudioPath, rtm_device_id.Name, ref rtm_rx_tx_device);
                                    }
                                    //copp Modules
                                    else
                                    {
                                        // This is the only call in the walk whose result is kept,
                                        // and each call overwrites the previous one.
                                        qactResult = AppendCOPPModulesXmlForAudioUsecase(ref rtm_rx_tx_device);
                                    }
                                }//End Device
                            }
                        }
                        else //Voice Path
                        {
                            //Voice does not have POPP hanle. 
                            //Every COPP will have "POP_POPP" modules under it.
                            //All the DWLs connected losely to a POPP are grouped together under "COPP_HANDLE" 
                            XmlNodeList rtm_copp_list = rtm_device_id_rtm.SelectNodes("COPP_HANDLE");
                            // Only direct children named COPP_HANDLE are selected, and other
                            // children of the group are not visited by this loop.
                            if (rtm_copp_list != null)
                            {
                                foreach (XmlNode rtm_copp in rtm_copp_list)
                                {
                                    foreach (XmlNode cppModule in rtm_copp)
                                    {
                                        XmlNode xmlModule = cppModule;
                                        // Inside a COPP_HANDLE, AFE_PORTID children go to the AFE
                                        // appender with the audio flag false, and ADIE_HANDLE
                                        // children go to the codec appender.
                                        if (cppModule.Name == "AFE_PORTID")
                                        {
                                            AppendModulesXmlForAfe(is_AudioPath, cppModule.Name, ref xmlModule);
                                        }
                                        else if (cppModule.Name == "ADIE_HANDLE")
                                        {
                                            // The codec appender renames this ADIE_HANDLE node
                                            // from its ID and adds the codec topology modules
                                            // beneath it.
                                            AppendModulesXmlForCodec(cppModule.Name, ref xmlModule);
                                        }
                                        else
                                        {
                                            //Only match the copp|dwl blocks with the ACDB Tables
                                            AppendCOPPModulesXmlForVoiceUsecase(ref xmlModule);
                                        }
                                    }
                                }
                            }
                            // This runs once per device group, after its COPP handles, even when
                            // the group has no COPP_HANDLE children.
                            XmlNode rtm_popp = rtm_device_id_rtm;
                            AppendPOPPModulesXmlForAudioOrVoice(is_AudioPath, ref rtm_popp);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from parsing or from an appender ends the whole walk. Modules
                // already added stay in the document, and the result becomes FAILED_GET_DATA_RTC.
                string errorMsg = "Failed to query RTC information.";
                Logger.Instance.LogEx(LogMsgTypes.Error, ModelLogTag, errorMsg, ex.Message + "\r\n" + ex.StackTrace);
                qactResult.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_GET_DATA_RTC, errorMsg);
            }
            return qactResult;
        }

        /// <summary>
        /// Get Data RTC
        /// </summary>
        /// <param name="moduleType"></param>
        /// <param name="idsMap"></param>
        /// <param name="payload"></param>
        /// <returns></returns>
        public QACTRESULT GetDataRTC(RTC_MODULE_TYPE moduleType,
            Dictionary<TABLE_INDEX, UInt32> idsMap,
            ref byte[] payload)
        {
            // ConvertIndicesMapToList sets this to whether idsMap holds an INSTANCE entry, and for
            // AV and AFE it picks the instance-aware communicator call.
            Boolean isInstanceIdSupported = false;
            QACTRESULT qactResult = new QACTRESULT();
            List<uint> idsList = null;
            try
            {
                // A missing key or unsupported type throws inside the conversion. The exception
                // message is returned as INVALID_INPUT_DATA, no communicator call is made, and
                // payload keeps whatever the caller passed.
                idsList = ConvertIndicesMapToList(moduleType, idsMap, false, out isInstanceIdSupported);
            }
            catch (Exception ex)
            {
                qactResult = new QACTRESULT();
                qactResult.SetResult(RESULT.FAILURE, ERROR_CODE.INVALID_INPUT_DATA, ex.Message);
                return qactResult;
            }


            switch (moduleType)
            {
                case RTC_MODULE_TYPE.AV:
                    byte[] dspPayload;
                    CPResult dspResult = isInstanceIdSupported ?
                        m_TargetCommunicator.GetInstanceDataFromDSP(idsList.ToArray(), out dspPayload)
                        : m_TargetCommunicator.GetDataFromDSP(idsList.ToArray(), out dspPayload);

                    // On success the returned bytes are copied into a new array of the same
                    // length, so payload does not share the buffer the communicator returned.
                    if (dspResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
                    {
                        payload = new byte[dspPayload.Length];
                        Array.Copy(dspPayload, payload, dspPayload.Length);
                        qactResult.SetResult(RESULT.SUCCESS, "");
                    }
                    else
                    {
                        // On failure the caller's payload becomes null, and the communicator code
                        // is mapped to an ERROR_CODE; for example, TC_NO_CONNECTION yields
                        // CONNECTION_BROKEN.
                        payload = null;
                        ERROR_CODE qactErrCode = TranslateErrorCodeCPResultToQACTResult(dspResult.Code);
                        qactResult.SetResult(RESULT.FAILURE, qactErrCode, "Failed to query AudioVoice data from DSP");
                    }
                    break;
                case RTC_MODULE_TYPE.AFE:
                    byte[] afePayload;
                    CPResult afeResult = isInstanceIdSupported ?
                        m_TargetCommunicator.GetInstanceDataFromAFE(idsList.ToArray(), out afePayload)
                        : m_TargetCommunicator.GetDataFromAFE(idsList.ToArray(), out afePayload);
                    // The AFE case follows the same copy-on-success and null-on-failure pattern as
                    // the AV case above.
                    if (afeResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
                    {
                        payload = new byte[afePayload.Length];
                        Array.Copy(afePayload, payload, afePayload.Length);
                        qactResult.SetResult(RESULT.SUCCESS, "");
                    }
                    else
                    {
                        payload = null;
                        ERROR_CODE qactErrCode = TranslateErrorCodeCPResultToQACTResult(afeResult.Code);
                        qactResult.SetResult(RESULT.FAILURE, qactErrCode, "Failed to query AFE data from DSP");
                    }
                    break;
                case RTC_MODULE_TYPE.ADIESIDETONE:
                    byte[] sidetonePayload;
                    // Sidetone has no instance variant, so an INSTANCE entry in idsMap does not
                    // change this call, and the conversion leaves it out of the list.
                    CPResult adieSidetoneResult = m_TargetCommunicator.GetADIESidetone(
                        idsList.ToArray(), out sidetonePayload);
                    if (adieSidetoneResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
                    {
                        payload = new byte[sidetonePayload.Length];
                        Array.Copy(sidetonePayload, payload, sidetonePayload.Length);
                        qactResult.SetResult(RESULT.SUCCESS, "");
                    }
                    else
                    {
                        payload = null;
                        ERROR_CODE qactErrCode = TranslateErrorCodeCPResultToQACTResult(adieSidetoneResult.Code);
                        qactResult.SetResult(RESULT.FAILURE, qactErrCode, "Failed to query ADIE Sidetone data from DSP");
                    }
                    break;
                // ConvertIndicesMapToList already throws for any type other than AV, AFE and
                // ADIESIDETONE, so an unknown type returns earlier through the INVALID_INPUT_DATA
                // path with the conversion's message.
                default:
                    qactResult = new QACTRESULT();
                    qactResult.SetResult(RESULT.FAILURE, ERROR_CODE.INVALID_INPUT_DATA, "Unknown RTC Module type: " + moduleType);
                    break;
            }

            return qactResult;
        }


        /// <summary>
        /// Set Data RTC
        /// </summary>
        /// <param name="moduleType"></param>
        /// <param name="idsMap"></param>
        /// <param name="payload"></param>
        /// <returns></returns>
        public QACTRESULT SetDataRTC(RTC_MODULE_TYPE moduleType,
            Dictionary<TABLE_INDEX, UInt32> idsMap,
            byte[] payload)
        {
            QACTRESULT qactResult = new QACTRESULT();
            Boolean isInstanceIdSupported = false;
            List<uint> idsList = null;
            try
            {
                // Passing true makes the AFE conversion demand both the TX and the RX port IDs
                // when no combined audio port ID is present.
                idsList = ConvertIndicesMapToList(moduleType, idsMap, true, out isInstanceIdSupported);
            }
            catch (Exception ex)
            {
                qactResult = new QACTRESULT();
                qactResult.SetResult(RESULT.FAILURE, ERROR_CODE.INVALID_INPUT_DATA, ex.Message);
                return qactResult;
            }

            switch (moduleType)
            {
                case RTC_MODULE_TYPE.AV:
                    // The payload is sent as given; this method does not check its length or
                    // contents before the call.
                    CPResult dspResult = isInstanceIdSupported ?
                        m_TargetCommunicator.SetInstanceDataToDSP(idsList.ToArray(), payload)
                        : m_TargetCommunicator.SetDataToDSP(idsList.ToArray(), payload);
                    // Success carries an empty message. Failure translates the communicator code
                    // the same way as GetDataRTC.
                    if (dspResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
                    {
                        qactResult.SetResult(RESULT.SUCCESS, "");
                    }
                    else
                    {
                        payload = null;
                        ERROR_CODE qactErrCode = TranslateErrorCodeCPResultToQACTResult(dspResult.Code);
                        qactResult.SetResult(RESULT.FAILURE, qactErrCode, "Failed to Set AudioVoice data to DSP");
                    }
                    break;
                case RTC_MODULE_TYPE.AFE:
                    CPResult afeResult = isInstanceIdSupported ?
                        m_TargetCommunicator.SetInstanceDataToAFE(idsList.ToArray(), payload)
                        : m_TargetCommunicator.SetDataToAFE(idsList.ToArray(), payload);
                    if (afeResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
                    {
                        qactResult.SetResult(RESULT.SUCCESS, "");
                    }
                    else
                    {
                        payload = null;
                        ERROR_CODE qactErrCode = TranslateErrorCodeCPResultToQACTResult(afeResult.Code);
                        qactResult.SetResult(RESULT.FAILURE, qactErrCode, "Failed to Set AFE data to DSP");
                    }
                    break;
                case RTC_MODULE_TYPE.ADIESIDETONE:
                    // As in GetDataRTC, sidetone writes use a single call with no instance
                    // variant.
                    CPResult adieSidetoneResult = m_TargetCommunicator.SetADIESidetone(idsList.ToArray(), payload);
                    if (adieSidetoneResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
                    {
                        qactResult.SetResult(RESULT.SUCCESS, "");
                    }
                    else
                    {
                        payload = null;
                        ERROR_CODE qactErrCode = TranslateErrorCodeCPResultToQACTResult(adieSidetoneResult.Code);
                        qactResult.SetResult(RESULT.FAILURE, qactErrCode, "Failed to Set ADIE Sidetone data to DSP");
                    }
                    break;
                default:
                    qactResult = new QACTRESULT();
                    qactResult.SetResult(RESULT.FAILURE, ERROR_CODE.INVALID_INPUT_DATA, "Unknown RTC Module type: " + moduleType);
                    break;
            }
            return qactResult;
        }

        /// <summary>
        /// Convert Indices Map To List
        /// </summary>
        /// <param name="moduleType"></param>
        /// <param name="idsMap"></param>
        /// <param name="isSetCommand"></param>
        /// <param name="isInstanceIdSupported"></param>
        /// <returns></returns>
        private List<uint> ConvertIndicesMapToList(
            RTC_MODULE_TYPE moduleType,
            Dictionary<TABLE_INDEX, UInt32> idsMap,
            Boolean isSetCommand,
            out Boolean isInstanceIdSupported)
        {
            UInt32 instanceIdValue = 0;
            // INSTANCE is optional for every type. When present, its value goes just before the
            // parameter ID for AV and AFE, and ADIESIDETONE ignores it.
            isInstanceIdSupported = idsMap.TryGetValue(TABLE_INDEX.INSTANCE, out instanceIdValue);
            List<uint> idsList = new List<uint>();
            if (moduleType == RTC_MODULE_TYPE.AV)
            {
                UInt32 serviceIdValue;
                // The AV keys are checked in the order service, handle, module, parameter, and the
                // first missing key throws with its own message.
                if (!idsMap.TryGetValue(TABLE_INDEX.AV_SERVICE_ID, out serviceIdValue))
                {
                    throw new Exception("No SERVICE_ID received to query AudioVoice data from DSP");
                }
                UInt32 poppOrCoppValue;
                if (!idsMap.TryGetValue(TABLE_INDEX.AV_HANDLE_ID, out poppOrCoppValue))
                {
                    throw new Exception("No COPP/POPP handle received to query AudioVoice data from DSP");
                }
                UInt32 mIdValue;
                if (!idsMap.TryGetValue(TABLE_INDEX.MODULE, out mIdValue))
                {
                    throw new Exception("No MID received to query AudioVoice data from DSP");
                }
                UInt32 pIdValue;
                if (!idsMap.TryGetValue(TABLE_INDEX.PARAM, out pIdValue))
                {
                    throw new Exception("No PID received to query AudioVoice data from DSP");
                }
                // For example, SERVICE=1, HANDLE=2, MODULE=3, PARAM=4 and INSTANCE=5 give [1, 2,
                // 3, 5, 4]; without INSTANCE the list is [1, 2, 3, 4].
                idsList.Add(serviceIdValue);
                idsList.Add(poppOrCoppValue);
                idsList.Add(mIdValue);
                if (isInstanceIdSupported)
                {
                    idsList.Add(instanceIdValue);
                }
                idsList.Add(pIdValue);
            }
            else if (moduleType == RTC_MODULE_TYPE.AFE)
            {

                // These stay 0 unless the matching lookup succeeds; a failed TryGetValue also
                // writes 0 to its out value.
                UInt32 portIdRTxValue = 0;
                UInt32 portIdRValue = 0;
                UInt32 portIdTxValue = 0;
                UInt32 portIdRxValue = 0;
                Boolean isReadCommand = true;
                // isReadCommand is true only when the combined TX/RX port ID key (the audio port
                // ID) is present, whatever isSetCommand is.
                if (!idsMap.TryGetValue(TABLE_INDEX.AFE_AUDIO_PORT_ID, out portIdRValue))
                {
                    isReadCommand = false;
                    // A set without the combined port needs both the TX port ID and the RX port
                    // ID. Each missing one throws on its own.
                    if (isSetCommand)
                    {                       

                        if (!idsMap.TryGetValue(TABLE_INDEX.AFE_VOICE_PORT_ID_TX, out portIdTxValue))
                        {
                            throw new Exception("No PortIDTX received to query AFE data from DSP");
                        }
                        if (!idsMap.TryGetValue(TABLE_INDEX.AFE_VOICE_PORT_ID_RX, out portIdRxValue))
                        {
                            throw new Exception("No PortIDRX received to query AFE data from DSP");
                        }
                    }
                    else
                    {
                        // A get without the combined port accepts either key. Both are looked
                        // up, so the RX port ID is at hand when the TX port ID is 0.
                        if (!idsMap.TryGetValue(TABLE_INDEX.AFE_VOICE_PORT_ID_TX, out portIdRTxValue) &
                            !idsMap.TryGetValue(TABLE_INDEX.AFE_VOICE_PORT_ID_RX, out portIdRValue))
                        {
                            throw new Exception("No PortIDRX received to query AFE data from DSP");
                        }
                    }
                }
                // Module and parameter IDs are required for both gets and sets, and they are
                // checked only after the port IDs.
                UInt32 mIdValue;
                if (!idsMap.TryGetValue(TABLE_INDEX.MODULE, out mIdValue))
                {
                    throw new Exception("No MID received to query AFE data from DSP");
                }
                UInt32 pIdValue;
                if (!idsMap.TryGetValue(TABLE_INDEX.PARAM, out pIdValue))
                {
                    throw new Exception("No PID received to query AFE data from DSP");
                }

                if (isSetCommand)
                {
                    if (isReadCommand)
                    {
                        idsList.Add(portIdRTxValue);
                        idsList.Add(portIdRValue);
                    }
                    else
                    {
                        // Set order is the TX port ID, then the RX port ID.
                        idsList.Add(portIdTxValue);
                        // For example, a set with TX=10, RX=11, MODULE=3 and PARAM=4 gives [10,
                        // 11, 3, 4].
                        idsList.Add(portIdRxValue);
                    }
                }
                else
                {
                    // On a get, a nonzero TX port ID wins. Zero falls back to the RX or
                    // combined port ID, so a real TX port of 0 cannot be chosen here.
                    if (portIdRTxValue != 0)
                    {
                        // Get examples: AFE_AUDIO_PORT_ID=7 leaves the TX value at 0, so 7 is
                        // used; TX=10 with RX=11 uses 10; TX=0 with RX=11 uses 11.
                        idsList.Add(portIdRTxValue);
                    }
                    else
                    {
                        idsList.Add(portIdRValue);
                    }
                }



                // The module ID, the optional instance ID and the parameter ID follow the port
                // IDs. A get list therefore has three or four entries, and a set list has four or
                // five.
                idsList.Add(mIdValue);
                if (isInstanceIdSupported)
                {
                    idsList.Add(instanceIdValue);
                }
                idsList.Add(pIdValue);
            }
            else if (moduleType == RTC_MODULE_TYPE.ADIESIDETONE)
            {
                UInt32 adieHdl;
                // Sidetone keys are checked in the order handle, module, parameter, and each
                // missing key throws with its own message.
                if (!idsMap.TryGetValue(TABLE_INDEX.ADIE_HANDLE_ID, out adieHdl))
                {
                    throw new Exception("No ADIE Handle received to query ADIE Sidetone data from DSP");
                }
                UInt32 mIdValue;
                if (!idsMap.TryGetValue(TABLE_INDEX.MODULE, out mIdValue))
                {
                    throw new Exception("No MID received to query ADIE Sidetone data from DSP");
                }
                UInt32 pIdValue;
                if (!idsMap.TryGetValue(TABLE_INDEX.PARAM, out pIdValue))
                {
                    throw new Exception("No PID received to query ADIE Sidetone data from DSP");
                }
                // The sidetone list always has exactly three entries; for example, handle 8,
                // MODULE=3 and PARAM=4 give [8, 3, 4].
                idsList.Add(adieHdl);
                idsList.Add(mIdValue);
                idsList.Add(pIdValue);
            }
            else
            {
                // GetDataRTC and SetDataRTC catch this and report it as INVALID_INPUT_DATA with
                // this message.
                throw new Exception("Unsupported RTC Module Type: " + moduleType);
            }

            return idsList;
        }

        /// <summary>
        /// Translate ErrorCode CPResult To QACTResult
        /// </summary>
        /// <param name="tcResult"></param>
        /// <returns></returns>
        private ERROR_CODE TranslateErrorCodeCPResultToQACTResult(CPResult.CP_RESULT tcResult)
        {
            // Any code the switch does not list, such as TC_SUCCESS or TC_INVALID_COMMAND, keeps
            // this value.
            ERROR_CODE errorCode = ERROR_CODE.UNKOWN;
            switch (tcResult)
            {
                case CPResult.CP_RESULT.TC_NO_CONNECTION:
                    errorCode = ERROR_CODE.CONNECTION_BROKEN;
                    break;
                case CPResult.CP_RESULT.TC_CMD_FAILURE:
                    // GetDataRTC and SetDataRTC both share this mapping, so a failed command in
                    // either reports this code.
                    errorCode = ERROR_CODE.FAILED_GET_DATA_RTC;
                    break;
                case CPResult.CP_RESULT.TC_GENERAL_FAILURE:
                    errorCode = ERROR_CODE.UNKOWN;
                    break;
                case CPResult.CP_RESULT.TC_INVALID_INPUT:
                    errorCode = ERROR_CODE.INVALID_INPUT_DATA;
                    break;

            }
            return errorCode;

        }


        /// <summary>
        /// Subscribe RTM Data
        /// </summary>
        /// <param name="LogCode"></param>
        /// <returns></returns>
        public QACTRESULT SubscribeRTMData(short LogCode)
        {
            // A newly constructed result is returned unchanged on success. A failure sets only a
            // message, with no ERROR_CODE.
            CPResult cpResult = m_TargetCommunicator.RegisterLogCodeEx(LogCode);
            QACTRESULT qactResult = new QACTRESULT();

            if (cpResult.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                // The {0:X} format prints the log code in hexadecimal, for example 0x1234 as
                // "1234". The communicator's own message is not included.
                string errMsg = string.Format("Failed to register logcode:{0:X}", LogCode);
                qactResult.SetResult(RESULT.FAILURE, errMsg);
            }
            return qactResult;
        }

        /// <summary>
        /// Re-raises each packet to this model's subscribers with the model as sender and the same
        /// event args; when there are no subscribers, the packet is dropped.
        /// </summary>
        private void m_TargetCommunicator_OnLogpacketReceived(object sender, CPLogPacketReceivedEventArg e)
        {
            if (m_logPacketReceived != null)
            {
                m_logPacketReceived(this, e);
            }
        }

        /// <summary>
        /// Unsubscribe RTM Data
        /// </summary>
        /// <param name="Logcode"></param>
        /// <returns></returns>
        public QACTRESULT UnsubscribeRTMData(Int16 Logcode)
        {
            // Mirrors SubscribeRTMData: success returns the new result unchanged, and failure sets
            // only a hex-formatted message.
            CPResult cpResult = m_TargetCommunicator.DeregisterLogCode(Logcode);
            QACTRESULT qactResult = new QACTRESULT();

            if (cpResult.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                string errMsg = string.Format("Failed to deregister logcode:{0:X}", Logcode);
                qactResult.SetResult(RESULT.FAILURE, errMsg);
            }
            return qactResult;
        }

        /// <summary>
        /// On Logpacket Received
        /// </summary>
        private EventHandler<CPLogPacketReceivedEventArg> m_logPacketReceived;

        /// <summary>
        /// Custom accessors keep m_logPacketReceived as the backing delegate, so the handler above
        /// can invoke it directly.
        /// </summary>
        public event EventHandler<CPLogPacketReceivedEventArg> OnLogpacketReceived
        {
            add
            {
                // The subscription list is swapped with compare-and-exchange. If another thread
                // changed m_logPacketReceived between the read and the swap, the loop rebuilds the
                // list from the newer value and tries again, so no concurrent add is lost.
                EventHandler<CPLogPacketReceivedEventArg> current = m_logPacketReceived;
                EventHandler<CPLogPacketReceivedEventArg> previous;
                do
                {
                    previous = current;
                    EventHandler<CPLogPacketReceivedEventArg> combined =
                        (EventHandler<CPLogPacketReceivedEventArg>)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref m_logPacketReceived, combined, previous);
                } while (current != previous);
            }
            remove
            {
                // Removal uses the same retry loop. Removing a handler that was never added leaves
                // the list as it was, and the swap still ends after one pass.
                EventHandler<CPLogPacketReceivedEventArg> current = m_logPacketReceived;
                EventHandler<CPLogPacketReceivedEventArg> previous;
                do
                {
                    previous = current;
                    EventHandler<CPLogPacketReceivedEventArg> reduced =
                        (EventHandler<CPLogPacketReceivedEventArg>)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref m_logPacketReceived, reduced, previous);
                } while (current != previous);
            }
        }

        /// <summary>
        /// Get ADIE Register (V2)
        /// </summary>
        /// <param name="hanle"></param>
        /// <param name="regInfo"></param>
        /// <returns></returns>
        public CPResult GetADIERegisterV2(UInt32 hanle, ref RegisterInfo regInfo)
        {
            // Returns the communicator's CPResult unchanged, with none of the checks or code
            // translation that GetDataRTC applies; the register methods below work the same way.
            return m_TargetCommunicator.GetADIERegisterV2(hanle, ref regInfo);
        }

        /// <summary>
        /// Get ADIE Register (V1)
        /// </summary>
        /// <param name="regInfo"></param>
        /// <returns></returns>
        public CPResult GetADIERegisterV1(ref RegisterInfo regInfo)
        {
            // The V1 form takes no handle, so only regInfo reaches the communicator.
            return m_TargetCommunicator.GetADIERegisterV1(ref regInfo);
        }

        /// <summary>
        ///  Set ADIE Register (V2)
        /// </summary>
        /// <param name="CodecHandle"></param>
        /// <param name="regInfo"></param>
        /// <returns></returns>
        public CPResult SetADIERegisterV2(UInt32 CodecHandle, RegisterInfo regInfo)
        {
            // The write result is returned as is, so callers must check its Code themselves.
            return m_TargetCommunicator.SetADIERegisterV2(CodecHandle, regInfo);
        }

        /// <summary>
        /// Set ADIE Register (V1)
        /// </summary>
        /// <param name="regInfo"></param>
        /// <returns></returns>
        public CPResult SetADIERegisterV1(RegisterInfo regInfo)
        {
            return m_TargetCommunicator.SetADIERegisterV1(regInfo);
        }

        /// <summary>
        /// Get ADIE RTC Version Info
        /// </summary>
        /// <param name="ADIERTCVersion"></param>
        /// <returns></returns>
        public CPResult GetADIERTCVersionInfo(out TCVersionInfo ADIERTCVersion)
        {
            // The version is whatever the communicator writes to the out value, and this method
            // does not read it.
            return m_TargetCommunicator.GetADIERTCVersionInfo(out ADIERTCVersion);
        }

        /// <summary>
        /// Get Codec Type
        /// </summary>
        /// <param name="CodecType"></param>
        /// <returns></returns>
        public CPResult GetCodecType(ref string CodecType)
        {
            // The type string and the version string below come straight from the communicator
            // through their ref parameters.
            return m_TargetCommunicator.GetCodecType(ref CodecType);
        }

        /// <summary>
        /// Get Codec Version
        /// </summary>
        /// <param name="CodecVers"></param>
        /// <returns></returns>
        public CPResult GetCodecVersion(ref string CodecVers)
        {
            return m_TargetCommunicator.GetCodecVersion(ref CodecVers);
        }

        /// <summary>
        /// Get Codec Info
        /// </summary>
        /// <param name="codecList"></param>
        /// <returns></returns>
        public CPResult GetCodecInfo(out List<UInt32> codecList)
        {
            // The codec list is assigned only by the communicator call, and this method does not
            // examine it.
            return m_TargetCommunicator.GetCodecInfo(out codecList);
        }

        /// <summary>
        /// ANC and audio endpoint changes are services of the WHS devices; an MSM target does not
        /// offer them.
        /// </summary>
        public CPResult EnableANC(bool flag, uint devID)
        {
            // Both arguments are ignored and the target is not contacted. Callers always get an
            // ERROR result with TC_INVALID_COMMAND.
            return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_INVALID_COMMAND, "ANC is not supported by the connected target.");
        }

        public CPResult UpdateEndpointIDs(uint refEndpoint, uint srcID, uint sinkID, out uint prevAudioTerminalID)
        {
            // An out parameter must be assigned before the method returns, so it is set to 0 even
            // though the call always fails.
            prevAudioTerminalID = 0;
            return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_INVALID_COMMAND, "Audio endpoints are not supported by the connected target.");
        }
    }

}
