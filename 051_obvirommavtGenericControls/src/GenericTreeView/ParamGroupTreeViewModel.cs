/*
 * Builds the tree nodes for one parameter group from an organization XML. Initialize selects
 * CONFIG_ELEMENT and CONFIG_ELEMENT_ARRAY entries of interfaces without a hide attribute and
 * buckets the ones carrying a subGroup attribute by sub-group name. It then adds one
 * ParamSubGroupTreeViewModel child per bucket and fills it through
 * GenericTreeViewModel.GenerateTreeNodes. ARRAY_ELEMENT entries are merged afterwards into a
 * sub-group child with the same display text, or into a new one. Refresh clears the children and
 * rebuilds them. Each sub-group node exports its data-node children either as tab-separated copy
 * lines or as NameValuePair entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using System.Windows;
using System.Xml;

namespace obviro.mm.avt.GenericControls.GenericTreeView
{
    /// <summary>
    /// Group-level node; its children are created only as sub-group nodes, one per distinct
    /// sub-group name found for this group.
    /// </summary>
    internal class ParamGroupTreeViewModel : GenericTreeViewModel
    {
        #region Property (_groupName)
        /// <summary>
        /// Name of the group comma seperated.
        /// </summary>
        private string _groupName;
        /// <summary>
        /// Name of the group comma seperated.
        /// </summary>
        public string GroupName
        {
            get
            {
                return _groupName;
            }
        }
        #endregion // end of Property (_groupName)
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ParamGroupTreeViewModel"/> class.
        /// </summary>
        /// <param name="utilsInstance">The utils instance.</param>
        /// <param name="groupName">Name of the parameter group.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="isModified">The is modified status of the node.</param>
        public ParamGroupTreeViewModel(Utils utilsInstance,string groupName,GenericTreeViewModel parent, MODIFIED_STATUS isModified)
            : base(utilsInstance, parent, null, groupName, isModified)
        {
            _groupName = groupName;
            // The group node is shown as basic and visible whatever its children hold, and it
            // takes part in copy/paste.
            IsBasic = true;
            IsVisible = Visibility.Visible;
            IsCopyPasteNode = true;
        }
        #endregion // end of Constructor
        #region Method (Initialize, Refresh)
        /// <summary>
        /// Initializes the specified organization XML.
        /// </summary>
        /// <param name="organizationXml">The organization XML.</param>
        internal void Initialize(XmlNode organizationXml, bool showAdvancedParams)
        {
            #region Process CONFIG_ELEMENT
            //Get the nodes to display
            XmlNodeList configElementList = organizationXml.SelectNodes("INTERFACE[not(@hide)]/CONFIG_ELEMENT[contains(@group,'" + _groupName + "')]");

            //Get the nodes to display
            XmlNodeList configElementArrayList = organizationXml.SelectNodes("INTERFACE[not(@hide)]/CONFIG_ELEMENT_ARRAY[contains(@group,'" + _groupName + "')]");

            // Both lists run through the same bucketing, so within a bucket the CONFIG_ELEMENT
            // nodes come before the CONFIG_ELEMENT_ARRAY nodes.
            List<XmlNodeList> paramContainerLists = new List<XmlNodeList>() { configElementList, configElementArrayList };

            Dictionary<string, List<XmlNode>> subGroupElementsDic = new Dictionary<string, List<XmlNode>>();

            foreach (var list in paramContainerLists)
            {
                foreach (XmlNode node in list)
                {
                    //If subGroups exist, create sub-group elements and not a part of the current group
                    if (node.Attributes["subGroup"] != null)
                    {
                        // The XPath contains() test is a substring match, so an exact match is
                        // checked here against the ';'-separated group list. If the group name is
                        // "A" and the group attribute is "AB;C", the node is selected but IndexOf
                        // gives -1, so the node is skipped.
                        List<string> groupList = new List<string>(node.Attributes["group"].Value.Split(';'));
                        int groupIndex = groupList.IndexOf(_groupName);

                        if (groupIndex != -1)
                        {
                            // The subGroup list is positional and parallel to the group list. With
                            // group "A;B", subGroup "X;Y" and this group named "B", groupIndex is
                            // 1 and the node goes under sub-group "Y".
                            string[] subGroups = node.Attributes["subGroup"].Value.Split(';');

                            // If the subGroup list is shorter than the group list, the node is
                            // left out of this group without an error.
                            if (groupIndex < subGroups.Length)
                            {
                                string subGroupName = subGroups[groupIndex];

                                // Nodes that share a sub-group name collect in one list, so each
                                // name yields exactly one child node.
                                if (!subGroupElementsDic.ContainsKey(subGroupName))
                                {
                                    subGroupElementsDic.Add(subGroupName, new List<XmlNode>());
                                }

                                subGroupElementsDic[subGroupName].Add(node);
                            }
                        }

                    }
                }
            }

            foreach (string subGroupName in subGroupElementsDic.Keys)
            {
                ParamSubGroupTreeViewModel paramSubGroupTreeViewModel = new ParamSubGroupTreeViewModel(_utilsInstance, subGroupName, this, MODIFIED_STATUS.NOT_MODIFIED);

                foreach (XmlNode node in subGroupElementsDic[subGroupName])
                {
                    // Only the exact, case-sensitive value "true" puts the node in the basic view;
                    // a missing attribute counts as false.
                    bool inBasicView = node.Attributes["inBasicView"] != null && node.Attributes["inBasicView"].Value == "true";

                    // The node's own name attribute becomes its display text, so every element
                    // bucketed here must have a name attribute.
                    GenericTreeViewModel.GenerateTreeNodes(_utilsInstance, node as XmlElement, paramSubGroupTreeViewModel, inBasicView, showAdvancedParams, MODIFIED_STATUS.NOT_MODIFIED, node.Attributes["name"].Value);
                }

                this.Children.Add(paramSubGroupTreeViewModel);
            }
            #endregion // end of Process CONFIG_ELEMENT

            #region Process CONFIG_ELEMENT_ARRAY
            //Get the nodes to display
            XmlNodeList arrayElementList = organizationXml.SelectNodes("INTERFACE[not(@hide)]/CONFIG_ELEMENT_ARRAY/ARRAY_ELEMENT[@group='" + _groupName + "']");

            // ARRAY_ELEMENT entries are matched on the group with '=' rather than contains(), and
            // their subGroup value is used whole, not split on ';'.
            Dictionary<string, List<XmlNode>> subGroupElementsDic_2 = new Dictionary<string, List<XmlNode>>();

            foreach (XmlNode node in arrayElementList)
            {
                //If subGroups exist, create sub-group elements and not a part of the current group
                if (node.Attributes["subGroup"] != null)
                {
                    string subGroupName = node.Attributes["subGroup"].Value;

                    if (!subGroupElementsDic_2.ContainsKey(subGroupName))
                    {
                        subGroupElementsDic_2.Add(subGroupName, new List<XmlNode>());
                    }

                    subGroupElementsDic_2[subGroupName].Add(node);

                }
            }


            //And finally create the child node
            foreach (string subGroupName in subGroupElementsDic_2.Keys)
            {
                //And finally create the child node
                GenericTreeViewModel subGroup = Children.FirstOrDefault((item) => item.DisplayText == subGroupName);

                if (subGroup == null)
                {
                    subGroup = new ParamSubGroupTreeViewModel(_utilsInstance, subGroupName, this, MODIFIED_STATUS.NOT_MODIFIED);
                    this.Children.Add(subGroup);
                }

                foreach (XmlNode node in subGroupElementsDic_2[subGroupName])
                {
                    bool inBasicView = node.Attributes["inBasicView"] != null && node.Attributes["inBasicView"].Value == "true";
                    // The display name is the parent array's name plus the element index. For
                    // example, parent name "Gain" with index "2" gives "Gain[2]".
                    string displayName = node.ParentNode.Attributes["name"].Value + "[" + node.Attributes["index"].Value + "]";
                    GenericTreeViewModel.GenerateTreeNodes(_utilsInstance, node as XmlElement, subGroup, inBasicView, showAdvancedParams, MODIFIED_STATUS.NOT_MODIFIED, displayName);
                }
            }
            #endregion // end of Proces CONFIG_ELEMENT_ARRAY

        }
        /// <summary>
        /// Refreshes the specified organization XML.
        /// </summary>
        /// <param name="organizationXml">The organization XML.</param>
        internal void Refresh(XmlNode organizationXml, bool showAdvancedParams)
        {
            // Children must be cleared first. Otherwise Initialize would add a second set of
            // sub-group nodes beside the old ones.
            this.Children.Clear();
            Initialize(organizationXml, showAdvancedParams);
        }
        #endregion // end of Method (Initialize, Refresh)
    }
    /// <summary>
    /// Tree View Model View object for Parameter Sub Group element
    /// </summary>
    class ParamSubGroupTreeViewModel : GenericTreeViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ParamSubGroupTreeViewModel"/> class.
        /// </summary>
        /// <param name="utilsInstance">The utils instance.</param>
        /// <param name="subGroupName">Name of the parameter sub group.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="isModified">The is modified status of the node.</param>
        public ParamSubGroupTreeViewModel(Utils utilsInstance, string subGroupName, GenericTreeViewModel parent, MODIFIED_STATUS isModified)
            : base(utilsInstance, parent, null, subGroupName, isModified)
        {
            // A sub-group node is basic and visible regardless of its children, so basic-mode
            // filtering happens per data node in DoCopy and GetNameValuePairsList.
            IsBasic = true;
            IsVisible = Visibility.Visible;
            IsCopyPasteNode = true;
        }
        #region Method (DoCopy)
        /// <summary>
        /// Writes one line per eligible data-node child in the form "Interface.Name", a tab, the
        /// value, then CRLF. Any other child handles its own output through its DoCopy, receiving
        /// the same arguments.
        /// </summary>
        public override void DoCopy(StringBuilder sb, bool isBasic, string prefix)
        {
            foreach (GenericTreeViewModel item in this.Children)
            {
                DataNodeTreeViewModel dataNode = item as DataNodeTreeViewModel;

                if (dataNode != null)
                {
                    // This condition is the same as !isBasic || item.IsBasic. In the advanced
                    // export every data node is written; in the basic export only nodes flagged
                    // IsBasic are written.
                    if ((isBasic && item.IsBasic) || !isBasic)
                    {
                        // The interface prefix comes from the child's Tag through
                        // GetInterfaceName, not from this node's display text.
                        string interfaceName = GetInterfaceName(item.Tag);
                        sb.Append(interfaceName + "." + item.DisplayText + "\t" + dataNode.Value + "\r\n");
                    }
                }
                else
                {
                    item.DoCopy(sb, isBasic, prefix);
                }
            }
        }
        #endregion // end of Method (DoCopy)
        /// <summary>
        /// Collects eligible data-node children as name entries with an empty value and the data
        /// node in Tag. Unlike DoCopy, it does not descend into children that are not data nodes.
        /// </summary>
        public override void GetNameValuePairsList(List<NameValuePair> nameValuePairsList, bool isBasic, string prefix)
        {
            foreach (GenericTreeViewModel item in this.Children)
            {
                DataNodeTreeViewModel dataNode = item as DataNodeTreeViewModel;

                if (dataNode != null)
                {
                    if ((isBasic && item.IsBasic) || !isBasic)
                    {
                        string interfaceName = GetInterfaceName(item.Tag);
                        string configElementName = interfaceName + "." + item.DisplayText;
                        // The pair starts with an empty value, and its Tag keeps a reference to
                        // the data node.
                        NameValuePair nameValuePair = new NameValuePair(configElementName, string.Empty);
                        nameValuePair.Tag = dataNode;
                        nameValuePairsList.Add(nameValuePair);
                    }
                }
            }
        }
    }
}
