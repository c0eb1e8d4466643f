/*
 * Nested helper types let the device designer pick a topology per app type from comboboxes that
 * write straight into an XML document. Each box wraps one POPP, COPP or LSM XmlElement. On a
 * selection change it stores the chosen item's TopologyId in that element's ID attribute. Once
 * Initialized is true, it also flags the element and its ancestors as edited and copies the ID
 * into an optional label. POPP and COPP boxes then push the same topology into the designer's
 * other boxes whose element's ReferenceAppType names this element's appTypeID. Three static flags,
 * shared by every instance, steer that propagation and the edit marking.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Xml;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Forms;
using Button = System.Windows.Forms.Button;
using Control = System.Windows.Controls.Control;
using ComboBox = System.Windows.Forms.ComboBox;
using Label = System.Windows.Forms.Label;

namespace QACT_v3.DeviceDesigners
{
    public partial class DeviceDesigner1 : BaseDeviceDesigner
    {
        /// <summary>
        /// Static, so one value is shared by every POPP box in every designer. It is set just
        /// before a POPP box selects an entry in another box, so that the nested update run by that
        /// selection can clear it and stop early.
        /// </summary>
        private static bool m_indirectSelection = false;
        /// <summary>
        /// Same role as m_indirectSelection, but for COPP boxes and their TopEdited marker.
        /// </summary>
        private static bool m_coppTopIndirectSelection = false;
        /// <summary>
        /// While true, the COPP and LSM handlers still write the topology ID but skip setting
        /// TopEdited on the element and its ancestors.
        /// </summary>
        private static bool m_addingDevice = false;
        #region AppType tag classes
        /// <summary>
        /// Helper which helps getting proper elements in Topology combobox's 
        /// Tag property's value
        /// </summary>
        public class PoppAppTypeItemTag
        {
            /// <summary>
            /// Copied into the AudioPoppTopologyCombobox's AppTypeElement by its constructor.
            /// </summary>
            public XmlElement AppType
            {
                get;
                set;
            }

            /// <summary>
            /// Becomes the box's PoppElement, whose ID, Edited and reference attributes the box
            /// rewrites.
            /// </summary>
            public XmlElement Popp
            {
                get;
                set;
            }

            public PoppAppTypeItemTag(XmlElement appType, XmlElement popp)
            {
                this.AppType = appType;
                this.Popp = popp;
            }
        }
        #endregion        

        #region PoppTopologyComboBox item class
        /// <summary>
        /// One POPP topology entry. TopologyId is the value written to the element's ID attribute
        /// when the entry is chosen.
        /// </summary>
        public class AudioPoppTopologyComboboxItem
        {
            public AudioPoppTopologyComboboxItem(string text, string appTypeId, string topologyId)
            {
                this.Text = text;
                this.AppTypeId = appTypeId;
                this.TopologyId = topologyId;
            }
            public string Text
            {
                get;
                private set;
            }
            public string AppTypeId
            {
                get;
                private set;
            }
            public string TopologyId
            {
                get;
                private set;
            }
            /// <summary>
            /// A WinForms ComboBox shows each object through ToString when no display member is
            /// set, so this makes Text the visible caption.
            /// </summary>
            public override string ToString()
            {
                return this.Text;
            }
        }

        /// <summary>
        /// Extends the ComboBox class
        /// for any behavioural needs
        /// </summary>
        public class AudioPoppTopologyCombobox : ComboBox
        {
            public XmlElement AppTypeElement
            {
                get;
                private set;
            }

            public XmlElement PoppElement
            {
                get;
                private set;
            }

            /// <summary>
            /// Until this is true, a selection change only writes the ID attribute: no Edited
            /// flags, no label update and no propagation.
            /// </summary>
            public bool Initialized { get; set; }
            // To Update the Topology ID 
            public Label TopologyIdLabel    { get; set; }
            /// <summary>
            /// Constructor of AudioPoppTopologyCombobox class.
            /// </summary>
            public AudioPoppTopologyCombobox(PoppAppTypeItemTag item, Label label)
            {
                // Starts false so that selecting entries while the list is filled is not taken as
                // a user edit.
                this.Initialized = false;
                this.AppTypeElement = item.AppType;
                this.PoppElement = item.Popp;
                this.TopologyIdLabel = label;
                this.SelectedIndexChanged += new EventHandler(audioPoppTopologyComboBox_SelectedIndexChanged);
            }

            /// <summary>
            /// Runs for user picks and for SelectedIndex changes made in code, including those made
            /// by another box during propagation.
            /// </summary>
            private void audioPoppTopologyComboBox_SelectedIndexChanged(object sender, EventArgs e)
            {
                // Assumes a selected item of this type exists. Unlike the COPP box, there is no
                // placeholder branch, so an index of -1 would leave nothing to cast.
                string topID = ((AudioPoppTopologyComboboxItem)this.SelectedItem).TopologyId;
                this.PoppElement.SetAttribute("ID", topID);
                if (this.Initialized)
                {
                    // The element and its parent are both marked.
                    // updateReferenceAppTypeForPoppTopology reads Edited on the parent's children
                    // to tell user-edited app types from referencing ones.
                    PoppElement.SetAttribute("Edited", "true");
                    ((XmlElement)(PoppElement.ParentNode)).SetAttribute("Edited", "true");
                    if (TopologyIdLabel != null)
                    {
                        TopologyIdLabel.Text = topID;
                    }
                    updateReferenceAppTypeForPoppTopology();
                }
                
            }

            /// <summary>
            /// Walks the app types that share this element's parent. Any app type the user has
            /// edited drops its ReferenceAppType link. For each unedited one that references this
            /// element's appTypeID, the matching topology is copied into every box that references
            /// it. Example: element A has appTypeID X and the user picks topology T2. A box whose
            /// element has ReferenceAppType X and holds T2 at index 1 gets ID T2 and selects index
            /// 1. If that box has no T2, its element gets ReferenceAppTypeCorrection="true"
            /// instead.
            /// </summary>
            public void updateReferenceAppTypeForPoppTopology()
            {
                XmlNode parentNode = this.PoppElement.ParentNode;
                bool refCorrecFound = false;
                // Each child of the parent is cast to XmlElement, so the parent is expected to
                // hold only elements.
                foreach (XmlElement appType in parentNode)
                {
                    if (appType.HasAttribute("ReferenceAppType"))
                    {
                        if(appType.HasAttribute("Edited"))
                        {
                            // Set means this call was started by a selection made in code by an
                            // outer call. The flag is cleared and the scan stops before any
                            // reference link is removed.
                            if(m_indirectSelection)
                            {
                                m_indirectSelection = false;
                                break;
                            }
                            appType.RemoveAttribute("ReferenceAppType");
                        }
                        else
                        {
                            // Both elements must carry these attributes, since their Value is read
                            // directly. This element's appTypeID must also be present.
                            if (string.Equals(appType.Attributes["ReferenceAppType"].Value, this.PoppElement.Attributes["appTypeID"].Value)
                                && m_audPoppTopologyCmbBoxList.Count != 0)
                            {
                                refCorrecFound = false;
                                foreach (AudioPoppTopologyCombobox cmbOne in m_audPoppTopologyCmbBoxList)
                                {
                                    if (cmbOne.PoppElement.HasAttribute("ReferenceAppType")
                                        && string.Equals(cmbOne.PoppElement.Attributes["ReferenceAppType"].Value, this.PoppElement.Attributes["appTypeID"].Value))
                                    {
                                        // ndx counts the items before the match, so after the loop
                                        // it is the index to select when isFound is true.
                                        int ndx = 0;
                                        bool isFound = false;
                                        foreach (AudioPoppTopologyComboboxItem item in cmbOne.Items)
                                        {
                                            
                                            if (String.Equals(item.TopologyId, ((AudioPoppTopologyComboboxItem)this.SelectedItem).TopologyId))
                                            {
                                                isFound = true;
                                                break;
                                            }
                                            ndx++;
                                        }
                                        if(isFound)
                                        {
                                            // The ID is written before the selection changes, so
                                            // it is set even if the index is already ndx and no
                                            // change event fires.
                                            cmbOne.PoppElement.SetAttribute("ID", this.PoppElement.Attributes["ID"].Value);
                                            // Must be set before the next line, because changing
                                            // SelectedIndex runs cmbOne's handler and its nested
                                            // update, which reads this flag.
                                            m_indirectSelection = true;
                                            cmbOne.SelectedIndex = ndx;
                                            if(cmbOne.PoppElement.HasAttribute("Edited"))
                                            {
                                                // If cmbOne was initialized, its handler has just
                                                // marked it Edited. Removing that marker keeps the
                                                // synced value from counting as a user edit, and
                                                // ends the outer scan.
                                                cmbOne.PoppElement.RemoveAttribute("Edited");
                                                refCorrecFound = true;
                                            }
                                            if(cmbOne.PoppElement.HasAttribute("ReferenceAppTypeCorrection"))
                                            {
                                                cmbOne.PoppElement.RemoveAttribute("ReferenceAppTypeCorrection");
                                            }
                                        }
                                        else
                                        {
                                            // No entry with the same topology exists in this box,
                                            // so the reference is flagged for correction rather
                                            // than changed.
                                            cmbOne.PoppElement.SetAttribute("ReferenceAppTypeCorrection", "true");
                                        }
                                        
                                    }
                                }
                                // Stops after the first referencing app type whose boxes were
                                // synced and had their Edited marker cleared.
                                if(refCorrecFound)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Writes the ID explicitly as well, because the change event does not fire when the
            /// index is already seletedIndex. If the box is not yet Initialized, the handler does
            /// nothing more.
            /// </summary>
            public void SetComboboxSelection(int seletedIndex)
            {
                this.SelectedIndex = seletedIndex;
                string topID = ((AudioPoppTopologyComboboxItem)this.SelectedItem).TopologyId;
                this.PoppElement.SetAttribute("ID", topID);
            }

        }
        #endregion        

        #region CoppTopologyComboBox item class
        /// <summary>
        /// Pairs an app type name with its COPP element. AudioCoppTopologyCombobox's constructor
        /// reads both.
        /// </summary>
        public class CoppAppTypeItemTag
        {
            public string AppTypeName
            {
                get;
                set;
            }

            public XmlElement CoppElement
            {
                get;
                set;
            }

            public CoppAppTypeItemTag(string appTypeName, XmlElement coppElement)
            {
                this.AppTypeName = appTypeName;
                this.CoppElement = coppElement;
            }
        }

        /// <summary>
        /// Same pairing for LSM, read by LsmTopologyCombobox's constructor.
        /// </summary>
        public class LsmAppTypeItemTag
        {
            public string LsmAppTypeName
            {
                get;
                set;
            }

            public XmlElement LsmElement
            {
                get;
                set;
            }

            public LsmAppTypeItemTag(string lsmAppTypeName, XmlElement lsmElement)
            {
                this.LsmAppTypeName = lsmAppTypeName;
                this.LsmElement = lsmElement;
            }
        }

        /// <summary>
        /// This item will be used in TopologyComboBox
        /// </summary>
        public class AudioCoppTopologyComboboxItem
        {
            /// <summary>
            /// topologyName becomes Text, the caption shown in the box.
            /// </summary>
            public AudioCoppTopologyComboboxItem(string topologyName, string appTypeId, string topologyId)
            {
                this.Text = topologyName;
                this.AppTypeId = appTypeId;
                this.TopologyId = topologyId;
            }
            public string Text
            {
                get;
                private set;
            }
            public string AppTypeId
            {
                get;
                private set;
            }
            public string TopologyId
            {
                get;
                private set;
            }
            /// <summary>
            /// Makes the ComboBox display Text for this entry.
            /// </summary>
            public override string ToString()
            {
                return this.Text;
            }
        }

        /// <summary>
        /// LSM counterpart of AudioCoppTopologyComboboxItem. TopologyId is what gets written to the
        /// element's ID.
        /// </summary>
        public class LsmTopologyComboboxItem
        {
            public LsmTopologyComboboxItem(string topologyName, string appTypeId, string topologyId)
            {
                this.Text = topologyName;
                this.LsmAppTypeId = appTypeId;
                this.TopologyId = topologyId;
            }
            public string Text
            {
                get;
                private set;
            }
            public string LsmAppTypeId
            {
                get;
                private set;
            }
            public string TopologyId
            {
                get;
                private set;
            }
            public override string ToString()
            {
                return this.Text;
            }
        }
        #endregion

        #region CoppTopologyCombobox class
        /// <summary>
        /// Works like the POPP box, with three differences: it marks TopEdited instead of Edited,
        /// it handles the STR_SELECT_ONE placeholder, and it honors m_addingDevice.
        /// </summary>
        public class AudioCoppTopologyCombobox : ComboBox
        {
            public string AppTypeName
            {
                get;
                private set;
            }

            public XmlElement CoppElement
            {
                get;
                private set;
            }
            public bool Initialized { get; set; }
            // To Update the Topology ID 
            public Label TopologyIdLabel { get; set; }
            /// <summary>
            /// Constructor
            /// </summary>
            public AudioCoppTopologyCombobox(CoppAppTypeItemTag item,Label label)
            {
                this.Initialized = false;
                this.AppTypeName = item.AppTypeName;
                this.CoppElement = item.CoppElement;
                this.TopologyIdLabel = label;
                this.SelectedIndexChanged += new EventHandler(audioCoppTopologyComboBox_SelectedIndexChanged);
            }

            private void audioCoppTopologyComboBox_SelectedIndexChanged(object sender, EventArgs e)
            {
                // Picking the placeholder clears the ID and label instead of reading a topology
                // from the selected item.
                if (this.Text != DeviceDesigner1.STR_SELECT_ONE)
                {
                    string topID = ((AudioCoppTopologyComboboxItem)this.SelectedItem).TopologyId;
                    this.CoppElement.SetAttribute("ID", topID);
                    if (this.Initialized)
                    {
                        // During device addition, the ID and propagation still happen but nothing
                        // is marked TopEdited.
                        if(!m_addingDevice)
                        {
                            // Marks three levels: the element, its parent and its grandparent.
                            // Both ancestors must be XmlElements for the casts below.
                            CoppElement.SetAttribute("TopEdited", "true");
                            //Added for edited AppType file from calibration tool for checking the topology 
                            ((XmlElement)(CoppElement.ParentNode)).SetAttribute("TopEdited", "true");            
                            ((XmlElement)(CoppElement.ParentNode.ParentNode)).SetAttribute("TopEdited", "true");
                        }
                        if (TopologyIdLabel != null)
                        {
                            TopologyIdLabel.Text = topID;
                        }
                        // Propagation runs even while a device is being added; only the TopEdited
                        // marking is skipped.
                        updateReferenceAppTypeForCoppTopology();
                    }
                }
                else
                {
                    // Clearing happens whether or not the box is Initialized, and the label is
                    // cleared too.
                    this.CoppElement.SetAttribute("ID", "");
                    if (TopologyIdLabel != null)
                    {
                        TopologyIdLabel.Text = "";
                    }
                }
                
                            
            }

            /// <summary>
            /// Same algorithm as updateReferenceAppTypeForPoppTopology. It uses TopEdited as the
            /// edit marker and m_coppTopIndirectSelection as the re-entry flag, over the designer's
            /// COPP box list.
            /// </summary>
            public void updateReferenceAppTypeForCoppTopology()
            {
                XmlNode parentNode = this.CoppElement.ParentNode;
                bool refCorrecFound = false;
                foreach (XmlElement appType in parentNode)
                {
                    if (appType.HasAttribute("ReferenceAppType"))
                    {
                        if (appType.HasAttribute("TopEdited"))
                        {
                            if (m_coppTopIndirectSelection)
                            {
                                m_coppTopIndirectSelection = false;                                
                                break;
                            }                                
                            // An app type the user has edited keeps its own topology and loses the
                            // ReferenceAppType link.
                            appType.RemoveAttribute("ReferenceAppType");                            
                        }
                        else
                        {
                            if (string.Equals(appType.Attributes["ReferenceAppType"].Value, this.CoppElement.Attributes["appTypeID"].Value)
                                && m_audCoppTopologyCmbBoxList.Count != 0)
                            {
                                refCorrecFound = false;
                                foreach (AudioCoppTopologyCombobox cmbOne in m_audCoppTopologyCmbBoxList)
                                {
                                    if (cmbOne.CoppElement.HasAttribute("ReferenceAppType")
                                        && string.Equals(cmbOne.CoppElement.Attributes["ReferenceAppType"].Value, this.CoppElement.Attributes["appTypeID"].Value))
                                    {
                                        int ndx = 0;
                                        bool isFound = false;
                                        foreach (AudioCoppTopologyComboboxItem item in cmbOne.Items)
                                        {
                                            if (String.Equals(item.TopologyId, ((AudioCoppTopologyComboboxItem)this.SelectedItem).TopologyId))
                                            {
                                                isFound = true;
                                                break;
                                            }
                                            ndx++;
                                        }
                                        if (isFound)
                                        {
                                            // Written before selecting, so the ID is updated even
                                            // when no change event fires.
                                            cmbOne.CoppElement.SetAttribute("ID", this.CoppElement.Attributes["ID"].Value);
                                            // Read by the nested update that cmbOne's handler runs
                                            // once the next line changes its index.
                                            m_coppTopIndirectSelection = true;
                                            cmbOne.SelectedIndex = ndx;
                                            if (cmbOne.CoppElement.HasAttribute("TopEdited"))
                                            {
                                                // Clears the marker the nested handler just set, so
                                                // the synced topology does not look user-edited. It
                                                // also ends the outer scan.
                                                cmbOne.CoppElement.RemoveAttribute("TopEdited");
                                                refCorrecFound = true;
                                            }
                                            if (cmbOne.CoppElement.HasAttribute("ReferenceAppTypeCorrection"))
                                            {
                                                cmbOne.CoppElement.RemoveAttribute("ReferenceAppTypeCorrection");
                                            }
                                        }
                                        else
                                        {
                                            // The referencing box offers no matching topology, so
                                            // it is only flagged.
                                            cmbOne.CoppElement.SetAttribute("ReferenceAppTypeCorrection", "true");
                                        }

                                    }
                                }
                                if (refCorrecFound)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Sets the ID directly because an unchanged index raises no SelectedIndexChanged.
            /// </summary>
            public void SetComboboxSelection(int seletedIndex)
            {
                this.SelectedIndex = seletedIndex;
                string topID = ((AudioCoppTopologyComboboxItem)this.SelectedItem).TopologyId;
                this.CoppElement.SetAttribute("ID", topID);
            }          

        }
        #endregion

        #region LsmTopologyCombobox class
        /// <summary>
        /// LSM variant. It has no propagation, and every access to LsmElement is guarded, so a box
        /// may exist without an element.
        /// </summary>
        public class LsmTopologyCombobox : ComboBox
        {
            public string LsmAppTypeName
            {
                get;
                private set;
            }

            public XmlElement LsmElement
            {
                get;
                private set;
            }
            public bool Initialized { get; set; }
            // To Update the Topology ID 
            public Label TopologyIdLabel { get; set; }
            /// <summary>
            /// Constructor
            /// </summary>
            public LsmTopologyCombobox(LsmAppTypeItemTag item, Label label)
            {
                this.Initialized = false;
                this.LsmAppTypeName = item.LsmAppTypeName;
                this.LsmElement = item.LsmElement;
                this.TopologyIdLabel = label;
                this.SelectedIndexChanged += new EventHandler(lsmTopologyComboBox_SelectedIndexChanged);
            }

            private void lsmTopologyComboBox_SelectedIndexChanged(object sender, EventArgs e)
            {
                // Outside the placeholder, the selected item must be an LsmTopologyComboboxItem.
                if (this.Text != DeviceDesigner1.STR_SELECT_ONE)
                {
                    string topID = ((LsmTopologyComboboxItem)this.SelectedItem).TopologyId;
                    if (this.LsmElement != null)
                    {
                        this.LsmElement.SetAttribute("ID", topID);
                    }
                    if (this.Initialized)
                    {
                        // The TopEdited marking touches the element, its parent and its
                        // grandparent, as in the COPP box.
                        if (!m_addingDevice && this.LsmElement != null)
                        {
                            LsmElement.SetAttribute("TopEdited", "true");
                            ((XmlElement)(LsmElement.ParentNode)).SetAttribute("TopEdited", "true");            
                            ((XmlElement)(LsmElement.ParentNode.ParentNode)).SetAttribute("TopEdited", "true");                        
                        }
                        // The label is updated even when LsmElement is null, as long as the box is
                        // Initialized.
                        if (TopologyIdLabel != null)
                        {
                            TopologyIdLabel.Text = topID;
                        }
                    }
                }
                else if(this.LsmElement != null)
                {
                    // Reached only for the placeholder with a non-null element. With a null
                    // element, neither the ID nor the label is cleared.
                    this.LsmElement.SetAttribute("ID", "");
                    if (TopologyIdLabel != null)
                    {
                        TopologyIdLabel.Text = "";
                    }
                }
            }

            /// <summary>
            /// Writes the ID even when the index is unchanged; with a null element, only the
            /// selection changes.
            /// </summary>
            public void SetComboboxSelection(int seletedIndex)
            {
                this.SelectedIndex = seletedIndex;
                string topID = ((LsmTopologyComboboxItem)this.SelectedItem).TopologyId;
                if (this.LsmElement != null)
                {
                    this.LsmElement.SetAttribute("ID", topID);
                }
            }
        }
        #endregion
        #region Private Enums
        /// <summary>
        /// NAME is 0 and ID follows implicitly as 1.
        /// </summary>
        private enum FSID_IDX_LIST
        {
            #region PROPERTIES

            NAME = 0,
            ID,

            #endregion PROPERTIES
        };
        #endregion
    }
}
