/*
 * Checks subgraph comparison and recording-file parsing. Two subgraphs are compared as a whole and
 * item by item: they share one module, differ in another module's instance ID, and each holds a
 * module and a connection of its own. Small record files and a stereo WAVE file are written to
 * unique temp paths and read back through the parsers, and each assertion gives the values
 * expected after parsing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.Parsers;
using WaveFileLibrary;
using Xunit;

namespace QACT.Tests.UtilityLib
{
    public class GraphAndRecordingTests
    {
        /// <summary>
        /// The GUID in "N" form is 32 hex digits without hyphens, so each call yields a fresh name
        /// and tests running side by side never share a file.
        /// </summary>
        private static string TempFile(string extension)
        {
            return Path.Combine(Path.GetTempPath(), "qact-" + Guid.NewGuid().ToString("N") + extension);
        }

        /// <summary>
        /// Builds a module with no input or output ports and 0 as its fourth argument, so the
        /// modules below differ only in module ID, instance ID and name.
        /// </summary>
        private static ModuleData Module(uint mid, ushort iid, string name)
        {
            return new ModuleData(mid, iid, name, 0, new List<IPort>(), new List<IPort>());
        }

        [Fact]
        public void SubGraphDifferencesClassifyModulesAndConnectionsOfBothSides()
        {
            var current = new SubGraphData(1, "sg");
            current.AddModuleData(Module(0x10, 1, "A"));
            current.AddModuleData(Module(0x20, 2, "B"));
            current.AddModuleData(Module(0x30, 3, "C"));
            Assert.True(current.AddModuleConnection(new ModuleConnectionInfo(0x10, 1, 1, 0x20, 2, 2)));
            // Adding an identical connection a second time returns false, so a subgraph keeps at
            // most one copy of each connection.
            Assert.False(current.AddModuleConnection(new ModuleConnectionInfo(0x10, 1, 1, 0x20, 2, 2)));

            var other = new SubGraphData(1, "sg");
            other.AddModuleData(Module(0x10, 1, "A"));
            // Same module ID 0x20 as in the current subgraph, but instance ID 9 instead of 2.
            other.AddModuleData(Module(0x20, 9, "B"));
            other.AddModuleData(Module(0x40, 4, "D"));
            other.AddModuleConnection(new ModuleConnectionInfo(0x10, 1, 1, 0x40, 4, 2));

            // CompareTo returns one code for the whole subgraph, and the changed instance ID of
            // module 0x20 is the code the test expects it to report.
            Assert.Equal(DIFF_CODE.MODULE_INSTANCE_ID, current.CompareTo(other));

            Dictionary<IModuleData, DIFF_TYPE> modules;
            Dictionary<IModuleConnectionInfo, DIFF_TYPE> connections;
            current.GetDifferences(other, out modules, out connections);
            // Ordered by module ID 0x10, 0x20, 0x30, 0x40: A matches (SAME), B differs in instance
            // ID (DIFFERENT), C exists only on the calling side (NEW) and D only on the compared
            // side (NOT_FOUND).
            Assert.Equal("SAME DIFFERENT NEW NOT_FOUND",
                         string.Join(" ", modules.OrderBy(m => m.Key.ModuleId).Select(m => m.Value)));
            // Connection 0x10 to 0x20 exists only in current (NEW) and 0x10 to 0x40 only in other
            // (NOT_FOUND), so ordering by remote module ID gives NEW then NOT_FOUND.
            Assert.Equal("NEW NOT_FOUND",
                         string.Join(" ", connections.OrderBy(c => c.Key.RemoteModuleId).Select(c => c.Value)));
        }

        [Fact]
        public void ASubGraphConnectionDifferingInOnePortReportsThatPort()
        {
            // The comparisons below change only the fourth argument (1 to 3), reported as the
            // source-pin code, or the eighth argument (2 to 3), reported as the target-port code.
            var connection = new SubGraphConnectionInfo(1, 0x10, 1, 1, 2, 0x20, 2, 2);

            Assert.Equal(DIFF_CODE.SAME, connection.CompareTo(new SubGraphConnectionInfo(1, 0x10, 1, 1, 2, 0x20, 2, 2)));
            Assert.Equal(DIFF_CODE.SUBGRAPH_CONNECTION_SOUREC_PIN, connection.CompareTo(new SubGraphConnectionInfo(1, 0x10, 1, 3, 2, 0x20, 2, 2)));
            Assert.Equal(DIFF_CODE.SUBGRAPH_CONNECTION_TARGET_PORT, connection.CompareTo(new SubGraphConnectionInfo(1, 0x10, 1, 1, 2, 0x20, 2, 3)));
        }

        [Fact]
        public void RtmRecordsGiveOneValueEachAndADividedPairGivesZeroForAZeroDivisor()
        {
            string file = TempFile(".bin");
            using (var writer = new BinaryWriter(File.Create(file)))
            {
                // Each record is an int32 length of 4 followed by two int16 values, written
                // little-endian: first (10, 4), then (7, 0).
                foreach (var pair in new[] { new short[] { 10, 4 }, new short[] { 7, 0 } })
                {
                    writer.Write(4);
                    writer.Write(pair[0]);
                    writer.Write(pair[1]);
                }
            }

            // Reading one Int16 at offset 2 gives each record's second value: 4 and 0.
            Assert.Equal(new[] { 4.0, 0.0 },
                         RtmFileParser.ParseRtmData(file, 0, typeof(Int16), 2, QFACTOR.NONE, null, null, OPERATOR.NONE));
            // Reading the values at offsets 0 and 2 and dividing gives 10 / 4 = 2.5, while 7 / 0
            // yields 0 instead of an infinity.
            Assert.Equal(new[] { 2.5, 0.0 },
                         RtmFileParser.ParseRtmData(file, 0, null, 0, QFACTOR.NONE, new List<int> { 0, 2 },
                                                    new List<Type> { typeof(Int16), typeof(Int16) }, OPERATOR.DIVIDE_2VAR));
            // MUL over the same two values gives 10 * 4 = 40 and 7 * 0 = 0.
            Assert.Equal(new[] { 40.0, 0.0 },
                         RtmFileParser.ParseRtmData(file, 0, null, 0, QFACTOR.NONE, new List<int> { 0, 2 },
                                                    new List<Type> { typeof(Int16), typeof(Int16) }, OPERATOR.MUL));
            // With a single value at offset 0, MUL leaves each value unchanged: 10 and 7.
            Assert.Equal(new[] { 10.0, 7.0 },
                         RtmFileParser.ParseRtmData(file, 0, typeof(Int16), 0, QFACTOR.NONE, null, null, OPERATOR.MUL));
            // LOG10 of the first values gives log10(10) = 1 and log10(7).
            Assert.Equal(new[] { 1.0, Math.Log10(7) },
                         RtmFileParser.ParseRtmData(file, 0, typeof(Int16), 0, QFACTOR.NONE, null, null, OPERATOR.LOG10));
        }

        [Fact]
        public void RtmRecordLongerThanTheFileIsRefused()
        {
            string file = TempFile(".bin");
            // The length prefix says 16 bytes but only two payload bytes follow, and the parser is
            // expected to return null rather than a partial result.
            File.WriteAllBytes(file, new byte[] { 16, 0, 0, 0, 1, 2 });

            Assert.Null(RtmFileParser.ParseRtmData(file, 0, typeof(Byte), 0, QFACTOR.NONE, null, null, OPERATOR.NONE));
        }

        [Fact]
        public void StereoWaveWrittenByTheWriterSplitsIntoOneFilePerChannel()
        {
            string wave = TempFile(".wav");
            // Two channels at 48000 Hz with 16-bit samples.
            WAVFileWriter writer = WAVFileWriter.GetInstance(wave, 2, 48000, 16);
            // Samples are interleaved left then right, giving left 1, 2, 3 and right -1, -2, -3.
            foreach (short sample in new short[] { 1, -1, 2, -2, 3, -3 })
            {
                Assert.True(writer.Add16bitSample(sample));
            }
            // The writer is closed before the same path is opened for reading.
            writer.Close();

            WAVFileReader reader = WAVFileReader.GetInstance(wave);
            Assert.Equal(48000u, reader.SampleRate);
            Assert.Equal((ushort)2, reader.NumOfChannels);

            int samplesPerChannel = 0;
            // The parser fills samplesPerChannel through ref: six samples over two channels give
            // 3.
            List<PcmFileInfo> channels = PcmFileParser.ParseWavPcmData(wave, ref samplesPerChannel);
            Assert.Equal(3, samplesPerChannel);
            // Each channel file is expected to hold only its raw 16-bit samples from byte 0, since
            // ReadSamples decodes them with no header.
            Assert.Equal(new short[] { 1, 2, 3 }, ReadSamples(channels[0].FileName));
            Assert.Equal(new short[] { -1, -2, -3 }, ReadSamples(channels[1].FileName));
        }

        /// <summary>
        /// Decodes each pair of bytes with BitConverter in machine byte order, and the integer
        /// division drops a trailing odd byte.
        /// </summary>
        private static short[] ReadSamples(string file)
        {
            byte[] bytes = File.ReadAllBytes(file);
            return Enumerable.Range(0, bytes.Length / 2).Select(i => BitConverter.ToInt16(bytes, 2 * i)).ToArray();
        }
    }
}
