/*
 * Checks the merge delegate that FPDiffMerge hands out. Both payloads are a 32-bit record count
 * followed by 8-byte records for channels 1, 2 and 3. Source records replace the destination
 * records of the same channel, and destination records the source lacks are kept. The merged
 * result is written back into the destination array passed by ref.
 */
using System.Collections.Generic;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.IIRFeaturePlugin.DiffMerge;
using Xunit;

namespace QACT.Tests.IIR
{
    public class FPDiffMergeTests
    {
        private class MetaInfo : IDiffMergeMetaInfo
        {
            public uint ModuleID { get { return 0x0001031F; } }
            public uint ParamID { get { return 0x0001031C; } }
        }

        /// <summary>
        /// Writes the 4-byte count exactly as given, in BitConverter's host byte order, then
        /// appends the records. The count is not checked against how many records follow.
        /// </summary>
        private static byte[] Records(int count, params byte[][] records)
        {
            List<byte> bytes = new List<byte>(System.BitConverter.GetBytes(count));
            foreach (byte[] record in records)
                bytes.AddRange(record);
            return bytes.ToArray();
        }

        [Fact]
        public void EnableMergeKeepsDestinationChannelsThatTheSourceLacks()
        {
            byte[] src = Records(2, new byte[] { 1, 1, 0, 0, 0, 0, 0, 0 }, new byte[] { 2, 1, 0, 0, 0, 0, 0, 0 });
            byte[] dst = Records(3, new byte[] { 1, 0, 0, 0, 0, 0, 0, 0 }, new byte[] { 2, 0, 0, 0, 0, 0, 0, 0 },
                new byte[] { 3, 0, 9, 0, 0, 0, 0, 0 });

            MergeModuleDataDelegate merge;
            new FPDiffMerge().GetDiffMergeFunctionPointer(out merge);
            // Channel 3's record, with 9 in its third byte, is absent from src, so it must come
            // through unchanged. Channels 1 and 2 take src's 1 in their second byte.
            Assert.True(merge(new MetaInfo(), src, ref dst));

            byte[] expected = Records(3, new byte[] { 1, 1, 0, 0, 0, 0, 0, 0 }, new byte[] { 2, 1, 0, 0, 0, 0, 0, 0 },
                new byte[] { 3, 0, 9, 0, 0, 0, 0, 0 });
            Assert.Equal(expected, dst);
        }
    }
}
