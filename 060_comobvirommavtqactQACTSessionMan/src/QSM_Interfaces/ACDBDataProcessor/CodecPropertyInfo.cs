/*
 * Holds one CodecProperties entry per codec ID and tracks whether the set has changed. Property
 * offsets arrive through SetCodecProperty, which creates the codec entry on first use. Whole
 * entries are added with AddCodecProperties and removed with DeleteCodecProperties. Each entry's
 * GetDataPoolChunk request is relayed to this object's own GetDataPoolChunk event, so whoever
 * subscribes here supplies the shared DataPoolChunk whose reference counts drop when a codec is
 * deleted.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    [Serializable]
    public class CodecPropertyInfo:IDisposable
    {
        #region local variables

        private bool m_isModified;
        private List<CodecProperties> m_codecInfoList;

        /// <summary>
        /// DeleteCodecProperties uses the chunk this event returns for every stored offset, so a
        /// handler is expected to be attached before codecs with offsets are deleted.
        /// </summary>
        internal event GetDataPoolChunkDelegate GetDataPoolChunk;

        #endregion

        #region Public interface

        public ReadOnlyCollection<CodecProperties> AllCodecInfoList
        {
            get
            {
                return m_codecInfoList.AsReadOnly();
            }
        }

        #endregion

        #region Internal interface

        internal bool IsModified
        {
            get
            {
                return m_isModified;
            }

            set
            {
                m_isModified = value;
            }
        }

        #endregion
        #region Constructor

        public CodecPropertyInfo()
        {
            m_codecInfoList = new List<CodecProperties>();
        }

        #endregion

        #region private methods
        internal void SetCodecProperty(uint codecID, uint pID, uint dataOffset)
        {
            // Find-or-create keeps codec IDs unique, and a new entry is wired to the relay before
            // its first property is set. This path does not touch IsModified.
            CodecProperties codecInfo = m_codecInfoList.Find(delegate(CodecProperties x) { return (x.CodecId == codecID); });
            if (codecInfo == null)
            {
                codecInfo = new CodecProperties(codecID);
                codecInfo.GetDataPoolChunk += prptyList_GetDataPoolChunk;
                m_codecInfoList.Add(codecInfo);
            }
            codecInfo.SetProperty(pID, dataOffset);
        }

        /// <summary>
        /// Forwards a codec entry's request to this object's subscriber; with no subscriber it
        /// returns null.
        /// </summary>
        private DataPoolChunk prptyList_GetDataPoolChunk()
        {
            if (GetDataPoolChunk != null)
                return GetDataPoolChunk();

            return null;
        }
        #endregion

        #region    Public Methods
        internal bool AddCodecProperties(CodecProperties codecInfo)
        {
            foreach (CodecProperties codecProperty in m_codecInfoList)
            {
                // If the codec ID is already present, the addition is rejected and both the list
                // and the modified flag stay as they were.
                if (codecProperty.CodecId == codecInfo.CodecId)
                    return false;
            }

            codecInfo.GetDataPoolChunk +=prptyList_GetDataPoolChunk;
            m_codecInfoList.Add(codecInfo);
            m_isModified = true;
            return true;
        }

        internal bool DeleteCodecProperties(uint codecId)
        {
            CodecProperties modCodecInfo = null;
            foreach (CodecProperties codecInfo in m_codecInfoList)
            {
                if (codecInfo.CodecId == codecId)
                {
                    modCodecInfo = codecInfo;
                    break;
                }

            }

            if (modCodecInfo == null)
                return false;


            // Each stored non-null offset drops one reference in the data pool chunk. For example,
            // a codec with offsets 16 and 48 lowers the count at both, while a null offset is
            // skipped.
            foreach (uint pid in modCodecInfo.PropertiesMap.Keys)
            {
                uint? offset = modCodecInfo.PropertiesMap[pid];
                if(offset!=null)
                {
                    DataPoolChunk propertyDataChunk = prptyList_GetDataPoolChunk();
                    propertyDataChunk.ReduceReferenceCount((uint)offset);
                }
            }

            modCodecInfo.ParsedPropertiesMap.Clear();
            modCodecInfo.PropertiesMap.Clear();
            m_isModified = true;

            // The entry was just found in the list, so List.Remove reports true here.
            return m_codecInfoList.Remove(modCodecInfo);
        }

        public CodecProperties GetCodecInfo(uint codecId)
        {
            // Returns null when no entry has this codec ID.
            CodecProperties codecInfo = m_codecInfoList.Find(delegate(CodecProperties x) { return (x.CodecId == codecId); });

            return codecInfo;
        }
        #endregion    Public Methods

        #region IDisposable Members

        public void Dispose()
        {
            // Each entry is disposed before the list is cleared, so the list is empty afterwards.
            if (m_codecInfoList != null)
            {
                foreach (CodecProperties codecInfo in m_codecInfoList)
                {
                    codecInfo.Dispose();
                }
                m_codecInfoList.Clear();
            }
        }

        #endregion
    }
}
