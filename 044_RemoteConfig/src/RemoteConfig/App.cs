/*
 * Starts the application by passing the command-line arguments to StartupArguments and ending the
 * process when it asks to. It also defines an inheritable attached property that chooses where a
 * menu item's submenu popup opens. When the property changes on a MenuItem, the value is written
 * into the popup of the item's template, right away if the item is loaded and otherwise once it
 * loads.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace RemoteConfig
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // When Parse returns true, the process ends at once with exit code 0 and the rest of
            // startup is skipped.
            bool shouldExit = StartupArguments.Current.Parse(e.Args);
            if (shouldExit)
            {
                Environment.Exit(0);
            }
        }

        #region Menus 
        /// <summary>
        /// Inherits lets a value set on a container flow down to nested elements. The default is
        /// Bottom, and the callback runs only when the effective value changes.
        /// </summary>
        public static readonly DependencyProperty MenuPlacementProperty =
            DependencyProperty.RegisterAttached("MenuPlacement", typeof(PlacementMode), typeof(App),
                new FrameworkPropertyMetadata(PlacementMode.Bottom,
                    FrameworkPropertyMetadataOptions.Inherits,
                    new PropertyChangedCallback(OnMenuPlacementChanged)));

        public static PlacementMode GetMenuPlacement(DependencyObject obj)
        {
            return (PlacementMode)obj.GetValue(MenuPlacementProperty);
        }

        public static void SetMenuPlacement(DependencyObject obj, PlacementMode value)
        {
            obj.SetValue(MenuPlacementProperty, value);
        }

        private static void OnMenuPlacementChanged(DependencyObject o,
            DependencyPropertyChangedEventArgs e)
        {
            var menuItem = o as MenuItem;
            if (menuItem == null)
                return;

            // The popup is looked up in the item's applied template, which may not be in place
            // before the item has loaded, so the lookup is deferred until then.
            if (menuItem.IsLoaded)
            {
                SetPopupPlacement(menuItem, (PlacementMode)e.NewValue);
            }
            else
            {
                menuItem.Loaded += (m, v) =>
                {
                    SetPopupPlacement(menuItem, (PlacementMode)e.NewValue);
                };
            }

        }

        private static void SetPopupPlacement(MenuItem menuItem, PlacementMode placementMode)
        {
            // Only a template that holds a Popup named PART_Popup is affected; any other template
            // is left as it is.
            Popup popup =
                menuItem.Template.FindName("PART_Popup",
                                            menuItem) as Popup;
            if (popup != null)
                popup.Placement = placementMode;
        }
        #endregion

    }
}
