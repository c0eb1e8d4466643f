/*
 * A plain text-box node that adds nothing to the base, so its editing, validation and XML
 * write-back are those of DataNodeTreeViewModel.
 */
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using System.Xml;

namespace obviro.mm.avt.GenericControls.GenericTreeView
{
    public class TextBoxTreeViewModel : DataNodeTreeViewModel
    {
        #region Initialization
        public TextBoxTreeViewModel(Utils utilsInstance, GenericTreeViewModel parent, string varName, XmlNode tag, string value, DataValueType type, MODIFIED_STATUS isModified)
            : base(utilsInstance, parent, varName, tag, value, type, isModified)
        {

        }
        #endregion
    }
}
