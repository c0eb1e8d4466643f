/*
 * Builds the tree node view model for one config element. An element whose name contains
 * "reserved" in any case is marked hidden for good, and any hidden element yields null with
 * isHiddenElement true. Otherwise the display type is worked out from the element's child nodes,
 * written back to the element when it differs, and a switch on that derived type picks the view
 * model class. A type with no case logs a warning and returns null with isHiddenElement false, so
 * callers can get null either way and use the flag to tell hidden from unsupported.
 */
#region IMPORTS
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.Utility;
using obviro.mm.avt.Diagnostics.Logging;
#endregion IMPORTS

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels.CofigElementViewModels
{
    internal class ConfigElementsViewModelsFactory
    {
        #region PUBLIC_FUNCTIONS
        public static BaseTreeViewModel GetConfigElementsViewModel(IConfigElement configElement, BaseTreeViewModel parentNode, out bool isHiddenElement)
        {
            // This writes to the element itself, so it stays hidden for every later caller as
            // well.
            if(configElement.Name.ToLower().Contains("reserved"))
            {
                configElement.IsHidden = true;
            }

            if (configElement.IsHidden)
            {
                isHiddenElement = true;
                return null;
            }

            isHiddenElement = false;

            BaseTreeViewModel childNodeToReturn = null;
            // The derived type, not the one stored on the element, decides which view model is
            // built.
            DISPLAY_TYPE displayType = Utils.GetDisplayTypeBasedOnChildNodes(configElement);
            string  errorMsg;

            if(configElement.DisplayType != displayType)
            {
                // The error text is not used; the switch below proceeds with displayType whether
                // or not the element accepted it.
                configElement.SetDisplayType(displayType, out errorMsg);
            }

            switch (displayType)
            {
                case DISPLAY_TYPE.TEXTBOX:
                    {
                        // A RAW_DATA element shown as a text box is opened in the binary file view.
                        if(configElement.ElementType == ELEMENT_TYPE.RAW_DATA)
                        {
                            // RAW_DATA shown as TEXTBOX and the FILE display type both end in the
                            // same binary file view model.
                            childNodeToReturn = new BinaryFileViewTreeViewModel(configElement, parentNode);
                        }
                        else
                        {
                            childNodeToReturn = new TextBoxTreeViewModel(configElement, parentNode);
                        }
                        break;
                    }

                case DISPLAY_TYPE.QFORMATTED_VALUE:
                    {
                        childNodeToReturn = new QFormattedValueTreeViewModel(configElement, parentNode);
                        break;
                    }

                case DISPLAY_TYPE.DB_TEXTBOX:
                    {
                        childNodeToReturn = new DbTextBoxTreeViewModel(configElement, parentNode);
                        break;
                    }

                case DISPLAY_TYPE.SLIDER:
                    {
                        childNodeToReturn = new SliderTreeViewModel(configElement, parentNode);
                        break;
                    }

                case DISPLAY_TYPE.CHECKBOX:
                    {
                        childNodeToReturn = new CheckBoxTreeViewModel(configElement, parentNode);
                        break;
                    }

                case DISPLAY_TYPE.DROPDOWN:
                    {
                        childNodeToReturn = new ComboBoxTreeViewModel(configElement, parentNode);
                        break;
                    }

                case DISPLAY_TYPE.DUMP:
                    {
                        childNodeToReturn = new BinaryDumpViewTreeViewModel(configElement, parentNode);
                        break;
                    }

                case DISPLAY_TYPE.FILE:
                    {
                        childNodeToReturn = new BinaryFileViewTreeViewModel(configElement, parentNode);
                        break;
                    }

                case DISPLAY_TYPE.BITFIELD:
                    {
                        childNodeToReturn = new BitFieldsHolderTreeViewModel(configElement, parentNode);
                        break;
                    }

                case DISPLAY_TYPE.FORMULA:
                    {
                        childNodeToReturn = new FormulaTextBoxTreeViewModel(configElement, parentNode);
                        break;
                    }

                default:
                    {
                        // Only logs; childNodeToReturn stays null, and isHiddenElement has already
                        // been set to false.
                        Logger.Instance.Log(LogMsgTypes.Warning, "GenericTreeViewEx", "ConfigElementsViewModelsFactory could not find a suitable ViewModel for DisplayType = " + configElement.DisplayType);
                        break;
                    }
            }

            return childNodeToReturn;
        }
        #endregion PUBLIC_FUNCTIONS
    }
}
