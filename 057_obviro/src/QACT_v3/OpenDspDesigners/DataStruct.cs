/*
 * Holds the description of one data-structure field as mutable strings, numbers and a StructType
 * kind. The constructor sets every text value to empty, the kind to REGULAR, Size to zero and
 * ArraySize to one.
 */
using System;

namespace QACT_v3.OpenDspDesigners
{
	/// <summary>
	/// Describes a single field of a data structure.
	/// </summary>
	public class DataStruct
	{
		/// <summary>
		/// The three kinds a field can take, stored through the IsArray property.
		/// </summary>
		public enum StructType {REGULAR, ARRAY, SEQUENCE};

		private string m_name;
		private string m_type;
		private string m_defualt;
		private string m_min;
		private string m_max;
		/// <summary>
		/// Holds a StructType rather than a bool, so it can tell ARRAY apart from SEQUENCE.
		/// </summary>
		private StructType m_isArray;
		private int m_size;
		private int m_arrSize;
		private string m_seqLen;
		
		public string Name
		{
			get
			{
				return m_name;
			}
			set
			{
				m_name = value;
			}
		}
        
		public string Type
		{
			get
			{
				return m_type;
			}
			set
			{
				m_type = value;

			}
		}
        
		public string DefaultValue
		{
			get
			{
				return m_defualt;
			}
			set
			{
				m_defualt = value;
			}
		}

		public string Min
		{
			get
			{
				return m_min;
			}
			set
			{
				m_min = value;
			}
		}

		public string Max
		{
			get
			{
				return m_max;
			}
			set
			{
				m_max = value;
			}
		}
        
		public StructType IsArray
		{
			get
			{
				return m_isArray;
			}
			set
			{
				m_isArray = value;
			}
		}

		public int Size
		{
			get
			{
				return m_size;
			}
			set
			{
				m_size = value;
			}
		}

		public int ArraySize
		{
			get
			{
				return m_arrSize;
			}
			set
			{
				m_arrSize = value;
			}
		}

		/// <summary>
		/// Kept as a string, unlike the integer ArraySize, and empty until set.
		/// </summary>
		public string SeqLength
		{
			get
			{
				return m_seqLen;
			}
			set
			{
				m_seqLen = value;
			}
		}

		public DataStruct()
		{
			m_name = "";
			m_type = "";
			m_defualt = "";
			m_min = "";
			m_max = "";
			m_isArray = StructType.REGULAR;
			m_size = 0;
			// Starts at one while Size starts at zero.
			m_arrSize = 1;
			m_seqLen = "";
		}

	}
}
