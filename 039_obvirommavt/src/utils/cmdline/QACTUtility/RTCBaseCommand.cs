/*
 * Connects live commands to a phone. GetConnectedPhones reads the connection plugin settings from
 * qact.cfg in the application's base directory and asks the connection manager for the device
 * list. ConnectToPhone refreshes that list, picks the device whose name contains the given COM
 * port as a word, and connects an RTCController to it. DisconnectFromPhone releases the controller
 * connection and the manager. IsModuleWhiteListed needs the controller, so it can be used only
 * after ConnectToPhone has created it.
 */
using System;
using System.Collections.Generic;
using System.IO;

using obviro.mm.avt.QACT.Controller;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.UtilityLib.ConfigManager;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.utils.cmdline.QACTUtility
{
    abstract class RTCBaseCommand : BaseCommand
    {
        #region member varaiables

        protected RTCController m_RTCController;

        protected List<IConnectedDeviceInfo> m_lstConnectedDevices;

        protected ConnectionManager m_ConMgr;

        protected IConnectedDeviceInfo m_ConnectedDevice;
        #endregion

        #region virtual functions

        /// <summary>
        /// The connection manager is created once and reused, while the device list is rebuilt on
        /// every call.
        /// </summary>
        public virtual bool GetConnectedPhones(ref string errorMessage)
        {
            //initialize the connection manager, if we dont have one already
            if (m_ConMgr == null)
            {
                m_ConMgr = new ConnectionManager();
            }

            //Read the configuration from the config file
            string configurationFilePath =
                System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "qact.cfg");

            QACTConfigManager QACTConfigMgr =
                QACTConfigManager.GetInstance(configurationFilePath, false);
            string QACTConnectionConfig = QACTConfigMgr.ConnectionPluginConfig;

            //Get the devices
            m_lstConnectedDevices = new List<IConnectedDeviceInfo>();
            // The out argument replaces the list created just above.
            CMResult cmResult = m_ConMgr.GetConnectedDeviceList(
                QACTConnectionConfig,
                out m_lstConnectedDevices);

            if (cmResult.Code == CMResult.CM_RESULT.CM_SUCCESS)
            {
                return true;
            }
            //if its a warning and we have some devices in the list.
            else if (cmResult.Type == CMResult.CM_RESULT_TYPE.WARNING &&
          m_lstConnectedDevices.Count > 0)
            {
                return true;
            }

            errorMessage =
                cmResult.Description;

            return false;
        }

        public virtual bool ConnectToPhone(string COMPort, ref string errorMessage)
        {
            bool result =
                GetConnectedPhones(ref errorMessage);

            if (result == false)
            {
                return result;
            }

            //Filter if not null
            if (m_ConnectedDevice != null)
            {
                m_ConnectedDevice = null;
            }

            // Only MSM connection devices are matched. Each name is split on spaces and every word
            // is compared to the COM port, ignoring case. So 'Phone COM12' matches 'com12' but
            // 'Phone(COM12)' does not. When several devices match, the last one in the list wins.
            foreach (IConnectedDeviceInfo connectedDeviceInfo in m_lstConnectedDevices)
            {
                if (connectedDeviceInfo is obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin.MSMConnectedDeviceInfo)
                {
                    string deviceNamecontainingCOMPort = connectedDeviceInfo.DeviceName;
                    string[] keywords = deviceNamecontainingCOMPort.Split(' ');

                    foreach (string keyword in keywords)
                    {
                        if (keyword.Equals(COMPort, StringComparison.OrdinalIgnoreCase))
                        {
                            m_ConnectedDevice = connectedDeviceInfo;
                        }
                    }
                }
            }

            // Clearing m_ConMgr makes the next GetConnectedPhones call build a fresh manager.
            if (m_ConnectedDevice == null)
            {
                m_ConMgr = null;
                errorMessage =
                    "Unable to find a phone connected on COMPort: " + COMPort;

                return false;
            }

            // The controller is kept across calls and is created only the first time.
            if (m_RTCController == null)
            {
                m_RTCController = new RTCController();
            }
            QACTRESULT connectResult = m_RTCController.ConnectToPhone(m_ConnectedDevice);

            if (connectResult.Result == RESULT.SUCCESS)
            {
                result = true;
            }
            else
            {
                result = false;
                errorMessage =
                    connectResult.Message;
            }

            return result;
        }

        /// <summary>
        /// Always returns true. Each part is released only if it exists.
        /// </summary>
        public virtual bool DisconnectFromPhone()
        {
            if (m_RTCController != null)
            {
                m_RTCController.DisconnectFromPhone();
            }

            if (m_ConMgr != null)
            {
                m_ConMgr.Dispose();
            }
            return true;
        }

        /// <summary>
        /// errorMessage is set before the check and means something only when false is returned.
        /// </summary>
        protected virtual bool IsModuleWhiteListed(uint MID, ref string errorMessage)
        {
            errorMessage =
                "Module " + ConverterUtils.ConvertUInt32ToString(MID) + " is not licensed for tuning. Please contact QACT support if you would like to tune this module!";

            return m_RTCController.LicMgrHandle.IsModuleWhiteListed(MID);
        }

        #endregion
    }
}
