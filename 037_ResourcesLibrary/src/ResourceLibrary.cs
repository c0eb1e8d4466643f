/*
 * Loads resources embedded in an assembly, either parsed as an XmlDocument or XDocument or
 * returned as a raw stream, and names the embedded XML resources. The XML loaders open the
 * manifest stream and parse it, and they close the reader and the stream whatever the outcome. A
 * parse failure is printed to the console and reported as false. ReadResourceCallingAssembly reads
 * from the caller's assembly, while the ReadResource overloads read from this library's own
 * assembly.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace ResourcesLibrary
{
    public static class ResourceLibrary
    {
        /// <summary>
        /// RESOURCE_VOCODER_BIN ends in a dot and names no file, so unlike the other constants it
        /// is a prefix, not a complete resource name.
        /// </summary>
        public const string
            RESOURCE_DEFINITION_ID_INFO_NAME = "ResourcesLibrary.XmlResources.DefinitionIDsInfo.xml",
            RESOURCE_DEFINITION_VERSIONS_NAME = "ResourcesLibrary.XmlResources.DefinitionVersions.xml",
            RESOURCE_DEFINITION_VERSIONS_V2_NAME = "ResourcesLibrary.XmlResources.DefinitionVersions_v2.xml",
            RESOURCE_DEFINITION_INTERFACES_NAME = "ResourcesLibrary.XmlResources.Definition_Interfaces.xml",
            RESOURCE_DEFINITION_VOCODER_USECASES_NAME = "ResourcesLibrary.XmlResources.DefinitionVocoderUsecases.xml",
			RESOURCE_VOCODER_BIN = "ResourcesLibrary.BinaryResources.",
			RESOURCE_DEFINITION_STATIC_TOPOLOGY_SEQUENCE = "ResourcesLibrary.XmlResources.DefinitionStaticTopologySequence.xml";

        public static bool ReadResourceCallingAssembly(string resourceName,ref XmlDocument xmlDoc)
        {

            // GetCallingAssembly returns the assembly of the method that called this one, so a
            // caller in another assembly reads its own embedded resources, not this library's.
            Assembly assembly = Assembly.GetCallingAssembly();
            Stream stream = assembly.GetManifestResourceStream(resourceName);
            XmlReader reader = XmlReader.Create(stream);
            bool ret = false;
            try
            {
                // A null document is created here; a non-null one is reloaded in place, and Load
                // replaces whatever it held before.
                if (xmlDoc == null)
                {
                    xmlDoc = new XmlDocument();
                }
                xmlDoc.Load(reader);
                ret = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                reader.Close();
                stream.Close();
            }
            return ret;
        }

        public static bool ReadResource(string resourceName, ref XmlDocument xmlDoc)
        {

            Assembly assembly = Assembly.GetExecutingAssembly();
            Stream stream = assembly.GetManifestResourceStream(resourceName);
            XmlReader reader = XmlReader.Create(stream);
            bool ret = false;
            try
            {
                if (xmlDoc == null)
                {
                    xmlDoc = new XmlDocument();
                }
                xmlDoc.Load(reader);
                ret = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                reader.Close();
                stream.Close();
            }
            return ret;
        }

        public static bool ReadResource(string resourceName, ref Stream stream)
        {
            bool ret = false;
            Assembly assembly = Assembly.GetExecutingAssembly();
            // The returned stream stays open and belongs to the caller, who must close it; the
            // result is false only when no resource has that name, because
            // GetManifestResourceStream then returns null.
            stream = assembly.GetManifestResourceStream(resourceName);
            if(stream!=null)
            {
                ret = true;
            }
            return ret;
        }
        public static bool ReadResource(string resourceName, ref XDocument xmlDoc)
        {

            Assembly assembly = Assembly.GetExecutingAssembly();
            Stream stream = assembly.GetManifestResourceStream(resourceName);
            XmlReader reader = XmlReader.Create(stream);
            bool ret = false;
            try
            {
                if (xmlDoc == null)
                {
                    xmlDoc = new XDocument();
                }
                // An XDocument holds a single root element, so passing one that already has a root
                // makes Add throw; the catch below reports that as false.
                XElement e = XElement.Load(reader);
                xmlDoc.Add(e);
                ret = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                reader.Close();
                stream.Close();
            }
            return ret;
        }
    }
}
