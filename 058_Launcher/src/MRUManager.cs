/*
 * Keeps a most-recently-used list of file paths, newest first, and stores it as XML in a file
 * beside the executable. The constructor builds the file path and loads the list through
 * GetMRUList and ParseMRUConfigFile. AddRecentFile trims the oldest entries and then calls
 * UpdateMRUFileList. That method puts the path at the front, drops older copies and rewrites the
 * file through SaveMRUConfigFile. All of these methods share the one m_MRUList instance.
 */
using System.Collections.Generic;
using System.IO;
using System;
using System.Xml;
using obviro.mm.avt.Diagnostics.Logging;
using System.Windows.Forms;

namespace Launcher
{
    public class MRUManager
    {

        # region Consts

        private const string LOGTAG = "MRUMgr";
        /// <summary>
        /// AddRecentFile trims the list to 24 before inserting, so each add leaves at most 25
        /// entries.
        /// </summary>
        private const int MRU_MAX_SIZE = 25;
 
        # endregion

        # region Member Fields

        private string m_strProductName;
        private string m_mruConfigFilePath;
        /// <summary>
        /// Index 0 holds the newest path; MRUList hands out this same object and SaveMRUConfigFile
        /// writes it out.
        /// </summary>
        private List<string> m_MRUList;

        # endregion

        # region Member Methods

        private void GetMRUList()
        {
            if (m_MRUList == null)
            {
                m_MRUList = new List<string>();
            }
            else
            {
                m_MRUList.Clear();
            }
            // The list is replaced by the parsed result, so a missing or unreadable file gives an
            // empty list.
            m_MRUList = ParseMRUConfigFile(m_mruConfigFilePath);
        }

        # endregion

        # region Public Properties

        public List<string> MRUList
        {
            get
            {
                if (m_MRUList == null)
                {
                    m_MRUList = new List<string>();
                }
                // Returns the live list, so a caller's changes are written by the next save.
                return m_MRUList;
            }
        }

        # endregion

        # region Public Interfaces

        /// <summary>
        /// Errors are logged, not thrown, so callers get no failure signal.
        /// </summary>
        public void AddRecentFile(string fileNameWithFullPath)
        {
            try
            {
                // if list is already at max size, remove the oldest file path
                while (m_MRUList.Count >= MRU_MAX_SIZE)
                {
                    // Removes from the end, which holds the oldest path; with 25 entries one is
                    // removed, and the insert brings it back to 25.
                    m_MRUList.RemoveAt(m_MRUList.Count - 1);
                }

                UpdateMRUFileList(fileNameWithFullPath);
            }

            catch (Exception ex)
            {
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error whicle adding recent file", ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Remove duplicates and move current file
        /// path to top of list
        /// </summary>
        /// <param name="fileNameWithFullPath"></param>
        public void UpdateMRUFileList(string fileNameWithFullPath)
        {
            try
            {
                // The insert comes first and the scan stops above index 0, so the new copy
                // survives; [b, a, c] plus a gives [a, b, a, c], then [a, b, c].
                m_MRUList.Insert(0, fileNameWithFullPath);

                //clean the list of any duplicates
                for (int index = m_MRUList.Count-1; index > 0; index--)
                {
                    // String == compares exactly, so paths differing only in letter case stay as
                    // separate entries.
                    if (m_MRUList[index] == fileNameWithFullPath)
                    {
                        m_MRUList.RemoveAt(index);
                    }
                }
                
                // The in-memory list has already changed even if this save fails and is logged
                // below.
                SaveMRUConfigFile();
            }
            catch (Exception ex)
            {
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error while removing recent file", ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="strProductName"> product name </param>
        public MRUManager(string strProductName)
        {
            // A null or empty name, or one with a backslash, falls back to the default file name.
            if (strProductName == null || strProductName.Length == 0 || strProductName.Contains(@"\"))
            {
                strProductName = "MRU_5_0.cfg";        // set default name
            }
            m_strProductName = strProductName;

            m_mruConfigFilePath = Path.GetDirectoryName(Application.ExecutablePath) + @"\" + strProductName;
            // Loading here means m_MRUList is non-null once construction ends, which AddRecentFile
            // depends on.
            GetMRUList();
        }
        public MRUManager()
            : this("MRU_5_0.cfg")
        {
        }
        # endregion
        #region Prvate Methods

        private List<string> ParseMRUConfigFile(string filePath)
        {
            List<string> stringList = new List<string>();
            if (File.Exists(m_mruConfigFilePath))
            {
                try
                {
                    XmlDocument configureXMLDoc = new XmlDocument();
                    // A null resolver stops loading from fetching external resources such as DTDs.
                    configureXMLDoc.XmlResolver = null;
                    StreamReader reader = new StreamReader(filePath);
                    string xmlString = reader.ReadToEnd();
                    reader.Close();
                    configureXMLDoc.LoadXml(xmlString);

                    // Loading all MRU entries
                    XmlNode rootNode = configureXMLDoc.FirstChild;
                    foreach (XmlNode node in rootNode)
                    {
                        if (node.InnerText != null)
                        {
                            stringList.Add(node.InnerText);
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Errors are logged rather than thrown, and whatever entries were gathered so
                    // far are returned.
                    Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "MRU config file: " + filePath + " has wrong format.", exception.Message + "\r\n" + exception.StackTrace);
                }
            }
            return stringList;
        }

        /// <summary>
        /// Save MRU list into config file
        /// </summary>
        public void SaveMRUConfigFile()
        {
            if (File.Exists(m_mruConfigFilePath))
            {
                // The old file is deleted before the new one is written.
                File.Delete(m_mruConfigFilePath);
            }
            XmlDocument outputXml = new XmlDocument();
            // Writes one MRU_File element per path in list order, the layout ParseMRUConfigFile
            // reads back.
            XmlElement mruNode = outputXml.CreateElement("MRU_Files");
            outputXml.AppendChild(mruNode);
            foreach (String stringValue in m_MRUList)
            {
                XmlElement fileNode = outputXml.CreateElement("MRU_File");
                fileNode.InnerText = stringValue;
                mruNode.AppendChild(fileNode);
            }
            // Save errors escape this public method; only UpdateMRUFileList catches them.
            outputXml.Save(m_mruConfigFilePath);

        }
        #endregion
    }
    }
