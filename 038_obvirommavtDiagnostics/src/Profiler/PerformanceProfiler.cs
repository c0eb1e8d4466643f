/*
 * Times named actions with Stopwatches and reports each step through the shared Logger at the
 * default level under the tag "Profiler". Start creates and runs a stopwatch for an action. Pause
 * and Resume stop and restart it so only running spans count, and Stop reports the total and
 * forgets the action. Calls made out of order log a warning instead of throwing. The singleton
 * must be reached through Instance, which also fetches the logger the methods use.
 */
using System.Diagnostics;
using obviro.mm.avt.Diagnostics.Logging;

using System.Collections.Generic;

namespace obviro.mm.avt.Diagnostics.Profiler
{
    public class PerformanceProfiler : IPerformanceProfiler
    {
        #region Declarations
        string LOGTAG = "Profiler";
        static IPerformanceProfiler _singletonInstance = null;
        /// <summary>
        /// Static, so running actions are shared by the whole process; each action has at most one
        /// stopwatch.
        /// </summary>
        static Dictionary<ACTION, Stopwatch> m_ProfilerActionMap = new Dictionary<ACTION, Stopwatch>();
        static ILogger m_Logger = null;
        #endregion

        private PerformanceProfiler()
        {

        }

        /// <summary>
        /// m_Logger is set only on the first access, so the profiling methods depend on the
        /// instance having come from here.
        /// </summary>
        public static IPerformanceProfiler Instance
        {
            get
            {
                if (_singletonInstance == null)
                {
                    _singletonInstance = new PerformanceProfiler();
                    m_Logger = Logger.Instance;
                    return _singletonInstance;
                }
                else
                {
                    return _singletonInstance;
                }
            }
        } 

        #region Profiler Interface Methods

        public void Start(ACTION action)
        {
            string message = "";
            LogMsgTypes logType = LogMsgTypes.Information;

            // An action already being timed is discarded without starting a new stopwatch, so it
            // stays untracked until Start is called again.
            if (m_ProfilerActionMap.ContainsKey(action))
            {
                message = string.Format("Resetting profiling {0}", action.ToString());

                m_ProfilerActionMap.Remove(action);
                logType = LogMsgTypes.Warning;
            }
            else
            {
                message = string.Format("Started profiling {0}", action.ToString());
                m_ProfilerActionMap.Add(action, Stopwatch.StartNew());
            }


            m_Logger.Log(logType, LOGTAG, message);
        }

        public void Pause(ACTION action)
        {
            Stopwatch profilerStopwatch;
            
            string message = "";
            LogMsgTypes logType = LogMsgTypes.Information;

            if (m_ProfilerActionMap.TryGetValue(action, out profilerStopwatch) == true)
            {
                // Pausing an already paused action leaves its elapsed time unchanged and only
                // warns.
                if (profilerStopwatch.IsRunning == false)
                {
                    message = string.Format("Profiling {0} already puased. No action taken.\r\n", action.ToString());
                    logType = LogMsgTypes.Warning;
                }
                else
                {
                    profilerStopwatch.Stop();
                    // Prints the components unpadded after a fixed "00:", e.g. 2 min 3.4 s elapsed
                    // gives "00:2:3:400".
                    message += string.Format("Paused profiling {0} : 00:{1}:{2}:{3} [hh:mm:ss:ms] ", action.ToString(), profilerStopwatch.Elapsed.Minutes,
                                                                                profilerStopwatch.Elapsed.Seconds,
                                                                                profilerStopwatch.Elapsed.Milliseconds);
                }
            }
            else
            {
                message = "Invalid Pause command. Never started profiling " + action.ToString();
                logType = LogMsgTypes.Warning;
            }


            m_Logger.Log(logType, LOGTAG, message);
        }

        public void Resume(ACTION action)
        {
            Stopwatch profilerStopwatch;

            string message = "";
            LogMsgTypes logType = LogMsgTypes.Information;

            if (m_ProfilerActionMap.TryGetValue(action, out profilerStopwatch) == true)
            {
                // Stopwatch.Start continues from the elapsed time already held, so paused spans
                // are left out of the total.
                if (profilerStopwatch.IsRunning == false)
                {
                    profilerStopwatch.Start();
                    message = string.Format("Resumed profiling {0}", action.ToString());
                }
                else
                {
                    message = "Invalid Resume command. Never paused profiling " + action.ToString();
                    logType = LogMsgTypes.Warning;
                }
            }
            else
            {
                message = "Invalid Resume command. Never started profiling " + action.ToString();
                logType = LogMsgTypes.Warning;
            }


            m_Logger.Log(logType, LOGTAG, message);
        }

        public void Stop(ACTION action)
        {
            Stopwatch profilerStopwatch;

            string message = "";
            LogMsgTypes logType = LogMsgTypes.Information;

            if (m_ProfilerActionMap.TryGetValue(action, out profilerStopwatch) == true)
            {
                // A paused action is still reported and removed; its total covers only the time it
                // was running.
                if (profilerStopwatch.IsRunning == false)
                {
                    message = string.Format("Puased earlier profiling {0} \r\n", action.ToString());
                }

                // Stopping an already stopped stopwatch changes nothing, so the reported time is
                // the same.
                profilerStopwatch.Stop();

                message += string.Format("Time to {0} : 00:{1}:{2}:{3} [hh:mm:ss:ms] ", action.ToString(), profilerStopwatch.Elapsed.Minutes,
                                                                                profilerStopwatch.Elapsed.Seconds,
                                                                                profilerStopwatch.Elapsed.Milliseconds);
                // Removal lets the same action be started fresh later.
                m_ProfilerActionMap.Remove(action);
            }
            else
            {
                message = "Invalid Stop command. Never started profiling " + action.ToString();
                logType = LogMsgTypes.Warning;
            }

            m_Logger.Log(logType, LOGTAG, message);
        }
        #endregion
    }
}
