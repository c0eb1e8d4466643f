/*
 * Provides the shared base for the WPF views: it keeps the owner window, view context and
 * controller passed in at construction, plus per-view state (calibration mode, module and operator
 * IDs, module-selected flag) that derived views fill in. Log messages go to the shared log window
 * through the logger singleton, but only once ViewHolder has log control IDs. The close, load,
 * calibration and module-switch members are do-nothing virtual hooks that derived views override.
 */
using System.Windows.Controls;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.OBPM.Controller;
using System.Windows;

namespace OBPM.OBPMView
{
    /// <summary>
    /// Holds no logic of its own beyond storing references and forwarding log text; behaviour comes
    /// from overrides.
    /// </summary>
    class BaseOBPMViewWpf : UserControl
    {
        #region Data Members

        protected const string ViewLogTag = "OBPMView";
        protected const string STR_NO_MODULE = "No Module Selected";

        protected Window _ownerWindow;

        protected DBViewContext m_viewContext;
        protected IBaseController m_controller;

        protected CALMODE m_bCalMode;
        /// <summary>
        /// Starts false and both IDs start at zero; the constructor does not touch them, so a
        /// derived view must set them before relying on a selection.
        /// </summary>
        protected bool m_bModuleSelected = false;

        protected uint m_moduleID = 0;
        protected uint m_operatorID = 0;

        #endregion

        #region Constructor Functions

        /// <summary>
        /// The constructor only stores the three references and does not check them for null.
        /// </summary>
        public BaseOBPMViewWpf(Window ownerWindow, DBViewContext viewContext, IBaseController controller)
        {
            _ownerWindow = ownerWindow;

            m_viewContext = viewContext;
            m_controller = controller;
        }

        #endregion

        #region Event Handling
        protected virtual void UpdateLogWindow(string logMessage)
        {
            // When ViewHolder has no log control IDs yet, the message is dropped silently rather
            // than queued.
            if (ViewHolder.ViewHolderLogControlIDs != null)
            {
                Logger.Instance.Log(LogMsgTypes.Information, ViewLogTag, logMessage, ViewHolder.ViewHolderLogControlIDs);
            }
        }

        protected virtual void UpdateLogWindow(string shortMessage, string detailedMessage)
        {
            if (ViewHolder.ViewHolderLogControlIDs != null)
            {
                // Same null check as the one-argument overload, but uses LogEx so the detailed
                // text is kept alongside the short message.
                Logger.Instance.LogEx(LogMsgTypes.Information, ViewLogTag, shortMessage, detailedMessage, ViewHolder.ViewHolderLogControlIDs);
            }
        }
        #endregion

        #region Close related

        /// <summary>
        /// The base returns false; callers get a meaningful answer only from a derived view that
        /// overrides this.
        /// </summary>
        public virtual bool Close()
        {
            return false;
        }

        public virtual void QuitAppforDevDisconnect()
        {
        }

        #endregion

        #region Other functions
        public virtual void ViewLoaded()
        {
        }

        protected virtual bool GetCalibrationData(com.obviro.mm.avt.qact.OBPMSessionManager.CALIBDATATYPE calReadTye)
        {
            return false;

        }

        protected virtual bool SetDataAndUpdateCalibrationView(bool settingData)
        {
            return false;
        }
        public virtual void SwitchModuleOROperatoreForViewChange() {
        }
        #endregion

    }
}
