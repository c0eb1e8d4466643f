/*
 * Writes a value into one bit field of an integer held as a string and returns the whole integer
 * as a 0x-prefixed upper-case hex string. The element type picks the width of 8, 16, 32 or 64
 * bits, and signed and unsigned types of the same width share one path. Any other type throws
 * NotImplementedException.
 */
using System;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.UtilityLib.ParamDefinitionNS
{
    internal class ParamDefinitionUtils
    {
        public static string GetBitFieldsValueString(ELEMENT_TYPE elementType, string currentValueStr, string bitMaskStr, string bitFieldValueStr)
        {
            switch (elementType)
            {                
                case ELEMENT_TYPE.UINT8:
                case ELEMENT_TYPE.INT8:
                    // The field starts at the mask's lowest set bit, found from the binary text.
                    // For mask 0x0C the text is 00001100 and the last 1 is at index 5, so the
                    // shift is 8 - 5 - 1 = 2. Writing 3 into current value 0xF1 gives 3 << 2 =
                    // 0x0C, which the mask keeps, and (0xF1 & ~0x0C) | 0x0C = 0xFD, returned as
                    // "0xFD".
                    byte firstLevelBitField = ConverterUtils.ConvertStrValToByte(bitMaskStr);
                    string firstLevelBitFieldStr = Convert.ToString(firstLevelBitField, 2).PadLeft(8, '0');
                    // With a zero mask there is no 1 and LastIndexOf gives -1, but the masking
                    // then clears the shifted value, so at every width the current value comes
                    // back unchanged.
                    int firstLevelPos = firstLevelBitFieldStr.Length - firstLevelBitFieldStr.LastIndexOf('1') - 1;
                    byte firstLevelValue = ConverterUtils.ConvertStrValToByte(bitFieldValueStr);
                    // Masking after the shift drops any bits of the new value that do not fit the
                    // field, and bits outside the mask keep their current values.
                    firstLevelValue = (byte)(firstLevelValue << firstLevelPos & firstLevelBitField);
                    byte firstLevelCurValue = ConverterUtils.ConvertStrValToByte(currentValueStr);
                    byte firstLevelResult = (byte)((firstLevelCurValue & ~firstLevelBitField) | firstLevelValue);
                    return "0x" + firstLevelResult.ToString("X2");

                case ELEMENT_TYPE.UINT16:
                case ELEMENT_TYPE.INT16:
                    UInt16 sencondLevelField = ConverterUtils.ConvertStrValToUInt16(bitMaskStr);
                    string secondLevelFieldStr = Convert.ToString(sencondLevelField, 2).PadLeft(16, '0');
                    int secondLevelPos = secondLevelFieldStr.Length - secondLevelFieldStr.LastIndexOf('1') - 1;
                    UInt16 secondLevelValue = ConverterUtils.ConvertStrValToUInt16(bitFieldValueStr);
                    secondLevelValue = (UInt16)(secondLevelValue << secondLevelPos & sencondLevelField);
                    UInt16 secondLevelCurValue = ConverterUtils.ConvertStrValToUInt16(currentValueStr);
                    UInt16 secondLevelResult = (UInt16)((secondLevelCurValue & ~sencondLevelField) | secondLevelValue);
                    // The padding width matches the type, so 16-bit results always have four hex
                    // digits, for example 0x00A0.
                    return "0x" + secondLevelResult.ToString("X4");

                case ELEMENT_TYPE.UINT32:
                case ELEMENT_TYPE.INT32:
                    UInt32 thirdLevelField = ConverterUtils.ConvertIDStrToUInt32(bitMaskStr);
                    string thirdLevelFieldStr = Convert.ToString(thirdLevelField, 2).PadLeft(32, '0');
                    int thirdLevelPos = thirdLevelFieldStr.Length - thirdLevelFieldStr.LastIndexOf('1') - 1;
                    UInt32 thirdLevelValue = ConverterUtils.ConvertIDStrToUInt32(bitFieldValueStr);
                    thirdLevelValue = thirdLevelValue << thirdLevelPos & thirdLevelField;
                    UInt32 thirdLevelCurValue = ConverterUtils.ConvertIDStrToUInt32(currentValueStr);
                    UInt32 thirdLevelResult = (thirdLevelCurValue & ~thirdLevelField) | thirdLevelValue;
                    return "0x" + thirdLevelResult.ToString("X8");

                case ELEMENT_TYPE.UINT64:
                case ELEMENT_TYPE.INT64:
                    UInt64 forthLevelField = ConverterUtils.ConvertIDStrToUInt64(bitMaskStr);
                    // The 64-bit mask is turned into binary text as its high and low 32-bit
                    // halves, each padded to 32 digits, which gives the same 64-character layout
                    // that the other widths use.
                    UInt32 tempHighValue = (UInt32)((forthLevelField >> 32) & 0xFFFFFFFF);
                    UInt32 tempLowValue = (UInt32)(forthLevelField & 0xFFFFFFFF);
                    string forthLevelFieldStr = Convert.ToString(tempHighValue, 2).PadLeft(32, '0') + Convert.ToString(tempLowValue, 2).PadLeft(32, '0');
                    int forthLevelPos = forthLevelFieldStr.Length - forthLevelFieldStr.LastIndexOf('1') - 1;
                    UInt64 forthLevelValue = ConverterUtils.ConvertIDStrToUInt64(bitFieldValueStr);
                    forthLevelValue = forthLevelValue << forthLevelPos & forthLevelField;
                    UInt64 forthLevelCurValue = ConverterUtils.ConvertIDStrToUInt64(currentValueStr);
                    UInt64 forthLevelResult = (forthLevelCurValue & ~forthLevelField) | forthLevelValue;
                    return "0x" + forthLevelResult.ToString("X16");
                default:
                    throw new NotImplementedException("Conversion has not implemented for Element Type = " + elementType);
            }
        }
    }
}
