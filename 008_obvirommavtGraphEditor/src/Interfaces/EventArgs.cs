/*
 * Defines the payload classes for graph-change events. All of them inherit ErrorMessage from
 * BaseGraphModifiedEventArgs. Module and connection events also inherit device, use case and
 * subgraph ids from SubGraphModifiedEventArgs, while subgraph-connection events declare device and
 * use case ids themselves. Each class ends in a bool flag named after its change, and handlers of
 * IGraphControl.OnGraphModified receive them typed as the base class.
 */
using System;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;

namespace obviro.mm.avt.GraphEditor.Interfaces
{
    public class BaseGraphModifiedEventArgs : EventArgs
    {
        public string ErrorMessage;
    }

    public class SubGraphModifiedEventArgs : BaseGraphModifiedEventArgs
    {
        public uint DeviceId;
        public uint UsecaseId;
        public uint SubGraphId;
    }

    public class ModuleAddedEventArgs : SubGraphModifiedEventArgs
    {
        public uint ModuleId;
        public bool IsAdded;
        /// <summary>
        /// Instance ids are ushort here, while IGraphEditorHost methods take them as uint.
        /// </summary>
        public ushort InstanceId;
        public ushort MetaData;
    }

    public class ModuleDeletedEventArgs : SubGraphModifiedEventArgs
    {
        public uint ModuleId;
        public ushort InstanceId;
        public bool IsDeleted;
    }

    public class ModuleConnectionAddedEventArgs : SubGraphModifiedEventArgs
    {
        public IModuleConnectionInfo Connection;
        public bool IsAdded;
    }

    public class ModuleConnectionDeletedEventArgs : SubGraphModifiedEventArgs
    {
        public IModuleConnectionInfo Connection;
        public bool IsDeleted;
    }

    public class SubGraphConnectionAddedEventArgs : BaseGraphModifiedEventArgs
    {
        public uint DeviceId;
        public uint UsecaseId;
        public ISubGraphConnectionInfo Connection;
        public bool IsAdded;
    }

    public class SubGraphConnectionDeletedEventArgs : BaseGraphModifiedEventArgs
    {
        public uint DeviceId;
        public uint UsecaseId;
        public ISubGraphConnectionInfo Connection;
        public bool IsDeleted;
    }

    public class InstanceIdModifiedEventArgs : SubGraphModifiedEventArgs
    {
        public uint ModuleId;
        public ushort OldInstanceId;
        public ushort NewInstanceId;
        public bool IsModified;
    }

    /// <summary>
    /// Derives straight from the base, so it carries no device, use case or subgraph id.
    /// </summary>
    public class MetaDataModifiedEventArgs : BaseGraphModifiedEventArgs
    {
        public uint ModuleId;
        public ushort InstanceId;
        public ushort MetaData;
        public bool IsModified;
    }
}
