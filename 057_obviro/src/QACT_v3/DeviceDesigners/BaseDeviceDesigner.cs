using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using ResourcesLibrary;

namespace QACT_v3.DeviceDesigners
{
    /// <summary>
    /// Base class for device designers. It is a concrete Form, so every hook has an empty virtual
    /// body for derived designers to override.
    /// </summary>
    public class BaseDeviceDesigner : Form
    {
        protected XmlNode m_devDesignerInfoXml;
        protected XmlNode m_devDsgnrDataXml = null;
        protected XmlNode m_devDsgnrDefXml = null;
        protected XmlNode m_devDsgnrCDSPXml = null; //temporary until HW module connection can be stored within DevProp node as well.
        protected string m_devDesignerVers = null;
        /// <summary>
        /// Defaults to editable until GetAllDeviceDesignerInfo supplies the caller's flag.
        /// </summary>
        protected bool m_isReadOnly = false;
        protected bool m_disableWarningMessages = false;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Getter property returns the reference to generic Designer data xml node defined as per device designer standards.
        /// </summary>
        public XmlNode DevicePropertiesDataXml
        {
            // Null before GetAllDeviceDesignerInfo runs, or when the info node has no DEVDEG_DATA
            // child.
            get { return m_devDsgnrDataXml; }
        }

        /// <summary>
        /// Designer implementors will set this property to false based upon certain user start up criteria such as, the state of a
        /// particular control, such that the designer will respond appropriately to verification call in the designer namager -
        /// either by prohibiting the close, or allowing the close.
        /// </summary>
        public bool DisableWarningMessages
        {
            // The base class never sets this flag, so it stays false unless a derived designer
            // assigns m_disableWarningMessages.
            get { return m_disableWarningMessages; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public BaseDeviceDesigner()
        {
            // Runs in the base constructor, so components and the form settings exist before any
            // derived constructor body runs.
            InitializeComponent();
        }

        /// <summary>
        /// Called by DesignerManager to retrieve all the required information for the implementing device designer.
        /// Also passes isReadOnly parameter to define whether or not designer to be opened in Read-Only mode.
        /// </summary>
        /// <param name="devDsgnrInfo"></param>
        /// <param name="isReadOnly"></param>
        public virtual void GetAllDeviceDesignerInfo(XmlNode devDsgnrInfo, bool isReadOnly)
        {
            // devDsgnrInfo must not be null; the next line dereferences it. Each call replaces
            // every field, including those from an earlier call.
            m_devDesignerInfoXml = devDsgnrInfo;
            // SelectSingleNode returns null when the child is absent. Overrides must allow for
            // null data and definition nodes.
            m_devDsgnrDataXml = devDsgnrInfo.SelectSingleNode("DEVDEG_DATA"); // returns 0 or 1 DEVDEG_DATA node
            m_devDsgnrDefXml = devDsgnrInfo.SelectSingleNode("DEVDEG_DEF"); // returns 0 or 1 DEVDEG_DEF node
            
            // The info node must carry a DevDesignerVers attribute. If it is missing, the indexer
            // yields null and this line throws, so m_isReadOnly is not updated and Initialization
            // never runs.
            m_devDesignerVers = devDsgnrInfo.Attributes["DevDesignerVers"].Value;
            // Takes the first CODEC_BLOCK under CODEC_BLOCK_LIST whose ID attribute equals
            // CB_CDSP, or null if there is none.
            m_devDsgnrCDSPXml = devDsgnrInfo.SelectSingleNode("CODEC_BLOCK_LIST/CODEC_BLOCK[@ID='CB_CDSP']");
            m_isReadOnly = isReadOnly;
            // Runs last so an override sees every field above already filled, including the
            // read-only flag it may use to lock controls.
            Initialization();
        }

        /// <summary>
        /// Method in which device designer developer initializes the UI. 
        /// Not all properties may be initializes here. It may be that some properties are used by methods called 
        /// at later point such as, during verification of customer-selections data at save time.
        /// </summary>
        protected virtual void Initialization()
        {
        }

        /// <summary>
        /// Method called by designer manager in order to launch the warning dialog. At this time, after the
        /// user makes a control-state selction in UI which would trigger a warning pop-up dialog, this method
        /// can be used to launch the modeless warning dialog, to give time for the user to read the warning
        /// and make a decision on whether or not to save the resulting state of customer-selection changes.
        /// </summary>
        /// <param name="warningType"></param>
        public virtual void VerifyWarning(WarningType warningType)
        {

        }

        /// <summary>
        /// Apps will deliver WDSP Dev Config line information and pass it to WDSP Dev Prop class to update the 
        /// data structure instance used by the designer.  If it does not exist, create it. Update is to the singleton
        /// instance.
        /// </summary>
        /// <param name="wdspDev_ID_name"></param>
        /// <param name="wdspDev_ID_ucSgtInfo"></param>
        /// <param name="wdspUsecase_ID_Name"></param>
        /// <param name="wdspSgt_ID_Name"></param>
        public virtual void InitializeWdspPropertiesInfo(Dictionary<uint, string> wdspDev_ID_name, Dictionary<uint, byte[]> wdspDev_ID_ucSgtInfo, Dictionary<uint, string> wdspUsecase_ID_Name, Dictionary<uint, string> wdspSgt_ID_Name, Dictionary<uint, uint> wdspDevID_changed)
        {

        }

        /// <summary>
        /// Virtual function to be overriden by the WDSP Designer
        ///Returns WDSP properties info from the designer to the Designer Manager in Core and
        ///then to the App after the designer is closed.
        ///Apps will deliver WDSP Dev Config line information and pass it to WDSP Dev Prop class to update the 
        ///data structure instance used by the designer.  If it does not exist, create it. Do not create new 
        ///data structures without checking for null.  Update is to the singleton instance.
        /// </summary>
        /// <param name="wdspDev_ID_name"></param>
        /// <param name="wdspDev_ID_ucSgtInfo"></param>
        /// <param name="wdspUsecase_ID_Name"></param>
        /// <param name="wdspSgt_ID_Name"></param>
        /// <param name="wdspDevID_changed"></param>
        public virtual void GetWdspPropertiesInfo(ref Dictionary<uint, string> wdspDev_ID_name, ref Dictionary<uint, byte[]> wdspDev_ID_ucSgtInfo, ref Dictionary<uint, string> wdspUsecase_ID_Name, ref Dictionary<uint, string> wdspSgt_ID_Name, ref Dictionary<uint, uint> wdspDevID_changed)
        {

        }

        /// <summary>
        /// This method is called from SaveAll() and is required in case the value of supportWDSP init was 
        /// changed by the user and therefore the overall additional data sections need to be created/processed.
        /// </summary>
        /// <param name="supportWdspConfig"></param>
        public virtual void SupportWDSPConfig(bool supportWdspConfig)
        {

        }

        /// <summary>
        /// Initialize the CVD data info data structure belonging to the desginer hosting this base designer. 
        /// </summary>
        public virtual void InitializeCustomCVDData(CustomCVDCombinationsList customCVDData)
        {
            
        }

        /// <summary>
        /// This function is being called when the save operation is performed.
        /// It's the responsibility of the designer to check for any change in value
        /// of CVD properties and return the data with isEdited flag as true.
        /// </summary>
        public virtual void GetCustomCVDData(ref bool isEdited, ref CustomCVDCombinationsList newCustomCVDData)
        {

        }

        /// <summary>
        /// Function called by the application to initialize the device designer with the
        /// available modules, global table configurations. (if0any)
        /// </summary>
        /// <param name="moduleList">Complete Device Designer module list</param>
        /// <param name="glblTblmoduleList">Designer modules currently connected to Global Table config</param>
        public virtual void InitializeGlobalTblConfigView(List<obviro.mm.avt.UtilityLib.ModuleDefinitionNS.IModuleDefinition> moduleList,
                                                                          List<obviro.mm.avt.UtilityLib.ModuleDefinitionNS.IModuleDefinition> glblTblmoduleList,
                                                                          bool isGlobalTableConfigSupported)
        {

        }

        /// <summary>
        /// function would be called from the Device designer manager to get the list of the Device Designer modules
        /// currently connected to the global table configuration.
        /// </summary>
        /// <param name="newGlblTblModulesList">List of modules connected to global table config</param>
        public virtual void GetGlobalTblModules(out List<obviro.mm.avt.UtilityLib.ModuleDefinitionNS.IModuleDefinition> newGlblTblModulesList)
        {
            // The base reports null rather than an empty list, so callers must handle null when a
            // designer does not override this.
            newGlblTblModulesList = null;
        }

        public virtual void GetVolumeMetaInfo(out bool isAudioAscending, out double audioInterval, out bool isVoiceAscending, out double voiceInterval)
        {
            // Base defaults for designers without volume metadata are descending order and a zero
            // interval for both audio and voice.
            isAudioAscending = false;
            isVoiceAscending = false;
            audioInterval = 0.0;
            voiceInterval = 0.0;
        }

        public virtual void SetVolumeMetaInfo(bool isAudioAscending, double audioInterval, bool isVoiceAscending, double voiceInterval)
        {
            isAudioAscending = false;
            isVoiceAscending = false;
            audioInterval = 0.0;
            voiceInterval = 0.0;
        }

        protected override void Dispose(bool disposing)
        {
            // The container is released only on explicit disposal. On the finalizer path, with
            // disposing false, managed objects are left alone.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Always called, even when components is null, so the Form can release its own
            // resources.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "BaseDeviceDesigner";
        }

        #endregion
    }
}
