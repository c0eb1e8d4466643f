/*
 * Keeps a most-recently-used cache of up to ten calibration view controls and their feature
 * plugins. Each entry is keyed by its calibration mode plus a map of calibration table indices.
 * Equality between entries ignores the DSP type, control and plugin, so lookups build a probe
 * entry from the key alone. TryGetControl moves a hit to the back of the linked list, and AddView
 * evicts from the front when the cache is full, so the front holds the least recently added or
 * found entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.UtilityLib.Enums;

namespace obviro.mm.avt.QACT.Controller
{
    /// <summary>
    /// One cache entry; only CalibratioinMode and ViewIndices take part in Equals, which LinkedList
    /// Find, Contains and Remove use through the default equality comparer.
    /// </summary>
    internal class PluginViewCache : IEquatable<PluginViewCache> , IDisposable
    {
        #region Properties
        public DSP_TYPE DspType { get; set; }
        public Dictionary<CALTABLE_INDEX, uint> ViewIndices { get; private set; }
        public ICalViewControl CalViewControl { get; set; }
        public IFeaturePlugin FeaturePlugin { get; private set; }
        public CALIBRATION_MODE CalibratioinMode { get; private set; }
        #endregion
        public PluginViewCache(CALIBRATION_MODE CalMode, Dictionary<CALTABLE_INDEX, uint> indices, ICalViewControl calViewControl, IFeaturePlugin featurePlugin)
        {
            // Copies the indices so that later changes to the caller's dictionary cannot alter
            // this entry's key.
            ViewIndices = new Dictionary<CALTABLE_INDEX, uint>(indices);
            CalViewControl = calViewControl;
            FeaturePlugin = featurePlugin;
            this.CalibratioinMode = CalMode;
        }
        #region IEquatable<PluginViewCache> Members

        /// <summary>
        /// Entries match when their modes are equal and their index maps hold the same keys with
        /// the same values, in any order. For example, two entries with the same mode and MODULE→5
        /// match, while MODULE→6 against MODULE→5 does not.
        /// </summary>
        public bool Equals(PluginViewCache other)
        {
            if (this.CalibratioinMode != other.CalibratioinMode)
                return false;

            if (this.ViewIndices.Count != other.ViewIndices.Count)
                return false;
            uint value;
            foreach (var pair in this.ViewIndices)
            {
                if (!other.ViewIndices.TryGetValue(pair.Key, out value))
                    return false;

                if (value != pair.Value)
                    return false;
            }
            return true;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Empties the key and disposes the control; the feature plugin is dropped but not
        /// disposed.
        /// </summary>
        public void Dispose()
        {
            this.ViewIndices.Clear();
            if (this.CalViewControl != null)
            {
                this.CalViewControl.Dispose();
                this.CalViewControl = null;
            }
            FeaturePlugin = null;
        }

        #endregion
    }

    internal class PluginViewCacheManager : IDisposable
    {
        /// <summary>
        /// Holds at most ten entries; AddView evicts the front entry once this count is reached.
        /// </summary>
        int MaxCapacity = 10;
        /// <summary>
        /// Ordered from least recently added or found at the front to most recent at the back.
        /// </summary>
        LinkedList<PluginViewCache> m_CachedPluginViewList;

        public PluginViewCacheManager()
        {
            m_CachedPluginViewList = new LinkedList<PluginViewCache>();
        }

        public bool TryGetControl(CALIBRATION_MODE CalMode, Dictionary<CALTABLE_INDEX, uint> indices, out ICalViewControl calViewControl, out IFeaturePlugin iFP)
        {
            calViewControl = null; iFP = null;
            // Probe entry with no control or plugin, since only the mode and indices decide a
            // match.
            PluginViewCache pluginCache = new PluginViewCache(CalMode, indices, null, null);

            var cachedPlugin = m_CachedPluginViewList.Find(pluginCache);
            if (cachedPlugin == null)
                return false;

            calViewControl = cachedPlugin.Value.CalViewControl;
            iFP = cachedPlugin.Value.FeaturePlugin;

            // Moves the hit to the back so that it is evicted last; Remove by value takes the
            // first equal node, which is the one just found.
            m_CachedPluginViewList.Remove(cachedPlugin.Value);
            m_CachedPluginViewList.AddLast(cachedPlugin.Value);

            return true;
        }

        /// <summary>
        /// Add control to the cache
        /// </summary>
        /// <returns>Returns true, if view is added to cache</returns>
        public bool AddView(DSP_TYPE dspType, CALIBRATION_MODE calMode, Dictionary<CALTABLE_INDEX, uint> indices, ICalViewControl calViewControl, IFeaturePlugin featurePlugin)
        {
            PluginViewCache plugin = new PluginViewCache(calMode, indices, calViewControl, featurePlugin);
            plugin.DspType = dspType;
            // An entry with the same mode and indices is already cached, so nothing is stored and
            // the passed control stays with the caller.
            if (this.m_CachedPluginViewList.Contains(plugin))
                return false;

            // Cache full: with ten entries, adding an eleventh disposes the front entry's control
            // and removes that entry, so the count stays at ten.
            if (this.m_CachedPluginViewList.Count == MaxCapacity)
            {
                var pluginToRemove = this.m_CachedPluginViewList.First();

                // A failed dispose is only logged; the entry is removed from the cache anyway.
                var fpResult = pluginToRemove.CalViewControl.Dispose();

                if (fpResult.Code != FPResult.ERROR_CODE.SUCCESS)
                {
                    Logger.Instance.Log(LogMsgTypes.Error, "PVM", "Failed to dispose view while removing from cache");
                }
                m_CachedPluginViewList.Remove(pluginToRemove);
            }
            this.m_CachedPluginViewList.AddLast(plugin);
            return true;
        }

        public bool RemoveView(CALIBRATION_MODE CalMode, Dictionary<CALTABLE_INDEX, uint> indices)
        {
            PluginViewCache plugin = new PluginViewCache(CalMode, indices, null, null);
            // Returns false when no entry has this mode and these indices; a hit is disposed and
            // then taken out of the list.
            var itemToRemove = this.m_CachedPluginViewList.Find(plugin);
            if (itemToRemove == null)
            {
                return false;
            }
            else
            {
                if (itemToRemove.Value != null)
                {
                    itemToRemove.Value.Dispose();
                    m_CachedPluginViewList.Remove(itemToRemove.Value);
                }
            }
            return true;
        }

        #region IDisposable Members


        /// <summary>
        /// Returns only CM_UNKNOWN-mode entries for the given DSP type whose MODULE index equals
        /// moduleId; entries without a MODULE index never match.
        /// </summary>
        public IList<PluginViewCache> GetAllPluginViewCaches(DSP_TYPE dspType, uint moduleId)
        {
            // Returns a new list that holds references to the live cached entries.
            IList<PluginViewCache> pluginViewList = new List<PluginViewCache>();
            foreach (var pluginViewCache in this.m_CachedPluginViewList)
            {
                if (pluginViewCache.DspType == dspType)
                {
                    if (pluginViewCache.CalibratioinMode == CALIBRATION_MODE.CM_UNKNOWN)
                    {
                        if (pluginViewCache.ViewIndices.ContainsKey(CALTABLE_INDEX.MODULE))
                        {
                            if (pluginViewCache.ViewIndices[CALTABLE_INDEX.MODULE] == moduleId)
                            {
                                pluginViewList.Add(pluginViewCache);
                            }
                        }
                    }
                }
            }
            return pluginViewList;
        }

        /// <summary>
        /// Uses the same filter as GetAllPluginViewCaches, then disposes and removes every match.
        /// </summary>
        public void ClearViews(DSP_TYPE dspType, uint moduleId)
        {
            List<PluginViewCache> pluginsToRemove = new List<PluginViewCache>();
            // Matches are collected first because removing nodes while enumerating the LinkedList
            // would invalidate the enumerator.
            foreach (var pluginViewCache in this.m_CachedPluginViewList)
            {
                if (pluginViewCache.DspType == dspType)
                {
                    if (pluginViewCache.CalibratioinMode == CALIBRATION_MODE.CM_UNKNOWN)
                    {
                        if (pluginViewCache.ViewIndices.ContainsKey(CALTABLE_INDEX.MODULE))
                        {
                            if (pluginViewCache.ViewIndices[CALTABLE_INDEX.MODULE] == moduleId)
                            {
                                pluginsToRemove.Add(pluginViewCache);
                            }
                        }
                    }
                }
            }
            foreach (var plugin in pluginsToRemove)
            {
                plugin.Dispose();
                m_CachedPluginViewList.Remove(plugin);
            }
            pluginsToRemove.Clear();
        }

        /// <summary>
        /// Disposes each cached entry and then empties the list, so the manager afterwards behaves
        /// as an empty cache.
        /// </summary>
        public void Dispose()
        {
            if (this.m_CachedPluginViewList != null)
            {
                foreach (PluginViewCache item in m_CachedPluginViewList)
                {
                    item.Dispose();
                }
                m_CachedPluginViewList.Clear();
            }
        }

        #endregion
    }
}
