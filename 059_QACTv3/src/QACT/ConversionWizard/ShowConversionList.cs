/*
 * Shows, in a read-only grid, how a file of each software product line can reach each known
 * version. The data comes from embedded XML resources and from every converter class found by
 * reflection. The constructor fills the shared lists and dictionaries once through InitAllInfo,
 * which must run before InitComboBoxes because the package combo box is built from the package
 * list it gathers. RefreshDataGrid then rebuilds all rows and columns from that state and the two
 * combo selections, and runs again on every selection change. GetConversionText picks each cell's
 * text, and the copy button exports the grid as tab-separated text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ResourcesLibrary;
using ConversionWizardController;

using ACDBFileConversionUtility3.ACDB_Conversions;
using ACDBFileConversionUtility3.SWP_Conversions;

using System.Reflection;

namespace QACT.ConversionWizard
{
    public partial class ShowConversionList : Form
    {

        // SWP1_V1 SWP1_V2 to SWP1_V3
        private List<KeyValuePair<AcdbVersion, AcdbVersion>> m_acdbConversionList;
        /// <summary>
        /// Distinct versions from all SWP version lists, each with an empty SWP name; sorted in
        /// InitAllInfo and used as the grid's rows in that order.
        /// </summary>
        private List<AcdbVersion> m_acdbUniqueVersionList;
        /// <summary>
        /// (from, to) pairs taken from every SWPConverter subclass; GetConversionText searches them
        /// by target when no ACDB conversion reaches a version.
        /// </summary>
        private List<KeyValuePair<AcdbVersion, AcdbVersion>> m_swpConversionList;
        /// <summary>
        /// Distinct major numbers of ACDB converter targets, sorted ascending; the package combo
        /// box lists them in this order after "All", so item k maps to entry k - 1.
        /// </summary>
        private List<uint> m_packageList;
        /// <summary>
        /// SWP names in the order they are first met in the XML files; this order sets the grid's
        /// column order.
        /// </summary>
        private List<string> m_swpList;

        // Version numberes support *from*
        private Dictionary< string,  List<AcdbVersion> > m_supportedVersions;
        /// <summary>
        /// Per SWP, the versions from hidden list entries that have no PLInfo attribute, each
        /// tagged with that SWP's own name.
        /// </summary>
        private Dictionary< String, List<AcdbVersion> > m_hiddenConversions;
        /// <summary>
        /// Per SWP, the versions from hidden list entries that have a PLInfo attribute, each tagged
        /// with the PLInfo value as its SWP name; IsHiddenSwpConversion matches against that name.
        /// </summary>
        private Dictionary<String, List<AcdbVersion> > m_hiddenSwpConversions;

        /// <summary>
        /// Cell texts written by GetConversionText; VERSION_NOT_SUPPORTED also covers an SWP
        /// missing from the version data.
        /// </summary>
        private const string ACDB_INTERNAL = "Internal";
        private const string ACDB_EXTERNAL = "External";
        private const string SWP_INTERNAL = "SWP Internal";
        private const string SWP_EXTERNAL = "SWP External";
        private const string NO_CONVERSIONS = "NO CONVERSION SUPPORTED";
        private const string VERSION_NOT_SUPPORTED = "NA";

        public ShowConversionList()
        {
            InitializeComponent();

            m_acdbConversionList = new List<KeyValuePair<AcdbVersion, AcdbVersion> >();
            m_acdbUniqueVersionList = new List<AcdbVersion>();
            m_swpConversionList = new List<KeyValuePair<AcdbVersion, AcdbVersion>>();
            m_packageList = new List<uint>();
            m_swpList = new List<string>();
            m_supportedVersions = new Dictionary<string, List<AcdbVersion>>();
            m_hiddenConversions = new Dictionary<string, List<AcdbVersion>>();
            m_hiddenSwpConversions = new Dictionary<string, List<AcdbVersion>>();

            // Fills every list before the combo boxes and grid read them; InitComboBoxes needs
            // m_packageList already gathered and sorted.
            this.InitAllInfo();

            this.InitComboBoxes();
            this.RefreshDataGrid();
        }

        private void InitComboBoxes()
        {
            m_comboBoxPackage.Items.Add("All");

            foreach(uint package in m_packageList)
            {
                m_comboBoxPackage.Items.Add( package.ToString() + ".x package");
            }
            // The selection is set before the handler is attached below, so it triggers no refresh
            // here; the constructor refreshes once afterward.
            m_comboBoxPackage.SelectedIndex = 0; // predefine "All"

            m_comboBoxPackage.SelectedIndexChanged +=new EventHandler(m_comboBoxPackage_SelectedIndexChanged);

            m_comboBoxSwp.Items.Add("All");
            // An item may name several SWPs separated by '/'; RefreshDataGrid splits it and
            // compares the parts case-insensitively with the SWP names from the XML, so an SWP
            // named in no item appears only under All.
            m_comboBoxSwp.Items.Add("LA/APQ");
            m_comboBoxSwp.Items.Add("WP");
            m_comboBoxSwp.Items.Add("QX");
            m_comboBoxSwp.Items.Add("MDM");

            m_comboBoxSwp.SelectedIndex = 0;
            m_comboBoxSwp.SelectedIndexChanged +=new EventHandler(m_comboBoxSwp_SelectedIndexChanged);
       }

        /// <summary>
        /// Builds a version carrying the given SWP name, and appends to supportedSwpConversions the
        /// source of every SWP conversion whose target compares equal to it. Returns whether at
        /// least one matched. The list is appended to and never cleared here.
        /// </summary>
        private bool IsSwpConversionSupported( string swp, AcdbVersion version, ref List<AcdbVersion> supportedSwpConversions )
        {
            bool isSupported = false;
            AcdbVersion docVersion = new AcdbVersion( swp, version.Major, version.Minor, version.Revision );

            foreach (KeyValuePair< AcdbVersion, AcdbVersion> swpConversion in m_swpConversionList)
            {
                if (0 == swpConversion.Value.CompareTo(docVersion) )
                {
                    supportedSwpConversions.Add( swpConversion.Key);
                    isSupported = true;
                }
            }

            return isSupported;
        }

        // Check that version number is supported as *from*
        private bool IsVersionSupported( string key, AcdbVersion versionToCheck)
        {
            // The key must exist in m_supportedVersions or the indexer throws
            // KeyNotFoundException; GetConversionText checks ContainsKey before reaching this.
            // Matching uses CompareVersion, not CompareTo.
            foreach (AcdbVersion version in m_supportedVersions[key])
            {
                if (version.CompareVersion(versionToCheck) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same search as IsVersionSupported, over the hidden ACDB entries; the caller checks that
        /// the key exists first.
        /// </summary>
        private bool IsHiddenConversion(string key, AcdbVersion versionToCheck)
        {
            foreach (AcdbVersion version in m_hiddenConversions[key])
            {
                if (version.CompareVersion(versionToCheck) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Looks in the hidden SWP list of the source SWP for an entry that compares equal to a
        /// version named toSwp with these numbers. Example: fromSwp "A", toSwp "B" and version
        /// 2.1.0 count as hidden when A's list holds an entry named B with 2.1.0.
        /// </summary>
        private bool IsHiddenSwpConversion(string fromSwp, string toSwp, AcdbVersion versionToCheck)
        {
            AcdbVersion swpVersion = new AcdbVersion(toSwp, versionToCheck.Major, versionToCheck.Minor, versionToCheck.Revision);
            foreach (AcdbVersion version in m_hiddenSwpConversions[fromSwp])
            {
                if (version.CompareTo(swpVersion) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Duplicates are found by comparing ToString results rather than references, since every
        /// parsed version is a new object.
        /// </summary>
        private bool IsVersionPresent(AcdbVersion version)
        {
            foreach (AcdbVersion iter in m_acdbUniqueVersionList)
            {
                if (iter.ToString() == version.ToString())
                {
                    return true;
                }
            }
            return false;
        }

        // Check that version number is supported *as to* param
        private bool IsToConversionPresent(string swp, AcdbVersion version)
        {
            // True when some ACDB conversion targets this version (compared by ToString) and
            // starts from a version that the SWP lists as supported.
            foreach (var conv in m_acdbConversionList)
            {
                if ((conv.Value.ToString() == version.ToString()) &&
                    (IsVersionSupported(swp, conv.Key)))
                {
                    return true;
                }
            }

            return false;
        }

        private void InitAllInfo()
        {
            // Only these two dictionaries are cleared, so each call appends to the other lists
            // again; the constructor calls it once.
            this.m_supportedVersions.Clear();
            this.m_hiddenConversions.Clear();

            XmlDocument xmlIDsDoc = new XmlDocument();
            ResourceLibrary.ReadResource("ResourcesLibrary.XmlResources.DefinitionIDsInfo.xml", ref xmlIDsDoc);

            XmlDocument xmlVerDoc = new XmlDocument();
            ResourceLibrary.ReadResource("ResourcesLibrary.XmlResources.DefinitionVersions.xml", ref xmlVerDoc);

            XmlDocument xmlVerDoc2 = new XmlDocument();
            ResourceLibrary.ReadResource("ResourcesLibrary.XmlResources.DefinitionVersions_v2.xml", ref xmlVerDoc2);

            if (xmlVerDoc != null)
            {
                XmlNodeList swpLists = xmlVerDoc.SelectNodes("VERSION_INFO/SWP/SOFTWARE_PRODUCT_LINE");
                XmlNodeList swpLists2 = xmlVerDoc2.SelectNodes("VERSION_INFO/SWP/SOFTWARE_PRODUCT_LINE");
        

                // Both version files feed the same lists. An SWP found in both keeps one key and
                // gains the versions of both. A version repeated in its supported list does not
                // change the checks, which only look for a match.
                UpdateSWPInformation(swpLists, xmlIDsDoc);
                UpdateSWPInformation(swpLists2, xmlIDsDoc);
            }
            // The instance only supplies its Compare method as the Comparison delegate for the
            // sort.
            AcdbVersion comparer = new AcdbVersion("", 0,0,0 );
            m_acdbUniqueVersionList.Sort(comparer.Compare);


            // Every subclass of ACDBConverter in its assembly is instantiated through a public
            // parameterless constructor; each one must be concrete and have one, or CreateInstance
            // throws.
            Type[] types = System.Reflection.Assembly.GetAssembly( typeof ( ACDBFileConversionUtility3.ACDB_Conversions.ACDBConverter )).GetTypes();
            foreach( Type type in types )
            {
                if( type.IsSubclassOf( typeof( ACDBFileConversionUtility3.ACDB_Conversions.ACDBConverter )))
                {
                    ACDBFileConversionUtility3.ACDB_Conversions.ACDBConverter converter =
                        (ACDBFileConversionUtility3.ACDB_Conversions.ACDBConverter)Activator.CreateInstance( type );

                    // The package number is the converter target's major number, added once per
                    // distinct value.
                    if( !m_packageList.Contains( converter.ToVersion.Major ) )
                    {
                        m_packageList.Add( converter.ToVersion.Major );
                    }

                    AcdbVersion from = new AcdbVersion( 
                        converter.FromVersion.SWPName,
                        converter.FromVersion.Major,
                        converter.FromVersion.Minor,
                        converter.FromVersion.Revision );

                    AcdbVersion to = new AcdbVersion(
                        converter.ToVersion.SWPName,
                        converter.ToVersion.Major,
                        converter.ToVersion.Minor,
                        converter.ToVersion.Revision );

                    m_acdbConversionList.Add( new KeyValuePair<AcdbVersion, AcdbVersion>( from, to ));
                }
            }
            // Sorting here keeps the combo item order and m_packageList order the same, which
            // RefreshDataGrid relies on.
            m_packageList.Sort();

            // Same discovery for SWPConverter subclasses; these feed only m_swpConversionList and
            // add no packages.
            Type[] types2 = System.Reflection.Assembly.GetAssembly(typeof(ACDBFileConversionUtility3.SWP_Conversions.SWPConverter)).GetTypes();
            foreach (Type type in types2)
            {
                if (type.IsSubclassOf(typeof(ACDBFileConversionUtility3.SWP_Conversions.SWPConverter)))
                {
                    ACDBFileConversionUtility3.SWP_Conversions.SWPConverter converter =
                        (ACDBFileConversionUtility3.SWP_Conversions.SWPConverter)Activator.CreateInstance(type);

                    AcdbVersion from = new AcdbVersion(
                        converter.FromVersion.SWPName,
                        converter.FromVersion.Major,
                        converter.FromVersion.Minor,
                        converter.FromVersion.Revision);

                    AcdbVersion to = new AcdbVersion(
                        converter.ToVersion.SWPName,
                        converter.ToVersion.Major,
                        converter.ToVersion.Minor,
                        converter.ToVersion.Revision);

                    m_swpConversionList.Add(new KeyValuePair<AcdbVersion, AcdbVersion>(from, to));
                }
            }
        }

        private void UpdateSWPInformation(XmlNodeList swpList,XmlDocument xmlIDsDoc)
        {
            if (swpList== null || xmlIDsDoc == null)
            {
                return;
            }
                // For each SWP in combo box
           foreach (XmlNode swp in swpList)
            {
                // Each SOFTWARE_PRODUCT_LINE needs a name attribute; without it Attributes["name"]
                // is null and reading Value throws.
                String swpName = swp.Attributes["name"].Value;

                if (!m_swpList.Contains(swpName))
                    m_swpList.Add(swpName);

                // Add SWP name as a key to dictionary
                if (!m_supportedVersions.ContainsKey(swpName))
                    m_supportedVersions.Add(swpName, new List<AcdbVersion>());
                if (!m_hiddenConversions.ContainsKey(swpName))
                    m_hiddenConversions.Add(swpName, new List<AcdbVersion>());
                if (!m_hiddenSwpConversions.ContainsKey(swpName))
                    m_hiddenSwpConversions.Add(swpName, new List<AcdbVersion>());

                XmlNode verNode = swp.SelectSingleNode("GROUP/VERSIONS");

                if (verNode != null)       // has version info?
                {
                    foreach (XmlNode version in verNode.ChildNodes)
                    {
                        // Each child of VERSIONS must carry major, minor and revision as unsigned
                        // integers; uint.Parse throws on a non-numeric value.
                        uint major = uint.Parse(version.Attributes["major"].Value);
                        uint minor = uint.Parse(version.Attributes["minor"].Value);
                        uint revision = uint.Parse(version.Attributes["revision"].Value);

                            // Stored with an empty SWP name so equal numbers from different SWPs
                            // form a single row.
                            AcdbVersion versionToAdd = new AcdbVersion( "", major, minor, revision );
                            if (!IsVersionPresent(versionToAdd))
                            {
                                m_acdbUniqueVersionList.Add(versionToAdd);
                            }

                            m_supportedVersions[swpName].Add(versionToAdd);
                        }


                    // Read only when the SWP has a VERSIONS node. The element names a version
                    // whose entries sit in the IDs document under
                    // DEFINITIONS/HIDDEN_CONVERSION_LIST.
                    XmlNode hiddenList = swp.SelectSingleNode("GROUP/COMMON/HIDDEN_CONVERSION_LIST");
                    if (hiddenList != null)       // has hidden conversion list?
                    {
                        string hiddenListVer = hiddenList.Attributes["version"].Value;
                        XmlNode hiddenList2 = xmlIDsDoc.SelectSingleNode("DEFINITIONS/HIDDEN_CONVERSION_LIST/VERSION[@version='" + hiddenListVer + "']");

                        // The IDs document must contain a VERSION element with that version
                        // attribute; otherwise hiddenList2 is null and this loop throws.
                        foreach (XmlNode item in hiddenList2.ChildNodes)
                        {
                            uint major = uint.Parse(item.Attributes["major"].Value);
                            uint minor = uint.Parse(item.Attributes["minor"].Value);
                            uint revision = uint.Parse(item.Attributes["revision"].Value);

                            // An entry with PLInfo goes to the SWP hidden list under the PLInfo
                            // name; one without goes to the ACDB hidden list under this SWP's
                            // name.
                            if (item.Attributes["PLInfo"] != null)
                            {
                                m_hiddenSwpConversions[swpName].Add(new AcdbVersion(item.Attributes["PLInfo"].Value, major, minor, revision)); // hidden from
                            }
                            else
                            {
                                m_hiddenConversions[swpName].Add(new AcdbVersion(swpName, major, minor, revision)); // hidden from
                            }
                        }
                    }
                }
            }
        }

        private void m_buttonCopy_Click(object sender, EventArgs e)
        {
            string iData = (string)Clipboard.GetData(DataFormats.Text);

            string strToClipboard = "";
            int colNum = 0;

            // Copy to the clipboard
            foreach (DataGridViewColumn column in m_dataGridView.Columns)
            {
                // Each column name is followed by a tab, so every line ends in a tab before its
                // CRLF.
                strToClipboard = strToClipboard + m_dataGridView.Columns[colNum].Name + "\t";
                colNum++;
            }
            strToClipboard += "\r\n";

            foreach (DataGridViewRow row in m_dataGridView.Rows)
            {
                foreach (DataGridViewCell cell in row.Cells)
                {
                    // A null cell value concatenates as an empty string.
                    strToClipboard = strToClipboard + cell.Value + "\t";
                }

                strToClipboard += "\r\n";
            }

            Clipboard.Clear();
            // Drops the final CRLF. The header line always adds one, so LastIndexOf finds it even
            // with no rows. Example: one column "Version" and one row "2.0.0" give
            // "Version\t\r\n2.0.0\t\r\n", which is trimmed to "Version\t\r\n2.0.0\t".
            strToClipboard = strToClipboard.Remove( strToClipboard.LastIndexOf( "\r\n") );
            // copy=true keeps the text on the clipboard after the application exits; the call
            // retries up to 5 times, 2 milliseconds apart, while the clipboard is busy.
            Clipboard.SetDataObject(strToClipboard, true, 5, 2); // Copy text to the clipboard
        }

        /// <summary>
        /// Fills the grid for the chosen package and SWP: one row per version of the package, one
        /// column per SWP. A cell tells how a file of that SWP reaches the version: by an ACDB
        /// conversion, by an SWP conversion (internal ones are hidden from customers), not at
        /// all, or NA when the SWP does not know the version.
        /// </summary>
        private void RefreshDataGrid()
        {
            List<string> swps = new List<string>();
            // Index 0 is "All", which leaves the filter null so every SWP gets a column.
            string swpFilter = m_comboBoxSwp.SelectedIndex > 0 ? m_comboBoxSwp.SelectedItem.ToString() : null;
            foreach (string swp in m_swpList)
            {
                if (swpFilter == null || swpFilter.Split('/').Any(x => string.Equals(x.Trim(), swp, StringComparison.OrdinalIgnoreCase)))
                {
                    swps.Add(swp);
                }
            }

            // Rows and columns are rebuilt from scratch on every call.
            m_dataGridView.Rows.Clear();
            m_dataGridView.Columns.Clear();
            m_dataGridView.Columns.Add("Version", "Version");
            foreach (string swp in swps)
            {
                m_dataGridView.Columns.Add(swp, swp);
            }

            uint? package = null;
            // Example: with packages [2, 3], choosing "3.x package" at index 2 picks
            // m_packageList[1] = 3; index 0 leaves package null and shows every version.
            if (m_comboBoxPackage.SelectedIndex > 0)
            {
                package = m_packageList[m_comboBoxPackage.SelectedIndex - 1];
            }

            foreach (AcdbVersion version in m_acdbUniqueVersionList)
            {
                // Only the major number is compared with the chosen package.
                if (package.HasValue && version.Major != package.Value)
                {
                    continue;
                }

                List<string> cells = new List<string>();
                cells.Add(version.ToString());
                foreach (string swp in swps)
                {
                    cells.Add(GetConversionText(swp, version));
                }
                m_dataGridView.Rows.Add(cells.ToArray());
            }
        }

        private string GetConversionText(string swp, AcdbVersion version)
        {
            // Guards the indexer lookups below; every SWP in m_swpList was given a key while
            // reading the XML.
            if (!m_supportedVersions.ContainsKey(swp))
            {
                return VERSION_NOT_SUPPORTED;
            }

            // ACDB conversions are checked first, then SWP conversions, then the SWP's own version
            // list. A version that the SWP lists but nothing converts to therefore shows
            // NO_CONVERSIONS, and one it does not list shows NA.
            if (IsToConversionPresent(swp, version))
            {
                bool isHidden = m_hiddenConversions.ContainsKey(swp) && IsHiddenConversion(swp, version);
                return isHidden ? ACDB_INTERNAL : ACDB_EXTERNAL;
            }

            List<AcdbVersion> swpSources = new List<AcdbVersion>();
            if (IsSwpConversionSupported(swp, version, ref swpSources))
            {
                // Internal only when every source conversion is hidden; one visible source makes
                // the cell external. The ContainsKey check avoids KeyNotFoundException for a
                // source SWP that has no entry in the XML data.
                bool isHidden = swpSources.All(x => m_hiddenSwpConversions.ContainsKey(x.Swp) && IsHiddenSwpConversion(x.Swp, swp, version));
                return isHidden ? SWP_INTERNAL : SWP_EXTERNAL;
            }

            return IsVersionSupported(swp, version) ? NO_CONVERSIONS : VERSION_NOT_SUPPORTED;
        }

        private void m_comboBoxSwp_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Any selection change rebuilds the whole grid from the data loaded in the
            // constructor.
            this.RefreshDataGrid();
        }

        private void m_comboBoxPackage_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.RefreshDataGrid();
        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_dataGridView = new System.Windows.Forms.DataGridView();
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_buttonCopy = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.m_comboBoxSwp = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.m_comboBoxPackage = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_dataGridView
            // 
            this.m_dataGridView.AllowUserToAddRows = false;
            this.m_dataGridView.AllowUserToDeleteRows = false;
            this.m_dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_dataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_dataGridView.Location = new System.Drawing.Point(0, 41);
            this.m_dataGridView.Name = "m_dataGridView";
            this.m_dataGridView.ReadOnly = true;
            this.m_dataGridView.Size = new System.Drawing.Size(562, 265);
            this.m_dataGridView.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.m_buttonCopy);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 306);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(562, 46);
            this.panel1.TabIndex = 1;
            // 
            // m_buttonCopy
            // 
            this.m_buttonCopy.Location = new System.Drawing.Point(421, 11);
            this.m_buttonCopy.Name = "m_buttonCopy";
            this.m_buttonCopy.Size = new System.Drawing.Size(102, 23);
            this.m_buttonCopy.TabIndex = 0;
            this.m_buttonCopy.Text = "Copy to clipboard";
            this.m_buttonCopy.UseVisualStyleBackColor = true;
            this.m_buttonCopy.Click += new System.EventHandler(this.m_buttonCopy_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.m_comboBoxPackage);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.m_comboBoxSwp);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(562, 41);
            this.panel2.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(34, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "SWP:";
            // 
            // m_comboBoxSwp
            // 
            this.m_comboBoxSwp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_comboBoxSwp.FormattingEnabled = true;
            this.m_comboBoxSwp.Location = new System.Drawing.Point(88, 10);
            this.m_comboBoxSwp.Name = "m_comboBoxSwp";
            this.m_comboBoxSwp.Size = new System.Drawing.Size(121, 21);
            this.m_comboBoxSwp.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(264, 14);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Package:";
            // 
            // m_comboBoxPackage
            // 
            this.m_comboBoxPackage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_comboBoxPackage.FormattingEnabled = true;
            this.m_comboBoxPackage.Location = new System.Drawing.Point(334, 10);
            this.m_comboBoxPackage.Name = "m_comboBoxPackage";
            this.m_comboBoxPackage.Size = new System.Drawing.Size(121, 21);
            this.m_comboBoxPackage.TabIndex = 3;
            // 
            // ShowConversionList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(562, 352);
            this.Controls.Add(this.m_dataGridView);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "ShowConversionList";
            this.ShowIcon = false;
            this.Text = "Supported Conversions Summary";
            ((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Designer-created controls; the code above fills the grid and both combo boxes and reads
        /// their selections.
        /// </summary>
        private System.Windows.Forms.DataGridView m_dataGridView;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button m_buttonCopy;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.ComboBox m_comboBoxPackage;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox m_comboBoxSwp;
        private System.Windows.Forms.Label label1;
     }
}
