using System.IO.MemoryMappedFiles;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.ACDBV3FileNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using ResourcesLibrary;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.Diagnostics;
using obviro.mm.avt.UtilityLib.Enums;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.ACDBV3FileNS
{
    /// <summary>
    /// This class is dedcicated meant for QACT only uses. This will give access to ACDB V3 file AMDB chunk
    /// </summary>
    internal interface IAMDBDataAccessor
    {
        /// <summary>
        /// Gets the complete AMDB file. 
        /// </summary>
        /// <param name="chunkID"></param>
        /// <param name="chunkdata"></param>
        /// <returns></returns>
        bool GetAMDBData(ulong chunkID, ref byte[] chunkdata);
        /// <summary>
        /// Writes the given chunk data under the chunk id. Returns false when the write did not
        /// succeed.
        /// </summary>
        bool SetAMDBData(ulong chunkID, byte[] chunkdata);

    }
}
