/*
 * Loads an uncompressed PCM WAVE file into memory and exposes its format fields and its sample
 * bytes in several decoded forms. Callers get an instance only through GetInstance, which runs
 * LoadWavFile and returns null if the file is missing or any header check fails, so every reader
 * it returns already holds parsed data. The raw data bytes in _pcmData are the shared state: the
 * properties and all Get methods decode from them on demand. Close clears that state, after which
 * the properties and sample methods can no longer be used.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.IO;

namespace WaveFileLibrary
{
    /// <summary>
    /// Wav file reader; basic reading capabilities.
    /// </summary>
    public class WAVFileReader
    {
        #region Properties

        /// <summary>
        /// Bytes of the data chunk exactly as stored in the file, with channels interleaved; null
        /// until a load succeeds, and null again after Close.
        /// </summary>
        private List<byte> _pcmData;

        public ReadOnlyCollection<byte> PCMData
        {
            get { return _pcmData.AsReadOnly(); }
        }

        private ushort _numOfChannels;

        public ushort NumOfChannels
        {
            get { return _numOfChannels; }
        }

        /// <summary>
        /// Counts sample values across all channels, not frames: 4000 data bytes at 16 bits give
        /// 4000 / 2 = 2000.
        /// </summary>
        public int NumSamples
        {
            get { return _pcmData.Count / (_bitsPerSample / 8); }
        }

        /// <summary>
        /// Divides the sample count by channels and then by rate: 2000 samples, 2 channels and 1000
        /// Hz give 2000 / 2 / 1000 = 1.0 seconds. The 1.0 factor forces floating-point division.
        /// </summary>
        public double TimeInSec
        {
            get { return (1.0 * NumSamples / NumOfChannels) / SampleRate; }
        }
        private uint _sampleRate;

        public uint SampleRate
        {
            get { return _sampleRate; }            
        }

        private ushort _bitsPerSample;

        public ushort BitsPerSample
        {
            get { return _bitsPerSample; }            
        }
        #endregion

        /// <summary>
        /// Private so that instances come only from GetInstance, which fills these fields through
        /// LoadWavFile.
        /// </summary>
        private WAVFileReader()
        {
            _bitsPerSample = 0;
            _numOfChannels = 0;
            _sampleRate = 0;
            _pcmData = null;
        }
        

        /// <summary>
        /// Parses the header in a fixed order: RIFF id, RIFF size, WAVE tag, fmt chunk, then any
        /// number of other chunks until the data chunk, whose bytes go into _pcmData. Returns false
        /// for any id or format value that does not match, and true only once the data chunk has
        /// been read.
        /// </summary>
        private bool LoadWavFile(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return false;
            }            
            bool retVal = false;
            FileStream ios = null;
            try
            {
                // FileShare.Read lets other readers open the file while it is being parsed.
                ios = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                byte[] initial4Bytes = new byte[4];
                byte[] _2Bytes = new byte[2];
                ios.Read(initial4Bytes, 0, 4);
                string chunkIDStr = System.Text.Encoding.ASCII.GetString(initial4Bytes);
                if (!chunkIDStr.Equals(
                    WAVFileHeaderConstants.RIFF_HEADER_CHUNK_ID_STR,
                    StringComparison.Ordinal))
                {
                    //Should always match
                    return false;
                }
                ios.Read(initial4Bytes, 0, 4); // skip the chunk size
                // The RIFF size is read but not checked; parsing relies on the chunk ids that
                // follow instead.
                uint chunkSize = BitConverter.ToUInt32(initial4Bytes, 0);
                ios.Read(initial4Bytes, 0, 4);
                string formatChunkdataStr = System.Text.Encoding.ASCII.GetString(initial4Bytes);
                if (!formatChunkdataStr.Equals(
                    WAVFileHeaderConstants.FORMAT_CHUNK_DATA_STR,
                    StringComparison.Ordinal))
                {
                    //Should always match
                    return false;
                }

                ios.Read(initial4Bytes, 0, 4);
                string sub1ChunkIDStr = System.Text.Encoding.ASCII.GetString(initial4Bytes);
                if (!sub1ChunkIDStr.Equals(
                    WAVFileHeaderConstants.FMT_HEADER_CHUNK_ID_STR,
                    StringComparison.Ordinal))
                {
                    //Should always match
                    return false;
                }
                ios.Read(initial4Bytes, 0, 4);
                uint sub1ChunkSize = BitConverter.ToUInt32(initial4Bytes, 0);
                bool retBitSize = false;
                // Only fmt sizes 16 and 18 are accepted; retBitSize records the 18-byte form so
                // that its two extra bytes are consumed after the standard fields.
                if (sub1ChunkSize == WAVFileHeaderConstants.FMT_EXTENDED_HEADER_LENGTH) //If the format chunk is the extended 18 byte one.
                {
                    retBitSize = true;
                }
                else if (sub1ChunkSize != WAVFileHeaderConstants.FMT_HEADER_LENGTH)
                {
                    //Should always match
                    return false;
                }

                ios.Read(_2Bytes, 0, 2);
                ushort sub1AutioFormat = BitConverter.ToUInt16(_2Bytes, 0);
                // Only format code 1, uncompressed PCM, passes; any other format code makes the
                // load fail.
                if (sub1AutioFormat != WAVFileHeaderConstants.AUDIO_FORMAT_BYTES)
                {
                    //Should always match
                    return false;
                }
                ios.Read(_2Bytes, 0, 2);
                _numOfChannels = BitConverter.ToUInt16(_2Bytes, 0);
                ios.Read(initial4Bytes, 0, 4);
                _sampleRate = BitConverter.ToUInt32(initial4Bytes, 0);
                ios.Read(initial4Bytes, 0, 4);
                // byteRate and blockAlign are read only to move the stream on to the
                // bits-per-sample field; nothing is derived from them.
                uint byteRate = BitConverter.ToUInt32(initial4Bytes, 0);
                ios.Read(_2Bytes, 0, 2);
                ushort blockAlign = BitConverter.ToUInt16(_2Bytes, 0);
                ios.Read(_2Bytes, 0, 2);
                _bitsPerSample = BitConverter.ToUInt16(_2Bytes, 0);

                if (retBitSize)
                {
                    ios.Read(_2Bytes, 0, 2); //skipping the exta 2 bytes... do nothing with it.
                }

                ios.Read(initial4Bytes, 0, 4);
                string dataChunkIDStr = System.Text.Encoding.ASCII.GetString(initial4Bytes);
                // Chunks between fmt and data are skipped by their declared size until the 4-byte
                // id reads "data".
                while (!dataChunkIDStr.Equals(
                    WAVFileHeaderConstants.DATA_HEADER_CHUNK_ID_STR,
                    StringComparison.Ordinal))
                {
                    //Skip any other chunk that comes before the data chunk
                    if (ios.Read(initial4Bytes, 0, 4) < 4)
                    {
                        // Running out of bytes before any data chunk is found means the file has
                        // none, so loading fails.
                        return false;
                    }
                    uint otherChunkSize = BitConverter.ToUInt32(initial4Bytes, 0);
                    // RIFF chunks are padded to an even length, so an odd size gets one extra
                    // byte: a declared size of 25 skips 26 bytes.
                    ios.Seek((long)otherChunkSize + (otherChunkSize % 2), SeekOrigin.Current);
                    if (ios.Read(initial4Bytes, 0, 4) < 4)
                    {
                        return false;
                    }
                    dataChunkIDStr = System.Text.Encoding.ASCII.GetString(initial4Bytes);
                }
                ios.Read(initial4Bytes, 0, 4);
                uint dataChunkSize = BitConverter.ToUInt32(initial4Bytes, 0);

                // The buffer is sized from the data chunk's declared length, and everything read
                // is kept as the PCM data.
                byte[] _PCMData = new byte[dataChunkSize];
                ios.Read(_PCMData, 0, (int)dataChunkSize);

                _pcmData = new List<byte>();
                _pcmData.Clear();
                _pcmData.AddRange(_PCMData);

                retVal = true;
            }
            catch
            { 
            }
            finally
            {
                if (ios != null)
                {
                    ios.Close();
                }
            }
            // Any exception inside the try leaves retVal false, so GetInstance reports it as a
            // failed load. The finally block closes the stream on every path, including the early
            // returns.
            return retVal;
        }

        /// <summary>
        /// The only public way to create a reader; it returns null when the file is absent or
        /// LoadWavFile rejects it, so callers must check for null.
        /// </summary>
        public static WAVFileReader GetInstance(string filePath)
        {
            WAVFileReader obj = new WAVFileReader();
            if (obj.LoadWavFile(filePath))
            {
                return obj;
            }
            return null;
        }

        public uint GetDuration()
        { 
            // Divides the data length by the byte rate and rounds to whole seconds with
            // Math.Round's default round-half-to-even rule: 264600 bytes at 44100 Hz, 2 channels
            // and 16 bits give 264600 / 176400 = 1.5, which rounds to 2.
            return Convert.ToUInt32(Math.Round((_pcmData.Count * 1.0) / (SampleRate * NumOfChannels * (ushort)(BitsPerSample /8 )))); 
        }

        /// <summary>
        /// Returns samples scaled to about -1 to 1, still interleaved by channel; bit depths other
        /// than 8 and 16 return null.
        /// </summary>
        public List<double> GetNormalizedSamples()
        {
            if ((_bitsPerSample != 16) && (_bitsPerSample != 8))
            {
                return null;
            }
            List<double> retVal = new List<double>();
            byte[] PCMData = _pcmData.ToArray();            
            if (_pcmData != null)
            { 
                int counter = 0;                
                int bytesPerSample = _bitsPerSample / 8;
                while (counter < PCMData.Length)
                {   
                    byte[] currSample = new byte[bytesPerSample];
                    Buffer.BlockCopy(PCMData, counter, currSample, 0, bytesPerSample);

                    if (_bitsPerSample == 16)
                    {
                        short samplingData = BitConverter.ToInt16(currSample, 0);
                        // Divides by 2^15 = 32768: -32768 maps to -1.0 and 16384 to 0.5, so the
                        // positive maximum 32767 stays just under 1.
                        double normalizedSampleVal = (1.0 * samplingData) / (Math.Pow(2, (bytesPerSample * 8) - 1));
                        retVal.Add(normalizedSampleVal);
                    }
                    else
                    {
                        // 8-bit PCM is unsigned, with silence at 128: byte 0 gives -1.0, 128 gives
                        // 0 and 255 gives 0.9921875.
                        retVal.Add((currSample[0] - 128) / 128.0);
                    }
                    counter += bytesPerSample;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Decodes each two-byte pair into a signed value, in file order; returns null unless the
        /// file is 16-bit.
        /// </summary>
        public List<short> GetSamples_16bit()
        {
            if (_bitsPerSample != 16)
            {
                return null;
            }
            List<short> retVal = new List<short>();
            byte[] PCMData = _pcmData.ToArray();
            if (_pcmData != null)
            {
                int counter = 0;
                int bytesPerSample = _bitsPerSample / 8;
                while (counter < PCMData.Length)
                {
                    byte[] currSample = new byte[bytesPerSample];
                    Buffer.BlockCopy(PCMData, counter, currSample, 0, bytesPerSample);
                    
                    short samplingData = BitConverter.ToInt16(currSample, 0);
                    retVal.Add(samplingData);

                    counter += bytesPerSample;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Copies the unsigned 8-bit values unchanged, one byte per sample; returns null unless the
        /// file is 8-bit.
        /// </summary>
        public List<byte> GetSamples_8bit()
        {
            if (_bitsPerSample != 8)
            {
                return null;
            }
            List<byte> retVal = new List<byte>();
            byte[] PCMData = _pcmData.ToArray();
            if (_pcmData != null)
            {
                int counter = 0;
                int bytesPerSample = _bitsPerSample / 8;
                while (counter < PCMData.Length)
                {
                    byte[] currSample = new byte[bytesPerSample];
                    Buffer.BlockCopy(PCMData, counter, currSample, 0, bytesPerSample);

                    retVal.Add(currSample[0]);

                    counter += bytesPerSample;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Decodes each group of four bytes as a signed 32-bit integer without scaling; returns
        /// null unless the file is 32-bit.
        /// </summary>
        public List<int> GetSamples_32bit()
        {
            if (_bitsPerSample != 32)
            {
                return null;
            }
            List<int> retVal = new List<int>();
            byte[] PCMData = _pcmData.ToArray();
            if (_pcmData != null)
            {
                int counter = 0;
                int bytesPerSample = _bitsPerSample / 8;
                while (counter < PCMData.Length)
                {
                    byte[] currSample = new byte[bytesPerSample];
                    Buffer.BlockCopy(PCMData, counter, currSample, 0, bytesPerSample);

                    int samplingData = BitConverter.ToInt32(currSample, 0);
                    retVal.Add(samplingData);                    

                    counter += bytesPerSample;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Resets the format fields and drops the data. Afterwards NumSamples, PCMData and the
        /// sample methods fail, so Close should be the last call on an instance.
        /// </summary>
        public void Close()
        {
            _bitsPerSample = 0;
            _numOfChannels = 0;
            _sampleRate = 0;
            if (_pcmData != null)
            {
                _pcmData.Clear();
                _pcmData = null;
            }
        }        
    }
    
}
