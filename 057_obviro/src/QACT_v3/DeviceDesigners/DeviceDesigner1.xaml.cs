/*
 * Handles the group-device checkbox for the device selected in the tree, editing that device's XML
 * node in place. Checking the box opens the TDM configuration dialog, seeded from the designer's
 * slot and group lists. On OK, the handler sets DEV_INFO values, and if the device has no slot
 * config yet it adds a reset copy of the TDM slot template and a copy of the matching global group
 * entry. It then writes the dialog's slot values and appends a GROUP_DEVICES marker. Unchecking
 * resets the same DEV_INFO value and either deletes the group and slot children or keeps them and
 * sets removal flag attributes, depending on the group's group_ID. Most edits also set an Edited
 * attribute to "true" on the touched element and its ancestors.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml;

using WForms = System.Windows.Forms;
using Drawing = System.Drawing;
using System.Windows.Markup;
using obviro.mm.avt.UtilityLib.ConverterUtility;


namespace QACT_v3.DeviceDesigners
{
    public partial class DeviceDesigner1 : BaseDeviceDesigner
    {
        /// <summary>
        /// Which branch runs depends on the checkbox's Checked value, not on the event arguments,
        /// so the mouse data in e plays no part in the outcome.
        /// </summary>
        private void isGrpDevChckBx_CheckedChanged(object sender, WForms.MouseEventArgs e)
        {
            // The selected tree node's Tag must hold the device's XmlNode, or the cast throws.
            // Every read and write below goes to this node, so the caller's document is edited
            // directly, with no copy to roll back.
            XmlNode curDevXmlNode = (XmlNode)m_curDevTreeNode.Tag;
            // DEV_INFOS must exist under the device, because it is dereferenced right away on the
            // next lines.
            XmlNode DevInfos = curDevXmlNode
                    .SelectSingleNode("DEV_INFOS");
            // The DEV_INFO entry is found by its name attribute through ConverterUtils.GetXmlPath.
            // It is cast and written in both branches without a null check, so the device XML must
            // contain it. Its value is set to 0x00000001 on OK, raised to 0x00000002 when a slot
            // config is appended, and reset to 0x00000000 on uncheck.
            XmlNode DevAssocNode = DevInfos.SelectSingleNode(ConverterUtils.GetXmlPath("DEV_INFO", "name", AVTStrings.NoOfEntries));
            // This entry is optional. On OK its value is set only if it is present, and on uncheck
            // it is removed from DEV_INFOS if present.
            XmlNode DevInfoGroupDeviceConfigInDefXML = DevInfos.SelectSingleNode(ConverterUtils.GetXmlPath("DEV_INFO", "name", AVTStrings.GroupTDMDeviceConfig));

            // Also optional; its value is written only when a TDM slot config is appended to the
            // device.
            XmlNode DevInfotdmInDefXML = DevInfos.SelectSingleNode(ConverterUtils.GetXmlPath("DEV_INFO", "name", AVTStrings.TDMSlotConfig));
            // The slot configuration can live under either of two element names. The first name is
            // preferred and the second is tried only when the first is missing. The same two-step
            // lookup is repeated wherever the slot node is needed, because appending or removing
            // children changes what it returns.
            XmlNode TDMSlotConfigNode = curDevXmlNode.SelectSingleNode(AVTStrings.TDM_SLOT_CONFIG);
            if (TDMSlotConfigNode == null)
                TDMSlotConfigNode = curDevXmlNode.SelectSingleNode(AVTStrings.TDM_SLOT_CONFIG_V2);

            // Checked opens the dialog and builds the configuration; unchecked tears it down in
            // the else branch.
            if (isGrpDevChckBx.Checked == true)
            {
                WForms.DialogResult dr = WForms.DialogResult.None;

                // The struct carries the designer's slot data-align, channel and bit-width lists
                // and the known group IDs into the dialog, and after OK it carries the user's
                // choices back out.
                TDMConfiguration tdmstruct = new TDMConfiguration();
                tdmstruct.DataAlignIDList = m_tdmSlotdataaligntype;
                tdmstruct.noOFchannelsList = m_tdmSlotNoOfChannels;
                tdmstruct.bitwidthList = m_tdmSlotBitWidths;
                tdmstruct.GroupIDsList = m_grpDevConfigIDs;
                // m_tdmVersion is handed to the dialog and read again below, where it chooses the
                // minor version value and how many offsets are written back.
                TDM_Configuration tdmconfigwindow = new TDM_Configuration(true, tdmstruct, m_tdmVersion);
                // ShowDialog blocks until the window closes. Any result other than OK skips the
                // whole block, so a cancelled dialog makes no XML changes and the method simply
                // reaches its end.
                dr = tdmconfigwindow.ShowDialog();

                if (dr == WForms.DialogResult.OK)
                {
                    // This call fills tdmstruct with the dialog's choices. istdm, GroupdevID,
                    // dataalignType, numberofChannels, bitwidth and offsetvalues, all read below,
                    // come from it.
                    tdmconfigwindow.GetTDMConfiguration(ref tdmstruct);

                    ((XmlElement)DevAssocNode).SetAttribute(AVTStrings.VALUE, "0x00000001");
                    // If the device has no such DEV_INFO entry, this step is skipped silently.
                    if (DevInfoGroupDeviceConfigInDefXML != null)
                        ((XmlElement)DevInfoGroupDeviceConfigInDefXML).SetAttribute(AVTStrings.VALUE, "0x000131EA");
                    // Whether the device already has a slot config decides the next block. Only a
                    // device without one gets the reset template and the group entry appended.
                    XmlNode TDMConfigNode = curDevXmlNode.SelectSingleNode(AVTStrings.TDM_SLOT_CONFIG);
                    if (TDMConfigNode == null)
                        TDMConfigNode = curDevXmlNode.SelectSingleNode(AVTStrings.TDM_SLOT_CONFIG_V2);

                    // When a slot config already exists, neither the template nor the group entry
                    // is appended. Only the value writes in the istdm block below touch the
                    // existing node.
                    if (TDMConfigNode == null)
                    {
                        // The template is taken from the device definition document, again
                        // preferring the first element name. The loop below dereferences it, so
                        // the definition must contain one of the two.
                        XmlNode DeviceDefTDMNode = m_curDevDefXml.SelectSingleNode("DEFINITIONS/DEVICE_PROPERTIES/TDM_SLOT_CONFIG");
                        if (DeviceDefTDMNode == null)
                            DeviceDefTDMNode = m_curDevDefXml.SelectSingleNode("DEFINITIONS/DEVICE_PROPERTIES/TDM_SLOT_CONFIG_V2");

                        // Every child of the template is reset before the template is copied. The
                        // writes go to the definition node itself, not to a copy, so the
                        // definition keeps these defaults for later calls too. Each child is cast
                        // to XmlElement, so the template must hold only element children.
                        foreach (XmlElement tdmConfigNodeConfigNode in DeviceDefTDMNode)
                        {
                            // Children are matched by their name attribute against the known item
                            // names. Any name not listed falls through to the final else and gets
                            // an empty value, while every offset item from 0 to 31 gets 0xFFFF.
                            if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.MINOR_VERSION)
                            {
                                // Example: with m_tdmVersion 2 the minor version becomes 0x02;
                                // with 1, or any other value, it becomes 0x01.
                                if (m_tdmVersion == 2)
                                {
                                    tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0x02");
                                }
                                else
                                {
                                    tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0x01");
                                }
                            }
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.SLOT_MAPPING)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0x00000000");
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.SLOT_BIT_WIDTH)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0x0010");
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.SLOT_NUM_CHANNEL)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0x0001");
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.SLOT_CHANNEL_ALLOCATION)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0x00000000");
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.DATA_ALIGN_TYPE)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0x0000");
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.OFFSET_0)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0xFFFF");
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.OFFSET_1)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0xFFFF");
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.OFFSET_2)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0xFFFF");
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.OFFSET_3)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0xFFFF");
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.OFFSET_4)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0xFFFF");
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.OFFSET_5)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0xFFFF");
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.OFFSET_6)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0xFFFF");
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.OFFSET_7)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0xFFFF");
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.OFFSET_8)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0xFFFF");
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.OFFSET_9)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0xFFFF");
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.OFFSET_10)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0xFFFF");
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.OFFSET_11)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0xFFFF");
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.OFFSET_12)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0xFFFF");
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.OFFSET_13)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0xFFFF");
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.OFFSET_14)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0xFFFF");
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.OFFSET_15)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0xFFFF");
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.OFFSET_16)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0xFFFF");
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.OFFSET_17)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0xFFFF");
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.OFFSET_18)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0xFFFF");
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.OFFSET_19)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0xFFFF");
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.OFFSET_20)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0xFFFF");
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.OFFSET_21)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0xFFFF");
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.OFFSET_22)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0xFFFF");
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.OFFSET_23)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0xFFFF");
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.OFFSET_24)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0xFFFF");
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.OFFSET_25)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0xFFFF");
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.OFFSET_26)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0xFFFF");
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.OFFSET_27)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0xFFFF");
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.OFFSET_28)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0xFFFF");
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.OFFSET_29)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0xFFFF");
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.OFFSET_30)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0xFFFF");
                            else if (tdmConfigNodeConfigNode.GetAttribute(AVTStrings.NAME) == AVTStrings.OFFSET_31)
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "0xFFFF");
                            else
                                tdmConfigNodeConfigNode.SetAttribute(AVTStrings.VALUE, "");

                        }
                        // The reset template is copied onto the device only when the dialog
                        // reports a TDM setup. The DEV_INFO entry then changes from 0x00000001,
                        // set above, to 0x00000002.
                        if (tdmstruct.istdm == true)
                        {
                            // Clone is a deep copy, so the device gets its own slot config, and
                            // the value writes below leave the definition template at its reset
                            // defaults.
                            curDevXmlNode.AppendChild(DeviceDefTDMNode.Clone());
                            ((XmlElement)DevAssocNode).SetAttribute(AVTStrings.VALUE, "0x00000002");
                            // This value is written only if the device lists that DEV_INFO entry.
                            if (DevInfotdmInDefXML != null)
                                ((XmlElement)DevInfotdmInDefXML).SetAttribute(AVTStrings.VALUE, "0x0001319F");
                        }
                        XmlNode DevInfoGroupDeviceConfig = m_glbPrptyXml.SelectSingleNode
                            ("DEFINITIONS/DEVICE_PROPERTIES/GROUP_TDM_DEVICE_CONFIG_LIST");

                        // The lookup finds the global group entry whose group_ID attribute equals
                        // the ID chosen in the dialog. It runs whether or not istdm is set, so a
                        // group without TDM still gets its group entry appended.
                        XmlNode DevGroupNode = m_glbGrpDevConfigListNode.SelectSingleNode(ConverterUtils.GetXmlPath(AVTStrings.GROUP_TDM_DEVICE_CONFIG, "group_ID", tdmstruct.GroupdevID));



                        // A clone of the group node is appended, like the slot node above, so the
                        // entry stays in m_glbGrpDevConfigListNode. If no entry matches
                        // tdmstruct.GroupdevID, nothing is appended.
                        if (DevGroupNode != null)
                            curDevXmlNode.AppendChild(DevGroupNode.Clone());
                    }
                    
                    

                    // This block runs for both a freshly appended and a pre-existing slot config.
                    // Each item is found by name and given its value, and the item's parent and
                    // grandparent are marked Edited. Every lookup is cast and used without a null
                    // check, so the slot config must contain each item written here.
                    if (tdmstruct.istdm == true)
                    {
                        // The slot node is looked up again because it may have been appended just
                        // above, after TDMConfigNode was last set.
                        TDMConfigNode = curDevXmlNode.SelectSingleNode(AVTStrings.TDM_SLOT_CONFIG);
                        if (TDMConfigNode == null)
                            TDMConfigNode = curDevXmlNode.SelectSingleNode(AVTStrings.TDM_SLOT_CONFIG_V2);
                  
                        // GetXmlPath builds the lookup for a CONFIG_ITEM child by its name
                        // attribute, the same helper used for the DEV_INFO entries at the top.
                        XmlElement intNode = (XmlElement)TDMConfigNode.SelectSingleNode(ConverterUtils.GetXmlPath(AVTStrings.CONFIG_ITEM, "name", AVTStrings.DATA_ALIGN_TYPE));
                        // dataalignType and bitwidth are converted with ToString, while
                        // numberofChannels is passed to SetAttribute as it comes from the struct.
                        intNode.SetAttribute(AVTStrings.VALUE, tdmstruct.dataalignType.ToString());
                        ((XmlElement)intNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                        ((XmlElement)intNode.ParentNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");

                        intNode = (XmlElement)TDMConfigNode.SelectSingleNode(ConverterUtils.GetXmlPath(AVTStrings.CONFIG_ITEM, "name", AVTStrings.SLOT_NUM_CHANNEL));
                        intNode.SetAttribute(AVTStrings.VALUE, tdmstruct.numberofChannels);
                        ((XmlElement)intNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                        ((XmlElement)intNode.ParentNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");

                        // In a freshly appended template the bit width holds the reset default
                        // 0x0010 until this write replaces it with the dialog's value.
                        intNode = (XmlElement)TDMConfigNode.SelectSingleNode(ConverterUtils.GetXmlPath(AVTStrings.CONFIG_ITEM, "name", AVTStrings.SLOT_BIT_WIDTH));
                        intNode.SetAttribute(AVTStrings.VALUE, tdmstruct.bitwidth.ToString());
                        ((XmlElement)intNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                        ((XmlElement)intNode.ParentNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");

                        // Offsets 0 through 7 are written for every version, so offsetvalues needs
                        // at least 8 entries on this path.
                        intNode = (XmlElement)TDMConfigNode.SelectSingleNode(ConverterUtils.GetXmlPath(AVTStrings.CONFIG_ITEM, "name", AVTStrings.OFFSET_0));
                        intNode.SetAttribute(AVTStrings.VALUE, tdmstruct.offsetvalues[0].ToString());
                        ((XmlElement)intNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                        ((XmlElement)intNode.ParentNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");

                        intNode = (XmlElement)TDMConfigNode.SelectSingleNode(ConverterUtils.GetXmlPath(AVTStrings.CONFIG_ITEM, "name", AVTStrings.OFFSET_1));
                        intNode.SetAttribute(AVTStrings.VALUE, tdmstruct.offsetvalues[1].ToString());
                        ((XmlElement)intNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                        ((XmlElement)intNode.ParentNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");

                        intNode = (XmlElement)TDMConfigNode.SelectSingleNode(ConverterUtils.GetXmlPath(AVTStrings.CONFIG_ITEM, "name", AVTStrings.OFFSET_2));
                        intNode.SetAttribute(AVTStrings.VALUE, tdmstruct.offsetvalues[2].ToString());
                        ((XmlElement)intNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                        ((XmlElement)intNode.ParentNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                        intNode = (XmlElement)TDMConfigNode.SelectSingleNode(ConverterUtils.GetXmlPath(AVTStrings.CONFIG_ITEM, "name", AVTStrings.OFFSET_3));
                        intNode.SetAttribute(AVTStrings.VALUE, tdmstruct.offsetvalues[3].ToString());
                        ((XmlElement)intNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                        ((XmlElement)intNode.ParentNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                        intNode = (XmlElement)TDMConfigNode.SelectSingleNode(ConverterUtils.GetXmlPath(AVTStrings.CONFIG_ITEM, "name", AVTStrings.OFFSET_4));
                        intNode.SetAttribute(AVTStrings.VALUE, tdmstruct.offsetvalues[4].ToString());
                        ((XmlElement)intNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                        ((XmlElement)intNode.ParentNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                        intNode = (XmlElement)TDMConfigNode.SelectSingleNode(ConverterUtils.GetXmlPath(AVTStrings.CONFIG_ITEM, "name", AVTStrings.OFFSET_5));
                        intNode.SetAttribute(AVTStrings.VALUE, tdmstruct.offsetvalues[5].ToString());
                        ((XmlElement)intNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                        ((XmlElement)intNode.ParentNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                        intNode = (XmlElement)TDMConfigNode.SelectSingleNode(ConverterUtils.GetXmlPath(AVTStrings.CONFIG_ITEM, "name", AVTStrings.OFFSET_6));
                        intNode.SetAttribute(AVTStrings.VALUE, tdmstruct.offsetvalues[6].ToString());
                        ((XmlElement)intNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                        ((XmlElement)intNode.ParentNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                        intNode = (XmlElement)TDMConfigNode.SelectSingleNode(ConverterUtils.GetXmlPath(AVTStrings.CONFIG_ITEM, "name", AVTStrings.OFFSET_7));
                        intNode.SetAttribute(AVTStrings.VALUE, tdmstruct.offsetvalues[7].ToString());
                        ((XmlElement)intNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                        ((XmlElement)intNode.ParentNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");

                        // Offsets 8 through 31 are written only for version 2, which needs 32
                        // entries in offsetvalues. Example: with version 1 and a freshly appended
                        // template, OFFSET_8 to OFFSET_31 keep the 0xFFFF set by the reset loop.
                        // With a slot config that already existed, they keep whatever they held
                        // before.
                        if (m_tdmVersion == 2)
                        {
                            intNode = (XmlElement)TDMConfigNode.SelectSingleNode(ConverterUtils.GetXmlPath(AVTStrings.CONFIG_ITEM, "name", AVTStrings.OFFSET_8));
                            intNode.SetAttribute(AVTStrings.VALUE, tdmstruct.offsetvalues[8].ToString());
                            ((XmlElement)intNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            ((XmlElement)intNode.ParentNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");

                            intNode = (XmlElement)TDMConfigNode.SelectSingleNode(ConverterUtils.GetXmlPath(AVTStrings.CONFIG_ITEM, "name", AVTStrings.OFFSET_9));
                            intNode.SetAttribute(AVTStrings.VALUE, tdmstruct.offsetvalues[9].ToString());
                            ((XmlElement)intNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            ((XmlElement)intNode.ParentNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");

                            intNode = (XmlElement)TDMConfigNode.SelectSingleNode(ConverterUtils.GetXmlPath(AVTStrings.CONFIG_ITEM, "name", AVTStrings.OFFSET_10));
                            intNode.SetAttribute(AVTStrings.VALUE, tdmstruct.offsetvalues[10].ToString());
                            ((XmlElement)intNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            ((XmlElement)intNode.ParentNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            intNode = (XmlElement)TDMConfigNode.SelectSingleNode(ConverterUtils.GetXmlPath(AVTStrings.CONFIG_ITEM, "name", AVTStrings.OFFSET_11));
                            intNode.SetAttribute(AVTStrings.VALUE, tdmstruct.offsetvalues[11].ToString());
                            ((XmlElement)intNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            ((XmlElement)intNode.ParentNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");

                            intNode = (XmlElement)TDMConfigNode.SelectSingleNode(ConverterUtils.GetXmlPath(AVTStrings.CONFIG_ITEM, "name", AVTStrings.OFFSET_12));
                            intNode.SetAttribute(AVTStrings.VALUE, tdmstruct.offsetvalues[12].ToString());
                            ((XmlElement)intNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            ((XmlElement)intNode.ParentNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            intNode = (XmlElement)TDMConfigNode.SelectSingleNode(ConverterUtils.GetXmlPath(AVTStrings.CONFIG_ITEM, "name", AVTStrings.OFFSET_13));
                            intNode.SetAttribute(AVTStrings.VALUE, tdmstruct.offsetvalues[13].ToString());
                            ((XmlElement)intNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            ((XmlElement)intNode.ParentNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            intNode = (XmlElement)TDMConfigNode.SelectSingleNode(ConverterUtils.GetXmlPath(AVTStrings.CONFIG_ITEM, "name", AVTStrings.OFFSET_14));
                            intNode.SetAttribute(AVTStrings.VALUE, tdmstruct.offsetvalues[14].ToString());
                            ((XmlElement)intNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            ((XmlElement)intNode.ParentNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            intNode = (XmlElement)TDMConfigNode.SelectSingleNode(ConverterUtils.GetXmlPath(AVTStrings.CONFIG_ITEM, "name", AVTStrings.OFFSET_15));
                            intNode.SetAttribute(AVTStrings.VALUE, tdmstruct.offsetvalues[15].ToString());
                            ((XmlElement)intNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            ((XmlElement)intNode.ParentNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            intNode = (XmlElement)TDMConfigNode.SelectSingleNode(ConverterUtils.GetXmlPath(AVTStrings.CONFIG_ITEM, "name", AVTStrings.OFFSET_16));
                            intNode.SetAttribute(AVTStrings.VALUE, tdmstruct.offsetvalues[16].ToString());
                            ((XmlElement)intNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            ((XmlElement)intNode.ParentNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");

                            intNode = (XmlElement)TDMConfigNode.SelectSingleNode(ConverterUtils.GetXmlPath(AVTStrings.CONFIG_ITEM, "name", AVTStrings.OFFSET_17));
                            intNode.SetAttribute(AVTStrings.VALUE, tdmstruct.offsetvalues[17].ToString());
                            ((XmlElement)intNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            ((XmlElement)intNode.ParentNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            intNode = (XmlElement)TDMConfigNode.SelectSingleNode(ConverterUtils.GetXmlPath(AVTStrings.CONFIG_ITEM, "name", AVTStrings.OFFSET_18));
                            intNode.SetAttribute(AVTStrings.VALUE, tdmstruct.offsetvalues[18].ToString());
                            ((XmlElement)intNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            ((XmlElement)intNode.ParentNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            intNode = (XmlElement)TDMConfigNode.SelectSingleNode(ConverterUtils.GetXmlPath(AVTStrings.CONFIG_ITEM, "name", AVTStrings.OFFSET_19));
                            intNode.SetAttribute(AVTStrings.VALUE, tdmstruct.offsetvalues[19].ToString());
                            ((XmlElement)intNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            ((XmlElement)intNode.ParentNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            intNode = (XmlElement)TDMConfigNode.SelectSingleNode(ConverterUtils.GetXmlPath(AVTStrings.CONFIG_ITEM, "name", AVTStrings.OFFSET_20));
                            intNode.SetAttribute(AVTStrings.VALUE, tdmstruct.offsetvalues[20].ToString());
                            ((XmlElement)intNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            ((XmlElement)intNode.ParentNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            intNode = (XmlElement)TDMConfigNode.SelectSingleNode(ConverterUtils.GetXmlPath(AVTStrings.CONFIG_ITEM, "name", AVTStrings.OFFSET_21));
                            intNode.SetAttribute(AVTStrings.VALUE, tdmstruct.offsetvalues[21].ToString());
                            ((XmlElement)intNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            ((XmlElement)intNode.ParentNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            intNode = (XmlElement)TDMConfigNode.SelectSingleNode(ConverterUtils.GetXmlPath(AVTStrings.CONFIG_ITEM, "name", AVTStrings.OFFSET_22));
                            intNode.SetAttribute(AVTStrings.VALUE, tdmstruct.offsetvalues[22].ToString());
                            ((XmlElement)intNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            ((XmlElement)intNode.ParentNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            intNode = (XmlElement)TDMConfigNode.SelectSingleNode(ConverterUtils.GetXmlPath(AVTStrings.CONFIG_ITEM, "name", AVTStrings.OFFSET_23));
                            intNode.SetAttribute(AVTStrings.VALUE, tdmstruct.offsetvalues[23].ToString());
                            ((XmlElement)intNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            ((XmlElement)intNode.ParentNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            intNode = (XmlElement)TDMConfigNode.SelectSingleNode(ConverterUtils.GetXmlPath(AVTStrings.CONFIG_ITEM, "name", AVTStrings.OFFSET_24));
                            intNode.SetAttribute(AVTStrings.VALUE, tdmstruct.offsetvalues[24].ToString());
                            ((XmlElement)intNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            ((XmlElement)intNode.ParentNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            intNode = (XmlElement)TDMConfigNode.SelectSingleNode(ConverterUtils.GetXmlPath(AVTStrings.CONFIG_ITEM, "name", AVTStrings.OFFSET_25));
                            intNode.SetAttribute(AVTStrings.VALUE, tdmstruct.offsetvalues[25].ToString());
                            ((XmlElement)intNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            ((XmlElement)intNode.ParentNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            intNode = (XmlElement)TDMConfigNode.SelectSingleNode(ConverterUtils.GetXmlPath(AVTStrings.CONFIG_ITEM, "name", AVTStrings.OFFSET_26));
                            intNode.SetAttribute(AVTStrings.VALUE, tdmstruct.offsetvalues[26].ToString());
                            ((XmlElement)intNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            ((XmlElement)intNode.ParentNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            intNode = (XmlElement)TDMConfigNode.SelectSingleNode(ConverterUtils.GetXmlPath(AVTStrings.CONFIG_ITEM, "name", AVTStrings.OFFSET_27));
                            intNode.SetAttribute(AVTStrings.VALUE, tdmstruct.offsetvalues[27].ToString());
                            ((XmlElement)intNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            ((XmlElement)intNode.ParentNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            intNode = (XmlElement)TDMConfigNode.SelectSingleNode(ConverterUtils.GetXmlPath(AVTStrings.CONFIG_ITEM, "name", AVTStrings.OFFSET_28));
                            intNode.SetAttribute(AVTStrings.VALUE, tdmstruct.offsetvalues[28].ToString());
                            ((XmlElement)intNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            ((XmlElement)intNode.ParentNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            intNode = (XmlElement)TDMConfigNode.SelectSingleNode(ConverterUtils.GetXmlPath(AVTStrings.CONFIG_ITEM, "name", AVTStrings.OFFSET_29));
                            intNode.SetAttribute(AVTStrings.VALUE, tdmstruct.offsetvalues[29].ToString());
                            ((XmlElement)intNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            ((XmlElement)intNode.ParentNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            intNode = (XmlElement)TDMConfigNode.SelectSingleNode(ConverterUtils.GetXmlPath(AVTStrings.CONFIG_ITEM, "name", AVTStrings.OFFSET_30));
                            intNode.SetAttribute(AVTStrings.VALUE, tdmstruct.offsetvalues[30].ToString());
                            ((XmlElement)intNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            ((XmlElement)intNode.ParentNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            intNode = (XmlElement)TDMConfigNode.SelectSingleNode(ConverterUtils.GetXmlPath(AVTStrings.CONFIG_ITEM, "name", AVTStrings.OFFSET_31));
                            intNode.SetAttribute(AVTStrings.VALUE, tdmstruct.offsetvalues[31].ToString());
                            ((XmlElement)intNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                            ((XmlElement)intNode.ParentNode.ParentNode).SetAttribute(AVTStrings.Edited, "true");

                        }

                    }
                   

                    // The button lets the user edit the group afterward; it is hidden again in the
                    // unchecked branch.
                    GroupEditBttn.Visible = true;
                    // The GROUP_DEVICES marker is created in the device's own document.
                    // CreateElement only builds the node, and it joins the tree at the
                    // InsertBefore call below.
                    XmlElement groupDevInfo = curDevXmlNode.OwnerDocument.CreateElement(AVTStrings.GROUP_DEVICES);
                    XmlAttribute attrib = groupDevInfo.OwnerDocument.CreateAttribute("paramID");
                    attrib.Value = "0x0001314E";
                    groupDevInfo.Attributes.Append(attrib);
                     // The Edited flag is set on the marker itself here, and just below on its new
                     // parent, the device node.
                     attrib = groupDevInfo.OwnerDocument.CreateAttribute(AVTStrings.Edited);
                    attrib.Value = "true";
                    groupDevInfo.Attributes.Append(attrib);
                    // InsertBefore with a null reference node appends the marker as the device's
                    // last child, after any slot config and group entry appended above.
                    curDevXmlNode.InsertBefore(groupDevInfo, null);
                    ((XmlElement)groupDevInfo.ParentNode).SetAttribute(AVTStrings.Edited, "true");
                    // The OK path ends here. A cancelled dialog skips it and reaches the end of
                    // the method with nothing changed.
                    return;
                }
                

            }
            else
            {

                // This flag records whether the group entry was deleted outright. If so, the slot
                // config is deleted too; otherwise the slot config is kept and only flagged.
                bool group_removed = false;

                // The button is hidden before any XML lookup, so its state changes even if a later
                // step throws.
                GroupEditBttn.Visible = false;

                ((XmlElement)DevAssocNode).SetAttribute(AVTStrings.VALUE, "0x00000000");
                // The group DEV_INFO entry is removed, not reset. If the box is checked again
                // later, the OK path sets its value only when it is present, so the entry is not
                // recreated there.
                if (DevInfoGroupDeviceConfigInDefXML != null)
                {
                    // After the removal, both DEV_INFOS and the device are marked Edited.
                    DevInfos.RemoveChild(DevInfoGroupDeviceConfigInDefXML);
                    ((XmlElement)DevInfos).SetAttribute(AVTStrings.Edited, "true");
                    ((XmlElement)curDevXmlNode).SetAttribute(AVTStrings.Edited, "true");
                }
                // Only the first group entry child of the device is examined.
                XmlNode GroupDeviceDefTDMNode = curDevXmlNode.SelectSingleNode(AVTStrings.GROUP_TDM_DEVICE_CONFIG);
                if (GroupDeviceDefTDMNode != null)
                {
                    // The entry must carry a group_ID attribute, since its Value is read without a
                    // null check.
                    string attribString = GroupDeviceDefTDMNode.Attributes["group_ID"].Value;
                    // An empty group_ID means the entry is deleted along with the GROUP_DEVICES
                    // marker. A non-empty one keeps the entry in place and flags the device with
                    // GroupDevConfigRemoved instead.
                    if (attribString == "")
                    {

                        // The marker is looked up before anything is removed. The device must have
                        // one at this point, since it is passed straight to RemoveChild.
                        XmlNode GroupDevicesNode = curDevXmlNode.SelectSingleNode(AVTStrings.GROUP_DEVICES);
                        // The group entry and the marker are removed together, which is why the
                        // GROUP_DEVICES lookup further down usually finds nothing on this path.
                        curDevXmlNode.RemoveChild(GroupDeviceDefTDMNode);
                        curDevXmlNode.RemoveChild(GroupDevicesNode);
                        group_removed = true;
                    }
                    else
                    {
                        ((XmlElement)curDevXmlNode).SetAttribute(AVTStrings.Edited, "true");
                        ((XmlElement)curDevXmlNode).SetAttribute(AVTStrings.GroupDevConfigRemoved, "true");
                    }
                }

                // The slot node is read afresh here with the same two-name lookup; the value found
                // at the top is not relied on.
                TDMSlotConfigNode = curDevXmlNode.SelectSingleNode(AVTStrings.TDM_SLOT_CONFIG);
                if (TDMSlotConfigNode == null)
                    TDMSlotConfigNode = curDevXmlNode.SelectSingleNode(AVTStrings.TDM_SLOT_CONFIG_V2);
                // A device with no slot config skips this step entirely.
                if (TDMSlotConfigNode != null)
                {
                    // Example: an empty group_ID sets group_removed to true, so the slot config is
                    // removed. A non-empty group_ID, or no group entry at all, leaves the slot
                    // config in place and sets TDMSlotConfigRemoved and Edited on the device.
                    if (group_removed == false)
                    {
                        ((XmlElement)curDevXmlNode).SetAttribute(AVTStrings.Edited, "true");

                        ((XmlElement)curDevXmlNode).SetAttribute(AVTStrings.TDMSlotConfigRemoved, "true");
                    }
                    else
                        curDevXmlNode.RemoveChild(TDMSlotConfigNode);
                }
                // After an empty-group deletion the marker is already gone, so this lookup usually
                // finds nothing. In every other case, the marker found here is removed whichever
                // way the flag points, since both branches below do the same removal.
                XmlNode DevGroupNode = curDevXmlNode.SelectSingleNode(AVTStrings.GROUP_DEVICES);
                if (DevGroupNode != null)
                {
                    if (group_removed == true)
                    {
                        curDevXmlNode.RemoveChild(DevGroupNode);

                    }
                    else
                    {
                        curDevXmlNode.RemoveChild(DevGroupNode);
                    }
                }


            }
            
        }
    }
}
