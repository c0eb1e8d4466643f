using System;
using obviro.mm.avt.QACT.ConnectionManager;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    /// <summary>
    /// Everything the MSM connection plugin offers through one reference: the base connection
    /// calls, online calibration, media control services and log packet monitoring.
    /// </summary>
    public interface IMSM_ConnectionPlugin : IBaseConnectionPlugin, IMSM_ConnectionPluginOnlineRTC, IMSM_MediaControlServices, IMSM_RealtimeMonitor, IDisposable
    {
    }
}
