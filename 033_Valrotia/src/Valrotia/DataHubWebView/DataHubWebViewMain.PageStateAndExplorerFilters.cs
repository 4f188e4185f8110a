using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView.Controls.Helpers;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.DataHubWebView.Literals;
using Valrotia.Helper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Device.Location;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Xaml;
using Rectangle = System.Windows.Shapes.Rectangle;
using WebView.Stubs.Maps.MapControl;

namespace Valrotia.DataHubWebView
{
	/// <summary>
	/// Interaction logic for EditorMain.xaml
	/// </summary>
	public partial class DataHubWebViewMain : System.Windows.Controls.UserControl, Valrotia.DataHubWebView.Controls.IApplication,
		Valrotia.DataHubWebView.Controls.IApplicationConnection, Valrotia.DataHubWebView.Controls.IApplicationUserSettings,
		Valrotia.DataHubWebView.Controls.IApplicationMappingServices, Valrotia.DataHubWebView.Controls.IApplicationOptions,
		Valrotia.DataHubWebView.Controls.IApplicationDiagnostics, Valrotia.DataHubWebView.Controls.IApplicationData,
		global::DataHubWebView.IWebViewMain
	{
    #region Public properties

		/// <summary>
		/// Gets the complete page configuration information for the page with the requested
		/// name (plus the page data).
		/// </summary>
		public PageConfig FindPageByUrl(string url, bool exactMatchOnly = false)
		{
		  // Keeps the caller's url untouched, because url itself is trimmed, lower-cased and
		  // stripped of its slash below.
		  var returnUrl = url;
			// Get the path to the web page without any url parameters.
		  var urlWithoutParameters = url;
		  if (!String.IsNullOrEmpty(urlWithoutParameters) && urlWithoutParameters.Contains("?"))
		    urlWithoutParameters = urlWithoutParameters.Substring(0, urlWithoutParameters.IndexOf("?"));

			if (m_AllPages != null && !string.IsNullOrEmpty(url))
			{
				// Matching ignores case, surrounding spaces and one leading slash, so
				// "/Plant/Overview " and "plant/overview" find the same page.
				url = url.Trim().ToLower();
				if(url.StartsWith("/"))
					url = url.Substring(1); 	// Remove preceding forward slash, if any

				foreach (PageConfig pc in m_AllPages)
				{
					var pageUrl = pc.FullName.Trim().ToLower();
					if(pageUrl.StartsWith("/"))
						pageUrl = pageUrl.Substring(1);	// Remove preceding forward slash, if any

					if (url == pageUrl)
					{
						// A copy is returned so that setting PageData here never changes the entry
						// held in m_AllPages.
						var result = pc.Copy();
						result.PageData = PageDataHelper.GetPageDataFromPageUrl(url);
						return result;
					}
				}

        // We are not doing exact url-to-page config entries matching (which uses all the allowed url 
        // compenents), so do not attempt to resolve any url parameters, etc.
        if (exactMatchOnly)
				  return null;

        // Fallback when no page name matches exactly: the path without its query string is
        // resolved against all page names, ignoring case. Only this path step uses the query-free
        // url; the loop above compared the full trimmed, lower-cased url.
        string v = UriHelper.ResolveTargetUri(urlWithoutParameters, m_AllPages.Select(pc => pc.FullName).ToList(), allowPartial: true); 
        if (!String.IsNullOrEmpty(v))
        {
				  // The recursive call passes the resolved name with exactMatchOnly false. Its
				  // page data is then rebuilt from the url as originally passed, so query
				  // parameters survive. For example "Plant/Overview?line=2" resolved to
				  // "Plant/Overview" returns that page with data taken from
				  // "Plant/Overview?line=2".
				  var result = FindPageByUrl(v);
				  result.PageData = PageDataHelper.GetPageDataFromPageUrl(returnUrl);
				  return result;
				}
			}

			return null;
		}

		public void ApplyZoom(Zoom zoomTo) { ApplyZoom(zoomTo, false); }
		public void ApplyZoom(double scale) { ApplyZoom(scale, false); }

		public bool IsDirty
		{
			get
			{
				// A new, empty page never counts as dirty, so no save is offered for it.
				if (IsNew)
					return false;

				if (ViewModel.CurrentPage != null && ViewModel.CurrentPage.IsReadOnly)
					return false;               // Do not save if read only, etc

				if (ViewModel.CurrentPage == null)
					return false;

				return ViewModel.CurrentPage.IsDirty;
			}
			// The value changes only in design mode with a page open, and the status indicator is
			// refreshed only when the value actually changes.
			set // For Undo
			{
				if (ViewModel.CurrentPage != null && ViewModel.CurrentEditorMode == EditorModes.Design)
				{
					if (ViewModel.CurrentPage.IsDirty != value)
					{
						ViewModel.CurrentPage.IsDirty = value;
						RefreshPageStatusIndicator();
					}
				}
			}
		}

		public Location UserLocation
		{
			get
			{
				// The location is looked up on first use and then cached. GetUserLocation always
				// returns an instance, so the cached value is never null afterwards.
				if (m_UserLocation == null)
				{
					m_UserLocation = GetUserLocation();
				}

				return m_UserLocation;
			}
		}

		private Location GetUserLocation()
		{
			try
			{
				GeoCoordinateWatcher watcher = new GeoCoordinateWatcher(GeoPositionAccuracy.Default);
				// The watcher is never started, so the position read here may be unknown; its
				// coordinates are used as they are.
				GeoCoordinate coord = watcher.Position.Location;
				var result = new Location(coord.Latitude, coord.Longitude, coord.Altitude);
				return result;
			}
			catch
			{
				// On any failure an empty Location is returned so that callers never get null.
				return new Location();
			}
		}

		public bool IsNew
		{
			get
			{
				// Without a page, layout or hosting canvas, the page counts as new.
				if (ViewModel.CurrentPage == null || ViewModel.CurrentPage.InterfaceLayout == null ||
					ViewModel.CurrentPage.InterfaceLayout.HostingEditCanvas == null)
					return true;

				// A page is new only when it has no description, file name, load scripts or
				// dynamic elements.
				return string.IsNullOrEmpty(ViewModel.CurrentPage.InterfaceLayout.Description) &&
					string.IsNullOrEmpty(ViewModel.CurrentPage.InterfaceLayout.FileName) &&
					string.IsNullOrEmpty(ViewModel.CurrentPage.InterfaceLayout.PageLoadStartedScript) &&
					string.IsNullOrEmpty(ViewModel.CurrentPage.InterfaceLayout.PageLoadCompleteScript) &&
					ViewModel.CurrentPage.InterfaceLayout.HostingEditCanvas.GetAllDynamicElements().Count == 0;
			}

		}
		#endregion

		#region Public methods

		public void ShowRenamePageDialog(PageConfig pc)
		{
      // The page list is read again from the hub before the dialog opens, so the rename is checked
      // against current names.
      DataHubConnectionController.Instance.ReadContentItemList(ContentItemType.Page);

      string sHeader = ResourceManagerHelper.GetResourceTextString("CAPTION_RenamePage");
      string sTitle = ResourceManagerHelper.GetResourceTextString("TITLE_RenamePage");
      // The dialog shows the file name without its ".xml" ending.
      string sInput = pc.FileName.TrimEndsWith(".xml");

			ShowPopupDialogAsync(sTitle, sHeader, null,
								DialogIconType.Warning, DialogContentType.InputBox, sInput, (DialogButtons.OK | DialogButtons.Cancel), null,
				isModal: true, isAsync: true, asyncState: pc, callback: RenamePageCallback);
		}

		public void ExplorerApplyFilter(ExplorerComponent explorer, bool clear = false)
		{
			DataGrid dgExplorer = null;
			TextBox tbFilter = null;
			Predicate<object> p = null;
			List<string> expandedGroupNames = null;

			switch (explorer)
			{
				case ExplorerComponent.PageExplorer:
					tbFilter = PageExplorerFilterTextBox;
					p = PageExplorerFilterPredicate;
					dgExplorer = this.PagesDataGrid;
					// The expanded group names are captured before the page list is rebuilt and
					// are restored after the refresh below, so open groups stay open.
					expandedGroupNames = GetExpandedDataGridGroups(dgExplorer);

					RefreshPageList(expandedGroupNames);
					break;

				case ExplorerComponent.ControlExplorer:
					tbFilter = ControlExplorerFilterTextBox;
					p = ControlExplorerFilterPredicate;
					dgExplorer = this.ControlsDataGrid;
					break;
				case ExplorerComponent.MessageExplorer:
					// Special case... we don't yet have a layer of semantics that lets us say "apply
					// this predicate to one explorer" or to "any explorer in collection whatever".
					// PagedCollectionView implements just about everything we would want... needed
					// to customize a bit to support evolution of message log.
					RefreshMessageLogFilter();
					return;
				default:
					throw new Exception(String.Format(ResourceManagerHelper.GetResourceTextString("EX_UnexpectedSwitchValue"), explorer.ToString()));
			}

			var collectionView = dgExplorer.ItemsSource as System.Windows.Data.PagedCollectionView;
			if (collectionView != null && collectionView.CanFilter)
			{
				// With clear set, the filter text is emptied before the refresh so that every row
				// shows again.
				if (clear)
					tbFilter.Text = string.Empty;
				// The predicate is assigned only once; later calls just refresh, and the predicate
				// reads the current filter text.
				if (collectionView.Filter == null)
					collectionView.Filter = p;		// Only initialize the filter once

				collectionView.Refresh();
			}
			else
			{
				// During editor initialization, application objects load asynchronously so
				// at times this method may be called before an explorer's ItemsSource has
				// been initialized. We only issue a warning when we are in design mode after
				// application load is complete.
				if (ViewModel.IsDesignMode && !m_AreApplicationObjectsLoading)
				{
					Trace.TraceWarning(String.Format("{0}.ItemsSource has not been initialized.", dgExplorer.Name), true);
				}
				return;
			}

			// Only the page explorer collects group names; for the control explorer this receives
			// null.
			SetExpandedDataGridGroups(dgExplorer, expandedGroupNames);

		}

		public void ControlExplorerGroupControls(GroupControlsBy groupby)
		{
			var collectionView = ControlsDataGrid.ItemsSource as System.Windows.Data.PagedCollectionView;
			if (collectionView != null && collectionView.CanGroup)
			{
				// Any earlier grouping is removed before the new one is added. With NoGrouping
				// this leaves the list ungrouped.
				collectionView.GroupDescriptions.Clear();

				switch (groupby)
				{
					case GroupControlsBy.Category:
						collectionView.GroupDescriptions.Add(new PropertyGroupDescription("Category"));
						break;
					case GroupControlsBy.Folder:
						collectionView.GroupDescriptions.Add(new PropertyGroupDescription("Folder"));
						break;
					case GroupControlsBy.CategoryThenFolder:
						// The order of the descriptions sets the nesting; the first one added
						// forms the outer groups.
						collectionView.GroupDescriptions.Add(new PropertyGroupDescription("Category"));
						collectionView.GroupDescriptions.Add(new PropertyGroupDescription("Folder"));
						break;
					case GroupControlsBy.FolderThenCategory:
						collectionView.GroupDescriptions.Add(new PropertyGroupDescription("Folder"));
						collectionView.GroupDescriptions.Add(new PropertyGroupDescription("Category"));
						break;
					default:
						break;
				}

				if (groupby != GroupControlsBy.None)
				{
					// Collapse the groups once the grouping has been set.
					var c2 = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ControlExplorer_CollapseAllGroups"];
					if (c2.CanExecute(null))
					{
						c2.Execute(null);
						// After collapsing, the method returns at once; nothing follows in either
						// branch.
						return;
					}
				};
			}
			else
			{
				// During editor initialization, application objects load asynchronously so
				// at times this method may be called before an explorer's ItemsSource has
				// been initialized. We only issue a warning when we are in design mode after
				// application load is complete.
				if (ViewModel.IsDesignMode && !m_AreApplicationObjectsLoading)
				{
					Trace.TraceWarning(String.Format("ControlsDataGrid.ItemsSource has not been initialized."), true);
				}
			}
		}

		public void PageExplorerGroupPages(GroupPagesBy groupby)
		{
			var collectionView = PagesDataGrid.ItemsSource as System.Windows.Data.PagedCollectionView;
			if (collectionView != null && collectionView.CanGroup)
			{
				collectionView.GroupDescriptions.Clear();

				switch (groupby)
				{
					case GroupPagesBy.Folder:
					collectionView.GroupDescriptions.Add(new PropertyGroupDescription("FolderDisplayName"));
						break;
					case GroupPagesBy.Owner:
						collectionView.GroupDescriptions.Add(new PropertyGroupDescription("Owner"));
						break;
					case GroupPagesBy.FolderThenOwner:
					collectionView.GroupDescriptions.Add(new PropertyGroupDescription("FolderDisplayName"));
						collectionView.GroupDescriptions.Add(new PropertyGroupDescription("Owner"));
						break;
					case GroupPagesBy.OwnerThenFolder:
						collectionView.GroupDescriptions.Add(new PropertyGroupDescription("Owner"));
					collectionView.GroupDescriptions.Add(new PropertyGroupDescription("FolderDisplayName"));
						break;
					default:
						break;
				}

				if (groupby != GroupPagesBy.None)
				{
					// Collapse the groups once the grouping has been set.
					var c2 = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_PageExplorer_CollapseAllGroups"];
					if (c2.CanExecute(null))
						c2.Execute(null);
				};

				// The selected grouping is stored in the view model only when the view can group.
				ViewModel.PageExplorerGroupingSelectedItem = groupby;

			}
			else
			{
				// During editor initialization, application objects load asynchronously so
				// at times this method may be called before an explorer's ItemsSource has
				// been initialized. We only issue a warning when we are in design mode after
				// application load is complete.
				if (ViewModel.IsDesignMode && !m_AreApplicationObjectsLoading)
				{
					Trace.TraceWarning(String.Format("PagesDataGrid.ItemsSource has not been initialized."), true);
				}
			}
		}

		public void ResetForNextOperation()
		{
			DrawingSurface.CaptureNewControlPlacementPoint(false);
			m_ControlExplorerDragImageControl = null;

			DrawingSurface.CaptureZoomFocalPoint(false);
			DrawingSurface.CaptureTargetDynamicElement(false);

			DrawingSurface.RefreshGrabHandles(null);

			// The focus surface takes keyboard focus only outside run mode.
			if(ViewModel.CurrentEditorMode != EditorModes.Run)
				FocusSurface.Focus();

			SetWorkAreaCoverVisibility(WorkAreaCoverVisibilityReason.None);
			SetElementSizes();

			// A pending page load request is cleared here with its first-time default flag, so a
			// stale request is not acted on later.
			if (m_LoadPageRequested)
			{
				// We should not even be here, if pages were being loaded
				Trace.TraceWarning(String.Format("m_LoadPageRequested was unexpectedly set."), true);
				m_LoadPageRequested = false;
				m_DefaultPageRequestedForFirstTime = false;
			}

			// ToList takes a snapshot before clearing the cut marker on every page; the row
			// attributes are then reapplied so the grid stops showing rows as cut.
			m_AllPages.ToList().ForEach(pc => pc.IsCurrentlyCut = false);
			SetDataGridRowAttributes(this.PagesDataGrid);
		}

		/// <summary>
		/// Clears all items in the message log of the specified message category.
		/// </summary>
		public void ClearMessageLogByMessageCategory()
		{
			// Only the console category is cleared; any other selected category leaves the log
			// unchanged.
			switch (ViewModel.CurrentMessageExplorerFilterMessageCategory)
			{
				case MessageCategory.Diagnostic:
					// The log is copied to an array first because items are removed from it inside
					// the loop.
					var items = m_MessageLog.ToArray();
					foreach (IMessageItem mi in items)
					{
						if (mi.MessageCategory == ViewModel.CurrentMessageExplorerFilterMessageCategory.Value)
							m_MessageLog.Remove(mi);
					}
					break;
				default:	
					break;
			}
        }

        #endregion
      }
    }
