using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    /// <summary>
    /// Collects delta entries in memory and writes them as one binary file whose header and record
    /// layout depend on the database major version; it can also parse such a file back into
    /// entries.
    /// </summary>
    public class ACDBDeltaFileManager
    {
        private const string EXTENSION = "delta";

        /// <summary>
        /// Holds entries of both record kinds; the writer chosen at save time casts every entry to
        /// its own kind, so entries added through the other setter make the foreach throw
        /// InvalidCastException.
        /// </summary>
        private List<BaseFileData> m_baseFileData = new List<BaseFileData>();

        public uint m_FileMajor;
        public uint m_FileMinor;

        public ACDBDeltaFileManager()
        {
        }

        public ACDBDeltaFileManager(uint fileMajor, uint fileMinor)
        {
            m_FileMajor = fileMajor;
            m_FileMinor = fileMinor;
        }

        /// <summary>
        /// Only drops the entry list; any later Set or Save call on this instance then throws
        /// NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            if (m_baseFileData != null)
            {
               m_baseFileData = null;
            }
        }
        /// <summary>
        /// Adds an ACDB delta entry without Module ID, Param ID.
        /// </summary>
        /// <param name="tableId"></param>
        /// <param name="indices"></param>
        /// <param name="payload"></param>
        public void SetAcdbDeltaData(uint tableId, uint[] indices, byte[] payload)
        {
            m_baseFileData.Add(new FileData_1_0(tableId, indices, payload));
        }

        /// <summary>
        /// Adds an ACDB delta entry with Module ID, Param ID.
        /// </summary>
        /// <param name="tableId"></param>
        /// <param name="indices"></param>
        /// <param name="moduleId"></param>
        /// <param name="paramaId"></param>
        /// <param name="payload"></param>
        public void SetAcdbDeltaDataWithModuleParam(uint tableId, uint[] indices, uint moduleId, uint paramaId, byte[] payload)
        {
            m_baseFileData.Add(new FileData_0_0(tableId, indices, moduleId, paramaId, payload));
        }
        /// <summary>
        /// Read ACDB Delta File.
        /// </summary>
        /// <param name="acdbDeltaFile"></param>
        /// <param name="filedata"></param>
        /// <returns>QSMResult</returns>
        internal QSMResult ParseAcdbDeltaDataFile(string acdbDeltaFile, out List<FileData_1_0> filedata)
        {

            QSMResult rv = new QSMResult();

            filedata = new List<FileData_1_0>();

            using (BinaryReader reader = new BinaryReader(File.OpenRead(acdbDeltaFile)))
            {
                if (reader.BaseStream.Length != 0)
                {
                    m_FileMajor = reader.ReadUInt32();
                    m_FileMinor = reader.ReadUInt32();
                    reader.ReadUInt32();               // Acdb Major version
                    reader.ReadUInt32();               //Acdb Minor version
                    reader.ReadUInt32();               //Acdb Revision version

                    //if -v 1
                    if (!(m_FileMajor == 0 && m_FileMinor == 0))
                    {
                        reader.ReadUInt32();            //Changelist Pass
                    }

                    // Skips the total-bytes field; the table count that follows drives the loop.
                    reader.ReadUInt32();
                    uint numNumberOfTables = reader.ReadUInt32();



                    // read table
                    for (int i = 0; i < numNumberOfTables; i++)
                    {
                        uint tableID = reader.ReadUInt32();
                        uint numIndices = reader.ReadUInt32();
                        uint[] indices;

                        // if pre CRM (-v 1)
                        if (m_FileMajor != 0)
                        {
                            // Checks the length before allocating, so a corrupt count throws
                            // EndOfStreamException instead of attempting a huge array.
                            EnsureAvailable(reader, (long)numIndices * sizeof(uint));
                            indices = new uint[numIndices];

                            for (int j = 0; j < numIndices; j++)
                            {
                                indices[j] = reader.ReadUInt32();
                            }
                        }
                        else
                        {
                            EnsureAvailable(reader, ((long)numIndices + 2) * sizeof(uint));
                            numIndices += 2;
                            indices = new uint[numIndices];

                            for (int j = 0; j < numIndices; j++)
                            {
                                indices[j] = reader.ReadUInt32();
                            }
                        }

                        uint lenBytePayload = reader.ReadUInt32();

                        // A count above int.MaxValue or past the end of the stream throws, which
                        // also keeps the (int) cast from going negative.
                        EnsureAvailable(reader, lenBytePayload);
                        byte[] blockBytes = reader.ReadBytes((int)lenBytePayload);

                        filedata.Add(new FileData_1_0(tableID, indices, blockBytes));
                    }
                }
            }
            rv.LogSuccess();
            return rv;

        }

        /// <summary>
        /// Throws EndOfStreamException when fewer than byteCount bytes remain, or when byteCount
        /// exceeds int.MaxValue.
        /// </summary>
        private static void EnsureAvailable(BinaryReader reader, long byteCount)
        {
            if (byteCount > int.MaxValue || byteCount > reader.BaseStream.Length - reader.BaseStream.Position)
            {
                throw new EndOfStreamException();
            }
        }
        /// <summary>
        /// Saves the ACDB delta entries to a *.delta File.
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="filepath"></param>
        /// <param name="acdbInfo"></param>
        /// <param name="acdbDeltaFileNames"></param>
        /// <returns>QSMResult</returns>
        public QSMResult SaveDeltaDataFile(QSMFileTypeInfo fileInfo, string filepath, IACDBVersionInfo acdbInfo, out string acdbDeltaFileNames)
        {
            QSMResult rv = new QSMResult();

            acdbDeltaFileNames = null;

            //Create ACDB Delta initializes the ACDB delta file 
            //and writes the headers using the Bits in the ACDB delta structure.

            if (acdbInfo.Major >= 12)
            {
                acdbDeltaFileNames = CreateACDBDeltaFile_1_0(fileInfo, filepath, acdbInfo, acdbDeltaFileNames);
            }
            else
            {
                acdbDeltaFileNames = CreateACDBDeltaFile_0_0(fileInfo, filepath, acdbInfo, acdbDeltaFileNames);
            }

            rv.LogSuccess();
            return rv;
        }

        /// <summary>
        /// Creates ACDB Delta File with Module Id, Param Id
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="filepath"></param>
        /// <param name="acdbInfo"></param>
        /// <param name="acdbDeltaFileNames"></param>
        /// <returns></returns>
        private string CreateACDBDeltaFile_0_0(QSMFileTypeInfo fileInfo, string filepath, IACDBVersionInfo acdbInfo, string acdbDeltaFileNames)
        {
            // With no entries no file is written, and the name passed in is returned unchanged
            // (null when called from SaveDeltaDataFile).
            if (m_baseFileData.Count > 0)
            {
                // EXTENSION is appended with no dot, e.g. name "cal" gives "caldelta".
                string outPath = filepath + "\\" + fileInfo.FileName + EXTENSION;
                FileStream acdbDeltafilestream = new FileStream(outPath, FileMode.Create);

                using (BinaryWriter printer = new BinaryWriter(acdbDeltafilestream))
                {
                    printer.Write(this.m_FileMajor);
                    printer.Write(this.m_FileMinor);
                    printer.Write(acdbInfo.Major);
                    printer.Write(acdbInfo.Minor);
                    printer.Write(acdbInfo.Revision);

                    //If -v 1
                    if (this.m_FileMinor == 1)
                    {
                        printer.Write(acdbInfo.CplInfo == null ? 0 : (uint)acdbInfo.CplInfo);
                    }

                    int totalBytes = 0;
                    
                    //temp variable to hold the fields which cannot be determined at run time
                    int fileSizePlaceHolder = 0;
                    // Both fields are placeholders, patched by seeking back once all records have
                    // been written.
                    printer.Write(fileSizePlaceHolder);
                    
                    int numTableInPlaceHolder = 0;
                    printer.Write(numTableInPlaceHolder);

                    // The counted total starts with the 4-byte table count and excludes the header
                    // and the size field itself.
                    totalBytes += 4;

                    foreach (FileData_0_0 data in this.m_baseFileData)
                    {
                        printer.Write(data.TableId);
                        // An index equal to the module or parameter id is dropped, from the list
                        // and from the count written, since both ids are written separately after
                        // the index list.
                        uint[] keptIndices = data.Indices.Where(i => (i != data.ModuleID) && (i != data.ParamID)).ToArray();
                        uint totalNumberOfIndices = Convert.ToUInt32(keptIndices.Length);

                        
                        //Number of Indices in Indices List

                        /*ACDB Release 7.0
                        * below -v 2 the moduleID and paramID same as indices
                        * therefore to get the total indices remove ModuleId 
                        * and paramID passed in indices
                        */

                        printer.Write(totalNumberOfIndices);


                        foreach (uint indicies in keptIndices)
                        {
                            printer.Write(indicies);
                            totalBytes += 4;
                        }
                        printer.Write(data.ModuleID);
                        printer.Write(data.ParamID);
                        printer.Write(data.PayLoad.Length);
                        printer.Write(data.PayLoad);

                        totalBytes += 8 /* Number of Indices + Table ID */ + 8 /* Module + ParamID */ + 4 /* Payload*/ + data.PayLoad.Length;
                        numTableInPlaceHolder++;
                    }

                    // The size field follows five header words, or six when the minor-1 extra word
                    // was written: byte 20 or 24.
                    int offset;
                    if (this.m_FileMinor == 1)
                    {
                        offset = 6 * 4;
                    }
                    else
                    {
                        offset = 5 * 4;
                    }

                    printer.Seek(offset, SeekOrigin.Begin);
                    printer.Write(totalBytes);

                    printer.Write(numTableInPlaceHolder);
                }

                acdbDeltaFileNames = Path.GetFileName(fileInfo.FileName + EXTENSION);
                acdbDeltafilestream.Close();
            }
            return acdbDeltaFileNames;
        }

        /// <summary>
        /// Create ACDB Delta File without Module ID, ParamId
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="filepath"></param>
        /// <param name="acdbInfo"></param>
        /// <param name="acdbDeltaFileNames"></param>
        /// <returns></returns>
        private string CreateACDBDeltaFile_1_0(QSMFileTypeInfo fileInfo, string filepath, IACDBVersionInfo acdbInfo, string acdbDeltaFileNames)
        {
            if (m_baseFileData.Count > 0)
            {
                string outPath = filepath + "\\" + fileInfo.FileName + EXTENSION;
                FileStream acdbDeltafilestream = new FileStream(outPath, FileMode.Create);

                using (BinaryWriter printer = new BinaryWriter(acdbDeltafilestream))
                {
                    // This layout always writes file version 1.0, overwriting whatever version the
                    // instance held.
                    m_FileMajor = 1;
                    m_FileMinor = 0;

                    printer.Write(this.m_FileMajor);
                    printer.Write(this.m_FileMinor);
                    printer.Write(acdbInfo.Major);
                    printer.Write(acdbInfo.Minor);
                    printer.Write(acdbInfo.Revision);

                    // The extra header word is always present here, so the size field lies at byte
                    // 24.
                    printer.Write(acdbInfo.CplInfo == null ? 0 : (uint)acdbInfo.CplInfo);

                    int totalBytes = 0;

                    //temp variable to hold the fields which cannot be determined at run time
                    int fileSizePlaceHolder = 0;
                    printer.Write(fileSizePlaceHolder);

                    int numTableInPlaceHolder = 0;
                    printer.Write(numTableInPlaceHolder);

                    totalBytes += 4;

                    foreach (FileData_1_0 data in this.m_baseFileData)
                    {
                        printer.Write(data.TableId);
                        uint totalNumberOfIndices = Convert.ToUInt32(data.Indices.Count());


                        //Number of Indices in Indices List

                        printer.Write(totalNumberOfIndices);


                        foreach (uint indicies in data.Indices)
                        {
                                printer.Write(indicies);
                                totalBytes += 4;
                        }
                        printer.Write(data.PayLoad.Length);
                        printer.Write(data.PayLoad);

                        // Example: two indices and a 10-byte payload add 8 + 8 + 4 + 10 = 30
                        // bytes.
                        totalBytes += 8 /* Number of Indices + Table ID */  +4 /* Payload*/ + data.PayLoad.Length;
                        numTableInPlaceHolder++;
                    }

                    int offset = 6 * 4;
                    printer.Seek(offset, SeekOrigin.Begin);
                    printer.Write(totalBytes);

                    printer.Write(numTableInPlaceHolder);
                }

                acdbDeltaFileNames = Path.GetFileName(fileInfo.FileName + EXTENSION);
                acdbDeltafilestream.Close();
            }
            return acdbDeltaFileNames;
        }
    }
}
