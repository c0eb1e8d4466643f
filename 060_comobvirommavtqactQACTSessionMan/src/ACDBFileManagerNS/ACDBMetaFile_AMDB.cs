/*
 * Loads, edits and saves the property chunks of an AMDB-type metafile. InitializeProperties copies
 * the built-in and then the custom chunk out of the V3 file into an AMDBPropertyInfo. GetAMDBData
 * and SetAMDBData read and replace chunks in that object by chunk ID. SaveFile collects the
 * version header chunks and the property chunks into two separate dictionaries and hands both to
 * the V3 file. SetAMDBData raises the modified flag, and only a successful SaveFile lowers it.
 */
using System;
using System.Collections.Generic;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using ResourcesLibrary;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.ACDBV3FileNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    internal class IndexTypeNotFoundException : Exception
    {
        public IndexTypeNotFoundException(string message)
            : base(message)
        {
        }
    }

    internal class FileTypeNotFoundException : Exception
    {
        public FileTypeNotFoundException(string message)
            : base(message)
        {
        }
    }

    class ACDBMetaFile_AMDB : ACDBMetaFile, IAMDBDataAccessor
    {

        /// <summary>
        /// Chunk bytes keyed by chunk ID; created empty in the constructor, then filled by
        /// InitializeProperties and changed by SetAMDBData.
        /// </summary>
        private AMDBPropertyInfo m_amdbProperties;
        public AMDBPropertyInfo AMDBProperties
        {
            get { return m_amdbProperties; }
        }

        public ACDBMetaFile_AMDB
            (
                ACDBV3File v3File,
                com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS.DefinitionsManager defManager
            )
            : base(ACDBFileTypes.AMDB, v3File, defManager)
        {
            m_amdbProperties = new AMDBPropertyInfo();
        }

        public override QSM_RESULT InitializeProperties()
        {
            byte[] amdbProperty = null;
            QSM_RESULT result = new QSM_RESULT();
            // The built-in chunk is read first; if that read fails or yields no buffer, the custom
            // chunk is never requested and the method returns at once.
            result = m_acdbFileV3.GetAMDBData(ACDBChunkIds.AMDBBUILTINCHUNKID, ref amdbProperty);
            if (result == QSM_RESULT.SUCCESS && amdbProperty != null)
            {
                m_amdbProperties.SetAMDBData(ACDBChunkIds.AMDBBUILTINCHUNKID, amdbProperty);
            }
            else
            {
                QSMResult.LogError("Failed to get AMDB chunkData for chunk: " + ConverterUtils.ConvertUInt64ToString(ACDBChunkIds.AMDBBUILTINCHUNKID), result);
                return result;
            }

            // The same buffer variable is reused, so the built-in bytes already handed to
            // SetAMDBData are not touched by this second read.
            result = m_acdbFileV3.GetAMDBData(ACDBChunkIds.AMDBCUSTOMCHUNKID, ref amdbProperty);
            if (result == QSM_RESULT.SUCCESS && amdbProperty != null)
            {
                m_amdbProperties.SetAMDBData(ACDBChunkIds.AMDBCUSTOMCHUNKID, amdbProperty);
            }
            else
            {
                QSMResult.LogError("Failed to get AMDB chunkData for chunk: " + ConverterUtils.ConvertUInt64ToString(ACDBChunkIds.AMDBCUSTOMCHUNKID), result);
                return result;
            }

            return QSM_RESULT.SUCCESS;
        }

        public override QSM_RESULT SaveProperties(ref Dictionary<ulong, byte[]> chunkData)
        {               

            // chunkData is assigned through an out parameter, so the caller's dictionary is
            // replaced by the property set rather than merged into it.
            m_amdbProperties.GetProperties(out chunkData);
            return QSM_RESULT.SUCCESS;
        }

        internal override QSM_RESULT SaveFile(string acdbFilePath, bool isWordAligned)
        {
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;
            // Header chunks and property chunks go in separate dictionaries because the V3
            // SaveFile takes them as distinct arguments.
            Dictionary<ulong, byte[]> chunkData = new Dictionary<ulong, byte[]>();
            result = SaveHeader(isWordAligned, ref chunkData);
            if (result != QSM_RESULT.SUCCESS)
            {
                QSMResult.LogError("SaveHeader() failed", result);
                return result;
            }

            Dictionary<ulong, byte[]> propertyChunkData = new Dictionary<ulong, byte[]>();
            result = SaveProperties(ref propertyChunkData);
            if (result != QSM_RESULT.SUCCESS)
            {
                QSMResult.LogError("SaveProperties() failed", result);
                return result;
            }

            result = m_acdbFileV3.SaveFile(acdbFilePath, isWordAligned, chunkData, null, propertyChunkData, null);
            // The modified flag is cleared only when SaveFile succeeded.
            if (result == QSM_RESULT.SUCCESS)
                m_isModified = false;
            return result;
        }

        public override QSM_RESULT SaveHeader(bool saveWordAligned, ref Dictionary<ulong, byte[]> chunkData)
        {
            // Without version info no header chunk is written, but success is returned so SaveFile
            // still goes on to write the properties.
            if(m_versionInfo == null)
                return QSM_RESULT.SUCCESS;

            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;
            result = m_acdbFileV3.SaveVersionInfo(m_versionInfo,ref chunkData);
            if (result != QSM_RESULT.SUCCESS)
            {
                QSMResult.LogError("Error in saving header!", result);
                return result;
            }
            
            return result;
        }

        public bool GetAMDBData(ulong chunkID, ref byte[] chunkdata)
        {
            // Always returns true whatever the lookup finds; callers must judge the outcome from
            // what was written into chunkdata.
            GetAMDBProperty(chunkID, ref chunkdata);      
            return true;
        }

        private void GetAMDBProperty(ulong chunkID, ref byte[] chunkdata)
        {
            m_amdbProperties.GetAMDBData(chunkID, ref chunkdata);
        }

        public bool SetAMDBData(ulong chunkID, byte[] chunkdata)
        {
            m_amdbProperties.SetAMDBData(chunkID, chunkdata);
            // Marks unsaved edits; the flag stays set until a SaveFile call succeeds.
            m_isModified = true;
            return true;            
        }

        
    }
}
