using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace obviro.mm.avt.UtilityLib.ConverterUtility
{
    /// <summary>
    /// Builds readable "Name:Value " text. Each pair ends with a space so pairs can be joined
    /// directly.
    /// </summary>
    public static class QACTUtilityConverter
    {
        /// <summary>
        /// Convert value to string.
        /// The output format looks like:
        /// Name: Value
        /// e.g.
        /// WaveCSHandle: 1115665
        /// </summary>
        /// <param name="strName">The name of the value</param>
        /// <param name="strValue">String type value</param>
        public static string WriteNameValueToString(string strName, string strValue)
        {
            // There is no space after the colon, despite the examples in the summary, and there is
            // a trailing space.
            return String.Format("{0}:{1} ", strName, strValue);
        }

        /// <summary>
        /// Convert value to string.
        /// The output format looks like:
        /// Name: Value
        /// e.g.
        /// WaveCSHandle:0x00110611
        /// </summary>
        /// <param name="strName">The name of the value</param>
        /// <param name="uiValue">32 bits unsigned integer type value</param>
        public static string WriteNameValueToString(string strName, uint uiValue)
        {
            // Unsigned values print as 8-digit uppercase hex, so 1115665 prints as "0x00110611".
            return String.Format("{0}:{1} ", strName, ConverterUtils.ConvertIDUInt32ToStr(uiValue));
        }

        /// <summary>
        /// Convert value to string.
        /// The output format looks like:
        /// Name: Value
        /// e.g.
        /// WaveCSHandle:0x00110611
        /// </summary>
        /// <param name="strName">The name of the value</param>
        /// <param name="uiValue">32 bits signed integer type value</param>
        public static string WriteNameValueToString(string strName, int uiValue)
        {
            // Negative values print as two's-complement hex, so -1 gives "0xFFFFFFFF".
            return String.Format("{0}:{1} ", strName, ConverterUtils.ConvertIDInt32ToStr(uiValue));
        }

        /// <summary>
        /// Convert value array to string.
        /// The output format looks like:
        /// Name:{Value,Value,Value,Value}
        /// e.g.
        /// usm_cal_indices:{0x05040302, 0x00000000, 0x01000000, 0x00000000}
        /// </summary>
        /// <param name="strName">The name of the value</param>
        /// <param name="uiValueArray">An array of 32 bits unsigned integer type values</param>
        public static string WriteNameArrayToString(string strName, List<uint> uiValueArray)
        {
            string valueString = string.Join(@", ", uiValueArray.ConvertAll(i => ConverterUtils.ConvertIDUInt32ToStr(i)).ToArray());
            // The doubled braces produce literal { and }. An empty list gives "Name:{}", and there
            // is no trailing space, unlike the scalar forms.
            return string.Format(@"{0}:{{{1}}}", strName, valueString);
        }

        /// <summary>
        /// Convert a Disctionary object, which contains key value pairs, into string
        /// The output format looks like:
        /// Key1:Value1 Key2:Value2 ... KeyN:ValueN
        /// </summary>
        /// <param name="NameValueMap">The key value pairs</param>
        public static string WriteNameValueToString(Dictionary<string, object> NameValueMap)
        {
            StringBuilder resultStringBuilder = new StringBuilder();
            foreach (KeyValuePair<string, object> item in NameValueMap)
            {
                // uint is checked before int so that boxed values pick the matching hex overload.
                // Other types use ToString, and a null value throws.
                if (item.Value is uint)
                {
                    resultStringBuilder.Append(WriteNameValueToString(item.Key, (uint)(item.Value)));
                }
                else if (item.Value is int)
                {
                    resultStringBuilder.Append(WriteNameValueToString(item.Key, (int)(item.Value)));
                }
                else if (item.Value is string)
                {
                    resultStringBuilder.Append(WriteNameValueToString(item.Key, (string)(item.Value)));
                }
                else
                {
                    resultStringBuilder.Append(WriteNameValueToString(item.Key, item.Value.ToString()));
                }
            }
            return resultStringBuilder.ToString();
        }

    }
}
