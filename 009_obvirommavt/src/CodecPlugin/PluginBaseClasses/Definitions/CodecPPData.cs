/*
 * Holds a calibration payload together with the table indices that locate it, and orders instances
 * by those indices.
 */
using System;
using obviro.mm.avt.CodecPlugin.PluginBaseClasses;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.CP_Framework.Utilities;
using obviro.mm.avt.UtilityLib.Enums;

namespace obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions
{
    public class CodecPPData : IComparable<CodecPPData>
    {
        private Indices m_indices;

        public byte[] PayLoad
        {
            get;
            set;
        }

        public Indices Indices
        {
            get { return this.m_indices; }
        }

        public CodecPPData(Indices ind)
        {
            // Keeps the result of ind.Clone() rather than the caller's Indices object.
            m_indices = ind.Clone();
        }

        public Indices GetIndices()
        {

            return this.Indices;     
        }

        /// <summary>
        /// Ordering comes entirely from Indices.CompareTo, and the payload plays no part in it.
        /// </summary>
        public int CompareTo(CodecPPData other)
        {
            return this.Indices.CompareTo(other.Indices);
        }
    }
}
