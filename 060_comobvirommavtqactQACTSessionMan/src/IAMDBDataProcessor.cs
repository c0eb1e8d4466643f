using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq.Expressions;
using System.Linq;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.CodecDataProcessor;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    /// <summary>
    /// Reads and writes the module database blobs and the module usage information kept in the
    /// workspace.
    /// </summary>
    public interface IAMDBDataProcessor
    {

        /// <summary>
        ///  To get QCE.amdb data as a Byte array.
        /// </summary>
        /// <param name="chunkdata"></param> 
        /// <returns></returns>
        QSMResult GetQCAMDBData(ref Byte[] chunkdata);


        /// <summary>
        /// To set the QCE.amdb data as a Byte Array. 
        /// </summary>
        /// <param name="chunkdata"></param>
        /// <returns></returns>
        QSMResult SetQCAMDBData(Byte[] chunkdata);


        /// <summary>
        /// To get the CustomeLUT.amdb as byte array if available.
        /// </summary>
        /// <param name="chunkdata"></param>
        /// <returns></returns>
        QSMResult GetCustomAMDBData(ref Byte[] chunkdata);


        /// <summary>
        /// To get CustomLUT.amdb data as Byte Array.
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="chunkdata"></param>
        /// <returns></returns>
        QSMResult GetCustomAMDBData(string filePath, ref Byte[] chunkdata);


        /// <summary>
        /// To set the CustomLUT.amdb data as byte array.
        /// </summary>
        /// <param name="chunkdata"></param>
        /// <returns></returns>
        QSMResult SetCustomAMDBData(Byte[] chunkdata);


        /// <summary>
        /// To fetch the ModuleUsageInfo from Workspace xml.
        /// </summary>
        /// <param name="moduleID"></param>
        /// <param name="moduleUsageinfo"></param>
        /// <returns></returns>
        QSMResult GetModuleUsageInfo(uint moduleID, ref List<String> moduleUsageinfo);


        /// <summary>
        /// To get the ModuleUsageInfo from the Workspace xml.
        /// </summary>
        /// <param name="moduleID"></param>
        /// <param name="procID"></param>
        /// <param name="moduleUsageinfo"></param>
        /// <returns></returns>
        QSMResult GetModuleUsageInfo(uint moduleID, uint procID, ref List<String> moduleUsageinfo);



        /// <summary>
        /// To fetch only disabled modules in AMDB configuration.
        /// </summary>
        /// <param name="ModuleList"></param>
        /// <returns></returns>
        QSMResult GetDisabledModuleContent(out List<UInt32> ModuleList);

        /// <summary>
        /// To Check whether AMDB is Supported in the current AC.
        /// </summary>
        /// <param name="isSupported"></param>
        /// <returns></returns>
        QSMResult IsAMDBSupported(out bool isSupported);

        /// <summary>
        /// To Get all DSP modules information from QCE.amdb.
        /// </summary>
        /// <param name="acdbFileInfo"></param>
        /// <param name="dspDesignerVersionInfoNode"></param>
        /// <param name="dspDesignerInfoNode"></param>
        QSMResult GetDSPModuleDesignerInfo(IACDBFileInfo acdbFileInfo, out XmlNode dspDesignerVersionInfoNode, out XmlNode dspDesignerInfoNode);

        /// <summary>
        /// Gets the Custom module Info from the Custom lut as AMDBModule list.
        /// </summary>
        /// <param name="filecontent"></param>
        /// <returns></returns>
        List<AMDBModule> ParseModuleInfoContent(Byte[] filecontent);
    }
}
