/*
 * Moves volume calibration from the stereo and mono volume modules to AUDIO_VOLUME_MULTICHAN and
 * stamps the ACDB files with version 9.0.9. ConvertVers reads the SWP name, codec name and CPL
 * info from the first file manager and runs the module step. It writes the new version header to
 * every manager only if that step succeeds. The static helper first replaces the module definition
 * in the workspace. It then walks volume table entries in AUDIOVOICE files and rewrites each
 * 8-byte stereo or 4-byte mono record of a multi-channel device into a count-prefixed eight-slot
 * channel and gain array, keyed by the multichannel module and parameter IDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.IO;
using obviro.mm.avt.UtilityLib.Enums;
using QSM_Interfaces = com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    class Convert_9_0_8_to_9_0_9 : ACDBConverter
    {
        #region VariableDeclaration 
        /// <summary>
        /// Module IDs compared against the MODULE index of volume table entries: stereo entries are
        /// expected to hold 8 bytes and mono entries 4.
        /// </summary>
        const uint AUDIO_VOLUME_MONO_MID = 0x111D2;
        const uint AUDIO_VOLUME_STEREO_MID = 0x111D3;
        /// <summary>
        /// Module and parameter IDs written into the MODULE and PARAM indices of every migrated
        /// entry.
        /// </summary>
        const uint AUDIO_VOLUME_MULTICHAN_MID = 0x13250;
        const uint AUDIO_VOLUME_MULTICHAN_PID = 0x13251;
        /// <summary>
        /// Every definition lookup, index list, read, remove and write in this converter targets
        /// this one table.
        /// </summary>
        const uint AUDPROCVOLTBL_TABLE_ID = 3;
        #endregion

        /// <summary>
        /// class constructor to set version
        /// </summary>
        public Convert_9_0_8_to_9_0_9()
            : base()
        {
            // FromVersion and ToVersion are both filled before GenerateSummary is called, so it
            // sees the final 9.0.8 to 9.0.9 pair.
            FromVersion.Major =9;
            FromVersion.Minor = 0;
            FromVersion.Revision = 8;

            ToVersion.Major = 9;
            ToVersion.Minor = 0;
            ToVersion.Revision = 9;
            GenerateSummary();
        }
        /// <summary>
        /// This function converts ACDB files of QACT 9.0.8 version to QACT 9.0.9
        /// compatible ACDB.
        /// </summary>
        /// <param name="sessionManager"></param>
        /// <returns></returns>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool success = true;
            List<IACDBFileManager> acdbManagers = null;

            // get acdb managers
            sessionManager.GetACDBFileManagers(out acdbManagers);

            // get the SWP name
            string SWPName = "";
            IACDBVersionInfo version = null;
            if (acdbManagers.Count > 0)
            {
                // The SWP name, codec name and CPL info of the first manager are later applied to
                // every file, not each file's own values.
                version = acdbManagers[0].FileInfo.VersionInfo;
                SWPName = version.SWPName;
            }
            
            // add multi channel volume module
            string ShoeboxSummary = "";
            // On failure the helper's failure text stays in the local ShoeboxSummary and is not
            // added to ConversionSummary.
            if (AddSupportForAudioVolumeMultiChannel_Module(sessionManager, ref ShoeboxSummary))
                ConversionSummary += ShoeboxSummary;
            else
                success = false;

            // update global header   
            if (success == true)
            {
                AcdbVersionInfo newVersion;
                // The version header is rewritten only after the module migration reported
                // success, so a failed run leaves every file at its old version.
                newVersion = new AcdbVersionInfo(SWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, version.CodecName, version.CplInfo);

                // loop through ACDB managers
                foreach (IACDBFileManager acdbManager in acdbManagers)
                {
                    acdbManager.SetSoftwareVersionInfo(newVersion);
                }               
            }

             return success;
        }

        /// <summary>
        /// This funciton adds support for Audio volume multi channel module
        /// </summary>
        /// <param name="sessionManager"></param>
        /// <param name="ConSummary"></param>
        /// <returns></returns>
        public static bool AddSupportForAudioVolumeMultiChannel_Module(IQACTSessionManager sessionManager, ref string ConSummary)
        {
            string Summary;
            // compose xml string
            QSMResult retValue = new QSMResult();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml("<BLOCK_LIST>" +
                                "<Block name=\"AUDIO_VOLUME_MULTICHAN\" ID=\"0x00013250\" version=\"0\" type=\"BOTH\"/>" +
                            "</BLOCK_LIST>");
            // The block list holds a single Block element, so ReplaceModule runs once and retValue
            // carries that one result.
            foreach (XmlNode xmlNode in xmlDoc.FirstChild)
            {
                // Replaces AUDIO_VOLUME_STEREO_MID in the ADSP module set with the block described
                // by the node, whose ID attribute equals AUDIO_VOLUME_MULTICHAN_MID.
                retValue = sessionManager.ReplaceModule(DSP_TYPE.ADSP, AUDIO_VOLUME_STEREO_MID, xmlNode);                
            }

            List<IACDBFileManager> AcdbFileManagerList;
            // get table definition for the volume table
            TableDefinition audprocVolTabDefinition;
            // Each later step runs only if the one before it set retValue to SUCCESS.
            if (retValue.Code == QSM_RESULT.SUCCESS)
			{
			    // The table definition is needed later to merge primary and secondary indices into
			    // the full key used for reads.
			    retValue = sessionManager.GetTableDefinition(AUDPROCVOLTBL_TABLE_ID, out audprocVolTabDefinition);

			    if (retValue.Code == QSM_RESULT.SUCCESS)
			    {
				    retValue = sessionManager.GetACDBFileManagers(out AcdbFileManagerList);
				    if (retValue.Code == QSM_RESULT.SUCCESS)
				    {
					    foreach (IACDBFileManager Acdb in AcdbFileManagerList)
					    {
						    // Only AUDIOVOICE files are migrated; other file categories keep their
						    // volume table data unchanged.
						    if (Acdb.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
						    {
							    List<PrimaryIndices> primaryIndices;
							    Acdb.GetPrimeIndicesList(AUDPROCVOLTBL_TABLE_ID, out primaryIndices);
							    foreach (PrimaryIndices primInd in primaryIndices)
							    {
								    // The first primary index value is used as the device ID whose
								    // properties give the channel count and channel types.
								    uint DeviceId = primInd.IdxValueList[0];
								    com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.DeviceProperties devProps = null;
								    Acdb.GetDeviceInfo(DeviceId, ref devProps);

								    // Only devices reporting more than one channel are migrated;
								    // entries of single-channel devices keep the old module and
								    // parameter IDs.
								    if (devProps.GetChannelConfig() > 1)
								    {
									    uint[] channelTypes = devProps.GetChannelTypes();
									    List<SecondaryIndices> secondaryIndices;
									    Acdb.GetSecondaryIndicesList(AUDPROCVOLTBL_TABLE_ID, primInd, out secondaryIndices);
									    foreach (SecondaryIndices secondaryIndex in secondaryIndices)
									    {
										    byte[] tableBytes;
										    Indices searchIndices;
										    // Entries whose primary and secondary indices fail to
										    // merge are skipped without touching retValue.
										    if (audprocVolTabDefinition.MergePrimaryAndSecondaryToIndices(primInd, secondaryIndex, out searchIndices) == QSM_RESULT.SUCCESS)
										    {
											    // Only entries keyed by the stereo or mono volume
											    // module are touched; other modules in the table are
											    // left alone.
											    if (searchIndices.IndicesList[TABLE_INDEX.MODULE] == AUDIO_VOLUME_STEREO_MID)
											    {
												    if (Acdb.GetCalData(AUDPROCVOLTBL_TABLE_ID, searchIndices, out tableBytes) == QSM_RESULT.SUCCESS)
												    {
													    // A stereo record must be exactly 8 bytes: left gain
													    // at offset 0 and right gain at offset 4. Records of
													    // any other size are left in place.
													    if (tableBytes.Length == 8)
													    {
														    uint cor_l = BitConverter.ToUInt32(tableBytes, 0);
														    uint cor_r = BitConverter.ToUInt32(tableBytes, 4);
														    // The old entry is removed before the new one is
														    // written under a different MODULE and PARAM key, so
														    // the stereo record does not remain beside its
														    // replacement.
														    Acdb.RemoveCalData(AUDPROCVOLTBL_TABLE_ID, searchIndices);

														    /// add new datpair
														    uint EntryCount = 2;
														    // The new payload starts with a 4-byte count of 2,
														    // followed by eight 8-byte slots. Each slot is a
														    // channel type byte, three zero bytes and a 4-byte
														    // gain, for 68 bytes in all. Slot 1 takes the first
														    // channel type with cor_l, slot 2 the second with
														    // cor_r, and slots 3 to 8 are all zero.
														    List<byte> Byte_Datapair = new List<byte>();

														    /// insert count within datapair list
														    Byte_Datapair.AddRange(BitConverter.GetBytes(EntryCount));

														    // loop 8 times for multi channel order
															for (int i = 1; i <= 8; ++i)
															{
																// create new datapair byte array
																List<byte> bytes = new List<byte>();
																// Insert Channels
																if (i == 1)
																{
																    // The byte cast keeps only the low byte of each
																    // channel type value.
																    bytes.Add((byte)channelTypes[0]);
				                                                }
			                                                    else if (i == 2)
			                                                    {
                                                                    bytes.Add((byte)channelTypes[1]);
                                                                }
                                                                else
                                                                {
																    bytes.Add(0);
                                                                }
																	// push 3 bytes of padding
																	bytes.Add(0);
																	bytes.Add(0);
																	bytes.Add(0);

																	// insert volume second
																	if (i == 1)
																	{
																	    bytes.AddRange(BitConverter.GetBytes(cor_l));
                                                                    }
                                                                    else if (i == 2)
                                                                    {
                                                                        bytes.AddRange(BitConverter.GetBytes(cor_r));
                                                                    }
                                                                    else
                                                                    {
                                                                        // GetBytes(0) takes an int, which is still 4 bytes,
                                                                        // so every slot stays 8 bytes wide.
                                                                        bytes.AddRange(BitConverter.GetBytes(0));
                                                                    }

																	Byte_Datapair.AddRange(bytes);
                                                                }
															
														    /// reverse search the module ID and instance ID
														    Dictionary<TABLE_INDEX, uint> indices = new Dictionary<TABLE_INDEX, uint>();

														    // The new key copies every index of the old one
														    // except MODULE and PARAM, which switch to the
														    // multichannel IDs. The device and other index
														    // values stay the same.
														    foreach (TABLE_INDEX key in searchIndices.IndicesList.Keys)
														    {
															    if (key == TABLE_INDEX.MODULE) //modID index
																{
                                                                    indices.Add(TABLE_INDEX.MODULE, AUDIO_VOLUME_MULTICHAN_MID);
                                                                }
				                                                else if (key == TABLE_INDEX.PARAM) //PID index
				                                                {
                                                                    indices.Add(TABLE_INDEX.PARAM, AUDIO_VOLUME_MULTICHAN_PID);
                                                                }
				                                                else
				                                                {
                                                                    indices.Add(key, searchIndices.IndicesList[key]);
                                                                }
                                                            }
														    Indices tempInd = new Indices(indices);
														    // update this datapair on built ACDB
														    Acdb.SetCalData(AUDPROCVOLTBL_TABLE_ID, tempInd, Byte_Datapair.ToArray(), true);
                                                        }
                                                    }
                                                    ///find mono module id, datalength == 4 case
                                                    else if ( searchIndices.IndicesList[TABLE_INDEX.MODULE] == AUDIO_VOLUME_MONO_MID)
                                                    {
													    // A mono record must be exactly 4 bytes holding one
													    // gain, which is copied into every active channel
													    // slot.
													    if (Acdb.GetCalData(AUDPROCVOLTBL_TABLE_ID, searchIndices, out tableBytes) == QSM_RESULT.SUCCESS)
													    {
														    if (tableBytes.Length == 4)
														    {
                                                                uint cor = BitConverter.ToUInt32(tableBytes, 0);
															    Acdb.RemoveCalData(AUDPROCVOLTBL_TABLE_ID, searchIndices);
                                                                
														        //loop for channel numbers
														        uint Datapair_count = devProps.GetChannelConfig();
														        // The count equals the device channel config. For
														        // example, 3 gives a count of 3 and three slots with
														        // channel types 0 to 2 and the same gain, then five
														        // zero slots, again 68 bytes.
														        List<byte> Byte_Datapair = new List<byte>();
														        Byte_Datapair.AddRange(BitConverter.GetBytes(Datapair_count));

														        for (uint i = 0; i < Datapair_count; ++i)
														        {
															        List<byte> bytes = new List<byte>();
															        // Insert Channels
																            bytes.Add((byte)channelTypes[i]);
																	        // push 3 bytes of padding
																			bytes.Add(0);
																			bytes.Add(0);
																			bytes.Add(0);
																		    bytes.AddRange(BitConverter.GetBytes(cor));

															        Byte_Datapair.AddRange(bytes);
														        }
                                                                //Filling rest of the places in datapair with padding
														        for (int i = (int)Datapair_count; i < 8; i++)
														        {
															        // Zero slots pad the list up to eight. When the
															        // channel config is 8 or more, this loop does not
															        // run.
															        List<byte> bytes = new List<byte>();
															        // Insert Channels as 0 for padding
																            bytes.Add(0);
																	        // push 3 bytes of padding
																			bytes.Add(0);
																			bytes.Add(0);
																			bytes.Add(0);
																			// insert gain
																			bytes.AddRange(BitConverter.GetBytes((uint)0));
															        Byte_Datapair.AddRange(bytes);
														        }

														
														        //change module ID to multi channel module in search indicies
														        Dictionary<TABLE_INDEX, uint> indices = new Dictionary<TABLE_INDEX, uint>();
														        // Same key rewrite as the stereo branch: MODULE and
														        // PARAM switch to the multichannel IDs and all other
														        // indices are copied.
														        foreach (TABLE_INDEX key in searchIndices.IndicesList.Keys)
														        {
															        if (key == TABLE_INDEX.MODULE)
															        {

                                                                        indices.Add(TABLE_INDEX.MODULE, AUDIO_VOLUME_MULTICHAN_MID);
                                                                    }
                                                                    else if (key == TABLE_INDEX.PARAM)
                                                                    {
                                                                        indices.Add(TABLE_INDEX.PARAM, AUDIO_VOLUME_MULTICHAN_PID);
                                                                    }
                                                                    else
                                                                    {
                                                                        indices.Add(key, searchIndices.IndicesList[key]);
                                                                    }
                                                                }
														        Indices tempInd = new Indices(indices);
														        // update this datapair on built ACDB
														        Acdb.SetCalData(AUDPROCVOLTBL_TABLE_ID, tempInd, Byte_Datapair.ToArray(), true);                                           
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }


            // retValue holds the result of the last chained session call above. The per-entry
            // GetCalData, RemoveCalData and SetCalData results are never stored in it, so they do
            // not affect this branch.
            if (retValue.Code == QSM_RESULT.SUCCESS)
            {
				Summary = "Replaced AUDIO_VOLUME_STEREO with AUDIO_VOLUME_MULTICHAN";
                // Each summary line ends with a \par marker.
                ConSummary += "Input: Workspace file \\par ";
                ConSummary += Summary;
                ConSummary += "\\par ";
            }
            else
            {
                // Returning false here makes ConvertVers skip the version header update.
                ConSummary += "Failed to add Shoebox modules in Workspace file. \\par";
                return false;
            }

            return true;
        }
    }

}
