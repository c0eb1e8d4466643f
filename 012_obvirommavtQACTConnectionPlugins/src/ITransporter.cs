using System;
using System.Collections.Generic;
using obviro.mm.avt.QACT.ConnectionManager;

namespace obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin
{
    /// <summary>
    /// Enum for maintaining the type of the connected transporter
    /// </summary>
    public enum TRANSPORTER_TYPE
    {
        /// <summary>
        /// Hardwar enum specifying the Connection through Thesycon /USB
        /// </summary>
        THESYCON = 0,

        /// <summary>
        /// Hardware enum specifying the Connection through Gnewt HID
        /// </summary>
        HID
    }
    /// <summary>
    /// Transport under the plugin. GetConnectedDeviceList supplies the index that ConnectToDevice
    /// takes.
    /// </summary>
    interface ITransporter
    {
        /// <summary>
        /// Gets or Sets A boolean value for checking the USB is connected or disconnected
        /// </summary>
        bool CheckingConnection { get; set; }

        /// <summary>
        /// Property for getting the Type of the Transporter
        /// </summary>
        TRANSPORTER_TYPE Transporter_Type { get; }

        /// <summary>
        /// Method to get the USB device index list
        /// </summary>
        /// <param name="devIndex_NameMap">Output Parameter for the device index to name map</param>
        /// <returns>Status of the query</returns>
        CPResult GetConnectedDeviceList(out Dictionary<int, string> devIndex_NameMap);

        /// <summary>
        /// Method for connecting the USB device to a particular index
        /// </summary>
        /// <param name="index">Parameter for the Index to which USB has to be connected</param>
        /// <returns>true in case of success</returns>
        CPResult ConnectToDevice(int index,ref string strPhoneName);

        /// <summary>
        /// Method for closing the USB connection with the device 
        /// </summary>
        /// <returns>true in case of success</returns>
        CPResult DisconnectFromDevice();

        /// <summary>
        /// The command object is passed by ref, which lets the transporter fill in the response.
        /// </summary>
        CPResult GetData(ref BaseACPHCommand cmdObj);

        CPResult SetData(ref BaseACPHCommand cmdObj);

        /// <summary>
        /// Close is used for cleanup, both on a failed query and in Dispose.
        /// </summary>
        void Close();
    }

}
