/*
 * Exposes two settable double values, mcps and free, for an MCPS reading.
 */
namespace OBPM.OBPMView.GraphEditorControls
{
    public interface IMCPS
    {
        double mcps
        {
            get;
            set;
        }

        double free
        {
            get;
            set;
        }
    }
}
