// Stand-in for the toolkit's charting (System.Windows.Controls.DataVisualization.Toolkit): a chart
// keeps its series and axes and the series keep their data and bindings; nothing is drawn.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Data;

namespace System.Windows.Controls.DataVisualization
{
    /// <summary>The chart's legend: the items it lists.</summary>
    public class Legend : ItemsControl
    {
    }
}

namespace System.Windows.Controls.DataVisualization.Charting
{
    public interface ISeries
    {
    }

    public interface IAxis
    {
    }

    public enum AxisOrientation
    {
        None,
        X,
        Y
    }

    /// <summary>
    /// A chart of series. ActualAxes holds the axes in use: those in Axes and those the series
    /// name as their dependent axis.
    /// </summary>
    public class Chart : Control
    {
        public Chart()
        {
            Series = new ObservableCollection<ISeries>();
            Axes = new ObservableCollection<IAxis>();
            ActualAxes = new ObservableCollection<IAxis>();
            Series.CollectionChanged += (sender, e) => UpdateActualAxes();
            Axes.CollectionChanged += (sender, e) => UpdateActualAxes();
        }

        public object Title { get; set; }

        public ObservableCollection<ISeries> Series { get; private set; }

        public ObservableCollection<IAxis> Axes { get; private set; }

        public ObservableCollection<IAxis> ActualAxes { get; private set; }

        /// <summary>New series take their colours from the start of the palette again; nothing
        /// is drawn here, so there is no palette position to keep.</summary>
        public void ResetColorCycling()
        {
        }

        private void UpdateActualAxes()
        {
            ActualAxes.Clear();
            foreach (IAxis axis in Axes.Concat(Series.Select(DependentAxisOf)).Where(a => a != null).Distinct())
            {
                ActualAxes.Add(axis);
            }
        }

        private static IAxis DependentAxisOf(ISeries series)
        {
            if (series is DataPointSingleSeriesWithAxes)
                return ((DataPointSingleSeriesWithAxes)series).DependentRangeAxis;
            if (series is DefinitionSeries)
                return ((DefinitionSeries)series).DependentAxis;
            return null;
        }
    }

    public abstract class Series : Control, ISeries
    {
        public object Title { get; set; }
    }

    /// <summary>A series of data points: one per item of ItemsSource, read through the bindings.</summary>
    public abstract class DataPointSeries : Series
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(Collections.IEnumerable), typeof(DataPointSeries), new PropertyMetadata(null));

        public Collections.IEnumerable ItemsSource
        {
            get { return (Collections.IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public Binding DependentValueBinding { get; set; }
        public Binding IndependentValueBinding { get; set; }
        public TimeSpan TransitionDuration { get; set; }
    }

    /// <summary>A data point series drawn against a dependent (value) axis.</summary>
    public abstract class DataPointSingleSeriesWithAxes : DataPointSeries
    {
        public IAxis DependentRangeAxis { get; set; }
    }

    public class LineSeries : DataPointSingleSeriesWithAxes { }
    public class AreaSeries : DataPointSingleSeriesWithAxes { }
    public class ColumnSeries : DataPointSingleSeriesWithAxes { }
    public class BarSeries : DataPointSingleSeriesWithAxes { }
    public class BubbleSeries : DataPointSingleSeriesWithAxes { }
    public class ScatterSeries : DataPointSingleSeriesWithAxes { }
    public class PieSeries : DataPointSeries { }

    /// <summary>One series of a stacked chart: its items, bindings and title.</summary>
    public class SeriesDefinition : FrameworkElement
    {
        public object Title { get; set; }
        public Collections.IEnumerable ItemsSource { get; set; }
        public Binding DependentValueBinding { get; set; }
        public Binding IndependentValueBinding { get; set; }
    }

    /// <summary>A chart series built from several definitions, stacked.</summary>
    public abstract class DefinitionSeries : Control, ISeries
    {
        protected DefinitionSeries()
        {
            SeriesDefinitions = new Collection<SeriesDefinition>();
        }

        public Collection<SeriesDefinition> SeriesDefinitions { get; private set; }

        public IAxis DependentAxis { get; set; }

        /// <summary>Whether the stack shows each value as a share (per cent) of its column.</summary>
        public bool IsStacked100 { get; protected set; }
    }

    public class StackedAreaSeries : DefinitionSeries { }
    public class StackedColumnSeries : DefinitionSeries { }
    public class StackedLineSeries : DefinitionSeries { }
    public class Stacked100AreaSeries : DefinitionSeries { public Stacked100AreaSeries() { IsStacked100 = true; } }
    public class Stacked100ColumnSeries : DefinitionSeries { public Stacked100ColumnSeries() { IsStacked100 = true; } }
    public class Stacked100LineSeries : DefinitionSeries { public Stacked100LineSeries() { IsStacked100 = true; } }

    /// <summary>An axis shown beside the plot area, with its title.</summary>
    public abstract class DisplayAxis : Control, IAxis
    {
        public object Title { get; set; }
        public AxisOrientation Orientation { get; set; }
        public bool ShowGridLines { get; set; }
    }

    /// <summary>A numeric axis from Minimum to Maximum.</summary>
    public class LinearAxis : DisplayAxis
    {
        public double? Minimum { get; set; }
        public double? Maximum { get; set; }
    }
}
