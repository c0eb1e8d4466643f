/*
 * Reads a binary delta file chosen by the user and builds a text report of its header and entries.
 * Button_Click picks the path and calls ProcessFileOpenRequest. That method reads little-endian
 * uint32 fields with a BinaryReader, appends lines to the shared tempStr builder, and then shows
 * the whole builder in m_textblock2; ResultString returns the same text. The delta major version
 * decides the layout: version 1 always has a CPL field and plain entries, while any other version
 * has a CPL field only when the minor version is 1, plus two extra ids per entry. Since tempStr is
 * never cleared, each processed file adds to the report of earlier ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace QACT.Common.DeltaFileParser
{
    /// <summary>
    /// Delta file parser window interaction logic
    /// </summary>
    public partial class DeltaFileParserWindow : Window
    {
        /// <summary>
        /// Report text shared by ProcessFileOpenRequest, ResultString and the text block; it keeps
        /// growing across every file this window processes.
        /// </summary>
        private StringBuilder tempStr;

        /// <summary>
        /// contains the result processed from delta file
        /// </summary>
        public string ResultString
        {
            get
            {
                return tempStr.ToString();

            }
        }
        /// <summary>
        /// constructor
        /// </summary>
        public DeltaFileParserWindow()
        {
            InitializeComponent();
            tempStr = new StringBuilder();
            // Lets the XAML bind to members of the window itself, such as ResultString.
            this.DataContext = this;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog f = new OpenFileDialog();
            f.Filter = "Delta ACDB files (*.acdbdelta;*.dacdb)|*.acdbdelta;*.dacdb | All files (*.*)|*.*";
            DialogResult res = f.ShowDialog();

            if (res == System.Windows.Forms.DialogResult.OK)
            {
                m_textBox.Text = f.FileName;
            }

            // Parsing depends on FileName, not on the dialog result, so a dialog closed with no
            // file chosen leaves the report unchanged.
            if (!string.IsNullOrEmpty(f.FileName))
            {
                try
                {
                    ProcessFileOpenRequest(f.FileName);
                }
                catch (Exception ex)
                {
                    // Read failures surface here as a message box, for example a file that ends
                    // before a uint32 field (EndOfStreamException) or a file that cannot be
                    // opened; text appended before the failure stays in tempStr.
                    System.Windows.MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// This function opens the delta file and gives the information on what indexes are modified.
        /// It also specifies the unique and duplicate entries.
        /// </summary>
        /// <param name="strfilename">path of the delta file</param>
        public void ProcessFileOpenRequest(string strfilename)
        {
            // BinaryReader reads each uint32 as four little-endian bytes; the using block closes
            // the file even when a read throws.
            using (BinaryReader fileStream = new BinaryReader(File.OpenRead(strfilename)))
            {
                uint majorDeltaVersion = fileStream.ReadUInt32();
                uint minorDeltaVersion = fileStream.ReadUInt32();

                tempStr.Append("Delta File version:\r\n");
                tempStr.Append("Delta Major:" + majorDeltaVersion + "\tDelta minor:" + minorDeltaVersion);
                List<Idx> indexList = new List<Idx>();

                // Layout 1 has 8 bytes of delta version, 16 bytes of ACDB version and CPL info,
                // then the length and the entry count, so the first entry starts at byte 32.
                if (majorDeltaVersion == 1)
                {
                    uint acdbMajorVersion = fileStream.ReadUInt32();
                    uint acdbMinorVersion = fileStream.ReadUInt32();
                    uint acdbRevision = fileStream.ReadUInt32();
                    uint acdbCplInfo = fileStream.ReadUInt32();

                    tempStr.Append("\r\n ACDB File version:\r\n");
                    tempStr.Append("Major:" + acdbMajorVersion +
                        "\tMinor:" + acdbMinorVersion +
                        "\tRevsion:" + acdbRevision +
                        "\tCPLinfo:" + acdbCplInfo);

                    uint unLength = fileStream.ReadUInt32();

                    tempStr.Append("\r\n Length: " + unLength+"\r\n");
                    uint numberofIndexes = fileStream.ReadUInt32();

                    tempStr.Append("\r\n Number of entries: " + numberofIndexes+"\r\n");
                    string tempIdx = "";
                    for (int indexCount = 0; indexCount < numberofIndexes; indexCount++)
                    {
                        // The first uint32 of an entry is printed as the table id, and the second
                        // is the number of index values that follow.
                        uint subDataBlockSize = fileStream.ReadUInt32();
                        uint subTableId = fileStream.ReadUInt32();
                        tempIdx = "";
                        Idx index = new Idx(subTableId);
                        // Reads subTableId index values; for example, a count of 2 with a data
                        // length of 10 makes the entry 4+4+8+4+10 = 30 bytes.
                        for (int i = 0; i < subTableId; i++)
                        {
                            index.Indices.Add(fileStream.ReadUInt32());
                            tempIdx += "0X" + index.Indices[i].ToString("X") + "\t\t";
                        }
                        uint subDataBlockLen = fileStream.ReadUInt32();

                        tempStr.Append("Table ID:" + subDataBlockSize + "\tIndices Count:" + subTableId
                                                    + "\tDataLength:" + subDataBlockLen + "\r\n");

                        // Only the first occurrence of an equal Idx is kept in indexList; later
                        // matches are marked as duplicates on their own line.
                        if (indexList.Contains(index))
                        {
                            tempIdx += "Duplicate entry";
                        }
                        else
                        {
                            indexList.Add(index);
                        }

                        tempStr.Append(tempIdx + "\r\n");


                        // The payload is read only to move the stream to the next entry header;
                        // its bytes are not reported.
                        byte[] readbyte = fileStream.ReadBytes((int)subDataBlockLen);

                    }

                }
                else
                {
                    // For any other major version the ACDB version has three fields, plus the CPL
                    // field only when the minor delta version is 1, so the header before the first
                    // entry is 32 or 28 bytes.
                    uint acdbMajorVersion = fileStream.ReadUInt32();
                    uint acdbMinorVersion = fileStream.ReadUInt32();
                    uint acdbRevision = fileStream.ReadUInt32();

                    tempStr.Append("\r\n ACDB File version:\r\n");
                    if (minorDeltaVersion == 1)
                    {
                        uint acdbCplInfo = fileStream.ReadUInt32();
                        tempStr.Append("Major:" + acdbMajorVersion + 
                        "\tMinor:" + acdbMinorVersion + 
                        "\tRevsion:" + acdbRevision +
                        "\tCPLinfo:" + acdbCplInfo);

                    }
                    else
                    {
                        tempStr.Append("Major:" + acdbMajorVersion + 
                        "\tMinor:" + acdbMinorVersion + 
                        "\tRevsion:" + acdbRevision);

                    }
                    uint unLength = fileStream.ReadUInt32();

                    tempStr.Append("\r\n Length: " + unLength + "\r\n");
                    uint numberofIndexes = fileStream.ReadUInt32();

                    tempStr.Append("\r\n Number of entries: " + numberofIndexes + "\r\n");
                    string tempIdx = "";

                    for (int indexCount = 0; indexCount < numberofIndexes; indexCount++)
                    {
                        uint subDataBlockSize = fileStream.ReadUInt32();
                        uint subTableId = fileStream.ReadUInt32();

                        tempIdx = "";

                        Idx index = new Idx(subTableId);

                        for (int i = 0; i < subTableId; i++)
                        {
                            index.Indices.Add(fileStream.ReadUInt32());
                            tempIdx += "0X" + index.Indices[i].ToString("X") + "\t\t";
                        }
                        // In this layout two more uint32 ids follow the indices. They are printed
                        // in hex but are not added to index, so the duplicate check compares index
                        // values only; each entry is 8 bytes longer than in layout 1.
                        uint safeId = fileStream.ReadUInt32();
                        uint unityId = fileStream.ReadUInt32();
                        tempIdx += "0X" + safeId.ToString("X") + "\t\t";
                        tempIdx += "0X" + unityId.ToString("X") + "\t\t";
                        uint subDataBlockLen = fileStream.ReadUInt32();

                        tempStr.Append("Table ID:" + subDataBlockSize + "\tIndices Count:" + subTableId
                                                    + "\tDataLength:" + subDataBlockLen + "\r\n");
                        if (indexList.Contains(index))
                        {
                            tempIdx += "Duplicate entry";
                        }
                        else
                        {
                            indexList.Add(index);
                        }

                        tempStr.Append(tempIdx + "\r\n");


                        byte[] readbyte = fileStream.ReadBytes((int)subDataBlockLen);

                    }


                }

            }

            // Shows the full accumulated report, including text from files processed earlier.
            m_textblock2.Text = tempStr.ToString();
        }
    }

}
