using System.Xml;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.OpenDSPDataProcessor
{
    /// <summary>
    /// Gives access to the open DSP xml definitions
    /// </summary>
    public interface IOpenDSPXmlDefinitions
    {
        /// <summary>
        /// Interface definitions as XML.
        /// </summary>
        XmlNode InterfaceDefXml { get; }
        XmlNode XmlABViewList { get; }
        XmlNode XmlBlockList { get; }
        XmlNode XmlTopologyList { get; }
        XmlNode XMLAreaList { get; }
        /// <summary>
        /// Feature flags read from the definitions.
        /// </summary>
        bool IsPerVocoderCalibrationSupported { get; }
        bool IsOpenDSPLsmSupported { get; }
        bool IsVoiceCustomTopologySupported { get; }
        bool IsEditable { get; }
        /// <summary>
        /// Version numbers of the parameter designer and the workspace file.
        /// </summary>
        int ParamDesignerVers { get; }
        int WorkspaceFileVers { get; }
    }

    /// <summary>
    /// Describes which open DSP item was modified
    /// </summary>
    public enum ModifiedOpenDSPItem
    {
        /// <summary>
        /// Used to tell which part of the open DSP data changed; ALL means every part.
        /// </summary>
        AREA,
        TOPOLOGY,
        MODULE,
        PARAMETER,
        ALL
    }
}
