/*
 * Kymera command that requests chip information of the type passed to its constructor.
 */
namespace obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin
{
    public class CMDGetChipInfo : BaseKymeraCommand
    {
        public CMDGetChipInfo(ECmdChipInfoType cmd) : base()
        {
            CommandMsgType = ECmdType.CMD_CHIPINFO;
            eCmdChipType = cmd;
        }

       
    }
}
