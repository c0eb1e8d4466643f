using System;
using System.Collections.Generic;
using System.Linq;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ImageFileManagerNS
{
    /// <summary>
    /// This interface mentions the requirements to be covered for various possibilities while
    /// opening a xml or acdb file that ties up with all the headers and actual acdb file data
    /// 
    /// Most of the times, we are assuming that all the headers will be present in the same
    /// local directory (i.e. same directory as that of the software image file was opened)
    /// </summary>
    internal interface IACDBImageFileManager:IDisposable
    {
        #region User Interface

        /// <summary>
        /// Path of the image file currently set.
        /// </summary>
        string ImageFilePath { get; }
        /// <summary>
        /// Sets the path that is used to find the image file and the headers next to it.
        /// </summary>
        void SetImageFilePath(string imageFilePath);

        #endregion

        /// <summary>
        /// This should do the same job that the codec would be doing. In other words all the acdb
        /// files will be considered tied up together into one huge file and the result data of
        /// this function is such that the header and actual data of all these acdb files are properly
        /// adjusted. All AMDB are placed towards the end of the archive.
        /// </summary>
        /// <remarks>
        /// Should we consider just appending without actual compression when we do not find the 
        /// right utility? This would be helpful to still allow the user to generate the file
        /// </remarks>
        /// <returns></returns>
        QSMResult SaveCompleteImageFile();

        /// <summary>
        /// This function will do the job of assembling the header from all the files in the given directory
        /// In case nothing is there in the given directory, then nothing is returned and it is just doing
        /// the trick of just creation of a file or archive with just a header or single acdb file if you want.
        /// </summary>
        /// <remarks>
        /// May need to create headers (default ones like default image headers, default
        /// global headers). This would be useful to allow the user to create things from
        /// scratch. When the file save operation happens, we will have to save the sizes properly
        /// so that the file will actually function. No Global acdb files should be flagged as
        /// anything other than global. Otherwise the file will be useless.
        /// </remarks>
        /// <returns></returns>
        QSMResult ParseAndInitializeHeaders();

        /// <summary>
        /// Gives the paths of the individual ACDB files that make up the image.
        /// </summary>
        IList<string> GetACDBFilePaths();
    }

}
