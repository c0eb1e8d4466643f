/*
 * Equality and hashing for a calibration-view lookup key made of a calibration mode, a
 * table-to-index dictionary and an optional version. The `==` operator compares all three parts,
 * and both `Equals` overloads and `!=` route through it. `AreEqual` does the dictionary comparison
 * for both the class and the comparer. `CalViewIndiceInfoComparer` uses only the mode and the
 * dictionary, so keys that differ only in version collide under it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.FeaturePluginHost;
using System.Diagnostics.CodeAnalysis;

namespace obviro.mm.avt.BaseFeaturePluginNS.CalibrationView
{
    public class CalViewIndiceInfo : IEquatable<CalViewIndiceInfo>
    {
        private CALIBRATION_MODE _calibrationMode;
        private Dictionary<CALTABLE_INDEX, uint> _indices;
        private uint? _midVersion;
        public CALIBRATION_MODE CalibrationMode { get { return _calibrationMode; } }
        public Dictionary<CALTABLE_INDEX, uint> Indices { get { return _indices; } }
        public uint? MIdVersion { get { return _midVersion; } }

        public CalViewIndiceInfo(CALIBRATION_MODE calibrationMode, Dictionary<CALTABLE_INDEX, uint> indices, uint? midVersion) 
        { 
            _calibrationMode = calibrationMode;
            // The dictionary is copied, so later changes to the caller's dictionary do not alter
            // this key; a null `indices` throws in the copy constructor.
            _indices = new Dictionary<CALTABLE_INDEX, uint>(indices);
            _midVersion = midVersion;          
        }

        public static bool operator==(CalViewIndiceInfo a, CalViewIndiceInfo b) 
        {
            if (Object.ReferenceEquals(a, b))
            {
                return true;
            }
            // Casting to object keeps these null checks from calling this operator again and
            // recursing.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }
            return a._calibrationMode == b._calibrationMode
                && a._midVersion == b._midVersion
                && AreEqual(a._indices, b._indices);
        }

        public static bool operator!=(CalViewIndiceInfo a, CalViewIndiceInfo b) 
        { 
            return !(a == b);
        }

        public static bool AreEqual(Dictionary<CALTABLE_INDEX, uint> indices1, Dictionary<CALTABLE_INDEX, uint> indices2)
        {
            if (Object.ReferenceEquals(indices1, indices2))
            {
                return true;
            }
            if (((object)indices1 == null) || ((object)indices2 == null))
            {
                return false;
            }
            // With equal counts, finding every key of `indices1` in `indices2` with the same value
            // proves that both hold the same pairs, whatever their enumeration order.
            if (indices1.Keys.Count != indices2.Keys.Count)
            {
                return false;
            }
            foreach (CALTABLE_INDEX caltableIndex in indices1.Keys)
            {
                if (!indices2.ContainsKey(caltableIndex) || indices2[caltableIndex] != indices1[caltableIndex])
                {
                    return false;
                }
            }
            return true;
        }

        public bool Equals(CalViewIndiceInfo other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            CalViewIndiceInfo other = obj as CalViewIndiceInfo;
            // A non-`CalViewIndiceInfo` argument becomes null from the `as` cast and yields false.
            if (other != null && Equals(other))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            int hash = 13;
            hash = (hash * 7) + (int)_calibrationMode;
            // A null version skips this step, so null and 0 give different hashes.
            if (_midVersion != null)
            {
                hash = (hash * 7) + (int)_midVersion.Value;
            }
            int indicesHash = 0;
            foreach (CALTABLE_INDEX caltableIndex in _indices.Keys)
            {
                // The sum of products does not depend on key order. For example, mode 2, no
                // version and {1:5, 3:2} give 13*7+2=93, then indicesHash=5+6=11, so the hash is
                // 93*7+11=662.
                indicesHash += (int)caltableIndex * (int)_indices[caltableIndex];
            }
            hash = (hash * 7) + indicesHash;
            return hash;
        }
    }

    /// <summary>
    /// Leaves out `MIdVersion` in both methods, so the equality and hash stay consistent with each
    /// other.
    /// </summary>
    public class CalViewIndiceInfoComparer : IEqualityComparer<CalViewIndiceInfo>
    {
        public bool Equals(CalViewIndiceInfo a, CalViewIndiceInfo b)
        {
            if (Object.ReferenceEquals(a, b))
            {
                return true;
            }
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }
            return a.CalibrationMode == b.CalibrationMode
                && CalViewIndiceInfo.AreEqual(a.Indices, b.Indices);
        }

        public int GetHashCode(CalViewIndiceInfo calViewIndiceInfo)
        {
            int hash = 13;
            hash = (hash * 7) + (int)calViewIndiceInfo.CalibrationMode;
            int indicesHash = 0;
            foreach(CALTABLE_INDEX caltableIndex in calViewIndiceInfo.Indices.Keys)
            {
                indicesHash += (int)caltableIndex * (int)calViewIndiceInfo.Indices[caltableIndex];
            }
            hash = (hash * 7) + indicesHash;
            return hash;
        }
    }
}
