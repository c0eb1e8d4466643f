/*
 * Declares what a WHS connection plugin offers on top of the base plugin contract and IDisposable:
 * target and driver-service version queries, image file retrieval, reading, pushing and erasing
 * target data by address and size, ANC enable, endpoint ID updates, codec register access, and
 * three events for disconnection and file download progress. Register access comes in two sets:
 * the backward-compatible methods take no codec handle, while each V2 method takes a codecHandle.
 */
using System;
using System.Collections.Generic;
using obviro.mm.avt.QACT.ConnectionManager;

namespace obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin
{
    public interface IWHS_ConnectionPlugin : IBaseConnectionPlugin, IDisposable
    {
        CPResult GetTargetVersion(ref TGTV TargetVersion);
        CPResult GetImageFileFromDevice(out ImgFileInfo fileInfo);

        CPResult GetData(uint address, uint size, out byte[] payload);
        CPResult PushImageData(uint address, byte[] payload);
        CPResult EraseData(uint address, uint size, uint blockSize);
        CPResult EnableANC(bool flag, uint devID);
        CPResult UpdateEndpointIDs(uint refEndpoint, uint srcID, uint sinkID, out uint prevAudioTerminalID);

        #region backward compatible
        //For whitney 1.0
        CPResult GetCodecInfo(out List<uint> codecList); //codeList: reg addr(one byte)
        CPResult GetRegisterValue(ref RegisterInfo regInfo);
        CPResult SetRegisterValue(RegisterInfo regInfo);
        #endregion backward compatible

        //For Whitney 2.0
        CPResult GetCodecInfoV2(out List<uint> codecList); //index 
        CPResult GetRegisterValueV2(uint codecHandle, ref RegisterInfo regInfo);
        CPResult SetRegisterValueV2(uint codecHandle, RegisterInfo regInfo);
        CPResult GetRegisterValueMutipleV2(uint codecHandle, ref List<RegisterInfo> regInfoList);
        CPResult SetRegisterValueMutipleV2(uint codecHandle, List<RegisterInfo> regInfoList);
        /// <summary>
        /// These two multiple-register methods sit outside the region but pair with the handle-less
        /// single-register methods above, and GetRegisterValueMutiple takes its list by ref.
        /// </summary>
        CPResult GetRegisterValueMutiple(ref List<RegisterInfo> regInfoList);
        CPResult SetRegisterValueMutiple(List<RegisterInfo> regInfoList);

        CPResult GetDriverServiceVersion(out uint majorRevision, out uint minorRevision);

        #region Events
        event EventHandler<CPWHSBaseEventArg> OnDeviceDisconnected;
        event EventHandler<CPWHSFileDownloadStartEventArg> OnFileDownloadStarted;
        event EventHandler<CPWHSFileDownloadeCompleteEventArg> OnFileDownloadComplete;
        #endregion Events
    }
}
