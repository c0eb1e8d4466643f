/*
 * A graph node is shown as a list box item that holds its canvas position (X, Y and stack order
 * Z), a key, and separate lists of input and output ports. It lays those ports out on a canvas
 * taken from its control template. The layout runs in ClearAndDrawPortsToCanvas, which is called
 * after the template is applied, on every arrange pass, and from Refresh, which also sets the flow
 * direction that decides where ports go. The canvas is null until OnApplyTemplate runs, so earlier
 * layout calls do nothing. Double clicks are marked handled and turned into the node's own
 * OnNodeDoubleClick event.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.ComponentModel;
using obviro.mm.avt.DragNDropGraphControl.Interfaces;

namespace obviro.mm.avt.DragNDropGraphControl.Controls
  {
  /// <summary>
  /// Base class for Node implementations in the DragNDropGraphControlControl 
  /// </summary>
  public class BaseNode : ListBoxItem, INode, INotifyPropertyChanged
    {
    #region Constants
    /// <summary>
    /// Name of the template part that OnApplyTemplate looks up and casts to Canvas, so a part with
    /// this name but a different type throws there.
    /// </summary>
    private const string PORT_CANVAS_NAME = "PortsCanvas";
    #endregion Constants

    #region Data Members
    private System.Windows.Controls.Canvas _portsCanvas;
    /// <summary>
    /// Starts as UNKNOWN, which makes every port use its own OffsetPoint until Refresh supplies a
    /// direction.
    /// </summary>
    private Enums.FlowDirection _flowDirection = Enums.FlowDirection.UNKNOWN;
    private Guid _key;
    private double _x;
    private double _y;
    private int _z;
    /// <summary>
    /// Created in the constructor and returned as is by InputPorts, so callers edit this list
    /// directly; their changes are drawn only at the next arrange pass or Refresh.
    /// </summary>
    private List<IPort> _inputPorts = null;
    private List<IPort> _outputPorts = null;
    private PropertyChangedEventHandler _onPropertyChanged = null;
    private MouseDoubleClickDelegate _onNodeDoubleClick = null;
    private NodeSelectedDelegate _onNodeSelected = null;    
    #endregion Data Members

    #region Event Implementation
    /// <summary>
    /// OnNodeDoubleClickEventHandler
    /// </summary>
    public event MouseDoubleClickDelegate OnNodeDoubleClick
      {
      add
        {
        // Lock-free add: build the combined delegate from a snapshot, then swap it in only if the
        // field still holds that snapshot; if another thread changed it meanwhile, reread and
        // retry so no subscription is lost.
        MouseDoubleClickDelegate priorHandler = _onNodeDoubleClick;
        MouseDoubleClickDelegate newHandler = (MouseDoubleClickDelegate)Delegate.Combine(priorHandler, value);

        while (priorHandler != Interlocked.CompareExchange<MouseDoubleClickDelegate>(ref _onNodeDoubleClick, newHandler, priorHandler))
          {
          priorHandler = _onNodeDoubleClick;
          newHandler = (MouseDoubleClickDelegate)Delegate.Combine(priorHandler, value);
          }
        }

      remove
      {
      // Same compare-and-swap retry as add, using Delegate.Remove; removing a handler that was
      // never added leaves the list unchanged.
      MouseDoubleClickDelegate priorHandler = _onNodeDoubleClick;
      MouseDoubleClickDelegate newHandler = (MouseDoubleClickDelegate)Delegate.Remove(priorHandler, value);

      while (priorHandler != Interlocked.CompareExchange<MouseDoubleClickDelegate>(ref _onNodeDoubleClick, newHandler, priorHandler))
        {
        priorHandler = _onNodeDoubleClick;
        newHandler = (MouseDoubleClickDelegate)Delegate.Remove(priorHandler, value);
        }
      }
      }

    /// <summary>
    /// Uses the same compare-and-swap add and remove as OnNodeDoubleClick; handlers receive
    /// whatever node is passed to RaiseNodeSelectedEvent.
    /// </summary>
    public event NodeSelectedDelegate OnNodeSelected
    {
      add
      {
        NodeSelectedDelegate priorHandler = _onNodeSelected;
        NodeSelectedDelegate newHandler = (NodeSelectedDelegate)Delegate.Combine(priorHandler, value);

        while (priorHandler != Interlocked.CompareExchange<NodeSelectedDelegate>(ref _onNodeSelected, newHandler, priorHandler))
        {
          priorHandler = _onNodeSelected;
          newHandler = (NodeSelectedDelegate)Delegate.Combine(priorHandler, value);
        }
      }

      remove
      {
        NodeSelectedDelegate priorHandler = _onNodeSelected;
        NodeSelectedDelegate newHandler = (NodeSelectedDelegate)Delegate.Remove(priorHandler, value);

        while (priorHandler != Interlocked.CompareExchange<NodeSelectedDelegate>(ref _onNodeSelected, newHandler, priorHandler))
        {
          priorHandler = _onNodeSelected;
          newHandler = (NodeSelectedDelegate)Delegate.Remove(priorHandler, value);
        }
      }
    }

    /// <summary>
    /// PropertyChanged
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged
      {
      // Same compare-and-swap pattern; RaisePropertyChanged invokes the stored delegate.
      add
        {
        PropertyChangedEventHandler priorHandler = _onPropertyChanged;
        PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Combine(priorHandler, value);

        while (priorHandler != Interlocked.CompareExchange<PropertyChangedEventHandler>(ref _onPropertyChanged, newHandler, priorHandler))
          {
          priorHandler = _onPropertyChanged;
          newHandler = (PropertyChangedEventHandler)Delegate.Combine(priorHandler, value);
          }
        }

      remove
      {
      PropertyChangedEventHandler priorHandler = _onPropertyChanged;
      PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Remove(priorHandler, value);

      while (priorHandler != Interlocked.CompareExchange<PropertyChangedEventHandler>(ref _onPropertyChanged, newHandler, priorHandler))
        {
        priorHandler = _onPropertyChanged;
        newHandler = (PropertyChangedEventHandler)Delegate.Remove(priorHandler, value);
        }
      }
      }
    #endregion Event Implementation

    #region Public Propeties

    /// <summary>
    /// Automation ID that is used to find and identify a node from an outside API
    /// </summary>
    public string AutomationId
      {
      get
        {
        // Reads the attached AutomationProperties.AutomationId value of this element, so UI
        // automation clients see the same id that the setter writes.
        return (GetValue(AutomationProperties.AutomationIdProperty)).ToString();
        }

      set
        {
        SetValue(AutomationProperties.AutomationIdProperty, value);
        }
      }

 
    /// <summary>
    /// Key that unqiuely defines this INode.
    /// </summary>
    public Guid Key 
      { 
      get
        {
        return _key;
        }
      }

    /// <summary>
    /// X value of the Node in the Canvas
    /// </summary>
    public double X
      {
      get
        {
        return _x;
        }
      set
        {
        // Notifies with the literal name "X", so renaming the property also requires changing this
        // string.
        _x = value;
        RaisePropertyChanged("X");
        }
      }

    /// <summary>
    /// Y value of the Node in the Canvas
    /// </summary>
    public double Y
      {
      get
        {
        return _y;
        }
      set
        {
        _y = value;
        RaisePropertyChanged("Y");
        }
      }

    /// <summary>
    /// Z value of the Node in the Canvas.  This is the Stack Order on the Canvas.
    /// </summary>
    public int Z
      {
      get
        {
        return _z;
        }
      set
        {
        _z = value;
        RaisePropertyChanged("Z");
        }
      }

    /// <summary>
    /// This instance is a Control, so return itself.
    /// </summary>
    /// <returns></returns>
    public Control GetControl()
      {
      return this;
      }

    #region IInputPorts Implementation
    public IList<IPort> InputPorts
      {
      get
        {
        return this._inputPorts;
        }
      }
    #endregion IInputPorts Implementation

    #region IOutputPorts Implementation
    public IList<IPort> OutputPorts
      {
      get
        {
        return this._outputPorts;
        }
      }
    #endregion IOutputPorts Implementation
    #endregion Public Properties

    #region Public Methods

    /// <summary>
    /// Raises the PropertyChanged event
    /// </summary>
    protected virtual void RaisePropertyChanged(string propertyName)
      {
      // Does nothing when no handler is subscribed.
      if (_onPropertyChanged != null)
        {
        _onPropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
      }
    #endregion Public Methods

    #region Constructors
    /// <summary>
    /// Static constructor to override GenericThemeBasedStyle to new resource dictionary
    /// </summary>
    static BaseNode()
      {
      // Points the default style key at this type so WPF applies the theme style keyed by BaseNode
      // instead of the ListBoxItem style.
      DefaultStyleKeyProperty.OverrideMetadata(typeof(BaseNode), new FrameworkPropertyMetadata(typeof(BaseNode)));
      }

    /// <summary>
    /// Instantiates a Node with an empty Key (Guid)
    /// </summary>
    public BaseNode() : this(new Guid())
      {
      }

    /// <summary>
    /// Instantiates a Node with the provided Key (Guid)
    /// </summary>
    /// <param name="nodeGuid"></param>
    public BaseNode(Guid nodeGuid)
      {
      // Both port lists start empty here, and layout reads them without a null check.
      _key = nodeGuid;
      _inputPorts = new List<IPort>();
      _outputPorts = new List<IPort>();
      }
    #endregion Constructors

    #region Overridden Methods
    public override void OnApplyTemplate()
      {
      base.OnApplyTemplate();

      // Null when the template has no part named PortsCanvas, in which case layout skips drawing.
      _portsCanvas = (System.Windows.Controls.Canvas)(GetTemplateChild(PORT_CANVAS_NAME));

      // Draws the ports as soon as the canvas exists, because any layout call before this returned
      // early.
      ClearAndDrawPortsToCanvas();
      }

    protected override Size ArrangeOverride(Size arrangeBounds)
      {
      Size size = base.ArrangeOverride(arrangeBounds);
      // Redraws after each arrange pass so port positions, computed from Width and Height, are
      // recalculated with the node.
      ClearAndDrawPortsToCanvas();

      return size;
      }

    protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
      {
      // Marking the routed event handled before the base call stops ordinary handlers further up
      // the tree, such as the containing list, from reacting to this double click.
      e.Handled = true;
      base.OnMouseDoubleClick(e);
      this.RaiseNodeDoubleClickEvent(this);
      }
    #endregion Overridden Methods

    #region Public Methods
    public virtual void Refresh(Enums.FlowDirection flowDirection)
      {
      // Stored before redrawing because every placement branch reads this field.
      this._flowDirection = flowDirection;

      ClearAndDrawPortsToCanvas();
      }
    #endregion Public Methods

    #region Private Methods
    private void ClearAndDrawPortsToCanvas()
      {
      // With no template canvas there is nowhere to draw; the call after OnApplyTemplate picks the
      // ports up.
      if (_portsCanvas == null)
        {
        return;
        }

      // Clearing first lets the same port controls be added again without duplicates, and drops
      // controls of ports no longer in the lists.
      _portsCanvas.Children.Clear();

      int inputPortCount = this._inputPorts.Count;
      for(int inputPortIndex = 0; inputPortIndex < inputPortCount; inputPortIndex++)
        {
        IPort inputPort = this._inputPorts[inputPortIndex];
        Control portControl = inputPort.GetControl();
        // Ports without a control are skipped but still count toward inputPortCount, so the even
        // spacing leaves a gap where they would be.
        if (portControl == null)
          {
          continue;
          }

        // Custom placement
        if (this._flowDirection == Enums.FlowDirection.UNKNOWN || (inputPort.OffsetPoint.X != 0.0 && inputPort.OffsetPoint.Y != 0.0))
          {
          // Custom placement is used when the direction is UNKNOWN or both offsets are nonzero;
          // offsets are fractions of Width and Height, e.g. (0.5, 1.0) on an 80 by 40 node puts
          // the port's top-left corner at (40, 40). A port with one zero offset falls through to
          // the flow layout.
          System.Windows.Controls.Canvas.SetLeft(portControl, inputPort.OffsetPoint.X * this.Width);
          System.Windows.Controls.Canvas.SetTop(portControl, inputPort.OffsetPoint.Y * this.Height);
          }
        // Place by recommended direction flow
        else if(_flowDirection == Enums.FlowDirection.LEFT_TO_RIGHT)
          {
          // Inputs are centered on the left edge, with Left at minus half the port width, and
          // spread at fractions (i+1)/(n+1) of the height: with Height 100 and three ports of
          // height 10, Top is 20, 45 and 70.
          System.Windows.Controls.Canvas.SetLeft(portControl, (-1 * portControl.Width) / 2);
          System.Windows.Controls.Canvas.SetTop(portControl, ((Double)this.Height * (inputPortIndex + 1) / (inputPortCount + 1) - (portControl.Height / 2)));
          }
        else if (_flowDirection == Enums.FlowDirection.RIGHT_TO_LEFT)
          {
          // Mirror of the left-to-right case: inputs are centered on the right edge.
          System.Windows.Controls.Canvas.SetLeft(portControl, this.Width - (portControl.Width / 2));
          System.Windows.Controls.Canvas.SetTop(portControl, ((Double)this.Height * (inputPortIndex + 1) / (inputPortCount + 1) - (portControl.Height / 2)));
          }
        else if (_flowDirection == Enums.FlowDirection.TOP_TO_BOTTOM)
          {
          // Inputs are spread evenly along the width and centered on the top edge, using the same
          // (i+1)/(n+1) fractions.
          System.Windows.Controls.Canvas.SetLeft(portControl, ((Double)this.Width * (inputPortIndex + 1) / (inputPortCount + 1) - (portControl.Width / 2)));
          System.Windows.Controls.Canvas.SetTop(portControl, (-1 * portControl.Height) / 2);
          }
        else if (_flowDirection == Enums.FlowDirection.BOTTOM_TO_TOP)
          {
          // Inputs are spread along the width and centered on the bottom edge.
          System.Windows.Controls.Canvas.SetLeft(portControl, ((Double)this.Width * (inputPortIndex + 1) / (inputPortCount + 1) - (portControl.Width / 2)));
          System.Windows.Controls.Canvas.SetTop(portControl, this.Height - (portControl.Height / 2));
          }

        _portsCanvas.Children.Add(portControl);
        }

      // Outputs follow the same rules with the edges swapped, so for each flow direction they sit
      // on the edge opposite the inputs; for left-to-right, Left is Width minus half the port
      // width.
      int outputPortCount = this._outputPorts.Count;
      for (int outputPortIndex = 0; outputPortIndex < outputPortCount; outputPortIndex++)
        {
        IPort outputPort = this._outputPorts[outputPortIndex];
        Control portControl = outputPort.GetControl();
        if (portControl == null)
          {
          continue;
          }

        // Custom placement
        if (this._flowDirection == Enums.FlowDirection.UNKNOWN || (outputPort.OffsetPoint.X != 0.0 && outputPort.OffsetPoint.Y != 0.0))
          {
          System.Windows.Controls.Canvas.SetLeft(portControl, outputPort.OffsetPoint.X * this.Width);
          System.Windows.Controls.Canvas.SetTop(portControl, outputPort.OffsetPoint.Y * this.Height);
          }
        // Place by recommended direction flow
        else if (_flowDirection == Enums.FlowDirection.LEFT_TO_RIGHT)
          {
          System.Windows.Controls.Canvas.SetLeft(portControl, this.Width - (portControl.Width / 2));
          System.Windows.Controls.Canvas.SetTop(portControl, ((Double)this.Height * (outputPortIndex + 1) / (outputPortCount + 1) - (portControl.Height / 2)));
          }
        else if (_flowDirection == Enums.FlowDirection.RIGHT_TO_LEFT)
          {
          System.Windows.Controls.Canvas.SetLeft(portControl, (-1 * portControl.Width) / 2);
          System.Windows.Controls.Canvas.SetTop(portControl, ((Double)this.Height * (outputPortIndex + 1) / (outputPortCount + 1) - (portControl.Height / 2)));
          }
        else if (_flowDirection == Enums.FlowDirection.TOP_TO_BOTTOM)
          {
          System.Windows.Controls.Canvas.SetLeft(portControl, ((Double)this.Width * (outputPortIndex + 1) / (outputPortCount + 1) - (portControl.Width / 2)));
          System.Windows.Controls.Canvas.SetTop(portControl, this.Height - (portControl.Height / 2));
          }
        else if (_flowDirection == Enums.FlowDirection.BOTTOM_TO_TOP)
          {
          System.Windows.Controls.Canvas.SetLeft(portControl, ((Double)this.Width * (outputPortIndex + 1) / (outputPortCount + 1) - (portControl.Width / 2)));
          System.Windows.Controls.Canvas.SetTop(portControl, (-1 * portControl.Height) / 2);
          }

        _portsCanvas.Children.Add(portControl);
        }
        
      }

    protected void RaiseNodeDoubleClickEvent(INode nodeReference)
      {
      // Invoked only when a handler is subscribed; OnMouseDoubleClick passes this node.
      if (_onNodeDoubleClick != null)
        {
        _onNodeDoubleClick(nodeReference);
        }
      }

    protected void RaiseNodeSelectedEvent(INode selectedNode)
    {
      // Invoked only when a handler is subscribed.
      if (_onNodeSelected != null)
      {
        _onNodeSelected(selectedNode);
      }
    }
    #endregion Private Methods

    #region INode explicit Implementation
    /// <summary>
    /// <see cref="INode.BorderBrush"/>
    /// </summary>
    Brush INode.BorderBrush
    {
      get
      {
        // Explicit interface members forward to the inherited Control.BorderBrush, so setting it
        // through INode changes the border the control draws.
        return this.BorderBrush;
      }
      set
      {
        this.BorderBrush = value;
      }
    }

    /// <summary>
    /// <see cref="INode.Tag"/>
    /// </summary>
    Object INode.Tag
    {
      get
      {
        // Forwards to the inherited FrameworkElement.Tag.
        return this.Tag;
      }
      set
      {
        this.Tag = value;
      }
    }
    #endregion
    }
  }
