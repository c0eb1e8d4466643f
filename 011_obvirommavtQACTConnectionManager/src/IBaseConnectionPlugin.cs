using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;


using obviro.mm.avt.QACT.ConnectionManager;


namespace obviro.mm.avt.QACT.ConnectionManager
{
    public interface IConnectedDeviceInfo
    {
        string DeviceName { get; }//Device Name
        CONNECTION_TYPE ConnectionType { get; }//For example, CT_DIAG_MSM or CT_SPI_KYMERA
        /// <summary>
        /// ConnectionInfo is the value passed back to the plugin when connecting or reconnecting,
        /// so it must remain valid for the same device.
        /// </summary>
        string ConnectionInfo { get; }// Connection Info(serial number, HID path or packet id, etc.), used to connect/reconnect to the device.
        IBaseConnectionPlugin ConnectionPluginRef { get; }//Reference to Plugin object
        IPluginConfiguration PluginConfiguration { get; }//Plugin Configuration Interface
       
    }

    public interface IPluginConfiguration
    {
        /// <summary>
        /// PluginName must be unique, because it is the key used to look up the plugin instance.
        /// </summary>
        string PluginName { get; }//Connection Plugin Name is a unique string to retrieve a plugin instance from Configuration.Plugins.

        /// <summary>
        /// The document is passed by ref, so an implementation may replace it as well as append to
        /// it; returns false on failure.
        /// </summary>
        bool SerializeConfiguration(ref XmlDocument xmlDoc);//Save plugin configuration to the xml document

        bool DeserializeConfiguration(XmlNode pluginConfigNode);// Load plugin config node from the configuration xml document
    }
    
  

    public interface IFileInfo 
    {
         /// <summary>
         /// FileName is raw bytes; ReadableFileName is the string form for display.
         /// </summary>
         byte[] FileName { get;}
         string ReadableFileName { get;}
         UInt32 FileLength { get; }
         string PhoneFilePath { get; }
         string TempFilePath { get; }
    }


    // TGTV TargetType value
    public enum TGTV
    {
        UNKNOWN = (0x00), ///< Unknown
        BADGER_ACDB = (0x012A7B)
    }

    /// <summary>
    /// Values after NONE are implicit, so inserting a member shifts the numbers of any stored
    /// connection types.
    /// </summary>
    public enum CONNECTION_TYPE
    {
        NONE = 0,
        CT_DIAG_MSM,
        CT_HID_WHS,  			/*! Connection type - HID with QPST */
        CT_THESYCON_WHS,          /*! Connection type - Thesycon with QPST */
        CT_SPI_KYMERA         /*! Connection type - SPI ACI */
    }

    public interface IBaseConnectionPlugin
    {
        /// <summary>
        /// The configuration list supplies the settings each plugin uses to enumerate devices;
        /// results come back through the out list.
        /// </summary>
        CPResult GetConnectedDeviceList(List<IPluginConfiguration> conPluginConfigList, out List<IConnectedDeviceInfo> deviceInfoList);
        /// <summary>
        /// deviceInfo is passed by ref so the plugin can replace it with the instance it actually
        /// connected to.
        /// </summary>
        CPResult ConnectToDevice(ref IConnectedDeviceInfo deviceInfo);
        CPResult DisconnectFromDevice();
        CPResult ReconnectToDevice(bool startDSPRTC);
        /// <summary>
        /// Reports the connection state through the ref flag; the returned CPResult only says
        /// whether the check itself succeeded.
        /// </summary>
        CPResult IsPhoneConnected(ref bool connected);
    }

    public interface IConnectionManger
    {
        CMResult GetConnectedDeviceList(string ConnectionConfiguration, out List<IConnectedDeviceInfo> deviceInfoList);
        CMResult ConnectToDevice(ref IConnectedDeviceInfo deviceInfo);
        CMResult DisconnectFromDevice();
        CMResult ShowConnectionConfigurationDlg(ref string ConnectionConfiguration, out IConnectedDeviceInfo selectedDeviceInfo);
        CMResult ShowConnectedDeviceList(ref string ConnectionConfiguration, out IConnectedDeviceInfo selectedDeviceInfo);
    }

}
