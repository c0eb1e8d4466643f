/*
 * Loads the WHS9410 codec plugin assembly from the host's plugin path list and creates its tuning
 * controller by reflection over a stub host. The stub returns empty index and module lists, fails
 * every add or set of calibration data, and fails module-info updates only for additions. One add
 * and one delete are then passed to the controller together, so the result depends only on how it
 * merges the two outcomes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using obviro.mm.avt.CodecPlugin;
using obviro.mm.avt.CodecPlugin.Utility;
using obviro.mm.avt.CodecPluginHost;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using Xunit;

namespace QACT.Tests.CodecPlugins
{
    // The WHS9410 tuning controller as the plugin in Plugin\CodecPlugin creates it, over a host
    // that holds no calibration entries and refuses to add modules.
    public class WHSTuningControllerTests
    {
        private class Host : ICPH_WHSTuning
        {
            public bool GetAllIndices(uint tableId, out IList<Indices> indicesList) { indicesList = new List<Indices>(); return true; }
            public bool AddCalData(uint tableId, Indices ids, byte[] payload) { return false; }
            public bool GetCalData(uint tblId, Indices ids, out byte[] payload) { payload = null; return false; }
            public bool SetCalData(uint tblId, Indices ids, byte[] payload) { return false; }
            public bool DeleteCalData(uint tblId, Indices ids) { return true; }
            public bool GetAllModuleDefinitionsList(out IList<IModuleDefinition> moduleDefinitionsList) { moduleDefinitionsList = new List<IModuleDefinition>(); return true; }
            /// <summary>
            /// Returns false only for ADD, so module additions fail while deletes succeed.
            /// </summary>
            public bool SetUpdatedModuleInfo(ACTION_TYPE actionType, IModuleDefinition moduleDefinition) { return actionType != ACTION_TYPE.ADD; }
        }

        private static IModuleDefinition Module(uint id)
        {
            // Only the id and name vary between modules, which keeps the added and deleted entries
            // distinct as dictionary keys in the summary.
            return new DSPModuleDefinition(id, null, "M" + id, "M" + id, "", null, new List<uint>(), null, null,
                MODULE_TYPE.RX, null, TOOL_POLICY.CALIBRATION, new List<IParamDefinition>());
        }

        [Fact]
        public void AFailedAddStaysAnErrorAfterALaterDeleteSucceeds()
        {
            // Single throws unless exactly one listed path has this file name, so a missing or
            // duplicated plugin fails here.
            string path = QACTCodecPluginHost.GetAssemblyPathsList().Single(p => Path.GetFileName(p) == "obviro.mm.avt.CodecPlugin.CodecPlugins.WHS9410.dll");
            Type type = Assembly.LoadFrom(path).GetType("obviro.mm.avt.CodecPlugin.CodecPlugins.WHS9410.WHSTuning.WHSTuningController", true);
            // Activator picks the constructor that accepts the Host as its one argument.
            var controller = (IWHSTuningController)Activator.CreateInstance(type, new Host());
            IModuleDefinition added = Module(0x00010001), deleted = Module(0x00010002);
            var modules = new Dictionary<ACTION_TYPE, IList<IModuleDefinition>>
            {
                { ACTION_TYPE.ADD, new List<IModuleDefinition> { added } },
                { ACTION_TYPE.DELETE, new List<IModuleDefinition> { deleted } },
            };
            Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> summary;

            CPResult result = controller.SetModulesListToSession(modules, null, null, out summary);

            Assert.False(summary[ACTION_TYPE.ADD][added]);
            Assert.True(summary[ACTION_TYPE.DELETE][deleted]);
            // The delete succeeding after the add must not clear the earlier failure from the
            // overall code.
            Assert.Equal(CPResult.ERROR_CODE.UNKNOWN, result.Code);
        }
    }
}
