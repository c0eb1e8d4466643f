/*
 * Tree node for an array parameter that passes a dotted name down to its children when they are
 * copied or flattened into name/value pairs. Both methods build the name the same way: an empty or
 * null prefix is replaced by the interface name found from the XML tag, and then the tag's name
 * attribute is appended after a dot.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Xml;
using obviro.mm.avt.GenericControls.Utility.XmlParser;

namespace obviro.mm.avt.GenericControls.GenericTreeView
{
    public class ArrayTreeViewModel : GenericTreeViewModel
    {
        #region Fields
        #endregion

        #region Constructors
        /// <summary>
        /// isBasic and isShowAdvNodes go to the base helper, which sets this node's basic flag and
        /// visibility. The constructor keeps no other state.
        /// </summary>
        public ArrayTreeViewModel(Utils utilsInstance,GenericTreeViewModel parent, XmlNode tag, 
            string paramName,bool isBasic, bool isShowAdvNodes, MODIFIED_STATUS isModified)
            : base(utilsInstance, parent, tag, paramName, isModified)
        {
            SetBasicAndVisibilityForNode(isBasic, isShowAdvNodes);
        }
        #endregion

        #region Functions
        public override void DoCopy(System.Text.StringBuilder sb, bool isBasic,
            string prefix)
        {
            // Add the prefix only if the parent was an interface
            if (prefix == null || prefix == string.Empty)
                prefix = GetInterfaceName(Tag);

            string theName = prefix + "." + Tag.Attributes["name"].Value;

            foreach (GenericTreeViewModel c in Children)
            {
                if (isBasic && c.IsBasic || !isBasic)
                    c.DoCopy(sb, isBasic, theName);
            }
        }
        #endregion
        
        public override void GetNameValuePairsList(List<NameValuePair> nameValuePairsList, bool isBasic, string prefix)
        {
            // Add the prefix only if the parent was an interface
            if (prefix == null || prefix == string.Empty)
                prefix = GetInterfaceName(Tag);

            string theName = prefix + "." + Tag.Attributes["name"].Value;

            foreach (GenericTreeViewModel c in Children)
            {
                if ((isBasic && c.IsBasic) || !isBasic)
                    c.GetNameValuePairsList(nameValuePairsList, isBasic, theName);
            }
        }
    }
}
