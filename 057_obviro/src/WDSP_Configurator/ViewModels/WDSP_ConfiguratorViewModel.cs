/*
 * Turns four ID-keyed dictionaries into a device, use case and subgraph-type tree, and later
 * flattens that tree back into the same four dictionaries. One dictionary holds a packed byte blob
 * per device. The constructor decodes these blobs into WDSPDeviceInfo objects and passes them,
 * along with the use-case and SGT name tables, to three list view models that each receive this
 * object. Those children call back through the modifier interfaces: a device selection goes to the
 * use-case list, a use-case selection goes to the SGT list, and use-case or SGT deletions go to
 * the device list. GetDevUsecaseSgtInfo writes the same blob layout that the decoder reads.
 */
namespace WDSP_Configurator.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    public class WDSP_ConfiguratorViewModel : IWdspDeviceModifier, IWdspUsecaseModifier, IWdspSgtModifier
    {
        #region variables

        /// <summary>
        /// These three child list view models are created in the constructor, and the four relay
        /// methods below null-check them before forwarding.
        /// </summary>
        UseCaseListViewModel m_useCaseListViewModel = null;
        SubGraphTypeListViewModel m_subGraphTypeListViewModel = null;
        WdspDeviceListViewModel m_wdspDeviceListViewModel = null;

        #endregion

        #region properties

        public UseCaseListViewModel UseCaseListViewModelInstance { get { return m_useCaseListViewModel; } }
        public SubGraphTypeListViewModel SubGraphTypeListViewModelInstance { get { return m_subGraphTypeListViewModel; } }
        public WdspDeviceListViewModel WdspDeviceListViewModelInstance { get { return m_wdspDeviceListViewModel; } }

        #endregion

        #region Constructor

        public WDSP_ConfiguratorViewModel(Dictionary<uint, string> wdspDev_ID_name,
                                          Dictionary<uint, byte[]> wdspDev_ID_ucSgtInfo,
                                          Dictionary<uint, string> wdspUsecase_ID_Name,
                                          Dictionary<uint, string> wdspSgt_ID_Name)
        {
            List<WDSPDeviceInfo> devInfoList = null;
            // The device list is built only when decoding reports success. The use-case and SGT
            // lists are built from the raw name tables regardless, so they hold every named entry,
            // not only those a device references.
            if (ConvertRawDataToDevUsecaseSgtDataStruct(wdspDev_ID_name,wdspDev_ID_ucSgtInfo, wdspUsecase_ID_Name, wdspSgt_ID_Name, out devInfoList))
            {
                m_wdspDeviceListViewModel = new WdspDeviceListViewModel(this, devInfoList);
            }

            m_useCaseListViewModel = new UseCaseListViewModel(this, wdspUsecase_ID_Name);
            m_subGraphTypeListViewModel = new SubGraphTypeListViewModel(this, wdspSgt_ID_Name);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Relays a device selection to the use-case list so that list can follow the chosen
        /// device.
        /// </summary>
        public void SelectedDeviceChanged(WDSPDeviceInfo devInfo)
        {
            if (m_useCaseListViewModel != null)
                m_useCaseListViewModel.SelectedDeviceChanged(devInfo);
        }

        public void SelectedUsecaseChanged(UseCase uc)
        {
            if (m_subGraphTypeListViewModel != null)
                m_subGraphTypeListViewModel.SelectedUsecaseChanged(uc);
        }

        /// <summary>
        /// Relays a deleted use-case ID to the device list, so devices can drop their references to
        /// it.
        /// </summary>
        public void UsecaseIsDeleted(uint ucID)
        {
            if (m_wdspDeviceListViewModel != null)
                m_wdspDeviceListViewModel.DeleteUsecase(ucID);
        }

        public void SgtIsDeleted(uint sgtID)
        {
            if (m_wdspDeviceListViewModel != null)
                m_wdspDeviceListViewModel.DeleteSGT(sgtID);
        }

        /// <summary>
        /// Decodes each device blob, read in machine byte order: an int32 use-case count, then for
        /// each use case a uint32 ID and an int32 SGT count, then for each SGT a uint32 ID, an
        /// int32 instance count n and n pairs of uint32. For example, one use case with one SGT of
        /// two instances takes 4+4+4+4+(4+16)=36 bytes.
        /// </summary>
        private bool ConvertRawDataToDevUsecaseSgtDataStruct(Dictionary<uint, string> wdspDev_ID_name,
                                                             Dictionary<uint, byte[]> wdspDev_ID_ucSgtInfo,
                                                             Dictionary<uint, string> wdspUsecase_ID_Name,
                                                             Dictionary<uint, string> wdspSgt_ID_Name,
                                                             out List<WDSPDeviceInfo> wdspDevInfoList)
        {
            wdspDevInfoList = new List<WDSPDeviceInfo>();
            
            WDSPDeviceInfo wdspDevInfo_temp;
            if (wdspDev_ID_name != null)
            {
                // Named devices enter the list first, in dictionary enumeration order, with no use
                // cases yet.
                foreach (uint devID in wdspDev_ID_name.Keys)
                {
                    wdspDevInfo_temp = new WDSPDeviceInfo(wdspDev_ID_name[devID], devID);
                    wdspDevInfoList.Add(wdspDevInfo_temp);
                }
            }

            if (wdspDev_ID_ucSgtInfo != null)
            {
                foreach (var kv in wdspDev_ID_ucSgtInfo)
                {
                    uint devID = kv.Key;

                    WDSPDeviceInfo wdspDevInfo = null;
                    // A linear search links each blob to an already created device with the same
                    // ID.
                    foreach (WDSPDeviceInfo devInfo in wdspDevInfoList)
                    {
                        if (devInfo.ID_uint == devID)
                        {
                            wdspDevInfo = devInfo;
                            break;
                        }
                    }

                    if (wdspDevInfo == null)
                    {
                        // A blob for a device with no name entry gets a placeholder, e.g. ID 26
                        // becomes "Device_0000001A".
                        wdspDevInfo = new WDSPDeviceInfo("Device_" + devID.ToString("X8"), devID);
                        wdspDevInfoList.Add(wdspDevInfo);
                    }

                    byte[] ucSgtInfoForDev = null;
                    if (wdspDev_ID_ucSgtInfo.TryGetValue(devID, out ucSgtInfoForDev))
                    {
                        //extract data for each Use Case (UC)
                        int stIndex = 0;
                        // stIndex is a cursor that advances by the width of each value read, so
                        // the field order must match GetDevUsecaseSgtInfo exactly.
                        int num_uc = BitConverter.ToInt32(ucSgtInfoForDev, stIndex);
                        stIndex += 4; //since we have read 4 bytes converting from byte[] to int data type

                        for (int i0 = 0; i0 < num_uc; i0++)
                        {
                            uint ucID = BitConverter.ToUInt32(ucSgtInfoForDev, stIndex);
                            stIndex += 4; //read UC ID

                            string ucName;
                            // An unnamed use case gets "Usecase_" plus eight hex digits of its ID.
                            if (!wdspUsecase_ID_Name.TryGetValue(ucID, out ucName))
                                ucName = "Usecase_" + ucID.ToString("X8");

                            UseCase useCase = new UseCase(ucName, ucID);

                            int num_sgt = BitConverter.ToInt32(ucSgtInfoForDev, stIndex);
                            stIndex += 4; //read number of SGTs

                            for (int i1 = 0; i1 < num_sgt; i1++)
                            {
                                uint sgtId = BitConverter.ToUInt32(ucSgtInfoForDev, stIndex);
                                stIndex += 4; //read SGT ID

                                // The count is read without advancing the cursor because the
                                // copied slice starts at the count itself. With count 3, the slice
                                // is 4+8*3=28 bytes, which is the count-prefixed form
                                // ParseModInstanceStruct expects.
                                int num_modInsSt = BitConverter.ToInt32(ucSgtInfoForDev, stIndex);
                                int remBytesToRead = 4 + 8 * num_modInsSt;
                                byte[] modInsSatBytes = new byte[remBytesToRead];
                                // If the blob is shorter than the counts claim, BlockCopy throws,
                                // and the exception leaves the constructor.
                                System.Buffer.BlockCopy(ucSgtInfoForDev, stIndex, modInsSatBytes, 0, remBytesToRead);
                                stIndex += remBytesToRead; //read num_ModInsStructs and num_ModInsSts*8

                                string sgtName;
                                if (!wdspSgt_ID_Name.TryGetValue(sgtId, out sgtName))
                                    sgtName = "SGT_" + sgtId.ToString("X8");

                                SubGraphType sgt = new SubGraphType(sgtName, sgtId);
                                sgt.ParseModInstanceStruct(modInsSatBytes);

                                useCase.AddSgt(sgt);
                            }

                            // Use cases are appended in blob order, and repeated IDs are not
                            // merged.
                            wdspDevInfo.AddUsecase(useCase);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Rebuilds all four dictionaries from the current lists, writing each device's blob in the
        /// layout the constructor decodes. A load-then-save round trip therefore keeps the
        /// structure. Placeholder device names created during loading are written back as ordinary
        /// names.
        /// </summary>
        public bool GetDevUsecaseSgtInfo(out Dictionary<uint, string> wdspDev_ID_name, out Dictionary<uint, byte[]> wdspDev_ID_ucSgtInfo, out Dictionary<uint, string> wdspUsecase_ID_Name, out Dictionary<uint, string> wdspSgt_ID_Name)
        {
            wdspDev_ID_name = new Dictionary<uint, string>();
            wdspDev_ID_ucSgtInfo = new Dictionary<uint, byte[]>();
            wdspUsecase_ID_Name = new Dictionary<uint, string>();
            wdspSgt_ID_Name = new Dictionary<uint, string>();
 
            foreach(WDSPDeviceInfo wdspDevInfo in m_wdspDeviceListViewModel.WdspDeviceList)
            {
                int num_ucs = wdspDevInfo.UsecaseList.Count;
                List<byte> uscSgt_startByteList = new List<byte>();
                uscSgt_startByteList.AddRange(BitConverter.GetBytes(num_ucs));

                foreach (UseCase usecase in wdspDevInfo.UsecaseList)
                {
                    uscSgt_startByteList.AddRange(BitConverter.GetBytes(usecase.ID_uint));

                    int num_sgt = usecase.SgtList.Count;
                    // Each use case's SGT bytes are built separately and then appended after its
                    // ID. This keeps the order ID, SGT count, SGT entries that decoding expects.
                    List<byte> sgt_byteList = new List<byte>();
                    sgt_byteList.AddRange(BitConverter.GetBytes(num_sgt));

                    foreach (SubGraphType sgt in usecase.SgtList)
                    {
                        sgt_byteList.AddRange(BitConverter.GetBytes(sgt.ID_uint));

                        byte[] modeInsStructBytes = sgt.GetModInstanceStructBytes();
                        // This is the count-prefixed instance slice that the decoder copies back
                        // out in one block.
                        sgt_byteList.AddRange(modeInsStructBytes);
                    }

                    uscSgt_startByteList.AddRange(sgt_byteList);
                }

                // Dictionary.Add throws ArgumentException if two devices in the list share an ID.
                // The same holds for the two name loops below.
                wdspDev_ID_ucSgtInfo.Add(wdspDevInfo.ID_uint, uscSgt_startByteList.ToArray());
                wdspDev_ID_name.Add(wdspDevInfo.ID_uint, wdspDevInfo.NAME);
            }
            
            // Use-case and SGT names come from the list items, not from the UseCase or
            // SubGraphType objects in the device tree.
            foreach(UsecaseListViewItemInfo uc in m_useCaseListViewModel.UsecaseItemList)
            {
                wdspUsecase_ID_Name.Add(uc.ID_uint, uc.NAME);
            }

            foreach(SGTListViewItemInfo sgt in m_subGraphTypeListViewModel.SGTItemList)
            {
                wdspSgt_ID_Name.Add(sgt.ID_uint, sgt.NAME);
            }
            return true;
        }
        #endregion
    }
}
