/*
 * Shared string keys and small integer indices for the session manager, plus CALIBDATATYPE, which
 * separates DEFAULT (0) from CURRENT (1) calibration data. None of these values is read in the
 * code shown here, so before changing one, search every caller for matches on the exact text.
 */
using System;

namespace com.obviro.mm.avt.qact.OBPMSessionManager
{
    public enum CALIBDATATYPE
    {
        DEFAULT = 0,
        CURRENT = 1
    }
    public static class KymeraConstants
    {
        public const string CURMODE = "CUR_MODE";
        public const string OMNIFLAG = "OMNI_FLAG";
        public const string MUTEFLAG = "MUTE_FLAG";
        public const string CTRLID = "CONTROL_ID";
        public const string CTRLCHECK = "_CTRL";
        public const string CONTROLCHECK = "_CONTROL";
        public const string ModuleInfo = "MODULE INFORMATION";
        public const string Version = "Version";
        public const string SampleRate = "SampleRate";

        public const string OverrideCtrl = "OVR_CTRL";
        public const string Parameters = "Parameters";
        public const string Statistics = "Statistics";
        /// <summary>
        /// VERSION_INDEX and PARAMETER_INDEX are both 1. Code that picks between them must know
        /// from context which one it means, because their values alone cannot tell them apart.
        /// </summary>
        public const int VERSION_INDEX = 1;
        public const int PARAMETER_INDEX = 1;
        public const int STATISTICS_INDEX = 2;
        public const string DISABLE_OVERRIDE = "Disable Override";
        public const string BITNAME_ATTRIBUTE = "bitName";
        public const string BITMASK_ATTRIBUTE = "bitMask";
        /// <summary>
        /// The three bit names share the "CONTROL." prefix and differ only in the suffix.
        /// </summary>
        public const string BITNAME_CTRL_MODE_OVR = "CONTROL.MODE_OVERRIDE";
        public const string BITNAME_CTRL_MUTE_OVR = "CONTROL.MUTE_OVERRIDE";
        public const string BITNAME_CTRL_OMNI_OVR = "CONTROL.OMNI_OVERRIDE";
        public const string OVERRIDE_MODE_STR = "Mode";
        public const string OVERRIDE_MUTE_STR = "Mute";
        public const string OVERRIDE_OMNI_STR = "Omni";
        public const string OVERRIDE_STR = "Override";
    }
}
