/*
 * Supplies the WCD9340 codec metadata to the path designer from the embedded wcd9340_meta_info XML
 * string. The constructor parses that string and passes its first child to Initialize, which
 * refills the base class's command type, source, sink and connection type collections.
 * GetDefaultPayload builds a fixed default payload in code and does not read the parsed metadata.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.CodecPlugin.PathDesigner;

namespace obviro.mm.avt.CodecPlugin.CodecPlugins.WCD9340
{
    /// <summary>
    /// MetaInfo class to populate codec meta information.
    /// </summary>
    internal class CodecWCD9340MetaInfo : PathDesigner.CodecMetaInfo
    {
        #region Private members

        /// <summary>
        /// Holds the parsed meta info document; the nodes passed to Initialize belong to it, and
        /// the version attribute written onto command type nodes changes it in place.
        /// </summary>
        XmlDocument m_xmlDoc = new XmlDocument();

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public CodecWCD9340MetaInfo()
        {
            // FirstChild is treated as the codec node, so the string's first node must be the
            // element that carries the version attribute.
            m_xmlDoc.LoadXml(global::CodecPlugin.Properties.Resources.wcd9340_meta_info);
            Initialize(m_xmlDoc.FirstChild);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// This method populates the meta info from a given chunk of xml.
        /// </summary>
        /// <param name="cdcNode">Codec xml node.</param>
        protected override void Initialize(XmlNode cdcNode)
        {
            // All four collections are cleared first, so a repeated call replaces their contents
            // rather than appending to them.
            m_commandTypes.Clear();
            m_sources.Clear();
            m_sinks.Clear();
            m_connection_types.Clear();

            // Get codec revision from 'cdc' node
            uint codecRevision = ConverterUtils.ConvertStringToUI32(cdcNode.Attributes.GetNamedItem("version").Value);

            XmlNodeList commandTypeNode = cdcNode.SelectNodes("CommandType");
            // With no command type nodes the method returns here, leaving sources, sinks and
            // connection types empty even if the XML defines them.
            if (commandTypeNode == null || commandTypeNode.Count == 0)
                return;

            // A node for which GetInstance returns null is dropped without notice.
            foreach (XmlNode node in commandTypeNode)
            {
                //Need to set version attribute as command type files don't have version attribute.
                ((System.Xml.XmlElement)node).SetAttribute("version", codecRevision.ToString());
                CodecCommandType commandType = CodecCommandType.GetInstance(node);
                if (commandType != null)
                    m_commandTypes.Add(commandType);
            }


            //Getting sources.

            XmlNodeList sourceNodeList = cdcNode.SelectNodes("//source");
            // The // XPath prefix searches the whole owning document, not only the descendants of
            // cdcNode; each source element needs name and value attributes, or reading Value
            // throws a NullReferenceException.
            if (sourceNodeList != null)
            {
                foreach (XmlNode node in sourceNodeList)
                {
                    uint sourceValue = ConverterUtils.ConvertStringToUI32(node.Attributes.GetNamedItem("value").Value);
                    string sourceName = node.Attributes.GetNamedItem("name").Value;
                    m_sources.Add(sourceName, sourceValue);
                }
            }

            //Getting sinks.

            XmlNodeList sinkNodeList = cdcNode.SelectNodes("//sink");
            // Sinks follow the same document-wide search and attribute rules as sources.
            if (sinkNodeList != null)
            {
                foreach (XmlNode node in sinkNodeList)
                {
                    uint sinkValue = ConverterUtils.ConvertStringToUI32(node.Attributes.GetNamedItem("value").Value);
                    string sinkName = node.Attributes.GetNamedItem("name").Value;
                    m_sinks.Add(sinkName, sinkValue);
                }
            }

            //Getting connection_types.

            XmlNodeList connectionTypeNodeList = cdcNode.SelectNodes("//connection_type");
            // Connection types follow the same rules again.
            if (connectionTypeNodeList != null)
            {
                foreach (XmlNode node in connectionTypeNodeList)
                {
                    uint connectionTypeValue = ConverterUtils.ConvertStringToUI32(node.Attributes.GetNamedItem("value").Value);
                    string connectionTypeName = node.Attributes.GetNamedItem("name").Value;
                    m_connection_types.Add(connectionTypeName, connectionTypeValue);
                }
            }
        }

        /// <summary>
        /// Method to obtain the payload with using default values for codec version, codec mode, codec id.
        /// </summary>
        /// <returns>Returns byte array containing starting codec version, starting codec mode, starting codec id and 
        /// payload containing pathdesigner defaults.</returns>
        public override byte[] GetDefaultPayload()
        {
            // Layout: six 4-byte header fields, then eight source, eight sink and eight connection
            // type slots of 4 bytes each. That gives 24 + 96 = 120 bytes, all zero except
            // codecVer; the conditional action list starts empty and adds nothing. Byte order
            // follows BitConverter on the running machine.
            uint codecVer = 0x78;

            uint startingCodecMode = 0;
            uint startingCodecId = 0;
            uint dspCacheId = 0;
            int adieCodecId = 0;
            uint codecVersion = 0;

            uint[] sources = { 0, 0, 0, 0, 0, 0, 0, 0 };

            uint[] sinks = { 0, 0, 0, 0, 0, 0, 0, 0 };

            uint[] connectionTypes = { 0, 0, 0, 0, 0, 0, 0, 0 };

            List<UtilityLib.Common.ActionCdc> conditionalActions = new List<UtilityLib.Common.ActionCdc>();

            List<byte> tmpPayload = new List<byte>();

            tmpPayload.AddRange(BitConverter.GetBytes(codecVer));
            tmpPayload.AddRange(BitConverter.GetBytes(startingCodecMode));
            tmpPayload.AddRange(BitConverter.GetBytes(startingCodecId));
            tmpPayload.AddRange(BitConverter.GetBytes(dspCacheId));
            tmpPayload.AddRange(BitConverter.GetBytes(adieCodecId));
            tmpPayload.AddRange(BitConverter.GetBytes(codecVersion));

            // The loop bound of 8 must match the array lengths: extra array entries would be
            // ignored, and a shorter array would throw.
            for (int i = 0; i < 8; i++)
            {
                tmpPayload.AddRange(BitConverter.GetBytes(sources[i]));
            }

            for (int i = 0; i < 8; i++)
            {
                tmpPayload.AddRange(BitConverter.GetBytes(sinks[i]));
            }

            for (int i = 0; i < 8; i++)
            {
                tmpPayload.AddRange(BitConverter.GetBytes(connectionTypes[i]));
            }

            foreach (UtilityLib.Common.ActionCdc conditionalAction in conditionalActions)
            {
                tmpPayload.AddRange(BitConverter.GetBytes(conditionalAction.ActionType));
                tmpPayload.AddRange(BitConverter.GetBytes(conditionalAction.ActionValue));
            }
            return tmpPayload.ToArray();
        }

        #endregion
    }
}
