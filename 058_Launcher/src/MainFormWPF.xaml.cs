/*
 * Runs the launcher's main WPF window. At startup it loads qact.cfg, sets up logging, hooks the
 * launcher control's events, and starts a background STA thread that shows quick tips. Opening a
 * file (offline) or connecting a device (online) asks ToolPluginManager for a tool plugin. The
 * plugin's UserControl then replaces the launcher in m_contentPresenter, and InitializeView hooks
 * the plugin's window and session events. CloseSession closes the plugin, disposes
 * m_ConnectionManager and puts the launcher back. The closing handler stops the tip thread and
 * saves the config and MRU list. GetQACTVersionOfFile works out a file's version for the
 * conversion wizard, from an .acdb signature or a .qwsp version attribute.
 */
#region

using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Threading;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Threading;
using Launcher;
using obviro.mm.avt.UtilityLib.ConfigManager;
using QACT_v3.ImageFileWizard;
using obviro.mm.avt.QACT.ConnectionManager;
using ResourcesLibrary;
using obviro.mm.avt.QACT.ToolPlugin_Framework;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.Diagnostics.Profiler;
using obviro.mm.avt.GenericControls.Windows;
using obviro.mm.avt.DiffMergeWizard;
using obviro.mm.avt.UtilityLib;
using QACTLib;
using obviro.mm.avt.HelpWindowUtilsNS;
using ConversionWizardController;
using System.Text;
using System.Xml;
#endregion

namespace Launcher
{
    public partial class MainFormWPF : Window, INotifyPropertyChanged
    {
        #region Private Members

        /// <summary>
        /// Tag passed to every Logger call in this class, so all of the launcher's entries can be
        /// filtered together.
        /// </summary>
        private const string LOGTAG = "QACTLauncher";

        /// <summary>
        /// These status strings go into StatusText before the matching work is queued on the
        /// dispatcher, so the text shows while that work runs.
        /// </summary>
        private const string OPENING_FILE_STATUS = "Opening file. Please wait...";
        private const string CONNECTING_TARGET_STATUS = "Connecting to the target. Please wait...";
        private const string CLOSING_SESSION_STATUS = "Closing session...";
        /// <summary>
        /// Password handed to Utilities.DecryptFile in the last fallback of the .qwsp version
        /// check.
        /// </summary>
        private const string WSP_PASSWORD = "<WSP_PASSWORD>";

        /// <summary>
        /// Number of leading bytes read as an .acdb signature. A shorter file throws and is
        /// reported as an invalid input file.
        /// </summary>
        private const short ACDB_FILE_SIGNATURE_LENGTH = 4;
        /// <summary>
        /// Created on demand by RefreshMRUList, which the constructor calls, so it is set before
        /// any launcher event that uses it.
        /// </summary>
        private MRUManager m_MRUMgr;
        private string m_statusText;
        private enum TGTV : int
        {
            BADGER_ACDB = 0x12A7B
        }

        #endregion


        #region Properties

       

        /// <summary>
        /// Bound from XAML through DataContext = this. Assigning it raises PropertyChanged even
        /// when the value is unchanged.
        /// </summary>
        public String StatusText
        {
            get { return m_statusText; }
            set
            {
                m_statusText = value;
                RaisePropertyChanged("StatusText");
            }
        }

        #endregion

        /// <summary>
        /// Created and shown only on QuickTipThread. It is reached from the UI thread only through
        /// closeAction, which marshals back onto the tip window's own dispatcher.
        /// </summary>
        Window tipsWindow = null;
        Thread QuickTipThread;
        /// <summary>
        /// Set by the closing handler before it signals the wait handle. DoQuickTip checks it after
        /// each wake, so the thread exits instead of showing another tip.
        /// </summary>
        bool QuickTipThreadStop;
        /// <summary>
        /// True while the tip dialog is open on the tip thread. The UI thread reads it to block a
        /// second tip and to set the plugin's quick-tip menu items.
        /// </summary>
        bool QuickTipIsShowing;
        /// <summary>
        /// Window bounds saved just before the emulated maximize, and restored when the window
        /// leaves that state.
        /// </summary>
        Rect m_restoreLocation;
        WindowState m_prevWindowState;
        /// <summary>
        /// Tracks the window's own Normal/Maximized state. Maximize is emulated by resizing to the
        /// screen's working area, so WindowState itself never reports Maximized for it.
        /// </summary>
        WindowState m_windowState;
        /// <summary>
        /// Manual-reset event that wakes the tip thread. Its initial state comes from the
        /// ShowQuickTip setting, so a tip appears at startup when that setting is true.
        /// </summary>
        EventWaitHandle waitForShowQuickTipEvent;
        QACTConfigManager m_qactConfig = null;
        /// <summary>
        /// Plugin for the current offline or online session. Set to null at the start of each open
        /// or connect attempt, and cleared by the closing handler after Close.
        /// </summary>
        BaseToolPlugin m_toolPlugin;


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Filled by the tip thread with a delegate that closes the open tip window. The closing
        /// handler invokes it so that window shuts before the app exits.
        /// </summary>
        private event Action closeAction;

        /// <summary>
        /// Path next to the executing assembly; the closing handler saves the configuration here.
        /// </summary>
        public static string m_ConfigFileLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\qact.cfg";
        // DANGER!!! DANGER!!! DANGER!!! DANGER!!! DANGER!!! DANGER!!! DANGER!!! 
        // Anything and Everything that is declared in the constructor of this class must be defined above this line
        public MainFormWPF()
        {
            // Starts as null and is replaced at once by the current domain.
            AppDomain currentDomain = default(AppDomain);
            // We do not want to see any pop up errors
            // So we will hook events to get all unhandled errors as and when they occur.

            currentDomain = AppDomain.CurrentDomain;
            // The handler is attached before InitializeComponent, so exceptions from building the
            // XAML tree are also shown and logged.
            currentDomain.UnhandledException += new UnhandledExceptionEventHandler(MyOuterHandler);
            InitializeComponent();
            // Lets XAML bindings such as StatusText resolve against this window.
            DataContext = this;
            String executingDir = AppDomain.CurrentDomain.BaseDirectory;
            String qactCfgFile = Path.Combine(executingDir, "qact.cfg");
            // m_qactConfig has to be loaded here, before InitializeLogger, because the log level
            // and folder are read from it.
            m_qactConfig = QACTConfigManager.GetInstance(qactCfgFile, true);
            Version assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version;
            InitializeLogger(assemblyVersion);
            String versionNumberInDisplayFormat = "v" + assemblyVersion.Major + "." + assemblyVersion.Minor + "." + assemblyVersion.Build + "." + assemblyVersion.MinorRevision;
            this.m_versionTxtBlock.Text = versionNumberInDisplayFormat;
            // Refresh the Most Recently Used File(s)
            
            RefreshMRUList();
            // Must run before the wait handle is created below, because that handle's initial
            // state is the ShowQuickTip value read here.
            ParseConfigFile();
            // Initialize the Quick Tip Window thread
            CreatContextMenu();
            waitForShowQuickTipEvent = new EventWaitHandle(HelpWindowUtils.GetInstance().ShowQuickTip, EventResetMode.ManualReset);
            // The lambda passes the closeAction field by ref, so delegates the tip thread adds
            // land in the field the closing handler reads.
            QuickTipThread = new Thread(() => { DoQuickTip(ref closeAction); });
            // WPF windows need an STA thread, and TipsViewer is created and shown on this thread.
            QuickTipThread.SetApartmentState(ApartmentState.STA);
            QuickTipThread.Start();

            // Show the tip during startup if the requirement is satisfied.
            HelpWindowUtils.GetInstance().InitializeUtils();
            // The launcher control raises these events for its buttons and MRU entries; each is
            // routed to the handler that does the work.
            m_launcher.MinimizeWindowEvent += MinimizeWindowEventHandler;
            m_launcher.CloseWindowEvent += CloseWindowEventHandler;
            m_launcher.OpenFileEvent += m_launcher_OpenFileEvent;
            m_launcher.OpenFilePathEvent += m_launcher_OpenFilePathEvent;
            m_launcher.RemoveFilePathEvent += m_launcher_RemoveFilePathEvent;
            m_launcher.ConnectTargetEvent += m_launcher_ConnectTargetEvent;
            m_launcher.ConnectionConfigurationEvent += m_launcher_ConnectionConfigurationEvent;
            m_launcher.DiffMergeEvent += m_launcher_DiffMergeEvent;
            m_launcher.ConversionWizardEvent += m_launcher_ConversionWizardEvent;
            m_launcher.ImageWizardEvent += m_launcher_ImageWizardEvent;
            m_launcher.ReleaseNotesEvent += m_launcher_ReleaseNotesEvent;
            m_launcher.UserGuideEnglishEvent += m_launcher_UserGuideEnglishEvent;
            m_launcher.UserGuideChineseEvent += m_launcher_UserGuideChineseEvent;
        }

        /// <summary>
        /// Shows the error text to the user, logs it as Critical, then rethrows it. The message box
        /// runs before logging, so the log entry is written only after the user dismisses it.
        /// </summary>
        private static void MyOuterHandler(object sender, UnhandledExceptionEventArgs args)
        {
            Exception ex = (Exception)args.ExceptionObject;
            String msg = "QACT has encountered an unexpected problem and needs to close. Please check the logs for more details and contact QACT support";
            MessageBox.Show(msg + "\r\n" + ex.Message, "Error!!!");
            Logger.Instance.LogEx(LogMsgTypes.Critical, LOGTAG, msg, ex.Message + "\r\n" + ex.StackTrace);
            throw ex;
        }

        private void InitializeLogger(Version assemblyVer)
        {
            String logFileName = String.Format("QACT_v{0}.{1}.{2}.{3}", 
                assemblyVer.Major, assemblyVer.Minor, assemblyVer.Build, assemblyVer.MinorRevision);
            LogLevels logLevel = LogLevels.Default;
            try
            {
                String logLevelStr = m_qactConfig.getStrValue("public", "Diagnostics", "LogLevel");
                logLevel = (LogLevels)Enum.Parse(typeof(LogLevels), logLevelStr);
            }
            catch (Exception ex)
            {
                logLevel = LogLevels.Default;
            }

            String logFolderPath = "QACTLogs";
            try
            {
                logFolderPath = m_qactConfig.getStrValue("public", "Diagnostics", "LogFolder");
            }
            catch(Exception e)
            {
                logFolderPath = "QACTLogs";
            }
            Logger diagLogger = (Logger)Logger.Instance;
            diagLogger.InitializeLogger(logFolderPath, logFileName, logLevel, SourceLevels.All);          
        }

        /// <summary>
        /// No-op when nothing is subscribed; otherwise passes this window and the property name to
        /// every listener.
        /// </summary>
        private void RaisePropertyChanged(String propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        /// <summary>
        /// Changes only the in-memory list; it reaches disk when the closing handler calls
        /// SaveMRUConfigFile.
        /// </summary>
        private void m_launcher_RemoveFilePathEvent(String filePath)
        {
            m_MRUMgr.MRUList.Remove(filePath);
        }

        /// <summary>
        /// Runs during window close. Order matters: the tip window is closed and QuickTipThreadStop
        /// is set before the event is signalled. The woken thread then sees the flag and returns
        /// instead of showing a new tip.
        /// </summary>
        private void m_mainFormClosing(object sender, EventArgs e)
        {
            if(m_toolPlugin != null)
            {
                m_toolPlugin.Close();
                m_toolPlugin = null;
            }
            if (QuickTipThread != null)
            {
                if (closeAction != null)
                    closeAction();
                QuickTipThreadStop = true;
                waitForShowQuickTipEvent.Set();
            }
            try
            {
                // Writes the current ShowQuickTip value back into the config before saving. A save
                // failure is logged and does not stop the MRU save that follows.
                QACTConfigManager.GetInstance().setBoolValue(HelpWindowUtils.GetInstance().ShowQuickTip, "public","BuiltInHelp", "ShowQuickTip");

                QACTConfigManager.GetInstance().SaveConfiguration(m_ConfigFileLocation);
            }
            catch (Exception Ex)
            {
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Failed to Save QACT configuration", Ex.Message + "\r\n" + Ex.StackTrace);
            }

            // Outside the try, so an exception from the MRU save is not caught here.
            m_MRUMgr.SaveMRUConfigFile();
        }

        /// <summary>
        /// Process.Start hands the URL to the system's default handler. Any failure is swallowed,
        /// so nothing happens visibly.
        /// </summary>
        private void m_launcher_UserGuideChineseEvent()
        {
            try
            {
                String link = @"https://docs.example/search/contentdocument/stream/46751?refererRoute=search%2FsearchArgs%2Fq%7C%7C80-VM407-8SC%7C%7Crows%7C%7C10%7C%7CsortField%7C%7Cscore%7C%7CsortOrder%7C%7Cdesc&dcn=80-VM407-8SC&currentPage=1&itemTotalIndex=1";
                Process.Start(link);
            }
            catch(Exception)
            {

            }
        }

        /// <summary>
        /// Same pattern as the Chinese guide: launch the URL, and ignore any failure.
        /// </summary>
        private void m_launcher_UserGuideEnglishEvent()
        {
            try
            {
                String link = @"https://docs.example/search/#search/searchArgs/q/80-VM407-16";
                Process.Start(link);
            }
            catch (Exception)
            {

            }
        }

        private void m_launcher_ReleaseNotesEvent()
        {
            ShowReleaseNotes();
        }

        /// <summary>
        /// Opens the PDF with its associated program when it exists in the executing directory;
        /// otherwise shows an error box.
        /// </summary>
        private void ShowReleaseNotes()
        {
            String releaseNotesfile = ResourcesLibrary.Utils.ExecutingDir;
            releaseNotesfile += "\\QACT_Release_Notes.pdf";
            if (File.Exists(releaseNotesfile))
            {
                Process.Start(releaseNotesfile);
            }
            else
            {
                MessageBox.Show("Cannot find \"QACT_Release_Notes.pdf\"!\r\nPlease check if it is in the installation folder.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// Modal; the launcher stays blocked until the image wizard closes.
        /// </summary>
        private void m_launcher_ImageWizardEvent()
        {
           ImageFileWizardForm imageFileWiz = new ImageFileWizardForm();
            imageFileWiz.ShowDialog();
        }
       
        /// <summary>
        /// Hooks GetQACTVersionOfFile into the wizard so it can classify the files it is given,
        /// then shows it modally.
        /// </summary>
        private void m_launcher_ConversionWizardEvent()
        {
            QACT.ConversionWizard.ConversionWizardForm displayFileConversionForm = new QACT.ConversionWizard.ConversionWizardForm(false, null, null);
            displayFileConversionForm.GetACDBVersion += GetQACTVersionOfFile;
            displayFileConversionForm.ShowDialog();
        }
        /// <summary>
        /// Returns INVALID_VER for a missing file or any extension other than .acdb or .qwsp; only
        /// the exception path shows a message box. For .qwsp, a missing root node or version
        /// attribute fills errorMsg and leaves INVALID_VER. Parsing tries plain XML first, then
        /// compressed text, then decryption plus decompression. The "loaded" flag is set true when
        /// a stage fails, and a true value sends control to the next stage.
        /// </summary>
        private QACT.QACTView.QACT_VERSION GetQACTVersionOfFile(String filePath, ref String errorMsg)
        {
            QACT.QACTView.QACT_VERSION retVal = QACT.QACTView.QACT_VERSION.INVALID_VER;
            
            if (!File.Exists(filePath))
            {
                return retVal;
            }
            // Opened with FileShare.Read, so the read-only reopenings of the same path in the
            // .qwsp branch can still open the file.
            FileStream fs = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            BinaryReader br = new BinaryReader(fs);
            try
            {
                // The comparison ignores case, so ".ACDB" and ".Acdb" also match.
                if (filePath.EndsWith(".acdb", true, null))
                {
                    // For example, a 3-byte file throws here; the catch below turns it into
                    // INVALID_VER and shows "Invalid input file".
                    if (fs.Length < ACDB_FILE_SIGNATURE_LENGTH)
                    {
                        throw new Exception(String.Format("File length ({0}) is too small to read file signature: ", fs.Length));
                    }
                    Byte[] fileSignatureBytes = br.ReadBytes(ACDB_FILE_SIGNATURE_LENGTH);
                    String sFileSignature = System.Text.Encoding.ASCII.GetString(fileSignatureBytes);
                    // The first four bytes are read as ASCII. "RIFF" or "ACDB" map to OLD2 and
                    // "QCMS" to V3. Anything else throws and falls into the INVALID_VER handler.
                    if (String.Equals(sFileSignature, @"RIFF") || String.Equals(sFileSignature, @"ACDB"))
                    {
                        retVal = QACT.QACTView.QACT_VERSION.QACT_OLD2;
                    }
                    else if (String.Equals(sFileSignature, @"QCMS"))
                    {
                        retVal = QACT.QACTView.QACT_VERSION.QACT_V3;
                    }
                    else
                    {
                        throw new Exception(String.Format("Unsupported file format with Signature: {0}\r\n", sFileSignature));
                    }
                }
                else if (filePath.EndsWith(".qwsp", true, null))
                {
                    //first read all file contents//determine version
                    StreamReader sr = new StreamReader(filePath);
                    String fileContents = sr.ReadToEnd();
                    sr.Close();

                    // With XmlResolver set to null, DTDs and external entities in the workspace
                    // are not fetched while loading.
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    Boolean loaded = false;
                    try
                    {
                        doc.LoadXml(fileContents);
                    }
                    catch (Exception ex)
                    {
                        loaded = true;
                        //Failed to load XML. Checking if the file is a compressed one'
                        Logger.Instance.Log(LogMsgTypes.Information, LOGTAG, "Failed to load XML. Checking if the file is compressed");
                    }
                    // Second stage: reads the file as text in the system default encoding and
                    // unzips it into XML.
                    if (loaded == true)
                    {
                        loaded = false;
                        //This is to fix the issue with reading compressed files with Non UTF8 encoding type
                        try
                        {
                            String fileContent = File.ReadAllText(filePath, Encoding.Default);
                            String contents= Utilities.Unzip(fileContent);
                            doc.LoadXml(contents);
                            Logger.Instance.Log(LogMsgTypes.Information, LOGTAG, "Loaded XML from compressed file " + filePath);
                        }
                        catch(Exception ex)
                        {
                            loaded = true;
                            //Failed to load XML. Checking if the file is encrypted
                            Logger.Instance.Log(LogMsgTypes.Information, LOGTAG, "Failed to load XML. Checking if the file is encrypted");
                        }
                        if (loaded == true)
                        {
                            try
                            {
                                String fileContent = File.ReadAllText(filePath, Encoding.Default);
                                String contents = Utilities.Unzip(fileContent);
                                doc.LoadXml(contents);
                                Logger.Instance.Log(LogMsgTypes.Information, LOGTAG, "Loaded XML from compressed file " + filePath);
                            }
                            catch (Exception ex)
                            {
                                loaded = true;
                                //Failed to load XML. Checking if the file is encrypted
                                Logger.Instance.Log(LogMsgTypes.Information, LOGTAG, "Failed to load XML. Checking if the file is encrypted");
                            }
                            // Last stage: decrypt into a temp file, read it, unzip and load. A
                            // failure here is logged as Error and not rethrown. The empty document
                            // then fails the WorkSpace_Data lookup and yields the wrong-format
                            // message.
                            if (loaded == true)
                            {
                                try
                                {
                                    Boolean decrypted = false;
                                    String outFile = Path.GetTempFileName();
                                    decrypted = Utilities.DecryptFile(filePath, outFile, WSP_PASSWORD);
                                    if(decrypted == true)
                                    {
                                        String fileContent = File.ReadAllText(outFile, Encoding.Default);
                                        String contents = Utilities.Unzip(fileContent);
                                        doc.LoadXml(contents);
                                        File.Delete(outFile);
                                        Logger.Instance.Log(LogMsgTypes.Information, LOGTAG, "Loaded XML from encrypted compressed file " + filePath);
                                    }
                                }
                                catch(Exception ex)
                                {
                                    Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, "Failed loading XML from "+ filePath+ ". Exception - "+ex.Message);
                                }
                            }
                        }
                    }
                    // The root element must be WorkSpace_Data. On a document that never loaded,
                    // this returns null.
                    XmlNode work_space_node = doc.SelectSingleNode("WorkSpace_Data");
                    if (work_space_node != null)
                    {
                        String versionAttrib = "WSVersID";
                        if (work_space_node.Attributes[versionAttrib] == null)
                        {
                            errorMsg = "The loaded workspace file: '" + filePath + "' does not contain correct version info. Cannot open this file.";
                        }
                        else
                        {
                            String versionVal = work_space_node.Attributes[versionAttrib].Value;
                            // Any value starting with "Badger", for example "Badger_1", counts as
                            // V3 without numeric parsing.
                            if (work_space_node.Attributes[versionAttrib].Value.StartsWith("Badger"))
                                retVal = QACT.QACTView.QACT_VERSION.QACT_V3;
                            else
                            {
                                uint uintVal;
                                // An unsigned integer version counts as V3. For example, "12345"
                                // gives V3, while "3.0" or "-1" fail to parse and give OLD2.
                                if (uint.TryParse(versionVal, out uintVal))
                                {
                                    retVal = QACT.QACTView.QACT_VERSION.QACT_V3;
                                }
                                else
                                {
                                    retVal = QACT.QACTView.QACT_VERSION.QACT_OLD2;
                                }
                            }
                        }
                    }
                    else
                    {
                        errorMsg = "The loaded workspace file has a wrong format.";
                    }
                }
            }
            catch (Exception ex)
            {
                retVal = QACT.QACTView.QACT_VERSION.INVALID_VER;
                String callerFileMsg = "Invalid input file - " + filePath;
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG,
                                      callerFileMsg, ex.Message + "\r\n" + ex.StackTrace);
                MessageBox.Show(callerFileMsg, "File Processing Error", MessageBoxButton.OK,
                                                   MessageBoxImage.Error);
            }
            // Both readers are closed on both the normal and the exception path, since the catch
            // does not rethrow.
            br.Close();
            fs.Close();
            return retVal;
        }

        /// <summary>
        /// Kept in a field so the wizard's cancel handler can close the dialog it belongs to.
        /// </summary>
        private DesignerWindow diffMergeWindow;
        /// <summary>
        /// Shows the wizard modally, centered on this window. The view is disposed only after
        /// ShowDialog returns, whether through cancel or another close.
        /// </summary>
        private void m_launcher_DiffMergeEvent()
        {
            DiffMergeWizardView view = new DiffMergeWizardView();
            diffMergeWindow = new DesignerWindow("Diff Merge Wizard", view, 750, 450);
            diffMergeWindow.Owner = this;

            view.OnCancelRequested += diffMergeWizard_OnCancelRequested;
            diffMergeWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            diffMergeWindow.ShowDialog();
            view.Dispose();
        }

        /// <summary>
        /// Closing the window makes the pending ShowDialog in m_launcher_DiffMergeEvent return.
        /// </summary>
        void diffMergeWizard_OnCancelRequested()
        {
            if (diffMergeWindow != null)
            {
                diffMergeWindow.Close();
            }
        }

        void m_mainForm_SessionIsClosed()
        {
            CloseSession();
        }

        void m_mainForm_CloseWindowEvent()
        {
            CloseWindow();
        }

        /// <summary>
        /// The session is torn down first, so the plugin and connection are released before Close
        /// raises the window's closing handler.
        /// </summary>
        private void CloseWindow()
        {
            CloseSession();
            Close();
        }

        /// <summary>
        /// Dispatcher.Invoke is synchronous, but at Background priority it waits until
        /// higher-priority work, such as rendering, has run. This lets the status text and wait
        /// cursor appear before teardown. The cursor is cleared only after the analytics call
        /// returns.
        /// </summary>
        private void CloseSession()
        {
            StatusText = CLOSING_SESSION_STATUS;
            Mouse.OverrideCursor = Cursors.Wait;

            Dispatcher.Invoke(
                            new Action(delegate
                            {
                                if (m_toolPlugin != null)
                                {
                                    // Only the drag event is unsubscribed here; the plugin's other
                                    // events hooked in InitializeView remain attached.
                                    m_toolPlugin.MouseMovementEvent_TP -= m_mainForm_MouseMoveEvent;
                                    m_toolPlugin.Close();
                                }
                                // Restores dragging of the launcher view; InitializeView removed
                                // this handler while a plugin view was shown.
                                this.MouseDown += Window_MouseDown;
                                if(m_ConnectionManager != null)
                                {
                                    m_ConnectionManager.Dispose();
                                    m_ConnectionManager = null;
                                }

                                if (m_ConnectionManager != null)
                                {
                                    m_ConnectionManager.Dispose();
                                    m_ConnectionManager = null;
                                }
                                StatusText = "";
                                // Undoes the emulated maximize with the bounds saved by
                                // MaximizeWindowEventHandler, so the launcher reappears at its
                                // earlier size and place.
                                if(m_windowState == WindowState.Maximized)
                                {
                                    Height = m_restoreLocation.Height;
                                    Width = m_restoreLocation.Width;
                                    Left = m_restoreLocation.X;
                                    Top = m_restoreLocation.Y;
                                    m_windowState = WindowState.Normal;
                                }
                                // Swaps the plugin view out for the launcher, then reloads the MRU
                                // list so entries added during the session show up.
                                m_contentPresenter.Content = m_launcher;
                                RefreshMRUList();
                            }),
                            DispatcherPriority.Background);

            // Send Analytics data comes from here
            var splashScreenObj = SplashScreen.GetSplashScreenInstance();
            splashScreenObj.SendAnalytiscsData();

            Mouse.OverrideCursor = null;
        }

        private void CloseWindowEventHandler()
        {
            CloseWindow();
        }

        /// <summary>
        /// Sets the status first and runs the connection at Background priority, so the status text
        /// renders before the connection dialog blocks.
        /// </summary>
        private void m_launcher_ConnectTargetEvent()
        {
            StatusText = CONNECTING_TARGET_STATUS;
            Dispatcher.Invoke(
                           new Action(delegate
                           {
                               ConnectATarget();
                           }),
                           DispatcherPriority.Background);
               
        }

        /// <summary>
        /// Uses the same deferred pattern as the connect handler, without a status message.
        /// </summary>
        private void m_launcher_ConnectionConfigurationEvent()
        {
            Dispatcher.Invoke(
                           new Action(delegate
                           {
                               ConnectionConfiguration();
                           }),
                           DispatcherPriority.Background);
        }

        /// <summary>
        /// Used when an MRU entry is picked; the path skips the file dialog and goes straight to
        /// OpenAFile.
        /// </summary>
        private void m_launcher_OpenFilePathEvent(string filePath)
        {
            StatusText = OPENING_FILE_STATUS;
            Dispatcher.Invoke(
                               new Action(delegate
                               {
                                   OpenAFile(filePath);
                               }),
                               DispatcherPriority.Background);
        }

        private void m_launcher_OpenFileEvent()
        {
            OpenAFile();
        }

        /// <summary>
        /// Creates the manager only once; later calls reuse it and just push it to the launcher
        /// control again.
        /// </summary>
        private void RefreshMRUList()
        {
            if (m_MRUMgr == null)
            {
                m_MRUMgr = new MRUManager();
            }

            m_launcher.RefreshMRUList(m_MRUMgr);
        }

        /// <summary>
        /// Any failure leaves HelpWindowUtils at its existing values. If reading ShowQuickTip
        /// throws, ShowQuickTipIdx is not read either.
        /// </summary>
        private void ParseConfigFile()
        {
            QACTConfigManager qactConfigMgr = QACTConfigManager.GetInstance(m_ConfigFileLocation, true);
            try
            {
                HelpWindowUtils.GetInstance().ShowQuickTip = qactConfigMgr.getBoolValue("public", "BuiltInHelp", "ShowQuickTip");
                HelpWindowUtils.GetInstance().ShowQuickTipIdx = qactConfigMgr.getIntValue("public", "BuiltInHelp", "ShowQuickTipIdx");
            }
            catch (Exception)
            {         
            }
        }

        /// <summary>
        /// Has an effect only for QACT-type plugins; with no plugin or another type, the call is
        /// ignored.
        /// </summary>
        private void EnableShowQuickTipMenu(Boolean b)
        {
            if (m_toolPlugin != null && m_toolPlugin.ToolPlugin_Type == TOOLPLUGIN_TYPE.QACT)
            {
                ((IQACTToolPlugin)m_toolPlugin).EnableShowQuickTipOnStartMenu(b);
            }
        }
        private void EnableViewQuickTipToolStripMenuItem(Boolean b)
        {
            if (m_toolPlugin != null && m_toolPlugin.ToolPlugin_Type == TOOLPLUGIN_TYPE.QACT)
            {
                ((IQACTToolPlugin)m_toolPlugin).EnableViewQuickTipToolStripMenuItem(b);
            }
        }

        /// <summary>
        /// Loop body of the tip thread. It waits for the event, shows one modal TipsViewer, and
        /// restores the plugin's quick-tip menus when the tip closes. It repeats until
        /// QuickTipThreadStop is set.
        /// </summary>
        private void DoQuickTip(ref Action closeAction)
        {
            try
            {
                while (!QuickTipThreadStop)
                {
                    // WaitOne has no timeout, so the thread sleeps until the event is set. The
                    // event is manual-reset, so it is reset at once; otherwise the loop would keep
                    // reopening tips.
                    if (waitForShowQuickTipEvent.WaitOne())
                    {
                        waitForShowQuickTipEvent.Reset();

                        if (QuickTipThreadStop)
                            return;
                        //'false' means disable operations that might affect the behavior of QuickTip
                        EnableShowQuickTipMenu(false);
                        EnableViewQuickTipToolStripMenuItem(false);
                        QuickTipIsShowing = true;
                        tipsWindow = new TipsViewer();
                        // A window has to be closed on the thread that owns it, so the delegate
                        // posts Close to the tip window's dispatcher rather than calling it
                        // directly.
                        closeAction += () => tipsWindow.Dispatcher.BeginInvoke(
                                                     new ThreadStart(() => tipsWindow.Close()));
                        // Blocks this thread and runs its message loop until the tip window
                        // closes.
                        tipsWindow.ShowDialog();
                        QuickTipIsShowing = false;
                        EnableShowQuickTipMenu(true);
                        EnableViewQuickTipToolStripMenuItem(true);
                        // Cleared after the dialog ends, so a later close of the app does not try
                        // to close a window that is already gone.
                        closeAction = null;
                        if (tipsWindow != null)
                            tipsWindow.Close();
                        tipsWindow = null;
                    }
                }
            }
            catch (Exception E)
            {
                // An exception ends the thread. m_mainForm_ViewQuickTipWindowEvent then sees it is
                // no longer alive and ignores requests.
                String msg = "Cannot not show QuickTip.";
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, msg,
                                  E.Message + "\r\n" + E.StackTrace);
            }
        }

        private void CreatContextMenu()
        {
          
        }

        /// <summary>
        /// Minimizes through the real WindowState and also records it in m_windowState.
        /// </summary>
        private void MinimizeWindowEventHandler()
        {
            WindowState = WindowState.Minimized;
            m_windowState = WindowState.Minimized;
        }

        /// <summary>
        /// Toggles the emulated maximize and returns true when the window ends up maximized. It
        /// fills the working area (which excludes the taskbar) of the screen under the mouse
        /// cursor. For example, on a 1920x1080 screen with a 40-pixel taskbar, the window becomes
        /// 1920x1040 at (0,0).
        /// </summary>
        private bool MaximizeWindowEventHandler()
        {
            if(m_windowState == WindowState.Maximized)
            {
                Height = m_restoreLocation.Height;
                Width = m_restoreLocation.Width;
                Left = m_restoreLocation.X;
                Top = m_restoreLocation.Y;
                m_windowState = WindowState.Normal;
                return false;
            }
            // The current bounds are saved before resizing, so the restore branch above can put
            // them back.
            m_restoreLocation = new Rect()
                                    {
                                        X = Left,
                                        Y = Top,
                                        Width = Width,
                                        Height = Height
                                    };
            System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromPoint(System.Windows.Forms.Cursor.Position);
            Height = screen.WorkingArea.Height;
            Width = screen.WorkingArea.Width;
            Left = screen.WorkingArea.X;
            Top = screen.WorkingArea.Y;
            m_windowState = WindowState.Maximized;
            return true;
        }

        /// <summary>
        /// Lets the user drag the borderless launcher window with the left button.
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                DragMove();
            }
        }

        /// <summary>
        /// The last filter index the user chose; each new dialog starts on it.
        /// </summary>
        CalibrationFilesFilter m_OFD_FF_IDX = CalibrationFilesFilter.ALL_FILES;
        /// <summary>
        /// filePath is written only when the user confirms; on cancel or close the caller's value
        /// is left as it was.
        /// </summary>
        private bool? ShowOpenFileDialog(ref String filePath, CalibrationFilesFilter ffIdx)
        {
            Microsoft.Win32.OpenFileDialog fileDialog = new Microsoft.Win32.OpenFileDialog();
            fileDialog.Filter = "Workspace files (*.qwsp)|*.qwsp";
            fileDialog.Title = "Open A File";
            fileDialog.FilterIndex = (int)ffIdx;
            bool? boolResult = fileDialog.ShowDialog();
            if (boolResult == true)
            {
                filePath = fileDialog.FileName;
                m_OFD_FF_IDX = (CalibrationFilesFilter)fileDialog.FilterIndex;
            }
            return boolResult;
        }
        /// <summary>
        /// On cancel the launcher's controls are enabled again, since no open runs to do that.
        /// </summary>
        private void OpenAFile()
        {
            String fPath = "";
            if (ShowOpenFileDialog(ref fPath, m_OFD_FF_IDX) == true)
            {
                StatusText = OPENING_FILE_STATUS;
                Dispatcher.Invoke(
                               new Action(delegate
                               {
                                   OpenAFile(fPath);
                               }),
                               DispatcherPriority.Background);
            }
            else
            {
                m_launcher.EnableAllControls();
            }
        }

        /// <summary>
        /// Hooks the plugin's window, session, status and quick-tip events. The quick-tip menu
        /// items start disabled if a tip is already open. The window's MouseDown drag is removed
        /// because the plugin raises MouseMovementEvent_TP to drag the window instead.
        /// </summary>
        private void InitializeView()
        {
            m_toolPlugin.MouseMovementEvent_TP += m_mainForm_MouseMoveEvent;
            m_toolPlugin.MinimizeWindowEvent_TP += MinimizeWindowEventHandler;
            m_toolPlugin.MaximizeWindowEvent_TP += MaximizeWindowEventHandler;
            m_toolPlugin.CloseApplicationEvent_TP += m_mainForm_CloseWindowEvent;
            m_toolPlugin.CloseSessionEvent_TP += m_mainForm_SessionIsClosed;
            m_toolPlugin.ViewQuickTipWindowEvent_TP += m_mainForm_ViewQuickTipWindowEvent;
            m_toolPlugin.UpdateStatusBarEvent_TP += m_mainForm_SetStatusEvent;
            if (m_toolPlugin.ToolPlugin_Type == TOOLPLUGIN_TYPE.QACT)
            {
                ((IQACTToolPlugin)m_toolPlugin).EnableShowQuickTipOnStartMenu(!QuickTipIsShowing);
                ((IQACTToolPlugin)m_toolPlugin).EnableViewQuickTipToolStripMenuItem(!QuickTipIsShowing);
            }
            this.MouseDown -= Window_MouseDown;
        }

        private void m_mainForm_MouseMoveEvent()
        {
            DragMove();
        }

        private void m_mainForm_SetStatusEvent(String s)
        {
            StatusText = s;
        }

        /// <summary>
        /// Returns true only for Yes. The title includes the current time, shown as month/day/year
        /// and hour:minute.
        /// </summary>
        private Boolean ContinueWithoutCodecPlugin()
        {
            String warningMsg = string.Empty;

            warningMsg = "Unable to find suitable Codec Plugin for the ACDB Files (s)." + "\r\n\r\n" + "-- Select 'Yes' to continue without Codec Features Tuning." + "\r\n" + "-- Select 'No' to close this session.";

            MessageBoxResult mbr = MessageBox.Show(warningMsg, "Warning! " + System.DateTime.Now.ToString(@"[MM\/dd\/yyyy HH:mm]"), MessageBoxButton.YesNo);

            if (mbr == MessageBoxResult.Yes)
                return true;
            else
                return false;
        }
        /// <summary>
        /// The profiler brackets the whole open. The plugin is chosen from the path; if no plugin
        /// is found or OpenFile fails, the launcher view stays. Only a successful open hooks the
        /// view and adds the path to the MRU list. Cursor, status and launcher controls are reset
        /// in every case.
        /// </summary>
        public void OpenAFile(String strFilePath)
        {

            PerformanceProfiler.Instance.Start(ACTION.OpenFile);
            Mouse.OverrideCursor = Cursors.Wait;
            m_toolPlugin = null;
            UserControl ctrlContent = null;
            Boolean ret = false;

            if (ToolPluginManager.GetToolPlugin_Offline(strFilePath, out m_toolPlugin))
            {
                if (m_toolPlugin.OpenFile(strFilePath, out ctrlContent))
                {
                    m_contentPresenter.Content = ctrlContent;
                    ret = true;
                }
            }

            if (ret)
            {
                InitializeView();
                m_MRUMgr.AddRecentFile(strFilePath);
            }
            
            Mouse.OverrideCursor = null;
            StatusText = "";
            PerformanceProfiler.Instance.Stop(ACTION.OpenFile);
            m_launcher.EnableAllControls();
        }

        /// <summary>
        /// Does nothing if the tip thread has ended or a tip is already showing; otherwise it
        /// signals the event that wakes DoQuickTip.
        /// </summary>
        private void m_mainForm_ViewQuickTipWindowEvent()
        {
            try
            {
                if (QuickTipThread == null || (QuickTipThread != null && !QuickTipThread.IsAlive))
                {
                    return;
                }
                if(QuickTipIsShowing)
                {
                    return;
                }
                waitForShowQuickTipEvent.Set();
            }
            catch(Exception E)
            {
                String msg = "Exception in m_mainForm_ViewQuickTipWindowEvent()";
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, msg,
                                  E.Message + "\r\n" + E.StackTrace);
            }
            
        }
        /// <summary>
        /// A new instance is created by each connect or configuration request; CloseSession
        /// disposes it.
        /// </summary>
        ConnectionManager m_ConnectionManager = null;
        /// <summary>
        /// CM_SUCCESS only stores the plugin config. CM_CONNECT_TO_DEVICE is the result that
        /// goes on to connect with the returned device. The config reaches qact.cfg only when the
        /// window closes.
        /// </summary>
        private void ConnectATarget()
        {
            // Launcher controls stay disabled on the CM_CONNECT_TO_DEVICE path. They are
            // re-enabled later by the online connect's failure branch or its completion handler.
            Mouse.OverrideCursor = Cursors.Wait;
            m_launcher.DisableAllControls(); 
            m_ConnectionManager = new ConnectionManager();
                    String connectionPluginConfig ="";
            if(m_qactConfig != null)
            {
                connectionPluginConfig = m_qactConfig.ConnectionPluginConfig;
            }
            IConnectedDeviceInfo connectionObj;
            CMResult cmResult = m_ConnectionManager.ShowConnectedDeviceList(ref connectionPluginConfig, out connectionObj);
            if (cmResult.Code == CMResult.CM_RESULT.CM_SUCCESS)
            {
                m_qactConfig.ConnectionPluginConfig = connectionPluginConfig;
                StatusText = "";
                m_launcher.EnableAllControls();
            }
            else if (cmResult.Code == CMResult.CM_RESULT.CM_CONNECT_TO_DEVICE)
            {
                m_qactConfig.ConnectionPluginConfig = connectionPluginConfig;
                ConnectATarget(connectionObj);
            }
            else if(cmResult.Code == CMResult.CM_RESULT.CM_NO_DEVICE_SELECTED)
            {
                StatusText = "";
                m_launcher.EnableAllControls();
            }
            else
            {
                // Any other result code, including errors, gets this generic warning, and the
                // launcher is reset.
                MessageBox.Show(
                            "Cannot connect to a device. No phones were found. Check connection and try again.\r\n"+
                            "Please check logs for more detials", "Connect To Device", MessageBoxButton.OK,
                            MessageBoxImage.Warning);
                StatusText = "";
                m_launcher.EnableAllControls();
            }
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Picks a plugin by connection type and subscribes to its progress and completion events
        /// before calling Connect, so no early notification is missed. If Connect returns false,
        /// both events are unsubscribed and the launcher is reset. The profiler brackets only the
        /// lookup and the Connect call.
        /// </summary>
        void ConnectATarget(IConnectedDeviceInfo curDevInfo)
        {
            PerformanceProfiler.Instance.Start(ACTION.Connection);
            m_toolPlugin = null;
             
            if (ToolPluginManager.GetToolPlugin_Online(curDevInfo.ConnectionType, out m_toolPlugin))
            {
                m_toolPlugin.OnOnlineConnectionProgressChanged_TP += m_toolPlugin_OnOnlineConnectionProgressChanged_TP;
                m_toolPlugin.OnOnlineConnectionComplete_TP += m_toolPlugin_OnOnlineConnectionComplete_TP;
                if (!m_toolPlugin.Connect(curDevInfo))
                {
                    m_toolPlugin.OnOnlineConnectionProgressChanged_TP -= m_toolPlugin_OnOnlineConnectionProgressChanged_TP;
                    m_toolPlugin.OnOnlineConnectionComplete_TP -= m_toolPlugin_OnOnlineConnectionComplete_TP;
                    StatusText = "";
                    m_launcher.EnableAllControls();
                }
            }
            else
            {
                MessageBox.Show(
                            "Cannot connect to " + curDevInfo.DeviceName + ". No tool supports its connection type.",
                            "Connect To Device", MessageBoxButton.OK, MessageBoxImage.Warning);
                StatusText = "";
                m_launcher.EnableAllControls();
            }
           
            PerformanceProfiler.Instance.Stop(ACTION.Connection);
        }

        /// <summary>
        /// Dispatcher.CurrentDispatcher is the dispatcher of the thread that raised the event; the
        /// status is set through it.
        /// </summary>
        void m_toolPlugin_OnOnlineConnectionProgressChanged_TP(String obj)
        {
            Dispatcher.CurrentDispatcher.Invoke(
                    new Action(delegate
                    {
                        StatusText = obj;
                    }),
                    new object[] { });
        }

        /// <summary>
        /// Only the progress handler is unsubscribed here; the completion handler stays attached. A
        /// null control means the connection produced no view, so only the status is cleared.
        /// Launcher controls are re-enabled in both cases.
        /// </summary>
        void m_toolPlugin_OnOnlineConnectionComplete_TP(UserControl obj)
        {
            m_toolPlugin.OnOnlineConnectionProgressChanged_TP -= m_toolPlugin_OnOnlineConnectionProgressChanged_TP;
            if (obj != null)
            {
                m_contentPresenter.Content = obj;
                InitializeView();
            }
            else
            {
                StatusText = "";
            }
            m_launcher.EnableAllControls(); 
        }
        
        /// <summary>
        /// Connection Configuration. Used to configure the setting for a connection plugin.
        /// Basically, shows the GUI of the Plugin and then saves the setting of it.
        /// </summary>
        /// 
        private void ConnectionConfiguration()
        {
            // Mirrors ConnectATarget's handling of result codes. Unexpected codes are only logged
            // with their description, with no message box.
            m_launcher.DisableAllControls();
            String connectionPluginConfig = "";
            if(m_qactConfig != null)
            {
                connectionPluginConfig = m_qactConfig.ConnectionPluginConfig;
            }
            m_ConnectionManager = new ConnectionManager();
            IConnectedDeviceInfo devInfo;
            CMResult cmResult = m_ConnectionManager.ShowConnectionConfigurationDlg(ref connectionPluginConfig, out devInfo);
            if (cmResult.Code == CMResult.CM_RESULT.CM_SUCCESS)
            {
                m_launcher.EnableAllControls();
                m_qactConfig.ConnectionPluginConfig = connectionPluginConfig;
                return;
            }
            else if (cmResult.Code == CMResult.CM_RESULT.CM_CONNECT_TO_DEVICE)
            {
                m_qactConfig.ConnectionPluginConfig = connectionPluginConfig;
                ConnectATarget(devInfo);
                return;
            }
            else if(cmResult.Code == CMResult.CM_RESULT.CM_NO_DEVICE_SELECTED)
            {
                m_launcher.EnableAllControls();
                return;
            }
            m_launcher.EnableAllControls();
            Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, "Error when connection dialog is closed!!\r\n" + cmResult.Code + ": " + cmResult.Description);
        }

        void DisableADIERTCView()
        {
        }

        /// <summary>
        /// On minimize it remembers the tracked state (Normal or the emulated Maximized). On
        /// restore it brings that state back, so a window maximized by resizing is still treated as
        /// maximized afterward.
        /// </summary>
        private void m_mainFormWpf_StateChanged(object sender, EventArgs e)
        {
            if(WindowState == WindowState.Minimized)
            {
                m_prevWindowState = m_windowState;
                m_windowState = WindowState.Minimized;
                return;
            }
            m_windowState = m_prevWindowState;
        }
    }
}
