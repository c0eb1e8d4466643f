/*
 * Holds the data objects the session manager passes around for audio module work. These are chunk
 * identifiers for module configuration records and progress event arguments that turn step counts
 * into a percentage string. Batch-copy descriptors pair a table ID and primary indices with two
 * de-duplicated lists of secondary indices. A source payload holder's two map setters also record
 * whether the payload is per volume step. Codec data and profile types keep their own copy of a
 * payload byte array. None of these types share state; each stores only what its constructor or
 * setters are given.
 */
using obviro.mm.avt.UtilityLib.ConverterUtility;
using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.UtilityLib;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.CodecDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;


/// <summary>
/// The chunk IDs are written by AMDBModule.GetBytes as the first field of each chunk it emits.
/// </summary>
public class AMDBDataHelper
{

    /*
    * AMDB CFG Get Intruction Chunk IDs 
    */
    public static uint AMDB_CFG_CHUNK_ID_MODULE_ID = 0x131B0;
    public static uint AMDB_CFG_CHUNK_ID_FLAGS = 0x131B1;
    public static uint AMDB_CFG_CHUNK_ID_LOAD_INFO = 0x131B2;
    public static uint AMDB_CFG_CHUNK_ID_UI_RELATED_INFO = 0x131B3;
    public static uint AMDB_CFG_CHUNK_ID_ERROR_CODE = 0x131B4;

    /*
     * Common header parameters
     */
    public static uint AMDB_MODULE_INFO_HEADER_VERSION = 0x1;
}

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    /// <summary>
    /// The progress counts are stored as given, with no range checks; ProgressString reads them as
    /// a position between ProgressMin and ProgressMax.
    /// </summary>
    public class QSMProgressEventArgs : QSMEventArgs
    {
        /*
         * Total number of steps 
         */

        private int m_progressMax;
        public int ProgressMax
        {
            get { return m_progressMax; }
            set { m_progressMax = value; }
        }

        /*
         * Starting number of steps 
         */

        private int m_progressMin;
        public int ProgressMin
        {
            get { return m_progressMin; }
            set { m_progressMin = value; }
        }

        /*
         * Current number of steps 
         */

        private int m_progressCurrent;
        public int ProgressCurrent
        {
            get { return m_progressCurrent; }
            set { m_progressCurrent = value; }
        }

        /*
         * Textual data associate with this progress event.
         */

        private string m_progressText = "Current operation in progress";
        public string ProgressText
        {
            get { return m_progressText; }
            set { m_progressText = value; }
        }

        public QSMProgressEventArgs()
        { }

        public virtual string ProgressString()
        {
            // Gives the integer percentage of the way from min to max, truncated: with min 0, max
            // 200 and current 50, (50*100)/200 gives 25. Max must differ from min, because their
            // difference is the divisor.
            uint percentComplete = (uint)(((m_progressCurrent - m_progressMin) * 100) / (m_progressMax - m_progressMin));

            string progressString = String.Format("{0}. {1}% complete", m_progressText, percentComplete);

            return progressString;
        }
    }

    /// <summary>
    /// Batch-copy variant whose status starts as not started; CancelProgress, status and error are
    /// public fields that carry no logic in this class.
    /// </summary>
    public class BatchCopyProgressEventArgs : QSMProgressEventArgs
    {
        public bool CancelProgress = false;

        public enum PROGRESS_STATUS
        {
            PROGRESS_STAT_NOT_STARTED = 0,
            PROGRESS_STAT_STARTED = 1,
            PROGRESS_STAT_IN_PROGRESS = 2,
            PROGRESS_STAT_COMPLETE = 3,
            PROGRESS_STAT_CANCELLED = 4
        }
        public PROGRESS_STATUS status;
        public string error;
        public BatchCopyProgressEventArgs()
        {
            status = PROGRESS_STATUS.PROGRESS_STAT_NOT_STARTED;
        }

        public override string ProgressString()
        {
            // Uses the same truncated percentage as the base class, but the text ignores
            // ProgressText and always reads as a batch copy message.
            uint percentComplete = (uint)(((ProgressCurrent - ProgressMin) * 100) / (ProgressMax - ProgressMin));

            string progressString = String.Format("Batch copy operation {0}% complete", percentComplete);

            return progressString;
        }
    }

    /// <summary>
    /// Groups the table and primary indices to copy with two lists of secondary indices: entries
    /// for the module itself and entries for similar modules.
    /// </summary>
    public class BatchCopyIndices
    {
        /// <summary>
        /// The given list is kept by reference, so later changes by the caller show up here, and
        /// AddSecondaryIndices also adds to the caller's list.
        /// </summary>
        public BatchCopyIndices(uint tableID, PrimaryIndices primiaryIdx, List<SecondaryIndices> secondaryIndices)
        {
            m_tableID = tableID;
            m_primiaryIdx = primiaryIdx;
            m_secondaryIndices = secondaryIndices;
            m_similarModSecIndices = new List<SecondaryIndices>();
        }

        public BatchCopyIndices(uint tableID, PrimaryIndices primiaryIdx)
        {
            m_tableID = tableID;
            m_primiaryIdx = primiaryIdx;
            m_secondaryIndices = new List<SecondaryIndices>();
            m_similarModSecIndices = new List<SecondaryIndices>();
        }

        public void AddSecondaryIndices(SecondaryIndices secondaryIndices)
        {
            // The duplicate check uses List.Contains, so it depends on how SecondaryIndices
            // defines equality; an equal entry is skipped without any signal.
            if (!m_secondaryIndices.Contains(secondaryIndices))
            {
                m_secondaryIndices.Add(secondaryIndices);
            }
        }

        public void AddSecondaryIndicesForSimilarModule(SecondaryIndices secondaryIndices)
        {
            if (!m_similarModSecIndices.Contains(secondaryIndices))
            {
                m_similarModSecIndices.Add(secondaryIndices);
            }
        }

        public PrimaryIndices PrimiaryIdx
        {
            get { return m_primiaryIdx; }
            set { m_primiaryIdx = value; }
        }

        public uint TableID
        {
            get { return m_tableID; }
            set { m_tableID = value; }
        }

        public List<SecondaryIndices> secondaryIndices
        {
            get { return m_secondaryIndices; }
            set { m_secondaryIndices = value; }
        }

        public List<SecondaryIndices> SimilarModSecIndices
        {
            get { return m_similarModSecIndices; }
            set { m_similarModSecIndices = value; }
        }

        /// <summary>
        /// True only when similar-module entries exist and no direct entries do; with both lists
        /// empty it gives false.
        /// </summary>
        public bool HasSimilarModulesOnly
        {
            get
            {
                if ((m_similarModSecIndices.Count > 0) && (m_secondaryIndices.Count == 0))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        private PrimaryIndices m_primiaryIdx;
        private uint m_tableID;
        private List<SecondaryIndices> m_secondaryIndices;
        private List<SecondaryIndices> m_similarModSecIndices;
    }

    public class BatchCopySourcePayload
    {
        /*
         * SourcePID_PayLoadMap : VP & AFE module's ControlParams of individual module instance
         * SourcePID_VolumeStep_PayLoadMap : Volume module's ControlParams of individual module instance for each volume step
         */
        private bool m_isVolumeModule;
        private Dictionary<uint /* ModuleInstanceID */,byte[]/* Module's controlparams*/> m_sourcePID_PayLoadMap;
        private Dictionary<uint/* ModuleInstanceID */,Dictionary<uint /* Volume Step */, byte[] /* Module's controlparams*/>> m_sourcePID_VolumeStep_PayLoadMap;


        public Dictionary<uint /* ModuleInstanceID */, byte[] /* Module's controlparams*/> SourcePID_PayLoadMap
        {
            get { return m_sourcePID_PayLoadMap; }
            // Each map setter also sets the volume flag, so whichever map was assigned last
            // decides IsVolumeModule; the other map is left as it was.
            set { m_isVolumeModule = false; m_sourcePID_PayLoadMap = value; }
        }


        public Dictionary<uint /* ModuleInstanceID */, Dictionary<uint /* Volume Step */, byte[] /* Module's controlparams*/>> SourcePID_VolumeStep_PayLoadMap
        {
            get { return m_sourcePID_VolumeStep_PayLoadMap; }
            set { m_isVolumeModule = true; m_sourcePID_VolumeStep_PayLoadMap = value; }
        }

        /// <summary>
        /// Writing this directly changes the flag without touching either map.
        /// </summary>
        public bool IsVolumeModule
        {
            get { return m_isVolumeModule; }
            set { m_isVolumeModule = value; }
        }

    }
}

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.CodecDataProcessor
{
    /// <summary>
    /// Keeps a private copy of the payload, so later writes to the caller's array don't reach it;
    /// the payload must not be null because its Length is read.
    /// </summary>
    public class CDSPData
    {
        public Indices Indices
        {
            get { return m_indices; }
        }

        public byte[] Payload
        {
            get { return m_payload; }
        }

        public CDSPData(Indices indices, byte[] payload)
        {
            m_indices = indices;
            m_payload = new byte[payload.Length];

            Array.Copy(payload, m_payload, payload.Length);
        }

        Indices m_indices;

        //Byte array of payload
        byte[] m_payload;
    }

    public class CodecProfile
    {
        public string Name
        {
            get { return m_Name; }
        }

        public uint ProfilePID
        {
            get { return m_profilePID; }
        }

        public uint ParamID
        {
            get { return m_paramID; }
        }

        public Indices Indices
        {
            get { return m_indices; }
        }

        public byte[] ProfilePayload
        {
            get { return m_payLoad; }
            set { m_payLoad = value; }
        }

        public CodecProfile(string codecProfileName, Indices indices, byte[] payload)
        {
            m_Name = codecProfileName;

            m_indices = indices;

            // The profile PID and parameter ID are read once, at construction; indices must hold
            // entries for the codec path and parameter positions, and later changes to indices
            // don't update these two fields.
            m_profilePID = indices.IndicesList[TABLE_INDEX.CODEC_PATH];
            m_paramID = indices.IndicesList[TABLE_INDEX.PARAM];

            // A null payload is allowed and leaves ProfilePayload null; otherwise the bytes are
            // copied, whereas the ProfilePayload setter stores the given array as it is.
            if (null != payload)
            {
                m_payLoad = new byte[payload.Length];

                Array.Copy(payload, m_payLoad, payload.Length);
            }
        }

        /*
         * user friendly profile name 
         * This is the name created by user.
         */

        String m_Name;

        /*
         * Profile Persistent ID 
         */
        uint m_profilePID;

        /*
         * Parameter ID 
         */
        uint m_paramID;

        /*
         * This element will uniquely identify a module instance from a huge amdb file
         */
        Indices m_indices;

        /*
         * Parameter bytes as seen by the SOC
         */
        byte[] m_payLoad;
    }
}
