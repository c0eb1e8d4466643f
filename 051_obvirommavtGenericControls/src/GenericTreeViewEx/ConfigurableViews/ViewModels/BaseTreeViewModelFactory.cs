/*
 * Chooses the tree view model type for a base element by testing which interface it implements,
 * and creates it under the given parent node.
 */
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ConfigurableViews.ViewModels
{
    internal class BaseTreeViewModelFactory
    {
        public static BaseTreeViewModel GetBaseTreeViewModel(IBaseElement baseElement, BaseTreeViewModel parentNode)
        {
            // The checks run in this order, so an element that implements more than one of these
            // interfaces gets the first matching view model.
            if (baseElement is IConfigurableElement)
            {
                return new ConfigElementTreeViewModel(parentNode, baseElement as IConfigurableElement);
            }
            if (baseElement is IStruct)
            {
                return new StructTreeViewModel(parentNode, baseElement as IStruct);
            }
            if (baseElement is IStructArray)
            {
                return new StructArrayTreeViewModel(parentNode, baseElement as IStructArray);
            }
            // Elements of any other kind get no view model and yield null.
            return null;
        }
    }
}
