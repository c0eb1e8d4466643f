/*
 * Exposes settable int figures for a heap and a pool: current, size and minimum for each.
 */
namespace OBPM.OBPMView.GraphEditorControls
{
    public interface IHeap
    {
        // heap
        int heapCur { get; set; }
        int heapSize { get; set; }
        int heapMin { get; set; }

        // pool
        int poolCur { get; set; }
        int poolSize { get; set; }
        int poolMin { get; set; }
    }
}
