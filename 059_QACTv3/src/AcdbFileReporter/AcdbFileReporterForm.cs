#define ENABLE_DEFAULT_CONSTRUCTOR

using System.Windows.Forms;


namespace AcdbFileReporter
{
    /// <summary>
    /// This is the main form thats supplied with the plugin
    /// </summary>
    public class AcdbFileReporterForm : Form
    {
        #if ENABLE_DEFAULT_CONSTRUCTOR
        /// <summary>
        /// Default constructor
        /// </summary>
        public AcdbFileReporterForm()
        {
        }
        #endif
    }

}
