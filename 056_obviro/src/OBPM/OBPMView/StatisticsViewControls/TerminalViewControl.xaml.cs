/*
 * Draws one module's capability as a small diagram: a central button carrying the capability name,
 * sink terminals on the left whose arrows point into it, and source terminals on the right that
 * lead away from it, each terminal made of a line, an arrowhead, an end circle and a label. The
 * constructor reads pin names from the controller and picks terminal counts and row spacing by
 * calibration mode. It then builds the button before any shape, because every position is worked
 * out from the button's height and left edge. Shapes sit in parallel per-terminal lists that the
 * Create methods fill and the Draw methods position and add to the canvas. Labels containing "OP:"
 * act as links that open a capability view through the online controller and raise the close
 * event, and Close detaches their handlers.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using obviro.mm.avt.OBPM.Controller;
using System.Linq;
using System.Reflection;

namespace OBPM.OBPMView.StatisticsViewControls
{
    /// <summary>
    /// Interaction logic for TerminalViewControl.xaml
    /// </summary>
    public partial class TerminalViewControl : UserControl
    {
        /// <summary>
        /// Length of every terminal line, and the minimum width of every label, so a label spans
        /// the line it sits under.
        /// </summary>
        private const ushort TERMINAL_LINE_WIDTH = 145;
        private const ushort BTN_MIN_HEIGHT = 70;
        /// <summary>
        /// Horizontal depth of each arrowhead; on the source side it also sets where the end circle
        /// starts, at the arrow tip.
        /// </summary>
        private const ushort ARROW_WIDTH = 5;
        private const ushort ELLIPSE_WIDTH = 10;
        /// <summary>
        /// Not a constant: the constructor sets 40 outside offline mode and 30 in offline mode. It
        /// is both the vertical step between rows and the button height given to each row.
        /// </summary>
        private ushort TERMINAL_HEIGHT_DIS = 40;
        /// <summary>
        /// Used as the y of the first row, twice over as extra button height for a single terminal,
        /// and as padding below the button in the control's height.
        /// </summary>
        private const ushort BUFFER_LEN = 10;
        IBaseController m_Controller = null;
        Button m_btnCapability = null;
        //Number of Actuly connected.
        List<Ellipse> m_lstSrcEllipseCtrls = null;
        /// <summary>
        /// These lists run in parallel: index i in each one is the same terminal. The Create
        /// methods fill each list with exactly the terminal count for its side, so the bounds
        /// checks in the Draw methods pass for every row that DrawControls asks for.
        /// </summary>
        List<Ellipse> m_lstSnkEllipseCtrls = null;
        List<Polygon> m_lstSrcArrowCtrls = null;
        List<Polygon> m_lstSnkArrowCtrls = null;
        List<Line> m_lstSrcLineCtrls = null;
        List<Line> m_lstSnkLineCtrls = null;
        List<TextBlock> m_lstSrcTextCtrls = null;
        List<TextBlock> m_lstSnkTextCtrls = null;
        /// <summary>
        /// Terminal counts set in the constructor. Which pin-name list each one counts depends on
        /// the calibration mode.
        /// </summary>
        ushort m_SnkTerminalSize = 0;

        ushort m_SourceTerminalSize = 0;
        /// <summary>
        /// Set to 160 by CreateButton. Sink arrow tips end exactly at this x, touching the button's
        /// left edge.
        /// </summary>
        ushort BTN_LEFT_X_POS;
        List<string> m_listInputTerminals;
        List<string> m_listOutputTerminals;
        /// <summary>
        /// The larger of the two counts, recorded by CreateButton; the button height is derived
        /// from it.
        /// </summary>
        ushort m_MaxSourceSnkSize = 0;
        /// <summary>
        /// Marker for operator labels: labels containing it are styled as links and react to clicks
        /// and hover.
        /// </summary>
        const string STR_OPERATOR_ID = "OP:";

        /// <summary>
        /// Delegate to notify the closure of user control.
        /// </summary>
        public event System.Action eventNotifyUserctrlClose;

        /// <summary>
        /// Constructor for TerminalViewControl class
        /// </summary>
        /// <param name="Controller">Controller reference</param>
        /// <param name="moduleID">Module ID</param>
        public TerminalViewControl(IBaseController Controller, uint moduleID)
        {
            InitializeComponent();

            m_Controller = Controller;

            string strCapabilityName = "";
            // ReadPinInfo fills both pin-name lists and the capability name. If the result is not
            // success, no button or shapes are built and the shape lists stay null.
            OBPMRESULT result = Controller.ReadPinInfo(moduleID,
                                        out m_listInputTerminals,
                                        out m_listOutputTerminals,
                                        out strCapabilityName);

            if (RESULT.SUCCESS == result.Result)
            {
                // In offline mode the count roles swap, so inputs give the source count. In that
                // mode the labels get generic names instead of indexing the name lists, so a count
                // taken from one list is never used to index the other.
                if (m_Controller.CalibrationMode != CALMODE.CM_OFFLINE)
                {
                    m_SnkTerminalSize = (ushort)m_listInputTerminals.Count();
                    m_SourceTerminalSize = (ushort)m_listOutputTerminals.Count();
                    TERMINAL_HEIGHT_DIS = 40;
                }
                else
                {
                    m_SourceTerminalSize = (ushort)m_listInputTerminals.Count();
                    m_SnkTerminalSize = (ushort)m_listOutputTerminals.Count();
                    TERMINAL_HEIGHT_DIS = 30;
                }

                // When the capability name is empty, a button with no text is made, because
                // CreateControls reads m_btnCapability.Width and Height.
                // Each space becomes a line break, so a multi-word name stacks inside the
                // narrow 55-unit-wide button; the tooltip puts the spaces back.
                string strButtonText = strCapabilityName.Replace(' ', '\n');
                // Order matters here. The counts must be set before CreateButton, because it
                // derives the button height from them, and CreateButton must run before
                // CreateControls, because the drawing reads the button's height, width and
                // BTN_LEFT_X_POS.
                CreateButton(strButtonText);
                CreateControls();
            }
        }

        /// <summary>
        /// Create the oops Controls
        /// </summary>
        private void CreateControls()
        {
            // All shapes are created first, then DrawControls positions them and adds them to the
            // canvas.
            CreateEllipseControls();

            CreateLineArrowControls();

            CreateTextControls();

            DrawControls();

            // When an offline controller handle exists, lines and arrows start hidden while the
            // circles and labels stay visible; MonitoringMode shows them again.
            if (m_Controller.OfflineControllerHandle != null)
            {
                ShowTerminals(false);
            }

            // Width is 160 on each side plus the 55-wide button, giving 375. This is also where
            // the source circles end: 215 + 145 + 5 + 10. Height example: three rows at spacing 40
            // give a button of 120, so the control is 130.
            double iExpandedWidth = 160;
            this.Width = (2 * iExpandedWidth) + m_btnCapability.Width;
            this.Height = m_btnCapability.Height + BUFFER_LEN;
        }

        /// <summary>
        /// Create button to show it as a capability.
        /// </summary>
        /// <param name="btnName"></param>
        private void CreateButton(string btnName)
        {
            m_btnCapability = new Button();
            m_btnCapability.Name = "btnCapability";
            BTN_LEFT_X_POS = 160;
            m_btnCapability.Content = btnName;
            m_btnCapability.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            m_btnCapability.Margin = new Thickness(BTN_LEFT_X_POS, 2, 0, 0);
            m_btnCapability.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            m_btnCapability.Width = 55;
            // Only online mode gets light blue; offline and any other mode get pink, and
            // MonitoringMode later turns the button blue.
            if (m_Controller.CalibrationMode == CALMODE.CM_ONLINE)
            {
                m_btnCapability.Background = Brushes.LightBlue;
            }
            else
            {
                m_btnCapability.Background = Brushes.Pink;
            }
            m_btnCapability.Visibility = System.Windows.Visibility.Visible;
            m_btnCapability.ToolTip = btnName.Replace("\n", " ");

            // Example: 3 sources and 2 sinks online give 3 × 40 = 120 units of height. If both
            // counts are zero, the height is 0.
            ushort iMax = Math.Max(m_SnkTerminalSize, m_SourceTerminalSize);
            m_MaxSourceSnkSize = iMax;
            m_btnCapability.Height = iMax * TERMINAL_HEIGHT_DIS;
            // With a single row the button would be only one spacing tall, so 20 is added: 40 + 20
            // = 60 online. DrawControls then centres that row at y 30.
            if (m_MaxSourceSnkSize == 1)
            {
                m_btnCapability.Height += 2 * BUFFER_LEN;
            }
            m_DiagramCanvas.Children.Add(m_btnCapability);
        }

        /// <summary>
        /// Draw the terminal controls 
        /// </summary>
        private void DrawControls()
        {
            // Rows start 10 from the top and step by the spacing, for example 10, 50 and 90 at
            // spacing 40. The source and sink columns are laid out independently, so with 3
            // sources and 2 sinks the sinks take the first two rows.
            int topPosition = BUFFER_LEN;
            int index = topPosition;
            int yAxisPos = TERMINAL_HEIGHT_DIS;

            // A lone terminal is moved to half the button height instead of the top row, so it
            // lines up with the button's middle.
            if (m_SourceTerminalSize == 1)
            {
                index = (int)(m_btnCapability.Height / 2.0);
            }
            for (int i = 0; i < m_SourceTerminalSize; i++)
            {
                DrawSourceTerminal(index, i);
                index += yAxisPos;
            }

            index = topPosition;
            if (m_SnkTerminalSize == 1)
            {
                index = (int)(m_btnCapability.Height / 2.0);
            }
            for (int i = 0; i < m_SnkTerminalSize; i++)
            {
                DrawSinkTerminal(index, i);
                index += yAxisPos;
            }
        }

        /// <summary>
        /// Draw the Source terminal.
        /// </summary>
        /// <param name="topPosition"></param>
        /// <param name="index"></param>
        private void DrawSourceTerminal(int topPosition, int index)
        {
            // Any index without a matching circle is skipped silently instead of throwing.
            if ((index >= m_lstSrcEllipseCtrls.Count()) || (index < 0))
            {
                return;
            }
            // 160 + 55 = 215, the button's right edge, where source lines begin.
            int iLeft = (int)(BTN_LEFT_X_POS + m_btnCapability.Width);

            //Draw the Source Line & Arrow.
            if ((index >= m_lstSrcArrowCtrls.Count()) || (index >= m_lstSrcLineCtrls.Count()))
            {
                return;
            }

            Ellipse srcEllipse = m_lstSrcEllipseCtrls[index];

            // The line runs from x 215 to 360 at y topPosition + 5, the vertical centre of the
            // 10-high circle placed at topPosition.
            m_lstSrcLineCtrls[index].X1 = iLeft;
            m_lstSrcLineCtrls[index].Y1 = topPosition + (srcEllipse.Height / 2);
            m_lstSrcLineCtrls[index].X2 = iLeft + TERMINAL_LINE_WIDTH;
            m_lstSrcLineCtrls[index].Y2 = topPosition + (srcEllipse.Height / 2);
            m_DiagramCanvas.Children.Add(m_lstSrcLineCtrls[index]);

            //Arrow.
            Point pt0 = new Point(m_lstSrcLineCtrls[index].X2, m_lstSrcLineCtrls[index].Y1 - 4);
            // A triangle with its base at x 360, 4 above and below the line, and its tip 5 further
            // right at 365, pointing away from the button.
            Point pt1 = new Point(m_lstSrcLineCtrls[index].X2 + ARROW_WIDTH, m_lstSrcLineCtrls[index].Y1);
            Point pt2 = new Point(m_lstSrcLineCtrls[index].X2, m_lstSrcLineCtrls[index].Y1 + 4);

            System.Windows.Media.PointCollection pts = new System.Windows.Media.PointCollection();
            pts.Add(pt1);
            pts.Add(pt0);
            pts.Add(pt2);
            m_lstSrcArrowCtrls[index].Points = pts;

            // Children are added in the order line, arrow, circle, label. Later children are drawn
            // over earlier ones, so the circle covers the line's end.
            m_DiagramCanvas.Children.Add(m_lstSrcArrowCtrls[index]);

            // Last add the ellipse so the we can rendered this on line and 
            // Arrow shape.
            if ((index >= m_lstSrcEllipseCtrls.Count()) || (index >= m_lstSrcTextCtrls.Count()))
            {
                return;
            }
            // The circle's left edge is the arrow tip at 365, so it spans 365 to 375, the
            // control's right edge.
            m_lstSrcEllipseCtrls[index].Margin = new Thickness(pt1.X, topPosition, 0, 0);
            m_DiagramCanvas.Children.Add(m_lstSrcEllipseCtrls[index]);


            //Draw the text "Source" n where n is the node id
            m_lstSrcTextCtrls[index].Margin = new Thickness(iLeft + 10, pt1.Y + 4, 0, 0);
            // The label above sits at x 225 and y topPosition + 9, just under the line. Outside
            // offline mode, source rows show output pin names, because outputs were counted as
            // sources in that mode.
            if (m_Controller.CalibrationMode != CALMODE.CM_OFFLINE)
            {
                m_lstSrcTextCtrls[index].Text = m_listOutputTerminals[index];
            }
            else
            {
                m_lstSrcTextCtrls[index].Text = "Source " + index;
            }
            // Marker labels get link styling. The click handler opens a view only for these
            // labels.
            if (m_lstSrcTextCtrls[index].Text.Contains(STR_OPERATOR_ID))
            {
                m_lstSrcTextCtrls[index].TextDecorations = System.Windows.TextDecorations.Underline;
                m_lstSrcTextCtrls[index].Foreground = new SolidColorBrush(Colors.DarkBlue);
                m_lstSrcTextCtrls[index].ToolTip = "Click to display the Operator view.";
            }

            m_DiagramCanvas.Children.Add(m_lstSrcTextCtrls[index]);
        }

        /// <summary>
        /// Draw the Sink terminal.
        /// </summary>
        /// <param name="topPosition"></param>
        /// <param name="index"></param>
        private void DrawSinkTerminal(int topPosition, int index)
        {
            // The sink column starts at the control's left edge.
            int iLeft = 0;  
            if ((index >= m_lstSnkEllipseCtrls.Count()) || (index < 0))
            {
                return;
            }
            //Draw the Ellipse
            m_lstSnkEllipseCtrls[index].Margin = new Thickness(iLeft, topPosition, 0, 0);
            // The circle goes in first here, at x 0 to 10, because the sink line starts at its
            // right edge.
            m_DiagramCanvas.Children.Add(m_lstSnkEllipseCtrls[index]);

            //Draw the Sink Line & Arrow.
            if ((index >= m_lstSnkArrowCtrls.Count()) || (index >= m_lstSnkLineCtrls.Count()))
            {
                return;
            }

            Ellipse snkEllipse = m_lstSnkEllipseCtrls[index];

            // The line runs from x 10 to 155 and its arrow tip reaches 160, which equals
            // BTN_LEFT_X_POS, so sink arrows point into the button.
            m_lstSnkLineCtrls[index].X1 = snkEllipse.Width + iLeft;
            m_lstSnkLineCtrls[index].Y1 = topPosition + (snkEllipse.Height / 2);
            m_lstSnkLineCtrls[index].X2 = snkEllipse.Width + iLeft + TERMINAL_LINE_WIDTH;
            m_lstSnkLineCtrls[index].Y2 = topPosition + (snkEllipse.Height / 2);
            m_DiagramCanvas.Children.Add(m_lstSnkLineCtrls[index]);

            Point pt0 = new Point(m_lstSnkLineCtrls[index].X2, m_lstSnkLineCtrls[index].Y1 - 4);
            Point pt1 = new Point(m_lstSnkLineCtrls[index].X2 + ARROW_WIDTH, m_lstSnkLineCtrls[index].Y1);
            Point pt2 = new Point(m_lstSnkLineCtrls[index].X2, m_lstSnkLineCtrls[index].Y1 + 4);

            System.Windows.Media.PointCollection pts = new System.Windows.Media.PointCollection();
            pts.Add(pt1);
            pts.Add(pt0);
            pts.Add(pt2);
            m_lstSnkArrowCtrls[index].Points = pts;

            m_DiagramCanvas.Children.Add(m_lstSnkArrowCtrls[index]);

            //Draw the text "Sink" n where n is the node id
            if ((index >= m_lstSnkTextCtrls.Count()))
            {
                return;
            }
            // The label sits at x 4 and y topPosition + 9. It is left-aligned, while source labels
            // are right-aligned toward their circle.
            m_lstSnkTextCtrls[index].Margin = new Thickness(iLeft + 4, pt1.Y + 4, 0, 0);
            if (m_Controller.CalibrationMode != CALMODE.CM_OFFLINE)
            {
                // Outside offline mode, sink rows show input pin names, matching how the
                // constructor counted sinks.
                m_lstSnkTextCtrls[index].Text = m_listInputTerminals[index];
            }
            else
            {
                m_lstSnkTextCtrls[index].Text = "Sink " + index;

            }
            if (m_lstSnkTextCtrls[index].Text.Contains(STR_OPERATOR_ID))
            {
                m_lstSnkTextCtrls[index].TextDecorations = System.Windows.TextDecorations.Underline;
                m_lstSnkTextCtrls[index].Foreground = new SolidColorBrush(Colors.DarkBlue);
                m_lstSnkTextCtrls[index].ToolTip = "Click to display the Operator view.";
            }

            m_DiagramCanvas.Children.Add(m_lstSnkTextCtrls[index]);
        }

        #region Create VCD Controls
        /// <summary>
        /// Create Ellipse controls.
        /// </summary>
        private void CreateEllipseControls()
        {
            // Exactly one circle per counted terminal; index i later selects row i.
            m_lstSrcEllipseCtrls = new List<Ellipse>();
            for (int i = 0; i < m_SourceTerminalSize; i++)
            {
                Ellipse ellipse = CreateEllipse(TerminalType.Source, (ushort) i);
                m_lstSrcEllipseCtrls.Add(ellipse);
            }
            m_lstSnkEllipseCtrls = new List<Ellipse>();
            for (int i = 0; i < m_SnkTerminalSize; i++)
            {
                Ellipse ellipse = CreateEllipse(TerminalType.Sink, (ushort)i);
                m_lstSnkEllipseCtrls.Add(ellipse);
            }
        }
        
        /// <summary>
        /// Create Line and Arrow pointers.
        /// </summary>
        private void CreateLineArrowControls()
        {
            // One arrow per terminal on each side. The points are only set later by the Draw
            // methods.
            m_lstSrcArrowCtrls = new List<Polygon>();
            //Create Only the actual connected Src and Sink Ports.
            for (int i = 0; i < m_SourceTerminalSize; i++)
            {
                Polygon arrow = CreatePolygon(TerminalType.Source, (ushort) i);
                m_lstSrcArrowCtrls.Add(arrow);
            }
            m_lstSnkArrowCtrls = new List<Polygon>();
            for (int i = 0; i < m_SnkTerminalSize; i++)
            {
                Polygon arrow = CreatePolygon(TerminalType.Source, (ushort)i);
                m_lstSnkArrowCtrls.Add(arrow);
            }

            m_lstSrcLineCtrls = new List<Line>();
            //Create Only the actual connected Src and Sink Ports.
            for (int i = 0; i < m_SourceTerminalSize; i++)
            {
                Line line = CreateLine(TerminalType.Source, (ushort)i);
                m_lstSrcLineCtrls.Add(line);
            }
            m_lstSnkLineCtrls = new List<Line>();
            for (int i = 0; i < m_SnkTerminalSize; i++)
            {
                Line line = CreateLine(TerminalType.Sink, (ushort)i);
                m_lstSnkLineCtrls.Add(line);
            }
        }
        /// <summary>
        /// Create TextBlock controls.
        /// </summary>
        private void CreateTextControls()
        {
            m_lstSrcTextCtrls = new List<TextBlock>();
            for (int i = 0; i < m_SourceTerminalSize; i++)
            {
                TextBlock textLbl = CreateTextLabel(TerminalType.Source, (ushort) i);
                // Every label gets the same three handlers, whether or not it is an operator
                // label. The handlers themselves check for the marker, and Close removes all
                // three.
                textLbl.MouseLeftButtonUp += new MouseButtonEventHandler(MouseLeftBtnUp_SrcSnkTexts);
                textLbl.MouseEnter += new MouseEventHandler(MouseEnter_SrcSnkTexts);
                textLbl.MouseLeave += new MouseEventHandler(MouseLeave_SrcSnkTexts);

                m_lstSrcTextCtrls.Add(textLbl);
            }
            m_lstSnkTextCtrls = new List<TextBlock>();
            for (int i = 0; i < m_SnkTerminalSize; i++)
            {
                TextBlock textLbl = CreateTextLabel(TerminalType.Sink, (ushort) i);
                textLbl.MouseLeftButtonUp += new MouseButtonEventHandler(MouseLeftBtnUp_SrcSnkTexts);
                textLbl.MouseEnter += new MouseEventHandler(MouseEnter_SrcSnkTexts);
                textLbl.MouseLeave += new MouseEventHandler(MouseLeave_SrcSnkTexts);
                m_lstSnkTextCtrls.Add(textLbl);
            }
        }

        /// <summary>
        /// Create the TextBlock
        /// </summary>
        /// <param name="termType"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private TextBlock CreateTextLabel(TerminalType termType, ushort index)
        {
            TextBlock txtBlock = new TextBlock();
            if (termType == TerminalType.Source)
            {
                txtBlock.Name = "txtSource" + index;
                // Placeholder text; the Draw methods overwrite it with a pin name or a generic
                // name, and the link check runs on that final text.
                txtBlock.Text = "Source " + index;
                txtBlock.TextAlignment = System.Windows.TextAlignment.Right;
            }
            else
            {
                txtBlock.Name = "txtSink" + index;
                txtBlock.Text = "Sink " + index;
                txtBlock.TextAlignment = System.Windows.TextAlignment.Left;
            }
            txtBlock.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            txtBlock.FontWeight = System.Windows.FontWeights.SemiBold;
            txtBlock.FontSize = 11;
            txtBlock.Visibility = System.Windows.Visibility.Visible;
            // With the minimum width equal to the line length, a right-aligned source label ends
            // near its circle.
            txtBlock.MinWidth = TERMINAL_LINE_WIDTH;
            return txtBlock;
        }

        /// <summary>
        /// Create Line.
        /// </summary>
        /// <param name="termType"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private Line CreateLine(TerminalType termType, ushort index)
        {
            // The name combines the terminal type and index, for example "LineSink2".
            Line line = new Line()
            {
                Name = "Line" + termType.ToString() + index.ToString(),
                Stroke = Brushes.Black,
                StrokeThickness = 2,
                Fill = Brushes.Black,
                Visibility = System.Windows.Visibility.Visible
            };
            return line;
        }

        /// <summary>
        /// Create Polygon.
        /// </summary>
        /// <param name="termType"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private Polygon CreatePolygon(TerminalType termType, ushort index)
        {
            // The arrow has no points yet; the Draw methods set the three-point triangle.
            Polygon arrow = new Polygon()
            {
                Name = "Arrow" + termType.ToString() + index.ToString(),
                Stroke = Brushes.Black,
                Fill = Brushes.Black,
                Visibility = System.Windows.Visibility.Visible
            };
            return arrow;
        }



        /// <summary>
        /// Create Ellipse.
        /// </summary>
        /// <param name="termType"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private Ellipse CreateEllipse(TerminalType termType, ushort index)
        {
            // A 10 × 10 circle marking the terminal's outer end. Fill is assigned twice, and White
            // is the value that remains.
            Ellipse ellipse = new Ellipse();
            ellipse.Fill = Brushes.WhiteSmoke;
            string termName = "";
            if (termType == TerminalType.Sink)
            {
                termName = "Sink";
            }
            else
            {
                termName = "Source";
            }
            ellipse.Height = ELLIPSE_WIDTH;
            ellipse.Stroke = Brushes.Black;
            ellipse.StrokeThickness = 2;
            ellipse.Name = "ellipse" + termName + index;
            ellipse.Visibility = System.Windows.Visibility.Visible;
            ellipse.Width = ELLIPSE_WIDTH;
            ellipse.Fill = Brushes.White;
            return ellipse;
        }

        /// <summary>
        /// Shows or Hides all the terminals.
        /// </summary>
        /// <param name="bShow"></param>
        public void ShowTerminals(bool bShow)
        {
            // Only arrows and lines are toggled; circles and labels keep their visibility. Hidden
            // keeps each element's layout space, so nothing shifts when they reappear.
            foreach (Polygon arrow in m_lstSrcArrowCtrls)
            {
                arrow.Visibility = bShow ? Visibility.Visible : Visibility.Hidden;
            }
            foreach (Polygon arrow in m_lstSnkArrowCtrls)
            {
                arrow.Visibility = bShow ? Visibility.Visible : Visibility.Hidden;
            }
            foreach (Line line in m_lstSrcLineCtrls)
            {
                line.Visibility = bShow ? Visibility.Visible : Visibility.Hidden;
            }
            foreach (Line line in m_lstSnkLineCtrls)
            {
                line.Visibility = bShow ? Visibility.Visible : Visibility.Hidden;
            }
        }

        /// <summary>
        /// Move to the Monitoring mode.
        /// </summary>
        public void MonitoringMode()
        {
            ShowTerminals(true);
            // Blue marks monitoring, as distinct from the light blue or pink chosen at creation.
            m_btnCapability.Background = Brushes.Blue;
        }
        #endregion

        private void MouseLeftBtnUp_SrcSnkTexts(object sender, MouseButtonEventArgs e)
        {
            TextBlock textBlk = (TextBlock)sender;
            if (textBlk != null)
            {
                String text = textBlk.Text;
                if (text.Contains(STR_OPERATOR_ID))
                {
                    // Only the part before the first comma must hold the marker, so a label where
                    // "OP:" appears only after a comma opens nothing.
                    string[] strLst = text.Split(',');
                    if ((strLst.Count() > 0) && (strLst[0].Contains(STR_OPERATOR_ID)))
                    {
                        int iOffset = text.IndexOf(':');
                        // Takes the six characters after the first ':' in the whole label, e.g.
                        // "OP:0x1234,..." gives "0x1234". If fewer than six characters follow
                        // that colon, all of them are taken.
                        string mid = text.Substring(iOffset + 1, Math.Min(6, text.Length - iOffset - 1));
                        // Only an id containing "0x" opens the capability view, through the online
                        // controller handle. The close event then lets the owner close this
                        // control.
                        if (mid.Contains("0x"))
                        {
                            m_Controller.OnlineControllerHandle.ShowCapabilityView(mid);
                            //Call call the delegates service to close the user control.
                            if (eventNotifyUserctrlClose != null)
                            {
                                eventNotifyUserctrlClose.Invoke();
                            }
                        }
                    }
                }
            }
        }

        private void MouseEnter_SrcSnkTexts(object sender, MouseEventArgs e)
        {
            TextBlock textBlk = (TextBlock)sender;
            if ((textBlk != null) && (textBlk.Text.Contains(STR_OPERATOR_ID)))
            {
                // The cursor is set on the whole control, not the label. Leave restores the arrow
                // only for marker labels, mirroring this check.
                this.Cursor = System.Windows.Input.Cursors.Hand; 
            }
        }

        private void MouseLeave_SrcSnkTexts(object sender, MouseEventArgs e)
        {
            TextBlock textBlk = (TextBlock)sender;
            if ((textBlk != null) && (textBlk.Text.Contains(STR_OPERATOR_ID)))
            {
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        /// <summary>
        /// Detaches the label handlers. Removing with new delegate instances works because
        /// delegates compare equal by target and method. It neither clears the canvas nor raises
        /// the close event.
        /// </summary>
        public void Close()
        {
            foreach (TextBlock textLbl in m_lstSrcTextCtrls)
            {
                textLbl.MouseLeftButtonUp -= new MouseButtonEventHandler(MouseLeftBtnUp_SrcSnkTexts);
                textLbl.MouseEnter -= new MouseEventHandler(MouseEnter_SrcSnkTexts);
                textLbl.MouseLeave -= new MouseEventHandler(MouseLeave_SrcSnkTexts);
            }
            foreach (TextBlock textLbl in m_lstSnkTextCtrls)
            {
                textLbl.MouseLeftButtonUp -= new MouseButtonEventHandler(MouseLeftBtnUp_SrcSnkTexts);
                textLbl.MouseEnter -= new MouseEventHandler(MouseEnter_SrcSnkTexts);
                textLbl.MouseLeave -= new MouseEventHandler(MouseLeave_SrcSnkTexts);
            }
           
        }
    }
}
