/*
 * TreeView whose item containers are HighlightableTreeViewItem: items already of that type serve
 * as their own containers, and every other item is wrapped in a new one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace obviro.mm.avt.GenericControls.TreeViewNS
{
   class HighlightableTreeView : TreeView
   {
      protected override DependencyObject GetContainerForItemOverride()
      {
         return new HighlightableTreeViewItem(); 
      }

      protected override bool IsItemItsOwnContainerOverride(object item) 
      {
         return item is HighlightableTreeViewItem; 
      } 
   }
}
