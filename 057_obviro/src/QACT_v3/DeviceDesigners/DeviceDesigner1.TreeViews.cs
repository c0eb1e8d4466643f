/*
 * Builds the device designer's lookup data from XML. InitializeTreeViews walks each
 * device-property node once: it records the device ID, fills in a default name when one is
 * missing, adds a tree node tagged with the XML node, and collects each kind of device pair as
 * "first&second" strings in separate lists. InitializeDevCatergoryComboBox fills a
 * category-to-instance-ID dictionary from the designer definition XML and lists its categories
 * after a placeholder entry. The BeforeSelect handler locks the tree's selection while a device is
 * being added.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace QACT_v3.DeviceDesigners
{
    public partial class DeviceDesigner1 : BaseDeviceDesigner
    {
        /// <summary>
        /// Populate the TreeViews with device names and pair info
        /// </summary>
        private void InitializeTreeViews()
        {
            // Without property XML, every list below keeps whatever it held before, and the tree
            // is left untouched.
            if (m_devPrptyListXml == null)
            {
                return;
            }
            // Each list is rebuilt on every call, so pairs from a previous load are dropped rather
            // than merged.
            m_devPairList = new List<string>();
            m_ANCdevPairList = new List<string>();
            m_AANCdevPairList = new List<string>();
            m_AudioECRecorddevPairList = new List<string>();
            m_AudioECRecorddevPairList_txtoany = new List<string>();
            m_APQMDMdevPairList = new List<string>();
            m_loadedDevIDList = new List<string>();
            m_spkrProtFbDevPairList = new List<string>();
            m_AVSyncDelayList = new SortedDictionary<string,string>();
            TreeNode t_rootNode;
            TreeNode t_treeNode = null;

            t_rootNode = deviceTreeView.Nodes.Add("Device_List");
            foreach (XmlNode t_devPrptyNode in m_devPrptyListXml)
            {
                // save top-level "Device ID" nodes as TreeView and add to m_loadedDevIDList
                t_treeNode = null;
                // Every device node is expected to carry an ID attribute; this value becomes the
                // device's half of every pair built below.
                string t_devID = t_devPrptyNode.Attributes["ID"].Value;
                m_loadedDevIDList.Add(t_devID);
                // add "name" attribute if missing
                string t_devName = "";
                if (((XmlElement)t_devPrptyNode).HasAttribute("name"))
                {
                    t_devName = t_devPrptyNode.Attributes["name"].Value;
                }
                else
                {
                    // For example, ID "SPKR" with no name becomes "NewDevice_SPKR", and the name
                    // is written back into the XML node itself.
                    t_devName = "NewDevice_" + t_devID;
                    ((XmlElement)t_devPrptyNode).SetAttribute("name", t_devName);
                    // also add other attributes if missing
                    if (!((XmlElement)t_devPrptyNode).HasAttribute("paramID"))
                    {
                        // The paramID default is only added when the name was also missing. It is
                        // written as "0x" plus eight uppercase hex digits.
                        string paramID = "0x" + (0x113B8).ToString("X8");
                        ((XmlElement)t_devPrptyNode).SetAttribute("paramID", paramID);
                    }
                }
                // The device name serves as both key and display text. Tag keeps the XML node so
                // later handlers can reach the device's properties from a selected tree node.
                t_treeNode = t_rootNode.Nodes.Add(t_devName, t_devName);
                t_treeNode.Tag = t_devPrptyNode;
                // save Device Pairs in list
                XmlNode t_device_pair = t_devPrptyNode.SelectSingleNode("DEVICE_PAIR");
                if (t_device_pair != null)
                {
                    foreach (XmlNode t_dev in t_device_pair.ChildNodes)
                    {
                        string t_tgtID = t_dev.Attributes["ID"].Value;
                        // e.g. BTSCO&HFSPKR_TX
                        string t_devPair = t_devID + "&" + t_tgtID;
                        m_devPairList.Add(t_devPair);
                    }
                }
                // save ANC Device Pairs in list
                XmlNode t_ANCdevice_pair = t_devPrptyNode.SelectSingleNode("ANC_DEVICE_PAIR");
                if (t_ANCdevice_pair != null)
                {
                    foreach (XmlNode t_anc_dev in t_ANCdevice_pair.ChildNodes)
                    {
                        string t_ancID = t_anc_dev.Attributes["ID"].Value;
                        // ANC pairs are reversed: the child ID comes first and the current device
                        // second, so a device "SPKR" with ANC child "MIC" yields "MIC&SPKR".
                        string t_ancPair = t_ancID + "&" + t_devID;
                        m_ANCdevPairList.Add(t_ancPair);
                    }
                }
                // save AANC Device Pairs in list
                XmlNode t_AANCdevice_pair = t_devPrptyNode.SelectSingleNode("AANC_DEVICE_PAIR");
                if (t_AANCdevice_pair != null)
                {
                    foreach (XmlNode t_aanc_dev in t_AANCdevice_pair.ChildNodes)
                    {
                        string t_aancID = t_aanc_dev.Attributes["ID"].Value;
                        // AANC pairs use the same reversed order as ANC pairs.
                        string t_aancPair = t_aancID + "&" + t_devID;
                        m_AANCdevPairList.Add(t_aancPair);
                    }
                }
                // save Audio Echo Cancel Device Pairs in list
                XmlNode t_AudioECRecorddevice_pair = t_devPrptyNode.SelectSingleNode("AUDIO_REC_DEVICE_PAIR");
                if (t_AudioECRecorddevice_pair != null)
                {
                    if (((XmlElement)t_AudioECRecorddevice_pair).HasAttribute("UniquePairPolicy")
                        && ((XmlElement)t_AudioECRecorddevice_pair).Attributes["UniquePairPolicy"].Value == "true")
                    {
                        // The flag is only ever set to true here and never cleared. One "true" on
                        // any device keeps it on for the whole load.
                        m_UniquePairPolicy = true;
                    }

                    foreach (XmlNode t_AudioECRecorddev in t_AudioECRecorddevice_pair.ChildNodes)
                    {
                        string t_AudioECRecordID = t_AudioECRecorddev.Attributes["ID"].Value;
                        // e.g. HEADSET&BTSCO
                        string t_AudioECRecordPair = t_devID + "&" + t_AudioECRecordID;
                        m_AudioECRecorddevPairList.Add(t_AudioECRecordPair);
                    }
                }
                // save Audio Echo Cancel TX to Any RX Device Pairs in list
                XmlNode t_AudioECRecorddevice_pairtxtoany = t_devPrptyNode.SelectSingleNode("AUDIO_REC_DEVICE_PAIR_TXTOANY");
                if (t_AudioECRecorddevice_pairtxtoany != null)
                {
                    if (((XmlElement)t_AudioECRecorddevice_pairtxtoany).HasAttribute("UniquePairPolicy")
                        && ((XmlElement)t_AudioECRecorddevice_pairtxtoany).Attributes["UniquePairPolicy"].Value == "true")
                    {
                        // This shares the same flag as the record-pair block, so either element
                        // can turn it on.
                        m_UniquePairPolicy = true;
                    }

                    foreach (XmlNode t_AudioECRecorddev in t_AudioECRecorddevice_pairtxtoany.ChildNodes)
                    {
                        string t_AudioECRecordID = t_AudioECRecorddev.Attributes["ID"].Value;
                        // e.g. HEADSET&BTSCO
                        string t_AudioECRecordPair = t_devID + "&" + t_AudioECRecordID;
                        // This keeps the same device-first order as the record pairs, but goes
                        // into its own list.
                        m_AudioECRecorddevPairList_txtoany.Add(t_AudioECRecordPair);
                    }
                }

                // save APQ and MDM Device Pairs in list
                XmlNode t_APQ_MDMdevice_pair_list = t_devPrptyNode.SelectSingleNode("APQ_MDM_DEVICE_PAIR");
                if (t_APQ_MDMdevice_pair_list != null)
                {
                    foreach (XmlNode t_APQ_MDMdev in t_APQ_MDMdevice_pair_list.ChildNodes)
                    {
                        string t_APQ_MDMID = t_APQ_MDMdev.Attributes["ID"].Value;
                        // e.g. MI2S_RX&MI2S_TX
                        string t_APQ_MDMPair = t_devID + "&" + t_APQ_MDMID;
                        m_APQMDMdevPairList.Add(t_APQ_MDMPair);
                    }
                }

                // save Speaker Prot Feedback Device Pairs in list
                var t_spkrProt_FB_device_pair_list = t_devPrptyNode.SelectSingleNode("SPKR_PROT_FB_DEVICE_PAIR");
                if (t_spkrProt_FB_device_pair_list != null)
                {
                    foreach (XmlNode t_spkrProt_FB_devPair in t_spkrProt_FB_device_pair_list.ChildNodes)
                    {
                        string t_spkrProt_FB_devID = t_spkrProt_FB_devPair.Attributes["ID"].Value;
                        // e.g. SPKR_TX&SPKR
                        string t_spkrProt_FB_Pair = t_spkrProt_FB_devID + "&" + t_devID;
                        m_spkrProtFbDevPairList.Add(t_spkrProt_FB_Pair);
                    }
                }
 
            }

            // Sorting runs once, after every device has been added, and orders the nodes
            // alphabetically by their text.
            deviceTreeView.Sort();
            deviceTreeView.ExpandAll();
        }
        private void InitializeDevCatergoryComboBox()
        {
            // Maps each category name to the instance ID string of the first definition that names
            // it.
            m_devCategoryDic = new Dictionary<string, string>();
            foreach (XmlNode t_devThisNode in m_devDsgnrDefXml)
            {
                string t_catName = t_devThisNode.Attributes["category"].Value;
                // convert to string 00000000
                string t_idStr = t_devThisNode.Attributes["ID"].Value;
                // ulong.Parse reads the ID as a decimal string, not hex.
                ulong idHexVal = ulong.Parse(t_idStr);
                // The instance ID is the upper 32 bits. For example, ID "4294967297" (2^32 + 1)
                // gives an instance ID of 1.
                uint instanceID =  (uint)(idHexVal >> 32);
                string instanceIDStr = ConverterUtils.ConvertIDUInt32ToStr(instanceID);
                try
                {
                    // Definitions with an empty category are skipped, so they never appear in the
                    // combo box.
                    if (!t_catName.Equals(""))
                    {
                        // Dictionary.Add throws on a repeated category. The catch keeps the first
                        // instance ID seen, and later duplicates are ignored.
                        m_devCategoryDic.Add(t_catName, instanceIDStr);
                    }
                }
                catch (Exception)
                {
                    // skip if already there
                }
            }
            // The placeholder is added first so it sits at index 0, ahead of every category.
            devCategoryComboBox.Items.Add(STR_SELECT_ONE);
            foreach (string catID in m_devCategoryDic.Keys)
            {
                // Categories appear in the dictionary's enumeration order, not sorted.
                devCategoryComboBox.Items.Add(catID);
            }
        }

        private void deviceTreeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // don't allow selection to change while a new device is being added
            if (m_addingDevice && m_curDevTreeNode != null)
            {
                // Cancelling keeps the selection on the device being added. Once m_addingDevice is
                // false or no current node exists, selection changes go through again.
                e.Cancel = true;
            }
        }
    }
}
