/*
 * Declares host operations on calibration byte payloads addressed by a table id plus an Indices
 * key, and on listing and updating module definitions; each returns a bool, with results passed
 * back through out parameters.
 */
using System.Collections.Generic;
using System.Collections;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.CodecPlugin;



namespace obviro.mm.avt.CodecPluginHost
{
    public interface ICPH_WHSTuning
    {
        /// <summary>
        /// Lists the Indices keys held for one table, which the per-entry calls below take as their
        /// key.
        /// </summary>
        bool GetAllIndices(uint tableId, out IList<Indices> indicesList);

        bool AddCalData(uint tableId, Indices ids, byte[] payload);

        bool GetCalData(uint tblId, Indices ids, out byte[] payload);

        bool SetCalData(uint tblId, Indices ids, byte[] payload);

        bool DeleteCalData(uint tblId, Indices ids);

        bool GetAllModuleDefinitionsList(out IList<IModuleDefinition> moduleDefinitionsList);

        bool SetUpdatedModuleInfo(ACTION_TYPE actionType, IModuleDefinition moduleDefinition); 
    }
}
