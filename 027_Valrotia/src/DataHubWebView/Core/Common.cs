/*
 * Static helpers for WPF views. They look up dependency properties by field name, show, hide and
 * find DataGrid columns by binding path, play sounds kept in application resources, open URLs, and
 * build message dialogs. ConfirmCommand turns a CommandArguments and a reason into a
 * resource-keyed message and title, records the reason on the arguments, and hands a
 * MessageBoxDialogViewModel to IoC.UI. GetButtonVisibility maps each dialog button flag to its
 * visibility. Nothing here keeps state between calls.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Valrotia.DataHubWebView;

namespace DataHubWebView.Core
{
    public static class Common
    {
        #region Internal helper methods

        /// <summary>
        /// Gets a DependencyProperty by dependencyProperty string name. Allows handling if dependencyObject is null.
        /// </summary>
        /// <param name="dependencyObject">The dependency object.</param>
        /// <param name="dpName">The Dependency Property name.</param>
        /// <returns>Null if the object is null or no propertly matches.</returns>
        public static DependencyProperty GetDependencyPropertyByName(DependencyObject dependencyObject, string dpName)
        {
            // Resolves on the runtime type, so static fields declared on base classes are found
            // through the Type overload's FlattenHierarchy lookup.
            return GetDependencyPropertyByName(dependencyObject.GetType(), dpName);
        }

        /// <summary>
        /// Gets a DependencyProperty by dependencyProperty string name through use of reflection. Allows handling if dependencyObject is null.
        /// </summary>
        /// <param name="dependencyObjectType">The dependency object type.</param>
        /// <param name="dpName">The Dependency Property name.</param>
        /// <returns>Null if the type is null or no property matches.</returns>
        public static DependencyProperty GetDependencyPropertyByName(Type dependencyObjectType, string dpName)
        {
            DependencyProperty retVal = null;
            // dpName must be the field name, such as "WidthProperty", not the CLR property name
            // "Width"; only public static fields are searched.
            FieldInfo fInfo = dependencyObjectType.GetField(dpName, BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);
            if (fInfo != null)
            {
                // A field of that name that does not hold a DependencyProperty also yields null.
                retVal = fInfo.GetValue(null) as DependencyProperty;
            }
            return retVal;
        }

        /// <summary>
        /// Unfreezes dependency property value.
        /// </summary>
        /// <param name="target">The dependency object target.</param>
        /// <param name="property">The dependency property.</param>
        /// <returns>The <see cref="DependencyObject"/>.</returns>
        public static DependencyObject UnfreezeObject(DependencyObject target, DependencyProperty property)
        {
            var obj = target.GetValue(property);
            if (obj is System.Windows.Freezable)
            {
                Freezable freezable = obj as Freezable;
                // A frozen value cannot be changed in place, so it is replaced with a clone, which
                // is not frozen; callers may then mutate the property's value. Unfrozen or
                // non-Freezable values are left as they are.
                if (freezable.IsFrozen)
                {
                    target.SetValue(property, freezable.Clone());
                }
            }

            // Returns the same target so calls can be chained.
            return target;
        }

        #endregion

        /// <summary>
        /// Gets a column from DataGrid control based on a binding path string
        /// </summary>
        /// <param name="grid">DataGrid control</param>
        /// <param name="bindingPath">binding path string to locate</param>
        /// <returns></returns>
        public static DataGridColumn GetDataGridColumnByPath(DataGrid grid, string bindingPath)
        {
            // Returns the first match in column order; an empty or null bindingPath never matches,
            // because grabPath stays empty.
            foreach (DataGridColumn column in grid.Columns)
            {
                DataGridBoundColumn dataGridBoundColumn = column as DataGridBoundColumn;
                DataGridTemplateColumn gridTemplateColumn = column as DataGridTemplateColumn;

                string grabPath = null;

                if (dataGridBoundColumn != null && dataGridBoundColumn.Binding != null)
                {
                    // Only a plain Binding is compared; bound columns whose Binding is another
                    // BindingBase kind are skipped.
                    Binding binding = dataGridBoundColumn.Binding as Binding;
                    if (binding != null && binding.Path != null && binding.Path.Path == bindingPath)
                    {
                        grabPath = binding.Path.Path;
                    }
                }
                else if (gridTemplateColumn != null)
                {
                    // Template columns have no binding of their own, so their SortMemberPath
                    // stands in for the path.
                    if (gridTemplateColumn.SortMemberPath == bindingPath)
                    {
                        grabPath = gridTemplateColumn.SortMemberPath;
                    }
                }

                if (!String.IsNullOrEmpty(grabPath))
                {
                    return column;
                }
            }

            return null;
        }

        /// <summary>
        /// retrieves visibility state of a column based on binding path string
        /// </summary>
        /// <param name="datagrid"></param>
        /// <param name="bindingPath"></param>
        /// <returns></returns>
        public static bool IsDataGridColumnVisible(DataGrid datagrid, string bindingPath)
        {
            // False for a null grid, a missing column, or a column that is Hidden or Collapsed.
            if (datagrid != null && datagrid.Columns != null)
            {
                DataGridColumn column = GetDataGridColumnByPath(datagrid, bindingPath);
                if (column == null)
                {
                    return false;
                }
                return column.Visibility == Visibility.Visible;
            }

            return false;
        }

        /// <summary>
        /// toggles visibility state of a column based on a binding path string
        /// </summary>
        /// <param name="datagrid"></param>
        /// <param name="bindingPath"></param>
        /// <param name="visible">null causes bindingpath toggle visible to not visible, true forces visible state, false
        /// forces a not visible state</param>
        public static void ToggleDataGridColumnVisibility(
            DataGrid datagrid,
            string bindingPath,
            bool? visible)
        {
            DataGridColumn column = GetDataGridColumnByPath(datagrid, bindingPath);

            if (column != null)
            {
                // With null, Visible becomes Collapsed and both Hidden and Collapsed become
                // Visible; true and false force Visible or Collapsed. A missing column is ignored.
                column.Visibility = !visible.HasValue
                                        ? column.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible :
                                          visible.Value ? Visibility.Visible : Visibility.Collapsed;                                      
            }
        }

        public static void PlaySound(string sound, bool playSound)
        {
            if (playSound)
            {
                // The resource must be a MediaElement or the cast throws; a missing key gives null
                // and nothing plays.
                var media = (MediaElement) Application.Current.Resources[sound];
                if (media != null)
                {
                    // MediaElement only accepts Play and Stop from code when LoadedBehavior is
                    // Manual; Stop before Play restarts a sound already playing from the
                    // beginning.
                    media.LoadedBehavior = MediaState.Manual;
                    media.Stop();
                    media.Play();
                }
            }
        }

        public static void NavigateToUrl(Uri url)
        {
            if (url.IsAbsoluteUri)
            {
                // An absolute URI passes straight through to the overload, which starts it as is
                // without the host, port or session.
                NavigateToUrl(url, "http", "localhost", 80, null);
            }
            else
            {
                throw new ArgumentException(string.Format("Target url is not an AbsoluteUri ({0}).", url));
            }
        }

        public static void NavigateToUrl(Uri url, string protocol, string host, int port, string session)
        {
            if (url.IsAbsoluteUri)
            {
                Process.Start(url.AbsoluteUri);
            }
            else
            {
                // A relative path is prefixed with protocol, host and port; "/page" becomes
                // "{protocol}://{host}:{port}/page?X-Session-Id={session}", and "/page?x=1" gets
                // "&X-Session-Id=" instead, because a query is already present.
                string baseUrl = $"{protocol}://{host}:{port}{url.OriginalString}";
                string urlWithSession  = $"{baseUrl}{(baseUrl.Contains('?') ? "&" : "?")}X-Session-Id={session}";
                Process.Start(urlWithSession);
            }
        }

        public static Visibility GetButtonVisibility(DialogButtons buttons, DialogButtons compareTo)
        {
            // Visible only when every bit of compareTo is set in buttons: with OK | Cancel, asking
            // for OK gives Visible and asking for Yes gives Collapsed.
            if ((buttons & compareTo) != compareTo)
            {
                return Visibility.Collapsed;
            }
            else
            {
                return Visibility.Visible;
            }
        }

        public static void ConfirmCommand(CommandArguments args,
            ConfirmationReasonFlags reason,
            string message = null,
            DialogButtons buttons = DialogButtons.OK | DialogButtons.Cancel,
            Action<object> callback = null)
        {
            string msgtitle;
            if (string.IsNullOrEmpty(message))
            {
                // Message key is "CONFIRM_" plus the command name, plus "_" and the reason name
                // for any reason other than None or CommandDefault; command "Save" with reason X
                // looks up "CONFIRM_Save_X".
                string msgkey = "CONFIRM_" + args.CommandName;
                if ((reason != ConfirmationReasonFlags.None) && (reason != ConfirmationReasonFlags.CommandDefault))
                {
                    msgkey += "_" + reason.ToString();
                }
                message = ResourceManagerHelper.GetResourceTextString(msgkey);
            }

            // Only a dialog with exactly the OK button is titled as a reminder; any other button
            // set, OK | Cancel included, uses the confirmation title.
            if (buttons == DialogButtons.OK)
            {
                msgtitle = string.Format(
                    ResourceManagerHelper.GetResourceTextString("TITLE_Reminder"),
                    ResourceManagerHelper.GetResourceCommandText(args.CommandName, false));
            }
            else
            {
                msgtitle = string.Format(
                    ResourceManagerHelper.GetResourceTextString("TITLE_Confirmation"),
                    ResourceManagerHelper.GetResourceCommandText(args.CommandName, false));
            }

            // The reason is recorded before the dialog opens, so the callback, which receives args
            // as CallbackObject, sees it among the confirmations.
            args.Confirmations |= reason;

            // Question icon when the buttons' enum text starts with "Yes", so any set whose name
            // begins with Yes; otherwise Information.
            var icon = buttons.ToString().StartsWith("Yes") ? DialogIconType.Question : DialogIconType.Information;
            var iconUri = new Uri(ResourceManagerHelper.GetIconPath(icon.ToString(), 32), UriKind.Relative);
            var image = new BitmapImage();
            // BitmapImage properties must be set between BeginInit and EndInit.
            image.BeginInit();
            image.CreateOptions = BitmapCreateOptions.None;
            image.UriSource = iconUri;
            image.EndInit();

            MessageBoxDialogViewModel msvm = new MessageBoxDialogViewModel
            {
                Title = msgtitle,
                Icon = image,
                Message = message,
                OkText = "OK",
                CommandCallback = callback,
                CallbackObject = args,
                CancelText = "Cancel",
                ShowOk = GetButtonVisibility(buttons, DialogButtons.OK),
                ShowCancel = GetButtonVisibility(buttons, DialogButtons.Cancel),
                ShowYes = GetButtonVisibility(buttons, DialogButtons.Yes),
                ShowNo = GetButtonVisibility(buttons, DialogButtons.No)
            };
            IoC.UI.ShowDialogMessage(msvm);
        }

        public static void ShowMessage(string message)
        {
            // Plain notice with only OK visible and a fixed title; no callback is attached.
            MessageBoxDialogViewModel msvm = new MessageBoxDialogViewModel
            {
                Title = "Information",
                Message = message,
                OkText = "OK",
                ShowOk = Visibility.Visible,
                ShowCancel = Visibility.Collapsed,
                ShowYes = Visibility.Collapsed,
                ShowNo = Visibility.Collapsed
            };
            IoC.UI.ShowDialogMessage(msvm);
        }

        public static bool IsMouseOverItem(Visual item, Point mouseOverPoint)
        {
            // The bounds are in the item's own coordinate space, so mouseOverPoint must be
            // relative to the item.
            Rect itemBounds = VisualTreeHelper.GetDescendantBounds(item);
            return itemBounds.Contains(mouseOverPoint);
        }
    }
}
