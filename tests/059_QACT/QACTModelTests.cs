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

            QACTRESULT result = controller.GetData(0xC, new PrimaryIndices(0x100u), new SecondaryIndices(0x200u), out data);

            Assert.Equal(RESULT.FAILURE, result.Result);
            Assert.Null(data);
        }

        // A phone over the MSM transport, which has no stand-in here: it answers the heap and data
        // requests from the entries it holds and notes the batch sets it is sent.
        private class Phone : RealProxy
        {
            public Dictionary<uint, List<uint>> Heap = new Dictionary<uint, List<uint>>();
            public List<Tuple<uint, uint[][]>> BatchSets = new List<Tuple<uint, uint[][]>>();

            public Phone() : base(typeof(IMSM_ConnectionPlugin)) { }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                object[] args = call.Args;
                List<uint> entries;
                if (call.MethodName == "GetHeapEntriesForTable")
                    args[1] = Heap.TryGetValue((uint)args[0], out entries) ? entries : new List<uint>();
                else if (call.MethodName == "GetACDBData")
                    args[2] = ((uint[])args[1]).SelectMany(BitConverter.GetBytes).ToArray();
                else if (call.MethodName == "BatchSetOnline")
                    BatchSets.Add(Tuple.Create((uint)args[0], (uint[][])args[2]));
                else
                    throw new NotSupportedException(call.MethodName);
                return new ReturnMessage(new CPResult(CPResult.CP_RESULT_TYPE.INFO, CPResult.CP_RESULT.TC_SUCCESS, ""), args, args.Length, call.LogicalCallContext, call);
            }
        }

        // An online model on a workspace with the given tables, talking to the phone.
        private static OnlineModel Online(string tables, Phone phone)
        {
            string wsp = WorkspaceOpenTests.WriteWorkspace(WorkspaceOpenTests.NewFolder(), "7",
                WorkspaceOpenTests.Definitions.Replace("</TABLE_LIST>", tables + "</TABLE_LIST>"), ACDBV3FileTests.WriteGlobalFile(2, false, 9));
            OnlineModel model = new OnlineModel(null);
            model.OpenFile(wsp);
            typeof(OnlineModel).GetField("m_TargetCommunicator", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(model, phone.GetTransparentProxy());
            return model;
        }

        private static void Call(OnlineModel model, string method, params object[] args)
        {
            typeof(OnlineModel).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(model, args);
        }

        [Fact]
        public void WithNoProgressListenerTheConnectionReadsThePhoneHeap()
        {
            Phone phone = new Phone();
            phone.Heap[0xC] = new List<uint> { 0x100, 0x200 };
            OnlineModel model = Online("", phone);

            // The connection passes its progress event, which is null while nobody listens.
            Call(model, "UpdateSessionWithPhoneHeapData", new object[] { null });

            bool modified, heapData;
            model.IsSessionModified(out modified, out heapData);
            Assert.True(heapData);
        }
    }
}
