using System;
using System.Collections.Generic;

namespace ConversionWizardController
{
    /// <summary>
    /// Holds an audio calibration database version. Compare orders by Major, Minor and Revision;
    /// CompareTo then orders equal numbers by Swp. CplInfo and Codec never take part in either.
    /// </summary>
    public class AcdbVersion : IComparable, IComparer<AcdbVersion>
    {
        /// <summary>
        /// Swap version if any
        /// </summary>
        public string Swp { get; set; }
        /// <summary>
        /// Major version
        /// </summary>
        public uint Major { get; set; }
        /// <summary>
        /// Minor version
        /// </summary>
        public uint Minor { get; set; }
        /// <summary>
        /// Revision version
        /// </summary>
        public uint Revision { get; set; }
        /// <summary>
        /// Temporary version which gives the CPL info
        /// </summary>
        public uint? CplInfo { get; set; }
        /// <summary>
        /// Codec
        /// </summary>
        public string Codec { get; set; }
       /// <summary>
       /// Constructor
       /// </summary>
       /// <param name="swp">Swap version</param>
       /// <param name="major">Major version</param>
       /// <param name="minor">Minor version</param>
       /// <param name="revision">Revision version</param>
       /// <param name="cpl">Temporary version which gives the CPL info</param>
        public AcdbVersion(string swp, uint major, uint minor, uint revision, string codec, uint? cpl=null)
        {
            Swp = swp;
            Major = major;
            Minor = minor;
            Revision = revision;
            CplInfo = cpl;
            Codec = codec;
        }
        /// <summary>
        /// Constructor without codec version
        /// </summary>
        public AcdbVersion(string swp, uint major, uint minor, uint revision, uint? cpl=null)
        {
            // Leaves Codec empty rather than null, so string operations on it need no null check.
            Swp = swp;
            Major = major;
            Minor = minor;
            Revision = revision;
            CplInfo = cpl;
            Codec = "";
        }
        public override string ToString()
        {
            // With a swap version, the output is Swp.Major.Minor.Revision. Without one, it is only
            // Major.Minor.Revision, for example 2.1.5.
            if (Swp != "")
            {
                
                return Swp + "." + Major.ToString() + "." + Minor.ToString() + "." +
                    Revision.ToString();
                
            }
            else
            {
                return Major.ToString() + "." + Minor.ToString() + "." + Revision.ToString();
            }

        }

        /// <summary>
        ///  This function returns 1 if x greater than y, 0 if equal, and -1 if x less than y
        /// </summary>
        public int CompareVersion(AcdbVersion x)
        {
            // Major decides first. Minor is checked only on a major tie, and Revision only on a
            // minor tie.
            int out_value = CheckVal(x.Major, Major);
            if (out_value == 0)
            {
                out_value = CheckVal(x.Minor, Minor);
                if (out_value == 0)
                {
                    out_value = CheckVal(x.Revision, Revision);
                }
            }
            return out_value;

        }
        /// <summary>
        /// Returns 1,0,-1 based on comparision of 2 versions
        /// </summary>
        /// <param name="x">First version</param>
        /// <param name="y">Second version</param>
        private int CheckVal(uint x, uint y)
        {
            if (x > y)
            {
                return 1;
            }
            else if (x < y)
            {
                return -1;
            }
            return 0;
        }
     
        /// <summary>
        /// Uses the same field order as CompareVersion, but x is the left operand here. Swp is
        /// ignored, so versions differing only in swap version compare as equal.
        /// </summary>
        public int Compare(AcdbVersion x, AcdbVersion y)
        {
            int out_value = CheckVal(x.Major, y.Major);
            if (out_value == 0)
            {
                out_value = CheckVal(x.Minor, y.Minor);
                if (out_value == 0)
                {
                    out_value = CheckVal(x.Revision, y.Revision);
                }
            }
            return out_value;
        }
        /// <summary>
        /// Returns 0 only when Swp, Major, Minor and Revision all match. Otherwise orders by Major,
        /// Minor and Revision, then by Swp.
        /// </summary>
        public int CompareTo(object obj)
        {

            // Casting fails for anything that is not an AcdbVersion.
            AcdbVersion T_obj = (AcdbVersion)obj;

            // Swp is compared last as a string, so this instance must have a non-null Swp.
            int out_value = Compare(this, T_obj);
            if (out_value == 0)
            {
                out_value = Swp.CompareTo(T_obj.Swp);
            }
            return out_value;

        }
       
    }
}
