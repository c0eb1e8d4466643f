/*
 * Implements a WPF launcher panel that shows a most-recently-used file list and a set of action
 * and help buttons, none of which does any work itself. Each button raises a parameterless event
 * for the hosting code to handle, and the list's open and remove actions raise events that carry
 * the item's full path. The open-file and connect buttons disable every control and leave them
 * disabled after their event returns, so something outside those handlers has to call
 * EnableAllControls. The diff/merge, conversion and image wizard buttons disable the controls only
 * while their event handlers run. The list is rebuilt from an MRUManager by RefreshMRUList and is
 * handled through double-click, Return and Delete keys, and context-menu handlers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Resources;
using ResourcesLibrary;

// AVTDiagnostics
using obviro.mm.avt.Diagnostics.Logging;

namespace Launcher
{
    /// <summary>
    /// Interaction logic for MainFormLauncher.xaml
    /// </summary>
    public partial class MainFormLauncher : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Tag passed to Logger with every error this control logs, so its entries can be told
        /// apart in the log.
        /// </summary>
        private const string LOGTAG = "QACTLauncher";

        #region Public Methods

        /// <summary>
        /// Constructor
        /// </summary>
        public MainFormLauncher()
        {
            // Designer built initialization
            InitializeComponent();

            // Set up data context to allow binding
            this.DataContext = this;
        }

        /// <summary>
        /// Refresh the MRU file list with the latest MRU list.
        /// </summary>
        public void RefreshMRUList(MRUManager MRUMgr)
        {
            // Existing items, and with them any selection, are discarded so the list matches
            // MRUList exactly and in the same order.
            m_mruFileList.Items.Clear();

            foreach (string filePath in MRUMgr.MRUList)
            {
                // The extension match is case-sensitive apart from the two spellings given, so for
                // example "C:\p\x.Acdb" matches no case and is left out without a message, as is
                // any other extension.
                switch (System.IO.Path.GetExtension(filePath))
                {
                    case ".acdb":
                    case ".ACDB":
                        // The item's subtype records which kind of file it is; code elsewhere in
                        // this control finds the path by casting to each subtype in turn.
                        m_mruFileList.Items.Add(new MRUAcdbFileItem(filePath));
                        break;

                    case ".qwsp":
                    case ".QWSP":
                        m_mruFileList.Items.Add(new MRUQwspFileItem(filePath));
                        break;
                }
            }
        }

        /// <summary>
        /// Disable all the action buttons.
        /// </summary>
        internal void DisableAllControls()
        {
            // The MRU list is disabled along with the buttons, which also stops its double-click
            // and key handlers from receiving input.
            m_openFileBtn.IsEnabled = false;
            m_connectTargetBtn.IsEnabled = false;
            m_diffMergeBtn.IsEnabled = false;
            m_imageWizardBtn.IsEnabled = false;
            m_conversionWizardBtn.IsEnabled = false;
            m_releaseNotesBtn.IsEnabled = false;
            m_userGuideChineseBtn.IsEnabled = false;
            m_userGuideEnglishBtn.IsEnabled = false;
            m_mruFileList.IsEnabled = false;
            m_connectConfigBtn.IsEnabled = false;
        }

        /// <summary>
        /// Enable all the action buttons.
        /// </summary>
        internal void EnableAllControls()
        {
            // Covers the same controls as DisableAllControls, so a control added to one method
            // needs adding to the other or it will stay in one state.
            m_openFileBtn.IsEnabled = true;
            m_connectTargetBtn.IsEnabled = true;
            m_diffMergeBtn.IsEnabled = true;
            m_imageWizardBtn.IsEnabled = true;
            m_conversionWizardBtn.IsEnabled = true;
            m_releaseNotesBtn.IsEnabled = true;
            m_userGuideChineseBtn.IsEnabled = true;
            m_userGuideEnglishBtn.IsEnabled = true;
            m_mruFileList.IsEnabled = true;
            m_connectConfigBtn.IsEnabled = true;
        }

        #endregion

        #region GUI Event Handlers

        // Main nav buttons
        private void minBtn_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            // An event with no subscribers is null, so every raise in this control is guarded;
            // minimizing is left to the subscriber.
            if (MinimizeWindowEvent != null)
            {
                MinimizeWindowEvent();
            }
        }
        private void closeBtn_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            // When App reports an attached console, it is released before the host is told to
            // close.
            if (App.IsConsoleAttached)
            {
                App.FreeConsole();
            }

            if (CloseWindowEvent != null)
            {
                CloseWindowEvent();
            }
        }

        // Action
        private void m_openFileBtn_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            // Nothing in this method re-enables the controls after OpenFileEvent returns; that is
            // left to whoever later calls EnableAllControls.
            DisableAllControls();

            if (OpenFileEvent != null)
            {
                OpenFileEvent();
            }
        }
        private void m_connectTargetBtn_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            DisableAllControls();

            if (ConnectTargetEvent != null)
            {
                ConnectTargetEvent();
            }
        }
        private void m_connectConfigBtn_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            DisableAllControls();

            if (ConnectionConfigurationEvent != null)
            {
                ConnectionConfigurationEvent();
            }
        }

        // Content Modification
        private void m_diffMergeBtn_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            // The controls are disabled only while DiffMergeEvent's handlers run synchronously; if
            // a handler throws, EnableAllControls is not reached.
            DisableAllControls();
            
            if (DiffMergeEvent != null)
            {
                DiffMergeEvent();
            }

            EnableAllControls();
        }
        private void m_conversionWizardBtn_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            DisableAllControls();

            if (ConversionWizardEvent != null)
            {
                ConversionWizardEvent();
            }

            EnableAllControls();
        }
        private void m_imageWizardBtn_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            DisableAllControls();

            if (ImageWizardEvent != null)
            {
                ImageWizardEvent();
            }

            EnableAllControls();
        }

        // Help
        private void m_releaseNotesBtn_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            // Help buttons raise their event without disabling any controls.
            if (ReleaseNotesEvent != null)
            {
                ReleaseNotesEvent();
            }
        }
        private void m_userGuideEnglishBtn_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            if (UserGuideEnglishEvent != null)
            {
                UserGuideEnglishEvent();
            }
        }
        private void m_userGuideChineseBtn_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            if (UserGuideChineseEvent != null)
            {
                UserGuideChineseEvent();
            }
        }

        // MRU File List

        protected void mruItemDoubleClickHandler(System.Object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Disables before opening; OpenFilePath re-enables the controls only when the file is
            // missing, so on a successful open they stay disabled while OpenFilePathEvent is
            // handled.
            DisableAllControls();
            OpenSelectedFilePath();
        }

        #endregion

        #region Event definitions

        /// <summary>
        /// All events except OpenFilePathEvent and RemoveFilePathEvent take no arguments; the
        /// subscriber decides what each action does.
        /// </summary>
        public delegate void MinimizeWindowDelegate();
        public event MinimizeWindowDelegate MinimizeWindowEvent;

        public delegate void CloseWindowDelegate();
        public event CloseWindowDelegate CloseWindowEvent;

        public delegate void OpenFileDelegate();
        public event OpenFileDelegate OpenFileEvent;

        /// <summary>
        /// Carries the full path taken from the item's FilePathToDisplay, raised only after the
        /// file was found to exist.
        /// </summary>
        public delegate void OpenFilePathDelegate(string filePath);
        public event OpenFilePathDelegate OpenFilePathEvent;

        /// <summary>
        /// Raised once per removed item so the subscriber can drop the path from its own store;
        /// this control only removes its list item.
        /// </summary>
        public delegate void RemoveFilePathDelegate(string filePath);
        public event RemoveFilePathDelegate RemoveFilePathEvent;

        public delegate void ConnectTargetDelegate();
        public event ConnectTargetDelegate ConnectTargetEvent;

        public delegate void ConnectionConfigurationDelegate();
        public event ConnectionConfigurationDelegate ConnectionConfigurationEvent;

        public delegate void DiffMergeDelegate();
        public event DiffMergeDelegate DiffMergeEvent;

        public delegate void ConversionWizardDelegate();
        public event ConversionWizardDelegate ConversionWizardEvent;

        public delegate void ImageWizardDelegate();
        public event ImageWizardDelegate ImageWizardEvent;

        public delegate void ReleaseNotesDelegate();
        public event ReleaseNotesDelegate ReleaseNotesEvent;

        public delegate void UserGuideEnglishDelegate();
        public event UserGuideEnglishDelegate UserGuideEnglishEvent;

        public delegate void UserGuideChineseDelegate();
        public event UserGuideChineseDelegate UserGuideChineseEvent;

        #endregion

        #region Private Methods

        /// <summary>
        /// Resolves the selected item's path by trying both subtypes; at most one cast succeeds
        /// because the types are siblings, and an empty result means nothing openable was selected.
        /// </summary>
        private void OpenSelectedFilePath()
        {

            string selectedFilePath = "";

            if (m_mruFileList.SelectedItem != null)
            {
                MRUAcdbFileItem acdbItem = m_mruFileList.SelectedItem as MRUAcdbFileItem;

                if (acdbItem != null)
                {
                    selectedFilePath = acdbItem.FilePathToDisplay;
                }

                MRUQwspFileItem qwspItem = m_mruFileList.SelectedItem as MRUQwspFileItem;

                if (qwspItem != null)
                {
                    selectedFilePath = qwspItem.FilePathToDisplay;
                }
            }

            if (selectedFilePath != "")
            {
                OpenFilePath(selectedFilePath);
            }
        }

        private void OpenFilePath(string filePath)
        {
            try
            {
                // A missing file does not raise OpenFilePathEvent; instead the user may choose to
                // drop the path from the list.
                if (File.Exists(filePath) == false)
                {
                    MessageBoxResult result = System.Windows.MessageBox.Show(
                                                "Following path does not exist. \r\n " +
                                                filePath + " \r\n" +
                                                "\r\nWould you like to remove it from the list?",
                                                 "Warning!", System.Windows.MessageBoxButton.YesNo);
                    if (MessageBoxResult.Yes == result)
                    {
                        RemoveSelectedFilePath();
                    }
                    // Controls are re-enabled whichever answer was given, because no open will
                    // follow.
                    EnableAllControls();
                    return;
                }
            }
            catch (Exception accessExcep)
            {
                // Logs the message and stack trace, tells the user, and returns without raising
                // OpenFilePathEvent.
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Exception: Unable to access file path!", (accessExcep.Message + "\r\n" + accessExcep.StackTrace));
                System.Windows.MessageBox.Show("Unable to access file path!", "Error!");
                return;
            }

            // Reached only when File.Exists returned true inside the try block.
            if (OpenFilePathEvent != null)
            {
                OpenFilePathEvent(filePath);
            }
        }

        /// <summary>
        /// Uses the same existence check as OpenFilePath but never changes the enabled state of the
        /// controls.
        /// </summary>
        private void OpenContainingFolder(string filePath)
        {
            MessageBoxResult result;

            try
            {
                // Check if the file exists or not.
                if (File.Exists(filePath) == false)
                {
                    result = System.Windows.MessageBox.Show("Following path does not exist. \r\n " + filePath +
                        " \r\n" + "\r\nWould you like to remove it from the list?",
                         "Warning!", System.Windows.MessageBoxButton.YesNo);
                    if (MessageBoxResult.Yes == result)
                    {
                        RemoveSelectedFilePath();
                        return;
                    }
                    else
                    {
                        return;
                    }
                }
            }
            catch (Exception accessExcep)
            {
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Exception: Unable to access file path!", (accessExcep.Message + "\r\n" + accessExcep.StackTrace));
                System.Windows.MessageBox.Show("Unable to access file path!", "Error!");
                return;
            }

            FileInfo fileInfo = new FileInfo(filePath);
            if (fileInfo != null)
            {
                // The "/select," switch makes Explorer open the parent folder with the file
                // highlighted; the path is quoted so spaces in it survive as one argument.
                Process.Start("explorer.exe", "/select,\"" + filePath + "\"");
            }
        }

        /// <summary>
        /// Removes the selected item from the list and then raises RemoveFilePathEvent with its
        /// path; the path must be read first because the selection is gone once the item is
        /// removed.
        /// </summary>
        private void RemoveSelectedFilePath()
        {
            string selectedFilePath = "";

            if (m_mruFileList.SelectedItem != null)
            {
                MRUAcdbFileItem acdbItem = m_mruFileList.SelectedItem as MRUAcdbFileItem;

                if (acdbItem != null)
                {
                    selectedFilePath = acdbItem.FilePathToDisplay;
                }

                MRUQwspFileItem qwspItem = m_mruFileList.SelectedItem as MRUQwspFileItem;

                if (qwspItem != null)
                {
                    selectedFilePath = qwspItem.FilePathToDisplay;
                }

                // Remove the item from the list.
                m_mruFileList.Items.Remove(m_mruFileList.SelectedItem);
            }

            // The event is raised only when a path was resolved, so pressing Delete with nothing
            // selected notifies no one.
            if (selectedFilePath != "")
            {
                if (RemoveFilePathEvent != null)
                {
                    RemoveFilePathEvent(selectedFilePath);
                }
            }
        }

        /// <summary>
        /// Raises RemoveFilePathEvent for every item and then empties the list in one step.
        /// </summary>
        private void RemoveAllFilePaths()
        {
            foreach (Object item in m_mruFileList.Items)
            {
                string itemFilePath = "";

                MRUAcdbFileItem acdbItem = item as MRUAcdbFileItem;

                if (acdbItem != null)
                {
                    itemFilePath = acdbItem.FilePathToDisplay;
                }

                MRUQwspFileItem qwspItem = item as MRUQwspFileItem;

                if (qwspItem != null)
                {
                    itemFilePath = qwspItem.FilePathToDisplay;
                }

                if (itemFilePath != "")
                {
                    if (RemoveFilePathEvent != null)
                    {
                        RemoveFilePathEvent(itemFilePath);
                    }
                }
            }

            // Clearing comes after the loop because changing Items during the foreach would
            // invalidate its enumerator.
            m_mruFileList.Items.Clear();
        }

        /// <summary>
        /// Context-menu handler: acts only when raised by a MenuItem, and opens the selected path
        /// through the same existence check as a double-click.
        /// </summary>
        private void OpenRecentFiles_Click(Object sender, RoutedEventArgs e)
        {
            string selectedFilePath = "";

            if (sender is MenuItem)
            {
                // Get Selected MRU File path.
                if (m_mruFileList.SelectedItem != null)
                {
                    MRUAcdbFileItem acdbItem = m_mruFileList.SelectedItem as MRUAcdbFileItem;

                    if (acdbItem != null)
                    {
                        selectedFilePath = acdbItem.FilePathToDisplay;
                    }

                    MRUQwspFileItem qwspItem = m_mruFileList.SelectedItem as MRUQwspFileItem;

                    if (qwspItem != null)
                    {
                        selectedFilePath = qwspItem.FilePathToDisplay;
                    }
                }
            }
            else
            {
                return;
            }

            if (selectedFilePath != "")
            {
                OpenFilePath(selectedFilePath);
            }
        }
        /// <summary>
        /// Same selection lookup as OpenRecentFiles_Click, but shows the file in Explorer instead
        /// of opening it.
        /// </summary>
        private void OpenContainingFolder_Click(Object sender, RoutedEventArgs e)
        {
            string selectedFilePath = "";

            if (sender is MenuItem)
            {
                // Get Selected MRU File path.
                if (m_mruFileList.SelectedItem != null)
                {
                    MRUAcdbFileItem acdbItem = m_mruFileList.SelectedItem as MRUAcdbFileItem;

                    if (acdbItem != null)
                    {
                        selectedFilePath = acdbItem.FilePathToDisplay;
                    }

                    MRUQwspFileItem qwspItem = m_mruFileList.SelectedItem as MRUQwspFileItem;

                    if (qwspItem != null)
                    {
                        selectedFilePath = qwspItem.FilePathToDisplay;
                    }
                }
            }
            else
            {
                return;
            }

            if (selectedFilePath != "")
            {
                OpenContainingFolder(selectedFilePath);
            }
        }
        private void RemoveFromList_Click(Object sender, RoutedEventArgs e)
        {
            RemoveSelectedFilePath();
        }
        private void RemoveAll_Click(Object sender, RoutedEventArgs e)
        {
            RemoveAllFilePaths();
        }
        /// <summary>
        /// Copies only the path string; with no selection, or with an item of neither subtype, the
        /// clipboard is left untouched.
        /// </summary>
        private void CopyToClipboard_Click(Object sender, RoutedEventArgs e)
        {
            string selectedFilePath = "";

            if (m_mruFileList.SelectedItem != null)
            {
                MRUAcdbFileItem acdbItem = m_mruFileList.SelectedItem as MRUAcdbFileItem;

                if (acdbItem != null)
                {
                    selectedFilePath = acdbItem.FilePathToDisplay;
                }

                MRUQwspFileItem qwspItem = m_mruFileList.SelectedItem as MRUQwspFileItem;

                if (qwspItem != null)
                {
                    selectedFilePath = qwspItem.FilePathToDisplay;
                }
            }

            if (selectedFilePath != "")
            {
                System.Windows.Clipboard.Clear();
                System.Windows.Clipboard.SetDataObject(selectedFilePath);
            }
        }

        #endregion

        /// <summary>
        /// Return opens the selection without disabling the controls first, unlike a double-click;
        /// Delete removes it and then moves the selection to a neighbouring item.
        /// </summary>
        private void m_mruFileList_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                OpenSelectedFilePath();
            }
            else if (e.Key == Key.Delete)
            {
                int selIndex = m_mruFileList.SelectedIndex;

                RemoveSelectedFilePath();

                // Example: with 5 items and index 2 selected, 4 remain and index 2 is selected,
                // which is the next item; with index 4 selected, 4 remain and index 3 is selected;
                // with no selection the index is -1, nothing is removed and -1 is kept.
                if (m_mruFileList.Items.Count > selIndex)
                {
                    m_mruFileList.SelectedIndex = selIndex;
                }
                else if(m_mruFileList.Items.Count == selIndex)
                {
                    m_mruFileList.SelectedIndex = selIndex - 1;
                }
            }
        }

        #region Context Menu

        private void logFolderOpen_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the QACTLogs folder beside the executable if it exists, otherwise the
                // executable's folder itself.
                string logFolderPath = Utils.ExecutingDir + "\\QACTLogs";
                if (Directory.Exists(logFolderPath))
                {
                    Process.Start("explorer.exe", logFolderPath);
                }
                else
                {
                    Process.Start("explorer.exe", Utils.ExecutingDir);
                }
            }
            catch (Exception excep)
            {
                // Any failure to start Explorer is logged with its stack trace and reported to the
                // user; it is not thrown further.
                string errorMsg = "Cannot open the log file.";
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, errorMsg, (excep.Message + "\r\n" + excep.StackTrace));
                System.Windows.MessageBox.Show(errorMsg);
            }
        }

        #endregion

    }

    #region Additional Classes

    /// <summary>
    /// Immutable display item for the MRU list: both values are set once from the path given to the
    /// constructor and exposed read-only for binding.
    /// </summary>
    public class MRUFileItem
    {
        private string m_fileName;
        private string m_filePathToDisplay;

        public string FileName
        {
            get { return m_fileName; }
        }

        public string FilePathToDisplay
        {
            get { return m_filePathToDisplay; }
        }

        public MRUFileItem(string filePath)
        {
            // Only the last path segment is kept for display, for example "C:\proj\a.acdb" gives
            // "a.acdb", while the full path is kept for opening and removal.
            m_fileName = Path.GetFileName(filePath);
            m_filePathToDisplay = filePath;
        }
    }

    /// <summary>
    /// Adds no members; the subtype alone marks the item's kind for the casts in MainFormLauncher.
    /// </summary>
    public class MRUAcdbFileItem : MRUFileItem
    {
        public MRUAcdbFileItem(string filePath)
            : base(filePath)
        {    
        }
    }

    public class MRUQwspFileItem : MRUFileItem
    {
        public MRUQwspFileItem(string filePath)
            : base(filePath)
        {
        }
    }

    #endregion
}
