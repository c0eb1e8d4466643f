/*
 * Builds the calibration editor and the topology block a host shows for one module's parameter
 * payloads, keyed by PID. The public GetCalibrationView reduces volume data to its first step and
 * calls the protected overload. It then wires the resulting holder's events to the virtual
 * handlers at the end of the class. Both the protected overload and GetTopologyViewBlock first ask
 * the host's definitions manager for a structured module definition. Failing that, they pick a
 * module version with GetMIDVersion and build a PID-to-XmlNode definition map from module
 * definition XML and the interface database, or else from host-side XML. The constructor sets the
 * logger, module infos, database and Utils that every lookup shares.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Windows.Controls;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using IModuleInfo = obviro.mm.avt.FeaturePluginHost.IModuleInfo;
using obviro.mm.avt.BaseFeaturePluginNS.Utility;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.HelpWindowUtilsNS;

namespace obviro.mm.avt.BaseFeaturePluginNS.CalibrationView
{
    /// <summary>
    /// Base IFP_CalibrationView whose virtual members let a derived plugin change several
    /// behaviours: how an interface definition is chosen for a payload, whether batch copy is
    /// offered, how payload bytes map to checkbox state, and how holder events are handled. These
    /// members are GetInterfaceDefinition, GetBatchCopyFunctionPointer,
    /// GetBatchCopyAllowedPIdsList, the checkbox methods and the event handlers. The constructor is
    /// protected, so instances come only from derived classes.
    /// </summary>
    public class BaseFPCalibrationView : IFP_CalibrationView
    {
        // ---------------------------------------------------------------------
        // Variable Declarations
        // ---------------------------------------------------------------------
        #region Variable Declarations

        static List<string> ToBeCopiedInterfaceAttributes = new List<string>() { "info", "readonly", "hide" };

        /// <summary>
        /// Checkbox Enable/Disable PIDs - GUI Control with Update Of Enable/Disable Status
        /// </summary>
        protected List<UInt32> _checkBoxEnablePIds;

        /// <summary>
        /// Logger
        /// </summary>
        protected ILogger _logger;

        /// <summary>
        /// Active Logport On Which Logs will be Outputted.
        /// </summary>
        protected string _mainLogControlId;

        /// <summary>
        /// Module Infos List. Module Info Provides Details on
        /// Module Definitions and PIDData.
        /// </summary>
        protected ReadOnlyCollection<IModuleInfo> _moduleInfosList;

        /// <summary>
        /// Interface Definitions Database Of AVT
        /// </summary>
        protected InterfaceDefinitionsDatabase _interfaceDefDb;

        /// <summary>
        /// Xml Parser Utils Instance
        /// </summary>
        protected Utils _utilsInstance;

        #endregion

        // ---------------------------------------------------------------------
        // Public Methods
        // ---------------------------------------------------------------------
        #region Public Methods

        /// <summary>
        /// Generates a Ready to Use a CalibrationView. CalibrationView is the
        /// User Interface the showup to the User Displaying the Module Data found
        /// in PalData.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="featurePluginHost"></param>
        /// <param name="indices"></param>
        /// <param name="moduleData"></param>
        /// <param name="CalViewControl"></param>
        /// <returns></returns>
        public virtual FPResult GetCalibrationView(ICalViewDataContext context, IFeaturePluginHost featurePluginHost, Dictionary<CALTABLE_INDEX, uint> indices, IModuleData moduleData, out ICalViewControl CalViewControl)
        {
            // Volume data keeps one PID-to-payload map per volume step. The view is built from one
            // step only, and the full step map is handed to the wrapper afterwards.
            if (moduleData is IVolumeModuleData)
            {
                IVolumeModuleData volumeModuleData = moduleData as IVolumeModuleData;

                Dictionary<uint, Dictionary<uint, byte[]>> mapOfAllVolumeStepsToPayload;
                // The outer key is the step and the inner map is PID to payload bytes.
                volumeModuleData.GetAllPIDData(out mapOfAllVolumeStepsToPayload);

                // First() takes whichever step the dictionary enumerates first and throws
                // InvalidOperationException when the step map is empty. Wrapping that step's map
                // in ModuleData lets the protected overload treat it like plain module data.
                ModuleData mData = new ModuleData(mapOfAllVolumeStepsToPayload.First().Value);
                ICalViewsHolder calViewHolder;
                // The out argument is an ICalViewsHolder, so overload resolution picks the
                // protected GetCalibrationView rather than this public one.
                FPResult result = GetCalibrationView(context, featurePluginHost, indices, mData, out calViewHolder);

                // A failed build leaves CalViewControl null. Unlike the plain branch, the inner
                // holder is not checked for null before being wrapped.
                if (result.Code == FPResult.ERROR_CODE.SUCCESS)
                {
                    // The wrapper receives both the holder built from the first step and every
                    // step's payload. Events are subscribed on the wrapper, not on the inner
                    // holder, so handlers see the wrapper as sender.
                    ICalViewsHolder tempCalViewHolder = new VolumeCalViewsHolder(calViewHolder, mapOfAllVolumeStepsToPayload);
                    tempCalViewHolder.OnCalibrationDataModified += OnCalViewHolderCalibDataModified;
                    tempCalViewHolder.OnCalViewTabSelectionChanged += OnCalViewTabSelectionChanged;
                    tempCalViewHolder.OnHelpRequested += OnHelpRequested;
                    CalViewControl = tempCalViewHolder;
                }
                else
                {
                    CalViewControl = null;
                }

                return result;
            }
            else
            {
                ICalViewsHolder calViewsHolder;
                // As in the volume branch, the ICalViewsHolder out argument selects the protected
                // overload.
                FPResult returnResult = GetCalibrationView(context, featurePluginHost, indices, moduleData, out calViewsHolder);

                // Success alone is not enough; a null holder also yields a null control. When
                // UpdatePayloadToView fails, the protected overload returns a non-success code,
                // and the holder it built is dropped here.
                if (returnResult.Code == FPResult.ERROR_CODE.SUCCESS && calViewsHolder != null)
                {
                    // Data changes are relayed to sibling controllers by
                    // OnCalViewHolderCalibDataModified, tab changes reach an empty virtual hook,
                    // and help requests open the help window.
                    calViewsHolder.OnCalibrationDataModified += OnCalViewHolderCalibDataModified;
                    calViewsHolder.OnCalViewTabSelectionChanged += OnCalViewTabSelectionChanged;
                    calViewsHolder.OnHelpRequested += OnHelpRequested;
                    CalViewControl = calViewsHolder;
                }
                else
                {
                    CalViewControl = null;
                }

                return returnResult;
            }
        }

        /// <summary>
        /// Generates a Ready to Use a Topology Block. This block will be displayed 
        /// in the topology.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="featurePluginHost"></param>
        /// <param name="indices"></param>
        /// <param name="moduleData"></param>
        /// <param name="TPViewBlockControl"></param>
        /// <returns></returns>
        public virtual FPResult GetTopologyViewBlock(ICalViewDataContext context, IFeaturePluginHost featurePluginHost, Dictionary<CALTABLE_INDEX, uint> indices, bool showInstanceId, IModuleData moduleData,
                                                      out TopologyBlockControl TPViewBlockControl)
        {

            // Without a MODULE index there is no module to describe, so no block is produced and
            // an error result is returned.
            if (indices.ContainsKey(CALTABLE_INDEX.MODULE) == false)
            {
                TPViewBlockControl = null;
                _logger.Log(LogMsgTypes.Error, GetType().Name, "Could Not Find Index for Type Module/Table in indices Dictionary");
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INDICE_COMBINATION, "Could Not Find Index for Type Module/Table in indices Dictionary");
            }

            // The indexer is reached only after ContainsKey succeeded, so it cannot throw here.
            uint moduleId = indices[CALTABLE_INDEX.MODULE];

            IModuleDefinition moduleDefinition = null;

            // The instance-aware lookup needs both an INSTANCE index and a non-zero TopologyId;
            // every other combination looks up by module id alone. The FPResult values are not
            // inspected; a null moduleDefinition is what marks a failed lookup.
            if (indices.ContainsKey(CALTABLE_INDEX.INSTANCE))
            {
                if (context.TopologyId != 0)
                {
                    FPResult tempResult = featurePluginHost.hDefinitionsManager.GetModuleDefinition(context.TopologyId, moduleId, indices[CALTABLE_INDEX.INSTANCE], out moduleDefinition);
                }
                else
                {
                    FPResult tempResult = featurePluginHost.hDefinitionsManager.GetModuleDefinition(moduleId, out moduleDefinition);
                }
            }
            else
            {
                FPResult tempResult = featurePluginHost.hDefinitionsManager.GetModuleDefinition(moduleId, out moduleDefinition);
            }
            // The display name comes from the structured definition when one was found. Otherwise
            // GetModuleName runs its own fallback chain of host definition, host XML name
            // attribute, module info name and finally a MID_ string.
            string moduleName = "";

            if (moduleDefinition != null)
            {
                moduleName = moduleDefinition.ModuleDisplayName;
            }
            else
            {
                moduleName = GetModuleName(moduleId, featurePluginHost.hDefinitionsManager);
            }
            // With showInstanceId set and an INSTANCE index present, a module named Mixer at
            // instance 3 becomes Mixer_3.
            if (showInstanceId && indices.ContainsKey(CALTABLE_INDEX.INSTANCE))
            {
                moduleName += "_" + indices[CALTABLE_INDEX.INSTANCE].ToString();
            }

            // Null means neither a structured nor an XML definition was found. Every
            // ShowDeprecationNotification call below is then skipped, while true and false are
            // both passed on.
            bool? deprecated = IsModuleDeprecated(moduleId, featurePluginHost.hDefinitionsManager);

            Dictionary<uint, byte[]> PID_DataMap;
            moduleData.GetAllPIDData(out PID_DataMap);

            // No payload map means there is nothing to inspect for checkbox or database-combobox
            // content. A plain text block is returned straight away, without any deprecation
            // notice.
            if (PID_DataMap == null)
            {
                TextBlockTopologyControl textTPControl = new TextBlockTopologyControl(context.Mode, indices, moduleData, moduleName);
                TPViewBlockControl = textTPControl;
                return new FPResult();
            }

            bool isCheckBoxPid = false;
            uint checkBoxPId = 0;
            // Stops at the first payload PID found in _checkBoxEnablePIds. When several match, the
            // dictionary's enumeration order decides which one becomes the checkbox.
            foreach (uint currPId in PID_DataMap.Keys)
            {
                if (_checkBoxEnablePIds.Contains(currPId))
                {
                    checkBoxPId = currPId;
                    isCheckBoxPid = true;
                    break;
                }
            }

            uint moduleVersion;
            // On failure moduleVersion is 0, so the lookup that follows searches the module infos
            // for version 0 of this MID.
            bool retValue = GetMIDVersion(context.Mode, moduleId, PID_DataMap, out moduleVersion);
            if (retValue == false)
            {
                _logger.Log(LogMsgTypes.Warning, GetType().Name, "Unable to determine the Module Version from Payload for Module Id = " + ConverterUtils.ConvertIDUInt32ToStr(moduleId) +
                    ". It could be a OpenDSPModule for which module version will not exist");
            }

            // Null when no module info matches this MID and version. The host's XML definition
            // string is then tried instead, which reads only its DATA_VIEW interfaces.
            Dictionary<uint, XmlNode> interfaceIdToXmlDefMap = GetInterfaceIdToXmlDefMap(context.Mode, moduleId, moduleVersion, PID_DataMap);
            if (interfaceIdToXmlDefMap == null)
            {
                _logger.Log(LogMsgTypes.Warning, GetType().Name, "Could not find Module Definition in the FeaturePlugin");
                string moduleDefXmlStr;
                if (featurePluginHost.hDefinitionsManager.GetModuleDefinition(moduleId, out moduleDefXmlStr).Code == FPResult.ERROR_CODE.SUCCESS && moduleDefXmlStr != null)
                {
                    interfaceIdToXmlDefMap = GetInterfaceIdToXmlDefMap(moduleDefXmlStr, featurePluginHost.hDefinitionsManager);
                    if (interfaceIdToXmlDefMap == null)
                    {
                        _logger.Log(LogMsgTypes.Warning, GetType().Name, "Could not find Module Definition Even from the Host Side");
                    }
                }
                else
                {
                    _logger.Log(LogMsgTypes.Warning, GetType().Name, "Could not find Module Definition even on the host side");
                }
            }

            // The scan finds the first non-hidden interface holding a CONFIG_ELEMENT whose showDB
            // matches the XPath. It records that interface's id and the element's position among
            // its child nodes.
            bool DAQIFoundFlag = false;
            uint DAQIId = 0;
            int index = -1;

            if (interfaceIdToXmlDefMap != null)
            {
                foreach (uint currInterfaceId in interfaceIdToXmlDefMap.Keys)
                {
                    System.Xml.XmlNode currInterfaceXmlNode = interfaceIdToXmlDefMap[currInterfaceId];
                    // Here only hide="true" skips an interface, whereas GetMIDVersion drops an
                    // interface for any hide attribute regardless of value.
                    if (currInterfaceXmlNode.Attributes["hide"] != null && currInterfaceXmlNode.Attributes["hide"].Value == "true")
                    {
                        continue;
                    }
                    string xPath = "CONFIG_ELEMENT[@showDB='Q12' or @showDB='Q13']";
                    XmlNode node = currInterfaceXmlNode.SelectSingleNode(xPath);
                    if (node != null)
                    {
                        DAQIFoundFlag = true;
                        DAQIId = currInterfaceId;
                        // The index counts every child node, including comments and text, because
                        // DbComboBoxInfo and the showDB read below address the element through
                        // ChildNodes[index].
                        for (int i = 0; i < currInterfaceXmlNode.ChildNodes.Count; i++)
                        {
                            if (currInterfaceXmlNode.ChildNodes[i] == node)
                            {
                                index = i;
                                break;
                            }
                        }
                        // Only the first matching interface in dictionary order is used, even if
                        // others also qualify.
                        break;
                    }
                }
                if (DAQIFoundFlag)
                {
                    XmlNode DAQIXmlNode = interfaceIdToXmlDefMap[DAQIId];

                    int qValue;
                    // Substring(1) drops the first character of the showDB value, so Q12 becomes
                    // the number 12.
                    int.TryParse(DAQIXmlNode.ChildNodes[index].Attributes["showDB"].Value.Substring(1), out qValue);

                    DbComboBoxInfo comboBoxInfo = new DbComboBoxInfo(DAQIId, index, DAQIXmlNode, qValue);

                    // The checkbox and the combobox share one block. The checkbox PID must have an
                    // entry in the definition map, otherwise the indexer throws
                    // KeyNotFoundException.
                    if (isCheckBoxPid)
                    {
                        bool isChecked = GetCheckBoxCheckStatusBasedOnPayload(checkBoxPId, PID_DataMap[checkBoxPId]);
                        XmlNode node = interfaceIdToXmlDefMap[checkBoxPId];
                        bool isEnabled = true;
                        // Only the exact value true makes the checkbox read-only; any other value
                        // or a missing attribute leaves it enabled.
                        if (node.Attributes["readonly"] != null && node.Attributes["readonly"].Value.Equals("true"))
                        {
                            isEnabled = false;
                        }
                        DbComboboxTopologyControl dbComboboxTopologyControl = new DbComboboxTopologyControl(context.Mode, indices, moduleData, moduleName,
                            comboBoxInfo, _utilsInstance, isChecked, checkBoxPId, isEnabled);
                        if (deprecated != null)
                        {
                            dbComboboxTopologyControl.ShowDeprecationNotification((bool)deprecated);
                        }
                        // A click writes the new state back into byte 0 of that PID's payload
                        // through the virtual handler.
                        dbComboboxTopologyControl.OnCheckBoxValueChanged += new OnCheckBoxChangedDelegate(checkBoxTopologyControl_OnCheckBoxValueChanged);
                        TPViewBlockControl = dbComboboxTopologyControl;
                    }
                    else
                    {
                        DbComboboxTopologyControl dbComboboxTopologyControl = new DbComboboxTopologyControl(context.Mode, indices, moduleData, moduleName, comboBoxInfo, _utilsInstance);
                        if (deprecated != null)
                        {
                            dbComboboxTopologyControl.ShowDeprecationNotification((bool)deprecated);
                        }
                        TPViewBlockControl = dbComboboxTopologyControl;
                    }
                }
                else
                {
                    // No showDB element was found, so the block is either a checkbox or plain
                    // text.
                    if (isCheckBoxPid)
                    {
                        bool isChecked = GetCheckBoxCheckStatusBasedOnPayload(checkBoxPId, PID_DataMap[checkBoxPId]);
                        CheckBoxTopologyControl checkBoxTopologyControl = new CheckBoxTopologyControl(context.Mode, indices, moduleData, checkBoxPId, isChecked, moduleName);
                        if (deprecated != null)
                        {
                            checkBoxTopologyControl.ShowDeprecationNotification((bool)deprecated);
                        }
                        checkBoxTopologyControl.OnCheckBoxValueChanged += new OnCheckBoxChangedDelegate(checkBoxTopologyControl_OnCheckBoxValueChanged);
                        XmlNode node = interfaceIdToXmlDefMap[checkBoxPId];
                        // Read-only is applied after construction here, whereas the combobox block
                        // receives it as a constructor argument.
                        if (node.Attributes["readonly"] != null && node.Attributes["readonly"].Value.Equals("true"))
                        {
                            checkBoxTopologyControl.IsEnabled = false;
                        }
                        TPViewBlockControl = checkBoxTopologyControl;
                    }
                    else
                    {
                        TextBlockTopologyControl textTPControl = new TextBlockTopologyControl(context.Mode, indices, moduleData, moduleName);
                        if (deprecated != null)
                        {
                            textTPControl.ShowDeprecationNotification((bool)deprecated);
                        }
                        TPViewBlockControl = textTPControl;
                    }
                }
            }
            else if (moduleDefinition != null)
            {
                if (isCheckBoxPid)
                {
                    bool isChecked = GetCheckBoxCheckStatusBasedOnPayload(checkBoxPId, PID_DataMap[checkBoxPId]);
                    CheckBoxTopologyControl checkBoxTopologyControl = new CheckBoxTopologyControl(context.Mode, indices, moduleData, checkBoxPId, isChecked, moduleName);
                    if (deprecated != null)
                    {
                        checkBoxTopologyControl.ShowDeprecationNotification((bool)deprecated);
                    }
                    checkBoxTopologyControl.OnCheckBoxValueChanged += new OnCheckBoxChangedDelegate(checkBoxTopologyControl_OnCheckBoxValueChanged);
                    UtilityLib.ParamDefinitionNS.IParamDefinition paramDef = moduleDefinition.ParamDefinitions.FirstOrDefault(item => item.ParamId == checkBoxPId);
                    if (paramDef.IsReadOnly)
                    {
                        checkBoxTopologyControl.IsEnabled = false;
                    }
                    TPViewBlockControl = checkBoxTopologyControl;
                }
                else
                {
                    TextBlockTopologyControl textTPControl = new TextBlockTopologyControl(context.Mode, indices, moduleData, moduleName);
                    if (deprecated != null)
                    {
                        textTPControl.ShowDeprecationNotification((bool)deprecated);
                    }
                    TPViewBlockControl = textTPControl;
                }
            }
            else
            {
                TextBlockTopologyControl textTPControl = new TextBlockTopologyControl(context.Mode, indices, moduleData, moduleName);
                if (deprecated != null)
                {
                    textTPControl.ShowDeprecationNotification((bool)deprecated);
                }
                TPViewBlockControl = textTPControl;
            }

            // Every path past the MODULE check ends with a default-constructed FPResult. Missing
            // definitions lead only to warnings and a plainer block, never to an error result.
            return new FPResult();
        }

        #endregion

        // ---------------------------------------------------------------------
        // Constructor / Destructor
        // ---------------------------------------------------------------------
        #region Constructor / Destructor

        /// <summary>
        /// Creates Logger, Module Info List, Interfaces definition database and Xml Parser Utils.
        /// </summary>
        protected BaseFPCalibrationView(ReadOnlyCollection<IModuleInfo> moduleInfosList, string interfaceDefinitionsString)
        {
            // The logger is the shared singleton. Its main log control id is captured once here,
            // so later changes to it are not seen by this instance.
            _logger = Logger.Instance;
            _mainLogControlId = _logger.MainLogControlId;
            // Starts empty; see the field for how GetTopologyViewBlock uses it.
            _checkBoxEnablePIds = new List<uint>();
            
            _moduleInfosList = moduleInfosList;
            // The database is built from the definitions string before Utils, because Utils
            // receives it.
            _interfaceDefDb = new InterfaceDefinitionsDatabase(interfaceDefinitionsString);
            // Utils also takes the tooltip source from the help window singleton, so that
            // singleton must be available when a derived view is constructed.
            _utilsInstance = new Utils(_interfaceDefDb, HelpWindowUtils.GetInstance().DspUiToolTip);
        }

        #endregion

        // ---------------------------------------------------------------------
        // Protected Methods
        // ---------------------------------------------------------------------
        #region Protected Methods

        /// <summary>
        /// Trie to obtains Module Version from the PIDData. 
        /// </summary>
        /// <param name="calMode"></param>
        /// <param name="moduleId"></param>
        /// <param name="PID_DataMap"></param>
        /// <param name="moduleVersion"></param>
        /// <returns></returns>
        protected bool GetMIDVersion(CALIBRATION_MODE calMode, uint moduleId, Dictionary<uint, byte[]> PID_DataMap, out uint moduleVersion)
        {
            // Every module info with this MID is a candidate version. They are tried in list
            // order, and the first whose interfaces agree with the payload wins.
            IEnumerable<IModuleInfo> moduleInfoSet = _moduleInfosList.Where(item => item.MIDinfo.MID == moduleId);
            // With no candidate at all the version is 0 and the result false.
            if (moduleInfoSet.Count() == 0)
            {
                moduleVersion = 0;
                return false;
            }
            // The map is copied for each candidate module version before its hidden PIDs are
            // removed, so the caller's dictionary stays untouched and one candidate's removals do
            // not carry over to the next.
            Dictionary<uint, byte[]> payloadMap = PID_DataMap;
            foreach (IModuleInfo moduleInfo in moduleInfoSet)
            {
                PID_DataMap = payloadMap.ToDictionary(item => item.Key, item => item.Value);
                // Each candidate's definition is parsed afresh. A null XmlResolver stops LoadXml
                // from fetching external DTDs or entities.
                XmlDocument moduleDefDoc = new XmlDocument();
                moduleDefDoc.XmlResolver = null;
                moduleDefDoc.LoadXml(moduleInfo.ModuleDefinition);
                // The mode decides whether DATA_VIEW or RT_VIEW is compared; a null view skips
                // this candidate.
                XmlNode interfacesList = GetInterfacesListByMode(moduleDefDoc, calMode);
                if (interfacesList != null)
                {
                    List<XmlNode> interfaceListWithOutHideConstraint = new List<XmlNode>();
                    foreach (XmlNode currInterfaceDefNode in interfacesList.ChildNodes)
                    {
                        // Any hide attribute, whatever its value, removes the interface from the
                        // comparison and its PID from this candidate's copy of the payload map.
                        if (currInterfaceDefNode.Attributes["hide"] != null)
                        {
                            uint removePId = ConverterUtils.ConvertIDStrToUInt32(currInterfaceDefNode.Attributes["I_id"].Value);
                            if (PID_DataMap.ContainsKey(removePId))
                            {
                                PID_DataMap.Remove(removePId);
                            }
                        }
                        else
                        {
                            interfaceListWithOutHideConstraint.Add(currInterfaceDefNode);
                        }
                    }
                    // The counts must match exactly. With 5 visible interfaces and 5 remaining
                    // PIDs the versions are compared; with 5 interfaces and 6 PIDs the next
                    // candidate is tried. Non-INTERFACE child nodes are also counted, since every
                    // node without a hide attribute lands in the list.
                    if (interfaceListWithOutHideConstraint.Count == PID_DataMap.Keys.Count)
                    {
                        bool missMatchOccued = false;
                        foreach (XmlNode currInterfaceDefNode in interfaceListWithOutHideConstraint)
                        {
                            uint pId = ConverterUtils.ConvertIDStrToUInt32(currInterfaceDefNode.Attributes["I_id"].Value);
                            if (PID_DataMap.ContainsKey(pId))
                            {
                                // An interface without a version attribute matches on the presence
                                // of its PID alone.
                                if (currInterfaceDefNode.Attributes["version"] == null)
                                {
                                    continue;
                                }
                                uint stepVersionInDefXml = ConverterUtils.ConvertIDStrToUInt32(currInterfaceDefNode.Attributes["version"].Value);

                                uint payloadVersion = 0;

                                // The payload's version comes from whichever database definition
                                // GetInterfaceDefinition selects for these bytes. A placeholder or
                                // unversioned definition leaves payloadVersion at 0.
                                XmlNode payLoadXmlNode = GetInterfaceDefinition(pId, PID_DataMap[pId]);
                                if (payLoadXmlNode != null && payLoadXmlNode.Attributes["version"] != null)
                                {
                                    payloadVersion = ConverterUtils.ConvertIDStrToUInt32(payLoadXmlNode.Attributes["version"].Value);
                                }

                                // One differing interface rejects the whole candidate. An
                                // interface the definition lists but the payload lacks does the
                                // same.
                                if (payloadVersion != stepVersionInDefXml)
                                {
                                    missMatchOccued = true;
                                    break;
                                }
                            }
                            else
                            {
                                missMatchOccued = true;
                                break;
                            }
                        }
                        if (!missMatchOccued)
                        {
                            // Version is nullable and read with .Value, so a matching module info
                            // is expected to carry a version.
                            moduleVersion = moduleInfo.MIDinfo.Version.Value;
                            return true;
                        }
                    }
                }
            }
            // No candidate matched every interface.
            moduleVersion = 0;
            return false;
        }

        /// <summary>
        /// Gets The Xml Definition for the Passed in interfaceId from the Definitions Database.
        /// In Case, When There are Multiple Versions of the same Definition and the payload is passed in
        /// , the definition matching to the version as seen in the payload will be returned.
        /// </summary>
        /// <param name="interfaceId"></param>
        /// <param name="payload"></param>
        /// <returns></returns>
        protected virtual XmlNode GetInterfaceDefinition(uint interfaceId, byte[] payload)
        {
            // The choice depends on how many definitions the database holds for this id: none
            // gives a placeholder, one is returned as is, and several are chosen by reading a
            // version from the payload.
            XmlNodeList tempList = _interfaceDefDb.GetAllInterfaceDefinitions(interfaceId);
            if (tempList.Count == 0)
            {
                // The placeholder is an INTERFACE named UnknownInterface_ plus the converted id,
                // flagged rawData="true", with one byteArray CONFIG_ELEMENT named Unknown_Data
                // shown in the basic view. Its detached document is created only to own these
                // elements.
                XmlDocument custDoc = new XmlDocument();

                XmlElement custSigInterfaceDefElement = custDoc.CreateElement("INTERFACE");
                custSigInterfaceDefElement.SetAttribute("name", "UnknownInterface_" + ConverterUtils.ConvertIDUInt32ToStr(interfaceId));
                custSigInterfaceDefElement.SetAttribute("I_id", ConverterUtils.ConvertIDUInt32ToStr(interfaceId));
                custSigInterfaceDefElement.SetAttribute("rawData", "true");

                XmlElement control = custDoc.CreateElement("CONFIG_ELEMENT");
                control.SetAttribute("name", "Unknown_Data");
                control.SetAttribute("type", "byteArray");
                control.SetAttribute("inBasicView", "true");


                custSigInterfaceDefElement.AppendChild(control);
                return custSigInterfaceDefElement;
            }
            else if (tempList.Count == 1)
            {
                // With a single definition the payload is not read, so its version is never
                // checked against the bytes.
                return tempList[0];
            }
            else
            {


                // The byte position of the version is taken from the first definition in the list
                // only, and both attributes must exist on it or the attribute access throws.
                int offset = (int)ConverterUtils.ConvertIDStrToUInt32(tempList[0].Attributes["versionBytesStart"].Value);
                int length = (int)ConverterUtils.ConvertIDStrToUInt32(tempList[0].Attributes["versionBytesLength"].Value);

                uint[] payloadVersionArray = new uint[1]; // We Are Copying 4 Bytes. That's Why Using uint Array of size 1
                // BlockCopy copies length bytes into the low-address bytes of the uint. On a
                // little-endian machine, bytes 02 00 at the offset with length 2 give version 2. A
                // length above 4 throws ArgumentException, and a payload shorter than offset plus
                // length also throws.
                System.Buffer.BlockCopy(payload, offset, payloadVersionArray, 0, length);
                uint readVersion = payloadVersionArray[0];

                // An exact match on the read version is tried first.
                XmlNode xmlNode = _interfaceDefDb.GetInterfaceDefinition(interfaceId, readVersion);




                // For example, a read version of 5 with only version 3 in the database tries 4 and
                // then 3, and returns version 3.
                if (xmlNode == null)
                {
                    // The loop decrements before each lookup, so version 0 is the last one tried.
                    // A read version of 0 has no lower version and skips the loop.
                    while (readVersion != 0)
                    {
                        readVersion--;
                        xmlNode = _interfaceDefDb.GetInterfaceDefinition(interfaceId, readVersion);
                        if (xmlNode != null)
                        {
                            return xmlNode;
                        }
                    }


                    // No definition exists at or below the read version, so the same raw-data
                    // placeholder as the no-definition case is returned.
                    XmlDocument custFPDoc = new XmlDocument();

                    XmlElement custFeaturePluginInterfaceDefElement = custFPDoc.CreateElement("INTERFACE");
                    custFeaturePluginInterfaceDefElement.SetAttribute("name", "UnknownInterface_" + ConverterUtils.ConvertIDUInt32ToStr(interfaceId));
                    custFeaturePluginInterfaceDefElement.SetAttribute("I_id", ConverterUtils.ConvertIDUInt32ToStr(interfaceId));
                    custFeaturePluginInterfaceDefElement.SetAttribute("rawData", "true");

                    XmlElement FPControl = custFPDoc.CreateElement("CONFIG_ELEMENT");
                    FPControl.SetAttribute("name", "Unknown_Data");
                    FPControl.SetAttribute("type", "byteArray");
                    FPControl.SetAttribute("inBasicView", "true");

                    custFeaturePluginInterfaceDefElement.AppendChild(FPControl);

                    return custFeaturePluginInterfaceDefElement;


                }
                else
                {
                    return xmlNode;
                }

            }


        }

        /// <summary>
        /// Invokes Dervied Class's CalibrationView Generator Method. Derived Class Should
        /// Have Implementation to Generate Module/PID-Specific Calibration View.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="featurePluginHost"></param>
        /// <param name="indices"></param>
        /// <param name="moduleData"></param>
        /// <param name="calViewHolder"></param>
        /// <returns></returns>
        protected virtual FPResult GetCalibrationView(ICalViewDataContext context, IFeaturePluginHost featurePluginHost, Dictionary<CALTABLE_INDEX, 
                                                        uint> indices, IModuleData moduleData, out ICalViewsHolder calViewHolder)
        {
            // ---------------------------------------------------------------------
            // Validate Context
            // ---------------------------------------------------------------------
            if (indices.ContainsKey(CALTABLE_INDEX.MODULE) == false)
            {
                // Without a MODULE index no holder is created; the public overload then reports a
                // null control.
                _logger.Log(LogMsgTypes.Error, GetType().Name, "Could Not Find Index for Type Module/Table in indices Dictionary");
                calViewHolder = null;
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INDICE_COMBINATION, "Could Not Find Index for Type Module/Table in indices Dictionary");
            }

            uint mID = indices[CALTABLE_INDEX.MODULE];

            // ---------------------------------------------------------------------
            // Parse Editor Request Datasets for Current Module
            // ---------------------------------------------------------------------
            Dictionary<uint, byte[]> PID_DataMap;
            // The payload map is only consulted on the XML path, to pick the module version and
            // read per-interface versions.
            moduleData.GetAllPIDData(out PID_DataMap);

            // ---------------------------------------------------------------------
            // Get Copy Function Pointer For the Current Module
            // ---------------------------------------------------------------------
            CopyModuleDataDelegate copyFunctionPointer = GetBatchCopyFunctionPointer(context.Mode, mID);

            // ---------------------------------------------------------------------
            // Generate Tool Specific Calibration Wizard View
            // ---------------------------------------------------------------------
            IModuleDefinition moduleDefinition;
            FPResult result;
            // This uses the same instance-aware rule as GetTopologyViewBlock: INSTANCE index plus
            // non-zero TopologyId, otherwise lookup by module id.
            if (indices.ContainsKey(CALTABLE_INDEX.INSTANCE) && context.TopologyId != 0)
            {
                result = featurePluginHost.hDefinitionsManager.GetModuleDefinition(context.TopologyId, mID, indices[CALTABLE_INDEX.INSTANCE], out moduleDefinition);
            }
            else
            {
                result = featurePluginHost.hDefinitionsManager.GetModuleDefinition(mID, out moduleDefinition);
            }


            List<uint> batchCopyAllowedPIdsList;
            // The structured path builds a GenericCalViewExController straight from the definition
            // and returns without touching the XML map builders.
            if (result.Code == FPResult.ERROR_CODE.SUCCESS && moduleDefinition != null)
            {
                bool retValue = true;
                string errorString = string.Empty;

                // ---------------------------------------------------------------------
                // Generate Tool Specific Calibration Wizard View
                // ---------------------------------------------------------------------
                GetBatchCopyAllowedPIdsList(moduleDefinition, out batchCopyAllowedPIdsList);
                // Batch copy rights here come from the parameters' tool policies, not from
                // batchCopy XML attributes.
                calViewHolder = new CalViewsHolder(moduleDefinition.ModuleDisplayName, batchCopyAllowedPIdsList, copyFunctionPointer);

                // ---------------------------------------------------------------------
                // Indicate Deprecation
                // ---------------------------------------------------------------------
                bool? isModuleDeprecated = IsModuleDeprecated(mID, featurePluginHost.hDefinitionsManager);
                // A null result adds or removes nothing, so any earlier N_DEPRECATED notification
                // state is left as the holder has it.
                if (isModuleDeprecated != null)
                {
                    if ((bool)isModuleDeprecated)
                        calViewHolder.Notification("N_DEPRECATED", UtilityLib.Tokens.NOTIFICAION_OP.ADD, "This module will be deprecated soon");
                    else
                        calViewHolder.Notification("N_DEPRECATED", UtilityLib.Tokens.NOTIFICAION_OP.REMOVE, "This module will be deprecated soon");
                }

                // ---------------------------------------------------------------------
                // Indicate Parsing Error if an Interface Block Def is unable to be parsed
                // ---------------------------------------------------------------------
                if (!retValue)
                {
                    calViewHolder.Notification("N_ERROR", UtilityLib.Tokens.NOTIFICAION_OP.ADD, errorString);
                }
                else
                {
                    calViewHolder.Notification("N_ERROR", UtilityLib.Tokens.NOTIFICAION_OP.REMOVE, errorString);
                }

                // The controller gets the definitions manager and mode, so it resolves its own
                // parameter details instead of receiving an XmlNode map.
                ICalViewController TPGenericTuningView = new GenericCalViewExController(calViewHolder, moduleDefinition, featurePluginHost.hDefinitionsManager, context.Mode);
                calViewHolder.AddView(TPGenericTuningView, "Generic View");

                // ---------------------------------------------------------------------
                // Set Tool Specific UI
                // ---------------------------------------------------------------------
                FPResult innerResult = calViewHolder.UpdatePayloadToView(moduleData);
                // The result of loading moduleData into the holder's views becomes the method's
                // result, so a load failure makes the public overload discard the holder.
                return innerResult;
            }
            string parseErrorString = string.Empty;
            string moduleDefXmlStr = string.Empty;
            bool batchCopyRightsAvailableDueToMIDMatching = true;
            List<uint> batchCopyRightsAvailableDueToObsuredPresence = null;
            Dictionary<uint, XmlNode> interfaceIdToXmlDefMap = null;
            bool isObsuredPayload = false;
            bool isOpenDSPModule = false;

            // The second lookup asks for the same module as raw XML text. XElement.Parse throws on
            // malformed text, so a successful lookup must return well-formed XML.
            FPResult moduleDefResult = featurePluginHost.hDefinitionsManager.GetModuleDefinition(mID, out moduleDefXmlStr);

            if (moduleDefResult.Code == FPResult.ERROR_CODE.SUCCESS && moduleDefXmlStr != null)
            {
                XElement moduleDefXElement = XElement.Parse(moduleDefXmlStr);
                // Presence of a NewAdded attribute on the root, whatever its value, sends the
                // module down the host-XML path.
                if (moduleDefXElement.Attribute("NewAdded") != null)
                {
                    isOpenDSPModule = true;
                }
            }

            if (isOpenDSPModule)
            {
                // Definitions and batch copy rights come from the host's XML: inline
                // INTERFACE_LIST entries first, then per-interface host lookups.
                interfaceIdToXmlDefMap = GetInterfaceIdToXmlDefMap(moduleDefXmlStr, featurePluginHost.hDefinitionsManager,
                                                                    out batchCopyRightsAvailableDueToObsuredPresence);
                if (interfaceIdToXmlDefMap == null)
                {
                    _logger.Log(LogMsgTypes.Error, GetType().Name, "Could not Parse and get PID Definitions for the Open DSP Module from the Host Side");
                }
            }
            else if (isObsuredPayload)
            {
                bool moduleExists = DoesModuleExistInDefinitions(mID);
                if (moduleExists)
                {
                    uint moduleVersion;
                    bool versionGetResult = GetMIDVersion(context.Mode, mID, PID_DataMap, out moduleVersion);
                    if (versionGetResult)
                    {
                        interfaceIdToXmlDefMap = GetObsuredInterfaceIdToXmlDefMapForMIDMismatch(context.Mode, mID, moduleVersion, PID_DataMap,
                                                        out batchCopyRightsAvailableDueToObsuredPresence);
                    }
                    else
                    {
                        interfaceIdToXmlDefMap = GetObsuredInterfaceIdToXmlDefMap(PID_DataMap);
                    }
                }
                else
                {
                    interfaceIdToXmlDefMap = GetObsuredInterfaceIdToXmlDefMap(PID_DataMap);
                }
                if (batchCopyRightsAvailableDueToObsuredPresence == null)
                {
                    batchCopyRightsAvailableDueToObsuredPresence = new List<uint>();
                }
            }
            else
            {
                uint moduleVersion;
                // On this default path the module version is matched against the payload first.
                bool versionGetResult = GetMIDVersion(context.Mode, mID, PID_DataMap, out moduleVersion);

                if (versionGetResult == true)
                {
                    // A matched version reads each interface at the version its module definition
                    // names or encodes in the payload.
                    interfaceIdToXmlDefMap = GetInterfaceIdToXmlDefMap(context.Mode, mID, moduleVersion, PID_DataMap, out batchCopyRightsAvailableDueToObsuredPresence);
                }
                else
                {
                    // moduleVersion is 0 after a failed match, so the mismatch builder below looks
                    // for a version 0 module info.
                    _logger.Log(LogMsgTypes.Warning, GetType().Name, "Unable to determine the Module Version from Payload for Module Id = " + ConverterUtils.ConvertIDUInt32ToStr(mID));

                    // ---------------------------------------------------------------------
                    // Get Interface XmlDef Map From Module Definition That Does Not Have MID
                    // Matched Interface PID Versions
                    // ---------------------------------------------------------------------
                    interfaceIdToXmlDefMap = GetInterfaceIdToXmlDefMapForMIDMismatch(context.Mode, mID, moduleVersion, PID_DataMap, out batchCopyRightsAvailableDueToObsuredPresence);
                }
            }
            // The name is looked up independently of whichever definition source was used above.
            string moduleName = GetModuleName(mID, featurePluginHost.hDefinitionsManager);
            // The batch copy list can be null here when no module info matched.
            calViewHolder = new CalViewsHolder(moduleName, batchCopyRightsAvailableDueToObsuredPresence, copyFunctionPointer);

            // ---------------------------------------------------------------------
            // Indicate Deprecation
            // ---------------------------------------------------------------------
            bool? deprecated = IsModuleDeprecated(mID, featurePluginHost.hDefinitionsManager);
            if (deprecated != null)
            {
                if ((bool)deprecated)
                    calViewHolder.Notification("N_DEPRECATED", UtilityLib.Tokens.NOTIFICAION_OP.ADD, "This module will be deprecated soon");
                else
                    calViewHolder.Notification("N_DEPRECATED", UtilityLib.Tokens.NOTIFICAION_OP.REMOVE, "This module will be deprecated soon");
            }

            // ---------------------------------------------------------------------
            // Indicate Parsing Error if an Interface Block Def is unable to be parsed
            // ---------------------------------------------------------------------
            if (!batchCopyRightsAvailableDueToMIDMatching)
            {
                calViewHolder.Notification("N_ERROR", UtilityLib.Tokens.NOTIFICAION_OP.ADD, parseErrorString);
            }
            else
            {
                calViewHolder.Notification("N_ERROR", UtilityLib.Tokens.NOTIFICAION_OP.REMOVE, parseErrorString);
            }

            // The XML path uses GenericCalViewController fed with the PID-to-XmlNode map, while
            // the structured path uses the Ex controller.
            ICalViewController TPGenericCalViewController = new GenericCalViewController(interfaceIdToXmlDefMap, moduleName, _utilsInstance);
            calViewHolder.AddView(TPGenericCalViewController, "Generic View");

            // ---------------------------------------------------------------------
            // Set Tool Specific UI
            // ---------------------------------------------------------------------
            FPResult calView_UpdatePayloadToViewResult = calViewHolder.UpdatePayloadToView(moduleData);

            return calView_UpdatePayloadToViewResult;
        }

        /// <summary>
        /// Returns Delegate Method Pointer to Copy Function, If Batch Copy is supported 
        /// for the Module.
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="moduleId"></param>
        /// <returns></returns>
        protected virtual CopyModuleDataDelegate GetBatchCopyFunctionPointer(CALIBRATION_MODE mode, uint moduleId)
        {
            // Null means the module offers no batch copy; CalViewsHolder receives null as the
            // delegate.
            return null;
        }

        /// <summary>
        /// Returns Module Diaply Name From Custom Module Infos Based on Module Id.
        /// </summary>
        /// <param name="moduleId"></param>
        /// <returns></returns>
        protected string GetModuleName(uint moduleId, IFPH_DefinitionsManager hDefinitionsProvider = null)
        {
            // Names are tried in order: the structured definition's display name, then the name
            // attribute on the host XML's root, then the module info's ModuleName, then MID_ plus
            // the converted id. A null provider skips straight to the module infos.
            string moduleDefXmlStr = "";
            IModuleDefinition moduleDefinition = null;
            if (hDefinitionsProvider != null)
            {
                FPResult r = hDefinitionsProvider.GetModuleDefinition(moduleId, out moduleDefinition);
                if (r.Code == FPResult.ERROR_CODE.SUCCESS)
                {
                    return moduleDefinition.ModuleDisplayName;
                }
            }
            if (hDefinitionsProvider != null)
            {
                FPResult r = hDefinitionsProvider.GetModuleDefinition(moduleId, out moduleDefXmlStr);
                if (r.Code == FPResult.ERROR_CODE.SUCCESS)
                {
                    XElement feIDEFragement = XElement.Parse(moduleDefXmlStr);
                    // The root element must carry a name attribute, otherwise Value is read from
                    // null.
                    return feIDEFragement.Attribute("name").Value;
                }
            }
            // Any version of the MID qualifies; the first in list order gives the name.
            IModuleInfo info = _moduleInfosList.FirstOrDefault(item => item.MIDinfo.MID == moduleId);
            if (info != null)
            {
                return info.ModuleName;
            }
            // This last resort always yields a name, so the method never returns null.
            return "MID_" + ConverterUtils.ConvertIDUInt32ToStr(moduleId);
        }

        /// <summary>
        /// Checks If the Module (identified by its ID) Is Deprecated.
        /// </summary>
        /// <param name="moduleId"></param>
        /// <returns></returns>
        protected bool? IsModuleDeprecated(uint moduleId, IFPH_DefinitionsManager hDefinitionsManager)
        {
            // The result is tri-state. It is null when the host has neither form of definition, or
            // when the XML lookup succeeds with a null string.
            bool? isModuleDeprecated = null;

            IModuleDefinition moduleDefinition = null;
            FPResult result = hDefinitionsManager.GetModuleDefinition(moduleId, out moduleDefinition);
            if (result.Code == FPResult.ERROR_CODE.SUCCESS && moduleDefinition != null)
            {
                // The structured definition's own flag wins over any XML form.
                isModuleDeprecated = moduleDefinition.Deprecated;
            }
            else
            {
                string moduleDefXmlStr = null;
                if (hDefinitionsManager.GetModuleDefinition(moduleId, out moduleDefXmlStr).Code == FPResult.ERROR_CODE.SUCCESS && moduleDefXmlStr != null)
                {

                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.LoadXml(moduleDefXmlStr);
                    // SelectSingleNode on the document requires a root element named Block. Only
                    // the exact value true counts as deprecated; a missing attribute or any other
                    // value gives false.
                    XmlElement blockElement = (XmlElement)doc.SelectSingleNode("Block");
                    string attributeValue = blockElement.GetAttribute("deprecated");
                    isModuleDeprecated = (attributeValue == "true");
                }
            }

            return isModuleDeprecated;
        }

        #endregion

        // ---------------------------------------------------------------------
        // Private Methods
        // ---------------------------------------------------------------------
        #region Private Methods

        /// <summary>
        /// Builds the Interface Definition Xml Nodes directly from the Payload of every PId
        /// and Obtains the Batch Copy Rights from the Module Definition matching the Module Id
        /// and Version for the Calibration Mode.
        /// </summary>
        /// <param name="moduleId"></param>
        /// <param name="calMode"></param>
        /// <returns></returns>
        private Dictionary<uint, XmlNode> GetInterfaceIdToXmlDefMapForMIDMismatch(CALIBRATION_MODE calMode, uint moduleId, uint? MIDVersion,
                                                                    Dictionary<uint, byte[]> PID_DataMap, out List<uint> batchCopyAllowedPIdsList)
        {
            // An exact MID and version match is required. The version is nullable, so null matches
            // only a module info whose version is also null.
            IModuleInfo moduleInfo = _moduleInfosList.FirstOrDefault(delegate(IModuleInfo item)
            {
                if (item.MIDinfo.MID != moduleId || item.MIDinfo.Version != MIDVersion)
                {
                    return false;
                }
                return true;
            });

            // ---------------------------------------------------------------------
            // Just Being Extra Cautious & Empty Module List
            // ---------------------------------------------------------------------
            if (moduleInfo == null)
            {
                // The id is logged in eight-digit hex, and the batch list is null alongside the
                // null map.
                _logger.Log(LogMsgTypes.Error, GetType().Name, "Could Not Find Module with Module Id = 0x" + moduleId.ToString("X8") + " and Version = " + MIDVersion);
                batchCopyAllowedPIdsList = null;
                return null;
            }


            // Unlike the versioned builder, the map is keyed by the payload's PIDs. Hidden
            // interfaces and PIDs unknown to the module definition still get an entry, chosen from
            // their bytes.
            Dictionary<uint, XmlNode> signalsDatabase = new Dictionary<uint, XmlNode>();
            foreach (uint PID in PID_DataMap.Keys)
            {
                signalsDatabase.Add(PID, GetInterfaceDefinition(PID, PID_DataMap[PID]));
            }
            XmlDocument moduleDefDoc = new XmlDocument();
            moduleDefDoc.XmlResolver = null;
            moduleDefDoc.LoadXml(moduleInfo.ModuleDefinition);

            // Loaded only to read batch copy rights from the mode's view.
            XmlNode interfacesList = GetInterfacesListByMode(moduleDefDoc, calMode);

            // For modes other than OFFLINE, ONLINE and RTCRTM no branch below runs, so the list
            // stays empty.
            batchCopyAllowedPIdsList = new List<uint>();
            
            // ---------------------------------------------------------------------
            // Obtain Batch Copy Rights for Every Interface
            // ---------------------------------------------------------------------
            if (calMode == CALIBRATION_MODE.CM_OFFLINE || calMode == CALIBRATION_MODE.CM_ONLINE)
            {
                foreach (XmlNode interfaceDefinitionNode in interfacesList.ChildNodes)
                {
                    uint pId = ConverterUtils.ConvertIDStrToUInt32(interfaceDefinitionNode.Attributes["I_id"].Value);
                    // A missing batchCopy attribute allows copying. The value is compared
                    // case-insensitively, so TRUE allows it while false or any other value blocks
                    // it.
                    if (interfaceDefinitionNode.Attributes["batchCopy"] == null || interfaceDefinitionNode.Attributes["batchCopy"].Value.ToLower().Equals("true"))
                    {
                        batchCopyAllowedPIdsList.Add(pId);
                    }
                }
            }
            else if (calMode == CALIBRATION_MODE.CM_RTCRTM)
            {
                // ---------------------------------------------------------------------
                // Obtain Batch Copy Rights for Only Those Interfaces Present in ONLINE CalTable
                // ---------------------------------------------------------------------
                XmlNode onlineInterfaceList = GetInterfacesListByMode(moduleDefDoc, CALIBRATION_MODE.CM_ONLINE);
                foreach (XmlNode interfaceDefinitionNode in interfacesList.ChildNodes)
                {
                    uint pId = ConverterUtils.ConvertIDStrToUInt32(interfaceDefinitionNode.Attributes["I_id"].Value);
                    if (interfaceDefinitionNode.Attributes["batchCopy"] == null || interfaceDefinitionNode.Attributes["batchCopy"].Value.ToLower().Equals("true"))
                    {
                        // For RTCRTM an interface is copyable only if an INTERFACE with the same
                        // I_id also appears in the ONLINE view.
                        XmlNode tempNode = onlineInterfaceList.SelectSingleNode(ConverterUtils.GetXmlPath("INTERFACE", "I_id", interfaceDefinitionNode.Attributes["I_id"].Value));
                        if (tempNode != null)
                        {
                            batchCopyAllowedPIdsList.Add(pId);
                        }
                    }
                }
            }

            return signalsDatabase;
        }

        /// <summary>
        /// Goes Module Definition via the Calibration Mode Moduler Definition XPath
        /// and Creates Multiple Interface Definition Xml Nodes. Correspondingly it Keeps
        /// Module PId Versions after the creation of Each Interface Definition Xml Node.
        /// Then All the Versions are passed in a batch API onto the database and a Dictionary
        /// of PId Vs Their Respective Interface Definition Xml Node is obtained.
        /// </summary>
        /// <param name="moduleId"></param>
        /// <param name="calMode"></param>
        /// <returns></returns>
        protected Dictionary<uint, XmlNode> GetInterfaceIdToXmlDefMap(CALIBRATION_MODE calMode, uint moduleId, uint? MIDVersion,
                                                                                        Dictionary<uint, byte[]> PID_DataMap)
        {

            // Same as the overload below, with its batch copy list discarded.
            List<uint> batchCopyAllowedPIdsList;
            return GetInterfaceIdToXmlDefMap(calMode, moduleId, MIDVersion, PID_DataMap, out batchCopyAllowedPIdsList);
        }

        /// <summary>
        /// Goes Module Definition via the Calibration Mode Moduler Definition XPath
        /// and Creates Multiple Interface Definition Xml Nodes. Correspondingly it Keeps
        /// Module PId Versions after the creation of Each Interface Definition Xml Node.
        /// Then All the Versions are passed in a batch API onto the database and a Dictionary
        /// of PId Vs Their Respective Interface Definition Xml Node is obtained.
        /// </summary>
        /// <param name="moduleId"></param>
        /// <param name="calMode"></param>
        /// <returns></returns>
        protected Dictionary<uint, XmlNode> GetInterfaceIdToXmlDefMap(CALIBRATION_MODE calMode, uint moduleId, uint? MIDVersion,
                                                            Dictionary<uint, byte[]> PID_DataMap, out List<uint> batchCopyAllowedPIdsList)
        {
            // An exact MID and version match; see GetInterfaceIdToXmlDefMapForMIDMismatch for how
            // the nullable version compares.
            IModuleInfo moduleInfo = _moduleInfosList.FirstOrDefault(delegate(IModuleInfo item)
            {
                if (item.MIDinfo.MID != moduleId || item.MIDinfo.Version != MIDVersion)
                {
                    return false;
                }
                return true;
            });


            // ---------------------------------------------------------------------
            // Just Being Extra Cautious & Empty Module List
            // ---------------------------------------------------------------------
            if (moduleInfo == null)
            {
                // Callers treat the null map as no definitions for this module;
                // GetTopologyViewBlock then tries the host XML.
                _logger.Log(LogMsgTypes.Error, GetType().Name, "Could Not Find Module with Module Id = 0x" + moduleId.ToString("X8") + " and Version = " + MIDVersion);
                batchCopyAllowedPIdsList = null;
                return null;
            }

            XmlDocument moduleDefDoc = new XmlDocument();
            moduleDefDoc.XmlResolver = null;
            moduleDefDoc.LoadXml(moduleInfo.ModuleDefinition);

            // The view chosen by mode drives both the batch copy rights and the definitions
            // requested from the database.
            XmlNode interfacesList = GetInterfacesListByMode(moduleDefDoc, calMode);

            batchCopyAllowedPIdsList = new List<uint>();

            // ---------------------------------------------------------------------
            // Update Version of All Interfaces to Payload User Selection
            // Obtain Batch Copy Rights for Every Interface
            // ---------------------------------------------------------------------
            if (calMode == CALIBRATION_MODE.CM_OFFLINE || calMode == CALIBRATION_MODE.CM_ONLINE)
            {
                foreach (XmlNode interfaceDefinitionNode in interfacesList.ChildNodes)
                {
                    // Batch rights are computed for every child here, so each child of the view
                    // must carry an I_id attribute.
                    uint pId = ConverterUtils.ConvertIDStrToUInt32(interfaceDefinitionNode.Attributes["I_id"].Value);
                    if (interfaceDefinitionNode.Attributes["batchCopy"] == null || interfaceDefinitionNode.Attributes["batchCopy"].Value.ToLower().Equals("true"))
                    {
                        batchCopyAllowedPIdsList.Add(pId);
                    }
                }
            }
            else if (calMode == CALIBRATION_MODE.CM_RTCRTM)
            {
                // ---------------------------------------------------------------------
                // Obtain Batch Copy Rights for Only Those Interfaces Present in ONLINE CalTable
                // ---------------------------------------------------------------------
                XmlNode onlineInterfaceList = GetInterfacesListByMode(moduleDefDoc, CALIBRATION_MODE.CM_ONLINE);
                foreach (XmlNode interfaceDefinitionNode in interfacesList.ChildNodes)
                {
                    uint pId = ConverterUtils.ConvertIDStrToUInt32(interfaceDefinitionNode.Attributes["I_id"].Value);
                    if (interfaceDefinitionNode.Attributes["batchCopy"] == null || interfaceDefinitionNode.Attributes["batchCopy"].Value.ToLower().Equals("true"))
                    {
                        // The RTCRTM rule is the same as in the mismatch builder: copyable only if
                        // also listed in the ONLINE view.
                        XmlNode tempNode = onlineInterfaceList.SelectSingleNode(ConverterUtils.GetXmlPath("INTERFACE", "I_id", interfaceDefinitionNode.Attributes["I_id"].Value));
                        if (tempNode != null)
                        {
                            batchCopyAllowedPIdsList.Add(pId);
                        }
                    }
                }
            }

            // ---------------------------------------------------------------------
            // Construct Batch Parameter For Interface Definitions
            // ---------------------------------------------------------------------
            Dictionary<uint, uint?> batchOfPIdVsDefsToBeRead = new Dictionary<uint, uint?>();
            Dictionary<uint, List<XmlAttribute>> batchOfPIdVsExtraAttributes = new Dictionary<uint, List<XmlAttribute>>();
            // One request is built per INTERFACE child; other node names are skipped. Version
            // precedence is an explicit version attribute first, then bytes read from the PID's
            // payload, then null when neither source exists.
            foreach (XmlNode interfaceDefinitionNode in interfacesList.ChildNodes)
            {
                uint currInterfaceId;
                uint? readableVersion;
                // Only INTERFACE elements are requested from the database.
                if (interfaceDefinitionNode.Name == "INTERFACE")
                {
                    currInterfaceId = ConverterUtils.ConvertIDStrToUInt32(interfaceDefinitionNode.Attributes["I_id"].Value);
                    readableVersion = null;
                    if (interfaceDefinitionNode.Attributes["version"] != null)
                    {
                        // ---------------------------------------------------------------------
                        // Read the Version From XML Tag If Present
                        // ---------------------------------------------------------------------
                        string readVersionString = interfaceDefinitionNode.Attributes["version"].Value;
                        // The version attribute wins even when the payload also carries version
                        // bytes.
                        readableVersion = ConverterUtils.ConvertIDStrToUInt32(readVersionString);
                    }
                    else if (PID_DataMap.ContainsKey(currInterfaceId) && interfaceDefinitionNode.Attributes["versionOffset"] != null 
                        && interfaceDefinitionNode.Attributes["versionLength"] != null)
                    {
                        // The module definition names these attributes versionOffset and
                        // versionLength, whereas database definitions use versionBytesStart and
                        // versionBytesLength for the same purpose in GetInterfaceDefinition.
                        int offset = (int)ConverterUtils.ConvertIDStrToUInt32(interfaceDefinitionNode.Attributes["versionOffset"].Value);
                        int length = (int)ConverterUtils.ConvertIDStrToUInt32(interfaceDefinitionNode.Attributes["versionLength"].Value);

                        uint[] payloadVersionArray = new uint[1]; // We Are Copying 4 Bytes. That's Why Using uint Array of size 1
                        // Same byte layout as in GetInterfaceDefinition: with little-endian byte
                        // order, bytes 03 00 and length 2 give version 3. The copy length must not
                        // exceed 4.
                        System.Buffer.BlockCopy(PID_DataMap[currInterfaceId], offset, payloadVersionArray, 0, length);
                        readableVersion = payloadVersionArray[0];
                    }
                    // Dictionary.Add throws ArgumentException if the same I_id appears twice in
                    // the view, so each interface may be listed only once.
                    batchOfPIdVsExtraAttributes.Add(currInterfaceId,new List<XmlAttribute>());
                    // Only attributes present on the module's entry are recorded, so a database
                    // value survives where the module sets none.
                    foreach (string attribute in ToBeCopiedInterfaceAttributes)
                    {
                        if (interfaceDefinitionNode.Attributes[attribute] != null)
                        {
                            batchOfPIdVsExtraAttributes[currInterfaceId].Add(interfaceDefinitionNode.Attributes[attribute]);
                        }
                    }
                    // A null version is passed through to the database as is.
                    batchOfPIdVsDefsToBeRead.Add(currInterfaceId, readableVersion);
                }
            }

            // ---------------------------------------------------------------------
            // Use Batch API From Interface Definitions Database
            // ---------------------------------------------------------------------
            Dictionary<uint, XmlNode> batchOfPIdVsReadDefinitions;
            // A failed batch call is only logged. Any dictionary it still returns is used below,
            // so the map can be partial.
            if (!_interfaceDefDb.GetAllInterfacesDefinitions(batchOfPIdVsDefsToBeRead, out batchOfPIdVsReadDefinitions))
            {
                _logger.Log(LogMsgTypes.Error, GetType().Name, "Unable to Get Definitions for All Interfaces");
            }

            // ---------------------------------------------------------------------
            // Extract XmlNode For every InterfaceId Requested And add those Extra Attributes
            // ---------------------------------------------------------------------
            if (batchOfPIdVsReadDefinitions != null)
            {
                Dictionary<uint, XmlNode> interfaceIdVsReadDefinitions = new Dictionary<uint, XmlNode>();
                foreach (uint interfaceReadDef in batchOfPIdVsReadDefinitions.Keys)
                {
                    // Every requested id has a list here, even an empty one, so its node is
                    // cloned. Only ids the database returns beyond the request keep the database's
                    // own node.
                    if (batchOfPIdVsExtraAttributes.ContainsKey(interfaceReadDef) && batchOfPIdVsExtraAttributes[interfaceReadDef] != null)
                    {
                        // Clone on an XmlElement copies the whole subtree, so setting attributes
                        // on it leaves the database's shared definition unchanged for other
                        // modules.
                        XmlElement interfaceReadDefInstance = (XmlElement)batchOfPIdVsReadDefinitions[interfaceReadDef].Clone();
                        foreach (XmlAttribute attributeToBeAdded in batchOfPIdVsExtraAttributes[interfaceReadDef])
                        {
                            interfaceReadDefInstance.SetAttribute(attributeToBeAdded.Name, attributeToBeAdded.Value);
                        }
                        interfaceIdVsReadDefinitions.Add(interfaceReadDef, interfaceReadDefInstance);
                    }
                    else
                    {
                        interfaceIdVsReadDefinitions.Add(interfaceReadDef, batchOfPIdVsReadDefinitions[interfaceReadDef]);
                    }
                }
                return interfaceIdVsReadDefinitions;
            }
            // No dictionary at all from the database yields null rather than an empty map.
            return null;
        }

        /// <summary>
        /// This Method Goes Through Custom Module Definition that is a template of Module Definition
        /// aggregating Module Versions And Interface Definitions. It This Read All the Interface Definititions
        /// Pointed by the Custome Module Definition and Returns them Back.
        /// </summary>
        /// <param name="moduleDefXmlStr"></param>
        /// <param name="batchCopyAllowedPIdsList"></param>
        /// <returns></returns>
        private Dictionary<uint, XmlNode> GetInterfaceIdToXmlDefMap(string moduleDefXmlStr, IFPH_DefinitionsManager definitionsProviderHost)
        {
            List<uint> batchCopyAllowedPIdsList;
            // Same as the overload below, with its batch copy list discarded.
            return GetInterfaceIdToXmlDefMap(moduleDefXmlStr, definitionsProviderHost, out batchCopyAllowedPIdsList);
        }

        /// <summary>
        /// This Method Goes Through Custom Module Definition that is a template of Module Definition
        /// aggregating Module Versions And Interface Definitions. It This Read All the Interface Definititions
        /// Pointed by the Custome Module Definition and Returns them Back.
        /// </summary>
        /// <param name="moduleDefXmlStr"></param>
        /// <param name="batchCopyAllowedPIdsList"></param>
        /// <returns></returns>
        private Dictionary<uint, XmlNode> GetInterfaceIdToXmlDefMap(string moduleDefXmlStr, IFPH_DefinitionsManager definitionsProviderHost, out List<uint> batchCopyAllowedPIdsList)
        {
            XElement feIDEFragement = XElement.Parse(moduleDefXmlStr);

            if (feIDEFragement == null)
            {
                batchCopyAllowedPIdsList = null;
                return null;
            }
            // The map and the batch list are both created before DATA_VIEW is checked, so a
            // definition without DATA_VIEW yields an empty map and an empty list rather than null.
            Dictionary<uint, XmlNode> interfacePidXmlDefNodePairs = new Dictionary<uint, XmlNode>();
            batchCopyAllowedPIdsList = new List<uint>();
            // DATA_VIEW decides which interfaces appear. INTERFACE_LIST, when present, can supply
            // their definitions inline.
            XElement dataViewNode = feIDEFragement.Element("DATA_VIEW");
            XElement interfaceList = feIDEFragement.Element("INTERFACE_LIST");

            if (dataViewNode == null)
            {
                return interfacePidXmlDefNodePairs;
            }
            foreach (XElement interfaceDefNode in dataViewNode.Elements())
            {
                if (interfaceDefNode.Name == "INTERFACE")
                {
                    // Each DATA_VIEW INTERFACE must carry an I_id attribute, or reading Value
                    // throws.
                    uint pId = ConverterUtils.ConvertIDStrToUInt32(interfaceDefNode.Attribute("I_id").Value);
                    bool isAssigned = false;
                    if (interfaceList != null)
                    {
                        // An inline definition with a matching id is preferred over asking the
                        // host, and the first match wins.
                        foreach (XElement interfaceNode in interfaceList.Elements("INTERFACE"))
                        {
                            if (interfaceNode.Attribute("I_id") != null)
                            {
                                string intfIdStr = interfaceNode.Attribute("I_id").Value;
                                if (pId == ConverterUtils.ConvertIDStrToUInt32(intfIdStr))
                                {
                                    // The inline element is reparsed into its own XmlDocument.
                                    // XElement.ToString emits no declaration, so FirstChild is the
                                    // INTERFACE element itself.
                                    XmlDocument temp = new XmlDocument();
                                    temp.XmlResolver = null;
                                    temp.LoadXml(interfaceNode.ToString());
                                    // A PID listed twice in DATA_VIEW makes Add throw
                                    // ArgumentException.
                                    interfacePidXmlDefNodePairs.Add(pId, temp.FirstChild);
                                    isAssigned = true;
                                    break;
                                }
                            }
                        }
                    }
                    string interfaceDefStr;
                    // Without an inline match the host is asked by id. If that also fails, the PID
                    // is absent from the map but can still be granted batch copy below.
                    if (!isAssigned && definitionsProviderHost.GetInterfaceDefinition(pId, out interfaceDefStr).Code == FPResult.ERROR_CODE.SUCCESS)
                    {
                        XmlDocument temp = new XmlDocument();
                        temp.XmlResolver = null;
                        temp.LoadXml(interfaceDefStr);
                        interfacePidXmlDefNodePairs.Add(pId, temp.FirstChild);
                    }
                    // The batchCopy rule matches the versioned builders: missing or
                    // case-insensitively true allows copying. There is no mode-dependent filtering
                    // on this path.
                    if (interfaceDefNode.Attribute("batchCopy") == null || interfaceDefNode.Attribute("batchCopy").Value.ToLower().Equals("true"))
                    {
                        batchCopyAllowedPIdsList.Add(pId);
                    }
                }
            }
            return interfacePidXmlDefNodePairs;
        }

        /// <summary>
        /// Module Definition Has Multiple DataView or RT_DataView Depending How its Defined
        /// in the Module Definition. This Method Parses the Module Defiinition to Return the
        /// Correct DataView Corresponding to the Input Calibration Mode.
        /// </summary>
        /// <param name="moduleDefintion"></param>
        /// <param name="calMode"></param>
        /// <returns></returns>
        private static XmlNode GetInterfacesListByMode(XmlNode moduleDefintion, CALIBRATION_MODE calMode)
        {
            // The XPath is relative to the node passed in; for a whole document this means the
            // root element must be VERSION.
            if (calMode == CALIBRATION_MODE.CM_OFFLINE || calMode == CALIBRATION_MODE.CM_ONLINE)
            {
                // OFFLINE and ONLINE always use DATA_VIEW, even if an RT_VIEW exists.
                return moduleDefintion.SelectSingleNode("VERSION/DATA_VIEW");
            }
            else
            {
                // ---------------------------------------------------------------------
                // Get RT View If Present Else Return the Normal Data View in the Absence of
                // RT View
                // ---------------------------------------------------------------------
                XmlNode rtView = moduleDefintion.SelectSingleNode("VERSION/RT_VIEW");
                // Every other mode prefers RT_VIEW and falls back to DATA_VIEW, so a definition
                // without RT_VIEW behaves the same in all modes.
                if (rtView == null)
                {
                    return moduleDefintion.SelectSingleNode("VERSION/DATA_VIEW");
                }
                return rtView;
            }
        }

        /// <summary>
        /// Parses the Custom Module Definition Looking for Allowed Batch Copy PIds. Then it populates
        /// the given List and Returns back.
        /// </summary>
        /// <param name="moduleDefintionElement"></param>
        /// <param name="batchCopyAllowedPIdsList"></param>
        protected virtual void GetBatchCopyAllowedPIdsList(IModuleDefinition moduleDefinition, out List<uint> batchCopyAllowedPIdsList)
        {
            // Only the CALIBRATION, CALIBRATION_AND_RTC_READONLY and CALIBRATION_AND_RTC tool policies
            // grant batch copy.
            batchCopyAllowedPIdsList = new List<uint>(moduleDefinition.ParamDefinitions.Where(item => (item.ToolPolicy == TOOL_POLICY.CALIBRATION
                || item.ToolPolicy == TOOL_POLICY.CALIBRATION_AND_RTC_READONLY || item.ToolPolicy == TOOL_POLICY.CALIBRATION_AND_RTC)).Select(item => item.ParamId));
        }

        /// <summary>
        /// Checkbox has been clicked in TopologyView.
        /// </summary>
        /// <param name="isChecked"></param>
        /// <param name="checkBoxInterfaceId"></param>
        /// <param name="payload"></param>
        protected virtual void checkBoxTopologyControl_OnCheckBoxValueChanged(bool isChecked, uint checkBoxInterfaceId, byte[] payload)
        {
            // The control's payload array is changed in place: byte 0 becomes 1 or 0 and the
            // remaining bytes are untouched. The payload must hold at least one byte.
            if (isChecked)
            {
                payload[0] = 1;
            }
            else
            {
                payload[0] = 0;
            }
        }

        /// <summary>
        /// Retrieves Checkbox Checked Status By Using the Payload.
        /// </summary>
        /// <param name="checkBoxPId"></param>
        /// <param name="payload"></param>
        /// <returns></returns>
        protected virtual bool GetCheckBoxCheckStatusBasedOnPayload(uint checkBoxPId, byte[] payload)
        {
            bool isChecked = false;
            // Only the exact value 1 counts as checked, so 0, 2 or 255 all read as unchecked. An
            // empty payload throws IndexOutOfRangeException.
            if (payload[0] == 1)
            {
                isChecked = true;
            }
            return isChecked;
        }

        /// <summary>
        /// Handles a Tab Selection Change Within the Calibration View Holder. Does Nothing by Default.
        /// </summary>
        /// <param name="calViewsHolder"></param>
        /// <param name="selectionChangedEventArgs"></param>
        protected virtual void OnCalViewTabSelectionChanged(ICalViewsHolder calViewsHolder, CalViewTabSelectionChangedEventArgs selectionChangedEventArgs)
        {
        }

        /// <summary>
        /// Performs Copy To Similar Data Views Within the Calibration View Holder's Tab.
        /// </summary>
        /// <param name="calViewsHolder"></param>
        /// <param name="calViewController"></param>
        /// <param name="interfaceIdToPayloadMap"></param>
        protected virtual void OnCalViewHolderCalibDataModified(ICalViewsHolder calViewsHolder, ICalViewController calViewController, 
                                                                Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            // Every controller in the holder except the one that made the change receives the
            // modified PID-to-payload map. The comparison is by reference, so the source is not
            // sent its own change back.
            foreach(ICalViewController currCalViewController in calViewsHolder.CalViewControllersList)
            {
                if (currCalViewController != calViewController)
                {
                    currCalViewController.UpdatePayloadToView(interfaceIdToPayloadMap);
                }
            }
        }

        /// <summary>
        /// CalibrationView Has Requested Help. This Method Invokes the Help Window Utilities
        /// </summary>
        /// <param name="keyword"></param>
        protected virtual void OnHelpRequested(string keyword)
        {
            // The keyword goes unchanged to the help window singleton.
            HelpWindowUtils.GetInstance().ShowHelpWindow(keyword);
        }

        /// <summary>
        /// Checks If Module With Input Module Does Exist in the Exisiting Pool of Modules
        /// (Architecture Document).
        /// </summary>
        /// <param name="moduleId"></param>
        /// <returns></returns>
        private bool DoesModuleExistInDefinitions(uint moduleId)
        {
            // Any version of the MID counts as existing.
            IModuleInfo moduleInfo = _moduleInfosList.FirstOrDefault(delegate(IModuleInfo item)
            {
                if (item.MIDinfo.MID != moduleId)
                {
                    return false;
                }
                return true;
            });

            if (moduleInfo == null)
            {
                // Unlike the hex ids logged elsewhere, this message prints the id in decimal.
                _logger.Log(LogMsgTypes.Error, GetType().Name, "Module ID: " + moduleId + " does not exist");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets XmlDef Map for Obscure Payload example from Open DSP Proxy Modules.
        /// </summary>
        /// <param name="calMode"></param>
        /// <param name="moduleId"></param>
        /// <param name="MIDVersion"></param>
        /// <param name="PID_DataMap"></param>
        /// <param name="batchCopyAllowedPIdsList"></param>
        /// <returns></returns>
        private Dictionary<uint, XmlNode> GetObsuredInterfaceIdToXmlDefMapForMIDMismatch(CALIBRATION_MODE calMode, uint moduleId, uint? MIDVersion,
                                                                    Dictionary<uint, byte[]> PID_DataMap, out List<uint> batchCopyAllowedPIdsList)
        {
            // The steps are the same as in the versioned GetInterfaceIdToXmlDefMap: an exact MID
            // and version lookup, batch rights by mode, one database request per INTERFACE, then
            // clones carrying the copied attributes.
            IModuleInfo moduleInfo = _moduleInfosList.FirstOrDefault(delegate(IModuleInfo item)
            {
                if (item.MIDinfo.MID != moduleId || item.MIDinfo.Version != MIDVersion)
                {
                    return false;
                }
                return true;
            });

            // ---------------------------------------------------------------------
            // Just Being Extra Cautious & Empty Module List
            // ---------------------------------------------------------------------
            if (moduleInfo == null)
            {
                _logger.Log(LogMsgTypes.Error, GetType().Name, "Could Not Find Module with Module Id = 0x" + moduleId.ToString("X8") + " and Version = " + MIDVersion);
                batchCopyAllowedPIdsList = null;
                return null;
            }

            XmlDocument moduleDefDoc = new XmlDocument();
            moduleDefDoc.XmlResolver = null;
            moduleDefDoc.LoadXml(moduleInfo.ModuleDefinition);

            XmlNode interfacesList = GetInterfacesListByMode(moduleDefDoc, calMode);

            // Modes other than OFFLINE, ONLINE and RTCRTM leave this list empty.
            batchCopyAllowedPIdsList = new List<uint>();

            // ---------------------------------------------------------------------
            // Update Version of All Interfaces to Payload User Selection
            // Obtain Batch Copy Rights for Every Interface
            // ---------------------------------------------------------------------
            if (calMode == CALIBRATION_MODE.CM_OFFLINE || calMode == CALIBRATION_MODE.CM_ONLINE)
            {
                foreach (XmlNode interfaceDefinitionNode in interfacesList.ChildNodes)
                {
                    uint pId = ConverterUtils.ConvertIDStrToUInt32(interfaceDefinitionNode.Attributes["I_id"].Value);
                    if (interfaceDefinitionNode.Attributes["batchCopy"] == null || interfaceDefinitionNode.Attributes["batchCopy"].Value.ToLower().Equals("true"))
                    {
                        batchCopyAllowedPIdsList.Add(pId);
                    }
                }
            }
            else if (calMode == CALIBRATION_MODE.CM_RTCRTM)
            {
                // ---------------------------------------------------------------------
                // Obtain Batch Copy Rights for Only Those Interfaces Present in ONLINE CalTable
                // ---------------------------------------------------------------------
                XmlNode onlineInterfaceList = GetInterfacesListByMode(moduleDefDoc, CALIBRATION_MODE.CM_ONLINE);
                foreach (XmlNode interfaceDefinitionNode in interfacesList.ChildNodes)
                {
                    uint pId = ConverterUtils.ConvertIDStrToUInt32(interfaceDefinitionNode.Attributes["I_id"].Value);
                    if (interfaceDefinitionNode.Attributes["batchCopy"] == null || interfaceDefinitionNode.Attributes["batchCopy"].Value.ToLower().Equals("true"))
                    {
                        // For RTCRTM, copying needs a matching I_id in the ONLINE view as well.
                        XmlNode tempNode = onlineInterfaceList.SelectSingleNode(ConverterUtils.GetXmlPath("INTERFACE", "I_id", interfaceDefinitionNode.Attributes["I_id"].Value));
                        if (tempNode != null)
                        {
                            batchCopyAllowedPIdsList.Add(pId);
                        }
                    }
                }
            }

            // ---------------------------------------------------------------------
            // Construct Batch Parameter For Interface Definitions
            // ---------------------------------------------------------------------
            Dictionary<uint, uint?> batchOfPIdVsDefsToBeRead = new Dictionary<uint, uint?>();
            Dictionary<uint, List<XmlAttribute>> batchOfPIdVsExtraAttributes = new Dictionary<uint, List<XmlAttribute>>();
            foreach (XmlNode interfaceDefinitionNode in interfacesList.ChildNodes)
            {
                uint currInterfaceId;
                uint? readableVersion;
                if (interfaceDefinitionNode.Name == "INTERFACE")
                {
                    currInterfaceId = ConverterUtils.ConvertIDStrToUInt32(interfaceDefinitionNode.Attributes["I_id"].Value);
                    readableVersion = null;
                    if (interfaceDefinitionNode.Attributes["version"] != null)
                    {
                        // ---------------------------------------------------------------------
                        // Read the Version From XML Tag If Present
                        // ---------------------------------------------------------------------
                        string readVersionString = interfaceDefinitionNode.Attributes["version"].Value;
                        readableVersion = ConverterUtils.ConvertIDStrToUInt32(readVersionString);
                    }
                    else if (PID_DataMap.ContainsKey(currInterfaceId) && interfaceDefinitionNode.Attributes["versionOffset"] != null
                        && interfaceDefinitionNode.Attributes["versionLength"] != null)
                    {
                        // Version bytes are read from the payload with the module definition's
                        // versionOffset and versionLength, in the same layout as elsewhere.
                        int offset = (int)ConverterUtils.ConvertIDStrToUInt32(interfaceDefinitionNode.Attributes["versionOffset"].Value);
                        int length = (int)ConverterUtils.ConvertIDStrToUInt32(interfaceDefinitionNode.Attributes["versionLength"].Value);

                        uint[] payloadVersionArray = new uint[1]; // We Are Copying 4 Bytes. That's Why Using uint Array of size 1
                        System.Buffer.BlockCopy(PID_DataMap[currInterfaceId], offset, payloadVersionArray, 0, length);
                        readableVersion = payloadVersionArray[0];
                    }
                    // As in the versioned builder, a repeated I_id in the view throws on Add.
                    batchOfPIdVsExtraAttributes.Add(currInterfaceId, new List<XmlAttribute>());
                    foreach (string attribute in ToBeCopiedInterfaceAttributes)
                    {
                        if (interfaceDefinitionNode.Attributes[attribute] != null)
                        {
                            batchOfPIdVsExtraAttributes[currInterfaceId].Add(interfaceDefinitionNode.Attributes[attribute]);
                        }
                    }
                    batchOfPIdVsDefsToBeRead.Add(currInterfaceId, readableVersion);
                }
            }

            // ---------------------------------------------------------------------
            // Use Batch API From Interface Definitions Database
            // ---------------------------------------------------------------------
            Dictionary<uint, XmlNode> batchOfPIdVsReadDefinitions;
            // A failed batch call is only logged; a partial dictionary is still used.
            if (!_interfaceDefDb.GetAllInterfacesDefinitions(batchOfPIdVsDefsToBeRead, out batchOfPIdVsReadDefinitions))
            {
                _logger.Log(LogMsgTypes.Error, GetType().Name, "Unable to Get Definitions for All Interfaces");
            }

            // ---------------------------------------------------------------------
            // Extract XmlNode For every InterfaceId Requested And add those Extra Attributes
            // ---------------------------------------------------------------------
            if (batchOfPIdVsReadDefinitions != null)
            {
                Dictionary<uint, XmlNode> interfaceIdVsReadDefinitions = new Dictionary<uint, XmlNode>();
                foreach (uint interfaceReadDef in batchOfPIdVsReadDefinitions.Keys)
                {
                    if (batchOfPIdVsExtraAttributes.ContainsKey(interfaceReadDef) && batchOfPIdVsExtraAttributes[interfaceReadDef] != null)
                    {
                        // Cloning keeps the copied attributes off the database's shared node.
                        XmlElement interfaceReadDefInstance = (XmlElement)batchOfPIdVsReadDefinitions[interfaceReadDef].Clone();
                        foreach (XmlAttribute attributeToBeAdded in batchOfPIdVsExtraAttributes[interfaceReadDef])
                        {
                            interfaceReadDefInstance.SetAttribute(attributeToBeAdded.Name, attributeToBeAdded.Value);
                        }
                        interfaceIdVsReadDefinitions.Add(interfaceReadDef, interfaceReadDefInstance);
                    }
                    else
                    {
                        interfaceIdVsReadDefinitions.Add(interfaceReadDef, batchOfPIdVsReadDefinitions[interfaceReadDef]);
                    }
                }
                return interfaceIdVsReadDefinitions;
            }

            // Null when the database returned no dictionary.
            return null;
        }

        /// <summary>
        /// Gets Xml Def Map From Pure Obscured Payloads
        /// </summary>
        /// <param name="PID_DataMap"></param>
        /// <returns></returns>
        private Dictionary<uint, XmlNode> GetObsuredInterfaceIdToXmlDefMap(Dictionary<uint, byte[]> PID_DataMap)
        {
            // One entry per payload PID, each chosen from its own bytes by GetInterfaceDefinition.
            // The base version of that method returns a node on every path, with placeholders for
            // unknown ids, so no entry is null unless an override returns null.
            Dictionary<uint, XmlNode> signalsDatabase = new Dictionary<uint, XmlNode>();
            foreach (uint PID in PID_DataMap.Keys)
            {
                signalsDatabase.Add(PID, GetInterfaceDefinition(PID, PID_DataMap[PID]));
            }
            return signalsDatabase;
        }
        #endregion

    }
}
