using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using System.Globalization;

namespace obviro.mm.avt.UtilityLib.ConverterUtility
{
    public static class ConverterUtils
    {
        /// <summary>
        /// Line break of the conversion summaries, which are RTF fragments.
        /// </summary>
        public const string BREAKLINE = @"\par ";

        /// <summary>
        /// Appends summary, as UTF-16 bytes (see ConvertStringToBytes), to the summary bytes
        /// gathered so far; null summaryInBytes starts a new summary.
        /// </summary>
        public static void UpdateSummary(String summary, ref Byte[] summaryInBytes)
        {
            Byte[] newBytes = ConvertStringToBytes(summary ?? "");
            if (summaryInBytes == null)
            {
                summaryInBytes = newBytes;
                return;
            }
            Byte[] allBytes = new Byte[summaryInBytes.Length + newBytes.Length];
            Buffer.BlockCopy(summaryInBytes, 0, allBytes, 0, summaryInBytes.Length);
            Buffer.BlockCopy(newBytes, 0, allBytes, summaryInBytes.Length, newBytes.Length);
            summaryInBytes = allBytes;
        }

        /// <summary>
        /// convert byte[] to String
        /// For UTF-16 String
        /// </summary>
        /// <param name="bytes"> byte[] in Little-Endian</param>
        public static String ConvertBytesToString(Byte[] bytes)
        {
            // UTF-16LE is little-endian Unicode
            Char[] defaultchar = new Char[bytes.Length / 2];
            // BlockCopy copies bytes.Length bytes into a char array of bytes.Length/2 chars, so an
            // odd length throws because the last byte does not fit. Each char is built from two
            // bytes in machine order, which is little-endian on the usual x86 and x64 targets.
            Buffer.BlockCopy(bytes, 0, defaultchar, 0, bytes.Length);
            string idstr = new String(defaultchar);
            return idstr;
        }

        /// <summary>
        /// convert String to byte[]
        /// For UTF-16 String
        /// </summary>
        /// <returns> byte[] in Little-Endian</returns>
        public static Byte[] ConvertStringToBytes(String str)
        {
            // UTF-16LE is little-endian Unicode
            Byte[] bytes = new Byte[str.Length * 2];
            // Each char is two bytes, so "AB" gives 4 bytes: 41 00 42 00 on a little-endian
            // machine. No terminator or length prefix is added.
            Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>
        /// convert byte[] to ASCII String
        /// </summary>
        /// <returns>str</returns>
        public static String ConvertBytesToASCIIString(Byte[] bytes)
        {
                // Bytes above 0x7F come back as '?' under ASCII decoding.
                String str = Encoding.ASCII.GetString(bytes);
                return str;
               
        }

        /// <summary>
        /// convert ASCII String to byte[]
        /// </summary>
        /// <returns>byte[]</returns>
        public static Byte[] ConvertASCIIStringToBytes(String str)
        {
            ASCIIEncoding encoding = new ASCIIEncoding();
            Byte[] bytes = encoding.GetBytes(str);
            return bytes;
        }

        /// <summary>
        /// convert String array to Bytes
        /// </summary>
        public static byte[] ConvertstringArrayToBytes(String[] array)
        {
            List<byte> BytesList = new List<byte>();
            foreach (String item in array)
            {
                // The strings are joined with no separator or length, so the result cannot be
                // split back into the original items.
                Byte[] ptBytes = ConvertStringToBytes(item);
                BytesList.AddRange(ptBytes);
            }
            return BytesList.ToArray();
        }
        /// <summary>
        /// Send ID String to int
        /// </summary>
        public static UInt32 ConvertIDStrToUInt32(this String ID)
        {
            try
            {
                // Matches "0x" or "0X" because ignoreCase is true. Anything else is parsed as
                // decimal, so "1A" fails.
                if (ID.StartsWith("0x", true, null))
                {
                    return UInt32.Parse(ID.Substring(2), NumberStyles.HexNumber);
                }
                return UInt32.Parse(ID);
            }
            catch (Exception e)
            {
                // The inner exception is reduced to its message text, and its type and stack are
                // lost.
                throw new Exception("Failed to convert String ID = \"" + ID + "\" into UInt32\r\n" + e.Message);
            }
        }

        /// <summary>
        /// Try to convert ID string to an unsigned 32-bit integer
        /// </summary>
        /// <param name="hexNumber">a Hexadecimal string</param>
        /// <param name="result">The output unsigned 32-bit integer</param>
        /// <returns>True if success, otherwise False</returns>
        public static bool ConvertIDStrToUInt32tryParse(String hexNumber, out UInt32 result)
        {
            result = 0;
            try
            {
                // Convert.ToUInt32 with base 16 accepts an optional "0x" prefix, so "0x1F" and
                // "1F" both give 31. Decimal text is read as hex too, so "10" gives 16.
                result = Convert.ToUInt32(hexNumber,16);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Send ID String to int
        /// </summary>
        public static UInt64 ConvertIDStrToUInt64(String ID)
        {
            try
            {
                if (ID.StartsWith("0x", true, null))
                {
                    return UInt64.Parse(ID.Substring(2), NumberStyles.HexNumber);
                }
                return UInt64.Parse(ID);
            }
            catch (Exception e)
            {
                throw new Exception("Failed to convert String ID = \"" + ID + "\" into UInt64\r\n" + e.Message);
            }
        }

        /// <summary>
        /// Send ID String to int
        /// </summary>
        public static Int64 ConvertIDStrToInt64(String ID)
        {
            try
            {
                if (ID.StartsWith("0x", true, null))
                {
                    // Under HexNumber a value with the top bit set becomes negative, so
                    // "0xFFFFFFFFFFFFFFFF" gives -1 instead of overflowing.
                    return Int64.Parse(ID.Substring(2), NumberStyles.HexNumber);
                }
                return Int64.Parse(ID);
            }
            catch (Exception e)
            {
                throw new Exception("Failed to convert String ID = \"" + ID + "\" into Int64\r\n" + e.Message);
            }
        }
        /// <summary>
        /// Send ID String to int
        /// </summary>
        public static UInt16 ConvertStrValToUInt16(this String ID)
        {
            try
            {
                if (ID.StartsWith("0x", true, null))
                {
                    return UInt16.Parse(ID.Substring(2), NumberStyles.HexNumber);
                }
                return UInt16.Parse(ID);
            }
            catch (Exception e)
            {
                throw new Exception("Failed to convert String ID = \"" + ID + "\" into UInt16\r\n" + e.Message);
            }
        }
        /// <summary>
        /// Send ID String to int
        /// </summary>
        public static Int16 ConvertStrValToInt16(String ID)
        {
            try
            {
                if (ID.StartsWith("0x", true, null))
                {
                    // Hex parsing keeps two's-complement bits, so "0xFFFF" gives -1 while the
                    // decimal "65535" throws.
                    return Int16.Parse(ID.Substring(2), NumberStyles.HexNumber);
                }
                return Int16.Parse(ID);
            }
            catch (Exception e)
            {
                throw new Exception("Failed to convert String ID = \"" + ID + "\" into Int16\r\n" + e.Message);
            }
        }

        /// <summary>
        /// Convert value String to double
        /// </summary>
        public static Double ConvertStrValToDouble(String ID)
        {
            try
            {
                if (ID.StartsWith("0x", true, null))
                {
                    // Hex input is read as a whole UInt64 and widened to double, so values above
                    // 2^53 can lose precision.
                    return UInt64.Parse(ID.Substring(2), NumberStyles.HexNumber);
                }
                // Double.Parse uses the current culture, so the decimal separator depends on the
                // machine's settings.
                return Double.Parse(ID);
            }
            catch (Exception e)
            {
                throw new Exception("Failed to convert String ID = \"" + ID + "\" into Double\r\n" + e.Message);
            }
        }
        /// <summary>
        /// Convert Byte into string
        /// </summary>
        public static String ConvertByteToStr(byte byteValue)
        {
            return "0x" + byteValue.ToString("X2");
        }

        /// <summary>
        /// Convert str into Byte
        /// </summary>
        public static byte ConvertStrValToByte(this String ID)
        {
            // No try/catch here, so FormatException or OverflowException reach the caller
            // unwrapped.
            if (ID.StartsWith("0x", true, null))
            {
                return Byte.Parse(ID.Substring(2), NumberStyles.HexNumber);
            }
            return Byte.Parse(ID);
        }

        /// <summary>
        /// Convert Str into signed Byte
        /// </summary>
        public static SByte ConvertStrValToSByte(String ID)
        {
            if (ID.StartsWith("0x", true, null))
            {
                return SByte.Parse(ID.Substring(2), NumberStyles.HexNumber);
            }
            return SByte.Parse(ID);
        }

        /// <summary>
        /// Convert uint to string
        /// </summary>
        public static String ConvertIDUInt32ToStr(this UInt32 ID)
        {
            return "0x" + ID.ToString("X8");
        }
        public static String ConvertIDInt32ToStr(Int32 ID)
        {
            // X8 prints the two's-complement bits, so -1 gives "0xFFFFFFFF".
            return "0x" + ID.ToString("X8");
        }

        /// <summary>
        /// Convert UInt32 Array to Byte[]
        /// </summary>
        public static Byte[] ConvertUInt32ArrayToBytes(UInt32[] uintArray)
        {
            Byte[] defaultbuffer = new Byte[uintArray.Length * 4];
            // Copies in machine byte order, so on little-endian hosts 0x01020304 becomes 04 03 02
            // 01.
            Buffer.BlockCopy(uintArray, 0, defaultbuffer, 0, defaultbuffer.Length);
            return defaultbuffer;
        }

        public static String ConvertIDUInt16ToStr(this UInt16 ID)
        {
            return "0x" + ID.ToString("X4");
        }

        /// <summary>
        /// Convert XmlNode to Bytes
        /// </summary>
        public static Byte[] ConvertXmlNodeToBytes(XmlNode xmlnode)
        {
            UnicodeEncoding uniEncoding = new UnicodeEncoding();
            // UnicodeEncoding defaults to UTF-16LE with no BOM from GetBytes. This pairs with
            // ConvertBytesToXmlNode.
            Byte[] nodeBytes = uniEncoding.GetBytes(xmlnode.OuterXml);
            return nodeBytes;
        }

        /// <summary>
        /// Convert Bytes to XmlNode
        /// </summary>
        public static XmlNode ConvertBytesToXmlNode(Byte[] bytes, XmlDocument xmlDoc)
        {
            UnicodeEncoding uniEncoding = new UnicodeEncoding();
            String strNode = uniEncoding.GetString(bytes);
            XmlTextReader reader = new XmlTextReader(new StringReader(strNode));
            // A null resolver stops external entities and DTDs from being fetched while reading.
            reader.XmlResolver = null;
            // ReadNode returns only the first node and returns null on empty input. The node
            // belongs to xmlDoc but is not inserted into it.
            XmlNode node = xmlDoc.ReadNode(reader);
            reader.Close();
            return node;
        }

        public static String ConvertBytesToHexString(this byte[] bytes)
        {
            StringBuilder hexBuilder = new StringBuilder();
            foreach (byte oneByte in bytes)
            {
                hexBuilder.Append(oneByte.ToString("X2"));
            }
            return hexBuilder.ToString();
        }
        public static byte[] ConvertHexStringToBytes(this String hexStr)
        {
            // An odd length leaves a one-character tail, and Substring(i,2) then throws on it.
            // "0A1B" gives {0x0A, 0x1B}.
            Int32 byte_size = hexStr.Length / 2;
            byte[] result = new byte[byte_size];
            for (Int32 i = 0; i < hexStr.Length; i+= 2)
            {
                result[i/2] = Convert.ToByte(hexStr.Substring(i,2),16);
            }
            return result;
        }     

        /// <summary>
        /// Construc xpathquery
        /// </summary>
        public static string GetXmlPath(String nodeName, String attName, String attValue)
        {
            // The value is pasted inside single quotes with no escaping, so a value containing '
            // breaks the query. For example ("Node","id","5") gives Node[@id='5'].
            string id = nodeName + "[@" + attName + "='" + attValue + "']";
            return id;
        }
        /// <summary>
        /// Convert a string value into int16.
        /// the string value can be hex
        /// </summary>
        public static bool ConvertToInt16(string valueStr, ref Int16 value)
        {
            bool handled = false;
            NumberStyles style = NumberStyles.Integer;
            
            style = NumberStyles.Integer;
            string numberStr =valueStr;
            // Only a lowercase or uppercase x after a leading 0 switches to hex. Other text stays
            // decimal, so "010" is read as ten.
            if (numberStr.Length >= 2
                &&
                numberStr[0] == '0')
            {
                if (numberStr[1] == 'x' || numberStr[1] == 'X')
                {
                    numberStr = numberStr.Substring(2);
                    style = NumberStyles.HexNumber;
                }
            }
            try
            {
                // TryParse does not throw here. A hex value with the top bit set comes out
                // negative and is rejected by the >= 0 check, so only 0..Int16.MaxValue count as
                // handled. On failure, value is overwritten with 0.
                if (Int16.TryParse(numberStr, style, CultureInfo.InvariantCulture, out value)
                    &&
                    value >= 0
                    &&
                    value <= Int16.MaxValue)
                {
                    handled = true;
                }
            }
            catch (Exception)
            {
            }
            return handled;
        }

        /// <summary>
        /// Convert a string value into int32.
        /// the string value can be hex
        /// </summary>
        public static bool ConvertToInt32(this string valueStr, ref Int32 value)
        {
            bool handled = false;
            NumberStyles style = NumberStyles.Integer;
            
            style = NumberStyles.Integer;
            string numberStr = valueStr;
            if (numberStr.Length >= 2
                &&
                numberStr[0] == '0')
            {
                if (numberStr[1] == 'x' || numberStr[1] == 'X')
                {
                    numberStr = numberStr.Substring(2);
                    style = NumberStyles.HexNumber;
                }
            }
            try
            {
                // Same rule as ConvertToInt16: negative results, including "0x80000000", return
                // false.
                if (Int32.TryParse(numberStr, style, CultureInfo.InvariantCulture, out value)
                    &&
                    value >= 0
                    &&
                    value <= Int32.MaxValue)
                {
                    handled = true;
                }
            }
            catch (Exception)
            {
            }
            return handled;
        }

        /// <summary>
        /// Convert a string value into uint16
        /// the string value could be a hex number
        /// </summary>
        public static UInt16 ConvertStringToUI16(this string strValue)
        {
            UInt16 result = 0;
            strValue = strValue.Trim();
            if (strValue.StartsWith("0x",StringComparison.OrdinalIgnoreCase))
            {
                // Replace strips every "0x" or "0X", not only the prefix. Input is trimmed first,
                // so surrounding whitespace is allowed.
                strValue = strValue.Replace("0x", "");
                strValue = strValue.Replace("0X", "");
                result = UInt16.Parse(strValue, NumberStyles.HexNumber);
            }
            else
            {
                result = UInt16.Parse(strValue);
            }
            return result;
        }

        /// <summary>
        /// Convert a string value into int16
        /// the string value could be a hex number
        /// </summary>
        public static Int16 ConvertStringToI16(string strValue)
        {
            Int16 result = 0;
            strValue = strValue.Trim();
            if (strValue.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                strValue = strValue.Replace("0x", "");
                strValue = strValue.Replace("0X", "");
                result = Int16.Parse(strValue, NumberStyles.HexNumber);
            }
            else
            {
                result = Int16.Parse(strValue);
            }
            return result;
        }
        /// <summary>
        /// Convert a string value into uint32
        /// the string value could be a hex number
        /// </summary>
        public static UInt32 ConvertStringToUI32(this string strValue)
        {
            UInt32 result = 0;
            strValue = strValue.Trim();
            if (strValue.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                strValue = strValue.Replace("0x", "");
                strValue = strValue.Replace("0X", "");
                result = UInt32.Parse(strValue, NumberStyles.HexNumber);
            }
            else
            {
                result = UInt32.Parse(strValue);
            }
            return result;
        }

        /// <summary>
        /// Convert a string value into Int32
        /// the string value could be a hex number
        /// </summary>
        public static Int32 ConvertStringToI32(this string strValue)
        {
            Int32 result = 0;
            strValue = strValue.Trim();
            if (strValue.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                strValue = strValue.Replace("0x", "");
                strValue = strValue.Replace("0X", "");
                result = Int32.Parse(strValue, NumberStyles.HexNumber);
            }
            else
            {
                result = Int32.Parse(strValue);
            }
            return result;
        }

        /// <summary>
        /// convert from string list to bytes
        /// </summary>
        /// <param name="stringList">A list of string</param>
        public static byte[] ConvertStringListToBytes(List<string> stringList)
        {
            List<byte> resultBytes = new List<byte>();
            if (stringList != null)
            {
                // The layout is a 4-byte count, then for each item a 4-byte char count followed by
                // 2*length UTF-16 bytes. Null gives an empty array, not a zero count, and a null
                // item throws.
                resultBytes.AddRange(BitConverter.GetBytes(stringList.Count));
                foreach (string item in stringList)
                {
                    resultBytes.AddRange(BitConverter.GetBytes(item.Length));
                    resultBytes.AddRange(ConvertStringToBytes(item));
                }
            }
            return resultBytes.ToArray();
        }

        /// <summary>
        /// Convert a string into a bool value
        /// </summary>
        public static bool ConvertStringToBool(string strBoolVal)
        {
            return Boolean.Parse(strBoolVal);
        }

        /// <summary>
        /// Convert a version string read from hex dump into UInt32.
        /// The original string read from dump is BigEndian, need to convert to
        /// Little Endian before numeric value.
        /// Only support version in format of "x.x.x.x", where x is 8bits.
        /// </summary>
        /// <param name="strValue">in big endian</param>
        public static UInt32 ConvertVersionHexStringToUI32(string strValue)
        {
            UInt32 result = 0;
            strValue = strValue.Trim();
            // The byte count is Length/2, so an odd-length string drops its last nibble. For
            // example "01020304" is reversed to "04030201" and parsed as 0x04030201.
            string littleEnV = EndianConvert(strValue, strValue.Length / 2);
            result = UInt32.Parse(littleEnV, NumberStyles.HexNumber);
            return result;
        }
        #region misc conversion

        /// <summary>
        /// turn BigEndian into LittleEndian hex string or vice versa
        /// </summary>
        public static string EndianConvert(string input, int byte_size)
        {
            String output = "";
            for (int i = 0; i < byte_size; i++)
            {
                // Pairs are copied from the end to the start, so "AABBCC" with byte_size 3 gives
                // "CCBBAA". input must hold at least byte_size*2 characters.
                output += input[(byte_size - i)*2 -2];
                output += input[(byte_size - i)*2 -1];
            }
            return output;
        }
        #endregion

        #region metadata related conversion
        /// <summary>
        /// convert an ASCII string to bytes, padded with zeros
        /// up to a multiple of 4 bytes.
        /// </summary>
        public static byte[] ConvertASCIIStringToBytes_4BytesAligned(String str)
        {
            ASCIIEncoding encoding = new ASCIIEncoding();
            Byte[] raw_bytes = encoding.GetBytes(str);

            int align_bytes = raw_bytes.Length;
            if (align_bytes % 4 != 0)
            {
                // Rounds up to the next multiple of 4, so 5 bytes become 8. An empty string stays
                // at length 0.
                for (; align_bytes % 4 != 0; align_bytes++) ;
            }
            byte[] aligned_bytes = new Byte[align_bytes];
            aligned_bytes.Initialize();
            Buffer.BlockCopy(raw_bytes, 0, aligned_bytes, 0, raw_bytes.Length);
            // A new byte array is already zeroed, so this loop only restates the zero padding.
            for (int i = raw_bytes.Length; i < aligned_bytes.Length; i++)
                aligned_bytes[i] = 0;

            return aligned_bytes;

        }

        public static String ConvertUInt64ToString(UInt64 ID)
        {
            Byte[] idbytes = BitConverter.GetBytes(ID);
            // Trailing '\0' bytes of short IDs are removed first, then whitespace is trimmed.
            String idstr = Encoding.ASCII.GetString(idbytes).TrimEnd('\0').Trim();
            return idstr;
        }

        public static byte[] ConvertUInt32ToByte(uint ID)
        {
            UInt32[] buffer = new UInt32[] { ID };
            return ConvertUInt32ArrayToBytes(buffer);
        }

        public static String ConvertUInt32ToString(this UInt32 ID)
        {
            // Lowercase and at least 6 digits, so 0x1234 gives "0x001234". This differs from the
            // X8 form of ConvertIDUInt32ToStr.
            return "0x" + ID.ToString("x6");
        }

        /// <summary>
        /// Send ID String to int
        /// </summary>
        public static int ConvertIDStrToInt32(String ID)
        {
            try
            {
                if (ID.StartsWith("0x", true, null))
                {
                    return Int32.Parse(ID.Substring(2), NumberStyles.HexNumber);
                }
                return Int32.Parse(ID);
            }
            catch (Exception e)
            {
                throw new Exception("Failed to convert String ID = \"" + ID + "\" into UInt32\r\n" + e.Message);
            }
        }

        /// <summary>
        /// Send ID String to int
        /// </summary>
        public static UInt16 ConvertIDStrToUInt16(this String ID)
        {
            try
            {
                if (ID.StartsWith("0x", true, null))
                {
                    return UInt16.Parse(ID.Substring(2), NumberStyles.HexNumber);
                }
                return UInt16.Parse(ID);
            }
            catch (Exception e)
            {
                throw new Exception("Failed to convert String ID = \"" + ID + "\" into UInt32\r\n" + e.Message);
            }
        }

        /// <summary>
        /// Convert double to string
        /// </summary>
        public static String ConvertDoubleToString(this Double doubleValue)
        {
            // Always 20 decimal places, so 0.5 gives "0.50000000000000000000".
            return string.Format("{0:F20}", doubleValue);
        }

        #endregion
    }
}
