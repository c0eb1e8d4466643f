/*
 * Defines three holder classes on a shared base, PropertyData, which has no members of its own.
 * Each holder takes one dictionary keyed by uint in its constructor and exposes it through a
 * settable Data property. The nesting depth differs between the three classes.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using obviro.mm.avt.UtilityLib;


namespace obviro.mm.avt.CodecPlugin
{
    public class PropertyData
    {
        public PropertyData()
        {
        }
    }

    public class UseCaseSgtInfo : PropertyData
    {
        /// <summary>
        /// Each outer uint key maps to an inner dictionary keyed by uint. Each inner key maps to an
        /// ordered list of uint pairs, and that list can hold the same pair more than once.
        /// </summary>
        public Dictionary<uint, Dictionary<uint, List<KeyValuePair<uint, uint>>>> Data
        {
            get;
            set;
        }

        /// <summary>
        /// The dictionary reference is stored as given, not copied, so later changes by the caller
        /// show through Data. A null argument is accepted.
        /// </summary>
        public UseCaseSgtInfo(Dictionary<uint, Dictionary<uint, List<KeyValuePair<uint, uint>>>> data)
        {
            this.Data = data;
        }
    }

    public class DeviceSgtCombinationsInfo : PropertyData
    {
        public Dictionary<uint, List<KeyValuePair<uint, uint>>> Data
        {
            get;
            set;
        }

        public DeviceSgtCombinationsInfo(Dictionary<uint, List<KeyValuePair<uint, uint>>> data)
        {
            this.Data = data;
        }
    }

    public class ModuleInstanceCombinationsInfo : PropertyData
    {
        /// <summary>
        /// Each key maps to a plain list of uint values.
        /// </summary>
        public Dictionary<uint, List<uint>> Data
        {
            get;
            set;
        }

        public ModuleInstanceCombinationsInfo(Dictionary<uint, List<uint>> data)
        {
            this.Data = data;
        }
    }
}
