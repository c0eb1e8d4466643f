/*
 * Model-side real-time events for MCPS and heap figures, MIPS/memory text, statistics bytes,
 * operator changes, target readiness and connection changes. Each takes the same parameters as its
 * controller counterpart.
 */
namespace obviro.mm.avt.OBPM.Model
{
    // Interface for monitoring target.
    public interface IRealTimeMonitoring
    {
        event DelegateOnlineModelUpdateMCPS OnOnlineModelEventUpdateMCPS;
        
        event DelegateOnlineModelUpdateHeap OnOnlineModelEventUpdateHeap;
        
        event DelegateOnlineModelUpdateMIPSMemory OnOnlineModelEventUpdateMIPSMemory;

        event DelegateOnlineModelUpdateStatistics OnOnlineModelEventUpdateStatistics;

        event DelegateOnlineModelUpdateOperators OnOnlineModelEventUpdateOperators;

        event DelegateOnlineModelTargetNotReady OnOnlineModelEventTargetNotReady;

        event DelegateOnlineModelConnChanged OnOnlineModelEventConnChanged;
    }
}
