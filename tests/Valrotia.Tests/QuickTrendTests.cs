using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DataHub;
using Plugin_QuickTrend;
using Xunit;
using ZedGraph;

namespace Valrotia.Tests
{
    /// <summary>
    /// The QuickTrend plugin started by the host stand-in: its trend window (on a thread of its
    /// own) plots points of the host and back-fills them from the host's history.
    /// </summary>
    public class QuickTrendTests : IDisposable
    {
        readonly Host host = new Host { Out = TextWriter.Null };
        readonly ManualResetEvent mainFree = new ManualResetEvent(false);
        PluginClass plugin;

        static string ConfigFile
        {
            get { return Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(typeof(PluginClass).Assembly.Location)), "config", "quicktrend19.xml"); }
        }

        /// <summary>
        /// No settings file and no window layout from earlier tests or runs: the trend window keeps
        /// its splitter positions in the user's registry (under Mono, in ~/.mono/registry).
        /// </summary>
        public QuickTrendTests()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigFile));
            File.Delete(ConfigFile);
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(@"Software\OSIsoft\DataHub\Plugin_QuickTrend", false);
        }

        public void Dispose()
        {
            mainFree.Set();
            if (Window() != null) {
                OnWindow(() => Window().Close());
                Wait.Until(() => Window() == null);
            }
            host.Dispose();
        }

        /// <summary>
        /// Mono's X11 driver loses the expose event that a window thread waits for in
        /// ScrollWindow when another thread reads X events meanwhile, so the host's main thread
        /// is kept waiting while the trend window (on its own thread) draws.
        /// </summary>
        void HoldMainThread()
        {
            mainFree.Reset();
            ThreadPool.QueueUserWorkItem(_ => host.OnMain(() => mainFree.WaitOne()));
        }

        /// <summary>
        /// Loads the plugin with a saved trend set of the given points (none: no settings file),
        /// opens the trend window with the QuickTrend command and waits until it shows its tree.
        /// </summary>
        void Open(params string[] points)
        {
            if (points.Length > 0) {
                File.WriteAllText(ConfigFile, "<QuickTrendConfig><TrendConfigurations Name=\"Set1\" TimeSpanSecs=\"60\" UpdateRateMs=\"100\">"
                    + string.Concat(points.Select(p => "<Points Name=\"" + p + "\" Color=\"Blue\" Scale=\"1\" BufferSize=\"1000\" />"))
                    + "</TrendConfigurations></QuickTrendConfig>");
            }
            plugin = host.Load("Plugin_QuickTrend.DataHubQuickTrend");
            host.Command(new[] { "QuickTrend", "1" });
            HoldMainThread();
            Assert.True(Wait.Until(() => Window() != null && Window().Visible && OnWindow(() => Window().PointTree.TopNode != null && Window().PointTree.TopNode.IsVisible)));
        }

        static QuickTrendWindow Window()
        {
            return Application.OpenForms.OfType<QuickTrendWindow>().FirstOrDefault();
        }

        static T OnWindow<T>(Func<T> f)
        {
            return (T)Window().Invoke(f);
        }

        static void OnWindow(Action a)
        {
            Window().Invoke(a);
        }

        static CurveItem Curve(string point)
        {
            return OnWindow(() => Window().TrendGraph.GraphPane.CurveList.FirstOrDefault(c => ((MyPoint)c.Tag).Name == point));
        }

        static double[] Values(string point)
        {
            return OnWindow(() => {
                CurveItem curve = Curve(point);
                return curve == null ? new double[0] : Enumerable.Range(0, curve.NPts).Select(i => curve.Points[i].Y).ToArray();
            });
        }

        /// <summary>
        /// Opens the domain's branch of the window's point tree and ticks the point. Mono raises
        /// AfterExpand before it lays out the new nodes, so the grid beside the tree takes them
        /// up at the next resize of the tree.
        /// </summary>
        static void Choose(string domain, string point)
        {
            OnWindow(() => {
                TreeNode branch = Window().PointTree.Nodes.Cast<TreeNode>().First(n => n.Text == domain);
                branch.Expand();
                Window().PointTree.Height -= 1;
                branch.Nodes.Cast<TreeNode>().First(n => n.Text == point).Checked = true;
            });
        }

        static double Time(double secondsFromNow)
        {
            return DateTime.UtcNow.AddSeconds(secondsFromNow).ToOADate();
        }

        [Fact]
        public void QuickTrendCommandOpensAWindowThatPlotsAChosenPoint()
        {
            host.Write(null, "QtA", 4.0, PointQuality.GOOD, 0);
            Open();
            Assert.Null(Curve("DataHub:QtA"));
            Choose("DataHub", "QtA");
            Assert.True(Wait.Until(() => Values("DataHub:QtA").Contains(4.0)));
        }

        [Fact]
        public void LiveValuesOfAPointThatChangesInTheHubArePlotted()
        {
            host.Write(null, "QtA", 1.0, PointQuality.GOOD, 0);
            Open("DataHub:QtA");
            Assert.True(Wait.Until(() => Curve("DataHub:QtA") != null));
            host.Write(null, "QtA", 7.5, PointQuality.GOOD, 0);
            host.Write(null, "QtA", 9.0, PointQuality.GOOD, 0);
            Assert.True(Wait.Until(() => Values("DataHub:QtA").Contains(9.0)));
            Assert.Contains(7.5, Values("DataHub:QtA"));
        }

        [Fact]
        public void TheTrendIsBackFilledFromTheHistoryOfThePoint()
        {
            host.Write(null, "QtH", 11.0, PointQuality.GOOD, Time(-30));
            host.Write(null, "QtH", 12.0, PointQuality.GOOD, Time(-20));
            host.Write(null, "QtH", 13.0, PointQuality.GOOD, Time(-10));
            Open("DataHub:QtH");
            Assert.True(Wait.Until(() => Values("DataHub:QtH").Contains(13.0)));
            Assert.Equal(new[] { 11.0, 12.0 }, Values("DataHub:QtH").Take(2));
        }

        [Fact]
        public void AChosenTrendSetIsSavedWhenTheWindowClosesAndOpensAgain()
        {
            host.Write(null, "QtA", 2.0, PointQuality.GOOD, 0);
            Open();
            Choose("DataHub", "QtA");
            Assert.True(Wait.Until(() => Curve("DataHub:QtA") != null));
            OnWindow(() => Window().Close());
            Assert.True(Wait.Until(() => File.Exists(ConfigFile) && File.ReadAllText(ConfigFile).Contains("DataHub:QtA")));

            mainFree.Set();
            host.Unload(plugin);
            Open();
            Assert.True(Wait.Until(() => Values("DataHub:QtA").Contains(2.0)));
        }

        /// <summary>
        /// The window opens with the bounds and column widths that it saved on closing, in the
        /// "a, b, c" form it writes them in.
        /// </summary>
        [Fact]
        public void TheWindowOpensWithTheSizeAndColumnWidthsItSaved()
        {
            host.Write(null, "QtA", 1.0, PointQuality.GOOD, 0);
            using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\OSIsoft\DataHub\Plugin_QuickTrend\")) {
                key.SetValue("Bounds", "30, 40, 800, 600");
                key.SetValue("ColumnWidths", "20, 60, 91, 92, 93, 110, 120");
            }
            Open();
            Assert.Equal(new System.Drawing.Size(800, 600), OnWindow(() => Window().Size));
            Assert.Equal(92, OnWindow(() => Window().DetailGrid.Columns[3].Width));
        }

        [Fact]
        public void ConfigDialogOpensATrendWindowAndAppliesTheTrendSets()
        {
            plugin = host.Load("Plugin_QuickTrend.DataHubQuickTrend");
            Form dialog = host.OpenConfig(plugin);
            host.OnMain(() => ((Button)dialog.Controls.Find("BOpenQuickTrend", true)[0]).PerformClick());
            host.OnMain(() => ((Button)dialog.Controls.Find("OK", true)[0]).PerformClick());
            HoldMainThread();
            Assert.True(Wait.Until(() => Window() != null && Window().Visible));
            Assert.Contains("<TrendConfigurations Name=\"QuickTrend1\"", File.ReadAllText(ConfigFile));
        }

        /// <summary>
        /// The text typed into the prompt comes back from the static Show. A timer on the same
        /// thread stands in for the user: it types a name and clicks OK.
        /// </summary>
        [Fact]
        public void InputBoxShowGivesBackTheTypedText()
        {
            string text = null;
            DialogResult result = host.OnMain(() => {
                var user = new System.Windows.Forms.Timer { Interval = 100 };
                user.Tick += (s, e) => {
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Rename Chart");
                    if (box == null) return;
                    user.Stop();
                    box.Controls.OfType<TextBox>().First().Text = "Boiler";
                    ((Button)box.AcceptButton).PerformClick();
                };
                user.Start();
                return InputBox.Show("Rename Chart", "Name:", "Set1", "OK", "Cancel", out text);
            });
            Assert.Equal(DialogResult.OK, result);
            Assert.Equal("Boiler", text);
        }

        [Fact]
        public void AnUnknownPointIsAnEmptyPenBesideTheOthers()
        {
            host.Write(null, "QtA", 3.0, PointQuality.GOOD, 0);
            Open("DataHub:NoSuchPoint", "DataHub:QtA");
            Assert.True(Wait.Until(() => Values("DataHub:QtA").Contains(3.0)));
            Assert.NotNull(Curve("DataHub:NoSuchPoint"));
            Assert.Empty(Values("DataHub:NoSuchPoint"));
        }

        /// <summary>
        /// The window asks for history from the start of its span up to now: raw values, or one
        /// average per 1/2048 of the span above 2048 values; scrolling back asks for the span
        /// before.
        /// </summary>
        [Fact]
        public void HistoryRequestsCoverTheShownSpanAndTurnToStatisticsAbove2048Values()
        {
            for (int i = 0; i < 2100; i++) {
                host.Write(null, "QtS", (double)i, PointQuality.GOOD, Time(-50 + i * 0.02));
            }
            host.Write(null, "QtA", 1.0, PointQuality.GOOD, Time(-5));
            Open("DataHub:QtS", "DataHub:QtA");
            Assert.True(Wait.Until(() => Curve("DataHub:QtA") != null));
            double now = DataPointBase.WindowsTimeToUnixTime(Time(0));
            Func<string, double> number = s => double.Parse(s, CultureInfo.InvariantCulture);

            string[] statistic = host.HistoryQueries.Single(q => q[0] == "Statistic");
            Assert.Equal("DataHub:QtS", statistic[2]);
            Assert.InRange(number(statistic[3]), now - 62, now - 58);
            Assert.Equal("-1", statistic[4]);
            Assert.InRange(number(statistic[5]), 58.0 / 2048, 62.0 / 2048);
            string[] raw = host.HistoryQueries.Single(q => q[0] == "Raw");
            Assert.Equal(new[] { "DataHub:QtA", statistic[3], "-1", "1" }, raw.Skip(1));
            Assert.True(Wait.Until(() => Values("DataHub:QtS").Length > 1000));

            OnWindow(() => Window().BScrollBackward.PerformClick());
            string[] back = host.HistoryQueries.Last(q => q[0] == "Raw");
            Assert.InRange(number(back[2]), number(statistic[3]) - 61, number(statistic[3]) - 59);
            Assert.InRange(number(back[3]), 59.9, 60.1);
        }
    }

    /// <summary>
    /// The rules beneath the trend window.
    /// </summary>
    public class QuickTrendRuleTests
    {
        [Fact]
        public void PenColoursGoToTheLeastUsedColourInTurn()
        {
            Type type = typeof(DataHubQuickTrend).Assembly.GetType("Plugin_QuickTrend.ColorCycler");
            object colours = Activator.CreateInstance(type, true);
            Func<string> next = () => (string)type.GetMethod("GetColor").Invoke(colours, null);
            Assert.Equal(new[] { "Blue", "Red", "DarkGreen" }, new[] { next(), next(), next() });
            type.GetMethod("ReleaseColor").Invoke(colours, new object[] { "Blue" });
            type.GetMethod("ReserveColor").Invoke(colours, new object[] { "Black" });
            Assert.Equal("Blue", next());
            Assert.Equal("DarkGoldenrod", next());
        }

        [Fact]
        public void BitfieldTellsWhetherABitIsSet()
        {
            Assert.True(QuickTrendThread.Bitfield.IsBitSet(ChangeFlags.ECHO | ChangeFlags.FOREIGN, ChangeFlags.FOREIGN));
            Assert.False(QuickTrendThread.Bitfield.IsBitSet(5, 2));
            Assert.True(QuickTrendThread.Bitfield.IsBitSet("6", 2));
        }
    }
}
