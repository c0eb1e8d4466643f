namespace obviro.mm.avt.CodecPlugin.Dirana3.Definitions
{
  using System;
  using System.Collections.Generic;
  using System.Xml;

  /// <summary>
  /// Represents the ArrayElement instance.
  /// </summary>
  public class ArrayElement : ConfigElement
  {
    /// <summary>
    /// Holds the length of ArrayElement.
    /// </summary>
    private uint m_Length;
    /// <summary>
    /// Initializes a new instance of the ArrayElement class.
    /// </summary>
    /// <param name="name">Holds the name of ArrayElement.</param>
    /// <param name="type">Holds the type of ArrayElement.</param>
    /// <param name="defaultValue">Holds the default value of ArrayElement.</param>
    /// <param name="minimumValue">Holds the minimum value of ArrayElement.</param>
    /// <param name="maximumValue">Holds the maximum value of ArrayElement.</param>
    /// <param name="length">Holds the length of ArrayElement.</param>
    /// <param name="isBasicElement">Holds the isBasicElement property of ConfigElement.</param>
    public ArrayElement(string name, string type, object defaultValue, object minimumValue, object maximumValue, uint length, bool isBasicElement) :
      base(name, type, defaultValue, minimumValue, maximumValue, isBasicElement)
    {
      this.m_Length = length;
    }

    /// <summary>
    /// Generates the xml of ArrayElement instance.
    /// </summary>
    /// <returns>Returns the ArrayElement in xml format.</returns>
    public override XmlNode Generate()
    {
      XmlDocument doc = new XmlDocument();
      XmlElement rootNode = doc.CreateElement("CONFIG_ELEMENT_ARRAY");

      rootNode.SetAttribute("name", this.ElementName);
      rootNode.SetAttribute("type", this.ElementType);
      rootNode.SetAttribute("min", this.MinimumValue.ToString());
      rootNode.SetAttribute("max", this.MaximumValue.ToString());
      // The default is written in decimal, so a hex default is read back as the same number.
      rootNode.SetAttribute("defaultvalue", this.DefaultValue.ToString());
      rootNode.SetAttribute("inBasicView", IsBasicElement.ToString().ToLower());
      rootNode.SetAttribute("length", this.m_Length.ToString());

      return rootNode;
    }

    /// <summary>
    /// Parses the Xml node to create a new instance of ArrayElement.
    /// </summary>
    /// <param name="configElementNode">Holds the Xml structure.</param>
    /// <returns>Returns the ArrayElement after parsing the Xml structure.</returns>
    public static ArrayElement Parse(XmlNode configElementNode)
    {
      string elementName = configElementNode.Attributes["name"].Value;
      string elementType = configElementNode.Attributes["type"].Value;
      object defaultValue = ConfigElement.ParseValue(elementType.ToString(), "0");
      object minimumValue = null;
      object maximumValue = null;
      // Unlike ConfigElement.Parse, a missing min or max attribute is allowed here and falls back
      // to the type range.
      if (configElementNode.Attributes["min"] != null && 
        !(configElementNode.Attributes["min"].Value.Equals(string.Empty)))
      {
        minimumValue = ConfigElement.ParseValue(elementType.ToString(),
          configElementNode.Attributes["min"].Value);
      }
      else
      {
        minimumValue = ConfigElement.GetMinValue(elementType.ToString());
      }

      if (configElementNode.Attributes["max"] != null &&
        !(configElementNode.Attributes["max"].Value.Equals(string.Empty)))
      {
        maximumValue = ConfigElement.ParseValue(elementType.ToString(),
          configElementNode.Attributes["max"].Value);
      }
      else
      {
        maximumValue = ConfigElement.GetMaxValue(elementType);
      }
      // Parsed with the element's type. When absent, the default is zero of the element's type,
      // so each item has the size of that type.
      if (configElementNode.Attributes["defaultvalue"] != null)
      {
        defaultValue = ConfigElement.ParseValue(elementType.ToString(), configElementNode.Attributes["defaultvalue"].Value);
      }
      // The length attribute is required and is read as uint32, so hex works, for example "0x8"
      // gives 8.
      uint length = (uint)ConfigElement.ParseValue("uint32", configElementNode.Attributes["length"].Value);

      bool isBasicElement = false;
      if (configElementNode.Attributes["inBasicView"] != null)
      {
        isBasicElement = Convert.ToBoolean(configElementNode.Attributes["inBasicView"].Value);
      }

      ArrayElement configElement = new ArrayElement(elementName, elementType, defaultValue, minimumValue, maximumValue, length, isBasicElement);
      return configElement;
    }

    /// <summary>
    /// Generates the default data of each element with the length specified in
    /// the element.
    /// </summary>
    /// <returns>Returns the bytes that make up the elements.</returns>
    public override byte[] GenerateDefaultDataBytes()
    {
      // The single-item bytes are repeated Length times. For example, uint16 default 0x0102 with
      // length 3 gives {02, 01, 02, 01, 02, 01}. Length 0 gives an empty array.
      byte[] temp = base.GenerateDefaultDataBytes();
      List<byte> defaultData = new List<byte>();
      for (int iterator = 0; iterator < this.m_Length; iterator++)
      {
        defaultData.AddRange(temp);
      }
      return defaultData.ToArray();
    }
  }
}
