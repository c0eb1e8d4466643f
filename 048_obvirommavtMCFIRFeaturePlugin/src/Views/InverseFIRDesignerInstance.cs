/*
 * Builds an inverse FIR filter through a COM designer object from two recordings: a reference
 * white-noise signal taken from an embedded resource and a WAV file the user recorded.
 * LoadRecordedFile writes the reference to a temporary file, reads normalized samples from both
 * files, sizes the library from the recording's sample rate through InitializeLibrary, and passes
 * both sample sets in. SetInvFIRConfigData sends the design parameters held in the UI data object.
 * The getters then copy original, compensated and inverse responses, or fixed-point DSP
 * coefficients, out of fixed 4096-element buffers. Every native call reports status through an int
 * where 0 means success, and that status is turned into a CSimResult.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using IIRInterOp;
using inv_FIR_designer_COMInterOp;
using obviro.mm.avt.Diagnostics.Logging;
using WaveFileLibrary; 

namespace obviro.mm.avt.MC_FIR_FeaturePlugin.Views
{
    /// <summary>
    /// Keeps one native designer object for its whole lifetime, together with the UI parameter
    /// object whose InvFirLen sets how many time-domain coefficients are returned.
    /// </summary>
    class InverseFIRDesignerInstance
    {
        #region Internal/Private methods

        /// <summary>
        /// Sets the frequency-point count passed to the library and the capacity of every temporary
        /// result buffer. The frequency getters keep only 4096 / 2 + 1 = 2049 of these entries.
        /// </summary>
        const uint CSIM_LIBRARY_FREQ_POINTS = 4096;
        /// <summary>
        /// Multiplied by the recorded file's sample rate to give the maximum wave length, so 20 ×
        /// 48000 Hz = 960000 samples.
        /// </summary>
        const uint CSIM_LIBRARY_WAV_LEN_TIME = 20;

        private const String _TAG = "InverseFIRDesignerViewModel";

        /// <summary>
        /// Written only by LoadRecordedFile, and it reflects the status of the last
        /// SetRecordedWhiteNoise call.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// Reader for the temporary copy of the embedded reference signal. LoadRecordedFile closes
        /// it once the samples have been handed to the library.
        /// </summary>
        private WAVFileReader m_refWavFile;
        private WAVFileReader m_wavFile;
        /// <summary>
        /// Created in the constructor and closed only in the finalizer, so one native designer
        /// serves every load and query made on this instance.
        /// </summary>
        private InvFIRDesigner _csimObj;
        private ILogger _logger;
        /// <summary>
        /// Supplies the design parameters and InvFirLen. InitializeUIData replaces it, and
        /// SetInvFIRConfigData creates a default instance when it is null.
        /// </summary>
        private CalibrationView.InverseFIRUIData _uiPersistData;

        public CalibrationView.InverseFIRUIData UIData
        {
            get { return _uiPersistData; }
        }
        public bool IsInitialized { get { return _isInitialized; } }


        public InverseFIRDesignerInstance()
        {
            _isInitialized = false;
            _logger = obviro.mm.avt.Diagnostics.Logging.Logger.Instance;
            _csimObj = new InvFIRDesigner();
            _uiPersistData = new CalibrationView.InverseFIRUIData();
        }

        /// <summary>
        /// Closes the native object when the instance is collected. Exceptions are swallowed
        /// because an exception thrown from a finalizer would end the process.
        /// </summary>
        ~InverseFIRDesignerInstance()
        {
            try
            {
                if (_csimObj != null)
                {
                    _csimObj.Close();
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Function to config CSIM
        /// </summary>
        /// <param name="maxWavDataLen">Max wav data length</param>
        /// <param name="numFreqzPoints">points in freq domain</param>
        /// <returns></returns>
        internal CSimResult InitializeLibrary(uint maxWavDataLen, uint numFreqzPoints)
        {
            // When the library reports 0, this freshly constructed result is returned without
            // changes.
            CSimResult ret = new CSimResult();
            // Starts nonzero, so the call counts as a failure unless the library writes 0.
            int errorVal = -1;
            //Initialize the library before performing
            _csimObj.InitializeLibrary(maxWavDataLen, numFreqzPoints, ref errorVal);
            if (errorVal == 0)
                return ret;
            else
                ret.SetResult(CSimResult.RESULT_TYPE.ERROR, (CSimResult.ERROR_CODE)errorVal,
                "Error initializing csim library. Code: " + ((CSimResult.ERROR_CODE)errorVal));
            return ret;
        }

        internal void InitializeUIData(ref CalibrationView.InverseFIRUIData uiPersistData)
        {
            // Only the field is assigned, so the ref parameter leaves the caller's variable
            // unchanged. Later parameter and coefficient calls read this object.
            _uiPersistData = uiPersistData;
        }

        internal bool LoadRecordedFile(String fileName, out uint samplingRate)
        {
            samplingRate = 0;
            CSimResult errRes = new CSimResult();
            int errorVal = -1;
            // extract the white_Noise.wav into a temporary location
            String tempWhiteNoiseFile = System.IO.Path.GetTempFileName();
            System.IO.Stream s = Properties.Resources.white_prefix;

            using (System.IO.BinaryWriter sww = new System.IO.BinaryWriter(System.IO.File.Open(tempWhiteNoiseFile, System.IO.FileMode.Create)))
            {
                // Rewinds the resource stream so the whole embedded reference is copied, starting
                // at byte 0.
                s.Seek(0, System.IO.SeekOrigin.Begin);
                Byte[] buffer = new Byte[s.Length];
                s.Read(buffer, 0, (int)s.Length);
                sww.Write(buffer);
            }
            

            // The reference samples are read from the temporary copy, because the reader is opened
            // by file path.
            m_refWavFile = WAVFileReader.GetInstance(tempWhiteNoiseFile);

            // load the selected wav file into memory
            m_wavFile = WAVFileReader.GetInstance(fileName);

            List<double> whiteNoiseData = null;
            List<double> recordedData = null;
            // Any exception while reading samples returns false. samplingRate is still 0 at that
            // point and the library has not been initialized.
            try
            {
                whiteNoiseData =  m_refWavFile.GetNormalizedSamples();
                recordedData = m_wavFile.GetNormalizedSamples();
            }
            catch
            {
                return false;
            }

            // The sample rate comes from the user's recording, not from the reference file. It is
            // returned to the caller and also sizes the library.
            samplingRate = m_wavFile.SampleRate;
            errRes = InitializeLibrary(CSIM_LIBRARY_WAV_LEN_TIME * samplingRate,
                                                    CSIM_LIBRARY_FREQ_POINTS);
            // If initialization fails, the method returns before the samples are passed in, and
            // _isInitialized keeps whatever value it had before.
            if (errRes.Code != CSimResult.ERROR_CODE.SUCCESS)
            {
                _logger.Log(LogMsgTypes.Error, _TAG, "Unable to initialize csim library!");
                return false;
            }

            double[] whiteNoiseArray = whiteNoiseData.ToArray();
            double[] recordedArray = recordedData.ToArray();
            // Passes each sample set with its own count, so the reference and the recording may
            // differ in length.
            _csimObj.SetRecordedWhiteNoise((uint)whiteNoiseData.Count, ref whiteNoiseArray,
                                                    (uint)recordedData.Count, ref recordedArray, ref errorVal);
            // Both readers are closed and the temporary file is deleted before the status is
            // checked, so this clean-up runs on success and on failure alike. A failed delete is
            // ignored.
            m_refWavFile.Close();
            m_wavFile.Close();
            if (System.IO.File.Exists(tempWhiteNoiseFile))
            {
                try
                {
                    System.IO.File.Delete(tempWhiteNoiseFile);
                }
                catch
                {
                    
                }
            }
            // The success flag depends only on SetRecordedWhiteNoise, because any earlier failure
            // has already returned.
            if (errorVal == 0)
            {
                _isInitialized = true;
                return true;
            }
            _isInitialized = false;
            return false;
        }

        internal CSimResult SetInvFIRConfigData()
        {
            /*Set parameters to config Inv FIR Designer*/
            CSimResult ret = new CSimResult();
            // Falls back to a default parameter object, so the native call always receives values.
            if (_uiPersistData == null)
                _uiPersistData = new CalibrationView.InverseFIRUIData();
            int errorVal = -1;
            // Sends start, stop, gain limits, offset, regularization strength and inverse length
            // in one call. The designer therefore has these values before the response getters
            // run.
            _csimObj.SetInvFIRConfigData(_uiPersistData.Start, _uiPersistData.Stop,
                                        _uiPersistData.Max_Gain, _uiPersistData.Min_Gain, 
                                        _uiPersistData.Offset, _uiPersistData.Regularization_Strength, 
                                        _uiPersistData.InvFirLen, ref errorVal);
            if (errorVal == 0)
                return ret;
            else
                ret.SetResult(CSimResult.RESULT_TYPE.ERROR, (CSimResult.ERROR_CODE)errorVal,
                "Error setting inv config data. Code: " + ((CSimResult.ERROR_CODE)errorVal));
            return ret;
        }

        internal CSimResult GetOrigTimeDomainCoeffs(out double[] IRCoeffs)
        {
            CSimResult ret = new CSimResult();
            IRCoeffs = null;
            
            // len goes in as the buffer capacity (4096), and the library may write a different
            // length back.
            uint len = CSIM_LIBRARY_FREQ_POINTS; 
            var tmpArray = new double[len];
            int errorVal = -1;

            _csimObj.GetOrigTimeDomainCoeffs(ref tmpArray, ref len, ref errorVal);
            if (errorVal != 0)
            {
                ret.SetResult(CSimResult.RESULT_TYPE.ERROR, (CSimResult.ERROR_CODE)errorVal,
                            "Error getting original time domain coeffs. Code: " + ((CSimResult.ERROR_CODE)errorVal));
                _logger.Log(LogMsgTypes.Error,_TAG ,"Error getting original time domain coeffs. Code: " + ((CSimResult.ERROR_CODE)errorVal));
                return ret;
            }
            // The result is cut to InvFirLen, and the length returned by the library is ignored.
            // If InvFirLen is greater than 4096, Array.Copy throws an ArgumentException.
            IRCoeffs = new double[_uiPersistData.InvFirLen];
            Array.Copy(tmpArray, IRCoeffs, _uiPersistData.InvFirLen);
           
            return ret; 
        }

        internal CSimResult GetCompTimeDomainCoeffs(out double[] compIRCoeffs)
        {
            CSimResult ret = new CSimResult();
            compIRCoeffs = null;
           
            // len serves as both the capacity and the length the library writes back, as in
            // GetOrigTimeDomainCoeffs.
            uint len = CSIM_LIBRARY_FREQ_POINTS; 
            var tmpArray = new double[len];

            int errorVal = -1;

            _csimObj.GetCompTimeDomainCoeffs(ref tmpArray, ref len, ref errorVal);
            if (errorVal != 0)
            {
                ret.SetResult(CSimResult.RESULT_TYPE.ERROR, (CSimResult.ERROR_CODE)errorVal,
                            "Error getting compensated impulse response coeffs. Code: " + ((CSimResult.ERROR_CODE)errorVal));
                _logger.Log(LogMsgTypes.Error, _TAG, "Error getting compensated impulse response coeffs. Code: " + (CSimResult.ERROR_CODE)errorVal);
                return ret;
            }
            // Truncated to the first InvFirLen values, the same rule GetOrigTimeDomainCoeffs uses.
            compIRCoeffs = new double[_uiPersistData.InvFirLen];
            Array.Copy(tmpArray, compIRCoeffs, _uiPersistData.InvFirLen);
           
            
            return ret;
        }

        internal CSimResult GetOrigFreqDomainResp(out double[] magResp, out double[] phaseResp,
                                                        out double[] freqVector)
        {
            CSimResult ret = new CSimResult();
            magResp     = null;
            phaseResp   = null;
            freqVector  = null;

            // Each of the three buffers has its own in/out length, so the library can report
            // magnitude, phase and frequency lengths separately.
            uint magRespLen = CSIM_LIBRARY_FREQ_POINTS;
            var tmpMagArray = new double[magRespLen];

            uint phaseRespLen = CSIM_LIBRARY_FREQ_POINTS;
            var tmpPhaseArray = new double[phaseRespLen];

            uint freqVectorLen = CSIM_LIBRARY_FREQ_POINTS;
            var tmpFrqArray = new double[freqVectorLen]; 

            int errorVal = -1;

            _csimObj.GetOrigFreqDomainResp(ref tmpMagArray, ref magRespLen, 
								ref tmpPhaseArray, ref phaseRespLen, 
								ref tmpFrqArray, ref freqVectorLen, ref errorVal);
            if (errorVal != 0)
            {
                ret.SetResult(CSimResult.RESULT_TYPE.ERROR, (CSimResult.ERROR_CODE)errorVal,
                            "Error getting original phase response. Code: " + ((CSimResult.ERROR_CODE)errorVal));
                _logger.Log(LogMsgTypes.Error, _TAG, "Error getting original phase response. Code: " + (CSimResult.ERROR_CODE)errorVal);
                return ret;
            }

                // Keeps only the first half plus one entry of each array, using the length the
                // library returned. For example, 4096 returned points give 2049 entries, the
                // non-redundant bins of a real signal's N-point spectrum.
                magResp = new double[magRespLen / 2 + 1];
                Array.Copy(tmpMagArray, magResp, magRespLen / 2 + 1);

                phaseResp = new double[phaseRespLen / 2 + 1];
                Array.Copy(tmpPhaseArray, phaseResp, phaseRespLen / 2 + 1);

                freqVector = new double[freqVectorLen / 2 + 1];
                Array.Copy(tmpFrqArray, freqVector, freqVectorLen / 2 + 1);

            return ret; 
        }

        /// <summary>
        /// Returns magnitude, phase and frequency vectors from the compensated frequency response.
        /// It uses the same half-plus-one trimming as GetOrigFreqDomainResp.
        /// </summary>
        internal CSimResult GetCompPhaseRespCoeffs(out double[] compMagResp, out double[] compPhaseResp,
                                                         out double[] freqVector)
        {
            CSimResult ret = new CSimResult();
            compMagResp     = null;
            compPhaseResp   = null;
            freqVector = null;

            uint magRespLen = CSIM_LIBRARY_FREQ_POINTS;
            var tmpMagArray = new double[magRespLen];

            uint phaseRespLen = CSIM_LIBRARY_FREQ_POINTS;
            var tmpPhaseArray = new double[phaseRespLen];

            uint freqVectorLen = CSIM_LIBRARY_FREQ_POINTS;
            var tmpFrqArray = new double[freqVectorLen];

            int errorVal = -1;

            _csimObj.GetCompFreqDomainResp(ref tmpMagArray, ref magRespLen, ref tmpPhaseArray, 
								ref phaseRespLen, ref tmpFrqArray, ref freqVectorLen, ref errorVal);
            if (errorVal != 0)
            {
                ret.SetResult(CSimResult.RESULT_TYPE.ERROR, (CSimResult.ERROR_CODE)errorVal,
                            "Error getting compensated phase response. Code: " + ((CSimResult.ERROR_CODE)errorVal));
                _logger.Log(LogMsgTypes.Error, _TAG, "Error getting compensated phase response. Code: " + (CSimResult.ERROR_CODE)errorVal);

                return ret;
            }

            // If the library returns 4096, each output array here holds 4096 / 2 + 1 = 2049
            // values.
            compMagResp = new double[magRespLen / 2 + 1];
            Array.Copy(tmpMagArray, compMagResp, magRespLen / 2 + 1);

            compPhaseResp = new double[phaseRespLen / 2 + 1];
            Array.Copy(tmpPhaseArray, compPhaseResp, phaseRespLen / 2 + 1);

            freqVector = new double[freqVectorLen / 2 + 1];
            Array.Copy(tmpFrqArray, freqVector, freqVectorLen / 2 + 1);

            return ret; 
        }


        /// <summary>
        /// Function to obtain time domain impulse response coeffs of Inv FIR
        /// </summary>
        /// <param name="invTimeCoeffs">Inv IR Time domain coeffs</param>
        /// <returns></returns>
        internal CSimResult GetInvFIRTimeDomainCoeffs(out double[] invTimeCoeffs)
        {
            CSimResult ret = new CSimResult();
            invTimeCoeffs = null;
            
            uint len = CSIM_LIBRARY_FREQ_POINTS; 
            // The buffer holds 4096 values, but the library returns the actual length in len.
            var tmpArray = new double[CSIM_LIBRARY_FREQ_POINTS];
            int errorVal = -1;

            _csimObj.GetInvFIRTimeDomainCoeffs(ref tmpArray, ref len, ref errorVal);
            if (errorVal != 0)
            {
                ret.SetResult(CSimResult.RESULT_TYPE.ERROR, (CSimResult.ERROR_CODE)errorVal,
                            "Error getting inv impulse response coeffs. Code: " + ((CSimResult.ERROR_CODE)errorVal));
                _logger.Log(LogMsgTypes.Error, _TAG, "Error getting inv impulse response coeffs. Code: " + (CSimResult.ERROR_CODE)errorVal);

                return ret;
            }
            // Unlike the original and compensated time-domain getters, this copies all len values
            // the library returned rather than InvFirLen values.
            invTimeCoeffs = new double[len];
            Array.Copy(tmpArray, invTimeCoeffs, len);
            
            return ret;
        }

        /// <summary>
        /// Function to obtain magnitude response of Inv FIR
        /// </summary>
        /// <param name="magResp">magnitude of impulse response</param>
        /// <param name="phaseResp">phase of impulse response</param>
        /// <param name="freqVector">Freq Vector</param>
        /// <returns></returns>
        internal CSimResult GetInvFIRFreqDomainResp(out double[] magResp, out double[] phaseResp,
                                                            out double[] freqVector)
        {
            CSimResult ret = new CSimResult();
            magResp     = null;
            phaseResp   = null;
            freqVector  = null;

            uint magRespLen = CSIM_LIBRARY_FREQ_POINTS;
            var tmpMagArray = new double[magRespLen];

            uint phaseRespLen = CSIM_LIBRARY_FREQ_POINTS;
            var tmpPhaseArray = new double[phaseRespLen];

            uint freqVectorLen = CSIM_LIBRARY_FREQ_POINTS;
            var tmpFrqArray = new double[freqVectorLen]; 

            int errorVal = -1;

            _csimObj.GetInvFIRFreqDomainResp(ref tmpMagArray, ref magRespLen, 
										ref tmpPhaseArray, ref phaseRespLen, 
										ref tmpFrqArray, ref freqVectorLen, ref errorVal);
            if (errorVal != 0)
            {
                ret.SetResult(CSimResult.RESULT_TYPE.ERROR, (CSimResult.ERROR_CODE)errorVal,
                            "Error getting inv phase response. Code: " + ((CSimResult.ERROR_CODE)errorVal));
                _logger.Log(LogMsgTypes.Error, _TAG, "Error getting inv phase response. Code: " + (CSimResult.ERROR_CODE)errorVal);

                return ret;
            }

            // Trimmed to returned length / 2 + 1, the same as the other two frequency-domain
            // getters.
            magResp = new double[magRespLen / 2 + 1];
            Array.Copy(tmpMagArray, magResp, magRespLen / 2 + 1);

            phaseResp = new double[phaseRespLen / 2 + 1];
            Array.Copy(tmpPhaseArray, phaseResp, phaseRespLen / 2 + 1);

            freqVector = new double[freqVectorLen / 2 + 1];
            Array.Copy(tmpFrqArray, freqVector, freqVectorLen / 2 + 1);
           
            return ret; 
        }

        /// <summary>
        /// Asks the library to quantize the inverse filter into firLen 32-bit integers, using the
        /// given coefficient width and Q factor. The buffer is sized by the caller's firLen, and
        /// the same length is copied out.
        /// </summary>
        internal CSimResult GetDspCoeffs_32(uint coeffWidth, ushort qFactor, ushort firLen, out int[] firCoeffs)
        {
            CSimResult ret = new CSimResult();
            firCoeffs = null;

            ushort _firLen = firLen; 
            // The library writes into this caller-sized buffer, and it receives firLen as its
            // capacity.
            var tmpArray = new Int32[firLen];
            int errorVal = -1;

            _csimObj.GetDspFIRConfig_32 (coeffWidth, qFactor, _firLen, ref tmpArray, ref errorVal);
            if (errorVal != 0)
            {
                ret.SetResult(CSimResult.RESULT_TYPE.ERROR, (CSimResult.ERROR_CODE)errorVal,
                            "Error getting 32-bit DSP FIR coeffs. Code: " + ((CSimResult.ERROR_CODE)errorVal));
                _logger.Log(LogMsgTypes.Error, _TAG, "Error getting 32-bit DSP FIR coeffs. Code: " + (CSimResult.ERROR_CODE)errorVal);
                return ret;
            }
            // On success, the output array holds exactly firLen values, so a firLen of 0 gives an
            // empty array.
            firCoeffs = new Int32[_firLen];
            Array.Copy(tmpArray, firCoeffs, _firLen);
            
            // firLen is passed by value, so this assignment does not reach the caller.
            firLen = _firLen;
            return ret;
        }

        /// <summary>
        /// The 16-bit version of GetDspCoeffs_32. It has the same sizing and copying rules, but
        /// returns Int16 values.
        /// </summary>
        internal CSimResult GetDspCoeffs_16(uint coeffWidth, ushort qFactor, ushort firLen, out Int16[] firCoeffs)
        {
            CSimResult ret = new CSimResult();
            firCoeffs = null;

            ushort _firLen = firLen;
            // Sized by the caller's firLen, the same as the 32-bit buffer.
            var tmpArray = new Int16[firLen];
            int errorVal = -1;

            _csimObj.GetDspFIRConfig_16(coeffWidth, qFactor, _firLen, ref tmpArray, ref errorVal);
            if (errorVal != 0)
            {
                ret.SetResult(CSimResult.RESULT_TYPE.ERROR, (CSimResult.ERROR_CODE)errorVal,
                            "Error getting 16-bit DSP FIR coeffs. Code: " + ((CSimResult.ERROR_CODE)errorVal));
                _logger.Log(LogMsgTypes.Error, _TAG, "Error getting 16-bit DSP FIR coeffs. Code: " + (CSimResult.ERROR_CODE)errorVal);
                return ret;
            }
            // The output length equals the firLen the caller requested.
            firCoeffs = new Int16[_firLen];
            Array.Copy(tmpArray, firCoeffs, _firLen);

            firLen = _firLen;
            return ret;
        }

        #endregion Internal/Private methods
    }
    
}
