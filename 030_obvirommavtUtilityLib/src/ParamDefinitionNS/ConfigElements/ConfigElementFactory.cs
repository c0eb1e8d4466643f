/*
 * Picks a typed config element parser from an XML element's "type" attribute, for two XML formats.
 * Both methods lower-case the type, strip a trailing "_t" suffix, and then dispatch to the
 * matching element class's ParseFromAvsXml or ParseFromQwspXml. The avs path catches any
 * exception, logs it and returns null. The workspace path parses a copy of the element, logs
 * unknown types, and lets parser exceptions reach the caller. Both return null when the attribute
 * is missing or the type name is not recognised.
 */
using System;
using System.Linq;
using System.Xml.Linq;

using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.UtilityLib.ParamDefinitionNS.ConfigElements
{
    /// <summary>
    /// ConfigElement factory to get IConfigElement from Xml node and other pattern
    /// </summary>
    public static class ConfigElementFactory
    {
        /// <summary>
        /// Parse to get IConfigElement instance from avs xml
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static IConfigElement GetElementAvsXml(XElement element)
        {
            // Every failure, including one inside a type's parser, is caught here so that a bad
            // element yields null instead of an exception.
            try
            {
                XAttribute attrX2 = element.Attribute("type");
                if (attrX2 != null)
                {
                    string strType = attrX2.Value.ToLower();
                    // The Contains check guarantees at least two characters before
                    // Substring(Length - 2) runs. The cut is made at the first "_t" found, so
                    // "uint32_t" becomes "uint32", but "a_tb_t" becomes "a".
                    if (strType.Contains(@"_t") && strType.Substring(strType.Length - 2) == @"_t")
                        strType = strType.Substring(0, strType.IndexOf(@"_t"));
                    // The avs format accepts both C-style names such as "unsigned short" and sized
                    // names such as "uint16"; "bool" is stored as an unsigned 8-bit element.
                    switch(strType)
                    {
                        case "long":
                        case "int64":
                            return Int64ConfigElement.ParseFromAvsXml(element);
                        case "int":
                        case "int32":
                            return Int32ConfigElement.ParseFromAvsXml(element);
                        case "short":
                        case "int16":
                            return Int16ConfigElement.ParseFromAvsXml(element);	
                        case "char":
                        case "int8":
                            return Int8ConfigElement.ParseFromAvsXml(element);
                        case "unsigned long":
                        case "uint64":
                            return UInt64ConfigElement.ParseFromAvsXml(element);
                        case "unsigned int":
                        case "uint32":
                            return UInt32ConfigElement.ParseFromAvsXml(element);
                        case "unsigned short":
                        case "uint16":
                            return UInt16ConfigElement.ParseFromAvsXml(element);
                        case "unsigned char":
                        case "uint8":
                        case "bool":
                            return UInt8ConfigElement.ParseFromAvsXml(element);
                        case "rawdata":
                            return RawDataConfigElement.ParseFromAvsXml(element);
                        // An unrecognised type returns null here without any log entry, unlike the
                        // workspace path.
                        default: return null;
                   }
                }
            }
            catch (Exception e)
            {
                // The log entry contains the whole element's XML and the exception message;
                // execution then falls through to return null.
                Logger.Instance.Log(LogMsgTypes.Error, "UtilityLib", "Unknown exception to parse AvsXml: " + element + "\r\n" + e.Message);
            }
            // Reached when the element has no "type" attribute or after a logged exception.
            return null;
        }

        /// <summary>
        /// Parse to get IConfigElement instance from qcon xml
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static IConfigElement GetElementQwspXml(XElement element)
        {
            // Stays null if the type is unknown, so the caller receives null in that case as well.
            IConfigElement newConfigEle = null;
            //-- the workspace file enables 'xmlns="http://schemas.microsoft.com/winfx/2006/xaml/presentation"' attribute
            element = new XElement(element);

            // The attribute is read from the copy, and only the copy is handed to the parser
            // below, never the caller's element.
            XAttribute attrX2 = element.Attribute("type");
            if (attrX2 != null)
            {
                string strType = attrX2.Value.ToLower();

                if (strType.Contains(@"_t") && strType.Substring(strType.Length - 2) == @"_t")
                    strType = strType.Substring(0, strType.IndexOf(@"_t"));
                // Only sized names are accepted here, not C-style ones. "bool" maps to unsigned
                // 8-bit while "boolean" maps to signed 8-bit, and "double" and "raw_data" exist
                // only in this format.
                switch (strType)
                {
                    case "int64":
                        newConfigEle = Int64ConfigElement.ParseFromQwspXml(element);
                        break;
                    case "uint64":
                        newConfigEle = UInt64ConfigElement.ParseFromQwspXml(element);
                        break;
                    case "int32":
                        newConfigEle = Int32ConfigElement.ParseFromQwspXml(element);
                        break;
                    case "uint32":
                        newConfigEle = UInt32ConfigElement.ParseFromQwspXml(element);
                        break;
                    case "uint16":
                        newConfigEle = UInt16ConfigElement.ParseFromQwspXml(element);
                        break;
                    case "int16":
                        newConfigEle = Int16ConfigElement.ParseFromQwspXml(element);
                        break;
                    case "uint8":
                    case "bool":
                        newConfigEle = UInt8ConfigElement.ParseFromQwspXml(element);
                        break;
                    case "int8":
                    case "boolean":
                        newConfigEle = Int8ConfigElement.ParseFromQwspXml(element);
                        break;
                    case "rawdata":
                    case "raw_data":
                        newConfigEle = RawDataConfigElement.ParseFromQwspXml(element);
                        break;
                    case "double":
                        newConfigEle = DoubleConfigElement.ParseFromQwspXml(element);
                        break;
                    default:
                        // The logged name is the lower-cased, suffix-stripped value, not the raw
                        // attribute.
                        Logger.Instance.Log(LogMsgTypes.Error, "UtilityLib\\ParameterDefinition", "Unknown type to parse workspace file Xml: " + strType);
                        break;
                }
                return newConfigEle;
            }
            // A missing "type" attribute returns null silently.
            return null;
        }
    }
}
