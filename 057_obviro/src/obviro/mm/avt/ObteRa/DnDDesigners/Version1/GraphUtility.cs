/*==============================================================================
This file contains utility functions for TopologyDesignerController
==============================================================================*/
using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.DragNDropGraphControl.Interfaces;
using obviro.mm.avt.DragNDropGraphControl.Controls;
using System.Windows.Controls;
using obviro.mm.avt.DragNDropGraphControl.Enums;
using obviro.mm.avt.UtilityLib.Enums;

namespace obviro.mm.avt.ObteRa.DnDDesigners.Version1
{
    /// <summary>
    /// Builds the graph control's nodes and connections from a topology and decides whether a drawn
    /// graph forms one valid chain.
    /// </summary>
    internal static class GraphUtility
    {
        /// <summary>
        /// This method returns a list of nodes and connections which can be directly bound to the GraphControl
        /// </summary>
        public static void GetGraphDefinitionFromTopologyDefinition(
                                ITopologyDefinition topologyDefinition,
                                IList<IModuleDefinition> moduleDefinitionsList,
                                List<uint> disabledModules,     
                                out IGraphInfo graphInfo)
        {
            List<INode> nodesList = new List<INode>();
            
            //Create graph nodes from the module sequence list
            foreach (IModuleDescription modDesc in topologyDefinition.ModuleList)
            {
                IModuleDefinition modDef;

                //It's possible that modDesc isn't in the moduleDefinitionList because sometimes
                //topologyDefinition could have modules that are not found in the libs
                modDef = moduleDefinitionsList.FirstOrDefault(item => item.ModuleId == modDesc.ModuleId);

                // The topology's own module name is the fallback label when the module is missing
                // from the libraries or has an empty display name.
                string moduleDisplayName = modDesc.ModuleName;
                if (modDef != null && !string.IsNullOrEmpty(modDef.ModuleDisplayName))
                {
                    moduleDisplayName = modDef.ModuleDisplayName;
                }

                // A module counts as required unless its id is in disabledModules; the match is by
                // module id only, so every instance of that module is marked.
                bool isModRequired = true;
                if (disabledModules.Contains(modDesc.ModuleId))
                {
                    isModRequired = false;
                }

                // Only modules that also appear in the sequence list get a node. A module that is
                // listed but not sequenced is left out of the graph.
                ModuleSequenceInfo modSequenceInfo = topologyDefinition.ModuleSequenceList.FirstOrDefault(item => item.ModuleId == modDesc.ModuleId && item.InstanceId == modDesc.InstanceId);

                if (modSequenceInfo != null)
                {
                    nodesList.Add(GetGraphNode(modDesc, modSequenceInfo, isModRequired, moduleDisplayName));
                }
            }

            //Create graph connections from module sequence list
            List<IConnection> connectionsList = new List<IConnection>();

            // The sequence list order defines the chain, so entry i is connected to entry i+1. A
            // list of n entries gives n-1 connections, and a list with zero or one entries gives
            // none.
            for (int i = 0; i < topologyDefinition.ModuleSequenceList.Count - 1; ++i)
            {
                //Create one connection at a time
                ModuleSequenceInfo modseq1 = topologyDefinition.ModuleSequenceList[i];
                ModuleSequenceInfo modseq2 = topologyDefinition.ModuleSequenceList[i + 1];

                // This returns null when a sequence entry has no matching node, and no connection
                // is made for that pair.
                INode srcNode = FindNode(modseq1, nodesList);
                INode destNode = FindNode(modseq2, nodesList);
                if (srcNode == null || destNode == null)
                {
                    continue;
                }

                // Every node is built with exactly one input port and one output port, so index 0
                // is the only port on each side.
                ConnectionListBoxItem connItem = new ConnectionListBoxItem(srcNode, srcNode.OutputPorts[0], destNode, destNode.InputPorts[0]);
                connectionsList.Add(connItem);
            }

            graphInfo = new GraphInfo(nodesList, connectionsList);
            
            //Set the display text on the graph control
            graphInfo.DisplayText = topologyDefinition.TopologyName;
        }

        /// <summary>
        /// This method returns an INode object from the content, tag and id
        /// </summary>
        public static INode GetGraphNode(IModuleDescription moduleDescription, ModuleSequenceInfo moduleSequenceInfo, 
            bool isModRequired, string moduleDisplayName)
        {
            //Get a Guid from the module id
            uint[] uintArray = new uint[1];
            // The node Guid comes from the MD5 of the module id's bytes, so it is the same for
            // that id in every run. Instances of the same module share one Guid.
            uintArray[0] = moduleDescription.ModuleId;
            byte[] byteArray = ConverterUtils.ConvertUInt32ArrayToBytes(uintArray);
            byte[] checkSum = GlobalMD5Hash.Md5CryptoServiceObj.ComputeHash(byteArray);
            // An MD5 digest is 16 bytes, which is exactly the length the Guid byte constructor
            // needs.
            Guid guid = new Guid(checkSum);

            INode node = NodesFactory.GetNodeInstance(guid, Shapes.Rounded);
            string moduleName = moduleDescription.ModuleName;

            node.Content = new ModuleInfoNodeCtrl(moduleDisplayName, moduleDescription.VocoderModuleType, isModRequired);
            node.Tag = new ModuleNodeTag(moduleSequenceInfo, moduleDescription);

            Control ctrl = node.GetControl();
            ctrl.Width = 120d;
            ctrl.Height = 80d;

            ConnectionPort inPort = new ConnectionPort();
            ConnectionPort outPort = new ConnectionPort();

            // Automation ids are keyed by module id only, so several instances of the same module
            // get identical port ids.
            inPort.AutomationId = "InPort_" + ConverterUtils.ConvertIDUInt32ToStr(moduleDescription.ModuleId);
            outPort.AutomationId = "OutPort_" + ConverterUtils.ConvertIDUInt32ToStr(moduleDescription.ModuleId);

            node.InputPorts.Add(inPort);
            node.OutputPorts.Add(outPort);

            return node;
        }

        /// <summary>
        /// Matches on module id plus instance id, because one module can appear several times in a
        /// topology. It returns null when no node matches.
        /// </summary>
        private static INode FindNode(ModuleSequenceInfo mid, List<INode> nodesList)
        {
            foreach (INode node in nodesList)
            {
                // The cast assumes every node was built by GetGraphNode, whose Tag is always a
                // ModuleNodeTag.
                ModuleNodeTag tag = (ModuleNodeTag)node.Tag;
                
                if (tag.ModuleDescription.ModuleId == mid.ModuleId &&
                    tag.ModuleDescription.InstanceId == mid.InstanceId)
                {
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// This method will determine whether the given graph is a valid graph
        /// </summary>
        public static bool IsValidGraph(IList<INode> topologicallySortedNodesList,
                                        IList<IConnection> connectionsList)
        {
            /*
            Graph is valid iff 
            a) 1 output port of the start node is connected to input port of next node
            b) Each output port of all the middle nodes contributes to exactly one connection
            c) Each input port of all the middle nodes recieves input from exactly one connection
            d) 1 input port of the end node is connected to ouptput port of the prev node
            Hence b) is a union of all the conditions in c) and d) thus we need only check for c) and d)
            */
            for(int i = 0; i < topologicallySortedNodesList.Count; i++)
            {
                INode currentNode = topologicallySortedNodesList[i];

                // The start node has no incoming connection to check, and the end node has no
                // outgoing one.
                if (i != 0)
                {
                    //Current iteration is not for the start node
                    //Check connections' contribution to the Input ports of the node
                    foreach (IPort connectionPort in currentNode.InputPorts)
                    {
                        IEnumerable<IConnection> connections = 
                                    connectionsList.Where(item => 
                                                            item.DestinationNode == currentNode &&
                                                            item.DestinationPort == connectionPort);

                        // Zero connections means the chain is broken at this port, and more than
                        // one means it fans in, so either count rejects the graph.
                        if (connections.Count() != 1)
                        {
                            return false;
                        }
                    }
                }

                // With a single node, both checks are skipped and the graph is valid. An empty
                // node list is also valid.
                if (i != topologicallySortedNodesList.Count - 1)
                {
                    //Current iteration is not for the end node
                    //Check connections' contribution to the Output ports of the node
                    foreach (IPort connectionPort in currentNode.OutputPorts)
                    {
                        IEnumerable<IConnection> connections =
                                    connectionsList.Where(item =>
                                                            item.SourceNode == currentNode &&
                                                            item.SourcePort == connectionPort);

                        if (connections.Count() != 1)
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
