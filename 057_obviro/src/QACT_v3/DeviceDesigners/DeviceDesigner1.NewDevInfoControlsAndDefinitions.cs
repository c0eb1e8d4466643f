/*
 * Builds the rows of the target-specific device info group box from the children of a device info
 * XML node, one row per named property, and supports filling and resetting the rest of the device
 * designer form. GenerateCtrlsForTargetSpecDevInfoForAddingDev picks a control kind from each
 * property name: check box groups for the sample rate and AFE bits-per-sample masks, text boxes
 * for shared channel and slot entries, and drop-down lists filled from definitions found through
 * GetXmlDefinitionForDevInfoItem. Every row registers a value label in
 * m_dic_trgtSpecDevInfoItem_idLabels under its property name. When a device is being edited, the
 * stored direction, channel and sample rate values are preset and locked. The remaining methods
 * turn hex masks into check states, translate between definition IDs and names, restack and clear
 * the form, build a 64-bit file type ID and append a verified device node to the properties list.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using ResourcesLibrary;

#endregion

namespace QACT_v3.DeviceDesigners
{
    public partial class DeviceDesigner1 : BaseDeviceDesigner
    {
        #region Instance Methods

        // get the drop down items for target specific device info
        private void GenerateCtrlsForTargetSpecDevInfoForAddingDev(XmlNode devInfoNode, XmlNode devTypeNode,
                                                                   bool editingDev)
        {
            // These hold the IDs read from the device type node in edit mode and the display names
            // matched to those IDs while the combo boxes are filled. Each stays empty when adding
            // a device or when its value is not found, and the edit-mode presets further down read
            // them.
            var trgtSpecDevDirectID = "";
            var trgtSpecDevChannelsID = "";
            var trgtSpecDevSampeRatesMask = "";
            var chanelCfgStr = "";
            var dirDevNameStr = "";

            // The three DEV_INFO lookups run in order inside one try block. A missing node or
            // value attribute throws a NullReferenceException, which is logged. Values read before
            // the failing lookup are kept, and every value from that lookup onward stays empty.
            if (editingDev)
            {
                try
                {
                    trgtSpecDevDirectID = devTypeNode.SelectSingleNode("DEV_INFO[@name='DirectionMask']").Attributes[
                        "value"].Value;
                    trgtSpecDevChannelsID = devTypeNode.SelectSingleNode("DEV_INFO[@name='ChannelConfig']").Attributes[
                        "value"].Value;
                    trgtSpecDevSampeRatesMask = devTypeNode.SelectSingleNode("DEV_INFO[@name='SampleRateMask']").
                                                    Attributes["value"].Value;
                }
                catch (Exception ee)
                {
                    // TargetSite can be null, and then the log line names no method.
                    var methodName = ee.TargetSite == null ? "" : ee.TargetSite.Name;
                    Logger.Instance.Log(LogMsgTypes.Error, GetType().Name,
                        "[Internal] Exception in " + methodName + "." + ee.Message);
                }
            }

            // The label dictionary and text box lists are rebuilt on every call. Without clearing,
            // a second call with the same property names would make Dictionary.Add throw
            // ArgumentException for a key already present.
            m_dic_trgtSpecDevInfoItem_idLabels.Clear();

            m_shareChanelTxtBoxList.Clear();
            m_slotNumberTxtBoxList.Clear();

            // Both definition nodes are looked up once, before the loop, and are only enumerated
            // when a SampleRateMask or AfeBitsPerSampleMask child is met.
            var sampleRateDefsXml = GetSampleRateDefinitionsXml();
            var afeBytesPerSampleDefsXmk = GetAfeBytesPerSamplerateDefinitionsXml();

            // Tab order continues after the device type combo box. Every check box, text box or
            // combo box created below takes the next index, so tabbing follows the order of the
            // XML children.
            var curTabMajOrder = devTypeComboBox.TabIndex + 1;
            // curPanelLoc is the X of the bold name labels, and nextCtrlLoc is the Y of the next
            // row, growing by 25 pixels per row. Inputs align with the device type combo box X,
            // and value labels sit at X 525.
            var curPanelLoc = 21;
            var nextCtrlLoc = 23;
            foreach (XmlNode child in devInfoNode)
            {
                // Every child must carry a name attribute. The name picks the branch below: exact
                // matches are tested first, then prefixes.
                string propName = child.Attributes["name"].Value;
                if (propName == "SampleRateMask")
                {
                    // labelLoc keeps the Y of the first check box row, so the name label and the
                    // mask label line up with it even after the boxes wrap onto more rows.
                    var labelLoc = nextCtrlLoc;
                    var location_X = devTypeComboBox.Location.X;
                    m_sampleRateCheckBoxList.Clear();
                    var curTabMinOrder = 1;
                    // One check box per Samplerate definition child, using its name attribute as
                    // both Name and Text.
                    foreach (XmlNode sampleRateDef in sampleRateDefsXml)
                    {
                        var strSampleRate = sampleRateDef.Attributes["name"].Value;
                        // In edit mode the boxes are disabled, so they only display the stored
                        // mask and the rates cannot be changed.
                        var chkBox = new CheckBox
                        {
                            AutoSize = true,
                            Enabled =
                                editingDev
                                    ? false
                                    : true,
                            Location = new System.Drawing.Point(location_X, nextCtrlLoc),
                            Name = strSampleRate,
                            Size = new System.Drawing.Size(70, 17),
                            TabIndex = curTabMajOrder,
                            Text = strSampleRate,
                            UseVisualStyleBackColor = true
                        };
                        location_X = location_X + 80;
                        curTabMajOrder++;
                        m_sampleRateCheckBoxList.Add(chkBox);
                        tsDevInfo_groupBox.Controls.Add(chkBox);
                        // The handler is attached before any presetting, so checking boxes from a
                        // stored mask further down raises CheckedChanged for each box whose state
                        // changes.
                        chkBox.CheckedChanged += SampleRateChkBox_CheckedChanged;

                        // curTabMinOrder counts boxes from 1. For example, with six definitions
                        // and the combo box at X, boxes one to four sit at X, X+80, X+160 and
                        // X+240. The fourth box wraps the layout 25 pixels down, and boxes five
                        // and six take X and X+80 there.
                        if (curTabMinOrder % 4 == 0)
                        {
                            location_X = devTypeComboBox.Location.X;
                            nextCtrlLoc = nextCtrlLoc + 25;
                        }
                        curTabMinOrder++;
                    }

                    var newLabel = new Label();
                    newLabel.Text = child.Attributes["name"].Value + ": ";
                    newLabel.Location = new System.Drawing.Point(curPanelLoc, labelLoc);
                    newLabel.AutoSize = true;
                    newLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F,
                        System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
                    tsDevInfo_groupBox.Controls.Add(newLabel);

                    // The mask label starts at "0x00000000" and is registered under the property
                    // name, so the displayed mask can be reached through the dictionary after this
                    // method returns.
                    var newMaskValueLabel = new Label
                    {
                        Location = new System.Drawing.Point(525, labelLoc),
                        Text = "0x00000000",
                        Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular,
                            System.Drawing.GraphicsUnit.Point, 0)
                    };
                    tsDevInfo_groupBox.Controls.Add(newMaskValueLabel);

                    // One extra row step is needed here, because the wrap inside the loop only
                    // moves down after a full group of four; with six boxes this steps past the
                    // second, partial row.
                    nextCtrlLoc = nextCtrlLoc + 25;

                    // Dictionary.Add throws if the same property name appears twice among the
                    // children.
                    m_dic_trgtSpecDevInfoItem_idLabels.Add(propName, newMaskValueLabel);

                    // This runs only when editing and a mask was read. The boxes are set from the
                    // mask, and the label shows the stored string exactly as read.
                    if (editingDev && trgtSpecDevSampeRatesMask != "")
                    {
                        UpdateSampleRateCheckBoxsBasedOnMaskValue(m_sampleRateCheckBoxList,
                            trgtSpecDevSampeRatesMask);
                        newMaskValueLabel.Text = trgtSpecDevSampeRatesMask;
                    }
                }
                else if (propName == "AfeBitsPerSampleMask")
                {
                    // The AFE bits-per-sample boxes form one row, 60 pixels apart, with no
                    // wrapping. They stay enabled even in edit mode and are not preset from stored
                    // data here, so their mask label keeps "0x00000000".
                    var location_X = devTypeComboBox.Location.X;
                    m_afeBytePerSrCheckBoxList.Clear();

                    foreach (XmlNode defNode in afeBytesPerSampleDefsXmk)
                    {
                        var afeBytesPerSample = defNode.Attributes["name"].Value;
                        var chkBox = new CheckBox
                        {
                            AutoSize = true,
                            Enabled = true,
                            Location = new System.Drawing.Point(location_X, nextCtrlLoc),
                            Name = afeBytesPerSample,
                            Size = new System.Drawing.Size(56, 17),
                            TabIndex = curTabMajOrder,
                            Text = afeBytesPerSample,
                            UseVisualStyleBackColor = true
                        };
                        location_X = location_X + 60;
                        curTabMajOrder++;
                        m_afeBytePerSrCheckBoxList.Add(chkBox);
                        tsDevInfo_groupBox.Controls.Add(chkBox);
                        chkBox.CheckedChanged += BitsPerSampleChkBox_CheckedChanged;
                    }

                    var newLabel = new Label();
                    newLabel.Text = child.Attributes["name"].Value + ": ";
                    // Unlike the sample rate case, the label uses the current row Y, which is the
                    // row of the boxes because nothing wraps.
                    newLabel.Location = new System.Drawing.Point(curPanelLoc, nextCtrlLoc);
                    newLabel.AutoSize = true;
                    newLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F,
                        System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
                    tsDevInfo_groupBox.Controls.Add(newLabel);

                    var newMaskValueLabel = new Label
                    {
                        Location = new System.Drawing.Point(525, nextCtrlLoc),
                        Text = "0x00000000",
                        Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular,
                            System.Drawing.GraphicsUnit.Point, 0)
                    };
                    tsDevInfo_groupBox.Controls.Add(newMaskValueLabel);
                    nextCtrlLoc = nextCtrlLoc + 25;
                    m_dic_trgtSpecDevInfoItem_idLabels.Add(propName, newMaskValueLabel);
                }
                else if (propName.StartsWith("SharedChannel_"))
                {
                    var newLabel = new Label();
                    newLabel.Text = child.Attributes["name"].Value + ": ";
                    newLabel.Location = new System.Drawing.Point(curPanelLoc, nextCtrlLoc);
                    newLabel.AutoSize = true;
                    newLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F,
                        System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
                    tsDevInfo_groupBox.Controls.Add(newLabel);


                    var newTxtBox = new TextBox
                    {
                        Name = propName,
                        Location = new System.Drawing.Point(devTypeComboBox.Location.X, nextCtrlLoc),
                        Size = new System.Drawing.Size(343, 21),
                        TabIndex = curTabMajOrder
                    };
                    // Entering this box runs ShareChannelTextBox_Enter. The box is also kept in
                    // m_shareChanelTxtBoxList, which is cleared at the top of each call.
                    newTxtBox.Enter += ShareChannelTextBox_Enter;
                    curTabMajOrder++;
                    tsDevInfo_groupBox.Controls.Add(newTxtBox);
                    m_shareChanelTxtBoxList.Add(newTxtBox);

                    // This value label is hidden and empty but still gets a dictionary entry, so
                    // every generated row, whatever its kind, can be looked up by property name.
                    var valueLable = new Label
                    {
                        Location = new System.Drawing.Point(525, nextCtrlLoc),
                        Text = "",
                        Visible = false,
                        Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular,
                            System.Drawing.GraphicsUnit.Point, 0)
                    };
                    tsDevInfo_groupBox.Controls.Add(valueLable);
                    nextCtrlLoc = nextCtrlLoc + 25;
                    m_dic_trgtSpecDevInfoItem_idLabels.Add(propName, valueLable);
                }
                else if (propName.StartsWith("SlotNumber_"))
                {
                    var newLabel = new Label();
                    newLabel.Text = child.Attributes["name"].Value + ": ";
                    newLabel.Location = new System.Drawing.Point(curPanelLoc, nextCtrlLoc);
                    newLabel.AutoSize = true;
                    newLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F,
                        System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
                    tsDevInfo_groupBox.Controls.Add(newLabel);


                    var newTxtBox = new TextBox
                    {
                        Name = propName,
                        Location = new System.Drawing.Point(devTypeComboBox.Location.X, nextCtrlLoc),
                        Size = new System.Drawing.Size(343, 21),
                        TabIndex = curTabMajOrder
                    };
                    newTxtBox.Enter += SlotNumberTextBox_Enter;
                    curTabMajOrder++;
                    tsDevInfo_groupBox.Controls.Add(newTxtBox);
                    m_slotNumberTxtBoxList.Add(newTxtBox);

                    var valueLable = new Label
                    {
                        Location = new System.Drawing.Point(525, nextCtrlLoc),
                        Text = "",
                        Visible = false,
                        Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular,
                            System.Drawing.GraphicsUnit.Point, 0)
                    };
                    tsDevInfo_groupBox.Controls.Add(valueLable);
                    nextCtrlLoc = nextCtrlLoc + 25;
                    m_dic_trgtSpecDevInfoItem_idLabels.Add(propName, valueLable);
                }
                else if (propName.StartsWith("SlotMask"))
                {
                    var newLabel = new Label();
                    newLabel.Text = child.Attributes["name"].Value + ": ";
                    newLabel.Location = new System.Drawing.Point(curPanelLoc, nextCtrlLoc);
                    newLabel.AutoSize = true;
                    newLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F,
                        System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
                    tsDevInfo_groupBox.Controls.Add(newLabel);


                    var newTxtBox = new TextBox
                    {
                        Name = propName,
                        Location = new System.Drawing.Point(devTypeComboBox.Location.X, nextCtrlLoc),
                        Size = new System.Drawing.Size(343, 21),
                        TabIndex = curTabMajOrder
                    };
                    newTxtBox.Enter += SlotMaskTextBox_Enter;
                    curTabMajOrder++;
                    tsDevInfo_groupBox.Controls.Add(newTxtBox);
                    // Slot mask boxes go into the same list as slot number boxes, although they
                    // get SlotMaskTextBox_Enter instead of the slot number handler.
                    m_slotNumberTxtBoxList.Add(newTxtBox);

                    var valueLable = new Label
                    {
                        Location = new System.Drawing.Point(525, nextCtrlLoc),
                        Text = "",
                        Visible = false,
                        Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular,
                            System.Drawing.GraphicsUnit.Point, 0)
                    };
                    tsDevInfo_groupBox.Controls.Add(valueLable);
                    nextCtrlLoc = nextCtrlLoc + 25;
                    m_dic_trgtSpecDevInfoItem_idLabels.Add(propName, valueLable);
                }
                else
                {
                    // Any other name needs a definitions node. GetXmlDefinitionForDevInfoItem
                    // returns null for a name it does not know or for a list missing from the
                    // definitions XML.
                    var definitionsXmlNode = GetXmlDefinitionForDevInfoItem(propName);
                    if (definitionsXmlNode == null)
                    {
                        // On a missing definition the user sees an error, and the property gets no
                        // row, no tab index and no dictionary entry, so the following rows move up
                        // into its place.
                        MessageBox.Show("Cannot generate UI control for: '" + propName + "'.", "Error!!!",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        continue;
                    }

                    // DropDownList limits the choice to the listed items.
                    var comboBox = new ComboBox
                    {
                        Name = propName,
                        Location = new System.Drawing.Point(devTypeComboBox.Location.X, nextCtrlLoc),
                        BackColor = System.Drawing.Color.White,
                        DropDownStyle = ComboBoxStyle.DropDownList,
                        FormattingEnabled = true,
                        Size = new System.Drawing.Size(343, 21),
                        TabIndex = curTabMajOrder
                    };
                    curTabMajOrder++;
                    // Because the placeholder is item 0, the definition child at position i
                    // appears at combo index i + 1.
                    comboBox.Items.Add(STR_SELECT_ONE);
                    foreach (XmlNode itemNode in definitionsXmlNode)
                    {
                        var itemName = itemNode.Attributes["name"].Value;
                        comboBox.Items.Add(itemName);

                        // While filling, the name whose ID attribute equals the stored ID is
                        // remembered for the edit presets. The comparison is on raw strings, and
                        // if several items share that ID the last one wins. For these two
                        // properties every item needs an ID attribute.
                        if (propName == "ChannelConfig")
                        {
                            if (itemNode.Attributes["ID"].Value == trgtSpecDevChannelsID)
                            {
                                chanelCfgStr = itemName;
                            }
                        }
                        else if (propName == "DirectionMask")
                        {
                            if (itemNode.Attributes["ID"].Value == trgtSpecDevDirectID)
                            {
                                dirDevNameStr = itemName;
                            }
                        }
                    }
                    // With DropDownList, setting Text selects the matching placeholder item.
                    comboBox.Text = STR_SELECT_ONE;
                    tsDevInfo_groupBox.Controls.Add(comboBox);

                    var leftLable = new Label();
                    leftLable.Text = child.Attributes["name"].Value + ": ";
                    leftLable.Location = new System.Drawing.Point(curPanelLoc, nextCtrlLoc);
                    leftLable.AutoSize = true;
                    leftLable.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F,
                        System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
                    tsDevInfo_groupBox.Controls.Add(leftLable);

                    var valueLable = new Label
                    {
                        Location = new System.Drawing.Point(525, nextCtrlLoc),
                        Text = "",
                        Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular,
                            System.Drawing.GraphicsUnit.Point, 0)
                    };
                    tsDevInfo_groupBox.Controls.Add(valueLable);

                    // The definitions node rides on the combo box Tag, so the list the items came
                    // from can be reached from the control alone.
                    comboBox.Tag = definitionsXmlNode;

                    nextCtrlLoc = nextCtrlLoc + 25;

                    m_dic_trgtSpecDevInfoItem_idLabels.Add(propName, valueLable);

                    // In edit mode only DirectionMask and ChannelConfig are preset: the matched
                    // name is shown, the stored ID goes into the value label, and the combo box is
                    // locked. Every other combo box stays at the placeholder and enabled.
                    if (editingDev)
                    {
                        switch (propName)
                        {
                            case "DirectionMask":
                                comboBox.Text = dirDevNameStr;
                                comboBox.Enabled = false;
                                valueLable.Text = trgtSpecDevDirectID;
                                break;
                            case "ChannelConfig":
                                comboBox.Text = chanelCfgStr;
                                comboBox.Enabled = false;
                                valueLable.Text = trgtSpecDevChannelsID;
                                break;
                        }
                    }

                    // SelectionChangeCommitted is raised only by a user choice, so neither the
                    // placeholder nor the edit presets set above reach the handler.
                    comboBox.SelectionChangeCommitted += TargetSpecificDevInfoComboBox_SelectionChangeCommitted;
                }
            }
        }

        /// <summary>
        /// Returns the INDEX element named Samplerate under DEFINITIONS/INDEX_LIST of the current
        /// device definitions, or null when it is absent. Its children become the sample rate check
        /// boxes.
        /// </summary>
        private XmlNode GetSampleRateDefinitionsXml()
        {
            var typeInfoXml =
                m_curDevDefXml.SelectSingleNode("DEFINITIONS/INDEX_LIST/INDEX[@name='Samplerate']");
            return typeInfoXml;
        }

        /// <summary>
        /// Returns the AFEBYTEPERSAMPLE_LIST node, whose children become the bits-per-sample check
        /// boxes, or null when the list is absent.
        /// </summary>
        private XmlNode GetAfeBytesPerSamplerateDefinitionsXml()
        {
            var typeInfoXml = m_curDevDefXml.SelectSingleNode("DEFINITIONS/AFEBYTEPERSAMPLE_LIST");
            return typeInfoXml;
        }


        /// <summary>
        /// Maps a device info property name to the node whose children fill its combo box. Names
        /// match case-sensitively, so AfePortId and AfePortID pick different lists, and an unknown
        /// name returns null.
        /// </summary>
        private XmlNode GetXmlDefinitionForDevInfoItem(string name)
        {
            var typeInfoXml = m_curDevDefXml;
            XmlNode definitionsXmlNode = null;
            switch (name)
            {
                // Both codec path entries use m_codecPrptyXml rather than the device definitions.
                case "CodecPathId":
                case "CodecPathId2":
                    definitionsXmlNode = m_codecPrptyXml;
                    break;
                case "AfePortId":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/AFEPORT_LIST");
                    break;
                case "AfeChannelMode":
                    // The channel mode list depends on the current device type, so Label_devTypeID
                    // must already hold its ID when the rows are generated. The text goes into the
                    // XPath as is; an empty label matches only an element whose ID attribute is
                    // empty.
                    var deviceTypeID = Label_devTypeID.Text;
                    definitionsXmlNode =
                        typeInfoXml.SelectSingleNode("DEFINITIONS/AFECHANNELMODE_LIST/DEVICEINFORTYPE[@ID='" +
                                                     deviceTypeID + "']");
                    break;
                case "AfeMonoStereo":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/AFEMONOSTEREO_LIST");
                    break;
                case "AfeWordSyncSrcSelect":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/AFESYNCSRCSELECT_LIST");
                    break;
                case "ChannelConfig":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/CHANNEL_LIST");
                    break;
                case "I2SMClkMode":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/I2SMSMODE_LIST");
                    break;
                case "OversampleRate":
                    definitionsXmlNode =
                        typeInfoXml.SelectSingleNode("DEFINITIONS/INDEX_LIST/INDEX[@name='OverSamplerate']");
                    break;
                case "DirectionMask":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/DEV_DIRECTION_LIST");
                    break;
                case "AfeQuantType":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/AFEQUANTTYPE_LIST");
                    break;
                case "AfeSlotNo":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/AFESLOTNO_LIST");
                    break;
                case "AfeDataOutEnableCtrl":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/AFEDATAOUTENABLECTRL_LIST");
                    break;
                case "AfeAuxMode":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/AFEAUXMODE_LIST");
                    break;
                case "AfeFrameSetting":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/AFEFRAMESETTING_LIST");
                    break;
                case "DataType":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/AFEDATATYPE_LIST");
                    break;
                case "AfeTimingMode":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/TIMINGMODE_LIST");
                    break;
                case "AfeSlimbusDevID_b":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/AFESLIMBUSDEVID_LIST");
                    break;
                case "AfeDataFormat_b":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/AFEDATAFORMAT_LIST");
                    break;
                case "AfeVirtualDataFormat_b":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/AFEVIRTUALDATAFORMAT_LIST");
                    break;
                case "AfeUsbDataFormat":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/AFEUSBDATAFORMAT_LIST");
                    break;
                case "AfeI2SDataType_b":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/AFEI2SDATAFORMAT_LIST");
                    break;
                // The HDMI data type uses the same list as the I2S data type.
                case "AfeHDMIDataType_b":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/AFEI2SDATAFORMAT_LIST");
                    break;
                case "AfePortId_b":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/AFEPORTBADGER_LIST");
                    break;
                case "AfeChannelMode_b":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/AFEI2SCHANNELMODEBADGER_LIST");
                    break;
                case "AfeMonoStereo_b":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/AFEI2SMONOSTEREOBADGER_LIST");
                    break;
                case "Mux_Select":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/MUXTYPEBADGER_LIST");
                    break;
                case "num_channels":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/TDM_SLOT_CONFIG_CHANNELS");
                    break;
                case "sample_rate":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/TDM_DEV_CONFIG_SAMPLERATE_LIST");
                    break;
                case "bit_width":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/TDM_SLOT_CONFIG_BITWIDTH");
                    break;
                case "AfeDataFormat":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/AFETDMDATAFORMAT_LIST");
                    break;
                case "SyncMode":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/AFE_PORT_TDM_SYNC_DATA");
                    break;
                case "SyncSrc":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/AFE_PORT_TDM_SYNC_SRC");
                    break;
                case "SlotsPerFrame":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/TDM_AFESLOTNO_LIST");
                    break;
                case "CtrlDataOutEnable":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/AFE_PORT_TDM_CTRL_DATA");
                    break;
                case "CtrlInvertSyncPulse":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/AFE_PORT_TDM_SYNC_PULSE");
                    break;
                case "CtrlSyncDataDelay":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/AFE_PORT_TDM_DATA_DELAY");
                    break;
                case "SlotWidth":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/SLOT_WIDTH_DATA");
                    break;
                case "ChannelConfig2":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/CHANNEL_LIST2");
                    break;
                case "AfePortID":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/PCIE_AFEPORT_LIST");
                    break;
                case "AfePcieDataFormat":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/AFEPCIEDATAFORMAT_LIST");
                    break;
                case "frame_size":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/FRAME_SIZE_DATA");
                    break;
                case "timer_source":
                    definitionsXmlNode = typeInfoXml.SelectSingleNode("DEFINITIONS/TIMER_SOURCE_DATA");
                    break;
            }
            return definitionsXmlNode;
        }

        /// <summary>
        /// Linear search that returns the name of the first child whose ID attribute equals id
        /// exactly, or "" when none does. Every child must be an element, since each is cast to
        /// XmlElement, and the matching child needs a name attribute.
        /// </summary>
        private string FindAItemDefName(string id, XmlNode defNode)
        {
            foreach (XmlNode dfn in defNode)
            {
                if (((XmlElement) dfn).HasAttribute("ID") && dfn.Attributes["ID"].Value == id)
                {
                    return dfn.Attributes["name"].Value;
                }
            }
            return "";
        }

        private void UpdateCheckBoxsBasedOnMaskValue(List<CheckBox> chkBoxList, string mask)
        {
            // The mask must start with a two-character prefix such as "0x"; Substring(2) strips it
            // before hex parsing. A string shorter than two characters throws here. A value
            // above 0x7FFFFFFF comes out negative (0xFFFFFFFF gives -1); only a value wider than
            // 32 bits overflows int and throws.
            var chanelMask = int.Parse(mask.Substring(2), System.Globalization.NumberStyles.HexNumber);

            // For example, "0x00000005" parses to 5, so boxes 0 and 2 are checked and all others
            // are cleared.
            if (chanelMask != 0 && chanelMask != -1)
            {
                int tmpMask;
                for (var i = 0; i < chkBoxList.Count; i++)
                {
                    // Box i follows bit i. From the 33rd box on, the int shift count wraps modulo
                    // 32, so box 32 reads bit 0 again.
                    tmpMask = chanelMask & (1 << i);
                    if (tmpMask != 0)
                    {
                        chkBoxList[i].Checked = true;
                    }
                    else
                    {
                        chkBoxList[i].Checked = false;
                    }
                }
            }
        }

        private void UpdateSampleRateCheckBoxsBasedOnMaskValue(List<CheckBox> chkBoxList, string mask)
        {
            // The rates come from the mask through SampleRates.GetSampleRateList. They are
            // compared by value with each box text, converted through GetSampleRateUintValue, so a
            // box is checked by the rate it shows rather than by its position in the list.
            var sampleRateIntValList = new List<uint>();
            var tmpSrHandler = new SampleRates();
            tmpSrHandler.GetSampleRateList(mask, ref sampleRateIntValList);

            // Same prefix and hex parsing as in UpdateCheckBoxsBasedOnMaskValue; a zero or
            // all-ones mask (parsed as -1) leaves the boxes as they are.
            var chanelMask = int.Parse(mask.Substring(2), System.Globalization.NumberStyles.HexNumber);

            if (chanelMask != 0 && chanelMask != -1)
            {
                for (var i = 0; i < chkBoxList.Count; i++)
                {
                    var sampleRateStr = chkBoxList[i].Text;
                    var sampleRateInt = GetSampleRateUintValue(sampleRateStr);

                    if (sampleRateIntValList.Contains(sampleRateInt))
                    {
                        chkBoxList[i].Checked = true;
                    }
                    else
                    {
                        chkBoxList[i].Checked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Stacks the group boxes vertically. The first box is the anchor and keeps its place; each
        /// later visible box moves to the anchor X, 15 pixels below the bottom of the previous
        /// visible box. Hidden boxes are skipped and keep their location.
        /// </summary>
        private void UpdateGroupboxesLocations()
        {
            var curPoint = new System.Drawing.Point(0, 0);
            if (m_groupItemsList.Count > 0)
            {
                curPoint.X = m_groupItemsList[0].Location.X;
                curPoint.Y = m_groupItemsList[0].Location.Y + m_groupItemsList[0].Height + 15;
            }

            // Example: a first box at Y 10 with height 100 puts the next visible box at Y 125, and
            // if that box is 50 high, the following visible box goes to Y 190.
            for (var i = 1; i < m_groupItemsList.Count; i++)
            {
                if (m_groupItemsList[i].Visible)
                {
                    m_groupItemsList[i].Location = new System.Drawing.Point(curPoint.X, curPoint.Y);
                    curPoint.X = m_groupItemsList[i].Location.X;
                    curPoint.Y = m_groupItemsList[i].Location.Y + m_groupItemsList[i].Height + 15;
                }
            }
        }

        /// <summary>
        /// Returns the form to its empty state: inputs are cleared and disabled, the generated
        /// device info controls are removed, and the layout is recomputed.
        /// </summary>
        private void CleanControlValues()
        {
            // Device Info controls
            cmnDevInfoGroupbox.Enabled = false;
            tsDevInfo_groupBox.Enabled = false;
            topoplogy_groupBox.Enabled = false;
            isANCDevCheckBox.Enabled = false;
            isAANCDevCheckBox.Enabled = false;
            isANCDevCheckBox.Checked = false;
            isAANCDevCheckBox.Checked = false;
            devIDTextBox.Text = "";
            devTypeComboBox.Items.Clear();
            vocTopComboBox.Items.Clear();
            afeTopComboBox.Items.Clear();
            // This removes every control built by GenerateCtrlsForTargetSpecDevInfoForAddingDev.
            // The label dictionary and text box lists are left as they are here and are cleared
            // when rows are next generated.
            tsDevInfo_groupBox.Controls.Clear();
            Label_devTypeID.Text = "";
            label_VocTopID.Text = "";
            afeTopIDLabel.Text = "";

            lowPwrListenCheckBox.Enabled = false;
            lowPwrListenCheckBox.Checked = false;
            highPwrListenCheckBox.Enabled = false;
            highPwrListenCheckBox.Checked = false;
            spkrFeedbackCheckBox.Enabled = false;
            spkrFeedbackCheckBox.Checked = false;

            lsmTopComboBox.Items.Clear();
            lsmTopComboBox.Enabled = false;
            lsmTopIDLabel.Text = "";
            lsmTopIDLabel.Enabled = false;
            lsmTopLabel.Enabled = false;

            // Designer versions "2" and "4" show audio COPP topologies in three panels, which are
            // emptied before their group box is resized. Other versions use a single combo box and
            // ID label.
            if (m_devDesignerVers == "2" || m_devDesignerVers == "4")
            {
                audCoppAppTypeListPanel.Controls.Clear();
                audCoppTopologyCBListPanel.Controls.Clear();
                audCoppTopologyIDListPanel.Controls.Clear();
                ResizeGroupBox(audioCoppTopology_groupBox);
            }
            else
            {
                audCoppTopComboBox.Items.Clear();
                audCOPPTopIDLabel.Text = "";
            }

            // Sizes are recomputed before the group boxes are restacked, because
            // UpdateGroupboxesLocations reads each box height.
            UpdateTopInfoCtrlsPosition();
            ResizeGroupBox(topoplogy_groupBox);
            UpdateGroupboxesLocations();

            // The AV sync delay lists and their group box are emptied and hidden together, and the
            // device ID error marker is removed.
            m_AVSyncDelayList.Clear();
            m_AVSyncDelaySampleRateList.Clear();
            m_AVSyncDelayValueList.Clear();
            m_AVSyncDelayValueScaleList.Clear();
            avSyncDelay_groupBox.Controls.Clear();
            avSyncDelay_groupBox.Visible = false;
            m_errorProvider.SetError(devIDTextBox, "");
        }

        /// <summary>
        /// The inverse of FindAItemDefName: returns the ID of the first element child whose name
        /// equals name exactly, or "" if none does. The matching child must carry an ID attribute.
        /// </summary>
        private string FindAItemDefID(string name, XmlNode defNode)
        {
            foreach (XmlNode dfn in defNode)
            {
                if (((XmlElement) dfn).HasAttribute("name") && dfn.Attributes["name"].Value == name)
                {
                    return dfn.Attributes["ID"].Value;
                }
            }
            return "";
        }

        // get file type info ID based on category ID
        private string GetFileTypeInfoIDBasedOnCategoryID(string cateID)
        {
            // "0" is kept when no child matches, which leaves the lower 32 bits zero.
            var fileInfoID = "0";
            var cateID32 = ConverterUtils.ConvertIDStrToUInt32(cateID);
            foreach (XmlNode nd in m_devDsgnrDefXml.ChildNodes)
            {
                // Children without a category attribute are skipped. Every ID attribute read must
                // be a decimal number that fits in a ulong, or ulong.Parse throws.
                if (nd.Attributes["category"] != null)
                {
                    var cate = nd.Attributes["category"].Value;
                    // Takes the first categorized child whose ID carries cateID in its upper 32
                    // bits, read as InitializeDevCatergoryComboBox reads it (the category
                    // attribute holds the name, not the ID). If no child qualifies, the ID stays "0".
                    if ((cate == null || !cate.Equals("")) && (uint)(ulong.Parse(nd.Attributes["ID"].Value) >> 32) == cateID32)
                    {
                        fileInfoID = nd.Attributes["ID"].Value;
                        break;
                    }
                }
            }

            // Only the lower 32 bits of the found ID are kept; when a child matched, its upper
            // half already equals cateID32.
            var fileInfoIDUll = ulong.Parse(fileInfoID);
            // Example: category 3 and a matching ID of 12884901895, which is 3 << 32 | 7, keep the
            // low part 7 and give 12884901895. With no match the result is 3 << 32, which is
            // 12884901888.
            var fileTypeUll = ((fileInfoIDUll & 0xFFFFFFFF) | (((ulong) cateID32) << 32));
            return fileTypeUll.ToString();
        }

        #endregion

        #region VerificationForm System Create Methods

        /// <summary>
        /// Verifies the current device node and, for a new device, appends it to m_devPrptyListXml.
        /// Returns false without appending when verification fails, and true when there is no
        /// current node.
        /// </summary>
        private bool UpdateDevicePropertiesXml()
        {
            if (m_curDevTreeNode != null)
            {
                // get the file node from tag of global tree note
                var curXmlNode = (XmlNode) m_curDevTreeNode.Tag;
                // A failed check returns before m_addingDevice is reset, so a later successful
                // call still appends the node.
                if (!VerifyPropertiesForOneDevice(curXmlNode))
                {
                    return false;
                }

                if (m_addingDevice)
                {
                    m_devPrptyListXml.AppendChild(curXmlNode);
                }
            }

            // The flag is reset on both success paths, so a following call does not append the
            // node again.
            m_addingDevice = false;
            return true;
        }

        #endregion
    }
}
