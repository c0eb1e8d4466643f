/*
 * Pairs a direction with a vocoder module type and prints them as the direction name, an
 * underscore, then the type name.
 */
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

namespace ResourcesLibrary
{
    public struct VOCODER_MODULE_TYPE_DIRECTION
    {
        public DIRECTION Direction;
        public VOCODER_MODULE_TYPE VocoderModuleType;

        public override string ToString()
        {
            return Direction.ToString()+ "_" + VocoderModuleType.ToString();
        }
    }
}
