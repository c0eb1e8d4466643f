/*
 * Builds and maintains the target-specific device-info part of a device designer form. One method
 * rebuilds the rows of the device-info group box from an XML node of items. Sample-rate and AFE
 * mask items become rows of check boxes. SharedChannel_, SlotNumber_ and SlotMask items become
 * text boxes. Every other item becomes a drop-down list filled from a definition looked up by the
 * item's name. The other method handles edits to an AV sync delay text box: it stores the value
 * per sample rate and rewrites the AV_SYNC_DELAY element of the device XML held in the current
 * tree node's Tag. Both methods work through shared form state: the control lists, the error
 * provider, the read-only flag and the item-to-label dictionary.
 */
namespace QACT_v3.DeviceDesigners
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;
    using System.Xml;
    using QACT_v3;
    using obviro.mm.avt;
    using obviro.mm.avt.Diagnostics;
    using obviro.mm.avt.Diagnostics.Logging;
    using obviro.mm.avt.DragNDropGraphControl;
    using obviro.mm.avt.UtilityLib;
    using obviro.mm.avt.UtilityLib.ConverterUtility;

    public partial class DeviceDesigner1 : BaseDeviceDesigner
    {
        /// <summary>
        /// Event handler for an AV sync delay text box; the sender must be one of the boxes in
        /// m_AVSyncDelayValueList. Any exception thrown anywhere in the try block (bad text, an
        /// unknown sender, a missing XML node) ends in the catch block, which marks the box in
        /// error and logs the message.
        /// </summary>
        private void UpdateAVSyncDelayValue(object sender, EventArgs e)
        {
            TextBox delayTextbox = (TextBox)sender;
            try
            {
                // The text is parsed to a uint and formatted back, so the stored string is the
                // converter's form of the number rather than the raw input; if parsing throws,
                // nothing below runs and the dictionary and XML stay unchanged.
                uint textToUInt = ConverterUtils.ConvertStringToUI32(delayTextbox.Text);
                string uintToStr = ConverterUtils.ConvertIDUInt32ToStr(textToUInt);
                // An empty message clears any error icon left on this box by an earlier invalid
                // entry.
                m_errorProvider.SetError(delayTextbox, "");

                // The box's position in its list pairs it with the control at the same position in
                // m_AVSyncDelaySampleRateList, whose Name is the dictionary key; both lists must
                // be kept in the same order.
                int delayTextBoxNumber = m_AVSyncDelayValueList.IndexOf(delayTextbox);
                // The indexer adds the sample rate if it is new or replaces its previous delay.
                m_AVSyncDelayList[m_AVSyncDelaySampleRateList[delayTextBoxNumber].Name] = uintToStr;

                // The selected tree node's Tag carries the device's XmlNode; if the device has no
                // AV_SYNC_DELAY child, SelectSingleNode gives null and the loop below throws into
                // the catch block.
                XmlNode curDevNode = (XmlNode)m_curDevTreeNode.Tag;
                XmlNode curAvssyncNode = curDevNode.SelectSingleNode("AV_SYNC_DELAY");
                // Children are removed from the last index down because ChildNodes shifts after
                // each removal, and a forward loop would skip every other node. The whole element
                // is then rebuilt, so its ITEM children always match the dictionary in its
                // enumeration order.
                for (int i = curAvssyncNode.ChildNodes.Count - 1; i >= 0; i--)
                {
                    curAvssyncNode.RemoveChild(curAvssyncNode.ChildNodes[i]);
                }

                // One ITEM element per sample rate; both Edited flags are set inside the loop, so
                // an empty dictionary leaves AV_SYNC_DELAY emptied but not flagged.
                foreach (var item in m_AVSyncDelayList)
                {
                    XmlElement elem = curAvssyncNode.OwnerDocument.CreateElement("ITEM");
                    elem.SetAttribute("SampleRateInHz", item.Key);
                    elem.SetAttribute("DelayInMicroSec", item.Value);
                    curAvssyncNode.AppendChild(elem);
                    ((XmlElement)elem.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)curDevNode).SetAttribute("Edited", "true");
                }

            }
            catch (Exception ex)
            {
                // The message names the full uint range, 0 to 4294967295, because the converter
                // expects a 32-bit unsigned value.
                String errorMsg = "Invalid parameter! Please enter value between 0 to " + UInt32.MaxValue;
                m_errorProvider.SetError(delayTextbox, errorMsg);
                //Show text box in error color
                Logger.Instance.Log(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Error, GetType().Name, "[Internal] Exception in UpdateAVSyncDelayValue:" + errorMsg + "." + ex.Message);
            }
        }

        /// <summary>
        /// Lays out one row per child of devInfoNode, top to bottom, in the group box. Each row
        /// moves yPos down by 25, and tab indexes continue after devTypeComboBox. Each row that is
        /// built records a value label in m_dic_trgtSpecDevInfoItem_idLabels under the item name.
        /// Because Add throws on a duplicate key, two children with the same name stop the build
        /// with an exception.
        /// </summary>
        private void GenerateCtrlsForTargetSpecDevInfo(System.Xml.XmlNode devInfoNode)
        {
            // These three collections are reset for every rebuild; the check box lists are reset
            // only inside their own branches.
            m_dic_trgtSpecDevInfoItem_idLabels.Clear();
            m_shareChanelTxtBoxList.Clear();
            m_slotNumberTxtBoxList.Clear();

            XmlNode sampleRateDefinitions = GetSampleRateDefinitionsXml();
            XmlNode afeBytesPerSampleDefinitions = GetAfeBytesPerSamplerateDefinitionsXml();

            // Layout: rows start at y=23, name labels at x=21, inputs line up with
            // devTypeComboBox's left edge, and value labels sit at x=525.
            int yPos = 23;
            int tabOrder = this.devTypeComboBox.TabIndex + 1;
            int leftMargin = 21;

            foreach (XmlNode devInfoItemXml in devInfoNode)
            {
                // Every child needs "name" and "value" attributes; a missing one makes Attributes
                // return null and the call throws.
                string devInfoItemXmlName = devInfoItemXml.Attributes["name"].Value;
                if (devInfoItemXmlName == "SampleRateMask")
                {
                    // lableYpos keeps the first line of this row so that the labels align with the
                    // top line of check boxes even after the boxes wrap.
                    int xPos = this.devTypeComboBox.Location.X;
                    int lableYpos = yPos;
                    int checkBoxorder = 1;
                    m_sampleRateCheckBoxList.Clear();
                    foreach (XmlNode item in sampleRateDefinitions)
                    {
                        string sampleRate = item.Attributes["name"].Value;
                        CheckBox checkBox = new CheckBox();
                        checkBox.AutoSize = true;
                        // The box is enabled, given its handler, and then disabled, so sample-rate
                        // boxes are never editable here, whatever m_isReadOnly says.
                        checkBox.Enabled = true;
                        checkBox.CheckedChanged += SampleRateChkBox_CheckedChanged;
                        checkBox.Enabled = false;
                        checkBox.Location = new Point(xPos, yPos);
                        xPos = xPos + 75;
                        checkBox.Name = sampleRate;
                        checkBox.Size = new System.Drawing.Size(70, 17);
                        checkBox.TabIndex = tabOrder;
                        tabOrder++;
                        checkBox.Text = sampleRate;
                        checkBox.UseVisualStyleBackColor = true;
                        m_sampleRateCheckBoxList.Add(checkBox);
                        this.tsDevInfo_groupBox.Controls.Add(checkBox);
                        // The boxes wrap four to a line. For example, with six rates, boxes 1 to 4
                        // sit at X, X+75, X+150 and X+225; after the fourth, x resets and yPos
                        // grows by 20, so boxes 5 and 6 go on a second line.
                        if(checkBoxorder % 4 == 0)
                        {
                            xPos = this.devTypeComboBox.Location.X;
                            yPos = yPos + 20;
                        }
                        checkBoxorder++;
                    }

                    //set label:
                    Label lblDevInfoItemName = new Label();
                    lblDevInfoItemName.Text = devInfoItemXml.Attributes["name"].Value + ": ";
                    lblDevInfoItemName.Location = new Point(leftMargin, lableYpos);
                    lblDevInfoItemName.AutoSize = true;
                    lblDevInfoItemName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
                    this.tsDevInfo_groupBox.Controls.Add(lblDevInfoItemName);

                    // The mask is applied after the CheckedChanged handler is attached, so any box
                    // this call checks also runs SampleRateChkBox_CheckedChanged.
                    UpdateSampleRateCheckBoxsBasedOnMaskValue(m_sampleRateCheckBoxList, devInfoItemXml.Attributes["value"].Value);
                    Label lblDevInfoItemID = new Label();
                    lblDevInfoItemID.Text = devInfoItemXml.Attributes["value"].Value;
                    lblDevInfoItemID.Location = new Point(525, lableYpos);
                    lblDevInfoItemID.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
                    this.tsDevInfo_groupBox.Controls.Add(lblDevInfoItemID);
                    // With six rates, yPos has already grown by 20 for the wrap, so this row takes
                    // 45 pixels in total.
                    yPos = yPos + 25;
                    m_dic_trgtSpecDevInfoItem_idLabels.Add(devInfoItemXmlName, lblDevInfoItemID);
                }
                else if (devInfoItemXmlName == "AfeBitsPerSampleMask")
                {
                    int xPos = this.devTypeComboBox.Location.X;
                    m_afeBytePerSrCheckBoxList.Clear();
                    foreach (XmlNode item in afeBytesPerSampleDefinitions)
                    {
                        string afeBytesPerSampleItem = item.Attributes["name"].Value;
                        CheckBox checkBox = new CheckBox();
                        checkBox.AutoSize = true;
                        checkBox.Enabled = true;
                        checkBox.Location = new Point(xPos, yPos);
                        xPos = xPos + 60;
                        checkBox.Name = afeBytesPerSampleItem;
                        checkBox.Size = new System.Drawing.Size(56, 17);
                        checkBox.TabIndex = tabOrder;
                        tabOrder++;
                        checkBox.Text = afeBytesPerSampleItem;
                        checkBox.UseVisualStyleBackColor = true;
                        checkBox.CheckedChanged += BitsPerSampleChkBox_CheckedChanged;
                        m_afeBytePerSrCheckBoxList.Add(checkBox);
                        this.tsDevInfo_groupBox.Controls.Add(checkBox);
                        // Unlike the sample-rate boxes, these stay enabled unless the designer is
                        // read-only.
                        if(m_isReadOnly)
                        {
                            checkBox.Enabled = false;
                        }
                    }

                    //set label:
                    Label lblDevInfoItemName = new Label();
                    lblDevInfoItemName.Text = devInfoItemXml.Attributes["name"].Value + ": ";
                    lblDevInfoItemName.Location = new Point(leftMargin, yPos);
                    lblDevInfoItemName.AutoSize = true;
                    lblDevInfoItemName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
                    this.tsDevInfo_groupBox.Controls.Add(lblDevInfoItemName);

                    // As with the sample rates, the handler is already attached, so check states
                    // set from the mask also raise BitsPerSampleChkBox_CheckedChanged.
                    UpdateCheckBoxsBasedOnMaskValue(m_afeBytePerSrCheckBoxList, devInfoItemXml.Attributes["value"].Value);
                    Label lblDevInfoItemID = new Label();
                    lblDevInfoItemID.Text = devInfoItemXml.Attributes["value"].Value;
                    lblDevInfoItemID.Location = new Point(525, yPos);
                    lblDevInfoItemID.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
                    this.tsDevInfo_groupBox.Controls.Add(lblDevInfoItemID);
                    yPos = yPos + 25;
                    m_dic_trgtSpecDevInfoItem_idLabels.Add(devInfoItemXmlName, lblDevInfoItemID);
                }
                else if (devInfoItemXmlName.StartsWith("SharedChannel_"))
                {
                    //set label:
                    Label lblDevInfoItemName = new Label();
                    lblDevInfoItemName.Text = devInfoItemXml.Attributes["name"].Value + ": ";
                    lblDevInfoItemName.Location = new Point(leftMargin, yPos);
                    lblDevInfoItemName.AutoSize = true;
                    lblDevInfoItemName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
                    this.tsDevInfo_groupBox.Controls.Add(lblDevInfoItemName);

                    //creating textBox.
                    TextBox txtBox = new TextBox();
                    txtBox.Name = devInfoItemXmlName;
                    string value = devInfoItemXml.Attributes["value"].Value;
                    txtBox.Location = new Point(this.devTypeComboBox.Location.X, yPos);
                    txtBox.Size = new System.Drawing.Size(343, 21);
                    txtBox.TabIndex = tabOrder;
                    tabOrder++;
                    // In decimal mode the stored hex string is shown in decimal: "0x1F" loses its
                    // first two characters to give "1F", which parses to 31 and is shown as "31".
                    // Without the prefix the value is still read as hex, so "10" is shown as "16".
                    // A value that is not valid hex throws, and nothing here catches it.
                    if (decRadioButton.Checked)
                    {
                        string tmpValue = value;
                        if (value.Contains("0x"))
                        {
                            tmpValue = value.Substring(2);
                        }
                        uint number = UInt32.Parse(tmpValue, NumberStyles.HexNumber);
                        tmpValue = number.ToString();
                        txtBox.Text = tmpValue;
                    }
                    else
                    {
                        txtBox.Text = value;
                    }

                    txtBox.Enter += ShareChannelTextBox_Enter;
                    this.tsDevInfo_groupBox.Controls.Add(txtBox);
                    m_shareChanelTxtBoxList.Add(txtBox);
                    // When read-only, this box is both disabled and set ReadOnly, unlike the slot
                    // number and slot mask boxes, which are only set ReadOnly.
                    if (m_isReadOnly)
                    {
                        txtBox.Enabled = false;
                    }
                    // The label stays hidden but is still registered in the dictionary, so every
                    // row type has an entry there.
                    Label lablevid = new Label();
                    lablevid.Location = new Point(525, yPos);
                    lablevid.Text = value;
                    lablevid.Visible = false;
                    lablevid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
                    this.tsDevInfo_groupBox.Controls.Add(lablevid);
                    yPos = yPos + 25;
                    m_dic_trgtSpecDevInfoItem_idLabels.Add(devInfoItemXmlName, lablevid);
                    if (m_isReadOnly)
                    {
                        txtBox.ReadOnly = true;
                    }
                }
                else if (devInfoItemXmlName.StartsWith("SlotNumber_"))
                {
                    //set label:
                    Label lblDevInfoItemName = new Label();
                    lblDevInfoItemName.Text = devInfoItemXml.Attributes["name"].Value + ": ";
                    lblDevInfoItemName.Location = new Point(leftMargin, yPos);
                    lblDevInfoItemName.AutoSize = true;
                    lblDevInfoItemName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
                    this.tsDevInfo_groupBox.Controls.Add(lblDevInfoItemName);

                    //creating textBox.
                    TextBox txtBox = new TextBox();
                    txtBox.Name = devInfoItemXmlName;
                    string value = devInfoItemXml.Attributes["value"].Value;
                    txtBox.Location = new Point(this.devTypeComboBox.Location.X, yPos);
                    txtBox.Size = new System.Drawing.Size(343, 21);
                    txtBox.TabIndex = tabOrder;
                    tabOrder++;

                    if (decRadioButton.Checked)
                    {
                        string tmpValue = value;
                        if (value.Contains("0x"))
                        {
                            tmpValue = value.Substring(2);
                        }
                        uint number = UInt32.Parse(tmpValue, NumberStyles.HexNumber);
                        tmpValue = number.ToString();
                        txtBox.Text = tmpValue;
                    }
                    else
                    {
                        txtBox.Text = value;
                    }
                    // When read-only, slot number boxes stay enabled but become ReadOnly, so their
                    // Enter handler can still run.
                    txtBox.Enter += SlotNumberTextBox_Enter;
                    this.tsDevInfo_groupBox.Controls.Add(txtBox);
                    m_slotNumberTxtBoxList.Add(txtBox);

                    Label lablevid = new Label();
                    lablevid.Location = new Point(525, yPos);
                    lablevid.Text = value;
                    lablevid.Visible = false;
                    lablevid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
                    this.tsDevInfo_groupBox.Controls.Add(lablevid);
                    yPos = yPos + 25;
                    m_dic_trgtSpecDevInfoItem_idLabels.Add(devInfoItemXmlName, lablevid);
                    if (m_isReadOnly)
                    {
                        txtBox.ReadOnly = true;
                    }
                }
                else if (devInfoItemXmlName.StartsWith("SlotMask"))
                {
                    //set label:
                    Label lblDevInfoItemName = new Label();
                    lblDevInfoItemName.Text = devInfoItemXml.Attributes["name"].Value + ": ";
                    lblDevInfoItemName.Location = new Point(leftMargin, yPos);
                    lblDevInfoItemName.AutoSize = true;
                    lblDevInfoItemName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
                    this.tsDevInfo_groupBox.Controls.Add(lblDevInfoItemName);

                    //creating textBox.
                    TextBox txtBox = new TextBox();
                    txtBox.Name = devInfoItemXmlName;
                    string value = devInfoItemXml.Attributes["value"].Value;
                    txtBox.Location = new Point(this.devTypeComboBox.Location.X, yPos);
                    txtBox.Size = new System.Drawing.Size(343, 21);
                    txtBox.TabIndex = tabOrder;
                    tabOrder++;
                    if (decRadioButton.Checked)
                    {
                        string tmpValue = value;
                        if (value.Contains("0x"))
                        {
                            tmpValue = value.Substring(2);
                        }

                        // Same hex-to-decimal conversion as above, written in one step: "0x0F"
                        // gives "15".
                        tmpValue = UInt32.Parse(tmpValue, NumberStyles.HexNumber).ToString();
                        txtBox.Text = tmpValue;
                    }
                    else
                    {
                        txtBox.Text = value;
                    }

                    txtBox.Enter += SlotMaskTextBox_Enter;
                    this.tsDevInfo_groupBox.Controls.Add(txtBox);
                    // Slot mask boxes go into the same list as the slot number boxes, so that list
                    // holds both kinds in row order.
                    m_slotNumberTxtBoxList.Add(txtBox);

                    Label lablevid = new Label();
                    lablevid.Location = new Point(525, yPos);
                    lablevid.Text = value;
                    lablevid.Visible = false;
                    lablevid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
                    this.tsDevInfo_groupBox.Controls.Add(lablevid);
                    yPos = yPos + 25;
                    m_dic_trgtSpecDevInfoItem_idLabels.Add(devInfoItemXmlName, lablevid);
                    if (m_isReadOnly)
                    {
                        txtBox.ReadOnly = true;
                    }
                }
                else
                {

                    // Any other item name needs a definition list; without one, the user is told,
                    // the item is skipped with no row space used, and it gets no dictionary entry.
                    XmlNode xmlForItem = GetXmlDefinitionForDevInfoItem(devInfoItemXmlName);
                    if (xmlForItem == null)
                    {
                        MessageBox.Show("Cannot generate UI control for: '" + devInfoItemXmlName + "'. Cannot find data for this item.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        continue;
                    }

                    //Setting combo box control:
                    ComboBox cmb = new ComboBox();
                    cmb.Name = devInfoItemXmlName;
                    string cmbInitalID = devInfoItemXml.Attributes["value"].Value;
                    // FindAItemDefName maps the stored ID to a definition name; an empty result is
                    // treated below as an unknown ID.
                    string cmbInitialDefName = FindAItemDefName(cmbInitalID, xmlForItem);
                    cmb.Location = new Point(this.devTypeComboBox.Location.X, yPos);
                    cmb.BackColor = System.Drawing.Color.White;
                    cmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                    cmb.FormattingEnabled = true;
                    cmb.Size = new System.Drawing.Size(343, 21);
                    cmb.TabIndex = tabOrder;
                    tabOrder++;


                    //Hard code:
                    if (devInfoItemXmlName == "DirectionMask" || devInfoItemXmlName == "ChannelConfig")
                    {
                        cmb.Enabled = false;
                        if (devInfoItemXmlName == "ChannelConfig")
                        {
                            m_ChannelConfigcmbBox = cmb;
                            m_curDevChannelID = cmbInitalID;
                            // Substring(2) drops the first two characters, taken as the "0x"
                            // prefix, before the hex parse; for example, "0x0003" gives 3. An ID
                            // shorter than two characters or not in hex throws. Channel types are
                            // bound from this ID before this combo's own items are added.
                            int tmpChanelID = int.Parse(cmbInitalID.Substring(2), NumberStyles.HexNumber);
                            DynamicBindingChannelTypes(tmpChanelID);

                        }
                    }

                    // The drop-down lists every definition name in document order; each definition
                    // child needs a "name" attribute.
                    foreach (XmlNode channelXml in xmlForItem)
                    {
                        string channelName = channelXml.Attributes["name"].Value;
                        cmb.Items.Add(channelName);
                    }

                    // An unknown ID is added as an extra item and selected, so the combo still
                    // shows the stored value instead of appearing blank.
                    if (cmbInitialDefName == "")
                    {
                        MessageBox.Show(devInfoItemXml.Attributes["name"].Value + "ID is unknown: '" + cmbInitalID + "'.", "Warning!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        cmb.Items.Add(cmbInitalID);
                        cmb.Text = cmbInitalID;
                    }
                    else
                    {
                        // With DropDownList style, setting Text selects the item with that string,
                        // which exists because all definition names were just added.
                        cmb.Text = cmbInitialDefName;
                    }

                    //set label:
                    Label lblDevInfoItemName = new Label();
                    lblDevInfoItemName.Text = devInfoItemXml.Attributes["name"].Value + ": ";
                    lblDevInfoItemName.Location = new Point(leftMargin, yPos);
                    lblDevInfoItemName.AutoSize = true;
                    lblDevInfoItemName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
                    this.tsDevInfo_groupBox.Controls.Add(lblDevInfoItemName);

                    //Set Label
                    Label lblDevInfoItemID = new Label();
                    // This label shows the raw ID and is kept in the dictionary by item name.
                    lblDevInfoItemID.Location = new Point(525, yPos);
                    lblDevInfoItemID.Text = devInfoItemXml.Attributes["value"].Value;
                    lblDevInfoItemID.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
                    this.tsDevInfo_groupBox.Controls.Add(lblDevInfoItemID);

                    this.tsDevInfo_groupBox.Controls.Add(cmb);
                    // The definition node is stored in Tag so the list of IDs and names stays
                    // reachable from the combo itself.
                    cmb.Tag = xmlForItem;
                    yPos = yPos + 25;
                    m_dic_trgtSpecDevInfoItem_idLabels.Add(devInfoItemXmlName, lblDevInfoItemID);
                    // SelectionChangeCommitted fires only when the user commits a choice, so
                    // setting Text above does not trigger the handler.
                    cmb.SelectionChangeCommitted += TargetSpecificDevInfoComboBox_SelectionChangeCommitted;
                    if (m_isReadOnly)
                    {
                        cmb.Enabled = false;
                    }
                }
            }
        }
    }
}
