using System.IO;
using System.Text;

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
			WriteFileName(writer, InputParams.FileName);

			writer.Flush();
			stream.Flush();
			CommandPayload = stream.ToArray();
			return true;
		}

		/// <summary>
		/// Writes a file name as its length and the fixed 256-byte name field (also used by the
		/// record commands).
		/// </summary>
		internal static void WriteFileName(BinaryWriter writer, string fileName)
		{
			// The length is the number of UTF-8 bytes written, at most 256, cut on a character boundary.
			byte[] fileNameBytes = Encoding.UTF8.GetBytes(fileName);
			int fileNameLength = fileNameBytes.Length < 256 ? fileNameBytes.Length : 256;
			while (fileNameLength < fileNameBytes.Length && fileNameLength > 0 && (fileNameBytes[fileNameLength] & 0xC0) == 0x80)
				fileNameLength--;
			writer.Write(fileNameLength);
			writer.Write(fileNameBytes, 0, fileNameLength);
			// The padding is based on the byte count. A 10-byte name takes 10 bytes plus 246
			// zero bytes, filling 256.
			if (fileNameLength < 256)
				writer.Write(new byte[256 - fileNameLength]);
		}
	}
}
