/*
 * A non-focusable ListBox that hosts subgraph connection items in UISubGraphConnectionElement
 * containers and maps a data item back to its container.
 */
using System.Windows;
using System.Windows.Controls;

namespace obviro.mm.avt.GraphEditorPlugin.View.Controls
{
  class SubGraphConnectionItemsControl : ListBox
  {
    public SubGraphConnectionItemsControl()
    {
      Focusable = false;
    }
    internal UISubGraphConnectionElement FindAssociatedSubGraphConnectionElement(object connectionDataContext)
    {
      return ((UISubGraphConnectionElement)ItemContainerGenerator.ContainerFromItem(connectionDataContext));
    }

    protected override DependencyObject GetContainerForItemOverride()
    {
      return new UISubGraphConnectionElement();
    }

    protected override bool IsItemItsOwnContainerOverride(object item)
    {
      // An item that already is a UISubGraphConnectionElement is shown as it is; any other item
      // gets a new container from GetContainerForItemOverride.
      return (item is UISubGraphConnectionElement);
    }

  }
}
