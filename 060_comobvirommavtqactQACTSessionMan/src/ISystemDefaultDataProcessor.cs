/*
 * Declares the contract for system default data: setting it up and disposing of it, fetching
 * default payload bytes for ACDB-table or non-ACDB-table descriptions, and setting the carrier and
 * volume level counts.
 */
using com.obviro.mm.avt.qact.QACTSessionManagerNS.SystemDefaultDataManagerNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    public interface ISystemDefaultDataProcessor
    {
        QSMResult InitSystemDefaultData();
        QSMResult DisposeSystemDefaultData();
       /// <summary>
       /// The two overloads are chosen at compile time by the descriptor type passed in.
       /// </summary>
       QSMResult GetSystemDefaultData(AcdbTableDefaultDataInfo defltDataInfo, out byte[] payload);
        QSMResult GetSystemDefaultData(NoneAcdbTableDefaultDataInfo defltDataInfo, out byte[] payload);
        QSMResult SetCarrier(uint carrierID);
        QSMResult SetTotalAudioVolumeLevels(uint num_levels);
        QSMResult SetTotalVoiceVolumeLevels(uint num_levels);
    }
}
