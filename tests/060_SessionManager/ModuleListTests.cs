/*
 * Opens a workspace holding a global calibration file and adds a DSP module definition. It then
 * hands the session manager a module list with one UPDATE entry and checks the summary returned
 * for that entry.
 */
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using Xunit;

namespace QACT.Tests.SessionManager
{
    // Module lists handed to the session manager, as the definitions managers and converters do.
    public class ModuleListTests
    {
        private static IModuleDefinition Module(string name)
        {
            // Every module built here has the id 0x100 and uses the given name for both of its
            // name arguments, so OLD and NEW differ only in name.
            return new DSPModuleDefinition(0x100u, null, name, name, "", null, new List<uint>(), false, false,
                MODULE_TYPE.BOTH, null, TOOL_POLICY.SET_TO_DEFAULTS, new List<IParamDefinition>());
        }

        [Fact]
        public void AModuleUpdatedWithNoDiffMapIsUpdated()
        {
            string wsp = WorkspaceOpenTests.WriteWorkspace(WorkspaceOpenTests.NewFolder(), "7", WorkspaceOpenTests.Definitions, ACDBV3FileTests.WriteGlobalFile(2, false));
            IQACTSessionManager session = QACTSessionManagerUtility.CreateInstance();
            Assert.Equal(QSM_RESULT.SUCCESS, session.OpenFile(wsp, true).Code);
            IModuleDiscoveryDataProcessor modules = session.ModuleDiscoveryDataProcessorHandle;
            // OLD is added first, so the later UPDATE refers to a module the session already
            // holds.
            Assert.Equal(QSM_RESULT.SUCCESS, modules.UpdateModuleDefinition(DSP_TYPE.ADSP, ACTION_TYPE.ADD, Module("OLD")).Code);

            IModuleDefinition renamed = Module("NEW");
            Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> summary;
            var list = new Dictionary<ACTION_TYPE, IList<IModuleDefinition>> { { ACTION_TYPE.UPDATE, new List<IModuleDefinition> { renamed } } };
            // All three arguments after the list are null.
            Assert.Equal(QSM_RESULT.SUCCESS, modules.SetModuleList(list, null, null, null, out summary, DSP_TYPE.ADSP).Code);
            // The summary is keyed first by action and then by the module instance passed in, so
            // the lookup uses renamed itself.
            Assert.True(summary[ACTION_TYPE.UPDATE][renamed]);
        }
    }
}
