/*
 * Holds the definition of one parameter as an ordered list of elements (single values, value
 * arrays, structures and structure arrays) whose order is the byte layout of the parameter's
 * payload. ParsePayload walks that list with one shared offset, turning payload bytes into element
 * values, and GeneratePayload and GetDefaultPayload rebuild bytes from values or defaults, padded
 * with zeros to a multiple of four. GetInterfaceObject builds a definition from an XML node and
 * can load default bytes into element defaults through SetDefaultData, while GenerateXml and
 * GetStructureDefinitions write it back out. CompareTo, CompareElementTypes and CopyFrom match a
 * definition against another one, and Clone deep-copies the elements and relinks them.
 * ParsePayload can also add or remove elements when the payload's embedded version differs from
 * the definition's.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.DefaultDataNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS.ConfigElements;

namespace obviro.mm.avt.UtilityLib.ParamDefinitionNS
{
    public class DSPParamDefinition : IParamDefinition, IParamDescription
    {
        /// <summary>
        /// Alignment unit in bytes: after each structure the parse offset is rounded up to a
        /// multiple of it, and generated payloads are zero-padded to a multiple of it, so 6 bytes
        /// of data become 8.
        /// </summary>
        private const int PADDING_LENGTH = 4; 

        #region Public Properties
        /// <summary>
        /// Nullable, but the XML reader starts from false, and GenerateXml writes the attribute
        /// only when it is true.
        /// </summary>
        public bool? Deprecated { get; set; }
        public UInt32 MaxSize { get; set; }

        /// <summary>
        /// Cache behind BasicDefaultData; null means it has not been built yet.
        /// </summary>
        private byte[] _defaultData = null;
        public byte[] BasicDefaultData
        {
            get
            {
                if (_defaultData == null)
                {
                    // The first read builds the default payload with no dependency.
                    // GetDefaultPayload first copies every element's default into its current
                    // value, so this read also overwrites values already set on the elements.
                    this.GetDefaultPayload(null, out _defaultData);
                }

                return _defaultData;
            }
            set
            {
                // Assigning null makes the next read rebuild the payload from the element
                // defaults.
                _defaultData = value;
            }
        }

        public TOOL_POLICY ToolPolicy { get; set; }
        /// <summary>
        /// Top-level elements in payload order; their order fixes the byte offsets. ParsePayload
        /// can trim this list or append placeholder bytes to it when a payload of another version
        /// is parsed.
        /// </summary>
        public IList<IBaseElement> ElementsList { get; set; }
         #endregion
        #region IParamDefinition data

        public UInt32 ParamId { get; set; }
        /// <summary>
        /// When set, ParsePayload reads the payload's own version from VersionByteStart and
        /// VersionByteLength and compares it with this value.
        /// </summary>
        public UInt32? Version { get; set; }
        public UInt32? VersionByteStart { get; set; }
        /// <summary>
        /// Number of bytes holding the version; it must be 8 or less, since the bytes are copied
        /// into a single UInt64.
        /// </summary>
        public UInt32? VersionByteLength { get; set; }
        public string ParamName { get; set; }
        public string ParamDescription { get; set; }
        public Boolean IsHidden { get; set; }
        /// <summary>
        /// Also forced to true when the XML tool policy is RTM or one of the READONLY policies,
        /// unless a later readOnly attribute sets it again.
        /// </summary>
        public Boolean IsReadOnly { get; set; }


        /// <summary>
        /// Set only by the constructor, from the rawData attribute when read from XML.
        /// </summary>
        private bool _isRawDataParam;

        public bool IsRawDataParam
        {
            get { return _isRawDataParam; }
        }

        /// <summary>
        /// Worked out once in the constructor from the element list it was given; assigning
        /// ElementsList later does not change it.
        /// </summary>
        private bool _hasDynamicData;
        public bool HasDynamicData
        {
            get { return this._hasDynamicData; }
        }
        #endregion

        /// <summary>
        /// Dependencies that select which default values apply; Clone deep-copies each entry.
        /// </summary>
        private IList<DefaultDataDependencies> _defaultDependencyList;

        public IList<DefaultDataDependencies> DefaultDependencyList
        {
            get { return _defaultDependencyList; }
        }
       
        /// <summary>
        /// Keeps the given lists by reference rather than copying them; the caller's element list
        /// becomes ElementsList.
        /// </summary>
        public DSPParamDefinition(UInt32 ParamId,
                                  string ParamName,
                                  string ParamDescription,
                                  UInt32? Version,
                                  UInt32 MaxSize,
                                  TOOL_POLICY ToolPolicy,
                                  IList<IBaseElement> ParamDefinition,
                                  UInt32? VersionByteStart,
                                  UInt32? VersionByteLength,
                                  bool isRawDataParam,
                                  IList<DefaultDataDependencies> defaultDependencyList,
                                  bool? deprecated,
                                  bool isHidden,
                                  bool isReadOnly)
        {
            this.ParamId = ParamId;
            this.ParamName = ParamName;
            this.ParamDescription = ParamDescription;
            this.Version = Version;
            this.MaxSize = MaxSize;
            this.ToolPolicy = ToolPolicy;
            this.ElementsList = ParamDefinition;
            
            this.VersionByteStart = VersionByteStart;
            this.VersionByteLength = VersionByteLength;
            this._isRawDataParam = isRawDataParam;
            this._defaultDependencyList = defaultDependencyList;

            this.IsHidden = isHidden;
            this.IsReadOnly = isReadOnly;
            this.Deprecated = deprecated;

            // Runs last, after ElementsList is assigned, because the check inspects that list.
            _hasDynamicData = BaseElementFactory.HasDynamicArray(this.ElementsList);
        }

        /// <summary>
        /// Builds a readable dump: one header line, then each top-level element with its position,
        /// expanded recursively by the PrintConfigElement overloads.
        /// </summary>
        public string PrintParamsDefinition()
        {
            StringBuilder persStr = new StringBuilder();
            // The ID is printed as eight hex digits; a null Version formats as nothing.
            persStr.AppendFormat("PID:0x{0:X8}\t PID Name:{1}\t PID Version{2}", this.ParamId, this.ParamName, this.Version);
            persStr.AppendLine();
            UInt32 idx = 0;
            foreach (var element in this.ElementsList)
            {
                persStr.Append(PrintConfigElement(idx, element));
                idx++;
            }
            return persStr.ToString();
        }

        /// <summary>
        /// Chooses the printer by runtime type, in this order: single value, structure, structure
        /// array, value array. Dynamic arrays of either kind are framed by asterisk lines, with
        /// their size-linking elements listed before the array line. Any other element type prints
        /// as its ToString text with the index.
        /// </summary>
        private string PrintConfigElement(UInt32 eleIdx, IBaseElement element)
        {
            StringBuilder persStr = new StringBuilder();
            if (element is IConfigElement)
            {
                persStr.AppendLine(PrintConfigElement(eleIdx, (IConfigElement)element));
            }
            else if (element is IStruct)
            {
                persStr.AppendLine(PrintConfigElement(eleIdx, (IStruct)element));
            }
            else if (element is IStructArray)
            {
                if (element is IDynamicArray)
                {
                    persStr.AppendLine("*********");
                    persStr.AppendLine(PrintConfigElement(eleIdx, (IDynamicArray)element));
                    persStr.AppendLine(PrintConfigElement(eleIdx, (IStructArray)element));
                    persStr.AppendLine("*********");
                }
                else
                {
                    persStr.AppendLine(PrintConfigElement(eleIdx, (IStructArray)element));
                }
            }
            else if (element is IConfigElementArray)
            {
                if (element is IDynamicArray)
                {
                    persStr.AppendLine("*********");
                    persStr.AppendLine(PrintConfigElement(eleIdx, (IDynamicArray)element));
                    persStr.AppendLine(PrintConfigElement(eleIdx, (IConfigElementArray)element));
                    persStr.AppendLine("*********");
                }
                else
                {
                    persStr.AppendLine(PrintConfigElement(eleIdx, (IConfigElementArray)element));
                }

            }
            else
            {
                persStr.AppendFormat("Unknown element type at index: {0}\t {1}", eleIdx, element.ToString());
            }
            return persStr.ToString();
        }

        /// <summary>
        /// Lists the elements that set this dynamic array's size, numbered from 0 with their own
        /// counter.
        /// </summary>
        private string PrintConfigElement(UInt32 eleIdx, IDynamicArray dynamicArray)
        {
            StringBuilder persStr = new StringBuilder();
            persStr.Append("Dynamic Array: Linked by elements: ");
            UInt32 journalCtr = 0;
            // Each linked element is taken as an IConfigElement and printed as index and name.
            foreach (IConfigElement element in dynamicArray.LinkedByElementsDynamicArrSize)
            {
                persStr.Append(PrintConfigElement(journalCtr, element));
                journalCtr++;
            }
            return persStr.ToString();

        }

        /// <summary>
        /// Prints the array's name and length, then the key structure definition under index 0, so
        /// the structure layout appears once rather than once per entry.
        /// </summary>
        private string PrintConfigElement(UInt32 eleIdx, IStructArray iStructArray)
        {
            StringBuilder persStr = new StringBuilder();
            persStr.AppendFormat("{0}\t {1}\t Length:{2}", eleIdx, iStructArray.Name, iStructArray.ArrayLength);
            persStr.AppendLine();
            persStr.AppendFormat(PrintConfigElement(0, iStructArray.KeyStructureDefinition));
            return persStr.ToString();
        }


        /// <summary>
        /// Prints the structure's name and type, then each child through the type dispatcher; child
        /// indexes restart at 0 at each nesting level.
        /// </summary>
        private string PrintConfigElement(UInt32 eleIdx, IStruct iStruct)
        {
            StringBuilder persStr = new StringBuilder();
            persStr.AppendFormat("{0}\t {1}\t type:{2}", eleIdx, iStruct.Name, iStruct.StructureType);
            persStr.AppendLine();
            UInt32 childrenCtr = 0;
            foreach (var element in iStruct.ChildrenList)
            {
                persStr.Append(PrintConfigElement(childrenCtr, element));
                childrenCtr++;
            }
            return persStr.ToString();
        }

        /// <summary>
        /// One line with index, name and array length, no trailing newline; callers add the line
        /// break.
        /// </summary>
        private string PrintConfigElement(UInt32 eleIdx, IConfigElementArray iConfigElementArray)
        {
            string persStr = String.Format("{0}\t {1}\t Length: {2}",
                eleIdx, iConfigElementArray.Name, iConfigElementArray.ArrayLength);
            return persStr;
        }
        
        /// <summary>
        /// One line with index and name, with no trailing newline.
        /// </summary>
        public string PrintConfigElement(UInt32 elementIdx, IConfigElement iConfigElement)
        {
            string persStr = String.Format("{0}\t {1}",
                elementIdx, iConfigElement.Name);
            return persStr;
        }
        
        /// <summary>
        /// Returns the first difference found, checked in a fixed order: ID, version, name,
        /// description, tool policy, element count, each element, then hidden, read-only and
        /// deprecated. Nullable fields compare as equal only when both are null or both hold the
        /// same value.
        /// </summary>
        public DIFF_CODE CompareTo(IParamDefinition other)
        {
            DIFF_CODE diffCode = DIFF_CODE.SAME;
            if (ParamId != other.ParamId)
            {
                return DIFF_CODE.PARAM_ID;
            }
            if (Version != other.Version)
            {
                return DIFF_CODE.PARAM_VERSION;
            }
            if (ParamName != other.ParamName)
            {
                return DIFF_CODE.PARAM_NAME;
            }
            if (ParamDescription != other.ParamDescription)
            {
                return DIFF_CODE.PARAM_DESCRIPTION;
            }
            if (ToolPolicy != other.ToolPolicy)
            {
                return DIFF_CODE.PARAM_TOOLPOLICY;
            }
            // Unequal versions have already returned, so this count check always runs, and the
            // indexed loop below never reads past the end of the other list.
            if (Version == other.Version)
            {
                if (this.ElementsList.Count != other.ElementsList.Count)
                {
                    return DIFF_CODE.PARAM_ELEMENT_LIST_COUNT;
                }
            }
            for (int i = 0; i < this.ElementsList.Count; i++)
            {
                IBaseElement thisElement = this.ElementsList[i];
                IBaseElement otherElement = other.ElementsList[i];
                // Each element compares itself with the element at the same position; the first
                // code other than SAME is returned.
                diffCode = thisElement.CompareTo(otherElement);
                if (DIFF_CODE.SAME != diffCode)
                {
                    // logging different elements to debug Post Process PID difference between two sessions 
                    XElement thisElementNode, otherElementNode; 
                    // Both elements are written as XML into an Information log entry under
                    // "ModuleComparison" before returning; the result of GenerateXml is not
                    // checked here.
                    thisElement.GenerateXml(out thisElementNode);
                    otherElement.GenerateXml(out otherElementNode);
                    string log = string.Format("Session Definition: {0} \r\n Reference Definition: {1}", thisElementNode.ToString(), otherElementNode.ToString());
                    Logger.Instance.Log(LogMsgTypes.Information, "ModuleComparison", log);
                    return diffCode;
                }
            }
            
            if (IsHidden != other.IsHidden)
                return DIFF_CODE.PARAM_ISHIDDEN;

            if (IsReadOnly != other.IsReadOnly)
                return DIFF_CODE.PARAM_ISREADONLY;

            if (Deprecated != other.Deprecated)
            {
                return DIFF_CODE.PARAM_DEPRECATED;
            }

            return DIFF_CODE.SAME;
        }

        /// <summary>
        /// Compares only the element types, position by position, and leaves names, descriptions
        /// and flags aside. Two null versions count as equal and are compared; one null and one set
        /// version gives PARAM_VERSION.
        /// </summary>
        public DIFF_CODE CompareElementTypes(IParamDefinition other)
        {
            DIFF_CODE diffCode = DIFF_CODE.SAME;

            if ((this.Version == null && other.Version != null) ||
                (this.Version != null && other.Version == null))
            {
                return DIFF_CODE.PARAM_VERSION;
            }

            // Two set but different versions are treated as not comparable and report SAME, so
            // version 1 against version 2 passes without looking at any element.
            if (this.Version != other.Version)
            {
                return DIFF_CODE.SAME;
            }

            // At this point versions are equal, so the count check always applies.
            if (this.Version == other.Version)
            {
                if (this.ElementsList.Count != other.ElementsList.Count)
                {
                    return DIFF_CODE.PARAM_ELEMENT_LIST_COUNT;
                }
            }
            for (int i = 0; i < this.ElementsList.Count; i++)
            {
                IBaseElement thisElement = this.ElementsList[i];
                IBaseElement otherElement = other.ElementsList[i];
                diffCode = thisElement.CompareElementType(otherElement);
                if (DIFF_CODE.SAME != diffCode)
                {
                    // logging different elements to debug Post Process PID difference between two sessions 
                    XElement thisElementNode, otherElementNode;
                    thisElement.GenerateXml(out thisElementNode);
                    otherElement.GenerateXml(out otherElementNode);
                    string log = string.Format("Session Definition: {0} \r\n Reference Definition: {1}", thisElementNode.ToString(), otherElementNode.ToString());
                    Logger.Instance.Log(LogMsgTypes.Information, "ModuleComparison", log);
                    
                    return diffCode;
                }
            }

            return DIFF_CODE.SAME;
        }

        /// <summary>
        /// Copies the other definition's metadata and element values into this one, keeping its own
        /// Version. Name, description, tool policy, hidden, read-only and deprecated are copied
        /// first and unconditionally, so they are taken over even when the method then returns an
        /// error code.
        /// </summary>
        public DIFF_CODE CopyFrom(IParamDefinition other)
        {
            if (this.ParamName != other.ParamName)
                this.ParamName = other.ParamName;

            if (this.ParamDescription != other.ParamDescription)
                this.ParamDescription = other.ParamDescription;

            this.ToolPolicy = other.ToolPolicy;

            this.IsHidden = other.IsHidden;
            this.IsReadOnly = other.IsReadOnly;

            this.Deprecated = other.Deprecated;

            // Same version with different element counts stops before any element is copied.
            if (Version == other.Version)
            {
                if (this.ElementsList.Count != other.ElementsList.Count)
                {
                    return DIFF_CODE.PARAM_ELEMENT_LIST_COUNT;
                }
            }
            // With different versions the lists may differ in length, so only the shorter length
            // is copied: five local elements against three in the other copy the first three.
            for (int i = 0, maxCount = ((this.ElementsList.Count < other.ElementsList.Count) ? this.ElementsList.Count : other.ElementsList.Count); i < maxCount; i++)
            {
                IBaseElement otherElement = other.ElementsList[i];
                IBaseElement thisElement = this.ElementsList[i];
                // Each element copies from its counterpart; the first element that does not return
                // SAME stops the copy and its code is returned.
                DIFF_CODE diffCode = thisElement.CopyFrom(otherElement);
                if (DIFF_CODE.SAME != diffCode)
                {
                    return diffCode;
                }
            }

            // With different versions the elements are still copied, but PARAM_VERSION is returned
            // and Version itself is left as it was.
            if (Version != other.Version)
            {
                return DIFF_CODE.PARAM_VERSION;
            }

            return DIFF_CODE.SAME;
        }

        /// <param name="errorMsg">will contain the detailed errorMsg, if the parsing of payload fails. Empty string otherwise</param>
        public bool ParsePayload(byte[] payload, out string errorMsg)
        {
            // Parses the payload element by element, moving currentOffset forward through the
            // helpers, then checks the embedded version and that the bytes were used up. It
            // returns true with an empty message when the payload fits, false when it does not,
            // and true with a non-empty message when a version mismatch made it trim or extend
            // ElementsList to fit the payload.
            int currentOffset = 0;
            // Remembers the last top-level element that parsed completely, so the code after the
            // loop knows where parsing stopped.
            IBaseElement lastParsedBaseElement = null;
            string lastParsedElementName = String.Empty;
            try
            {
                foreach (var baseElement in this.ElementsList)
                {
                    // Once the offset reaches the payload end, the remaining elements are left
                    // unparsed; an empty payload stops before the first element, leaving
                    // lastParsedBaseElement null.
                    if (currentOffset >= payload.Length)
                    {
                        break;
                    }
                    if (baseElement is IConfigElement)
                    {
                        // The cast through object is plain reference conversion; each branch hands
                        // the element to the matching helper with isParsingDefaultValue false, so
                        // bytes become current values.
                        IConfigElement configElement = (IConfigElement)(object)baseElement;
                        lastParsedElementName = configElement.Name;
                        if (!ParsePayloadForConfigElement(configElement, payload, false, ref currentOffset))
                        {
                            errorMsg = "Error while Parsing the ConfigElement = " + configElement.Name;
                            return false;
                        }
                        lastParsedBaseElement = baseElement;
                    }
                    else if (baseElement is IConfigElementArray)
                    {
                        IConfigElementArray configElementArray = (IConfigElementArray)(object)baseElement;
                        lastParsedElementName = configElementArray.Name;
                        if (!ParsePayloadForConfigElementArray(configElementArray, payload, false, ref currentOffset))
                        {
                            errorMsg = "Error while Parsing the ConfigElementArray = " + configElementArray.Name;
                            return false;
                        }
                        lastParsedBaseElement = baseElement;
                    }
                    else if (baseElement is IStruct)
                    {
                        IStruct structure = (IStruct)(object)baseElement;
                        lastParsedElementName = structure.Name;
                        if (!ParsePayloadForStructure(structure, payload, false, ref currentOffset))
                        {
                            errorMsg = "Error while Parsing the Structure = " + structure.Name;
                            return false;
                        }
                        lastParsedBaseElement = baseElement;
                    }
                    else if (baseElement is IStructArray)
                    {
                        IStructArray structArr = (IStructArray)(object)baseElement;
                        lastParsedElementName = structArr.Name;
                        if (!ParsePayloadForStructureArray(structArr, payload, false, ref currentOffset))
                        {
                            errorMsg = "Error while Parsing the Structure Array = " + structArr.Name;
                            return false;
                        }
                        lastParsedBaseElement = baseElement;
                    }
                    else
                    {
                        errorMsg = "Unknown BaseElement present in Interface with Id = " + ConverterUtils.ConvertIDUInt32ToStr(this.ParamId);
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from a helper, such as a raw data block sized by its formula running
                // past the payload end, end up here together with the stack trace.
                errorMsg = "Failed to parse payload for PID: " + ParamName + ". The reason could be payload size does not match its definition." + "\r\n" + ex.Message + "\r\n" + ex.StackTrace;
                return false;
            }

            bool versionMismatch = false;
            if (this.Version != null)
            {
              UInt64[] val = new UInt64[1];

              // Copies VersionByteLength bytes from VersionByteStart into the low bytes of a
              // UInt64. Bytes 02 00 at start 0 with length 2 read as 2 on a little-endian host.
              // Length must be at most 8 to fit in val.
              Buffer.BlockCopy(payload, (int)VersionByteStart.Value, val, 0, (int)VersionByteLength.Value);
              // Only the low VersionByteLength bytes are filled; the rest stay zero from the new
              // array.
              UInt64 actualVersion = val[0];

              // The nullable UInt32 is lifted and compared with the 64-bit value read from the
              // payload.
              if (Version != actualVersion)
                versionMismatch = true;
            }
            
            if (!versionMismatch)
            {
                // The payload is accepted only if the offset lands exactly at its end, or within
                // the padding allowed below. Elements left when the payload ran out must take no
                // bytes, as an empty dynamic array does.
                if (currentOffset == payload.Length
                    && ElementsList.Skip(ElementsList.IndexOf(lastParsedBaseElement) + 1).All(element => { byte[] elementPayload; return element.GeneratePayload(out elementPayload) && elementPayload.Length == 0; }))
                {
                    // Everything is fine.
                    errorMsg = string.Empty;
                    return true;
                }
                else if (currentOffset >= payload.Length)
                {
                    errorMsg = "Payload is not long enough to be parsed by all the Elements in the Interface with Id = " + ConverterUtils.ConvertIDUInt32ToStr(this.ParamId);
                }
                else
                {
                    // payloads that are a multiple of 4 bytes may carry fewer than 4 trailing bytes of padding
                    if ((payload.Length % 4 == 0) && (payload.Length - currentOffset < 4))
                    {
                        errorMsg = string.Empty;
                        return true;
                    }

                    errorMsg = "Payload has " + (payload.Length - currentOffset).ToString() + " extra bytes which are not parsed by any Element in the Interface with Id = " + ConverterUtils.ConvertIDUInt32ToStr(this.ParamId);
                }
                return false;
            }

            // From here the versions differ. The payload is taken as valid for its own version,
            // and the definition is reshaped to match it.
            if (currentOffset >= payload.Length)
            {
                // If the last element was reached, or the list is empty and nothing parsed (both
                // sides null), only the version difference is reported.
                if (ElementsList.LastOrDefault() == lastParsedBaseElement)
                {
                    errorMsg = "Payload for Interface with Id = " + ConverterUtils.ConvertIDUInt32ToStr(this.ParamId) + " has different Version than expected version = " + this.Version.ToString();
                }
                else
                {
                    errorMsg = "Payload for Interface with Id = " + ConverterUtils.ConvertIDUInt32ToStr(this.ParamId) + " has been parsed till the Element = " + lastParsedElementName;
                    // This index is that of the last parsed element; entries after it are removed
                    // from the end backwards, so the indexes still to be removed stay valid. With
                    // five elements and the third parsed last, indexes 4 and 3 are removed. If
                    // nothing parsed, the index is -1 and every element is removed.
                    int firstElementNotParsed = ElementsList.IndexOf(lastParsedBaseElement);
                    for (int i = ElementsList.Count - 1; i > firstElementNotParsed; i--)
                    {
                        ElementsList.RemoveAt(i);
                    }
                }
            }
            else
            {
                // Each leftover byte gets its own single-byte placeholder element, named
                // ExtraByte[0], ExtraByte[1] and so on, so that three unparsed bytes add three
                // elements.
                for (int i = 0; i < (payload.Length - currentOffset); i++)
                {
                    ElementsList.Add(UInt8ConfigElement.GetDefaultConfigElement("ExtraByte[" + i + "]"));
                }

                errorMsg = "Payload for Interface with Id = " + ConverterUtils.ConvertIDUInt32ToStr(this.ParamId) + " has " + (payload.Length - currentOffset).ToString() + " Bytes in the payload";
            }

            // The version-mismatch path always reports success; callers tell it apart from a clean
            // parse by the non-empty errorMsg.
            return true;
        }

        /// <summary>
        /// Reads one value at currentOffset and advances the offset by its size. With
        /// isParsingDefaultValue the raw bytes go to the element's defaults with a null dependency;
        /// otherwise they are turned into text and set as the current value. A value the element
        /// refuses is only logged, and parsing goes on, for every type except DOUBLE. Unknown
        /// element types return false.
        /// </summary>
        public static bool ParsePayloadForConfigElement(IConfigElement configElement, byte[] payload, bool isParsingDefaultValue, ref int currentOffset)
        {
            string valueStr = string.Empty;
            DefaultDataDependencies dependency = null;
            if ((configElement.ElementType == ELEMENT_TYPE.INT8) || (configElement.ElementType == ELEMENT_TYPE.UINT8))
            {
                byte[] configElementValueInBytes = new byte[1];
                // Too few bytes left returns false before the offset moves, so the caller's offset
                // still points at the start of this value.
                if ((currentOffset + configElementValueInBytes.Length) > payload.Length)
                {
                    return false;
                }
                Buffer.BlockCopy(payload, currentOffset, configElementValueInBytes, 0, configElementValueInBytes.Length);
                currentOffset += configElementValueInBytes.Length;
                if (isParsingDefaultValue)
                {
                    configElement.SetDefaultValue(dependency, configElementValueInBytes);
                }
                else
                {
                    // A single byte needs no reordering, so it is turned into hex text as is, with
                    // a 0x prefix.
                    valueStr = "0x" + ConverterUtils.ConvertBytesToHexString(configElementValueInBytes);
                    if (!String.IsNullOrEmpty(valueStr))
                    {
                        if (!configElement.SetValue(valueStr))
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, "ParamDefinition", "Invalid Value = " + valueStr + " has been set for ConfigElement = " + configElement.Name);
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else if ((configElement.ElementType == ELEMENT_TYPE.INT16) || (configElement.ElementType == ELEMENT_TYPE.UINT16))
            {
                byte[] configElementValueInBytes = new byte[2];
                if ((currentOffset + configElementValueInBytes.Length) > payload.Length)
                {
                    return false;
                }
                Buffer.BlockCopy(payload, currentOffset, configElementValueInBytes, 0, configElementValueInBytes.Length);
                currentOffset += configElementValueInBytes.Length;
                if (isParsingDefaultValue)
                {
                    configElement.SetDefaultValue(dependency, configElementValueInBytes);
                }
                else
                {
                    // Multi-byte integers are stored little-endian in the payload and reversed
                    // before being turned into hex text, so bytes 34 12 are converted as 12 34,
                    // most significant byte first.
                    valueStr = "0x" + ConverterUtils.ConvertBytesToHexString(configElementValueInBytes.Reverse().ToArray());
                    if (!String.IsNullOrEmpty(valueStr))
                    {
                        if (!configElement.SetValue(valueStr))
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, "ParamDefinition", "Invalid Value = " + valueStr + " has been set for ConfigElement = " + configElement.Name);
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else if ((configElement.ElementType == ELEMENT_TYPE.INT32) || (configElement.ElementType == ELEMENT_TYPE.UINT32))
            {
                byte[] configElementValueInBytes = new byte[4];
                if ((currentOffset + configElementValueInBytes.Length) > payload.Length)
                {
                    return false;
                }
                Buffer.BlockCopy(payload, currentOffset, configElementValueInBytes, 0, configElementValueInBytes.Length);
                currentOffset += configElementValueInBytes.Length;
                if (isParsingDefaultValue)
                {
                    configElement.SetDefaultValue(dependency, configElementValueInBytes);
                }
                else
                {
                    // Same little-endian reversal as the 16-bit case, over four bytes.
                    valueStr = "0x" + ConverterUtils.ConvertBytesToHexString(configElementValueInBytes.Reverse().ToArray());
                    if (!String.IsNullOrEmpty(valueStr))
                    {
                        if (!configElement.SetValue(valueStr))
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, "ParamDefinition", "Invalid Value = " + valueStr + " has been set for ConfigElement = " + configElement.Name);
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else if ((configElement.ElementType == ELEMENT_TYPE.INT64) || (configElement.ElementType == ELEMENT_TYPE.UINT64))
            {
                byte[] configElementValueInBytes = new byte[8];
                if ((currentOffset + configElementValueInBytes.Length) > payload.Length)
                {
                    return false;
                }
                Buffer.BlockCopy(payload, currentOffset, configElementValueInBytes, 0, configElementValueInBytes.Length);
                currentOffset += configElementValueInBytes.Length;
                if (isParsingDefaultValue)
                {
                    configElement.SetDefaultValue(dependency, configElementValueInBytes);
                }
                else
                {
                    // Same little-endian reversal as the 16-bit case, over eight bytes.
                    valueStr = "0x" + ConverterUtils.ConvertBytesToHexString(configElementValueInBytes.Reverse().ToArray());
                    if (!String.IsNullOrEmpty(valueStr))
                    {
                        if (!configElement.SetValue(valueStr))
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, "ParamDefinition", "Invalid Value = " + valueStr + " has been set for ConfigElement = " + configElement.Name);
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else if (configElement.ElementType == ELEMENT_TYPE.RAW_DATA)
            {
                byte[] configElementValueInBytes = null;
                if (!String.IsNullOrEmpty(configElement.FormulaStr))
                {
                    // With a formula, the byte count is the formula's value, cut to int, times the
                    // element's ByteSize; a formula result of 3 with ByteSize 2 takes 6 bytes. The
                    // element must be a RawDataConfigElement for ByteSize to be read.
                    int byteSize = (int)configElement.GetForumlaConvertedValue();

                    RawDataConfigElement rdcElement = configElement as RawDataConfigElement;
                    byteSize *= rdcElement.ByteSize;
                    configElementValueInBytes = new byte[byteSize];
                }
                else
                {
                    // Without a formula the element takes every byte left, so nothing remains for
                    // the elements after it and ParsePayload's loop stops after it.
                    configElementValueInBytes = new byte[payload.Length - currentOffset];
                }

                // There is no length check for raw data; a block that runs past the payload end
                // makes BlockCopy throw, and the calling method's catch turns that into a failed
                // parse.
                Buffer.BlockCopy(payload, currentOffset, configElementValueInBytes, 0, configElementValueInBytes.Length);
                currentOffset += configElementValueInBytes.Length;
                if (isParsingDefaultValue)
                {
                    configElement.SetDefaultValue(dependency, configElementValueInBytes);
                }
                else
                {
                    // Raw bytes keep their payload order and get no 0x prefix.
                    valueStr = ConverterUtils.ConvertBytesToHexString(configElementValueInBytes);
                    if (valueStr != null)
                    {
                        if (!configElement.SetValue(valueStr))
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, "ParamDefinition", "Invalid Value = " + valueStr + " has been set for ConfigElement = " + configElement.Name);
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else if (configElement.ElementType == ELEMENT_TYPE.DOUBLE)
            {
                byte[] configElementValueInBytes = new byte[8];
                if ((currentOffset + configElementValueInBytes.Length) > payload.Length)
                {
                    return false;
                }
                Buffer.BlockCopy(payload, currentOffset, configElementValueInBytes, 0, configElementValueInBytes.Length);
                currentOffset += configElementValueInBytes.Length;
                if (isParsingDefaultValue)
                {
                    configElement.SetDefaultValue(dependency, configElementValueInBytes);
                }
                else
                {
                    // The double is decoded with BitConverter, which uses the host's byte order,
                    // with no reversal.
                    double value = BitConverter.ToDouble(configElementValueInBytes, 0);
                    if (!configElement.SetValue(value))
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, "ParamDefinition", "Invalid Value = " + valueStr + " has been set for ConfigElement = " + configElement.Name);
                        // Unlike the integer types, a refused double value fails the whole parse.
                        return false;
                    }
                }
            }

            else
            {
                return false;
            }
            return true; 
        }

        /// <summary>
        /// Parses each entry of the array in turn, sharing the offset. Every entry must have the
        /// array's declared element type, or parsing stops with false. No padding follows an array,
        /// unlike a structure.
        /// </summary>
        private static bool ParsePayloadForConfigElementArray(IConfigElementArray configElementArray, byte[] payload, bool isParsingDefaultValue, ref int currentOffset)
        {
            foreach (var ce in configElementArray.ConfigElementsList)
            {
                if (ce.ElementType == configElementArray.ElementType)
                {
                    if (!ParsePayloadForConfigElement(ce, payload, isParsingDefaultValue, ref currentOffset))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Parses all children of a structure recursively, in the same order and with the same
        /// shared offset, then aligns the offset. A child of a type the dispatcher does not know
        /// fails the structure.
        /// </summary>
        bool ParsePayloadForStructure(IStruct structure, byte[] payload, bool isParsingDefaultValue, ref int currentOffset)
        {
            foreach (var structureElement in structure.ChildrenList)
            {
                if (structureElement is IConfigElement)
                {
                    IConfigElement configElement = (IConfigElement)(object)structureElement;
                    if (!ParsePayloadForConfigElement(configElement, payload, isParsingDefaultValue, ref currentOffset))
                    {
                        return false;
                    }
                }
                else if (structureElement is IConfigElementArray)
                {
                    IConfigElementArray configElementArray = (IConfigElementArray)(object)structureElement;
                    if (!ParsePayloadForConfigElementArray(configElementArray, payload, isParsingDefaultValue, ref currentOffset))
                    {
                        return false;
                    }
                }
                else if (structureElement is IStruct)
                {
                    IStruct childStructure = (IStruct)(object)structureElement;
                    if (!ParsePayloadForStructure(childStructure, payload, isParsingDefaultValue, ref currentOffset))
                    {
                        return false;
                    }
                }
                else if (structureElement is IStructArray)
                {
                    IStructArray structArray = (IStructArray)(object)structureElement;
                    if (!ParsePayloadForStructureArray(structArray, payload, isParsingDefaultValue, ref currentOffset))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            // Padding is added only after the whole structure and is measured from the payload
            // start: a structure at offset 0 holding a UINT8 and a UINT16 ends at 3 and moves the
            // offset to 4.
            if (currentOffset % PADDING_LENGTH != 0)
            {
                currentOffset += (PADDING_LENGTH - currentOffset % PADDING_LENGTH);
            }
            return true;

        }

        /// <summary>
        /// Each structure of the array is parsed and padded on its own, so two 3-byte structures
        /// starting at offset 0 take 8 bytes.
        /// </summary>
        bool ParsePayloadForStructureArray(IStructArray structArray, byte[] payload, bool isParsingDefaultValue, ref int currentOffset)
        {
            foreach (var structure in structArray.StructsList)
            {
                if (!ParsePayloadForStructure(structure, payload, isParsingDefaultValue, ref currentOffset))
                {
                    return false;
                }
            }
            return true;
        }

        /// <returns> true, if the payload is valid, and the payload property of all the children is not null</returns>
        public bool GeneratePayload(out byte[] payload)
        {
            bool validity = true;
            List<byte> payloadList = new List<byte>();
            foreach (IBaseElement baseElement in ElementsList)
            {
                // An invalid value is logged and clears the result, but its bytes are still
                // included below.
                if (!baseElement.IsValidValue())
                {
                    Logger.Instance.Log(LogMsgTypes.Error, "ParamDefinition", "Invalid Payload Exists for BaseElement = " + baseElement.ToString() + " for Param with Id = " + ConverterUtils.ConvertIDUInt32ToStr(this.ParamId));
                    validity = false;
                }

                byte[] baseElementPayload;
                // A failed or null element payload clears the result and adds no bytes, so the
                // later elements shift and the payload comes out shorter than the definition.
                if (!baseElement.GeneratePayload(out baseElementPayload))
                {
                    validity = false;
                    continue;
                }
                else if (baseElementPayload != null)
                {
                    payloadList.AddRange(baseElementPayload);
                }
                else
                {
                    validity = false;
                    continue;
                }
            }
            int numExtraBytes = payloadList.Count % PADDING_LENGTH;
            if (numExtraBytes != 0)
            {
                payloadList.AddRange(new byte[(PADDING_LENGTH - numExtraBytes)]);
            }
            payload = payloadList.ToArray();

            return validity;
        }

        /// <summary>
        /// Overwrites each element's current value with its default for the given dependency, then
        /// concatenates each element's default payload and pads to a multiple of four. The result
        /// of applying the defaults is not checked.
        /// </summary>
        public bool GetDefaultPayload(DefaultDataDependencies deftDependency, out byte[] payload)
        {
            ApplyDefaultDataToValues(deftDependency);

            bool validity = true;
            List<byte> payloadList = new List<byte>();
            foreach (IBaseElement baseElement in ElementsList)
            {
                byte[] baseElementPayload;
                // Validity is combined with &=, so every element is still processed after one
                // fails, and a failing element's bytes are still appended.
                validity &= baseElement.GenerateDefaultPayload(deftDependency, out baseElementPayload);
                payloadList.AddRange(baseElementPayload);
            }
            // payload is padded to a multiple of 4 bytes
            int numExtraBytes = payloadList.Count % PADDING_LENGTH;
            if (numExtraBytes != 0)
            {
                payloadList.AddRange(new byte[(PADDING_LENGTH - numExtraBytes)]);
            }
            payload = payloadList.ToArray();
            return validity;
        }

        /// <summary>
        /// Same as the three-argument overload with no shared structure definitions.
        /// </summary>
        public static bool GetInterfaceObject(XElement paramNode, out IParamDefinition newParam)
        {
            return GetInterfaceObject(paramNode, null, out newParam);
        }

        /// <summary>
        /// Builds a definition from an XML node: attributes first, in document order, then each
        /// child node becomes an element. Missing attributes keep the defaults set below, for
        /// example tool policy CALIBRATION_AND_RTC and deprecated false. Any exception while
        /// linking or constructing gives a null definition and false.
        /// </summary>
        public static bool GetInterfaceObject(XElement paramNode, List<XElement> structListNode, out IParamDefinition newParam)
        {
            bool returnStatus = true;
            UInt32 Param_id = 0;
            string name = null;
            string descr = string.Empty;
            UInt32? version = null;
            UInt32 maxSize = 0;
            TOOL_POLICY toolpolicy = TOOL_POLICY.CALIBRATION_AND_RTC;
            byte[] defaultData = null;
            UInt32? versionByteStart = null;
            UInt32? versionByteLength = null;

            bool isRawDataParam = false;
            bool? deprecated = false;
            bool isHidden = false;
            bool isReadOnly = false;

            List<DefaultDataDependencies> defaultDeps = new List<DefaultDataDependencies>();
            foreach (XAttribute attribute in paramNode.Attributes())
            {
                // Unknown attribute names are logged as errors and skipped; they do not fail the
                // read.
                switch (attribute.Name.LocalName)
                {
                    case "I_id":
                        Param_id = ConverterUtils.ConvertIDStrToUInt32(paramNode.Attribute("I_id").Value);
                        break;
                    case "name":
                        name = paramNode.Attribute("name").Value;
                        break;
                    case "description":
                        descr = attribute.Value;
                        break;
                    case "version":
                        version = ConverterUtils.ConvertIDStrToUInt32(paramNode.Attribute("version").Value);
                        break;
                    case "maxSize":
                        maxSize = ConverterUtils.ConvertIDStrToUInt32(paramNode.Attribute("maxSize").Value);
                        break;

                    // Default bytes are only decoded here; they are applied after the definition
                    // exists, because applying them needs the element list.
                    case "hexStr":
                        {
                            string hexData = paramNode.Attribute("hexStr").Value;
                            defaultData = ConverterUtils.ConvertHexStringToBytes(hexData);
                        }
                        break;
                    case "versionBytesStart":
                        versionByteStart = ConverterUtils.ConvertIDStrToUInt32(paramNode.Attribute("versionBytesStart").Value);
                        break;
                    case "versionBytesLength":
                        versionByteLength = ConverterUtils.ConvertIDStrToUInt32(paramNode.Attribute("versionBytesLength").Value);
                        break;
                    case "rawData":
                        {
                            string rawDataValue = paramNode.Attribute("rawData").Value;
                            // rawData matches "true" ignoring case.
                            if (rawDataValue.Equals("true", StringComparison.OrdinalIgnoreCase))
                            {
                                isRawDataParam = true;
                            }
                            break;
                        }
                    case "toolpolicy":
                        {
                            // Unrecognised policy strings leave the default policy. RTM and the
                            // two READONLY policies also set isReadOnly; because attributes are
                            // handled in document order, toolpolicy="RTM" followed by
                            // readOnly="false" ends up not read-only, while the reverse order ends
                            // up read-only.
                            string toolpolicyStr = paramNode.Attribute("toolpolicy").Value;
                            if (toolpolicyStr.Equals("CALIBRATION_AND_RTC"))
                            {
                                toolpolicy = TOOL_POLICY.CALIBRATION_AND_RTC;
                            }
                            else if (toolpolicyStr.Equals("CALIBRATION"))
                            {
                                toolpolicy = TOOL_POLICY.CALIBRATION;
                            }
                            else if (toolpolicyStr.Equals("RTC"))
                            {
                                toolpolicy = TOOL_POLICY.RTC;
                            }
                            else if (toolpolicyStr.Equals("RTM"))
                            {
                                toolpolicy = TOOL_POLICY.RTM;
                                isReadOnly = true;
                            }
                            else if (toolpolicyStr.Equals("CALIBRATION_AND_RTC_READONLY"))
                            {
                                toolpolicy = TOOL_POLICY.CALIBRATION_AND_RTC_READONLY;
                                isReadOnly = true;
                            }
                            else if (toolpolicyStr.Equals("RTC_READONLY"))
                            {
                                toolpolicy = TOOL_POLICY.RTC_READONLY;
                                isReadOnly = true;
                            }
                        }
                        break;
                    case "DEFAULT_DEPENDENCIES":
                        {
                            // Builds one dependency from every child node of the parameter node,
                            // the same nodes that are read as elements further down.
                            foreach (XElement node in paramNode.Elements())
                            {
                                defaultDeps.Add(new DefaultDataDependencies(node));
                            }
                        }
                        break;
                    case "deprecated":
                            // A case-sensitive substring test: "true" and "nottrue" both give
                            // true, "True" gives false. The same test is used for hide and
                            // readOnly.
                            deprecated = attribute.Value.Contains("true");
                            break;
                    case "hide":
                            isHidden = attribute.Value.Contains("true");
                            break;
                    case "readOnly":
                            isReadOnly = attribute.Value.Contains("true");
                            break;
                    default:
                        Logger.Instance.Log(LogMsgTypes.Error, "ParamDefinition", "Unkown attribute:" + attribute.Name.LocalName);
                        break;
                }
            }

            List<IBaseElement> elementList = new List<IBaseElement>();
            foreach (var elementNode in paramNode.Elements())
            {
                // Each child node is turned into an element, using the shared structure
                // definitions when given; nodes the factory returns null for are dropped without
                // notice.
                IBaseElement element = BaseElementFactory.GetElementQwspXml(elementNode, structListNode);
                if (element != null)
                {
                    elementList.Add(element);
                }
            }
            try
            {
                // Dynamic arrays and formula or dependent elements are wired to the elements they
                // refer to before the definition is constructed.
                BaseElementFactory.LinkElementsForDynamicArrays(elementList);
                BaseElementFactory.LinkElementsForFomulaOrDependent(elementList);
                newParam = new DSPParamDefinition(Param_id, name, descr, version, maxSize, toolpolicy, elementList,
                                                  versionByteStart, versionByteLength, isRawDataParam, defaultDeps, deprecated, isHidden, isReadOnly);
                // The result of SetDefaultData is not checked, so bad default bytes do not fail
                // the read.
                if (defaultData != null)
                {
                    ((DSPParamDefinition)newParam).SetDefaultData(defaultData);
                }
            }
            catch (Exception)
            {
                newParam = null;
                returnStatus = false;
            }
            return returnStatus;
        }

        /// <summary>
        /// Writes this definition as an INTERFACE node, using the attribute names
        /// GetInterfaceObject reads. Returns false when a version is set but its byte position
        /// cannot be worked out, and paramNode is then left partly built.
        /// </summary>
        public bool GenerateXml(out XElement paramNode)
        {
            bool returnStatus = true;

            paramNode = new XElement("INTERFACE");

            XAttribute paramIdAttribute = new XAttribute("I_id", ConverterUtils.ConvertIDUInt32ToStr(ParamId));
            paramNode.Add(paramIdAttribute);

            XAttribute paramNameAttribute = new XAttribute("name", ParamName);
            paramNode.Add(paramNameAttribute);

            XAttribute paramDescriptionAttribute = new XAttribute("description", ParamDescription);
            paramNode.Add(paramDescriptionAttribute);

            XAttribute paramMaxSizeAttribute = new XAttribute("maxSize", MaxSize);
            paramNode.Add(paramMaxSizeAttribute);
            // The enum is written by name, which matches the strings the tool policy parser
            // accepts.
            XAttribute paramtoolpolicyAttribute = new XAttribute("toolpolicy", ToolPolicy);
            paramNode.Add(paramtoolpolicyAttribute);

            if (this.Version != null)
            {
                XAttribute versionAttribute = new XAttribute("version", this.Version);
                paramNode.Add(versionAttribute);

                if (this.VersionByteStart != null && this.VersionByteLength != null)
                {
                    XAttribute versionByteStartAttribute = new XAttribute("versionBytesStart", this.VersionByteStart);
                    paramNode.Add(versionByteStartAttribute);
                    XAttribute versionByteLengthAttribute = new XAttribute("versionBytesLength", this.VersionByteLength);
                    paramNode.Add(versionByteLengthAttribute);
                }
                else
                {
                    // Best effort parsing: if element doesn't have start and byte lengths, assume the byte at index 0 is the version.
                    if (this.ElementsList != null && this.ElementsList.Count > 0)
                    {
                        bool versionFound = false;
                        // Only top-level single values are searched, and the first one whose name
                        // contains "version" or "Version" is used.
                        foreach (IBaseElement ele in this.ElementsList)
                        {
                            IConfigElement ce = ele as IConfigElement;
                            if (ce != null)
                            {
                                if (ce.Name.Contains("version") || ce.Name.Contains("Version"))
                                {
                                    // The start is set to 0 whatever the element's position in the
                                    // list, and it is stored on this object as well as written.
                                    VersionByteStart = 0;
                                    XAttribute versionByteStartAttribute = new XAttribute("versionBytesStart", this.VersionByteStart);
                                    paramNode.Add(versionByteStartAttribute);

                                    // The length follows the element's integer type: a UINT16
                                    // named "Version" gives versionBytesLength 2.
                                    if (ce.ElementType == ELEMENT_TYPE.INT8 || ce.ElementType == ELEMENT_TYPE.UINT8)
                                    {
                                        VersionByteLength = 1;
                                    }
                                    else if (ce.ElementType == ELEMENT_TYPE.INT16 || ce.ElementType == ELEMENT_TYPE.UINT16)
                                    {
                                        VersionByteLength = 2;
                                    }
                                    else if (ce.ElementType == ELEMENT_TYPE.INT32 || ce.ElementType == ELEMENT_TYPE.UINT32)
                                    {
                                        VersionByteLength = 4;
                                    }
                                    else if (ce.ElementType == ELEMENT_TYPE.INT64 || ce.ElementType == ELEMENT_TYPE.UINT64)
                                    {
                                        VersionByteLength = 8;
                                    }
                                    else
                                    {
                                        // A version element that is not an integer type stops
                                        // generation with false.
                                        return false;
                                    }

                                    XAttribute versionByteLengthAttribute = new XAttribute("versionBytesLength", this.VersionByteLength);
                                    paramNode.Add(versionByteLengthAttribute);

                                    versionFound = true;
                                    break;
                                }
                            }
                        }

                        if (!versionFound)
                        {
                            Logger.Instance.Log(LogMsgTypes.Warning, "PARAMDEFINITION",  "No version param information for " + this.ParamId.ToString("X8"));
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            if (this.IsRawDataParam)
            {
                XAttribute rawDataAttribute = new XAttribute("rawData", "true");
                paramNode.Add(rawDataAttribute);
            }

            if (this.ElementsList != null)
            {
                foreach (IBaseElement baseElement in this.ElementsList)
                {
                    XElement elementNode = null;
                    // Elements that fail to produce XML are left out without changing the result.
                    bool statusBaseElement = baseElement.GenerateXml(out elementNode);
                    if (statusBaseElement && elementNode != null)
                    {
                        paramNode.Add(elementNode);
                    }
                }
            }

            // Only a true deprecated flag is written; false and null both leave the attribute out.
            if (this.Deprecated != null)
            {
                if (this.Deprecated == true)
                {
                    XAttribute deprecatedAttribute = new XAttribute("deprecated", this.Deprecated);
                    paramNode.Add(deprecatedAttribute);
                }
            }

            return returnStatus;
        }

        /// <summary>
        /// Collects the XML structure definitions used by top-level structures and structure
        /// arrays, keeping the first node for each name attribute value so that shared structures
        /// appear once. The list can be passed to GetInterfaceObject as its shared structure
        /// definitions. Always returns true.
        /// </summary>
        public bool GetStructureDefinitions(out List<XElement> structureListNode)
        {
            structureListNode = new List<XElement>();
            if (this.ElementsList != null)
            {
                foreach (IBaseElement baseElement in this.ElementsList)
                {
                    IList<XElement> structDefinition = null;
                    IStruct structure = baseElement as IStruct;
                    IStructArray structArray = baseElement as IStructArray;
                    if (structure != null)
                    {
                        if (structure.GetStructureDefinition(out structDefinition))
                        {
                            foreach (XElement node in structDefinition)
                            {
                                // Duplicates are matched on the name attribute alone; a later
                                // definition with the same name is dropped even if its content
                                // differs.
                                if (structureListNode.Find(x => x.Attribute("name").Value == node.Attribute("name").Value) == null)
                                {
                                    structureListNode.Add(node);
                                }
                            }
                        }
                    }
                    else if (structArray != null)
                    {
                        if (structArray.GetStructureDefinition(out structDefinition))
                        {
                            foreach (XElement node in structDefinition)
                            {
                                if (structureListNode.Find(x => x.Attribute("name").Value == node.Attribute("name").Value) == null)
                                {
                                    structureListNode.Add(node);
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Deep-copies the elements and default dependencies and builds a new definition around
        /// them; the cached default payload is not carried over and is rebuilt on first read.
        /// </summary>
        public IParamDefinition Clone()
        {
            obviro.mm.avt.UtilityLib.ParamDefinitionNS.DSPParamDefinition clonedParam = null;
            IList<IBaseElement> clonedElementList = new List<IBaseElement>();
            // Despite its name, this list collects cloned elements: the copies of top-level config
            // elements marked ControlSubStructArr.
            IList<IBaseElement> originalConfigElementsForSubstructureArrays = new List<IBaseElement>();
            foreach (IBaseElement originalElement in this.ElementsList)
            {
                IBaseElement clonedElement = null;
                if (originalElement is StructArrayDynamic)
                {
                    // Dynamic structure arrays are cloned with the controlling copies collected so
                    // far, so they can refer to the cloned elements rather than the originals.
                    // This works only for controlling elements that come earlier in the list.
                    clonedElement = (originalElement as StructArrayDynamic).Clone(originalConfigElementsForSubstructureArrays);
                }
                else
                {
                    clonedElement = originalElement.Clone();
                    if (clonedElement is ConfigElement && 
                        (clonedElement as ConfigElement).ControlSubStructArr)
                    {
                        originalConfigElementsForSubstructureArrays.Add(clonedElement);
                    }
                }
                clonedElementList.Add(clonedElement);
            }

            List<DefaultDataDependencies> clonedDefaultDataDeps = new List<DefaultDataDependencies>();
            foreach (var dep in this._defaultDependencyList)
            {
                clonedDefaultDataDeps.Add(dep.Clone());
            }

            // The cloned elements still need their dynamic array and formula links rebuilt among
            // themselves before the new definition is made.
            BaseElementFactory.LinkElementsForDynamicArrays(clonedElementList);
            BaseElementFactory.LinkElementsForFomulaOrDependent(clonedElementList);
            clonedParam = new obviro.mm.avt.UtilityLib.ParamDefinitionNS.DSPParamDefinition(this.ParamId,
                                                                                         this.ParamName,
                                                                                         this.ParamDescription,
                                                                                         this.Version,
                                                                                         this.MaxSize,
                                                                                         this.ToolPolicy,
                                                                                         clonedElementList,
                                                                                         this.VersionByteStart,
                                                                                         this.VersionByteLength,
                                                                                         this.IsRawDataParam,
                                                                                         clonedDefaultDataDeps,
                                                                                         this.Deprecated,
                                                                                         this.IsHidden,
                                                                                         this.IsReadOnly);
            return clonedParam;
        }

        /// <summary>
        /// Loads a payload into the elements' default values rather than their current values,
        /// using the same parse helpers as ParsePayload. Unlike ParsePayload, it does not stop at
        /// the payload end and does not check the version or leftover bytes, and it does not touch
        /// the cached BasicDefaultData.
        /// </summary>
        public bool SetDefaultData(byte[] payload)
        {
            int currentOffset = 0;
            try
            {
                // True makes each helper pass raw bytes to SetDefaultValue instead of setting
                // values.
                bool isDefault = true;
                foreach (var baseElement in this.ElementsList)
                {
                    if (baseElement is IConfigElement)
                    {
                        IConfigElement configElement = (IConfigElement)(object)baseElement;
                        if (!ParsePayloadForConfigElement(configElement, payload, isDefault, ref currentOffset))
                        {
                            return false;
                        }
                    }
                    else if (baseElement is IConfigElementArray)
                    {
                        IConfigElementArray configElementArray = (IConfigElementArray)(object)baseElement;
                        if (!ParsePayloadForConfigElementArray(configElementArray, payload, isDefault, ref currentOffset))
                        {
                            return false;
                        }
                    }
                    else if (baseElement is IStruct)
                    {
                        IStruct structure = (IStruct)(object)baseElement;
                        if (!ParsePayloadForStructure(structure, payload, isDefault, ref currentOffset))
                        {
                            return false;
                        }
                    }
                    else if (baseElement is IStructArray)
                    {
                        IStructArray structArr = (IStructArray)(object)baseElement;
                        if (!ParsePayloadForStructureArray(structArr, payload, isDefault, ref currentOffset))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                string str = "Failed to set default data for PID: " + ParamName + ".\r\n" + ex.Message + "\r\n" + ex.StackTrace;
                return false;
            }
        }

        /// <summary>
        /// Copies each top-level element's default, for the given dependency, into its current
        /// value, stopping at the first failure. Element types outside the four known kinds are
        /// skipped here, while the structure helper fails on them. Any exception returns false.
        /// </summary>
        public bool ApplyDefaultDataToValues(DefaultDataDependencies dependency)
        {
            bool isSuccess = true;

            try
            {
                foreach (IBaseElement element in this.ElementsList)
                {
                    if (element is IConfigElement)
                    {
                        IConfigElement configElement = (IConfigElement)(object)element;
                        if (!SetDefaultDataToValueForConfigElement(configElement, dependency))
                        {
                            isSuccess = false;
                            break;
                        }
                    }
                    else if (element is IConfigElementArray)
                    {
                        IConfigElementArray configElementArray = (IConfigElementArray)(object)element;
                        if (!SetDefaultDataToValueForConfigElementArray(configElementArray, dependency))
                        {
                            isSuccess = false;
                            break;
                        }
                    }
                    else if (element is IStruct)
                    {
                        IStruct structure = (IStruct)(object)element;
                        if (!SetDefaultDataToValueForStructure(structure, dependency))
                        {
                            isSuccess = false;
                            break;
                        }
                    }
                    else if (element is IStructArray)
                    {
                        IStructArray structArr = (IStructArray)(object)element;
                        if (!SetDefaultDataToValueForStructureArray(structArr, dependency))
                        {
                            isSuccess = false;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string str = "Failed to apply default data to values for PID: " + ParamName + ".\r\n" + ex.Message + "\r\n" + ex.StackTrace;
                return false;
            }

            return isSuccess;
        }

        /// <summary>
        /// Works only on the concrete ConfigElement type; any other IConfigElement returns false.
        /// The default text is turned into a double and set as the value; neither of those calls'
        /// results is checked, so true follows whenever the cast works and nothing throws.
        /// </summary>
        private static bool SetDefaultDataToValueForConfigElement(IConfigElement configElement,
                                                                  DefaultDataDependencies dependency)
        {
            try
            {
                double value = 0.0;
                ConfigElement castedConfigElement = configElement as ConfigElement;
                if (castedConfigElement != null)
                {
                    string defaultValue = castedConfigElement.GetDefaultValueStr(dependency);
                    castedConfigElement.GetValueInDoubleFormat(defaultValue, out value);
                    castedConfigElement.SetValue(value);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Like the single-value case, but first asks whether the default for this dependency
        /// covers the whole array. If it does, no value is set; the flag and the default text are
        /// handed back to the caller.
        /// </summary>
        private static bool SetDefaultDataToValueForArrayConfigElement(IConfigElement configElement,
                                                                       DefaultDataDependencies dependency,
                                                                       out bool isArrayDefault,
                                                                       out string defaultValueStr)
        {
            isArrayDefault = false;
            defaultValueStr = string.Empty;
            try
            {
                double value = 0.0;
                ConfigElement castedConfigElement = configElement as ConfigElement;
                if (castedConfigElement != null)
                {
                    defaultValueStr = castedConfigElement.GetDefaultValueStr(dependency);
                    if (castedConfigElement.DefaultValue.HasDefaultDataForArray(dependency))
                    {
                        isArrayDefault = true;
                    }
                    else
                    {
                        castedConfigElement.GetValueInDoubleFormat(defaultValueStr, out value);
                        castedConfigElement.SetValue(value);
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                isArrayDefault = false;
                return false;
            }
        }

        /// <summary>
        /// Applies defaults to each entry of a value array. Entries whose type differs from the
        /// array's type are skipped, unlike in parsing. When an entry reports a whole-array
        /// default, the loop stops and that default text is applied to all entries at once.
        /// </summary>
        private static bool SetDefaultDataToValueForConfigElementArray(IConfigElementArray configElementArray,
                                                                       DefaultDataDependencies dependency)
        {
            bool isSuccess = true;
            bool isArrayDefault = false;
            string defaultValueStr = string.Empty;
            foreach (var ce in configElementArray.ConfigElementsList)
            {
                if (ce.ElementType == configElementArray.ElementType)
                {

                    if (!SetDefaultDataToValueForArrayConfigElement(ce, dependency, out isArrayDefault, out defaultValueStr))
                    {
                        isSuccess = false;
                        break;
                    }
                    if (isArrayDefault)
                    {
                        break;
                    }
                }
            }

            if (isArrayDefault)
            {
                {
                    // The whole-array default is decoded from hex and parsed into the entries as
                    // current values, starting at offset 0 with the usual payload layout: 6 bytes
                    // spread over three UINT16 entries, 2 little-endian bytes each.
                    byte[] configElementArrayPayload = ConverterUtils.ConvertHexStringToBytes(defaultValueStr);
                    int currentOffset = 0;
                    if (!ParsePayloadForConfigElementArray(configElementArray, configElementArrayPayload, false, ref currentOffset))
                    {
                        return false;
                    }
                }
                
            }

            return isSuccess;
        }
        /// <summary>
        /// Applies defaults to every child of a structure recursively, stopping with false at the
        /// first failure or at a child of unknown type.
        /// </summary>
        public static bool SetDefaultDataToValueForStructure(IStruct structure,
                                                             DefaultDataDependencies dependency)
        {
            foreach (var structureElement in structure.ChildrenList)
            {
                if (structureElement is IConfigElement)
                {
                    IConfigElement configElement = (IConfigElement)(object)structureElement;
                    if (!SetDefaultDataToValueForConfigElement(configElement, dependency))
                    {
                        return false;
                    }
                }
                else if (structureElement is IConfigElementArray)
                {
                    IConfigElementArray configElementArray = (IConfigElementArray)(object)structureElement;
                    if (!SetDefaultDataToValueForConfigElementArray(configElementArray, dependency))
                    {
                        return false;
                    }
                }
                else if (structureElement is IStruct)
                {
                    IStruct childStructure = (IStruct)(object)structureElement;
                    if (!SetDefaultDataToValueForStructure(childStructure, dependency))
                    {
                        return false;
                    }
                }
                else if (structureElement is IStructArray)
                {
                    IStructArray structArray = (IStructArray)(object)structureElement;
                    if (!SetDefaultDataToValueForStructureArray(structArray, dependency))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Applies defaults to each structure of the array in turn and stops at the first one that
        /// fails.
        /// </summary>
        private static bool SetDefaultDataToValueForStructureArray(IStructArray structuresArray,
                                                                   DefaultDataDependencies dependency)
        {
            foreach (var structure in structuresArray.StructsList)
            {
                if (!SetDefaultDataToValueForStructure(structure, dependency))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
