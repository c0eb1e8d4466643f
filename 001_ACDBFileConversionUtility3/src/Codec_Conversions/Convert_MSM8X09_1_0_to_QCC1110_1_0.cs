/*
 * Converts the codec file set in a QACT session to the QCC1110.1.0 codec, adding the WDSP-related
 * data along the way. ConvertVers looks for the first file manager of the CODEC category. If there
 * is none, it creates a new codec acdb file; otherwise it resets the existing codec profiles. It
 * then adds the new tables, WDSP definitions, device properties and global properties, and finally
 * stamps every file with the new codec name. Each step appends its result text to
 * ConversionSummary, and a failure returns false at once without this method undoing the steps
 * already done.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;

namespace ACDBFileConversionUtility3.Codec_Conversions
{
    class Convert_MSM8X09_1_0_to_QCC1110_1_0: CodecConverter
    {
        #region Constructors
        /// <summary>
        /// Only the codec names are set here, so SWPName and the version numbers keep whatever
        /// CodecConverter gives them; GenerateSummary runs last, after both names are assigned.
        /// </summary>
        public Convert_MSM8X09_1_0_to_QCC1110_1_0()
        {
            FromVersion.CodecName = "MSM8X09.1.0";
            ToVersion.CodecName = "QCC1110.1.0";
            GenerateSummary();
        }

        #endregion

        /// <summary>
        /// Returns true only if every step succeeds; the shared helpers come from
        /// Convert_WCD9335_1_0_to_WCD9340_1_0 and ConversionUtils.
        /// </summary>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            List<IACDBFileManager> aCDBFileManagers = null;
            sessionManager.GetACDBFileManagers(out aCDBFileManagers);
            IACDBFileManager currAcdbFileManager = null;
            // Takes the first CODEC-category manager and stops; if none matches,
            // currAcdbFileManager stays null and picks the creation branch below.
            foreach(IACDBFileManager aCDBFileManager in aCDBFileManagers)
            {
                if (aCDBFileManager.FileInfo.FileType == FILE_CATEGORY.CODEC)
                {
                    currAcdbFileManager = aCDBFileManager;
                    break;
                }
            }

            string strResult = "";
            if (currAcdbFileManager == null)             //Input file is Wsp file
            {
                // The new file is built for ToVersion; strResult is passed by ref and is passed
                // again to the table step below, so whatever it holds after this call goes into
                // that step.
                if (Convert_WCD9335_1_0_to_WCD9340_1_0.CreateACodecAcdbFile(sessionManager, ToVersion, ref strResult))
                {
		            ConversionSummary += "Created a new Codec acdb file. \\par ";
                    ConversionSummary += strResult;
                    ConversionSummary += "\\par ";                  
                }
                else
                {
                    ConversionSummary += "Failed to create a new Codec acdb file. \\par ";
                    ConversionSummary += strResult;
                    ConversionSummary += "\\par ";
                    return false;
                }
            }
            else                                        //input file is valid acdb file
            {
                string resetResult = "";
                // The reset text is appended before the flag is checked, so a failure message
                // still reaches the summary.
                bool resetFlag = ConversionUtils.ResetCodecProfiles(sessionManager, ref resetResult);
                ConversionSummary += resetResult;
                if (!resetFlag)
                {
                    return false;
                }
            }

            // Runs in both branches, so a newly created file and a reset existing file both get
            // the new tables.
            if (Convert_WCD9335_1_0_to_WCD9340_1_0.AddNewWCD9340Tables(sessionManager, ToVersion, ref strResult))
            {
                ConversionSummary += "Added all new WDSP tables in Codec acdb file. \\par ";
                ConversionSummary += strResult;
                ConversionSummary += "\\par ";              
            }
            else
            {
                ConversionSummary += "Failed to add new WDSP tables in Codec acdb file. \\par ";
                ConversionSummary += strResult;
                ConversionSummary += "\\par ";
                return false;
            }

            // The workspace version ID is set to "5" here, before the WDSP definitions are added,
            // and is set to "5" again after the version stamp at the end.
            sessionManager.UpdateWSPVersionID("5");

            string currResult = "";
            // This step and the two after it share one pattern: append the helper's text, then
            // return false if its flag is false.
            bool resultFlag = Convert_WCD9335_1_0_to_WCD9340_1_0.AddWDSPDefinitionsInQWSPFile(sessionManager, ref currResult);
            ConversionSummary += currResult;
            if (!resultFlag)
            {
                return false;
            }

            string currResult1 = "";
            bool resultFlag1 = Convert_WCD9335_1_0_to_WCD9340_1_0.AddWDSPDeviceProperties(sessionManager, ref currResult1);
            ConversionSummary += currResult1;
            if (!resultFlag1)
            {
                return false;
            }

            string currResult2 = "";
            bool resultFlag2 = Convert_WCD9335_1_0_to_WCD9340_1_0.AddWDSPGlobalProperties(sessionManager, ref currResult2);
            ConversionSummary += currResult2;
            if (!resultFlag2)
            {
                return false;
            }

            ///Change Software Version Info

            IACDBVersionInfo currentCodecVersionInfo = null;
            // Reads the first entry of the list fetched at the start, not necessarily the codec
            // file found earlier; if that list was empty, every earlier step has already run and
            // this still returns false.
            if (aCDBFileManagers.Count > 0)
            {
                currentCodecVersionInfo = aCDBFileManagers[0].FileInfo.VersionInfo;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }

            // Keeps the SWP name, major, minor, revision and CplInfo of that file and swaps only
            // the codec name, e.g. X 9.0.6 with codec A becomes X 9.0.6 with QCC1110.1.0.
            AcdbVersionInfo ToSoftwareVersionInfo =
                new AcdbVersionInfo(
                currentCodecVersionInfo.SWPName,
                currentCodecVersionInfo.Major,
                currentCodecVersionInfo.Minor,
                currentCodecVersionInfo.Revision,
                ToVersion.CodecName,
                currentCodecVersionInfo.CplInfo);

            // Fetches the list again so the stamp covers the managers the session holds now, not
            // the list read at the start.
            aCDBFileManagers = null;
            sessionManager.GetACDBFileManagers(out aCDBFileManagers);
            foreach (IACDBFileManager currAcdb in aCDBFileManagers)
            {
                currAcdb.SetSoftwareVersionInfo(ToSoftwareVersionInfo);
            }
            sessionManager.UpdateWSPVersionID("5");

            return true;
        }
    }
}
