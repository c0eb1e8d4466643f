/*
 * A single configurable value that joins IBaseElement payload behavior with IConfigurableElement
 * display settings and adds access as strings, doubles, Db and Q-format values, defaults chosen by
 * DefaultDataDependencies, and links to other elements. Links run both ways, to elements it points
 * at for formula or dependent values and from elements that point at it, plus links to dynamic
 * arrays; two events are named for changes on each side.
 */
using obviro.mm.avt.UtilityLib.DefaultDataNS;
using System.Collections.Generic;
using System.Xml.Linq;

namespace obviro.mm.avt.UtilityLib.ParamDefinitionNS
{
    public interface IConfigElement : IBaseElement, IConfigurableElement
    {
        DefaultData DefaultValue { get; }

        string GetValue();

        /// <summary>
        /// The Q-format getters pass the result through an out double and return bool; the setter
        /// takes a string.
        /// </summary>
        bool GetQFormattedValue(out double qFormattedValue);

        bool SetQFormattedValue(string qFormattedValuestr);

        bool GetFloatingPointValueForQFormatted(double input, out double value);

        string GetDefaultValueStr(DefaultDataDependencies dependency);

        bool GetValueInDoubleFormat(string valueStr,out double doubleValue);

        double GetDbValue();

        /// <summary>
        /// SetValue takes either a string or a double, SetValueOnly also takes a double, and all
        /// three report acceptance as bool.
        /// </summary>
        bool SetValue(string valueStr);

        bool SetValue(double doubleValue);
        bool SetValueOnly(double doubleValue);

        bool SetDbValue(string doubleValueStr);

        bool IsCurrentValueEqualTo(string otherValueStr);

        bool SetDefaultValue(DefaultDataDependencies deftDependency, byte[] payload);

        List<IDynamicArray> LinkedToElementsDynamicArr { get; }
        void AddLinkedToElementForDynamicArr(IDynamicArray ele);

        bool HasArrayDefaults(DefaultDataDependencies dependency);

        bool ApplyDefaultValueToValue(DefaultDataDependencies dependency);

        string GetDependencyXmlStr();

        double GetForumlaConvertedValue();

        bool SetFormulaConvertedValue(string convertedValuestr);

        string GetUnitString();

        /// <summary>
        /// Forward links come back as a List and reverse links as an IList, and each direction has
        /// its own Add method.
        /// </summary>
        List<IConfigElement> LinkedToElementsForFormulaOrDependent { get; }
        void AddLinkedToElementForFormulaOrDependent(IConfigElement ele);

        IList<IConfigElement> LinkedByElementsForFormulaOrDependent { get; }
        void AddLinkedByElementForFormulaOrDependent(IConfigElement ele);

        bool UpdateLinkedEleFormulaValue();
        bool UpdateLinkedByEleFormulaRev();

        event OnLinkedByElementChangedDelegate OnLinkedByElementChanged;
        event OnLinkedToElementChangedDelegate OnLinkedToElementChanged;

        bool GetValueBasedOnDependent(out double doubleValue);

        IList<XElement> GroupIndexElementsList { get; }
    }
}
