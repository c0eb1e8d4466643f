/*
 * Two plain data holders with no behavior. DeviceSnapshot carries a device's ID, feature flags, a
 * channel count that defaults to 2 and its sample rates as strings. TDMConfiguration carries TDM
 * settings as lookup tables plus the current bitwidth, channel count and alignment type. Every
 * collection starts empty, so callers can add entries without creating the collection first.
 */
using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace QACT_v3.DeviceDesigners
{
    internal class DeviceSnapshot
    {
        public uint     devID;
        public int      channels = 2;
        public bool     isaanc;
        public bool     isanc;
        public bool     isInvFirTest;
		public bool		isspkrprot;
        public bool     islisten;
        public bool     isHPlisten;
        /// <summary>
        /// Rates are kept as text, so any numeric use needs parsing.
        /// </summary>
        public List<string> samplerates = new List<string>();

    }
    public class TDMConfiguration
    {
        // TDM Configuration updates in Device designer
        public string GroupdevID = "";
        public Dictionary<string, string> GroupIDsList = new Dictionary<string, string>();
        public Dictionary<string, uint> slotmappingsList = new Dictionary<string, uint>();
        public Dictionary<string, string> bitwidthList = new Dictionary<string, string>();
        public Dictionary<string, string> noOFchannelsList = new Dictionary<string, string>(); 
        /// <summary>
        /// Keyed by int, unlike the other lookup tables here, which are keyed by string.
        /// </summary>
        public Dictionary<int, string> DataAlignIDList = new Dictionary<int, string>(); 
        public List<string> offsetvalues = new List<string>();
        public string SlotMappingValue   {get; set;}     
        public Dictionary<string, uint> offsetList = new Dictionary<string, uint>();
        public bool     istdm;
        public string bitwidth = "";
        public string numberofChannels = "";
        public int      dataalignType;

    }
}
