namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    /// <summary>
    /// Workspace file versions from which a definition source is read differently.
    /// </summary>
    internal enum SESS_FILE_VERS_TYPE : ushort
    {
        /// <summary>
        /// From version 8 on, each processor type (OpenDSP and the others) has its own definitions.
        /// </summary>
        WS_FILE_VERS_V8_OPENDSP_UX = 8
    }
}
