/*
 * Adapts a data processor's QSMResult-returning device designer operations to a bool-plus-message
 * interface. InitializeHost must run first, because it is the only place the processor field is
 * set. Each operation forwards its arguments unchanged and checks only whether the result code is
 * SUCCESS: if so it returns true with an empty message, otherwise false with the result's
 * LogMessage. GetDeviceDesignerData returns only the success flag, with no message.
 */
using System.Collections.Generic;

using obviro.mm.avt.ObteRa.Designers.DeviceDesigners.WHSDeviceDesignerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;

namespace obviro.mm.avt.QACT.Controller
{
    class WHSDeviceDesignerHost : IWHSDeviceDesignerHost
    {
        /// <summary>
        /// Assigned only through the out parameter in InitializeHost and shared by every operation
        /// below; it is null before that call.
        /// </summary>
        private IWHSDeviceDesignerDataProcessor _deviceDesignerDataProcessor;
        
        public bool AddDevice(DeviceProperties newDeviceProperties, out string errorMsg)
        {
            QSMResult result = _deviceDesignerDataProcessor.AddDeviceProperties(newDeviceProperties);
            // Any code other than SUCCESS counts as failure, so callers cannot tell failure kinds
            // apart except through the message text.
            if (result.Code == QSM_RESULT.SUCCESS)
            {
                // An empty string rather than null, so callers can show or test the message
                // without a null check.
                errorMsg = string.Empty;
                return true;
            }
            else
            {
                // The processor's log text is passed through to the caller as the only error
                // detail.
                errorMsg = result.LogMessage;
                return false;
            }
        }

        public bool DeleteDevice(uint deviceId, out string errorMsg)
        {
            QSMResult result = _deviceDesignerDataProcessor.DeleteDeviceProperties(deviceId);
            if (result.Code == QSM_RESULT.SUCCESS)
            {
                errorMsg = string.Empty;
                return true;
            }
            else
            {
                errorMsg = result.LogMessage;
                return false;
            }
        }

        public bool EditDevice(DeviceProperties editedDeviceProperties, out string errorMsg)
        {
            QSMResult result = _deviceDesignerDataProcessor.EditDeviceProperties(editedDeviceProperties);
            if (result.Code == QSM_RESULT.SUCCESS)
            {
                errorMsg = string.Empty;
                return true;
            }
            else
            {
                errorMsg = result.LogMessage;
                return false;
            }
        }

        /// <summary>
        /// Both ids go to the processor as given; this method does not check that they differ or
        /// that the new id is unused.
        /// </summary>
        public bool EditDeviceId(uint oldDeviceId, uint newDeviceId, out string errorMsg)
        {
            QSMResult result = _deviceDesignerDataProcessor.EditDeviceId(oldDeviceId, newDeviceId);
            if (result.Code == QSM_RESULT.SUCCESS)
            {
                errorMsg = string.Empty;
                return true;
            }
            else
            {
                errorMsg = result.LogMessage;
                return false;
            }
        }

        /// <summary>
        /// The list reference goes straight to the processor; this method does not copy it.
        /// </summary>
        public bool SetDeviceModuleAssocationInfo(uint deviceId, IList<uint> associatedModuleIdsList, out string errorMsg)
        {
            QSMResult result = _deviceDesignerDataProcessor.SetDeviceModuleAssocationInfo(deviceId, associatedModuleIdsList);
            if (result.Code == QSM_RESULT.SUCCESS)
            {
                errorMsg = string.Empty;
                return true;
            }
            else
            {
                errorMsg = result.LogMessage;
                return false;
            }
        }

        /// <summary>
        /// The association is keyed by the transmit and receive device ids together.
        /// </summary>
        public bool SetDevicePairModuleAssocationInfo(uint txDeviceId, uint rxDeviceId, IList<uint> associatedModuleIdsList, out string errorMsg)
        {
            QSMResult result = _deviceDesignerDataProcessor.SetDevicePairModuleAssocationInfo(txDeviceId, rxDeviceId, associatedModuleIdsList);
            if (result.Code == QSM_RESULT.SUCCESS)
            {
                errorMsg = string.Empty;
                return true;
            }
            else
            {
                errorMsg = result.LogMessage;
                return false;
            }
        }

        /// <summary>
        /// An empty list is forwarded like any other; its meaning is left to the processor.
        /// </summary>
        public bool SetModulesPresentInGlobalTable(IList<uint> moduleIdsPresentInGlobalTable, out string errorMsg)
        {
            QSMResult result = _deviceDesignerDataProcessor.SetModulesPresentInGlobalTable(moduleIdsPresentInGlobalTable);
            if (result.Code == QSM_RESULT.SUCCESS)
            {
                errorMsg = string.Empty;
                return true;
            }
            else
            {
                errorMsg = result.LogMessage;
                return false;
            }
        }
        public WHSDeviceDesignerHost()
        {

        }
        public QACTRESULT InitializeHost(IBaseController baseController)
        {
            // Because out parameters must be assigned by the callee, every call replaces the
            // stored processor, and the result code comes back unchanged.
            return baseController.GetWHSDeviceDesignerDataProcessorHandle(out _deviceDesignerDataProcessor);
        }
        public bool GetDeviceDesignerData(out IDictionary<IACDBFileInfo, WHSDeviceDesignerData> allDeviceDesignerData)
        {
            // Unlike the other methods, a failure here drops the result's LogMessage, so callers
            // only learn that it failed.
            return (_deviceDesignerDataProcessor.GetDeviceDesignerData(out allDeviceDesignerData).Code == QSM_RESULT.SUCCESS);
        }
    }
}
