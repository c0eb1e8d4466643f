/*
 * Turns XML element nodes from two formats into IBaseElement objects and then wires the parsed
 * elements to each other. GetElementAvsXml routes by the variableArraySize and arrayElements
 * attributes, and GetElementQwspXml routes by the node name. Both choose between basic, raw-data
 * and struct parsers using the type attribute and the BasicElementTypes list. Once a list has been
 * parsed, LinkElementsForDynamicArrays and LinkElementsForFomulaOrDependent scan length formulas,
 * formulas and dependent strings for names, and they register two-way links with the matching
 * ConfigElement entries in that list. Both passes share ExtractDynamicArrLenFactorStrs to pull the
 * names out of an expression.
 */
using System;
using System.Text;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS.ConfigElements;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.UtilityLib.ParamDefinitionNS
{
    public class BaseElementFactory
    {
        /// <summary>
        /// Precedence is variableArraySize, then arrayElements, then a plain element, so a node
        /// with both size attributes is parsed as a dynamic array. Any failure, including a missing
        /// type attribute, is caught: errorMsg receives the text and the element, the error is
        /// logged, and null is returned instead of an exception.
        /// </summary>
        public static IBaseElement GetElementAvsXml(XElement element, List<XElement> structNodesList,
                                                    out string errorMsg)
        {
            errorMsg = "";
            try
            {
                IBaseElement resultElement = null;

                XAttribute typeNodeAttr = element.Attribute(XName.Get("type"));
                // BasicElementTypes holds lower-case names, so the type is lowered first. Because
                // "rawdata" is in the list, a raw-data node also counts as a basic node, and the
                // raw-data check must therefore come before the basic check in each branch below.
                bool isBasicElementNode = BasicElementTypes.Contains(typeNodeAttr.Value.ToLower());
                bool isRawDataNode = false;

                // This comparison is case-sensitive, so only the exact spelling rawData selects
                // the raw-data path.
                if (typeNodeAttr.Value == "rawData")
                {
                    isRawDataNode = true;
                }

                XAttribute arrayVarSizeNodeAttr = element.Attribute(XName.Get("variableArraySize"));
                XAttribute arrayConstSizeNodeAttr = element.Attribute(XName.Get("arrayElements"));

                if (arrayVarSizeNodeAttr != null)
                {
                    if (isRawDataNode)
                    {
                        // A raw-data node with a size attribute is still parsed as one config
                        // element, not as an array of elements.
                        resultElement = ConfigElementFactory.GetElementAvsXml(element);
                    }
                    else if (isBasicElementNode)
                    {
                        resultElement = ConfigElementArrayDynamic.ParseFromAvsXml(element);
                    }
                    else
                    {
                        resultElement = StructArrayDynamic.ParseFromAvsXml(element, structNodesList);
                    }
                }
                else if (arrayConstSizeNodeAttr != null)
                {
                    if (isRawDataNode)
                    {
                        resultElement = ConfigElementFactory.GetElementAvsXml(element);
                    }
                    else if (isBasicElementNode)
                    {
                        resultElement = ConfigElementArrayStatic.ParseFromAvsXml(element);
                    }
                    else
                    {
                        resultElement = StructArrayStatic.ParseFromAvsXml(element, structNodesList);
                    }
                }
                else if (isBasicElementNode)
                {
                    resultElement = ConfigElementFactory.GetElementAvsXml(element);
                }
                else
                {
                    // A node with no size attribute and a non-basic type is treated as a struct
                    // and resolved against the struct definitions in structNodesList.
                    resultElement = Struct.GetInstanceFromAvsXml(element, structNodesList);
                }

                return resultElement;
            }
            catch (Exception e)
            {
                errorMsg = "Failed to parse AvsXml: " + element;
                Logger.Instance.Log(LogMsgTypes.Error, "UtilityLib", (errorMsg + "\r\n" + e.Message));
            }

            return null;
        }

        /// <summary>
        /// Unlike the AvsXml variant, the array kind comes from the node name rather than from
        /// attributes. A node name outside the three cases yields null without logging, and
        /// failures are logged with the stack trace but reach the caller only as a null result.
        /// </summary>
        public static IBaseElement GetElementQwspXml(XElement element, List<XElement> structNodesList)
        {
            string errorMessage = "";
            try
            {
                IBaseElement resultElement = null;

                XAttribute typeNodeAttr = element.Attribute(XName.Get("type"));
                bool isBasicElementNode = BasicElementTypes.Contains(typeNodeAttr.Value.ToLower());
                XName nodeName = element.Name;
                bool isRawDataNode = false;

                // RAW_DATA is checked separately because lowering it gives raw_data, which is not
                // in BasicElementTypes.
                if (typeNodeAttr.Value == "rawData" || typeNodeAttr.Value == "RAW_DATA")
                {
                    isRawDataNode = true;
                }

                switch (nodeName.ToString())
                {
                    case "CONFIG_ELEMENT_ARRAY":
                        if (isRawDataNode)
                        {
                            resultElement = ConfigElementFactory.GetElementQwspXml(element);
                        }
                        else if (isBasicElementNode)
                        {
                            resultElement = ConfigElementArrayStatic.ParseFromQwspXml(element);
                        }
                        else
                        {
                            resultElement = StructArrayStatic.ParseFromQwspXml(element, structNodesList);
                        }
                        break;
                    // In a sequence node, raw-data and basic types both go to the dynamic
                    // config-element array parser; only struct types take the struct parser.
                    case "CONFIG_ELEMENT_SEQUENCE":
                        if (isRawDataNode)
                        {
                            resultElement = ConfigElementArrayDynamic.ParseFromQwspXml(element);
                        }
                        else if (isBasicElementNode)
                        {
                            resultElement = ConfigElementArrayDynamic.ParseFromQwspXml(element);
                        }
                        else
                        {
                            resultElement = StructArrayDynamic.ParseFromQwspXml(element, structNodesList);
                        }
                        break;
                    case "CONFIG_ELEMENT":
                        if (isRawDataNode || isBasicElementNode)
                        {
                            resultElement = ConfigElementFactory.GetElementQwspXml(element);
                        }
                        else
                        {
                            resultElement = Struct.GetInstanceFromQwspXml(element, structNodesList);
                        }
                        break;
                    default:
                        break;
                }
                return resultElement;
            }
            catch (Exception e)
            {
                errorMessage = "Failed to parse QWSPXml: " + element;
                Logger.Instance.Log(LogMsgTypes.Error, @"UtilityLib\ParameterDefinition", (errorMessage + "\r\n" + e.Message + "\r\n" + e.StackTrace));               
            }
            return null;
        }

        /// <summary>
        /// This function checks if there are any dynamic arrays in the list
        /// and links their dependend arrays to reflect changes in value
        /// </summary>
        public static bool LinkElementsForDynamicArrays(IList<IBaseElement> elementsList)
        {
            bool arrayElementPresent = false;
            StringBuilder errorMessage = new StringBuilder();

            // Each dynamic array whose length formula has no :: qualifier is linked both ways to
            // the sibling ConfigElements named in the formula. Names are compared in lower case,
            // so for a formula such as numRows*numCols the elements named NumRows and NumCols are
            // linked.
            foreach (IBaseElement element in elementsList)
            {
                if (element is IDynamicArray)
                {
                    arrayElementPresent = true;
                    IDynamicArray dynamicArrayElement = element as IDynamicArray;
                    string dynamicArrayformula = dynamicArrayElement.ArrayLenFormulaStr;
                    // Formulas containing :: refer to values outside the array's own level; for
                    // struct arrays, LinkDyanmicArrayWithOutsideValue handles them below.
                    if (!dynamicArrayformula.Contains("::"))
                    {
                        string[] lenFactorsStr = ExtractDynamicArrLenFactorStrs(dynamicArrayformula);
                        int linkCounts = 0;
                        foreach (var elementPresent in elementsList)
                        {
                            if (elementPresent is ConfigElements.ConfigElement
                                && lenFactorsStr.Contains(((ConfigElement) elementPresent).Name.ToLower()))
                            {
                                linkCounts++; 
                                dynamicArrayElement.AddLinkedByElementDynamicArrSize((IConfigElement) elementPresent);
                                ((ConfigElement) elementPresent).AddLinkedToElementForDynamicArr(dynamicArrayElement);
                                // The scan stops once as many matches as distinct names have been
                                // found, so with two names the rest of the list is skipped after
                                // the second match.
                                if (linkCounts == lenFactorsStr.Length)
                                {
                                    break;
                                }
                            }
                        }
                        // When fewer links exist than names were extracted, or the link list is
                        // still null, the missing names are added to the message instead of
                        // throwing at once, so one pass reports every array that fails.
                        if (null == dynamicArrayElement.LinkedByElementsDynamicArrSize
                            || (lenFactorsStr.Length > 0 && dynamicArrayElement.LinkedByElementsDynamicArrSize.Count != lenFactorsStr.Length))
                        {
                            string eleName = "";
                            if (dynamicArrayElement as StructArrayDynamic != null)
                            {
                                eleName = ((StructArrayDynamic) dynamicArrayElement).Name;
                            }
                            else
                            {
                                ConfigElementArrayDynamic configArray = dynamicArrayElement as ConfigElementArrayDynamic;
                                eleName = configArray.Name;
                            }
                            errorMessage.Append("Element '" + eleName + "' is a dyanmic array. But not all its following dependent elements can be found: ");
                            foreach (var lenFactorStr in lenFactorsStr)
                            {
                                errorMessage.Append(lenFactorStr + ", ");
                            }
                            errorMessage.Append("\r\n\r\n");
                        }                        
                    }

                    if (element is StructArrayDynamic)
                    {
                        StructArrayDynamic structArr = (StructArrayDynamic)element;
                        // Struct arrays whose key structure contains nested dynamic arrays sized
                        // by outside values also get those nested arrays linked to elements in
                        // this list.
                        if (structArr.KeyStructureDefinition.HasSubDynamicArrControlledByOutside)
                        {
                            LinkDyanmicArrayWithOutsideValue(structArr.KeyStructureDefinition as Struct, elementsList);
                        }
                    }
                }
            }

            // All collected problems are logged and thrown together as one exception after the
            // whole list has been scanned. The return value only says whether any dynamic array
            // was seen.
            if (errorMessage.Length > 0)
            {
                var exceptionMessage = "Failed to parse dynamic array elements!\r\n" + errorMessage;
                Logger.Instance.Log(LogMsgTypes.Error, @"UtilityLib\ParameterDefinition", exceptionMessage);
                throw new Exception(exceptionMessage);
            }

            return arrayElementPresent;
        }

        /// <summary>
        /// This function adds the necessary links between elements referenced
        /// by a formula or dependent string
        /// </summary>
        public static void LinkElementsForFomulaOrDependent(IList<IBaseElement> elementsList)
        {
            // Elements whose formula contains a bracket, and raw-data elements with any formula,
            // are linked to the ConfigElements their formula names. The dependent string is tried
            // under the same rule only when that test fails, so an element with a qualifying
            // formula never has its dependent string linked.
            try
            {
                foreach (IBaseElement element in elementsList)
                {
                    if (element is IConfigurableElement)
                    {
                        IConfigurableElement configElement = element as IConfigurableElement;

                        if ((!string.IsNullOrEmpty(configElement.FormulaStr) && configElement.FormulaStr.Contains("["))
                            || (!string.IsNullOrEmpty(configElement.FormulaStr) && configElement is RawDataConfigElement))
                        {
                            string formulaStr = configElement.FormulaStr;
                            // As with array lengths, expressions using :: are skipped here, and
                            // matching uses the lower-cased names from
                            // ExtractDynamicArrLenFactorStrs.
                            if (!formulaStr.Contains("::"))
                            {
                                string[] lenFactorsStr = ExtractDynamicArrLenFactorStrs(formulaStr);
                                int linkCounts = 0;
                                foreach (var elementPresent in elementsList)
                                {
                                    if (elementPresent is ConfigElements.ConfigElement
                                        && lenFactorsStr.Contains(((ConfigElement) elementPresent).Name.ToLower()))
                                    {
                                        // Each match is registered in both directions: the formula
                                        // element records what it depends on, and the referenced
                                        // element records which element depends on it.
                                        linkCounts++;                                        
                                        (configElement as IConfigElement).AddLinkedByElementForFormulaOrDependent(
                                            (IConfigElement) elementPresent);
                                        ((ConfigElement) elementPresent).AddLinkedToElementForFormulaOrDependent(
                                            (IConfigElement) configElement);
                                        if (linkCounts == lenFactorsStr.Length)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else if ((!string.IsNullOrEmpty(configElement.DependentStr) && configElement.DependentStr.Contains("["))
                                 || (!string.IsNullOrEmpty(configElement.DependentStr) && configElement is RawDataConfigElement))
                        {
                            string dependStr = configElement.DependentStr;
                            if (!dependStr.Contains("::"))
                            {
                                string[] lenFactorsStr = ExtractDynamicArrLenFactorStrs(dependStr);
                                int linkCounts = 0;
                                foreach (var elementPresent in elementsList)
                                {
                                    if (elementPresent is ConfigElements.ConfigElement
                                        && lenFactorsStr.Contains(((ConfigElement) elementPresent).Name.ToLower()))
                                    {
                                        linkCounts++;
                                        (configElement as IConfigElement).AddLinkedByElementForFormulaOrDependent(
                                            (IConfigElement)elementPresent);
                                        ((ConfigElement)elementPresent).AddLinkedToElementForFormulaOrDependent(
                                            (IConfigElement)configElement);
                                        if (linkCounts == lenFactorsStr.Length)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure during linking is logged and rethrown as a new exception whose
                // message carries the original message and stack trace.
                var msg = "Failed to link elements for a formula!" + Environment.NewLine + e.Message + Environment.NewLine + e.StackTrace;
                Logger.Instance.Log(LogMsgTypes.Error, @"UtilityLib\ParameterDefinition", msg);
                throw new Exception(msg);
            }
        }

        /// <summary>
        /// This function returns true if the list has a dynamic array
        /// </summary>
        public static bool HasDynamicArray(IList<IBaseElement> elementsList)
        {
            // The whole list is always scanned, and an empty list gives false.
            bool result = false;

            foreach (IBaseElement element in elementsList)
            {
                if (element is IDynamicArray)
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// This function extract all the dynamic array length variables as string list
        /// </summary>
        private static string[] ExtractDynamicArrLenFactorStrs(string formulaStr)
        {
            // Operators, parentheses, braces and brackets become spaces, and the text is split on
            // spaces. Purely numeric tokens are dropped, and the rest are lower-cased and
            // de-duplicated, so (a+2)*B[3] gives a and b. Colons are not separators, so a
            // qualified name such as outer::len stays one token, which
            // LinkDyanmicArrayWithOutsideValue relies on.
            string sepCodeExpr = @"\+|\-|\*|\^|\/|\(|\)|\{|\}|\[|\]";
            string tempStr = System.Text.RegularExpressions.Regex.Replace(formulaStr, sepCodeExpr, " ");
            string[] lenFactorsTempStr = tempStr.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> lenFactorsStr = new List<string>();
            foreach (var factor in lenFactorsTempStr)
            {
                if (!factor.All(Char.IsDigit))
                {
                    lenFactorsStr.Add(factor.ToLower());
                }
            }

            return lenFactorsStr.Distinct().ToArray();
        }

        /// <summary>
        /// Looks only at the struct's direct children. For each dynamic array whose length formula
        /// holds a :: qualified name, the last segment is looked up case-insensitively among the
        /// ConfigElements of the outer list. For outer::Count, the name Count is matched, linked
        /// both ways like an ordinary length factor and marked with ControlSubStructArr, and names
        /// with no match are skipped without error.
        /// </summary>
        private static void LinkDyanmicArrayWithOutsideValue(Struct structure, IList<IBaseElement> elementsList)
        {
            foreach (IBaseElement element in structure.ChildrenList)
            {
                if (element is ConfigElementArrayDynamic || element is StructArrayDynamic)
                {
                    IDynamicArray dynamicArrayElement = element as IDynamicArray;
                    string dynamicArrayformula = dynamicArrayElement.ArrayLenFormulaStr;
                    string delimiter = "::";
                    if (dynamicArrayformula.Contains(delimiter))
                    {
                        string[] lenFactorsStrs = ExtractDynamicArrLenFactorStrs(dynamicArrayformula);
                        foreach (var lenFactorsStr in lenFactorsStrs)
                        {
                            if (lenFactorsStr.Contains(delimiter))
                            {
                                string[] outSideVariableNames = lenFactorsStr.Split(new string[] { delimiter },
                                    StringSplitOptions.RemoveEmptyEntries);
                                string eleName = outSideVariableNames.Last();
                                var tempList = elementsList as List<IBaseElement>;
                                // Find returns the first match only, so if several elements share
                                // the name, only the first is linked.
                                var findEle = tempList.Find(x => x is ConfigElements.ConfigElement
                                                                 && ((ConfigElements.ConfigElement) x).Name.Equals(eleName, StringComparison.CurrentCultureIgnoreCase));
                                if (findEle != null)
                                {
                                    dynamicArrayElement.AddLinkedByElementDynamicArrSize((IConfigElement) findEle);
                                    ((ConfigElements.ConfigElement) findEle).AddLinkedToElementForDynamicArr(
                                        dynamicArrayElement);
                                    ((ConfigElements.ConfigElement) findEle).ControlSubStructArr = true;
                                    dynamicArrayformula = dynamicArrayformula.Replace(lenFactorsStr, eleName);
                                }
                            }
                        }                        
                    }
                }
            }
        }

        /// <summary>
        /// Compared against the lower-cased type attribute, so every entry is lower case. C-style
        /// names such as unsigned short and fixed-width names such as uint16_t both count as basic.
        /// </summary>
        private static List<String> BasicElementTypes = new List<String>
                                                            {
                                                                "long", "int64_t", "int", "int32_t", "short", "int16_t", "char",
                                                                "int8_t",
                                                                "unsigned long", "uint64_t", "unsigned int", "uint32_t",
                                                                "unsigned short", "uint16_t", "unsigned char", "uint8_t",
                                                                "rawdata", "bool_t",
                                                                "uint8", "uint16", "uint32", "uint64", "int8", "int16",
                                                                "int32", "int64", "boolean", "byte", "double"
                                                            };
    }
}
