/*
 * Checks the online use-case graph that the OBPM editor host builds from a connected target. A
 * RealProxy stands in for IOnlineController and answers only the calls the host is allowed to
 * make. The test asks the host for graph data after one reported operator points at a module
 * missing from the module list. It then checks that the other operator still lands on sub-graph 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using com.obviro.mm.avt.qact.OBPMSessionManager;
using obviro.mm.avt.GraphEditor.Interfaces;
using obviro.mm.avt.OBPM.Controller;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using OBPMLib;
using Xunit;

namespace QACT.Tests.OBPM
{
    /// <summary>
    /// The online graph the editor host builds from what the connected target reports.
    /// </summary>
    public class OBPMGraphEditorHostTests
    {
        // A connected target reporting the given operators (operator id to module id) and modules.
        private class Target : RealProxy
        {
            private readonly Dictionary<uint, uint> _operators;
            private readonly IList<IModuleInfo> _modules;

            public Target(Dictionary<uint, uint> operators, IList<IModuleInfo> modules) : base(typeof(IOnlineController))
            {
                _operators = operators;
                _modules = modules;
            }

            /// <summary>
            /// Dispatches on the method name. Getters return fixed values, while GetModuleListRTC
            /// and ReadCapabilityInfoRTC fill their out arguments through args. Event add/remove
            /// and GetModuleDefinition are accepted and return nothing. Any other call throws
            /// NotSupportedException naming the method, so an unexpected call fails the test.
            /// </summary>
            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                object[] args = call.Args;
                object result = null;
                if (call.MethodName == "get_CalibrationMode")
                    result = CALMODE.CM_ONLINE;
                else if (call.MethodName == "get_OnlineControllerHandle")
                    result = GetTransparentProxy();
                else if (call.MethodName == "get_OPIDModuleIDMap")
                    result = _operators;
                else if (call.MethodName == "get_OPIDConnectionMap")
                    result = Activator.CreateInstance(((MethodInfo)call.MethodBase).ReturnType);
                else if (call.MethodName == "GetModuleListRTC")
                    args[0] = _modules;
                else if (call.MethodName == "ReadCapabilityInfoRTC")
                    args[1] = new CapabilityData();
                else if (!call.MethodName.StartsWith("add_") && !call.MethodName.StartsWith("remove_") && call.MethodName != "GetModuleDefinition")
                    throw new NotSupportedException(call.MethodName);
                // A call that set no result but is declared to return OBPMRESULT gets a newly
                // constructed one.
                if (result == null && ((MethodInfo)call.MethodBase).ReturnType == typeof(OBPMRESULT))
                    result = new OBPMRESULT();
                // Returning args with its length is what hands the filled out arguments back to
                // the host.
                return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
            }
        }

        [Fact]
        public void AnOperatorOfAnUnlistedModuleLeavesTheOtherOperatorsOnTheGraph()
        {
            // Operator 0x4040 maps to module 0x99, which is not in the module list. Operator
            // 0x4080 maps to the listed GAIN module 0x01.
            Target target = new Target(new Dictionary<uint, uint> { { 0x4040, 0x99 }, { 0x4080, 0x01 } },
                new List<IModuleInfo> { new ModuleInfo(0x01, "GAIN", new List<Port>(), new List<Port>()) });

            // The host is internal to the OBPM assembly.
            Type type = typeof(OBPMToolPlugin).Assembly.GetType("OBPM.OBPMView.GraphEditorControls.OBPMGraphEditorHost", true);
            IGraphEditorHost host = (IGraphEditorHost)Activator.CreateInstance(type, target.GetTransparentProxy());
            IUseCaseGraphData graph;
            host.GetUseCaseGraphData(0, 0, out graph);

            ISubGraphData path = graph.SubGraphsList.Single(s => s.SubGraphId == 1);
            // Only 0x4080 appears on the audio path; building the graph must not fail over 0x4040.
            Assert.Equal(new ushort[] { 0x4080 }, path.ModuleList.Select(m => m.InstanceId).ToArray());
        }
    }
}
