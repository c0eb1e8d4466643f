/*
 * Merges IIR payloads channel by channel for the enable, pregain and config PIDs. For these PIDs,
 * both the source and destination payloads are split, after a 4-byte header, into records whose
 * first byte is a channel index. Each destination record whose index matches a nonzero source
 * index is replaced by the source record's bytes. The destination is then rebuilt with its own
 * header value, channel order and channel set, so source channels that are absent from the
 * destination are dropped. Every other PID goes to the base class merge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using obviro.mm.avt.BaseFeaturePluginNS.DiffMerge;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.IIRFeaturePlugin.CalibrationView;
using obviro.mm.avt.FeaturePluginHost;

using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace obviro.mm.avt.IIRFeaturePlugin.DiffMerge
{
    /// <summary>
    /// Differ for IIR plugin
    /// </summary>
    class FPDiffMerge : BaseFPDiffMerge
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public FPDiffMerge()
            : base(Properties.Resources.InterfaceDefinitions)
        {

        }
        #endregion

        /// <summary>
        /// Merges the given srcPayload with the given dstPayload for the given PID 
        /// </summary>
        /// <param name="metaInfo">Meta info details of the payload to be merged</param>
        /// <param name="srcPayload">Source Payload</param>
        /// <param name="dstPayload">Destination Payload</param>
        /// <returns>True if payload merge operation was successful</returns>
        protected override bool MergeModuleData(IDiffMergeMetaInfo metaInfo, byte[] srcPayload, ref byte[] dstPayload)
        {
            // Only the PID chooses the record layout; metaInfo is otherwise used only when
            // deferring to the base merge.
            uint PID = metaInfo.ParamID;
            bool status = false;
            switch (PID)
            {
                // ENABLE and PREGAIN share the same fixed-size layout, so both take the same path.
                case Model.Constants.PID_AUDIO_MULTICHAN_IIR_ENABLE: // fall through
                case Model.Constants.PID_AUDIO_MULTICHAN_IIR_PREGAIN:
                    #region read payload 

                    // The source's own header count limits the merge loop below, while records are
                    // found by walking the buffer to its end.
                    int _numChannels = BitConverter.ToInt32(srcPayload, 0);
                    List<byte> srcChidx = new List<byte>();
                    List<byte[]> srcData = new List<byte[]>();

                    List<byte> dstChidx = new List<byte>();
                    List<byte[]> dstData = new List<byte[]>();

                    int dataOffset = 4;
                    // Each enable/pregain record is 8 bytes: a 1-byte channel index followed by 7
                    // bytes stored as data. Example: a 20-byte payload has 4 header bytes and two
                    // records, at offsets 4 and 12.
                    int singeStructSize = 0x08; // Payload Storage for one channel

                    // This one scratch buffer is reused for every record, in both the source walk
                    // and the destination walk.
                    byte[] srcBuffer = new byte[singeStructSize];
                    // Source and destination are walked separately, each over its own length.
                    while (dataOffset < srcPayload.Length)
                    {
                        // copy a structure
                        System.Buffer.BlockCopy(srcPayload, dataOffset, srcBuffer, 0, singeStructSize);
                        //add to list
                        srcChidx.Add(srcBuffer[0]);
                        // A fresh array per record is required; storing srcBuffer itself would
                        // make every list entry share, and show, the last record read.
                        byte[] tempBuf = new byte[singeStructSize - 1];
                        System.Buffer.BlockCopy(srcBuffer, 1, tempBuf, 0, singeStructSize - 1);
                        srcData.Add(tempBuf);

                        // Moves to the next fixed-size record; the walk stops once the offset
                        // reaches the payload length.
                        dataOffset += singeStructSize;
                    }

                    // Restarts just after the destination's own 4-byte header.
                    dataOffset = 4;
                    while (dataOffset < dstPayload.Length)
                    {
                        // copy another structure
                        System.Buffer.BlockCopy(dstPayload, dataOffset, srcBuffer, 0, singeStructSize);
                        //add to list
                        dstChidx.Add(srcBuffer[0]);
                        byte[] tempBuf1 = new byte[singeStructSize - 1];
                        System.Buffer.BlockCopy(srcBuffer, 1, tempBuf1, 0, singeStructSize - 1);
                        dstData.Add(tempBuf1);

                        dataOffset += singeStructSize;
                    }
                    #endregion

                    //add source data to dst payload
                    for (int channelIter = 0; channelIter < _numChannels; channelIter++)
                    {
                        // validate whether ChIdx exists in dest payload. Only data from src with matched ChIdx in
                        // dest payload should merged
                        if (srcChidx[channelIter] != 0 && dstChidx.Contains(srcChidx[channelIter]))
                            dstData[dstChidx.IndexOf(srcChidx[channelIter])] = srcData[channelIter];
                    }

                    //Exclude extra/additional ChIdees in src payload. Only the number of records against update should match src payload
                    List<byte> _bytesList = new List<byte>();
                    // The header is copied from the destination rather than recomputed, so the
                    // stored channel count stays as it was.
                    int _DestNumChannels = BitConverter.ToInt32(dstPayload, 0);
                    _bytesList.AddRange(BitConverter.GetBytes(_DestNumChannels));
                    //Add all the Ch_idx and following data to _bytesList     
                    for (int iterCh = 0; iterCh < dstData.Count; iterCh++)
                    {
                        // Rebuilt in the destination's original record order, with each index byte
                        // put back in front of its 7 (or, for config, variable-length) data bytes.
                        _bytesList.Add(dstChidx[iterCh]);
                        _bytesList.AddRange(dstData[iterCh]);
                    }
                    dstPayload = null;
                    // Replaces the caller's array through the ref parameter; the result has the
                    // same length as the destination that came in.
                    dstPayload = _bytesList.ToArray();

                    status = true;
                    break;

                // Config records vary in size, so the size of each one is worked out from its own
                // entry count.
                case Model.Constants.PID_AUDIO_MULTICHAN_IIR_CONFIG_PARAM:
                    #region read payload 

                    // As in the fixed-size case, this source count bounds the merge loop.
                    int _numStrct = BitConverter.ToInt32(srcPayload, 0);

                    List<byte> ChIdx_src = new List<byte>();
                    List<byte[]> _Array_src = new List<byte[]>();

                    List<byte> ChIdx_dst = new List<byte>();
                    List<byte[]> _Array_dst = new List<byte[]>();

                    int pOffset = 4;
                    while (pOffset < srcPayload.Length)
                    {
                        // The 16-bit entry count sits at byte 2 of each record. The size is 4
                        // header bytes plus 22 bytes per entry, plus 2 padding bytes when the
                        // count is odd, which keeps every size a multiple of 4. Example: 3 entries
                        // give 4 + 66 + 2 = 72 bytes, and 2 entries give 4 + 44 = 48.
                        int _N_Off = pOffset + 2;
                        int _NEntries = BitConverter.ToInt16(srcPayload, _N_Off);
                        int _padding = 0;
                        if (_NEntries % 2 != 0)
                        {
                            _padding = 2;
                        }

                        int singleStructSize = 4 + (_NEntries * 22) + _padding;

                        byte[] pBuffer = new byte[singleStructSize];

                        System.Buffer.BlockCopy(srcPayload, pOffset, pBuffer, 0, singleStructSize);

                        ChIdx_src.Add(pBuffer[0]);

                        // The stored data includes the rest of the header (bytes 1 to 3, among
                        // them the entry count), so a replaced record carries the source's entry
                        // count and length.
                        byte[] tempBuf = new byte[singleStructSize - 1];
                        System.Buffer.BlockCopy(pBuffer, 1, tempBuf, 0, singleStructSize - 1);

                        _Array_src.Add(tempBuf);

                        pOffset += singleStructSize;
                    }

                    pOffset = 4;
                    // The same variable-size walk, applied to the destination.
                    while (pOffset < dstPayload.Length)
                    {
                        int _N_Off = pOffset + 2;
                        int _NEntries = BitConverter.ToInt16(dstPayload, _N_Off);
                        int _padding = 0;
                        if (_NEntries % 2 != 0)
                        {
                            _padding = 2;
                        }

                        int singleStructSize = 4 + (_NEntries * 22) + _padding;
                        byte[] pBuffer = new byte[singleStructSize];
                        System.Buffer.BlockCopy(dstPayload, pOffset, pBuffer, 0, singleStructSize);

                        ChIdx_dst.Add(pBuffer[0]);
                        byte[] tempBuf = new byte[singleStructSize - 1];
                        System.Buffer.BlockCopy(pBuffer, 1, tempBuf, 0, singleStructSize - 1);

                        _Array_dst.Add(tempBuf);

                        pOffset += singleStructSize;
                    }
                    #endregion

                    //add source data to dst payload
                    for (int iter = 0; iter < _numStrct; iter++)
                    {
                        // A source index of 0 is never merged. When an index appears more than
                        // once in the destination, IndexOf always picks the first occurrence.
                        if (ChIdx_src[iter] != 0 && ChIdx_dst.Contains(ChIdx_src[iter]))
                            _Array_dst[ChIdx_dst.IndexOf(ChIdx_src[iter])] = _Array_src[iter];
                    }

                    //Exclude extra/additional ChIdees in src payload. Only the number of records against update should match src payload
                    List<byte> bytesList = new List<byte>();
                    // The destination's header is kept, even though replaced records may change
                    // the total length of the payload.
                    int numChannels = BitConverter.ToInt32(dstPayload, 0);
                    bytesList.AddRange(BitConverter.GetBytes(numChannels));
                    //Add all the Ch_idx and following data to bytesList     
                    for (int iterCh = 0; iterCh < _Array_dst.Count; iterCh++)
                    {
                        bytesList.Add(ChIdx_dst[iterCh]);
                        bytesList.AddRange(_Array_dst[iterCh]);
                    }
                    dstPayload = null;
                    dstPayload = bytesList.ToArray();

                    status = true;
                    break;

                default:
                    // PIDs that are not IIR-specific use the generic merge from BaseFPDiffMerge.
                    status = base.MergeModuleData(metaInfo, srcPayload, ref dstPayload);
                    break;
            }


            // True for both IIR layouts once the rebuild finishes; otherwise whatever the base
            // merge reported.
            return status;
        }
    }
}
