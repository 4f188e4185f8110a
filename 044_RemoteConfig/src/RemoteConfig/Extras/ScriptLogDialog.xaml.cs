/*
 * Shows the server's script log in a read-only Scintilla editor and lets the user send script
 * fragments. When it loads, the window asks the data connection to start script monitoring, and it
 * asks it to stop when closing. Messages come from the UiConfig's ScriptLogMessages collection:
 * the full set is replayed when the DataContext is set, and later additions arrive through
 * CollectionChanged. Each message is appended with its local timestamp in a text margin, and
 * messages beginning with "--> " are colored blue. While paused, incoming messages are held in
 * PendingMessages and flushed on resume. The log is trimmed to its last 10,000 lines.
 */
using Valrotia.NancyApi.Api;
using Valrotia.NancyApi.Model;
using ScintillaNET;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RemoteConfig.Extras
{
    /// <summary>
    /// Interaction logic for ScriptLogDialog.xaml
    /// </summary>
    public partial class ScriptLogDialog : PersistentWindow, INotifyPropertyChanged
    {
        private static readonly int MarginNumber = 1;
        private static readonly int IndicatorNumber = 8;
        private const int STYLE_LINENUMBER = ScintillaNET.Style.LineNumber;
        private const string DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";

        private UiConfig Config => this.DataContext as UiConfig;

        private bool acceptReturn;

        public bool AcceptReturn
        {
            get { return acceptReturn; }
            set
            {
                if ( acceptReturn != value ) {
                    acceptReturn = value;
                    OnPropertyChanged ( "AcceptReturn" );
                }
            }
        }

        private bool isPaused;

        public bool IsPaused
        {
            get { return isPaused; }
            set
            {
                if ( isPaused != value ) {
                    isPaused = value;
                    OnPropertyChanged ( "IsPaused" );
                }
            }
        }

        private List<ScriptLogMessage> PendingMessages = new List<ScriptLogMessage> ( );

        public ScriptLogDialog ( )
        {
            InitializeComponent ( );

            this.SetWindowConfiguration ( "ScriptLogDialogPosition" );
            this.Loaded += ScriptLogDialog_Loaded;
            this.Closing += ScriptLogDialog_Closing;
            this.Closed += ScriptLogDialog_Closed;
            this.DataContextChanged += ScriptLogDialog_DataContextChanged;
            // All three default margins are hidden, and then margin 1 is reused as a text margin
            // wide enough for a DATE_FORMAT timestamp plus two spaces, measured with a sample
            // string.
            Editor.Margins[ 0 ].Width = 0;
            Editor.Margins[ 1 ].Width = 0;
            Editor.Margins[ 2 ].Width = 0;
            Editor.Margins[ MarginNumber ].Width = Editor.TextWidth ( STYLE_LINENUMBER, "2017-01-01 12:12:12  " );
            Editor.Margins[ MarginNumber ].Type = MarginType.Text;
            Editor.Styles[ STYLE_LINENUMBER ].BackColor = Color.FromArgb ( 255, 232, 232, 232 );
        }

        private void ScriptLogDialog_Loaded ( object sender, RoutedEventArgs e )
        {
            UiConfig.Current.DataConnection?.Connector?.Send ( "(monitor_scripts 1 0)" );
        }

        private void ScriptLogDialog_Closing ( object sender, CancelEventArgs e )
        {
            UiConfig.Current.DataConnection?.Connector?.Send ( "(monitor_scripts 0 0)" );
        }

        private void ScriptLogDialog_Closed ( object sender, EventArgs e )
        {
            if ( Config != null ) {
                Config.ScriptLogMessages.CollectionChanged -= ScriptLogMessages_CollectionChanged;
            }
        }

        /// <summary>
        /// The handler moves from the old config's collection to the new one's, then replays the
        /// new collection's existing messages, since CollectionChanged reports only later
        /// additions.
        /// </summary>
        private void ScriptLogDialog_DataContextChanged ( object sender, DependencyPropertyChangedEventArgs e )
        {
            var oldConfig = e.OldValue as UiConfig;
            if ( oldConfig != null ) {
                oldConfig.ScriptLogMessages.CollectionChanged -= ScriptLogMessages_CollectionChanged;
            }
            var newConfig = e.NewValue as UiConfig;
            if ( newConfig != null ) {
                newConfig.ScriptLogMessages.CollectionChanged += ScriptLogMessages_CollectionChanged;
                AddScriptLogMessages ( newConfig.ScriptLogMessages );
            }
        }

        private void ScriptLogMessages_CollectionChanged ( object sender, NotifyCollectionChangedEventArgs e )
        {
            // Only additions are shown. Removals, resets and other changes in the collection leave
            // the editor text unchanged.
            if ( e.Action == NotifyCollectionChangedAction.Add ) {
                AddScriptLogMessages ( e.NewItems.Cast<ScriptLogMessage> ( ) );
            }
        }

        /// <summary>
        /// The buffer is copied and cleared before writing. If the dialog is still paused,
        /// AddScriptLogMessages then adds the copy back into an empty buffer rather than into the
        /// list it is reading.
        /// </summary>
        public void WritePendingOutput ( )
        {
            var msgs = new List<ScriptLogMessage> ( PendingMessages );
            PendingMessages.Clear ( );
            AddScriptLogMessages ( msgs );
        }

        public void Reset ( )
        {
            // The editor is kept read-only for the user, so each programmatic edit first lifts
            // ReadOnly and restores it afterward.
            Editor.ReadOnly = false;
            Editor.Text = "";
            Editor.ReadOnly = true;
        }

        public void AddScriptLogMessages ( IEnumerable<ScriptLogMessage> messages )
        {
            if ( IsPaused ) {
                PendingMessages.AddRange ( messages );
                return;
            }
            var scin = Editor;
            scin.ReadOnly = false;
            // Note the date, so we can color it
            foreach ( var msg in messages ) {
                // The position and line are read before the jump to the end. They mark where the
                // message starts because the previous iteration and the final GotoPosition leave
                // the caret at the end of the text.
                int pos = scin.CurrentPosition;
                int end = pos;
                int curLine = scin.CurrentLine;
                scin.GotoPosition ( scin.TextLength );

                scin.AddText ( msg.Message );

                // Only the first line of a "--> " message is colored. For example, "--> run\nok"
                // appended at position 100 has its newline at index 7, so positions 100 to 107 are
                // filled, covering "--> run".
                if ( msg.Message.StartsWith ( "--> " ) ) {
                    if ( msg.Message.IndexOf ( '\n' ) != -1 ) {
                        end = pos + msg.Message.IndexOf ( '\n' );
                    } else {
                        end = scin.CurrentPosition;
                    }
                    scin.IndicatorCurrent = IndicatorNumber; // Indicator 8
                    scin.Indicators[ IndicatorNumber ].Style = IndicatorStyle.TextFore;
                    scin.Indicators[ IndicatorNumber ].ForeColor = Color.Blue;
                    scin.IndicatorFillRange ( pos, end - pos );
                }

                DateTime time;
                try {
                    // The timestamp is an OLE Automation date, which is read as UTC and shown in
                    // local time. If FromOADate throws for an out-of-range value, the current time
                    // is shown instead.
                    time = DateTime.SpecifyKind ( DateTime.FromOADate ( msg.Timestamp ), DateTimeKind.Utc );
                } catch ( Exception ) {
                    time = DateTime.UtcNow;
                }
                scin.Lines[ curLine ].MarginText = time.ToLocalTime ( ).ToString ( DATE_FORMAT );
                scin.Lines[ curLine ].MarginStyle = STYLE_LINENUMBER;
            }

            // Keep the last 10,000 lines. Long-running debug sessions will make this unworkable; we don't want to dump all data
            int maxLines = 10000;
            if ( scin.Lines.Count > maxLines ) {
                int start = 0;
                int end = scin.Lines[ scin.Lines.Count - maxLines ].Position;
                scin.DeleteRange ( start, end - start );
            }

            scin.GotoPosition ( scin.TextLength );
            scin.ReadOnly = true;
        }

        private async void UserInputBox_KeyDown ( object sender, KeyEventArgs e )
        {
            MultiLineComboBox cb = sender as MultiLineComboBox;
            if ( Config != null ) {
                if ( e.Key == Key.Return || e.Key == Key.Return ) {
                    bool control = Keyboard.IsKeyDown ( Key.LeftCtrl ) || Keyboard.IsKeyDown ( Key.RightCtrl );
                    // AcceptReturn decides what Ctrl changes. When AcceptReturn is false, a plain
                    // Return sends the script and Ctrl+Return inserts a newline; when it is true,
                    // the two are reversed.
                    if ( AcceptReturn != control ) {
                        // Newline
                        cb.InsertText ( "\n" );
                    } else {
                        // Send script
                        var text = cb.Text;
                        if ( ! string.IsNullOrEmpty ( text ) ) {
                            var sApi = new ScriptingApi ( Config.AppApi.Configuration );
                            var script = new Script ( null, text, true, null );
                            await Config.MakeApiCall<string> ( ( ) => sApi.RunScriptFragmentAsync ( script ) );

                            // After the call returns, the sent text moves to the front of the
                            // history with any earlier copy removed, and entries past the tenth
                            // are dropped.
                            if ( Config.ScriptCommandHistory.Contains ( text ) ) {
                                Config.ScriptCommandHistory.Remove ( text );
                            }
                            Config.ScriptCommandHistory.Insert ( 0, text );
                            // Clip it
                            while ( Config.ScriptCommandHistory.Count > 10 ) {
                                Config.ScriptCommandHistory.RemoveAt ( 10 );
                            }
                            cb.Text = string.Empty;
                        }
                    }
                }
            }
        }

        private void BClear_Click ( object sender, RoutedEventArgs e )
        {
            Editor.ReadOnly = false;
            Editor.DeleteRange ( 0, Editor.TextLength );
            Editor.ReadOnly = true;
        }

        private void BClose_Click ( object sender, RoutedEventArgs e )
        {
            Close ( );
        }

        private void BPause_Click ( object sender, RoutedEventArgs e )
        {
            // Resuming writes the buffered messages right away. The button label shows the action
            // the next click will take.
            IsPaused = ! IsPaused;
            if ( ! IsPaused ) {
                WritePendingOutput ( );
                BPause.Content = "Pause";
            } else {
                BPause.Content = "Continue";
            }
        }
    }
}
