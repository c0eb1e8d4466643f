/*
 * Exports the workspace's calibration data to an XML file and imports such a file back into the
 * current ACDB; the rest of the file passes calls straight through to the workspace file manager.
 * On export, ExportTuningDataToXML gets per-file data from the workspace file manager and writes
 * the header and file info. It then merges every file's tables and payloads into one set and hands
 * that to WriteAllFileDataToXML. For each table, that method writes a UNIQUE_PARAM_DATA block of
 * deduplicated payloads, then a CAL_DATA_LIST whose entries name a payload by instance name. On
 * import, ImportTuningDataFromXML first checks ACDB_FILES_INFO against the loaded ACDB files, then
 * walks each TABLE with a forward-only reader. It builds a name-to-bytes map from
 * UNIQUE_PARAM_DATA and applies each parsed CAL_DATA entry through SetData, so the payload block
 * must come before the list in every table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Xml;
using ResourcesLibrary;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.WorkspaceFileManagerNS;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using System.IO;
using System.Xml.Linq;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    internal partial class QACTSessionManager : IACDBDataValidator, IModuleDiscoveryDataProcessor,
                                        IQACTSessionManager, IACDBDataProcessor, IAMDBDataProcessor,
                                        IBatchcopyDataProcessor, ICodecDataProcessor, IConversionWizardDataProcessor,
                                        IDefinitionsProvider, IDeviceDesignerDataProcessor,
                                        IDisposable, IWHSDeviceDesignerDataProcessor, IDiffMergeDataProcessor,
                                        IMetaInfoDataProcessor, IOpenDSPDataProcessor, ISystemDefaultDataProcessor,
                                        IWHSDataProcessor
    {

        #region Import/Export functionality

        /// <summary>
        /// Write the ALL the Data to the XML
        /// </summary>
        /// <param name="allFilesExportData"></param>
        /// <param name="xWriter"></param>
        private QSMResult WriteAllFileDataToXML(ExportFileData allFilesExportData, ref XmlWriter xWriter)
        {
            QSMResult qRes = new QSMResult();

            // A missing writer is reported before anything is written, so the output gets no
            // partial ACDB_TABLES element.
            if (xWriter == null)
            {
                qRes.LogError(QSM_RESULT.ERROR_UNKNOWN, "Export to XML: NULL XMLWriter received");
                return qRes;
            }

            #region Write all tables

            // Every table element is nested under this one; it is closed after the table loop
            // ends.
            xWriter.WriteStartElement("ACDB_TABLES");

            foreach (ExportTableData expTblData in allFilesExportData.m_tblDataList)
            {
                TableDefinition tblDef;
                // tblDef is needed below to split each exported entry back into a full index set.
                GetOneTableDefinition(expTblData.m_tblID, out tblDef);

                // The table element opened here stays open until after the buffered CAL_DATA_LIST
                // has been copied in, so both payloads and cal data end up inside it.
                qRes = WriteStartTableNode(ref tblDef, expTblData, ref xWriter);

                //write CAL_DATA part with PID,LUT MID, NMID, MID indices from manager. other indices NicIdx, Corder
                //format is like this, CAL_DATA has sequence of data, each element pointing to a UNIQUE_PARAM_DATA
                Dictionary<UInt32, Dictionary<Guid, byte[]>> dataInstanceHash = new Dictionary<uint, Dictionary<Guid, byte[]>>();
                // Both maps are keyed by parameter ID, then by payload hash; one holds the bytes
                // and the other the instance name given to them, so a payload repeated under the
                // same PID is written once and shared by name.
                Dictionary<UInt32, Dictionary<Guid, String>> dataInstanceName = new Dictionary<uint, Dictionary<Guid, string>>();

                //first write all UNIQUE_PARAM_DATA nodes
                xWriter.WriteStartElement("UNIQUE_PARAM_DATA");

                // CAL_DATA nodes are produced while xWriter is still inside UNIQUE_PARAM_DATA, so
                // they are buffered in a temp file and appended as a sibling once the payload
                // block is closed.
                string dataFile = Path.GetTempFileName();
                StreamWriter cdWriter = new StreamWriter(new FileStream(dataFile, FileMode.Create),
                                                          System.Text.Encoding.UTF8);
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.OmitXmlDeclaration = true;
                settings.ConformanceLevel = ConformanceLevel.Fragment;
                // CloseOutput false means closing calDataListWriter leaves cdWriter open, which is
                // why both are closed separately below.
                settings.CloseOutput = false;
                settings.Indent = true;
                XmlWriter calDataListWriter = XmlWriter.Create(cdWriter, settings);

                calDataListWriter.WriteStartElement("CAL_DATA_LIST");
                #region Write Unique Param Data and CAL_DATA nodes
                foreach (ExportPrimaryIndices priIdices in expTblData.m_primeIDXList)
                {
                    foreach (ExportSecondaryIndices secIdx in priIdices.m_secIDXList)
                    {
                        //generate a indices with all indices data
                        Indices idices;
                        // Each secondary index set is combined with its primary set to form the
                        // complete key that CreateCalDataNode turns into attributes.
                        tblDef.MergePrimaryAndSecondaryToIndices(priIdices.m_primeIDX, secIdx.m_secIndices, out idices);

                        UInt32 PID;
                        string PIDStr;
                        // PID comes back as the PARAM index value, or 0 when the entry has no
                        // PARAM index or it could not be resolved.
                        XElement calDataNode = CreateCalDataNode(idices, expTblData.m_tblID, out PID, out PIDStr);
                        string HashInstanceName;

                        // Entries with PID 0 get a CAL_DATA node with no DATA child; on import
                        // ParseDataNode rejects such nodes and they are skipped.
                        if (PID != 0)
                        {
                            if (!dataInstanceHash.ContainsKey(PID))
                            {
                                dataInstanceHash.Add(PID, new Dictionary<Guid, byte[]>());
                                dataInstanceName.Add(PID, new Dictionary<Guid, String>());
                            }

                            //Log this UniqeParamInstance for future data association
                            if (dataInstanceHash[PID].ContainsKey(secIdx.m_dataHash))
                            {
                                // The name map is filled in step with the hash map, so a hash seen
                                // before should already have a name; if not, export stops with an
                                // error.
                                if (dataInstanceName[PID].TryGetValue(secIdx.m_dataHash, out HashInstanceName))
                                {
                                    //do nothing..values are already found and setup
                                }
                                else
                                {
                                    qRes.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, "Unhandled exception, while exporting data to XML");
                                    return qRes;
                                }
                            }
                            else
                            {
                                //add new data instance to list for new hash
                                HashInstanceName = PIDStr + "_" + dataInstanceName[PID].Count;

                                //write the actual data instance node into XML
                                byte[] data1 = allFilesExportData.m_uniqueData[secIdx.m_dataHash];

                                // The name assigned just above is PIDStr, "_" and the number of
                                // instances already stored for this PID, e.g. the third distinct
                                // payload for a PID named "P" becomes "P_2". The hash must exist
                                // in m_uniqueData, or the dictionary lookup throws and the
                                // caller's catch records the failure.
                                dataInstanceHash[PID].Add(secIdx.m_dataHash, data1);
                                dataInstanceName[PID].Add(secIdx.m_dataHash, HashInstanceName);

                                // The size is the byte count; on import it must equal the number
                                // of comma-separated tokens in the payload.
                                string strDataSize = ConverterUtils.ConvertIDInt32ToStr(data1.Length);
                                string strPayload = "";
                                // An empty payload is written as an empty string, which on import
                                // yields zero tokens and matches a size of 0.
                                if (data1.Length > 0)
                                {
                                    strPayload = BitConverter.ToString(data1);
                                    strPayload = strPayload.Replace("-", ",0x");
                                    // Worked example: bytes {0x0A, 0xFF} give "0A-FF" from
                                    // BitConverter, then "0A,0xFF" after the replace, then
                                    // "0x0A,0xFF" with the prefix.
                                    strPayload = "0x" + strPayload;
                                }

                                //write UINQUE_PARAM_DATA_INSTANCE node into XML
                                xWriter.WriteStartElement("DATA_INSTACE");
                                // The element is spelled DATA_INSTACE, and GetUniqueDataForATable
                                // searches for that same spelling, so both sides must change
                                // together.
                                xWriter.WriteAttributeString("name", HashInstanceName);
                                xWriter.WriteAttributeString("size", strDataSize);
                                xWriter.WriteAttributeString("payload", strPayload);
                                xWriter.WriteEndElement();
                            }

                            //Now write the CalDataNode to XML
                            XElement calDataLinkedNode = new XElement("DATA", new XAttribute("data_instance_name", HashInstanceName));
                            // The DATA child links this entry to its payload by instance name
                            // rather than repeating the bytes.
                            calDataNode.Add(calDataLinkedNode);
                        }

                        //Write node to XML
                        qRes = WriteCalDataNodeToXml(calDataNode, ref calDataListWriter);
                    }
                }

                // Closes UNIQUE_PARAM_DATA on the main writer; CAL_DATA_LIST is closed in the temp
                // writer separately.
                xWriter.WriteEndElement();
                calDataListWriter.WriteEndElement();

                //Do in cleanup
                calDataListWriter.Close();
                // Closing both writers flushes the fragment to disk before it is read back.
                cdWriter.Close();

                //move to right place...
                XmlReader xR = XmlReader.Create(dataFile);
                // Copies the whole CAL_DATA_LIST subtree from the temp file into the main output,
                // right after UNIQUE_PARAM_DATA and still inside the table element.
                xWriter.WriteNode(xR, true);
                
                //write end of rootelement
                xWriter.WriteEndElement();
                // The reader must be closed before the temp file can be deleted; one temp file is
                // created and removed per table.
                xR.Close();
                File.Delete(dataFile);

                #endregion
            }

            //write the End element of ACDB_TABLES
            xWriter.WriteEndElement();
            #endregion

            qRes.LogSuccess();
            return qRes;
        }
        #endregion

        #region IQACTSessionManager Methods Impl
        /// <summary>
        /// Export the tuning data
        /// </summary>
        /// <param name="strXMLFileName"></param>
        public QSMResult ExportTuningDataToXML(string strXMLFileName)
        {
            QSMResult qsmRes = new QSMResult();

            //retrieve fileData. this also should contain all file versioning data
            List<ExportFileData> expfileList = null;
            // A failure to get the export data returns before the output file is created or
            // overwritten.
            qsmRes = m_qwspFileManager.ExportCalData(out expfileList);

            if (qsmRes.Code != QSM_RESULT.SUCCESS)
                return qsmRes;

            // FileMode.Create truncates any existing file of this name.
            StreamWriter calViewDoc = new StreamWriter(new FileStream(strXMLFileName, FileMode.Create),
                                                        System.Text.Encoding.UTF8);
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = System.Text.Encoding.UTF8;
            settings.Indent = true;
            XmlWriter xmlWriter = XmlWriter.Create(calViewDoc, settings);

            #region Write the XML Decl and root TAG
            //Write xml decl
            qsmRes = WriteXMLFileHeader(ref xmlWriter);
            #endregion

            // File info goes right after the header, because import looks for ACDB_FILES_INFO
            // first and validates it before reading any table.
            qsmRes = WriteCalDataFileInfoToXML(expfileList, ref xmlWriter);

            //combine all the data into one file
            ExportFileData allImportData = new ExportFileData();
            // All files are flattened into one set: tables are appended in file order, and
            // payloads are keyed by hash with the first occurrence kept when two files share a
            // hash.
            foreach (ExportFileData fileData in expfileList)
            {
                foreach (ExportTableData tblData in fileData.m_tblDataList)
                    allImportData.AddTableData(tblData);

                foreach (var val in fileData.m_uniqueData)
                {
                    if (!allImportData.m_uniqueData.ContainsKey(val.Key))
                        allImportData.m_uniqueData.Add(val.Key, val.Value);
                }
            }

            #region Write CalData and indices from ACDB...
			
            try
            {
                // Exceptions during table writing are caught so that the root element and document
                // are still closed and the stream released below.
                qsmRes = WriteAllFileDataToXML(allImportData, ref xmlWriter);
            }
            catch (Exception ex)
            {
                qsmRes.LogError(QSM_RESULT.ERROR_UNKNOWN, "Error while exporting tuning data to XML", ex.Message, ex.StackTrace);
            }
            #endregion

            //end the root tag
            xmlWriter.WriteEndElement();

            // WriteEndDocument closes any elements still open before Flush and Close write out the
            // buffered output.
            xmlWriter.WriteEndDocument();

            xmlWriter.Flush();
            xmlWriter.Close();
            calViewDoc.Close();

            return qsmRes;
        }

        /// <summary>
        /// Builds a CAL_DATA node with INDEX_IDs (one attribute per index name, holding its numeric
        /// value) and INDEX_NAMES (display name to readable name), and reports the PARAM index and
        /// its name for instance naming.
        /// </summary>
        private XElement CreateCalDataNode(Indices indicesList, UInt32 tblID, out UInt32 PID, out string PIDName)
        {
            PID = 0;
            PIDName = "";

            XElement calDataNode = new XElement("CAL_DATA");
            XElement indexIDsNode = new XElement("INDEX_IDs");
            calDataNode.Add(indexIDsNode);
            XElement indexNameNode = new XElement("INDEX_NAMES");
            calDataNode.Add(indexNameNode);
            foreach (KeyValuePair<TABLE_INDEX, uint> tblIndex in indicesList.IndicesList)
            {
                // A failure on one index is printed to the console and only that index is left
                // out; if it is the PARAM index, PID stays 0.
                try
                {
                    string idxName, idxDispName;
                    // idxName keys the numeric attribute and idxDispName keys the readable one;
                    // both depend on the table ID.
                    IndexNameResolver.GetIdxNameDisplayName(tblIndex.Key, tblID, out idxName, out idxDispName);
                    //Write the indices
                    indexIDsNode.Add(
                        new XAttribute(
                            //convert UInt to string according to the tbl ID.
                            idxName,
                            ConverterUtils.
                                ConvertIDUInt32ToStr(tblIndex.Value)));


                    string IDName = IndexNameResolver.GetIndexName(tblIndex.Key, tblIndex.Value, this);

                    // Two indices can share a display name; the second one's readable name is
                    // joined with "&", e.g. "A" then "B" gives "A&B".
                    XAttribute attr = indexNameNode.Attribute(idxDispName);
                    if (attr == null)
                        indexNameNode.Add(
                            new XAttribute(
                                idxDispName,
                                IDName));
                    else
                    {
                        IDName = attr.Value + "&" + IDName;
                        attr.Value = IDName;  
                    }

                    // When PARAM shares a display name with an earlier index, PIDName takes the
                    // joined text and so prefixes its instance names.
                    if (tblIndex.Key == TABLE_INDEX.PARAM)
                    {
                        PID = tblIndex.Value;
                        PIDName = IDName;
                    }

                }
                catch (Exception ex)
                {
                    //? this should never happen!
                    System.Console.WriteLine(ex.Message);
                }
            }

            return calDataNode;
        }

        /// <summary>
        /// Import the tuning data
        /// </summary>
        /// <param name="strXMLFileName"></param>
        public QSMResult ImportTuningDataFromXML(string strXMLFileName)
        {
            QSMResult qsmRes = new QSMResult();
            // The file must exist; nothing else is checked before reading it.
            if (!File.Exists(strXMLFileName))
            {
                qsmRes.LogError(QSM_RESULT.ERROR_INVALID_FILE_PATH, "Import XML: No XML file exists to import with the name " + strXMLFileName);
                return qsmRes;
            }

            //instream the XML
            XmlReader xReader = XmlReader.Create(new MemoryStream(File.ReadAllBytes(strXMLFileName)));
            // The whole file is loaded into memory, and the forward-only reader searches for the
            // file info anywhere ahead of its position.
            bool bRead = xReader.ReadToFollowing("ACDB_FILES_INFO");
            if (!bRead)
            {
                qsmRes.LogError(QSM_RESULT.ERROR_INVALID_FILE_FORMAT, "Import XML: ACDB_FILES_INFO element not found " + strXMLFileName);
                return qsmRes;
            }

            // ReadOuterXml returns the element's markup and moves the reader past it, so later
            // searches start after the file info.
            string strACDBFileInfo = xReader.ReadOuterXml();

            // Validation must pass before any data is written to the ACDB; a mismatch ends the
            // import with no changes.
            qsmRes = ValidateACDBfileType(strACDBFileInfo);
            if (qsmRes.Code != QSM_RESULT.SUCCESS)
                return qsmRes;

            // Without ACDB_TABLES the import reports that no calibration data was found.
            bRead = xReader.ReadToFollowing("ACDB_TABLES");
            if (bRead)
            {
                bool hadErrors = false;
                #region Read tables
                 
                // At least one TABLE must exist, otherwise the import fails before any data is
                // set.
                bRead = xReader.ReadToFollowing("TABLE");
                if (!bRead)
                {
                    qsmRes.LogError(QSM_RESULT.ERROR_INVALID_FILE_CONTENT, "Import XML: Failed to find TABLE element");
                    return qsmRes;
                }
                
                // Collects a line for each entry that SetData rejected; the text becomes the
                // partial-failure warning at the end.
                StringBuilder errSB = new StringBuilder();
                errSB.AppendLine("Cannot import data for following invalid indices :");
                
                while (bRead)
                {
                    uint tableID;
                    string tableName;
                    // The reader sits on the TABLE start tag, so its ID and name attributes can be
                    // read directly.
                    qsmRes = ReadACDBTableNode(ref xReader, out tableID, out tableName);
                    if (qsmRes.Code != QSM_RESULT.SUCCESS)
                    {
                        qsmRes.LogError(QSM_RESULT.ERROR_INVALID_FILE_CONTENT, "Import XML: Failed to read TABLE element");
                        return qsmRes;
                    }
                    
                    TableDefinition tblDef;
                    qsmRes = GetOneTableDefinition(tableID, out tblDef);
                    
                    if (qsmRes.Code != QSM_RESULT.SUCCESS)
                    {
                        // An unknown table is recorded as an error, marks the import partial and
                        // jumps to the next TABLE without reading its contents.
                        qsmRes.LogError(QSM_RESULT.ERROR_INVALID_FILE_FORMAT, "Import XML: No table definition found for Table: " + tableName + "[" + tableID.ToString("X") + "]. Skipping import...");
                        hadErrors = true;    
                        bRead = xReader.ReadToFollowing("TABLE");
                    }
                    else if (!tblDef.IsHidden && !tblDef.IsInternalTbl && tableID != 19 && tableID != 20 && tableID != 21) //skip reading LUT here, we have already read this as part of reading ACDB FILE INFO earlier.
                    {
                        //try to find the unique param data list for this table
                        bRead = xReader.ReadToFollowing("UNIQUE_PARAM_DATA");
                        // When no UNIQUE_PARAM_DATA follows, the reader is left at the end of the
                        // input, so the next TABLE search also fails and the loop ends.
                        if (!bRead)
                        {
                            qsmRes.LogError(QSM_RESULT.ERROR_INVALID_FILE_CONTENT, "Invalid file format. Missing UNIQUE_PARAM_DATA element for table: " + tableName + "[" + tableID.ToString("X") + "]. Skipping import...");
                        }
                        else
                        {
                            // A self-closing UNIQUE_PARAM_DATA holds no payloads, so the table's
                            // entries are skipped and the reader moves on to the next TABLE.
                            if (!xReader.IsEmptyElement)
                            {
                                // This consumes the whole payload block, leaving the reader on the
                                // node after it, which in an exported file is CAL_DATA_LIST.
                                string uniqueDataNodeStr = xReader.ReadOuterXml();

                                Dictionary<string, byte[]> uniqueParamDataList;
                                // A payload block that fails to parse marks the import partial and
                                // skips the whole table.
                                qsmRes = GetUniqueDataForATable(uniqueDataNodeStr, out uniqueParamDataList);
                                if (qsmRes.Code != QSM_RESULT.SUCCESS)
                                {
                                    hadErrors = true;
                                    bRead = xReader.ReadToFollowing("TABLE");
                                    continue;
                                }
                                
                                //read the cal data list
                                XmlReader xReadCalDataList;
                                // IsStartElement first skips whitespace, so the reader normally
                                // sits on CAL_DATA_LIST here; otherwise it is searched for.
                                if (xReader.IsStartElement() && xReader.Name == "CAL_DATA_LIST")
                                    xReadCalDataList = xReader.ReadSubtree();
                                else
                                {
                                    bRead = xReader.ReadToFollowing("CAL_DATA_LIST");
                                    xReadCalDataList = xReader.ReadSubtree();
                                }

                                // The subtree reader is limited to CAL_DATA_LIST, so the CAL_DATA
                                // search stops at its end instead of running into the next table.
                                bRead = xReadCalDataList.ReadToFollowing("CAL_DATA");
                                while (bRead)
                                {
                                    // ReadOuterXml moves past the node, so each following
                                    // ReadToFollowing finds the next CAL_DATA.
                                    string strCalDataNode = xReadCalDataList.ReadOuterXml();

                                    Indices indexList;
                                    string HashInstanceName;
                                    // On success indexList holds every index from INDEX_IDs and
                                    // HashInstanceName names the payload in uniqueParamDataList.
                                    qsmRes = ParseDataNode(strCalDataNode, tblDef, out indexList, out HashInstanceName);

                                    if (qsmRes.Code == QSM_RESULT.SUCCESS)
                                    {

                                        //check if its part of whitelisted module
                                        if (indexList.IndicesList.ContainsKey(TABLE_INDEX.MODULE))
                                        {
                                            // An entry with a MODULE index is applied only when
                                            // the license manager lists that module; otherwise it
                                            // gets a warning and is skipped.
                                            uint modID = indexList.IndicesList[TABLE_INDEX.MODULE];
                                            if (!m_licenseManager.IsModuleWhiteListed(modID))
                                            {
                                                qsmRes.LogWarning(QSM_RESULT.ERROR_MDW_MODULE_NOT_FOUND, "Blacklisted module: " + ConverterUtils.ConvertUInt32ToString(modID));
                                                //goto the next element...
                                                bRead = xReadCalDataList.ReadToFollowing("CAL_DATA");
                                                continue;
                                            }
                                        }

                                        byte[] binData = null;
                                        // Entries whose instance name is empty or not among this
                                        // table's payloads are skipped without a warning.
                                        if (HashInstanceName != "" && uniqueParamDataList.ContainsKey(HashInstanceName))
                                        {
                                            binData = uniqueParamDataList[HashInstanceName];

                                            // A failed set is logged, marks the import partial and
                                            // adds the hex table ID and indices to the summary
                                            // text.
                                            qsmRes = SetData(tableID, indexList, binData, false);
                                            if (qsmRes.Code != QSM_RESULT.SUCCESS)
                                            {
                                                hadErrors = true;
                                                string strIndex = string.Format("Table ID: {0:X} Indices: {1}",tableID,indexList.ToString());
                                                qsmRes.LogError(qsmRes.Code, "Could not SET data to ACDB. " + strIndex);
                                                errSB.AppendLine(strIndex);
                                            }
                                        }
                                        
                                        bRead = xReadCalDataList.ReadToFollowing("CAL_DATA");
                                    }
                                    else
                                    {
                                        // An entry that fails to parse is skipped without marking
                                        // the import partial.
                                        bRead = xReadCalDataList.ReadToFollowing("CAL_DATA");
                                    }
                                }

                                // After the subtree reader finishes, the main reader sits on the
                                // CAL_DATA_LIST end tag; these two reads consume it and then the
                                // TABLE end tag.
                                xReader.ReadEndElement();   //This subelement end

                                //end element of container node
                                xReader.ReadEndElement(); //End of table
                            }

                            //goto next table element
                            bRead = xReader.ReadToFollowing("TABLE"); 
                        }
                    }
                    else
                    {
                        bRead = xReader.ReadToFollowing("TABLE");
                    }
                }

                // Any recorded error replaces the result with a fresh partial-failure warning
                // carrying the summary text.
                if (hadErrors)
                {
                    qsmRes = new QSMResult();
                    qsmRes.LogWarning(QSM_RESULT.WARNING_IMPORT_XML_PARTIAL_FAILURE, errSB.ToString());
                }
                else
                    qsmRes.LogSuccess();
                #endregion
            }
            else
            {
                // This branch runs when ACDB_TABLES is absent even though the file info validated.
                qsmRes.LogError(QSM_RESULT.ERROR_INVALID_FILE_CONTENT, "No calibration Data found to import.");
            }

            return qsmRes;
        }

        /// <summary>
        /// Reads the ID and name attributes of the current TABLE element; any other attribute only
        /// adds a warning.
        /// </summary>
        private QSMResult ReadACDBTableNode(ref XmlReader xReader, out UInt32 tableID, out string tableName)
        { 
            QSMResult ret = new QSMResult();
            string strTblID = "";
            // 0xFFFF and "TABLE_Unknown" are the defaults when the attributes are absent; a
            // missing ID then fails conversion below.
            tableID = 0xFFFF;

            tableName = "TABLE_Unknown";

            //get table id
            bool bMove = xReader.MoveToFirstAttribute();

            while (bMove)
            {
                if (xReader.Name == "ID")
                {
                    strTblID = xReader.Value;
                }
                else if (xReader.Name == "name")
                    tableName = xReader.Value;
                else
                    ret.LogWarning(QSM_RESULT.ERROR_UNKNOWN, "Unknown/unhandled attribute found in <TABLE> node with name: " + xReader.Name + "Value: " + xReader.Value);

                bMove = xReader.MoveToNextAttribute();
            }

            //Get table Indices and store it.
            try
            {
                // If conversion throws, the catch reports the reader's line number as an error
                // instead of a table ID.
                tableID = ConverterUtils.ConvertStringToUI32(strTblID);
                // A table with no name attribute gets one built from its ID, e.g. ID 26 becomes
                // "Table_0x1A".
                if (tableName == "TABLE_Unknown")
                    tableName = string.Format("Table_0x{0:X}", tableID);
                ret.LogSuccess();

            }
            catch
            {
                ret.LogError(QSM_RESULT.ERROR_INVALID_FILE_FORMAT, "Failed to get Table ID @Line#: " + ((IXmlLineInfo)xReader).LineNumber);
            }

            return ret;
        }
               
        /// <summary>
        /// Checks that every file described in ACDB_FILES_INFO matches a loaded ACDB file of the
        /// same device category on SWP, major, minor, revision and codec; the first mismatch fails
        /// the import.
        /// </summary>
        private QSMResult ValidateACDBfileType(string ACDBFilesInfo)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml(ACDBFilesInfo);
            XmlNode rootNode = doc.DocumentElement;

            QSMResult retResult = new QSMResult() ;

            // An ACDB_FILES_INFO element with no children is rejected as an invalid format.
            if (!rootNode.HasChildNodes)
            {
                retResult.LogError(QSM_RESULT.ERROR_INVALID_FILE_FORMAT, "Invalid file format. Invalid element ACDB_FILES_INFO");
                return retResult;
            }

            List<IACDBFileInfo> acdbFileInfoList;
            retResult = GetACDBFilesInfo(out acdbFileInfoList);
            if (retResult.Code != QSM_RESULT.SUCCESS)
                return retResult;

            // bEqual starts false and is set per child, so success requires at least one child and
            // all of them matching.
            bool bEqual = false;
            foreach (XmlNode acdbFileInfo in rootNode.ChildNodes)
            {
                ResourcesLibrary.DeviceCategoryInfo eCategory;
                if (acdbFileInfo.Attributes["category"] == null)
                {
                    retResult.LogError(QSM_RESULT.ERROR_INVALID_FILE_FORMAT, "Unable to find 'category' attribute");
                    return retResult;
                }

                string val = acdbFileInfo.Attributes["category"].Value;
                // A blank category is read as General; any other value must parse as a
                // DeviceCategoryInfo name.
                if (val.Trim().Length == 0)
                    eCategory = ResourcesLibrary.DeviceCategoryInfo.General;
                else if (!Enum.TryParse<ResourcesLibrary.DeviceCategoryInfo>(val, out eCategory))
                {
                    retResult.LogError(QSM_RESULT.ERROR_INVALID_FILE_CONTENT, "Invalid 'category' attribute value: " + val);
                    return retResult;
                }

                // Only the first loaded file with that category is compared; no match at all
                // counts as a mismatch.
                IACDBFileInfo acdbFile = acdbFileInfoList.Find(p => p.DeviceCategory == eCategory);

                // Version numbers are compared as text, so a major of 3 matches "3" but not "03".
                if (
                    acdbFile != null &&
                    acdbFileInfo.Attributes["SWP"] != null && acdbFileInfo.Attributes["SWP"].Value.Equals(acdbFile.VersionInfo.SWPName) &&
                    acdbFileInfo.Attributes["major"] != null && acdbFileInfo.Attributes["major"].Value.Equals(String.Concat(acdbFile.VersionInfo.Major)) &&
                    acdbFileInfo.Attributes["minor"] != null && acdbFileInfo.Attributes["minor"].Value.Equals(String.Concat(acdbFile.VersionInfo.Minor)) &&
                    acdbFileInfo.Attributes["revision"] != null && acdbFileInfo.Attributes["revision"].Value.Equals(String.Concat(acdbFile.VersionInfo.Revision)) &&
                    acdbFileInfo.Attributes["codec"] != null && acdbFileInfo.Attributes["codec"].Value.Equals(acdbFile.VersionInfo.CodecName)
                    )
                {
                    bEqual = true;

                }
                else
                {
                    bEqual = false;
                    break;
                }
            }


            if (bEqual == true)
                retResult.LogSuccess();
            else
                retResult.LogError(QSM_RESULT.ERROR_INVALID_FILE_CONTENT, "ACDB file type from XML does not match current ACDB file.");

            return retResult;
        }

        /// <summary>
        /// Builds a map from instance name to payload bytes out of one table's UNIQUE_PARAM_DATA
        /// block.
        /// </summary>
        private QSMResult GetUniqueDataForATable(string strUniqueDataNodeXML, out Dictionary<string, byte[]> uniqueParamDataList)
        {
            QSMResult ret = new QSMResult();

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(strUniqueDataNodeXML);
            XmlNode rootNode = doc.DocumentElement;
            uniqueParamDataList = new Dictionary<string, byte[]>();

            // The path is absolute, so it matches DATA_INSTACE children of the document's
            // UNIQUE_PARAM_DATA root.
            XmlNodeList paramInstances = rootNode.SelectNodes("/UNIQUE_PARAM_DATA/DATA_INSTACE");
            if (paramInstances == null)
            {
                ret.LogError(QSM_RESULT.ERROR_INVALID_FILE_FORMAT, "Missing UNIQUE_PARAM_DATA element for table: " + rootNode.Attributes["name"].Value);
                return ret;
            }

            foreach (XmlNode UniqueParaminstances in paramInstances)
            {
                // Instances without a name or size attribute are skipped without an error.
                if (UniqueParaminstances.Attributes["name"] != null && UniqueParaminstances.Attributes["size"] != null)
                {
                    string strInstance = "";
                    byte[] binPayload = null;

                    strInstance = UniqueParaminstances.Attributes["name"].Value;
                    string strSize = UniqueParaminstances.Attributes["size"].Value;
                    UInt32 count = ConverterUtils.ConvertIDStrToUInt32(strSize);
                    string dataStr = (UniqueParaminstances.Attributes["payload"].Value);

                    char[] splitter={','};
                    // Worked example: "0x0A,0xFF" splits into "0x0A" and "0xFF"; the text after
                    // the last 'x' of each gives "0AFF", which converts to {0x0A, 0xFF}.
                    string[] tokens = dataStr.Split(splitter, System.StringSplitOptions.RemoveEmptyEntries);

                    //Allocate data
                    string binStr = "";

                    foreach (string tok in tokens)
                    {
                            binStr += tok.Substring(tok.LastIndexOf("x") + 1);
                    }
                    
                    binPayload = ConverterUtils.ConvertHexStringToBytes(binStr);

                    // The declared size must equal the token count, e.g. size 2 with tokens
                    // "0x0A","0xFF" passes; a mismatch fails the whole table.
                    if (count != tokens.Length)
                    {
                        string err = "Payload size for " + strInstance + " in " + rootNode.Name + " does not match. Expected: " + count + " Received: " + tokens.Length;
                        ret.LogError(QSM_RESULT.ERROR_INVALID_FILE_CONTENT, err);
                        return ret;
                    }
                    // Dictionary.Add throws when a table repeats an instance name.
                    uniqueParamDataList.Add(strInstance, binPayload);

                }
            }

            ret.LogSuccess();

            return ret;
        }

        /// <summary>
        /// Turns one CAL_DATA node into an index set and the name of its payload instance; the
        /// outputs are meaningful only when the result is success.
        /// </summary>
        private QSMResult ParseDataNode(string strCalDataNodeXML, TableDefinition curTableDef, out Indices indicesList, out string strInstanceName)
        {
            QSMResult ret = new QSMResult();
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(strCalDataNodeXML);
            XmlNode rootNode = doc.DocumentElement;

            indicesList = null;
            strInstanceName = "";

            // Both INDEX_IDs and DATA must be present; nodes written for entries without a PARAM
            // index lack DATA and fail here.
            XmlNode idxNode = rootNode.SelectSingleNode("INDEX_IDs");
            if (idxNode == null)
            {
                ret.LogError(QSM_RESULT.ERROR_INVALID_FILE_FORMAT, "Unable to find element INDEX_IDs in table: " + curTableDef.TableName);
                return ret;
            }

            XmlNode dataInstNode = rootNode.SelectSingleNode("DATA");
            if (dataInstNode == null)
            {
                ret.LogError(QSM_RESULT.ERROR_INVALID_FILE_FORMAT, "Unable to find element DATA in table: " + curTableDef.TableName);
                return ret;
            }

            Dictionary<TABLE_INDEX, UInt32> importIndices = new Dictionary<TABLE_INDEX, uint>();

            //Parse and retrieve the cal data indices from source	
            foreach (XmlAttribute attr in idxNode.Attributes)
            {
                //convert the string ID to Enum
                string indexName = attr.Name;
                string strIDVal = attr.Value;
                TABLE_INDEX tableIndex;
                //convert from index name to index type 
                IndexNameResolver.GetIdxTypeFromName(indexName, curTableDef.TableID, out tableIndex);
                // Attribute names are resolved in the context of the table's ID; an unknown name
                // rejects the whole entry.
                if (tableIndex == TABLE_INDEX.UNKNOWN)
                {
                    ret.LogError(QSM_RESULT.ERROR_INVALID_FILE_FORMAT, "Unknown Index Name: " + indexName);
                    return ret;
                }

                // A second attribute resolving to the same index type rejects the entry rather
                // than overwriting the first value.
                if (importIndices.ContainsKey(tableIndex))
                {
                    ret.LogError(QSM_RESULT.ERROR_INVALID_FILE_FORMAT, "Duplicate Index Name: " + indexName);
                    return ret;
                }

                //convert the index value from string to integer
                UInt32 IdxVal = ConverterUtils.ConvertIDStrToUInt32(strIDVal);

                importIndices.Add(tableIndex, IdxVal);
            }

            // indicesList is set before the instance name is checked, so a later error still
            // leaves it filled while strInstanceName stays empty.
            indicesList = new Indices(importIndices);

            //get the identifier of the unique param instance
            if (dataInstNode.Attributes["data_instance_name"] == null)
            {
                ret.LogError(QSM_RESULT.ERROR_INVALID_FILE_FORMAT, "Unable to find attribute data_instance_name in table: " + curTableDef.TableName);
                return ret;
            }

            strInstanceName = dataInstNode.Attributes["data_instance_name"].Value;

            ret.LogSuccess();
            return ret;
        }

        /// <summary>
        /// Delegates to the workspace file manager and reports success; binCalData holds whatever
        /// the manager returns.
        /// </summary>
        public QSMResult GetCalViewUIPersistData(UInt32 tableID, Indices indexList, out byte[] binCalData)
        {
            QSMResult qRes = new QSMResult();
            binCalData = null;

            m_qwspFileManager.GetUIPersistData(tableID, indexList, out binCalData);

            qRes.LogSuccess();

            return qRes;
        }

        /// <summary>
        /// Hands the UI state to the workspace file manager and reports success.
        /// </summary>
        public QSMResult SetCalViewUIPersistData(UInt32 tableID, Indices indexList, byte[] binCalData)
        {
            QSMResult qRes = new QSMResult();
            m_qwspFileManager.SetUIPersistData(tableID, indexList, binCalData);

            qRes.LogSuccess();

            return qRes;
        }
        #endregion
        #region IACDBManager Methods Impl		

        /// <summary>
        /// This method and the ones after it delegate to the workspace file manager and return its
        /// result in place of the fresh QSMResult.
        /// </summary>
        public QSMResult IsInstanceIdsSupported(out bool isSupported)
        {
            QSMResult qRes = new QSMResult();
            qRes=m_qwspFileManager.IsInstanceIdsSupported(out isSupported);
            return qRes;
        }

        public QSMResult ProcIDSupported(out bool isSupported)
        {
            QSMResult qRes = new QSMResult();
            qRes = m_qwspFileManager.ProcIDSupported(out isSupported);
            return qRes;

        }
        #endregion IACDBManager Methods Impl
        #region
        /// <summary>
        /// Both flags come straight from the workspace file manager.
        /// </summary>
        public QSMResult IsSWPNameCodecConfigurable(out bool isSWPConfig, out bool isCodecConfig)
        {
            QSMResult qRes = new QSMResult();
            qRes = m_qwspFileManager.IsSWPNameCodecConfigurable(out isSWPConfig, out isCodecConfig);
            return qRes;
        }

        public QSMResult UpdateSWPName(string swpName)
        {
            QSMResult qRes = new QSMResult();

            qRes = m_qwspFileManager.UpdateSWPName(swpName);
            return qRes;
        }

        #endregion
        #region
        /// <summary>
        /// The delta file is read by the workspace file manager; fileData is filled there.
        /// </summary>
        public QSMResult GetAcdbDeltaFileData(string acdbDeltaFile, out List<FileData_1_0> fileData)
        {
            QSMResult qRes = new QSMResult();

            qRes = m_qwspFileManager.GetAcdbDeltaFileData(acdbDeltaFile, out fileData);
            return qRes;
        }

        public QSMResult SetAcdbDeltaFileData(List<FileData_1_0> fileData)
        {
            QSMResult qRes = new QSMResult();

            qRes = m_qwspFileManager.SetAcdbDeltaFileData(fileData);
            return qRes;        
        }
        #endregion

        #region IBatchcopyDataProcessor Members
        /// <summary>
        /// The AMDB chunk methods below return the workspace file manager's result without wrapping
        /// it.
        /// </summary>
        public QSMResult GetQCAMDBData(ref byte[] chunkdata)
        {
            return m_qwspFileManager.GetQCAMDBData(ref chunkdata);
        }

        public QSMResult GetCustomAMDBData(ref byte[] chunkdata)
        {
            return m_qwspFileManager.GetCustomAMDBData(ref chunkdata);
        }

        public QSMResult GetCustomAMDBData(string filePath, ref byte[] chunkdata)
        {
            return m_qwspFileManager.GetCustomAMDBData(filePath, ref chunkdata);
        }

        public QSMResult SetQCAMDBData(byte[] chunkdata)
        {
            return m_qwspFileManager.SetQCAMDBData(chunkdata);
        }

        public QSMResult SetCustomAMDBData(byte[] chunkdata)
        {
            return m_qwspFileManager.SetCustomAMDBData(chunkdata);
        }
        #endregion 
    }
}
