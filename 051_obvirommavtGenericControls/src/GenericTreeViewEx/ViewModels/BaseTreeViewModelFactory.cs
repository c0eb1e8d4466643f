/*
 * Builds the tree view model for a parsed base element by testing its runtime interface in a fixed
 * order: config element, config element array, struct, then struct array. The first match wins. A
 * hidden element returns null with isHiddenElement set to true. An unrecognised type also returns
 * null, but with the flag false, so the flag is the only difference between the two cases.
 */
using obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels.CofigElementViewModels;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.Utility;


namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels
{
    class BaseTreeViewModelFactory
    {
        public static BaseTreeViewModel GetBaseTreeViewModel(IBaseElement baseElement, BaseTreeViewModel parentNode, out bool isHiddenElement)
        {
            // Config elements pass both the node choice and the hidden check to
            // ConfigElementsViewModelsFactory, which also sets the out flag.
            if (baseElement as IConfigElement != null)
            {
                return ConfigElementsViewModelsFactory.GetConfigElementsViewModel(baseElement as IConfigElement, parentNode, out isHiddenElement);
            }
            else if (baseElement as IConfigElementArray != null)
            {
                IConfigElementArray configElementArray = baseElement as IConfigElementArray;

                if (configElementArray.IsHidden)
                {
                    isHiddenElement = true;
                    return null;
                }

                isHiddenElement = false;

                DISPLAY_TYPE dispType = Utility.Utils.GetDisplayTypeBasedOnChildNodes(configElementArray);
                // Only plain TEXTBOX arrays get the text-box node. Drop-down, bitfield and Q-format
                // arrays all use the general array node.
                if (dispType == DISPLAY_TYPE.TEXTBOX)
                {
                    return new ConfigElementArrayTextBoxTreeViewModel(configElementArray, parentNode);
                }
                return new ConfigElementArrayTreeViewModel(configElementArray, parentNode);
            }
            else if (baseElement as IStruct != null)
            {
                isHiddenElement = false;

                // Structs and struct arrays are never reported as hidden here.
                return new StructTreeViewModel(baseElement as IStruct, parentNode);
            }
            else if (baseElement as IStructArray != null)
            {
                isHiddenElement = false;

                return new StructArrayTreeViewModel(baseElement as IStructArray, parentNode);
            }

            // Reached only when the element implements none of the four interfaces.
            isHiddenElement = false;
            return null;
        }
    }
}
