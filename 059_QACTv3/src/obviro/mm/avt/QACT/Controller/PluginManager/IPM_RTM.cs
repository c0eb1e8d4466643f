using System;


namespace obviro.mm.avt.QACT.Controller.PluginManager
{
       /// <summary>
    /// Provides API to provide the service from feature side to host for Real Time Monitoring.
    /// </summary>
    public interface IPM_RTM
    {
        /// <summary>
        /// Sends Subscribed Data to Feature
        /// </summary>
        /// <param name="Logcode">Log Code</param>
        /// <param name="RTMData">Log Data</param>
        /// <returns>If data updated return true else false.</returns>
        bool UpdateRTMData(short Logcode, Byte[] RTMData);
    }
}
