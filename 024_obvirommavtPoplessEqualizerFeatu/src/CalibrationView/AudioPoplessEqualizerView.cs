namespace obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;
    using System.Linq;
    using obviro.mm.avt.Diagnostics.Logging;
    using obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView.Utility;
    using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
    using obviro.mm.avt.FeaturePluginHost;
    using obviro.mm.avt.FeaturePlugin;
    using obviro.mm.avt.GenericControls.Utility.XmlParser;
    using obviro.mm.avt.UtilityLib.ConverterUtility;

    /// <summary>
    /// This is the Audio Equalizer view 
    /// </summary>
    public class AudioPoplessEqualizerView : UserControl
    {
        /// <summary>
        /// Different preset values
        /// </summary>
        public enum PresetID
        {
            /// <summary>
            /// Status unknown
            /// </summary>
            UNKNOWN = -2,

            /// <summary>
            /// Custom OBVIRO equalizer
            /// </summary>
            CUSTOM_OBVIRO_EQ = -1,

            BLANK = 0,

            CLUB = 1,

            DANCE = 2,

            FULL_BASS = 3,

            BASS_TREBLE = 4,

            FULL_TREBLE = 5,

            LAPTOP = 6,

            LARGE_HALL = 7,

            LIVE = 8,

            PARTY = 9,

            POP = 10,

            REGGAE = 11,

            ROCK = 12,

            SKA = 13,

            SOFT = 14,

            SOFT_ROCK = 15,

            TECHNO = 16,

            /// <summary>
            /// Custom OpenSL equalizer
            /// </summary>
            CUSTOM_OPENSL_EQ = 18,

            /// <summary>
            /// Audio normal equalizer
            /// </summary>
            NORMAL_AUDIO = 19,

            /// <summary>
            /// Audio classical equalizer
            /// </summary>
            CLASSICAL_AUDIO = 20,

            /// <summary>
            /// Audio dance equalizer
            /// </summary>
            DANCE_AUDIO = 21,

            /// <summary>
            /// Audio flat equalizer
            /// </summary>
            FLAT_AUDIO = 22,

            /// <summary>
            /// Audio folk equalizer
            /// </summary>
            FOLK_AUDIO = 23,

            /// <summary>
            /// Audio heavy metal equalizer
            /// </summary>
            HEAVY_METAL_AUDIO = 24,

            /// <summary>
            /// Audio hip hop equalizer
            /// </summary>
            HIPHOP_AUDIO = 25,

            /// <summary>
            /// Audio jazz equalizer
            /// </summary>
            JAZZ_AUDIO = 26,

            /// <summary>
            /// Audio pop equalizer
            /// </summary>
            POP_AUDIO = 27,

            /// <summary>
            /// Audio rock equalizer
            /// </summary>
            ROCK_AUDIO = 28,
        } // enum PresetID

        #region Constants and Fields

        /// <summary>
        /// Default data string is the byte array of the default opensl database
        /// </summary>
        private const string DEFAULT_DATA_STRING = 
            "0000000812000000050000000500000060EA0000000000000001000000000000050000007082030000000000000100000100000005000000B0E20D0000000000000100000200000005000000" +
            "80EE360000000000000100000300000005000000809FD500000000000001000004000000";

        /// <summary>
        /// LOG_TAG defined for logging in this module instance.
        /// </summary>
        protected const string LOG_TAG = "AudioPoplessEqualizerView";

        /// <summary>
        /// Horizontal scroll bar flag.
        /// </summary>
        private const int SB_HORZ = 0;

        /// <summary>
        /// Vertical scroll bar flag.
        /// </summary>
        private const int SB_VERT = 1;

        /// <summary>
        /// Track the database calibration data is loaded this plugin
        /// </summary>
        private obviro.mm.avt.GenericControls.Utility.XmlParser.Utils _utilsInstance = null; 
        
        /// <summary>
        /// Log will be shown on the Main UI
        /// </summary>
        protected ILogger _logger;

        /// <summary>
        /// track if the user is modifying calibration data or not.
        /// </summary>
        protected bool _dataIsModified = false;

        /// <summary>
        /// XML node holding data that has been load, not updated yet
        /// </summary>
        private XmlNode initialNode = null;

        /// <summary>
        /// a copy of XML nodes of opensl values used by UI checkers
        /// </summary>
        private XmlNode curOpenSLEQvalues = null;

        /// <summary>
        /// Xml node holding OBVIRO equalizers values
        /// </summary>
        private XmlNode curQCOMEQvalues = null;

        /// <summary>
        /// Basic tree root node
        /// </summary>
        private TreeNode m_TreeRoot_Basic;

        /// <summary>
        /// Advanced tree root node
        /// </summary>
        private TreeNode m_TreeRoot_Adv;

        /// <summary>
        /// The basic data instance that obtained from lower layer
        /// </summary>
        protected XmlElement m_curDataNodeXml = null; 

        /// <summary>
        /// Prevoius Xml node instatnce used to roll back the incorrect user input
        /// </summary>
        protected XmlNode preInstance = null;

        /// <summary>
        /// Interface definitions
        /// </summary>
        private XmlNode baseType = null;

        /// <summary>
        /// Interface definitions enum list
        /// </summary>
        protected XmlNode enums = null;

        /// <summary>
        /// Interface definitions constant list
        /// </summary>
        private XmlNode constants = null;

        /// <summary>
        /// Interface definitions structure list
        /// </summary>
        private XmlNode structs = null;

        /// <summary>
        /// Show the error ticket
        /// </summary>
        protected ErrorProvider m_ErrorProvider;

        /// <summary>
        /// error count for invalid user input.
        /// </summary>
        protected int errorCounter;

        /// <summary>
        /// Record error control object.
        /// </summary>
        protected object curControlObj;
        
        /// <summary>
        /// Raw data string buffer
        /// </summary>
        private StringBuilder m_rawDataMsg;

        /// <summary>
        /// ClipboardManager instance to handle copy/paste
        /// </summary>
        private ClipboardManager m_clipBoardMngr;

        /// <summary>
        /// Track manually collapsed node
        /// </summary>
        private List<string> m_collapsedNodes;

        /// <summary>
        /// Track manually expanded node
        /// </summary>
        private List<string> m_expandedNodes;

        /// <summary>
        /// Designer components container.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Panel holding the tree view.
        /// </summary>
        private System.Windows.Forms.Panel panel_Basic;

        /// <summary>
        /// Tree view displaying the calibration data.
        /// </summary>
        private ScrollTreeView treeViewBasic;

        /// <summary>
        /// Prevent mouse scroll from changing the values in the drop down boxes and text boxes.
        /// </summary>
        /// <param name="hWnd">Id that uniquely identify the tree view.</param>
        /// <param name="nBar">Bar flag, set to horizontal.</param>
        /// <returns>Receives an int value. 
        /// If the function succeeds, the return value is the current scroll position. 
        /// If the function fails, the return value is zero.</returns>    
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int GetScrollPos(int hWnd, int nBar); 

        /// <summary>
        /// Prevent mouse scroll from changing the values in the drop down boxes and text boxes.
        /// </summary>
        /// <param name="hWnd">Id which uniquely identify the current tree view.</param>
        /// <param name="nBar">Bar flag, set to horizontal.</param>
        /// <param name="nPos">Position to be retained while scroling.</param>
        /// <param name="bRedraw">Redraw the updated changes.</param>
        /// <returns>The previous position of the scroll bar.</returns>
        [DllImport("user32.dll")]
        private static extern int SetScrollPos(IntPtr hWnd, int nBar, int nPos, bool bRedraw);

        /// <summary>
        /// All input parameters are valid?
        /// </summary>
        protected bool m_allDataValid = true;

        /// <summary>
        /// previous preset ID
        /// </summary>
        private PresetID previousPresetID = PresetID.UNKNOWN;

        /// <summary>
        /// profious num_bands value
        /// </summary>
        private string previousNumOfBands = "0";

        /// <summary>
        /// Horizontal control alignment.
        /// </summary>
        private int ctrlAlign = 250;

        /// <summary>
        /// Is the plugin in basic view or advanced view?.
        /// </summary>
        private bool m_isBasicView = true;

        /// <summary>
        /// track if the user has selected the tree view or the advanced view
        /// </summary>
        private bool m_isBasicTreeSelected = true;

        /// <summary>
        /// Override TextBox copy and paste default color = Black.
        /// </summary>
        private Color COPY_PASTE_COLOR = Color.DarkBlue;

        // Timer tick helps to do some action when the user scrolls 
        // using mouse wheel or hit the key (Arrow, Page Up, Page Down) 
        // to update the text box location accordingly
        /// <summary>
        /// To re pose the text boxes when the user scrolls.
        /// </summary>
        private System.Windows.Forms.Timer timerRepose;

        /// <summary>
        /// if the current control data are updated?.
        /// </summary>
        protected bool controlUpdated = true;

        /// <summary>
        /// if the current derived control data are updated?.
        /// </summary>
        private bool controlDerivedUpdated = true;

        #endregion

        /// <summary>
        /// This event is raised when the calibration data is modified
        /// </summary>
        public event Action<AudioPoplessEqualizerView, Dictionary<uint, byte[]>> OnCalibrationDataModified;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the AudioPoplessEqualizerView class.
        /// </summary>
        /// <param name="utilsInstance">Utility instance of the calibration database</param>
        public AudioPoplessEqualizerView(obviro.mm.avt.GenericControls.Utility.XmlParser.Utils utilsInstance)
        {
            this.InitializeComponent();
            this._utilsInstance = utilsInstance; 
            // The advanced view is the default, so timerRepose_Tick and tree building use the
            // advanced root.
            m_isBasicView = false; // Set advanced view to be the default view
            m_ErrorProvider = new ErrorProvider();
            m_rawDataMsg = new StringBuilder();

           XmlDocument doc = new XmlDocument();
           // The interface definitions come from an embedded XML resource. The enum list is used
           // to map combo-box names to values.
           doc.LoadXml(Properties.Resources.InterfaceDefinitions);
           constants = doc.SelectSingleNode("DEFINITIONS" + "/" + "CONSTANT_LIST");
           baseType = doc.SelectSingleNode("DEFINITIONS" + "/" + "BASE_DATA_TYPE_LIST");
           enums = doc.SelectSingleNode("DEFINITIONS" + "/" + "ENUMS_LIST");
           structs = doc.SelectSingleNode("DEFINITIONS" + "/" + "STRUCT_LIST");
            this.treeViewBasic.KeyDown += new KeyEventHandler(this.GenericTreeView_KeyDown);
            this.treeViewBasic.MouseWheel += new MouseEventHandler(this.treeViewBasic_MouseWheel);

            m_collapsedNodes = new List<string> { };
            m_expandedNodes = new List<string> { };           

            controlUpdated = true;
            curControlObj = null;
            errorCounter = 0;
            m_clipBoardMngr = new ClipboardManager();
        }

        #endregion

        #region UI Framework Methods

        /// <summary>
        /// This function merges defmap and payloadmap into view map;
        /// and calls UpdateUIValuesFromXmlInstance 
        /// </summary>
        /// <param name="interfaceIdToDefMap">
        /// (I_id, definition)
        /// </param>
        /// <param name="interfaceIdToPayloadMap">
        /// (I_id, Binary blob), The integer number is the ID of the corresponding 
        /// calibration interface and the byte array is the corresponding binary blob 
        /// </param>
        /// <param name="moduleName">
        /// Name of the selected module
        /// </param>
        /// <returns>
        /// FPResult is the class defination passing LOG and error infomation
        /// </returns>
        public virtual FPResult UpdatePayloadToView(Dictionary<uint, XmlNode> interfaceIdToDefMap, Dictionary<uint, byte[]> interfaceIdToPayloadMap, string moduleName)
        {
            // The return Variable.
            Dictionary<XmlNode, byte[]> defMapToPayloadMap;
            IList<uint> lstUnknownDefinitionPID;

            // To get the required defMaptoPayloadMap
            GenericCalViewController.MergeDefinitionsAndPayload(interfaceIdToDefMap, interfaceIdToPayloadMap, out defMapToPayloadMap, out lstUnknownDefinitionPID);

            // Now construct the xml.
            XmlDocument createXMl = new XmlDocument();
            XmlNode xmlViewData = createXMl.CreateElement("DATA_VIEW");

            // Declare an XmlNode as a function variable
            XmlNode curInterface;
            foreach (KeyValuePair<XmlNode, byte[]> curitem in defMapToPayloadMap)
            {
                // clone this node to the curInterface Node instance.
                curInterface = curitem.Key.Clone();

                // Get the XML data in original type, provided the bytes of data and the master Definitions.
                obviro.mm.avt.GenericControls.Utility.XmlParser.XmlParser.GetXmlInOrgFormat(_utilsInstance, (XmlElement)curInterface, curitem.Value);

                // Append Node to ther future XML
                // We are importing node so that we don't need to worrry about the owner document while appending.
                xmlViewData.AppendChild(createXMl.ImportNode(curInterface, true));
            }

            ((XmlElement)xmlViewData).SetAttribute("name", moduleName);          
            // The merged data is run through the preset rules at once, so the band sequence
            // matches preset_id before the tree is built.
            m_curDataNodeXml = this.GetXmlForAudPoplessEQ(xmlViewData);
            
            // Update the UI with this xml content
            this.UpdateUIValuesFromXmlInstance();
            
            return new FPResult();
        }

        /// <summary>
        /// This function calls following:
        /// 1. UpdateXmlInstanceFromUIValues to get current XMl instance
        /// 2. CollectBinPayloadForOnePID to collect bin payload for onePID
        /// Also the function iterates m_curDataNodeXml. 
        /// Nodes carrying a readonly attribute are not included in the payload.
        /// </summary>
        /// <param name="PID_DataMap">
        /// Dictionary(I_id, Binary blob)
        /// </param>
        /// <returns>
        /// FPResult is the class defination passing LOG and error infomation
        /// </returns>
        public virtual FPResult GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
        {
            // The XML must pass the band-count checks before serialising. If it fails, this throws
            // and no payload is produced.
            this.UpdateXmlInstanceFromUIValues();

            Dictionary<uint, byte[]> PIDtoPayloadMap = new Dictionary<uint, byte[]>();
            foreach (XmlNode temp in m_curDataNodeXml.ChildNodes)
            {
                // Interfaces marked readonly are left out of the payload map entirely, whatever
                // the attribute's value.
                if (temp.Attributes["readonly"] == null)
                {
                    // I_id is parsed as hex: "0x000108BC" gives 67772. Two interfaces with the
                    // same I_id make Add throw.
                    PIDtoPayloadMap.Add(
                        Convert.ToUInt32(temp.Attributes["I_id"].Value, 16),
                        obviro.mm.avt.GenericControls.Utility.XmlParser.XmlParser.CollectBinPayloadForOnePID(_utilsInstance, temp, true));
                }
            }

            PID_DataMap = PIDtoPayloadMap;

            return new FPResult();
        }

        /// <summary>
        /// This publically accessable mehod is used to obtain calibration view status from the calibration view class.
        /// </summary>
        /// <param name="viewStatus"> The outgoing CALVIEW_STATUS </param>
        /// <returns> returns FP_SUCCESS as FPResult. </returns>
        public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            // Invalid data takes priority over modified: an invalid view reports INVALID even
            // after edits.
            if (!this.m_allDataValid)
            {
                viewStatus = CALVIEW_STATUS.CVS_INVALID_DATA;
            }
            else
            {
                if (this._dataIsModified)
                {
                    viewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;
                }
                else
                {
                    viewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
                }
            }

            return new FPResult();
        }

        /// <summary>
        /// Called by the Mian UI in the cases:
        /// a. When it has successully saved the calibration data.
        /// </summary>
        public void SetDataComplete()
        {
            if (this._dataIsModified)
            {
                this._dataIsModified = false;
            }
        }

        #endregion

        #region Events and EventHandlers
        //Event for Mouse Scroll - To repose the text box over the control based on its new position
        /// <summary>
        /// Event hanler for mouse scroll. Repose the text boxes due to scrolling.
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event arguments.</param>
        private void treeViewBasic_MouseWheel(object sender, MouseEventArgs e)
        {
            this.timerRepose.Enabled = true;
        }

        //Event for keydown for the control tree
        /// <summary>
        /// Event handler for key presses. Repose the text boxes.
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Key event arguments.</param>
        private void GenericTreeView_KeyDown(object sender, KeyEventArgs e)
        {
            // Does not call the timerRepose_Tick function when the selected node is root node (Which is colored blue) and any key pressed as default) 
            if (((TreeView)sender).SelectedNode != null && ((TreeView)sender).SelectedNode.ForeColor != this.COPY_PASTE_COLOR)
            {
                return;
            }

            this.timerRepose_Tick(null, null);
        }
        #endregion
        #region Audio Poppley Equalizer Calibration View Public Methods and Event

        /// <summary>
        /// Obtain Number of bands and presetID from opensl EQ data.i.e OPEN SL I_id=0x000108BC
        /// </summary>
        /// <param name="curInstanceXml">
        /// XML instance of the binary audio equalizer.
        /// </param>
        /// <returns>
        /// Returns the full data the opensl EQ xml instance,If required node doesn't exit it
        /// returns the input node.
        /// </returns>
        public XmlElement GetXmlForAudPoplessEQ(XmlNode curInstanceXml)
        {
           
            XmlNode interfaceXmlNode = curInstanceXml;
            if (interfaceXmlNode != null)
            {
                foreach (XmlNode curVarXmlNode in interfaceXmlNode)
                {
                    if (((XmlElement)curVarXmlNode).HasAttribute("I_id"))
                    {
                        // Only the interface with this exact I_id string is reshaped. The match is
                        // an ordinal string compare, so a different case or width in the hex, such
                        // as "0x108BC", is not treated as this interface.
                        if (curVarXmlNode.Attributes["I_id"].Value == "0x000108BC")
                        {
                            // presetIDNode
                            XmlElement presetIDNode = (XmlElement)curVarXmlNode.SelectSingleNode(
                                    ConverterUtils.GetXmlPath(
                                    "CONFIG_ELEMENT",
                                    "name",
                                    "preset_id"));

                            // numBands
                            XmlElement numBandsNode = (XmlElement)curVarXmlNode.SelectSingleNode(
                                    ConverterUtils.GetXmlPath(
                                    "CONFIG_ELEMENT",
                                    "name",
                                    "num_bands"));

                            // bandEqParams
                            XmlNode bandEqParamsNode = curVarXmlNode.SelectSingleNode("CONFIG_ELEMENT_SEQUENCE");

                            // Clear hiden status
                            if (bandEqParamsNode != null && !((XmlElement)bandEqParamsNode).HasAttribute("hide"))
                            {
                                if (this.initialNode != null)
                                {
                                    this.initialNode.RemoveAll();
                                    this.initialNode = null;
                                }

                                if (this.curOpenSLEQvalues != null)
                                {
                                    this.curOpenSLEQvalues.RemoveAll();
                                    this.curOpenSLEQvalues = null;
                                }

                                if (this.curQCOMEQvalues != null)
                                {
                                    this.curQCOMEQvalues.RemoveAll();
                                    this.curQCOMEQvalues = null;
                                }

                                // Reset previous training status
                                this.previousPresetID = PresetID.UNKNOWN;
                                // previousPresetID is back to UNKNOWN, so the switch below keeps
                                // the loaded bands as they are instead of building a default set.
                                this.previousNumOfBands = "0";
                            }
                            
                            if (presetIDNode != null && numBandsNode != null && presetIDNode.HasAttribute("value"))
                            {
                                {
                                    // The preset value must parse as a decimal Int32; a hex or
                                    // empty value throws here. Any number that is not one of the
                                    // two custom IDs falls through to the default case.
                                    PresetID curPresetID = (PresetID)Convert.ToInt32(presetIDNode.Attributes["value"].Value);
                                    switch (curPresetID)
                                    {
                                        case PresetID.CUSTOM_OBVIRO_EQ:
                                            {
                                                // The result is discarded. The call only makes a
                                                // num_bands value that cannot be parsed throw before
                                                // anything is changed.
                                                ConverterUtils.ConvertStringToI32(numBandsNode.Attributes["value"].Value);

                                                // Save opensl curves if needed
                                                if (this.previousPresetID == PresetID.CUSTOM_OPENSL_EQ)
                                                {
                                                    this.curOpenSLEQvalues = bandEqParamsNode.Clone();
                                                }

                                                // Restore OBVIRO curves if avaliable
                                                if (this.curQCOMEQvalues != null)
                                                {
                                                    // Clone a copy data for future using.
                                                    if (this.previousPresetID != PresetID.CUSTOM_OBVIRO_EQ)
                                                    {
                                                        XmlNode tmp = this.curQCOMEQvalues.Clone();

                                                        // curVarXmlNode must be the direct parent of
                                                        // bandEqParamsNode, or ReplaceChild throws. The
                                                        // reference held in bandEqParamsNode still points at
                                                        // the detached old node after this line.
                                                        curVarXmlNode.ReplaceChild(tmp, bandEqParamsNode);
                                                        numBandsNode.SetAttribute("value", this.previousNumOfBands);
                                                        ((XmlElement)tmp).SetAttribute("hide", "false");
                                                    }
                                                }
                                                // Initial default bandEqParamsNode
                                                else
                                                {
                                                    // Force at least one pair sequence for default
                                                    if (this.previousPresetID != PresetID.UNKNOWN)
                                                    {
                                                        string numBands = "1";
                                                        numBandsNode.SetAttribute("value", numBands);

                                                        // Remove all bandEqParamsNode's children nodes
                                                        for (int i = bandEqParamsNode.ChildNodes.Count - 1; i >= 0; i--)
                                                        {
                                                            XmlNode child = bandEqParamsNode.ChildNodes[i];
                                                            // SEQUENCE_LENGTH is kept and set to 0, and every
                                                            // other child is removed. Iterating backwards keeps
                                                            // the indices valid while children are removed.
                                                            if (child.Name == "SEQUENCE_LENGTH")
                                                            {
                                                                ((XmlElement)child).SetAttribute("value", "0");
                                                            }
                                                            else
                                                            {
                                                                bandEqParamsNode.RemoveChild(child);
                                                            }
                                                        }

                                                        // Regrows the sequence from num_bands ("1" here). It
                                                        // must run after the clear above so the band count
                                                        // starts from zero.
                                                        obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView.Utility.Utils.XmlInstancePro.UpdataSequenceNodesBasedOnSeqLenNode(numBands, numBandsNode);

                                                        // Save the current status to be close to the default end point
                                                        this.curQCOMEQvalues = bandEqParamsNode.Clone();
                                                    }

                                                    ((XmlElement)bandEqParamsNode).SetAttribute("hide", "false");
                                                }

                                                // Change value's read only state
                                                numBandsNode.SetAttribute("readonly", "false");
                                            }

                                            break;
                                        case PresetID.CUSTOM_OPENSL_EQ:
                                            {
                                                // Force number of bands = 5
                                                string numBands = "5";

                                                // Save obviro curves if needed
                                                if (this.previousPresetID == PresetID.CUSTOM_OBVIRO_EQ)
                                                {
                                                    this.curQCOMEQvalues = bandEqParamsNode.Clone();
                                                    this.previousNumOfBands = numBandsNode.Attributes["value"].Value;
                                                }

                                                numBandsNode.SetAttribute("value", numBands);

                                                // Restore opensl curves if avaliable
                                                if (this.curOpenSLEQvalues != null)
                                                {
                                                    // Clone a copy data for future using.
                                                    XmlNode tmp = this.curOpenSLEQvalues.Clone();

                                                    // A clone of the saved OpenSL curves replaces the
                                                    // current sequence, keeping the saved copy for later
                                                    // switches.
                                                    curVarXmlNode.ReplaceChild(tmp, bandEqParamsNode);
                                                    ((XmlElement)tmp).SetAttribute("hide", "false");
                                                }
                                                // Initial default bandEqParamsNode
                                                else
                                                {
                                                    // Force five pair sequence for default
                                                    if (this.previousPresetID != PresetID.UNKNOWN)
                                                    {
                                                        // Remove all bandEqParamsNode's children nodes
                                                        for (int i = bandEqParamsNode.ChildNodes.Count - 1; i >= 0; i--)
                                                        {
                                                            XmlNode child = bandEqParamsNode.ChildNodes[i];
                                                            if (child.Name == "SEQUENCE_LENGTH")
                                                            {
                                                                ((XmlElement)child).SetAttribute("value", "0");
                                                            }
                                                            else
                                                            {
                                                                bandEqParamsNode.RemoveChild(child);
                                                            }
                                                        }

                                                        // Creates five empty band structs. They must exist
                                                        // before UpdateBandsWithDefaultValues fills them
                                                        // from the default payload.
                                                        obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView.Utility.Utils.XmlInstancePro.UpdataSequenceNodesBasedOnSeqLenNode(numBands, numBandsNode);

                                                        // Copy the default value from text and create the node instance
                                                        this.UpdateBandsWithDefaultValues(numBandsNode);
                                                    }

                                                    ((XmlElement)bandEqParamsNode).SetAttribute("hide", "false");
                                                }
                                            }

                                            break;
                                        default:
                                            {
                                                // Parsing only, as in the OBVIRO case: an
                                                // unparsable num_bands throws before any curve is
                                                // saved.
                                                ConverterUtils.ConvertStringToI32(numBandsNode.Attributes["value"].Value);

                                                // Save opensl curves if needed
                                                if (this.previousPresetID == PresetID.CUSTOM_OPENSL_EQ)
                                                {
                                                    this.curOpenSLEQvalues = bandEqParamsNode.Clone();
                                                }
                                                else if (this.previousPresetID == PresetID.CUSTOM_OBVIRO_EQ)
                                                {
                                                    this.curQCOMEQvalues = bandEqParamsNode.Clone();
                                                    this.previousNumOfBands = numBandsNode.Attributes["value"].Value;
                                                }

                                                // Fixed presets carry no bands. The validators
                                                // require num_bands to be 0 and the sequence to have
                                                // no STRUCT children.
                                                numBandsNode.SetAttribute("value", "0");

                                                // Remove all bandEqParamsNode's children nodes
                                                if (bandEqParamsNode != null)
                                                {
                                                    for (int i = bandEqParamsNode.ChildNodes.Count - 1; i >= 0; i--)
                                                    {
                                                        XmlNode child = bandEqParamsNode.ChildNodes[i];
                                                        if (child.Name == "SEQUENCE_LENGTH")
                                                        {
                                                            ((XmlElement)child).SetAttribute("value", "0");
                                                        }
                                                        else
                                                        {
                                                            bandEqParamsNode.RemoveChild(child);
                                                        }
                                                    }

                                                    // Hide bandEqParamsNode
                                                    ((XmlElement)bandEqParamsNode).SetAttribute("hide", "true");
                                                }

                                                break;
                                            }
                                    } // switch (curPresetID)

                                    // Before it is to be updated by the new seleced Preset ID
                                    this.previousPresetID = curPresetID;
                                }
                            }
                        }
                    }
                }
            }

            return (XmlElement)interfaceXmlNode;
        }

        #endregion

        #region Audio Poppley Equalizer View Networks

        /// <summary>
        /// Fills the band structures following the number of bands node with the default OpenSL values.
        /// </summary>
        /// <param name="numBandsElement">Number of bands element.</param>
        private void UpdateBandsWithDefaultValues(XmlElement numBandsElement)
        {
            // Band records in the default payload start 12 bytes in. Each record is 20 bytes, five
            // 4-byte fields in this order: filter_type, freq_millihertz, gain_millibels,
            // quality_factor, band_index. So band 0 starts at byte 12, band 1 at 32 and band 2 at
            // 52.
            int posToCopy = 12; // To get the sequence content after number of bands
            byte[] binPayload = ConverterUtils.ConvertHexStringToBytes(DEFAULT_DATA_STRING);
            
            if (binPayload != null)
            {
                // Only the siblings after num_bands are walked, so the band sequence must directly
                // follow num_bands in the interface. Each STRUCT takes the next 20-byte record in
                // order.
                foreach (XmlNode bandNode in numBandsElement.NextSibling)
                {
                    if (bandNode.Name == "STRUCT")
                    {
                        int[] filter_type = new int[1];
                        uint[] freq_millihertz = new uint[1];
                        int[] Gain_millibels = new int[1];
                        uint[] quality_factor = new uint[1];
                        uint[] band_index = new uint[1];

                        // Buffer.BlockCopy copies raw bytes in machine byte order. On Windows that
                        // is little-endian, so the payload fields are read as little-endian 32-bit
                        // values.
                        Buffer.BlockCopy(binPayload, posToCopy, filter_type, 0, 4);
                        Buffer.BlockCopy(binPayload, posToCopy + 4, freq_millihertz, 0, 4);
                        Buffer.BlockCopy(binPayload, posToCopy + 8, Gain_millibels, 0, 4);
                        Buffer.BlockCopy(binPayload, posToCopy + 12, quality_factor, 0, 4);
                        Buffer.BlockCopy(binPayload, posToCopy + 16, band_index, 0, 4);
                        posToCopy += 20;

                        // update node values
                        foreach (XmlElement conNode in bandNode)
                        {
                            // filter_type is written in decimal with no prefix. The other four
                            // fields are written as "0x" plus uppercase hex, e.g. 1000 becomes
                            // "0x3E8". Any element name not listed here gets the bare "0x".
                            string xval = "0x";
                            switch (conNode.Attributes["name"].Value)
                            {
                                case "filter_type":
                                    xval = (filter_type[0]).ToString();
                                    break;
                                case "freq_millihertz":
                                    xval += (freq_millihertz[0]).ToString("X");
                                    break;
                                case "gain_millibels":
                                    xval += (Gain_millibels[0]).ToString("X");
                                    break;
                                case "quality_factor":
                                    xval += (quality_factor[0]).ToString("X");
                                    break;
                                case "band_index":
                                    xval += (band_index[0]).ToString("X");
                                    break;
                            }

                            conNode.SetAttribute("value", xval);
                        }
                    }
                }
            }
        }

        #region General tree control update network

        /// <summary>
        /// To refresh all the controls in the general tree view is to be done after the database is changed and also for collapsing and expansion.
        /// </summary>
        /// <param name="dispose">Dispose the control if true, otherwise remove the controls from the tree view.</param>
        private void UpdateGenericView(bool dispose)
        {
            this.treeViewBasic.BeginUpdate();
            // Cleared before the try, so a failed build leaves an empty tree rather than stale
            // controls.
            this.ClearTreeView(dispose);
            try
            {
                this.GenerateDataTree(this.m_curDataNodeXml);

                if (m_isBasicView)
                {
                    this.treeViewBasic.Nodes.Add(this.m_TreeRoot_Basic);
                }
                else
                {
                    this.treeViewBasic.Nodes.Add(this.m_TreeRoot_Adv);
                }

                if (this.treeViewBasic.Nodes.Count > 0)
                {
                    this.treeViewBasic.Nodes[0].Expand();
                }
            }
            catch (Exception ex)
            {
                this.ClearTreeView(true); // Get rid of the incomplete tree view and the nonexisting nodes in the text box locations tree view
                throw new ApplicationException(ex.Message + "\r\n" + ex.StackTrace);
            }
            finally
            {
                treeViewBasic.EndUpdate();
                treeViewBasic.SelectedNode = this.m_TreeRoot_Basic;
            }
        }

        /// <summary>
        /// Updates all the controls in the tree view after the UI is updated.
        /// </summary>
        private void UpdateUIValuesFromXmlInstance()
        {
            // The scroll position is captured before the tree is cleared and put back at the end,
            // so refreshing values does not jump the view.
            Point genericTreePreScrollPos = this.GetTreeViewScrollPos(this.treeViewBasic);

            this.treeViewBasic.BeginUpdate();
            this.ClearTreeView(true); // Get rid of the incomplete tree view and the nonexisting nodes in the text box locations tree view
            try
            {
                this.GenerateDataTree(this.m_curDataNodeXml);

                if (this.m_isBasicView)
                {
                    this.treeViewBasic.Nodes.Add(this.m_TreeRoot_Basic);
                }
                else
                {
                    this.treeViewBasic.Nodes.Add(this.m_TreeRoot_Adv);
                }

                // Retain the Node expansion state after the plugin is changed to another display and also while copy-paste
                this.treeViewBasic.AfterExpand -= new TreeViewEventHandler(this.dataTreeView_AfterExpand);
                this.treeViewBasic.AfterCollapse -= new TreeViewEventHandler(this.dataTreeView_AfterCollapse);

                foreach (TreeNode node in this.treeViewBasic.Nodes)
                {
                    node.Expand();
                    foreach (TreeNode child in node.Nodes)
                    {
                        child.Expand();
                    }
                }

                // Selectively Retain nodes collapsing state which are displayed by default
                this.SetCollapseStatus(this.m_TreeRoot_Adv, this.m_collapsedNodes);

                this.SetExpandedStatus(this.m_TreeRoot_Adv, this.m_expandedNodes);
                this.treeViewBasic.AfterExpand += new TreeViewEventHandler(this.dataTreeView_AfterExpand);
                this.treeViewBasic.AfterCollapse += new TreeViewEventHandler(this.dataTreeView_AfterCollapse);
            }
            catch (Exception ex)
            {
                this.ClearTreeView(true); // Get rid of the incomplete tree view and the nonexisting nodes in the text box locations tree view
                throw new ApplicationException(ex.Message + "\r\n" + ex.StackTrace);
            }
            finally
            {
                this.treeViewBasic.EndUpdate();
                this.treeViewBasic.SelectedNode = this.m_TreeRoot_Basic;
                // The basic root is labelled from its child count on every refresh, including
                // after a failed build.
                if (this.m_TreeRoot_Basic.Nodes.Count < 1)
                {
                    this.m_TreeRoot_Basic.Text = "No Data Available in Standard View";
                }
                else
                {
                    this.m_TreeRoot_Basic.Text = "Data";
                }

                // Value controls are hosted on the tree view, not in the nodes, so they are moved
                // to the new node positions after every rebuild.
                this.timerRepose_Tick(null, null); // Reposition new controls to new location after UI update
            }

            this.SetTreeViewScrollPos(this.treeViewBasic, genericTreePreScrollPos);
        }

        /// <summary>
        /// <para>Updates the data tree with the controls for displaying the data from the GUI.</para>
        /// <para>This will get called when any interface file is accessable.</para>
        /// <para>And will also get called when any changes in the settings of Number of Bands takes place.</para>
        /// </summary>
        public void UpdateXmlInstanceFromUIValues()
        {
            if (this.m_curDataNodeXml != null)
            {
                foreach (XmlNode curVarXmlNode in this.m_curDataNodeXml)
                {
                    if (((XmlElement)curVarXmlNode).HasAttribute("I_id"))
                    {
                        if (curVarXmlNode.Attributes["I_id"].Value == "0x000108BC")
                        {
                            // presetIDNode
                            XmlElement presetIDNode = (XmlElement)curVarXmlNode.SelectSingleNode(
                                    ConverterUtils.GetXmlPath(
                                    "CONFIG_ELEMENT",
                                    "name",
                                    "preset_id"));

                            // numBands
                            XmlElement numBandsNode = (XmlElement)curVarXmlNode.SelectSingleNode(
                                    ConverterUtils.GetXmlPath(
                                    "CONFIG_ELEMENT",
                                    "name",
                                    "num_bands"));

                            // bandEqParams
                            XmlElement bandEqParamsNode = (XmlElement)curVarXmlNode.SelectSingleNode(
                                    ConverterUtils.GetXmlPath(
                                    "CONFIG_ELEMENT_SEQUENCE",
                                    "name",
                                    "bandEqParams"));

                            if (presetIDNode != null
                                && bandEqParamsNode != null
                                && numBandsNode != null
                                && presetIDNode.HasAttribute("value"))
                            {
                                PresetID curPresetID = (PresetID)Convert.ToInt32(presetIDNode.Attributes["value"].Value);
                                switch (curPresetID)
                                {
                                    case PresetID.CUSTOM_OBVIRO_EQ:
                                        {
                                            // OBVIRO custom needs at least one band, and the
                                            // STRUCT count must match num_bands. Either failure
                                            // throws and stops the whole update, including the
                                            // baseline snapshot below.
                                            int numBands = ConverterUtils.ConvertStringToI32(numBandsNode.Attributes["value"].Value);

                                            // A special message valudation
                                            if (numBands == 0)
                                            {
                                                throw new ApplicationException(
                                                    "Invalid value for number bands " 
                                                    + numBands
                                                    + "for the selected Preset ID "
                                                    + curPresetID.ToString());
                                            }

                                            int sequenceStructCount = 0;
                                            foreach (XmlNode child in bandEqParamsNode)
                                            {
                                                if (child.Name == "STRUCT")
                                                {
                                                    sequenceStructCount++;
                                                }
                                            }

                                            if (numBands != sequenceStructCount)
                                            {
                                                throw new ApplicationException("Specified number bands and generated bands are not matching");
                                            }

                                            break;
                                        }

                                    case PresetID.CUSTOM_OPENSL_EQ:
                                        {
                                            int numBands = ConverterUtils.ConvertStringToI32(numBandsNode.Attributes["value"].Value);

                                            // A special message valudation
                                            if (numBands != 5)
                                            {
                                                throw new ApplicationException(
                                                    "Invalid value for number bands " + numBands);
                                            }

                                            int sequenceStructCount = 0;
                                            foreach (XmlNode child in bandEqParamsNode)
                                            {
                                                if (child.Name == "STRUCT")
                                                {
                                                    sequenceStructCount++;
                                                }
                                            }

                                            if (numBands != sequenceStructCount)
                                            {
                                                throw new ApplicationException("Specified number bands and generated bands are not matching");
                                            }

                                            break;
                                        }

                                    default:
                                        {
                                            int numBands = ConverterUtils.ConvertStringToI32(numBandsNode.Attributes["value"].Value);

                                            // A special message valudation
                                            if (numBands != 0)
                                            {
                                                throw new ApplicationException(
                                                    "Invalid value for number bands " + numBands);
                                            }

                                            int sequenceStructCountForNonCustomData = 0;
                                            // This case only passes when num_bands is 0 and the
                                            // sequence holds no STRUCT children.
                                            numBands = 0;
                                            foreach (XmlNode child in bandEqParamsNode)
                                            {
                                                if (child.Name == "STRUCT")
                                                {
                                                    sequenceStructCountForNonCustomData++;
                                                }
                                            }

                                            if (numBands != sequenceStructCountForNonCustomData)
                                            {
                                                throw new ApplicationException("Specified number bands and generated bands are not matching");
                                            }

                                            break;
                                        }
                                }
                            }
                        }
                    }
                }

                // A successful validation makes the current XML the new baseline. The saved
                // per-preset curves are dropped, so later preset switches no longer restore edits
                // made before this point.
                this.initialNode = this.m_curDataNodeXml.Clone();
                if (this.curOpenSLEQvalues != null)
                {
                    this.curOpenSLEQvalues.RemoveAll();
                    this.curOpenSLEQvalues = null;
                }

                if (this.curQCOMEQvalues != null)
                {
                    this.curQCOMEQvalues.RemoveAll();
                    this.curQCOMEQvalues = null;
                }

                // Reset previous training status
                this.previousNumOfBands = "0";
            }
        }

        #endregion

        #region Node Expansion/Collapsing State Networks

        /// <summary>
        /// Collapse a Node based on the xml config file setting
        /// </summary>
        /// <param name="m_TreeRoot">Current tree view root </param>
        /// <param name="nodePaths">The path of the nodes to be collapsed</param>
        private void SetCollapseStatus(TreeNode m_TreeRoot, List<string> nodePaths)
        {
            foreach (string path in nodePaths)
            {
                // Saved paths come from TreeNode.FullPath with a backslash separator. Part 0 is
                // the root's own text, so the walk starts at part 1.
                string[] nodeNames = path.Split(new string[] { "\\" }, StringSplitOptions.RemoveEmptyEntries);
                TreeNode curNode = m_TreeRoot;
                for (int i = 1; i < nodeNames.Length; i++)
                {
                    // If a name does not match any child, the walk stays at the deepest match, so
                    // that node (possibly the root) is collapsed instead.
                    foreach (TreeNode node in curNode.Nodes)
                    {
                        if (node.Text == nodeNames[i])
                        {
                            curNode = node;
                            break;
                        }
                    }
                }

                curNode.Collapse();
            }
        }

        /// <summary>
        /// Expand a Node based on the xml config file setting
        /// </summary>
        /// <param name="m_TreeRoot">Current tree view root </param>
        /// <param name="nodePaths">The path of the nodes to be Expanded</param>
        private void SetExpandedStatus(TreeNode m_TreeRoot, List<string> nodePaths)
        {
            foreach (string path in nodePaths)
            {
                string[] nodeNames = path.Split(new string[] { "\\" }, StringSplitOptions.RemoveEmptyEntries);
                TreeNode curNode = m_TreeRoot;
                for (int i = 1; i < nodeNames.Length; i++)
                {
                    foreach (TreeNode node in curNode.Nodes)
                    {
                        if (node.Text == nodeNames[i])
                        {
                            curNode = node;
                            break;
                        }
                    }
                }

                curNode.Expand();
            }
        }

        #endregion

        #region General Tree View networks for displaying controls

        /// <summary>
        /// Remove empty tree nodes, which are only having category when there are no parameters.
        /// </summary>
        private void ClearTreeEmptyNodes()
        {
            // Remove any tree nodes with empty leaves after the tree figure generation.
            foreach (TreeNode node in this.m_TreeRoot_Basic.Nodes)
            {
                // Only first-level category nodes with no children are removed.
                if (node.Nodes.Count == 0 && node.Level == 1)
                {
                    node.ToolTipText = "";
                    node.Remove();
                }
            }

            foreach (TreeNode node in this.m_TreeRoot_Adv.Nodes)
            {
                if (node.Nodes.Count == 0 && node.Level == 1)
                {
                    node.ToolTipText = "";
                    node.Remove();
                }
            }
        }
        #endregion
        #region ClearTreeView
        /// <summary>
        /// Clears the full tree view display
        /// </summary>
        /// <param name="dispose">Dispose the control if true, otherwise remove the controls from the tree view..</param>
        private void ClearTreeView(bool dispose)
        {
            try
            {
                CleanTreeNodes(this.m_TreeRoot_Basic, dispose);
                CleanTreeNodes(this.m_TreeRoot_Adv, dispose);
                // Controls hosted on the tree view are cleared separately from the nodes that
                // reference them.
                ClearControls(this.treeViewBasic.Controls, dispose);
                this.treeViewBasic.Nodes.Clear();

                if (m_TreeRoot_Basic != null)
                {
                    m_TreeRoot_Basic.Nodes.Clear();
                }

                if (m_TreeRoot_Adv != null)
                {
                    m_TreeRoot_Adv.Nodes.Clear();
                }

                // A rebuild drops every error mark, so the error count restarts at zero and the
                // data counts as valid again until the rebuild marks an error.
                this.errorCounter = 0;
                this.m_allDataValid = true;
                this.controlUpdated = true;
                this.curControlObj = null;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clean all the nodes in a tree path.
        /// </summary>
        /// <param name="node">Reference to the node object.</param>
        ///<param name="dispose">Dispose the control if true, otherwise remove the controls from the tree view..</param>
        /// <returns>Void</returns>
        private void CleanTreeNodes(TreeNode node, bool dispose)
        {
            try
            {
                if (node != null)
                {
                    if (node.Nodes.Count > 0)
                    {
                        // LastNode is removed each time round, so the loop ends when the node has
                        // no children left.
                        while (node.Nodes.Count > 0)
                        {
                            // pass the last node HENCE start cleaning from right/Child 
                            // to left/Parent
                            CleanTreeNodes(node.LastNode, dispose);
                        }
                    }
                    else
                    {
                        // Only leaf nodes own a control in Tag. Parents are removed by the
                        // recursion once their children are gone.
                        if (dispose && node.Tag != null)
                        {
                            ((Control)node.Tag).Dispose();
                        }

                        node.Tag = null;
                        node.ToolTipText = "";
                        node.Remove();
                    }
                }
            }
            catch (Exception ex)
            {
               
                Console.WriteLine(ex.Message);
            }
        }
        #endregion
        #region Create data tree and tree nodes
        /// <summary>
        /// Create all the tree nodes in the tree view
        /// </summary>
        /// <param name="instance">Data instance.</param>
        private void GenerateDataTree(XmlElement instance)
        {
            try
            {
                if (m_TreeRoot_Basic == null)
                {
                    this.m_TreeRoot_Basic = new TreeNode(instance.Attributes["name"].Value);
                }
                else
                {
                    this.m_TreeRoot_Basic.Name = instance.Attributes["name"].Value;
                }

                if (m_TreeRoot_Adv == null)
                {
                    this.m_TreeRoot_Adv = new TreeNode(instance.Attributes["name"].Value);
                }
                else
                {
                    this.m_TreeRoot_Adv.Name = instance.Attributes["name"].Value;
                }

                // Loop through the config xml to generate the tree nodes and widgets
                foreach (XmlElement node in instance.ChildNodes)
                {
                    // Interfaces hidden by either attribute get no node in either tree.
                    if ((node.HasAttribute("hide")
                          && node.Attributes["hide"].Value == "true")
                         || (node.HasAttribute("hideUI")
                             && node.Attributes["hideUI"].Value == "true"))
                    {
                        // Do nothing
                    }
                    else
                    {
                        bool isReadOnly = false;
                        if (node.HasAttribute("readonly")
                            && node.Attributes["readonly"].Value == "true")
                        {
                            isReadOnly = true;
                        }

                        // Each interface is built twice: once filtered for the basic tree and once
                        // in full for the advanced tree. Only the basic result decides failure.
                        bool retVal = this.GenerateTreeNodes(
                            node, this.m_TreeRoot_Basic, true, node.Attributes["name"].Value, "", isReadOnly);
                        
                        // Generate in advanced too
                        GenerateTreeNodes(node, this.m_TreeRoot_Adv, false, node.Attributes["name"].Value, "", isReadOnly);

                        if (!retVal)
                        {
                            this.ClearTreeView(true); // Get rid of the incomplete tree view and the nonexisting nodes in the text box locations tree view
                            throw new ApplicationException("Failed in GenerateDataTree(XmlElement instance) function for " + node.Attributes["name"].Value);
                        }

                        // Remove any tree nodes with empty leaves after the tree figure generation.
                        ClearTreeEmptyNodes();
                    }
                }

                if (this.m_TreeRoot_Basic.Nodes.Count > 0)
                {
                    this.CreateTipsCtrl(
                        this.m_TreeRoot_Basic, " Basic Module", "", instance, true); // To copy-paste the module, placed at the parent control
                    this.m_TreeRoot_Basic.ForeColor = COPY_PASTE_COLOR;
                }

                if (this.m_TreeRoot_Adv.Nodes.Count > 0)
                {
                    this.CreateTipsCtrl(
                        this.m_TreeRoot_Adv, " Module", "", instance, false); // To copy-paste the module, placed at the parent control
                    this.m_TreeRoot_Adv.ForeColor = COPY_PASTE_COLOR;
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException(ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        // Generate the tree node and attach a corresponding control on the screen
        /// <summary>
        /// Based on the internal node the corresponding node control will be generated, all the details are based on the xml as passed in the read only modefrom the xml.
        /// </summary>
        /// <param name="node">Corresponding current element[i.e current node details].</param>
        /// <param name="parentNode">The parent node corresponding to the current node[[this is where the curent node is going to be pulled in or append more information]].</param>
        /// <param name="isBasicNode">True if displayed in basic view, else false if not displayed in basic view.</param>
        /// <param name="varName">The variable name.</param>
        /// <param name="varType">The variable type.</param>
        /// <param name="readOnly">True if it is readOnly </param>
        /// <returns>Returns true if node generation is sucessful, returns false if node genertation is a failure.</returns>
        private bool GenerateTreeNodes(XmlElement node, TreeNode parentNode, bool isBasicNode, string varName, string varType, bool readOnly)
        {
            bool retVal = false;
            bool isBasicTreeNode = false;
            Font bFontSetting = new Font(this.treeViewBasic.Font, FontStyle.Bold);

            try
            {
                // Check hide and hideUI attributes
                if ((node.HasAttribute("hide")
                      && node.Attributes["hide"].Value == "true")
                      || (node.HasAttribute("hideUI")
                          && node.Attributes["hideUI"].Value == "true")
                      || (node.HasAttribute("name")
                          && (node.Attributes["name"].Value.Contains("Reserved") || node.Attributes["name"].Value.Contains("reserved"))))
                {
                    return true;
                }

                // Check inBasicView attribute
                if (node.HasAttribute("inBasicView")
                    && node.Attributes["inBasicView"].Value == "true")
                {
                    if (node.Name == "SEQUENCE_ELEMENT"
                        || node.Name == "ARRAY_ELEMENT"
                        || node.Name == "CONFIG_ELEMENT"
                        || node.Name == "CONFIG_ELEMENT_ARRAY"
                        || node.Name == "CONFIG_ELEMENT_SEQUENCE")
                    {
                        isBasicTreeNode = true;
                    }
                }
                else if (node.Name == "SEQUENCE_ELEMENT" || node.Name == "ARRAY_ELEMENT")
                {
                    if (((XmlElement)node.ParentNode).HasAttribute("inBasicView")
                        && ((XmlElement)node.ParentNode).Attributes["inBasicView"].Value == "true")
                    {
                        isBasicTreeNode = true;
                    }
                }
                else
                {
                    isBasicTreeNode = false;
                }

                // For basic view, skip nodes which are not marked basic
                if (isBasicNode && !isBasicTreeNode)
                {
                    // In the basic tree, only config-level elements that are not marked basic are
                    // dropped. Structural nodes are kept so basic children can still appear under
                    // them.
                    if (node.Name == "CONFIG_ELEMENT"
                        || node.Name == "CONFIG_ELEMENT_ARRAY"
                        || node.Name == "CONFIG_ELEMENT_SEQUENCE")
                    {
                        return true;
                    }
                }

                // Create a tree node                
                TreeNode treeNode = new TreeNode();

                // Set the node's name
                if (varName == "")
                {
                    treeNode.Name = node.Attributes["name"].Value;
                }
                else
                {
                    treeNode.Name = varName;
                }

                treeNode.Text = treeNode.Name;

                // Generate the node content based on the node type
                switch (node.Name)
                {
                    case "INTERFACE":
                        // If interface has a direct value node inside it, generate a text box next to interface name
                        if (node.HasChildNodes)
                        {
                            // If the current interface is used as a config info for basic
                            if (isBasicNode)
                            {
                                this.CreateTipsCtrl(treeNode, " Basic Parameters", "", node, true);
                            }
                            else
                            {
                                this.CreateTipsCtrl(treeNode, " Parameters", "", node, false);
                            }

                            if (this.CreateStructureNodes(node, ref treeNode, isBasicNode, readOnly))
                            {
                                retVal = true;
                            }

                            treeNode.ForeColor = COPY_PASTE_COLOR;
                        }
                        else if (this.CreateAnyNode(node, ref treeNode, isBasicNode, "", "", readOnly))
                        {
                            retVal = true;
                        }

                        break;
                    case "CONFIG_ELEMENT_STRUCT":
                        if (this.CreateStructureNodes(node, ref treeNode, isBasicNode, readOnly))
                        {
                            retVal = true;
                        }

                        break;
                    case "CONFIG_ELEMENT":
                        // Create any node
                        if (this.CreateAnyNode(node, ref treeNode, isBasicNode, "", "", readOnly))
                        {
                            if (isBasicTreeNode)
                            {
                                treeNode.NodeFont = bFontSetting; // Highlighting the basic view nodes
                            }
                        }

                        retVal = true;
                        break;
                    case "STRUCT_ELEMENT_SEQUENCE":
                    case "CONFIG_ELEMENT_SEQUENCE":
                        // Generate the sequence
                        if (this.CreateSequenceNodes(node, ref treeNode, isBasicNode, readOnly))
                        {
                            retVal = true;
                        }

                        // The sequence copy/paste menu is added only when there are more than two
                        // children, as the SEQUENCE_LENGTH child counts as one.
                        if (retVal && node.ChildNodes.Count > 2 && node.HasAttribute("paste") && node.Attributes["paste"].Value == "true")
                        {
                            string menuText = " for Sequence";
                            string line = "";
                            this.CreateTipsCtrl(treeNode, menuText, line, node, isBasicNode);

                            treeNode.ForeColor = COPY_PASTE_COLOR;
                        }

                        break;
                    case "SEQUENCE_LENGTH":
                        // Create a text box
                        if (this.CreateElementNode(node, ref treeNode, "", "", readOnly))
                        {
                            retVal = true;
                        }

                        break;
                    case "SEQUENCE_ELEMENT":

                        // Even for SEQUENCE ELEMENT, we need a way to drill it
                        if (this.CreateAnyNode(node, ref treeNode, isBasicNode, varName, varType, readOnly))
                        {
                            if (isBasicTreeNode)
                            {
                                treeNode.NodeFont = bFontSetting; // Highlighting the basic view nodes
                            }
                        }

                        retVal = true;
                        break;
                    case "CONFIG_ELEMENT_ARRAY":
                    case "STRUCT_ELEMENT_ARRAY":
                        // Generate the array
                        if (this.CreateArrayNodes(node, ref treeNode, isBasicNode, readOnly))
                        {
                            retVal = true;
                        }

                        if (retVal && node.HasAttribute("paste") && node.Attributes["paste"].Value == "true")
                        {
                            string menuText = " for Array";
                            string line = "";
                            this.CreateTipsCtrl(treeNode, menuText, line, node, isBasicNode);
                            treeNode.ForeColor = COPY_PASTE_COLOR;
                        }

                        break;
                    case "ARRAY_ELEMENT":
                        // Create any node
                        if (this.CreateAnyNode(node, ref treeNode, isBasicNode, varName, varType, readOnly))
                        {
                            if (isBasicTreeNode)
                            {
                                treeNode.NodeFont = bFontSetting; // Highlighting the basic view nodes
                            }
                        }

                        retVal = true;
                        break;
                    case "STRUCT":
                        // Generate the struct
                        if (this.CreateStructNodes(node, ref treeNode, isBasicNode, readOnly))
                        {
                            retVal = true;
                        }

                        if (retVal && node.HasAttribute("paste") && node.Attributes["paste"].Value == "true")
                        {
                            // Add MenuText
                            string menuText = " for Structure";
                            string line = "";
                            this.CreateTipsCtrl(treeNode, menuText, line, node, isBasicNode);
                        }

                        break;
                    case "STRUCT_ELEMENT":
                        // Create any node
                        if (this.CreateAnyNode(node, ref treeNode, isBasicNode, varName, varType, readOnly))
                        {
                            if (isBasicTreeNode)
                            {
                                treeNode.NodeFont = bFontSetting; // Highlighting the basic view nodes
                            }
                        }

                        retVal = true;
                        break;
                }

                // Add tree node to the parent node
                if (retVal)
                {
                    // A node is attached only when its content was built. A failed child build
                    // leaves the node out, and the false result travels up.
                    parentNode.Nodes.Add(treeNode);
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException(ex.Message + "\r\n" + ex.StackTrace);
            }

            return retVal;
        }

        /// <summary>
        /// Created tool tip for right click help menu, copy and paste option
        /// </summary>
        /// <param name="tNode">Current tree node</param>
        /// <param name="stripMenueText">Copy and paste help menu text </param>
        /// <param name="tipLabelText">Label text for tool tip button</param>
        /// <param name="node">Data source element node</param>
        /// <param name="isbasic">is current tip control under basic parameters?</param>
        private void CreateTipsCtrl(TreeNode tNode, string stripMenueText, string tipLabelText, XmlElement node, bool isbasic)
        {
            // Add help menu item to tell usage of copy paste functionality.
            ContextMenu ctxMenu = new ContextMenu();

            // Create Paste MenuItem
            MenuItem pasteToolMenuItem = new MenuItem();
            pasteToolMenuItem.Name = "Paste";
            pasteToolMenuItem.Text = "Paste" + stripMenueText;
            pasteToolMenuItem.Click += new EventHandler(this.pasteToolMenuItem_Click);

            // Create Copy MenuItem
            MenuItem copyToolMenuItem = new MenuItem();
            copyToolMenuItem.Name = "Copy";
            copyToolMenuItem.Text = "Copy" + stripMenueText;
            copyToolMenuItem.Click += new EventHandler(this.copyToolMenuItem_Click);

            MenuItem copyEntireToolMenuItem = new MenuItem();

            MenuItem pasteEntireToolMenuItem = new MenuItem();
            // Copy/paste-all items are built only for basic-tree labels outside sequences.
            // Elsewhere the menu has just Copy and Paste.
            if (!stripMenueText.Contains("Sequence"))
            {
                if (isbasic)
                {
                    copyEntireToolMenuItem.Name = "Copy All";

                    if (stripMenueText.Contains("Parameters"))
                    {
                        copyEntireToolMenuItem.Text = "Copy All Parameters";
                    }
                    else
                    {
                        copyEntireToolMenuItem.Text = "Copy Entire Module";
                    }

                    copyEntireToolMenuItem.Click += new EventHandler(this.copyEntireMenuItem_Click);

                    pasteEntireToolMenuItem.Name = "Paste All";
                    if (stripMenueText.Contains("Parameters"))
                    {
                        pasteEntireToolMenuItem.Text = "Paste All Parameters";
                    }
                    else
                    {
                        pasteEntireToolMenuItem.Text = "Paste Entire Module";
                    }

                    pasteEntireToolMenuItem.Click += new EventHandler(this.PasteEntireMenuItem_Click);
                }
            }

            // Labels in Basic Module(Not in any sequence) will have 4 entries paste, copy, paste entire module, copy entire module
            if (stripMenueText.Contains("Sequence") || !isbasic)
            {
                ctxMenu.MenuItems.AddRange(new MenuItem[] { copyToolMenuItem, pasteToolMenuItem });
            }
            else
            {
                ctxMenu.MenuItems.AddRange(new MenuItem[] { copyToolMenuItem, pasteToolMenuItem, copyEntireToolMenuItem, pasteEntireToolMenuItem });
            }

            // Add default help menu item name.
            ctxMenu.Name = "contextMenu";
            tNode.ContextMenu = ctxMenu;
            ctxMenu.Tag = tNode;

            // Create a tool tip label control for the node
            Label tipLabel = new Label();
            tipLabel.Name = "tip";
            tipLabel.Text = tipLabelText;
            tipLabel.ForeColor = SystemColors.InfoText;
            tipLabel.AutoSize = true;
            tipLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic,
                System.Drawing.GraphicsUnit.Point, 0);
            // The label is never shown by itself. It exists so DoCopy and DoPaste can reach the
            // XML element through TreeNode.Tag, then Control.Tag.
            tipLabel.Tag = node; // The current selected node instance to be copied.

            // Add this control for future to be retrieved once the displayed node is changed.
            tNode.Tag = tipLabel;

            // Set default help menu item name.
            tNode.ToolTipText = "Right click to Copy/Paste multiple values.";
        }

        /// <summary>
        /// Create the structure nodes.
        /// </summary>
        /// <param name="node">Input node.</param>
        /// <param name="tNode">Tree node.</param>
        /// <param name="isbasic">
        ///     <para>Is in basic view or not</para>
        ///     <para>True if it is in basic view, false if it is not in basic view.</para>
        /// </param>
        /// <param name="readOnly">
        ///     <para>Is this in readonly mode</para>
        ///     <para>True if readonly, else false</para>
        /// </param>
        /// <returns>True if is is a success, else false</returns>
        private bool CreateStructureNodes(XmlElement node, ref TreeNode tNode, bool isbasic, bool readOnly)
        {
            foreach (XmlElement tempNode in node.ChildNodes)
            {
                if (!this.GenerateTreeNodes(tempNode, tNode, isbasic, "", "", readOnly))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Create a sequence, which can use the mouse wheels to scroll a control.
        /// </summary>
        /// <param name="node">XmlElement instance.</param>
        /// <param name="tNode">TreeNode instance.</param>
        /// <param name="isBasic">
        ///     <para>IsBasic True if current node is basic node, else false</para>
        /// </param>
        /// <param name="readOnly">
        ///     <para>Is this in readonly mode</para>
        ///     <para>True if readonly, else false</para>
        /// </param>
        /// <returns>True if successful, else false.</returns>
        private bool CreateSequenceNodes(XmlElement node, ref TreeNode tNode, bool isBasic, bool readOnly)
        {
            bool isSucess = true;

            try
            {
                int index = 0;
                string varName = node.Attributes["name"].Value;                           
                string varType = node.Attributes["type"].Value;                
                foreach (XmlElement curNode in node.ChildNodes)
                {
                    // SEQUENCE_LENGTH gets no row. The element and struct children are numbered
                    // from 0, e.g. bandEqParams[0], bandEqParams[1].
                    if (curNode.Name == "SEQUENCE_LENGTH")
                    {
                        // Do nothing here
                        // Sequence Length is not  required because the TreeNode itself is the UI friendly
                        // and it would be generated in according to the payload autometically
                    }
                    else if (curNode.Name == "SEQUENCE_ELEMENT")
                    {
                        if (!this.GenerateTreeNodes(curNode, tNode, isBasic, varName + "[" + index + "]", varType, readOnly))
                        {
                            isSucess = false;
                            break;
                        }

                        index++;
                    }
                    else if (curNode.Name == "STRUCT")
                    {
                        // STRUCT support in SEQUENCE
                        if (!this.GenerateTreeNodes(curNode, tNode, isBasic, varName + "[" + index + "]", "", readOnly))
                        {
                            isSucess = false;
                            break;
                        }

                        index++;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException(ex.Message + "\r\n" + ex.StackTrace);
            }

            return isSucess;
        }

        /// <summary>
        /// Create an array, which can use the mouse wheels to scroll a control.
        /// </summary>
        /// <param name="node">XmlElement instance.</param>
        /// <param name="tNode">TreeNode instance.</param>
        /// <param name="isbasic">
        ///     <para>Is this xml elment is in basic.</para>
        ///     <para>True is if is inBasic, false if not in basic</para> 
        /// </param>
        /// <param name="readOnly">
        ///     <para>Is this in readonly mode</para>
        ///     <para>True if readonly, else false</para>
        /// </param>
        /// <returns>True if successful,else false.</returns>
        private bool CreateArrayNodes(XmlElement node, ref TreeNode tNode, bool isbasic, bool readOnly)
        {
            bool isSuccess = true;

            try
            {
                int index = 0;                
                string varName = node.Attributes["name"].Value;                
                string varType = node.Attributes["type"].Value;                

                foreach (XmlElement curNode in node.ChildNodes)
                {
                    if (!this.GenerateTreeNodes(curNode, tNode, isbasic, varName + "[" + index + "]", varType, readOnly))
                    {
                        isSuccess = false;
                        break;
                    }

                    index++;
                }
            }
            catch (Exception ex)
            {
                isSuccess = false;
                throw new ApplicationException(ex.Message + "\r\n" + ex.StackTrace);
            }

            return isSuccess;
        }

        /// <summary>
        /// Create the structure nodes.
        /// </summary>
        /// <param name="node">XmlElement instance pointing to current node.</param>
        /// <param name="tNode">TreeNode instance pointing to current node.</param>
        /// <param name="isbasic">
        ///     <para>Is it in structure.</para>
        ///     <para>True if it is in structure, else false.</para>
        /// </param>
        /// <param name="readOnly">
        ///     <para>Is this in readonly mode</para>
        ///     <para>True if readonly, else false</para>
        /// </param>
        /// <returns>True if successful, else false</returns>
        private bool CreateStructNodes(XmlElement node, ref TreeNode tNode, bool isbasic, bool readOnly)
        {
            bool isSuccess = true;

            try
            {
                int index = 0;
                foreach (XmlElement curNode in node.ChildNodes)
                {
                    if (!this.GenerateTreeNodes(curNode, tNode, isbasic, "", "", readOnly))
                    {
                        isSuccess = false;
                        break;
                    }

                    index++;
                }
            }
            catch (Exception ex)
            {
                isSuccess = false;
                throw new ApplicationException(ex.Message + "\r\n" + ex.StackTrace);
            }

            return isSuccess;
        }

        /// <summary>
        /// Create the any node.
        /// </summary>
        /// <param name="node">XmlElement instance pointing to current node.</param>
        /// <param name="tNode">TreeNode instance pointing t current node.</param>
        /// <param name="isbasic">
        ///     <para>Is it in structure.</para>
        ///     <para>True if it is in structure, else false.</para>
        /// </param>
        /// <param name="varName">Node variable name.
        /// type=Array;rows=varName;cols=varType</param>
        /// <param name="varType">Node variable type.</param>
        /// <param name="readOnly">Is this in readonly mode.</param>
        /// <returns>True if created any node successfully, else false.</returns>
        private bool CreateAnyNode(XmlElement node, ref TreeNode tNode, bool isbasic, string varName, string varType, bool readOnly)
        {
            bool retVal = false;
            string type = node.Attributes["type"].Value;
            if (!obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView.Utility.Utils.IsStructType(type))
            {
                if (this.CreateElementNode(node, ref tNode, varName, varType, readOnly))
                {
                    retVal = true;
                }
            }
            else
            {
                if (this.CreateStructNodes(node, ref tNode, isbasic, readOnly))
                {
                    retVal = true;
                }
            }

            return retVal;
        }        

        /// <summary>
        /// Create the element node.
        /// </summary>
        /// <param name="node">XmlElement instance.</param>
        /// <param name="tNode">TreeNode instance.</param>
        /// <param name="varName">Variable Name.</param>
        /// <param name="varType">Variable type.</param>
        /// <param name="readOnly">
        ///     <para>Is this in readonly mode</para>
        ///     <para>True if readonly, else false</para>
        /// </param>
        /// <returns>True if created element node successfully, else false.</returns>
        private bool CreateElementNode(XmlElement node, ref TreeNode tNode, string varName, string varType, bool readOnly)
        {
            bool sucessFlag = false;
            try
            {
                Control ctrl = null;
                string type = "";
                string name = "";

                if (varType == "")
                {
                    type = node.Attributes["type"].Value;
                }
                else
                {
                    type = varType;
                }

                if (varName == "")
                {
                    name = node.Attributes["name"].Value;
                }
                else
                {
                    name = varName;
                }

                // Get the current value stored in the node of the user data instance
                string val = "";
                try
                {
                    val = node.Attributes["value"].Value;
                }
                catch (Exception)
                {
                    val = "";
                }

                // The calibration database holds a linear value; the showDB attribute ("N" followed by
                // the number of decimals) also shows the equivalent value in dB.
                // The default number of decimals is 13.
                bool showDB = false;
                // When showDB is absent, 13 decimals is the default.
                int showDBDecimals = 13;
                if (node.HasAttribute("showDB"))
                {
                    showDB = true;
                    string showDBAttr = node.Attributes["showDB"].Value;
                    // Everything after the first character of showDB is parsed as the decimal
                    // count.
                    showDBDecimals = int.Parse(showDBAttr.Substring(1));
                }

                // Create the control according to the element type
                if (node.HasAttribute("boolean"))
                {
                    // For certain variables, the boolean takes different string values,
                    // which are not only true or false.
                    // They are represented in the XML file in this format: bool1|bool2,
                    // where the bool1 is the false one and bool2 is the true one
                    string[] values = node.Attributes["boolean"].Value.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    CheckBox curCheckBox = new CheckBox();
                    curCheckBox.Name = name;
                    curCheckBox.Text = val;
                    curCheckBox.TextAlign = ContentAlignment.MiddleLeft;
                    // Checked unless the value equals the first (false) entry of the boolean pair,
                    // so any other value shows as checked.
                    curCheckBox.Checked = true;
                    if (obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView.Utility.Utils.CompareValues(val, values[0], type))
                    {
                        curCheckBox.Checked = false;
                    }

                    curCheckBox.CheckedChanged += new EventHandler(this.ctrlChk_CheckedChanged);

                    ctrl = curCheckBox;
                    sucessFlag = true;
                }
                else if (type == "boolean")
                {
                    // Default true/false, show a check box
                    CheckBox curCheckBox = new CheckBox();
                    curCheckBox.Name = name;
                    curCheckBox.Text = "";
                    curCheckBox.Checked = false;
                    // Any value containing the digit "1" counts as true, e.g. "0x1" and also
                    // "0x10".
                    if (val.Contains("1"))
                    {
                        curCheckBox.Checked = true;
                    }

                    curCheckBox.CheckedChanged += new EventHandler(this.ctrlChk_CheckedChanged);

                    ctrl = curCheckBox;
                    sucessFlag = true;
                }
                else if (type == "unknown")
                {
                    // If not a known format, display as a read-only textbox
                    ctrl = new TextBox
                               {
                                   Name = name,
                                   Text = val,
                                   ReadOnly = true,
                                   BackColor = Color.White,
                                   BorderStyle = BorderStyle.None
                               };
                    sucessFlag = true;
                }
                else if (obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView.Utility.Utils.IsBaseType(type))
                {
                    TextBox curTextBox;
                    if (showDB)
                    {
                        // Add another linked textbox to show contents with Decibel unit
                        TextBoxLinkToDerivedTextBox curTB2 = new TextBoxLinkToDerivedTextBox();
                        curTB2.label2 = new Label();
                        curTB2.label2.Text = "dB";
                        curTB2.labelBehindText = true;
                        curTB2.textBox2 = new TextBox();
                        curTB2.textBox2.Tag = curTB2;
                        // The dB box is named after its linear box with ":Derived" appended. Its
                        // Tag points back to the linked linear text box, which
                        // UpdateADerivedControl relies on.
                        curTB2.textBox2.Name = name + ":Derived";
                        curTB2.textBox2.ReadOnly = false;
                        curTB2.textBox2.BorderStyle = BorderStyle.None;
                        curTB2.textBox2.TextChanged += new EventHandler(this.ctrlText_derivedText_TextChanged);
                        curTB2.textBox2.LostFocus += new EventHandler(this.ctrlText_derivedText_LostFocus);
                        curTB2.textBox2.KeyDown += new KeyEventHandler(this.txt_derivedText_KeyDown);
                        curTB2.KeyDown += new KeyEventHandler(this.txt_KeyDown);
                        curTextBox = curTB2;
                    }
                    else
                    {
                        curTextBox = new TextBox();
                    }

                    curTextBox.Name = name;
                    curTextBox.Text = val;
                    curTextBox.ReadOnly = false;
                    curTextBox.BorderStyle = BorderStyle.None;
                    curTextBox.TextChanged += new EventHandler(this.ctrlText_TextChanged);

                    ctrl = curTextBox;
                    sucessFlag = true;

                    #region Limit and Validation
                    // Range checking and the dB display happen only for non-empty values that have
                    // both min and max. Otherwise the dB box starts empty.
                    if (val != "")
                    {
                        if (node.HasAttribute("min") && node.HasAttribute("max"))
                        {
                            string value2 = "";
                            string minimum = node.Attributes["min"].Value;
                            string maximum = node.Attributes["max"].Value;
                            try
                            {
                                obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView.Utility.Utils.CheckBaseTypeValue(type, val, ref value2, "", minimum, maximum);

                                // if we want to see it in decibels, do the conversion now
                                if (showDB)
                                {
                                    string dB;
                                    try
                                    {
                                        dB = obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView.Utility.Utils.GetStringdBValueFromLinearValue(type, showDBDecimals, val);
                                        ((TextBoxLinkToDerivedTextBox)ctrl).textBox2.Text = dB;
                                    }
                                    catch (Exception)
                                    {
                                        ((TextBoxLinkToDerivedTextBox)ctrl).textBox2.Text = "";
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Value is out of range - alert the user
                                this.errorCounter++;
                                // A value that is out of range on load is marked at once and makes
                                // the whole view invalid until corrected.
                                this.m_ErrorProvider.SetError(curTextBox, ex.Message);
                                if (this.errorCounter > 0)
                                {
                                    this.m_allDataValid = false;
                                }

                                if (showDB)
                                {
                                    // the Text properly won't get validated o anything above Lost Focus, so must set it to invalid
                                    ((TextBoxLinkToDerivedTextBox)ctrl).textBox2.Text = "";
                                }
                            }
                        }
                    }

                    #endregion
                }
                else if (obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView.Utility.Utils.IsEnumeType(type))
                {
                    // If the element is an ENUM type, get its pre-defined string values
                    // corresponding to the enum values. Create a combo box and insert 
                    // the pre-defined strings to the combo box as the selectable items.
                    string searchString = "ENUM[@name='" + type + "']";
                    XmlElement enumList = (XmlElement)this.enums.SelectSingleNode(searchString);

                    ComboBox curCombo = new ComboBox();
                    curCombo.DropDownStyle = ComboBoxStyle.DropDownList;
                    curCombo.Name = name;
                    curCombo.FlatStyle = FlatStyle.System;

                    // The combo is widened to fit its longest enum name plus 30 pixels of margin
                    // for the drop-down button.
                    Graphics gfx = Graphics.FromHwnd(curCombo.Handle);
                    int maxTextLen = 0;

                    foreach (XmlElement curEnum in enumList)
                    {
                        string curEnumName = curEnum.Attributes["name"].Value;
                        curCombo.Items.Add(curEnumName);
                        if (val == curEnum.Attributes["value"].Value)
                        {
                            curCombo.Text = curEnumName;
                        }

                        maxTextLen = (int)gfx.MeasureString(curEnumName, curCombo.Font).Width + 30;
                        if (maxTextLen > curCombo.Width)
                        {
                            curCombo.Width = maxTextLen;
                        }
                    }

                    curCombo.SelectedValueChanged += new EventHandler(this.ctrlCombo_SelectedValueChanged);

                    ctrl = curCombo;
                    sucessFlag = true;
                }
                else
                {
                    MessageBox.Show("Unknown data type: " + type);
                    sucessFlag = false;
                }

                // If successfully created the control, set up the control associated with the data node
                if (sucessFlag)
                {
                    // Every value control carries its XML element in Tag. Edit handlers read and
                    // write the data through it.
                    ctrl.Tag = node;
                    ctrl.LostFocus += new EventHandler(this.ctrl_LostFocus);
                    tNode.Tag = ctrl;

                    // UI is readonly if H/W version doesnt match or if parameter is readonly
                    if (node.HasAttribute("readonly") && node.Attributes["readonly"].Value == "true")
                    {
                        // A readonly attribute on the element disables the control even when the
                        // whole interface is editable.
                        readOnly = true;
                    }

                    if (readOnly)
                    {
                        ctrl.Enabled = false;
                        if (showDB)
                        {
                            ((TextBoxLinkToDerivedTextBox)ctrl).textBox2.Enabled = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException(ex.Message + "\r\n" + ex.StackTrace);
            }

            return sucessFlag;
        }
        #endregion
        #region Node Scroll position

        /// <summary>
        /// Get the Node scroll position.
        /// </summary>
        /// <param name="treeView">Tree view which contains the nodes.</param>
        /// <returns>Node scroll position.</returns>
        private Point GetTreeViewScrollPos(TreeView treeView)
        {
            // Bar 0 is horizontal and bar 1 vertical, matching SB_HORZ and SB_VERT.
            return new Point(
                GetScrollPos((int)treeView.Handle, 0), GetScrollPos((int)treeView.Handle, 1));
        }

        /// <summary>
        /// Set the Node scroll position.
        /// </summary>
        /// <param name="treeView">Tree view which contains the nodes to be scrolled.</param>
        /// <param name="scrollPosition">Scroll position to be set</param>
        private void SetTreeViewScrollPos(TreeView treeView, Point scrollPosition)
        {
            SetScrollPos(treeView.Handle, 0, scrollPosition.X, true);
            SetScrollPos(treeView.Handle, 1, scrollPosition.Y, true);
        }

        #endregion

        #region Tree view Expand and collapse event handler

        /// <summary>
        ///  Event handler for collapse, to track the manual collapsed Nodes, keep the collapsed status after tree view update.
        /// </summary>
        /// <param name="sender">Sender obeject which will be the tree view.</param>
        /// <param name="e">Event arrguments.</param>
        private void dataTreeView_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            // add the codes below to  Retain tree node states
            string str = e.Node.FullPath;
            if (!m_collapsedNodes.Contains(str))
            {
                m_collapsedNodes.Add(str);
            }

            if (m_expandedNodes.Contains(str))
            {
                m_expandedNodes.Remove(str);
            }

            this.timerRepose_Tick(null, null);
        }

        /// <summary>
        ///  Event handler for Expand, to track the manual expanded Nodes, keep the expanded status after tree view update.
        /// </summary>
        /// <param name="sender">Sender object which will be the tree view.</param>
        /// <param name="e">Event arrguments.</param>
        private void dataTreeView_AfterExpand(object sender, TreeViewEventArgs e)
        {
            // add the codes below to  Retain tree node states
            string str = e.Node.FullPath;

            if (m_collapsedNodes.Contains(str))
            {
                m_collapsedNodes.Remove(str);
            }

            if (!m_expandedNodes.Contains(str))
            {
                m_expandedNodes.Add(str);
            }

            this.timerRepose_Tick(null, null);
        }

        #endregion
        #region User Action Events

        /// <summary>
        /// Event handler for CheckBox's Change events.
        /// </summary>
        /// <param name="sender">Sender object, which will be the Check box.</param>
        /// <param name="e">Event argumuent.</param>
        private void ctrlChk_CheckedChanged(object sender, EventArgs e)
        {
            this.controlUpdated = false;
            this.curControlObj = sender;

            // See whether control is a checkbox (the text is changed in the position above)
            // write the value in the custom boolean values restored in 'boolean' attribute
            if (((CheckBox)sender).Tag != null)
            {
                XmlElement checkBoxNode = (XmlElement)((CheckBox)sender).Tag;
                if (checkBoxNode.HasAttribute("boolean"))
                {
                    string[] values = checkBoxNode.Attributes["boolean"].Value.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    string curBoolValue = values[0];
                    if (((CheckBox)sender).Checked)
                    {
                        curBoolValue = values[1];
                    }

                    ((CheckBox)sender).Text = curBoolValue;

                    this.HandleSpecialCaseForEnableAndMode(checkBoxNode, curBoolValue);
                }
            }
        }

        /// <summary>
        /// Event handler for ctrlText's(textboxes) text value changed going from one to another.
        /// </summary>
        /// <param name="sender">Sender object, which will be a textbox.</param>
        /// <param name="e">Event Argument.</param>
        private void ctrlText_TextChanged(object sender, EventArgs e)
        {
            this.controlUpdated = false;
            this.curControlObj = sender;
        }

        /// <summary>
        /// Event handler for ctrlText's(derviedtextbox) text value changed going from one to another.
        /// </summary>
        /// <param name="sender">Sender object, which will be a linked textbox without limit.</param>
        /// <param name="e">Event Argument.</param>
        private void ctrlText_derivedText_TextChanged(object sender, EventArgs e)
        {
            this.controlDerivedUpdated = false;
            this.curControlObj = sender;
        }

        /// <summary>
        /// Event raised when Combo box gets selection changed.
        /// </summary>
        /// <param name="sender">Sender Object is the combo box.</param>
        /// <param name="e">Event arguements.</param>
        public void ctrlCombo_SelectedValueChanged(object sender, EventArgs e)
        {
            if (((Control)sender).Tag != null)
            {
                XmlElement curXmlNode = (XmlElement)((Control)sender).Tag;

                if (curXmlNode.HasAttribute("name"))
                {
                    // If the ComboBox is "preset_id"/"num_bands" and we are combo the preset to "custom"
                    switch (curXmlNode.Attributes["name"].Value)
                    {
                        // A preset change goes straight through UpdateAControl, which reshapes the
                        // bands for the new preset.
                        case "preset_id":
                            // From Not Expanded to Expanded.
                            this.UpdateAControl(sender);
                            break;
                        case "num_bands":

                            // preset_id is looked up as a sibling of num_bands under the same
                            // parent. It must exist there with a decimal value, or the conversion
                            // below throws.
                            PresetID curPresetID = PresetID.UNKNOWN;
                            XmlNode curPresinfoXml = curXmlNode.ParentNode.SelectSingleNode(
                                    ConverterUtils.GetXmlPath(
                                    "CONFIG_ELEMENT",
                                    "name",
                                    "preset_id"));

                            curPresetID = (PresetID)Convert.ToInt32(curPresinfoXml.Attributes["value"].Value);
                            if (curPresetID == PresetID.CUSTOM_OBVIRO_EQ)
                            {
                                int numBands = ConverterUtils.ConvertStringToI32(((ComboBox)sender).Text);

                                if (numBands == 0)
                                {
                                    m_ErrorProvider.SetError((ComboBox)
                                        sender, "For Custom OBVIRO Equalizer, number of bands should between 1 to 12");
                                    // The error count is set to exactly 1 rather than incremented.
                                    // This count drives m_allDataValid, and a valid band count
                                    // resets it to 0 further down.
                                    this.errorCounter = 1;
                                    this.m_allDataValid = false;
                                    // An invalid band count also marks the view as unmodified.
                                    // That status is only reported when the data is valid anyway.
                                    this._dataIsModified = false;
                                }
                                else
                                {
                                    this.errorCounter = 0;
                                    m_ErrorProvider.SetError((ComboBox)sender, "");
                                    this.UpdateAControl(sender);
                                    this.m_allDataValid = true;
                                    this._dataIsModified = true;
                                }
                            }
                            else if (curPresetID == PresetID.CUSTOM_OPENSL_EQ)
                            {
                                int numBands = ConverterUtils.ConvertStringToI32(((ComboBox)sender).Text);

                                if (numBands != 5)
                                {
                                    m_ErrorProvider.SetError((ComboBox)sender, "For Custom OpenSL Equalizer, number of bands should be 5 only");
                                    this.errorCounter = 1;
                                    this.m_allDataValid = false;
                                    this._dataIsModified = false;
                                }
                                else
                                {
                                    // On the first valid choice after an error, only the error is
                                    // cleared and the value is not applied. The value is applied
                                    // when no error is pending.
                                    if (this.errorCounter != 0)
                                    {
                                        this.errorCounter = 0;
                                        m_ErrorProvider.SetError((ComboBox)sender, "");
                                    }
                                    else
                                    {
                                        this.UpdateAControl(sender);
                                    }

                                    this.m_allDataValid = true;
                                    this._dataIsModified = true;
                                }
                            }
                            else
                            {
                                int numBands = ConverterUtils.ConvertStringToI32(((ComboBox)sender).Text);

                                if (numBands != 0)
                                {
                                    m_ErrorProvider.SetError((ComboBox)sender, "For Custom OpenSL Equalizer, number of bands should be 0 only");
                                    this.errorCounter = 1;
                                    this.m_allDataValid = false;
                                    this._dataIsModified = false;
                                }
                                else
                                {
                                    if (this.errorCounter != 0)
                                    {
                                        this.errorCounter = 0;
                                        m_ErrorProvider.SetError((ComboBox)sender, "");
                                    }
                                    else
                                    {
                                        this.UpdateAControl(sender);
                                    }

                                    this.m_allDataValid = true;
                                    this._dataIsModified = true;
                                }
                            }

                            break;
                        case "filter_type":
                            // From Not Expanded to Expanded.
                            this.UpdateAControl(sender);
                            this.m_allDataValid = true;
                            this._dataIsModified = true;
                            break;
                    }
                }
                else
                {
                    // Combos with no name attribute are applied later, when they lose focus.
                    this.controlUpdated = false;
                    this.curControlObj = sender;
                }
            }
        }

        /// <summary>
        /// Event handler to update the GUI to reflect internal database. This event will get fired 
        /// when there is any change in the number of bands.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event Argument.</param>
        private void ctrl_LostFocus(object sender, EventArgs e)
        {
            if (!this.controlUpdated)
            {
                this.UpdateAControl(sender);
            }
        }

        /// <summary>
        /// Event handler to update the GUI to reflect internal database. This event will get fired  
        /// on the Derived textboxes (LP/HP frequency textbox).
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event Argument.</param>
        private void ctrlText_derivedText_LostFocus(object sender, EventArgs e)
        {
            if (!this.controlDerivedUpdated)
            {
                this.UpdateADerivedControl(sender);
            }
        }

        /// <summary>
        /// Enter key press handler for textbox
        /// </summary>
        /// <param name="sender">Sender object which will be a textbox.</param>
        /// <param name="e">Event Argument.</param>
        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                if (!this.controlUpdated)
                {
                    this.UpdateAControl(sender);
                }
            }
            else if (e.KeyCode == Keys.F1)
            {
                // Use the Active Help instead.
                this.txtHelpRequested(sender);
            }
        }

        /// <summary>
        /// Help request handler for the value controls.
        /// </summary>
        /// <param name="sender">Control for which help is requested.</param>
        private void txtHelpRequested(object sender)
        {
            try
            {
                if (((Control)sender).Tag != null)
                {
                    XmlElement curXmlNode = (XmlElement)(((Control)sender).Tag);
                    string curNodename = curXmlNode.Attributes["name"].Value;
                }

                if (sender.GetType() == typeof(CheckBox))
                {
                }
                else if (sender.GetType() == typeof(TextBox) || sender.GetType() == typeof(TextBoxLinkToDerivedTextBox))
                {                    
                    TextBox txtBox = (TextBox)sender;
                    XmlElement curXmlNode = (XmlElement)(txtBox.Tag);
                    string nodeType = curXmlNode.Attributes["type"].Value;
                }
            }
            catch (Exception ex)
            {
                _logger.Log(
                    LogMsgTypes.Error, 
                    LOG_TAG, 
                    "Exception in txtHelpRequested()" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Event handler to update the GUI to reflect internal database. This event will get fired  
        /// on the Derived textboxes (LP/HP frequency textbox) when the Enter key is pressed.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event Argument.</param>
        private void txt_derivedText_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                if (!this.controlDerivedUpdated)
                {
                    this.UpdateADerivedControl(sender);
                }
            }
        }

        /// <summary>
        /// Event handler to update the GUI to reflect internal database.         
        /// </summary>
        /// <param name="sender">Sender object.</param>
        public void UpdateAControl(object sender)
        {
            // Marks the edit as handled first, so that a LostFocus or Enter arriving during this
            // update does not apply it twice.
            this.controlUpdated = true;
            if (this.preInstance != null)
            {
                this.preInstance.RemoveAll();
                this.preInstance = null;
            }

            // The first edit since the last validation captures the baseline that
            // GetXmlForAudPoplessEQ may later restore.
            if (this.initialNode == null)
            {
                this.initialNode = this.m_curDataNodeXml.Clone();
            }

            // Snapshot of the whole data tree, used to roll back if updating the tree fails below.
            this.preInstance = (XmlElement)this.m_curDataNodeXml.Clone();

            string oldValue = "";
            bool flagError = false;
            bool flagFromGeneralTowards = false;
            bool flagNodeChanged = false;
            string finalValue = "";
            string realValue = ""; // Input has run through format checks and is fully converted string
            try
            {
                // Get the last record value
                if (((Control)sender).Tag != null)
                {
                    XmlElement tempNode1 = (XmlElement)(((Control)sender).Tag);
                    oldValue = tempNode1.Attributes["value"].Value;
                }

                // Get the new value
                if (sender.GetType() == typeof(CheckBox))
                {
                    // Enforce special boolean types
                    XmlElement tempNode2 = (XmlElement)(((Control)sender).Tag);

                    if (tempNode2.HasAttribute("boolean"))
                    {
                        string[] values = tempNode2.Attributes["boolean"].Value.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                        finalValue = ((CheckBox)sender).Checked ? values[1] : values[0];
                    }
                    else
                    {
                        finalValue = ((CheckBox)sender).Checked ? "1" : "0";
                    }

                    if (oldValue != finalValue)
                    {
                        flagNodeChanged = true;
                    }
                }
                else if (sender.GetType() == typeof(TextBox) || sender.GetType() == typeof(TextBoxLinkToDerivedTextBox))
                {
                    // Now verify there are correct base enumerations within the range limits
                    TextBox txtBox = (TextBox)sender;
                    string type = ((XmlElement)(txtBox.Tag)).Attributes["type"].Value;
                    string min = "";
                    if (((XmlElement)(txtBox.Tag)).HasAttribute("min"))
                    {
                        min = ((XmlElement)(txtBox.Tag)).Attributes["min"].Value;
                    }

                    string max = "";
                    if (((XmlElement)(txtBox.Tag)).HasAttribute("max"))
                    {
                        max = ((XmlElement)(txtBox.Tag)).Attributes["max"].Value;
                    }

                    finalValue = txtBox.Text;
                    // CheckBaseTypeValue returns false when the value differs from oldValue, and
                    // fills realValue with the converted form. It throws when the value is out of
                    // range or malformed, which is handled in the catch below.
                    if (!obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView.Utility.Utils.CheckBaseTypeValue(type, finalValue, ref realValue, oldValue, min, max))
                    {
                        // Data is fully converted to hex string that will work with interface.
                        flagNodeChanged = true;
                    }

                    // A valid entry clears this control's earlier error and reduces the shared
                    // error count. All data counts as valid again only when the count reaches
                    // zero.
                    if (m_ErrorProvider.GetError(txtBox) != "")
                    {
                        this.errorCounter--;
                        m_ErrorProvider.SetError(txtBox, "");

                        if (this.errorCounter <= 0)
                        {
                            this.m_allDataValid = true;
                        }
                    }
                }
                else if (sender.GetType() == typeof(ComboBox))
                {
                    finalValue = ((Control)sender).Text;
                    if (oldValue != finalValue)
                    {
                        flagNodeChanged = true;

                        XmlElement tempNode3 = (XmlElement)(((Control)sender).Tag);

                        // get real values of the dropdown box from enums
                        string searchString = "ENUM[@name='" + tempNode3.Attributes["type"].Value + "']";
                        XmlElement enumList = (XmlElement)this.enums.SelectSingleNode(searchString);
                        // The combo shows enum names, but the XML stores the enum value, so the
                        // chosen name is mapped back through the ENUM list.
                        finalValue = enumList.SelectSingleNode("ENUM_ELEMENT[@name='" + finalValue + "']").Attributes["value"].Value;
                        realValue = finalValue;

                        // If we select a check box to change the name of the box
                        if (tempNode3.HasAttribute("name"))
                        {
                            switch (tempNode3.Attributes["name"].Value)
                            {
                                case "preset_id":
                                case "num_bands":
                                    // The new value is written before UpdateNumOfBands so that the
                                    // preset logic reads the new preset, not the old one.
                                    tempNode3.SetAttribute("value", finalValue);
                                    this.UpdateNumOfBands(tempNode3);
                                    // A preset or band-count change alters the structure, so the
                                    // whole tree is rebuilt, not just this control.
                                    flagFromGeneralTowards = true;
                                    break;

                                default:
                                    // Nothing need to be done here.
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Each control adds to errorCounter only once. A control that already shows an
                // error just gets its message replaced.
                if (this.m_ErrorProvider.GetError((Control)sender) == "")
                {
                    this.errorCounter++;
                    if (this.errorCounter > 0)
                    {
                        this.m_allDataValid = false;
                    }
                }

                if (sender.GetType() == typeof(CheckBox))
                {
                    m_ErrorProvider.SetError((CheckBox)sender, ex.Message);
                }
                else if (sender.GetType() == typeof(ComboBox))
                {
                    m_ErrorProvider.SetError((ComboBox)sender, ex.Message);
                }
                else if (sender.GetType() == typeof(TextBox) || sender.GetType() == typeof(TextBoxLinkToDerivedTextBox))
                {
                    m_ErrorProvider.SetError((TextBox)sender, ex.Message);
                }

                flagError = true;
                flagNodeChanged = true;
                // On an input error, the XML keeps its old value and the control keeps the invalid
                // text with an error mark.
                return;
            }

            // Update the data tree
            try
            {
                // If there is any difference with the old input node value, update the data tree
                if (flagNodeChanged && ((Control)sender).Tag != null)
                {
                    XmlNode tempNode4 = (XmlNode)(((Control)sender).Tag);
                    ((XmlElement)tempNode4).SetAttribute("value", finalValue);

                    if (((XmlNode)((Control)sender).Tag).HasChildNodes)
                    {
                        // A node with children is a sequence length, such as num_bands. Its
                        // children are regrown to the new count (realValue) before band_index is
                        // renumbered.
                        obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView.Utility.Utils.XmlInstancePro.UpdataSequenceNodesBasedOnSeqLenNode(realValue, tempNode4);
                        flagFromGeneralTowards = true;
                        if (tempNode4.Attributes["name"].Value == "num_bands")
                        {
                            XmlNode bandEqParamsParentNode = tempNode4.ParentNode;
                            XmlNode bandEqParams = bandEqParamsParentNode.SelectSingleNode("CONFIG_ELEMENT_SEQUENCE");
                            this.UpdateBandIndexValue(bandEqParams);
                        }
                    }

                    // If there is an interface data is updated, update the data tree content
                    if (flagFromGeneralTowards)
                    {
                        this.UpdateGenericView(false);
                    }

                    if (!flagError)
                    {
                        this._dataIsModified = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // If failed to update, rollback to the previous value
                MessageBox.Show("Failed to update this item: " + ((Control)sender).Name + "\r\n" + ex.Message, "Error!");
                this._logger.Log(LogMsgTypes.Error, LOG_TAG, ex.Message + "\r\n" + ex.StackTrace);

                // Rollback: the current tree is emptied and replaced by the snapshot taken before
                // the edit, then redrawn with fresh controls.
                this.m_curDataNodeXml.RemoveAll();
                this.m_curDataNodeXml = (XmlElement)this.preInstance.Clone();
                this.UpdateGenericView(true);
            }
            finally
            {
                if (this.preInstance != null)
                {
                    this.preInstance = null;
                }
            }
        }

        /// <summary>
        /// When the preset ID is updated, update the mumber of bands correspondingly.
        /// </summary>
        /// <param name="presetIDNode">Xml node holding preset id.</param>
        private void UpdateNumOfBands(XmlElement presetIDNode)
        {
            try
            {
                // find config info node
                XmlNode ObviroEQConfNode = null;
                if (presetIDNode.ParentNode != null)
                {
                    ObviroEQConfNode = presetIDNode.ParentNode;
                }

                // find interface node
                XmlNode interfaceNode = null;
                // Expects presetIDNode to sit inside a config node that in turn sits in an
                // interface. The preset rules are re-applied from the grandparent.
                if (ObviroEQConfNode.ParentNode != null)
                {
                    interfaceNode = ObviroEQConfNode.ParentNode;
                }

                // re-apply xml interface
                if (interfaceNode != null)
                {
                    this.m_curDataNodeXml = this.GetXmlForAudPoplessEQ(interfaceNode);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\n" + ex.StackTrace);
            }
        }
        
        /// <summary>
        /// Band equalization struct spec update's "index" spec in xml file to "band_index" XML attribute in hex
        /// </summary>
        /// <param name="bandEqParamsNode">
        /// Input node to be updated with 
        /// </param>
        private void UpdateBandIndexValue(XmlNode bandEqParamsNode)
        { 
            foreach (XmlNode child in bandEqParamsNode)
            {
                if (child.Name == "STRUCT")
                {
                    XmlElement bandIndex = (XmlElement)child.SelectSingleNode(
                                     ConverterUtils.GetXmlPath(
                                     "STRUCT_ELEMENT",
                                     "name",
                                     "band_index"));

                    if (bandIndex != null)
                    {
                        // band_index is copied from each STRUCT's "index" attribute, which the
                        // sequence regrowth is expected to set.
                        bandIndex.SetAttribute("value", child.Attributes["index"].Value);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Called when the derived control needs updating explicitly to update the curve
        /// In linear-dB control, in some cases, the physical stored value is "out of normal range". 
        /// The ENS (or underlying data structure) makes a binary test e.g. "if(NORMAL RANGE) value % or dB; else
        /// Internal error N". Therefore we need to remain Internal Error N unless this (derived) textbox is changed.
        /// </summary>
        /// <param name="derivedSender">The derived dB textbox.</param>
        private void UpdateADerivedControl(object derivedSender)
        {
            this.controlDerivedUpdated = true;

            try
            {
                object linkTextBoxes = null;
                XmlElement tempNode1 = null;
                if (derivedSender.GetType() == typeof(TextBox))
                {
                    object t;
                    if ((t = ((Control)derivedSender).Tag) != null)
                    {
                        linkTextBoxes = t;
                        if (linkTextBoxes.GetType() == typeof(TextBoxLinkToDerivedTextBox))
                        {
                            XmlElement t2;
                            if ((t2 = (XmlElement)((TextBoxLinkToDerivedTextBox)linkTextBoxes).Tag) != null)
                            {
                                tempNode1 = t2;
                                if (tempNode1.HasAttribute("showDB"))
                                {
                                    // showDB has the form "N" followed by the number of decimals,
                                    // e.g. "N3" gives 3. A value without a number after the first
                                    // character makes int.Parse throw, which the outer catch
                                    // reports as invalid data.
                                    int showDBDecimals = 13;

                                    // get the linear value and cache - if anything goes wrong trying to convert
                                    // the dersived value then we need to revert back to the linear value/error string
                                    string linearValue = tempNode1.Attributes["value"].Value;

                                    string showDBAttr = tempNode1.Attributes["showDB"].Value;
                                    showDBDecimals = int.Parse(showDBAttr.Substring(1));
                                    TextBox txtBox = (TextBox)linkTextBoxes;
                                    string type = ((XmlElement)(txtBox.Tag)).Attributes["type"].Value;
                                    string min = "";
                                    if (((XmlElement)(txtBox.Tag)).HasAttribute("min"))
                                    {
                                        min = ((XmlElement)(txtBox.Tag)).Attributes["min"].Value;
                                    }

                                    string max = "";
                                    if (((XmlElement)(txtBox.Tag)).HasAttribute("max"))
                                    {
                                        max = ((XmlElement)(txtBox.Tag)).Attributes["max"].Value;
                                    }

                                    string derivedUnitFinalValue = ((TextBox)derivedSender).Text;

                                    // Convert dB value back to linear
                                    try
                                    {
                                        string linear = obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView.Utility.Utils.GetStringLinearValueFromdBValue(type, showDBDecimals, derivedUnitFinalValue);

                                        // Check the range
                                        string realValue = "";
                                        if (!obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView.Utility.Utils.CheckBaseTypeValue(type, linear, ref realValue, linearValue, min, max))
                                        {
                                            // Data is fully converted to hex string that will work with interface.
                                            ((TextBox)linkTextBoxes).Text = linear;
                                            UpdateAControl(linkTextBoxes);
                                            return;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        // Build the valid range in dB for the error message
                                        string debugInfoDB1 = "";
                                        string debugInfoDB2 = "";
                                        string debugInfoErrStr = "";
                                        try
                                        {
                                            debugInfoDB1 = obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView.Utility.Utils.GetStringdBValueFromLinearValue(type, showDBDecimals, min);
                                            debugInfoDB2 = obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView.Utility.Utils.GetStringdBValueFromLinearValue(type, showDBDecimals, max);

                                            // The error message shows the allowed range in dB. For
                                            // signed types with a negative minimum, the raw
                                            // all-ones pattern (0xFFFF or 0xFFFFFFFF) is converted
                                            // as the upper end of the negative range.
                                            if (showDBDecimals == 0)
                                            {
                                                debugInfoErrStr = "Range[" + debugInfoDB1 + " dB, " + debugInfoDB2 + " dB]";
                                            }
                                            else
                                            {
                                                switch (type)
                                                {
                                                    case "uint16":
                                                    case "uint32":
                                                    case "uint":
                                                        {
                                                            debugInfoErrStr = "Range[" + debugInfoDB1 + " dB, " + debugInfoDB2 + " dB]";
                                                            break;
                                                        }

                                                    case "int16":
                                                        {
                                                            short min16 = ConverterUtils.ConvertStringToI16(min);
                                                            short max16 = ConverterUtils.ConvertStringToI16(max);

                                                            // int16 cases: an all-negative range, a range from
                                                            // negative up to 0, a range crossing zero (two dB
                                                            // spans), and a non-negative range.
                                                            if (max16 < 0)
                                                            {
                                                                debugInfoErrStr = "Range[" + debugInfoDB1 + " dB, " + debugInfoDB2 + " dB]";
                                                            }
                                                            else if (min16 < 0 && max16 == 0)
                                                            {
                                                                string sxFFFF = obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView.Utility.Utils.GetStringdBValueFromLinearValue(type, showDBDecimals, "0xFFFF");
                                                                debugInfoErrStr = "Range[" + debugInfoDB1 + " dB, " + sxFFFF + " dB]";
                                                            }
                                                            else if (min16 < 0 && max16 > 0)
                                                            {
                                                                string sxFFFF = obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView.Utility.Utils.GetStringdBValueFromLinearValue(type, showDBDecimals, "0xFFFF");
                                                                debugInfoErrStr = "Range[" + debugInfoDB1 + " dB, " + sxFFFF + " dB] or [-infinity dB, " + debugInfoDB2 + " dB]";
                                                            }
                                                            else if (min16 >= 0)
                                                            {
                                                                debugInfoErrStr = "Range[" + debugInfoDB1 + " dB, " + debugInfoDB2 + " dB]";
                                                            }

                                                            break;
                                                        }

                                                    case "int32":
                                                    case "int":
                                                        {
                                                            int min32 = ConverterUtils.ConvertStringToI32(min);
                                                            int max32 = ConverterUtils.ConvertStringToI32(max);

                                                            if (max32 < 0)
                                                            {
                                                                debugInfoErrStr = "Range[" + debugInfoDB1 + " dB, " + debugInfoDB2 + " dB]";
                                                            }
                                                            else if (min32 < 0 && max32 == 0)
                                                            {
                                                                string sxFFFFFFFF = obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView.Utility.Utils.GetStringdBValueFromLinearValue(type, showDBDecimals, "0xFFFFFFFF");
                                                                debugInfoErrStr = "Range[" + debugInfoDB1 + " dB, " + sxFFFFFFFF + " dB]";
                                                            }
                                                            else if (min32 < 0 && max32 > 0)
                                                            {
                                                                string sxFFFFFFFF = obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView.Utility.Utils.GetStringdBValueFromLinearValue(type, showDBDecimals, "0xFFFFFFFF");
                                                                debugInfoErrStr = "Range[" + debugInfoDB1 + " dB, " + sxFFFFFFFF + " dB] and [-infinity dB, " + debugInfoDB2 + " dB]";
                                                            }
                                                            else if (min32 >= 0)
                                                            {
                                                                debugInfoErrStr = "Range[" + debugInfoDB1 + " dB, " + debugInfoDB2 + " dB]";
                                                            }

                                                            break;
                                                        }

                                                    default:
                                                        {
                                                            // keep debugInfoErrStr = ""
                                                            break;
                                                        }
                                                }
                                            }

                                            MessageBox.Show("Invalid data, range should be " + debugInfoErrStr);
                                            ((TextBox)derivedSender).Text = "";
                                        }
                                        catch (Exception)
                                        {
                                            MessageBox.Show("Invalid data");
                                            ((TextBox)derivedSender).Text = "";
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Invalid data");
                ((TextBox)derivedSender).Text = "";
            }
        }

        #endregion
        #region Copy and Paste News.

        /// <summary>
        /// Event handler for Right Click Menu Item, Paste Menu Item Click.
        /// </summary>
        /// <param name="sender">Sender object, which will be the Paste Menu Item.</param>
        /// <param name="e">Event Argument.</param>
        private void PasteEntireMenuItem_Click(object sender, EventArgs e)
        {
            this.DoPaste();
        }

        /// <summary>
        /// Event handler for Right Click Menu item, Copy Menu Item Click.
        /// </summary>
        /// <param name="sender">Sender object, which will be the Copy Menu Item.</param>
        /// <param name="e">Event Argument.</param>
        private void copyToolMenuItem_Click(object sender, EventArgs e)
        {
            this.DoCopy();
        }

        /// <summary>
        /// Valdidate and update the XMl instance, if fail to updsate the value these are reset by the user.
        /// </summary>
        /// <param name="curXmlNode">Current Xml element.</param>
        /// <param name="msg">Message.</param>
        /// <returns>True if updates are a success, else false.</returns>
        public bool ValidateUpdatedInstance(XmlElement curXmlNode, ref string msg)
        {
            bool retVal = true;

            foreach (XmlNode curVarXmlNode in curXmlNode)
            {
                if (((XmlElement)curVarXmlNode).HasAttribute("I_id"))
                {
                    if (curVarXmlNode.Attributes["I_id"].Value == "0x000108BC")
                    {
                        // presetIDNode
                        XmlElement presetIDNode = (XmlElement)curVarXmlNode.SelectSingleNode(
                                ConverterUtils.GetXmlPath(
                                "CONFIG_ELEMENT",
                                "name",
                                "preset_id"));

                        // numBands
                        XmlElement numBandsNode = (XmlElement)curVarXmlNode.SelectSingleNode(
                                ConverterUtils.GetXmlPath(
                                "CONFIG_ELEMENT",
                                "name",
                                "num_bands"));

                        // bandEqParams
                        XmlElement bandEqParamsNode = (XmlElement)curVarXmlNode.SelectSingleNode(
                                ConverterUtils.GetXmlPath(
                                "CONFIG_ELEMENT_SEQUENCE",
                                "name",
                                "bandEqParams"));

                        if (presetIDNode != null
                            && bandEqParamsNode != null
                            && numBandsNode != null
                            && presetIDNode.HasAttribute("value"))
                        {
                            PresetID curPresetID = (PresetID)Convert.ToInt32(presetIDNode.Attributes["value"].Value);
                            switch (curPresetID)
                            {
                                case PresetID.CUSTOM_OBVIRO_EQ:
                                    {
                                        int numBands = ConverterUtils.ConvertStringToI32(numBandsNode.Attributes["value"].Value);
                                        // A special message valudation
                                        if (numBands == 0)
                                        {
                                            msg = "Invalid value for number bands ("
                                                  + numBands
                                                  + ") for the selected Preset ID ("
                                                  + curPresetID.ToString()
                                                  + ")";
                                            retVal = false;
                                        }
                                        else
                                        {
                                            // Validate number of bands is correct
                                            int sequenceStructCount = 0;
                                            foreach (XmlNode child in bandEqParamsNode)
                                            {
                                                if (child.Name == "STRUCT")
                                                {
                                                    sequenceStructCount++;
                                                }
                                            }

                                            if (numBands != sequenceStructCount)
                                            {
                                                msg = "Specified number bands and generated bands are not matching";
                                                retVal = false;
                                            }
                                            else
                                            {
                                                // A valid custom preset shows its bands, and a valid
                                                // fixed preset (the default case) hides them,
                                                // matching GetXmlForAudPoplessEQ.
                                                if (bandEqParamsNode.HasAttribute("hide")
                                                    && (bandEqParamsNode.Attributes["hide"].Value == "true"))
                                                {
                                                    bandEqParamsNode.SetAttribute("hide", "false");
                                                }
                                            }
                                        }

                                        break;
                                    }

                                case PresetID.CUSTOM_OPENSL_EQ:
                                    {
                                        int numBands = ConverterUtils.ConvertStringToI32(numBandsNode.Attributes["value"].Value);

                                        // A special message valudation
                                        if (numBands != 5)
                                        {
                                            msg = "Invalid value for number bands ("
                                                  + numBands
                                                  + ") for the selected Preset ID ("
                                                  + curPresetID.ToString()
                                                  + ")";
                                            retVal = false;
                                        }
                                        else
                                        {
                                            // Validate number of bands is correct
                                            int sequenceStructCount = 0;
                                            foreach (XmlNode child in bandEqParamsNode)
                                            {
                                                if (child.Name == "STRUCT")
                                                {
                                                    sequenceStructCount++;
                                                }
                                            }

                                            if (numBands != sequenceStructCount)
                                            {
                                                msg = "Specified number bands and generated bands are not matching";
                                                retVal = false;
                                            }
                                            else
                                            {
                                                if (bandEqParamsNode.HasAttribute("hide")
                                                    && (bandEqParamsNode.Attributes["hide"].Value == "true"))
                                                {
                                                    bandEqParamsNode.SetAttribute("hide", "false");
                                                }
                                            }
                                        }

                                        break;
                                    }

                                default:
                                    {
                                        int numBands = ConverterUtils.ConvertStringToI32(numBandsNode.Attributes["value"].Value);

                                        // A special message valudation
                                        if (numBands != 0)
                                        {
                                            msg = "Invalid value for number bands ("
                                                  + numBands
                                                  + ") for the selected Preset ID ("
                                                  + curPresetID.ToString()
                                                  + ")";
                                            retVal = false;
                                        }
                                        else
                                        {
                                            // Validate number of bands is correct
                                            int sequenceStructCount = 0;
                                            numBands = 0;
                                            foreach (XmlNode child in bandEqParamsNode)
                                            {
                                                if (child.Name == "STRUCT")
                                                {
                                                    sequenceStructCount++;
                                                }
                                            }

                                            if (numBands != sequenceStructCount)
                                            {
                                                msg = "Specified number bands and generated bands are not matching";
                                                retVal = false;
                                            }
                                            else
                                            {
                                                if (bandEqParamsNode.HasAttribute("hide")
                                                    && (bandEqParamsNode.Attributes["hide"].Value == "false"))
                                                {
                                                    bandEqParamsNode.SetAttribute("hide", "true");
                                                }
                                            }
                                        }

                                        break;
                                    }
                            }
                        }
                    }
                }
            }

            // After a failed check, the preset rules are re-applied from the parent (or from the
            // node itself when it has none), which rebuilds the bands to fit the current preset.
            if (!retVal)
            {
                // Clear the modification
                this.m_curDataNodeXml = this.GetXmlForAudPoplessEQ(curXmlNode.ParentNode ?? curXmlNode);
            }

            return retVal;
        }

        /// <summary>
        /// Do paste for the current closed copy and paste help menu item
        /// </summary>
        private void DoPaste()
        {
            // Data marked multiChannel refuses any paste.
            if (this.m_curDataNodeXml.HasAttribute("multiChannel"))
            {
                System.Windows.Forms.MessageBox.Show("This MultiChannel moudle data cannot be pasted.", "Warnning");
                return;
            }
            // Snapshot taken before pasting, restored if the paste fails or throws.
            this.preInstance = (XmlElement)this.m_curDataNodeXml.Clone();
            try
            {
                string msg = "";
                TreeNode curTreeNode = this.treeViewBasic.SelectedNode;
                // Requires the selected tree node's Tag to be a control whose own Tag is the XML
                // element, which is how CreateTipsCtrl and CreateElementNode set them up. Any
                // other selection throws and triggers the rollback.
                XmlElement curXmlInstance = (XmlElement)((Control)curTreeNode.Tag).Tag;
                if (this.m_clipBoardMngr.DoPaste(curXmlInstance, ref msg))
                {
                    // validate the updated xml instance
                    this.ValidateUpdatedInstance(curXmlInstance, ref msg);

                    // Controls are disposed because the pasted XML can change the set of nodes.
                    this.UpdateGenericView(true);

                    // Retain the Node expansion state after the paste
                    this.RetainNodeState();

                    this._dataIsModified = true;

                    if (msg != "")
                    {
                        MessageBox.Show(string.Format("{0}{1}{2}", "Not all data in clipboard are pasted.", "\r\n", msg));
                    }
                }
                else
                {
                    this.m_curDataNodeXml.RemoveAll();
                    this.m_curDataNodeXml = (XmlElement)this.preInstance.Clone();
                    this.UpdateGenericView(true);

                    // Retain the Node expansion state after the paste
                    this.RetainNodeState();
                    this._logger.Log(LogMsgTypes.Error, LOG_TAG, "No data is pasted! Please check the log file for details.");
                    this._logger.Log(LogMsgTypes.Error, LOG_TAG, msg, this._logger.MainLogControlId);
                }
            }
            catch (Exception ex)
            {
                this.m_curDataNodeXml.RemoveAll();
                this.m_curDataNodeXml = (XmlElement)this.preInstance.Clone();
                this.UpdateGenericView(true);

                // Retain the Node expansion state after the paste
                this.RetainNodeState();
                this._logger.Log(LogMsgTypes.Error, LOG_TAG, "Failed to paste data!", this._logger.MainLogControlId);
                this._logger.Log(LogMsgTypes.Error, LOG_TAG, ex.Message + "\r\n" + ex.StackTrace);
            }
            finally
            {
                if (this.preInstance != null)
                {
                    this.preInstance = null;
                }

                // In the finally block, this line also runs after the failure paths above.
                this._logger.Log(LogMsgTypes.Error, LOG_TAG, "Data pasted successfully", this._logger.MainLogControlId);
            }
        }

        /// <summary>
        /// function to Retain the Node expansion state
        /// </summary>
        private void RetainNodeState()
        {
            foreach (TreeNode node in this.treeViewBasic.Nodes)
            {
                node.Expand();
                foreach (TreeNode child in node.Nodes)
                {
                    child.Expand();
                }
            }

            // add the codes below to  Retain tree node states
            this.SetCollapseStatus(this.m_TreeRoot_Adv, this.m_collapsedNodes);

            this.SetExpandedStatus(this.m_TreeRoot_Adv, this.m_expandedNodes);
        }

        /// <summary>
        /// Event handler when expanded copy all entries help menu item, when it is selected.
        /// </summary>
        /// <param name="sender">Sender object, which will be the  copy Entire Menu Item object.</param>
        /// <param name="e">Event argument object.</param>
        private void copyEntireMenuItem_Click(object sender, EventArgs e)
        {
            this.DoCopy();
        }

        /// <summary>
        /// Event handler when expanded paste all entries help menu item, when it is selected.
        /// </summary>
        /// <param name="sender">Sender object, which will be the  paste Tool Menu item object.</param>
        /// <param name="e">Event argument object.</param>
        private void pasteToolMenuItem_Click(object sender, EventArgs e)
        {
            this.DoPaste();
        }

        /// <summary>
        /// Do a copy for the current selected node.
        /// </summary>
        private void DoCopy()
        {
            // Copying is blocked while any field has an error, so invalid values never reach the
            // clipboard.
            if (this.m_allDataValid)
            {
                TreeNode curTreeNode = this.treeViewBasic.SelectedNode;
                XmlElement curXmlInstance = (XmlElement)((Control)curTreeNode.Tag).Tag;
                this.m_clipBoardMngr.DoCopy(curXmlInstance);
                this._logger.Log(LogMsgTypes.Information, LOG_TAG, "Copied data successfully", this._logger.MainLogControlId);
            }
            else
            {
                MessageBox.Show("Some values are not valid in this view. Please correct them then make a copy.");
            }
        }

        #endregion

        #region Create Textboxes and Sort and reset the text box news.

        /// <summary>
        /// Updates the node controls with order in optimal way, to improve the performance of the overall plugin
        /// </summary>
        /// <param name="Node">The selected Node</param>
        /// <param name="istoFocus">If the node is focussed, positive val to hightlite, else -1.</param>
        /// <param name="isbasic">If node selected in the basic tree or advanced treen node.</param>
        private void UpdateNodeControls(TreeNode Node, int istoFocus, bool isbasic)
        {
            TreeView treeview = null;

            // Accordingly get the tree view type as selected by the user and find whether or not the node is selected in the selected tree view.
            treeview = this.treeViewBasic;

            // Check if this node has a control associated
            object linkControl;
            if ((linkControl = Node.Tag) == null)
            {
                return;
            }

            // Adjust the position and Height of the control according to the node
            try
            {
                // Get the corrsponding Control
                Control curControl = (Control)linkControl;

                // Adjust control's location on data tree view for both checkbox and the (text/combo) box.
                if (curControl.GetType() == typeof(CheckBox))
                {
                    // Checkboxes are raised 3 px to line up with the text rows.
                    curControl.Top = Node.Bounds.Top - 3;
                }
                else
                {
                    curControl.Top = Node.Bounds.Top;
                }

                // Value controls are aligned at ctrlAlign (250 px). They are pushed 10 px past the
                // node text when the text is longer.
                curControl.Left = (Node.Bounds.Right + 10 > this.ctrlAlign) ? (Node.Bounds.Right + 10) : (this.ctrlAlign);

                // To change the text box position of the corresponding Derived textbox in raw dB
                if (curControl.GetType() == typeof(TextBoxLinkToDerivedTextBox))
                {
                    Label label2 = ((TextBoxLinkToDerivedTextBox)curControl).label2;
                    TextBox textbox2 = ((TextBoxLinkToDerivedTextBox)curControl).textBox2;
                    if (((TextBoxLinkToDerivedTextBox)curControl).labelBehindText == true)
                    {
                        textbox2.Top = curControl.Top;
                        textbox2.Left = curControl.Right + 16;
                        label2.Top = curControl.Top;
                        label2.Left = textbox2.Right + 2;
                    }
                    else
                    {
                        // swap
                        label2.Top = curControl.Top;
                        label2.Left = curControl.Right + 16;
                        textbox2.Top = curControl.Top;
                        textbox2.Left = label2.Right + 2;
                    }
                }

                // Set visible boolean
                if (!treeview.Controls.Contains(curControl))
                {
                    // Set default node state
                    if (curControl.GetType() == typeof(TextBox) || curControl.GetType() == typeof(TextBoxLinkToDerivedTextBox))
                    {
                        TextBox txtBox = (TextBox)(curControl);
                        txtBox.BorderStyle = BorderStyle.None;
                        if (istoFocus > 0)
                        {
                            if (txtBox.ReadOnly == false)
                            {
                                txtBox.BackColor = Color.Blue;
                                txtBox.ForeColor = Color.White;
                            }

                            txtBox.BringToFront();
                        }
                        else if (istoFocus < 0 && txtBox.ReadOnly == false)
                        {
                            txtBox.BackColor = Color.White;
                            txtBox.ForeColor = Color.Black;
                        }
                    }

                    curControl.Font = new System.Drawing.Font("Verdana", 8.0f);
                    treeview.Controls.Add(curControl);
                    curControl.BringToFront();

                    // Set default node state
                    if (curControl.GetType() == typeof(TextBoxLinkToDerivedTextBox))
                    {
                        Label label2 = ((TextBoxLinkToDerivedTextBox)curControl).label2;
                        TextBox textbox2 = ((TextBoxLinkToDerivedTextBox)curControl).textBox2;

                        textbox2.BorderStyle = BorderStyle.None;
                        if (istoFocus > 0)
                        {
                            if (textbox2.ReadOnly == false)
                            {
                                textbox2.BackColor = Color.Blue;
                                textbox2.ForeColor = Color.White;
                            }

                            textbox2.BringToFront();
                        }
                        else if (istoFocus < 0 && textbox2.ReadOnly == false)
                        {
                            textbox2.BackColor = Color.White;
                            textbox2.ForeColor = Color.Black;
                        }

                        label2.Font = new System.Drawing.Font("Verdana", 8.0f);
                        textbox2.Font = new System.Drawing.Font("Verdana", 8.0f);

                        if (((TextBoxLinkToDerivedTextBox)curControl).labelBehindText == true)
                        {
                            textbox2.TextAlign = HorizontalAlignment.Right;
                        }
                        else
                        {
                            textbox2.TextAlign = HorizontalAlignment.Left;
                        }

                        treeview.Controls.Add(textbox2);
                        treeview.Controls.Add(label2);
                        textbox2.BringToFront();
                        label2.BringToFront();
                    }
                }

                // Sort out the controls visibility in the order of the tree nodes
                curControl.Visible = Node.IsVisible;
                if (curControl.GetType() == typeof(TextBoxLinkToDerivedTextBox))
                {
                    ((TextBoxLinkToDerivedTextBox)curControl).label2.Visible = Node.IsVisible;
                    ((TextBoxLinkToDerivedTextBox)curControl).textBox2.Visible = Node.IsVisible;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Updates all the tree nodes using the UpdateNodeControls, to get the order corresponding to the tree view.
        /// </summary>
        /// <param name="Nodes">Node collections corresponding to the selected UI type.</param>
        /// <param name="isbasic">Basic node ? , if basic select true, else false.</param>
        private void UpdateAllNodes(TreeNodeCollection Nodes, bool isbasic)
        {
            foreach (TreeNode node in Nodes)
            {
                if (node.Nodes.Count > 0)
                {
                    this.UpdateAllNodes(node.Nodes, isbasic);
                }

                this.UpdateNodeControls(node, -1, isbasic);
            }
        }

        /// <summary>
        /// To reset the text box positions corrsponding to the tree node positions.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event argument.</param>
        private void timerRepose_Tick(object sender, EventArgs e)
        {
            TreeNodeCollection Nodes = null;
            if (this.m_isBasicView == true)
            {
                if (this.m_TreeRoot_Basic == null)
                {
                    return;
                }

                Nodes = this.m_TreeRoot_Basic.Nodes;
            }
            else
            {
                if (this.m_TreeRoot_Adv == null)
                {
                    return;
                }

                Nodes = this.m_TreeRoot_Adv.Nodes;
            }

            this.UpdateAllNodes(Nodes, true);
            // The timer fires once per mouse-wheel scroll; each tick turns it back off.
            this.timerRepose.Enabled = false;
        }

        /// <summary>
        /// Clear the control list, if the dispose flag is false, else clear and dispose (Normally namely true in case of tree destruction), else it is only an item slipping (in cases of updates).
        /// </summary>
        /// <param name="controls">The controls that can be cleared or removed.</param>
        /// <param name="dispose">Dispose the control if true, otherwise remove the controls from the tree view.</param>
        private void ClearControls(Control.ControlCollection controls, bool dispose)
        {
            // With dispose false, controls are only detached, so they can be added to the rebuilt
            // tree again.
            if (dispose)
            {
                foreach (Control control in controls)
                {
                    control.Dispose(); // Actually for real destruction
                }
            }

            controls.Clear();
        }

        /// <summary>
        /// Track the user select the basic view right button tree view.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event Argument.</param>
        private void afterBasicTreeSelect(object sender, TreeViewEventArgs e)
        {
            // A selection counts as in the basic tree only while the basic view is shown.
            this.m_isBasicTreeSelected = this.m_isBasicView;
        }

        /// <summary>
        /// Track right button click to select the tree nodes
        /// </summary>
        /// <param name="sender">Sender Object</param>
        /// <param name="e">Mouse Event Argument</param>
        private void treeViewBasic_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Right-click selects the node under the cursor, so the context menu's copy or
                // paste acts on that node.
                this.treeViewBasic.SelectedNode = this.treeViewBasic.GetNodeAt(e.X, e.Y);
            }
        }

        /// <summary>
        /// To reset text box location, while using key down
        /// </summary>
        /// <param name="sender">Tree view where the event happened.</param>
        /// <param name="e">Event argument.</param>
        private void treeViewBasic_KeyUp(object sender, KeyEventArgs e)
        {
            this.timerRepose_Tick(null, null);
        }

        /// <summary>
        /// To stop the treeview scroll while clicking the controls
        /// </summary>
        /// <param name="activeControl">Currently available control on the tree node.</param>
        /// <returns>Window Location</returns>
        protected override Point ScrollToControl(Control activeControl)
        {
            // Returning the current position stops the control from scrolling when a hosted
            // control gets focus.
            return this.AutoScrollPosition;
        }

        /// <summary>
        /// Track the user select the basic view tree.
        /// </summary>
        /// <param name="sender">Basic Tree View.</param>
        /// <param name="e">Mouse Event Argument.</param>
        private void treeViewBasic_MouseClick(object sender, MouseEventArgs e)
        {
            this.m_isBasicTreeSelected = true;
        }

        /// <summary>
        /// Auto size changed event handler
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event argument object.</param>
        private void GenericTreeView_SmartView_SizeChanged(object sender, EventArgs e)
        {
            this.AutoScroll = true;
            // Vertical scrolling is left to the tree view itself. Only the user control's own bar
            // is hidden.
            this.VerticalScroll.Enabled = false;
            this.VerticalScroll.Visible = false;

            // After the resize, to repostion the text boxs 
            this.timerRepose_Tick(null, null);
            this.Refresh();
        }

        /// <summary>
        /// Handle special cases, like Sound Imaging in SpeakerProt view
        /// </summary>
        private void HandleSpecialCaseForEnableAndMode(XmlNode curVarXmlNode, string value)
        {
            try
            {
                // Expects the checkbox element to sit three levels below a node named VOICE_DRC.
                // Any other shape throws and is silently ignored.
                XmlNode parentNode = curVarXmlNode.ParentNode.ParentNode.ParentNode;
                if (parentNode.Attributes["name"].Value == "VOICE_DRC")
                {
                    string enableName = "Enable";
                    string modeName = "mode";
                    string interName = curVarXmlNode.Attributes["name"].Value;

                    if (interName == enableName)
                    {
                        // Mode value node
                        XmlNode mode = parentNode.SelectSingleNode("DATA_VIEW/INTERFACE[@I_id='0x00010E0E']").FirstChild;
                        // The mode control is assumed to be the first child of the second
                        // top-level node in each tree. A different layout ends in the silent
                        // catch.
                        TreeNode curBasicNode = this.m_TreeRoot_Basic.Nodes[1].Nodes[0];
                        TextBox curBasicNodeCtrl = (TextBox)curBasicNode.Tag;

                        TreeNode curAdvNode = this.m_TreeRoot_Adv.Nodes[1].Nodes[0];
                        TextBox curAdvNodeCtrl = (TextBox)curAdvNode.Tag;
                        if (mode != null)
                        {
                            // Enable off writes mode 0x0, and any other value writes 0x1. The
                            // reverse direction changes enable only for mode 0 or 1.
                            if (ConverterUtils.ConvertStringToI32(value) == 0)
                            {
                                ((XmlElement)mode).SetAttribute("value", "0x0");
                                if (curBasicNodeCtrl.Name == modeName)
                                {
                                    curBasicNodeCtrl.Text = "0x0";
                                }

                                if (curAdvNodeCtrl.Name == modeName)
                                {
                                    curAdvNodeCtrl.Text = "0x0";
                                }
                            }
                            else
                            {
                                ((XmlElement)mode).SetAttribute("value", "0x1");
                                if (curBasicNodeCtrl.Name == modeName)
                                {
                                    curBasicNodeCtrl.Text = "0x1";
                                }

                                if (curAdvNodeCtrl.Name == modeName)
                                {
                                    curAdvNodeCtrl.Text = "0x1";
                                }
                            }
                        }
                    }
                    else if (interName == modeName)
                    {
                        // Enable value node
                        XmlNode enable = parentNode.SelectSingleNode("DATA_VIEW/INTERFACE[@I_id='0x00010E00']").FirstChild;
                        TreeNode curBasicNode = this.m_TreeRoot_Basic.Nodes[0].Nodes[0];
                        TreeNode curAdvNode = this.m_TreeRoot_Adv.Nodes[0].Nodes[0];
                        CheckBox curBasicNodeCtrl = null;
                        CheckBox curAdvNodeCtrl = null;
                        try
                        {
                            curBasicNodeCtrl = (CheckBox)curBasicNode.Tag;
                            curAdvNodeCtrl = (CheckBox)curAdvNode.Tag;
                        }
                        catch (Exception)
                        {
                        }

                        if (enable != null)
                        {
                            if (ConverterUtils.ConvertStringToI32(value) == 0)
                            {
                                ((XmlElement)enable).SetAttribute("value", "0x0");
                                if (curBasicNodeCtrl != null && curBasicNodeCtrl.Name == enableName)
                                {
                                    curBasicNodeCtrl.Checked = false;
                                }

                                if (curAdvNodeCtrl != null && curAdvNodeCtrl.Name == enableName)
                                {
                                    curAdvNodeCtrl.Checked = false;
                                }
                            }
                            else if (ConverterUtils.ConvertStringToI32(value) == 1)
                            {
                                ((XmlElement)enable).SetAttribute("value", "0x1");
                                if (curBasicNodeCtrl != null && curBasicNodeCtrl.Name == enableName)
                                {
                                    curBasicNodeCtrl.Checked = true;
                                }

                                if (curAdvNodeCtrl != null && curAdvNodeCtrl.Name == enableName)
                                {
                                    curAdvNodeCtrl.Checked = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Auto size changed event handler.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event argument object.</param>
        private void GenericTreeView_SmartView_AutoSizeChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// This event handler is needed to synch up the controls to the treeNodes which are scrolled away.
        /// </summary>
        /// <param name="sender">Sender Object.</param>
        /// <param name="e">Event Argument.</param>
        private void treeViewBasic_Scroll(object sender, ScrollEventArgs e)
        {
            this.treeViewBasic.Focus();
            this.timerRepose_Tick(null, null);
        }

        #endregion
        #region Destructor

        /// <summary>
        /// Destructor.
        /// </summary>
        /// <param name="disposing">Destroy.</param>
        protected override void Dispose(bool disposing)
        {
            // The tree nodes are cleaned before base.Dispose so that the controls they hold are
            // released, or only detached when disposing is false.
            CleanTreeNodes(this.m_TreeRoot_Adv, disposing);
            CleanTreeNodes(this.m_TreeRoot_Basic, disposing);
            this.treeViewBasic.Scroll -= new ScrollEventHandler(this.treeViewBasic_Scroll);
            this.treeViewBasic.KeyDown -= new KeyEventHandler(this.GenericTreeView_KeyDown);
            this.treeViewBasic.MouseWheel -= new MouseEventHandler(this.treeViewBasic_MouseWheel);
            this.treeViewBasic.AfterExpand -= new TreeViewEventHandler(this.dataTreeView_AfterExpand);
            this.treeViewBasic.AfterCollapse -= new TreeViewEventHandler(this.dataTreeView_AfterCollapse);

            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timerRepose = new System.Windows.Forms.Timer(this.components);
            this.panel_Basic = new System.Windows.Forms.Panel();
            this.treeViewBasic = new obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView.ScrollTreeView();
            this.panel_Basic.SuspendLayout();
            this.SuspendLayout();
            this.timerRepose.Tick += new System.EventHandler(this.timerRepose_Tick);
            // 
            // panel_Basic
            // 
            this.panel_Basic.AutoScroll = true;
            this.panel_Basic.AutoSize = true;
            this.panel_Basic.Controls.Add(this.treeViewBasic);
            this.panel_Basic.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_Basic.Location = new System.Drawing.Point(0, 0);
            this.panel_Basic.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.panel_Basic.Name = "panel_Basic";
            this.panel_Basic.Size = new System.Drawing.Size(644, 445);
            this.panel_Basic.TabIndex = 0;
            // 
            // treeViewBasic
            // 
            this.treeViewBasic.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewBasic.ItemHeight = 22;
            this.treeViewBasic.Location = new System.Drawing.Point(0, 0);
            this.treeViewBasic.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.treeViewBasic.Name = "treeViewBasic";
            this.treeViewBasic.Size = new System.Drawing.Size(644, 445);
            this.treeViewBasic.TabIndex = 0;
            this.treeViewBasic.Scroll += new ScrollEventHandler(this.treeViewBasic_Scroll);
            this.treeViewBasic.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.dataTreeView_AfterCollapse);
            this.treeViewBasic.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.dataTreeView_AfterExpand);
            this.treeViewBasic.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.afterBasicTreeSelect);
            this.treeViewBasic.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeViewBasic_NodeMouseClick);
            this.treeViewBasic.KeyUp += new System.Windows.Forms.KeyEventHandler(this.treeViewBasic_KeyUp);
            this.treeViewBasic.MouseClick += new System.Windows.Forms.MouseEventHandler(this.treeViewBasic_MouseClick);
            // 
            // AudioPoplessEqualizerView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.Controls.Add(this.panel_Basic);
            this.Name = "AudioPoplessEqualizerView";
            this.Size = new System.Drawing.Size(644, 445);
            this.AutoSizeChanged += new System.EventHandler(this.GenericTreeView_SmartView_AutoSizeChanged);
            this.SizeChanged += new System.EventHandler(this.GenericTreeView_SmartView_SizeChanged);
            this.panel_Basic.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
