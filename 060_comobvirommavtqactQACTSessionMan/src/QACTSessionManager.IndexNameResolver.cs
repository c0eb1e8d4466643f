/*
 * Translates between the index types of ACDB tables and their column names and readable labels,
 * and caches names for individual index values. A static constructor inverts the type-to-names map
 * into a name-to-type map. That lets GetIdxNameDisplayName and GetIdxTypeFromName work as a pair:
 * the first gives a type's name, replaced for a few table IDs, and the second maps such a name
 * back to a type with matching per-table exceptions. GetIndexName looks up a value's name in a
 * per-type cache. On a miss it asks the passed session manager (device info for device indexes)
 * and stores the answer for later calls.
 */
using System;
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.AreaDefinitionNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    internal partial class QACTSessionManager : IACDBDataValidator,
                                        IModuleDiscoveryDataProcessor,
                                        IQACTSessionManager,
                                        IACDBDataProcessor,
                                        IAMDBDataProcessor,
                                        IBatchcopyDataProcessor,
                                        ICodecDataProcessor,
                                        IConversionWizardDataProcessor,
                                        IDefinitionsProvider,
                                        IDeviceDesignerDataProcessor,
                                        System.IDisposable,
                                        IWHSDeviceDesignerDataProcessor,
                                        IDiffMergeDataProcessor,
                                        IMetaInfoDataProcessor,
                                        IOpenDSPDataProcessor,
                                        ISystemDefaultDataProcessor,
                                        IWHSDataProcessor
    {

        #region Private Declaration

        private static partial class IndexNameResolver
        {
            /// <summary>
            /// Pairs the name that identifies an index type in table data with a human-readable
            /// label for the same type.
            /// </summary>
            internal struct IndexDisplayNames
            {
                public string strIndexTypeName;
                public string strIndexTypeNameReadable;

                public IndexDisplayNames(string strIndexTypeName, string strIndexTypeNameReadable)
                {
                    this.strIndexTypeName = strIndexTypeName;
                    this.strIndexTypeNameReadable = strIndexTypeNameReadable;
                }
            }

            /// <summary>
            /// Builds the reverse lookup from each type's strIndexTypeName back to its type. Static
            /// field initializers run before this body, so the forward map is already filled here.
            /// Add throws on a repeated name, so two types sharing one strIndexTypeName would make
            /// the class fail to initialize.
            /// </summary>
            static IndexNameResolver()
            {
                idxNameTypeReverseMap = new Dictionary<string, ACDBFileManagerNS.TABLE_INDEX>();

                foreach (ACDBFileManagerNS.TABLE_INDEX idxType in m_IdxNameDisplayNameMap.Keys)
                {
                    IndexDisplayNames displayNames = m_IdxNameDisplayNameMap[idxType];

                    idxNameTypeReverseMap.Add(displayNames.strIndexTypeName, idxType);
                }

            }

            /// <summary>
            /// Starts from the map's names for idxType, then overrides only idxName for table IDs
            /// 15, 17, 10 and 14; the readable name always comes from the map. An idxType absent
            /// from the map throws KeyNotFoundException from the indexer. For example, tblID 17
            /// with DEVICE_RX yields "rx_AANC_Dev_id", while tblID 3 leaves the map's name
            /// untouched.
            /// </summary>
            public static void GetIdxNameDisplayName(ACDBFileManagerNS.TABLE_INDEX idxType, UInt32 tblID, out string idxName, out string idxDisplayName)
            {
                idxName = m_IdxNameDisplayNameMap[idxType].strIndexTypeName;
                idxDisplayName = m_IdxNameDisplayNameMap[idxType].strIndexTypeNameReadable;

                if (tblID == 15)
                {
                    // There is no return after this override, but the DEVICE check below cannot
                    // also match, so the PARAM name stands.
                    if (ACDBFileManagerNS.TABLE_INDEX.PARAM == idxType)
                    {
                        idxName = "Feature_id";
                    }

                    if (ACDBFileManagerNS.TABLE_INDEX.DEVICE == idxType)
                    {
                        idxName = "Dev_id";
                        return;
                    }
                }
                else if (tblID == 17)
                {
                    // In table 17, DEVICE and DEVICE_TX both get the same tx column name.
                    if (ACDBFileManagerNS.TABLE_INDEX.DEVICE == idxType)
                    {
                        idxName = "tx_AANC_Dev_id";
                        return;
                    }
                    else if (ACDBFileManagerNS.TABLE_INDEX.DEVICE_TX == idxType)
                    {
                        idxName = "tx_AANC_Dev_id";
                        return;
                    }
                    else if (ACDBFileManagerNS.TABLE_INDEX.DEVICE_RX == idxType)
                    {
                        idxName = "rx_AANC_Dev_id";
                        return;
                    }
                }
                else if (tblID == 10)
                {
                    // In table 10, DEVICE shares the rx column name with DEVICE_RX.
                    if (ACDBFileManagerNS.TABLE_INDEX.DEVICE == idxType)
                    {
                        idxName = "rx_ANC_Dev_id";
                        return;
                    }
                    else if (ACDBFileManagerNS.TABLE_INDEX.DEVICE_TX == idxType)
                    {
                        idxName = "tx_ANC_Dev_id";
                        return;
                    }
                    else if (ACDBFileManagerNS.TABLE_INDEX.DEVICE_RX == idxType)
                    {
                        idxName = "rx_ANC_Dev_id";
                        return;
                    }
                }
                else if (tblID == 14)
                {
                    if (ACDBFileManagerNS.TABLE_INDEX.DEVICE == idxType)
                    {
                        idxName = "Dev_id";
                        return;
                    }
                }

            }

            /// <summary>
            /// Inverse of GetIdxNameDisplayName: the reverse map gives the starting type, then the
            /// same table IDs override it for their special column names. Both the string
            /// comparisons and the default dictionary comparer are ordinal, so case matters. For
            /// example, tblID 15 with "Feature_id" yields PARAM, and with "Dev_id" yields DEVICE.
            /// </summary>
            public static void GetIdxTypeFromName(string idxName,UInt32 tblID, out ACDBFileManagerNS.TABLE_INDEX idxType)
            {
                idxType = ACDBFileManagerNS.TABLE_INDEX.UNKNOWN;
                idxNameTypeReverseMap.TryGetValue(idxName, out idxType);

                if (tblID == 15)
                {
                    if ("Feature_id" == idxName)
                    {
                        idxType = ACDBFileManagerNS.TABLE_INDEX.PARAM;
                    }

                    if ("Dev_id" == idxName)
                    {
                        idxType = ACDBFileManagerNS.TABLE_INDEX.DEVICE;
                        return;
                    }
                }
                else if (tblID == 17)
                {
                    if ("tx_AANC_Dev_id" == idxName)
                    {
                        idxType = ACDBFileManagerNS.TABLE_INDEX.DEVICE;
                        return;
                    }
                    else if ("tx_AANC_Dev_id" == idxName)
                    {
                        idxType = ACDBFileManagerNS.TABLE_INDEX.DEVICE_TX;
                        return;
                    }
                    else if ("rx_AANC_Dev_id" == idxName)
                    {
                        idxType = ACDBFileManagerNS.TABLE_INDEX.DEVICE_RX;
                        return;
                    }
                }
                else if (tblID == 10)
                {
                    if ("rx_ANC_Dev_id" == idxName)
                    {
                        idxType = ACDBFileManagerNS.TABLE_INDEX.DEVICE;
                        return;
                    }
                    else if ("tx_ANC_Dev_id" == idxName)
                    {
                        idxType = ACDBFileManagerNS.TABLE_INDEX.DEVICE_TX;
                        return;
                    }
                    else if ("rx_ANC_Dev_id" == idxName)
                    {
                        idxType = ACDBFileManagerNS.TABLE_INDEX.DEVICE_RX;
                        return;
                    }
                }
                else if (tblID == 14)
                {
                    if ("Dev_id" == idxName)
                    {
                        idxType = ACDBFileManagerNS.TABLE_INDEX.DEVICE;
                        return;
                    }
                }
            }

            /// <summary>
            /// Returns a cached name when one is present; otherwise it resolves the name, stores it
            /// and returns it. Whatever is resolved is cached, including a null from the default
            /// branch, so later calls for the same type and value return it without querying again.
            /// </summary>
            internal static string GetIndexName(ACDBFileManagerNS.TABLE_INDEX indexType, UInt32 indexValue, QACTSessionManager qsm)
            {
                bool indexNameRetrieveRequired = false;

                // The first use of a type creates its empty value-to-name cache.
                if (!indexTypeValueNameMap.ContainsKey(indexType))
                {
                    indexTypeValueNameMap.Add(indexType, new Dictionary<uint, string>());
                    indexNameRetrieveRequired = true;
                }

                string strIndexValueName = null;
                
                if (!indexTypeValueNameMap[indexType].TryGetValue(indexValue, out strIndexValueName))
                {
                    indexNameRetrieveRequired = true;
                }

                if (indexNameRetrieveRequired)
                {
                    switch (indexType)
                    {
                        case ACDBFileManagerNS.TABLE_INDEX.DEVICE:
                        case ACDBFileManagerNS.TABLE_INDEX.DEVICE_TX:
                        case ACDBFileManagerNS.TABLE_INDEX.DEVICE_RX:
                            QSM_Interfaces.ACDBDataProcessor.DeviceProperties devinfo;
                            // Device indexes are named from the device properties reported for the
                            // value.
                            qsm.GetDeviceInfo(indexValue, out devinfo);
                            if (devinfo != null)
                            {
                                strIndexValueName = devinfo.GetDeviceName();
                            }
                            else
                            {
                                // The fallback uses eight uppercase hex digits; for example, value
                                // 26 gives "UnknownDevice_0000001A".
                                strIndexValueName = "UnknownDevice_" + indexValue.ToString("X8");
                            }
                            
                            break;
                        default:
                            // Every other type is named by the session manager's GetIndexName
                            // overload that takes the type, the value and an out name.
                            qsm.GetIndexName(indexType, indexValue, out strIndexValueName, false);
                            break;
                    }
                    // Add cannot collide here, because the lookup above has just missed for this
                    // value.
                    indexTypeValueNameMap[indexType].Add(indexValue,strIndexValueName);
                }

                return strIndexValueName;
            }

        }

        #endregion

    }
}
