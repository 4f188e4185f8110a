/*
 * Wraps a media element in a user control with play, pause, stop, mute and position controls, and
 * lets a hosting application drive playback either through Auto Play and Auto Repeat or through an
 * automation mode fed by a boolean trigger and an alarm acknowledgement. Media events, button
 * clicks, dependency-property callbacks and host editor-mode changes all end in the same Play,
 * Pause and Stop click handlers. UpdateOutputProperties then copies the element's state into the
 * read-back properties IsPlaying, IsMuted, IsAudible and CurrentState. A 100 ms timer keeps the
 * position slider in step with playback. The host supplies the application through
 * SetHostingApplication, and automation does nothing until InitializationComplete sets the
 * completion flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Controls;

namespace Valrotia.DataHubWebView.Controls
{
  public partial class MediaPlayer:UserControl, IDisposable, IHostAware, IControlInitialization
  {
    /// <summary>
    /// Polls playback position for the slider; it is created in the Loaded handler and released by
    /// Dispose.
    /// </summary>
    private DispatcherTimer m_Timer;
    /// <summary>
    /// True while Timer_Tick writes the slider, so PositionSlider_ValueChanged does not treat that
    /// write as a user seek and jump the media back to the value it just read.
    /// </summary>
    private bool m_ChangingSlider;

    private string m_InitializationString;
    /// <summary>
    /// Gates ProcessAutomationTrigger: until InitializationComplete runs, trigger, mode and
    /// acknowledgement changes update properties but start or stop nothing.
    /// </summary>
    private bool m_InitializationComplete;
    /// <summary>
    /// Source of EditorMode, which the media-event handlers and ProcessAutomationTrigger read
    /// directly, so it has to be set before media opens or automation runs.
    /// </summary>
    private IApplication m_HostingApplication;
    private IPage m_HostingPage;
    private IPageElement m_HostingElement;

    #region Routed Events

    private void MediaPlayer_Loaded(object sender,RoutedEventArgs e)
    {
      // Playback start is decided by this control's own AutoPlay in mediaElement_MediaOpened, so
      // the element must not start by itself.
      mediaElement.AutoPlay=false;
      m_Timer=new DispatcherTimer();
      // Keeps IsChecked to true or false, which MuteButton_ValueChanged relies on when it reads
      // IsChecked.Value.
      MuteButton.IsThreeState=false;
      // TicksPerSecond/10 is 1,000,000 ticks, that is 100 ms, so the slider is refreshed ten times
      // a second.
      m_Timer.Interval=new TimeSpan((long)TimeSpan.TicksPerSecond/10);
      m_Timer.Tick+=Timer_Tick;
      m_Timer.Start();

      VolumeSlider.Value=mediaElement.Volume;
    }

    /// <summary>
    /// Mirrors the element's state onto the two buttons, then refreshes the output properties; any
    /// state not listed, along with Closed and Stopped, clears both buttons.
    /// </summary>
    private void mediaElement_CurrentStateChanged(object sender,RoutedEventArgs e)
    {
      switch(mediaElement.CurrentState)
      {
        case MediaElementState.Closed:
        case MediaElementState.Stopped:
        case MediaElementState.Individualizing:
        default:
          PlayButton.IsChecked=false;
          PauseButton.IsChecked=false;

          break;

        case MediaElementState.Paused:
          PlayButton.IsChecked=false;
          PauseButton.IsChecked=true;

          break;

        case MediaElementState.Opening:
        case MediaElementState.Buffering:
        case MediaElementState.Playing:
        case MediaElementState.AcquiringLicense:
          PlayButton.IsChecked=true;
          PauseButton.IsChecked=false;

          break;
      }

      UpdateOutputProperties();
    }

    private void mediaElement_MediaEnded(object sender,RoutedEventArgs e)
    {
      // Setting the slider to 0 also fires PositionSlider_ValueChanged, which, when the duration
      // is known, seeks the media back to its start.
      PositionSlider.Value=0d;

      switch(AutomationMode)
      {
        case AutomationModes.None:
        {
          // Outside run mode, with PauseInDesignMode set, a finished clip is not repeated.
          if(m_HostingApplication.EditorMode!=EditorModes.RunMode&&PauseInDesignMode)
          {
            return;
          }

          if(AutoRepeat)
          {
            PlayButton_Click(this,e);
          }

          break;
        }
        // Play Once does nothing at the end, so the clip stays finished until the trigger changes
        // again.
        case AutomationModes.PlayOnce:
        {
          break;
        }
        default:
        {
          // Alarm and On/Off re-apply the trigger, which plays the clip again while the trigger is
          // still true (and, for Alarm, not acknowledged), so playback loops.
          ProcessAutomationTrigger();

          break;
        }
      }
    }

    /// <summary>
    /// With no automation, a newly opened clip starts only if AutoPlay is set and the editor is in
    /// run mode or PauseInDesignMode is off. In the automation modes a new clip clears the
    /// acknowledgement and then applies the current trigger.
    /// </summary>
    private void mediaElement_MediaOpened(object sender,RoutedEventArgs e)
    {
      switch(AutomationMode)
      {
        case AutomationModes.None:
        {
          if(m_HostingApplication.EditorMode!=EditorModes.RunMode&&PauseInDesignMode)
          {
            return;
          }

          if(AutoPlay)
          {
            PlayButton_Click(this,e);
          }

          return;
        }
        default:
        {
          // If this flips the flag from true, its change callback already runs
          // ProcessAutomationTrigger in Alarm mode, so the trigger can be processed twice here.
          AutomationAlarmAcknowledged=false;

          ProcessAutomationTrigger();

          return;
        }
      }
    }

    /// <summary>
    /// Resumes from the current position when paused, otherwise rewinds to zero before playing. A
    /// call while already Playing is ignored, so repeated trigger processing does not restart the
    /// clip.
    /// </summary>
    private void PlayButton_Click(object sender,RoutedEventArgs e)
    {
      if(mediaElement.CurrentState==MediaElementState.Playing)
      {
        return;
      }

      if(mediaElement.CurrentState!=MediaElementState.Paused)
      {
        mediaElement.Position=new TimeSpan(0L);
      }

      mediaElement.Play();

      // PlayButton's check is left to mediaElement_CurrentStateChanged once the element's state
      // changes.
      PauseButton.IsChecked=false;
    }

    private void PauseButton_Click(object sender,RoutedEventArgs e)
    {
      mediaElement.Pause();

      PlayButton.IsChecked=false;
    }

    private void StopButton_Click(object sender,RoutedEventArgs e)
    {
      mediaElement.Stop();

      PlayButton.IsChecked=false;
      PauseButton.IsChecked=false;
    }

    /// <summary>
    /// Treats the slider value as a fraction of the clip: with a 120 s clip and a value of 0.25,
    /// the position becomes 0.25 × 1,200,000,000 ticks, which is 30 s. Skipped while the timer is
    /// writing the slider or while the duration is not yet known.
    /// </summary>
    private void PositionSlider_ValueChanged(object sender,RoutedPropertyChangedEventArgs<Double> e)
    {
      if(!m_ChangingSlider&&mediaElement.NaturalDuration.HasTimeSpan)
      {
        TimeSpan l_Duration=mediaElement.NaturalDuration.TimeSpan;
        double l_Position=l_Duration.Ticks*PositionSlider.Value;

        mediaElement.Position=new TimeSpan((long)l_Position);
      }
    }

    private void MuteButton_ValueChanged(object sender,RoutedEventArgs e)
    {
      mediaElement.IsMuted=MuteButton.IsChecked.Value;

      UpdateOutputProperties();
    }

    /// <summary>
    /// Only while playing and with a known, non-zero duration, writes position divided by duration
    /// into the slider: 30 s of a 120 s clip gives 0.25. This is the inverse of
    /// PositionSlider_ValueChanged.
    /// </summary>
    private void Timer_Tick(object sender,EventArgs e)
    {
      if(mediaElement.CurrentState==MediaElementState.Playing)
      {
        if(!m_ChangingSlider&&mediaElement.NaturalDuration.HasTimeSpan)
        {
          // Raised around the write so the ValueChanged it causes does not seek.
          m_ChangingSlider=true;

          TimeSpan l_TotalDuration=mediaElement.NaturalDuration.TimeSpan;

          // Guards the division against a zero-length duration.
          if(l_TotalDuration.TotalSeconds!=0d)
          {
            TimeSpan l_CurrentPosition=mediaElement.Position;

            double l_Value=l_CurrentPosition.TotalSeconds/l_TotalDuration.TotalSeconds;

            PositionSlider.Value=l_Value;
          }

          m_ChangingSlider=false;
        }
      }
    }
    #endregion

    #region DependencyProperties

    #region AutoPlay

    /// <summary>
    /// Defaults to false. Changing it only refreshes the editor notes; it takes effect when media
    /// next opens or the host enters run mode, and only in automation mode None.
    /// </summary>
    public static readonly DependencyProperty AutoPlayProperty=DependencyProperty.Register("AutoPlay",typeof(bool),typeof(MediaPlayer),new PropertyMetadata(false,AutoPlay_Changed));

    public Boolean AutoPlay
    {
      get
      {
        return (Boolean)GetValue(AutoPlayProperty);
      }
      set
      {
        SetValue(AutoPlayProperty,value);
      }
    }

    private static void AutoPlay_Changed(DependencyObject d,DependencyPropertyChangedEventArgs e)
    {
      MediaPlayer l_Control=d as MediaPlayer;

      l_Control.SetAutoPlayAndRepeatNotes();
    }
    #endregion

    #region AutoRepeat

    /// <summary>
    /// Read when media ends, and only in automation mode None; changing it only refreshes the
    /// editor notes.
    /// </summary>
    public static readonly DependencyProperty AutoRepeatProperty=DependencyProperty.Register("AutoRepeat",typeof(bool),typeof(MediaPlayer),new PropertyMetadata(false,AutoRepeat_Changed));

    public Boolean AutoRepeat
    {
      get
      {
        return (Boolean)GetValue(AutoRepeatProperty);
      }
      set
      {
        SetValue(AutoRepeatProperty,value);
      }
    }

    private static void AutoRepeat_Changed(DependencyObject d,DependencyPropertyChangedEventArgs e)
    {
      MediaPlayer l_Control=d as MediaPlayer;

      l_Control.SetAutoPlayAndRepeatNotes();
    }
    #endregion

    #region IsMuted

    /// <summary>
    /// Both an input and an output: setting it mutes the element, and UpdateOutputProperties writes
    /// the element's mute state back into it. When that written value differs, this callback runs
    /// once more, sets the same value on the element and calls UpdateOutputProperties again, which
    /// then writes an equal value and so stops.
    /// </summary>
    public static readonly DependencyProperty IsMutedProperty=DependencyProperty.Register("IsMuted",typeof(bool),typeof(MediaPlayer),new PropertyMetadata(false,IsMuted_Changed));

    public Boolean IsMuted
    {
      get
      {
        return (Boolean)GetValue(IsMutedProperty);
      }
      set
      {
        SetValue(IsMutedProperty,value);
      }
    }

    private static void IsMuted_Changed(DependencyObject d,DependencyPropertyChangedEventArgs e)
    {
      MediaPlayer l_Control=d as MediaPlayer;

      l_Control.mediaElement.IsMuted=l_Control.IsMuted;

      l_Control.UpdateOutputProperties();
    }
    #endregion

    #region URISource

    /// <summary>
    /// Shares MediaSource_Changed with FileSource, so whichever of the two is set last decides the
    /// media source.
    /// </summary>
    public static readonly DependencyProperty URISourceProperty=DependencyProperty.Register("URISource",typeof(string),typeof(MediaPlayer),new PropertyMetadata(string.Empty,MediaSource_Changed));

    public String URISource
    {
      get
      {
        return (String)GetValue(URISourceProperty);
      }
      set
      {
        SetValue(URISourceProperty,value);
      }
    }
    #endregion

    #region FileSource

    public static readonly DependencyProperty FileSourceProperty=DependencyProperty.Register("FileSource",typeof(string),typeof(MediaPlayer),new PropertyMetadata(string.Empty,MediaSource_Changed));

    public String FileSource
    {
      get
      {
        return (String)GetValue(FileSourceProperty);
      }
      set
      {
        SetValue(FileSourceProperty,value);
      }
    }

    /// <summary>
    /// A null or empty value leaves the current source and the acknowledgement untouched. A value
    /// for which UriHelper.CreateUri returns null keeps the old source but still clears the
    /// acknowledgement, which in Alarm mode re-applies the trigger.
    /// </summary>
    public static void MediaSource_Changed(DependencyObject dependencyObject,DependencyPropertyChangedEventArgs eventArgs)
    {
      MediaPlayer l_Control=dependencyObject as MediaPlayer;
      string l_NewValue=(string)eventArgs.NewValue;

      Uri source=null;

      if(!string.IsNullOrEmpty(l_NewValue))
      {
        source=UriHelper.CreateUri(l_NewValue);

        if(source!=null)
        {
          l_Control.Viewer.Source=source;
        }

        l_Control.AutomationAlarmAcknowledged=false;
      }
    }
    #endregion

    #region PauseInDesignMode

    /// <summary>
    /// Defaults to true. The media-end, media-open, trigger and editor-mode handlers consult it so
    /// media can be loaded but not played while editing.
    /// </summary>
    public static readonly DependencyProperty PauseInDesignModeProperty=DependencyProperty.Register("PauseInDesignMode",typeof(bool),typeof(MediaPlayer),new PropertyMetadata(true,PauseInDesignMode_Changed));

    public Boolean PauseInDesignMode
    {
      get
      {
        return (Boolean)GetValue(PauseInDesignModeProperty);
      }
      set
      {
        SetValue(PauseInDesignModeProperty,value);
      }
    }

    /// <summary>
    /// Pauses active playback only when the value switches to true while the editor is in design
    /// mode. Switching to false starts nothing until the next trigger, media open or mode change.
    /// </summary>
    public static void PauseInDesignMode_Changed(DependencyObject d,DependencyPropertyChangedEventArgs e)
    {
      MediaPlayer l_Control=d as MediaPlayer;

      if(e.NewValue is bool)
      {
        if((bool)e.NewValue==true&&l_Control.m_HostingApplication.EditorMode==EditorModes.DesignMode)
        {
          if(l_Control.mediaElement.CurrentState==MediaElementState.Playing)
          {
            l_Control.PauseButton_Click(l_Control,new RoutedEventArgs());
          }
        }
      }
    }
    #endregion

    #region AutomationMode

    /// <summary>
    /// Selects how ProcessAutomationTrigger and the media-end handler react; None hands control to
    /// AutoPlay and AutoRepeat.
    /// </summary>
    public enum AutomationModes
    {
      None,
      Alarm,
      OnOff,
      PlayOnce
    }

    public static readonly DependencyProperty AutomationModeProperty=DependencyProperty.Register("AutomationMode",typeof(AutomationModes),typeof(MediaPlayer),new PropertyMetadata(AutomationModes.None,AutomationMode_Changed));

    public AutomationModes AutomationMode
    {
      get
      {
        return (AutomationModes)GetValue(AutomationModeProperty);
      }
      set
      {
        SetValue(AutomationModeProperty,value);
      }
    }

    /// <summary>
    /// A new mode updates the editor notes and applies the current trigger under the new rules.
    /// </summary>
    public static void AutomationMode_Changed(DependencyObject d,DependencyPropertyChangedEventArgs e)
    {
      MediaPlayer l_Control=d as MediaPlayer;

      if(e.NewValue!=e.OldValue)
      {
        l_Control.ProcessAutomationMode();
      }
    }
    #endregion

    #region AutomationTrigger

    public static readonly DependencyProperty AutomationTriggerProperty=DependencyProperty.Register("AutomationTrigger",typeof(bool),typeof(MediaPlayer),new PropertyMetadata(false,AutomationTrigger_Changed));

    public Boolean AutomationTrigger
    {
      get
      {
        return (Boolean)GetValue(AutomationTriggerProperty);
      }
      set
      {
        SetValue(AutomationTriggerProperty,value);
      }
    }

    /// <summary>
    /// Each change first clears the acknowledgement, so a re-raised alarm plays again even if the
    /// previous one was acknowledged. It then applies the trigger.
    /// </summary>
    public static void AutomationTrigger_Changed(DependencyObject d,DependencyPropertyChangedEventArgs e)
    {
      MediaPlayer l_Control=d as MediaPlayer;

      if(e.NewValue!=e.OldValue)
      {
        l_Control.AutomationAlarmAcknowledged=false;

        l_Control.ProcessAutomationTrigger();
      }
    }
    #endregion

    #region AutomationAlarmAcknowledged

    public static readonly DependencyProperty AutomationAlarmAcknowledgedProperty=DependencyProperty.Register("AutomationAlarmAcknowledged",typeof(bool),typeof(MediaPlayer),new PropertyMetadata(false,AutomationAlarmAcknowledged_Changed));

    public Boolean AutomationAlarmAcknowledged
    {
      get
      {
        return (Boolean)GetValue(AutomationAlarmAcknowledgedProperty);
      }
      set
      {
        SetValue(AutomationAlarmAcknowledgedProperty,value);
      }
    }

    /// <summary>
    /// Only Alarm mode reacts; acknowledging an alarm that is still active makes
    /// ProcessAutomationTrigger stop playback.
    /// </summary>
    public static void AutomationAlarmAcknowledged_Changed(DependencyObject d,DependencyPropertyChangedEventArgs e)
    {
      MediaPlayer l_Control=d as MediaPlayer;

      if(e.NewValue!=e.OldValue)
      {
        l_Control.ProcessAutomationAlarmAcknowledgement();
      }
    }
    #endregion

    #region IsPlaying

    /// <summary>
    /// Output only: written by UpdateOutputProperties, and true just while the element reports
    /// Playing.
    /// </summary>
    public static readonly DependencyProperty IsPlayingProperty=DependencyProperty.Register("IsPlaying",typeof(bool),typeof(MediaPlayer),new PropertyMetadata(false));

    public Boolean IsPlaying
    {
      get
      {
        return (Boolean)GetValue(IsPlayingProperty);
      }
      set
      {
        SetValue(IsPlayingProperty,value);
      }
    }
    #endregion

    #region IsAudible

    /// <summary>
    /// Output only: true when playing and not muted.
    /// </summary>
    public static readonly DependencyProperty IsAudibleProperty=DependencyProperty.Register("IsAudible",typeof(bool),typeof(MediaPlayer),new PropertyMetadata(false));

    public Boolean IsAudible
    {
      get
      {
        return (Boolean)GetValue(IsAudibleProperty);
      }
      set
      {
        SetValue(IsAudibleProperty,value);
      }
    }
    #endregion

    #region CurrentState

    /// <summary>
    /// Output only: the name of the element's state value as text.
    /// </summary>
    public static readonly DependencyProperty CurrentStateProperty=DependencyProperty.Register("CurrentState",typeof(string),typeof(MediaPlayer),new PropertyMetadata(string.Empty));

    public String CurrentState
    {
      get
      {
        return (String)GetValue(CurrentStateProperty);
      }
      set
      {
        SetValue(CurrentStateProperty,value);
      }
    }
    #endregion
    #endregion

    #region Level II

    /// <summary>
    /// These read-only properties expose inner parts of the control so callers can reach them
    /// directly.
    /// </summary>
    public MediaElement Viewer
    {
      get
      {
        return mediaElement;
      }
    }

    public DependencyObject Backdrop
    {
      get
      {
        return LayoutRoot;
      }
    }

    public DependencyObject Play
    {
      get
      {
        return PlayButton;
      }
    }

    public DependencyObject Pause
    {
      get
      {
        return PauseButton;
      }
    }

    public DependencyObject Stop
    {
      get
      {
        return StopButton;
      }
    }

    public DependencyObject PositionControls
    {
      get
      {
        return PositionSlider;
      }
    }

    public DependencyObject VolumeControls
    {
      get
      {
        return VolumeBorder;
      }
    }

    public DependencyObject ControlsPanel
    {
      get
      {
        return Controls;
      }
    }
    #endregion

    #region IDisposable Members

    /// <summary>
    /// Stops and drops the timer and unsubscribes from the host; because the timer field is set to
    /// null, a second call skips the timer part.
    /// </summary>
    public void Dispose()
    {
      if(m_Timer!=null)
      {
        m_Timer.Stop();
        m_Timer.Tick-=Timer_Tick;

        m_Timer=null;
      }

      if(m_HostingApplication!=null)
      {
        m_HostingApplication.EditorModeChanged-=HostingApplication_EditorModeChanged;
      }
    }
    #endregion

    #region IControlInitialization Members

    public string InitializationString
    {
      get
      {
        return m_InitializationString;
      }
      set
      {
        m_InitializationString=value;
      }
    }

    /// <summary>
    /// Returning true lets the host call initialization again; each repeat of
    /// InitializationComplete just re-applies the mode and the outputs.
    /// </summary>
    public bool CanInitializeMoreThanOnce
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Opens the automation gate, then applies the current mode, notes and trigger, and publishes
    /// the output properties. The flag must be set first or ProcessAutomationTrigger would do
    /// nothing.
    /// </summary>
    public void InitializationComplete(Boolean initializedFromPrototype)
    {
      m_InitializationComplete=true;

      ProcessAutomationMode();

      UpdateOutputProperties();
    }
    #endregion

    #region IHostAware Members

    /// <summary>
    /// Detaches from the previous application before storing the new one, so repeated calls leave
    /// at most one EditorModeChanged subscription; null detaches without attaching.
    /// </summary>
    public void SetHostingApplication(IApplication hostingApplication)
    {
      if(m_HostingApplication!=null)
      {
        m_HostingApplication.EditorModeChanged-=HostingApplication_EditorModeChanged;
      }

      m_HostingApplication=hostingApplication;

      if(hostingApplication!=null)
      {
        hostingApplication.EditorModeChanged+=HostingApplication_EditorModeChanged;
      }
    }

    public void SetHostingPage(IPage hostingPage)
    {
      m_HostingPage=hostingPage;
    }

    /// <summary>
    /// Fetches the AutoPlay and AutoRepeat editor parameters so SetAutoPlayAndRepeatNotes can
    /// annotate them; a null element leaves any parameters fetched earlier in place.
    /// </summary>
    public void SetHostingElement(IPageElement hostingElement)
    {
      m_HostingElement=hostingElement;

      if(m_HostingElement!=null)
      {
        m_AutoPlayParameter=m_HostingElement.GetParameter(this,AUTO_PLAY_TARGET_PROPERTY);
        m_AutoRepeatParameter=m_HostingElement.GetParameter(this,AUTO_REPEAT_TARGET_PROPERTY);
      }
    }
    #endregion

    #region Implementation

    /// <summary>
    /// Preferences:
    /// - Pause In Design Mode - default is true, meaning load media, but don't play it in design mode
    /// Automation Mode:
    /// - None (normal mode) - play media as Auto Play and Auto Repeat ask
    /// - Alarm - automation trigger TRUE, play and repeat until the alarm is acknowledged;
    ///   automation trigger FALSE, stop
    /// - On/Off - automation trigger TRUE, play; automation trigger FALSE, stop
    /// - Play Once - automation trigger TRUE, play once; automation trigger FALSE, stop
    /// </summary>

    private void ProcessAutomationMode()
    {
      SetAutoPlayAndRepeatNotes();

      ProcessAutomationTrigger();
    }

    private void ProcessAutomationAlarmAcknowledgement()
    {
      if(AutomationMode==AutomationModes.Alarm)
      {
        ProcessAutomationTrigger();
      }
    }

    /// <summary>
    /// The while loop runs at most once and acts as a block that break can leave early. It is
    /// skipped entirely before initialization, and left without action in design mode when
    /// PauseInDesignMode is set. In Alarm mode, for example, a true trigger that is not
    /// acknowledged plays; acknowledging it then stops; a false trigger stops either way.
    /// </summary>
    private void ProcessAutomationTrigger()
    {
      while(m_InitializationComplete)
      {
        if(m_HostingApplication.EditorMode==EditorModes.DesignMode)
        {
          if(PauseInDesignMode)
          {
            break;
          }
        }

        switch(AutomationMode)
        {
          case AutomationModes.None:
          {
            // None leaves playback to AutoPlay and AutoRepeat.
            break;
          }
          case AutomationModes.Alarm:
          {
            if(AutomationTrigger)
            {
              if(AutomationAlarmAcknowledged)
              {
                StopButton_Click(this,new RoutedEventArgs());
              }
              else
              {
                PlayButton_Click(this,new RoutedEventArgs());
              }
            }
            else
            {
              StopButton_Click(this,new RoutedEventArgs());
            }

            break;
          }
          case AutomationModes.OnOff:
          {
            if(AutomationTrigger)
            {
              PlayButton_Click(this,new RoutedEventArgs());
            }
            else
            {
              StopButton_Click(this,new RoutedEventArgs());
            }

            break;
          }
          // Same calls as On/Off here; the difference is that mediaElement_MediaEnded does not
          // re-apply the trigger for Play Once.
          case AutomationModes.PlayOnce:
          {
            if(AutomationTrigger)
            {
              PlayButton_Click(this,new RoutedEventArgs());
            }
            else
            {
              StopButton_Click(this,new RoutedEventArgs());
            }

            break;
          }
        }

        break;
      }
    }

    /// <summary>
    /// Entering design mode pauses rather than stops, so the position is kept. Entering run mode
    /// either starts the clip through AutoPlay in mode None, or clears the acknowledgement and
    /// re-applies the trigger.
    /// </summary>
    private void HostingApplication_EditorModeChanged(Object sender,EditorModeChangedEventArgs e)
    {
      switch(e.EditorMode)
      {
        case EditorModes.DesignMode:
        {
          if(PauseInDesignMode)
          {
            PauseButton_Click(this,new RoutedEventArgs());
          }

          break;
        }
        case EditorModes.RunMode:
        {
          switch(AutomationMode)
          {
            case AutomationModes.None:
            {
              if(mediaElement.CurrentState!=MediaElementState.Playing)
              {
                if(AutoPlay)
                {
                  PlayButton_Click(this,new RoutedEventArgs());
                }
              }

              break;
            }
            default:
            {
              AutomationAlarmAcknowledged=false;

              ProcessAutomationTrigger();

              break;
            }
          }

          break;
        }
      }
    }

    #region User Preferences Automation And Notes

    /// <summary>
    /// Property names passed to GetParameter; the messages below are shown on those parameters when
    /// the automation mode makes them unused.
    /// </summary>
    private static readonly String AUTO_PLAY_TARGET_PROPERTY="AutoPlay";
    private IPageElementParameter m_AutoPlayParameter;
    private static readonly String AUTO_PLAY_ONLY_USED_WHEN_MODE_NONE="Auto Play is only used when Automation Mode is None.";

    private static readonly String AUTO_REPEAT_TARGET_PROPERTY="AutoRepeat";
    private IPageElementParameter m_AutoRepeatParameter;
    private static readonly String AUTO_REPEAT_ONLY_USED_WHEN_MODE_NONE="Auto Repeat is only used when Automation Mode is None.";

    /// <summary>
    /// Under mode None the notes are cleared and both parameters stay editable. Under any other
    /// mode each parameter gets its note and is made read-only. A parameter that was never fetched
    /// is skipped.
    /// </summary>
    private void SetAutoPlayAndRepeatNotes()
    {
      if(m_AutoPlayParameter!=null)
      {
        switch(AutomationMode)
        {
          case AutomationModes.None:
          {
            m_AutoPlayParameter.SetInformationString(string.Empty,false,false,false);

            m_AutoPlayParameter.IsReadOnly=false;

            break;
          }
          default:
          {
            m_AutoPlayParameter.SetInformationString(AUTO_PLAY_ONLY_USED_WHEN_MODE_NONE,false,true,true);

            m_AutoPlayParameter.IsReadOnly=true;

            break;
          }
        }
      }

      if(m_AutoRepeatParameter!=null)
      {
        switch(AutomationMode)
        {
          case AutomationModes.None:
          {
            m_AutoRepeatParameter.SetInformationString(string.Empty,false,false,false);

            m_AutoRepeatParameter.IsReadOnly=false;

            break;
          }
          default:
          {
            m_AutoRepeatParameter.SetInformationString(AUTO_REPEAT_ONLY_USED_WHEN_MODE_NONE,false,true,true);

            m_AutoRepeatParameter.IsReadOnly=true;

            break;
          }
        }
      }
    }
    #endregion

    /// <summary>
    /// Reads the element's state and mute flag into the output properties. IsAudible uses the
    /// IsPlaying value set just above. This runs after state changes, mute changes and
    /// initialization.
    /// </summary>
    private void UpdateOutputProperties()
    {
      IsPlaying=mediaElement.CurrentState==MediaElementState.Playing;
      IsMuted=mediaElement.IsMuted;
      IsAudible=IsPlaying&&!mediaElement.IsMuted;

      MuteButton.IsChecked=mediaElement.IsMuted;

      CurrentState=mediaElement.CurrentState.ToString();
    }
    #endregion
  }
}
