/*
 * Routes module (MID) and parameter (PID) queries to feature plugins imported through MEF, and
 * turns their FPResult codes into QSMResult values. Most module queries take the plugins whose
 * metadata lists the requested MID, fall back to plugins listing uint.MaxValue as a catch-all, and
 * use only the first match. Parameter queries instead try every plugin in turn until one succeeds.
 * InitializePluginManager must run before any lookup, because every query enumerates
 * m_CV_PluginList. The only shared mutable state is the cache of MID/PID pairs with no merge
 * delegate, which Dispose clears before unloading plugins.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using ResourcesLibrary;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.PluginManager;
using obviro.mm.avt.Diagnostics.Logging;
using System.Xml;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.PluginManager
{
    /// <summary>
    /// Inherits PopulatePluginList and UnloadPlugins from PluginImporter; this class adds only the
    /// routing and result translation on top of them.
    /// </summary>
    public class PluginManager : PluginImporter, IDisposable
    {
        /// <summary>
        /// Cache of MID/PID pairs whose plugin had a diff-merge handler but returned no merge
        /// delegate. MergeIndicesData checks it first and returns INFO_NO_SPECIAL_CASE for those
        /// pairs without querying the plugin again. It only grows until Dispose clears it.
        /// </summary>
        private List<MIDPIDStruct> m_noSpecialDiffMergeList;

        /// <summary>
        /// MEF fills this with every IFeaturePlugin export. The metadata MID collection names the
        /// modules a plugin handles, and uint.MaxValue in it marks a catch-all. Reading e.Value
        /// creates the plugin instance on first access, so any query that selects Value
        /// instantiates the plugins it matches.
        /// </summary>
        [ImportMany(typeof(IFeaturePlugin))]
        public IEnumerable<Lazy<IFeaturePlugin, IFPMultiMeta>> m_CV_PluginList;

        /// <summary>
        /// Constructor. 
        /// </summary>
        public PluginManager()
        {
            m_noSpecialDiffMergeList = new List<MIDPIDStruct>();
        }

        /// <summary>
        /// Returns true whenever PopulatePluginList returns normally. Call it before any query,
        /// since LINQ throws on a null m_CV_PluginList.
        /// </summary>
        public bool InitializePluginManager()
        {
            PopulatePluginList();
            return true;
        }

        /// <summary>
        /// Asks the chosen plugin for its PID version map and keeps only the keys. For example, a
        /// map {0x10: 1, 0x20: null} gives PIDList [0x10, 0x20], and the versions are dropped.
        /// </summary>
        public QSMResult GetModuleDefinition(CALIBRATION_MODE mode, uint MID, uint MIDVersion, out IList<uint> PIDList)
        {
            PIDList = null;
            try
            {
                var fplugins = from e in m_CV_PluginList where e.Metadata.MID.Contains(MID) select e.Value;
                List<IFeaturePlugin> cvFpList = fplugins.ToList();

                if (cvFpList.Count == 0)
                {
                    // The fallback runs only when no plugin declared this MID explicitly, so a
                    // specific plugin always wins over a catch-all.
                    cvFpList = (from e in m_CV_PluginList where e.Metadata.MID.Contains(uint.MaxValue) select e.Value).ToList();
                }

                if (cvFpList.Count > 0)
                {
                    IDictionary<uint, uint?> hwIndToValMapping;
                    // When several plugins match, only the first in enumeration order is asked and
                    // the others are ignored.
                    FPResult result = cvFpList[0].GetPIDVersionMap(mode, MID, MIDVersion, out hwIndToValMapping);
                    // On a non-zero code PIDList stays null, and the translated error carries the
                    // plugin's description.
                    if (result.Code == 0)
                    {
                        PIDList = new List<uint>(hwIndToValMapping.Keys);
                    }
                    return TraslateFPResultToQSMResult(result);
                }

                // If no featurePlugin found, still success is returned because for lots scenarios, nothing else to be done
                return new QSMResult();
            }
            catch (Exception e)
            {
                // The MID is logged as eight hex digits, for example 0x0001A2B3.
                string logString = string.Format("Failed to get module definition for Module: 0x{0:X8} Ver:{1}", MID, MIDVersion);
                Logger.Instance.LogEx(LogMsgTypes.Error, "QSM", logString, e.Message + "\r\n" + e.StackTrace);
                return new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_UNKNOWN, logString);
            }
        }

        /// <summary>
        /// Uses the same plugin selection as the other overload but asks for the module's data-view
        /// XML. midXml is set whenever the plugin returned a node, even if its result code is an
        /// error.
        /// </summary>
        public QSMResult GetModuleDefinition(uint MID, uint MIDVersion, out XmlNode midXml)
        {
            midXml = null;
            try
            {
                var fplugins = from e in m_CV_PluginList where e.Metadata.MID.Contains(MID) select e.Value;
                List<IFeaturePlugin> cvFpList = fplugins.ToList();

                if (cvFpList.Count == 0)
                {
                    cvFpList = (from e in m_CV_PluginList where e.Metadata.MID.Contains(uint.MaxValue) select e.Value).ToList();
                }

                if (cvFpList.Count > 0)
                {
                    XmlNode moduleXml;
                    FPResult result = cvFpList[0].GetModuleDataViewXml(MID, MIDVersion, out moduleXml);
                    if (moduleXml != null)
                    {
                        midXml = moduleXml;
                    }
                    return TraslateFPResultToQSMResult(result);
                }

                // If no featurePlugin found, still success is returned because for lots scenarios, nothing else to be done
                return new QSMResult();
            }
            catch (Exception e)
            {
                string logString = string.Format("Failed to get module definition for Module: 0x{0:X8} Ver:{1}", MID, MIDVersion);
                Logger.Instance.LogEx(LogMsgTypes.Error, "QSM", logString, e.Message + "\r\n" + e.StackTrace);
                return new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_UNKNOWN, logString);
            }
        }

        /// <summary>
        /// Has no try/catch, so plugin exceptions reach the caller. PIdVersionMap is whatever the
        /// first matched plugin wrote, including on failure.
        /// </summary>
        public QSMResult GetPIDVersionsForAModule(CALIBRATION_MODE mode, uint MID, uint MIDVersion, out  IDictionary<uint, uint?> PIdVersionMap)
        {
            PIdVersionMap = null;
            var fplugins = from e in m_CV_PluginList where e.Metadata.MID.Contains(MID) select e.Value;
            List<IFeaturePlugin> cvFpList = fplugins.ToList();

            if (cvFpList.Count == 0)
            {
                cvFpList = (from e in m_CV_PluginList where e.Metadata.MID.Contains(uint.MaxValue) select e.Value).ToList();
            }

            if (cvFpList.Count > 0)
            {
                FPResult result = cvFpList[0].GetPIDVersionMap(mode, MID, MIDVersion, out PIdVersionMap);
                return TraslateFPResultToQSMResult(result);
            }

            // If no featurePlugin found, still success is returned because for lots scenarios, nothing else to be done
            return new QSMResult();
        }

        /// <summary>
        /// Searches the SupportedModules of each matched plugin in order and takes the first entry
        /// whose MID matches, regardless of version. The result code is set to SUCCESS only on a
        /// hit; otherwise moduleName stays null.
        /// </summary>
        internal QSMResult GetModuleName(uint MID, out string moduleName)
        {
            QSMResult result = new QSMResult();
            moduleName = null;

            var fplugins = from e in m_CV_PluginList where e.Metadata.MID.Contains(MID) select e.Value;
            List<IFeaturePlugin> cvFpList = fplugins.ToList();

            if (cvFpList.Count == 0)
            {
                cvFpList = (from e in m_CV_PluginList where e.Metadata.MID.Contains(uint.MaxValue) select e.Value).ToList();
            }

            foreach (IFeaturePlugin fp in cvFpList)
            {
                IModuleInfo item;
                ReadOnlyCollection<IModuleInfo> supportedModules = fp.SupportedModules;
                item = supportedModules.FirstOrDefault(e => e.MIDinfo.MID == MID);
                if (item != null)
                {
                    moduleName = item.ModuleName;
                    result.Code = QSM_RESULT.SUCCESS;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Like GetModuleName, but an entry must match both the MID and the nullable moduleVersion
        /// exactly. Exceptions are logged and returned as ERROR_UNKNOWN.
        /// </summary>
        internal QSMResult GetModuleDirection(uint blockID, uint? moduleVersion, out DIRECTION dir)
        {
            QSMResult result = new QSMResult();
            dir = DIRECTION.UNKNOWN;

            try
            {
                var fplugins = from e in m_CV_PluginList where e.Metadata.MID.Contains(blockID) select e.Value;
                List<IFeaturePlugin> cvFpList = fplugins.ToList();

                if (cvFpList.Count == 0)
                {
                    cvFpList = (from e in m_CV_PluginList where e.Metadata.MID.Contains(uint.MaxValue) select e.Value).ToList();
                }

                foreach (IFeaturePlugin fp in cvFpList)
                {
                    IModuleInfo item;
                    ReadOnlyCollection<IModuleInfo> supportedModules = fp.SupportedModules;
                    item = supportedModules.FirstOrDefault(e => { if (e.MIDinfo.MID == blockID) { return e.MIDinfo.Version == moduleVersion; } return false; });
                    if (item != null)
                    {
                        // The entry's Type value is cast directly to DIRECTION, so its numbers
                        // must line up with the enum's values.
                        dir = (DIRECTION)item.MIDinfo.Type;
                        result.Code = QSM_RESULT.SUCCESS;
                        break;
                    }
                }

                return result;
            }
            catch (Exception e)
            {
                string logString = string.Format("Failed to get module direction for Module: 0x{0:X8} Ver:{1}", blockID, moduleVersion);
                Logger.Instance.LogEx(LogMsgTypes.Error, "QSM", logString, e.Message + "\r\n" + e.StackTrace);
                return new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_UNKNOWN, logString);
            }
        }

        /// <summary>
        /// dstMidMap starts as an empty dictionary rather than null. Callers therefore get an empty
        /// map when no plugin matches, when the plugin fails, or when an exception is caught.
        /// </summary>
        internal QSMResult GetSimilarModules(uint MID, uint MIDVersion, out Dictionary<uint, List<uint>> dstMidMap)
        {
            dstMidMap = new Dictionary<uint, List<uint>>();
            try
            {
                var fplugins = from e in m_CV_PluginList where e.Metadata.MID.Contains(MID) select e.Value;
                List<IFeaturePlugin> cvFpList = fplugins.ToList();

                if (cvFpList.Count == 0)
                {
                    cvFpList = (from e in m_CV_PluginList where e.Metadata.MID.Contains(uint.MaxValue) select e.Value).ToList();
                }

                if (cvFpList.Count > 0)
                {
                    IDictionary<uint, List<uint>> srcToDstMidMap;
                    FPResult result = cvFpList[0].GetBatchCopySimilarModules(MID, MIDVersion, out srcToDstMidMap);
                    if (result.Code == 0)
                    {
                        // Copies the plugin's map into a new Dictionary. The inner List<uint>
                        // values are the same list objects, not copies.
                        dstMidMap = new Dictionary<uint, List<uint>>(srcToDstMidMap);
                    }
                    return TraslateFPResultToQSMResult(result);
                }

                // If no featurePlugin found, still success is returned because for lots scenarios, nothing else to be done
                return new QSMResult();
            }
            catch (Exception e)
            {
                string logString = string.Format("Failed to get module definition for Module: 0x{0:X8} Ver:{1}", MID, MIDVersion);
                Logger.Instance.LogEx(LogMsgTypes.Error, "QSM", logString, e.Message + "\r\n" + e.StackTrace);
                return new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_UNKNOWN, logString);
            }
        }

        /// <summary>
        /// Ignores module metadata and asks every plugin in order until one returns code 0. result
        /// is overwritten on each try, so after a full miss the caller sees the last plugin's
        /// error. With no plugins it stays the default QSMResult.
        /// </summary>
        internal QSMResult GetParamName(uint paramID, out string indexName)
        {
            QSMResult result = new QSMResult();
            indexName = null;

            // Filtering on e.Value creates every imported plugin, not only those registered for
            // some module.
            var fplugins = from e in m_CV_PluginList where e.Value != null select e.Value;
            List<IFeaturePlugin> cvFpList = fplugins.ToList();

            foreach (IFeaturePlugin fp in cvFpList)
            {
                string name;
                if ((result = TraslateFPResultToQSMResult(fp.GetPIDName(paramID, out name))).Code == QSM_RESULT.SUCCESS)
                {
                    indexName = name;
                    result.Code = QSM_RESULT.SUCCESS;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Uses the same first-success search as GetParamName. paramDefinitionXmlStr is handed to
        /// each plugin as its out target, so after a full miss it holds whatever the last plugin
        /// wrote.
        /// </summary>
        internal QSMResult GetParamDefinition(uint paramId, uint? paramVersion, out string paramDefinitionXmlStr)
        {
            QSMResult result = new QSMResult();
            paramDefinitionXmlStr = null;

            var fplugins = from e in m_CV_PluginList where e.Value != null select e.Value;
            List<IFeaturePlugin> cvFpList = fplugins.ToList();

            foreach (IFeaturePlugin fp in cvFpList)
            {
                result = TraslateFPResultToQSMResult(fp.GetPIDDefinition(paramId, paramVersion, out paramDefinitionXmlStr));
                if (result.Code == QSM_RESULT.SUCCESS)
                {
                    result.Code = QSM_RESULT.SUCCESS;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Merges srcPayload into dstPayload with the matched plugin's delegate; dstPayload is
        /// passed by ref so the delegate may replace the array. The outcomes are: a cached pair or
        /// a null delegate gives an INFO_NO_SPECIAL_CASE warning, true gives success, false gives
        /// ERROR_UNKNOWN, and no plugin gives ERROR_FEATUREPLUGIN_NOT_FOUND.
        /// </summary>
        internal QSMResult MergeIndicesData(uint MID, uint PID, byte[] srcPayload, ref byte[] dstPayload)
        {
            QSMResult result = new QSMResult();

            // Checked before any plugin lookup, so pairs already known to lack a merge delegate
            // skip the query entirely.
            if (m_noSpecialDiffMergeList.Contains(new MIDPIDStruct(MID, PID)))
            {
                result.LogWarning(QSM_RESULT.INFO_NO_SPECIAL_CASE);
                return result;
            }
            var fplugins = from e in m_CV_PluginList where e.Metadata.MID.Contains(MID) select e.Value;
            List<IFeaturePlugin> cvFpList = fplugins.ToList();

            if (cvFpList.Count == 0)
            {
                cvFpList = (from e in m_CV_PluginList where e.Metadata.MID.Contains(uint.MaxValue) select e.Value).ToList();
            }

            if (cvFpList.Count > 0)
            {
                // If the plugin has no hDiffMerge handler, result is returned as first
                // constructed, with no warning and without caching the pair.
                if (cvFpList[0].hDiffMerge != null)
                {                    
                    MergeModuleDataDelegate mergeModuleDataDelegate;
                    cvFpList[0].hDiffMerge.GetDiffMergeFunctionPointer(out mergeModuleDataDelegate);
                    if (mergeModuleDataDelegate != null)
                    {
                        DiffMergeMetaInfo diffMergeMetaInfo = new DiffMergeMetaInfo(MID, PID);

                        if (mergeModuleDataDelegate(diffMergeMetaInfo, srcPayload, ref dstPayload))
                        {
                            result.LogSuccess();
                        }
                        else
                        {
                            result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Unable to merge data for " + MID);
                        }
                        
                    }
                    else
                    {
                        // Only a null delegate is cached. A merge that returns false is not
                        // cached, so it is tried again on the next call.
                        m_noSpecialDiffMergeList.Add(new MIDPIDStruct(MID, PID));
                        result.LogWarning(QSM_RESULT.INFO_NO_SPECIAL_CASE);
                    }
                }
                return result;
            }
            result.LogError(QSM_RESULT.ERROR_FEATUREPLUGIN_NOT_FOUND);
            return result;
        }

        /// <summary>
        /// Uses the same selection as GetPIDVersionsForAModule and has no exception handling.
        /// interfaceDefinitionsXml is whatever the first matched plugin wrote.
        /// </summary>
        public QSMResult GetPIDDefinitionsForAModule(CALIBRATION_MODE mode, uint MID, uint MIDVersion, out IList<XmlNode> interfaceDefinitionsXml)
        {
            interfaceDefinitionsXml = null;
            var fplugins = from e in m_CV_PluginList where e.Metadata.MID.Contains(MID) select e.Value;
            List<IFeaturePlugin> cvFpList = fplugins.ToList();
            if (cvFpList.Count == 0)
            {
                cvFpList = (from e in m_CV_PluginList where e.Metadata.MID.Contains(uint.MaxValue) select e.Value).ToList();
            }
            if (cvFpList.Count > 0)
            {
                FPResult result = cvFpList[0].GetPIDDefinitions(mode, MID, MIDVersion, out interfaceDefinitionsXml);
                return TraslateFPResultToQSMResult(result);
            }
            return new QSMResult();
        }

        /// <summary>
        /// Returns true only if the first matched plugin has a default-data handler; later plugins
        /// are not checked. This is the same test GetDefaultDataFunctionPointer uses, so the two
        /// agree.
        /// </summary>
        internal bool SupportsDefaultDataFromFeaturePlugin(uint moduleId)
        {
            var fplugins = from e in m_CV_PluginList where e.Metadata.MID.Contains(moduleId) select e.Value;
            List<IFeaturePlugin> cvFpList = fplugins.ToList();

            if (cvFpList.Count == 0)
            {
                cvFpList = (from e in m_CV_PluginList where e.Metadata.MID.Contains(uint.MaxValue) select e.Value).ToList();
            }
            if (cvFpList.Count > 0 && cvFpList[0].hDefaultData != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// When no handler exists, the delegate is null but the result is still SUCCESS at INFO
        /// level. Callers must therefore test the delegate for null rather than rely on the code.
        /// </summary>
        internal QSMResult GetDefaultDataFunctionPointer(uint moduleId, uint paramId, out GetDefaultDataDelegate fpGetDefaultDataDelegate)
        {
            var fplugins = from e in m_CV_PluginList where e.Metadata.MID.Contains(moduleId) select e.Value;
            List<IFeaturePlugin> cvFpList = fplugins.ToList();

            if (cvFpList.Count == 0)
            {
                cvFpList = (from e in m_CV_PluginList where e.Metadata.MID.Contains(uint.MaxValue) select e.Value).ToList();
            }
            if (cvFpList.Count > 0 && cvFpList[0].hDefaultData != null)
            {
                FPResult result = cvFpList[0].hDefaultData.GetDefaultDataFunctionPointer(moduleId, paramId, out fpGetDefaultDataDelegate);
                return TraslateFPResultToQSMResult(result);
            }
            fpGetDefaultDataDelegate = null;
            return new QSMResult(QSMResult.QSM_RESULT_TYPE.INFO, QSM_RESULT.SUCCESS, "No Suitable Interface found to get the Default Data");
        }

        /// <summary>
        /// Maps only code 0 to SUCCESS with an empty message. Any other code becomes ERROR_UNKNOWN
        /// carrying the plugin's description, so specific plugin codes do not reach the caller.
        /// </summary>
        private QSMResult TraslateFPResultToQSMResult(FPResult fpResult)
        {
            QSMResult qsmResult;
            switch (fpResult.Code)
            {
                //Worked
                case 0: qsmResult = new QSMResult(QSMResult.QSM_RESULT_TYPE.INFO, QSM_RESULT.SUCCESS, "");
                    break;
                default: qsmResult = new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_UNKNOWN, fpResult.Description);
                    break;
            }
            return qsmResult;
        }

        //Dispose
        public void Dispose()
        {
            // Clearing the cache means a later merge re-queries plugins for their delegates;
            // plugins are then unloaded through the inherited UnloadPlugins.
            if (m_noSpecialDiffMergeList != null)
            {
                m_noSpecialDiffMergeList.Clear();
            }
            UnloadPlugins();
        }
    }
}
