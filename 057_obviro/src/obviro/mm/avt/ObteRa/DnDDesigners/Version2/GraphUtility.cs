/*
 * Builds a graph of display nodes and connections from a topology definition, and checks whether a
 * node list forms a fully connected chain. GetGraphDefinitionFromTopologyDefinition makes one node
 * per module through GetGraphNode, then links modules that are next to each other in the sequence
 * list. It finds each module's node through FindNode, which matches on the ModuleNodeTag that
 * GetGraphNode stores on each node. IsValidGraph runs separately on a node list that is already
 * sorted, and counts connections per port.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.DragNDropGraphControl;
using obviro.mm.avt.DragNDropGraphControl.Controls;
using obviro.mm.avt.DragNDropGraphControl.Enums;
using obviro.mm.avt.DragNDropGraphControl.Interfaces;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;

namespace obviro.mm.avt.ObteRa.DnDDesigners.Version2
{
    static class GraphUtility
    {
        /// <summary>
        /// Works in two passes: the first fills nodesList, the second adds connections between
        /// nodes from the first pass, so nodes must exist before any connection is made. The result
        /// is returned only through the out parameter.
        /// </summary>
        public static void GetGraphDefinitionFromTopologyDefinition(ITopologyDefinition topologyDefinition, Dictionary<DSP_TYPE, IList<IModuleDefinition>> moduleDefinitionsList, List<uint> disabledModules, out IGraphInfo graphInfo)
        {
            List<INode> nodesList = new List<INode>();
            List<IConnection> connectionsList = new List<IConnection>();

            foreach (IModuleDescription modDesc in topologyDefinition.ModuleList)
            {
                // A disabled module still gets a node; bConnect only reaches GetGraphNode as
                // isModRequired, where it goes to the node's content control.
                bool bConnect = true;
                if (disabledModules.Contains(modDesc.ModuleId))
                    bConnect = false;

                string moduleDisplayName = modDesc.ModuleName;
                // The sequence entry must match both ModuleId and InstanceId; a module with no
                // matching entry is never added as a node, because of the null check further down.
                ModuleSequenceInfo modSeqInfo = topologyDefinition.ModuleSequenceList.FirstOrDefault(item => { return (item.ModuleId == modDesc.ModuleId && item.InstanceId == modDesc.InstanceId); });
                DSP_TYPE procType = DSP_TYPE.UNKOWN;

                // ProcId values other than ADSP, MDSP or SDSP leave the type at UNKOWN. The
                // module is then kept only when the dictionary has an UNKOWN key.
                if (modSeqInfo != null && modSeqInfo.ProcId != null)
                {
                    if (modSeqInfo.ProcId == (byte)DSP_TYPE.ADSP)
                    {
                        procType = DSP_TYPE.ADSP;
                    }
                    else if (modSeqInfo.ProcId == (byte)DSP_TYPE.MDSP)
                    {
                        procType = DSP_TYPE.MDSP;
                    }
                    else if (modSeqInfo.ProcId == (byte)DSP_TYPE.SDSP)
                    {
                        procType = DSP_TYPE.SDSP;
                    }
                }

                if (moduleDefinitionsList.ContainsKey(procType))
                {
                    // The display name is looked up by ModuleId only, within the list for the
                    // module's processor type; a missing definition or an empty name keeps
                    // ModuleName.
                    IModuleDefinition moduleDef = moduleDefinitionsList[procType].FirstOrDefault(item => item.ModuleId == modDesc.ModuleId);
                    if (moduleDef != null && !string.IsNullOrEmpty(moduleDef.ModuleDisplayName))
                    {
                        moduleDisplayName = moduleDef.ModuleDisplayName;
                    }

                    if (modSeqInfo != null)
                        nodesList.Add(GetGraphNode(modDesc, modSeqInfo, bConnect, moduleDisplayName));
                }
            }

            // The bound Count - 1 means zero or one sequence entries give no connections. A pair
            // where either entry has no node is skipped, so for A, B, C with no node for B,
            // neither A-B nor B-C is linked.
            for (int i = 0; i < topologyDefinition.ModuleSequenceList.Count - 1; i++)
            {
                ModuleSequenceInfo current = topologyDefinition.ModuleSequenceList[i];
                ModuleSequenceInfo successor = topologyDefinition.ModuleSequenceList[i + 1];
                INode modSource = FindNode(current, nodesList);
                INode modDestination = FindNode(successor, nodesList);
                if (modSource == null || modDestination == null)
                    continue;
                // Connections follow ModuleSequenceList order: entry i links to entry i + 1
                // through the first output port and first input port, so a sequence of N modules
                // that all have nodes yields N - 1 connections.
                ConnectionListBoxItem connection = new ConnectionListBoxItem(modSource, modSource.OutputPorts[0], modDestination, modDestination.InputPorts[0]);
                connectionsList.Add(connection);
            }
            graphInfo = new GraphInfo(nodesList, connectionsList);
            graphInfo.DisplayText = topologyDefinition.TopologyName;
        }

        public static INode GetGraphNode(IModuleDescription moduleDescription, ModuleSequenceInfo moduleSequenceInfo, bool isModRequired, string moduleDisplayName)
        {
            uint[] tmp = new uint[1];
            tmp[0] = moduleDescription.ModuleId;
            // ModuleId is turned into bytes and hashed with MD5, giving the 16 bytes the Guid
            // constructor needs; the same ModuleId always gives the same Guid, whatever its
            // InstanceId.
            byte[] hash = GlobalMD5Hash.Md5CryptoServiceObj.ComputeHash(ConverterUtils.ConvertUInt32ArrayToBytes(tmp));

            INode node = NodesFactory.GetNodeInstance(new Guid(hash), Shapes.Rectangle);
            string displayName = moduleDescription.ModuleName;
            node.Content = new ModuleInfoNodeCtrl(moduleDisplayName, moduleDescription.VocoderModuleType, isModRequired);
            // FindNode reads this tag back to match sequence entries to nodes.
            node.Tag = new ModuleNodeTag(moduleSequenceInfo, moduleDescription);
            System.Windows.Controls.Control ctrl = node.GetControl();
            ctrl.Width = 120;
            ctrl.Height = 80;
            // Each node gets exactly one input and one output port, which is why the connection
            // code can index both at [0].
            ConnectionPort inPort = new ConnectionPort();
            ConnectionPort outPort = new ConnectionPort();
            inPort.AutomationId = "InPort_" + ConverterUtils.ConvertIDUInt32ToStr(moduleDescription.ModuleId);
            outPort.AutomationId = "OutPort_" + ConverterUtils.ConvertIDUInt32ToStr(moduleDescription.ModuleId);
            node.InputPorts.Add(inPort);
            node.OutputPorts.Add(outPort);

            return node;
        }

        /// <summary>
        /// Linear search that returns the first node whose tag matches both ModuleId and
        /// InstanceId, or null when none does.
        /// </summary>
        private static INode FindNode(ModuleSequenceInfo mid, List<INode> nodesList)
        {
            INode nodeToReturn = null;

            foreach (INode node in nodesList)
            {
                ModuleNodeTag tag = node.Tag as ModuleNodeTag;
                if (tag.ModuleDescription.ModuleId == mid.ModuleId &&
                    tag.ModuleDescription.InstanceId == mid.InstanceId)
                {
                    nodeToReturn = node;
                    break;
                }
            }

            return nodeToReturn;
        }

        /// <summary>
        /// Returns true when every node except the first has exactly one connection into each input
        /// port, and every node except the last has exactly one connection out of each output port.
        /// For A, B, C linked A→B and B→C, each checked port counts 1, so the result is true. The
        /// first node's inputs and the last node's outputs are not checked, and an empty list
        /// returns true.
        /// </summary>
        public static bool IsValidGraph(IList<INode> topologicallySortedNodesList, IList<IConnection> connectionsList)
        {
            for (int i = 0; i < topologicallySortedNodesList.Count; i++)
            {
                INode currentNode = topologicallySortedNodesList[i];
                if (i != 0)
                {
                    foreach (IPort connectionPort in currentNode.InputPorts)
                    {
                        var connectionResult = from item in connectionsList
                                               where item.DestinationNode == currentNode && item.DestinationPort == connectionPort
                                               select item;

                        // Count != 1 rejects both an unconnected port (0) and a port with two or
                        // more connections, so a duplicate A→B also returns false.
                        if (connectionResult.Count() != 1)
                        {
                            return false;
                        }

                    }
                }
                if (i != topologicallySortedNodesList.Count - 1)
                {
                    foreach (IPort connectionPort in currentNode.OutputPorts)
                    {
                        var connectionResult = from item in connectionsList
                                               where item.SourceNode == currentNode && item.SourcePort == connectionPort
                                               select item;

                        if (connectionResult.Count() != 1)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }
    }
}
