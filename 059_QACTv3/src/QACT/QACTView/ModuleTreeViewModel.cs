/*
 * Adds nothing to GenericTreeViewModel and passes parent, XML node and name to its constructor.
 */
using System.Xml;


namespace QACT.QACTView
{
    internal class ModuleTreeViewModel : GenericTreeViewModel
    {
        public ModuleTreeViewModel(GenericTreeViewModel parent, XmlNode tag, string paramName) : base(parent, tag, paramName)
        {
        }
    }
}
