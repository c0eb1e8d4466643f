/*
 * Holds a structure's name and size in bytes. Parse reads them from a node's name and sizeInBytes
 * attributes and is the only way to create an instance, because the constructor is private;
 * afterwards both properties can be changed and each setter raises PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Xml;

namespace obviro.mm.avt.CodecPlugin.Dirana3.Definitions
{
    /// <summary>
    /// Represents a structure definition
    /// </summary>
    public class StructDefinition : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Implementation

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised by both property setters with the name of the changed property.
        /// </summary>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        private string m_StructName = string.Empty;
        private uint m_LengthInBytes;


        /// <summary>
        /// Structure name
        /// </summary>
        public string StructName
        {
            get
            {
                return m_StructName;
            }
            set
            {
                m_StructName = value;
                RaisePropertyChanged("StructName");
            }
        }
       
        /// <summary>
        /// Size of the structure in bytes
        /// </summary>
        public UInt32 LengthInBytes
        {
            get
            {
                return m_LengthInBytes;
            }
            set
            {
                m_LengthInBytes = value;
                RaisePropertyChanged("LengthInBytes");
            }
        }

        private StructDefinition(string name, uint lengthInBytes)
        {
            m_StructName = name;
            m_LengthInBytes = lengthInBytes;
        }

        /// <summary>
        /// Parse Structure Definition XML Node and return Instance
        /// </summary>
        /// <param name="structNode"></param>
        /// <returns></returns>
        public static StructDefinition Parse(XmlNode structNode)
        {
            string structName = structNode.Attributes["name"].Value;
            // Read as decimal, unlike the hex IDs in the other definitions: "16" gives 16, while a
            // value such as "0x10" makes Convert.ToUInt32 throw a FormatException, and a missing
            // attribute fails on .Value.
            UInt32 lengthInBytes = Convert.ToUInt32(structNode.Attributes["sizeInBytes"].Value);

            return new StructDefinition(structName, lengthInBytes);
        }
       
    }
}
