/*
 * Static helpers that pass uint ID lists and byte buffers to one shared QCLibWrap and report
 * whether its Execute call succeeded. The get, set and initialise calls start their list with 100,
 * 101 or 102, and the paired get/set calls add a command ID of 8 or 3. Every call passes a byte
 * length of 8, outputBytes with its length, and inputBytes and its size by ref. Get methods return
 * the array left in inputBytes, or null on failure. Set methods put the caller's data in that ref
 * slot.
 */
using System.Collections.Generic;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FP_FluenceV9;
using System;
namespace obviro.mm.avt.FP_FluenceV9.QCLibHost
{
    class CSimUtils
    {
        /// <summary>
        /// Held statically, so every method here and every caller shares this one wrapper object.
        /// </summary>
        private static QCLibWrap m_csimWrap = new QCLibWrap();

        /// <summary>
        /// Only the success flag leaves this method: whatever Execute leaves in the 8-byte
        /// inputBytes is dropped.
        /// </summary>
        public static Boolean InitialiseFFVLib()
        {
            uint byteLength = 8;
            uint csimID = 102;

            List<uint> argList = new List<uint>();
            argList.Add(csimID);

            byte[] outputBytes = new byte[4];
            byte[] inputBytes = new byte[8];
            uint inputByteSize = (uint)inputBytes.Length;

            return m_csimWrap.Execute(byteLength, argList.ToArray(), outputBytes, (uint)outputBytes.Length, ref inputBytes, ref inputByteSize);
        }

        public static Boolean GetBFCoefficientsFromLib(byte[] inputParam, out byte[] bfcData)
        {
            //Get BFC data from lib
            uint byteLength = 8;
            uint csimID = 100;
            uint cmdId = 8;

            List<uint> argList = new List<uint>();
            argList.Add(csimID);
            argList.Add(cmdId);

            // inputParam is passed as is, not copied, so its length sets the size argument, and a
            // null inputParam throws before Execute runs.
            byte[] outputBytes = inputParam;
            byte[] inputBytes = new byte[8];
            uint inputByteSize = (uint)inputBytes.Length;

            if (m_csimWrap.Execute(byteLength, argList.ToArray(), outputBytes, (uint)outputBytes.Length, ref inputBytes, ref inputByteSize))
            {
                // Because inputBytes goes by ref, this is the array Execute left there, which may
                // not be the 8-byte one allocated above.
                bfcData = inputBytes;
                return true;
            }

            bfcData = null;
            return false;
        }

        public static Boolean SetBufferCoeffToLib(byte[] inputParam, byte[] bfcData)
        {
            UInt32 byteLength = 8;
            UInt32 csimID = 101;
            UInt32 cmdId = 8;

            List<uint> argList = new List<uint>();
            argList.Add(csimID);
            argList.Add(cmdId);

            byte[] outputBytes = inputParam;
            // The caller's array fills the ref slot. Execute can write into it, but if Execute
            // swaps in another array, only this local changes and the caller's bfcData does not.
            byte[] inputBytes = bfcData;

            uint inputByteSize = (uint)inputBytes.Length;

            return m_csimWrap.Execute(byteLength, argList.ToArray(), outputBytes, (uint)outputBytes.Length, ref inputBytes, ref inputByteSize);
        }

        public static Boolean GetBFC_IO_ParamFromLib(out byte[] bfcData)
        {
            //Get BFC data from lib
            uint byteLength = 8;
            uint csimID = 100;
            uint cmdId = 3;

            List<uint> argList = new List<uint>();
            argList.Add(csimID);
            argList.Add(cmdId);

            // Unlike GetBFCoefficientsFromLib, this command 3 query sends a fixed 4-byte
            // outputBytes instead of caller data.
            byte[] outputBytes = new byte[4];
            byte[] inputBytes = new byte[8];
            uint inputByteSize = (uint)inputBytes.Length;

            if (m_csimWrap.Execute(byteLength, argList.ToArray(), outputBytes, (uint)outputBytes.Length, ref inputBytes, ref inputByteSize))
            {
                bfcData = inputBytes;
                return true;
            }

            bfcData = null;
            return false;
        }

        public static Boolean SetBFC_IO_ParamToLib(byte[] inputParam, byte[] bfcData)
        {
            uint byteLength = 8;
            uint csimID = 101;
            uint cmdId = 3;

            List<uint> argList = new List<uint>();
            argList.Add(csimID);
            argList.Add(cmdId);

            byte[] outputBytes = inputParam;
            byte[] inputBytes = bfcData;
            uint inputByteSize = (uint)inputBytes.Length;

            return m_csimWrap.Execute(byteLength, argList.ToArray(), outputBytes, (uint)outputBytes.Length, ref inputBytes, ref inputByteSize);
        }

        public static Boolean CalculateAndGetBFCoeffs(byte[] inputParam, out byte[] bfcCoeffs)
        {
            uint byteLength = 8;

            // No IDs are added, so Execute receives an empty uint array.
            List<uint> argList = new List<uint>();

            byte[] outputBytes = inputParam;
            // The receive buffer is sized at 294912 bytes up front. On success the caller gets the
            // array left in inputBytes, with no trimming by inputByteSize.
            byte[] inputBytes = new byte[294912];
            uint inputByteSize = (uint)inputBytes.Length;

            if (m_csimWrap.Execute(byteLength, argList.ToArray(), outputBytes, (uint)outputBytes.Length, ref inputBytes, ref inputByteSize))
            {
                bfcCoeffs = inputBytes;
                return true;
            }

            bfcCoeffs = null;
            return false;
        }
    }
}
