using System;
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using System.Security.Cryptography;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    /// <summary>
    /// One compared parameter entry. Either side can be null when the entry exists only in one
    /// file, and DiffCode tells which case applies.
    /// </summary>
    public class ParamCompareInfo
    {
        public SecondaryIndices LeftACDBData;
        public SecondaryIndices RightACDBData;
        public DiffCodes DiffCode;
    }
    /// <summary>
    /// Using for difference between two acdb files.
    /// </summary>
    public class ParamTableInfo
    {
        private uint m_tableId;
        private PrimaryIndices m_primeIds;
        private ComparisionInfo m_primeDataInfo;
        /// <summary>
        /// The table id
        /// </summary>
        public uint TableID
        {
            get { return m_tableId; }
        }
        /// <summary>
        /// The set of primeIndices that orders the where param-data set is displayed
        /// </summary>
        public PrimaryIndices primaryIndices
        {
            get { return m_primeIds; }
        }
        /// <summary>
        /// Represents the customer-index to comparison-data mapping between two acdb files
        /// </summary>
        public ComparisionInfo comparisionInfo
        {
            get { return m_primeDataInfo; }
        }

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="tableId">The table id</param>
        /// <param name="primeIds">The set of primeIndices that orders the where param-data set is displayed</param>
        /// <param name="primeDataInfo">Represents the customer-index to comparison-data mapping between two acdb files</param>
        public ParamTableInfo(uint tableId, PrimaryIndices primeIds, ComparisionInfo primeDataInfo)
        {
            m_tableId = tableId;
            m_primeIds = primeIds;
            m_primeDataInfo = primeDataInfo;
        }
    }

    /// <summary>
    /// Compares two files. Entries are keyed by Guid, and both sides' primary indices are set
    /// separately through the internal setters.
    /// </summary>
    public class ComparisionInfo
    {
        private PrimaryIndices m_leftPrimeIds;
        /// <summary>
        /// Prime unique ids associated with the particular Param Data for left ACDB file.
        /// Null, if the Param Data and its prime unique ids are newly added.
        /// </summary>
        public PrimaryIndices LeftPrimeIds
        {
            get { return m_leftPrimeIds; }
        }

        private PrimaryIndices m_rightPrimeIds;
        /// <summary>
        /// Prime unique ids associated with the particular Param Data for right ACDB file. 
        /// Null, if the Param Data and its prime unique ids are deleted.
        /// </summary>
        public PrimaryIndices RightPrimeIds
        {
            get { return m_rightPrimeIds; }
        }

        private Dictionary<Guid, ParamCompareInfo> m_data;
        public Dictionary<Guid, ParamCompareInfo> Data
        {
            get { return m_data; }
        }

        public ComparisionInfo()
        {
            m_data= new Dictionary<Guid,ParamCompareInfo>();
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate Guid, so each parameter id may be added only once
        /// per comparison.
        /// </summary>
        public void Add(Guid id, SecondaryIndices leftData, SecondaryIndices rightData, DiffCodes code)
        {
            ParamCompareInfo paramCompareInfo = new ParamCompareInfo();
            paramCompareInfo.LeftACDBData = leftData;
            paramCompareInfo.RightACDBData = rightData;
            paramCompareInfo.DiffCode = code;
            m_data.Add(id, paramCompareInfo);
        }
        internal void SetLeftPrimeIds(PrimaryIndices list)
        {
            m_leftPrimeIds = list;
        }
        internal void SetRightPrimeIds(PrimaryIndices list)
        {
            m_rightPrimeIds = list;
        }
    }


    /// <summary>
    /// A single-sided variant of ComparisionInfo: each entry carries one data set plus its diff
    /// code.
    /// </summary>
    public class DeltaComparisionInfo
    {
        /// <summary>
        /// The primeIndices
        /// </summary>
        private PrimaryIndices m_primeIds;
        /// <summary>
        /// Prime unique ids associated with the particular Param Data
        /// </summary>
        public PrimaryIndices PrimeIds
        {
            get { return m_primeIds; }
        }
        private Dictionary<Guid, DeltaParamCompareInfo> m_data;
        public Dictionary<Guid, DeltaParamCompareInfo> Data
        {
            get { return m_data; }
        }
        /// <summary>
        /// The constructor, with required params
        /// </summary>
        public DeltaComparisionInfo()
        {
            m_data = new Dictionary<Guid, DeltaParamCompareInfo>();
        }
        /// <summary>
        /// Get all the ACDB data values pertaining to a guid and store it to data list
        /// </summary>
        /// <param name="id">the Id of the Param Data</param>
        /// <param name="data">The etire ACDB data</param>
        /// <param name="code">The Param Data diff code</param>
        public void Add(Guid id, SecondaryIndices data, DiffCodes code)
        {
            DeltaParamCompareInfo entryParamCompareInfo = new DeltaParamCompareInfo();
            entryParamCompareInfo.ACDBData = data;
            entryParamCompareInfo.DiffCode = code;
            // A duplicate Guid throws here as well.
            m_data.Add(id, entryParamCompareInfo);
        }
        /// <summary>
        /// Sets the prime unique ids associated with the particular Param Data
        /// </summary>
        /// <param name="list">the UniqueIndices object</param>
        internal void SetPrimeIds(PrimaryIndices list)
        {
            m_primeIds = list;
        }

    }

    public class DeltaParamCompareInfo
    {
        public SecondaryIndices ACDBData;
        public DiffCodes DiffCode;
    }
    /// <summary>
    /// Using for Comparing between for DeltaTable
    /// </summary>
    public class DeltaParamTableInfo
    {
        private uint m_tableId;
        private PrimaryIndices m_primeIds;
        private DeltaComparisionInfo m_primeDataInfo;
        /// <summary>
        /// Unique id for the delta Table
        /// </summary>
        public uint TableID
        {
            get { return m_tableId; }
        }
        public PrimaryIndices primaryIndices
        {
            get { return m_primeIds; }
        }
        public DeltaComparisionInfo comparisionInfo
        {
            get { return m_primeDataInfo; }
        }
        /// <summary>
        /// The constructor, with required arguments
        /// </summary>
        /// <param name="tableId">The table id</param>
        /// <param name="primeIds">The prime indices</param>
        /// <param name="primeDataInfo">The prime data</param>
        public DeltaParamTableInfo(uint tableId, PrimaryIndices primeIds, DeltaComparisionInfo primeDataInfo)
        {
            m_tableId = tableId;
            m_primeIds = primeIds;
            m_primeDataInfo = primeDataInfo;
        }
    }

}
