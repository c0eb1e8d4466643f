/*
 * Finds a plugin assembly that supports a given command ID and calls its QCLib_* entry points
 * through reflection. LoadQCPlugin scans a folder of DLLs and asks each class for its supported
 * command list. On a match it records that list for the DLL, calls QCLib_Init for a context and
 * keeps the plugin type in classType. Each context is paired with a time-based cookie in a static
 * map that every container shares, next to a static reference count. Later calls look up the
 * context by cookie and invoke QCLib_IOCTL, QCLib_Init or QCLib_Dispose on a new instance of
 * classType, so LoadQCPlugin must set classType first.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using obviro.mm.avt.Diagnostics.Logging;
using System.IO;
using System.Linq;

namespace obviro.mm.avt.QCLibPlugin
{
    /// <summary>
    /// Status codes shared with the plugin methods: 0 means success, and most wrappers below hand
    /// any other int from a plugin straight back to the caller.
    /// </summary>
    public enum ERROR_RET
    {
        SUCCESS=0,
        FAILURE=1
    }

    public class QCPluginContainer : IDisposable
    {
        private const String LOGTAG = "QCLibPlugin Framework";
        /// <summary>
        /// Static, so one count is shared by every container: AddReference raises it and
        /// RemoveReference lowers it, whatever plugin the cookie belongs to.
        /// </summary>
        private static uint m_refCount = 0;
        private static QCPluginContainer m_Instance = null;
        /// <summary>
        /// Maps each cookie to the plugin context returned by QCLib_Init; being static, it holds
        /// the cookies of every container, so IsCookieValid on any instance answers for all of
        /// them.
        /// </summary>
        public static Dictionary<String, uint> m_CookieContextMap = new Dictionary<String, uint>();
        /// <summary>
        /// Plugin class chosen by LoadQCPlugin; every later reflection call creates a new instance
        /// of it, so it must be set before ExecuteCommand, AddContext or UnloadQCPlugin run.
        /// </summary>
        private Type classType;
        /// <summary>
        /// DLL path mapped to the command IDs that DLL reported, filled on a match in LoadQCPlugin
        /// and read by GetInstance.
        /// </summary>
        private static Dictionary<String, uint[]> m_DLLCommandsMap = new Dictionary<String, uint[]>();
        
        private QCPluginContainer(string strQCLibPath, uint cmdid, ref string cookie, ref Assembly plugin)
        {
            LoadQCPlugin(strQCLibPath, cmdid, ref cookie, ref plugin);
        }

        /// <summary>
        /// Scans the folder only when no recorded DLL lists cmdid; otherwise it returns the most
        /// recently created container and leaves cookie and plugin untouched. Example: after a DLL
        /// reporting {5,7,9} is loaded for 7, a request for 9 returns that container without
        /// rescanning.
        /// </summary>
        public static QCPluginContainer GetInstance(string strQCLibPath, uint cmdid, ref string cookie, ref Assembly plugin)
        {
            var count = from kvp in m_DLLCommandsMap
                        where kvp.Value.Contains(cmdid)
                        select kvp;
            if (count.Count() == 0)
                m_Instance = new QCPluginContainer(strQCLibPath, cmdid, ref cookie, ref plugin);
            return m_Instance;
        }

        /// <summary>
        /// Runs QCLib_IOCTL for the context behind strCookie. Returns FAILURE when the cookie is
        /// unknown or the type has no QCLib_IOCTL, the plugin's own code when it is nonzero, and
        /// SUCCESS after copying the response back.
        /// </summary>
        public int ExecuteCommand(string strCookie, uint cmdID, uint[] IDs, byte[] CommandStruct, uint nCommandStructLength, ref byte[] pResponseStruct, ref uint nResponseStructLength)
        {
            uint context = 0;
            try
            {
                if (m_CookieContextMap.ContainsKey(strCookie))
                {
                    context = m_CookieContextMap[strCookie];
                    MethodInfo method = classType.GetMethod("QCLib_IOCTL");
                    object[] parameter = new object[] { context, cmdID, IDs, CommandStruct, nCommandStructLength, pResponseStruct, nResponseStructLength };

                    // Each call builds a new instance through the parameterless constructor, so
                    // the plugin's state has to live behind the context, not in the object.
                    Object a = Activator.CreateInstance(classType, null);
                    try
                    {
                        if (method != null)
                        {
                            int ret = (int)method.Invoke(a, parameter);
                            if (ret != (int)ERROR_RET.SUCCESS)
                            {
                                // The last entry of IDs goes into the log, so IDs must hold at
                                // least one element on this path.
                                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "CSIMPlugin command failed--cmd" + cmdID.ToString(), "Error: " + ret.ToString() + "PID-" + IDs[IDs.Length - 1].ToString());
                                return ret;
                            }
                            else
                            {
                                // MethodInfo.Invoke writes ref and out results back into the
                                // argument array, which is why the response buffer and its length
                                // are read from slots 5 and 6 after the call.
                                if(parameter[5] != null && parameter[6] != null)
                                {
                                    nResponseStructLength = (uint)parameter[6];
                                    pResponseStruct = (byte[])parameter[5];
                                }
                                return (int)ERROR_RET.SUCCESS;
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        String strError = "Failed to query from csim dll";
                        Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, strError, exp.Message + "\r\n" + exp.StackTrace);
                        throw exp;
                    }
                }
                return (int)ERROR_RET.FAILURE;
            }
            catch (Exception exp)
            {
                String strError = "Failed to query from csim dll";
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, strError, exp.Message + "\r\n" + exp.StackTrace);
                throw exp;
            }
        }

        public Boolean IsCookieValid(string strCookie)
        {
            if (strCookie == null)
            {
                return false;
            }

            return m_CookieContextMap.ContainsKey(strCookie);
        }

        /// <summary>
        /// Opens another context by calling QCLib_Init on a new instance and returns the value the
        /// plugin writes into slot 0. A nonzero plugin code is returned as a uint in its place, and
        /// 0 comes back if the type has no QCLib_Init; the caller registers the result with
        /// AddReference.
        /// </summary>
        public uint AddContext()
        {
            MethodInfo method = classType.GetMethod("QCLib_Init");
            uint context = 0;
            int ret = (int)ERROR_RET.FAILURE;

            Object a = Activator.CreateInstance(classType, null);

            try
            {
                if (method != null && method != null)
                {
                    object[] parameter = new object[] { context };
                    ret = (int)method.Invoke(a, parameter);
                    if (ret == (int)ERROR_RET.SUCCESS)
                    {
                        context = (uint)parameter[0];
                    }
                    else
                    {
                        return (uint)ret;
                    }
                }
            }
            catch (Exception exp)
            {
                string strError = "Failed to query from csim dll";
                Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, strError, exp.Message + "\r\n" + exp.StackTrace);
                throw exp;
            }
            return context;
        }

        /// <summary>
        /// Drops the cookie and lowers the shared count; because the count is a uint, a decrement
        /// at zero wraps to uint.MaxValue. The plugin context is released only through Dispose.
        /// </summary>
        public void RemoveReference(string cookie)
        {
            m_CookieContextMap.Remove(cookie);
            m_refCount--;
        }

        /// <summary>
        /// Reads the static count, so it reports zero only when no cookie of any container is still
        /// counted.
        /// </summary>
        public Boolean isReferenceCountzero()
        {
            if (m_refCount > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Raises the shared count and stores the context under a new cookie; Dictionary.Add throws
        /// if that cookie is already present, as with two cookies built in the same millisecond.
        /// </summary>
        public string AddReference(uint context)
        {
            m_refCount++;
            string cookie = BuildCookie(m_refCount);
            m_CookieContextMap.Add(cookie, context);
            return cookie;
        }

        /// <summary>
        /// Releases every context in the shared map through this container's plugin type, then
        /// empties the map. Keys are collected first and removed after the loop because changing a
        /// Dictionary while enumerating it throws InvalidOperationException.
        /// </summary>
        public void Dispose()
        {
            List<String> keyList = new List<string>();
            foreach (String cookie in m_CookieContextMap.Keys)
            {
                Dispose(cookie);
                keyList.Add(cookie);
            }
            foreach (String key in keyList)
            {
                m_CookieContextMap.Remove(key);
            }
        }

        /// <summary>
        /// Calls QCLib_Dispose for the cookie's context but leaves the cookie in the map; unknown
        /// cookies are ignored.
        /// </summary>
        public void Dispose(string cookie)
        {
            if (m_CookieContextMap.ContainsKey(cookie))
            {
                uint context = m_CookieContextMap[cookie];
                UnloadQCPlugin(context);
            }
        }

        /// <summary>
        /// The cookie is the local time as 17 digits, from the year down to milliseconds; refCount
        /// does not enter into it.
        /// </summary>
        private String BuildCookie(uint refCount)
        {
            String strDateTime = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            return strDateTime;
        }

        /// <summary>
        /// Returns the plugin's QCLib_Dispose code, or FAILURE when the type lacks that method.
        /// </summary>
        private int UnloadQCPlugin(uint context)
        {
            MethodInfo method = classType.GetMethod("QCLib_Dispose");
            int ret = (int)ERROR_RET.FAILURE;
            
            Object a = Activator.CreateInstance(classType, null);

            try
            {
                if (method != null && method != null)
                {
                    object[] parameter = new object[] { context };
                    ret = (int)method.Invoke(a, parameter);
                    return ret;
                }
                return (int)ERROR_RET.FAILURE;
            }
            catch (Exception exp)
            {
                String strError = "Failed to query from csim dll";
                Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, strError, exp.Message + "\r\n" + exp.StackTrace);
                throw exp;
            }
        }

        /// <summary>
        /// Loads every .dll under the folder and its subfolders and looks for a class whose
        /// QCLib_SupportedCommandList contains cmdID. Returns FAILURE for a missing folder or a
        /// failed list call and passes a nonzero size code back. The constructor ignores the
        /// result, so success shows only through cookie and classType.
        /// </summary>
        public int LoadQCPlugin(string strCodecPluginPath, uint cmdID, ref string cookie, ref Assembly plugin)
        {
            Boolean loaded = false;
            
            if (!Directory.Exists(strCodecPluginPath))
            {
                return (int)ERROR_RET.FAILURE;
            }
            string[] dllNames = Directory.GetFiles(strCodecPluginPath, "*.dll", SearchOption.AllDirectories);
            
            foreach (string dllName in dllNames)
            {
                try
                {
                    Assembly a = Assembly.LoadFrom(dllName);
                    // A failure in LoadFrom or GetTypes is rethrown by the outer catch and ends
                    // the whole scan.
                    Type[] types = a.GetTypes();
                    
                    foreach (Type type in types)
                    {
                        try
                        {
                            if (type.IsClass)
                            {
                                uint size = 0;
                                MethodInfo method = type.GetMethod("QCLib_GetSupportedCommandListSize");
                                object[] parameter = new object[] { size };
                                // CreateInstance runs before the method check, so a class without
                                // a public parameterless constructor throws here. The catch below
                                // then stops checking the rest of this assembly's types.
                                Object h = Activator.CreateInstance(type, null);

                                if (method != null)
                                {
                                    int ret = (int)method.Invoke(h, parameter);
                                    if (ret == (int)ERROR_RET.SUCCESS)
                                    {
                                        size = (uint)parameter[0];

                                        method = type.GetMethod("QCLib_SupportedCommandList");
                                        if (method != null)
                                        {
                                            // Example: a reported size of 3 gives a three-slot
                                            // array that the plugin fills, say with {5,7,9}; a
                                            // cmdID of 7 then matches in the loop below.
                                            uint[] commandlist = new uint[size];
                                            object[] parameter2 = new object[] { commandlist, size };
                                            ret = (int)method.Invoke(h, parameter2);
                                            if (ret == (int)ERROR_RET.SUCCESS)
                                            {
                                                commandlist = (uint[])parameter2[0];
                                                foreach (uint item in commandlist)
                                                {
                                                    if (item == cmdID)
                                                    {
                                                        uint context = 0;
                                                        loaded = true;

                                                        // Only the first matching class of a DLL records its
                                                        // list, and GetInstance later uses that list to skip
                                                        // rescanning for any command the DLL reports.
                                                        if (!m_DLLCommandsMap.ContainsKey(dllName))
                                                        {
                                                            m_DLLCommandsMap.Add(dllName, commandlist);
                                                        }

                                                        method = type.GetMethod("QCLib_Init");
                                                        if (method != null)
                                                        {
                                                            object[] parameter3 = new object[] { context };
                                                            ret = (int)method.Invoke(h, parameter3);
                                                            // If QCLib_Init fails, no cookie is made, yet
                                                            // classType is still set and the scan of this
                                                            // assembly ends.
                                                            if (ret == (int)ERROR_RET.SUCCESS)
                                                            {
                                                                context = (uint)parameter3[0];
                                                                cookie = AddReference(context);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            return (int)ERROR_RET.FAILURE;
                                                        }
                                                        this.classType = type;
                                                        // Leaves the command loop; the loaded check then
                                                        // ends this assembly's type loop, while later DLLs
                                                        // in the folder are still loaded.
                                                        break;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                return (int)ERROR_RET.FAILURE;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        return ret;
                                    }
                                }
                            }
                            if (loaded == true)
                            {
                                break;
                            }
                        }
                        catch (Exception)
                        {
                            break;
                        }
                    }
                }
                catch (Exception exp)
                {
                    throw exp;
                }
            }
            return (int)ERROR_RET.FAILURE;
        }
    }
}
