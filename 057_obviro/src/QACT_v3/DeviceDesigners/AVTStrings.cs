using obviro.mm.avt.UtilityLib;

namespace QACT_v3.DeviceDesigners
{
    /// <summary>
    /// Element, attribute and item names of the device property XML that the group device and TDM
    /// slot handling of the device designer reads and writes. The names that the utility library
    /// already defines are taken from its Tokens; the CONFIG_ITEM names are those that the TDM
    /// configuration of the device designer uses.
    /// </summary>
    internal static class AVTStrings
    {
        // Attributes
        public const string NAME = Tokens.XML_NAME_ATTRIBUTE;
        public const string VALUE = Tokens.XML_VALUE_ATTRIBUTE;
        public const string Edited = Tokens.XML_DEVPRPTY_EDITED_ATTRIBUTE;
        public const string GroupDevConfigRemoved = Tokens.XML_GRPDEVCONFIG_EDITED_REMOVED_ATTRIBUTE;
        public const string TDMSlotConfigRemoved = Tokens.XML_TDMSLTCONFIG_EDITED_REMOVED_ATTRIBUTE;

        // Elements
        public const string CONFIG_ITEM = Tokens.XML_CONFIG_ITEM_NODE_NAME;
        public const string GROUP_DEVICES = Tokens.XML_GROUPDEVICES_NODE_NAME;
        public const string GROUP_TDM_DEVICE_CONFIG = Tokens.XML_GROUP_TDM_DEVICE_CONFIG_NODE_NAME;
        public const string TDM_SLOT_CONFIG = Tokens.XML_TDM_SLOT_CONFIG_NODE_NAME;
        public const string TDM_SLOT_CONFIG_V2 = Tokens.XML_TDM_SLOT_CONFIG_V2_NODE_NAME;

        // DEV_INFO names
        public const string NoOfEntries = Tokens.STR_NO_OF_ENTRIES;
        public const string GroupTDMDeviceConfig = Tokens.STR_GROUP_TDM_DEV_CONFIG;
        public const string TDMSlotConfig = Tokens.STR_TDM_SLOT_CONFIG;

        // CONFIG_ITEM names of the TDM slot configuration
        public const string MINOR_VERSION = "minor_version";
        public const string SLOT_MAPPING = "slot_mapping";
        public const string SLOT_BIT_WIDTH = "slot_bit_width";
        public const string SLOT_NUM_CHANNEL = "slot_num_channel";
        public const string SLOT_CHANNEL_ALLOCATION = "slot_channel_allocation";
        public const string DATA_ALIGN_TYPE = "data_align_type";
        public const string OFFSET_0 = "offset_0";
        public const string OFFSET_1 = "offset_1";
        public const string OFFSET_2 = "offset_2";
        public const string OFFSET_3 = "offset_3";
        public const string OFFSET_4 = "offset_4";
        public const string OFFSET_5 = "offset_5";
        public const string OFFSET_6 = "offset_6";
        public const string OFFSET_7 = "offset_7";
        public const string OFFSET_8 = "offset_8";
        public const string OFFSET_9 = "offset_9";
        public const string OFFSET_10 = "offset_10";
        public const string OFFSET_11 = "offset_11";
        public const string OFFSET_12 = "offset_12";
        public const string OFFSET_13 = "offset_13";
        public const string OFFSET_14 = "offset_14";
        public const string OFFSET_15 = "offset_15";
        public const string OFFSET_16 = "offset_16";
        public const string OFFSET_17 = "offset_17";
        public const string OFFSET_18 = "offset_18";
        public const string OFFSET_19 = "offset_19";
        public const string OFFSET_20 = "offset_20";
        public const string OFFSET_21 = "offset_21";
        public const string OFFSET_22 = "offset_22";
        public const string OFFSET_23 = "offset_23";
        public const string OFFSET_24 = "offset_24";
        public const string OFFSET_25 = "offset_25";
        public const string OFFSET_26 = "offset_26";
        public const string OFFSET_27 = "offset_27";
        public const string OFFSET_28 = "offset_28";
        public const string OFFSET_29 = "offset_29";
        public const string OFFSET_30 = "offset_30";
        public const string OFFSET_31 = "offset_31";
    }
}
