/*
 * Tests two versions of the designer's internal ModuleInfoViewModel, reached through reflection,
 * with a module definition that has no processor. Version 1 gets a sequence entry without instance
 * id; running its update command must leave the instance id null in both the view model and the
 * sequence entry. Version 2 must show no processor text.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Input;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using QACT_v3.OpenDspDesigners;
using Xunit;

namespace QACT.Tests.ObteRaTests
{
    public class ModuleInfoViewModelTests
    {
        [Fact]
        public void UpdatingAModuleWithoutInstanceIdKeepsTheCommandAlive()
        {
            // A module placed on a target without instance id support carries no instance id.
            DSPModuleDefinition definition = new DSPModuleDefinition(0x00010001, null, "EQ", "EQ", "", null, new List<uint>(), null, null,
                MODULE_TYPE.RX, null, TOOL_POLICY.CALIBRATION, new List<IParamDefinition>());
            // The sequence entry carries no instance id, and the update must not give it one.
            ModuleSequenceInfo sequenceInfo = new ModuleSequenceInfo(0x00010001, null, null);

            // The view model is internal to the designer assembly.
            Type type = typeof(DataStruct).Assembly.GetType("obviro.mm.avt.ObteRa.DnDDesigners.Version1.ModuleInfoViewModel", true);
            // The flags include NonPublic so a non-public constructor is found too. The arguments
            // are the definition twice, the sequence entry and null.
            object viewModel = Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new object[] { definition, definition, sequenceInfo, null }, null);

            ((ICommand)type.GetProperty("UpdateModuleInfoCommand").GetValue(viewModel)).Execute(null);

            Assert.Null(type.GetProperty("InstanceIdStr").GetValue(viewModel));
            Assert.Null(sequenceInfo.InstanceId);
        }

        [Fact]
        public void AModuleWithoutProcessorShowsNoProcessorText()
        {
            DSPModuleDefinition definition = new DSPModuleDefinition(0x00010001, null, "EQ", "EQ", "", null, new List<uint>(), null, null,
                MODULE_TYPE.RX, null, TOOL_POLICY.CALIBRATION, new List<IParamDefinition>());

            Type type = typeof(DataStruct).Assembly.GetType("obviro.mm.avt.ObteRa.DnDDesigners.Version2.ModuleInfoViewModel", true);
            object viewModel = Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new object[] { definition, definition, new ModuleSequenceInfo(0x00010001, 1, null), null }, null);

            // With no processor in the definition, the text is null rather than any placeholder.
            Assert.Null(type.GetProperty("ProcIDStr").GetValue(viewModel));
        }
    }
}
