using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.Diagnostics;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.CodecDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.SystemDefaultDataManagerNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
 {
     /// <summary>
     /// An interface which will be a wrapper around the  innerprotocol codec module.
     /// </summary>
     public interface ICodecDataProcessor
     {

         #region Access CodecProfile table data - APIs required for codec table populate and codec pairing modules


         #region CodecProfileV2 implementation
         /// <summary>
         /// API  to get the Codec Profile of selected codec from codeclist.acdb file.
         /// </summary>
         /// <param name="codecProfileEnumerator"></param>
         /// <returns></returns>
         QSM_RESULT GetAllCodecInfo(out IEnumerator<CodecProfile> codecProfileEnumerator);

         /// <summary>
         /// API  to Save a Codec Data in qcvsacodec.acdb file for the given codec name.
         /// </summary>
         /// <param name="codecProfile"></param> 
         /// <returns></returns>
         QSM_RESULT AddCodecData(CodecProfile codecProfile);

         /// <summary>
         /// API  to Set the Codec Data in qcvsacodec.acdb file for the given codec name.     
         /// </summary>
         /// <param name="codecProfile"></param>
         /// <returns></returns>
         QSM_RESULT SetCodecData(CodecProfile codecProfile);
         /// <summary>
         /// API to Delete the Codec Data in qcvsacodec.acdb file for the given codec name.
         /// </summary>
         /// <param name="codecProfile"></param>
         /// <returns></returns>
         QSM_RESULT DeleteCodecData(CodecProfile codecProfile);
         #endregion
         #endregion

         #region Access GlobalProperty table data
         /// <summary>
         /// This API is used to Get the table id of the codec profile table.
         /// </summary>
         /// <returns></returns>
         uint GetCodecProfileTableId();

         /// <summary>
         /// This API is used to Get the Global Property data 
         /// that is associated with the first codec
         /// Here first codec denotes the first codec name in the list of codecs in the paired codecs folders.
         /// </summary>
         /// <param name="propertyId"></param>
         /// <param name="globalPropertyData"></param>
         /// <returns></returns>
         QSM_RESULT GetGlobalPropertyData(uint propertyId, out Byte[] globalPropertyData);

         /// <summary>
         /// This API is used to Set the Global Property data 
         /// that is associated with the first codec
         /// Here first codec denotes the first codec name in the list of codecs in the paired codecs folders.
         /// </summary>
         /// <param name="propertyId"></param>
         /// <param name="globalPropertyData"></param>
         /// <returns></returns>
         QSM_RESULT SetGlobalPropertyData(uint propertyId, byte[] globalPropertyData);
         #endregion

         #region Access CDSP table data
         /// <summary>
         /// This API is used to return all instances of the CDSP data for codec parameter copp table,
         /// idx table or data table that is associated with the first codec.
         /// Here first codec denotes the first codec name in the list of codecs in the paired codecs folders.
         /// </summary>
         /// <param name="tableId"></param>
         /// <param name="cDSPDataEnumerator"></param>
         /// <returns></returns>
         QSM_RESULT GetAllIndicesData(uint tableId, out IEnumerator<CDSPData> cDSPDataEnumerator);

         /// <summary>
         /// This API is used to add the CDSP data for codec parameter copp table,
         /// idx table or data table that is associated with the first codec.
         /// Here first codec denotes the first codec name in the list of codecs in the paired codecs folders.
         /// </summary>
         /// <param name="tableId"></param>
         /// <param name="codecDspData"></param>
         /// <returns></returns>
         QSM_RESULT AddCodecDSPData(uint tableId, CDSPData codecDspData);

         /// <summary>
         /// This API is used to set the CDSP data for codec parameter copp table,
         /// idx table or data table that is associated with the first codec.
         /// Here first codec denotes the first codec name in the list of codecs in the paired codecs folders.
         /// </summary>
         /// <param name="tableId"></param>
         /// <param name="codecDspData"></param>
         /// <returns></returns>
         QSM_RESULT SetCodecDSPData(uint tableId, CDSPData codecDspData);

         /// <summary>
         /// Deletes by Indices, while the add and set calls take a whole CDSPData record.
         /// </summary>
         QSM_RESULT DeleteCodecDSPData(uint tableId,Indices  indices);
         #endregion

         
        #region Coded Definition mapping

        #region Codec Index Definition

        //Codec Index Definition mapping      
        /// <summary>
        /// This API will Accept a pre-defined XMLNode and parse it
        /// And update the index definition object
        /// XML node has index defintions info
        /// Retrieved from qcvsacodec.acdb of codec, This API will parse the codec def nodes
        /// </summary>
        /// <param name="indexListXmlNode"></param>
        /// <returns></returns>
        QSM_RESULT AppendCodecIndexDefitions(XmlNode indexListXmlNode);
        #endregion
         
        #endregion


         #region Access WMDB table data
         
         /// <summary>
         /// This API will check if WMDB table is supported for codec and returns the boolean output.
        /// </summary>
         /// <param name="isSupported"></param>
         /// <returns></returns>
         QSMResult IsWMDBSupported(out bool isSupported);

         /// <summary>
         /// Returns WMDB table data if associated encode acdb file is loaded.
         /// </summary>
         /// <param name="indicesToPayloadMap"></param>
         /// <returns></returns>
         QSMResult GetAllWMDBData(out Dictionary<Indices, Byte[]> indicesToPayloadMap);

         /// <summary>
         /// This API is to add single WMDB data record.
        /// </summary>
         /// <param name="indices"></param>
         /// <param name="payload"></param>
         /// <returns></returns>
         QSMResult AddWMDBData(Indices indices, Byte[] payload);

         /// <summary>
         /// This API is to set single WMDB data record.
        /// </summary>
         /// <param name="indices"></param>
         /// <param name="payload"></param>
         /// <returns></returns>
         QSMResult SetWMDBData(Indices indices, Byte[] payload);

         /// <summary>
         /// This API is to delete single WMDB data record.
         /// </summary>
         /// <param name="indices"></param>
         /// <returns></returns>
         QSMResult DeleteWMDBData(Indices indices);
         #endregion

         #region Access CodecConfigurator table data

        /// <summary>
        /// 
        /// </summary>
        /// <param name="prptyId"></param>
        /// <param name="prptyData"></param>
        /// <returns></returns>
         QSMResult GetCodecGlobalProperty(uint prptyId, out PropertyData prptyData);

        /// <summary>
        /// 
        /// </summary>
        /// <param name="prptyId"></param>
        /// <param name="prptyData"></param>
        /// <returns></returns>
         QSMResult SetCodecGlobalProperty(uint prptyId, PropertyData prptyData);

        /// <summary>
        /// 
        /// </summary>
        /// <param name="devId"></param>
        /// <param name="prptyId"></param>
        /// <param name="prptyData"></param>
        /// <returns></returns>
         QSMResult AddCodecDeviceProperty(uint devId, uint prptyId, PropertyData prptyData);

        /// <summary>
        /// 
        /// </summary>
        /// <param name="devId"></param>
        /// <param name="prptyId"></param>
        /// <param name="prptyData"></param>
        /// <returns></returns>
         QSMResult SetCodecDeviceProperty(uint devId, uint prptyId, PropertyData prptyData);

        /// <summary>
        /// 
        /// </summary>
        /// <param name="devId"></param>
        /// <param name="prptyId"></param>
        /// <param name="prptyData"></param>
        /// <returns></returns>
         QSMResult GetCodecDeviceProperty(uint devId, uint prptyId, out PropertyData prptyData);

        /// <summary>
        /// This API is used to get the name of a codec index value.
        /// </summary>
        /// <param name="indexType"></param>
        /// <param name="IndexValue"></param>
        /// <param name="indexName"></param>
        /// <returns></returns>
         QSMResult GetCodecIndexName(TABLE_INDEX indexType, uint IndexValue, out string indexName);

        /// <summary>
        /// 
        /// </summary>
        /// <param name="defltDataInfo"></param>
        /// <param name="payload"></param>
        /// <returns></returns>
         QSMResult GetCodecSystemDefaultData(AcdbTableDefaultDataInfo defltDataInfo, out byte[] payload);

         #endregion
         
         /// <summary>
         /// This API is used to Get the codec name from the qcvscodec acdb file.
         /// </summary>
         /// <param name="codecName"></param>
         /// <returns></returns>
         QSMResult GetCodecName(out string codecName);


        /// <summary>
        /// Returns list of WDSP devices; if not present, returns an error.
        /// </summary>
        /// <param name="devicesList"></param>
        /// <returns></returns>
        QSMResult GetWdspDevicesList(out List<uint> devicesList);

        /// <summary>
        /// IF the acdb file is WDSP enabled then
        /// This API is used to Get the supported WPSP Module's list of the selected device.
        /// </summary>
        /// <param name="modulesList"></param>
        /// <returns></returns>
        QSMResult GetSupportedWDSPModulesList(out List<WDSPBlockInfo> modulesList);

#region WDSPConfigurator APIs Declarations
        /// <summary>
        /// Purpose
        /// This API is used to get the all WDSP Configurator Data that is passed from the CAL UI to the WSP and QACT.
        /// The CAL UI should display the WDSP Configurator UI if the WDSP configurator data is available in the acdb file
        /// using API  Returns list of WDSP devices; if not present, returns an error.
        /// 
        /// QSMResult GetWdspDevicesList(out List<uint> devicesList);
        /// 
        /// Returns
        /// When the API returns successfully, it returns the Dictionary of all WDSP devices and its available data.
        /// 
        /// Usage
        /// Step 1: To get the dictionary of WDSP device, when the acdb file is loaded
        /// Step 2: To Show the WDSPConfiguratorUI when the call using the above key dictionary (Step 1)
        /// Step 3: When ok is pressed the CAL UI should modify the obtained dictionary (Step 2) with the proper data, call the SetAllWdspConfiguratorData()
        /// </summary>
        /// <param name="wdspDev_ID_name"></param>
        /// <param name="wdspDev_ID_ucSgtInfo"></param>
        /// <param name="wdspUsecase_ID_Name"></param>
        /// <param name="wdspSgt_ID_Name"></param>
        /// <returns></returns>
        QSMResult GetAllWdspConfiguratorData(out Dictionary<uint, string> wdspDev_ID_name, out Dictionary<uint, byte[]> wdspDev_ID_ucSgtInfo, out Dictionary<uint, string> wdspUsecase_ID_Name, out Dictionary<uint, string> wdspSgt_ID_Name);

        /// <summary>
        /// Purpose
        /// This API is used to Set all the WDSP Configurator Data later passed to the WSP and QACT.
        /// The CAL UI should call this API, when user change the WDSP Configurator data, When user presses Ok in WDSPConfigurator UI.
        /// 
        /// Returns
        /// When the API returns successfully, it returns the success.
        /// 
        /// Usage:
        /// Step 1: To get the dictionary of WDSP device, when the acdb file is loaded
        /// Step 2: To Show the WDSPConfiguratorUI when the call using the above key dictionary (Step 1)
        /// Step 3: When ok is pressed the CAL UI should modify the obtained dictionary (Step 2) with the proper data, call the below call
        /// </summary>
        /// <param name="wdspDev_ID_name"></param>
        /// <param name="wdspDev_ID_ucSgtInfo"></param>
        /// <param name="wdspUsecase_ID_Name"></param>
        /// <param name="wdspSgt_ID_Name"></param>
        /// <param name="wdspDev_ID_changed"></param>
        /// <returns></returns>
        QSM_RESULT SetAllWdspConfiguratorData(System.Collections.Generic.Dictionary<uint, string> wdspDev_ID_name, System.Collections.Generic.Dictionary<uint, byte[]> wdspDev_ID_ucSgtInfo, System.Collections.Generic.Dictionary<uint, string> wdspUsecase_ID_Name, System.Collections.Generic.Dictionary<uint, string> wdspSgt_ID_Name, System.Collections.Generic.Dictionary<uint, uint> wdspDev_ID_changed);
#endregion
     }
 }
