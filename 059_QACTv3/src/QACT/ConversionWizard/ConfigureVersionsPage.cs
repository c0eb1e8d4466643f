/*
 * Wizard page where the user chooses what an input workspace or ACDB file is converted to: a
 * target version, a target codec and an output file name. The constructor and UpdateVersionCtrls
 * fill the version or codec combo box with the input file's own entry at index 0, followed by the
 * candidate targets. The two selection handlers turn the chosen entries into m_toVersion and the
 * IsConvertSWP and IsConvertCodec flags. For SWP conversions, changing the version raises
 * GetCodecConversionsListforSWP so a subscriber can supply codec targets for the newly chosen
 * version, and the codec combo is then rebuilt. ValidatePageInfo rejects a choice that changes
 * nothing on V3 and an output name with the wrong extension.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using ConversionWizardController;
using QACT_v3.ImageFileWizard;

namespace QACT.ConversionWizard
{
    public partial class ConfigureVersionsPage : WizardPage 
    {
        #region Members

        /// <summary>
        /// Shown in red by CheckOutputDir when a V3 workspace output is placed in the input file's
        /// directory.
        /// </summary>
        private const string SAME_DIR_WARNING = "Selecting output workspace file in same directory as input "
                                              + "will overwrite the acdb files!";
 
        /// <summary>
        /// Target versions in the order they appear in the version combo, shifted by one because
        /// combo index 0 is the input file itself. Entry n is picked when the combo index is n + 1.
        /// </summary>
        private List<AcdbVersion_CW> m_conversionList = null;
        /// <summary>
        /// Target being built up by the selection handlers. It starts as an all-zero placeholder
        /// until a selection event replaces it.
        /// </summary>
        private AcdbVersion_CW m_toVersion = null;
        private ConversionType_CW m_convType;

        /// <summary>
        /// Stays INVALID_VER until a caller sets VersionType. Only QACT_V3 turns on the
        /// same-version checks in ValidatePageInfo and the same-directory warning.
        /// </summary>
        private QACT.QACTView.QACT_VERSION m_versionType = QACT.QACTView.QACT_VERSION.INVALID_VER;
        private FileType_CW m_fileType = FileType_CW.UNKNOWN;
        /// <summary>
        /// Backing delegate for the GetCodecConversionsListforSWP event.
        /// m_wspComboBox_SelectedIndexChanged invokes it directly for SWP conversions to fetch
        /// codec targets.
        /// </summary>
        private ConversionsListDelegate GetConversionsListforSWP;
        /// <summary>
        /// Input file descriptions from the last UpdateVersionCtrls call. The SWP handler may
        /// replace this list through the delegate's ref parameter, so code after the call reads it
        /// again.
        /// </summary>
        private List<FileInfo_CW> m_fileTypeVersionInfo;
        /// <summary>
        /// Set only in the version handler: true when an SWP conversion targets any entry other
        /// than index 0.
        /// </summary>
        private bool isConvertSWP = false;
        /// <summary>
        /// Set by both handlers: true when the codec combo is at an index other than 0, meaning the
        /// codec changes.
        /// </summary>
        private bool isConvertCodec = false;
        #endregion

        /// <summary>
        /// Custom accessors so subscribing and unsubscribing can run on any thread without a lock,
        /// using a compare-and-swap retry loop on the backing field.
        /// </summary>
        public event ConversionsListDelegate GetCodecConversionsListforSWP
        {
            add
            {
                // Snapshot of the current invocation list. The loop retries whenever another
                // thread changed the field between this read and the swap.
                ConversionsListDelegate dlgate = GetConversionsListforSWP;

                ConversionsListDelegate comparand;
                do {
                    comparand = dlgate;
                    // Builds a new combined delegate rather than mutating one, since delegates are
                    // immutable. The swap only succeeds if the field still equals comparand.
                    ConversionsListDelegate value2 = (ConversionsListDelegate)Delegate.Combine(comparand, value);
                    // CompareExchange returns the field's value before the call. If that differs
                    // from comparand, another thread won the race and the combine is redone on its
                    // result.
                    dlgate = System.Threading.Interlocked.CompareExchange<ConversionsListDelegate>(
                                                                                                      ref GetConversionsListforSWP,
                                                                                                      value2,
                                                                                                      comparand
                                                                                                  );
                } while (dlgate != comparand);
            }
            remove
            {
                // Same retry pattern as add, with Delegate.Remove. Removing a handler that is not
                // subscribed leaves the list unchanged, so the loop still ends.
                ConversionsListDelegate dlgate2 = GetConversionsListforSWP;

                ConversionsListDelegate comparand;
                do {
                    comparand = dlgate2;
                    ConversionsListDelegate value2 = (ConversionsListDelegate)Delegate.Remove(comparand, value);
                    dlgate2 = System.Threading.Interlocked.CompareExchange<ConversionsListDelegate>(
                                                                                                      ref GetConversionsListforSWP,
                                                                                                      value2,
                                                                                                      comparand
                                                                                                  );
                } while (dlgate2 != comparand);
            }
        }
        /// <summary>
        /// Callback that fills convList with targets and msg with text for the given version, file
        /// type and conversion type. fileTypeVersionInfo is passed by ref so the handler can hand
        /// back a different list.
        /// </summary>
        public delegate void ConversionsListDelegate(
                                                 AcdbVersion_CW swp,
                                                 FileType_CW fileType,
                                                 ConversionType_CW convType,
                                                 ref List<FileInfo_CW> fileTypeVersionInfo,
                                                 ref List<AcdbVersion_CW> convList,
                                                 ref string msg
                                                );
        #region Properties

        /// <summary>
        /// Returns the status whether the SWP is converting
        /// </summary>
        public bool IsConvertSWP
        {
            // Computed in m_wspComboBox_SelectedIndexChanged and read after the user leaves this
            // page.
            get { return isConvertSWP; }
        }

        /// <summary>
        /// Returns the status whether the codec is converting
        /// </summary>
        public bool IsConvertCodec
        {
            // Reflects the codec combo: false at index 0 (same codec as input), true otherwise.
            get { return isConvertCodec; }
        }

        /// <summary>
        /// gets the target version
        /// </summary>
        public AcdbVersion_CW ToVersion
        {
            // Returns the live object the handlers keep editing, not a snapshot. Later selection
            // changes are visible through a reference taken earlier.
            get { return this.m_toVersion; }
        }

        /// <summary>
        /// Version Type (V2 or V3)
        /// </summary>
        public QACT.QACTView.QACT_VERSION VersionType
        {
            // Must be set to QACT_V3 before validation for the same-version checks to run.
            get { return m_versionType; }
            set { m_versionType = value; }
        }

        /// <summary>
        /// File Type
        /// </summary>
        public FileType_CW FileType
        {
            // Governs which input entry is used (QWSP picks the workspace entry, ACDB the single
            // entry), the save dialog filter and the required output extension.
            get { return m_fileType; }
            set { m_fileType = value; }
        }

        /// <summary>
        /// reference file
        /// </summary>
        public string RefFileName
        {
            // Read straight from the text box, so it is empty until the reference browse dialog
            // returns OK.
            get { return m_refAcdbtextBox.Text; }
        }

        /// <summary>
        /// Output file name
        /// </summary>
        public string OutputFileName
        {
            // Live text box value. The browse dialog and ValidateOutputFile can both reset it to
            // empty.
            get { return m_outputTextBox.Text; }
        }

        /// <summary>
        /// Conversion type
        /// </summary>
        public ConversionType_CW ConvType
        {
            // Changing this after construction only affects later handler calls and validation.
            // The combos are not rebuilt.
            get { return m_convType; }
            set { m_convType = value; }
        }

        #endregion

        # region Constructors
        /// <summary>
        /// Configure Versions Page constructor
        /// </summary>
        public ConfigureVersionsPage(  FileType_CW fileType,
                                       List<FileInfo_CW> fileTypeVersionInfo,
                                       List<AcdbVersion_CW> conversionList,
                                       ConversionType_CW convType
                                    )
        {
            // Must run first: every later step touches controls that it creates.
            InitializeComponent();

            // m_pageType is declared outside this class. CONFIG identifies this page's role to the
            // wizard.
            m_pageType = PageType.CONFIG;

            // Placeholder so ResetControls and the populate step can write Major and Minor before
            // any selection exists.
            m_toVersion = new AcdbVersion_CW("", 0, 0, 0, "");

            m_conversionList = conversionList;

            // Set before UpdateVersionCtrls, because that method branches on m_fileType to find
            // the input entry.
            m_fileType = fileType;

            //Reset output warning text
            m_warningLabel.Text = "";
            
            // Update version list based on conversion type
            m_convType = convType;

            // Update version list to the controls
            UpdateVersionCtrls(m_convType,fileTypeVersionInfo,conversionList);
        }
        #endregion

        #region public methods

        /// <summary>
        /// Verify all the params set on the page are valid
        /// </summary>
        /// <returns></returns>
        public override bool ValidatePageInfo(ref string error)
        {

            //if the v3 workspace has same version as input
            // i.e. not doing any conversion nothing to do
            if (m_versionType == QACT.QACTView.QACT_VERSION.QACT_V3)
            {
                // For ACDB conversions the version combo alone decides: index 0 is the input's own
                // version, so nothing would change.
                if (m_convType == ConversionType_CW.ACDB)
                {
                    // Example: items "v1.2.3" (input) and "v2.0.0"; index 0 fails, index 1 passes.
                    if (m_wspComboBox.SelectedIndex == 0)
                    {
                        error = "You have selected the same version as that of the input file";
                        return false;
                    }
                }
                else if (!m_codecComboBox.Visible)
                {
                    // Codec combo hidden: only the version combo matters, and an empty combo is
                    // let through to the output check.
                    if (m_wspComboBox.Items.Count > 0) // Available versions
                    {
                        if (m_wspComboBox.SelectedIndex == 0)
                        {
                            error = "You have selected the same version as that of the input file";
                            return false;
                        }
                    }
                }
                else if (!m_wspComboBox.Visible)
                {
                    // Version combo hidden but codec shown: the codec alone must differ from the
                    // input.
                    if (m_codecComboBox.Items.Count > 0) // Available versions
                    {
                        if (m_codecComboBox.SelectedIndex == 0)
                        {
                            error = "You have selected the same codec version as that of the input file";
                            return false;
                        }
                    }
                }
                else
                {
                    // Both combos shown: the choice fails only when both stay at index 0. Changing
                    // either the version or the codec is enough.
                    if ((m_wspComboBox.SelectedIndex == 0) && (m_codecComboBox.SelectedIndex == 0))
                    {
                        error = "You have selected the same ACDB version and codec version as that of the input file";
                        return false;
                    }
                }
            }
            //validate output file name
            if (!ValidateOutputFile(ref error))
            {
                // Runs for every version type, so V2 inputs still need a correctly suffixed output
                // name.
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Reset controls once the file getting unloaded
        /// </summary>
        public void ResetControls()
        {
            // Only Major and Minor are reset here. The object itself stays, so references from
            // ToVersion remain valid.
            m_toVersion.Major = 0;
            m_toVersion.Minor = 0;

            // Disable all control info
            m_wspComboBox.Items.Clear();
            // The version combo is cleared here and not in PopulateControlsBasedOnConversionType,
            // which appends to it. This must run before the controls are refilled, or old entries
            // would remain.
            m_wspPathTextBox.Text = "";
            m_wspLabel.Visible = false;
            m_wspPathTextBox.Visible = false;
            m_wspVersionLabel.Visible = false;
            m_wspComboBox.Visible = false;
        }
        
        /// <summary>
        /// Update Version Controls
        /// </summary>
        /// <param name="convType"></param>
        /// <param name="fileTypeVersionInfo"></param>
        /// <param name="conversionList"></param>
        public void UpdateVersionCtrls(ConversionType_CW convType,
                                       List<FileInfo_CW> fileTypeVersionInfo,
                                       List<AcdbVersion_CW> conversionList
                                      )
        {
            // With either list missing the page keeps its controls hidden and shows no message.
            if(fileTypeVersionInfo == null || conversionList == null)
            {
                return;
            }

            // For CODEC the conversionList holds codec targets, not version targets.
            // Keeping the earlier version list preserves the index mapping that
            // m_wspComboBox_SelectedIndexChanged uses.
            if (convType != ConversionType_CW.CODEC)
            {
                // For ACDB and SWP the new list replaces the old one, keeping combo index n + 1
                // matched to list entry n.
                m_conversionList = conversionList;
            }    

            // Stored so the selection handlers can find the input file's entry again.
            m_fileTypeVersionInfo = fileTypeVersionInfo;

            FileInfo_CW fileInfo = null;

            if (m_fileType == FileType_CW.QWSP)
            {
                // A workspace input may come with cache file entries; only the entry flagged as
                // the workspace is used.
                fileInfo = GetWorkspaceInfo(fileTypeVersionInfo);
            }
            else if (m_fileType == FileType_CW.ACDB &&
                     fileTypeVersionInfo.Count == 1)
            {
                // An ACDB input is used only when the list holds exactly one entry. Any other
                // count, and every other file type, returns with the controls left hidden.
                fileInfo = fileTypeVersionInfo[0];
            }
            else
            {
                return;
            }

            // fileInfo is null here when no workspace entry was found. In that case the user sees
            // the message box instead of filled controls.
            if (fileInfo != null && conversionList != null)
            {

                List<string> conversionListItems = GetConversionItemsBasedOnConversionType(
                                                                                            fileInfo,
                                                                                            convType,
                                                                                            conversionList
                                                                                          );
                // Fills the combo and selects item 0. That selection raises the combo's
                // SelectedIndexChanged handler, which sets m_toVersion and the flags.
                PopulateControlsBasedOnConversionType(  
                                                        fileInfo,
                                                        convType,
                                                        conversionListItems
                                                    );

            }
            else
            {
                MessageBox.Show("No conversion found!!");
            }
        }

        /// <summary>
        /// Populate controls in the Configure page based on the conversion type
        /// E.g.1 When Converting workspace to ACDB, it would require to populate ACDB
        /// conversion list.
        /// E.g.2 When changing the codec, it would require to populate the
        /// codec conversion list
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="conversionType"></param>
        /// <param name="conversionListItems"></param>
        private void PopulateControlsBasedOnConversionType(
                                                              FileInfo_CW fileInfo, 
                                                              ConversionType_CW conversionType,
                                                              List<string> conversionListItems
                                                          )
        {
            // Input path, output controls and label are shown for every conversion type. The combo
            // chosen below depends on the type.
            m_wspPathTextBox.Text = fileInfo.FilePath;
            m_wspPathTextBox.Visible = true;
            m_wspLabel.Visible = true;
            m_outputFileLabel.Visible = true;
            m_outputTextBox.Visible = true;
            m_outputButton.Visible = true;
            
            

            switch (conversionType)
            {
                case ConversionType_CW.ACDB:
                case ConversionType_CW.SWP:
                    // Start the target at the input's own version. The selection on item 0 below
                    // then replaces m_toVersion through the version handler.
                    m_toVersion.Major = fileInfo.Major;
                    m_toVersion.Minor = fileInfo.Minor;
                    m_toVersion.Revision = fileInfo.Revision;

                    // Items[0] always exists, because GetConversionItemsBasedOnConversionType
                    // always puts the input file's entry first.
                    m_wspComboBox.Items.AddRange(conversionListItems.ToArray());
                    m_wspComboBox.Visible = true;
                    m_wspVersionLabel.Visible = true;

                    // Choosing item 0 ("same as input") raises m_wspComboBox_SelectedIndexChanged.
                    // For SWP conversions that call fetches and fills the codec list.
                    m_wspComboBox.SelectedItem = m_wspComboBox.Items[0];
                    break;

                case ConversionType_CW.CODEC:
                    // Unlike the version combo, the codec combo is cleared every time, because the
                    // SWP handler refills it after each version change.
                    m_codecComboBox.Items.Clear();
                    m_codecComboBox.Items.AddRange(conversionListItems.ToArray());
                    m_codecComboBox.Visible = true;
                    m_codecVersionLabel.Visible = true;    
                    // Choosing item 0 raises m_codecComboBox_SelectedIndexChanged, which clears
                    // isConvertCodec because the input codec is kept.
                    m_codecComboBox.SelectedItem = m_codecComboBox.Items[0];
                    break;

            }
        }

        /// <summary>
        /// Returns conversion list items needed for populating controls based on
        /// conversion type
        /// 
        /// E.g.1 If converting Workspace to acdb. It needs acdb list as the conversion list.
        /// E.g.2 If converting acdb to wsp. It needs wsp list as the conversion list.
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="conversionType"></param>
        /// <param name="conversionList"></param>
        /// <returns></returns>
        private List<string> GetConversionItemsBasedOnConversionType( 
                                                                        FileInfo_CW fileInfo, 
                                                                        ConversionType_CW conversionType,
                                                                        List<AcdbVersion_CW> conversionList                                    
                                                                     )
        {
            // Built as: the input file's entry first, then one entry per element of conversionList
            // in the same order. Callers rely on index 0 meaning "unchanged".
            List<string> tempconversionItems = new List<string>();
            string data; // variable to hold string data

            switch (conversionType)
            {
                case ConversionType_CW.SWP:
                    // SWP entries carry the SWP name before the version.
                    data = "";
                    /* Input file */
                    data = string.Format("{0} v{1}.{2}.{3}", fileInfo.Swp,
                                                              fileInfo.Major.ToString(),
                                                              fileInfo.Minor.ToString(),
                                                              fileInfo.Revision.ToString());
                    tempconversionItems.Add(data);

                    /* Get all conversion list accourdingly */
                    foreach (AcdbVersion_CW acdb in conversionList)
                    {
                        // The fourth number is shown only when CplInfo is set. Two targets that
                        // differ only in CplInfo stay distinguishable.
                        if (acdb.CplInfo != null)
                            data = string.Format("{0} v{1}.{2}.{3}.{4}", acdb.Swp,
                                                              acdb.Major.ToString(),
                                                              acdb.Minor.ToString(),
                                                              acdb.Revision.ToString(),
                                                              acdb.CplInfo.ToString());
                        else
                            data = string.Format("{0} v{1}.{2}.{3}", acdb.Swp,
                                                              acdb.Major.ToString(),
                                                              acdb.Minor.ToString(),
                                                              acdb.Revision.ToString());
                        tempconversionItems.Add(data);
                    }
                    break;

                case ConversionType_CW.ACDB:
                    /* Input file */
                    data = "";
                    if(fileInfo.CplInfo!=null)
                        data = string.Format("v{0}.{1}.{2}.{3}", fileInfo.Major.ToString(),
                                                                  fileInfo.Minor.ToString(),
                                                                  fileInfo.Revision.ToString(),
                                                                  fileInfo.CplInfo.ToString());
                    else
                        data = string.Format("v{0}.{1}.{2}", fileInfo.Major.ToString(),
                                                              fileInfo.Minor.ToString(),
                                                              fileInfo.Revision.ToString());
                    tempconversionItems.Add(data);

                    // Every target is added, even one equal to the input. Index n + 1 stays
                    // matched to list entry n, which the version handler depends on.
                    foreach (AcdbVersion_CW acdb in conversionList)
                    {
                        if (acdb.CplInfo != null)
                            data = string.Format("v{0}.{1}.{2}.{3}", acdb.Major.ToString(),
                                                                      acdb.Minor.ToString(),
                                                                      acdb.Revision.ToString(),
                                                                      acdb.CplInfo.ToString());
                        else
                            data = string.Format("v{0}.{1}.{2}", acdb.Major.ToString(),
                                                                  acdb.Minor.ToString(),
                                                                  acdb.Revision.ToString());
                        tempconversionItems.Add(data);
                    }
                    break;

                case ConversionType_CW.CODEC:
                    // The input's codec goes first, so after Distinct it remains at index 0 as the
                    // "no codec change" choice.
                    tempconversionItems.Add(fileInfo.Codec);

                    // Get all conversion list accourdingly
                    foreach (AcdbVersion_CW acdb in conversionList)
                    {
                        // Codec names may repeat across targets. Distinct keeps the first
                        // occurrence in order, so input codec "A" and targets "B", "A", "B" give
                        // "A", "B".
                        tempconversionItems.Add(acdb.Codec);
                    }
                    break;

              }

            // Distinct() drops repeated codec names only: the version combo's index is mapped back
            // into the source list, so no version entry may be removed.
            return conversionType == ConversionType_CW.CODEC ? tempconversionItems.Distinct().ToList() : tempconversionItems;
        }
        #endregion

        #region private methods

        /// <summary>
        /// Returns workspce information from the passed file info
        /// containing both workspace and cache file information.
        /// </summary>
        /// <param name="fileTypeVersionInfo"></param>
        /// <returns></returns>
        private FileInfo_CW GetWorkspaceInfo(List<FileInfo_CW> fileTypeVersionInfo)
        {
            // Returns the first entry flagged as the workspace. It returns null for an empty list
            // or when no entry is flagged.
            foreach (FileInfo_CW fileInfo in fileTypeVersionInfo)
            {
                if (fileInfo.IsWorkspaceFile == true)
                {
                    return fileInfo;
                }
            }
            return null;
        }

        /// <summary>
        /// Workspace combobox selection change event
        /// </summary>
        private void m_wspComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Starts as null and stays null for file types other than QWSP and ACDB.
            FileInfo_CW wspFileInfo = null;

            //Set the selected version
            if (m_wspComboBox.SelectedIndex == 0)
            {
                //Get the selected file.
                if (m_fileType == FileType_CW.QWSP)
                {
                    // Index 0 means the target is the input's own version, so it is rebuilt from
                    // the input entry.
                    wspFileInfo = GetWorkspaceInfo(m_fileTypeVersionInfo);
                }
                else if (m_fileType == FileType_CW.ACDB)
                {
                    wspFileInfo = m_fileTypeVersionInfo[0];
                }

                // A new object is built, not an entry of m_conversionList, so later codec changes
                // on m_toVersion leave the list untouched.
                m_toVersion = new AcdbVersion_CW(
                                                    wspFileInfo.Swp,
                                                    wspFileInfo.Major,
                                                    wspFileInfo.Minor,
                                                    wspFileInfo.Revision,
                                                    wspFileInfo.CplInfo,
                                                    wspFileInfo.Codec
                                                );

                // With no codec choices, the page shows nothing for codecs and converts nothing.
                if (m_codecComboBox.Items.Count <= 0)
                {
                    // Codec controls are hidden and both flags cleared. Returning here also skips
                    // the codec-list refresh below, so a version of the input's own with no codec
                    // targets ends processing.
                    m_codecComboBox.Visible = false;
                    m_codecVersionLabel.Visible = false;
                    isConvertCodec = false;
                    isConvertSWP = false;
                    return;
                }
            }
            else
            {
                // Item 0 of the version combo is always the input file's own version, so entry n
                // of m_conversionList sits at combo index n + 1.
                m_toVersion = m_conversionList[m_wspComboBox.SelectedIndex - 1];
            }

           
            // Check if codec selection needs to be shown
            if (m_codecComboBox.Items.Count > 0)
            {
                // Any earlier codec choice is kept and applied on top of the new target version.
                m_codecComboBox.Visible = true;
                m_codecVersionLabel.Visible = true;
                
                // Set the codec value if Target workspace and codec combobox index is not 0(i.e same as input version)
                if (m_codecComboBox.SelectedIndex != 0)
                {
                    // Copies the chosen codec onto the new target, since replacing m_toVersion
                    // above dropped the earlier Codec value.
                    m_toVersion.Codec = m_codecComboBox.Text;
                    isConvertCodec = true;
                }
            }
            // Only SWP conversions refresh the codec list: the codec targets depend on which SWP
            // version was chosen.
            if (m_convType == ConversionType_CW.SWP)
            {
                if (m_wspComboBox.SelectedIndex != 0)
                {
                    isConvertSWP = true;
                }
                else
                {
                    isConvertSWP = false;
                }
                
                List<AcdbVersion_CW> codecConversionList = null;
                // A copy is passed, so the subscriber cannot change m_toVersion through the
                // argument.
                AcdbVersion_CW swp = new AcdbVersion_CW(m_toVersion.Swp, m_toVersion.Major, m_toVersion.Minor, m_toVersion.Revision, m_toVersion.CplInfo, m_toVersion.Codec);
                string msg = "";
                
                // Get the codec list.
                GetConversionsListforSWP(swp,
                                         m_fileType,
                                         ConversionType_CW.CODEC,
                                         ref m_fileTypeVersionInfo,
                                         ref codecConversionList,
                                         ref msg);

                // The input entry is looked up again because the delegate may have replaced
                // m_fileTypeVersionInfo through its ref parameter.
                if (m_fileType == FileType_CW.QWSP)
                {
                    wspFileInfo = GetWorkspaceInfo(m_fileTypeVersionInfo);
                }
                else if (m_fileType == FileType_CW.ACDB)
                {
                    wspFileInfo = m_fileTypeVersionInfo[0];
                }

                // A null list from the subscriber means no codec targets for this version: codec
                // controls are cleared and hidden.
                if (codecConversionList != null)
                {
                    List<string> conversionListItems = GetConversionItemsBasedOnConversionType(
                                                                                                wspFileInfo,
                                                                                                ConversionType_CW.CODEC,
                                                                                                codecConversionList
                                                                                              );
                    // Rebuilds the codec combo and selects the input's codec. That selection
                    // resets isConvertCodec through the codec handler, so the codec must be chosen
                    // again after each version change.
                    PopulateControlsBasedOnConversionType(
                                                            wspFileInfo,
                                                            ConversionType_CW.CODEC,
                                                            conversionListItems
                                                         );
                }
                else
                {
                    m_codecComboBox.Items.Clear();
                    m_codecComboBox.Visible = false;
                    m_codecVersionLabel.Visible = false;
                    isConvertCodec = false;
                }
            }
        }

        /// <summary>
        /// Codec Combo box selection event
        /// </summary>
        private void m_codecComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is the input's own codec. Only the flag is cleared; m_toVersion.Codec keeps
            // whatever was set before.
            if (m_codecComboBox.SelectedIndex == 0)
            {
                isConvertCodec = false;
                return;  
            }

            // Set the codec value
            m_toVersion.Codec = m_codecComboBox.Text;
            // The combo is a DropDownList, so Text is always one of the listed codec names.
            isConvertCodec = true;
        }

        /// <summary>
        /// Reference file button click event
        /// </summary>
        private void m_refAcdbbutton_Click(object sender, EventArgs e)
        {
            OpenFileDialog fileDialog = new OpenFileDialog();

            // Both .acdb and .img files are offered in one filter entry.
            fileDialog.Filter = "Calibration Files(*.acdb,*.img)|*.acdb;*.img";

            DialogResult result = fileDialog.ShowDialog();

            // On cancel the previous reference path is kept, unlike the output dialog below.
            if (result == DialogResult.OK)
            {
                m_refAcdbtextBox.Text = fileDialog.FileName;
            }
        }

        /// <summary>
        /// Output file button click event
        /// </summary>
        private void m_outputButton_Click(object sender, EventArgs e)
        {
            // Hidden first so a warning from an earlier choice disappears. CheckOutputDir can only
            // show it again, never hide it.
            m_warningLabel.Visible = false;
            SaveFileDialog fileDialog = new SaveFileDialog();

            // AddExtension appends the filter's extension when the user types a name without one,
            // which helps the name pass ValidateOutputFile.
            fileDialog.AddExtension = true;

            // No filter is set for UNKNOWN file types, so the dialog shows all files.
            if (m_fileType == FileType_CW.ACDB)
            {
                fileDialog.Filter = "ACDB Files(*.acdb)|*.acdb";
            }
            else if (m_fileType == FileType_CW.IMG)
            {
                fileDialog.Filter = "Image Files(*.img)|*.img";
            }
            else if (m_fileType == FileType_CW.QWSP)
            {
                fileDialog.Filter = "Workspace Files(*.qwsp)|*.qwsp";
            }

            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                m_outputTextBox.Text = fileDialog.FileName;
                if (m_fileType == FileType_CW.QWSP)
                {
                    // check the output dir
                    if (m_versionType == QACT.QACTView.QACT_VERSION.QACT_V3)
                    {
                        // Same-directory check only for V3 workspace outputs; other combinations
                        // get no warning.
                        CheckOutputDir();
                    }
                }
            }
            else
            {
                // Cancelling clears any earlier output name, so ValidatePageInfo then fails until
                // a file is chosen again.
                m_outputTextBox.Text = "";
            }
        }

        /// <summary>
        /// Check the output dir 
        /// </summary>
        private void CheckOutputDir()
        {
            // FileInfo only parses the paths here; neither file has to exist.
            FileInfo outputFile = new FileInfo(m_outputTextBox.Text);
            FileInfo inputFile = new FileInfo(m_wspPathTextBox.Text);

            // Plain string comparison of directory paths, so the same folder written with
            // different letter case or through a different path does not match.
            if (inputFile.DirectoryName == outputFile.DirectoryName)
            {
                m_warningLabel.Text = SAME_DIR_WARNING;
                m_warningLabel.Visible = true;
            }
        }
        /// <summary>
        /// Validates the output file and returns the result.
        /// </summary>
        /// <param name="err"></param>
        /// <returns></returns>
        private bool ValidateOutputFile(ref string err)
        {
            // Valid by default: for UNKNOWN file types no suffix is checked and an empty name
            // passes.
            bool ret = true;
            string tempOutputFileName = m_outputTextBox.Text;

            // The suffix check is case-sensitive. Example: for ACDB, "out.acdb" passes but
            // "out.ACDB" or an empty name fails.
            if (((m_fileType == FileType_CW.QWSP) && (!tempOutputFileName.EndsWith(".qwsp"))) ||
                ((m_fileType == FileType_CW.ACDB) && (!tempOutputFileName.EndsWith(".acdb"))) ||
                ((m_fileType == FileType_CW.IMG) && (!tempOutputFileName.EndsWith(".img"))))
            {
                ret = false;
                err = "Please select valid file name!";
                // The bad name is cleared so the user must pick or type a new one before the next
                // attempt.
                m_outputTextBox.Text = "";
            }
            return ret;
        }

        #endregion

    }
}
