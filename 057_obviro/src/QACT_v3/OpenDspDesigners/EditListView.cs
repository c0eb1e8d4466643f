using System;
using System.Drawing;
using System.Windows.Forms;

namespace QACT_v3.OpenDspDesigners
{
    /// <summary>
    /// Details list view of the database designer whose module type (or gain dependent) column and
    /// Proc ID column are edited in place: a double-click on a cell of one of these columns places
    /// a drop-down list over the cell. Picking an entry writes it into the cell and raises the
    /// SelectedIndexChanged event of MainComboBox or ProcIDComboBox, which the designer handles.
    /// </summary>
    public class EditListView : ListView
    {
        /// <summary>
        /// Combo box that raises no SelectedIndexChanged while the list view fills it and selects the
        /// value of the cell, so that only a choice of the user reaches the handlers.
        /// </summary>
        private class CellComboBox : ComboBox
        {
            internal bool SuppressSelectionEvents;

            protected override void OnSelectedIndexChanged(EventArgs e)
            {
                if (!SuppressSelectionEvents)
                {
                    base.OnSelectedIndexChanged(e);
                }
            }
        }

        private static readonly string[] GAIN_DEPENDENT_ITEMS = new string[] { "Yes", "No" };
        private static readonly string[] VOICE_COPP_RX_TYPE_ITEMS = new string[] { "Common", "Volume", "Vocoder Dependent" };
        private static readonly string[] VOICE_COPP_TX_TYPE_ITEMS = new string[] { "Common", "Vocoder Dependent" };
        /// <summary> Index + 1 is the procID written by the designer </summary>
        private static readonly string[] PROC_ID_ITEMS = new string[] { "ADSP", "MDSP", "SDSP" };

        private CellComboBox m_mainComboBox = new CellComboBox();
        private CellComboBox m_procIDComboBox = new CellComboBox();
        private ListViewItem.ListViewSubItem m_editedSubItem;
        private int m_columWCmbox = -1;
        private int m_columWCmboxProcID = -1;
        private int m_mouseX;
        private int m_mouseY;

        /// <summary> Index of the column edited through MainComboBox (-1: none) </summary>
        public int ColumWCmbox
        {
            get { return m_columWCmbox; }
            set { m_columWCmbox = value; }
        }

        /// <summary> Index of the column edited through ProcIDComboBox (-1: none) </summary>
        public int ColumWCmboxProcID
        {
            get { return m_columWCmboxProcID; }
            set { m_columWCmboxProcID = value; }
        }

        /// <summary> Drop-down list of the module type (or gain dependent) column </summary>
        public ComboBox MainComboBox
        {
            get { return m_mainComboBox; }
        }

        /// <summary> Drop-down list of the Proc ID column </summary>
        public ComboBox ProcIDComboBox
        {
            get { return m_procIDComboBox; }
        }

        /// <summary> The list shows a VOICE_COPP_RX topology: types Common, Volume, Vocoder Dependent </summary>
        public bool IsVoicCoppRx { get; set; }

        /// <summary> The list shows a VOICE_COPP_TX topology: types Common, Vocoder Dependent </summary>
        public bool IsVoicCoppTx { get; set; }

        /// <summary> When set, a double-click opens no drop-down list </summary>
        public bool DisableDoubleClick { get; set; }

        public EditListView()
        {
            this.View = System.Windows.Forms.View.Details;
            this.FullRowSelect = true;

            InitializeComboBox(m_mainComboBox);
            InitializeComboBox(m_procIDComboBox);

            this.MouseDown += new MouseEventHandler(EditListView_MouseDown);
            this.DoubleClick += new EventHandler(EditListView_DoubleClick);
        }

        private void InitializeComboBox(CellComboBox comboBox)
        {
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox.Visible = false;
            this.Controls.Add(comboBox);
            // Attached here, before any handler of the designer, so the cell already shows the
            // choice when the designer reads or corrects it.
            comboBox.SelectedIndexChanged += new EventHandler(ComboBox_SelectedIndexChanged);
            comboBox.Leave += new EventHandler(ComboBox_Leave);
        }

        private void EditListView_MouseDown(object sender, MouseEventArgs e)
        {
            m_mouseX = e.X;
            m_mouseY = e.Y;
            HideComboBoxes();
        }

        private void EditListView_DoubleClick(object sender, EventArgs e)
        {
            if (DisableDoubleClick)
                return;

            ListViewItem clickedItem = this.GetItemAt(m_mouseX, m_mouseY);
            if (clickedItem == null)
                return;
            ListViewItem.ListViewSubItem clickedSubItem = clickedItem.GetSubItemAt(m_mouseX, m_mouseY);
            if (clickedSubItem == null)
                return;

            int column = clickedItem.SubItems.IndexOf(clickedSubItem);
            if (column < 0)
                return;

            if (column == m_columWCmbox)
            {
                string[] items = GAIN_DEPENDENT_ITEMS;
                if (IsVoicCoppRx)
                    items = VOICE_COPP_RX_TYPE_ITEMS;
                else if (IsVoicCoppTx)
                    items = VOICE_COPP_TX_TYPE_ITEMS;
                ShowComboBox(m_mainComboBox, items, clickedSubItem);
            }
            else if (column == m_columWCmboxProcID)
            {
                ShowComboBox(m_procIDComboBox, PROC_ID_ITEMS, clickedSubItem);
            }
        }

        private void ShowComboBox(CellComboBox comboBox, string[] items, ListViewItem.ListViewSubItem subItem)
        {
            HideComboBoxes();

            comboBox.SuppressSelectionEvents = true;
            try
            {
                comboBox.Items.Clear();
                comboBox.Items.AddRange(items);
                comboBox.SelectedIndex = Array.IndexOf(items, subItem.Text);
            }
            finally
            {
                comboBox.SuppressSelectionEvents = false;
            }

            m_editedSubItem = subItem;
            Rectangle bounds = subItem.Bounds;
            comboBox.Bounds = new Rectangle(bounds.Left, bounds.Top, bounds.Width, bounds.Height);
            comboBox.Visible = true;
            comboBox.BringToFront();
            comboBox.Focus();
        }

        private void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            if (m_editedSubItem != null && comboBox.SelectedIndex >= 0)
            {
                m_editedSubItem.Text = comboBox.Text;
            }
        }

        private void ComboBox_Leave(object sender, EventArgs e)
        {
            HideComboBoxes();
        }

        private void HideComboBoxes()
        {
            m_mainComboBox.Visible = false;
            m_procIDComboBox.Visible = false;
            m_editedSubItem = null;
        }
    }
}
