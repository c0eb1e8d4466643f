/*
 * Describes one temporary PCM file: its path, how many 16-bit samples were written to it, and a
 * sampling rate.
 */
using System;

namespace obviro.mm.avt.UtilityLib.Parsers
{
    public class PcmFileInfo
    {
        public String FileName
        {
            get;
            set;
        }

        public int SampleCount
        {
            get;
            set;
        }

        public uint SamplingRate
        {
            get;
            set;
        }

        /// <summary>
        /// SamplingRate is not set here and stays 0 until a caller assigns it.
        /// </summary>
        public PcmFileInfo (String fileName)
        {
            FileName    = fileName;
            SampleCount = 0;
        }
    }
}
