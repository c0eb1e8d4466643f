/*
 * Keeps UI state blobs per table, keyed by a hash of a row's index values, stores each distinct
 * blob only once, and round-trips both through a workspace XML element. SetUIPersistData hashes
 * the sorted index values and the blob with MD5 and turns each 16-byte digest into a Guid string.
 * The table map holds (indices guid, blob guid) pairs and the blob list holds (blob guid, bytes),
 * so a lookup needs both steps. GetUIPersistData repeats the indices hash to find the pair, then
 * finds the bytes by blob guid. ConvertUIPersistDataToXmlNode writes both collections out after
 * trimming the blob list, and InitializeUIPersistData reads them back, dropping pairs whose blob
 * is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Xml;
using System.Linq.Expressions;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using Microsoft.Win32;
using System.Security.Cryptography;
namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    /// <summary>
    /// This class store all UI persist data read from xml
    /// </summary>
    class UIPersistData 
    {
        //when export UI persist data to xml, if the count of unique data larger than Max limit, will first remove obsolete data
        const int MAX_UNIQUE_DATA_NUM = 100;

        //version, used to check compatibility for import
        string m_version;
        
        // tableID --> ( indices_guid, unique_Data_guid)
        Dictionary<uint, List<KeyValuePair<string, string>>> m_table_UIPersistDataMap;
        
        /// <summary>
        /// guid --> unique_Data
        /// </summary>
        List<KeyValuePair<string, byte[]>> m_guid_uniqueData;

        internal UIPersistData()
        {
            // Version "1" is what the export writes and the only value the import accepts.
            m_version = "1";
            m_table_UIPersistDataMap = new Dictionary<uint, List<KeyValuePair<string, string>>>();
            m_guid_uniqueData = new List<KeyValuePair<string,byte[]>>();
        }
        /// <summary>
        /// Returns null when the table is unknown, when no pair matches the indices, or when the
        /// matched blob guid has no bytes in the list; only the first matching pair is used.
        /// </summary>
        internal byte[] GetUIPersistData(uint tblID,Indices indices)
        {
            byte[] data = null;
            List<KeyValuePair<string, string>> tableData = null;

            if(m_table_UIPersistDataMap.TryGetValue(tblID,out tableData))
            {               
                foreach(KeyValuePair<string,string> indices_uniqueData in tableData)
                {
                    List<uint> indicesValues = new List<uint>(indices.IndicesList.Values);
                    // Sorting makes the hash depend only on the values, not on the order the
                    // dictionary yields them, so it matches the key SetUIPersistData stored for
                    // the same indices.
                    indicesValues.Sort();
                    byte[] bytesFormIndices = GlobalMD5Hash.Md5CryptoServiceObj.ComputeHash(ConverterUtils.ConvertUInt32ArrayToBytes(indicesValues.ToArray()));
                    // An MD5 digest is exactly 16 bytes, the length the Guid constructor requires;
                    // the Guid's string form is the stored key.
                    Guid guid_indices = new Guid(bytesFormIndices);

                    if(indices_uniqueData.Key.Equals(guid_indices.ToString()))
                    {
                        foreach(KeyValuePair<string,byte[]> guid_data in m_guid_uniqueData)
                        {
                            if(guid_data.Key == indices_uniqueData.Value)
                            {
                                data = guid_data.Value;
                                break;
                            }
                        }
                        // The search stops at the first matching indices pair, whether or not its
                        // blob was found.
                        break;
                    }
                }
            }
            return data;
        }
        /// <summary>
        /// Records binData for these indices in table tblID and replaces any earlier blob guid for
        /// the same indices; identical payloads from any table or indices share one stored blob.
        /// </summary>
        internal void SetUIPersistData(uint tblID, Indices indices, byte[] binData)
        {
                    //get unique sign of indices and data, using md5
                    List<uint> indicesValues =new List<uint>(indices.IndicesList.Values);
                    indicesValues.Sort();
                    byte[] bytesFormIndices = GlobalMD5Hash.Md5CryptoServiceObj.ComputeHash(ConverterUtils.ConvertUInt32ArrayToBytes(indicesValues.ToArray()));
                    Guid guid_indices = new Guid(bytesFormIndices);
                    string indices_guid = guid_indices.ToString();

                    // The blob guid is a hash of the content, so equal byte arrays get equal
                    // guids, and the duplicate check below relies on this.
                    Guid guid_Data=new Guid(GlobalMD5Hash.Md5CryptoServiceObj.ComputeHash(binData));
                    string uniqueData_guid = guid_Data.ToString();

                    KeyValuePair<string, string> indices_guid_upersistData_guid = new KeyValuePair<string, string>(indices_guid, uniqueData_guid);

                    bool bEntryFound = false;
                    List<KeyValuePair<string, string>> indices_guid_uniqueData_list = null;
                    if(m_table_UIPersistDataMap.TryGetValue(tblID,out indices_guid_uniqueData_list))
                    {
                        foreach (KeyValuePair<string, string> indices_guid_uniqueData in indices_guid_uniqueData_list)
                        {
                            if (indices_guid_uniqueData.Key.Equals(indices_guid))
                            {
                                // Removing the old pair and appending the new one moves the
                                // updated entry to the end of the list; the break right after is
                                // required because changing the list while the foreach continues
                                // would throw InvalidOperationException.
                                indices_guid_uniqueData_list.Remove(indices_guid_uniqueData);
                                indices_guid_uniqueData_list.Add(indices_guid_upersistData_guid);
                                bEntryFound = true;
                                break;
                            }
                        }
                    }
                    
                    if (!bEntryFound)
                    {
                        // Null here means the table had no list yet; a list that exists but lacked
                        // these indices is reused and only gets the new pair appended.
                        if(indices_guid_uniqueData_list == null)
                        {
                            indices_guid_uniqueData_list = new List<KeyValuePair<string, string>>();
                            m_table_UIPersistDataMap.Add(tblID, indices_guid_uniqueData_list);                            
                        }                       
                        indices_guid_uniqueData_list.Add(indices_guid_upersistData_guid);
                    }

                    bool bUniqueDataFound = false;
                    foreach (KeyValuePair<string, byte[]> guid_data in m_guid_uniqueData)
                    {
                        if (guid_data.Key == uniqueData_guid)
                        {
                            bUniqueDataFound = true;
                            break;
                        }
                    }
                    // Only the first copy of a blob is stored; a blob that was replaced for some
                    // indices stays in the list even when no pair refers to it.
                    if (!bUniqueDataFound)
                    {
                        m_guid_uniqueData.Add(new KeyValuePair<string, byte[]>(uniqueData_guid, binData));
                    }            
                }
        /// <summary>
        /// Returns null when no blobs are held, so in that case nothing is written, table pairs
        /// included.
        /// </summary>
        internal XElement ConvertUIPersistDataToXmlNode()
        {
            if (m_guid_uniqueData.Count == 0)
            {
                return null;
            }

            if (m_guid_uniqueData.Count > MAX_UNIQUE_DATA_NUM)
            {
                // Blobs are appended in insertion order, so removing from index 0 drops the
                // oldest: with 130 blobs, the first 30 go and 100 remain. The in-memory list
                // shrinks too, not only the output.
                m_guid_uniqueData.RemoveRange(0, m_guid_uniqueData.Count - MAX_UNIQUE_DATA_NUM);
            }

            XElement uiPersistData_node = new XElement("UI_Persist_Data");
            //unique data
            XElement uniqueData_node = new XElement("Unique_Data");
            foreach (KeyValuePair<string, byte[]> guid_data in m_guid_uniqueData)
            {
                XElement data_node = new XElement("Data");
                data_node.SetAttributeValue("guid", guid_data.Key);
                // Bytes are written as hex text; the import turns them back with
                // ConvertHexStringToBytes.
                string hexData = ConverterUtils.ConvertBytesToHexString(guid_data.Value);
                data_node.SetAttributeValue("value", hexData);
                uniqueData_node.Add(data_node);
            }
            uiPersistData_node.Add(uniqueData_node);    

            //Tables
            XElement tables_node = new XElement("TABLES");

            foreach (uint tableId in m_table_UIPersistDataMap.Keys)
            {
                XElement table_node = new XElement("TABLE");
                // The ID is written with ConvertIDUInt32ToStr, and the import reads it back with
                // ConvertIDStrToUInt32.
                table_node.SetAttributeValue("ID", ConverterUtils.ConvertIDUInt32ToStr(tableId));
                foreach(KeyValuePair<string, string> indices_guid_uniqueData_guid in m_table_UIPersistDataMap[tableId])
                {
                    XElement data_node = new XElement("Data");
                    data_node.SetAttributeValue("Indices_Guid", indices_guid_uniqueData_guid.Key);
                    data_node.SetAttributeValue("Unique_Data_Guid", indices_guid_uniqueData_guid.Value);
                    table_node.Add(data_node);
                }
                tables_node.Add(table_node);
            }
            uiPersistData_node.Add(tables_node);
            uiPersistData_node.SetAttributeValue("version", m_version);
            return uiPersistData_node;
        }

        /// <summary>
        /// Adds the contents of a UI_Persist_Data node to whatever the maps already hold. Inside
        /// the version "1" branch, problems come back as warnings or errors on the returned result,
        /// not as exceptions.
        /// </summary>
        internal QSMResult InitializeUIPersistData(XmlNode uiPersistDataNode)
        {
            QSMResult result = new QSMResult();
            StringBuilder logBuilder = new StringBuilder();
            // m_version is overwritten before the check, so an unsupported version stays stored
            // after the error is logged.
            m_version = uiPersistDataNode.Attributes["version"].Value;
            switch (m_version)
            {
                case "1":                    
                    try
                    {
                        XmlNode uniqueData_node = uiPersistDataNode.SelectSingleNode("Unique_Data");
                        if (uniqueData_node == null)
                        {
                            // Without Unique_Data the method returns with only a warning and reads
                            // no tables, since no pair could be resolved.
                            result.LogWarning(QSM_RESULT.WARNIG_UIPERSISTDATA_NO_UNIQUEDATA, "No Unique data found in workspace file for UI Persistence.");
                            return result;
                        }
                        foreach (XmlNode uniqueData_data_node in uniqueData_node)
                        {
                            string uniqueData_data_guid = uniqueData_data_node.Attributes["guid"].Value;
                            byte[] uniqueData_data = ConverterUtils.ConvertHexStringToBytes(uniqueData_data_node.Attributes["value"].Value);

                            KeyValuePair<string, byte[]> guid_uniqueData_data = new KeyValuePair<string, byte[]>(uniqueData_data_guid, uniqueData_data);
                            m_guid_uniqueData.Add(guid_uniqueData_data);
                        }
                        XmlNode tables_node = uiPersistDataNode.SelectSingleNode("TABLES");
                        if (tables_node != null)
                        {
                            foreach (XmlNode table_node in tables_node)
                            {
                                uint tableID = ConverterUtils.ConvertIDStrToUInt32(table_node.Attributes["ID"].Value);
                                List<KeyValuePair<string, string>> indices_uniqueData_guidList = new List<KeyValuePair<string, string>>();
                                foreach (XmlNode data_node in table_node)
                                {
                                    string indices_guid = data_node.Attributes["Indices_Guid"].Value;
                                    string uniqueData_guid = data_node.Attributes["Unique_Data_Guid"].Value;
                                    // A pair is kept only if its blob guid was loaded from the
                                    // Unique_Data section just read, or was already held.
                                    bool found = false;
                                    foreach (KeyValuePair<string, byte[]> guid_uniqueData_data in m_guid_uniqueData)
                                    {
                                        if (guid_uniqueData_data.Key == uniqueData_guid)
                                        {
                                            found = true;
                                            break;
                                        }
                                    }
                                    if (found)
                                    {                                      
                                        KeyValuePair<string, string> indices_guid_uniqueData_guid = new KeyValuePair<string, string>(indices_guid, uniqueData_guid);
                                        indices_uniqueData_guidList.Add(indices_guid_uniqueData_guid);
                                    }
                                    else
                                    {
                                        // Pairs whose blob is absent, for example because it was
                                        // trimmed at export, are left out and listed in the
                                        // success log.
                                        logBuilder.Append("Cannot find unique data for guid: "+uniqueData_guid+"\r\n");
                                    }
                                }
                                
                                // Dictionary.Add throws on a table ID that is already present; the
                                // catch below turns this into an error result and keeps everything
                                // read before it.
                                m_table_UIPersistDataMap.Add(tableID, indices_uniqueData_guidList);
                            }
                        }
                        result.LogSuccess(logBuilder.ToString());
                    }
                    catch (Exception exception)
                    {
                        // Any exception while parsing, such as a missing attribute or bad hex,
                        // becomes ERROR_UIPERSISTDATA_UNKNOWN with its message and stack trace;
                        // entries already added stay in the maps.
                        result.LogError(QSM_RESULT.ERROR_UIPERSISTDATA_UNKNOWN, exception.Message + "\r\n" + exception.StackTrace);
                    }
                    break;
                default:
                    logBuilder.Append("UI persist data format is not supported for version: " + m_version + "\r\n");
                    result.LogError(QSM_RESULT.ERROR_VERSION_NOT_FOUND, logBuilder.ToString());
                    break;
            }
            return result;
        }
    }
}
