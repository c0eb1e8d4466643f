/*
 * Shows a properties dialog for a file or target and for the files it lists. The constructor reads
 * disk metadata from the optional FileInfo and builds one grid row per listed file that exists on
 * disk. It also gathers the distinct SWP names, versions and codecs into lists, which the SWP,
 * Version and Codec getters join with commas. Most property setters store nothing and only raise
 * PropertyChanged, so the constructor assigns them last to make any bindings reread the fields it
 * has filled. OK sets DialogResult, and Escape closes the window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.IO;

namespace QACT_v3
{
    /// <summary>
    /// Interaction logic for PropertiesWindow.xaml
    /// </summary>
    public partial class PropertiesWindow : Window, INotifyPropertyChanged
    {
        public bool IsQWSP
        {
            get { return m_isQWSP; }
            set
            {
                m_isQWSP = value;
                NotifyPropertyChanged("IsQWSP");
            }
        }

        public bool IsACDB
        {
            get { return m_isACDB; }
            set
            {
                m_isACDB = value;
                NotifyPropertyChanged("IsACDB");
            }
        }

        public bool IsReadOnly
        {
            get { return m_isReadOnly; }
            // The assigned value is discarded, so the getter keeps returning the field set in the
            // constructor.
            set
            {
                NotifyPropertyChanged("IsReadOnly");
            }
        }

        public string SWP
        {
            // Entries keep insertion order, e.g. two files with versions v 1.2.3 and v 1.2.4 give
            // "v 1.2.3,v 1.2.4"; an empty list gives an empty string.
            get { return String.Join(",", m_SWP); }
            set
            {
                NotifyPropertyChanged("SWP");
            }
        }

        public string Version
        {
            get { return String.Join(",", m_Version); }
            set
            {
                NotifyPropertyChanged("Version");
            }
        }

        public string Codec
        {
            get { return String.Join(",", m_Codec); }
            set
            {
                NotifyPropertyChanged("Codec");
            }
        }

        public string FileSize
        {
            get { return m_fileSize; }
            set
            {
                NotifyPropertyChanged("FileSize");
            }
        }

        public string FilePath
        {
            get { return m_filePath; }
            set
            {
                NotifyPropertyChanged("FilePath");
            }
        }

        public string LastModified
        {
            get { return m_lastModified; }
            set
            {
                NotifyPropertyChanged("LastModified");
            }
        }

        List<string> m_SWP = new List<string>();
        List<string> m_Version = new List<string>();
        List<string> m_Codec = new List<string>();
        string m_fileSize = "";
        string m_filePath = "";
        string m_lastModified = "";
        /// <summary>
        /// Starts true, so the window reports read-only when no FileInfo is given.
        /// </summary>
        bool m_isReadOnly = true;

        bool m_isQWSP = false;
        public bool m_isACDB = false;

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String propertyName)
        {
            // The event is null while nothing subscribes, so raising it unchecked would throw.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The constructor of PropertiesWindow class.
        /// </summary>
        /// <param name="fileInfoList">A list of IACDBFileInfo</param>
        public PropertiesWindow(List<IACDBFileInfo> fileInfoList, FileInfo _fi)
        {
            InitializeComponent();
            // _fi may be null; the window then describes only the listed files and derives its
            // name and date from them below.
            if (_fi != null)
            {
                m_lastModified = _fi.LastWriteTime.ToString();
                m_isReadOnly = _fi.IsReadOnly;
                m_filePath = _fi.FullName;
                // Paths ending in .dll keep an empty size; others get whole kilobytes by integer
                // division, e.g. 5000 bytes gives "4".
                if (!m_filePath.EndsWith(".dll"))
                {
                    m_fileSize = (_fi.Length / 1024).ToString();

                }
            }

            // With no FileInfo the path is still empty here, so the window is marked QWSP.
            if (m_filePath.EndsWith(".acdb"))
            {
                IsACDB = true;
            }
            else
            {
                IsQWSP = true;
            }

            DateTime lastModified = default(DateTime);
            List<FileDetails> fileDetailsList = new List<FileDetails>();

            foreach (IACDBFileInfo ACDBFileInformation in fileInfoList)
            {
                FileInfo tempInfo = new FileInfo(ACDBFileInformation.FilePath);
                // Files missing from disk add no row and contribute nothing to the SWP, version or
                // codec lists.
                if (tempInfo.Exists == true)
                {
                    string sVersion = "";

                    if (ACDBFileInformation.VersionInfo.CplInfo.HasValue == false)
                    {
                        sVersion = string.Format("v {0}.{1}.{2}", ACDBFileInformation.VersionInfo.Major, ACDBFileInformation.VersionInfo.Minor, ACDBFileInformation.VersionInfo.Revision);
                    }
                    else
                    {
                        sVersion = string.Format("v {0}.{1}.{2}.{3}", ACDBFileInformation.VersionInfo.Major, ACDBFileInformation.VersionInfo.Minor, ACDBFileInformation.VersionInfo.Revision, ACDBFileInformation.VersionInfo.CplInfo);
                    }

                    // The row name is the text after the last backslash, and the row size divides
                    // by 1000, unlike the 1024 used above, so 5000 bytes shows "5" here but "4" as
                    // the file size.
                    fileDetailsList.Add(new FileDetails(ACDBFileInformation.FilePath.Substring(ACDBFileInformation.FilePath.LastIndexOf("\\") + 1), (tempInfo.Length / 1000) + "",
                        ACDBFileInformation.VersionInfo.SWPName, ACDBFileInformation.VersionInfo.SWPName2,
                        sVersion,
                        ACDBFileInformation.VersionInfo.CodecName,
                        ACDBFileInformation.LastModified.ToString(), new FileInfo(ACDBFileInformation.FilePath).IsReadOnly,
                        ACDBFileInformation.VersionInfo.IsSWPNameEditable
                        ));

                    // Only without a FileInfo is the newest LastModified among existing files
                    // kept; since it starts at default(DateTime), any real date replaces it.
                    if (_fi == null)
                        if (lastModified < ACDBFileInformation.LastModified)
                        {
                            lastModified = ACDBFileInformation.LastModified;
                        }

                    if (!m_SWP.Contains(ACDBFileInformation.VersionInfo.SWPName2)) m_SWP.Add(ACDBFileInformation.VersionInfo.SWPName2);
                    if (!m_Version.Contains(sVersion)) m_Version.Add(sVersion);
                    if (!m_Codec.Contains(ACDBFileInformation.VersionInfo.CodecName)) m_Codec.Add(ACDBFileInformation.VersionInfo.CodecName);
                }
            }
            if (_fi == null)
            {
                // With no FileInfo, the name comes from the first SWP name; m_SWP only receives
                // names from files found on disk, and an empty list leaves the path empty.
                var path = m_SWP.Count > 0 ? m_SWP[0].Split('.') : new string[0];
                // The name joins the first two dot-separated parts without the dot, e.g.
                // "abc.def.ghi" gives "abcdef"; a name with no dot leaves the path empty, so it
                // falls back to "Target".
                if (path.Length >= 2)
                    m_filePath = path[0] + path[1];
                if (m_filePath == "")
                    m_filePath = "Target";
            }
            // If no listed file exists, this is default(DateTime) formatted as text.
            if (_fi == null)
                m_lastModified = lastModified.ToString();

            m_fileDetailsDataGrid.ItemsSource = fileDetailsList;

            // These setters ignore the value and only raise PropertyChanged, so bindings read the
            // fields filled above; IsReadOnly = true does not overwrite m_isReadOnly.
            SWP = "";
            Version = "";
            Codec = "";
            LastModified = "";
            FileSize = "";
            IsReadOnly = true;
            FilePath = "";
        }

        /// <summary>
        /// The event handler for the "OK" button in propertiesWindow.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Button_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window shown with ShowDialog also closes it.
            Window.GetWindow((Button)sender).DialogResult = true;
        }

        private void m_mainWindow_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // As a preview event this reaches the window before its child controls, so Escape
            // closes it whichever control has focus.
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                this.Close();
            }
        }
    }
}
