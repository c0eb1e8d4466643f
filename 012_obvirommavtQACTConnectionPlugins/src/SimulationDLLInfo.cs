/*
 * Builds an index-to-entry map of every .dll found at any depth below a simulation folder; each
 * entry holds the full path and a display name. The constructor falls back to the executing
 * assembly's directory when the given base folder does not exist, appends target_dll and scans at
 * once. Indexes run from zero in the order Directory.GetFiles returns, and GetSimDLLFilePath maps
 * an index back to its entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin
{
    public class SimulationDLLInfo
    {
        private string m_SimulationDLLPath = "";
        public Dictionary<int, SimDLLPathInfo> SimDLLInfoIdxMap { get; private set; }
        public string SimulationDLLPath
        {
            get
            {
                return m_SimulationDLLPath;
            }
            set
            {
                // A path that does not exist is ignored, so the old path and list stay as they
                // were.
                if (Directory.Exists(value))
                {
                    GenerateSimulationDLLList(value);
                    m_SimulationDLLPath = value;
                }
            }
        }
        public SimulationDLLInfo(string strSimBaseFolder)
        {
            if (!Directory.Exists(strSimBaseFolder))
            {
                string assemblyPath = Assembly.GetExecutingAssembly().Location;
                strSimBaseFolder = Path.GetDirectoryName(assemblyPath);
            }
            m_SimulationDLLPath = Path.Combine(strSimBaseFolder, @"target_dll");

            GenerateSimulationDLLList(m_SimulationDLLPath);
        }
        private void GenerateSimulationDLLList(string simDLLsRootLoc)
        {
            if (SimDLLInfoIdxMap == null)
            {
                SimDLLInfoIdxMap = new Dictionary<int, SimDLLPathInfo>();
            }
            // Clearing before the existence check means a missing folder leaves an empty map,
            // never entries from an earlier scan.
            SimDLLInfoIdxMap.Clear();

            if (!Directory.Exists(simDLLsRootLoc))
            {
                return;
            }
            string[] simDLLPaths = Directory.GetFiles(simDLLsRootLoc, "*.dll", SearchOption.AllDirectories);
            int idx = 0;
            foreach (string dllPath in simDLLPaths)
            {
                string dllName = Path.GetFileNameWithoutExtension(dllPath);
                // Each occurrence of m_SimulationDLLPath in the full path becomes ".", e.g. root
                // sims\target_dll and file sims\target_dll\a\foo.dll give "foo [.\a\foo.dll]".
                string displayName = string.Format("{0} [{1}]", dllName,
                    dllPath.Replace(m_SimulationDLLPath, "."));
                SimDLLPathInfo simDLLPathInfo = new SimDLLPathInfo(dllPath, displayName);
                SimDLLInfoIdxMap.Add(idx++, simDLLPathInfo);
            }
        }
        public SimDLLPathInfo GetSimDLLFilePath(int selectedIndex)
        {
            if (SimDLLInfoIdxMap != null &&
                SimDLLInfoIdxMap.ContainsKey(selectedIndex))
            {
                return SimDLLInfoIdxMap[selectedIndex];
            }
            // An unknown index, including any index after an empty scan, yields an entry with
            // empty strings rather than null.
            return new SimDLLPathInfo("", "");
        }
        public class SimDLLPathInfo
        {
            public string SimDLLPath { get; private set; }
            public string SimDLLDisplayName { get; private set; }
            public SimDLLPathInfo(string simDLLPath, string simDLLDisplayName)
            {
                SimDLLPath = simDLLPath;
                SimDLLDisplayName = simDLLDisplayName;
            }
        }
    }
}
