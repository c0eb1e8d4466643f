/*
 * Switches on or off the quick tip start option and the view menu item.
 */
using System.Windows.Forms;
using OBPMLib;
using OBPM.OBPMView;
using Microsoft.Win32;

namespace OBPMLib
{
    public interface IOBPMToolPlugin
    {
        void EnableShowQuickTipOnStartMenu(bool b);
        void EnableViewQuickTipToolStripMenuItem(bool b);
    }
}
