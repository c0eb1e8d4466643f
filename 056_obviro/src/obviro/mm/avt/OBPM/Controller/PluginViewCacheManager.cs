/*
 * Keeps up to ten plugin views, each with its feature plugin, in a least-recently-used cache keyed
 * by calibration mode, table indices and operation id. The linked list runs from the least
 * recently used entry at the front to the most recently used at the back. A hit in TryGetControl
 * moves its entry to the back, and AddView evicts the front entry when the list is full. Lookups
 * build a probe entry and match it through PluginViewCache's equality. The removal paths dispose
 * the entries they take out.
 */
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.UtilityLib.Enums;
namespace obviro.mm.avt.OBPM.Controller
{
  internal class PluginViewCacheManager : System.IDisposable
  {
    public PluginViewCacheManager()
    {
      m_CachedPluginViewList = new LinkedList<PluginViewCache>();
    }

    public bool TryGetControl( CALIBRATION_MODE CalMode,
        Dictionary<CALTABLE_INDEX, uint> indices, uint opID,
        out ICalViewControl calViewControl,
        out IFeaturePlugin iFP )
    {
      calViewControl = null;
      iFP = null;

      //check if search criteria is available in cache
      var selectedView = new PluginViewCache( CalMode, indices, opID, null, null );
      LinkedListNode<PluginViewCache> cacheNode = m_CachedPluginViewList.Find( selectedView );
      if ( cacheNode == null )
      {
        return false;
      }

      //get cache view and iFP instance
      calViewControl = cacheNode.Value.CalViewControl;
      iFP = cacheNode.Value.FeaturePlugin;

      //update selected node as most recently used
      m_CachedPluginViewList.Remove( cacheNode.Value );
      m_CachedPluginViewList.AddLast( cacheNode.Value );

      return true;
    }

    public bool AddView( DSP_TYPE dspType, CALIBRATION_MODE calMode,
        Dictionary<CALTABLE_INDEX, uint> indices, uint opID,
        ICalViewControl calViewControl, IFeaturePlugin featurePlugin )
    {
      var view = new PluginViewCache( calMode, indices, opID, calViewControl, featurePlugin );
      view.DspType = dspType;

      // before adding check whether view already exists
      if ( m_CachedPluginViewList.Contains( view ) )
      {
        // A duplicate key leaves the cache unchanged, and the passed control is not disposed here.
        return false;
      }

      // if max capacity reached then evict least used cache
      if ( m_CachedPluginViewList.Count == MaxCapacity )
      {
        // With ten entries, adding an eleventh disposes the front entry's control and removes that
        // entry, so the count stays at ten; the entry is removed even when Dispose reports a
        // non-zero code.
        PluginViewCache cachToEvict = m_CachedPluginViewList.First();
        FPResult result = cachToEvict.CalViewControl.Dispose();
        if ( result.Code != 0 )
        {
          Logger.Instance.Log(
              LogMsgTypes.Error,
              "PVM",
              string.Format( "Failed to dispose view while removing from cache" ) );
        }
        m_CachedPluginViewList.Remove( cachToEvict );
      }

      // add new cache to the last node
      m_CachedPluginViewList.AddLast( view );

      return true;
    }

    public bool RemoveView( CALIBRATION_MODE CalMode,
        Dictionary<CALTABLE_INDEX, uint> indices, uint opID )
    {
      var selectedView = new PluginViewCache( CalMode, indices, opID, null, null );
      LinkedListNode<PluginViewCache> cacheNode = m_CachedPluginViewList.Find( selectedView );
      if ( cacheNode == null )
      {
        return false;
      }

      if ( cacheNode.Value != null )
      {
        cacheNode.Value.Dispose();
        m_CachedPluginViewList.Remove( cacheNode.Value );
      }

      return true;
    }

    public
      IList<PluginViewCache>
      GetAllPluginViewCaches( DSP_TYPE dspType, uint moduleId )
    {
      IList<PluginViewCache> views = new List<PluginViewCache>();
      foreach ( PluginViewCache cache in m_CachedPluginViewList )
      {
        // Only entries with an unknown calibration mode and a MODULE index equal to moduleId
        // match; ContainsKey is checked first, so entries without that index are skipped instead
        // of throwing.
        if ( cache.DspType == dspType &&
            cache.CalibratioinMode == CALIBRATION_MODE.CM_UNKNOWN &&
            cache.ViewIndices.ContainsKey( CALTABLE_INDEX.MODULE ) &&
            cache.ViewIndices[CALTABLE_INDEX.MODULE] == moduleId )
        {
          views.Add( cache );
        }

      }
      return views;

    }

    public void ClearViews( DSP_TYPE dspType, uint moduleId )
    {
      // Matches are collected first because removing from the linked list while enumerating it
      // would throw.
      var viewsToClear = new List<PluginViewCache>();
      foreach ( PluginViewCache cache in m_CachedPluginViewList )
      {
        if ( cache.DspType == dspType &&
            cache.CalibratioinMode == CALIBRATION_MODE.CM_UNKNOWN &&
            cache.ViewIndices.ContainsKey( CALTABLE_INDEX.MODULE ) &&
            cache.ViewIndices[CALTABLE_INDEX.MODULE] == moduleId )
        {
          viewsToClear.Add( cache );
        }
      }

      foreach ( PluginViewCache cache in viewsToClear )
      {
        cache.Dispose();
        m_CachedPluginViewList.Remove( cache );
      }
      viewsToClear.Clear();
    }

    #region IDisposable Members

    public void Dispose()
    {
      if ( m_CachedPluginViewList != null )
      {
        foreach ( PluginViewCache cache in m_CachedPluginViewList )
        {
          cache.Dispose();
        }

        m_CachedPluginViewList.Clear();
      }
    }

    #endregion IDisposable Members

    private LinkedList<PluginViewCache> m_CachedPluginViewList;
    /// <summary>
    /// AddView evicts when the list holds exactly this many entries.
    /// </summary>
    private int MaxCapacity = 10;

  }
}
