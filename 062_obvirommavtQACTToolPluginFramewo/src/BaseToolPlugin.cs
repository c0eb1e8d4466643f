/*
 * Gives tool plugins a shared base: the file and connection methods of IToolPlugin stay abstract,
 * while a set of events lets a plugin ask its host to close, update the status bar, resize windows
 * or report online-connection progress. A derived plugin calls the protected helpers, and each
 * helper raises its matching event for the host to handle. Each helper invokes its event directly,
 * so the host must subscribe first, or the call throws NullReferenceException.
 */
using System;
using System.Windows.Controls;
using obviro.mm.avt.QACT.ConnectionManager;

namespace obviro.mm.avt.QACT.ToolPlugin_Framework
{
    public abstract class BaseToolPlugin : IToolPlugin
    {
        /// <summary>
        /// Subclasses assign this; if they don't, it keeps the default UNKNOWN, the enum's first
        /// member.
        /// </summary>
        public TOOLPLUGIN_TYPE ToolPlugin_Type { get; protected set; }

        public abstract bool IsSupported_OpenFile(string filePath);
        public abstract bool IsSupported_Connect(CONNECTION_TYPE connType);

        public abstract bool OpenFile(string filePath, out UserControl mainUI);
        public abstract bool Connect(IConnectedDeviceInfo connDevInfo);

        public abstract void Close();

        public event Action CloseApplicationEvent_TP;
        protected void CloseApplicationHandle()
        {
            CloseApplicationEvent_TP();
        }

        public event Action CloseSessionEvent_TP;
        protected void CloseSessionHandle()
        {
            CloseSessionEvent_TP();
        }


        public event Action<string> UpdateStatusBarEvent_TP;
        protected void UpdateStatusBar(string msg)
        {
            UpdateStatusBarEvent_TP(msg);
        }

        public event Action MinimizeWindowEvent_TP;
        protected void MinimizeWindow()
        {
            MinimizeWindowEvent_TP();
        }

        public event Action MouseMovementEvent_TP;
        protected void MouseMovementWindow()
        {
            MouseMovementEvent_TP();
        }

        public event MaximizeWindowDelegate MaximizeWindowEvent_TP;
        /// <summary>
        /// With several subscribers, only the last handler's return value is returned.
        /// </summary>
        protected bool MaximizeWindow()
        {
            return MaximizeWindowEvent_TP();
        }

        public event Action ViewQuickTipWindowEvent_TP;
        protected void ViewQuickTipWindow()
        {
            ViewQuickTipWindowEvent_TP();
        }

        public event Action<UserControl> OnOnlineConnectionComplete_TP;
        protected void OnlineConnectionComplete(UserControl obj)
        {
            OnOnlineConnectionComplete_TP(obj);
        }

        public event Action<string> OnOnlineConnectionProgressChanged_TP;
        protected void OnlineConnectionProgressChanged(string msg)
        {
            OnOnlineConnectionProgressChanged_TP(msg);
        }
    }
}
