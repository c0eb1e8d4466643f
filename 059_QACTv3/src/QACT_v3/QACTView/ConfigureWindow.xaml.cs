/*
 * Lets the user change the codec and the SWP name of the workspace's ACDB data. The constructor
 * asks the conversion wizard which codec conversions suit the first file's version. It fills the
 * codec combo box with the workspace file's codec, if one is flagged, followed by the target
 * codecs. OK treats combo index 0 as keeping the current codec. Otherwise it converts, then pushes
 * the new codec's supported features into the session. After that it updates the SWP name if the
 * text box changed. Any failure stops the sequence, closes the window and logs a message to the
 * main log control.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ConversionWizardController;
using QC.WPF.Controls;
using obviro.mm.avt.Diagnostics.Logging;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.CodecPlugin;
using obviro.mm.avt.CodecPluginHost;

namespace QACT_v3.QACTView
{
    /// <summary>
    /// Interaction logic for ConfigureWindow.xaml
    /// </summary>
    public partial class ConfigureWindow : QWindow
    {
        /// <summary>
        /// One slot, filled in the constructor with the main log control id and passed to every log
        /// call; being static, it is shared by all instances.
        /// </summary>
        public static string[] ViewHolderLogControlIDs = new string[1];

        private const string CONFIURE_PROPERTIES_SUCCESS_STRING = "'Configure Properties' was successful.";
        private ConversionWizardManager m_conversionWizardMgnr = null;
        private IACDBVersionInfo m_acdbVersionInfo = null;
        private List<IACDBFileInfo> m_acdbFileInfoList = null;
        private IQACTSessionManager m_sessionManager = null;

        public ConfigureWindow(IQACTSessionManager sessionManager,List<IACDBFileInfo> fileInfoList)
        {
            InitializeComponent();
            m_acdbFileInfoList = fileInfoList;
            m_sessionManager = sessionManager;
            ViewHolderLogControlIDs[0] = Logger.Instance.MainLogControlId;
            m_conversionWizardMgnr = new ConversionWizardManager(sessionManager, fileInfoList);
            // Only the first file's version info drives the conversion list and the later
            // comparisons; an empty list throws here.
            IACDBFileInfo fileInfo = fileInfoList[0];
            m_acdbVersionInfo = fileInfo.VersionInfo;
            AcdbVersionInfo acdbVersionInfoObj = new AcdbVersionInfo(m_acdbVersionInfo.SWPName, m_acdbVersionInfo.SWPName2, m_acdbVersionInfo.Major,
                                                                        m_acdbVersionInfo.Minor, m_acdbVersionInfo.Revision, m_acdbVersionInfo.CodecName, m_acdbVersionInfo.CplInfo);
            List<FileInfo_CW> fileInfoList_CW = null;
            List<AcdbVersion_CW> acdbVersionList_CW = null;
            string strMessage = "";

            // The file list is iterated below without a null check, so this call is relied on to
            // set it, while the version list may come back null.
            m_conversionWizardMgnr.GetCodecConversionsList(sessionManager, FileType_CW.ACDB, acdbVersionInfoObj, ConversionType_CW.CODEC, out fileInfoList_CW, out acdbVersionList_CW, ref strMessage);
            List<string> codecConversionList = new List<string>();
            // Stops after the first workspace entry, so that codec lands at index 0, which
            // OK_Click reads as no codec change.
            foreach (FileInfo_CW fileinfoCW in fileInfoList_CW)
            {
                if (fileinfoCW.IsWorkspaceFile == true)
                {
                    codecConversionList.Add(fileinfoCW.Codec);
                    break;
                }
            }
            if (acdbVersionList_CW != null)
            {
                foreach (AcdbVersion_CW acdbVersion in acdbVersionList_CW)
                {
                    codecConversionList.Add(acdbVersion.Codec);
                }
            }
            this.codecCombobox.Items.Clear();
            foreach(string codecName in codecConversionList)
            {
                this.codecCombobox.Items.Add(codecName);
            }
            // Indexing throws if neither list contributed a codec.
            this.codecCombobox.SelectedItem = this.codecCombobox.Items[0];
            this.txtSWP.Text = fileInfo.VersionInfo.SWPName2;
        }
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            bool bIsSwpUpdateNeeded = false;
            bool bIsCodecUpdateNeeded= false; 

           

            // Same SWP text and index 0 means nothing to apply, so the window closes without a log
            // entry.
            if ((this.txtSWP.Text == m_acdbVersionInfo.SWPName2)&&(this.codecCombobox.SelectedIndex==0))
            {
                Close();
                return;
            }
            if (this.codecCombobox.SelectedIndex != 0)
            {
                string selectedCodec = this.codecCombobox.SelectedItem.ToString();
                // The target version keeps the current SWP name, version numbers and CPL info, and
                // differs only in codec.
                AcdbVersion_CW selectedAcdbVersion = new AcdbVersion_CW(m_acdbVersionInfo.SWPName, m_acdbVersionInfo.Major,
                                                                            m_acdbVersionInfo.Minor, m_acdbVersionInfo.Revision, m_acdbVersionInfo.CplInfo, selectedCodec);
            string strMessage = "";

            bool bConverted=m_conversionWizardMgnr.Convert(ConversionType_CW.CODEC, null, selectedAcdbVersion, ref strMessage);

            if (bConverted == true)
            {
                   // Features are replaced only once conversion has succeeded, and the SWP update
                   // below runs only if both steps succeed.
                   bIsCodecUpdateNeeded= ReplaceCodecSupportedFeatures(selectedCodec);
                   if(bIsCodecUpdateNeeded == false)
                   {
                       CloseWindowWithLogMsg("Replacing codec features in workspace file is failed.");
                       return ;
                   }
                
            }
            else
            {
                CloseWindowWithLogMsg("Codec conversion is failed.");
                return;
            }
            }
            
            // Runs whether or not a codec conversion happened, so one OK can apply both changes.
            if (this.txtSWP.Text != m_acdbVersionInfo.SWPName2)
            {
                bIsSwpUpdateNeeded = UpdateSWPName();
                if (bIsSwpUpdateNeeded == false)
                {
                    CloseWindowWithLogMsg("Unable to update SWP info");
                    return;
                }
            }
            CloseWindowWithLogMsg(CONFIURE_PROPERTIES_SUCCESS_STRING);
        }


        /// <summary>
        /// Finds a plugin by codec name, takes its supported-features XML and hands it to the
        /// session. Returns false when no plugin matches or the session result is not SUCCESS.
        /// </summary>
        private bool ReplaceCodecSupportedFeatures(string codecName)
        {
            ICodecPlugin codec = QACTCodecPluginHost.GetSuitableCodecPluginBasedOnName(codecName);
            if (codec != null)
            {
                System.Xml.XmlNode codecSuppFeaturesXmlNode = codec.GetCodecSupportedFeatures();
                QSMResult qsmObj=m_sessionManager.ReplaceCodecSupportedFeatures(codecSuppFeaturesXmlNode);
                if (qsmObj.Code != QSM_RESULT.SUCCESS)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// True only when the session reports SUCCESS for the new name taken from the text box.
        /// </summary>
        private bool UpdateSWPName()
        {
            QSMResult qsm = m_sessionManager.UpdateSWPName(txtSWP.Text);
            if (qsm.Code != QSM_RESULT.SUCCESS)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Every outcome of OK except the no-change case ends here: the window closes first, then
        /// the message is logged as Information.
        /// </summary>
        private void CloseWindowWithLogMsg(string LogMessage)
        {
            Close();
            Logger.Instance.Log(LogMsgTypes.Information, "", LogMessage, ViewHolderLogControlIDs);

        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Button thisButton = sender as Button;

            System.Windows.Window thisWindow = System.Windows.Window.GetWindow(thisButton);

            // Setting DialogResult closes a window opened with ShowDialog; nothing is converted,
            // updated or logged on this path.
            thisWindow.DialogResult = true;

        }
    }
}
