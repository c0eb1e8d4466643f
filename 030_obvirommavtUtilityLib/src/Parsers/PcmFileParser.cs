/*
 * Splits 16-bit PCM audio into one temporary file per channel. Samples are read either from a raw
 * headerless PCM file or from a WAV file through WAVFileReader. In both cases they are written in
 * turn to each channel's file, and each sample is counted on that channel's PcmFileInfo. Each
 * method returns a list with one entry per channel, in channel order. The caller receives the
 * temporary file paths and is left to use and remove those files.
 */
using System;
using System.IO;
using System.Collections.Generic;
using WaveFileLibrary;

namespace obviro.mm.avt.UtilityLib.Parsers
{
    public static class PcmFileParser
    {
        #region PUBLIC METHODS

        /// <summary>
        /// Reads the raw file as interleaved little-endian Int16 samples with numChannels values
        /// per frame. Every frame read adds one to samplesPerChannel, counting on from whatever
        /// value the caller passed in. samplingRate is not stored on the returned entries.
        /// </summary>
        public static List<PcmFileInfo> ParsePcmData (
            String fileName,
            uint samplingRate,
            uint numChannels,
            ref int samplesPerChannel
        )
        {
            List<PcmFileInfo>        pcmFiles   = new List<PcmFileInfo>();
            List<BinaryWriter> pcmFileWriters = new List<BinaryWriter>();
            for ( int i = 0; i < numChannels; i++ )
            {
                // Each channel gets its own fresh temporary file. The writer opened on it stays
                // open until every sample has been written.
                String tempFile       = Path.GetTempFileName();
                PcmFileInfo  toTempFileInfo = new PcmFileInfo(tempFile);
                pcmFiles.Add(toTempFileInfo);

                BinaryWriter writerForTempFile = new BinaryWriter(
                    File.Open(tempFile, FileMode.Create)
                );

                pcmFileWriters.Add(writerForTempFile);
            }

            using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            using (BinaryReader binaryReader = new BinaryReader(fileStream)) 
            {
                int fileReadOffset = 0;

                if (numChannels > 1)
                {
                    while (fileReadOffset < fileStream.Length)
                    {
                        // Every pass of the outer loop reads a whole frame, one sample for each
                        // channel. The end of the stream is only checked between frames.
                        for (int channelNum = 0; channelNum < numChannels;) {
                            Int16 val = binaryReader.ReadInt16();
                            fileReadOffset += 2;
                            pcmFileWriters[channelNum].Write(val);
                            pcmFiles[channelNum].SampleCount += 1;
                            ++channelNum;
                        }

                        // Counted once per frame, not once per sample. For example, a 12-byte
                        // stereo file holds 3 frames, so 3 is added.
                        ++samplesPerChannel;
                    }
                }
                else
                {
                    while (fileReadOffset < fileStream.Length)
                    {
                        Int16 val = binaryReader.ReadInt16();
                        fileReadOffset += 2;
                        pcmFileWriters[0].Write(val);
                        pcmFiles[0].SampleCount += 1;

                        ++samplesPerChannel;
                    }
                }
            }

            // Closing each writer flushes its buffered samples to disk before the paths are handed
            // back to the caller.
            foreach (var t in pcmFileWriters) {
                t.Close();
            }

            return pcmFiles;
        }

        /// <summary>
        /// Returns null when WAVFileReader cannot provide an instance. Unlike ParsePcmData, this
        /// method overwrites samplesPerChannel rather than adding to it.
        /// </summary>
        public static List<PcmFileInfo> ParseWavPcmData (
            String      waveFileName,
            ref int samplesPerChannel
        )
        {
            WAVFileReader waveFile = WAVFileReader.GetInstance(waveFileName);
            if ( waveFile == null ) {
                return null;
            }

            List<PcmFileInfo>  pcmFiles   = new List<PcmFileInfo>();
            List<BinaryWriter> pcmFileWriters = new List<BinaryWriter>();
            List<Int16>        samples     = waveFile.GetSamples_16bit();
            UInt32             numChannel  = waveFile.NumOfChannels;

            for ( int i = 0; i < numChannel; i++ )
            {
                String tempFile       = Path.GetTempFileName();
                PcmFileInfo  toTempFileInfo = new PcmFileInfo(tempFile);
                pcmFiles.Add(toTempFileInfo);
                BinaryWriter writerForTempFile = new BinaryWriter(
                    File.Open(tempFile, FileMode.Create)
                );

                pcmFileWriters.Add(writerForTempFile);
            }

            // Samples go to channels in rotation, and the index wraps to 0 after the last channel.
            // With 2 channels, samples s0, s1, s2, s3 go to channels 0, 1, 0, 1.
            if ( numChannel > 1 )
            {
                int  channelNum = 0;
                foreach ( Int16 t in samples )
                {
                    pcmFileWriters[channelNum].Write(t);
                    pcmFiles[channelNum].SampleCount += 1;
                    if ( channelNum >= (numChannel - 1) ) {
                        channelNum = 0;
                    }
                    else {
                        channelNum++;
                    }
                }
            }
            else
            {
                foreach ( Int16 t in samples )
                {
                    pcmFileWriters[0].Write(t);
                    pcmFiles[0].SampleCount += 1;
                }
            }

            //... each file in pcmFiles would be of same sample count...!
            samplesPerChannel = pcmFiles[0].SampleCount;

            foreach ( BinaryWriter t in pcmFileWriters ) {
                t.Close();
            }

            return pcmFiles;
        }

        #endregion
    }
}
