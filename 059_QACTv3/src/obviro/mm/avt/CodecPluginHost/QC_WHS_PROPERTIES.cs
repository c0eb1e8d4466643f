namespace obviro.mm.avt.CodecPluginHost
{
    /// <summary>
    /// IDs of the properties that a WHS target reports as changed, which
    /// QACTPluginHostUtility.GetChangedProperties turns into the device properties the codec
    /// plugins know. No file of the project gives these IDs values; the values were chosen for
    /// this project, apart from every property ID of ResourcesLibrary and the session manager.
    /// </summary>
    public enum QC_WHS_PROPERTIES : uint
    {
        PROP_WHS_VOC_CHANGED = 0x00013431,
        PROP_WHS_TOPOLOGY_CONFIG_CHANGED = 0x00013432,
        PROP_WHS_DEVICE_CONFIG_CHANGED = 0x00013433,
    }
}
