/*
 * Describes one direction's pins: the pin ID size, the maximum pin count and an optional map from
 * pin ID to pin name. The map is copied on construction and in SetPinNames, so later changes to
 * the caller's dictionary do not reach this object, and Clone builds an independent Pin the same
 * way. AreEqual compares two IPin values field by field and returns the first DIFF_CODE that
 * differs.
 */
using System.Collections.Generic;
using System.Linq;

namespace obviro.mm.avt.UtilityLib.ModuleDefinitionNS
{
    public class Pin : IPin
    {
        public uint PinIdSize { get; private set; }

        public uint MaxPins { get; private set; }

        public IDictionary<ushort, string> Pins { get; private set; }

        /// <summary>
        /// A null map leaves Pins null rather than empty.
        /// </summary>
        public Pin(uint PinIdSize, uint MaxPins, Dictionary<ushort, string> Pins)
        {
            this.MaxPins = MaxPins;
            this.PinIdSize = PinIdSize;

            if (null != Pins)
            {
                this.Pins = Pins.ToDictionary(item => item.Key, item => item.Value);
            }
        }

        public void SetPinIdSize(uint pinIdSize)
        {
            PinIdSize = pinIdSize;
        }

        public void SetMaxPins(uint maxPins)
        {
            MaxPins = maxPins;
        }

        public void SetPinNames(IDictionary<ushort, string> pinIdToNameMap)
        {
            if (null != pinIdToNameMap)
            {
                Pins = pinIdToNameMap.ToDictionary(item => item.Key, item => item.Value);
            }
            else
            {
                Pins = null;
            }
        }

        public IPin Clone()
        {
            if (null != Pins)
            {
                return new Pin(PinIdSize, MaxPins, new Dictionary<ushort, string>(Pins));
            }
            else
            {
                return new Pin(PinIdSize, MaxPins, null);
            }
        }

        /// <summary>
        /// Checks run in a fixed order: null-ness, then PinIdSize, then MaxPins, then keys and
        /// names. Two pins that differ in both size and names therefore report only
        /// MODULE_INFO_PINSIZE.
        /// </summary>
        public static DIFF_CODE AreEqual(IPin first, IPin second)
        {
            if (first == null && second == null)
            {
                return DIFF_CODE.SAME;
            }
            else if ((null == first && null != second) || (null != first && null == second))
            {
                return DIFF_CODE.MODULE_INFO_PINS;
            }

            if (first.PinIdSize != second.PinIdSize)
            {
                return DIFF_CODE.MODULE_INFO_PINSIZE;
            }

            if (first.MaxPins != second.MaxPins)
            {
                return DIFF_CODE.MODULE_INFO_MAXPINS;
            }

            // Pin maps are compared only when both are non-null. A key of the first map missing
            // from the second yields MODULE_INFO_PINID, and a shared key with a different name
            // yields MODULE_INFO_PINNAME.
            if (first.Pins != null && second.Pins != null)
            {
                foreach (ushort FirstPinId in first.Pins.Keys)
                {
                    if (!second.Pins.ContainsKey(FirstPinId))
                    {
                        return DIFF_CODE.MODULE_INFO_PINID;
                    }
                    if (first.Pins[FirstPinId] != second.Pins[FirstPinId])
                    {
                        return DIFF_CODE.MODULE_INFO_PINNAME;
                    }
                }
            }

            // The reverse pass catches IDs present only in the second map. For example, first
            // {1:"in"} against second {1:"in", 2:"aux"} passes the first loop and fails here on ID
            // 2.
            if (second.Pins != null && first.Pins != null)
            {
                foreach (ushort SecondPinId in second.Pins.Keys)
                {
                    if (!first.Pins.ContainsKey(SecondPinId))
                    {
                        return DIFF_CODE.MODULE_INFO_PINID;
                    }

                    if (first.Pins[SecondPinId] != second.Pins[SecondPinId])
                    {
                        return DIFF_CODE.MODULE_INFO_PINNAME;
                    }
                }
            }

            return DIFF_CODE.SAME;
        }
    }
}
