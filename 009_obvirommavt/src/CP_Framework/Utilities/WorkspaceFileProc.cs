/*
 * Reads and writes the CodecOpenDSP section of a workspace XML document. Reading returns the
 * section's outer XML, and writing takes such a string and copies its inner content back into the
 * section, creating the section if it is absent.
 */
using System;
using System.Xml;

namespace obviro.mm.avt.CP_Framework.Utilities
{
    public class WorkspaceFileProc
    {
        public static bool ReadOpenCDSPInfo(XmlDocument xmlWSDoc, out string OpenCDSPInfo)
        {
            return ParseBadger3WSFile(xmlWSDoc, out OpenCDSPInfo);
        }

        private static bool ParseBadger3WSFile(XmlDocument xmlWSDoc, out string OpenCDSPInfo)
        {
            // Leaves the out value empty when false is returned.
            OpenCDSPInfo = "";
            String strPath = @"/WorkSpace_Data/CodecOpenDSP";

            XmlNode objDSPInfoNode = xmlWSDoc.SelectSingleNode(strPath);
            if (objDSPInfoNode != null)
            { 
                OpenCDSPInfo = objDSPInfoNode.OuterXml;
                return true;
            }    

            return false;
        }

        public static void UpdateCDSPNodeInfo(XmlDocument xmlWSDoc, string OpenCDSPInfo)
        {
            String strPath = @"/WorkSpace_Data/CodecOpenDSP";
            XmlNode objCDSPNode = xmlWSDoc.SelectSingleNode(strPath);
            if (objCDSPNode == null)
            {
                // The new element is appended at the end of the root element.
                objCDSPNode = xmlWSDoc.CreateElement("CodecOpenDSP");
                xmlWSDoc.DocumentElement.AppendChild(objCDSPNode);
            }

            XmlDocument objXmlDoc = new XmlDocument();
            // With a null resolver, external DTDs and entities in the supplied string are not
            // fetched.
            objXmlDoc.XmlResolver = null;
            // Malformed XML throws here, after any newly created empty element has already been
            // added.
            objXmlDoc.LoadXml(OpenCDSPInfo);

            // Only the children of the supplied root are copied, so the root's own name and
            // attributes are dropped and the existing children are replaced.
            objCDSPNode.InnerXml = objXmlDoc.DocumentElement.InnerXml;
            
        }  
    }
}
