/*
 * Carries a module's framework ID, a metadata word, a spare Reserved word and its pin layout.
 * Clone produces a copy whose pin info is cloned through IPinInfo.Clone when present.
 */
namespace obviro.mm.avt.UtilityLib.ModuleDefinitionNS
{
    public class DSPModuleInfo : IModuleInfo
    {
        public uint PidFwk { get; private set; }

        public ushort MetaData { get; private set; }

        public ushort Reserved { get; set; }

        public IPinInfo PinInfo { get; set; }

        public DSPModuleInfo(uint pid_fwk, ushort metaData, IPinInfo pinInfo)
        {
            PidFwk = pid_fwk;
            MetaData = metaData;

            PinInfo = pinInfo;
        }

        public void SetMetaData(ushort metaData)
        {
            MetaData = metaData;
        }

        public void SetPidFwk(uint pIdFwk)
        {
            PidFwk = pIdFwk;
        }

        /// <summary>
        /// A null PinInfo stays null in the clone, and Reserved is not passed on, so it is 0 in the
        /// new object.
        /// </summary>
        public IModuleInfo Clone()
        {
            IPinInfo clonedPins = null;

            if (null != PinInfo)
            {
                clonedPins = PinInfo.Clone();
            }

            return new DSPModuleInfo(PidFwk, MetaData, clonedPins);
        }
    }
}
