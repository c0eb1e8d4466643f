namespace obviro.mm.avt.OBPM.Controller
{
    // Delegate for triggering Capability View for the selected Capability.
    public delegate void DelegateOnlineContrShowCapabilityView(string operatorID);
}
