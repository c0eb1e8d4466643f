/*
 * Finds and runs chains of ACDB version conversions. GetPossibleConversions creates every subclass
 * of ACDBConverter in this assembly, records each one's from and to versions in three
 * index-aligned lists, then follows the chain from the workspace's version and packs each
 * reachable destination into a byte record. Convert must run on the same instance afterwards,
 * because GetRoute reads those lists to choose the steps from the loaded file's version to the
 * target. Each step is then created, run through ConvertVers and saved; after every step but the
 * last, the session is reopened from the output file. Summary text uses RTF control words such as
 * \b and \par.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib;
using System.Xml;
using System.Reflection;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    /// <summary>
    /// Base for each single-step converter. A subclass sets FromVersion and ToVersion in its
    /// constructor, calls GenerateSummary and overrides ConvertVers; this class does the discovery,
    /// routing, saving and reopening.
    /// </summary>
    public class ACDBConverter : BaseAcdbConverter
    {
        /// <summary>
        /// Set by each subclass constructor. Only Major, Minor, Revision and CplInfo are read from
        /// them, for the lists and for the summary header.
        /// </summary>
        public AcdbVersionInfo FromVersion;
        public AcdbVersionInfo ToVersion;
       
        /// <summary>
        /// Entry i of this list, of m_toPLVersionList and of m_classType describes the same
        /// subclass. Only GetPossibleConversions fills them, so GetRoute finds nothing until that
        /// method has run on this instance.
        /// </summary>
        private List<AcdbVersionInfo> m_fromPLVersionList; 
        private List<AcdbVersionInfo> m_toPLVersionList;
        private List<Type> m_classType;
        private string m_summary;

        /// <summary>
        /// Holds the RTF text for the current step. Convert reads it after construction, for the
        /// header, and again after ConvertVers, clearing it each time so no text is reported twice.
        /// </summary>
        protected string ConversionSummary
        {
            get { return m_summary; }
            set { m_summary = value; }
        }

        public ACDBConverter()
        {
            FromVersion  = new AcdbVersionInfo("", 0, 0, 0, "", null);
            ToVersion    = new AcdbVersionInfo("", 0, 0, 0, "", null);
            m_fromPLVersionList = new List<AcdbVersionInfo>();
            m_toPLVersionList = new List<AcdbVersionInfo>();
            m_classType = new List<Type>();
            m_summary = "";
        }

        public override byte[] GetPossibleConversions(IACDBVersionInfo wspInfo, List<IACDBVersionInfo> hiddenConversionList)
        {
            List<byte> supportedConversions     = new List<byte>();
            // Each subclass is created here only to read the versions its constructor sets;
            // Convert later creates fresh instances to run.
            Type[] types                        = Assembly.GetAssembly(typeof(ACDBConverter)).GetTypes();

            foreach (Type type in types)
            {
                if (type.IsSubclassOf(typeof(ACDBConverter)))
                {
                    ACDBConverter activatedInstance = (ACDBConverter)Activator.CreateInstance(type);
                    m_classType.Add(type);
                    // Every entry takes its SWP and codec names from wspInfo. The codec-name test
                    // in the chain search below therefore always compares equal strings, and only
                    // the numbers and CplInfo decide a match.
                    m_fromPLVersionList.Add(new AcdbVersionInfo(wspInfo.SWPName, activatedInstance.FromVersion.Major, activatedInstance.FromVersion.Minor, activatedInstance.FromVersion.Revision, wspInfo.CodecName, activatedInstance.FromVersion.CplInfo));
                    m_toPLVersionList.Add(new AcdbVersionInfo(wspInfo.SWPName, activatedInstance.ToVersion.Major, activatedInstance.ToVersion.Minor, activatedInstance.ToVersion.Revision, wspInfo.CodecName, activatedInstance.ToVersion.CplInfo));
                }
            }

            bool endCheck = false;
            AcdbVersionInfo toCheck;

            if(wspInfo.CplInfo == null)
            {
                toCheck = new AcdbVersionInfo(wspInfo.SWPName, wspInfo.Major, wspInfo.Minor, wspInfo.Revision, wspInfo.CodecName, null);
            }
            else
            {
                toCheck = new AcdbVersionInfo(wspInfo.SWPName, wspInfo.Major, wspInfo.Minor, wspInfo.Revision, wspInfo.CodecName, wspInfo.CplInfo);
            }

            while (!endCheck)
            {
                // Finds the first step whose source has toCheck's major, minor and revision.
                // CplInfo must also be equal, but only when toCheck has one. Example: a workspace
                // at 10.0.10 with CplInfo 5 does not match a step from 10.0.10 with CplInfo 0,
                // while a workspace with null CplInfo does.
                int ind = m_fromPLVersionList.FindIndex(ver =>
                    {
                        if (ver.Major == toCheck.Major &&
                            ver.Minor == toCheck.Minor &&
                            ver.Revision == toCheck.Revision)
                        {
                            if (toCheck.CplInfo != null)
                            {
                                if (ver.CplInfo != toCheck.CplInfo)
                                {
                                    return false;
                                }
                            }
                            return ver.CodecName == toCheck.CodecName;
                        }
                        return false;
                    });

                // No step starts from the current version, so the chain ends here.
                if (ind == -1)
                {
                    endCheck = true;
                    break;
                }

                UInt32 toMajor = m_toPLVersionList[ind].Major;
                UInt32 toMinor = m_toPLVersionList[ind].Minor;
                UInt32 toRev = m_toPLVersionList[ind].Revision;
                string swpName = wspInfo.SWPName;
                string codecName = wspInfo.CodecName;
                // Stays 0 when the destination has no CplInfo, and the hidden-list match below
                // then compares against 0.
                uint desCPLInfo = 0;
                if (m_toPLVersionList[ind].CplInfo != null)
                {
                    desCPLInfo = (UInt32)m_toPLVersionList[ind].CplInfo;
                }

                // Buffer.BlockCopy copies each number's four bytes in the machine's byte order.
                byte[] aMajor = new byte[sizeof(UInt32)];
                byte[] aMinor = new byte[sizeof(UInt32)];
                byte[] aRev = new byte[sizeof(UInt32)];
                byte[] aDesCPLInfo = new byte[sizeof(UInt32)];

                Buffer.BlockCopy(new UInt32[] { toMajor }, 0, aMajor, 0, sizeof(UInt32));
                Buffer.BlockCopy(new UInt32[] { toMinor }, 0, aMinor, 0, sizeof(UInt32));
                Buffer.BlockCopy(new UInt32[] { toRev }, 0, aRev, 0, sizeof(UInt32));

                byte[] aSwpName = new byte[0];
                byte[] aCodecName = new byte[0];
                if (m_toPLVersionList[ind].CplInfo != null)
                {
                    Buffer.BlockCopy(new UInt32[] { desCPLInfo }, 0, aDesCPLInfo, 0, sizeof(UInt32));
                }
                // Names are encoded as UTF-16, so the length field counts bytes, not characters: a
                // three-letter SWP name gives 6 bytes and a length of 6.
                aSwpName = Encoding.Unicode.GetBytes(swpName);
                int nsSize = aSwpName.Length;
                byte[] aNsSize = new byte[sizeof(UInt32)];
                Buffer.BlockCopy(new int[1] { nsSize }, 0, aNsSize, 0, sizeof(UInt32));

                aCodecName = Encoding.Unicode.GetBytes(codecName);
                int ncSize = aCodecName.Length;
                byte[] aNcSize = new byte[sizeof(UInt32)];
                Buffer.BlockCopy(new int[1] { ncSize }, 0, aNcSize, 0, sizeof(UInt32));
                // A destination is skipped when the hidden list has an entry with the same major,
                // minor and revision whose CplInfo is null, which matches any value, or equals
                // desCPLInfo.
                if (-1 == hiddenConversionList.FindIndex(ver =>
                    {
                        if(ver.Major == toMajor &&
                            ver.Minor == toMinor &&
                            ver.Revision == toRev)
                        {
                            if (ver.CplInfo != null)
                            {
                                if (ver.CplInfo == desCPLInfo)
                                {
                                    return true;
                                }
                            }
                            else
                            {
                                return true;
                            }
                            return false;
                        }
                        return false;
                    }))
                {
                    // The record is a flag byte, three numbers, CplInfo only when the flag is 1,
                    // then the length-prefixed SWP and codec names. Example: flag 1, a 3-character
                    // SWP name and a 1-character codec name give 1 + 12 + 4 + 4 + 6 + 4 + 2 = 33
                    // bytes.
                    byte opts = 0;
                    if (m_toPLVersionList[ind].CplInfo != null)
                    {
                        opts = 1;
                    }
                    supportedConversions.Add(opts);
                    supportedConversions.AddRange(aMajor);
                    supportedConversions.AddRange(aMinor);
                    supportedConversions.AddRange(aRev);
                    if (opts == 1)
                    {
                        supportedConversions.AddRange(aDesCPLInfo);
                    }
                    supportedConversions.AddRange(aNsSize);
                    supportedConversions.AddRange(aSwpName);
                    supportedConversions.AddRange(aNcSize);
                    supportedConversions.AddRange(aCodecName);
                }

                // The chain advances even when this destination was hidden, so versions further
                // along can still be offered.
                toCheck = m_toPLVersionList[ind];
            }
            if (supportedConversions.Count == 0)    //no supported potential conversions are found
            {
                return null;
            }
            else
            {
                return supportedConversions.ToArray();
            }
        }

        /// <summary>
        /// Only the first file manager's version starts the route. With no file managers the route
        /// stays empty, the step loop never runs and false is returned.
        /// </summary>
        public override bool Convert(ref IQACTSessionManager sessionManager, IACDBVersionInfo toVersion, string outputFile, ref byte[] summaryInBytes)
        {
            bool ret                 = false;
            string msg               = "";
            List<Type> classTypeList = new List<Type>();

            ACDBConverter converter = null;

            List<IACDBFileManager> acdbFiles = null;
            sessionManager.GetACDBFileManagers(out acdbFiles);

            foreach(IACDBFileManager acdbFM in acdbFiles)
            {
                uint major, minor, rev;
                uint? codec;
                string swp, codecname;
                major = minor = rev = 0;
                codec = null;
                swp = codecname = "";

                swp = acdbFM.FileInfo.VersionInfo.SWPName;
                major = acdbFM.FileInfo.VersionInfo.Major;
                minor = acdbFM.FileInfo.VersionInfo.Minor;
                rev = acdbFM.FileInfo.VersionInfo.Revision;
                codec = acdbFM.FileInfo.VersionInfo.CplInfo;
                codecname = acdbFM.FileInfo.VersionInfo.CodecName;

                AcdbVersionInfo fromVersion = new AcdbVersionInfo(swp, major, minor, rev, codecname, codec);

                // The route is matched on major, minor and revision only; CplInfo and names are
                // ignored.
                if (!GetRoute(fromVersion, toVersion, ref classTypeList))
                {
                    msg = "Route to destination not found!";
                    summaryInBytes = ConverterUtils.ConvertStringToBytes(msg);
                    return ret;
                }
                break;
            }

            int conversionCount = 0;
            foreach (Type type in classTypeList)
            {
                try
                {
                    converter = (ACDBConverter)Activator.CreateInstance(type);
                    // The new instance's constructor has already called GenerateSummary. Its
                    // header is added to the summary here and cleared before the step runs.
                    ConverterUtils.UpdateSummary(converter.ConversionSummary, ref summaryInBytes);
                    converter.ConversionSummary = "";
                }
                catch (Exception)
                {
                }

                // After the first step, the session here is the output file as reopened by
                // ResetQSM.
                ret = converter.ConvertVers(sessionManager);
                msg = converter.ConversionSummary;
                msg += @"\par ";
                converter.ConversionSummary = "";
                conversionCount++;

                // On a failed step or save, msg is added to the summary before the loop is left.
                if (!ret)
                {
                    ConverterUtils.UpdateSummary(msg, ref summaryInBytes);
                    break;
                }

                // Each step's result is saved to outputFile, and the reset below reopens that file
                // as the next step's input.
                if (!SaveFiles(sessionManager, outputFile))
                {
                    msg += "Failed to save converted files." + @"\par ";
                    ret = false;
                    ConverterUtils.UpdateSummary(msg, ref summaryInBytes);
                    break;
                }

                #region Do not Reset after last conversion
                // Because of the short-circuit, ResetQSM is skipped on the last step and the
                // caller keeps the session that was just saved.
                if ((conversionCount < classTypeList.Count) && (!ResetQSM(ref sessionManager, outputFile)))
                {
                    msg += "Failed to reset QSM." + @"\par ";
                    ret = false;
                    ConverterUtils.UpdateSummary(msg, ref summaryInBytes);
                    break;
                }
                #endregion

                ConverterUtils.UpdateSummary(msg, ref summaryInBytes);
            }

            return ret;
        }

        public virtual bool ConvertVers(com.obviro.mm.avt.qact.QACTSessionManagerNS.IQACTSessionManager sessionManager)
        {
            return true;
        }
        /// <summary>
        /// Walks the same chain from fromVer, adding each step's type until a step's destination
        /// matches toVersion's major, minor and revision. Example: with steps 10.0.10→10.0.11 and
        /// 10.0.11→10.0.12, a target of 10.0.12 yields both types in order. It returns false if the
        /// chain ends first, and types already added stay in the list.
        /// </summary>
        private bool GetRoute(IACDBVersionInfo fromVer, IACDBVersionInfo toVersion, ref List<Type> routeClassList)
        {
            bool done = false;
            AcdbVersionInfo toCheck = new AcdbVersionInfo(fromVer.SWPName, fromVer.Major, fromVer.Minor, fromVer.Revision, fromVer.CodecName, null);

            while (!done)
            {
                int ind = m_fromPLVersionList.FindIndex(ver =>
                    {
                        return ver.Major == toCheck.Major &&
                            ver.Minor == toCheck.Minor &&
                            ver.Revision == toCheck.Revision;
                    });

                if (ind == -1)
                {
                    done = true;
                    break;
                }
                routeClassList.Add(m_classType[ind]);
                if (m_toPLVersionList[ind].Major == toVersion.Major &&
                            m_toPLVersionList[ind].Minor == toVersion.Minor &&
                            m_toPLVersionList[ind].Revision == toVersion.Revision)
                {
                    return true;
                }
                toCheck = m_toPLVersionList[ind];
            }
            return false;
        }
        protected void GenerateSummary()
        {
            string temp = "";
            if (FromVersion.CplInfo == null && ToVersion.CplInfo == null)
            {
                temp = String.Format("{0}.{1}.{2}" + @" to " + "{3}.{4}.{5}",
                    FromVersion.Major.ToString(),
                    FromVersion.Minor.ToString(),
                    FromVersion.Revision.ToString(),
                    ToVersion.Major.ToString(),
                    ToVersion.Minor.ToString(),
                    ToVersion.Revision.ToString());
            }
            else if (FromVersion.CplInfo == null && ToVersion.CplInfo != null)
            {
                temp = String.Format("{0}.{1}.{2}" + @" to " + "{3}.{4}.{5}.{6}",
                    FromVersion.Major.ToString(),
                    FromVersion.Minor.ToString(),
                    FromVersion.Revision.ToString(),
                    ToVersion.Major.ToString(),
                    ToVersion.Minor.ToString(),
                    ToVersion.Revision.ToString(),
                    ToVersion.CplInfo.ToString());
            }
            else if (FromVersion.CplInfo != null && ToVersion.CplInfo != null)
            {
                temp = String.Format("{0}.{1}.{2}.{3}" + @" to " + "{4}.{5}.{6}.{7}",
                    FromVersion.Major.ToString(),
                    FromVersion.Minor.ToString(),
                    FromVersion.Revision.ToString(),
                    FromVersion.CplInfo.ToString(),
                    ToVersion.Major.ToString(),
                    ToVersion.Minor.ToString(),
                    ToVersion.Revision.ToString(),
                    ToVersion.CplInfo.ToString());
            }
            ConversionSummary += @"Conversion from " + @"\b " + temp + @" \b0" + @" \par ";
        }
        /// <summary>
        /// Moves every session file into outputFile's folder, keeping each file name, points the
        /// workspace at outputFile and saves everything. It returns false if the info query fails,
        /// there are no files, or the save fails.
        /// </summary>
        private bool SaveFiles(IQACTSessionManager sessionManager, string outputFile)
        {
            List<IACDBFileInfo> fileInfo;
            QSMResult result = sessionManager.GetACDBFilesInfo(out fileInfo);
            if (result.Code != QSM_RESULT.SUCCESS || fileInfo.Count <= 0)
            {
                return false;
            }

            // The folder of outputFile; with no folder in the path the directory is empty, so
            // files go to the working directory.
            string outputDir = System.IO.Path.GetDirectoryName(outputFile);
            string newFilePath = "";
            foreach (IACDBFileInfo info in fileInfo)
            {
                newFilePath = System.IO.Path.Combine(outputDir, System.IO.Path.GetFileName(info.FilePath));
                info.setFilePath(newFilePath);
            }
            sessionManager.setWorkspaceFilePath(outputFile);
            result = sessionManager.SaveAllFiles();
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Replaces the caller's session reference with a new session opened on outputFile. The
        /// handler is attached before OpenFile so that a table-definition request raised during the
        /// open is answered.
        /// </summary>
        private bool ResetQSM(ref IQACTSessionManager sessionManager, string outputFile)
        {
            sessionManager.CloseFile(false);
            sessionManager = QACTSessionManagerUtility.CreateInstance();
            sessionManager.OnCDSPTableDefRequired += new QSMDelegateOpenFileCDSPDefRequired(sessionManager_OnCDSPTableDefRequired);
            QSMResult result = sessionManager.OpenFile(outputFile, true);
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Supplies the inline table definition only for the one codec name tested; for any other
        /// codec, CDSPTableDefinition is left unchanged.
        /// </summary>
        void sessionManager_OnCDSPTableDefRequired(OFCDSPDefinitionRequiredEventArgs eventArgs)
        {
            string codec = eventArgs.CodecName;
            if (codec == "DIRANA3")
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml("<TABLE_LIST> " +
                    "<TABLE name=\"CodecCommon\" ID=\"0x0000001A\" hideInNavigation=\"true\" numOfIndices=\"4\" category=\"AudioVoice\" subsystem=\"Codec\">" +
                    "<IndexType name=\"dev_id\" layer=\"0\" def=\"Device\" seq=\"0\" primaryIndex=\"true\" />" +
                    "<IndexType name=\"Samplerate\" indexView=\"true\" def=\"Samplerate\" seq=\"1\" />" +
                    "<IndexType name=\"module_id\" layer=\"1\" def=\"Block\" seq=\"2\" />" +
                    "<IndexType name=\"param_id\" def=\"Param\" seq=\"3\" />" +
                    "</TABLE>" +
                    "<TABLE name=\"CodecVol\" ID=\"0x0000001B\" hideInNavigation=\"true\" numOfIndices=\"5\" gainDepTable=\"yes\" category=\"AudioVoice\" subsystem=\"Codec\">" +
                    "<IndexType name=\"dev_id\" layer=\"0\" def=\"Device\" seq=\"0\" primaryIndex=\"true\" />" +
                    "<IndexType name=\"gain_type\" indexView=\"true\" def=\"GainType\" seq=\"1\" />" +
                    "<IndexType name=\"gain_step\" indexView=\"true\" def=\"GainRange\" seq=\"2\" />" +
                    "<IndexType name=\"module_id\" layer=\"1\" def=\"Block\" seq=\"3\" />" +
                    "<IndexType name=\"param_id\" def=\"Param\" seq=\"4\" />" +
                    "</TABLE>" +
                    "</TABLE_LIST>");
                // The XML has no declaration, so FirstChild is the TABLE_LIST root element.
                XmlNode node = xmlDoc.FirstChild;
                if (null == node)
                {
                    return;
                }
                eventArgs.CDSPTableDefinition = new TableDefinitions(node);
            }
        }
    }
}
