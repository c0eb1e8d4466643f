namespace obviro.mm.avt.GenericControls.Utility.XmlParser
{
    /// <summary>
    /// Kind of value a CONFIG_ELEMENT holds, as Utils.GetDataType maps it from the XML type name.
    /// BOOLEAN stands for every unsigned 8-bit type ("uint8", "byte", "boolean").
    /// </summary>
    public enum DataValueType
    {
        UNKNOWN,
        BOOLEAN,
        UINT16,
        UINT32,
        INT8,
        INT16,
        INT32,
        INT64,
        FLOAT,
        ENUM,
        BYTEARRAY,
        RAWDATA
    }
}
