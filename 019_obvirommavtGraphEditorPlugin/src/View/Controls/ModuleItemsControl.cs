/*
 * A ListBox that wraps every item that is not already a UIModuleElement in a new UIModuleElement
 * container, and lets callers look up the container for a data item. The list itself does not take
 * keyboard focus.
 */
using obviro.mm.avt.GraphEditorPlugin.ViewModels;
using System.Windows;
using System.Windows.Controls;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;

namespace obviro.mm.avt.GraphEditorPlugin.View.Controls
{
    public class ModuleItemsControl 
                    : ListBox
    {
        public ModuleItemsControl()
            : base()
        {
            Focusable = false;
        }

        /// <summary>
        /// Returns null when no container has been generated for the item.
        /// </summary>
        internal UIModuleElement FindAssociatedModuleElement(object moduleDataContext)
        {
            return (UIModuleElement)ItemContainerGenerator.ContainerFromItem(moduleDataContext);
        }

        #region Overrides
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new UIModuleElement();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return (item is UIModuleElement);
        }
        #endregion
    }

}
