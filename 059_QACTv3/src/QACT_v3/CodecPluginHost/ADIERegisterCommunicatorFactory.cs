/*
 * Picks the ADIE register communicator class that matches the driver version reported by the
 * connected target, with one overload for each kind of connection plugin. Each overload queries
 * the version, maps the major and minor numbers through nested switches to a concrete
 * communicator, and logs and returns null for any pair it does not know. The out CPResult carries
 * the version query's outcome, so it can report success even when null is returned; callers must
 * test the returned communicator for null.
 */
using System;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin;
namespace QACT_v3.CodecPluginHost
{
    class ADIERegisterCommunicatorFactory
    {
        private const string LOG_TAG = "ADIERegisterCommunicatorFactory";
        public static IADIERegisterCommunicator GetADIERegisterCommunicator(IMSM_ConnectionPlugin baseTargetCommunicator, out CPResult tcResult)
        {
            TCVersionInfo adieDriverVersionInfo;
            // The version query's result is handed back to the caller unchanged through tcResult,
            // whether it succeeded or failed.
            tcResult = baseTargetCommunicator.GetADIERTCVersionInfo(out adieDriverVersionInfo);
            if (tcResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                uint adieRTCMajorRevision = adieDriverVersionInfo.Major;
                uint adieRTCMinorRevision = adieDriverVersionInfo.Minor;
                switch (adieRTCMajorRevision)
                {
                    // Only major revision 1 is known. For example, 1.1 yields
                    // ADIERegisterCommunicator_V_1_0 holding minor 1, and 1.2 yields the V_1_2
                    // class.
                    case 1:
                        switch (adieRTCMinorRevision)
                        {
                            case 0:
                            case 1:
                                return new ADIERegisterCommunicator_V_1_0(baseTargetCommunicator, adieRTCMajorRevision, adieRTCMinorRevision);
                            case 2:
                                return new ADIERegisterCommunicator_V_1_2(baseTargetCommunicator, adieRTCMajorRevision, adieRTCMinorRevision);
                            // An unknown minor, such as 1.3, only logs and breaks out to the
                            // shared null return below, while tcResult still reports success.
                            default:
                                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Unsupported ADIE RTC Minor Revision = " + adieRTCMinorRevision + " where as Major Revision = " + adieRTCMajorRevision);
                                break;
                        }
                        break;
                    default:
                        Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Unsupported ADIE RTC Major Revision = " + adieRTCMajorRevision);
                        break;
                }
                return null;
            }
            // Reached only when the version query itself failed; tcResult then holds that failure
            // code.
            Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Unable to fetch the ADIE RTC Version Information from Target and the error code = " + tcResult.Code);
            return null;
        }
        public static IADIERegisterCommunicator GetADIERegisterCommunicator(IWHS_ConnectionPlugin baseTargetCommunicator, out CPResult tcResult)
        {
            // The driver revision handed to the WHS communicators is fixed at 1.2 whatever the
            // target reports. The service version read below only chooses which class to build.
            uint DriverMajorRevision = 1;
            uint DriverMinorRevision = 2;
            uint DCV_MajorVersion = 0;
            uint DCV_MinorVersion = 0;
            tcResult = baseTargetCommunicator.GetDriverServiceVersion(out DCV_MajorVersion, out DCV_MinorVersion);
            if (tcResult.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Failed to retrieve driver service version");
                return null;
            }
            else
            {
                // A fresh success result replaces the one from the version query, so the caller
                // sees success here even if the switch below returns null.
                tcResult = new obviro.mm.avt.QACT.ConnectionManager.CPResult(obviro.mm.avt.QACT.ConnectionManager.CPResult.CP_RESULT_TYPE.INFO, obviro.mm.avt.QACT.ConnectionManager.CPResult.CP_RESULT.TC_SUCCESS, "");
            }
            switch (DCV_MajorVersion)
            {
                case 1:
                    switch (DCV_MinorVersion)
                    {
                        case 0:
                            // Service version 1.0 gets the first WHS communicator and 1.1 gets the
                            // V2 class; both receive the fixed 1.2 driver revision.
                            return new ADIERegisterCommunicator_WHS(baseTargetCommunicator, DriverMajorRevision, DriverMinorRevision);
                        case 1:
                            return new ADIERegisterCommunicator_WHS_V2(baseTargetCommunicator, DriverMajorRevision, DriverMinorRevision);
                        default:
                            Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Unsupported ADIE RTC Driver Minor Revision = " + DCV_MinorVersion + " where as Driver Major Revision = " + DCV_MajorVersion);
                            break;
                    }
                    break;
                default:
                    Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Unsupported ADIE RTC Driver Major Revision = " + DCV_MajorVersion);
                    break;
            }
            return null;
        }
    }
}
