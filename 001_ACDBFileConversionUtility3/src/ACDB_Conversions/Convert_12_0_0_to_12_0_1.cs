/*
 * Upgrades every ACDB file held by a session manager from version 12.0.0 to 12.0.1. In audio-voice
 * files, each device's channel types are stored again as a 32-entry payload under one property,
 * and another property is removed. Every file then receives the same new version info.
 */
using System;
using System.Collections.Generic;
using System.IO;

using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;


namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    class Convert_12_0_0_to_12_0_1 : ACDBConverter
    {
        public Convert_12_0_0_to_12_0_1()
        {
           
            FromVersion.Major = 12;
            FromVersion.Minor = 0;
            FromVersion.Revision = 0;
            FromVersion.CplInfo = 0;            
            ToVersion.Major = 12;
            ToVersion.Minor = 0;
            ToVersion.Revision = 1;
            ToVersion.CplInfo = 0;
            

            GenerateSummary();
        }

        /// <summary>
        /// Returns false only when no file manager exists. Otherwise the result comes from
        /// UpdateChannelTypes, which returns true, or stays true when no audio-voice file is
        /// present.
        /// </summary>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {

            bool noBackupNeeded = true;
            List<IACDBFileManager> fileMans = null;
            sessionManager.GetACDBFileManagers(out fileMans);

            AcdbVersionInfo newM = null;
            IACDBVersionInfo infoM = null;
            if (fileMans.Count > 0)
            {
                infoM = fileMans[0].FileInfo.VersionInfo;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }
            

            string subSummary = "";
            ConversionSummary += subSummary;
            // The name, codec and CplInfo come from the first file, and only major, minor and
            // revision take the 12.0.1 target. This one object is applied to every file.
            newM = new AcdbVersionInfo(infoM.SWPName,
                                        ToVersion.Major,
                                        ToVersion.Minor,
                                        ToVersion.Revision,
                                        infoM.CodecName,
                                        infoM.CplInfo);

            foreach (IACDBFileManager item in fileMans)
            {
                if (item.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                {
                    noBackupNeeded = UpdateChannelTypes(item);
                }             
                item.SetSoftwareVersionInfo(newM);               
            }



            return noBackupNeeded;
        }
   
        private bool UpdateChannelTypes(IACDBFileManager acdbFilePro)
        {
            List<DeviceProperties> allDevPro = null;
            acdbFilePro.GetAllDeviceInfo(out allDevPro);
            foreach (DeviceProperties item in allDevPro)
            {
                uint[] channelTypes = item.GetChannelTypes();
                // Shorter arrays are zero-padded: three channel types fill entries 0 to 2 and
                // leave 3 to 31 at zero. CopyTo throws if the source holds more than 32 entries.
                uint[] new32Types = new uint[32];
                channelTypes.CopyTo(new32Types, 0);

                ChannelTypeInfo cinfo = new ChannelTypeInfo(new32Types);

                // The payload is written under 78521u before property 76363u is removed from the
                // same device.
                acdbFilePro.SetDevicePropertyData(item.DeviceId,
                                                    78521u, 
                                                    cinfo.GeneratePayload());

                acdbFilePro.RemoveDeviceProperty(item.DeviceId, 76363u);
            }

            return true;
        }   
    }
}
