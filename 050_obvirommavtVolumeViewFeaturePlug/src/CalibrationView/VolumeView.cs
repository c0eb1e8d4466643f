/*
 * Builds a scrollable WinForms editor for volume gain steps and turns the edits back into byte
 * payloads. UpdateUIValuesFromXmlInstance clones each interface definition and fills the clone
 * from the step's payload. For each field it lays out a label, a linear text box and a matching dB
 * text box, both tagged with the same XML field node. Pressing Enter, or leaving a box after
 * typing, runs UpdateDataFordBorLinear, which converts the value into the partner box and writes
 * the field's value attribute. errorCounter, m_allDataValid and dataIsModified are shared by these
 * paths and reported by GetCalibrationViewStatus; GetPayloadFromView packs the linear texts per
 * gain step and clears the modified flag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.VolumeViewFeaturePlugin.CalibrationView
{
    public class VolumeView : UserControl
    {
        /// <summary>
        /// Interface ids compared in GetPayloadFromView to choose how a gain step's linear text is
        /// packed; an id matching none of these three adds no bytes.
        /// </summary>
        uint voiceVolPID = 0x00010E12;
        uint audioMonoPID = 0x000111D5;
        uint audioStereoPID = 0x000111D4;

        /// <summary>
        /// Start of every generated control name; the step number and field name follow it, and dB
        /// boxes add a _dB suffix.
        /// </summary>
        private const string m_namePrefix = "Volume_Step_";

        ErrorProvider m_ErrorProvider = null;
        /// <summary>
        /// Only the utility instance is kept; the two box lists start empty and are filled by
        /// UpdateUIValuesFromXmlInstance.
        /// </summary>
        public VolumeView(Utils utilsInstance,CALIBRATION_MODE calmod, Dictionary<CALTABLE_INDEX, uint> indices)
        {
            m_ErrorProvider = new ErrorProvider();
            InitializeComponent();
            _utilsInstance = utilsInstance;
            m_allDataValid = true;
            dataIsModified = false;

            m_linerGainList = new List<TextBox>();
            m_dBGainList = new List<TextBox>();
        }

        /// <summary>
        /// Number of text boxes currently showing an error. m_allDataValid goes false when it rises
        /// above zero and back to true when it drops to zero, so with two boxes in error both must
        /// be fixed before the view is valid again.
        /// </summary>
        private int errorCounter;
        /// <summary>
        /// Linear and dB boxes are added in pairs, one of each per field, so index n in both lists
        /// refers to the same XML field; the conversion and payload code rely on this pairing.
        /// </summary>
        private List<TextBox> m_linerGainList;
        private List<TextBox> m_dBGainList;
        private Utils _utilsInstance;
        /// <summary>
        /// Set by TextChanged and cleared by a click or a commit, so a commit runs only for text
        /// changed since the last click in a box.
        /// </summary>
        private bool m_textIsModified;
        private bool m_allDataValid;
        /// <summary>
        /// True after a committed edit until GetPayloadFromView runs; it selects the unsaved
        /// status.
        /// </summary>
        private bool dataIsModified;

        /// <summary>
        /// Enter commits the current box the same way that losing focus does.
        /// </summary>
        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                UpdateDataFordBorLinear(sender);
            }
        }

        /// <summary>
        /// Clicking drops the pending flag, so text typed before the click is not committed when
        /// the box later loses focus.
        /// </summary>
        private void txt_MouseClick(object sender, MouseEventArgs e)
        {
            m_textIsModified = false;
        }

        private void txt_TextChanged(object sender, EventArgs e)
        {
            m_textIsModified = true;
        }

        private void TextBox_LostFocus(object sender, EventArgs e)
        {
            UpdateDataFordBorLinear(sender);
        }

        /// <summary>
        /// Commits one edited box. A dB box is recognised by its name suffix; its position in
        /// m_dBGainList picks the linear box to refill, and the element's value attribute takes the
        /// computed linear text. A linear box goes through CheckBaseTypeValue and then refills its
        /// dB partner. Any exception, including a failed conversion, puts its message on the edited
        /// box and counts it as an error.
        /// </summary>
        private void UpdateDataFordBorLinear(object sender)
        {
            // Focus loss fires on every exit from a box, so without this guard untouched boxes
            // would be converted and rewritten again.
            if (!m_textIsModified)
            {
                return;
            }
            // Cleared before the partner box's Text is assigned below; that assignment raises
            // TextChanged and sets the flag again when the text differs.
            m_textIsModified = false;

            bool isdBValueSet = false;

            TextBox txt = (TextBox)sender;
            // A box counts as dB only by the _dB suffix given to its name when it was built.
            if (txt.Name.Contains("_dB"))
            {
                isdBValueSet = true;
            }

            XmlElement ele = ((XmlElement)(txt.Tag));
            string val = txt.Text;

            string defVal = ele.Attributes["value"].Value;
            string type = ele.Attributes["type"].Value;

            // min and max stay empty strings when the field lacks those attributes, and are passed
            // that way to CheckBaseTypeValue.
            string min = "";
            if (ele.HasAttribute("min"))
            {
                min = ele.Attributes["min"].Value;
            }
            string max = "";
            if (ele.HasAttribute("max"))
            {
                max = ele.Attributes["max"].Value;
            }

            String tempMsg = "";
            try
            {
                if (isdBValueSet)
                {
                    // Linear search by name; the index found is also valid in m_linerGainList
                    // because the two lists are filled pairwise.
                    int indx = -1;
                    int cnt = 0;
                    foreach (TextBox t in m_dBGainList)
                    {
                        if (txt.Name == t.Name)
                        {
                            indx = cnt;
                            break;
                        }
                        cnt = cnt + 1;
                    }
                    if (indx != -1)
                    {
                        // update the linear as well
                        TextBox temp = m_linerGainList[indx];
                        // Throws with a readable message when the dB text cannot be converted, and
                        // the catch below shows that message on this box.
                        string computedLinearVal = GetLinearValueFromdBValue(ele, val);
                        temp.Text = computedLinearVal;

                        // The stored value is the linear form even when the user edited the dB
                        // box.
                        ele.SetAttribute("value", computedLinearVal);
                        dataIsModified = true;
                        // Each cleared error lowers the counter once; both boxes are checked
                        // because either one may have been flagged earlier.
                        if (m_ErrorProvider.GetError(temp) != "")
                        {
                            errorCounter--;
                            m_ErrorProvider.SetError(temp, "");
                            if (errorCounter <= 0)
                            {
                                m_allDataValid = true;
                            }
                        }
                        if (m_ErrorProvider.GetError(txt) != "")
                        {
                            errorCounter--;
                            m_ErrorProvider.SetError(txt, "");
                            if (errorCounter <= 0)
                            {
                                m_allDataValid = true;
                            }
                        }
                    }
                }
                else
                {
                    // The edit is written to the element and mirrored into the dB box only when
                    // CheckBaseTypeValue returns false; tempMsg, defVal, min and max are passed
                    // for that check.
                    if (!_utilsInstance.CheckBaseTypeValue(GetDataType(type), val, ref tempMsg, defVal, min, max))
                    {
                        ele.SetAttribute("value", val);
                        dataIsModified = true;

                        int indx1 = -1;
                        int cnt1 = 0;
                        foreach (TextBox t in m_linerGainList)
                        {
                            if (txt.Name == t.Name)
                            {
                                indx1 = cnt1;
                                break;
                            }
                            cnt1 = cnt1 + 1;
                        }
                        if (indx1 != -1)
                        {
                            // update the dB as well
                            TextBox temp = m_dBGainList[indx1];
                            // The value attribute is already written above, so if this conversion
                            // throws, the attribute keeps the new text while the catch flags this
                            // box.
                            String computedLinearVal = GetdBValueFromLinearValue(ele, val);
                            temp.Text = computedLinearVal;
                            if (m_ErrorProvider.GetError(temp) != "")
                            {
                                errorCounter--;
                                m_ErrorProvider.SetError(temp, "");
                                if (errorCounter <= 0)
                                {
                                    m_allDataValid = true;
                                }
                            }
                        }
                    }
                    // Runs whatever CheckBaseTypeValue returned and clears any earlier error on
                    // the edited box.
                    if (m_ErrorProvider.GetError(txt) != "")
                    {
                        errorCounter--;
                        m_ErrorProvider.SetError(txt, "");
                        if (errorCounter <= 0)
                        {
                            m_allDataValid = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The counter rises only when the box had no error yet, so repeated failures on
                // one box count once.
                if (m_ErrorProvider.GetError(((TextBox)sender)) == "")
                {
                    errorCounter++;
                    if (errorCounter > 0)
                    {
                        m_allDataValid = false;
                    }
                }
                m_ErrorProvider.SetError(((TextBox)sender), ex.Message);
            }
        }

        /// <summary>
        /// Maps an XML type string to a DataValueType, case-sensitively. uint8, byte and boolean
        /// all give BOOLEAN, int and int32 both give INT32, and any other string, such as uint64 or
        /// Float, gives UNKNOWN.
        /// </summary>
        public static DataValueType GetDataType(string type)
        {
            DataValueType valueType = DataValueType.UNKNOWN;
            switch (type)
            {
                case "uint8":
                case "byte":
                case "boolean":
                    {
                        valueType = DataValueType.BOOLEAN;
                        break;
                    }
                case "uint16":
                    {
                        valueType = DataValueType.UINT16;
                        break;
                    }
                case "uint32":
                    {
                        valueType = DataValueType.UINT32;
                        break;
                    }
                case "int8":
                    {
                        valueType = DataValueType.INT8;
                        break;
                    }
                case "int16":
                    {
                        valueType = DataValueType.INT16;
                        break;
                    }
                case "int32":
                case "int":
                    {
                        valueType = DataValueType.INT32;
                        break;
                    }
                case "int64":
                    {
                        valueType = DataValueType.INT64;
                        break;
                    }
                case "float":
                    {
                        valueType = DataValueType.FLOAT;
                        break;
                    }
                default:
                    {
                        valueType = DataValueType.UNKNOWN;
                        break;
                    }
            }
            return valueType;
        }

        /// <summary>
        /// Reads the field's type and its optional QFactor, then hands the linear text to Utils for
        /// conversion. QFactor defaults to 13; when the attribute exists, its first character is
        /// dropped and the rest is parsed, so Q15 gives 15. Any failure, whether a missing type
        /// attribute, an unparsable QFactor or an unconvertible value, is replaced by one exception
        /// whose message names the input text.
        /// </summary>
        private string GetdBValueFromLinearValue(XmlNode valueNode, string lv)
        {
            try
            {
                int QFactor = 13;
                // get QFactor
                if (valueNode.Attributes["QFactor"] != null)
                {
                    string qfStr = valueNode.Attributes["QFactor"].Value;
                    QFactor = int.Parse(qfStr.Substring(1));
                }
                return Utils.GetStringdBValueFromLinearValue(GetDataType(valueNode.Attributes["type"].Value), QFactor, lv);
            }
            catch (Exception)
            {
                throw new Exception("Invalid volume value: '" + lv + "'. cannot convert it to dB value.");
            }
        }

        /// <summary>
        /// Converts dB text to linear text using the same QFactor rule as
        /// GetdBValueFromLinearValue. Every failure is rethrown with a message naming the dB text,
        /// which UpdateDataFordBorLinear shows on the box.
        /// </summary>
        private string GetLinearValueFromdBValue(XmlNode valueNode, string dBv)
        {

            try
            {
                string type = valueNode.Attributes["type"].Value;
                int QFactor = 13;

                // get QFactor
                if (valueNode.Attributes["QFactor"] != null)
                {
                    string qfStr = valueNode.Attributes["QFactor"].Value;
                    QFactor = int.Parse(qfStr.Substring(1));
                }
                return Utils.GetStringLinearValueFromdBValue(GetDataType(type), QFactor, dBv);
            }
            catch (Exception)
            {
                throw new Exception("Invalid volume dB value: '" + dBv + "'. cannot convert it to linear value.");
            }
        }

        /// <summary>
        /// Returns true in every case. Invalid data outranks unsaved edits, so a view with errors
        /// reports CVS_INVALID_DATA even when values also changed.
        /// </summary>
        internal bool GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            if (!m_allDataValid)
            {
                viewStatus = CALVIEW_STATUS.CVS_INVALID_DATA;
                return true;
            }
            else
            {
                if (dataIsModified)
                {
                    viewStatus =  CALVIEW_STATUS.CVS_UNSAVED_DATA;
                }
                else 
                {
                    viewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
                }
                return true;
            }
        }

        /// <summary>
        /// Holds the very dictionary passed to UpdateUIValuesFromXmlInstance, not a copy; its keys
        /// give the gain steps, and its inner keys the interface ids packed by GetPayloadFromView.
        /// </summary>
        Dictionary<uint, Dictionary<uint, byte[]>> m_gainStepToInterfaceIdToPayload = new Dictionary<uint, Dictionary<uint, byte[]>>();
        
        /// <summary>
        /// Walks the gain steps in the map's enumeration order, and step i reads linear box i. A
        /// voice volume id appends the UInt16 value followed by two zero bytes, a mono id appends
        /// one UInt32, and a stereo id appends two UInt32 values from boxes 2i and 2i+1.
        /// BitConverter writes these in the platform's byte order, so a voice-only step yields 4
        /// bytes and a stereo-only step yields 8.
        /// </summary>
        internal bool GetPayloadFromView(out Dictionary<uint/*gain step*/, Dictionary<uint/*interfaceId*/, byte[]/*payload*/>> PID_DataMap)
        {

            PID_DataMap = new Dictionary<uint, Dictionary<uint, byte[]>>();

            int i = 0;
            foreach (uint key in m_gainStepToInterfaceIdToPayload.Keys)
            {
                Dictionary<uint, byte[]> interfaceIdToPayload = new Dictionary<uint, byte[]>();


                List<byte> payload = new List<byte>();

                TextBox dBvalueTextBox = m_dBGainList[i];
                TextBox linearvalueTextBox = m_linerGainList[i];
                XmlNode dBNode = (XmlNode)dBvalueTextBox.Tag;

                string dBvalue = dBvalueTextBox.Text;
                UInt16 symetricVal = 0;
                string linearval = linearvalueTextBox.Text;

                Dictionary<uint, byte[]> instanceDefaultPayload = m_gainStepToInterfaceIdToPayload[key];
                foreach (uint iid in instanceDefaultPayload.Keys)
                {
                    if (iid == voiceVolPID)
                    {
                        payload.AddRange(BitConverter.GetBytes(ConverterUtils.ConvertStrValToUInt16(linearval)));
                        payload.AddRange(BitConverter.GetBytes(symetricVal));
                    }
                    else if (iid == audioMonoPID)
                    {
                        payload.AddRange(BitConverter.GetBytes(ConverterUtils.ConvertStringToUI32(linearval)));
                    }
                    else if (iid == audioStereoPID)
                    {
                        TextBox rightdBvalueTextBox = m_dBGainList[2 * i];
                        TextBox leftdBvalueTextBox = m_dBGainList[2 * i + 1];

                        TextBox rightlinearvalueTextBox = m_linerGainList[2 * i];
                        TextBox leftlinearvalueTextBox = m_linerGainList[2 * i + 1];

                        XmlNode rightdBNode = (XmlNode)rightdBvalueTextBox.Tag;
                        XmlNode leftdBNode = (XmlNode)leftdBvalueTextBox.Tag;

                        string rightdBvalue = rightdBvalueTextBox.Text;
                        string leftdBvalue = leftdBvalueTextBox.Text;

                        string rightlinearval = rightlinearvalueTextBox.Text;
                        string leftlinearval = leftlinearvalueTextBox.Text;

                        payload.AddRange(BitConverter.GetBytes(ConverterUtils.ConvertStringToUI32(rightlinearval)));
                        payload.AddRange(BitConverter.GetBytes(ConverterUtils.ConvertStringToUI32(leftlinearval)));
                    }
                }
                // Each interface id of the step receives the whole combined byte list, not only
                // its own part; ToArray gives each id a separate array.
                foreach (uint iid in instanceDefaultPayload.Keys)
                {
                    interfaceIdToPayload.Add(iid, payload.ToArray());
                }
                PID_DataMap.Add(key, interfaceIdToPayload);
                i++;
            }
            // Reading the payload counts as saving, so GetCalibrationViewStatus reports
            // CVS_INITIALIZED afterwards unless errors remain.
            dataIsModified = false;
            return true;
        }

        /// <summary>
        /// AutoScroll with a 700-pixel maximum height makes long step lists scroll instead of
        /// growing the control; the zero maximum width leaves the width unconstrained.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // VolumeView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.MaximumSize = new System.Drawing.Size(0, 700);
            this.Name = "VolumeView";
            this.Size = new System.Drawing.Size(0, 500);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Rebuilds every control from scratch: old controls, both box lists and the error count
        /// are reset before each gain step and interface definition is expanded. Indx counts
        /// interface instances across all steps, so two steps with one interface each produce names
        /// for steps 0 and 1. Fields whose name contains Reserve or reserve get no controls.
        /// </summary>
        internal void UpdateUIValuesFromXmlInstance(Dictionary<uint, XmlNode> interfaceIdToDefMap, Dictionary<uint, Dictionary<uint, byte[]>> /*key: gain step; value: (key: module interface id, value: payload)*/ gainStep_PIDPayloadMap)
        {

            // Stored by reference so that GetPayloadFromView later walks the same steps and
            // interface ids.
            this.m_gainStepToInterfaceIdToPayload = gainStep_PIDPayloadMap;

            this.Controls.Clear();
            m_dBGainList.Clear();
            m_linerGainList.Clear();
            errorCounter = 0;
            m_allDataValid = true;

            int row = 10, col = 10;
            int Indx = 0;
            
            foreach (uint key in gainStep_PIDPayloadMap.Keys)
            {
                // create group display
                Dictionary<uint, XmlNode> interfaceIdToDef = interfaceIdToDefMap;
                Dictionary<uint, byte[]> pid_instanceDefaultPayload = gainStep_PIDPayloadMap[key];


                foreach (uint interfaceId in interfaceIdToDef.Keys)
                {
                    string id = "0x" + Indx.ToString("X8");
                    // Each pass works on a clone, so the shared definition node is not the one
                    // handed to GetXmlInOrgFormat; the boxes keep the clone's field nodes as their
                    // Tag.
                    XmlElement instanceDef = (XmlElement)interfaceIdToDef[interfaceId].Clone();

                    XmlParser.GetXmlInOrgFormat(_utilsInstance, instanceDef, pid_instanceDefaultPayload[interfaceId]);

                    if (instanceDef == null)
                    {
                        System.Windows.Forms.MessageBox.Show("Error in parsing data");
                        return;
                    }
                    // Formats Indx as hex and parses it back to its decimal form: Indx 11 becomes
                    // 0x0000000B and then Volume_Step_11.
                    string stepName = m_namePrefix + int.Parse(id.Substring(2), NumberStyles.HexNumber).ToString();

                    foreach (XmlNode fieldNode in instanceDef)
                    {
                        // display name
                        string fieldName = fieldNode.Attributes["name"].Value;

                        if (fieldName.Contains("Reserve") || fieldName.Contains("reserve"))
                        {
                            continue;
                        }

                        // create label
                        System.Windows.Forms.Label paramNameLbl = new System.Windows.Forms.Label();
                        paramNameLbl.Name = stepName + "_" + fieldName;
                        paramNameLbl.Text = stepName + "_" + fieldName;
                        paramNameLbl.AutoSize = true;
                        paramNameLbl.Location = new System.Drawing.Point(col, row);

                        Controls.Add(paramNameLbl);

                        // create text box
                        System.Windows.Forms.TextBox paramValueTextBox = new System.Windows.Forms.TextBox();
                        paramValueTextBox.Name = stepName + "_" + fieldName;
                        paramValueTextBox.Text = fieldNode.Attributes["value"].Value;
                        paramValueTextBox.Location = new System.Drawing.Point(col + 150, row);
                        // The linear and dB boxes share this node, so an edit in either one writes
                        // the same value attribute.
                        paramValueTextBox.Tag = fieldNode;
                        paramValueTextBox.KeyDown += new KeyEventHandler(this.txt_KeyDown);
                        paramValueTextBox.LostFocus += new EventHandler(this.TextBox_LostFocus);
                        paramValueTextBox.MouseClick += new MouseEventHandler(this.txt_MouseClick);
                        paramValueTextBox.TextChanged += new EventHandler(this.txt_TextChanged);
                        Controls.Add(paramValueTextBox);

                        m_linerGainList.Add(paramValueTextBox);
                      

                        // create text box
                        System.Windows.Forms.TextBox dBValueTextBox = new System.Windows.Forms.TextBox();
                        dBValueTextBox.Name = stepName + "_" + fieldName + "_dB";
                        // A stored value that cannot be converted leaves the dB box empty and
                        // flagged, and marks the view invalid before any edit.
                        try
                        {
                            dBValueTextBox.Text = GetdBValueFromLinearValue(fieldNode, fieldNode.Attributes["value"].Value);
                        }
                        catch (Exception ex)
                        {
                            if (m_ErrorProvider.GetError(dBValueTextBox) == String.Empty)
                            {
                                errorCounter++;
                                if (errorCounter > 0)
                                {
                                    m_allDataValid = false;
                                }
                            }
                            m_ErrorProvider.SetError(dBValueTextBox, ex.Message);
                        }
                        dBValueTextBox.Location = new System.Drawing.Point(col + 150 + paramValueTextBox.Width + 20, row);
                        dBValueTextBox.Width = paramValueTextBox.Width;
                        dBValueTextBox.Tag = fieldNode;
                        dBValueTextBox.KeyDown += new KeyEventHandler(this.txt_KeyDown);
                        dBValueTextBox.LostFocus += new EventHandler(this.TextBox_LostFocus);
                        dBValueTextBox.MouseClick += new MouseEventHandler(this.txt_MouseClick);
                        dBValueTextBox.TextChanged += new EventHandler(this.txt_TextChanged);
                        m_dBGainList.Add(dBValueTextBox);
                        Controls.Add(dBValueTextBox);

                        System.Windows.Forms.Label dBlbl = new System.Windows.Forms.Label();
                        dBlbl.Name = stepName + "_" + fieldName + "_dB";
                        dBlbl.Text = "dB";
                        dBlbl.AutoSize = true;
                        dBlbl.Location = new System.Drawing.Point(col + 150 + paramValueTextBox.Width + 20 + dBValueTextBox.Width + 5, row);
                        Controls.Add(dBlbl);

                        // A field whose name contains Left or left keeps the row and moves the
                        // next field to x 450, so the following field shares its row; any other
                        // field starts a new row 30 pixels lower at x 10.
                        if (fieldName.Contains("Left") || fieldName.Contains("left"))
                        {
                            col = 450;
                        }
                        else
                        {
                            row += 30;
                            col = 10;
                        }
                    }
                    Indx++;
                }
            }
        }
    }
}
