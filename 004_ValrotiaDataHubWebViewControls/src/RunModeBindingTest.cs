/*
 * Lets a user pick another element on the hosting page, one of its parameters and a binding type,
 * then apply an expression to that parameter at run time. OnApplyTemplate fetches the template
 * parts and wires their events, and the host supplies the application, page and element through
 * the IHostAware setters. InitializationComplete fills the binding-type list and, if the
 * application is already in run mode, loads the element list. That list is reloaded on each later
 * switch to run mode or Refresh click. Selecting an element refills the parameter list, and each
 * selection or text change re-evaluates whether the Set button is enabled. These methods use the
 * template parts without null checks, so OnApplyTemplate must run before initialization or any
 * mode change.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Valrotia.DataHubWebView.Controls
{
    /// <summary>
    /// Sizing is fixed, initialization may repeat, and Dispose detaches from the application's mode
    /// event.
    /// </summary>
    public class RunModeBindingTest : Control, IControlInitialization, IControlSizing, IHostAware, IDisposable
    {
        #region Template Parts

        /// <summary>
        /// Found by name in OnApplyTemplate; a part missing from the template stays null.
        /// </summary>
        private FrameworkElement ControlRoot;
        private ListBox ElementNameListBox;
        private Button RefreshElementsButton;
        private ListBox ParameterNameListBox;
        private ComboBox BindingTypeComboBox;
        private TextBox ExpressionTextBox;
        private Button SetExpressionButton;

        #endregion Template Parts

        #region Fields

        /// <summary>
        /// Set through SetHostingApplication; the options and diagnostics fields hold the same
        /// object cast to those interfaces, and are null when it does not implement them.
        /// </summary>
        private IApplication m_HostingApplication;
        private IApplicationOptions m_HostingApplicationOptions;
        private IApplicationDiagnostics m_HostingApplicationDiagnostics;
        /// <summary>
        /// The page supplies element names and lookups for every list fill and for the Set action;
        /// the hosting element is used only to leave this control's own element out of the list.
        /// </summary>
        private IPage m_HostingPage;
        private IPageElement m_HostingElement;

        /// <summary>
        /// Stored and returned as given; nothing else in this class reads it.
        /// </summary>
        private string m_InitializationString;

        #endregion Fields

        #region Public Methods

        /// <summary>
        /// Gets the control template parts and wires up their event handlers.
        /// </summary>
        public override void OnApplyTemplate()
        {
            ControlRoot = GetTemplateChild("ControlRoot") as FrameworkElement;
            ElementNameListBox = GetTemplateChild("ElementNameListBox") as ListBox;
            RefreshElementsButton = GetTemplateChild("RefreshElementsButton") as Button;
            ParameterNameListBox = GetTemplateChild("ParameterNameListBox") as ListBox;
            BindingTypeComboBox = GetTemplateChild("BindingTypeComboBox") as ComboBox;
            ExpressionTextBox = GetTemplateChild("ExpressionTextBox") as TextBox;
            SetExpressionButton = GetTemplateChild("SetExpressionButton") as Button;

            // ElementNameListBox.SelectionChanged gets two handlers that run in subscription
            // order, so the parameter list is refilled before the Set button state is
            // re-evaluated.
            ElementNameListBox.SelectionChanged += ElementNameListBox_SelectionChanged;
            SetExpressionButton.Click += SetExpressionButton_Click;
            RefreshElementsButton.Click += RefreshElementsButton_Click;
            // EnableSetExpressionButton takes EventArgs, so one handler serves both
            // SelectionChanged and TextChanged.
            ElementNameListBox.SelectionChanged += EnableSetExpressionButton;
            ParameterNameListBox.SelectionChanged += EnableSetExpressionButton;
            ExpressionTextBox.TextChanged += EnableSetExpressionButton;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Rebuilds the element list from scratch: both lists are emptied and the Set button
        /// disabled before names are read from the page. Each while(true) ends in break, so the
        /// body runs once.
        /// </summary>
        private void RefreshElements()
        {
            while (true)
            {
                ElementNameListBox.Items.Clear();
                ParameterNameListBox.Items.Clear();
                SetExpressionButton.IsEnabled = false;

                while (true)
                {
                    foreach (string elementName in m_HostingPage.GetAllElementNames())
                    {
                        // Skips the element hosting this control, comparing by name; for page
                        // names A, B and C with this control in B, the list becomes A, C.
                        while (elementName != m_HostingElement.PageElementName)
                        {
                            ElementNameListBox.Items.Add(elementName);
                            break;
                        }
                    }

                    // Selecting the first entry raises SelectionChanged, which fills the parameter
                    // list for it; with no other elements both lists stay empty.
                    while (ElementNameListBox.Items.Count > 0)
                    {
                        ElementNameListBox.SelectedIndex = 0;
                        break;
                    }

                    break;
                }

                break;
            }
        }

        private void RefreshElementsButton_Click(object sender, RoutedEventArgs e)
        {
            RefreshElements();
        }

        /// <summary>
        /// Runs on every selection change, including the clear in RefreshElements, where
        /// SelectedIndex is -1 and only the parameter list is emptied.
        /// </summary>
        private void ElementNameListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            while (true)
            {
                ParameterNameListBox.Items.Clear();

                while (ElementNameListBox.SelectedIndex >= 0)
                {
                    // The items are the name strings themselves, so SelectedValue.ToString() gives
                    // the name back; a lookup that returns something other than an IPageElement
                    // leaves the parameter list empty.
                    IPageElement pageElement = m_HostingPage.GetNamedElement(ElementNameListBox.SelectedValue.ToString()) as IPageElement;

                    while (pageElement != null)
                    {
                        foreach (string parameterName in pageElement.GetAllParameterNames())
                        {
                            ParameterNameListBox.Items.Add(parameterName);
                        }

                        break;
                    }

                    break;
                }

                break;
            }
        }

        /// <summary>
        /// Enabled only when an element, a parameter and a binding type are selected and the
        /// expression text is non-empty; for example, clearing the text box disables the button at
        /// once.
        /// </summary>
        private void EnableSetExpressionButton(object sender, EventArgs e)
        {
            SetExpressionButton.IsEnabled =
                ElementNameListBox.SelectedIndex >=0 &&
                ParameterNameListBox.SelectedIndex>=0 &&
                BindingTypeComboBox.SelectedIndex >= 0 &&
                !String.IsNullOrEmpty(ExpressionTextBox.Text);
        }
        /// <summary>
        /// Rechecks the same four conditions as EnableSetExpressionButton, then finds the chosen
        /// parameter by name; a missing element or parameter ends without any change.
        /// </summary>
        private void SetExpressionButton_Click(object sender, RoutedEventArgs e)
        {
            while (ElementNameListBox.SelectedIndex >= 0)
            {
                while (ParameterNameListBox.SelectedIndex >= 0)
                {
                    while (BindingTypeComboBox.SelectedIndex >= 0)
                    {
                        while (!String.IsNullOrEmpty(ExpressionTextBox.Text))
                        {
                            DependencyObject pageElement = m_HostingPage.GetNamedElement(ElementNameListBox.SelectedValue.ToString());

                            while (pageElement is IPageElement)
                            {
                                IPageElementParameter parameter = (pageElement as IPageElement).GetParameter(ParameterNameListBox.SelectedValue.ToString());

                                while (parameter != null)
                                {
                                    // The combo box holds enum names as strings, so Enum.Parse
                                    // turns the selected text back into the value; the parse is
                                    // case-sensitive, which matches because the items came from
                                    // ToString().
                                    parameter.BindingType = (BindingType) Enum.Parse(typeof (BindingType),BindingTypeComboBox.SelectedValue.ToString(),false);

                                    // None means a literal: the text becomes the parameter's value
                                    // directly, and no binding expression is set.
                                    while (parameter.BindingType == BindingType.None)
                                    {
                                        parameter.Value = ExpressionTextBox.Text;
                                        return;
                                    }
            
                                    // Any other binding type passes the text as an expression of
                                    // that type.
                                    parameter.SetBindingExpression(parameter.BindingType,ExpressionTextBox.Text);
                                    break;
                                }

                                break;
                            }

                            break;
                        }

                        break;
                    }

                    break;
                }

                break;
            }
        }

        #endregion Private Methods

        #region IHostAware Members

        /// <summary>
        /// Sets the hosting application and subscribes to its editor mode notifications.
        /// </summary>
        /// <param name="hostingApplication">The hosting IApplication to use, can be null</param>
        public void SetHostingApplication(IApplication hostingApplication)
        {
            // Detaches from the previous application before attaching to the new one, so repeated
            // calls keep at most one subscription from this control; passing null only detaches.
            while (m_HostingApplication != null)
            {
                m_HostingApplication.EditorModeChanged -= HostingApplication_EditorModeChanged;
                break;
            }

            while (hostingApplication != null)
            {
                hostingApplication.EditorModeChanged += HostingApplication_EditorModeChanged;
                break;
            }

            m_HostingApplication = hostingApplication;
            m_HostingApplicationOptions = hostingApplication as IApplicationOptions;
            m_HostingApplicationDiagnostics = hostingApplication as IApplicationDiagnostics;
        }

        /// <summary>
        /// Sets the hosting page.
        /// </summary>
        /// <param name="hostingPage">The hosting IPage to use, can be null</param>
        public void SetHostingPage(IPage hostingPage)
        {
            m_HostingPage = hostingPage;
        }

        /// <summary>
        /// Sets the hosting page element.
        /// </summary>
        /// <param name="hostingElement">The hosting IPageElement to use, can be null</param>
        public void SetHostingElement(IPageElement hostingElement)
        {
            m_HostingElement = hostingElement;
        }

        /// <summary>
        /// Called when the hosting application notifies us the editor mode has changed
        /// </summary>
        /// <param name="sender">The IApplication that sent the event</param>
        /// <param name="e">The event arguments associated with this event</param>
        private void HostingApplication_EditorModeChanged(object sender, EditorModeChangedEventArgs e)
        {
            // Only a switch into run mode reloads the element list; other modes leave the lists as
            // they are.
            while(e.EditorMode == EditorModes.Run)
            {
                RefreshElements();
                break;
            }
        }

        #endregion IHostAware Members

        #region IControlInitialization Members

        /// <summary>
        /// Gets or sets the initialization string.
        /// </summary>
        string IControlInitialization.InitializationString
        {
            get
            {
                return m_InitializationString;
            }
            set
            {
                m_InitializationString = value;
            }
        }

        /// <summary>
        /// Whether the control can be initialized more than once.
        /// </summary>
        bool IControlInitialization.CanInitializeMoreThanOnce
        {
            // Returns true, so the host may initialize this control more than once.
            get { return true; }
        }

        /// <summary>
        /// Method called after IControlInitialization has run - fills the list of binding types and,
        /// in run mode, refreshes the list of page elements.
        /// </summary>
        /// <param name="initializedFromPrototype">If the control was initialized from the prototype</param>
        void IControlInitialization.InitializationComplete(bool initializedFromPrototype)
        {
            // Clearing first keeps a repeat initialization from adding the four names again; index
            // 0 selects None.
            BindingTypeComboBox.Items.Clear();
            BindingTypeComboBox.Items.Add(BindingType.None.ToString());
            BindingTypeComboBox.Items.Add(BindingType.Point.ToString());
            BindingTypeComboBox.Items.Add(BindingType.Simple.ToString());
            BindingTypeComboBox.Items.Add(BindingType.Script.ToString());
            BindingTypeComboBox.SelectedIndex = 0;

            // Initialization while already in run mode loads the elements now rather than waiting
            // for the next EditorModeChanged.
            while (m_HostingApplication != null && m_HostingApplication.EditorMode == EditorModes.Run)
            {
                RefreshElements();
                break;
            }
        }

        #endregion IControlInitialization Members

        #region IDisposable Members

        /// <summary>
        /// Unsubscribes from the hosting application's editor mode notifications.
        /// </summary>
        public void Dispose()
        {
            // Removes the only event subscription this control makes; the host references are
            // kept.
            while (m_HostingApplication != null)
            {
                m_HostingApplication.EditorModeChanged -= HostingApplication_EditorModeChanged;
                break;
            }
        }

        #endregion IDisposable Members

        #region IControlSizing

        /// <summary>
        /// Whether the hosting control can resize this control.
        /// </summary>
        public bool CanResize
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Whether this control wants to be notified when its size changes.
        /// </summary>
        public bool NeedsResizeNotification
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Left empty because NeedsResizeNotification returns false.
        /// </summary>
        public void ControlResized(bool isScalingAdjustment, Size oldSize, Size newSize)
        {
        }

        #endregion IControlSizing
    }
}
