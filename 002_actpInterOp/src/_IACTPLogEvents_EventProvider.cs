/*
 * Connects a COM connection point to a .NET event. Each handler added to ReceiveLogPacketData gets
 * its own sink helper, which is advised on the source's connection point, and the returned cookie
 * is kept so that one sink can be unadvised later. The connection point is looked up on the first
 * add, from a container held only through a weak reference. Removing the last sink, Dispose or the
 * finalizer releases it and clears the list, so a later add looks it up again.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.ComponentModel;
using System.Collections;


#pragma warning disable 1591

namespace actpInterOp
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    [ComVisible(false)]
    internal sealed partial class _IACTPLogEvents_EventProvider : _IACTPLogEvents_Event, IDisposable
    {
        /// <summary>
        /// Being weak, this reference does not by itself keep the COM source reachable.
        /// </summary>
        private WeakReference m_wkConnectionPointContainer;
        private ArrayList m_aEventSinkHelpers;
        private IConnectionPoint m_ConnectionPoint;

        private void Init()
        {
            IConnectionPoint pCP = null;
            Guid riid = new Guid("{CE22E8F1-5CDD-4F5B-B9BD-31254CE129AD}");
            ((IConnectionPointContainer)m_wkConnectionPointContainer.Target).FindConnectionPoint(ref riid, out pCP);
            m_ConnectionPoint = pCP;
            m_aEventSinkHelpers = new ArrayList();
        }

        public void add_ReceiveLogPacketData(_IACTPLogEvents_ReceiveLogPacketDataEventHandler h)
        {
            lock (this)
            {
                // Null both before the first add and after the last sink is released, so either
                // case triggers a fresh lookup.
                if (m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IACTPLogEvents_SinkHelper sinkHelper = new _IACTPLogEvents_SinkHelper();
                int dwCookie = 0;
                // If Advise throws, the helper is never stored, so the list holds only advised
                // sinks.
                m_ConnectionPoint.Advise(sinkHelper, out dwCookie);
                sinkHelper.m_dwCookie = dwCookie;
                sinkHelper.m_ReceiveLogPacketDataDelegate = h;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }

        public void remove_ReceiveLogPacketData(_IACTPLogEvents_ReceiveLogPacketDataEventHandler h)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    // The count is read once, but the loop breaks right after RemoveAt, so the
                    // stale value never indexes past the shortened list.
                    int count = m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        do
                        {
                            _IACTPLogEvents_SinkHelper sinkHelper = (_IACTPLogEvents_SinkHelper)m_aEventSinkHelpers[index];
                            // Delegate equality compares target and method, so a handler added
                            // twice matches only its first helper and each remove detaches one
                            // sink.
                            if (sinkHelper.m_ReceiveLogPacketDataDelegate != null && sinkHelper.m_ReceiveLogPacketDataDelegate.Equals(h))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                                // With count 1, the list is empty after RemoveAt, so the
                                // connection point is released; with count 3, two sinks stay
                                // advised.
                                if (count > 1)
                                    break;
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                            ++index;
                        }
                        while (index < count);
                    }
                }
            }
        }

        event _IACTPLogEvents_ReceiveLogPacketDataEventHandler _IACTPLogEvents_Event.ReceiveLogPacketData
        {
            add { this.add_ReceiveLogPacketData(value); }
            remove { this.remove_ReceiveLogPacketData(value); }
        }

        public _IACTPLogEvents_EventProvider(object pUnkOwn)
        {
            m_wkConnectionPointContainer = new WeakReference((IConnectionPointContainer)pUnkOwn, false);
        }

        ~_IACTPLogEvents_EventProvider()
        {
            this.UnadviseAll();
        }

        /// <summary>
        /// Detaches every sink still advised and releases the connection point.
        /// </summary>
        private void UnadviseAll()
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    return;
                // Any failure is swallowed so the fields below are still cleared, though sinks
                // after a failing Unadvise stay advised.
                try
                {
                    foreach (_IACTPLogEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    Marshal.ReleaseComObject(m_ConnectionPoint);
                }
                catch (Exception)
                {
                }
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
            }
        }

        public void Dispose()
        {
            this.UnadviseAll();
            // Cleanup has already run, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }
    }
}
