/*
 * Applies an edit to a device's topology properties and rebuilds that device's calibration data to
 * match. EditDeviceTopology takes each edited property id and sends it to one of three helpers:
 * voice topology, LSM/AFE topology, or app-type-based audio/LSM topology. Each helper gets the
 * table definitions and the tables tied to the property id. It then removes the calibration
 * entries of the affected primary and secondary indices, generates the secondary indices the new
 * topology needs, and writes default data for each one through an ACDB file manager. Every step
 * returns a QSMResult, and the first code other than SUCCESS stops the whole edit. Steps that
 * already finished stay applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;
using System.Xml.Linq;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using ResourcesLibrary;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
	/// <summary>
	/// This class handles all the action signals that are send by the IT session.
	/// It is the driver for the program.
	/// The Session manager maitains and manages the ACDB file in the session.
	/// All actions performed in the app are directed through the session manager
	/// </summary>
	partial class QACTSessionManager : IACDBDataValidator, IModuleDiscoveryDataProcessor, IQACTSessionManager, IACDBDataProcessor, IAMDBDataProcessor, IBatchcopyDataProcessor, ICodecDataProcessor, IConversionWizardDataProcessor, IDefinitionsProvider, IDeviceDesignerDataProcessor, IDisposable, IWHSDeviceDesignerDataProcessor, IDiffMergeDataProcessor, IMetaInfoDataProcessor, IOpenDSPDataProcessor, ISystemDefaultDataProcessor, IWHSDataProcessor
	{
		#region IACDBDataProcessor implementation

		/// <summary>
		/// Handles the ids in EditedPropertiesList one after another; ids that match no case are
		/// skipped. For voice and LSM/AFE ids, the calibration tables are rebuilt first, and only
		/// then is the new value written into the device info from GetDeviceInfo. The helpers
		/// therefore run before that write. If the list is empty, the freshly constructed QSMResult
		/// is returned unchanged.
		/// </summary>
		public QSMResult EditDeviceTopology(uint devID, DeviceProperties newDeviceInfo)
		{
			QSMResult result = new QSMResult();
			DeviceProperties currDeviceInfo = null;

			// Creates the system default data on first use, so it exists before any property is
			// processed.
			if(m_systemDefaultDataManager == null)
			{
				InitSystemDefaultData();
			}

			foreach (uint propertyID in newDeviceInfo.EditedPropertiesList)
			{
				switch (propertyID)
				{
					case ACDBV3DevicePropertyPIDS.VOCPROC_CMN_TOPID:
						result = ChangeVoiceTopology(devID, propertyID, newDeviceInfo);
						if (result.Code != QSM_RESULT.SUCCESS)
							return result;

						result = GetDeviceInfo(devID, out currDeviceInfo);
						if (result.Code != QSM_RESULT.SUCCESS)
							return result;

						currDeviceInfo.SetPropertyData(propertyID, newDeviceInfo.GetVoiceTopology());
						break;

					case ACDBV3DevicePropertyPIDS.AFE_CMN_TOPID:
					case ACDBV3DevicePropertyPIDS.LSM_TOPID:
					case ACDBV3DevicePropertyPIDS.AFE_CMN_TOPID_V2:
						// The three property ids share the same table rebuild. Only the getter
						// used to copy the new value into the device info differs, chosen by the
						// if chain below.
						result = ChangeLSMAfeTopology(devID, propertyID, newDeviceInfo);
						if (result.Code != QSM_RESULT.SUCCESS)
							return result;

						result = GetDeviceInfo(devID, out currDeviceInfo);
						if (result.Code != QSM_RESULT.SUCCESS)
							return result;

						if (propertyID == ACDBV3DevicePropertyPIDS.LSM_TOPID)
						{
							currDeviceInfo.SetPropertyData(propertyID, newDeviceInfo.GetLSMTopology());
						}
						else if (propertyID == ACDBV3DevicePropertyPIDS.AFE_CMN_TOPID)
						{
							currDeviceInfo.SetPropertyData(propertyID, newDeviceInfo.GetAfeTopology());
						}
						else if (propertyID == ACDBV3DevicePropertyPIDS.AFE_CMN_TOPID_V2)
						{
							currDeviceInfo.SetPropertyData(propertyID, newDeviceInfo.GetAfeTopologyV2());
						}

						break;

					// For these ids the topology is a list keyed by app type. Only entries whose
					// topology id changed are rebuilt, so calibration data of unchanged app types
					// stays as it was.
					case ACDBV3DevicePropertyPIDS.AUDPROC_CMN_TOPID:
					case ACDBV3DevicePropertyPIDS.LSM_TOPID_V2:
						{
							AudioTopologyList oldTopoList = null;
							result = this.GetDeviceInfo(devID, out currDeviceInfo);
							if (result.Code != QSM_RESULT.SUCCESS)
								return result;

							oldTopoList = null;

							AudioTopologyList newTopoList = null;
							// LSM_TOPID_V2 reads the V2 LSM list from both the current and the new
							// device info. AUDPROC_CMN_TOPID reads the audio topology list.
							if (propertyID == ACDBV3DevicePropertyPIDS.LSM_TOPID_V2)
							{
								oldTopoList = currDeviceInfo.GetLSMTopology_V2();
								newTopoList = newDeviceInfo.GetLSMTopology_V2();
							}
							else
							{
								oldTopoList = currDeviceInfo.GetAudioTopology();
								newTopoList = newDeviceInfo.GetAudioTopology();
							}

							if (oldTopoList != null)
							{
								// Example: the old list holds app types 1 and 2 with topologies 10
								// and 20, and the new list holds 1→10 and 2→25. Only app type 2 is
								// rebuilt, and its old entry is replaced with the new one in
								// place.
								for (int i = 0; i < oldTopoList.AudioTopologies.Count; i++)
								{
									// First looks up the new entry that has the same app type. Old
									// entries are the driver, so app types found only in the new
									// list are not visited here.
									var newTopo = newTopoList.First((X) => (X.AppTypeId == oldTopoList.AudioTopologies[i].AppTypeId));
									if (newTopo != null && newTopo.TopologyId != oldTopoList.AudioTopologies[i].TopologyId)
									{
										result = this.ChangeAppTypeBasedTopology(devID, propertyID, newTopo, newDeviceInfo);
										if (result.Code != QSM_RESULT.SUCCESS)
											return result;
										oldTopoList.AudioTopologies[i] = newTopo;
									}
								}
							}
							else if (propertyID == ACDBV3DevicePropertyPIDS.LSM_TOPID_V2 && newTopoList != null)
							{
								foreach (var item in newTopoList)
								{
									result = this.ChangeAppTypeBasedTopology(devID, propertyID, item, newDeviceInfo);
									if (result.Code != QSM_RESULT.SUCCESS)
										return result;
								}
								currDeviceInfo.SetPropertyData(propertyID, newDeviceInfo.GetPropertyData(propertyID));
							}

							break;
						}
				}
			}

			return result;
		}

		/// <summary>
		/// Rebuilds LSM or AFE calibration for a device. For each table tied to the property, every
		/// entry under the device's primary index is removed. Default data is then written for each
		/// secondary index the definitions manager generates.
		/// </summary>
		private QSMResult ChangeLSMAfeTopology(uint devID, uint propertyID, DeviceProperties newDeviceInfo)
		{
			QSMResult result = new QSMResult();

			List<TableDefinition> tableDefinitions = null;
			result = this.GetTableDefinitions(out tableDefinitions);
			if (result.Code != QSM_RESULT.SUCCESS)
				return result;

			List<uint> tablesToBeUpdated = null;
			// GetListOfTablesToBeUpdated maps the property id to the ids of the tables whose data
			// depends on that topology.
			result.Code = GetListOfTablesToBeUpdated(propertyID, out tablesToBeUpdated);
			if (result.Code != QSM_RESULT.SUCCESS)
				return result;

			bool isModuleIndexParsed = false;
			int moduleIndex = 0;

			foreach (uint tblId in tablesToBeUpdated)
			{
				// Looks up the definition of each table id to update by matching TableID.
				var table = tableDefinitions.First((X) => (X.TableID == tblId));
				if (table != null)
				{
					result.Code = table.GetIndexSequence(TABLE_INDEX.MODULE, out isModuleIndexParsed, out moduleIndex);
					if (result.Code != QSM_RESULT.SUCCESS)
						return result;

					IACDBFileManager acdbFileMngr = null;
					// The file manager is picked from the new device info and fetched again for
					// each table.
					result.Code = this.GetACDBFileManger(newDeviceInfo, out acdbFileMngr);
					if (result.Code != QSM_RESULT.SUCCESS)
						return result;

					List<PrimaryIndices> listOfPrimeIndices = null;
					acdbFileMngr.GetPrimeIndicesList(tblId, out listOfPrimeIndices);

					// The primary index holds only the device id. RemoveCalData is called without
					// a secondary index, so all data stored under this device in the table is
					// dropped.
					PrimaryIndices currentPrimeIdx = new PrimaryIndices(devID);
					if (listOfPrimeIndices.Contains(currentPrimeIdx))
					{
						result.Code = acdbFileMngr.RemoveCalData(tblId, currentPrimeIdx);
						if (result.Code != QSM_RESULT.SUCCESS)
							return result;
					}

					GlobalPropertyInfo globalPropInfo = null;
					result = this.GetAllGlbalProperties(out globalPropInfo);
					if (result.Code != QSM_RESULT.SUCCESS)
						return result;

					DeviceProperties currDeviceInfo = null;

					List<SecondaryIndices> additionSecIndicesList = new List<SecondaryIndices>();
					// No current device info is passed, and DIRECTION.BOTH is used. Secondary
					// indices are generated from the new device info and the global properties
					// alone.
					result.Code = m_definitionsManager.GenerateSecondaryIndicesToAdd(acdbFileMngr, newDeviceInfo, currDeviceInfo, globalPropInfo, table,
						ref additionSecIndicesList, null, null, null, DIRECTION.BOTH);

					if (result.Code != QSM_RESULT.SUCCESS)
						return result;

					foreach (SecondaryIndices additionSecIdx in additionSecIndicesList)
					{
						Indices emptyACDBIndices = null;
						// Joins the device's primary index and one generated secondary index into
						// the full index that the default data is written under.
						result.Code = table.MergePrimaryAndSecondaryToIndices(currentPrimeIdx, additionSecIdx, out emptyACDBIndices);
						if (result.Code != QSM_RESULT.SUCCESS)
							return result;

						result = this.GetDefaultDataAndSetDataV2(acdbFileMngr, newDeviceInfo, null, null, table.TableID, emptyACDBIndices);
						if (result.Code != QSM_RESULT.SUCCESS)
							return result;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Rebuilds the calibration data of one app type after its topology changed. For each table
		/// tied to the property, it removes the device's entries whose app-type column equals
		/// newTopo.AppTypeId. It then writes default data only for generated secondary indices with
		/// that same app type.
		/// </summary>
		private QSMResult ChangeAppTypeBasedTopology(uint devID, uint propertyID, AudioTopology newTopo, DeviceProperties newDeviceInfo)
		{
			QSMResult result = new QSMResult();

			// Sets which index column holds the app type. AUDPROC_CMN_TOPID uses APPTYPE,
			// LSM_TOPID_V2 uses LSM_APPTYPE, and any other id keeps the APPTYPE default.
			TABLE_INDEX tableIndex = TABLE_INDEX.APPTYPE;

			switch (propertyID)
			{
				case ACDBV3DevicePropertyPIDS.AUDPROC_CMN_TOPID:
					tableIndex = TABLE_INDEX.APPTYPE;
					break;

				case ACDBV3DevicePropertyPIDS.LSM_TOPID_V2:
					tableIndex = TABLE_INDEX.LSM_APPTYPE;
					break;
			}

			List<TableDefinition> tableDefinitions = null;
			result = this.GetTableDefinitions(out tableDefinitions);
			if (result.Code != QSM_RESULT.SUCCESS)
				return result;

			List<uint> tablesToBeUpdated = null;
			result.Code = GetListOfTablesToBeUpdated(propertyID, out tablesToBeUpdated);
			if (result.Code != QSM_RESULT.SUCCESS)
				return result;

			bool isAppTypeIndexParsed = false;
			int appTypeIndexSequence = 0;
			bool isModuleIndexParsed = false;
			int moduleIndexSequence = 0;

			foreach (uint tblId in tablesToBeUpdated)
			{
				var table = tableDefinitions.First((X) => (X.TableID == tblId));
				if (table != null)
				{
					// appTypeIndexSequence is the position of the app-type value inside a
					// secondary index's IdxValueList for this table.
					result.Code = table.GetIndexSequence(tableIndex, out isAppTypeIndexParsed, out appTypeIndexSequence);
					if (result.Code != QSM_RESULT.SUCCESS)
						return result;

					result.Code = table.GetIndexSequence(TABLE_INDEX.MODULE, out isModuleIndexParsed, out moduleIndexSequence);
					if (result.Code != QSM_RESULT.SUCCESS)
						return result;

					IACDBFileManager acdbFileMngr = null;
					result.Code = this.GetACDBFileManger(newDeviceInfo, out acdbFileMngr);
					if (result.Code != QSM_RESULT.SUCCESS)
						return result;

					List<PrimaryIndices> listOfPrimeIndices = null;
					acdbFileMngr.GetPrimeIndicesList(tblId, out listOfPrimeIndices);

					PrimaryIndices currentPrimeIdx = new PrimaryIndices(devID);
					List<SecondaryIndices> listOfSecIndices = null;

					// Existing data is looked at only when the table already holds this device's
					// primary index and devID is among that index's values.
					if (listOfPrimeIndices.Contains(currentPrimeIdx) && Array.Exists(currentPrimeIdx.IdxValueList, X => X == devID))
					{
						acdbFileMngr.GetSecondaryIndicesList(tblId, currentPrimeIdx, out listOfSecIndices);
						if (listOfSecIndices != null)
						{
							foreach (var secIdx in listOfSecIndices)
							{
								// Example: if appTypeIndexSequence is 0 and newTopo.AppTypeId is
								// 4, a secondary index with values {4, 17} is removed and one with
								// {3, 17} is kept.
								if (secIdx.IdxValueList[appTypeIndexSequence] == newTopo.AppTypeId)
								{
									result.Code = acdbFileMngr.RemoveCalData(tblId, currentPrimeIdx, secIdx);
									if (result.Code != QSM_RESULT.SUCCESS)
										return result;
								}
							}
						}
					}

					GlobalPropertyInfo globalPropInfo = null;
					result = this.GetAllGlbalProperties(out globalPropInfo);
					if (result.Code != QSM_RESULT.SUCCESS)
						return result;

					DeviceProperties currDeviceInfo = null;

					List<SecondaryIndices> additionSecIndicesList = new List<SecondaryIndices>();
					result.Code = m_definitionsManager.GenerateSecondaryIndicesToAdd(acdbFileMngr, newDeviceInfo, currDeviceInfo, globalPropInfo, table,
						ref additionSecIndicesList, null, null, null, DIRECTION.BOTH);

					if (result.Code != QSM_RESULT.SUCCESS)
						return result;

					foreach (SecondaryIndices additionSecIdx in additionSecIndicesList)
					{
						// Uses the same app-type filter as the removal above, so defaults are
						// written only for the app type that was removed. Data of other app types
						// is left as it is.
						if (additionSecIdx.IdxValueList[appTypeIndexSequence] == newTopo.AppTypeId)
						{
							Indices emptyACDBIndices = null;
							result.Code = table.MergePrimaryAndSecondaryToIndices(currentPrimeIdx, additionSecIdx, out emptyACDBIndices);
							if (result.Code != QSM_RESULT.SUCCESS)
								return result;

							// Unlike the other rebuild paths, this call passes the global property
							// info to the default-data step.
							result = this.GetDefaultDataAndSetDataV2(acdbFileMngr, newDeviceInfo, null, globalPropInfo, table.TableID, emptyACDBIndices);
							if (result.Code != QSM_RESULT.SUCCESS)
								return result;
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Rebuilds voice calibration for the pairs of a TX device and an RX device that include
		/// the edited device. First it fetches the ids of modules to remove for the property. A TX
		/// device is then handled against each RX device it lists as paired. Any other direction is
		/// handled against every TX device found to be paired with it. For each pair and table,
		/// entries whose module column holds a listed module are removed, defaults are written for
		/// the generated secondary indices, and the vocoder module map may be refreshed.
		/// </summary>
		private QSMResult ChangeVoiceTopology(uint devID, uint propertyID, DeviceProperties newDeviceInfo)
		{
			QSMResult result = new QSMResult();
			List<uint> moduleIDsToRemove = null;
			// Module ids are read for devID before EditDeviceTopology updates the device's stored
			// topology, so they belong to the topology being replaced.
			result.Code = this.GetModuleListForPID(devID, propertyID, out moduleIDsToRemove);
			if (result.Code != QSM_RESULT.SUCCESS)
				return result;

			List<TableDefinition> tableDefinitions = null;
			result = this.GetTableDefinitions(out tableDefinitions);
			if (result.Code != QSM_RESULT.SUCCESS)
				return result;

			List<uint> tablesToBeUpdated = null;
			result.Code = GetListOfTablesToBeUpdated(propertyID, out tablesToBeUpdated);
			if (result.Code != QSM_RESULT.SUCCESS)
				return result;

			DIRECTION newDeviceDirection = newDeviceInfo.GetDirection();

			bool isModuleIndexParsed = false;
			int moduleIndexSequence = 0;

			// Only TX goes to this branch. Every other direction goes to the else branch, which
			// treats the edited device as the RX side.
			if (newDeviceDirection == DIRECTION.TX)
			{
				IACDBFileManager acdbFileMngr = null;
				// A TX device uses one file manager, taken from the new device info, for all of
				// its pairs.
				result.Code = this.GetACDBFileManger(newDeviceInfo, out acdbFileMngr);
				if (result.Code != QSM_RESULT.SUCCESS)
					return result;

				List<uint> pairedRxDeviceIds = newDeviceInfo.GetPairedRxDeviceIds();
				// A TX device with no paired RX list returns the result from the earlier steps,
				// and no data is changed.
				if (pairedRxDeviceIds == null)
					return result;

				foreach (uint pairedRxDevId in pairedRxDeviceIds)
				{
					// Voice tables use the TX id first and the RX id second in the primary index.
					// Example: TX 5 paired with RX 3 gives primary index (5, 3).
					PrimaryIndices primeIdx = new PrimaryIndices(devID, pairedRxDevId);
					List<SecondaryIndices> existingSecIdxList = null;
					DeviceProperties existingdeviceInfo = null;

					foreach (uint tblId in tablesToBeUpdated)
					{
						var table = tableDefinitions.First((X) => (X.TableID == tblId));

						List<PrimaryIndices> listOfPrimeIndices = null;
						acdbFileMngr.GetPrimeIndicesList(tblId, out listOfPrimeIndices);

						result.Code = table.GetIndexSequence(TABLE_INDEX.MODULE, out isModuleIndexParsed, out moduleIndexSequence);
						if (result.Code != QSM_RESULT.SUCCESS)
							return result;

						// if no corresponding prime index is there no need to update. ideally this condition should never be true
						if (listOfPrimeIndices.Contains(primeIdx))
						{
							// get the ACDB indices for the primary index and voice topology
							acdbFileMngr.GetSecondaryIndicesList(tblId, primeIdx, out existingSecIdxList);
							if (existingSecIdxList != null)
							{
								foreach (SecondaryIndices existingSecIdx in existingSecIdxList)
								{
									// Example: if moduleIndexSequence is 1 and a secondary index
									// holds {8, 42}, the entry is removed when 42 is in
									// moduleIDsToRemove.
									uint existingModuleID = existingSecIdx.IdxValueList[moduleIndexSequence];
									if (moduleIDsToRemove.Contains(existingModuleID))
									{
										result.Code = acdbFileMngr.RemoveCalData(tblId, primeIdx, existingSecIdx);
										if (result.Code != QSM_RESULT.SUCCESS)
											return result;
									}
								}
							}
						}

						GlobalPropertyInfo globalPropInfo = null;
						result = this.GetAllGlbalProperties(out globalPropInfo);
						if (result.Code != QSM_RESULT.SUCCESS)
							return result;

						// get the rx device paired with the tx device
						result = GetDeviceInfo(pairedRxDevId, out existingdeviceInfo);
						// The paired RX device info is kept for later use: it is the second device
						// to GenerateSecondaryIndicesToAdd and to the default-data step. It is
						// also used when the vocoder mapping is built after the table loop.
						if (result.Code != QSM_RESULT.SUCCESS)
							return result;

						// get the new SecondaryIndices list that are to be added
						existingSecIdxList = new List<SecondaryIndices>();
						// TX is first (the new device info) and RX is second, with DIRECTION.TX.
						// The RX branch keeps the same TX-then-RX order.
						result.Code = m_definitionsManager.GenerateSecondaryIndicesToAdd(acdbFileMngr, newDeviceInfo, existingdeviceInfo, globalPropInfo, table,
							ref existingSecIdxList, null, null, null, DIRECTION.TX);

						// INFO_NO_DATA_NEED_TO_BE_ADDED is accepted in the same way as SUCCESS.
						// Any other code skips the adding for this table without returning.
						if (result.Code == QSM_RESULT.INFO_NO_DATA_NEED_TO_BE_ADDED || result.Code == QSM_RESULT.SUCCESS)
						{
							foreach (SecondaryIndices addSecIndex in existingSecIdxList)
							{
								Indices emptyACDBIndices = null;
								result.Code = table.MergePrimaryAndSecondaryToIndices(primeIdx, addSecIndex, out emptyACDBIndices);
								if (result.Code != QSM_RESULT.SUCCESS)
									return result;

								result = this.GetDefaultDataAndSetDataV2(acdbFileMngr, newDeviceInfo, existingdeviceInfo, null, table.TableID, emptyACDBIndices);
								if (result.Code != QSM_RESULT.SUCCESS)
									return result;
							}
						}
					}

					// Added for mono - mono boss 1.5 config file changes does not support mono devices yet
					// eg. DNX config file does not have voice table Therefore handling vocoder mapping for mono here.
					if (tablesToBeUpdated.Contains((uint)TABLE_ID.TID_VOICE_RX_ADDR_HEADER) ||
						   tablesToBeUpdated.Contains((uint)TABLE_ID.TID_VOICE_TX_ADDR_HEADER) ||
						   tablesToBeUpdated.Contains((uint)TABLE_ID.TID_VOICE_RX_INSTANCE_HEADER) ||
						   tablesToBeUpdated.Contains((uint)TABLE_ID.TID_VOICE_TX_INSTANCE_HEADER)
						)
					{
						// Runs once per pair, after all tables, and only when a voice address or
						// instance header table was among the tables updated. The mapping built
						// from the TX and RX device info is stored under the pair's primary index.
						Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> VocoderMapping = new Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION>();
						result.Code = getVocoderMapping(newDeviceInfo, existingdeviceInfo, out VocoderMapping);
						if (result.Code != QSM_RESULT.SUCCESS)
							return result;
						acdbFileMngr.SetVocoderModuleMap(primeIdx, VocoderMapping);
					}
				}
			}
			else
			{
				List<uint> pairedTxDeviceIds = null;
				List<DeviceProperties> allDevProps = null;
				// All device infos are loaded so that every TX device paired with the edited RX
				// device can be found.
				result = this.GetAllDeviceInfo(out allDevProps);
				if (result.Code != QSM_RESULT.SUCCESS)
					return result;

				result.Code = GetAllPairedTXDevices(allDevProps, newDeviceInfo.DeviceId, out pairedTxDeviceIds);
				if (result.Code != QSM_RESULT.SUCCESS)
					return result;

				IACDBFileManager acdbFileMngr = null;
				foreach (uint txDevID in pairedTxDeviceIds)
				{
					DeviceProperties devProps = null;
					result = this.GetDeviceInfo(txDevID, out devProps);
					if (result.Code != QSM_RESULT.SUCCESS)
						return result;

					// Here the file manager comes from each paired TX device, not from the edited
					// device.
					result.Code = this.GetACDBFileManger(devProps, out acdbFileMngr);
					if (result.Code != QSM_RESULT.SUCCESS)
						return result;

					// The TX id stays first, so RX 3 paired with TX 5 again gives primary index
					// (5, 3), the same key the TX branch uses.
					PrimaryIndices primeIdx = new PrimaryIndices(txDevID, devID);
					List<SecondaryIndices> existingSecIdxList = null;

					foreach (uint tblId in tablesToBeUpdated)
					{
						var table = tableDefinitions.First((X) => (X.TableID == tblId));

						List<PrimaryIndices> listOfPrimeIndices = null;
						acdbFileMngr.GetPrimeIndicesList(tblId, out listOfPrimeIndices);
						result.Code = table.GetIndexSequence(TABLE_INDEX.MODULE, out isModuleIndexParsed, out moduleIndexSequence);
						if (result.Code != QSM_RESULT.SUCCESS)
							return result;

						// if no corresponding prime index is there no need to remove any data. ideally this condition should never be true
						if (listOfPrimeIndices.Contains(primeIdx))
						{
							// get the ACDB indices for the primary index and voice topology
							acdbFileMngr.GetSecondaryIndicesList(tblId, primeIdx, out existingSecIdxList);
							if (existingSecIdxList != null)
							{
								foreach (SecondaryIndices existingSecIdx in existingSecIdxList)
								{
									uint existingModuleID = existingSecIdx.IdxValueList[moduleIndexSequence];
									if (moduleIDsToRemove.Contains(existingModuleID))
									{
										result.Code = acdbFileMngr.RemoveCalData(tblId, primeIdx, existingSecIdx);
										if (result.Code != QSM_RESULT.SUCCESS)
											return result;
									}
								}
							}
						}

						GlobalPropertyInfo globalPropInfo = null;
						result = this.GetAllGlbalProperties(out globalPropInfo);
						if (result.Code != QSM_RESULT.SUCCESS)
							return result;

						existingSecIdxList = new List<SecondaryIndices>();
						// The arguments are the TX device's properties and then the edited RX
						// device's, with DIRECTION.RX, to generate the secondary indices for this
						// pair.
						result.Code = m_definitionsManager.GenerateSecondaryIndicesToAdd(acdbFileMngr, devProps, newDeviceInfo, globalPropInfo, table,
							ref existingSecIdxList, null, null, null, DIRECTION.RX);

						if (result.Code == QSM_RESULT.INFO_NO_DATA_NEED_TO_BE_ADDED || result.Code == QSM_RESULT.SUCCESS)
						{
							foreach (SecondaryIndices addSecIndex in existingSecIdxList)
							{
								Indices emptyACDBIndices = null;
								result.Code = table.MergePrimaryAndSecondaryToIndices(primeIdx, addSecIndex, out emptyACDBIndices);
								if (result.Code != QSM_RESULT.SUCCESS)
									return result;

								result = this.GetDefaultDataAndSetDataV2(acdbFileMngr, devProps, newDeviceInfo, null, table.TableID, emptyACDBIndices);
								if (result.Code != QSM_RESULT.SUCCESS)
									return result;
							}
						}
					}

					// Added for mono - mono boss 1.5 config file changes does not support mono devices yet
					// eg. DNX config file does not have voice table Therefore handling vocoder mapping for mono here.
					if (tablesToBeUpdated.Contains((uint)TABLE_ID.TID_VOICE_RX_ADDR_HEADER) ||
						   tablesToBeUpdated.Contains((uint)TABLE_ID.TID_VOICE_TX_ADDR_HEADER) ||
						   tablesToBeUpdated.Contains((uint)TABLE_ID.TID_VOICE_RX_INSTANCE_HEADER) ||
						   tablesToBeUpdated.Contains((uint)TABLE_ID.TID_VOICE_TX_INSTANCE_HEADER)
						)
					{
						Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> VocoderMapping = new Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION>();
						// Builds the vocoder mapping from the TX properties and the edited RX
						// device info, in the same order as the TX branch, and stores it under the
						// pair's primary index.
						result.Code = getVocoderMapping(devProps, newDeviceInfo, out VocoderMapping);
						if (result.Code != QSM_RESULT.SUCCESS)
							return result;
						acdbFileMngr.SetVocoderModuleMap(primeIdx, VocoderMapping);
					}
				}
			}

			return result;
		}
#endregion
	}
}
