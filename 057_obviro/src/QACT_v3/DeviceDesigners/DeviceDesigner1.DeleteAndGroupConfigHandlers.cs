/*
 * Keeps a device designer's in-memory device XML, its lists of '&'-joined pair strings and its
 * device tree in step when a device is renamed or deleted, and writes group device configuration
 * choices back into the XML. Renaming and deleting walk every child of m_devPrptyListXml and,
 * inside each one, seven pair blocks over six element names (DEVICE_PAIR, ANC, AANC, AUDIO_REC
 * twice, APQ_MDM, SPKR_PROT_FB). Each block changes both the XML children and a matching list
 * field. m_addingDevice is shared state: both paths skip that work while it is set, and both clear
 * it. Most configuration handlers map a combo box's display text back to a stored key, set the
 * item's value attribute, flag three ancestors as Edited and then call
 * UpdateGroupDeviceConfigDeviceProperties, while the KeyUp handlers send the Delete key to the
 * matching delete handler.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace QACT_v3.DeviceDesigners
{
    public partial class DeviceDesigner1 
        : BaseDeviceDesigner
    {
        #region UpdateDeviceIDChanges
        /// <summary>
        /// Replaces olddevID with newdevID wherever a pair block refers to it: in the ID attribute
        /// of each matching XML child, and in each whole '&amp;'-separated token of the matching
        /// list entry. IDs are compared as exact, case-sensitive strings, so "0x1A" and "0x1a"
        /// count as different devices. Nothing is renamed without a selected device node, and while
        /// m_addingDevice is set the call only clears that flag.
        /// </summary>
        private void UpdateDeviceIDchanges(String newdevID, String olddevID)
        {
            // With no current device tree node the method returns without touching the XML or the
            // lists, and m_addingDevice keeps its value.
            if (m_curDevTreeNode != null)
            {
                //If we are not generating new devices
                //Update deviceID for all device pairs touched by this Device change
                if (m_addingDevice == false)
                {
                    //for all instances of selected device, update deviceID
                    foreach (XmlNode acdbDevProperties in m_devPrptyListXml)
                    {
                        // Each child of m_devPrptyListXml is a properties node. Its DEVICE_PAIR
                        // element, if present, has children that each carry an ID attribute, and
                        // that attribute is read without a null check, so every child needs one.
                        XmlNode devPair = acdbDevProperties.SelectSingleNode("DEVICE_PAIR");

                        // A properties node without this element is skipped, and so is this
                        // block's list rewrite, because the list loop sits inside the null check.
                        if (null != devPair)
                        {
                            // Only attribute values change here and no child is removed, so
                            // walking backward gives the same result as walking forward.
                            for (int devPairIndex = devPair.ChildNodes.Count - 1;
                                 devPairIndex >= 0; devPairIndex--)
                            {
                                if (devPair.ChildNodes[devPairIndex].Attributes["ID"].Value
                                    == olddevID)
                                {
                                    // The child keeps its position and any other attributes; only
                                    // the text of its ID changes.
                                    devPair.ChildNodes[devPairIndex].Attributes["ID"].Value = newdevID;
                                }
                            }

                            //Find device pair with selected device
                            for (int dPairIndex = m_devPairList.Count - 1; dPairIndex >= 0; dPairIndex--)
                            {
                                // Contains is a plain substring test, so it only pre-filters. The
                                // entry "0x10&0x2" passes for olddevID "0x1", but the token check
                                // below leaves it unchanged, because no token equals "0x1".
                                if ( (m_devPairList[dPairIndex]).Contains(olddevID) )
                                {
                                    // strOut collects the rebuilt entry. It starts empty so that
                                    // the first token gets no leading '&'.
                                    string strOut = "";
                                    string str = m_devPairList[dPairIndex];
                                    // RemoveEmptyEntries drops empty tokens, so a stored "A&&B",
                                    // or an entry ending in '&', comes back as "A&B" once it is
                                    // rewritten.
                                    string[] sArray = str.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
                                    // Rebuilds the entry token by token, putting '&' after every
                                    // token except the last. For "0x1&0x2" with olddevID "0x2" and
                                    // newdevID "0x9", j=0 gives "0x1&" and j=1, the last, appends
                                    // "0x9", giving "0x1&0x9".
                                    for (int j = 0; j < sArray.Length; ++j )
                                    {
                                        if( sArray[j] == olddevID )
                                        {
                                            strOut += (j == sArray.Length-1) ? newdevID : newdevID + "&";
                                        }
                                        else
                                        {
                                            strOut += (j == sArray.Length-1) ? sArray[j] : sArray[j] + "&";
                                        }
                                    }
                                    // The rebuilt string goes back at the same index, so the list
                                    // keeps its order and length. This loop runs once for every
                                    // properties node that has the element. After the first pass
                                    // no token equals olddevID unless the two IDs are equal, so
                                    // later passes write back unchanged strings.
                                    m_devPairList[dPairIndex] = strOut;
                                }
                            }
                            
                        } //devPair 




                        // Same two-step rename for the ANC_DEVICE_PAIR element and
                        // m_ANCdevPairList, with the same substring pre-filter and token rebuild
                        // as the DEVICE_PAIR block.
                        XmlNode ancDevPair = acdbDevProperties.SelectSingleNode("ANC_DEVICE_PAIR");

                        if (null != ancDevPair)
                        {
                            for (int devPairIndex = ancDevPair.ChildNodes.Count - 1;
                                 devPairIndex >= 0; devPairIndex--)
                            {
                                if (ancDevPair.ChildNodes[devPairIndex].Attributes["ID"].Value
                                    == olddevID)
                                {
                                    ancDevPair.ChildNodes[devPairIndex].Attributes["ID"].Value = newdevID;
                                }
                            }

                            //Find device pair with selected device
                            for (int dPairIndex = m_ANCdevPairList.Count - 1; dPairIndex >= 0; dPairIndex--)
                            {
                                // As above, only whole tokens are swapped. With olddevID "0x3" and
                                // newdevID "0x7", the entry "0x3&0x30" becomes "0x7&0x30".
                                if ((m_ANCdevPairList[dPairIndex]).Contains(olddevID))
                                {
                                    string strOut = "";
                                    string str = m_ANCdevPairList[dPairIndex];
                                    string[] sArray = str.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
                                    for (int j = 0; j < sArray.Length; ++j)
                                    {
                                        if (sArray[j] == olddevID)
                                        {
                                            strOut += (j == sArray.Length - 1) ? newdevID : newdevID + "&";
                                        }
                                        else
                                        {
                                            strOut += (j == sArray.Length - 1) ? sArray[j] : sArray[j] + "&";
                                        }
                                    }
                                    m_ANCdevPairList[dPairIndex] = strOut;
                                }
                            }

                        } //device pair if for anc




                        // AANC_DEVICE_PAIR children and m_AANCdevPairList are renamed by the same
                        // rules. A missing element skips the list rewrite for this properties
                        // node.
                        XmlNode aancDevPair = acdbDevProperties.SelectSingleNode("AANC_DEVICE_PAIR");

                        if (null != aancDevPair)
                        {
                            for (int aancDevPairIndex = aancDevPair.ChildNodes.Count - 1;
                                 aancDevPairIndex >= 0; aancDevPairIndex--)
                            {
                                if (aancDevPair.ChildNodes[aancDevPairIndex].Attributes["ID"].Value
                                    == olddevID)
                                {
                                    aancDevPair.ChildNodes[aancDevPairIndex].Attributes["ID"].Value = newdevID;
                                }
                            }

                            //Find device pair with selected device
                            for (int dPairIndex = m_AANCdevPairList.Count - 1; dPairIndex >= 0; dPairIndex--)
                            {
                                // The substring pre-filter and token rebuild match the DEVICE_PAIR
                                // block, so the list keeps its length and order.
                                if ((m_AANCdevPairList[dPairIndex]).Contains(olddevID))
                                {
                                    string strOut = "";
                                    string str = m_AANCdevPairList[dPairIndex];
                                    string[] sArray = str.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
                                    for (int j = 0; j < sArray.Length; ++j)
                                    {
                                        if (sArray[j] == olddevID)
                                        {
                                            strOut += (j == sArray.Length - 1) ? newdevID : newdevID + "&";
                                        }
                                        else
                                        {
                                            strOut += (j == sArray.Length - 1) ? sArray[j] : sArray[j] + "&";
                                        }
                                    }
                                    m_AANCdevPairList[dPairIndex] = strOut;
                                }
                            }

                        } //device pair if for aanc





                        // The AUDIO_REC_DEVICE_PAIR element pairs with m_AudioECRecorddevPairList
                        // here; the children's ID attributes and the list's tokens are renamed the
                        // same way as above.
                        XmlNode audioRecorddevPair = acdbDevProperties.SelectSingleNode("AUDIO_REC_DEVICE_PAIR");

                        if (null != audioRecorddevPair)
                        {
                            for (int audioRecorddevPairIndex = audioRecorddevPair.ChildNodes.Count - 1;
                                 audioRecorddevPairIndex >= 0; audioRecorddevPairIndex--)
                            {
                                if (audioRecorddevPair.ChildNodes[audioRecorddevPairIndex].Attributes["ID"].Value
                                    == olddevID)
                                {
                                    audioRecorddevPair.ChildNodes[audioRecorddevPairIndex].Attributes["ID"].Value = newdevID;
                                }
                            }

                            //Find device pair with selected device
                            for (int dPairIndex = m_AudioECRecorddevPairList.Count - 1; dPairIndex >= 0; dPairIndex--)
                            {
                                // Each entry that holds olddevID as a substring is rebuilt in
                                // place; the others are left as they are.
                                if ((m_AudioECRecorddevPairList[dPairIndex]).Contains(olddevID))
                                {
                                    string strOut = "";
                                    string str = m_AudioECRecorddevPairList[dPairIndex];
                                    string[] sArray = str.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
                                    for (int j = 0; j < sArray.Length; ++j)
                                    {
                                        if (sArray[j] == olddevID)
                                        {
                                            strOut += (j == sArray.Length - 1) ? newdevID : newdevID + "&";
                                        }
                                        else
                                        {
                                            strOut += (j == sArray.Length - 1) ? sArray[j] : sArray[j] + "&";
                                        }
                                    }
                                    m_AudioECRecorddevPairList[dPairIndex] = strOut;
                                }
                            }
                        } //device pair if for audio ec record






                        // Selects the same AUDIO_REC_DEVICE_PAIR element as the block above, whose
                        // children were already renamed. Its attribute loop therefore finds no
                        // child still equal to olddevID unless the two IDs are equal, and the new
                        // work in this block is the rewrite of m_AudioECRecorddevPairList_txtoany.
                        XmlNode audioRecorddevPair_txtoany = acdbDevProperties.SelectSingleNode("AUDIO_REC_DEVICE_PAIR");

                        if (null != audioRecorddevPair_txtoany)
                        {
                            for (int audioRecorddevPairIndex_txtoany = audioRecorddevPair_txtoany.ChildNodes.Count - 1;
                                 audioRecorddevPairIndex_txtoany >= 0; audioRecorddevPairIndex_txtoany--)
                            {
                                if (audioRecorddevPair_txtoany.ChildNodes[audioRecorddevPairIndex_txtoany].Attributes["ID"].Value
                                    == olddevID)
                                {
                                    audioRecorddevPair_txtoany.ChildNodes[audioRecorddevPairIndex_txtoany].Attributes["ID"].Value = newdevID;
                                }
                            }

                            //Find device pair with selected device
                            for (int dPairIndex = m_AudioECRecorddevPairList_txtoany.Count - 1; dPairIndex >= 0; dPairIndex--)
                            {
                                // m_AudioECRecorddevPairList_txtoany is rewritten only when the
                                // AUDIO_REC_DEVICE_PAIR element exists on this properties node.
                                if ((m_AudioECRecorddevPairList_txtoany[dPairIndex]).Contains(olddevID))
                                {
                                    string strOut = "";
                                    string str = m_AudioECRecorddevPairList_txtoany[dPairIndex];
                                    string[] sArray = str.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
                                    for (int j = 0; j < sArray.Length; ++j)
                                    {
                                        if (sArray[j] == olddevID)
                                        {
                                            strOut += (j == sArray.Length - 1) ? newdevID : newdevID + "&";
                                        }
                                        else
                                        {
                                            strOut += (j == sArray.Length - 1) ? sArray[j] : sArray[j] + "&";
                                        }
                                    }
                                    m_AudioECRecorddevPairList_txtoany[dPairIndex] = strOut;
                                }
                            }
                        } //device pair if for audio ec record to any 





                        // APQ_MDM_DEVICE_PAIR children and m_APQMDMdevPairList get the same rename
                        // as the blocks above.
                        XmlNode apqMdmDevPair = acdbDevProperties.SelectSingleNode("APQ_MDM_DEVICE_PAIR");

                        if (null != apqMdmDevPair)
                        {
                            for (int apqMdmDevPairIndex = apqMdmDevPair.ChildNodes.Count - 1;
                                 apqMdmDevPairIndex >= 0; apqMdmDevPairIndex--)
                            {
                                if (apqMdmDevPair.ChildNodes[apqMdmDevPairIndex].Attributes["ID"].Value
                                    == olddevID)
                                {
                                    apqMdmDevPair.ChildNodes[apqMdmDevPairIndex].Attributes["ID"].Value = newdevID;
                                }
                            }

                            //Find device pair with selected device
                            for (int dPairIndex = m_APQMDMdevPairList.Count - 1; dPairIndex >= 0; dPairIndex--)
                            {
                                // Entries in m_APQMDMdevPairList keep their position; only the
                                // matching tokens change.
                                if ((m_APQMDMdevPairList[dPairIndex]).Contains(olddevID))
                                {
                                    string strOut = "";
                                    string str = m_APQMDMdevPairList[dPairIndex];
                                    string[] sArray = str.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
                                    for (int j = 0; j < sArray.Length; ++j)
                                    {
                                        if (sArray[j] == olddevID)
                                        {
                                            strOut += (j == sArray.Length - 1) ? newdevID : newdevID + "&";
                                        }
                                        else
                                        {
                                            strOut += (j == sArray.Length - 1) ? sArray[j] : sArray[j] + "&";
                                        }
                                    }
                                    m_APQMDMdevPairList[dPairIndex] = strOut;
                                }
                            }
                        } //device pair if for APQ-MDM mapping


                        // SpkrProtFB

                        XmlNode spkrProtFbDevPair = acdbDevProperties.SelectSingleNode("SPKR_PROT_FB_DEVICE_PAIR");

                        // The last block renames SPKR_PROT_FB_DEVICE_PAIR children and the tokens
                        // of m_spkrProtFbDevPairList under the same rules.
                        if (null != spkrProtFbDevPair)
                        {
                            for (int spkrProtFbDevPairIndex = spkrProtFbDevPair.ChildNodes.Count - 1;
                                 spkrProtFbDevPairIndex >= 0; spkrProtFbDevPairIndex--)
                            {
                                if (spkrProtFbDevPair.ChildNodes[spkrProtFbDevPairIndex].Attributes["ID"].Value
                                    == olddevID)
                                {
                                    spkrProtFbDevPair.ChildNodes[spkrProtFbDevPairIndex].Attributes["ID"].Value = newdevID;
                                }
                            }

                            //Find device pair with selected device
                            for (int dPairIndex = m_spkrProtFbDevPairList.Count - 1; dPairIndex >= 0; dPairIndex--)
                            {
                                // As in the other blocks, the Contains test only decides whether
                                // the entry is rebuilt; the exact token comparison decides what
                                // changes.
                                if ((m_spkrProtFbDevPairList[dPairIndex]).Contains(olddevID))
                                {
                                    string strOut = "";
                                    string str = m_spkrProtFbDevPairList[dPairIndex];
                                    string[] sArray = str.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
                                    for (int j = 0; j < sArray.Length; ++j)
                                    {
                                        if (sArray[j] == olddevID)
                                        {
                                            strOut += (j == sArray.Length - 1) ? newdevID : newdevID + "&";
                                        }
                                        else
                                        {
                                            strOut += (j == sArray.Length - 1) ? sArray[j] : sArray[j] + "&";
                                        }
                                    }
                                    m_spkrProtFbDevPairList[dPairIndex] = strOut;
                                }
                            }
                        } //device pair if for Spkr-Prot-FB to device mapping
                    }// for all Devices
                }//addingdevice==false
                else
                {
                    // While m_addingDevice is set the rename work is skipped entirely and the flag
                    // is cleared, so a later call for the same device takes the rename path.
                    m_addingDevice = false;
                }
            }//m_curDevTreeNode != null
        }//UpdateDeviceIDchanges
        #endregion

        #region deletButton_Click
        /// <summary>
        /// Deletes the selected device. A device with a NewDevice attribute is removed from
        /// m_devPrptyListXml, and any other device stays but gets DelDevice="true"; in both cases
        /// every pair block of every properties node loses the children and list entries that name
        /// it. The device is then dropped from two uint-keyed tables, its tree node is removed, and
        /// selection moves to a sibling or, with none left, to the root. The deletion is refused,
        /// with a message and no changes, when every DEVICE_PAIR list entry contains the device.
        /// </summary>
        private void deletButton_Click(object sender, EventArgs e)
        {
            // Without a selected device node the handler does nothing, so pressing Delete with
            // nothing selected is a no-op.
            if (m_curDevTreeNode != null)
            {
                // The tree node's Tag holds the device's XmlNode. Its ID attribute is the string
                // compared against pair children and list tokens in every block below.
                XmlNode curDevXmlNode = (XmlNode)m_curDevTreeNode.Tag;
                String devID = curDevXmlNode.Attributes["ID"].Value;
                
                // devID_int is the key for the two tables cleared further down. It stays 0 when a
                // device being added has no ID yet.
                uint devID_int = 0;
                // An empty ID is accepted only while a device is being added. For an existing
                // device it throws before anything is changed.
                if (String.IsNullOrEmpty(devID) )
                {
                    if (!m_addingDevice)
                        throw new Exception("Device Id is null or empty");
                    else
                        //For new devices, can't call ConvertIDStrTouint32
                        devID_int = 0;
                }
                else
                    devID_int = ConverterUtils.ConvertIDStrToUInt32(devID);
                
                // Pair cleanup runs only for a device that is not being added. A device being
                // added goes to the else branch, which only clears the flag.
                if (m_addingDevice == false)
                {
                    //If new device was generated but device designer canceled (without OK), 
                    //just remove the xml node from the XmlNode, otherwise mark it deleted
                    if (curDevXmlNode.Attributes["NewDevice"] != null)
                    {
                        // A device that carries NewDevice is taken out of the document outright.
                        // Any exception from RemoveChild, such as one for a node that is not a
                        // child of m_devPrptyListXml, is caught, and the handler carries on.
                        try
                        {
                            m_devPrptyListXml.RemoveChild(curDevXmlNode);
                        }
                        catch (Exception ex)
                        { }
                    }
                    else
                    {
                        //First check if this device is in the device pair list
                        //if we are deleting the last device in any device pair, make sure that we warn the user and cancel the deletion, as we need at least 1 device pair per ACDB file.
                        Boolean foundID = true;
                        // foundID starts true and turns false at the first entry whose '&' tokens
                        // lack devID, so it stays true only when every DEVICE_PAIR entry contains
                        // the device. Example: with entries "A&B" and "A&C" and devID "A" it stays
                        // true and the deletion is blocked; adding "B&C" lets the deletion go
                        // ahead. An empty list also leaves it true.
                        foreach (string str in m_devPairList)
                        {
                            if (Array.IndexOf(str.Split('&'), devID) < 0)
                                foundID = false;
                        }
                        if (foundID == true)
                        {
                            System.Windows.Forms.MessageBox.Show("Cannot delete this device. Deleting this device will cause zero device pair in ACDBs. There should be at least one device pair.", "Warning",
                                System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                            // Returning here leaves the XML, the maps and the tree exactly as
                            // they are at this point.
                            return;
                        }

                        ((XmlElement)curDevXmlNode).SetAttribute("DelDevice", "true");
                    }

                    // This loop runs for both kinds of deletion and removes references to devID
                    // from every properties node still under m_devPrptyListXml.
                    foreach (XmlNode acdbDevProperties in m_devPrptyListXml)
                    {
                        XmlNode devPair = acdbDevProperties.SelectSingleNode("DEVICE_PAIR");

                        if (null != devPair)
                        {
                            // Walking backward lets RemoveChild shift later siblings down without
                            // any being skipped. Removing index 3 of 5 leaves indices 0 to 2,
                            // which are still to be visited, where they were.
                            for (int devPairIndex = devPair.ChildNodes.Count - 1;
                                 devPairIndex >= 0; devPairIndex--)
                            {
                                // Matching is exact on the ID string, and every child naming devID
                                // is removed, not just the first.
                                if (devPair.ChildNodes[devPairIndex].Attributes["ID"].Value
                                    == devID)
                                {
                                    // Edited="true" is set on the pair element and on its
                                    // properties node. SetAttribute replaces an existing value, so
                                    // several removals still leave a single attribute.
                                    devPair.RemoveChild(devPair.ChildNodes[devPairIndex]);
                                    ((XmlElement)devPair).SetAttribute("Edited", "true");
                                    ((XmlElement)acdbDevProperties).SetAttribute("Edited", "true");
                                }
                            }

                            //Find device pair with selected device, delete it.
                            for (int dPairIndex = m_devPairList.Count - 1; dPairIndex >= 0; dPairIndex--)
                            {
                                // Any entry that holds devID as a whole '&'-separated token is
                                // dropped whole.
                                if (Array.IndexOf((m_devPairList[dPairIndex]).Split('&'), devID) >= 0)
                                {
                                    // Removing by index while counting down keeps the lower
                                    // indices, still to be visited, valid. This list loop runs
                                    // once for every properties node that has the element, and
                                    // later passes find nothing left to remove.
                                    m_devPairList.RemoveAt(dPairIndex);
                                }
                            }
                        }//devPair

                        // The ANC_DEVICE_PAIR children naming devID are removed, and every
                        // m_ANCdevPairList entry containing it is dropped.
                        XmlNode ancDevPair = acdbDevProperties.SelectSingleNode("ANC_DEVICE_PAIR");

                        if (null != ancDevPair)
                        {
                            for (int ancDevPairIndex = ancDevPair.ChildNodes.Count - 1;
                                 ancDevPairIndex >= 0; ancDevPairIndex--)
                            {
                                if (ancDevPair.ChildNodes[ancDevPairIndex].Attributes["ID"].Value
                                    == devID)
                                {
                                    ancDevPair.RemoveChild(ancDevPair.ChildNodes[ancDevPairIndex]);
                                    ((XmlElement)ancDevPair).SetAttribute("Edited", "true");
                                    ((XmlElement)acdbDevProperties).SetAttribute("Edited", "true");
                                }
                            }

                            //Find device pair with selected device, delete it.
                            for (int dPairIndex = m_ANCdevPairList.Count - 1; dPairIndex >= 0; dPairIndex--)
                            {
                                // Tokens must match whole, unlike the Contains pre-filter in
                                // UpdateDeviceIDchanges. With devID "0x1", the entry "0x10&0x2" is
                                // kept.
                                if (Array.IndexOf((m_ANCdevPairList[dPairIndex]).Split('&'), devID) >= 0)
                                {
                                    m_ANCdevPairList.RemoveAt(dPairIndex);
                                }
                            }
                        }//ancDevPair





                        // AANC_DEVICE_PAIR and m_AANCdevPairList get the same removal, and matches
                        // are flagged Edited on both levels.
                        XmlNode aancDevPair = acdbDevProperties.SelectSingleNode("AANC_DEVICE_PAIR");
                        if (null != aancDevPair)
                        {
                            for (int aancDevPairIndex = aancDevPair.ChildNodes.Count - 1;
                                 aancDevPairIndex >= 0; aancDevPairIndex--)
                            {
                                if (aancDevPair.ChildNodes[aancDevPairIndex].Attributes["ID"].Value
                                    == devID)
                                {
                                    aancDevPair.RemoveChild(aancDevPair.ChildNodes[aancDevPairIndex]);
                                    ((XmlElement)aancDevPair).SetAttribute("Edited", "true");
                                    ((XmlElement)acdbDevProperties).SetAttribute("Edited", "true");
                                }
                            }

                            //Find device pair with selected device, delete it.
                            for (int dPairIndex = m_AANCdevPairList.Count - 1; dPairIndex >= 0; dPairIndex--)
                            {
                                // Any entry naming devID goes whole, so a pair with the deleted
                                // device leaves no partial entry behind.
                                if (Array.IndexOf((m_AANCdevPairList[dPairIndex]).Split('&'), devID) >= 0)
                                {
                                    m_AANCdevPairList.RemoveAt(dPairIndex);
                                }
                            }
                        }// aancDevPair









                        // Children of AUDIO_REC_DEVICE_PAIR naming devID are removed, and so are
                        // the matching m_AudioECRecorddevPairList entries.
                        XmlNode audioECRecorddevPair = acdbDevProperties.SelectSingleNode("AUDIO_REC_DEVICE_PAIR");

                        if (null != audioECRecorddevPair)
                        {
                            for (int audioECRecorddevPairIndex = audioECRecorddevPair.ChildNodes.Count - 1;
                                 audioECRecorddevPairIndex >= 0; audioECRecorddevPairIndex--)
                            {
                                if (audioECRecorddevPair.ChildNodes[audioECRecorddevPairIndex].Attributes["ID"].Value
                                    == devID)
                                {
                                    audioECRecorddevPair.RemoveChild(audioECRecorddevPair.ChildNodes[audioECRecorddevPairIndex]);
                                    ((XmlElement)audioECRecorddevPair).SetAttribute("Edited", "true");
                                    ((XmlElement)acdbDevProperties).SetAttribute("Edited", "true");
                                }
                            }

                            //Find device pair with selected device, delete it.
                            for (int dPairIndex = m_AudioECRecorddevPairList.Count - 1; dPairIndex >= 0; dPairIndex--)
                            {
                                // Counting down keeps RemoveAt from shifting entries that are
                                // still to be checked.
                                if (Array.IndexOf((m_AudioECRecorddevPairList[dPairIndex]).Split('&'), devID) >= 0)
                                {
                                    m_AudioECRecorddevPairList.RemoveAt(dPairIndex);
                                }
                            }
                        }// audioECRecorddevPair






                        // Selects again the AUDIO_REC_DEVICE_PAIR element handled just above,
                        // whose devID children are already gone, so the work left here is removing
                        // m_AudioECRecorddevPairList_txtoany entries.
                        XmlNode audioECRecorddevPair_txtoany = acdbDevProperties.SelectSingleNode("AUDIO_REC_DEVICE_PAIR");

                        if (null != audioECRecorddevPair_txtoany)
                        {
                            for (int audioECRecorddevPairIndex_txtoany = audioECRecorddevPair_txtoany.ChildNodes.Count - 1;
                                 audioECRecorddevPairIndex_txtoany >= 0; audioECRecorddevPairIndex_txtoany--)
                            {
                                if (audioECRecorddevPair_txtoany.ChildNodes[audioECRecorddevPairIndex_txtoany].Attributes["ID"].Value
                                    == devID)
                                {
                                    audioECRecorddevPair_txtoany.RemoveChild(audioECRecorddevPair_txtoany.ChildNodes[audioECRecorddevPairIndex_txtoany]);
                                    ((XmlElement)audioECRecorddevPair_txtoany).SetAttribute("Edited", "true");
                                    ((XmlElement)acdbDevProperties).SetAttribute("Edited", "true");
                                }
                            }

                            //Find device pair with selected device, delete it.
                            for (int dPairIndex = m_AudioECRecorddevPairList_txtoany.Count - 1; dPairIndex >= 0; dPairIndex--)
                            {
                                if (Array.IndexOf((m_AudioECRecorddevPairList_txtoany[dPairIndex]).Split('&'), devID) >= 0)
                                {
                                    m_AudioECRecorddevPairList_txtoany.RemoveAt(dPairIndex);
                                }
                            }
                        }// audioECRecorddevPair_txtoany







                        // APQ_MDM_DEVICE_PAIR children and m_APQMDMdevPairList entries naming
                        // devID are removed the same way.
                        XmlNode apqMdmDevPair = acdbDevProperties.SelectSingleNode("APQ_MDM_DEVICE_PAIR");

                        if (null != apqMdmDevPair)
                        {
                            for (int apqMdmDevPairIndex = apqMdmDevPair.ChildNodes.Count - 1;
                                 apqMdmDevPairIndex >= 0; apqMdmDevPairIndex--)
                            {
                                if (apqMdmDevPair.ChildNodes[apqMdmDevPairIndex].Attributes["ID"].Value
                                    == devID)
                                {
                                    apqMdmDevPair.RemoveChild(apqMdmDevPair.ChildNodes[apqMdmDevPairIndex]);
                                    ((XmlElement)apqMdmDevPair).SetAttribute("Edited", "true");
                                    ((XmlElement)acdbDevProperties).SetAttribute("Edited", "true");
                                }
                            }

                            //Find device pair with selected device, delete it.
                            for (int dPairIndex = m_APQMDMdevPairList.Count - 1; dPairIndex >= 0; dPairIndex--)
                            {
                                if (Array.IndexOf((m_APQMDMdevPairList[dPairIndex]).Split('&'), devID) >= 0)
                                {
                                    m_APQMDMdevPairList.RemoveAt(dPairIndex);
                                }
                            }
                        }//apqMdmDevPair



                        // The last block clears devID from SPKR_PROT_FB_DEVICE_PAIR and
                        // m_spkrProtFbDevPairList.
                        XmlNode spkrProtFbDevPair = acdbDevProperties.SelectSingleNode("SPKR_PROT_FB_DEVICE_PAIR");

                        if (null != spkrProtFbDevPair)
                        {
                            for (int spkrProtFbDevPairIndex = spkrProtFbDevPair.ChildNodes.Count - 1;
                                 spkrProtFbDevPairIndex >= 0; spkrProtFbDevPairIndex--)
                            {
                                if (spkrProtFbDevPair.ChildNodes[spkrProtFbDevPairIndex].Attributes["ID"].Value
                                    == devID)
                                {
                                    spkrProtFbDevPair.RemoveChild(spkrProtFbDevPair.ChildNodes[spkrProtFbDevPairIndex]);
                                    ((XmlElement)spkrProtFbDevPair).SetAttribute("Edited", "true");
                                    ((XmlElement)acdbDevProperties).SetAttribute("Edited", "true");
                                }
                            }

                            //Find device pair with selected device, delete it.
                            for (int dPairIndex = m_spkrProtFbDevPairList.Count - 1; dPairIndex >= 0; dPairIndex--)
                            {
                                if (Array.IndexOf((m_spkrProtFbDevPairList[dPairIndex]).Split('&'), devID) >= 0)
                                {
                                    m_spkrProtFbDevPairList.RemoveAt(dPairIndex);
                                }
                            }
                        }// spkrProtFbDevPair

                    }
                }
                else
                {
                    // For a device still being added, the XML and list cleanup is skipped and only
                    // the flag is cleared.
                    m_addingDevice = false;
                }

                // Both tables are keyed by the numeric ID from ConvertIDStrToUInt32. Either may be
                // null, and a missing key is skipped. For a new device with an empty ID the key
                // tried is 0.
                if (m_wdspDev_ID_name != null)
                {
                    if (m_wdspDev_ID_name.ContainsKey(devID_int))
                    {
                        m_wdspDev_ID_name.Remove(devID_int);
                    }
                }

                // Same guarded removal for the second table, so both tables drop the device
                // together.
                if (m_wdspDev_ID_ucSgtInfo != null)
                {
                    if (m_wdspDev_ID_ucSgtInfo.ContainsKey(devID_int))
                    {
                        m_wdspDev_ID_ucSgtInfo.Remove(devID_int);
                    }
                }

                // From here on only the tree and the selection change, on both the existing-device
                // and new-device paths.
                m_addingDevice = false;
                // Set before the node is removed. It is cleared again just before
                // deviceTreeView_AfterSelect is called directly, but on the empty-tree path below
                // the method returns with it still set.
                m_bypassDevNodeSelectFuntion = true;
                // The siblings are read before removal, because afterwards the node is detached
                // from its parent and no longer has neighbours.
                TreeNode nextNode = m_curDevTreeNode.NextNode;
                TreeNode prevNode = m_curDevTreeNode.PrevNode;

                // The code takes every device node to be a child of the first root node of
                // deviceTreeView.
                TreeNode parentNode = deviceTreeView.Nodes[0];
                parentNode.Nodes.Remove(m_curDevTreeNode);

                // Selection moves to the next sibling when there is one, otherwise to the previous
                // one. Deleting B from A, B, C selects C; deleting C afterwards selects B.
                if (nextNode == null)
                {
                    if (prevNode == null)
                    {
                        // No devices remain: the root is highlighted in colour and selected,
                        // deletion and label editing are turned off, and CleanControlValues clears
                        // the detail controls.
                        m_curDevTreeNode = null;
                        parentNode.BackColor = System.Drawing.Color.Blue;
                        parentNode.ForeColor = System.Drawing.Color.White;
                        deviceTreeView.Refresh();
                        deviceTreeView.SelectedNode = parentNode;

                        deletButton.Enabled = false;
                        deviceTreeView.LabelEdit = false;
                        CleanControlValues();
                        return;
                    }
                    else
                    {
                        m_curDevTreeNode = prevNode;
                    }
                }
                else
                {
                    m_curDevTreeNode = nextNode;
                }

                m_bypassDevNodeSelectFuntion = false;
                // The AfterSelect handler is called directly with the chosen node once the bypass
                // flag is cleared. SelectedNode itself is not set on this path.
                deviceTreeView_AfterSelect(deviceTreeView, new TreeViewEventArgs(m_curDevTreeNode));
            }


        }
        #endregion

        #region deviceTreeView_DoubleClick
        /// <summary>
        /// Double-clicking the selected device starts editing its label, unless an edit is already
        /// in progress.
        /// </summary>
        private void deviceTreeView_DoubleClick(object sender, EventArgs e)
        {
            if (m_curDevTreeNode != null)
            {
                if (m_curDevTreeNode.IsEditing == false)
                {
                    // LabelEdit has to be true before BeginEdit, because a TreeView throws when
                    // BeginEdit is called with label editing off.
                    deviceTreeView.LabelEdit = true;
                    m_curDevTreeNode.BeginEdit();
                }
            }
        }
        #endregion


        #region deviceTreeView_KeyUp
        /// <summary>
        /// Releasing Delete in the device tree runs the same handler as the delete button, with
        /// that button as the sender.
        /// </summary>
        private void deviceTreeView_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyValue == (int)Keys.Delete)
            {
                this.deletButton_Click(this.deletButton, new EventArgs());
            }
        }
        #endregion

        #region devPairTreeView_KeyUp
        /// <summary>
        /// Delete in the device-pair tree runs the device-pair delete handler.
        /// </summary>
        private void devPairTreeView_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyValue == (int)Keys.Delete)
            {
                this.delDevPairButton_Click(this.delDevPairButton, new EventArgs());
            }
        }
        #endregion


        #region ANCDevPaireTreeView_KeyUp
        /// <summary>
        /// Delete in the ANC pair tree calls delANCDevPairButton_Click, passing delDevPairButton as
        /// the sender.
        /// </summary>
        private void ANCDevPairTreeView_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyValue == (int)Keys.Delete)
            {
                this.delANCDevPairButton_Click(this.delDevPairButton, new EventArgs());
            }
        }
        #endregion

        #region AANCDevPaireTreeView_KeyUp
        /// <summary>
        /// Delete in the AANC pair tree calls delAANCDevPairButton_Click, again with
        /// delDevPairButton as the sender.
        /// </summary>
        private void AANCDevPairTreeView_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyValue == (int)Keys.Delete)
            {
                this.delAANCDevPairButton_Click(this.delDevPairButton, new EventArgs());
            }
        }
        #endregion


        #region AudioECDevPairTreeView_KeyUp
        /// <summary>
        /// Delete in the audio EC pair tree runs Delete_AudioECPair_Click.
        /// </summary>
        private void AudioECDevPairTreeView_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyValue == (int)Keys.Delete)
            {
                this.Delete_AudioECPair_Click(this.Delete_AudioECPair, new EventArgs());
            }
        }
        #endregion


        #region AudioECDevPairTreeView_KeyUp _txtoany
        /// <summary>
        /// Delete in the _txtoany audio EC pair tree runs its own delete handler.
        /// </summary>
        private void AudioECDevPairTreeView_txtoany_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyValue == (int)Keys.Delete)
            {
                this.Delete_AudioECPair_txtoany_Click(this.Delete_AudioECPair_txtoany, new EventArgs());
            }
        }
        #endregion




        #region APQMDMMapDevPairTreeView_KeyUp
        /// <summary>
        /// Delete in the APQ-MDM map tree runs DeleteButton_APQMDMMap_Click.
        /// </summary>
        private void APQMDMMapDevPairTreeView_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyValue == (int)Keys.Delete)
            {
                this.DeleteButton_APQMDMMap_Click(this.DeleteButton_APQMDMMap, new EventArgs());
            }
        }
        #endregion


        #region OKButton_Click
        /// <summary>
        /// Closes the form only after its checks pass. VerifyOneValidPoppSelected must succeed and,
        /// with a device selected, UpdateDevicePropertiesXml must return true; otherwise
        /// DialogResult is set to None, which keeps a modal form open. Exceptions are logged and
        /// not rethrown.
        /// </summary>
        private void OKButton_Click(object sender, EventArgs e)
        {
            try
            {
                if( VerifyOneValidPoppSelected() == false )
                {
                    this.DialogResult = DialogResult.None;
                    return;
                }
                //Save all device properties and group device configs:
                if (m_curDevTreeNode != null)
                {
                    // VerifyAnyDeviceInfoTobeModified runs only after a successful save of an
                    // existing device, not while one is being added.
                    if (UpdateDevicePropertiesXml())
                    {
                        //True if info was updated. 
                        if (m_addingDevice == false)
                        {
                            VerifyAnyDeviceInfoTobeModified();
                        }
                        this.Close();
                    }
                    else
                        this.DialogResult = DialogResult.None;
                }
                else
                {
                    // With no device selected there is no device data to save, so the form closes
                    // straight away.
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                // The log entry carries the form's type name, the exception message, the stack
                // trace and an empty argument array.
                obviro.mm.avt.Diagnostics.Logging.Logger.Instance.LogEx(
                                    obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Error,
                                    this.GetType().Name,
                                   ex.Message,
                                   ex.StackTrace,
                                   new string[0]);
            }
        }
        #endregion



        #region grpDevConfigBitwidthCmbBx_SelectedIndexChanged
        /// <summary>
        /// Maps the chosen bit-width text back to its key in m_grpDevConfigBitWidths and stores
        /// that key in the bit_width item's value attribute. The dictionary goes from stored key to
        /// display text, so the lookup is a linear reverse search. If no text matches, the XML is
        /// left alone, but UpdateGroupDeviceConfigDeviceProperties still runs.
        /// </summary>
        private void grpDevConfigBitwidthCmbBx_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Returns while m_grpDevConfigInit is set, so selection changes made while the
            // controls are being filled do not write to the XML.
            if (m_grpDevConfigInit == true)
                return;

            ComboBox cmbBx = (ComboBox)sender;
            String selectedChannelValue = (String)cmbBx.SelectedItem;

            // m_curGrpDevConfigTreeNode must be set. Its Tag is the group config XmlNode that
            // holds the CONFIG_ITEM elements.
            XmlNode devXmlNode = (XmlNode)m_curGrpDevConfigTreeNode.Tag;
            //Get this xlm element:
            XmlElement itemXmlElement =
                (XmlElement)devXmlNode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "bit_width"));

            //Find (value  of name) keypair associated with the selected key(value of name):
            foreach (String key in m_grpDevConfigBitWidths.Keys)
            {
                // Example: with entries {"0": "A", "1": "B"}, picking "B" writes value="1".
                if (selectedChannelValue == m_grpDevConfigBitWidths[key])
                {
                    // Besides the value, Edited="true" goes on the item's parent, grandparent and
                    // great-grandparent, so each of those three must be an element for the casts
                    // to succeed.
                    itemXmlElement.SetAttribute("value", key);
                    grpDevConfigBitwidthIDLbl.Text = key;
                    ((XmlElement)itemXmlElement.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)itemXmlElement.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)itemXmlElement.ParentNode.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    // Stops at the first match, so if two keys share the same text, the key
                    // enumerated first wins.
                    break;
                }
            }

            // Runs whether or not a key matched, and receives the group config node just edited.
            this.UpdateGroupDeviceConfigDeviceProperties(devXmlNode);
            // Overwrites the key shown inside the loop, so the label ends up showing the selected
            // text.
            grpDevConfigBitwidthIDLbl.Text = selectedChannelValue;
        }
        #endregion

        #region grpDevConfigSlotperframeCmbBx_SelectedIndexChanged
        /// <summary>
        /// Same reverse lookup as the bit-width handler, using m_grpDevConfigSlotsperFrame and the
        /// SlotsPerFrame item.
        /// </summary>
        private void grpDevConfigSlotperframeCmbBx_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_grpDevConfigInit == true)
                return;

            ComboBox cmbBx = (ComboBox)sender;
            String selectedChannelValue = (String)cmbBx.SelectedItem;

            XmlNode devXmlNode = (XmlNode)m_curGrpDevConfigTreeNode.Tag;
            //Get this xlm element:
            XmlElement itemXmlElement =
                (XmlElement)devXmlNode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "SlotsPerFrame"));

            //Find (value  of name) keypair associated with the selected key(value of name):
            foreach (String key in m_grpDevConfigSlotsperFrame.Keys)
            {
                if (selectedChannelValue == m_grpDevConfigSlotsperFrame[key])
                {
                    itemXmlElement.SetAttribute("value", key);
                    // Like the bit-width label, this text is replaced by the selection after the
                    // update call.
                    slotsperFrame_lb.Text = key;
                    ((XmlElement)itemXmlElement.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)itemXmlElement.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)itemXmlElement.ParentNode.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    break;
                }
            }

            this.UpdateGroupDeviceConfigDeviceProperties(devXmlNode);
            slotsperFrame_lb.Text = selectedChannelValue;
        }
        #endregion

        #region grpDevConfigSlotwidthCmbBx_SelectedIndexChanged
        /// <summary>
        /// Same pattern for SlotWidth through m_grpDevConfigSlotwidth; slotWidth_lb finally shows
        /// the selected text.
        /// </summary>
        private void grpDevConfigSlotwidthCmbBx_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_grpDevConfigInit == true)
                return;

            ComboBox cmbBx = (ComboBox)sender;
            String selectedChannelValue = (String)cmbBx.SelectedItem;

            XmlNode devXmlNode = (XmlNode)m_curGrpDevConfigTreeNode.Tag;
            //Get this xlm element:
            XmlElement itemXmlElement =
                (XmlElement)devXmlNode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "SlotWidth"));

            //Find (value  of name) keypair associated with the selected key(value of name):
            foreach (String key in m_grpDevConfigSlotwidth.Keys)
            {
                if (selectedChannelValue == m_grpDevConfigSlotwidth[key])
                {
                    itemXmlElement.SetAttribute("value", key);
                    slotWidth_lb.Text = key;
                    ((XmlElement)itemXmlElement.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)itemXmlElement.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)itemXmlElement.ParentNode.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    break;
                }
            }

            this.UpdateGroupDeviceConfigDeviceProperties(devXmlNode);
            slotWidth_lb.Text = selectedChannelValue;
        }


        #endregion

        #region grpDevConfigslotMaskCmbBx_SelectedIndexChanged
        /// <summary>
        /// The sender is a TextBox. Its text is checked as an unsigned 32-bit number and, if it
        /// passes, stored exactly as typed in the SlotMask item's value attribute.
        /// </summary>
        private void grpDevConfigslotMaskCmbBx_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_grpDevConfigInit == true)
                return;

            TextBox cmbBx = (TextBox)sender;
            String selectedChannelValue = cmbBx.Text;

            XmlNode devXmlNode = (XmlNode)m_curGrpDevConfigTreeNode.Tag;
            //Get this xlm element:
            XmlElement itemXmlElement =
                (XmlElement)devXmlNode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "SlotMask"));

            try
            {
                // A "0x" or "0X" prefix selects hexadecimal, which Convert.ToUInt32 with base 16
                // accepts; anything else must parse as a decimal uint. The parsed number is thrown
                // away, since the check only decides whether the text is stored. "0x1F" and "31"
                // pass; "-1", a bare "0x" and "" fail.
                if (selectedChannelValue.StartsWith("0x", true, null))
                    Convert.ToUInt32(selectedChannelValue, 16);
                else
                    uint.Parse(selectedChannelValue);
            }
            catch (Exception e1)
            {
                // On failure the box is reset to "0", gets the focus back, and nothing is written
                // to the XML.
                System.Windows.Forms.MessageBox.Show("Please provide a valid Integer value", "Error");
                cmbBx.Text = "0";
                cmbBx.Focus();
                return;
            }




            // The raw text becomes the value, not a normalised number, so hex input keeps its
            // prefix in the XML.
            itemXmlElement.SetAttribute("value", selectedChannelValue);
            ((XmlElement)itemXmlElement.ParentNode).SetAttribute("Edited", "true");
            ((XmlElement)itemXmlElement.ParentNode.ParentNode).SetAttribute("Edited", "true");
            ((XmlElement)itemXmlElement.ParentNode.ParentNode.ParentNode).SetAttribute("Edited", "true");

            // Runs only after a value was stored, unlike the combo box handlers, which call it
            // even without a match.
            this.UpdateGroupDeviceConfigDeviceProperties(devXmlNode);
        }
        #endregion


        #region m_channelModeCmbBx_SelectedIndexChanged
        /// <summary>
        /// Reverse-maps the channel-mode text through m_grpDevConfigChannelModes into num_channels.
        /// Unlike the other handlers, it also flags the item element itself as Edited.
        /// </summary>
        private void channelModeCmbBx_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_grpDevConfigInit == true)
                return;

            ComboBox cmbBx = (ComboBox)sender;
            String selectedChannelValue = (String)cmbBx.SelectedItem;

            XmlNode devXmlNode = (XmlNode)m_curGrpDevConfigTreeNode.Tag;
            //Get this xlm element:
            XmlElement itemXmlElement =
                (XmlElement)devXmlNode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "num_channels"));

            //Find (value  of name) keypair associated with the selected key(value of name):
            foreach (String key in m_grpDevConfigChannelModes.Keys)
            {
                if (selectedChannelValue == m_grpDevConfigChannelModes[key])
                {
                    itemXmlElement.SetAttribute("value", key);
                    itemXmlElement.SetAttribute("Edited", "true");
                    ((XmlElement)itemXmlElement.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)itemXmlElement.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)itemXmlElement.ParentNode.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    // The label is not overwritten afterwards, so it keeps showing the stored key,
                    // not the display text.
                    channelModeIDLbl.Text = key;
                    break;
                }
            }

            this.UpdateGroupDeviceConfigDeviceProperties(devXmlNode);
        }
        #endregion

        #region sampleRateCmbBx_SelectedIndexChanged
        /// <summary>
        /// Same reverse lookup for sample_rate through m_grpDevConfigSamplerates. samplerateIDLbl
        /// is left showing the key.
        /// </summary>
        private void sampleRateCmbBx_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_grpDevConfigInit == true)
                return;

            ComboBox cmbBx = (ComboBox)sender;
            String selectedChannelValue = (String)cmbBx.SelectedItem;

            XmlNode devXmlNode = (XmlNode)m_curGrpDevConfigTreeNode.Tag;
            //Get this xlm element:
            XmlElement itemXmlElement =
                (XmlElement)devXmlNode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "sample_rate"));

            //Find (value  of name) keypair associated with the selected key(value of name):
            foreach (String key in m_grpDevConfigSamplerates.Keys)
            {
                if (selectedChannelValue == m_grpDevConfigSamplerates[key])
                {
                    itemXmlElement.SetAttribute("value", key);
                    samplerateIDLbl.Text = key;
                    ((XmlElement)itemXmlElement.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)itemXmlElement.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)itemXmlElement.ParentNode.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    break;
                }
            }

            this.UpdateGroupDeviceConfigDeviceProperties(devXmlNode);
        }
        #endregion

        #region portID0CmbBx_SelectedIndexChanged
        /// <summary>
        /// Reverse-maps the selected port text through m_grpDevConfigPortIDs into the port_id_0
        /// item. portID0IDLbl keeps the key, and the three ancestors are flagged Edited.
        /// </summary>
        private void portID0CmbBx_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_grpDevConfigInit == true)
                return;

            ComboBox portID0CmbBx = (ComboBox)sender;
            String selectedChannelValue = (String)portID0CmbBx.SelectedItem;

            XmlNode devXmlNode = (XmlNode)m_curGrpDevConfigTreeNode.Tag;
            //Get this xlm element:
            XmlElement itemXmlElement =
                (XmlElement)devXmlNode.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "port_id_0"));

            //Find (value  of name) keypair associated with the selected key(value of name):
            foreach (String key in m_grpDevConfigPortIDs.Keys)
            {
                if (selectedChannelValue == m_grpDevConfigPortIDs[key])
                {
                    itemXmlElement.SetAttribute("value", key);
                    portID0IDLbl.Text = key;
                    ((XmlElement)itemXmlElement.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)itemXmlElement.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)itemXmlElement.ParentNode.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    break;
                }
            }

            this.UpdateGroupDeviceConfigDeviceProperties(devXmlNode);
        }
        #endregion
    }

}
