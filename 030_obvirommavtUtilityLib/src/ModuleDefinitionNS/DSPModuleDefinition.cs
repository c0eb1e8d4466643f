/*
 * Holds one DSP module (a block) and converts it between a Block XML element and an object. The
 * XML constructor reads the Block's attributes, then the interface ids in its DATA_VIEW and
 * RT_VIEW. Each id is resolved from a supplied id-to-definition map or from the Block's own
 * INTERFACE_LIST, and the constructor then reads module info with its pin data. GenerateXml writes
 * the same shape back, splitting ParamDefinitions between the two views by each param's tool
 * policy. Clone deep-copies the module info and params. CompareTo and CompareModuleDescription
 * return the first difference from another module as a DIFF_CODE, checking the param list before
 * any module field.
 */
namespace obviro.mm.avt.UtilityLib.ModuleDefinitionNS
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using ConverterUtility;
    using Diagnostics.Logging;
    using Enums;
    using ParamDefinitionNS;

    /// <summary>
    /// Module Definition for DSP type
    /// </summary>
    public class DSPModuleDefinition : IModuleDefinition, IModuleDescription
    {
        /// <summary>
        /// Module Block node
        /// </summary>
        public XElement BlockNode { get; set; }

        /// <summary>
        /// Module Id
        /// </summary>
        public uint ModuleId { get; private set; }

        /// <summary>
        /// Gets or sets the instance id.
        /// </summary>
        /// <value>The instance id.</value>
        public ushort? InstanceId { get; set; }

        /// <summary>
        /// Proc Id. If this is null, then find the proc id(Applicable only For Udx.)
        /// </summary>
        public ushort? ProcId { get; set; }

        /// <summary>
        /// name of the block. Note that this is not the unique.
        /// </summary>
        public string ModuleName { get; set; }

        /// <summary>
        /// Display name of the block
        /// </summary>
        public string ModuleDisplayName { get; private set; }

        /// <summary>
        /// Description of the block
        /// </summary>
        public string ModuleDescription { get; set; }

        /// <summary>
        /// Either mid that replaces this block
        /// </summary>
        public uint? ReplacedBy { get; set; }

        /// <summary>
        /// Mid that this block replaces.
        /// </summary>
        public List<uint> Replaces { get; set; }

        /// <summary>
        /// Is block deprecated
        /// </summary>
        public bool? Deprecated { get; set; }

        /// <summary>
        /// Is the module stubbed
        /// </summary>
        public bool? Stubbed { get; set; }

        /// <summary>
        /// Gets or sets the type of the module.
        /// </summary>
        /// <value>The type of the module.</value>
        public MODULE_TYPE ModuleType { get; set; }

        /// <summary>
        /// Module Information
        /// </summary>
        public IModuleInfo ModuleInfo { get; set; }

        /// <summary>
        /// Toolpolicy for this module
        /// </summary>
        public TOOL_POLICY ToolPolicy { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [newly added].
        /// </summary>
        /// <value><c>true</c> if [newly added]; otherwise, <c>false</c>.</value>
        public bool NewlyAdded { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [is basic view].
        /// </summary>
        /// <value><c>true</c> if [is basic view]; otherwise, <c>false</c>.</value>
        public bool IsBasicView { get; set; }

        /// <summary>
        /// Gets or sets the Vocoder choice for the module
        /// </summary>
        /// <value>The Vocoder Module Type</value>
        public VOCODER_MODULE_TYPE VocoderModuleType { get; set; }

        /// <summary>
        /// Log Code
        /// </summary>
        public string RTMLogCode { get; set; }

        /// <summary>
        /// Param Definition defined for this block
        /// </summary>
        public IList<IParamDefinition> ParamDefinitions { get; set; }

        /// <summary>
        /// Remove the param definition
        /// </summary>
        /// <param name="paramDef">Param Definition</param>
        /// <returns>True if removal is successful</returns>
        public bool RemoveParamDefiniton(IParamDefinition paramDef)
        {
            // Matches by ParamId, not by reference, so a different object with the same id removes
            // the first stored entry. When no entry matches, FirstOrDefault yields null and
            // Remove(null) returns false unless the list holds a null entry. Throws if
            // ParamDefinitions is null.
            return ParamDefinitions.Remove(ParamDefinitions.FirstOrDefault(item => item.ParamId == paramDef.ParamId));
        }

        #region WDSPModuleDef
        /// <summary>
        /// Initializes a new instance of the <see cref="DSPModuleDefinition" /> class.
        /// </summary>
        /// <param name="mID">Module Id</param>
        /// <param name="procID">Proc Id.</param>
        /// <param name="name">Module name</param>
        /// <param name="displayName">Module display name</param>
        /// <param name="description">Module description</param>
        /// <param name="replacedByMid">Module that replaces this module</param>
        /// <param name="replacesMidList">Module that this module replaces.</param>
        /// <param name="deprecatedModule">if set to <c>true</c> [deprecated module].</param>
        /// <param name="isStubbed">if set to <c>true</c> [is stubbed].</param>
        /// <param name="direction">If this module is Rx or Tx only or both</param>
        /// <param name="mInfo">Module info.</param>
        /// <param name="policy">The policy.</param>
        /// <param name="paramDefList">Param Definition List</param>
        public DSPModuleDefinition(uint mID, ushort? procID, string name, string displayName,
            string description, uint? replacedByMid, List<uint> replacesMidList, bool? deprecatedModule, bool? isStubbed,
            MODULE_TYPE direction, IModuleInfo mInfo, TOOL_POLICY policy, IList<IParamDefinition> paramDefList)
        {
            // Stores every argument as given: the Replaces and ParamDefinitions lists and the
            // module info are kept by reference, not copied. BlockNode, InstanceId, RTMLogCode,
            // NewlyAdded, IsBasicView and VocoderModuleType keep their defaults.
            this.ModuleId = mID;
            this.ProcId = procID;
            this.ModuleName = name;
            this.ModuleDisplayName = displayName;
            this.ModuleDescription = description;
            this.ReplacedBy = replacedByMid;
            this.Replaces = replacesMidList;
            this.Deprecated = deprecatedModule;
            this.Stubbed = isStubbed;
            this.ModuleType = direction;
            this.ModuleInfo = mInfo;
            this.ToolPolicy = policy;
            this.ParamDefinitions = paramDefList;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DSPModuleDefinition" /> class.
        /// </summary>
        /// <param name="BlockNode">The block node xml.</param>
        /// <param name="wdspInterfaceDefMap">The wdsp interface definition map.</param>
        /// <param name="hasDefinitions">if set to <c>true</c> [has definitions].</param>
        public DSPModuleDefinition(XElement BlockNode, Dictionary<uint, IParamDefinition> wdspInterfaceDefMap, bool hasDefinitions = false)
        {
            // Attribute names are matched with exact case, so "Name" or "Id" falls through to the
            // last branch. Any attribute that is absent leaves its property at the default (null,
            // 0 or the enum's default).
            this.BlockNode = BlockNode;
            foreach (XAttribute attrib in BlockNode.Attributes())
            {
                if (attrib.Name == "name")
                    ModuleName = attrib.Value;
                else if (attrib.Name == "displayName")
                    ModuleDisplayName = attrib.Value;
                else if (attrib.Name == "ID")
                    ModuleId = ConverterUtils.ConvertIDStrToUInt32(attrib.Value);
                else if (attrib.Name == "type")
                {
                    // The type value is matched ignoring case, so "rx" and "Rx" both give RX. Any
                    // other value leaves ModuleType unchanged.
                    if (attrib.Value.Equals("RX", StringComparison.OrdinalIgnoreCase))
                        ModuleType = MODULE_TYPE.RX;
                    else if (attrib.Value.Equals("TX", StringComparison.OrdinalIgnoreCase))
                        ModuleType = MODULE_TYPE.TX;
                    else if (attrib.Value.Equals("BOTH", StringComparison.OrdinalIgnoreCase))
                        ModuleType = MODULE_TYPE.BOTH;
                }
                else if (attrib.Name == "description")
                    ModuleDescription = attrib.Value;
                else if (attrib.Name == "deprecated")
                    Deprecated = attrib.Value.Contains("true");
                else if (attrib.Name == "toolpolicy")
                {
                    // Tool policy values are compared with exact, case-sensitive equality, so
                    // "rtc" matches nothing and ToolPolicy keeps its default. The accepted
                    // spellings are the enum member names, which GenerateXml writes back.
                    string value = attrib.Value;
                    if (value.Equals("CALIBRATION_AND_RTC"))
                        ToolPolicy = TOOL_POLICY.CALIBRATION_AND_RTC;
                    else if (value.Equals("CALIBRATION"))
                        ToolPolicy = TOOL_POLICY.CALIBRATION;
                    else if (value.Equals("RTC"))
                        ToolPolicy = TOOL_POLICY.RTC;
                    else if (value.Equals("RTM"))
                        ToolPolicy = TOOL_POLICY.RTM;
                    else if (value.Equals("RTC_READONLY"))
                        ToolPolicy = TOOL_POLICY.RTC_READONLY;
                    else if (value.Equals("CALIBRATION_AND_RTC_READONLY"))
                        ToolPolicy = TOOL_POLICY.CALIBRATION_AND_RTC_READONLY;
                }
                else if (attrib.Name == "rtmLogcode")
                    this.RTMLogCode = attrib.Value;
                else if (attrib.Name == "NewAdded")
                    this.NewlyAdded = true;
                else
                    string.Format("Unhandled BlockDefinition attribute in Block :{0} [0x{1:X8}]. Attribute Name: {2} , Value: {3}", ModuleName, ModuleId, attrib.Name, attrib.Value);
            }

            // A Block without displayName shows its name instead: name="Mixer" with no displayName
            // gives ModuleDisplayName "Mixer". The fallback is still null if name was absent too.
            if (ModuleDisplayName == null)
                ModuleDisplayName = ModuleName;

            // An empty string is substituted because GenerateXml builds a description XAttribute
            // from this value, and XAttribute rejects a null value with an exception.
            if (ModuleDescription == null)
                ModuleDescription = string.Empty;

            // INTERFACE_LIST holds the full interface definitions that DATA_VIEW and RT_VIEW refer
            // to only by I_id. It is looked up once here and reused by both passes below; it may
            // be null.
            XElement InterfaceListNode = BlockNode.Element("INTERFACE_LIST");

            //Data View
            XElement DataView = BlockNode.Element("DATA_VIEW");
            // The list is created even when neither view exists, so after this constructor
            // ParamDefinitions is never null.
            ParamDefinitions = new List<IParamDefinition>();
            if (DataView != null)
            {
                //get the interfaces            
                foreach (XElement intfNode in DataView.Elements("INTERFACE"))
                {
                    //Find the definition object for this interface appropriately.
                    uint iid = ConverterUtils.ConvertIDStrToUInt32(intfNode.Attribute("I_id").Value);
                    // With hasDefinitions set, the map is the only source of definitions and
                    // INTERFACE_LIST is ignored. An id that is missing is logged and skipped, not
                    // added.
                    if (hasDefinitions)
                    {
                        IParamDefinition mappedDef;
                        // TryGetValue leaves mappedDef null when the key is absent, and the
                        // as-cast gives null for a non-DSPParamDefinition entry. Both cases reach
                        // the logging branch.
                        wdspInterfaceDefMap.TryGetValue(iid, out mappedDef);
                        DSPParamDefinition dspParamDef = mappedDef as DSPParamDefinition;
                        if (dspParamDef != null)
                        {
                            // Skips an id already collected, so an I_id listed twice in DATA_VIEW
                            // yields one entry.
                            IParamDefinition pDef = ParamDefinitions.FirstOrDefault(x => x.ParamId == dspParamDef.ParamId);
                            if (pDef == null)
                                ParamDefinitions.Add(dspParamDef);
                        }
                        else
                        {
                            string log = string.Format("Missing ParamId: {0} in Module : {1}", iid, ModuleName);
                            Logger.Instance.Log(LogMsgTypes.Error, "ParamMissing", log);
                        }
                    }
                    else
                    {
                        // Without hasDefinitions, the Block's own INTERFACE_LIST takes priority
                        // and the map is only a fallback. An id found in neither is dropped
                        // without a log entry.
                        XElement paramDef = null;
                        if (InterfaceListNode != null)
                            paramDef = InterfaceListNode.Elements("INTERFACE").Where(X => X.Attribute("I_id").Value.Equals(intfNode.Attribute("I_id").Value)).FirstOrDefault();
                        // Unlike the RT_VIEW pass and the hasDefinitions branch, this path adds
                        // without checking for an existing ParamId. A repeated I_id in DATA_VIEW
                        // therefore gives repeated entries.
                        if (paramDef == null)
                        {
                            if (wdspInterfaceDefMap.ContainsKey(iid))
                            {
                                DSPParamDefinition dspParamDef = wdspInterfaceDefMap[iid] as DSPParamDefinition;
                                ParamDefinitions.Add(dspParamDef);
                            }
                        }
                        else
                        {
                            IParamDefinition intf = null;
                            // Builds the definition from the matching INTERFACE_LIST element; the
                            // result is added as returned.
                            DSPParamDefinition.GetInterfaceObject(paramDef, out intf);
                            ParamDefinitions.Add(intf);
                        }
                    }
                }
            }

            //Run Time Configuration View
            XElement RTView = BlockNode.Element("RT_VIEW");
            // Runs after DATA_VIEW has filled the list. An interface named in both views is added
            // once, by DATA_VIEW, and skipped here by the ParamId check. For example, DATA_VIEW
            // {0x1} and RT_VIEW {0x1, 0x2} give two entries.
            if (RTView != null)
            {
                foreach (XElement intfNode in RTView.Elements("INTERFACE"))
                {
                    uint iid = ConverterUtils.ConvertIDStrToUInt32(intfNode.Attribute("I_id").Value);
                    if (hasDefinitions)
                    {
                        IParamDefinition mappedDef;
                        wdspInterfaceDefMap.TryGetValue(iid, out mappedDef);
                        DSPParamDefinition dspParamDef = mappedDef as DSPParamDefinition;
                        if (dspParamDef != null)
                        {
                            // Checks for duplicates against the parsed I_id directly, which equals
                            // the mapped definition's ParamId when the map is keyed consistently.
                            IParamDefinition pDef = ParamDefinitions.FirstOrDefault(X => X.ParamId == iid);
                            if (pDef == null)
                                ParamDefinitions.Add(dspParamDef);
                        }
                        else
                        {
                            string log = string.Format("Missing ParamId: {0} in Module : {1}", iid, ModuleName);
                            Logger.Instance.Log(LogMsgTypes.Error, "ParamMissing", log);
                        }
                    }
                    else
                    {
                        // The existence check comes before the lookup, so an id already collected
                        // from DATA_VIEW never triggers a second XML parse or map lookup.
                        IParamDefinition pDef = ParamDefinitions.FirstOrDefault(X => X.ParamId == iid);
                        if (pDef == null)
                        {
                            XElement paramDef = null;
                            if (InterfaceListNode != null)
                                paramDef = InterfaceListNode.Elements("INTERFACE").Where(X => X.Attribute("I_id").Value.Equals(intfNode.Attribute("I_id").Value)).FirstOrDefault();

                            if (paramDef == null)
                            {
                                if (wdspInterfaceDefMap.ContainsKey(iid))
                                {
                                    DSPParamDefinition dspParamDef = wdspInterfaceDefMap[iid] as DSPParamDefinition;
                                    ParamDefinitions.Add(dspParamDef);
                                }
                            }
                            else
                            {
                                IParamDefinition intf = null;
                                DSPParamDefinition.GetInterfaceObject(paramDef, out intf);
                                ParamDefinitions.Add(intf);
                            }
                        }
                    }
                }
            }

            // Module information
            XElement infoNode = BlockNode.Element(Tokens.XML_MODULE_INFO_NODE_NAME);
            // ModuleInfo stays null when the Block has no module info node. When the node exists,
            // ModuleInfo is always created, using these defaults for any part that is missing.
            if (infoNode != null)
            {
                uint pidFwk = 0;
                ushort metaData = 0;
                PIN_TYPE pinType = PIN_TYPE.STATIC;
                Pin inputPins = null;
                Pin outputPins = null;
                foreach (XAttribute attrib in infoNode.Attributes())
                {
                    // Only the pid framework attribute is read from the info node; other
                    // attributes are ignored.
                    if (attrib.Name == Tokens.XML_PID_FWK_ATTRIBUTE)
                        pidFwk = ConverterUtils.ConvertIDStrToUInt32(attrib.Value);
                }
                foreach (XElement child in infoNode.Elements())
                {
                    switch (child.Name.LocalName)
                    {
                        case "MetaData":
                            // An empty or self-closing MetaData element leaves metaData at 0.
                            // GenerateXml writes 0 as an empty MetaData element, so the value
                            // round-trips.
                            if(!child.IsEmpty && child.Value != null && child.Value != string.Empty)
                                metaData = ConverterUtils.ConvertIDStrToUInt16(child.Value);
                            break;
                        case "Pin_Info":
                            // Type is compared case-sensitively. A missing or unrecognised Type
                            // keeps STATIC.
                            if (child.Attribute("Type") != null)
                            {
                                if (child.Attribute("Type").Value.Equals("Static"))
                                    pinType = PIN_TYPE.STATIC;
                                else if (child.Attribute("Type").Value.Equals("Dynamic"))
                                    pinType = PIN_TYPE.DYNAMIC;
                            }
                            // If Pin_Info appears more than once, a later occurrence overwrites
                            // the pins and type read from an earlier one.
                            XElement inpPinsNode = child.Element("Input_Pins");
                            if (inpPinsNode != null)
                            {
                                uint inputPinIdSize = 0, inputMaxPins = 0;
                                Dictionary<ushort, string> inputPinsName = null;
                                // Max and PinIDSize default to 0 when absent, and the Pin is still
                                // created with those zeros.
                                if (inpPinsNode.Attribute("Max") != null)
                                    inputMaxPins = ConverterUtils.ConvertIDStrToUInt32(inpPinsNode.Attribute("Max").Value);

                                if (inpPinsNode.Attribute("PinIDSize") != null)
                                    inputPinIdSize = ConverterUtils.ConvertIDStrToUInt32(inpPinsNode.Attribute("PinIDSize").Value);

                                // The names dictionary stays null when the pins node has no child
                                // elements at all. A node whose children are not pin elements gets
                                // an empty dictionary instead.
                                if (inpPinsNode.HasElements)
                                {
                                    inputPinsName = new Dictionary<ushort, string>();
                                    foreach (XElement pinNode in inpPinsNode.Elements(Tokens.XML_PIN_NODE_NAME))
                                    {
                                        // Every pin element needs an ID attribute. The capitalised
                                        // Name is preferred over lowercase name, and a pin with
                                        // neither is stored with a null description.
                                        string id = pinNode.Attribute("ID").Value;
                                        string description = null;
                                        if (pinNode.Attribute("Name") != null)
                                            description = pinNode.Attribute("Name").Value;
                                        else if (pinNode.Attribute("name") != null)
                                            description = pinNode.Attribute("name").Value;
                                        // Dictionary.Add throws ArgumentException when two pins
                                        // parse to the same ushort ID.
                                        inputPinsName.Add(ConverterUtils.ConvertIDStrToUInt16(id), description);
                                    }
                                }
                                inputPins = new Pin(inputPinIdSize, inputMaxPins, inputPinsName);
                            }

                            XElement outPinsNode = child.Element("Output_Pins");
                            if (outPinsNode != null)
                            {
                                uint outPinIdSize = 0, outMaxPins = 0;
                                Dictionary<ushort, string> outPinsName = null;
                                if (outPinsNode.Attribute("Max") != null)
                                    outMaxPins = ConverterUtils.ConvertIDStrToUInt32(outPinsNode.Attribute("Max").Value);

                                if (outPinsNode.Attribute("PinIDSize") != null)
                                    outPinIdSize = ConverterUtils.ConvertIDStrToUInt32(outPinsNode.Attribute("PinIDSize").Value);

                                if (outPinsNode.HasElements)
                                {
                                    outPinsName = new Dictionary<ushort, string>();
                                    foreach (XElement pinNode in outPinsNode.Elements(Tokens.XML_PIN_NODE_NAME))
                                    {
                                        string id = pinNode.Attribute("ID").Value;
                                        string description = null;
                                        if (pinNode.Attribute("Name") != null)
                                            description = pinNode.Attribute("Name").Value;
                                        else if (pinNode.Attribute("name") != null)
                                            description = pinNode.Attribute("name").Value;
                                        // Same rules as the input pins: a duplicate parsed ID
                                        // throws, and a missing name stores null.
                                        outPinsName.Add(ConverterUtils.ConvertIDStrToUInt16(id), description);
                                    }
                                }
                                outputPins = new Pin(outPinIdSize, outMaxPins, outPinsName);
                            }
                            break;
                    }
                }
                // A PinInfo is built even without a Pin_Info element (STATIC, both pin sets null).
                // GenerateXml can therefore rely on a non-null PinInfo for modules parsed here.
                PinInfo pinInfo = new PinInfo(pinType, inputPins, outputPins);
                ModuleInfo = new DSPModuleInfo(pidFwk, metaData, pinInfo);
            }
        }
        /// <summary>
        /// Generates the xml.
        /// </summary>
        /// <param name="ModuleNode">module node.</param>
        /// <returns><c>true</c> if it is success, otherwise <c>false.</c></returns>
        public bool GenerateXml(out XElement ModuleNode)
        {
            // success is never set to false, so the method returns true whenever it completes
            // without an exception.
            bool success = true;
            //Create the Xml document
            //<Block ID="0x......" name="......" displayName="....." description="....." 
            //  toolpolicy="....." deprecated="....." >
            ModuleNode = new XElement("Block");

            //Add the ID
            //<Block ID="0x......" ... >
            XAttribute ID = new XAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(ModuleId));
            ModuleNode.Add(ID);

            //Add the name
            //<Block ... name="......">
            XAttribute name = new XAttribute("name", ModuleName);
            ModuleNode.Add(name);

            //Add the display name
            //<Block ... displayName="....." 
            XAttribute displayName = new XAttribute("displayName", this.ModuleDisplayName);
            ModuleNode.Add(displayName);

            //Add the description
            //<Block .... description="....." ... >
            XAttribute desc = new XAttribute("description", this.ModuleDescription);
            ModuleNode.Add(desc);

            //<Block .... NewAdded="true" ... >
            XAttribute uiPresentation;
            // NewAdded is written only when true. This matches the constructor, which sets
            // NewlyAdded for any NewAdded attribute regardless of its value.
            if (this.NewlyAdded)
            {
                uiPresentation = new XAttribute("NewAdded", "true");
                ModuleNode.Add(uiPresentation);
            }

            //Toolpolicy
            //<Block ... toolpolicy="....." ... >
            XAttribute toolpolicy = new XAttribute("toolpolicy", this.ToolPolicy);
            ModuleNode.Add(toolpolicy);

            //deprecated flag
            //<Block ... deprecated="..." >
            XAttribute deprecated;
            // A null Deprecated writes no attribute. A bool writes "true" or "false", and the
            // constructor's Contains("true") check reads those back to the same value.
            if (Deprecated != null)
            {
                deprecated = new XAttribute("deprecated", Deprecated);
                ModuleNode.Add(deprecated);
            }

            //To prepare DataView and RTView Lists
            //<DATA_VIEW>
            //  <INTERFACE I_id="0x......" name="..." >
            if (this.ParamDefinitions != null)
            {
                //Data View
                XElement DataView = new XElement("DATA_VIEW");
                foreach (IParamDefinition param in this.ParamDefinitions)
                {
                    // DATA_VIEW gets every param whose policy is not one of the three runtime-only
                    // ones. For example, A(CALIBRATION), B(CALIBRATION_AND_RTC) and C(RTM) give
                    // DATA_VIEW entries for A and B.
                    if (param.ToolPolicy != TOOL_POLICY.RTC && param.ToolPolicy != TOOL_POLICY.RTM && param.ToolPolicy != TOOL_POLICY.RTC_READONLY)
                    {
                        XElement dataIntfXml = new XElement("INTERFACE");
                        XAttribute iIdXml = new XAttribute("I_id", ConverterUtils.ConvertIDUInt32ToStr(param.ParamId));
                        dataIntfXml.Add(iIdXml);
                        XAttribute iName = new XAttribute("name", param.ParamName);
                        dataIntfXml.Add(iName);
                        DataView.Add(dataIntfXml);
                    }
                }

                //Run Time Config View
                bool isRTView = false;
                // RT_VIEW is built only if at least one param has a runtime-related policy. With
                // only CALIBRATION params, no RT_VIEW element is produced.
                foreach (IParamDefinition param in this.ParamDefinitions)
                {
                    if (param.ToolPolicy == TOOL_POLICY.CALIBRATION_AND_RTC ||
                        param.ToolPolicy == TOOL_POLICY.RTC ||
                        param.ToolPolicy == TOOL_POLICY.RTM ||
                        param.ToolPolicy == TOOL_POLICY.RTC_READONLY ||
                        param.ToolPolicy == TOOL_POLICY.CALIBRATION_AND_RTC_READONLY)
                    {
                        isRTView = true;
                    }
                }

                if (isRTView)
                {
                    XElement RTView = new XElement("RT_VIEW");
                    foreach (IParamDefinition param in this.ParamDefinitions)
                    {
                        // RT_VIEW takes every param except CALIBRATION. For A(CALIBRATION),
                        // B(CALIBRATION_AND_RTC) and C(RTM), RT_VIEW lists B and C, and C gets
                        // hide="true" and type="RTM".
                        if (param.ToolPolicy != TOOL_POLICY.CALIBRATION)
                        {
                            XElement RTIntfXml = new XElement("INTERFACE");
                            XAttribute iIdXml = new XAttribute("I_id", ConverterUtils.ConvertIDUInt32ToStr(param.ParamId));
                            RTIntfXml.Add(iIdXml);
                            XAttribute iName = new XAttribute("name", param.ParamName);
                            RTIntfXml.Add(iName);
                            RTView.Add(RTIntfXml);

                            if (param.ToolPolicy == TOOL_POLICY.RTM)
                            {
                                XAttribute hideXml = new XAttribute("hide", "true");
                                RTIntfXml.Add(hideXml);
                                XAttribute typeXml = new XAttribute("type", "RTM");
                                RTIntfXml.Add(typeXml);
                            }
                            else if (param.ToolPolicy == TOOL_POLICY.RTC_READONLY || param.ToolPolicy == TOOL_POLICY.CALIBRATION_AND_RTC_READONLY)
                            {
                                XAttribute readonlyXml = new XAttribute("readonly", "true");
                                RTIntfXml.Add(readonlyXml);
                            }
                        }
                    }

                    if (RTView.HasElements)
                        ModuleNode.Add(RTView);
                }
                // RT_VIEW, when present, is placed before DATA_VIEW. DATA_VIEW is written even if
                // empty, as long as ParamDefinitions is non-null.
                ModuleNode.Add(DataView);
            }

            //Module information
            if (this.ModuleInfo != null)
            {
                // The info node and its children are written only when ModuleInfo is non-null, so
                // the null branches below are not reached from here.
                XElement moduleInfoXml = new XElement(Tokens.XML_MODULE_INFO_NODE_NAME);
                if (this.ModuleInfo != null)
                {
                    XAttribute pidFwkAttrib = new XAttribute(Tokens.XML_PID_FWK_ATTRIBUTE, this.ModuleInfo.PidFwk);
                    moduleInfoXml.Add(pidFwkAttrib);
                }

                XElement metaDataXml = null;
                // A zero MetaData is written as an empty element, which the constructor reads back
                // as 0.
                if (this.ModuleInfo != null && this.ModuleInfo.MetaData != 0)
                {
                    metaDataXml = new XElement("MetaData", this.ModuleInfo.MetaData);
                }
                else
                {
                    metaDataXml = new XElement("MetaData");
                }
                moduleInfoXml.Add(metaDataXml);

                XElement pinInfoXml = new XElement("Pin_Info");
                string pinType = "";
                if (this.ModuleInfo == null)
                {
                    pinType = "Static";
                }
                else
                {
                    // PinInfo must be non-null here. The XML constructor always creates one, but a
                    // ModuleInfo passed to the other constructor must supply it.
                    if (this.ModuleInfo.PinInfo.PinType == PIN_TYPE.STATIC)
                        pinType = "Static";
                    else
                        pinType = "Dynamic";
                }
                XAttribute pinTypeAttrib = new XAttribute("Type", pinType);
                pinInfoXml.Add(pinTypeAttrib);

                if (this.ModuleInfo == null)
                {
                    XElement inPinsXml = new XElement("Input_Pins");
                    pinInfoXml.Add(inPinsXml);
                }
                else
                {
                    // A null InputPins writes no Input_Pins element, and re-parsing then leaves
                    // InputPins null again.
                    if (this.ModuleInfo.PinInfo.InputPins != null)
                    {
                        XElement inPinsXml = new XElement("Input_Pins");
                        XAttribute maxXml = new XAttribute("Max", this.ModuleInfo.PinInfo.InputPins.MaxPins);
                        inPinsXml.Add(maxXml);
                        XAttribute pinIDXml = new XAttribute("PinIDSize", this.ModuleInfo.PinInfo.InputPins.PinIdSize);
                        inPinsXml.Add(pinIDXml);
                        if (this.ModuleInfo.PinInfo.InputPins.Pins != null)
                        {
                            foreach (ushort pinID in this.ModuleInfo.PinInfo.InputPins.Pins.Keys)
                            {
                                XElement pinXml = new XElement(Tokens.XML_PIN_NODE_NAME);
                                // Pin names are written with lowercase "name", which the
                                // constructor accepts as its second choice. A null name makes the
                                // XAttribute constructor throw.
                                XAttribute pinName = new XAttribute("name", this.ModuleInfo.PinInfo.InputPins.Pins[pinID]);
                                pinXml.Add(pinName);
                                XAttribute pinIDName = new XAttribute("ID", pinID);
                                pinXml.Add(pinIDName);
                                inPinsXml.Add(pinXml);
                            }
                        }
                        pinInfoXml.Add(inPinsXml);
                    }
                }

                if (this.ModuleInfo == null)
                {
                    XElement outPinsXml = new XElement("Output_Pins");
                    pinInfoXml.Add(outPinsXml);
                }
                else
                {
                    if (this.ModuleInfo.PinInfo.OutputPins != null)
                    {
                        XElement outPinsXml = new XElement("Output_Pins");
                        XAttribute maxXml = new XAttribute("Max", this.ModuleInfo.PinInfo.OutputPins.MaxPins);
                        outPinsXml.Add(maxXml);
                        XAttribute pinIDXml = new XAttribute("PinIDSize", this.ModuleInfo.PinInfo.OutputPins.PinIdSize);
                        outPinsXml.Add(pinIDXml);
                        if (this.ModuleInfo.PinInfo.OutputPins.Pins != null)
                        {
                            foreach (ushort pinID in this.ModuleInfo.PinInfo.OutputPins.Pins.Keys)
                            {
                                XElement pinXml = new XElement(Tokens.XML_PIN_NODE_NAME);
                                XAttribute pinName = new XAttribute("name", this.ModuleInfo.PinInfo.OutputPins.Pins[pinID]);
                                pinXml.Add(pinName);
                                XAttribute pinIDName = new XAttribute("ID", pinID);
                                pinXml.Add(pinIDName);
                                outPinsXml.Add(pinXml);
                            }
                        }

                        pinInfoXml.Add(outPinsXml);
                    }
                }
                moduleInfoXml.Add(pinInfoXml);

                ModuleNode.Add(moduleInfoXml);
            }

            //RT/Data View list
            XElement memInterfaceList = new XElement("INTERFACE_LIST");

            //Structure Interface List
            XElement structIntrfList = new XElement("STRUCT_LIST");

            //Define the interfaces list to be used in the Data/RT views above.
            if (ParamDefinitions != null)
            {
                // The foreach casts each entry to DSPParamDefinition, so every entry must be that
                // type or null-free of other IParamDefinition kinds; another type throws
                // InvalidCastException here.
                foreach (DSPParamDefinition intf in ParamDefinitions)
                {
                    XElement dataIntfXml = null;
                    intf.GenerateXml(out dataIntfXml);
                    // Each param's full definition goes into INTERFACE_LIST, which the views above
                    // refer to by I_id. This is the list the XML constructor searches when
                    // hasDefinitions is false.
                    memInterfaceList.Add(dataIntfXml);

                    // Add structure(Splitter) interface definitions
                    List<XElement> dataStrList = null;
                    // Params with structure definitions contribute their nodes to a shared
                    // STRUCT_LIST; a false return adds nothing.
                    if(intf.GetStructureDefinitions(out dataStrList))
                    {
                        foreach(XElement node in dataStrList)
                        {
                            structIntrfList.Add(node);
                        }
                    }
                }
            }

            // Empty INTERFACE_LIST and STRUCT_LIST elements are left out of the output entirely.
            if (memInterfaceList.HasElements)
            {
                ModuleNode.Add(memInterfaceList);
            }

            if (structIntrfList.HasElements)
            {
                ModuleNode.Add(structIntrfList);
            }

            return success;
        }

        /// <summary>
        /// Sets the name of the module.
        /// </summary>
        /// <param name="moduleName">Name of the module.</param>
        public void SetModuleName(string moduleName)
        {
            // Plain setter kept alongside the public ModuleName property.
            this.ModuleName = moduleName;
        }

        /// <summary>
        /// Sets the display name of the module.
        /// </summary>
        /// <param name="moduleDisplayName">Display name of the module.</param>
        public void SetModuleDisplayName(string moduleDisplayName)
        {
            // ModuleDisplayName has a private setter, so this is the only way outside the
            // constructors to change it.
            this.ModuleDisplayName = moduleDisplayName;
        }

        /// <summary>
        /// Replaces the block information.
        /// </summary>
        /// <param name="mid">The mid.</param>
        public void ReplaceBlockInfo(IModuleDescription mid) { }

        /// <summary>
        /// Replaces the block information.
        /// </summary>
        /// <param name="mid">The mid.</param>
        /// <param name="instanceId">The instance id.</param>
        public void ReplaceBlockInfo(IModuleDescription mid, ushort instanceId) { }

        /// <summary>
        /// Replaces the module instance.
        /// </summary>
        /// <param name="instanceId">The instance id.</param>
        public void ReplaceModuleInstance(ushort instanceId){ }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>A DSPModuleDefinition instance which has the same configuration as this one.</returns>
        public IModuleDefinition Clone()
        {
            // Builds the copy through the field-by-field constructor. The copy has its own
            // ModuleInfo (via its Clone) and a new list of cloned params, but shares the same
            // Replaces list object. BlockNode, InstanceId, NewlyAdded, IsBasicView,
            // VocoderModuleType and RTMLogCode take defaults in the copy.
            DSPModuleDefinition instanceClone = null;
            IModuleInfo infoClone = null;
            if (this.ModuleInfo != null)
            {
                infoClone = this.ModuleInfo.Clone();
            }

            // A null ParamDefinitions becomes an empty list in the clone, not null.
            IList<IParamDefinition> paramsClone = new List<IParamDefinition>();
            if (this.ParamDefinitions != null)
            {
                foreach (IParamDefinition pDef in this.ParamDefinitions)
                {
                    paramsClone.Add(pDef.Clone());
                }
            }
            instanceClone = new DSPModuleDefinition(this.ModuleId, this.ProcId, this.ModuleName,
                                                    this.ModuleDisplayName, this.ModuleDescription, this.ReplacedBy,
                                                    this.Replaces, this.Deprecated, this.Stubbed, this.ModuleType,
                                                    infoClone, this.ToolPolicy, paramsClone);
            return instanceClone;
        }

        /// <summary>
        /// Compares to.
        /// </summary>
        /// <param name="dspType">Type of the DSP.</param>
        /// <param name="other">The other.</param>
        /// <param name="diffModuleParam">The diff module param.</param>
        /// <returns></returns>
        public DIFF_CODE CompareTo(DSP_TYPE dspType, IModuleDefinition other, out Dictionary<IParamDescription, DIFF_TYPE> diffModuleParam)
        {
            // Starts as an empty dictionary and is replaced by the collected differences only when
            // the param lists differ. Callers always get a non-null dictionary.
            diffModuleParam = new Dictionary<IParamDescription, DIFF_TYPE>();
            #region compare param list
            IList<IParamDefinition> frstList = this.ParamDefinitions;
            IList<IParamDefinition> scndList = other.ParamDefinitions;
            bool isParamListDiff = false;
            Dictionary<IParamDescription, DIFF_TYPE> paramDiffList = new Dictionary<IParamDescription, DIFF_TYPE>();

            // Params are paired by ParamId. Both lists must be non-null, and a ParamId repeated in
            // the other list matches only its first entry.
            foreach (IParamDefinition firstParam in frstList)
            {
                IParamDefinition secondParam = scndList.FirstOrDefault(i => i.ParamId == firstParam.ParamId);
                if (secondParam != null)
                {
                    DIFF_CODE paramDiffCode = firstParam.CompareTo(secondParam);
                    if (paramDiffCode != DIFF_CODE.SAME)
                    {
                        isParamListDiff = true;
                        string log = string.Format("Module : {0}, Param: {1}, Diff Code: {2}", this.ModuleName, firstParam.ParamName, paramDiffCode);
                        Logger.Instance.Log(LogMsgTypes.Error, "ModuleComparison", log);

                        // Only the param from this module is recorded for a changed param, keyed
                        // by object. A repeated entry object in this list would make
                        // Dictionary.Add throw.
                        paramDiffList.Add(firstParam, DIFF_TYPE.DIFFERENT);
                    }
                }
                else
                {
                    // new param found.
                    isParamListDiff = true;
                    // NOT_FOUND marks a param that this module has but the other lacks.
                    paramDiffList.Add(firstParam, DIFF_TYPE.NOT_FOUND);
                }
            }

            // The reverse pass finds params only the other module has. For example, this {1,2} and
            // other {2,3}, with 2 equal, give {1: NOT_FOUND, 3: NEW} and return MODULE_PARAM_LIST.
            foreach (var secondParam in scndList)
            {
                var firstParam = frstList.FirstOrDefault(i => i.ParamId == secondParam.ParamId);
                if (firstParam == null)
                {
                    paramDiffList.Add(secondParam, DIFF_TYPE.NEW);
                    isParamListDiff = true;
                }
            }
            #endregion

            // Param list differences take precedence: module fields and tool policy are checked
            // only when every param matches.
            if (isParamListDiff)
            {
                diffModuleParam = paramDiffList;
                return DIFF_CODE.MODULE_PARAM_LIST;
            }

            var diffCode = CompareModuleDescription(dspType, other);
            if (diffCode != DIFF_CODE.SAME)
                return diffCode;

            // Tool policy is checked last, so it is reported only when the params and every
            // description field agree.
            if (this.ToolPolicy != other.ToolPolicy)
                return DIFF_CODE.MODULE_TOOLPOLICY;

            return DIFF_CODE.SAME;
        }

        /// <summary>
        /// Compares the module description.
        /// </summary>
        /// <param name="dspType">The DSP type.</param>
        /// <param name="other">other module.</param>
        /// <returns></returns>
        public DIFF_CODE CompareModuleDescription(DSP_TYPE dspType, IModuleDefinition other)
        {
            // Checks run in a fixed order and the first mismatch wins: id, description, module
            // info (WDSP only), name, display name, deprecated, stubbed. Reordering changes which
            // code callers see.
            var diffCode = DIFF_CODE.SAME;

            if (ModuleId != other.ModuleId)
            {
                return DIFF_CODE.MODULE_ID;
            }

            // String comparison is ordinal and case-sensitive, so "Gain" and "gain" differ. A null
            // description differs from an empty one.
            if (ModuleDescription != other.ModuleDescription)
            {
                return DIFF_CODE.MODULE_DESCRIPTION;
            }
            // Module info, including pins, is compared only for WDSP; for any other DSP type it is
            // ignored.
            if (dspType == DSP_TYPE.WDSP)
            {
                diffCode = this.AreEqual(this.ModuleInfo, other.ModuleInfo);
                if (diffCode != DIFF_CODE.SAME)
                    return diffCode;
            }

            if (ModuleName != other.ModuleName)
            {
                return DIFF_CODE.MODULE_NAME;
            }

            if (ModuleDisplayName != other.ModuleDisplayName)
            {
                return DIFF_CODE.MODULE_DISPLAYNAME;
            }


            // Nullable comparison: null differs from both true and false, so an unset flag and an
            // explicit false report MODULE_DEPRECATED.
            if (Deprecated != other.Deprecated)
            {
                return DIFF_CODE.MODULE_DEPRECATED;
            }


            if (Stubbed != other.Stubbed)
            {
                return DIFF_CODE.MODULE_STUBBED;
            }

            return DIFF_CODE.SAME;
        }

        /// <summary>
        /// Determines whether [is equal] [the specified first].
        /// </summary>
        /// <param name="first">The first.</param>
        /// <param name="second">The second.</param>
        /// <returns></returns>
        private DIFF_CODE AreEqual(IModuleInfo first, IModuleInfo second)
        {
            // Two missing infos are equal; exactly one missing gives the general MODULE_INFO code
            // before any field is read.
            if (first == null && second == null)
                return DIFF_CODE.SAME;
            if ((first == null && second != null) || (first != null && second == null))
                return DIFF_CODE.MODULE_INFO;

            // Fields are compared in order pid framework, metadata, pins, with the first mismatch
            // returned.
            if (first.PidFwk != second.PidFwk)
                return DIFF_CODE.MODULE_INFO_PIDFWK;

            if (first.MetaData != second.MetaData)
                return DIFF_CODE.MODULE_INFO_METADATA;

            var diffCode = this.AreEqual(first.PinInfo, second.PinInfo);
            if (diffCode != DIFF_CODE.SAME)
                return diffCode;

            return DIFF_CODE.SAME;
        }

        /// <summary>
        /// Determines whether [is equal] [the specified first].
        /// </summary>
        /// <param name="first">The first.</param>
        /// <param name="second">The second.</param>
        /// <returns></returns>
        private DIFF_CODE AreEqual(IPinInfo first, IPinInfo second)
        {
            // Same null rule as the module info comparison: two nulls are equal, and one null
            // gives MODULE_INFO_PININFO.
            if (first == null && second == null)
                return DIFF_CODE.SAME;
            if ((first == null && second != null) || (first != null && second == null))
                return DIFF_CODE.MODULE_INFO_PININFO;

            if (first.PinType != second.PinType)
                return DIFF_CODE.MODULE_INFO_PINTYPE;

            // Any non-SAME result from Pin.AreEqual is collapsed into the input-specific code, so
            // its detail is not passed on. Input pins are checked before output pins.
            var diffCode = Pin.AreEqual(first.InputPins, second.InputPins);
            if (diffCode != DIFF_CODE.SAME)
                return DIFF_CODE.MODULE_INFO_INPUTPINS;

            diffCode = Pin.AreEqual(first.OutputPins, second.OutputPins);
            if (diffCode != DIFF_CODE.SAME)
                return DIFF_CODE.MODULE_INFO_OUTPUTPINS;

            return DIFF_CODE.SAME;
        }
        #endregion
    }
}
