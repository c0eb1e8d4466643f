namespace obviro.mm.avt.DragNDropGraphControl.Controls
{
  using System.Windows;
  using System.Windows.Controls;

  /// <summary>
  /// This is the NodesListBox would simply be an items control
  /// that hosts the individual BaseNodes of the graph.
  /// </summary>
  public class NodesListBox : ListBox
  {
    static NodesListBox()
    {
      // Without this override the control would use the ListBox default style rather than a style
      // keyed to NodesListBox.
      DefaultStyleKeyProperty.OverrideMetadata(typeof(NodesListBox), new FrameworkPropertyMetadata(typeof(NodesListBox)));
    }

    /// <summary>
    /// Associates the BaseNode so as to create the individual BaseNode on the canvas
    /// </summary>
    /// <returns>Instance of BaseNode</returns>
    protected override DependencyObject GetContainerForItemOverride()
    {
      return new BaseNode();
    }

    /// <summary>
    /// Ensures that the BaseNode is its own container
    /// </summary>
    /// <param name="item">Invariable value</param>
    /// <returns>Boolean result</returns>
    protected override bool IsItemItsOwnContainerOverride(object item)
    {
      // Items that are already BaseNode instances are used directly as their own containers; any
      // other item gets a new BaseNode wrapper from GetContainerForItemOverride.
      return (item is BaseNode);
    }

    /// <summary>
    /// Creates instance of the NdesListBox
    /// </summary>
    public NodesListBox()
    {
      // Only the list itself stops taking keyboard focus; the BaseNode containers keep their own
      // focus settings.
      this.Focusable = false;
    }
  }
}
