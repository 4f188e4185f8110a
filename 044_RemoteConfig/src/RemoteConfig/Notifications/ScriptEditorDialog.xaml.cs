/*
 * Modal editor for an action's script, showing the action's variables in a documentation tree and
 * running the script on the server. The constructor needs an ActionDefinition as dataContext plus
 * the configuration and API objects; SetScript must then supply the text, title and doc items
 * before the dialog is shown. OK stores the trimmed editor text in ScriptText, which callers read
 * after a true DialogResult; Execute sends the same trimmed text together with the action and
 * shows the returned Data in ExecutionResult.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using RemoteConfig.Extras;
using RemoteConfig.Extras.Extensions;
using Valrotia.NancyApi.Model;
using System.Windows.Input;
using System.Windows.Controls;
using Valrotia.Wpf;
using System.Linq;
using ScriptDocItem = Valrotia.Wpf.ScriptDocItem;

namespace RemoteConfig.Notifications
{
	public partial class ScriptEditorDialog : PersistentWindow, INotifyPropertyChanged
	{
		private ScriptEditor Editor;

		#region Symbols

		// The list of symbols
		private SortedSet<string> symbols;

		public SortedSet<string> Symbols
		{
			get { return symbols; }
			private set
			{
				if (Equals(symbols, value)) return;
				symbols = value;
				OnPropertyChanged("Symbols");
			}
		}

		#endregion

		#region LineNumber

		// The line of the current script that's in edit
		private int lineNumber;

		public int LineNumber
		{
			get { return lineNumber; }
			set
			{
				if (lineNumber == value) return;
				lineNumber = value;
				OnPropertyChanged("LineNumber");
			}
		}

		#endregion

		#region Status

		// The evaluation status
		private string status;

		public string Status
		{
			get { return status; }
			set
			{
				if (string.Equals(status, value, StringComparison.Ordinal)) return;
				status = value;
				OnPropertyChanged("Status");
			}
		}

		#endregion

		#region ExecutionResult

		// The result of the last script execution
		private string executionResult;

		public string ExecutionResult
		{
			get { return executionResult; }
			set
			{
				if (string.Equals(executionResult, value, StringComparison.Ordinal)) return;
				executionResult = value;
				OnPropertyChanged("ExecutionResult");
			}
		}

		#endregion

		public override string TranslationDomain
		{
			get { return "notification"; }
		}

		/// <summary>
		/// Texts are looked up in the notification domain and the shared datahubgui domain.
		/// </summary>
		public override IEnumerable<string> TranslationDomains
		{
			get { return new[] { TranslationDomain, "datahubgui" }; }
		}

		#region HOST

        private ActionDefinition ThisAction = null;
        private Processor ThisProcessor;

        private UiConfig _uiConfig = null;
        private NotificationsApiWrapper API = null;

        /// <summary>
        /// Exposes the action's example bindings, refreshed by SyncExampleBindings in the
        /// constructor.
        /// </summary>
        public ObservableCollection<PointBinding> ExampleBindings
        {
            get { return ThisAction.ExamplePointBindings; }
        }

        /// <summary>
        /// SingleOrDefault yields null when no processor template matches the action type and
        /// throws if more than one does.
        /// </summary>
        public ScriptEditorDialog(object dataContext, NotificationConfiguration config, UiConfig uiConfig, NotificationsApiWrapper featureApi) : base()
		{
            var actionDef = dataContext as ActionDefinition;
            actionDef.SyncExampleBindings();
            ThisAction = actionDef;
            ThisProcessor = config.ProcessorTemplates.SingleOrDefault(x => x.ProcessorType.Id == ThisAction.ActionType);

            _uiConfig = uiConfig;
            API = featureApi;

            InitializeComponent();
			// Read only after InitializeComponent, which creates the named editor control.
			Editor = SScriptEditor;
            SetWindowConfiguration("ScriptEditorDialog");
        }

		#endregion

		public ScriptDocItem DocItems
        {
            get { return docItems; }
            set
            {
                if (Equals(docItems, value)) return;
                docItems = value;
                OnPropertyChanged("DocItems");
            }
        }
        ScriptDocItem docItems;

        public string ScriptText
        {
            get { return scriptText; }
            set
            {
                if (string.Equals(scriptText, value, StringComparison.Ordinal)) return;
                scriptText = value;
                OnPropertyChanged("ScriptText");
            }
        }
        string scriptText;

        /// <summary>
        /// DocItems must be non-null here, because FillDocItems adds a Variables branch to it.
        /// </summary>
        public async void SetScript(string name, string scriptText, ScriptDocItem docItems)
        {
            ScriptText = scriptText;
            Editor.ScriptText = ScriptText;
            SetTitle(name);
            DocItems = docItems;
            FillDocItems();
        }

        public void SetTitle(string title)
        {
            TitleString = title;
        }

        public string TitleString
        {
            get { return titleString; }
            set
            {
                if (string.Equals(titleString, value, StringComparison.Ordinal)) return;
                titleString = value;
                OnPropertyChanged("TitleString");
            }
        }
        string titleString;

        // CLICK HANDLERS

        private void BOk_Click(object sender, RoutedEventArgs e)
        {
            // Trimmed text becomes the result the caller reads back through ScriptText.
            ScriptText = Editor.ScriptText.Trim();
            DialogResult = true;
        }

        private void BCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private async void BExecute_Click(object sender, RoutedEventArgs e)
        {
            // Shown as a placeholder while the server call is pending.
            ExecutionResult = "evaluating ...";
            ScriptText = Editor.ScriptText.Trim();
            // ScriptText is refreshed from the editor first, so the server runs what is on screen,
            // not the last saved text.
            ExecutionResult = (await _uiConfig.MakeApiCall(()=> API.ExecuteScriptAsync(new ScriptParameters() { ScriptText= ScriptText, ActionDefinition = ThisAction}))).Data;
        }
 
        /// <summary>
        /// Finds or creates a single Variables branch, clears it and adds one entry per point
        /// definition's VariableName, so repeated calls rebuild the list without duplicates.
        /// </summary>
        private void FillDocItems()
        {
            // SingleOrDefault throws if DocItems already holds more than one child named
            // Variables.
            var host = DocItems.Children.SingleOrDefault(x => x.Name == "Variables");
            if (host == null)
            {
                host = new ScriptDocItem("Variables", "Variables defined for this template", null, DocItems);
                DocItems.Children.Add(host);
            }
            host.Children.Clear();
            foreach( var point in ThisAction.PointDefinitions)
            {
                host.Children.Add(new ScriptDocItem(point.VariableName, null, null, null));
            }
        }

        #region NON NULL STUFF

        private void ScriptEvaluateSelection_Executed(object sender, ExecutedRoutedEventArgs e)
        {

        }

        private void ScriptCheckSyntax_Executed(object sender, ExecutedRoutedEventArgs e)
        {
           
        }

        private void ScriptOpenLog_Executed(object sender, ExecutedRoutedEventArgs e)
        {
       
        }

        /// <summary>
        /// The Run command reuses the Execute button handler; neither argument is read there, so
        /// nulls are passed.
        /// </summary>
        private void ScriptRun_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            BExecute_Click(null, null);
        }

        #endregion NON NULL STUFF
    }
}
