/*
 * Defines what a codec plugin offers its host. It has read-only handles to its realtime tuning,
 * path designer, CDSP topology, WDSP, WHS tuning and WHS calibration interfaces, plus identity
 * properties and XmlNode definition getters. InitializePlugin receives the ICodecPluginHost, and
 * IsSupportedPlugin takes a codec name together with a realtime-tuning host handle.
 */
using System.Windows.Controls;
using System.Xml;
using obviro.mm.avt.CodecPluginHost;

namespace obviro.mm.avt.CodecPlugin
{
    /// <summary>
    /// CB_CDSP is 0, so it is the value of an unset CodecBlocks.
    /// </summary>
    public enum CodecBlocks
    {
        CB_CDSP = 0,
        CB_ANC,
        CB_LSM
    }

    public interface ICodecPlugin
    {
        IRealtimeTuning RegisterTuningHandle
        {
            get;
        }

        ICodecPathDesigner CodecPathDesignerHandle
        {
            get;
        }

        ICDSPTopologyData CDSPTopologyDataHandle
        {
            get;
        }

        ICDSPTopologyDesigner CDSPTopologyDesignerHandle
        {
            get;
        }

        IWDSPTuning WDSPTuningHandle
        {
            get;
        }

        IWHSTuning WHSTuningHandle
        {
            get;
        }

        IWHSCalibrationData WHSCalibrationDataHandle
        {
            get;
        }

        void InitializePlugin(ICodecPluginHost iCPHost);
        VersionInfo CodecVersion { get; }
        string CodecName { get; }
        bool IsQCInternalMode { get; }        

        bool IsSupportedPlugin(string strCodecName, ICPH_RealtimeTuning h_realTimeTuning);
        void UpdateCustomTopologyDefinitions(string customTopologyXmlDefinitions);

        XmlNode GetStaticDefinitions();
        XmlNode GetCodecTableDefinitions();
        XmlNode GetCodecSupportedFeatures();
    }
}
