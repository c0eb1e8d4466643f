using System;
using System.Linq;

using System.Windows;
using System.Windows.Controls;

using obviro.mm.avt.QACT.Controller;
using obviro.mm.avt.QACT.ToolPlugin_Framework;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.Diagnostics.Profiler;

using Microsoft.Win32;
using System.ComponentModel.Composition;
using System.Resources;

namespace QACTLib
{
    public class QACTToolPlugin : BaseToolPlugin, IQACTToolPlugin
    {
        ///<summary>
        ///QACT view handle.
        ///</summary>
        private QACT.QACTView.ViewHolder m_mainForm = null;

        ///<summary>
        ///Base controller for online/offline session
        ///</summary>
        private IBaseController m_controller = null;

        ///<summary>
        ///Logging tag
        ///</summary>
        private const string LOGTAG = "QACTToolPlugin";

        /// <summary>
        /// Default constructor for QACT
        /// </summary>
        public QACTToolPlugin()
        {
            ToolPlugin_Type = TOOLPLUGIN_TYPE.QACT;
        }

        #region BaseToolPlugin Implementation
        /// <summary>
        /// Determines whether the tool supports opening of a specific file type.
        /// </summary>
        /// <param name="filePath">path to the file to be opened.</param>
        /// <returns>True if file is supported, false if not.</returns>
        public override bool IsSupported_OpenFile(string filePath)
        {
            if (filePath.EndsWith(".qwsp", true, System.Globalization.CultureInfo.CurrentCulture))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This method is used to check whether the plugin supports the given
        /// connection type.
        /// </summary>
        /// <param name="connType"></param>
        /// <returns></returns>
        public override bool IsSupported_Connect(CONNECTION_TYPE connType)
        {
            if (connType == CONNECTION_TYPE.CT_DIAG_MSM || connType == CONNECTION_TYPE.CT_HID_WHS)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// This method is called from the framework to open a new offline session.
        /// The QACT plugin will then load its resources and return the main view UI.
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="mainUI"></param>
        /// <returns></returns>
        public override bool OpenFile(string filePath, out UserControl mainUI)
        {
            // A new offline controller replaces any earlier one stored in the field. Both OpenFile
            // and the workspace import work through this instance.
            m_controller = new OfflineController(); //offline controller instance would be stored in the BaseControllervariable state

            QACTRESULT result = m_controller.OfflineControllerHandle.OpenFile(filePath);

            if(result.Result != RESULT.SUCCESS)
            { 
                if(result.Result == RESULT.SUCCESS_REQUIRE_WSP_FOR_OPENDSP || result.Result == RESULT.CODECPLUGIN_UNINITIALIZED_REQUIRE_WSP_FOR_OPENDSP || result.Result == RESULT.CODECPLUGIN_UNINITIALIZED)
                {
                    // Only the status that was reported decides which prompts are shown. For the
                    // combined status the workspace import must succeed first, and only then is
                    // the user asked about going on without the codec plug-in.
                    if ((result.Result == RESULT.SUCCESS_REQUIRE_WSP_FOR_OPENDSP && ImportWspForOpenDSP(true)) 
                        || (result.Result == RESULT.CODECPLUGIN_UNINITIALIZED && ContinueWithoutCodecPlugin())
                        || (result.Result == RESULT.CODECPLUGIN_UNINITIALIZED_REQUIRE_WSP_FOR_OPENDSP && ImportWspForOpenDSP(true) && ContinueWithoutCodecPlugin()))
                    {//got valid wsp
                        // Once the user has resolved the prompt, the status is forced to SUCCESS
                        // so the shared check below creates the view.
                        result.SetResult(RESULT.SUCCESS, "");                    
                    }
                    else
                    {//wsp check failed
                        // Any refusal or cancel in the prompts above ends here, so the session is
                        // never opened half loaded.
                        result.SetResult(RESULT.FAILURE, "Need workspace file to open the files!");
                    }
                }
            }
            if (result.Result == RESULT.SUCCESS)
            {
                InitializeView();
            }
            else
            {
                // The warning box is shown only for OpenFileQACTRESULT, because only that type
                // supplies a title through GetTitle. Other failure results close the session
                // without a message.
                if (result as OpenFileQACTRESULT != null)
                {//show warning messege
                    System.Windows.MessageBox.Show(((OpenFileQACTRESULT)result).Message, ((OpenFileQACTRESULT)result).GetTitle(), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }

                // On failure this is whatever view field is already set, and it is null right
                // after Close. Callers should go by the return value, not by mainUI.
                mainUI = m_mainForm;
                return false;
            }
            mainUI = m_mainForm;
            return true;
        }

        /// <summary>
        /// This method is called from the framework to open a new online session.
        /// The connection is started asynchronously and completes through the online controller events.
        /// </summary>
        /// <param name="connDevInfo"></param>
        /// <returns></returns>
        public override bool Connect(IConnectedDeviceInfo connDevInfo)
        {
            // The three handlers are attached before ConnectToPhoneAsync is started, so any event
            // it raises during the connect reaches this plug-in.
            m_controller = new OnlineController(connDevInfo.ConnectionType);

            m_controller.OnlineControllerHandle.OnOnlineConnectionProgressChanged += new EventHandler<ConnectionProgressEventArgs>(OnlineControllerHandle_OnOnlineConnectionProgressChanged);
            m_controller.OnlineControllerHandle.OnOnlineConnectionComplete += new EventHandler<ConnectionCompleteEventArgs>(OnlineControllerHandle_OnOnlineConnectionComplete);
            m_controller.OnlineControllerHandle.OnOnlineRequestWorkspaceFile += new EventHandler<ConnectionRequestWorkspaceFileArgs>(OnlineControllerHandle_OnOnlineRequestWorkspaceFile);

            QACTRESULT result = m_controller.OnlineControllerHandle.ConnectToPhoneAsync(connDevInfo);

            if (result.Result != RESULT.SUCCESS)
            {
                // Taking the same handler off with a new delegate instance still works, because
                // delegate removal compares target and method. It stops a failed controller from
                // calling back into this plug-in.
                m_controller.OnlineControllerHandle.OnOnlineConnectionProgressChanged -= new EventHandler<ConnectionProgressEventArgs>(OnlineControllerHandle_OnOnlineConnectionProgressChanged);
                m_controller.OnlineControllerHandle.OnOnlineConnectionComplete -= new EventHandler<ConnectionCompleteEventArgs>(OnlineControllerHandle_OnOnlineConnectionComplete);
                m_controller.OnlineControllerHandle.OnOnlineRequestWorkspaceFile -= new EventHandler<ConnectionRequestWorkspaceFileArgs>(OnlineControllerHandle_OnOnlineRequestWorkspaceFile);

                System.Windows.MessageBox.Show(result.Message, "Error!");
                // On this synchronous failure path the connect profiling is stopped here.
                // Otherwise it is stopped at the end of the completion handler.
                PerformanceProfiler.Instance.Stop(ACTION.Connection);
                return false;
            }
            return true;
        }

        /// <summary>
        /// This method is called from the framework to close a session.
        /// Specific view and other components would be cleared.
        /// </summary>
        public override void Close()
        {
            // The view is dropped before the controller is closed. A later session builds a fresh
            // view in InitializeView.
            m_mainForm = null;

            if (m_controller != null)
            {
                m_controller.Close();
                m_controller = null;
            }   
        }

        /// <summary>
        /// This method is used to import the Workspace file which contains Graph and UI
        /// information for the DSP module.
        /// </summary>
        /// <returns>True if import of workspace is successful, False otherwise.</returns>
        private bool ImportWspForOpenDSP(bool isFirstTimeImport)
        {
            // The wording depends on the attempt. The first prompt explains the unknown topology
            // IDs, and later prompts say the previous workspace was not enough.
            string fmtString = "";
            if (isFirstTimeImport)
            {
                fmtString = "The ACDB file(s) contain unknown topology ID(s). It is very likely the topology ID(s) are newly added. " +
                            "Please import its workspace file. " + 
                            "Otherwise ACDB(s) cannot be loaded.\r\n\r\n" +
                            "-- Select 'Yes' to import a workspace file.\r\n" +
                            "-- Select 'No' to close this session.";
            }
            else
            {
                fmtString = "The imported workspace file does not contain all reqired information for the ACDB file(s).\r\n\r\n" +
                            "-- Select 'Yes' to import another workspace file.\r\n" +
                            "-- Select 'No' to close this session.";
            }

            MessageBoxResult result = 
                System.Windows.MessageBox.Show(fmtString, "Warning![" + DateTime.Now.ToString("MM\\/dd\\/yyyy HH:mm") + "]", MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes)
            {//Import file member function
                OpenFileDialog dialog = new OpenFileDialog();
                // The filter allows both .qwsp and .hap for import, although IsSupported_OpenFile
                // accepts only .qwsp.
                dialog.Filter = "WorkSpace Files(*.qwsp, *hap)|*.qwsp;*.hap";
                dialog.Title = "Import A WorkSpace File";
                //show dialog
                Nullable<bool> dialogResult = dialog.ShowDialog();

                if (dialogResult == true)
                {
                    string filePath = dialog.FileName;

                    Logger.Instance.Log(LogMsgTypes.Information, LOGTAG, "Imported file: " + filePath);

                    //Import workspace file.
                    QACTRESULT res = m_controller.ImportWorkspaceFile(filePath);

                    if (res.Result == RESULT.SUCCESS)
                    {
                        return true;
                    }
                    else
                    {//import failed, next loop
                        // The method calls itself until an import succeeds or the user picks No or
                        // cancels the dialog. Each failed import adds one level to the call stack.
                        return ImportWspForOpenDSP(false);
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Method to detemine whether to continue QACT session without Codec Plugin
        /// </summary>
        /// <returns></returns>
        private bool ContinueWithoutCodecPlugin()
        {
            string gMsgTool = string.Empty;
            gMsgTool += "Unable to find suitable Codec Plugin for the ACDB Files (s).\r\n\r\n";
            gMsgTool += "-- Select 'Yes' to continue without Codec Features Tuning.\r\n-- Select 'No' to close this session.";

            // The current time goes into the title so that several warnings in a row can be told
            // apart.
            MessageBoxResult result = System.Windows.MessageBox.Show(gMsgTool, "Warning! " + DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]"), MessageBoxButton.YesNo);

            return (result == MessageBoxResult.Yes);
        }

        /// <summary>
        /// Initilaizes the view and forwards the requests to the controller.
        /// </summary>
        private void InitializeView()
        {
            //Create Main Form
            m_mainForm = new QACT.QACTView.ViewHolder(null, m_controller);
            
            //register for the close window event
            m_mainForm.CloseWindowEvent += new Action(m_mainForm_CloseWindowEvent);
            // Each call builds a new view and attaches its events. Calling it again for the same
            // session replaces m_mainForm, and the old view keeps its handlers.
            m_mainForm.SessionIsClosed += new Action(m_mainForm_SessionIsClosed);
            m_mainForm.ViewQuickTipWindowEvent += new Action(m_mainForm_ViewQuickTipWindowEvent);
            m_mainForm.SetStatusEvent += new Action<string>(m_mainForm_SetStatusEvent);
            m_mainForm.MaximizeWindowEvent += new MaximizeWindowDelegate(m_mainForm_MaximizeWindowEvent);
            m_mainForm.MinimizeWindowEvent += MinimizeWindowEventHandler;
            m_mainForm.MouseMovementEvent += new Action(m_mainForm_MouseMoveEvent);
        }

        /// <summary>
        /// Handler for session closing event.
        /// </summary>
        void m_mainForm_SessionIsClosed()
        {
            //Call Base class event to handle closing of the session.
            this.CloseSessionHandle();
        }

        /// <summary>
        /// Handler for close window event.
        /// </summary>
        void m_mainForm_CloseWindowEvent()
        {
            //Call the base classes function to handle closing of the window.
            this.CloseApplicationHandle();
        }

        /// <summary>
        /// Handler for setting status. 
        /// </summary>
        /// <param name="s"></param>
        void m_mainForm_SetStatusEvent(string s)
        {
            //Call base classes function to update the status.
            this.UpdateStatusBar(s);
        }

        /// <summary>
        /// Handler for maximize window event.
        /// </summary>
        /// <returns></returns>
        bool m_mainForm_MaximizeWindowEvent()
        {
            return this.MaximizeWindow();
        }

        /// <summary>
        /// Calls the minimize event of the base QACT
        /// </summary>
        void MinimizeWindowEventHandler()
        {
            this.MinimizeWindow();
        }

        /// <summary>
        /// Handler for mouse move event.
        /// </summary>
        void m_mainForm_MouseMoveEvent()
        {
            this.MouseMovementWindow();
        }

        /// <summary>
        /// Handler for SHOW QUICK TIP event.
        /// </summary>
        void m_mainForm_ViewQuickTipWindowEvent()
        {
            //call the window classes function to show quick tips.
            this.ViewQuickTipWindow();
        }

        /// <summary>
        /// Enables or disables showing the quick tip on the start menu of the view.
        /// </summary>
        /// <param name="b"></param>
        public void EnableShowQuickTipOnStartMenu(bool b)
        {
            // This needs a view from a successful open or connect. Before that, m_mainForm is
            // null.
            m_mainForm.EnableShowQuickTipOnStartMenu(b);
        }


        /// <summary>
        /// Enables or disables the view quick tip menu item of the view.
        /// </summary>
        /// <param name="b"></param>
        public void EnableViewQuickTipToolStripMenuItem(bool b)
        {
            m_mainForm.EnableViewQuickTipToolStripMenuItem(b);
        }
        #endregion

        #region Online Controller Handler
        /// <summary>
        /// Handler to interact with BACs during online.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnlineControllerHandle_OnOnlineConnectionProgressChanged(object sender, ConnectionProgressEventArgs e)
        {
            this.OnlineConnectionProgressChanged(e.ProgressMessage);
        }

        /// <summary>
        /// Handler for online connection complete.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnlineControllerHandle_OnOnlineConnectionComplete(object sender, ConnectionCompleteEventArgs e)
        {
            // Only the workspace-import case is handled here for the combined codec status. The
            // online path does not ask whether to go on without the codec plug-in.
            // Successful branches set the view to report; other paths report null.
            QACT.QACTView.ViewHolder view = null;
            if (e.ConnectionStatus.ConnectionResult.Result == RESULT.SUCCESS_REQUIRE_WSP_FOR_OPENDSP
                || e.ConnectionStatus.ConnectionResult.Result == RESULT.CODECPLUGIN_UNINITIALIZED_REQUIRE_WSP_FOR_OPENDSP)
            {
                if (ImportWspForOpenDSP(true))
                {
                    e.ConnectionStatus.ConnectionResult.SetResult(RESULT.SUCCESS, "");

                    InitializeView();
                    view = m_mainForm;
                }
                else
                {
                    e.ConnectionStatus.ConnectionResult.SetResult(RESULT.FAILURE, "Need workspace file to open the files!");
                }
            }
            else if (e.ConnectionStatus.ConnectionResult.Result == RESULT.SUCCESS_ADIE_RTC_UNSUPPORTED)
            {
                InitializeView();
                m_mainForm.DisableADIERTCView();                
                view = m_mainForm;
            }
            else if (e.ConnectionStatus.ConnectionResult.Result == RESULT.SUCCESS)
            {//success
                InitializeView();
                view = m_mainForm;
            }
            else if (e.ConnectionStatus.ConnectionResult.Result != RESULT.OPERATION_CANCLED)
            {
                string fmtString = e.ConnectionStatus.ConnectionResult.Message;
                if (string.IsNullOrEmpty(fmtString))
                {
                    fmtString = "The reason could be a workspace file needs to be imported. Or, please try following steps to connect again:\r\n1. Make sure the target is connected.\r\n2. Close QACT.\r\n3. Restart QPST.\r\n4. Restart QACT to connect.";
                }
                MessageBox.Show("Cannot connect a target from QPST.\n" + fmtString, "Error",
                    MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            // One completion signal per event, and the profiler is stopped exactly once.
            this.OnlineConnectionComplete(view);
            PerformanceProfiler.Instance.Stop(ACTION.Connection);
        }

        /// <summary>
        /// Handler for online controller when WSP file is requested.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnlineControllerHandle_OnOnlineRequestWorkspaceFile(object sender, ConnectionRequestWorkspaceFileArgs e)
        {
            //Invoke QACT request file form on the parent window-Dispatchers have been used to invoke a method on the GUI Thread.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                QACT.QACTView.RequestWSFile requestWSFileWin = new QACT.QACTView.RequestWSFile();
                requestWSFileWin.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                //Owner is set by the parent window-Owner property holds the reference to Tool Plugin window
                requestWSFileWin.Owner = Application.Current.MainWindow;
                // The dialog is modal and owned by the main window. The marshalled call blocks the
                // raising thread until the user closes it, so FileParams is filled before the
                // controller continues.
                requestWSFileWin.ShowDialog();
                // A newly constructed result is passed on unchanged when a path was chosen. What
                // status that carries depends on the QACTRESULT default.
                QACTRESULT result = new QACTRESULT();
                //if file is chosen then file path will be not null and also file open result will be returned as SUCCESS or FAILURE.
                if (requestWSFileWin.FilePath != null)
                {
                    e.FileParams.FilePath = requestWSFileWin.FilePath;
                    e.FileParams.FileOpenResult = result;
                }
                else if (requestWSFileWin.IsRequestCancled)
                {
                    result.SetResult(RESULT.OPERATION_CANCLED, "Canceled workspacefile import.");
                    e.FileParams.FileOpenResult = result;
                }
                else
                {
                    result.SetResult(RESULT.FAILURE, "Workspace file could not be imported");
                    e.FileParams.FileOpenResult = result;
                }
            }), null);
        }
        #endregion /* Online Controller Handler */ 
        
    }//class
}
