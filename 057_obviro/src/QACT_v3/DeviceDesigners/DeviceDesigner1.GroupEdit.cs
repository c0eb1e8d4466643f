/*
 * Handles the group edit button for the selected device by reading the device's property XML (held
 * in the tree node's Tag) into a TDMConfiguration, showing the TDM_Configuration dialog with it,
 * and on OK writing the edited values back into the same XML. The option tables for alignment,
 * channel count, bit width and group ids travel to the dialog inside the config object, and the
 * read phase also uses the channel, bit width and group id tables to translate stored text. The
 * global property XML supplies the shared group entries that are cloned into the device. The
 * device definition XML supplies a fresh slot config when TDM is switched on. m_tdmVersion picks
 * between writing 8 offsets with minor_version 0x01 and 32 offsets with 0x02, and changed nodes
 * are marked with Edited="true".
 */
using System;
using System.Windows.Forms;
using System.Xml;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace QACT_v3.DeviceDesigners
{
    public partial class DeviceDesigner1 : BaseDeviceDesigner
    {
        #region Template Overrides

        /// <summary>
        /// Runs in two phases around a modal dialog: the read phase fills _tdmconfig from the
        /// device XML, and only a DialogResult.OK lets the write phase change the XML, so Cancel
        /// leaves the document as it was. Both phases look for TDM_SLOT_CONFIG first and fall back
        /// to TDM_SLOT_CONFIG_V2, so a device carrying both is always handled through the first
        /// name.
        /// </summary>
        private void GroupEditBttn_Click(System.Object sender, System.EventArgs e)
        {
            // A new config object is built on every click, so fields not found in the XML keep
            // whatever TDMConfiguration starts with and reach the dialog that way.
            TDMConfiguration _tdmconfig = new TDMConfiguration();
            // The selected tree node's Tag must hold the device's property XmlNode, since every
            // read and write below goes through this node.
            XmlNode _curdevptyxml = (System.Xml.XmlNode)m_curDevTreeNode.Tag;
            // The option tables are handed to the dialog through the config object; they are set
            // before the early return, but that object is dropped if the handler stops there.
            _tdmconfig.DataAlignIDList = m_tdmSlotdataaligntype;
            _tdmconfig.noOFchannelsList = m_tdmSlotNoOfChannels;
            _tdmconfig.bitwidthList = m_tdmSlotBitWidths;
            _tdmconfig.GroupIDsList = m_grpDevConfigIDs;
            // Without the global property XML the handler stops here, before any dialog is shown
            // and before the XML is touched.
            if (m_glbPrptyXml == null)
            {
                return;
            }
            // The global group list is kept in a field because the write phase reads that field
            // again to find the group entry chosen in the dialog. When the list is missing, the
            // whole read phase is skipped and the dialog still opens with the unfilled config.
            m_glbGrpDevConfigListNode = m_glbPrptyXml.SelectSingleNode("GROUP_TDM_DEVICE_CONFIG_LIST") ;
            if (m_glbGrpDevConfigListNode != null)
            {
                // The device-level group node links the device to one entry of the global list
                // through its group_ID attribute.
                XmlNode _groupdevconfignode = _curdevptyxml.SelectSingleNode("GROUP_TDM_DEVICE_CONFIG") ;
                if (_groupdevconfignode != null)
                {
                    // The group_ID attribute must exist on the node; an empty value leaves
                    // GroupdevID unset, while any other text is used as a key into
                    // m_grpDevConfigIDs and the mapped value becomes the dialog's starting group.
                    if (_groupdevconfignode.Attributes.GetNamedItem("group_ID").Value != "")
                    {
                        _tdmconfig.GroupdevID = m_grpDevConfigIDs[_groupdevconfignode.Attributes.GetNamedItem("group_ID").Value];
                    }
                }
                else
                {
                    // A device without a group node shows the group checkbox cleared; nothing in
                    // this handler sets it back to checked.
                    isGrpDevChckBx.Checked = false;
                }
                // The plain name is tried before the _V2 name, the same order used by the write
                // phase and by the definition lookup, so all three agree on which node counts as
                // the slot config.
                XmlNode _tdmconfignode = _curdevptyxml.SelectSingleNode("TDM_SLOT_CONFIG");
                if (_tdmconfignode == null)
                {
                    _tdmconfignode = _curdevptyxml.SelectSingleNode("TDM_SLOT_CONFIG_V2");
                }
                if (_tdmconfignode != null)
                {
                    // istdm tells the dialog that the device currently has a slot config; after OK
                    // the write phase reads it back to choose between removing the node and
                    // filling it.
                    _tdmconfig.istdm = true;
                    // Each child is expected to carry both name and value attributes; names not
                    // listed in the switch, such as minor_version, are passed over without effect.
                    foreach (XmlNode _tdmslotnode in _tdmconfignode.ChildNodes)
                    {
                        string _strnode = _tdmslotnode.Attributes["name"].Value ;
                        switch (_strnode)
                        {
                            case "slot_mapping":
                                string _tdmslotmapping = _tdmslotnode.Attributes["value"].Value ;
                                break;
                            case "slot_bit_width":
                                string _tdmslotbitwidth = _tdmslotnode.Attributes["value"].Value;
                                // The stored bit width text is used as a key into
                                // m_tdmSlotBitWidths, and the mapped entry, not the raw text, goes
                                // into the config.
                                _tdmconfig.bitwidth = m_tdmSlotBitWidths [_tdmslotbitwidth];
                                break;
                            case "slot_num_channel":
                                string _tdmslotchannelnum = _tdmslotnode.Attributes["value"].Value;
                                // Same pattern as the bit width: the stored channel count text is
                                // a key into m_tdmSlotNoOfChannels and the mapped entry is kept.
                                _tdmconfig.numberofChannels = m_tdmSlotNoOfChannels[_tdmslotchannelnum];
                                break;
                            case "data_align_type":
                                string _tdmslotdataaligntype = _tdmslotnode.Attributes["value"].Value;
                                // Alignment is not looked up in m_tdmSlotdataaligntype but
                                // converted straight from its text with ConvertStringToI32.
                                _tdmconfig.dataalignType = ConverterUtils.ConvertStringToI32(_tdmslotdataaligntype);
                                break;
                            case "offset_0":
                                string _tdmslotoffset = _tdmslotnode.Attributes["value"].Value;
                                // Each offset_N value is inserted at position N, and Insert shifts
                                // any values already at or after that position; with an empty list
                                // and items arriving as offset_0, offset_1, and so on, value N
                                // lands at index N, which is the index the write phase reads.
                                _tdmconfig.offsetvalues.Insert(0, _tdmslotoffset);
                                break;
                            case "offset_1":
                                _tdmslotoffset = _tdmslotnode.Attributes["value"].Value;
                                _tdmconfig.offsetvalues.Insert(1, _tdmslotoffset);
                                break;
                            case "offset_2":
                                _tdmslotoffset = _tdmslotnode.Attributes["value"].Value;
                                _tdmconfig.offsetvalues.Insert(2, _tdmslotoffset);
                                break;
                            case "offset_3":
                                _tdmslotoffset = _tdmslotnode.Attributes["value"].Value;
                                _tdmconfig.offsetvalues.Insert(3, _tdmslotoffset);
                                break;
                            case "offset_4":
                                _tdmslotoffset = _tdmslotnode.Attributes["value"].Value;
                                _tdmconfig.offsetvalues.Insert(4, _tdmslotoffset);
                                break;
                            case "offset_5":
                                _tdmslotoffset = _tdmslotnode.Attributes["value"].Value;
                                _tdmconfig.offsetvalues.Insert(5, _tdmslotoffset);
                                break;
                            case "offset_6":
                                _tdmslotoffset = _tdmslotnode.Attributes["value"].Value;
                                _tdmconfig.offsetvalues.Insert(6, _tdmslotoffset);
                                break;
                            case "offset_7":
                                _tdmslotoffset = _tdmslotnode.Attributes["value"].Value;
                                _tdmconfig.offsetvalues.Insert(7, _tdmslotoffset);
                                break;
                            case "offset_8":
                                _tdmslotoffset = _tdmslotnode.Attributes["value"].Value;
                                // Offsets 8 to 31 are read whenever they are present, whatever
                                // m_tdmVersion is, but the write phase only writes them back when
                                // m_tdmVersion is 2.
                                _tdmconfig.offsetvalues.Insert(8, _tdmslotoffset);
                                break;
                            case "offset_9":
                                _tdmslotoffset = _tdmslotnode.Attributes["value"].Value;
                                _tdmconfig.offsetvalues.Insert(9, _tdmslotoffset);
                                break;
                            case "offset_10":
                                _tdmslotoffset = _tdmslotnode.Attributes["value"].Value;
                                _tdmconfig.offsetvalues.Insert(10, _tdmslotoffset);
                                break;
                            case "offset_11":
                                _tdmslotoffset = _tdmslotnode.Attributes["value"].Value;
                                _tdmconfig.offsetvalues.Insert(11, _tdmslotoffset);
                                break;
                            case "offset_12":
                                _tdmslotoffset = _tdmslotnode.Attributes["value"].Value;
                                _tdmconfig.offsetvalues.Insert(12, _tdmslotoffset);
                                break;
                            case "offset_13":
                                _tdmslotoffset = _tdmslotnode.Attributes["value"].Value;
                                _tdmconfig.offsetvalues.Insert(13, _tdmslotoffset);
                                break;
                            case "offset_14":
                                _tdmslotoffset = _tdmslotnode.Attributes["value"].Value;
                                _tdmconfig.offsetvalues.Insert(14, _tdmslotoffset);
                                break;
                            case "offset_15":
                                _tdmslotoffset = _tdmslotnode.Attributes["value"].Value;
                                _tdmconfig.offsetvalues.Insert(15, _tdmslotoffset);
                                break;
                            case "offset_16":
                                _tdmslotoffset = _tdmslotnode.Attributes["value"].Value;
                                _tdmconfig.offsetvalues.Insert(16, _tdmslotoffset);
                                break;
                            case "offset_17":
                                _tdmslotoffset = _tdmslotnode.Attributes["value"].Value;
                                _tdmconfig.offsetvalues.Insert(17, _tdmslotoffset);
                                break;
                            case "offset_18":
                                _tdmslotoffset = _tdmslotnode.Attributes["value"].Value;
                                _tdmconfig.offsetvalues.Insert(18, _tdmslotoffset);
                                break;
                            case "offset_19":
                                _tdmslotoffset = _tdmslotnode.Attributes["value"].Value;
                                _tdmconfig.offsetvalues.Insert(19, _tdmslotoffset);
                                break;
                            case "offset_20":
                                _tdmslotoffset = _tdmslotnode.Attributes["value"].Value;
                                _tdmconfig.offsetvalues.Insert(20, _tdmslotoffset);
                                break;
                            case "offset_21":
                                _tdmslotoffset = _tdmslotnode.Attributes["value"].Value;
                                _tdmconfig.offsetvalues.Insert(21, _tdmslotoffset);
                                break;
                            case "offset_22":
                                _tdmslotoffset = _tdmslotnode.Attributes["value"].Value;
                                _tdmconfig.offsetvalues.Insert(22, _tdmslotoffset);
                                break;
                            case "offset_23":
                                _tdmslotoffset = _tdmslotnode.Attributes["value"].Value;
                                _tdmconfig.offsetvalues.Insert(23, _tdmslotoffset);
                                break;
                            case "offset_24":
                                _tdmslotoffset = _tdmslotnode.Attributes["value"].Value;
                                _tdmconfig.offsetvalues.Insert(24, _tdmslotoffset);
                                break;
                            case "offset_25":
                                _tdmslotoffset = _tdmslotnode.Attributes["value"].Value;
                                _tdmconfig.offsetvalues.Insert(25, _tdmslotoffset);
                                break;
                            case "offset_26":
                                _tdmslotoffset = _tdmslotnode.Attributes["value"].Value;
                                _tdmconfig.offsetvalues.Insert(26, _tdmslotoffset);
                                break;
                            case "offset_27":
                                _tdmslotoffset = _tdmslotnode.Attributes["value"].Value;
                                _tdmconfig.offsetvalues.Insert(27, _tdmslotoffset);
                                break;
                            case "offset_28":
                                _tdmslotoffset = _tdmslotnode.Attributes["value"].Value;
                                _tdmconfig.offsetvalues.Insert(28, _tdmslotoffset);
                                break;
                            case "offset_29":
                                _tdmslotoffset = _tdmslotnode.Attributes["value"].Value;
                                _tdmconfig.offsetvalues.Insert(29, _tdmslotoffset);
                                break;
                            case "offset_30":
                                _tdmslotoffset = _tdmslotnode.Attributes["value"].Value;
                                _tdmconfig.offsetvalues.Insert(30, _tdmslotoffset);
                                break;
                            case "offset_31":
                                _tdmslotoffset = _tdmslotnode.Attributes["value"].Value;
                                _tdmconfig.offsetvalues.Insert(31, _tdmslotoffset);
                                break;
                        }
                    }
                }
                else
                {
                    // Reached only when the global group list exists; a device without a slot
                    // config is then shown to the dialog with TDM off.
                    _tdmconfig.istdm = false;
                }
            }
            // The dialog receives the filled config and m_tdmVersion and runs modally, so the
            // write phase below starts only after it closes.
            TDM_Configuration _tdmconfignew = new TDM_Configuration(false, _tdmconfig, m_tdmVersion);
            if (DialogResult.OK == _tdmconfignew.ShowDialog())
            {
                // _tdmconfig is passed by ref for the dialog to fill with its results; every value
                // written below comes from this object, not from the XML read earlier.
                _tdmconfignew.GetTDMConfiguration(ref _tdmconfig);
                // The device node is fetched again from the same tree node's Tag before any
                // writes.
                _curdevptyxml = (System.Xml.XmlNode)m_curDevTreeNode.Tag;
                // The cast passes null through when the device has no group node, and that null
                // decides between replacing and appending below.
                XmlElement _groupdevconfignode = (System.Xml.XmlElement)_curdevptyxml.SelectSingleNode("GROUP_TDM_DEVICE_CONFIG") ;
                XmlNode _devinfosnode = _curdevptyxml.SelectSingleNode("DEV_INFOS");
                // DEV_INFOS must exist under the device node, because the result of its lookup is
                // used without a null check.
                XmlNode _devinfonode = _devinfosnode.SelectSingleNode(ConverterUtils.GetXmlPath("DEV_INFO", "name", "GroupTDMDeviceConfig"));
                // This finds the global group entry whose group_ID matches the id chosen in the
                // dialog. When the global list read at line 28 is missing, no entry is found and
                // the device's group node is left as it is.
                XmlNode _grpdevconfig = m_glbGrpDevConfigListNode == null ? null : m_glbGrpDevConfigListNode.SelectSingleNode(ConverterUtils.GetXmlPath("GROUP_TDM_DEVICE_CONFIG", "group_ID", _tdmconfig.GroupdevID));
                // A device that already has a group node gets it replaced in place by a copy of
                // the chosen global entry, so its position among the siblings is kept.
                if (_grpdevconfig != null && _groupdevconfignode != null)
                {
                    // Clone makes a deep copy, so the Edited mark set on it and any later edits
                    // stay on the device's copy and leave the global list entry unchanged.
                    XmlNode _tmpnode = _grpdevconfig.Clone();
                    _curdevptyxml.ReplaceChild(_tmpnode, _groupdevconfignode);
                    ((XmlElement)_tmpnode).SetAttribute("Edited", "true");
                }
                else if (_grpdevconfig != null)
                {
                    // A device with no group node yet gets the copy appended as its last child;
                    // when no global entry matches, neither branch runs.
                    XmlNode _tmpnode = _grpdevconfig.Clone();
                    _curdevptyxml.AppendChild(_tmpnode);
                    ((XmlElement)_tmpnode).SetAttribute("Edited", "true");
                }
                ((XmlElement)_curdevptyxml).SetAttribute("Edited", "true");
                // When TDM is switched off in the dialog, an existing slot config is removed; if
                // the device has none, nothing more changes.
                if (_tdmconfig.istdm == false)
                {
                    XmlNode _tdmconfignode = _curdevptyxml.SelectSingleNode("TDM_SLOT_CONFIG");
                    if (_tdmconfignode == null)
                    {
                        _tdmconfignode = _curdevptyxml.SelectSingleNode("TDM_SLOT_CONFIG_V2");
                    }
                    if (_tdmconfignode != null)
                    {
                        XmlNode _devinfosnode1 = _curdevptyxml.SelectSingleNode("DEV_INFOS");
                        ((XmlElement)_curdevptyxml).SetAttribute("Edited", "true");
                        ((XmlElement)_curdevptyxml).SetAttribute("TDMSlotConfigRemoved", "true");
                        // NoOfEntries is set to 0x00000001 when the slot config is removed and to
                        // 0x00000002 when one is added below. It therefore changes only when the
                        // node actually comes or goes, and this DEV_INFO entry must exist.
                        XmlNode _tdmEntries = _devinfosnode1.SelectSingleNode(ConverterUtils.GetXmlPath("DEV_INFO", "name", "NoOfEntries"));
                        ((XmlElement)_tdmEntries).SetAttribute("value", "0x00000001");
                        _curdevptyxml.RemoveChild(_tdmconfignode);
                        ((XmlElement)_curdevptyxml).SetAttribute("Edited", "true");
                        ((XmlElement)_curdevptyxml).SetAttribute("TDMSlotConfigRemoved", "true");
                        // Returning here skips the button visibility change at the end, which is
                        // reached only on the path where TDM stays or becomes on.
                        return;
                    }
                }
                else
                {
                    XmlNode _tdmconfignode = _curdevptyxml.SelectSingleNode("TDM_SLOT_CONFIG");
                    if (_tdmconfignode == null)
                    {
                        _tdmconfignode = _curdevptyxml.SelectSingleNode("TDM_SLOT_CONFIG_V2");
                    }
                    // TDM switched on for a device without a slot config: a copy of the
                    // definition's slot config is added with its default values, and the writes
                    // below then overwrite the items the dialog controls.
                    if (_tdmconfignode == null)
                    {
                        // The device definition must hold one of the two slot config names under
                        // DEFINITIONS/DEVICE_PROPERTIES, since the found node is cloned without a
                        // null check.
                        XmlNode _tmpnode = m_curDevDefXml.SelectSingleNode("DEFINITIONS/DEVICE_PROPERTIES/TDM_SLOT_CONFIG");
                        if (_tmpnode == null)
                        {
                            _tmpnode = m_curDevDefXml.SelectSingleNode("DEFINITIONS/DEVICE_PROPERTIES/TDM_SLOT_CONFIG_V2");
                        }
                        // The copy is appended as the device's last child; the definition's own
                        // node stays unchanged.
                        _curdevptyxml.AppendChild(_tmpnode.Clone());
                        XmlNode _devinfosnode1 = _curdevptyxml.SelectSingleNode("DEV_INFOS");
                        // NoOfEntries is the device's own DEV_INFO entry; a device that already
                        // had a slot config keeps its current count.
                        XmlNode _NoOfEntries = _devinfosnode1.SelectSingleNode(ConverterUtils.GetXmlPath("DEV_INFO", "name", "NoOfEntries"));
                        ((XmlElement)_NoOfEntries).SetAttribute("value", "0x00000002");
                    }
                    // The appended copy is not kept in a variable, so it is looked up again by
                    // name; when the device already had a slot config these lookups are skipped.
                    if (_tdmconfignode == null)
                    {
                        _tdmconfignode = _curdevptyxml.SelectSingleNode("TDM_SLOT_CONFIG");
                    }
                    if (_tdmconfignode == null)
                    {
                        _tdmconfignode = _curdevptyxml.SelectSingleNode("TDM_SLOT_CONFIG_V2");
                    }
                    // minor_version follows m_tdmVersion: a value of 2 writes "0x02", and every
                    // other value, such as 1, writes "0x01".
                    XmlElement _childnodes = (System.Xml.XmlElement)_tdmconfignode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "minor_version"));
                    if (m_tdmVersion == 2)
                    {
                        _childnodes.SetAttribute("value", "0x02");
                    }
                    else
                    {
                        _childnodes.SetAttribute("value", "0x01");
                    }
                    ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                    // Each item write marks the slot config node and the node above it as Edited;
                    // the CONFIG_ITEM itself gets no mark.
                    _childnodes = (System.Xml.XmlElement)_tdmconfignode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "data_align_type"));
                    // The alignment number goes back as its ToString text, while the read phase
                    // parsed it with ConvertStringToI32.
                    _childnodes.SetAttribute("value", _tdmconfig.dataalignType.ToString());
                    ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)_childnodes.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    _childnodes = (System.Xml.XmlElement)_tdmconfignode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "slot_num_channel"));
                    // Channel count and bit width are written as the dialog returned them, with no
                    // reverse lookup through the tables used in the read phase.
                    _childnodes.SetAttribute("value", _tdmconfig.numberofChannels);
                    ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)_childnodes.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    _childnodes = (System.Xml.XmlElement)_tdmconfignode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "slot_bit_width"));
                    _childnodes.SetAttribute("value", _tdmconfig.bitwidth.ToString());
                    ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)_childnodes.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    _childnodes = (System.Xml.XmlElement)_tdmconfignode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "offset_0"));
                    // offset_0 to offset_7 are written for every version, so offsetvalues must
                    // hold at least 8 entries here, and each named item must exist in the slot
                    // config for the attribute to be set.
                    _childnodes.SetAttribute("value", _tdmconfig.offsetvalues[0].ToString());
                    ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)_childnodes.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    _childnodes = (System.Xml.XmlElement)_tdmconfignode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "offset_1"));
                    _childnodes.SetAttribute("value", _tdmconfig.offsetvalues[1].ToString());
                    ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)_childnodes.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    _childnodes = (System.Xml.XmlElement)_tdmconfignode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "offset_2"));
                    _childnodes.SetAttribute("value", _tdmconfig.offsetvalues[2].ToString());
                    ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)_childnodes.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    _childnodes = (System.Xml.XmlElement)_tdmconfignode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "offset_3"));
                    _childnodes.SetAttribute("value", _tdmconfig.offsetvalues[3].ToString());
                    ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)_childnodes.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    _childnodes = (System.Xml.XmlElement)_tdmconfignode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "offset_4"));
                    _childnodes.SetAttribute("value", _tdmconfig.offsetvalues[4].ToString());
                    ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)_childnodes.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    _childnodes = (System.Xml.XmlElement)_tdmconfignode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "offset_5"));
                    _childnodes.SetAttribute("value", _tdmconfig.offsetvalues[5].ToString());
                    ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)_childnodes.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    _childnodes = (System.Xml.XmlElement)_tdmconfignode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "offset_6"));
                    _childnodes.SetAttribute("value", _tdmconfig.offsetvalues[6].ToString());
                    ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)_childnodes.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    _childnodes = (System.Xml.XmlElement)_tdmconfignode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "offset_7"));
                    _childnodes.SetAttribute("value", _tdmconfig.offsetvalues[7].ToString());
                    ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)_childnodes.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    // Version 2 adds offset_8 to offset_31, so offsetvalues needs 32 entries; for
                    // example, m_tdmVersion 1 writes 8 offsets and m_tdmVersion 2 writes 32.
                    if (m_tdmVersion == 2)
                    {
                        _childnodes = (System.Xml.XmlElement)_tdmconfignode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "offset_8"));
                        _childnodes.SetAttribute("value", _tdmconfig.offsetvalues[8].ToString());
                        ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                        ((XmlElement)_childnodes.ParentNode.ParentNode).SetAttribute("Edited", "true");
                        _childnodes = (System.Xml.XmlElement)_tdmconfignode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "offset_9"));
                        _childnodes.SetAttribute("value", _tdmconfig.offsetvalues[9].ToString());
                        ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                        ((XmlElement)_childnodes.ParentNode.ParentNode).SetAttribute("Edited", "true");
                        _childnodes = (System.Xml.XmlElement)_tdmconfignode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "offset_10"));
                        _childnodes.SetAttribute("value", _tdmconfig.offsetvalues[10].ToString());
                        ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                        ((XmlElement)_childnodes.ParentNode.ParentNode).SetAttribute("Edited", "true");
                        _childnodes = (System.Xml.XmlElement)_tdmconfignode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "offset_11"));
                        _childnodes.SetAttribute("value", _tdmconfig.offsetvalues[11].ToString());
                        ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                        ((XmlElement)_childnodes.ParentNode.ParentNode).SetAttribute("Edited", "true");
                        _childnodes = (System.Xml.XmlElement)_tdmconfignode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "offset_12"));
                        _childnodes.SetAttribute("value", _tdmconfig.offsetvalues[12].ToString());
                        ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                        ((XmlElement)_childnodes.ParentNode.ParentNode).SetAttribute("Edited", "true");
                        _childnodes = (System.Xml.XmlElement)_tdmconfignode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "offset_13"));
                        _childnodes.SetAttribute("value", _tdmconfig.offsetvalues[13].ToString());
                        ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                        ((XmlElement)_childnodes.ParentNode.ParentNode).SetAttribute("Edited", "true");
                        _childnodes = (System.Xml.XmlElement)_tdmconfignode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "offset_14"));
                        _childnodes.SetAttribute("value", _tdmconfig.offsetvalues[14].ToString());
                        ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                        ((XmlElement)_childnodes.ParentNode.ParentNode).SetAttribute("Edited", "true");
                        _childnodes = (System.Xml.XmlElement)_tdmconfignode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "offset_15"));
                        _childnodes.SetAttribute("value", _tdmconfig.offsetvalues[15].ToString());
                        ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                        ((XmlElement)_childnodes.ParentNode.ParentNode).SetAttribute("Edited", "true");
                        _childnodes = (System.Xml.XmlElement)_tdmconfignode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "offset_16"));
                        _childnodes.SetAttribute("value", _tdmconfig.offsetvalues[16].ToString());
                        ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                        ((XmlElement)_childnodes.ParentNode.ParentNode).SetAttribute("Edited", "true");
                        _childnodes = (System.Xml.XmlElement)_tdmconfignode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "offset_17"));
                        _childnodes.SetAttribute("value", _tdmconfig.offsetvalues[17].ToString());
                        ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                        ((XmlElement)_childnodes.ParentNode.ParentNode).SetAttribute("Edited", "true");
                        _childnodes = (System.Xml.XmlElement)_tdmconfignode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "offset_18"));
                        _childnodes.SetAttribute("value", _tdmconfig.offsetvalues[18].ToString());
                        ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                        ((XmlElement)_childnodes.ParentNode.ParentNode).SetAttribute("Edited", "true");
                        _childnodes = (System.Xml.XmlElement)_tdmconfignode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "offset_19"));
                        _childnodes.SetAttribute("value", _tdmconfig.offsetvalues[19].ToString());
                        ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                        ((XmlElement)_childnodes.ParentNode.ParentNode).SetAttribute("Edited", "true");
                        _childnodes = (System.Xml.XmlElement)_tdmconfignode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "offset_20"));
                        _childnodes.SetAttribute("value", _tdmconfig.offsetvalues[20].ToString());
                        ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                        ((XmlElement)_childnodes.ParentNode.ParentNode).SetAttribute("Edited", "true");
                        _childnodes = (System.Xml.XmlElement)_tdmconfignode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "offset_21"));
                        _childnodes.SetAttribute("value", _tdmconfig.offsetvalues[21].ToString());
                        ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                        ((XmlElement)_childnodes.ParentNode.ParentNode).SetAttribute("Edited", "true");
                        _childnodes = (System.Xml.XmlElement)_tdmconfignode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "offset_22"));
                        _childnodes.SetAttribute("value", _tdmconfig.offsetvalues[22].ToString());
                        ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                        ((XmlElement)_childnodes.ParentNode.ParentNode).SetAttribute("Edited", "true");
                        _childnodes = (System.Xml.XmlElement)_tdmconfignode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "offset_23"));
                        _childnodes.SetAttribute("value", _tdmconfig.offsetvalues[23].ToString());
                        ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                        ((XmlElement)_childnodes.ParentNode.ParentNode).SetAttribute("Edited", "true");
                        _childnodes = (System.Xml.XmlElement)_tdmconfignode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "offset_24"));
                        _childnodes.SetAttribute("value", _tdmconfig.offsetvalues[24].ToString());
                        ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                        ((XmlElement)_childnodes.ParentNode.ParentNode).SetAttribute("Edited", "true");
                        _childnodes = (System.Xml.XmlElement)_tdmconfignode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "offset_25"));
                        _childnodes.SetAttribute("value", _tdmconfig.offsetvalues[25].ToString());
                        ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                        ((XmlElement)_childnodes.ParentNode.ParentNode).SetAttribute("Edited", "true");
                        _childnodes = (System.Xml.XmlElement)_tdmconfignode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "offset_26"));
                        _childnodes.SetAttribute("value", _tdmconfig.offsetvalues[26].ToString());
                        ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                        ((XmlElement)_childnodes.ParentNode.ParentNode).SetAttribute("Edited", "true");
                        _childnodes = (System.Xml.XmlElement)_tdmconfignode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "offset_27"));
                        _childnodes.SetAttribute("value", _tdmconfig.offsetvalues[27].ToString());
                        ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                        ((XmlElement)_childnodes.ParentNode.ParentNode).SetAttribute("Edited", "true");
                        _childnodes = (System.Xml.XmlElement)_tdmconfignode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "offset_28"));
                        _childnodes.SetAttribute("value", _tdmconfig.offsetvalues[28].ToString());
                        ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                        ((XmlElement)_childnodes.ParentNode.ParentNode).SetAttribute("Edited", "true");
                        _childnodes = (System.Xml.XmlElement)_tdmconfignode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "offset_29"));
                        _childnodes.SetAttribute("value", _tdmconfig.offsetvalues[29].ToString());
                        ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                        ((XmlElement)_childnodes.ParentNode.ParentNode).SetAttribute("Edited", "true");
                        _childnodes = (System.Xml.XmlElement)_tdmconfignode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "offset_30"));
                        _childnodes.SetAttribute("value", _tdmconfig.offsetvalues[30].ToString());
                        ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                        ((XmlElement)_childnodes.ParentNode.ParentNode).SetAttribute("Edited", "true");
                        _childnodes = (System.Xml.XmlElement)_tdmconfignode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "offset_31"));
                        _childnodes.SetAttribute("value", _tdmconfig.offsetvalues[31].ToString());
                        ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                        ((XmlElement)_childnodes.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    }
                    ((XmlElement)_childnodes.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)_childnodes.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    // Reached only on the TDM-on path, after all items have been written.
                    GroupEditBttn.Visible = true;
                }
            }
        }
        #endregion Template Overrides 
    }
}
