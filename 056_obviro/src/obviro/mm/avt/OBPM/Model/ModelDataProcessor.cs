/*
 * Moves operator parameter data between the PC-side byte arrays used by the model and a Kymera
 * connection plugin, and turns connection tables into terminal labels for display. Device calls go
 * through m_TargetDevice, which stays null until SetTargetDevicehandle is called, so that call
 * must come first. GetCurrentParam expects two device values per parameter: ManglePack joins each
 * pair into one 32-bit word for the PC buffer, and MangleUnPack splits words again before they go
 * back. Encode keeps only the words that differ from the defaults and emits them as blocks of
 * offset, length and split values under a header word; Decode replays such a list over a copy of
 * the defaults. LoadHTF and SaveHTF read and write text files of 0x-prefixed keys followed by byte
 * pairs, and the Is... helpers test system event words against bit masks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.OBPM.Controller;
using System.ComponentModel;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using obviro.mm.avt.OBPM.Model.FormControls;
using com.obviro.mm.avt.qact.OBPMSessionManager;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.OBPM.Model
{
    public class ModelDataProcessor
    {
        #region Constants
        /// <summary>
        /// Bits 12 to 14 of a block-list word; Decode applies it to the second word of a list.
        /// </summary>
        public const UInt64 BITDEPTH_MASK    = 0x0000000000007000;
        /// <summary>
        /// Decode applies this to the header word, so only the low 12 bits give the block count and
        /// the 0x1000 flag that Encode ORs in is dropped.
        /// </summary>
        public const UInt64 NUM_BLOCKS_MASK  = 0x0000000000000FFF;   //12 bits Max num blocks -> 4096
        /// <summary>
        /// Same value as the 0x1000 flag that Encode ORs into its header and that the 0x1001 header
        /// in EncodeSaveAllParameter carries; Encode writes the literal, not this constant.
        /// </summary>
        public const ulong MANGLE_32         = (0x00001000);   
        /// <summary>
        /// End type given to terminals whose peer is a known operator rather than a device
        /// endpoint.
        /// </summary>
        public const UInt16 TER_TYPE_UNKNOWN = 0x0100;   
        /// <summary>
        /// Tag passed to every Logger call in this class.
        /// </summary>
        protected const string ModelParamLogTag = "OBPMParameterModel";        
        #endregion

        #region variables
        /// <summary>
        /// Connection plugin used for all device reads and writes; null until SetTargetDevicehandle
        /// stores one, and each device method dereferences it without a check.
        /// </summary>
        private IKymera_ConnectionPlugin m_TargetDevice;
        #endregion

        #region class methods & properties

        public ModelDataProcessor()
        {
            m_TargetDevice = null;
        }

        /// <summary>
        /// Only reads the ref argument and keeps the same reference; call it before any method that
        /// reads from or writes to the device.
        /// </summary>
        public void SetTargetDevicehandle(ref IKymera_ConnectionPlugin m_TargetCommunicator )
        {
            m_TargetDevice = m_TargetCommunicator;
        }

        /// <summary>
        /// Gets the default parameters from device and the same is sent to the device as reset param command to set defaults
        /// Query the device first and get the default value and the same value is written to device as reset to set 
        /// the default param
        /// </summary>
        /// <param name="opID"></param>
        /// <param name="paramCount"></param>
        /// <param name="paramBytesArray"></param>
        /// <returns></returns>
        public OBPMRESULT UseDefaultParam(uint opID, uint paramCount, out byte[] paramBytesArray, Boolean bUpdateDSPCurrent)
        {
            List<uint> lstDspParamVals = new List<uint>();
            paramBytesArray = null;
            // On failure the result carries the plugin's description, nothing is written to the
            // device and paramBytesArray stays null.
            OBPMRESULT result = ReadDefaults(opID, paramCount, out lstDspParamVals);            
            List<uint> lstOutAsPC = new List<uint>();
            if (result.Result == RESULT.SUCCESS)
            {
                // The caller's byte array is built from the raw defaults before any header is
                // inserted, so it holds only joined values: defaults [0x0001, 0x0002] give the
                // single word 0x00010002.
                ManglePack(lstDspParamVals, out lstOutAsPC);
                paramBytesArray = ConverterUtils.ConvertUInt32ArrayToBytes(lstOutAsPC.ToArray<UInt32>());

                // One block covering the whole parameter range.
                uint numBlocks = 1;
                if(bUpdateDSPCurrent)
                {
                    // Prepends offset 0 and length paramCount so the list becomes one block
                    // starting at parameter 0: [0, paramCount, values...].
                    lstDspParamVals.Insert(0, 0);
                    lstDspParamVals.Insert(1, paramCount);
                    result = WriteParam(opID, numBlocks, lstDspParamVals);
                }
                else
                {
                    // Without a header, the raw default values go to the plugin with the reset
                    // flag set instead.
                    result = WriteParam(opID, numBlocks, lstDspParamVals,true); 
                }
            }

            return result;
            
        }

        /// <summary>
        /// Gets specified count number of param values from device
        /// </summary>
        /// <param name="opID"></param>
        /// <param name="paramCount"></param>
        /// <param name="paramBytesArray"></param>
        /// <returns></returns>
        public OBPMRESULT GetCurrentParam(uint opID, uint paramCount, out byte[] paramBytesArray)
        {
            OBPMRESULT result = new OBPMRESULT();
            List<uint> lstDspParamVals = new List<uint>();
            paramBytesArray = null;
            try
            {
                // ReadParam casts paramCount to UInt16, so counts above 65535 wrap.
                result = ReadParam(opID, paramCount, out lstDspParamVals);
                List<UInt32> outlstAsPCVals = new List<uint>();

                // Bytes are produced only when the device returned exactly two values per
                // parameter; otherwise the result can still report success while paramBytesArray
                // stays null. For paramCount 3 the list must hold 6 values, which ManglePack joins
                // into 3 words.
                if (result.Result == RESULT.SUCCESS && lstDspParamVals != null && paramCount == (lstDspParamVals.Count()) / 2)
                {
                    ManglePack(lstDspParamVals, out outlstAsPCVals);
                    paramBytesArray = ConverterUtils.ConvertUInt32ArrayToBytes(outlstAsPCVals.ToArray<uint>());
                }
            }
            catch (System.Exception ex)
            {
                // Any exception, including one from a null m_TargetDevice, is logged, and the last
                // assigned result is returned.
                Logger.Instance.Log(LogMsgTypes.Error, ModelParamLogTag, ex.ToString());
            }

            return result;
            
        }

        /// <summary>
        /// Gets the streaming statistics for given op-id from firmware
        /// </summary>
        /// <param name="opID"></param>
        /// <param name="statCount"></param>
        /// <param name="statBytesArray"></param>
        /// <returns></returns>
        public OBPMRESULT GetStatistics(uint opID, uint statCount, out byte[] statBytesArray)
        {
            statBytesArray = null;
            OBPMRESULT result = new OBPMRESULT();
            statBytesArray = null;
          
            List<uint> outParamsList;
            // Unlike GetCurrentParam, the number of returned values is not checked against
            // statCount before the values are joined.
            CPResult readStatCode = m_TargetDevice.ReadStatistics(opID, statCount, out outParamsList);

            if (readStatCode.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                List<UInt32> outlstAsPCVals;
                // An odd count leaves the last word with a zero low half, and a single value
                // yields no words at all.
                ManglePack(outParamsList, out outlstAsPCVals);
                statBytesArray = ConverterUtils.ConvertUInt32ArrayToBytes(outlstAsPCVals.ToArray<uint>());
                result.SetResult(RESULT.SUCCESS, "Getting Status from device is successful");
            }
            else
            {
                Logger.Instance.Log(LogMsgTypes.Error, ModelParamLogTag, readStatCode.Description);
                result.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_GET_DATA_ONLINE, readStatCode.Description);
            }

            return result;

        }

        /// <summary>
        /// Read the latest value from DSP and update the local PC provided device buffer of usable format.
        /// </summary>
        /// <param name="Opid"></param>
        /// <returns></returns>
        public OBPMRESULT UpdateDSPCurrentParam(uint Opid, Dictionary<uint,uint> paramIndexValueMap)
        {
            List<UInt32> dspValues = new List<uint>();
            // The private Encode groups consecutive parameter indexes into blocks and returns how
            // many it made. That count goes to WriteParam as numBlocks, while dspValues holds
            // offset, length and split values for each block, with no header word.
            uint numBlocks = Encode(paramIndexValueMap, out dspValues);
            OBPMRESULT result = WriteParam(Opid, numBlocks, dspValues);
            return result;
        }


        public OBPMRESULT EncodeSaveAllParameter(byte[] currentParamArray, out List<uint> outputKeyCollection, out int numParamCount)
        {
            OBPMRESULT result = new OBPMRESULT();
            outputKeyCollection = new List<uint>();
            numParamCount = 0;
            try
            {
                // Each four bytes become one 32-bit parameter, so numParamCount counts words, not
                // halves.
                List<UInt32> curParamlist = KymeraUtilityFun.ConvertByteArrtoUInt32Arr(currentParamArray);
                numParamCount = curParamlist.Count;
                List<UInt32> outParamVals;
                // Each word becomes two values, high half first, so the body is twice
                // numParamCount long.
                MangleUnPack(curParamlist, out outParamVals);
                
                // Header word: one block with the 0x1000 flag, the same form Encode builds for its
                // own header.
                outputKeyCollection.Add(0x1001);

                // Block offset 0: the single block covers every parameter from the start.
                outputKeyCollection.Add(Convert.ToUInt32(0));

               
                // Block length in 32-bit parameters; Decode reads 2 * length values after it.
                outputKeyCollection.Add(Convert.ToUInt32(numParamCount));
                outputKeyCollection.AddRange(outParamVals.GetRange(0, outParamVals.Count));

                result.SetResult(RESULT.SUCCESS, "Encode successfully completed");
                return result;
            }
            catch (Exception e)
            {
                // On an exception the output list may already be partly filled and numParamCount
                // may already be set.
                result.SetResult(RESULT.FAILURE, e.Message);
                return result;
            }
        }


        /// <summary>
        /// Builds a block list holding only the 32-bit words of currentParamArray that differ from
        /// defaultParamArray. Example: defaults [A,B,C,D,E] and current [A,X,Y,D,Z] give blocks
        /// (1,2) and (4,1), numParamCount 3, and output [0x1002, 1, 2, hi X, lo X, hi Y, lo Y, 4,
        /// 1, hi Z, lo Z]. The defaults need at least as many words as the current array; otherwise
        /// indexing throws and the result reports failure.
        /// </summary>
        public OBPMRESULT Encode(byte[] defaultParamArray, byte[] currentParamArray, out List<uint> outputKeyCollection, out int numParamCount)
        {
            OBPMRESULT result = new OBPMRESULT();
            
            int numBlocks = 0;//To count number of blocks

            outputKeyCollection = new List<uint>();
            List<uint> inputKeyCollection = KymeraUtilityFun.ConvertByteArrtoUInt32Arr(currentParamArray);
            List<uint> defaultKeyCollection = KymeraUtilityFun.ConvertByteArrtoUInt32Arr(defaultParamArray);

            numParamCount = 0;//To count number of non-zero KEYS
            try
            {
                bool prevIterationStatus = false;
                // Starts false, so a changed word at index 0 extends a run from offset 0, and an
                // equal word at index 0 closes an empty run, which is then skipped.
                bool currIterationStatus = false;

                bool addSectionStatus = false;
                
                uint curParamId = 0;
                int startOffset = 0;
                int chunkSize = 0;
                List<int> keyDetails = new List<int>();
                for (int i = 0; i < inputKeyCollection.Count; i++)
                {
                    addSectionStatus = false;

                    prevIterationStatus = currIterationStatus ;
                    
                    // True means this word still equals its default.
                    currIterationStatus = (defaultKeyCollection[i] == inputKeyCollection[i]);

                    if (prevIterationStatus != currIterationStatus)
                    {
                        if (currIterationStatus)
                        {//Section must be added
                            // A run of changed words closes at the first equal word after it.
                            addSectionStatus = true;
                        }
                        else
                        {//Just start a new section

                            // A changed word after an equal one opens a run at this index with
                            // length 1.
                            startOffset = Convert.ToInt32(curParamId);
                            chunkSize = 1;
                        }
                    }
                    else if (false == currIterationStatus)
                    {
                        // Each further changed word in a row lengthens the open run.
                        chunkSize++;
                    }

                    if(true == addSectionStatus)
                    {

                        // chunkSize is zero when no run was open, for example after an equal word
                        // at index 0, so no empty block is recorded.
                        if (chunkSize > 0)
                        {
                            keyDetails.Add(startOffset);
                            keyDetails.Add(chunkSize);
                            numParamCount += Convert.ToInt32(chunkSize);
                            chunkSize = 0;
                        }
                    }


                    curParamId++;
                }

                // A run still open at the end of the array is recorded here, because no equal word
                // followed to close it.
                if ((false == currIterationStatus) && (startOffset <= curParamId))
                {//Chunk wasnt sent yet
                    keyDetails.Add(startOffset);
                    keyDetails.Add(chunkSize);
                    numParamCount += Convert.ToInt32(chunkSize);
                }

                numBlocks = keyDetails.Count / 2;
                // Two entries per block, with the 0x1000 flag ORed in: 2 blocks give 0x1002.
                numBlocks = numBlocks | 0x1000;

                /*First Key is the number of blocks: 2 values per block*/
                if (keyDetails.Count > 1)
                {
                    // When every word equals its default, neither a header nor any block is
                    // written and the output list stays empty.
                    outputKeyCollection.Add(Convert.ToUInt32(numBlocks));
                }
                /*For each block get the segment size as second value for that block*/
                for (int i = 0; i < keyDetails.Count; i += 2)
                {
                    //Get the key and no: of params for that chunk, 
                    //UnMangle only param values, DSP will unMangle all key values
                    //Add key value and no. of parameters along with param values
                    List<uint> mangledKeyValuePair = new List<uint>();
                    startOffset = keyDetails[i];
                    chunkSize = keyDetails[i + 1];

                    // The changed words are taken straight from the current array using the
                    // recorded offset and length.
                    mangledKeyValuePair.AddRange(inputKeyCollection.GetRange(startOffset, Convert.ToInt32(chunkSize)));

                    List<uint> unMangledKeyPairs;
                    // Each word is split into two values, so a block of length n carries 2n values
                    // after its offset and length.
                    MangleUnPack(mangledKeyValuePair, out unMangledKeyPairs);


                    outputKeyCollection.Add(Convert.ToUInt32(startOffset));
                    outputKeyCollection.Add(Convert.ToUInt32(chunkSize));
                    outputKeyCollection.AddRange(unMangledKeyPairs.GetRange(0, unMangledKeyPairs.Count));

                }


                result.SetResult(RESULT.SUCCESS, "Encode successfully completed");
                return result;
            }
            catch (Exception e)
            {
                result.SetResult(RESULT.FAILURE, e.Message);
                return result;
            }
        }

        /// <summary>
        /// Rebuilds a full parameter byte array by applying a block list, in the form Encode
        /// produces, over a copy of defaultParamArr.
        /// </summary>
        public OBPMRESULT Decode(List<uint> curParamlist , byte[] defaultParamArr, out byte[] outputParamArray, out int numParamCount, out uint numBlocks)
        {
            OBPMRESULT result = new OBPMRESULT();
            outputParamArray = new byte[defaultParamArr.Length];

            /*1. Copy the entire default param array*/
            /*2. Parse the current param and override only the values present in current param array*/

            List<uint> updatedDefaultParamList = new List<uint>();


            numParamCount = 0;//To count all params
            numBlocks = 0;

            try
            {
                int i = 0;
                int currChunkSize = 0;
                List<uint> fs = new List<uint>();
                List<uint> outfs = new List<uint> ();
                
                // The defaults are copied first, so a null list, a list of one word, or a failure
                // before the final conversion still returns the defaults unchanged.
                System.Array.Copy(defaultParamArr, outputParamArray, defaultParamArr.Length);

                if (curParamlist != null)
                {

                    // A one-word list holds only a header and carries no blocks.
                    if (curParamlist.Count > 1)
                    {/*First Add 2 default coefficients*/

                        updatedDefaultParamList = KymeraUtilityFun.ConvertByteArrtoUInt32Arr(defaultParamArr);


                        // Block count from the low 12 bits of the header; it is only reported to
                        // the caller, because the loop below is driven by the list length.
                        numBlocks = Convert.ToUInt32((NUM_BLOCKS_MASK & curParamlist[0]));
                        UInt32 bitsize = Convert.ToUInt32((BITDEPTH_MASK & curParamlist[1]));
                        // i starts at 1 to skip the header. Each pass reads an offset, a length
                        // and 2 * length values, and the loop's own i++ moves to the next offset.
                        // Tracing [0x1002,1,2,a,b,c,d,4,1,e,f]: the first pass reads offset 1,
                        // length 2 and values at 3..6; the second reads offset 4, length 1 and
                        // values at 9..10.
                        for (i = 1; i < curParamlist.Count; i++)
                        {
                            uint startingKeyValue = curParamlist[i];
                            i++;
                            uint keyLength = curParamlist[i];
                            List<uint> mangledKeyValuePair = new List<uint>();

                            // Convert.ToInt32 rounds a .5 to the even neighbour, so 0.5 + 2n
                            // always gives 2n: a length of 3 gives 6.5, which becomes 6.
                            int doubleKeySize = Convert.ToInt32(0.5 + (2 * keyLength));

                            currChunkSize = doubleKeySize;


                            fs.Clear();
                            // A list shorter than its lengths claim throws here, which ends in a
                            // failure result with the defaults returned.
                            for (int j = 0; j < doubleKeySize; j++)
                            {
                                i++;
                                fs.Add(curParamlist[i]);
                            }
                            outfs.Clear();
                            // Joins the 2n values back into n words, reversing the split in
                            // Encode.
                            ManglePack(fs, out outfs);

                            int index=0;

                            for (int j = 0; j < keyLength; j++)
                            {
                                index = Convert.ToInt32(startingKeyValue + j);
                                // Words are written at offset + j. An offset past the end of the
                                // defaults throws and the whole decode reports failure, with
                                // numParamCount counting the words already applied.
                                updatedDefaultParamList[index] = outfs[j];
                                numParamCount++;
                            }
                            
                        }

                        // Reached only when every block applied; changes held in
                        // updatedDefaultParamList are not returned if anything threw.
                        outputParamArray = ConverterUtils.ConvertUInt32ArrayToBytes(updatedDefaultParamList.ToArray<uint>());
                    }
                }


                result.SetResult(RESULT.SUCCESS, "Decode successfully completed");
            }
            catch (System.Exception e)
            {
                result.SetResult(RESULT.FAILURE, e.Message);
            }


            return result;
        }
        
        /// <summary>
        /// Groups parameter indexes into runs of consecutive ascending keys, in the dictionary's
        /// enumeration order, and returns the number of runs. Keys [3,4,5,9] give runs (3,3) and
        /// (9,1), dspValues [3, 3, hi v3, lo v3, hi v4, lo v4, hi v5, lo v5, 9, 1, hi v9, lo v9],
        /// and a return value of 2.
        /// </summary>
        private uint Encode(Dictionary<uint, uint> paramIndexValueMap, out List<UInt32> dspValues)
        {
            /* Calculate number of Chunks*/
            dspValues = new List<uint>();

            uint[] paramIds = paramIndexValueMap.Keys.ToArray<uint>(); 

            Dictionary<uint, uint> chunkMap = new Dictionary<uint, uint>();
            uint numberOfContinuousRows = 0;
            uint startKeyValue, currKeyValue, nextKeyValue;
            int j = 0;
            int i;
            for ( i = 0; i < paramIds.Count(); i++)
            {
                startKeyValue = paramIds[i];
                numberOfContinuousRows = 0;
                currKeyValue = paramIds[i];

                j = i + 1;
                while (j < paramIds.Count())
                {                    
                    nextKeyValue = paramIds[j];
                    // Unsigned subtraction: a smaller next key wraps to a large value and also
                    // ends the run, so keys [5,4] form two runs of length one.
                    if ((nextKeyValue - currKeyValue) != 1)
                    {
                        break;
                    }
                    numberOfContinuousRows++;//key value increased one row, countinue for next row check
                    currKeyValue = nextKeyValue;
                    j++;
                    
                }


                if (numberOfContinuousRows > 0)
                {
                    // Skips the keys already absorbed into this run; the loop's i++ then lands on
                    // the first key after it.
                    i = i + Convert.ToInt32(numberOfContinuousRows);
                }
                // A start key can't repeat, because keys are unique and every absorbed key is
                // skipped.
                chunkMap.Add(startKeyValue, numberOfContinuousRows + 1);//if single key value, chunk associated is 1


            }
            uint numberOfChunks = (uint)chunkMap.Count<KeyValuePair<uint, uint>>();

            dspValues = new List<uint>();
            uint startKey = 0;//Chunk StartKey
            uint chunkSize = 0;//Chunk size

            List<uint> paramArr = new List<uint>();
            foreach (KeyValuePair<uint, uint> entry in chunkMap)
            {
                /*First Key is the target param Key*/
                startKey = entry.Key;
                dspValues.Add(startKey);

                /*Second Key is the target param Key chunk size*/
                chunkSize = entry.Value;
                dspValues.Add(chunkSize);

                // Both branches collect the values for startKey up to startKey + chunkSize - 1;
                // each of those keys exists, because each was seen while building the run.
                if (chunkSize == 1)
                {
                    paramArr.Add(paramIndexValueMap[startKey]);
                }
                else
                {
                    /*Start copying param values for the given chunk*/
                    for (uint paramI = startKey; paramI < (startKey + chunkSize); paramI++)
                    {
                        paramArr.Add(paramIndexValueMap[paramI]);
                    }
                }

                /*Circulate binary data to copy into dsp buffer*/
                List<uint> outParamVals = new List<uint>();
                // Splits each value into high and low halves, so a run of n parameters adds 2n
                // values after its offset and length.
                MangleUnPack(paramArr, out outParamVals);

                for (int outI = 0; outI < outParamVals.Count(); outI++)
                {
                    dspValues.Add(outParamVals[outI]);
                }

                // Cleared so the next run starts from an empty value list.
                paramArr.Clear();
            }

            return numberOfChunks;
        }




        /// <summary>
        /// Splits each 32-bit value into its high and low 16 bits, high half first: [0x12345678,
        /// 0x0000ABCD] becomes [0x1234, 0x5678, 0x0000, 0xABCD].
        /// </summary>
        public void MangleUnPack(List<uint> lstInParamVals, out List<UInt32> lstOutParamVals)
        {
            UInt32 firstMangleVal = 0;
            UInt32 secondMangleVal = 0;
            lstOutParamVals = new List<uint>();

            /* Check and make sure that thelist has atleat on eentry*/
            if (lstInParamVals.Count > 0)
            {
                for (int i = 0; i < lstInParamVals.Count; i++)
                {
                    /* Mask and shift the value to get the MS 16bits*/
                    firstMangleVal = ((lstInParamVals[i] & 0xFFFF0000) >> 16);

                    /*Mask the value to get the LS 16bits*/
                    secondMangleVal = (lstInParamVals[i] & 0x0000FFFF);

                    lstOutParamVals.Add(firstMangleVal);
                    lstOutParamVals.Add(secondMangleVal);
                }

            }
            else
            {
                // With an empty input, the output is the same list instance as the input rather
                // than a new list.
                lstOutParamVals = lstInParamVals;
            }
         }

        /// <summary>
        /// Joins values in pairs, keeping only the low 16 bits of each: [0x1234, 0x5678] becomes
        /// [0x12345678]. An odd final value gets a zero low half, so [1, 2, 3] gives [0x00010002,
        /// 0x00030000].
        /// </summary>
        public void ManglePack(List<UInt32> lstInParamVals, out List<UInt32> lstOutParamVals)
        {
            UInt32 firstMangleVal = 0;
            UInt32 secondMangleVal = 0;
            lstOutParamVals = new List<uint>();

            /* Check and make sure that thelist has atleast two entries*/
            int nextIndex = 0;
            // A list of zero or one values yields an empty output, so a lone value is dropped.
            if (lstInParamVals.Count > 1)
            {
                for (int i = 0; i < lstInParamVals.Count; i += 2)
                {
                    firstMangleVal = ((UInt16)(lstInParamVals[i] & 0x0000FFFF));
                    
                    nextIndex = i + 1;
                    if (nextIndex < lstInParamVals.Count)
                    {
                        secondMangleVal = ((UInt16)(lstInParamVals[nextIndex] & 0x0000FFFF));
                        firstMangleVal = (firstMangleVal << 16) | secondMangleVal;
                    }
                    else
                    {
                        firstMangleVal = firstMangleVal << 16;
                    }

                    lstOutParamVals.Add(firstMangleVal);
                }
            }
        }

        /// <summary>
        /// Loads the PSID parameters from the given HTF file.
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="mapPSIDParams"></param>
        /// <returns></returns>
        public OBPMRESULT LoadHTF(string filename, out List<HTFPSIDParameter> mapPSIDParams)
        {
            // Reads the file into one HTFPSIDParameter per parsed key line, in file order.
            StreamReader htfFile = null;
            OBPMRESULT result = new OBPMRESULT();
            mapPSIDParams = new List<HTFPSIDParameter>();
            try
            {
                // A null or empty path returns INVALID_FILE without touching the file system.
                if (string.IsNullOrEmpty(filename))
                {
                    result.SetResult(RESULT.INVALID_FILE);
                    return result;
                }

                bool fileValidAsPerTemplateVersion = false;

                short maxCharsPerLine = 10000;
                // The fourth StreamReader argument is its buffer size, and ReadLine still returns
                // longer lines whole; encoding detection is off, so the file is read as UTF-8.
                using (htfFile = new StreamReader(filename, Encoding.UTF8, false, maxCharsPerLine))
                {
                    // A file with no characters returns EMPTY_FILE before any parsing.
                    if (htfFile.Peek() == -1)//empty file.
                    {
                        result.SetResult(RESULT.EMPTY_FILE);
                        return result;
                    }

                    string readInputLine = null;

                    while(htfFile.Peek() >= 0)
                    {
                        readInputLine = htfFile.ReadLine();
                        // This also drops the comment lines that SaveHTF writes above each key.
                        if (readInputLine.Length == 0 || (readInputLine.StartsWith("#")))//commented or exist line
                        {
                            continue;
                        }

                        // Checked before the = test, so the "file = audio" header marks the file
                        // valid instead of being parsed as a key; any line containing both words
                        // counts.
                        if (readInputLine.Contains("file") && readInputLine.Contains("audio"))
                        {
                            fileValidAsPerTemplateVersion = true;
                            continue;
                        }

                        if (readInputLine.Contains("="))
                        {
                            List<UInt32> inputStreamBytes = new List<uint>();

                            // Collects runs of word characters, so "0x00ABCD = [ 34 12 ]" yields
                            // the tokens 0x00ABCD, 34 and 12, while brackets, spaces and = are
                            // dropped.
                            string[] tokens = Regex.Matches(readInputLine, @"\b\w*")
                                                        .OfType<Match>()
                                                        .Select(me => me.Groups[0].Value)
                                                        .Where(value => !value.Equals(string.Empty))
                                                        .ToArray();

                            if (tokens.Length > 0)
                            {
                                //Initial Value is combination of PSID fourTuple.
                                uint tokenKey = 0;
                                bool bSuccess = false;
                                // A line whose first token does not parse is skipped entirely.
                                bSuccess = ConverterUtils.ConvertIDStrToUInt32tryParse(tokens[0], out tokenKey);

                                if (bSuccess)
                                {
                                    uint dByteStrVal = 0, dByteDefaultStrVal = 0;
                                    // The remaining tokens are taken in pairs, the first as low
                                    // byte and the second as high byte, so tokens standing for
                                    // 0x34 and 0x12 rebuild 0x1234; a lone last token is ignored,
                                    // because i stops before the final index.
                                    for (int i = 1; i < tokens.Length - 1; i += 2)
                                    {
                                        bSuccess = ConverterUtils.ConvertIDStrToUInt32tryParse(tokens[i], out dByteStrVal);
                                        // A pair whose first token fails to parse adds no word.
                                        if (bSuccess)
                                        {
                                            ConverterUtils.ConvertIDStrToUInt32tryParse(tokens[i + 1], out dByteDefaultStrVal);
                                            inputStreamBytes.Add(dByteStrVal | ((dByteDefaultStrVal) << 8));
                                        }
                                    }

                                    HTFPSIDParameter htfPSIDParam = new HTFPSIDParameter(tokenKey, inputStreamBytes);
                                    mapPSIDParams.Add(htfPSIDParam);
                                }
                            }
                        }
                            
                            
                    }
                    
                    
                }


                // Parsed parameters are still returned in mapPSIDParams when the header line was
                // missing.
                if (!fileValidAsPerTemplateVersion)
                {
                    result.SetResult(RESULT.UNSUPPORTED_AUDIO_TYPE);
                }else
                {
                    result.SetResult(RESULT.SUCCESS, RESULT.LOAD_SUCCESS.ToString());
                }

                return result;
            }
            catch (Exception ex)
            {
                // Read errors return FAILURE with the exception message, and mapPSIDParams keeps
                // the entries parsed so far.
                result.SetResult(RESULT.FAILURE, ex.Message);
                return result;
            }
        }

        /// <summary>
        /// Writes each key and its 16-bit words in the text form that LoadHTF reads back.
        /// </summary>
        public OBPMRESULT SaveHTF(string filename, EFileOperationMode fileMode, ref Dictionary<uint, List<uint>> psIDMappedBlockData)
        {
            OBPMRESULT result = new OBPMRESULT();
            StreamWriter htfFile = null;

            if (string.IsNullOrEmpty(filename))
            {
                result.SetResult(RESULT.INVALID_FILE);
                return result;
            }

            // A null dictionary throws here, outside the try, and the exception reaches the
            // caller.
            if (psIDMappedBlockData.Count == 0)
            {
                result.SetResult(RESULT.BLOCKS_EMPTY);
                return result;
            }

            string nextData, nextBlockData;
            string blockBytesData;
            uint val;

            try
            {
                // The second StreamWriter argument appends when true and overwrites otherwise.
                using (htfFile = new StreamWriter(filename, (fileMode == EFileOperationMode.Append)))
                {

                    //cannot add subsequent file =audio proceudre in same file. which will cause parser to return error. 
                    if (fileMode != EFileOperationMode.Append)
                    {
                        htfFile.WriteLine("file = audio");
                    }

                    


                    foreach (var keyValuePair in psIDMappedBlockData)
                    {
                        nextBlockData = string.Empty;
                        blockBytesData = string.Empty;

                        foreach (uint psIDStreamData in keyValuePair.Value)
                        {
                            //reverse bytes
                            val = psIDStreamData;
                            // Moves the two bytes of the low 16 bits into the positions the next
                            // lines read: 0x1234 becomes 0x123412, so the first byte written is
                            // 0x34 and the second 0x12, low byte first.
                            val = ((val >> 8) & 0xFFFF) | (val << 8);


                            nextData = string.Format("{0:X2} ", ((((val) >> 8) & 0xFF)));
                            nextBlockData += nextData;

                            nextData = string.Format("{0:X2} ", ((val) & 0xFF));
                            nextBlockData += nextData;

                            // The unswapped word is also listed as four hex digits for the comment
                            // line.
                            nextData = string.Format("{0:X4} ", (psIDStreamData));
                            blockBytesData += nextData;
                        }
                        // The leading \n writes a blank line first; both comment lines start with
                        // #, so LoadHTF skips them.
                        htfFile.WriteLine("\n# PSID=0x{0:X4}, capID=0x{1:X4}, UCID=0x{2:X4}", keyValuePair.Key, KymeraUtilityFun.ExtractCAPIDFromLogicalPskeyId(keyValuePair.Key), KymeraUtilityFun.ExtractUCIDFromLogicalPskeyId(keyValuePair.Key), blockBytesData);
                        htfFile.WriteLine("# -> [ {0} ]", blockBytesData);
                        // Data line: key 0xABCD with the word 0x1234 gives "0x00ABCD = [ 34 12 ]".
                        htfFile.WriteLine("0x{0:X6} = [ {1}]", keyValuePair.Key, nextBlockData);

                    }
                }


                result.SetResult(RESULT.SUCCESS, ERROR_CODE.NONE, "HTF file save successfully!");
                return result;
            }
            catch (System.IO.IOException e)
            {

                // Only IOException becomes HTF_FILE_CREATION_FAILED; other exceptions, such as an
                // access denial, pass to the caller.
                result.SetResult(RESULT.HTF_FILE_CREATION_FAILED, e.ToString());
                return result;
            }
        }



        private bool ComparePCAndDSP(UInt32 opID)
        {
            bool status = true;

            return status;
        }

        private OBPMRESULT ReadParam(uint opID, uint count, out List<uint> listParameters, ushort offset = 0)
        {
            OBPMRESULT result = new OBPMRESULT();
            listParameters = new List<uint>();
            // Success is set first and overwritten only when the plugin reports a failure, so
            // callers must check Result rather than the list.
            result.SetResult(RESULT.SUCCESS, "Getting parameters from device is successful");

            // count is cast to UInt16, so values above 65535 wrap; offset defaults to 0.
            CPResult readParamsCode = m_TargetDevice.ReadParam(opID, out listParameters, (UInt16)count, offset);

            if (readParamsCode.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                Logger.Instance.Log(LogMsgTypes.Error, ModelParamLogTag, readParamsCode.Description);
                result.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_GET_DATA_ONLINE, readParamsCode.Description);
            }
            return result;
        }

        private OBPMRESULT ReadDefaults(uint opID, uint count, out List<uint> listDefParameters, ushort offset = 0)
        {
            OBPMRESULT result = new OBPMRESULT();
            result.SetResult(RESULT.SUCCESS, "Getting default parameter from device is successful");
            // The out list comes straight from the plugin, and the same cast to UInt16 applies to
            // count.
            CPResult readParamsCode = m_TargetDevice.ReadDefaults(opID, out listDefParameters, (UInt16)count, offset);

            if (readParamsCode.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                Logger.Instance.Log(LogMsgTypes.Error, ModelParamLogTag, readParamsCode.Description);
                result.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_GET_DATA_ONLINE, readParamsCode.Description);
            }

            return result;
        }

        public OBPMRESULT WriteParam(uint opID, uint numBlocks, List<uint> listParam, bool bResetToDefaults = false)
        {
            OBPMRESULT result = new OBPMRESULT();
            result.SetResult(RESULT.SUCCESS, "Setting parameters to the device is successful");

            // numBlocks, the list and the reset flag pass through unchanged; the list must hold as
            // many blocks as numBlocks says, as built by UseDefaultParam or the private Encode.
            CPResult writeParamCode = m_TargetDevice.WriteParam(opID, numBlocks, listParam, bResetToDefaults);

            if (writeParamCode.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                Logger.Instance.Log(LogMsgTypes.Error, ModelParamLogTag, writeParamCode.Description);
         
                result.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_SET_DATA_ONLINE, writeParamCode.Description);
            }
            return result;
        }
        public Boolean SetProfilerState(Boolean bEnable)
        {
            bool bWrite = true;
            CPResult CPResultCode;

            // Returns false and logs when the plugin rejects the change; no exception is caught
            // here.
            CPResultCode = m_TargetDevice.SetProfilerState(bEnable);
            if (CPResultCode.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                bWrite = false;
                Logger.Instance.Log(LogMsgTypes.Error, ModelParamLogTag, CPResultCode.Description);
            }
            return bWrite;
        }

        public OBPMRESULT GetSystemChange(ref EOBPMSystemEvent eobpmSystemevt)
        {
            OBPMRESULT result = new OBPMRESULT();

            // eobpmSystemevt is filled by the plugin; on success the result is left as
            // constructed, because SetResult is called only on failure.
            CPResult systemChangeCode = m_TargetDevice.GetSystemEvent(ref eobpmSystemevt);

            if (systemChangeCode.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                Logger.Instance.Log(LogMsgTypes.Error, ModelParamLogTag, systemChangeCode.Description);
                result.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_GET_DATA_ONLINE, systemChangeCode.Description);
            }
            
            return result;
        }

        public bool IsSystemEvent(uint systemEvent)
        {
            bool bSystemEvent = false;
            try
            {
                uint mask = 0x7000;
                // True when any bit outside 0x7000 is set: 0x3000 gives false and 0x3001 gives
                // true.
                bSystemEvent = (Convert.ToBoolean(systemEvent & ~mask));
            }
            catch (System.Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Information, ModelParamLogTag, "IsSystemEvent " + e.Message);
            }
            return bSystemEvent;
        }

        public bool IsOperatorChange(EOBPMSystemEvent systemEvent)
        {
            bool status = false;
            try
            {
                uint operatorMask = 0x001f;
                uint convertedSystemEvent = (uint)systemEvent;
                // True when any of the low five bits is set: 0x0004 gives true and 0x0020 gives
                // false.
                status = (Convert.ToBoolean(convertedSystemEvent & operatorMask));
            }
            catch (System.Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Information, ModelParamLogTag, "IsOperatorChange " + e.Message);
            }
            return status;
        }

        public bool IsEndpointChange(EOBPMSystemEvent systemEvent)
        {
            bool status = false;
            try
            {
                uint endpointMask = 0x0300;
                uint convertedSystemEvent = (uint)systemEvent;
                // Tests bits 8 and 9 only.
                status = (Convert.ToBoolean(convertedSystemEvent & endpointMask));
            }
            catch (System.Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Information, ModelParamLogTag, "IsEndpointChange " + e.Message);
            }
            return status;
        }

        public bool IsConnectionChange(EOBPMSystemEvent systemEvent)
        {
            bool status = false;
            try
            {
                uint connMask = 0x0060;
                uint convertedSystemEvent = (uint)systemEvent;
                // Tests bits 5 and 6, just above the five bits IsOperatorChange tests.
                status = (Convert.ToBoolean(convertedSystemEvent & connMask));
            }
            catch (System.Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Information, ModelParamLogTag, "IsConnectionChange " + e.Message);
            }
            return status;
        }

        public bool IsUseCaseChange(EOBPMSystemEvent systemEvent)
        {
            bool status = false;
            try
            {
                // This and the following flag tests return true when the named flag is set in
                // systemEvent, alone or together with other flags.
                status = (Convert.ToBoolean(systemEvent & EOBPMSystemEvent.OBPM_SYS_EVENT_UCID_CHANGE));
            }
            catch (System.Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Information, ModelParamLogTag, "IsUseCaseChange " + e.Message);
            }
            return status;
        }

        public bool IsPersistenceAvailable(EOBPMSystemEvent systemEvent)
        {
            bool status = false;
            try
            {
                status = (Convert.ToBoolean(systemEvent & EOBPMSystemEvent.OBPM_SYS_EVENT_PS_READY));
            }
            catch (System.Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Information, ModelParamLogTag, "IsPersistenceAvailable " + e.Message);
            }
            return status;
        }

        public bool IsLicensingAvailable(EOBPMSystemEvent systemEvent)
        {
            bool status = false;
            try
            {
                status = (Convert.ToBoolean(systemEvent & EOBPMSystemEvent.OBPM_SYS_EVENT_LICENCE_READY));
            }
            catch (System.Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Information, ModelParamLogTag, "IsLicensingAvailable " + e.Message);
            }
            return status;
        }

        public bool IsMIPSEnabled(EOBPMSystemEvent systemEvent)
        {
            bool status = false;
            try
            {
                status = (Convert.ToBoolean(systemEvent & EOBPMSystemEvent.OBPM_SYS_EVENT_MIPS_AVAILABLE));
            }
            catch (System.Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Information, ModelParamLogTag, "IsMIPSEnabled " + e.Message);
            }
            return status;
        }

        /// <summary>
        /// Collect the terminals for the passed on operator from connection manager and update the module names for consumer usage 
        /// </summary>
        /// <param name="mapConnections"></param>
        /// <param name="opIDModuleNamesMap"></param>
        /// <param name="mapTerminalConnections"></param>
        /// <returns></returns>
        public bool GetTerminalInfo(Dictionary<uint, structConnection> mapConnections, 
                                    Dictionary<uint, string> opIDModuleNamesMap,
                                    out Dictionary<UInt16, structTerminal> mapTerminalConnections)
        {
            // Returns true only when more than one entry was added; each connection adds two, so
            // one complete connection is enough.
            bool status = false;
            mapTerminalConnections = new Dictionary<UInt16, structTerminal>();
            
            try
            {
                structConnection nextConnection = new structConnection();
                UInt16 nextOPID = 0;
                bool bIsOP = false;
                structTerminal nextTerminal = new structTerminal();

                nextTerminal.szTermName = "UNKNOWN";
                // Keeps the bits that identify an operator: 0xC046 & 0x5FC0 is 0x4040, which is
                // then looked up in opIDModuleNamesMap.
                UInt16 opMask = 0x5FC0;

                foreach (KeyValuePair<uint, structConnection> nextPair in mapConnections)
                {
                    nextConnection = nextPair.Value;

                    // Describes the source side: a known operator gets its module name, and
                    // anything else is queried from the device as an endpoint.
                    nextOPID = (UInt16)(nextConnection.Source & opMask); // 0x5FC0

                    bIsOP = false;
                    if (opIDModuleNamesMap.ContainsKey(nextOPID))
                    {
                        bIsOP = true;
                    }

                    if (!bIsOP)
                    {
                        GetEndPointInfo(nextConnection.Source, ref nextTerminal);
                    }
                    else
                    {
                        // Operators take the unknown end type and their module name.
                        nextTerminal.usEndType = TER_TYPE_UNKNOWN;
                        nextTerminal.szTermName = "";
                        if (opIDModuleNamesMap.ContainsKey(nextOPID))
                        {
                            nextTerminal.szTermName = opIDModuleNamesMap[nextOPID];
                        }
                        
                    }


                    // Stored under the sink ID, with the sink's own terminal number (low six bits)
                    // and the source ID as the peer, so each entry describes what the keyed
                    // terminal is connected to.
                    nextTerminal.usTermNum = (UInt16)(nextConnection.Snk & 0x3f); // Snk terminal or sink terminal, 0x4006
                    nextTerminal.usTermID = nextConnection.Source;

                    //source sink value can have the same terminal ID, but refers to diff nodes.     
                    mapTerminalConnections.Add(nextConnection.Snk, nextTerminal);




                    // The same steps describe the sink side, which is stored under the source ID.
                    nextOPID = (UInt16)(nextConnection.Snk & opMask); // 0x5FC0
                    bIsOP = false;
                    if (opIDModuleNamesMap.ContainsKey(nextOPID))
                    {
                        bIsOP = true;
                    }

                    if (!bIsOP)
                    {
                        GetEndPointInfo(nextConnection.Snk, ref nextTerminal);
                    }
                    else
                    {
                        nextTerminal.usEndType = TER_TYPE_UNKNOWN;
                        nextTerminal.szTermName = "";
                        if (opIDModuleNamesMap.ContainsKey(nextOPID))
                        {
                            nextTerminal.szTermName = opIDModuleNamesMap[nextOPID];
                        }

                    }
                    nextTerminal.usTermNum = (UInt16)(nextConnection.Source & 0x3f); // source terminal 0x8006
                    // Dictionary.Add throws on a repeated key; the catch logs it, leaving status
                    // false and the map holding the entries added so far.
                    nextTerminal.usTermID = nextConnection.Snk;
                    //source and sink value should also have the same terminal ID, but refers to diff nodes. 
                    mapTerminalConnections.Add(nextConnection.Source, nextTerminal);
                }

                if (mapTerminalConnections.LongCount<KeyValuePair<UInt16, structTerminal>>() > 1)
                {
                    status = true;
                }
            }
            catch (System.Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Information, ModelParamLogTag, "GetTerminalInfo " + e.Message);
            }
            return status;

        }

        /// <summary>
        /// Names a terminal from the first capability whose OPID equals the terminal's operator
        /// bits; with no match the name stays empty.
        /// </summary>
        private void GetOpTerminalName(UInt16 terminalID, List<CapabilityData> capData, ref structTerminal stTerminal)
        {
            UInt16 opMask = 0x5FC0;
            UInt16 opID = (UInt16)(terminalID & opMask);

            stTerminal.usEndType = TER_TYPE_UNKNOWN;
            stTerminal.szTermName = "";
            for (int index = 0; index < capData.LongCount<CapabilityData>(); index++)
            {
                CapabilityData nextCap = capData[index];

                if (nextCap.OPID == opID)
                {
                    stTerminal.szTermName = nextCap.CapabilityName;
                    break;
                }
            }
        }

        /// <summary>
        /// Takes the third value of the plugin's endpoint reply as the end type and maps it to a
        /// name through stEndpointTypesMap; an empty reply or an unmapped type leaves the name as
        /// it was.
        /// </summary>
        private void GetEndPointInfo(ushort endpointID, ref structTerminal stTerminal)
        {
            List<uint> epInfo;
            m_TargetDevice.GetEndpointInfo(endpointID, out epInfo);            
            
            if (epInfo.LongCount<uint>() > 0)
            {
                stTerminal.usEndType = (ushort)epInfo[2];
                ESTREAM_DEVICE nEndPoint = (ESTREAM_DEVICE)stTerminal.usEndType;

                if (EndPointTerminal.stEndpointTypesMap.ContainsKey(nEndPoint))
                {
                    stTerminal.szTermName = EndPointTerminal.stEndpointTypesMap[nEndPoint];
                }
            }
        }

        /// <summary>
        /// Splits the entries that belong to opID into source and sink lists of display strings,
        /// each ordered by terminal number; opID must already be masked with 0x5FC0 to match.
        /// </summary>
        public void GetSrcSnkTerminals(Dictionary<UInt16, structTerminal> mapTerminalConnections,
                                                 out List<string> listSrcTermNames, out List<string> listSnkTermNames,
                                                 UInt16 opID)
        {
            SortedDictionary<UInt16, structTerminal> mapSrcTerminals = new SortedDictionary<ushort, structTerminal>();
            SortedDictionary<UInt16, structTerminal> mapSnkTerminals = new SortedDictionary<ushort, structTerminal>();

            UInt16 nextOpID, nextOpIDBitMask, nextTermID, nextIndex;

            foreach (KeyValuePair<UInt16, structTerminal> nextPair in mapTerminalConnections)
            {
                // Key 0xC046 gives operator 0x4040, the sink bit set and terminal 6.
                nextOpID = (UInt16)(nextPair.Key & 0x5FC0);

                if (nextOpID == opID)
                {
                    //choose only the SNK or SRC terminals of the input operator 
                    nextOpIDBitMask = (UInt16)(nextPair.Key & 0x8000);
                    if (nextOpIDBitMask > 0)
                    {//add sink terminals.we also need to cache the source and sink terminals seperately, since each of them should not be confused with each other. we will display in the same order
                        nextTermID = (UInt16)(nextPair.Key & 0x3F);
                        // SortedDictionary.Add throws when two entries share a terminal number,
                        // and nothing here catches it.
                        mapSnkTerminals.Add(nextTermID, nextPair.Value);
                    }
                    else
                    {
                        nextIndex = (UInt16)(nextPair.Key & 0x3F); // to get from the terminal id
                        mapSrcTerminals.Add(nextIndex, nextPair.Value);
                    }

                }
            }

            //now that we have cached terminals in sorted ID, display it on consumer side in that order.
            listSrcTermNames = new List<string>();
            structTerminal nextTerminal;
            // Reused for each terminal; FormatTerminal assigns it on every path, so no earlier
            // text carries over.
            string nextTerminalName = "";
            foreach (KeyValuePair<UInt16, structTerminal> nextPair in mapSrcTerminals)
            {
                nextTerminal = nextPair.Value;
                FormatTerminal(nextTerminal, ref nextTerminalName);
                listSrcTermNames.Add(nextTerminalName);
            }

            listSnkTermNames = new List<string>();
            foreach (KeyValuePair<UInt16, structTerminal> nextPair in mapSnkTerminals)
            {
                nextTerminal = nextPair.Value;
                FormatTerminal(nextTerminal, ref nextTerminalName);
                listSnkTermNames.Add(nextTerminalName);
            }
        }

        /// <summary>
        /// Operator format needs bit 14 set. Bit 13 without bit 14 gives endpoint format,
        /// any other non-zero ID gives "UNK", and 0 gives an empty string.
        /// </summary>
        private void FormatTerminal(structTerminal stTerm, ref string strData)
        {
            // Formats by the peer ID held in usTermID, prefixed with the keyed terminal's own
            // number.
            UInt16 termID = stTerm.usTermID;

            UInt16 operatorAddress = 0;
            UInt16 terminalNum = 0;
            bool bIsOP = Convert.ToBoolean(termID & StreamEPConstants.STREAM_EP_OP_BIT);

            if (bIsOP)
            {
                operatorAddress = (UInt16)(termID & StreamEPConstants.STREAM_EP_OPID_MASK);
                terminalNum = (UInt16)(termID & StreamEPConstants.STREAM_EP_CHAN_MASK);          // terminal number
                // The operator bit is ORed back into the masked address, and the name goes on a
                // second line.
                strData = string.Format("{0}) OP:0x{1:X4},{2}\n{3}", stTerm.usTermNum, (operatorAddress | StreamEPConstants.STREAM_EP_OP_BIT), terminalNum, stTerm.szTermName);
                return;
            }


            if (Convert.ToBoolean(termID & StreamEPConstants.STREAM_EP_EP_BIT))
            {
                operatorAddress = (UInt16)(termID & StreamEPConstants.STREAM_EP_EXT_ID_MASK);
                // The endpoint line shows only the extended ID bits of termID, with the name on a
                // second line.
                strData = string.Format("{0}) EP:0x{1:X4}\n{2}", stTerm.usTermNum, operatorAddress, stTerm.szTermName);
                return;
            }

            if (Convert.ToBoolean(termID))
            {
                strData = string.Format("{0}) UNK:0x{1:X4}", stTerm.usTermNum, termID);
            }
            else
            {
                strData = "";
            }


            // Logged only for IDs that are neither operator nor endpoint, including 0.
            Logger.Instance.Log(LogMsgTypes.Information, ModelParamLogTag, "Terminal type: Neither Operator or Endpoint");
            
        }

        #endregion class methods & properties
    }
}
