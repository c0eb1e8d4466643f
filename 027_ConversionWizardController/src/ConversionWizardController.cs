/*
 * Maps the ACDB versions a file can be converted to onto the manager that offered them, and sends
 * conversion requests through that mapping. A caller opens a file with OpenFile, which creates a
 * new ConversionWizardManager and clears the mapping. GetConversionList then records each returned
 * version against that manager, and Convert looks the chosen version up to find the manager that
 * runs it. AcdbVersion_CW is the dictionary key, so its Equals and GetHashCode decide which
 * requests find a manager. FileInfo_CW pairs a file path with such a version.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace ConversionWizardController
{
    /// <summary>
    /// Holds a file path together with an AcdbVersion_CW; every version property reads through to
    /// that wrapped object.
    /// </summary>
    public class FileInfo_CW
    {
        public FileInfo_CW(String filePath, string swp, uint major, uint minor, uint rev, string codec)
        {
            FilePath = filePath;
            m_version = new AcdbVersion_CW(swp, major, minor, rev, codec);
        }

        /// <summary>
        /// Same as the other constructor but also stores cplInfo; the other one leaves CplInfo
        /// null.
        /// </summary>
        public FileInfo_CW(String filePath, string swp, uint major, uint minor, uint rev, uint? cplInfo, string codec)
        {
            FilePath = filePath;
            m_version = new AcdbVersion_CW(swp, major, minor, rev, cplInfo, codec);
        }

        public String FilePath;

        public string Swp
        {
            get { return m_version.Swp; }
        }

        public uint Major
        {
            get { return m_version.Major; }
        }

        public uint Minor
        {
            get { return m_version.Minor; }
        }

        public uint Revision
        {
            get { return m_version.Revision; }
        }
        /// <summary>
        /// Neither constructor sets this, so it stays false until a caller assigns it.
        /// </summary>
        public Boolean IsWorkspaceFile;
        AcdbVersion_CW m_version;

        public String Codec
        {
            get { return m_version.Codec; }
        }

        public uint? CplInfo
        {
            get { return m_version.CplInfo; }
        }        
    }
    /// <summary>
    /// Version for acdb.
    /// </summary>


    public class AcdbVersion_CW : IComparable, IComparer<AcdbVersion_CW>, IEquatable<AcdbVersion_CW>
    {
        public string Swp { set; get; }
        public uint Major { set; get; }
        public uint Minor { set; get; }
        public uint Revision { set; get; }
        public uint? CplInfo { set; get; }
        public string Codec { set; get; }

        public AcdbVersion_CW(string swp, uint major, uint minor, uint revision, string codec)
        {
            Swp = swp;
            Major = major;
            Minor = minor;
            Revision = revision;
            Codec = codec;
        }

        public AcdbVersion_CW(string swp, uint major, uint minor, uint revision, uint? cpl, string codec)
        {
            Swp = swp;
            Major = major;
            Minor = minor;
            Revision = revision;
            CplInfo = cpl;
            Codec = codec;
        }

        /// <summary>
        /// Sets Codec to an empty string, so CompareTo and CompareToCodec have a string to call
        /// CompareTo on; CplInfo stays null.
        /// </summary>
        public AcdbVersion_CW(string swp, uint major, uint minor, uint revision)
        {
            Swp = swp;
            Major = major;
            Minor = minor;
            Revision = revision;
            Codec = "";
        }

        public override string ToString()
        {
            // With an empty Swp, version 1.2.3 prints as "1.2.3"; with Swp "A" it prints as
            // "A.1.2.3".
            return Swp == "" ? Major + "." + Minor + "." + Revision : Swp + "." + Major + "." + Minor + "." + Revision;
        }

        int CheckVal(uint x, uint y)
        {
            if (x > y)
                return 1;
            else if (x < y)
                return -1;
            else
                return 0;
        }

        /// <summary>
        /// Orders by Major, then Minor, then Revision, and ignores Swp, Codec and CplInfo. For
        /// example, 2.0.5 against 2.1.0 has equal Majors, and Minor 0 &lt; 1 gives -1 before
        /// Revision is looked at.
        /// </summary>
        public int Compare(AcdbVersion_CW x, AcdbVersion_CW y)
        {
            int ret = CheckVal(x.Major, y.Major);
            if (ret == 0)
            {
                ret = CheckVal(x.Minor, y.Minor);
                if (ret == 0)
                {
                    ret = CheckVal(x.Revision, y.Revision);
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns 0 only when Swp, Major, Minor, Revision and Codec all match, and -1 otherwise
        /// whichever side is larger, so it works as an equality test rather than an ordering.
        /// CplInfo is not compared.
        /// </summary>
        public int CompareTo(object obj)
        {
            AcdbVersion_CW cmp = (AcdbVersion_CW)obj;
            if (this.Swp.CompareTo(cmp.Swp) == 0 &&
                this.Major.CompareTo(cmp.Major) == 0 &&
                this.Minor.CompareTo(cmp.Minor) == 0 &&
                this.Revision.CompareTo(cmp.Revision) == 0 &&
                this.Codec.CompareTo(cmp.Codec) == 0)
                return 0;
            return -1;
        }

        /// <summary>
        /// Like CompareTo but leaves Codec out, so two versions that differ only in codec count as
        /// equal here.
        /// </summary>
        public int CompareToVersion(object obj)
        {
            AcdbVersion_CW cmp = (AcdbVersion_CW)obj;
            if (this.Swp.CompareTo(cmp.Swp) == 0 &&
                this.Major.CompareTo(cmp.Major) == 0 &&
                this.Minor.CompareTo(cmp.Minor) == 0 &&
                this.Revision.CompareTo(cmp.Revision) == 0)
                return 0;
            return -1;
        }

        public int CompareToCodec(object obj)
        {
            AcdbVersion_CW cmp = (AcdbVersion_CW)obj;
            if (this.Codec.CompareTo(cmp.Codec) == 0)
                return 0;
            return -1;
        }

        /// <summary>
        /// Dictionary lookups in the controller use this, so a key must match on all five fields
        /// that CompareTo checks.
        /// </summary>
        public bool Equals(AcdbVersion_CW other)
        {
            return CompareTo(other) == 0;
        }

        public override int GetHashCode()
        {
            // Equal versions share Swp and the three numbers, so they give the same string and the
            // same hash; Codec changes equality but not the hash.
            return this.ToString().GetHashCode();
        }
    }

    public class ConversionWizardController
    {
        private ConversionWizardManager m_cwManager;
        /// <summary>
        /// Filled by GetConversionList and read by Convert to find which manager handles a target
        /// version.
        /// </summary>
        private Dictionary<AcdbVersion_CW, IConversionWizardManager> m_cwManagerMapping;
        public ConversionWizardController()
        {
            m_cwManagerMapping = new Dictionary<AcdbVersion_CW, IConversionWizardManager>();
        }

        public bool OpenFile(string filePath, ref string errorMsg)
        {
            bool ret = true;
            m_cwManager = new ConversionWizardManager();
            // Dropping old entries ensures Convert cannot send a request to a manager from an
            // earlier file.
            m_cwManagerMapping.Clear();
            if (m_cwManager.OpenFile(filePath, ref errorMsg) == false)
            {
                return false;
            }
            return ret;
        }

        public bool GetConversionList(string filePath, FileType_CW fileType, ConversionType_CW convType,
            out List<FileInfo_CW> fileTypeVersionInfo, out List<AcdbVersion_CW> convList, ref string errorMsg,
            Boolean getallConversions = false)
        {
            bool ret = true;
            fileTypeVersionInfo = null;
            convList = new List<AcdbVersion_CW>();
            if (m_cwManager != null)
            {
                List<AcdbVersion_CW> managerList = null;
                if (m_cwManager.GetConversionsList(fileType, convType, out fileTypeVersionInfo, out managerList, ref errorMsg, getallConversions) == true
                    && managerList != null && managerList.Count > 0)
                {
                    foreach (AcdbVersion_CW version in managerList)
                    {
                        // A version offered again replaces its earlier mapping.
                        m_cwManagerMapping[version] = m_cwManager;
                    }
                    convList.AddRange(managerList);

                    // For non-SWP types, a non-empty list returns success here. SWP requests go on
                    // to the shared count check below, which also gives success when the list is
                    // non-empty.
                    if (convType != ConversionType_CW.SWP)
                    {
                        return true;
                    }
                }
            }
            
            if (convList.Count > 0)
            {
                ret = true;
            }
            else
            {
                // Reached when no manager is open, the manager call fails, or it returns no
                // versions; callers then get a null list along with the message.
                convList = null;
                ret = false;
                errorMsg = "Failed to get conversion list for this file.";
            }
            return ret;
        }

        public bool Convert(ConversionType_CW convType, string outputFile, AcdbVersion_CW toVersion, ref string summary)
        {
            bool ret = false;
            IConversionWizardManager cwManager = null;

            // An exact match needs the same Swp, numbers and Codec as a version handed out by
            // GetConversionList.
            if (m_cwManagerMapping.TryGetValue(toVersion, out cwManager))
            {
                ret = cwManager.Convert(convType, outputFile, toVersion, ref summary);
                
            }
            else
            {
                if (convType == ConversionType_CW.CODEC)
                {
                    // For codec conversions without an exact match, the first key with the same
                    // Codec is used, in dictionary enumeration order. That key, not toVersion, is
                    // passed on, so the manager receives a version it offered itself.
                    foreach (AcdbVersion_CW key in m_cwManagerMapping.Keys)
                    {
                        if (key.Codec == toVersion.Codec)
                        {
                            cwManager = m_cwManagerMapping[key];
                            ret = cwManager.Convert(convType, outputFile, key, ref summary);
                            break;
                        }
                    }
                }
            }
            // Stays false when no mapping matched, including when GetConversionList was never
            // called after OpenFile.
            return ret;
        }

        public void Close()
        {
            if (m_cwManager != null)
            {
                // Leaves m_cwManagerMapping as it is; only the next OpenFile clears it.
                m_cwManager.Close();
            }
        }


        public void GetSupportedCodecListForSWP(AcdbVersion_CW swp, FileType_CW fileType, ConversionType_CW convType, out List<FileInfo_CW> fileTypeVersionInfo, out List<AcdbVersion_CW> convList, ref string errorMsg)
        {
            fileTypeVersionInfo = null;
            convList = null;
            if (m_cwManager != null)
            {
                List<AcdbVersion_CW> codecCPs = null;
                // Copies the four version fields and the codec from swp into the session manager's
                // version type, with null for its last argument.
                com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.AcdbVersionInfo defaultData = new com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.AcdbVersionInfo(swp.Swp, swp.Major, swp.Minor, swp.Revision, swp.Codec, null);
                // Results go straight to the out parameters without touching m_cwManagerMapping.
                // Convert can therefore reach these versions only through entries made by
                // GetConversionList or through its codec fallback. If no file is open, both
                // outputs stay null.
                m_cwManager.GetCodecConversionsList(null, fileType, defaultData, convType, out fileTypeVersionInfo, out convList, ref errorMsg);

                if (codecCPs != null && codecCPs.Count > 0)
                {
                    convList.AddRange(codecCPs);
                }
            }

        }
    }
}
