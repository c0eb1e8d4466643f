/*
 * A wizard page that lists each chosen workspace file in its own group box, with a flavor ID text
 * box and the names of the file's ACDB files, and gathers the IDs the user types.
 * UpdateUIForImportedWspFiles rebuilds the page from a list of workspace paths. It keeps the
 * entries it already knows and parses the new ones. FlavorIDTextBox_LostFocus writes each typed ID
 * into the shared dictionary, finding the entry by the path stored in the text box's Name.
 * ValidatePageInfo checks the IDs, and WspCnfigInfoList hands the entries out. A lone workspace
 * keeps the reserved default ID in a read-only box.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.QACT.Model;
using obviro.mm.avt.QACT.Controller;
using QACT.ConversionWizard;

namespace QACT_v3.ImageFileWizard
{
    /// <summary>
    /// ConfigPage derives from WizardPage
    /// Constructs the page to collect flavor IDs for the workspace files.
    /// </summary>
    public class ConfigPage : WizardPage
    {
        private System.Windows.Forms.Label cnfgLabel;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;

        /// <summary>
        /// Builds a new list on each call, in the dictionary's enumeration order. The WSPInfo
        /// objects in it are the page's own, so changing one changes what the page validates.
        /// TryGetValue on a key taken from Keys in the same loop always finds it.
        /// </summary>
        public List<ImageFileWizard.WSPInfo> WspCnfigInfoList
        {
            get
            {
                List<ImageFileWizard.WSPInfo> wspCnfgInfoList = new List<WSPInfo>();
                ImageFileWizard.WSPInfo wspInfo;
                foreach (string wspPath in m_wspInfoDic.Keys)
                {
                    wspInfo = null;
                    if (m_wspInfoDic.TryGetValue(wspPath, out wspInfo))
                    {
                        wspCnfgInfoList.Add(wspInfo);
                    }
                }
                return wspCnfgInfoList;
            }
        }
        /// <summary>
        /// Keyed by workspace path, one entry per workspace shown on the page.
        /// UpdateUIForImportedWspFiles replaces the whole dictionary rather than editing it.
        /// </summary>
        private Dictionary<string, WSPInfo> m_wspInfoDic;
        
        /// <summary>
        /// Constructor for the ConfigPage
        /// Intializes all the page variable and construct the gui for it.
        /// </summary>
        public ConfigPage()
        {
            //Set wizard page specific properties
            m_pageType = PageType.CONFIG;
            NextPageType = PageType.OUTPUTPATH;
            PrePageType = PageType.WORKSPACE;
            //Construct the window
            InitializeComponent();

            // Starts empty, so ValidatePageInfo on a page that was never filled returns true.
            m_wspInfoDic = new Dictionary<string, WSPInfo>();
        }

        /// <summary>
        /// Needed for Visual Designer so it can use ConfigPage as a derived class
        /// </summary>
        private void InitializeComponent()
        {
            this.cnfgLabel = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cnfgLabel
            // 
            this.cnfgLabel.AutoSize = true;
            this.cnfgLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.cnfgLabel.Location = new System.Drawing.Point(3, 17);
            this.cnfgLabel.Name = "cnfgLabel";
            this.cnfgLabel.Size = new System.Drawing.Size(261, 13);
            this.cnfgLabel.TabIndex = 0;
            this.cnfgLabel.Text = "Please config information for workspace files";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.Controls.Add(this.cnfgLabel);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(833, 52);
            this.panel1.TabIndex = 1;
            // 
            // panel2
            // 
            this.panel2.AutoScroll = true;
            this.panel2.BackColor = System.Drawing.SystemColors.Control;
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 52);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(833, 339);
            this.panel2.TabIndex = 2;
            // 
            // ConfigPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScroll = true;
            this.AutoSize = true;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "ConfigPage";
            this.Size = new System.Drawing.Size(833, 391);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Paths already in the dictionary keep their WSPInfo and typed ID. Paths missing from the
        /// list are dropped, and new paths are parsed. Example: the dictionary holds A and B and
        /// the list is [B, C]; B keeps its ID, C is parsed, and A is discarded.
        /// </summary>
        public void UpdateUIForImportedWspFiles(List<string> wspFileList)
        {
            WorkspaceFileProcessor wspFileProcessor = new WorkspaceFileProcessor();
            Dictionary<string, WSPInfo> newWspInfoDic = new Dictionary<string, WSPInfo>();
            // Positions in wspFileList of paths that are already known, so the second loop parses
            // only the others.
            List<int> existingFileIndex = new List<int>();
            foreach (string wspPath in m_wspInfoDic.Keys)
            {
                if (wspFileList.Contains(wspPath))
                {
                    WSPInfo wspInfo = null;
                    if (m_wspInfoDic.TryGetValue(wspPath, out wspInfo))
                    {
                        // With exactly one file in the list, a kept entry goes back to the
                        // reserved default. This matches the read-only default box drawn for a
                        // single workspace.
                        if (wspFileList.Count == 1)
                        {
                            wspInfo.Flavor_ID = Constants.DEFAULT_FLAVOR_ID;
                        }
                        newWspInfoDic.Add(wspPath, wspInfo);
                    }
                    existingFileIndex.Add(wspFileList.IndexOf(wspPath));
                }
            }

            string wspMissingFilesErrorMessages = "";
            for (int i = 0; i < wspFileList.Count; i++)
            {
                WSPInfo newWspInfo;
                if (!existingFileIndex.Contains(i))
                {
                    List<string> acdbFileList = null;
                    QACTRESULT qactResult = null;
                    // ParseWorkSpaceFile fills both ref arguments. On FAILURE its message is
                    // queued and the path is left off the page. Otherwise a WSPInfo is made from
                    // the parsed ACDB list, starting at the default ID.
                    wspFileProcessor.ParseWorkSpaceFile(wspFileList[i], ref acdbFileList, ref qactResult);
                    if (qactResult.Result == RESULT.FAILURE)
                    {
                        wspMissingFilesErrorMessages += qactResult.Message + "\r\n";
                    }
                    else
                    {
                        newWspInfo = new WSPInfo(wspFileList[i], acdbFileList);
                        newWspInfoDic.Add(wspFileList[i], newWspInfo);
                    }
                }
            }
            // All parse failures appear together in one warning after the loop, not one box per
            // file.
            if (wspMissingFilesErrorMessages != "")
            {
                MessageBox.Show(wspMissingFilesErrorMessages, "Warning! " + DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]") + "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            // The group boxes are rebuilt from the new dictionary. usingDefault depends on how
            // many entries survived parsing, not on the length of the list. Example: two new files
            // are given and one fails to parse; the survivor is shown read-only as 0xFFFFFFFF.
            m_wspInfoDic = newWspInfoDic;
            panel2.Controls.Clear();
            m_groupBoxYPos = 20;
            bool usingDefault = m_wspInfoDic.Count == 1 ? true : false;
            WSPInfo wspInfoAtom = null;
            foreach (string wspPath in m_wspInfoDic.Keys)
            {
                wspInfoAtom = null;
                if (m_wspInfoDic.TryGetValue(wspPath, out wspInfoAtom))
                {
                    InitializeUIForOneWspFile(wspInfoAtom, usingDefault);
                }
            }
        }

        /// <summary>
        /// Y coordinate assigned to the next group box. It is reset to 20 on each rebuild and grows
        /// by each box's height plus 50.
        /// </summary>
        private int m_groupBoxYPos = 0;
        /// <summary>
        /// Builds one group box for a workspace and adds it to panel2. The box height is the flavor
        /// label's height, plus 20 per ACDB file, plus the 30 offset of the ACDB label. Example:
        /// with a 13-pixel label and three files, the height is 13 + 60 + 30 = 103, and
        /// m_groupBoxYPos advances by 153.
        /// </summary>
        private void InitializeUIForOneWspFile(WSPInfo wspInfo, bool usingDefault)
        {
            string wspPath = wspInfo.WspPath;

            int totalHeight = 0;
            
            System.Windows.Forms.GroupBox newGB = new System.Windows.Forms.GroupBox();
            System.Windows.Forms.Label flavorIDLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.TextBox flavorIDTextBox = new System.Windows.Forms.TextBox();
            System.Windows.Forms.Label acdbFileLabel = new System.Windows.Forms.Label();
            newGB.SuspendLayout();
            panel2.SuspendLayout();
            this.SuspendLayout();

            newGB.Controls.Add(acdbFileLabel);
            newGB.Controls.Add(flavorIDTextBox);
            newGB.Controls.Add(flavorIDLabel);
            newGB.Dock = System.Windows.Forms.DockStyle.Top;
            newGB.Location = new System.Drawing.Point(30, m_groupBoxYPos);
            newGB.Name = wspPath;
            newGB.TabIndex = 1;
            newGB.TabStop = false;
            newGB.Text = "Workspace File: " + wspPath;

            flavorIDLabel.AutoSize = true;
            flavorIDLabel.Location = new System.Drawing.Point(43, 30);
            flavorIDLabel.Name = "flavorIDLabel";
            flavorIDLabel.Size = new System.Drawing.Size(59, 13);
            flavorIDLabel.TabIndex = 0;
            flavorIDLabel.Text = "Flavor_ID: ";
            totalHeight += flavorIDLabel.Height;
            
            flavorIDTextBox.Location = new System.Drawing.Point(120, 30);
            flavorIDTextBox.Name = wspPath; //reuse textbox object name as WorkspaceFileName for later retrieving.
            flavorIDTextBox.Size = new System.Drawing.Size(132, 20);
            flavorIDTextBox.TabIndex = 1;
            
            // Shows the ID as "0x" plus eight hex digits, so 16 shows as "0x00000010". A single
            // workspace gets its value read-only. With several workspaces the box is prefilled
            // only when a non-default ID is stored, so a fresh entry starts empty.
            if (usingDefault)
            {
                flavorIDTextBox.Text = "0x" + wspInfo.Flavor_ID.ToString("X8");
                flavorIDTextBox.ReadOnly = true;
                
            }
            else if (wspInfo.Flavor_ID != Constants.DEFAULT_FLAVOR_ID)
            {
                flavorIDTextBox.Text = "0x" + wspInfo.Flavor_ID.ToString("X8");
                
            }
            // A handler is attached to each new box. Each rebuild makes new boxes.
            flavorIDTextBox.LostFocus += FlavorIDTextBox_LostFocus;
            flavorIDLabel.Visible = true;
            flavorIDTextBox.Visible = true;

            acdbFileLabel.AutoSize = true;
            // Placed 50 pixels right of the text box: 120 + 132 + 50 = 302.
            acdbFileLabel.Location = new System.Drawing.Point(flavorIDTextBox.Location.X + flavorIDTextBox.Width + 50, 30);
            acdbFileLabel.Name = "acdbFileLabel";
            acdbFileLabel.Size = new System.Drawing.Size(60, 13);
            acdbFileLabel.TabIndex = 2;
            acdbFileLabel.Text = "ACDB files:";

            // File names start 20 pixels past the ACDB label's set width (302 + 60 + 20 = 382).
            // They are stacked 20 pixels apart from y = 30.
            int acdbFileLableX = acdbFileLabel.Location.X + acdbFileLabel.Size.Width + 20;
            int acdbFileLableY = 30;
            foreach (string acdbFilePath in wspInfo.AcdbFilePaths)
            {
                System.Windows.Forms.Label acdbFileName = new System.Windows.Forms.Label();
                // Keeps the text after the last backslash. With no backslash, LastIndexOf returns
                // -1 and the whole path is kept.
                string acdbFileShortName = acdbFilePath.Substring(acdbFilePath.LastIndexOf(@"\") + 1);
                acdbFileName.AutoSize = true;
                acdbFileName.Location = new System.Drawing.Point(acdbFileLableX, acdbFileLableY);
                acdbFileName.Name = acdbFileShortName;
                acdbFileName.Size = new System.Drawing.Size(35, 13);
                acdbFileName.TabIndex = 3;
                acdbFileName.Text = acdbFileShortName;

                newGB.Controls.Add(acdbFileName);
                acdbFileLableY += 20;
                totalHeight += 20;
            }
            // Each box is as wide as panel2 at the moment it is built.
            newGB.Size = new System.Drawing.Size(panel2.Width, totalHeight + acdbFileLabel.Location.Y);
            
            m_groupBoxYPos += newGB.Height + 50;
            panel2.Controls.Add(newGB);

            newGB.ResumeLayout(false);
            newGB.PerformLayout();
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Stores the flavor ID typed for a workspace file
        /// </summary>
        private void FlavorIDTextBox_LostFocus(object sender, EventArgs e)
        {
            System.Windows.Forms.TextBox flavorIDTextBox = (System.Windows.Forms.TextBox)sender;
            // A read-only box (single workspace) shows the default ID, which the user can't change.
            if (flavorIDTextBox.ReadOnly)
            {
                return;
            }
            // The path kept in Name is the dictionary key for this box.
            string wspPath = flavorIDTextBox.Name;
            string flavorIDText = flavorIDTextBox.Text;
            uint flavorID = 0;
            try
            {
                // Accepts a hex value after a "0x" or "0X" prefix, or a plain decimal. Both "0x1A"
                // and "26" give 26.
                if (flavorIDText.StartsWith("0x", true, null))
                {
                    flavorID = uint.Parse(flavorIDText.Substring(2), NumberStyles.HexNumber);
                }
                else
                {
                    flavorID = uint.Parse(flavorIDText);
                }
            }
            catch (Exception)
            {
                // Empty text, a bare "0x", non-numeric text or a value above uint's range lands
                // here. The entry silently goes back to the default ID, which ValidatePageInfo
                // later rejects when there are several workspaces.
                WSPInfo wspInfo = null;
                if (m_wspInfoDic.TryGetValue(wspPath, out wspInfo))
                {
                    wspInfo.Flavor_ID = Constants.DEFAULT_FLAVOR_ID;
                }
                return;
            }

            // Stores the ID under the matching key. If wspPath is not a key, nothing is stored.
            foreach (string path in m_wspInfoDic.Keys)
            {
                if (path == wspPath)
                {
                    m_wspInfoDic[path].Flavor_ID = flavorID;
                    break;
                }
            }

            // The reserved value is stored before this warning, so the entry stays unset until the
            // user types another ID.
            if (flavorID == Constants.DEFAULT_FLAVOR_ID)
            {
                MessageBox.Show("'0xFFFFFFFF' is reserved. Plese use another value for flavor ID.", "Warning! " + DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Validation needed for flavor ID before running Diag
        /// </summary>
        public override bool ValidatePageInfo()
        {
            // Stops at the first problem with a warning. With more than one workspace, any entry
            // still at the default ID fails, and any ID used by two entries fails. A single
            // workspace may keep the default. Example: two entries both set to 5 produce "Flavor
            // ID: 5 is being used for multiple workspace files", with the ID shown in decimal.
            int numberOfWspFiles = m_wspInfoDic.Count;
            List<uint> usedFlavorIDs = new List<uint>();
            foreach (string wspPath in m_wspInfoDic.Keys)
            {
                WSPInfo wspInfo = null;
                if (m_wspInfoDic.TryGetValue(wspPath, out wspInfo))
                {
                    // This check runs before the duplicate check, so two unset entries are
                    // reported as missing IDs rather than as duplicates.
                    if (numberOfWspFiles > 1 && wspInfo.Flavor_ID == Constants.DEFAULT_FLAVOR_ID)
                    {
                        MessageBox.Show("Please input flavor ID for all workspace files.", "Warning! " + DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]") + "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }

                    uint flavorID = wspInfo.Flavor_ID;
                    if (!usedFlavorIDs.Contains(flavorID))
                    {
                        usedFlavorIDs.Add(flavorID);
                    }
                    else
                    {
                        MessageBox.Show("Flavor ID: " + flavorID.ToString() + " is being used for multiple workspace files. It must be unique.", "Warning! " + DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]") + "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                }
            }
            return true;
        }
    }//End of Class

    /// <summary>
    /// One workspace path with its ACDB file list; the list reference is stored as given. Flavor_ID
    /// starts at 0xFFFFFFFF, the same value as Constants.DEFAULT_FLAVOR_ID, which is how ConfigPage
    /// recognizes an unset ID. Group_ID always returns that constant.
    /// </summary>
    public class WSPInfo
    {
        private const uint group_ID = 0xFFFFFFFF;
        private string m_wspPath;
        public uint Flavor_ID;
        private List<string> m_acdbFilePaths;

        public string WspPath
        {
            get { return m_wspPath; }
        }

        public List<string> AcdbFilePaths
        {
            get { return m_acdbFilePaths; }
        }

        public uint Group_ID
        {
            get { return group_ID; }
        }

        public WSPInfo (string wspPath, List<string> acdbList)
        {
            this.m_wspPath = wspPath;
            this.m_acdbFilePaths = acdbList;
            this.Flavor_ID = group_ID;
        }
    }

    internal class Constants
    {
        /// <summary>
        /// Reserved to mean "no flavor ID chosen". Users are warned when they type it, and
        /// validation rejects it when there are several workspaces.
        /// </summary>
        public const uint DEFAULT_FLAVOR_ID = 0xFFFFFFFF;
    }

}
