/*
 * Holds a frequency-response mask for a receive path and a send path: a free-text description,
 * y-axis settings for each path, and an upper and a lower limit curve for each path. ToString
 * writes all of this as line-based text, and Parse reads that text back with a small state
 * machine, so SaveToFile and LoadFromFile are round trips through those two methods. Both
 * constructors and Parse go through DoInit, which replaces every parameter object, so a reference
 * to an old GraphicParameter or MaskParameter held elsewhere no longer follows the mask after a
 * load. The consistency checks and the averaging methods work on the limit curves and use each
 * path's y-axis minimum as the floor below the lower curve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;

namespace obviro.mm.avt.IIRCustomControls.MaskControls
{
    public class Mask
    {
        /// <summary>
        /// Parse finds these headers with IndexOf, so a header matches anywhere inside a line, not
        /// just at its start.
        /// </summary>
        public const string GRAPHIC_CONFIG_START = "Graphic configurations:";        
        public const string MASK_CONFIG_START = "Mask:";
        public const string GRAPHIC_RECIEVE_START = "Receive:";
        public const string GRAPHIC_SEND_START = "Send:";
        public const string MASK_RECIEVE_UPPER_START = "receive upper limit";
        public const string MASK_SEND_UPPER_START = "send upper limit";
        public const string MASK_RECIEVE_LOWER_START = "receive lower limit";
        public const string MASK_SEND_LOWER_START = "send lower limit";

        /// <summary>
        /// Description of mask, may contain multiple lines
        /// </summary>
        public string Description;
        /// <summary>
        /// Graphic properties of Receive Path
        /// </summary>
        public GraphicParameter RecieveGraphicParam;
        /// <summary>
        /// Graphic properties of Send Path
        /// </summary>
        public GraphicParameter SendGraphicParam;

        /// <summary>
        /// receive path upper limit mask
        /// </summary>
        public MaskParameter recieve_upper_limit;
        /// <summary>
        /// receive path lower limit mask
        /// </summary>
        public MaskParameter recieve_lower_limit;        
        /// <summary>
        /// send path upper limit mask
        /// </summary>
        public MaskParameter send_upper_limit;
        /// <summary>
        /// send path lower limit mask
        /// </summary>
        public MaskParameter send_lower_limit;
        /// <summary>
        /// limit for maximum frequency
        /// </summary>
        private int m_maxFreqLimit;

        /// <summary>
        /// Saves Mask Information to given filepath
        /// </summary>
        /// <param name="filepath"></param>
        public void SaveToFile(string filepath)
        {
            // Write errors are reported to the user here and not passed on to the caller, so the
            // caller cannot tell whether the save worked.
            try
            {
                StreamWriter sw = new StreamWriter(filepath, false);
                sw.Write(this.ToString());
                sw.Close();
            }
            catch (Exception)
            {
                MessageBox.Show("Error while writing the file");
            }
        }

        /// <summary>
        /// Load Mask Information From File
        /// </summary>
        /// <param name="filepath"></param>
        public void LoadFromFile(string filepath)
        {
            // Any read error is swallowed, and a missing file counts as one. The mask then keeps
            // the state it had before the call, which in the file constructor is the DoInit
            // default.
            try
            {
                using (StreamReader sr = new StreamReader(filepath))
                {
                    Parse(sr.ReadToEnd());
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clear Limit Points of all Masks
        /// </summary>
        public void ClearAllLimitPoints()
        {
            // Each path has two curves, and all four are emptied.
            send_lower_limit.ClearPoints();
            send_upper_limit.ClearPoints();
            recieve_upper_limit.ClearPoints();
            recieve_lower_limit.ClearPoints();
        }

        /// <summary>
        /// Parses the Given String and updates User Mask
        /// </summary>
        /// <param name="MaskSring"></param>
        public void Parse(string MaskSring)
        {
            try
            {
                // Resets all six parameter objects and empties the limit points before reading, so
                // values absent from the text do not carry over from the previous mask. If parsing
                // later throws, this reset state is what remains.
                DoInit(true);
                String line;
                // Stays START if the description ends at a blank line and not at a header. The
                // START case then skips lines until it meets a header.
                MaskFileReaderState state = MaskFileReaderState.START;
                StringReader sr = new StringReader(MaskSring);
                // The description runs up to the first blank line or section header. Everything
                // after it is read by the state machine below.
                Description = sr.ReadLine();
                // A line counts as blank when it has fewer than two characters after trimming; the
                // same test is used in every state below. The first line is always taken as
                // description, even if it looks like a header.
                while ((line = sr.ReadLine()) != null && line.Trim().Length >= 2)
                {
                    if (line.IndexOf(GRAPHIC_CONFIG_START) >= 0)
                    {
                        state = MaskFileReaderState.GRAPHIC_CONFIG;
                        break;
                    }
                    if (line.IndexOf(MASK_CONFIG_START) >= 0)
                    {
                        state = MaskFileReaderState.MASK_CONFIG;
                        break;
                    }
                    Description += "\r\n" + line;
                }

                // Remain null until a Receive/Send line or a limit header has been seen. This is
                // safe because the *_IN states that use them are only entered together with an
                // assignment.
                GraphicParameter currGrpParam = null;
                MaskParameter currMaskParam = null;

                // In the *_CONFIG states, lines that match no header are skipped. In the *_IN
                // states, each line is passed to the current parameter until a blank line returns
                // to the section state. Example: "Receive: " switches to GRAPHIC_CONFIG_IN, then
                // "Minimum: -30" goes to RecieveGraphicParam.ParseLine.
                while ((line = sr.ReadLine()) != null)
                {
                    switch (state)
                    {
                        case MaskFileReaderState.START:
                            if (line.Trim().Length >= 2)
                            {
                                if (line.IndexOf(GRAPHIC_CONFIG_START) >= 0)
                                {
                                    state = MaskFileReaderState.GRAPHIC_CONFIG;
                                }
                                else if (line.IndexOf(MASK_CONFIG_START) >= 0)
                                {
                                    state = MaskFileReaderState.MASK_CONFIG;
                                }
                            }
                            break;
                        case MaskFileReaderState.GRAPHIC_CONFIG:
                            if (line.Trim().Length >= 2)
                            {
                                if (line.IndexOf(GRAPHIC_RECIEVE_START) >= 0)
                                {
                                    state = MaskFileReaderState.GRAPHIC_CONFIG_IN;
                                    currGrpParam = RecieveGraphicParam;
                                }
                                else if (line.IndexOf(GRAPHIC_SEND_START) >= 0)
                                {
                                    state = MaskFileReaderState.GRAPHIC_CONFIG_IN;
                                    currGrpParam = SendGraphicParam;
                                }
                                else if (line.IndexOf(GRAPHIC_CONFIG_START) >= 0)
                                {
                                    state = MaskFileReaderState.GRAPHIC_CONFIG;
                                }
                                else if (line.IndexOf(MASK_CONFIG_START) >= 0)
                                {
                                    state = MaskFileReaderState.MASK_CONFIG;
                                }
                            }
                            break;
                        case MaskFileReaderState.GRAPHIC_CONFIG_IN:
                            // A blank line closes the current block. Without one, a following
                            // "Send:" line would itself be handed to the receive parameter as
                            // data.
                            if (line.Trim().Length < 2)
                            {
                                state = MaskFileReaderState.GRAPHIC_CONFIG;
                            }
                            else
                            {
                                // The header line that chose currGrpParam is not parsed. Only the
                                // lines after it are.
                                currGrpParam.ParseLine(line);
                            }
                            break;
                        case MaskFileReaderState.MASK_CONFIG:
                            // Both "Graphic configurations:" and "Mask:" are accepted here, so the
                            // sections may appear in either order and may repeat; a later block
                            // overwrites an earlier one.
                            if (line.Trim().Length >= 2)
                            {
                                if (line.IndexOf(MASK_RECIEVE_LOWER_START) >= 0)
                                {
                                    state = MaskFileReaderState.MASK_CONFIG_IN;
                                    currMaskParam = recieve_lower_limit;
                                }
                                else if (line.IndexOf(MASK_RECIEVE_UPPER_START) >= 0)
                                {
                                    state = MaskFileReaderState.MASK_CONFIG_IN;
                                    currMaskParam = recieve_upper_limit;
                                }
                                else if (line.IndexOf(MASK_SEND_LOWER_START) >= 0)
                                {
                                    state = MaskFileReaderState.MASK_CONFIG_IN;
                                    currMaskParam = send_lower_limit;
                                }
                                else if (line.IndexOf(MASK_SEND_UPPER_START) >= 0)
                                {
                                    state = MaskFileReaderState.MASK_CONFIG_IN;
                                    currMaskParam = send_upper_limit;
                                }
                                else if (line.IndexOf(GRAPHIC_CONFIG_START) >= 0)
                                {
                                    state = MaskFileReaderState.GRAPHIC_CONFIG;
                                }
                                else if (line.IndexOf(MASK_CONFIG_START) >= 0)
                                {
                                    state = MaskFileReaderState.MASK_CONFIG;
                                }
                            }
                            break;
                        case MaskFileReaderState.MASK_CONFIG_IN:
                            // Same block rule as the graphic section: a line shorter than two
                            // trimmed characters ends the current limit curve.
                            if (line.Trim().Length < 2)
                            {
                                state = MaskFileReaderState.MASK_CONFIG;
                            }
                            else
                            {
                                currMaskParam.ParseLine(line);
                            }
                            break;
                    }
                }
            }
            catch (Exception)
            {
                // Fields reset by DoInit stay reset, plus whatever was parsed before the error, so
                // only the description marks the failure.
                Description = "unrecognized file";
            }
        }

        /// <summary>
        /// Constructor which loads from file
        /// </summary>
        /// <param name="filepath"></param>
        public Mask(string filepath,int maxFreqLimit)
        {
            // Must be set before DoInit, because DoInit passes it to each new MaskParameter.
            m_maxFreqLimit = maxFreqLimit;   
            DoInit(false);
            // LoadFromFile swallows errors, so this constructor never fails because of the file;
            // on failure the object keeps its DoInit state.
            LoadFromFile(filepath);
        }

        /// <summary>
        /// Creates a mask with default settings
        /// </summary>
        public Mask(int maxFreqLimit)
        {
            m_maxFreqLimit = maxFreqLimit;            
            DoInit(false);
        }

        /// <summary>
        /// Does common initialization tasks for constructors
        /// </summary>
        private void DoInit(bool isClearPoints)
        {
            // Each GraphicParameter starts at the static defaults, -20 to 10 with 15 divisions,
            // unless the parsed text overrides them.
            RecieveGraphicParam = new GraphicParameter("Receive");
            SendGraphicParam = new GraphicParameter("Send");
            recieve_lower_limit = new MaskParameter(MASK_RECIEVE_LOWER_START,null, LimitType.Min, m_maxFreqLimit);
            recieve_upper_limit = new MaskParameter("receive upper limit ", null, LimitType.Max, m_maxFreqLimit);
            send_lower_limit = new MaskParameter(MASK_SEND_LOWER_START, null, LimitType.Min, m_maxFreqLimit);
            send_upper_limit = new MaskParameter(MASK_SEND_UPPER_START, null, LimitType.Max, m_maxFreqLimit);
            // The constructors pass false and keep whatever points the new MaskParameter objects
            // start with. Parse passes true so that points come only from the text.
            if (isClearPoints)
            {
                ClearAllLimitPoints();
            }
        }

        /// <summary>
        /// Returns Masks parameters as a string
        /// this string can be passed to Parse method to load its parameters
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The blank line after the description is what ends Parse's description loop. A
            // description that contains a blank line of its own would be cut there when read back.
            string returnstring = Description + "\r\n\r\n";
            returnstring += "Graphic configurations:\r\n\r\n";
            // GraphicParameter.ToString ends in a line break, so the added "\r\n" forms the blank
            // line that takes Parse out of GRAPHIC_CONFIG_IN before the next block. Mask blocks
            // rely on the same rule, provided MaskParameter.ToString ends in a line break.
            returnstring += RecieveGraphicParam.ToString() + "\r\n";
            returnstring += SendGraphicParam.ToString() + "\r\n";
            returnstring += "\r\n";
            returnstring += "Mask:\r\n\r\n";
            returnstring += recieve_upper_limit.ToString() + "\r\n";
            returnstring += recieve_lower_limit.ToString() + "\r\n";
            returnstring += send_upper_limit.ToString() + "\r\n";
            returnstring += send_lower_limit.ToString() + "\r\n";
            return returnstring;
        }

        /// <summary>
        /// Checks if recieve mask parameters are consistent or not
        /// </summary>
        /// <returns></returns>
        public MaskConsistencyFailType CheckRecieveParamConsistency()
        {            
            // Uses the receive y-axis minimum as the floor for the point-inside tests.
            return isUpperLowerLimitsConsistent(recieve_upper_limit, recieve_lower_limit, RecieveGraphicParam.Minimum);
        }
        
        /// <summary>
        /// Checks if Send Mask parameters are consistent or not
        /// </summary>
        /// <returns></returns>
        public MaskConsistencyFailType CheckSendParamConsistency()
        {            
            return isUpperLowerLimitsConsistent(send_upper_limit, send_lower_limit, SendGraphicParam.Minimum);
        }
        
        /// <summary>
        /// checks both upper and lower limit mask for consiststancy and lies in correct order
        /// </summary>
        public static MaskConsistencyFailType isUpperLowerLimitsConsistent(MaskParameter upper, MaskParameter lower, int Ymin)
        {
            // A curve that fails its own check is reported as a count mismatch, and the overlap
            // tests are never reached.
            if (!upper.isParamConsistent())
            {
                return MaskConsistencyFailType.NON_EQUAL_FREQUENCY_LIMIT_COUNT;
            }
            if (!lower.isParamConsistent())
            {
                return MaskConsistencyFailType.NON_EQUAL_FREQUENCY_LIMIT_COUNT;
            }
            // No upper point may lie inside the lower curve's region, and the first one that does
            // fails the check.
            for (int i = 0; i < upper.Frequency.Count; i++)
            {
                if (lower.IsPointInside(upper.Frequency[i], upper.Limit[i], Ymin))
                {
                    return MaskConsistencyFailType.LOWER_UPPER_OVERLAP;
                }
            }
            // The opposite rule: every lower point must lie inside the upper curve's region.
            // Together, the two loops require the lower curve to stay beneath the upper one.
            for (int i = 0; i < lower.Frequency.Count; i++)
            {
                if (!upper.IsPointInside(lower.Frequency[i], lower.Limit[i], Ymin))
                {
                    return MaskConsistencyFailType.LOWER_UPPER_OVERLAP;
                }
            }
            return MaskConsistencyFailType.SUCCESS;
        }

        /// <summary>
        /// Gets Send Path Frequency and Average Mask Limit Values at 1hZ intervals
        /// </summary>
        /// <param name="freqArr"></param>
        /// <param name="gainArr"></param>
        public void GetSendPathAvgLimitValues(ref List<uint> freqArr, ref List<float> gainArr)
        {
            freqArr.Clear();
            gainArr.Clear();
            // All four curves are checked, including the receive curves, so this call throws when
            // either path has no points.
            if (send_lower_limit.Frequency.Count == 0 || send_upper_limit.Frequency.Count == 0
                || recieve_lower_limit.Frequency.Count == 0 || recieve_upper_limit.Frequency.Count == 0)
            {
                throw new Exception("Invalid Mask Values");
            }
            if (send_lower_limit.Limit.Count == 0 || send_upper_limit.Limit.Count == 0
                || recieve_lower_limit.Limit.Count == 0 || recieve_upper_limit.Limit.Count == 0)
            {
                throw new Exception("Invalid Mask Values");
            }

            List<uint> limit_upper_freq = new List<uint>();
            List<uint> limit_lower_freq = new List<uint>();
            List<float> limit_upper_gain = new List<float>();
            List<float> limit_lower_gain = new List<float>();
            // Expands each curve to one entry per frequency step. The code below assumes the two
            // lists share the same step, so that equal indices mean equal frequencies after
            // padding.
            send_upper_limit.GetFreqGainValuesAtUnitInterval(ref limit_upper_freq, ref limit_upper_gain);
            send_lower_limit.GetFreqGainValuesAtUnitInterval(ref limit_lower_freq, ref limit_lower_gain);


            //make lower limit start where upper limit starts
            int diff_start = send_lower_limit.Frequency[0] - send_upper_limit.Frequency[0];  //for making match the start of lower and upper limits
            // Assumes the lower curve starts at or after the upper curve. If it started before,
            // diff_start would be negative and GetRange would throw. Example: upper starts at 100
            // and lower at 300, so diff_start is 200, and the first 200 upper frequencies are put
            // in front of the lower list.
            limit_lower_freq.InsertRange(0, limit_upper_freq.GetRange(0, diff_start).ToArray());
            // The padded part of the lower curve sits at the send y-axis minimum, so the average
            // there is halfway between the upper limit and the bottom of the axis.
            float[] tempgain = new float[diff_start];
            for (int i = 0; i < diff_start; i++)
            {
                tempgain[i] = SendGraphicParam.Minimum;
            }
            limit_lower_gain.InsertRange(0, tempgain);

            //make lower limit end where upper limit ends
            diff_start = send_upper_limit.Frequency[send_upper_limit.Frequency.Count - 1] - send_lower_limit.Frequency[send_lower_limit.Frequency.Count - 1];
            // Reuses diff_start for the tail. Example: upper ends at 4000 and lower at 3400, so
            // the last 600 upper frequencies are appended to the lower list, again with gain at
            // the minimum.
            limit_lower_freq.AddRange(limit_upper_freq.GetRange(limit_upper_freq.Count - diff_start, diff_start).ToArray());
            float[] tempgain2 = new float[diff_start];
            for (int i = 0; i < diff_start; i++)
            {
                tempgain2[i] = SendGraphicParam.Minimum;
            }
            limit_lower_gain.AddRange(tempgain2);

            // After padding, both lists should have the same length; the loop follows the upper
            // list's count and indexes the lower gains at the same position.
            for (int i = 0; i < limit_upper_freq.Count; i++)
            {
                freqArr.Add(limit_upper_freq[i]);
                // Example: an upper limit of 6 and a lower limit of -4 at the same frequency give
                // 1. Where the lower curve was padded with the default minimum of -20, an upper
                // limit of 6 gives -7.
                gainArr.Add((limit_upper_gain[i] + limit_lower_gain[i]) / 2);
            }

        }

        /// <summary>
        /// Gets Receive Path Frequency and Average Mask Limit Values at 1hZ intervals
        /// </summary>
        /// <param name="freqArr"></param>
        /// <param name="gainArr"></param>
        public void GetReceivePathAvgLimitValues(ref List<uint> freqArr, ref List<float> gainArr)
        {
            // Same steps as the send version, using the receive curves and the receive y-axis
            // minimum.
            freqArr.Clear();
            gainArr.Clear();
            // The send curves are checked here too, so an empty send mask also blocks the receive
            // result.
            if (send_lower_limit.Frequency.Count == 0 || send_upper_limit.Frequency.Count == 0
                || recieve_lower_limit.Frequency.Count == 0 || recieve_upper_limit.Frequency.Count == 0)
            {
                throw new Exception("Invalid Mask Values");
            }
            if (send_lower_limit.Limit.Count == 0 || send_upper_limit.Limit.Count == 0
                || recieve_lower_limit.Limit.Count == 0 || recieve_upper_limit.Limit.Count == 0)
            {
                throw new Exception("Invalid Mask Values");
            }

            List<uint> limit_upper_freq = new List<uint>();
            List<uint> limit_lower_freq = new List<uint>();
            List<float> limit_upper_gain = new List<float>();
            List<float> limit_lower_gain = new List<float>();
            recieve_upper_limit.GetFreqGainValuesAtUnitInterval(ref limit_upper_freq, ref limit_upper_gain);
            recieve_lower_limit.GetFreqGainValuesAtUnitInterval(ref limit_lower_freq, ref limit_lower_gain);


            //make lower limit start where upper limit starts
            int diff_start = recieve_lower_limit.Frequency[0] - recieve_upper_limit.Frequency[0];  //for making match the start of lower and upper limits
            // The same precondition applies: the receive lower curve must not start before the
            // receive upper curve, or GetRange throws.
            limit_lower_freq.InsertRange(0, limit_upper_freq.GetRange(0, diff_start).ToArray());
            float[] tempgain = new float[diff_start];
            for (int i = 0; i < diff_start; i++)
            {
                tempgain[i] = RecieveGraphicParam.Minimum;
            }
            limit_lower_gain.InsertRange(0, tempgain);

            //make lower limit end where upper limit ends
            diff_start = recieve_upper_limit.Frequency[recieve_upper_limit.Frequency.Count - 1] - recieve_lower_limit.Frequency[recieve_lower_limit.Frequency.Count - 1];
            // Pads the end of the lower curve up to the last upper frequency. The padded gains are
            // set to RecieveGraphicParam.Minimum below.
            limit_lower_freq.AddRange(limit_upper_freq.GetRange(limit_upper_freq.Count - diff_start, diff_start).ToArray());
            float[] tempgain2 = new float[diff_start];
            for (int i = 0; i < diff_start; i++)
            {
                tempgain2[i] = RecieveGraphicParam.Minimum;
            }
            limit_lower_gain.AddRange(tempgain2);

            for (int i = 0; i < limit_upper_freq.Count; i++)
            {
                freqArr.Add(limit_upper_freq[i]);
                // The result has one entry per upper-curve step, with each gain the midpoint of
                // the upper and the padded lower curve.
                gainArr.Add((limit_upper_gain[i] + limit_lower_gain[i]) / 2);
            }

        }

    }
}
