/*
 * One link from a module instance's port to a remote instance's port, with each end given by
 * instance, module and port ids; offers both IEquatable equality and a DIFF_CODE comparison.
 */
using System;

namespace obviro.mm.avt.UtilityLib.GraphDefinitionNS
{
    using ModuleDefinitionNS;
	
    public interface IModuleConnectionInfo : IEquatable<IModuleConnectionInfo>
    {
        ushort InstanceId { get; }
        
        uint ModuleId { get; }

        ushort PortId { get; }

        ushort RemoteInstanceId { get; }

        uint RemoteModuleId { get; }

        ushort RemotePortId { get; }

        DIFF_CODE CompareTo(IModuleConnectionInfo other);
    }
}
