/*
 * Dialog that collects a destination folder and a set of checked names before a save. Each
 * checkbox's string Content is added to or removed from SelectedFiles as it is ticked or cleared.
 * The folder reaches FileSavePath from either the browse dialog or typed text. After ShowDialog
 * returns true, the caller can read both properties, since Save only closes with success once both
 * are valid.
 */
using QC.WPF.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;


namespace obviro.mm.avt.FP_FluenceV9.TuningTool
{
    /// <summary>
    /// Interaction logic for SaveFileWindow.xaml
    /// </summary>
    public partial class SaveFileWindow : QWindow
    {
        private IEnumerable<String> _fileTypes;
        public List<String> SelectedFiles { get; set; }
        public String FileSavePath { get; set; }
        public SaveFileWindow(IEnumerable<String> fileTypes)
        {
            InitializeComponent();
            this._fileTypes = fileTypes;
            // The names are bound as DataContext, so the XAML's checkbox list is built from them.
            DataContext = fileTypes;
            this.SelectedFiles = new List<string>();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog closes it and returns false
            // to the caller.
            this.DialogResult = false;
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // The null or empty check comes first, and Directory.Exists rejects any folder that
            // does not exist.
            if (String.IsNullOrEmpty(this.FileSavePath) || !System.IO.Directory.Exists(this.FileSavePath))
            {
                MessageBox.Show("Please provide a valid path", "Error");
                return;
            }

            if (this.SelectedFiles.Count == 0)
            {
                MessageBox.Show("Please select at least one PCM data", "Error");
                return;
            }

            //If everything is ok, we will close the File Save Window with success
            this.DialogResult = true;
        }

        private void OnItemChecked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox == null)
                return;

            string fileName = checkBox.Content as String;
            if (String.IsNullOrEmpty(fileName))
                return;

            // Ticking the same name twice without clearing it would add a duplicate entry.
            this.SelectedFiles.Add(fileName);
        }

        private void OnItemUnchecked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox == null)
                return;

            string fileName = checkBox.Content as String;
            if (String.IsNullOrEmpty(fileName))
                return;

            // List.Remove deletes only the first matching entry and does nothing if the name is
            // absent.
            this.SelectedFiles.Remove(fileName);
        }

        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            using (System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return;
                this.FileSavePath = dialog.SelectedPath;
                // Setting Text raises LocationTxtBox_TextChanged, which writes the same path back
                // into FileSavePath.
                this.LocationTxtBox.Text = this.FileSavePath;
                this.LocationTxtBox.ToolTip = this.FileSavePath;
            }
        }

        private void QWindow_Loaded(object sender, RoutedEventArgs e)
        {
            //We will center the window relative to main window...
            Window mainWindow = Application.Current.MainWindow;
            // Example: main Left 100, Width 800, dialog ActualWidth 400 gives Left = 100 + (800 −
            // 400) / 2 = 300.
            this.Left = mainWindow.Left + (mainWindow.Width - this.ActualWidth) / 2;
            this.Top = mainWindow.Top + (mainWindow.Height - this.ActualHeight) / 2;
        }

        private void LocationTxtBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            if (txtBox == null)
                return;

            // Typed text is stored as-is, and Save validates it later.
            this.FileSavePath = txtBox.Text;
            this.LocationTxtBox.ToolTip = this.FileSavePath;
        }
    }
}
