using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace com.obviro.mm.avt.qact.OBPMSessionManager
{
    /// <summary>
    /// This class works as a database holding all UI persist data.
    /// 
    /// In Kymera, a UI feature (e.g. color theme, table size) could be shared by multiple modules (sorted modules in one type).
    /// In order to avoid saving duplicated UI data, this class uses MD5 to compute hash as unique ID so that UI data can be shared and re-used.
    /// 
    /// Note that currently only the serialization/deserialization of compact size UI persist data is implemented.
    /// The naive text-based storage format for UI persist data is not implemented because text-based storage format is thought as discouraged for future uses.
    /// </summary>
    class UIPersistData
    {
        /// <summary>
        /// Limit on the number of unique data blobs kept when the workspace is saved. Older entries
        /// at the head of the list are dropped first.
        /// </summary>
        const int MAX_UNIQUE_DATA_NUM = 100;

        string m_version;

        // maps moduleID to CIDHash & UDIDHash pair list.
        // a CIDHash is the MD5 hash of module ID.
        // a UDIDHash is the MD5 hash of all UI data that is visable according to user's selection in the configuration dialog.
        private Dictionary<uint, List<KeyValuePair<string, string>>> m_table_UIPersistDataMap;
        
        // maps UDIDHash to UI data
        private List<KeyValuePair<string, byte[]>> m_guid_uniqueData;

        /// <summary>
        /// Marks whether this database is sucessfully and newly updated (no error occurs and new data is found).
        /// </summary>
        private bool m_dirty;

        /// <summary>
        /// Constructor for this class.
        /// </summary>
        internal UIPersistData()
        {
            // initialize members
            m_version = "1";
            m_table_UIPersistDataMap = new Dictionary<uint, List<KeyValuePair<string, string>>>();
            m_guid_uniqueData = new List<KeyValuePair<string, byte[]>>();
        }

        /// <summary>
        /// Whether this database is newly updated (sucessfully without error and new data is found).
        /// 
        /// Note that this flag will be NOT cleared to false automatically.
        /// </summary>
        public bool IsDirty
        {
            get { return m_dirty; }
        }

        /// <summary>
        /// Get UI persist data of a specific module.
        /// 
        /// Note that the returned UI persist data is NOT a deep copy so that caller should NOT modify the returned data;
        /// </summary>
        /// <param name="moduleID">The ID of the module whose UI persist data is asked for</param>
        /// <returns>byte array or null if no data found</returns>
        internal byte[] GetUIPersistData(uint moduleID)
        {
            byte[] resultData = null;

            List<KeyValuePair<string, string>> CIDUDIDPairList = null;
            if (m_table_UIPersistDataMap.TryGetValue(moduleID, out CIDUDIDPairList))
            {
                foreach (KeyValuePair<string, string> CIDUDIDPair in CIDUDIDPairList)
                {
                    // The CID is the MD5 of the module ID's bytes, shown as a Guid string, so it
                    // must be made the same way here and in SetUIPersistData to match.
                    byte[] md5Bytes = GlobalMD5Hash.Md5CryptoServiceObj.ComputeHash(ConverterUtils.ConvertUInt32ToByte(moduleID));
                    string CID = (new Guid(md5Bytes)).ToString();

                    if (CIDUDIDPair.Key.Equals(CID))
                    {
                        foreach (KeyValuePair<string, byte[]> uniqueDataItem in m_guid_uniqueData)
                        {
                            if (uniqueDataItem.Key == CIDUDIDPair.Value)
                            {
                                resultData = uniqueDataItem.Value;
                                break;
                            }
                        }
                        
                        break;
                    }
                }
            }

            // Returns the stored array by reference. It is null when the module, its CID pair, or
            // the unique data is missing.
            return resultData;
        }

        /// <summary>
        /// Set (update) UI persist data of a specific module.
        /// 
        /// Note that the given data is stored as it is and should be owned by this class then.
        /// </summary>
        /// <param name="moduleID">The ID of the module whose UI persist data will be updated</param>
        /// <param name="binData">updated data</param>
        internal void SetUIPersistData(uint moduleID, byte[] binData)
        {
            // calulate CID and UDID of given module(moduleID) and data
            byte[] md5Bytes = GlobalMD5Hash.Md5CryptoServiceObj.ComputeHash(ConverterUtils.ConvertUInt32ToByte(moduleID));
            // An MD5 hash is 16 bytes, which is exactly the length the Guid byte constructor
            // needs.
            Guid md5CID_val = new Guid(md5Bytes);
            string md5CID = md5CID_val.ToString();
            // Modules whose data is identical get the same UDID and share one stored blob.
            Guid md5UDID_val = new Guid(GlobalMD5Hash.Md5CryptoServiceObj.ComputeHash(binData));
            string md5UDID = md5UDID_val.ToString();
            KeyValuePair<string, string> newP = new KeyValuePair<string, string>(md5CID, md5UDID);


            // Update m_table_UIPersistDataMap
            bool foundBeforeIndices = false;
            List<KeyValuePair<string, string>> CIDUDIDPairList = null;
            if (m_table_UIPersistDataMap.TryGetValue(moduleID, out CIDUDIDPairList))
            {
                foreach (KeyValuePair<string, string> CIDUDIDPair in CIDUDIDPairList)
                {
                    if (CIDUDIDPair.Key.Equals(md5CID))
                    {
                        // Removing and adding while the foreach runs is safe only because of the
                        // break right after. Without it the enumerator would throw.
                        CIDUDIDPairList.Remove(CIDUDIDPair);
                        CIDUDIDPairList.Add(newP);
                        foundBeforeIndices = true;

                        break;
                    }
                }
            }
            if (!foundBeforeIndices) // add new indices
            {
                if (CIDUDIDPairList == null)
                {
                    CIDUDIDPairList = new List<KeyValuePair<string, string>>();
                    m_table_UIPersistDataMap.Add(moduleID, CIDUDIDPairList);
                }

                CIDUDIDPairList.Add(newP);
            }

            // Update m_guid_uniqueData
            {
                bool foundBeforeData = false;
                foreach (KeyValuePair<string, byte[]> uniqueDataItem in m_guid_uniqueData)
                {
                    if (uniqueDataItem.Key == md5UDID)
                    {
                        foundBeforeData = true;
                        break;
                    }
                }

                // If the blob is already stored, the old array stays and binData is not kept. The
                // old entry also stays at its current list position, so it can still be trimmed
                // early as the oldest.
                if (!foundBeforeData)
                {
                    m_guid_uniqueData.Add(new KeyValuePair<string, byte[]>(md5UDID, binData));
                }
            }

            // Mark this database as dirty
            m_dirty = true;
        }
        /// <summary>
        /// Convert all data in this class into one XElement.
        /// 
        /// This method does NOT serialize the UI persist data which is advanced binary datas.
        /// The SerializedData property is designed to be serialized separately from the whole OPB session file. This method is to 
        /// construct a XElement and inject it into the whole OPB session Xml document.
        /// 
        /// Note that this method is designed to be invoked when saving workspace file.
        /// </summary>
        /// <returns></returns>
        internal XElement ConvertUIPersistDataToXmlNode()
        {
            // Returns null instead of an empty element, so the caller must handle a missing node.
            if (m_guid_uniqueData.Count == 0) // no data
            {
                return null;
            }
            
            // Delete some infrequently-used data so that the number of upIq-data stored in the workspace does not grow too fast.
            // This is a simple LRU policy (recent UI persist data is stored at the tail of the list).
            if (m_guid_uniqueData.Count > MAX_UNIQUE_DATA_NUM)
            {
                // Example: with 130 blobs, the first 30 are removed and table pairs that pointed
                // at them are left dangling. On the next load those pairs are dropped, each with a
                // logged message.
                m_guid_uniqueData.RemoveRange(0, m_guid_uniqueData.Count - MAX_UNIQUE_DATA_NUM);
            }

            XElement uiPersistDataNode = new XElement("UI_Persist_Data");

            // Create and fill Unique_Data node
            XElement uniqueDataNode = new XElement("Unique_Data");
            // A blob is written once if at least one table pair references it, so shared data
            // produces a single Data node. Blobs with no reference are not written.
            foreach (KeyValuePair<string, byte[]> uniqueDataItem in m_guid_uniqueData)
            {
                bool written = false;
                foreach (uint id in m_table_UIPersistDataMap.Keys)
                {
                    foreach (KeyValuePair<string, string> tableDataItem in m_table_UIPersistDataMap[id])
                    {
                        if (uniqueDataItem.Key == tableDataItem.Value)
                        {
                            XElement uniqueDataItemNode = new XElement("Data");
                            uniqueDataItemNode.SetAttributeValue("guid", uniqueDataItem.Key);
                            string valueStr = ConverterUtils.ConvertBytesToHexString(uniqueDataItem.Value);
                            uniqueDataItemNode.SetAttributeValue("value", valueStr);
                            uniqueDataNode.Add(uniqueDataItemNode);
                            written = true;
                            break;
                        }
                    }
                    if (written)
                    {
                        break;
                    }
                }
            }
            uiPersistDataNode.Add(uniqueDataNode);

            // Create and fill Table node
            {
                XElement tableNode = new XElement("TABLES");
                foreach (uint id in m_table_UIPersistDataMap.Keys)
                {
                    XElement oneTableNode = new XElement("TABLE");
                    oneTableNode.SetAttributeValue("ID", ConverterUtils.ConvertIDUInt32ToStr(id));

                    List<KeyValuePair<string, string>> oneTable = m_table_UIPersistDataMap[id];
                    foreach (KeyValuePair<string, string> oneTableItem in oneTable)
                    {
                        XElement tableItemNode = new XElement("Data");

                        tableItemNode.SetAttributeValue("Indices_Guid", oneTableItem.Key);
                        tableItemNode.SetAttributeValue("Unique_Data_Guid", oneTableItem.Value);

                        oneTableNode.Add(tableItemNode);
                    }

                    tableNode.Add(oneTableNode);
                }

                uiPersistDataNode.Add(tableNode);
            }

            // set version attribute which should be the last attribute.
            uiPersistDataNode.SetAttributeValue("version", m_version);

            return uiPersistDataNode;
        }

        /// <summary>
        /// Initailize this class with one XmlNode which should be the same type of the node generated in the ConvertUIPersistDataToXmlNode() method.
        /// 
        /// Note that this method will append data to data currently storred in this class. Caller should create a new instance of this class for initialization with this method.
        /// </summary>
        /// <param name="uiPersistDataNode">Should be the same type as the value generated with the ConvertUIPersistDataToXmlNode() method.</param>
        /// <returns>Returns OBPMSMResult with result code (inlcuding success, warning and error code) and logs added when needed </returns>
        internal OBPMSMResult InitializeUIPersistData(XmlNode uiPersistDataNode)
        {
            OBPMSMResult osmr = new OBPMSMResult();
            StringBuilder logMsg = new StringBuilder();

            // A missing version attribute throws here, before the try block, so no result is
            // returned.
            m_version = uiPersistDataNode.Attributes["version"].Value;
            switch (m_version)
            {
                case "1":
                    {
                        try
                        {
                            // initailize m_guid_uniqueData
                            {
                                XmlNode uniqueDataNode = uiPersistDataNode.SelectSingleNode("Unique_Data");
                                if (uniqueDataNode == null)
                                {
                                    osmr.LogWarning(OBPM_QSM_RESULT.WARNIG_UIPERSISTDATA_NO_UNIQUEDATA, "No Unique data found in workspace file for UI Persistence.");
                                    // Returns with the table section not loaded, even if it
                                    // exists.
                                    return osmr;
                                }
                                // Every child node must have guid and value attributes. A missing
                                // one throws and is caught below as ERROR_UIPERSISTDATA_UNKNOWN,
                                // after any earlier items were already added.
                                foreach (XmlNode uniqueDataItemNode in uniqueDataNode)
                                {
                                    string uniqueDataItemGuid = uniqueDataItemNode.Attributes["guid"].Value;
                                    byte[] uniqueDataBytes = ConverterUtils.ConvertHexStringToBytes(uniqueDataItemNode.Attributes["value"].Value);
                                    KeyValuePair<string, byte[]> oneUniqueDataItem = new KeyValuePair<string, byte[]>(uniqueDataItemGuid, uniqueDataBytes);
                                    m_guid_uniqueData.Add(oneUniqueDataItem);
                                }
                            }

                            // initailize m_table_UIPersistDataMap
                            {
                                XmlNode tableNode = uiPersistDataNode.SelectSingleNode("TABLES");
                                if (tableNode != null)
                                {
                                    foreach (XmlNode oneTableNode in tableNode)
                                    {
                                        uint table_ID = ConverterUtils.ConvertIDStrToUInt32(oneTableNode.Attributes["ID"].Value);
                                        List<KeyValuePair<string, string>> oneTableList = new List<KeyValuePair<string, string>>(); ;

                                        foreach (XmlNode oneTableItemNode in oneTableNode)
                                        {
                                            string tableItem_indices_Guid = oneTableItemNode.Attributes["Indices_Guid"].Value;
                                            string tableItem_unique_Data_Guid = oneTableItemNode.Attributes["Unique_Data_Guid"].Value;

                                            // Drops table pairs whose blob was not loaded. Each
                                            // one is noted in the success message, not as a
                                            // warning.
                                            bool valid = false;
                                            foreach (KeyValuePair<string, byte[]> uniqueDataItem in m_guid_uniqueData)
                                            {
                                                if (uniqueDataItem.Key == tableItem_unique_Data_Guid) // check whether Unique_Data_Guid exists
                                                {
                                                    valid = true;
                                                    break;
                                                }
                                            }
                                            if (valid)
                                            {
                                                KeyValuePair<string, string> oneTableItem = new KeyValuePair<string, string>(tableItem_indices_Guid, tableItem_unique_Data_Guid);
                                                oneTableList.Add(oneTableItem);
                                            }
                                            else
                                            {
                                                logMsg.Append("Cannot find unique data for guid: " + tableItem_unique_Data_Guid + "\r\n");
                                            }
                                        }

                                        // A duplicate table ID, or data already held from an
                                        // earlier load, makes Add throw. That is why the doc
                                        // comment asks for a fresh instance.
                                        m_table_UIPersistDataMap.Add(table_ID, oneTableList);
                                    }
                                }
                            }

                            // An empty builder gives an empty message, which AddResultItem does
                            // not store.
                            osmr.LogSuccess(logMsg.ToString());
                        }
                        catch (Exception e)
                        {
                            osmr.LogError(OBPM_QSM_RESULT.ERROR_UIPERSISTDATA_UNKNOWN, e.Message + "\r\n" + e.StackTrace);
                        }
                        break;
                    }
                default:
                    {
                        logMsg.Append("UI persist data format is not supported for version: " + m_version + "\r\n");
                        osmr.LogError(OBPM_QSM_RESULT.ERROR_VERSION_NOT_FOUND, logMsg.ToString());
                        break;
                    }
            }

            return osmr;
        }


   

    }
}
