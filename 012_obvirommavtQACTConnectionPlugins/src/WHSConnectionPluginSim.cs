/*
 * Simulates the WHS connection plugin as one lazily created shared instance.
 * GetConnectedDeviceList stores a simulated Thesycon transporter in m_transporter, gives it a
 * SimulationDLLInfo built from the configuration's simulation base folder, and turns its
 * index-to-name map into device entries that point back to this plugin. ConnectToDevice uses that
 * same m_transporter, so listing has to come first. Dispose closes the transporter, and
 * DeleteSimInstance disposes and drops the instance so the next GetSimInstance builds a fresh one.
 * GenerateRtcBinFile stands apart: it pairs sent and received lines of a text log and writes them
 * out through PhoneComLogger.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin
{
    public class WHSConnectionPluginSim : WHS_ConnectionPlugin
    {
        /// <summary>
        /// Set by the first GetSimInstance call and cleared by DeleteSimInstance; every other
        /// caller gets this same object.
        /// </summary>
        private static WHSConnectionPluginSim m_singletonInstance = null;

        private WHSConnectionPluginSim()
            : base()
        {
            // Each instance gets its own randomly named folder under the system temp path;
            // Path.Combine only builds the string and creates nothing on disk.
            m_tempDownloadDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        }
        /// <summary>
        /// Gets the singleton of the simulation connection plugin
        /// </summary>
        /// <returns>Simulation connection plugin singleton object</returns>
        public static WHSConnectionPluginSim GetSimInstance()
        {
            if (m_singletonInstance == null)
            {
                m_singletonInstance = new WHSConnectionPluginSim();
            }
            return m_singletonInstance;
        }

        /// <summary>
        /// Deletes the singleton instance
        /// </summary>
        public static void DeleteSimInstance()
        {
            if (m_singletonInstance != null)
            {
                // Disposing first closes the transporter, so the reference is dropped only after
                // its connection has been released.
                m_singletonInstance.Dispose();
                m_singletonInstance = null;
            }
        }
        /// <summary>
        /// Lists simulated devices. Returns an INFO type with TC_NO_CONNECTION when nothing is found.
        /// Null entries are removed from the caller's list in place.
        /// </summary>
        public override CPResult GetConnectedDeviceList(List<IPluginConfiguration> lstConPluginConfigs, out List<IConnectedDeviceInfo> deviceInfoList)
        {
            IPluginConfiguration pluginConfig = null;
            if (lstConPluginConfigs != null)
            {
                // The caller's list is changed in place, and later lambdas can call p.GetType()
                // without meeting a null.
                lstConPluginConfigs.RemoveAll(p => (p == null));
                // The match is on the exact type, so a subclass of WHSPluginConfiguration is not
                // picked; among several matches the first one wins.
                pluginConfig = lstConPluginConfigs.Find(p => (p.GetType() == typeof(WHSPluginConfiguration)));
            }
            WHSConnectedDeviceInfo connectedDeviceInfo = null;
            // deviceInfoList stays null on the early error return and when an exception is thrown
            // before it is assigned.
            deviceInfoList = null;

            m_transporter = ThesyconUSBTransporterSim.GetSimInstance(pluginConfig as WHSPluginConfiguration);

            if (null == m_transporter)
            {
                return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_GENERAL_FAILURE,
                    "Cannot initialize Thesycon dll!");
            }
            // The cast is needed to reach m_simDllInfo, which ITransporter does not expose.
            ThesyconUSBTransporterSim thesyconTransporter = (ThesyconUSBTransporterSim)m_transporter;
            WHSPluginConfiguration whsPluginConfig = (WHSPluginConfiguration)pluginConfig;
            try
            {
                // whsPluginConfig is null when no matching configuration was passed in. Reading
                // SimulationBaseFolder then throws, and the catch below reports it as a failure.
                thesyconTransporter.m_simDllInfo = new SimulationDLLInfo(whsPluginConfig.SimulationBaseFolder);
                Dictionary<int, string> devIndex_NameMap = null;
                deviceInfoList = new List<IConnectedDeviceInfo>();

                // The map's keys become DeviceIndex values, which ConnectToDevice later passes
                // back to the transporter.
                CPResult queryResult = thesyconTransporter.GetConnectedDeviceList(out devIndex_NameMap);

                if (queryResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
                {
                    if (devIndex_NameMap != null && devIndex_NameMap.Count > 0)
                    {
                        m_transporter = thesyconTransporter;

                        // Only a THESYCON transporter produces entries; for another type the list
                        // stays empty even though the map, and so the result below, reports
                        // devices.
                        if (m_transporter.Transporter_Type == TRANSPORTER_TYPE.THESYCON)
                        {
                            foreach (KeyValuePair<int, string> deviceNameEntry in devIndex_NameMap)
                            {
                                connectedDeviceInfo = new WHSConnectedDeviceInfo(deviceNameEntry.Key, deviceNameEntry.Value, CONNECTION_TYPE.CT_HID_WHS);
                                connectedDeviceInfo.ConnectionPluginRef = this;
                                connectedDeviceInfo.PluginConfiguration = pluginConfig;
                                deviceInfoList.Add(connectedDeviceInfo);
                            }
                        }
                    }
                }
                else
                {
                    // A failed query closes the transporter, but queryResult is overwritten below
                    // in both branches, so the caller sees INFO with TC_NO_CONNECTION or
                    // TC_SUCCESS, never the query's own failure code.
                    thesyconTransporter.Close();
                }

                StringBuilder sbBuilder = new StringBuilder();

                //check whether we found a device
                if (devIndex_NameMap == null || devIndex_NameMap.Count == 0)
                {
                    sbBuilder.Append("WHS: no connected device is found.");
                    //no device on UsbBusInterface
                    queryResult = new CPResult(CPResult.CP_RESULT_TYPE.INFO, CPResult.CP_RESULT.TC_NO_CONNECTION,
                        sbBuilder.ToString());
                }
                else
                {
                    sbBuilder.AppendLine("WHS: connected device list...");
                    //enumerate all key and values
                    foreach (KeyValuePair<int, string> kvp in devIndex_NameMap)
                    {
                        sbBuilder.AppendFormat("Phone index: {0} " +
                            "Phone Name: {1}.", kvp.Key, kvp.Value);
                        sbBuilder.AppendLine();
                    }
                    // E.g. a map {0: "SimA"} gives "WHS: connected device list..." followed by the
                    // line "Phone index: 0 Phone Name: SimA.".
                    queryResult = new CPResult(CPResult.CP_RESULT_TYPE.INFO, CPResult.CP_RESULT.TC_SUCCESS,
                        sbBuilder.ToString());
                }
                Logger.Instance.LogToVerbose(LogMsgTypes.Information, CPLogTag, sbBuilder.ToString());
                return queryResult;
            }
            catch (Exception ex)
            {
                // Any exception, including the one from a missing configuration, becomes an ERROR
                // result with TC_UNKNOWN and is logged at error level.
                string logString = string.Format("Unknown Exception \r\n Error: {0}", ex.Message);
                Logger.Instance.Log(LogMsgTypes.Error, CPLogTag, logString);
                return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_UNKNOWN, logString);
            }
        }
        /// <summary>
        /// Works only for WHSConnectedDeviceInfo. Any other type fails with TC_UNKNOWN, and a null
        /// deviceInfo throws when its type name is read.
        /// </summary>
        public override CPResult ConnectToDevice(ref IConnectedDeviceInfo deviceInfo)
        {
            if (deviceInfo is WHSConnectedDeviceInfo)
            {
                if (m_transporter == null)
                {
                    return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_INVALID_INPUT, "Transporter is not initialized!");
                }
                WHSConnectedDeviceInfo connDevInfo = deviceInfo as WHSConnectedDeviceInfo;
                string deviceName = connDevInfo.DeviceName;
                // The transporter receives the name by ref; any change it makes stays in the local
                // variable and is not written back to connDevInfo.
                CPResult connResult = m_transporter.ConnectToDevice(connDevInfo.DeviceIndex, ref deviceName);
                if (connResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
                {
                    m_ConnectedDeviceInfo = connDevInfo;
                    // The handler is added on each successful connect, and a C# event keeps one
                    // subscription per addition.
                    OnDeviceDisconnected += WHSConnectionPlugin_OnDeviceDisconnected;
                }
                return connResult;
            }
            return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_UNKNOWN,
                        "Unexpected deviceinfo of type: " + deviceInfo.GetType().Name);
        }

        /// <summary>
        /// Reads a text log line by line and pairs each "Data sent" line with a directly following
        /// "Data received" line. The regex splits on every colon, so only lines with exactly one
        /// colon count; e.g. "Data sent : 01-02-0A" splits into "Data sent " and " 01-02-0A", and
        /// removing dashes after trimming gives "01020A". A missing log file throws out of this
        /// method, since there is no catch; otherwise it returns success.
        /// </summary>
        public static CPResult GenerateRtcBinFile(string logFileName, string binFileName)
        {
            System.Text.RegularExpressions.Regex regEx = new System.Text.RegularExpressions.Regex(":");
            StreamReader sr;
            using (sr = File.OpenText(logFileName))
            {
                string s = null;
                string pendingLine = null;
                // Each pass consumes the held-back line if one is waiting, and only otherwise
                // reads a new one, so no line is skipped.
                while ((s = pendingLine ?? sr.ReadLine()) != null)
                {
                    pendingLine = null;
                    string[] kvp = regEx.Split(s);
                    if (kvp.Length == 2)
                    {
                        if (kvp[0].Trim() == "Data sent")
                        {
                            string sendData = kvp[1].Trim().Replace("-", "");
                            string receiveData = null;
                            byte[] sendDataByteArr, receiveDataByteArr;
                            // The next line is kept for the next loop pass when it is not a
                            // "Data received" line, so it is still checked as a "Data sent" line.
                            string receiveDataLine = sr.ReadLine();
                            pendingLine = receiveDataLine;
                            // At end of file the read gives null, and the empty array then fails
                            // the length test, so a final "Data sent" line is dropped.
                            string[] receiveKVP = (receiveDataLine == null) ? new string[0] : regEx.Split(receiveDataLine);
                            if (receiveKVP.Length == 2)
                            {
                                if (receiveKVP[0].Trim() == "Data received")
                                {
                                    // The pair is complete here, so the look-ahead line is
                                    // consumed rather than re-read.
                                    pendingLine = null;
                                    receiveData = receiveKVP[1].Trim().Replace("-", "");
                                    sendDataByteArr = UtilityLib.ConverterUtility.ConverterUtils.ConvertHexStringToBytes(sendData);
                                    receiveDataByteArr = UtilityLib.ConverterUtility.ConverterUtils.ConvertHexStringToBytes(receiveData);
                                    // Only complete sent/received pairs reach the logger, in the
                                    // order they occur in the log.
                                    PhoneComLogger.Instance.LogCommand(sendDataByteArr, receiveDataByteArr);
                                }
                            }
                        }
                    }
                }
            }
            // Whatever PhoneComLogger holds is written to binFileName, and then logging stops.
            PhoneComLogger.Instance.CopyToFile(binFileName);
            PhoneComLogger.Instance.StopLogging();
            return new CPResult("Success!");
        }

        public override void Dispose()
        {
            // Calling Dispose again does nothing further, because the transporter reference is
            // cleared after it is closed.
            if (m_transporter != null)
            {
                m_transporter.Close();
                m_transporter = null;
            }
        }
    }
}
