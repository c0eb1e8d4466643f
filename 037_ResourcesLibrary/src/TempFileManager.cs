using System;
using System.IO;

namespace ResourcesLibrary
{
    public static class TempFileManager
    {
        /// <summary>
        /// Gets a full path for a teporary file on the machine
        /// </summary>
        public static string GetTempFileName(string fileExtension="tmp")
        {
            //remove the . if there
            if (fileExtension.StartsWith("."))
            {
                fileExtension = fileExtension.Substring(1);
            }
            //join the path
            string fullFilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "." + fileExtension);
            return fullFilePath;
        }
        public static string GetTempFolderPath()
        {
            // Only builds a unique path; the folder is not created.
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        }
    }
}
