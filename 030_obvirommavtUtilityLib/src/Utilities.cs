using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.UtilityLib
{        
    /// <summary>
    /// Static helpers for byte comparison, compressed string transport, ID range checks, text
    /// formula evaluation and password-based file encryption.
    /// </summary>
    public class Utilities
    {
        /// <summary>
        /// Imports memcmp from the C runtime library.
        /// </summary>
        /// <param name="b1"></param>
        /// <param name="b2"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int memcmp(byte[] b1, byte[] b2, long count);

        /// <summary>
        /// Two empty arrays compare equal because memcmp with a count of 0 returns 0. A null
        /// argument throws NullReferenceException on Length.
        /// </summary>
        public static bool ByteArrayCompare(byte[] b1, byte[] b2)
        {
            // Validate buffers are the same length.
            // This also ensures that the count does not exceed the length of either buffer.
            return b1.Length == b2.Length && memcmp(b1, b2, b1.Length) == 0;
        }
                
        /// <summary>
        /// Compress string using GZipStream, Base64 encode the result and return
        /// as a string.
        /// </summary>
        /// <param name="orininalString">string to be compresses</param>
        /// <returns>string of compressed stream, Base64 encoded for transport.</returns>
        public static string Zip(string orininalString)
        {
            // raw buffer
            byte[] buffer = System.Text.Encoding.Default.GetBytes(orininalString);

            // Zip and Unzip must both use Encoding.Default, and the length prefix stores the
            // encoded byte count, not the character count. leaveOpen is true, so closing the
            // GZipStream leaves ms readable.
            MemoryStream ms = new MemoryStream();
            GZipStream zip = new GZipStream(ms, CompressionMode.Compress, true);
            zip.Write(buffer, 0, buffer.Length);
            // Close must come before reading ms. It writes the final deflate block and the gzip
            // trailer, and without it the copied bytes would be incomplete.
            zip.Close();
            ms.Position = 0;

            byte[] compressed = new byte[ms.Length];
            ms.Read(compressed, 0, compressed.Length);
            ms.Close();

            // The layout is a 4-byte uncompressed length in BitConverter byte order, followed by
            // the gzip bytes. For 10 input bytes that compress to 30, this buffer is 34 bytes and
            // the Base64 text is 48 characters.
            byte[] checksum = new byte[compressed.Length + 4];
           
            // the GZipStream doesn't know how much data it has written, add this to the compressed buffer
            System.Buffer.BlockCopy(BitConverter.GetBytes(buffer.Length), 0, checksum, 0, 4);
            System.Buffer.BlockCopy(compressed, 0, checksum, 4, compressed.Length);

            return Convert.ToBase64String(checksum);
        }

        /// <summary>
        /// Decompress string using GZipStream, after Base64 decoding it from the
        /// input string.
        /// </summary>
        /// <param name="CompressedString">Compressed string to be decompressed.</param>
        /// <returns>the decompressed string.</returns>
        public static string Unzip(string CompressedString)
        {
            // Expects exactly the layout produced by Zip. Text that is not Base64 throws
            // FormatException, and a decoded buffer shorter than 4 bytes makes ToInt32 throw.
            byte[] gZipBuffer = Convert.FromBase64String(CompressedString);
            
            // The length prefix sizes the output buffer, so the read loop below knows when to
            // stop.
            int dataLength = BitConverter.ToInt32(gZipBuffer, 0);
            MemoryStream ms = new MemoryStream();
            // Skips the prefix so the stream holds only gzip data.
            ms.Write(gZipBuffer, 4, gZipBuffer.Length - 4);

            byte[] buffer = new byte[dataLength];

            // Rewind first, otherwise the decompressor would start reading at the end of the
            // written data.
            ms.Position = 0;
            GZipStream zip = new GZipStream(ms, CompressionMode.Decompress);
            int offset = 0;
            int read;
            // Read may return fewer bytes than requested, so loop until the buffer is full or the
            // stream ends. If it ends early, the unfilled tail stays zero.
            while (offset < buffer.Length && (read = zip.Read(buffer, offset, buffer.Length - offset)) > 0)
            {
                offset += read;
            }
            
            zip.Close();
            ms.Close();
            
            // Must use the same encoding as Zip to restore the original text.
            return System.Text.Encoding.Default.GetString(buffer);
        }

        /// <summary>
        /// checks whether the provided ID (numeric) is a Talvavan ID (not above 0x1000_0000, or is a 0xffff_ffff pseudo ID)
        /// </summary>
        /// <param name="id">ID to be checked</param>
        /// <returns>True for IDs in the Talvavan range (Incl. the 0xffff_ffff pseudo value)</returns>
        public static bool IsTalvavanID(UInt32 id)
        {
            // The bound is inclusive: 1 << 28 is 0x10000000 (268435456) and is accepted, while
            // 0x10000001 is not. 0xFFFFFFFF is accepted separately as the pseudo ID.
            if (id <= ((UInt32)1 << 28) || id == 0xffffffff)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// checks whether the provided ID (string) is a Talvavan ID (not above 0x1000_0000, or is a 0xffff_ffff pseudo ID)
        /// </summary>
        /// <param name="idStr">ID to be checked</param>
        /// <returns>True for IDs in the Talvavan range</returns>
        public static bool IsTalvavanID(string idStr)
        {
            UInt32 unsignedID = idStr.ConvertIDStrToUInt32();
            return IsTalvavanID(unsignedID);
        }

        /// <summary>
        /// Parses the formula string using an internal function to pair-up brackets, 
        /// successively call Calculator() and come up with the total for a formula
        /// </summary>
        /// <param name="formulaStr"></param>
        /// <returns></returns>
        private static string ParseFormulaString_Int(string formulaStr)
        {
            // remove spaces            
            formulaStr = Regex.Replace(formulaStr, @"\s+", "");
            // Integer variant. Both searches take the first occurrence of each bracket, not a
            // matched pair. Example: "2*(3+4)" returns the text "2*7", which
            // ParseArrayLenFormulaStr then evaluates to 14.
            int startBracketIndex = formulaStr.IndexOf("(");
            int endBracketIndex = formulaStr.IndexOf(")");

            int calcResult = 0;

            // No opening bracket in this piece: it is either plain arithmetic or the tail of a
            // group opened by the caller.
            if (startBracketIndex == -1)
            {
                if (endBracketIndex == -1)
                {
                    // no brackets so iterate through and do the calculating
                    calcResult = Calculator_Int(formulaStr);
                    return calcResult.ToString();
                }
                else
                {
                    // end bracket analysed so calculate and evaluate remaining expression
                    string evalStr = formulaStr.Substring(0, endBracketIndex);
                    calcResult = Calculator_Int(evalStr);

                    // The value replaces the bracketed text, so "3+4)*2" becomes "7*2" before it
                    // is evaluated again.
                    string calcStr = formulaStr.Substring(endBracketIndex + 1);
                    string newFormulaStr = calcResult.ToString() + calcStr;

                    calcResult = Calculator_Int(ParseFormulaString_Int(newFormulaStr));
                    return calcResult.ToString();
                }
            }

            // An opening bracket before the first closing one keeps the prefix as text and
            // recurses on everything after the bracket. Otherwise the else branch runs, either
            // because the first ')' precedes the first '(' or because a '(' has no ')'. In that
            // second case endBracketIndex is -1, Substring throws, and ParseArrayLenFormulaStr
            // reports false.
            if (startBracketIndex < endBracketIndex)
            {
                string startStr = formulaStr.Substring(0, startBracketIndex);

                // have found start bracket so now evaluate what's in the brackets
                string parseFuncStr = formulaStr.Substring(startBracketIndex + 1);
                string parsedBracketStr = ParseFormulaString_Int(parseFuncStr);
                return startStr + parsedBracketStr;
            }
            else
            {
                // resolve entire expression to first endbracket.
                string resolveStr = formulaStr.Substring(0, endBracketIndex);

                calcResult = Calculator_Int(resolveStr);

                // continue with the remainder after the end bracket
                string parseFuncStr = formulaStr.Substring(endBracketIndex + 1);
                string newFormulaStr = calcResult.ToString() + parseFuncStr;

                return ParseFormulaString_Int(newFormulaStr);
            }
        }

        /// <summary>
        /// Internal function which breaks down a simple math formula into component "delimited" symbols,
        /// and successively applies them to give a total result.
        /// Note that this is done as a recursive function to decouple and support for complex nested function formulae,
        /// e.g. val1 * ( val2 / (val3 - val4) )
        /// </summary>
        /// <param name="formulaStr">the formula string to be parsed and calculated</param>
        /// <returns>the calculated value for the formula</returns>
        private static Int32 Calculator_Int(string formulaStr)
        {
            // Operators are split in the order +, -, *, /, so each later one binds tighter.
            // "10-2*3" splits on '-' into "10" and "2*3", giving 10 - 6 = 4, and "5+3-1" gives 5 +
            // 2 = 7. Integer division truncates, so "7/2" is 3. A zero divisor throws
            // DivideByZeroException, and values outside Int32 throw OverflowException.
            Int32 result = 0;
            // addition
            if (formulaStr.Contains("+"))
            {
                string[] strChunks = formulaStr.Split(new char[] { '+' }, StringSplitOptions.RemoveEmptyEntries);

                // highly unlikely that a constant will be <= 0, but there is nothing forcing a constant to be positive either.
                if (strChunks != null)
                {
                    foreach (string item in strChunks)
                    {
                        if (item.Contains("-") || item.Contains("*") || item.Contains("/"))
                        {
                            result += Calculator_Int(item);
                        }
                        else
                        {
                            result += Int32.Parse(RemoveDelimiters(item));
                        }
                    }
                }
            }
            // handle negative numbers within array size definitions
            else if (formulaStr.Contains("-"))
            {
                string[] strChunks = formulaStr.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);

                if (strChunks != null)
                {
                    if (strChunks[0].Contains("*") || strChunks[0].Contains("/"))
                    {
                        result = Calculator_Int(strChunks[0]);
                    }
                    else
                    {
                        result = Int32.Parse(strChunks[0]);
                    }

                    for (int i = 1; i < strChunks.Length; i++)
                    {
                        if (strChunks[i].Contains("*") || strChunks[i].Contains("/"))
                        {
                            result -= Calculator_Int(strChunks[i]);
                        }
                        else
                        {
                            result -= Int32.Parse(RemoveDelimiters(strChunks[i]));
                        }
                    }
                }
            }
            // multiplication
            else if (formulaStr.Contains("*"))
            {
                // Starts from 1 so the first factor is taken unchanged.
                result = 1;
                string[] strChunks = formulaStr.Split(new char[] { '*' }, StringSplitOptions.RemoveEmptyEntries);

                if (strChunks != null)
                {
                    foreach (string item in strChunks)
                    {
                        if (item.Contains("/"))
                        {
                            result *= Calculator_Int(item);
                        }
                        else
                        {
                            result *= Int32.Parse(RemoveDelimiters(item));
                        }
                    }
                }
            }
            // division
            else if (formulaStr.Contains("/"))
            {
                string[] strChunks = formulaStr.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

                if (strChunks != null)
                {
                    result = Int32.Parse(strChunks[0]);

                    for (int i = 1; i < strChunks.Length; i++)
                    {
                        result /= Int32.Parse(RemoveDelimiters(strChunks[i]));
                    }
                }
            }
            // noOperators detected 
            else
            {                                
                    result = Int32.Parse(RemoveDelimiters(formulaStr));                                 
            }

            return result;
        }

        /// <summary>
        /// Parses a string formula to generate a length value (essentially an integral value)
        /// </summary>
        /// <param name="formulaStr"></param>
        public static Boolean ParseArrayLenFormulaStr(string formulaStr, out int len)
        {
            // Works in two stages. Bracket resolution leaves a flat expression such as "2*7",
            // which Calculator_Int then finishes. Any exception becomes a false return with len 0,
            // whether from malformed text, overflow, division by zero or unbalanced brackets.
            try
            {
                string parsedArrStr = ParseFormulaString_Int(formulaStr);
                len = Calculator_Int(parsedArrStr);
                return true;
            }
            catch (Exception)
            {
                len = 0;
                return false;
            }
        }

        /// <summary>
        /// Intended for board file nested logic to evaluate constant definitions (used between categories)
        /// </summary>
        /// <param name="formulaStr">display formula string</param>
        /// <param name="value">a parsed value</param>
        /// <returns>Whether a parsed result was obtained</returns>
        public static Boolean CalculateDataForFormula(string formulaStr, out double value)
        {            
            // Uses the same two stages in double arithmetic, which also accepts log, e and ^. Any
            // exception becomes a false return with value 0.
            try
            {
                string parsedArrStr = ParseFormulaString(formulaStr);
                value = Calculator_Double(parsedArrStr);
                return true;
            }
            catch (Exception)
            {
                value = 0;
                return false;
            }            
        }

        /// <summary>
        /// Parses the formula string using an internal function to pair-up brackets, 
        /// successively call Calculator() and come up with the total for a formula
        /// </summary>
        /// <param name="formulaStr">the unparsed math formula</param>
        /// <returns>textual form of the parsed result</returns>
        private static string ParseFormulaString(string formulaStr)
        {
            // remove spaces            
            formulaStr = Regex.Replace(formulaStr, @"\s+", "");
            
            // lower case the whole string
            formulaStr = formulaStr.ToLower();

            // process log function first
            int pos = formulaStr.IndexOf("log");
            // Only the first "log" found in this call is rewritten. The text between "log" and "("
            // is the base, defaulting to 10, and "e" selects Math.E. The argument is parsed and
            // evaluated recursively first, so "log(100)" takes base 10 and "log2(8)" takes base 2
            // with argument 8.
            if(pos != -1)
            {
                // handle log function - must follow order of precedence rules
                string startLog = formulaStr.Substring(0, pos);
                string remainingStr = formulaStr.Substring(pos + "log".Length);
                int firstBracketIdx = remainingStr.IndexOf("(");
                // Finds the bracket that matches the one after "log", so the argument may itself
                // contain nested groups.
                int lastBracketIdx = FindEndBracketIndex(remainingStr, firstBracketIdx + 1);
                
                string endLog = remainingStr.Substring(lastBracketIdx + 1);
                
                string basePart = "10";
                
                // A bracket directly after "log" means no base was written.
                if (firstBracketIdx != 0)
                {
                    basePart = remainingStr.Substring(0, firstBracketIdx);
                }
                
                string namePart = remainingStr.Substring(firstBracketIdx + 1, lastBracketIdx - firstBracketIdx - 1);
                namePart = ParseFormulaString(namePart);
                double namePartResult =  Calculator_Double(namePart);
                
                double baseResult = 0;
                if(basePart == "e")
                {
                    baseResult = Math.E;
                }
                else
                {
                    baseResult = Double.Parse(basePart);    
                }   
                                
                formulaStr = startLog + Math.Log(namePartResult, baseResult).ConvertDoubleToString() + endLog;                                
            }

            int startBracketIndex = formulaStr.IndexOf("(");
            // Unlike the integer variant, this is the match of the first '(' found by
            // FindEndBracketIndex. With no '(', the search starts at 0 and finds the first
            // unmatched ')'.
            int endBracketIndex = FindEndBracketIndex(formulaStr, startBracketIndex + 1);

            double calcResult = 0;

            // No opening bracket: either plain arithmetic or the tail of a group opened in an
            // outer call.
            if (startBracketIndex == -1)
            {
                if (endBracketIndex == -1)
                {
                    // no brackets so iterate through and do the calculating
                    calcResult = Calculator_Double(formulaStr);
                    return calcResult.ConvertDoubleToString();
                }
                else
                {
                    // end bracket analysed so calculate and evaluate remaining expression
                    string evalStr = formulaStr.Substring(0, endBracketIndex);
                    calcResult = Calculator_Double(evalStr);

                    string calcStr = formulaStr.Substring(endBracketIndex + 1);
                    string newFormulaStr = calcResult.ConvertDoubleToString() + calcStr;

                    calcResult = Calculator_Double(ParseFormulaString(newFormulaStr));
                    return calcResult.ConvertDoubleToString();
                }
            }

            // Replaces the first bracket group with its evaluated text and keeps both sides, so
            // "2*(3+4)" becomes "2*7", which CalculateDataForFormula evaluates to 14. A '('
            // without a match leaves endBracketIndex at -1, so the else branch's Substring throws
            // and the caller reports false.
            if (startBracketIndex < endBracketIndex)
            {
                string startStr = formulaStr.Substring(0, startBracketIndex);
                string nestedStr = formulaStr.Substring(startBracketIndex + 1, endBracketIndex - startBracketIndex - 1);
                string endStr = formulaStr.Substring(endBracketIndex + 1);
                string parsedStr = ParseFormulaString(nestedStr);
                return startStr + parsedStr + endStr;                
            }
            else
            {
                string nestedStr = formulaStr.Substring(0, endBracketIndex);
                calcResult = Calculator_Double(nestedStr);
                string temp = formulaStr.Substring(endBracketIndex + 1);
                string newFormulaStr = calcResult.ConvertDoubleToString() + temp;
                return ParseFormulaString(newFormulaStr);
            }
        }

        /// <summary>
        /// used to find the matching end bracket index so it can be parsed
        /// </summary>
        /// <param name="inputStr">String to be searched</param>
        /// <param name="startIndex">Start index</param>
        /// <returns>End bracket index that should be considered </returns>
        private static int FindEndBracketIndex(string inputStr, int startIndex)
        {
            // A depth counter: each '(' raises it, each ')' at depth above 0 lowers it, and the
            // first ')' seen at depth 0 is the match. For "(1+(2))*3" searched from index 1 this
            // returns 6. Returns -1 when no such ')' exists.
            int openBracketCount = 0;

            for (int i = startIndex; i < inputStr.Length; i++)
            {
                if (inputStr[i] == '(')
                {
                    openBracketCount++;
                }
                else if (inputStr[i] == ')')
                {
                    if (openBracketCount > 0)
                    {
                        openBracketCount--;
                    }
                    else
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Internal function which breaks down a simple math formula into component "delimited" symbols,
        /// and successively applies them to give a total result.
        /// Note that this is done as a recursive function to decouple and support for complex nested function formulae,
        /// e.g. val1 * ( val2 / (val3 - val4) )
        /// </summary>
        /// <param name="formulaStr">the formula string to be parsed and calculated</param>
        /// <returns>the calculated value for the formula</returns>
        private static double Calculator_Double(string formulaStr)
        {                     
            // convert the Euler's number textual representation number to its decimal equivalent
            formulaStr = formulaStr.ToLower();
            // Lowercasing first makes "E" match too. Every 'e' becomes the current-culture text of
            // Math.E, which double.Parse reads back in the same culture.
            formulaStr = Regex.Replace(formulaStr, @"e", Math.E.ToString());

            // The split order +, -, *, /, ^ sets precedence, with later operators binding tighter.
            // "2+3*4^2" splits into "2" and "3*4^2", then into 3 and 4^2, giving 2 + 48 = 50.
            double result = 0;
            // addition
            if (formulaStr.Contains("+"))
            {
                string[] strChunks = formulaStr.Split(new char[] { '+' }, StringSplitOptions.RemoveEmptyEntries);

                // highly unlikely that a constant will be <= 0, but there is nothing forcing a constant to be positive either.
                if (strChunks != null)
                {
                    foreach (string item in strChunks)
                    {
                        if (item.Contains("-") || item.Contains("*") || item.Contains("/") || item.Contains("^"))
                        {
                            result += Calculator_Double(item);
                        }
                        else
                        {
                            result += double.Parse(RemoveDelimiters(item));
                        }
                    }
                }
            }
            // handle negative numbers within array size definitions
            else if (formulaStr.Contains("-"))
            {
                // Empty entries are kept because they mark a leading '-' or a doubled "--". "-5"
                // gives chunks "" and "5" and evaluates to -5, while "3--2" gives "3", "" and "2"
                // and evaluates to 5.
                string[] strChunks = formulaStr.Split(new char[] { '-' });
                
                if (strChunks != null)
                {                                        
                    string operatorStr = string.Empty;
                    double multDivOpResult = 0;
                
                    // used to keep track of result of combining power, mult or div with a minus operator
                    bool multOrPowOrDivUsed = false;
                    
                    for (int i = 0; i < strChunks.Length; i++)
                    {                        
                        // An empty first chunk only makes the next chunk count as subtracted. A
                        // later empty chunk flips the sign of the next chunk, so a second minus
                        // cancels the first.
                        if(strChunks[i] == string.Empty)
                        {
                            if (i != 0)
                            {
                                // is negativity
                                multOrPowOrDivUsed = !multOrPowOrDivUsed;
                            }
                            
                            continue;
                        }
                        
                        // used to store the multiplication or division or exponential folded result
                        double foldedValue = 0;
                    
                        // A chunk ending in *, / or ^ means the '-' that split it off belongs to
                        // the next operand, as in "2*-3". That next chunk is consumed here and
                        // negated, so "10-2*-3" gives 10 - (2 * -3) = 16.
                        if (strChunks[i].EndsWith("*") || strChunks[i].EndsWith("/") || strChunks[i].EndsWith("^"))
                        {
                            foldedValue = Calculator_Double(strChunks[i]);

                            operatorStr = strChunks[i].Substring(strChunks[i].Length - 1);
                            double rightOperand = -Calculator_Double(strChunks[++i]);

                            double result2 = Calculator(foldedValue, operatorStr, rightOperand);
                            
                            // i has already been advanced, so i == 1 means the operator chunk was
                            // the first chunk and is added. Any later one followed a '-' and is
                            // subtracted.
                            if(i == 1)
                            {
                                multDivOpResult += result2;
                            }
                            else
                            {
                                multDivOpResult -= result2;
                            }

                            operatorStr = string.Empty;
                        }
                        else if (strChunks[i].Contains("*") || strChunks[i].Contains("/") || strChunks[i].Contains("^"))
                        {
                            // A chunk with operators inside is evaluated recursively. The first
                            // chunk, or one following "--", is added, and any other is subtracted.
                            if(i == 0 || multOrPowOrDivUsed)
                            {
                                foldedValue = Calculator_Double(strChunks[i]);
                            }
                            else
                            {
                                foldedValue -= Calculator_Double(strChunks[i]);
                            }
                            
                            multDivOpResult += foldedValue;
                        }
                        else
                        {
                            if(i == 0 || multOrPowOrDivUsed)
                            {
                                foldedValue = double.Parse(RemoveDelimiters(strChunks[i]));   
                            }
                            else
                            {
                                foldedValue -= double.Parse(RemoveDelimiters(strChunks[i]));
                            } 
                            
                            multDivOpResult += foldedValue;                            
                        }

                        // The sign flip from an empty chunk applies to one chunk only.
                        multOrPowOrDivUsed = false;
                    }

                    result = multDivOpResult;                    
                }
            }
            // multiplication
            else if (formulaStr.Contains("*"))
            {
                result = 1;
                string[] strChunks = formulaStr.Split(new char[] { '*' }, StringSplitOptions.RemoveEmptyEntries);

                if (strChunks != null)
                {
                    foreach (string item in strChunks)
                    {
                        if (item.Contains("/") || item.Contains("^"))
                        {
                            result *= Calculator_Double(item);
                        }
                        else
                        {
                            result *= double.Parse(RemoveDelimiters(item));
                        }
                    }
                }
            }
            // division
            else if (formulaStr.Contains("/"))
            {
                string[] strChunks = formulaStr.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

                if (strChunks != null)
                {
                    // Each divisor is evaluated recursively, so ^ binds tighter: "2^3/4" is 8 / 4
                    // = 2. Dividing by zero here yields Infinity or NaN rather than an exception.
                    result = Calculator_Double(strChunks[0]);

                    for (int i = 1; i < strChunks.Length; i++)
                    {
                        result /= Calculator_Double(strChunks[i]);
                    }
                }
            }
            // power
            else if (formulaStr.Contains("^"))
            {
                // Powers apply left to right: "2^3^2" is (2^3)^2 = 64.
                string[] strChunks = formulaStr.Split(new char[] { '^' }, StringSplitOptions.RemoveEmptyEntries);

                if (strChunks != null)
                {
                    result = double.Parse(strChunks[0]);

                    for (int i = 1; i < strChunks.Length; i++)
                    {                        
                        result = Math.Pow(result, double.Parse(RemoveDelimiters(strChunks[i])));
                    }
                }
            }            
            // noOperators detected 
            else
            {            
                // The rethrow keeps the original exception, so a FormatException still reaches the
                // caller.
                try
                {
                    result = double.Parse(RemoveDelimiters(formulaStr));
                }
                catch (Exception)
                {
                    throw;
                }
            }

            return result;
        }

        /// <summary>
        /// Applies one binary operator. A zero divisor yields 0 instead of Infinity, and an
        /// unrecognised operator also yields 0.
        /// </summary>
        private static double Calculator(double a, string oprtr, double b)
        {
            double result = 0;

            if (oprtr == "+")
            {
                result = a + b;
            }
            else if (oprtr == "-")
            {
                result = a - b;
            }
            else if (oprtr == "*")
            {
                result = a * b;
            }
            else if (oprtr == "/")
            {
                if(b != 0)
                {
                    result = a / b;
                }
            }
            else if (oprtr == "^")
            {
                result = Math.Pow(a, b);
            }

            return result;
        }

        /// <summary>
        /// Removes non-essential syntax from a qsif simple type's value so it can more easily be converted to a basic C# variable type.
        /// </summary>
        /// <param name="origStr">Immutable string to be unmodified</param>
        /// <returns>qsif simple type's value with all syntax removed.</returns>
        private static string RemoveDelimiters(string origStr)
        {
            // Keeps only the text after the last "::", so "Ns::Const::4" becomes "4". Empty input,
            // or input made only of "::", leaves no entries, and Last throws
            // InvalidOperationException.
            string[] str = origStr.Split(new string[] { "::" }, StringSplitOptions.RemoveEmptyEntries);
            string endStr = str.Last();            
            return endStr;
        }


        /// <summary>
        /// Encodes instanceID based on the topology type of the block.
        /// TX block in topology has the 16th bit set to 1.
        /// </summary>
        /// <param name="topType">Topology Type</param>
        /// <param name="instID">Instance ID</param>
        /// <returns>ID containing topology encoded instID</returns>
        public static string GetInstanceIDForATopologyType(string topType, uint instID)
        {
            // Convert.ToUInt16 throws OverflowException for instID above 65535, so only 16-bit IDs
            // are accepted for any type. For "TX", matched exactly and case-sensitively, bit 15 is
            // set: 5 becomes 0x8005 (32773). Other types keep instID unchanged.
            ushort unsignedID = Convert.ToUInt16(instID);

            if (topType == "TX")
            {
                instID = Convert.ToUInt32((1 << 15) | unsignedID);
            }

            return instID.ConvertIDUInt32ToStr(); ;
        }

        /// <summary>
        /// Inverse of the TX encoding: clears bit 15, so 0x8005 gives 5, and IDs without the bit
        /// come back unchanged. A value above 65535 throws OverflowException.
        /// </summary>
        public static UInt32 GetNumericalInstanceIDFromHexString(string instID)
        {
            ushort unsignedID = Convert.ToUInt16(instID.ConvertIDStrToUInt32());
            UInt32 turnOffMask = Convert.ToUInt32(1 << 15);

            return Convert.ToUInt32(unsignedID & ~turnOffMask);
        }

        /// <summary>
        /// The file streams are opened before the try, so a missing input or an unwritable output
        /// throws to the caller instead of returning false. The password's UTF-16 bytes, two per
        /// character, are the key material. A length Rijndael rejects makes CreateEncryptor throw
        /// inside the try, which is logged and returns false.
        /// </summary>
        public static bool EncryptFile(string plainInFile, string encryptedOutFile, string password)
        {
            bool retVal = false;            
            UnicodeEncoding UE = new UnicodeEncoding();
            byte[] key = UE.GetBytes(password);

            FileStream fsCrypt = new FileStream(plainInFile, FileMode.Open, FileAccess.Read);
            FileStream fsOut = new FileStream(encryptedOutFile, FileMode.Create);

            RijndaelManaged RMCrypto = new RijndaelManaged();
            try
            {
                // Disposing the CryptoStream writes the final padded block and closes fsOut, and
                // retVal is set only after that succeeds.
                using (CryptoStream cs = new CryptoStream(fsOut, RMCrypto.CreateEncryptor(key, key), CryptoStreamMode.Write))
                {
                    int data;
                    while ((data = fsCrypt.ReadByte()) != -1)
                    {
                        cs.WriteByte((byte)data);
                    }
                }
                retVal = true;
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Error, "Utilities", "Failed encrypting " + plainInFile + "\nGot the following exception:\n" + e.ToString());
            }
            finally
            {
                fsCrypt.Close();
                fsOut.Close();
            }

            return retVal;
        }

        /// <summary>
        /// Needs the same password that EncryptFile used. A wrong password or damaged input usually
        /// surfaces as a CryptographicException when the padding is checked, which is logged and
        /// returns false.
        /// </summary>
        public static bool DecryptFile(string encryptedInFile, string decryptedOutFile, string password)
        {
            bool retVal = false;

            UnicodeEncoding UE = new UnicodeEncoding();
            byte[] key = UE.GetBytes(password);

            FileStream fsCrypt = new FileStream(encryptedInFile, FileMode.Open, FileAccess.Read);
            FileStream fsOut = new FileStream(decryptedOutFile, FileMode.Create);

            RijndaelManaged RMCrypto = new RijndaelManaged();

            try
            {
                using (CryptoStream cs = new CryptoStream(fsCrypt, RMCrypto.CreateDecryptor(key, key), CryptoStreamMode.Read))
                {
                    int data;
                    while ((data = cs.ReadByte()) != -1)
                    {
                        fsOut.WriteByte((byte)data);
                    }
                }
                retVal = true;
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Error, "Utilities", "Failed decrypting " + encryptedInFile + "\nGot the following exception:\n" + e.ToString());
            }
            finally
            {
                fsOut.Close();
                fsCrypt.Close();
            }

            return retVal;
        }
    }    
}
