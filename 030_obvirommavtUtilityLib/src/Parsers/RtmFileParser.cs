/*
 * Reads a file of length-prefixed binary records and extracts one double from each record. Each
 * record is a 4-byte Int32 length followed by that many payload bytes. Depending on the operator,
 * the value is either a single field at a fixed offset, optionally passed through log10, or is
 * computed from several typed fields read at their own offsets. An impossible record length or an
 * unsupported field type is logged and makes the whole call return null. Any values gathered
 * before that point are discarded.
 */
using System;
using System.IO;
using System.Collections.Generic;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.UtilityLib.Parsers
{
    public static class RtmFileParser
    {
        #region PRIVATE MEMBERS

        private const String _TAG = "RtmFileParser";

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// Returns one value per record for NONE, LOG10, MUL and DIVIDE_2VAR. Any other operator
        /// still reads the dependent fields for each record but adds nothing. For DIVIDE_2VAR,
        /// dependentOffset and dependentType must line up index by index and hold at least two
        /// entries.
        /// </summary>
        public static List<double> ParseRtmData (
            String             fileName,
            uint               pid,
            Type               t,
            int                offset,
            QFACTOR            qfactor,
            List<int>          dependentOffset,
            List<Type>         dependentType,
            OPERATOR operation
        )
        {
            // FileShare.ReadWrite allows the file to be read while another process still has it
            // open for writing.
            FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            List<double> retVal = new List<double>();

            using (BinaryReader br = new BinaryReader(fs))
            {
                int fileReadOffset = 0;
                while (fileReadOffset < fs.Length)
                {
                    // Every record begins with a 4-byte payload length, which BinaryReader reads
                    // in little-endian order.
                    int payloadSize = br.ReadInt32();
                    fileReadOffset += 4;

                    // A length that is negative or larger than the bytes left in the stream cannot
                    // belong to a whole record, so parsing stops here.
                    if ( payloadSize < 0 || payloadSize > fs.Length - fs.Position )
                    {
                        Logger.Instance.Log( LogMsgTypes.Error, _TAG,  "Invalid payload size: " + payloadSize);
                        return null;
                    }

                    byte[] payload = new byte[payloadSize];
                    br.Read(payload, 0, payloadSize);
                    fileReadOffset += payloadSize;

                    /***********operations do not require dependent variables!***********/
                    // MUL with no dependent fields is the product of the one value at offset.
                    if ( operation == OPERATOR.NONE || operation == OPERATOR.LOG10 || (operation == OPERATOR.MUL && dependentOffset == null) )
                    {
                        // The field at offset is read with the width of t, from 1 byte for Byte up
                        // to 4 bytes for Int32 or UInt32, and is widened to double.
                        if ( t == typeof(Byte) ) {
                            retVal.Add(payload[offset] * 1.0);
                        }
                        else if ( t == typeof(Int16) ) {
                            retVal.Add(BitConverter.ToInt16(payload, offset) * 1.0);
                        }
                        else if ( t == typeof(UInt16) ) {
                            retVal.Add(BitConverter.ToUInt16(payload, offset) * 1.0);
                        }
                        else if ( t == typeof(Int32) ) {
                            retVal.Add(BitConverter.ToInt32(payload, offset) * 1.0);
                        }
                        else if ( t == typeof(UInt32) ) {
                            retVal.Add(BitConverter.ToUInt32(payload, offset) * 1.0);
                        }
                        else
                        {
                            // Any type other than the five integer widths ends the parse. The null
                            // check only changes the wording of the log message.
                            if (t == null) {
                                Logger.Instance.Log( LogMsgTypes.Error, _TAG,  "Unable to parse data of type: NULL");
                            }
                            else {
                                Logger.Instance.Log( LogMsgTypes.Error, _TAG,  "Unable to parse data of type: " + t);
                            }
                            return null;
                        }

                        // LOG10 replaces the value just added with its base-10 logarithm. For
                        // example, a raw 1000 becomes 3.
                        if ( operation == OPERATOR.LOG10 ) {
                            retVal[retVal.Count - 1] = Math.Log10(retVal[retVal.Count - 1]);
                        }

                        continue;
                    }

                    //...read dependent variable...!
                    Type type;
                    // Each dependent field is read at its own offset with its own type and kept
                    // boxed. It is converted to double only when the operator is applied.
                    object[] dependentVal = new object[dependentOffset.Count];
                    for ( int i = 0; i < dependentOffset.Count; i++ )
                    {
                        type = dependentType[i];
                        if ( type == typeof(Byte) ) {
                            dependentVal[i] = payload[dependentOffset[i]];
                        }
                        else if ( type == typeof(Int16) ) {
                            dependentVal[i] = BitConverter.ToInt16(payload,
                                                                   dependentOffset[i]);
                        }
                        else if ( type == typeof(UInt16) ) {
                            dependentVal[i] = BitConverter.ToUInt16(
                                payload,
                                dependentOffset[i]
                            );
                        }
                        else if ( type == typeof(Int32) ) {
                            dependentVal[i] = BitConverter.ToInt32(payload,
                                                                   dependentOffset[i]);
                        }
                        else if ( type == typeof(UInt32) ) {
                            dependentVal[i] = BitConverter.ToUInt32(
                                payload,
                                dependentOffset[i]
                            );
                        }
                        else
                        {

                            Logger.Instance.Log( LogMsgTypes.Error, _TAG,  "Unable to parse data of type: " + type);
                            return null;
                        }
                    }

                    // DIVIDE_2VAR and MUL each add one value per record.
                    if ( operation == OPERATOR.DIVIDE_2VAR )
                    {
                        // A divisor of 0 yields 0 instead of infinity. For example, fields 10 and
                        // 4 give 2.5, while 5 and 0 give 0.
                        if ( Convert.ToDouble(dependentVal[1]) == Convert.ToDouble(0) ) {
                            retVal.Add(Convert.ToDouble(0));
                        }
                        else {
                            retVal.Add(
                                Convert.ToDouble(dependentVal[0]) /
                                Convert.ToDouble(dependentVal[1])
                            );
                        }
                    }
                    else if ( operation == OPERATOR.MUL )
                    {
                        // The product of all dependent values, e.g. 3 and 4 give 12.
                        double product = 1.0;
                        foreach ( object val in dependentVal ) {
                            product *= Convert.ToDouble(val);
                        }
                        retVal.Add(product);
                    }
                }
            }

            // A file with no records returns an empty list, not null.
            return retVal;
        }

        #endregion
    }
}
