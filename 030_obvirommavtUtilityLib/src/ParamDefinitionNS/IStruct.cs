/*
 * A structure element that holds child base elements as a List, with a structure type string, a
 * flag for sub dynamic arrays, and XML definition nodes returned through an out list.
 */
using obviro.mm.avt.UtilityLib.DefaultDataNS;
using System.Collections.Generic;
using System.Xml.Linq;
namespace obviro.mm.avt.UtilityLib.ParamDefinitionNS
{
    public interface IStruct : IBaseElement
    {
        string Name { get; }
        string Description { get; set; }
        string StructureType { get; }
        bool HasSubDynamicArrControlledByOutside { get; }

        List<IBaseElement> ChildrenList { get; }

        bool GetStructureDefinition(out IList<XElement> structNode);
    }
}
