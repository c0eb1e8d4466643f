namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS
{
    /// <summary>
    /// Names of the nodes and attributes of the definition XML that the definition readers look
    /// up by constant; the same names appear as literals elsewhere in the readers.
    /// </summary>
    internal static class XMLDefinitionSpecifications
    {
        public const string DataView_NODE = "DATA_VIEW";
        public const string RealTimeView_NODE = "RT_VIEW";
        public const string INTERFACE_NODE = "INTERFACE";
        public const string INTERFACE_ID_ATTRIB = "I_id";
        public const string NEWLYADDED_ATTRIB = "NewAdded";
    }
}
