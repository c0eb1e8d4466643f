/*
 * Asks the user for a workspace file. When the user confirms the file dialog, the chosen path goes
 * into FilePath and the window closes. OnCloseDialog sets IsRequestCancled to true, so callers
 * read both fields after the window ends.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Windows.Resources;

namespace QACT.QACTView
{
    /// <summary>
    /// Interaction logic for RequestWSFile.xaml
    /// </summary>
    public partial class RequestWSFile : Window
    {
        #region Public member

        public string FilePath;
        public bool IsRequestCancled;

        #endregion
        #region Public methods

        public RequestWSFile()
        {
            InitializeComponent();
            FilePath = null;
        }
        #endregion
        private void ImportWSFile(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Title = "Import A WorkSpace File";
            bool? reFileName = dlg.ShowDialog();
            if ((reFileName == true) && (reFileName != null))
            {
                FilePath = dlg.FileName;
                Close();
            }
            // This runs after Close returns, so a confirmed pick ends with the flag false, even if
            // it was set to true while the window closed.
            IsRequestCancled = false;
        }

        private void OnCloseDialog(object sender, EventArgs e)
        {
            IsRequestCancled = true;
        }
    }
}
