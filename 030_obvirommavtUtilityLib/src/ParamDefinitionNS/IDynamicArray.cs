/*
 * An array whose length can change: the change delegate passes the array with its previous and
 * present lengths, so a handler for growth from 2 to 5 receives (array, 2, 5), and UpdateArrayLen
 * takes a name and the new length.
 */
using System.Collections.Generic;

namespace obviro.mm.avt.UtilityLib.ParamDefinitionNS
{
    public delegate void OnDynamicArrayLengthChangedDelegate(IDynamicArray dynamicArray, int previousLength, int presentLength);
    public interface IDynamicArray
    {
        event OnDynamicArrayLengthChangedDelegate OnDynamicArrayLengthChanged;

        string ArrayLenFormulaStr { set; get; }

        IList<IConfigElement> LinkedByElementsDynamicArrSize { get; }
        void AddLinkedByElementDynamicArrSize(IConfigElement ele);

        bool UpdateArrayLen(string name, uint lenValue);
    }
}
