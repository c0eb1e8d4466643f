using System.Collections.Generic;
using System.Windows.Controls;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

namespace QACT.QACTView
{
    /// <summary>
    /// A view of the view holder's tabs (database view, topology view and their RTC forms).
    /// </summary>
    internal abstract class BaseViewWpf : UserControl
    {
        /// <summary>
        /// Shows the session data again; false on failure.
        /// </summary>
        public abstract bool Refresh();

        /// <summary>
        /// Shows the given RTC session data. A view without an RTC form refreshes from the
        /// session.
        /// </summary>
        public virtual bool Refresh(XmlNode sessionData)
        {
            return Refresh();
        }

        /// <summary>
        /// Called before the view is closed; false keeps it open.
        /// </summary>
        public abstract bool Close();

        /// <summary>
        /// Called before another tab is selected; false keeps this view selected.
        /// </summary>
        public abstract bool GetViewSwitchStatus();

        /// <summary>
        /// The disabled modules changed. The views read them from the controller when they
        /// refresh, which the view holder does next.
        /// </summary>
        public virtual void UpdateDSPModuleInfo(List<uint> disabledModuleIds)
        {
        }

        /// <summary>
        /// Enables the RTC Get button of a view that has one.
        /// </summary>
        public virtual void UpdateGetRtcButton(bool isEnable, Dictionary<TABLE_INDEX, uint> selectedIndices)
        {
        }

        /// <summary>
        /// Enables the RTC Set button of a view that has one.
        /// </summary>
        public virtual void UpdateSetRtcButton(bool isEnable, Dictionary<TABLE_INDEX, uint> selectedIndices)
        {
        }

        /// <summary>
        /// Turns the automatic RTC refresh of a view that has one on or off.
        /// </summary>
        public virtual void IsAutoRefreshRtc(bool isEnable, Dictionary<TABLE_INDEX, uint> selectedIndices)
        {
        }
    }
}
