/*
 * Reads an AVS XML document whose root element is DSP and turns each MODULE under MODULE_LIST into
 * a DSPModuleDefinition holding its parameters, module info and combined tool policy. The
 * path-based ParseFile loads the file through LoadDocument, turns any load exception into an
 * INVALID_FILE result, and passes the XDocument to the second overload. That overload settles the
 * DSP type first, because ParseModuleInfo needs it. It then calls ParseModuleInfo (which calls
 * ParsePins for WDSP) and ParseParamList for each module, skipping modules that fail and
 * collecting their reasons into one message. GetFileType reads only the root type attribute.
 */
namespace obviro.mm.avt.UtilityLib.Parsers
{
  using System;
  using System.IO;
  using System.Linq;
  using System.Xml;
  using System.Xml.Linq;
  using System.Collections.Generic;
  using System.Text;
  using System.Text.RegularExpressions;
  using obviro.mm.avt.Diagnostics.Logging;
  using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
  using obviro.mm.avt.UtilityLib.Enums;
  using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
  using obviro.mm.avt.UtilityLib.ConverterUtility;
  using obviro.mm.avt.UtilityLib.DefaultDataNS;

  /// <summary>
  /// Keeps no per-call state: each method builds its own results and returns them through out
  /// parameters and ParseResult. The only shared fields are the two compiled regexes and the log
  /// tag at the end of the class.
  /// </summary>
  public static class AvsFileParser
  {
    /// <summary>
    /// This function will search a text looking for AVS.xml style comments:
    /// # [# <comments here...> #]
    /// And convert them to proper HTML comments:
    /// <!-- <comments here...> -->
    /// </summary>
    public static string ClearCommentsInDescription(string str)
    {
      // Removes only a "#[" and "#]" pair that has nothing but whitespace between them. So "a #[
      // #] b" becomes "a  b", while "#[ x #]" is left unchanged because the pattern cannot cross
      // the x.
      string regexStrWithHashCommentsReplaced = hashRegEx.Replace(str, hashReplacement);
      // Rewrites CRLF, a lone CR and the two-character text backslash-n to Environment.NewLine. A
      // lone LF matches none of the alternatives and is kept as it is.
      string regexStrWithNewLineCommentsReplaced = newLineRegEx.Replace(regexStrWithHashCommentsReplaced, newLineReplacement);
      return regexStrWithNewLineCommentsReplaced;
    }

    /// <summary>
    /// Parses an AVS file pointed to by the passed in [filePath].
    /// </summary>
    public static ParseResult ParseFile(string filePath, out DSP_TYPE dspType, out List<IModuleDefinition> moduleDefinitions)
    {
      ParseResult result = new ParseResult();
      moduleDefinitions = new List<IModuleDefinition>();
      dspType = DSP_TYPE.UNKOWN;
      XDocument doclinq = null;
      try
      {
        // LoadDocument throws on unreadable or malformed XML, so the catch below is the only route
        // by which a bad file becomes a result rather than an exception.
        doclinq = LoadDocument(filePath);
      }
      catch (Exception e)
      {
        string msg = "Invalid AVS XML file format for file: " + filePath + "\r\n" + e.Message + "\r\n";
        result.SetResult(ParseResult.RESULT_TYPE.ERROR, ParseResult.ERROR_CODE.INVALID_FILE, msg);
        Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, msg + e.StackTrace);
        return result;
      }
      // The overload creates a new list and resets dspType itself, so the values assigned above
      // only matter on the early return after a load failure.
      return ParseFile(doclinq, out dspType, out moduleDefinitions);
    }

    /// <summary>
    /// A module that fails is left out and its reason is added to a combined message. The caller
    /// therefore gets partial output together with a WARNING-coded result instead of losing the
    /// whole document.
    /// </summary>
    public static ParseResult ParseFile(XDocument doc, out DSP_TYPE dspType, out List<IModuleDefinition> moduleDefinitions)
    {
      ParseResult result = new ParseResult();
      moduleDefinitions = new List<IModuleDefinition>();
      dspType = DSP_TYPE.UNKOWN;
      if (doc != null)
      {
        // this is the root node DSP
        XElement rootNode = doc.Element("DSP");
        // The root must be named exactly DSP; XML names are case-sensitive, so "dsp" falls into
        // this error.
        if (rootNode == null)
        {
          // then this is not a valid DSP AVS file
          result.SetResult(ParseResult.RESULT_TYPE.ERROR, ParseResult.ERROR_CODE.INVALID_FILE, "Invalid AVS XML file provided.");
          return result;
        }
        // make sure this AVS.xml has a DSP type attribute set correctly
        XAttribute procAttribute = rootNode.Attribute("ProcID");
        XAttribute dspTypeAttribute = rootNode.Attribute("type");
        XAttribute majorAttribute = rootNode.Attribute("Major_Version");
        XAttribute minorAttribute = rootNode.Attribute("Minor_Version");
        XAttribute branchAttribute = rootNode.Attribute("Branch_Version");
        XAttribute subBranchAttribute = rootNode.Attribute("SubBranch_Version");
        ushort? procId = null;
        // check for procID attribute to set dsp type
        bool noProc = true;
        if (procAttribute != null)
        {
          noProc = false;
          // ProcID takes precedence over the type attribute. ProcID="3" gives SDSP with procId 3.
          // Any value outside 1 to 4 leaves the type UNKOWN, and because noProc is already false,
          // the type attribute is then never consulted and the check below rejects the file.
          switch (ConverterUtils.ConvertStringToUI16(procAttribute.Value))
          {
            case 1: dspType = DSP_TYPE.ADSP; procId = 1; break;
            case 2: dspType = DSP_TYPE.MDSP; procId = 2; break;
            case 3: dspType = DSP_TYPE.SDSP; procId = 3; break;
            case 4: dspType = DSP_TYPE.CDSP; procId = 4; break;
            default: dspType = DSP_TYPE.UNKOWN; procId = null; break;
          }
        }

        if (dspTypeAttribute != null)
        {
          // if there isn't a procID set it
          if (noProc)
          {
            // Consulted only when ProcID is absent, and compared case-sensitively. WDSP and WHS
            // can only be reached this way, and they leave procId null, which is passed into every
            // module definition.
            switch (dspTypeAttribute.Value)
            {
              case "ADSP": dspType = DSP_TYPE.ADSP; procId = 1; break;
              case "MDSP": dspType = DSP_TYPE.MDSP; procId = 2; break;
              case "SDSP": dspType = DSP_TYPE.SDSP; procId = 3; break;
              case "CDSP": dspType = DSP_TYPE.CDSP; procId = 4; break;
              case "WDSP": dspType = DSP_TYPE.WDSP; procId = null; break;
              case "WHS": dspType = DSP_TYPE.WHS; procId = null; break;
              default: break;
            }
          }
        }

        // The type must be known before the modules are read, because ParseModuleInfo only builds
        // pin info for WDSP.
        if (dspType == DSP_TYPE.UNKOWN)
        {
          // no DSP type was found, so it can't be parsed and saved properly
          result.SetResult(ParseResult.RESULT_TYPE.ERROR, ParseResult.ERROR_CODE.INVALID_FILE, "No DSP type is found in imported AVS file");
          return result;
        }

        // grab module list
        XElement listModuleNode = rootNode.Element("MODULE_LIST");
        // Without MODULE_LIST the method returns the new, unchanged result and an empty list, with
        // no error text.
        if (listModuleNode != null)
        {
          StringBuilder errorMsg = new StringBuilder();

          IEnumerable<XElement> modules = listModuleNode.Elements("MODULE");
          // curErrorMsg collects the reasons for one module. It is copied into errorMsg only when
          // the module is skipped, so a module that succeeds adds nothing to the report.
          foreach (XElement module in modules)
          {
            // Get module attributes
            StringBuilder curErrorMsg = new StringBuilder();

            XAttribute nameAttribute = module.Attribute("name");
            XAttribute displayNameAttribute = module.Attribute("displayName");
            XAttribute descriptionAttribute = module.Attribute("description");
            XAttribute idAttribute = module.Attribute("id");
            XAttribute replacedByAttribute = module.Attribute("replacedBy");
            XAttribute deprecatedAttribute = module.Attribute("deprecated");
            XAttribute isAttributeStubbed = module.Attribute("isStubbed");

            // id and name are both required; either one missing skips the module before anything
            // else is read.
            if (idAttribute == null)
            {
              curErrorMsg.Append("Could not find module ID in " + module.ToString() + ". Ignoring parsing for this module!");
              errorMsg.Append(curErrorMsg);
              continue;
            }

            if (nameAttribute == null)
            {
              curErrorMsg.Append("Could not find module Name in " + module.ToString() + ". Ignoring parsing for this module!");
              errorMsg.Append(curErrorMsg);
              continue;
            }

            // Populate module info
            string moduleName = nameAttribute.Value;
            string displayName;
            if (displayNameAttribute == null)
            {
              Logger.Instance.Log(LogMsgTypes.Warning, LOGTAG, "Display name not found for " + moduleName);
              // Falls back to the internal name so that every definition has a display name; only
              // a warning is logged.
              displayName = nameAttribute.Value;
            }
            else
            {
              displayName = displayNameAttribute.Value;
            }
            // This prefix makes every later skip message show which module it belongs to.
            curErrorMsg.Append("Module: " + moduleName + "\r\n");

            // As with replacedBy, a conversion failure for the module id skips the module.
            uint moduleId;
            try
            {
              moduleId = ConverterUtils.ConvertIDStrToUInt32(idAttribute.Value);
            }
            catch
            {
              curErrorMsg.Append("Exception while parsing 'id' attribute. Ignoring parsing for this module!\r\n");
              errorMsg.Append(curErrorMsg);
              continue;
            }
            uint? replacedById = null;
            bool? isDeprecated = null;
            bool? isStubbed = null;
            string moduleDescription = string.Empty;

            if (descriptionAttribute != null)
            {
              moduleDescription = ClearCommentsInDescription(descriptionAttribute.Value);
            }

            if (replacedByAttribute != null)
            {
              try
              {
                replacedById = ConverterUtils.ConvertIDStrToUInt32(replacedByAttribute.Value);
              }
              catch
              {
                curErrorMsg.Append("Exception while parsing 'replaceBy' attribute. Ignoring parsing for this module!\r\n");
                errorMsg.Append(curErrorMsg);
                continue;
              }
            }

            // Only "true" in any letter case sets the flag. Any other value, or no attribute,
            // leaves it null rather than false; isStubbed below follows the same rule.
            if (deprecatedAttribute != null && deprecatedAttribute.Value.ToLower() == "true")
            {
              isDeprecated = true;
            }

            if (isAttributeStubbed != null && isAttributeStubbed.Value.ToLower() == "true")
            {
              isStubbed = true;
            }

            // Parse the module info
            DSPModuleInfo info = null;
            XElement moduleInfoXml = module.Element(@"MODULE_INFO");
            string moduleInfoMsg = "";
            // Besides the module info, this supplies the REPLACES id list. For a non-WDSP type,
            // info stays null but the call still succeeds.
            bool result_moduleInfo = ParseModuleInfo(dspType, moduleInfoXml, out info, out List<uint> replacedByModuleIdList, out moduleInfoMsg);
            if (!result_moduleInfo)
            {
              curErrorMsg.Append("Could not parse module info. Ignoring parsing for this module!\r\n" + moduleInfoMsg);
              errorMsg.Append(curErrorMsg);
              continue;
            }

            // For example, a module with id 0x10 whose REPLACES block lists ID 0x10 is rejected
            // here.
            if (replacedByModuleIdList.Contains(moduleId))
            {
              curErrorMsg.Append("A module cannot replace itself. Ignoring parsing for this module!\r\n");
              errorMsg.Append(curErrorMsg);
              continue;
            }

            // get tool policies
            XElement toolPolicies = moduleInfoXml.Element("TOOL_POLICIES");
            TOOL_POLICY toolPolicyValue = TOOL_POLICY.NO_SUPPORT;
            if (toolPolicies != null)
            {
              IEnumerable<XElement> policies = toolPolicies.Elements("POLICY");
              // The result depends on POLICY order. Only NO_SUPPORT, RTC, CALIBRATION and
              // RTC_READONLY are ever upgraded, so "rtc" then "rtc_readonly" stays RTC. "rtm" is
              // not recognised at module level.
              foreach (XElement policy in policies)
              {
                XAttribute nameAttrib = policy.Attribute("name");
                if (nameAttrib != null)
                {
                  // A trace: "calibration" sets CALIBRATION, and a later "rtc" upgrades it to
                  // CALIBRATION_AND_RTC. "rtc_readonly" followed by "calibration" gives
                  // CALIBRATION_AND_RTC_READONLY.
                  if (nameAttrib.Value.ToLower() == "rtc")
                  {
                    if (toolPolicyValue == TOOL_POLICY.CALIBRATION)
                    {
                      toolPolicyValue = TOOL_POLICY.CALIBRATION_AND_RTC;
                    }
                    else if (toolPolicyValue == TOOL_POLICY.NO_SUPPORT)
                    {
                      toolPolicyValue = TOOL_POLICY.RTC;
                    }
                  }
                  else if (nameAttrib.Value.ToLower() == "calibration")
                  {
                    if (toolPolicyValue == TOOL_POLICY.RTC)
                    {
                      toolPolicyValue = TOOL_POLICY.CALIBRATION_AND_RTC;
                    }
                    else if (toolPolicyValue == TOOL_POLICY.NO_SUPPORT)
                    {
                      toolPolicyValue = TOOL_POLICY.CALIBRATION;
                    }
                    else if (toolPolicyValue == TOOL_POLICY.RTC_READONLY)
                    {
                      toolPolicyValue = TOOL_POLICY.CALIBRATION_AND_RTC_READONLY;
                    }
                  }
                  else if (nameAttrib.Value.ToLower() == "rtc_readonly")
                  {
                    if (toolPolicyValue == TOOL_POLICY.CALIBRATION)
                    {
                      toolPolicyValue = TOOL_POLICY.CALIBRATION_AND_RTC_READONLY;
                    }
                    else if (toolPolicyValue == TOOL_POLICY.NO_SUPPORT)
                    {
                      toolPolicyValue = TOOL_POLICY.RTC_READONLY;
                    }
                  }
                }
              }
            }

            // module policy must be supported by at least one tool
            if (toolPolicyValue != TOOL_POLICY.NO_SUPPORT)
            {
              // Create a new module
              XElement moduleXml = module.Element(@"PARAMETER_LIST");
              string parseParamStr = "";
              // One bad parameter fails the whole list, and the module is skipped with the
              // specific reason appended.
              bool result_params = ParseParamList(moduleXml, out List<DSPParamDefinition> paramList, out parseParamStr);
              if (!result_params)
              {
                curErrorMsg.Append("Could not parse params. Ignoring parsing for this module!\r\n" + parseParamStr);
                errorMsg.Append(curErrorMsg);
                continue;
              }

              List<uint> paramIdsList = new List<uint>();
              List<IParamDefinition> paramIParamList = new List<IParamDefinition>();
              foreach (DSPParamDefinition pd in paramList)
              {
                paramIdsList.Add(pd.ParamId);
                paramIParamList.Add(pd);
              }
              // MODULE_TYPE is always UNKNOWN here. Only DSPParamDefinition entries reach the
              // definition, upcast to IParamDefinition.
              IModuleDefinition newModuleDef = new DSPModuleDefinition(moduleId, procId, moduleName, displayName, moduleDescription, replacedById, replacedByModuleIdList, isDeprecated, isStubbed, MODULE_TYPE.UNKNOWN, info, toolPolicyValue, paramIParamList);
              moduleDefinitions.Add(newModuleDef);
            }
          }

          if (errorMsg.Length > 0)
          {
            // ERROR type combined with the WARNING code marks a partial success: moduleDefinitions
            // still holds every module that parsed.
            result.SetResult(ParseResult.RESULT_TYPE.ERROR, ParseResult.ERROR_CODE.WARNING, errorMsg.ToString());
          }
        }
      }
      else
      {
        // then this is not a valid DSP AVS file
        result.SetResult(ParseResult.RESULT_TYPE.ERROR, ParseResult.ERROR_CODE.INVALID_FILE, "Invalid AVS XML file provided.");
      }

      return result;
    }

    /// <summary>
    /// Unlike ParseFile, this ignores ProcID entirely and matches only the type attribute,
    /// case-sensitively. A file with ProcID="1" and no type attribute reports UNKOWN here, yet
    /// ParseFile reads it as ADSP.
    /// </summary>
    public static ParseResult GetFileType(string filePath, out DSP_TYPE fileType)
    {
      fileType = DSP_TYPE.UNKOWN;
      ParseResult result = new ParseResult();
      XDocument doc = null;
      try
      {
        doc = LoadDocument(filePath);
      }
      catch (Exception e)
      {
        string msg = "Invalid AVS XML file format for file: " + filePath + "\r\n" + e.Message + "\r\n";
        result.SetResult(ParseResult.RESULT_TYPE.ERROR, ParseResult.ERROR_CODE.INVALID_FILE, msg);
        Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, msg + e.StackTrace);
        // Only a load failure changes the result; an unknown or missing type still returns the
        // untouched new ParseResult with fileType UNKOWN.
        return result;
      }


      //// Parse the file
      if (doc != null)
      {
        // this is the root node DSP
        XElement rootNode = doc.Element("DSP");
        if (rootNode != null)
        {
          // get the type attribute
          XAttribute dspTypeAttribute = rootNode.Attribute("type");
          if (dspTypeAttribute != null)
          {
            if (dspTypeAttribute.Value == "ADSP")
            {
              fileType = DSP_TYPE.ADSP;
            }
            else if (dspTypeAttribute.Value == "WDSP")
            {
              fileType = DSP_TYPE.WDSP;
            }
            else if (dspTypeAttribute.Value == "CDSP")
            {
              fileType = DSP_TYPE.CDSP;
            }
            else if (dspTypeAttribute.Value == "MDSP")
            {
              fileType = DSP_TYPE.MDSP;
            }
            else if (dspTypeAttribute.Value == "SDSP")
            {
              fileType = DSP_TYPE.SDSP;
            }
            else if (dspTypeAttribute.Value == "WHS")
            {
              fileType = DSP_TYPE.WHS;
            }
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Reads the whole file into memory. The reader is disposed when the using block ends, after
    /// XDocument.Load has consumed all of it. Exceptions are left to the callers, which catch them.
    /// </summary>
    private static XDocument LoadDocument(string filePath)
    {
      XmlReaderSettings settings = new XmlReaderSettings();
      // Allows an inline DTD, so entities declared in the document are expanded. The null resolver
      // means no external DTD or entity is fetched, and entity expansion is capped at 10,000,000
      // characters in total.
      settings.DtdProcessing = DtdProcessing.Parse;
      settings.XmlResolver = null;
      settings.MaxCharactersFromEntities = 10000000;
      // Drops whitespace-only text nodes, so Elements() and Count() below see only real child
      // elements.
      settings.IgnoreWhitespace = true;
      using (XmlReader reader = XmlReader.Create(filePath, settings))
      {
        return XDocument.Load(reader);
      }
    }

    /// <summary>
    /// Builds a DSPParamDefinition for each supported top-level PARAMETER. It returns false with a
    /// message on the first parameter that fails; paramList may then hold a partial list, which the
    /// caller discards.
    /// </summary>
    private static bool ParseParamList(XElement paramListNode, out List<DSPParamDefinition> paramList, out string errorMsg)
    {
      paramList = new List<DSPParamDefinition>();
      if (paramListNode == null)
      {
        errorMsg = "Could not find param list.";
        return false;
      }

      IEnumerable<XElement> paramsUn = paramListNode.Elements("PARAMETER");
      List<XElement> paramsWithSubStruct = new List<XElement>();
      List<XElement> paramsNoSubStruct = new List<XElement>();

      // The mere presence of isSubStruct, whatever its value, moves a parameter out of the build
      // list. Those elements are only passed to BaseElementFactory so that config elements can
      // refer to them.
      foreach (XElement p in paramsUn)
      {
        if (p.Attribute("isSubStruct") != null)
        {
          paramsWithSubStruct.Add(p);
        }
        else
        {
          paramsNoSubStruct.Add(p);
        }
      }

      foreach (XElement param in paramsNoSubStruct)
      {
        // get tool policies
        TOOL_POLICY toolPolicyValue = TOOL_POLICY.NO_SUPPORT;
        XElement toolPolicies = param.Element("TOOL_POLICIES");
        if (toolPolicies != null)
        {
          IEnumerable<XElement> policies = toolPolicies.Elements("POLICY");
          foreach (XElement policy in policies)
          {
            XAttribute nameAttrib = policy.Attribute("name");
            if (nameAttrib != null)
            {
              // "rtm" overwrites whatever came before it, and no later branch upgrades RTM. So
              // both "rtc" then "rtm" and "rtm" then "rtc" end as RTM.
              if (nameAttrib.Value.ToLower() == "rtm")
              {
                toolPolicyValue = TOOL_POLICY.RTM;
              }
              else if (nameAttrib.Value.ToLower() == "rtc")
              {
                if (toolPolicyValue == TOOL_POLICY.CALIBRATION)
                {
                  toolPolicyValue = TOOL_POLICY.CALIBRATION_AND_RTC;
                }
                else if (toolPolicyValue == TOOL_POLICY.NO_SUPPORT)
                {
                  toolPolicyValue = TOOL_POLICY.RTC;
                }
              }
              else if (nameAttrib.Value.ToLower() == "calibration")
              {
                if (toolPolicyValue == TOOL_POLICY.RTC)
                {
                  toolPolicyValue = TOOL_POLICY.CALIBRATION_AND_RTC;
                }
                else if (toolPolicyValue == TOOL_POLICY.NO_SUPPORT)
                {
                  toolPolicyValue = TOOL_POLICY.CALIBRATION;
                }
                else if (toolPolicyValue == TOOL_POLICY.RTC_READONLY)
                {
                  toolPolicyValue = TOOL_POLICY.CALIBRATION_AND_RTC_READONLY;
                }
              }
              else if (nameAttrib.Value.ToLower() == "rtc_readonly")
              {
                if (toolPolicyValue == TOOL_POLICY.CALIBRATION)
                {
                  toolPolicyValue = TOOL_POLICY.CALIBRATION_AND_RTC_READONLY;
                }
                else if (toolPolicyValue == TOOL_POLICY.NO_SUPPORT)
                {
                  toolPolicyValue = TOOL_POLICY.RTC_READONLY;
                }
              }
            }
          }
        }

        // Unsupported parameters are skipped before the required-attribute checks, so a missing
        // name or pid on them causes no error.
        if (toolPolicyValue == TOOL_POLICY.NO_SUPPORT)
        {
          // don't build a param if it's not supported
          continue;
        }

        XAttribute nameAttribute = param.Attribute("name");
        XAttribute descriptionAttribute = param.Attribute("description");
        XAttribute pidAttribute = param.Attribute("pid");
        XAttribute versionAttribute = param.Attribute("version");
        XAttribute maxSizeAttribute = param.Attribute("maxSize");
        XAttribute rawDataAttribute = param.Attribute("rawData");
        XAttribute isDeprecatedAttribute = param.Attribute("deprecated");
        XAttribute hideAttribute = param.Attribute("hide");
        XAttribute readOnlyAttribute = param.Attribute("readOnly");

        // name, pid and maxSize are required; missing any of them fails the entire parameter list,
        // and with it the module.
        if (nameAttribute == null)
        {
          errorMsg = "Could not find param name in \r\n" + param;
          return false;
        }

        if (pidAttribute == null)
        {
          errorMsg = "Could not find param id in \r\n" + param;
          return false;
        }

        if (maxSizeAttribute == null)
        {
          errorMsg = "Could not find max size in \r\n" + param;
          return false;
        }

        // Get Param Attributes

        string paramName = nameAttribute.Value;

        string paramDescription = "";
        if (descriptionAttribute != null)
        {
          paramDescription = ClearCommentsInDescription(descriptionAttribute.Value);
        }

        uint paramId = ConverterUtils.ConvertIDStrToUInt32(pidAttribute.Value);
        uint? version = null;
        uint? offset = null;
        uint? size = null;
        uint paramMaxSize = ConverterUtils.ConvertIDStrToUInt32(maxSizeAttribute.Value);
        bool isRawData = false;
        bool isDeprecated = false;
        bool isHidden = false;
        bool isReadOnly = false;

        if (versionAttribute != null)
        {
          version = ConverterUtils.ConvertIDStrToUInt32(versionAttribute.Value);
        }

        // Case-insensitive, like the ToLower comparisons used for the other flags.
        if (rawDataAttribute != null && rawDataAttribute.Value.Equals("true", StringComparison.OrdinalIgnoreCase))
        {
          isRawData = true;
        }

        if (isDeprecatedAttribute != null && isDeprecatedAttribute.Value.ToLower() == "true")
        {
          isDeprecated = true;
        }

        if (hideAttribute != null && hideAttribute.Value.ToLower() == "true")
        {
          isHidden = true;
        }

        if (readOnlyAttribute != null && readOnlyAttribute.Value.ToLower() == "true")
        {
          isReadOnly = true;
        }

        // Go over children and build Param.
        List<IBaseElement> elementsList = new List<IBaseElement>();
        List<DefaultDataDependencies> defDataDependencies = new List<DefaultDataDependencies>();
        bool foundVersionElement = false;

        // All child elements are visited in document order; names other than the three handled
        // below are ignored.
        foreach (XElement el in param.Elements())
        {
          // check for old avs file format with no parent element
          if (version.HasValue && !foundVersionElement)
          {
            XAttribute isVersionAttribute = el.Attribute("isVersion");
            XAttribute byteOffsetAttribute = el.Attribute("byteOffset");
            XAttribute byteSizeAttribute = el.Attribute("byteSize");
            if (isVersionAttribute != null && byteOffsetAttribute != null && byteSizeAttribute != null)
            {
              offset = ConverterUtils.ConvertIDStrToUInt32(byteOffsetAttribute.Value);
              size = ConverterUtils.ConvertIDStrToUInt32(byteSizeAttribute.Value);
              foundVersionElement = true;
            }
          }

          if (el.Name == "TOOL_POLICIES")
          {
            // this has already been parsed
            continue;
          }
          else if (el.Name == "CONFIG_ELEMENT")
          {
            string parseElementStr = "";
            // paramsWithSubStruct is passed so the factory can resolve sub-structure references. A
            // null return means the element could not be built, and its text is added to the
            // error.
            IBaseElement currentElement = BaseElementFactory.GetElementAvsXml(el, paramsWithSubStruct, out parseElementStr);
            if (currentElement == null)
            {
              errorMsg = "PID: " + paramName + "\r\nUnable to parse following element:" + parseElementStr + "\r\n" + el;
              return false;
            }
            elementsList.Add(currentElement);
          }
          else if (el.Name == "DEFAULT_DEPENDENCIES")
          {
            foreach (XElement ddElement in el.Elements())
            {
              // Each child of DEFAULT_DEPENDENCIES becomes one entry, whatever its name.
              defDataDependencies.Add(new DefaultDataDependencies(ddElement));
            }
          }
        }

        // check to make sure version attribute can be paired with isVersion element
        if (versionAttribute != null && !foundVersionElement)
        {
          errorMsg = "PID: " + paramName + "\r\nFound version attribute but isVersion attribute is not present!";
          return false;
        }

        try
        {
          // Linking runs only after every element of the parameter has been collected, so links
          // can point at elements that appear later. Exceptions from linking or from the
          // constructor are caught, logged and turned into a failed parameter list.
          BaseElementFactory.LinkElementsForDynamicArrays(elementsList);
          BaseElementFactory.LinkElementsForFomulaOrDependent(elementsList);

          DSPParamDefinition paramDef = new DSPParamDefinition(paramId, paramName, paramDescription, version, paramMaxSize, toolPolicyValue, elementsList, offset, size, isRawData, defDataDependencies, isDeprecated, isHidden, isReadOnly);

          paramList.Add(paramDef);
        }
        catch (Exception e)
        {
          errorMsg = "PID: " + paramName + " contains some wrong data structure!\r\n";
          Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, errorMsg + e.Message);
          return false;
        }
      }
      // Assigned only on success, since every earlier return sets its own message.
      errorMsg = "";
      return true;
    }

    /// <summary>
    /// Collects the REPLACES ids for every DSP type, but builds DSPModuleInfo only for WDSP; for
    /// other types moduleInfo stays null and the method returns true.
    /// </summary>
    private static bool ParseModuleInfo(DSP_TYPE dspType, XElement moduleInfoXml, out DSPModuleInfo moduleInfo, out List<uint> replacesModuleList, out string msg)
    {
      moduleInfo = null;
      replacesModuleList = new List<uint> { };

      if (moduleInfoXml == null)
      {
        msg = "Could not find module info.";
        return false;
      }

      XElement replacesElement = moduleInfoXml.Element("REPLACES");
      if (replacesElement != null)
      {
        IEnumerable<XElement> replaceModules = replacesElement.Elements("REPLACE_ID");
        foreach (XElement replaceModule in replaceModules)
        {
          // "id".ToUpper() is "ID", and attribute lookup is case-sensitive, so only an attribute
          // spelled ID matches. REPLACE_ID entries without it are skipped silently.
          XAttribute replaceCaseInsensitiveIdAttribute = replaceModule.Attribute("id".ToUpper());
          if (replaceCaseInsensitiveIdAttribute != null)
          {
            uint val = ConverterUtils.ConvertIDStrToUInt32(replaceCaseInsensitiveIdAttribute.Value);
            replacesModuleList.Add(val);
          }
        }
      }

      // Go over PIN_INFO
      if (dspType == DSP_TYPE.WDSP)
      {
        // For WDSP, pidFwk, PIN_INFO, both pin lists and the pin type are all required; the first
        // one missing fails the module.
        XAttribute pidFwkAttribute = moduleInfoXml.Attribute("pidFwk");
        if (pidFwkAttribute == null)
        {
          msg = "Could not find pidFwk attribute.";
          return false;
        }

        XElement pinInfoXml = moduleInfoXml.Element("PIN_INFO");
        if (pinInfoXml == null)
        {
          msg = "Could not find pin info.";
          return false;
        }

        XElement inputPins = pinInfoXml.Element("INPUT_PINS");
        XElement outputPins = pinInfoXml.Element("OUTPUT_PINS");

        XAttribute pinInfoTypeXml = pinInfoXml.Attribute("type");

        // must have both input and output pins
        if (inputPins == null || outputPins == null)
        {
          msg = "Could not find input/output pins.";
          return false;
        }

        if (pinInfoTypeXml == null)
        {
          msg = "Could not find pin info type.";
          return false;
        }

        uint pidFwk = ConverterUtils.ConvertIDStrToUInt32(pidFwkAttribute.Value);
        // Always 0 here; no attribute is read for the module version.
        ushort moduleVersion = 0;

        PIN_TYPE pinType;

        // The pin type is matched case-insensitively: "Static" and "STATIC" both give STATIC. Any
        // other value fails.
        if (pinInfoTypeXml.Value.ToLower() == "static")
        {
          pinType = PIN_TYPE.STATIC;
        }
        else if (pinInfoTypeXml.Value.ToLower() == "dynamic")
        {
          pinType = PIN_TYPE.DYNAMIC;
        }
        else
        {
          msg = "Unknown pin info type: " + pinInfoTypeXml.Value;
          return false;
        }

        // Go over INPUT_PINS
        Pin inputPin;
        // ParsePins logs the specific reason and returns only a bool, so the message passed back
        // here stays generic.
        bool inputPins_result = ParsePins(inputPins, out inputPin);
        if (!inputPins_result)
        {
          msg = "Unable to parse input pins.";
          return false;
        }

        Pin outputPin;
        bool outputPins_result = ParsePins(outputPins, out outputPin);
        if (!outputPins_result)
        {
          msg = "Unable to parse output pins.";
          return false;
        }

        PinInfo pinInfo = new PinInfo(pinType, inputPin, outputPin);

        moduleInfo = new DSPModuleInfo(pidFwk, moduleVersion, pinInfo);
      }

      msg = "";
      return true;
    }

    /// <summary>
    /// Every child element counts as a pin, whatever its name. Each needs an id and a name, and ids
    /// must be unique after conversion to ushort.
    /// </summary>
    private static bool ParsePins(XElement pinsNode, out Pin pin)
    {
      pin = null;
      uint pinIdSize = 0;
      uint max = 0;
      Dictionary<ushort, string> pinList = new Dictionary<ushort, string>();

      foreach (XElement pinElement in pinsNode.Elements())
      {
        XAttribute nameAttrib = pinElement.Attribute("name");
        XAttribute idAttrib = pinElement.Attribute("id");
        if (idAttrib == null || idAttrib.Value == null)
        {
          Logger.Instance.Log(LogMsgTypes.Warning, LOGTAG, "Unable to find ID attribute.");
          return false;
        }
        else if (nameAttrib == null || nameAttrib.Value == null)
        {
          Logger.Instance.Log(LogMsgTypes.Warning, LOGTAG, "Unable to find name attribute.");
          return false;
        }
        ushort pinId = ConverterUtils.ConvertStringToUI16(idAttrib.Value);
        // A repeated pin id fails the pin list, so the module is skipped.
        if (pinList.ContainsKey(pinId))
        {
          Logger.Instance.Log(LogMsgTypes.Warning, LOGTAG, "Duplicate pin ID: " + pinId);
          return false;
        }
        pinList.Add(pinId, nameAttrib.Value);
      }

      // pinIdSize and max are required only when at least one pin exists. An empty INPUT_PINS or
      // OUTPUT_PINS yields a Pin with size 0, max 0 and an empty map.
      if (pinsNode.Elements().Count() > 0)
      {
        XAttribute pinIdSizeAttribute = pinsNode.Attribute("pinIdSize");
        XAttribute maxAttribute = pinsNode.Attribute("max");

        if (pinIdSizeAttribute == null)
        {
          Logger.Instance.Log(LogMsgTypes.Warning, LOGTAG, "Unable to find pin size attribute.");
          return false;
        }

        if (maxAttribute == null)
        {
          Logger.Instance.Log(LogMsgTypes.Warning, LOGTAG, "Unable to find max attribute.");
          return false;
        }

        pinIdSize = ConverterUtils.ConvertIDStrToUInt32(pinIdSizeAttribute.Value);
        max = ConverterUtils.ConvertIDStrToUInt32(maxAttribute.Value);
      }

      pin = new Pin(pinIdSize, max, pinList);

      return true;
    }

    /// <summary>
    /// Static field initializers run in declaration order, so both patterns must stay above the
    /// Regex fields built from them.
    /// </summary>
    private static string hashPattern = @"#\[\s*#\]";
    private static string hashReplacement = @"";
    /// <summary>
    /// The third alternative is an escaped backslash followed by n: it matches the two literal
    /// characters, not a newline.
    /// </summary>
    private static string newLinePattern = @"\r\n?|\\n";
    private static string newLineReplacement = Environment.NewLine;
    private static Regex hashRegEx = new Regex(hashPattern);
    private static Regex newLineRegEx = new Regex(newLinePattern);

    /// <summary>
    /// Tag passed to every Logger call in this class.
    /// </summary>
    private static string LOGTAG = "AvsFileParser";
  }
}
