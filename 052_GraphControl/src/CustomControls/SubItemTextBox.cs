using System;
using System.Windows.Forms;

namespace CustomControls {
    /// <summary>
    /// Delegate declared for the AfterSubItemEdit event
    /// </summary>
    public delegate void AfterSubItemEdit(object sender, SubItemEditEventArgs args);
}
