using System.Collections.Generic;
using System.Xml.Linq;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ConfigurableViews.ViewModels
{
    /// <summary>
    /// The display-type specific part of the config element properties window: the min and max
    /// typed by the user, and the child elements the chosen display type writes to the definition.
    /// </summary>
    internal interface IConfigElementPropertiesViewModel
    {
        string MinValueStr { get; set; }

        string MaxValueStr { get; set; }

        bool GetChildElementsList(out IList<XElement> childrenElementsList, out string errorMsg);
    }
}
