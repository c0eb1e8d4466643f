using obviro.mm.avt.OBPM.Controller;

namespace OBPM.OBPMView
{
    /// <summary>
    /// Context data that the view holder passes to the database view.
    /// </summary>
    public class DBViewContext
    {
        /// <summary>
        /// Offline or online mode of the session the view shows.
        /// </summary>
        public CALMODE CalibrationMode { get; set; }

        /// <summary>
        /// Basic or advanced mode of the data view.
        /// </summary>
        public ResourcesLibrary.Utils.CalViewBasicAdvancedType DataViewMode { get; set; }

        /// <summary>
        /// Name of the codec
        /// </summary>
        public string CodecName { get; set; }
    }
}
