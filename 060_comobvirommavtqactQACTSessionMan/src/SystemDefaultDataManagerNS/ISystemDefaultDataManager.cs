/*
 * Declares how default data payloads are fetched and how the carrier and volume-level counts are
 * set; the GetSystemDefaultData overload is picked by argument type (ACDB table entry or non-table
 * item), and each member returns a QSMResult.
 */
using System.Diagnostics.CodeAnalysis;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using ResourcesLibrary;
using System.IO.MemoryMappedFiles;
using com.obviro.mm.avt.qact;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.SystemDefaultDataManagerNS
{
    /// <summary>
    /// Values start at 1, so a default-initialized value (0) matches no named member.
    /// </summary>
    public enum NoneTableDefaultDataInfoType
    {
        AvSyncData = 1,
        AfeRtcData = 2,
    }
    public interface ISystemDefaultDataManager
    {
        QSMResult GetSystemDefaultData(AcdbTableDefaultDataInfo defltDataInfo, out byte[] payload);
        QSMResult GetSystemDefaultData(NoneAcdbTableDefaultDataInfo defltDataInfo, out byte[] payload);
        QSMResult SetCarrier(uint carrierID);
        QSMResult SetTotalAudioVolumeLevels(uint num_levels);
        QSMResult SetTotalVoiceVolumeLevels(uint num_levels);
    }
}
