/*
 * Contract for an object that owns one parsed workspace file. It feeds that file's data to a
 * DefinitionsManager, reports the version strings, keeps UI persist bytes for each module, says
 * whether they changed and saves them to FilePath.
 */
using System;
using System.Runtime.Versioning;
using System.Xml.Serialization;
using com.obviro.mm.avt.qact.OBPMSessionManager.DefinitionManager;

namespace com.obviro.mm.avt.qact.OBPMSessionManager.WorkSpaceFileManager
{
    /// <summary>
    /// Interface to open, query and save a workspace file.
    /// </summary>
    internal interface IWorkSpaceFileManager : IDisposable
    {
        #region Functions

        /// <summary>
        /// Problems are logged into the caller's result object, not returned.
        /// </summary>
        void ParseFile(DefinitionsManager definitionManager, ref OBPMSMResult result);

        void GetWorkSpaceFileInfo(out string workspaceVer, out string kymeraFileVer);

        OBPMSMResult IsFileModified(out bool isModified);

        OBPMSMResult SaveFile();

        void GetUIPersistData(uint moduleID, out byte[] binData);

        void SetUIPersistData(uint moduleID, byte[] binData);

        #endregion

        #region Properties

        /// <summary>
        /// SaveFile writes to this path, so setting it redirects later saves.
        /// </summary>
        string FilePath
        {
            get;
            set;
        }

        #endregion
    }
}
