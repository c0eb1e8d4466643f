/*
 * Builds small ACDB calibration files byte by byte in the temp folder and opens them through the
 * V3 file reader and the global, audio-voice and module-database meta files. The tests then check
 * that values read, change, save and reopen as expected. WriteFile lays out the header and the
 * chunk stream, and WriteGlobalFile fills that stream with a fixed global layout. Open runs the
 * initialization steps on a global file before any value is read from it. Every written or saved
 * file gets its own GUID-based name, so tests never share a path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.ACDBV3FileNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using Xunit;

namespace QACT.Tests.SessionManager
{
    // Needs <InternalsVisibleTo Include="QACT.Tests" /> in 060's project file.
    public class ACDBV3FileTests
    {
        /// <summary>
        /// Module 0x100 and parameter 0x200 match the single GLOBAL table entry that
        /// WriteGlobalFile writes.
        /// </summary>
        private static readonly PrimaryIndices Module = new PrimaryIndices(0x100u);
        private static readonly SecondaryIndices Param = new SecondaryIndices(0x200u);

        /// <summary>
        /// Packs the values as consecutive 4-byte words in the machine's byte order, so U(1, 2)
        /// yields 8 bytes.
        /// </summary>
        internal static byte[] U(params uint[] v)
        {
            byte[] b = new byte[v.Length * 4];
            // BlockCopy counts bytes, not elements, which is why the length passed is b.Length,
            // four times the number of values.
            Buffer.BlockCopy(v, 0, b, 0, b.Length);
            return b;
        }

        // A global calibration file: version chunks, a data pool of three payloads (offsets 0, 8
        // and 18) followed by morePool (from offset 26), two global properties, one entry of the
        // GLOBAL table, then moreChunks; the software version is swMajor.2.3.
        internal static string WriteGlobalFile(uint major, bool compressed, uint swMajor = 1, byte[] morePool = null, params KeyValuePair<ulong, byte[]>[] moreChunks)
        {
            return WriteFile(major, ACDBFileTypes.GLOBAL, compressed, chunk =>
            {
                chunk(ACDBChunkIds.SWNAMECHUNKID, Encoding.ASCII.GetBytes("SWP1"));
                chunk(ACDBChunkIds.SWVERSCHUNKID, U(swMajor, 2, 3));
                // Each pool payload is a 4-byte length followed by its bytes. That gives 4+4 bytes
                // at offset 0, 4+6 at offset 8 and 4+4 at offset 18, so anything in morePool
                // starts at offset 26.
                chunk(ACDBChunkIds.DATAPOOLCHUNKID, new byte[] { 4, 0, 0, 0, 1, 2, 3, 4, 6, 0, 0, 0, 5, 6, 7, 8, 9, 10, 4, 0, 0, 0, 11, 12, 13, 14 }.Concat(morePool ?? new byte[0]).ToArray());
                // A count of 2 and then (property id, pool offset) pairs: property 78070 points at
                // the payload 1, 2, 3, 4 at offset 0, and property 78156 at the 6-byte payload at
                // offset 8.
                chunk(ACDBChunkIds.GLOBALPROPLUTCHUNKID, U(2, 78070, 0, 78156, 8));
                // A count of 1 and one entry: module 0x100, parameter 0x200, pool offset 18, which
                // is the payload 11, 12, 13, 14.
                chunk(ACDBChunkIds.GLOBALLUTCHUNKID, U(1, 0x100, 0x200, 18));
                foreach (KeyValuePair<ulong, byte[]> more in moreChunks)
                    chunk(more.Key, more.Value);
            });
        }

        // An ACDB file of the given format version and file type holding the chunks that
        // writeChunks hands to its chunk writer (id, data).
        internal static string WriteFile(uint major, uint fileType, bool compressed, Action<Action<ulong, byte[]>> writeChunks)
        {
            MemoryStream body = new MemoryStream();
            BinaryWriter w = new BinaryWriter(body);
            // Each chunk goes out as its id written as a ulong, then a 4-byte length, then the
            // data, in the order writeChunks calls the writer.
            writeChunks((id, chunk) => { w.Write(id); w.Write((uint)chunk.Length); w.Write(chunk); });
            byte[] data = body.ToArray();
            // The uncompressed length is taken before compression because the header records both
            // the plain and the stored size.
            uint plainLength = (uint)data.Length;
            if (compressed)
            {
                MemoryStream packed = new MemoryStream();
                // leaveOpen true keeps packed usable after the deflate stream is disposed. The
                // dispose at the end of the block flushes the final compressed block, so ToArray
                // must come after it.
                using (var deflate = new System.IO.Compression.DeflateStream(packed, System.IO.Compression.CompressionMode.Compress, true))
                {
                    deflate.Write(data, 0, data.Length);
                }
                data = packed.ToArray();
            }
            string path = Path.Combine(Path.GetTempPath(), "qact-acdb-" + Guid.NewGuid().ToString("N") + ".acdb");
            using (BinaryWriter f = new BinaryWriter(File.Create(path)))
            {
                // Header order: file id, format major version, a zero word, file type, compression
                // flag, plain length and stored length, followed by the body, compressed or not.
                f.Write(ACDBChunkIds.FILEID); f.Write(major); f.Write(0u); f.Write(fileType);
                f.Write(compressed ? 1u : 0u); f.Write(plainLength); f.Write((uint)data.Length); f.Write(data);
            }
            return path;
        }

        /// <summary>
        /// Opens path as a global meta file and runs the header, data pool, property and cal-data
        /// initializations in that sequence, asserting that each one succeeds. The cal-data step
        /// needs a table definition, built here for GLOBAL table 0xC with module_id as the primary
        /// index and param_id as its one secondary index.
        /// </summary>
        private static ACDBMetaFile_Global Open(string path)
        {
            // Because result starts at ERROR_UNKNOWN, the SUCCESS check passes only if
            // CreateInstance itself set the result.
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;
            ACDBMetaFile_Global meta = new ACDBMetaFile_Global(ACDBV3File.CreateInstance(path, ref result), new DefinitionsManager());
            Assert.Equal(QSM_RESULT.SUCCESS, result);
            Assert.Equal(QSM_RESULT.SUCCESS, meta.InitializeHeader());
            Assert.Equal(QSM_RESULT.SUCCESS, meta.InitializeDataPool());
            Assert.Equal(QSM_RESULT.SUCCESS, meta.InitializeProperties());
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<TABLE ID=\"0xC\" name=\"GLOBAL\" category=\"Global\"><INDEX name=\"module_id\" seq=\"0\" primaryIndex=\"true\"/><INDEX name=\"param_id\" seq=\"1\"/></TABLE>");
            TableDefinitions defs = new TableDefinitions();
            defs.AddTableDefinition(new TableDefinition(doc.DocumentElement));
            Assert.Equal(QSM_RESULT.SUCCESS, meta.InitializeCalData(defs, PARSE_MODE.JIT));
            return meta;
        }

        /// <summary>
        /// The two cases pair an uncompressed source saved unaligned with a compressed source saved
        /// word aligned.
        /// </summary>
        [Theory]
        [InlineData(false, false)]
        [InlineData(true, true)]
        public void ASavedFileOpensAgainWithTheChangedAndTheKeptData(bool compressed, bool saveWordAligned)
        {
            string saved = Path.Combine(Path.GetTempPath(), "qact-acdb-" + Guid.NewGuid().ToString("N") + ".acdb");
            using (ACDBMetaFile_Global meta = Open(WriteGlobalFile(2, compressed)))
            {
                Assert.Equal("SWP1", meta.VersionInfo.SWPName);
                // Property 78156 held 6 bytes in the pool and is set to 5. Property 78070 is left
                // alone, so the reopened file shows both the change and the untouched value.
                meta.SetGenericGlobalPropertyData(78156, new byte[] { 42, 43, 44, 45, 46 });
                // Replaces the 4-byte payload at offset 18 with 3 bytes.
                Assert.Equal(QSM_RESULT.SUCCESS, meta.SetCalData(0xC, Module, Param, new byte[] { 99, 98, 97 }, false));
                Assert.Equal(QSM_RESULT.SUCCESS, meta.SaveFile(saved, saveWordAligned));
            }

            using (ACDBMetaFile_Global reopened = Open(saved))
            {
                byte[] changed, kept, cal;
                reopened.GetGlobalPropertyData(78156, out changed);
                reopened.GetGlobalPropertyData(78070, out kept);
                Assert.Equal(QSM_RESULT.SUCCESS, reopened.GetCalData(0xC, Module, Param, out cal));
                Assert.Equal(new byte[] { 42, 43, 44, 45, 46 }, changed);
                Assert.Equal(new byte[] { 1, 2, 3, 4 }, kept);
                Assert.Equal(new byte[] { 99, 98, 97 }, cal);
                // The revision is the third part of the software version 1.2.3 written by
                // WriteGlobalFile, so the check shows it survives the save.
                Assert.Equal(3u, reopened.VersionInfo.Revision);
            }
        }

        [Fact]
        public void AWordAlignedFileKeepsItsOffsetsWhenAnAddedValueIsChangedAgain()
        {
            // A second parameter index that has no entry in the source file.
            SecondaryIndices param2 = new SecondaryIndices(0x201u);
            string aligned = WriteFile(2, ACDBFileTypes.GLOBAL, false, chunk =>
            {
                chunk(ACDBChunkIds.SWNAMECHUNKID, Encoding.ASCII.GetBytes("SWP1"));
                chunk(ACDBChunkIds.SWVERSCHUNKID, U(1, 2, 3));
                // Marks the source file as word aligned.
                chunk(ACDBChunkIds.WORDALIGNEDCHUNKID, U(1));
                chunk(ACDBChunkIds.DATAPOOLCHUNKID, new byte[] { 4, 0, 0, 0, 1, 2, 3, 4, 4, 0, 0, 0, 5, 6, 7, 8 });
                // Property 78070 at offset 0 and the GLOBAL entry at offset 8 each point at one of
                // the two 8-byte pool payloads.
                chunk(ACDBChunkIds.GLOBALPROPLUTCHUNKID, U(1, 78070, 0));
                chunk(ACDBChunkIds.GLOBALLUTCHUNKID, U(1, 0x100, 0x200, 8));
            });
            string saved = Path.Combine(Path.GetTempPath(), "qact-acdb-" + Guid.NewGuid().ToString("N") + ".acdb");
            using (ACDBMetaFile_Global meta = Open(aligned))
            {
                // The first value is added to the pool, the second one after it, then the first
                // is changed again in place (same length).
                Assert.Equal(QSM_RESULT.SUCCESS, meta.SetCalData(0xC, Module, Param, new byte[] { 1, 1, 1 }, false));
                Assert.Equal(QSM_RESULT.SUCCESS, meta.SetCalData(0xC, Module, param2, new byte[] { 9, 9, 9, 9 }, true));
                Assert.Equal(QSM_RESULT.SUCCESS, meta.SetCalData(0xC, Module, Param, new byte[] { 2, 2, 2 }, false));
                Assert.Equal(QSM_RESULT.SUCCESS, meta.SaveFile(saved, true));
            }

            using (ACDBMetaFile_Global reopened = Open(saved))
            {
                byte[] first, second;
                Assert.Equal(QSM_RESULT.SUCCESS, reopened.GetCalData(0xC, Module, Param, out first));
                Assert.Equal(QSM_RESULT.SUCCESS, reopened.GetCalData(0xC, Module, param2, out second));
                // Reading both values back checks that changing the first value again did not
                // shift or overwrite the second one, which was stored after it.
                Assert.Equal(new byte[] { 2, 2, 2 }, first);
                Assert.Equal(new byte[] { 9, 9, 9, 9 }, second);
            }
        }

        [Fact]
        public void ACommonTableEntryAfterAnEmptyOneIsFound()
        {
            // Device 10 has an empty entry (no content, no data offsets); device 11 comes after it.
            string path = WriteFile(2, ACDBFileTypes.AUDIOVOICE, false, chunk =>
            {
                chunk(ACDBChunkIds.SWNAMECHUNKID, Encoding.ASCII.GetBytes("SWP1"));
                chunk(ACDBChunkIds.SWVERSCHUNKID, U(1, 2, 3));
                chunk(ACDBChunkIds.DEVCATCHUNKID, U(1));
                chunk(ACDBChunkIds.DATAPOOLCHUNKID, new byte[] { 4, 0, 0, 0, 1, 2, 3, 4 });
                // A count of 2 and then two five-word entries, each led by device, app type and
                // sample rate. The entry for device 11 is the second one, and both of its trailing
                // words are 0.
                chunk(ACDBChunkIds.AUDPROCLUTCHUNKID, U(2, 10, 20, 48000, 12, 8, 11, 20, 48000, 0, 0));
                chunk(ACDBChunkIds.AUDPROCDFTCHUNKID, U(1, 0x100, 0x200, 0));
                chunk(ACDBChunkIds.AUDPROCDOTCHUNKID, U(1, 0, 0));
            });
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;
            using (ACDBMetaFile_AudioVoice meta = new ACDBMetaFile_AudioVoice(ACDBV3File.CreateInstance(path, ref result), new DefinitionsManager()))
            {
                Assert.Equal(QSM_RESULT.SUCCESS, meta.InitializeHeader());
                Assert.Equal(QSM_RESULT.SUCCESS, meta.InitializeDataPool());
                Assert.Equal(QSM_RESULT.SUCCESS, meta.InitializeProperties());
                XmlDocument doc = new XmlDocument();
                // dev_id is the primary index, and app type, sample rate, module and parameter
                // follow as secondary indices in seq order. That is the order of the
                // SecondaryIndices passed to GetCalData below.
                doc.LoadXml("<TABLE ID=\"0x1\" name=\"AUDPROC\" category=\"Audio\"><INDEX name=\"dev_id\" seq=\"0\" primaryIndex=\"true\"/><INDEX name=\"appType_id\" seq=\"1\"/>"
                    + "<INDEX name=\"Samplerate\" seq=\"2\"/><INDEX name=\"module_id\" seq=\"3\"/><INDEX name=\"param_id\" seq=\"4\"/></TABLE>");
                TableDefinitions defs = new TableDefinitions();
                defs.AddTableDefinition(new TableDefinition(doc.DocumentElement));
                Assert.Equal(QSM_RESULT.SUCCESS, meta.InitializeCalData(defs, PARSE_MODE.JIT));

                byte[] data;
                // Finding device 11 means stepping past device 10's entry. The expected bytes 1,
                // 2, 3, 4 are the pool's only payload, at offset 0.
                Assert.Equal(QSM_RESULT.SUCCESS, meta.GetCalData(0x1, new PrimaryIndices(11u), new SecondaryIndices(20u, 48000u, 0x100u, 0x200u), out data));
                Assert.Equal(new byte[] { 1, 2, 3, 4 }, data);
            }
        }

        [Fact]
        public void AFileThatCouldNotBeWrittenStaysModified()
        {
            // The GUID folder is never created, so writing saved.acdb inside it fails.
            string unwritable = Path.Combine(Path.GetTempPath(), "qact-missing-" + Guid.NewGuid().ToString("N"), "saved.acdb");
            bool isModified;
            using (ACDBMetaFile_Global meta = Open(WriteGlobalFile(2, false)))
            {
                Assert.Equal(QSM_RESULT.SUCCESS, meta.SetCalData(0xC, Module, Param, new byte[] { 99, 98, 97 }, false));
                Assert.NotEqual(QSM_RESULT.SUCCESS, meta.SaveFile(unwritable, false));
                // After the failed save the file must still report itself as modified, so the
                // unsaved change is not treated as saved.
                meta.IsFileModified(out isModified);
                Assert.True(isModified);
            }

            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;
            // An AMDB file holding only a built-in chunk whose data is the word 1; SetAMDBData
            // below replaces it with the word 2.
            string amdb = WriteFile(2, ACDBFileTypes.AMDB, false, chunk => chunk(ACDBChunkIds.AMDBBUILTINCHUNKID, U(1)));
            using (ACDBMetaFile_AMDB meta = new ACDBMetaFile_AMDB(ACDBV3File.CreateInstance(amdb, ref result), new DefinitionsManager()))
            {
                Assert.Equal(QSM_RESULT.SUCCESS, result);
                meta.SetAMDBData(ACDBChunkIds.AMDBBUILTINCHUNKID, U(2));
                Assert.NotEqual(QSM_RESULT.SUCCESS, meta.SaveFile(unwritable, false));
                meta.IsFileModified(out isModified);
                Assert.True(isModified);
            }
        }

        [Fact]
        public void OpenRefusesAnotherFormatVersionOrATruncatedFile()
        {
            // result starts at SUCCESS, so each following assert shows that CreateInstance wrote
            // the error code. The same variable is reused for both calls.
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            // A file of format major version 3 is refused.
            Assert.Null(ACDBV3File.CreateInstance(WriteGlobalFile(3, false), ref result));
            Assert.Equal(QSM_RESULT.ERROR_INVALID_FILE_FORMAT, result);

            string truncated = WriteGlobalFile(2, false);
            byte[] bytes = File.ReadAllBytes(truncated);
            // Cutting 3 bytes off the end leaves less body than the stored length in the header
            // announces.
            File.WriteAllBytes(truncated, new ArraySegment<byte>(bytes, 0, bytes.Length - 3).ToArray());
            Assert.Null(ACDBV3File.CreateInstance(truncated, ref result));
            Assert.Equal(QSM_RESULT.ERROR_LENGTH_MISMATCH, result);
        }
    }
}
