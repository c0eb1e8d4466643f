/*
 * An array of config elements: ArrayLength plus a ReadOnlyCollection, so callers cannot add or
 * remove items through it.
 */
using System.Collections.ObjectModel;
namespace obviro.mm.avt.UtilityLib.ParamDefinitionNS
{
    public interface IConfigElementArray : IBaseElement, IConfigurableElement
    {
        int ArrayLength { get; }

        ReadOnlyCollection<IConfigElement> ConfigElementsList { get; }
        string GetValue();
    }
}
