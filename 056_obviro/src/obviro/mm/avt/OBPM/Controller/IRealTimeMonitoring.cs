/*
 * Controller-side real-time events for MCPS and heap figures, MIPS/memory text, statistics bytes,
 * operator add/delete lists, capability view requests, target readiness and connection changes.
 * Apart from the capability view event, each has a model-side counterpart with the same
 * parameters.
 */
namespace obviro.mm.avt.OBPM.Controller
{
    // Interface to Realtime monitoring related Models
    public interface IRealTimeMonitoring
    {
        event DelegateOnlineContrUpdateMCPS OnOnlineContrUpdateMCPS;
        event DelegateOnlineContrUpdateHeap OnOnlineContrUpdateHeap;
        event DelegateOnlineContrUpdateMIPSMemory OnOnlineContrUpdateMIPSMemory;
        event DelegateOnlineContrUpdateStatistics OnOnlineContrUpdateStatistics;
        event DelegateOnlineContrUpdateOperators OnOnlineContrUpdateOperators;
        event DelegateOnlineContrShowCapabilityView OnOnlineContrShowCapabilityView;
        event DelegateOnlineContrTargetNotReady OnOnlineContrTargetNotReady;
        event DelegateOnlineCntrConnChanged OnOnlineContrEventConnChanged;
    }
}
