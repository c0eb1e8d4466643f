/*
 * Shows each opened file as a row and only records the user's choices: Change stores a new path in
 * m_newPaths, Remove moves a non-workspace file into m_deletedFiles and drops its row. The
 * QSMFileTypeInfo objects the caller passed in stay untouched until the caller, after OK, calls
 * GetModifiedFileTypeInfo, which writes the new paths into them. GetDeletedFilesInfo returns a
 * copy of the removed files.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

namespace QACT.QACTView
{
    /// <summary>
    /// Save As of the opened files: lists each file type with its file, lets the user give a file
    /// a new name or take it out of the workspace. On OK the files given a new name are the ones
    /// to save, the files taken out the ones to delete from the workspace.
    /// </summary>
    internal class SaveFileDlg : Form
    {
        /// <summary>
        /// The files as given, or an empty list for null. Their order sets both the row order and
        /// the order of GetModifiedFileTypeInfo's result.
        /// </summary>
        private readonly List<QSMFileTypeInfo> m_openedFiles;
        /// <summary>
        /// Pending new path per file. A second Change on the same file overwrites the first one;
        /// FilePath itself is not set here.
        /// </summary>
        private readonly Dictionary<QSMFileTypeInfo, string> m_newPaths = new Dictionary<QSMFileTypeInfo, string>();
        /// <summary>
        /// A file can be added at most once, since its row is removed at once and cannot be
        /// selected again.
        /// </summary>
        private readonly List<QSMFileTypeInfo> m_deletedFiles = new List<QSMFileTypeInfo>();

        private ListView m_filesListView;
        private Button m_changeButton;
        private Button m_removeButton;
        private Button m_okButton;
        private Button m_cancelButton;

        public SaveFileDlg(List<QSMFileTypeInfo> openedFiles)
        {
            m_openedFiles = openedFiles ?? new List<QSMFileTypeInfo>();

            Text = "Save As";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new System.Drawing.Size(620, 300);

            m_filesListView = new ListView();
            m_filesListView.View = View.Details;
            m_filesListView.FullRowSelect = true;
            m_filesListView.MultiSelect = false;
            m_filesListView.HideSelection = false;
            m_filesListView.Columns.Add("File Type", 150);
            m_filesListView.Columns.Add("File", 440);
            m_filesListView.SetBounds(10, 10, 600, 240);
            // Buttons follow the selection, so Change and Remove are only active with a row
            // selected.
            m_filesListView.SelectedIndexChanged += (s, e) => UpdateButtons();
            m_filesListView.DoubleClick += (s, e) => ChangeSelectedFile();

            m_changeButton = new Button();
            m_changeButton.Text = "Change...";
            m_changeButton.SetBounds(10, 262, 90, 25);
            m_changeButton.Click += (s, e) => ChangeSelectedFile();

            m_removeButton = new Button();
            m_removeButton.Text = "Remove";
            m_removeButton.SetBounds(106, 262, 90, 25);
            m_removeButton.Click += (s, e) => RemoveSelectedFile();

            m_okButton = new Button();
            m_okButton.Text = "OK";
            // A DialogResult on the button closes the modal form with that result; AcceptButton
            // and CancelButton below map Enter and Esc to the same buttons.
            m_okButton.DialogResult = DialogResult.OK;
            m_okButton.SetBounds(454, 262, 75, 25);

            m_cancelButton = new Button();
            m_cancelButton.Text = "Cancel";
            m_cancelButton.DialogResult = DialogResult.Cancel;
            m_cancelButton.SetBounds(535, 262, 75, 25);

            Controls.Add(m_filesListView);
            Controls.Add(m_changeButton);
            Controls.Add(m_removeButton);
            Controls.Add(m_okButton);
            Controls.Add(m_cancelButton);
            AcceptButton = m_okButton;
            CancelButton = m_cancelButton;

            foreach (QSMFileTypeInfo info in m_openedFiles)
            {
                // The workspace file is labelled "Workspace" in place of its file type.
                ListViewItem item = new ListViewItem(info.IsWorkspaceFile ? "Workspace" : info.FileType.ToString());
                item.SubItems.Add(info.FilePath);
                // The row keeps its info object in Tag; SelectedFile reads it back from there.
                item.Tag = info;
                m_filesListView.Items.Add(item);
            }
            // No row is selected yet, so both Change and Remove start disabled.
            UpdateButtons();
        }

        /// <summary>
        /// The files given a new name, with that name as their path.
        /// </summary>
        public List<QSMFileTypeInfo> GetModifiedFileTypeInfo()
        {
            List<QSMFileTypeInfo> modified = new List<QSMFileTypeInfo>();
            foreach (QSMFileTypeInfo info in m_openedFiles)
            {
                string newPath;
                // A file that was renamed and then removed is not returned. This is also where the
                // caller's objects get their new FilePath, so the call has an effect even if its
                // result is ignored.
                if (!m_deletedFiles.Contains(info) && m_newPaths.TryGetValue(info, out newPath))
                {
                    info.FilePath = newPath;
                    modified.Add(info);
                }
            }
            return modified;
        }

        /// <summary>
        /// The files taken out of the workspace.
        /// </summary>
        public List<QSMFileTypeInfo> GetDeletedFilesInfo()
        {
            return new List<QSMFileTypeInfo>(m_deletedFiles);
        }

        private QSMFileTypeInfo SelectedFile
        {
            // Null unless exactly one row is selected; with MultiSelect off, that means any
            // selection.
            get { return m_filesListView.SelectedItems.Count == 1 ? (QSMFileTypeInfo)m_filesListView.SelectedItems[0].Tag : null; }
        }

        private void UpdateButtons()
        {
            QSMFileTypeInfo info = SelectedFile;
            m_changeButton.Enabled = info != null;
            // The workspace file itself can only be renamed.
            m_removeButton.Enabled = info != null && !info.IsWorkspaceFile;
        }

        private void ChangeSelectedFile()
        {
            QSMFileTypeInfo info = SelectedFile;
            if (info == null)
            {
                return;
            }
            string currentPath;
            // A file changed once before starts the save dialog from its pending path instead of
            // its original one.
            if (!m_newPaths.TryGetValue(info, out currentPath))
            {
                currentPath = info.FilePath;
            }
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                string extension = Path.GetExtension(currentPath);
                dlg.FileName = Path.GetFileName(currentPath);
                dlg.InitialDirectory = Path.GetDirectoryName(currentPath);
                // For example, a current path ending in ".xml" gives the filter "*.xml|*.xml|All
                // files|*.*". A path with no extension gives only "All files".
                dlg.Filter = string.IsNullOrEmpty(extension) ? "All files|*.*" : string.Format("*{0}|*{0}|All files|*.*", extension);
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    m_newPaths[info] = dlg.FileName;
                    // Only the File column is updated; the type label stays.
                    m_filesListView.SelectedItems[0].SubItems[1].Text = dlg.FileName;
                }
            }
        }

        private void RemoveSelectedFile()
        {
            QSMFileTypeInfo info = SelectedFile;
            // The workspace file is never taken out, even if this is reached without the button
            // check.
            if (info == null || info.IsWorkspaceFile)
            {
                return;
            }
            m_deletedFiles.Add(info);
            // Drops any pending new name, so the removed file is not also reported as modified.
            m_newPaths.Remove(info);
            // After the row is gone nothing is selected, so UpdateButtons disables both buttons.
            m_filesListView.Items.Remove(m_filesListView.SelectedItems[0]);
            UpdateButtons();
        }
    }
}
