/*
 * Loads an XML resource embedded in the calling assembly into a document. It returns true on
 * success. Load errors are written to the console and yield false.
 */
using System;
using System.IO;
using System.Xml;
using System.Reflection;

namespace obviro.mm.avt.CP_Framework.Utilities
{
    public static class XmlReadResource
    {
        public static bool ReadResource(string resourceName, 
            ref XmlDocument xmlDoc) 
        {
            // This is the assembly of the method that called ReadResource, not necessarily this
            // library's assembly.
            Assembly objAssemby = Assembly.GetCallingAssembly();
            Stream xmlStream = objAssemby.GetManifestResourceStream(resourceName);
            
            // An unknown resource name gives a null stream, and the throw from this line is
            // outside the try, so it reaches the caller.
            XmlReader textReader = XmlReader.Create(xmlStream);

            bool boolRslt = false;
            try
            {
                if (xmlDoc == null)
                {
                    xmlDoc = new XmlDocument();
                }
                // Loading into an existing document replaces its previous content.
                xmlDoc.Load(textReader);
                boolRslt = true;
            }
            catch (Exception exp)
            {
                System.Console.WriteLine(exp.Message);
                System.Console.WriteLine(exp.StackTrace);
            }
            finally
            {
                textReader.Close();
                xmlStream.Close();
            }

            return boolRslt;
        }
    }
}
