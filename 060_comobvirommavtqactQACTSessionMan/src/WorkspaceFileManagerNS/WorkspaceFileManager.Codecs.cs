/*
 * Updates the software name recorded in each loaded ACDB file manager while keeping every file's
 * other version fields, and passes a device ID and name pair on to the definitions manager's name
 * database.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.AreaDefinitionNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using BatchCopySourcePayload = System.Collections.Generic.Dictionary<uint, System.Collections.Generic.Dictionary<string, string>>;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.CodecDataProcessor;


namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.WorkspaceFileManagerNS
{
    partial class WorkspaceFileManager
    {

        #region IAcdbVersionDataProcessor Implmentation

        /// <summary>
        /// To Update the software version 
        /// </summary>
        /// <param name="swpName"></param>
        public QSMResult UpdateSWPName(string swpName)
        {
            QSMResult result = new QSMResult();
            AcdbVersionInfo sVer;

            // Update software name 

            foreach (IACDBFileManager acdbFileManager in m_ACDBFileManagerMap.Values)
            {
                // A new version record is built for each file: only the software name is replaced,
                // while major, minor, revision, codec name and CplInfo come from that file's
                // current version info.
                sVer = new AcdbVersionInfo(swpName, acdbFileManager.FileInfo.VersionInfo.Major, acdbFileManager.FileInfo.VersionInfo.Minor, acdbFileManager.FileInfo.VersionInfo.Revision, acdbFileManager.FileInfo.VersionInfo.CodecName, acdbFileManager.FileInfo.VersionInfo.CplInfo);
                acdbFileManager.SetSoftwareVersionInfo(sVer);
            }
            // Success is logged without any check, so with an empty manager map no file changes
            // and the result still reports success.
            result.LogSuccess();
            return result;
        }


        public void UpdateDeviceNameInNameDb(KeyValuePair<uint, string> devIDNameMap)
        {
            // Delegates entirely; the pair carries one device ID and its new name.
            m_DefinitionsManager.UpdateDeviceNameInNameDb(devIDNameMap);
        }

        #endregion

    }
}
