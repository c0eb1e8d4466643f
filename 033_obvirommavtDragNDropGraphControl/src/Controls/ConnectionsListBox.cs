/*
 * A list box for graph connections uses its own theme style, does not take keyboard focus, and
 * wraps each item in a ConnectionListBoxItem.
 */
using System.Windows;
using System.Windows.Controls;

namespace obviro.mm.avt.DragNDropGraphControl.Controls
  {
  /// <summary>
  /// Represents a customized ListBox to represent the connections in a DragNDropGraphControlControl
  /// </summary>
  public class ConnectionsListBox : ListBox
    {
    #region Constructors
    static ConnectionsListBox()
      {
      DefaultStyleKeyProperty.OverrideMetadata(typeof(ConnectionsListBox), new FrameworkPropertyMetadata(typeof(ConnectionsListBox)));
      }

    public ConnectionsListBox()
      {
      this.Focusable = false;
      }
    #endregion Constructors

    #region Overridden Methods
    protected override DependencyObject GetContainerForItemOverride()
      {
      return new ConnectionListBoxItem();
      }

    protected override bool IsItemItsOwnContainerOverride(object item)
      {
      // Items that already are ConnectionListBoxItem are used directly; anything else gets a new
      // container from GetContainerForItemOverride.
      return (item is ConnectionListBoxItem);
      }
    #endregion Overridden Methods
    }
  }
