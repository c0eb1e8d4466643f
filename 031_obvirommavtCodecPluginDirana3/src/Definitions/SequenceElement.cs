namespace obviro.mm.avt.CodecPlugin.Dirana3.Definitions
{
  using System;
  using System.Xml;

  /// <summary>
  /// Represents the SequenceElement instance.
  /// </summary>
  public class SequenceElement : ConfigElement
  {
    /// <summary>
    /// Holds the name of dependent ConfigElement.
    /// </summary>
    private string m_DependentConfigElement;
    /// <summary>
    /// Initializes a new instance of the SequenceElement class.
    /// </summary>
    /// <param name="name">Holds the name of SequenceElement.</param>
    /// <param name="type">Holds the type of SequenceElement.</param>
    /// <param name="defaultValue">Holds the default value of SequenceElement.</param>
    /// <param name="minimumValue">Holds the minimum value of SequenceElement.</param>
    /// <param name="maximumValue">Holds the maximum value of SequenceElement.</param>
    /// <param name="dependentElement">Holds the name of dependent ConfigElement</param>
    /// <param name="isBasicElement">Holds the isBasicElement property of SequenceElement.</param>
    public SequenceElement(string name, string type, object defaultValue, object minimumValue, object maximumValue, string dependentElement, bool isBasicElement) :
      base(name, type, defaultValue, minimumValue, maximumValue, isBasicElement)
    {
      this.m_DependentConfigElement = dependentElement;
    }

    /// <summary>
    /// Parses the Xml node to create a new instance of SequenceElement.
    /// </summary>
    /// <param name="configElementNode">Holds the Xml structure.</param>
    /// <param name="dependetNodeName">Holds the name of the dependent node.</param>
    /// <returns>Returns the SequenceElement after parsing the Xml structure.</returns>
    public static SequenceElement Parse(XmlNode configElementNode, string dependetNodeName)
    {
      string elementName = configElementNode.Attributes["name"].Value;
      // An element named "reserved" in any case yields null, so callers must expect null.
      if (elementName.ToLower().Equals("reserved"))
        return null;
      string elementType = configElementNode.Attributes["type"].Value;
      object defaultValue = 0;
      // Min and max stay null here. This type's Generate never reads them, so it does not hit
      // ToString on null.
      object minimumValue = null;
      object maximumValue = null;

      bool isBasicElement = false;
      if (configElementNode.Attributes["inBasicView"] != null)
      {
        isBasicElement = Convert.ToBoolean(configElementNode.Attributes["inBasicView"].Value);
      }

      SequenceElement configElement = new SequenceElement(elementName, elementType, defaultValue, minimumValue, maximumValue, dependetNodeName, isBasicElement);
      return configElement;
    }

    /// <summary>
    /// Generates the xml of SequenceElement.
    /// </summary>
    /// <returns>Returns the xml of SequenceElement.</returns>
    public override XmlNode Generate()
    {
      XmlDocument doc = new XmlDocument();
      XmlElement rootNode = doc.CreateElement("CONFIG_ELEMENT_SEQUENCE");

      rootNode.SetAttribute("name", this.ElementName);
      rootNode.SetAttribute("type", this.ElementType);
      
      // Always written as "true".
      rootNode.SetAttribute("paste", "true");
      // Written only when true. Since Parse treats a missing attribute as false, the value still
      // survives a round trip.
      if (IsBasicElement)
      {
        rootNode.SetAttribute("inBasicView", IsBasicElement.ToString().ToLower());
      }

      return rootNode;
    }
  }
}
