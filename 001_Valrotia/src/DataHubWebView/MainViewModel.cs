#region Using

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Diagnostics;

using DataHubWebView.Core;

#endregion

namespace DataHubWebView
{
    /// <summary>
    /// View model for the page editor and viewer screens. Almost every property follows one
    /// pattern: the setter returns early when the new value equals the stored one, and otherwise
    /// stores it and raises a change notification. Rebinding the same value therefore never
    /// notifies bindings. The exceptions are noted where they occur: getters that recompute their
    /// value, setters that raise extra notifications, and options that an init parameter can force
    /// off.
    /// </summary>
    public class MainViewModel : BaseViewModel
    {
        #region Constructors

        public MainViewModel()
        {
        }

        #endregion


        #region Properties

        bool _initialLoginIsComplete = false;
        /// <summary>
        /// Indicates that the first login has been done and the page can be opened and displayed
        /// No longer used 2016-04-12
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public bool InitialLoginIsComplete
        {
            // Stored and notified like the other flags. Nothing in this class reads it.
            get { return this._initialLoginIsComplete; }
            set
            {
                if (this._initialLoginIsComplete != value)
                {
                    this._initialLoginIsComplete = value;
                    OnPropertyChanged(() => InitialLoginIsComplete);
                }
            }
        }

        PageInformation _pageInfo = null;
        /// <summary>
        /// Container for information about the current page (as opposed to the current specific page being displayed)
        /// </summary>
        public PageInformation PageInfo
        {
            get { return this._pageInfo; }
            set
            {
                // The static Equals returns true when both values are null, so clearing an already
                // empty value raises nothing.
                if (Equals(this._pageInfo, value)) return;
                this._pageInfo = value;
                OnPropertyChanged(() => PageInfo);
            }
        }

        PagedCollectionView _pagePropertiesItemsSource = null;
        /// <summary>
        /// Collection of properties that can be edited for the current selected page
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public PagedCollectionView PagePropertiesItemsSource
        {
            get { return this._pagePropertiesItemsSource; }
            set
            {
                // A new view instance that equals the current one does not notify, so bound grids
                // keep their existing view.
                if (Equals(this._pagePropertiesItemsSource, value)) return;
                this._pagePropertiesItemsSource = value;
                OnPropertyChanged(() => PagePropertiesItemsSource);
            }
        }

        PagedCollectionView _propertiesItemsSource = null;
        /// <summary>
        /// Collection of available control properties to be used in the Property Explorer
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public PagedCollectionView PropertiesItemsSource
        {
            get { return this._propertiesItemsSource; }
            set
            {
                if (Equals(this._propertiesItemsSource, value)) return;
                this._propertiesItemsSource = value;
                OnPropertyChanged(() => PropertiesItemsSource);
            }
        }

        PagedCollectionView _messagesItemsSource = null;
        /// <summary>
        /// Collection of messages to be used in the Message Explorer
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public PagedCollectionView MessagesItemsSource
        {
            get { return this._messagesItemsSource; }
            set
            {
                if (Equals(this._messagesItemsSource, value)) return;
                this._messagesItemsSource = value;
                OnPropertyChanged(() => MessagesItemsSource);
            }
        }

        Branding _brandingData = null;
        /// <summary>
        /// Contains information about the current branding settings - product name, company name etc
        /// </summary>
        public Branding BrandingData
        {
            get { return this._brandingData; }
            set
            {
                if (Equals(this._brandingData, value)) return;
                this._brandingData = value;
                OnPropertyChanged(() => BrandingData);
            }
        }

        /// <summary>
        /// One shared dialog model for all pages. Replacing the instance raises a notification so
        /// any open binding switches to the new dialog.
        /// </summary>
        WaitDialogViewModel<ContentControl> _waitDialogViewModel = null;
        /// <summary>
        /// Contains a definition of the shared wait dialog presented to the user from within one or more pages
        /// when, for example, inline waiting is not appropriate
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public WaitDialogViewModel<ContentControl> WaitDialogViewModel
        {
            get { return this._waitDialogViewModel; }
            set
            {
                if (Equals(this._waitDialogViewModel, value)) return;
                this._waitDialogViewModel = value;
                OnPropertyChanged(() => WaitDialogViewModel);
            }
        }

        /// <summary>
        /// Defaults to Visibility.Visible, because that is the first member of Visibility. Both the
        /// visibility-typed properties here start visible while the bool flags start false.
        /// </summary>
        Visibility _pagesPanelViewMenuVisibility;
        /// <summary>
        /// Visibility of 'global' page folders, used to show/hide standard and user-defined 'menu pages'
        /// </summary>
        public Visibility PagesPanelViewMenuVisibility
        {
            get { return this._pagesPanelViewMenuVisibility; }
            set
            {
                // Compared by enum value, so switching between Hidden and Collapsed also raises a
                // notification.
                if (this._pagesPanelViewMenuVisibility == value) return;
                this._pagesPanelViewMenuVisibility = value;
                OnPropertyChanged(() => PagesPanelViewMenuVisibility);
            }
        }

        bool _isControlsPanelVisible = false;
        public bool IsControlsPanelVisible
        {
            get { return this._isControlsPanelVisible; }
            set
            {
                if (this._isControlsPanelVisible == value) return;
                this._isControlsPanelVisible = value;
                OnPropertyChanged(() => IsControlsPanelVisible);
            }
        }

        bool _isMessagesPanelVisible = false;
        public bool IsMessagesPanelVisible
        {
            get { return this._isMessagesPanelVisible; }
            set
            {
                if (this._isMessagesPanelVisible == value) return;
                this._isMessagesPanelVisible = value;
                OnPropertyChanged(() => IsMessagesPanelVisible);
            }
        }

        bool _isScriptsPanelVisible = false;
        public bool IsScriptsPanelVisible
        {
            get { return this._isScriptsPanelVisible; }
            set
            {
                if (this._isScriptsPanelVisible == value) return;
                this._isScriptsPanelVisible = value;
                OnPropertyChanged(() => IsScriptsPanelVisible);
            }
        }

        bool _isPagesPanelVisible = false;
        /// <summary>
        /// Visibility status of the menu pages viewer (they are show/hidden as a group)
        /// </summary>
        public bool IsPagesPanelVisible
        {
            get { return this._isPagesPanelVisible; }
            set
            {
                if (this._isPagesPanelVisible == value) return;
                this._isPagesPanelVisible = value;
                OnPropertyChanged(() => IsPagesPanelVisible);
            }
        }

        bool _isScriptDebugWindowVisible = false;
        /// <summary>
        /// Flag to toggle visibility of the Script Debug window floater
        /// </summary>
        public bool IsScriptDebugWindowVisible
        {
            get { return this._isScriptDebugWindowVisible; }
            set
            {
                if (this._isScriptDebugWindowVisible == value) return;
                this._isScriptDebugWindowVisible = value;
                OnPropertyChanged(() => IsScriptDebugWindowVisible);
            }
        }

        bool _isEmbedded = false;
        /// <summary>
        /// Flag to determine whether the browser is embedded on any other page
        /// </summary>
        public bool IsEmbedded
        {
            get { return this._isEmbedded; }
            set
            {
                if (this._isEmbedded == value) return;
                this._isEmbedded = value;
                OnPropertyChanged(() => IsEmbedded);
            }
        }

        /// <summary>
        /// Also starts as Visibility.Visible. The cover shows until something sets it to Collapsed
        /// or Hidden.
        /// </summary>
        Visibility _isWorkAreaCoverVisible;
        /// <summary>
        /// In certain cases we want to 'cover' the work area rather than showing content underneath
        /// - the simple alternative to messing with IZOrder on a "floater"
        /// </summary>
        public Visibility IsWorkAreaCoverVisible
        {
            get { return this._isWorkAreaCoverVisible; }
            set
            {
                if (this._isWorkAreaCoverVisible == value) return;
                this._isWorkAreaCoverVisible = value;
                OnPropertyChanged(() => IsWorkAreaCoverVisible);
            }
        }

        ObservableCollection<CustomListBoxItem> _undoListItems;
        /// <summary>
        /// Observable collection for the list of Undo actions, used in the undo/redo drop down buttons
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public ObservableCollection<CustomListBoxItem> UndoListItems
        {
            get { return this._undoListItems; }
            set
            {
                // Replacing the whole collection raises a notification. Adding or removing items
                // relies on the collection's own change events instead.
                if (Equals(this._undoListItems, value)) return;
                this._undoListItems = value;
                OnPropertyChanged(() => UndoListItems);
            }
        }

        ObservableCollection<CustomListBoxItem> _redoListItems;
        /// <summary>
        /// Observable collection for the list of Redo actions, used in the undo/redo drop down buttons
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public ObservableCollection<CustomListBoxItem> RedoListItems
        {
            get { return this._redoListItems; }
            set
            {
                // Same as UndoListItems. Only assigning a new collection instance raises a
                // notification here.
                if (Equals(this._redoListItems, value)) return;
                this._redoListItems = value;
                OnPropertyChanged(() => RedoListItems);
            }
        }

        /// <summary>
        /// Both grid options dereference this canvas. It must be set before anything reads
        /// DrawingSurfaceSnapToGrid or DrawingSurfaceDisplayGridlines.
        /// </summary>
        EditCanvas _currentEditCanvas = null;
        /// <summary>
        /// Identifies and stores information about the common elements within an EditCanvas
        ///   - the EditCanvas is a custom UserControl that wraps the underlying Canvas control
        /// </summary>
        public EditCanvas CurrentEditCanvas
        {
            get { return this._currentEditCanvas; }
            set
            {
                if (Equals(this._currentEditCanvas, value)) return;
                this._currentEditCanvas = value;

                // This dummy update seems to prevent the rather annoying bug where the user has to
                //  re-toggle the grid display ON following a 'Save Page' operation...
                OnPropertyChanged(() => DrawingSurfaceSnapToGrid);
                // Both grid options read their value from CurrentEditCanvas. These notifications
                // tell bindings to re-read them from the new canvas. They are raised after the
                // field is assigned, so the re-read sees the new canvas rather than the old one.
                OnPropertyChanged(() => DrawingSurfaceDisplayGridlines);

                // The canvas notification comes after the grid notifications. The grid options
                // have already been refreshed by the time listeners react to the canvas change.
                OnPropertyChanged(() => CurrentEditCanvas);
            }
        }

        PageConfig _selectedPage = null;
        /// <summary>
        /// Selected page in Page Explorer/Page Folders
        /// </summary>
        public PageConfig SelectedPage
        {
            get { return this._selectedPage; }
            set
            {
                // The selection in the explorer is kept separate from CurrentPage, so selecting a
                // page does not change the page being edited.
                if (Equals(this._selectedPage, value)) return;
                this._selectedPage = value;
                OnPropertyChanged(() => SelectedPage);
            }
        }

        PageConfig _currentPage;
        /// <summary>
        /// Stores the [deserialized] page configuration (from file)
        /// </summary>
        public PageConfig CurrentPage
        {
            get { return this._currentPage; }
            set
            {
                // Uses Equals, so a different page instance that compares equal does not raise a
                // notification.
                if (Equals(this._currentPage, value)) return;
                this._currentPage = value;
                OnPropertyChanged(() => CurrentPage);
            }
        }

        PageProperty _pagePropertiesSelectedItem = null;
        /// <summary>
        /// Selected page properties in Page Properties Explorer
        /// </summary>
        public PageProperty PagePropertiesSelectedItem
        {
            get { return this._pagePropertiesSelectedItem; }
            set
            {
                if (Equals(this._pagePropertiesSelectedItem, value)) return;
                this._pagePropertiesSelectedItem = value;
                OnPropertyChanged(() => PagePropertiesSelectedItem);
            }
        }

        Parameter _propertyExplorerSelectedItem = null;
        /// <summary>
        /// Stores a representation of the item in PropertyExplorer that has focus at the time of the notification
        /// </summary>
        public Parameter PropertyExplorerSelectedItem
        {
            get { return this._propertyExplorerSelectedItem; }
            set
            {
                if (Equals(this._propertyExplorerSelectedItem, value)) return;
                this._propertyExplorerSelectedItem = value;
                OnPropertyChanged(() => PropertyExplorerSelectedItem);
            }
        }

        EditableObjectConfig _controlExplorerSelectedItem = null;
        /// <summary>
        /// Stores a representation of the selected item in ControlExplorer
        /// </summary>
        public EditableObjectConfig ControlExplorerSelectedItem
        {
            get { return this._controlExplorerSelectedItem; }
            set
            {
                if (Equals(this._controlExplorerSelectedItem, value)) return;
                this._controlExplorerSelectedItem = value;
                OnPropertyChanged(() => ControlExplorerSelectedItem);
            }
        }

        /// <summary>
        /// These are the canvas properties in effect for the page, either page-specific or the user
        /// default. They are held apart from UserDefaultCanvasProperties so the two can differ.
        /// </summary>
        EditCanvas.CanvasProperties _currentCanvasProperties;
        /// <summary>
        /// The canvas properties that are in effect for the currently 'selected' page. Could be page specific
        /// or user 'default'
        /// </summary>
        public EditCanvas.CanvasProperties CurrentCanvasProperties
        {
            get { return this._currentCanvasProperties; }
            set
            {
                // Uses the default equality comparer for the canvas properties type. Nulls are
                // handled, and otherwise that type's own equality decides whether a notification
                // is raised.
                if (EqualityComparer<EditCanvas.CanvasProperties>.Default.Equals(this._currentCanvasProperties, value)) return;
                this._currentCanvasProperties = value;
                OnPropertyChanged(() => CurrentCanvasProperties);
            }
        }

        /// <summary>
        /// The user's default canvas properties, used when a page has no settings of its own.
        /// </summary>
        EditCanvas.CanvasProperties _userDefaultCanvasProperties;
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public EditCanvas.CanvasProperties UserDefaultCanvasProperties
        {
            get { return this._userDefaultCanvasProperties; }
            set
            {
                // Same comparer as CurrentCanvasProperties. Only a value that compares unequal
                // raises a notification.
                if (EqualityComparer<EditCanvas.CanvasProperties>.Default.Equals(this._userDefaultCanvasProperties, value)) return;
                this._userDefaultCanvasProperties = value;
                OnPropertyChanged(() => UserDefaultCanvasProperties);
            }
        }

        /// <summary>
        /// Assigning an equal layout raises nothing. A layout can only be saved and restored again
        /// if it is replaced by an instance that compares unequal.
        /// </summary>
        InterfaceLayout _currentInterfaceLayout;
        /// <summary>
        /// Container of current interface layout, used to store the current workspace layout - allows
        /// the layout to be saved and restored in certain cases
        /// </summary>
        public InterfaceLayout CurrentInterfaceLayout
        {
            get { return this._currentInterfaceLayout; }
            set
            {
                if (Equals(this._currentInterfaceLayout, value)) return;
                this._currentInterfaceLayout = value;
                OnPropertyChanged(() => CurrentInterfaceLayout);
            }
        }


        MessageCategory? _currentMessageExplorerFilterMessageCategory = null;
        /// <summary>
        /// Stores the currently selected message category, used for message filtering in the Message Explorer
        /// </summary>
        public MessageCategory? CurrentMessageExplorerFilterMessageCategory
        {
            get { return this._currentMessageExplorerFilterMessageCategory; }
            set
            {
                // Both values are nullable enums. Moving between no filter (null) and any category
                // raises a notification, and setting the same category again does not.
                if (Equals(this._currentMessageExplorerFilterMessageCategory, value)) return;
                this._currentMessageExplorerFilterMessageCategory = value;
                OnPropertyChanged(() => CurrentMessageExplorerFilterMessageCategory);
            }
        }

        string _undoActionsLabel;
        /// <summary>
        /// Holds the label of the next undo that would be performed (if any)
        /// </summary>
        public string UndoActionsLabel
        {
            get { return this._undoActionsLabel; }
            set
            {
                // The comparison is ordinal, so a label that differs only in letter case still
                // counts as a change and raises a notification. Null and empty are treated as
                // different values.
                if (string.Equals(this._undoActionsLabel, value, StringComparison.Ordinal)) return;
                this._undoActionsLabel = value;
                OnPropertyChanged(() => UndoActionsLabel);
            }
        }

        string _redoActionsLabel;
        /// <summary>
        /// Holds the label of the next redo that would be performed (if any)
        /// </summary>
        public string RedoActionsLabel
        {
            get { return this._redoActionsLabel; }
            set
            {
                // Ordinal comparison, as with UndoActionsLabel.
                if (string.Equals(this._redoActionsLabel, value, StringComparison.Ordinal)) return;
                this._redoActionsLabel = value;
                OnPropertyChanged(() => RedoActionsLabel);
            }
        }

        /// <summary>
        /// The flag is kept across page changes so that a Save As can place a page in another
        /// folder. Nothing in this class resets it when a page changes.
        /// </summary>
        bool _isPageFolderVisible = false;
        /// <summary>
        /// Holds a flag to determine whether the Page Information Pane should have the 'Folder' entry box
        /// visible - this should be enabled in non-standard cases only (such as 'Save As' etc). This visible
        /// status will persist between pages so that a user can use Save As... to move a page 'somewhere else'
        /// (but no path or URI arbitrary assignments like in real HW - security would get out of hand very
        /// quickly i.e. a Save As... could inadvertently overwrite a 'trusted' content provided by COTS only
        /// because it happened to have the same path on the fileserver). There are also other reasons
        /// pertaining to page linking, filepath restrictions etc as to why our embodiment cannot behave like
        /// the old COM-based version...
        /// </summary>
        public bool IsPageFolderVisible
        {
            get { return this._isPageFolderVisible; }
            set
            {
                if (this._isPageFolderVisible == value) return;
                this._isPageFolderVisible = value;
                OnPropertyChanged(() => IsPageFolderVisible);
            }
        }

        bool _isPageOwnerVisible = false;
        public bool IsPageOwnerVisible
        {
            get { return this._isPageOwnerVisible; }
            set
            {
                if (this._isPageOwnerVisible == value) return;
                this._isPageOwnerVisible = value;
                OnPropertyChanged(() => IsPageOwnerVisible);
            }
        }

        bool _isPageDescriptionVisible = false;
        public bool IsPageDescriptionVisible
        {
            get { return this._isPageDescriptionVisible; }
            set
            {
                if (this._isPageDescriptionVisible == value) return;
                this._isPageDescriptionVisible = value;
                OnPropertyChanged(() => IsPageDescriptionVisible);
            }
        }

        bool _isControlNameVisible = false;
        public bool IsControlNameVisible
        {
            get { return this._isControlNameVisible; }
            set
            {
                if (this._isControlNameVisible == value)
                    return;
                this._isControlNameVisible = value;
                OnPropertyChanged(() => IsControlNameVisible);
            }
        }

        bool _isControlCategoryVisible = false;
        public bool IsControlCategoryVisible
        {
            get { return this._isControlCategoryVisible; }
            set
            {
                if (this._isControlCategoryVisible == value)
                    return;
                this._isControlCategoryVisible = value;
                OnPropertyChanged(() => IsControlCategoryVisible);
            }
        }

        bool _isControlFolderVisible = false;
        public bool IsControlFolderVisible
        {
            get { return this._isControlFolderVisible; }
            set
            {
                if (this._isControlFolderVisible == value)
                    return;
                this._isControlFolderVisible = value;
                OnPropertyChanged(() => IsControlFolderVisible);
            }
        }

        bool _isControlConfigFilenameVisible = false;
        public bool IsControlConfigFilenameVisible
        {
            get { return this._isControlConfigFilenameVisible; }
            set
            {
                if (this._isControlConfigFilenameVisible == value)
                    return;
                this._isControlConfigFilenameVisible = value;
                OnPropertyChanged(() => IsControlConfigFilenameVisible);
            }
        }

        bool _isControlFilenameVisible = false;
        public bool IsControlFilenameVisible
        {
            get { return this._isControlFilenameVisible; }
            set
            {
                if (this._isControlFilenameVisible == value) return;
                this._isControlFilenameVisible = value;
                OnPropertyChanged(() => IsControlFilenameVisible);
            }
        }

        bool _isControlOwnerVisible = false;
        public bool IsControlOwnerVisible
        {
            get { return this._isControlOwnerVisible; }
            set
            {
                if (this._isControlOwnerVisible == value)
                    return;
                this._isControlOwnerVisible = value;
                OnPropertyChanged(() => IsControlOwnerVisible);
            }
        }

        bool _isControlShortDescriptionVisible = false;
        public bool IsControlShortDescriptionVisible
        {
            get { return this._isControlShortDescriptionVisible; }
            set
            {
                if (this._isControlShortDescriptionVisible == value)
                    return;
                this._isControlShortDescriptionVisible = value;
                OnPropertyChanged(() => IsControlShortDescriptionVisible);
            }
        }

        bool _isPropertyLabelVisible = false;
        public bool IsPropertyLabelVisible
        {
            get { return this._isPropertyLabelVisible; }
            set
            {
                if (this._isPropertyLabelVisible == value)
                    return;
                this._isPropertyLabelVisible = value;
                OnPropertyChanged(() => IsPropertyLabelVisible);
            }
        }

        bool _isPropertyCategoryVisible = false;
        public bool IsPropertyCategoryVisible
        {
            get { return this._isPropertyCategoryVisible; }
            set
            {
                if (this._isPropertyCategoryVisible == value)
                    return;
                this._isPropertyCategoryVisible = value;
                OnPropertyChanged(() => IsPropertyCategoryVisible);
            }
        }

        bool _isPropertyValueVisible = false;
        public bool IsPropertyValueVisible
        {
            get { return this._isPropertyValueVisible; }
            set
            {
                if (this._isPropertyValueVisible == value)
                    return;
                this._isPropertyValueVisible = value;
                OnPropertyChanged(() => IsPropertyValueVisible);
            }
        }

        bool _isPropertyBindingExpressionVisible = false;
        public bool IsPropertyBindingExpressionVisible
        {
            get { return this._isPropertyBindingExpressionVisible; }
            set
            {
                if (this._isPropertyBindingExpressionVisible == value)
                    return;
                this._isPropertyBindingExpressionVisible = value;
                OnPropertyChanged(() => IsPropertyBindingExpressionVisible);
            }
        }

        bool _isPropertyDefaultVisible = false;
        public bool IsPropertyDefaultVisible
        {
            get { return this._isPropertyDefaultVisible; }
            set
            {
                if (this._isPropertyDefaultVisible == value)
                    return;
                this._isPropertyDefaultVisible = value;
                OnPropertyChanged(() => IsPropertyDefaultVisible);
            }
        }

        string _controlDescription;
        public string ControlDescription
        {
            get { return this._controlDescription; }
            set
            {
                // Ordinal comparison. A null description and an empty one are different values
                // here.
                if (string.Equals(this._controlDescription, value, StringComparison.Ordinal)) return;
                this._controlDescription = value;
                OnPropertyChanged(() => ControlDescription);
            }
        }

        bool _isMessageTypeVisible = false;
        public bool IsMessageTypeVisible
        {
            get { return this._isMessageTypeVisible; }
            set
            {
                if (this._isMessageTypeVisible == value)
                    return;
                this._isMessageTypeVisible = value;
                OnPropertyChanged(() => IsMessageTypeVisible);
            }
        }

        bool _isMessageSubTypeVisible = false;
        public bool IsMessageSubTypeVisible
        {
            get { return this._isMessageSubTypeVisible; }
            set
            {
                if (this._isMessageSubTypeVisible == value)
                    return;
                this._isMessageSubTypeVisible = value;
                OnPropertyChanged(() => IsMessageSubTypeVisible);
            }
        }

        bool _isMessageTextVisible = false;
        public bool IsMessageTextVisible
        {
            get { return this._isMessageTextVisible; }
            set
            {
                if (this._isMessageTextVisible == value)
                    return;
                this._isMessageTextVisible = value;
                OnPropertyChanged(() => IsMessageTextVisible);
            }
        }

        bool _isMessageFolderVisible = false;
        public bool IsMessageFolderVisible
        {
            get { return this._isMessageFolderVisible; }
            set
            {
                if (this._isMessageFolderVisible == value)
                    return;
                this._isMessageFolderVisible = value;
                OnPropertyChanged(() => IsMessageFolderVisible);
            }
        }

        bool _isMessageFilenameVisible = false;
        public bool IsMessageFilenameVisible
        {
            get { return this._isMessageFilenameVisible; }
            set
            {
                if (this._isMessageFilenameVisible == value)
                    return;
                this._isMessageFilenameVisible = value;
                OnPropertyChanged(() => IsMessageFilenameVisible);
            }
        }

        bool _isMessageSenderVisible = false;
        public bool IsMessageSenderVisible
        {
            get { return this._isMessageSenderVisible; }
            set
            {
                if (this._isMessageSenderVisible == value)
                    return;
                this._isMessageSenderVisible = value;
                OnPropertyChanged(() => IsMessageSenderVisible);
            }
        }

        bool _isMessageTimestampVisible = false;
        public bool IsMessageTimestampVisible
        {
            get { return this._isMessageTimestampVisible; }
            set
            {
                if (this._isMessageTimestampVisible == value)
                    return;
                this._isMessageTimestampVisible = value;
                OnPropertyChanged(() => IsMessageTimestampVisible);
            }
        }

        bool _isDataPointWritesEnabled = false;
        public bool IsDataPointWritesEnabled
        {
            get { return this._isDataPointWritesEnabled; }
            set
            {
                if (this._isDataPointWritesEnabled == value)
                    return;
                this._isDataPointWritesEnabled = value;
                OnPropertyChanged(() => IsDataPointWritesEnabled);
            }
        }

        /// <summary>
        /// Stored and notified like the other flags. Any suspension is left to the listeners of
        /// this property.
        /// </summary>
        bool _dataHubSuspendDesignModeUpdates = false;
        /// <summary>
        /// Flag for DataHub to watch for state changes (generally rather than individual states) when
        /// performing operations that are known in advance to trigger large bursts of state changes
        /// e.g. 'transitions' with many events i.e. property changes, connects and disconnects etc.
        /// </summary>
        public bool DataHubSuspendDesignModeUpdates
        {
            get { return this._dataHubSuspendDesignModeUpdates; }
            set
            {
                // Only actual transitions raise a notification, so setting true twice before a
                // burst does not raise twice.
                if (this._dataHubSuspendDesignModeUpdates == value) return;
                this._dataHubSuspendDesignModeUpdates = value;
                OnPropertyChanged(() => DataHubSuspendDesignModeUpdates);
            }
        }

        bool _isTraceLoggingEnabled;
        public bool IsTraceLoggingEnabled
        {
            get
            {
                // Every read refreshes the field from Trace.TraceLoggingIsEnabled. The setter only
                // changes the cached copy and raises a notification. Assigning a value does not
                // switch tracing on or off, and the next read returns the Trace state again.
                _isTraceLoggingEnabled = Trace.TraceLoggingIsEnabled;
                return _isTraceLoggingEnabled;
            }
            set
            {
                // This compares against the cached field, which only holds the Trace state as of
                // the last read.
                if (_isTraceLoggingEnabled == value) return;

                _isTraceLoggingEnabled = value;
                OnPropertyChanged(() => IsTraceLoggingEnabled);
            }
        }

        /// <summary>
        /// Starts at the default value of EditorModes until it is first assigned.
        /// </summary>
        EditorModes _currentEditorMode;
        /// <summary>
        /// Indicates which mode the editor is currently using - Login, Run, Design
        /// </summary>
        public EditorModes CurrentEditorMode
        {
            get { return this._currentEditorMode; }
            set
            {
                if (this._currentEditorMode == value) return;
                // Four properties are derived from the editor mode and have no setters of their
                // own. These notifications are their only update path. Any new property computed
                // from CurrentEditorMode must also be raised here, or its bindings go stale.
                this._currentEditorMode = value;
                OnPropertyChanged(() => IsDesignMode);
                OnPropertyChanged(() => IsLoginOrDesignMode);
                OnPropertyChanged(() => IsRunOrKioskMode);
                OnPropertyChanged(() => IsDesignRunOrKioskMode);
                OnPropertyChanged(() => CurrentEditorMode);
            }
        }

        bool _showBanners;
        /// <summary>
        /// Flag to show/hide 'global' banners (Login / Design)
        /// </summary>
        public bool ShowBanners
        {
            get { return this._showBanners; }
            set
            {
                if (this._showBanners == value) return;
                this._showBanners = value;
                OnPropertyChanged(() => ShowBanners);
            }
        }

        public bool ShowPageInformationToggleButton
        {
            // The getter does not return the last assigned value. Every read overwrites the field
            // from the "WebDesignMode_EditPage" web permission. A value assigned through the
            // setter only lasts until the next read, so the permission always decides what
            // bindings see.
            get {
                // #3016 2019-02-02
                // NewUI: (Integrator) User permissions must be able to globally disable the Page Information Toggle Button from the top task bar.
                if (!PermissionManagement.HasWebPermission("WebDesignMode_EditPage"))
                {
                    _showPageInformationToggleButton = false;
                }
                else
                {
                    _showPageInformationToggleButton = true;
                }
                return _showPageInformationToggleButton;
            }
            set
            {
                // This compares against the field, not the getter. A stored value that differs
                // from the current permission can still raise a notification, and the next read
                // then replaces it with the permission result.
                if (_showPageInformationToggleButton == value) return;

                _showPageInformationToggleButton = value;
                OnPropertyChanged(() => ShowPageInformationToggleButton);
            }
        }

        bool _showPageInformationBubble = false;
        /// <summary>
        /// Flag to show/hide the Page Information Pane
        /// </summary>
        public bool ShowPageInformationBubble
        {
            get { return this._showPageInformationBubble; }
            set
            {
                if (this._showPageInformationBubble == value) return;
                this._showPageInformationBubble = value;
                OnPropertyChanged(() => ShowPageInformationBubble);
            }
        }

        bool _isElementLocked = false;
        public bool IsElementLocked
        {
            get { return this._isElementLocked; }
            set
            {
                if (this._isElementLocked == value) return;
                this._isElementLocked = value;
                OnPropertyChanged(() => IsElementLocked);
            }
        }

        bool _isElementFitToPage = false;
        public bool IsElementFitToPage
        {
            get { return this._isElementFitToPage; }
            set
            {
                if (this._isElementFitToPage == value) return;
                this._isElementFitToPage = value;
                OnPropertyChanged(() => IsElementFitToPage);
            }
        }

        /// <summary>
        /// Derived from CurrentEditorMode. Its change notification is raised only by the
        /// CurrentEditorMode setter.
        /// </summary>
        public bool IsDesignMode { get { return this.CurrentEditorMode == EditorModes.Design; } }
        public bool IsLoginOrDesignMode
        {
            get
            {
                // True in LOGIN and DESIGN_MODE. Any other mode, including one added to
                // EditorModes later, gives false.
                return this.CurrentEditorMode == EditorModes.Login ||
                    this.CurrentEditorMode == EditorModes.Design;
            }
        }
        public bool IsRunOrKioskMode
        {
            get
            {
                // True in KIOSK_MODE and RUN_MODE only.
                return this.CurrentEditorMode == EditorModes.Kiosk ||
                    this.CurrentEditorMode == EditorModes.Run;
            }
        }
        public bool IsDesignRunOrKioskMode
        {
            get
            {
                // True in every mode listed here and false for LOGIN. Any other EditorModes value
                // also gives false.
                return this.CurrentEditorMode == EditorModes.Design
                    || this.CurrentEditorMode == EditorModes.Kiosk
                    || this.CurrentEditorMode == EditorModes.Run;
            }
        }


        List<ZoomPercentModel> _zoomPercentList;
        public List<ZoomPercentModel> ZoomPercentList
        {
            get { return this._zoomPercentList; }
            set
            {
                // Replacing the whole list raises a notification. Changes inside the list raise
                // none, because a List has no change events.
                if (Equals(this._zoomPercentList, value)) return;
                this._zoomPercentList = value;
                OnPropertyChanged(() => ZoomPercentList);
            }
        }

        /// <summary>
        /// List of 'groups' for use in Page Explorer GroupBy operations
        /// </summary>
        List<GroupPagesBy> _pageExplorerGroupingList;
        public List<GroupPagesBy> PageExplorerGroupingList
        {
            get { return this._pageExplorerGroupingList; }
            set
            {
                // A List has no change events. To refresh the bindings, assign a new list.
                if (Equals(this._pageExplorerGroupingList, value)) return;
                this._pageExplorerGroupingList = value;
                OnPropertyChanged(() => PageExplorerGroupingList);
            }
        }

        GroupPagesBy _pageExplorerGroupingSelectedItem;
        /// <summary>
        /// Stores the current grouping selection for use in Page Explorer GroupBy operations
        /// </summary>
        public GroupPagesBy PageExplorerGroupingSelectedItem
        {
            get { return this._pageExplorerGroupingSelectedItem; }
            set
            {
                // Compared with ==, like the other grouping selections.
                if (this._pageExplorerGroupingSelectedItem == value) return;
                this._pageExplorerGroupingSelectedItem = value;
                OnPropertyChanged(() => PageExplorerGroupingSelectedItem);
            }
        }

        /// <summary>
        /// Stores the current grouping selection for use in Control Explorer GroupBy operations
        /// </summary>
        GroupControlsBy _controlExplorerGroupingSelectedItem;
        public GroupControlsBy ControlExplorerGroupingSelectedItem
        {
            get { return this._controlExplorerGroupingSelectedItem; }
            set
            {
                if (this._controlExplorerGroupingSelectedItem == value) return;
                this._controlExplorerGroupingSelectedItem = value;
                OnPropertyChanged(() => ControlExplorerGroupingSelectedItem);
            }
        }

        /// <summary>
        /// Stores the current grouping selection for use in Property Explorer GroupBy operations
        /// </summary>
        GroupPropertiesBy _propertyExplorerGroupingSelectedItem;
        public GroupPropertiesBy PropertyExplorerGroupingSelectedItem
        {
            get { return this._propertyExplorerGroupingSelectedItem; }
            set
            {
                if (this._propertyExplorerGroupingSelectedItem == value) return;
                this._propertyExplorerGroupingSelectedItem = value;
                OnPropertyChanged(() => PropertyExplorerGroupingSelectedItem);
            }
        }

        /// <summary>
        /// List of 'groups' for use in Control Explorer GroupBy operations
        /// </summary>
        List<GroupControlsBy> _controlExplorerGroupingList;
        public List<GroupControlsBy> ControlExplorerGroupingList
        {
            get { return this._controlExplorerGroupingList; }
            set
            {
                // A List has no change events. Assign a new list to refresh the bindings.
                if (Equals(this._controlExplorerGroupingList, value)) return;
                this._controlExplorerGroupingList = value;
                OnPropertyChanged(() => ControlExplorerGroupingList);
            }
        }

        /// <summary>
        /// List of 'groups' for use in Property Explorer GroupBy operations
        /// </summary>
        List<GroupPropertiesBy> _propertyExplorerGroupingList;
        public List<GroupPropertiesBy> PropertyExplorerGroupingList
        {
            get { return this._propertyExplorerGroupingList; }
            set
            {
                // A List has no change events. Assign a new list to refresh the bindings.
                if (Equals(this._propertyExplorerGroupingList, value)) return;
                this._propertyExplorerGroupingList = value;
                OnPropertyChanged(() => PropertyExplorerGroupingList);
            }
        }

        ZoomPercentModel _selectedZoomPercent;
        /// <summary>
        /// Stores the current selection for use in Zoom operations
        /// </summary>
        public ZoomPercentModel SelectedZoomPercent
        {
            get { return this._selectedZoomPercent; }
            set
            {
                // Uses Equals, so the zoom model type's own equality decides whether a different
                // instance counts as a change.
                if (Equals(this._selectedZoomPercent, value)) return;
                this._selectedZoomPercent = value;
                OnPropertyChanged(() => SelectedZoomPercent);
            }
        }

        /// <summary>
        /// Null means the drawing surface has not been entered yet. Code that reads this must
        /// handle null before using the position.
        /// </summary>
        Point? _drawingSurfaceLastMousePosition;
        /// <summary>
        /// A point denoting the last captured MouseMove position over the Drawing Surface or null in the case that
        /// the surface has not been entered
        /// </summary>
        public Point? DrawingSurfaceLastMousePosition
        {
            get { return this._drawingSurfaceLastMousePosition; }
            set
            {
                // The comparison is between nullable Points. Null equals null, null never equals a
                // real point, and two points are equal only when both X and Y match exactly.
                if (this._drawingSurfaceLastMousePosition == value) return;
                this._drawingSurfaceLastMousePosition = value;
                OnPropertyChanged(() => DrawingSurfaceLastMousePosition);
            }
        }

        Point? _zoomFocalPoint;
        public Point? ZoomFocalPoint
        {
            get { return this._zoomFocalPoint; }
            set
            {
                // Same nullable comparison as DrawingSurfaceLastMousePosition. Clearing the focal
                // point to null raises a notification only if a point was set.
                if (this._zoomFocalPoint == value) return;
                this._zoomFocalPoint = value;
                OnPropertyChanged(() => ZoomFocalPoint);
            }
        }

        /// <summary>
        /// Remains bindable even though it is marked deprecated. It still raises notifications like
        /// the active toolbars.
        /// </summary>
        bool _isStandardToolbarVisible = false;
        /// <summary>
        /// Flag to control visibility of the standard toolbar - this is now deprecated 2016-03-29
        /// used to expose many often-used commands
        /// </summary>
        public bool IsStandardToolbarVisible
        {
            get { return this._isStandardToolbarVisible; }
            set
            {
                if (this._isStandardToolbarVisible == value) return;
                this._isStandardToolbarVisible = value;
                OnPropertyChanged(() => IsStandardToolbarVisible);
            }
        }

        bool _isLanguageToolbarVisible = false;
        /// <summary>
        /// Flag to control visibility of the language toolbar - this is now deprecated 2016-03-29
        /// used to enable (if appropriate) full multi-language support for the user interface
        /// </summary>
        public bool IsLanguageToolbarVisible
        {
            get { return this._isLanguageToolbarVisible; }
            set
            {
                if (this._isLanguageToolbarVisible == value) return;
                this._isLanguageToolbarVisible = value;
                OnPropertyChanged(() => IsLanguageToolbarVisible);
            }
        }

        bool _isFormattingToolbarVisible = false;
        /// <summary>
        /// Flag to control visibility of the formatting toolbar - this is now deprecated 2016-03-29
        /// used to apply text and font formatting to controls from within the 'sidebars'
        /// </summary>
        public bool IsFormattingToolbarVisible
        {
            get { return this._isFormattingToolbarVisible; }
            set
            {
                if (this._isFormattingToolbarVisible == value) return;
                this._isFormattingToolbarVisible = value;
                OnPropertyChanged(() => IsFormattingToolbarVisible);
            }
        }

        bool _isDrawingToolbarVisible = false;
        /// <summary>
        /// Flag to control visibility of the drawing toolbar - this is now deprecated 2016-03-29.
        /// Used to add new controls from the parts collection to the current page
        /// </summary>
        public bool IsDrawingToolbarVisible
        {
            get { return this._isDrawingToolbarVisible; }
            set
            {
                if (this._isDrawingToolbarVisible == value) return;
                this._isDrawingToolbarVisible = value;
                OnPropertyChanged(() => IsDrawingToolbarVisible);
            }
        }

        bool _isArrangingToolbarVisible = false;
        /// <summary>
        /// Flag to control visibility of the arranging toolbar - this is now deprecated 2016-03-29.
        /// used to modify the location and z-order of controls on the drawing surface
        /// </summary>
        public bool IsArrangingToolbarVisible
        {
            get { return this._isArrangingToolbarVisible; }
            set
            {
                if (this._isArrangingToolbarVisible == value) return;
                this._isArrangingToolbarVisible = value;
                OnPropertyChanged(() => IsArrangingToolbarVisible);
            }
        }

        bool _isZoomToolbarVisible = false;
        /// <summary>
        /// Flag to control visibility of the zoom toolbar - this is now deprecated 2016-03-29. Used to control 
        /// zoom and magnification levels and toggle focal point locations
        /// </summary>
        public bool IsZoomToolbarVisible
        {
            get { return this._isZoomToolbarVisible; }
            set
            {
                if (this._isZoomToolbarVisible == value) return;
                this._isZoomToolbarVisible = value;
                OnPropertyChanged(() => IsZoomToolbarVisible);
            }
        }

        bool _isPageToolbarVisible = false;
        public bool IsPageToolbarVisible
        {
            get { return this._isPageToolbarVisible; }
            set
            {
                if (this._isPageToolbarVisible == value) return;
                this._isPageToolbarVisible = value;
                OnPropertyChanged(() => IsPageToolbarVisible);
            }
        }

        bool _isDataToolbarVisible = false;
        public bool IsDataToolbarVisible
        {
            get { return this._isDataToolbarVisible; }
            set
            {
                if (this._isDataToolbarVisible == value) return;
                this._isDataToolbarVisible = value;
                OnPropertyChanged(() => IsDataToolbarVisible);
            }
        }

        bool _isToolsToolbarVisible = false;
        public bool IsToolsToolbarVisible
        {
            get { return this._isToolsToolbarVisible; }
            set
            {
                if (this._isToolsToolbarVisible == value) return;
                this._isToolsToolbarVisible = value;
                OnPropertyChanged(() => IsToolsToolbarVisible);
            }
        }

        bool _isControlToolbarVisible = false;
        public bool IsControlToolbarVisible
        {
            get { return this._isControlToolbarVisible; }
            set
            {
                if (this._isControlToolbarVisible == value) return;
                this._isControlToolbarVisible = value;
                OnPropertyChanged(() => IsControlToolbarVisible);
            }
        }

        bool _isFocalPointOn = false;
        public bool IsFocalPointOn
        {
            get { return this._isFocalPointOn; }
            set
            {
                if (this._isFocalPointOn == value) return;
                this._isFocalPointOn = value;
                OnPropertyChanged(() => IsFocalPointOn);
            }
        }

        /// <summary>
        /// This is separate from UseKioskViewInRunMode. The init parameter override applies only to
        /// that option, not to this one.
        /// </summary>
        bool _isUseKioskViewEnabled = false;
        public bool IsUseKioskViewEnabled
        {
            get { return this._isUseKioskViewEnabled; }
            set
            {
                if (this._isUseKioskViewEnabled == value) return;
                this._isUseKioskViewEnabled = value;
                OnPropertyChanged(() => IsUseKioskViewEnabled);
            }
        }

        /// <summary>
        /// The element the parameter picker is writing into. It is null when no picker target has
        /// been chosen.
        /// </summary>
        DynamicElement _parameterPickerTargetDynamicElement = null;
        public DynamicElement ParameterPickerTargetDynamicElement
        {
            get { return this._parameterPickerTargetDynamicElement; }
            set
            {
                if (Equals(this._parameterPickerTargetDynamicElement, value)) return;
                this._parameterPickerTargetDynamicElement = value;
                OnPropertyChanged(() => ParameterPickerTargetDynamicElement);
            }
        }

        /// <summary>
        /// Starts at the origin (0, 0) rather than null. Unlike the other stored positions, this
        /// one can never be empty.
        /// </summary>
        Point _parameterPickerContextMenuSavedMouseEventArgs = new Point(0, 0);
        public Point ParameterPickerContextMenuSavedMouseEventArgs
        {
            get { return this._parameterPickerContextMenuSavedMouseEventArgs; }
            set
            {
                // Point.Equals compares X and Y as doubles. A position that differs only by a tiny
                // fraction still counts as a change.
                if (Point.Equals(this._parameterPickerContextMenuSavedMouseEventArgs, value)) return;
                this._parameterPickerContextMenuSavedMouseEventArgs = value;
                OnPropertyChanged(() => ParameterPickerContextMenuSavedMouseEventArgs);
            }
        }

        /// <summary>
        /// The Option attributes group the user options by section name. Those names are plain
        /// strings, so renaming one moves the option to another section.
        /// </summary>
        bool _zoomOnSelectedControl = false;
        /// <summary>
        /// Design mode option - zoom on the selected control
        /// </summary>
        [Option("DesignMode")]
        public bool ZoomOnSelectedControl
        {
            get { return this._zoomOnSelectedControl; }
            set
            {
                if (this._zoomOnSelectedControl == value) return;
                this._zoomOnSelectedControl = value;
                OnPropertyChanged(() => ZoomOnSelectedControl);
            }
        }

        /// <summary>
        /// Design mode option - confirm locking a group if one of its children is locked
        /// </summary>
        [Option("Warnings")]
        public bool ConfirmLockGroupIfChildIsLocked = true;

        bool _showUngroupReminder = false;
        /// <summary>
        /// Design mode option - show/hide warnings for attempts to 'directly' manipulate locked child items
        /// </summary>
        [Option("Warnings")]
        public bool ShowUngroupReminder
        {
            get { return this._showUngroupReminder; }
            set
            {
                if (this._showUngroupReminder == value) return;
                this._showUngroupReminder = value;
                OnPropertyChanged(() => ShowUngroupReminder);
            }
        }

        bool _showPageExplorerErrorIndicator = false;
        /// <summary>
        /// Design mode option - show/hide highlighting for pages with errors in the Page Explorer
        /// </summary>
        [Option("PageExplorer")]
        public bool ShowPageExplorerErrorIndicator
        {
            get { return this._showPageExplorerErrorIndicator; }
            set
            {
                if (this._showPageExplorerErrorIndicator == value) return;
                this._showPageExplorerErrorIndicator = value;
                OnPropertyChanged(() => ShowPageExplorerErrorIndicator);
            }
        }

        bool _showPageExplorerActionButton = false;
        /// <summary>
        /// Design mode option - show/hide errors for pages with errors
        /// </summary>
        [Option("PageExplorer")]
        public bool ShowPageExplorerActionButton
        {
            get { return this._showPageExplorerActionButton; }
            set
            {
                if (this._showPageExplorerActionButton == value) return;
                this._showPageExplorerActionButton = value;
                OnPropertyChanged(() => ShowPageExplorerActionButton);
            }
        }

        bool _showControlExplorerErrorIndicator = false;
        /// <summary>
        /// Design mode option - show/hide highlighting for controls with errors in the Control Explorer
        /// </summary>
        [Option("ControlExplorer")]
        public bool ShowControlExplorerErrorIndicator
        {
            get { return this._showControlExplorerErrorIndicator; }
            set
            {
                if (this._showControlExplorerErrorIndicator == value) return;
                this._showControlExplorerErrorIndicator = value;
                OnPropertyChanged(() => ShowControlExplorerErrorIndicator);
            }
        }

        bool _showControlExplorerActionButton = false;
        /// <summary>
        /// Design mode option - show/hide errors for controls with errors
        /// </summary>
        [Option("ControlExplorer")]
        public bool ShowControlExplorerActionButton
        {
            get { return this._showControlExplorerActionButton; }
            set
            {
                if (this._showControlExplorerActionButton == value) return;
                this._showControlExplorerActionButton = value;
                OnPropertyChanged(() => ShowControlExplorerActionButton);
            }
        }

        bool _showControlDescriptionsInPropertyExplorer = false;
        /// <summary>
        /// Design mode option - show/hide control descriptions in the Property Explorer
        /// </summary>
        [Option("PropertyExplorer")]
        public bool ShowControlDescriptionsInPropertyExplorer
        {
            get { return this._showControlDescriptionsInPropertyExplorer; }
            set
            {
                if (this._showControlDescriptionsInPropertyExplorer == value) return;
                this._showControlDescriptionsInPropertyExplorer = value;
                OnPropertyChanged(() => ShowControlDescriptionsInPropertyExplorer);
            }
        }

        bool _showPropertyExplorerErrorIndicator = false;
        /// <summary>
        /// Design mode option - show/hide highlighting for controls with errors in the Property Explorer
        /// </summary>
        [Option("PropertyExplorer")]
        public bool ShowPropertyExplorerErrorIndicator
        {
            get { return this._showPropertyExplorerErrorIndicator; }
            set
            {
                if (this._showPropertyExplorerErrorIndicator == value) return;
                this._showPropertyExplorerErrorIndicator = value;
                OnPropertyChanged(() => ShowPropertyExplorerErrorIndicator);
            }
        }

        bool _showPropertyExplorerBindingTypeIcon = false;
        /// <summary>
        /// Design mode option - show/hide binding type in the icon in group rows in the Property Explorer
        /// </summary>
        [Option("PropertyExplorer")]
        public bool ShowPropertyExplorerBindingTypeIcon
        {
            get { return this._showPropertyExplorerBindingTypeIcon; }
            set
            {
                if (this._showPropertyExplorerBindingTypeIcon == value) return;
                this._showPropertyExplorerBindingTypeIcon = value;
                OnPropertyChanged(() => ShowPropertyExplorerBindingTypeIcon);
            }
        }

        bool _showPropertyExplorerParameterNameAndTargetPathColumns = false;
        /// <summary>
        /// Design mode option - show/hide columns for parameter name and target path in the Property Explorer
        /// </summary>
        [Option("PropertyExplorer")]
        public bool ShowPropertyExplorerParameterNameAndTargetPathColumns
        {
            get { return this._showPropertyExplorerParameterNameAndTargetPathColumns; }
            set
            {
                if (this._showPropertyExplorerParameterNameAndTargetPathColumns == value) return;
                this._showPropertyExplorerParameterNameAndTargetPathColumns = value;
                OnPropertyChanged(() => ShowPropertyExplorerParameterNameAndTargetPathColumns);
            }
        }

        bool _showPropertyExplorerBindingTypeColumns = false;
        /// <summary>
        /// Design mode option - show/hide columns for binding type in the Property Explorer
        /// </summary>
        [Option("PropertyExplorer")]
        public bool ShowPropertyExplorerBindingTypeColumns
        {
            get { return this._showPropertyExplorerBindingTypeColumns; }
            set
            {
                if (this._showPropertyExplorerBindingTypeColumns == value) return;
                this._showPropertyExplorerBindingTypeColumns = value;
                OnPropertyChanged(() => ShowPropertyExplorerBindingTypeColumns);
            }
        }

        bool _showPropertyExplorerEditorTypeColumns = false;
        /// <summary>
        /// Design mode option - show/hide columns for editor type in the Property Explorer
        /// </summary>
        [Option("PropertyExplorer")]
        public bool ShowPropertyExplorerEditorTypeColumns
        {
            get { return this._showPropertyExplorerEditorTypeColumns; }
            set
            {
                if (this._showPropertyExplorerEditorTypeColumns == value) return;
                this._showPropertyExplorerEditorTypeColumns = value;
                OnPropertyChanged(() => ShowPropertyExplorerEditorTypeColumns);
            }
        }

        /// <summary>
        /// Design mode option - show/hide common parameters
        /// </summary>
        bool _showCommonParameters = false;
        /// <summary>
        /// Filtering precedence: ShowHiddenParameters overrides ShowOnlyParametersWithErrors, which
        /// overrides this option. Applying that precedence is left to the code that reads these
        /// flags.
        /// </summary>
        [Option("PropertyExplorer")]
        public bool ShowCommonParameters
        {
            get { return this._showCommonParameters; }
            set
            {
                if (this._showCommonParameters == value) return;
                this._showCommonParameters = value;
                OnPropertyChanged(() => ShowCommonParameters);
            }
        }

        /// <summary>
        /// Design mode option - show/hide hidden parameters (WPF troubleshooting usage only) - takes precedence over ShowOnlyParametersWithErrors
        /// </summary>
        bool _showHiddenParameters = false;
        /// <summary>
        /// The Option attribute also names the "CanTroubleshoot" permission for this entry.
        /// </summary>
        [Option("PropertyExplorer", Permissions = "CanTroubleshoot")]
        public bool ShowHiddenParameters
        {
            get { return this._showHiddenParameters; }
            set
            {
                if (this._showHiddenParameters == value) return;
                this._showHiddenParameters = value;
                OnPropertyChanged(() => ShowHiddenParameters);
            }
        }

        /// <summary>
        /// Design mode option - show only parameters with errors - takes precedence over ShowCommonParameters
        /// </summary>
        bool _showOnlyParametersWithErrors = false;
        /// <summary>
        /// Takes precedence over ShowCommonParameters and is itself overridden by
        /// ShowHiddenParameters.
        /// </summary>
        [Option("PropertyExplorer")]
        public bool ShowOnlyParametersWithErrors
        {
            get { return this._showOnlyParametersWithErrors; }
            set
            {
                if (this._showOnlyParametersWithErrors == value) return;
                this._showOnlyParametersWithErrors = value;
                OnPropertyChanged(() => ShowOnlyParametersWithErrors);
            }
        }

        /// <summary>
        /// Design mode option - show/hide tool tips on property group headers in the Property Explorer
        /// </summary>
        bool _showPropertyExplorerGroupHeaderToolTips = false;
        [Option("PropertyExplorer")]
        public bool ShowPropertyExplorerGroupHeaderToolTips
        {
            get { return this._showPropertyExplorerGroupHeaderToolTips; }
            set
            {
                if (this._showPropertyExplorerGroupHeaderToolTips == value) return;
                this._showPropertyExplorerGroupHeaderToolTips = value;
                OnPropertyChanged(() => ShowPropertyExplorerGroupHeaderToolTips);
            }
        }

        bool _includeDrawingSurfaceCommandsOnDynamicElementContextMenu = false;
        /// <summary>
        /// Design mode option - include Drawing Surface commands in the Dynamic Element context menu
        /// </summary>
        [Option("DesignMode")]
        public bool IncludeDrawingSurfaceCommandsOnDynamicElementContextMenu
        {
            get { return this._includeDrawingSurfaceCommandsOnDynamicElementContextMenu; }
            set
            {
                if (this._includeDrawingSurfaceCommandsOnDynamicElementContextMenu == value)
                    return;
                this._includeDrawingSurfaceCommandsOnDynamicElementContextMenu = value;
                OnPropertyChanged(() => IncludeDrawingSurfaceCommandsOnDynamicElementContextMenu);
            }
        }

        [Option("DesignMode")]
        public bool DrawingSurfaceSnapToGrid
        {
            // There is no backing field. The value is always read from the current edit canvas, so
            // CurrentEditCanvas must be non-null whenever this option is read or bound.
            get { return CurrentEditCanvas.IsSnapToGrid(); }

            set
            {
                // The comparison reads the canvas through the getter, so a value that matches the
                // canvas does not run the toggle command.
                if (DrawingSurfaceSnapToGrid == value) return;
                // The command receives the requested value as its parameter. The notification
                // follows it, so bindings re-read the canvas after the command has run.
                CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ToggleSnapToGrid"].Execute(value);
                OnPropertyChanged(() => DrawingSurfaceSnapToGrid);
            }
        }

        [Option("DesignMode")]
        public bool DrawingSurfaceDisplayGridlines
        {
            // Like DrawingSurfaceSnapToGrid, this reads live from the current edit canvas, which
            // must be non-null.
            get { return CurrentEditCanvas.IsGridDisplayed(); }

            set
            {
                if (DrawingSurfaceDisplayGridlines == value) return;
                // Runs the gridlines toggle command with the requested value, then raises a
                // notification so bindings re-read the canvas state.
                CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ToggleGridlines"].Execute(value);
                OnPropertyChanged(() => DrawingSurfaceDisplayGridlines);
            }
        }

        /// <summary>
        /// A plain run mode option. Unlike kiosk view, no init parameter overrides it here.
        /// </summary>
        bool _useFullScreenInRunMode;
        [Option("RunMode")]
        public bool UseFullScreenInRunMode
        {
            get { return this._useFullScreenInRunMode; }
            set
            {
                if (this._useFullScreenInRunMode == value) return;

                this._useFullScreenInRunMode = value;
                OnPropertyChanged(() => UseFullScreenInRunMode);
            }
        }

        /// <summary>
        /// This option is stored as false whenever InitParamSettings.UseKioskView is set, whatever
        /// value is assigned.
        /// </summary>
        bool _useKioskViewInRunMode = false;
		[Option("RunMode")]
		public bool UseKioskViewInRunMode
		{
			get { return _useKioskViewInRunMode; }
			set
			{
				if (_useKioskViewInRunMode == value) return;

				// When the init parameter is set, any assignment that gets past the early return
				// forces the field to false and still raises a notification. The raise is what
				// makes a bound check box read the value back and snap back to unchecked. Without
				// it, the UI would show true while the field holds false.
				if (InitParamSettings.UseKioskView)
				{
					// Dont allow this OPTION to be set if command line or registry entry, is set
					_useKioskViewInRunMode = false;
					// This raises even if the field was already false. The bound control may be
					// showing the rejected value, and it needs the notification to refresh.
					OnPropertyChanged(() => UseKioskViewInRunMode);
				}
				else
				{
					// Otherwise allow the OPTION to be set
					_useKioskViewInRunMode = value;
					OnPropertyChanged(() => UseKioskViewInRunMode);
				}
			}
		}

        /// <summary>
        /// Backing field for ShowPageInformationToggleButton. Its starting value of true is
        /// replaced on the first read of that property.
        /// </summary>
        bool _showPageInformationToggleButton = true;

        /// <summary>
        /// Starts true. The setter can store false regardless of the value assigned when the init
        /// parameter disables the button.
        /// </summary>
        bool _showPageInformationButtonInRunMode = true;

		[Option("RunMode")]
		public bool ShowPageInformationButtonInRunMode
		{
			get { return _showPageInformationButtonInRunMode; }
			set
			{
				if (_showPageInformationButtonInRunMode == value) return;

				// Works the same way as UseKioskViewInRunMode. While DisablePageInformationButton
				// is set, no assignment can turn this option on. Assigning true stores false and
				// raises a notification so the bound control reverts.
				if (InitParamSettings.DisablePageInformationButton)
				{
					// Dont allow this OPTION to be set if command line or registry entry, is set
					_showPageInformationButtonInRunMode = false;
					// The notification is needed here even when nothing changed, so the bound
					// control drops the value that was just refused.
					OnPropertyChanged(() => ShowPageInformationButtonInRunMode);
				}
				else
				{
					// Otherwise allow the OPTION to be set
					_showPageInformationButtonInRunMode = value;
					OnPropertyChanged(() => ShowPageInformationButtonInRunMode);
				}
			}
		}

        bool _includeControlHelpOnDynamicElementContextMenu = false;
        [Option("DesignMode")]
        public bool IncludeControlHelpOnDynamicElementContextMenu
        {
            get { return this._includeControlHelpOnDynamicElementContextMenu; }
            set
            {
                if (this._includeControlHelpOnDynamicElementContextMenu == value) return;
                this._includeControlHelpOnDynamicElementContextMenu = value;
                OnPropertyChanged(() => IncludeControlHelpOnDynamicElementContextMenu);
            }
        }

        /// <summary>
        /// Design mode option - show/hide common parameters from the picker
        /// </summary>
        bool _parameterPickerIncludeCommonParameters = false;
        /// <summary>
        /// Applies to the parameter picker only. The Property Explorer uses ShowCommonParameters
        /// instead.
        /// </summary>
        [Option("DesignModePickersAndBuilders")]
        public bool ParameterPickerIncludeCommonParameters
        {
            get { return this._parameterPickerIncludeCommonParameters; }
            set
            {
                if (this._parameterPickerIncludeCommonParameters == value) return;
                this._parameterPickerIncludeCommonParameters = value;
                OnPropertyChanged(() => ParameterPickerIncludeCommonParameters);
            }
        }

        /// <summary>
        /// Design mode option - enable/disable values filtered to those that match the type of the target parameter in the picker
        /// </summary>
        bool _parameterPickerFilterMatchingType = false;
        /// <summary>
        /// When on, the picker lists only values that match the target parameter's type.
        /// </summary>
        [Option("DesignModePickersAndBuilders")]
        public bool ParameterPickerFilterMatchingType
        {
            get { return this._parameterPickerFilterMatchingType; }
            set
            {
                if (this._parameterPickerFilterMatchingType == value) return;
                this._parameterPickerFilterMatchingType = value;
                OnPropertyChanged(() => ParameterPickerFilterMatchingType);
            }
        }

        public string AppName
        {
            get
            {
                // This reads AssemblyTitleAttribute from the entry assembly. It returns null when
                // the assembly has no title attribute, so bindings must allow an empty name.
                var fvi = Assembly.GetEntryAssembly().GetCustomAttribute<AssemblyTitleAttribute>();
                return fvi != null ? fvi.Title : null;
            }
        }

        /// <summary>
        /// Recomputed on every read. No change notification is ever raised for this property.
        /// </summary>
        public string AppVersion { get { return Valrotia.Version.GetString(); } }

        /// <summary>
        /// Formats the version date with the fixed pattern "yyyy-MM-dd". For example, the ninth of
        /// March in year 2020 gives "2020-03-09", with zero-padded month and day.
        /// </summary>
        public string AppVersionDate { get { return Valrotia.Version.VersionDate.ToString("yyyy-MM-dd"); } }

        #endregion
    }
}
