/*
 * An array of structures: StructsList is a ReadOnlyCollection, so callers cannot add or remove
 * structures through it. KeyStructureDefinition is a separate IStruct, ArrayDefaultData holds
 * array-wide defaults, and Name and GroupIndexBasedOn are settable.
 */
using obviro.mm.avt.UtilityLib.DefaultDataNS;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Linq;

namespace obviro.mm.avt.UtilityLib.ParamDefinitionNS
{
    public interface IStructArray : IBaseElement
    {
        string Name { get; set; }
        string Description { get; set; }
        string StructureType { get; }
        int ArrayLength { get; }
        string GroupIndexBasedOn { get; set; }

        ReadOnlyCollection<IStruct> StructsList { get; }

        bool GetStructureDefinition(out IList<XElement> structNode);

        IStruct KeyStructureDefinition { get; }

        DefaultData ArrayDefaultData { get; }
    }
}
