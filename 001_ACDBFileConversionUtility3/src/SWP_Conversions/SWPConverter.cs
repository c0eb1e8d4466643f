using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ACDBFileConversionUtility3.SWP_Conversions
{
    /// <summary>
    /// This is the main converter class which performs the following functions:
    /// 1) Exposes the available conversions from the input
    /// 2) Calculates the route to follow when the user selects a conversion.
    /// 
    /// This is done by performing the conversion at all the intermediate nodes on the route.
    /// </summary>
    public class SWPConverter : BaseSwpConverter
    {
        //The input workspace converter will detect the version details of all ACDB files in the workspace and make sure all files match it.
        public AcdbVersionInfo FromVersion;
        //target version will be detected based on the conversion selected.
        public AcdbVersionInfo ToVersion;

        //List of all from versions of all SWPConverter subclasses.
        private List<AcdbVersionInfo> m_fromPLVersionList;
        //List of all to versions of all SWPConverter subclasses.
        private List<AcdbVersionInfo> m_toPLVersionList;
        //Keeps track of all SWPConverter subclass types
        private List<Type> m_classType;

        private string m_summary;
        /// <summary>
        /// Summary of the conversion which is obtained after successfully converting a workspace
        /// </summary>
        protected string ConversionSummary
        {
            get
            {
                return m_summary;
            }
            set
            {
                m_summary = value;
            }
        }

        private List<KeyValuePair<AcdbVersionInfo, AcdbVersionInfo>> m_allPlConvList = new List<KeyValuePair<AcdbVersionInfo, AcdbVersionInfo>>();

        public SWPConverter()
        {
            // Empty placeholders. Subclasses set their own FromVersion and ToVersion, and route
            // matching compares against those.
            FromVersion = new AcdbVersionInfo("", 0, 0, 0, "", null);
            ToVersion = new AcdbVersionInfo("", 0, 0, 0, "", null);
            m_fromPLVersionList = new List<AcdbVersionInfo>();
            m_toPLVersionList = new List<AcdbVersionInfo>();
            m_classType = new List<Type>();
            m_summary = "";
        }


        /// <summary>
        /// This gets called when the user wishes to view the list of possible conversions from the current workspace's version.
        /// This function gathers list of all derived class of SWPConverter and indentify target versions for the input version.
        /// </summary>
        /// <param name="wspInfo">Input workspace version data.</param>
        /// <param name="hiddenConversionList">List of conversions which need to be hidden from the user.</param>
        /// <returns>Byte array, which can be set as data property in DataPayload, to be returned to the caller.</returns>
        public override byte[] GetPossibleConversions(IACDBVersionInfo wspInfo, List<IACDBVersionInfo> hiddenConversionList)
        {
            List<byte> retBytes = new List<byte>();
            // Every subclass in this assembly is a candidate converter. Each one needs a public
            // parameterless constructor for Activator.CreateInstance to succeed.
            Type[] types = System.Reflection.Assembly.GetAssembly(typeof(SWPConverter)).GetTypes();
            foreach (var type in types)
            {
                if (type.IsSubclassOf(typeof(SWPConverter)))
                {
                    SWPConverter swpObj = (SWPConverter)Activator.CreateInstance(type);
                    // These lists are appended to on every call and never cleared. GetRoute reads
                    // them, so it only finds a route after this method has run on the same
                    // instance.
                    m_classType.Add(type);
                    // Targets matching these names keep the converter's own codec name. Every
                    // other target takes the workspace codec name. The source side always takes
                    // the workspace codec name.
                    if (swpObj.ToVersion.CodecName == "SDM660.1.0" || swpObj.ToVersion.SWPName == "MDM9x75.TN.1.0") 
                    {
                        m_fromPLVersionList.Add(new AcdbVersionInfo(swpObj.FromVersion.SWPName, swpObj.FromVersion.Major, swpObj.FromVersion.Minor, swpObj.FromVersion.Revision, wspInfo.CodecName, swpObj.FromVersion.CplInfo));
                        m_toPLVersionList.Add(new AcdbVersionInfo(swpObj.ToVersion.SWPName, swpObj.ToVersion.Major, swpObj.ToVersion.Minor, swpObj.ToVersion.Revision, swpObj.ToVersion.CodecName, swpObj.ToVersion.CplInfo));
                        m_allPlConvList.Add(new KeyValuePair<AcdbVersionInfo, AcdbVersionInfo>(new AcdbVersionInfo(swpObj.FromVersion.SWPName, swpObj.FromVersion.Major, swpObj.FromVersion.Minor, swpObj.FromVersion.Revision, wspInfo.CodecName, swpObj.FromVersion.CplInfo),
                                                                                                new AcdbVersionInfo(swpObj.ToVersion.SWPName, swpObj.ToVersion.Major, swpObj.ToVersion.Minor, swpObj.ToVersion.Revision, swpObj.ToVersion.CodecName, swpObj.ToVersion.CplInfo)));
                    }
                    else
                    {
                        m_fromPLVersionList.Add(new AcdbVersionInfo(swpObj.FromVersion.SWPName, swpObj.FromVersion.Major, swpObj.FromVersion.Minor, swpObj.FromVersion.Revision, wspInfo.CodecName, swpObj.FromVersion.CplInfo));
                        m_toPLVersionList.Add(new AcdbVersionInfo(swpObj.ToVersion.SWPName, swpObj.ToVersion.Major, swpObj.ToVersion.Minor, swpObj.ToVersion.Revision, wspInfo.CodecName, swpObj.ToVersion.CplInfo));
                        m_allPlConvList.Add(new KeyValuePair<AcdbVersionInfo, AcdbVersionInfo>(new AcdbVersionInfo(swpObj.FromVersion.SWPName, swpObj.FromVersion.Major, swpObj.FromVersion.Minor, swpObj.FromVersion.Revision, wspInfo.CodecName, swpObj.FromVersion.CplInfo),
                                                                                               new AcdbVersionInfo(swpObj.ToVersion.SWPName, swpObj.ToVersion.Major, swpObj.ToVersion.Minor, swpObj.ToVersion.Revision, wspInfo.CodecName, swpObj.ToVersion.CplInfo)));
                    }
                }
            }

            AcdbVersionInfo toCheck = null;
            if (wspInfo.CplInfo == null)
            {
                toCheck = new AcdbVersionInfo(wspInfo.SWPName, wspInfo.Major, wspInfo.Minor, wspInfo.Revision, wspInfo.CodecName, null);
            }
            else
            {
                toCheck = new AcdbVersionInfo(wspInfo.SWPName, wspInfo.Major, wspInfo.Minor, wspInfo.Revision, wspInfo.CodecName, wspInfo.CplInfo);
            }


            List<KeyValuePair<AcdbVersionInfo, AcdbVersionInfo>> tempList = m_allPlConvList.FindAll(
              delegate(KeyValuePair<AcdbVersionInfo, AcdbVersionInfo> ver)
              {
                  // Codec name is not compared here. A converter whose FromVersion has no CplInfo
                  // matches the workspace whatever its CplInfo is.
                  if (ver.Key.SWPName == toCheck.SWPName && ver.Key.Major == toCheck.Major && ver.Key.Minor == toCheck.Minor && ver.Key.Revision == toCheck.Revision)
                  {
                      if (ver.Key.CplInfo != null)
                      {
                          return ver.Key.CplInfo == toCheck.CplInfo;
                      }

                      return true;
                  }

                  return false;
              }
            );

            foreach (var item in tempList)
            {

                uint[] major = { item.Value.Major };
                uint[] minor = { item.Value.Minor };
                uint[] rev = { item.Value.Revision };
                string[] swp = { item.Value.SWPName };
                string[] codec = { item.Value.CodecName };
                // Stays 0 when the target has no CplInfo. That 0 is also the value the hidden-list
                // check compares against.
                uint[] cplInfo = { 0 };
                if (item.Value.CplInfo != null)
                {
                    cplInfo[0] = (uint)item.Value.CplInfo;
                }

                byte[] bMajor = new byte[sizeof(uint)];
                System.Buffer.BlockCopy(major, 0, bMajor, 0, sizeof(uint));
                byte[] bMinor = new byte[sizeof(uint)];
                System.Buffer.BlockCopy(minor, 0, bMinor, 0, sizeof(uint));
                byte[] bRev = new byte[sizeof(uint)];
                System.Buffer.BlockCopy(rev, 0, bRev, 0, sizeof(uint));
                byte[] bCplInfo = new byte[sizeof(uint)];
                if (item.Value.CplInfo != null)
                {
                    System.Buffer.BlockCopy(cplInfo, 0, bCplInfo, 0, sizeof(uint));
                }
                byte[] bSwp = Encoding.Unicode.GetBytes(swp[0]);
                int[] bSwpCount = { bSwp.Length };
                byte[] bSwpCount1 = new byte[sizeof(uint)];
                System.Buffer.BlockCopy(bSwpCount, 0, bSwpCount1, 0, sizeof(uint));
                byte[] bCodec = Encoding.Unicode.GetBytes(codec[0]);
                int[] bCodecCount = { bCodec.Length };
                byte[] bCodecCount1 = new byte[sizeof(uint)];
                System.Buffer.BlockCopy(bCodecCount, 0, bCodecCount1, 0, sizeof(uint));

                // A target is skipped when any hidden entry has the same SWP name, Major, Minor
                // and Revision. A hidden entry without CplInfo hides every CplInfo variant of that
                // target. A hidden entry with CplInfo is compared against cplInfo[0], which is 0
                // when the target has no CplInfo.
                if (-1 == hiddenConversionList.FindIndex(delegate(IACDBVersionInfo ver)
                {
                    if (ver.SWPName == swp[0] && ver.Major == major[0] && ver.Minor == minor[0] && ver.Revision == rev[0])
                    {
                        if (null != ver.CplInfo)
                        {
                            return ver.CplInfo == cplInfo[0];
                        }

                        return true;
                    }

                    return false;
                })
                )
                {
                    byte cplinfobyte = 0;
                    if (item.Value.CplInfo != null)
                    {
                        cplinfobyte = 1;
                    }
                    // Each visible target is written as one record. The first byte is 1 only when
                    // the target has CplInfo. Then come Major, Minor and Revision as 4 bytes each,
                    // in the machine's own byte order because Buffer.BlockCopy copies memory as it
                    // lies. The 4-byte CplInfo follows only when the flag is 1. Last come a 4-byte
                    // byte count and the UTF-16 bytes of the SWP name, then the same two fields
                    // for the codec name. For example, a name "AB" gives a count of 4 followed by
                    // 4 bytes.
                    retBytes.Add(cplinfobyte);
                    retBytes.AddRange(bMajor);
                    retBytes.AddRange(bMinor);
                    retBytes.AddRange(bRev);
                    if (cplinfobyte == 1)
                    {
                        retBytes.AddRange(bCplInfo);
                    }
                    retBytes.AddRange(bSwpCount1);
                    retBytes.AddRange(bSwp);
                    retBytes.AddRange(bCodecCount1);
                    retBytes.AddRange(bCodec);
                }
            }

            // The caller gets null, not an empty array, when no conversion is left to offer.
            if (retBytes.Count == 0)
            {
                return null;
            }

            return retBytes.ToArray();
        }



        /// <summary>
        /// This gets called when the user selects a conversion to perform.
        /// Before calling the conversion functionality make sure any input to the subclass is already set.
        /// </summary>
        /// <param name="sessionManager">Current workspace reference</param>
        /// <param name="toVersion">The conversion which is to be performed.</param>
        /// <param name="outputFile">Final output file name</param>
        /// <param name="summaryInBytes">Conversion summary in bytes</param>
        /// <returns></returns>
        public override bool Convert(ref IQACTSessionManager sessionManager, IACDBVersionInfo toVersion, string outputFile, ref byte[] summaryInBytes)
        {
            bool retVal = false;
            string status = "";

            List<System.Type> pathToDest = new List<Type>();
            SWPConverter swpobj = null;

            List<IACDBFileManager> fileManagerList = null;
            sessionManager.GetACDBFileManagers(out fileManagerList);
            // Only the first file manager's version is used to work out the route.
            foreach (var fmgr in fileManagerList)
            {
                uint major = 0;
                uint minor = 0;
                uint revision = 0;
                string swpName = "";
                string codecName = "";
                uint? cplInfo = null;

                swpName = fmgr.FileInfo.VersionInfo.SWPName;
                major = fmgr.FileInfo.VersionInfo.Major;
                minor = fmgr.FileInfo.VersionInfo.Minor;
                revision = fmgr.FileInfo.VersionInfo.Revision;
                cplInfo = fmgr.FileInfo.VersionInfo.CplInfo;
                codecName = fmgr.FileInfo.VersionInfo.CodecName;

                AcdbVersionInfo fromVer = new AcdbVersionInfo(swpName, major, minor, revision, codecName, cplInfo);
                if (GetRoute(fromVer, toVersion, ref pathToDest) == false)
                {
                    status = "Route to destination not found!";
                    summaryInBytes = ConverterUtils.ConvertStringToBytes(status);
                    return retVal;
                }
                //Only functionality to convert one SWP files in a workspace at a time is supported currently, break here!
                break;
            }

           
            // Each converter on the route runs against the workspace left by the step before it.
            // That workspace is saved and reopened after every step.
            foreach (var converter in pathToDest)
            {
                try
                {
                    // A new instance is created for each step, so summary text from earlier steps
                    // never carries over.
                    swpobj = (SWPConverter)Activator.CreateInstance(converter);
                    ConverterUtils.UpdateSummary(swpobj.ConversionSummary, ref summaryInBytes);
                    //Done updating current converter's summary, reset the m_sumamary variable for the next pass
                    swpobj.ConversionSummary = "";
                }
                catch (Exception)
                {
                }
                // Execution reaches this call even when creation above throws, because the catch
                // is empty.
                retVal = swpobj.ConvertVers(sessionManager);//Called the converter
                status = swpobj.ConversionSummary;
                status += @"\par ";

                //Done updating current converter's summary, reset the m_sumamary variable for the next pass
                swpobj.ConversionSummary = "";

                // A failed step stops the route. Its status is added to the summary first.
                if (retVal == false)
                {
                    ConverterUtils.UpdateSummary(status, ref summaryInBytes);
                    break;
                }

                if (SaveFiles(sessionManager, outputFile) == false)
                {
                    status += @"Failed to save converted files.\par ";
                    retVal = false;
                    ConverterUtils.UpdateSummary(status, ref summaryInBytes);
                    break;
                }

                // Reopening replaces sessionManager through ref. The next step, and the caller,
                // work on the reopened output file.
                if (ResetQSM(ref sessionManager, outputFile) == false)
                {
                    status += @"Failed to reset QSM.\par ";
                    retVal = false;
                    ConverterUtils.UpdateSummary(status, ref summaryInBytes);
                    break;
                }
                // A step whose convert, save and reopen all succeeded adds its status here.
                ConverterUtils.UpdateSummary(status, ref summaryInBytes);
            }
            return retVal;
        }


        /// <summary>
        /// Subclasses override this to do the actual conversion. The base version reports success
        /// and changes nothing.
        /// </summary>
        public virtual bool ConvertVers(IQACTSessionManager sessionManager)
        {
            return true;
        }





        /// <summary>
        /// This function returns the list of route mapped in the route table.
        /// </summary>
        /// <param name="fromVer">From version</param>
        /// <param name="toVersion">To version</param>
        /// <param name="routeClassList">List which needs to be poplulated with list of routes.</param>
        /// <returns></returns>
        private bool GetRoute(IACDBVersionInfo fromVer, IACDBVersionInfo toVersion, ref List<Type> routeClassList)
        {
            bool blnRet = false;
            int index = 0;
            SWPConverter swpobj;
            // CplInfo is dropped, so the source match uses only SWP name and version numbers.
            AcdbVersionInfo toCheck = new AcdbVersionInfo(fromVer.SWPName, fromVer.Major, fromVer.Minor, fromVer.Revision, fromVer.CodecName, null);

            while (blnRet == false)
            {
                // If no converter starts from the current version, the loop ends and the route is
                // reported as not found.
                index = m_fromPLVersionList.FindIndex(delegate(AcdbVersionInfo ver)
                {
                    return ver.SWPName == toCheck.SWPName && ver.Major == toCheck.Major &&
                    ver.Minor == toCheck.Minor && ver.Revision == toCheck.Revision;
                });
                if (index == -1)
                {
                    break;
                }

                // This finds the first list entry whose target matches the requested version. It
                // is used below as the next starting point.
                index = m_toPLVersionList.FindIndex(delegate(AcdbVersionInfo ver)
                {
                    return ver.SWPName == toVersion.SWPName && ver.Major == toVersion.Major && ver.Minor == toVersion.Minor
                    && ver.Revision == toVersion.Revision;
                });

                foreach (var type in m_classType)
                {
                    swpobj = (SWPConverter)Activator.CreateInstance(type);
                    // Only a converter that goes straight from the current version to the
                    // requested target is added to the route.
                    if (swpobj.FromVersion.SWPName == toCheck.SWPName && swpobj.FromVersion.Major == toCheck.Major 
                        && swpobj.FromVersion.Minor == toCheck.Minor && swpobj.FromVersion.Revision == toCheck.Revision
                        && swpobj.ToVersion.SWPName == toVersion.SWPName && swpobj.ToVersion.Major == toVersion.Major 
                        && swpobj.ToVersion.Minor == toVersion.Minor && swpobj.ToVersion.Revision == toVersion.Revision)
                    {
                        routeClassList.Add(type);
                        break;
                    }
                }

                List<KeyValuePair<AcdbVersionInfo, AcdbVersionInfo>> tempList = m_allPlConvList.FindAll(
                delegate(KeyValuePair<AcdbVersionInfo, AcdbVersionInfo> ver)
                {
                    if (ver.Key.SWPName == toCheck.SWPName && ver.Key.Major == toCheck.Major && ver.Key.Minor == toCheck.Minor && ver.Key.Revision == toCheck.Revision)
                    {
                        if (toCheck.CplInfo != null)
                        {
                            return ver.Key.CplInfo == toCheck.CplInfo;
                        }
                        return true;
                    }

                    return false;
                }
            );

                foreach (var item in tempList)
                {
                    // This compares the source version numbers of the matching entries against the
                    // target numbers. SWP name is not part of this comparison.
                    if (item.Key.Major == toVersion.Major && item.Key.Minor == toVersion.Minor && item.Key.Revision == toVersion.Revision)
                    {
                        blnRet = true;
                        //This is not an intermediate FW, let's stop the route here.
                        return true;
                    }
                }


                toCheck = m_toPLVersionList[index];
                // Setting blnRet here ends the while loop after this pass.
                blnRet = true;
            }

            return blnRet;
        }


        protected void GenerateSummary()
        {
            string summary = "";
            if (FromVersion.CplInfo == null && ToVersion.CplInfo == null)
            {
                summary = FromVersion.Major.ToString() + "." + FromVersion.Minor.ToString() +"." + FromVersion.Revision.ToString() +
                    " to " + ToVersion.Major.ToString() + "." + ToVersion.Minor.ToString() + "."  + ToVersion.Revision.ToString();
            }
            else if (FromVersion.CplInfo == null && ToVersion.CplInfo != null)
            {
                summary = FromVersion.Major.ToString() + "."  + FromVersion.Minor.ToString() + "." + FromVersion.Revision.ToString() +
                    " to " + ToVersion.Major.ToString() + "." + ToVersion.Minor.ToString() + "." + ToVersion.Revision.ToString() + "." + ToVersion.CplInfo.ToString();
            }
            else if (FromVersion.CplInfo != null && ToVersion.CplInfo != null)
            {
                summary = FromVersion.Major.ToString() + "." +  FromVersion.Minor.ToString() + "." + FromVersion.Revision.ToString() + "." + FromVersion.CplInfo.ToString() +
                    " to " + ToVersion.Major.ToString() + "." + ToVersion.Minor.ToString() + "." + ToVersion.Revision.ToString() + "." + ToVersion.CplInfo.ToString();
            }

            // The verbatim strings hold RTF control words. \b starts bold, \b0 ends it and \par
            // ends a paragraph.
            ConversionSummary += @"Conversion from \b " + summary + @" \b0 \par ";
        }


        private bool SaveFiles(IQACTSessionManager sessionManager, string outputFile)
        {
            List<IACDBFileInfo> fileInfoList;

            //Get the updated list of files which are in converted state.
            QSMResult res = sessionManager.GetACDBFilesInfo(out fileInfoList);
            if (res.Code != QSM_RESULT.SUCCESS)
            {
                return false;
            }

            // An empty file list counts as a failure, so nothing is saved.
            if (fileInfoList.Count <= 0)
            {
                return false;
            }

            // The folder of outputFile. With "C:\out\ws.qwsp" it is "C:\out". With no folder at
            // all it is empty and the files keep bare names.
            string folder = System.IO.Path.GetDirectoryName(outputFile);

            foreach (var item in fileInfoList)
            {
                string fname;
                // Only the file name is kept. Every converted file is redirected into the output
                // file's folder.
                fname = System.IO.Path.Combine(folder, System.IO.Path.GetFileName(item.FilePath));//Get the file name
                item.setFilePath(fname);//Create converted file name, e.g., PL file was originally here C:\\Pl.acdb and it resulted into C:\\PL_new.acdb. So change the path.
            }

            // The workspace path is set before SaveAllFiles, so the workspace file is written to
            // outputFile.
            sessionManager.setWorkspaceFilePath(outputFile);

            res = sessionManager.SaveAllFiles();
            if (res.Code != QSM_RESULT.SUCCESS)
            {
                return false;
            }

            return true;
        }



        private bool ResetQSM(ref IQACTSessionManager sessionManager, string outputFile)
        {
            // The old workspace is closed before a fresh session manager opens the saved output.
            sessionManager.CloseFile(false);
            // Because the parameter is ref, the caller's reference now points to this new instance
            // even if opening fails.
            sessionManager = QACTSessionManagerUtility.CreateInstance();//Created a new workspace instance

            QSMResult qsmRes = sessionManager.OpenFile(outputFile, true);//Open the newly created file in the new workspace.
            if (qsmRes.Code != QSM_RESULT.SUCCESS)
            {
                return false;
            }
            return true;
        }
    }
}
