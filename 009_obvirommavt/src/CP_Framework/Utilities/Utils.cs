/*
 * Builds an XPath step that matches a node by one attribute value.
 */
namespace obviro.mm.avt.CP_Framework.Utilities
{
    public class Utils
    {
        public static string GetXmlPath(string nodeName, string attName, string attValue)
        {
            // For example ("Codec", "id", "5") yields Codec[@id='5']; the value is inserted
            // unescaped.
            string strPath = nodeName + "[@" + attName + "='" + attValue + "']";

            return strPath;
        }
    }
}
