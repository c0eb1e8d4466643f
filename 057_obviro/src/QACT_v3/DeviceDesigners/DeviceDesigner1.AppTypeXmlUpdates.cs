/*
 * Adds and removes audio app types and LSM app types through the designer's forms, and keeps three
 * XML trees in step with those edits. Each edit is first written into the global property XML,
 * with "Added", "Deleted", "Edited" and "TopEdited" flags. Removal only flags an element as
 * deleted and leaves it in the tree. Each device's topology item list is then rebuilt from the
 * result, the ApplicationType and LSMApplicationType index lists in the designer definitions are
 * refilled, and the list views and topology panels are redrawn. The reference combo box stores its
 * choice in m_referenceAppTypeID, which the add handler reads and HideAddAppTypeControls clears,
 * so a reference applies to one add only.
 */
using System.Xml;
using ResourcesLibrary;
using System.Windows.Forms;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace QACT_v3.DeviceDesigners
{
    public partial class DeviceDesigner1 : BaseDeviceDesigner
    {
        /// <summary>
        /// Decides whether an app type belongs on a device with the given direction. "Both" always
        /// passes, "Rx" passes only when deviceDirection is 1, and "Tx" passes only when it is 2.
        /// For example, "Rx" on a device with direction 2 returns false. Any other string, and any
        /// other device value, also returns false; the comparison is exact and case-sensitive.
        /// </summary>
        public static  bool CheckInsertAppTypeToDevice(String appTypeDirection, uint deviceDirection )
        {
            bool doAdd = false;
            if (String.Equals(appTypeDirection, "Both"))
            {//Both
                doAdd = true;
            }
            else if (String.Equals(appTypeDirection, "Rx") && deviceDirection == 1u)
            {//input
                doAdd = true;
            }
            else if (String.Equals(appTypeDirection, "Tx") && deviceDirection == 2u)
            {//output
                doAdd = true;
            }

            return doAdd;
        }		

        public static void UpdateAppTypesInDevicePropertyXML(XmlNode deviceListNode, XmlNode appTypesNode)
        {
            // The device direction is read once per device and is used to filter every app type
            // added to that device's AUDIO_COPP_TOPOLOGY children.
            foreach (XmlNode device in deviceListNode.ChildNodes)
            {
                uint deviceDirection = 0;
                deviceDirection = GetDeviceDirection(device);
              
                foreach (XmlNode topology in device.ChildNodes)
                {
                    if (String.Equals(topology.Name, "AUDIO_COPP_TOPOLOGY"))
                    {
                        // Fixed ID given to any app type that had no item in this topology before
                        // the rebuild.
                        String audPoppTopologyID = "0x00010312";
                        List<String> existingAudPoppTopologyAppIds = new List<String>();
                        List<String> existingAudPoppTopologyIds = new List<String>();
                        // Records every existing item's appTypeID and ID in two parallel lists,
                        // then empties the topology, so IDs already chosen survive the rebuild.
                        // Every existing child must carry both attributes.
                        while (topology.ChildNodes.Count > 0)
                        {
                            existingAudPoppTopologyAppIds.Add(topology.FirstChild.Attributes["appTypeID"].Value);
                            existingAudPoppTopologyIds.Add(topology.FirstChild.Attributes["ID"].Value);
                            topology.RemoveChild(topology.FirstChild);
                        }
                        // Items are re-added in APPTYPES order, so the topology ends up listing
                        // the live app types in that same order, whatever order it had before.
                        for (int i = 0; i < appTypesNode.ChildNodes.Count; i++)
                        {
                            XmlElement appTypeElement = (XmlElement)appTypesNode.ChildNodes[i];
                            bool thisAppTypeDeleted = false;
                            // Only the exact value "true" marks an app type as removed; a missing
                            // attribute or any other value keeps it.
                            if(appTypeElement.Attributes["Deleted"] != null &&
                                String.Equals(appTypeElement.Attributes["Deleted"].Value, "true"))
                            {
                                thisAppTypeDeleted = true;
                            }

                            if (thisAppTypeDeleted == false)
                            {
                                bool doAdd = false;
                                String appTypeDirection = appTypeElement.Attributes["direction"].Value;

                                // A device with deviceDirection 1 gets "Both" and "Rx" app types,
                                // a device with 2 gets "Both" and "Tx", and any other value gets
                                // only "Both".
                                doAdd = CheckInsertAppTypeToDevice(appTypeDirection, deviceDirection);

                                if (doAdd)
                                {
                                    XmlElement element = deviceListNode.OwnerDocument.CreateElement("ITEM");
                                    String appTypeIDStr = appTypeElement.GetAttribute("ID");
                                    String audPoppTopologyIDStr = audPoppTopologyID;
                                    // The item always records the app type's own ID, even when a
                                    // reference app type sets its topology ID below.
                                    element.SetAttribute("appTypeID", appTypeIDStr);
                                    // With a reference, the old ID is looked up under the
                                    // referenced app type's ID instead. For example, app type 0x5
                                    // referencing 0x1, with an old item appTypeID=0x1 ID=0xABC,
                                    // becomes ITEM appTypeID=0x5 ReferenceAppType=0x1 ID=0xABC.
                                    if (appTypeElement.Attributes["ReferenceAppType"] != null)
                                    {
                                        appTypeIDStr = appTypeElement.Attributes["ReferenceAppType"].Value;
                                        element.SetAttribute("ReferenceAppType", appTypeIDStr);
                                    }
                                    // Matching is by exact string, and IndexOf returns the first
                                    // old item when several share an appTypeID.
                                    if (existingAudPoppTopologyAppIds.Contains(appTypeIDStr))
                                    {
                                        audPoppTopologyIDStr =
                                            existingAudPoppTopologyIds[existingAudPoppTopologyAppIds.IndexOf(appTypeIDStr)];
                                    }
                                    element.SetAttribute("ID", audPoppTopologyIDStr);
                                    topology.AppendChild(element);
                                }                              
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds every LSM_TOPOLOGY_V2 child of every device from the LSM app type list, keeping
        /// each surviving app type's old ID. Unlike the audio version, no direction filter or
        /// reference applies, so every non-deleted LSM app type is added to every device. The
        /// topology and its device are always flagged as edited, even when nothing changed.
        /// </summary>
        public static void UpdateLsmAppTypesInDevicePropertyXML(XmlNode deviceListNode, XmlNode lsmAppTypesNode)
        {
            foreach (XmlNode device in deviceListNode.ChildNodes)
            {
                foreach (XmlNode topology in device.ChildNodes)
                {
                    if (string.Equals(topology.Name, "LSM_TOPOLOGY_V2"))
                    {
                        // Fixed ID given to LSM app types that had no item in this topology
                        // before.
                        String lsmTopologyID = "0x00012E1B";
                        List<String> existingLsmTopologyAppIds = new List<String>();
                        List<String> existingLsmTopologyIds = new List<String>();
                        // Same snapshot-then-clear pattern as the audio topology, keyed by
                        // lsmAppTypeID; every existing child must have both attributes.
                        while (topology.ChildNodes.Count > 0)
                        {
                            existingLsmTopologyAppIds.Add(topology.FirstChild.Attributes["lsmAppTypeID"].Value);
                            existingLsmTopologyIds.Add(topology.FirstChild.Attributes["ID"].Value);
                            topology.RemoveChild(topology.FirstChild);
                        }
                        for (int i = 0; i < lsmAppTypesNode.ChildNodes.Count; i++)
                        {
                            XmlElement lsmAppTypeElement = (XmlElement)lsmAppTypesNode.ChildNodes[i];
                            bool thisAppTypeDeleted = false;
                            if (lsmAppTypeElement.Attributes["Deleted"] != null &&
                                String.Equals(lsmAppTypeElement.Attributes["Deleted"].Value, "true"))
                            {
                                thisAppTypeDeleted = true;
                            }

                            // Deleted LSM app types are left out, so their items vanish from each
                            // device on the next rebuild.
                            if (thisAppTypeDeleted == false)
                            {
                                 XmlElement element = deviceListNode.OwnerDocument.CreateElement("ITEM");
                                    String appTypeIDStr = lsmAppTypeElement.GetAttribute("ID");
                                    String lsmTopologyIDStr = lsmTopologyID;

                                    element.SetAttribute("lsmAppTypeID", appTypeIDStr);
                                    if (existingLsmTopologyAppIds.Contains(appTypeIDStr))
                                    {
                                        lsmTopologyIDStr =
                                            existingLsmTopologyIds[existingLsmTopologyAppIds.IndexOf(appTypeIDStr)];
                                    }
                                    element.SetAttribute("ID", lsmTopologyIDStr);
                                    topology.AppendChild(element);
                                }
                        }

                        // Setting flags to true as the are already created.
                        ((XmlElement)topology).SetAttribute("Edited", "true");
                        ((XmlElement)topology).SetAttribute("TopEdited", "true");
                        ((XmlElement)topology.ParentNode).SetAttribute("Edited", "true");
                        ((XmlElement)topology.ParentNode).SetAttribute("TopEdited", "true");
                    }
                }
            }
        }

        /// <summary>
        /// Validates the add form, then creates an APPTYPE and a matching AUDSTRM_APP_TOP in the
        /// global XML and pushes the result into the devices, the definitions and the UI. Every
        /// failed check shows a warning and returns before anything is changed.
        /// </summary>
        void configDoneButton_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(configNameTextBox.Text))
            {
                MessageBox.Show("Please enter AppType Name", "Warning", MessageBoxButtons.OK);
                return;
            }
            // CheckForConfigIdTextInput shows its own message on failure, so this branch returns
            // silently.
            if (!CheckForConfigIdTextInput())
                return;
            if (string.IsNullOrEmpty(configIdTextBox.Text))
            {
                MessageBox.Show("Please enter AppType Id", "Warning", MessageBoxButtons.OK);
                return;
            }
            if (configDirectionComboBox.SelectedItem == null)
            {
                MessageBox.Show("Please select AppType Direction", "Warning", MessageBoxButtons.OK);
                return;
            }

            uint newAppTypeId = ConverterUtils.ConvertIDStrToUInt32(configIdTextBox.Text);
            // The ID is unsigned, so this test only rejects zero. The form's default text "0x0" is
            // rejected here unless the user changes it.
            if (newAppTypeId <= 0)
            {
                MessageBox.Show("AppType Id cannot be 0", "Warning", MessageBoxButtons.OK);
                return;
            }
            // Checks against a fixed set of four IDs, given in IdMatchesDefaultAppTypeIds.
            if (IdMatchesDefaultAppTypeIds(newAppTypeId))
            {
                MessageBox.Show("AppType Id cannot be same as one of the default AppType Ids", "Warning", MessageBoxButtons.OK);
                return;
            }
            // Checks only the IDs shown in the list view. App types flagged as deleted are not
            // listed, so their IDs can be reused.
            if (IdMatchesExistingAppTypeIds(newAppTypeId))
            {
                MessageBox.Show("There is already AppType with same AppType Id and cannot create AppType with same AppType Id", "Warning", MessageBoxButtons.OK);
                return;
            }

            // Update the Global Properties
            XmlElement xmlAppTypes = 
                (XmlElement)m_glbPrptyXml.SelectSingleNode("APPTYPES");
            // "Added" marks the element as new in the global XML, next to the "Edited" flag set on
            // its parent further down.
            XmlElement newAppType = 
                m_glbPrptyXml.OwnerDocument.CreateElement("APPTYPE");
            newAppType.SetAttribute("ID", 
                ConverterUtils.ConvertIDUInt32ToStr(newAppTypeId));
            newAppType.SetAttribute("direction", 
                configDirectionComboBox.SelectedItem.ToString());
            newAppType.SetAttribute("name", configNameTextBox.Text);
            newAppType.SetAttribute("Added", "true");

            xmlAppTypes.AppendChild(newAppType);

            XmlElement xmlAudPoppTopology = 
                (XmlElement)m_glbPrptyXml.SelectSingleNode("AUD_STREAM_TOPOLOGY");
            // Every new app type gets a topology entry in AUD_STREAM_TOPOLOGY, so the UI tag
            // always pairs it with a non-null topology element.
            XmlElement newAudPoppTopology = 
                m_glbPrptyXml.OwnerDocument.CreateElement("AUDSTRM_APP_TOP");
            newAudPoppTopology.SetAttribute("appTypeID", 
                ConverterUtils.ConvertIDUInt32ToStr(newAppTypeId));
            newAudPoppTopology.SetAttribute("ID", 
                "0x00010C68");
            // An empty m_referenceAppTypeID means no reference was chosen, and the fixed ID set
            // above stays.
            if (m_referenceAppTypeID != "")
            {
                XmlNode xmlAudPoppTopologyNodes = m_glbPrptyXml.SelectSingleNode("AUD_STREAM_TOPOLOGY");
                // Takes the first topology entry whose appTypeID equals the reference, then copies
                // its ID and tags both new elements with ReferenceAppType. If no entry matches,
                // the fixed ID stays and no reference is recorded.
                foreach (XmlNode topology in xmlAudPoppTopologyNodes)
                {
                    if (m_referenceAppTypeID == topology.Attributes["appTypeID"].Value)
                    {
                        newAudPoppTopology.SetAttribute("ID", topology.Attributes["ID"].Value);
                        newAudPoppTopology.SetAttribute("ReferenceAppType", m_referenceAppTypeID);
                        newAppType.SetAttribute("ReferenceAppType", m_referenceAppTypeID);
                        break;
                    }
                }
            }
            newAudPoppTopology.SetAttribute("Added", "true");
            xmlAudPoppTopology.AppendChild(newAudPoppTopology);

            // Update the UI
            {
                ListViewItem item = new ListViewItem(configNameTextBox.Text);
                // The tag pairs the app type with its topology element; the remove handler and
                // RefreshAudioPOPPTopology both read it back.
                item.Tag = new PoppAppTypeItemTag(newAppType, newAudPoppTopology);
                m_configListView.Items.Add(item);
                // The second column must hold the ID, because the duplicate check and the topology
                // panel both read SubItems[1].
                item.SubItems.Add(ConverterUtils.ConvertIDUInt32ToStr(newAppTypeId));
                item.SubItems.Add(configDirectionComboBox.SelectedItem.ToString());
                // Set the edited flag
                ((XmlElement)newAppType.ParentNode).SetAttribute("Edited", "true");
                ((XmlElement)newAudPoppTopology.ParentNode).SetAttribute("Edited", "true");
                
                // Update the device property XML file
                UpdateAppTypesInDevicePropertyXML(m_devPrptyListXml, xmlAppTypes);

                // Runs after the device XML update and before the panels are redrawn.
                // HideAddAppTypeControls also clears m_referenceAppTypeID, so the next add starts
                // with no reference.
                RefreshAppTypesInPreDefinitions(xmlAppTypes);
                HideAddAppTypeControls();
                RefreshAudioPOPPTopology();
            }
        }

        /// <summary>
        /// Validates the LSM add form, appends an LSMAPPTYPE with the "Added" flag to the global
        /// XML, adds a placeholder item to the template topology, then rebuilds the device
        /// topologies, the definitions and the list view. There is no direction and no default-ID
        /// check here.
        /// </summary>
        void m_buttonAddLsmApptype_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(m_textBoxLsmApptype_Name.Text))
            {
                MessageBox.Show("Please enter LSM AppType Name", "Warning", MessageBoxButtons.OK);
                return;
            }
            // CheckForTextInput shows its own warning on failure.
            if (!CheckForTextInput(m_textBoxLsmApptype_ID.Text))
                return;
            if (string.IsNullOrEmpty(m_textBoxLsmApptype_ID.Text))
            {
                MessageBox.Show("Please enter LSM AppType Id", "Warning", MessageBoxButtons.OK);
                return;
            }
            

            uint newAppTypeId = ConverterUtils.ConvertIDStrToUInt32(m_textBoxLsmApptype_ID.Text);
            if (newAppTypeId <= 0)
            {
                MessageBox.Show("LSM AppType Id cannot be 0", "Warning", MessageBoxButtons.OK);
                return;
            }
            
            // Like the audio check, only listed (non-deleted) LSM app types are compared.
            if (IdMatchesExistingLsmAppTypeIds(newAppTypeId))
            {
                MessageBox.Show("There is already LSM AppType with same AppType Id and cannot create AppType with same AppType Id", "Warning", MessageBoxButtons.OK);
                return;
            }

            // Update the Global Properties
            XmlElement xmlLsmAppTypes =
                (XmlElement)m_glbPrptyXml.SelectSingleNode("LSMAPPTYPES");
            XmlElement newLsmAppType =
                m_glbPrptyXml.OwnerDocument.CreateElement("LSMAPPTYPE");
            newLsmAppType.SetAttribute("ID",
                ConverterUtils.ConvertIDUInt32ToStr(newAppTypeId));
            newLsmAppType.SetAttribute("name", m_textBoxLsmApptype_Name.Text);
            newLsmAppType.SetAttribute("Added", "true");

            xmlLsmAppTypes.AppendChild(newLsmAppType);

            // The placeholder goes into the template XML, not into the devices; the devices get
            // their items from UpdateLsmAppTypesInDevicePropertyXML below.
            XmlNode xmlLsmTopology = m_devPrptyListXmlTemplat.SelectSingleNode("LSM_TOPOLOGY_V2");
            if (xmlLsmTopology != null)
            {
                XmlElement newLsmTopology = xmlLsmTopology.OwnerDocument.CreateElement("ITEM");
                newLsmTopology.SetAttribute("lsmAppTypeID", ConverterUtils.ConvertIDUInt32ToStr(newAppTypeId));
                // The placeholder's ID is left empty. In the device lists the new LSM app type has
                // no old item, so it gets the fixed LSM topology ID.
                newLsmTopology.SetAttribute("ID", "");
                xmlLsmTopology.AppendChild(newLsmTopology);
            }

            // Update the UI
            {
                ListViewItem item = new ListViewItem(m_textBoxLsmApptype_Name.Text);
                // Unlike the audio list, the tag is the XML element itself, and the remove handler
                // casts it straight to XmlElement.
                item.Tag = newLsmAppType;
                m_listView_LsmApptype.Items.Add(item);
                item.SubItems.Add(ConverterUtils.ConvertIDUInt32ToStr(newAppTypeId));
                // Set the edited flag
                ((XmlElement)newLsmAppType.ParentNode).SetAttribute("Edited", "true");

                // Update the device property XML file
                UpdateLsmAppTypesInDevicePropertyXML(m_devPrptyListXml, xmlLsmAppTypes);
                RefreshLsmAppTypesInPreDefinitions(xmlLsmAppTypes);
            }
        }

        /// <summary>
        /// Removes the selected LSM app types after confirmation. Each one is flagged as deleted in
        /// the global XML, its template item is removed, and its list row is deleted. Devices and
        /// definitions are then rebuilt once for the whole batch.
        /// </summary>
        void m_buttonRemoveLsmApptype_Click(object sender, EventArgs e)
        {
            if (m_listView_LsmApptype.SelectedItems.Count > 0)
            {
                // Refuses to remove every row, so at least one LSM app type is always left in the
                // list.
                if (m_listView_LsmApptype.SelectedItems.Count >= m_listView_LsmApptype.Items.Count)
                {
                    MessageBox.Show("At least one LSM Apptype must exist.", "Warning", MessageBoxButtons.OK);
                    return;
                }
                DialogResult res = DialogResult.No;
                if (m_listView_LsmApptype.SelectedItems.Count > 1)
                {
                    res = MessageBox.Show("Confirm to remove all selected LSM AppTypes?",
                        "Confirm", MessageBoxButtons.YesNo);
                }
                else
                {
                    res = MessageBox.Show(@"Confirm to remove """
                        + m_listView_LsmApptype.SelectedItems[0].Text
                        + @""" AppType?",
                        "Confirm", MessageBoxButtons.YesNo);
                }
                if (res == DialogResult.Yes)
                {
                    // Each pass removes a row, which shrinks the selection, so SelectedItems[0] is
                    // always the next row still to process. count only controls how many passes
                    // run.
                    for (int count = m_listView_LsmApptype.SelectedItems.Count;
                        count > 0; count--)
                    {
                        XmlElement lssApptypeElement = (XmlElement)m_listView_LsmApptype.SelectedItems[0].Tag;
                        // The element stays in the XML with Deleted="true", and every rebuild then
                        // skips it.
                        if (lssApptypeElement != null &&
                            LsmAppTypeExistsInGlobalProperties(lssApptypeElement))
                        {
                            // Remove from the global properties by setting the Deleted flag
                            lssApptypeElement.SetAttribute("Deleted", "true");
                            // Set the flags that this has been edited
                            lssApptypeElement.SetAttribute("TopEdited", "true");
                            ((XmlElement)lssApptypeElement.ParentNode).SetAttribute("Edited", "true");
                            ((XmlElement)lssApptypeElement.ParentNode).SetAttribute("TopEdited", "true");
                        }

                        XmlNode xmlLsmTopology = m_devPrptyListXmlTemplat.SelectSingleNode("LSM_TOPOLOGY_V2");
                        if (xmlLsmTopology != null)
                        {
                            // Finds the template item by an XPath equality on lsmAppTypeID, so
                            // only an item whose attribute text matches the ID exactly is removed.
                            XmlNode xmlLsmTopologyNode = xmlLsmTopology.SelectSingleNode("ITEM[@lsmAppTypeID='" + lssApptypeElement.Attributes["ID"].Value + "']");
                            if (xmlLsmTopologyNode != null)
                            {
                                // Remove the node from global custom properties
                                xmlLsmTopology.RemoveChild(xmlLsmTopologyNode);
                            }
                        }

                        // Remove from the UI.
                        m_listView_LsmApptype.Items.RemoveAt(
                            m_listView_LsmApptype.SelectedItems[0].Index);

                    }

                    // Update the Device Class property XML file
                    XmlNode xmlLsmAppTypes = m_glbPrptyXml.SelectSingleNode("LSMAPPTYPES");
                    // The rebuild reads the Deleted flags just set, so the removed LSM app types
                    // drop out of every device topology.
                    UpdateLsmAppTypesInDevicePropertyXML(m_devPrptyListXml, xmlLsmAppTypes);
                    RefreshLsmAppTypesInPreDefinitions(xmlLsmAppTypes);

                }
            }
        }

        void RefreshAppTypesInPreDefinitions(XmlNode newAppTypesNode)
        {
            //clear the property xml definition nodes
            foreach (XmlNode deviceDefinition in m_devDsgnrDefXml.ChildNodes)
            {
                XmlNode xmlAppTypes = GetApplicationTypeElement(deviceDefinition.SelectSingleNode("DEFINITIONS"));

                // Empties the index list completely before refilling it, so old entries never pile
                // up.
                while (xmlAppTypes.FirstChild != null)
                {
                    xmlAppTypes.RemoveChild(xmlAppTypes.FirstChild);
                }

                // index is the position in APPTYPES, and deleted entries still count. With three
                // app types where the second is deleted, the nodes get index 0 and 2, so gaps are
                // expected.
                for (int i = 0; i < newAppTypesNode.ChildNodes.Count; i++)
                {
                    XmlElement appTypeElement = (XmlElement)newAppTypesNode.ChildNodes[i];
                    bool thisAppTypeDeleted = false;
                    if(appTypeElement.Attributes["Deleted"] != null &&
                        String.Equals(appTypeElement.Attributes["Deleted"].Value, "true"))
                    {
                        thisAppTypeDeleted = true;
                    }
                    if (thisAppTypeDeleted == false)
                    {
                        XmlElement element = m_devDsgnrDefXml.OwnerDocument.CreateElement("Index_Node"); 

                        // Copies every attribute, flags such as Added or ReferenceAppType
                        // included, then sets index last so it overrides any copied index
                        // attribute.
                        foreach (XmlAttribute attr in appTypeElement.Attributes)
                        {
                            element.SetAttribute(attr.Name, attr.Value);
                        }
                        element.SetAttribute("index", i.ToString());
                        xmlAppTypes.AppendChild(element);
                    }
                }
            }
        }

        /// <summary>
        /// Same refill as RefreshAppTypesInPreDefinitions, for the LSMApplicationType index list,
        /// with the same gaps in index where entries are deleted.
        /// </summary>
        void RefreshLsmAppTypesInPreDefinitions(XmlNode newLsmAppTypesNode)
        {
            //clear the property xml definition nodes
            foreach (XmlNode deviceDefinition in m_devDsgnrDefXml.ChildNodes)
            {
                XmlNode xmlLsmAppTypes = GetLsmApplicationTypeElement(deviceDefinition.SelectSingleNode("DEFINITIONS"));

                while (xmlLsmAppTypes.FirstChild != null)
                {
                    xmlLsmAppTypes.RemoveChild(xmlLsmAppTypes.FirstChild);
                }

                for (int i = 0; i < newLsmAppTypesNode.ChildNodes.Count; i++)
                {
                    XmlElement lsmAppTypeElement = (XmlElement)newLsmAppTypesNode.ChildNodes[i];
                    bool thisAppTypeDeleted = false;
                    if (lsmAppTypeElement.Attributes["Deleted"] != null &&
                        String.Equals(lsmAppTypeElement.Attributes["Deleted"].Value, "true"))
                    {
                        thisAppTypeDeleted = true;
                    }
                    if (thisAppTypeDeleted == false)
                    {
                        XmlElement indexNode = m_devDsgnrDefXml.OwnerDocument.CreateElement("Index_Node");

                        // Copies only ID, name and direction rather than every attribute.
                        // GetAttribute gives an empty string for a missing attribute, so an LSM
                        // app type without direction gets direction="".
                        indexNode.SetAttribute("ID", lsmAppTypeElement.GetAttribute("ID"));
                        indexNode.SetAttribute("index", i.ToString());
                        indexNode.SetAttribute("direction", lsmAppTypeElement.GetAttribute("direction"));
                        indexNode.SetAttribute("name", lsmAppTypeElement.GetAttribute("name"));
                        xmlLsmAppTypes.AppendChild(indexNode);
                    }
                }
            }
        }

        /// <summary>
        /// Path relative to the given DEFINITIONS node; SelectSingleNode returns null when nothing
        /// matches.
        /// </summary>
        XmlNode GetApplicationTypeElement(XmlNode xmlDefs)
        {
            XmlNode applicationType = xmlDefs.SelectSingleNode("INDEX_LIST/INDEX[@name='ApplicationType']");

            return applicationType;
        }

        XmlNode GetLsmApplicationTypeElement(XmlNode xmlDefs)
        {
            XmlNode lsmApplicationType = xmlDefs.SelectSingleNode("INDEX_LIST/INDEX[@name='LSMApplicationType']");

            return lsmApplicationType;
        }

        /// <summary>
        /// True only for these four fixed values; configDoneButton_Click uses it to block their
        /// reuse.
        /// </summary>
        bool IdMatchesDefaultAppTypeIds(uint id)
        {
            switch (id)
            {
                case 0x00011130:
                case 0x00011132:
                case 0x00011131:
                case 0x00011133:

                    return true;
            }
            return false;
        }

        /// <summary>
        /// Compares numerically against the ID column of each listed app type, and stops at the
        /// first match.
        /// </summary>
        bool IdMatchesExistingAppTypeIds(uint id)
        {
            bool match = false;
            foreach (ListViewItem item in m_configListView.Items)
            {
                if (ConverterUtils.ConvertIDStrToUInt32(item.SubItems[1].Text) == id)
                {
                    match = true;
                    break;
                }
            }
            return match;
        }

        bool IdMatchesExistingLsmAppTypeIds(uint id)
        {
            bool match = false;
            foreach (ListViewItem item in m_listView_LsmApptype.Items)
            {
                if (ConverterUtils.ConvertIDStrToUInt32(item.SubItems[1].Text) == id)
                {
                    match = true;
                    break;
                }
            }
            return match;
        }

        /// <summary>
        /// Removes the selected audio app types after confirmation. Both the app type and its
        /// topology element are flagged as deleted and lose their reference attributes. Devices,
        /// definitions and the topology panel are then rebuilt once for the whole batch.
        /// </summary>
        void configRemoveButton_Click(object sender, EventArgs e)
        {
            if (m_configListView.SelectedItems.Count > 0)
            {
                // Refuses to remove every row, so at least one app type is always left in the
                // list.
                if (m_configListView.SelectedItems.Count >= m_configListView.Items.Count)
                {
                    MessageBox.Show("At least one Apptype must exist.", "Warning", MessageBoxButtons.OK);
                    return;
                }
                DialogResult res = DialogResult.No;
                if (m_configListView.SelectedItems.Count > 1)
                {
                    res = MessageBox.Show("Confirm to remove all selected AppTypes?",
                        "Confirm", MessageBoxButtons.YesNo);
                }
                else
                {
                    res = MessageBox.Show(@"Confirm to remove """
                        + m_configListView.SelectedItems[0].Text
                        + @""" AppType?",
                        "Confirm", MessageBoxButtons.YesNo);
                }
                if (res == DialogResult.Yes)
                {
                    // As in the LSM handler, SelectedItems[0] is always the next row because each
                    // pass removes one row.
                    for (int count = m_configListView.SelectedItems.Count;
                        count > 0; count--)
                    {
                        XmlElement appTypeElement =
                            ((PoppAppTypeItemTag)m_configListView.SelectedItems[0].Tag).AppType;
                        // Only an element whose ID is present in APPTYPES is flagged; the ID
                        // comparison is by exact string.
                        if (appTypeElement != null &&
                            AppTypeExistsInGlobalProperties(appTypeElement))
                        {
                            // Remove from the global properties by setting the Deleted flag
                            appTypeElement.SetAttribute("Deleted", "true");
                            // Reference attributes are dropped so a deleted entry no longer points
                            // at another app type.
                            if (appTypeElement.HasAttribute("ReferenceAppType"))
                            {
                                appTypeElement.RemoveAttribute("ReferenceAppType");
                            }
                            if (appTypeElement.HasAttribute("ReferenceAppTypeCorrection"))
                            {
                                appTypeElement.RemoveAttribute("ReferenceAppTypeCorrection");
                            }
                            // Set the flags that this has been edited
                            ((XmlElement)appTypeElement.ParentNode).
                                SetAttribute("Edited", "true");
                        }

                        // The topology element is flagged whenever it exists, with no check
                        // against the global XML; an app type loaded without a topology has a null
                        // Popp and skips this.
                        XmlElement poppElement =
                            ((PoppAppTypeItemTag)m_configListView.SelectedItems[0].Tag).Popp;
                        if (poppElement != null)
                        {
                            // Remove from the global properties by setting the Deleted flag
                            poppElement.SetAttribute("Deleted", "true");
                            if (poppElement.HasAttribute("ReferenceAppType"))
                            {
                                poppElement.RemoveAttribute("ReferenceAppType");
                            }
                            if (poppElement.HasAttribute("ReferenceAppTypeCorrection"))
                            {
                                poppElement.RemoveAttribute("ReferenceAppTypeCorrection");
                            }
                            // Set the flags that this has been edited
                            ((XmlElement)poppElement.ParentNode).
                                SetAttribute("Edited", "true");
                        }

                        // Remove from the UI.
                        m_configListView.Items.RemoveAt(
                            m_configListView.SelectedItems[0].Index);

                    }

                    // Update the Device Class property XML file
                    XmlNode xmlAppTypes = m_glbPrptyXml.SelectSingleNode("APPTYPES");
                    // Rebuilding after the loop applies the whole batch in one pass over every
                    // device.
                    UpdateAppTypesInDevicePropertyXML(m_devPrptyListXml, xmlAppTypes);
                    RefreshAppTypesInPreDefinitions(xmlAppTypes);
                    RefreshAudioPOPPTopology();
                }
            }
        }

        /// <summary>
        /// Linear search of APPTYPES by exact ID string. Deleted entries still count as existing,
        /// because they stay in the tree.
        /// </summary>
        bool AppTypeExistsInGlobalProperties(XmlElement element)
        {
            XmlElement parentElement = (XmlElement)m_glbPrptyXml.SelectSingleNode("APPTYPES");
            for (int i = 0; i < parentElement.ChildNodes.Count; i++)
            {
                XmlElement existingElements = (XmlElement)parentElement.ChildNodes[i];
                // Every APPTYPES child must be an element with an ID attribute, and the given
                // element must have one too.
                if (String.Equals(element.Attributes["ID"].Value, existingElements.Attributes["ID"].Value))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same search as AppTypeExistsInGlobalProperties, over LSMAPPTYPES.
        /// </summary>
        bool LsmAppTypeExistsInGlobalProperties(XmlElement element)
        {
            XmlElement parentElement = (XmlElement)m_glbPrptyXml.SelectSingleNode("LSMAPPTYPES");
            for (int i = 0; i < parentElement.ChildNodes.Count; i++)
            {
                XmlElement existingElements = (XmlElement)parentElement.ChildNodes[i];
                if (String.Equals(element.Attributes["ID"].Value, existingElements.Attributes["ID"].Value))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks the ID as soon as the box loses focus; a bad value shows a warning, and the Done
        /// handler checks it again.
        /// </summary>
        void configIdTextBox_LostFocus(object sender, EventArgs e)
        {
            CheckForConfigIdTextInput();
        }

        bool CheckForConfigIdTextInput()
        {
            return (CheckForTextInput(configIdTextBox.Text));
        }

        /// <summary>
        /// Returns true when Utils.CheckBaseTypeValue accepts the text as a uint32 between 0 and
        /// 4294967295. Any exception it throws becomes a warning carrying the exception's message,
        /// and the method returns false. The normalised newValue it produces is discarded.
        /// </summary>
        bool CheckForTextInput(String text)
        {
            String newValue = "";
            String minValue = UInt32.MinValue.ToString();
            String maxValue = UInt32.MaxValue.ToString();
            bool ret = false;
            try
            {
                Utils.CheckBaseTypeValue("uint32", text, ref newValue, "", minValue, maxValue);
                ret = true;
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message + ". Please enter the correctly formatted number as ID.",
                    "Warning", MessageBoxButtons.OK);
            }
            return ret;
        }

        /// <summary>
        /// Resets the add form each time it is shown: empty name, ID "0x0", direction "Both".
        /// </summary>
        void InitializeConfigTabControls()
        {
            configNameTextBox.Text = "";
            configIdTextBox.Text = "0x0";
            configDirectionComboBox.Text = "Both";
            if (configReferenceComboBox.Items.Count != 0)
            {
                // Index 0 is the "no reference" choice in
                // configReferenceComboBox_SelectedIndexChanged, so each new form starts without a
                // reference.
                configReferenceComboBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Switches the panel into add mode: the form is reset, Add and Remove are hidden, and the
        /// input fields with Done and Cancel are shown.
        /// </summary>
        void ShowAddAppTypeControls()
        {
            InitializeConfigTabControls();
            configAddButton.Hide();
            configRemoveButton.Hide();
            configCancelButton.Show();
            configDoneButton.Show();
            configNameLabel.Show();
            configNameTextBox.Show();
            configIdLabel.Show();
            configIdTextBox.Show();
            configDirectionLabel.Show();
            configDirectionComboBox.Show();
            configReferenceLabel.Show();
            configReferenceComboBox.Show();

            configNameTextBox.Focus();
        }

        /// <summary>
        /// Switches back to list mode, the reverse of ShowAddAppTypeControls.
        /// </summary>
        void HideAddAppTypeControls()
        {
            configAddButton.Show();
            configRemoveButton.Show();
            configCancelButton.Hide();
            configDoneButton.Hide();
            configNameLabel.Hide();
            configNameTextBox.Hide();
            configIdLabel.Hide();
            configIdTextBox.Hide();
            configDirectionLabel.Hide();
            configDirectionComboBox.Hide();
            configReferenceLabel.Hide();
            configReferenceComboBox.Hide();
            // Clearing this here keeps a reference picked for one add from carrying over to the
            // next.
            m_referenceAppTypeID = "";
        }

        void HideAppTypeGroupBox()
        {
            configAppTypeGroupBox.Hide();
        }

        /// <summary>
        /// Rebuilds the audio app type list from the non-deleted APPTYPES entries, in XML order.
        /// Each row's tag pairs the element with its AUDSTRM_APP_TOP entry.
        /// </summary>
        void InitializeConfigListView()
        {
            m_configListView.Items.Clear();
            XmlElement parentElement = (XmlElement)m_glbPrptyXml.SelectSingleNode("APPTYPES");
            for (int i = 0; i < parentElement.ChildNodes.Count; i++)
            {
                XmlElement element = (XmlElement)parentElement.ChildNodes[i];
                bool thisAppTypeDeleted = false;
                if(element.Attributes["Deleted"] != null &&
                    String.Equals(element.Attributes["Deleted"].Value, "true"))
                {
                    thisAppTypeDeleted = true;
                }
                if (thisAppTypeDeleted == false)
                {
                    String appTypeId = element.GetAttribute("ID");
                    // Looks up the topology entry whose appTypeID equals this app type's ID. If
                    // none exists the result is null, and RefreshAudioPOPPTopology then shows an
                    // empty ID and no combo box for that row.
                    XmlElement audPoppTopology = 
                        (XmlElement)m_glbPrptyXml.SelectSingleNode(
                        obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils.GetXmlPath(
                            "AUD_STREAM_TOPOLOGY/AUDSTRM_APP_TOP",
                            "appTypeID",
                            element.Attributes["ID"].Value));
                    
                    // Columns are name, ID and direction; SubItems[1] is the ID that the duplicate
                    // check and the topology panel rely on.
                    ListViewItem item = new ListViewItem(element.Attributes["name"].Value);
                    m_configListView.Items.Add(item);
                    item.Tag = new PoppAppTypeItemTag(element, audPoppTopology);
                    item.SubItems.Add(element.Attributes["ID"].Value);
                    item.SubItems.Add(element.Attributes["direction"].Value);
                }
            }
        }

        /// <summary>
        /// Rebuilds the LSM list from the non-deleted LSMAPPTYPES entries, with name and ID
        /// columns.
        /// </summary>
        void InitializeLsmAppTypesListView()
        {
            m_listView_LsmApptype.Items.Clear();
            XmlElement parentElement = (XmlElement)m_glbPrptyXml.SelectSingleNode("LSMAPPTYPES");
            for (int i = 0; i < parentElement.ChildNodes.Count; i++)
            {
                XmlElement element = (XmlElement)parentElement.ChildNodes[i];
                bool thisAppTypeDeleted = false;
                if (element.Attributes["Deleted"] != null &&
                    String.Equals(element.Attributes["Deleted"].Value, "true"))
                {
                    thisAppTypeDeleted = true;
                }
                if (thisAppTypeDeleted == false)
                {
                    String appTypeId = element.GetAttribute("ID");
                    ListViewItem item = new ListViewItem(element.Attributes["name"].Value);
                    m_listView_LsmApptype.Items.Add(item);
                    // The tag is the bare element, which m_buttonRemoveLsmApptype_Click relies on
                    // when it casts.
                    item.Tag = element;
                    item.SubItems.Add(element.Attributes["ID"].Value);
                }
            }
        }

        /// <summary>
        /// The list must be filled first, because RefreshAudioPOPPTopology builds its rows from the
        /// list view.
        /// </summary>
        void InitializeAudioPOPPTopology()
        {
            InitializeConfigListView();
            RefreshAudioPOPPTopology();
        }

        /// <summary>
        /// Redraws the topology panels from the current list view, one row per item, 25 pixels
        /// apart. A row has a name label, an ID label and a label for the selected topology ID,
        /// plus a combo box when the item has a topology element. Labels sit 5 pixels lower than
        /// the combo box in the same row.
        /// </summary>
        void RefreshAudioPOPPTopology()
        {            
            int currentPanelY = 0;
            topologyAppTypeNamePanel.Controls.Clear();
            topologyAppTypeIdPanel.Controls.Clear();
            topologyComboBoxPanel.Controls.Clear();
            topologyComboBoxSelectedIdPanel.Controls.Clear();

            // The combo box list is created on first use and emptied on every later call, so it
            // only holds the controls of the current rows.
            if (m_audPoppTopologyCmbBoxList == null)
            {
                m_audPoppTopologyCmbBoxList = new List<AudioPoppTopologyCombobox>();
            }
            m_audPoppTopologyCmbBoxList.Clear();

            // Rows follow list view order. The third row, for example, is placed at y=50, with its
            // labels at y=55.
            foreach (ListViewItem item in m_configListView.Items)
            {
                String audioPoppName = item.Text;
                String audioPoppID = item.SubItems[1].Text;

                Label audioPoppNameLabel = new Label()
                {
                    Text = audioPoppName,
                    Location = new System.Drawing.Point(0, (currentPanelY + 5)),
                    Width = 200
                };
                topologyAppTypeNamePanel.Controls.Add(audioPoppNameLabel);

                Label audioPoppIdLabel = new Label()
                {
                    Text = audioPoppID,
                    Location = new System.Drawing.Point(0, (currentPanelY + 5)),
                    Width = 150
                };
                topologyAppTypeIdPanel.Controls.Add(audioPoppIdLabel);

                PoppAppTypeItemTag itemTag = (PoppAppTypeItemTag)item.Tag;
                // An item with no matching topology node shows an empty ID.
                Label audPoppSelTopology =
                    new Label()
                    {
                        Text = itemTag.Popp != null
                            ? itemTag.Popp.Attributes["ID"].Value : "",
                        Location = new System.Drawing.Point(0, (currentPanelY + 5)),  // To Fix the Vertical Alignment
                        Width = 150
                    };
                topologyComboBoxSelectedIdPanel.Controls.Add(audPoppSelTopology);
                // Such an item has no topology to pick, so its row gets no combo box.
                if (itemTag.Popp == null)
                {
                    // The row still takes its 25 pixels, so later rows keep the same spacing.
                    currentPanelY += 25;
                    continue;
                }
                // The combo box gets the item's tag and the label for the selected ID.
                AudioPoppTopologyCombobox audPoppTopCmbBox =
                    new AudioPoppTopologyCombobox(itemTag, audPoppSelTopology);
                audPoppTopCmbBox.Location = new System.Drawing.Point(0, currentPanelY);
                audPoppTopCmbBox.Size = new System.Drawing.Size(200, this.Height);
                SetupPoppTopologyCombobox(item, audioPoppID, audPoppTopCmbBox);
                // Initialized is set only after SetupPoppTopologyCombobox has filled the box.
                audPoppTopCmbBox.Initialized = true;
                audPoppTopCmbBox.DropDownStyle = ComboBoxStyle.DropDownList;
                audPoppTopCmbBox.Name = audioPoppName;
                topologyComboBoxPanel.Controls.Add(audPoppTopCmbBox);
                m_audPoppTopologyCmbBoxList.Add(audPoppTopCmbBox);

                // Increment 25 each time
                currentPanelY += 25;
            }
        }

        /// <summary>
        /// Maps an app type name to its ID by scanning APPTYPES, deleted entries included, and
        /// returns the first match. An empty name, or a name not found, returns an empty string.
        /// </summary>
        String GetAppTypeID(String appTypeStr)
        {
            String appTypeId = "";
            if (appTypeStr != "")
            {
                XmlNode xmlAppTypes = m_glbPrptyXml.SelectSingleNode("APPTYPES");
                foreach (XmlNode appType in xmlAppTypes)
                {
                    if (appTypeStr == (appType.Attributes["name"].Value))
                    {
                        appTypeId = appType.Attributes["ID"].Value;
                        break;
                    }
                }
            }
            return appTypeId;
        }

        void configReferenceComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 stands for no reference. Any other choice is resolved by its displayed name
            // through GetAppTypeID, so two app types with the same name resolve to the first one.
            if (configReferenceComboBox.SelectedIndex == 0)
            {
                m_referenceAppTypeID = "";
            }
            else
            {
                m_referenceAppTypeID = GetAppTypeID(configReferenceComboBox.Text);
            }
        }
    }
}
