/*
 * A pin set made of an id size, a maximum count and a map from ushort pin id to name, each with
 * its own Set method; Clone returns an IPin.
 */
using System.Collections.Generic;

namespace obviro.mm.avt.UtilityLib.ModuleDefinitionNS
{
    public interface IPin
    {
        uint PinIdSize { get; }

        uint MaxPins { get; }

        IDictionary<ushort, string> Pins { get; }

        void SetPinIdSize(uint pinIdSize);

        void SetMaxPins(uint maxPins);

        void SetPinNames(IDictionary<ushort, string> pinIdToNameMap);

        IPin Clone();
    }
}
