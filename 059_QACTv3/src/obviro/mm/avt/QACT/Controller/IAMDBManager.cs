/*
 * Declares reads and writes of module content and WDSP property tables, plus usage and proc-id
 * queries. Every member returns a QACTRESULT and passes its data back through out parameters.
 */
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using System.Xml;
using obviro.mm.avt.UtilityLib;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

namespace obviro.mm.avt.QACT.Controller
{
    public interface IAMDBManager
    {        
        QACTRESULT GetModuleUsageInfo(uint moduleID, out List<string> list);
        /// <summary>
        /// This overload narrows the usage query to one proc id. GetProcIDList supplies the map of
        /// proc ids to names.
        /// </summary>
        QACTRESULT GetModuleUsageInfo(uint moduleID, uint procID, out List<string> list);

        QACTRESULT GetAmdbObviroModuleContent(out byte[] data);

        QACTRESULT GetAmdbCustomModuleContent(out byte[] data);

        /// <summary>
        /// Reads custom module content from the given file path instead of from the current
        /// session.
        /// </summary>
        QACTRESULT GetAmdbCustomModuleContent(string filePath, out byte[] data);

        QACTRESULT SetAmdbObviroModuleContent(byte[] data);

        QACTRESULT SetAmdbCustomModuleContent(byte[] data);

        QACTRESULT GetDSPModuleDesignerInfo(IACDBFileInfo acdbFileInfo, out XmlNode dspDesignerVersionInfoNode, out XmlNode dspDesignerInfoNode);

        QACTRESULT GetWdspPropertiesInfo(out Dictionary<uint, string> wdspDev_ID_name,
                                      out Dictionary<uint, byte[]> wdspDev_ID_ucSgtInfo,
                                      out Dictionary<uint, string> wdspUsecase_ID_Name,
                                      out Dictionary<uint, string> wdspSgt_ID_Name);

        /// <summary>
        /// Takes the same four maps that GetWdspPropertiesInfo returns, plus a fifth map,
        /// wdspDev_ID_changed, keyed by device id.
        /// </summary>
        QACTRESULT SetWdspPropertiesInfo(Dictionary<uint, string> wdspDev_ID_name,
                                     Dictionary<uint, byte[]> wdspDev_ID_ucSgtInfo,
                                     Dictionary<uint, string> wdspUsecase_ID_Name,
                                     Dictionary<uint, string> wdspSgt_ID_Name,
                                    Dictionary<uint, uint> wdspDev_ID_changed);

        /// <summary>
        /// Takes the content as List&lt;byte&gt;, while the Set*Content calls take byte arrays.
        /// </summary>
        QACTRESULT SaveAMDBFile( List<byte> QCcontent, List<byte> CustomContent, string filepath);

        /// <summary>
        /// The out flag is separate from the returned QACTRESULT, so the two must be read
        /// independently.
        /// </summary>
        QACTRESULT ProcIDSupported(out bool isSupported);

        QACTRESULT GetProcIDList(out Dictionary<uint, string> map);
    }//IAMDBManager
}
