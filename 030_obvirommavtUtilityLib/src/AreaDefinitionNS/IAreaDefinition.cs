/*
 * A typed, named container of topology definitions that can be cloned and rendered to several
 * XmlNode forms; topologies are appended from XML or objects, removed or cleared, and a module
 * name is updated by DSP type and module id.
 */
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.UtilityLib.Enums;

namespace obviro.mm.avt.UtilityLib.AreaDefinitionNS
{
    using System.Collections.Generic;
    using System.Xml;
    using TopologyDefinitionNS;
    using Enums;

    public interface IAreaDefinition
    {
        AREA AreaType { get; }
        string AreaName { get; }
        List<ITopologyDefinition> TopologyDefList { get; }

        IAreaDefinition Clone();

        /// <summary>
        /// Dispose is an ordinary member, because the interface does not extend IDisposable, so a
        /// using statement on an IAreaDefinition variable does not compile.
        /// </summary>
        void Dispose();
        XmlNode GenerateDefintion();
        XmlNode GetAllTopologiesDefinitions();
        void AppendTopologies(XmlNode xmlAreaDefNode);

        XmlNode GenerateOpenDSPInformation();

        XmlNode GenerateADSPInformation();

        void ClearAllTopologies();

        void AppendTopology(XmlNode topologyXmlNode);

        void AppendTopology(ITopologyDefinition topDef);

        void RemoveTopologies(ITopologyDefinition topDef);

        bool UpdateModuleName(DSP_TYPE dspType, uint mID, string moduleName);
    }
}
