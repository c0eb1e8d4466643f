/*
 * Packs several data files into one fixed-size image and unpacks them again.
 * ParseAndInitializeHeaders reads the entry count and the 140-byte entries into _acdbFileInfos,
 * then copies each entry's data block into its own file under the temp folder. GetACDBFilePaths
 * hands out those temp paths. SaveCompleteImageFile later rewrites the image from the same
 * entries, recomputing each offset and length from the current temp files and padding the result
 * with zeros to exactly 28672 bytes. The entry array is state shared by these methods, so saving
 * and asking for paths need it filled first, and Dispose deletes the temp files it names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ImageFileManagerNS {
    /// <summary>
    /// Image layout, in order: the header from GetACDBImageFileHeaderBytes, one 140-byte entry per
    /// file, every file's data back to back, then zeros up to FILE_SIZE_IN_BYTES.
    /// </summary>
    class WHSACDBImageFileManager : IACDBImageFileManager, IDisposable {

        //Each file entry is formatted as
        
        // (File 1)

        // |----------- 4 bytes ------------|
        // |       File-1 Name length      |
        // |                               |

        // |-------------- 128 bytes ----------------|
        // |   File-1 Name                           |

        // |--------------- 4 bytes -------|
        // |    File-1 Data offset         |
        // |                               |

        // |--------------- 4 bytes -------|
        // |    File-1 Data length         |



        private const int FILE_SIZE_IN_BYTES = 28672;

        /// <summary>
        /// Fixed width of the name field in bytes; names are stored as UTF-16, so it holds at most
        /// 64 characters.
        /// </summary>
        private const int ACDB_FILE_NAME_LENGTH = 128;

        /// <summary>
        /// Size of one entry: 128 + 4 + 4 + 4 = 140 bytes; SaveCompleteImageFile uses it to place
        /// the data area right after the last entry.
        /// </summary>
        private readonly int FILE_INFO_HEADER_BYTES_LENGTH =  ACDB_FILE_NAME_LENGTH + sizeof(int) + sizeof(int) + sizeof(int);

        

        /// <summary>
        /// Largest block moved per read or write when copying data, and also the size of each zero
        /// block used for padding.
        /// </summary>
        private const int COPY_CHUNK_MAX_LENGTH = 8192;

        private string _imageFilePath;

        /// <summary>
        /// Written into the image header by GetACDBImageFileHeaderBytes; parsing never reads them
        /// back from an image.
        /// </summary>
        private ushort _majorRevision, _minorRevision;

        /// <summary>
        /// Stays null until ParseAndInitializeHeaders reads a non-zero entry count;
        /// SaveCompleteImageFile overwrites each entry's offset and length in place.
        /// </summary>
        private ACDBFileInfo[] _acdbFileInfos = null; 
        
        public string ImageFilePath
        {
            get
            {
                return _imageFilePath;
            }
        }

        /// <summary>
        /// Only changes where later save and parse calls read and write; entries already loaded are
        /// kept.
        /// </summary>
        public void SetImageFilePath(string imageFilePath)
        {
            _imageFilePath = imageFilePath;
        }

        /// <summary>
        /// No entries are loaded here; ParseAndInitializeHeaders must run before saving or asking
        /// for paths.
        /// </summary>
        public WHSACDBImageFileManager(string imageFilePath, ushort majorRevision, ushort minorRevision)
        {
            _imageFilePath = imageFilePath;
            _majorRevision = majorRevision;
            _minorRevision = minorRevision;
        }

        
        /// <summary>
        /// Builds the image in one pass: header, then all entries, then all data blocks, then zero
        /// padding. Lengths are taken from the temp files at save time, so their current content is
        /// what gets written.
        /// </summary>
        public QSMResult SaveCompleteImageFile()
        {
            // Checks the total size before the existing image is touched.
            long totalSize = GetACDBImageFileHeaderBytes().Count + (long)_acdbFileInfos.Length * FILE_INFO_HEADER_BYTES_LENGTH;
            foreach (ACDBFileInfo acdbFileInfo in _acdbFileInfos)
            {
                totalSize += new FileInfo(acdbFileInfo.TempFilePath).Length;
            }
            // The limit is exclusive: a total of exactly 28672 bytes is rejected too, even though
            // it would need no padding.
            if (totalSize >= FILE_SIZE_IN_BYTES)
            {
                return new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_UNKNOWN, "Generate Image File is larger than the maximum permissible Image File Size = " + FILE_SIZE_IN_BYTES.ToString() + " Bytes");
            }

            //Set Readonly to false for ImageFile, if created prior
            bool isImageFileReadOnly = false;
            // Opening a read-only file for writing fails, so the flag is cleared here and set
            // again before the success return.
            FileInfo imageFile = new FileInfo(_imageFilePath);
            if (imageFile.Exists && imageFile.IsReadOnly)
            {
                imageFile.IsReadOnly = false;
                isImageFileReadOnly = true;
            }

            // FileMode.Create truncates an existing image, so from here on its old content is
            // gone.
            using (BinaryWriter binaryWriter = new BinaryWriter(System.IO.File.Open(_imageFilePath, FileMode.Create)))
            {

                int currentSize = 0;
                //First write the Metadata Header
                byte[] imageFileHeaderBytes = GetACDBImageFileHeaderBytes().ToArray();
                binaryWriter.Write(imageFileHeaderBytes);
                currentSize +=imageFileHeaderBytes.Length;
                //Each File entry is of 140 bytes
                int currentDataOffset = currentSize + (_acdbFileInfos.Length * FILE_INFO_HEADER_BYTES_LENGTH);

                // First pass writes every entry; data starts right after the last one. Example:
                // with a header of H bytes and two files of 1000 and 500 bytes, the offsets come
                // out as H + 280 and H + 1280.
                for (int fileIdx = 0; fileIdx < _acdbFileInfos.Length; fileIdx++)
                {
                    _acdbFileInfos[fileIdx].SetACDBDataFileOffset(currentDataOffset);

                    FileStream tempFileStream = System.IO.File.OpenRead(_acdbFileInfos[fileIdx].TempFilePath);
                    // The Int32 cast limits each block to int range; the size check above keeps
                    // every block well below that.
                    _acdbFileInfos[fileIdx].SetACDBDataFileLength((Int32)tempFileStream.Length);
                    tempFileStream.Close();
                    binaryWriter.Write(GetFileInformationBytes(_acdbFileInfos[fileIdx]).ToArray());
                    currentSize += FILE_INFO_HEADER_BYTES_LENGTH;
                    currentDataOffset = currentDataOffset + _acdbFileInfos[fileIdx].ACDBDataFileLength;
                }

                // Second pass appends the data blocks in entry order, which matches the offsets
                // computed in the first pass.
                for (int fileIdx = 0; fileIdx < _acdbFileInfos.Length; fileIdx++)
                {
                    using (BinaryReader br = new BinaryReader(File.Open(_acdbFileInfos[fileIdx].TempFilePath, FileMode.Open)))
                    {
                        int remainingBytesToCopy = _acdbFileInfos[fileIdx].ACDBDataFileLength;
                        // Copies whole 8192-byte chunks while more than one chunk remains, and the
                        // last ReadBytes takes the rest. A 20000-byte file goes as 8192, 8192,
                        // 3616.
                        while (remainingBytesToCopy > COPY_CHUNK_MAX_LENGTH)
                        {
                            binaryWriter.Write(br.ReadBytes(COPY_CHUNK_MAX_LENGTH));
                            remainingBytesToCopy -= COPY_CHUNK_MAX_LENGTH;
                        }
                        binaryWriter.Write(br.ReadBytes(remainingBytesToCopy));
                        currentSize += _acdbFileInfos[fileIdx].ACDBDataFileLength;
                    }
                }

                // Only a temp file that grew after the check above reaches this return, which
                // leaves a partly written, oversized file.
                if (currentSize >= FILE_SIZE_IN_BYTES)
                {
                    if (isImageFileReadOnly && !imageFile.IsReadOnly)
                    {
                        imageFile.IsReadOnly = true;
                    }
                    return new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_UNKNOWN, "Generate Image File is larger than the maximum permissible Image File Size = " + FILE_SIZE_IN_BYTES.ToString() + " Bytes");
                }

                // Pads with zeros to exactly FILE_SIZE_IN_BYTES. 20480 is 28672 minus one 8192
                // chunk, so a full chunk never overshoots; from 5000 bytes it writes 8192, 8192,
                // then 7288.
                while (currentSize < FILE_SIZE_IN_BYTES)
                {
                    if (currentSize <= 20480)
                    {
                        binaryWriter.Write(new byte[COPY_CHUNK_MAX_LENGTH]);
                        currentSize = currentSize + COPY_CHUNK_MAX_LENGTH;
                    }
                    else if (currentSize <= FILE_SIZE_IN_BYTES)
                    {
                        binaryWriter.Write(new byte[FILE_SIZE_IN_BYTES - currentSize]);
                        currentSize = FILE_SIZE_IN_BYTES;
                    }
                }

                //Restore Readonly to true for ImageFile, if created prior
                if (isImageFileReadOnly && !imageFile.IsReadOnly)
                {
                    imageFile.IsReadOnly = true;
                }
                // Returned inside the using block, so the writer is flushed and closed on the way
                // out.
                return new QSMResult(QSMResult.QSM_RESULT_TYPE.INFO, QSM_RESULT.SUCCESS, "");
            }
        }

        /// <summary>
        /// Reads the image in two passes: first the count and every entry, then each data block
        /// into its temp file. Any exception is logged and turned into an error result instead of
        /// propagating.
        /// </summary>
        public QSMResult ParseAndInitializeHeaders()
        {
            try
            {
                using (BinaryReader binaryReaderSingle = new BinaryReader(File.OpenRead(_imageFilePath)))
                {
                    // Skips the bytes before the entry count, so the count must sit at offset 12;
                    // nothing in the skipped bytes is checked.
                    binaryReaderSingle.ReadBytes(12);

                    // A count of 0 leaves _acdbFileInfos unassigned.
                    UInt32 numVersions = binaryReaderSingle.ReadUInt32();
                    if (numVersions > 0)
                    {
                        _acdbFileInfos = new ACDBFileInfo[numVersions];
                        string tempFolder = ResourcesLibrary.TempFileManager.GetTempFolderPath();
                        if (Directory.Exists(tempFolder))
                        {
                            Directory.Delete(tempFolder);
                        }
                        // Makes sure the folder exists before temp files are created in it.
                        Directory.CreateDirectory(tempFolder);
                        for (int i = 0; i < numVersions; i++)
                        {
                            int nameLength = binaryReaderSingle.ReadInt32();
                            // nameLength counts bytes, not characters, and may be at most 128. The
                            // whole 128-byte field is always read, so the reader stays aligned on
                            // the next entry.
                            if (nameLength > ACDB_FILE_NAME_LENGTH)
                            {
                                return new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_UNKNOWN, "FileName larger than permissible");
                            }
                            // Decodes only the first nameLength bytes as UTF-16; the rest of the
                            // field is padding.
                            string filename = Encoding.Unicode.GetString(binaryReaderSingle.ReadBytes(ACDB_FILE_NAME_LENGTH), 0, nameLength);

                            int startOffset = binaryReaderSingle.ReadInt32();
                            int length = binaryReaderSingle.ReadInt32();
                            // The stored name becomes the temp file name. A name with folder parts
                            // or a rooted path that resolves outside tempFolder is rejected by the
                            // check below.
                            string tempFilePath = Path.Combine(tempFolder, filename);
                            if (!IsPathInsideFolder(tempFolder, tempFilePath))
                            {
                                return new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_UNKNOWN, "FileName is not a valid file name");
                            }
                            // Offset and length are kept as read from the entry; the next pass
                            // uses them to seek and copy.
                            _acdbFileInfos[i] = new ACDBFileInfo(filename, tempFilePath, startOffset, length);

                        }
                    }
                }

                for (int fileIdx = 0; fileIdx < _acdbFileInfos.Length; fileIdx++)
                {
                    // Each temp file is created or truncated, and the image is reopened for each
                    // entry, so every copy starts with a fresh Seek to its stored offset.
                    using (BinaryWriter binaryWriter = new BinaryWriter(System.IO.File.Open(_acdbFileInfos[fileIdx].TempFilePath, FileMode.Create)))
                    {
                        using (BinaryReader br = new BinaryReader(File.OpenRead(_imageFilePath)))
                        {
                            br.BaseStream.Seek(_acdbFileInfos[fileIdx].ACDBDataFileOffset, SeekOrigin.Begin);
                            int remainingBytesToCopy = _acdbFileInfos[fileIdx].ACDBDataFileLength;
                            while (remainingBytesToCopy > COPY_CHUNK_MAX_LENGTH)
                            {
                                binaryWriter.Write(br.ReadBytes(COPY_CHUNK_MAX_LENGTH));
                                remainingBytesToCopy -= COPY_CHUNK_MAX_LENGTH;
                            }
                            // If the image ends early, ReadBytes returns fewer bytes, and the temp
                            // file comes out shorter than the stored length.
                            binaryWriter.Write(br.ReadBytes(remainingBytesToCopy));
                        }
                    }
                }

                QSMResult result = new QSMResult();
                result.LogSuccess();
                return result;
            }
            catch(Exception exp)
            {
                QSMResult.LogException(exp.Message, exp.StackTrace, QSM_RESULT.ERROR_UNKNOWN);
                return new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_UNKNOWN, "Encountered Exception = " + exp.Message);
            }
        }

        /// <summary>
        /// Returns a new list in entry order, so changing it doesn't affect the entries.
        /// </summary>
        public IList<string> GetACDBFilePaths()
        {
            return new List<string>((from item in _acdbFileInfos
                                     select item.TempFilePath));
        }

        /// <summary>
        /// Deletes only the temp files, not the temp folder. It does nothing if _acdbFileInfos was
        /// never assigned.
        /// </summary>
        public void Dispose()
        {
            if (_acdbFileInfos == null)
            {
                return;
            }
            for (int acdbFileIdx = 0; acdbFileIdx < _acdbFileInfos.Length; acdbFileIdx++)
            {
                if (_acdbFileInfos[acdbFileIdx] != null && File.Exists(_acdbFileInfos[acdbFileIdx].TempFilePath))
                {
                    File.Delete(_acdbFileInfos[acdbFileIdx].TempFilePath);
                }
            }
        }

        /// <summary>
        /// Resolves both paths to full form and tests the prefix. The added trailing separator
        /// keeps a sibling such as C:\tmp2 from matching C:\tmp. An empty folder means the current
        /// directory, and case is ignored.
        /// </summary>
        private static bool IsPathInsideFolder(string folder, string path)
        {
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Field order: the header constant, then major and minor revision at two bytes each, then
        /// the entry count as a 4-byte int. The parser reads back only the count.
        /// </summary>
        private List<byte> GetACDBImageFileHeaderBytes()
        {
            List<byte> acdbImageFileHeaderBytes = new List<byte>();
            acdbImageFileHeaderBytes.AddRange(BitConverter.GetBytes(ACDBImageFileManagerFactory.ACDBIMAGE_HEADER));
            acdbImageFileHeaderBytes.AddRange(BitConverter.GetBytes(_majorRevision));
            acdbImageFileHeaderBytes.AddRange(BitConverter.GetBytes(_minorRevision));
            acdbImageFileHeaderBytes.AddRange(BitConverter.GetBytes(_acdbFileInfos.Length));

            return acdbImageFileHeaderBytes;
        }

        /// <summary>
        /// Writes one entry as: name length in bytes, name padded to 128 bytes, offset, length. A
        /// name must be at most 64 characters, since each takes two bytes; a longer one makes the
        /// padding size negative and the array can't be created.
        /// </summary>
        private static List<byte> GetFileInformationBytes(ACDBFileInfo acdbFileInfo)
        {
            List<byte> fileInformationBytes = new List<byte>();

            //File Name etry
            fileInformationBytes.AddRange(BitConverter.GetBytes(acdbFileInfo.DisplayFileName.Length * 2));
            fileInformationBytes.AddRange(Encoding.Unicode.GetBytes(acdbFileInfo.DisplayFileName));
            fileInformationBytes.AddRange(new byte[ACDB_FILE_NAME_LENGTH - acdbFileInfo.DisplayFileName.Length * 2]);
            fileInformationBytes.AddRange(BitConverter.GetBytes(acdbFileInfo.ACDBDataFileOffset));
            fileInformationBytes.AddRange(BitConverter.GetBytes(acdbFileInfo.ACDBDataFileLength));
            return fileInformationBytes;
        }

    }

    /// <summary>
    /// One packed file: its stored name, the temp file holding its data, and where that data sits
    /// in the image. Offset and length come from the image when it is parsed and are reset by
    /// SaveCompleteImageFile when it repacks.
    /// </summary>
    class ACDBFileInfo
    {
        private string _fileName;
        private string _tempFilePath;
        private Int32 _acdbDataFileOffset;
        private Int32 _acdbDataFileLength;
        public string DisplayFileName
        {
            get
            {
                return _fileName;
            }
        }

        public string TempFilePath
        {
            get { return _tempFilePath; }
        }

        public Int32 ACDBDataFileOffset
        {
            get { return _acdbDataFileOffset; }
        }

        public void SetACDBDataFileOffset(Int32 acdbDataFileOffset)
        {
            _acdbDataFileOffset = acdbDataFileOffset;
        }


        public Int32 ACDBDataFileLength
        {
            get { return _acdbDataFileLength; }
        }

        public void SetACDBDataFileLength(Int32 acdbDataFileLength)
        {
            _acdbDataFileLength = acdbDataFileLength;
        }

        

        public ACDBFileInfo(string fileName, string tempFilePath, Int32 acdbDataFileOffset,Int32 acdbDataFileLength)
        {

            _fileName = fileName;
            _tempFilePath = tempFilePath;
            _acdbDataFileOffset = acdbDataFileOffset;
            _acdbDataFileLength = acdbDataFileLength;
        }



    }
}
