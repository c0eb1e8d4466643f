using System;
using System.Windows.Forms;
using System.Drawing;

namespace CustomControls
{
    /// <summary>
    /// Details view with in-place editing. A double-click places a TextBox over the clicked cell.
    /// Enter, a click elsewhere or loss of focus confirms the edit, and Escape drops it.
    /// </summary>
    public class EditListView : ListView
    {
        private TextBox m_txtEditBox = new TextBox();
        private ListViewItem.ListViewSubItem m_selectedListViewSubItem = new ListViewItem.ListViewSubItem();
        private ListViewItem m_selectedListViewItem = new ListViewItem();
        private AfterSubItemEdit m_AfterSubItemModified;
        /// <summary>
        /// This is the last mouse-down position. DoubleClick carries no coordinates, so the hit
        /// test uses these values.
        /// </summary>
        int intCurX;
        int intCurY;
        // Property Variable Declaration       
        private bool m_blnReadOnly;
        private bool m_blneditAllColumns;
        private bool m_blnIsShiftPressed;
        /// <summary>
        /// Set by any TextChanged on the edit box and cleared only when an edit is confirmed. While
        /// it is false, confirming neither raises the event nor writes the cell.
        /// </summary>
        public bool FlagTxtChanged = false;
        // Events
        public event AfterSubItemEdit AfterSubItemModified
        {
            // A hand-written accessor around a plain delegate field, so ValidateAndHideEditbox can
            // test it for null and invoke it directly.
            add { m_AfterSubItemModified = (AfterSubItemEdit)Delegate.Combine(m_AfterSubItemModified, value); }
            remove { m_AfterSubItemModified = (AfterSubItemEdit)Delegate.Remove(m_AfterSubItemModified, value); }
        }

        /// <summary>
        /// gives the read only status of the control
        /// </summary>
        public bool ReadOnly
        {
            get { return m_blnReadOnly; }
            set { m_blnReadOnly = value; }
        }

        /// <summary>
        /// assigns whether to edit all the column or only the text column
        /// </summary>
        public bool EditAllColumns
        {
            get { return m_blneditAllColumns; }
            set { m_blneditAllColumns = value; }
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        public EditListView()
        {
            this.View = System.Windows.Forms.View.Details;
            this.m_blnReadOnly = false;
            this.m_blnIsShiftPressed = false;

            this.FullRowSelect = true;
            // Handling some events
            this.MouseDown += new MouseEventHandler(EditListView_MouseDown);
            this.DoubleClick += new EventHandler(EditListView_DoubleClick);
            // Add some properties to the TextBox
            this.TabStop = true;
            // The box is a child of the list, so its Bounds are in the same client coordinates as
            // the sub item's Bounds.
            this.Controls.Add(m_txtEditBox);
            m_txtEditBox.Parent = this;
            m_txtEditBox.TabIndex = this.TabIndex;
            // All extended properties
            this.Controls.Add(m_txtEditBox);
            m_txtEditBox.Text = "";
            m_txtEditBox.Hide();            
            m_txtEditBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            
            // Handling Textbox Events
            m_txtEditBox.KeyPress += new KeyPressEventHandler(m_txtEditBox_KeyPress);
            m_txtEditBox.PreviewKeyDown += new PreviewKeyDownEventHandler(m_txtEditBox_PreviewKeyDown);
            m_txtEditBox.Leave += new EventHandler(m_txtEditBox_Leave);
            m_txtEditBox.TextChanged += new EventHandler(m_txtEditBox_changed);
        }

        /// <summary>
        /// marks that the text in the edit box has changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_txtEditBox_changed(object sender, EventArgs e)
        {
            FlagTxtChanged = true;
        }

        /// <summary>
        /// when the edit box loses focus the box is hidden
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_txtEditBox_Leave(object sender, EventArgs e)
        {
            // check the leave condition
            if (ValidateAndHideEditbox() == false)
                m_txtEditBox.Hide();
        }

        /// <summary>
        /// checks for the criteria if the shift key is pressed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_txtEditBox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // used only for tab key
            if (e.KeyValue == 9)
                m_blnIsShiftPressed = e.Shift;
        }

        /// <summary>
        /// checks the key evnet handler 
        /// if the key is 'Enter' 
        ///     selects the option in the sub item of the selected item
        /// if the key is 'Esc'
        ///     closes the edit box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_txtEditBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // on the enter key remove the edit box
            if (e.KeyChar == Convert.ToChar(Keys.Enter))
            {
                // After a cancel, the box is hidden here as well, so Enter ends the edit either
                // way.
                if (ValidateAndHideEditbox() == false)
                    m_txtEditBox.Hide();
            }
            else if (e.KeyChar == Convert.ToChar(Keys.Escape))
            {
                FlagTxtChanged = false;
                m_txtEditBox.Hide();
            }
        }

        /// <summary>
        /// controls the double click event on the list view
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void EditListView_DoubleClick(object sender, EventArgs e)
        {
            // ReadOnly blocks only the start of an edit. A box that is already open still commits.
            if (m_blnReadOnly == true)
                return;

            // get the item, with the item's sub item assign the edit box at the top of the item
            ListViewItem clickedItem = this.GetItemAt(intCurX, intCurY);
            if (clickedItem == null)
                return;
            // change the color of the background
            clickedItem.BackColor = this.BackColor;
            ListViewItem.ListViewSubItem clickedSubItem = clickedItem.GetSubItemAt(intCurX, intCurY);
            if (clickedSubItem == null)
                return;
            bool blnFirstColumn = false;
            // The sub item at index 0 is the first column. That cell is only editable when
            // EditAllColumns is true.
            if (clickedItem.SubItems.IndexOf(clickedSubItem) == 0)
            {
                // not in edit mode
                if (this.EditAllColumns == false)
                    return;
                blnFirstColumn = true;
            }         

            // octract the sub item and show the edit box on top of the sub item
            if(blnFirstColumn)
            {
                // The first sub item's Bounds span the whole row. The width is therefore clipped
                // to column 0, for example 80 pixels, instead of the full row width.
                m_txtEditBox.Bounds = new Rectangle(clickedSubItem.Bounds.X, clickedSubItem.Bounds.Y, this.Columns[0].Width, clickedSubItem.Bounds.Height);
                m_txtEditBox.Size = new Size(this.Columns[0].Width, clickedSubItem.Bounds.Height);
            }
            else
            {
                m_txtEditBox.Bounds = clickedSubItem.Bounds;
                m_txtEditBox.Size = new Size(clickedSubItem.Bounds.Width, clickedSubItem.Bounds.Height);                               
            }

            m_txtEditBox.Location = new Point(clickedSubItem.Bounds.Left, clickedSubItem.Bounds.Top);
            m_txtEditBox.Show();
            
            // select all the value in the edit box for retrieval
            m_txtEditBox.Text = clickedSubItem.Text;
            // Focus has to come after Show, because a hidden control cannot take focus.
            m_txtEditBox.Focus();
            m_txtEditBox.SelectAll();

            // get the sub item and its container item
            m_selectedListViewItem = clickedItem;
            // These are the targets of the next commit. They stay unchanged if the double-click
            // returned early.
            m_selectedListViewSubItem = clickedSubItem;
        }
       
        /// <summary>
        /// to get the current cursor value at the time of mouse down
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void EditListView_MouseDown(object sender, MouseEventArgs e)
        {
            intCurX = e.X;
            intCurY = e.Y;
            // hide the text box for the current option
            // update to the current option
            if (m_txtEditBox.Visible)
                ValidateAndHideEditbox();
        }

        /// <summary>
        /// validates the value and hides the edit box
        /// fires the update of the text box value to the list view item along with the Event
        /// </summary>
        /// <returns>returns 'true' if the value is good to go , 'false' otherwise</returns>
        private bool ValidateAndHideEditbox()
        {
            // Set the sub item text of the selected list view and fire the event
            if (m_txtEditBox.Text.Length > 0 && FlagTxtChanged == true)
            {
                // flag is only reset here, else unwanted changes go on
                FlagTxtChanged = false;
                // With no subscribers, the cell text is written directly, without raising the
                // event.
                if (m_AfterSubItemModified != null)
                {
                    // assign the item Id and sub item Id
                    int intItemId=this.Items.IndexOf(m_selectedListViewItem);
                    int intSubItemId=m_selectedListViewItem.SubItems.IndexOf(m_selectedListViewSubItem);
                    // Assign the values to the Event Sender
                    SubItemEditEventArgs myEvents = new SubItemEditEventArgs(intItemId, intSubItemId,m_txtEditBox.Text);
                    // Handlers run synchronously, and Cancel is read only after all of them have
                    // returned.
                    m_AfterSubItemModified(this, myEvents);
                    // check the event for the caneclation
                    if (myEvents.Cancel)
                    {
                        // make a re-edit on the box enter the text
                        m_txtEditBox.SelectAll();
                        // The box stays visible here. Callers either keep it open, as MouseDown
                        // does, or hide it themselves.
                        return false;
                    }
                }
                // Assign the value unless a handler cancelled the edit
                m_selectedListViewSubItem.Text = m_txtEditBox.Text;
            }
            m_txtEditBox.Hide();
            return true;
        }
    }
}
