/*
 * Adapts calls from the module manager to the base controller and back. Two enums both named
 * TABLE_INDEX live in different namespaces, so each map is translated key by key, using the enum
 * member name. Get reads the base controller's dictionary of Indices to payload and wraps each
 * entry in a WDSPDynamicModuleInfo. Add, Set and Delete wrap the converted map in an Indices
 * object before they call the base controller. Every QACTRESULT is turned into a bool and an error
 * message.
 */
using System;
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.ObteRa.WDSP_ModuleManager;

namespace obviro.mm.avt.QACT.Controller
{
    /// <summary>
    /// Proxy class that translates WDSP_ModuleManager module calls
    /// to ACDB loader calls.
    /// 
    /// Encapsulates all ACDB loader dependencies in controller layer 
    /// to simplify GUI operations
    /// </summary>
    class WDSPModuleManagerController : IWDSPModuleManagerController
    {
        public WDSPModuleManagerController(IBaseController baseController)
        {
            _baseController = baseController;
        }

        /// <summary>
        /// Converts each key by parsing its name into the other enum and keeps its uint value
        /// unchanged. A key whose name exists in both enums is carried across with the same ID
        /// value.
        /// </summary>
        private static Dictionary<obviro.mm.avt.ObteRa.WDSP_ModuleManager.TABLE_INDEX, uint> ConvertQSMTableIndexMapToObteRa(Dictionary<com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.TABLE_INDEX, uint> qsmTableIndexToIdValueMap)
        {
            Dictionary<obviro.mm.avt.ObteRa.WDSP_ModuleManager.TABLE_INDEX, uint> converted = new Dictionary<obviro.mm.avt.ObteRa.WDSP_ModuleManager.TABLE_INDEX, uint>();

            foreach (com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.TABLE_INDEX tableIndex in qsmTableIndexToIdValueMap.Keys)
            {
                obviro.mm.avt.ObteRa.WDSP_ModuleManager.TABLE_INDEX convTableIndex;
                if (Enum.TryParse<obviro.mm.avt.ObteRa.WDSP_ModuleManager.TABLE_INDEX>(tableIndex.ToString(), out convTableIndex)
                    == true)
                {
                    converted.Add(
                        convTableIndex,
                        qsmTableIndexToIdValueMap[tableIndex]
                        );
                }
                else
                {
                    // As soon as one key name has no match, the whole conversion returns null and
                    // drops the entries it has already converted, so callers get either a full map
                    // or null.
                    return null;
                }
                
            }

            return converted;
        }

        /// <summary>
        /// Does the reverse of ConvertQSMTableIndexMapToObteRa and follows the same all-or-nothing
        /// rule.
        /// </summary>
        private static Dictionary<com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.TABLE_INDEX, uint> ConvertTableIndexMapToQSM(Dictionary<obviro.mm.avt.ObteRa.WDSP_ModuleManager.TABLE_INDEX, uint> tableIndexToIdValueMap)
        {
            Dictionary<com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.TABLE_INDEX, uint> converted = new Dictionary<com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.TABLE_INDEX, uint>();

            foreach (obviro.mm.avt.ObteRa.WDSP_ModuleManager.TABLE_INDEX tableIndex in tableIndexToIdValueMap.Keys)
            {
                com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.TABLE_INDEX convTableIndex;
                if (Enum.TryParse<com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.TABLE_INDEX>(tableIndex.ToString(), out convTableIndex) == true)
                {
                    converted.Add(convTableIndex, tableIndexToIdValueMap[tableIndex]);
                }
                else
                {
                    return null;
                }
                
            }

            return converted;
        }

        public bool GetAllDynamicModuleInfo(out IList<IWDSPDynamicModuleInfo> dynamicModuleInfoList, out string errorMsg)
        {
            Dictionary<Indices, byte[]> moduleTableIndexesToPayload;

            // The base controller fills moduleTableIndexesToPayload, and each key's IndicesList
            // identifies one module.
            QACTRESULT actionResult = _baseController.GetAllDynamicModuleInfo(out moduleTableIndexesToPayload);
            if (actionResult.Result == RESULT.SUCCESS)
            {
                // Set successful results
                dynamicModuleInfoList = new List<IWDSPDynamicModuleInfo>();
                // Builds one WDSPDynamicModuleInfo per dictionary entry, in the dictionary's
                // enumeration order. The constructor copies the converted map and the payload
                // bytes.
                foreach (Indices index in moduleTableIndexesToPayload.Keys)
                {
                    dynamicModuleInfoList.Add(
                        new WDSPDynamicModuleInfo(
                            ConvertQSMTableIndexMapToObteRa(index.IndicesList),
                            moduleTableIndexesToPayload[index]
                            )
                        );
                }
                // On success the message is String.Empty, not null, so callers can test the bool
                // alone.
                errorMsg = String.Empty;
                return true;
            }
            else
            {
                // Default arguments to be used on error 
                dynamicModuleInfoList = null;
                // On failure the out list is null and the message comes from the QACTRESULT.
                errorMsg = actionResult.Message;
                return false;
            }
        }

        public bool AddDynamicModuleInfo(IWDSPDynamicModuleInfo dynamicModuleInfo, out string errorMsg)
        {
            // Converts the module's map back to the session-manager enum and sends it with the
            // payload that the module's Payload property returns. That payload may be null.
            QACTRESULT actionResult = _baseController.AddDynamicModuleInfo(
                new Indices(
                    ConvertTableIndexMapToQSM(dynamicModuleInfo.TableIndexToIdValueMap)
                    ),
                    dynamicModuleInfo.Payload
                );
            if (actionResult.Result == RESULT.SUCCESS)
            {
                errorMsg = String.Empty;
                return true;
            }
            else
            {
                errorMsg = actionResult.Message;
                return false;
            }
        }

        public bool SetDynamicModuleInfo(IWDSPDynamicModuleInfo dynamicModuleInfo, out string errorMsg)
        {
            // Has the same shape as AddDynamicModuleInfo and differs only in the base controller
            // method it calls.
            QACTRESULT actionResult = _baseController.SetDynamicModuleInfo(
                new Indices(
                    ConvertTableIndexMapToQSM(dynamicModuleInfo.TableIndexToIdValueMap)
                    ),
                    dynamicModuleInfo.Payload
                );
            if (actionResult.Result == RESULT.SUCCESS)
            {
                errorMsg = String.Empty;
                return true;
            }
            else
            {
                errorMsg = actionResult.Message;
                return false;
            }
        }

        public bool DeleteDynamicModuleInfo(IWDSPDynamicModuleInfo dynamicModuleInfo, out string errorMsg)
        {
            // Delete identifies the module by its indices alone, so the payload is not sent.
            QACTRESULT actionResult = _baseController.DeleteDynamicModuleInfo(
                new Indices(
                    ConvertTableIndexMapToQSM(dynamicModuleInfo.TableIndexToIdValueMap)
                    )
                );
            if (actionResult.Result == RESULT.SUCCESS)
            {
                errorMsg = String.Empty;
                return true;
            }
            else
            {
                errorMsg = actionResult.Message;
                return false;
            }
        }

        /// <summary>
        /// Set once in the constructor; all four public operations delegate to it.
        /// </summary>
        IBaseController _baseController;
    }

}
