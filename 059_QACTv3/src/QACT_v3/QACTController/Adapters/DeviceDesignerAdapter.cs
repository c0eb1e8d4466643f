/*
 * Converts device designer data in both directions between in-memory device and global property
 * objects and an XML tree. GetDeviceDesignerInfo builds a DeviceDesigner element whose DEVDEG_DATA
 * section is filled in order by GenerateDeviceProperties, by GenerateGlobalProperties when global
 * properties exist, and by generateCodecProperties. Its DEVDEG_DEF section then receives each
 * file's definitions, and the first failing step returns at once, leaving the tree partly built.
 * The reverse path, GetModifiedDevices and GetGlobalPropertyInfo, reads an edited copy of that XML
 * and keeps only nodes that carry edit marker attributes. It rebuilds DeviceProperties objects
 * through CreateDevPrptyNodeFromXml and the generate...FromXmlNode helpers, or GlobalPropertyInfo
 * entries. Both directions share one layout for generic byte payloads, in which fields are packed
 * in order at the byte sizes given by the definition nodes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.Diagnostics.Logging;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.DeviceDesignerDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.CodecDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.Xml;
using System.Linq;
using ResourcesLibrary;
using ConverterUtility = obviro.mm.avt.UtilityLib.ConverterUtility;

namespace QACT_v3.QACTController.Adapters
{
    /// <summary>
    /// Each instance holds one designer data set. The XML-building methods read the fields copied
    /// from the first dictionary entry together with the whole dictionary. The apply-changes
    /// methods mostly read the XML they are handed, and fall back to m_deviceProperties only for
    /// devices that keep their loaded topology.
    /// </summary>
    public class DeviceDesignerAdapter
    {
        /// <summary>
        /// Tag passed to the logger for the unrecognized-node error in CreateDevPrptyNodeFromXml
        /// and the unknown-version warning in ParseDevInfoForOneDevice.
        /// </summary>
        private const String LOGTAG = "DeviceDesignerAdapter";
        /// <summary>
        /// Per-file designer data keyed by file info. Whichever entry the dictionary yields first
        /// supplies the other fields and the definitions used for device, global and codec
        /// properties. The DEVDEG_DEF section, the CODEC file search and the category-to-file-type
        /// lookup instead walk every entry.
        /// </summary>
        private Dictionary<IACDBFileInfo, DeviceDesignerData> m_DeviceDesignerData;
        /// <summary>
        /// Designer version of the first entry. It is written as DevDesignerVers. Its decimal
        /// string, 1 to 4, picks the device-info parser. Versions 1 and 3 stop default app types
        /// from being stored back into m_globalPrptyInfo.
        /// </summary>
        private int m_deviceDsgnrVersion;
        /// <summary>
        /// Loaded devices of the first entry. GenerateDeviceProperties writes one Device element
        /// for each of them. CreateDevPrptyNodeFromXml searches this list by DeviceId when a device
        /// keeps its loaded topology instead of reading a new one from the XML.
        /// </summary>
        private List<DeviceProperties> m_deviceProperties;
        /// <summary>
        /// Global properties of the first entry. When this is null or its PropertiesMap is empty,
        /// no GLOBAL_PROPERTY_LIST element is produced at all. GenerateGlobalProperties may also
        /// add the default app types to it.
        /// </summary>
        private GlobalPropertyInfo m_globalPrptyInfo;
        /// <summary>
        /// Shared enumerator over codec profiles. generateCodecProperties advances it with MoveNext
        /// and never resets it, so Codec elements come out only on the first pass. A later pass
        /// finds the enumerator at its end and emits none.
        /// </summary>
        private IEnumerator<CodecProfile> m_codecProfileEnumerator;
        /// <summary>
        /// Definitions node of the first entry, used for the DEVDEG_DEF block of every file. Its
        /// search for DEV_PROP_VERS uses a path starting with //, which searches from the root of
        /// the document that owns the node, not only within this node's subtree.
        /// </summary>
        private XmlNode m_defVersionNode;
        /// <summary>
        /// Codec name from the first key's version info. It becomes the Codec_Info attribute, the
        /// paramID of every Codec element, and the name passed to GetTableDefinitions for
        /// TABLE_LIST.
        /// </summary>
        private string m_codecname;

        /// <summary>
        /// Copies the working fields from the first entry only and keeps the whole dictionary for
        /// the per-file steps. With an empty dictionary the loop body never runs, so every copied
        /// field stays null or zero.
        /// </summary>
        public DeviceDesignerAdapter(Dictionary<IACDBFileInfo, DeviceDesignerData> deviceDesignerData)
        {
            m_DeviceDesignerData = deviceDesignerData;
            foreach (KeyValuePair<IACDBFileInfo, DeviceDesignerData> data in m_DeviceDesignerData)
            {
                m_deviceDsgnrVersion = data.Value.DeviceDesignerVersion;
                m_deviceProperties = data.Value.DeviceProperties;
                m_globalPrptyInfo = data.Value.GlobalPrptyInfo;
                m_codecProfileEnumerator = data.Value.CodecProfileEnumerator;
                m_defVersionNode =  data.Value.DefinitionsNode;
                m_codecname = data.Key.VersionInfo.CodecName;
                // Leaving after one entry ties every copied field to the same file, so version,
                // device list, global info, enumerator, definitions and codec name never mix
                // values from different files.
                break;
            }
        }

        /// <summary>
        /// Leaves every field at its default. GetGlobalPropertyInfo and
        /// AddDefaultAppTypeGlobalPropertyData read no instance field, so they work on an instance
        /// made this way.
        /// </summary>
        public DeviceDesignerAdapter()
        { }

        /// <summary>
        /// Builds the XML in a fixed order. Device properties come first, then global properties if
        /// any exist, then codec properties, all under DEVDEG_DATA. Last comes one FILETYPEINFO per
        /// dictionary entry under DEVDEG_DEF. The first non-success result is returned immediately,
        /// and devInfo then holds whatever had been appended. With two files in the dictionary,
        /// DEVDEG_DEF ends with two FILETYPEINFO children, each with its own ID and category.
        /// </summary>
        public QSMResult GetDeviceDesignerInfo(out XmlNode devInfo)
        {
            QSMResult m_QSMResult = new QSMResult();
            // A fresh document per call owns every node built here. The helpers take
            // dataNode.OwnerDocument, so all created nodes belong to this same document and can be
            // appended without importing.
            XmlDocument xmlDoc = new XmlDocument();

            // devInfo is created by this document but never made its document element, so callers
            // receive a detached node whose OwnerDocument is xmlDoc.
            devInfo = xmlDoc.CreateElement("DeviceDesigner");
            //set device designer version
            ((XmlElement)devInfo).SetAttribute("DevDesignerVers", m_deviceDsgnrVersion.ToString());

            //create device designer data
            XmlElement devDsgnrData = xmlDoc.CreateElement("DEVDEG_DATA");
            // The data element is attached before it is filled. The three generators then append
            // their lists to it in call order, and that call order fixes the order of the sections
            // in the output.
            devInfo.AppendChild(devDsgnrData);

            //Populate Device properties for the specific version
            m_QSMResult = GenerateDeviceProperties(devDsgnrData);
            // The device property step must succeed. If its definitions lookup fails, the build
            // stops here with only an empty DEVICE_PROPERTY_LIST inside DEVDEG_DATA.
            if (m_QSMResult.Code != QSM_RESULT.SUCCESS)
                return m_QSMResult;
            // When the map is empty this step is skipped, which means there is no
            // GLOBAL_PROPERTY_LIST element at all rather than an empty one. Readers such as
            // GetGlobalPropertyInfo then return ERROR_GLOBAL_PROPERTY_NOT_FOUND.
            if ((m_globalPrptyInfo != null) && (m_globalPrptyInfo.PropertiesMap.Count) != 0)
            {
                //Populate Global properties for the specific version
                m_QSMResult = GenerateGlobalProperties(devDsgnrData);
                if (m_QSMResult.Code != QSM_RESULT.SUCCESS)
                    return m_QSMResult;
            }

            // Generate Codec Properties
            m_QSMResult = this.generateCodecProperties(devDsgnrData);
            // generateCodecProperties reports success when no CODEC file exists or when its
            // definition lookup throws. So only a missing or failed CODEC_PROPERTIES definition
            // stops the build here.
            if (m_QSMResult.Code != QSM_RESULT.SUCCESS)
                return m_QSMResult;

            //Create device designer definitions
            XmlElement devDsgnrDef = xmlDoc.CreateElement("DEVDEG_DEF");

            // Every file gets its own FILETYPEINFO, not only the first. The definition lists come
            // from that file's own DeviceDesignerData, while the list of which definitions to
            // build is read from m_defVersionNode of the first file.
            foreach (KeyValuePair<IACDBFileInfo, DeviceDesignerData> deviceDsgnrData in m_DeviceDesignerData)
            {
                XmlElement deviceDsgnrDef = xmlDoc.CreateElement("FILETYPEINFO");
                deviceDsgnrDef.SetAttribute("ID", deviceDsgnrData.Key.FileTypeID.ToString());
                // An Unknown category writes an empty category attribute instead of the enum name.
                // Any other category writes the enum's ToString text.
                if (deviceDsgnrData.Key.DeviceCategory == DeviceCategoryInfo.Unknown)
                {
                    deviceDsgnrDef.SetAttribute("category", "");
                }
                else
                {
                    deviceDsgnrDef.SetAttribute("category", deviceDsgnrData.Key.DeviceCategory.ToString());
                }
                //Get the Device Designer Version element.
                XmlNode devDsgnrVersions = m_defVersionNode.SelectSingleNode("//DEV_PROP_VERS");
                // When no DEV_PROP_VERS exists, the definitions node is copied whole. Otherwise a
                // DEFINITIONS element is rebuilt child by child from the DEV_PROP_VERS entries.
                if (devDsgnrVersions == null)
                {
                    // The deep import copies the definitions subtree into xmlDoc, so the additions
                    // and refreshes below change the copy and not m_defVersionNode.
                    XmlNode versionNode = xmlDoc.ImportNode(m_defVersionNode, true);
                    deviceDsgnrDef.AppendChild(versionNode);

                    //"AREA_LIST" is a definition.  Add it if not there now
                    if (versionNode.SelectSingleNode("AREA_LIST") == null)
                    {
                        // The relative path checked above only looks at direct children of the
                        // copied node. When none is named AREA_LIST, a new element is created and
                        // filled from this file's AREA_LIST definition.
                        XmlElement areaListNode = xmlDoc.CreateElement("AREA_LIST");
                        versionNode.AppendChild(areaListNode);

                        XmlNode vocAreaListNode = null;
                        // The result code of GetAnyDefinition is not checked here. The children of
                        // whatever node it returns are deep-imported one by one into the new
                        // AREA_LIST.
                        deviceDsgnrData.Value.GetAnyDefinition(areaListNode.Name, out vocAreaListNode);
                        foreach (XmlNode areaNode in vocAreaListNode)
                        {
                            areaListNode.AppendChild(xmlDoc.ImportNode(areaNode, true));
                        }
                    }

                    //Refresh the definitions for all the supported devices.
                    XmlNode definitions = versionNode.SelectSingleNode("INDEX_LIST");
                    // Each INDEX_LIST child that has a name attribute is passed, by that name and
                    // as the imported copy, to RefreshDefinitionsFromGlobalProperties. Children
                    // without a name are left as they are.
                    foreach (XmlNode defNode in definitions.ChildNodes)
                    {
                        if (defNode.Attributes["name"] != null)
                        {
                            deviceDsgnrData.Value.RefreshDefinitionsFromGlobalProperties(defNode.Attributes["name"].Value, defNode);
                        }


                    }


                }
                else //Create the versions children of device designer definitions
                {
                    XmlNode devDsgnrDefinitions = xmlDoc.CreateElement("DEFINITIONS");
                    deviceDsgnrDef.AppendChild(devDsgnrDefinitions);

                    // The children of DEV_PROP_VERS name the definition lists to build, in their
                    // order. VOCODER_LIST is copied from the version node as is. TABLE_LIST is
                    // resolved with the codec name, and every other name comes from
                    // GetAnyDefinition for this file.
                    foreach (XmlNode defnNode in devDsgnrVersions.ChildNodes)
                    {
                        XmlNode definitionList = null;

                        if (defnNode.Name.Equals("VOCODER_LIST"))//special case, copied as is
                        {
                            // Cloning and then deep-importing yields a copy owned by xmlDoc. The
                            // continue skips the missing-definition check, so VOCODER_LIST never
                            // stops the build.
                            devDsgnrDefinitions.AppendChild(xmlDoc.ImportNode(defnNode.Clone(), true));
                            continue;
                        }
                        else if (defnNode.Name.Equals("TABLE_LIST"))
                            deviceDsgnrData.Value.GetTableDefinitions(defnNode.Name, m_codecname, out definitionList);
                        else
                            deviceDsgnrData.Value.GetAnyDefinition(defnNode.Name, out definitionList);
                        // A missing definition stops the whole build with
                        // ERROR_XML_DEFINITIONS_NOT_FOUND. devInfo then holds the data section but no
                        // DEVDEG_DEF.
                        if (definitionList == null)
                        {
                            m_QSMResult.Code = QSM_RESULT.ERROR_XML_DEFINITIONS_NOT_FOUND;
                            return m_QSMResult;
                        }

                        // The shallow import keeps only the element name and attributes of the
                        // version entry. Its content is supplied below by the file's definition
                        // children.
                        XmlNode childDefinition = xmlDoc.ImportNode(defnNode, false);
                        devDsgnrDefinitions.AppendChild(childDefinition);

                        // Each child of the returned definition list is deep-imported under the
                        // shallow copy. A TABLE_LIST, for example, ends up holding this file's
                        // table definitions for m_codecname.
                        foreach (XmlNode defNode in definitionList)
                        {
                            childDefinition.AppendChild(xmlDoc.ImportNode(defNode, true));
                        }
                    }

                    //"AREA_LIST" is a definition.  Add it if not there now
                    if (devDsgnrDefinitions.SelectSingleNode("AREA_LIST") == null)
                    {
                        XmlElement areaListNode = xmlDoc.CreateElement("AREA_LIST");
                        devDsgnrDefinitions.AppendChild(areaListNode);

                        XmlNode vocAreaListNode = null;
                        // This is the same fallback as in the other branch, but it checks among
                        // the DEFINITIONS children built above. When DEV_PROP_VERS already listed
                        // AREA_LIST, that element is present and this step is skipped.
                        deviceDsgnrData.Value.GetAnyDefinition(areaListNode.Name, out vocAreaListNode);
                        foreach (XmlNode areaNode in vocAreaListNode)
                        {
                            areaListNode.AppendChild(xmlDoc.ImportNode(areaNode, true));
                        }
                    }
                }

              
                //add the FileInfoType ID
                devDsgnrDef.AppendChild(deviceDsgnrDef);
            }

            // DEVDEG_DEF is attached only after every file has been processed. The result then
            // still carries the success code from the codec step.
            devInfo.AppendChild(devDsgnrDef);
            return m_QSMResult;
        }

        /// <summary>
        /// Appends CODEC_PROPERTY_LIST with a Codec_Info attribute. When a CODEC file exists, it
        /// also appends one Codec element per remaining profile of m_codecProfileEnumerator. A
        /// missing CODEC file and an exception from the definition lookup both end in SUCCESS with
        /// a list that has no Codec children. A missing or failed CODEC_PROPERTIES definition ends
        /// in ERROR_CODEC_PROPERTY_NOT_FOUND, with the error logged.
        /// </summary>
        private QSMResult generateCodecProperties(XmlNode dataNode)
        {
            QSMResult result = new QSMResult();
            XmlDocument xmlDoc = dataNode.OwnerDocument;

            // Create Codec Property List
            XmlNode voiceProfileList = null;
            XmlNode codecPropertyListNode = xmlDoc.CreateElement("CODEC_PROPERTY_LIST");
            // The list is appended before any check, so every return path below leaves it in the
            // data section, possibly without children.
            dataNode.AppendChild(codecPropertyListNode);
            ((XmlElement)(codecPropertyListNode)).SetAttribute("Codec_Info", this.m_codecname);
            IACDBFileInfo codecFileInfo = null;
            result.Code = this.getCodecFileInfo(out codecFileInfo);
            // Only the not-found code is turned into success. getCodecFileInfo can return no other
            // failure code.
            if (result.Code == QSM_RESULT.ERROR_CODEC_FILE_NOT_FOUND)
            {
                result.Code = QSM_RESULT.SUCCESS;
                return result;
            }
            ((XmlElement)(codecPropertyListNode)).SetAttribute("fileTypeInfoID", codecFileInfo.FileTypeID.ToString());

            // Get the codec properties definition node.
            try
            {

                // CODEC_PROPERTIES is looked up in the first dictionary entry only, even when the
                // CODEC file is a later entry.
                foreach(KeyValuePair<IACDBFileInfo,DeviceDesignerData> voiceFile in this.m_DeviceDesignerData)
                {
                    result.Code = voiceFile.Value.GetAnyDefinition("CODEC_PROPERTIES", out voiceProfileList);
                    break;
                }
            }
            catch (Exception)
            {
                // Any exception from the lookup is treated as having no codec properties. The list
                // keeps Codec_Info and fileTypeInfoID and the method reports success.
                result.Code = QSM_RESULT.SUCCESS;
                return result;
            }
            if (voiceProfileList == null || result.Code != QSM_RESULT.SUCCESS)
            {
                result.Code = QSM_RESULT.ERROR_CODEC_PROPERTY_NOT_FOUND;
                result.LogError(QSM_RESULT.ERROR_CODEC_PROPERTY_NOT_FOUND, "Cannot find codec properties.");
                return result;
            }

            // Get the codecname node and set the property id to paramID attribute
            XmlNode codecName = voiceProfileList.SelectSingleNode("CODEC_NAME");
            // When the definition has a CODEC_NAME child, that child's paramID becomes the list's
            // paramID. In that case the child must carry a paramID attribute.
            if (codecName != null)
            {
                ((XmlElement)codecPropertyListNode).SetAttribute("paramID", codecName.Attributes["paramID"].Value);
            }
            
            // Construct Codec Profile Property list.
            while (this.m_codecProfileEnumerator.MoveNext())
            {
                // The enumerator continues from wherever it stands. With three unread profiles,
                // three Codec elements are appended in enumeration order and the enumerator ends
                // up exhausted.
                CodecProfile currentProfile = this.m_codecProfileEnumerator.Current;

                // Create codec node
                XmlElement codecNode = xmlDoc.CreateElement("Codec");
                codecNode.SetAttribute("ID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(currentProfile.ProfilePID));
                codecNode.SetAttribute("fileTypeInfoID", codecFileInfo.FileTypeID.ToString());
                // The paramID attribute of each Codec holds the codec name, not a number. The
                // profile's own ParamID goes into Codec_Data_Pid.
                codecNode.SetAttribute("paramID", this.m_codecname);
                codecNode.SetAttribute("name", currentProfile.Name);
                // Get the correct param ID for the profile.
                codecNode.SetAttribute("Codec_Data_Pid", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(currentProfile.ParamID));
                // set the codecprofile value
                string payload = ConverterUtility.ConverterUtils.ConvertBytesToHexString(currentProfile.ProfilePayload);            
                // Codec_Data carries the profile payload as the hex string produced by
                // ConvertBytesToHexString.
                codecNode.SetAttribute("Codec_Data", payload);

                // append the codec node to codec property list.
                codecPropertyListNode.AppendChild(codecNode);

            }

            // Append codec property list.
            dataNode.AppendChild(codecPropertyListNode);
            return result;
        }

        /// <summary>
        /// Retrieves the codec file from the list.
        /// </summary>
        /// <param name="codecFile"></param>
        /// <returns></returns>
        private QSM_RESULT getCodecFileInfo(out IACDBFileInfo codecFile)
        {
            codecFile = null;
            // Returns the first entry, in enumeration order, whose FileType is CODEC. When there
            // is none, it returns a null file with ERROR_CODEC_FILE_NOT_FOUND.
            foreach (KeyValuePair<IACDBFileInfo, DeviceDesignerData> voiceFile in this.m_DeviceDesignerData)
            {
                if (voiceFile.Key.FileType == FILE_CATEGORY.CODEC)
                {
                    codecFile = voiceFile.Key;
                    return QSM_RESULT.SUCCESS;
                }
            }
            return QSM_RESULT.ERROR_CODEC_FILE_NOT_FOUND;
        }

        /// <summary>
        /// Walks the GLOBAL_PROPERTIES definition of the first file. For each declaration whose
        /// paramID matches a handled property, it appends an element built from m_globalPrptyInfo
        /// to GLOBAL_PROPERTY_LIST. Declarations with unhandled ids add nothing, and so do handled
        /// ones whose data is missing. The output order follows the declaration order.
        /// </summary>
        private QSMResult GenerateGlobalProperties(XmlNode dataNode)
        {
            QSMResult GlobalPropertiesResult = new QSMResult();
            XmlDocument xmlDoc = dataNode.OwnerDocument;
            XmlElement globalPropertyElement;

            XmlNode globalPropertyListNode = xmlDoc.CreateElement("GLOBAL_PROPERTY_LIST");
            // The list is attached first, so even on the error return below the data section holds
            // an empty GLOBAL_PROPERTY_LIST.
            dataNode.AppendChild(globalPropertyListNode);

            XmlNode globalPropertiesDefnNode = null;
            foreach (KeyValuePair<IACDBFileInfo, DeviceDesignerData> fileData in m_DeviceDesignerData)
            {
                GlobalPropertiesResult.Code = fileData.Value.GetAnyDefinition("GLOBAL_PROPERTIES", out globalPropertiesDefnNode);
                break;
            }
            // A null node and a non-success code both count as missing. Either is logged and
            // returned as ERROR_GLOBAL_PROPERTY_NOT_FOUND.
            if (globalPropertiesDefnNode == null || GlobalPropertiesResult.Code != QSM_RESULT.SUCCESS)
            {
                GlobalPropertiesResult.Code = QSM_RESULT.ERROR_GLOBAL_PROPERTY_NOT_FOUND;
                GlobalPropertiesResult.LogError(QSM_RESULT.ERROR_GLOBAL_PROPERTY_NOT_FOUND, "Cannot find Global properties.");
                return GlobalPropertiesResult;
            }

            // Each declaration must carry a paramID attribute. The string is written to the output
            // as is, and is also converted to a UInt32 to choose the switch case.
            foreach (XmlNode propertyDeclaration in globalPropertiesDefnNode)
            {
                String paramId;
                String propertyName;

                propertyName = propertyDeclaration.Name;
                paramId = propertyDeclaration.Attributes["paramID"].Value;
                UInt32 propertyId = ConverterUtility.ConverterUtils.ConvertIDStrToUInt32(paramId);

                // Inside this switch, continue moves on to the next declaration and skips the
                // append for the current one. break ends only the switch.
                switch (propertyId)
                {

                    // Both volume cases share one body and pick the audio or voice levels by id.
                    // The element's numOfSteps is the VolumeLevel count, so fifteen levels write
                    // numOfSteps 15.
                    case (UInt32)GlobalProperties.AVS_CAL_AUDIO_STREAM_VOLUME_LEVELS:
                    case (UInt32)GlobalProperties.AVS_CAL_VOICE_STREAM_VOLUME_LEVELS:
                        // Generate VolumeLevels Data
                        VolumeLevels volumeLevelInfo = null;
                        if (propertyId == (UInt32)GlobalProperties.AVS_CAL_AUDIO_STREAM_VOLUME_LEVELS)
                            volumeLevelInfo = m_globalPrptyInfo.GetAudioVolumeLevels();
                        else
                            volumeLevelInfo = m_globalPrptyInfo.GetVoiceVolumeLevels();
                        if (volumeLevelInfo == null)
                            continue;

                        globalPropertyElement = xmlDoc.CreateElement(propertyName);
                        globalPropertyElement.SetAttribute("paramID", paramId);
                        globalPropertyElement.SetAttribute("numOfSteps", volumeLevelInfo.VolumeLevel.ToString());
                        globalPropertyListNode.AppendChild(globalPropertyElement);
                        break;
                    // Writes one AUDSTRM_APP_TOP child per topology, in list order, each carrying
                    // its app type id and topology id.
                    case (UInt32)GlobalProperties.AUDIO_AFE_POPP_TOPOLOGY_LIST:

                        // Create the audio popp topology element.
                        AudioTopologyList audioPoppTopologyList = m_globalPrptyInfo.GetAudioPoppTopologyList();
                        
                        if (audioPoppTopologyList == null)
                            continue;
                        XmlElement poppTopoElement = xmlDoc.CreateElement(propertyName);
                        poppTopoElement.SetAttribute("paramID", paramId);
                        for (int idx = 0; idx < audioPoppTopologyList.AudioTopologies.Count; idx++)
                        {
                            // Create the item element and set the related information.
                            XmlElement topoItemElement = xmlDoc.CreateElement("AUDSTRM_APP_TOP");
                            topoItemElement.SetAttribute("appTypeID",
                                                         ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(audioPoppTopologyList.AudioTopologies[idx].AppTypeId));
                            topoItemElement.SetAttribute("ID",
                                                         ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(audioPoppTopologyList.AudioTopologies[idx].TopologyId));

                            poppTopoElement.AppendChild(topoItemElement);
                        }

                        globalPropertyListNode.AppendChild(poppTopoElement);
                        break;
                    case (UInt32)GlobalProperties.AVS_GLOBAL_DEF_APPTYPES:

                        // Create the appTypes definitions element.
                        AppTypeInfoList appTypeInfoList = m_globalPrptyInfo.GetAppTypeList();
                        // When no app types are stored, the four defaults are appended under the
                        // fixed element name APPTYPES instead of the declaration's name.
                        if (appTypeInfoList == null)
                        {
                            // Retrieving of app types has failed => Data is empty
                            // Go over and set the default values and rewrite into the file.
                            AppTypeInfoList dummayInfo = null;
                            AddDefaultAppTypeGlobalPropertyData((XmlElement)globalPropertyListNode, out dummayInfo);
                            // For designer versions 1 and 3, the defaults appear only in the XML.
                            // For every other version they are also added to m_globalPrptyInfo
                            // under this property id.
                            if (m_deviceDsgnrVersion != 1 && m_deviceDsgnrVersion != 3)
                            {
                                m_globalPrptyInfo.AddPropertyData(propertyId, dummayInfo);
                            }
                            continue;
                        }
                        ProcessAppTypesElement(globalPropertyListNode, appTypeInfoList, paramId, propertyName);
                        break;
                    // LSM app types are fetched by id and cast to LsmAppTypeInfoList. A null
                    // result adds nothing.
                    case (UInt32)GlobalProperties.AVS_GOBAL_LSM_ATTRIBUTES_OBJS:
                        // Create the LSM appTypes definitions element.
                        LsmAppTypeInfoList lsmAppTypeInfoList = (LsmAppTypeInfoList)m_globalPrptyInfo.GetPropertyData(propertyId);
                        if (lsmAppTypeInfoList == null)
                            continue;
                        ProcessLsmAppTypesElement(globalPropertyListNode, lsmAppTypeInfoList, paramId, propertyName);
                        break;
                    case (UInt32)GlobalProperties.GLOBAL_RESERVED_FSIDS:
                        // Each reserved FSID becomes an Index_Node with its id and name. When
                        // there is no data, the element created here is never appended.
                        VfsidGlobalConfigDataList vfsidListData = m_globalPrptyInfo.GetVfsidGlobalConfigData();
                        globalPropertyElement = xmlDoc.CreateElement(propertyName);
                        globalPropertyElement.SetAttribute("paramID", paramId);
                        if (vfsidListData == null)
                            continue;

                        for (int configIndex = 0; configIndex < vfsidListData.VFSIDConfigList.Count; configIndex++)
                        {
                            XmlElement areaNode = xmlDoc.CreateElement("Index_Node");
                            areaNode.SetAttribute("ID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(vfsidListData.VFSIDConfigList[configIndex].Fsid));
                            areaNode.SetAttribute("name", vfsidListData.VFSIDConfigList[configIndex].FsidName);
                            globalPropertyElement.AppendChild(areaNode);
                        }


                        globalPropertyListNode.AppendChild(globalPropertyElement);
                        break;
                    case (UInt32)GlobalProperties.GLOBAL_ANC_INFO_AFE:
                        // The ANC payload starts with a 4-byte record count, followed by 12 bytes
                        // per record: a UInt32 id, an Int32 min and an Int32 max. Buffer.BlockCopy
                        // copies these in host byte order. Two records need 4 + 2 × 12 = 28 bytes,
                        // and the Index_Node elements come out in payload order.
                        byte[] ancPayload = m_globalPrptyInfo.GetPropertyForPID(propertyId);
                        GenericPropertyData ancProperty = new GenericPropertyData(ancPayload);
                        if (ancProperty == null)
                            continue;

                        XmlElement ancElement = xmlDoc.CreateElement(propertyName);
                        ancElement.SetAttribute("paramID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(propertyId));

                        byte[] tempPayload = ancProperty.Payload;
                        int currentIndex = 0;

                        
                        // First 4 byte represents the no of records
                        Int32[] numberOfIndex = new Int32[1];
                        // Reads the count at offset 0 into a one-element array. currentIndex then
                        // moves to 4, where the first record starts.
                        Buffer.BlockCopy(tempPayload, currentIndex, numberOfIndex, 0, sizeof(UInt32));
                        currentIndex += sizeof(UInt32);

                        // Each pass reads id, min and max and advances currentIndex by 12, so
                        // record k starts at 4 + 12k.
                        for (int recordIndex = 0; recordIndex < numberOfIndex[0]; recordIndex++)
                        {
                            UInt32[] tempUInt32 = new UInt32[1];
                            Int32[] minValue = new Int32[1];
                            Int32[] maxValue = new Int32[1];

                            Buffer.BlockCopy(tempPayload, currentIndex, tempUInt32, 0, sizeof(UInt32));
                            currentIndex += sizeof(UInt32);
                            Buffer.BlockCopy(tempPayload, currentIndex, minValue, 0, sizeof(Int32));
                            currentIndex += sizeof(Int32);
                            Buffer.BlockCopy(tempPayload, currentIndex, maxValue, 0, sizeof(Int32));
                            currentIndex += sizeof(Int32);

                            XmlElement ancIndexElement = xmlDoc.CreateElement("Index_Node");
                            ancIndexElement.SetAttribute("ID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(tempUInt32[0]));
                            ancIndexElement.SetAttribute("min", ConverterUtility.ConverterUtils.ConvertIDInt32ToStr(minValue[0]));
                            ancIndexElement.SetAttribute("max", ConverterUtility.ConverterUtils.ConvertIDInt32ToStr(maxValue[0]));
                            ancElement.AppendChild(ancIndexElement);
                        }
                        globalPropertyListNode.AppendChild(ancElement);
                        break;

                    case (UInt32)GlobalProperties.GROUP_DEVICE_CONFIG_LIST:

                        // The group list payload is a 4-byte count followed by that many records.
                        // The record layout is not fixed in this code. It comes from the
                        // GROUP_DEVICE_CONFIG template inside the declaration, whose children give
                        // a name and a byte size for each field.
                        byte[] group_idData = m_globalPrptyInfo.GetPropertyForPID(propertyId);
                        GenericPropertyData group_idProp = new GenericPropertyData(group_idData);
                        if (group_idProp == null)
                            continue;

                        byte[] group_idPayload = group_idProp.Payload; // As this will parse the correct payload
                        XmlElement group_idElement = null;
                        group_idElement = xmlDoc.CreateElement(propertyName);
                        UInt32[] cnt = new UInt32[1];
                        Buffer.BlockCopy(group_idPayload, 0, cnt, 0, 4);


                        int Index = sizeof(UInt32);
                        for (UInt32 recIndex = 0; recIndex < cnt[0]; recIndex++)
                        {
                            // Each record gets a fresh clone of the template to receive its values
                            // and paramID, so the declaration itself is never changed.
                            XmlElement group_idListElement = (XmlElement)propertyDeclaration.SelectSingleNode("GROUP_DEVICE_CONFIG").Clone();
                            group_idListElement.SetAttribute("paramID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(propertyId));
                            foreach (XmlElement childNode in group_idListElement)
                            {
                                int fieldSize = 0;
                                // Fields with an unparsable size are skipped. Only sizes 2 and 4
                                // are read, so a field of any other size gets no value and does
                                // not advance the read position. With a template of sizes 2, 2 and
                                // 4, each record uses 8 bytes, and three records need 4 + 24
                                // bytes.
                                if (ConverterUtility.ConverterUtils.ConvertToInt32(childNode.GetAttribute("size"), ref fieldSize))
                                {
                                    String name = childNode.GetAttribute("name");
                                    if (fieldSize == sizeof(UInt16))
                                    {
                                        ushort[] tempUI16 = new UInt16[1];
                                        Buffer.BlockCopy(group_idPayload, Index, tempUI16, 0, fieldSize);
                                        Index += fieldSize;
                                        childNode.SetAttribute("value", ConverterUtility.ConverterUtils.ConvertIDUInt16ToStr(tempUI16[0]));
                                        // A field named group_ID is also copied onto the record
                                        // element, so the group id can be read without scanning
                                        // the fields.
                                        if (name == "group_ID")
                                        {
                                            group_idListElement.SetAttribute("group_ID", ConverterUtility.ConverterUtils.ConvertIDUInt16ToStr(tempUI16[0]));
                                        }
                                    }
                                    else if (fieldSize == sizeof(UInt32))
                                    {
                                        UInt32[] tempUI32 = new UInt32[1];
                                        Buffer.BlockCopy(group_idPayload, Index, tempUI32, 0, fieldSize);
                                        Index += fieldSize;
                                        childNode.SetAttribute("value", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(tempUI32[0]));
                                    }
                                }
                            }
                            // The clone belongs to the definitions document, so it is imported
                            // into xmlDoc before being appended.
                            group_idElement.AppendChild(xmlDoc.ImportNode(group_idListElement, true));
                        }
                        globalPropertyListNode.AppendChild(group_idElement);
                        break;

                    case (UInt32)GlobalProperties.GROUP_TDM_DEVICE_CONFIG_LIST:

                        // Uses the same 4-byte count and template-driven records as the group list
                        // above, but with the GROUP_TDM_DEVICE_CONFIG template and its own read
                        // position.
                        byte[] tdmGroupData = m_globalPrptyInfo.GetPropertyForPID(propertyId);
                        GenericPropertyData tdmGroupProp = new GenericPropertyData(tdmGroupData);
                        if (tdmGroupProp == null)
                            continue;

                        byte[] tdmGroupPayload = tdmGroupProp.Payload; // As this will parse the correct payload
                        XmlElement tdmGroupElement = null;
                        tdmGroupElement = xmlDoc.CreateElement(propertyName);
                        UInt32[] tdmCount = new UInt32[1];
                        Buffer.BlockCopy(tdmGroupPayload, 0, tdmCount, 0, 4);

                        int tdmIndex = sizeof(UInt32);
                        for (UInt32 recIndex = 0; recIndex < tdmCount[0]; recIndex++)
                        {
                            XmlElement tdmGroupListElement = (XmlElement)propertyDeclaration.SelectSingleNode("GROUP_TDM_DEVICE_CONFIG").Clone();
                            tdmGroupListElement.SetAttribute("paramID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(propertyId));
                            foreach (XmlElement childNode in tdmGroupListElement)
                            {
                                int fieldSize = 0;
                                if (ConverterUtility.ConverterUtils.ConvertToInt32(childNode.GetAttribute("size"), ref fieldSize))
                                {
                                    String name = childNode.GetAttribute("name");
                                    if (fieldSize == sizeof(UInt16))
                                    {
                                        ushort[] tempUI16 = new UInt16[1];
                                        Buffer.BlockCopy(tdmGroupPayload, tdmIndex, tempUI16, 0, fieldSize);
                                        tdmIndex += fieldSize;
                                        childNode.SetAttribute("value", ConverterUtility.ConverterUtils.ConvertIDUInt16ToStr(tempUI16[0]));
                                        if (name == "group_ID")
                                        {
                                            tdmGroupListElement.SetAttribute("group_ID", ConverterUtility.ConverterUtils.ConvertIDUInt16ToStr(tempUI16[0]));
                                        }
                                    }
                                    else if (fieldSize == sizeof(UInt32))
                                    {
                                        UInt32[] tempUI32 = new UInt32[1];
                                        Buffer.BlockCopy(tdmGroupPayload, tdmIndex, tempUI32, 0, fieldSize);
                                        tdmIndex += fieldSize;
                                        childNode.SetAttribute("value", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(tempUI32[0]));
                                    }
                                }
                            }
                            tdmGroupElement.AppendChild(xmlDoc.ImportNode(tdmGroupListElement, true));
                        }
                        globalPropertyListNode.AppendChild(tdmGroupElement);
                        break;

                    case (UInt32)GlobalProperties.TDM_SLOT_SYNC_CONFIG:

                        // The sync configuration is a single record with no count prefix. The
                        // declaration itself serves as the template, and its children's sizes of
                        // 1, 2 or 4 bytes are read in order from offset 0. With sizes 2, 4 and 1,
                        // the fields sit at offsets 0, 2 and 6.
                        byte[] syncCfgData = m_globalPrptyInfo.GetPropertyForPID(propertyId);
                        GenericPropertyData syncCfgProp = new GenericPropertyData(syncCfgData);
                        if (syncCfgProp == null)
                            continue;

                        byte[] syncCfgPayload = syncCfgProp.Payload;
                        XmlElement syncCfgElement = (XmlElement)propertyDeclaration.Clone();
                        syncCfgElement.SetAttribute("paramID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(propertyId));
                        int syncCfgIndex = 0;
                        foreach (XmlElement childNode in syncCfgElement.ChildNodes)
                        {
                            int fieldSize = 0;
                            if (ConverterUtility.ConverterUtils.ConvertToInt32(childNode.GetAttribute("size"), ref fieldSize))
                            {
                                if (fieldSize == sizeof(UInt16))
                                {
                                    ushort[] tempUI16 = new UInt16[1];
                                    Buffer.BlockCopy(syncCfgPayload, syncCfgIndex, tempUI16, 0, fieldSize);
                                    syncCfgIndex += fieldSize;
                                    childNode.SetAttribute("value", ConverterUtility.ConverterUtils.ConvertIDUInt16ToStr(tempUI16[0]));
                                }
                                else if (fieldSize == sizeof(UInt32))
                                {
                                    UInt32[] tempUI32 = new UInt32[1];
                                    Buffer.BlockCopy(syncCfgPayload, syncCfgIndex, tempUI32, 0, fieldSize);
                                    syncCfgIndex += fieldSize;
                                    childNode.SetAttribute("value", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(tempUI32[0]));
                                }
                                else if (fieldSize == sizeof(Byte))
                                {
                                    Byte[] tempUI8 = new Byte[1];
                                    Buffer.BlockCopy(syncCfgPayload, syncCfgIndex, tempUI8, 0, fieldSize);
                                    syncCfgIndex += fieldSize;
                                    // A one-byte field is written with Byte.ToString as a decimal
                                    // number, not through the id conversion helper used for the
                                    // wider fields.
                                    childNode.SetAttribute("value", tempUI8[0].ToString());
                                }
                            }
                        }
                        // The filled clone stands in for the declaration in the output once it has
                        // been imported into xmlDoc.
                        globalPropertyListNode.AppendChild(xmlDoc.ImportNode(syncCfgElement, true));
                        break;
                    default:
                        break;
                }
            }

            // Only the definitions lookup can make this result non-success. Missing data for a
            // single property never fails the call.
            return GlobalPropertiesResult;
        }

        /// <summary>
        /// Rebuilds one DeviceProperties from a Device element of edited XML. The ID, category and
        /// name come from the element's attributes, and each child element is mapped by its name to
        /// a property entry. devPrprtyWithNewTopology decides whether topology children are parsed
        /// from the XML or copied from the loaded device with the same id. Edit marks are added
        /// only when the device carries TopEdited or Edited and the child carries the marker its
        /// case checks. The first failing child stops the build and its error is returned, with
        /// devPrpty left partly filled.
        /// </summary>
        private QSM_RESULT CreateDevPrptyNodeFromXml(XmlNode devNode, out DeviceProperties devPrpty, bool devPrprtyWithNewTopology)
        {
            bool isDeviceModified = false;
            // Either device-level marker makes the device count as modified. Without one, no child
            // adds an edit mark, except through the TDM and group-config removal markers handled
            // further down.
            if ((devNode.Attributes["TopEdited"] != null) ||
                (devNode.Attributes["Edited"] != null))
            {
                isDeviceModified = true;
            }

            UInt32 devID = ConverterUtility.ConverterUtils.ConvertIDStrToUInt32(devNode.Attributes["ID"].Value);
            UInt32 catID = 0;
            UInt64 fileTypeInfoID = ConverterUtility.ConverterUtils.ConvertIDStrToUInt64(devNode.Attributes["fileTypeInfoID"].Value);
            // The category is the upper 32 bits of fileTypeInfoID. For example, 0x0000000500000002
            // gives catID 5; the lower 32 bits play no part here.
            catID = (UInt32)((fileTypeInfoID >> 32) & 0xFFFFFFFFUL);
            devPrpty = new DeviceProperties(devID, catID);

            string devName = devNode.Attributes["name"].Value;
            DeviceName devNameInDevPrpty = new DeviceName(devName);
            // The name is stored on every device before any child is read, and it is never marked
            // as edited.
            devPrpty.AddPropertyData((UInt32)DevProperties.DEVICE_NAME, devNameInDevPrpty);
            foreach (XmlNode property in devNode)
            {
                string propertyName = property.Name;
                switch (propertyName)
                {
                    // With a new topology, the ITEM children are parsed into an app type and
                    // topology list. Otherwise the loaded device's list is reused unchanged.
                    case "AUDIO_COPP_TOPOLOGY":
                        AudioTopologyList audTop = null;

                        if (devPrprtyWithNewTopology)
                        {
                            QSM_RESULT audTopResult = generateAudCoppTopFromXMlNode(property, out audTop); // check whether correctly read or not
                            if (audTopResult != QSM_RESULT.SUCCESS)
                                return audTopResult;
                        }
                        else
                        {
                            // A device not present in the loaded properties cannot keep its old
                            // topology, so it fails with ERROR_DEVICE_PROPERTY_NOT_FOUND.
                            DeviceProperties devPrp = m_deviceProperties.Find(x => x.DeviceId == devID);
                            if (devPrp != null)
                            {
                                audTop = devPrp.GetAudioTopology();
                            }
                            else
                                return QSM_RESULT.ERROR_DEVICE_PROPERTY_NOT_FOUND;
                        }
                        devPrpty.AddPropertyData((UInt32)DevProperties.AUD_TOPOLOGY, audTop);
                        // The edit mark needs both the device-level marker and a TopEdited
                        // attribute on this child.
                        if (isDeviceModified && property.Attributes["TopEdited"] != null)
                            devPrpty.AddEditedProperty((UInt32)DevProperties.AUD_TOPOLOGY);
                        break;
                    // A voice topology that fails to parse from the XML is reported as
                    // ERROR_TOPOLOGY_NOT_FOUND, whatever code the parser returned, including the
                    // empty-ID case.
                    case "VOICE_COPP_TOPOLOGY":
                        VoiceTopology voiceTop = null;
                        if (!devPrprtyWithNewTopology)
                        {
                            DeviceProperties devPrp = m_deviceProperties.Find(x => x.DeviceId == devID);
                            if (devPrp != null)
                            {
                                voiceTop = devPrp.GetVoiceTopology();
                            }
                            else
                                return QSM_RESULT.ERROR_DEVICE_PROPERTY_NOT_FOUND;
                        }
                        else
                        {
                            QSM_RESULT voiceTopResult = generateTopologyFromXmlNode(property, out voiceTop);
                            if (voiceTopResult != QSM_RESULT.SUCCESS)
                                return QSM_RESULT.ERROR_TOPOLOGY_NOT_FOUND;
                        }
                        devPrpty.AddPropertyData((UInt32)DevProperties.VOICE_COPP_TOPOLOGY, voiceTop);
                        if (isDeviceModified && property.Attributes["TopEdited"] != null)
                            devPrpty.AddEditedProperty((UInt32)DevProperties.VOICE_COPP_TOPOLOGY);
                        break;

                    case "VFSID_DEVICE_CONFIG":
                        // The VFSID configuration is always read from the XML, whatever the
                        // topology flag says. Its edit mark uses PairEdited.
                        VfsidDeviceConfigList fsidConfig = generateFsidConfigFromXmlNode(property);
                        devPrpty.AddPropertyData((UInt32)DevProperties.FSID_DEVICE_CONFIG, fsidConfig);
                        if (isDeviceModified && property.Attributes["PairEdited"] != null)
                            devPrpty.AddEditedProperty((UInt32)DevProperties.FSID_DEVICE_CONFIG);
                        break;
                    case "DEVICE_PAIR":
                        // Pairs are read from the XML with children marked DelPair left out.
                        // PairEdited on the child marks the change.
                        PairedRxDevicesList devPairs = generateDevicePairsFromXmlNode(property);
                        devPrpty.AddPropertyData((UInt32)DevProperties.AUD_DEVICE_PAIRS, devPairs);
                        if (isDeviceModified && property.Attributes["PairEdited"] != null)
                            devPrpty.AddEditedProperty((UInt32)DevProperties.AUD_DEVICE_PAIRS);
                        break;
                    case "AFE_CMN_TOPOLOGY":
                        // The AFE common topology follows the same choice as the voice topology,
                        // but a parse failure is reported as ERROR_NO_AFE_TOPOLOGY.
                        VoiceTopology voiceAfeTop = null;
                        if (!devPrprtyWithNewTopology)
                        {
                            DeviceProperties devPrp = m_deviceProperties.Find(x => x.DeviceId == devID);
                            if (devPrp != null)
                            {
                                voiceAfeTop = devPrp.GetAfeTopology();
                            }
                            else
                                return QSM_RESULT.ERROR_DEVICE_PROPERTY_NOT_FOUND;
                        }
                        else
                        {
                            QSM_RESULT voiceAfeTopResult = generateTopologyFromXmlNode(property, out voiceAfeTop);
                            if (voiceAfeTopResult != QSM_RESULT.SUCCESS)
                                return QSM_RESULT.ERROR_NO_AFE_TOPOLOGY;
                        }
                        devPrpty.AddPropertyData((UInt32)DevProperties.VOICE_AFE_TOPOLOGY, voiceAfeTop);
                        if (isDeviceModified && property.Attributes["TopEdited"] != null)
                            devPrpty.AddEditedProperty((UInt32)DevProperties.VOICE_AFE_TOPOLOGY);
                        break;
                    case "APQ_MDM_DEVICE_PAIR":
                        PairedRxDevicesList apqMdmDevPairs = generateDevicePairsFromXmlNode(property);
                        devPrpty.AddPropertyData((UInt32)DevProperties.APQ_MDM_DEVICEPAIR, apqMdmDevPairs);
                        if (isDeviceModified && property.Attributes["Edited"] != null)
                            devPrpty.AddEditedProperty((UInt32)DevProperties.APQ_MDM_DEVICEPAIR);
                        break;
                    case "DEV_INFOS":
                        // The DEV_INFOS children produce two entries. One is the serialized common
                        // info, stored under the GlobalProperties DEVICE_COMMON_INFO key; the
                        // other is the specific info. Only the specific info receives the edit
                        // mark.
                        DeviceCommonInfo devCmnInfo = null;
                        DeviceSpecificInfo devSpecInfo = null;
                        GenerateDeviceInfoFromXmlNode(property, out devCmnInfo, out devSpecInfo);
                        devPrpty.AddPropertyData((UInt32)GlobalProperties.DEVICE_COMMON_INFO, devCmnInfo);
                        devPrpty.AddPropertyData((UInt32)DevProperties.DEVICE_SPECIFIC_INFO, devSpecInfo);
                        if (isDeviceModified && property.Attributes["Edited"] != null)
                            devPrpty.AddEditedProperty((UInt32)DevProperties.DEVICE_SPECIFIC_INFO);
                        break;
                    case "CHANNELTYPE":
                        ChannelTypeInfo chanInfo = generateChannelInfoFromXMlNode(property);

                        // Exactly eight channel entries are stored as CHANNEL_INFO. Any other
                        // count, including zero, goes to CHANNEL_INFO_V2.
                        if (chanInfo.ChannelTypes.Length == 8)
                        {
                            devPrpty.AddPropertyData((UInt32)DevProperties.CHANNEL_INFO, chanInfo);
                            if (isDeviceModified && property.Attributes["Edited"] != null)
                                devPrpty.AddEditedProperty((UInt32)DevProperties.CHANNEL_INFO);
                        }
                        else
                        {
                            devPrpty.AddPropertyData((UInt32)DevProperties.CHANNEL_INFO_V2, chanInfo);
                            if (isDeviceModified && property.Attributes["Edited"] != null)
                                devPrpty.AddEditedProperty((UInt32)DevProperties.CHANNEL_INFO_V2);
                        }
                        break;
                    case "AV_SYNC_DELAY":
                        AVSyncDelayList avSyncData = generateAvSyncFromXMlNode(property);
                        devPrpty.AddPropertyData((UInt32)DevProperties.AV_SYNC_INFO, avSyncData);
                        if (isDeviceModified && property.Attributes["Edited"] != null)
                            devPrpty.AddEditedProperty((UInt32)DevProperties.AV_SYNC_INFO);
                        break;

                    case "SUPPORT_LISTEN":
                        FeatureSupport featureData = null;
                        // An empty ID makes the helper fail, and continue then skips this feature
                        // without an error, so the device gets no entry for it.
                        if (generateFeatureDataFromXmlNode(property, out featureData) != QSM_RESULT.SUCCESS)
                            continue;
                        devPrpty.AddPropertyData((UInt32)DevProperties.DEVICE_FEATURE, featureData);
                        if (isDeviceModified && property.Attributes["Edited"] != null)
                            devPrpty.AddEditedProperty((UInt32)DevProperties.DEVICE_FEATURE);

                        break;
                    case "SUPPORT_HIGH_POWER_LISTEN":
                        FeatureSupport highPowerfeatureData = null;
                        if (generateFeatureDataFromXmlNode(property, out highPowerfeatureData) != QSM_RESULT.SUCCESS)
                            continue;
                        devPrpty.AddPropertyData((UInt32)DevProperties.DEVICE_HIGH_POWER_FEATURE, highPowerfeatureData);
                        if (isDeviceModified && property.Attributes["Edited"] != null)
                            devPrpty.AddEditedProperty((UInt32)DevProperties.DEVICE_HIGH_POWER_FEATURE);
                        break;
                    case "LSM_TOPOLOGY":
                        VoiceTopology aStreamTopology = null;
                        // A kept topology comes from the loaded device. A parsed one tolerates
                        // ERROR_DATA_NOT_FOUND, which is the empty-ID case, and returns any other
                        // failure.
                        if (!devPrprtyWithNewTopology)
                        {
                            DeviceProperties devPrp = m_deviceProperties.Find(x => x.DeviceId == devID);
                            if (devPrp != null)
                                aStreamTopology = devPrp.GetLSMTopology();
                            else
                                return QSM_RESULT.ERROR_DEVICE_PROPERTY_NOT_FOUND;
                        }
                        else
                        {
                            QSM_RESULT result = generateTopologyFromXmlNode(property, out aStreamTopology);
                            if ((result != QSM_RESULT.SUCCESS) &&
                                (result != QSM_RESULT.ERROR_DATA_NOT_FOUND)) //child elements may not be present, if so create device with default device properties only
                            {
                                return result;
                            }
                        }

                        if (aStreamTopology == null)
                        {//child elements may not be present, if so, do nothing. device is already created with default device properties only
                            continue;
                        }

                        devPrpty.AddPropertyData((UInt32)DevProperties.LSM_TOPOLOGY, aStreamTopology);
                        if (isDeviceModified && property.Attributes["TopEdited"] != null)
                            devPrpty.AddEditedProperty((UInt32)DevProperties.LSM_TOPOLOGY);
                        break;

                    case "LSM_TOPOLOGY_V2":
                        AudioTopologyList lsmTopologyV2 = null;
                        // The V2 list is parsed from the XML when the topology is new or when this
                        // child carries Edited. Otherwise the loaded device's list is reused. Only
                        // a not-found result skips the property.
                        if (devPrprtyWithNewTopology || property.Attributes["Edited"] != null)
                        {
                            QSM_RESULT lsmV2Result = generateLsmTopV2FromXMlNode(property, out lsmTopologyV2);
                            if (lsmV2Result == QSM_RESULT.ERROR_DATA_NOT_FOUND)
                                continue;
                            if (lsmV2Result != QSM_RESULT.SUCCESS)
                                return lsmV2Result;
                        }
                        else
                        {
                            DeviceProperties devPrp = m_deviceProperties.Find(x => x.DeviceId == devID);
                            if (devPrp != null)
                                lsmTopologyV2 = devPrp.GetLSMTopology_V2();
                            else
                                return QSM_RESULT.ERROR_DEVICE_PROPERTY_NOT_FOUND;
                        }
                        devPrpty.AddPropertyData((UInt32)DevProperties.LSM_TOPOLOGY_V2, lsmTopologyV2);
                        if (isDeviceModified && property.Attributes["TopEdited"] != null)
                            devPrpty.AddEditedProperty((UInt32)DevProperties.LSM_TOPOLOGY_V2);
                        break;

                    case "AUDIO_REC_DEVICE_PAIR":
                        PairedRxDevicesList recKeyvalData = generateDevicePairsFromXmlNode(property);
                        devPrpty.AddPropertyData((UInt32)DevProperties.AUD_REC_DEVICE_PAIR, recKeyvalData);
                        if (isDeviceModified && property.Attributes["Edited"] != null)
                            devPrpty.AddEditedProperty((UInt32)DevProperties.AUD_REC_DEVICE_PAIR);
                        break;
                    case "AUDIO_REC_DEVICE_PAIR_TXTOANY":
                        PairedRxDevicesList recTxorRxData = generateDevicePairsFromXmlNode(property);
                        devPrpty.AddPropertyData((UInt32)DevProperties.AUD_REC_DEVICE_PAIR_TXTOANY, recTxorRxData);
                        if (isDeviceModified && property.Attributes["Edited"] != null)
                            devPrpty.AddEditedProperty((UInt32)DevProperties.AUD_REC_DEVICE_PAIR_TXTOANY);
                        break;

                    case "IS_ANC":
                        FeatureSupport ancFeature = null;
                        if (generateFeatureDataFromXmlNode(property, out ancFeature) != QSM_RESULT.SUCCESS)
                            continue;
                        devPrpty.AddPropertyData((UInt32)GlobalProperties.DEVICE_ANC_INFO, ancFeature);
                        if (isDeviceModified && property.Attributes["Edited"] != null)
                            devPrpty.AddEditedProperty((UInt32)GlobalProperties.DEVICE_ANC_INFO);
                        break;
                    case "IS_INVERSE_FIR_TEST_DEVICE":
                        FeatureSupport inverseFirFeature = null;
                        if (generateFeatureDataFromXmlNode(property, out inverseFirFeature) != QSM_RESULT.SUCCESS)
                            continue;
                        devPrpty.AddPropertyData((UInt32)DevProperties.DEVICE_INVERSE_FIR_FEATURE, inverseFirFeature);
                        if (isDeviceModified && property.Attributes["Edited"] != null)
                            devPrpty.AddEditedProperty((UInt32)DevProperties.DEVICE_INVERSE_FIR_FEATURE);
                        break;

                    case "IS_AANC_TX":
                        FeatureSupport anccFeature = null;
                        if (generateFeatureDataFromXmlNode(property, out anccFeature) != QSM_RESULT.SUCCESS)
                            continue;
                        // The same key is used for its edited mark.
                        devPrpty.AddPropertyData((UInt32)DevProperties.DEVICE_AANCTX_FEATURE, anccFeature);
                        // The AANC TX mark depends on device-level markers rather than on this
                        // child. Any one of these four attributes on the device element adds the
                        // mark, and the loop stops at the first match so the mark is added once.
                        List<string> Aanctemp = new List<string>();
                        Aanctemp.Add("AANCAdded");
                        Aanctemp.Add("AANCRemoved");
                        Aanctemp.Add("ANCAdded_TX");
                        Aanctemp.Add("ANCRemoved_TX");
                        foreach (string aancMarker in Aanctemp)
                        {
                            if (isDeviceModified && devNode.Attributes[aancMarker] != null)
                            {
                                devPrpty.AddEditedProperty((UInt32)DevProperties.DEVICE_AANCTX_FEATURE);
                                break;
                            }
                        }
                        break;
                    case "IS_AANC_RX":
                        FeatureSupport ancRxFeature = null;
                        if (generateFeatureDataFromXmlNode(property, out ancRxFeature) != QSM_RESULT.SUCCESS)
                            continue;
                        devPrpty.AddPropertyData((UInt32)DevProperties.DEVICE_AANCRX_FEATURE, ancRxFeature);

                        // Applies the same rule to the RX feature with its own four markers.
                        // AANCAdded and AANCRemoved count for both directions.
                        List<string> Aancrxtemp = new List<string>();
                        Aancrxtemp.Add("AANCAdded");
                        Aancrxtemp.Add("AANCRemoved");
                        Aancrxtemp.Add("AANCAdded_RX");
                        Aancrxtemp.Add("AANCRemoved_RX");
                        foreach (string aancRxMarker in Aancrxtemp)
                        {
                            if (isDeviceModified && (devNode.Attributes[aancRxMarker] != null))
                            {
                                devPrpty.AddEditedProperty((UInt32)DevProperties.DEVICE_AANCRX_FEATURE);
                                break;
                            }
                        }
                        break;
                     case "SUPPORT_SPKR_PROT_FB_RX":
                        FeatureSupport spkFeedbacRxFeature = null;
                        if (generateFeatureDataFromXmlNode(property, out spkFeedbacRxFeature) != QSM_RESULT.SUCCESS)
                            continue;
                        devPrpty.AddPropertyData((UInt32)DevProperties.DEVICE_SPKR_PROT_FB_RX_FEATURE, spkFeedbacRxFeature);
                        if (isDeviceModified && property.Attributes["Edited"] != null)
                            devPrpty.AddEditedProperty((UInt32)DevProperties.DEVICE_SPKR_PROT_FB_RX_FEATURE);
                        break;
                     case "SUPPORT_SPKR_PROT_FB_TX":
                        FeatureSupport spkFeedbacFeature = null;
                        if (generateFeatureDataFromXmlNode(property, out spkFeedbacFeature) != QSM_RESULT.SUCCESS)
                            continue;
                        devPrpty.AddPropertyData((UInt32)DevProperties.DEVICE_SPKR_PROT_FB_TX_FEATURE, spkFeedbacFeature);
                        if (isDeviceModified && property.Attributes["Edited"] != null)
                            devPrpty.AddEditedProperty((UInt32)DevProperties.DEVICE_SPKR_PROT_FB_TX_FEATURE);
                        break;
                    
                    case "AFE_CMN_TOPOLOGY_V2":
                        VoiceTopology aStreamTopology2 = null;
                        if (!devPrprtyWithNewTopology)
                        {
                            DeviceProperties devPrp = m_deviceProperties.Find(x => x.DeviceId == devID);
                            if (devPrp != null)
                                aStreamTopology2 = devPrp.GetAfeTopologyV2();
                            else
                                return QSM_RESULT.ERROR_DEVICE_PROPERTY_NOT_FOUND;
                        }
                        else
                        {
                            QSM_RESULT devResult = generateTopologyFromXmlNode(property, out aStreamTopology2);
                            if (devResult != QSM_RESULT.SUCCESS)
                                return devResult;
                        }
                        devPrpty.AddPropertyData((UInt32)DevProperties.AFE_COMMON_TOPOLOGY_V2, aStreamTopology2);
                        if (isDeviceModified && property.Attributes["TopEdited"] != null)
                            devPrpty.AddEditedProperty((UInt32)DevProperties.AFE_COMMON_TOPOLOGY_V2);
                        break;

                    case "ANC_DEVICE_PAIR":
                        PairedRxDevicesList ancPairData = generateDevicePairsFromXmlNode(property);
                        devPrpty.AddPropertyData((UInt32)DevProperties.ANC_DEVICE_PAIR, ancPairData);
                        if (isDeviceModified && property.Attributes["PairEdited"] != null)
                            devPrpty.AddEditedProperty((UInt32)DevProperties.ANC_DEVICE_PAIR);
                        break;
                    case "AANC_DEVICE_PAIR":
                        PairedRxDevicesList aancData = generateDevicePairsFromXmlNode(property);
                        devPrpty.AddPropertyData((UInt32)DevProperties.AANC_DEVICE_PAIR, aancData);
                        if (isDeviceModified && property.Attributes["PairEdited"] != null)
                            devPrpty.AddEditedProperty((UInt32)DevProperties.AANC_DEVICE_PAIR);
                        break;
                    case "SPKR_PROT_FB_DEVICE_PAIR":
                        PairedRxDevicesList spkrProtPairData = generateDevicePairsFromXmlNode(property);
                        devPrpty.AddPropertyData((UInt32)DevProperties.SPKR_PROT_FB_DEVICE_PAIR, spkrProtPairData);
                        if (isDeviceModified && property.Attributes["Edited"] != null)
                            devPrpty.AddEditedProperty((UInt32)DevProperties.SPKR_PROT_FB_DEVICE_PAIR);
                        break;

                    case "GATEWAY_TOPOLOGY":
                        // The gateway topology is always parsed from the XML, whatever the
                        // topology flag says. Any failure, including an empty ID, returns
                        // ERROR_TOPOLOGY_NOT_FOUND.
                        VoiceTopology gatewayTop = null;
                        QSM_RESULT result6 = generateTopologyFromXmlNode(property, out gatewayTop);
                        if (result6 != QSM_RESULT.SUCCESS)
                            return QSM_RESULT.ERROR_TOPOLOGY_NOT_FOUND;
                        devPrpty.AddPropertyData((UInt32)DevProperties.GATEWAY_TOPOLOGY, gatewayTop);
                        if (isDeviceModified && property.Attributes["TopEdited"] != null)
                            devPrpty.AddEditedProperty((UInt32)DevProperties.GATEWAY_TOPOLOGY);
                        break;
                    case "GROUP_DEVICES":
                        // Group devices are likewise always read from the XML, and an empty ID
                        // fails the same way.
                        GroupDevicesData groupDevTop = null;
                        QSM_RESULT result7 = generateGroupdevicesfromXmlNode(property, out groupDevTop);
                        if (result7 != QSM_RESULT.SUCCESS)
                            return QSM_RESULT.ERROR_TOPOLOGY_NOT_FOUND;
                        devPrpty.AddPropertyData((UInt32)DevProperties.GROUPDEVICE_TOPOLOGY, groupDevTop);
                        if (isDeviceModified && property.Attributes["Edited"] != null)
                            devPrpty.AddEditedProperty((UInt32)DevProperties.GROUPDEVICE_TOPOLOGY);
                        break;
                    case "TDM_SLOT_CONFIG":
                    case "TDM_SLOT_CONFIG_V2":
                    case "GROUP_DEVICE_CONFIG":
                    case "GROUP_TDM_DEVICE_CONFIG":
                        // All four generic cases first pack the children into bytes in document
                        // order. A size of 1, 2 or 4 writes that many bytes, and any other or
                        // unparsable size writes nothing. Children with sizes 2, 1 and 4 produce 7
                        // bytes, with the 16-bit value first. This is the reverse of the
                        // size-driven read in GenerateDeviceProperties.
                        List<byte> data = new List<byte>();
                        foreach (XmlElement node in property.ChildNodes)
                        {
                            int tempsize = 0;
                            if (ConverterUtility.ConverterUtils.ConvertToInt32(node.GetAttribute("size"), ref tempsize))
                            {
                                if (tempsize == 1)
                                {
                                    byte temp = ConverterUtility.ConverterUtils.ConvertStrValToByte(node.GetAttribute("value"));
                                    data.Add(temp);
                                }
                                else if (tempsize == 2)
                                {
                                    UInt16[] temp = new UInt16[1];
                                    temp[0] = ConverterUtility.ConverterUtils.ConvertStringToUI16(node.GetAttribute("value"));
                                    byte[] temp2 = new byte[2];
                                    // BlockCopy takes the 16-bit value in host byte order, the
                                    // same order the BlockCopy reads use when the payload is
                                    // written back to XML.
                                    Buffer.BlockCopy(temp, 0, temp2, 0, 2);
                                    data.AddRange(temp2);
                                }
                                else if (tempsize == 4)
                                {
                                    UInt32[] temp = new UInt32[1];
                                    temp[0] = ConverterUtility.ConverterUtils.ConvertStringToUI32(node.GetAttribute("value"));
                                    byte[] temp2 = new byte[4];
                                    Buffer.BlockCopy(temp, 0, temp2, 0, 4);
                                    data.AddRange(temp2);
                                }
                            }
                        }
                        GenericPropertyData gpdata = new GenericPropertyData(data.ToArray());
                        if (property.Name.Equals("TDM_SLOT_CONFIG"))
                        {
                            // A removal marker on the device records an edit mark with no data,
                            // even when the device has no TopEdited or Edited marker. The continue
                            // then skips storing the payload.
                            if (devNode.Attributes["TDMSlotConfigRemoved"] != null)
                            {
                                devPrpty.AddEditedProperty((UInt32)DevProperties.DEVICE_TDM_SLOT_CONFIG);
                                continue;
                            }

                            devPrpty.AddPropertyData((UInt32)DevProperties.DEVICE_TDM_SLOT_CONFIG, gpdata);

                            if (isDeviceModified && property.Attributes["Edited"] != null)
                                devPrpty.AddEditedProperty((UInt32)DevProperties.DEVICE_TDM_SLOT_CONFIG);

                            continue;
                        }
                        if (property.Name.Equals("TDM_SLOT_CONFIG_V2"))
                        {
                            if (devNode.Attributes["TDMSlotConfigRemoved"] != null)
                            {
                                devPrpty.AddEditedProperty((UInt32)DevProperties.DEVICE_TDM_SLOT_CONFIG_V2);
                                continue;
                            }

                            devPrpty.AddPropertyData((UInt32)DevProperties.DEVICE_TDM_SLOT_CONFIG_V2, gpdata);

                            if (isDeviceModified && property.Attributes["Edited"] != null)
                                devPrpty.AddEditedProperty((UInt32)DevProperties.DEVICE_TDM_SLOT_CONFIG_V2);
                            continue;
                        }
                        if (property.Name.Equals("GROUP_DEVICE_CONFIG"))
                        {
                            // Group configurations use GroupDevConfigRemoved as their removal
                            // marker instead of TDMSlotConfigRemoved.
                            if (devNode.Attributes["GroupDevConfigRemoved"] != null)
                            {
                                devPrpty.AddEditedProperty((UInt32)DevProperties.DEVICE_GROUPDEV_CONFIG);
                                continue;
                            }
                           devPrpty.AddPropertyData((UInt32)DevProperties.DEVICE_GROUPDEV_CONFIG, gpdata);

                            if (isDeviceModified && property.Attributes["Edited"] != null)
                                devPrpty.AddEditedProperty((UInt32)DevProperties.DEVICE_GROUPDEV_CONFIG);
                            continue;
                        }
                        if (property.Name.Equals("GROUP_TDM_DEVICE_CONFIG"))
                        {
                            if (devNode.Attributes["GroupDevConfigRemoved"] != null)
                            {
                                devPrpty.AddEditedProperty((UInt32)DevProperties.DEVICE_TDM_GROUPDEV_CONFIG);
                                continue;
                            }

                            devPrpty.AddPropertyData((UInt32)DevProperties.DEVICE_TDM_GROUPDEV_CONFIG, gpdata);

                            if (isDeviceModified && property.Attributes["Edited"] != null)
                                devPrpty.AddEditedProperty((UInt32)DevProperties.DEVICE_TDM_GROUPDEV_CONFIG);
                            continue;
                        }
                        break;
                    case "SUPPORT_WDSP":
                        FeatureSupport wdspFeature = null;
                        if (generateFeatureDataFromXmlNode(property, out wdspFeature) != QSM_RESULT.SUCCESS)
                            continue;
                        devPrpty.AddPropertyData((UInt32)DevProperties.DEVICE_IS_WDSP, wdspFeature);
                        if (isDeviceModified && property.Attributes["Edited"] != null)
                            devPrpty.AddEditedProperty((UInt32)DevProperties.DEVICE_IS_WDSP);

                        break;
                    default:
                        // Unrecognized children are logged and skipped, and they do not fail the
                        // device.
                        Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, property.Name + " cannot identify this Node while constructing device properties.");
                        break;
                }

            }
            return QSM_RESULT.SUCCESS;
        }
        /// <summary>
        /// Builds the V2 list from each child's lsmAppTypeID and ID. It always returns SUCCESS, so
        /// a node with no usable children yields an empty list.
        /// </summary>
        private QSM_RESULT generateLsmTopV2FromXMlNode(XmlNode node, out AudioTopologyList lsmTopology)
        {
            lsmTopology = new AudioTopologyList();
            foreach (XmlNode childNode in node)
            {
                // A child with an empty ID is left out. Every child must still have an ID
                // attribute, and kept children also need lsmAppTypeID.
                if (childNode.Attributes["ID"].Value.Equals(""))
                {
                    continue;
                }

                UInt32 lsmAppTypeID = ConverterUtility.ConverterUtils.ConvertIDStrToUInt32(childNode.Attributes["lsmAppTypeID"].Value);
                UInt32 topologyID = ConverterUtility.ConverterUtils.ConvertIDStrToUInt32(childNode.Attributes["ID"].Value);
                AudioTopology audioTop = new AudioTopology(lsmAppTypeID, topologyID);
                lsmTopology.Add(audioTop);
            }
            return QSM_RESULT.SUCCESS;

        }
        /// <summary>
        /// Serializes the DEV_INFO children of a DEV_INFOS node into one byte array for
        /// DeviceCommonInfo, and wraps the device type node in DeviceSpecificInfo.
        /// </summary>
        private void GenerateDeviceInfoFromXmlNode(XmlNode Node, out DeviceCommonInfo devCmnInfo, out DeviceSpecificInfo devSpecInfo)
        {
            // The DeviceType entry must exist. Its value attribute gives devType, and the node
            // itself is handed to DeviceSpecificInfo.
            XmlNode devTypeNode = Node.SelectSingleNode(ConverterUtility.ConverterUtils.GetXmlPath("DEV_INFO", "name", "DeviceType"));
            UInt32 devType = ConverterUtility.ConverterUtils.ConvertIDStrToUInt32(devTypeNode.Attributes["value"].Value);

            List<byte> dataInBytes = new List<byte>();
            int size;
            foreach (XmlNode childNode in Node)
            {
                // A size that is not a number falls back to 4 bytes. Every child must still carry
                // both a size and a value attribute.
                if (!int.TryParse(childNode.Attributes["size"].Value, out size))
                {
                    size = sizeof(UInt32);
                }

                // A child with an empty value adds no bytes at all, so every field after it moves
                // earlier in the array.
                if (childNode.Attributes["value"].Value == String.Empty)
                    continue;
                if (size == 1)
                {
                   dataInBytes.Add(ConverterUtility.ConverterUtils.ConvertStrValToByte(childNode.Attributes["value"].Value));
                }
                else if (size == 2)
                {
                    // BitConverter writes in the machine's byte order. Children of sizes 4, 2 and
                    // 1 give a 7-byte array: four bytes, then two, then one.
                    dataInBytes.AddRange(BitConverter.GetBytes(ConverterUtility.ConverterUtils.ConvertStringToUI16(childNode.Attributes["value"].Value)));
                }
                else if (size == 4)
                {
                    dataInBytes.AddRange(BitConverter.GetBytes(ConverterUtility.ConverterUtils.ConvertStringToUI32(childNode.Attributes["value"].Value)));
                }
            }

          // The array keeps child order. Any size other than 1, 2 or 4 contributed nothing to it.
          devCmnInfo = new DeviceCommonInfo(dataInBytes.ToArray()); 
            devSpecInfo = new DeviceSpecificInfo(devType, devTypeNode);
        }

        /// <summary>
        /// Turns a feature child into a FeatureSupport built from its ID. An empty ID yields null
        /// with ERROR_DATA_NOT_FOUND, which every caller treats as leaving the feature out.
        /// </summary>
        private QSM_RESULT generateFeatureDataFromXmlNode(XmlNode childNode, out FeatureSupport featureData)
        {
            if (childNode.Attributes["ID"].Value.Equals(""))
            {
                featureData = null;
                return QSM_RESULT.ERROR_DATA_NOT_FOUND;
            }
            UInt32 topologyID = ConverterUtility.ConverterUtils.ConvertIDStrToUInt32(childNode.Attributes["ID"].Value);
            featureData = new FeatureSupport(topologyID);
            return QSM_RESULT.SUCCESS;
        }
        /// <summary>
        /// Produces one UInt32 per child, taken from its ID, in child order.
        /// CreateDevPrptyNodeFromXml then picks the property key by the resulting length.
        /// </summary>
        private ChannelTypeInfo generateChannelInfoFromXMlNode(XmlNode Node)
        {
            List<UInt32> ChanType = new List<UInt32>();
            foreach (XmlNode property in Node)
            {
                UInt32 topologyID = ConverterUtility.ConverterUtils.ConvertIDStrToUInt32(property.Attributes["ID"].Value);
                ChanType.Add(topologyID);
            }
            ChannelTypeInfo chanInfo = new ChannelTypeInfo(ChanType.ToArray());
            return chanInfo;
        }

        /// <summary>
        /// Produces one AVSyncDelay per child from its SampleRateInHz and DelayInMicroSec
        /// attributes, in child order.
        /// </summary>
        private AVSyncDelayList generateAvSyncFromXMlNode(XmlNode Node)
        {
            AVSyncDelayList avSyncDelayList = new AVSyncDelayList();

            foreach (XmlNode childNode in Node)
            {
                UInt32 sampleRate = ConverterUtility.ConverterUtils.ConvertIDStrToUInt32(childNode.Attributes["SampleRateInHz"].Value);
                UInt32 delay = ConverterUtility.ConverterUtils.ConvertIDStrToUInt32(childNode.Attributes["DelayInMicroSec"].Value);
                AVSyncDelay avSyncDelay = new AVSyncDelay(sampleRate, delay);
                avSyncDelayList.Add(avSyncDelay);
            }
            return avSyncDelayList;
        }

        /// <summary>
        /// Collects the IDs of paired devices in child order, leaving out any child that has a
        /// DelPair attribute. Three children with one marked DelPair give a list of two.
        /// </summary>
        private PairedRxDevicesList generateDevicePairsFromXmlNode(XmlNode Node)
        {
            List<UInt32> devID = new List<UInt32>();
            foreach (XmlNode property in Node)
            {
                if (property.Attributes["DelPair"] == null)
                {
                    UInt32 topologyID = ConverterUtility.ConverterUtils.ConvertIDStrToUInt32(property.Attributes["ID"].Value);
                    devID.Add(topologyID);
                }
            }
            return new PairedRxDevicesList(devID);
        }

        /// <summary>
        /// Each child is a paired device with VFSID children. Children marked Delete are dropped,
        /// and a pair left with no VFSIDs is dropped as a whole, so a pair whose only VFSID was
        /// deleted disappears from the list.
        /// </summary>
        private VfsidDeviceConfigList generateFsidConfigFromXmlNode(XmlNode Node)
        {
            VfsidDeviceConfigList vfConfigData = new VfsidDeviceConfigList();
            foreach (XmlNode configNode in Node)
            {
                UInt32 pairID = ConverterUtility.ConverterUtils.ConvertIDStrToUInt32(configNode.Attributes["ID"].Value);
                VfsidDeviceConfigData configData = new VfsidDeviceConfigData(pairID);
                foreach (XmlNode vfsidNode in configNode)
                {
                    if (vfsidNode.Attributes["Delete"] == null)
                    {
                        UInt32 fsid = ConverterUtility.ConverterUtils.ConvertIDStrToUInt32(vfsidNode.Attributes["ID"].Value);
                        configData.add(fsid);
                    }
                }

                if (configData.VfsIdList.Count > 0)
                {
                    vfConfigData.Add(configData);
                }
            }
            return vfConfigData;
        }

        private QSM_RESULT generateTopologyFromXmlNode(XmlNode childNode, out VoiceTopology topology)
        {
            // An empty ID returns ERROR_DATA_NOT_FOUND with a null topology. Callers decide
            // whether that is fatal.
            if (childNode.Attributes["ID"].Value.Equals(""))
            {
                topology = null;
                return QSM_RESULT.ERROR_DATA_NOT_FOUND;
            }
            UInt32 topologyID = ConverterUtility.ConverterUtils.ConvertIDStrToUInt32(childNode.Attributes["ID"].Value);
            topology = new VoiceTopology(topologyID);
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Follows the same empty-ID rule as generateTopologyFromXmlNode, but builds
        /// GroupDevicesData from the ID.
        /// </summary>
        private QSM_RESULT generateGroupdevicesfromXmlNode(XmlNode childNode, out GroupDevicesData topology)
        {
            if (childNode.Attributes["ID"].Value.Equals(""))
            {
                topology = null;
                return QSM_RESULT.ERROR_DATA_NOT_FOUND;
            }
            UInt32 topologyID = ConverterUtility.ConverterUtils.ConvertIDStrToUInt32(childNode.Attributes["ID"].Value);
            topology = new GroupDevicesData(topologyID);
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Reads every child's appTypeID and ID with no empty-ID check, unlike the V2 parser, and
        /// always returns SUCCESS.
        /// </summary>
        private QSM_RESULT generateAudCoppTopFromXMlNode(XmlNode node, out AudioTopologyList topoData)
        {
            topoData = new AudioTopologyList();
            foreach (XmlNode childNode in node)
            {
                UInt32 appTypeID = ConverterUtility.ConverterUtils.ConvertIDStrToUInt32(childNode.Attributes["appTypeID"].Value);
                UInt32 topologyID = ConverterUtility.ConverterUtils.ConvertIDStrToUInt32(childNode.Attributes["ID"].Value);
                AudioTopology audioTop = new AudioTopology(appTypeID, topologyID);
                topoData.Add(audioTop);
            }
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Appends one element named after the declaration, carrying its paramID and one LSMAPPTYPE
        /// child per entry with its id and name, in list order.
        /// </summary>
        private void ProcessLsmAppTypesElement(XmlNode glbProptyXmlNode, LsmAppTypeInfoList appTypeData, String PID, String prptyName)
        {
            XmlElement appTypesElement = null;
            XmlDocument xmlDoc = glbProptyXmlNode.OwnerDocument;


            appTypesElement = xmlDoc.CreateElement(prptyName);
            appTypesElement.SetAttribute("paramID", PID);
            int count = appTypeData.LSMAppTypeList.Count;
            for (int index = 0; index < count; index++)
            {
                XmlElement appTypeElement = xmlDoc.CreateElement("LSMAPPTYPE");
                appTypeElement.SetAttribute("ID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(appTypeData.LSMAppTypeList[index].ID));
                String appTypeName = appTypeData.LSMAppTypeList[index].Name;
                if (appTypeName.Length >= 0 && appTypeName.Length < Int32.MaxValue)
                    appTypeElement.SetAttribute("name", appTypeName);
                else //Handle the corrupt app type name case
                    appTypeElement.SetAttribute("name", "Unknown_" +
                                                                       ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(appTypeData.LSMAppTypeList[index].ID));
                appTypesElement.AppendChild(appTypeElement);
            }

            glbProptyXmlNode.AppendChild(appTypesElement);
        }

        /// <summary>
        /// Appends the app type list under the declaration's name. Each APPTYPE gets its id, its
        /// name and a direction text. Both and Tx are written by name, and every other value is
        /// written as Rx.
        /// </summary>
        private void ProcessAppTypesElement(XmlNode glbProptyXmlNode, AppTypeInfoList appTypeData, String PID, String prptyName)
        {
            XmlElement appTypesElement = null;
            XmlDocument xmlDoc = glbProptyXmlNode.OwnerDocument;


            appTypesElement = xmlDoc.CreateElement(prptyName);
            appTypesElement.SetAttribute("paramID", PID);
            int count = appTypeData.AppTypeList.Count;
            for (int index = 0; index < count; index++)
            {
                XmlElement appTypeElement = xmlDoc.CreateElement("APPTYPE");
                appTypeElement.SetAttribute("ID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(appTypeData.AppTypeList[index].ID));
                String direction;
                if (appTypeData.AppTypeList[index].Direction == APPTYPEDIRECTION.Both)
                {
                    direction = "Both";
                }
                else if (appTypeData.AppTypeList[index].Direction == APPTYPEDIRECTION.Tx)
                {
                    direction = "Tx";
                }
                else
                {
                    direction = "Rx";
                }

                appTypeElement.SetAttribute("direction", direction);
                String appTypeName = appTypeData.AppTypeList[index].Name;
                if (appTypeName.Length >= 0 && appTypeName.Length < Int32.MaxValue)
                    appTypeElement.SetAttribute("name", appTypeName);
                else //Handle the corrupt app type name case
                    appTypeElement.SetAttribute("name", "Unknown_" +
                                                                       ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(appTypeData.AppTypeList[index].ID));
                appTypesElement.AppendChild(appTypeElement);
            }

            glbProptyXmlNode.AppendChild(appTypesElement);
        }

        /// <summary>
        /// Appends DEVICE_PROPERTY_LIST and one Device element per loaded device. For each device,
        /// it walks the first file's definitions in order, and each declaration's paramID decides
        /// what child, if any, is written. The children of every Device therefore follow the order
        /// of the definitions. Properties the device lacks are skipped through continue.
        /// </summary>
        private QSMResult GenerateDeviceProperties(XmlElement dataNode)
        {
            QSMResult DevPropsResult = new QSMResult();
            XmlDocument xmlDoc = dataNode.OwnerDocument;

            //Set Device Properties
            XmlNode devPropsListNode = xmlDoc.CreateElement("DEVICE_PROPERTY_LIST");
            dataNode.AppendChild(devPropsListNode);

            //Get the DevicePropertyList definitions
            XmlNode devPrptyDefsNode = null;
            foreach (KeyValuePair<IACDBFileInfo, DeviceDesignerData> data in m_DeviceDesignerData)
            {
                //The definitions node is taken from the first file data only
                DevPropsResult.Code = data.Value.GetDevicePropertiesNode(out devPrptyDefsNode);
                break;
            }
            // A null node fails even when the lookup's code says success. A non-null node with a
            // failing code skips the devices but still returns that code.
            if (devPrptyDefsNode == null)
            {
                DevPropsResult.Code = QSM_RESULT.ERROR_DEVICE_PROPERTY_NOT_FOUND;
                DevPropsResult.LogError(QSM_RESULT.ERROR_DEVICE_PROPERTY_NOT_FOUND, "Cannot find Device Properties.");
                return DevPropsResult;
            }

            if (DevPropsResult.Code == QSM_RESULT.SUCCESS)
            {
                //Convert each device prpperty object to XML format
                foreach (DeviceProperties devPrpty in m_deviceProperties)
                {
                    XmlElement deviceElement = xmlDoc.CreateElement("Device");
                    deviceElement.SetAttribute("ID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(devPrpty.DeviceId));
                    UInt32 categoryId = devPrpty.CategoryId;
                    UInt64 fileTypeId = 0;
                    // The file type id is found by matching the device's category against each
                    // file's DeviceCategory, and the attribute is 0 when nothing matches. The
                    // lookup's code is stored in DevPropsResult for every device, so the value
                    // returned comes from the last device's lookup.
                    DevPropsResult.Code = getFileTypeID(categoryId, out fileTypeId);
                    deviceElement.SetAttribute("fileTypeInfoID", fileTypeId.ToString());
                    deviceElement.SetAttribute("category", devPrpty.getDeviceCategoryName());
                    

                    //Enumerate on the defns 
                    foreach (XmlNode propertyDeclaration in devPrptyDefsNode)
                    {
                        
                        //Switch on propertyID
                        UInt32 paramId = ConverterUtility.ConverterUtils.ConvertIDStrToUInt32(propertyDeclaration.Attributes["paramID"].Value);
                        // Every declaration needs a paramID attribute. The parsed id selects the
                        // case, and declarations matched by no case fall through to the name-based
                        // default branch.
                        switch (paramId)
                        {
                            // Device info is written once, from the common info. The specific
                            // info's payload is first parsed against the definitions if it has not
                            // been parsed yet, and then both go to the version-based parser.
                            case (UInt32)GlobalProperties.DEVICE_COMMON_INFO:
                                DeviceCommonInfo devcommon = (DeviceCommonInfo)devPrpty.GetPropertyData(paramId);
                                DeviceSpecificInfo devspecific = (DeviceSpecificInfo)devPrpty.GetPropertyData((UInt32)DevProperties.DEVICE_SPECIFIC_INFO);
                                if (!devspecific.IsParsed)
                                    devspecific.parsePayload(devPrptyDefsNode);
                                
                                ParseDevInfoForOneDevice(m_deviceDsgnrVersion.ToString(), devPrptyDefsNode, devcommon, devspecific.PayloadData, deviceElement);
                                break;
                            case (UInt32)DevProperties.DEVICE_SPECIFIC_INFO:
                                // Only one in all the cases. hence depend on the above bunch of code
                                DeviceCommonInfo devspecifc = (DeviceCommonInfo)devPrpty.GetPropertyData((UInt32)(GlobalProperties.DEVICE_COMMON_INFO));
                                DeviceSpecificInfo devspecific2 = (DeviceSpecificInfo)devPrpty.GetPropertyData(paramId);
                                break;
                            // The name is set as attributes on the Device element itself, together
                            // with this declaration's paramID, instead of as a child.
                            case (UInt32)DevProperties.DEVICE_NAME:
                                deviceElement.SetAttribute("paramID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(paramId));
                                deviceElement.SetAttribute("name", devPrpty.GetDeviceName());
                                break;
                            // Each feature id maps to a fixed element name, the same names
                            // CreateDevPrptyNodeFromXml reads back. The element carries the
                            // paramID, and its ID holds the feature's IsFeatureSupported value.
                            case (UInt32)DevProperties.DEVICE_FEATURE:
                            case (UInt32)GlobalProperties.DEVICE_ANC_INFO:
                            case (UInt32)DevProperties.DEVICE_ANC_FEATURE:
                            case (UInt32)DevProperties.DEVICE_INVERSE_FIR_FEATURE:
                            case (UInt32)DevProperties.DEVICE_AANCRX_FEATURE:
                            case (UInt32)DevProperties.DEVICE_AANCTX_FEATURE:
                            case (UInt32)DevProperties.DEVICE_SPKR_PROT_FB_RX_FEATURE:
                            case (UInt32)DevProperties.DEVICE_SPKR_PROT_FB_TX_FEATURE:
                            case (UInt32)DevProperties.DEVICE_HIGH_POWER_FEATURE:
                            case (UInt32)DevProperties.DEVICE_IS_WDSP:
                                FeatureSupport feature = (FeatureSupport)devPrpty.GetPropertyData(paramId);
                                if (feature == null)
                                    continue;
                                XmlElement feat = null;
                                if (paramId == (UInt32)DevProperties.DEVICE_FEATURE)
                                {
                                    feat = xmlDoc.CreateElement("SUPPORT_LISTEN");
                                }
                                else if (paramId == (UInt32)GlobalProperties.DEVICE_ANC_INFO)
                                {
                                    feat = xmlDoc.CreateElement("IS_ANC");
                                }
                                else if (paramId == (UInt32)DevProperties.DEVICE_INVERSE_FIR_FEATURE)
                                {
                                    feat = xmlDoc.CreateElement("IS_INVERSE_FIR_TEST_DEVICE");
                                }
                                else if (paramId == (UInt32)DevProperties.DEVICE_AANCRX_FEATURE)
                                {
                                    feat = xmlDoc.CreateElement("IS_AANC_RX");
                                }
                                else if (paramId == (UInt32)DevProperties.DEVICE_AANCTX_FEATURE)
                                {
                                    feat = xmlDoc.CreateElement("IS_AANC_TX");
                                }
                                else if (paramId == (UInt32)DevProperties.DEVICE_SPKR_PROT_FB_RX_FEATURE)
                                {
                                    feat = xmlDoc.CreateElement("SUPPORT_SPKR_PROT_FB_RX");
                                }
                                else if (paramId == (UInt32)DevProperties.DEVICE_SPKR_PROT_FB_TX_FEATURE)
                                {
                                    feat = xmlDoc.CreateElement("SUPPORT_SPKR_PROT_FB_TX");
                                }
                                else if (paramId == (UInt32)DevProperties.DEVICE_HIGH_POWER_FEATURE)
                                {
                                    feat = xmlDoc.CreateElement("SUPPORT_HIGH_POWER_LISTEN");
                                }
                                else if (paramId == (UInt32)DevProperties.DEVICE_IS_WDSP)
                                {
                                    feat = xmlDoc.CreateElement("SUPPORT_WDSP");
                                }
                                else
                                {
                                    continue;
                                }
                                feat.SetAttribute("paramID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(paramId));
                                feat.SetAttribute("ID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(feature.IsFeatureSupported));
                                deviceElement.AppendChild(feat);
                                break;
                            case (UInt32)DevProperties.LSM_TOPOLOGY:
                                VoiceTopology topology = (VoiceTopology)devPrpty.GetPropertyData(paramId);
                                if (topology == null)
                                    continue;
                                XmlElement feat2 = null;
                                feat2 = xmlDoc.CreateElement("LSM_TOPOLOGY");
                                feat2.SetAttribute("paramID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(paramId));
                                feat2.SetAttribute("ID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(topology.TopologyId));
                                deviceElement.AppendChild(feat2);
                                break;

                            // The five pair kinds differ only in their element name. Each writes
                            // one PAIRED_DEVICE per id, in list order.
                            case (UInt32)DevProperties.AUD_DEVICE_PAIRS:
                            case (UInt32)DevProperties.ANC_DEVICE_PAIR:
                            case (UInt32)DevProperties.AANC_DEVICE_PAIR:
                            case (UInt32)DevProperties.APQ_MDM_DEVICEPAIR:
                            case (UInt32)DevProperties.SPKR_PROT_FB_DEVICE_PAIR:
                                PairedRxDevicesList keyValuePairList = (PairedRxDevicesList)devPrpty.GetPropertyData(paramId);
                                if (keyValuePairList == null)
                                    continue;
                                XmlElement devPairs = null;
                                if (paramId == (UInt32)DevProperties.AUD_DEVICE_PAIRS)
                                {
                                    devPairs = xmlDoc.CreateElement("DEVICE_PAIR");
                                }
                                else if (paramId == (UInt32)DevProperties.AANC_DEVICE_PAIR)
                                {
                                    devPairs = xmlDoc.CreateElement("AANC_DEVICE_PAIR");
                                }
                                else if (paramId == (UInt32)DevProperties.ANC_DEVICE_PAIR)
                                {
                                    devPairs = xmlDoc.CreateElement("ANC_DEVICE_PAIR");
                                }
                                else if (paramId == (UInt32)DevProperties.APQ_MDM_DEVICEPAIR)
                                {
                                    devPairs = xmlDoc.CreateElement("APQ_MDM_DEVICE_PAIR");
                                }
                                else if (paramId == (UInt32)DevProperties.SPKR_PROT_FB_DEVICE_PAIR)
                                {
                                    devPairs = xmlDoc.CreateElement("SPKR_PROT_FB_DEVICE_PAIR");
                                }
                                else
                                {
                                    continue;
                                }
                                int numOfRx = keyValuePairList.RxDeviceList.Count;
                                // Create the rx list
                                for (int i = 0; i < numOfRx; i++)
                                {
                                    XmlElement pair = xmlDoc.CreateElement("PAIRED_DEVICE");
                                    pair.SetAttribute("ID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(keyValuePairList.RxDeviceList[i]));
                                    devPairs.AppendChild(pair);
                                }
                                devPairs.SetAttribute("paramID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(paramId));
                                deviceElement.AppendChild(devPairs);
                                break;

                            case (UInt32)DevProperties.VOICE_COPP_TOPOLOGY:
                                VoiceTopology voiceTop = (VoiceTopology)devPrpty.GetPropertyData(paramId);
                                XmlElement voiceTopologies = null;
                                voiceTopologies = xmlDoc.CreateElement("VOICE_COPP_TOPOLOGY");
                                voiceTopologies.SetAttribute("paramID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(paramId));
                                voiceTopologies.SetAttribute("ID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(voiceTop.TopologyId));
                                deviceElement.AppendChild(voiceTopologies);
                                break;
                            case (UInt32)DevProperties.VOICE_AFE_TOPOLOGY:
                                VoiceTopology voiceAfeTop = (VoiceTopology)devPrpty.GetPropertyData(paramId);
                                if (voiceAfeTop == null)
                                    continue;
                                XmlElement voiceAfeTopologies = null;
                                voiceAfeTopologies = xmlDoc.CreateElement("AFE_CMN_TOPOLOGY");
                                voiceAfeTopologies.SetAttribute("paramID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(paramId));
                                voiceAfeTopologies.SetAttribute("ID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(voiceAfeTop.TopologyId));
                                deviceElement.AppendChild(voiceAfeTopologies);
                                break;
                            case (UInt32)DevProperties.GATEWAY_TOPOLOGY:
                                VoiceTopology gatewayvTop = (VoiceTopology)devPrpty.GetPropertyData(paramId);
                                if (gatewayvTop == null)
                                    continue;
                                XmlElement gteId = null;
                                gteId = xmlDoc.CreateElement("GATEWAY_TOPOLOGY");
                                gteId.SetAttribute("paramID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(paramId));
                                gteId.SetAttribute("ID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(gatewayvTop.TopologyId));
                                deviceElement.AppendChild(gteId);
                                break;
                            case (UInt32)DevProperties.GROUPDEVICE_TOPOLOGY:
                                GroupDevicesData gdeId = (GroupDevicesData)devPrpty.GetPropertyData(paramId);
                                if (gdeId == null)
                                    continue;
                                XmlElement gde1 = null;
                                gde1 = xmlDoc.CreateElement("GROUP_DEVICES");
                                gde1.SetAttribute("paramID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(paramId));
                                gde1.SetAttribute("ID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(gdeId.Id));
                                deviceElement.AppendChild(gde1);
                                break;

                            // Generic payloads are decoded using the declaration's children as the
                            // layout. Each child is cloned, filled from the payload at the current
                            // position according to its size, and appended, so the output mirrors
                            // the definition. Unlike the global group lists, the payload has no
                            // count prefix.
                            case (UInt32)DevProperties.DEVICE_TDM_SLOT_CONFIG:
                            case (UInt32)GlobalProperties.TDM_SLOT_SYNC_CONFIG:
                            case (UInt32)DevProperties.DEVICE_TDM_SLOT_CONFIG_V2:
                            case (UInt32)DevProperties.DEVICE_GROUPDEV_CONFIG:
                            case (UInt32)DevProperties.DEVICE_TDM_GROUPDEV_CONFIG:
                                //This will get the childnode in the property definition
                                XmlElement gpdnode = xmlDoc.CreateElement(propertyDeclaration.Name);
                                GenericPropertyData gpdata = (GenericPropertyData)devPrpty.GetPropertyData(paramId);
                                if (gpdata == null)
                                    continue;

                                byte[] pyaload = gpdata.Payload;
                                int payloadIndex = 0;

                                // Get the child node from version
                                XmlNode definition = propertyDeclaration;

                                // For each childnode of the definition and based on the child size add it to the generic data
                                foreach (XmlElement childNode in definition.ChildNodes)
                                {
                                    XmlElement gpChildNode = (XmlElement)childNode.Clone();
                                    string size = gpChildNode.GetAttribute("size");
                                    string name = gpChildNode.GetAttribute("name");
                                    // Only the strings 1, 2 and 4 consume payload. A child with
                                    // any other size is copied without a value and the position
                                    // does not move. With sizes 1, 2 and 4, the fields sit at
                                    // offsets 0, 1 and 3.
                                    switch (size)
                                    {
                                        case "1":
                                            {

                                                Byte[] ab8Temp = new Byte[1];
                                                Buffer.BlockCopy(pyaload, payloadIndex, ab8Temp, 0, 1);
                                                payloadIndex += 1;

                                                //add it to the node
                                                gpChildNode.SetAttribute("value", ConverterUtility.ConverterUtils.ConvertBytesToString(ab8Temp));
                                                break;
                                            }
                                        case "2":
                                            {
                                                UInt16[] ab16Temp = new UInt16[1];
                                                Buffer.BlockCopy(pyaload, payloadIndex, ab16Temp, 0, 2);
                                                payloadIndex += 2;
                                                //add it to the node
                                                gpChildNode.SetAttribute("value", ConverterUtility.ConverterUtils.ConvertIDUInt16ToStr(ab16Temp[0]));

                                                // A 16-bit field named group_ID is also copied onto
                                                // the property element, as in the global group
                                                // lists.
                                                if (name == "group_ID")
                                                {
                                                    gpdnode.SetAttribute("group_ID", ConverterUtility.ConverterUtils.ConvertIDUInt16ToStr(ab16Temp[0]));
                                                }
                                                break;
                                            }
                                        case "4":
                                            UInt32[] ab32Temp = new UInt32[1];
                                            Buffer.BlockCopy(pyaload, payloadIndex, ab32Temp, 0, 4);

                                            gpChildNode.SetAttribute("value", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(ab32Temp[0]));
                                            payloadIndex += 4;
                                            break;
                                        default:
                                            break;
                                    }

                                    gpdnode.AppendChild(xmlDoc.ImportNode(gpChildNode, true));

                                }
                                gpdnode.SetAttribute("paramID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(paramId));
                                deviceElement.AppendChild(gpdnode);
                                break;
                            // Declarations without a dedicated id case are handled by name. There
                            // are two pair names and five list-shaped names, and anything else is
                            // treated as a single voice topology.
                            default:
                                String definitionName = propertyDeclaration.Name;
                                if (definitionName.Equals("AUDIO_REC_DEVICE_PAIR") ||
                                           definitionName.Equals("AUDIO_REC_DEVICE_PAIR_TXTOANY"))
                                {
                                    PairedRxDevicesList pairedRxList = (PairedRxDevicesList)devPrpty.GetPropertyData(paramId);
                                    if (pairedRxList == null)
                                        continue;
                                    XmlElement pairedElement = xmlDoc.CreateElement(definitionName);
                                    int numOfPairedRx = pairedRxList.RxDeviceList.Count;

                                    // Create the rx list
                                    for (int i = 0; i < numOfPairedRx; i++)
                                    {
                                        XmlElement pairedRxDeviceElement = xmlDoc.CreateElement("PAIRED_DEVICE");
                                        pairedRxDeviceElement.SetAttribute("ID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(pairedRxList.RxDeviceList[i]));
                                        pairedElement.AppendChild(pairedRxDeviceElement);
                                    }
             
                                    pairedElement.SetAttribute("paramID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(paramId));
                                    // UniquePairPolicy is copied from the declaration only when
                                    // its value is exactly true.
                                    if (((XmlElement)(propertyDeclaration)).HasAttribute("UniquePairPolicy") && ((XmlElement)(propertyDeclaration)).Attributes["UniquePairPolicy"].Value == ("true"))
                                    {
                                        pairedElement.SetAttribute("UniquePairPolicy", "true");
                                    }
                                    deviceElement.AppendChild(pairedElement);
                                }
                                else if (definitionName.Equals("AUDIO_COPP_TOPOLOGY") ||
                                            definitionName.Equals("LSM_TOPOLOGY_V2") ||
                                            definitionName.Equals("CHANNELTYPE") ||
                                            definitionName.Equals("VFSID_DEVICE_CONFIG") ||
                                            definitionName.Equals("AV_SYNC_DELAY"))
                                {
                                    if (definitionName.Equals("AUDIO_COPP_TOPOLOGY"))
                                    {
                                        AudioTopologyList topoData = (AudioTopologyList)devPrpty.GetPropertyData(paramId);
                                        if (topoData == null)
                                            continue;
                                        XmlElement audioTopologies = xmlDoc.CreateElement(definitionName);
                                        // Writes one ITEM per topology with appTypeID and ID. The
                                        // array only sets the loop bound.
                                        uint[] corrTopologyID = new uint[topoData.AudioTopologies.Count];
                                        for (int index = 0; index < corrTopologyID.Length; index++)
                                        {
                                            XmlElement itemElement = xmlDoc.CreateElement("ITEM");
                                            itemElement.SetAttribute("appTypeID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(topoData.AudioTopologies[index].AppTypeId));
                                            String topologyID1 = ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(topoData.AudioTopologies[index].TopologyId);
                                            itemElement.SetAttribute("ID", topologyID1);
                                            audioTopologies.AppendChild(itemElement);
                                        }
                                        audioTopologies.SetAttribute("paramID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(paramId));
                                        deviceElement.AppendChild(audioTopologies);
                                    }
                                    else if (definitionName.Equals("LSM_TOPOLOGY_V2"))
                                    {
                                        AudioTopologyList topoData = (AudioTopologyList)devPrpty.GetPropertyData(paramId);
                                        if (topoData == null)
                                            continue;
                                        XmlElement afeAudioTopologiesV2 = xmlDoc.CreateElement(definitionName);
                                        for (int index = 0; index < topoData.AudioTopologies.Count; index++)
                                        {
                                            XmlElement afeitemElement = xmlDoc.CreateElement("ITEM");
                                            // V2 items write the app type id as lsmAppTypeID, the
                                            // attribute that generateLsmTopV2FromXMlNode reads
                                            // back.
                                            afeitemElement.SetAttribute("lsmAppTypeID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(topoData.AudioTopologies[index].AppTypeId));
                                            String afetopologyID2 = ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(topoData.AudioTopologies[index].TopologyId);
                                            afeitemElement.SetAttribute("ID", afetopologyID2);
                                            afeAudioTopologiesV2.AppendChild(afeitemElement);
                                        }
                                        afeAudioTopologiesV2.SetAttribute("paramID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(paramId));
                                        deviceElement.AppendChild(afeAudioTopologiesV2);
                                    }
                                    else if (definitionName.Equals("CHANNELTYPE"))
                                    {
                                        ChannelTypeInfo chanInfo = (ChannelTypeInfo)devPrpty.GetPropertyData(paramId);
                                        if (chanInfo == null)
                                            continue;

                                        // A false result, which means the definitions have no
                                        // CHANNELTYPE, becomes an exception naming the device. A
                                        // count mismatch throws inside the helper. Either
                                        // exception propagates out of GenerateDeviceProperties.
                                        if (!ParseChannelTypeForOneDevice(devPrptyDefsNode, chanInfo, deviceElement, ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(paramId)))
                                        {
                                            throw new Exception("Failed to parse ChannelType for device: " + devPrpty.DeviceId);
                                        }
                                    }
                                    else if (definitionName.Equals("VFSID_DEVICE_CONFIG"))
                                    {
                                        VfsidDeviceConfigList fsidConfigData = (VfsidDeviceConfigList)devPrpty.GetPropertyData(paramId);
                                        if (fsidConfigData == null)
                                            continue;
                                        XmlElement fsidConfigurations = xmlDoc.CreateElement(definitionName);
                                        // Each pair becomes a PAIRED_DEVICE whose ID is the paired
                                        // device, with one VFSID_ID child per id. This is the same
                                        // shape generateFsidConfigFromXmlNode reads.
                                        for (int pairIndex = 0; pairIndex < fsidConfigData.VfsidConfigList.Count; pairIndex++)
                                        {
                                            XmlElement pairsElement = xmlDoc.CreateElement("PAIRED_DEVICE");
                                            for (int fsidIndex = 0; fsidIndex < fsidConfigData.VfsidConfigList[pairIndex].VfsIdList.Count; fsidIndex++)
                                            {
                                                XmlElement fsidElement = xmlDoc.CreateElement("VFSID_ID");
                                                fsidElement.SetAttribute("ID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(fsidConfigData.VfsidConfigList[pairIndex].VfsIdList[fsidIndex]));
                                                pairsElement.AppendChild(fsidElement);
                                            }
                                            pairsElement.SetAttribute("ID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(fsidConfigData.VfsidConfigList[pairIndex].PairedDevice));
                                            fsidConfigurations.AppendChild(pairsElement);
                                        }
                                        fsidConfigurations.SetAttribute("paramID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(paramId));
                                        deviceElement.AppendChild(fsidConfigurations);
                                    }
                                    else if (definitionName.Equals("AV_SYNC_DELAY"))
                                    {
                                        AVSyncDelayList avSyncData = (AVSyncDelayList)devPrpty.GetPropertyData(paramId);
                                        if (avSyncData == null)
                                            continue;

                                        XmlElement avSyncInfo = xmlDoc.CreateElement(definitionName);
                                        for (int index = 0; index < avSyncData.AvSyncList.Count; index++)
                                        {
                                            XmlElement avSyncDelayElement = xmlDoc.CreateElement("ITEM");
                                            avSyncDelayElement.SetAttribute("SampleRateInHz", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(avSyncData.AvSyncList[index].SampleRate));
                                            avSyncDelayElement.SetAttribute("DelayInMicroSec", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(avSyncData.AvSyncList[index].Delay));
                                            avSyncInfo.AppendChild(avSyncDelayElement);
                                        }
                                        avSyncInfo.SetAttribute("paramID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(paramId));
                                        deviceElement.AppendChild(avSyncInfo);
                                    }

                                }
                                else
                                {
                            
                                    // Any other declaration is read as a VoiceTopology and written
                                    // only when present, with its paramID and TopologyId.
                                    VoiceTopology voiceRecordingTop = (VoiceTopology)devPrpty.GetPropertyData(paramId);
                                    if (voiceRecordingTop != null)
                                    {
                                        XmlElement voiceRecordingtopo = xmlDoc.CreateElement(definitionName);
                                        voiceRecordingtopo.SetAttribute("paramID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(paramId));
                                        String voiceRecordingTopologyID = ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(voiceRecordingTop.TopologyId);
                                        voiceRecordingtopo.SetAttribute("ID", voiceRecordingTopologyID);
                                        deviceElement.AppendChild(voiceRecordingtopo);
                                    }
                                }
                                break;
                        }

                    }
                    // The Device element is appended even when no declaration added a child to it.
                    devPropsListNode.AppendChild(deviceElement);
                }
            }
            return DevPropsResult;
        }

        /// <summary>
        /// to get file typeinfoid based on the categoryid
        /// </summary>
        /// <param name="categoryId"></param>
        /// <param name="fileTypeInfoID"></param>
        /// <returns></returns>
        private QSM_RESULT getFileTypeID(UInt32 categoryId, out UInt64 fileTypeInfoID)
        {
            fileTypeInfoID = 0;

            // Compares each file's DeviceCategory, cast to a UInt32, with categoryId and returns
            // the first match's FileTypeID. Without a match the id stays 0 and
            // ERROR_FILE_TYPE_NOT_FOUND is returned.
            foreach (KeyValuePair<IACDBFileInfo, DeviceDesignerData> fileData in m_DeviceDesignerData)
            {
                if (((UInt32)fileData.Key.DeviceCategory) == categoryId)
                {
                    fileTypeInfoID = fileData.Key.FileTypeID;
                    return QSM_RESULT.SUCCESS;
                }
            }
            return QSM_RESULT.ERROR_FILE_TYPE_NOT_FOUND;
        }

        /// <summary>
        /// Used to parse channeltype information and update devicesettings xml node
        /// </summary>
        /// <param name="xmlDevPrptyDefs"></param>
        /// <param name="channelInfo"></param>
        /// <param name="xmlDevPrptyNode"></param>
        /// <param name="PID"></param>
        /// <returns></returns>
        private bool ParseChannelTypeForOneDevice(XmlNode xmlDevPrptyDefs, ChannelTypeInfo channelInfo, XmlElement xmlDevPrptyNode, String PID)
        {
            // The device element must have an ID attribute. The id is used only in the exception
            // text.
            String deviceId = xmlDevPrptyNode.Attributes["ID"].Value;
            XmlDocument xmlDoc = xmlDevPrptyNode.OwnerDocument;

            //get the occurrence of CHANNELTYPE in the device property list. Must be unique
            XmlNode channelTypeNode = xmlDevPrptyDefs.SelectSingleNode("CHANNELTYPE");
            // The CHANNELTYPE template in the definitions supplies the element name, its
            // attributes and one child per channel.
            if (channelTypeNode == null)
                return false;

            // The device must have exactly as many channel types as the template has children, or
            // an exception is thrown. With eight types and eight template children, child k
            // receives the k-th type as its ID.
            int channelTypeCount = channelInfo.ChannelTypes.Length;

            //Make sure defn and device have same number of channeltypes
            if (channelTypeCount != channelTypeNode.ChildNodes.Count)
                throw new Exception("Device - " + deviceId + ": ChannelType data length does not match its definition.");

            //get the childnode and clone it for the device node
            XmlNode channelTypeData = xmlDoc.ImportNode(channelTypeNode.Clone(), true);
            // Children are overwritten by position, so the template's child order is the order of
            // the channel types.
            for (int index = 0; index < channelTypeCount; index++)
            {
                ((XmlElement)(channelTypeData.ChildNodes[index])).SetAttribute("ID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(channelInfo.ChannelTypes[index]));
            }

            ((XmlElement)channelTypeData).SetAttribute("paramID", PID);
            //Append channel type XML node to the device instance
            xmlDevPrptyNode.AppendChild(channelTypeData);
            return true;
        }

        /// <summary>
        /// Used to parse device's common info data
        /// parse based on device designer version
        /// </summary>
        /// <param name="version"></param>
        /// <param name="xmlDevPrptyDefs"></param>
        /// <param name="cmnDevInfoData"></param>
        /// <param name="specDevInfoNode"></param>
        /// <param name="newDevXmlNode"></param>
        /// <returns></returns>
        private bool ParseDevInfoForOneDevice(string version, XmlNode xmlDevPrptyDefs, DeviceCommonInfo cmnDevInfoData, XmlNode specDevInfoNode, XmlElement newDevXmlNode)
        {
            bool result = true;
            // The version is compared as a decimal string, and versions 1 through 4 share one
            // layout. Any other version logs a warning and returns true without adding device
            // info.
            switch (version)
            {
                case "1":
                case "2":
                case "3":
                case "4":
                    result = ParseDevInfoForOneDevice_Vers_1(xmlDevPrptyDefs, cmnDevInfoData, specDevInfoNode, newDevXmlNode);
                    break;
                default:
                    Logger.Instance.Log(LogMsgTypes.Warning, LOGTAG, "Unknown Device Designer Version: " + version);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Builds the device info child. The parsed common info XML is imported, and the specific
        /// info's attributes and children are merged into its DEV_INFO element named DeviceType.
        /// When the COMMON_DEVINFO or SPECIFIC_DEVINFO definition is missing, it returns false with
        /// nothing appended.
        /// </summary>
        private bool ParseDevInfoForOneDevice_Vers_1(XmlNode xmlDevPrptyDefs, DeviceCommonInfo cmnDevInfoData, XmlNode specDevInfoNode, XmlElement xmlDevPrptyNode)
        {
            bool result = true;
            String deviceId = xmlDevPrptyNode.Attributes["ID"].Value;
            XmlDocument xmlDoc = xmlDevPrptyNode.OwnerDocument;

            //get the occurrence of COMMON_DEVINFO in the device property list. Must be unique
            XmlNode cmnDevInfoNode = xmlDevPrptyDefs.SelectSingleNode("COMMON_DEVINFO");
            //get the occurrence of SPECIFIC_DEVINFO in the device property list. Must be unique
            XmlNode specDevInfoDefNode = xmlDevPrptyDefs.SelectSingleNode("SPECIFIC_DEVINFO");

            if (cmnDevInfoNode == null || specDevInfoDefNode == null)
                return false;

            //get paramID of COMMON_DEVINFO and SPECIFIC_DEVINFO
            String cmnDevinfoPID = cmnDevInfoNode.Attributes["paramID"].Value;
            String specDevinfoPID = specDevInfoDefNode.Attributes["paramID"].Value;

            //If payload is not parsed, parse the payload based on xml defn.
            if (!cmnDevInfoData.IsParsed)
                cmnDevInfoData.ParsePayload(cmnDevInfoNode);

            // payload is already parsed and updated from device dsgnr GUI edit operations
            XmlNode cmnDevInfoXmlPayload = xmlDoc.ImportNode(cmnDevInfoData.PayloadXml, true /* "deep" descendents */);

            // Get the "child" node of the device designer property node
            XmlNode xmlDevInfoChild = cmnDevInfoXmlPayload.SelectSingleNode("DEV_INFO[@name='DeviceType']");

            // Cloning and then importing gives a copy owned by xmlDoc, so moving its attributes
            // and copying its children leaves specDevInfoNode unchanged.
            XmlNode specificDevInfoNodeClone = xmlDoc.ImportNode(specDevInfoNode.Clone(), true);

            ((XmlElement)specificDevInfoNodeClone).SetAttribute("paramID", specDevinfoPID);

            // For each attribute in the specInfo, add the same to the child node of xml
            for (int attrIndex = specificDevInfoNodeClone.Attributes.Count - 1; attrIndex >= 0; attrIndex--)
            {
                 ((XmlElement)xmlDevInfoChild).Attributes.Append(specificDevInfoNodeClone.Attributes[attrIndex]);
            }

            // Move the child nodes to the xml child
            for (int nodeIndex = 0; nodeIndex < specificDevInfoNodeClone.ChildNodes.Count; nodeIndex++)
            {
                // Children are cloned one by one in order and appended after any existing children
                // of the DeviceType node.
                xmlDevInfoChild.AppendChild(specificDevInfoNodeClone.ChildNodes[nodeIndex].Clone());
            }

            ((XmlElement)cmnDevInfoXmlPayload).SetAttribute("paramID", cmnDevinfoPID);
            //Append device info XML node to the device instance
            xmlDevPrptyNode.AppendChild(cmnDevInfoXmlPayload);


            return result;
        }
        /// <summary>
        /// Function to add the 4 Appttype to the global property list if we do not have it in the current parsed file
        /// </summary>
        /// <param name="glbProptyXmlNode"></param>
        public XmlElement AddDefaultAppTypeGlobalPropertyData(XmlElement glbProptyXmlNode, out AppTypeInfoList appTypeInfoList)
        {
            // Appends an APPTYPES element holding four fixed app types. Each has direction Both,
            // an index from 0 to 3, and a name, and the same four are returned as AppTypeInfo
            // objects through appTypeInfoList. The element is appended to glbProptyXmlNode and is
            // also returned.
            appTypeInfoList = new AppTypeInfoList();
            XmlDocument xmlDoc = glbProptyXmlNode.OwnerDocument;
            XmlElement appTypesElement = xmlDoc.CreateElement("APPTYPES");
            appTypesElement.SetAttribute("paramID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr((UInt32)GlobalProperties.AVS_GLOBAL_DEF_APPTYPES));
            for (UInt32 index = 0; index < 4; index++)
            {
                XmlElement appTypeElement = xmlDoc.CreateElement("APPTYPE");
                String direction = "Both";
                String appTypeName;
                if (index == 0)
                {
                    appTypeName = "GENERAL_PLAYBACK";
                    // Names are passed to AppTypeInfo as UTF-16 little-endian bytes from
                    // Encoding.Unicode, the same encoding GetGlobalPropertyInfo uses for names
                    // read from XML.
                    Byte[] nameInByte = Encoding.Unicode.GetBytes(appTypeName);
                    appTypeElement.SetAttribute("ID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(DefaultAppTypeIds.GENERAL_PLAYBACK));
                    // The direction argument is 0 in every default entry, while the XML for these
                    // entries says Both.
                    AppTypeInfo appTypeInfo = new AppTypeInfo(DefaultAppTypeIds.GENERAL_PLAYBACK, 0, nameInByte);
                    appTypeInfoList.AppTypeList.Add(appTypeInfo);
                }
                else if (index == 1)
                {
                    appTypeName = "SYSTEM_SOUNDS";
                    appTypeElement.SetAttribute("ID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(DefaultAppTypeIds.SYSTEM_SOUNDS));
                    Byte[] nameInByte = Encoding.Unicode.GetBytes(appTypeName);
                    AppTypeInfo appTypeInfo = new AppTypeInfo(DefaultAppTypeIds.SYSTEM_SOUNDS, 0, nameInByte);
                    appTypeInfoList.AppTypeList.Add(appTypeInfo);
                }
                else if (index == 2)
                {
                    appTypeName = "GENERAL_RECORDING";
                    appTypeElement.SetAttribute("ID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(DefaultAppTypeIds.GENERAL_RECORDING));
                    Byte[] nameInByte = Encoding.Unicode.GetBytes(appTypeName);
                    AppTypeInfo appTypeInfo = new AppTypeInfo(DefaultAppTypeIds.GENERAL_RECORDING, 0, nameInByte);
                    appTypeInfoList.AppTypeList.Add(appTypeInfo);
                }
                else
                {
                    appTypeName = "VOICE_RECOGNITION";
                    appTypeElement.SetAttribute("ID", ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(DefaultAppTypeIds.VOICE_RECOGNITION));
                    Byte[] nameInByte = Encoding.Unicode.GetBytes(appTypeName);
                    AppTypeInfo appTypeInfo = new AppTypeInfo(DefaultAppTypeIds.VOICE_RECOGNITION, 0, nameInByte);
                    appTypeInfoList.AppTypeList.Add(appTypeInfo);
                }
                appTypeElement.SetAttribute("direction", direction);
                appTypeElement.SetAttribute("name", appTypeName);
                // The index attribute appears only on these defaults; ProcessAppTypesElement
                // writes none.
                appTypeElement.SetAttribute("index", index.ToString());
                appTypesElement.AppendChild(appTypeElement);
            }
            glbProptyXmlNode.AppendChild(appTypesElement);
            return appTypesElement;
        }
        #region Apply Changes Specific functions

        /// <summary>
        /// Reads the edited DEVICE_PROPERTY_LIST and groups the rebuilt DeviceProperties by edit
        /// kind. It separately collects the old and new ids of devices whose ID was changed, and
        /// ignores devices without any marker. The first device that fails to rebuild ends the call
        /// with its code, and whatever was filled so far stays in the out parameters.
        /// </summary>
        public QSM_RESULT GetModifiedDevices(XmlNode devDsgnrXml, out Dictionary<EDITTYPE, List<DeviceProperties>> modifiedDevicesList, out List<ModifiedDeviceInfo> modfiedDeviceIdsList)
        {
            modifiedDevicesList = new Dictionary<EDITTYPE, List<DeviceProperties>>();
            modfiedDeviceIdsList = new List<ModifiedDeviceInfo>();
            XmlNode devPropsNode = devDsgnrXml.SelectSingleNode("DEVICE_PROPERTY_LIST");
            if (devPropsNode == null)
                return QSM_RESULT.ERROR_DEVICE_PROPERTY_NOT_FOUND;

            EDITTYPE devType = EDITTYPE.UNKNOWN;

            // Devices are visited from last to first, so each list holds its devices in reverse
            // document order.
            for (int index = devPropsNode.ChildNodes.Count - 1; index >= 0; index--)
            {
                XmlNode devNode = devPropsNode.ChildNodes[index];

                devType = EDITTYPE.UNKNOWN;
                // Markers are checked in a fixed precedence: DelDevice first, then NewDevice, then
                // TopEdited, which becomes TOPOLOGY_AND_PRPTY_EDIT when Edited is also present,
                // and finally Edited alone.
                if (devNode.Attributes["DelDevice"] != null)
                {
                    devType = EDITTYPE.DELETE;
                }
                else if (devNode.Attributes["NewDevice"] != null)
                {
                    // New devices pass through UpdateOneDevVocProcTop before parsing, so any
                    // change it makes to the node is seen by CreateDevPrptyNodeFromXml.
                    PVC_Index_PreDef.UpdateOneDevVocProcTop(devNode);
                    devType = EDITTYPE.ADD;
                }
                else if (devNode.Attributes["TopEdited"] != null)
                {
                    devType = EDITTYPE.TOPOLOGY_EDIT;
                    if (devNode.Attributes["Edited"] != null)
                    {
                        devType = EDITTYPE.TOPOLOGY_AND_PRPTY_EDIT;
                    }
                }
                else if (devNode.Attributes["Edited"] != null)
                {
                    devType = EDITTYPE.EDIT;
                }

                // An ID change is recorded whatever the edit kind, even for a device with no other
                // marker. IDEdited holds the old id and ID holds the new one.
                if ((devNode.Attributes["IDEdited"]) != null)
                {
                    string oldId = devNode.Attributes["IDEdited"].Value;
                    string newId = devNode.Attributes["ID"].Value;
                    UInt32 OldId = ConverterUtility.ConverterUtils.ConvertIDStrToUInt32(oldId);
                    UInt32 NewId = ConverterUtility.ConverterUtils.ConvertIDStrToUInt32(newId);
                    ModifiedDeviceInfo modifiedDevInfo = new ModifiedDeviceInfo(OldId, NewId);
                    modfiedDeviceIdsList.Add(modifiedDevInfo);
                }


                if (devType != EDITTYPE.UNKNOWN)
                {
                    DeviceProperties deviceProperty = null;
                    Boolean devPrprtyWithNewTopology = false;

                    // A device with both topology and property edits is rebuilt twice. The first
                    // pass keeps the loaded topologies and is filed under EDIT; the second takes
                    // topologies from the XML and is filed under TOPOLOGY_EDIT. No
                    // TOPOLOGY_AND_PRPTY_EDIT key is ever created.
                    if (devType == EDITTYPE.TOPOLOGY_AND_PRPTY_EDIT)
                    {
                        devPrprtyWithNewTopology = false;
                        // For any topology child, the kept-topology pass needs the device to be in
                        // m_deviceProperties. A device missing there returns
                        // ERROR_DEVICE_PROPERTY_NOT_FOUND.
                        QSM_RESULT result = CreateDevPrptyNodeFromXml(devNode, out deviceProperty, devPrprtyWithNewTopology);
                        if (result != QSM_RESULT.SUCCESS)
                            return result;

                        if (modifiedDevicesList.ContainsKey(EDITTYPE.EDIT))
                        {
                           modifiedDevicesList[EDITTYPE.EDIT].Add(deviceProperty);
                        }
                        else
                        {
                            List<DeviceProperties> devicesList = new List<DeviceProperties>();
                            devicesList.Add(deviceProperty);
                            modifiedDevicesList.Add(EDITTYPE.EDIT, devicesList);
                        }

                        devPrprtyWithNewTopology = true;
                        result = CreateDevPrptyNodeFromXml(devNode, out deviceProperty, devPrprtyWithNewTopology);
                        if (result != QSM_RESULT.SUCCESS)
                            return result;

                        if (modifiedDevicesList.ContainsKey(EDITTYPE.TOPOLOGY_EDIT))
                        {
                            modifiedDevicesList[EDITTYPE.TOPOLOGY_EDIT].Add(deviceProperty);
                        }
                        else
                        {
                            List<DeviceProperties> devicesList = new List<DeviceProperties>();
                            devicesList.Add(deviceProperty);
                            modifiedDevicesList.Add(EDITTYPE.TOPOLOGY_EDIT, devicesList);
                        }




                    }
                    else
                    {
                        // Deleted, added, topology-only and property-only devices are all parsed
                        // with topologies from the XML and filed under their own kind.
                        devPrprtyWithNewTopology = true;
                        QSM_RESULT result = CreateDevPrptyNodeFromXml(devNode, out deviceProperty, devPrprtyWithNewTopology);
                        if (result == QSM_RESULT.SUCCESS)
                        {
                            if (modifiedDevicesList.ContainsKey(devType))
                            {
                                modifiedDevicesList[devType].Add(deviceProperty);
                            }
                            else
                            {
                                List<DeviceProperties> devicesList = new List<DeviceProperties>();
                                devicesList.Add(deviceProperty);
                                modifiedDevicesList.Add(devType, devicesList);
                            }
                        }
                        else
                            return result;
                    }
                }

            }
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Rebuilds global properties from the GLOBAL_PROPERTY_LIST children that carry Edited,
        /// keyed by property id, and maps app types to their reference app types. The Edited
        /// attribute is removed from each processed node, so the input XML is changed and a second
        /// call on it finds nothing to do.
        /// </summary>
        public QSM_RESULT GetGlobalPropertyInfo(XmlNode devDsgnrXml, out GlobalPropertyInfo globalPrptyInfo, out Dictionary<AppTypeInfo, AppTypeInfo> referenceAppTypeMapping)
        {
            globalPrptyInfo = new GlobalPropertyInfo();
            referenceAppTypeMapping = new Dictionary<AppTypeInfo, AppTypeInfo>();
            XmlNode globalPrptyNode = devDsgnrXml.SelectSingleNode("GLOBAL_PROPERTY_LIST");
            if (globalPrptyNode == null)
                return QSM_RESULT.ERROR_GLOBAL_PROPERTY_NOT_FOUND;

            //enumerate on the selected global property list
            foreach (XmlNode propertyNode in globalPrptyNode)
            {
                if (propertyNode.Attributes["Edited"] != null)//Only take care of edited nodes
                {
                    string propertyName = propertyNode.Name;
                    switch (propertyName)
                    {
                        case "AUD_VOL_LEVELS":
                            // numOfSteps is parsed with UInt32.Parse, which accepts only a plain
                            // decimal number and throws on anything else.
                            String audNumOfSteps = propertyNode.Attributes["numOfSteps"].Value;
                            if (propertyNode.Attributes["Edited"] != null)
                                globalPrptyInfo.AddPropertyData((UInt32)GlobalProperties.AVS_CAL_AUDIO_STREAM_VOLUME_LEVELS, new VolumeLevels(UInt32.Parse(audNumOfSteps)));
                            break;
                        case "VOC_VOL_LEVELS":
                            String vocNumOfSteps = propertyNode.Attributes["numOfSteps"].Value;
                            if (propertyNode.Attributes["Edited"] != null)
                                globalPrptyInfo.AddPropertyData((UInt32)GlobalProperties.AVS_CAL_VOICE_STREAM_VOLUME_LEVELS, new VolumeLevels(UInt32.Parse(vocNumOfSteps)));
                            break;
                        case "VFSID_INDEX_LIST":
                            VfsidGlobalConfigDataList vfsidList = new VfsidGlobalConfigDataList();
                            // Only children that have both an ID and a name become entries. The
                            // names are stored as UTF-16 bytes.
                            foreach (XmlNode vfsidNode in propertyNode)
                            {
                                if (((XmlElement)vfsidNode).HasAttribute("ID") && ((XmlElement)vfsidNode).HasAttribute("name"))
                                {
                                    UInt32 vfsidVal = ConverterUtility.ConverterUtils.ConvertIDStrToUInt32(vfsidNode.Attributes["ID"].Value);
                                    String vfsidName = vfsidNode.Attributes["name"].Value;
                                    Byte[] vfsidNameInByte = Encoding.Unicode.GetBytes(vfsidName);
                                    VfsidGlobalConfigData vfsidInfo = new VfsidGlobalConfigData(vfsidVal, vfsidNameInByte);
                                    vfsidList.Add(vfsidInfo);
                                }
                            }
                            globalPrptyInfo.AddPropertyData((UInt32)GlobalProperties.GLOBAL_RESERVED_FSIDS, vfsidList);
                            break;
                        case "APPTYPES":
                            AppTypeInfoList appTypeInfoList = new AppTypeInfoList();
                            foreach (XmlNode appTypeNode in propertyNode.ChildNodes)
                            {
                                //If any app types removed, add the remaining ones only                                     
                                bool deleted = false;
                                // Only the exact value true marks an app type as deleted, and
                                // deleted app types are left out of the list.
                                if (appTypeNode.Attributes["Deleted"] != null && (string.Equals(appTypeNode.Attributes["Deleted"].Value, "true")))
                                    deleted = true;

                                AppTypeInfo appTypeInfo = null;
                                if (deleted != true)
                                {
                                    UInt32 appTypeVal = ConverterUtility.ConverterUtils.ConvertIDStrToUInt32(appTypeNode.Attributes["ID"].Value);
                                    APPTYPEDIRECTION appTypeDirection = APPTYPEDIRECTION.Both;
                                    // Tx and Rx set their own direction. Both, or any other text,
                                    // leaves the default Both.
                                    if (appTypeNode.Attributes["direction"].Value.Equals("Tx"))
                                        appTypeDirection = APPTYPEDIRECTION.Tx;
                                    else if (appTypeNode.Attributes["direction"].Value.Equals("Rx"))
                                        appTypeDirection = APPTYPEDIRECTION.Rx;
                                    else if (appTypeNode.Attributes["direction"].Value.Equals("Both"))
                                        appTypeDirection = APPTYPEDIRECTION.Both;
                                    UInt32 tempDir = (UInt32)appTypeDirection;
                                    String appTypeName = appTypeNode.Attributes["name"].Value;
                                    Byte[] appTypeNameInByte = Encoding.Unicode.GetBytes(appTypeName);
                                    appTypeInfo = new AppTypeInfo(appTypeVal, tempDir, appTypeNameInByte);
                                    appTypeInfoList.AppTypeList.Add(appTypeInfo);

                                    // Map the app type to its reference app type
                                    if (appTypeNode.Attributes["ReferenceAppType"] != null)
                                    {
                                        // ReferenceAppType holds an id string, which is converted
                                        // like the other ids.
                                        String refAppTypeName = appTypeNode.Attributes["ReferenceAppType"].Value;
                                        UInt32 refAPPTypeID = ConverterUtility.ConverterUtils.ConvertIDStrToUInt32(refAppTypeName);
                                        // The lookup searches only the app types added so far,
                                        // including this one. A reference to a later child
                                        // therefore finds nothing, and the map receives a null
                                        // value. Dictionary.Add throws if the same key is added
                                        // twice.
                                        AppTypeInfo refAppTypeInfo = appTypeInfoList.AppTypeList.Find(x => x.ID == refAPPTypeID);

                                        // add the instance to the refappTypeMap
                                        referenceAppTypeMapping.Add(appTypeInfo, refAppTypeInfo);
                                    }
                                }
                            }
                            globalPrptyInfo.AddPropertyData((UInt32)GlobalProperties.AVS_GLOBAL_DEF_APPTYPES, appTypeInfoList);
                            break;
                        // LSM app types follow the same deletion rule and keep only their id and
                        // UTF-16 name.
                        case "LSMAPPTYPES":
                            LsmAppTypeInfoList lsmAppTypeInfoList = new LsmAppTypeInfoList();
                            foreach (XmlNode appTypeNode in propertyNode.ChildNodes)
                            {
                                //If any app types removed, add the remaining ones only                                     
                                bool deleted = false;
                                if (appTypeNode.Attributes["Deleted"] != null && (string.Equals(appTypeNode.Attributes["Deleted"].Value, "true")))
                                    deleted = true;
                                if (deleted != true)
                                {
                                    UInt32 appTypeVal = ConverterUtility.ConverterUtils.ConvertIDStrToUInt32(appTypeNode.Attributes["ID"].Value);
                                    String appTypeName = appTypeNode.Attributes["name"].Value;
                                    Byte[] appTypeNameInByte = Encoding.Unicode.GetBytes(appTypeName);
                                    LsmAppTypeInfo appTypeInfo = new LsmAppTypeInfo(appTypeVal, appTypeNameInByte);
                                    lsmAppTypeInfoList.LSMAppTypeList.Add(appTypeInfo);
                                }
                            }
                            globalPrptyInfo.AddPropertyData((UInt32)GlobalProperties.AVS_GOBAL_LSM_ATTRIBUTES_OBJS, lsmAppTypeInfoList);
                            break;
                        case "AUD_STREAM_TOPOLOGY":
                            AudioTopologyList audioPoppTopologyData = new AudioTopologyList();
                            foreach (XmlNode audioPoppTopologyNode in propertyNode.ChildNodes)
                            {
                                // If any audio popp topologies are removed, add the remaining ones only
                                if (audioPoppTopologyNode.Attributes["Deleted"] == null || (!string.Equals(audioPoppTopologyNode.Attributes["Deleted"].Value, "true")))
                                {
                                    // Topologies are kept unless Deleted is exactly true, and each
                                    // stores its app type id and topology id.
                                    UInt32 topoVal = ConverterUtility.ConverterUtils.ConvertIDStrToUInt32(audioPoppTopologyNode.Attributes["ID"].Value);
                                    UInt32 appTypeVal = ConverterUtility.ConverterUtils.ConvertIDStrToUInt32(audioPoppTopologyNode.Attributes["appTypeID"].Value);
                                    AudioTopology appTypeInfo = new AudioTopology(appTypeVal, topoVal);
                                    audioPoppTopologyData.Add(appTypeInfo);
                                }
                            }
                            globalPrptyInfo.AddPropertyData((UInt32)GlobalProperties.AUDIO_AFE_POPP_TOPOLOGY_LIST, audioPoppTopologyData);
                            break;
                        // Repacks the group configurations into the layout
                        // GenerateGlobalProperties reads: a count, then each record's fields
                        // packed by size.
                        case "GROUP_DEVICE_CONFIG_LIST":
                            List<byte> bytes = new List<byte>();
                            // The count is written as a 4-byte int of the child count. Two records
                            // with field sizes 2, 2 and 4 give 4 + 16 = 20 bytes.
                            bytes.AddRange(BitConverter.GetBytes(propertyNode.ChildNodes.Count));
                            foreach (XmlNode childNode in propertyNode.ChildNodes)
                            {
                                foreach (XmlElement node in childNode.ChildNodes)
                                {

                                    int tempsize = 0;
                                    if (ConverterUtility.ConverterUtils.ConvertToInt32(node.GetAttribute("size"), ref tempsize))
                                    {
                                        if (tempsize == 1)
                                        {
                                            byte temp = ConverterUtility.ConverterUtils.ConvertStrValToByte(node.GetAttribute("value"));
                                            bytes.Add(temp);
                                        }
                                        else if (tempsize == 2)
                                        {
                                            UInt16[] temp = new UInt16[1];
                                            temp[0] = ConverterUtility.ConverterUtils.ConvertStringToUI16(node.GetAttribute("value"));
                                            byte[] temp2 = new byte[2];
                                            Buffer.BlockCopy(temp, 0, temp2, 0, 2);
                                            bytes.AddRange(temp2);
                                        }
                                        else if (tempsize == 4)
                                        {
                                            UInt32[] temp = new UInt32[1];
                                            temp[0] = ConverterUtility.ConverterUtils.ConvertStringToUI32(node.GetAttribute("value"));
                                            byte[] temp2 = new byte[4];
                                            Buffer.BlockCopy(temp, 0, temp2, 0, 4);
                                            bytes.AddRange(temp2);
                                        }
                                    }
                                }
                            }

                            globalPrptyInfo.AddPropertyData((UInt32)GlobalProperties.GROUP_DEVICE_CONFIG_LIST, new GenericPropertyData(bytes.ToArray()));
                            break;
                        case "GROUP_TDM_DEVICE_CONFIG_LIST":
                            // Applies the same packing to TDM group configurations, reusing the
                            // bytes list declared in the previous case.
                            bytes = new List<byte>();
                            bytes.AddRange(BitConverter.GetBytes(propertyNode.ChildNodes.Count));
                            foreach (XmlNode childNode in propertyNode.ChildNodes)
                            {
                                foreach (XmlElement node in childNode.ChildNodes)
                                {

                                    int tempsize = 0;
                                    if (ConverterUtility.ConverterUtils.ConvertToInt32(node.GetAttribute("size"), ref tempsize))
                                    {
                                        if (tempsize == 1)
                                        {
                                            byte temp = ConverterUtility.ConverterUtils.ConvertStrValToByte(node.GetAttribute("value"));
                                            bytes.Add(temp);
                                        }
                                        else if (tempsize == 2)
                                        {
                                            UInt16[] temp = new UInt16[1];
                                            temp[0] = ConverterUtility.ConverterUtils.ConvertStringToUI16(node.GetAttribute("value"));
                                            byte[] temp2 = new byte[2];
                                            Buffer.BlockCopy(temp, 0, temp2, 0, 2);
                                            bytes.AddRange(temp2);
                                        }
                                        else if (tempsize == 4)
                                        {
                                            UInt32[] temp = new UInt32[1];
                                            temp[0] = ConverterUtility.ConverterUtils.ConvertStringToUI32(node.GetAttribute("value"));
                                            byte[] temp2 = new byte[4];
                                            Buffer.BlockCopy(temp, 0, temp2, 0, 4);
                                            bytes.AddRange(temp2);
                                        }
                                    }
                                }
                            }

                            globalPrptyInfo.AddPropertyData((UInt32)GlobalProperties.GROUP_TDM_DEVICE_CONFIG_LIST, new GenericPropertyData(bytes.ToArray()));
                            break;

                        case "TDM_SLOT_SYNC_CONFIG":
                            // The sync configuration has no count prefix. The children of the
                            // property node are packed directly, by size, into a single record.
                            List<byte> bytesSyncCfg = new List<byte>();
                            foreach (XmlElement syncCfgChildNode in propertyNode.ChildNodes)
                            {
                                int tempsize = 0;
                                if (ConverterUtility.ConverterUtils.ConvertToInt32(syncCfgChildNode.GetAttribute("size"), ref tempsize))
                                {
                                    if (tempsize == 1)
                                    {
                                        byte temp = ConverterUtility.ConverterUtils.ConvertStrValToByte(syncCfgChildNode.GetAttribute("value"));
                                        bytesSyncCfg.Add(temp);
                                    }
                                    else if (tempsize == 2)
                                    {
                                        UInt16[] temp = new UInt16[1];
                                        temp[0] = ConverterUtility.ConverterUtils.ConvertStringToUI16(syncCfgChildNode.GetAttribute("value"));
                                        byte[] temp2 = new byte[2];
                                        Buffer.BlockCopy(temp, 0, temp2, 0, 2);
                                        bytesSyncCfg.AddRange(temp2);
                                    }
                                    else if (tempsize == 4)
                                    {
                                        UInt32[] temp = new UInt32[1];
                                        temp[0] = ConverterUtility.ConverterUtils.ConvertStringToUI32(syncCfgChildNode.GetAttribute("value"));
                                        byte[] temp2 = new byte[4];
                                        Buffer.BlockCopy(temp, 0, temp2, 0, 4);
                                        bytesSyncCfg.AddRange(temp2);
                                    }
                                }
                            }
                            globalPrptyInfo.AddPropertyData((UInt32)GlobalProperties.TDM_SLOT_SYNC_CONFIG, new GenericPropertyData(bytesSyncCfg.ToArray()));
                            break;



                        // Unhandled names add nothing, but their Edited attribute is still removed
                        // below.
                        default:
                            break;
                    }
                    ((XmlElement)(propertyNode)).RemoveAttribute("Edited");
                }

            }
            // Success is returned even when no node carried Edited, in which case the info is
            // empty.
            return QSM_RESULT.SUCCESS;
        }
        #endregion
    }
}
