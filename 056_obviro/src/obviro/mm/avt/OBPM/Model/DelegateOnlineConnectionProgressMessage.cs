using System;

namespace obviro.mm.avt.OBPM.Model
{
    // Delegate for Online Connection Progress.
    public delegate void DelegateOnlineConnectionProgressMessage(String strStatusMessage);
}
