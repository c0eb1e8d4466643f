/*
 * Declares a delegate that fetches a predefined payload for a PID and PIDVer and passes it back
 * through an out byte array.
 */
using System;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.OpenDSPDataProcessor;
using ResourcesLibrary;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.SystemDefaultDataManagerNS
{
    public delegate QSM_RESULT GetPIDPredefinitionPayload(uint PID, uint PIDVer, out Byte[] payload);
}
