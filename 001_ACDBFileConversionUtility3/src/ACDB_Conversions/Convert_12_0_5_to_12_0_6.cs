/*
 * Migrates ACDB files from 12.0.5 to 12.0.6 in a fixed order. It sets the workspace version ID to
 * "8" and initializes empty definitions for every non-ADSP processor ID. It stamps each file with
 * the new version and, for global files, copies missing module definitions from ADSP to the
 * processor each topology module names. It then copies each module_id layer onto the instance_id
 * index in non-codec table definitions, writes them back and sets the topology designer version to
 * 1. A failure before the table step returns false at once and leaves earlier changes in place.
 */
using System.Collections.Generic;
using System.Xml;

using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;

using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using ResourcesLibrary;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    class Convert_12_0_5_to_12_0_6 : ACDBConverter
    {
        public Convert_12_0_5_to_12_0_6()
        {
            FromVersion.Major = 12;
            FromVersion.Minor = 0;
            FromVersion.Revision = 5;
            FromVersion.CplInfo = 0;

            ToVersion.Major = 12;
            ToVersion.Minor = 0;
            ToVersion.Revision = 6;
            ToVersion.CplInfo = 0;

            GenerateSummary();
        }

        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool ReturnValue = true;
            QSMResult Result;

            // Convert all acdb files
            List<IACDBFileManager> ACDBFiles = null;

            sessionManager.GetACDBFileManagers(out ACDBFiles);

            AcdbVersionInfo NewSWPVersion = null;

            IACDBVersionInfo OldSWPVersion = null;
            if (ACDBFiles.Count > 0)
            {
                OldSWPVersion = ACDBFiles[0].FileInfo.VersionInfo;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }

            //Update the SWP Version Tag //WSP version - update as 8
            sessionManager.UpdateWSPVersionID("8");

            /* 1- Get the List of DSP Types that should be supported. */
            Dictionary<uint, string> dict;
            // Every processor ID in the definitions except ADSP gets empty definitions. The first
            // failure stops the conversion and names the DSP type in the summary.
            sessionManager.GetProcIDDefinitions(out dict);

            DSP_TYPE eDSPType;
            foreach (uint sProcID in dict.Keys)
            {
                if (sProcID == (uint)DSP_TYPE.ADSP)
                    continue;
                eDSPType = (DSP_TYPE)sProcID;
                //Initialize the Empty Definitions
                Result = sessionManager.InitializeEmptyDefinitions(eDSPType);
                if (Result.Code != QSM_RESULT.SUCCESS)
                {
                    ConversionSummary = ConversionSummary + "Unable to InitializeEmptyDefinitions for DSP Type = " + eDSPType;
                    ReturnValue = false;
                    return ReturnValue;
                }
            }

            string retVal = "";

            ConversionSummary += retVal;

            // Built from the first file's SWP name, codec name and CplInfo and the ToVersion
            // numbers, and shared by every file.
            NewSWPVersion = new AcdbVersionInfo(OldSWPVersion.SWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, OldSWPVersion.CodecName, OldSWPVersion.CplInfo);

            // Each file is stamped before its topology check, so an early return inside this loop
            // leaves later files at their old version.
            foreach (IACDBFileManager currFile in ACDBFiles)
            {
                // Update the Acdb File Version.
                currFile.SetSoftwareVersionInfo(NewSWPVersion);

                //AVCS Common Data is merged to AVCS Global, 
                //So check for AVCS Global Property in ACDB_CMN_FILE and add the missing DSP module info and definitions
                if (currFile.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                {
                    byte[] payload;
                    //GET VALUE CORRESPONDING TO PROPERTY ID AND DEVICE ID AND GLOBAL PROPERTY

                    currFile.GetGlobalPropertyData(ACDBV3GlobalPropertyPIDS.AVCS_TOPOLOGY_INFO_GLOBAL_PROPERTY_V3, out payload);

                    // A global file without the AVCS topology property is only re-stamped.
                    if (payload != null)
                    {
                        //Data is not NULL
                        AVCSTopoSeqWithProcIDInfo pGlbAVCSTopoSeqInfo = new AVCSTopoSeqWithProcIDInfo(payload);

                        //Now check for modules that may be associated with a different DSP Type. (Callout scenario)
                        DSP_TYPE dspType;
                        IModuleDefinition modDef;
                        // Every module in every topology of the parsed payload is visited.
                        foreach (AVCSTopoDefStructureWithProcID AVCSTopoDefPtr in pGlbAVCSTopoSeqInfo.pTopDefs)
                        {
                            foreach (AVCSModuleProcIDInfo modProcInfo in AVCSTopoDefPtr.m_pModDefs)
                            {
                                if (modProcInfo.ProcID != 1) //Skip provided data
                                {
                                    // The lookup and any add below use the mapped DSP type, which
                                    // is 0 for an unmapped ProcID.
                                    dspType = GetDSPType(modProcInfo);
                                    //Now Make sure that we have entry in Module Definition for the Module. If not then we need to add it.
                                    Result = sessionManager.GetModuleDefinition(dspType, modProcInfo.ModID, out modDef);
                                    // Only a definition missing from the target processor is
                                    // filled in, by adding the ADSP definition unchanged. A module
                                    // already defined there is left alone.
                                    if (modDef == null)
                                    {
                                        //Get the Module Definition from Adsp, as this module was added to MDSP during QACT 4.x to QACT 5.x Conversion.
                                        Result = sessionManager.GetModuleDefinition(DSP_TYPE.ADSP, modProcInfo.ModID, out modDef);
                                        if (modDef != null)
                                        {
                                            Result = sessionManager.ModuleDiscoveryDataProcessorHandle.UpdateModuleDefinition(dspType, ACTION_TYPE.ADD, modDef);
                                            if (Result.Code != QSM_RESULT.SUCCESS)
                                            {
                                                ConversionSummary = ConversionSummary + "Unable to Add Module Definition for Module Id = " + ConverterUtils.ConvertIDUInt32ToStr(modProcInfo.ModID) + " to DSP Type = " + dspType;
                                                ReturnValue = false;
                                                return ReturnValue;
                                            }
                                        }
                                        else
                                        {
                                            // A module missing from both the target processor and
                                            // ADSP ends the conversion with false.
                                            ConversionSummary = ConversionSummary + "Unable to get ADSP Module Definition for Module Id = " + ConverterUtils.ConvertIDUInt32ToStr(modProcInfo.ModID);
                                            ReturnValue = false;
                                            return ReturnValue;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //UPDATE THE TABLE DEFINITIONS.
            XmlNode TableDefinitionsXml;
            sessionManager.GetTableDefinitionsXml(out TableDefinitionsXml);
            // A null table-definitions document returns false before anything is written back.
            if (TableDefinitionsXml != null)
            {
                foreach (XmlNode node in TableDefinitionsXml)
                {
                    // Nodes whose category is Codec keep their index layers.
                    XmlNode TableId = node.Attributes["category"];
                    if (TableId.Value != "Codec")
                    {
                        XmlNode newTableIndex;
                        // Tables without an instance_id index are skipped. Otherwise the
                        // instance_id layer is overwritten with the module_id layer; for example,
                        // module_id layer="2" makes instance_id layer="2".
                        XmlNode tableIndex = node.SelectSingleNode("IndexType[@name='instance_id']");
                        if (tableIndex != null)
                        {
                            newTableIndex = node.SelectSingleNode("IndexType[@name='module_id']");
                            string newlayer = newTableIndex.Attributes["layer"].Value;
                            ((XmlElement)tableIndex).SetAttribute("layer", newlayer);
                        }
                    }
                }
            }
            else
            {
                ReturnValue = false;
                return ReturnValue;
            }

            // The edited XML is written back whole. A non-success code sets the result to false,
            // but the designer version update below still runs.
            Result = sessionManager.SetTableDefinitionsXml(TableDefinitionsXml);
            if (!Result.Code.Equals(QSM_RESULT.SUCCESS))
            {
                ReturnValue = false;
            }

            //UPDATE Topology Designer Version
            sessionManager.UpdateTopologyDesignerVersion(1);            

            return ReturnValue;
        }


        /// <summary>
        /// Maps a module's processor ID to a DSP type: 0x2 to MDSP, 0x3 to SDSP, 0x4 to CDSP. Any
        /// other ID falls through and returns the enum value 0.
        /// </summary>
        private static DSP_TYPE GetDSPType(AVCSModuleProcIDInfo modProcInfo)
        {
            DSP_TYPE dspType = 0;
            switch (modProcInfo.ProcID)
            {
                case 0x00000002:
                    dspType = DSP_TYPE.MDSP;
                    break;
                case 0x00000003:
                    dspType = DSP_TYPE.SDSP;
                    break;
                case 0x00000004:
                    dspType = DSP_TYPE.CDSP;
                    break;
            }
            return dspType;
        }

    }
}
