/*
 * Writes a PCM WAVE file whose 44-byte header is written at creation and patched with the real
 * sizes when the file is closed. GetInstance deletes any existing file, stores the format and
 * writes the header while the sample list is still empty. Add16bitSample appends each sample to
 * the in-memory _pcmData and, with auto-flush on, also to the end of the file. With auto-flush
 * off, Flush rewrites all buffered data from offset 44. Close fixes the RIFF and data size fields,
 * rewrites the data and releases the stream, so it must be called once and last.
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
    /// Wav file writer for basic WAVE file.
    /// </summary>
    public class WAVFileWriter
    {
        #region Properties
        /// <summary>
        /// When true, each sample goes to the file as soon as it is added, and Flush does nothing.
        /// </summary>
        private bool _autoFlush;
        private FileStream _fileStream;
        /// <summary>
        /// Holds every sample added so far. Close and Flush write from this list, so it keeps
        /// growing for the writer's whole life even with auto-flush on.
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

        private WAVFileWriter()
        {
            _bitsPerSample = 0;
            _numOfChannels = 0;
            _sampleRate = 0;
            _pcmData = null;
        }

        /// <summary>
        /// Returns null if the stream cannot be created or the header cannot be written. The format
        /// and an empty _pcmData are set before GetHeaderBytes runs, because it reads both.
        /// </summary>
        public static WAVFileWriter GetInstance(string fileName, ushort numOfChannels, uint sampleRate, ushort bitsPerSample, bool autoFlush = true)
        {
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }

            WAVFileWriter obj = new WAVFileWriter();
            obj._autoFlush = autoFlush;            
            obj.SetWavFileProperties(numOfChannels, sampleRate, bitsPerSample);
            obj._pcmData = new List<byte>();
            try
            {
                obj._fileStream = new FileStream(fileName, FileMode.Create);
                List<byte> header = obj.GetHeaderBytes();
                obj._fileStream.Write(header.ToArray(), 0, header.Count);
            }
            catch
            {
                return null;
            }
            return obj;
        }        

        /// <summary>
        /// Only 16-bit writers accept samples; others return false. The bytes are put in
        /// little-endian order on any host, as WAVE requires.
        /// </summary>
        public bool Add16bitSample(short sample)
        {
            if (_bitsPerSample == 16)
            {
                byte[] sampleData = BitConverter.GetBytes(sample);
                if (!BitConverter.IsLittleEndian)
                {
                    Array.Reverse(sampleData);
                }
                _pcmData.AddRange(sampleData);

                if (_autoFlush)
                {
                    _fileStream.Write(sampleData, 0, sampleData.Length);
                }
                return true;
            }
            return false;  
        }        

        public void Close()
        {
            // Offset 4 is the RIFF size field, which follows the "RIFF" id.
            _fileStream.Seek(4, SeekOrigin.Begin);
            // The RIFF size is 4 for "WAVE", plus the 8-byte fmt header and its 16 bytes, plus the
            // 8-byte data header and the data: 1000 data bytes give 4 + 24 + 1008 = 1036.
            uint streamSize = 4 + (8 + GetFmtChunkLength()) + (8 + GetPCMDataLength());
            byte[] streamSizeArray = BitConverter.GetBytes(streamSize);
            if (!BitConverter.IsLittleEndian)
            {
                Array.Reverse(streamSizeArray);
            }
            _fileStream.Write(streamSizeArray, 0, 4);

            // Offset 40 holds the data size: 12 bytes of RIFF header, 24 bytes of fmt chunk, then
            // the 4-byte "data" id at offset 36.
            _fileStream.Seek(40, SeekOrigin.Begin);
            int pcmDataLen = _pcmData.Count;
            streamSizeArray = BitConverter.GetBytes(pcmDataLen);
            if (!BitConverter.IsLittleEndian)
            {
                Array.Reverse(streamSizeArray);
            }
            _fileStream.Write(streamSizeArray, 0, 4);

            // The stream is now at offset 44, so the full buffer is written again over any bytes
            // that auto-flush already put there.
            _fileStream.Write(_pcmData.ToArray(), 0, _pcmData.Count);            
            _fileStream.Flush();
            _fileStream.Close();
            _fileStream.Dispose();

            _bitsPerSample = 0;
            _numOfChannels = 0;
            _sampleRate = 0;
            _pcmData.Clear();
            _pcmData = null;            
        }

        private void SetWavFileProperties(ushort numOfChannels, uint sampleRate, ushort bitsPerSample)
        {
            _numOfChannels = numOfChannels;
            _sampleRate = sampleRate;
            _bitsPerSample = bitsPerSample;
        }

        public bool Flush()
        {
            if (_autoFlush)
            {
                return false;
            }
            // Data always starts at 44, after the fixed header, so the whole buffer is written
            // again from there. The header size fields keep their creation values until Close.
            _fileStream.Seek(44, SeekOrigin.Begin);
            _fileStream.Write(_pcmData.ToArray(), 0, _pcmData.Count);
            _fileStream.Flush();
            return true;
        }

        private List<byte> GetHeaderBytes()
        {
            List<byte> retVal = new List<byte>();
            retVal.AddRange(Encoding.ASCII.GetBytes(WAVFileHeaderConstants.RIFF_HEADER_CHUNK_ID_STR));
            // With an empty _pcmData at creation this is 36; Close later overwrites it.
            uint chunkSize = 4 + (8 + GetFmtChunkLength()) + (8 + GetPCMDataLength());
            retVal.AddRange(BitConverter.GetBytes(chunkSize));
            retVal.AddRange(Encoding.ASCII.GetBytes(WAVFileHeaderConstants.FORMAT_CHUNK_DATA_STR));
            retVal.AddRange(GetFmtChunkBytes());
            retVal.AddRange(GetDataChunkBytes());
            return retVal;
        }

        private List<byte> GetFmtChunkBytes()
        { 
            List<byte> retVal = new List<byte>();
            retVal.AddRange(Encoding.ASCII.GetBytes(WAVFileHeaderConstants.FMT_HEADER_CHUNK_ID_STR));
            // Always writes the 16-byte size, so this writer never emits the 18-byte extended form
            // that the reader also accepts.
            retVal.AddRange(BitConverter.GetBytes(WAVFileHeaderConstants.FMT_HEADER_LENGTH));
            retVal.AddRange(BitConverter.GetBytes(WAVFileHeaderConstants.AUDIO_FORMAT_BYTES));
            retVal.AddRange(BitConverter.GetBytes(NumOfChannels));
            retVal.AddRange(BitConverter.GetBytes(SampleRate));
            // For 44100 Hz stereo at 16 bits, byteRate is 44100 * 2 * 2 = 176400 and blockAlign is
            // 2 * 2 = 4.
            uint byteRate = SampleRate * NumOfChannels * (ushort)(BitsPerSample / 8);
            retVal.AddRange(BitConverter.GetBytes(byteRate));
            ushort blockAlign = (ushort)(NumOfChannels * (ushort)(BitsPerSample / 8));
            retVal.AddRange(BitConverter.GetBytes(blockAlign));
            retVal.AddRange(BitConverter.GetBytes(BitsPerSample));
            return retVal;
        }

        private List<byte> GetDataChunkBytes()
        { 
            List<byte> retVal = new List<byte>();
            retVal.AddRange(Encoding.ASCII.GetBytes(WAVFileHeaderConstants.DATA_HEADER_CHUNK_ID_STR));
            retVal.AddRange(BitConverter.GetBytes(_pcmData.Count));
            retVal.AddRange(_pcmData);
            return retVal;
        }

        private uint GetFmtChunkLength()
        {
            return WAVFileHeaderConstants.FMT_HEADER_LENGTH;
        }

        private uint GetPCMDataLength()
        {
            return (uint)_pcmData.Count;
        }
    }    
}
