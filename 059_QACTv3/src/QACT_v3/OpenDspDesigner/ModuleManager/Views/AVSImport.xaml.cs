/*
 * Runs a dialog that has the user pick an XML file, reads the whole file as text, and closes with
 * DialogResult true once the read succeeds. The caller then gets the text from GetXmlFile and the
 * import mode from GetUserOverwriteOption. The constructor flag picks the layout: either a single
 * Import button with a file-location label, or an import-all and import-difference button pair
 * with message labels. All three import handlers check the path, read the file and set m_overwrite
 * before closing. On a read failure they show a message, log the exception and leave the dialog
 * open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Windows.Forms;
using obviro.mm.avt.Diagnostics.Logging;

namespace QACT_v3.OpenDspDesigner.ModuleManager.Views
{
    /// <summary>
    /// Interaction logic for AVSImport.xaml
    /// </summary>
    public partial class AVSImport : Window
    {
        Visibility m_IsModuleListLoaded;
        String m_xmlFile;
        ILogger m_logger;
        /// <summary>
        /// Starts as true, so a caller that asks before any import gets overwrite mode;
        /// UploadDifferenceModules_click is the only handler that sets it to false.
        /// </summary>
        private bool m_overwrite = true;

        /// <summary>
        /// This constructor sets neither m_logger nor any button visibility, so the visibilities
        /// declared in the XAML stay in effect.
        /// </summary>
        public AVSImport()
        {
            InitializeComponent();
        }

        public AVSImport(bool isVisible)
        {
            InitializeComponent();

            m_logger = Logger.Instance;

            // True shows the all/difference button pair and both message labels and hides the
            // single Import button and file-location label; false does the reverse.
            if (isVisible)
            {
                Import_Diff_bt.Visibility = System.Windows.Visibility.Visible;
                Import_All_bt.Visibility = System.Windows.Visibility.Visible;
                Import_bt.Visibility = System.Windows.Visibility.Hidden;

                FileLoc_lb.Visibility = System.Windows.Visibility.Hidden;
                Msg_lb.Visibility = System.Windows.Visibility.Visible;
                Msg_lb1.Visibility = System.Windows.Visibility.Visible;

            }
            else
            {
                Import_Diff_bt.Visibility = System.Windows.Visibility.Hidden;
                Import_All_bt.Visibility = System.Windows.Visibility.Hidden;
                Import_bt.Visibility = System.Windows.Visibility.Visible;

                FileLoc_lb.Visibility = System.Windows.Visibility.Visible;
                Msg_lb.Visibility = System.Windows.Visibility.Hidden;
                Msg_lb1.Visibility = System.Windows.Visibility.Hidden;

            }

        }

        public Visibility IsModuleListLoaded
        {
            get { return m_IsModuleListLoaded; }
            set { m_IsModuleListLoaded = value; }
        }

        /*Summary :This function invokes the system's Browse for File  dialog
         * having filter as XML files and fetches the file name.
         * The selected file location is displayed in the editbox.
         * Parameters:input:none*/
        void Browse_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
  
            System.Windows.Forms.OpenFileDialog fdlg = new System.Windows.Forms.OpenFileDialog();
            fdlg.Title = "Browse XML Files";
            fdlg.DefaultExt = ".xml";
            fdlg.Filter = "AVS xml Files (.xml)|*.xml";
            // The text box changes only when the user confirms with OK; cancelling keeps whatever
            // path was there before.
            if (fdlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                m_FileTxtBox.Text = fdlg.FileName;
                m_FileTxtBox.TextWrapping = TextWrapping.NoWrap;
            }
            
        }

        void UploadFile_click(object sender, RoutedEventArgs e)
        {
            // File.Exists returns false for directories and malformed paths as well as missing
            // files, so those inputs get this message instead of an exception.
            if ((m_FileTxtBox.Text == "") || (!File.Exists(m_FileTxtBox.Text)))
            {
                System.Windows.MessageBox.Show("Please enter valid content as file name/path", "Import AVS Xml File");
                m_FileTxtBox.Focus();
            }
            else
            {
                try
                {
                    // The content is only read here, not parsed, so any readable file passes; read
                    // errors such as access denied land in the catch below.
                    m_xmlFile = System.IO.File.ReadAllText(m_FileTxtBox.Text);

                    m_overwrite = true;
                    // Setting DialogResult closes a window opened with ShowDialog and makes
                    // ShowDialog return true to the caller.
                    this.DialogResult = true;
                }
                catch (Exception exp)
                {
                    System.Windows.MessageBox.Show("Please use valid file as input.", "Import AVS Xml File");
                    Logger.Instance.Log(LogMsgTypes.Error, "ModuleManager", "Invalid File content\r\n"
                                                + exp.Message + "\r\n" + exp.StackTrace);
                    m_FileTxtBox.Focus();
                }

            }   
        }

        void Canel_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Returns null until one of the import handlers has read a file.
        /// </summary>
        internal string GetXmlFile()
        {
            return m_xmlFile;
        }

        void UploadAllModules_click(object sender, RoutedEventArgs e)
        {
            if ((m_FileTxtBox.Text == "") || (!File.Exists(m_FileTxtBox.Text)))
            {
                System.Windows.MessageBox.Show("Please enter valid content as file name/path", "Import AVS Xml File");
                m_FileTxtBox.Focus();
            }
            else
            {
                try
                {
                    m_xmlFile = System.IO.File.ReadAllText(m_FileTxtBox.Text);

                    m_overwrite = true;
                    this.DialogResult = true;
                }
                catch (Exception exp)
                {
                    System.Windows.MessageBox.Show("Please use valid file as input.", "Import AVS Xml File");
                    Logger.Instance.Log(LogMsgTypes.Error, "ModuleManager", "Invalid File content\r\n"
                                                + exp.Message + "\r\n" + exp.StackTrace);
                    m_FileTxtBox.Focus();
                }

            }  
        }

        void UploadDifferenceModules_click(object sender, RoutedEventArgs e)
        {
            if ((m_FileTxtBox.Text == "") || (!File.Exists(m_FileTxtBox.Text)))
            {
                System.Windows.MessageBox.Show("Please enter valid content as file name/path", "Import AVS Xml File");
                m_FileTxtBox.Focus();
            }
            else
            {
                try
                {
                    m_xmlFile = System.IO.File.ReadAllText(m_FileTxtBox.Text);

                    // False marks a difference import, which the caller sees through
                    // GetUserOverwriteOption.
                    m_overwrite = false;
                    this.DialogResult = true;
                }
                catch (Exception exp)
                {
                    System.Windows.MessageBox.Show("Please use valid file as input.", "Import AVS Xml File");
                    Logger.Instance.Log(LogMsgTypes.Error, "ModuleManager", "Invalid File content\r\n"
                                                + exp.Message + "\r\n" + exp.StackTrace);
                    m_FileTxtBox.Focus();
                }

            }  
        }

        /// <summary>
        /// Only meaningful after the dialog returned true; otherwise it still holds its default of
        /// true.
        /// </summary>
        internal bool GetUserOverwriteOption()
        {
            return m_overwrite;
        }
    }
}
