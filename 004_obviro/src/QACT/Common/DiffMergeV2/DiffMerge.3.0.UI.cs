using System.Windows;
using System.Windows.Controls;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.QACT.Controller;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using obviro.mm.avt.Diagnostics.Logging;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;

namespace QACT.Common.DiffMergeV2
{
    public partial class DiffMergeV3 : Window
    {
    }
}
