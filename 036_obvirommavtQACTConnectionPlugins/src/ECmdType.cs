namespace obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin
{
    /// <summary>
    /// How the transporter carries a command to the chip: as an operator message, as a Kymera
    /// signal (whose reply may come in several packets), as a memory access or as a chip query.
    /// </summary>
    public enum ECmdType
    {
        CMD_MSG_OPERATOR = 0,
        CMD_MSG_KYMERA,
        CMD_MSG_KYMERA_PACKETIZED,
        CMD_MEMORY,
        CMD_CHIPINFO
    }

    /// <summary>
    /// Which chip information a CMD_CHIPINFO command asks for. CMD_NONE is the default of every
    /// other command.
    /// </summary>
    public enum ECmdChipInfoType
    {
        CMD_NONE = 0,
        CMD_CHIPNAME,
        CMD_VERSION,
        CMD_FIRMWAREVER
    }
}
