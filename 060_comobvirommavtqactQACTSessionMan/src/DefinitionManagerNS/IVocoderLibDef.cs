/*
 * Looks up the VocoderLib for a given file version and reports failure through QSM_RESULT.
 */
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS
{
    internal interface IVocoderLibDef
    {
        QSM_RESULT GetVocoderLib(IACDBVersionInfo version, out VocoderLib vocoderLib);
    }
}
