/*
 * Provides context help through an attached string property, Keyword, and a class-wide binding of
 * ApplicationCommands.Help on FrameworkElement, registered once in the static constructor. When
 * Help runs, the keyword comes from the element that raised the command. If the sender leads to an
 * EditCanvas with exactly one selected element, that element's control name replaces it. The
 * keyword selects an anchor in the online help; without one, the help root opens.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;


namespace Valrotia.DataHubWebView
{
    using CoreApi=global::DataHubWebView.Core;

    /// <summary>
    /// A class that allows us to declare and implicitly apply context sensitive help.
    /// </summary>
    public static class Help
    {
        // =================================================================================================================
        //
        // Dependency Properties
        //
        // =================================================================================================================
        
        #region Dependency Properties
        public static readonly DependencyProperty KeywordProperty;
        #endregion

        static Help()
        {
            KeywordProperty = DependencyProperty.RegisterAttached("Keyword", typeof(string), typeof(Help));

            CommandManager.RegisterClassCommandBinding(typeof(FrameworkElement), new CommandBinding(ApplicationCommands.Help, Executed, CanExecute));
        }

        public static string GetKeyword(DependencyObject d)
        {
            return (string)d.GetValue(KeywordProperty);
        }

        public static void SetKeyword(DependencyObject d, string value)
        {
            d.SetValue(KeywordProperty, value);
        }

        private static void CanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // Help is always enabled, so the binding handles the command for every
            // FrameworkElement.
            args.CanExecute = true;
        }

        private static void Executed(object sender, ExecutedRoutedEventArgs args)
        {
            string keyword = GetKeyword(args.OriginalSource as DependencyObject);
            UIElement uiElement = sender as UIElement;

            if (uiElement != null)
            {
                EditCanvas editCanvas = Valrotia.Helper.Extensions.FindVisualChild<UIElement>(uiElement, typeof(EditCanvas), null) as EditCanvas;

                if (editCanvas != null && editCanvas.SelectedElements.Count == 1)
                {
                    // Spaces are removed and letters lowercased: a control named "Data Grid"
                    // yields "datagrid", and the address ends with "#re-wv-datagrid.html".
                    keyword = editCanvas.SelectedElements.FirstOrDefault().EditableObjectConfig.ControlName.Replace(" ", String.Empty).ToLower();
                }
            }

            string helpFileAddress;

            // Null and empty keywords both fall back to the base address.
            if (String.IsNullOrEmpty(keyword))
            {
                helpFileAddress = "https://helpdocs.example/docs/";
            }
            else
            {
                helpFileAddress = String.Format("{0}#re-wv-{1}.html", "https://helpdocs.example/docs/", keyword);
            }

            CoreApi.Common.NavigateToUrl(new Uri(helpFileAddress));
        }
    }
}
