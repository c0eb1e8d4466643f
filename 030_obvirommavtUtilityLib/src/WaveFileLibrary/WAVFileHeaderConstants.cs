/*
 * Holds the RIFF, WAVE, fmt and data chunk identifiers, the 16- and 18-byte format chunk sizes,
 * and PCM format code 1, which WAVFileReader checks and WAVFileWriter writes.
 */
namespace WaveFileLibrary
{
    internal class WAVFileHeaderConstants
    {
        public const string RIFF_HEADER_CHUNK_ID_STR = "RIFF";
        public const string FORMAT_CHUNK_DATA_STR = "WAVE";
      
        public const string FMT_HEADER_CHUNK_ID_STR = "fmt ";
        public const uint FMT_HEADER_LENGTH = 16;
        public const uint FMT_EXTENDED_HEADER_LENGTH = 18;

        public const ushort AUDIO_FORMAT_BYTES = 1;

        public const string DATA_HEADER_CHUNK_ID_STR = "data";
    }
}
