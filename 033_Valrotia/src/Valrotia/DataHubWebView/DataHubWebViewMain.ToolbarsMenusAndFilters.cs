/*
 * Builds the editor's control toolbars from the control definitions, keeps the toolbar visibility
 * menus in step with them, builds the parameter picker context menu, and supplies filter and
 * grouping helpers for the explorer grids. The toolbars hang in a fixed chain:
 * ControlToolbarContainer holds a DockPanel, the DockPanel holds a ToolBarTray, the tray holds one
 * ToolBar, and that ToolBar holds one nested ToolBar per category whose Tag is the category text.
 * BuildControlToolbars, BuildMenuItemsForControlToolbars and the visibility transfer all walk that
 * chain. BuildControlToolbars ends a full rebuild by calling BuildMenuItemsForControlToolbars,
 * which writes into the container fields that ForceInitializationOfCertainMenuItems resolves.
 */
using DataHubWebView.Core;
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.DataHubWebView.Literals;
using Valrotia.DataHubWebView.PropertyEditors;
using Valrotia.Helper;
using DataHubWebView;
using Scripting.SSharp.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using MessageBox = System.Windows.MessageBox;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Main user control for web-based interfaces
    /// </summary>
    public partial class DataHubWebViewMain : UserControl,
        IApplication,
        IApplicationConnection,
        IApplicationUserSettings,
        IApplicationMappingServices,
        IApplicationOptions,
        IApplicationDiagnostics,
        IApplicationData,
        global::DataHubWebView.IWebViewMain
    {
        /// <summary>
        /// Has two modes. With setIconSizeOnly true it only resizes the existing buttons to
        /// ControlToolbarIconSize. Otherwise it saves each category's visibility, tears down the
        /// tray, builds a new one from m_AllControls, restores or seeds visibility, and rebuilds
        /// the visibility menus.
        /// </summary>
        private void BuildControlToolbars(bool setIconSizeOnly = false)
        {
            // With no control definitions nothing is resized or cleared, so any toolbars already
            // shown stay as they are.
            if (m_AllControls == null) return;

            // Both casts assume the DockPanel/ToolBarTray layout built further down; any other
            // first child would throw InvalidCastException.
            DockPanel panel = ControlToolbarContainer.Children.Count > 0 ? (DockPanel)ControlToolbarContainer.Children[0] : null;
            ToolBarTray toolbarTray = panel != null ? (ToolBarTray)panel.Children[0] : null;

            if (setIconSizeOnly == true)
            {
                if (toolbarTray != null)
                {
                    // keep this code in synch with 'else' logic below
                    toolbarTray.IsLocked = true;

                    foreach (ToolBar tb in toolbarTray.ToolBars)
                    {
                        // Matches the exact type ToolBar, so only the nested per-category toolbars
                        // are visited and buttons, separators and ToolBar subclasses are skipped.
                        IEnumerable<object> list = tb.Items.Cast<object>().Where(x => x.GetType() == typeof(ToolBar));

                        foreach (ToolBar tbMain in list)
                        {
                            // possible to move button or something that isn't a button to the tbMain container,
                            // so lets check for Button type before casting
                            foreach (System.Windows.Controls.Control control in tbMain.Items)
                            {
                                if (control is Button)
                                {
                                    Button button = control as Button;
                                    // The CommandParameter set during the build is the control's
                                    // config; ResizeControlToolbarButton reads it only when the
                                    // button has no image yet, so a resize alone never reloads
                                    // icons.
                                    EditableObjectConfig eoc = button.CommandParameter as EditableObjectConfig;

                                    // The icon size is cast to int, and the button becomes 6
                                    // larger than it; see ResizeControlToolbarButton.
                                    ResizeControlToolbarButton(eoc, button, (int)ControlToolbarIconSize);
                                } // Button
                            } // for each control on that container's Items
                        } // for each container in tb.Items
                    } // for each item in toolbartray.ToolBars
                } // ok to resize
            } // IconSize option
            else
            {
                // Snapshot of each category's visibility, keyed by the category text in Tag and
                // taken before the old tray is cleared, so a rebuild keeps toolbars the user hid;
                // if two toolbars share a tag the first one's value is kept.
                IDictionary<string, Visibility> toolbarVisibility = new Dictionary<string, Visibility>();

                if (toolbarTray != null)
                {
                    // keep this code in synch with 'if' logic above
                    toolbarTray.IsLocked = true;

                    foreach (ToolBar tb in toolbarTray.ToolBars)
                    {
                        IEnumerable<object> list = tb.Items.Cast<object>().Where(x => x.GetType() == typeof(ToolBar));

                        foreach (ToolBar tbMain in list)
                        {
                            string tag = tbMain.Tag as string;
                            if (!string.IsNullOrEmpty(tag) && !toolbarVisibility.ContainsKey(tag))
                            {
                                toolbarVisibility.Add(tbMain.Tag as string, tbMain.Visibility);
                            }
                        }
                    }
                }

                // Detaches handlers from the old elements before they are dropped from the
                // container.
                foreach (UIElement child in ControlToolbarContainer.FindAllVisualChildren<WrapPanel>(typeof(UIElement), null, false))
                {
                    UnhookAllEvents(child, false);
                }

                ControlToolbarContainer.Children.Clear();

                // A missing resource key gives null here, and the buttons then get no explicit
                // style.
                var buttonstyle = System.Windows.Application.Current.Resources["ToolbarButtonStyle"] as System.Windows.Style;

                // Keeps controls the current layout supports (every control when there is no
                // layout) and drops designer-hidden ones unless the init setting asks to show
                // them. The query is deferred, so it runs again for each category in the loop
                // below.
                var controldefs = m_AllControls.Where(c => ViewModel.CurrentInterfaceLayout == null || ViewModel.CurrentInterfaceLayout.SupportsTargetedPlatforms(c))
                                               .Where(c => InitParamSettings.ShowHiddenControlsInControlExplorer || !c.IsHiddenFromDesigner);
                // One group per Category value; each group key becomes one nested toolbar.
                var toolbardefs = controldefs.GroupBy(c => c.Category).OrderBy(c => c.ToString());

                DockPanel toolbarPanel = new DockPanel();

                ToolBarTray tbt = new ToolBarTray();
                tbt.IsLocked = true; // toolbars cannot be moved
                toolbarPanel.Children.Add(tbt);

                ControlToolbarContainer.Children.Add(toolbarPanel);

                // Every category toolbar is added as an item of this single ToolBar rather than
                // straight to the tray, which is why the walks above look for ToolBar items inside
                // tray toolbars.
                ToolBar toolbarMain = new ToolBar();
                toolbarMain.Name = "toolbar";

                foreach (string category in toolbardefs.Select(g => g.Key))
                {
                    ToolBar tb = new ToolBar();
                    // Spaces and colons become underscores so the category can be used in a Name,
                    // e.g. "Basic Shapes: 2D" gives "ControlToolbar_Basic_Shapes__2D"; Tag keeps
                    // the raw text for visibility keys and menu headers.
                    tb.Name = "ControlToolbar_" + category.Replace(" ", "_").Replace(":", "_");
                    tb.Tag = category;

                    // Buttons within a category are ordered by SortKey, and controls with equal
                    // keys by ControlName.
                    foreach (var control in controldefs.Where(c => c.Category == category).OrderBy(c => c.SortKey).ThenBy(c => c.ControlName))
                    {
                        var b = new Button();

                        Size n = GetDefaultControlSize(control);
                        Point p = GetCenterOfViewableDrawingSurface(!this.m_PlaceControlInCenterOfViewableCanvas);
                        p.X -= n.Width / 2;
                        p.Y -= n.Height / 2;

                        // Clicking runs the canvas command that adds this control to the page; the
                        // same config in CommandParameter is what the resize-only path reads back.
                        b.Command = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ControlExplorer_AddControlFromControlToolbarToPage"];
                        b.CommandParameter = control;
                        b.ToolTip = control.ControlName;
                        b.Tag = control;
                        b.Style = buttonstyle;

                        // The first call on a new button creates its image and starts loading the
                        // icon.
                        ResizeControlToolbarButton(control, b, (int)ControlToolbarIconSize);

                        tb.Items.Add(b);
                    }

                    // A trailing separator is added only to categories that got at least one
                    // button.
                    if (tb.Items.Count > 0)
                    {
                        Separator sep = new Separator();
                        tb.Items.Add(sep);
                    }

                    toolbarMain.Items.Add(tb);
                }

                tbt.ToolBars.Add(toolbarMain);

                // Only the first time the form loads
                if (!m_ControlToolbarsAlreadyBuiltFirstTime)
                {
                    // This control toolbar category is hidden by default
                    EditableObjectConfig list1 = m_AllControls.FirstOrDefault((EditableObjectConfig ec) => ec.CategoryKey == "ECCAT_DTC_Palettes");
                    // The category is found by CategoryKey, but the setting name uses the display
                    // Category, e.g. "CONTROL_TOOLBAR_VISIBILITY_" followed by that text.
                    if (list1 != null)
                    {
                        ApplicationSettingsHelper.InitializeApplicationSetting("CONTROL_TOOLBAR_VISIBILITY_" + list1.Category, false);
                    }

                    // This control toolbar category is hidden by default
                    EditableObjectConfig list2 = m_AllControls.FirstOrDefault((EditableObjectConfig ec) => ec.CategoryKey == "ECCAT_DTC_ProgramBlocks");
                    if (list2 != null)
                    {
                        ApplicationSettingsHelper.InitializeApplicationSetting("CONTROL_TOOLBAR_VISIBILITY_" + list2.Category, false);
                    }

                    // This control toolbar category is hidden by default
                    EditableObjectConfig list3 = m_AllControls.FirstOrDefault((EditableObjectConfig ec) => ec.CategoryKey == "ECCAT_Configuration");
                    if (list3 != null)
                    {
                        ApplicationSettingsHelper.InitializeApplicationSetting("CONTROL_TOOLBAR_VISIBILITY_" + list3.Category, false);
                    }

                    // Runs once the default-hidden settings above have been initialized, and
                    // before the first-build flag is set.
                    RetrieveUserOptions(true);

                    // Later full rebuilds take the else branch and copy visibility from the
                    // snapshot instead of reseeding defaults.
                    m_ControlToolbarsAlreadyBuiltFirstTime = true;
                }
                else
                {
                    // Transfer visibility from the old toolbars to the new ones
                    foreach (ToolBar tb in tbt.ToolBars)
                    {
                        IEnumerable<object> list = tb.Items.Cast<object>().Where(x => x.GetType() == typeof(ToolBar));
                        foreach (ToolBar tbMain in list)
                        {
                            string tag = tbMain.Tag as string;
                            // Categories absent from the snapshot, such as ones that appeared
                            // since the last build, keep the Visible state a new ToolBar starts
                            // with.
                            if (toolbarVisibility.ContainsKey(tag))
                            {
                                tbMain.Visibility = toolbarVisibility[tag];
                            }
                        }
                    }
                }

                // The menu entries hold the toolbar objects as their CommandParameter, so they
                // must be rebuilt after every full rebuild. The resize-only path keeps the same
                // toolbars and skips this.
                BuildMenuItemsForControlToolbars();
            } // full rebuild
        }

        /// <summary>
        /// Reuses an Image already set as the button's content; otherwise it creates one with
        /// high-quality scaling and aliased edges and starts an async load from Folder +
        /// ToolbarImageFileName. It then sizes the button 6 larger than the image, e.g. size 24
        /// gives a 30x30 button holding a 24x24 image. A null button does nothing.
        /// </summary>
        private void ResizeControlToolbarButton(EditableObjectConfig control, Button button, int size)
        {
            if (button != null)
            {
                var img = button.Content as System.Windows.Controls.Image;

                if (img == null)
                {
                    img = new System.Windows.Controls.Image();
                    img.SetValue(RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.HighQuality);
                    img.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);

                    // With no config the image is still created and sized but has no source.
                    if (control != null)
                    {
                        string url = DataHubConnectionController.CreateDynamicURL(control.Folder + control.ToolbarImageFileName);
                        // The URL must be absolute, or the Uri constructor throws
                        // UriFormatException.
                        DataHubHelper.AsyncLoadImage(img, "Source", new Uri(url, UriKind.Absolute), false);
                    }

                    button.Content = img;
                }

                button.Width = size + 6;
                button.Height = size + 6;
                img.Width = size;
                img.Height = size;
            }
        }

        /// <summary>
        /// Looks up the drawing surface and parameter picker context menus from DrawingSurface
        /// resources, then resolves menu items by Tag into fields. Each main menu item it needs is
        /// checked, and a missing one throws, so a wrong Tag in the menu markup fails here and not
        /// later.
        /// </summary>
        private void ForceInitializationOfCertainMenuItems()
        {
            cmDrawingSurface = DrawingSurface.FindResource("cmDrawingSurfaceResource") as ContextMenu;
            // This value is replaced by the lookup at the end of the method, which searches by Tag
            // only.
            cmDrawingSurfaceAddSelectionToContainerMenuContainer = FindMenuByTag(cmDrawingSurface, "cmDrawingSurfaceAddSelectionToContainerMenuContainer", true) as MenuItem;
            cmDrawingSurfaceSelectByControlIdMenuContainer = FindMenuByTag(cmDrawingSurface, "cmDrawingSurfaceSelectByControlIdMenuContainer", true) as MenuItem;
            cmDrawingSurfaceSelectByTagMenuContainer = FindMenuByTag(cmDrawingSurface, "cmDrawingSurfaceSelectByTagMenuContainer", true) as MenuItem;
            cmDrawingSurfaceRemoveTagsMenuContainer = FindMenuByTag(cmDrawingSurface, "cmDrawingSurfaceRemoveTagsMenuContainer", true) as MenuItem;

            cmParameterPicker = DrawingSurface.FindResource("cmParameterPickerResource") as ContextMenu;
            // Searches the View menu for the control toolbar submenu that
            // BuildMenuItemsForControlToolbars fills.
            ControlToolbarVisibilityMenuContainer = FindMenuByTag("MENUITEM_View", "MENUITEM_ControlToolbars") as MenuItem;
            if (ControlToolbarVisibilityMenuContainer == null) throw new Exception("SelectTagsMenuContainer is null. Check element hierarchy and MenuItem Tags.");
            SelectByControlIdMenuContainer = FindMenuByTag("MENUITEM_Edit", "MENUITEM_SelectByControlId") as MenuItem;
            if (SelectByControlIdMenuContainer == null) throw new Exception("SelectByControlIdMenuContainer is null. Check element hierarchy and MenuItem Tags.");
            SelectByTagMenuContainer = FindMenuByTag("MENUITEM_Edit", "MENUITEM_SelectByTag") as MenuItem;
            if (SelectByTagMenuContainer == null) throw new Exception("SelectByTagMenuContainer is null. Check element hierarchy and MenuItem Tags.");
            RemoveTagsMenuContainer = FindMenuByTag("MENUITEM_Edit", "MENUITEM_RemoveTags") as MenuItem;
            if (RemoveTagsMenuContainer == null) throw new Exception("RemoveTagsMenuContainer is null. Check element hierarchy and MenuItem Tags.");
            AddSelectionToContainerMenuContainer = FindMenuByTag("MENUITEM_Format", "MENUITEM_AddSelectionToContainer") as MenuItem;
            if (AddSelectionToContainerMenuContainer == null) throw new Exception("AddSelectionToContainerMenuContainer is null. Check element hierarchy and MenuItem Tags.");
            cmDrawingSurfaceAddSelectionToContainerMenuContainer = FindMenuByTag(cmDrawingSurface, "MENUITEM_AddSelectionToContainer") as MenuItem;
            if (cmDrawingSurfaceAddSelectionToContainerMenuContainer == null) throw new Exception("cmDrawingSurfaceAddSelectionToContainerMenuContainer is null. Check element hierarchy and MenuItem Tags.");
        }

        /// <summary>
        /// Finds the first top-level EditorMenu item whose Tag (or Name, when alsoCheckName) equals
        /// mainMenuItemTag and searches only beneath it. If the submenu is not under that first
        /// match, it returns null without trying later top-level items.
        /// </summary>
        private FrameworkElement FindMenuByTag(string mainMenuItemTag, string menuItemTag, bool alsoCheckName = false)
        {
            if (string.IsNullOrEmpty(mainMenuItemTag) || string.IsNullOrEmpty(menuItemTag))
            {
                return null;
            }
            foreach (Object item in EditorMenu.Items)
            {
                // string.Equals(object) is true only for a string Tag with the same value, so
                // non-string Tags never match.
                if (mainMenuItemTag.Equals((item as FrameworkElement).Tag) ||
                    (alsoCheckName && mainMenuItemTag.Equals((item as FrameworkElement).Name)))
                {
                    return FindMenuByTag(item, menuItemTag, alsoCheckName);
                }
            }
            return null;
        }

        /// <summary>
        /// Gives the recursion its children: an ItemsControl's Items, or an empty list for leaves
        /// such as separators, which ends the descent.
        /// </summary>
        private IEnumerable GetMenuItems(Object menu)
        {
            if (menu is ItemsControl)
            {
                return (menu as ItemsControl).Items;
            }
            else
            {
                return new List<Object>();
            }
        }

        /// <summary>
        /// Searches depth-first in item order: each item is tested before its own children, and the
        /// first match wins. Every item under parentMenu must be a FrameworkElement, since the
        /// foreach casts each one.
        /// </summary>
        private FrameworkElement FindMenuByTag(Object parentMenu, string menuItemTag, bool alsoCheckName = false)
        {
            if (parentMenu == null || string.IsNullOrEmpty(menuItemTag))
            {
                return null;
            }
            foreach (FrameworkElement menuItem in GetMenuItems(parentMenu))
            {
                if (menuItemTag.Equals(menuItem.Tag) || (alsoCheckName && menuItemTag.Equals(menuItem.Name)))
                {
                    return menuItem;
                }
                FrameworkElement result = FindMenuByTag(menuItem, menuItemTag, alsoCheckName);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds one checkable entry per category toolbar, checked when that toolbar is Visible
        /// and toggling it through a command that receives the toolbar, followed by a separator and
        /// Show all and Hide all entries. The same collection feeds both the control toolbar
        /// context menu and the View submenu. Errors are traced rather than thrown.
        /// </summary>
        private void BuildMenuItemsForControlToolbars()
        {
            try
            {
                ObservableCollection<System.Object> list = new ObservableCollection<object>();

                // Old item handlers are detached before both menus get a new ItemsSource.
                foreach (UIElement child in ControlToolbarVisibilityMenuContainer.FindAllVisualChildren<MenuItem>(typeof(UIElement), null, false))
                {
                    UnhookAllEvents(child, false);
                }
                foreach (UIElement child in cmControlToolbarVisibility.FindAllVisualChildren<ContextMenu>(typeof(UIElement), null, false))
                {
                    UnhookAllEvents(child, false);
                }

                // Reads the tray that BuildControlToolbars has just built; with no tray only the
                // separator and the two show/hide entries are listed.
                DockPanel panel = ControlToolbarContainer.Children.Count > 0 ? (DockPanel)ControlToolbarContainer.Children[0] : null;
                ToolBarTray toolbarTray = panel != null ? (ToolBarTray)panel.Children[0] : null;
                if (toolbarTray != null)
                {
                    // Build this category's list of menu items
                    foreach (var tb in toolbarTray.ToolBars)
                    {
                        IEnumerable<object> list1 = tb.Items.Cast<object>().Where(x => x.GetType() == typeof(ToolBar));
                        foreach (ToolBar tb2 in list1)
                        {
                            list.Add(new MenuItemViewModel()
                            {
                                Command = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ToggleControlToolbarVisibility"],
                                CommandParameter = tb2,
                                Header = tb2.Tag.ToString(),
                                IsCheckable = true,
                                IsChecked = (tb2.Visibility == System.Windows.Visibility.Visible)
                            });
                        }
                    }
                }

                // Add a separator, then the control menu
                MenuItemViewModel menuItem = new MenuItemViewModel() { Command = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ShowAllControlToolbars"], IsCheckable = false, Header = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ShowAllControlToolbars"].Text };
                MenuItemViewModel menuItem2 = new MenuItemViewModel() { Command = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_HideAllControlToolbars"], IsCheckable = false, Header = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_HideAllControlToolbars"].Text };

                list.Add(null); //separator
                list.Add(menuItem);
                list.Add(menuItem2);

                // Items.Clear throws while an ItemsSource is in use, so the source is cleared
                // first and then assigned again.
                cmControlToolbarVisibility.ItemsSource = null;
                cmControlToolbarVisibility.Items.Clear();
                cmControlToolbarVisibility.ItemsSource = list;

                ControlToolbarVisibilityMenuContainer.ItemsSource = null;
                ControlToolbarVisibilityMenuContainer.Items.Clear();
                ControlToolbarVisibilityMenuContainer.ItemsSource = list;
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message, true);
            }
        }

        /// <summary>
        /// Rebuilds the parameter picker from scratch. It adds one submenu per parameter category
        /// of ec and adds a category only when at least one parameter passes the filters. Two
        /// checkable filter toggles and a cancel entry follow, each after a separator. A null ec
        /// leaves the menu empty, since Items is cleared before the check.
        /// </summary>
        public void BuildMenuItemsForParameterPicker(EditableObjectConfig ec)
        {
            cmParameterPicker.Items.Clear();
            if (ec == null)
            {
                Trace.TraceWarning("Parameter ec is null.", true);
                return;
            }
            foreach (ParameterCategory parameterCategory in ec.ParameterCategories)
            {
                MenuItem menuItem = new MenuItem();
                menuItem.Header = parameterCategory.Parent.GetLocalizationResourceLabel(parameterCategory.ParameterCategoryName, parameterCategory.Label);

                foreach (Parameter parameter in parameterCategory.Parameters)
                {
                    // A parameter is compatible when its member type matches the selected
                    // property's, or failing that when the editor types compare equal;
                    // ViewModel.PropertyExplorerSelectedItem must be non-null here.
                    bool areMembersCompatible = parameter.TargetPathMemberType == ViewModel.PropertyExplorerSelectedItem.TargetPathMemberType;
                    if (areMembersCompatible == false)
                    {
                        areMembersCompatible |= PropertyEditorHelper.AreEditorTypesEqual(parameter.EditorType, parameter.EditorTypeClass, ViewModel.PropertyExplorerSelectedItem.EditorType, ViewModel.PropertyExplorerSelectedItem.EditorTypeClass);
                    }

                    // Common parameters are skipped unless the include-common option is on.
                    if ((parameter.IsCommonParameter && !ViewModel.ParameterPickerIncludeCommonParameters)) continue;

                    // Incompatible parameters are skipped only while the matching-type filter is
                    // on; otherwise they stay and are shown in italics.
                    if (!areMembersCompatible && ViewModel.ParameterPickerFilterMatchingType) continue;
                    if (parameter.HideParameter && !m_ParameterPickerIncludeHiddenParameters) continue;
                    {
                        MenuItem menuItem2 = new MenuItem();
                        menuItem2.Header = parameter.Parent.Parent.GetLocalizationResourceLabel(parameter.ParameterName, parameter.Label);
                        menuItem2.FontStyle = areMembersCompatible ? FontStyles.Normal : FontStyles.Italic;
                        if (parameter.HideParameter)
                        {
                            // Hidden parameters get here only when hidden ones are included, and
                            // the accent brush sets them apart.
                            menuItem2.Foreground = System.Windows.Application.Current.Resources["ThemeLightAccentBrush"] as Brush;
                        }
                        if (m_ParameterPickerAddContextMenuItemToolTips)
                        {
                            // The tooltip fills the binding tooltip resource with the Simple
                            // binding type and the parameter's name reference.
                            string tooltip = string.Format(ResourceManagerHelper.GetResourceTextString("PROPERTYEXPLORER_BindingToolTip"), ParameterBindingType.Simple.ToString(), parameter.GetParameterNameReference());
                            menuItem2.SetValue(ToolTipService.ToolTipProperty, tooltip);
                        }
                        // Choosing an entry submits the Parameter object as the picker result.
                        menuItem2.Command = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_SubmitParameterPickerResult"];
                        menuItem2.CommandParameter = parameter;
                        menuItem.Items.Add(menuItem2);
                    }
                }
                if (menuItem.Items.Count > 0)
                {
                    cmParameterPicker.Items.Add(menuItem);
                }
            }
            MenuItem menuItem3 = new MenuItem();
            menuItem3.IsCheckable = true;
            // IsChecked is bound by path, so it follows ParameterPickerFilterMatchingType on
            // whatever DataContext the item inherits.
            menuItem3.SetBinding(MenuItem.IsCheckedProperty, "ParameterPickerFilterMatchingType");
            var cmd1 = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ToggleParameterPickerFilterMatchingType"];
            menuItem3.Command = cmd1;
            menuItem3.Header = cmd1.Text;

            MenuItem menuItem4 = new MenuItem();
            menuItem4.IsCheckable = true;
            menuItem4.SetBinding(MenuItem.IsCheckedProperty, "ParameterPickerIncludeCommonParameters");
            var cmd2 = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ToggleParameterPickerIncludeCommonProperties"];
            menuItem4.Command = cmd2;
            menuItem4.Header = cmd2.Text;

            cmParameterPicker.Items.Add(new Separator()
            {
            });
            cmParameterPicker.Items.Add(menuItem3);
            cmParameterPicker.Items.Add(menuItem4);

            MenuItem menuItem5 = new MenuItem();
            var cmd3 = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_CancelPendingOperation"];
            menuItem5.Command = cmd3;
            menuItem5.Header = cmd3.Text;

            cmParameterPicker.Items.Add(new Separator()
            {
            });
            cmParameterPicker.Items.Add(menuItem5);

            cmParameterPicker.UpdateLayout();
        }

        /// <summary>
        /// Cancels the grid's own edit when the cell holds the Value or BindingType editor. If the
        /// cell has no content or no PropertyEditorContainer, the ?. chain gives null and the edit
        /// goes ahead.
        /// </summary>
        private void PropertiesDataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // WPF's template column shows the cell template in a ContentPresenter: the container is inside it.
            PropertyEditorContainer propertyEditorContainer = e.Column.GetCellContent(e.Row)?.FindVisualChild<PropertyEditorContainer>();

            if (propertyEditorContainer != null)
            {
                string propertyPath = propertyEditorContainer.PropertyPath;

                if (propertyPath == "Value" || propertyPath == "BindingType")
                {
                    // cancel the edit when the value column or binding column editor is used
                    e.Cancel = true;
                }
            }
        }

        // Method not wrapped in Dispatcher.Invoke() - call must come from UI thread
        public void PropertyExplorerGroupProperties(GroupPropertiesBy groupby)
        {
            bool b;
            // Runs the grouping and discards the flag that tells whether groups were collapsed.
            PropertyExplorerGroupProperties(groupby, out b);
        }

        // Method not wrapped in Dispatcher.Invoke() - call must come from UI thread
        private void PropertyExplorerGroupProperties(GroupPropertiesBy groupby, out bool allGroupsCollapsed)
        {
            // Set to true only when the collapse-all step below runs.
            allGroupsCollapsed = false;

            // The page grid is used when the explored object is an InterfaceLayout; any other
            // object uses the control properties grid.
            DataGrid datagrid = m_PropertyExplorerCurrentObject is InterfaceLayout ? PagePropertiesDataGrid : PropertiesDataGrid;
            PagedCollectionView datagridicv = datagrid.ItemsSource as PagedCollectionView;

            // Check for null because accessing datagrid.ItemsSource.CanGroup will raise a NRE when there is no selection in the control panel
            if (datagridicv != null && datagridicv.CanGroup)
            {
                // Clears earlier groupings so only the chosen one applies; None and any unknown
                // value leave the view ungrouped.
                datagridicv.GroupDescriptions.Clear();

                switch (groupby)
                {
                    case GroupPropertiesBy.Category:
                        datagridicv.GroupDescriptions.Add(new PropertyGroupDescription("Category"));
                        break;
                    case GroupPropertiesBy.EditorType:
                        datagridicv.GroupDescriptions.Add(new PropertyGroupDescription("EditorType"));
                        break;
                    case GroupPropertiesBy.BindingType:
                        datagridicv.GroupDescriptions.Add(new PropertyGroupDescription("BindingType"));
                        break;
                    default:
                        // no grouping
                        break;
                }

                // Collapse all on selection of type
                if ((datagrid == PropertiesDataGrid) && (groupby != GroupPropertiesBy.None) && (datagridicv.Groups != null) && (datagridicv.Groups.Count > 0))
                {
                    // Collapse runs only for the control properties grid and only when grouping
                    // produced groups; the flag is set even if CanExecute refuses.
                    var cmd = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_PropertyExplorer_CollapseAllGroups"];
                    if (cmd.CanExecute(null)) cmd.Execute(null);
                    allGroupsCollapsed = true;
                }
            }
            else if ((datagrid == PropertiesDataGrid) && (ViewModel.CurrentEditCanvas.SelectedElements.Count > 0) && ViewModel.IsDesignMode && !m_AreApplicationObjectsLoading)
                Trace.TraceWarning(string.Format("{0}.ItemsSource has not been initialized.", datagrid.Name), true);
        }

        /// <summary>
        /// Hides any object that is not a PageConfig. A page passes the text filter when the
        /// trimmed filter is empty or occurs in the name or description, without regard to case
        /// unless match-case is set; " Rep " matches "Monthly Report". Even a match is hidden
        /// without permission: ViewPage on the page's folder for the user's own pages (owner
        /// compared to FullUsername ignoring case), ViewOtherOwnerPage for anyone else's. PageName,
        /// Description and Owner must be non-null.
        /// </summary>
        private bool PageExplorerFilterPredicate(object obj)
        {
            if (obj is PageConfig)
            {
                PageConfig cfg = (PageConfig)obj;
                string filter = PageExplorerFilterTextBox.Text.Trim();
                string name = cfg.PageName;
                string desc = cfg.Description;

                if (!Literals.Configuration.UI.Explorer.FilterPagesWithMatchCase)
                {
                    name = name.ToLower();
                    desc = desc.ToLower();
                    filter = filter.ToLower();
                }

                bool show = string.IsNullOrEmpty(filter) || name.Contains(filter) || desc.Contains(filter);
                bool IsPageFromOtherOwner = !cfg.Owner.Equals(DataHubConnectionController.Instance.FullUsername, StringComparison.InvariantCultureIgnoreCase);

                if ((!IsPageFromOtherOwner && PermissionManagement.HasWebPermission(cfg.Folder, "WebRunMode_ViewPage"))
                 || ( IsPageFromOtherOwner && PermissionManagement.HasWebPermission(cfg.Folder, "WebRunMode_ViewOtherOwnerPage")) 
                    ) 
                { 
                    return show; 
                }
            }
            return false;
        }

        /// <summary>
        /// Accepts an EditableObjectConfig when the trimmed filter is empty or occurs in its name,
        /// category, localized description or short description, without regard to case unless
        /// match-case is set. Those four strings must be non-null; anything else is rejected.
        /// </summary>
        private bool ControlExplorerFilterPredicate(object obj)
        {
            if (obj is EditableObjectConfig)
            {
                EditableObjectConfig eoc = (EditableObjectConfig)obj;
                string filter = ControlExplorerFilterTextBox.Text.Trim();
                string name = eoc.ControlName;
                string category = eoc.Category;

                string descriptionKey = eoc.GetLocalizationResourceLabel(eoc.DescriptionKey, eoc.Description);
                string shortDescription = eoc.ShortDescription;

                if (!Literals.Configuration.UI.Explorer.FilterControlsWithMatchCase)
                {
                    name = name.ToLower();
                    category = category.ToLower();
                    descriptionKey = descriptionKey.ToLower();
                    shortDescription = shortDescription.ToLower();

                    filter = filter.ToLower();
                }

                // if these strings match the filter text or the filter text is blank
                return (string.IsNullOrEmpty(filter) || name.Contains(filter) || category.Contains(filter) ||
                    descriptionKey.Contains(filter) || shortDescription.Contains(filter));

            }
            else return false;
        }

        /// <summary>
        /// True only when ItemsSource is a PagedCollectionView with a Filter set; any other source
        /// counts as unfiltered.
        /// </summary>
        private bool IsDataGridFilterApplied(DataGrid datagrid)
        {
            if (datagrid.ItemsSource != null)
            {
                PagedCollectionView datagridicv = datagrid.ItemsSource as PagedCollectionView;

                if (datagridicv != null)
                {
                    return (datagridicv.Filter != null);
                }
            }
            return false;
        }

        /// <summary>
        /// Checks the page grid first when it is visible, then the control properties grid, and
        /// reports false when neither is visible.
        /// </summary>
        private bool IsPropertiesDataGridGroupingApplied()
        {
            if (PagePropertiesDataGrid.Visibility == System.Windows.Visibility.Visible)
            {
                return IsDataGridGroupingApplied(PagePropertiesDataGrid);
            }
            else if (PropertiesDataGrid.Visibility == System.Windows.Visibility.Visible)
            {
                return IsDataGridGroupingApplied(PropertiesDataGrid);
            }
            else
                return false;
        }

        /// <summary>
        /// Grouping counts as applied only when the view has produced at least one group, so null
        /// or empty Groups, including a grouped view with no rows, gives false.
        /// </summary>
        private bool IsDataGridGroupingApplied(DataGrid datagrid)
        {
            if (datagrid.ItemsSource != null)
            {
                PagedCollectionView datagridicv = datagrid.ItemsSource as PagedCollectionView;

                if (datagridicv != null)
                {
                    return ((datagridicv.Groups != null) && (datagridicv.Groups.Count > 0));
                }
            }
            return false;
        }
    }
}
