/*
 * Tree node for a struct value that passes an extended name to its children when copying or
 * exporting name/value pairs. A named struct appends .name to the prefix, while an unnamed one,
 * such as a struct element of a sequence, appends [index]. Unlike the array and sequence nodes, an
 * empty prefix is used as given.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Xml;
using obviro.mm.avt.GenericControls.Utility.XmlParser;

namespace obviro.mm.avt.GenericControls.GenericTreeView
{
    public class StructTreeViewModel : GenericTreeViewModel
    {
        #region Fields
        #endregion

        #region Constructors
        public StructTreeViewModel(Utils utilsInstance,  GenericTreeViewModel parent,
            XmlNode tag, string paramName, bool isBasic, bool isShowAdvNodes, MODIFIED_STATUS isModified)
            : base(utilsInstance, parent, tag, paramName, isModified)
        {
            // Basic flag and visibility come only from the two constructor flags, through the base
            // helper.
            SetBasicAndVisibilityForNode(isBasic, isShowAdvNodes);
        }
        #endregion

        #region Functions
        public override void DoCopy(System.Text.StringBuilder sb, bool isBasic,
            string prefix)
        {
            string theName = string.Empty;
            // A name attribute takes precedence over index, and the index attribute must exist
            // when there is no name. Example: prefix "If1.list" with index 2 gives "If1.list[2]".
            if (Tag.Attributes["name"] != null)
                theName = prefix + "." + Tag.Attributes["name"].Value;
            else if (Tag.Attributes["index"].Value != null)
                theName = prefix + "[" + Tag.Attributes["index"].Value + "]";

            foreach (GenericTreeViewModel c in Children)
            {
                // Basic mode visits only basic children, and full mode visits all of them.
                if (isBasic && c.IsBasic || !isBasic)
                    c.DoCopy(sb, isBasic, theName);
            }
        }
        #endregion
        
        public override void GetNameValuePairsList(List<NameValuePair> nameValuePairsList, bool isBasic, string prefix)
        {
            string theName = string.Empty;
            if (Tag.Attributes["name"] != null)
                theName = prefix + "." + Tag.Attributes["name"].Value;
            else if (Tag.Attributes["index"].Value != null)
                theName = prefix + "[" + Tag.Attributes["index"].Value + "]";

            foreach (GenericTreeViewModel c in Children)
            {
                // Uses the same naming and child filter as DoCopy, so copied text and exported
                // pairs share the same dotted names.
                if ((isBasic && c.IsBasic) || !isBasic)
                    c.GetNameValuePairsList(nameValuePairsList, isBasic, theName);
            }
        }
    }
}
