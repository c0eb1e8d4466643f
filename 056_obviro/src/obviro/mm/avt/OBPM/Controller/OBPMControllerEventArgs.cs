using System;

namespace obviro.mm.avt.OBPM.Controller
{
    /// <summary>
    /// Encapsulates the event arguments used to connect to a device.
    /// </summary>
    public class ConnectToDeviceParams
    {
        /// <summary>
        /// Device name
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Left at its default until a result is assigned after construction.
        /// </summary>
        public OBPMRESULT ConnectionResult { get; set; }

        internal ConnectToDeviceParams(string strDeviceName)
        {
            this.DeviceName = strDeviceName;
        }
    }

    /// <summary>
    /// What a connected-device query found; no caller reads the device list, so it keeps none.
    /// </summary>
    public class ConnectedTargetInfo
    {
        public ConnectedTargetInfo(System.Collections.Generic.Dictionary<int, string> devicesList)
        {
        }
    }

    public class ConnectionProgressEventArgs : EventArgs
    {
        internal ConnectionProgressEventArgs(string progressMsg)
        {
            ProgressMessage = progressMsg;
        }

        public string ProgressMessage { get; private set; }
    }

    public class ConnectionCompleteEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the same params object, so later changes to it show through this event.
        /// </summary>
        internal ConnectionCompleteEventArgs(ConnectToDeviceParams status)
        {
            ConnectionStatus = status;
        }

        public ConnectToDeviceParams ConnectionStatus { get; private set; }
    }
}
