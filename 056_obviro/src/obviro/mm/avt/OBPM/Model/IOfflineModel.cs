/*
 * Offline model contract: it returns the module list as ModulelInfoStruct, reads a module's
 * terminal names, and switches a capability ID. Unlike IDataViewAccess.ReadPinInfo, it returns no
 * capability name.
 */
using System.Collections.Generic;
using obviro.mm.avt.OBPM.Controller;
using com.obviro.mm.avt.qact.OBPMSessionManager;

namespace obviro.mm.avt.OBPM.Model
{
    // Abstract Interface of Offline mode
    public interface IOfflineModel 
    {
        OBPMRESULT GetModuleList(out List<ModulelInfoStruct> ModuleIdnames);
        OBPMRESULT ReadPinInfo(uint moduleID, out List<string> listInputTerminals, out List<string> listOutputTerminals);
        void SwitchCapabilityID(uint CapID);
        uint GetCapabilityID();
    }
}
