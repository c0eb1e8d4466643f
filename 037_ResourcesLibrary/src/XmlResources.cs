/*
 * Builds XML descriptions of definition versions by reading embedded XML resources through
 * ResourceLibrary.ReadResource and merging their pieces into new documents. The version-info
 * methods first find a software product line or an ACDB version, and then a codec line, in a
 * versions resource. They copy the common and per-version elements and attributes into a fresh
 * VERSION_INFO tree, then pull per-feature device properties from the definition IDs resource. The
 * lookup methods return detached clones of single definition or AMDB entries, so callers can edit
 * results without touching loaded resources. Most methods reload their resource on every call;
 * only the two-string GetDefinitionInfo keeps the definition IDs document in a static field until
 * disposeXmlNode clears it.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using System.Linq;
using obviro.mm.avt.Diagnostics.Logging;

namespace ResourcesLibrary
{
    public static class XmlResourcesUtility
    {
        /// <summary>
        /// Tag passed to Logger.Instance.Log when a codec feature has no matching entry in the
        /// definition IDs resource.
        /// </summary>
        private const string LOGTAG = "ResourceLibrary";

        /// <summary>
        /// Returns definition XmlNode given the major, minor and revision version of a definition.
        /// </summary>
        public static XmlNode GetDefinitionVersionInfo(string swpName, uint major, uint minor, uint revision, uint? cplInfo, string codecName)
        {
            // Loaded fresh on each call, so nothing from this document is shared with other calls.
            XmlDocument versionsDoc = new XmlDocument();
            ResourceLibrary.ReadResource("ResourcesLibrary.XmlResources.DefinitionVersions.xml", ref versionsDoc);

            // Lookup is by the exact name attribute of the product line; an unknown name yields
            // null before any output is built.
            XmlNode swpNode = (XmlElement)versionsDoc.SelectSingleNode("VERSION_INFO/SWP/SOFTWARE_PRODUCT_LINE[@name='" + swpName + "']");
            if (swpNode == null)
            {
                return null;
            }

            // The output lives in its own document with the fixed skeleton
            // VERSION_INFO/SWP/SOFTWARE_PRODUCT_LINE/GROUP/DEV_PROP_VERS, which the matching
            // version fills in below; nodes from versionsDoc must be imported before they can be
            // appended here.
            XmlDocument returnXML = new XmlDocument();
            XmlNode versionInfoNode = returnXML.CreateElement("VERSION_INFO");
            returnXML.AppendChild(versionInfoNode);
            XmlNode swpSectionNode = returnXML.CreateElement("SWP");
            versionInfoNode.AppendChild(swpSectionNode);
            XmlNode swpLineNode = returnXML.CreateElement("SOFTWARE_PRODUCT_LINE");
            swpSectionNode.AppendChild(swpLineNode);
            XmlNode groupNode = returnXML.CreateElement("GROUP");
            swpLineNode.AppendChild(groupNode);
            XmlNode groupversNode = returnXML.CreateElement("DEV_PROP_VERS");
            groupNode.AppendChild(groupversNode);

            // Walks only GROUP children. A group without VERSIONS is skipped, but a group that has
            // VERSIONS and no matching entry makes the whole call return null. When several groups
            // match, later ones overwrite same-named attributes and replace the DEV_PROP_VERS
            // children set by earlier ones.
            foreach (XmlNode group in swpNode)
            {
                if (group.Name != "GROUP")
                    continue;

                XmlNode versions = group.SelectSingleNode("VERSIONS");
                if (versions != null)
                {
                    bool bMatch = false;
                    foreach (XmlNode version in versions)
                    {
                        // Versions match by comparing attribute text with the decimal form of the
                        // arguments. For example, major 2, minor 0, revision 3 match only
                        // major="2" minor="0" revision="3", not "02".
                        if (version.Attributes["major"].Value == major + "" &&
                            version.Attributes["minor"].Value == minor + "" &&
                            version.Attributes["revision"].Value == revision + "")
                        {
                            // With no cplInfo any cplnum is accepted; with cplInfo 5 the entry
                            // must carry cplnum="5". The first entry that passes both tests is
                            // used.
                            if (!cplInfo.HasValue || version.Attributes["cplnum"].Value == cplInfo + "")
                            {
                                bMatch = true;

                                // A match without COMMON stops the scan with bMatch already set,
                                // so the group counts as matched but adds nothing to the output.
                                XmlNode common = group.SelectSingleNode("COMMON");
                                if (common == null)
                                    break;

                                foreach (XmlAttribute swpAtt in swpNode.Attributes)
                                {
                                    ((XmlElement)swpLineNode).SetAttribute(swpAtt.Name, swpAtt.Value);
                                }

                                foreach (XmlAttribute groupAttr in group.Attributes)
                                {
                                    ((XmlElement)groupNode).SetAttribute(groupAttr.Name, groupAttr.Value);
                                }

                                // DevDesignerVers is lifted onto GROUP; every other version
                                // attribute, including major, minor and revision, lands on
                                // DEV_PROP_VERS.
                                foreach (XmlAttribute ver in version.Attributes)
                                {
                                    if (ver.Name == "DevDesignerVers")
                                        ((XmlElement)groupNode).SetAttribute(ver.Name, ver.Value);
                                    else
                                        ((XmlElement)groupversNode).SetAttribute(ver.Name, ver.Value);
                                }

                                // Setting InnerXml parses COMMON's markup into returnXML and
                                // replaces any children already present, while the attributes set
                                // above remain.
                                groupversNode.InnerXml = common.InnerXml;

                                // Per-version children override the common set. The first
                                // same-named element already present gets the version child's
                                // attributes written over its own, and its children are left as
                                // they are. An element with no counterpart is imported whole.
                                foreach (XmlNode versionChild in version)
                                {
                                    bool foundCommonNode = false;
                                    foreach (XmlNode versionGroupNode in groupversNode.ChildNodes)
                                    {
                                        if (versionGroupNode.Name == versionChild.Name)
                                        {
                                            foundCommonNode = true;
                                            foreach (XmlAttribute verAttr in versionChild.Attributes)
                                            {
                                                ((XmlElement)versionGroupNode).SetAttribute(verAttr.Name, verAttr.Value);
                                            }
                                            break;
                                        }
                                    }
                                    if (!foundCommonNode)
                                        groupversNode.AppendChild(returnXML.ImportNode(versionChild, true));
                                }
                                // Only the first matching version entry of a group is used.
                                break;
                            }
                        }
                    }

                    // Return null if no matching version is found
                    if (!bMatch)
                        return null;
                }
            }

            // The codec line is required: without it the product-line output built above is
            // discarded and null is returned.
            XmlNode codecNode = (XmlElement)versionsDoc.SelectSingleNode("VERSION_INFO/CODEC/CODEC_LINE[@name='" + codecName + "']");
            if (codecNode == null)
            {
                return null;
            }

            // Codec output skeleton CODEC/CODEC_LINE/GROUP/VERSION; VERSION stays empty if no
            // codec version lists the requested product-line version.
            XmlNode codecSectionNode = returnXML.CreateElement("CODEC");
            versionInfoNode.AppendChild(codecSectionNode);
            XmlNode codecLineNode = returnXML.CreateElement("CODEC_LINE");
            codecSectionNode.AppendChild(codecLineNode);
            XmlNode codecGroupNode = returnXML.CreateElement("GROUP");
            codecLineNode.AppendChild(codecGroupNode);
            XmlNode codecversNode = returnXML.CreateElement("VERSION");
            codecGroupNode.AppendChild(codecversNode);
            string codecMatchString = null;
            // The XPath finds an SWP_VERSION entry naming this product line and version, climbs
            // two levels to its codec VERSION element, and selects that element's
            // SUPPORTED_CODEC_FEATURES. The cplnum test is added to the predicate only when
            // cplInfo has a value.
            if (!cplInfo.HasValue)
            {
                codecMatchString = string.Format("GROUP/VERSIONS/VERSION/SUPPORTED_SWP_VERSIONS/SWP_VERSION[@name='{0}' and @major='{1}' and @minor='{2}' and @revision='{3}']/../../SUPPORTED_CODEC_FEATURES",
                    swpName,
                    major,
                    minor,
                    revision);
            }
            else
            {
                codecMatchString = string.Format("GROUP/VERSIONS/VERSION/SUPPORTED_SWP_VERSIONS/SWP_VERSION[@name='{0}' and @major='{1}' and @minor='{2}' and @revision='{3}' and @cplnum='{4}']/../../SUPPORTED_CODEC_FEATURES",
                           swpName,
                           major,
                           minor,
                           revision,
                           cplInfo);
            }
            
            XmlNode codecFeatures = codecNode.SelectSingleNode(codecMatchString);
            if (codecFeatures != null)
            {
                // Re-selecting from the parent VERSION gives the first SUPPORTED_CODEC_FEATURES
                // child of that codec version, whose contents and parent attributes are copied
                // below.
                XmlNode supportedCodecFeatures = codecFeatures.ParentNode.SelectSingleNode("SUPPORTED_CODEC_FEATURES");
                XmlDocument definitionIDsDoc = new XmlDocument();
                ResourceLibrary.ReadResource("ResourcesLibrary.XmlResources.DefinitionIDsInfo.xml", ref definitionIDsDoc);

                // DEVICE_PROPERTIES comes from COMMON or from a version child merged above;
                // feature properties are appended into it.
                XmlNode devicePropsNode = groupversNode.SelectSingleNode("DEVICE_PROPERTIES");

                // Each feature child's featureID selects a FEATURE under DEVICE_CODEC_PROPERTIES
                // in the definition IDs resource, and all of that FEATURE's children are imported
                // into DEVICE_PROPERTIES. A single unknown featureID logs an error and discards
                // the whole result.
                foreach (XmlNode node in supportedCodecFeatures)
                {
                    XmlNode definitionPropertiesNode = definitionIDsDoc.SelectSingleNode("DEFINITIONS/DEVICE_CODEC_PROPERTIES/FEATURE[@featureID='" + node.Attributes["featureID"].Value + "']");
                    if (definitionPropertiesNode == null)
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, "Error getting device codec properties from resource ResourcesLibrary.XmlResources.DefinitionIDsInfo.xml");
                        return null;
                    }

                    foreach (XmlNode childNode in definitionPropertiesNode)
                    {
                        devicePropsNode.AppendChild(returnXML.ImportNode(childNode, true));
                    }
                }

                // The features list is copied into the output VERSION, and the codec version's
                // attributes are then set on it, so the output mirrors that codec VERSION element.
                codecversNode.AppendChild(returnXML.ImportNode(supportedCodecFeatures, true));
                foreach (XmlAttribute attr in supportedCodecFeatures.ParentNode.Attributes)
                {
                    ((XmlElement)codecversNode).SetAttribute(attr.Name, attr.Value);
                }
            }

            // Returns the root element, not the document; its OwnerDocument is returnXML.
            return versionInfoNode;
        }


        /// <summary>
        /// Returns XmlNode with version info filled as per SWP version.
        /// </summary>
        public static XmlNode GetDefinitionVersionInfoV2(string swpName, uint major, uint minor, uint revision, uint? cplInfo, string codecName)
        {
            // Same steps as the first overload, but the product line, version entries and codec
            // line are read from DefinitionVersions_v2.xml; the definition IDs resource is the
            // same.
            XmlDocument versionsDoc = new XmlDocument();
            ResourceLibrary.ReadResource("ResourcesLibrary.XmlResources.DefinitionVersions_v2.xml", ref versionsDoc);

            XmlNode swpNode = (XmlElement)versionsDoc.SelectSingleNode("VERSION_INFO/SWP/SOFTWARE_PRODUCT_LINE[@name='" + swpName + "']");
            if (swpNode == null)
            {
                return null;
            }

            XmlDocument returnXML = new XmlDocument();
            XmlNode versionInfoNode = returnXML.CreateElement("VERSION_INFO");
            returnXML.AppendChild(versionInfoNode);
            XmlNode swpSectionNode = returnXML.CreateElement("SWP");
            versionInfoNode.AppendChild(swpSectionNode);
            XmlNode swpLineNode = returnXML.CreateElement("SOFTWARE_PRODUCT_LINE");
            swpSectionNode.AppendChild(swpLineNode);
            XmlNode groupNode = returnXML.CreateElement("GROUP");
            swpLineNode.AppendChild(groupNode);
            XmlNode groupversNode = returnXML.CreateElement("DEV_PROP_VERS");
            groupNode.AppendChild(groupversNode);

            foreach (XmlNode group in swpNode)
            {
                if (group.Name != "GROUP")
                    continue;

                XmlNode versions = group.SelectSingleNode("VERSIONS");
                if (versions != null)
                {
                    bool bMatch = false;
                    foreach (XmlNode version in versions)
                    {
                        if (version.Attributes["major"].Value == major + "" &&
                            version.Attributes["minor"].Value == minor + "" &&
                            version.Attributes["revision"].Value == revision + "")
                        {
                            if (!cplInfo.HasValue || version.Attributes["cplnum"].Value == cplInfo + "")
                            {
                                bMatch = true;

                                XmlNode common = group.SelectSingleNode("COMMON");
                                if (common == null)
                                    break;

                                foreach (XmlAttribute swpAtt in swpNode.Attributes)
                                {
                                    ((XmlElement)swpLineNode).SetAttribute(swpAtt.Name, swpAtt.Value);
                                }

                                foreach (XmlAttribute groupAttr in group.Attributes)
                                {
                                    ((XmlElement)groupNode).SetAttribute(groupAttr.Name, groupAttr.Value);
                                }

                                foreach (XmlAttribute ver in version.Attributes)
                                {
                                    if (ver.Name == "DevDesignerVers")
                                        ((XmlElement)groupNode).SetAttribute(ver.Name, ver.Value);
                                    else
                                        ((XmlElement)groupversNode).SetAttribute(ver.Name, ver.Value);
                                }

                                groupversNode.InnerXml = common.InnerXml;

                                foreach (XmlNode versionChild in version)
                                {
                                    bool foundCommonNode = false;
                                    foreach (XmlNode versionGroupNode in groupversNode.ChildNodes)
                                    {
                                        if (versionGroupNode.Name == versionChild.Name)
                                        {
                                            foundCommonNode = true;
                                            foreach (XmlAttribute verAttr in versionChild.Attributes)
                                            {
                                                ((XmlElement)versionGroupNode).SetAttribute(verAttr.Name, verAttr.Value);
                                            }
                                            break;
                                        }
                                    }
                                    if (!foundCommonNode)
                                        groupversNode.AppendChild(returnXML.ImportNode(versionChild, true));
                                }
                                break;
                            }
                        }
                    }

                    // Return null if no matching version is found
                    if (!bMatch)
                        return null;
                }
            }

            XmlNode codecNode = (XmlElement)versionsDoc.SelectSingleNode("VERSION_INFO/CODEC/CODEC_LINE[@name='" + codecName + "']");
            if (codecNode == null)
            {
                return null;
            }

            XmlNode codecSectionNode = returnXML.CreateElement("CODEC");
            versionInfoNode.AppendChild(codecSectionNode);
            XmlNode codecLineNode = returnXML.CreateElement("CODEC_LINE");
            codecSectionNode.AppendChild(codecLineNode);
            XmlNode codecGroupNode = returnXML.CreateElement("GROUP");
            codecLineNode.AppendChild(codecGroupNode);
            XmlNode codecversNode = returnXML.CreateElement("VERSION");
            codecGroupNode.AppendChild(codecversNode);
            string codecMatchString = null;
            if (!cplInfo.HasValue)
            {
                codecMatchString = string.Format("GROUP/VERSIONS/VERSION/SUPPORTED_SWP_VERSIONS/SWP_VERSION[@name='{0}' and @major='{1}' and @minor='{2}' and @revision='{3}']/../../SUPPORTED_CODEC_FEATURES",
                      swpName,
                      major,
                      minor,
                      revision);
            }
            else
            {
                codecMatchString = string.Format("GROUP/VERSIONS/VERSION/SUPPORTED_SWP_VERSIONS/SWP_VERSION[@name='{0}' and @major='{1}' and @minor='{2}' and @revision='{3}' and @cplnum='{4}']/../../SUPPORTED_CODEC_FEATURES",
                        swpName,
                        major,
                        minor,
                        revision,
                        cplInfo);
            }
            
            // As in the first overload, a missing codec version leaves the VERSION element empty
            // rather than failing the call.
            XmlNode codecFeatures = codecNode.SelectSingleNode(codecMatchString);
            if (codecFeatures != null)
            {
                XmlNode supportedCodecFeatures = codecFeatures.ParentNode.SelectSingleNode("SUPPORTED_CODEC_FEATURES");
                XmlDocument definitionIDsDoc = new XmlDocument();
                ResourceLibrary.ReadResource("ResourcesLibrary.XmlResources.DefinitionIDsInfo.xml", ref definitionIDsDoc);

                XmlNode devicePropsNode = groupversNode.SelectSingleNode("DEVICE_PROPERTIES");

                foreach (XmlNode node in supportedCodecFeatures)
                {
                    XmlNode definitionPropertiesNode = definitionIDsDoc.SelectSingleNode("DEFINITIONS/DEVICE_CODEC_PROPERTIES/FEATURE[@featureID='" + node.Attributes["featureID"].Value + "']");
                    if (definitionPropertiesNode == null)
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, "Error getting device codec properties from resource ResourcesLibrary.XmlResources.DefinitionIDsInfo.xml");
                        return null;
                    }

                    foreach (XmlNode childNode in definitionPropertiesNode)
                    {
                        devicePropsNode.AppendChild(returnXML.ImportNode(childNode, true));
                    }
                }

                codecversNode.AppendChild(returnXML.ImportNode(supportedCodecFeatures, true));
                foreach (XmlAttribute attr in supportedCodecFeatures.ParentNode.Attributes)
                {
                    ((XmlElement)codecversNode).SetAttribute(attr.Name, attr.Value);
                }
            }

            return versionInfoNode;

        }

        /// <summary>
        /// Returns XmlNode with version info filled as per ACDB version.
        /// </summary>
        public static XmlNode GetDefinitionVersionInfo(uint major, uint minor, uint revision, uint? cplInfo, string codecName)
        {
            // Uses LINQ to XML and converts at the end. The entry is chosen by ACDB version rather
            // than by product line name, and cplInfo affects only the codec lookup.
            XDocument versionsDoc = new XDocument();
            ResourceLibrary.ReadResource("ResourcesLibrary.XmlResources.DefinitionVersions_v2.xml", ref versionsDoc);

            // Uses the first ACDB_VERSION anywhere in the resource whose major, minor and revision
            // text equals the arguments' decimal text. For example, 1, 4, 0 matches major="1"
            // minor="4" revision="0"; cplnum is not checked here.
            XElement acdbNode = versionsDoc.Descendants("ACDB_VERSION").Where(X => 
                X.Attribute("major").Value == major.ToString() && X.Attribute("minor").Value == minor.ToString() && X.Attribute("revision").Value == revision.ToString()).FirstOrDefault();

            if (acdbNode == null)
            {
                return null;
            }

            XDocument returnXML = new XDocument();
            XElement versionInfoNode = new XElement("VERSION_INFO");
            returnXML.Add(versionInfoNode);
            XElement swpSectionNode = new XElement("SWP");
            versionInfoNode.Add(swpSectionNode);
            XElement swpLineNode = new XElement("SOFTWARE_PRODUCT_LINE");
            swpSectionNode.Add(swpLineNode);
            XElement groupNode = new XElement("GROUP");
            swpLineNode.Add(groupNode);
            XElement groupversNode = new XElement("DEV_PROP_VERS");
            groupNode.Add(groupversNode);
            // DEV_PROP_VERS carries the requested version numbers directly instead of copying the
            // resource entry's attributes.
            groupversNode.Add(new XAttribute("major", major.ToString()));
            groupversNode.Add(new XAttribute("minor", minor.ToString()));
            groupversNode.Add(new XAttribute("revision", revision.ToString()));

            // First() throws when the ACDB entry has no GROUP child. Adding an attribute or
            // element that already has a parent makes LINQ to XML add a copy, so the resource
            // document is left unchanged.
            XElement groupNodeVersion = acdbNode.Elements("GROUP").First();
            foreach (XAttribute atr in groupNodeVersion.Attributes())
            {
                groupNode.Add(atr);
            }
            // COMMON is the first one at any depth below the ACDB entry, and its child elements
            // become the children of DEV_PROP_VERS; no per-version override step follows here.
            XElement commonNode = acdbNode.Descendants("COMMON").First();
            foreach (XElement ele in commonNode.Elements())
            {
                groupversNode.Add(ele);
            }

            // The codec line is matched by name anywhere in the resource; if none is found, null
            // is returned even though the product part has been built.
            XElement codecLineNode = versionsDoc.Descendants("CODEC_LINE").Where(X => X.Attribute("name").Value.Equals(codecName)).FirstOrDefault();
            if (codecLineNode == null)
            {
                return null;
            }

            XElement codecNode = new XElement("CODEC");
            versionInfoNode.Add(codecNode);
            XElement codecLineNodeNew = new XElement("CODEC_LINE");
            codecNode.Add(codecLineNodeNew);
            XElement codecGroupNode = new XElement("GROUP");
            codecLineNodeNew.Add(codecGroupNode);
            XElement codecversNode = new XElement("VERSION");
            codecGroupNode.Add(codecversNode);
            XElement codecFeatures = null;
            // Searches ACDB_VERSION entries under this codec line, and also requires cplnum when
            // cplInfo has a value; for example, cplInfo 7 requires cplnum="7".
            if (!cplInfo.HasValue)
            {
                codecFeatures = codecLineNode.Descendants("ACDB_VERSION").Where(X => X.Attribute("major").Value == major.ToString() &&
                X.Attribute("minor").Value == minor.ToString() && X.Attribute("revision").Value == revision.ToString()).FirstOrDefault();
            }
            else
            {
                codecFeatures = codecLineNode.Descendants("ACDB_VERSION").Where(X => X.Attribute("major").Value == major.ToString() && X.Attribute("minor").Value == minor.ToString()
                && X.Attribute("revision").Value == revision.ToString() && X.Attribute("cplnum").Value == cplInfo.ToString()).FirstOrDefault();
            }
            
            // SUPPORTED_CODEC_FEATURES is taken from the grandparent of the matched ACDB_VERSION,
            // so it must sit two levels above it. Without a match the VERSION element stays empty
            // and, unlike the XmlDocument overloads, no codec attributes are ever copied onto it.
            if (codecFeatures != null && codecFeatures.Parent != null && codecFeatures.Parent.Parent != null)
            {
                XElement codecfeaturesParent = codecFeatures.Parent.Parent;
                XElement supportedCodecFeatures = codecfeaturesParent.Elements("SUPPORTED_CODEC_FEATURES").First();
                codecversNode.Add(supportedCodecFeatures);

                XDocument definitionIDsDoc = new XDocument();
                ResourceLibrary.ReadResource("ResourcesLibrary.XmlResources.DefinitionIDsInfo.xml", ref definitionIDsDoc);

                // First() throws when COMMON supplied no DEVICE_PROPERTIES element.
                XElement devicePropsNode = groupversNode.Elements("DEVICE_PROPERTIES").First();

                foreach (XElement node in supportedCodecFeatures.Elements())
                {
                    // FEATURE is looked up at any depth in the definition IDs resource, not only
                    // under DEVICE_CODEC_PROPERTIES as in the XmlDocument overloads. An unknown
                    // featureID logs an error and returns null.
                    XElement definitionPropertiesNode = definitionIDsDoc.Descendants("FEATURE").Where(X => X.Attribute("featureID").Value.Equals(node.Attribute("featureID").Value)).FirstOrDefault();
                    if (definitionPropertiesNode == null)
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, "Error getting device codec properties from resouce ResourcesLibrary.XmlResources.DefinitionIDsInfo.xml");
                        return null;
                    }

                    foreach (XElement childNode in definitionPropertiesNode.Elements())
                    {
                        devicePropsNode.Add(childNode);
                    }
                }
            }

            // Converts to XmlDocument by streaming the XDocument through a reader; FirstChild is
            // the VERSION_INFO element, because returnXML has no declaration or leading nodes.
            XmlDocument returnDoc = new XmlDocument();
            returnDoc.Load(returnXML.CreateReader());
            return returnDoc.FirstChild;

        }

        /// <summary>
        /// Resolves which version of the nodeName definition applies to a product-line version and
        /// returns a copy of that definition's VERSION element from the definition IDs resource.
        /// Returns null when the product line, the version entry or the definition is missing.
        /// </summary>
        public static XmlNode GetDefinitionInfo(string nodeName, string swp, uint major, uint minor, uint revision)
        {
            XmlDocument versionsDoc = new XmlDocument();
            ResourceLibrary.ReadResource("ResourcesLibrary.XmlResources.DefinitionVersions.xml", ref versionsDoc);

            XmlNode swpNode = (XmlElement)versionsDoc.SelectSingleNode("VERSION_INFO/SWP/SOFTWARE_PRODUCT_LINE[@name='" + swp + "']");
            if (swpNode == null)
            {
                return null;
            }

            string version = "";
            // The default version comes from the first GROUP/COMMON/nodeName element under the
            // product line.
            XmlNode node = swpNode.SelectSingleNode("GROUP/COMMON/" + nodeName);
            if (node != null)
            {
                version = node.Attributes["version"].Value;
            }

            // Matches the first VERSION in any group with these numbers, without checking cplnum.
            // A same-named child of that entry then overrides the common version.
            string strFindXpath = "GROUP/VERSIONS/VERSION[@major='" + major + "' and @minor='" + minor + "' and @revision='" + revision + "']";
            XmlNode match = swpNode.SelectSingleNode(strFindXpath);
            if (match == null)
            {
                return null;
            }

            node = match.SelectSingleNode(nodeName);
            if (node != null)
            {
                version = node.Attributes["version"].Value;
            }

            XmlDocument definitionIDsDoc = new XmlDocument();
            ResourceLibrary.ReadResource("ResourcesLibrary.XmlResources.DefinitionIDsInfo.xml", ref definitionIDsDoc);

            // Looked up as DEFINITIONS/nodeName/VERSION with the resolved version attribute.
            XmlNode definitionNode = (XmlElement)definitionIDsDoc.SelectSingleNode("DEFINITIONS/" + nodeName + "/VERSION[@version='" + version + "']");
            definitionIDsDoc = null;
            if (definitionNode != null)
            {
                // Clone gives an unattached copy, so edits by the caller do not reach
                // definitionIDsDoc.
                return definitionNode.Clone();
            }


            return null;
        }

        /// <summary>
        /// Cache of the definition IDs resource shared by all calls to the two-string
        /// GetDefinitionInfo. It is loaded on first use and kept until disposeXmlNode sets it back
        /// to null.
        /// </summary>
        static XmlDocument m_xmlVersionDoc = null;
        public static XmlNode GetDefinitionInfo(string strDefinitionName, string strVersion)
        {
            // Loading happens only while the cache is empty, so the resource is parsed once per
            // cache lifetime.
            if (m_xmlVersionDoc == null)
            {
                m_xmlVersionDoc = new XmlDocument();

                ResourceLibrary.ReadResource("ResourcesLibrary.XmlResources.DefinitionIDsInfo.xml", ref m_xmlVersionDoc);
            }

            XmlNode definitionNode = (XmlElement)m_xmlVersionDoc.SelectSingleNode("DEFINITIONS/" + strDefinitionName + "/VERSION[@version='" + strVersion + "']");
            if (definitionNode != null)
            {
                // A clone is returned so callers cannot alter the cached document through the
                // result.
                return definitionNode.Clone();
            }

            return null;
        }

        public static void disposeXmlNode()
        {
            // The next GetDefinitionInfo(string, string) call reloads the resource.
            m_xmlVersionDoc = null;
        }

        public static XmlDocument GetInterfaceDefinitions()
        {
            // Each call returns a newly loaded document that the caller owns.
            XmlDocument xmlDoc = new XmlDocument();
            ResourceLibrary.ReadResource("ResourcesLibrary.XmlResources.Definition_Interfaces.xml", ref xmlDoc);

            return xmlDoc;
        }

        public static XmlDocument GetStaticTopologySequenceDefinition()
        {
            // Each call loads its own document, so one caller's changes are not seen by the next.
            XmlDocument xmlDoc = new XmlDocument();
            ResourceLibrary.ReadResource("ResourcesLibrary.XmlResources.DefinitionStaticTopologySequence.xml", ref xmlDoc);

            return xmlDoc;
        }

        /// <summary>
        /// Finds the AMDB_VERSION_LIST version recorded in a definition version tree and maps it
        /// through DEFINITIONS/AMDB_VERSION_LIST in the definition IDs resource to a major and
        /// minor pair. It then returns the matching AMDB_VERSION from the v2 versions resource.
        /// </summary>
        public static XmlNode GetAMDBDefinitionVersionInfo(XmlNode preDefXml, string major, string minor, string revision)
        {
            XmlNode ret = null;
            // First tries the path found inside a VERSION_INFO tree built by the version-info
            // methods, then AMDB_VERSION_LIST as a direct child of preDefXml.
            XmlNode versionNode = preDefXml.SelectSingleNode("SWP/SOFTWARE_PRODUCT_LINE/GROUP/DEV_PROP_VERS/AMDB_VERSION_LIST");
            if (versionNode == null)
            {
                versionNode = preDefXml.SelectSingleNode("AMDB_VERSION_LIST");
            }
            if (versionNode != null)
            {
                string version = versionNode.Attributes["version"].Value;
                XmlDocument definitionIDsDoc = new XmlDocument();
                ResourceLibrary.ReadResource("ResourcesLibrary.XmlResources.DefinitionIDsInfo.xml", ref definitionIDsDoc);

                string strExactMatch = string.Format("DEFINITIONS/AMDB_VERSION_LIST/VERSION[@version='{0}']", version);
                XmlNode node = (XmlElement)definitionIDsDoc.SelectSingleNode(strExactMatch);
                // Arguments are passed minor first, matching the other overload's parameter order.
                return GetAMDBDefinitionVersionInfo(node.Attributes["minor"].Value, node.Attributes["major"].Value);
            }
            // Null when no AMDB_VERSION_LIST was found in either place.
            return ret;
        }

        public static XmlNode GetAMDBDefinitionVersionInfo(string minor, string major)
        {
            XmlDocument versionsDoc = new XmlDocument();
            ResourceLibrary.ReadResource("ResourcesLibrary.XmlResources.DefinitionVersions_v2.xml", ref versionsDoc);

            // Both attributes must equal the given strings exactly; the first matching entry is
            // cloned.
            string strFindXpath = string.Format("VERSION_INFO/AMDB/AMDB_VERSION[@minor='{0}' and @major='{1}']", minor, major);
            XmlNode node = (XmlElement)versionsDoc.SelectSingleNode(strFindXpath);
            if (node != null)
            {
                return node.Clone();
            }
            return null;
        }

        /// <summary>
        /// Chains two lookups. The AMDB_VERSION for this minor and major names a META_INFO version,
        /// which selects the META_INFO entry under AMDB_META_INFO in the definition IDs resource; a
        /// miss at any step gives null.
        /// </summary>
        public static XmlNode GetAMDBDefinitionInfo(string minor, string major)
        {
            XmlDocument versionsDoc = new XmlDocument();
            ResourceLibrary.ReadResource("ResourcesLibrary.XmlResources.DefinitionVersions_v2.xml", ref versionsDoc);

            string strFindXpath = string.Format("VERSION_INFO/AMDB/AMDB_VERSION[@minor='{0}' and @major='{1}']", minor, major);
            XmlNode node = (XmlElement)versionsDoc.SelectSingleNode(strFindXpath);
            if (node != null)
            {
                XmlNode metaInfo = node.SelectSingleNode("META_INFO");
                if (metaInfo != null)
                {
                    string version = metaInfo.Attributes["version"].Value;
                    // versionsDoc is reused for the second resource once the version text has been
                    // read.
                    versionsDoc = new XmlDocument();
                    ResourceLibrary.ReadResource("ResourcesLibrary.XmlResources.DefinitionIDsInfo.xml", ref versionsDoc);
                    XmlNode definitionMetaNode = (XmlElement)versionsDoc.SelectSingleNode("DEFINITIONS/AMDB_META_INFO/META_INFO[@version='" + version + "']");
                    if (definitionMetaNode != null)
                    {
                        return definitionMetaNode.Clone();
                    }
                }
            }
            return null;
        }

    }


    /// <summary>
    /// Topology identifiers kept as hexadecimal text rather than numbers.
    /// </summary>
    public static class AudioTopologyIDS
    {
        public const string NonePOPP = "0x00010C68";
        public const string NoneCOPP = "0x00010312";
    }

    /// <summary>
    /// Direction values with implicit numbering: Both = 0, Tx = 1, Rx = 2, INVALID = 3.
    /// </summary>
    public enum APPTYPEDIRECTION {
        Both,
        Tx,
        Rx,
        INVALID,
    }
}
