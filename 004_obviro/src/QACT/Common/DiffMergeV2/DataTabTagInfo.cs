/*
 * A sequential-layout struct that pairs each side's primary indices with its secondary parameter
 * indices, with one pair for the left node and one for the right.
 */
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.Runtime.InteropServices;
namespace QACT.Common.DiffMergeV2
{
    [StructLayout(LayoutKind.Sequential)]
    public struct dataTabTagInfo
    {
        public PrimaryIndices LeftNodePrimeIds;
        public SecondaryIndices LeftNodeParamGuid;
        public PrimaryIndices RightNodePrimeIds;
        public SecondaryIndices RightNodeParamGuid;
    }
}
