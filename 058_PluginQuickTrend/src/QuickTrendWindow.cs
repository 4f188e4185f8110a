using System;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using Microsoft.Win32;

using ZedGraph;

namespace Plugin_QuickTrend
{
    public partial class QuickTrendWindow : Form
    {
        public delegate void TickDelegate();
        public event TickDelegate Tick;
        private Timer timer;
        public double UpdateRate;

        /// <summary>
        /// Converts the UpdateRate from seconds to number of days.
        /// </summary>
        public double UpdateRateDays
        {
            get
            {
                // 86400 is the number of seconds in a day; an UpdateRate of 0.1 gives about
                // 1.16e-6 days.
                return UpdateRate / 86400;
            }
        }

        public QuickTrendWindow()
        {
            //Set the GUI components for this window 
            InitializeComponent();
            // Closing saves the layout while the controls still hold their sizes; OnClosed stops
            // the timer again afterwards.
            Closing += HandleClosing;
            // This sets the update rate to 1 tenth a second 
            ChangeTimer(0.1);
            // When the form is loaded restore the saved layout
            Load += new EventHandler(LoadRegistry);
        }

        /// <summary>
        /// Restoring runs on Load rather than in the constructor so the splitters already have
        /// their real sizes when distances are applied.
        /// </summary>
        void LoadRegistry(object sender, EventArgs e)
        {
            SetColumnsFromRegistry();
            // Handle the click event
            graphExpanderButton.Click += new System.EventHandler(graphExpanderButton_Click);
            treeExpanderButton.Click += new System.EventHandler(treeExpanderButton_Click);
            leftSplitter.DoubleClick += new EventHandler(collapseRatio_DoubleClick);
            graphSplitter.DoubleClick += new EventHandler(collapseGraph_DoubleClick);
            // Set the initial arrow directions
            RepositionButtons();
        }

        /// <summary>
        /// Double-clicking a splitter may toggle its panel, so the arrows are redrawn to match.
        /// </summary>
        void collapseGraph_DoubleClick(object sender, EventArgs e)
        {
            RepositionButtons();
        }

        void collapseRatio_DoubleClick(object sender, EventArgs e)
        {
            RepositionButtons();
        }

        /// <summary>
        /// Point the expander arrows according to the collapsed state of the splitters.
        /// </summary>
        void RepositionButtons()
        {
            // The arrows point toward where the panel will go when clicked: Right/Up when
            // collapsed, Left/Down when shown.
            treeExpanderButton.Direction = leftSplitter.Panel1Collapsed ? ArrowDirection.Right : ArrowDirection.Left;
            graphExpanderButton.Direction = graphSplitter.Panel2Collapsed ? ArrowDirection.Up : ArrowDirection.Down;
            treeExpanderButton.Invalidate();
            graphExpanderButton.Invalidate();
        }

        void treeExpanderButton_Click(object sender, EventArgs e)
        {
            leftSplitter.Panel1Collapsed = !leftSplitter.Panel1Collapsed;
            RepositionButtons();
        }

        void graphExpanderButton_Click(object sender, EventArgs e)
        {
            graphSplitter.Panel2Collapsed = !graphSplitter.Panel2Collapsed;
            RepositionButtons();
        }

        void HandleClosing(object sender, CancelEventArgs e)
        {
            // Unsubscribing first means the layout is saved only once even if Closing is raised
            // more than once.
            Closing -= HandleClosing;
            StopTimer();
            CloseRegistry();
        }

        void HandleTimerTick(object sender, EventArgs e)
        {
            // Tick is null when nothing has subscribed, so ticks are simply dropped.
            if (Tick != null)
                Tick();
        }

        /// <summary>
        /// Stop the update timer
        /// </summary>
        public void StopTimer()
        {
            // StopTimer does not clear the field, so calling it again stops and disposes the same
            // timer a second time.
            if (timer != null)
            {
                timer.Stop();
                timer.Dispose();
            }
        }

        /// <summary>
        /// Stop and change the update timer
        /// </summary>
        /// <param name="seconds">Time in seconds</param>
        public void ChangeTimer(double seconds)
        {
            // The previous timer is stopped and disposed first, so only one timer ever raises
            // Tick.
            StopTimer();
            this.UpdateRate = seconds;
            timer = new Timer();
            // Interval is whole milliseconds: 0.1 seconds gives 100. A value of zero or below
            // throws from Timer.Interval.
            timer.Interval = (int)(seconds * 1000);
            timer.Tick += new EventHandler(HandleTimerTick);
            timer.Enabled = true;
        }

        /// <summary>
        /// Stops the update timer
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            StopTimer();
            base.OnClosed(e);
        }

        /// <summary>
        /// Handler used to save the window layout to the Registry
        /// </summary>
        void CloseRegistry()
        {
            RegistryKey regkey = Registry.CurrentUser.CreateSubKey(@"Software\OSIsoft\DataHub\Plugin_QuickTrend\");
            // Layout is saved only in the Normal state, so closing while minimized or maximized
            // keeps the previously saved values instead of recording those sizes.
            if (regkey != null && this.WindowState == FormWindowState.Normal)
            {
                // Save last values to the Registy 
                regkey.SetValue("Bounds", string.Format("{0}, {1}, {2}, {3}", Left, Top, Width, Height));
                regkey.SetValue("Ratio", leftSplitter.SplitterDistance.ToString());
                regkey.SetValue("Frame", graphSplitter.SplitterDistance.ToString());
                regkey.SetValue("Tree", treeSplitter.SplitterDistance.ToString());
                // Close the Reg Key
                regkey.Close();
                // Column widths are saved under the same condition as the window layout.
                SaveColumnWidths(DetailGrid, "ColumnWidths");
            }
        }

        public void SaveColumnWidths(DataGridView grid, string registryName)
        {
            // A null or empty name means there is nothing to store, so the grid is not read.
            if (registryName == null || registryName.Length == 0)
                return;
         
            // Get the column widths from the Grid
            string[] widths = new string[grid.Columns.Count];
            int i = 0;
            foreach(DataGridViewColumn column in grid.Columns)
            {
                widths[i++] = column.Width.ToString();
            }
            
            // Save column widths to the registry
            RegistryKey regkey = Registry.CurrentUser.CreateSubKey(@"Software\OSIsoft\DataHub\Plugin_QuickTrend\");
            if (regkey != null)
            {
                regkey.SetValue(registryName, string.Join(", ", widths));
                // Close the Reg Key
                regkey.Close();
            }    
        }

        public void RestoreColumnWidths(DataGridView grid, string registryName)
        {
            if (registryName == null || registryName.Length == 0)
                return;
            // Open the saved settings (Note key might not exist yet...)
            RegistryKey regkey = Registry.CurrentUser.OpenSubKey(@"Software\OSIsoft\DataHub\Plugin_QuickTrend\");
            if (regkey != null)
            {
                // Read Registry column widths (Note key might not exist yet...)
                object entry = regkey.GetValue(registryName);
                if (entry is string)
                {
                    // Grab the column widths from the saved string
                    string[] widths = (entry as string).Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    int i = 0;
                    foreach (string width in widths)
                    {
                        // Correct number of columns?
                        if (grid.Columns.Count > i 
                            && width != null
                            && grid.Columns[i].Resizable != DataGridViewTriState.False)
                        {
                            int cx = 0;
                            if (int.TryParse(width, out cx))
                            {
                                grid.Columns[i].Width = cx;
                            }
                        }
                        ++i;
                    }
                }
                // Close the Reg Key
                regkey.Close();
            }
        }

        /// <summary>
        /// Handler used to set the window size from the Registry
        /// </summary>
        void SetColumnsFromRegistry()
        {
            // Open the saved settings (Note key might not exist yet...)
            RegistryKey regkey = Registry.CurrentUser.OpenSubKey(@"Software\OSIsoft\DataHub\Plugin_QuickTrend\");
            if (regkey != null)
            {
                // Restore the window bounds

                object entry = regkey.GetValue("Bounds");
                if (entry is string)
                {
                    int value;
                    // Splitting on both ',' and ' ' turns "10, 20, 800, 600" into seven pieces
                    // with empty strings between; the empty pieces are dropped so Length is 4
                    // for strings written in that format.
                    string[] widths = (entry as string).Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if(widths.Length == 4)
                    {
                        if (int.TryParse(widths[0], out value))
                            this.Left = value;
                        if(int.TryParse(widths[1], out value))
                            this.Top = value;
                        if (int.TryParse(widths[2], out value)) 
                            this.Width = value;
                        if (int.TryParse(widths[3], out value))
                            this.Height = value;
                    }
                }

                // Check if it will actually fit on any current screens,
                // Reset the location if not...
                bool visible = false;
                foreach (Screen screen in Screen.AllScreens)
                {
                    Rectangle rect = new Rectangle(screen.Bounds.Left, screen.Bounds.Top, screen.Bounds.Width, screen.Bounds.Height);
                    // The whole window must fit inside a single screen; a window spanning two
                    // monitors counts as not visible and is moved to (0, 0).
                    if (rect.Contains(this.Bounds))
                        visible = true;
                }

                // Not visible to the user, reposition the window
                if (!visible)
                    this.Location = new Point(0, 0);

                // SplitterDistance throws when the stored value does not fit the current panel
                // sizes and minimums, so each splitter is restored in its own try and a bad value
                // leaves the designer distance in place.
                try
                {
                    entry = regkey.GetValue("Ratio");
                    if (entry is string)
                    {
                        int value;
                        if (int.TryParse(entry as string, out value))
                        {
                            leftSplitter.SplitterDistance = value;
                        }
                    }
                }
                catch (Exception)
                {
                }

                // Restore the distance between the Graph and the Tree from the registry
                try
                {
                    entry = regkey.GetValue("Frame");
                    if (entry is string)
                    {
                        int value;
                        if (int.TryParse(entry as string, out value))
                        {
                            graphSplitter.SplitterDistance = value;
                        }
                    }
                }
                catch (Exception)
                {
                }

                // Restore the bounds of the TreeView from the registry
                try
                {
                    entry = regkey.GetValue("Tree");
                    if (entry is string)
                    {
                        int value;
                        if (int.TryParse(entry as string, out value))
                        {
                            treeSplitter.SplitterDistance = value;
                        }
                    }
                }
                catch (Exception)
                {
                }

                // Close the Reg Key
                regkey.Close();
            } 
            // Runs even when the key is missing; RestoreColumnWidths does its own check for the
            // key.
            RestoreColumnWidths(DetailGrid, "ColumnWidths");
        }
    }
}
