/*
 * Top-level interface node of the parameter tree. It is always basic and visible and can take part
 * in copy/paste, and it starts its children's dotted names with its own name instead of extending
 * a prefix. At construction it reads the tag's deprecated and version attributes to choose a
 * warning text and to show the deprecation notice, which are exposed through
 * DeprecationNotification and MessageText.
 */
using System.Collections.Generic;
using System.Windows;
using System.Xml;
using obviro.mm.avt.GenericControls.Utility.XmlParser;

namespace obviro.mm.avt.GenericControls.GenericTreeView
{
    public class InterfaceTreeViewModel : GenericTreeViewModel
    {
        #region Fields
        private string m_messageText = "";
        /// <summary>
        /// Stays Collapsed unless the constructor finds deprecated="true". No setter changes it
        /// afterwards, so no change notification is raised for it.
        /// </summary>
        private Visibility m_DeprecationNotification = Visibility.Collapsed;
        
        #region Constants
        #endregion
        #endregion

        #region Properties
        public Visibility DeprecationNotification { 
            get { 
                return m_DeprecationNotification; 
            } 
        }

        public string MessageText
        {
            get
            {
                return m_messageText;
            }
            set
            {
                m_messageText = value;
                // The constructor writes the field directly, so it raises no notification for the
                // initial message.
                NotifyPropertyChanged("MessageText");
            }
        }
        #endregion

        #region Constructors
        public InterfaceTreeViewModel(Utils utilsInstance, GenericTreeViewModel parent, XmlNode tag,
            string paramName, MODIFIED_STATUS isModified)
            : base(utilsInstance, parent, tag, paramName, isModified)
        {
            IsBasic = true;
            IsVisible= Visibility.Visible;
            IsCopyPasteNode = true;
            // Only the exact string "true" counts as deprecated; any other value leaves the
            // message empty and the notice collapsed. A version attribute with any value selects
            // the version-specific wording.
            if (tag.Attributes["deprecated"] != null) {
                bool deprecated = tag.Attributes["deprecated"].Value == "true";
                if (deprecated)
                {
                    
                    if (tag.Attributes["version"] != null)
                    {
                        m_messageText = "This parameter version will be deprecated soon";
                    }
                    else
                    {
                        m_messageText = "This parameter will be deprecated soon";
                    }

                    m_DeprecationNotification = Visibility.Visible;
                }
            }
        }

        #endregion

        #region IGenericTreeViewModel Interface Implementation
        public override void DoCopy(System.Text.StringBuilder sb, bool isBasic,
            string prefix)
        {
            // The incoming prefix is ignored, so the interface name becomes the root of every
            // child's name. Unlike GetNameValuePairsList, this copy visits all children even in
            // basic mode.
            string theName = Tag.Attributes["name"].Value;
            foreach (GenericTreeViewModel c in Children)
            {
                c.DoCopy(sb, isBasic, theName);
            }
        }
        #endregion
        
        public override void GetNameValuePairsList(List<NameValuePair> nameValuePairsList, bool isBasic, string prefix)
        {
            string theName = Tag.Attributes["name"].Value;

            foreach (GenericTreeViewModel c in Children)
            {
                if ((isBasic && c.IsBasic) || !isBasic)
                    c.GetNameValuePairsList(nameValuePairsList, isBasic, theName);
            }
        }
    }
}
