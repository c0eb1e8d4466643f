/*
 * Lets the user view and edit a set of MetaInfo entries in a dialog: the left list shows each
 * entry's ID as a hex key, and the right list shows the selected entry's payload one byte per row.
 * The constructor copies the entries from the given enumerator into m_metaInfoList, and every
 * handler then finds entries there by ID, skipping those marked DELETED. Adds, edits and deletes
 * are recorded on the entries through ModificationStatus. Payloads carry an 8-byte header made of
 * a format word and a data-length word; ParsePayload strips it for display, and the edit handler
 * writes bytes back at offset 8. After the dialog closes, GetMetaInfoEnumerator returns the
 * updated list, including entries marked DELETED.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.MetaInfoDataProcessor;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.UtilityLib.ConverterUtility;


namespace QACT_v3.MetaInfoDesigner
{
    public partial class MetaInfoDesignerForm : Form
    {
        /// <summary>
        /// Every entry the dialog knows about, including ones marked DELETED, so the caller can
        /// still see the deletion. Entries the user adds and then deletes in the same session are
        /// removed outright.
        /// </summary>
        private List<MetaInfo> m_metaInfoList;
        /// <summary>
        /// Key strings as shown in KeylistView, such as "0x0000001A", plus keys the user adds. The
        /// list is passed to AddMetaInfoForm. Deleting a key does not remove its string, and
        /// InitializeKeys does not clear this list.
        /// </summary>
        private List<string> m_keyspresent = new List<string>();

        public MetaInfoDesignerForm(IEnumerator<MetaInfo> metaInfoEnumerator)
        {
            InitializeComponent();

            // The list must exist before InitializeKeys fills it. InitializeComponent runs first,
            // so the key list's selection handler is already wired when the first key is selected.
            m_metaInfoList = new List<MetaInfo>();

            //Initialize the key list view
            InitializeKeys(metaInfoEnumerator);
        }

        public IEnumerator<MetaInfo> GetMetaInfoEnumerator()
        {
            // Wraps the live list, so it reflects every change made while the dialog was open,
            // deletions included.
            return new MetaInfoEnumerator(m_metaInfoList);
        }

        private void InitializeKeys(IEnumerator<MetaInfo> metaInfoEnumerator)
        {
            // Both the view and the backing list are cleared so that row i of KeylistView matches
            // the i-th entry read here. ParsePayload relies on that row index.
            KeylistView.Items.Clear();
            m_metaInfoList.Clear();
            if (metaInfoEnumerator != null)
            {
                while (metaInfoEnumerator.MoveNext())
                {
                    m_metaInfoList.Add(metaInfoEnumerator.Current);
                    ListViewItem itemtoadd = new ListViewItem();
                    // Formats the ID as "0x" followed by 8 uppercase hex digits, e.g. ID 26
                    // becomes "0x0000001A". Other handlers convert this text back to an ID to find
                    // the entry.
                    itemtoadd.Text = "0x" + metaInfoEnumerator.Current.ID.ToString("X8");
                    m_keyspresent.Add(itemtoadd.Text);
                    KeylistView.Items.Add(itemtoadd);
                }

                //Select the first key in the list
                if (KeylistView.Items.Count > 0)
                {
                    // Selecting row 0 raises SelectedIndexChanged, so KeySelectionChanged fills
                    // the value list for the first key as soon as the form is built.
                    KeylistView.Items[0].Selected = true;
                    KeylistView.Items[0].Checked = true;
                }
            }
        }

        /// <summary>
        /// Returns the data section of a header-prefixed payload, or null when the layout is not
        /// recognised; the caller then shows the raw payload. All words are 4-byte ints copied in
        /// the machine's byte order. Format 1 is the format word, then the size, then the data.
        /// Format 0 is the same, optionally followed by a serial-number size and serial bytes that
        /// must end exactly at the end of the payload. When a serial is present, it is appended to
        /// the key row at index on every call.
        /// </summary>
        private byte[] ParsePayload(byte[] payload, int index)
        {
            if (payload.Length > 4)
            {
                int[] payload_format = new int[1] { 0 };
                int parsedLen = 0;
                Buffer.BlockCopy(payload, parsedLen, payload_format, 0, 4);
                parsedLen += 4;
                // Only formats 0 and 1 are handled; any other format word falls through to the
                // null return.
                switch (payload_format[0])
                {
                    // Format 1 takes the size word at face value and copies that many bytes from
                    // offset 8.
                    case 1:
                        int[] dataSize = new int[1] { 0 };
                        Buffer.BlockCopy(payload, parsedLen, dataSize, 0, 4);
                        parsedLen += 4;
                        byte[] metaInfoBinData = new byte[dataSize[0]];
                        Buffer.BlockCopy(payload, parsedLen, metaInfoBinData, 0, dataSize[0]);
                        parsedLen += dataSize[0];
                        return metaInfoBinData;

                    case 0:
                        int[] dataSize2 = new int[1] { 0 };

                        // At least one byte must follow the size word. Example: an 8-byte payload
                        // of format 0 with size 0 fails here, returns null, and the caller shows
                        // all 8 header bytes.
                        if (payload.Length > (parsedLen + 4))
                        {
                            Buffer.BlockCopy(payload, parsedLen, dataSize2, 0, 4);
                            parsedLen += 4;

                            if (payload.Length >= (parsedLen + dataSize2[0]))
                            {
                                byte[] metaInfoData = new byte[dataSize2[0]];
                                Buffer.BlockCopy(payload, parsedLen, metaInfoData, 0, dataSize2[0]);
                                parsedLen += dataSize2[0];

                                // More than 4 bytes left after the data means a serial-number
                                // block follows. With 4 or fewer, any trailing bytes are ignored
                                // and the data is returned as is.
                                if (payload.Length > (parsedLen + 4))
                                {
                                    int[] serialNumberSize = new int[1] { 0 };
                                    Buffer.BlockCopy(payload, parsedLen, serialNumberSize, 0, 4);
                                    parsedLen += 4;

                                    // The serial block must consume the payload exactly. Otherwise
                                    // control reaches break and the method returns null.
                                    if (payload.Length == (parsedLen + serialNumberSize[0]))
                                    {
                                        byte[] serialNumberData = new byte[serialNumberSize[0]];
                                        Buffer.BlockCopy(payload, parsedLen, serialNumberData, 0, serialNumberSize[0]);

                                        ListViewItem l = KeylistView.Items[index];
                                        // Appends the serial as dash-separated hex, e.g. bytes 12
                                        // AB give "0x0000001A( 12-AB )".
                                        l.Text = l.Text + "( " + BitConverter.ToString(serialNumberData, 0) + " )";
                                        return metaInfoData;
                                    }
                                }
                                else 
                                {
                                    return metaInfoData;
                                }
                            }
                        }
                        break;
                }
            }

            return null;
        }

        //Function to add new metaINfo key along with its payload
        private void AddbuttonClick(object sender, EventArgs e)
        {
            // The dialog gets the keys already present. On OK it returns the new key text and
            // either a byte count or a byte array read from a binary file.
            AddMetaInfoForm addKeyForm = new AddMetaInfoForm(m_keyspresent);
            DialogResult result = addKeyForm.ShowDialog();
            if (result == DialogResult.OK)
            {
                // The key is recorded before the entry exists. The entry joins m_metaInfoList only
                // at the end of this method, so while the new row is selected below, lookups by
                // its ID still find nothing.
                m_keyspresent.Add(addKeyForm.addedKey);
                MetaInfo metaInfoToAdd = new MetaInfo(ConverterUtils.ConvertIDStrToUInt32(addKeyForm.addedKey), null);
                // ADDED marks an entry that does not yet exist on the other side. DeleteKey_Click
                // removes such entries outright, and edits keep them ADDED.
                metaInfoToAdd.ModificationStatus = MetaInfo.MODIFICATION_STATUS.ADDED;
                ListViewItem itemtoadd = new ListViewItem();
                itemtoadd.Text = addKeyForm.addedKey;
                KeylistView.Items.Add(itemtoadd);

                //Select the newly added key
                KeylistView.Items[KeylistView.Items.Count - 1].Selected = true;
                // The value list is rebuilt below for the new key.
                ValuelistView.Items.Clear();

                //Next update the payload
                if (addKeyForm.InfoFromBinary == null) //Adding with Input
                {
                    // Builds a zero-filled payload in format 0. Example: 3 bytes gives 11 bytes:
                    // format word 0, length word 3, then 00 00 00, with three "00" rows shown.
                    int length = ConverterUtils.ConvertStringToI32(addKeyForm.bytesToAdd);

                    byte[] metaInfoBin = new byte[length];
                    uint[] metaInfoFormatType = new uint[1] { 0 };
                    byte[] metaInfoArray = new byte[8 + length];
                    int bytesCopied = 0;
                    Buffer.BlockCopy(metaInfoFormatType, 0, metaInfoArray, 0, 4);
                    bytesCopied += 4;
                    int lengthOfEachID = 0;

                    for (int i = 0; i < length; i++)
                    {
                        ListViewItem l = new ListViewItem();
                        l.Text = "00";
                        ValuelistView.Items.Add(l);

                        // Each "00" row converts to a single zero byte, so lengthOfEachID advances
                        // by one per row and fills metaInfoBin exactly.
                        Buffer.BlockCopy(ConverterUtils.ConvertHexStringToBytes(l.Text), 0, metaInfoBin, lengthOfEachID, ConverterUtils.ConvertHexStringToBytes(l.Text).Length);
                        lengthOfEachID += ConverterUtils.ConvertHexStringToBytes(l.Text).Length;
                    }
                    int[] metaInfoDLen = new int[1] { metaInfoBin.Length };

                    Buffer.BlockCopy(metaInfoDLen, 0, metaInfoArray, bytesCopied, 4);
                    bytesCopied += 4;
                    Buffer.BlockCopy(metaInfoBin, 0, metaInfoArray, bytesCopied, metaInfoDLen[0]);

                    ValuelistView.Items[0].Selected = true;
                    metaInfoToAdd.SetPayload(metaInfoArray);
                }

                else //Adding via binary file
                {
                    // The file's bytes are wrapped in the same 8-byte format-0 header. Each byte
                    // is then listed as two uppercase hex digits, e.g. 10 becomes "0A".
                    byte[] metaInfoBin = addKeyForm.InfoFromBinary;
                    uint[] metaInfoFormatType = new uint[1] { 0 };
                    byte[] metaInfoArray = new byte[8 + metaInfoBin.Length];
                    int copied = 0;
                    Buffer.BlockCopy(metaInfoFormatType, 0, metaInfoArray, 0, 4);
                    copied += 4;

                    int[] copy_size = new int[1] { metaInfoBin.Length };

                    Buffer.BlockCopy(copy_size, 0, metaInfoArray, copied, 4);
                    copied += 4;
                    Buffer.BlockCopy(metaInfoBin, 0, metaInfoArray, copied, copy_size[0]);

                    metaInfoToAdd.SetPayload(metaInfoArray);

                    foreach (byte binData in addKeyForm.InfoFromBinary)
                    {
                        ListViewItem l = new ListViewItem();
                        l.Text = binData.ToString("X2");
                        ValuelistView.Items.Add(l);
                    }
                }

                m_metaInfoList.Add(metaInfoToAdd);
            }
        }

        private void OkbuttonClick(object sender, EventArgs e)
        {
            // Setting DialogResult closes a modally shown form and reports OK to the caller, which
            // then reads GetMetaInfoEnumerator.
            this.DialogResult = DialogResult.OK;
        }

        //Function to check whether string is hex
        public bool validateString(string input, ref byte[] outputRslt, ref string msg)
        {
            // Becomes true only once the text parses as hex, so null, empty or non-hex input
            // returns false and leaves msg unchanged.
            bool isAHexVal = false;
            int x = 0;

            if ((input != null) && (input != "")) //Not null/empty
            {
                //A leading "0x" (any case) is skipped and must be followed by at least one digit
                bool parsed;
                if (input.StartsWith("0x", true, null))
                {
                    // A bare "0x" counts as unparsed. Example: "0x1f" parses to 31.
                    parsed = input.Length > 2 && int.TryParse(input.Substring(2), System.Globalization.NumberStyles.HexNumber, null, out x);
                }
                else
                {
                    parsed = int.TryParse(input, System.Globalization.NumberStyles.HexNumber, null, out x);
                }

                if (parsed)
                {
                    isAHexVal = true;
                    // Only the over-255 case sets a message. For example "100" is 256 and is
                    // rejected with msg set.
                    if (x > 255)
                    {
                        msg = "It cannot be greater than 255.";
                        return false;
                    }
                    // Formats x as two hex digits and parses them back, so the caller's one-byte
                    // array receives x, e.g. 31 gives 0x1F.
                    outputRslt[0] = Byte.Parse(x.ToString("X2"), System.Globalization.NumberStyles.HexNumber);                    
                }
            }
            return isAHexVal;
        }

        //Function to populate the values into the value tab when user clicks on a key
        private void KeySelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // SelectedIndexChanged also fires when a row is deselected, leaving zero selected
                // items. That case is skipped so the value list keeps its rows.
                if (KeylistView.SelectedItems.Count == 1)
                {
                    uint selectedMetaInfoKey = ConverterUtils.ConvertStringToUI32(KeylistView.SelectedItems[0].Text);
                    // Deleted entries are excluded, so a key the user removed is never shown
                    // again.
                    MetaInfo metainfoitem = m_metaInfoList.Find(item => item.ID == selectedMetaInfoKey && !item.ModificationStatus.Equals(MetaInfo.MODIFICATION_STATUS.DELETED));
                    if (metainfoitem != null)
                    {
                        byte[] value = metainfoitem.Payload;
                        if (value != null)
                        {
                            //Entire payload or only ascii string part?
                            byte[] payload_data = ParsePayload(value, KeylistView.SelectedIndices[0]);

                            if (payload_data == null)
                            {
                                payload_data = value; //assume payload is raw data that just wants to be dumped into view
                            }

                            ValuelistView.Items.Clear();
                            for (int i = 0; i < payload_data.Length; i++)
                            {
                                byte[] byteToCopy = new byte[1];
                                Buffer.BlockCopy(payload_data, i, byteToCopy, 0, 1);
                                ListViewItem itemtoadd = new ListViewItem();
                                // BitConverter.ToString on a one-byte array gives two uppercase
                                // hex digits, e.g. "0A". validateString accepts that form when the
                                // row is edited.
                                itemtoadd.Text = BitConverter.ToString(byteToCopy, 0);
                                ValuelistView.Items.Add(itemtoadd);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                String exception = ex.Message;
                // Reads the selected item again to name the key in the log entry.
                string logMsg = "Unable to Get data for the key " + KeylistView.SelectedItems[0].Text;
                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, logMsg, exception, Logger.Instance.MainLogControlId);
            }
        }

        //Function to delete the selected Key
        private void DeleteKey_Click(object sender, EventArgs e)
        {
            if (KeylistView.SelectedItems.Count == 0)
            {
                MessageBox.Show("Select the key to delete.", "Warning!");
            }
            else
            {                
                string id = KeylistView.SelectedItems[0].Text;
                uint deletedMetaInfoId = ConverterUtils.ConvertIDStrToUInt32(id);
                MetaInfo metaInfoitem = m_metaInfoList.Find(item => item.ID == deletedMetaInfoId && !item.ModificationStatus.Equals(MetaInfo.MODIFICATION_STATUS.DELETED));
                if (metaInfoitem != null)
                {
                    //Key being deleted was ADDED (not sent to Target) by user. Just remove it
                    if (metaInfoitem.ModificationStatus.Equals(MetaInfo.MODIFICATION_STATUS.ADDED))
                    {
                        // An entry added in this session is dropped from the list, so the caller
                        // never sees it. Existing entries are kept and marked DELETED so the
                        // deletion is reported.
                        m_metaInfoList.Remove(metaInfoitem);
                    }
                    else
                    {
                        metaInfoitem.ModificationStatus = MetaInfo.MODIFICATION_STATUS.DELETED;                         
                    }
                    // The row is removed only when a matching entry was found. Otherwise the
                    // selection is left unchanged.
                    KeylistView.SelectedItems[0].Remove();
                    ValuelistView.Items.Clear();
                }
            }
        }

        //When user requests the modification of byte value
        private void ValueListItemChanged(object sender, EventArgs e)
        {
            ListView listView = (ListView)sender;
            // LabelEdit is set again on each double-click before BeginEdit opens the editor on the
            // single selected row.
            listView.LabelEdit = true;
            if (listView.SelectedItems.Count == 1)
            {
                listView.SelectedItems[0].BeginEdit();
            }
        }

        //Called after a label of an item changes. This is where we store the modified value
        private void ValueListItemAfterEdit(object sender, LabelEditEventArgs e)
        {
            byte[] hex = new byte[1] { 0x0 };
            string msg = "";

            // A null label means the edit ended with no new text, so nothing is validated or
            // stored.
            if (e.Label != null)
            {
                if (validateString(e.Label, ref hex, ref msg))
                {
                    // The target entry is the one whose key is currently selected in KeylistView.
                    uint modifiedMetaInfoId = ConverterUtils.ConvertIDStrToUInt32(KeylistView.SelectedItems[0].Text);
                    ValuelistView.Items[e.Item].Text = BitConverter.ToString(hex, 0);
                    MetaInfo metaInfoitem = m_metaInfoList.Find(item => item.ID == modifiedMetaInfoId && !item.ModificationStatus.Equals(MetaInfo.MODIFICATION_STATUS.DELETED));
                    if (metaInfoitem != null)
                    {
                        // An ADDED entry stays ADDED so that deleting it still removes it
                        // outright. Any other entry becomes MODIFIED.
                        if (!metaInfoitem.ModificationStatus.Equals(MetaInfo.MODIFICATION_STATUS.ADDED))
                        {
                            metaInfoitem.ModificationStatus = MetaInfo.MODIFICATION_STATUS.MODIFIED;
                        }

                        // Row i is written to payload byte i + 8, the first byte after the format
                        // and length words. Example: editing row 0 to "1F" sets payload byte 8 to
                        // 0x1F.
                        Buffer.BlockCopy(hex, 0, metaInfoitem.Payload, e.Item + 8, hex.Length);
                    }
                    ValuelistView.Items[e.Item].Selected = false;
                    ValuelistView.Items[e.Item].Focused = false;
                }
                else
                {
                    // Cancelling keeps the old label, and the message gives the 1-based position,
                    // e.g. row index 2 is reported as "Value at 3".
                    e.CancelEdit = true;
                    MessageBox.Show("Value at " + (e.Item + 1).ToString() + " is invalid. "+ msg, "Warning!");
                }
            }
        }
    
        private void exportButton_Click(object sender, EventArgs e)
        {
            if (KeylistView.SelectedItems.Count == 0)
            {
                MessageBox.Show("Select the key to export data.", "Warning!");
            }
            else
            {

                string id = KeylistView.SelectedItems[0].Text;
                uint exportMetaInfoId = ConverterUtils.ConvertIDStrToUInt32(id);
                // Unlike the other lookups, this one does not skip DELETED entries. It returns the
                // first entry with the ID.
                MetaInfo exportedMetaInfo = m_metaInfoList.Find(item => item.ID == exportMetaInfoId);

                if (exportedMetaInfo != null)
                {
                    int headerSize = 8;
                    // Writes everything after the 8-byte header, whatever the format word says.
                    // For a format-0 payload, any serial-number block is included in the file.
                    if (exportedMetaInfo.Payload.Length >= headerSize)
                    {
                        byte[] bin = new byte[exportedMetaInfo.Payload.Length - headerSize];
                        Buffer.BlockCopy(exportedMetaInfo.Payload, headerSize, bin, 0, bin.Length);

                        SaveFileDialog filedialog = new SaveFileDialog();
                        filedialog.DefaultExt = ".bin";
                        filedialog.Filter = "Binary file|*.bin";
                        if (filedialog.ShowDialog() == DialogResult.OK)
                        {
                            try
                            {
                                string filetowrite = filedialog.FileName;
                                System.IO.File.WriteAllBytes(filetowrite, bin);
                            }
                            catch
                            {
                                 // A failed write is logged and the dialog stays open. The user
                                 // sees no message.
                                 Logger.Instance.Log(LogMsgTypes.Error, this.GetType().Name, "Cannot export data to binary file.", Logger.Instance.MainLogControlId);
                            }
                        }
                    }
                }
            }
        }
    }
}
