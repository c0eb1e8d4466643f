/*
 * Connects the host plugin framework to the OBPM views. It tells the host whether a workspace file
 * belongs to this plugin by loading it as plain, compressed or encrypted-then-compressed XML and
 * reading the ToolPlugin attribute of its WorkSpace_Data root. Opening a file creates an offline
 * controller, and connecting creates an online controller whose progress and completion events are
 * relayed. Only after the controller is ready is the ViewHolder built, and its window and session
 * events are forwarded to the base plugin. m_controller must therefore be set before
 * InitializeView runs, and Close clears both the view and the controller.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using com.obviro.mm.avt.qact.OBPMSessionManager;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.Diagnostics.Profiler;
using obviro.mm.avt.OBPM.Controller;
using obviro.mm.avt.OBPM.Model;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.QACT.ToolPlugin_Framework;
using obviro.mm.avt.UtilityLib;

namespace OBPMLib
{
    public class OBPMToolPlugin : BaseToolPlugin, IOBPMToolPlugin
    {
        #region Data members

        private const string LOGTAG = "OBPMToolPlugin";

        // Default password for encrypted workspace file
        private const string WSP_PASSWORD= "<WORKSPACE_PASSWORD>";

        /// <summary>
        /// Replaced by a new offline or online controller on each OpenFile or Connect; it is handed
        /// to ViewHolder in InitializeView and closed in Close.
        /// </summary>
        IBaseController m_controller;

        /// <summary>
        /// Stays null until a file opens successfully or a connection completes; it is what the
        /// host receives as the main UI.
        /// </summary>
        private OBPM.OBPMView.ViewHolder m_mainForm;

        #endregion

        #region Constructor Functions

        public OBPMToolPlugin()
        {
            this.ToolPlugin_Type = TOOLPLUGIN_TYPE.OBPM;
        }
        #endregion

        #region BaseToolPlugin Functions
        public override bool IsSupported_OpenFile(string filePath)
        {
            bool retVal = false;

            // The extension test ignores case, so ".QWSP" also passes; any other extension returns
            // false without reading the file.
            if (filePath.EndsWith(".qwsp", true, System.Globalization.CultureInfo.CurrentCulture))
            {
                bool searchparameter = false;
                OBPMSMResult sessionResult = new OBPMSMResult();
                // Only the search flag is used here; the returned OpenFileResult and the session
                // log are discarded, so a file that cannot be loaded is simply reported as
                // unsupported.
                ValidateOBPMtext(filePath, ref searchparameter, ref sessionResult);

                retVal = searchparameter;
            }

            return retVal;
        }

        public override bool IsSupported_Connect(CONNECTION_TYPE connType)
        {
            // Only SPI Kymera connections are accepted; every other connection type returns false.
            if (connType == CONNECTION_TYPE.CT_SPI_KYMERA)
            {
                return true;
            }

            return false;
        }

        public override bool OpenFile(string filePath, out UserControl mainUI)
        {
            bool retVal = false;

            // A fresh offline controller is created on every call, and the file is loaded through
            // it before any view exists.
            m_controller = new OfflineController();

            OBPMRESULT obpmResult = m_controller.OfflineControllerHandle.OpenFile(filePath);

            if (obpmResult.Result == RESULT.SUCCESS)
            {
                //Initialize all the other view  
                InitializeView();
                // The view is built only after a successful load, so ViewHolder receives the
                // controller that already holds the file.
                retVal = true;
            }
            else
            {
                //Need to show up alert 

                OpenFileOBPMRESULT openFileObpmResult = obpmResult as OpenFileOBPMRESULT;
                // The failure result is read as an OpenFileOBPMRESULT to get both the message and
                // the dialog title.
                MessageBox.Show(openFileObpmResult.Message, openFileObpmResult.GetTitle(), MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }

            // mainUI is assigned on both paths; after a failure it is whatever m_mainForm held
            // before this call.
            mainUI = m_mainForm;

            return retVal;
        }

        public override bool Connect(IConnectedDeviceInfo connDevInfo)
        {
            m_controller = new OnlineController(connDevInfo.ConnectionType);
            if (m_controller != null)
            {
                List<uint> operationResult = new List<uint>();

                // Handlers are attached before ConnectToDevice so events raised during or after
                // that call reach this plugin.
                m_controller.OnlineControllerHandle.OnOnlineConnectionProgressChanged += OnlineControllerHandle_OnOnlineConnectionProgressChanged;
                m_controller.OnlineControllerHandle.OnOnlineConnectionComplete += OnlineControllerHandle_OnOnlineConnectionComplete;

                OBPMRESULT obpmResult = m_controller.OnlineControllerHandle.ConnectToDevice(connDevInfo, out operationResult);

                if (obpmResult.Result != RESULT.SUCCESS)
                {
                    // On a synchronous failure both handlers are removed again, so the failed
                    // controller keeps no callbacks into this plugin.
                    m_controller.OnlineControllerHandle.OnOnlineConnectionProgressChanged -= OnlineControllerHandle_OnOnlineConnectionProgressChanged;
                    m_controller.OnlineControllerHandle.OnOnlineConnectionComplete -= OnlineControllerHandle_OnOnlineConnectionComplete;

                    MessageBox.Show(obpmResult.Message, "Error!");
                    return false;
                }
            }

            // Returns true once the connection has started; the real outcome is delivered through the completion event.
            return true;
        }

        /// <summary>
        /// Passes the controller's progress text on to the host through the base class.
        /// </summary>
        private void OnlineControllerHandle_OnOnlineConnectionProgressChanged(object sender, ConnectionProgressEventArgs e)
        {
            OnlineConnectionProgressChanged(e.ProgressMessage);
        }

        void OnlineControllerHandle_OnOnlineConnectionComplete(object sender, ConnectionCompleteEventArgs e)
        {
            // The view is created here, only after the connection has finished, and is then handed
            // to the host.
            if (e.ConnectionStatus.ConnectionResult.Result == RESULT.SUCCESS)
            {
                // Keeps the SUCCESS status but clears its message text.
                e.ConnectionStatus.ConnectionResult.SetResult(RESULT.SUCCESS, "");
                InitializeView();

                OnlineConnectionComplete(m_mainForm);
            }
            else
            {
                MessageBox.Show("Cannot connect a device. The reason could be a workspace file needs to be imported. Or, please try following steps to connect again:\r\n" +
                                "1. Make sure the target is connected.\r\n" + "2. Close QACT.\r\n" + "3. Restart QACT to connect.", "Error!");
                // A null view tells the host the connection failed.
                OnlineConnectionComplete(null);
            }

            // The OpenFile profiling timer is stopped on both the success and the failure path.
            PerformanceProfiler.Instance.Stop(ACTION.OpenFile);
        }

        public override void Close()
        {
            // The view reference is dropped before the controller is closed; a second Close leaves
            // the controller alone because it is already null.
            m_mainForm = null;

            if (m_controller != null)
            {
                m_controller.Close();
                m_controller = null;
            }
        }

        #endregion

        /// <summary>
        /// In Global session manager, for searching the matched tool plug in, 
        /// this method will be called for getting the most suitable toolplugin based on
        /// the file or port which the user is trying to open 
        /// </summary>
        /// <param name="filePath"> file being trying to open  </param>
        /// <param name="searchresult"> based on parameter , this
        /// function sets whether the current tool plug in is a suitable one
        /// according to the file being opened </param>
        public OpenFileResult ValidateOBPMtext(string filePath, ref bool searchresult, ref OBPMSMResult result)
        {
            // returnResult stays null while the loading stages run; once a stage sets it, the
            // WorkSpace_Data checks further down are skipped.
            OpenFileResult returnResult = null;
            string TOOL_PLUGIN_RELATED_NAME = "OBPM";
            //File path
            if (!File.Exists(filePath))
            {
                // A missing file returns at once with INVALID_FILE_PATH_WSP, and searchresult is
                // left unchanged.
                returnResult = new OpenFileResult(OPEN_FILE_RESULT.INVALID_FILE_PATH_WSP, new List<string>() { filePath });
                result.LogError(OBPM_QSM_RESULT.ERROR_INVALID_FILE_PATH,"Invalid File path: " + filePath);
                return returnResult;
            }
            try
            {
                    XmlDocument xmlFile = new XmlDocument();
                    // With no resolver, external DTDs and entities referenced by the file are not
                    // fetched while parsing.
                    xmlFile.XmlResolver = null;

                if (filePath.EndsWith(".qwsp", true, null))
                {
                    //Loading workspace file
                    try
                    {
                        // Stage one reads the whole file as text and tries to parse it as plain
                        // XML.
                        StreamReader reader = new StreamReader(filePath);//this is using system.IO in-order to open the file by reading stream
                        String doc = reader.ReadToEnd();

                        reader.Close();

                        bool tryLoad = false;

                        try
                        {
                            xmlFile.LoadXml(doc);
                            result.LogSuccess("Loaded workspace from plain XML file " + filePath);
                        }
                        catch (Exception)
                        {
                            // A parse failure is logged as informational, not as an error, and
                            // sends the file to the compressed-file stage.
                            tryLoad = true;
                            result.LogSuccess("Failed to load XML. Checking if the file is compressed");
                        }

                        if (tryLoad)
                        {
                            bool result1 = false;
                            try
                            {
                                // Stage two reads the file in the system default encoding, unzips
                                // the text and parses the result.
                                string txtdata = System.IO.File.ReadAllText(filePath, System.Text.Encoding.Default);
                                string unzippedTxtData = Utilities.Unzip(txtdata);
                                xmlFile.LoadXml(unzippedTxtData);
                                result.LogSuccess("Loaded XML from compressed file " + filePath);
                            }
                            catch (Exception)
                            {
                                result1 = true;
                                result.LogSuccess("Failed to load XML. Checking if the file is encrypted");
                            }

                            if (result1)
                            {
                                try
                                {
                                    // Stage three decrypts into a temporary file with the
                                    // workspace password, then reads, unzips and parses it. If
                                    // DecryptFile returns false, nothing is loaded and
                                    // returnResult stays null, so the root lookup below runs on an
                                    // empty document and yields the wrong-format result.
                                    bool bDecrypt = false;
                                    String tempFileName = Path.GetTempFileName();
                                    bDecrypt = Utilities.DecryptFile(filePath, tempFileName, WSP_PASSWORD);
                                    if (bDecrypt)
                                    {
                                        string txtdata = System.IO.File.ReadAllText(tempFileName, System.Text.Encoding.Default);
                                        string unzippedTxtData = Utilities.Unzip(txtdata);
                                        xmlFile.LoadXml(unzippedTxtData);
                                        System.IO.File.Delete(tempFileName);
                                        result.LogSuccess("Loaded XML from encrypted compressed file " + filePath);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    result.LogSuccess("Failed loading XML from " + filePath + ". Exception - " + ex.Message);
                                    // An exception in the last stage marks the file as corrupted,
                                    // which skips the root and attribute checks.
                                    returnResult = new OpenFileResult(OPEN_FILE_RESULT.CORRUPTED_FILE_DATA, filePath);
                                }
                            }
                        }
                      
                        if (returnResult == null)
                        {
                            // The root element must be named exactly WorkSpace_Data.
                            XmlNode nodes = xmlFile.SelectSingleNode("WorkSpace_Data");

                            // The root is parsed again as an XElement and the result is thrown
                            // away; any parse exception falls to the catch below and becomes
                            // UNKNOWN.
                            if (nodes != null) XElement.Parse(nodes.OuterXml);
                            if (nodes != null)
                            {
                                string xmlAttributeToolPlugin = "ToolPlugin";

                                if (nodes.Attributes[xmlAttributeToolPlugin] == null)
                                {
                                    // A root without a ToolPlugin attribute is reported as
                                    // INVALID_XML_FORMAT_WSP, but nothing is logged to the session
                                    // result for it.
                                    returnResult = new OpenFileResult(OPEN_FILE_RESULT.INVALID_XML_FORMAT_WSP, "The loaded workspace file: '" + filePath + "' does not contain obpm text. Cannot open this file.");
                                }
                                else
                                {
                                    var toolplugin = nodes.Attributes[xmlAttributeToolPlugin].Value;
                                    // Checking if the matchtest xmlnode value has the same type as the tool plug in
                                    if (TOOL_PLUGIN_RELATED_NAME == toolplugin)
                                    {
                                        searchresult = true;
                                    }
                                    returnResult = new OpenFileResult(OPEN_FILE_RESULT.SUCCESS);
                                    result.LogSuccess();
                                }
                            }
                            else
                            {
                                string strError = "The loaded workspace file: " + filePath + " has a wrong format.";
                                
                                returnResult = new OpenFileResult(OPEN_FILE_RESULT.INVALID_XML_FORMAT_WSP, strError);
                                result.LogError(OBPM_QSM_RESULT.ERROR_INVALID_FILE_FORMAT, strError);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // This inner catch covers read errors and root checks, logging the stack
                        // trace and returning UNKNOWN.
                        Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, "Encountered Exception while Opening the file :" + filePath, ex.Message + Environment.NewLine + ex.StackTrace);
                        returnResult = new OpenFileResult(OPEN_FILE_RESULT.UNKNOWN, "Unknown Exception encountered while opening the files. Please refer to QACT Log file for more information");
                    }
                }
                else
                {
                    // A path reaches this branch only when the method is called directly, because
                    // IsSupported_OpenFile already filters out anything that is not .qwsp.
                    returnResult = new OpenFileResult(OPEN_FILE_RESULT.UNKNOWN_FILE_EXTENSION, "The loaded file: " + filePath + " has unknown extnsion. Currently we only support .qwsp/.acdb");
                    result.LogError(OBPM_QSM_RESULT.ERROR_INVALID_FILE_TYPE, "The loaded file: " + filePath + " has unknown extnsion. Currently we only support .qwsp/.acdb");
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, "Encountered Exception while Opening the file :" + filePath, ex.Message + Environment.NewLine + ex.StackTrace);
                returnResult = new OpenFileResult(OPEN_FILE_RESULT.UNKNOWN, "Unknown Exception encountered while opening the files. Please refer to QACT Log file for more information");
            }

            return returnResult;
        }

        /// <summary>
        /// A no-op kept to satisfy the interface.
        /// </summary>
        public void EnableShowQuickTipOnStartMenu(bool b)
        {
            // The current OBPM does not support quick tip
        }

        public void EnableViewQuickTipToolStripMenuItem(bool b)
        {
            // The current OBPM does not support quick tip         
        }

        /// <summary>
        /// Builds a new ViewHolder owned by the application's main window using the current
        /// controller, then subscribes six handlers that forward the view's requests to the base
        /// plugin's host methods.
        /// </summary>
        private void InitializeView()
        {
            m_mainForm = new OBPM.OBPMView.ViewHolder(Application.Current.MainWindow, m_controller);

            m_mainForm.CloseWindowEvent += new Action(m_mainForm_CloseWindowEvent);
            m_mainForm.SessionIsClosed += new Action(m_mainForm_SessionIsClosed);
            m_mainForm.SetStatusEvent += new Action<string>(m_mainForm_SetStatusEvent);
            m_mainForm.MaximizeWindowEvent += new OBPM.OBPMView.MaximizeWindowDelegate(m_mainForm_MaximizeWindowEvent);
            m_mainForm.MinimizeWindowEvent += new Action(MinimizeWindowEventHandler);
            m_mainForm.MouseMovementEvent += new Action(m_mainForm_MouseMoveEvent);
        }

        /// <summary>
        /// When the view reports that its session closed, the base plugin is asked to close the
        /// session.
        /// </summary>
        void m_mainForm_SessionIsClosed()
        {
            CloseSessionHandle();
        }

        private void m_mainForm_CloseWindowEvent()
        {
            CloseApplicationHandle();
        }

        private void m_mainForm_SetStatusEvent(string s)
        {
            UpdateStatusBar(s);
        }

        /// <summary>
        /// The result of the base MaximizeWindow is passed back to the view that raised the event.
        /// </summary>
        private bool m_mainForm_MaximizeWindowEvent()
        {
            return MaximizeWindow();
        }

        private void MinimizeWindowEventHandler()
        {
            MinimizeWindow();
        }

        private void m_mainForm_MouseMoveEvent()
        {
            MouseMovementWindow();
        }
    }
}
