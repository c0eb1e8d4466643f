/*
 * Runs a dialog with two modes: collecting a name, an ID and checked parameters for a new module,
 * or adding, editing and deleting interface parameter definitions and designing their variables.
 * Every parameter change goes to a clone of InterfaceDefXml first. OKButton_Click commits the
 * changes by removing the IDs in m_deletedParamIDs and then appending clones for m_addedParamIDs.
 * Add or Edit enters a design state in which m_variableList and the variable table change
 * together. Done checks the worst-case size, rebuilds the XML with 2-byte reserved padding, and
 * stores a low-byte-first hexStr of defaults plus maxSize. Callers read AllDataValid and
 * GetNewAddedModuleInfo after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.OpenDSPDataProcessor;
using System.Xml;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.HelpWindowUtilsNS;

namespace QACT_v3.OpenDspDesigners
{
    /// <summary>
    /// This is a designer form for editing module and param definitions in ADSP.
    /// </summary>
    public partial class ParameterDesignerForm : Form
    {
        #region Members
        /// <summary>
        /// Supplies the committed definitions, the module block list, the editable flag and the
        /// designer version. Only OKButton_Click changes the children of its InterfaceDefXml.
        /// </summary>
        private IOpenDSPXmlDefinitions m_xmlPreDef;//All the parameters defined in interface
        /// <summary>
        /// Compared with GetMaximumSizeOfParameter in doneButton_Click, and enforced only when
        /// m_curVer is 1.
        /// </summary>
        private int m_MAXSIZEALLOWED = 4000; // maximum size of each parameter structure should be less than 4000
        /// <summary>
        /// Working copy cloned from InterfaceDefXml. The parameter table is built from it and every
        /// add, edit and delete lands here first, so Cancel leaves the committed definitions
        /// untouched.
        /// </summary>
        private XmlNode m_curParamXmlList;
        /// <summary>
        /// Its Tag is the INTERFACE node of the parameter being shown or designed.
        /// ReWriteAllVariables swaps that Tag for a fresh node when editing.
        /// </summary>
        private System.Windows.Forms.ListViewItem m_curParamItem; //Current selected item in the interface parameter list view
        /// <summary>
        /// Fixed by the constructor. True shows the name/ID panel with checkboxes and makes OK
        /// validate and collect IDs instead of committing parameter changes.
        /// </summary>
        private bool m_isAddingParams; //Module Designer has two modes. One is for adding parameters. The other is for editing paramenters of existed one.
        /// <summary>
        /// Set only by a successful OK in adding mode, so it stays false after Cancel and in
        /// editing mode.
        /// </summary>
        private bool m_allDataValid;
        /// <summary>
        /// Null until OK succeeds in adding mode; after that it holds the I_id of every checked
        /// row, possibly none.
        /// </summary>
        private List<String> m_selectedParamList; //contains all the I_id of selected paramenters for adding a new module
        /// <summary>
        /// Its Block children are scanned by OK to reject a module ID that is already used.
        /// </summary>
        private XmlNode m_curModListXml;
        //For editing, we need keep track of what parameters added and deleted.
        //We have four conditions: 1. A new parameter added. 2. An existing parameter being deleted.
        //3. A new parameter is added then deleted. 4. An existing parameter being deleted then added back.
        private List<String> m_addedParamIDs; // I_ids that we add 
        /// <summary>
        /// Created only in editing mode, together with m_addedParamIDs. OK removes these IDs from
        /// the committed list before appending the added ones, so an ID present in both lists ends
        /// up replaced.
        /// </summary>
        private List<String> m_deletedParamIDs; // I_ids that we delete
        private List<String> m_editedParamIDs;

        /// <summary>
        /// Set by the variable table's selection handler; Insert and Delete use it as their target
        /// row.
        /// </summary>
        private System.Windows.Forms.ListViewItem m_curVariableItem; //Current selected item in the variable list view
        /// <summary>
        /// True between Add/Edit and Done. While it is set, the parameter table's selection handler
        /// keeps m_curParamItem and only restores the clicked row's colours.
        /// </summary>
        private bool m_isAddingANewParam; //Module designer has two different states:1. Selecting a parameter 2. Editing a parameter.
        /// <summary>
        /// Mirrors the variable table row for row during design: AddANewVariable, the delete
        /// handler and the double-click handler each use one index for both. ReWriteAllVariables
        /// rebuilds the XML from this list.
        /// </summary>
        private List<DataStruct> m_variableList; //a list of <DataStruct> for a new designed parameter

        /// <summary>
        /// Set by editButton_Click and cleared by Done. While true, ReWriteAllVariables builds a
        /// new INTERFACE node and Done swaps it into the working copy.
        /// </summary>
        private Boolean m_isEditing;
        /// <summary>
        /// Overwritten in the constructor with ParamDesignerVers; only a value of 1 applies the
        /// size limit.
        /// </summary>
        private int m_curVer = 1;
        #endregion
    
        #region Methods

        /// <summary>
        /// addingParameters chooses the mode for the form's whole lifetime. curModListXml is only
        /// read when OK validates a new module ID.
        /// </summary>
        public ParameterDesignerForm(IOpenDSPXmlDefinitions xmlPreDef, bool addingParameters, XmlNode curModListXml)
        {
            try
            {
                m_xmlPreDef = xmlPreDef;
                m_isAddingParams = addingParameters;
                m_curModListXml = curModListXml;
                // Clone gives a detached deep copy, so the working list can change without
                // touching the committed definitions until OK.
                m_curParamXmlList = xmlPreDef.InterfaceDefXml.Clone();
                m_curVer = xmlPreDef.ParamDesignerVers;

                // The fields above are set before InitializeComponent. The mode-specific control
                // changes, InitializeControlsForEditing and the list fill must come after it
                // because they touch the controls it creates.
                InitializeComponent();

                if (addingParameters)
                {
                    // Adding mode shows the name/ID panel, hides the Add/Delete/Edit buttons and
                    // lets rows be checked. No tracking lists are created, because the buttons
                    // that use them cannot be reached.
                    addModPanel.Visible = true;
                    editParamBtnPanel.Visible = false;
                    m_paramListView.CheckBoxes = true;

                    this.Text = "Adding a new module";
                }
                else
                {
                    // Editing mode hides the adding instructions and creates the lists that track
                    // parameter changes until OK.
                    label4.Visible = false;
                    m_addedParamIDs = new List<string>();
                    m_deletedParamIDs = new List<string>();
                    m_editedParamIDs = new List<string>();
                }

                // Called in both modes. When the definitions are not editable, it disables the
                // parameter buttons and hides OK.
                InitializeControlsForEditing(m_xmlPreDef.IsEditable);

                // The rows come from the working copy, not from the committed list.
                InitialParameterListView();
                
            }
            catch (Exception ex)
            {
                // Any failure during setup is rethrown as a plain Exception whose message carries
                // the original message and stack trace, so the original exception type is lost.
                throw new Exception(ex.Message + "\r\n" + ex.StackTrace);
            }
        }

		/// <summary>
		/// Meant to be read after the dialog closes with OK in adding mode. It always returns true,
		/// and selectedParamIDs is null if OK never succeeded. The ID is the text box content,
		/// which OK has already rewritten as 0x plus eight uppercase hex digits.
		/// </summary>
		public bool GetNewAddedModuleInfo(ref string modName, ref string modID,  ref List<string> selectedParamIDs)
        {
            try
            {
                selectedParamIDs = m_selectedParamList;
                modName = m_modNameTxtBox.Text;
                modID = m_modIDTxtBox.Text;
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// False unless OK passed every validation step in adding mode.
        /// </summary>
        public bool AllDataValid
        {
            get
            {
                return m_allDataValid;
            }
        }

        /// <summary>
        /// Reads the committed definitions, not the working copy. It returns parameters marked
        /// NewAdded and those whose I_id is not a Talvavan ID. Every child must carry an I_id
        /// attribute.
        /// </summary>
        public List<XmlNode> GetOpenDspParamList()
        {
            List<XmlNode> retList = new List<XmlNode>();
            XmlNode OpenDspInterDef = m_xmlPreDef.InterfaceDefXml;
            // Walks every child of the committed list, without the INTERFACE-name and inUse
            // filters that InitialParameterListView applies.
            foreach (System.Xml.XmlNode node in OpenDspInterDef)
            {
                // Only the presence of NewAdded is tested, not its value.
                if ((node.Attributes["NewAdded"] != null) || !Utilities.IsTalvavanID(node.Attributes["I_id"].Value))
                {
                    retList.Add(node);
                }
            }

            return retList;
        }

        /// <summary>
        /// Shows one row per INTERFACE child of the working copy and skips those marked
        /// inUse="false". Children with other names are ignored.
        /// </summary>
        private void InitialParameterListView()
        {
            try
            {
                foreach (System.Xml.XmlNode node in m_curParamXmlList)
                {
                    // The cast assumes each child is an element. An inUse attribute with any value
                    // other than "false" still shows the row.
                    if (((XmlElement)node).HasAttribute("inUse") && node.Attributes["inUse"].Value == "false")
                        continue;
                    if (node.Name == "INTERFACE")
                    {

                        String pName = node.Attributes["name"].Value;
                        String pID = node.Attributes["I_id"].Value;
                        System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem(pName);
                        // The item text gives the Parameter column and the added sub-item gives
                        // the ID column. Tag keeps the node so later handlers can go from a row
                        // back to its XML.
                        m_paramListView.Items.Add(item);
                        item.SubItems.Add(pID);
                        item.Tag = node;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        //if isEditing is true then dataXml is a parameter otherwise it is a XmlNode in adsp_xml_definitions.xml
        private void InitialDataListView(XmlNode dataXml, bool isEditing)
        {
            try
            {
                // Clears the table and adds one row per child of dataXml. currLength is the
                // displayed byte offset. structLength is the byte offset into hexStr from which
                // defaults of NewAdded parameters are read. size is passed by reference so that
                // each lookup sets the current element size.
                m_dataMemberlistView.Items.Clear();
                int currLength = 0;
                int structLength = 0;
                int size = 0;
                string hexDateInfo = "";

                String defaultValue="";

                // Only NewAdded parameters keep their defaults in hexStr; other parameters carry a
                // default attribute on each element.
                if (((XmlElement)dataXml).HasAttribute("hexStr"))
                {
                    hexDateInfo = dataXml.Attributes["hexStr"].Value;
                }

                // Once a sequence is seen, later offsets and defaults depend on a run-time length,
                // so they are left blank for parameters that are not marked NewAdded.
                bool hasSeq = false;
                foreach (System.Xml.XmlNode node in dataXml)
                {
                    string name = node.Attributes["name"].Value;
                    string type = node.Attributes["type"].Value;

                    if (((XmlElement)dataXml).HasAttribute("NewAdded"))
                    {
                        // Reads the default from the stored bytes at structLength, and sets size
                        // as a side effect.
                        defaultValue = GetDefaultValue(hexDateInfo, structLength, type, ref size);
                    }
                    else
                    {
                        if (node.Attributes["default"] != null)
                        {
                            defaultValue = node.Attributes["default"].Value;
                            // Normalises decimal or hex text to 0x with a fixed width. Types that
                            // ConvertToHexWithCorrectFormatting does not list give null.
                            defaultValue = ConvertToHexWithCorrectFormatting(type,defaultValue);
                        }
                        else
                        {
                            defaultValue = "";
                        }
                        // The size must still be found here, because offsets and array sizes
                        // depend on it.
                        GetSizeBasedOnType(type, ref size);
                        
                    }

                    // Keeps the per-element size before arrays multiply it, since DataStruct.Size
                    // stores the per-element value.
                    int tmpSize = size;
                    string min = "";
                    if (((XmlElement)node).HasAttribute("min"))
                    {
                        min = node.Attributes["min"].Value;
                        min = ConvertToHexWithCorrectFormatting(type, min);
                    }
                    string max = "";
                    if (((XmlElement)node).HasAttribute("max"))
                    {
                        max = node.Attributes["max"].Value;
                        max = ConvertToHexWithCorrectFormatting(type, max);
                    }

                    string offSetStr = "";
                    if (!hasSeq)
                    {
                        offSetStr = currLength.ToString();
                    }
                    else
                    {
                        if (((XmlElement)dataXml).HasAttribute("NewAdded"))
                        {
                            offSetStr = currLength.ToString();
                        }
                        else
                        {
                            offSetStr = "";
                        }
                    }

                    DataStruct.StructType isArray = DataStruct.StructType.REGULAR;
                    string seqLength = "";
                    string linkTo = "";
                    string varName = name;
                    switch (node.Name)
                    {
                        case "CONFIG_ELEMENT":
                            // A plain element advances the offset by its size.
                            currLength += size;
                            break;
                        case "CONFIG_ELEMENT_ARRAY":
                            // length may be a number or the name of a CONSTANT_ELEMENT; the
                            // constant's value then replaces it for both the size and the display.
                            // If neither parses, arraySize stays 0 and the array adds nothing to
                            // the offset.
                            string length = node.Attributes["length"].Value;
                            seqLength = length;
                            int arraySize = 0;
                            try
                            {
                                arraySize = int.Parse(length);
                            }
                            catch
                            {
                                XmlNode constNode = ResourcesLibrary.Utils.ConstantXmlDef.SelectSingleNode("CONSTANT_ELEMENT[@name='" + length + "']");
                                if (constNode != null)
                                {
                                    length = constNode.Attributes["value"].Value;
                                    arraySize = int.Parse(length);
                                }
                            }
                            // For example, name gain with length 4 and type int16 (size 2) shows
                            // gain[4] and steps the offset by 8 bytes.
                            name = name + "[" + length + "]";
                            size *= arraySize;
                            currLength += size;
                            isArray = DataStruct.StructType.ARRAY;
                            break;
                        case "CONFIG_ELEMENT_SEQUENCE":
                            // Only NewAdded parameters have a linked length row with a usable
                            // default; other parameters just show name[ ].
                            if (((XmlElement)dataXml).HasAttribute("NewAdded"))
                            {
                                linkTo = node.Attributes["linkto"].Value;
                                ListViewItem lengthItem = null;
                                // Searches the rows already added for the length variable by its
                                // displayed name, so the length variable must come before the
                                // sequence.
                                foreach (ListViewItem item in m_dataMemberlistView.Items)
                                {
                                    if (item.SubItems[2].Text == linkTo)
                                    {
                                        lengthItem = item;
                                        break;
                                    }
                                }
                                if (lengthItem != null)
                                {
                                    //file has been loaded, need to add last added one
                                    int lenthOfSeq = 0;
                                    if (lengthItem.SubItems[3].Text.Contains("0x"))
                                    {
                                        lenthOfSeq = int.Parse(lengthItem.SubItems[3].Text.Substring(2), System.Globalization.NumberStyles.HexNumber);
                                    }
                                    else
                                    {
                                        lenthOfSeq = int.Parse(lengthItem.SubItems[3].Text);
                                    }                                    
                                    // Sequence bytes are rounded up to a multiple of 4. For
                                    // example, int16 with length 3 gives 6 bytes, padded to 8.
                                    int sizeOfSeq = size * lenthOfSeq;
                                    if (sizeOfSeq % 4 != 0)
                                    {
                                        sizeOfSeq = sizeOfSeq + (4 - sizeOfSeq % 4);
                                    }
                                    currLength += sizeOfSeq;
                                    
                                }
                                name = name + "[" + linkTo + "]";

                                // seqCount moves structLength past the sequence's stored bytes.
                                // Together with the size added for every row below, an int16
                                // sequence with a count of 3 advances 6 + 2 = 8 bytes, which
                                // matches the padding Done writes into hexStr.
                                int seqCount = 0;
                                foreach (ListViewItem item in m_dataMemberlistView.Items)
                                {
                                    if (item.SubItems[2].Text == linkTo)
                                    {
                                        string countText = item.SubItems[3].Text;
                                        if (countText.Contains("0x"))
                                        {
                                            seqCount = int.Parse(countText.Substring(2), System.Globalization.NumberStyles.HexNumber);
                                        }
                                        else
                                        {
                                            seqCount = int.Parse(countText.Substring(2));
                                        }
                                        break;
                                    }
                                }
                                if (seqCount > 0)
                                {
                                    if (seqCount * size % 4 != 0)
                                    {
                                        structLength += seqCount * size;
                                    }
                                    else
                                    {
                                        structLength += (seqCount - 1) * size;
                                    }
                                }
                            }
                            else
                            {
                                name += "[ ]";
                            }
                            // From here on, hasSeq stays true for the rest of this parameter.
                            hasSeq = true;
                            isArray = DataStruct.StructType.SEQUENCE;
                            break;
                    }

                    ListViewItem item1 = new ListViewItem(offSetStr);
                    item1.SubItems.Add(type.ToLower());

                    // Construct the Variable name
                    item1.SubItems.Add(name);                        
                    
                    // Defaults are shown for rows before any sequence; after a sequence they are
                    // shown only for NewAdded parameters.
                    if (!hasSeq)
                    {
                        item1.SubItems.Add(defaultValue);
                    }
                    else if (!((XmlElement)dataXml).HasAttribute("NewAdded"))
                    {
                        item1.SubItems.Add("");
                    }
                    else
                    {
                        item1.SubItems.Add(defaultValue);
                    }
                    item1.SubItems.Add(min);
                    item1.SubItems.Add(max);
                    // structLength grows by the element size for every row, including arrays,
                    // whose size already includes the count.
                    structLength += size;

                    // Browsing tags each row with its XmlNode. Editing instead builds a DataStruct
                    // for each row and appends it to m_variableList, so row and list indexes
                    // match. It also blanks the offset, because Done recomputes it.
                    if (!isEditing)
                    {
                        item1.Tag = node;
                    }
                    else
                    {
                        DataStruct newData = new DataStruct();
                        newData.Name = varName;
                        newData.Type = type;
                        newData.DefaultValue = defaultValue;
                        newData.Min = min;
                        newData.Max = max;
                        newData.Size = tmpSize;
                        // ARRAY rows record their element count, and SEQUENCE rows record the name
                        // of their length variable.
                        if (isArray == DataStruct.StructType.ARRAY)
                        {
                            if (seqLength.Contains("0x"))
                            {
                                newData.ArraySize = int.Parse(seqLength.Substring(2), System.Globalization.NumberStyles.HexNumber);
                            }
                            else
                            {
                                newData.ArraySize = int.Parse(seqLength);
                            }
                        }
                        else if (isArray == DataStruct.StructType.SEQUENCE)
                        {
                            newData.SeqLength = linkTo;
                        }

                        newData.IsArray = isArray;
                        item1.Tag = newData;
                        m_variableList.Add(newData);

                        item1.SubItems[0].Text = "";
                    }

                    m_dataMemberlistView.Items.Add(item1);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// convert the input value as decimal/hex according to the type. It will be converted to Hex with correct format.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private string ConvertToHexWithCorrectFormatting(string type, string value)
        {
            // Parses value as decimal, or as hex after a 0x/0X prefix, into the exact-width type
            // named. It then prints the value as 0x plus uppercase digits: 2 digits for 8-bit, 4
            // for 16-bit, 8 for 32-bit and 16 for 64-bit types. Parse errors, such as out-of-range
            // or non-numeric text, throw to the caller.
            string result = "0x";
            switch (type.ToLower())
            {
                case "int8":
                    sbyte int8;
                    if (value.StartsWith("0x") || value.StartsWith("0X"))
                    {
                        value = value.Substring(2);
                        // Hex parsing of signed types reads the digits as two's complement, so FF
                        // becomes -1 and prints back as 0xFF. Decimal -1 also prints as 0xFF.
                        int8 = sbyte.Parse(value, System.Globalization.NumberStyles.HexNumber);
                    }
                    else
                    {
                        int8 = sbyte.Parse(value);
                    }
                    result += int8.ToString("X2");
                    break;
                case "uint8":
                    byte uint8;
                    if (value.StartsWith("0x") || value.StartsWith("0X"))
                    {
                        value = value.Substring(2);
                        uint8 = byte.Parse(value, System.Globalization.NumberStyles.HexNumber);
                    }
                    else
                    {
                        uint8 = byte.Parse(value);
                    }
                    result += uint8.ToString("X2");
                    
                    break;
                case "int16":
                    short int16;
                    if (value.StartsWith("0x") || value.StartsWith("0X"))
                    {
                        value = value.Substring(2);
                        int16 = short.Parse(value, System.Globalization.NumberStyles.HexNumber);
                    }
                    else
                    {
                        // Example: int16 value 255 gives 0x00FF, and -2 gives 0xFFFE.
                        int16 = short.Parse(value);
                    }
                    result += int16.ToString("X4");
                    break;
                case "uint16":
                    ushort uint16;
                    if (value.StartsWith("0x") || value.StartsWith("0X"))
                    {
                        value = value.Substring(2);
                        uint16 = ushort.Parse(value, System.Globalization.NumberStyles.HexNumber);
                    }
                    else
                    {
                        uint16 = ushort.Parse(value);
                    }
                    result += uint16.ToString("X4");
                    break;
                case "int32":
                    int int32;
                    if (value.StartsWith("0x") || value.StartsWith("0X"))
                    {
                        value = value.Substring(2);
                        int32 = int.Parse(value, System.Globalization.NumberStyles.HexNumber);
                    }
                    else
                    {
                        int32 = int.Parse(value);
                    }
                    result += int32.ToString("X8");
                    break;
                case "uint32":
                    uint uint32;
                    if (value.StartsWith("0x") || value.StartsWith("0X"))
                    {
                        value = value.Substring(2);
                        uint32 = uint.Parse(value, System.Globalization.NumberStyles.HexNumber);
                    }
                    else
                    {
                        uint32 = uint.Parse(value);
                    }
                    result += uint32.ToString("X8");
                    break;
                case "int64":
                    long int64;
                    if (value.StartsWith("0x") || value.StartsWith("0X"))
                    {
                        value = value.Substring(2);
                        int64 = long.Parse(value, System.Globalization.NumberStyles.HexNumber);
                    }
                    else
                    {
                        int64 = long.Parse(value);
                    }
                    result += int64.ToString("X16");
                    break;
                case "uint64":
                    ulong uint64;
                    if (value.StartsWith("0x") || value.StartsWith("0X"))
                    {
                        value = value.Substring(2);
                        uint64 = ulong.Parse(value, System.Globalization.NumberStyles.HexNumber);
                    }
                    else
                    {
                        uint64 = ulong.Parse(value);
                    }
                    result += uint64.ToString("X16");
                    break;
                // Any other type name, including enums and structs, yields null.
                default:
                    result = null;
                    break;
            }
            return result;
        }

        private void InitializeControlsForEditing(bool isEditable)
        {
            //If the parameter of this module is not editable(not opened from workspace), then make them closed only
            if (!isEditable)
            {
                // Read-only mode allows no parameter changes and no OK. Cancel becomes Close and
                // still ends the dialog with DialogResult.Cancel, as set in InitializeComponent.
                addParamButton.Enabled = false;
                delParamButton.Enabled = false;
                editButton.Enabled = false;
                OKButton.Enabled = false;
                OKButton.Visible = false;
                cancelButton.Text = "Close";
            }
        }

        /// <summary>
        /// Tries base types, enums, constants and structs in that order, and stops at the first one
        /// that sets size. If none matches, size keeps whatever value the caller passed in.
        /// </summary>
        private void GetSizeBasedOnType(string type, ref int size)
        {
            if (IsBaseType(type,ref size))
            {
                return;
            }
            if (IsEnumeType(type, ref size))
            {
                return;
            }
            if (IsConstant(type, ref size))
            {
                return;
            }
            if (IsStructType(type, ref size))
            {
                return;
            }
         }

        /// <summary>
        /// hexStr holds two hex characters per byte, with multi-byte values stored low byte first;
        /// offset is in bytes. Each case reverses the bytes into a 0x value. For example, 3412 at
        /// offset 0 for int16 gives 0x1234.
        /// </summary>
        private string GetDefaultValue(string hexStr, int offset, string type, ref int size)
        {
            try
            {
                string defaultValue = "";
                if (IsBaseType(type, ref size))
                {
                    // Only the listed type names produce text. Other base types, and all enums,
                    // constants and structs, return an empty string while size is still set.
                    switch (type)
                    {
                        case "uint16":
                        case "int16":
                            // Character index offset*2 is the first byte. For example, int16 at
                            // byte offset 4 reads characters 10-11 and then 8-9.
                            defaultValue = "0x" + hexStr.Substring(offset * 2 + 2, 2) + hexStr.Substring(offset * 2, 2);
                            break;

                        case "int":
                        case "int32":
                        case "uint32":
                            // Four bytes are reversed, so 78563412 becomes 0x12345678.
                            defaultValue = "0x" + hexStr.Substring(offset * 2 + 6, 2) + hexStr.Substring(offset * 2 + 4, 2)
                                + hexStr.Substring(offset * 2 + 2, 2) + hexStr.Substring(offset * 2, 2);
                            break;
                        case "int64":
                            defaultValue = "0x" + hexStr.Substring(offset * 2 + 14, 2) + hexStr.Substring(offset * 2 + 12, 2)
                                + hexStr.Substring(offset * 2 + 10, 2) + hexStr.Substring(offset * 2 + 8, 2)
                                + hexStr.Substring(offset * 2 + 6, 2) + hexStr.Substring(offset * 2 + 4, 2)
                                + hexStr.Substring(offset * 2 + 2, 2) + hexStr.Substring(offset * 2, 2);
                            break;
                        case "boolean":
                            // A boolean is read as a single byte.
                            defaultValue = "0x" + hexStr.Substring(offset * 2, 2);
                            break;
                    }
                }
                else if (IsEnumeType(type, ref size))
                {
                    // Enum, constant and struct types are matched only so that size gets set.
                    ;
                }
                else if (IsConstant(type, ref size))
                {
                    ;
                }
                else if (IsStructType(type, ref size))
                {
                    ;
                }
                return defaultValue;
            }
            catch (Exception ex)
            {
                // A hexStr shorter than the offset plus the size makes Substring throw, and that
                // exception is rethrown here.
                throw new Exception(ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        private bool IsBaseType(string type, ref int size)
        {
            // Base type names are lowercased before the lookup. sizeInBytes from the matching
            // BASE_DATA_TYPE becomes size.
            string xPath = "BASE_DATA_TYPE[@name='" + type.ToLower() + "']";
            XmlNode tmpNode = ResourcesLibrary.Utils.BaseDataTypeXmlDef.SelectSingleNode(xPath);
          
            if (tmpNode != null)
            {
                size = int.Parse(tmpNode.Attributes["sizeInBytes"].Value);
                return true;
            }
            return false;
        }

        private bool IsEnumeType(string type, ref int size)
        {
            // Enum names are matched exactly as given, without lowercasing.
            string xPath = "ENUM[@name='" + type + "']";
            XmlNode tmpNode = ResourcesLibrary.Utils.EnumXmlDef.SelectSingleNode(xPath);
            if (tmpNode != null)
            {
                size = int.Parse(tmpNode.Attributes["sizeInBytes"].Value);
                return true;
            }
            return false;
        }

        private bool IsConstant(string value, ref int size)
        {
            string xPath = "CONSTANT_ELEMENT[@name='"+value+"']";
            XmlNode tmpNode = ResourcesLibrary.Utils.ConstantXmlDef.SelectSingleNode(xPath);
            if (tmpNode != null)
            {
                // A named constant always counts as 4 bytes, whatever its value.
                size = 4;
                return true;
            }
            return false;
        }

        private bool IsStructType(string type, ref int size)
        {
            string xPath = "STRUCT[@name='" + type + "']";
            XmlNode tmpNode = ResourcesLibrary.Utils.StructXmlDef.SelectSingleNode(xPath);
            if (tmpNode != null)
            {
                // Structs are given a fixed 4 bytes here, not the sum of their members.
                size = 4;
                return true;
            }
            return false;
        }

        #region Event Handlers

        private void m_paramListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Deselection also raises this event with no selected items, and that case is
                // ignored.
                if (m_paramListView.SelectedItems.Count > 0)
                {
                    //If we are adding a new parameter, then we are in frist mode. Just highlight the parameter we selected.
                    if (m_isAddingANewParam)
                    {
                        // During design, the clicked row's own colours are reset while the row
                        // being designed keeps its blue highlight. The variable table therefore
                        // keeps showing that parameter.
                        System.Windows.Forms.ListViewItem selectedItem = ((ListView)sender).SelectedItems[0];

                        selectedItem.BackColor = m_paramListView.BackColor;
                        selectedItem.ForeColor = m_paramListView.ForeColor;

                        m_curParamItem.BackColor = Color.Blue;
                        m_curParamItem.ForeColor = Color.White;
                        m_paramListView.Refresh();
                    }
                    else
                    {
                        if (m_curParamItem != null)
                        {
                            m_curParamItem.BackColor = m_paramListView.BackColor;
                            m_curParamItem.ForeColor = m_paramListView.ForeColor;
                        }
                        m_curParamItem = ((ListView)sender).SelectedItems[0];
                        // Delete stays disabled when only one parameter remains or when the
                        // definitions are read-only.
                        if ((m_paramListView.Items.Count == 1) || !m_xmlPreDef.IsEditable)
                        {
                            delParamButton.Enabled = false;
                        }
                        else
                        {
                            delParamButton.Enabled = true;
                        }

                        if (m_xmlPreDef.IsEditable)
                        {
                            editButton.Enabled = true;
                        }

                        // The blue colouring marks m_curParamItem; the design branch above relies
                        // on this to keep that row marked.
                        m_curParamItem.BackColor = Color.Blue;
                        m_curParamItem.ForeColor = Color.White;

                        XmlNode node = (XmlNode)m_curParamItem.Tag;
                        // Loaded as browsing (isEditing false), so rows carry XmlNodes and
                        // m_variableList is left alone.
                        InitialDataListView(node, false);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged rather than shown, and the form stays in whatever state it
                // reached before the throw.
                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, ex.Message, ex.StackTrace);
            }
        }        

        private void OKButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (m_isAddingParams)//If we are in first mode, we do not need to return any parameter information to the framework because it does not exist.
                {
                     
                    //Validate the module name and ID

                    if (m_modNameTxtBox.Text == "")
                    {
                        System.Windows.Forms.MessageBox.Show("The module name cannot be empty.", "Invalid module Name!!!");
                        m_modNameTxtBox.Focus();
                        return;
                    }

                    // Names of exactly 50 characters pass; names of 51 or more characters are
                    // rejected.
                    if (m_modNameTxtBox.Text.Length > 50)
                    {
                        System.Windows.Forms.MessageBox.Show("The module name is too long. The length should be less than 50.", "Invalid module Name!!!");
                        m_modNameTxtBox.Focus();
                        return;
                    }


                    Regex r = new Regex("[^\\x30-\\x39\\x41-\\x5A\\x61-\\x7A\\x5F]");//[^0-9A-Za-z_]
                    // IsMatch finds any single disallowed character, so one space or hyphen
                    // rejects the whole name.
                    if (r.IsMatch(m_modNameTxtBox.Text))
                    {
                        System.Windows.Forms.MessageBox.Show("Some characters in the module name are invlaid.\r\n" +
                            "Module name should only contain characters in [0-9], [A-Z], [a-z] and '_'.", "Invalid module Name!!!");
                        m_modNameTxtBox.Focus();
                        return;
                    }

                    String modIDTxt = m_modIDTxtBox.Text;
                    // Spaces are rejected up front; other bad text fails in the parse below.
                    if (modIDTxt.Contains(" "))
                    {
                        System.Windows.Forms.MessageBox.Show("module ID cannot contain a ' ' character.", "Invalid module ID!!!");
                        m_modIDTxtBox.Focus();
                        return;
                    }

                    uint iID = 0;
                    try
                    {
                        // Accepts 0x/0X hex or decimal, both as unsigned 32-bit values. Overflow,
                        // negative numbers or other text end in the catch.
                        if (modIDTxt.StartsWith("0x") || modIDTxt.StartsWith("0X"))
                        {
                            modIDTxt = modIDTxt.Substring(2);
                           iID = uint.Parse(modIDTxt, System.Globalization.NumberStyles.HexNumber);

                        }
                        else
                        {
                            iID = uint.Parse(modIDTxt);

                        }
                        // The ID is normalised to 0x plus eight uppercase hex digits and written
                        // back to the text box. For example, 4096 becomes 0x00001000 and 0xabc
                        // becomes 0x00000ABC.
                        modIDTxt = "0x" + String.Format("{0:X8}", iID);
                        m_modIDTxtBox.Text = modIDTxt;
                    }
                    catch (System.Exception)
                    {
                        System.Windows.Forms.MessageBox.Show("Invalid module ID!!!", "Error!");
                        m_modIDTxtBox.Focus();
                        return;
                    }

                    // New modules may not use an ID that IsTalvavanID accepts.
                    if (Utilities.IsTalvavanID(iID))
                    {
                        System.Windows.Forms.MessageBox.Show("New added module IDs must be larger than 0x10000000. [0 ~ 0x10000000] have been reserved for Talvavan IDs!", "Error!");
                        m_modIDTxtBox.Focus();
                        return;
                    }

                    try
                    {
                        int.Parse(modIDTxt.Substring(2), System.Globalization.NumberStyles.HexNumber);
                        bool dupIDFound = false;
                        // The comparison is exact string equality against each Block's ID
                        // attribute, so a duplicate is found only if stored IDs use the same 0x
                        // plus eight uppercase digits form.
                        foreach (System.Xml.XmlNode node in m_curModListXml)
                        {
                            if (node.Name == "Block")
                            {
                                if (node.Attributes["ID"].Value == modIDTxt)
                                {
                                    dupIDFound = true;
                                    break;
                                }
                            }
                        }
                        if (dupIDFound)
                        {
                            System.Windows.Forms.MessageBox.Show("This module ID has been already defined. Please use another one.", "Invalid module ID!!!");
                            m_modIDTxtBox.Focus();
                            return;
                        }
                    }
                    catch (System.Exception)
                    {
                        System.Windows.Forms.MessageBox.Show("module ID must be a valid 4-byte hex number starting with '0x'.", "Invalid module ID!!!");
                        m_modIDTxtBox.Focus();
                        return;
                    }

                    // The list object is kept across calls and refilled from scratch each time.
                    if (m_selectedParamList == null)
                        m_selectedParamList = new List<string>();
                    else
                        m_selectedParamList.Clear();

                    //Collect the checked parameters
                    int tmpCount = 0;
                    // Only checked rows count. Zero checked rows still passes and yields an empty
                    // list.
                    foreach (System.Windows.Forms.ListViewItem item in m_paramListView.Items)
                    {
                        if (item.Checked)
                        {
                            m_selectedParamList.Add(((XmlNode)item.Tag).Attributes["I_id"].Value);
                            tmpCount++;
                        }
                    }
                    // Reached only after every check above has passed.
                    m_allDataValid = true;
                }
                else
                {
                    /*Set the editing flags and store current module to framework.*/
                    XmlNode defXml = m_xmlPreDef.InterfaceDefXml;
                    // Deletions run before additions. Done puts an edited parameter's ID in both
                    // lists, so the old committed node is removed first and the rebuilt one is
                    // then appended.
                    foreach (string item in m_deletedParamIDs)
                    {
                        XmlNode tmpNode = defXml.SelectSingleNode("INTERFACE[@I_id='" + item + "']");
                        if (tmpNode != null)
                        {
                            defXml.RemoveChild(tmpNode);
                        }
                    }
                    foreach (string item in m_addedParamIDs)
                    {
                        XmlNode tmpNode = m_curParamXmlList.SelectSingleNode("INTERFACE[@I_id='" + item + "']");
                        // A clone is appended so the working copy keeps its own node. Both lists
                        // belong to the committed document, so no import is needed.
                        defXml.AppendChild(tmpNode.Clone());
                    }
                    /*End Store the modified parameters*/
                }
                // The dialog closes with OK only if nothing above threw. On error, the exception
                // is logged and the dialog stays open.
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, ex.Message, ex.StackTrace);
            }
        }

        //Add a new paramemter (for editing mode only) 
        private void addParamButton_Click(object sender, EventArgs e)
        {
            // The dialog receives the working copy. A parameter is created only when the dialog
            // reports AllDataValid.
            AddParamDialog paramDlg = new AddParamDialog(m_curParamXmlList);
            paramDlg.ShowDialog();
            string pName = "";
            string pID = "";
            if (paramDlg.AllDataValid)
            {
                paramDlg.GetNewAddedParamInfo(ref pName, ref pID);
                // The element is created from the committed document so that OK can later append a
                // clone of it there. NewAdded with an empty hexStr marks it as designed in this
                // form, which also lets it be edited or deleted whatever its ID.
                XmlElement xmlParam = m_xmlPreDef.InterfaceDefXml.OwnerDocument.CreateElement("INTERFACE");
                xmlParam.SetAttribute("name", pName);
                xmlParam.SetAttribute("I_id", pID);
                xmlParam.SetAttribute("hexStr", "");
                xmlParam.SetAttribute("NewAdded", "true");
                m_curParamXmlList.AppendChild(xmlParam);
                
                // Recorded as added so that OK copies it into the committed list, and so that
                // Delete can drop it without touching the committed list.
                m_addedParamIDs.Add(pID);
                
                System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem(pName);
                m_paramListView.Items.Add(item);
                item.SubItems.Add(pID);
                item.Tag = xmlParam;
                // Selecting the row raises the selection handler while m_isAddingANewParam is
                // still false. The handler therefore makes this row m_curParamItem and loads the
                // empty variable table, and the flag set below then pins that choice.
                item.Selected = true;
                // Enters design state: OK and Add stay disabled until Done, and the variable
                // Delete and Done buttons wait for a variable.
                editDataButPanel.Visible = true;
                OKButton.Enabled = false;
                addParamButton.Enabled = false;
                m_isAddingANewParam = true;
                delDataMembButton.Enabled = false;
                doneButton.Enabled = false;
                editButton.Enabled = false;
                m_variableList = null;
                // A fresh list is started, matching the empty variable table.
                m_variableList = new List<DataStruct>();
                // Double-click editing is attached only for design state, and doneButton_Click
                // removes it again.
                m_dataMemberlistView.DoubleClick += new EventHandler(m_dataMemberlistView_DoubleClick);
                addDataMembButton.Focus();
            }
        }
       
        //Delete a parameter (for editing mode only)
        private void delParamButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Works on m_curParamItem, which the selection handler keeps in step with the
                // highlighted row.
                XmlNode selectedParam = (XmlNode)m_curParamItem.Tag;
                string pID = selectedParam.Attributes["I_id"].Value;
                
                // A parameter added in this session only needs to be dropped from the added list
                // and from the working copy. For a parameter that Done rebuilt after editing, its
                // ID is also in m_deletedParamIDs, so OK still removes the committed node.
                if (m_addedParamIDs.Contains(pID))//delete an added parameter
                {
                    m_addedParamIDs.Remove(pID);
                    m_curParamXmlList.RemoveChild(selectedParam);
                }
                else
                {
                    // Predefined Talvavan parameters cannot be deleted; NewAdded ones can,
                    // whatever their ID.
                    if (!((XmlElement)selectedParam).HasAttribute("NewAdded") && Utilities.IsTalvavanID(pID))
                    {
                        System.Windows.Forms.MessageBox.Show("This parameter is Talvavan predefined parameter. It cannot be deleted!", "Warning",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    //Check if this param is in use
                    string modNames = "";
                    // Refuses deletion while any Block's DATA_VIEW has a child with a matching
                    // I_id; the warning lists the names of those modules. Every such child must
                    // carry an I_id attribute.
                    foreach (System.Xml.XmlNode node in m_xmlPreDef.XmlBlockList)
                    {
                        if (node.Name != "Block")
                            continue;
                        XmlNode dataView = node.SelectSingleNode("DATA_VIEW");
                        if ((dataView != null) && (dataView != null))
                        {
                            foreach (System.Xml.XmlNode pNode in dataView)
                            {
                                if (pNode.Attributes["I_id"].Value == pID)
                                {
                                    modNames += node.Attributes["name"].Value + "\r\n";
                                    break;
                                }
                            }
                        }
                    }
                    if (modNames == "")
                    {
                        // Unused existing parameters are recorded here so that OK removes them
                        // from the committed list.
                        m_deletedParamIDs.Add(pID);
                        m_curParamXmlList.RemoveChild(selectedParam);
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("This parameter is being used by following modules: \r\n" + modNames + "It cannot be deleted at this time. To delete it, please delete the modules firstly.",
                            "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }

                // Leaves design state, in case the deleted parameter was the one being designed.
                m_dataMemberlistView.Items.Clear();
                editDataButPanel.Visible = false;
                OKButton.Enabled = true;
                addParamButton.Enabled = true;
                m_isAddingANewParam = false;
                int index = m_curParamItem.Index;
                ListViewItem selectedItem = null;
                
                // Picks the next row, or the previous one when the last row is deleted. For
                // example, with rows 0 to 3, deleting row 3 selects row 2, and deleting row 1
                // selects the old row 2.
                if (m_paramListView.Items.Count > index + 1)
                {
                    selectedItem = m_paramListView.Items[index + 1];
                }
                else if (index != 0)
                {
                    selectedItem = m_paramListView.Items[index - 1];
                }
                // The neighbour is chosen before the removal, so its index still refers to the old
                // order. Selecting it then loads its variables.
                m_paramListView.Items.Remove(m_curParamItem);
                if (selectedItem != null)
                {
                    selectedItem.Selected = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, ex.Message, ex.StackTrace);
            }
        }

        //Add a new variable for "selecting a parameter"(Not for editing a parameter)
        private void addDataMembButton_Click(object sender, EventArgs e)
        {
            // Appends the new variable after the last row.
            AddANewVariable(m_dataMemberlistView.Items.Count);
        }

        private void insertButton_Click(object sender, EventArgs e)
        {
            // Inserting at the selected row's index places the new variable above that row.
            int index = m_curVariableItem.Index;
            AddANewVariable(index);
        }

        private void AddANewVariable(int index)
        {
            try
            {
                //Open the AddDataDialog to add a new variable
                AddDataDialog dataDlg = new AddDataDialog(ResourcesLibrary.Utils.BaseDataTypeXmlDef, m_variableList);
                dataDlg.ShowDialog();
                if (dataDlg.AllDataValid)
                {
                    DataStruct newData = dataDlg.GetNewAddedDataInfo();

                    // The offset column is left blank; ReWriteAllVariables fills in offsets when
                    // Done is pressed.
                    ListViewItem item = new ListViewItem("");
                    // The sub-items follow the column order: type, then the name with [ArraySize]
                    // or [SeqLength], then default, min and max.
                    item.SubItems.Add(newData.Type);

                    //Temporary add length to see what we can get
                    if (newData.IsArray == DataStruct.StructType.REGULAR)
                    {
                        item.SubItems.Add(newData.Name);
                    }
                    else if (newData.IsArray == DataStruct.StructType.ARRAY)
                    {
                        item.SubItems.Add(newData.Name + "[" + newData.ArraySize.ToString() + "]");
                    }
                    else if (newData.IsArray == DataStruct.StructType.SEQUENCE)
                    {
                        item.SubItems.Add(newData.Name + "[" + newData.SeqLength + "]");
                    }

                    item.SubItems.Add(newData.DefaultValue);
                    item.SubItems.Add(newData.Min);
                    item.SubItems.Add(newData.Max);

                    // The row and the m_variableList entry are inserted at the same index, which
                    // keeps them aligned.
                    m_dataMemberlistView.Items.Insert(index,item);
                    m_variableList.Insert(index, newData);                        
                    item.Tag = newData;
                    // Done becomes available once at least one variable exists.
                    if (!doneButton.Enabled)
                    {
                        doneButton.Enabled = true;
                    }
                }
                // Whether or not a variable was added, Delete and Insert wait for a new selection.
                delDataMembButton.Enabled = false;
                insertButton.Enabled = false;
            }
            catch (Exception ex)
            {
                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Turns a 0x-prefixed value into size bytes of hex, low byte first; this is the inverse of
        /// GetDefaultValue. Example with size 2: 0x1234 has digits 1234 and gives 3412. 0xF is
        /// first padded to 000F and becomes 0F00.
        /// </summary>
        private string ConvertDefaultValueToHexStr(int size, string value)
        {
            try
            {
                // The first two characters are dropped without a check, so value must start with a
                // two-character prefix.
                value = value.Substring(2);//remove the '0x' or '0X'
                
                //if it is 0x00FF, value will be "00FF"
                int tmpLen = size*2 - value.Length;

                for (int i = 0; i < tmpLen; i++)
                {
                    value = "0" + value;
                }
                string result = "";
                // Byte i of the output takes digit pair size-1-i of the padded input.
                for (int i = 0; i < size; i++)
                {
                    result += value[(size - i)*2 - 2];
                    result += value[(size - i) * 2 - 1];
                }
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\n" + ex.StackTrace);
            }
            
        }

        /// <summary>
        /// Rebuilds the variable table and the parameter's XML children from m_variableList,
        /// computing offsets and inserting 2-byte reserved uint16 fillers. It returns the number of
        /// fillers plus one for each sequence whose maximum content size is not a multiple of 4.
        /// </summary>
        private int ReWriteAllVariables()
        {
            try
            {
                int rv = 0;
                m_dataMemberlistView.Items.Clear();

                XmlNode currentParam = null;

                //this is a new one so we will be assigning tag to this item
                if (!m_isEditing)
                {
                    // A newly added parameter already sits in the working copy with no children,
                    // so the children are appended to it directly.
                    currentParam = (XmlNode)m_curParamItem.Tag;
                }
                else// If it is editing try to do a fresh build
                {
                    XmlNode tempVar = (XmlNode)m_curParamItem.Tag;
                    // Editing builds a new NewAdded node with the same name and I_id and puts it
                    // on the row's Tag. The old node stays in the working copy until Done swaps
                    // them.
                    currentParam = m_xmlPreDef.InterfaceDefXml.OwnerDocument.CreateElement("INTERFACE");
                    ((XmlElement)currentParam).SetAttribute("name", tempVar.Attributes["name"].Value);
                    ((XmlElement)currentParam).SetAttribute("I_id", tempVar.Attributes["I_id"].Value);
                    ((XmlElement)currentParam).SetAttribute("hexStr", "");
                    ((XmlElement)currentParam).SetAttribute("NewAdded", "true");
                    m_curParamItem.Tag = currentParam;
                }

                int currOffset = 0;
                int tmp = 0;
                foreach (DataStruct data in m_variableList)
                {
                    string hexStr = "";
                    // Four-byte variables and every array or sequence start on a 4-byte boundary.
                    // Example: uint16 a followed by uint32 b puts a at 0, a filler at 2 and b at
                    // 4.
                    if (data.Size == 4 || data.IsArray != DataStruct.StructType.REGULAR)
                    {
                        tmp = currOffset % 4;
                        if (tmp != 0)
                        {
                            // The filler is always 2 bytes, so it aligns only offsets that are 2
                            // past a multiple of 4.
                            ListViewItem placeItem = new System.Windows.Forms.ListViewItem(currOffset.ToString());
                            m_dataMemberlistView.Items.Add(placeItem);
                            placeItem.SubItems.Add("uint16");

                            // Construct the Variable name
                            placeItem.SubItems.Add("reserved");

                            placeItem.SubItems.Add("0x0000");
                            placeItem.SubItems.Add("0");
                            placeItem.SubItems.Add("65535");
                            currOffset += 2;
                            XmlElement placeElement = m_xmlPreDef.InterfaceDefXml.OwnerDocument.CreateElement("CONFIG_ELEMENT");
                            placeElement.SetAttribute("name", "reserved");
                            placeElement.SetAttribute("type", "uint16");
                            placeElement.SetAttribute("min", "0x0");
                            placeElement.SetAttribute("max", "0xFFFF");
                            hexStr += "0000";
                            currentParam.AppendChild(placeElement);
                            placeItem.Tag = placeElement;
                            rv++;
                        }
                    }

                    // The offset column shows the computed byte offset.
                    ListViewItem item1 = new System.Windows.Forms.ListViewItem(currOffset.ToString());
                    m_dataMemberlistView.Items.Add(item1);
                    item1.SubItems.Add(data.Type);

                    // Construct the Variable name
                    if (data.IsArray == DataStruct.StructType.REGULAR)
                    {
                        item1.SubItems.Add(data.Name);
                    }
                    else if (data.IsArray == DataStruct.StructType.ARRAY)
                    {
                        item1.SubItems.Add(data.Name + "[" + data.ArraySize.ToString() + "]");
                    }
                    else if (data.IsArray == DataStruct.StructType.SEQUENCE)
                    {
                        item1.SubItems.Add(data.Name + "[" + data.SeqLength + "]");
                    }

                    
                    item1.SubItems.Add(data.DefaultValue);
                    item1.SubItems.Add(data.Min);
                    item1.SubItems.Add(data.Max);
                    if (data.IsArray != DataStruct.StructType.SEQUENCE)
                    {
                        // Regular and array variables advance by Size times ArraySize, so a
                        // regular variable moves the offset by Size only if its ArraySize is 1.
                        currOffset += data.Size * data.ArraySize;
                    }
                    else
                    {
                        //Instead of adding the sequence variable here. Need to check if it is size divisible by 4. If not padding
                        //lengthDataStruct is assigned for the sequence, and if it is a sequence variable but does not have a length then
                        //just ignore.
                        DataStruct lengthDataStruct = null;
                        // The length variable is found by name anywhere in m_variableList.
                        foreach (DataStruct tmpData in m_variableList)
                        {
                            if (tmpData.Name == data.SeqLength)
                            {
                                lengthDataStruct = tmpData;
                                break;
                            }
                        }
                        
                        if (lengthDataStruct != null)//only if there is a length for the sequence.
                        {
                            int tmpLen = 0;
                            if (lengthDataStruct.DefaultValue.Contains("0x"))
                            {
                                tmpLen = int.Parse(lengthDataStruct.DefaultValue.Substring(2), System.Globalization.NumberStyles.HexNumber);
                            }
                            else
                            {
                                tmpLen = int.Parse(lengthDataStruct.DefaultValue);
                            }
                            // Advances by the element size times the length variable's default,
                            // rounded up to a multiple of 4. For example, int16 with a default of
                            // 3 gives 6 bytes, then 8.
                            int size = data.Size * tmpLen;
                            if (size % 4 != 0)
                            {
                                size = size + (4 - size % 4);
                            }
                            currOffset = currOffset + size;
                            //lengthDataStruct is initialed before go into this loop
                            int tmpContentLen = 0;
                            if (lengthDataStruct.Max.Contains("0x"))
                            {
                                tmpContentLen = int.Parse(lengthDataStruct.Max.Substring(2), System.Globalization.NumberStyles.HexNumber);
                            }
                            else
                            {
                                tmpContentLen = int.Parse(lengthDataStruct.Max);
                            }
                            // Uses the length variable's maximum. For example, int16 with a max of
                            // 5 gives 10 bytes, which is not a multiple of 4, so one extra unit is
                            // counted.
                            int size_content = data.Size * tmpContentLen;                            
                            //for 4byte alignment, if size_content%4==0, does not need to add anything
                            //if it is not 4bytes aligned, then need to add some.
                            if (size_content % 4 != 0)
                            {
                                rv += 1;//For *_cfg.h file generation, its size will always has one more 4byte space, or just one
                            }
                        }
                    }
                    XmlElement element = null;
                    if (data.IsArray == DataStruct.StructType.REGULAR)
                    {
                        element = m_xmlPreDef.InterfaceDefXml.OwnerDocument.CreateElement("CONFIG_ELEMENT");
                        element.SetAttribute("name", data.Name);
                        element.SetAttribute("type", data.Type);
                        element.SetAttribute("min", data.Min);
                        element.SetAttribute("max", data.Max);
                    }
                    else if (data.IsArray == DataStruct.StructType.ARRAY)
                    {
                        element = m_xmlPreDef.InterfaceDefXml.OwnerDocument.CreateElement("CONFIG_ELEMENT_ARRAY");
                        element.SetAttribute("name", data.Name);
                        element.SetAttribute("length", data.ArraySize.ToString());
                        element.SetAttribute("type", data.Type);
                        element.SetAttribute("min", data.Min);
                        element.SetAttribute("max", data.Max);
                    }
                    else if (data.IsArray == DataStruct.StructType.SEQUENCE)
                    {
                        // A sequence element carries linkto and a SEQUENCE_LENGTH child typed
                        // uint32 with enable false. That child takes min and max from the length
                        // variable when it exists.
                        element = m_xmlPreDef.InterfaceDefXml.OwnerDocument.CreateElement("CONFIG_ELEMENT_SEQUENCE");
                        element.SetAttribute("name", data.Name);
                        element.SetAttribute("linkto", data.SeqLength);
                        element.SetAttribute("type", data.Type);
                        element.SetAttribute("min", data.Min);
                        element.SetAttribute("max", data.Max);
                        XmlElement lengthElement = m_xmlPreDef.InterfaceDefXml.OwnerDocument.CreateElement("SEQUENCE_LENGTH");
                        lengthElement.SetAttribute("name", data.SeqLength);
                        lengthElement.SetAttribute("type", "uint32");
                        lengthElement.SetAttribute("enable", "false");
                        DataStruct tmpData = null;
                        foreach (DataStruct tmp1 in m_variableList)
                        {
                            if (tmp1.Name == data.SeqLength)
                            {
                                tmpData = tmp1;
                                //it is length, so set the attributes for its to be the number of times this is repeated
                                element.SetAttribute("times", data.SeqLength);
                                break;
                            }
                        }
                        if (tmpData != null)
                        {
                            lengthElement.SetAttribute("min", tmpData.Min);
                            lengthElement.SetAttribute("max", tmpData.Max);
                        }
                        element.AppendChild(lengthElement);
                    }
                    item1.Tag = element;                        
                    currentParam.AppendChild(element);
                    // Scans the children appended so far for one named like this variable's
                    // SeqLength, and gives it a LINK_TO back-reference. Only a length variable
                    // placed before its sequence is found this way, and every child needs a name
                    // attribute.
                    foreach (XmlNode tmpNode in currentParam)
                    {
                        if (tmpNode.Attributes["name"].Value == data.SeqLength)
                        {
                            XmlElement linkToElement = m_xmlPreDef.InterfaceDefXml.OwnerDocument.CreateElement("LINK_TO");
                            linkToElement.SetAttribute("name", data.Name);
                            linkToElement.SetAttribute("type", "CONFIG_ELEMENT_SEQUENCE");
                            linkToElement.SetAttribute("times", "1");
                            linkToElement.SetAttribute("defaultvalue", data.DefaultValue);
                            tmpNode.AppendChild(linkToElement);
                            break;
                        }
                    }
                    
                }
                // Adds a trailing filler so the whole structure ends on a 4-byte boundary; it is
                // again only 2 bytes long.
                tmp = currOffset % 4;
                if (tmp != 0)
                {
                    ListViewItem placeItem = new System.Windows.Forms.ListViewItem(currOffset.ToString());
                    m_dataMemberlistView.Items.Add(placeItem);
                    placeItem.SubItems.Add("uint16");

                    // Construct the Variable name
                    placeItem.SubItems.Add("reserved");

                    placeItem.SubItems.Add("0x0000");
                    placeItem.SubItems.Add("0");
                    placeItem.SubItems.Add("65535");
                    currOffset += 2;
                    XmlElement placeElement = m_xmlPreDef.InterfaceDefXml.OwnerDocument.CreateElement("CONFIG_ELEMENT");
                    placeElement.SetAttribute("name", "reserved");
                    placeElement.SetAttribute("type", "uint16");
                    placeElement.SetAttribute("min", "0x0");
                    placeElement.SetAttribute("max", "0xFFFF");
                    placeItem.Tag = placeElement;
                    currentParam.AppendChild(placeElement);
                    rv++;
                }
                return rv;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        //Delete a variable 
        private void delDataMembButton_Click(object sender, EventArgs e)
        {
            // Expects m_curVariableItem.Tag to be a DataStruct, as it is in design state.
            DataStruct selectedData = (DataStruct)m_curVariableItem.Tag;
            List<DataStruct> linkers = new List<DataStruct>();
            // Only a regular variable can be a sequence length, so linked sequences are gathered
            // only in that case.
            if (selectedData.IsArray == DataStruct.StructType.REGULAR)
            {
                foreach (DataStruct tmpData in m_variableList)
                {
                    if (tmpData.SeqLength == selectedData.Name)
                    {
                        linkers.Add(tmpData);
                    }
                }
            }
            if (linkers.Count>0)
            {
                DialogResult result = MessageBox.Show("This vairable is lenght of other sequence(s). Once it is deleted, all associated sequences will be deleted too.\r\n" +
                    "Are you sure you want to delete this variable?", "Warning!", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (result == DialogResult.Yes)
                {
                    // Each linked sequence is removed by its index in m_variableList, which
                    // matches its row index.
                    foreach (DataStruct tmpData in linkers)
                    {
                        int tmpIndex = m_variableList.IndexOf(tmpData);
                        m_dataMemberlistView.Items.RemoveAt(tmpIndex);
                        m_variableList.RemoveAt(tmpIndex);
                    }
                }
                else
                {
                    delDataMembButton.Enabled = false;
                    return;
                }
            }
            // The index is read after any linked sequences are gone, so it matches the shifted
            // position of the selected row.
            int index = m_curVariableItem.Index;
            m_dataMemberlistView.Items.Remove(m_curVariableItem);
            m_variableList.RemoveAt(index);
            // With no variables left, Done and Insert are disabled too.
            if (m_variableList.Count == 0)
            {
                delDataMembButton.Enabled = false;
                doneButton.Enabled = false;
                insertButton.Enabled = false;
            }
            delDataMembButton.Enabled = false;
        }

        // Finished editing variables, all variables will be written back to xmlNode.            
        private void doneButton_Click(object sender, EventArgs e)
        {
            try
            {
                bool hasSeq = false;
                // Worst-case size, with each sequence counted at its length variable's maximum.
                uint maxSize = GetMaximumSizeOfParameter(ref hasSeq);
                string msg;
                // Zero is always rejected. The 4000-byte cap applies only to designer version 1.
                if ((maxSize == 0) || (maxSize >m_MAXSIZEALLOWED && m_curVer == 1))
                {

                    msg = "The maximum size of this whole structure is larger than allowed size: " + m_MAXSIZEALLOWED.ToString() + " bytes.\r\nThis parameter cannot be created before the size is reduced.";
                    if (hasSeq)
                    {
                        msg += "\r\nVery likely the max range of a sequence's length variable needs to be refined. Please check the max value for each dynamic sequence's length variable.";
                    }
                    System.Windows.Forms.MessageBox.Show(msg, "Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // Rebuilds the rows and the XML first, so the loop below reads the rebuilt rows,
                // including reserved fillers, in offset order. The return value is counted as 2
                // bytes each in the stored maxSize; for example, 36 worst-case bytes with one
                // filler store 38.
                int padding = ReWriteAllVariables();

                // After ReWriteAllVariables, the Tag is the node to save, which is a new node when
                // editing.
                XmlNode currentParam = (XmlNode)m_curParamItem.Tag;
                string iIDToDelete = currentParam.Attributes["I_id"].Value;
                StringBuilder hexStr = new StringBuilder();
                foreach (ListViewItem item in m_dataMemberlistView.Items)
                {
                    XmlNode node = (XmlNode)item.Tag;
                    string defalutValue = item.SubItems[3].Text;
                    string type = item.SubItems[1].Text;

                    // Each row's type must be a BASE_DATA_TYPE name, since its size comes from
                    // that lookup.
                    int size = int.Parse(ResourcesLibrary.Utils.BaseDataTypeXmlDef.SelectSingleNode("BASE_DATA_TYPE[@name='" + type + "']").Attributes["sizeInBytes"].Value);
                    string tmp = ConvertDefaultValueToHexStr(size, defalutValue);
                    // An array repeats the element's default once per element. For example, length
                    // 3 with 3412 gives 341234123412.
                    if (node.Name == "CONFIG_ELEMENT_ARRAY")
                    {
                        int tmpLength = int.Parse(node.Attributes["length"].Value);
                        StringBuilder arrStr = new StringBuilder();
                        for (int i = 0; i < tmpLength; i++)
                        {
                            arrStr.Append(tmp);
                        }
                        tmp = arrStr.ToString();
                    }
                    else if (node.Name == "CONFIG_ELEMENT_SEQUENCE")
                    {
                        string linkTo = node.Attributes["linkto"].Value;
                        int linkSize = 0;
                        // A sequence repeats its default as many times as the length variable's
                        // default says.
                        foreach (DataStruct data in m_variableList)
                        {
                            if(data.Name == linkTo)
                            {
                                if (data.DefaultValue.Contains("0x"))
                                {
                                    linkSize = int.Parse(data.DefaultValue.Substring(2), System.Globalization.NumberStyles.HexNumber);
                                }
                                else
                                {
                                    linkSize = int.Parse(data.DefaultValue);
                                }
                                break;
                            }
                        }
                        StringBuilder seqStr = new StringBuilder();
                        for (int i = 0; i < linkSize; i++)
                        {
                            seqStr.Append(tmp);
                        }
                        //For RPC, too small sized seqn needs to be padded
                        //Thus we need to pad because the first length n for the seqn might be changed by the user
                        //and we do not know what happened automatically.
                        if (size < 4)
                        {
                            // Element types under 4 bytes are padded with zero bytes to a multiple
                            // of 4. For example, three int16 entries make 6 bytes and get 2 more.
                            int len = seqStr.Length/2;
                            int tmp1 = len % 4;
                            if (tmp1 != 0)
                            {
                                for (int i = 0; i < (4 - tmp1); i++)
                                {
                                    seqStr.Append("00");
                                }
                            }
                        }
                        tmp = seqStr.ToString();
                    }
                    hexStr.Append(tmp);
                }
                ((XmlElement)currentParam).SetAttribute("hexStr", hexStr.ToString());
                ((XmlElement)currentParam).SetAttribute("maxSize", (maxSize + padding*2).ToString());
                // Design state ends: the variable buttons are hidden, and OK and Add become
                // available again.
                editDataButPanel.Visible = false;
                OKButton.Enabled = true;
                addParamButton.Enabled = true;
                m_isAddingANewParam = false;
                
                // Removes the handler that was attached on entering design state; an equal new
                // delegate is enough to detach it.
                m_dataMemberlistView.DoubleClick -= new EventHandler(m_dataMemberlistView_DoubleClick);

                if (m_isEditing)
                {
                    //if it is editing mode we want to remove the temporary parameter from param list.
                    XmlNode tmpNode = m_curParamXmlList.SelectSingleNode("INTERFACE[@I_id='" + iIDToDelete + "']");
                    if (tmpNode != null)
                    {
                        m_curParamXmlList.RemoveChild(tmpNode);
                    }                    
                    // The old node is found by I_id and removed before the new one is appended,
                    // which keeps one INTERFACE per I_id in the working copy.
                    m_curParamXmlList.AppendChild(currentParam);
                    /* Modification to support editing parameters*/
                    m_deletedParamIDs.Add(iIDToDelete);
                    // Listing the ID as both deleted and added makes OK replace the committed
                    // node. The guard avoids a second entry when the parameter was already in the
                    // added list.
                    if (!m_addedParamIDs.Contains(iIDToDelete))
                    {
                        m_addedParamIDs.Add(iIDToDelete);
                    }
                  
                    //change back flag to false after done button has pressed
                    m_isEditing = false;
                    /* End Modification to support editing parameters*/
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Sums worst-case bytes: the element size for regular variables, size times count for
        /// arrays, and size times the length variable's max for sequences. Example: uint32 n with
        /// max 0x10 plus an int16 sequence on n gives 4 + 32 = 36. No alignment padding is counted
        /// here.
        /// </summary>
        private uint GetMaximumSizeOfParameter(ref bool hasSeq)//This API is added to get the maximum size of a parameter
        {
            uint rv = 0;            
            foreach (DataStruct data in m_variableList)
            {
                                
                if (data.IsArray == DataStruct.StructType.REGULAR)
                {
                    rv += (uint)data.Size;
                }
                else if (data.IsArray == DataStruct.StructType.ARRAY)
                {
                    rv += (uint)(data.Size * data.ArraySize);
                }
                else if (data.IsArray == DataStruct.StructType.SEQUENCE)
                {
                    // Any sequence sets hasSeq, which adds a hint to Done's error message.
                    hasSeq = true;
                    string sLengthVar = data.SeqLength;
                    string lengthOfSeq = "";
                    foreach (DataStruct tmp in m_variableList)
                    {
                        //Check if this was the length variable we are looking for; if so,we must check the Max value it can get
                        //and graudally get an assumption of the maximum size the parameter can be
                        if (tmp.Name == sLengthVar)
                        {
                            lengthOfSeq = tmp.Max;
                            break;
                        }
                    }
                    uint lengthNum = 0;
                    // The max may be 0x-prefixed hex or decimal.
                    if (lengthOfSeq.Contains("0x"))
                    {
                        lengthNum = uint.Parse(lengthOfSeq.Substring(2), System.Globalization.NumberStyles.HexNumber);
                    }
                    else
                    {
                        lengthNum = uint.Parse(lengthOfSeq);
                    }

                    rv +=(uint)data.Size * lengthNum;
                }                
                
            }
            return rv;
        }

        //Table selected event handle
        private void m_dataMemberlistView_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (m_dataMemberlistView.SelectedItems.Count > 0)
                {
                    // Records the row for Insert and Delete and enables both buttons; they sit on
                    // the panel that is shown only during design.
                    m_curVariableItem = ((ListView)sender).SelectedItems[0];
                    delDataMembButton.Enabled = true;
                    insertButton.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, ex.Message, ex.StackTrace);
            }
        }

        /*Double click can be used to make changes to variable*/
        void m_dataMemberlistView_DoubleClick(object sender, EventArgs e)
        {
            // This handler is attached only during design, so the selected row's Tag is a
            // DataStruct.
            ListViewItem tmpItem = ((ListView)sender).SelectedItems[0];
            AddDataDialog dataDlg = new AddDataDialog(ResourcesLibrary.Utils.BaseDataTypeXmlDef, (DataStruct)tmpItem.Tag, m_variableList);
            dataDlg.ShowDialog();
            if (dataDlg.AllDataValid)
            {
                DataStruct newData = dataDlg.GetNewAddedDataInfo();

                //Changes should be made to the existing data structure and not create a new one
                int currentindex = tmpItem.Index;
                // The edited value replaces the entry at the row's index, so m_variableList stays
                // aligned with the table.
                m_variableList[currentindex] = newData;
                // The row's cells are cleared and rebuilt from the edited value.
                tmpItem.SubItems.Clear();

                //Temporary add length to see what we can get
                tmpItem.SubItems.Add(newData.Type);
                if (newData.IsArray == DataStruct.StructType.REGULAR)
                {
                    tmpItem.SubItems.Add(newData.Name);
                }
                else if (newData.IsArray == DataStruct.StructType.ARRAY)
                {
                    tmpItem.SubItems.Add(newData.Name + "[" + newData.ArraySize.ToString() + "]");
                }
                else if (newData.IsArray == DataStruct.StructType.SEQUENCE)
                {
                    tmpItem.SubItems.Add(newData.Name + "[" + newData.SeqLength + "]");
                }

                tmpItem.SubItems.Add(newData.DefaultValue);
                tmpItem.SubItems.Add(newData.Min);
                tmpItem.SubItems.Add(newData.Max);
                tmpItem.Tag = newData;
            }
        }
        /*End Double click can be used to make changes to variable*/


        private void editButton_Click(object sender, EventArgs e)
        {
            try
            {
                XmlNode selectedParam = (XmlNode)m_curParamItem.Tag;
                string pID = selectedParam.Attributes["I_id"].Value;
                // Same rule as delete: predefined Talvavan parameters are locked, NewAdded ones
                // are not.
                if (!((XmlElement)selectedParam).HasAttribute("NewAdded") && Utilities.IsTalvavanID(pID))
                {
                    System.Windows.Forms.MessageBox.Show("This parameter is Talvavan predefined parameter. It cannot be edited!", "Warning",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                //Check if this param is in use
                string modNames = "";
                // Edit is refused while any module uses the parameter. Unlike the delete check,
                // this one reads I_id with GetAttribute, so DATA_VIEW children without that
                // attribute are skipped.
                foreach (System.Xml.XmlNode node in m_xmlPreDef.XmlBlockList)
                {
                    if (node.Name != "Block")
                        continue;
                    XmlNode dataView = node.SelectSingleNode("DATA_VIEW");
                    if (dataView != null)
                    {
                        foreach (System.Xml.XmlNode pNode in dataView)
                        {
                            // Here a module counts as using the parameter when one of its
                            // DATA_VIEW children has this I_id or contains an INTERFACE element
                            // with it.
                            if ((pNode is XmlElement && ((XmlElement)pNode).GetAttribute("I_id") == pID)
                                || pNode.SelectSingleNode("INTERFACE[@I_id='" + pID + "']")!=null)
                            {
                                modNames += node.Attributes["name"].Value + "\r\n";
                                break;
                            }
                        }
                    }
                }
                if (modNames == "")
                {
                    // Enters design state with Done enabled at once, since the loaded variables
                    // can be saved unchanged.
                    editDataButPanel.Visible = true;
                    OKButton.Enabled = false;
                    addParamButton.Enabled = false;
                    m_isAddingANewParam = true;
                    doneButton.Enabled = true;
                    delDataMembButton.Enabled = false;
                    editButton.Enabled = false;
                    m_variableList = null;
                    m_variableList = new List<DataStruct>();
                    // Loaded with isEditing true, so each row becomes a DataStruct in the fresh
                    // m_variableList and offsets stay blank until Done.
                    InitialDataListView(selectedParam, true);
                    // Set after loading; Done reads it to swap the rebuilt node into the working
                    // copy.
                    m_isEditing = true;//if you edit a parameter flag it true
                    m_dataMemberlistView.Refresh();
                    // The same double-click handler as Add; Done detaches it.
                    m_dataMemberlistView.DoubleClick += new EventHandler(m_dataMemberlistView_DoubleClick);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("This parameter is being used by following modules: \r\n" + modNames + "It cannot be edit at this time. To edit it, please delete the modules firstly.",
                        "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, ex.Message, ex.StackTrace);
            }
        }
        #endregion

        #region Help
        private void ParameterDesigner_HelpRequested(object sender, HelpEventArgs e)
        {
            // Opens help by a fixed topic name, whatever control had focus.
            string fileName = "ParameterDesigner";
            HelpWindowUtils.GetInstance().ShowHelpWindow(fileName);
        }
        #endregion
        #endregion

        private void ParameterDesignerForm_Shown(object sender, EventArgs e)
        {
            // A read-only form warns once when first shown; the constructor has already disabled
            // editing.
            if (!m_xmlPreDef.IsEditable)
            {
                MessageBox.Show("Please Open the workspace file to Edit the Information", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }    
}
