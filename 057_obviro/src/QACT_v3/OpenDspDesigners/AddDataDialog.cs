/*
 * Collects or edits one data entry against a list of existing entries and an XML node of base type
 * definitions: its name, base type, regular, array or sequence form, and its minimum, maximum and
 * default values. The constructors fill the controls from the inputs. The checkbox handlers keep
 * array and sequence mutually exclusive and fill the length list. OKButton_Click checks each field
 * in a fixed order and writes it into the DataStruct as soon as it passes. Numbers are read as
 * decimal or as 0x-prefixed hex, at the width and signedness the type node gives, and stored as
 * upper-case 0x hex. A failed check keeps the dialog open and restores the entry's earlier values;
 * on success AllDataValid becomes true and the caller reads the entry through GetNewAddedDataInfo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Text.RegularExpressions;
using obviro.mm.avt.Diagnostics.Logging;

namespace QACT_v3.OpenDspDesigners
{
    public partial class AddDataDialog : Form
    {
        /// <summary>
        /// Parent node of the BASE_DATA_TYPE elements. Its children fill the type list, and both OK
        /// and a type change look a type up here by name to read its sizeInBytes, isSigned, min and
        /// max attributes.
        /// </summary>
        XmlNode m_baseXml;
        /// <summary>
        /// The entry being filled in. In edit mode this is the caller's own object, so a successful
        /// OK changes it in place; the new-data constructor starts from a fresh DataStruct.
        /// </summary>
        DataStruct m_curData;
        bool m_isAllDataValid = false;
        /// <summary>
        /// Set to true only at the end of OKButton_Click, once every check passes. OK closes the
        /// form with Close() and sets no DialogResult, so callers read this flag to learn whether
        /// the input was accepted; Cancel leaves it false.
        /// </summary>
        public bool AllDataValid { get { return m_isAllDataValid; } }
        /// <summary>
        /// The caller's list of existing entries, which this dialog only reads. It is used for the
        /// duplicate-name check, for whether the sequence option is shown, and as the source of
        /// sequence-length candidates.
        /// </summary>
        List<DataStruct> m_curDataList;

        /// <summary>
        /// Prepares the dialog for a new entry, starting from an empty DataStruct.
        /// </summary>
        public AddDataDialog(XmlNode baseType, List<DataStruct> existDataList)
        {
            m_baseXml = baseType;
            m_curDataList = existDataList;
            m_curData = new DataStruct();
            InitializeComponent();
            // The sequence option is shown only when at least one REGULAR entry exists, because
            // only REGULAR entries are offered as a sequence length. With an empty list it stays
            // hidden, as the designer left it.
            if (existDataList.Count > 0)
            {
                foreach (DataStruct ds in existDataList)
                {
                    if (ds.IsArray == DataStruct.StructType.REGULAR)
                    {
                        isSeqCheckBox.Visible = true;
                        break;
                    }
                }
            }
            // Only base types whose name attribute contains "16" or "32" are offered; every other
            // child of the XML node is skipped.
            foreach (XmlNode node in baseType)
            {
                string name = node.Attributes["name"].Value;
                if (name.Contains("16") || name.Contains("32"))
                {
                    typeComboBox.Items.Add(name);
                }
            }
        }
        /// <summary>
        /// Prepares the dialog to edit ds. The duplicate-name check in OK skips this object by
        /// reference, so keeping its current name is accepted.
        /// </summary>
        public AddDataDialog(XmlNode baseType, DataStruct ds, List<DataStruct> existDataList)
        {
            // These fields are assigned before InitializeComponent and before the Checked
            // assignments below. Setting a checkbox fires its CheckedChanged handler, and the
            // sequence handler reads m_curDataList and m_curData.
            m_baseXml = baseType;
            m_curData = ds;
            m_curDataList = existDataList;
            InitializeComponent();
            nameTxtBox.Text = ds.Name;
            if (ds.IsArray == DataStruct.StructType.ARRAY)
            {
                // Fires isArrayCheckBox_CheckedChanged, which shows the size label and box and
                // clears the sequence checkbox.
                isArrayCheckBox.Checked = true;
                sizeTextBox.Text = ds.ArraySize.ToString();
                // The sequence option is shown for an array only when some REGULAR entry exists
                // that could serve as a length.
                foreach (DataStruct ds2 in existDataList)
                {
                    if (ds2.IsArray == DataStruct.StructType.REGULAR)
                    {
                        isSeqCheckBox.Visible = true;
                        break;
                    }
                }
            }
            else if (ds.IsArray == DataStruct.StructType.SEQUENCE)
            {
                isSeqCheckBox.Visible = true;
                // Fires isSeqCheckBox_CheckedChanged, which fills the length combo and selects its
                // first item. The code below then refills the combo and selects the stored length.
                isSeqCheckBox.Checked = true;
                seqLenCombox.Items.Clear();
                // Adds every REGULAR entry in reverse list order. ds is a SEQUENCE, so it is never
                // listed. With entries a, b and c all regular, the combo reads c, b, a.
                for (int i = (m_curDataList.Count - 1); i >= 0; i--)
                {
                    if (m_curDataList[i].IsArray == DataStruct.StructType.REGULAR)
                    {
                        seqLenCombox.Items.Add(m_curDataList[i].Name);
                    }
                }
                // On a DropDownList combo, setting Text selects the item with that exact text,
                // which restores the saved length choice.
                seqLenCombox.Text = ds.SeqLength;
            }
            else if (ds.IsArray == DataStruct.StructType.REGULAR)
            {
                // change from ds to array.
                bool isLength = false;
                // Checks whether any SEQUENCE entry names this entry as its SeqLength.
                foreach (DataStruct curDs in existDataList)
                {
                    if (curDs.IsArray == DataStruct.StructType.SEQUENCE && curDs.SeqLength == ds.Name)
                    {
                        isLength = true;
                        break;
                    }
                }
                // An entry used as a length cannot become an array or a sequence, and it cannot be
                // renamed, because sequences refer to it by name through SeqLength.
                if (isLength == true)
                {
                    // this ds has already been some one's SeqLength, so cannot change to array.
                    isArrayCheckBox.Visible = false;
                    isSeqCheckBox.Visible = false;
                    nameTxtBox.Enabled = false;
                }
                else
                {
                    // pass all other tests.
                    foreach (DataStruct curDs2 in existDataList)
                    {
                        // The sequence option is shown only if some other REGULAR entry exists. ds
                        // is skipped by name because it cannot be its own length.
                        if ((curDs2.Name != ds.Name) && (curDs2.IsArray == DataStruct.StructType.REGULAR))
                        {
                            isSeqCheckBox.Visible = true;
                            break;
                        }
                    }
                }
            }
            defaultValueTxtBox.Text = ds.DefaultValue;
            // Same type filter as in the new-entry constructor.
            foreach (XmlNode node in baseType)
            {
                string name = node.Attributes["name"].Value;
                if (name.Contains("16") || name.Contains("32"))
                {
                    typeComboBox.Items.Add(name);
                }
            }
            // Setting Text on this DropDownList selects the matching type and fires
            // typeComboBox_SelectedIndexChanged, which writes the type's full min and max into the
            // boxes. The Min and Max assignments must come after it so the saved values replace
            // those bounds.
            typeComboBox.Text = ds.Type;
            minTextBox.Text = ds.Min;
            maxTextBox.Text = ds.Max;
        }

        /// <summary>
        /// Return the property settings of this new added data. . 
        /// </summary>
        /// <returns>The property settings of this new added data.</returns>
        public DataStruct GetNewAddedDataInfo()
        {
            try
            {
                // Returns the object the dialog worked on: a new DataStruct, or the caller's entry
                // in edit mode. When AllDataValid is false, every field still holds the value it
                // had before any rejected OK attempt.
                return m_curData;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Checks the form in order: name, type, form and array size, minimum, maximum, default
        /// and, for a sequence, its length entry. The first failed check shows a message and
        /// returns with the dialog still open; most checks also focus the offending control. Only
        /// when all checks pass is the flag set and the dialog closed.
        /// </summary>
        private void OKButton_Click(object sender, EventArgs e)
        {
            // Snapshot of every field the checks below overwrite, so the finally block can undo
            // partial writes after an early return or an exception.
            var oldName = m_curData.Name;
            var oldType = m_curData.Type;
            var oldIsArray = m_curData.IsArray;
            var oldArraySize = m_curData.ArraySize;
            var oldSize = m_curData.Size;
            var oldMin = m_curData.Min;
            var oldMax = m_curData.Max;
            var oldDefault = m_curData.DefaultValue;
            var oldSeqLength = m_curData.SeqLength;
            try
            {
                if (nameTxtBox.Text == "")
                {
                    MessageBox.Show("The name cannot be empty.", "Invalid Name!!!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    nameTxtBox.Focus(); // move the key focus to nameTxtBox.
                    return;
                }
                // Names of up to 50 characters are accepted; 51 or more are refused.
                if (nameTxtBox.Text.Length > 50)
                {
                    MessageBox.Show("The name is too long. The length should be less than 50.", "Invalid Name!!!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    nameTxtBox.Focus(); // move the key focus to nameTxtBox.
                    return;
                }
                // Matches any single character other than a letter, digit or underscore. "gain_2"
                // passes, and "gain-2" fails on the hyphen.
                Regex regex = new Regex(@"[^0-9A-Za-z_]");
                if (regex.IsMatch(nameTxtBox.Text))
                {
                    MessageBox.Show("Some characters in the name are invlaid.\r\nName should only contain characters in [0-9], [A-Z], [a-z] and '_'.", "Invalid Name!!!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    nameTxtBox.Focus(); // move the key focus to nameTxtBox.
                    return;
                }
                foreach (DataStruct ds in m_curDataList)
                {
                    // Compares by reference, so in edit mode the entry being edited does not clash
                    // with its own name. The string comparison is case-sensitive, so "Abc" and
                    // "abc" can both exist.
                    if ((ds != m_curData) && (ds.Name == nameTxtBox.Text))
                    {
                        MessageBox.Show("This variable name has already been used. Please use another one.", "Invalid Name!!!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        nameTxtBox.Focus();
                        return;
                    }
                }
                // Each field is written to m_curData as soon as its check passes. In edit mode the
                // saved values are put back in the finally block when a later check returns early.
                m_curData.Name = nameTxtBox.Text;
                // The type combo is a DropDownList, so Text is empty only when no type has been
                // chosen.
                if (typeComboBox.Text == "")
                {
                    MessageBox.Show("Please select a type.", "Invalid Type!!!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    typeComboBox.Focus();
                    return;
                }
                m_curData.Type = typeComboBox.Text;
                // is array and array size parameters.
                if (isArrayCheckBox.Checked)
                {
                    m_curData.IsArray = DataStruct.StructType.ARRAY;
                }
                else if (isSeqCheckBox.Checked)
                {
                    m_curData.IsArray = DataStruct.StructType.SEQUENCE;
                }
                else
                {
                    m_curData.IsArray = DataStruct.StructType.REGULAR;
                }
                if (isArrayCheckBox.Checked)
                {
                    int arraySize = 1;
                    try
                    {
                        // int.Parse throws on text that is not numeric or does not fit an int, and
                        // the catch below reports that. The check refuses 0, 1 and negatives, so
                        // "8" stores 8 and "1" is refused.
                        arraySize = int.Parse(sizeTextBox.Text);
                        if (arraySize < 2)
                        {
                            MessageBox.Show("Array size must be larger than 1.", "Invalid Array Size!!!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                            sizeTextBox.Focus();
                            return;
                        }
                        m_curData.ArraySize = arraySize;
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("Array size is invalid!", "Invalid Array Size!!!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        sizeTextBox.Focus();
                        return;
                    }
                }
                else
                {
                    // this is a sequence or a regular type.
                    if (isSeqCheckBox.Checked)
                    {
                        // A sequence stores -1 as ArraySize and a regular entry stores 1. A
                        // sequence's length is given by the entry chosen as its SeqLength.
                        m_curData.ArraySize = (-1);
                    }
                    else
                    {
                        m_curData.ArraySize = 1;
                    }
                }

                // size in bytes, is signed, min, max, default value
                XmlNode curTypeNode = m_baseXml.SelectSingleNode("BASE_DATA_TYPE[@name='" + m_curData.Type + "']");
                m_curData.Size = int.Parse(curTypeNode.Attributes["sizeInBytes"].Value);
                // Only the exact attribute text "true" counts as signed.
                bool isSigned = (curTypeNode.Attributes["isSigned"].Value == "true");

                // Signed types parse into minInt and unsigned types into minUint, and the unused
                // one stays 0. The maximum and default checks compare against whichever one
                // matches isSigned.
                int minInt = 0;
                uint minUint = 0;
                string minStr = minTextBox.Text;
                try
                {
                    // A 0x or 0X prefix selects hex. Hex parsing of a signed type reads the digits
                    // as a two's-complement bit pattern of that width: for a 1-byte signed type,
                    // "0xFF" gives -1, and digits wider than the type throw.
                    if (minStr.StartsWith("0x") || minStr.StartsWith("0X"))
                    {
                        minStr = minStr.Substring(2);
                        if (isSigned)
                        {
                            if (m_curData.Size == 1)
                            {
                                minInt = SByte.Parse(minStr, System.Globalization.NumberStyles.HexNumber);
                            }
                            else if (m_curData.Size == 2)
                            {
                                minInt = Int16.Parse(minStr, System.Globalization.NumberStyles.HexNumber);
                            }
                            else if (m_curData.Size == 4)
                            {
                                minInt = Int32.Parse(minStr, System.Globalization.NumberStyles.HexNumber);
                            }
                        }
                        else
                        {
                            if (m_curData.Size == 1)
                            {
                                minUint = Byte.Parse(minStr, System.Globalization.NumberStyles.HexNumber);
                            }
                            else if (m_curData.Size == 2)
                            {
                                minUint = UInt16.Parse(minStr, System.Globalization.NumberStyles.HexNumber);
                            }
                            else if (m_curData.Size == 4)
                            {
                                minUint = UInt32.Parse(minStr, System.Globalization.NumberStyles.HexNumber);
                            }
                        }
                    }
                    else
                    {
                        // Decimal input is range-checked by the parser that matches the width: for
                        // a 1-byte signed type, "-128" is accepted and "-129" throws.
                        if (isSigned)
                        {
                            if (m_curData.Size == 1)
                            {
                                minInt = SByte.Parse(minStr);
                            }
                            else if (m_curData.Size == 2)
                            {
                                minInt = Int16.Parse(minStr);
                            }
                            else if (m_curData.Size == 4)
                            {
                                minInt = Int32.Parse(minStr);
                            }
                        }
                        else
                        {
                            if (m_curData.Size == 1)
                            {
                                minUint = Byte.Parse(minStr);
                            }
                            else if (m_curData.Size == 2)
                            {
                                minUint = UInt16.Parse(minStr);
                            }
                            else if (m_curData.Size == 4)
                            {
                                minUint = UInt32.Parse(minStr);
                            }
                        }
                    }
                    // Stores the value as upper-case hex of its own width. Signed 1-byte -128
                    // becomes "0x80", signed 2-byte -1 becomes "0xFFFF", and unsigned 1-byte 200
                    // becomes "0xC8". The casts back to SByte and Int16 stop negative values from
                    // printing as 8-digit hex.
                    if (isSigned)
                    {
                        if (m_curData.Size == 1)
                        {
                            m_curData.Min = "0x" + ((SByte)minInt).ToString("X");
                        }
                        else if (m_curData.Size == 2)
                        {
                            m_curData.Min = "0x" + ((Int16)minInt).ToString("X");
                        }
                        else
                        {
                            m_curData.Min = "0x" + minInt.ToString("X");
                        }
                    }
                    else
                    {
                        if (m_curData.Size == 1)
                        {
                            m_curData.Min = "0x" + ((byte)minUint).ToString("X");
                        }
                        else if (m_curData.Size == 2)
                        {
                            m_curData.Min = "0x" + ((ushort)minUint).ToString("X");
                        }
                        else
                        {
                            m_curData.Min = "0x" + minUint.ToString("X");
                        }
                    }
                }
                catch (Exception)
                {
                    // Any parse failure, including empty text, shows this message and returns; the
                    // finally block then restores the earlier fields.
                    MessageBox.Show("Invalid Minimum Value!!!\r\n" + minTextBox.Text, "Error!!!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    minTextBox.Focus();
                    return;
                }

                // The maximum is parsed exactly like the minimum and must then be strictly larger,
                // so a minimum of 0x10 and a maximum of 0x10 are refused.
                int maxInt = 0;
                uint maxUint = 0;
                string maxStr = maxTextBox.Text;
                try
                {
                    if (maxStr.StartsWith("0x") || maxStr.StartsWith("0X"))
                    {
                        maxStr = maxStr.Substring(2);
                        if (isSigned)
                        {
                            if (m_curData.Size == 1)
                            {
                                maxInt = SByte.Parse(maxStr, System.Globalization.NumberStyles.HexNumber);
                            }
                            else if (m_curData.Size == 2)
                            {
                                maxInt = Int16.Parse(maxStr, System.Globalization.NumberStyles.HexNumber);
                            }
                            else if (m_curData.Size == 4)
                            {
                                maxInt = Int32.Parse(maxStr, System.Globalization.NumberStyles.HexNumber);
                            }
                            // The comparison uses the parsed signed values: a 1-byte minimum of
                            // 0x80 (-128) and maximum of 0x7F (127) passes. This early return
                            // leaves the focus where it was.
                            if (maxInt <= minInt)
                            {
                                MessageBox.Show("Maximum value should be larger than minimum value.\r\n", "Error!!!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                                return;
                            }
                        }
                        else
                        {
                            if (m_curData.Size == 1)
                            {
                                maxUint = Byte.Parse(maxStr, System.Globalization.NumberStyles.HexNumber);
                            }
                            else if (m_curData.Size == 2)
                            {
                                maxUint = UInt16.Parse(maxStr, System.Globalization.NumberStyles.HexNumber);
                            }
                            else if (m_curData.Size == 4)
                            {
                                maxUint = UInt32.Parse(maxStr, System.Globalization.NumberStyles.HexNumber);
                            }
                            // Unsigned comparison: for a 2-byte type, a minimum of 0 and a maximum
                            // of 0xFFFF (65535) passes.
                            if (maxUint <= minUint)
                            {
                                MessageBox.Show("Maximum value should be larger than minimum value.\r\n", "Error!!!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                                return;
                            }
                        }
                    }
                    else
                    {
                        if (isSigned)
                        {
                            if (m_curData.Size == 1)
                            {
                                maxInt = SByte.Parse(maxStr);
                            }
                            else if (m_curData.Size == 2)
                            {
                                maxInt = Int16.Parse(maxStr);
                            }
                            else if (m_curData.Size == 4)
                            {
                                maxInt = Int32.Parse(maxStr);
                            }
                            if (maxInt <= minInt)
                            {
                                MessageBox.Show("Maximum value should be larger than minimum value.\r\n", "Error!!!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                                return;
                            }
                        }
                        else
                        {
                            if (m_curData.Size == 1)
                            {
                                maxUint = Byte.Parse(maxStr);
                            }
                            else if (m_curData.Size == 2)
                            {
                                maxUint = UInt16.Parse(maxStr);
                            }
                            else if (m_curData.Size == 4)
                            {
                                maxUint = UInt32.Parse(maxStr);
                            }
                            if (maxUint <= minUint)
                            {
                                MessageBox.Show("Maximum value should be larger than minimum value.\r\n", "Error!!!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                                return;
                            }
                        }
                    }
                    // Stored in the same width-matched hex form as the minimum.
                    if (isSigned)
                    {
                        if (m_curData.Size == 1)
                        {
                            m_curData.Max = "0x" + ((SByte)maxInt).ToString("X");
                        }
                        else if (m_curData.Size == 2)
                        {
                            m_curData.Max = "0x" + ((Int16)maxInt).ToString("X");
                        }
                        else
                        {
                            m_curData.Max = "0x" + maxInt.ToString("X");
                        }
                    }
                    else
                    {
                        if (m_curData.Size == 1)
                        {
                            m_curData.Max = "0x" + ((byte)maxUint).ToString("X");
                        }
                        else if (m_curData.Size == 2)
                        {
                            m_curData.Max = "0x" + ((ushort)maxUint).ToString("X");
                        }
                        else
                        {
                            m_curData.Max = "0x" + maxUint.ToString("X");
                        }
                    }
                }
                catch (Exception)
                {
                    // The finally block undoes the Name, Type, size and Min values already
                    // written.
                    MessageBox.Show("Invalid Maximum Value!!!\r\n" + maxTextBox.Text, "Error!!!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    maxTextBox.Focus();
                    return;
                }
                // The default must lie between minimum and maximum, inclusive. With a minimum of
                // 0x00 and a maximum of 0x7F on a 1-byte type, 0x7F is accepted and 0x80 is
                // refused, whether the type is signed (0x80 reads as -128) or unsigned (128).
                int defaultInt = 0;
                uint defaultUint = 0;
                string defaultStr = defaultValueTxtBox.Text;
                try
                {
                    if (defaultStr.StartsWith("0x") || defaultStr.StartsWith("0X"))
                    {
                        defaultStr = defaultStr.Substring(2);
                        if (isSigned)
                        {
                            if (m_curData.Size == 1)
                            {
                                defaultInt = SByte.Parse(defaultStr, System.Globalization.NumberStyles.HexNumber);
                            }
                            else if (m_curData.Size == 2)
                            {
                                defaultInt = Int16.Parse(defaultStr, System.Globalization.NumberStyles.HexNumber);
                            }
                            else if (m_curData.Size == 4)
                            {
                                defaultInt = Int32.Parse(defaultStr, System.Globalization.NumberStyles.HexNumber);
                            }
                            if (maxInt < defaultInt || defaultInt < minInt)
                            {
                                MessageBox.Show("The default value is out of range.\r\n", "Error!!!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                                return;
                            }
                        }
                        else
                        {
                            if (m_curData.Size == 1)
                            {
                                defaultUint = Byte.Parse(defaultStr, System.Globalization.NumberStyles.HexNumber);
                            }
                            else if (m_curData.Size == 2)
                            {
                                defaultUint = UInt16.Parse(defaultStr, System.Globalization.NumberStyles.HexNumber);
                            }
                            else if (m_curData.Size == 4)
                            {
                                defaultUint = UInt32.Parse(defaultStr, System.Globalization.NumberStyles.HexNumber);
                            }
                            if (maxUint < defaultUint || defaultUint < minUint)
                            {
                                MessageBox.Show("The default value is out of range.\r\n", "Error!!!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                                return;
                            }
                        }
                    }
                    else
                    {
                        if (isSigned)
                        {
                            if (m_curData.Size == 1)
                            {
                                defaultInt = SByte.Parse(defaultStr);
                            }
                            else if (m_curData.Size == 2)
                            {
                                defaultInt = Int16.Parse(defaultStr);
                            }
                            else if (m_curData.Size == 4)
                            {
                                defaultInt = Int32.Parse(defaultStr);
                            }
                            if (maxInt < defaultInt || defaultInt < minInt)
                            {
                                MessageBox.Show("The default value is out of range.\r\n", "Error!!!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                                return;
                            }
                        }
                        else
                        {
                            // Decimal defaults for unsigned types are parsed as UInt32 at every
                            // width. The maximum was parsed at the type's width, so the range
                            // check still bounds the default: for a 1-byte type, "300" is refused
                            // as out of range.
                            defaultUint = UInt32.Parse(defaultStr);
                            if (maxUint < defaultUint || defaultUint < minUint)
                            {
                                MessageBox.Show("The default value is out of range.\r\n", "Error!!!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                                return;
                            }
                        }
                    }
                    // Stored in the same width-matched hex form as the minimum and maximum.
                    if (isSigned)
                    {
                        if (m_curData.Size == 1)
                        {
                            m_curData.DefaultValue = "0x" + ((SByte)defaultInt).ToString("X");
                        }
                        else if (m_curData.Size == 2)
                        {
                            m_curData.DefaultValue = "0x" + ((Int16)defaultInt).ToString("X");
                        }
                        else
                        {
                            m_curData.DefaultValue = "0x" + defaultInt.ToString("X");
                        }
                    }
                    else
                    {
                        if (m_curData.Size == 1)
                        {
                            m_curData.DefaultValue = "0x" + ((byte)defaultUint).ToString("X");
                        }
                        else if (m_curData.Size == 2)
                        {
                            m_curData.DefaultValue = "0x" + ((ushort)defaultUint).ToString("X");
                        }
                        else
                        {
                            m_curData.DefaultValue = "0x" + defaultUint.ToString("X");
                        }
                    }
                }
                catch (Exception)
                {
                    // A parse failure here also ends in the finally block restoring every earlier
                    // field.
                    MessageBox.Show("Invalid default value: \r\n'" + defaultValueTxtBox.Text + "'", "Error!!!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    defaultValueTxtBox.Focus();
                    return;
                }

                // then check whether this sequence has a length with negative values and whether length has an oversized maximum value.
                if (m_curData.IsArray == DataStruct.StructType.SEQUENCE)
                {
                    // The combo is a DropDownList filled with names of REGULAR entries, so its
                    // text names an entry from the list.
                    string lenName = seqLenCombox.Text;
                    DataStruct thisLen = null;
                    foreach (DataStruct curDS in m_curDataList)
                    {
                        if (curDS.Name == lenName)
                        {
                            thisLen = curDS;
                            break;
                        }
                    }
                    bool isError = false;
                    // The length entry's type is classified by whether its name contains "16" or
                    // "32", the same test that built the type list.
                    if (thisLen.Type.Contains("16"))
                    {
                        short val = 0;
                        // Values stored by this dialog begin with "0x", which selects hex. A
                        // 16-bit default of "0xFFFF" reads as -1 and is refused.
                        if (thisLen.DefaultValue.Contains("0x"))
                        {
                            val = Int16.Parse(thisLen.DefaultValue.Substring(2), System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            val = Int16.Parse(thisLen.DefaultValue);
                        }
                        if (val < 0)
                        {
                            isError = true;
                        }
                    }
                    else if (thisLen.Type.Contains("32"))
                    {
                        int val = 0;
                        if (thisLen.DefaultValue.Contains("0x"))
                        {
                            val = Int32.Parse(thisLen.DefaultValue.Substring(2), System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            val = Int32.Parse(thisLen.DefaultValue);
                        }
                        if (val < 0)
                        {
                            isError = true;
                        }
                    }
                    if (isError)
                    {
                        MessageBox.Show("Default value of '" + lenName + "' is less than 0. It cannot be used as a length of this sequence. Please select another one or change its default value firstly.", "Error!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        seqLenCombox.Focus();
                        return;
                    }

                    isError = false;
                    if (thisLen.Type.Contains("16"))
                    {
                        short val = 0;
                        // The hex-or-decimal choice is taken from the prefix of DefaultValue and
                        // then applied to Min.
                        if (thisLen.DefaultValue.Contains("0x"))
                        {
                            val = Int16.Parse(thisLen.Min.Substring(2), System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            val = Int16.Parse(thisLen.Min);
                        }
                        if (val < 0)
                        {
                            isError = true;
                        }
                    }
                    else if (thisLen.Type.Contains("32"))
                    {
                        int val = 0;
                        if (thisLen.DefaultValue.Contains("0x"))
                        {
                            val = Int32.Parse(thisLen.Min.Substring(2), System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            val = Int32.Parse(thisLen.Min);
                        }
                        if (val < 0)
                        {
                            isError = true;
                        }
                    }
                    if (isError)
                    {
                        MessageBox.Show("The minimum value of '" + lenName + "' is less than 0. Since it is length of this sequence, please change its minimum value firstly.", "Error!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        seqLenCombox.Focus();
                        return;
                    }

                    isError = false;
                    if (thisLen.Type.Contains("16"))
                    {
                        // The maximum is parsed one size wider (Int32 for a 16-bit type, Int64 for
                        // a 32-bit type), so a hex pattern reads as unsigned. "0xFFFF" is 65535,
                        // over 2000, while "0x7D0" is exactly 2000 and passes.
                        int val = 0;
                        if (thisLen.DefaultValue.Contains("0x"))
                        {
                            val = Int32.Parse(thisLen.Max.Substring(2), System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            val = Int32.Parse(thisLen.Max);
                        }
                        if (val > 2000)
                        {
                            isError = true;
                        }
                    }
                    else if (thisLen.Type.Contains("32"))
                    {
                        // For a 32-bit length the limit is 4000: "0xFA0" is 4000 and passes, and
                        // "0xFA1" fails.
                        long val = 0;
                        if (thisLen.DefaultValue.Contains("0x"))
                        {
                            val = Int64.Parse(thisLen.Max.Substring(2), System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            val = Int64.Parse(thisLen.Max);
                        }
                        if (val > 4000)
                        {
                            isError = true;
                        }
                    }
                    if (isError)
                    {
                        MessageBox.Show("The maximum value of '" + lenName + "' is too large. This will cause maximum size of whole structure larger than 4000 bytes. Please select another one or change its maximum value firstly.", "Error!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        seqLenCombox.Focus();
                        return;
                    }
                    // SeqLength is written only after all three length checks pass.
                    m_curData.SeqLength = lenName;
                }

                // The flag must be set before Close so the finally block keeps the new values
                // instead of restoring the old ones.
                m_isAllDataValid = true;
                Close();
            }
            catch (Exception ex)
            {
                // Unexpected failures, such as a missing type node or attribute, are logged rather
                // than shown. The flag is still false, so the finally block restores the entry and
                // the dialog stays open.
                Logger.Instance.LogEx(LogMsgTypes.Error, GetType().Name, ex.Message, ex.StackTrace);
            }
            finally
            {
                // Runs on every exit, including the early returns after a message, so a rejected
                // attempt leaves the entry exactly as it was before OK was pressed.
                if (!m_isAllDataValid)
                {
                    m_curData.Name = oldName;
                    m_curData.Type = oldType;
                    m_curData.IsArray = oldIsArray;
                    m_curData.ArraySize = oldArraySize;
                    m_curData.Size = oldSize;
                    m_curData.Min = oldMin;
                    m_curData.Max = oldMax;
                    m_curData.DefaultValue = oldDefault;
                    m_curData.SeqLength = oldSeqLength;
                }
            }
        }

        private void isArrayCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Checking this box clears the sequence checkbox, and that box's own handler then
            // hides and empties the length list, so the two forms stay mutually exclusive.
            if (isArrayCheckBox.Checked)
            {
                label6.Visible = true;
                sizeTextBox.Visible = true;
                isSeqCheckBox.Checked = false;
            }
            else
            {
                label6.Visible = false;
                sizeTextBox.Visible = false;
            }
        }

        private void isSeqCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Checking this box also clears the array checkbox, whose handler hides the size
            // controls.
            if (isSeqCheckBox.Checked)
            {
                label7.Visible = true;
                seqLenCombox.Visible = true;
                isArrayCheckBox.Checked = false;
                seqLenCombox.Items.Clear();
                // Offers every REGULAR entry except the one being edited, newest first. With
                // entries a, b and c while editing b, the list reads c, a.
                for (int i = (m_curDataList.Count - 1); i >= 0; i--)
                {
                    if ((m_curDataList[i].Name != m_curData.Name) && (m_curDataList[i].IsArray == DataStruct.StructType.REGULAR))
                    {
                        seqLenCombox.Items.Add(m_curDataList[i].Name);
                    }
                }
                // The first item, the most recently added candidate, is selected by default.
                seqLenCombox.SelectedItem = seqLenCombox.Items[0];
            }
            else
            {
                // Unchecking hides and empties the length list; it is refilled the next time the
                // box is checked.
                label7.Visible = false;
                seqLenCombox.Visible = false;
                seqLenCombox.Items.Clear();
            }
        }

        private void typeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Every type change overwrites both bound boxes with the type's own min and max
            // attributes and discards anything typed there; the default box is left unchanged.
            XmlNode curType = m_baseXml.SelectSingleNode("BASE_DATA_TYPE[@name='" + typeComboBox.Text + "']");
            string minVal, maxVal;
            minVal = curType.Attributes["min"].Value;
            maxVal = curType.Attributes["max"].Value;
            minTextBox.Text = minVal;
            maxTextBox.Text = maxVal;
        }
    }
}
