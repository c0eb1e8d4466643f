/*
 * Tests of the offline controller and of the online models, which reach their non-public fields
 * and methods by reflection. The Phone class is a RealProxy over the MSM plugin interface. Online
 * builds and opens a workspace, then writes Phone's transparent proxy into the model's
 * m_TargetCommunicator field, so each plugin call the model then makes lands in Phone.Invoke.
 * Invoke fills out-arguments from Phone.Heap, or records batch sets that the tests inspect.
 * Refusing is a second proxy that answers every call with an error result, used to check how
 * refusals are reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin;
using obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin;
using obviro.mm.avt.QACT.Controller;
using obviro.mm.avt.QACT.Model;
using QACT.Tests.SessionManager;
using Xunit;

namespace QACT.Tests.QACTLib
{
    // The main application's model behind the offline controller, and its online model.
    public class QACTModelTests
    {
        [Fact]
        public void ReadingDataWithNoTableDefinitionsReportsAFailureAndNoData()
        {
            // Nothing is open, so the session holds no table definitions.
            OfflineController controller = new OfflineController();
            byte[] data;

            // The call must report failure and leave the out buffer null rather than returning an
            // empty array.
            QACTRESULT result = controller.GetData(0xC, new PrimaryIndices(0x100u), new SecondaryIndices(0x200u), out data);

            Assert.Equal(RESULT.FAILURE, result.Result);
            Assert.Null(data);
        }

        // A phone over the MSM transport, which has no stand-in here: it answers the heap and data
        // requests from the entries it holds and notes the batch sets it is sent.
        private class Phone : RealProxy
        {
            /// <summary>
            /// Maps a table ID to the entry list returned for GetHeapEntriesForTable; a table with
            /// no key gets a new empty list, not null.
            /// </summary>
            public Dictionary<uint, List<uint>> Heap = new Dictionary<uint, List<uint>>();
            /// <summary>
            /// One tuple per BatchSetOnline call, in the order the calls arrive: the first
            /// argument, which the tests check as the table ID, and the rows passed as the third
            /// argument.
            /// </summary>
            public List<Tuple<uint, uint[][]>> BatchSets = new List<Tuple<uint, uint[][]>>();

            /// <summary>
            /// Passing the interface type lets the transparent proxy be cast to
            /// IMSM_ConnectionPlugin, and routes every member call to Invoke.
            /// </summary>
            public Phone() : base(typeof(IMSM_ConnectionPlugin)) { }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                // Out-arguments are written into this same array, and the array is handed back in
                // the ReturnMessage, which is how the caller receives them.
                object[] args = call.Args;
                List<uint> entries;
                // Each branch keys on the method name: heap lookups fill argument 1, data reads
                // fill argument 2 with the requested uints turned into bytes, four per value (so
                // {7, 0x100} gives 8 bytes), and batch sets are only recorded. Any other method
                // throws, so a test fails if the model calls something not handled here.
                if (call.MethodName == "GetHeapEntriesForTable")
                    args[1] = Heap.TryGetValue((uint)args[0], out entries) ? entries : new List<uint>();
                else if (call.MethodName == "GetACDBData")
                    args[2] = ((uint[])args[1]).SelectMany(BitConverter.GetBytes).ToArray();
                else if (call.MethodName == "BatchSetOnline")
                    BatchSets.Add(Tuple.Create((uint)args[0], (uint[][])args[2]));
                else
                    throw new NotSupportedException(call.MethodName);
                // Every handled call reports TC_SUCCESS, and the args array is passed back as its
                // out-arguments.
                return new ReturnMessage(new CPResult(CPResult.CP_RESULT_TYPE.INFO, CPResult.CP_RESULT.TC_SUCCESS, ""), args, args.Length, call.LogicalCallContext, call);
            }
        }

        // An online model on a workspace with the given tables, talking to the phone.
        private static OnlineModel Online(string tables, Phone phone)
        {
            // The extra table XML is spliced in just before the closing TABLE_LIST tag of the
            // shared definitions, so an empty string leaves those definitions unchanged.
            string wsp = WorkspaceOpenTests.WriteWorkspace(WorkspaceOpenTests.NewFolder(), "7",
                WorkspaceOpenTests.Definitions.Replace("</TABLE_LIST>", tables + "</TABLE_LIST>"), ACDBV3FileTests.WriteGlobalFile(2, false, 9));
            OnlineModel model = new OnlineModel(null);
            model.OpenFile(wsp);
            // The private communicator is replaced only after OpenFile has returned, so every
            // later plugin call from the model goes to the phone.
            typeof(OnlineModel).GetField("m_TargetCommunicator", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(model, phone.GetTransparentProxy());
            return model;
        }

        /// <summary>
        /// Invokes a non-public instance method by name and discards its return value; an exception
        /// inside the method reaches the test wrapped in a TargetInvocationException.
        /// </summary>
        private static void Call(OnlineModel model, string method, params object[] args)
        {
            typeof(OnlineModel).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(model, args);
        }

        [Fact]
        public void WithNoProgressListenerTheConnectionReadsThePhoneHeap()
        {
            Phone phone = new Phone();
            // Table 0xC reports two heap entries to the model.
            phone.Heap[0xC] = new List<uint> { 0x100, 0x200 };
            OnlineModel model = Online("", phone);

            // The connection passes its progress event, which is null while nobody listens.
            Call(model, "UpdateSessionWithPhoneHeapData", new object[] { null });

            bool modified, heapData;
            // heapData is the flag that shows whether entries read from the phone's heap reached
            // the session.
            model.IsSessionModified(out modified, out heapData);
            Assert.True(heapData);
        }

        [Fact]
        public void AVolumeBatchSetSendsTheRowsOfEachTableUnderItsOwnTable()
        {
            // Two audio volume tables: device, app type and volume step, then module and parameter.
            const string volumeTable = "<TABLE ID=\"{0}\" name=\"VOL{0}\"><INDEX name=\"dev_id\" seq=\"0\" primaryIndex=\"true\"/>"
                + "<INDEX name=\"appType_id\" seq=\"1\" primaryIndex=\"true\"/><INDEX name=\"audvol_step\" seq=\"2\" primaryIndex=\"true\"/>"
                + "<INDEX name=\"module_id\" seq=\"3\"/><INDEX name=\"param_id\" seq=\"4\"/></TABLE>";
            Phone phone = new Phone();
            OnlineModel model = Online(string.Format(volumeTable, "0x2") + string.Format(volumeTable, "0x3"), phone);
            // Sets the private buffer size limit directly to 4096 before the batch set runs.
            typeof(OnlineModel).GetField("m_ACPHMaxBufferSize", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(model, 4096u);
            // Volume step 0 of module 0x100 goes to both tables.
            BatchCopySourcePayload source = new BatchCopySourcePayload();
            // Outer key 0x100, inner key volume step 0, payload {1, 2}: the only payload the batch
            // set has to send.
            source.SourcePID_VolumeStep_PayLoadMap = new Dictionary<uint, Dictionary<uint, byte[]>> { { 0x100u, new Dictionary<uint, byte[]> { { 0u, new byte[] { 1, 2 } } } } };
            // Both targets have primary indices (7, 8, 0), with the volume step last, and differ
            // in table and in the second secondary index.
            List<BatchCopyIndices> targets = new List<BatchCopyIndices>
            {
                new BatchCopyIndices(0x2, new PrimaryIndices(7u, 8u, 0u), new List<SecondaryIndices> { new SecondaryIndices(0x100u, 0x200u) }),
                new BatchCopyIndices(0x3, new PrimaryIndices(7u, 8u, 0u), new List<SecondaryIndices> { new SecondaryIndices(0x100u, 0x201u) }),
            };

            Call(model, "BatchSetVolumeModule", null, source, targets);

            // Each table gets a batch set of its own, and the asserted order is table 0x3 first,
            // then 0x2.
            Assert.Equal(new uint[] { 0x3, 0x2 }, phone.BatchSets.Select(s => s.Item1));
            // A row is the primary indices followed by the secondary ones: 7, 8, 0 and then 0x100,
            // 0x201 for table 0x3.
            Assert.Equal(new uint[] { 7, 8, 0, 0x100, 0x201 }, phone.BatchSets[0].Item2.Single());
            Assert.Equal(new uint[] { 7, 8, 0, 0x100, 0x200 }, phone.BatchSets[1].Item2.Single());
        }

        [Fact]
        public void AVolumeBatchSetSkipsEveryEntryOfATableWithoutAVolumeStep()
        {
            // Table 0x1 has no volume step index; table 0x2 has the audio one.
            Phone phone = new Phone();
            // Table 0x1 has only dev_id and appType_id as primary indices, so its targets carry
            // two primary values and no volume step.
            OnlineModel model = Online("<TABLE ID=\"0x1\" name=\"NOVOL\"><INDEX name=\"dev_id\" seq=\"0\" primaryIndex=\"true\"/>"
                + "<INDEX name=\"appType_id\" seq=\"1\" primaryIndex=\"true\"/><INDEX name=\"module_id\" seq=\"2\"/><INDEX name=\"param_id\" seq=\"3\"/></TABLE>"
                + "<TABLE ID=\"0x2\" name=\"VOL\"><INDEX name=\"dev_id\" seq=\"0\" primaryIndex=\"true\"/><INDEX name=\"appType_id\" seq=\"1\" primaryIndex=\"true\"/>"
                + "<INDEX name=\"audvol_step\" seq=\"2\" primaryIndex=\"true\"/><INDEX name=\"module_id\" seq=\"3\"/><INDEX name=\"param_id\" seq=\"4\"/></TABLE>", phone);
            typeof(OnlineModel).GetField("m_ACPHMaxBufferSize", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(model, 4096u);
            BatchCopySourcePayload source = new BatchCopySourcePayload();
            source.SourcePID_VolumeStep_PayLoadMap = new Dictionary<uint, Dictionary<uint, byte[]>> { { 0x100u, new Dictionary<uint, byte[]> { { 0u, new byte[] { 1, 2 } } } } };
            List<BatchCopyIndices> targets = new List<BatchCopyIndices>
            {
                new BatchCopyIndices(0x1, new PrimaryIndices(7u, 8u), new List<SecondaryIndices> { new SecondaryIndices(0x100u, 0x200u) }),
                new BatchCopyIndices(0x1, new PrimaryIndices(7u, 9u), new List<SecondaryIndices> { new SecondaryIndices(0x100u, 0x200u) }),
                new BatchCopyIndices(0x2, new PrimaryIndices(7u, 8u, 0u), new List<SecondaryIndices> { new SecondaryIndices(0x100u, 0x200u) }),
            };

            Call(model, "BatchSetVolumeModule", null, source, targets);

            // Only table 0x2 produces a batch set.
            Assert.Equal(0x2u, phone.BatchSets.Single().Item1);
            Assert.Equal(new uint[] { 7, 8, 0, 0x100, 0x200 }, phone.BatchSets.Single().Item2.Single());
        }

        // A connection plugin that refuses every request.
        private class Refusing : RealProxy
        {
            /// <summary>
            /// The plugin interface is a constructor argument, so the same class can refuse both
            /// WHS and MSM calls.
            /// </summary>
            public Refusing(Type plugin) : base(plugin) { }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                // The original arguments go back unchanged as out-arguments, and the result is an
                // error with TC_GENERAL_FAILURE.
                return new ReturnMessage(new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_GENERAL_FAILURE, "refused"), call.Args, call.ArgCount, call.LogicalCallContext, call);
            }
        }

        [Fact]
        public void AReconnectThePluginRefusesIsReportedAsAFailure()
        {
            string name = "";
            OnlineModel_WHS whs = new OnlineModel_WHS(null);
            typeof(OnlineModel_WHS).GetField("m_connectionPlugin", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(whs, new Refusing(typeof(IWHS_ConnectionPlugin)).GetTransparentProxy());
            // The WHS model holds its plugin in m_connectionPlugin, not in m_TargetCommunicator,
            // so it is swapped separately.
            Assert.Equal(RESULT.FAILURE, whs.ReconnectToPhone(0, false, ref name).Result);

            OnlineModel model = new OnlineModel(null);
            typeof(OnlineModel).GetField("m_TargetCommunicator", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(model, new Refusing(typeof(IMSM_ConnectionPlugin)).GetTransparentProxy());
            // The MSM model must map the same refusal to RESULT.FAILURE.
            Assert.Equal(RESULT.FAILURE, model.ReconnectToPhone(0, false, ref name).Result);
        }

        [Fact]
        public void AnAfeGetWithAZeroTxPortSendsTheRxPort()
        {
            // The TX port is zero and the RX port is 7; module 0x10 and parameter 0x20 follow.
            Dictionary<TABLE_INDEX, uint> ids = new Dictionary<TABLE_INDEX, uint>
            {
                { TABLE_INDEX.AFE_VOICE_PORT_ID_TX, 0u }, { TABLE_INDEX.AFE_VOICE_PORT_ID_RX, 7u }, { TABLE_INDEX.MODULE, 0x10u }, { TABLE_INDEX.PARAM, 0x20u },
            };
            // Both models are held to the same conversion rule with the same input.
            foreach (object model in new object[] { new RTCModel(), new OnlineModel(null) })
            {
                object[] args = { RTC_MODULE_TYPE.AFE, ids, false, null };
                List<uint> sent = (List<uint>)model.GetType().GetMethod("ConvertIndicesMapToList", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(model, args);
                // The zero TX port does not appear in the list, so the list is the RX port 7, then
                // the module and the parameter.
                Assert.Equal(new uint[] { 7, 0x10, 0x20 }, sent);
            }
        }

        [Fact]
        public void ASaveThatCannotStoreAPhoneValueSaysSoAndKeepsTheValue()
        {
            // The phone holds a value for a global entry that the workspace lacks.
            Phone phone = new Phone();
            // Unlike the heap in the earlier test, the second entry here is 0x201.
            phone.Heap[0xC] = new List<uint> { 0x100, 0x201 };
            OnlineModel model = Online("", phone);
            Call(model, "UpdateSessionWithPhoneHeapData", new object[] { null });

            // The save must report failure because that value cannot be stored.
            Assert.Equal(RESULT.FAILURE, model.SaveFile().Result);

            bool modified, heapData;
            model.IsSessionModified(out modified, out heapData);
            // After the failed save, the session still flags phone heap data, so that data is not
            // dropped.
            Assert.True(heapData);
        }

        [Fact]
        public void AVoiceTopologyTheSessionDoesNotKnowStillNamesTheNode()
        {
            OnlineModel model = Online("", new Phone());
            // A DEVICE element carries a topology ID and the Is_Topology flag, but no name.
            XmlNode node = new XmlDocument().CreateElement("DEVICE");
            ((XmlElement)node).SetAttribute("ID", "0x00012345");
            ((XmlElement)node).SetAttribute("Is_Topology", "true");

            model.AppendCOPPModulesXmlForVoiceUsecase(ref node);

            // The topology ID is copied from the ID attribute into TopID unchanged.
            Assert.Equal("0x00012345", ((XmlElement)node).GetAttribute("TopID"));
            // Only the presence of a name attribute is checked, not its value.
            Assert.True(((XmlElement)node).HasAttribute("name"));
        }
    }
}
