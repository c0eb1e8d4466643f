/*
 * Keeps one shared host that maps command IDs to plugin containers and routes load, lookup,
 * execute and unload requests by cookie. Several command IDs can map to the same container.
 * Because the containers share one static cookie map, any container's IsCookieValid answers for
 * every cookie.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.QCLibPlugin
{    
    public class QCPlugInHost : IDisposable
    {
        private Assembly PluginObject;
        private static uint refCount=0;
        private static QCPlugInHost m_Instance=null;
        Dictionary<uint, QCPluginContainer> m_containerhash;
        private QCPlugInHost() {
            m_containerhash = new Dictionary<uint, QCPluginContainer>();
        }

        /// <summary>
        /// Creates the single host on first use; refCount rises on every call.
        /// </summary>
        public static QCPlugInHost GetInstance()
        { 
            if (m_Instance == null)
            {
                m_Instance = new QCPlugInHost();
            }

            refCount++;
            return m_Instance;
        }

        public void UnloadQCLib()
        {
            // The first container's Dispose walks and empties the whole shared cookie map using
            // its own plugin type, so later containers find no cookies.
            foreach (QCPluginContainer container in m_containerhash.Values)
            {
                container.Dispose();
            }
        }

        /// <summary>
        /// The first container that reports the cookie removes it from the shared map, so later
        /// containers in the loop no longer match. Only one key is removed for the disposed
        /// container, and 0 also means none found, so a container stored under command ID 0 stays.
        /// </summary>
        public void UnLoadQCLib(String cookie)
        {
            QCPluginContainer rContainer = null;
            foreach (QCPluginContainer container in m_containerhash.Values)
            {
                if (container.IsCookieValid(cookie))
                {
                    container.RemoveReference(cookie);
                    if (container.isReferenceCountzero())
                    {
                        container.Dispose(cookie);
                        rContainer = container;                        
                    }
                }
            }
            uint cmdId = 0;
            foreach (uint key in m_containerhash.Keys)
            {
                if (m_containerhash[key] == rContainer)
                {
                    cmdId = key;
                    break;
                }
            }
            if (cmdId != 0)
            {
                m_containerhash.Remove(cmdId);
            }
        }

        /// <summary>
        /// An unmapped cmdID is added as another key for the first container that knows the cookie;
        /// with the shared map, that is the first container enumerated whenever the cookie exists.
        /// </summary>
        public Boolean LookupQCLib(uint cmdID, string strCookie)
        {
            QCPluginContainer container;
            if (m_containerhash.ContainsKey(cmdID))
            {   
                container = m_containerhash[cmdID];
                if (container.IsCookieValid(strCookie))
                {
                    return true;
                }
                return false;
            }
            foreach (QCPluginContainer cont in m_containerhash.Values)
            {
                if (cont.IsCookieValid(strCookie))
                {
                    m_containerhash.Add(cmdID, cont);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// For a known cmdID with an unknown cookie, a new context is opened in the existing
        /// container and strCookie is replaced. Otherwise a container is found or built, and
        /// strCookie changes only when a matching plugin initialises. Always returns true.
        /// </summary>
        public Boolean LoadQCLib(uint cmdID, ref string strCookie, string qclibpath)
        {
            if (m_containerhash.ContainsKey(cmdID))
            {
                QCPluginContainer container = m_containerhash[cmdID];
                if (!container.IsCookieValid(strCookie))
                {                    
                    uint context = container.AddContext();
                    strCookie = container.AddReference(context);
                }
            }
            else
            {
                QCPluginContainer container = QCPluginContainer.GetInstance(qclibpath, cmdID, ref strCookie, ref PluginObject);
                m_containerhash.Add(cmdID, container);
            }
            return true;
        }

        public int ExecuteCommand(string strCookie, uint cmdID, uint [] IDs, byte[] CommandStruct, uint nCommandStructLength, ref byte[] pResponseStruct, ref uint nResponseStructLength)
        {
            if (m_containerhash.ContainsKey(cmdID))
            {
                QCPluginContainer container = m_containerhash[cmdID];
                return container.ExecuteCommand(strCookie, cmdID, IDs, CommandStruct, nCommandStructLength, ref pResponseStruct, ref nResponseStructLength);
            }
            // An unmapped cmdID returns SUCCESS without running anything and leaves the response
            // arguments as they were.
            return (int)ERROR_RET.SUCCESS;
        }
     #region IDisposable Members

    public void Dispose()
    {
    }

     #endregion
    }
}
