/*
 * Converts a workspace and its ACDB files from MSM8953.LA.1.0 9.0.15 to SDM450.LA.3.2 11.0.1 by
 * chaining steps borrowed from other converters. The workspace steps run first: listed modules and
 * topologies are removed, then AVS deprecation runs. Each file is then cleaned by category, has
 * AVS replacement and removal applied, and gets its new version. QWSP component changes and module
 * discovery support come last. The two workspace removals only mark the result false and do not
 * stop the run. Any exception in the per-file and QWSP block is rethrown with its stack trace
 * folded into the message.
 */
using System;
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.IO;

using obviro.mm.avt.UtilityLib.Enums;



namespace ACDBFileConversionUtility3.SWP_Conversions
{
    class Convert_MSM8953_LA_9_0_15_to_SDM450_LA_11_0_1 : SWPConverter
    {
        /// <summary>
        /// SINGLE and DUAL take 1 and 2 by implicit numbering, and QUAD is pinned to 4, so no
        /// member has the value 3.
        /// </summary>
        enum CHANNEL : int
        {
            UNKNOWN = 0,
            SINGLE,
            DUAL,
            QUAD = 4,
        }

        /// <summary>
        /// Set only by the one-argument constructor.
        /// </summary>
        bool m_useNewDictionaries = false;

        /// <summary>
        /// Helper converters whose AVS, QWSP and module discovery methods are called from
        /// ConvertVers; only the parameterless constructor creates them.
        /// </summary>
        Convert_MSM8998_LA_10_0_15_to_SDM845_LA_11_0_0 msm8998ToNapali;
        ACDB_Conversions.Convert_11_0_0_to_11_0_1 moduleDiscoveryConversion;
        
        public Convert_MSM8953_LA_9_0_15_to_SDM450_LA_11_0_1()
        {
            base.FromVersion.SWPName = "MSM8953.LA.1.0";
            base.FromVersion.Major = 9;
            base.FromVersion.Minor = 0;
            base.FromVersion.Revision = 15;
            base.FromVersion.CplInfo = 0;

            base.ToVersion.SWPName = "SDM450.LA.3.2";
            base.ToVersion.Major = 11;
            base.ToVersion.Minor = 0;
            base.ToVersion.Revision = 1;
            base.ToVersion.CplInfo = 0;

            msm8998ToNapali = new Convert_MSM8998_LA_10_0_15_to_SDM845_LA_11_0_0(false);
            moduleDiscoveryConversion = new ACDB_Conversions.Convert_11_0_0_to_11_0_1();
            // Only the platform names are copied into the module discovery helper; its version
            // numbers stay as that class sets them.
            moduleDiscoveryConversion.FromVersion.SWPName = base.FromVersion.SWPName;
            moduleDiscoveryConversion.ToVersion.SWPName = base.ToVersion.SWPName;

            GenerateSummary();
        }

        /// <summary>
        /// Stores the flag and nothing else; the version fields and both helpers are set up only by
        /// the parameterless constructor.
        /// </summary>
        public Convert_MSM8953_LA_9_0_15_to_SDM450_LA_11_0_1(bool useNewDictionaries)
        {
            m_useNewDictionaries = useNewDictionaries;
        }

        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            // One list serves both the workspace removal and the global file removal below, so the
            // two always drop the same module ids.
            List<uint> UnsupportedModules = new List<UInt32>()
                                            {
                                                69357u,
                                                69373u,
                                                69374u,
                                                69368u,
                                                67275u,
                                                67287u,
                                                67289u,
                                                67292u,
                                                67296u,
                                                67301u,
                                                67305u,
                                                67311u,
                                                67318u,
                                                67323u,
                                                67328u,
                                                66057u,
                                                66076u,
                                                66086u,
                                                69387u
                                            };


            bool ret_status = true;

            String msg = "";
            List<IACDBFileManager> acdbFileManagers = null;
            sessionManager.GetACDBFileManagers(out acdbFileManagers);

            AcdbVersionInfo toVersionInfo = null;
            IACDBVersionInfo iniVersionInfo = null;
            if (acdbFileManagers.Count > 0)
            {
                iniVersionInfo = acdbFileManagers[0].FileInfo.VersionInfo;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }

            // Remove unsupported modules in workspace file
            QSMResult res = (sessionManager.RemoveUnsupportedModules(DSP_TYPE.ADSP, UnsupportedModules));

            // A failure is recorded in the summary and ret_status, but the conversion carries on
            // with the next steps.
            if (res.Code != QSM_RESULT.SUCCESS)
            {
                ConversionSummary += "Failed to remove deprecated modules in Workspace file. \\par";
                ret_status = false;
            }
            else
            {
                ConversionSummary += "Input: Workspace file \\par ";
                ConversionSummary += "Removed unsupported modules successfully.";
                ConversionSummary += "\\par ";
            }

            //Remove Topolgies
            Dictionary<uint, uint> Topologies = new Dictionary<uint, uint>();
            Topologies.Add(67274u, 1);
            Topologies.Add(77335u, 1);
            Topologies.Add(77334u, 1);
            Topologies.Add(70394u, 1); 

            res = sessionManager.RemoveTopology(Topologies);
            if (res.Code != QSM_RESULT.SUCCESS)
            {
                ConversionSummary += "Failed to remove deprecated topologies in Workspace file. \\par";
                ret_status = false;
            }
            else
            {
                ConversionSummary += "Input: Workspace file \\par ";
                ConversionSummary += "Removed unsupported topologies successfully.";
                ConversionSummary += "\\par ";
            }

            //AVS removal
            msg = "";
            // Runs once for the whole session, before the per-file loop. Its message is appended
            // right away.
            msm8998ToNapali.PerformAVSDeprecation(sessionManager, ref msg);
            ConversionSummary += msg;

            try
            {
                toVersionInfo = new AcdbVersionInfo(base.ToVersion.SWPName, base.ToVersion.Major, base.ToVersion.Minor, base.ToVersion.Revision, iniVersionInfo.CodecName, base.ToVersion.CplInfo);
                foreach (IACDBFileManager fileMgr in acdbFileManagers)
                {
                    // Global files lose the listed modules. Audio-voice files have the timewarp
                    // module removed and then the workspace updated for it, in that order. Files
                    // of any other category skip this step but still go through the AVS steps and
                    // version stamping.
                    if (fileMgr.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                    {
                        // Module removal in Global file
                        ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.removeUnsupportedModules(fileMgr, UnsupportedModules);
                    }
                    else if (fileMgr.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                    {
                        // Timewarp module removal in Abstract file:
                        ConversionSummary += ACDB_Conversions.Convert_9_0_1_to_9_0_2.removeTimewrapModule(fileMgr);
                        ConversionSummary += ACDB_Conversions.Convert_9_0_2_to_9_0_3.UpdateWorkspaceforTimeWarpModule(sessionManager, fileMgr);
                    }

                    // Deprecate AVS
                    msm8998ToNapali.PerformAVSReplacement(sessionManager, fileMgr, ref msg);
                    msm8998ToNapali.PerformAVSRemoval(sessionManager, fileMgr, ref msg);

                    // The version is stamped last for each file, after its content changes.
                    fileMgr.SetSoftwareVersionInfo(toVersionInfo);
                }

                msg = "";
                ConversionSummary += "=================================== \\par ";
                ConversionSummary += " Changes made to ACDB and QWSP \\par ";
                ConversionSummary += "=================================== \\par ";

                // QSGraph fixes:
                msg += msm8998ToNapali.ModifyComponentsInQWSP(sessionManager);

                ConversionSummary += msg;
            }
            catch (Exception ex)
            {
                // The new exception carries the original message and stack trace as text; the
                // original exception is not attached as its inner exception.
                throw new Exception(ex.Message + "\n" + ex.StackTrace);
            }


            msg = "";
            // Module discovery support
            msg = moduleDiscoveryConversion.AddModuleDiscoverySupport(sessionManager);
            ConversionSummary += msg;

            // False only if the workspace module or topology removal failed; no other step changes
            // ret_status.
            return ret_status;
        }
    }
}
