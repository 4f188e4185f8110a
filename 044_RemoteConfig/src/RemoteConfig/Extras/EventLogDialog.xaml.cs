/*
 * Shows live event log messages in a read-only text control and tells the server, over the data
 * connection, which facilities and severities to stream. On load it sends the current filter with
 * the cache field set, fetches the event log file configuration and starts a timer that scrolls to
 * the end when flagged. On closing it sends a filter with every category off and stops the timer.
 * Messages arrive through CollectionChanged on the DataContext's EventLogMessages, which is
 * resubscribed when the DataContext changes and dropped on close. Each batch is appended and
 * trimmed to the line limit, and LogConfig is sent back only when the apply button is clicked.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Valrotia.NancyApi.Model;


namespace RemoteConfig.Extras;



public partial class EventLogDialog: PersistentWindow
{
    public override string TranslationDomain => @"datahubgui";

    private UiConfig Config => this.DataContext as UiConfig;

    /// <summary>
    /// Holds the event log configuration read from the server on load. BBrowse_Click edits its
    /// LogFile and BApplyLogToFile_Click sends it back. Assigning an equal value raises no change
    /// notification.
    /// </summary>
    public EventLogConfiguration LogConfig
    {
        get { return _LogConfig; }
        private set {
            if (Equals( _LogConfig, value )) return;
            _LogConfig = value;
            OnPropertyChanged();
        }
    } private EventLogConfiguration _LogConfig;

    /// <summary>
    /// Line count above which EventLogMessages_CollectionChanged trims the oldest tenth of the
    /// text. The constructor sets it to 2000.
    /// </summary>
    private int MaxLogLines
    {
        get { return _MaxLogLines; }
        set {
            if (_MaxLogLines == value) return;
            _MaxLogLines = value;
            OnPropertyChanged();
        }
    }  private int _MaxLogLines;

    /// <summary>
    /// Each Show flag adds one facility or severity bit to the mask built by
    /// ChangeLogWindowSettings. Changing a flag sends nothing by itself; the checkbox click
    /// handlers or Reset must resend the filter.
    /// </summary>
    public bool ShowGeneral
    {
        get { return _ShowGeneral   ;}
        set
        {
            if ( _ShowGeneral == value) return;
            _ShowGeneral = value;
            OnPropertyChanged();
        }
    }  private bool _ShowGeneral;


    public bool ShowServer
    {
        get { return _ShowServer; }
        set
        {
            if (_ShowServer == value) return;
            _ShowServer = value;
            OnPropertyChanged();
        }
    } private bool _ShowServer;

    public bool ShowClient
    {
        get { return _ShowClient; }
        set
        {
            if (_ShowClient == value) return;
            _ShowClient = value;
            OnPropertyChanged();
        }
    } private bool _ShowClient;

    public bool ShowError
    {
        get { return _ShowError; }
        set
        {
            if (_ShowError == value) return;
            _ShowError = value;
            OnPropertyChanged();
        }
    } private bool _ShowError;

    public bool  ShowWarning
    {
        get { return _ShowWarning; }
        set
        {
            if (_ShowWarning == value) return;
            _ShowWarning = value;
            OnPropertyChanged();
        }
    } private bool _ShowWarning;

    public bool ShowInfo
    {
        get { return _ShowInfo; }
        set
        {
            if (_ShowInfo == value) return;
            _ShowInfo = value;
            OnPropertyChanged();
        }
    } private bool _ShowInfo;

    public bool ShowDebug
    {
        get { return _ShowDebug; }
        set
        {
            if (_ShowDebug == value) return;
            _ShowDebug = value;
            OnPropertyChanged();
        }
    } private bool _ShowDebug;


    public EventLogDialog()
    {
        InitializeComponent();
        this.SetWindowConfiguration("EventLogDialogPosition");
        this.Loaded += EventLogDialog_Loaded;
        this.Closing += EventLogDialog_Closing;
        this.DataContextChanged += EventLogDialog_DataContextChanged;

        // By default all facilities are shown, with every severity except debug.
        ShowGeneral = ShowServer = ShowClient = ShowError = ShowWarning = ShowInfo = true;
        ShowDebug = false;
        MaxLogLines = 2000;
    }


    /// <summary>
    /// The filter goes out before the configuration call is awaited. The scroll timer starts only
    /// after that call returns, fires first after one second and then every 100 ms.
    /// </summary>
    private async void EventLogDialog_Loaded( object sender, RoutedEventArgs e )
    {
        ChangeLogWindowSettings( true );
        await GetEventLogConfig();
        // Scroll to end interval
        scrollToEndTimer = new Timer(ScrollToEndTimerTick, null, 1000, 100);
    }

    private void EventLogDialog_Closing( object sender, CancelEventArgs e )
    {
        // With every flag cleared, the ChangeLogWindowSettings call that follows sends masks with
        // no facility or severity bits.
        ShowGeneral = ShowServer = ShowClient = ShowError = ShowWarning = ShowInfo = false;

        ShowDebug = false;
        ChangeLogWindowSettings( false );
        // Change(-1, -1) stops further ticks before the timer is disposed. The null checks cover a
        // close that happens before Loaded has created the timer.
        scrollToEndTimer?.Change(-1, -1);
        scrollToEndTimer?.Dispose();
        if (Config?.EventLogMessages != null)
            Config.EventLogMessages.CollectionChanged -= EventLogMessages_CollectionChanged;
    }

    /// <summary>
    /// Moves the CollectionChanged handler from the old UiConfig's message collection to the new
    /// one, so only one collection feeds the text control.
    /// </summary>
    private void EventLogDialog_DataContextChanged( object sender, DependencyPropertyChangedEventArgs e )
    {
        var dc = DataContext as UiConfig;
        if (e.OldValue is UiConfig old && old.EventLogMessages != null)
            old.EventLogMessages.CollectionChanged -= EventLogMessages_CollectionChanged;
        if (dc != null && dc.EventLogMessages != null)
        {
            dc.EventLogMessages.CollectionChanged += EventLogMessages_CollectionChanged;
        }
    }

    /// <summary>
    /// Does nothing when no AppApi is set. Otherwise it stores the server's event log configuration
    /// in LogConfig.
    /// </summary>
    private async Task GetEventLogConfig()
    {
        if (Config.AppApi != null)
            LogConfig = await Config.MakeApiCall(() => Config.AppApi.GetEventLogAsync());
    }

    /// <summary>
    /// Sends LogConfig back through AppApi. It is skipped when there is no API or no configuration
    /// has been loaded.
    /// </summary>
    private async Task SetEventLogConfig()
    {
        if (Config.AppApi != null && LogConfig != null)
            await Config.MakeApiCall(() => Config.AppApi.SetEventLogAsync(LogConfig));
    }

    /// <summary>
    /// Builds facility and severity bit masks from the Show flags and sends them as a
    /// monitor_events command. For example, with only ShowClient and ShowError set and sendCache
    /// false, the command carries the integer values of DHF_CLIENTS and DHTL_ERROR, followed by 0.
    /// It goes through UiConfig.Current rather than the DataContext, and sends nothing when there
    /// is no connection or connector.
    /// </summary>
    public void ChangeLogWindowSettings( bool sendCache )
    {
        var facility = LogFacilities.None;
        var severity = LogSeverities.None;
        var sendCacheData = sendCache ? 1 : 0;

        if ( ShowClient  ) facility |= LogFacilities.DHF_CLIENTS;
        if ( ShowServer  ) facility |= LogFacilities.DHF_SERVERS;
        if ( ShowGeneral ) facility |= LogFacilities.DHF_GENERAL;

        if ( ShowError   ) severity |= LogSeverities.DHTL_ERROR;
        if ( ShowWarning ) severity |= LogSeverities.DHTL_WARNING;
        if ( ShowInfo    ) severity |= LogSeverities.DHTL_INFO;
        if ( ShowDebug   ) severity |= LogSeverities.DHTL_DEBUG;

        UiConfig.Current.DataConnection?.Connector?.Send( $"(monitor_events {(int)facility} {(int)severity} {sendCacheData})\n" );
    }

    /// <summary>
    /// Empties the text, lifting ReadOnly only around the edit, then resends the filter with the
    /// cache field set to 1.
    /// </summary>
    public void Reset()
    {
        SLogText.ReadOnly = false;
        SLogText.Text = "";
        SLogText.ReadOnly = true;

        ChangeLogWindowSettings( true );
    }


    /************** Handle auto scrolling of log  *************************************/
    // use a timer to do the scroll, to allow for text display updates to complete 
    private Timer scrollToEndTimer;
    
    // must use interlocked operations to read and clear scroll flag, to prevent missed scrolls
    private int ScrollEventInterlock;
    /// <summary>
    /// Set by ScrollToEnd and cleared by the dispatched timer action, whether or not a scroll took
    /// place.
    /// </summary>
    private bool ScrollRequired;

    private void ScrollToEndTimerTick(object state)
    {
        // Exchange returns the previous value, so only a tick that finds 0 queues work. The lock
        // stays at 1 until the queued action's finally block resets it, so at most one scroll
        // action waits on the dispatcher at a time.
        if ( 0 == Interlocked.Exchange( ref ScrollEventInterlock, 1 ) )
        {

            Dispatcher.BeginInvoke( (Action)( () =>
            {
                try
                {
                    // Moving to TextLength puts the caret after the last character, which brings
                    // the end of the log into view.
                    if ( ScrollRequired )
                        SLogText.GotoPosition( SLogText.TextLength );
                }
                finally
                {
                    ScrollRequired = false;
                    Interlocked.Exchange( ref ScrollEventInterlock, 0 );
                }
            } ) );

        }
    }

    private void ScrollToEnd()
    {
        ScrollRequired = true;
    }

    /***** Collect EventLog Messages ****************/
    private void EventLogMessages_CollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
    {
        // This only flags a scroll; a later timer tick performs it.
        if(Config != null && Config.EventLogAutoScroll ) ScrollToEnd();

        if ( SLogText != null )
        {
            // ReadOnly is lifted for the inserts and the trim, and restored once both are done.
            SLogText.ReadOnly = false;
            if (e.NewItems != null)
            {
                foreach ( EventLogMessage msg in e.NewItems )
                {
                    // Each message becomes one line of the form [Timestamp]: Severity: Message.
                    SLogText.InsertText( SLogText.TextLength, $"[{msg.Timestamp}]: {msg.Severity}: {msg.Message}\n" );
                }

            }
            if ( SLogText.Lines.Count > MaxLogLines )
            {
                int numberToBeRemoved = SLogText.Lines.Count / 10;
                var position = SLogText.Lines[numberToBeRemoved].Position;
                SLogText.DeleteRange( 0, position );
            }

            SLogText.ReadOnly = true;

        }
    }



    /***** XAML window callbacks **************/
    private void BClose_Click( object sender, RoutedEventArgs e ) => Close();

    /// <summary>
    /// Sets the scroll flag, so the next timer tick jumps to the end without waiting for a new
    /// message.
    /// </summary>
    private void CBAutoScroll_Checked( object sender, RoutedEventArgs e ) => ScrollToEnd();

    /// <summary>
    /// Facility and severity clicks resend the filter with the cache field set to 0.
    /// </summary>
    private void CBFacility_Click( object sender, RoutedEventArgs e ) => ChangeLogWindowSettings( false );

    private void CBSeverity_Click( object sender, RoutedEventArgs e ) => ChangeLogWindowSettings( false );

    private void BBrowse_Click( object sender, RoutedEventArgs e )
    {
        if ( LogConfig != null )
        {
            // The current LogFile is offered as the starting choice, and a null result leaves it
            // unchanged. The new name reaches the server only through BApplyLogToFile_Click.
            var fileName = Utilities.PromptForFileOrFolder(_( "Select log file" ), LogConfig.LogFile, "Log File", "*.log" );
            if ( fileName != null )
                LogConfig.LogFile = fileName;
        }
    }

    private async void BApplyLogToFile_Click( object sender, RoutedEventArgs e )
    {
        await SetEventLogConfig();
    }


}
