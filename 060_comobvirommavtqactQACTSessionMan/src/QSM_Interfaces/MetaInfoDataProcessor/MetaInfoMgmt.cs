/*
 * Holds meta info entries and walks lists of them. Each entry has an ID, its own copy of the
 * payload and a modification status that starts at NONE. MetaInfoEnumerator moves through the
 * IList it was given by position, starting at -1, so MoveNext must be called before Current
 * returns an item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;


namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.MetaInfoDataProcessor
{    
    public class MetaInfo
    {
        private uint m_Id;
        public uint ID
        {
            get
            {
                return m_Id;
            }
        }
        
        /// <summary>
        /// Typed as Enum, so any enum value can be assigned; the constructor starts it at
        /// MODIFICATION_STATUS.NONE.
        /// </summary>
        public Enum ModificationStatus;
        public enum MODIFICATION_STATUS
        {
            NONE,
            ADDED,
            DELETED,
            MODIFIED
        }

        private byte[] m_payLoad;
        public byte[] Payload
        {
            get
            {
                return m_payLoad;
            }
        }

        public MetaInfo(uint id, byte[] payload)
        {
            m_Id = id;
            ModificationStatus = MODIFICATION_STATUS.NONE;
            this.SetPayload(payload);
        }

        /// <summary>
        /// Copies into a new array, so later changes to the caller's array do not reach this entry;
        /// null clears the payload and returns false.
        /// </summary>
        public bool SetPayload(byte[] payload)
        {
            if (payload == null)
            {
                m_payLoad = null;
                return false;
            }

            m_payLoad = new byte[payload.Length];
            Array.Copy(payload, m_payLoad, m_payLoad.Length);
            return true;
        }
    }

    public class MetaInfoEnumerator : IEnumerator<MetaInfo>
    {
        private IList<MetaInfo> _collection;
        private int currentIndex = -1;
        private MetaInfo currentMetaInfo = null;
        public MetaInfoEnumerator(IList<MetaInfo> MetaInfosCollection)
        {
            this._collection = MetaInfosCollection;
            currentIndex = -1;
            currentMetaInfo = null;
        }
        #region IEnumerator<MetaInfo> Members

        public MetaInfo Current
        {
            get 
            {
                return this.currentMetaInfo;
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// There is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion

        #region IEnumerator Members

        object System.Collections.IEnumerator.Current
        {
            get 
            {
                return this.Current;
            }
        }

        public bool MoveNext()
        {
            currentIndex++;
            // With 3 items, MoveNext returns true for positions 0, 1 and 2 and false once the
            // index reaches 3; the index keeps growing on further calls.
            if (currentIndex >= this._collection.Count)
            {
                return false;
            }
            this.currentMetaInfo = this._collection[currentIndex];
            return true;
        }

        public void Reset()
        {
            // Only the index is reset; Current keeps returning the last item until the next
            // MoveNext.
            currentIndex = -1;
        }

        #endregion
    }  
}
