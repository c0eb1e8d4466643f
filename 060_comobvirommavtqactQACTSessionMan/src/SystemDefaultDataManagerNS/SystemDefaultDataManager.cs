/*
 * Plain data holders for default data, with public fields and no behavior or validation, so
 * callers fill and read them directly. Table-based entries carry a table ID and Indices, and
 * subclasses add the device properties they depend on: for one device, a Tx and Rx device pair, or
 * an Adie path. Entries not tied to a table carry only a type ID, which the AVSync and AFERtc
 * variants extend.
 */
using System.Runtime.Remoting;
using System.Security;
using ResourcesLibrary;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.SystemDefaultDataManagerNS
{
    /// <summary>
    /// AcdbTableDefaultDataInfo.
    /// </summary>
    public class AcdbTableDefaultDataInfo
    {
        public uint TableID;
        public Indices IndicesInfo;
    }

    /// <summary>
    /// NoneAcdbTableDefaultDataInfo.
    /// </summary>
    public class NoneAcdbTableDefaultDataInfo
    {
        public uint TypeID;
    }

    /// <summary>
    /// Holds the properties of one device that default data depends on; the pair variant keeps one
    /// instance for each direction.
    /// </summary>
    public class DevicePropertyDependencies
    {
        public IACDBVersionInfo acdbVerInfo;
        public DeviceCategoryInfo CategoryId;
        public uint channels;
        public DIRECTION direction;
        public uint afe_top_id;
        public uint[] channel_types;
    }

    public class AcdbDefaultDataInfo_with_Dev : AcdbTableDefaultDataInfo
    {
        public DevicePropertyDependencies DevProperties;
    }

    public class AcdbDefaultDataInfo_with_Devpair : AcdbTableDefaultDataInfo
    {
        public DevicePropertyDependencies TxDevProperties;
        public DevicePropertyDependencies RxDevProperties;
    }

    public class AcdbDefaultDataInfo_with_Adiepath : AcdbTableDefaultDataInfo
    {
        /// <summary>
        /// AdiePathPropertyDependencies declares no members, so this field holds no property
        /// values.
        /// </summary>
        public AdiePathPropertyDependencies AdiePathProperties;
    }

    /// <summary>
    /// AdiePathPropertyDependencies.
    /// </summary>
    public class AdiePathPropertyDependencies
    {
    }

    /// <summary>
    /// AVSyncDefaultDataInfo.
    /// </summary>
    public class AVSyncDefaultDataInfo : NoneAcdbTableDefaultDataInfo
    {
        public uint pid;
        public uint PID_vers;
        public uint sample_rate;
        public DeviceCategoryInfo dev_category;
        public DIRECTION mid_direction;
        public string codecnfo;
    }

    /// <summary>
    /// AFERtcDefaultDataInfo.
    /// </summary>
    public class AFERtcDefaultDataInfo : NoneAcdbTableDefaultDataInfo
    {
        public uint pid;
        public uint PID_vers;
    }
}
