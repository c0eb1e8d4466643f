/*
 * A serializable pair of index ID and index value, both stored as strings and written as the XML
 * attributes idx_id and idx_value.
 */
using System;
using System.Xml.Serialization;

namespace obviro.mm.avt.CodecPlugin
{
    [Serializable]
    public class Index
    {
        [XmlAttribute("idx_id")]
        public string IndexID
        {
            get;
            set;
        }
        [XmlAttribute("idx_value")]
        public string IndexValue
        {
            get;
            set;
        }
        /// <summary>
        /// Copies both string references into a new Index. Strings are immutable, so the copy
        /// shares no mutable state with the source.
        /// </summary>
        public Index Clone()
        {
            Index i = new Index() { IndexID = this.IndexID, IndexValue = this.IndexValue };
            return i;
        }
    }
}
