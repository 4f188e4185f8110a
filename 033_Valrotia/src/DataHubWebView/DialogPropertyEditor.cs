namespace DataHubWebView
{
    using System;
    using System.Windows;
    using DataHubWebView.Core;
    using Valrotia.DataHubWebView;

    /// <summary>
    /// <para>Interaction logic for DialogPropertyEditor.xaml.</para>
    /// </summary>
    public partial class DialogPropertyEditor : BaseDialogUserControl
    {
        /// <summary>
        /// The PropertyEditorDialogViewModel backing this view.
        /// </summary>
        private PropertyEditorDialogViewModel mViewModel;

        /// <summary>Initializes a new instance of the <see cref="DialogPropertyEditor"/> class.</summary>
        public DialogPropertyEditor()
        {
            // This constructor leaves mViewModel null, so the template step below needs the model
            // constructor.
            this.InitializeComponent();
        }

        /// <summary>Initializes a new instance of the <see cref="DialogPropertyEditor"/> class.</summary>
        /// <param name="model">The PropertyEditorDialogViewModel to use as this instance's model.</param>
        public DialogPropertyEditor(PropertyEditorDialogViewModel model)
        {
            this.InitializeComponent();
            this.mViewModel = model;
        }

        /// <summary>
        /// Passes the view model's property and property path to the property editor container once the template is applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // The base call must come first so the named editor container exists before its
            // properties are set.
            base.OnApplyTemplate();

            // Property is set before PropertyPath, so the container sees the property first.
            this.PopupDialogContentPropertyEditorContainer.Property = this.mViewModel.Property;
            this.PopupDialogContentPropertyEditorContainer.PropertyPath = this.mViewModel.PropertyPath;
        }

        /// <summary>
        /// Event handler for the ExpandedEditorVisibilityChangeRequested event on the PropertyEditorContainer.
        /// </summary>
        /// <param name="sender">The PropertyEditorContainer that raised the event.</param>
        /// <param name="e">The event args, including the new visibility.</param>
        private void PropertyEditorContainer_ExpandedEditorVisibilityChangeRequested(object sender, EventArgs e)
        {
            // Any visibility other than Visible, hidden or collapsed, closes the dialog.
            if (sender is PropertyEditorContainer && e is VisibilityChangedEventArgs && (e as VisibilityChangedEventArgs).Visibility != Visibility.Visible)
            {
                // Close the popup dialog.
                this.CloseCommand.Execute(null);
            }
        }
    }
}
