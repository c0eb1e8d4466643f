using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Globalization;

namespace obviro.mm.avt.IIRFeaturePlugin.Model
{
    /// <summary>
    /// Helper class that parses a PEQ txt file.
    /// </summary>
    static class ExpParser
    {
        #region Public Methods

        /// <summary>
        /// Parse the PEQ Model.
        /// </summary>
        /// <param name="strData">Model Data.</param>
        /// <param name="freqArr">Frequency Array</param>
        /// <param name="gainArr">Power Array</param>
        /// <param name="format">PEQ Format</param>
        /// <returns>True if successfully parsed else false.</returns>
        public static bool Parse(string strData,
                ref double[] freqArr, ref double[] gainArr, ref Audio_Analyzer_Format format)
        {
            // check the data format
            if ((strData.Contains("dBPa/V")) || (strData.Contains("dBV/Pa")))
            {
                // Only files carrying a dBPa/V or dBV/Pa unit marker are recognised; any other
                // text is rejected and the format is left unchanged.
                format = Audio_Analyzer_Format.UPL16_ABSOLUTE;
                return parse_upl16_absolute(strData, ref freqArr, ref gainArr);
            }
            else
            {
                return false;
            }
        }

        #endregion

        #region Private Methods
        private static bool parse_upl16_absolute(string strData,
                                               ref double[] freqArr, ref double[] gainArr)
        {
            StringReader file = new StringReader(strData);
            // temporary storage for the first column of values
            List<double> freqList = new List<double>();
            // temporary storage for the second column of values
            List<double> gainList = new List<double>();


            // swallow the first two lines of the data file
            file.ReadLine();
            // The first two lines are treated as header text and skipped whatever they contain.
            file.ReadLine();

            // Divider char for EXP File
            char[] divider = { '\t' };

            // read all the data
            string data;
            // Lines that do not split into exactly two tab separated fields are ignored, but a two
            // field line holding a non numeric value fails the whole parse.
            while ((data = file.ReadLine()) != null)
            {
                // parse the data up to the delimiting character ('tab')
                string[] lineArr = data.Split(divider, StringSplitOptions.RemoveEmptyEntries);

                // only accept lines that have two numbers
                if (lineArr.GetLength(0) == 2)
                {
                    double freq = 0;
                    double gain = 0;
                    try
                    {
                        // Invariant culture is required so a period decimal separator parses the
                        // same on every system locale.
                        freq = (double)Double.Parse(lineArr[0], CultureInfo.InvariantCulture);
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                    try
                    {
                        gain = (double)Double.Parse(lineArr[1], CultureInfo.InvariantCulture);
                    }
                    catch (Exception)
                    {
                        return false;
                    }

                    // add the values to their respective arrays. Only add 2 values.
                    freqList.Add(freq);
                    gainList.Add(gain);
                }
            }

            // Both lists always grow together, so this check never fails; a file with no data
            // lines still returns true with empty arrays.
            if (freqList.Count != gainList.Count)
            {
                return false;
            }

            // The caller's arrays are replaced only on success; every failure path leaves them
            // unchanged.
            freqArr = freqList.ToArray();
            gainArr = gainList.ToArray();

            return true;
        }
        #endregion
    }


}
