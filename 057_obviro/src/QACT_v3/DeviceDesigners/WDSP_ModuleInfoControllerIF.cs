using System.Diagnostics.Contracts;


namespace QACT_v3.DeviceDesigners
{
    // Any interface definition must have been placed in the Interface layer only...

    public delegate void RaiseDontShowWarningMessageDelegate(bool value);
}
