namespace obviro.mm.avt.MC_FIR_FeaturePlugin.DefaultData
{
    /// <summary>
    /// IDs of the topology-based multichannel FIR module whose defaults DefaultDataHandle builds.
    /// That module's definitions do not ship with this plugin (its ModuleDefinitions hold only
    /// MID_AUDIO_MULTICHAN_FIR with the enable, max tap length and filter config params, whose
    /// defaults the session manager builds itself), so no module ID here matches and
    /// DefaultDataHandle hands out no function.
    /// </summary>
    internal static class ParamDefns
    {
        public const uint _MODULE_ID = 0;
        public const uint _MCFIR_PARAM_INP_TOPOLOGY_INFO_ID = 0;
        public const uint _MCFIR_PARAM_CHANNEL_SELECTION_ID = 0;
        public const uint _MCFIR_PARAM_CHANNEL_COEFFICIENTS_DATA_ID = 0;
    }
}
