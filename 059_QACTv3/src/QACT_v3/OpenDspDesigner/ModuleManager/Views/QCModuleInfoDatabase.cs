/*
 * Holds the single shared list of QC module records and fills it from an XML document rooted at
 * AVS-DB, from the byte content that ModuleManager parses, or by adding records one batch at a
 * time. FillData replaces the list with every MODINFO entry, while FillDeltaData adds only entries
 * that do not already compare equal to a stored record and returns those it added. GetProcID reads
 * PROC_ID from the XML header and stores it in m_procID, and FillData uses that stored value for
 * every record it builds. Changes to the list set the static IsModified or IsAMDBLoaded flags on
 * ModuleManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using System.Windows;

namespace QACT_v3.OpenDspDesigner.ModuleManager.Views
{
    public class QCModuleInfoDatabase
    {
        #region singleton pattern
        static QCModuleInfoDatabase m_Instance;
        public static QCModuleInfoDatabase GetInstance()
        {
            if (m_Instance == null)
            {
                m_Instance = new QCModuleInfoDatabase();
            }
            return m_Instance;
        }
        public List<AMDBModuleInfo> m_ModuleinfoDB = new List<AMDBModuleInfo>();
        /// <summary>
        /// Set only by GetProcID; FillData passes its current value, which is 0 if GetProcID has
        /// never run.
        /// </summary>
        uint m_procID;
        #endregion
        /// <summary>
        /// A document without MODINFO entries or a HEADER returns before the clear, so the current
        /// list survives. An exception part-way through, such as a missing child element, leaves
        /// the list holding the entries added before it.
        /// </summary>
        public void FillData(string filecontent)
        {
            uint version;
            uint moduletype = 0;
            uint moduleid = 0;
            uint inst_id = 0;
            string name = "";
            ushort preloadtype = 0;
            string builttype = "";
            string major_version = "";
            try
            {
                XmlDocument pDoc = new XmlDocument();
                pDoc.LoadXml(filecontent);

                XmlNodeList pMainNodeList = pDoc.SelectNodes(@"AVS-DB/MODINFO");
                XmlElement pHeaderNode = (XmlElement)pDoc.SelectSingleNode(@"AVS-DB/HEADER");
                if (pMainNodeList.Count == 0 || pHeaderNode == null)
                {
                    System.Windows.MessageBox.Show("Invalid input xml or No data in input xml", "DSP Module Manager");
                    return;
                }
                m_ModuleinfoDB.Clear();
                foreach (XmlNode child in pMainNodeList)
                {
                    version = ConverterUtils.ConvertStringToUI32(child.Attributes["version"].Value);

                    XmlElement pModuletypeNode = (XmlElement)child.SelectSingleNode(@"MTYPE");
                    // "depacketizer" is tested before "packetizer" because it contains that word
                    // and would otherwise get type 4. Text matching none of these keeps the type
                    // from the previous MODINFO, or 0 for the first.
                    if (pModuletypeNode.ChildNodes[0].Value.Contains("generic"))
                    {
                        moduletype = 0;
                    }
                    else if (pModuletypeNode.ChildNodes[0].Value.Contains("decoder"))
                    {
                        moduletype = 1;
                    }
                    else if (pModuletypeNode.ChildNodes[0].Value.Contains("encoder"))
                    {
                        moduletype = 2;
                    }
                    else if (pModuletypeNode.ChildNodes[0].Value.Contains("converter"))
                    {
                        moduletype = 3;
                    }
                    else if (pModuletypeNode.ChildNodes[0].Value.Contains("depacketizer"))
                    {
                        moduletype = 5;
                    }
                    else if (pModuletypeNode.ChildNodes[0].Value.Contains("packetizer"))
                    {
                        moduletype = 4;
                    }
                    XmlElement pID1Node = (XmlElement)child.SelectSingleNode(@"ID1");
                    moduleid = ConverterUtils.ConvertStringToUI32(pID1Node.ChildNodes[0].Value);
                    XmlElement pID2Node = (XmlElement)child.SelectSingleNode(@"ID2");
                    inst_id = ConverterUtils.ConvertStringToUI32(pID2Node.ChildNodes[0].Value);
                    XmlElement pNameNode = (XmlElement)child.SelectSingleNode(@"NAME");
                    name = pNameNode.ChildNodes[0].Value;
                    XmlElement pPreloadtypeNode = (XmlElement)child.SelectSingleNode(@"PRELOAD");
                    // "USE_FROM_BUILD" gives 2 and "IMMEDIATE" gives 1, and any other text gives
                    // 0; ModuleManager.GetPreloadName turns these codes into display names.
                    if (pPreloadtypeNode.ChildNodes[0].Value.Contains("USE_FROM_BUILD"))
                    {
                        preloadtype = 2;
                    }
                    else if (pPreloadtypeNode.ChildNodes[0].Value.Contains("IMMEDIATE"))
                    {
                        preloadtype = 1;
                    }
                    else
                    {
                        preloadtype = 0;
                    }
                    XmlElement pBuitNode = (XmlElement)child.SelectSingleNode(@"BUILTTYPE");
                    builttype = pBuitNode.ChildNodes[0].Value;
                    // Read from the header on each pass, so every record gets the same BUILDID
                    // value.
                    XmlElement pMajorVerNode = (XmlElement)pHeaderNode.SelectSingleNode(@"BUILDID");
                    major_version = pMajorVerNode.ChildNodes[0].Value;

                    AMDBModuleInfo Modinfo;
                    // isProcIDSupported returns true, so the constructor that takes m_procID is
                    // the one used.
                    if (isProcIDSupported())
                        Modinfo = new AMDBModuleInfo(version, moduletype, moduleid, inst_id, name, preloadtype, builttype, major_version, m_procID);
                    else
                        Modinfo = new AMDBModuleInfo(version, moduletype, moduleid, inst_id, name, preloadtype, builttype, major_version);
                    m_ModuleinfoDB.Add(Modinfo);
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Invalid input xml " + ex.Message, "DSP Module Manager");
            }
        }
        private bool isProcIDSupported()
        {
            return true;
        }
        /// <summary>
        /// Same mapping as the chain in FillData, but unmatched text gives 0 instead of the
        /// previous value.
        /// </summary>
        private uint GetModuleType(string value)
        {
            uint moduletype = 0;
            if (value.Contains("generic"))
            {
                moduletype = 0;
            }
            else if (value.Contains("decoder"))
            {
                moduletype = 1;
            }
            else if (value.Contains("encoder"))
            {
                moduletype = 2;
            }
            else if (value.Contains("converter"))
            {
                moduletype = 3;
            }
            else if (value.Contains("depacketizer"))
            {
                moduletype = 5;
            }
            else if (value.Contains("packetizer"))
            {
                moduletype = 4;
            }
            return moduletype;
        }
        /// <summary>
        /// Appends only records not already in the list and returns them. A document without
        /// MODINFO entries or a HEADER gives null, while an exception gives the records added
        /// before it.
        /// </summary>
        public List<AMDBModuleInfo> FillDeltaData(string filecontent)
        {
            uint version;
            uint moduletype = 0;
            uint moduleid = 0;
            uint inst_id = 0;
            string name = "";
            ushort preloadtype = 0;
            string builttype = "";
            string major_version = "";
            uint PROCID = 0;

            List<AMDBModuleInfo> DeltaData = new List<AMDBModuleInfo>();
            try
            {
                XmlDocument pDoc = new XmlDocument();
                pDoc.LoadXml(filecontent);

                XmlNodeList pMainNodeList = pDoc.SelectNodes(@"AVS-DB/MODINFO");
                XmlElement pHeaderNode = (XmlElement)pDoc.SelectSingleNode(@"AVS-DB/HEADER");
                if (pMainNodeList.Count == 0 || pHeaderNode == null)
                {
                    System.Windows.MessageBox.Show("Invalid input xml or No data in input xml", "DSP Module Manager");
                    return null;
                }
                foreach (XmlNode child in pMainNodeList)
                {
                    version = ConverterUtils.ConvertStringToUI32(child.Attributes["version"].Value);

                    XmlElement pModuletypeNode = (XmlElement)child.SelectSingleNode(@"MTYPE");
                    moduletype = GetModuleType(pModuletypeNode.ChildNodes[0].Value);
                    XmlElement pID1Node = (XmlElement)child.SelectSingleNode(@"ID1");
                    moduleid = ConverterUtils.ConvertStringToUI32(pID1Node.ChildNodes[0].Value);
                    XmlElement pID2Node = (XmlElement)child.SelectSingleNode(@"ID2");
                    inst_id = ConverterUtils.ConvertStringToUI32(pID2Node.ChildNodes[0].Value);
                    XmlElement pNameNode = (XmlElement)child.SelectSingleNode(@"NAME");
                    name = pNameNode.ChildNodes[0].Value;
                    XmlElement pPreloadtypeNode = (XmlElement)child.SelectSingleNode(@"PRELOAD");
                    if (pPreloadtypeNode.ChildNodes[0].Value.Contains("USE_FROM_BUILD"))
                    {
                        preloadtype = 2;
                    }
                    else if (pPreloadtypeNode.ChildNodes[0].Value.Contains("IMMEDIATE"))
                    {
                        preloadtype = 1;
                    }
                    else
                    {
                        preloadtype = 0;
                    }   
                    XmlElement pBuitNode = (XmlElement)child.SelectSingleNode(@"BUILTTYPE");
                    builttype = pBuitNode.ChildNodes[0].Value;
                    XmlElement pMajorVerNode = (XmlElement)pHeaderNode.SelectSingleNode(@"BUILDID");
                    major_version = pMajorVerNode.ChildNodes[0].Value;

                    AMDBModuleInfo Modinfo;
                    if (isProcIDSupported())
                    {
                        // Parses the whole document again for each MODINFO entry and also
                        // overwrites m_procID, so a later FillData uses this file's PROC_ID.
                        PROCID = GetProcID(filecontent);
                        Modinfo = new AMDBModuleInfo(version, moduletype, moduleid, inst_id, name, preloadtype, builttype, major_version, PROCID);

                    }
                    else
                        Modinfo = new AMDBModuleInfo(version, moduletype, moduleid, inst_id, name, preloadtype, builttype, major_version);
                    // The check runs against the live list, which includes records added earlier
                    // in this call, so an entry repeated in the same file is added once.
                    if (!this.ModuleAlreadyExists(Modinfo))
                    {
                        m_ModuleinfoDB.Add(Modinfo);
                        DeltaData.Add(Modinfo);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Invalid input xml " + ex.Message, "DSP Module Manager");
            }
            // Reached after all modules were read, and also when an exception was caught.
            ModuleManager.IsModified = true;
            return DeltaData;
        }
        /// <summary>
        /// Equality is whatever AMDBModuleInfo.CompareTo reports as 0; the first match ends the
        /// scan.
        /// </summary>
        private bool ModuleAlreadyExists(AMDBModuleInfo modinfo)
        {
            bool retval = false;
            foreach (AMDBModuleInfo info in m_ModuleinfoDB)
            {
                if (info.CompareTo(modinfo) == 0)
                {
                    retval = true;
                    break;
                }
            }
            return retval;
        }
        #region module info database accessor and mutators
        /// <summary>
        /// Returns the live list, not a copy: ModuleManager changes its records' processor IDs in
        /// place, and Updatefromcache appends to it directly.
        /// </summary>
        public List<AMDBModuleInfo> GetModuleInfoDatabase()
        {
            return m_ModuleinfoDB;
        }
        /// <summary>
        /// Replaces the contents with the given records and sets IsAMDBLoaded, but not IsModified.
        /// </summary>
        internal void InitAMDBData(List<AMDBModuleInfo> ModuleList)
        {
            m_ModuleinfoDB.Clear();
            m_ModuleinfoDB.AddRange(ModuleList);
            ModuleManager.IsAMDBLoaded = true;
        }
        #endregion
        #region module info database update/reset
        internal void DeleteAllData()
        {
            m_ModuleinfoDB.Clear();
            ModuleManager.IsModified = true;
        }
        /// <summary>
        /// Only sets the modified flag; the record itself is not touched here.
        /// </summary>
        internal void UpdateModule(AMDBModuleInfo Module)
        {
            ModuleManager.IsModified = true;
        }
        /// <summary>
        /// Returns PROC_ID from the header and stores it in m_procID. A missing HEADER returns 0
        /// straight away, and a missing PROC_ID element raises an exception that is caught here, so
        /// 0 is returned after the message box.
        /// </summary>
        internal uint GetProcID(string filecontent)
        {
            uint procID = 0;
            try
            {
                XmlDocument pDoc = new XmlDocument();
                pDoc.LoadXml(filecontent);

                XmlNodeList pMainNodeList = pDoc.SelectNodes(@"AVS-DB/HEADER");
                XmlElement pHeaderNode = (XmlElement)pDoc.SelectSingleNode(@"AVS-DB/HEADER");
                if (pMainNodeList.Count == 0 || pHeaderNode == null)
                {
                    System.Windows.MessageBox.Show("Invalid input xml or No data in input xml", "DSP Module Manager");
                    return 0;
                }

                XmlElement pBuitNode = (XmlElement)pHeaderNode.SelectSingleNode(@"PROC_ID");
                m_procID = procID = ConverterUtils.ConvertStringToUI32(pBuitNode.InnerText);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Invalid input xml " + ex.Message, "DSP Module Manager");
            }
            return procID;
        }
        #endregion
    }
}
