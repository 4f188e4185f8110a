/*
 * Runs a trend chart window on its own STA thread. The user checks data points in a tree that
 * loads its children on demand, edits per-point settings in a grid whose rows line up with the
 * visible tree nodes, and sees each selected point's historian data plotted in a ZedGraph pane.
 * Named TrendConfigurations hold the chart settings and point list; SetConfig swaps between them,
 * releasing the old points and subscribing the new ones through SetPointProtected. Text-box edits
 * are written both to the graph pane and to the current configuration. A window tick extends
 * curves and repaints, while a 30 ms timer re-syncs grid rows when the tree scrolls.
 */
using System;
using System.Collections.Generic;
using Valrotia;
using System.Drawing;
using System.Windows.Forms;
using ZedGraph;
using System.Threading;
using System.Reflection;
using System.Xml.Serialization;
using UsageTracking;

namespace Plugin_QuickTrend
{
	public partial class QuickTrendThread : ThreadClass
	{
		/// <summary>
		/// Shared by every instance; the constructor pre-increments it, so the first instance gets
		/// 1, the second 2.
		/// </summary>
		private static int _instanceCount = 0;
		private int _instance;

		/// <summary>
		/// LookupPoint reads from this cache and adds an entry when a name is not cached yet.
		/// </summary>
		PointCache<MyPoint> _points;
		QuickTrendConfig _config;
		QuickTrendWindow _window;
		TrendConfiguration _currentConfig;
		/// <summary>
		/// Counts how many curves use each color name: SetPointProtected increments it or picks the
		/// least-used key for "Auto", and decrements it when a point is released.
		/// </summary>
		UsageCounter _colorUsage;
		/// <summary>
		/// X-axis times in OLE Automation days (UTC); zero means no data has been seen yet and is
		/// tested as that sentinel in several methods.
		/// </summary>
		double _minTime = 0;
		double _maxTime = 0;
		/// <summary>
		/// Placeholder child that makes the tree draw an expand box; PointTree_BeforeExpand
		/// replaces it with the real children through LoadSubItems.
		/// </summary>
		private string _dummyNodeText = "XdummynodeX";
		public List<string> m_ColorNames;
		private System.Windows.Forms.Timer timer;
		/// <summary>
		/// Last TreeView.TopNode seen by timer_Tick; scrolling the tree changes TopNode without
		/// raising another event, so the timer compares against this to re-sync grid rows.
		/// </summary>
		private TreeNode _incomingTopNode;

		private bool _isClosing = false;
		public bool IsClosing
		{
			get { return _isClosing; }
			set { _isClosing = value; }
		}

		public ZedGraphControl GraphControl
		{
			get { return _window.TrendGraph; }
		}

		/// <summary>
		/// Set by the scroll buttons; the getter also reports ZedGraph's own zoom stack, so setting
		/// false alone does not unzoom the pane (ButtonZoomReset_Click also calls ZoomOutAll).
		/// </summary>
		bool _zoomed = false;
		public bool IsZoomed
		{
			get
			{
				GraphPane pane = GraphControl.GraphPane;
				return _zoomed || pane.IsZoomed;
			}
			set
			{
				_zoomed = value;
			}
		}

		/// <summary>
		/// Visible X span in seconds; reads 1.0 when no configuration is active, and the setter
		/// both stores the value and moves the X-axis minimum to match.
		/// </summary>
		private double timeSpanSecs
		{
			get { return _currentConfig == null ? 1.0 : _currentConfig.TimeSpanSecs; }
			set
			{
				if (_currentConfig != null)
				{
					_currentConfig.TimeSpanSecs = value;
					CheckForNewTimeSpanValue();
				}
			}
		}

		/// <summary>
		/// Same span in days, the X axis unit; for example 3600 s reads as 3600/86400 ≈ 0.0417
		/// days.
		/// </summary>
		private double timeSpanDays
		{
			get { return SecsToDays(timeSpanSecs); }
			set
			{
				timeSpanSecs = DaysToSecs(value);
			}
		}

		/// <summary>
		/// Reads 0 with no configuration, which CheckForNewUpdateRateValue ignores; the setter
		/// stores the rate and retimes the window tick when positive.
		/// </summary>
		private double updateRateMS
		{
			get { return _currentConfig == null ? 0.0 : _currentConfig.UpdateRateMs; }
			set
			{
				if (_currentConfig != null)
				{
					_currentConfig.UpdateRateMs = value;
					CheckForNewUpdateRateValue(value);
				}
			}
		}

		private QuickTrendConfig config { get { return _config; } set { _config = value; } }
		private TrendConfiguration currentConfig { get { return _currentConfig; } set { _currentConfig = value; } }

		/// <summary>
		/// The instance number is taken here, before any window exists; the window is only built
		/// later on the dialog thread.
		/// </summary>
		public QuickTrendThread() : base()
		{
			_instance = ++_instanceCount;
			_points = new PointCache<MyPoint>();
			_colorUsage = new UsageCounter();
		}

		/// <summary>
		/// Every point lookup in this class goes through the cache, so asking for an unknown name
		/// adds an entry rather than failing.
		/// </summary>
		public override DataPoint LookupPoint(string name)
		{
			return _points.LookupOrCreate(name);
		}

		/// <summary>
		/// Wires or unwires the settings text boxes. The remove branch builds new delegates, which
		/// still match because delegate equality compares target and method. Label boxes use
		/// TextChanged as well as LostFocus, so label edits show at once while numeric boxes apply
		/// only on leaving. Calling with true twice subscribes each handler twice.
		/// </summary>
		public void AttachEvents(bool attach)
		{
			if (attach)
			{
				_window.TBChartLabel.TextChanged += new EventHandler(TBChartLabel_TextChanged);
				_window.TBXLabel.TextChanged += new EventHandler(TBXLabel_TextChanged);
				_window.TBYLabel.TextChanged += new EventHandler(TBYLabel_TextChanged);

				_window.TBXLabel.LostFocus += new EventHandler(TBXLabel_TextChanged);
				_window.TBYLabel.LostFocus += new EventHandler(TBYLabel_TextChanged);
				_window.TBTimeSpan.LostFocus += new EventHandler(TBTimeSpan_LostFocus);
				_window.TBUpdateRate.LostFocus += new EventHandler(TBUpdateRate_LostFocus);
				_window.TBChartLabel.LostFocus += new EventHandler(TBChartLabel_TextChanged);
				_window.TBXMajor.LostFocus += new EventHandler(TBXMajor_LostFocus);
				_window.TBXMinor.LostFocus += new EventHandler(TBXMinor_LostFocus);
				_window.TBYMajor.LostFocus += new EventHandler(TBYMajor_LostFocus);
				_window.TBYMinor.LostFocus += new EventHandler(TBYMinor_LostFocus);
				_window.TBYMin.LostFocus += new EventHandler(TBYMin_LostFocus);
				_window.TBYMax.LostFocus += new EventHandler(TBYMax_LostFocus);

				_window.TBChartLabel.KeyDown += new KeyEventHandler(TB_KeyDown);
				_window.TBXLabel.KeyDown += new KeyEventHandler(TB_KeyDown);
				_window.TBYLabel.KeyDown += new KeyEventHandler(TB_KeyDown);
				_window.TBTimeSpan.KeyDown += new KeyEventHandler(TB_KeyDown);
				_window.TBUpdateRate.KeyDown += new KeyEventHandler(TB_KeyDown);
				_window.TBXMajor.KeyDown += new KeyEventHandler(TB_KeyDown);
				_window.TBXMinor.KeyDown += new KeyEventHandler(TB_KeyDown);
				_window.TBYMajor.KeyDown += new KeyEventHandler(TB_KeyDown);
				_window.TBYMinor.KeyDown += new KeyEventHandler(TB_KeyDown);
				_window.TBYMin.KeyDown += new KeyEventHandler(TB_KeyDown);
				_window.TBYMax.KeyDown += new KeyEventHandler(TB_KeyDown);

				_window.TBChartLabel.GotFocus += new EventHandler(ListText_GotFocus);
				_window.TBXLabel.GotFocus += new EventHandler(ListText_GotFocus);
				_window.TBYLabel.GotFocus += new EventHandler(ListText_GotFocus);
				_window.TBTimeSpan.GotFocus += new EventHandler(ListText_GotFocus);
				_window.TBUpdateRate.GotFocus += new EventHandler(ListText_GotFocus);
				_window.TBXMajor.GotFocus += new EventHandler(ListText_GotFocus);
				_window.TBXMinor.GotFocus += new EventHandler(ListText_GotFocus);
				_window.TBYMajor.GotFocus += new EventHandler(ListText_GotFocus);
				_window.TBYMinor.GotFocus += new EventHandler(ListText_GotFocus);
				_window.TBYMin.GotFocus += new EventHandler(ListText_GotFocus);
				_window.TBYMax.GotFocus += new EventHandler(ListText_GotFocus);
			}
			else
			{
				_window.TBChartLabel.TextChanged -= new EventHandler(TBChartLabel_TextChanged);
				_window.TBXLabel.TextChanged -= new EventHandler(TBXLabel_TextChanged);
				_window.TBYLabel.TextChanged -= new EventHandler(TBYLabel_TextChanged);

				_window.TBXLabel.LostFocus -= new EventHandler(TBXLabel_TextChanged);
				_window.TBYLabel.LostFocus -= new EventHandler(TBYLabel_TextChanged);
				_window.TBTimeSpan.LostFocus -= new EventHandler(TBTimeSpan_LostFocus);
				_window.TBUpdateRate.LostFocus -= new EventHandler(TBUpdateRate_LostFocus);
				_window.TBChartLabel.LostFocus -= new EventHandler(TBChartLabel_TextChanged);
				_window.TBXMajor.LostFocus -= new EventHandler(TBXMajor_LostFocus);
				_window.TBXMinor.LostFocus -= new EventHandler(TBXMinor_LostFocus);
				_window.TBYMajor.LostFocus -= new EventHandler(TBYMajor_LostFocus);
				_window.TBYMinor.LostFocus -= new EventHandler(TBYMinor_LostFocus);
				_window.TBYMin.LostFocus -= new EventHandler(TBYMin_LostFocus);
				_window.TBYMax.LostFocus -= new EventHandler(TBYMax_LostFocus);

				_window.TBChartLabel.KeyDown -= new KeyEventHandler(TB_KeyDown);
				_window.TBXLabel.KeyDown -= new KeyEventHandler(TB_KeyDown);
				_window.TBYLabel.KeyDown -= new KeyEventHandler(TB_KeyDown);
				_window.TBTimeSpan.KeyDown -= new KeyEventHandler(TB_KeyDown);
				_window.TBUpdateRate.KeyDown -= new KeyEventHandler(TB_KeyDown);
				_window.TBXMajor.KeyDown -= new KeyEventHandler(TB_KeyDown);
				_window.TBXMinor.KeyDown -= new KeyEventHandler(TB_KeyDown);
				_window.TBYMajor.KeyDown -= new KeyEventHandler(TB_KeyDown);
				_window.TBYMinor.KeyDown -= new KeyEventHandler(TB_KeyDown);
				_window.TBYMin.KeyDown -= new KeyEventHandler(TB_KeyDown);
				_window.TBYMax.KeyDown -= new KeyEventHandler(TB_KeyDown);

				_window.TBChartLabel.GotFocus -= new EventHandler(ListText_GotFocus);
				_window.TBXLabel.GotFocus -= new EventHandler(ListText_GotFocus);
				_window.TBYLabel.GotFocus -= new EventHandler(ListText_GotFocus);
				_window.TBTimeSpan.GotFocus -= new EventHandler(ListText_GotFocus);
				_window.TBUpdateRate.GotFocus -= new EventHandler(ListText_GotFocus);
				_window.TBXMajor.GotFocus -= new EventHandler(ListText_GotFocus);
				_window.TBXMinor.GotFocus -= new EventHandler(ListText_GotFocus);
				_window.TBYMajor.GotFocus -= new EventHandler(ListText_GotFocus);
				_window.TBYMinor.GotFocus -= new EventHandler(ListText_GotFocus);
				_window.TBYMin.GotFocus -= new EventHandler(ListText_GotFocus);
				_window.TBYMax.GotFocus -= new EventHandler(ListText_GotFocus);
			}
		}

		/// <summary>
		/// The window runs on a separate thread with a single-threaded apartment, as WinForms
		/// requires; Run returns as soon as that thread starts.
		/// </summary>
		public override void Run()
		{
			base.Run();

			Thread t = new Thread(new ThreadStart(RunQuickTrendDialog));
			t.SetApartmentState(ApartmentState.STA);
			t.Start();
		}

		/// <summary>
		/// Builds the window, hooks events, restores geometry, selects the first configuration and
		/// then blocks in ShowDialog until the window closes. Argument must be a QuickTrendConfig
		/// with at least one entry in TrendConfigurations, which is indexed at [0] below.
		/// </summary>
		public void RunQuickTrendDialog()
		{
			config = Argument as QuickTrendConfig;

			_window = new QuickTrendWindow();
			// GraphControl reads _window.TrendGraph, so this must come after the window is
			// created.
			ZedGraphControl zgc = GraphControl;	// need after the window is created

			// attach window events
			_window.Closing += new System.ComponentModel.CancelEventHandler(Window_Closing);
			_window.Closed += new EventHandler(Window_Closed);
			AttachEvents(true);

			// set up user interface
			zgc.GraphPane.XAxis.ScaleFormatEvent += new Axis.ScaleFormatHandler(FormatTimeAndDate);
			_window.CBSelectConfig.SelectedValueChanged += new EventHandler(CBSelectConfig_SelectedValueChanged);
			_window.BNewConfig.Click += new EventHandler(BNewConfig_Click);
			_window.BRenameConfig.Click += new EventHandler(BRenameConfig_Click);
			_window.BDeleteConfig.Click += new EventHandler(BDeleteConfig_Click);

			// Saved geometry is applied only when it has a size and overlaps at least one current
			// screen, which keeps the window from opening off-screen after the monitor layout
			// changes.
			if (config.WindowSize.Width != 0 && config.WindowSize.Height != 0)
			{
				bool foundScreen = false;
				foreach (Screen screen in Screen.AllScreens)
				{
					Rectangle IntersectsWith = new Rectangle(
						screen.Bounds.Left,
						screen.Bounds.Top,
						screen.Bounds.Width,
						screen.Bounds.Height);
					if (config.WindowSize.IntersectsWith(IntersectsWith))
						foundScreen = true;
				}
				if (foundScreen)
				{
					_window.Left = config.WindowSize.Left;
					_window.Top = config.WindowSize.Top;
					_window.Width = config.WindowSize.Width;
					_window.Height = config.WindowSize.Height;
				}

				// SplitterDistance throws when a value falls outside the panels' allowed range;
				// the empty catch keeps the designer defaults in that case.
				try
				{
					_window.leftSplitter.SplitterDistance = _window.leftSplitter.Width / 2;
					_window.graphSplitter.SplitterDistance = _window.graphSplitter.Height / 2;
					_window.treeSplitter.SplitterDistance = _window.treeSplitter.Width / 2;
				}
				catch (Exception) { }
			}

			// These are hooked after the saved bounds are applied, so restoring the window does
			// not immediately write the same bounds back through SaveStartConfig.
			_window.SizeChanged += new EventHandler(window_SizedOrLocationChanged);
			_window.LocationChanged += new EventHandler(window_SizedOrLocationChanged);

			// set up graph
			zgc.BackColor = Color.FromArgb(255, 238, 240, 247);
			zgc.GraphPane.Chart.Fill = new Fill(Color.FromArgb(255, 252, 252, 232));
			zgc.GraphPane.Fill = new Fill(Color.FromArgb(255, 238, 240, 247));

			zgc.IsShowHScrollBar = false;
			zgc.IsShowVScrollBar = false;

			_window.TPTime.KeyDown += new KeyEventHandler(TextBoxStartTime_KeyDown);
			_window.BApplyTime.Click += new EventHandler(ButtonApply_Click);
			_window.BScrollBackward.Click += new EventHandler(ButtonScrollBackward_Click);
			_window.BScrollEnd.Click += new EventHandler(ButtonScrollEnd_Click);
			_window.BScrollForward.Click += new EventHandler(ButtonScrollForward_Click);

			zgc.IsShowCursorValues = false;
			zgc.IsShowPointValues = true;
			zgc.PointValueEvent += new ZedGraphControl.PointValueHandler(zgc_PointValueEvent);
			zgc.ContextMenuBuilder += new ZedGraphControl.ContextMenuBuilderEventHandler(zgc_ContextMenuBuilder);

			zgc.GraphPane.YAxis.Scale.Align = AlignP.Inside;
			zgc.GraphPane.YAxis.Scale.FontSpec.StringAlignment = StringAlignment.Far;

			// currentConfig is still null here, so SetConfig's same-configuration check does not
			// return early.
			SetConfig(config.TrendConfigurations[0]);

			zgc.ScrollDoneEvent += new ZedGraphControl.ScrollDoneHandler(zgc_ScrollDoneEvent);
			zgc.ZoomEvent += new ZedGraphControl.ZoomEventHandler(zgc_ZoomEvent);

			_window.Tick += new QuickTrendWindow.TickDelegate(mainWindow_Tick);

			// Starts the window tick at the configured rate; a zero rate leaves the window timer
			// unchanged.
			CheckForNewUpdateRateValue(updateRateMS);

			_window.DetailGrid.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;

			// Each column's name matches a PointConfig property, which AfterCheck,
			// CellValueChanged and BindRecordToNodeRow look up by reflection; a minimum width of 0
			// also makes the column fixed-width.
			AddGridColumn(_("Point"), typeof(string), "Label", 0);
			AddGridColumn(_("Draw"), typeof(bool), "IsSelected", 0);
			AddGridColumn(_("IsSquare"), typeof(int), "IsSquare", 20);
			AddGridColumn(_("IsShowErrors"), typeof(int), "IsShowErrors", 20);
			AddGridColumn(_("Extend"), typeof(double), "IsExtend", 20);
			AddGridColumn(_("BufferSize"), typeof(int), "BufferSize", 100);
			AddGridColumn(_("Color"), typeof(Color), "ColorName", 100);

			BuildTreeViewFromZDatabase(_window.PointTree);

			_window.PointTree.BeforeExpand += new TreeViewCancelEventHandler(PointTree_BeforeExpand);
			_window.PointTree.AfterExpand += new TreeViewEventHandler(PointTree_AfterCollapseOrExpand);
			_window.PointTree.AfterCollapse += new TreeViewEventHandler(PointTree_AfterCollapseOrExpand);
			_window.PointTree.VisibleChanged += new EventHandler(PointTree_VisibleChanged);
			_window.PointTree.Resize += new EventHandler(PointTree_VisibleChanged);
			_window.PointTree.DrawNode += new DrawTreeNodeEventHandler(PointTree_DrawNode);
			_window.PointTree.AfterCheck += new TreeViewEventHandler(PointTree_AfterCheck);
			_window.DetailGrid.CellValueChanged += new DataGridViewCellEventHandler(DetailGrid_CellValueChanged);
			_window.DetailGrid.CurrentCellDirtyStateChanged += new EventHandler(DetailGrid_CurrentCellDirtyStateChanged);
			// Polls every 30 ms for tree scrolling, which has no event of its own, through
			// timer_Tick.
			timer = new System.Windows.Forms.Timer();
			timer.Interval = 30; // ms
			timer.Tick += new EventHandler(timer_Tick);
			timer.Start();

			DataHubLog("QuickTrend Ready");

			base.PluginClassInstance.SetWindowIcon(_window);
			base.TranslateFormText(_window);

			// Blocks this thread for the life of the window; Window_Closed releases points and
			// terminates afterwards.
			_window.ShowDialog();
		}

		/// <summary>
		/// A zoom changes the visible time range, so data for the new range is fetched for every
		/// configured point.
		/// </summary>
		private void zgc_ZoomEvent(ZedGraphControl sender, ZoomState oldState, ZoomState newState)
		{
			RefreshData(null, false);
		}

		private void zgc_ContextMenuBuilder(ZedGraphControl sender, ContextMenuStrip menuStrip, Point mousePt, ZedGraphControl.ContextMenuObjectState objState)
		{
			menuStrip.Items.RemoveByKey("copy_image");
		}

		/// <summary>
		/// On check, finds the node's grid row by its position among visible nodes and syncs in
		/// both directions: empty cells take the PointConfig value and filled cells overwrite it.
		/// SelectPoint then adds the point to the current configuration. Unchecking clears
		/// IsSelected and removes the point. Parent highlighting and grid rows are always rebuilt
		/// afterwards.
		/// </summary>
		private void PointTree_AfterCheck(object sender, TreeViewEventArgs e)
		{
			MyPoint point = e.Node.Tag as MyPoint;
			if (point != null)
			{
				if (e.Node.Checked)
				{
					int index = GetRowIndex(e.Node);
					// GetRowIndex gives -1 only when the tree has no visible top node.
					if (index != -1)
					{
						DataGridViewRow row = _window.DetailGrid.Rows[index];
						if (point.Config == null)
							point.Config = new PointConfig(point);
						foreach (DataGridViewColumn column in _window.DetailGrid.Columns)
						{
							PropertyInfo prop = typeof(PointConfig).GetProperty(column.DataPropertyName);
							if (prop != null)
							{
								object cellValue = row.Cells[column.Index].Value;
								object configValue = prop.GetValue(point.Config, null);
								if (cellValue == null)
									row.Cells[column.Index].Value = configValue;
								else
									prop.SetValue(point.Config, cellValue, null);
							}
						}
						SelectPoint(point, true);
					}
				}
				else if (point.Config != null)
				{
					point.Config.IsSelected = false;
					SelectPoint(point, false);
				}
			}
			IncludeAllParentNodes();
			RefreshGridRows();
		}

		/// <summary>
		/// Writes one edited cell back into the row's PointConfig by reflection and repaints. A
		/// cleared cell (DBNull) becomes the type's default, so an emptied BufferSize cell sets 0
		/// and an unchecked bool sets false; reference types get null. Rows bound to domain nodes
		/// or unselected points have no Config and are skipped.
		/// </summary>
		private void DetailGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			DataGridViewRow row = _window.DetailGrid.Rows[e.RowIndex];
			DataGridViewColumn column = _window.DetailGrid.Columns[e.ColumnIndex];
			MyPoint curve = row.Tag as MyPoint;
			if (curve == null)
				return;
			if (curve.Config == null)
				return;
			PropertyInfo prop = typeof(PointConfig).GetProperty(column.DataPropertyName);
			if (prop == null)
				return;

			object value = row.Cells[column.Index].Value;
			if (DBNull.Value.Equals(value))
			{
				if (prop.PropertyType.IsValueType)
					value = Activator.CreateInstance(prop.PropertyType);
				else
					value = null;
			}
			prop.SetValue(curve.Config, value, null);
			GraphControl.Invalidate();
		}

		/// <summary>
		/// Walks up the ParentName chain, marking each ancestor as having a selected child;
		/// recursion stops at an empty name or when the lookup does not yield a MyPoint.
		/// </summary>
		private void IncludeParentNodes(string name)
		{
			if (string.IsNullOrEmpty(name))
				return;
			MyPoint child = LookupPoint(name) as MyPoint;
			if (child == null)
				return;
			child.HasSelectedChild = true;
			IncludeParentNodes(child.ParentName);
		}

		/// <summary>
		/// Clears the flag on every cached point first, so ancestors of points removed from the
		/// configuration lose their mark, then re-marks the chains of all configured points.
		/// </summary>
		private void IncludeAllParentNodes()
		{
			foreach (MyPoint point in _points.GetPoints())
				point.HasSelectedChild = false;
			// go through points in config, include parents
			foreach (PointConfig config in _currentConfig.Points)
			{
				MyPoint point = config.Point;
				if (point == null)
					continue;
				IncludeParentNodes(point.ParentName);
			}
		}

		/// <summary>
		/// Commits checkbox and text cells as soon as they change so CellValueChanged fires without
		/// leaving the cell; the Color column counts as string here because AddGridColumn gives it
		/// a string value type.
		/// </summary>
		private void DetailGrid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			if (_window.DetailGrid.CurrentCell.ValueType == typeof(bool) ||
				_window.DetailGrid.CurrentCell.ValueType == typeof(string))
			{
				_window.DetailGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
			}
		}

		/// <summary>
		/// Counts visible nodes from TopNode until the target is reached; with visible nodes A, B,
		/// C, node C gives 2. A node that is not visible is never matched, so the result is then
		/// the last visible index, not -1.
		/// </summary>
		private int GetRowIndex(TreeNode node)
		{
			int index = -1;
			for (TreeNode n = _window.PointTree.TopNode; n != null && n.IsVisible; n = n.NextVisibleNode)
			{
				if (!n.IsVisible)
					break;
				index++;
				if (node == n)
					break;
			}
			return index;
		}

		/// <summary>
		/// Color columns become combo boxes holding color names as strings. The width is the
		/// measured header text plus 1 plus twice the header content offset, raised to minwidth
		/// when that is larger.
		/// </summary>
		private void AddGridColumn(string header, Type type, string name, int minwidth)
		{
			DataGridViewColumn column;
			if (type == typeof(bool))
				column = new DataGridViewCheckBoxColumn(false);
			else if (type == typeof(int))
				column = new DataGridViewTextBoxColumn();
			else if (type == typeof(Color))
			{
				type = typeof(string);
				column = new DataGridViewComboBoxColumn();
			}
			else
				column = new DataGridViewTextBoxColumn();
			column.Name = name;
			column.HeaderText = header;
			column.ValueType = type;
			column.DataPropertyName = name;
			_window.DetailGrid.Columns.Add(column);

			// compute the width of the header
			using (Graphics g = Graphics.FromHwnd(_window.Handle))
			{
				SizeF size = g.MeasureString(header, _window.DetailGrid.ColumnHeadersDefaultCellStyle.Font);
				column.Width = (int)size.Width + 1 + (column.HeaderCell.ContentBounds.X * 2);
			}

			column.Width = (minwidth > column.Width) ? minwidth : column.Width;
			column.SortMode = DataGridViewColumnSortMode.NotSortable;
			if (minwidth == 0)
				column.Resizable = DataGridViewTriState.False;
		}

		/// <summary>
		/// Grows the grid to count rows, giving each new color cell the list of Color's public
		/// static Color property names, built once. When the grid had no rows, the tree's item
		/// height and top offset are matched to the grid's row and header heights so each tree node
		/// sits beside its row. Afterwards at most count + 1 rows remain.
		/// </summary>
		private void CreateRows(int count)
		{
			int n = _window.DetailGrid.RowCount;
			if (n < count)
			{
				if (m_ColorNames == null)
				{
					m_ColorNames = new List<string>();
					foreach (PropertyInfo prop in typeof(Color).GetProperties(BindingFlags.Static | BindingFlags.Public))
					{
						if (prop.PropertyType == typeof(Color))
							m_ColorNames.Add(prop.Name);
					}
				}
				_window.DetailGrid.Rows.Add(count - n);
				for (int k = n; k < count; k++)
				{
					DataGridViewComboBoxCell cb = _window.DetailGrid.Rows[k].Cells["ColorName"] as DataGridViewComboBoxCell;
					if (cb != null)
						cb.DataSource = m_ColorNames;
				}

				if (n == 0)
				{
					// The extra pixel covers the grid's top border when it is FixedSingle.
					int p = _window.DetailGrid.ColumnHeadersHeight +
						   (_window.DetailGrid.BorderStyle == BorderStyle.FixedSingle ? 1 : 0);
					_window.PointTree.ItemHeight = _window.DetailGrid.Rows[0].Height;
					_window.TreeLabel.Height = p;
					_window.PointTree.Location = new Point(_window.PointTree.Location.X, p);
					_window.TreeLabel.BackColor = _window.DetailGrid.ColumnHeadersDefaultCellStyle.BackColor;
				}
			}
			EnsureVisibleRowCount(count + 1);
		}

		/// <summary>
		/// Removes trailing rows until only count remain; it never adds rows.
		/// </summary>
		private void EnsureVisibleRowCount(int count)
		{
			while (_window.DetailGrid.RowCount > count)
				_window.DetailGrid.Rows.RemoveAt(count);
		}

		/// <summary>
		/// Fills every mapped cell of a row from the point's active Config, from LastConfig when
		/// the point is not selected, or with null for non-point nodes such as domains. The point
		/// and the row are then linked both ways through gridRow and Tag.
		/// </summary>
		private void BindRecordToNodeRow(MyPoint point, int row)
		{
			PointConfig config = (point != null) ? point.Config : null;
			DataGridViewRow r = _window.DetailGrid.Rows[row];
			r.Tag = null;
			if (point != null && config == null)
				config = point.LastConfig;
			foreach (DataGridViewColumn column in _window.DetailGrid.Columns)
			{
				PropertyInfo prop = typeof(PointConfig).GetProperty(column.DataPropertyName);
				if (prop != null)
				{
					object val = null;
					if (config != null)
						val = prop.GetValue(config, null);
					r.Cells[column.Index].Value = val;
				}
			}
			if (point != null)
			{
				point.gridRow = r;
				r.Tag = point;
			}
		}

		/// <summary>
		/// Nodes currently mapped to grid rows; a node's index in this list is its row index.
		/// </summary>
		private List<TreeNode> _visibleNodes = new List<TreeNode>();

		/// <summary>
		/// Re-syncs rows only when the tree's first visible node has changed since the last tick.
		/// </summary>
		private void timer_Tick(object sender, EventArgs e)
		{
			if (_window != null && _window.PointTree != null && _window.PointTree.TopNode != _incomingTopNode)
			{
				RefreshGridRows();
				_incomingTopNode = _window.PointTree.TopNode;
			}
		}

		/// <summary>
		/// Central re-sync between tree and grid. It unlinks the rows of the previously visible
		/// points, collects the nodes now visible from TopNode, sizes the grid to match, binds each
		/// row in order and repaints the tree.
		/// </summary>
		private void PointTree_VisibleChanged(object sender, EventArgs e)
		{
			if (_window != null && _window.PointTree != null)
			{
				foreach (TreeNode node in _visibleNodes)
				{
					MyPoint curve = node.Tag as MyPoint;
					if (curve != null)
						curve.gridRow = null;
				}
				_visibleNodes.Clear();

				for (TreeNode n = _window.PointTree.TopNode; n != null && n.IsVisible; n = n.NextVisibleNode)
					_visibleNodes.Add(n);

				CreateRows(_visibleNodes.Count);

				int k = 0;
				foreach (TreeNode node in _visibleNodes)
				{
					BindRecordToNodeRow(node.Tag as MyPoint, k);
					k++;
				}
				EnsureVisibleRowCount(k);
				_window.PointTree.Invalidate();
			}
		}

		/// <summary>
		/// Recursively detaches points from nodes that are about to be discarded. Tag is cleared
		/// before Checked is set to false, so the AfterCheck handler raised by that change finds no
		/// point and leaves the configuration untouched.
		/// </summary>
		private void DestroyNodesAndPoints(TreeNodeCollection nodes)
		{
			foreach (TreeNode n in nodes)
			{
				MyPoint curve = n.Tag as MyPoint;
				if (curve != null) curve.treeNode = null;
				n.Tag = null;
				n.Checked = false;
				DestroyNodesAndPoints(n.Nodes);
			}
		}

		/// <summary>
		/// Rebuilds a node's children, including any placeholder, from GetChildren. Points already
		/// selected come back checked, and children with attributes, properties or subassemblies
		/// get a placeholder so they can be expanded in turn. BeginUpdate and EndUpdate stop the
		/// tree repainting during the rebuild.
		/// </summary>
		private void LoadSubItems(TreeNode node, string name)
		{
			_window.PointTree.BeginUpdate();
			DestroyNodesAndPoints(node.Nodes);
			node.Nodes.Clear();
			foreach (DataPoint detail in GetChildren(name, "Points", false))
			{
				MyPoint myPoint = detail as MyPoint;
				TreeNode subnode = new TreeNode(detail.ShortName);
				subnode.Tag = detail;
				if (myPoint.Config != null && myPoint.Config.IsSelected)
					subnode.Checked = true;
				node.Nodes.Add(subnode);
				(detail as MyPoint).treeNode = subnode;
				if (detail.NAttributes + detail.NProperties + detail.NSubassemblies > 0)
				{
					TreeNode dummy = new TreeNode(_dummyNodeText);
					subnode.Nodes.Add(dummy);
				}
			}
			_window.PointTree.EndUpdate();
		}

		/// <summary>
		/// Children are reloaded on every expand, for both domain and point nodes.
		/// </summary>
		private void PointTree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			TreeNode node = e.Node;
			if (e.Node.Tag is MyPoint)
				LoadSubItems(node, (e.Node.Tag as MyPoint).Name);
			else if (e.Node.Tag is DataDomain)
				LoadSubItems(node, (e.Node.Tag as DataDomain).Name);
		}

		private void PointTree_AfterCollapseOrExpand(object sender, TreeViewEventArgs e)
		{
			RefreshGridRows();
		}

		private void RefreshGridRows()
		{
			PointTree_VisibleChanged(_window.PointTree, new EventArgs());
		}

		/// <summary>
		/// Adds one top-level node per domain, with a placeholder only when the domain has points,
		/// so empty domains show no expand box.
		/// </summary>
		private void BuildTreeViewFromZDatabase(TreeView tv)
		{
			foreach (DataDomain domain in GetDomains("Points"))
			{
				TreeNode node = new TreeNode(domain.Name);
				node.Tag = domain;
				tv.Nodes.Add(node);

				// create dummy node to trigger delayed expansion process
				if (domain.NPoints > 0)
				{
					TreeNode dummy = new TreeNode(_dummyNodeText);
					node.Nodes.Add(dummy);
				}
			}
			_window.PointTree.Sort();
		}

		private void LoadNextLevel(TreeNode n)
		{
		}

		private void ButtonScrollEnd_Click(object sender, EventArgs e)
		{
			ButtonZoomReset_Click(sender, e);
		}

		/// <summary>
		/// Pans back by one visible width: with Min 100.0 and Max 100.5 days, the new Min is 99.5
		/// and Max becomes 100.0.
		/// </summary>
		private void ButtonScrollBackward_Click(object sender, EventArgs e)
		{
			Scale scale = GraphControl.GraphPane.XAxis.Scale;
			double min = scale.Min - (scale.Max - scale.Min);
			SetXScaleMinValue(min);
		}

		/// <summary>
		/// Pans forward by one visible width, the mirror of the backward button.
		/// </summary>
		private void ButtonScrollForward_Click(object sender, EventArgs e)
		{
			Scale scale = GraphControl.GraphPane.XAxis.Scale;
			double min = scale.Min + (scale.Max - scale.Min);
			SetXScaleMinValue(min);
		}

		private void ButtonApply_Click(object sender, EventArgs e)
		{
			ApplyTimePickerValue();
		}

		private void TextBoxStartTime_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
				ApplyTimePickerValue();
		}

		/// <summary>
		/// Return applies the time picker value, the same as TextBoxStartTime_KeyDown.
		/// </summary>
		private void TextBoxStartSize_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
				ApplyTimePickerValue();
		}
		/// <summary>
		/// Pushes a Pan state first so ZoomOutAll can return to the previous view, and keeps the
		/// current width. It shows the new start in local time on the picker and sets IsZoomed so
		/// live ticks stop pulling the axis back to the newest data.
		/// </summary>
		private void SetXScaleMinValue(double min)
		{
			GraphPane pane = GraphControl.GraphPane;
			pane.ZoomStack.Add(new ZoomState(pane, ZoomState.StateType.Pan));
			double scroll = pane.XAxis.Scale.Max - pane.XAxis.Scale.Min;
			pane.XAxis.Scale.Min = min;
			pane.XAxis.Scale.Max = min + scroll;
			_window.TPTime.Value = DateTimeHelper.FromOADateUtc(min).ToLocalTime();
			IsZoomed = true;
			RefreshData(null, false);
		}

		/// <summary>
		/// The picker holds local time while the axis is in UTC, so the value is converted before
		/// scrolling.
		/// </summary>
		private void ApplyTimePickerValue()
		{
			DateTime value = _window.TPTime.Value;
			value = value.ToUniversalTime();
			ScrollToTime(value);
		}

		/// <summary>
		/// Saves geometry only in the Normal state, so minimized or maximized bounds never replace
		/// the restorable size.
		/// </summary>
		private void SaveStartConfig()
		{
			if (_window.WindowState == FormWindowState.Normal)
			{
				config.LeftPanelWidth = _window.leftSplitter.SplitterDistance;
				config.BottomPanelHeight = _window.graphSplitter.SplitterDistance;
				config.WindowSize = new Rectangle(_window.Left, _window.Top, _window.Width, _window.Height);
			}
		}

		private void window_SizedOrLocationChanged(object sender, EventArgs e)
		{
			SaveStartConfig();
		}

		/// <summary>
		/// Tooltip for the point under the mouse: curve name when the curve is tagged with a point,
		/// then local date, time to milliseconds and the value.
		/// </summary>
		private string zgc_PointValueEvent(ZedGraphControl control, GraphPane pane, CurveItem curve, int iPt)
		{
			PointPair current = curve[iPt];
			DateTime time = DateTimeHelper.FromOADateUtc(current.X).ToLocalTime();
			MyPoint lineItem = curve.Tag as MyPoint;
			return
				((lineItem == null) ? "" : lineItem.ShortName + "\n") +
				"Date: " + time.ToShortDateString() + "\n" +
				"Time: " + time.ToString("HH:mm:ss.fff") + "\n" +
				"Value: " + current.Y;
		}

		/// <summary>
		/// An empty name keeps the old one; the combo box is rebuilt so it shows the change.
		/// </summary>
		private void BRenameConfig_Click(object sender, EventArgs e)
		{
			string defaultName = this.currentConfig != null ? this.currentConfig.Name : null;
			InputBox box = new InputBox(_("Rename Current Chart"), _("Enter the name for the trend configuration"), defaultName, _("OK"), _("Cancel"));
			if (box.ShowDialog() == DialogResult.OK)
			{
				string name = box.Result;
				if (!string.IsNullOrEmpty(name) )
					this.currentConfig.Name = name;
				SortAndRefreshTreeNames();
			}
		}

		/// <summary>
		/// A blank name or one already in use is replaced by CreateUniqueName, so configuration
		/// names stay distinct; the new, empty configuration becomes the current one.
		/// </summary>
		private void BNewConfig_Click(object sender, EventArgs e)
		{
			string defaultName = null;
			InputBox box = new InputBox(_("Create New Chart"), _("Enter the name for the new trend configuration"), defaultName, _("OK"), _("Cancel"));
			if (box.ShowDialog() == DialogResult.OK)
			{
				string name = box.Result;
				if (string.IsNullOrEmpty(name) || (config.FindConfigurationName(name) != null))
				{
					name = config.CreateUniqueName();
				}
				TrendConfiguration tc = new TrendConfiguration(name);
				config.TrendConfigurations.Add(tc);
				SetConfig(tc);
			}
		}

		/// <summary>
		/// SetConfig(null) releases the deleted configuration's points, because currentConfig still
		/// refers to it, then switches to the first remaining configuration or creates a new one.
		/// </summary>
		private void BDeleteConfig_Click(object sender, EventArgs e)
		{
			if (this.currentConfig == null)
				return;
			if (MessageBox.Show(_("Delete the following configuration?") + "  " + this.currentConfig.Name, _("Trend Configuration"), MessageBoxButtons.OKCancel) == DialogResult.OK)
			{
				config.TrendConfigurations.Remove(this.currentConfig);
				SetConfig(null);
			}
		}

		/// <summary>
		/// SortAndRefreshTreeNames sets SelectedItem, which raises this again; SetConfig returns
		/// early for the configuration already shown, which ends that loop.
		/// </summary>
		private void CBSelectConfig_SelectedValueChanged(object sender, EventArgs e)
		{
			string name = (sender as ComboBox).SelectedItem as string;
			TrendConfiguration tc = config.FindConfigurationName(name);
			if (tc != null)
			{
				SetConfig(tc);
			}
		}

		/// <summary>
		/// Switches the chart to tc, or to a fallback when tc is null. The order matters: the old
		/// points are released, currentConfig is set, and only then are the text boxes filled,
		/// because their TextChanged handlers write into currentConfig. The X axis ends at the
		/// current UTC time and spans the configured width. For 3600 s the major step is 600 s and
		/// the minor 300 s, and scrolling reaches back one more span. Each configured point is then
		/// subscribed and its tree node checked, while visible points outside the configuration are
		/// unchecked.
		/// </summary>
		private void SetConfig(TrendConfiguration tc)
		{
			if (tc == this.currentConfig)
				return;
			ZedGraphControl control = GraphControl;
			control.ZoomOutAll(control.GraphPane);
			RemoveConfig(this.currentConfig);
			if (tc == null)
			{
				if (config.TrendConfigurations.Count > 0)
					tc = config.TrendConfigurations[0];
				else
				{
					tc = new TrendConfiguration(config.CreateUniqueName());
					config.TrendConfigurations.Add(tc);
				}
			}
			currentConfig = tc;
			_window.CBSelectConfig.SelectedItem = tc.Name;

			control.GraphPane.YAxis.Scale.Min = this.currentConfig.YMin;
			control.GraphPane.YAxis.Scale.Max = this.currentConfig.YMax;
			control.GraphPane.YAxis.Scale.MinorStep = this.currentConfig.YMinorTick;
			control.GraphPane.YAxis.Scale.MajorStep = this.currentConfig.YMajorTick;
			control.GraphPane.XAxis.Scale.Max = DateTime.Now.ToUniversalTime().ToOADate();
			control.GraphPane.XAxis.Scale.Min = control.GraphPane.XAxis.Scale.Max - timeSpanDays;
			control.GraphPane.XAxis.Scale.MinorStep = timeSpanDays / 12.0;
			control.GraphPane.XAxis.Scale.MajorStep = timeSpanDays / 6.0;
			control.GraphPane.Title.Text = this.currentConfig.Title;
			control.GraphPane.XAxis.Title.Text = this.currentConfig.XLabel;
			control.GraphPane.YAxis.Title.Text = this.currentConfig.YLabel;
			// Scrolling can reach one extra span before the initial window.
			control.ScrollMinX = control.GraphPane.XAxis.Scale.Min - timeSpanDays;
			control.ScrollMaxX = control.GraphPane.XAxis.Scale.Max;

			_window.TBChartLabel.Text = control.GraphPane.Title.Text;
			_window.TBXLabel.Text = control.GraphPane.XAxis.Title.Text;
			_window.TBYLabel.Text = control.GraphPane.YAxis.Title.Text;
			_window.TBTimeSpan.Text = timeSpanSecs.ToString();
			_window.TBUpdateRate.Text = updateRateMS.ToString();
			_window.TBXMajor.Text = DaysToSecs(control.GraphPane.XAxis.Scale.MajorStep).ToString();
			_window.TBXMinor.Text = DaysToSecs(control.GraphPane.XAxis.Scale.MinorStep).ToString();
			_window.TBYMajor.Text = control.GraphPane.YAxis.Scale.MajorStep.ToString();
			_window.TBYMinor.Text = control.GraphPane.YAxis.Scale.MinorStep.ToString();
			_window.TBYMin.Text = control.GraphPane.YAxis.Scale.Min.ToString();
			_window.TBYMax.Text = control.GraphPane.YAxis.Scale.Max.ToString();

			foreach (MyPoint point in _points.GetPoints())
				point.gridRow = null;
			PrepareRows();
			foreach (PointConfig pointconfig in this.currentConfig.Points)
			{
				// LookupPoint creates missing entries, so every configured name gets a point even
				// before its node has been loaded into the tree.
				MyPoint point = LookupPoint(pointconfig.Name) as MyPoint;
				pointconfig.Point = point;
				point.Config = pointconfig;
				SetPointProtected(pointconfig, true);
				pointconfig.IsSelected = true;
				if (point.treeNode != null)
				{
					BindRecordToNodeRow(point, GetRowIndex(point.treeNode));
					if (!point.treeNode.Checked)
						point.treeNode.Checked = true;
				}
			}
			// Checking a node raises AfterCheck, which SelectPoint then handles as already
			// present.
			for (TreeNode n = _window.PointTree.TopNode; n != null && n.IsVisible; n = n.NextVisibleNode)
			{
				MyPoint point = n.Tag as MyPoint;
				if (point != null && !this.currentConfig.Points.Contains(point.Config))
					point.treeNode.Checked = false;
			}
			IncludeAllParentNodes();
			SortAndRefreshTreeNames();
			RefreshGridRows();
		}

		/// <summary>
		/// Rebuilds the selector from the list of configurations and reselects the current one.
		/// </summary>
		private void SortAndRefreshTreeNames()
		{
			_window.CBSelectConfig.Items.Clear();
			foreach (TrendConfiguration tc in config.TrendConfigurations)
				_window.CBSelectConfig.Items.Add(tc.Name);
			_window.CBSelectConfig.SelectedItem = currentConfig.Name;
		}

		/// <summary>
		/// Only scrollbar scrolling reloads data here; zooms are handled by zgc_ZoomEvent.
		/// </summary>
		private void zgc_ScrollDoneEvent(ZedGraphControl sender, ScrollBar scrollBar, ZoomState oldState, ZoomState newState)
		{
			if (newState.Type == ZoomState.StateType.Scroll)
				RefreshData(null, false);
		}

		/// <summary>
		/// Finds the earliest first X and the latest last X over all configured curves, with 0
		/// meaning unset. When not zoomed and data runs past the axis, the window slides to end at
		/// the newest sample. The scroll range starts one span before the axis minimum, or at the
		/// earliest data when that is older; with Min 100.0, a span of 0.5 and data from 99.0,
		/// scrolling starts at 99.0.
		/// </summary>
		private void AdjustXScale()
		{
			double minTime = 0;
			double maxTime = 0;
			ZedGraphControl control = GraphControl;
			GraphPane pane = control.GraphPane;
			foreach (PointConfig pointconfig in this.currentConfig.Points)
			{
				MyPoint curve = pointconfig.Point;
				if (curve != null && curve.GraphCurve != null && curve.GraphCurve.NPts > 0)
				{
					if (minTime == 0 || minTime > curve.GraphCurve.Points[0].X)
						minTime = curve.GraphCurve.Points[0].X;
					if (maxTime < curve.GraphCurve.Points[curve.GraphCurve.NPts - 1].X)
						maxTime = curve.GraphCurve.Points[curve.GraphCurve.NPts - 1].X;
				}
			}
			if (pane.XAxis.Scale.Max < maxTime && !IsZoomed)
			{
				pane.XAxis.Scale.Max = maxTime;
				pane.XAxis.Scale.Min = maxTime - timeSpanDays;
			}
			if (minTime != 0)
			{
				_minTime = minTime;
				_maxTime = maxTime;
				double scrollMin = pane.XAxis.Scale.Min - timeSpanDays;
				if (scrollMin > _minTime)
					scrollMin = _minTime;
				control.ScrollMinX = scrollMin;
				control.ScrollMaxX = maxTime;
			}
		}

		/// <summary>
		/// Fetches data for the range currently on the X axis, then lets AdjustXScale follow new
		/// data and repaints.
		/// </summary>
		private void RefreshData(MyPoint pointDesired, bool initialSetup)
		{
			ZedGraphControl control = GraphControl;
			GraphPane pane = control.GraphPane;

			double startTime = pane.XAxis.Scale.Min;
			double timeSpan = pane.XAxis.Scale.Max - pane.XAxis.Scale.Min;

			RefreshDataSince(startTime, timeSpan, pointDesired, initialSetup);
			AdjustXScale();
			control.Invalidate();
		}

		/// <summary>
		/// For each configured point, or only pointDesired when given, merges historian data
		/// starting at startTime. A normal refresh passes the span in seconds (0.5 days gives
		/// 43200). Initial setup passes -1 and measures from startTime to now for the statistic
		/// interval. Above 2048 raw samples, averages are requested with end / 2048 as the last
		/// argument, about 21.1 for 43200 s. _minTime then falls to the largest first X among all
		/// curves if that is earlier.
		/// </summary>
		private void RefreshDataSince(double startTime, double timeTime, MyPoint pointDesired, bool initialSetup)
		{
			double dMaxTimeAll = 0;
			foreach (PointConfig pointconfig in this.currentConfig.Points)
			{
				MyPoint point = pointconfig.Point;
				if (point != null)
				{
					if (pointDesired == null || pointDesired == point)
					{
						double time = initialSetup ? -1 : timeTime * 86400.0;
						double end = time == -1 ? (DateTime.Now.ToUniversalTime().ToOADate() - startTime) * 86400.0 : time;
						HistoryBuffer buffer;

						if (HistorianQueryLength(point.Name, startTime, time) > 2048)
							buffer = base.HistorianQueryStatistic("Average", point.Name, startTime, time, end / 2048.0);
						else
							buffer = HistorianQueryRaw(point.Name, startTime, time, true);

						if (buffer != null)
						{
							point.MergeHistory(buffer);
						}
					}
					if (point.GraphCurve != null && point.GraphCurve.NPts > 0)
					{
						if (dMaxTimeAll < point.GraphCurve.Points[0].X)
							dMaxTimeAll = point.GraphCurve.Points[0].X;
					}
				}
			}
			if (dMaxTimeAll != 0)
			{
				if (dMaxTimeAll < _minTime || _minTime == 0)
				{
					_minTime = dMaxTimeAll;
				}
			}
		}

		/// <summary>
		/// Applies each configured point's current settings to its curve.
		/// </summary>
		private void ReRenderPoints()
		{
			foreach (PointConfig pointconfig in this.currentConfig.Points)
			{
				MyPoint curve = pointconfig.Point;
				if (curve != null)
					curve.ResizeToConfig();
			}
		}

		/// <summary>
		/// Clears both the manual flag and ZedGraph's zoom stack, so ticks follow live data again.
		/// </summary>
		private void ButtonZoomReset_Click(object sender, EventArgs e)
		{
			IsZoomed = false;
			GraphControl.ZoomOutAll(GraphControl.GraphPane);
			GraphControl.Invalidate();
			ReRenderPoints();
		}

		/// <summary>
		/// Return is turned into Tab so focus moves on and the box's LostFocus handler applies the
		/// value; SendKeys can throw, and that is ignored.
		/// </summary>
		private void TB_KeyDown(object c, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				try
				{
					SendKeys.Send("{TAB}");
				}
				catch { }
			}
			else
				e.Handled = false;
		}

		/// <summary>
		/// Selecting all on focus lets a typed value replace the old one.
		/// </summary>
		private void ListText_GotFocus(object c, EventArgs e)
		{
			(c as TextBox).SelectAll();
		}

		/// <summary>
		/// Same pattern as the other numeric boxes: parse the text, then apply it to the pane and
		/// store it in the configuration; text that does not parse is ignored.
		/// </summary>
		private void TBYMax_LostFocus(object sender, EventArgs e)
		{
			if (_window != null && currentConfig != null)
			{
				GraphDouble(sender, e, 
					(double value) => { GraphControl.GraphPane.YAxis.Scale.Max = value; this.currentConfig.YMax = value; });
			}
		}

		private void TBYMin_LostFocus(object sender, EventArgs e)
		{
			if (_window != null && currentConfig != null)
			{
				GraphDouble(sender, e,
					(double value) => { GraphControl.GraphPane.YAxis.Scale.Min = value; this.currentConfig.YMin = value; });
			}
		}

		private void TBYMinor_LostFocus(object sender, EventArgs e)
		{
			if (_window != null && currentConfig != null)
			{
				GraphDouble(sender, e,
					(double value) => { GraphControl.GraphPane.YAxis.Scale.MinorStep = value; this.currentConfig.YMinorTick = value; });
			}
		}

		private void TBYMajor_LostFocus(object sender, EventArgs e)
		{
			if (_window != null && currentConfig != null)
			{
				GraphDouble(sender, e,
					(double value) => { GraphControl.GraphPane.YAxis.Scale.MajorStep = value; this.currentConfig.YMajorTick = value; });
			}
		}

		/// <summary>
		/// The box holds seconds while the axis uses days, so 300 s becomes 300/86400 days.
		/// </summary>
		private void TBXMinor_LostFocus(object sender, EventArgs e)
		{
			if (_window != null && currentConfig != null)
			{
				GraphDouble(sender, e,
					(double value) => { GraphControl.GraphPane.XAxis.Scale.MinorStep = SecsToDays(value); this.currentConfig.XMinorTickSecs = value; });
			}
		}

		private void TBXMajor_LostFocus(object sender, EventArgs e)
		{
			if (_window != null && currentConfig != null)
			{
				GraphDouble(sender, e,
					(double value) => { GraphControl.GraphPane.XAxis.Scale.MajorStep = SecsToDays(value); this.currentConfig.XMajorTickSecs = value; });
			}
		}

		/// <summary>
		/// The updateRateMS setter already stores the rate and retimes the window; the second
		/// assignment stores the same value again.
		/// </summary>
		private void TBUpdateRate_LostFocus(object sender, EventArgs e)
		{
			if (_window != null && currentConfig != null)
			{
				GraphDouble(sender, e,
					(double value) => { updateRateMS = value; this.currentConfig.UpdateRateMs = value; });
			}
		}

		/// <summary>
		/// The timeSpanSecs setter also moves the X-axis minimum to keep the current maximum.
		/// </summary>
		private void TBTimeSpan_LostFocus(object sender, EventArgs e)
		{
			if (_window != null && currentConfig != null)
			{
				GraphDouble(sender, e, 
					(double value) => { timeSpanSecs = value; this.currentConfig.TimeSpanSecs = value; });
			}
		}

		private void TBYLabel_TextChanged(object sender, EventArgs e)
		{
			if (_window != null && currentConfig != null)
			{
				GraphString(sender, e,
					(string value) => { GraphControl.GraphPane.YAxis.Title.Text = value; this.currentConfig.YLabel = value; });
			}
		}

		private void TBXLabel_TextChanged(object sender, EventArgs e)
		{
			if (_window != null && currentConfig != null)
			{
				GraphString(sender, e,
					(string value) => { GraphControl.GraphPane.XAxis.Title.Text = value; this.currentConfig.XLabel = value; });
			}
		}

		private void TBChartLabel_TextChanged(object sender, EventArgs e)
		{
			if (_window != null && currentConfig != null)
			{
				GraphString(sender, e,
					(string value) => { GraphControl.GraphPane.Title.Text = value; this.currentConfig.Title = value; });
			}
		}

		/// <summary>
		/// Text that does not parse leaves both the graph and the configuration unchanged, and the
		/// box keeps the invalid text.
		/// </summary>
		private void GraphDouble(object sender, EventArgs e, DoubleValueHandler act)
		{
			double value;
			if (double.TryParse((sender as TextBox).Text, out value))
			{
				act(value);
				GraphControl.Invalidate();
			}
		}

		/// <summary>
		/// For key events the value is applied only on Return and without a repaint; any other
		/// event applies it and repaints.
		/// </summary>
		private void GraphString(object sender, EventArgs e, TextValueHandler act)
		{
			TextBox tb = sender as TextBox;
			if (e is KeyEventArgs)
			{
				if ((e as KeyEventArgs).KeyCode == Keys.Return)
				{
					act(tb.Text);
				}
			}
			else
			{
				act(tb.Text);
				GraphControl.Invalidate();
			}
		}

		/// <summary>
		/// 86400 seconds give exactly 1 day.
		/// </summary>
		private double SecsToDays(double secs)
		{
			return secs / 24.0 / 60.0 / 60.0;
		}

		private double DaysToSecs(double days)
		{
			return days * 24.0 * 60.0 * 60.0;
		}

		/// <summary>
		/// Keeps the axis maximum and moves the minimum back by the new span; zero or negative
		/// spans are ignored.
		/// </summary>
		private void CheckForNewTimeSpanValue()
		{
			if (timeSpanSecs > 0)
			{
				GraphPane pane = GraphControl.GraphPane;
				pane.XAxis.Scale.Min = pane.XAxis.Scale.Max - timeSpanDays;
			}
		}

		/// <summary>
		/// Converts milliseconds to the seconds ChangeTimer receives, so 500 ms becomes 0.5; the
		/// parameter hides the property of the same name.
		/// </summary>
		void CheckForNewUpdateRateValue(double updateRateMS)
		{
			if (updateRateMS > 0)
			{
				_window.ChangeTimer(updateRateMS / 1000.0);
			}
		}

		/// <summary>
		/// For points with Extend set, stretches the line to _maxTime. The first time, a copy of
		/// the last Y is appended at _maxTime; afterwards, because Extended is set, only that
		/// appended point's X is moved. Nothing runs before any data time is known.
		/// </summary>
		private void EnableExtended()
		{
			if (_maxTime <= 0)
				return;
			foreach (PointConfig pointconfig in this.currentConfig.Points)
			{
				MyPoint curve = pointconfig.Point;
				if (pointconfig.IsExtend && curve.GraphCurve.NPts > 0)
				{
					if (curve.Extended)
						curve.GraphCurve.Points[curve.GraphCurve.NPts - 1].X = _maxTime;
					else
						curve.GraphCurve.AddPoint(_maxTime, curve.GraphCurve.Points[curve.GraphCurve.NPts - 1].Y);
					curve.Extended = true;
				}
				curve.ChangedDuringTick = false;
			}
		}

		/// <summary>
		/// Window tick, marshalled onto the UI thread with Invoke. It extends curves, follows the
		/// newest data while not zoomed, widens the scroll range, and on the first tick with
		/// _minTime still 0 lets scrolling reach two visible widths before the data.
		/// </summary>
		private void mainWindow_Tick()
		{
			if (_window == null)
				return;
			if (_window.InvokeRequired)
			{
				_window.Invoke(new QuickTrendWindow.TickDelegate(mainWindow_Tick), new object[0]);
				return;
			}

			ZedGraphControl control = GraphControl;
			GraphPane pane = control.GraphPane;

			EnableExtended();

			if (pane.XAxis.Scale.Max < _maxTime && !IsZoomed)
			{
				pane.XAxis.Scale.Max = _maxTime;
				pane.XAxis.Scale.Min = _maxTime - timeSpanDays;
			}

			if (control.ScrollMaxX < _maxTime)
				control.ScrollMaxX = _maxTime;
			if (_minTime == 0)
			{
				_minTime = _maxTime;
				control.ScrollMinX = _minTime - (pane.XAxis.Scale.Max - pane.XAxis.Scale.Min) * 2;
			}

			// While zoomed, the graph repaints only when the newest data lies inside the visible
			// range, allowing one update period of slack on the right edge.
			if (!IsZoomed || (
				(_maxTime - _window.UpdateRateDays <= pane.XAxis.Scale.Max && _maxTime >= pane.XAxis.Scale.Min)
				))
				control.Invalidate();
		}

		/// <summary>
		/// Releases subscribed points before ending the thread.
		/// </summary>
		private void Window_Closed(object sender, EventArgs e)
		{
			ReleasePoints();
			base.SelfTerminate();
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
		}

		private void PrepareRows()
		{
		}

		/// <summary>
		/// Keeps the curve in step with later edits to label, color, buffer size, square and extend
		/// settings.
		/// </summary>
		public void AttachPointCallbacks(PointConfig pconf)
		{
			pconf.BufferSizeChanged += new PointConfig.OnSelectChange(Config_BufferSizeChanged);
			pconf.LabelChanged += new PointConfig.OnSelectChange(Config_LabelChanged);
			pconf.ColorChanged += new PointConfig.OnSelectChange(Config_ColorChanged);
			pconf.SquareChanged += new PointConfig.OnSelectChange(Config_SquareChanged);
			pconf.ExtendChanged += new PointConfig.OnSelectChange(Config_ExtendChanged);
		}

		public void DetachPointCallbacks(PointConfig pconf)
		{
			pconf.BufferSizeChanged -= new PointConfig.OnSelectChange(Config_BufferSizeChanged);
			pconf.LabelChanged -= new PointConfig.OnSelectChange(Config_LabelChanged);
			pconf.ColorChanged -= new PointConfig.OnSelectChange(Config_ColorChanged);
			pconf.SquareChanged -= new PointConfig.OnSelectChange(Config_SquareChanged);
			pconf.ExtendChanged -= new PointConfig.OnSelectChange(Config_ExtendChanged);
		}

		/// <summary>
		/// Data is fetched again only when the buffer grows, for example from 100 to 500, since a
		/// smaller buffer already holds enough points.
		/// </summary>
		private void Config_BufferSizeChanged(MyPoint context, object o)
		{
			int bufferSizeOld = context.ActualBufferSize;
			context.ApplyBufferSize(context.Config.BufferSize);
			if (bufferSizeOld < context.Config.BufferSize)
				RefreshData(context, false);
		}

		private void Config_LabelChanged(MyPoint context, object o)
		{
			if (context.Config != null && context.GraphCurve != null)
				context.GraphCurve.Label.Text = context.Config.Label;
		}

		private void Config_ColorChanged(MyPoint context, object o)
		{
			if (context.Config != null && context.GraphCurve != null)
				context.GraphCurve.Color = context.Config.PointColor;
		}

		private void Config_SquareChanged(MyPoint context, object o)
		{
			RefreshData(context, false);
		}

		private void Config_ExtendChanged(MyPoint context, object o)
		{
			RefreshData(context, false);
		}

		/// <summary>
		/// Matches by point name. Selecting an absent point reuses or creates its PointConfig, adds
		/// it once, subscribes it and marks it selected. Deselecting a present one unsubscribes it
		/// and removes it. Otherwise it only re-links point.Config to the configuration's entry.
		/// </summary>
		private void SelectPoint(MyPoint point, bool select)
		{
			PointConfig existing = currentConfig.Points.Find(pc => pc.Name == point.Name);
			if (select && existing == null)
			{
				if (point.Config == null)
				{
					existing = new PointConfig(point);
					point.Config = existing;
				}
				else
					existing = point.Config;
				if (currentConfig.Points.Find(pc => pc == existing) == null)
					currentConfig.Points.Add(existing);
				SetPointProtected(existing, select);
				existing.IsSelected = true;
				return;
			}
			if (!select && existing != null)
			{
				SetPointProtected(existing, select);
				existing.IsSelected = false;
				currentConfig.Points.Remove(existing);
				return;
			}
			if (existing != null && point.Config != existing)
				point.Config = existing;
		}

		/// <summary>
		/// Unsubscribes every point of tc but leaves tc's point list intact, so the configuration
		/// can be shown again later.
		/// </summary>
		private void RemoveConfig(TrendConfiguration tc)
		{
			if (tc != null)
			{
				foreach (PointConfig pointconfig in tc.Points)
					SetPointProtected(pointconfig, false);
			}
		}

		/// <summary>
		/// Enabling starts historian logging, saves that setting, subscribes the point and gives it
		/// a color. "Auto" is replaced in the configuration by the least-used color name, while an
		/// explicit color is counted. It then adds a curve with a rolling buffer of BufferSize
		/// points and loads history. Disabling reverses this and clears point.Config.
		/// </summary>
		private void SetPointProtected(PointConfig pointconfig, bool enable)
		{
			ZedGraphControl control = GraphControl;
			MyPoint point = pointconfig.Point;
			if (enable)
			{
				base.HistorianStartLogging(pointconfig.Name);
				base.HistorianSaveConfig();
				point.Config = pointconfig;
				SubscribePoint(pointconfig.Name);
				if (point.Config.ColorName.Equals("Auto"))
					point.Config.ColorName = _colorUsage.GetLeastUsedKey();
				else
					_colorUsage.Increment(point.Config.ColorName);
				Color color = point.Config.PointColor;
				point.GraphCurve = control.GraphPane.AddCurve(pointconfig.LabelName, new RollingPointPairList(pointconfig.BufferSize), color, SymbolType.None);
				point.GraphCurve.Line.Width = 2f;
				point.GraphCurve.Line.IsAntiAlias = true;
				point.GraphCurve.Tag = point;
				point.WindowLabel = null;
				AttachPointCallbacks(point.Config);
				RefreshData(point, true);
				return;
			}
			DetachPointCallbacks(point.Config);
			UnsubscribePoint(point);
			_colorUsage.Decrement(point.Config.ColorName);
			if (point.GraphCurve != null)
			{
				control.GraphPane.CurveList.Remove(point.GraphCurve);
				point.GraphCurve = null;
				control.Invalidate();
			}
			point.Config = null;
		}

		/// <summary>
		/// Axis labels show local date and time on two lines.
		/// </summary>
		private string FormatTimeAndDate(GraphPane pane, Axis axis, double val, int index)
		{
			DateTime time = DateTimeHelper.FromOADateUtc(val).ToLocalTime();
			return time.ToShortDateString() + "\n" + time.ToLongTimeString();
		}

		/// <summary>
		/// Registering and unregistering also add and remove the change handler, so a released
		/// point no longer notifies this instance.
		/// </summary>
		private void UnsubscribePoint(MyPoint point)
		{
			base.UnregisterPoint(point);
			point.OnChanged -= new DataPointBase.OnChangeDelegate(Point_OnChanged);
		}

		/// <summary>
		/// Ensures a registered point has a PointConfig linked back to it before listening for
		/// changes.
		/// </summary>
		private void SubscribePoint(string name)
		{
			MyPoint point = base.RegisterPoint(name) as MyPoint;
			if (point != null)
			{
				if (point.Config == null)
					point.Config = new PointConfig(point);
				point.Config.Point = point;
				point.OnChanged += new DataPointBase.OnChangeDelegate(Point_OnChanged);
			}
		}

		/// <summary>
		/// Can be called from any thread; setting TopMost on and off brings the window to the front
		/// without leaving it always on top.
		/// </summary>
		public void RaiseDialog()
		{
			if (_window == null)
				return;
			if (!_window.InvokeRequired)
			{
				_window.WindowState = FormWindowState.Normal;
				_window.TopMost = true;
				_window.TopMost = false;
				_window.Activate();
				return;
			}
			_window.Invoke(new DialogRaiseHandler(RaiseDialog), null);
		}

		public override void OnTerminate()
		{
			base.OnTerminate();
		}

		/// <summary>
		/// Treats the first argument as a bit mask: field 6 with bit 2 gives true, with bit 1
		/// false.
		/// </summary>
		public static class Bitfield
		{
			public static bool IsBitSet(object vfield, object vbit)
			{
				int field = Convert.ToInt32(vfield);
				int bit = Convert.ToInt32(vbit);
				return (field & bit) != 0;
			}
		}

		/// <summary>
		/// Callback types for the text-box helpers, the cross-thread raise, and point state
		/// changes.
		/// </summary>
		private delegate void TextValueHandler(string s);
		private delegate void PointStateHandler(DataPointBase basepoint, PointVQT previous, ChangeFlags flags);
		private delegate void DialogRaiseHandler();
		private delegate void DoubleValueHandler(double value);
	}
}
