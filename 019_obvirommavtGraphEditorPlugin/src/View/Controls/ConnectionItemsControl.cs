/*
 * A non-focusable ListBox that wraps each connection item in a UIConnectionElement and finds the
 * container made for a given data item.
 */
using System.Windows;
using System.Windows.Controls;

namespace obviro.mm.avt.GraphEditorPlugin.View.Controls
{
  class ConnectionItemsControl : ListBox
  {
    public ConnectionItemsControl()
    {
      Focusable = false;
    }
    internal UIConnectionElement FindAssociatedConnectionElement(object connectionDataContext)
    {
      // ContainerFromItem yields null when no container has been generated for the item, and the
      // cast then passes that null on to the caller.
      return ((UIConnectionElement)ItemContainerGenerator.ContainerFromItem(connectionDataContext));
    }

    protected override DependencyObject GetContainerForItemOverride()
    {
      return new UIConnectionElement();
    }

    protected override bool IsItemItsOwnContainerOverride(object item)
    {
      return (item is UIConnectionElement);
    }

  }
}
