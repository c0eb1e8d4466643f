using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace obviro.mm.avt.CodecPlugin
{
    /// <summary>
    /// Base for settings objects saved and loaded as XML by XmlSerializer. T must be the concrete
    /// type, because the serializer is built for typeof(T).
    /// </summary>
    public class PersistableObject
    {
        /// <summary>
        /// Loads from a XML file. Uses the XmlSerializer class to de-serialize the object.
        /// </summary>
        /// <typeparam name="T">The type of the parent-class of the object to instantiate.</typeparam>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>An instance of the T class.</returns>
        public static T LoadFromFile<T>(string fileName) where T : PersistableObject, new()
        {
            T tObject = default(T);

            // Any DOCTYPE in the file makes loading throw instead of being processed.
            using (FileStream file = File.OpenRead(fileName))
            using (XmlReader reader = XmlReader.Create(file, CreateSafeReaderSettings()))
            {
                tObject = new XmlSerializer(typeof(T)).Deserialize(reader) as T;
            }

            return tObject;
        }

        // Reader settings that refuse DTDs and external resources
        private static XmlReaderSettings CreateSafeReaderSettings()
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;
            // With no resolver, no external resource is fetched while reading.
            settings.XmlResolver = null;
            return settings;
        }

        // Helper:
        // Reference: http://stackoverflow.com/questions/1415104/how-to-convert-xml-string-to-a-stringreader-instance
        // translation from string to stream, not clean, but serializing/deserializing requires stream
        private static Stream GenerateStreamFromString(string s)
        {
            MemoryStream stream = new MemoryStream();
            // Writes UTF-8 by default. The writer is not disposed, because disposing it would
            // close the stream being returned.
            StreamWriter writer = new StreamWriter(stream);
            writer.Write(s);
            writer.Flush();
            // Rewinds so the reader starts at the first character.
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Loads from a XML string (instead of a file).. Uses the XmlSerializer class to de-serialize the object.
        /// </summary>
        /// <typeparam name="T">The type of the parent-class of the object to instantiate.</typeparam>
        /// <param name="text">A XML string</param>
        /// <returns>An instance of the T class.</returns>
        public static T LoadFromText<T>(string text) where T : PersistableObject, new()
        {
            T tObject = default(T);

            using (Stream stream = GenerateStreamFromString(text))
            using (XmlReader reader = XmlReader.Create(stream, CreateSafeReaderSettings()))
            {
                tObject = new XmlSerializer(typeof(T)).Deserialize(reader) as T;
            }

            return tObject;
        }

        /// <summary>
        /// Saves to a XML file. Uses the XmlSerializer class to serialize the object.
        /// </summary>
        /// <typeparam name="T">The type of the parent-class of the object serialize.</typeparam>
        /// <param name="fileName">Name of the file.</param>
        public void SaveToFile<T>(string fileName) where T : PersistableObject
        {
            // FileMode.Create overwrites an existing file.
            using (FileStream file = new FileStream(fileName, FileMode.Create))
            {
                // This object must be a T, or a type the serializer knows, or Serialize throws.
                new XmlSerializer(typeof(T)).Serialize(file, this);
            }
        }

        /// <summary>
        /// Saves to a XML string (instead of file). Uses the XmlSerializer class to serialize the object.
        /// </summary>
        /// <typeparam name="T">The type of the parent-class of the object serialize.</typeparam>
        public string SaveToText<T>() where T : PersistableObject
        {
            string strText = String.Empty;
            using (MemoryStream stream = new MemoryStream())
            {
                XmlSerializer xmlSerializerObj = new XmlSerializer(typeof(T));
                xmlSerializerObj.Serialize(stream, this);
                // Rewinds so ReadToEnd returns the whole document, including the XML declaration
                // the serializer wrote.
                stream.Position = 0;
                StreamReader reader = new StreamReader(stream);
                strText = reader.ReadToEnd();
                reader.Close();
            }

            return strText;
        }
    }
}
