using obviro.mm.avt.UtilityLib.ConverterUtility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    /// <summary>
    /// This is the old implementation of IAudioRtcCoppInfo which is only used by MSM and Dragon.
    /// The interface is implemented after-the-fact to support serialization and minimize the refactoring
    /// required with the new interface and supporting MSM and Dragon devices on the new UI code.
    /// </summary>
    /// <seealso cref="obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin.IAudioRtcCoppInfo" />
    public class AudioRTCCOPPHandles : IAudioRtcCoppInfo
    {
        #region "Properties"
        /// <summary>
        /// Obsolete: Device or Topology identifier
        /// </summary>
        /// <value>
        ///   <c>true</c> if [has device identifier]; otherwise, <c>false</c>.
        /// </value>
        public bool HasDeviceId { get; internal set; }
        /// <summary>
        /// Obsolete: Device or Topology identifier
        /// </summary>
        /// <value>
        /// The device or topology identifier.
        /// </value>
        public uint DeviceOrTopologyID { get; internal set; }
        /// <summary>
        /// Gets the COPP handle.
        /// </summary>
        /// <value>
        /// The COPP handle.
        /// </value>
        public uint COPPHandle { get; internal set; }
        /// <summary>
        /// Gets the copp id.
        /// </summary>
        /// <value>
        /// The copp id.
        /// </value>
        public uint COPPID { get; internal set; }
        /// <summary>
        /// Gets the count of all POPPs connected to this topology/device
        /// </summary>
        /// <value>
        /// The popp count.
        /// </value>
        public uint POPPCount { get; internal set; }
        /// <summary>
        /// Gets the audio popp information list.
        /// </summary>
        /// <value>
        /// The audio popp information list.
        /// </value>
        public List<AudioRTCPOPPHandlesInfo> AudioPOPPInfoList { get; internal set; }
        #endregion

        /// <summary>
        /// Gets all connected RT+C POPP informations.
        /// </summary>
        /// <value>
        /// All rt+c popp info instances.
        /// </value>
        public IList<IAudioRtcPoppInfo> GetAllRtcPopInfoInstances()
        {
            // Throws if AudioPOPPInfoList was never set; the formatting methods check for null,
            // but this one does not.
            return AudioPOPPInfoList.ToList<IAudioRtcPoppInfo>();
        }

        /// <summary>
        /// [Obsolete] Should never be called on an AudioRTCCOPPHandles because it does not contain an App Type Id.
        /// </summary>
        /// <returns>Nothing</returns>
        public uint? GetAppTypeId()
        {
            // This class carries no app type, so the answer is always null, even when a device or
            // topology is set.
            return null;
        }

        /// <summary>
        /// Gets the Device Id if this handle refers to a device; otherwise null.
        /// </summary>
        /// <returns></returns>
        public uint? GetDeviceId()
        {
            // DeviceOrTopologyID holds either kind of ID, and HasDeviceId chooses which one.
            // Exactly one of GetDeviceId and GetTopologyId returns a value.
            return (HasDeviceId) ? DeviceOrTopologyID : default(uint?);
        }

        /// <summary>
        /// Mirror of GetDeviceId: this returns the shared ID only when HasDeviceId is false.
        /// </summary>
        public uint? GetTopologyId()
        {
            return (!HasDeviceId) ? DeviceOrTopologyID : default(uint?);
        }

        #region "QACT Utility Format"
        /// <summary>
        /// Gets the in QACT utility format.
        /// </summary>
        /// <returns>QACT Utility string</returns>
        internal string GetQACTUtilityFormat()
        {
            // Writes the COPP header, the list of connected POPP IDs, the POPPCount line, and then
            // one block for each POPP, in that order.
            StringBuilder qactStr = new StringBuilder();
            var coppDictionary = new Dictionary<string, object>();
            // The COPP service ID is passed as a fixed hex string, not a number, so it is written
            // out as it stands.
            coppDictionary.Add("ServiceID", "0x00000008");
            coppDictionary.Add("COPPID", COPPID);

            // Only one of DeviceID or TopologyID is written, because both come from the same
            // field.
            if (HasDeviceId)
            {
                coppDictionary.Add("DeviceID", DeviceOrTopologyID);
            }
            else
            {
                coppDictionary.Add("TopologyID", DeviceOrTopologyID);
            }

            // AppendLine ends the header line here; the V2 formatters use Append instead, so their
            // POPP ID array follows the header directly.
            qactStr.AppendLine(QACTUtilityConverter.WriteNameValueToString(coppDictionary));

            //append all popp ids
            List<uint> poppIDList = new List<uint>();
            // A null list still writes a ConnectedPOPPIDs entry, with no IDs in it.
            if (AudioPOPPInfoList != null)
            {
                foreach (AudioRTCPOPPHandlesInfo popp in AudioPOPPInfoList)
                {
                    poppIDList.Add(popp.POPP_ID);
                }
            }
            // POPPCount is written separately on the next line and is not checked against this
            // list. The two can differ.
            qactStr.AppendLine(QACTUtilityConverter.WriteNameArrayToString("ConnectedPOPPIDs", poppIDList));

            //append popp count
            qactStr.AppendLine(QACTUtilityConverter.WriteNameValueToString("POPPCount", POPPCount));

            // Each POPP's own block follows the count. A null list writes the header and count
            // lines only.
            if (AudioPOPPInfoList != null)
            {
                foreach (AudioRTCPOPPHandlesInfo popp in AudioPOPPInfoList)
                {
                    qactStr.AppendLine(popp.GetQACTUtilityFormat());
                }
            }
            return qactStr.ToString();
        }
        #endregion

        /// <summary>
        /// Builds a COPP_HANDLE node with one ACTIVE_DEVICE child, followed by one POPP_HANDLE
        /// child for each connected POPP.
        /// </summary>
        internal void GetXMLFormat(out XElement audCOPPNode)
        {
            // ACTIVE DEVICE ID  and Is_Topology
            string isTopology;
            // Is_Topology is the inverse of HasDeviceId, written as the lowercase strings the XML
            // expects.
            if (HasDeviceId)
            { isTopology = "false"; }
            else
            { isTopology = "true"; }


            // The COPP ID fills the name suffix, ID and DSP_ID alike. The ACTIVE_DEVICE ID is
            // whichever device or topology ID is stored.
            audCOPPNode = new XElement("COPP_HANDLE", new XAttribute("name", "COPP_" + ConverterUtils.ConvertIDUInt32ToStr(COPPID)),
                                    new XAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(COPPID)),
                                    new XElement("ACTIVE_DEVICE",
                                    new XAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(DeviceOrTopologyID)),
                                    new XAttribute("DSP_ID", ConverterUtils.ConvertIDUInt32ToStr(COPPID)),
                                    new XAttribute("service_ID", "0x00000008"), new XAttribute("Is_Topology", isTopology)));

            // The loop is guarded by POPPCount, not by a null check on the list. A count above
            // zero with a null list throws here.
            if (POPPCount > 0)
            {
                foreach (AudioRTCPOPPHandlesInfo popp in AudioPOPPInfoList)
                {
                    XElement poppnode;
                    popp.GetXMLFormat(out poppnode);
                    audCOPPNode.Add(poppnode);
                }
            }
        }
    }

    /// <summary>
    /// Obsolete: Use AudioRTCCOPPTopologyHandlesInfoV2
    /// </summary>
    /// <seealso cref="obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin.IAudioRtcCoppInfo" />
    public class AudioRTCCOPPTopologyHandlesInfoV2 : IAudioRtcCoppInfo
    {
        /// <summary>
        /// Gets the Topology ID
        /// </summary>
        /// <value>
        /// The topology id.
        /// </value>
        public uint TopologyID { get; internal set; }
        /// <summary>
        /// Gets the app type integer
        /// </summary>
        /// <value>
        /// The application type identifier.
        /// </value>
        public uint AppTypeID { get; internal set; }
        /// <summary>
        /// Gets the COPP handle.
        /// </summary>
        /// <value>
        /// The COPP handle.
        /// </value>
        public uint COPPHandle { get; internal set; }
        /// <summary>
        /// Gets the copp id.
        /// </summary>
        /// <value>
        /// The copp id.
        /// </value>
        public uint COPPID { get; internal set; }
        /// <summary>
        /// Gets POPP count.
        /// </summary>
        /// <value>
        /// The popp count.
        /// </value>
        public uint POPPCount { get; internal set; }
        /// <summary>
        /// Gets the audio popp information list.
        /// </summary>
        /// <value>
        /// The audio popp information list.
        /// </value>
        public List<AudioRTCPOPPHandlesInfoV3> AudioPOPPInfoV3List { get; internal set; } 
        /// <summary>
        /// Gets or sets the AFE port information.
        /// </summary>
        /// <value>
        /// The AFE port information.
        /// </value>
        public AudioRTCAFEPortInfo AudioAFEPortInfo { get; internal set; }
        /// <summary>
        /// Returns true when this instance is an AudioRTCCOPPDeviceHandlesInfoV2, because this class
        /// itself does not contain a DeviceID.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [has device identifier]; otherwise, <c>false</c>.
        /// </value>
        public bool HasDeviceId { get => this is AudioRTCCOPPDeviceHandlesInfoV2; }

        /// <summary>
        /// Gets the application type identifier.
        /// </summary>
        /// <returns></returns>
        public uint? GetAppTypeId()
        {
            // Always returns a value, so an app type of 0 is reported as 0 and not as null.
            return this.AppTypeID;
        }

        /// <summary>
        /// Gets the Device Id if this instance carries one; otherwise null.
        /// </summary>
        /// <returns></returns>
        public uint? GetDeviceId()
        {
            // The type test stands in for a stored flag: only the device subclass carries
            // ActiveDevice.
            if (this is AudioRTCCOPPDeviceHandlesInfoV2)
            {
                return ((AudioRTCCOPPDeviceHandlesInfoV2)this).ActiveDevice;
            }

            return default(uint?);
        }

        /// <summary>
        /// Topology is reported even for the device subclass, which carries both IDs.
        /// </summary>
        public uint? GetTopologyId()
        {
            return TopologyID;
        }

        /// <summary>
        /// Gets all connected RT+C POPP informations.
        /// </summary>
        /// <value>
        /// All rt+c popp info instances.
        /// </value>
        public IList<IAudioRtcPoppInfo> GetAllRtcPopInfoInstances()
        {
            // Throws if AudioPOPPInfoV3List is null, unlike the formatters, which check for it.
            return AudioPOPPInfoV3List.ToList<IAudioRtcPoppInfo>();
        }

        #region "QACTUtilityFormat"

        /// <summary>
        /// Gets the QACT utility format.
        /// Overriden by extended class
        /// </summary>
        /// <returns>QACT utility formatted string</returns>
        public virtual string GetQACTUtilityFormat()
        {
            // The key order here (COPPID, ServiceID, TopologyID, AppTypeID) is the order in which
            // the lines come out.
            var coppDictionary = new Dictionary<string, object>();
            coppDictionary.Add("COPPID", COPPID);
            coppDictionary.Add("ServiceID", "0x00000008");
            coppDictionary.Add("TopologyID", TopologyID);
            coppDictionary.Add("AppTypeID", AppTypeID);

            StringBuilder qactStr = new StringBuilder();
            // Append, not AppendLine: the POPP ID array follows the header output directly, with
            // no added line break.
            qactStr.Append(QACTUtilityConverter.WriteNameValueToString(coppDictionary));

            //append all popp ids
            List<uint> poppIDList = new List<uint>();
            if (AudioPOPPInfoV3List != null)
            {
                foreach (AudioRTCPOPPHandlesInfoV3 popp in AudioPOPPInfoV3List)
                {
                    poppIDList.Add(popp.POPP_ID);
                }
            }
            // A null POPP list still writes an empty ConnectedPOPPIDs entry. No POPPCount line is
            // written in this version.
            qactStr.AppendLine(QACTUtilityConverter.WriteNameArrayToString("ConnectedPOPPIDs", poppIDList));

            //append popp information
            if (AudioPOPPInfoV3List != null)
            {
                foreach (AudioRTCPOPPHandlesInfoV3 popp in AudioPOPPInfoV3List)
                {
                    qactStr.AppendLine(popp.GetQACTUtilityFormat());
                }
            }

            //append port information
            if (AudioAFEPortInfo != null)
            {
                // The port is passed this COPP so that its output carries the owning COPPID.
                qactStr.AppendLine(AudioAFEPortInfo.GetQACTUtilityFormat(this));
            }
            return qactStr.ToString();
        }
        #endregion

        /// <summary>
        /// Gets the XML format.
        /// </summary>
        /// <param name="audCOPPNode">The aud copp node.</param>
        public virtual void GetXMLFormat(out System.Xml.Linq.XElement audCOPPNode)
        {
            // The topology ID goes into ACTIVE_DEVICE ID, and Is_Topology is always "true" for
            // this base class.
            audCOPPNode = new XElement("COPP_HANDLE", new XAttribute("name", "COPP_" + ConverterUtils.ConvertIDUInt32ToStr(COPPID)),
                new XAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(COPPID)),
                new XElement("ACTIVE_DEVICE",
                new XAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(TopologyID)),
                new XAttribute("DSP_ID", ConverterUtils.ConvertIDUInt32ToStr(COPPID)), new XAttribute("service_ID", "0x00000008"),
                new XAttribute("Is_Topology", "true"), new XAttribute("appTypeID", ConverterUtils.ConvertIDUInt32ToStr(AppTypeID))));

            // Unlike the older class, this loop depends only on the list being non-null, not on
            // POPPCount.
            if (AudioPOPPInfoV3List != null)
            {
                foreach (AudioRTCPOPPHandlesInfoV3 popp in AudioPOPPInfoV3List)
                {
                    XElement poppnode;
                    popp.GetXMLFormat(out poppnode);
                    audCOPPNode.Add(poppnode);
                }
            }

            // The AFE port node is added last, after all the POPP nodes.
            if (AudioAFEPortInfo != null)
            {
                XElement AfePortNode;
                AudioAFEPortInfo.GetXMLString(out AfePortNode, this);
                audCOPPNode.Add(AfePortNode);
            }

        }
    }

    /// <summary>
    /// Contains Topology and Device associated with a copp
    /// </summary>
    /// <seealso cref="obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin.AudioRTCCOPPTopologyHandlesInfoV2" />
    public class AudioRTCCOPPDeviceHandlesInfoV2 : AudioRTCCOPPTopologyHandlesInfoV2
    {
        /// <summary>
        /// Gets the floor device id
        /// </summary>
        /// <value>
        /// The device identifier.
        /// </value>
        public uint ActiveDevice { get; internal set; }

        #region "QACTUtilityFormat"


        /// <summary>
        /// Gets the QACT utility format.
        /// </summary>
        /// <returns></returns>
        public override string GetQACTUtilityFormat()
        {
            // Same layout as the base class, plus DeviceID placed before TopologyID. The key order
            // sets the line order in the output.
            var coppDictionary = new Dictionary<string, object>();
            coppDictionary.Add("COPPID", COPPID);
            coppDictionary.Add("ServiceID", "0x00000008");
            // Include device pair ids
            coppDictionary.Add("DeviceID", ActiveDevice);
            coppDictionary.Add("TopologyID", TopologyID);
            coppDictionary.Add("AppTypeID", AppTypeID);

            StringBuilder qactStr = new StringBuilder();
            qactStr.Append(QACTUtilityConverter.WriteNameValueToString(coppDictionary));

            //append all popp ids
            List<uint> poppIDList = new List<uint>();
            if (AudioPOPPInfoV3List != null)
            {
                foreach (AudioRTCPOPPHandlesInfoV3 popp in AudioPOPPInfoV3List)
                {
                    poppIDList.Add(popp.POPP_ID);
                }
            }
            qactStr.AppendLine(QACTUtilityConverter.WriteNameArrayToString("ConnectedPOPPIDs", poppIDList));

            //append popp information
            if (AudioPOPPInfoV3List != null)
            {
                foreach (AudioRTCPOPPHandlesInfoV3 popp in AudioPOPPInfoV3List)
                {
                    qactStr.AppendLine(popp.GetQACTUtilityFormat());
                }
            }

            //append port information
            if (AudioAFEPortInfo != null)
            {
                qactStr.AppendLine(AudioAFEPortInfo.GetQACTUtilityFormat(this));
            }
            return qactStr.ToString();
        }
        #endregion


        /// <summary>
        /// Gets the XML format.
        /// </summary>
        /// <param name="audCOPPNode">The aud COPP child node.</param>
        public override void GetXMLFormat(out System.Xml.Linq.XElement audCOPPNode)
        {
            // ACTIVE_DEVICE ID holds the device ID, and the topology moves to TopID. Is_Topology
            // is always "false".
            audCOPPNode = new XElement("COPP_HANDLE", new XAttribute("name", "COPP_" + ConverterUtils.ConvertIDUInt32ToStr(COPPID)),
                                                new XAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(COPPID)),
                                                new XElement("ACTIVE_DEVICE",
                                                new XAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(ActiveDevice)),
                                                new XAttribute("TopID", ConverterUtils.ConvertIDUInt32ToStr(TopologyID)),
                                                new XAttribute("DSP_ID", ConverterUtils.ConvertIDUInt32ToStr(COPPID)),
                                                new XAttribute("service_ID", "0x00000008"), new XAttribute("Is_Topology", "false"),
                                                new XAttribute("appTypeID", ConverterUtils.ConvertIDUInt32ToStr(AppTypeID))));

            // The loop is guarded by POPPCount, whereas the base override checks the list for
            // null. A count above zero with a null list throws here.
            if (POPPCount > 0)
            {
                foreach (AudioRTCPOPPHandlesInfoV3 popp in AudioPOPPInfoV3List)
                {
                    XElement poppNode;
                    popp.GetXMLFormat(out poppNode);
                    audCOPPNode.Add(poppNode);
                }
            }

            // The port node is added after the POPP nodes, as in the base class.
            if (AudioAFEPortInfo != null)
            {
                XElement AfePortNode;
                AudioAFEPortInfo.GetXMLString(out AfePortNode, this);
                audCOPPNode.Add(AfePortNode);
            }
        }
    }
}
