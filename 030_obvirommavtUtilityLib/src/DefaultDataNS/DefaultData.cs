/*
 * Holds default byte payloads for one data item: a basic payload plus payloads keyed by dependency
 * sets, where sample rate is the only criterion the code reads. A lookup tries an equal dependency
 * key first, then a key whose Matches accepts the request, and otherwise falls back to the basic
 * payload. DefaultDataDependencies defines equality and hashing by SampleRate so it can key the
 * dictionary, and it keeps its source XML so DependencyXmlStr can rebuild a DEFAULTS element.
 * DefaultDataBytes pairs a payload with its array flag and compares payloads by content.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.UtilityLib.DefaultDataNS
{
    public class DefaultData
    {
        /// <summary>
        /// Served for a null dependency or when no keyed entry applies; SetDefaultData with a null
        /// dependency replaces it.
        /// </summary>
        private DefaultDataBytes _basicDefaultData;
        /// <summary>
        /// Keys compare by SampleRate alone, so two dependencies parsed from different XML with the
        /// same rate are the same key.
        /// </summary>
        private Dictionary<DefaultDataDependencies, DefaultDataBytes> _dependencyPayloads;

        public string DependencyXmlStr
        {
            get
            {
                // Gives null rather than an empty DEFAULTS element when only the basic payload
                // exists.
                if (_dependencyPayloads.Count == 0)
                {
                    return null;
                }
                return GenerateDefaultDependencies();
            }
        }

        private string GenerateDefaultDependencies()
        {
            XElement depElem = new XElement("DEFAULTS");
            foreach(DefaultDataDependencies dep in this._dependencyPayloads.Keys)
            {
                // Each key's stored XML is parsed again and nested, so every key here must come
                // from the XElement constructor, the only one that sets XmlStr.
                depElem.Add(XElement.Parse(dep.XmlStr));
            }
            return depElem.ToString();
        }
        public DefaultData(bool isArrayDefault, byte[] basicPayload)
        {
            _basicDefaultData = new DefaultDataBytes(isArrayDefault, basicPayload);
            _dependencyPayloads = new Dictionary<DefaultDataDependencies, DefaultDataBytes>();
        }

        /// <summary>
        /// Returns the payload for the given dependencies, falling back to the basic default
        /// </summary>
        public bool GetDefaultDataBytes(DefaultDataDependencies dependency, out byte[] payload)
        {
            // A null request means no dependency applies, so the basic payload is returned
            // directly.
            if (dependency == null)
            {
                payload = _basicDefaultData.Payload;
                return true;
            }
            // The equality pass comes before Matches because Matches rejects UNKNOWN rates; a key
            // with UNKNOWN rate is reachable only when the request is also UNKNOWN, through this
            // == check.
            foreach (DefaultDataDependencies dep in _dependencyPayloads.Keys)
            {
                if (dep == dependency)
                {
                    payload = _dependencyPayloads[dep].Payload;
                    return true;
                }
            }
            // Matches accepts only when both rates are known and equal; for example, a request
            // with rate UNKNOWN matches no key here and ends at the basic payload.
            foreach (DefaultDataDependencies dep in _dependencyPayloads.Keys)
            {
                if (dep.Matches(dependency))
                {
                    payload = _dependencyPayloads[dep].Payload;
                    return true;
                }
            }
            //if we did not find defaults for specific data then return basic default data 
            payload = _basicDefaultData.Payload;
            // Every path returns true, so the result does not tell the caller whether the basic
            // payload was used.
            return true;
        }

        public bool SetDefaultData(DefaultDataDependencies dependency, bool isArrayDefault, byte[] payload)
        {
            if (dependency == null)
            {
                _basicDefaultData = new DefaultDataBytes(isArrayDefault, payload);
                return true;
            }
            //ondependencyPayloads are actually the keys for that dictionar.. this is why I am doing this lameity 
            foreach (DefaultDataDependencies dep in _dependencyPayloads.Keys)
            {
                if (dep == dependency)
                {
                    return false;
                }
            }
            _dependencyPayloads.Add(dependency, new DefaultDataBytes(isArrayDefault, payload));
            return true;
        }

        public DefaultData Clone()
        {
            DefaultData defMemberData = new DefaultData(this._basicDefaultData.IsArrayDefault, this._basicDefaultData.Payload);
            // Keys are rebuilt from their XML, while the payload arrays are shared with the source
            // rather than copied.
            foreach (KeyValuePair<DefaultDataDependencies, DefaultDataBytes> dependency in this._dependencyPayloads)
                defMemberData._dependencyPayloads.Add(dependency.Key.Clone(), dependency.Value.Clone());
            return defMemberData;
        }

        /// <summary>
        /// Follows the same lookup order as GetDefaultDataBytes, so the flag returned belongs to
        /// the payload that call would pick.
        /// </summary>
        public bool HasDefaultDataForArray(DefaultDataDependencies dependency)
        {
            if (dependency == null)
            {
                return this._basicDefaultData.IsArrayDefault;
            }
            foreach (DefaultDataDependencies dep in _dependencyPayloads.Keys)
            {
                if (dep == dependency)
                {
                    return _dependencyPayloads[dep].IsArrayDefault;
                }
            }
            foreach (DefaultDataDependencies dep in _dependencyPayloads.Keys)
            {
                if (dep.Matches(dependency))
                {
                    return _dependencyPayloads[dep].IsArrayDefault;
                }
            }
            //if we did not find defaults for specific data then return basic default data 
            return this._basicDefaultData.IsArrayDefault;
           
        }
        /// <summary>
        /// Key lookups in the other dictionary go through the SampleRate-based hash and Equals, so
        /// keys only need the same rate, not the same XML.
        /// </summary>
        internal bool CompareTo(DefaultData other)
        {
            if (!(this._basicDefaultData.CompareTo(other._basicDefaultData)))
            {
                return false;
            }
            if (this._dependencyPayloads.Keys.Count != other._dependencyPayloads.Keys.Count)
            {
                return false;
            }
            foreach (DefaultDataDependencies dep in this._dependencyPayloads.Keys)
            {
                if (other._dependencyPayloads.ContainsKey(dep))
                {
                    if (!(this._dependencyPayloads[dep].CompareTo(other._dependencyPayloads[dep])))
                    {
                        return false;
                    }
                }
                else
                {
                    //found a dependency in this one not in the other 
                    return false;
                }
            }
            return true;
        }
        public override bool Equals(object obj)
        {
            DefaultData obj2 = obj as DefaultData;
            if (obj2 == null)
            {
                return false;
            }
            return this.CompareTo(obj2);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// Immutable pair of a payload and the flag saying whether it is an array default.
    /// </summary>
    internal class DefaultDataBytes
    {
        private bool _isArrayDefault;
        private byte[] _payload;

        internal bool IsArrayDefault
        {
            get { return _isArrayDefault; }
        }

        internal byte[] Payload
        {
            get { return _payload; }
        }

        internal DefaultDataBytes(bool isArrDefault, byte[] payload)
        {
            _isArrayDefault = isArrDefault;
            _payload = payload;
        }

        internal DefaultDataBytes Clone()
        {
            // its ok to pass reference because we never change the payload 
            return new DefaultDataBytes(this._isArrayDefault, this._payload);
        }

        internal bool CompareTo(DefaultDataBytes other)
        {
            if (_isArrayDefault != other._isArrayDefault)
            {
                return false;
            }
            // Payloads compare element by element, so separate arrays with the same bytes are
            // equal.
            return this._payload.SequenceEqual<byte>(other._payload);
        }
        public override bool Equals(object obj)
        {
            DefaultDataBytes obj2 = obj as DefaultDataBytes;
            if (obj2 == null)
            {
                return false;
            }
            return this.CompareTo(obj2);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// Value-type carrier for building a dependency directly, without an XML element.
    /// </summary>
    public struct DependenciesList
    {
        public SAMPLERATE SampleRate
        {
            get;
            set;
        }
    }

    public class DefaultDataDependencies
    {
        private static ILogger _logger = Logger.Instance;
        private static String _TAG = "DefaultDataDependencies";
        private string _xmlStr;
        public string XmlStr
        {
            get { return this._xmlStr; }
        }
        public SAMPLERATE SampleRate
        {
            get;
            set;
        }

        public DefaultDataDependencies(DependenciesList depList)
        {
            this.SampleRate = depList.SampleRate;
        }

        /// <summary>
        /// Attribute names are matched case-insensitively and only samplerate is read; other
        /// attributes are ignored but stay in XmlStr.
        /// </summary>
        public DefaultDataDependencies(XElement xmlElement)
        {
            _xmlStr = xmlElement.ToString();
            foreach (XAttribute att in xmlElement.Attributes())
            {
                switch (att.Name.LocalName.ToLower())
                {
                    case "samplerate":
                        {
                            // This call sits outside the try, so a value that is neither decimal
                            // nor 0x-prefixed hex, or that overflows UInt32, throws from the
                            // converter instead of being logged.
                            UInt32 index = ConverterUtils.ConvertIDStrToUInt32(att.Value);
                            try
                            {
                                this.SampleRate = (SAMPLERATE)Enum.ToObject(typeof(SAMPLERATE), index);
                            }
                            catch
                            {
                                _logger.Log(LogMsgTypes.Error, _TAG, "Unknown SampleRate: " + att.Value);                           
                            }
                        }
                        break;
                }
            }
        }
        public DefaultDataDependencies Clone()
        {
            // SampleRate is copied after parsing so that a rate set through the property after
            // construction carries over to the copy.
            DefaultDataDependencies deepcopyDep = new DefaultDataDependencies(XElement.Parse(this._xmlStr));
            deepcopyDep.SampleRate = this.SampleRate;
            return deepcopyDep;
        }

        public override bool Equals(object y)
        {
            DefaultDataDependencies dep2 = y as DefaultDataDependencies;
            if (dep2 == null)
            {
                return false;
            }
            if (this.SampleRate != dep2.SampleRate)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true only when both rates are known and equal: 48 kHz against 48 kHz matches,
        /// while 48 kHz against UNKNOWN, or UNKNOWN against UNKNOWN, does not.
        /// </summary>
        public bool Matches(DefaultDataDependencies other)
        {
            int matchingCriteria = 0;
            if (other.SampleRate != SAMPLERATE.UNKNOWN && this.SampleRate != SAMPLERATE.UNKNOWN)
            {
                if (other.SampleRate != this.SampleRate)
                {
                    return false;
                }
                matchingCriteria++;
            }
            if (matchingCriteria > 0)
            {
                return true;
            }
            return false;
        }


        public override int GetHashCode()
        {
            // The hash is the enum's integer value, which agrees with Equals because both use only
            // SampleRate.
            return (int)SampleRate;
        }
        /// <summary>
        /// Nulls are settled by reference before Equals is called, so null == null is true and
        /// Equals never runs on a null instance.
        /// </summary>
        public static bool operator ==(DefaultDataDependencies x, DefaultDataDependencies y)
        {
            if (object.ReferenceEquals(x, null))
            {
                return object.ReferenceEquals(y, null);
            }
            if (object.ReferenceEquals(y, null))
            {
                return object.ReferenceEquals(x, null);
            }
            return x.Equals(y);
        }

        public static bool operator !=(DefaultDataDependencies x, DefaultDataDependencies y)
        {
            // Mirrors == so that != is always its exact negation, including for null operands.
            if (object.ReferenceEquals(x, null))
            {
                return !object.ReferenceEquals(y, null);
            }
            if (object.ReferenceEquals(y, null))
            {
                return !object.ReferenceEquals(x, null);
            }
            return (x.Equals(y) == false);
        }

    }
}
