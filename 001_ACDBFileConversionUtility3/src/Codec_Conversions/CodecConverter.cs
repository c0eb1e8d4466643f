/*
 * Finds codec-to-codec converter classes in this assembly by reflection. It reports which
 * conversions a workspace version allows as a packed byte list, and runs a chosen conversion on an
 * open session. GetPossibleConversions must run first on the same instance, because it fills
 * m_classType and m_allCodecConvList, which GetAllPossibleConversions and GetRoute read. Convert
 * picks a route from the first loaded ACDB file's codec, instantiates each route class and runs
 * its ConvertVers, and can save to outputFile and reopen the session between hops. Summaries are
 * RTF-style text using the \b, \b0 and \par control words, merged into the caller's byte buffer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using Microsoft.Win32;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.CodecDataProcessor;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ACDBFileConversionUtility3.Codec_Conversions
{
    /// <summary>
    /// Base for every converter. Each subclass sets the FromVersion and ToVersion codec names in a
    /// public parameterless constructor, which Activator.CreateInstance needs, and overrides
    /// ConvertVers with the actual data changes.
    /// </summary>
    public class CodecConverter : BaseCodecConverter
    {
        /// <summary>
        /// The route and conversion-list code reads only CodecName from these objects; the
        /// constructor creates both with zero version numbers.
        /// </summary>
        public AcdbVersionInfo FromVersion;
        public AcdbVersionInfo ToVersion;
        /// <summary>
        /// Converter subclasses recorded by GetPossibleConversions. GetRoute searches only this
        /// list, so it is empty until that method has run on this instance.
        /// </summary>
        private List<Type> m_classType;

        /// <summary>
        /// Per-instance RTF summary text. Convert reads it right after construction, to pick up the
        /// GenerateSummary header, and again after ConvertVers, clearing it each time so no text is
        /// reported twice.
        /// </summary>
        private string m_summary;
        protected string ConversionSummary
        {
            get
            { return m_summary; }
            set
            { m_summary = value; }
        }

        /// <summary>
        /// Appends a bold header naming the hop. For example, MSM8X09.1.0 to WCD9340.1.0 gives
        /// "Conversion from \b MSM8X09.1.0 to WCD9340.1.0 \b0 \par ". Subclass constructors call it
        /// after setting both codec names.
        /// </summary>
        protected void GenerateSummary()
        {
            string strRout = string.Format("{0} to {1}", FromVersion.CodecName, ToVersion.CodecName);
            ConversionSummary += "Conversion from \\b " + strRout + " \\b0 \\par ";
        }

        /// <summary>
        /// One (from, to) pair per discovered subclass. Both sides copy the workspace's SWP name,
        /// version numbers and CplInfo, and differ only in codec name.
        /// </summary>
        private List<KeyValuePair<IACDBVersionInfo, IACDBVersionInfo>> m_allCodecConvList;
        private AcdbVersionInfo m_minmumACDBSWVersion;

        /// <summary>
        /// The base hop does nothing and reports success. Subclasses override it to change the
        /// session's data and append to ConversionSummary. A false return stops Convert's route
        /// loop.
        /// </summary>
        public virtual bool ConvertVers(IQACTSessionManager sessionManager)
        {
            return true;
        }
        public CodecConverter()
        {
            m_summary = "";
            m_minmumACDBSWVersion = new AcdbVersionInfo("", 9, 0, 0);

            FromVersion = new AcdbVersionInfo("", 0, 0, 0, "", null);
            ToVersion = new AcdbVersionInfo("", 0, 0, 0, "", null);
            m_classType = new List<Type>();
            m_allCodecConvList = new List<KeyValuePair<IACDBVersionInfo, IACDBVersionInfo>>();
        }
        /// <summary>
        /// Rebuilds the conversion table, then encodes every conversion whose source codec equals
        /// wspInfo.CodecName. Returns null rather than an empty array when nothing matches.
        /// </summary>
        public override byte[] GetPossibleConversions(IACDBVersionInfo wspInfo)
        {
            m_allCodecConvList.Clear();

            var possibleCodecConversions = new List<byte>();

            // IsSubclassOf also matches indirect subclasses. Each match is instantiated once just
            // to read its codec names.
            Type[] types = System.Reflection.Assembly.GetAssembly(typeof(CodecConverter)).GetTypes();
            CodecConverter tmpConv;
            foreach (Type type in types)
            {
                if (type.IsSubclassOf(typeof(CodecConverter)))
                {
                    tmpConv = (CodecConverter)Activator.CreateInstance(type);
                    m_classType.Add(type);
                    m_allCodecConvList.Add(new KeyValuePair<IACDBVersionInfo, IACDBVersionInfo>(
                        new AcdbVersionInfo(wspInfo.SWPName, wspInfo.Major, wspInfo.Minor,
                        wspInfo.Revision, tmpConv.FromVersion.CodecName, wspInfo.CplInfo),
                        new AcdbVersionInfo(wspInfo.SWPName, wspInfo.Major, wspInfo.Minor,
                        wspInfo.Revision, tmpConv.ToVersion.CodecName, wspInfo.CplInfo)));

                }
            }

            {
                List<byte> outList = new List<byte>();
                // CplInfo is left out here because only CodecName of this object is compared in
                // GetAllPossibleConversions.
                AcdbVersionInfo wspVerToCheck = new AcdbVersionInfo(wspInfo.SWPName, wspInfo.Major, wspInfo.Minor, wspInfo.Revision, wspInfo.CodecName);
                GetAllPossibleConversions(wspVerToCheck, ref outList);
                if (outList.Count == 0)
                {
                    return null;
                }
                else
                {
                    return outList.ToArray();
                }
            }
        }

        /// <summary>
        /// Appends one record per table entry whose source codec equals toCheck.CodecName. A record
        /// is: a 1-byte CPL flag; 4-byte major, minor and revision; a 4-byte CplInfo only when the
        /// flag is 1; the 4-byte byte length and UTF-16 bytes of the SWP name; then the same for
        /// the target codec name. Buffer.BlockCopy writes the integers in the machine's byte order.
        /// </summary>
        private void GetAllPossibleConversions(IACDBVersionInfo toCheck, ref List<byte> supportedCodecsListInBytes)
        {
            List<KeyValuePair<IACDBVersionInfo, IACDBVersionInfo>> checkList = m_allCodecConvList.FindAll(
                    delegate(KeyValuePair<IACDBVersionInfo, IACDBVersionInfo> ver)
                    {
                        return ver.Key.CodecName == toCheck.CodecName;
                    }
                );
            if (checkList.Count == 0)
            {
                return;
            }

            foreach (KeyValuePair<IACDBVersionInfo, IACDBVersionInfo> wspVer in checkList)
            {
                // The single-element arrays let Buffer.BlockCopy, which works on arrays, copy each
                // uint or int into a 4-byte buffer.
                uint[] major = new uint[1] { wspVer.Value.Major };
                uint[] minor = new uint[1] { wspVer.Value.Minor };
                uint[] rev = new uint[1] { wspVer.Value.Revision };
                string[] swpName = new string[1] { wspVer.Value.SWPName };
                string[] codecName = new string[1] { wspVer.Value.CodecName };
                uint[] cplInfo = new uint[1] { 0 };
                if (wspVer.Value.CplInfo != null)
                {
                    cplInfo[0] = wspVer.Value.CplInfo.Value;
                }
                byte[] majorBuf = new byte[4];
                Buffer.BlockCopy(major, 0, majorBuf, 0, 4);
                byte[] minorBuf = new byte[4];
                Buffer.BlockCopy(minor, 0, minorBuf, 0, 4);
                byte[] revBuf = new byte[4];
                Buffer.BlockCopy(rev, 0, revBuf, 0, 4);
                byte[] swpNameBuf = Encoding.Unicode.GetBytes(swpName[0]);
                byte[] cplInfoBuf = new byte[4];
                if (wspVer.Value.CplInfo != null)
                {
                    Buffer.BlockCopy(cplInfo, 0, cplInfoBuf, 0, 4);
                }
                // Lengths are UTF-16 byte counts, not character counts, so SWP name "AB" gives 4.
                // With codec name "X" and no CplInfo the record is 1+4+4+4+4+4+4+2 = 27 bytes;
                // with CplInfo it is 31.
                int[] swpNameLen = new int[1] { swpNameBuf.Length };
                byte[] swpNameLenBuf = new byte[4];
                Buffer.BlockCopy(swpNameLen, 0, swpNameLenBuf, 0, 4);
                byte[] codecNameBytes = Encoding.Unicode.GetBytes(codecName[0]);
                int[] codecNameLen = new int[1] { codecNameBytes.Length };
                byte[] codecNameLenBuf = new byte[4];
                Buffer.BlockCopy(codecNameLen, 0, codecNameLenBuf, 0, 4);
                // The flag tells a reader whether the optional 4-byte CplInfo field follows the
                // revision.
                byte isCPLSupported = 0;
                if (wspVer.Value.CplInfo != null)
                {
                    isCPLSupported = 1;
                }
                supportedCodecsListInBytes.Add(isCPLSupported);
                supportedCodecsListInBytes.AddRange(majorBuf);
                supportedCodecsListInBytes.AddRange(minorBuf);
                supportedCodecsListInBytes.AddRange(revBuf);
                if (isCPLSupported == 1)
                {
                    supportedCodecsListInBytes.AddRange(cplInfoBuf);
                }
                supportedCodecsListInBytes.AddRange(swpNameLenBuf);
                supportedCodecsListInBytes.AddRange(swpNameBuf);
                supportedCodecsListInBytes.AddRange(codecNameLenBuf);
                supportedCodecsListInBytes.AddRange(codecNameBytes);

                toCheck = wspVer.Value;
            }
            return;
        }

        /// <summary>
        /// Converts the whole session toward toVersion's codec and merges all summaries into
        /// summaryInBytes. Returns false when no route exists, when no ACDB file is loaded (the
        /// route list then stays empty), or when a hop, save or reset fails.
        /// </summary>
        public override bool Convert(IQACTSessionManager sessionManager,
                IACDBVersionInfo toVersion, string outputFile, ref byte[] summaryInBytes)
        {
            bool retStatus = false;
            string strResult = "";
            List<Type> convRoutList = new List<Type>();
            CodecConverter converter = null;

            List<IACDBFileManager> acdbFileList = null;
            sessionManager.GetACDBFileManagers(out acdbFileList);
            bool foundRoute = false;

            foreach (IACDBFileManager acdbfile in acdbFileList)
            {
                uint major = 0;
                uint minor = 0;
                uint rev = 0;
                string swpName = "";
                string codec = "";
                uint? cplInfo = null;
                swpName = acdbfile.FileInfo.VersionInfo.SWPName;
                major = acdbfile.FileInfo.VersionInfo.Major;
                minor = acdbfile.FileInfo.VersionInfo.Minor;
                rev = acdbfile.FileInfo.VersionInfo.Revision;
                cplInfo = acdbfile.FileInfo.VersionInfo.CplInfo;
                codec = acdbfile.FileInfo.VersionInfo.CodecName;
                // Only the first file manager's version decides the route; once foundRoute is set,
                // later files are read but not used.
                if (!foundRoute)
                {
                    // Get route from ver A to ver B
                    IACDBVersionInfo acdbVer = new AcdbVersionInfo(swpName, major, minor, rev, codec, cplInfo);
                    // On this failure summaryInBytes is replaced with the not-found message rather
                    // than appended to.
                    if (!GetRoute(acdbVer, toVersion, ref convRoutList))
                    {
                        strResult = "Route to destination not found!";
                        summaryInBytes = ConverterUtils.ConvertStringToBytes(strResult);
                        return retStatus;
                    }
                    foundRoute = true;
                }
            }
            
            int numOfHops = 0;
            foreach (Type type in convRoutList)
            {
                try
                {
                    // Creating the instance runs its constructor. The constructor's
                    // GenerateSummary header is flushed to the caller before ConvertVers adds its
                    // own text.
                    converter = (CodecConverter)Activator.CreateInstance(type);
                    ConverterUtils.UpdateSummary(converter.ConversionSummary, ref summaryInBytes);
                    converter.ConversionSummary = "";
                }
                catch (Exception)
                {
                }
                retStatus = converter.ConvertVers(sessionManager);
                strResult = converter.ConversionSummary;
                strResult += "\\par ";
                converter.ConversionSummary = "";
                numOfHops++;

                if (retStatus == false)
                {
                    ConverterUtils.UpdateSummary(strResult, ref summaryInBytes);
                    break;
                }

                // A null outputFile skips saving, so the converted data stays only in the open
                // session.
                if (null != outputFile)
                {
                    if (SaveFiles(sessionManager, outputFile) == false)
                    {
                        strResult += "Failed to save converted files.\\par ";
                        retStatus = false;
                        ConverterUtils.UpdateSummary(strResult, ref summaryInBytes);
                        break;
                    }
                }

                // If there are some more conv then need to Save & Reset QSM
                if (numOfHops < convRoutList.Count)
                {
                    // The reset happens only between hops, never after the last one, so the
                    // session is left open as it is once the route ends.
                    if (ResetQSM(ref sessionManager, outputFile) == false)
                    {
                        strResult += "Failed to reset QSM.\\par ";
                        retStatus = false;
                        ConverterUtils.UpdateSummary(strResult, ref summaryInBytes);
                        break;
                    }
                }
                // A step that breaks out of the loop adds its summary to summaryInBytes before
                // breaking.
                ConverterUtils.UpdateSummary(strResult, ref summaryInBytes);
            }

            return retStatus;
        }

        // Method to get a route from current WSP version to required WSP version in other codec
        private bool GetRoute(IACDBVersionInfo fromVer, IACDBVersionInfo toVersion, ref List<Type>
                routeClassList)
        {
            // Returns at the first subclass whose codec names match both ends, so a found route
            // always holds exactly one class; there is no chaining through intermediate codecs.
            foreach (Type type in m_classType)
            {
                CodecConverter converter = (CodecConverter)Activator.CreateInstance(type);
                if ((converter.FromVersion.CodecName == fromVer.CodecName) &&
                                        (converter.ToVersion.CodecName == toVersion.CodecName))
                {
                    routeClassList.Add(type);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Moves every ACDB file into outputFile's folder under its current file name, then sets
        /// the workspace path and saves everything. For example, C:\out\ws.qwsp with file
        /// D:\in\codec.acdb gives C:\out\codec.acdb. Returns false when the file query fails or
        /// returns no files.
        /// </summary>
        private bool SaveFiles(IQACTSessionManager sessionManager, string outputFile)
        {
            List<IACDBFileInfo> acdbFileInfoList;
            QSMResult qsmResult = sessionManager.GetACDBFilesInfo(out acdbFileInfoList);
            if (qsmResult.Code != QSM_RESULT.SUCCESS || acdbFileInfoList.Count == 0)
                return false;

            // The folder of outputFile. With no folder in the path the directory is empty, so
            // files are saved by bare name.
            string outputDir = Path.GetDirectoryName(outputFile);
            foreach (IACDBFileInfo acdbFileInfo in acdbFileInfoList)
            {
                string fileName = Path.GetFileName(acdbFileInfo.FilePath);
                string tmpFileName = Path.Combine(outputDir, fileName);
                acdbFileInfo.setFilePath(tmpFileName);
            }

            sessionManager.setWorkspaceFilePath(outputFile);
            qsmResult = sessionManager.SaveAllFiles();
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Closes the current session, creates a fresh one and opens the just-saved outputFile in
        /// it. Because the parameter is ref, Convert's local sessionManager then points at the new
        /// session for the next hop.
        /// </summary>
        private bool ResetQSM(ref IQACTSessionManager sessionManager, 
            string outputFile)
        {
            sessionManager.CloseFile(false);
            sessionManager = QACTSessionManagerUtility.CreateInstance();
            QSMResult qsmResult = sessionManager.OpenFile(outputFile, true);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
                return false;
            return true;
        }
        private enum CodecFeatureAction
        {
            ADD = 0, REMOVE, UPDATE
        }
    }
}
