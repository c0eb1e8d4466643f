/*
 * Loads a codec description from an embedded XML resource, gathers its command types and its named
 * source, sink and connection type values into collections inherited from CodecMetaInfo, and
 * builds a default calibration payload. The constructor parses the resource and passes the
 * document's first child node to Initialize. Initialize clears every collection first, so calling
 * it again replaces entries instead of adding to them. GetDefaultPayload reads none of this state
 * and returns the same bytes on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using static obviro.mm.avt.UtilityLib.Common;
using obviro.mm.avt.CodecFeaturePlugin.Properties;
using obviro.mm.avt.CodecPlugin.PathDesigner;






namespace obviro.mm.avt.CodecFeaturePlugin.CalibrationView
{
    class CodecWHS9410MetaInfo : CodecMetaInfo
    {
        XmlDocument m_xmlDoc = new XmlDocument();

        public CodecWHS9410MetaInfo()
        {
            m_xmlDoc.LoadXml(Resources.whs9410_meta_info);
            Initialize(m_xmlDoc.FirstChild);
        }

        protected override void Initialize(XmlNode cdcNode)
        {
            m_commandTypes.Clear();
            m_sources.Clear();
            m_sinks.Clear();
            m_connection_types.Clear();

            // The root node must carry a "version" attribute, because GetNamedItem returns null
            // when the attribute is missing and reading Value then throws; the name and value
            // attributes read further down have the same requirement.
            uint version = ConverterUtils.ConvertStringToUI32(cdcNode.Attributes.GetNamedItem("version").Value);

            XmlNodeList commandTypeNodes = cdcNode.SelectNodes("CommandType");
            // With no direct CommandType children the method stops here, so sources, sinks and
            // connection types stay empty even if the document lists some.
            if (commandTypeNodes == null || commandTypeNodes.Count == 0)
            {
                return;
            }

            foreach (XmlNode commandTypeNode in commandTypeNodes)
            {
                ((XmlElement)commandTypeNode).SetAttribute("version", version.ToString());
                // Each CommandType element has just been given the root's version as an attribute,
                // so GetInstance sees it; nodes for which GetInstance returns null are skipped.
                CodecCommandType cmdType = CodecCommandType.GetInstance(commandTypeNode);
                if (cmdType != null)
                {
                    m_commandTypes.Add(cmdType);
                }
            }

            // The leading "//" makes XPath search the whole document from its root, not only
            // cdcNode's children, so source elements at any depth are collected; the sink and
            // connection_type queries below work the same way.
            XmlNodeList sources = cdcNode.SelectNodes("//source");
            if (sources != null)
                foreach (XmlNode source in sources)
                {
                    UInt32 srcValue = ConverterUtils.ConvertStringToUI32(source.Attributes.GetNamedItem("value").Value);
                    string srcName = source.Attributes.GetNamedItem("name").Value;
                    m_sources.Add(srcName, srcValue);

                }

            XmlNodeList sinks = cdcNode.SelectNodes("//sink");
            if (sinks != null)
                foreach (XmlNode sink in sinks)
                {
                    UInt32 snkValue = ConverterUtils.ConvertStringToUI32(sink.Attributes.GetNamedItem("value").Value);
                    string snkName = sink.Attributes.GetNamedItem("name").Value;
                    m_sinks.Add(snkName, snkValue);
                }


            XmlNodeList connectionTypes = cdcNode.SelectNodes("//connection_type");
            if (connectionTypes != null)
                foreach (XmlNode connectiontype in connectionTypes)
                {
                    UInt32 ctValue = ConverterUtils.ConvertStringToUI32(connectiontype.Attributes.GetNamedItem("value").Value);
                    string ctName = connectiontype.Attributes.GetNamedItem("name").Value;
                    m_connection_types.Add(ctName, ctValue);
                }


        }
        public override byte[] GetDefaultPayload()
        {
            List<ActionCdc> actions = new List<ActionCdc>();

            // Each field is written as 4 bytes in the machine's byte order: six header words with
            // only Rev nonzero, then eight ADC, eight DAC and eight MISC counts, all zero, giving
            // 6×4 + 24×4 = 120 bytes.
            uint Rev=120;
            uint Blob_Rev = 0;
            uint Model=0;
            uint Blob_Model = 0;
            int PCM_width = 0;
            uint DAI_INF = 0;

            uint[] Num_ADC_Usecase = new uint[8];
            uint[] Num_DAC_Usecase = new uint[8];
            uint[] Num_MISC_Usecase = new uint[8];
            List<byte> bytes = new List<byte>();
            bytes.AddRange(BitConverter.GetBytes(Rev));
            bytes.AddRange(BitConverter.GetBytes(Blob_Rev));
            bytes.AddRange(BitConverter.GetBytes(Model));
            bytes.AddRange(BitConverter.GetBytes(Blob_Model));
            bytes.AddRange(BitConverter.GetBytes(PCM_width));
            bytes.AddRange(BitConverter.GetBytes(DAI_INF));
            for (int i = 0; i < 8; i++)
            {
                bytes.AddRange(BitConverter.GetBytes(Num_ADC_Usecase[i]));
            }
            for (int i = 0; i < 8; i++)
            {
                bytes.AddRange(BitConverter.GetBytes(Num_DAC_Usecase[i]));
            }
            for (int i = 0; i < 8; i++)
            {
                bytes.AddRange(BitConverter.GetBytes(Num_MISC_Usecase[i]));
            }

            // The actions list is never filled, so this loop appends nothing and the payload stays
            // at 120 bytes.
            foreach (ActionCdc action in actions)
            {
                bytes.AddRange(BitConverter.GetBytes(action.ActionType));
                bytes.AddRange(BitConverter.GetBytes(action.ActionValue));
            }
            return bytes.ToArray();


        }
    }
}
