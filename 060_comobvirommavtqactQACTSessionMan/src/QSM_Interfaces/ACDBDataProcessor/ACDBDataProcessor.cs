/*
 * Declares two delegates that let callers fetch property definition XML or a DataPoolChunk when
 * needed.
 */
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.Xml;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    #region Definitions
    public delegate XmlNode GetPropertyDefinitionsDelegate();
    delegate DataPoolChunk GetDataPoolChunkDelegate();
    #endregion

}
