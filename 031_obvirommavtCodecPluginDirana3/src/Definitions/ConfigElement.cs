namespace obviro.mm.avt.CodecPlugin.Dirana3.Definitions
{
  using System;
  using System.ComponentModel;
  using System.Linq;
  using System.Text;
  using System.Xml;

  /// <summary>
  /// Represents the ConfigElement class.
  /// </summary>
  public class ConfigElement : INotifyPropertyChanged
  {
    /// <summary>
    /// Holds the name of ConfigElement
    /// </summary>
    private string m_ElementName;
    /// <summary>
    /// Holds the type of ConfigElement
    /// </summary>
    private string m_ElementType;
    /// <summary>
    /// Holds the default value of ConfigElement
    /// </summary>
    private object m_DefaultValue;
    /// <summary>
    /// Holds the minimum value of ConfigElement
    /// </summary>
    private object m_MinimumValue;
    /// <summary>
    /// Holds the maximum value of ConfigElement
    /// </summary>
    private object m_MaximumValue;
    /// <summary>
    /// Holds the flag if the Configuration is a Basic Element
    /// </summary>
    private bool m_isBasicElement;
    /// <summary>
    /// Holds the flag if the Configuration is a Boolean Element
    /// </summary>
    private bool m_isBooleanElement;

    /// <summary>
    /// Gets or sets the name of ConfigElement.
    /// </summary>
    public string ElementName
    {
      get 
      { 
        return this.m_ElementName; 
      }
      set 
      { 
        this.m_ElementName = value;
        RaisePropertyChanged("ElementName");
      }
    }

    /// <summary>
    /// Gets or sets the type of ConfigElement.
    /// </summary>
    public string ElementType
    {
      get 
      { 
        return this.m_ElementType;
      }
      set 
      { 
        this.m_ElementType = value;
        RaisePropertyChanged("ElementType");
      }
    }

    /// <summary>
    /// Gets or sets the default value of ConfigElement.
    /// </summary>
    public object DefaultValue
    {
      get 
      { 
        return this.m_DefaultValue;
      }
      set 
      { 
        this.m_DefaultValue = value;
        RaisePropertyChanged("DefaultValue");
      }
    }

    /// <summary>
    /// Gets or sets the minimumValue of ConfigElement.
    /// </summary>
    public object MinimumValue
    {
      get 
      { 
        return this.m_MinimumValue; 
      }
      set 
      { 
        this.m_MinimumValue = value;
        RaisePropertyChanged("MinimumValue");
      }
    }

    /// <summary>
    /// Gets or sets the maximumValue of ConfigElement.
    /// </summary>
    public object MaximumValue
    {
      get 
      { 
        return this.m_MaximumValue; 
      }
      set 
      { 
        this.m_MaximumValue = value;
        RaisePropertyChanged("MaximumValue");
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether gets the isBasicElement of ConfigElement.
    /// </summary>
    public bool IsBasicElement
    {
      get 
      { 
        return this.m_isBasicElement;
      }
      set 
      { 
        this.m_isBasicElement = value;
        RaisePropertyChanged("IsBasicElement");
      }
    }

    /// <summary>
    /// The PropertyChanged event.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// The RaisePropertyChanged function.
    /// </summary>
    /// <param name="propertyName">Holds the name of the property.</param>
    protected virtual void RaisePropertyChanged(string propertyName)
    {
      if (this.PropertyChanged != null)
      {
        this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    /// <summary>
    /// Initializes a new instance of the ConfigElement class.
    /// </summary>
    /// <param name="name">Holds the name of ConfigElement.</param>
    /// <param name="type">Holds the type of ConfigElement.</param>
    /// <param name="defaultValue">Holds the default value of ConfigElement.</param>
    /// <param name="minimumValue">Holds the minimum value of ConfigElement.</param>
    /// <param name="maximumValue">Holds the maximum value of ConfigElement.</param>
    public ConfigElement(string name, string type, object defaultValue, object minimumValue, object maximumValue)
    {
      // The setters raise PropertyChanged, but no handler can be attached yet during construction.
      this.ElementName = name;
      this.ElementType = type;
      this.DefaultValue = defaultValue;
      this.MinimumValue = minimumValue;
      this.MaximumValue = maximumValue;
    }

    /// <summary>
    /// Initializes a new instance of the ConfigElement class.
    /// </summary>
    /// <param name="name">Holds the name of ConfigElement.</param>
    /// <param name="type">Holds the type of ConfigElement.</param>
    /// <param name="defaultValue">Holds the default value of ConfigElement.</param>
    /// <param name="minimumValue">Holds the minimum value of ConfigElement.</param>
    /// <param name="maximumValue">Holds the maximum value of ConfigElement.</param>
    /// <param name="isBasicElement">Holds a value indicating whether isBasicElement.</param>
    public ConfigElement(string name, string type, object defaultValue, object minimumValue, object maximumValue, bool isBasicElement)
    {
      this.ElementName = name;
      this.ElementType = type;
      this.DefaultValue = defaultValue;
      this.MinimumValue = minimumValue;
      this.MaximumValue = maximumValue;
      this.IsBasicElement = isBasicElement;
    }

    /// <summary>
    /// Parses the ConfigElement xml
    /// </summary>
    /// <param name="configElementNode">Xml structure which holds the ConfigElement</param>
    /// <returns>the ConfigElement after parsing the xml</returns>
    public static ConfigElement Parse(XmlNode configElementNode)
    {
      // The name and type attributes are required. A missing one throws NullReferenceException.
      string elementName = configElementNode.Attributes["name"].Value;
      string elementType = configElementNode.Attributes["type"].Value;
      // Parse always sets the default to zero of the element's type, so
      // GenerateDefaultDataBytes gives the size of that type for a parsed element.
      object defaultValue = ConfigElement.ParseValue(elementType, "0");
      object minimumValue = null;
      object maximumValue = null;
      bool isBasicElement = false;

      // The min attribute must be present, because there is no null check here. An empty value
      // falls back to the full range of the type, for example "" with type int16 gives -32768.
      if (!configElementNode.Attributes["min"].Value.Equals(string.Empty))
      {
        minimumValue = ConfigElement.ParseValue(elementType.ToString(),
          configElementNode.Attributes["min"].Value);
      }
      else
      {
        minimumValue = ConfigElement.GetMinValue(elementType.ToString());
      }

      // Same rule as min: the attribute is required, and an empty value gives the type maximum,
      // for example 65535 for uint16.
      if (!configElementNode.Attributes["max"].Value.Equals(string.Empty))
      {
        maximumValue = ConfigElement.ParseValue(elementType.ToString(),
          configElementNode.Attributes["max"].Value);
      }
      else
      {
        maximumValue = ConfigElement.GetMaxValue(elementType);
      }

      if (configElementNode.Attributes["inBasicView"] != null)
      {
        // Optional attribute. Convert.ToBoolean accepts "true" or "false" in any case and throws
        // FormatException on other text.
        isBasicElement = Convert.ToBoolean(configElementNode.Attributes["inBasicView"].Value);
      }

      var configElement = new ConfigElement(elementName, elementType, defaultValue, minimumValue, maximumValue, isBasicElement);
      // The flag is set only for this exact text, which Generate writes back unchanged so it
      // survives a round trip.
      if (configElementNode.Attributes["boolean"] != null &&
        configElementNode.Attributes["boolean"].Value.Equals("0x0|0x1"))
      {
        configElement.m_isBooleanElement = true;
      }
      return configElement;
    }

    /// <summary>
    /// Generates the xml of ConfigElement.
    /// </summary>
    /// <returns>Returns the generated xml of ConfigElement. </returns>
    public virtual XmlNode Generate()
    {
      XmlDocument doc = new XmlDocument();
      XmlElement rootNode = doc.CreateElement("CONFIG_ELEMENT");

      rootNode.SetAttribute("name", this.m_ElementName);
      rootNode.SetAttribute("type", this.m_ElementType);
      if (m_isBooleanElement)
      {
        rootNode.SetAttribute("boolean", "0x0|0x1");
      }
      // Min and max are written in decimal even if they were read as hex. For example, uint16 max
      // "0xFF" is written back as "255", which ParseValue reads to the same value.
      rootNode.SetAttribute("min", this.m_MinimumValue.ToString());
      rootNode.SetAttribute("max", this.m_MaximumValue.ToString());
      // Lower-cased so bool.ToString's "True" is written as "true".
      rootNode.SetAttribute("inBasicView", this.m_isBasicElement.ToString().ToLower());

      return rootNode;
    }

    /// <summary>
    /// Get the minimum value from the corresponding object type
    /// </summary>
    /// <param name="objectType">Holds the objectType whose min value is needed</param>
    /// <returns>Returns the minimum value</returns>
    public static object GetMinValue(string objectType)
    {
      // Types not listed get int 0. The listed types return a boxed value of the same type that
      // ParseValue produces for them.
      switch (objectType)
      {
        case "int32":
          return int.MinValue;
        case "uint32":
          return uint.MinValue;
        case "int16":
          return Int16.MinValue;
        case "uint16":
          return UInt16.MinValue;
        default:
          return 0;
      }
    }

    /// <summary>
    /// Get the maximum value from the corresponding object type
    /// </summary>
    /// <param name="objectType">Holds the objectType whose max value is needed</param>
    /// <returns>Returns the maximum value</returns>
    public static object GetMaxValue(string objectType)
    {
      switch (objectType)
      {
        case "int32":
          return int.MaxValue;
        case "uint32":
          return uint.MaxValue;
        case "int16":
          return Int16.MaxValue;
        case "uint16":
          return UInt16.MaxValue;
        default:
          return 0;
      }
    }

    /// <summary>
    /// Parses the value of the ConfigElement.
    /// </summary>
    /// <param name="objectType">Holds the type of ConfigElement.</param>
    /// <param name="objectValue">Holds the value of ConfigElement.</param>
    /// <returns>Returns the parsed object value.</returns>
    public static object ParseValue(string objectType, string objectValue)
    {
      // Only a lower-case "0x" prefix selects base 16, and Convert then accepts and skips the
      // prefix. For example, int32 "0x10" gives 16, and "0xFFFFFFFF" gives -1. Values outside the
      // target type throw OverflowException. Unknown types return int 0.
      switch (objectType)
      {
        case "int32":
          if (objectValue.StartsWith("0x"))
            return Convert.ToInt32(objectValue, 16);
          else
            return Convert.ToInt32(objectValue);
        case "uint32":
          if (objectValue.StartsWith("0x"))
            return Convert.ToUInt32(objectValue, 16);
          else
            return Convert.ToUInt32(objectValue);
        case "int16":
          if (objectValue.StartsWith("0x"))
            return Convert.ToInt16(objectValue, 16);
          else
            return Convert.ToInt16(objectValue);
        case "uint16":
          if (objectValue.StartsWith("0x"))
            return Convert.ToUInt16(objectValue, 16);
          else
            return Convert.ToUInt16(objectValue);
        case "boolean":
          if (objectValue.StartsWith("0x"))
            return Convert.ToByte(objectValue, 16);
          else
            return Convert.ToByte(objectValue);
        case "int8":
          if (objectValue.StartsWith("0x"))
            return Convert.ToSByte(objectValue, 16);
          else
            return Convert.ToSByte(objectValue);
        case "byte":
          if (objectValue.StartsWith("0x"))
            return Convert.ToByte(objectValue, 16);
          else
            return Convert.ToByte(objectValue);
        case "uint8":
          if (objectValue.StartsWith("0x"))
            return Convert.ToUInt16(objectValue, 16);
          else
            return Convert.ToUInt16(objectValue);
        case "float":
          if (objectValue.StartsWith("0x"))
            return Convert.ToSingle(objectValue);
          else
            return Convert.ToSingle(objectValue);
        default:
          return 0;
      }
    }

    /// <summary>
    /// Converts the ConfigElement to its equivalent string.
    /// </summary>
    /// <returns>Returns the string equivalent of ConfigElement.</returns>
    public override string ToString()
    {
      return this.m_ElementName;
    }

    /// <summary>
    /// Generates the default data bytes.
    /// </summary>
    /// <returns>Returns the default data byte array.</returns>
    public virtual byte[] GenerateDefaultDataBytes()
    {
      // Bytes are always little-endian: they are reversed on big-endian machines. For example,
      // UInt16 0x1234 gives {0x34, 0x12}. byte and sbyte are widened to two bytes, so byte 0xAB
      // gives {0xAB, 0x00} and sbyte -1 gives {0xFF, 0xFF}. A null DefaultValue throws
      // NullReferenceException.
      Type objectType = DefaultValue.GetType();
      if (objectType.Equals(typeof(Int32)))
      {
        Int32 defaultValue = (Int32)DefaultValue;
        byte[] temp = BitConverter.GetBytes(defaultValue);
        if (!BitConverter.IsLittleEndian)
          Array.Reverse(temp);
        return temp;
      }
      else if (objectType.Equals(typeof(UInt32)))
      {
        UInt32 defaultValue = (UInt32)DefaultValue;
        byte[] temp = BitConverter.GetBytes(defaultValue);
        if (!BitConverter.IsLittleEndian)
          Array.Reverse(temp);
        return temp;
      }
      else if (objectType.Equals(typeof(Int16)))
      {
        Int16 defaultValue = (Int16)DefaultValue;
        byte[] temp = BitConverter.GetBytes(defaultValue);
        if (!BitConverter.IsLittleEndian)
          Array.Reverse(temp);
        return temp;
      }
      else if (objectType.Equals(typeof(UInt16)))
      {
        UInt16 defaultValue = (UInt16)DefaultValue;
        byte[] temp = BitConverter.GetBytes(defaultValue);
        if (!BitConverter.IsLittleEndian)
          Array.Reverse(temp);
        return temp;
      }
      else if (objectType.Equals(typeof(byte)))
      {
        byte defaultValue = (byte)DefaultValue;
        byte[] temp = BitConverter.GetBytes(defaultValue);
        if (!BitConverter.IsLittleEndian)
          Array.Reverse(temp);
        return temp;
      }
      else if (objectType.Equals(typeof(sbyte)))
      {
        sbyte defaultValue = (sbyte)DefaultValue;
        byte[] temp = BitConverter.GetBytes(defaultValue);
        if (!BitConverter.IsLittleEndian)
          Array.Reverse(temp);
        return temp;
      }
      else if (objectType.Equals(typeof(float)))
      {
        float defaultValue = (float)DefaultValue;
        byte[] temp = BitConverter.GetBytes(defaultValue);
        if (!BitConverter.IsLittleEndian)
          Array.Reverse(temp);
        return temp;
      }
      // Other default types give null, not an empty array.
      return null;
    }
  }
}
