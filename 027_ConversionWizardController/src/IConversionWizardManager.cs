using System;
using System.Collections.Generic;

namespace ConversionWizardController
{
    /// <summary>
    /// Expected call order is OpenFile, then GetConversionsList and Convert, then Close.
    /// </summary>
    interface IConversionWizardManager
    {
        /// <summary>
        /// Opens the file and returns the error if it fails
        /// </summary>
        /// <param name="filePath">Given file path</param>
        /// <param name="errorMsg">message stating the error</param>
        /// <returns>true if file opened properly else false</returns>
        bool OpenFile(string filePath, ref string errorMsg);

        /// <summary>
        /// This function returns the list of Conversions for the given file and the its type along with
        /// the Conversion type
        /// </summary>
        /// <param name="fileType">type of file given by the user</param>
        /// <param name="convType">Type of Conversion</param>
        /// <param name="convList">Out param which returns the list of conversions</param>
        /// <param name="errorMsg">Returns the error if it had occured</param>
        /// <returns>It returns True if operation successful else false</returns>
        bool GetConversionsList(FileType_CW fileType, ConversionType_CW convType, out List<FileInfo_CW> fileTypeVersionInfo,out List<AcdbVersion_CW> convList, ref string errorMsg,bool getallversions);

        /// <summary>
        /// This function converts the passed file to the version specified
        /// returns the log generated if any in the out parameter
        /// returns the log containing only the error if any error occured
        /// </summary>
        /// <param name="convType">Type of Conversion Acdb/Swap/CoDec</param>
        /// <param name="outputFile">Output file generated</param>
        /// <param name="toVersion">Version to convert to</param>
        /// <param name="summary">Summary on what happended</param>
        /// <returns>Returns true if command successful else false</returns>
        bool Convert(ConversionType_CW convType, string outputFile, AcdbVersion_CW toVersion, ref string summary);
        /// <summary>
        /// Closes the file and any allocations if any
        /// </summary>
        void Close();
    }
}
