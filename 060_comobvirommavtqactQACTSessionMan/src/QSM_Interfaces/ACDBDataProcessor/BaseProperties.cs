/*
 * Keeps a set of properties keyed by ID in two maps: one holds data-pool offsets for properties
 * still in raw form, the other holds PropertyData objects already parsed. GetPropertyData parses
 * on first request, pulling the data pool through the GetDataPoolChunk event and caching the
 * result, so that event must be wired before an unparsed property is read. Add and delete keep
 * both maps in step, and each change raises the modified flag. Deleting a pooled property also
 * lowers its reference count in the data pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    public class BaseProperties : IDisposable
    {
        /// <summary>
        /// Only the constructor and the IsModified setter set this back to false.
        /// </summary>
        protected bool m_isModified;
        /// <summary>
        /// Contains the parsed PropertyData objects
        /// </summary>
        protected Dictionary<uint, PropertyData> m_parsedPropertiesMap;
        /// <summary>
        /// Contains unparsed Properties
        /// [propertyID][datapoolOffset]
        /// </summary>
        protected Dictionary<uint, UInt32?> m_PropertiesMap;
        /// <summary>
        /// List containing edited properties!
        /// </summary>
        List<uint> m_editedPropertiesList;

        /// <summary>
        /// GetPropertyData and DeletePropertyData raise this event to reach the shared data pool,
        /// and each checks it for null first.
        /// </summary>
        internal event GetDataPoolChunkDelegate GetDataPoolChunk;

        /// <summary>
        /// AddEditedProperty appends to this list in call order and keeps repeats. No other method
        /// here reads it.
        /// </summary>
        public List<uint> EditedPropertiesList
        {
            get { return m_editedPropertiesList; }
        }
        internal bool IsModified
        {
            get { return m_isModified; }
            set { m_isModified = value; }
        }

        public Dictionary<uint,PropertyData> ParsedPropertiesMap
        {
            get { return m_parsedPropertiesMap; }
        }
        /// <summary>
        /// A null offset marks a property added through AddPropertyData that has no data-pool copy.
        /// </summary>
        public Dictionary<uint, uint?> PropertiesMap
        {
            get { return m_PropertiesMap; }
        }

        public BaseProperties()
        {
            m_isModified = false;
            m_parsedPropertiesMap = new Dictionary<uint, PropertyData>();
            m_PropertiesMap = new Dictionary<uint, UInt32?>();
            m_editedPropertiesList = new List<uint>();
        }

        /// <summary>
        /// Records or overwrites only the raw offset. Any parsed copy stays as is, and the modified
        /// flag is not set.
        /// </summary>
        internal void SetProperty(UInt32 pID, UInt32 offset)
        {
            if (m_PropertiesMap.ContainsKey(pID))
            {
                m_PropertiesMap[pID] = offset;
                return;
            }
            m_PropertiesMap.Add(pID, offset);
        }


        /// <summary>
        /// If PropertyFactory returns null, nothing is cached, so the next call parses again. An ID
        /// found in neither map gives null.
        /// </summary>
        public PropertyData GetPropertyData(uint propertyId)
        {
            PropertyData pData = null;
            if (m_parsedPropertiesMap.ContainsKey(propertyId))
            {
                pData = m_parsedPropertiesMap[propertyId];
            }
            else if (m_PropertiesMap.ContainsKey(propertyId))
            {
                // Without a subscriber the raw entry cannot be read, so the error is logged and
                // nothing is cached.
                if (GetDataPoolChunk == null)
                {
                    QSMResult.LogError("Error GetDataPoolChunk is not initialized!", QSM_RESULT.ERROR_DATAPOOL_NOT_FOUND);
                    return null;
                }
                com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.DataPoolChunk propData = GetDataPoolChunk();

                pData = PropertyFactory.GetPropertyData(m_PropertiesMap, propData, propertyId);
                if (pData != null)
                {
                    m_parsedPropertiesMap.Add(propertyId, pData);
                }
            }
            else
            {
                return null;
            }
            return pData;
        }

        /// <summary>
        /// Refuses an ID already in either map, so it never overwrites. A new entry goes into both
        /// maps with a null offset.
        /// </summary>
        public bool AddPropertyData(uint propertyId, PropertyData propertyData)
        {
            if (m_parsedPropertiesMap.ContainsKey(propertyId) || m_PropertiesMap.ContainsKey(propertyId))
            {
                return false;
            }

            m_parsedPropertiesMap.Add(propertyId, propertyData);
            m_PropertiesMap.Add(propertyId, null);
            m_isModified = true;
            return true;
        }

        /// <summary>
        /// Replaces only an already parsed entry. A property known just by its raw offset makes
        /// this return false.
        /// </summary>
        public bool UpdatePropertyData(uint propertyId, PropertyData propertyData)
        {
            if (m_parsedPropertiesMap.ContainsKey(propertyId))
            {
                m_parsedPropertiesMap[propertyId] = propertyData;
                m_isModified = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The PropertiesMap indexer is read first, so the ID must be present in that map. A
        /// non-null offset has its pool reference count lowered before the entries are removed.
        /// </summary>
        public bool DeletePropertyData(uint propertyId)
        {
            uint? datapoolOffset = PropertiesMap[propertyId];
            if (datapoolOffset != null && GetDataPoolChunk != null)
            {
                com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.DataPoolChunk pData = GetDataPoolChunk();
                pData.ReduceReferenceCount((UInt32)datapoolOffset);
            }
            m_isModified = true;
            // The | does not short-circuit, so the entry is removed from both maps even if the
            // property was never parsed.
            return (ParsedPropertiesMap.Remove(propertyId) | PropertiesMap.Remove(propertyId)); 
        }

        /// <summary>
        /// If the current and new payload bytes are equal, it returns true without touching the
        /// maps or the flag. Otherwise any existing entry is deleted, which releases its pool
        /// reference, and the new data is added with a null offset.
        /// </summary>
        public bool SetPropertyData(uint propertyId, PropertyData propertyData)
        {
            PropertyData oldpData = GetPropertyData(propertyId);
            if (oldpData != null)
            {
                byte[] oldpayload = oldpData.GeneratePayload();
                byte[] newPayload = propertyData.GeneratePayload();
                if (oldpayload.SequenceEqual(newPayload))
                {
                    return true;
                }
            }
            m_isModified = true;

            if (m_parsedPropertiesMap.ContainsKey(propertyId) || m_PropertiesMap.ContainsKey(propertyId))
            {
                return (DeletePropertyData(propertyId) && AddPropertyData(propertyId, propertyData));
            }
            return AddPropertyData(propertyId, propertyData);
        }

        public bool AddEditedProperty(uint propertyId)
        {
            m_editedPropertiesList.Add(propertyId);
            return true;
        }

        #region IDisposable Members

        /// <summary>
        /// Empties both property maps. The edited list and the event subscribers are left as they
        /// were.
        /// </summary>
        public void Dispose()
        {
            if (m_parsedPropertiesMap != null)
            {
                m_parsedPropertiesMap.Clear();
            }
            if (m_PropertiesMap != null)
            {
                m_PropertiesMap.Clear();
            }
        }
        #endregion
    }
}
