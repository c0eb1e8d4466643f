/*
 * Reads an ACDB V3 calibration file into a temporary working copy, serves its chunks to the
 * session manager, and writes a new file from chunk data that callers assemble. CreateInstance
 * runs Open, which checks the header and every chunk header, inflates the data when needed and
 * gives each non-empty chunk a read-only view; the Init methods and the table mapping profiles
 * read through those views. The Save methods write nothing to disk: they fill chunk-id
 * dictionaries with bytes or temporary file paths, which ResetPropertiesOffsets and ResetCdotData
 * can rewrite before SaveFile merges them with the file's own chunks. m_accessorMap decides which
 * chunks can be read, and m_chunkOrder decides the order SaveFile writes them in. Dispose releases
 * the views and the mapping and deletes the working copy, so later reads find no chunks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.IO.MemoryMappedFiles;
using System.Text;

using ResourcesLibrary;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.ACDBV3FileNS
{
    /// <summary>
    /// ACDB V3 file: a FileHeader followed by a sequence of chunks, each an 8-byte chunk id, a
    /// 4-byte data length and the data. When the header's IsCompressed is set, the chunk sequence
    /// is stored deflated and UncompressedLen gives its inflated length.
    /// The chunks are read into a private working copy and mapped from there, so the table
    /// mapping profiles read them through memory mapped view accessors and the original file can
    /// be overwritten by a save while it is open.
    /// </summary>
    internal class ACDBV3File : IDisposable
    {
        #region Constants

        /// <summary>
        /// File format version written into and accepted from the header.
        /// </summary>
        internal const uint FILE_VERSION_MAJOR = 0x02;
        /// <summary>
        /// Open refuses any major version other than FILE_VERSION_MAJOR but accepts any minor
        /// version, and SaveFile writes these two constants whatever version the loaded file had.
        /// </summary>
        internal const uint FILE_VERSION_MINOR = 0x00;

        /// <summary>
        /// Size of FileHeader on disk: 8-byte file id and six 4-byte fields.
        /// </summary>
        internal const int HEADER_SIZE = 8 + (6 * 4);

        /// <summary>
        /// Size of a chunk header on disk: 8-byte chunk id and 4-byte length.
        /// </summary>
        internal const int CHUNK_HEADER_SIZE = 8 + 4;

        #endregion Constants

        #region Private Attributes

        /// <summary>
        /// Filled field by field in Open; SaveFile reuses only its FileType and writes fresh
        /// version, compression and length fields.
        /// </summary>
        private FileHeader m_header;
        /// <summary>
        /// UNKNOWN when the caller passed UNKNOWN and the header's type tag matched none of the
        /// known file types.
        /// </summary>
        private FILE_CATEGORY m_fileCategory;
        /// <summary>
        /// Open reads this path once and then closes it; after that it only appears in log
        /// messages.
        /// </summary>
        private string m_filePath;
        /// <summary>
        /// Temporary file holding the chunk sequence in uncompressed form. It is null when the file
        /// had no chunk data, and Dispose deletes it.
        /// </summary>
        private string m_workingCopyPath;
        /// <summary>
        /// Read-only mapping of the working copy that every chunk view is created from. It is null
        /// when there is no working copy; there are then no chunks, so no view is ever asked of it.
        /// </summary>
        private MemoryMappedFile m_mappedFile;

        /// <summary>
        /// Chunk id to the view over its data, for every chunk of the file and every chunk added
        /// since. An empty chunk has no view and a length of 0.
        /// </summary>
        private Dictionary<ulong, AccessorInfo> m_accessorMap;

        /// <summary>
        /// Chunk ids in file order; added chunks go at the end.
        /// </summary>
        private List<ulong> m_chunkOrder;

        /// <summary>
        /// Chunk layout profiles per table id, created on first use.
        /// </summary>
        private Dictionary<uint, ACDBTableChunkMappingDef> m_tableProfiles;

        /// <summary>
        /// Property chunks this file writes, with the number of 4-byte words in one entry; the
        /// data pool offset is the last word of an entry.
        /// </summary>
        private static readonly Dictionary<ulong, int> PropertyChunkEntryWords = new Dictionary<ulong, int>()
        {
            { ACDBChunkIds.DEVPROPLUTCHUNKID, 3 },
            { ACDBChunkIds.GLOBALPROPLUTCHUNKID, 2 },
            { ACDBChunkIds.CODECPROPLUTCHUNKID, 3 },
            { ACDBChunkIds.WDSPDEVPROPLUTCHUNKID, 3 },
            { ACDBChunkIds.WDSPGLBPRPTLUTCHUNKID, 2 },
        };

        #endregion Private Attributes

        #region Public Attributes

        /// <summary>
        /// Header values as Open read them; saving does not update them.
        /// </summary>
        public FileHeader Header
        {
            get { return m_header; }
        }

        #endregion Public Attributes

        #region Construction

        /// <summary>
        /// Private, so every instance is built by CreateInstance and has gone through Open before
        /// any other member is called.
        /// </summary>
        private ACDBV3File(string filePath)
        {
            m_filePath = filePath;
            m_accessorMap = new Dictionary<ulong, AccessorInfo>();
            m_chunkOrder = new List<ulong>();
            m_tableProfiles = new Dictionary<uint, ACDBTableChunkMappingDef>();
        }

        /// <summary>
        /// Opens the ACDB file at the given path. Returns null, with the reason in result, when
        /// the file can't be read or is not an ACDB V3 file.
        /// </summary>
        /// <param name="filePath">The ACDB file path.</param>
        /// <param name="result">SUCCESS, or the reason the file was refused.</param>
        /// <param name="fileCategory">UNKNOWN takes the category from the header's type tag;
        /// any other value is used as given.</param>
        public static ACDBV3File CreateInstance(string filePath, ref QSM_RESULT result, FILE_CATEGORY fileCategory = FILE_CATEGORY.UNKNOWN)
        {
            ACDBV3File v3File = new ACDBV3File(filePath);
            // An exception thrown inside Open, for example an I/O error or a failed mapping, is
            // logged and reported as ERROR_INVALID_FILE_FORMAT rather than passed to the caller.
            try
            {
                result = v3File.Open(fileCategory);
            }
            catch (Exception e)
            {
                QSMResult.LogException("Exception opening ACDB file: " + filePath + "\r\n" + e.Message, e.StackTrace, QSM_RESULT.ERROR_INVALID_FILE_FORMAT);
                result = QSM_RESULT.ERROR_INVALID_FILE_FORMAT;
            }

            if (QSM_RESULT.SUCCESS != result)
            {
                // Dispose also runs when Open failed after the working copy and mapping were
                // created, so neither outlives a refused file. The caller gets null and finds the
                // reason in result.
                v3File.Dispose();
                return null;
            }
            return v3File;
        }

        private QSM_RESULT Open(FILE_CATEGORY fileCategory)
        {
            // A missing file is reported as a path error before any stream is opened.
            if (!File.Exists(m_filePath))
            {
                QSMResult.LogError("ACDB file does not exist: " + m_filePath, QSM_RESULT.ERROR_INVALID_FILE_PATH);
                return QSM_RESULT.ERROR_INVALID_FILE_PATH;
            }

            byte[] chunkBytes;
            // FileShare.ReadWrite lets other handles keep the file open for writing while it is
            // read. The whole content is read here and the stream closes at the end of this block,
            // so nothing holds the original file afterwards.
            using (FileStream stream = new FileStream(m_filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (BinaryReader reader = new BinaryReader(stream))
            {
                // Checked before the header is read, so the reads below can't run past the end. A
                // file of exactly 32 bytes passes and carries no chunk data.
                if (stream.Length < HEADER_SIZE)
                {
                    QSMResult.LogError("File is too short for an ACDB header: " + m_filePath, QSM_RESULT.ERROR_INVALID_FILE_FORMAT);
                    return QSM_RESULT.ERROR_INVALID_FILE_FORMAT;
                }

                // The fields are read in the same on-disk order that SaveFile writes them;
                // BinaryReader reads each of them little-endian.
                m_header.FileId = reader.ReadUInt64();
                m_header.FileVerMaj = reader.ReadUInt32();
                m_header.FileVerMin = reader.ReadUInt32();
                m_header.FileType = reader.ReadUInt32();
                m_header.IsCompressed = reader.ReadUInt32();
                m_header.UncompressedLen = reader.ReadUInt32();
                m_header.DataLen = reader.ReadUInt32();

                if (m_header.FileId != ACDBChunkIds.FILEID)
                {
                    QSMResult.LogError("Not an ACDB file (file id " + ACDBChunkIds.ConvertChunkIDtoString(m_header.FileId) + "): " + m_filePath, QSM_RESULT.ERROR_INVALID_FILE_FORMAT);
                    return QSM_RESULT.ERROR_INVALID_FILE_FORMAT;
                }
                if (m_header.FileVerMaj != FILE_VERSION_MAJOR)
                {
                    QSMResult.LogError("Unsupported ACDB file version " + m_header.FileVerMaj + "." + m_header.FileVerMin + ": " + m_filePath, QSM_RESULT.ERROR_INVALID_FILE_FORMAT);
                    return QSM_RESULT.ERROR_INVALID_FILE_FORMAT;
                }
                // DataLen has to equal the bytes after the header exactly. A 132-byte file needs a
                // DataLen of 100, and both trailing bytes and a short file are refused.
                if (m_header.DataLen != stream.Length - HEADER_SIZE)
                {
                    QSMResult.LogError("ACDB data length does not match the file size: " + m_filePath, QSM_RESULT.ERROR_LENGTH_MISMATCH);
                    return QSM_RESULT.ERROR_LENGTH_MISMATCH;
                }

                byte[] data = reader.ReadBytes((int)m_header.DataLen);
                // The header flag alone selects how the data is read. Any value other than the two
                // known ones is refused below.
                if (m_header.IsCompressed == (uint)COMPRESSIONVALUE.COMPRESSED)
                {
                    // The buffer is sized from UncompressedLen, so that field decides how many
                    // inflated bytes are taken; the read loop stops once the buffer is full.
                    chunkBytes = new byte[m_header.UncompressedLen];
                    using (DeflateStream inflater = new DeflateStream(new MemoryStream(data), CompressionMode.Decompress))
                    {
                        int read = 0;
                        int n;
                        // DeflateStream.Read may return fewer bytes than asked for, so the loop
                        // keeps reading until the buffer is full or the stream returns 0.
                        while (read < chunkBytes.Length && (n = inflater.Read(chunkBytes, read, chunkBytes.Length - read)) > 0)
                        {
                            read += n;
                        }
                        if (read != chunkBytes.Length)
                        {
                            QSMResult.LogError("Compressed ACDB data is shorter than its uncompressed length: " + m_filePath, QSM_RESULT.ERROR_LENGTH_MISMATCH);
                            return QSM_RESULT.ERROR_LENGTH_MISMATCH;
                        }
                    }
                }
                else if (m_header.IsCompressed == (uint)COMPRESSIONVALUE.UNCOMPRESSED)
                {
                    // For uncompressed data both lengths describe the same bytes, so they have to
                    // agree. SaveFile writes them equal.
                    if (m_header.UncompressedLen != m_header.DataLen)
                    {
                        QSMResult.LogError("Uncompressed ACDB file with differing lengths: " + m_filePath, QSM_RESULT.ERROR_LENGTH_MISMATCH);
                        return QSM_RESULT.ERROR_LENGTH_MISMATCH;
                    }
                    chunkBytes = data;
                }
                else
                {
                    QSMResult.LogError("Unknown compression flag " + m_header.IsCompressed + ": " + m_filePath, QSM_RESULT.ERROR_INVALID_FILE_FORMAT);
                    return QSM_RESULT.ERROR_INVALID_FILE_FORMAT;
                }
            }

            // A category passed by the caller takes precedence over the header's type tag. An
            // unrecognised tag gives UNKNOWN without refusing the file.
            m_fileCategory = (fileCategory == FILE_CATEGORY.UNKNOWN) ? GetCategoryFromFileType(m_header.FileType) : fileCategory;

            // Chunk headers are checked before anything is mapped.
            List<KeyValuePair<ulong, KeyValuePair<long, uint>>> chunkList = new List<KeyValuePair<ulong, KeyValuePair<long, uint>>>();
            // pos walks the sequence of 12-byte chunk headers and their data. For example, 30
            // bytes holding one 18-byte chunk put its header at 0 and its data at 12, and pos ends
            // at 30, which stops the loop.
            long pos = 0;
            while (pos < chunkBytes.Length)
            {
                // A leftover of 1 to 11 bytes can't hold a chunk header, so it is refused rather
                // than ignored.
                if (pos + CHUNK_HEADER_SIZE > chunkBytes.Length)
                {
                    QSMResult.LogError("Truncated chunk header in: " + m_filePath, QSM_RESULT.ERROR_LENGTH_MISMATCH);
                    return QSM_RESULT.ERROR_LENGTH_MISMATCH;
                }
                ulong chunkId = BitConverter.ToUInt64(chunkBytes, (int)pos);
                uint chunkLen = BitConverter.ToUInt32(chunkBytes, (int)pos + 8);
                pos += CHUNK_HEADER_SIZE;
                // pos is a long, so adding a chunk length close to the uint maximum can't wrap. A
                // chunk that ends exactly at the end of the buffer passes.
                if (pos + chunkLen > chunkBytes.Length)
                {
                    QSMResult.LogError("Chunk '" + ACDBChunkIds.ConvertChunkIDtoString(chunkId) + "' runs past the end of: " + m_filePath, QSM_RESULT.ERROR_LENGTH_MISMATCH);
                    return QSM_RESULT.ERROR_LENGTH_MISMATCH;
                }
                // Each id gets a placeholder in the map as soon as it is seen, so a second chunk
                // with the same id is caught. The placeholders are replaced with real views in the
                // loop below.
                if (m_accessorMap.ContainsKey(chunkId))
                {
                    QSMResult.LogError("Chunk '" + ACDBChunkIds.ConvertChunkIDtoString(chunkId) + "' found twice in: " + m_filePath, QSM_RESULT.ERROR_CHUNK_ALREADY_PRESENT);
                    return QSM_RESULT.ERROR_INVALID_FILE_CONTENT;
                }
                // Each entry records the chunk id, then the position of its data within the chunk
                // sequence and its length; these become the view's offset and size.
                chunkList.Add(new KeyValuePair<ulong, KeyValuePair<long, uint>>(chunkId, new KeyValuePair<long, uint>(pos, chunkLen)));
                m_accessorMap.Add(chunkId, new AccessorInfo());
                pos += chunkLen;
            }

            // With no chunk data the file has no chunks, so no working copy or mapping is made.
            if (chunkBytes.Length > 0)
            {
                // The working copy holds the bytes already inflated, so the views can map them
                // directly. Mapping this private copy instead of the original leaves the original
                // path free for SaveFile.
                m_workingCopyPath = TempFileManager.GetTempFileName("tmp");
                File.WriteAllBytes(m_workingCopyPath, chunkBytes);
                m_mappedFile = MemoryMappedFile.CreateFromFile(m_workingCopyPath, FileMode.Open, null, 0, MemoryMappedFileAccess.Read);
            }

            foreach (KeyValuePair<ulong, KeyValuePair<long, uint>> chunk in chunkList)
            {
                AccessorInfo accessorInfo = new AccessorInfo();
                accessorInfo.Length = chunk.Value.Value;
                // An empty chunk gets no view, and ReadChunk, Dispose and RemoveTable check for a
                // null view before using it.
                if (accessorInfo.Length > 0)
                {
                    accessorInfo.MemoryMapViewAccessor = m_mappedFile.CreateViewAccessor(chunk.Value.Key, accessorInfo.Length, MemoryMappedFileAccess.Read);
                }
                m_accessorMap[chunk.Key] = accessorInfo;
                // The file's chunk order is kept here, and SaveFile writes the chunks it already
                // had in this order.
                m_chunkOrder.Add(chunk.Key);
            }

            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Maps the header's type tag to a file category, comparing it with each known
        /// ACDBFileTypes value in turn.
        /// </summary>
        private static FILE_CATEGORY GetCategoryFromFileType(uint fileType)
        {
            if (fileType == ACDBFileTypes.AUDIOVOICE) return FILE_CATEGORY.AUDIOVOICE;
            if (fileType == ACDBFileTypes.GLOBAL) return FILE_CATEGORY.GLOBAL;
            if (fileType == ACDBFileTypes.CODEC) return FILE_CATEGORY.CODEC;
            if (fileType == ACDBFileTypes.AMDB) return FILE_CATEGORY.AMDB;
            if (fileType == ACDBFileTypes.WHDB) return FILE_CATEGORY.WHDB;
            return FILE_CATEGORY.UNKNOWN;
        }

        /// <summary>
        /// A second call finds both maps empty and both fields null, so it does nothing more. The
        /// cached table profiles in m_tableProfiles are kept.
        /// </summary>
        public void Dispose()
        {
            foreach (AccessorInfo accessorInfo in m_accessorMap.Values)
            {
                if (accessorInfo.MemoryMapViewAccessor != null)
                {
                    accessorInfo.MemoryMapViewAccessor.Dispose();
                }
            }
            m_accessorMap.Clear();
            m_chunkOrder.Clear();
            if (m_mappedFile != null)
            {
                m_mappedFile.Dispose();
                m_mappedFile = null;
            }
            if (m_workingCopyPath != null)
            {
                // A failed delete is swallowed so that Dispose doesn't throw, and the path is
                // cleared in either case.
                try
                {
                    File.Delete(m_workingCopyPath);
                }
                catch
                {
                    // The working copy sits in the temp folder; a leftover is harmless.
                }
                m_workingCopyPath = null;
            }
        }

        #endregion Construction

        #region Chunk access

        /// <summary>
        /// Returns a copy of the chunk's data, an empty array for an empty chunk, or null when the
        /// file has no such chunk.
        /// </summary>
        private byte[] ReadChunk(ulong chunkId)
        {
            AccessorInfo accessorInfo;
            if (!m_accessorMap.TryGetValue(chunkId, out accessorInfo))
            {
                return null;
            }
            // Each call copies the chunk from its view into a new array, so the result stays valid
            // after Dispose and callers may change it. An empty chunk gives a zero-length array
            // without touching a view.
            byte[] data = new byte[accessorInfo.Length];
            if (accessorInfo.Length > 0)
            {
                accessorInfo.MemoryMapViewAccessor.ReadArray<byte>(0, data, 0, data.Length);
            }
            return data;
        }

        private string ReadStringChunk(ulong chunkId)
        {
            byte[] data = ReadChunk(chunkId);
            if (data == null)
            {
                return null;
            }
            // Strings are stored as ASCII and their trailing NULs are trimmed. This also removes
            // the zero padding that SaveFile adds on a word-aligned save, where a 5-character name
            // is written as 8 bytes.
            return Encoding.ASCII.GetString(data).TrimEnd('\0');
        }

        private static byte[] GetStringBytes(string value)
        {
            // A null string is written as an empty chunk, which reads back as an empty string.
            return Encoding.ASCII.GetBytes(value ?? "");
        }

        /// <summary>
        /// Passed by ref so that the first call on a null dictionary creates it in the caller's
        /// variable. A later call with the same id replaces the earlier bytes.
        /// </summary>
        private static void SetChunk(ref Dictionary<ulong, byte[]> chunkData, ulong chunkId, byte[] data)
        {
            if (chunkData == null)
            {
                chunkData = new Dictionary<ulong, byte[]>();
            }
            chunkData[chunkId] = data;
        }

        private static byte[] GetUIntBytes(List<uint> values)
        {
            // Each value takes 4 bytes in BitConverter's byte order, so {1, 2, 3} gives 12 bytes.
            // ReadEntryChunk and the version readers read them back with BitConverter.
            byte[] data = new byte[values.Count * 4];
            for (int i = 0; i < values.Count; i++)
            {
                Buffer.BlockCopy(BitConverter.GetBytes(values[i]), 0, data, i * 4, 4);
            }
            return data;
        }

        /// <summary>
        /// Reads a chunk of 4-byte entries led by an entry count. Returns null when the chunk is
        /// missing, and an empty array for an empty chunk.
        /// </summary>
        private uint[] ReadEntryChunk(ulong chunkId, int entryWords, out QSM_RESULT result)
        {
            result = QSM_RESULT.SUCCESS;
            byte[] data = ReadChunk(chunkId);
            if (data == null)
            {
                return null;
            }
            if (data.Length == 0)
            {
                return new uint[0];
            }
            // The first word is the entry count, and the data has to hold exactly that many
            // entries. A count of 2 with 3-word entries needs 4 + 2*3*4 = 28 bytes and gives a
            // 6-word array without the count.
            uint count = BitConverter.ToUInt32(data, 0);
            if (data.Length != 4 + (count * entryWords * 4))
            {
                QSMResult.LogError("Number of entries in a chunk: '" + ACDBChunkIds.ConvertChunkIDtoString(chunkId) + "' does not match its data length", QSM_RESULT.ERROR_LENGTH_MISMATCH);
                result = QSM_RESULT.ERROR_LENGTH_MISMATCH;
                return null;
            }
            uint[] words = new uint[count * entryWords];
            Buffer.BlockCopy(data, 4, words, 0, words.Length * 4);
            return words;
        }

        /// <summary>
        /// A codec file that carries the codec DSP (CDSP) tables needs their table definitions,
        /// which the definition files don't hold.
        /// </summary>
        public bool IsCdspTblChunkPresent()
        {
            // Only the presence of an id is checked, so an empty chunk that AddChunk or AddTable
            // put in the map also counts.
            return m_accessorMap.ContainsKey(ACDBChunkIds.CODECCOMMONCLUTCHUNKID) ||
                   m_accessorMap.ContainsKey(ACDBChunkIds.CODECVOLUMECLUTCHUNKID);
        }

        public FILE_CATEGORY GetFileCategory()
        {
            return m_fileCategory;
        }

        /// <summary>
        /// Adds an empty chunk to the file.
        /// </summary>
        public QSM_RESULT AddChunk(ulong chunkId)
        {
            // A new chunk is empty and goes to the end of the save order. When SaveFile gets no
            // data for it, it is written with length 0.
            if (m_accessorMap.ContainsKey(chunkId))
            {
                return QSM_RESULT.ERROR_CHUNK_ALREADY_PRESENT;
            }
            m_accessorMap.Add(chunkId, new AccessorInfo());
            m_chunkOrder.Add(chunkId);
            return QSM_RESULT.SUCCESS;
        }

        public QSM_RESULT GetAMDBData(ulong chunkID, ref byte[] chunkdata)
        {
            // Returns a copy of any chunk by its id; it does not check the file's category.
            chunkdata = ReadChunk(chunkID);
            if (chunkdata == null)
            {
                return QSM_RESULT.ERROR_CHUNK_NOT_FOUND;
            }
            return QSM_RESULT.SUCCESS;
        }

        #endregion Chunk access

        #region Header info

        public QSM_RESULT InitDateInfo(ref DateTime dateInfo)
        {
            byte[] data = ReadChunk(ACDBChunkIds.DATECHUNKID);
            // A missing date chunk, or one shorter than 8 bytes, is not an error: the date becomes
            // DateTime.MinValue and the call succeeds.
            if (data == null || data.Length < 8)
            {
                dateInfo = DateTime.MinValue;
                return QSM_RESULT.SUCCESS;
            }
            // The 8 bytes hold a DateTime.ToBinary value, as SaveDateInfo writes it, so the
            // DateTimeKind is restored along with the ticks.
            dateInfo = DateTime.FromBinary(BitConverter.ToInt64(data, 0));
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Stamps the save time into dateInfo and writes it.
        /// </summary>
        public QSM_RESULT SaveDateInfo(ref DateTime dateInfo, ref Dictionary<ulong, byte[]> chunkData)
        {
            // The caller's variable gets the same time that is written, so the in-memory date
            // matches the saved file.
            dateInfo = DateTime.Now;
            SetChunk(ref chunkData, ACDBChunkIds.DATECHUNKID, BitConverter.GetBytes(dateInfo.ToBinary()));
            return QSM_RESULT.SUCCESS;
        }

        public QSM_RESULT InitOemInfo(ref string oemInfo)
        {
            // A missing OEM chunk reads as an empty string and the call succeeds.
            oemInfo = ReadStringChunk(ACDBChunkIds.OEMINFOCHUNKID) ?? "";
            return QSM_RESULT.SUCCESS;
        }

        public QSM_RESULT SaveOemInfo(string oemInfo, ref Dictionary<ulong, byte[]> chunkData)
        {
            SetChunk(ref chunkData, ACDBChunkIds.OEMINFOCHUNKID, GetStringBytes(oemInfo));
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Reads the software platform names, the version numbers (major, minor, revision and an
        /// optional CPL number) and the codec name.
        /// </summary>
        public QSM_RESULT InitVersionInfo(ref AcdbVersionInfo versionInfo)
        {
            string swpName = ReadStringChunk(ACDBChunkIds.SWNAMECHUNKID);
            byte[] versData = ReadChunk(ACDBChunkIds.SWVERSCHUNKID);
            // The first name and the 12 bytes of major, minor and revision are required. The
            // second name, the codec name and the CPL are optional.
            if (swpName == null || versData == null || versData.Length < 12)
            {
                QSMResult.LogError("Version info not found in: " + m_filePath, QSM_RESULT.ERROR_VERSION_NOT_FOUND);
                return QSM_RESULT.ERROR_VERSION_NOT_FOUND;
            }
            string swpName2 = ReadStringChunk(ACDBChunkIds.SWNAMECHUNKID2);
            string codecName = ReadStringChunk(ACDBChunkIds.CODECNAMECHUNKID) ?? "";
            uint major = BitConverter.ToUInt32(versData, 0);
            uint minor = BitConverter.ToUInt32(versData, 4);
            uint revision = BitConverter.ToUInt32(versData, 8);
            uint? cpl = null;
            // The CPL is the fourth word, read only when the chunk has at least 16 bytes;
            // SaveVersionInfo writes that word only when a CPL is set.
            if (versData.Length >= 16)
            {
                cpl = BitConverter.ToUInt32(versData, 12);
            }

            // Whether the file has a second name chunk decides which constructor is used, and with
            // it which kind of version info the caller gets.
            if (swpName2 != null)
            {
                versionInfo = new AcdbVersionInfo(swpName, swpName2, major, minor, revision, codecName, cpl);
            }
            else
            {
                versionInfo = new AcdbVersionInfo(swpName, major, minor, revision, codecName, cpl);
            }
            return QSM_RESULT.SUCCESS;
        }

        public QSM_RESULT SaveVersionInfo(AcdbVersionInfo versionInfo, ref Dictionary<ulong, byte[]> chunkData)
        {
            if (versionInfo == null)
            {
                return QSM_RESULT.ERROR_VERSION_NOT_FOUND;
            }
            SetChunk(ref chunkData, ACDBChunkIds.SWNAMECHUNKID, GetStringBytes(versionInfo.SWPName));
            // The second name is set only when it is editable. Otherwise no chunk is set here, and
            // SaveFile keeps the file's own second-name chunk if the file has one.
            if (versionInfo.IsSWPNameEditable)
            {
                SetChunk(ref chunkData, ACDBChunkIds.SWNAMECHUNKID2, GetStringBytes(versionInfo.SWPName2));
            }
            // Three words, or four with a CPL, so the chunk is 12 or 16 bytes, which matches what
            // InitVersionInfo accepts.
            List<uint> vers = new List<uint>() { versionInfo.Major, versionInfo.Minor, versionInfo.Revision };
            if (versionInfo.CplInfo.HasValue)
            {
                vers.Add(versionInfo.CplInfo.Value);
            }
            SetChunk(ref chunkData, ACDBChunkIds.SWVERSCHUNKID, GetUIntBytes(vers));
            // With an empty codec name no chunk is set here, so SaveFile keeps any codec name
            // chunk the file already has.
            if (!string.IsNullOrEmpty(versionInfo.CodecName))
            {
                SetChunk(ref chunkData, ACDBChunkIds.CODECNAMECHUNKID, GetStringBytes(versionInfo.CodecName));
            }
            return QSM_RESULT.SUCCESS;
        }

        public QSM_RESULT InitWordAlignedInfo(ref bool isWordAligned)
        {
            byte[] data = ReadChunk(ACDBChunkIds.WORDALIGNEDCHUNKID);
            // Any non-zero first word means word aligned. A missing chunk, or one shorter than 4
            // bytes, means not aligned.
            isWordAligned = (data != null && data.Length >= 4 && BitConverter.ToUInt32(data, 0) != 0);
            return QSM_RESULT.SUCCESS;
        }

        public QSM_RESULT SaveWordAlignedInfo(bool isWordAligned, ref Dictionary<ulong, byte[]> chunkData)
        {
            SetChunk(ref chunkData, ACDBChunkIds.WORDALIGNEDCHUNKID, BitConverter.GetBytes(isWordAligned ? 1u : 0u));
            return QSM_RESULT.SUCCESS;
        }

        public QSM_RESULT InitDspVersionInfo(ref string dspVersion)
        {
            // A missing DSP version chunk reads as an empty string and the call succeeds.
            dspVersion = ReadStringChunk(ACDBChunkIds.ADSPVERSCHUNKID) ?? "";
            return QSM_RESULT.SUCCESS;
        }

        public QSM_RESULT SaveDspVersionInfo(string dspVersion, ref Dictionary<ulong, byte[]> chunkData)
        {
            SetChunk(ref chunkData, ACDBChunkIds.ADSPVERSCHUNKID, GetStringBytes(dspVersion));
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// The device category chunk holds the category id followed by its name.
        /// </summary>
        public QSM_RESULT InitCategoryInfo(ref uint categoryId, ref string categoryName)
        {
            // Unlike the other header chunks, the device category is required: if it is missing or
            // shorter than 4 bytes, the call fails with ERROR_CHUNK_NOT_FOUND.
            byte[] data = ReadChunk(ACDBChunkIds.DEVCATCHUNKID);
            if (data == null || data.Length < 4)
            {
                QSMResult.LogError("Device category not found in: " + m_filePath, QSM_RESULT.ERROR_CHUNK_NOT_FOUND);
                return QSM_RESULT.ERROR_CHUNK_NOT_FOUND;
            }
            categoryId = BitConverter.ToUInt32(data, 0);
            // The name is the ASCII text after the 4-byte id, with trailing NULs trimmed, so a
            // 4-byte chunk gives an empty name.
            categoryName = Encoding.ASCII.GetString(data, 4, data.Length - 4).TrimEnd('\0');
            return QSM_RESULT.SUCCESS;
        }

        public QSM_RESULT SaveCategoryInfo(uint categoryId, string categoryName, ref Dictionary<ulong, byte[]> chunkData)
        {
            byte[] name = GetStringBytes(categoryName);
            // The id is followed by the name without a terminator. Id 5 with the name "ABC" gives
            // 7 bytes, which a word-aligned save pads to 8.
            byte[] data = new byte[4 + name.Length];
            Buffer.BlockCopy(BitConverter.GetBytes(categoryId), 0, data, 0, 4);
            Buffer.BlockCopy(name, 0, data, 4, name.Length);
            SetChunk(ref chunkData, ACDBChunkIds.DEVCATCHUNKID, data);
            return QSM_RESULT.SUCCESS;
        }

        #endregion Header info

        #region Data pool

        /// <summary>
        /// Reads the data pool chunk: payloads stored one after another, each led by its length in
        /// bytes, each padded to 4 bytes when the file is word aligned. A payload's offset is the
        /// position of its length field.
        /// </summary>
        public QSM_RESULT InitializeDataOffsetChunk(ref DataPoolChunk dataPoolChunk)
        {
            // Payload padding follows this file's word-aligned chunk. The call's result is not
            // checked because InitWordAlignedInfo returns SUCCESS on every path.
            bool isWordAligned = false;
            InitWordAlignedInfo(ref isWordAligned);

            SortedDictionary<uint, PayloadCount> offsetGuidMap = new SortedDictionary<uint, PayloadCount>();
            Dictionary<Guid, byte[]> guidPayloadMap = new Dictionary<Guid, byte[]>();
            // A missing pool chunk is read as empty, which gives empty maps and an end offset of
            // 0.
            byte[] data = ReadChunk(ACDBChunkIds.DATAPOOLCHUNKID) ?? new byte[0];

            uint offset = 0;
            // A tail of fewer than 4 bytes can't hold a length field, so it ends the loop without
            // an error.
            while (offset + 4 <= data.Length)
            {
                uint payloadLen = BitConverter.ToUInt32(data, (int)offset);
                // The sum is taken as a ulong so a large length can't wrap. Offset 8 with a length
                // of 0xFFFFFFF8 would wrap to a small value in uint arithmetic.
                if ((ulong)offset + 4 + payloadLen > (ulong)data.Length)
                {
                    QSMResult.LogError("Data pool payload at offset " + offset + " runs past the chunk end in: " + m_filePath, QSM_RESULT.ERROR_LENGTH_MISMATCH);
                    return QSM_RESULT.ERROR_LENGTH_MISMATCH;
                }
                byte[] payload = new byte[payloadLen];
                Buffer.BlockCopy(data, (int)offset + 4, payload, 0, (int)payloadLen);

                // Each payload is keyed by the MD5 hash of its bytes, used as a 16-byte Guid.
                // Equal payloads at two offsets share one stored payload, while each offset keeps
                // its own entry.
                Guid guid = new Guid(GlobalMD5Hash.Md5CryptoServiceObj.ComputeHash(payload));
                if (!guidPayloadMap.ContainsKey(guid))
                {
                    guidPayloadMap.Add(guid, payload);
                }
                // Offsets only grow, so every offset is added once, and the sorted map keeps them
                // in pool order.
                offsetGuidMap.Add(offset, new PayloadCount(guid, false));

                // A payload of length 5 at offset 0 puts the next length field at 9, or at 12 when
                // the file is word aligned.
                offset += 4 + payloadLen;
                if (isWordAligned && (payloadLen % 4) != 0)
                {
                    offset += 4 - (payloadLen % 4);
                }
            }

            // The last argument is the position after the last payload and its padding.
            dataPoolChunk = new DataPoolChunk(offsetGuidMap, guidPayloadMap, offset);
            return QSM_RESULT.SUCCESS;
        }

        public QSM_RESULT SaveDataOffsetChunk(DataPoolChunk dataPoolChunk, bool saveWordAligned, ref Dictionary<ulong, string> datapoolChunkData)
        {
            try
            {
                // The pool is written to a temporary file, and its path is stored for SaveFile to
                // read. A null datapoolChunkData makes the indexer throw, which the catch below
                // reports as ERROR_UNKNOWN.
                string tmpFileName = TempFileManager.GetTempFileName("tmp");
                dataPoolChunk.WriteRawData(tmpFileName, saveWordAligned);
                datapoolChunkData[ACDBChunkIds.DATAPOOLCHUNKID] = tmpFileName;
            }
            catch (Exception e)
            {
                QSMResult.LogException("Exception saving the data pool: " + e.Message, e.StackTrace, QSM_RESULT.ERROR_UNKNOWN);
                return QSM_RESULT.ERROR_UNKNOWN;
            }
            return QSM_RESULT.SUCCESS;
        }

        #endregion Data pool

        #region Properties

        /// <summary>
        /// Reads a property chunk and counts each entry's reference into the data pool.
        /// </summary>
        private QSM_RESULT ReadPropertyChunk(ulong chunkId, DataPoolChunk dataPoolChunk, out uint[] words)
        {
            QSM_RESULT result;
            // The lookup throws for an id outside the five property chunks; every caller passes
            // one of them.
            int entryWords = PropertyChunkEntryWords[chunkId];
            words = ReadEntryChunk(chunkId, entryWords, out result);
            if (QSM_RESULT.SUCCESS != result)
            {
                return result;
            }
            // A missing property chunk reads as no entries and the call succeeds.
            if (words == null)
            {
                words = new uint[0];
                return QSM_RESULT.SUCCESS;
            }
            // i starts at the offset word of the first entry and steps a whole entry at a time, so
            // with 3-word entries it visits words 2, 5, 8 and so on. Two properties that point at
            // one payload count it twice.
            for (int i = entryWords - 1; i < words.Length; i += entryWords)
            {
                if (dataPoolChunk != null)
                {
                    dataPoolChunk.UpdateReferenceCount(words[i]);
                }
            }
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Gives the data pool offset of each property of a set: a property that was read or
        /// changed is stored again from its payload (the pool keeps one copy per content), any
        /// other keeps its offset.
        /// </summary>
        private static List<KeyValuePair<uint, uint>> GetPropertyOffsets(BaseProperties properties, DataPoolChunk dataPoolChunk)
        {
            List<KeyValuePair<uint, uint>> offsets = new List<KeyValuePair<uint, uint>>();
            // Property ids are sorted ascending, so the written entries don't depend on dictionary
            // order.
            List<uint> pids = new List<uint>(properties.PropertiesMap.Keys);
            pids.Sort();
            foreach (uint pid in pids)
            {
                PropertyData pData = null;
                properties.ParsedPropertiesMap.TryGetValue(pid, out pData);
                // A parsed property gets its payload rebuilt and added to the pool. The offset
                // that Add returns is also written back into the set, so later reads of the set
                // see the new place.
                if (pData != null)
                {
                    uint offset = dataPoolChunk.Add(pData.GeneratePayload());
                    properties.SetProperty(pid, offset);
                    offsets.Add(new KeyValuePair<uint, uint>(pid, offset));
                }
                else if (properties.PropertiesMap[pid] != null)
                {
                    // A property that was not parsed keeps its stored offset. One whose stored
                    // offset is null is left out of the chunk.
                    offsets.Add(new KeyValuePair<uint, uint>(pid, properties.PropertiesMap[pid].Value));
                }
            }
            return offsets;
        }

        private static byte[] GetEntryChunkBytes(List<uint> words, int entryWords)
        {
            // The entry count goes first: 6 words of 3-word entries give a count of 2 and a
            // 28-byte chunk.
            List<uint> chunk = new List<uint>() { (uint)(words.Count / entryWords) };
            chunk.AddRange(words);
            return GetUIntBytes(chunk);
        }

        public QSM_RESULT InitDeviceProperties(uint categoryId, DataPoolChunk dataPoolChunk, ref DevicePropertyList deviceProperties)
        {
            uint[] words;
            QSM_RESULT result = ReadPropertyChunk(ACDBChunkIds.DEVPROPLUTCHUNKID, dataPoolChunk, out words);
            if (QSM_RESULT.SUCCESS != result)
            {
                return result;
            }
            // Each entry holds a device id, a property id and a pool offset, and is filed under
            // the category id that the caller passes in.
            for (int i = 0; i < words.Length; i += 3)
            {
                deviceProperties.SetDeviceProperty(categoryId, words[i], words[i + 1], words[i + 2]);
            }
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Writes a property chunk of sets that each carry an id (device or codec id, property id
        /// and data pool offset per entry).
        /// </summary>
        private static void SaveIdPropertyChunk<T>(ulong chunkId, IEnumerable<T> propertySets, Func<T, uint> getId, DataPoolChunk dataPoolChunk, ref Dictionary<ulong, byte[]> chunkData)
            where T : BaseProperties
        {
            List<uint> words = new List<uint>();
            foreach (T propertySet in propertySets)
            {
                foreach (KeyValuePair<uint, uint> prop in GetPropertyOffsets(propertySet, dataPoolChunk))
                {
                    // The set's id is repeated on each of its entries. Sets follow their
                    // enumeration order, and within a set the property ids are ascending.
                    words.Add(getId(propertySet));
                    words.Add(prop.Key);
                    words.Add(prop.Value);
                }
            }
            SetChunk(ref chunkData, chunkId, GetEntryChunkBytes(words, 3));
        }

        public QSM_RESULT SaveDeviceProperties(DevicePropertyList deviceProperties, ref DataPoolChunk dataPoolChunk, ref Dictionary<ulong, byte[]> chunkData)
        {
            SaveIdPropertyChunk(ACDBChunkIds.DEVPROPLUTCHUNKID, deviceProperties.AllDeviceProperties, device => device.DeviceId, dataPoolChunk, ref chunkData);
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Reads a global property chunk (property id and data pool offset per entry) into the
        /// given set.
        /// </summary>
        private QSM_RESULT InitGlobalPropertyChunk(ulong chunkId, DataPoolChunk dataPoolChunk, BaseProperties properties)
        {
            uint[] words;
            QSM_RESULT result = ReadPropertyChunk(chunkId, dataPoolChunk, out words);
            if (QSM_RESULT.SUCCESS != result)
            {
                return result;
            }
            // Each global entry holds a property id and a pool offset.
            for (int i = 0; i < words.Length; i += 2)
            {
                properties.SetProperty(words[i], words[i + 1]);
            }
            return QSM_RESULT.SUCCESS;
        }

        private static void SaveGlobalPropertyChunk(ulong chunkId, BaseProperties properties, DataPoolChunk dataPoolChunk, ref Dictionary<ulong, byte[]> chunkData)
        {
            List<uint> words = new List<uint>();
            foreach (KeyValuePair<uint, uint> prop in GetPropertyOffsets(properties, dataPoolChunk))
            {
                words.Add(prop.Key);
                words.Add(prop.Value);
            }
            SetChunk(ref chunkData, chunkId, GetEntryChunkBytes(words, 2));
        }

        public QSM_RESULT InitGlobalProperties(DataPoolChunk dataPoolChunk, ref GlobalPropertyInfo globalProperties)
        {
            return InitGlobalPropertyChunk(ACDBChunkIds.GLOBALPROPLUTCHUNKID, dataPoolChunk, globalProperties);
        }

        public QSM_RESULT SaveGlobalProperties(GlobalPropertyInfo globalProperties, ref DataPoolChunk dataPoolChunk, ref Dictionary<ulong, byte[]> chunkData)
        {
            SaveGlobalPropertyChunk(ACDBChunkIds.GLOBALPROPLUTCHUNKID, globalProperties, dataPoolChunk, ref chunkData);
            return QSM_RESULT.SUCCESS;
        }

        public QSM_RESULT InitCodecProperties(DataPoolChunk dataPoolChunk, ref CodecPropertyInfo codecProperties)
        {
            uint[] words;
            QSM_RESULT result = ReadPropertyChunk(ACDBChunkIds.CODECPROPLUTCHUNKID, dataPoolChunk, out words);
            if (QSM_RESULT.SUCCESS != result)
            {
                return result;
            }
            for (int i = 0; i < words.Length; i += 3)
            {
                // Each codec entry holds a codec id, a property id and a pool offset.
                codecProperties.SetCodecProperty(words[i], words[i + 1], words[i + 2]);
            }
            return QSM_RESULT.SUCCESS;
        }

        public QSM_RESULT SaveCodecProperties(CodecPropertyInfo codecProperties, ref DataPoolChunk dataPoolChunk, ref Dictionary<ulong, byte[]> chunkData)
        {
            SaveIdPropertyChunk(ACDBChunkIds.CODECPROPLUTCHUNKID, codecProperties.AllCodecInfoList, codec => codec.CodecId, dataPoolChunk, ref chunkData);
            return QSM_RESULT.SUCCESS;
        }

        public QSM_RESULT InitWDSPDeviceProperties(DataPoolChunk dataPoolChunk, ref WDSPDevicePropertyList wdspDeviceProperties)
        {
            uint[] words;
            QSM_RESULT result = ReadPropertyChunk(ACDBChunkIds.WDSPDEVPROPLUTCHUNKID, dataPoolChunk, out words);
            if (QSM_RESULT.SUCCESS != result)
            {
                return result;
            }
            for (int i = 0; i < words.Length; i += 3)
            {
                // WDSP device entries carry no category id, unlike those of InitDeviceProperties.
                wdspDeviceProperties.SetDeviceProperty(words[i], words[i + 1], words[i + 2]);
            }
            return QSM_RESULT.SUCCESS;
        }

        public QSM_RESULT SaveWDSPDeviceProperties(WDSPDevicePropertyList wdspDeviceProperties, ref DataPoolChunk dataPoolChunk, ref Dictionary<ulong, byte[]> chunkData)
        {
            SaveIdPropertyChunk(ACDBChunkIds.WDSPDEVPROPLUTCHUNKID, wdspDeviceProperties.AllWDSPDeviceProperties, device => device.DeviceId, dataPoolChunk, ref chunkData);
            return QSM_RESULT.SUCCESS;
        }

        public QSM_RESULT InitWDSPGlobalProperties(DataPoolChunk dataPoolChunk, ref WDSPGlobalPropertyInfo wdspGlobalProperties)
        {
            return InitGlobalPropertyChunk(ACDBChunkIds.WDSPGLBPRPTLUTCHUNKID, dataPoolChunk, wdspGlobalProperties);
        }

        public QSM_RESULT SaveWDSPGlobalProperties(WDSPGlobalPropertyInfo wdspGlobalProperties, ref DataPoolChunk dataPoolChunk, ref Dictionary<ulong, byte[]> chunkData)
        {
            SaveGlobalPropertyChunk(ACDBChunkIds.WDSPGLBPRPTLUTCHUNKID, wdspGlobalProperties, dataPoolChunk, ref chunkData);
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Points the data pool offsets of the property chunks about to be saved at the places
        /// their payloads move to.
        /// </summary>
        public QSM_RESULT ResetPropertiesOffsets(Dictionary<uint, uint> oldNewOffsetList, ref Dictionary<ulong, byte[]> prptyData)
        {
            // The ids are copied first because the loop writes new arrays into prptyData.
            List<ulong> chunkIds = new List<ulong>(prptyData.Keys);
            foreach (ulong chunkId in chunkIds)
            {
                int entryWords;
                // Chunks in the dictionary that are not property chunks are left unchanged.
                if (!PropertyChunkEntryWords.TryGetValue(chunkId, out entryWords))
                {
                    continue;
                }
                byte[] data = prptyData[chunkId];
                // A chunk shorter than 4 bytes has no count and is left as it is.
                if (data.Length < 4)
                {
                    continue;
                }
                uint count = BitConverter.ToUInt32(data, 0);
                // A count that doesn't match the length stops the call, and chunks handled earlier
                // in the loop stay rewritten.
                if (data.Length != 4 + (count * entryWords * 4))
                {
                    QSMResult.LogError("Number of entries in a chunk: '" + ACDBChunkIds.ConvertChunkIDtoString(chunkId) + "' does not match its data length", QSM_RESULT.ERROR_LENGTH_MISMATCH);
                    return QSM_RESULT.ERROR_LENGTH_MISMATCH;
                }
                // Old offsets are read from the original array and new ones written into the copy.
                // An offset that is not in oldNewOffsetList keeps its value.
                byte[] updated = (byte[])data.Clone();
                for (int entry = 0; entry < count; entry++)
                {
                    // This is the byte position of the entry's last word, its pool offset. For
                    // entry 1 of 3-word entries it is 4 + (3 + 2) * 4 = 24.
                    int pos = 4 + ((entry * entryWords) + entryWords - 1) * 4;
                    uint oldOffset = BitConverter.ToUInt32(data, pos);
                    uint newOffset;
                    if (oldNewOffsetList.TryGetValue(oldOffset, out newOffset))
                    {
                        Buffer.BlockCopy(BitConverter.GetBytes(newOffset), 0, updated, pos, 4);
                    }
                }
                prptyData[chunkId] = updated;
            }
            return QSM_RESULT.SUCCESS;
        }

        #endregion Properties

        #region Calibration tables

        private ACDBTableChunkMappingDef GetTableProfile(uint tblID)
        {
            ACDBTableChunkMappingDef profile;
            if (!m_tableProfiles.TryGetValue(tblID, out profile))
            {
                // The lookup throws TableNotFoundException for a table id that has no chunk
                // mapping. The profile is cached, so a file uses one profile per table.
                profile = ACDBChunkTableMappingDefUtility.GetTableChunkMappingProfile(tblID);
                m_tableProfiles.Add(tblID, profile);
            }
            return profile;
        }

        private static List<ulong> GetTableChunks(ACDBTableChunkMappingDef profile)
        {
            // The primary-index chunks come first, followed by the secondary-index chunks that are
            // not already listed, with no id repeated.
            List<ulong> chunks = new List<ulong>(profile.GetChunksForPrimaryIndices());
            foreach (ulong chunkId in profile.GetChunksForSecondaryIndices())
            {
                if (!chunks.Contains(chunkId))
                {
                    chunks.Add(chunkId);
                }
            }
            return chunks;
        }

        /// <summary>
        /// Gives every chunk of the table an entry, an empty one where the file has none, so the
        /// profiles find each chunk they look up.
        /// </summary>
        private ACDBTableChunkMappingDef GetTableProfileWithChunks(uint tblID)
        {
            ACDBTableChunkMappingDef profile = GetTableProfile(tblID);
            foreach (ulong chunkId in GetTableChunks(profile))
            {
                // The placeholders are empty entries in the map but are not added to m_chunkOrder.
                // SaveFile writes them only when chunk data is given for their ids.
                if (!m_accessorMap.ContainsKey(chunkId))
                {
                    m_accessorMap.Add(chunkId, new AccessorInfo());
                }
            }
            return profile;
        }

        private QSM_RESULT LogTableException(string operation, TableDefinition tDef, Exception e)
        {
            // A missing table mapping gets its own error code; any other exception is treated as
            // bad file content.
            QSM_RESULT result = (e is TableNotFoundException) ? QSM_RESULT.ERROR_TABLE_CHUNK_DEFINITION_NOT_FOUND : QSM_RESULT.ERROR_INVALID_FILE_CONTENT;
            QSMResult.LogException(operation + " failed for table " + tDef.TableID + ": " + e.Message, e.StackTrace, result);
            return result;
        }

        /// <summary>
        /// Adds the table's chunks, empty, to the file.
        /// </summary>
        public QSM_RESULT AddTable(uint tblID)
        {
            ACDBTableChunkMappingDef profile;
            try
            {
                profile = GetTableProfileWithChunks(tblID);
            }
            catch (TableNotFoundException e)
            {
                QSMResult.LogError(e.Message, QSM_RESULT.ERROR_TABLE_CHUNK_DEFINITION_NOT_FOUND);
                return QSM_RESULT.ERROR_TABLE_CHUNK_DEFINITION_NOT_FOUND;
            }
            foreach (ulong chunkId in GetTableChunks(profile))
            {
                // Unlike the profile lookup alone, AddTable puts the chunks in the save order, so
                // SaveFile writes them, empty when no data is given for them.
                if (!m_chunkOrder.Contains(chunkId))
                {
                    m_chunkOrder.Add(chunkId);
                }
            }
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Drops the table's chunks from the file.
        /// </summary>
        public QSM_RESULT RemoveTable(uint tblID)
        {
            ACDBTableChunkMappingDef profile;
            try
            {
                // The profile is looked up without adding placeholders, so no empty entries are
                // created for a table that is being removed.
                profile = GetTableProfile(tblID);
            }
            catch (TableNotFoundException e)
            {
                QSMResult.LogError(e.Message, QSM_RESULT.ERROR_TABLE_CHUNK_DEFINITION_NOT_FOUND);
                return QSM_RESULT.ERROR_TABLE_CHUNK_DEFINITION_NOT_FOUND;
            }
            bool found = false;
            foreach (ulong chunkId in GetTableChunks(profile))
            {
                AccessorInfo accessorInfo;
                if (m_accessorMap.TryGetValue(chunkId, out accessorInfo))
                {
                    if (accessorInfo.MemoryMapViewAccessor != null)
                    {
                        accessorInfo.MemoryMapViewAccessor.Dispose();
                    }
                    m_accessorMap.Remove(chunkId);
                    found = true;
                }
                // Each chunk is taken out of the save order even when it had no entry in the map.
                m_chunkOrder.Remove(chunkId);
            }
            // The call succeeds when at least one of the table's chunks was present.
            return found ? QSM_RESULT.SUCCESS : QSM_RESULT.ERROR_CHUNK_NOT_FOUND;
        }

        public bool ShouldParseCompleteTable(TableDefinition tDef)
        {
            // Not wrapped in a try, so a TableNotFoundException here reaches the caller.
            return GetTableProfile(tDef.TableID).ShouldParseCompleteTable(tDef);
        }

        public QSM_RESULT InitializeOffsetsMap(TableDefinition tDef, ref Dictionary<uint, List<OffsetMap>> offsetMap)
        {
            try
            {
                List<OffsetMap> offsetsMapList = new List<OffsetMap>();
                // The profile reads the table's chunks through the views in m_accessorMap; the
                // placeholders let it see a chunk the file lacks as empty. Any earlier offset list
                // for this table is replaced.
                GetTableProfileWithChunks(tDef.TableID).InitializeOffsetsMap(m_accessorMap, ref offsetsMapList);
                offsetMap[tDef.TableID] = offsetsMapList;
            }
            catch (Exception e)
            {
                return LogTableException("InitializeOffsetsMap()", tDef, e);
            }
            return QSM_RESULT.SUCCESS;
        }

        public QSM_RESULT InitTableIndices(TableDefinition tDef, List<OffsetMap> offsetMap, DataPoolChunk dataPoolChunk, Dictionary<PrimaryIndices, List<SecondaryIndices>> indexList)
        {
            try
            {
                // Like the other table wrappers, any exception from the profile is logged and
                // turned into a QSM_RESULT by LogTableException.
                GetTableProfileWithChunks(tDef.TableID).InitTableIndices(tDef, m_accessorMap, offsetMap, dataPoolChunk, ref indexList);
            }
            catch (Exception e)
            {
                return LogTableException("InitTableIndices()", tDef, e);
            }
            return QSM_RESULT.SUCCESS;
        }

        public QSM_RESULT InitVocoderTableIndices(TableDefinition tDef, VocoderLib vocoderLib, List<OffsetMap> offsetMap, DataPoolChunk dataPoolChunk,
            DevicePropertyList devPropertyList, Dictionary<PrimaryIndices, List<SecondaryIndices>> indexList)
        {
            try
            {
                GetTableProfileWithChunks(tDef.TableID).InitVocoderTableIndices(tDef, vocoderLib, offsetMap, dataPoolChunk, devPropertyList, m_accessorMap, ref indexList);
            }
            catch (Exception e)
            {
                return LogTableException("InitVocoderTableIndices()", tDef, e);
            }
            return QSM_RESULT.SUCCESS;
        }

        public QSM_RESULT InitPrimaryIndices(TableDefinition tDef, List<OffsetMap> offsetMap, DataPoolChunk dataPoolChunk, ref Dictionary<PrimaryIndices, List<LutChunkData>> primaryIndexList)
        {
            try
            {
                GetTableProfileWithChunks(tDef.TableID).InitPrimaryIndices(tDef, m_accessorMap, offsetMap, dataPoolChunk, ref primaryIndexList);
            }
            catch (Exception e)
            {
                return LogTableException("InitPrimaryIndices()", tDef, e);
            }
            return QSM_RESULT.SUCCESS;
        }

        public QSM_RESULT GetSecondaryIndices(TableDefinition tDef, List<LutChunkData> lutChunkDataList, ref List<SecondaryIndices> secIndexList)
        {
            try
            {
                GetTableProfileWithChunks(tDef.TableID).InitSecondaryIndices(tDef, m_accessorMap, lutChunkDataList, ref secIndexList);
            }
            catch (Exception e)
            {
                return LogTableException("GetSecondaryIndices()", tDef, e);
            }
            return QSM_RESULT.SUCCESS;
        }

        public QSM_RESULT GetVocoderSecondaryIndices(TableDefinition tDef, VocoderLib vocoderLib, DynamicVocoderLib dynamicVocoderLib, LutChunkData lutChunkData,
            ref Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> vocoderModuleTypeMap, ref SortedList<uint[], SecondaryIndices> secIndexList)
        {
            try
            {
                GetTableProfileWithChunks(tDef.TableID).InitVocoderSecondaryIndices(tDef, vocoderLib, dynamicVocoderLib, m_accessorMap, lutChunkData, ref vocoderModuleTypeMap, ref secIndexList);
            }
            catch (Exception e)
            {
                return LogTableException("GetVocoderSecondaryIndices()", tDef, e);
            }
            return QSM_RESULT.SUCCESS;
        }

        public QSM_RESULT SaveTableIndices(TableDefinition tDef, Dictionary<PrimaryIndices, List<SecondaryIndices>> indexList, ref Dictionary<ulong, string> calChunkData)
        {
            try
            {
                // The save methods return the profile's own result and fill calChunkData with
                // entries of chunk id and file path, which SaveFile reads when it writes those
                // chunks.
                return GetTableProfileWithChunks(tDef.TableID).SaveTableIndices(tDef, indexList, ref calChunkData);
            }
            catch (Exception e)
            {
                return LogTableException("SaveTableIndices()", tDef, e);
            }
        }

        public QSM_RESULT SaveVocoderTableIndices(TableDefinition tDef, VocoderLib vocoderLib, DynamicVocoderLib dynamicVocoderLib,
            Dictionary<PrimaryIndices, Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION>> updatedVocoderTypeMap,
            Dictionary<PrimaryIndices, List<SecondaryIndices>> indexList, ref Dictionary<ulong, string> calChunkData)
        {
            try
            {
                return GetTableProfileWithChunks(tDef.TableID).SaveVocoderTableIndices(tDef, vocoderLib, dynamicVocoderLib, updatedVocoderTypeMap, indexList, ref calChunkData);
            }
            catch (Exception e)
            {
                return LogTableException("SaveVocoderTableIndices()", tDef, e);
            }
        }

        public QSM_RESULT SaveUpdatedTableIndices(TableDefinition tDef, List<OffsetMap> offsetMap, Dictionary<PrimaryIndices, SavePayload> updatedCalDataMap, ref Dictionary<ulong, string> calChunkData)
        {
            try
            {
                // Besides the changed payloads, the updated variants get the offset map and the
                // chunk views.
                return GetTableProfileWithChunks(tDef.TableID).SaveUpdatedTableIndices(tDef, offsetMap, m_accessorMap, updatedCalDataMap, ref calChunkData);
            }
            catch (Exception e)
            {
                return LogTableException("SaveUpdatedTableIndices()", tDef, e);
            }
        }

        public QSM_RESULT SaveUpdatedVocoderTableIndices(TableDefinition tDef, VocoderLib vocoderLib, DynamicVocoderLib dynamicVocoderLib,
            List<OffsetMap> offsetMap, Dictionary<PrimaryIndices, SavePayload> updatedCalDataMap, ref Dictionary<ulong, string> calChunkData)
        {
            try
            {
                return GetTableProfileWithChunks(tDef.TableID).SaveUpdatedVocoderTableIndices(tDef, vocoderLib, dynamicVocoderLib, offsetMap, m_accessorMap, updatedCalDataMap, ref calChunkData);
            }
            catch (Exception e)
            {
                return LogTableException("SaveUpdatedVocoderTableIndices()", tDef, e);
            }
        }

        public QSM_RESULT ResetCdotData(TableDefinition tDef, Dictionary<uint, uint> oldNewOffsetList, ref Dictionary<ulong, string> calChunkData)
        {
            try
            {
                // Takes the same kind of old-to-new pool offset map as ResetPropertiesOffsets,
                // applied to the table's chunks.
                return GetTableProfileWithChunks(tDef.TableID).ResetCdotData(m_accessorMap, oldNewOffsetList, ref calChunkData);
            }
            catch (Exception e)
            {
                return LogTableException("ResetCdotData()", tDef, e);
            }
        }

        #endregion Calibration tables

        #region Save

        /// <summary>
        /// Writes the file: the header, then the header chunks, then every chunk of the file in
        /// its order, each taken from the given chunk data where present (bytes, or a temporary
        /// file holding them) and from this file otherwise, then given chunks this file did not
        /// have. The data is stored uncompressed.
        /// </summary>
        public QSM_RESULT SaveFile(string acdbFilePath, bool saveWordAligned,
            Dictionary<ulong, byte[]> headerChunkData,
            Dictionary<ulong, string> datapoolChunkData,
            Dictionary<ulong, byte[]> propChunkData,
            Dictionary<ulong, string> calChunkData)
        {
            // Header and property bytes share one map. A property chunk that has the same id as a
            // header chunk wins because it is copied later.
            Dictionary<ulong, byte[]> byteChunks = new Dictionary<ulong, byte[]>();
            Dictionary<ulong, string> fileChunks = new Dictionary<ulong, string>();
            List<ulong> order = new List<ulong>();

            foreach (Dictionary<ulong, byte[]> chunks in new Dictionary<ulong, byte[]>[] { headerChunkData, propChunkData })
            {
                if (chunks == null) continue;
                foreach (KeyValuePair<ulong, byte[]> chunk in chunks)
                {
                    byteChunks[chunk.Key] = chunk.Value;
                }
            }
            // Pool and calibration data are paths to files. A calibration entry with the pool's id
            // would win for the same reason.
            foreach (Dictionary<ulong, string> chunks in new Dictionary<ulong, string>[] { datapoolChunkData, calChunkData })
            {
                if (chunks == null) continue;
                foreach (KeyValuePair<ulong, string> chunk in chunks)
                {
                    fileChunks[chunk.Key] = chunk.Value;
                }
            }

            // The write order is: header chunk ids first, then the file's chunks in their order,
            // then new byte chunks, then new file chunks, with each id once.
            if (headerChunkData != null)
            {
                order.AddRange(headerChunkData.Keys);
            }
            foreach (ulong chunkId in m_chunkOrder)
            {
                if (!order.Contains(chunkId))
                {
                    order.Add(chunkId);
                }
            }
            foreach (ulong chunkId in byteChunks.Keys)
            {
                if (!order.Contains(chunkId)) order.Add(chunkId);
            }
            foreach (ulong chunkId in fileChunks.Keys)
            {
                if (!order.Contains(chunkId)) order.Add(chunkId);
            }

            // The file is built under a temporary name and copied over the target at the end. A
            // failure while writing leaves the target untouched, and the target may be this
            // instance's own path because only the working copy is held open.
            string tmpFileName = TempFileManager.GetTempFileName("tmp");
            try
            {
                using (FileStream stream = new FileStream(tmpFileName, FileMode.Create))
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    // Header first, with the lengths filled in once the chunks are written.
                    writer.Write(ACDBChunkIds.FILEID);
                    writer.Write(FILE_VERSION_MAJOR);
                    writer.Write(FILE_VERSION_MINOR);
                    // The loaded file's type is kept; the version comes from the constants and the
                    // data is always marked uncompressed.
                    writer.Write(m_header.FileType);
                    writer.Write((uint)COMPRESSIONVALUE.UNCOMPRESSED);
                    // Placeholder zeros for UncompressedLen and DataLen, which are patched once
                    // the chunks are written.
                    writer.Write(0u);
                    writer.Write(0u);

                    foreach (ulong chunkId in order)
                    {
                        byte[] data;
                        string chunkFile;
                        // Given bytes come first, then a given file, and then the file's own
                        // chunk. The branch body is empty because TryGetValue has already set
                        // data.
                        if (byteChunks.TryGetValue(chunkId, out data))
                        {
                        }
                        else if (fileChunks.TryGetValue(chunkId, out chunkFile))
                        {
                            data = File.ReadAllBytes(chunkFile);
                        }
                        else
                        {
                            data = ReadChunk(chunkId);
                        }
                        // An id that has data nowhere is skipped rather than written as an empty
                        // chunk. A placeholder reads as an empty array, not null, and is written
                        // with length 0.
                        if (data == null)
                        {
                            continue;
                        }

                        // Padding is counted in the chunk length: 10 data bytes get 2 zero bytes
                        // and a length field of 12.
                        int padding = (saveWordAligned && (data.Length % 4) != 0) ? 4 - (data.Length % 4) : 0;
                        writer.Write(chunkId);
                        writer.Write((uint)(data.Length + padding));
                        writer.Write(data);
                        if (padding > 0)
                        {
                            writer.Write(new byte[padding]);
                        }
                    }

                    // Both length fields get the same value, which is what Open requires for an
                    // uncompressed file.
                    uint dataLen = (uint)(stream.Length - HEADER_SIZE);
                    // UncompressedLen and DataLen are the last two header fields.
                    stream.Seek(HEADER_SIZE - 8, SeekOrigin.Begin);
                    writer.Write(dataLen);
                    writer.Write(dataLen);
                }

                // Overwrites any existing file at the target path.
                File.Copy(tmpFileName, acdbFilePath, true);
            }
            catch (Exception e)
            {
                QSMResult.LogException("Exception saving ACDB file: " + acdbFilePath + "\r\n" + e.Message, e.StackTrace, QSM_RESULT.ERROR_ACCESS_DENIED);
                return QSM_RESULT.ERROR_ACCESS_DENIED;
            }
            finally
            {
                try
                {
                    // A temp file that can't be deleted is left behind, and the save still reports
                    // its earlier outcome.
                    File.Delete(tmpFileName);
                }
                catch
                {
                    // Left in the temp folder.
                }
            }

            return QSM_RESULT.SUCCESS;
        }

        #endregion Save

        #region Generic static APIs

        public static QSM_RESULT GetACDBVersionInfo(string acdbFilePath, ref AcdbVersionInfo verInfo)
        {
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;
            // Opens the whole file, working copy included, only to read its version; disposing the
            // instance afterwards removes the copy again.
            ACDBV3File v3File = CreateInstance(acdbFilePath, ref result);
            if (v3File == null)
            {
                return result;
            }
            using (v3File)
            {
                return v3File.InitVersionInfo(ref verInfo);
            }
        }

        /// <summary>
        /// Reads the minimum tool version (major, minor, revision) that may edit the file; a file
        /// without one gives 0.0.0.
        /// </summary>
        public static QSM_RESULT GetMinQACTVersionInfo(string acdbFilePath, ref uint major, ref uint minor, ref uint revision)
        {
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;
            ACDBV3File v3File = CreateInstance(acdbFilePath, ref result);
            if (v3File == null)
            {
                return result;
            }
            using (v3File)
            {
                byte[] data = v3File.ReadChunk(ACDBChunkIds.MINSOFTWAREVERSCHUNKID);
                // The outputs are set to zero only after the file opens. When it can't be opened,
                // the caller's values are left as they were and the open error is returned.
                major = minor = revision = 0;
                if (data != null && data.Length >= 12)
                {
                    major = BitConverter.ToUInt32(data, 0);
                    minor = BitConverter.ToUInt32(data, 4);
                    revision = BitConverter.ToUInt32(data, 8);
                }
            }
            return QSM_RESULT.SUCCESS;
        }

        #endregion Generic static APIs
    }
}
