using obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
namespace obviro.mm.avt.QACT.Controller
{
    /// <summary>
    /// Recording and playback on the connected target.
    /// </summary>
    public interface IMediaControlService
    {
        /// <summary>
        /// Start Recording from source
        /// </summary>
        /// <param name="txdeviceID">Adie codec Tx portname Id 16 or Digital Mic PortName Id 32772</param>
        /// <param name="write">Write to PC or Store in EFS partition (true or false)</param>
        /// <param name="bitwidth">bit width should be 16 or 24</param>
        /// <param name="duration">in milli seconds</param>
        /// <param name="channel">number of channels</param>
        /// <param name="samplerate">audio sample rate</param>
        /// <param name="filepath">file path to store if</param>
        /// <returns>Result if the strating repeater is success of failure</returns>
        QACTRESULT StartRecording(uint txdeviceID,uint write, uint bitwidth, int duration, uint channel, uint samplerate, string filepath);

        /// <summary>
        /// Stop the current ongoing recording.
        /// </summary>
        QACTRESULT StopCurrentRecording(); 

        /// <summary>
        /// if user dont want to read from ADIE codec Port or DigitalMIC port
        /// Using below function user can connect any device Port and start playback.
        /// </summary>
        /// <param name="rxdeviceID"> Rx Port ID</param>
        /// <param name="PlaybackMode">0-use in built Audio file for play,1-use user mentioned Audio file for play</param>
        QACTRESULT StartPlayback(uint rxdeviceID,uint bitwidth, int duration, uint channel, uint samplerate, string Playfilepath,uint PlaybackMode);

        /// <summary>
        /// Use this function to set repeater with user deviceID or ADIE codec Port and enable recording.
        /// (with play)
        /// use StartRecording For (without play) instead of this function
        /// </summary>
        QACTRESULT StartPlayRecording(uint rxdeviceID,uint txdeviceID, uint write, uint bitwidth, int duration, uint channel, uint samplerate, string Playfilepath, string Recfilepath,uint PlaybackMode);
    }
}
