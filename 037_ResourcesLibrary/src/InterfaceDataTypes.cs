/*
 * Builds four name-keyed tables from XML definition lists: integer constants, base data type sizes
 * in bytes, and enum and struct definitions kept as raw XML text. Each Add method walks the
 * children of the given node and inserts or replaces entries by their name attribute. A later
 * definition with the same name therefore wins, whether it comes from the same list or from a
 * later call. The tables start empty, and the properties return the live dictionaries.
 */
using System.Collections.Generic;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using System.Xml;

namespace ResourcesLibrary
{
	public class InterfaceDataTypes
	{
        private Dictionary<string, uint> m_baseDataTypeList;
        private Dictionary<string, string> m_enumsList;
        private Dictionary<string, string> m_structList;
		public Dictionary<string, int> m_constantsList;


        public Dictionary<string, uint> BaseDataTypeList
        {
            get { return m_baseDataTypeList; }
        }

        public Dictionary<string, string> EnumsList
        {
            get { return m_enumsList; }
        }

        public Dictionary<string, string> StructList
        {
            get { return m_structList; }
        }

        public Dictionary<string, int> ConstantsList
        {
            get { return m_constantsList; }
        }

		public InterfaceDataTypes()
		{
			m_constantsList = new Dictionary<string, int>();
            m_baseDataTypeList = new Dictionary<string, uint>();
            m_enumsList = new Dictionary<string, string>();
            m_structList = new Dictionary<string, string>();
		}
		/// <summary>
		/// Every child needs name and value attributes; a child that lacks one makes the Value
		/// access throw, and the children before it stay stored.
		/// </summary>
		public void AddConstants(XmlNode constantsListNode)
		{
			foreach (XmlNode cNode in constantsListNode.ChildNodes)
			{
				string name = cNode.Attributes["name"].Value;
				string valueStr = cNode.Attributes["value"].Value;
				int value = ConverterUtils.ConvertStringToI32(valueStr);
                if (m_constantsList.ContainsKey(name))
                {
                    m_constantsList[name] = value;
                }
                else
                {
                    m_constantsList.Add(name, value);
                }
			}
		}
        /// <summary>
        /// Enumerating the node itself walks its child nodes, the same as ChildNodes does in the
        /// other methods; each child supplies name and sizeInBytes.
        /// </summary>
        public void AddBaseDataTypes(XmlNode baseDataTypeListNode)
        {
            foreach (XmlNode dataTypeNode in baseDataTypeListNode)
            {
                string name = dataTypeNode.Attributes["name"].Value;
                string sizeStr = dataTypeNode.Attributes["sizeInBytes"].Value;
                uint value = ConverterUtils.ConvertStringToUI32(sizeStr);
                if (m_baseDataTypeList.ContainsKey(name))
                {
                    m_baseDataTypeList[name] = value;
                }
                else
                {
                    m_baseDataTypeList.Add(name, value);
                }
            }
        }
		/// <summary>
		/// Stores the whole enum element as OuterXml rather than parsing its members, so the values
		/// stay unparsed here and any reader has to parse the text.
		/// </summary>
		public void AddEnumList(XmlNode enumListNode)
		{
			foreach (XmlNode enumTypeNode in enumListNode.ChildNodes)
			{
				string name = enumTypeNode.Attributes["name"].Value;
                if (m_enumsList.ContainsKey(name))
                {
                    m_enumsList[name] = enumTypeNode.OuterXml;
                }
                else
                {
                    m_enumsList.Add(name, enumTypeNode.OuterXml);
                }
			}
		}
		/// <summary>
		/// Follows the same insert-or-replace pattern as enums: the full struct element text is
		/// kept under its name attribute.
		/// </summary>
		public void AddStructDefs(XmlNode structListNode)
		{
			foreach (XmlNode structNode in structListNode.ChildNodes)
			{
				string name = structNode.Attributes["name"].Value;
                if (m_structList.ContainsKey(name))
                {
                    m_structList[name] = structNode.OuterXml;
                }
                else
                {
                    m_structList.Add(name, structNode.OuterXml);
                }
			}
		}
	}
}
