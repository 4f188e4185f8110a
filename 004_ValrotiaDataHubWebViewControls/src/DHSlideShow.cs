using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using Valrotia.DataHubWebView;
using System.Linq;
using System.Text;

namespace Valrotia.DataHubWebView.Controls
{
	/// <summary>
	/// Control that will enumerate through a collection of pages automatically at a set interval.  User can also navigate
	/// the collection using previous and next buttons.
	/// </summary>
	public class DHSlideShow : Control, IHostAware, IControlSizing, IDisposable
	{
		#region Fields

		DispatcherTimer m_NextPageTimer;

		DateTime m_LastPageOpenRequest;

		IApplication m_HostingApplication;
		IPage m_HostingPage;
		IPageElement m_HostingElement;
		#endregion

		public DHSlideShow()
		{
			m_NextPageTimer = new DispatcherTimer();
			m_NextPageTimer.Interval = new TimeSpan(0, 0, IntervalInSeconds);
			m_NextPageTimer.Tick += new EventHandler(NextPageTimer_Tick);
		}

		#region Properties

		public static readonly DependencyProperty IsPlayingProperty =
			DependencyProperty.Register("IsPlaying", typeof(bool), typeof(DHSlideShow), new PropertyMetadata(false, IsPlaying_Changed));
		/// <summary>
		/// Indicates if slideshow is playing or paused.
		/// </summary>
		public bool IsPlaying
		{
			get { return (bool)GetValue(IsPlayingProperty); }
			set { SetValue(IsPlayingProperty, value); }
		}

		static void IsPlaying_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			DHSlideShow control = sender as DHSlideShow;

			//start the play timer if appropriate
			if (control.IsPlaying)
			{
				// Start is skipped when the timer is already running, so setting IsPlaying to true
				// again does not restart the countdown.
				if (!control.m_NextPageTimer.IsEnabled)
				{
					control.m_NextPageTimer.Start();
				}
			}
			else
			{
				control.m_NextPageTimer.Stop();
			}

			//update the visual states
			control.UpdateVisualState();
		}

		public static readonly DependencyProperty IntervalInSecondsProperty =
			DependencyProperty.Register("IntervalInSeconds", typeof(int), typeof(DHSlideShow), new PropertyMetadata(60, IntervalInSeconds_Changed));
		/// <summary>
		/// The number of seconds between each display of a new page.
		/// </summary>
		public int IntervalInSeconds
		{
			get { return (int)GetValue(IntervalInSecondsProperty); }
			set { SetValue(IntervalInSecondsProperty, value); }
		}

		static void IntervalInSeconds_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			DHSlideShow control = sender as DHSlideShow;
			// The timer is only reassigned when the whole-second value actually differs.
			// Fractional intervals are never produced here, because the TimeSpan is built from
			// whole seconds.
			if (control.m_NextPageTimer.Interval.TotalSeconds != control.IntervalInSeconds)
			{
				control.m_NextPageTimer.Interval = new TimeSpan(0, 0, control.IntervalInSeconds);
			}
		}

		public static readonly DependencyProperty ResetIntervalCountdownOnResumeProperty =
			DependencyProperty.Register("ResetIntervalCountdownOnResume", typeof(bool), typeof(DHSlideShow), new PropertyMetadata(true, Input_Changed));
		/// <summary>
		/// Indicates whether or not the countdown timer should be reset when the slideshow is resumed.
		/// </summary>
		public bool ResetIntervalCountdownOnResume
		{
			get { return (bool)GetValue(ResetIntervalCountdownOnResumeProperty); }
			set { SetValue(ResetIntervalCountdownOnResumeProperty, value); }
		}

		public static readonly DependencyProperty PlayWhenRunModeStartsProperty =
			DependencyProperty.Register("PlayWhenRunModeStarts", typeof(bool), typeof(DHSlideShow), new PropertyMetadata(true, Input_Changed));
		/// <summary>
		/// Indicates if slideshow should automatically start when run mode begins.
		/// </summary>
		public bool PlayWhenRunModeStarts
		{
			get { return (bool)GetValue(PlayWhenRunModeStartsProperty); }
			set { SetValue(PlayWhenRunModeStartsProperty, value); }
		}

		public static readonly DependencyProperty LoopPlayProperty =
			DependencyProperty.Register("LoopPlay", typeof(bool), typeof(DHSlideShow), new PropertyMetadata(true, Input_Changed));
		/// <summary>
		/// Indicates if slideshow should play the collection of pages repeatedly.
		/// </summary>
		public bool LoopPlay
		{
			get { return (bool)GetValue(LoopPlayProperty); }
			set { SetValue(LoopPlayProperty, value); }
		}

		public static readonly DependencyProperty ShowSlideShowControlsProperty =
			DependencyProperty.Register("ShowSlideShowControls", typeof(bool), typeof(DHSlideShow), new PropertyMetadata(false, Input_Changed));
		/// <summary>
		/// Indicates if play and pause controls for the slideshow should be visible.
		/// </summary>
		public bool ShowSlideShowControls
		{
			get { return (bool)GetValue(ShowSlideShowControlsProperty); }
			set { SetValue(ShowSlideShowControlsProperty, value); }
		}

		public static readonly DependencyProperty PagesToPlayAsStringProperty =
			DependencyProperty.Register("PagesToPlayAsString", typeof(string), typeof(DHSlideShow), new PropertyMetadata(null, PagesToPlayAsString_Changed));
		/// <summary>
		/// The collection of pages to display as a single '\n' delimited string.
		/// </summary>
		public string PagesToPlayAsString
		{
			get { return (string)GetValue(PagesToPlayAsStringProperty); }
			set { SetValue(PagesToPlayAsStringProperty, value); }
		}

		static void PagesToPlayAsString_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			DHSlideShow control = sender as DHSlideShow;

			if (control != null)
			{
				//update the pages to play list to match up against this string
				if (control.PagesToPlay == null || control.PagesToPlay.Count == 0)
				{
					if (!string.IsNullOrEmpty(control.PagesToPlayAsString))
					{
						//treat \n as delimiter
						string[] pages = control.PagesToPlayAsString.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);

						ObservableCollection<ItemPickerItem> pgs = new ObservableCollection<ItemPickerItem>();

						for (int i = 0; i < pages.Length; i++)
						{
							ItemPickerItem newPage = ItemPickerItem.FromEncodedString(pages[i]);
							pgs.Add(newPage);
						}

						control.PagesToPlay = pgs;
					}
				}
			}
		}

		public static readonly DependencyProperty PagesToPlayProperty =
			DependencyProperty.Register("PagesToPlay", typeof(ObservableCollection<ItemPickerItem>), typeof(DHSlideShow), new PropertyMetadata(null, PagesToPlay_Changed));
		/// <summary>
		/// The collection of pages to display.
		/// </summary>
		public ObservableCollection<ItemPickerItem> PagesToPlay
		{
			get { return (ObservableCollection<ItemPickerItem>)GetValue(PagesToPlayProperty); }
			set { SetValue(PagesToPlayProperty, value); }
		}

		static void PagesToPlay_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			DHSlideShow control = sender as DHSlideShow;
			// If the collection is cleared, the string is reset to empty so the two
			// representations stay in step.
			if (control == null || control.PagesToPlay == null)
			{
				control.PagesToPlayAsString = string.Empty;
			}
			else
			{
				StringBuilder sb = new StringBuilder();
				foreach (ItemPickerItem itm in control.PagesToPlay)
				{
					// Each page is encoded and followed by "\n", including the last one. Two pages
					// produce "a\nb\n".
					sb.Append(itm.ToEncodedString());
					sb.Append("\n");
				}
				control.PagesToPlayAsString = sb.ToString();
			}
		}

		public static readonly DependencyProperty SelectedPageProperty =
			DependencyProperty.Register("SelectedPage", typeof(string), typeof(DHSlideShow), new PropertyMetadata(null, Input_Changed));
		/// <summary>
		/// The path of the currently selected page in the collection of pages to display.
		/// </summary>
		public string SelectedPage
		{
			get { return (string)GetValue(SelectedPageProperty); }
			set { SetValue(SelectedPageProperty, value); }
		}

		public static readonly DependencyProperty CurrentPageNameProperty =
			DependencyProperty.Register("CurrentPageName", typeof(string), typeof(DHSlideShow), null);
		/// <summary>
		/// The name of the page that is currently being displayed.
		/// </summary>
		public string CurrentPageName
		{
			get { return (string)GetValue(CurrentPageNameProperty); }
			set { SetValue(CurrentPageNameProperty, value); }
		}

		public static readonly DependencyProperty CurrentPageIndexProperty =
			DependencyProperty.Register("CurrentPageIndex", typeof(int), typeof(DHSlideShow), null);
		/// <summary>
		/// The index of the page that is currently being displayed.
		/// </summary>
		public int CurrentPageIndex
		{
			get { return (int)GetValue(CurrentPageIndexProperty); }
			set { SetValue(CurrentPageIndexProperty, value); }
		}

		static void Input_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			DHSlideShow control = sender as DHSlideShow;
			control.UpdateVisualState();
		}

		/// <summary>
		/// The control has a fixed size and does not take part in host resizing.
		/// </summary>
		bool IControlSizing.CanResize
		{
			get { return false; }
		}

		bool IControlSizing.NeedsResizeNotification
		{
			get { return false; }
		}

		void IControlSizing.ControlResized(bool isScalingAdjustment, Size oldSize, Size newSize)
		{
			//not used
		}
		#endregion

		#region Template Parts
		protected Image PART_ControlImage;
		StackPanel SlideShowControls;
		Button PreviousPageButton;
		Button PlayButton;
		Button PauseButton;
		Button NextPageButton;

		/// <summary>
		/// The template must provide all these named parts with the expected types. The image and
		/// the four buttons are used without null checks.
		/// </summary>
		public override void OnApplyTemplate()
		{
			PART_ControlImage = GetTemplateChild("PART_ControlImage") as Image;

			//set the display image
			PART_ControlImage.Source = ImageHelper.CreateBitmapImage(PART_ControlImage, new Uri("Icons/Slideshow/Slideshow.png", UriKind.Relative));

			SlideShowControls = GetTemplateChild("SlideShowControls") as StackPanel;
			PreviousPageButton = GetTemplateChild("PreviousPageButton") as Button;
			PlayButton = GetTemplateChild("PlayButton") as Button;
			PauseButton = GetTemplateChild("PauseButton") as Button;
			NextPageButton = GetTemplateChild("NextPageButton") as Button;

			PreviousPageButton.Click += PreviousPageButton_Click;
			PlayButton.Click += PlayButton_Click;
			PauseButton.Click += PauseButton_Click;
			NextPageButton.Click += NextPageButton_Click;
		}

		void PreviousPageButton_Click(object sender, RoutedEventArgs e)
		{
			OpenPage(-1, true);
		}

		void PlayButton_Click(object sender, RoutedEventArgs e)
		{
			this.IsPlaying = true;
		}

		void PauseButton_Click(object sender, RoutedEventArgs e)
		{
			this.IsPlaying = false;
		}

		void NextPageButton_Click(object sender, RoutedEventArgs e)
		{
			OpenPage(1, true);
		}

		/// <summary>
		/// Visibility depends on the host's editor mode. The method does nothing until both the
		/// template and the hosting application are set. The play and pause buttons are toggled so
		/// that only the one that can act is visible.
		/// </summary>
		void UpdateVisualState()
		{
			if (SlideShowControls != null)
			{
				//the slideshow controls are only shown in run mode
				if (m_HostingApplication != null)
				{
					if (m_HostingApplication.EditorMode == EditorModes.Run && this.ShowSlideShowControls)
					{
						SlideShowControls.Visibility = Visibility.Visible;
						PlayButton.Visibility = this.IsPlaying ? Visibility.Collapsed : Visibility.Visible;
						PauseButton.Visibility = this.IsPlaying ? Visibility.Visible : Visibility.Collapsed;
					}
					else
					{
						SlideShowControls.Visibility = Visibility.Collapsed;
					}
					// The placeholder image is shown only outside run mode, standing in for the
					// control in the editor.
					PART_ControlImage.Visibility = m_HostingApplication.EditorMode == EditorModes.Run ? Visibility.Collapsed : Visibility.Visible;
				}
			}
		}
		#endregion

		#region Functionality

		void NextPageTimer_Tick(object sender, EventArgs e)
		{
			DateTime currentTime = DateTime.Now;
			TimeSpan timeLapsed = currentTime.Subtract(m_LastPageOpenRequest);

			//extending time by 10 seconds
			if (timeLapsed.TotalSeconds > (this.IntervalInSeconds + 10))
			{
				OpenPage(1, true);
			}
			else
			{
				//waiting for page open response
				return;
			}
		}

		void OpenPage(int requestedIndex, bool treatAsOffset)
		{
			if (PagesToPlay != null && PagesToPlay.Count > 0)
			{
				string currentPageFullPath = m_HostingPage.PageFullPath;
				//determine the index of the requested page
				ItemPickerItem currentPage = PagesToPlay.FirstOrDefault(itm => itm.Value.Equals(currentPageFullPath));

				int currentIndex = PagesToPlay.ToList().IndexOf(currentPage);

				int newIndex = 0;
				if (treatAsOffset)
				{
					// If the hosting page is not in the list, IndexOf returns -1 and playback
					// starts from the first page whatever the offset was.
					if (currentIndex < 0)
					{
						newIndex = 0;
					}
					else
					{
						//if index goes negative then set index to the very last item in the pages to play
						if (currentIndex + requestedIndex < 0)
						{
							// Without looping, stepping past either end pauses playback. Wrapping
							// from the start goes to the last page, and wrapping past the end goes
							// back to index 0.
							if (!LoopPlay)
							{
								IsPlaying = false;
							}
							else
							{
								newIndex = PagesToPlay.Count - 1;
							}
						}
						else if (currentIndex + requestedIndex >= PagesToPlay.Count)
						{
							if (!LoopPlay)
							{
								IsPlaying = false;
								newIndex = currentIndex;
							}
							else
							{
								newIndex = 0;
							}
						}
						else
						{
							newIndex = currentIndex + requestedIndex;
						}
					}
				}
				else
				{
					// An absolute index is used without a range check, so it must be between 0 and
					// Count - 1 or the indexer throws.
					newIndex = requestedIndex;
				}

				// When the computed index equals the current one, nothing is requested. That
				// happens when looping is off at either end, where newIndex stays the current
				// index (0 at the start). It also happens with a single page and looping on,
				// since the wrap target is the current page.
				if (currentIndex != newIndex)
				{
					ItemPickerItem requestedPage = PagesToPlay[newIndex];

					//open a new page
					CommandRequestedEventArgs e = new CommandRequestedEventArgs("COMMAND_OpenPage", requestedPage.Value);
					m_HostingApplication.RequestCommand(this, e);

					//check that route worked correctly
					if (e.State != CommandExecutionState.Handled)
					{
						string message = string.Format("{0}: {1}", e.State, e.Reason);
						m_HostingApplication.RequestToolTip(this, new ToolTipEventArgs(m_HostingElement, ToolTipReasons.CommandExecutionFailure, message));
					}

					//update time last requested
					m_LastPageOpenRequest = DateTime.Now;
					// IsPlaying is left as it is, so a playing slideshow's timer keeps running: its
					// first tick more than IntervalInSeconds + 10 seconds after this request opens
					// the following page. When no page is requested, m_LastPageOpenRequest is left
					// unchanged.
				}
			}
		}
		#endregion

		#region IHostAware
		/// <summary>
		/// The handler is unsubscribed from any previous host before switching, so mode changes
		/// from an old host no longer reach this control.
		/// </summary>
		public void SetHostingApplication(IApplication hostingApplication)
		{
			if (m_HostingApplication != null)
			{
				m_HostingApplication.EditorModeChanged -= new EventHandler<EditorModeChangedEventArgs>(HostingApplication_EditorModeChanged);
			}

			m_HostingApplication = hostingApplication;

			if (hostingApplication != null)
			{
				hostingApplication.EditorModeChanged += new EventHandler<EditorModeChangedEventArgs>(HostingApplication_EditorModeChanged);
			}
		}

		public void SetHostingPage(IPage hostingPage)
		{
			m_HostingPage = hostingPage;
		}
		public void SetHostingElement(IPageElement hostingElement)
		{
			m_HostingElement = hostingElement;
		}

		/// <summary>
		/// Entering run mode starts playback only when PlayWhenRunModeStarts is set, while design
		/// mode always pauses. Other modes leave IsPlaying unchanged but still refresh the visual
		/// state.
		/// </summary>
		void HostingApplication_EditorModeChanged(object sender, EditorModeChangedEventArgs e)
		{
			if (e.EditorMode == EditorModes.Run)
			{
				if (this.PlayWhenRunModeStarts)
				{
					this.IsPlaying = true;
				}
			}
			else if (e.EditorMode == EditorModes.Design)
			{
				this.IsPlaying = false;
			}
			UpdateVisualState();
		}
		#endregion

		#region Cleanup
		/// <summary>
		/// The Tick handler is detached and the timer stopped before the reference is cleared, so
		/// no tick can reach a disposed control. The host subscription and the bitmap are released
		/// the same way.
		/// </summary>
		public void Dispose()
		{
			if (m_NextPageTimer != null)
			{
				m_NextPageTimer.Tick -= new EventHandler(NextPageTimer_Tick);
				m_NextPageTimer.Stop();
				m_NextPageTimer = null;
			}

			if (m_HostingApplication != null)
			{
				m_HostingApplication.EditorModeChanged -= new EventHandler<EditorModeChangedEventArgs>(HostingApplication_EditorModeChanged);
			}

			if (PART_ControlImage != null)
			{
				ImageHelper.ReleaseBitmapImage(PART_ControlImage, PART_ControlImage.Source);
			}
		}
		#endregion
	}
}
