/*
 * Holds the bindable state of one port on a module: its name, index, stream direction, type,
 * owning module, visibility, positions and the connections attached to it. Name, index, maximum
 * index and direction are fixed in the constructor, while Type and ParentModule can be set only
 * from within the assembly. Setting either location raises PropertyChanged first and then a
 * separate plain event, and assigning an equal point does nothing. The two connection collections
 * are created lazily on first read.
 */
namespace obviro.mm.avt.GraphEditorPlugin.ViewModels.Controls
{
  using obviro.mm.avt.GraphEditorPlugin.ViewModels.Utility;
  using System;
  using System.Collections.ObjectModel;
  using System.ComponentModel;
  using System.Windows;

  /// <summary>
  /// Class which stores the binding variables for an individual port
  /// </summary>
  public class PortViewModel : System.ComponentModel.INotifyPropertyChanged
  {
    obviro.mm.avt.GraphEditor.Interfaces.STREAM_DIRECTION _streamDirection;
    System.Windows.Visibility _visibility;
    ObservableCollection<ModuleConnectionViewModel> attachedConnections;
    ObservableCollection<SubGraphConnectionViewModel> attachedSubGraphConnections;
    Point _relativeLocation, _absoluteLocation;
    public event System.EventHandler<System.EventArgs> RelativeLocationUpdated;
    public event System.EventHandler<System.EventArgs> AbsoluteLocationUpdated;
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Type starts as PortType.Undefined and ParentModule stays null until assembly code sets it.
    /// </summary>
    public PortViewModel(string name, ushort index, int maxIndex, obviro.mm.avt.GraphEditor.Interfaces.STREAM_DIRECTION streamDirection)
    {
      _streamDirection = streamDirection;
      this.PortName = name;
      this.PortId = index;
      this.MaxIndex = maxIndex;
      this.Type = PortType.Undefined;
      // Visible is the default value of the Visibility enum, so this assignment meets the equality
      // guard and raises no PropertyChanged.
      this.Visibility = System.Windows.Visibility.Visible;
    }

    #region Property accessors
    public obviro.mm.avt.GraphEditor.Interfaces.STREAM_DIRECTION StreamDirection
    {
      get
      {
        return this._streamDirection;
      }
      private set
      {
        _streamDirection = value;
      }
    }

    public string PortName
    {
      get;
      private set;
    }

    public ushort PortId
    {
      get;
      private set;
    }

    public int MaxIndex
    {
      get;
      private set;
    }

    public PortType Type
    {
      get;
      internal set;
    }

    public ModuleViewModel ParentModule
    {
      get;
      internal set;
    }

    public System.Windows.Visibility Visibility
    {
      get
      {
        return this._visibility;
      }
      private set
      {
        // The guard keeps bindings from receiving a notification when the value has not changed.
        if (_visibility == value)
        {
          return;
        }

        _visibility = value;
        RaisePropertyChanged("Visibility");
      }
    }

    public ObservableCollection<ModuleConnectionViewModel> AttachedConnections
    {
      get
      {
        // Created on first read and then kept, so every caller and binding gets the same
        // collection instance.
        if (this.attachedConnections == null)
        {
          this.attachedConnections = new ObservableCollection<ModuleConnectionViewModel>();
        }
        return this.attachedConnections;
      }
    }

    public ObservableCollection<SubGraphConnectionViewModel> AttachedSubGraphConnections
    {
      get
      {
        if (this.attachedSubGraphConnections == null)
        {
          this.attachedSubGraphConnections = new ObservableCollection<SubGraphConnectionViewModel>();
        }
        return this.attachedSubGraphConnections;
      }
    }

    /// <summary>
    /// Indicates location relative to the parent module and not absolute canvas.
    /// </summary>
    public Point RelativeLocation
    {
      get
      {
        return this._relativeLocation;
      }
      set
      {
        // Points compare exactly on X and Y, so setting (10, 5) again returns here without raising
        // either event.
        if (_relativeLocation == value)
        {
          return;
        }
        _relativeLocation = value;
        RaisePropertyChanged("RelativeLocation");
        // Listeners on RelativeLocationUpdated run after PropertyChanged subscribers have already
        // seen the new value.
        if (null != RelativeLocationUpdated)
        {
          RelativeLocationUpdated(this, System.EventArgs.Empty);
        }
      }
    }

    public Point AbsoluteLocation
    {
      get
      {
        return this._absoluteLocation;
      }
      // Kept separately from RelativeLocation; nothing here derives one location from the other.
      set
      {
        if (_absoluteLocation == value)
        {
          return;
        }
        _absoluteLocation = value;
        RaisePropertyChanged("AbsoluteLocation");
        if (null != AbsoluteLocationUpdated)
        {
          AbsoluteLocationUpdated(this, System.EventArgs.Empty);
        }
      }
    }
    #endregion

    #region INotifyPropertyChanged
    /// <summary>
    /// The handler is null when nothing has subscribed, so the check avoids a null invocation.
    /// </summary>
    protected virtual void RaisePropertyChanged(string propertyName)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }
    #endregion
  }
}
