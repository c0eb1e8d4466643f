/*
 * Exposes a device's MCPS and heap values as bindable strings and as a list of read-only string
 * properties for display. The constructor fills that list once through InitializeViewModel,
 * passing the values current at that moment, which start as "no data". Derived classes can change
 * the values through the protected setters, which notify bound views.
 */
namespace OBPM.OBPMView.GraphEditorControls
{
    using System;
    using System.ComponentModel;
    using System.Collections.ObjectModel;
    using obviro.mm.avt.GraphEditor.Interfaces;
    using obviro.mm.avt.GraphEditorPlugin.ViewModels.Controls;

    /// <summary>
    /// Data provider for OBPM Device attribute.
    /// </summary>
    public class OBPMDeviceViewModel : INotifyPropertyChanged
    {
        public event EventHandler<InstanceIdModifiedEventArgs> OnMCPSModified;
        public event EventHandler<MetaDataModifiedEventArgs> OnHeapModified;

        protected string _mcps = "no data";
        protected string _heap = "no data";

        protected ObservableCollection<ModuleProperty> _devicePropertyList;
               
        public OBPMDeviceViewModel(uint deviceId)
        {
            // Virtual call from the constructor: an override runs before any derived constructor
            // body, so it must not rely on fields set there.
            InitializeViewModel();
        }

        protected virtual void InitializeViewModel()
        {
            DevicePropertyList.Add(new ModuleProperty(MODULEPROPERTY_TYPE.TYPE_RO_STRING, "MCPS", MCPS));
            DevicePropertyList.Add(new ModuleProperty(MODULEPROPERTY_TYPE.TYPE_RO_STRING, "Heap", Heap));
        }

        public string MCPS
        {
            get
            {
                return _mcps;
            }
            protected set
            {
                // An equal value returns early, so setting the same string twice raises no
                // PropertyChanged.
                if (_mcps == value) return;
                _mcps = value;
                RaisePropertyChanged("MCPS");
            }
        }

        public string Heap
        {
            get
            {
                return _heap;
            }
            protected set
            {
                if (_heap == value) return;
                _heap = value;
                RaisePropertyChanged("Heap");
            }
        }

        public ObservableCollection<ModuleProperty> DevicePropertyList
        {
            get
            {
                // Created on first access, so the getter never returns null.
                if (_devicePropertyList == null)
                {
                    _devicePropertyList = new ObservableCollection<ModuleProperty>();
                }
                return _devicePropertyList;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // Null when no handler is attached, in which case nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
