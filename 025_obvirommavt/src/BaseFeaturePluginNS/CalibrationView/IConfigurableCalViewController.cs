/*
 * Extends ICalViewController with a refresh taking a payload map and with calls that pass an
 * IModuleDefinition, either alone or together with the payloads.
 */
using System.Collections.Generic;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.FeaturePlugin;

namespace obviro.mm.avt.BaseFeaturePluginNS.CalibrationView
{
    public interface IConfigurableCalViewController:ICalViewController
    {
        FPResult RefreshPayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap);

        FPResult UpdatePayloadToView(IModuleDefinition moduleDefinition, Dictionary<uint, byte[]> interfaceIdToPayloadMap);

        FPResult UpdateModuleDefinitionToView(IModuleDefinition moduleDefinition);
    }
}
