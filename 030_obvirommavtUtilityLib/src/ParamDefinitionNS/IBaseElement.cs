/*
 * Common contract for the elements inside a parameter: validate, build a byte payload or a default
 * payload for given dependencies, emit XML, clone, compare, copy from another element and carry
 * grouping data. Methods that deliver an out result also return bool.
 */
using obviro.mm.avt.UtilityLib.DefaultDataNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using System.Collections.Generic;
using System.Xml.Linq;
namespace obviro.mm.avt.UtilityLib.ParamDefinitionNS
{
    /// <summary>
    /// Parameterless notifications: subscribers receive neither a sender nor a value and must read
    /// the element themselves.
    /// </summary>
    public delegate void OnLinkedByElementChangedDelegate();
    public delegate void OnLinkedToElementChangedDelegate();
    public interface IBaseElement
    {
        bool IsValidValue();

        bool GeneratePayload(out byte[] payload);

        bool GenerateDefaultPayload(DefaultDataDependencies deftDependency,out byte[] payload);

        bool GenerateXml(out XElement node);

        IBaseElement Clone();

        DIFF_CODE CompareTo(IBaseElement other);

        DIFF_CODE CompareElementType(IBaseElement other);

        DIFF_CODE CopyFrom(IBaseElement other);

        string Group { get; set; }
        string SubGroup { get; set; }
        string RTMPlotType { get; set; }
        uint? Channel { get; set; }
        uint? GroupSet { get; set; }

        void ParseGroupingInfoFromGroupIndexInfo(
            int parentIndex,
            uint? groupSet,
            Dictionary<string, int> configElementNameToIndexMap);

        /// <summary>
        /// The ref list lets an implementation append to the caller's list or replace it outright.
        /// </summary>
        void AddMatchingGroupElements(string groupName, 
            ref List<IBaseElement> groupMatchingBaseElements);
    }
}
