using Valrotia.NancyApi.Model;
using Newtonsoft.Json;
using NGettext;
using RemoteConfig.Extras;
using RemoteConfig.Xlate;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Schema;

namespace RemoteConfig
{
    public class PersistentWindow : Window, INotifyPropertyChanged, ITranslatable
    {
        private Catalog i18n;
        private List<ListViewPersistor> SavedListViews;
        private string PositionName;

        /// <summary>
        /// Shared by every window. It must be assigned before any window with a position name
        /// closes, because storing the position uses it.
        /// </summary>
        public static ConfigurationSet ConfigSet { get; set; }

        public virtual string TranslationDomain
        {
            get
            {
                return "datahubgui";
            }
        }
        public virtual IEnumerable<string> TranslationDomains { get; }

        public Catalog I18N
        {
            get
            {
                return this.i18n;
            }
            set
            {
                // PropertyChanged is raised only when the catalog actually changes.
                if (!Equals(this.i18n, value))
                {
                    this.i18n = value;
                    this.OnPropertyChanged("I18N");
                }
            }
        }

        private UiConfig UiConfig
        {
            get
            {
                return RemoteConfig.UiConfig.Current;
            }
        }

        private bool IsResizableWidth = true;
        private bool IsResizableHeight = true;

        public event PropertyChangedEventHandler PropertyChanged;

        public PersistentWindow()
        {
            /// These get recalled for every window and result in all windows getting a copy, even if
            /// they never use it.  But it works.
            Loaded += PersistentWindow_Loaded;
            LayoutUpdated += PersistentWindow_LayoutUpdated;
            ContentRendered += PersistentWindow_ContentRendered;
            SavedListViews = new List<ListViewPersistor>();
            UpdateIcon();
        }

        public void UpdateIcon()
        {
            Icon = GetIconFromAboutInfo();
        }

        private ImageSource GetIconFromAboutInfo()
        {
            // The current icon is kept when no icon is configured, or when the configured one
            // fails to decode or convert.
            ImageSource icon = Icon;
            if (UiConfig?.About?.WindowIcon != null)
            {
                try
                {
                    // The configured icon is Base64 image data.
                    byte[] bitmapBytes = System.Convert.FromBase64String(UiConfig.About.WindowIcon);
                    if (bitmapBytes != null && bitmapBytes.Length > 0)
                    {
                        ImageSourceConverter converter = new ImageSourceConverter();
                        icon = (ImageSource)converter.ConvertFrom(bitmapBytes);
                    }
                }
                catch
                { // Don't let the GUI crash just because someone made a bad icon
                }
            }

            return icon;
        }

        private bool HaveInformedWindowParent;

        private void PersistentWindow_ContentRendered(object sender, EventArgs e)
        {
            // we only need this on the first render
            ContentRendered -= PersistentWindow_ContentRendered;
        }

        private void PersistentWindow_LayoutUpdated(object sender, EventArgs e)
        {
            // Unhook once restored. Otherwise every later layout pass would move the window back
            // to the saved spot.
            if (RestoreWindowPosition())
            {
                LayoutUpdated -= PersistentWindow_LayoutUpdated;
            }

            // The main window is told about this child only once, on the first layout pass.
            if (!HaveInformedWindowParent)
            {
                MainWindow.ChildWindowOpened(this);
                HaveInformedWindowParent = true;
            }
        }

        private void PersistentWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // No need to do this ever again.
            Loaded -= PersistentWindow_Loaded;
            // Translation is queued on the dispatcher rather than run inside Loaded. With no
            // catalog yet, one is loaded first, and that load also translates.
            Dispatcher.BeginInvoke((Action)(() =>
            {
                if (I18N == null)
                {
                    TranslationLocaleChanged();
                }
                else
                {
                    TranslateControls();
                }
            }), RemoteConfig.Xlate.Xlate.AsyncPriority);
        }

        public virtual void TranslationLocaleChanged()
        {
            // A catalog is loaded only when the locale folder and selected locale are both set.
            // Otherwise I18N stays null.
            if (UiConfig != null && !string.IsNullOrEmpty(TranslationDomain) && !string.IsNullOrEmpty(RemoteConfig.UiConfig.LocaleFolder) &&
                !string.IsNullOrEmpty(UiConfig.CurrentConfiguration.SelectedLocale))
            {
                I18N = RemoteConfig.Xlate.Xlate.LoadCatalog(TranslationDomain, RemoteConfig.UiConfig.LocaleFolder, UiConfig.CurrentConfiguration.SelectedLocale);
                TranslateControls();
            }
        }

        /// <summary>When overriden in a derived class, is invoked whenever application 
        /// code or internal processes (such as a rebuilding layout pass) call <see cref="System.Windows.Controls.Control.ApplyTemplate"/>. 
        /// In simplest terms, this means the method is called just before a UI element 
        /// displays in an application. For more information, see Remarks.</summary>
        public override void OnApplyTemplate()
        {
            // This is the beginning of window construction - attempts to update the window position after this
            // will be overridden, causing the "jump"/"fly" effect (the window first opens in the wrong place, 
            // then 'flies' to the correct one);  therefore, don't try.
            base.OnApplyTemplate();
        }

        #region - Window lifetime monitoring

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // The parent is told before the position is stored.
            MainWindow.ChildWindowClosed(this);
            StoreWindowPosition();
            base.OnClosing(e);
        }

        #endregion

        /// <summary>
        /// Translation function.  Translate a string into the current user's specified langauge.
        /// </summary>
        /// <param name="str">String to translate</param>
        /// <returns>Translated string</returns>
        public string _(string str)
        {
            return RemoteConfig.UiConfig.TranslateString(str, TranslationDomain);
        }

        public static void TranslateControls(FrameworkElement control, bool isAsync = false)
        {
            // Use a static method on the Persistent Window to enable the translation of non-persistent Window-derived objects.
            PersistentWindow parent = (control is Window ? control : Window.GetWindow(control)) as PersistentWindow;

            // Don't crash every time we're tired and forget to derive a window from the persistent window.
            if (parent != null)
            {
                if (isAsync)
                {
                    // ApplicationIdle runs the translation after pending layout and render work.
                    parent.Dispatcher.BeginInvoke((Action)(() => { parent.TranslateControls((DependencyObject)control); }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                }
                else
                {
                    parent.TranslateControls((DependencyObject)control);
                }
            }
        }

        public void AddListView(ListView control, string columnWidthName, string columnOrderName)
        {
            ListViewPersistor lvp = new ListViewPersistor
            {
                ListViewControl = control,
                ColumnOrderName = columnOrderName,
                ColumnWidthName = columnWidthName
            };
            SavedListViews.Add(lvp);
        }

        public void SetWindowConfiguration(string positionName)
        {
            // This name is the settings key. Without it the window's position is neither stored
            // nor restored.
            PositionName = positionName;
        }

        public void StoreWindowPosition()
        {
            // A minimized window is never saved, so the window never reopens minimized. Without a
            // position name nothing is stored.
            if (!string.IsNullOrEmpty(PositionName) && WindowState != WindowState.Minimized)
            {
                // Saved as "State:Left,Top,Width,Height", e.g. "Maximized:10,20,800,600". A normal
                // window saves its measured size. Otherwise Width and Height are saved, because
                // the measured size of a maximized window is the screen's size and not the size to
                // come back to.
                string pos = string.Format(CultureInfo.InvariantCulture, "{0}:{1},{2},{3},{4}", WindowState, Left, Top, (WindowState == WindowState.Normal ? ActualWidth : Width), (WindowState == WindowState.Normal ? ActualHeight : Height));
                ConfigSet.SetWindowSetting(PositionName, pos);
            }
        }

        public void StoreListViewColumns(ListViewPersistor lvp)
        {
            GridView gv = lvp.ListViewControl.View as GridView;
            double[] widths = gv.Columns.Select(col => col.Width).ToArray();

            string[] names = gv.Columns.Select(col => (col.Header as TextBlock).Text).ToArray();
        }

        /// <summary>
        /// Keep the window bounds within the screen's bounds.  Don't want it off the top, or bottom, or sides.
        /// </summary>
        public void ShiftWindowOntoScreen()
        {
            // The limits are the virtual screen, which spans all monitors. Example: with left 0
            // and width 1920, Left 1500 and Width 800 becomes Left 1120.
            if (Top < SystemParameters.VirtualScreenTop)
            {
                Top = SystemParameters.VirtualScreenTop;
            }
            if (Left < SystemParameters.VirtualScreenLeft)
            {
                Left = SystemParameters.VirtualScreenLeft;
            }
            if (Left + Width > SystemParameters.VirtualScreenLeft + SystemParameters.VirtualScreenWidth)
            {
                Left = SystemParameters.VirtualScreenWidth + SystemParameters.VirtualScreenLeft - Width;
            }
            if (Top + Height > SystemParameters.VirtualScreenTop + SystemParameters.VirtualScreenHeight)
            {
                Top = SystemParameters.VirtualScreenHeight + SystemParameters.VirtualScreenTop - Height;
            }
        }
        public bool RestoreWindowPosition()
        {
            bool success = false;
            // The measured size stays zero until the first layout pass. Returning false here
            // leaves the LayoutUpdated handler hooked so it can try again.
            if (!string.IsNullOrEmpty(PositionName) && ActualWidth != 0 && ActualHeight != 0)
            {
                try
                {
                    // The window can't be shrunk below the size of its first layout.
                    MinWidth = Math.Max(MinWidth, ActualWidth == 0 ? Width : ActualWidth);
                    // Only an unset MinHeight (0 or infinity) is raised. An explicit one is kept.
                    if (MinHeight == 0 || Double.IsInfinity(MinHeight))
                    {
                        MinHeight = Math.Max(MinHeight, ActualHeight == 0 ? Height: ActualHeight);
                    }

                    if (SizeToContent == SizeToContent.Height || SizeToContent == SizeToContent.WidthAndHeight)
                    {
                        // The auto-sized dimension is capped one unit above its measured size.
                        MaxHeight = ActualHeight + 1;
                    }
                    if (SizeToContent == SizeToContent.Width || SizeToContent == SizeToContent.WidthAndHeight)
                    {
                        MaxWidth = ActualWidth + 1;
                    }

                    // There must be a direct property attribute (CanResizeHeight="True") to override resizablity statuses of the parent window.  (Or, MaxWidth/MinWidth trickery).
                    var val = ReadLocalValue(Attached.CanResizeHeightProperty);
                    if (val != DependencyProperty.UnsetValue) 
                    {
                        IsResizableHeight = (bool)val;
                    }
                    val = ReadLocalValue(Attached.CanResizeWidthProperty);
                    if (val != DependencyProperty.UnsetValue)
                    {
                        IsResizableWidth = (bool)val;
                    }

                    if (!IsResizableHeight
                        && SizeToContent != SizeToContent.Height
                        && SizeToContent != SizeToContent.WidthAndHeight)
                    { // it's not resizable
                        // Equal min and max lock the height.
                        MaxHeight = MinHeight;
                    }
                    if (!IsResizableWidth
                        && SizeToContent != SizeToContent.Width
                        && SizeToContent != SizeToContent.WidthAndHeight)
                    {
                        MaxWidth = MinWidth; // it's not resizable
                    }
                    
                    // If neither dimension can resize, the saved state, position and size are not
                    // applied.
                    if ( IsResizableHeight || IsResizableWidth )
                    { // it's resizable
                        // Switched to manual so content sizing does not override the restored
                        // width and height.
                        SizeToContent = SizeToContent.Manual;
                        string pos = ConfigSet.GetWindowSetting(PositionName);
                        if (!string.IsNullOrEmpty(pos))
                        {
                            string stateAsString = null;
                            string actual = null;
                            string[] splitState = pos.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                            // A value with no "State:" part is all coordinates, e.g.
                            // "10,20,800,600", and restores as Normal.
                            if (splitState.Length == 1)
                            {
                                actual = splitState[0];
                            }
                            else
                            {
                                stateAsString = splitState[0];
                                actual = splitState[1];
                            }

                            // Parse state only if valid.
                            WindowState initialState = WindowState.Normal;
                            // A saved Minimized state is ignored and the window opens Normal.
                            if (!string.IsNullOrWhiteSpace(stateAsString) && Enum.TryParse(stateAsString, out WindowState parsedState) && parsedState != WindowState.Minimized)
                            {
                                initialState = parsedState;
                            }
                      
                            // Assign normal values so they provide a sane values for the maximized/minimized state.
                            WindowState = initialState;
                            string[] split = actual.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                            // Missing or unparsable numbers throw. The catch below then returns
                            // false, and the next layout pass tries again.
                            double[] nums = split.Select(x => double.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                            Left = nums[0];
                            Top = nums[1];
                            // A NoResize window keeps its designed size and restores only its
                            // location.
                            if (ResizeMode != ResizeMode.NoResize)
                            {
                                Width = nums[2];
                                Height = nums[3];
                            }

                            // The window may not have been repositioned to a legal area.
                            ShiftWindowOntoScreen();
                        }
                    } // else, leave the window size alone.
                    // Also true when nothing was saved or the window is not resizable, so the
                    // caller stops retrying.
                    success = true;
                }
                catch
                {
                }
            }

            return success;
        }

        public void RestoreListViewColumns(ListViewPersistor lvp)
        {
        }

        public void TranslateControls()
        {
            TranslateControls(this, false);
        }

        public void TranslateControls(DependencyObject rootControl)
        {
            // When set, the list of domains is used instead of the single catalog.
            if (TranslationDomains != null)
            {
                RemoteConfig.Xlate.Xlate.TranslateControlTree(rootControl, TranslationDomains, RemoteConfig.UiConfig.LocaleFolder, UiConfig.CurrentConfiguration.SelectedLocale);
            }
            else
            {
                RemoteConfig.Xlate.Xlate.TranslateControlTree(rootControl, I18N);
            }
        }

        /// <summary>
        /// Reconstructs the context menu from, potentially, resource data.
        /// This is needed to translate menu items (the context menus aren't part of the visual tree until they appear).
        /// </summary>
        /// <param name="menuItem"></param>
        public void TranslateMenu(object menuItem)
        {
            // Context menu items are not in the visual tree until shown. Each item's sub-items are
            // walked depth-first before the item itself is translated.
            if (menuItem is MenuItem)
            {
                foreach (var item in (menuItem as MenuItem).Items.OfType<MenuItem>())
                {
                    TranslateMenu(item);
                    TranslateControls((DependencyObject)item);
                }
            }
        }

        public virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // Copied to a local so an unsubscribe between the null check and the call can't leave
            // it null.
            var propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

    }
}
