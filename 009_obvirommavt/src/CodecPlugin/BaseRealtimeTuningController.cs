/*
 * Builds realtime register tuning views from an XML register definitions document; each view is
 * paired with a view model and returned as a UserControl. The single-codec path looks up one
 * CODEC_DEF node by external name, falling back to ID and version. The multi-codec path hands the
 * whole document to a multi-codec view model. The constructor does not set
 * m_registerDefinitionsDocument, so it must be assigned before either method is called.
 */
using System.Xml;
using obviro.mm.avt.CodecPluginHost;
using obviro.mm.avt.CodecPlugin.RealtimeTuning;
using System.Windows.Controls;
using System.Collections.Generic;


namespace obviro.mm.avt.CodecPlugin
{
    public class BaseRealtimeTuningController : IRealtimeTuningController
    {
        protected ICPH_RealtimeTuning m_realtimeTuningHandle;

        protected XmlDocument m_registerDefinitionsDocument;

        protected BaseRealtimeTuningController(ICPH_RealtimeTuning realtimeTuningHandle)
        {
            m_realtimeTuningHandle = realtimeTuningHandle;
        }

        public virtual bool GetRegisterTuningControl(string externalCodecName, string codecId, string codecVersion, out UserControl registerTuningControl)
        {
            XmlNode codecNode = null;
            // A CODEC_DEF node counts only if its internal attribute is 'false' or absent. A null
            // external name skips straight to the ID and version lookup.
            if (null != externalCodecName)
            {
                string xpath = "DEFINITIONS/CODEC_DEF[@external_name=" + ToXPathLiteral(externalCodecName) + " and (@internal='false' or not(@internal))]";
                codecNode = m_registerDefinitionsDocument.SelectSingleNode(xpath);
            }
            // The fallback also runs when an external name was given but matched no node.
            if (null == codecNode)
            {
                string xpath = "DEFINITIONS/CODEC_DEF[@ID=" + ToXPathLiteral(codecId) + " and @Version=" + ToXPathLiteral(codecVersion) + " and (@internal='false' or not(@internal))]";
                codecNode = m_registerDefinitionsDocument.SelectSingleNode(xpath);
            }
            // If neither lookup finds a node, the out control is null and the method returns
            // false.
            if (null == codecNode)
            {
                registerTuningControl = null;
                return false;
            }
            // Throws NullReferenceException when the found node has no name attribute.
            var realtimeTuningViewModel = new RealtimeTuningViewModel(codecNode.Attributes["name"].Value, codecNode, 0x00, m_realtimeTuningHandle);
            var realtimeTuningView = new RealtimeTuningView();
            realtimeTuningView.DataContext = realtimeTuningViewModel;
            registerTuningControl = realtimeTuningView;
            return true;
        }

        /// <summary>
        /// Creates the multi-codec register tuning view. Derived class is expected to override function based on
        /// XML design format.
        /// </summary>
        /// <param name="adieCodecInfoList"></param>
        /// <param name="registerTuningControl"></param>
        /// <returns></returns>
        public virtual bool GetRegisterTuningControl(List<ADIECodecInfo> adieCodecInfoList, out UserControl registerTuningControl)
        {
            // No lookup happens here, so this overload always returns true.
            var realtimeTuningViewModel = new MultiCodecRealtimeTuningViewModel(adieCodecInfoList, m_registerDefinitionsDocument, m_realtimeTuningHandle);
            var realtimeTuningView = new MultiCodecRealtimeTuningView();
            realtimeTuningView.DataContext = realtimeTuningViewModel;
            registerTuningControl = realtimeTuningView;
            return true;
        }

        /// <summary>
        /// Builds an XPath string literal that matches the given value exactly.
        /// </summary>
        private static string ToXPathLiteral(string value)
        {
            // XPath 1.0 has no escape inside a literal, so the quoting depends on the content. A
            // value with no apostrophe goes in single quotes. A value with an apostrophe but no
            // double quote, such as it's, goes in double quotes. A value with both, such as a'b"c,
            // becomes concat('a',"'",'b"c'). A null value becomes ''.
            if (value == null)
                return "''";
            if (!value.Contains("'"))
                return "'" + value + "'";
            if (!value.Contains("\""))
                return "\"" + value + "\"";
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }
    }
}
