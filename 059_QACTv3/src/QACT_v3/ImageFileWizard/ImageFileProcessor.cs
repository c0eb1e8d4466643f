/*
 * Reads and writes a binary image format that bundles several ACDB data files, each tagged with a
 * group ID and a flavor ID, and splits an image back into per-flavor workspace XML files.
 * ParseImageFile turns an image on disk into ImageFile and ImgFileEntry objects.
 * SaveWspAcdbFilesForAnImg then writes each flavor's entries next to its workspace path and calls
 * SaveAWspFile to list them. In the other direction, GetImgFileSizeForWspFiles computes how large
 * an image would be, and SaveAnImgFileForWspFiles writes it, padding with zeros up to a requested
 * size. The layout is a 12-byte header, then one 148-byte table record per file, then the file
 * data in table order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.Diagnostics.Logging;
using System.Xml;
using System.IO;

namespace QACT_v3.ImageFileWizard
{
    /// <summary>
    /// Helper with only static members; the private constructor keeps it from being instantiated.
    /// </summary>
    class ImageFileProcessor
    {
        private const string LOGTAG = "ImageFileProcessor";

        private ImageFileProcessor()
        {
        }

        /// <summary>
        /// Fixed width of the name field in each table record. Names are zero-padded to this
        /// length, so an encoded name longer than this would make the padding count negative.
        /// </summary>
        public const int FILENAME_MAX_LEN = 128;

        /// <summary>
        /// Reads the whole image into memory. The Offset stored in each record is kept but not used
        /// for seeking. Data blocks are read back to back right after the table, in record order,
        /// which matches how SaveAnImgFileForWspFiles lays them out.
        /// </summary>
        public static ImageFile ParseImageFile(string imgFilePath)
        {
            if (File.Exists(imgFilePath) == false)
            {
                throw new Exception("Image file: " + imgFilePath + " does not exist.");
            }
            ImageFile imgFile = new ImageFile(imgFilePath);
            try
            {
                using (FileStream fs = File.OpenRead(imgFilePath))
                using (BinaryReader br = new BinaryReader(fs))
                {
                    // Header fields are read in the same order and widths they are written: 4 + 2
                    // + 2 + 4 = 12 bytes, little-endian as BinaryReader reads them.
                    imgFile.Acdb_Tag = br.ReadUInt32();
                    imgFile.Major = br.ReadUInt16();
                    imgFile.Minor = br.ReadUInt16();
                    imgFile.NumOfFiles = br.ReadInt32();
                    int maxCnt = imgFile.NumOfFiles;

                    // Reads exactly NumOfFiles records. A count larger than the number of records
                    // present ends with an end-of-stream exception, which the catch below rewraps.
                    while (imgFile.ImgEntryList.Count < maxCnt)
                    {
                        ImgFileEntry imgEntry = new ImgFileEntry();
                        imgEntry.FileNameLen = br.ReadInt32();
                        imgEntry.FileNameBytes = br.ReadBytes(imgEntry.FileNameLen);
                        // Skips the zero padding after the name so the reader lands on Offset.
                        // Each record is therefore 4 + 128 + 16 = 148 bytes.
                        br.ReadBytes(FILENAME_MAX_LEN - imgEntry.FileNameLen);
                        imgEntry.Offset = br.ReadInt32();
                        imgEntry.FileSize = br.ReadInt32();
                        imgEntry.GroupID = br.ReadUInt32();
                        imgEntry.FlavorID = br.ReadUInt32();
                        imgFile.ImgEntryList.Add(imgEntry);
                    }

                    // Data blocks follow the table in record order. For two entries of 100 and 50
                    // bytes, the first is read from byte 12 + 2*148 = 308 and the second from byte
                    // 408.
                    foreach (ImgFileEntry imgEntry in imgFile.ImgEntryList)
                    {
                        imgEntry.AcdbData = new byte[imgEntry.FileSize];
                        br.Read(imgEntry.AcdbData, 0, imgEntry.FileSize);
                    }
                }

            }
            catch (Exception ex)
            {
                // Rewraps any failure, including I/O and end-of-stream errors, into a plain
                // Exception whose message carries the original message and stack trace.
                throw new Exception(ex.Message + "\r\n" + ex.StackTrace);
            }
            return imgFile;
        }


        /// <summary>
        /// For each flavor ID in the dictionary, writes that flavor's ACDB entries into the folder
        /// of its workspace path, then writes the workspace XML that lists them. Entries whose
        /// flavor ID has no key are not written. Returns a message listing every written file; on
        /// any error it logs the error and returns a fixed failure text, and files written before
        /// the error stay on disk.
        /// </summary>
        public static string SaveWspAcdbFilesForAnImg(ImageFile imgFile, Dictionary<uint, string> flvWspFilePathDic)
        {
            //save workspace file for a flavor and acdb files for a flavor
            string msg = "";
            try
            {
                StringBuilder sbMsg = new StringBuilder();
                sbMsg.Append("Image file \"" + imgFile.FilePath + "\" has been saved as following files successfully.\r\n");
                foreach (uint flvID in flvWspFilePathDic.Keys)
                {
                    string wspPath = "";
                    if (flvWspFilePathDic.TryGetValue(flvID, out wspPath))
                    {
                        List<string> acdbFileList = new List<string>();
                        // Folder part including its trailing backslash, so C:\ws\a.wsp gives
                        // C:\ws\. A path with no backslash gives an empty string, and the files
                        // then go to the current directory.
                        string parentPath = wspPath.Substring(0, wspPath.LastIndexOf("\\") + 1);
                        foreach (ImgFileEntry entry in imgFile.ImgEntryList)
                        {
                            if (entry.FlavorID == flvID)
                            {
                                string acdbName = ConverterUtils.ConvertBytesToString(entry.FileNameBytes);
                                // Rejects names that are empty, dot entries, or that contain a
                                // directory part, so the name joined to parentPath always names a
                                // file directly in that folder. The exception falls to the catch
                                // below.
                                if (acdbName.Length == 0 || acdbName == "." || acdbName == ".." || acdbName != Path.GetFileName(acdbName))
                                {
                                    throw new Exception("Invalid file name \"" + acdbName + "\" in image file.");
                                }
                                byte[] acdbBytes = entry.AcdbData;
                                // An existing file is not overwritten on the first try. The suffix
                                // goes before the last dot, so a.acdb becomes a_copy.acdb, and
                                // only this one rename is tried.
                                if (File.Exists(parentPath + acdbName) == true)
                                {
                                    int index = acdbName.LastIndexOf(".");
                                    acdbName = acdbName.Substring(0, index) + "_copy" + acdbName.Substring(index);
                                }
                                File.WriteAllBytes(parentPath + acdbName, acdbBytes);
                                // Only the bare, possibly renamed, name is kept, so the workspace
                                // lists its files relative to its own folder.
                                acdbFileList.Add(acdbName);
                            }
                        }

                        SaveAWspFile(wspPath, acdbFileList);
                        sbMsg.Append("   " + wspPath + "\r\n");
                        foreach (string acdbPath in acdbFileList)
                        {
                            sbMsg.Append("         " + acdbPath + "\r\n");
                        }
                    }
                }
                msg = sbMsg.ToString();
            }
            catch (Exception ex)
            {
                msg = "Failed to save workspace file(s) from the loaded image file. Please check the log file for details.";
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, msg, ex.Message+"\r\n"+ex.StackTrace);
            }
            return msg;
        }


        /// <summary>
        /// Builds the workspace XML: a WorkSpace_Data root with a version attribute, an
        /// ACDBFile_Paths container holding one ACDBFile_Paths child per name in its path
        /// attribute, and an empty GUI_Data element. Any existing file at filePath is deleted and
        /// replaced.
        /// </summary>
        private static void SaveAWspFile(string filePath, List<string> acdbFileList)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement wsElem = xmlDoc.CreateElement("WorkSpace_Data");
            wsElem.SetAttribute("WSVersID", "Badger_3");
            xmlDoc.AppendChild(wsElem);
            XmlElement acdbParentElem = xmlDoc.CreateElement("ACDBFile_Paths");
            wsElem.AppendChild(acdbParentElem);
            XmlElement guiDataElem = xmlDoc.CreateElement("GUI_Data");
            wsElem.AppendChild(guiDataElem);
            foreach (string acdbPath in acdbFileList)
            {
                XmlElement acdbPathElem = xmlDoc.CreateElement("ACDBFile_Paths");
                acdbPathElem.SetAttribute("path", acdbPath);
                acdbParentElem.AppendChild(acdbPathElem);
            }
            if (File.Exists(filePath) == true)
            {
                File.Delete(filePath);
            }
            xmlDoc.Save(filePath);
        }


        /// <summary>
        /// Computes the byte size the image for these workspaces would have: 12 header bytes, plus
        /// 148 per ACDB file, plus every file's length. Each file is read in full just to learn its
        /// length. Two files of 100 and 50 bytes give 12 + 296 + 150 = 458. Returns 0 after logging
        /// if any file cannot be read.
        /// </summary>
        public static int GetImgFileSizeForWspFiles(List<WSPInfo> wspCnfigInfoList)
        {
            string msg = "";
            int header_size = 12; //tag and version of a flavor in the img file
            try
            {
                List<ImgFileEntry> imgEntryList = new List<ImgFileEntry>();
                foreach (WSPInfo wspInfo in wspCnfigInfoList)
                {
                    foreach (string acdbPath in wspInfo.AcdbFilePaths)
                    {
                        // The stored name is the part after the last backslash; a path with no
                        // backslash is used whole.
                        string acdbName = acdbPath.Substring(acdbPath.LastIndexOf("\\") + 1);
                        byte[] acdbNameByte = ConverterUtils.ConvertStringToBytes(acdbName);
                        FileStream fs = File.OpenRead(acdbPath);
                        byte[] acdbByte = new byte[fs.Length];
                        fs.Read(acdbByte, 0, acdbByte.Length);
                        fs.Close();
                        ImgFileEntry imgEntry = new ImgFileEntry();
                        imgEntry.FileNameLen = acdbNameByte.Length;
                        imgEntry.FileNameBytes = acdbNameByte;
                        imgEntry.FileSize = acdbByte.Length;
                        imgEntry.GroupID = wspInfo.Group_ID;
                        imgEntry.FlavorID = wspInfo.Flavor_ID;
                        imgEntry.AcdbData = acdbByte;
                        imgEntryList.Add(imgEntry);
                        //calculate the file size of the img file
                        header_size += imgEntry.StructSize;
                    }
                }

                // Second pass, because offsets can only be assigned once the size of the whole
                // table is known. These entries are local and are discarded, so only the total is
                // returned.
                foreach (ImgFileEntry imgEntry in imgEntryList)
                {
                    imgEntry.Offset = header_size;
                    header_size += imgEntry.AcdbData.Length;
                }
                return header_size;
            }
            catch (Exception ex)
            {
                msg = "Failed to get image file size from loaded workspace file(s). Please check log files for details.";
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, msg, ex.Message + "\r\n" + ex.StackTrace);
            }
            return 0;
        }


        /// <summary>
        /// Writes the image for the given workspaces: header, table, then data in table order,
        /// followed by zero bytes up to fileSizeInBytes when that exceeds the computed size.
        /// Passing the result of GetImgFileSizeForWspFiles gives no padding, and a smaller value
        /// never truncates. Returns a success listing, or logs the error and returns a failure
        /// text.
        /// </summary>
        public static string SaveAnImgFileForWspFiles(string imgFilePath, int fileSizeInBytes, List<WSPInfo> wspCnfigInfoList)
        {
            string msg = "";
            try
            {
                StringBuilder sbMsg = new StringBuilder();
                sbMsg.Append("Following workspace file(s) has been converted to image file \"" + imgFilePath + "\" successfully.\r\n");
                ImageFile imgFile = new ImageFile(imgFilePath);
                // Fixed tag and version 1.0, written into every image this method creates.
                imgFile.Acdb_Tag = 0xACDBACDB;
                imgFile.Major = 1;
                imgFile.Minor = 0;
                int header_size = 12;  //tag and version of a flavor in the img file
                foreach (WSPInfo wspInfo in wspCnfigInfoList)
                {
                    sbMsg.Append("   " + wspInfo.WspPath + "\r\n");
                    int fileCnt = wspInfo.AcdbFilePaths.Count;
                    // The count spans all workspaces, so a single table holds every flavor's
                    // files; ParseImageFile relies on this count to know how many records to read.
                    imgFile.NumOfFiles += fileCnt;
                    foreach (string acdbPath in wspInfo.AcdbFilePaths)
                    {
                        string acdbName = acdbPath.Substring(acdbPath.LastIndexOf("\\") + 1);
                        byte[] acdbNameByte = ConverterUtils.ConvertStringToBytes(acdbName);
                        FileStream fs = File.OpenRead(acdbPath);
                        byte[] acdbByte = new byte[fs.Length];
                        fs.Read(acdbByte, 0, acdbByte.Length);
                        fs.Close();

                        ImgFileEntry imgEntry = new ImgFileEntry();
                        imgEntry.FileNameLen = acdbNameByte.Length;
                        imgEntry.FileNameBytes = acdbNameByte;
                        imgEntry.FileSize = acdbByte.Length;
                        imgEntry.GroupID = wspInfo.Group_ID;
                        imgEntry.FlavorID = wspInfo.Flavor_ID;
                        imgEntry.AcdbData = acdbByte;
                        imgFile.ImgEntryList.Add(imgEntry);
                        //calculate the file size of the img file
                        header_size += imgEntry.StructSize;
                        sbMsg.Append("         " + acdbName + "\r\n");
                    }
                }

                // FileMode.Create truncates any existing image at this path.
                using (FileStream fs = File.Open(imgFilePath, FileMode.Create))
                {
                    using (BinaryWriter bw = new BinaryWriter(fs))
                    {
                        bw.Write(imgFile.Acdb_Tag);
                        bw.Write(imgFile.Major);
                        bw.Write(imgFile.Minor);
                        bw.Write(imgFile.NumOfFiles);
                        foreach (ImgFileEntry entry in imgFile.ImgEntryList)
                        {
                            // header_size already counts the whole table, so each entry's offset
                            // is where its data will land. Adding the entry's length moves to the
                            // next offset and leaves the total unpadded size after the loop.
                            entry.Offset = header_size;
                            bw.Write(entry.FileNameLen);
                            bw.Write(entry.FileNameBytes);
                            // Zero fill brings the name field to 128 bytes so every record is 148
                            // bytes.
                            byte[] fillZero = new byte[FILENAME_MAX_LEN - entry.FileNameLen];
                            bw.Write(fillZero);
                            bw.Write(entry.Offset);
                            bw.Write(entry.FileSize);
                            bw.Write(entry.GroupID);
                            bw.Write(entry.FlavorID);
                            header_size += entry.AcdbData.Length;
                        }
                        foreach (ImgFileEntry entry in imgFile.ImgEntryList)
                        {
                            bw.Write(entry.AcdbData);
                        }
                        // Zero padding up to the requested size; for example, a computed size of
                        // 458 with 512 requested adds 54 zero bytes.
                        if (header_size < fileSizeInBytes)
                        {
                            int cnt = fileSizeInBytes - header_size;
                            List<byte> extraList = new List<byte>();
                            for (int i = 0; i < cnt; i++)
                            {
                                extraList.Add(0);
                            }
                            bw.Write(extraList.ToArray());
                        }
                        bw.Close();
                        fs.Close();

                        msg = sbMsg.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                msg = "Failed to save the image file from loaded workspace file(s). Please check log files for details.";
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, msg, ex.Message + "\r\n" + ex.StackTrace);
            }
            return msg;

        }



    }


    /// <summary>
    /// In-memory form of an image: the header fields plus the records in file order. NumOfFiles is
    /// set separately from ImgEntryList, and it is the value ParseImageFile reads back.
    /// </summary>
    public class ImageFile
    {
        private string m_filePath;

        public string FilePath
        {
            get { return m_filePath; }
        }

        public uint Acdb_Tag;
        public ushort Major;
        public ushort Minor;
        public int NumOfFiles;
        public List<ImgFileEntry> ImgEntryList;

        public ImageFile(string filePath)
        {
            m_filePath = filePath;
            this.ImgEntryList = new List<ImgFileEntry>();
        }
    }


    /// <summary>
    /// One table record together with its data. FileNameLen is the byte count of FileNameBytes, and
    /// Offset is the absolute position of the data in the image.
    /// </summary>
    public class ImgFileEntry
    {
        public int FileNameLen;
        public byte[] FileNameBytes;
        public int Offset;
        public int FileSize;
        public uint GroupID;
        public uint FlavorID;
        public byte[] AcdbData;

        public ImgFileEntry()
        {
        }

        /// <summary>
        /// Size of one record on disk: 4 bytes for the name length, 128 for the name field, and 4
        /// each for offset, size, group and flavor.
        /// </summary>
        public int StructSize
        {
            get { return 148; }
        }
    }

}
