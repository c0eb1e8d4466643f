using System.IO;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
	/// <summary>
	/// Starts file playback on the target. The file name goes in a fixed 256-byte field after its
	/// length.
	/// </summary>
	public class CMD_MCS_StartPlayback : BaseACPHCommand
	{
		public MCSStartPlaybackInput InputParams
		{
			get;
			internal set;
		}
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="inputParams">Playback parameters to send to the target.</param>
		public CMD_MCS_StartPlayback(MCSStartPlaybackInput inputParams)
			: base(TargetCommands.CMD_MCS_START_PLAYBACK)
		{
			InputParams = inputParams;
		}

		/// <summary>
		/// Constructs Command Payload
		/// </summary>
		protected override bool ConstructCommandPayload()
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			//write command payload into memory	
			writer.Write(InputParams.RXDeviceID);
			writer.Write(InputParams.Samplerate);
			writer.Write(InputParams.NumberOfChannels);
			writer.Write(InputParams.Bitwidth);
			writer.Write(InputParams.PlaybackMode);
			writer.Write(InputParams.PlaybackDuration);
			// The length is the number of characters. BinaryWriter writes those chars as UTF-8, so
			// a non-ASCII name puts more bytes on the wire than this count.
			writer.Write(InputParams.FileName.Length);
			writer.Write(InputParams.FileName.ToCharArray());
			// The padding is based on the character count. A 10-character ASCII name takes 10
			// bytes plus 246 zero bytes, filling 256. A name of 256 or more characters gets no
			// padding, so the field grows past 256.
			if (InputParams.FileName.Length < 256)
				writer.Write(new byte[256 - InputParams.FileName.Length]);

			writer.Flush();
			stream.Flush();
			CommandPayload = stream.ToArray();
			return true;
		}
	}
}
