/*
 * A module id and name with separate lists of input and output ports.
 */
using System.Collections.Generic;

namespace obviro.mm.avt.UtilityLib.GraphDefinitionNS
{
    public interface IModuleInfo
    {
        uint ModuleId { get; }

        string ModuleName { get; }

        IList<IPort> InputPorts { get; }

        IList<IPort> OutputPorts { get; }
    }
}
