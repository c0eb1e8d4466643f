using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace QACT.QACTView
{
    /// <summary>
    /// A class to context data that will be passed in from calling client
    /// </summary>
    public class DBViewContext
    {
        /// <summary>
        /// Interface holds the enum val defining calibration type
        /// </summary>
        public obviro.mm.avt.QACT.Controller.CALMODE CalibrationMode { get; set; }
        /// <summary>
        /// Name of the codec
        /// </summary>
        public string CodecName { get; set; }
        /// <summary>
        /// Unqiue id associated with a topology
        /// </summary>
        public uint TopologyId { get; set; }

        /// <summary>
        /// Every property starts at its default (null codec name, zero topology ID), so the caller
        /// must set them after construction.
        /// </summary>
        public DBViewContext() { }

    }
}
