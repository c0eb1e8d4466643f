/*
 * Declares a set of timed actions and a profiler contract. Start, Pause, Resume and Stop each take
 * the ACTION the call applies to.
 */
namespace obviro.mm.avt.Diagnostics.Profiler
{
    public enum ACTION
    {
        OpenFile,
        Connection,
        CW_Conversion,
        SaveFile,
        BatchCopy,
        BatchCopyPrep,
        DeviceDesignerSetOperation,
        CompareACDBFiles,
        Custom_1,
        Custom_2,
        Custom_3,
        Custom_4,
        Custom_5,
        ExportToXML,
        ImportFromXML
    }
    public interface IPerformanceProfiler
    {
        void Start(ACTION action);
        void Pause(ACTION action);
        void Resume(ACTION action);
        void Stop(ACTION action);
    }
}
