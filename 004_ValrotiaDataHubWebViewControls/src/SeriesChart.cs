/*
 * Turns a table, or tab-separated text parsed into one, into chart series, one series or series
 * definition per numeric column, with column 0 as the shared independent value. Setting Value,
 * calling SetData or changing ChartType or SingleYAxis all lead to SelectChartType, which throws
 * away every series and builds new ones from CurrentData. Axis ranges are worked out by the
 * GetDataRanges overloads, either per column or across all numeric columns, and UpdateAxisRange
 * pushes them onto each series' linear axis. Rows held and released through the row collection's
 * HoldChanged event rebind the series without a rebuild. Nothing is built until the control has
 * loaded, because the type lookup is filled only then.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Data;
using System.Windows.Resources;
using System.Windows.Media.Animation;
using Valrotia.DHSilverlightAPI;
using Valrotia.TormeVik;

namespace Valrotia.DataHubWebView.Controls
{
	/// <summary>
	/// A chart that shows the numeric columns of a table as data series
	/// </summary>
	public class SeriesChart : Chart, IDisposable
	{
		#region Public Properties
		/// <summary>
		/// The table last passed in through Value; text input goes to DataFromText instead.
		/// </summary>
		public TableData Data { get; private set; }
		/// <summary>
		/// Table built from text by ConvertValue and reused across calls, its rows updated in
		/// place.
		/// </summary>
		public TableData DataFromText { get; private set; }
		/// <summary>
		/// Kinds of chart the control can draw; None has no series type and leaves the chart as it
		/// is.
		/// </summary>
		public enum ChartTypes
		{
			None,
			Column,
			Bar,
			Pie,
			Line,
			Scatter,
			Area,
			Bubble,
			StackedArea,
			StackedColumn,
			StackedLine,
			Stacked100Area,
			Stacked100Column,
			Stacked100Line,
		}
		#endregion

		#region Data Binding

		/// <summary>
		/// Identifies the Value dependency property.
		/// </summary>
		public static readonly DependencyProperty ValueProperty =
			DependencyProperty.Register("Value", typeof(object), typeof(SeriesChart), new PropertyMetadata(null, OnValueChanged));

		/// <summary>
		/// Maps each chart kind except None to the toolkit series type; empty until Loaded, so
		/// SelectChartType does nothing before then.
		/// </summary>
		Dictionary<ChartTypes, Type> m_TypeLookup = new Dictionary<ChartTypes, Type>();

		/// <summary>
		/// Gets or sets the text value of the data series
		/// </summary>
		public object Value
		{
			get { return GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}

		/// <summary>
		/// Identifies the ChartType dependency property.
		/// </summary>
		public static readonly DependencyProperty ChartTypeProperty =
			DependencyProperty.Register("ChartType", typeof(ChartTypes), typeof(SeriesChart), new PropertyMetadata(ChartTypes.None, OnChartTypeChanged));
		public static readonly DependencyProperty XAxisTitleProperty =
			DependencyProperty.Register("XAxisTitle", typeof(string), typeof(SeriesChart), new PropertyMetadata(null, OnXAxisTitleChanged));
		public static readonly DependencyProperty YAxisTitleProperty =
			DependencyProperty.Register("YAxisTitle", typeof(string), typeof(SeriesChart), new PropertyMetadata(null, OnYAxisTitleChanged));
		public static readonly DependencyProperty TitleProperty =
			DependencyProperty.Register("Title", typeof(string), typeof(SeriesChart), new PropertyMetadata(string.Empty, TitleChanged));
		public static readonly DependencyProperty ShowLegendProperty =
			DependencyProperty.Register("ShowLegend", typeof(bool), typeof(SeriesChart), new PropertyMetadata(true, ShowLegendChanged));
		public static readonly DependencyProperty YAxisMinimumProperty =
			DependencyProperty.Register("YAxisMinimum", typeof(double), typeof(SeriesChart), new PropertyMetadata(0.0, OnYAxisMinimumChanged));
		public static readonly DependencyProperty YAxisMaximumProperty =
			DependencyProperty.Register("YAxisMaximum", typeof(double), typeof(SeriesChart), new PropertyMetadata(0.0, OnYAxisMaximumChanged));
		public static readonly DependencyProperty AutoComputeYAxisProperty =
			DependencyProperty.Register("AutoComputeYAxis", typeof(bool), typeof(SeriesChart), new PropertyMetadata(true, AutoComputeYAxisChanged));
		public static readonly DependencyProperty SingleYAxisProperty =
			DependencyProperty.Register("SingleYAxis", typeof(bool), typeof(SeriesChart), new PropertyMetadata(true, SingleYAxisChanged));
		public static readonly DependencyProperty TransitionDurationProperty =
			DependencyProperty.Register("TransitionDuration", typeof(double), typeof(SeriesChart), new PropertyMetadata(0.5, OnTransitionDurationChanged));

		/// <summary>
		/// Row collection of CurrentData whose HoldChanged event this chart is subscribed to, or
		/// null when none is.
		/// </summary>
		ObservableCollectionWithHold<TableRow> boundData;

		TableData _CurrentData;
		/// <summary>
		/// Setting this moves the HoldChanged subscription to the new rows and rebuilds all series
		/// from them.
		/// </summary>
		private TableData CurrentData
		{
			get { return _CurrentData; }
			set
			{
				// Detaches from the previous rows first so a released hold on an old table no
				// longer refreshes this chart.
				UnbindTableData();
				_CurrentData = value;
				if (value != null)
				{
					boundData = value.Rows;
					boundData.HoldChanged += new EventHandler<CollectionHoldChangedEventArgs>(Rows_HoldChanged);
				}
				SelectChartType(ChartType, ChartType);
			}
		}
		/// <summary>
		/// Construct a Series Chart
		/// </summary>
		public SeriesChart()
		{
			this.Loaded += new RoutedEventHandler(SeriesChart_Loaded);
		}

		/// <summary>
		/// Fills the type lookup and builds the first series once the control is in the visual
		/// tree.
		/// </summary>
		void SeriesChart_Loaded(object sender, RoutedEventArgs e)
		{
			// Unsubscribed first so a second Loaded cannot add the same keys again, which the
			// dictionary would reject with an exception.
			this.Loaded -= new RoutedEventHandler(SeriesChart_Loaded);
			m_TypeLookup.Add(ChartTypes.Column, typeof(ColumnSeries));
			m_TypeLookup.Add(ChartTypes.Area, typeof(AreaSeries));
			m_TypeLookup.Add(ChartTypes.Bar, typeof(BarSeries));
			m_TypeLookup.Add(ChartTypes.Bubble, typeof(BubbleSeries));
			m_TypeLookup.Add(ChartTypes.Scatter, typeof(ScatterSeries));
			m_TypeLookup.Add(ChartTypes.StackedArea, typeof(StackedAreaSeries));
			m_TypeLookup.Add(ChartTypes.StackedColumn, typeof(StackedColumnSeries));
			m_TypeLookup.Add(ChartTypes.StackedLine, typeof(StackedLineSeries));
			m_TypeLookup.Add(ChartTypes.Line, typeof(LineSeries));
			m_TypeLookup.Add(ChartTypes.Pie, typeof(PieSeries));
			m_TypeLookup.Add(ChartTypes.Stacked100Area, typeof(Stacked100AreaSeries));
			m_TypeLookup.Add(ChartTypes.Stacked100Column, typeof(Stacked100ColumnSeries));
			m_TypeLookup.Add(ChartTypes.Stacked100Line, typeof(Stacked100LineSeries));

			// Axis titles are reapplied after each layout pass, so axes created by a series
			// rebuild also get them.
			this.LayoutUpdated += new EventHandler(Chart_LayoutUpdated);
			SelectChartType(ChartType, ChartTypes.None);
		}

		void Chart_LayoutUpdated(object sender, EventArgs e)
		{
			UpdateAxisTitles();
		}

		/// <summary>
		/// Rebuilds the series for newtype; oldtype is not read. A DataPointSeries type gets one
		/// series per numeric column, while a DefinitionSeries type gets a single series that holds
		/// one SeriesDefinition per column.
		/// </summary>
		void SelectChartType(ChartTypes newtype, ChartTypes oldtype)
		{
			bool singleYAxis = this.SingleYAxis;
			System.Windows.Controls.DataVisualization.Charting.LinearAxis firstaxis = null;
			// Covers None and calls made before Loaded; in both cases the existing series are left
			// untouched.
			if (!m_TypeLookup.ContainsKey(newtype))
				return;
			// Iterates over a copy, because removing from the live collection while enumerating it
			// would fail.
			foreach (ISeries cs in this.Series.ToList())
			{
				this.Series.Remove(cs);
				if (cs is DataPointSeries)
					(cs as DataPointSeries).SetValue(DataPointSeries.ItemsSourceProperty, null);
			}
			this.ResetColorCycling();
			if (CurrentData != null)
			{
				Type t = m_TypeLookup[newtype];
				// This instance only decides which branch to take, except for definition series,
				// where the same instance collects every definition and is the one added.
				ISeries series = Activator.CreateInstance(t) as ISeries;
				double min = 0, max = 100;
				if (this.AutoComputeYAxis)
					GetDataRanges(CurrentData, out min, out max, series is DefinitionSeries);
				else
				{
					min = this.YAxisMinimum;
					max = this.YAxisMaximum;
				}
				// Starts at 1 because column 0 is bound as the independent (category) value of
				// every series.
				for (int i = 1; i < CurrentData.Columns.Count; i++)
				{
					if (DataIsNumeric(CurrentData, i))
					{
						if (series is DataPointSeries)
						{
							try
							{
								DataPointSeries dataSeries = Activator.CreateInstance(t) as DataPointSeries;
								PropertyInfo dp = dataSeries.GetType().GetProperty("DependentRangeAxis");
								// Seconds to ticks of 100 ns; the default 0.5 gives 5,000,000
								// ticks, that is half a second.
								dataSeries.TransitionDuration = new TimeSpan((long)(this.TransitionDuration * 10000000));
								if (dp != null)
								{
									// With SingleYAxis the first axis is shared by all series;
									// otherwise each column gets its own axis with its own range.
									if ((firstaxis == null) || (!singleYAxis))
									{
										firstaxis = new System.Windows.Controls.DataVisualization.Charting.LinearAxis()
										{
											Orientation = newtype == ChartTypes.Bar ? AxisOrientation.X : AxisOrientation.Y
										};
										if ((!singleYAxis) && (this.AutoComputeYAxis))
											GetDataRanges(CurrentData, i, out min, out max);
										firstaxis.Minimum = min;
										firstaxis.Maximum = max;
										firstaxis.ShowGridLines = true;
									}
									dp.SetValue(dataSeries, firstaxis, null);
								}
								dataSeries.Title = CurrentData.Columns[i].Name;
								// Binds through the row's indexer, so series for column 3 reads
								// row[3] against row[0].
								dataSeries.DependentValueBinding = new Binding("[" + i + "]");
								dataSeries.IndependentValueBinding = new Binding("[0]");
								dataSeries.SetValue(DataPointSeries.ItemsSourceProperty, CurrentData.Rows);
								// The column index is kept so UpdateAxisRange can compute this
								// series' own range later.
								dataSeries.Tag = i;
								this.Series.Add(dataSeries);
							}
							catch
							{

							}
						}
						else if (series is DefinitionSeries)
						{
							try
							{
								DefinitionSeries definitionSeries = series as DefinitionSeries;
								SeriesDefinition definitions = new SeriesDefinition();

								PropertyInfo dp = definitionSeries.GetType().GetProperty("DependentAxis");
								if (dp != null)
								{
									if ((firstaxis == null) || (!singleYAxis))
									{
										firstaxis = new System.Windows.Controls.DataVisualization.Charting.LinearAxis()
										{
											Orientation = newtype == ChartTypes.Bar ? AxisOrientation.X : AxisOrientation.Y
										};
										if ((!singleYAxis) && (this.AutoComputeYAxis))
											GetDataRanges(CurrentData, i, out min, out max);
										firstaxis.Minimum = min;
										firstaxis.Maximum = max;
										firstaxis.ShowGridLines = true;
									}
									dp.SetValue(definitionSeries, firstaxis, null);
								}
								definitions.Title = CurrentData.Columns[i].Name;
								definitions.DependentValueBinding = new Binding("[" + i + "]");
								definitions.IndependentValueBinding = new Binding("[0]");
								definitions.ItemsSource = CurrentData.Rows;
								definitions.Tag = i;

								definitionSeries.SeriesDefinitions.Add(definitions);
								// The one definition series is added on the first numeric column;
								// later columns only add definitions to it.
								if (this.Series.Count == 0)
									this.Series.Add(definitionSeries);
							}
							catch
							{

							}
						}
					}
					// A pie shows a single series, so only column 1 is tried; if it is not numeric
					// the pie stays empty.
					if (newtype == ChartTypes.Pie)
						break;
				}
			}
			UpdateAxisRange();
		}
		/// <summary>
		/// True when every row holds a number in the column; a table with no rows counts as
		/// numeric.
		/// </summary>
		public bool DataIsNumeric(TableData data, int col)
		{
			foreach (TableRow tr in data.Rows)
			{
				if (!tr[col].IsNumber())
					return false;
			}
			return true;
		}
		/// <summary>
		/// Range of one column. The start always takes in 0 and reaches at least 10 above the first
		/// value: values 5, 20, 12 begin at 0..15 and end at 0..20, while -3, 4 give -3..7. No rows
		/// give 0..100.
		/// </summary>
		public void GetDataRanges(TableData data, int col, out double min, out double max)
		{
			// A missing table or out-of-range column falls back to the fixed YAxisMinimum and
			// YAxisMaximum.
			if ((data == null) || (col < 0) || (col >= data.Columns.Count))
			{
				min = this.YAxisMinimum;
				max = this.YAxisMaximum;
				return;
			}
			if (data.Rows.Count > 0)
			{
				min = Convert.ToDouble(data.Rows[0][col]);
				max = min + 10;
				if (min > 0)
					min = 0;
			}
			else
			{
				min = 0;
				max = 100;
			}
			foreach (TableRow tr in data.Rows)
			{
				double db = Convert.ToDouble(tr[col]);
				if (min > db)
					min = db;
				if (max < db)
					max = db;
			}
		}
		/// <summary>
		/// Range over all numeric columns. Unstacked it is the widest of the column ranges; stacked
		/// it adds them up from 0, so columns 0..20 and 0..15 give 0..35.
		/// </summary>
		public void GetDataRanges(TableData data, out double min, out double max, bool isStacked)
		{
			if (data != null)
			{
				if (isStacked)
					min = max = 0;
				else
				{
					min = double.MaxValue;
					max = double.MinValue;
				}
				for (int i = 1; i < data.Columns.Count; i++)
				{
					if (this.DataIsNumeric(data, i))
					{
						double minv, maxv;
						GetDataRanges(data, i, out minv, out maxv);
						if (isStacked)
						{
							min = min + minv;
							max = max + maxv;
						}
						else
						{
							if (min > minv)
								min = minv;
							if (max < maxv)
								max = maxv;
						}
					}
				}
				// No numeric column leaves the sentinels, so an unstacked chart falls back to
				// 0..100.
				if (min == double.MaxValue)
					min = 0;
				if (max == double.MinValue)
					max = min >= 100 ? min + 10 : 100;
			}
			else
			{
				min = this.YAxisMinimum;
				max = this.YAxisMaximum;
			}
		}
		/// <summary>
		/// Reapplies ranges to the axes of the current series without rebuilding them; called after
		/// a rebuild, on a released hold and when any axis setting changes.
		/// </summary>
		void UpdateAxisRange()
		{
			double min = 0, max = 100;
			if (AutoComputeYAxis)
			{
				bool stacked = (this.Series.Count > 0) && (this.Series[0] is DefinitionSeries);
				// A 100% stacked chart keeps the initial 0..100 range.
				if ((stacked) && ((this.Series[0] as DefinitionSeries).IsStacked100))
					min = 0;
				else
					GetDataRanges(CurrentData, out min, out max, stacked);
			}
			else
			{
				min = this.YAxisMinimum;
				max = this.YAxisMaximum;
			}
			foreach (ISeries cs in this.Series)
			{
				System.Windows.Controls.DataVisualization.Charting.LinearAxis axis = null;
				PropertyInfo prop;
				if (cs is DataPointSeries)
					prop = cs.GetType().GetProperty("DependentRangeAxis");
				else
					prop = cs.GetType().GetProperty("DependentAxis");
				// Series whose axis is absent or not a LinearAxis are skipped.
				if ((prop == null) || ((axis = prop.GetValue(cs, null) as System.Windows.Controls.DataVisualization.Charting.LinearAxis) == null))
				{
					continue;
				}
				// Separate axes get their own column's range, found through the Tag set when the
				// series was built.
				if ((this.AutoComputeYAxis) && (!this.SingleYAxis))
				{
					int i = -1;
					if (cs is DataPointSeries)
						i = (int)(cs as DataPointSeries).Tag;
					else if ((cs is DefinitionSeries) && ((cs as DefinitionSeries).Tag is int))
						i = (int)(cs as DefinitionSeries).Tag;
					if (i != -1)
					{
						GetDataRanges(CurrentData, i, out min, out max);
					}
				}
				axis.Minimum = min;
				axis.Maximum = max;
			}
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Changes the data the chart shows
		/// </summary>
		/// <param name="data"></param>
		public void SetData(TableData data)
		{

			// Makes the chart its own DataContext so bindings without an explicit source resolve
			// against it.
			if (this.DataContext != this)
				this.DataContext = this;
			CurrentData = data;
		}

		#endregion

		/// <summary>
		/// Refreshes only when the hold is released, so changes made under a hold cause one refresh
		/// instead of one per change.
		/// </summary>
		private void Rows_HoldChanged(object sender, CollectionHoldChangedEventArgs e)
		{
			if (!e.IsHeld)
				UpdateBoundTableData();
		}
		/// <summary>
		/// Recomputes axis ranges when they are automatic and hands the current rows to every
		/// series again; the series themselves are not rebuilt.
		/// </summary>
		void UpdateBoundTableData()
		{
			if (this.AutoComputeYAxis)
				UpdateAxisRange();
			if (this.Series.Count > 0)
			{
				if (this.Series[0] is DataPointSeries)
					foreach (DataPointSeries d in this.Series)
						d.SetValue(DataPointSeries.ItemsSourceProperty, CurrentData.Rows);
				else if (this.Series[0] is DefinitionSeries)
					foreach (DefinitionSeries d in this.Series)
						foreach (var definition in d.SeriesDefinitions)
							definition.ItemsSource = CurrentData.Rows;
			}
		}
		/// <summary>
		/// Refreshes axes and bindings the same way a released hold does.
		/// </summary>
		private void Rows_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			UpdateBoundTableData();
		}
		/// <summary>
		/// The new delegate compares equal to the subscribed one, having the same target and
		/// method, so removal works.
		/// </summary>
		private void UnbindTableData()
		{
			if (boundData != null)
				boundData.HoldChanged -= new EventHandler<CollectionHoldChangedEventArgs>(Rows_HoldChanged);
			boundData = null;
		}
		/// <summary>
		/// Parses tab-separated text into DataFromText and shows it. Lines end at CR or LF, or,
		/// when the text starts with '[', each bracketed group is a line; there a space also
		/// separates lines. Empty text clears the table.
		/// </summary>
		public void ConvertValue(string data)
		{
			if (this.DataContext != this)
				this.DataContext = this;
			// The HoldChanged subscription is dropped while rows are rewritten and restored by
			// SetData through CurrentData.
			UnbindTableData();

			if (DataFromText == null)
			{
				DataFromText = new TableData();
			}

			if (!String.IsNullOrEmpty(data))
			{

				// colCount is the width every row is padded to, at least 2; maxCols is the widest
				// line actually seen.
				int i, rc = 0, colCount = 2, maxCols = 0;
				string[] lines;

				if (data[0] == '[')
					lines = data.Split(new char[] { '[', ']', ' ' }, StringSplitOptions.RemoveEmptyEntries);
				else
					lines = data.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
				for (i = 0; i < lines.Length; i++)
				{
					string[] cells = lines[i].Split(new char[] { '\t' });
					if (colCount < cells.Length)
						colCount = cells.Length;
					if (maxCols < cells.Length)
						maxCols = cells.Length;
				}
				for (i = 0; i < lines.Length; i++)
				{
					if (String.IsNullOrEmpty(lines[i]))
						continue;
					string[] cols = lines[i].Split(new char[] { '\t' });
					bool hasValue = false;
					bool isNew = false;
					TableRow row;
					int j = 0;
					if (DataFromText.Rows.Count <= rc)
					{
						row = new TableRow(DataFromText);
						isNew = true;
					}
					else
						row = DataFromText.Rows[rc];
					// When every line has one cell, the row number becomes column 0: text 5 and 7
					// on two lines gives rows (0, 5) and (1, 7).
					if (maxCols < 2)
						row[j++] = rc.ToString();
					foreach (string s in cols)
					{
						row[j++] = s;
						if (!String.IsNullOrEmpty(s))
							hasValue = true;
					}
					// A line whose cells are all empty is skipped without advancing rc, so the
					// next line reuses the same row slot.
					if (!hasValue)
						continue;
					// Pads short lines with empty cells so all rows reach colCount columns.
					while (j < colCount)
					{
						row[j] = "";
						j++;
					}
					try
					{
						// Existing rows are put back at the same index rather than replaced by a
						// new row, so the table object stays the same.
						if (isNew)
							DataFromText.Rows.Add(row);
						else
							DataFromText.Rows[rc] = row;
					}
					catch
					{

					}
					rc++;
				}
				// Drops rows left over from a longer earlier text, working from the end.
				while (DataFromText.Rows.Count > rc)
				{
					try
					{
						DataFromText.Rows.RemoveAt(DataFromText.Rows.Count - 1);
					}
					catch
					{

					}
				}
				this.SetData(DataFromText);

				return;
			}


			this.DataFromText.Columns.Clear();
			this.DataFromText.Rows.Clear();
			this.SetData(DataFromText);

		}

		/// <summary>
		/// The first axis the chart reports gets XAxisTitle and the second YAxisTitle; an empty
		/// title becomes null, which shows no title.
		/// </summary>
		void UpdateAxisTitles()
		{
			if (this.ActualAxes.Count > 0)
			{
				DisplayAxis d = this.ActualAxes[0] as DisplayAxis;
				if (d != null)
					d.Title = String.IsNullOrEmpty(this.XAxisTitle) ? null : this.XAxisTitle;
			}
			if (this.ActualAxes.Count > 1)
			{
				DisplayAxis d = this.ActualAxes[1] as DisplayAxis;
				if (d != null)
					d.Title = String.IsNullOrEmpty(this.YAxisTitle) ? null : this.YAxisTitle;
			}
		}

		/// <summary>
		/// Accepts null, text or a TableData. A table is watched for Reset events; text goes
		/// through ConvertValue; null clears CurrentData, which removes the series.
		/// </summary>
		public static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SeriesChart sc = d as SeriesChart;
			// Stops watching the previous table so it no longer triggers rebuilds here.
			if (e.OldValue is TableData)
				((TableData)(e.OldValue)).CollectionChanged -= new NotifyCollectionChangedEventHandler(sc.TableDataCollectionChanged);
			if (e.NewValue == null)
			{
				sc.CurrentData = null;
			}
			else if (e.NewValue is string)
			{
				sc.ConvertValue((string)e.NewValue);
			}
			else if (e.NewValue is TableData)
			{
				(e.NewValue as TableData).CollectionChanged += new NotifyCollectionChangedEventHandler(sc.TableDataCollectionChanged);
				sc.Data = e.NewValue as TableData;
				sc.SetData(sc.Data);
			}
			// When the old value was null, the series are rebuilt once more after the new data is
			// set.
			if (e.OldValue == null)
				sc.SelectChartType(sc.ChartType, sc.ChartType);
		}

		/// <summary>
		/// Only a Reset rebuilds, since columns may have changed; other row changes reach the chart
		/// through the rows' hold events.
		/// </summary>
		void TableDataCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Reset)
			{
				SelectChartType(this.ChartType, this.ChartType);
			}
		}
		/// <summary>
		/// Gets or sets the chart type
		/// </summary>
		public ChartTypes ChartType
		{
			get { return (ChartTypes)GetValue(ChartTypeProperty); }
			set { SetValue(ChartTypeProperty, value); }
		}
		/// <summary>
		/// Called when the user requests a dependency property to be changed
		/// </summary>
		/// <param name="d"></param>
		/// <param name="e"></param>
		public static void OnChartTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SeriesChart sc = d as SeriesChart;
			ChartTypes newtype = (ChartTypes)e.NewValue;
			ChartTypes oldtype = (ChartTypes)e.OldValue;
			sc.SelectChartType(newtype, oldtype);
		}

		/// <summary>
		/// Gets or sets the XAxis Title
		/// </summary>
		public string XAxisTitle
		{
			get { return (string)GetValue(XAxisTitleProperty); }
			set { SetValue(XAxisTitleProperty, value); }
		}
		/// <summary>
		/// Called when the XAxis Title changes
		/// </summary>
		public static void OnXAxisTitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SeriesChart cc = d as SeriesChart;
			cc.UpdateAxisTitles();
		}

		/// <summary>
		/// Gets or sets the YAxis Title
		/// </summary>
		public string YAxisTitle
		{
			get { return (string)GetValue(YAxisTitleProperty); }
			set { SetValue(YAxisTitleProperty, value); }
		}
		/// <summary>
		/// Called when the user requests a dependency property to be changed
		/// </summary>
		/// <param name="d"></param>
		/// <param name="e"></param>
		public static void OnYAxisTitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SeriesChart cc = d as SeriesChart;
			cc.UpdateAxisTitles();
		}

		#region Chart Title

		/// <summary>
		/// Gets or sets the Title
		/// </summary>
		public string Title
		{
			get { return (string)GetValue(TitleProperty); }
			set { SetValue(TitleProperty, value); }
		}

		/// <summary>
		/// Called when the Title value changes
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		static void TitleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			SeriesChart s = sender as SeriesChart;
			s.Title = String.IsNullOrEmpty((string)e.NewValue) ? null : (string)e.NewValue;
			(s as Chart).Title = s.Title;
		}
		#endregion

		#region ShowLegend

		/// <summary>
		/// Gets or sets the ShowLegend
		/// </summary>
		public bool ShowLegend
		{
			get { return (bool)GetValue(ShowLegendProperty); }
			set { SetValue(ShowLegendProperty, value); }
		}
		/// <summary>
		/// Called when the ShowLegend value changes
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		static void ShowLegendChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			// Has an effect only once the template part named Legend exists.
			Legend l = (sender as SeriesChart).GetTemplateChild("Legend") as Legend;
			if (l != null)
				l.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
		}
		#endregion

		#region YAxisMinimum
		/// <summary>
		/// Gets or sets the Minimum Value for the Y Axis
		/// </summary>
		public double YAxisMinimum
		{
			get { return (double)GetValue(YAxisMinimumProperty); }
			set { SetValue(YAxisMinimumProperty, value); }
		}
		/// <summary>
		/// Called when a PropertyChanged event occurs to this property group
		/// </summary>
		/// <param name="d"></param>
		/// <param name="e"></param>
		public static void OnYAxisMinimumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SeriesChart tmca = d as SeriesChart;
			tmca.UpdateAxisRange();
		}
		#endregion
		#region YAxisMaximum
		/// <summary>
		/// Gets or sets the Maximum Value for the Y Axis
		/// </summary>
		public double YAxisMaximum
		{
			get { return (double)GetValue(YAxisMaximumProperty); }
			set { SetValue(YAxisMaximumProperty, value); }
		}
		/// <summary>
		/// Called when a PropertyChanged event occurs to this property group
		/// </summary>
		/// <param name="d"></param>
		/// <param name="e"></param>
		public static void OnYAxisMaximumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SeriesChart tmca = d as SeriesChart;
			tmca.UpdateAxisRange();
		}

		#endregion



		#region AutoComputeYAxis

		/// <summary>
		/// Gets or sets the AutoComputeYAxis
		/// </summary>
		public bool AutoComputeYAxis
		{
			get { return (bool)GetValue(AutoComputeYAxisProperty); }
			set { SetValue(AutoComputeYAxisProperty, value); }
		}
		/// <summary>
		/// Called when the AutoComputeYAxis value changes
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		static void AutoComputeYAxisChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			SeriesChart s = sender as SeriesChart;
			s.UpdateAxisRange();
		}
		#endregion
		#region SingleYAxis

		/// <summary>
		/// Gets or sets the SingleYAxis
		/// </summary>
		public bool SingleYAxis
		{
			get { return (bool)GetValue(SingleYAxisProperty); }
			set { SetValue(SingleYAxisProperty, value); }
		}
		/// <summary>
		/// Called when the SingleYAxis value changes
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		static void SingleYAxisChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			SeriesChart s = sender as SeriesChart;
			s.SelectChartType(s.ChartType, s.ChartType);
		}
		#endregion
		#region TransitionDuration
		/// <summary>
		/// Gets or sets the Transition Duration
		/// </summary>
		public double TransitionDuration
		{
			get { return (double)GetValue(TransitionDurationProperty); }
			set { SetValue(TransitionDurationProperty, value); }
		}
		/// <summary>
		/// Called when a PropertyChanged event occurs to this property group
		/// </summary>
		/// <param name="d"></param>
		/// <param name="e"></param>
		public static void OnTransitionDurationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SeriesChart p = d as SeriesChart;
			// Seconds to whole milliseconds, so 0.5 gives 500 ms; only data point series are
			// updated, and definition series keep theirs.
			TimeSpan ts = new TimeSpan(0, 0, 0, 0, (int)(((double)e.NewValue) * 1000));
			foreach (ISeries series in p.Series)
			{
				if (series is DataPointSeries)
					(series as DataPointSeries).TransitionDuration = ts;
			}
		}
		#endregion

		#region IDisposable Members

		/// <summary>
		/// Detaches from the bound rows' HoldChanged event.
		/// </summary>
		public void Dispose()
		{
			this.UnbindTableData();
		}

		#endregion
	}
}
