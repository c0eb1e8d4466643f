/*
 * Immutable name and numeric id pair that also keeps the id's string form, converted once at
 * construction so IdStr always matches Id.
 */
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.ObteRa.Designers.DeviceDesigners.WHSDeviceDesignerNS.ViewModel
{
    class NameIdViewModel
    {
        private string _name;
        private string _idStr;
        private uint _id;

        public string Name
        {
            get { return _name; }
        }

        public string IdStr
        {
            get { return _idStr; }
        }

        public uint Id
        {
            get { return _id; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public NameIdViewModel(string name, uint id)
        {
            _id = id;
            // Derived from the id rather than passed in; the text format is whatever
            // ConverterUtils produces.
            _idStr = ConverterUtils.ConvertIDUInt32ToStr(_id);
            _name = name;
        }

    }
}
