/*
 * Runs a trend-chart window on its own STA thread and keeps a ZedGraph chart, a lazily filled tree
 * of domains and points, and a detail grid in step with one active TrendConfiguration. Run starts
 * the thread, and RunQuickTrendDialog builds the form, wires every handler, loads the first
 * configuration through SetConfig and then blocks in ShowDialog. Checking a tree node adds the
 * point through ConfigChanged and AddPoint: its curve is filled from the historian for the shown
 * span and then extended live by OnDataChanged, which is marshalled onto the window's thread. A
 * form tick calls CollectData, which slides the X axis to the newest time unless the user has
 * zoomed, scrolled or searched, and those actions reload history for the new span through
 * DoLoadData. Grid row i always shows tree node i among the visible nodes, and grid edits are
 * written into PointConfig by reflection on each column's DataPropertyName.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Valrotia;
using ColorPalettes;

using ZedGraph;
using DataPoint = Valrotia.DataPoint;
using System.Reflection;

namespace Plugin_QuickTrend
{
    public partial class QuickTrendThread : ThreadClass
    {

        #region Internal variables

        /// <summary>
        /// Shared by every instance and pre-incremented in the constructor, so the first window
        /// created gets id 1, the second 2, and so on.
        /// </summary>
        static int m_idSeed;  // Seed value for the creation of unique identifiers

        /// <summary>
        /// Id of this window, taken from m_idSeed when it is constructed.
        /// </summary>
        private int m_QuickPlotID;

        /// <summary>
        /// Built on first need in SetDetailGridRowCount from the public static Color properties of
        /// System.Drawing.Color, and used as the DataSource of every ColorName combo cell.
        /// </summary>
        public List<string> m_ColorNames;

        /// <summary>
        /// Entries are created on demand by LookupOrCreatePoint. The MyPoint for a name carries the
        /// links to its tree node, grid row and curve that the handlers below follow.
        /// </summary>
        private PointCache<MyPoint> m_points;   // Hash table that tracks historical data points by name

        private QuickTrendWindow m_Form = null;  // A reference to the QuickTrend Windows Form

        /// <summary>
        /// Index i holds the tree node that grid row i currently shows. PointTree_VisibleChanged
        /// rebuilds it.
        /// </summary>
        List<TreeNode> m_treeNodes = new List<TreeNode>(); // visible tree nodes

        /// <summary>
        /// Both values are OLE automation dates on the chart's UTC time axis. Zero means not known
        /// yet, and CollectData, DoData and RefreshEventData test for that.
        /// </summary>
        private double LastEventDataTime = 0; // The earliest time for which we can currently draw
        private double LastRealDataTime = 0;  // The latest time for which we can currently draw

        /// <summary>
        /// Text of the placeholder child that gives a node an expand button before its real
        /// children are fetched. FetchNodeChildren replaces it when the node is expanded.
        /// </summary>
        private string m_un = "[+]";

        /// <summary>
        /// Gives a colour name to points whose configuration says "Default". Named colours are
        /// reserved with it when a curve is added and released when the curve is removed.
        /// </summary>
        ColorCycler m_ColorList; // color generator

        /// <summary>
        /// Ticks every 30 ms in walk to see whether the tree's TopNode has changed, so the grid
        /// follows the tree as it scrolls.
        /// </summary>
        private Timer tmrTreewalker;

        /// <summary>
        /// TopNode seen on the previous walk tick.
        /// </summary>
        TreeNode tnOld;

        /// <summary>
        /// Set by searching and scrolling; IsZoomed combines it with the pane's own zoom state.
        /// </summary>
        bool m_IsZoomed = false;

        #endregion

        #region Public Properties

        /// <summary>
        /// The plugin configuration handed to this thread
        /// </summary>
        private QuickTrendConfig m_config { get; set; }

        /// <summary>
        /// The chart configuration currently shown
        /// </summary>
        private TrendConfiguration Config { get; set; }

        /// <summary>
        /// Set in ReleaseWindow. Once true, OnDataChanged drops incoming values.
        /// </summary>
        private bool m_isClosing=false;
        public bool IsClosing
        {
            get { return m_isClosing; }
            set { m_isClosing = value; }
        }


        /// <summary>
        /// Valid only after RunQuickTrendDialog has created m_Form; before that, reading it
        /// dereferences null.
        /// </summary>
        public ZedGraphControl GraphControl
        {
            get { return m_Form.TrendGraph; }
        }

        /// <summary>
        /// True if either the manual flag or the pane's zoom is set. The setter only changes the
        /// manual flag, so DoClearSearch also calls ZoomOutAll to make this read false.
        /// </summary>
        public bool IsZoomed
        {
            get { ZedGraphControl zg = GraphControl; GraphPane gp = zg.GraphPane; return m_IsZoomed || gp.IsZoomed; }
            set { m_IsZoomed = value; }
        }

        /// <summary>
        /// With no configuration the span reads as 1 second. Setting it stores the value and calls
        /// ExtraUpdate, so the X axis width changes at once rather than on the next tick.
        /// </summary>
        private double TimeSpanSecs
        {
            get
            {
                if (Config == null)
                {
                    return 1;
                }
                return Config.TimeSpanSecs;
            }
            set
            {
                if (Config != null)
                {
                    Config.TimeSpanSecs = value;
                    ExtraUpdate();
                }
            }
        }

        /// <summary>
        /// Span in days, the unit of OLE dates used on the X axis. For example, 3600 s reads as
        /// 3600 / 86400 ≈ 0.0417 days.
        /// </summary>
        private double TimeSpanDays
        {
            get { return ConvLessDaySecsConv(TimeSpanSecs); }
            set { TimeSpanSecs = ConvSecsLessDayConv(value); }
        }

        /// <summary>
        /// Reads 0 with no configuration. ChangeTimer ignores a rate of 0 or less, so the form's
        /// timer then keeps its previous rate.
        /// </summary>
        private double UpdateRateMs
        {
            get
            {
                if (Config == null)
                {
                    return 0;
                }
                return Config.UpdateRateMs;
            }
            set
            {
                if (Config != null)
                {
                    Config.UpdateRateMs = value;
                    ChangeTimer(value);
                }
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Default constructor
        /// </summary>
        public QuickTrendThread()
            : base()
        {
            // Each instance gets its own point cache and colour cycler, so colour reservations and
            // cached points are not shared between windows.
            m_QuickPlotID = ++m_idSeed;
            m_points = new PointCache<MyPoint>();
            m_ColorList = new ColorCycler();
        }

        /// <summary>
        /// This method implements the PointCache interface and creates new 
        /// point cache entries on-demand
        /// </summary>
        public override DataPoint LookupOrCreatePoint(string name, Dictionary<string, DataPoint> referencePoints = null)
        {
            // Delegates to the per-window cache and passes referencePoints through unchanged.
            return (m_points.LookupOrCreate(name, referencePoints) as DataPoint);
        }

        /// <summary>
        /// This method is used to attach callbacks to all the controls in the
        /// main QuickTrend window
        /// </summary>
        /// <param name="attach">True to attach, false to detach</param>
        public void AttachEvents(bool attach)
        {
            // Detaching works by building new delegates because delegates with the same target and
            // method compare equal. Label boxes commit on TextChanged, so titles follow typing;
            // numeric boxes commit only on LostFocus.
            if (attach)
            {
                // Chart Properties

                m_Form.TBChartLabel.TextChanged += new EventHandler(TBChartLabel_TextChanged);
                m_Form.TBXLabel.TextChanged += new EventHandler(TBXLabel_TextChanged);
                m_Form.TBYLabel.TextChanged += new EventHandler(TBYLabel_TextChanged);

                // LostFocus commits the text; Enter leads here too, because
                // KeyDown_ChangeEntireText turns it into a Tab that moves the focus.
                m_Form.TBXLabel.LostFocus += new EventHandler(TBXLabel_TextChanged);
                m_Form.TBYLabel.LostFocus += new EventHandler(TBYLabel_TextChanged);
                m_Form.TBTimeSpan.LostFocus += new EventHandler(TBTimeSpan_ValueChanged);
                m_Form.TBUpdateRate.LostFocus += new EventHandler(TBUpdateRate_ValueChanged);
                m_Form.TBChartLabel.LostFocus += new EventHandler(TBChartLabel_TextChanged);
                m_Form.TBXMajor.LostFocus += new EventHandler(TBXMajor_ValueChanged);
                m_Form.TBXMinor.LostFocus += new EventHandler(TBXMinor_ValueChanged);
                m_Form.TBYMajor.LostFocus += new EventHandler(TBYMajor_ValueChanged);
                m_Form.TBYMinor.LostFocus += new EventHandler(TBYMinor_ValueChanged);
                m_Form.TBYMin.LostFocus += new EventHandler(TBYMin_ValueChanged);
                m_Form.TBYMax.LostFocus += new EventHandler(TBYMax_ValueChanged);

                // Enter in any chart property box is turned into a Tab keystroke.
                m_Form.TBChartLabel.KeyDown += new KeyEventHandler(KeyDown_ChangeEntireText);
                m_Form.TBXLabel.KeyDown += new KeyEventHandler(KeyDown_ChangeEntireText);
                m_Form.TBYLabel.KeyDown += new KeyEventHandler(KeyDown_ChangeEntireText);
                m_Form.TBTimeSpan.KeyDown += new KeyEventHandler(KeyDown_ChangeEntireText);
                m_Form.TBUpdateRate.KeyDown += new KeyEventHandler(KeyDown_ChangeEntireText);
                m_Form.TBXMajor.KeyDown += new KeyEventHandler(KeyDown_ChangeEntireText);
                m_Form.TBXMinor.KeyDown += new KeyEventHandler(KeyDown_ChangeEntireText);
                m_Form.TBYMajor.KeyDown += new KeyEventHandler(KeyDown_ChangeEntireText);
                m_Form.TBYMinor.KeyDown += new KeyEventHandler(KeyDown_ChangeEntireText);
                m_Form.TBYMin.KeyDown += new KeyEventHandler(KeyDown_ChangeEntireText);
                m_Form.TBYMax.KeyDown += new KeyEventHandler(KeyDown_ChangeEntireText);

                // Selecting all text on focus lets typing replace the old value.
                m_Form.TBChartLabel.GotFocus += new EventHandler(TextBox_GotFocus);
                m_Form.TBXLabel.GotFocus += new EventHandler(TextBox_GotFocus);
                m_Form.TBYLabel.GotFocus += new EventHandler(TextBox_GotFocus);
                m_Form.TBTimeSpan.GotFocus += new EventHandler(TextBox_GotFocus);
                m_Form.TBUpdateRate.GotFocus += new EventHandler(TextBox_GotFocus);
                m_Form.TBXMajor.GotFocus += new EventHandler(TextBox_GotFocus);
                m_Form.TBXMinor.GotFocus += new EventHandler(TextBox_GotFocus);
                m_Form.TBYMajor.GotFocus += new EventHandler(TextBox_GotFocus);
                m_Form.TBYMinor.GotFocus += new EventHandler(TextBox_GotFocus);
                m_Form.TBYMin.GotFocus += new EventHandler(TextBox_GotFocus);
                m_Form.TBYMax.GotFocus += new EventHandler(TextBox_GotFocus);
            }
            else
            {
                // Chart Properties

                m_Form.TBChartLabel.TextChanged -= new EventHandler(TBChartLabel_TextChanged);
                m_Form.TBXLabel.TextChanged -= new EventHandler(TBXLabel_TextChanged);
                m_Form.TBYLabel.TextChanged -= new EventHandler(TBYLabel_TextChanged);

                m_Form.TBXLabel.LostFocus -= new EventHandler(TBXLabel_TextChanged);
                m_Form.TBYLabel.LostFocus -= new EventHandler(TBYLabel_TextChanged);
                m_Form.TBTimeSpan.LostFocus -= new EventHandler(TBTimeSpan_ValueChanged);
                m_Form.TBUpdateRate.LostFocus -= new EventHandler(TBUpdateRate_ValueChanged);
                m_Form.TBChartLabel.LostFocus -= new EventHandler(TBChartLabel_TextChanged);
                m_Form.TBXMajor.LostFocus -= new EventHandler(TBXMajor_ValueChanged);
                m_Form.TBXMinor.LostFocus -= new EventHandler(TBXMinor_ValueChanged);
                m_Form.TBYMajor.LostFocus -= new EventHandler(TBYMajor_ValueChanged);
                m_Form.TBYMinor.LostFocus -= new EventHandler(TBYMinor_ValueChanged);
                m_Form.TBYMin.LostFocus -= new EventHandler(TBYMin_ValueChanged);
                m_Form.TBYMax.LostFocus -= new EventHandler(TBYMax_ValueChanged);

                m_Form.TBChartLabel.KeyDown -= new KeyEventHandler(KeyDown_ChangeEntireText);
                m_Form.TBXLabel.KeyDown -= new KeyEventHandler(KeyDown_ChangeEntireText);
                m_Form.TBYLabel.KeyDown -= new KeyEventHandler(KeyDown_ChangeEntireText);
                m_Form.TBTimeSpan.KeyDown -= new KeyEventHandler(KeyDown_ChangeEntireText);
                m_Form.TBUpdateRate.KeyDown -= new KeyEventHandler(KeyDown_ChangeEntireText);
                m_Form.TBXMajor.KeyDown -= new KeyEventHandler(KeyDown_ChangeEntireText);
                m_Form.TBXMinor.KeyDown -= new KeyEventHandler(KeyDown_ChangeEntireText);
                m_Form.TBYMajor.KeyDown -= new KeyEventHandler(KeyDown_ChangeEntireText);
                m_Form.TBYMinor.KeyDown -= new KeyEventHandler(KeyDown_ChangeEntireText);
                m_Form.TBYMin.KeyDown -= new KeyEventHandler(KeyDown_ChangeEntireText);
                m_Form.TBYMax.KeyDown -= new KeyEventHandler(KeyDown_ChangeEntireText);

                m_Form.TBChartLabel.GotFocus -= new EventHandler(TextBox_GotFocus);
                m_Form.TBXLabel.GotFocus -= new EventHandler(TextBox_GotFocus);
                m_Form.TBYLabel.GotFocus -= new EventHandler(TextBox_GotFocus);
                m_Form.TBTimeSpan.GotFocus -= new EventHandler(TextBox_GotFocus);
                m_Form.TBUpdateRate.GotFocus -= new EventHandler(TextBox_GotFocus);
                m_Form.TBXMajor.GotFocus -= new EventHandler(TextBox_GotFocus);
                m_Form.TBXMinor.GotFocus -= new EventHandler(TextBox_GotFocus);
                m_Form.TBYMajor.GotFocus -= new EventHandler(TextBox_GotFocus);
                m_Form.TBYMinor.GotFocus -= new EventHandler(TextBox_GotFocus);
                m_Form.TBYMin.GotFocus -= new EventHandler(TextBox_GotFocus);
                m_Form.TBYMax.GotFocus -= new EventHandler(TextBox_GotFocus);
            }
        }

        /// <summary>
        /// WinForms windows need a single-threaded apartment, so the dialog gets its own STA
        /// thread. ShowDialog in RunQuickTrendDialog keeps that thread alive until the window
        /// closes.
        /// </summary>
        public override void Run()
        {
            base.Run();

            System.Threading.Thread QuickTrendWindow = new System.Threading.Thread(new System.Threading.ThreadStart(RunQuickTrendDialog));
            QuickTrendWindow.SetApartmentState(System.Threading.ApartmentState.STA);
            QuickTrendWindow.Start();
        }

        /// <summary>
        /// This method is called when the thread is to initialize the GUI
        /// </summary>
        public void RunQuickTrendDialog()
        {
            //
            //  Create a QuickTrend form and configure it. Note that the form's
            //  Tick event is pointed back at this class's CollectData method.
            //

            m_config = Argument as QuickTrendConfig;

            // m_config comes from Argument and is used below without a null check. Argument must
            // be a QuickTrendConfig whose TrendConfigurations list has at least one entry, because
            // SetConfig is called with entry 0.
            m_Form = new QuickTrendWindow();

            ZedGraphControl zg = GraphControl;

            // Closed releases the charted points and ends this thread.
            m_Form.Closing += new System.ComponentModel.CancelEventHandler(m_Form_Closing);
            m_Form.Closed += new EventHandler(m_Form_Closed);
            AttachEvents(true);
            // X labels come from tempCallback, which shows the UTC OLE date as local date and
            // time.
            GraphControl.GraphPane.XAxis.ScaleFormatEvent += new Axis.ScaleFormatHandler(tempCallback);
            m_Form.CBSelectConfig.SelectedValueChanged += new EventHandler(CBSelectConfig_SelectedValueChanged);
            m_Form.BNewConfig.Click += new System.EventHandler(BNewConfig_Click);
            m_Form.BRenameConfig.Click += new System.EventHandler(BRenameConfig_Click);
            m_Form.BDeleteConfig.Click += new EventHandler(BDeleteConfig_Click);

            // A width or height of 0 means no size was saved. A rectangle saved on a monitor that
            // is now absent intersects none of Screen.AllScreens, so the form keeps its designer
            // position.
            if (m_config.WindowSize.Width != 0 && m_config.WindowSize.Height != 0)
            {
                // Here we are trying to not set the initial window size if it 
                // was not on the display.

                bool isVisible = false;
                Rectangle windowSize;

                foreach (Screen s in Screen.AllScreens)
                {
                    windowSize = new Rectangle(s.Bounds.Left, s.Bounds.Top, s.Bounds.Width, s.Bounds.Height);

                    if (m_config.WindowSize.IntersectsWith(windowSize))
                    {
                        isVisible = true;
                    }
                }

                if (isVisible)
                {
                    m_Form.Left = m_config.WindowSize.Left;
                    m_Form.Top = m_config.WindowSize.Top;
                    m_Form.Width = m_config.WindowSize.Width;
                    m_Form.Height = m_config.WindowSize.Height;
                }
                // Each splitter is set to half its size. If one assignment throws, for example
                // because the distance falls outside the panel minimums, the later ones are
                // skipped and the window still opens.
                try
                {
                    m_Form.leftSplitter.SplitterDistance = m_Form.leftSplitter.Width / 2;
                    m_Form.graphSplitter.SplitterDistance = m_Form.graphSplitter.Height / 2;
                    m_Form.treeSplitter.SplitterDistance = m_Form.treeSplitter.Width / 2;
                }
                catch (Exception)
                {
                }
            }

            // Attached only after the saved bounds are applied, so restoring them does not
            // immediately save them again through SaveWindowLayout.
            m_Form.SizeChanged += new EventHandler(m_Form_SizeChanged);
            m_Form.LocationChanged += new EventHandler(m_Form_LocationChanged);
            // Set the colors

            zg.BackColor = Color.FromArgb(255, 238, 240, 247);
            zg.GraphPane.Chart.Fill = new Fill(Color.FromArgb(255, 252, 252, 232));
            zg.GraphPane.Fill = new Fill(Color.FromArgb(255, 238, 240, 247));

            // turn off scrollbars for now, they just clutter the display

            zg.IsShowHScrollBar = false;
            zg.IsShowVScrollBar = false;

            // attach events

            m_Form.TPTime.KeyDown += new KeyEventHandler(TPTime_KeyDown);
            m_Form.BApplyTime.Click += new EventHandler(BApplyTime_Click);

            // Back and forward move by one chart width; End returns to live data.
            m_Form.BScrollBackward.Click += new EventHandler(BScrollBackward_Click);
            m_Form.BScrollEnd.Click += new EventHandler(BScrollEnd_Click);
            m_Form.BScrollForward.Click += new EventHandler(BScrollForward_Click);

            // Configure the chart control 

            zg.IsShowCursorValues = false;
            zg.IsShowPointValues = true;
            zg.PointValueEvent += new ZedGraphControl.PointValueHandler(zg_PointValueEvent);
            zg.ContextMenuBuilder += new ZedGraphControl.ContextMenuBuilderEventHandler(zg_ContextMenuBuilder);
            // Y scale labels are drawn inside the chart area and right-aligned.
            zg.GraphPane.YAxis.Scale.Align = AlignP.Inside;
            zg.GraphPane.YAxis.Scale.FontSpec.StringAlignment = StringAlignment.Far;

            // construct initial chart

            SetConfig(m_config.TrendConfigurations[0]);

            // init scroll speed
            zg.ScrollDoneEvent += new ZedGraphControl.ScrollDoneHandler(zg_ScrollDoneEvent);
            // Both scrolling and zooming reload history for the newly shown span.
            zg.ZoomEvent += new ZedGraphControl.ZoomEventHandler(zg_ZoomEvent);

            // The form's tick drives CollectData. The rate is applied only after SetConfig so that
            // UpdateRateMs reads the loaded configuration.
            m_Form.Tick += new QuickTrendWindow.TickDelegate(CollectData);
            ChangeTimer(UpdateRateMs);


            // Each column's DataPropertyName must match a PointConfig property name, because the
            // grid handlers read and write values by reflection. The ColorName column is also
            // looked up by that name in SetDetailGridRowCount.
            m_Form.DetailGrid.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;
            AddColumn(_("Show"), typeof(bool), "Selected", 0);
            AddColumn(_("Label"), typeof(string), "Label", 0);
            AddColumn(_("LineThickness"), typeof(string), "LineThickness", 20);
            AddColumn(_("PointColor"), typeof(string), "PointColor", 20);
            AddColumn(_("Square"), typeof(double), "Square", 20);
            AddColumn(_("BufferSize"), typeof(int), "BufferSize", 100);
            AddColumn(_("ColorName"), typeof(Color), "ColorName", 100);
            // Tree events are attached after the tree is built, so creating the domain nodes does
            // not trigger grid refreshes.
            BuildPointTree(m_Form.PointTree);
            m_Form.PointTree.BeforeExpand += new TreeViewCancelEventHandler(PointTree_BeforeExpand);
            m_Form.PointTree.AfterExpand += new TreeViewEventHandler(PointTree_AfterExpand);
            // Collapsing changes the visible node set just as expanding does, so it shares the
            // grid refresh.
            m_Form.PointTree.AfterCollapse += new TreeViewEventHandler(PointTree_AfterExpand);
            m_Form.PointTree.VisibleChanged += new EventHandler(PointTree_VisibleChanged);
            // Resizing changes how many nodes are visible, so it rebuilds the grid rows too.
            m_Form.PointTree.Resize += new EventHandler(PointTree_VisibleChanged);
            m_Form.PointTree.DrawNode += new DrawTreeNodeEventHandler(PointTree_DrawNode);
            m_Form.PointTree.AfterCheck += new TreeViewEventHandler(PointTree_AfterCheck);
            m_Form.DetailGrid.CellValueChanged += new DataGridViewCellEventHandler(DetailGrid_CellValueChanged);
            m_Form.DetailGrid.CurrentCellDirtyStateChanged += new EventHandler(DetailGrid_CurrentCellDirtyStateChanged);
            // Polls for tree scrolling every 30 ms.
            tmrTreewalker = new Timer();
            tmrTreewalker.Interval = 30;
            tmrTreewalker.Tick += new EventHandler(walk);
            tmrTreewalker.Start();

            // Blocks this thread until the window is closed.
            DataHubLog("New QuickTrend opened");

            PluginClassInstance.SetWindowIcon((Form)m_Form);
            TranslateFormText(m_Form);

            m_Form.ShowDialog();
        }

        /// <summary>
        /// Reloads history for every charted point over the new axis range without reaching to now.
        /// </summary>
        void zg_ZoomEvent(ZedGraphControl sender, ZoomState oldState, ZoomState newState)
        {
            DoLoadData(null, false);
        }

        /// <summary>
        /// Drops the "set_default" entry each time ZedGraph builds the chart's context menu.
        /// </summary>
        void zg_ContextMenuBuilder(ZedGraphControl sender, ContextMenuStrip menuStrip, System.Drawing.Point mousePt, ZedGraphControl.ContextMenuObjectState objState)
        {
            menuStrip.Items.RemoveByKey("set_default");
        }

        /// <summary>
        /// On checking, a PointConfig is created if needed. Each mapped cell that is empty takes
        /// the config's value, and each filled cell overwrites the config, so values typed into an
        /// unchecked row apply when it is checked. ConfigChanged then adds the curve. On
        /// unchecking, a point with a config is deselected and removed. Flags and grid are
        /// refreshed in every case, including domain nodes.
        /// </summary>
        void PointTree_AfterCheck(object sender, TreeViewEventArgs e)
        {
            MyPoint p = e.Node.Tag as MyPoint;
            if (p != null)
            {
                if (e.Node.Checked)
                {
                    // idx is -1 only when the tree shows no visible nodes, in which case nothing
                    // is added.
                    int idx = GetRowFromTreeNode(e.Node);

                    if (idx != -1)
                    {

                        DataGridViewRow r = m_Form.DetailGrid.Rows[idx];
                        if (p.Config == null)
                        {
                            p.Config = new PointConfig(p);
                        }

                        foreach (DataGridViewColumn c in m_Form.DetailGrid.Columns)
                        {
                            PropertyInfo pInfo = typeof(PointConfig).GetProperty(c.DataPropertyName);
                            if (pInfo != null)
                            {
                                object cellValue = r.Cells[c.Index].Value;
                                object propertyValue = pInfo.GetValue(p.Config, null);

                                if (cellValue == null)
                                {
                                    r.Cells[c.Index].Value = propertyValue;
                                }
                                else
                                {
                                    pInfo.SetValue(p.Config, cellValue, null);
                                }
                            }
                        }

                        ConfigChanged(p, true);
                    }
                }
                else
                {
                    if (p.Config != null)
                    {
                        p.Config.IsSelected = false;
                        ConfigChanged(p, false);
                    }
                }
            }

            // Update the HasSelectedChild flags in the Points

            UpdateTreeFlags();
            // Refresh the detail grid rows

            RefreshDetailGrid();
        }

        /// <summary>
        /// row.Tag holds the MyPoint set by UpdateDetailGridRow, so only rows for points that have
        /// a PointConfig write back. A DBNull cell becomes the property type's default: 0 for an
        /// int, false for a bool, null for a reference type.
        /// </summary>
        private void DetailGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewRow row = m_Form.DetailGrid.Rows[e.RowIndex];
            DataGridViewColumn column = m_Form.DetailGrid.Columns[e.ColumnIndex];
            MyPoint p = row.Tag as MyPoint;
            if ((p != null) && (p.Config != null))
            {
                PropertyInfo propertyInfo = typeof(PointConfig).GetProperty(column.DataPropertyName);
                if (propertyInfo != null)
                {
                    object o = row.Cells[column.Index].Value;
                    if (DBNull.Value.Equals(o))
                    {
                        if (propertyInfo.PropertyType.IsValueType)
                        {
                            o = Activator.CreateInstance(propertyInfo.PropertyType);
                        }
                        else
                        {
                            o = null;
                        }
                    }
                    propertyInfo.SetValue(p.Config, o, null);
                    GraphControl.Invalidate();
                }
            }
        }

        /// <summary>
        /// Walks up the ParentName chain and sets HasSelectedChild on each ancestor until a name is
        /// null or empty. If P's parent is Q and Q has no parent, both P and Q are flagged.
        /// Ancestors not yet cached are created by LookupOrCreatePoint.
        /// </summary>
        private void UpdateTreeFlags(string name)
        {
            if (!String.IsNullOrEmpty(name))
            {
                MyPoint p = LookupOrCreatePoint(name) as MyPoint;
                if (p != null)
                {
                    p.HasSelectedChild = true;
                    UpdateTreeFlags(p.ParentName);
                }
            }
        }

        /// <summary>
        /// Clears the flag on every cached point, then sets it again on the ancestors of each
        /// configured point. A configured point itself is not flagged.
        /// </summary>
        private void UpdateTreeFlags()
        {
            foreach (MyPoint p in m_points.GetPoints())
            {
                p.HasSelectedChild = false;
            }

            foreach (PointConfig pconf in Config.Points)
            {
                MyPoint p = pconf.Point;
                if (p != null)
                {
                    UpdateTreeFlags(p.ParentName);
                }
            }
        }

        /// <summary>
        /// Bool and int cells are committed as soon as they become dirty, so a checkbox click
        /// raises CellValueChanged at once instead of when the cell is left.
        /// </summary>
        void DetailGrid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (m_Form.DetailGrid.CurrentCell.ValueType == typeof(bool) || m_Form.DetailGrid.CurrentCell.ValueType == typeof(int))
            {
                m_Form.DetailGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// Translate a tree node into its row in the detail grid
        /// </summary>
        /// <returns>The row number, or -1 if there are no visible nodes</returns>
        private int GetRowFromTreeNode(TreeNode tn)
        {
            int rownum = -1;
            TreeNode td;
            for (td = m_Form.PointTree.TopNode; (td != null) && (td.IsVisible); td = td.NextVisibleNode)
            {
                if (!td.IsVisible) break;
                ++rownum;
                if (tn == td) break;
            }

            return rownum;
        }

        /// <summary>
        /// Picks the column class by type; Color becomes a combo box column whose ValueType is set
        /// to int. Width is the measured header text plus 1 plus twice the header content's X
        /// offset, raised to iWidth. A 40.6 px header with offset 3 gives 47, and iWidth 100 makes
        /// it 100. Sorting is disabled because row i must stay tied to tree node i.
        /// </summary>
        private void AddColumn(string columnName, Type propType, string method, int iWidth)
        {
            DataGridViewColumn column;
            if (propType == typeof(bool))
            {
                column = new DataGridViewCheckBoxColumn(false);
            }
            else if (propType == typeof(string))
            {
                column = new DataGridViewTextBoxColumn();
            }
            else if (propType == typeof(Color))
            {
                propType = typeof(int);
                column = new DataGridViewComboBoxColumn();
            }
            else
            {
                column = new DataGridViewTextBoxColumn();
            }
            column.Name = method;
            column.HeaderText = columnName;
            column.ValueType = propType;
            column.DataPropertyName = method;
            m_Form.DetailGrid.Columns.Add(column);
            using (Graphics g = Graphics.FromHwnd(m_Form.Handle))
            {
                SizeF len = g.MeasureString(columnName, m_Form.DetailGrid.ColumnHeadersDefaultCellStyle.Font);
                column.Width = (int)len.Width + 1 + (column.HeaderCell.ContentBounds.X * 2);
            }

            // Kludge around sizing 

            column.Width = (iWidth > column.Width ? iWidth : column.Width);

            // and sorting

            column.SortMode = DataGridViewColumnSortMode.NotSortable;
            // Columns requested with width 0 keep their measured width and cannot be resized.
            if (iWidth == 0) column.Resizable = DataGridViewTriState.False;
        }

        /// <summary>
        /// Adds rows when fewer than count exist and gives each new ColorName combo cell the
        /// colour-name list. When the first rows are created, tree item height and tree top are set
        /// from the grid so node i lines up with row i. Rows are then trimmed to count + 1, and
        /// PointTree_VisibleChanged trims to exactly count afterwards.
        /// </summary>
        private void SetDetailGridRowCount(int count)
        {
            int curCount = m_Form.DetailGrid.RowCount;
            if (curCount < count)
            {
                if (m_ColorNames == null)
                {
                    m_ColorNames = new List<string>();
                    PropertyInfo[] pis = typeof(Color).GetProperties(BindingFlags.Static | BindingFlags.Public);
                    foreach (PropertyInfo pi in pis)
                    {
                        if (pi.PropertyType == typeof(Color))
                        {
                            m_ColorNames.Add(pi.Name);
                        }
                    }
                }
                m_Form.DetailGrid.Rows.Add(count - curCount);
                for (int i = curCount; i < count; ++i)
                {
                    DataGridViewComboBoxCell c = m_Form.DetailGrid.Rows[i].Cells["ColorName"] as DataGridViewComboBoxCell;
                    if (c != null)
                    {
                        c.DataSource = m_ColorNames;
                    }
                }

                if (curCount == 0)
                {
                    // Header height, plus 1 for a FixedSingle border, so the tree's first node
                    // starts level with the first grid row.
                    int topheight = m_Form.DetailGrid.ColumnHeadersHeight + ((m_Form.DetailGrid.BorderStyle == BorderStyle.FixedSingle) ? 1 : 0);
                    m_Form.PointTree.ItemHeight = m_Form.DetailGrid.Rows[0].Height;
                    m_Form.TreeLabel.Height = topheight;
                    m_Form.PointTree.Location = new Point(m_Form.PointTree.Location.X, topheight);
                    m_Form.TreeLabel.BackColor = m_Form.DetailGrid.ColumnHeadersDefaultCellStyle.BackColor;
                }
            }

            RemoveExtraRows(count + 1);
        }

        /// <summary>
        /// Removes rows at index rowcount until exactly rowcount remain; if there are already that
        /// many or fewer, nothing changes.
        /// </summary>
        private void RemoveExtraRows(int rowcount)
        {
            while (m_Form.DetailGrid.RowCount > rowcount)
            {
                m_Form.DetailGrid.Rows.RemoveAt(rowcount);
            }
        }

        /// <summary>
        /// Shows the point's current config, or LastConfig when it is not charted, so earlier
        /// settings still appear. A null point or missing config leaves the cells null. Tag stays
        /// null while the cells are filled, so CellValueChanged raised by those writes finds no
        /// point and does not write the shown values back.
        /// </summary>
        private void UpdateDetailGridRow(MyPoint p, int rownum)
        {
            PointConfig con = (p != null) ? p.Config : null;
            DataGridViewRow r = m_Form.DetailGrid.Rows[rownum];
            r.Tag = null;
            if ((p != null) && (con == null))
            {
                con = p.LastConfig;
            }

            foreach (DataGridViewColumn c in m_Form.DetailGrid.Columns)
            {
                PropertyInfo pi = typeof(PointConfig).GetProperty(c.DataPropertyName);
                if (pi != null)
                {
                    object o = null;
                    if (con != null)
                    {
                        o = pi.GetValue(con, null);
                    }

                    r.Cells[c.Index].Value = o;
                }
            }
            if (p != null)
            {
                p.gridRow = r;
                r.Tag = p;
            }
        }

        /// <summary>
        /// Rebuilds the grid only when TopNode differs from the last tick, which is how tree
        /// scrolling is detected.
        /// </summary>
        private void walk(object sender, EventArgs e)
        {
            if ((m_Form != null) && (m_Form.PointTree != null) && (m_Form.PointTree.TopNode != tnOld))
            {
                RefreshDetailGrid();
                tnOld = m_Form.PointTree.TopNode;
            }
        }

        /// <summary>
        /// Drops the gridRow links of the previous rows, collects the nodes visible from TopNode,
        /// sizes the grid and fills row i from node i. Domain nodes have no MyPoint tag, so their
        /// rows stay blank.
        /// </summary>
        private void PointTree_VisibleChanged(object sender, EventArgs e)
        {
            if ((m_Form != null) && (m_Form.PointTree != null))
            {
                // keep this information here for easy and fast mouse lookup
                foreach (TreeNode tnx in m_treeNodes)
                {
                    MyPoint pnx = tnx.Tag as MyPoint;
                    if (pnx != null)
                        pnx.gridRow = null;
                }
                m_treeNodes.Clear();
                TreeNode tn;
                for (tn = m_Form.PointTree.TopNode; (tn != null) && (tn.IsVisible); tn = tn.NextVisibleNode)
                {
                    m_treeNodes.Add(tn);
                }
                SetDetailGridRowCount(m_treeNodes.Count);
                int i = 0;
                foreach (TreeNode tnx in m_treeNodes)
                {
                    UpdateDetailGridRow(tnx.Tag as MyPoint, i);
                    i++;
                }
                RemoveExtraRows(i);
                m_Form.PointTree.Invalidate();
            }
        }

        /// <summary>
        /// Recursively empty the tree
        /// </summary>
        void Clear(TreeNodeCollection tnc)
        {
            // Depth first. Tag is cleared before Checked is set to false, so the AfterCheck raised
            // by unchecking finds no point and does not deselect it. Cached points also lose their
            // link to the discarded nodes.
            foreach (TreeNode tn in tnc)
            {
                MyPoint p = tn.Tag as MyPoint;
                if (p != null)
                {
                    p.treeNode = null;
                }
                tn.Tag = null;
                tn.Checked = false;
                Clear(tn.Nodes);
            }
        }

        /// <summary>
        /// Fetch the children of a specified node
        /// </summary>
        private void FetchNodeChildren(TreeNode tn, String FetchType)
        {

            // BeginUpdate and EndUpdate suppress repainting while the children are replaced.
            m_Form.PointTree.BeginUpdate();

            Clear(tn.Nodes);
            tn.Nodes.Clear();

            // Every returned child must be a MyPoint, because hp is dereferenced without a check.
            DataPoint[] Objs = GetChildren(FetchType, "", false);

            // All we do is add these objects to the current node

            foreach (DataPoint baseo in Objs)
            {
                MyPoint hp = baseo as MyPoint;
                TreeNode tn2 = new TreeNode(baseo.ShortName);
                tn2.Tag = baseo;
                // Checked is set before the node joins the tree, so no AfterCheck is raised for
                // restoring the state.
                if (hp.Config != null && hp.Config.IsSelected) tn2.Checked = true;
                tn.Nodes.Add(tn2);
                (baseo as MyPoint).treeNode = tn2;
                // A child with any attributes, properties or subassemblies gets a placeholder so
                // it can be expanded later.
                if (baseo.NAttributes + baseo.NProperties + baseo.NSubassemblies > 0)
                {
                    TreeNode tn3 = new TreeNode(m_un);
                    tn2.Nodes.Add(tn3);
                }
            }

            m_Form.PointTree.EndUpdate();
        }

        /// <summary>
        /// Children are fetched again on every expand, by point name under a point and by domain
        /// name under a domain.
        /// </summary>
        private void PointTree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            TreeNode tn = e.Node;
            if (e.Node.Tag is MyPoint)
            {
                FetchNodeChildren(tn, (e.Node.Tag as MyPoint).Name);
                return;
            }
            if (e.Node.Tag is DataDomain)
            {
                FetchNodeChildren(tn, (e.Node.Tag as DataDomain).Name);
            }
        }

        private void PointTree_AfterExpand(object sender, TreeViewEventArgs e)
        {
            RefreshDetailGrid();
        }

        /// <summary>
        /// The tree is owner drawn; its nodes are drawn as the system draws them.
        /// </summary>
        private void PointTree_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            e.DrawDefault = true;
        }

        private void RefreshDetailGrid()
        {
            PointTree_VisibleChanged(m_Form.PointTree, new EventArgs());
        }

        /// <summary>
        /// Only domains are created here. A domain with at least one point gets a placeholder
        /// child, and its points are fetched when it is expanded.
        /// </summary>
        private void BuildPointTree(TreeView tv)
        {
            DataDomain[] Domains = GetDomains("");

            // Iterate through the point list and add the items found there
            // to the tree control

            foreach (DataDomain dd in Domains)
            {
                TreeNode ctree = new TreeNode(dd.Name);
                ctree.Tag = dd;
                tv.Nodes.Add(ctree);
                if (dd.NPoints > 0)
                {
                    TreeNode tn2 = new TreeNode(m_un);
                    ctree.Nodes.Add(tn2);
                }
            }
            m_Form.PointTree.Sort();
        }

        #endregion

        #region Main Window Events

        /// <summary>
        /// Returns to the live end of the chart.
        /// </summary>
        private void BScrollEnd_Click(System.Object sender, System.EventArgs e)
        {
            DoClearSearch(sender, e);
        }

        /// <summary>
        /// Starts one chart width earlier. With the axis at 100.0–100.5 the new start is 99.5, and
        /// DoSearch keeps the width, showing 99.5–100.0.
        /// </summary>
        private void BScrollBackward_Click(System.Object sender, System.EventArgs e)
        {
            ZedGraphControl zg = GraphControl;
            GraphPane gp = zg.GraphPane;
            double delta = gp.XAxis.Scale.Min - (gp.XAxis.Scale.Max - gp.XAxis.Scale.Min);
            DoSearch(delta);

        }

        /// <summary>
        /// Starts at the current Max. With the axis at 100.0–100.5 it shows 100.5–101.0.
        /// </summary>
        private void BScrollForward_Click(System.Object sender, System.EventArgs e)
        {
            ZedGraphControl zg = GraphControl;
            GraphPane gp = zg.GraphPane;
            double delta = gp.XAxis.Scale.Min + (gp.XAxis.Scale.Max - gp.XAxis.Scale.Min);
            DoSearch(delta);

        }

        private void BApplyTime_Click(System.Object sender, System.EventArgs e)
        {
            SearchFromTimePicker();
        }

        private void TPTime_KeyDown(System.Object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                SearchFromTimePicker();
            }
        }

        /// <summary>
        /// Move the displayed time span so that it starts at the given time, keeping
        /// its width, and reload the data for it
        /// </summary>
        /// <param name="start">Start of the span as an OLE automation date</param>
        private void DoSearch(double start)
        {
            ZedGraphControl zg = GraphControl;
            GraphPane gp = zg.GraphPane;
            // Pushes a pan state first, so ZedGraph's zoom stack records the move and ZoomOutAll
            // can return to the earlier view.
            gp.ZoomStack.Add(new ZoomState(gp, ZoomState.StateType.Pan));
            double scope = gp.XAxis.Scale.Max - gp.XAxis.Scale.Min;
            gp.XAxis.Scale.Min = start;
            gp.XAxis.Scale.Max = start + scope;
            // FromOADate gives an Unspecified kind, which ToLocalTime treats as UTC, so the picker
            // shows the start in local time.
            m_Form.TPTime.Value = DateTime.FromOADate(start).ToLocalTime();
            // Setting IsZoomed stops CollectData from sliding the view back to live data.
            IsZoomed = true;

            DoLoadData(null, false);
        }

        /// <summary>
        /// Search the historian for data starting at the time specified by the time
        /// picker
        /// </summary>
        private void SearchFromTimePicker()
        {
            // The picker's local time is converted to UTC, matching the UTC OLE dates on the X
            // axis and inverting the conversion in DoSearch.
            DateTime t = m_Form.TPTime.Value;
            DateTime st = t;
            st = st.ToUniversalTime();
            SearchFrom(st);
        }

        /// <summary>
        /// Shows the span that starts at the given UTC time and loads its data.
        /// </summary>
        private void SearchFrom(DateTime start)
        {
            DoSearch(start.ToOADate());
        }

        /// <summary>
        /// Records the window size in the current configuration
        /// </summary>

        private void SaveWindowLayout()
        {
            // Only the Normal state is recorded, so minimised or maximised bounds never overwrite
            // the saved layout.
            if (m_Form.WindowState == FormWindowState.Normal)
            {
                m_config.LeftPanelWidth = m_Form.leftSplitter.SplitterDistance;
                m_config.BottomPanelHeight = m_Form.graphSplitter.SplitterDistance;
                m_config.WindowSize = new Rectangle(m_Form.Left, m_Form.Top, m_Form.Width, m_Form.Height);
            }
        }

        void m_Form_LocationChanged(object sender, EventArgs e)
        {
            SaveWindowLayout();
        }

        void m_Form_SizeChanged(object sender, EventArgs e)
        {
            SaveWindowLayout();
        }

        #endregion

        #region Point Values

        /// <summary>
        /// Tooltip text on separate lines: the point's short name with a colon (empty when the
        /// curve has no MyPoint tag), local date, local time, then Y.
        /// </summary>
        private string zg_PointValueEvent(ZedGraphControl sender, GraphPane pane, CurveItem curve, int iPt)
        {
            PointPair pt = curve[iPt];
            DateTime wasmax = DateTime.FromOADate(pt.X);
            DateTime lmax = wasmax.ToLocalTime();
            MyPoint p = curve.Tag as MyPoint;
            string str = (((p == null) ? "" : p.ShortName + ": ") + "\n") + lmax.ToShortDateString() + "\n" + lmax.ToString("T") + "\nY=" + pt.Y;
            return str;
        }

        #endregion

        #region Settings

        /// <summary>
        /// User request to rename a quicktrend configuration
        /// </summary>
        private void BRenameConfig_Click(System.Object sender, System.EventArgs e)
        {
            // An empty answer keeps the old name, but the list is reloaded in either case.
            string suggested = (Config != null) ? Config.Name : null;

            InputBox Input = new InputBox(_("Name this index configuration:"), _("QuickTrend Index Creation"), suggested, _("OK"), _("Cancel"));

            if (Input.ShowDialog() == DialogResult.OK)
            {
                string a = Input.Result;
                if (!String.IsNullOrEmpty(a))
                {
                    Config.Name = a;
                }
                ReloadConfigList();
            }
        }

        /// <summary>
        /// User requested a new QuickTrend configuration
        /// </summary>
        private void BNewConfig_Click(System.Object sender, System.EventArgs e)
        {
            {
                // An empty name or one already in use is replaced by CreateUniqueName, and the new
                // configuration is shown at once.
                InputBox Input = new InputBox(_("Please enter a name for the new Index Configuration:"), _("QuickTrend New Index Name"), null, _("OK"), _("Cancel"));

                if (Input.ShowDialog() == DialogResult.OK)
                {
                    string ConfigurationName = Input.Result;
                    if (String.IsNullOrEmpty(ConfigurationName))
                    {
                        ConfigurationName = m_config.CreateUniqueName();
                    }
                    else
                    {
                        if (m_config.FindConfigurationName(ConfigurationName) != null)
                        {
                            ConfigurationName = m_config.CreateUniqueName();
                        }
                    }
                    TrendConfiguration Config_Conf = new TrendConfiguration(ConfigurationName);
                    m_config.TrendConfigurations.Add(Config_Conf);
                    SetConfig(Config_Conf);
                }
            }
        }

        private void BDeleteConfig_Click(System.Object sender, System.EventArgs e)
        {
            // Config is still the deleted configuration inside SetConfig(null), so its curves are
            // removed there before the first remaining configuration, or a new one, is shown.
            if (Config != null && MessageBox.Show(_("There is no UNDO, are you sure you want to DELETE: ") + "\n" + Config.Name + "?", _("Confirm Index Deletion"), MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                m_config.TrendConfigurations.Remove(Config);
                SetConfig(null);
            }
        }

        /// <summary>
        /// This is called when a new configuration is selected in the drop-down list. The name is found in the CB object, and the
        /// instance of that configuration is found in the list of instances in the configuration file container
        /// </summary>
        private void CBSelectConfig_SelectedValueChanged(System.Object sender, System.EventArgs e)
        {
            // Names not found are ignored. The same handler fires when ReloadConfigList and
            // SetConfig set SelectedItem, and SetConfig then returns early because the
            // configuration is unchanged.
            ComboBox c = sender as ComboBox;
            String Name = c.SelectedItem as String;
            TrendConfiguration Conf = m_config.FindConfigurationName(Name);
            if (Conf != null)
            {
                SetConfig(Conf);
            }
        }

        /// <summary>
        /// Set the current configuration to the specified instance
        /// </summary>
        private void SetConfig(TrendConfiguration c)
        {
            // Also stops re-entry when setting the combo's SelectedItem raises the selection
            // handler.
            if (c == Config) return;

            ZedGraphControl zg = GraphControl;
            // Zooming out first discards the previous configuration's zoom and pan history.
            zg.ZoomOutAll(zg.GraphPane);

            // Get rid of old configuration

            RemoveConfigPoints(Config);

            // Assign pointer to new configuration.  If none exists, create one

            if (c == null)
            {
                // A null request comes from deletion: the first remaining configuration is used,
                // or a new uniquely named one is created and added.
                if (m_config.TrendConfigurations.Count > 0)
                {
                    c = m_config.TrendConfigurations[0];
                }
                else
                {
                    c = new TrendConfiguration(m_config.CreateUniqueName());
                    m_config.TrendConfigurations.Add(c);
                }
            }
            Config = c;
            m_Form.CBSelectConfig.SelectedItem = c.Name;

            // Reconstruct the plot for the new configuration


            // Y axis
            zg.GraphPane.YAxis.Scale.Min = Config.YMin;
            zg.GraphPane.YAxis.Scale.Max = Config.YMax;
            zg.GraphPane.YAxis.Scale.MinorStep = Config.YMinorTick;
            zg.GraphPane.YAxis.Scale.MajorStep = Config.YMajorTick;

            // Max is now in UTC and Min is one span earlier. For 600 s the span is 600 / 86400 ≈
            // 0.00694 days, the minor step is one twelfth (50 s) and the major step one sixth (100
            // s).
            zg.GraphPane.XAxis.Scale.Max = DateTime.Now.ToUniversalTime().ToOADate();
            zg.GraphPane.XAxis.Scale.Min = zg.GraphPane.XAxis.Scale.Max - TimeSpanDays;

            // X-axis granularity

            zg.GraphPane.XAxis.Scale.MinorStep = TimeSpanDays / 12;
            zg.GraphPane.XAxis.Scale.MajorStep = TimeSpanDays / 6;

            // Titles

            zg.GraphPane.Title.Text = Config.Title;
            zg.GraphPane.XAxis.Title.Text = Config.XLabel;
            zg.GraphPane.YAxis.Title.Text = Config.YLabel;

            // Allow user to scroll back one chart width

            zg.ScrollMinX = zg.GraphPane.XAxis.Scale.Min - TimeSpanDays;
            zg.ScrollMaxX = zg.GraphPane.XAxis.Scale.Max;

            // Revise the toolbar to contain the right information

            m_Form.TBChartLabel.Text = zg.GraphPane.Title.Text;
            m_Form.TBXLabel.Text = zg.GraphPane.XAxis.Title.Text;
            m_Form.TBYLabel.Text = zg.GraphPane.YAxis.Title.Text;
            m_Form.TBTimeSpan.Text = TimeSpanSecs.ToString();
            m_Form.TBUpdateRate.Text = UpdateRateMs.ToString();
            // Steps are shown in seconds: 0.0011574 days × 86400 = 100.
            m_Form.TBXMajor.Text = (zg.GraphPane.XAxis.Scale.MajorStep * 24 * 60 * 60).ToString();
            m_Form.TBXMinor.Text = (zg.GraphPane.XAxis.Scale.MinorStep * 24 * 60 * 60).ToString();
            m_Form.TBYMajor.Text = zg.GraphPane.YAxis.Scale.MajorStep.ToString();
            m_Form.TBYMinor.Text = zg.GraphPane.YAxis.Scale.MinorStep.ToString();
            m_Form.TBYMin.Text = zg.GraphPane.YAxis.Scale.Min.ToString();
            m_Form.TBYMax.Text = zg.GraphPane.YAxis.Scale.Max.ToString();


            // Row links are cleared because grid rows are reassigned below and in
            // RefreshDetailGrid.
            foreach (MyPoint p in m_points.GetPoints())
            {
                p.gridRow = null;
            }

            //  Add each point in the list to the graph

            foreach (PointConfig pconf in Config.Points)
            {
                // LookupOrCreatePoint creates missing cache entries, so p is expected to be non-null here.
                MyPoint p = LookupOrCreatePoint(pconf.Name) as MyPoint;
                pconf.Point = p;
                p.Config = pconf;
                // AddPoint starts logging, registers live updates, picks the colour, creates the
                // curve and loads history up to now. A point has a treeNode only if its parent
                // node has been expanded.
                AddPoint(pconf, true);
                pconf.IsSelected = true;
                if (p.treeNode != null)
                {
                    UpdateDetailGridRow(p, GetRowFromTreeNode(p.treeNode));
                    if ((!p.treeNode.Checked))
                    {
                        // The AfterCheck raised here finds the point already in Config.Points, so
                        // ConfigChanged adds no second curve.
                        p.treeNode.Checked = true;
                    }
                }
            }

            TreeNode tn;
            // Only visible nodes are unchecked here. Collapsed ones take their state from
            // IsSelected when FetchNodeChildren runs on expand.
            for (tn = m_Form.PointTree.TopNode; (tn != null) && (tn.IsVisible); tn = tn.NextVisibleNode)
            {
                MyPoint p = tn.Tag as MyPoint;
                if (p != null)
                {
                    if (!Config.Points.Contains(p.Config))
                    {
                        p.treeNode.Checked = false;
                    }
                }
            }

            UpdateTreeFlags();

            // The list is rebuilt after Config is set, so a new or renamed name is present and
            // selected.
            ReloadConfigList();

            RefreshDetailGrid();
        }

        private void ReloadConfigList()
        {
            m_Form.CBSelectConfig.Items.Clear();
            foreach (TrendConfiguration tc in m_config.TrendConfigurations)
            {
                m_Form.CBSelectConfig.Items.Add(tc.Name);
            }
            m_Form.CBSelectConfig.SelectedItem = Config.Name;
        }

        #endregion

        #region Scrolling and Zooming

        /// <summary>
        /// Scroll callback handler. After a scroll the data for the newly
        /// displayed time span is loaded
        /// </summary>
        void zg_ScrollDoneEvent(ZedGraphControl zg, ScrollBar hScrollBar1, ZoomState oldState, ZoomState newState)
        {
            // Only scroll states trigger a reload; zooms are handled by zg_ZoomEvent.
            if (newState.Type == ZoomState.StateType.Scroll)
            {
                DoLoadData(null, false);
            }
        }

        /// <summary>
        /// Runs through the chart's ranges and updates the scroll amount.
        /// </summary>
        private void CalculateScrollRange()
        {
            // Run through the whole list to see what the range of the horizontal
            // axis is

            double end = 0;
            double start = 0;

            ZedGraphControl zg = GraphControl;
            GraphPane pane = zg.GraphPane;
            foreach (PointConfig pconf in Config.Points)
            {
                MyPoint p = pconf.Point;
                if (p != null)
                {
                    if ((p.GraphCurve != null) && (p.GraphCurve.NPts > 0))
                    {
                        if (start == 0 || start > p.GraphCurve.Points[0].X)
                        {
                            start = p.GraphCurve.Points[0].X;
                        }

                        if (end < p.GraphCurve.Points[p.GraphCurve.NPts - 1].X)
                        {
                            end = p.GraphCurve.Points[p.GraphCurve.NPts - 1].X;
                        }
                    }
                }
            }

            // If we are running realtime update the axis bounds 

            if ((pane.XAxis.Scale.Max < end))
            {
                if (!IsZoomed)
                {
                    pane.XAxis.Scale.Max = end;
                    pane.XAxis.Scale.Min = end - TimeSpanDays;
                }
            }

            // Update the range of the points we have 

            if (start != 0)
            {
                LastEventDataTime = start;
                LastRealDataTime = end;

                double scrollMin = (pane.XAxis.Scale.Min - TimeSpanDays);
                if (scrollMin > LastEventDataTime)
                {
                    scrollMin = LastEventDataTime;
                }

                zg.ScrollMinX = scrollMin;
                zg.ScrollMaxX = end;

            }
        }

        /// <summary>
        /// This function requests data from the historian to fill in the displayed timespan.
        /// </summary>
        private void DoLoadData(MyPoint p, bool clear)
        {
            ZedGraphControl zg = GraphControl;
            GraphPane gp = zg.GraphPane;
            DoData(gp.XAxis.Scale.Min, gp.XAxis.Scale.Max - gp.XAxis.Scale.Min, p, clear);
            CalculateScrollRange();
            zg.Invalidate();
        }

        /// <summary>
        /// Query the historian for the given span, for all points or only the given point.
        /// Long spans are fetched as statistics instead of raw values.
        /// </summary>
        /// <param name="start">Start of the span as an OLE automation date</param>
        /// <param name="spanDays">Length of the span in days</param>
        /// <param name="point">The only point to load, or null for all points</param>
        /// <param name="toNow">True to load everything from the start up to now</param>
        private void DoData(double start, double spanDays, MyPoint point, bool toNow)
        {
            double earliest = 0;
            foreach (PointConfig pconf in Config.Points)
            {
                MyPoint p = pconf.Point;
                if (p != null)
                {
                    if (point == null || point == p)
                    {
                        double durationSecs = toNow ? -1 : spanDays * 86400;
                        double actualSecs = (durationSecs == -1) ? (DateTime.Now.ToUniversalTime().ToOADate() - start) * 86400 : durationSecs;
                        HistoryBuffer buffer;
                        if (HistorianQueryLength(p.Name, start, durationSecs) > 2048)
                        {
                            buffer = HistorianQueryStatistic("", p.Name, start, durationSecs, actualSecs / 2048);
                        }
                        else
                        {
                            buffer = HistorianQueryRaw(p.Name, start, durationSecs, true);
                        }
                        if (buffer != null)
                        {
                            p.MergeHistory(buffer);
                        }
                    }
                    if (p.GraphCurve != null && p.GraphCurve.NPts > 0 && earliest < p.GraphCurve.Points[0].X)
                    {
                        earliest = p.GraphCurve.Points[0].X;
                    }
                }
            }
            if (earliest != 0)
            {
                if (earliest < LastEventDataTime || LastEventDataTime == 0)
                {
                    LastEventDataTime = earliest;
                }
            }
        }

        /// <summary>
        /// Loop over all points and tell them to fetch a new buffer
        /// </summary>
        private void ResetPointBuffers()
        {
            foreach (PointConfig pc in Config.Points)
            {
                MyPoint p = pc.Point;
                if (p != null)
                    p.ExtendX();
            }
        }

        /// <summary>
        /// Return to the live end of the chart
        /// </summary>
        private void DoClearSearch(object sender, EventArgs e)
        {
            IsZoomed = false;
            GraphControl.ZoomOutAll(GraphControl.GraphPane);
            GraphControl.Invalidate();
            ResetPointBuffers();
        }

        #endregion

        #region Chart property editing
        /// <summary>
        /// This just handles the enter key for all text boxes
        /// </summary>
        void KeyDown_ChangeEntireText(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            //If user hits the enter key, then move to next expected control
            if (e.KeyCode == Keys.Return)
            {
                try
                {
                    SendKeys.Send("{TAB}");
                }
                catch
                {

                }
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// This just handles the highlight for all text boxes on focus
        /// </summary>
        void TextBox_GotFocus(object sender, EventArgs e)
        {
            // sender must be a TextBox, since tbox is used without a null check.
            TextBox tbox = sender as TextBox;
            tbox.SelectAll();
        }

        /// <summary>
        /// User has modified the YMax
        /// </summary>
        private void TBYMax_ValueChanged(object sender, EventArgs e)
        {
            // Each numeric box does nothing until the form and a configuration exist. ChangeDouble
            // then applies the value only if it parses.
            if (m_Form == null || Config == null) return;
            ChangeDouble(sender, e, delegate(double Value) { SetYMax(Value); });
        }

        /// <summary>
        /// User has modified the YMin
        /// </summary>
        private void TBYMin_ValueChanged(object sender, EventArgs e)
        {
            if (m_Form == null || Config == null) return;
            ChangeDouble(sender, e, delegate(double Value) { SetYMin(Value); });
        }

        /// <summary>
        /// User has modified the YMinorTick value
        /// </summary>
        private void TBYMinor_ValueChanged(object sender, EventArgs e)
        {
            if (m_Form == null || Config == null) return;
            ChangeDouble(sender, e, delegate(double Value) { SetYMinorTick(Value); });
        }

        /// <summary>
        /// User has modified the YMajorTick value
        /// </summary>
        private void TBYMajor_ValueChanged(object sender, EventArgs e)
        {
            if (m_Form == null || Config == null) return;
            ChangeDouble(sender, e, delegate(double Value) { SetYMajorTick(Value); });
        }

        /// <summary>
        /// User has modified the XMinorTick value
        /// </summary>
        private void TBXMinor_ValueChanged(object sender, EventArgs e)
        {
            if (m_Form == null || Config == null) return;
            ChangeDouble(sender, e, delegate(double Value) { SetXMinorTick(Value); });
        }

        /// <summary>
        /// User has modified the XMajorTick value
        /// </summary>
        private void TBXMajor_ValueChanged(object sender, EventArgs e)
        {
            if (m_Form == null || Config == null) return;
            ChangeDouble(sender, e, delegate(double Value) { SetXMajorTick(Value); });
        }

        /// <summary>
        /// User has modified the UpdateRate value
        /// </summary>
        private void TBUpdateRate_ValueChanged(object sender, EventArgs e)
        {
            if (m_Form == null || Config == null) return;
            ChangeDouble(sender, e, delegate(double Value) { SetUpdateRate(Value); });
        }

        /// <summary>
        /// User has modified the Timespan value
        /// </summary>
        private void TBTimeSpan_ValueChanged(object sender, EventArgs e)
        {
            if (m_Form == null || Config == null) return;
            ChangeDouble(sender, e, delegate(double Value) { SetTimeSpan(Value); });
        }

        /// <summary>
        /// User has modified the Y Label value
        /// </summary>
        private void TBYLabel_TextChanged(object sender, EventArgs e)
        {
            if (m_Form == null || Config == null) return;
            ChangeString(sender, e, delegate(String Value) { SetYLabel(Value); });
        }

        /// <summary>
        /// User has modified the X Label value
        /// </summary>
        private void TBXLabel_TextChanged(object sender, EventArgs e)
        {
            if (m_Form == null || Config == null) return;
            ChangeString(sender, e, delegate(String Value) { SetXLabel(Value); });
        }

        /// <summary>
        /// User has modified the Chart Label value
        /// </summary>
        private void TBChartLabel_TextChanged(object sender, EventArgs e)
        {
            if (m_Form == null || Config == null) return;
            ChangeString(sender, e, delegate(String Value) { SetChartTitle(Value); });
        }

        /// <summary>
        /// With KeyEventArgs the text is applied only on Enter. Any other EventArgs, as from
        /// TextChanged or LostFocus, applies it and redraws each time.
        /// </summary>
        void ChangeString(object sender, EventArgs e, StringEditHandler value)
        {
            TextBox Source = sender as TextBox;
            if (e is KeyEventArgs)
            {
                KeyEventArgs ke = e as KeyEventArgs;
                if (ke.KeyCode == Keys.Return)
                {
                    value.Invoke(Source.Text);
                }
            }
            else
            {
                value.Invoke(Source.Text);
                GraphControl.Invalidate();
            }
        }

        /// <summary>
        /// Text that does not parse as a double in the current culture is ignored, so Config and
        /// the chart keep their previous value while the box still shows the typed text.
        /// </summary>
        void ChangeDouble(object sender, EventArgs e, NumericEditHandler value)
        {
            TextBox Source = sender as TextBox;
            double N;
            if (double.TryParse(Source.Text, out N))
            {
                value.Invoke(N);
                GraphControl.Invalidate();
            }
        }

        /// <summary>
        /// Seconds to days: 86400 gives 1.
        /// </summary>
        private double ConvLessDaySecsConv(double zzz)
        {
            return zzz / 24 / 60 / 60;
        }

        /// <summary>
        /// Days to seconds: 0.5 gives 43200.
        /// </summary>
        private double ConvSecsLessDayConv(double zzz)
        {
            return zzz * 24 * 60 * 60;
        }

        /// <summary>
        /// This function handles updates required if the changes are time-critical
        /// as to when they get done. 
        /// </summary>
        private void ExtraUpdate()
        {
            // Keeps Max and moves Min so the width equals the span; a span of 0 or less leaves the
            // axis alone.
            if (TimeSpanDays > 0)
            {
                ZedGraphControl zg = GraphControl;
                GraphPane gp = zg.GraphPane;
                gp.XAxis.Scale.Min = gp.XAxis.Scale.Max - TimeSpanDays;
            }
        }

        /// <summary>
        /// In case the update rate changes on a trend configuration set,
        /// this function actually changes the rate of the timer
        /// </summary>
        /// <param name="rateMs">The update rate in milliseconds</param>
        private void ChangeTimer(double rateMs)
        {
            // Milliseconds are passed to the form as seconds, so 500 becomes 0.5. A rate of 0 or
            // less is ignored.
            if (rateMs > 0)
            {
                m_Form.ChangeTimer(rateMs / 1000);
            }
        }

        private void SetYMax(double value)
        {
            GraphControl.GraphPane.YAxis.Scale.Max = value;
            Config.YMax = value;
        }

        private void SetYMin(double value)
        {
            GraphControl.GraphPane.YAxis.Scale.Min = value;
            Config.YMin = value;
        }

        private void SetYMinorTick(double value)
        {
            GraphControl.GraphPane.YAxis.Scale.MinorStep = value;
            Config.YMinorTick = value;
        }

        private void SetYMajorTick(double value)
        {
            GraphControl.GraphPane.YAxis.Scale.MajorStep = value;
            Config.YMajorTick = value;
        }

        private void SetXMinorTick(double value)
        {
            // Entered in seconds and stored on the axis in days: 3600 becomes about 0.0417.
            GraphControl.GraphPane.XAxis.Scale.MinorStep = ConvLessDaySecsConv(value);
            Config.XMinorTickSecs = value;
        }

        private void SetXMajorTick(double value)
        {
            GraphControl.GraphPane.XAxis.Scale.MajorStep = ConvLessDaySecsConv(value);
            Config.XMajorTickSecs = value;
        }

        private void SetUpdateRate(double value)
        {
            // The property setter also retimes the form's tick through ChangeTimer.
            UpdateRateMs = value;
            Config.UpdateRateMs = value;
        }

        private void SetTimeSpan(double value)
        {
            // The property setter also resizes the X axis through ExtraUpdate.
            TimeSpanSecs = value;
            Config.TimeSpanSecs = value;
        }

        private void SetYLabel(string value)
        {
            GraphControl.GraphPane.YAxis.Title.Text = value;
            Config.YLabel = value;
        }

        private void SetXLabel(string value)
        {
            GraphControl.GraphPane.XAxis.Title.Text = value;
            Config.XLabel = value;
        }

        private void SetChartTitle(string value)
        {
            GraphControl.GraphPane.Title.Text = value;
            Config.Title = value;
        }

        #endregion

        #region Autoscroll Stuff

        private void RefreshEventData()
        {
            // For points with IsExtend, the curve is carried to LastRealDataTime. The first tick
            // adds a copy of the last Y at that time, and later ticks move that copy's X. After a
            // real sample (10.0, 5) with the newest time 10.2, the curve gains (10.2, 5), which
            // becomes (10.3, 5) next tick. Every PointConfig here must have a Point, and an
            // extended one needs a curve.
            if (LastRealDataTime > 0)
            {
                MyPoint p;
                foreach (PointConfig pconf in Config.Points)
                {
                    p = pconf.Point;

                    if (pconf.IsExtend)
                    {
                        if (p.GraphCurve.NPts > 0)
                        {
                            if (p.Extended)
                            {
                                p.GraphCurve.Points[p.GraphCurve.NPts - 1].X = LastRealDataTime;
                            }
                            else
                            {
                                p.GraphCurve.AddPoint(LastRealDataTime, p.GraphCurve.Points[p.GraphCurve.NPts - 1].Y);
                            }
                            p.Extended = true;
                        }
                    }

                    // Cleared for every point each tick; OnDataChanged sets it again when a value
                    // arrives.
                    p.ChangedDuringTick = false;
                }
            }
        }

        /// <summary>
        /// Called every so often to update the graph
        /// </summary>

        private void CollectData()
        {
            // This gets called from the front-end in-line so if the window handle has not been
            // created, make sure we don't crash and burn
            if (m_Form == null)
                return;

            // The tick may arrive off the window's thread. It is re-run there synchronously
            // through Invoke.
            if (m_Form.InvokeRequired)
            {
                m_Form.Invoke(new QuickTrendWindow.TickDelegate(CollectData), null);
                return;
            }


            ZedGraphControl zg = GraphControl;
            GraphPane gp = zg.GraphPane;

            RefreshEventData();

            // Live mode slides the view so its right edge is the newest data time.
            if (gp.XAxis.Scale.Max < LastRealDataTime)
            {
                if (!IsZoomed)
                {
                    // we are running realtime
                    gp.XAxis.Scale.Max = LastRealDataTime;
                    gp.XAxis.Scale.Min = LastRealDataTime - TimeSpanDays;
                }
            }

            if (zg.ScrollMaxX < LastRealDataTime)
            {
                zg.ScrollMaxX = LastRealDataTime;
            }

            // Range of data available
            if (LastEventDataTime == 0)
            {
                // On the first tick with data, scrolling is allowed back two chart widths. A width
                // of 0.01 days and a newest time of 100.0 give ScrollMinX 99.98.
                LastEventDataTime = LastRealDataTime;
                // init range check, allow up to 2 spans back
                zg.ScrollMinX = LastEventDataTime - (gp.XAxis.Scale.Max - gp.XAxis.Scale.Min) * 2;
            }

            // && binds tighter than ||. While zoomed, the chart redraws only if the newest time is
            // in view, allowing one update interval past Max. With axis 10–11 and an interval of
            // 0.001, a newest time of 11.0005 redraws and 12 does not.
            if (!IsZoomed || LastRealDataTime - m_Form.UpdateRateDays <= gp.XAxis.Scale.Max && LastRealDataTime >= gp.XAxis.Scale.Min)
            {
                zg.Invalidate();
            }

        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Shuts down this thread when the QuickTrend window has been closed.
        /// </summary>
        private void m_Form_Closed(object sender, EventArgs e)
        {
            // The points are released before the thread ends itself.
            ReleaseWindow();
            SelfTerminate();
        }

        private void m_Form_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// The closed window lets go of its points: their curves, change callbacks, colours and
        /// registrations. The trend set keeps them, to be saved and shown again.
        /// </summary>
        private void ReleaseWindow()
        {
            // IsClosing is set first, so OnDataChanged calls arriving during removal return before
            // touching curves that are being removed.
            IsClosing = true;
            tmrTreewalker.Stop();
            RemoveConfigPoints(Config);
        }

        #endregion

        #region Point Callbacks

        /// <summary>
        /// Attached each time AddPoint adds a curve and detached when it removes one, so the two
        /// calls must stay paired.
        /// </summary>
        public void AttachPointCallbacks(PointConfig pconf)
        {
            pconf.BufferSizeChanged += new PointConfig.OnSelectChange(pconf_BufferSizeChanged);
            pconf.LabelChanged += new PointConfig.OnSelectChange(pconf_LabelChanged);
            pconf.ColorChanged += new PointConfig.OnSelectChange(pconf_ColorChanged);
            pconf.SquareChanged += new PointConfig.OnSelectChange(pconf_SquareChanged);
            pconf.ExtendChanged += new PointConfig.OnSelectChange(pconf_ExtendChanged);
        }

        public void DetachPointCallbacks(PointConfig pconf)
        {
            pconf.BufferSizeChanged -= new PointConfig.OnSelectChange(pconf_BufferSizeChanged);
            pconf.LabelChanged -= new PointConfig.OnSelectChange(pconf_LabelChanged);
            pconf.ColorChanged -= new PointConfig.OnSelectChange(pconf_ColorChanged);
            pconf.SquareChanged -= new PointConfig.OnSelectChange(pconf_SquareChanged);
            pconf.ExtendChanged -= new PointConfig.OnSelectChange(pconf_ExtendChanged);
        }

        /// <summary>
        /// Only growth reloads history, to fill the extra capacity from the historian; a smaller
        /// size needs no reload.
        /// </summary>
        private void pconf_BufferSizeChanged(MyPoint p, object o)
        {
            int co = p.ActualBufferSize;
            p.ApplyBufferSize(p.Config.BufferSize);
            if (co < p.Config.BufferSize)
            {
                DoLoadData(p, false);
            }
        }

        private void pconf_LabelChanged(MyPoint p, object o)
        {
            if ((p.Config != null) && (p.GraphCurve != null))
            {
                p.GraphCurve.Label.Text = p.Config.Label;
            }
        }

        private void pconf_ColorChanged(MyPoint p, object o)
        {
            if ((p.Config != null) && (p.GraphCurve != null))
            {
                p.GraphCurve.Color = p.Config.PointColor;
            }
        }

        /// <summary>
        /// Both changes reload that point's history over the shown span.
        /// </summary>
        private void pconf_SquareChanged(MyPoint p, object o)
        {
            DoLoadData(p, false);
        }

        private void pconf_ExtendChanged(MyPoint p, object o)
        {
            DoLoadData(p, false);
        }

        #endregion

        #region Points

        /// <summary>
        /// Find a point configuration by the point name and either create
        /// it or delete it from the current configuration
        /// </summary>
        private void ConfigChanged(MyPoint p, bool config)
        {
            // Points are matched by name. With config true and no match, p.Config is reused or a
            // new one is made, added once by reference and charted. With config false and a match,
            // the curve is removed before the entry leaves the list. Otherwise only p.Config is
            // pointed at the list's entry.
            PointConfig existing = Config.Points.Find(delegate(PointConfig xpconf) { return xpconf.Name == p.Name; });

            if ((config == true) && (existing == null))
            {
                if (p.Config == null)
                {
                    existing = new PointConfig(p);
                    p.Config = existing;
                }
                else
                {
                    existing = p.Config;
                }
                if (Config.Points.Find(xpconf => xpconf == existing) == null)
                {
                    Config.Points.Add(existing);
                }
                AddPoint(existing, config);
                existing.IsSelected = true;
                return;
            }

            if ((config == false) && (existing != null))
            {
                // AddPoint(false) reads p.Config for callbacks and colour and then clears it, so
                // it runs before the entry is deselected and removed.
                AddPoint(existing, config);
                existing.IsSelected = false;
                Config.Points.Remove(existing);
                return;
            }

            if ((existing != null) && (p.Config != existing))
            {
                p.Config = existing;
            }

            return;
        }

        /// <summary>
        /// Walk the points of a configuration and remove them from the chart
        /// </summary>
        private void RemoveConfigPoints(TrendConfiguration c)
        {
            // Curves are removed but c.Points is left intact, so SetConfig can show the
            // configuration again.
            if (c != null)
            {
                foreach (PointConfig pconf in c.Points)
                {
                    AddPoint(pconf, false);
                }
            }
        }

        /// <summary>
        /// Add a point to the current scrolling chart. If adding a point that already exists
        /// this function can also be used to remove the point.
        /// </summary>
        private void AddPoint(PointConfig c, bool config)
        {
            // c.Point must be set; SetConfig assigns it before calling here.
            ZedGraphControl zg = GraphControl;
            MyPoint p = c.Point;

            if (config)
            {
                // Adding turns on historian logging and saves the historian's settings before the
                // curve is built.
                HistorianStartLogging(c.Name);
                HistorianSaveConfig();

                p.Config = c;

                RegisterMyPoint(c.Name);

                // Select a color for the curve. This has to be done by name since
                // that is what gets saved with the configuration file

                if (p.Config.ColorName.Equals("Default"))
                {
                    p.Config.ColorName = m_ColorList.GetColor();
                }
                else
                {
                    m_ColorList.ReserveColor(p.Config.ColorName);
                }

                Color c1 = p.Config.PointColor;
                // RollingPointPairList is a fixed-capacity ring, so once BufferSize samples are
                // held, new ones replace the oldest. The Tag lets the tooltip and OnDataChanged
                // find the point from the curve.
                p.GraphCurve = zg.GraphPane.AddCurve(c.LabelName, new RollingPointPairList(c.BufferSize), c1, SymbolType.None);
                p.GraphCurve.Line.Width = 2;
                p.GraphCurve.Line.IsAntiAlias = true;
                p.GraphCurve.Tag = p;
                p.WindowLabel = null;
                AttachPointCallbacks(p.Config);
                // true loads history from the axis start up to now.
                DoLoadData(p, true);
            }
            else
            {
                // Removal undoes each step of adding: callbacks, registration, colour, curve, then
                // the link to the config.
                DetachPointCallbacks(p.Config);
                UnregisterMyPoint(p);
                m_ColorList.ReleaseColor(p.Config.ColorName);
                if (p.GraphCurve != null)
                {
                    zg.GraphPane.CurveList.Remove(p.GraphCurve);
                    p.GraphCurve = null;
                    zg.Invalidate();
                }

                p.Config = null;
            }

            return;
        }

        /// <summary>
        /// Create a string corresponding to a point that has been handed to us.  
        /// </summary>
        /// <param name="value">Value to be rendered</param>
        string tempCallback(GraphPane pane, Axis axis, double value, int index)
        {
            // value is a UTC OLE date; it is shown as local short date and long time on two lines.
            DateTime wasmax = DateTime.FromOADate(value);
            DateTime lmax = wasmax.ToLocalTime();
            return lmax.ToShortDateString() + "\n" + lmax.ToLongTimeString();
        }

        private void RegisterMyPoint(string name)
        {
            // Makes sure the registered point has a config that links back to it before it
            // receives change events.
            MyPoint dp = RegisterPoint(name) as MyPoint;
            if (dp != null)
            {
                if (dp.Config == null) { dp.Config = new PointConfig(dp); }
                dp.Config.Point = dp;
                dp.OnChanged += OnDataChanged;
            }
        }

        private void UnregisterMyPoint(MyPoint p)
        {
            UnregisterPoint(p);
            // Unsubscribes so a removed point no longer updates this window.
            p.OnChanged -= OnDataChanged;
        }

        /// <summary>
        /// A new value of a charted point is added to its curve on the window's thread, scaled
        /// and offset as configured, and its time becomes the newest time that can be drawn.
        /// </summary>
        private void OnDataChanged(DataPointBase basepoint, PointVQT previous, ChangeFlags flags)
        {
            // Before the window has its handle, InvokeRequired cannot reach the window's thread,
            // which is still building the curves from the history up to now.
            if (m_Form == null || IsClosing || !m_Form.IsHandleCreated)
                return;
            if (m_Form.InvokeRequired)
            {
                // Invoke waits until the window's thread has run the handler.
                m_Form.Invoke(new PointVqtChangeHandler(OnDataChanged), basepoint, previous, flags);
                return;
            }
            MyPoint p = basepoint as MyPoint;
            // A point that has never had a value (it has no time) has nothing to draw.
            if (p == null || p.Config == null || p.GraphCurve == null || p.Timestamp == 0)
                return;
            // The extended point only carried the last value up to now; the new value replaces it.
            if (p.Extended)
            {
                p.GraphCurve.RemovePoint(p.GraphCurve.NPts - 1);
                p.Extended = false;
            }
            // Raw 12 with Scale 0.5 and Offset 3 gives 12 × 0.5 + 3 = 9.
            double y = p.getDoubleValue() * p.Config.Scale + p.Config.Offset;
            // A square curve holds the previous value up to the new value's time.
            if (p.Config.IsSquare && p.GraphCurve.NPts > 0)
            {
                // After (10.0, 4), a new value 9 at 10.1 adds (10.1, 4) and then (10.1, 9),
                // drawing a vertical step.
                p.GraphCurve.AddPoint(p.Timestamp, p.GraphCurve.Points[p.GraphCurve.NPts - 1].Y);
            }
            p.GraphCurve.AddPoint(p.Timestamp, y);
            p.ChangedDuringTick = true;
            // Only moves forward, so a late older value does not pull the live edge back.
            if (p.Timestamp > LastRealDataTime)
            {
                LastRealDataTime = p.Timestamp;
            }
        }
        #endregion

        #region UI

        /// <summary>
        /// This function raises the dialog current configured if 
        /// it is already open and a new selection to "View" is 
        /// made.
        /// </summary>
        public void RaiseDialog()
        {
            // Setting TopMost to true and back to false brings the window to the front without
            // keeping it always on top. Called from another thread, it re-runs itself on the
            // window's thread.
            if (m_Form != null)
            {
                if (!m_Form.InvokeRequired)
                {
                    m_Form.WindowState = (FormWindowState.Normal);
                    m_Form.TopMost = true;
                    m_Form.TopMost = false;
                    m_Form.Activate();
                    return;
                }
                m_Form.Invoke(new RaiseDialogHandler(RaiseDialog), null);
            }
        }

        #endregion

        /// <summary>
        /// This function is called by DataHub if the program needs to be closed.
        /// </summary>
        public override void OnTerminate()
        {
            base.OnTerminate();
        }

        public static class Bitfield
        {

            /// <summary>
            /// Converts both arguments to int and returns true if any bit of vbit is set in vfield.
            /// Field 6 (binary 110) with bit 2 gives true; with bit 1, false. Convert.ToInt32
            /// throws for values that do not fit an int.
            /// </summary>
            public static bool IsBitSet(object vfield, object vbit)
            {
                int field = Convert.ToInt32(vfield);
                int bit = Convert.ToInt32(vbit);
                if ((field & bit) == 0)
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// Setter callbacks passed to ChangeString and ChangeDouble.
        /// </summary>
        private delegate void StringEditHandler(string s);

        private delegate void NumericEditHandler(double value);

        /// <summary>
        /// Matches RaiseDialog so it can be re-invoked on the window's thread.
        /// </summary>
        private delegate void RaiseDialogHandler();

        /// <summary>
        /// Matches OnDataChanged so it can be re-invoked on the window's thread.
        /// </summary>
        private delegate void PointVqtChangeHandler(DataPointBase basepoint, PointVQT previous, ChangeFlags flags);

    }
}
