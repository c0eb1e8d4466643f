using System;
using System.Collections.Generic;
using System.Xml;
using System.Collections.ObjectModel;

using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;

namespace obviro.mm.avt.UtilityLib.TopologyDefinitionNS
{
    /// <summary>
    /// Itopology is equivalent to module on the BE and tell use all required by a topology definition
    ///  
    /// </summary>
    public interface ITopologyDefinition
    {
        /// <summary>
        /// Nullable, so a topology with no version can be told apart from version zero.
        /// </summary>
        uint? Version { get; set; }
        uint TopologyID { get; set; }
        string TopologyName { get; set; }
        bool IsDeprecated { get; set; }
        /// <summary>
        /// No setter, so the direction can't be assigned through this contract.
        /// </summary>
        TOPOLOGY_DIRECTION TopologyDirection { get; }
        bool IsCustomTopology { get; set; }
        /// <summary>
        /// Seunence of how the topology is Arranged
        /// </summary>
        ReadOnlyCollection<ModuleSequenceInfo> ModuleSequenceList { get; }
        /// <summary>
        /// Complete list of all modules and config element definitions involved. NO data view params, --> They are excluded.
        /// </summary>
        ReadOnlyCollection<IModuleDescription> ModuleList { get; }
        #region METHODS
        /// <summary>
        /// Callers edit the returned copy through the block-editing methods below.
        /// </summary>
        ITopologyDefinition Clone();
        string GenerateXml();
        /// <summary>
        /// Run before output when instance ids may be missing, since ADSP needs a non-zero id.
        /// </summary>
        void AddDefaultInstanceIds();

        void RemoveDataViewAttributes();
        /// <summary>
        /// The list passed in gives the new module order for ModuleSequenceList.
        /// </summary>
        void UpdateBlockListSequence(IList<ModuleSequenceInfo> blockSequnceList);
        
        /// <summary>
        /// Block editor issue fixed by this  method
        /// </summary>
        /// <param name="AddModDef"></param>
        /// <param name="instanceId"> use null if unknown, remember non-0 is required in case of ADSP</param>
        void AddABlock(IModuleDescription AddModDef, ushort? instanceId);
        /// <summary>
        /// One overload takes the new module as raw XML, the other as a parsed definition.
        /// </summary>
        void ReplaceABlock(uint oldMID, XmlNode newModXmlDef);
        void ReplaceABlock(bool isInstanceSupported, uint toDelMid, IModuleDefinition toAddMid);
        /// <summary>
        /// Changes the topology id together with the module, marking the result custom or not.
        /// </summary>
        void ReplaceModuleAndTopologyID(uint newTopId, bool isCustomTopology, IModuleDefinition newModuleDef, uint existingModId);
        void RemoveABlock(DSP_TYPE type, uint mID);
        void ReplaceModuleInstance(uint mid, uint oldInstanceId, uint newInstanceId);
        /// <summary>
        /// The out dictionary gives each differing module its kind of difference.
        /// </summary>
        DIFF_CODE CompareTo(ITopologyDefinition otherTopology, out Dictionary<IModuleDescription, DIFF_TYPE> diffModuleParam);
        DIFF_CODE CompareModuleType(ITopologyDefinition otherTopology, out Dictionary<IModuleDescription, DIFF_TYPE> diffModuleParam);
        /// <summary>
        /// Declared here as a plain method, not through IDisposable.
        /// </summary>
        void Dispose();
        #endregion
    }
}
